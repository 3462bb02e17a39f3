/*
 * Lets a subclass route property writes through SetField. Each write that changes the value sets
 * IsDirty and appends a PropertyChange record.
 */
using Commons.API.Model;
using System.Collections.Generic;

namespace Commons.Model
{
    public class TrackableModel : IChangeTrackable
    {
        public bool IsDirty { get; private set; }
        
        public List<IPropertyChange> ChangedProperties { get; } = new List<IPropertyChange>();

        protected void SetField<T>(ref T field, T value, string propertyName)
        {
            // Equal values are skipped, so writing the same value leaves IsDirty and the list
            // unchanged. Nothing here resets IsDirty or clears the list, and reverting a value
            // adds another entry.
            if (EqualityComparer<T>.Default.Equals(field, value)) return;

            var oldValue = field;

            field = value;
            IsDirty = true;
            OnPropertyChanged(new PropertyChange(propertyName, oldValue, value));
        }

        private void OnPropertyChanged(IPropertyChange property)
        {
            ChangedProperties.Add(property);
        }
    }
}
