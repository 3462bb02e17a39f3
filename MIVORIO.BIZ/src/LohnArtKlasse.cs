/*
 * Maps a wage type number to the class whose range contains it and returns a class's localized
 * label. Both answer with a neutral value when nothing matches or a query fails.
 */
using System;
using System.Linq;
using Commons.API.i18n;
using DevExpress.Xpo;

namespace MIVORIO.BIZ
{
    public class LohnartKlasse
    {
        public static int GetKlassenKey(int loakey, Session session = null)
        {
            if (session == null) session = XpoDefault.Session;

            try
            {
                // Both range ends are inclusive: with vonloa 1000 and bisloa 1999, wage type 1500
                // or 1999 matches. The first class the query yields wins.
                foreach (var lohnartenklassenKey in new XPQuery<sal_lohnartenklassen>(session).Where(t => t.vonloa <= loakey && t.bisloa >= loakey))
                {
                    return lohnartenklassenKey.key_loaklasse;
                }
                
                return 0;
            }
            catch (Exception e)
            {
                // Any failure yields 0, the same as finding no class.
                return 0;
            }

        }

        public static string Bezeichnung(int? key, Session session = null)
        {
            if (session == null) session = XpoDefault.Session;
          

            try
            {
                var lak = session.GetObjectByKey<sal_lohnartenklassen>(key);
                return I18nUtils.GetBezeichnung(lak);
            }
            catch (Exception e)
            {
                // Any failure while loading or translating gives an empty label.
                return string.Empty;
            }
            
        }
    }
}
