/*
 * Dialog that edits a CsvOptions object. Assigning CsvOptions fills the controls through ToUI. OK
 * runs ValidateUI, then FromUI writes the controls back into that same object, so a caller must
 * assign CsvOptions before OK is pressed. The encoding and export-mode combos hold display
 * strings, which two dictionaries built in the constructor map back to code pages and
 * TextExportMode values. Cancel sets CsvOptions to null, which is how a caller sees that the
 * dialog was cancelled.
 */
using CommonsUI.Properties;
using DevExpress.XtraPrinting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Commons;
using static DevExpress.XtraPrinting.TextExportOptionsBase;

namespace CommonsUI.Dialogs
{
	public partial class CsvExportOptionsDialog : DevExpress.XtraEditors.XtraForm
	{
		/// <summary>
		/// Code pages offered to the user: ASCII, UTF-8, UTF-32 and UTF-16 (Encoding.Unicode).
		/// </summary>
		private readonly List<int> _supportedEncoding = new List<int> {
			Encoding.ASCII.CodePage,
			Encoding.UTF8.CodePage,
			Encoding.UTF32.CodePage,
			Encoding.Unicode.CodePage
		};

		private readonly Dictionary<string, int> _encodings;
		private readonly Dictionary<string, TextExportMode> _exportMode = new Dictionary<string, TextExportMode>();

		public CsvExportOptionsDialog()
		{
			InitializeComponent();

			// Keys are encoding display names and values are code pages; ToDictionary would throw
			// if two supported encodings shared a display name.
			_encodings = Encoding.GetEncodings().Where(x => _supportedEncoding.Contains(x.CodePage)).OrderBy(x => x.Name).ToDictionary(x => x.GetEncoding().EncodingName, y => y.GetEncoding().CodePage);

			// Keys are localized captions, so ToUI finds a caption by searching for its enum
			// value.
			_exportMode.Add(Resources.CsvExportOptionsDialog_CsvExportOptionsDialog_Text, TextExportMode.Text);
			_exportMode.Add(Resources.CsvExportOptionsDialog_CsvExportOptionsDialog_Value, TextExportMode.Value);

			fileBrowserControlNoLabel1.Filters(Resources.CsvExportOptionsDialog_csv_files____csv____csv_All_files__________);
			fileBrowserControlNoLabel1.DisableCheckFileExists();

			comboBoxEditEncoding.Properties.Items.Clear();
			comboBoxEditEncoding.Properties.Items.AddRange(_encodings.Keys.OrderBy(x => x).ToList());

			comboBoxEditExportMode.Properties.Items.Clear();
			comboBoxEditExportMode.Properties.Items.AddRange(_exportMode.Keys);
		}

		private const string Tab = "\t";
		private CsvOptions _csvOptions;
		/// <summary>
		/// The setter pushes the value into the controls at once; assigning null leaves the
		/// controls as they were.
		/// </summary>
		public CsvOptions CsvOptions
		{
			get => _csvOptions;
			set
			{
				_csvOptions = value;
				ToUI(_csvOptions);
			}
		}

		private void ToUI(CsvOptions options)
		{
			if (options == null) return;

			checkEditWithoutHeader.Checked = options.OhneHeader;
			// If the code page is not one of the supported four, FirstOrDefault yields a null key,
			// so the combo is left empty and ValidateUI flags it.
			comboBoxEditEncoding.EditValue = _encodings.FirstOrDefault(x => x.Value == options.EncodingCodePage).Key;
			comboBoxEditExportMode.EditValue = _exportMode.FirstOrDefault(x => x.Value == options.TextExportMode).Key;

			// A tab separator selects radio index 1; any other separator selects index 0, the
			// custom text.
			if (options.Separator == Tab)
			{
				radioGroupTrennzeichen.SelectedIndex = 1;
			}
			else
			{
				radioGroupTrennzeichen.SelectedIndex = 0;
			}

			// The textbox is filled even for a tab, but GetSeparator ignores it while index 1 is
			// selected.
			textEditSeparator.Text = options.Separator;

			fileBrowserControlNoLabel1.InitialPath(options.CsvFile);
			checkBoxQuoteStrings.Checked = options.QuoteStringsWithSeparators;
			checkEditOpenFile.Checked = options.OpenFile;
		}

		private CsvOptions FromUI()
		{
			_csvOptions.OhneHeader = checkEditWithoutHeader.Checked;
			// The dictionary indexers throw on a null key, so this runs only after ValidateUI has
			// rejected empty combos.
			_csvOptions.EncodingCodePage = _encodings[(string)comboBoxEditEncoding.EditValue];
			_csvOptions.TextExportMode = _exportMode[(string)comboBoxEditExportMode.EditValue];
			_csvOptions.QuoteStringsWithSeparators = checkBoxQuoteStrings.Checked;
			_csvOptions.Separator = GetSeparator();
			_csvOptions.CsvFile = fileBrowserControlNoLabel1.GetPath();
			_csvOptions.OpenFile = checkEditOpenFile.Checked;
			_csvOptions.OpenFile = checkEditOpenFile.Checked;

			return _csvOptions;
		}

		private void CsvExportOptions_Load(object sender, EventArgs e)
		{
			if (DesignMode)
				return;
		}

		private bool ValidateUI()
		{
			// Clearing all error texts first removes stale messages, and every check runs so all
			// empty fields are marked at once.
			comboBoxEditEncoding.ErrorText = null;
			textEditSeparator.ErrorText = null;
			comboBoxEditExportMode.ErrorText = null;
			fileBrowserControlNoLabel1.ErrorText = null;

			var result = true;
			if (comboBoxEditExportMode.EditValue == null)
			{
				comboBoxEditExportMode.ErrorText = Resources.Bitte_ausfüllen;
				result = false;
			}

			// With the tab option chosen this passes even if the textbox is empty, because
			// GetSeparator returns "\t".
			if (GetSeparator().IsNullOrEmpty())
			{
				textEditSeparator.ErrorText = Resources.Bitte_ausfüllen;
				result = false;
			}

			if (comboBoxEditEncoding.EditValue == null)
			{
				comboBoxEditEncoding.ErrorText = Resources.Bitte_ausfüllen;
				result = false;
			}

			if (string.IsNullOrWhiteSpace(fileBrowserControlNoLabel1.GetPath()))
			{
				fileBrowserControlNoLabel1.ErrorText = Resources.Bitte_ausfüllen;
				result = false;
			}

			return result;
		}

		private void simpleButtonCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			// Null is the caller's cancel signal, and ToUI skips null, so the controls keep their
			// values.
			CsvOptions = null;
			Close();
		}

		private void simpleButtonOk_Click(object sender, EventArgs e)
		{
			if (!ValidateUI()) return;

			// Setting DialogResult ends a dialog shown with ShowDialog; assigning through the
			// property also reruns ToUI.
			DialogResult = DialogResult.OK;
			CsvOptions = FromUI();
		}

		private string GetSeparator()
		{
			if (radioGroupTrennzeichen.SelectedIndex == 1)
				return Tab;
			return textEditSeparator.Text;
		}

		private void comboBoxEditEncoding_CustomDisplayText(object sender, DevExpress.XtraEditors.Controls.CustomDisplayTextEventArgs e)
		{
			// This only changes the display when the value is an Encoding object; the combo's
			// string items show as they are.
			if (e.Value is Encoding encoding)
			{
				e.DisplayText = encoding.EncodingName;
			}
		}

		private void radioGroupTrennzeichen_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The custom separator text can be edited only while index 0 is selected.
			textEditSeparator.Enabled = radioGroupTrennzeichen.SelectedIndex == 0;
		}
	}
}
