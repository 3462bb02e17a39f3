/*
 * Pairs a UserControl with its stepper item, moving model T between it and the UI and validating
 * the UI.
 */
using Commons.API.Stepper;
using System.Windows.Forms;

namespace CommonsUI.Stepper
{
    public interface IStepperUserControl<T> where T : IStepperData
    {
        IStepperItem<T> StepperItem { get; set; }
        UserControl Content { get; }
        void ToUI(T model);
        void FromUI(T model);
        bool ValidateUI();
        void Unlock(bool unlock);
        void InitAction();
    }
}
