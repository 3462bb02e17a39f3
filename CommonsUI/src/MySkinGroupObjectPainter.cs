/*
 * Paints a skinned group panel whose caption and button are drawn in every state, while its border
 * is drawn only when expanded.
 */
using DevExpress.Utils.Drawing;
using DevExpress.Skins;

namespace CommonsUI
{
    class MySkinGroupObjectPainter: SkinGroupObjectPainter
    {
        public MySkinGroupObjectPainter(IPanelControlOwner owner, ISkinProvider provider)
            : base(owner, provider) { }

        protected override void DrawCaption(DevExpress.Utils.Drawing.GroupObjectInfoArgs info)
        {
            if (info.Expanded)
            {
                base.DrawCaption(info);
            }
            else
            {
                base.DrawCaption(info);
            }
            // The button is drawn after the caption, whether or not the group is expanded.
            base.DrawButton(info);
        }

        protected override void DrawBorder(DevExpress.Utils.Drawing.GroupObjectInfoArgs info)
        {
            // A collapsed group gets no border at all.
            if (info.Expanded)
            {
                base.DrawBorder(info);
            }
        }
    }
}
