using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SolleRen.Wpf.Extensions.Base
{
    /// <summary>
    /// BindableBase that also reports validation errors to the bound controls (INotifyDataErrorInfo).
    /// </summary>
    public abstract class ViewModelBaseWithUIValidation : BindableBase, INotifyDataErrorInfo
    {
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

        public event System.EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors => _errors.Any(x => x.Value.Count > 0);

        public IEnumerable GetErrors(string propertyName)
        {
            if (propertyName != null && _errors.TryGetValue(propertyName, out var errors))
            {
                return errors;
            }

            return Enumerable.Empty<string>();
        }

        protected void SetErrors(string propertyName, IEnumerable<string> errors)
        {
            _errors[propertyName] = errors?.ToList() ?? new List<string>();
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        protected void ClearErrors(string propertyName)
        {
            if (_errors.Remove(propertyName))
            {
                ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }
    }
}
