/*
 * Holds the statement settings for one employment. These cover type, meal and transport flags,
 * three canton approvals, participation entries, relocation and child allowance costs, business
 * car flags and a field service share.
 */
using Commons;
using Commons.API.i18n;
using System;
using System.Collections.Generic;

namespace Payroll.Model.API
{
    public interface ISalaryStatement: I18nBemerkung, I18nGehaltNebenleistungen
    {
        int EmploymentId { get; set; }

        /// <summary>
        /// IsCompanyStandard is the only read-only member; every flag beside it can be set.
        /// </summary>
        bool IsCompanyStandard { get; }

        LohnausweisTyp? Type { get; set; }
        bool G_Kantinenverpflegung { get; set; }
        bool F_UnentBefoerderung { get; set; }

        bool Rz52eingehalten { get; set; }

        /// <summary>
        /// Three separate ICantonApproval members hold approvals for expense regulations,
        /// expatriates and employee participation.
        /// </summary>
        ICantonApproval ExpensesRegulationsApproval { get; set; }

        ICantonApproval ExpatriateApproval { get; set; }

        ICantonApproval EmployeeParticipationApproval { get; set; }

        /// <summary>
        /// A list, so several participation entries can be recorded at once.
        /// </summary>
        List<MitBeteiligungOhneStEinkommen> EmployeePartecipationWithoutIncome { get; set; }

        /// <summary>
        /// Both cost amounts are nullable doubles, so either may be left unset.
        /// </summary>
        double? RelocationCostsByEmployer { get; set; }

        double? ChildAllowanceCostsThroughCompensationFund { get; set; }

        bool PrivateShareBusinessCarPaid { get; set; }

        bool PrivateShareBusinessCarToBeChecked { get; set; }

        IFieldServiceShare FieldServiceShare { get; set; }
    }
}
