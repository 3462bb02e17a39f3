/*
 * Describes a node in a tree of serializable entries: it is itself processable and attribute-like,
 * holds attributes and position-ordered children, and records its parent.
 */
using System.Collections.Generic;

namespace Payroll.Serializers.API
{
    public interface IModelEntry: IProcessor, IAttribute
    {
        List<IAttribute> GetAttributes();

        void SetParent(IModelEntry parent);
        List<IModelEntry> GetChildren();
        IModelEntry AddChild(IModelEntry entry);
        IModelEntry AddChildren(List<IModelEntry> entries);
        IModelEntry InsertChild(int pos, IModelEntry entry);
        int Count();
    }
}
