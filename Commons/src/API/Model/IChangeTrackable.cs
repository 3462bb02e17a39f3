/*
 * Reports a dirty flag plus the list of recorded property changes.
 */
using System.Collections.Generic;

namespace Commons.API.Model
{
    public interface IChangeTrackable
    {
        bool IsDirty { get; }
        List<IPropertyChange> ChangedProperties { get; }
    }
}
