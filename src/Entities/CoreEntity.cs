/*
 * Abstract base that carries the same audit and soft-delete fields as BaseEntity, plus Name and a
 * RowVersion concurrency token. Defaults come from property initializers: strings start empty, the
 * user-id fields start as DefaultUserId, and the non-nullable time fields stay at
 * DateTime.MinValue until assigned. RowVersion is marked [Timestamp] and database-computed, so the
 * store generates it and an update carrying a stale value is treated as a concurrency conflict.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalbeTia.Core.Entities
{
    /// <summary>
    /// 标准的实体类
    /// </summary>
    public abstract class CoreEntity : Entity
    {
        /// <summary>
        /// 默认用户Id
        /// </summary>
        public static string DefaultUserId
        {
            // Each read returns the same constant, so records never stamped by a real user can be
            // found by comparing the user-id fields with it.
            get { return "DEFAULT_USER_ID::8433cbf2-1a02-4d17-b36e-816ea8e30bad"; }
        }


        [Description("创建时间")]
        public virtual DateTime CreateTime { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        [Description("编码")]
        public virtual string Code { get; set; } = string.Empty;

        /// <summary>
        /// 名称
        /// </summary>
        [Description("名称")]
        public virtual string Name { get; set; } = string.Empty;

        /// <summary>
        /// 备注
        /// </summary>
        [Description("备注")]
        public virtual string Remark { get; set; } = string.Empty;

        /// <summary>
        /// 创建人
        /// </summary>
        [Description("创建人ID")]
        public virtual string CreateUserId { get; set; } = DefaultUserId;

        /// <summary>
        /// 修改时间
        /// </summary>
        [Description("修改时间")]
        public virtual DateTime ModityTime { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        [Description("修改人ID")]
        public virtual string ModityUserId { get; set; } = DefaultUserId;

        /// <summary>
        /// 是否删除
        /// </summary>
        [Description("是否删除")]
        public virtual bool IsDeleted { get; set; }

        /// <summary>
        /// 删除人ID
        /// </summary>
        [Description("删除人ID")]
        public virtual string DeleteUserId { get; set; } = DefaultUserId;
        /// <summary>
        /// 删除时间
        /// </summary>
        [Description("删除时间")]
        public virtual DateTime DeleteTime { get; set; }


        /// <summary>
        /// 行版本；乐观锁
        /// </summary>
        [Timestamp]
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Empty: the property initializers above have already run by the time this body executes.
        /// </summary>
        protected CoreEntity()
        {
        }
    }
}
