/*
 * Lets callers pass a bare predicate expression to BusinessService query methods by wrapping it in
 * a new Specification.
 */
using CalbeTia.Core.Entities;
using CalbeTia.Core.Repository;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CalbeTia.Core.Services
{
    public static class BusinessExtensions
    {
        /// <summary>
        /// A lambda can't convert to ISpecification, so such calls bind here, while calls with a
        /// Specification bind to the instance method.
        /// </summary>
        public static async Task<IReadOnlyList<T>> ListAsync<T>(this BusinessService<T> app, Expression<Func<T, bool>> expr=null) where T : Entity
        {
            return await app.ListAsync(new Specification<T>(expr));
        }
        public static async Task<int> CountAsync<T>(this BusinessService<T> app,Expression<Func<T, bool>> predicate) where T: Entity
        {
            return await app.CountAsync(new Specification<T>(predicate));
        }
        public static async Task<T> FirstAsync<T>(this BusinessService<T> app, Expression<Func<T, bool>> exp = null) where T: Entity
        {
            return await app.FirstAsync(new Specification<T>(exp));
        }
        public static async Task<T> FirstOrDefaultAsync<T>(this BusinessService<T> app, Expression<Func<T, bool>> exp = null) where T: Entity
        {
            return await app.FirstOrDefaultAsync(new Specification<T>(exp));
        }
    }
}
