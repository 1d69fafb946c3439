/*
 * Contract for reporting validation errors per property and for the whole entity, with change
 * notifications.
 */
using System;
using System.ComponentModel;

namespace CodeStash.Addin.Core
{
    public interface INotifyDataErrorInfo
    {
        object EntityError { get; }
        bool HasErrors { get; }
        System.Collections.IEnumerable GetErrors(string propertyName);
        event System.EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;
    }
}
