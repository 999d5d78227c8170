using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace CalbeTia.Core.Repository
{
    /// <summary>
    /// Turns a member-access lambda such as o => o.Customer.Address into "Customer.Address".
    /// </summary>
    public class IncludeVisitor : ExpressionVisitor
    {
        public string Path { get; private set; } = string.Empty;

        protected override Expression VisitMember(MemberExpression node)
        {
            // The outermost member is visited first, so each inner member goes in front.
            Path = Path.Length == 0 ? node.Member.Name : node.Member.Name + "." + Path;
            return base.VisitMember(node);
        }
    }

    public interface IIncludeQuery<TEntity, TProperty> : IIncludeQuery
    {
        IIncludeQuery<TEntity, TNewProperty> ThenInclude<TNewProperty>(Expression<Func<TProperty, TNewProperty>> selector);
    }

    public class IncludeQuery<TEntity, TProperty> : IIncludeQuery<TEntity, TProperty>
    {
        public Dictionary<IIncludeQuery, string> PathMap { get; }

        public IncludeVisitor Visitor { get; } = new IncludeVisitor();

        public HashSet<string> Paths => new HashSet<string>(PathMap.Values);

        /// <summary>
        /// Adds the selector's path below parentPath; a null parentPath starts from the entity.
        /// </summary>
        public IncludeQuery(Dictionary<IIncludeQuery, string> pathMap, string parentPath, LambdaExpression selector)
        {
            PathMap = pathMap;
            Visitor.Visit(selector);
            PathMap[this] = parentPath == null ? Visitor.Path : parentPath + "." + Visitor.Path;
        }

        public IIncludeQuery<TEntity, TNewProperty> ThenInclude<TNewProperty>(Expression<Func<TProperty, TNewProperty>> selector)
        {
            // The longer path replaces this one, as including it includes this level too.
            string parentPath = PathMap[this];
            PathMap.Remove(this);
            return new IncludeQuery<TEntity, TNewProperty>(PathMap, parentPath, selector);
        }
    }

    public class IncludeAggregator<TEntity>
    {
        public IIncludeQuery<TEntity, TProperty> Include<TProperty>(Expression<Func<TEntity, TProperty>> selector)
        {
            return new IncludeQuery<TEntity, TProperty>(new Dictionary<IIncludeQuery, string>(), null, selector);
        }
    }
}
