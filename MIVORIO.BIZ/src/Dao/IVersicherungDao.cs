using Commons;
using DevExpress.Xpo;
using MIVORIO.BIZ.Model;
using DevExpress.Data.Filtering;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Dao
{
    /// <summary>
    /// Data access contract for sal_versicherungen records and their VersicherungModel view.
    /// Overloads without a Session are expected to open their own unit of work.
    /// </summary>
    public interface IVersicherungDao
    {

        /// <summary>
        /// arg is optional and untyped, so implementations decide what it means and must accept
        /// null.
        /// </summary>
        int GetNextKey(object arg = null);

        string Bezeichnung(int key);


        /// <summary>
        /// Returns the models linked to a single LohncodePerson; the list overload below takes
        /// several at once.
        /// </summary>
        List<VersicherungModel> GetModels(LohncodePerson lcp);

		/// <summary>
		/// Copies the values from the MDO into an existing model instead of creating a new one.
		/// </summary>
		void MdoToModel(sal_versicherungen mdo, VersicherungModel model);
		/// <summary>
		/// Writes the model into an MDO that belongs to the given session, so the caller controls
		/// the commit.
		/// </summary>
		void ModelToMdo(Session session, VersicherungModel model, sal_versicherungen mdo);

		/// <summary>
		/// Deleted entries are left out unless showDeleted is true.
		/// </summary>
		List<VersicherungModel> GetModelList(bool showDeleted = false);

		List<VersicherungModel> GetModels(List<LohncodePerson> lcpList);

		/// <summary>
		/// With a null session the collection is bound to a session chosen by the implementation,
		/// so objects from two calls should not be mixed in one commit.
		/// </summary>
		XPCollection<sal_versicherungen> GetVersicherungen(LohncodePerson lcp, Session session = null);
		XPCollection<sal_versicherungen> GetVersicherungen(List<LohncodePerson> lcpList, Session session = null);

		/// <summary>
		/// Two lookups for the same withholding tax insurance, one by canton primary key and one by
		/// canton abbreviation.
		/// </summary>
		sal_versicherungen GetQstVersicherungByKanton(int ktPk);
		sal_versicherungen GetQstVersicherungByKanton(string ktKuerzel);
		List<sal_versicherungen> GetQstVersicherungByKantons(List<string> ktKuerzel);
		/// <summary>
		/// Looks up family allowance insurances for several cantons at once, the list counterpart
		/// of GetFakVersicherungByKanton.
		/// </summary>
		List<sal_versicherungen> GetFakVersicherungByKantons(List<string> ktKuerzel);
		sal_versicherungen GetFakVersicherungByKanton(string ktKuerzel);
		VersicherungModel GetAhvVersicherung();

		/// <summary>
		/// Converts a given MDO to a Model
		/// </summary>
		/// <param name="mdo">MDO</param>
		/// <returns>Model</returns>
		VersicherungModel ToModel(sal_versicherungen mdo);

		/// <summary>
		/// Converts given model to an MDO
		/// </summary>
		/// <param name="model">Model</param>
		/// <param name="session">Transaktion</param>
		/// <returns>MDO</returns>
		sal_versicherungen FromModel(VersicherungModel model, Session session);

		/// <summary>
		/// Persists a single model
		/// </summary>
		/// <param name="model">Model</param>
		/// <param name="args">Kann verwendet werden, um mehr Information an den Aufrufer rueckzugeben</param>
		void Save(VersicherungModel model, object args = null);

		/// <summary>
		/// Persists a single model in a given transaction
		/// </summary>
		/// <param name="session">Transaktion</param>
		/// <param name="model">Model</param>
		/// <param name="args">Kann verwendet werden, um mehr Information an den Aufrufer rueckzugeben</param>
		void Save(Session session, VersicherungModel model, object args = null);

		/// <summary>
		/// Persists a list of models
		/// </summary>
		/// <param name="models">Model</param>
		/// <param name="args">Kann verwendet werden, um mehr Information an den Aufrufer rueckzugeben</param>
		void Save(List<VersicherungModel> models, object args = null);


		/// <summary>
		/// Filters Fields of the Model class by a given keys-List
		/// </summary>
		/// <param name="pks">List of Keys</param>
		/// <returns>List of Models</returns>
		List<VersicherungModel> GetModels(List<int> pks);

		/// <summary>
		/// Filters Fields of the Model class by a given criteria
		/// </summary>
		/// <param name="criteria">Xpo Filter Criteria</param>
		/// <returns>List of Models</returns>
		List<VersicherungModel> GetModels(CriteriaOperator criteria = null);

		/// <summary>
		/// Returns a Single VersicherungModel
		/// </summary>
		/// <param name="key">Primary key of Versicherung</param>
		/// <returns>Model</returns>
		VersicherungModel GetModel(int key);







        /// <summary>
        /// Loads the record by primary key outside any transaction the caller holds; use the
        /// Session overload inside a transaction.
        /// </summary>
        sal_versicherungen ByPk(int pk);

		sal_versicherungen ByPk(Session session, int pk);

		List<sal_versicherungen> ByPKs(List<int> pks);

        /// <summary>
        /// Gets a list of MDOs of a given criteria
        /// </summary>
        /// <param name="criteria">Xpo Filter Criteria</param>
        /// <returns>List of VersicherungsMDOs</returns>
		List<sal_versicherungen> GetList(CriteriaOperator criteria = null);

		List<sal_versicherungen> GetList(Session session);


		/// <summary>
		/// With deleteObjectOnRemove left true, removing a row from the returned collection also
		/// deletes the object.
		/// </summary>
		XPCollection<sal_versicherungen> GridData(CriteriaOperator criteria = null, string sortByField = null, bool deleteObjectOnRemove = true);


        void Save(sal_versicherungen mdo, object args = null);


        void Delete(int key);

		void Delete(Session session, int key);

		void Delete(List<int> keys);

		void Delete(sal_versicherungen mdo);


        void Save(List<sal_versicherungen> mdos, object args = null);


        void Delete(List<sal_versicherungen> mdos);

        /// <summary>
        /// Looks up the family allowance association insurance for one canton, given as a string.
        /// </summary>
        VersicherungModel GetFakVerbandVersicherungByKanton(string kanton);

		bool IsFakVerbandActive();

	}
}
