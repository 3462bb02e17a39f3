/*
 * Archives the four stages of an ELM message (outgoing and incoming, signed and encrypted) in one
 * row keyed by message id and environment. Each setter opens its own XPO session, fetches or
 * creates the row through Get, sets one column and Insertat, then saves. The setters can be called
 * in any order because the row is created on first use. Production messages are never archived.
 */
using DevExpress.Xpo;
using Payroll.Swissdec.API;
using System;
using System.Linq;
using MIVORIO.BIZ.Model;
using StructureMap;

namespace MIVORIO.BIZ.Service
{

    [Singleton]
    public class ElmDataArchiver : IElmDataArchiver
    {


         /// <summary>
         /// Returns silently when Get yields null, which happens in production; the other three
         /// setters follow the same pattern.
         /// </summary>
         public void SetOutSigned(string msgId, int environment, string data)
        {
            using(var session = new Session())
            {
                var elm = Get(session, msgId, environment);
                if (elm == null)
                    return;
                elm.Outsigned = data;
                // Insertat is overwritten on every update, so it shows when the latest stage was
                // stored, not when the row was created.
                elm.Insertat = DateTime.Now;
                session.Save(elm);
            }
        }

        public void SetOutEncrypted(string msgId, int environment, string data)
        {
            using (var session = new Session())
            {
                var elm = Get(session, msgId, environment);
                if (elm == null)
                    return;
                elm.Outencrypted = data;
                elm.Insertat = DateTime.Now;
                session.Save(elm);
            }
        }


        public void SetInSigned(string msgId, int environment, string data)
        {
            using (var session = new Session())
            {
                var elm = Get(session, msgId, environment);
                if (elm == null)
                    return;
                elm.Insigned = data;
                elm.Insertat = DateTime.Now;
                session.Save(elm);
            }
        }


        public void SetInEncrypted(string msgId, int environment, string data)
        {
            using (var session = new Session())
            {
                var elm = Get(session, msgId, environment);
                if (elm == null)
                    return;
                elm.Inencrypted = data;
                elm.Insertat = DateTime.Now;
                session.Save(elm);
            }
        }

        private Mdo.sal_elmArchive Get(Session session, string msgId, int environment)
        {
            // Compares against the numeric value of ElmConfigTyp.PROD; a match skips both the
            // lookup and the creation.
            if (Convert.ToInt32(ElmConfigTyp.PROD) == environment)
                return null;
            
            var archiv = new XPQuery<Mdo.sal_elmArchive>(session)
                             .FirstOrDefault(x => x.Msgid == msgId && x.Environment == environment);

            if (archiv == null)
            {
                // The new row is attached to the caller's session and is stored only when the
                // caller saves it.
                archiv = new Mdo.sal_elmArchive(session);
                archiv.Msgid = msgId;
                archiv.Environment = environment;
            }
            return archiv;
        }
    }
}
