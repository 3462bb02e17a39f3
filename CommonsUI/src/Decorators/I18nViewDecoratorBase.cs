/*
 * Relabels and shows or hides language-specific columns of a grid-like view, with the
 * view-specific operations left to subclasses. Each fluent UseI18n method looks up four column
 * variants of one field (German, French, Italian, English), sets their captions, and makes visible
 * only the variant that matches the language of the stored culture. The constructor records the
 * columns that start out visible. Calls can be chained, and each chained call handles one field
 * group inside its own BeginUpdate/EndUpdate pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Commons;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using NLogLogger = NLog.Logger;
using NLog;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.XtraVerticalGrid.ViewInfo;


namespace CommonsUI.Decorators {
	public abstract class I18nViewDecoratorBase<T, TC> {

		/// <summary>
		/// The four Search calls run as arguments before Decorate starts. So captions are set
		/// outside the update block, and a column that is missing is passed on as null and skipped.
		/// </summary>
		public I18nViewDecoratorBase<T, TC> UseI18nBemerkung(bool visibleAtStartup = true) {
			Decorate(_ci, Search("Bemerkung0", "Bemerkung"), Search("Bemerkung1", "Remarque"), Search("Bemerkung2", "Commento"), Search("Bemerkung3", "Comment"), visibleAtStartup);
			return this;
		}

		public I18nViewDecoratorBase<T, TC> UseI18nBezeichnung(bool visibleAtStartup = true) {
			Decorate(_ci, Search("Bezeichnung0", "Bezeichnung"), Search("Bezeichnung1", "Description"), Search("Bezeichnung2", "Descrizione"), Search("Bezeichnung3", "Description"), visibleAtStartup);
			return this;
		}

		public I18nViewDecoratorBase<T, TC> UseI18nBuchungstext(bool visibleAtStartup = true) {
			Decorate(_ci, Search("Buchungstext0", "Buchungstext"), Search("Buchungstext1", "Texte comptable"), Search("Buchungstext2", "Testo di invio"), Search("Buchungstext3", "Bookingtext"), visibleAtStartup);
			return this;
		}

		public I18nViewDecoratorBase<T, TC> UseI18nComment(bool visibleAtStartup = true) {
			Decorate(_ci, Search("Comment0", "Kommentar"), Search("Comment1", "Remarque"), Search("Comment2", "Commento"), Search("Comment3", "Comment"), visibleAtStartup);
			return this;
		}

		public I18nViewDecoratorBase<T, TC> UseI18nKommentar(bool visibleAtStartup = true) {
			Decorate(_ci, Search("Kommentar0", "Kommentar"), Search("Kommentar1", "Remarque"), Search("Kommentar2", "Commento"), Search("Kommentar3", "Comment"), visibleAtStartup);
			return this;
		}

		public I18nViewDecoratorBase<T, TC> UseI18nKürzel(bool visibleAtStartup = true) {
			Decorate(_ci, Search("Kürzel0", "Kürzel"), Search("Kürzel1", "Abréviation"), Search("Kürzel2", "Abbreviazione"), Search("Kürzel3", "Shortname"), visibleAtStartup);
			return this;
		}

		public I18nViewDecoratorBase<T, TC> UseI18nNotizen(bool visibleAtStartup = true) {
			Decorate(_ci, Search("Notizen0", "Notizen"), Search("Notizen1", "Notes"), Search("Notizen2", "Note"), Search("Notizen3", "Notes"), visibleAtStartup);
			return this;
		}

		public I18nViewDecoratorBase<T, TC> UseI18nReportname(bool visibleAtStartup = true) {
			Decorate(_ci, Search("Reportname0", "Reportname"), Search("Reportname1", "Nom du rapport"), Search("Reportname2", "Nome del rapporto"), Search("Reportname3", "Reportname"), visibleAtStartup);
			return this;
		}

		public I18nViewDecoratorBase<T, TC> UseI18nTyp(bool visibleAtStartup = true) {
			Decorate(_ci, Search("Typ0", "Typ"), Search("Typ1", "Type"), Search("Typ2", "Tipo"), Search("Typ3", "Type"), visibleAtStartup);
			return this;
		}

		public I18nViewDecoratorBase<T, TC> UseI18nDescription(bool visibleAtStartup = true) {
			Decorate(_ci, Search("Description0", "Beschreibung"), Search("Description1", "Description"), Search("Description2", "Descrizione"), Search("Description3", "Description"), visibleAtStartup);
			return this;
		}

		/// <summary>
		/// Same pattern, but the variants carry language suffixes (DE, FR, IT, EN) instead of
		/// indexes 0 to 3; the argument order still decides which language each one is matched
		/// against.
		/// </summary>
		public I18nViewDecoratorBase<T, TC> UseI18nDescriptionWithLang(bool visibleAtStartup = true) {
			Decorate(_ci, Search("DescriptionDE", "Beschreibung"), Search("DescriptionFR", "Description"), Search("DescriptionIT", "Descrizione"), Search("DescriptionEN", "Description"), visibleAtStartup);
			return this;
		}

		public I18nViewDecoratorBase<T, TC> UseI18nName(bool visibleAtStartup = true) {
			Decorate(_ci, Search("Name0", "Name"), Search("Name1", "Nom"), Search("Name2", "Nome"), Search("Name3", "Name"), visibleAtStartup);
			return this;
		}

		public I18nViewDecoratorBase<T, TC> UseI18nNumBez(bool visibleAtStartup = true) {
			Decorate(_ci, Search("NumBez0", "Numerische Bez."), Search("NumBez1", "Descr.numérique"), Search("NumBez2", "Descr. numerica"), Search("NumBez3", "Num.descr."), visibleAtStartup);
			return this;
		}

		public I18nViewDecoratorBase<T, TC> UseI18nDateBez(bool visibleAtStartup = true) {
			Decorate(_ci, Search("DatumBez0", "Datum Bez."), Search("DatumBez1", "Descr.date"), Search("DatumBez2", "Descr. data"), Search("DatumBez3", "Date descr."), visibleAtStartup);
			return this;
		}

		public I18nViewDecoratorBase<T, TC> UseI18nHiddenBez(bool visibleAtStartup = true) {
			Decorate(_ci, Search("HiddenBez0", "Versteckte Bez."), Search("HiddenBez1", "Descr. caché"), Search("HiddenBez2", "Descr. nascosto"), Search("HiddenBez3", "Hidden descr."), visibleAtStartup);
			return this;
		}

		public I18nViewDecoratorBase<T, TC> UseI18nTextBez(bool visibleAtStartup = true) {
			Decorate(_ci, Search("TextBez0", "Text Bez."), Search("TextBez1", "Descr. texte"), Search("TextBez2", "Descr. testo"), Search("TextBez3", "Text descr."), visibleAtStartup);
			return this;
		}

		public I18nViewDecoratorBase<T, TC> UseI18nAbteilung(bool visibleAtStartup = true) {
			Decorate(_ci, Search("AbteilungDE", "Abteilung"), Search("AbteilungFR", "Département"), Search("AbteilungIT", "Dipartimento"), Search("AbteilungEN", "Division"), visibleAtStartup);
			return this;
		}

		public I18nViewDecoratorBase<T, TC> UseI18nLohnstatus(bool visibleAtStartup = true) {
			Decorate(_ci, Search("LohncodeDE", "Lohnstatus"), Search("LohncodeFR", "Statut salaire"), Search("LohncodeIT", "Stato salario"), Search("LohncodeEN", "Salary status"), visibleAtStartup);
			return this;
		}

		public I18nViewDecoratorBase<T, TC> UseI18nLohncode(bool visibleAtStartup = true) {
			Decorate(_ci, Search("LohncodeVersDE", "Code"), Search("LohncodeVersFR", "Code"), Search("LohncodeVersIT", "Codice"), Search("LohncodeVersEN", "Code"), visibleAtStartup);
			return this;
		}

		public I18nViewDecoratorBase<T, TC> UseI18nAbzugArt(bool visibleAtStartup = true) {
			Decorate(_ci, Search("AbzugsartDE", "Abzugsart"), Search("AbzugsartFR", "Type de déduction"), Search("AbzugsartIT", "Tipo di deduzione"), Search("AbzugsartEN", "Deduction type"), visibleAtStartup);
			return this;
		}

		/// <summary>
		/// Lets callers pass their own field names and captions. The position of each argument, not
		/// its name, ties it to German, French, Italian or English in Decorate.
		/// </summary>
		public I18nViewDecoratorBase<T, TC> UseCustom(string fieldDE, string fieldFR, string fieldIT, string fieldEN, string captionDE, string captionFR, string captionIT, string captionEN, bool visibleAtStartup = true) {
			Decorate(_ci, Search(fieldDE, captionDE), Search(fieldFR, captionFR), Search(fieldIT, captionIT), Search(fieldEN, captionEN), visibleAtStartup);
			return this;
		}

		/// <summary>
		/// Subclasses bind these members to a concrete view and column type. ColumnByFieldName
		/// should return null when nothing matches, because Search relies on that to try the
		/// lowercase name and then log.
		/// </summary>
		public abstract List<TC> GetColumns(T view);
        public abstract bool IsVisible(TC column);
		public abstract TC ColumnByFieldName(T view, string fieldName);
		public abstract String GetName(T view);
		public abstract void SetCaption(TC column, string caption);
		public abstract void BeginUpdate(T view);
		public abstract void EndUpdate(T view);
		public abstract void SetVisible(TC column, bool visible);
		public abstract void ShowInCustomizationMenu(TC column, bool show);
		public abstract void BestFitColumns(T view);

		private readonly T _view;
		/// <summary>
		/// Filled once from the columns that are visible at construction time.
		/// </summary>
		private readonly List<TC> _visibleColumns = new List<TC>();
		private readonly ISupportedIndexedCulture _ci;

		protected I18nViewDecoratorBase(T view, ISupportedIndexedCulture ci) {
			_view = view;
			_ci = ci;
			// Initialize runs inside the base constructor, before the subclass constructor body.
			// GetColumns and IsVisible overrides therefore can't rely on state that the subclass
			// constructor sets.
			Initialize();
		}

		private void Initialize() {
			_visibleColumns.AddRange(GetColumns(_view).Where(IsVisible).ToList());
		}

		/// <summary>
		/// Tries the exact field name first and then its invariant lowercase form. For example,
		/// "Bemerkung0" is followed by "bemerkung0".
		/// </summary>
		private TC Search(string fieldname, string columnHeader) {
			TC result = ColumnByFieldName(_view, fieldname);
			if (result == null) {
				result = ColumnByFieldName(_view, fieldname.ToLowerInvariant());
			}
			// A missing variant is only logged at debug level and returned as null, so a view may
			// provide just some of the languages.
			if (result == null) {
				Logger.Debug("Not able to find GridColumn by Field " + fieldname + " or " + fieldname.ToLowerInvariant() + " in " + GetName(_view));
			} else {
				// The caption is set even on columns that Decorate hides afterwards.
				SetCaption(result, columnHeader);
			}
			return result;
		}

		/// <summary>
		/// Example: with a French culture and visibleAtStartup false, Bemerkung1 is hidden but
		/// stays in the customization menu, so the user can show it; Bemerkung0, 2 and 3 are hidden
		/// and left out of the menu.
		/// </summary>
		private void Decorate(ISupportedIndexedCulture ci, TC de, TC fr, TC it, TC en, bool visibleAtStartup = true) {
			BeginUpdate(_view);

			// Sichtbarkeit setzen
			if (de != null) {
				SetVisibility(de, ci.Language == Language.German, visibleAtStartup);
			}
			if (fr != null) {
				SetVisibility(fr, ci.Language == Language.French, visibleAtStartup);
			}
			if (it != null) {
				SetVisibility(it, ci.Language == Language.Italian, visibleAtStartup);
			}
			if (en != null) {
				SetVisibility(en, ci.Language == Language.English, visibleAtStartup);
			}
            
			// Best fit runs after the visibility changes and before EndUpdate, so widths are
			// computed for the new set of columns.
			BestFitColumns(_view);
			EndUpdate(_view);
		}

		/// <summary>
		/// Visibility requires both a language match and visibleAtStartup, while the menu entry
		/// depends only on the language match.
		/// </summary>
		private void SetVisibility(TC col, bool visible, bool visibleAtStartup) {
			SetVisible(col, visible && visibleAtStartup);
			ShowInCustomizationMenu(col, visible);
		}
		
		/// <summary>
		/// Receives the debug messages about field names that could not be found.
		/// </summary>
		private static readonly NLogLogger Logger = LogManager.GetCurrentClassLogger();
	}
}
