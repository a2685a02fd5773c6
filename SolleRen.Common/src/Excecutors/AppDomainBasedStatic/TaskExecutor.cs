using System;

namespace SolleRen.Common.Excecutors.AppDomainBasedStatic
{
    /// <summary>
    /// Executors registered by name in the application domain, so that windows of any tool loaded in
    /// the session can hand work to the context (e.g. the running command) that may edit the model.
    /// </summary>
    public static class TaskExecutor
    {
        /// <summary>Registers (or, with null, removes) the executor of that name.</summary>
        public static void SetModellesTaskExecutor(string name, Action<Action> executor)
        {
            AppDomain.CurrentDomain.SetData(name, executor);
        }

        /// <summary>The executor registered under the name, or null.</summary>
        public static Action<Action> GetModellesTaskExecutor(string name)
        {
            return AppDomain.CurrentDomain.GetData(name) as Action<Action>;
        }
    }
}
