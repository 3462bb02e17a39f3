/*
 * Base for Swissdec builders that keeps a data provider of type T for derived classes while they
 * build TOUT.
 */
using MIVORIO.BIZ.SwissDecXml.Models;

namespace MIVORIO.BIZ.SwissDecXml
{
    public abstract class SwissdecBuilderBase<T, TOUT> : Commons.SimpleTrackeableBuilder<TOUT>
    {
        protected T DataProvider;

        internal SwissdecBuilderBase(T dataProvider)
        {
            DataProvider = dataProvider;
        }

    }

}
