/*
 * Turns raw rows from an XPO select statement into a list of export DTOs for one class that spans
 * several files. Each row's values are read by column name through the supplied name-to-index map.
 * Employee entry and exit data are merged in from a separately built employee list, and only rows
 * whose French short code passes a prefix test are kept. The caller must supply a column map that
 * covers every name read here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo.DB;
using MIVORIO.BIZ.Common;

namespace MIVORIO.BIZ.Dao
{
    /// <summary>
    /// Handles Re/We export data aggregation.
    /// </summary>
    public partial class ReWeExportData
    {
        /// <summary>
        /// Returns one DtoReWeExportData per row that passes the filter, in row order. The
        /// columnNames map is resolved through GetColumIndex, and empls is used only for lookups,
        /// never changed. Amount is read as double?, so a null amount is allowed, but EmplKey and
        /// LLKey are unboxed to int, so a null value or a boxed value of another type in those
        /// columns throws.
        /// </summary>
        private List<DtoReWeExportData> BuildExportData(IEnumerable<SelectStatementResultRow> rawData, Dictionary<string, int> columnNames, List<DtoReWeExportData> empls)
        {
            // All let clauses run before the where clause, so every cast is applied to every row,
            // including rows the filter later drops, and a bad value in a dropped row still
            // throws. ToList runs the query at once, so rawData is enumerated a single time here
            // and not lazily later. The filter keeps a row only when LLShortFR is not null and
            // starts with bey.hbx.
            return (from row in rawData
                    let amount = (double?)row.Values[GetColumIndex(columnNames, "Amount")]
                    let fibuSollNo = (string)row.Values[GetColumIndex(columnNames, "FibuSollNo")]
                    let fibuSollDE = (string)row.Values[GetColumIndex(columnNames, "FibuSollDE")]
                    let fibuSollFR = (string)row.Values[GetColumIndex(columnNames, "FibuSollFR")]
                    let fibuSollIT = (string)row.Values[GetColumIndex(columnNames, "FibuSollIT")]
                    let fibuSollEN = (string)row.Values[GetColumIndex(columnNames, "FibuSollEN")]
                    let fibuHabenNo = (string)row.Values[GetColumIndex(columnNames, "FibuHabenNo")]
                    let fibuHabenDE = (string)row.Values[GetColumIndex(columnNames, "FibuHabenDE")]
                    let fibuHabenFR = (string)row.Values[GetColumIndex(columnNames, "FibuHabenFR")]
                    let fibuHabenIT = (string)row.Values[GetColumIndex(columnNames, "FibuHabenIT")]
                    let fibuHabenEN = (string)row.Values[GetColumIndex(columnNames, "FibuHabenEN")]
                    let kstSollNo = (string)row.Values[GetColumIndex(columnNames, "KstSollNo")]
                    let kstSollDE = (string)row.Values[GetColumIndex(columnNames, "KstSollDE")]
                    let kstSollFR = (string)row.Values[GetColumIndex(columnNames, "KstSollFR")]
                    let kstSollIT = (string)row.Values[GetColumIndex(columnNames, "KstSollIT")]
                    let kstSollEN = (string)row.Values[GetColumIndex(columnNames, "KstSollEN")]
                    let kstHabenNo = (string)row.Values[GetColumIndex(columnNames, "KstHabenNo")]
                    let kstHabenDE = (string)row.Values[GetColumIndex(columnNames, "KstHabenDE")]
                    let kstHabenFR = (string)row.Values[GetColumIndex(columnNames, "KstHabenFR")]
                    let kstHabenIT = (string)row.Values[GetColumIndex(columnNames, "KstHabenIT")]
                    let kstHabenEN = (string)row.Values[GetColumIndex(columnNames, "KstHabenEN")]
                    let emplKey = (int)row.Values[GetColumIndex(columnNames, "EmplKey")]
                    let emplNo = (string)row.Values[GetColumIndex(columnNames, "EmplNo")]
                    let emplName = (string)row.Values[GetColumIndex(columnNames, "EmplName")]
                    let emplFirstName = (string)row.Values[GetColumIndex(columnNames, "EmplFirstName")]
                    let llKey = (int)row.Values[GetColumIndex(columnNames, "LLKey")]
                    let llShortDE = (string)row.Values[GetColumIndex(columnNames, "LLShortDE")]
                    let llShortFR = (string)row.Values[GetColumIndex(columnNames, "LLShortFR")]
                    where llShortFR != null && llShortFR.StartsWith(bey.hbx)
                    select new DtoReWeExportData()
                    {
                        // Empl, EmplEntry and EmplExit each repeat a search of empls by EmplKey.
                        // With no match, all three are null, while EmplNo and both names still
                        // come from the row. With duplicate keys, First takes the earliest entry:
                        // if empls holds two entries with key 7, a row with key 7 gets its values
                        // from the first one.
                        EmplKey = emplKey,
                        Empl = !empls.Any(e => e.EmplKey == emplKey) ? null : empls.First(e => e.EmplKey == emplKey).Empl, // set Empl from generated list.
                        EmplEntry = !empls.Any(e => e.EmplKey == emplKey) ? (DateTime?)null : empls.First(e => e.EmplKey == emplKey).EmplEntry,
                        EmplExit = !empls.Any(e => e.EmplKey == emplKey) ? (DateTime?)null : empls.First(e => e.EmplKey == emplKey).EmplExit,
                        EmplNo = emplNo,
                        EmplName = emplName,
                        EmplFirstName = emplFirstName,
                        LLKey = llKey,
                        LLShortDE = llShortDE,
                        LLShortFR = llShortFR,

                        Amount = amount,
                        FibuSollNo = fibuSollNo,
                        FibuSollDE = fibuSollDE,
                        FibuSollFR = fibuSollFR,
                        FibuSollIT = fibuSollIT,
                        FibuSollEN = fibuSollEN,
                        FibuHabenNo = fibuHabenNo,
                        FibuHabenDE = fibuHabenDE,
                        FibuHabenFR = fibuHabenFR,
                        FibuHabenIT = fibuHabenIT,
                        FibuHabenEN = fibuHabenEN,
                        KstSollNo = kstSollNo,
                        KstSollDE = kstSollDE,
                        KstSollFR = kstSollFR,
                        KstSollIT = kstSollIT,
                        KstSollEN = kstSollEN,
                        KstHabenNo = kstHabenNo,
                        KstHabenDE = kstHabenDE,
                        KstHabenFR = kstHabenFR,
                        KstHabenIT = kstHabenIT,
                        KstHabenEN = kstHabenEN,
                    })
                .ToList();
        }
    }
}
