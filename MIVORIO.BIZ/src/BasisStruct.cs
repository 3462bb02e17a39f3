/*
 * Base for plain data holders. It adds a setter helper and a reflection-based CompareTo that tests
 * two objects of the same type for equality field by field, rather than ordering them.
 */
namespace MIVORIO.BIZ
{
    using System;
    using System.Reflection;

    public abstract class BasisStruct : BasisIDisposable, IComparable
    {
        #region Methods of BasisStruct

        /// <summary>
        /// Stores newValue into the caller's backing field by reference; no change notification is
        /// raised.
        /// </summary>
        protected void SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue)
        {
            propertyValueHolder = newValue;
        }

        #endregion Methods of BasisStruct

        #region needed for testing

        /// <summary>
        /// Returns 1 when both objects have the same runtime type and equal instance fields,
        /// otherwise 0. obj must not be null, because GetType is called on it. GetFields on the
        /// derived type does not return private fields declared in base classes, so the dispose
        /// flag is never compared.
        /// </summary>
        public int CompareTo(object obj)
        {
            var ret = true;
            if (GetType() == obj.GetType())
            {
                FieldInfo[] fi = GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                foreach (var fieldInfo in fi)
                {
                    // Handles null first, because Equals cannot be called on a null value.
                    if (fieldInfo.GetValue(this) == null || fieldInfo.GetValue(obj) == null)
                    {
                        // Two null values count as equal; when only one value is null the fields
                        // differ.
                        if (fieldInfo.GetValue(obj) == fieldInfo.GetValue(this))
                        {
                            continue;
                        }

                        ret = false;
                        break;
                    }

                    if (!fieldInfo.GetValue(this).Equals(fieldInfo.GetValue(obj)))
                    {
                        ret = false;
                        break;
                    }
                }
            }
            else
            {
                ret = false;
            }
            // The result is inverted from the usual comparison convention: 1 means equal and 0
            // means different.
            return ret == false ? 0 : 1;
        }

        #endregion needed for testing
    }
}
