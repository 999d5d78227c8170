/*
 * Wraps a business operation's outcome in one of two subclasses, so callers tell success from
 * not-found by type. Only the success type takes an entity in its constructor.
 */
namespace CalbeTia.Core.Services
{
    /// <summary>
    /// 业务操作结果；按类型区分成功与未找到
    /// </summary>
    public abstract class OperationResult<T>
    {
        /// <summary>
        /// 操作涉及的实体；未找到时为默认值
        /// </summary>
        public T Entity { get; protected set; }
    }

    public class SuccessfulOperationResult<T> : OperationResult<T>
    {
        public SuccessfulOperationResult(T entity)
        {
            Entity = entity;
        }
    }

    public class NotFoundOperationResult<T> : OperationResult<T>
    {
    }
}
