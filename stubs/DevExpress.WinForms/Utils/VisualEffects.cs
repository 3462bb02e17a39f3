// Stand-in for DevExpress.Utils.VisualEffects (AdornerUIManager, ValidationHint): a hint shows its
// state next to the target control through a Windows Forms ErrorProvider (icon, text as tooltip).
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

    public class ValidationHint : AdornerElement
    {
        private Control _target;

        public ValidationHint()
        {
            Properties.Changed += (s, e) => Update();
        }

        public Control TargetElement { get => _target; set { _target = value; Update(); } }
        public ValidationHintProperties Properties { get; } = new ValidationHintProperties();

        internal override void Update()
        {
            var provider = Manager?.Provider;
            if (provider == null || _target == null) return;
            provider.SetIconAlignment(_target, ErrorIconAlignment.MiddleRight);
            provider.SetIconPadding(_target, -18);
            provider.SetError(_target, Properties.State == ValidationHintState.Invalid ? Properties.InvalidState.Text ?? string.Empty : string.Empty);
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

        internal ErrorProvider Provider { get; private set; }

        public ContainerControl Owner
        {
            get => _owner;
            set
            {
                _owner = value;
                Provider?.Dispose();
                Provider = value == null ? null : new ErrorProvider(value) { BlinkStyle = ErrorBlinkStyle.NeverBlink };
                foreach (var e in Elements) e.Update();
            }
        }

        public void BeginInit() { }
        public void EndInit() { }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Provider?.Dispose();
            base.Dispose(disposing);
        }
    }
}
