/*
 * Groups salary entries of one job under a shared accounting period. Assigning either
 * AccountingPeriod or Salaries stamps the period onto every entry, so the order of the two
 * assignments does not matter. Entries added later through Salaries.Add bypass the setter and are
 * not stamped until one of the properties is assigned again. Employee and job values are read from
 * the first entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;

namespace MIVORIO.BIZ.SwissDecXml.Models {
	public class SalaryGroup<T> where T : class, ISalary {
		private AccountingPeriod _accountingPeriod;
		private List<T> _salaries = new List<T>();

		public AccountingPeriod AccountingPeriod {
			get => _accountingPeriod;
			set {
				_accountingPeriod = value;
				UpdateSalaries(_salaries, _accountingPeriod);
			}
		}
		
		/// <summary>
		/// These properties use Enumerable.First, which throws InvalidOperationException on an
		/// empty list. A group must hold at least one entry before they are read.
		/// </summary>
		public int MitarbeiterKey => First.MitarbeiterKey;
		public int StelleKey => First.StelleKey;
		public DateTime? StellenEintritt => First.StellenEintritt;
		public DateTime? StellenAustritt => First.StellenAustritt;

		public List<T> Salaries {
			get => _salaries;
			set {
				_salaries = value;
				UpdateSalaries(_salaries, _accountingPeriod);
			}
		}

		public T First => Salaries.First();
		public T Last => Salaries.Last();

		/// <summary>
		/// Exactly one entry counts as not grouped. An empty or null list makes both
		/// HasOnlyOneEntry and IsGrouped false.
		/// </summary>
		public bool HasOnlyOneEntry => Salaries != null && Salaries.Count == 1;
		public bool IsGrouped => Salaries != null && Salaries.Count > 1;
		/// <summary>
		/// Sum over an empty list gives 0. For example, two entries of 100.00 and -20.00 give
		/// 80.00.
		/// </summary>
		public double Betrag => Salaries.Sum(x => x.Betrag);

		private void UpdateSalaries(List<T> salaries, AccountingPeriod accountingPeriod) {
			// Both callers pass _salaries, so checking the field is the same as checking the
			// parameter. A null period leaves the entries' existing periods untouched rather than
			// clearing them.
			if (_salaries.IsNullOrEmpty() || accountingPeriod == null) {
				return;
			}

			foreach (var salary in salaries) {
				salary.AccountingPeriod = accountingPeriod;
			}
		}

		public override string ToString() {
			return
				$"SalaryGroup[Id:{AccountingPeriod?.From:yyyy-MM-dd},To{AccountingPeriod?.To:yyyy-MM-dd},Betrag:{Betrag:0.00},IsGrouped:{IsGrouped},HasOnlyOneEntry:{HasOnlyOneEntry}]";
		}
	}
}
