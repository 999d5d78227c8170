/*
 * Does for CoreEntity what BaseEntityBusinessService does for BaseEntity: audit stamping, code
 * lookup, soft delete and keyed paging that skips deleted rows. AddAsync differs in also setting
 * ModityTime to the creation time and resetting DeleteTime. DeleteAsync(entity) marks the row
 * deleted and saves it through base.UpdateAsync, while the inherited DeleteAsync(id) removes it
 * through the repository.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalbeTia.Core.Entities;
using CalbeTia.Core.Repository;
namespace CalbeTia.Core.Services
{
    public class CoreEntityBusinessService<TCoreEntity>: BusinessService<TCoreEntity> where TCoreEntity: CoreEntity
    {
        protected ICurrentUserIdProvider UserIdProvider { get; }

        public CoreEntityBusinessService(IAsyncRepository<TCoreEntity> repo, ICurrentUserIdProvider userIdProvider) : base(repo)
        {

            this.UserIdProvider = userIdProvider;
        }
        public virtual async Task<bool> HasCodeAsync(string code)
        {
            // True when at least one non-deleted row has exactly this Code.
            var spec = new Specification<TCoreEntity>(b => (b.Code == code && !b.IsDeleted));
            return await CountAsync(spec) > 0;
        }
        public override async Task<OperationResult<TCoreEntity>> AddAsync(TCoreEntity obj, bool saveChanges = true)
        {
            // A caller-supplied Id is kept; only a null or empty Id gets a new GUID string.
            if (String.IsNullOrEmpty(obj.Id))
            {
                obj.Id = Guid.NewGuid().ToString();
            }
            obj.CreateUserId = this.UserIdProvider.GetUserId();
            obj.CreateTime = DateTime.Now;
            // A new row starts with equal create and modify times; ModityUserId is not set here.
            obj.ModityTime = obj.CreateTime;
            // DeleteTime becomes DateTime.MinValue, whatever the caller had put there.
            obj.DeleteTime = default(DateTime);


            return await base.AddAsync(obj, saveChanges);
        }
        public override async Task<OperationResult<TCoreEntity>> UpdateAsync(TCoreEntity obj, bool saveChanges = true)
        {
            obj.ModityTime = DateTime.Now;

            obj.ModityUserId = this.UserIdProvider.GetUserId();

            return await base.UpdateAsync(obj, saveChanges);
        }

        /// <summary>
        /// Soft delete saved through base.UpdateAsync, so ModityUserId and ModityTime are not
        /// stamped.
        /// </summary>
        public async Task<OperationResult<TCoreEntity>> DeleteAsync(TCoreEntity obj, bool saveChanges = true)
        {
            obj.DeleteUserId = this.UserIdProvider.GetUserId();

            obj.DeleteTime = DateTime.Now;
            obj.IsDeleted = true;

            return await base.UpdateAsync(obj, saveChanges);
        }
        protected virtual Specification<TCoreEntity> BuildContainsKeySpecification(string key)
        {
            // Always filters out deleted rows; a non-empty key adds a condition that Code contains
            // it.
            Specification<TCoreEntity> spec = new Specification<TCoreEntity>(b => (b.IsDeleted == false));
            if (!string.IsNullOrEmpty(key))
                spec.CombineCritia(b => b.Code.Contains(key));
            return spec;
        }
        public virtual async Task<(int totalCount, IReadOnlyList<TCoreEntity> entities)> LoadAsync(string key, int pageNum, int pageSize, string orderBy = null, bool asc = true)
        {
            var filterSpec = BuildContainsKeySpecification(key);
            // filterSpec stays unpaged for the total count, while pageSpec takes the ordering and
            // paging.
            var pageSpec = filterSpec.New();
            if (orderBy == null)
            {
                if (asc)
                    pageSpec.ApplyOrderBy(b => b.CreateTime);
                else
                    pageSpec.ApplyOrderByDescending(b => b.CreateTime);
            }
            else
            {
                try
                {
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
            // pageNum is 1-based: pageNum 2 with pageSize 10 skips 10 rows and takes 10.
            pageSpec.ApplyPaging((pageNum - 1) * pageSize, pageSize);
            return await base.LoadAsync(filterSpec, pageSpec);


        }



    }
}
