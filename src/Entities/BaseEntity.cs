/*
 * Abstract base for audited entities: adds a code, a remark, creation and modification stamps and
 * soft-delete fields to Entity's Id. The constructor assigns every property declared here. String
 * fields start empty rather than null, and the time fields hold the construction time. Id is left
 * to the caller or to Entity.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace CalbeTia.Core.Entities
{
    /// <summary>
    /// Entity基类
    /// </summary>
    public abstract class BaseEntity : Entity
    {
        public BaseEntity()
        {
            // DateTime.Now is local time and is read separately for each stamp, so the three
            // values can differ by a few ticks.
            this.CreateTime = DateTime.Now;
            this.CreateUserId = string.Empty;

            this.ModityTime = DateTime.Now;
            this.ModityUserId = string.Empty;

            // The delete stamps are filled even though IsDeleted starts false, so only IsDeleted
            // tells whether a row counts as deleted.
            this.DeleteUserId = string.Empty;
            this.DeleteTime = DateTime.Now;

            this.IsDeleted = false;

            this.Code = string.Empty;
            this.Remark = string.Empty;
        }

        /// <summary>
        /// 编号
        /// </summary>
        [Description("编码")]
        public virtual string Code { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [Description("创建时间")]
        public virtual DateTime CreateTime { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        [Description("创建人ID")]
        public virtual string CreateUserId { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [Description("修改时间")]
        public virtual DateTime? ModityTime { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        [Description("修改人ID")]
        public virtual string ModityUserId { get; set; }

        /// <summary>
        /// 删除人ID
        /// </summary>
        [Description("删除人ID")]
        public virtual string DeleteUserId { get; set; }
        /// <summary>
        /// 删除时间
        /// </summary>
        [Description("删除时间")]
        public virtual DateTime? DeleteTime { get; set; }
        /// <summary>
        /// 是否删除
        /// </summary>
        [Description("是否删除")]
        public virtual bool IsDeleted { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [Description("备注")]
        public virtual string Remark { get; set; }

    }
}
