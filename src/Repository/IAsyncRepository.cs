using CalbeTia.Core.Repository;
using System.Collections.Generic;
using System.Threading.Tasks;
using CalbeTia.Core.Entities;

namespace CalbeTia.Core.Repository
{
    /// <summary>
    /// With SaveChanges false, Add, Update and Delete are only staged until SaveChangesAsync is
    /// called.
    /// </summary>
    public interface IAsyncRepository<TEntity> where TEntity : Entity, IAggregateRoot
    {
        /// <summary>
        /// 异步插入；saveChanges决定是否立即生效
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="SaveChanges">是否save</param>
        /// <returns></returns>
        Task<TEntity> AddAsync(TEntity entity, bool SaveChanges);

        /// <summary>
        /// 异步删除，默认的删除操作
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="SaveChanges">是否save</param>
        /// <returns></returns>
        Task DeleteAsync(TEntity entity, bool SaveChanges);

        /// <summary>
        /// 异步更新；saveChanges决定是否立即生效
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="SaveChanges">是否save</param>
        /// <returns></returns>
        Task UpdateAsync(TEntity entity, bool SaveChanges);

        /// <summary>
        /// 异步 commit
        /// </summary>
        /// <returns></returns>
        Task<int> SaveChangesAsync();

        /// <summary>
        /// 根据id查询指定Entity
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Task<TEntity> GetByIdAsync(string id);


        /// <summary>
        /// 异步根据指定规则获得符合条件的List
        /// </summary>
        /// <param name="spec"></param>
        /// <returns></returns>
        Task<IReadOnlyList<TEntity>> ListAsync(ISpecification<TEntity> spec);


        /// <summary>
        /// 返回异步全部查询；存在部分性能损失
        /// </summary>
        /// <returns></returns>
        Task<IReadOnlyList<TEntity>> ListAllAsync();

        /// <summary>
        /// 返回指定查询的数量
        /// </summary>
        /// <param name="spec"></param>
        /// <returns></returns>
        Task<int> CountAsync(ISpecification<TEntity> spec);


        /// <summary>
        /// 返回第一个元素
        /// </summary>
        /// <param name="spec"></param>
        /// <returns></returns>
        Task<TEntity> FirstAsync(ISpecification<TEntity> spec);


        /// <summary>
        /// 返回第一个元素，找不到则为null
        /// </summary>
        /// <param name="spec"></param>
        /// <returns></returns>
        Task<TEntity> FirstOrDefaultAsync(ISpecification<TEntity> spec);
    }
}
