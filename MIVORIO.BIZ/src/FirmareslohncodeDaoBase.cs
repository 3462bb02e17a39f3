using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.i18n;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Base of the company reserve wage code DAO (Firmareslohncode).
    /// </summary>
    public abstract class FirmareslohncodeDaoBase
    {
        /// <summary>
        /// One value per dynamic text of a reserve wage code. The text table counts the codes from
        /// 1, the values count from 0 (Firmareslohncode.GetWertText reads text codenr + 1).
        /// </summary>
        protected IEnumerable<FirmareslohncodeCodes> ResCodes(List<ResLohncodeDynBezeichnung> dynTexts)
        {
            return dynTexts.Select(t => new FirmareslohncodeCodes(t.Code - 1, t.GetBezeichnung()));
        }
    }
}
