using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CodeStash.Addin.Core;

namespace CodeStash.Addin.Validation.Rules
{
    /// <summary>
    /// Holds the errors of one view model: a derived validator states its rules in
    /// ValidateOverride and reports each broken one through ValidationFailure.
    /// </summary>
    public abstract class Validator : CodeStash.Addin.Core.INotifyDataErrorInfo
    {
        private readonly Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// The error of the view model as a whole, given while it has any error.
        /// </summary>
        public object EntityError { get; protected set; }

        public bool HasErrors
        {
            get { return errors.Count > 0; }
        }

        public IEnumerable GetErrors(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
                return HasErrors ? new[] { EntityError } : new object[0];

            List<string> propertyErrors;
            return errors.TryGetValue(propertyName, out propertyErrors) ? propertyErrors : new List<string>();
        }

        /// <summary>
        /// Checks every rule again; true when none is broken.
        /// </summary>
        public bool Validate()
        {
            var before = errors.Keys.ToList();
            errors.Clear();
            ValidateOverride();

            var handler = ErrorsChanged;
            if (handler != null)
            {
                foreach (var propertyName in before.Union(errors.Keys).ToList())
                    handler(this, new DataErrorsChangedEventArgs(propertyName));
            }
            return !HasErrors;
        }

        protected void ValidationFailure(string propertyName, string message)
        {
            List<string> propertyErrors;
            if (!errors.TryGetValue(propertyName, out propertyErrors))
                errors[propertyName] = propertyErrors = new List<string>();
            propertyErrors.Add(message);
        }

        protected abstract void ValidateOverride();
    }
}
