/*
 * Records one property change as its name plus the old and new values; every value is fixed once
 * built.
 */
using Commons.API.Model;

namespace Commons.Model
{
    public class PropertyChange : IPropertyChange
    {
        public PropertyChange(string propName, object oldValue, object newValue)
        {
            Property = propName;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public string Property { get; }
        public object OldValue { get; }
        public object NewValue { get; }

        public override string ToString()
        {
            return $"PropertyChange[Property:{Property},OldValue:{OldValue},NewValue:{NewValue}]";
        }
    }
}
