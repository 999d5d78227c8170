/*
 * Stamps BaseEntity audit fields from the current user provider and the local clock before handing
 * entities to the BusinessService base calls. It also adds a code lookup and a keyed, paged load,
 * and both exclude soft-deleted rows. DeleteAsync(entity) is a soft delete written as an update,
 * while the inherited DeleteAsync(id) still removes the row through the repository.
 */
using CalbeTia.Core.Entities;
using CalbeTia.Core.Repository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalbeTia.Core.Services
{
    public class BaseEntityBusinessService<TBaseEntity>: BusinessService<TBaseEntity> where TBaseEntity: BaseEntity
    {
      
        protected ICurrentUserIdProvider UserIdProvider { get; }

        public BaseEntityBusinessService(IAsyncRepository<TBaseEntity> repo,ICurrentUserIdProvider userIdProvider  ) : base(repo) {

            this.UserIdProvider = userIdProvider;
        }
        /// <summary>
        /// True when at least one non-deleted row has exactly this Code.
        /// </summary>
        public virtual async Task<bool> HasCodeAsync(string code)
        {
            var spec = new Specification<TBaseEntity>(b => (b.Code == code && !b.IsDeleted));
            return await CountAsync(spec) > 0;
        }
        public override async Task<OperationResult<TBaseEntity>> AddAsync(TBaseEntity obj, bool saveChanges = true)
        {
            // A caller-supplied Id is kept; only a null or empty Id gets a new GUID string.
            if(String.IsNullOrEmpty( obj.Id))
            {
                obj.Id = Guid.NewGuid().ToString();
            }
            obj.CreateUserId = this.UserIdProvider.GetUserId();
            // Local time, not UTC.
            obj.CreateTime = DateTime.Now;

           
            return await base.AddAsync(obj, saveChanges);
        }
        public override async Task<OperationResult<TBaseEntity>> UpdateAsync(TBaseEntity obj, bool saveChanges = true)
        {
            obj.ModityUserId = this.UserIdProvider.GetUserId();

            obj.ModityTime =DateTime.Now;

            return await base.UpdateAsync(obj, saveChanges);
        }

        /// <summary>
        /// Marks the entity deleted and saves it through base.UpdateAsync, so ModityUserId and
        /// ModityTime are not stamped and the row stays in the store.
        /// </summary>
        public async Task<OperationResult<TBaseEntity>> DeleteAsync(TBaseEntity obj, bool saveChanges = true)
        {
            obj.DeleteUserId = this.UserIdProvider.GetUserId();

            obj.DeleteTime =DateTime.Now;
            obj.IsDeleted = true;

            return await base.UpdateAsync(obj, saveChanges);
        }
        /// <summary>
        /// Always filters out deleted rows; a non-empty key adds a condition that Code contains it.
        /// </summary>
        protected virtual  Specification<TBaseEntity> BuildContainsKeySpecification(string key)
        {

            Specification<TBaseEntity> spec = new Specification<TBaseEntity>(b => (b.IsDeleted==false));
            if (!string.IsNullOrEmpty(key))
                spec.CombineCritia(b => b.Code.Contains(key));
            return spec;
        }
        public virtual async Task<(int totalCount, IReadOnlyList<TBaseEntity> entities)> LoadAsync(string key, int pageNum, int pageSize, string orderBy = null, bool asc = true)
        {
            var filterSpec = BuildContainsKeySpecification(key);
            // filterSpec stays unpaged for the total count, while pageSpec takes the ordering and
            // paging.
            var pageSpec = filterSpec.New();
            if (orderBy == null)
            {
                // With no orderBy, rows sort by CreateTime and asc only picks the direction.
                if (asc)
                    pageSpec.ApplyOrderBy(b => b.CreateTime);
                else
                    pageSpec.ApplyOrderByDescending(b => b.CreateTime);
            }
            else
            {
                try
                {
                    // The property is looked up by its exact name while the key is built, so an
                    // unknown name fails here and not when the query runs.
                    if (asc)
                        pageSpec.ApplyOrderBy(orderBy);
                    else
                        pageSpec.ApplyOrderByDescending(orderBy);

                }
                catch
                {
                    // Any failure while applying the order is replaced by a general Exception, so
                    // the original type and message are lost.
                    throw new Exception("unknown error happens");
                }
            }
            // pageNum is 1-based: pageNum 3 with pageSize 20 skips 40 rows and takes 20.
            pageSpec.ApplyPaging((pageNum - 1) * pageSize, pageSize);
            return await base.LoadAsync(filterSpec, pageSpec);


        }



    }
}
