/*
 * Generic service that forwards each call to an IAsyncRepository and wraps add, delete and update
 * outcomes in OperationResult subclasses. Subclasses override AddAsync and UpdateAsync to fill
 * fields, then call these versions. The saveChanges flag is passed straight to the repository, and
 * SaveChangesAsync forwards to the repository's own save.
 */
using CalbeTia.Core.Entities;
using CalbeTia.Core.Repository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalbeTia.Core.Services
{
    public class BusinessService<T> where T : Entity
    {
        protected IAsyncRepository<T> Repository { get; }
        public BusinessService(IAsyncRepository<T> asyncRepository)
        {
            Repository = asyncRepository;
        }

      
        /// <summary>
        /// A null entity returns NotFoundOperationResult without calling the repository.
        /// </summary>
        public virtual async Task<OperationResult<T>> AddAsync(T entity, bool saveChanges = true)
        {
            if (entity != null)
            {
                await Repository.AddAsync(entity, saveChanges);
                return new SuccessfulOperationResult<T>(entity);
            }

            return new NotFoundOperationResult<T>();
        }

        /// <summary>
        /// Hard delete by id: loads the row first and reports NotFound when it does not exist.
        /// </summary>
        public virtual async Task<OperationResult<T>> DeleteAsync(string id,bool saveChanges=true)
        {
            var entity = await this.Repository.GetByIdAsync(id);
            if(entity==null)
                return new NotFoundOperationResult<T>( );
            
                await Repository.DeleteAsync(entity,saveChanges);
            return new SuccessfulOperationResult<T>(entity);
          
        }

        public virtual  async Task<OperationResult<T>> UpdateAsync(T entity,bool saveChanges=true)
        {
            // Reports success once the repository call returns; exceptions from it propagate to
            // the caller.
            await Repository.UpdateAsync(entity,saveChanges);
            return new SuccessfulOperationResult<T>(entity);
        }

        #region query
        public virtual async Task<int> SaveChangesAsync()
        {
            return await this.Repository.SaveChangesAsync();
        }
        public virtual async Task<T> GetByIdAsync(string Id)
        {
                return await Repository.GetByIdAsync(Id);
        }
        public virtual async Task<T> GetAsync(string id) {
            // Goes through the virtual GetByIdAsync, so an override of it also applies here.
            return await GetByIdAsync(id);
        }

        /// <summary>
        /// Not virtual, so LoadAsync and PageByAsync always use this repository call.
        /// </summary>
        public async Task<IReadOnlyList<T>> ListAsync(ISpecification<T> spec)
        {
            return  await this.Repository.ListAsync(spec);
        }
        public virtual async Task<IReadOnlyList< T >> ListAllAsync()
        {
            return await RepositoryExtensions.ListAsync<T>(this.Repository, null);
        }
        public virtual async Task<IReadOnlyList<T>> PageByAsync(ISpecification<T> spec)
        {
            return await ListAsync(spec);
        }
        public virtual async Task<int> CountAsync(ISpecification<T> spec)
        {
            return await Repository.CountAsync(spec);
        }
        public virtual async Task<T> FirstAsync(ISpecification<T> spec)
        {
            return await Repository.FirstAsync(spec);
        }
        public virtual async Task<T> FirstOrDefaultAsync(ISpecification<T> spec)
        {
            return await Repository.FirstOrDefaultAsync(spec);
        }

        /// <summary>
        /// Two separate repository calls, count first: the total comes from countSpec and so
        /// ignores any paging that pageSpec applies.
        /// </summary>
        public virtual async Task<(int totalCount,IReadOnlyList<T> entities)> LoadAsync(ISpecification < T > countSpec, ISpecification < T > pageSpec)
        {
            int count = await CountAsync(countSpec);
            IReadOnlyList< T > entities = await this.ListAsync(pageSpec);
            return (count, entities);
        }
        #endregion

    }
}
