/*
 * Keeps one sal_ELMConfig marked active and reads it back. SetTransmitterConfigActive clears Aktiv
 * on every stored config, then activates the one whose Typ matches the given TransmitterConfig,
 * creating it if none exists. GetActiveMdo and GetActive return the first row with Aktiv true.
 */
using System;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Payroll.Swissdec.Transmitter;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ {
    public class ELMConfig {
        public void SetTransmitterConfigActive(TransmitterConfig config) {
            using (Session session = new DevExpress.Xpo.Session()) {
                var transmitters = new XPCollection<sal_ELMConfig>(session).ToList();
                // Every row is switched off and saved before the target is activated, so
                // afterwards only the target carries Aktiv.
                transmitters.ForEach(x => { x.Aktiv = false; });
                session.Save(transmitters);                
                var target = transmitters.FirstOrDefault(x => x.Typ == config.Typ);                
                if (target == null) {
                    target = new sal_ELMConfig(session) {
                        Typ = config.Typ
                    };                    
                }
                target.editdate = DateTime.Now;
                // This needs a logged-in user on SessionManager.Current; that user's login name is
                // stamped alongside the current time.
                target.edittuser = SessionManager.Current.LoggedInUser.Loginname;
                target.Aktiv = true;
                target.Save();
            }
        }

        public sal_ELMConfig GetActiveMdo(Session session) {
            var xpc = new XPCollection<sal_ELMConfig>(session);
            xpc.Criteria = CriteriaOperator.Parse("Aktiv == true");
            xpc.Reload();
            return xpc.FirstOrDefault();
        }

        public ElmConfigModel GetActive() {
            using (Session session = new Session()) {
                sal_ELMConfig mdo = this.GetActiveMdo(session);
                // Returns null when no config is active.
                return (mdo != null) ? new ElmConfigModel(mdo) : null;
            }
        }


    }
}
