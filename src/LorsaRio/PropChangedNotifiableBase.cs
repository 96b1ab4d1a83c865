/*
 * Base for bindable models: a property setter passes its backing field to SetProperty, which
 * stores the new value and raises PropertyChanged only when the value differs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace LorsaRio
{
    /// <summary>
    /// Raises PropertyChanged under the calling property's name when SetProperty changes a field.
    /// </summary>
    public abstract class PropChangedNotifiableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                // Equal values, both null included, leave the field as it is, raise nothing and
                // return false.
                return false;
            }
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
