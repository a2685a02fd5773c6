/*
 * Holds a non-null model object for binding and prepares empty per-instance storage when
 * constructed. An error-change event is wired so that validity changes surface as a property
 * change named IsValid.
 */
using SolleRen.Revit.ReinforcementTools.Forms.UI.Tracking;
using SolleRen.Wpf.Extensions.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using IRevertibleChangeTracking = SolleRen.Revit.ReinforcementTools.Forms.UI.Tracking.IRevertibleChangeTracking;

namespace SolleRen.Revit.ReinforcementTools.Forms.UI.Base
{
    public abstract class ModelWrapperSimple<ModelT> : BindableBase
    {


        /// <exception cref="ArgumentNullException"></exception>
        public ModelWrapperSimple(ModelT model)
        {
            // A null model is rejected before Model is set or Initialize runs, so a constructed
            // wrapper always has a model.
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            Model = model;
            Initialize();
        }

        public ModelT Model { get; private set; }

        private void Initialize()
        {
            _oldValues = new Dictionary<string, object>();
            _modelType = typeof(ModelT);
            _validatables = new List<ValidatableObject>();
            _changeTrackings = new List<IRevertibleChangeTracking>();
            // Any ErrorsChanged notification is re-raised as a PropertyChanged for "IsValid", so
            // bindings to validity refresh.
            ErrorsChanged += (s, e) => OnPropertyChanged("IsValid");
        }

        private event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;

        private Type _modelType;
        private IDictionary<string, object?> _oldValues;
        private List<ValidatableObject> _validatables;
        private List<IRevertibleChangeTracking> _changeTrackings;
    }
}
