using SolleRen.Repository.Common;

namespace SolleRen.Repository.Repositories.Interfaces
{
    /// <summary>
    /// A repository that looks items up by id and says when there is none.
    /// </summary>
    public interface IGetRepositoryWithMaybe<T>
    {
        Maybe<T> Get(string id);
    }
}
