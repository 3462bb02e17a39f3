/*
 * Shows and edits one language's text of a MultiLanguageItem in a button editor. Typing writes the
 * text back into the item for the chosen language, and the button opens a single- or multi-line
 * dialog, chosen by Type, that edits the item as a whole. Type, Language and MaxLength return the
 * control for chaining. Language must be set before MultiLanguageItem is assigned, because the
 * setter reads the text for the language current at that moment.
 */
using Commons;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using CommonsUI.UIModel;

namespace CommonsUI.UserControls
{
	public class MultiLanguageInputControl : UserControlBase
	{

		public enum InputType
		{
			SINGLE_LINE,
			MULTI_LINE
		}

		private MultiLanguageItem _multiLanguageItem;
		private Language _language = CultureInfoProvider.GetCurrent().Language;
		private InputType _inputType;
		/// <summary>
		/// -1 means no limit; only positive values are passed on to the dialogs.
		/// </summary>
		private int _maxLength = -1;
		private IContainer components;
		private ButtonEdit buttonEdit1;

		public MultiLanguageInputControl()
		{
			InitializeComponent();
			buttonEdit1.Modified += OnModified;
		}

		public string ErrorText
		{
			get => buttonEdit1.ErrorText;
			set => buttonEdit1.ErrorText = value;
		}

		public bool Readonly
		{
			get => this.buttonEdit1.ReadOnly;
			set => this.buttonEdit1.ReadOnly = value;
		}

		public MultiLanguageInputControl Type(InputType type)
		{
			this._inputType = type;
			return this;
		}

		public MultiLanguageInputControl Language(Language language)
		{
			this._language = language;
			return this;
		}

		public MultiLanguageInputControl MaxLength(int maxLength)
		{
			this._maxLength = maxLength;
			return this;
		}

		public MultiLanguageItem MultiLanguageItem
		{
			get => _multiLanguageItem;
			set
			{
				_multiLanguageItem = value;
				// A null item is stored, but the editor keeps whatever text it already shows.
				if (_multiLanguageItem == null)
				{
					return;
				}
				string text = _multiLanguageItem.Get(_language);
				// Setting Text raises the EditValueChanged handler, which writes the same text
				// back into the item.
				buttonEdit1.Text = text;
				buttonEdit1.ToolTip = text;
			}
		}

		private void buttonEdit1_ButtonClick(object sender, ButtonPressedEventArgs e)
		{
			if (Readonly)
			{
				return;
			}
			switch (this._inputType)
			{
				case InputType.SINGLE_LINE:
					MultiLanguageInputFormSingle formSingle = new MultiLanguageInputFormSingle() { Value = _multiLanguageItem };
					if (this._maxLength > 0)
					{
						formSingle.MaxLength = this._maxLength;
					}
					DialogResult singleResult = formSingle.ShowDialog(this);
					// The value is read before Dispose; on Cancel it is discarded, otherwise
					// assigning it through the property refreshes the text and tooltip.
					var singleValue = formSingle.Value;
					formSingle.Dispose();
					if (singleResult == DialogResult.Cancel)
					{
						return;
					}
					MultiLanguageItem = singleValue;
					break;
				case InputType.MULTI_LINE:
					MultiLanguageInputForm form = new MultiLanguageInputForm() { Value = _multiLanguageItem };
					if (this._maxLength > 0)
					{
						form.MaxLength = this._maxLength;
					}
					DialogResult multiResult = form.ShowDialog(this);
					var multiValue = form.Value;
					form.Dispose();
					if (multiResult == DialogResult.Cancel)
					{
						return;
					}
					MultiLanguageItem = multiValue;
					break;
			}
		}

		private void buttonEdit1_EditValueChanged(object sender, EventArgs e)
		{
			// Does nothing while no item is assigned, so text typed then is not kept anywhere.
			MultiLanguageItem?.Set(_language, this.buttonEdit1.Text);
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
			this.buttonEdit1 = new ButtonEdit();
			((ISupportInitialize)(this.buttonEdit1.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonEdit1
			// 
			this.buttonEdit1.Dock = DockStyle.Fill;
			this.buttonEdit1.EditValue = "";
			this.buttonEdit1.Location = new Point(0, 0);
			this.buttonEdit1.Margin = new Padding(0);
			this.buttonEdit1.Name = "buttonEdit1";
			this.buttonEdit1.Properties.AutoHeight = false;
			this.buttonEdit1.Properties.Buttons.AddRange(new EditorButton[] {
				new EditorButton()});
			this.buttonEdit1.Size = new System.Drawing.Size(174, 22);
			this.buttonEdit1.TabIndex = 0;
			this.buttonEdit1.ButtonClick += new ButtonPressedEventHandler(this.buttonEdit1_ButtonClick);
			this.buttonEdit1.EditValueChanged += new EventHandler(this.buttonEdit1_EditValueChanged);
			// 
			// MultiLanguageInputControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.buttonEdit1);
			this.Name = "MultiLanguageInputControl";
			this.Size = new System.Drawing.Size(174, 22);
			((ISupportInitialize)(this.buttonEdit1.Properties)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
