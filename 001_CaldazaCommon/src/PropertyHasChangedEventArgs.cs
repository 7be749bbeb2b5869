using System;

namespace Caldaza.Common
{
    /// <summary>
    /// Event data for a property change, carrying the value before and after the change.
    /// </summary>
    public class PropertyHasChangedEventArgs<T> : EventArgs
    {
        private T _oldValue;
        private T _newValue;

        public T OldValue
        {
            get { return _oldValue; }
        }

        public T NewValue
        {
            get { return _newValue; }
        }

        public PropertyHasChangedEventArgs(T oldValue, T newValue)
        {
            _oldValue = oldValue;
            _newValue = newValue;
        }
    }
}
