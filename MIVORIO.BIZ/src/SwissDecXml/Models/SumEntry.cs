/*
 * Builds one report line from a list of salary entries: their summed amount and the distinct
 * wage-type texts in the requested language, joined with commas. Extra text can be appended
 * afterwards. Formatted views of the amount are provided for output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;

// ReSharper disable InconsistentNaming

namespace MIVORIO.BIZ.SwissDecXml.Models {
	public class SumEntry {
		public string Text { get; set; } = string.Empty;
		
		/// <summary>
		/// German always uses slot 0, even when it is empty. The other languages fall back to slot
		/// 0 when their own slot is empty. An unlisted language yields null, which string.Join
		/// writes as an empty text.
		/// </summary>
		private readonly Func<Language, SalaryExtended, string> LohnartText = (a, salary) =>
		                                                                      	a switch {
		                                                                      		Language.Deutsch	=> salary.LoaBezeichnung0,
		                                                                      		Language.Französisch => !string.IsNullOrEmpty(salary.LoaBezeichnung1) ? salary.LoaBezeichnung1 : salary.LoaBezeichnung0,
		                                                                      		Language.Italienisch	=> !string.IsNullOrEmpty(salary.LoaBezeichnung2) ? salary.LoaBezeichnung2 : salary.LoaBezeichnung0,
		                                                                      		Language.Englisch => !string.IsNullOrEmpty(salary.LoaBezeichnung3) ? salary.LoaBezeichnung3 : salary.LoaBezeichnung0,
		                                                                      		_                => null
		                                                                      		};


		/// <summary>
		/// A null or empty list leaves Value at 0 and Text at the empty string, because the method
		/// returns before either is set.
		/// </summary>
		public SumEntry(IReadOnlyList<SalaryExtended> salaries, Language language) {
			if (salaries.IsNullOrEmpty()) {
				return;
			}

			Value = salaries.Sum(x => x.Betrag);
			// Each entry's text is taken in list order and passed through FilterDuplicates, keyed
			// by the text itself, before joining.
			var lohnarten = salaries.Select(x => LohnartText(language, x)).FilterDuplicates(x => x);
			Text	   = string.Join(",", lohnarten);
		}

		/// <summary>
		/// The check is a substring test, so "Bonus" is skipped when Text already holds
		/// "Bonusbetrag". When Text is empty, the result starts with a space: "" plus " X" gives "
		/// X". The method returns the same instance so calls can be chained.
		/// </summary>
		public SumEntry AddText(string text) {
			if (Text.IsNotNullOrEmpty() && Text.Contains(text)) {
				return this;
			}

			Text	= Text + " " + text;
			return this;
		}

		public double Value { get; set; }

		public string FormattedValue => Utils.FormatEmptyIfNull(Value);

		public string FormattedValueChangedSign => Utils.FormatEmptyIfNull(Value.ChangeSign());

		/// <summary>
		/// Reads true when Value is non-zero according to IsNumericNullOrZero. The constructor's
		/// early return for an empty list leaves this false.
		/// </summary>
		public bool HasValue => !Value.IsNumericNullOrZero();

		public override string ToString() {
			return $"SumEntry[Text:{Text},Value:{Value:0.00}]";
		}
	}
}
