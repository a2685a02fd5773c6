/*
 * Binds a detail view model to one view element passed in at construction.
 */
using SolleRen.Common.Model;
using SolleRen.Repository.Repositories.Interfaces;
using System.Windows;

namespace SolleRen.Revit.ReinforcementTools.Forms.UI.Base
{
    public abstract class ViewModelFirstBase<T> : ViewModelBaseForDetails where T:FrameworkElement
    {
        public ViewModelFirstBase(T view)
        {
            this.View = view;
        }

        public T View { get; private set; }

        protected bool ShowResult { get; set; }

        /// <summary>
        /// Returns false unless a derived class overrides it.
        /// </summary>
        public virtual bool ShowView() 
        {
            return false;
        }
    }
}
