/*
 * Holds one report label under a text Key, with four Bezeichnung slots, a Standard flag and
 * created/updated stamps.
 */
using System;
using Commons.API.i18n;
using Commons.API.Model;
using Newtonsoft.Json;

namespace MIVORIO.BIZ.Model
{
    public class ReportLabel : I18nBezeichnung, IModel
    {
        /// <summary>
        /// Nullable and ignored by JSON in both directions, so a deserialized label has a null Id.
        /// </summary>
        [JsonIgnore]
        public int? Id { get; set; }

        public string Key { get; set; }
        
        public bool Standard { get; set; }

        public string Bezeichnung0 { get; set; }

        public string Bezeichnung1 { get; set; }

        public string Bezeichnung2 { get; set; }

        public string Bezeichnung3 { get; set; }
        
        public DateTime CreatedOn { get; set; }

        public DateTime? UpdatedOn { get; set; }

        public int? CreatedBy { get; set; }

        public int? UpdatedBy { get; set; }
    }
}
