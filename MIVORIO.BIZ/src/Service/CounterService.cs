/*
 * Brings every row of sal_xxcounters back in line with the data by setting each named counter to
 * the highest key currently stored in its table. SynchronizeCounters sends the whole
 * SQL_SYNCH_COUNTERS batch in one call on a short-lived XPO Session, and nothing else in the class
 * holds state. Each statement touches only the counter row whose key matches its table name, so a
 * table with no counter row is skipped rather than inserted. Running it again after new rows
 * arrive simply raises each counter to the new maximum.
 */
using Commons;
using DevExpress.Xpo;
using System.Linq;

namespace MIVORIO.BIZ.Service
{
    /// <summary>
    /// The StructureMap Singleton attribute puts one instance in the container; it is safe to share
    /// because the only field is the SQL text and every call opens its own Session.
    /// </summary>
    [StructureMap.Singleton]
    public class CounterService
    {

        /// <summary>
        /// Each update sets counter to max(key) of one table, wrapped in COALESCE so an empty table
        /// yields 0 instead of NULL; for example, keys 3, 7 and 12 in sal_firma give sal_firma a
        /// counter of 12. RTRIM on key_counter lets rows whose key is stored with trailing blanks
        /// still match the plain table name. An update whose counter row does not exist affects
        /// zero rows and raises no error. To cover a new table, add a line in the same form with
        /// its key column and table name.
        /// </summary>
        private string SQL_SYNCH_COUNTERS = @"update sal_xxcounters set counter =  (select COALESCE((select max(key_abteilung) from sal_abteilungen),0)) where RTRIM(key_counter) = 'sal_abteilungen'  
update sal_xxcounters set counter =  (select COALESCE((select max(Key_Ausbildung) from sal_ausbildung),0)) where RTRIM(key_counter) = 'sal_ausbildung'  
update sal_xxcounters set counter =  (select COALESCE((select max(Key_Ausbildung) from sal_ausbildung),0)) where RTRIM(key_counter) = 'sal_ausbildung'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_austrittsgrund) from sal_austrittsgruende),0)) where RTRIM(key_counter) = 'sal_austrittsgruende'  
update sal_xxcounters set counter =  (select COALESCE((select max(Key_Ausbildung) from sal_ausbildung),0)) where RTRIM(key_counter) = 'sal_ausbildung'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_bank) from sal_bankenstamm),0)) where RTRIM(key_counter) = 'sal_bankenstamm'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_bvg) from sal_bvgtabellen),0)) where RTRIM(key_counter) = 'sal_bvgtabellen'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_einstufung) from sal_einstufungen),0)) where RTRIM(key_counter) = 'sal_einstufungen'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_familienak) from sal_familienak),0)) where RTRIM(key_counter) = 'sal_familienak'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_config) from sal_fibuconfigbasis),0)) where RTRIM(key_counter) = 'sal_fibuconfigbasis'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_konto) from sal_fibukonto),0)) where RTRIM(key_counter) = 'sal_fibukonto'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_fibuvorerfassung) from sal_fibuvorerfassung),0)) where RTRIM(key_counter) = 'sal_fibuvorerfassung'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_firma) from sal_firma),0)) where RTRIM(key_counter) = 'sal_firma'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_Lohnlauf) from sal_firmaLohnlaeufe),0)) where RTRIM(key_counter) = 'sal_firmaLohnlaeufe'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_jahr) from sal_firmaLohnlaufjahr),0)) where RTRIM(key_counter) = 'sal_firmaLohnlaufjahr'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_Lohnperiode) from sal_firmaLohnperioden),0)) where RTRIM(key_counter) = 'sal_firmaLohnperioden'  
update sal_xxcounters set counter =  (select COALESCE((select max(Key_FFunktion) from sal_fuehrungsfunktionen),0)) where RTRIM(key_counter) = 'sal_fuehrungsfunktionen'  
update sal_xxcounters set counter =  (select COALESCE((select max(Key_Funktion) from sal_funktionen),0)) where RTRIM(key_counter) = 'sal_funktionen'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_gesperrtgrund) from sal_gesperrtgruende),0)) where RTRIM(key_counter) = 'sal_gesperrtgruende'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_individual) from sal_individualtabellen),0)) where RTRIM(key_counter) = 'sal_individualtabellen'  
update sal_xxcounters set counter =  (select COALESCE((select max(Key_Jahr) from sal_jahr),0)) where RTRIM(key_counter) = 'sal_jahr'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_zahlung) from sal_jahrauszahlung),0)) where RTRIM(key_counter) = 'sal_jahrauszahlung'  
update sal_xxcounters set counter =  (select COALESCE((select max(Key_Jahrfibu) from sal_jahrfibu),0)) where RTRIM(key_counter) = 'sal_jahrfibu'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_kst) from sal_kostenstellen),0)) where RTRIM(key_counter) = 'sal_kostenstellen'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_kst) from sal_kstsichtweisen),0)) where RTRIM(key_counter) = 'sal_kstsichtweisen'  
update sal_xxcounters set counter =  (select COALESCE((select max(Key_Lohnart) from sal_lohnarten),0)) where RTRIM(key_counter) = 'sal_lohnarten'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_bemerkung) from sal_lohnblattbemerkungen),0)) where RTRIM(key_counter) = 'sal_lohnblattbemerkungen'  
update sal_xxcounters set counter =  (select COALESCE((select max(Key_Errors) from sal_lohnlauferrors),0)) where RTRIM(key_counter) = 'sal_lohnlauferrors'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_mitarbeiter) from sal_mitarbeiter),0)) where RTRIM(key_counter) = 'sal_mitarbeiter'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_eintritt) from sal_mitarbeitereinaustritt),0)) where RTRIM(key_counter) = 'sal_mitarbeitereinaustritt'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_nationalitaet) from sal_nationalitaeten),0)) where RTRIM(key_counter) = 'sal_nationalitaeten'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_orgcode) from sal_organisationscodes),0)) where RTRIM(key_counter) = 'sal_organisationscodes'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_plzortnr) from sal_ortschaften),0)) where RTRIM(key_counter) = 'sal_ortschaften'  
update sal_xxcounters set counter =  (select COALESCE((select max(Key_Sprache) from sal_sprachen),0)) where RTRIM(key_counter) = 'sal_sprachen'  
update sal_xxcounters set counter =  (select COALESCE((select max(Key_Stelle) from sal_stellen),0)) where RTRIM(key_counter) = 'sal_stellen'  
update sal_xxcounters set counter =  (select COALESCE((select max(Key_Titel) from sal_titel),0)) where RTRIM(key_counter) = 'sal_titel'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_verwandtschaftsgrad) from sal_verwandtschaftsgrad),0)) where RTRIM(key_counter) = 'sal_verwandtschaftsgrad'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_vorerfassung) from sal_vorerfassung),0)) where RTRIM(key_counter) = 'sal_vorerfassung'  
update sal_xxcounters set counter =  (select COALESCE((select max(key_waehrung) from sal_waehrungen),0)) where RTRIM(key_counter) = 'sal_waehrungen'  
update sal_xxcounters set counter =  (select COALESCE((select max(Key_MaStelle) from sal_xxmitarbeiterstelle),0)) where RTRIM(key_counter) = 'sal_xxmitarbeiterstelle'  
";

        /// <summary>
        /// The constructor takes no dependencies, since the Session is created per call instead.
        /// </summary>
        public CounterService()
        {

        }

        // Stellt sicher, dass alle Counter synchronisiert sind
        public void SynchronizeCounters()
        {
            // new Session() with no arguments binds to the XPO default data layer, so the counters
            // are written to whatever database that layer points at; the using block disposes the
            // session once the batch has run.
            using (var session = new Session())
            {
                // The multi-line string goes to the database as a single non-query batch, and any
                // row-count result is discarded. If one statement fails, the error surfaces here
                // as an exception from ExecuteNonQuery.
                session.ExecuteNonQuery(SQL_SYNCH_COUNTERS);
            }
        }

    }
}
