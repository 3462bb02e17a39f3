/*
 * Holds debit and credit account settings per position as an XPO object with a composite key, plus
 * an optional sal_mitarbeiter reference. Most setters use SetPropertyValue. The fk_mitarbeiter
 * setter compares references by hand and calls OnChanged itself, so it notifies only on a real
 * change.
 */
using System;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    public class sal_fibuconfigstelle : XPLiteObject
    {
        /// <summary>
        /// The key is not generated and must be assigned before saving. Writing to this public
        /// field raises no change notification.
        /// </summary>
        [Key(false), Persistent()]
        public FibuconfigStelleKey key;

        /// <summary>
        /// This property has no Association attribute, so it is a plain reference with no matching
        /// collection on sal_mitarbeiter.
        /// </summary>
        public sal_mitarbeiter fk_mitarbeiter
        {
            get => ffk_mitarbeiter;
            set
            {
                var oldfk_mitarbeiter = ffk_mitarbeiter;
                // Returning early on the same reference, or on null replaced by null, avoids a
                // change notification that would mark the object modified.
                if (ReferenceEquals(oldfk_mitarbeiter, value))
                    return;
                ffk_mitarbeiter = value;
                // OnChanged receives both old and new values, which is what SetPropertyValue would
                // otherwise pass along.
                OnChanged(@"fk_mitarbeiter", oldfk_mitarbeiter, value);
            }
        }

        private sal_mitarbeiter ffk_mitarbeiter;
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

        public sal_fibuconfigstelle(Session session)
            : base(session)
        {
        }

        public sal_fibuconfigstelle()
            : base(Session.DefaultSession)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
