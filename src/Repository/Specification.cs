/*
 * Describes a query as data: a filter expression, eager-load paths, sort, group and paging, which
 * IAsyncRepository methods take as ISpecification. Specification<T> is a mutable builder whose
 * Apply and Add methods each set a field and return the same instance, so calls chain. New copies
 * the query shape without paging, and CombineCritia ANDs more predicates into Criteria.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace CalbeTia.Core.Repository
{
    public interface IIncludeQuery
    {
        Dictionary<IIncludeQuery, string> PathMap { get; }

        IncludeVisitor Visitor { get; }

        HashSet<string> Paths { get; }
    }

    /// <summary>
    /// 根据指定的Filter，或者排序，或者分页进行查询
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ISpecification<T>
    {
        Expression<System.Func<T, bool>> Criteria { get; }

        List<Expression<System.Func<T, object>>> Includes { get; }

        List<string> IncludeStrings { get; }

        Expression<System.Func<T, object>> OrderBy { get; }

        Expression<System.Func<T, object>> OrderByDescending { get; }

        Expression<System.Func<T, object>> GroupBy { get; }
        /// <summary>
        /// Take and Skip only carry meaning when IsPagingEnabled is true; both ApplyPaging
        /// overloads set all three together.
        /// </summary>
        int Take { get; }

        int Skip { get; }

        bool IsPagingEnabled { get; }
    }

    public class Specification<T> : ISpecification<T>
    {
        /// <summary>
        /// Both include lists start empty, so AddInclude, AddIncludes and New can append or copy
        /// without a null check.
        /// </summary>
        public List<Expression<System.Func<T, object>>> Includes { get; set; } = new List<Expression<System.Func<T, object>>>();
        public List<string> IncludeStrings { get; set; } = new List<string>();

        /// <summary>
        /// Criteria may be null here, but CombineCritia reads Criteria.Parameters and so needs a
        /// non-null starting predicate.
        /// </summary>
        public Specification(Expression<System.Func<T, bool>> criteria)
        {
            Criteria = criteria;
        }
        public Expression<System.Func<T, bool>> Criteria { get; set; }
        public Expression<System.Func<T, object>> OrderBy { get; set; }
        public Expression<System.Func<T, object>> OrderByDescending { get; set; }

        public Expression<System.Func<T, object>> GroupBy { get; set; }
        public int Take { get; set; }
        public int Skip { get; set; }
        public bool IsPagingEnabled { get; set; }


        /// <summary>
        /// The include lists are copied into new lists, so later adds to either instance don't
        /// reach the other, while the immutable expression trees are shared. Take, Skip and
        /// IsPagingEnabled are not copied, so the copy starts unpaged.
        /// </summary>
        public virtual Specification<T> New()
        {
            return new Specification<T>(this.Criteria)
            {
                OrderBy = this.OrderBy,
                OrderByDescending = this.OrderByDescending,
                GroupBy = this.GroupBy,
                Includes = this.Includes.Select(e => e).ToList(),
                IncludeStrings = this.IncludeStrings.Select(e => e).ToList()
            };
        }
        public virtual Specification<T> CombineCritia(Expression<System.Func<T, bool>> e)
        {
            // Calls e on Criteria's own parameter and ANDs the result with the existing body, so
            // the lambda keeps a single parameter. For example, Criteria x => !x.IsDeleted and e y
            // => y.Name == n give x => !x.IsDeleted && Invoke(y => y.Name == n, x), changed in
            // place.
            var invokedExpr = Expression.Invoke(e, Criteria.Parameters);
            var andAlso = Expression.AndAlso(Criteria.Body, invokedExpr);
            Criteria = Expression.Lambda<System.Func<T, bool>>(andAlso, Criteria.Parameters[0]);
            return this;
        }
        public virtual Specification<T> AddInclude(Expression<System.Func<T, object>> includeExpression)
        {
            Includes.Add(includeExpression);
            return this;
        }
        public virtual Specification<T> AddIncludes<TProperty>(System.Func<IncludeAggregator<T>, IIncludeQuery<T, TProperty>> includeGenerator)
        {
            // The generator gets a fresh IncludeAggregator<T>, and the Paths of the include query
            // it returns are appended, so typed include chains end up beside plain string paths.
            IncludeStrings.AddRange(includeGenerator(new IncludeAggregator<T>()).Paths);
            return this;
        }

        public virtual Specification<T> AddInclude(string includeString)
        {
            IncludeStrings.Add(includeString);
            return this;
        }

        public virtual Specification<T> ApplyPaging(int skip, int take)
        {
            Skip = skip;
            Take = take;
            IsPagingEnabled = true;
            return this;
        }

        public virtual Specification<T> ApplyPaging(Pagination pagination)
        {
            // PageNum counts from 1: PageNum 3 with PageSize 20 gives Skip 40 and Take 20.
            Skip = (pagination.PageNum - 1) * pagination.PageSize;
            Take = pagination.PageSize;
            IsPagingEnabled = true;
            return this;
        }


        /// <summary>
        /// Replaces any earlier OrderBy but leaves OrderByDescending untouched.
        /// </summary>
        public virtual Specification<T> ApplyOrderBy(System.Linq.Expressions.Expression<System.Func<T, object>> orderByExpression)
        {
            OrderBy = orderByExpression;
            return this;
        }

        public virtual Specification<T> ApplyOrderBy(string propName)
        {
            // Convert to object boxes value-type properties such as DateTime so they fit Func<T,
            // object>.
            var exp = Expression.Parameter(typeof(T), "t");
            // Builds t => (object)t.PropName, looking the property up by its exact name, so an
            // unknown name fails here and a query provider can translate the key.
            OrderBy = Expression.Lambda<System.Func<T, object>>(Expression.Convert(Expression.Property(exp, typeof(T).GetProperty(propName)), typeof(object)), exp);
            return this;
        }

        public virtual Specification<T> ApplyOrderByDescending(System.Linq.Expressions.Expression<System.Func<T, object>> orderByDescendingExpression)
        {
            OrderByDescending = orderByDescendingExpression;
            return this;
        }

        public virtual Specification<T> ApplyOrderByDescending(string propName)
        {
            var exp = Expression.Parameter(typeof(T), "t");
            // Same property key as the ascending variant; OrderBy is left as it was, so both may
            // be set at once.
            OrderByDescending = Expression.Lambda<System.Func<T, object>>(Expression.Convert(Expression.Property(exp, typeof(T).GetProperty(propName)), typeof(object)), exp);
            return this;
        }


        public virtual Specification<T> ApplyGroupBy(System.Linq.Expressions.Expression<System.Func<T, object>> groupByExpression)
        {
            GroupBy = groupByExpression;
            return this;
        }
    }//end class
}
