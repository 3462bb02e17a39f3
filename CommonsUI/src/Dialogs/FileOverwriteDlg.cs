/*
 * Asks how to handle a file name that clashes: overwrite it, or rename it to a proposed name. The
 * choice ends up in OverwriteOptionResult, and Cancel stores Cancel with a null name. The radio
 * group's EditValue is cast to OverwriteSelection, so its item values must be those enum values.
 */
using CommonsUI.Properties;
using System;
using System.Collections.Generic;
using System.IO;

namespace CommonsUI.Dialogs
{
	public partial class FileOverwriteDlg : DevExpress.XtraEditors.XtraForm
	{
		private readonly string _originalName;
		/// <summary>
		/// ValidateUI lowercases the entered name before calling Contains, so only lowercase
		/// entries here can match.
		/// </summary>
		private readonly List<string> _allFiles;

		public FileOverwriteDlg(string name, List<string> allFiles)
		{
			InitializeComponent();

			_originalName = name;
			_allFiles = allFiles;
		}

		/// <summary>
		/// Stays null if the form closes without either button handler running.
		/// </summary>
		public OverwriteOption OverwriteOptionResult { get; private set; }

		private void simpleButtonAbbrechen_Click(object sender, EventArgs e)
		{
			OverwriteOptionResult = new OverwriteOption {
				OverwriteSelection = OverwriteSelection.Cancel,
				Name = null
			};
			Close();
		}

		private void simpleButtonOK_Click(object sender, EventArgs e)
		{
			if (!ValidateUI()) return;

			OverwriteOptionResult = new OverwriteOption {
				OverwriteSelection = (OverwriteSelection)radioGroupSelectOption.EditValue,
				Name = textEditName.Text
			};
			Close();
		}

		private void radioGroupSelectOption_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Rename enables the name field and proposes a name; Overwrite and any other value
			// clear and disable it.
			switch ((OverwriteSelection)radioGroupSelectOption.EditValue)
			{
				case OverwriteSelection.Overwrite:
					textEditName.Text = null;
					textEditName.Enabled = false;
					break;
				case OverwriteSelection.Rename:
					textEditName.Enabled = true;
					textEditName.Text = GetNextFileName();
					break;
				default:
					textEditName.Text = null;
					textEditName.Enabled = false;
					break;
			}
		}

		public enum OverwriteSelection
		{
			/// <summary>
			/// The numeric values matter because the radio group's EditValue is cast straight to
			/// this enum.
			/// </summary>
			Overwrite = 0,
			Rename = 1,
			Cancel = 2
		}

		public class OverwriteOption
		{
			public OverwriteSelection OverwriteSelection { get; set; }
			public string Name { get; set; }

		}

		private bool ValidateUI()
		{
			textEditName.ErrorText = null;

			if ((OverwriteSelection)radioGroupSelectOption.EditValue == OverwriteSelection.Rename && string.IsNullOrWhiteSpace(textEditName.Text))
			{
				textEditName.ErrorText = Resources.Bitte_ausfüllen;
				return false;
			}

			// The comparison ignores case, so for an original of "Report.csv" the entry
			// "report.csv" is rejected.
			if (textEditName.Text.ToLowerInvariant().Equals(_originalName.ToLowerInvariant()) || _allFiles.Contains(textEditName.Text.ToLowerInvariant()))
			{
				textEditName.ErrorText = Resources.FileOverwriteDlg_ValidateUI_Dateiname_existiert_bereits;
				return false;
			}

			return true;
		}

		private void FileOverwriteDlg_Load(object sender, EventArgs e)
		{
			radioGroupSelectOption.SelectedIndex = 0;
		}

		private string GetNextFileName()
		{
			// Example: "data.csv" becomes "data_(1).csv", and "README" becomes "README_(1)". The
			// suffix is always (1), so if that name is already taken, validation rejects it and
			// the user must edit it.
			if (Path.HasExtension(_originalName))
				return
					$"{Path.GetFileNameWithoutExtension(_originalName)}_(1){Path.GetExtension(_originalName)}";
			return Path.GetFileName(_originalName) + "_(1)";
		}
	}
}
