using CalbeTia.Core.Entities;
using System;

namespace CalbeTia.Core
{
    /// <summary>
    /// 实体更新后，保存更新前的数据，便于进行历史追溯。
    /// 需要persistence，将系统保证历史的版本号、记录（即保存前的）时间添加到更新策略中；
    /// 
    /// 大多数采用触发器实现此功能（不推荐，有损性能且pll数据库的触发器使用参照较少）。
    /// 在entity framework可以使用Interceptor实现。
    /// </summary>
    public interface IEntityRevisionHistory
    {
        /// <summary>
        /// 历史序列号；自增
        /// </summary>
        Int32 HistorySN { set; get; }

        /// <summary>
        /// 历史记录时间
        /// </summary>
        DateTime RecordingTime { set; get; }
    }
}
