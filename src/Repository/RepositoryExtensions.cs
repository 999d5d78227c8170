/*
 * Lets callers pass a possibly null specification to a repository list query.
 */
using CalbeTia.Core.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalbeTia.Core.Repository
{
    public static class RepositoryExtensions
    {
        /// <summary>
        /// A null specification lists every row through ListAllAsync.
        /// </summary>
        public static async Task<IReadOnlyList<T>> ListAsync<T>(this IAsyncRepository<T> repository, ISpecification<T> spec) where T : Entity
        {
            if (spec == null)
                return await repository.ListAllAsync();
            // A non-null spec is used as given, with its own criteria, order and paging.
            return await repository.ListAsync(spec);
        }
    }
}
