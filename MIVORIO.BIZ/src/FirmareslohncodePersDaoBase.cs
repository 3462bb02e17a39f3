using System.Collections.Generic;
using System.Linq;
using Commons;
using Commons.API.i18n;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ
{
    /// <summary>
    /// Base of the personal reserve wage code DAO (Firmareslohncodepers).
    /// </summary>
    public abstract class FirmareslohncodePersDaoBase
    {
        /// <summary>
        /// One value per dynamic text of a reserve wage code. The text table counts the codes from
        /// 1, the values count from 0 (Firmareslohncodepers.GetWertText reads text codenr + 1).
        /// </summary>
        protected IEnumerable<FirmareslohncodepersCodes> ResCodes(List<ResLohncodeDynBezeichnung> dynTexts)
        {
            return dynTexts.Select(t => new FirmareslohncodepersCodes(t.Code - 1, t.GetBezeichnung()));
        }
    }
}
