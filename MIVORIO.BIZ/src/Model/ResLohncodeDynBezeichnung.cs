/*
 * Holds four labels (Bezeichnung0 to Bezeichnung3) of one entry identified by LohncodeNr and Code,
 * plus insert audit data. Id overrides the ModelBase<int> member as a plain auto-property, so its
 * value is stored on this object.
 */
using Commons;
using Commons.API.i18n;
using Payroll.Model;
using System;
using MIVORIO.BIZ.Dao;

namespace MIVORIO.BIZ.Model
{
    public class ResLohncodeDynBezeichnung : ModelBase<int>, I18nBezeichnung
    {
        public string Bezeichnung0 { get; set; }

        public string Bezeichnung1 { get; set; }

        public string Bezeichnung2 { get; set; }

        public string Bezeichnung3 { get; set; }

        public DateTime? Insertdate { get; set; }

        public string Insertuser { get; set; }

        public string Insertmachine { get; set; }

        public int LohncodeNr { get; set; }

        public int Code { get; set; }

        public override int Id { get; set; }
    }
}
