using System;
using SolleRen.Common.Excecutors.AppDomainBasedStatic;
using SolleRen.Revit.ReinforcementTools.Services;

namespace SolleRen.Revit.ColumnReinforcement.Core
{
    partial class Core
    {
        /// <summary>
        /// Name under which the windows of the reinforcement tools look up the executor that runs
        /// their model edits.
        /// </summary>
        public const string ModelessTaskExecutorName = "SolleRen.Revit.Extentions.Modeless_Task_Executor";

        /// <summary>
        /// Hands the tools the command's application and document, and the executor of their
        /// windows' model edits: the windows are modal and run inside the command, where the model
        /// may be edited, so their work runs at once.
        /// </summary>
        private void SetExecutor()
        {
            GlobalToolHelper.DocContainer = new DocumentContainer(UiApp);
            TaskExecutor.SetModellesTaskExecutor(ModelessTaskExecutorName, work => work());
        }
    }
}
