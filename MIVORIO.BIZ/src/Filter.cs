/*
 * Stores saved filters (sal_Filters) as a tree through fk_parent links. Data loads every row
 * sorted by filternr. DataList and OnlyFilterList turn the rows that are not deleted into
 * FiltersStru rows, where the parent is given by its key and 0 means none. Save updates an
 * existing filter or creates a new one with a fresh key and filter text, SaveAll rewrites only the
 * parent links, and GetUniqueKey falls back to the highest stored key plus one.
 */
using System;
using System.Collections.Generic;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Commons;
using System.Linq;
using NLog;
using static MIVORIO.BIZ.BizHelper;
using MIVORIO.BIZ.Dao;
using MIVORIO.BIZ.Properties;

namespace MIVORIO.BIZ
{
    public class Filter : Basis
    {
        /// <summary>
        /// A flat copy of a filter row, in which fk_parent holds the parent's key and 0 means no
        /// parent.
        /// </summary>
        public class FiltersStru : BasisStruct
        {
            public Int32 key_filter { get; set; }

            public String filternr { get; set; }

            public String filtername { get; set; }

            public Int32 fk_parent { get; set; }

            public Int32? endstufe { get; set; }
        }

        public List<sal_Filters> Data()
        {
            var cl = new XPCollection<sal_Filters>(XpoDefault.Session);
            cl.Sorting.Add(new SortProperty("filternr", DevExpress.Xpo.DB.SortingDirection.Ascending));
            cl.DeleteObjectOnRemove = true;
            // Materializes the rows, so later LINQ filters run in memory.
            return cl.Cast<sal_Filters>().ToList();
        }

        public String GetFilterData(Int32 filterKey)
        {
            sal_Filters f = this.Data(filterKey);
            // Returns null when the key is unknown.
            return f == null ? null : Helper.SecureTrim(f.filterproperty);
        }

        public List<Filter.FiltersStru> OnlyFilterList()
        {
            // endstufe is a nullable int passed to Convert.ToBoolean as object, so null and 0 are
            // excluded and, for example, 1 is included.
            var data = Data().Where(x => !x.Deleted && Convert.ToBoolean(x.endstufe)).ToList();
            return data.ConvertAll(x => new FiltersStru { endstufe = x.endstufe, filtername = Helper.SecureTrim(x.filtername), filternr = Helper.SecureTrim(x.filternr), key_filter = x.key_filter, fk_parent = x.fk_parent == null ? 0 : x.fk_parent.key_filter });
        }

        public List<Filter.FiltersStru> DataList()
        {
            var data = Data().Where(x => !x.Deleted).ToList();
            return data.ConvertAll(x => new FiltersStru { endstufe = x.endstufe, filtername = Helper.SecureTrim(x.filtername), filternr = Helper.SecureTrim(x.filternr), key_filter = x.key_filter, fk_parent = x.fk_parent == null ? 0 : x.fk_parent.key_filter });
        }

        public sal_Filters Data(int key)
        {
            return XpoDefault.Session.GetObjectByKey<sal_Filters>(key);
        }

        public void Delete(Int32 key)
        {
            sal_Filters f = XpoDefault.Session.GetObjectByKey<sal_Filters>(key);
            // An unknown key is ignored.
            f?.Delete();
        }

        /// <summary>
        /// For an existing filter, only what GenericConverter copies from s is changed, and
        /// filterData is not written; filterData is stored only when a new filter is created.
        /// Returns the key in both cases.
        /// </summary>
        public Int32 Save(Filter.FiltersStru s, String filterData)
        {
            sal_Filters sal_Filters = XpoDefault.Session.GetObjectByKey<sal_Filters>(s.key_filter);

            if (sal_Filters != null)
            {
                sal_Filters = GenericConverter<Filter.FiltersStru, sal_Filters>.Convert(s, sal_Filters);
                sal_Filters.Save();
                return sal_Filters.key_filter;
            }
            // The new key is also written back into the caller's s.
            s.key_filter = this.GetUniqueKey();
            sal_Filters = new sal_Filters();
            sal_Filters = GenericConverter<Filter.FiltersStru, sal_Filters>.Convert(s, sal_Filters);
            // The parent is looked up by key; a key with no row, such as 0, leaves the parent
            // null.
            sal_Filters.fk_parent = this.Data(s.fk_parent);
            sal_Filters.filterproperty = filterData;
            sal_Filters.Save();
            return sal_Filters.key_filter;
        }

        public void SaveAll(Object obj)
        {
            // The exact type must be List<FiltersStru>; any other list or collection type is
            // silently ignored.
            if (obj == null || obj.GetType() != typeof(List<Filter.FiltersStru>))
            {
                return;
            }
            foreach (Filter.FiltersStru item in (List<Filter.FiltersStru>)obj)
            {
                // Only the parent link is updated, and items whose key is not found are skipped.
                sal_Filters f = this.Data(item.key_filter);
                if (f != null)
                {
                    f.fk_parent = this.Data(item.fk_parent);
                    f.Save();
                }
            }
        }

        public override Int32 GetUniqueKey(Session session = null)
        {
            if (session == null)
            {
                session = XpoDefault.Session;
            }
            Int32 uniqueID = -1;
            uniqueID = Connection.DBHelper.GetUNIQUEKey("sal_Filters", null);

            if (uniqueID == -1)
            {
                Object obj = new XPQuery<sal_Filters>(session).Max(t => t.key_filter);
                // Throws when the table maximum comes back null, so no key can be derived from it.
                if (obj == null) throw new Exception("ERROR by GetUniqueKey() sal_Filters");
                uniqueID = (Int32)obj + 1;
            }

            return uniqueID;
        }

        #region Auxillary Functions

        private static NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

        #endregion Auxillary Functions
    }
}
