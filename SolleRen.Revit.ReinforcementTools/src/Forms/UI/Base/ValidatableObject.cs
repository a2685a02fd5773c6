/*
 * Adds INotifyDataErrorInfo support on top of ObservableObject, storing errors per property name
 * in _errors. Nothing here fills _errors or raises ErrorsChanged on its own, so derived types must
 * update the dictionary and call OnErrorsChanged themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace SolleRen.Revit.ReinforcementTools.Forms.UI.Base;

public class ValidatableObject: ObservableObject, INotifyDataErrorInfo
{
    protected IDictionary<string, IEnumerable<string>> _errors;

    public ValidatableObject()
    {
        _errors = new Dictionary<string, IEnumerable<string>>();
    }
    /// <summary>
    /// True whenever any key is present, even if that key's error list is empty.
    /// </summary>
    public bool HasErrors => 
        _errors.Count > 0;

    public IEnumerable GetErrors(string? propertyName)
    {
        // A property with no entry gets an empty sequence rather than null.
        if (!_errors.ContainsKey(propertyName))
        {
            return Enumerable.Empty<string>();
        }

        return _errors[propertyName];
    }

    public void OnErrorsChanged(string propertyName)
    {
        ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
    }

    public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;
}
