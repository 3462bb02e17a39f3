/*
 * Pairs a DevExpress menu item with a visibility check against arbitrary data.
 */
using DevExpress.Utils.Menu;

namespace CommonsUI
{
    public interface IDxMenuExtended
    {
        DXMenuItem MenuItem { get; }
        bool Visible(object data);
    }
}
