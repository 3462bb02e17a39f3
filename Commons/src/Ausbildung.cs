/*
 * Education levels numbered one after another from 1000 to 1012, each with a localized description
 * whose resource key is the member name with the prefix Ausbildung_.
 */
using Commons.Properties;

namespace Commons
{
    public enum Ausbildung
    {
        /// <summary>
        /// Casting an int outside 1000 to 1012 to Ausbildung still compiles but gives an unnamed
        /// value with no LocalizedDescription attribute; Enum.IsDefined tells such values apart.
        /// </summary>
        [LocalizedDescription("Ausbildung_UniversityMaster", typeof(Resources))]
        UniversityMaster = 1000,

        [LocalizedDescription("Ausbildung_UniversityBachelor", typeof(Resources))]
        UniversityBachelor = 1001,

        [LocalizedDescription("Ausbildung_HigherEducationMaster", typeof(Resources))]
        HigherEducationMaster = 1002,

        [LocalizedDescription("Ausbildung_HigherEducationBachelor", typeof(Resources))]
        HigherEducationBachelor = 1003,

        [LocalizedDescription("Ausbildung_HigherVocEducation", typeof(Resources))]
        HigherVocEducation = 1004,

        [LocalizedDescription("Ausbildung_HigherVocEducationMaster", typeof(Resources))]
        HigherVocEducationMaster = 1005,

        [LocalizedDescription("Ausbildung_HigherVocEducationBachelor", typeof(Resources))]
        HigherVocEducationBachelor = 1006,

        [LocalizedDescription("Ausbildung_TeacherCertificate", typeof(Resources))]
        TeacherCertificate = 1007,

        [LocalizedDescription("Ausbildung_UniversityEntranceCertificate", typeof(Resources))]
        UniversityEntranceCertificate = 1008,

        [LocalizedDescription("Ausbildung_VocEducationCompl", typeof(Resources))]
        VocEducationCompl = 1009,

        [LocalizedDescription("Ausbildung_EnterpriseEducation", typeof(Resources))]
        EnterpriseEducation = 1010,

        /// <summary>
        /// MandatorySchoolOnly, 1011, sits just below Doctorate, 1012, so comparing numbers does
        /// not rank education levels.
        /// </summary>
        [LocalizedDescription("Ausbildung_MandatorySchoolOnly", typeof(Resources))]
        MandatorySchoolOnly = 1011,

        [LocalizedDescription("Ausbildung_Doctorate", typeof(Resources))]
        Doctorate = 1012
    }
}
