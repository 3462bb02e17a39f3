/*
 * Holds an old and a new value of type T; ToString prefixes them with T's name, for example
 * Int32[OldValue:1, NewValue:2].
 */
namespace MIVORIO.BIZ.SwissDecXml.Models
{
    public class BaseValueChange<T>
    {
        public T OldValue { get; set; }
        public T NewValue { get; set; }

        public override string ToString()
        {
            return $"{typeof(T).Name}[OldValue:{OldValue}, NewValue:{NewValue}]";
        }
    }
}
