/*
 * Holds debit and credit account settings for an organisation as an XPO object with a composite
 * key. The key is a public persistent field, while the other values are properties whose setters
 * raise change notifications through SetPropertyValue.
 */
using System;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    public class sal_fibuconfigorganisation : XPLiteObject
    {
        /// <summary>
        /// Key(false) means the key is never generated, so it must be filled in before saving.
        /// Writing to this public field does not call SetPropertyValue and raises no change
        /// notification.
        /// </summary>
        [Key(false), Persistent()]
        public FibuconfigorganisationKey key;

        public int? fk_fibusoll
        {
            get => ffk_fibusoll;
            set => SetPropertyValue("fk_fibusoll", ref ffk_fibusoll, value);
        }

        private int? ffk_fibusoll;
        public int? fk_fibuhaben
        {
            get => ffk_fibuhaben;
            set => SetPropertyValue("fk_fibuhaben", ref ffk_fibuhaben, value);
        }

        private int? ffk_fibuhaben;
        /// <summary>
        /// The shown code does not fill these two values automatically; callers set them.
        /// </summary>
        public int? mutiertvon
        {
            get => fmutiertvon;
            set => SetPropertyValue("mutiertvon", ref fmutiertvon, value);
        }

        private int? fmutiertvon;
        public DateTime? mutiertam
        {
            get => fmutiertam;
            set => SetPropertyValue("mutiertam", ref fmutiertam, value);
        }

        private DateTime? fmutiertam;

        public sal_fibuconfigorganisation(Session session)
            : base(session)
        {
        }

        public sal_fibuconfigorganisation()
            : base(Session.DefaultSession)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
