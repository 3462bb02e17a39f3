namespace MIVORIO.BIZ.Model
{
    /// <summary>
    /// Fallback decorator: it sets the label to the item's ToString text.
    /// </summary>
    public class DefaultTreeNodeDecorator : ITreeNodeDecorator
    {
        #region ITreeNodeDecorator Members

        private bool _decorating;

        public void Decorate(ITreeNodeItem nodeItem)
        {
            // TreeNodeItem.ToString reads Label, which calls back here; the nested call returns
            // at once so the inner read yields the still unset label.
            if (_decorating)
            {
                return;
            }
            _decorating = true;
            try
            {
                nodeItem.Label = nodeItem.ToString();
            }
            finally
            {
                _decorating = false;
            }
        }

        #endregion
    }

    /// <summary>
    /// Tree entry keyed by Id and ParentId; a null ParentId is kept as given, and Value carries any
    /// payload.
    /// </summary>
    public class TreeNodeItem : ITreeNodeItem
    {
        /// <summary>
        /// Every item starts with the default decorator, so Label is never computed without one.
        /// </summary>
        private ITreeNodeDecorator _decorator = new DefaultTreeNodeDecorator();
        private string _label;

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="TreeNodeItem" /> Klasse.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="parentId">The parent id.</param>
        public TreeNodeItem(int? id, int? parentId) : this(id, parentId, null)
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="TreeNodeItem" /> Klasse.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="parentId">The parent id.</param>
        /// <param name="value">The value.</param>
        public TreeNodeItem(int? id, int? parentId, object value)
        {
            Id = id;
            Value = value;
            ParentId = parentId;
        }

        /// <value>The label.</value>
        public string Label
        {
            get
            {
                // An empty or whitespace label is treated as unset, and the decorator runs again
                // on every read until it stores a non-blank value.
                if (string.IsNullOrWhiteSpace(_label))
                {
                    _decorator.Decorate(this);
                }
                return _label;
            }
            set { _label = value; }
        }


        /// <value>The id.</value>
        public int? Id { get; set; }

        /// <value>The value.</value>
        public object Value { get; set; }

        /// <value>The parent id.</value>
        public int? ParentId { get; set; }

        /// <value>The index of the image.</value>
        public int? ImageIndex { get; set; }

        /// <value>The index of the state image.</value>
        public int? StateImageIndex { get; set; }

        /// <summary>
        /// Besondere Decoration-Anforderung z.B. übersetzen.
        /// </summary>
        public ITreeNodeItem Decorator(ITreeNodeDecorator decorator)
        {
            // Returns this so a decorator can be chained onto construction; the label is not
            // recomputed if one is already stored.
            _decorator = decorator;
            return this;
        }

        public override string ToString()
        {
            return string.Format("TreeNode [Id:{0},Parent: {1},Label:{2}]", Id, ParentId, Label);
        }
    }
}
