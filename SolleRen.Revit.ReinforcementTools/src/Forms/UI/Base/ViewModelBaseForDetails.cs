/*
 * Gives detail view models a close notification that carries a boolean result. It also resolves
 * which display model to use, looking first in a repository and then in a fallback collection.
 */
using SolleRen.Common.Model;
using SolleRen.Repository.Repositories.Interfaces;
using SolleRen.Revit.ReinforcementTools.Forms.UI.Interfaces;
using SolleRen.Revit.ReinforcementTools.ReinforcementParameters.ViewModel;
using System.Collections.Generic;
using System.Linq;

namespace SolleRen.Revit.ReinforcementTools.Forms.UI.Base
{
    public abstract class ViewModelBaseForDetails : ObservableObject, IClosableViewModel
    {
        public event System.Action<bool> Close;

        public void CloseView(bool result)
        {
            // Nothing happens when no handler is subscribed.
            Close?.Invoke(result);
        }
        /// <summary>
        /// A repository hit for model.Id wins. Otherwise the first backup entry with the same Name
        /// is used, then the first backup entry of any name. An empty backup collection gives null.
        /// </summary>
        protected DisplayModel LoadDimensionDisplayModels(IGetRepositoryWithMaybe<DisplayModel> repository, IEnumerable<DisplayModel> backupCollection, DisplayModel model)
        {
            var measureDisplayModel = repository.Get(model.Id);
            if (measureDisplayModel.HasValue)
            {
                return measureDisplayModel.Value;
            }
            else
            {
                return backupCollection.FirstOrDefault(d => d.Name == model.Name)
                    ?? backupCollection.FirstOrDefault();
            }
        }

    }
}
