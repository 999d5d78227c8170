/*
 * Checks Specification<T> against a fixed array of orders numbered 3, 1, 4, 2. It covers combined
 * criteria, copying with New, one-based paging from Pagination, ordering by a property name, and
 * include paths built from Include and ThenInclude lambdas. Criteria run over the array through
 * Numbers, which keeps array order, so expected results follow 3, 1, 4, 2 rather than sorted
 * order. Customer is never set, since include lambdas are only turned into path strings and never
 * run.
 */
using CalbeTia.Core.Repository;
using System;
using System.Linq;
using Xunit;

namespace CalbeTia.Core.Tests
{
    public class SpecificationTests
    {
        public class Address
        {
            public string City { get; set; }
        }

        public class Customer
        {
            public Address Address { get; set; }
        }

        public class Order
        {
            public int Number { get; set; }

            public Customer Customer { get; set; }
        }

        private static readonly Order[] Orders = new[] { 3, 1, 4, 2 }.Select(n => new Order { Number = n }).ToArray();

        private static int[] Numbers(System.Func<Order, bool> where)
        {
            return Orders.Where(where).Select(o => o.Number).ToArray();
        }

        [Fact]
        public void CombineCritiaNarrowsTheCriteria()
        {
            var spec = new Specification<Order>(o => o.Number > 1).CombineCritia(o => o.Number < 4);

            // Number > 1 and Number < 4 keep 3 and 2, in array order.
            Assert.Equal(new[] { 3, 2 }, Numbers(spec.Criteria.Compile()));
        }

        [Fact]
        public void NewKeepsCriteriaOrderAndIncludesButNotPaging()
        {
            var spec = new Specification<Order>(o => o.Number > 2).ApplyOrderBy(o => o.Number).AddInclude("Customer").ApplyPaging(5, 10);

            var copy = spec.New();

            Assert.Equal(new[] { 3, 4 }, Numbers(copy.Criteria.Compile()));
            Assert.Same(spec.OrderBy, copy.OrderBy);
            Assert.Equal(new[] { "Customer" }, copy.IncludeStrings);
            Assert.False(copy.IsPagingEnabled);
            // Paging is dropped by New, so Skip is back to 0 even though the source had 5.
            Assert.Equal(0, copy.Skip);
        }

        [Fact]
        public void ApplyPagingByPaginationIsOneBased()
        {
            var spec = new Specification<Order>(o => true).ApplyPaging(new Pagination { PageNum = 3, PageSize = 20 });

            Assert.True(spec.IsPagingEnabled);
            // PageNum is one-based: (3 - 1) * 20 = 40 rows skipped.
            Assert.Equal(40, spec.Skip);
            Assert.Equal(20, spec.Take);
        }

        [Fact]
        public void OrderByPropertyNameSortsBothWays()
        {
            var spec = new Specification<Order>(o => true).ApplyOrderBy("Number").ApplyOrderByDescending("Number");

            Assert.Equal(new[] { 1, 2, 3, 4 }, Orders.OrderBy(spec.OrderBy.Compile()).Select(o => o.Number));
            Assert.Equal(new[] { 4, 3, 2, 1 }, Orders.OrderByDescending(spec.OrderByDescending.Compile()).Select(o => o.Number));
            // Property names match case-sensitively, and the test expects ArgumentNullException
            // for the lower-case name.
            Assert.Throws<ArgumentNullException>(() => spec.ApplyOrderBy("number"));
            Assert.Throws<ArgumentNullException>(() => spec.ApplyOrderByDescending("number"));
        }

        [Fact]
        public void IncludesBuildPathsOneLevelAtATime()
        {
            var single = new Specification<Order>(o => true).AddIncludes(a => a.Include(o => o.Customer));
            var chained = new Specification<Order>(o => true).AddIncludes(a => a.Include(o => o.Customer).ThenInclude(c => c.Address).ThenInclude(d => d.City));
            var nested = new Specification<Order>(o => true).AddIncludes(a => a.Include(o => o.Customer.Address));

            Assert.Equal(new[] { "Customer" }, single.IncludeStrings);
            // Each ThenInclude removes its parent's entry from the shared PathMap and adds the
            // longer path, so only Customer.Address.City remains.
            Assert.Equal(new[] { "Customer.Address.City" }, chained.IncludeStrings);
            // IncludeVisitor meets Address before Customer and puts each inner member in front,
            // giving Customer.Address.
            Assert.Equal(new[] { "Customer.Address" }, nested.IncludeStrings);
        }
    }
}
