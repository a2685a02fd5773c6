/*
 * Keeps one topmost window for the select, hide and isolate form. GetInstance builds it on the
 * first call, wiring in the given event, handler and view model, and then returns that same window
 * until it closes. Closing clears the static instance so the next call builds a new window. It
 * also stores the view model on WallReinforcementCreator so the view model is kept after the
 * window is gone.
 */
using System.ComponentModel;
using System.Windows;
using SolleRen.Revit.ReinforcementTools.ExternalEventHandlers;
using SolleRen.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.ViewModel;
using Autodesk.Revit.UI;

namespace SolleRen.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.Views
{
    /// <summary>
    /// Interaction logic for SelectHideIsolateView.xaml
    /// </summary>
    public partial class SelectHideIsolateView : Window
    {
        #region PUBLIC FIELDS
        public SelectHideIsolateVM ViewModel;

        public ExternalEvent ExternalEvent;
        public SelectHideIsolateHandler ExternalEventHandler;
        #endregion PUBLIC FIELDS

        // Singleton instance
        private static SelectHideIsolateView _instance;
        #region INSTANCE
        /// <summary>
        /// The arguments are used only when a window is created. While one exists, they are
        /// ignored.
        /// </summary>
        public static SelectHideIsolateView GetInstance(ExternalEvent externalEvent, SelectHideIsolateHandler externalEventHandler, SelectHideIsolateVM viewModel)
        {
            if (_instance == null)
            {
                _instance = new SelectHideIsolateView();
                _instance.Topmost = true;
                _instance.ExternalEvent = externalEvent;
                _instance.ExternalEventHandler = externalEventHandler;
                _instance.ViewModel = viewModel;
                // Initialize must follow the ViewModel assignment, because it binds DataContext
                // from that field.
                _instance.Initialize();
            }
            return _instance;
        }
        #endregion INSTANCE

        #region INITIALIZE
        public SelectHideIsolateView()
        {
            // Preloader.Load runs before the XAML content is loaded.
            SolleRen.Wpf.Preload.Preloader.Load();

            InitializeComponent();
        }

        /// <summary>
        /// Initialize the view
        /// </summary>
        public void Initialize()
        {
            DataContext = ViewModel;
            this.InitializeComponent();
        }
        #endregion INITIALIZE

        #region CLOSING
        /// <summary>
        /// Closing event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectHideIsolateView_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Clearing the singleton lets GetInstance create a new window instead of returning
                // this closed one.
                _instance = null;
                // Any exception here is swallowed and e.Cancel is never set, so the window always
                // closes.
                ReinforcementCreator.WallTools.WallReinforcementCreator.SelectHideIsolateVM = (SelectHideIsolateVM)DataContext;
            } catch { }
        }
        #endregion CLOSING
    }
}
