// Stand-in for the caller's data layer: an IAsyncRepository over an in-memory list, for the
// example and the tests. Includes need nothing in memory and are ignored.
using CalbeTia.Core.Entities;
using CalbeTia.Core.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalbeTia.Core.Stubs
{
    public class InMemoryRepository<T> : IAsyncRepository<T> where T : Entity
    {
        private readonly List<T> rows = new List<T>();

        private readonly List<Action> staged = new List<Action>();

        public Task<T> AddAsync(T entity, bool SaveChanges)
        {
            Apply(() => rows.Add(entity), SaveChanges);
            return Task.FromResult(entity);
        }

        public Task DeleteAsync(T entity, bool SaveChanges)
        {
            Apply(() => rows.RemoveAll(r => r.Id == entity.Id), SaveChanges);
            return Task.CompletedTask;
        }

        public Task UpdateAsync(T entity, bool SaveChanges)
        {
            Apply(() => rows[rows.FindIndex(r => r.Id == entity.Id)] = entity, SaveChanges);
            return Task.CompletedTask;
        }

        public Task<int> SaveChangesAsync()
        {
            int count = staged.Count;
            staged.ForEach(change => change());
            staged.Clear();
            return Task.FromResult(count);
        }

        public Task<T> GetByIdAsync(string id)
        {
            return Task.FromResult(rows.FirstOrDefault(r => r.Id == id));
        }

        public Task<IReadOnlyList<T>> ListAsync(ISpecification<T> spec)
        {
            IEnumerable<T> result = Filter(spec);
            if (spec.OrderBy != null)
                result = result.OrderBy(spec.OrderBy.Compile());
            if (spec.OrderByDescending != null)
                result = result is IOrderedEnumerable<T> ordered ? ordered.ThenByDescending(spec.OrderByDescending.Compile()) : result.OrderByDescending(spec.OrderByDescending.Compile());
            if (spec.IsPagingEnabled)
                result = result.Skip(spec.Skip).Take(spec.Take);
            return Task.FromResult<IReadOnlyList<T>>(result.ToList());
        }

        public Task<IReadOnlyList<T>> ListAllAsync()
        {
            return Task.FromResult<IReadOnlyList<T>>(rows.ToList());
        }

        public Task<int> CountAsync(ISpecification<T> spec)
        {
            return Task.FromResult(Filter(spec).Count());
        }

        public Task<T> FirstAsync(ISpecification<T> spec)
        {
            return Task.FromResult(Filter(spec).First());
        }

        public Task<T> FirstOrDefaultAsync(ISpecification<T> spec)
        {
            return Task.FromResult(Filter(spec).FirstOrDefault());
        }

        private void Apply(Action change, bool saveChanges)
        {
            if (saveChanges)
                change();
            else
                staged.Add(change);
        }

        private IEnumerable<T> Filter(ISpecification<T> spec)
        {
            // A null criteria means every row.
            return spec.Criteria == null ? rows : rows.Where(spec.Criteria.Compile());
        }
    }
}
