/*
 * A node of a hand-built XML tree. The root is given the writer (XmlTextWriter); Process writes the node and, through
 * its children, the whole tree, each child taking the writer of its parent. AddChild and AddChildren give back the
 * node itself, so that children are added in a chain; a null child is left out.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Payroll.Serializers.API;

namespace Payroll.Serializers.Xml
{
    public abstract class XMLEntryBase : IModelEntry
    {
        /// <summary>
        /// Children are kept in insertion order, and the Process implementations write them in this
        /// order.
        /// </summary>
        private readonly List<IModelEntry> _children = new List<IModelEntry>();
        private readonly List<IAttribute> _attributes = new List<IAttribute>();
        /// <summary>
        /// Set by InsertChild; Writer falls back through this link when no writer was given to this
        /// node.
        /// </summary>
        private IModelEntry _parent;
        private XmlWriter _writer;

        protected XMLEntryBase(string name, string value = null)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public string Value { get; }
        public string NameSpace { get; }

        /// <summary>
        /// Walks up the parent chain until it finds a node with its own writer, so only the root
        /// needs XmlTextWriter; a parent that is not an XMLEntryBase ends the chain, and a null
        /// result makes the first write throw NullReferenceException.
        /// </summary>
        protected XmlWriter Writer => _writer ?? (_parent as XMLEntryBase)?.Writer;

        public XMLEntryBase XmlTextWriter(XmlWriter writer)
        {
            _writer = writer;
            return this;
        }

        public abstract void Process();

        public List<IAttribute> GetAttributes()
        {
            return _attributes;
        }

        public XMLEntryBase Attribute(string name, string value)
        {
            _attributes.Add(new Attribute(name, value));
            return this;
        }

        public XMLEntryBase Attributes(List<IAttribute> attributes)
        {
            _attributes.AddRange(attributes);
            return this;
        }

        public void SetParent(IModelEntry parent)
        {
            _parent = parent;
        }

        public List<IModelEntry> GetChildren()
        {
            return _children;
        }

        public XMLEntryBase AddChild(IModelEntry entry)
        {
            // Appends a child by inserting it at the current count, for example at position 2 when
            // two children exist.
            return InsertChild(_children.Count, entry);
        }

        public XMLEntryBase AddChildren(IEnumerable<IModelEntry> entries)
        {
            foreach (var entry in entries)
            {
                AddChild(entry);
            }
            return this;
        }

        /// <summary>
        /// A null entry is dropped and the node is returned unchanged; otherwise the child's parent
        /// is set first so that its Writer resolves through this node, and a pos outside 0 to the
        /// child count makes List.Insert throw ArgumentOutOfRangeException.
        /// </summary>
        public XMLEntryBase InsertChild(int pos, IModelEntry entry)
        {
            if (entry != null)
            {
                entry.SetParent(this);
                _children.Insert(pos, entry);
            }
            return this;
        }

        /// <summary>
        /// The number of entries in this tree, this one included.
        /// </summary>
        public int Count()
        {
            // Recursive: a leaf counts 1, and a node with two leaf children counts 1 + 1 + 1 = 3.
            return 1 + _children.Sum(child => child.Count());
        }

        /// <summary>
        /// The explicit interface members forward to the public chaining methods and return the
        /// same node, typed as IModelEntry.
        /// </summary>
        IModelEntry IModelEntry.AddChild(IModelEntry entry)
        {
            return AddChild(entry);
        }

        IModelEntry IModelEntry.AddChildren(List<IModelEntry> entries)
        {
            return AddChildren(entries);
        }

        IModelEntry IModelEntry.InsertChild(int pos, IModelEntry entry)
        {
            return InsertChild(pos, entry);
        }

        protected void WriteStartElement()
        {
            Writer.WriteStartElement(Name, NameSpace);
            foreach (var attribute in _attributes)
            {
                // A name with exactly one colon, such as "xmlns:xsi", is written with the prefix
                // "xmlns" and the local name "xsi"; a name with no colon, or with two or more
                // colons, is written whole.
                var prefixed = attribute.Name.Split(':');
                if (prefixed.Length == 2)
                {
                    Writer.WriteAttributeString(prefixed[0], prefixed[1], attribute.NameSpace, attribute.Value);
                }
                else
                {
                    Writer.WriteAttributeString(attribute.Name, attribute.NameSpace, attribute.Value);
                }
            }
        }
    }
}
