using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Goujianwu.UI.Entities
{
    /// <summary>
    /// Base of the UI's bindable objects: raises PropertyChanged by name or by a property expression, and
    /// logs and reaches the container through LogObject.
    /// </summary>
    public abstract class ObservableObject : LogObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            OnPropertyChanged((property.Body as MemberExpression)?.Member.Name);
        }
    }
}
