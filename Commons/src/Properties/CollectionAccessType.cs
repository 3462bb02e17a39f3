using System;

namespace Commons.Properties
{
    /// <summary>
    /// Specifies types of a collection access. 
    /// </summary>
    [Flags]
    public enum CollectionAccessType
    {
        /// <summary>
        /// Indicates absence of collection accesses.
        /// </summary>
        None = 0,

        /// <summary>
        /// Indicates reading collection contents. 
        /// </summary>
        Read = 0x1,

        /// <summary>
        /// Indicates modifications of collection, which do not change collection content.
        /// </summary>
        ModifyExistingContent = 0x2,

        /// <summary>
        /// Indicates changes of collection content.  
        /// </summary>
        UpdatedContent = ModifyExistingContent | 0x4
    }
}
