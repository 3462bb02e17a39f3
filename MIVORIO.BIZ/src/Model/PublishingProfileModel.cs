/*
 * Splits a flat list of publishing profiles into two Profile sets, one per report type, each with
 * one entry per publishing channel. Writing PublishingProfiles is the only way in. Its setter
 * keeps the list and rebuilds SalaryCertificateProfile from entries with ReportType 1 and
 * SalarySheetProfile from entries with ReportType 0.
 */
using System.Collections.Generic;
using System.Linq;
using Payroll.Model.Impl;

namespace MIVORIO.BIZ.Model
{
    public class PublishingProfileModel
    {
        /// <summary>
        /// Used only by the setter; with no getter, the list cannot be read back through
        /// PublishingProfiles.
        /// </summary>
        private List<PublishingProfile> _profiles;
        /// <summary>
        /// Both profiles stay null until PublishingProfiles is first assigned.
        /// </summary>
        public Profile SalarySheetProfile { get; private set; }
        public Profile SalaryCertificateProfile { get; private set; }

        public List<PublishingProfile> PublishingProfiles
        {
            set
            {
                _profiles = value;

                var Profile = new Profile();

                // PublishingType 0 goes to FileProfile, 2 to MailProfile, 1 to PrinterProfile and
                // 3 to EPostProfile. FirstOrDefault takes the first match when there are
                // duplicates. A missing match or a null list gives a new PublishingProfile with
                // only ReportType and PublishingType set, so no member of either Profile is null
                // after the setter runs.
                Profile.FileProfile = _profiles?.FirstOrDefault(x => 1 == x.ReportType && x.PublishingType == 0) ?? new PublishingProfile {ReportType = 1, PublishingType = 0};
                Profile.MailProfile = _profiles?.FirstOrDefault(x => 1 == x.ReportType && 2 == x.PublishingType) ?? new PublishingProfile {ReportType = 1, PublishingType = 2};
                Profile.PrinterProfile = _profiles?.FirstOrDefault(x => 1 == x.ReportType && 1 == x.PublishingType) ?? new PublishingProfile {ReportType = 1, PublishingType = 1};
                Profile.EPostProfile = _profiles?.FirstOrDefault(x => 1 == x.ReportType && 3 == x.PublishingType) ?? new PublishingProfile { ReportType = 1, PublishingType = 3 };
                SalaryCertificateProfile = Profile;

                // A fresh Profile is needed here, because reusing the first one would overwrite
                // SalaryCertificateProfile as well.
                Profile = new Profile();
                Profile.FileProfile = _profiles?.FirstOrDefault(x => x.ReportType == 0 && x.PublishingType == 0) ?? new PublishingProfile {ReportType = 0, PublishingType = 0};
                Profile.MailProfile = _profiles?.FirstOrDefault(x => x.ReportType == 0 && 2 == x.PublishingType) ?? new PublishingProfile {ReportType = 0, PublishingType = 2};
                Profile.PrinterProfile = _profiles?.FirstOrDefault(x => x.ReportType == 0 && 1 == x.PublishingType) ?? new PublishingProfile {ReportType = 0, PublishingType = 1};
                Profile.EPostProfile = _profiles?.FirstOrDefault(x => x.ReportType == 0 && 3 == x.PublishingType) ?? new PublishingProfile {ReportType = 0, PublishingType = 3};
                SalarySheetProfile = Profile;
            }
        }
    }

    /// <summary>
    /// Represents the publish profiles as file, e-mail or sent to the printer
    /// </summary>
    public class Profile
    {
        /// <summary>
        /// <see cref="PublishingProfile"/>
        /// </summary>
        public PublishingProfile FileProfile { get; set; }

        /// <summary>
        /// <see cref="PublishingProfile"/>
        /// </summary>
        public PublishingProfile MailProfile { get; set; }

        /// <summary>
        /// <see cref="PublishingProfile"/>
        /// </summary>
        public PublishingProfile PrinterProfile { get; set; }

        public PublishingProfile EPostProfile { get; set; }
    }
}
