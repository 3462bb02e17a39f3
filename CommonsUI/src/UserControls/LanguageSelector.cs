/*
 * Provides a flag combo box for choosing one culture out of an active list, reporting changes
 * through optional callbacks. The constructor takes the current culture as the default, fills the
 * items from the active list and selects the default before any callback can be registered, so
 * nothing is reported then. SetActive rebuilds the items, and every selection goes through
 * SetSelection, which ignores cultures not in the active list. The editor's changing event reports
 * the outgoing culture and its changed event reports the new one.
 */
using Commons;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Resources;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils;
using CommonsUI.UIModel;

namespace CommonsUI.UserControls
{
	/// <summary>
	/// <para>
	/// Use this control to select a language.
	/// </para>
	/// <para>
	/// You can use the following setting to limit the active languages in the combobox:
	/// <code>
	/// List&lt;ISupportedIndexedCulture&gt; myActiveLanguages = CultureInfoProvider.CreateCollectionFor(new List&lt;Language&gt; { Language.GERMAN, Language.FRENCH });
	/// </code>
	/// </para>
	/// </summary>
	public class LanguageSelector : UserControlBase
	{

		private ISupportedIndexedCulture _default;
		private Action<ISupportedIndexedCulture> _afterselectionAction;
		private Action<ISupportedIndexedCulture> _beforeChangingAction;
		private IContainer components;
		private ImageList imageList1;
		private ImageComboBoxEdit imageComboBoxLanguage;
		/// <summary>
		/// Starts as the full supported list until SetActive replaces it.
		/// </summary>
		private List<ISupportedIndexedCulture> _activeCultures = CultureInfoProvider.SupportedCultures;

		public LanguageSelector()
		{
			_default = CultureInfoProvider.GetCurrent();
			InitializeComponent();
			InitDataSource();
			SetDefault(_default.Language);
			imageComboBoxLanguage.Modified += OnModified;
		}

		public string ErrorText
		{
			get => imageComboBoxLanguage.ErrorText;
			set => imageComboBoxLanguage.ErrorText = value;
		}

		public LanguageSelector SetActive(List<ISupportedIndexedCulture> activeCultures)
		{
			_activeCultures = activeCultures;
			InitDataSource();
			return this;
		}

		public LanguageSelector AfterSelection(Action<ISupportedIndexedCulture> action)
		{
			_afterselectionAction = action;
			return this;
		}

		public LanguageSelector BeforeChanging(Action<ISupportedIndexedCulture> action)
		{
			_beforeChangingAction = action;
			return this;
		}

		public LanguageSelector SetDefault(Language language)
		{
			// The default is also what the Load handler reselects when the combo box is still
			// empty.
			_default = CultureInfoProvider.ByLanguage(language);
			SetSelection(_default);
			return this;
		}

		public void SetSelected(ISupportedIndexedCulture ci)
		{
			SetSelection(ci);
		}

		public ISupportedIndexedCulture GetSelected()
		{
			return (imageComboBoxLanguage.SelectedItem as ImageComboBoxItem)?.Value as ISupportedIndexedCulture;
		}

		public LanguageSelector SetReadonly(bool isReadonly)
		{
			imageComboBoxLanguage.Properties.ReadOnly = isReadonly;
			return this;
		}

		private void SetSelection(ISupportedIndexedCulture ci)
		{
			// The culture is matched by Language against the active list, so one outside it leaves
			// the selection unchanged and invokes no callback.
			var activeCi = _activeCultures.Find(a => a.Language == ci?.Language);
			if (activeCi != null)
			{
				var item = imageComboBoxLanguage.Properties.Items.GetItem(ci);
				imageComboBoxLanguage.SelectedItem = item;
				// The callback gets the selection as read back from the combo box.
				_afterselectionAction?.Invoke(GetSelected());
			}
		}

		private void InitDataSource()
		{
			var imageComboBox = this.imageComboBoxLanguage.Properties;
			// BeginUpdate/EndUpdate batch the rebuild, and the finally block ends the update even
			// if adding an item throws.
			imageComboBox.Items.BeginUpdate();
			try
			{
				imageComboBox.Items.Clear();
				foreach (var item in _activeCultures)
				{
					// Index picks the item's flag image from imageList1.
					imageComboBox.Items.Add(new ImageComboBoxItem(item.Label, item, item.Index));
				}
			}
			finally
			{
				imageComboBox.Items.EndUpdate();
			}
		}

		private void LanguageSelector_Load(object sender, EventArgs e)
		{
			// Restores the default when nothing was selected before the control first loads.
			if (GetSelected() == null)
			{
				SetSelection(_default);
			}
		}

		private void imageComboBoxLanguage_EditValueChanged(object sender, EventArgs e)
		{
			_afterselectionAction?.Invoke(GetSelected());
		}

		private void imageComboBoxLanguage_EditValueChanging(object sender, ChangingEventArgs e)
		{
			// The edit value has not changed yet here, so the callback receives the culture being
			// replaced.
			_beforeChangingAction?.Invoke(GetSelected());
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(LanguageSelector));
			this.imageList1 = new ImageList(this.components);
			this.imageComboBoxLanguage = new ImageComboBoxEdit();
			((ISupportInitialize)(this.imageComboBoxLanguage.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "de.png");
			this.imageList1.Images.SetKeyName(1, "fr.png");
			this.imageList1.Images.SetKeyName(2, "ie.png");
			this.imageList1.Images.SetKeyName(3, "gb.png");
			// 
			// imageComboBoxLanguage
			// 
			resources.ApplyResources(this.imageComboBoxLanguage, "imageComboBoxLanguage");
			this.imageComboBoxLanguage.Name = "imageComboBoxLanguage";
			this.imageComboBoxLanguage.Properties.Appearance.BackColor = Color.White;
			this.imageComboBoxLanguage.Properties.Appearance.Options.UseBackColor = true;
			this.imageComboBoxLanguage.Properties.Appearance.Options.UseFont = true;
			this.imageComboBoxLanguage.Properties.AutoHeight = ((bool)(resources.GetObject("imageComboBoxLanguage.Properties.AutoHeight")));
			this.imageComboBoxLanguage.Properties.SmallImages = this.imageList1;
			this.imageComboBoxLanguage.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton(((ButtonPredefines)(resources.GetObject("imageComboBoxLanguage.Properties.Buttons"))))});
			this.imageComboBoxLanguage.EditValueChanged += new EventHandler(this.imageComboBoxLanguage_EditValueChanged);
			this.imageComboBoxLanguage.EditValueChanging += new ChangingEventHandler(this.imageComboBoxLanguage_EditValueChanging);
			// 
			// LanguageSelector
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.imageComboBoxLanguage);
			this.Name = "LanguageSelector";
			this.Load += new EventHandler(this.LanguageSelector_Load);
			((ISupportInitialize)(this.imageComboBoxLanguage.Properties)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
