namespace CalbeTia.Core.Repository
{
    /// <summary>
    /// 聚合根标记接口；仓储只接受聚合根
    /// </summary>
    public interface IAggregateRoot
    {
    }
}
