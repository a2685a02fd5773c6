/*
 * Turns a command parameter from the view into a select, hide or isolate request and runs it
 * through a Revit external event. The parameter is scanned for one RebarAction and one
 * RebarSelectBy value, which are packed with the shared model into the handler's parameters. The
 * wall reinforcement creator is handed over as well, and then the event is raised so the handler
 * runs later in Revit's API context. The handler must be filled before Raise. The handler and the
 * event are each skipped on their own when null.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.ExternalEventHandlers;
using SolleRen.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.Models;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools;
using SolleRen.Wpf.Extensions.Base;
using Autodesk.Revit.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace SolleRen.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.ViewModel
{
    /// <summary>
    /// ViewModel for SelectHideIsolate form.
    /// </summary>
    public class SelectHideIsolateVM
    {
        /// <summary>
        /// The handler receives this same instance, so option changes made after a request are seen
        /// when the handler runs.
        /// </summary>
        public SelectHideIsolateModel SelectHideIsolateModel { get; set; }

        public ICommand SelectHideIsolateCommand { get; set; }

        public WallReinforcementCreator WallReinforcementCreator { get; set; }

        #region FOR EXTERNAL EVENT TO WORK
        /// <summary>
        /// External event to select, hide or isolate
        /// </summary>
        public ExternalEvent ExternalEvent { get; set; }
        /// <summary>
        /// External event handler to select, hide or isolate
        /// </summary>
        public SelectHideIsolateHandler ExternalEventHandler { get; set; }
        #endregion FOR EXTERNAL EVENT TO WORK

        public SelectHideIsolateVM()
        {
            // New forms start with Temporary on, so actions default to temporary ones.
            SelectHideIsolateModel = new SelectHideIsolateModel() { Temporary = true };

            // COMMANDS
            SelectHideIsolateCommand = new RelayCommandWithRS(SelectHideIsolate);
        }

        public void SelectHideIsolate(object obj)
        {
            List<object> items = new List<object>();
            // Any IEnumerable is accepted, such as a multi-binding's object array. A null or
            // non-enumerable parameter gives null and ends the call.
            items = (obj as IEnumerable)?.Cast<object>().ToList();
            if (items == null) { return; }

            RebarAction? rebarAction = null;
            RebarSelectBy? rebarSelectBy = null;
            // If the parameter holds two values of the same enum, the later one wins.
            foreach (var item in items)
            {
                if (item is RebarAction action) { rebarAction = action; }
                if (item is RebarSelectBy selectBy) { rebarSelectBy = selectBy; }
            }
            // Both values are required, and a parameter lacking either one does nothing.
            if (rebarAction == null || rebarSelectBy == null) { return; }

            SelectHideIsolate(rebarAction.Value, rebarSelectBy.Value);
        }

        public void SelectHideIsolate(RebarAction rebarAction, RebarSelectBy rebarSelectBy)
        {
            // RUN THE EXTERNAL EVENT
            if (ExternalEventHandler != null)
            {
                // set the parameters
                ExternalEventHandler.selectHideIsolateEventParameters = new SelectHideIsolateHandlerParameters()
                {
                    SelectHideIsolateModel = this.SelectHideIsolateModel,
                    RebarAction = rebarAction,
                    RebarSelectBy = rebarSelectBy
                };

                // This is set before Raise so the handler uses the current creator when Revit
                // calls it.
                ExternalEventHandler.WallReinforcementCreator = WallReinforcementCreator;
            }
            // RUN THE EXTERNAL EVENT
            if (ExternalEvent != null)
            {
                // Raise only queues the request. If this method runs again before Revit calls the
                // handler, the parameters set above are replaced and the later request is the one
                // handled.
                ExternalEvent.Raise();
            }
        }
    }
}
