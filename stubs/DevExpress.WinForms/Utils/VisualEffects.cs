// Stand-in for DevExpress.Utils.VisualEffects (AdornerUIManager, ValidationHint): a hint shows its
// state next to the target control as a red label with the hint's text.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.Utils.VisualEffects
{
    public enum ValidationHintState { Indeterminate, Valid, Invalid }

    public class ValidationHintStateProperties
    {
        private string _text;
        internal event EventHandler Changed;
        public string Text { get => _text; set { _text = value; Changed?.Invoke(this, EventArgs.Empty); } }
    }

    public class ValidationHintProperties
    {
        private ValidationHintState _state;
        internal event EventHandler Changed;

        public ValidationHintProperties()
        {
            InvalidState.Changed += (s, e) => Changed?.Invoke(this, EventArgs.Empty);
        }

        public ValidationHintState State { get => _state; set { _state = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public ValidationHintStateProperties InvalidState { get; } = new ValidationHintStateProperties();
    }

    public abstract class AdornerElement
    {
        internal AdornerUIManager Manager { get; set; }
        internal abstract void Update();
    }

    /// <summary>
    /// Shows, while its state is Invalid, the invalid-state text in red beside the target control (inside
    /// its right end where the parent has no room beside it).
    /// </summary>
    public class ValidationHint : AdornerElement
    {
        private readonly Label _label = new Label { AutoSize = true, ForeColor = System.Drawing.Color.Red, Visible = false };
        private Control _target;

        public ValidationHint()
        {
            Properties.Changed += (s, e) => Update();
        }

        public Control TargetElement
        {
            get => _target;
            set
            {
                if (_target != null)
                {
                    _target.LocationChanged -= OnTargetMoved;
                    _target.SizeChanged -= OnTargetMoved;
                    _target.ParentChanged -= OnTargetMoved;
                }
                _target = value;
                if (_target != null)
                {
                    _target.LocationChanged += OnTargetMoved;
                    _target.SizeChanged += OnTargetMoved;
                    _target.ParentChanged += OnTargetMoved;
                }
                Update();
            }
        }

        public ValidationHintProperties Properties { get; } = new ValidationHintProperties();

        private void OnTargetMoved(object sender, EventArgs e) => Update();

        internal override void Update()
        {
            bool show = Manager?.Owner != null && _target?.Parent != null && Properties.State == ValidationHintState.Invalid;
            if (!show)
            {
                _label.Visible = false;
                return;
            }
            var parent = _target.Parent;
            if (_label.Parent != parent)
            {
                _label.Parent?.Controls.Remove(_label);
                parent.Controls.Add(_label);
            }
            _label.Text = Properties.InvalidState.Text ?? string.Empty;
            var size = _label.PreferredSize;
            bool beside = _target.Right + 4 + size.Width <= parent.ClientSize.Width;
            int x = beside ? _target.Right + 4 : _target.Right - size.Width - 4;
            _label.BackColor = beside ? parent.BackColor : System.Drawing.SystemColors.Window;
            _label.Location = new System.Drawing.Point(x, _target.Top + (_target.Height - size.Height) / 2);
            _label.Visible = true;
            _label.BringToFront();
        }
    }

    public class AdornerElementCollection : List<AdornerElement>
    {
        private readonly AdornerUIManager _owner;
        internal AdornerElementCollection(AdornerUIManager owner) { _owner = owner; }

        public new void Add(AdornerElement element)
        {
            base.Add(element);
            element.Manager = _owner;
            element.Update();
        }
    }

    public class AdornerUIManager : Component, ISupportInitialize
    {
        private ContainerControl _owner;

        public AdornerUIManager() { Elements = new AdornerElementCollection(this); }
        public AdornerUIManager(IContainer container) : this() { container?.Add(this); }

        public AdornerElementCollection Elements { get; }

        public ContainerControl Owner
        {
            get => _owner;
            set
            {
                _owner = value;
                foreach (var e in Elements) e.Update();
            }
        }

        public void BeginInit() { }
        public void EndInit() { }

    }
}
