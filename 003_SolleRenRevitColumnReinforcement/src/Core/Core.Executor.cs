using System;
using SolleRen.Common.Excecutors.AppDomainBasedStatic;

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
        /// The command's windows are modal and run inside the command, where the model may be edited,
        /// so their work runs at once.
        /// </summary>
        private void SetExecutor()
        {
            TaskExecutor.SetModellesTaskExecutor(ModelessTaskExecutorName, work => work());
        }
    }
}
