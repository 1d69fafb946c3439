// Stand-in for Cinch's ViewModelBase and ObservableHelper: property change notification.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Cinch
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            NotifyPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected void NotifyPropertyChanged(PropertyChangedEventArgs args)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }
    }

    public static class ObservableHelper
    {
        /// <summary>
        /// The change arguments for the property that the expression reads.
        /// </summary>
        public static PropertyChangedEventArgs CreateArgs<T>(Expression<Func<T, object>> property)
        {
            var body = property.Body is UnaryExpression ? ((UnaryExpression)property.Body).Operand : property.Body;
            return new PropertyChangedEventArgs(((MemberExpression)body).Member.Name);
        }
    }
}
