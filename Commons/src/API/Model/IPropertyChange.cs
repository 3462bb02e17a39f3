/*
 * One recorded change: the property name with untyped old and new values.
 */
using System;

namespace Commons.API.Model
{
    public interface IPropertyChange
    {
        string Property { get; }
        Object OldValue { get; }
        Object NewValue { get; }
    }
}
