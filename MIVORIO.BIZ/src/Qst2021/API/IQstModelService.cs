using Commons;
using System.Collections.Generic;
using MIVORIO.BIZ.Model;

namespace MIVORIO.BIZ.Qst2021.API
{
    /// <summary>
    /// Builds withholding tax models for a person; after Get, problems are found in Errors.
    /// </summary>
    public interface IQstModelService
    {
        /// <summary>
        /// Currently not sure if this is the correct manner / use case to override the qst 
        /// </summary>
        void AllowQstOverride(bool allow);

        /// <summary>
        /// Tells if the canton is considered to be in the Jahresmodell 
        /// </summary>
        bool IsJahresModell(string kanton);


        /// <summary>
        /// Gets Present Jahr Modell of a person
        /// </summary>
        IQstModel Get(PersStruct mitarbeiter);

        /// <summary>
        /// Gets the present Jahr model of a person using cached data 
        /// </summary>
        IQstModel Get(PersStruct mitarbeiter, SortedList<double, LoaStruct> currentMonthData);


        /// <summary>
        /// Errors from the last build.
        /// </summary>
        List<IErrorLog> Errors { get; }
    }

    /// <summary>
    /// Monthly or annual model, each with a localized label.
    /// </summary>
    public enum ModelType
    {
        [LocalizedDescription("ModelType_Monatsmodell", typeof(Properties.Resources))]
        Monatsmodell,
        [LocalizedDescription("ModelType_Jahresmodell", typeof(Properties.Resources))]
        Jahresmodell
    }
}
