/*
 * An exception for a key clash. Its message is either text passed in by the caller or text built
 * from the key, the id already stored and the id being stored.
 */
using System;

namespace MIVORIO.BIZ.Exceptions
{
    public class DuplicateKeyException : Exception
    {
        private readonly int _storedId;
        private readonly int _currentId;
        private readonly string _key;
        private readonly string _message;

        public DuplicateKeyException(int storedId, int currentId, string key)
        {
            _storedId = storedId;
            _currentId = currentId;
            _key = key;
        }

        public DuplicateKeyException(string message)
        {
            _message = message;
        }

        public override string Message
        {
            get
            {
                // A non-null message from the string constructor is used as is. Otherwise the text
                // is built from the key and both ids, which stay null and 0 if the string
                // constructor was given null.
                return _message ??
                       $"Cannot store Config with key:{_key} and id:{_currentId} because there's already a config with same key in database with id:{_storedId}";
            }
        }
    }
}
