/*
 * Describes one step of a stepper over a model T. It carries an id, a title and state flags such
 * as Optional, Locked, Dirty, Enabled and Selected, and links to its controller and user controls.
 * It offers load, save, delete, validation and unlock operations, plus a notification that
 * receives the full list of items.
 */
using Commons.API.Stepper;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CommonsUI.Stepper
{
    public interface IStepperItem<T> where T : IStepperData
    {
        int Id { get; set; }
        string Title { get; set; }
        StepperController<T> Controller { get; set; }
        IStepperUserControl<T> UserControls { get; set; }
        StepperMenu Menu { get; }
        UserControl Content { get; }
        bool Optional { get; set; }
        bool Locked { get; set; }
        bool Dirty { get; set; }
        bool Enabled { get; set; }
        bool Selected { get; set; }
        T Model { get; }

        void Load();
        void Save();

        void Delete();
        bool Stored();

        bool ValidatePage();

        void Unlock(bool unlock);

        void InitAction();

        void PersistentDataChanged(List<IStepperItem<T>> items);
    }
}
