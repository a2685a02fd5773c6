/*
 * Runs a select, hide or isolate operation on wall rebars inside Revit's API context, as an
 * external event handler. Before the event is raised, callers fill the shared parameters object
 * with the rebar model, the action and the selection source. Execute then reads these, opens one
 * transaction on the active document and dispatches to the matching wall reinforcement creator
 * method. For hide and isolate, it picks a temporary or a non-temporary variant.
 */
using SolleRen.Revit.ReinforcementTools.Enums;
using SolleRen.Revit.ReinforcementTools.Forms.WallReinforcement.SelectHideIsolate.Models;
using SolleRen.Revit.ReinforcementTools.ReinforcementCreator.WallTools;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;

namespace SolleRen.Revit.ReinforcementTools.ExternalEventHandlers
{
    public class SelectHideIsolateHandlerParameters
    {
        /// <summary>
        /// Which rebars shall be manipulated, based on set rebar nums.
        /// </summary>
        public SelectHideIsolateModel SelectHideIsolateModel { get; set; }
        /// <summary>
        /// What shall be done with the rebars.
        /// </summary>
        public RebarAction RebarAction { get; set; }
        /// <summary>
        /// From where rebar shall be selected.
        /// </summary>
        public RebarSelectBy RebarSelectBy { get; set; }
    }
    public class SelectHideIsolateHandler : IExternalEventHandler
    {
        public WallReinforcementCreator WallReinforcementCreator;
        /// <summary>
        /// Created up front so the property reads in Execute do not hit a null parameters object,
        /// unless a caller replaces it with null.
        /// </summary>
        public SelectHideIsolateHandlerParameters selectHideIsolateEventParameters = new SelectHideIsolateHandlerParameters();
        public void Execute(UIApplication uiApp)
        {
            var action = selectHideIsolateEventParameters.RebarAction;
            var selectBy = selectHideIsolateEventParameters.RebarSelectBy;

            // If the creator or the model is missing, Execute returns without starting a
            // transaction, so nothing in the document changes.
            if (WallReinforcementCreator != null && selectHideIsolateEventParameters.SelectHideIsolateModel != null)
            {
                Transaction transaction = new(uiApp.ActiveUIDocument.Document);
                transaction.Start(nameof(SelectHideIsolateHandler));
                try
                {
                    switch (action)
                    {
                        case RebarAction.Select:
                            WallReinforcementCreator.SetReinforcementSelected(selectHideIsolateEventParameters.SelectHideIsolateModel, selectBy);
                            break;
                        case RebarAction.Hide:
                            // The model's Temporary flag decides which of the two creator methods
                            // runs.
                            if (selectHideIsolateEventParameters.SelectHideIsolateModel.Temporary)
                            {
                                WallReinforcementCreator.HideTemporaryReinforcements(selectHideIsolateEventParameters.SelectHideIsolateModel, selectBy);
                            }
                            else
                            {
                                WallReinforcementCreator.HideReinforcements(selectHideIsolateEventParameters.SelectHideIsolateModel, selectBy);
                            }
                            break;
                        case RebarAction.Isolate:
                            if (selectHideIsolateEventParameters.SelectHideIsolateModel.Temporary)
                            {
                                WallReinforcementCreator.IsolateTemporaryReinforcements(selectHideIsolateEventParameters.SelectHideIsolateModel, selectBy);
                            }
                            else
                            {
                                WallReinforcementCreator.IsolateReinforcements(selectHideIsolateEventParameters.SelectHideIsolateModel, selectBy);
                            }
                            break;
                    }
                    // Also reached for an action that matches no case, which commits an empty
                    // transaction.
                    transaction.Commit();
                }
                catch (Exception)
                {
                    // Any exception from the creator rolls back every change made in this
                    // transaction and is not rethrown, so the caller receives no error.
                    transaction.RollBack();
                }
            }
        }
        public string GetName()
        {
            // The name Revit reports for this handler.
            return "selectHideIsolateHandler";
        }
    }
}
