using System.Windows;

namespace SolleRen.Revit.ReinforcementTools.Forms.Common
{
    public partial class PartialUpdateView
    {
        private static PartialUpdateView _instance;
        public SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common.PartialUpdateVM ViewModel;

        /// <summary>
        /// Fetch a single instance of a form. Call always when you want
        /// to show a form. It prevents multiple instances of a form.
        /// </summary>
        public static PartialUpdateView GetInstance(SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common.PartialUpdateVM viewModel)
        {
            // While a window is open, the existing one is returned and the passed view model is
            // ignored.
            if (_instance == null)
            {
                _instance = new PartialUpdateView() { Topmost = true, ViewModel = viewModel };
                _instance.Initialize();
            }

            return _instance;
        }

        public PartialUpdateView()
        {
            Wpf.Preload.Preloader.Load();
            InitializeComponent();
        }

        /// <summary>
        /// Set all the relevant parameters of the form.
        /// </summary>
        public void Initialize()
        {
            DataContext = ViewModel;

            InitializeComponent();
        }

        /// <summary>
        /// Closing form event.
        /// </summary>
        private void PartialUpdateView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Cleared first so the next GetInstance builds a new window, since a closed window
                // cannot be shown again.
                _instance = null;
                // The DataContext is the view model set in Initialize, so the creator gets the
                // dialog's final settings.
                SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools.WallReinforcementCreator.PartialUpdateVM = (SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel.Common.PartialUpdateVM)DataContext;
            }
            catch { }
        }

        #region Form Events

        private void OkClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult only works when the window was opened with ShowDialog.
            DialogResult = true;
            Close();
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        #endregion

    }
}
