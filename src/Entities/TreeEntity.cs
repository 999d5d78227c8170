/*
 * Abstract base for nodes of a tree, storing the parent's id and name next to the node's own name
 * and CascadeId. No property has a default, so all of them start null.
 */
using System.ComponentModel;

namespace CalbeTia.Core.Entities
{
    public abstract class TreeEntity : Entity
    {
        /// <summary>
        /// 节点语义ID
        /// </summary>
        [Description("节点语义ID")]
        public string CascadeId { get; set; }

        /// <summary>
        /// 功能模块名称
        /// </summary>
        [Description("功能模块名称")]
        public virtual string Name { get; set; }

        /// <summary>
        /// 父节点流水号
        /// </summary>
        [Description("父节点流水号")]
        public string ParentId { get; set; }

        /// <summary>
        /// 父节点名称
        /// </summary>
        [Description("父节点名称")]
        public string ParentName { get; set; }
    }
}
