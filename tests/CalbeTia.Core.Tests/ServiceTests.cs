/*
 * Exercises the three business services over the in-memory repository. xUnit builds a new instance
 * of each test class per test, so every test starts with an empty store. The expectations pin down
 * several behaviours: user ids and times are stamped on add, update and delete. Soft deletion
 * keeps the row but hides it from code checks and loads. Loads filter by key and page from one.
 * For the plain service, delete by id is hard, staged changes apply on save, and queries take a
 * specification or a lambda.
 */
using CalbeTia.Core.Entities;
using CalbeTia.Core.Repository;
using CalbeTia.Core.Services;
using CalbeTia.Core.Stubs;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace CalbeTia.Core.Tests
{
    public class Item : BaseEntity
    {
    }

    public class CoreItem : CoreEntity
    {
    }

    public class BaseEntityBusinessServiceTests
    {
        /// <summary>
        /// The repository is held as a field so a test can add a row directly, bypassing the
        /// service's stamping.
        /// </summary>
        private readonly InMemoryRepository<Item> repository = new InMemoryRepository<Item>();

        private readonly BaseEntityBusinessService<Item> service;

        public BaseEntityBusinessServiceTests()
        {
            service = new BaseEntityBusinessService<Item>(repository, new FixedUserIdProvider("u1"));
        }

        /// <summary>
        /// Items go in through the service so each gets an Id and CreateTime. The same instances
        /// come back, and because the in-memory store keeps references, later changes to them
        /// change the stored rows.
        /// </summary>
        private async Task<Item[]> AddCodes(params string[] codes)
        {
            var items = codes.Select(code => new Item { Code = code }).ToArray();
            foreach (var item in items)
                await service.AddAsync(item);
            return items;
        }

        [Fact]
        public async Task AddKeepsGivenIdOrMakesOneAndStampsCreator()
        {
            // The time is captured before adding so CreateTime can be checked as not earlier.
            var before = DateTime.Now;

            var given = await service.AddAsync(new Item { Id = "given" });
            var made = await service.AddAsync(new Item());

            Assert.IsType<SuccessfulOperationResult<Item>>(given);
            Assert.Equal("given", given.Entity.Id);
            Assert.False(string.IsNullOrEmpty(made.Entity.Id));
            Assert.Equal("u1", made.Entity.CreateUserId);
            Assert.True(made.Entity.CreateTime >= before);
            // The in-memory rows hold the very object that was added, so the lookup returns the
            // same instance.
            Assert.Same(made.Entity, await service.GetByIdAsync(made.Entity.Id));
        }

        [Fact]
        public async Task UpdateStampsModifier()
        {
            var item = new Item { Id = "1", ModityTime = null };
            // The row is saved at once so it is in the list before UpdateAsync, whose in-memory
            // version replaces the row found by Id.
            await repository.AddAsync(item, true);

            await service.UpdateAsync(item);

            Assert.Equal("u1", item.ModityUserId);
            // ModityTime started null, so a non-null value shows the update set it.
            Assert.NotNull(item.ModityTime);
        }

        [Fact]
        public async Task DeleteEntityIsSoftAndHidesTheCode()
        {
            var item = (await AddCodes("A1"))[0];
            Assert.True(await service.HasCodeAsync("A1"));

            await service.DeleteAsync(item);

            // Deletion is soft: the row is still found by id as the same instance, only flagged
            // and stamped.
            Assert.Same(item, await service.GetAsync(item.Id));
            Assert.True(item.IsDeleted);
            Assert.Equal("u1", item.DeleteUserId);
            Assert.False(await service.HasCodeAsync("A1"));
        }

        [Fact]
        public async Task LoadFiltersByKeyLeavesOutDeletedAndPages()
        {
            var items = await AddCodes("A1", "A2", "A3", "B1", "A4");
            await service.DeleteAsync(items[1]);
            // A1's CreateTime is moved to tomorrow on the stored instance, and the expected pages
            // put A1 after A3 and A4.
            items[0].CreateTime = DateTime.Now.AddDays(1);

            // Key A matches A1, A3 and A4, since A2 is deleted and B1 lacks the key, giving a
            // total of 3. Pages of two are then A3, A4 and A1.
            var (total, page1) = await service.LoadAsync("A", 1, 2);
            var (_, page2) = await service.LoadAsync("A", 2, 2);
            // With no key and page size 10, all four live rows come back, and the fifth argument
            // false asks for descending order by Code.
            var (all, byCodeDesc) = await service.LoadAsync(null, 1, 10, "Code", false);
            var (_, byCode) = await service.LoadAsync(null, 1, 10, "Code");

            Assert.Equal(3, total);
            Assert.Equal(new[] { "A3", "A4" }, page1.Select(i => i.Code));
            Assert.Equal(new[] { "A1" }, page2.Select(i => i.Code));
            Assert.Equal(4, all);
            Assert.Equal(new[] { "B1", "A4", "A3", "A1" }, byCodeDesc.Select(i => i.Code));
            Assert.Equal(new[] { "A1", "A3", "A4", "B1" }, byCode.Select(i => i.Code));
            // The property name must match case. xUnit's ThrowsAsync<Exception> passes only for
            // exactly Exception, not a subclass of it.
            await Assert.ThrowsAsync<Exception>(() => service.LoadAsync(null, 1, 10, "code"));
        }
    }

    public class CoreEntityBusinessServiceTests
    {
        /// <summary>
        /// CoreEntity items use a separate service and store, stamped with user u2.
        /// </summary>
        private readonly CoreEntityBusinessService<CoreItem> service = new CoreEntityBusinessService<CoreItem>(new InMemoryRepository<CoreItem>(), new FixedUserIdProvider("u2"));

        [Fact]
        public async Task AddSetsModityTimeToCreateTimeAndResetsDeleteTime()
        {
            // DeleteTime is set before adding so the test can see that AddAsync resets it to the
            // default.
            var item = (await service.AddAsync(new CoreItem { Code = "C1", DeleteTime = DateTime.Now })).Entity;

            Assert.Equal("u2", item.CreateUserId);
            Assert.Equal(item.CreateTime, item.ModityTime);
            Assert.Equal(default(DateTime), item.DeleteTime);
            Assert.True(await service.HasCodeAsync("C1"));
        }

        [Fact]
        public async Task UpdateAndSoftDeleteStampTheUser()
        {
            var item = (await service.AddAsync(new CoreItem { Code = "C1" })).Entity;

            await service.UpdateAsync(item);
            Assert.Equal("u2", item.ModityUserId);
            // The update is expected to set a ModityTime strictly later than CreateTime.
            Assert.True(item.ModityTime > item.CreateTime);

            await service.DeleteAsync(item);
            Assert.True(item.IsDeleted);
            Assert.Equal("u2", item.DeleteUserId);
            Assert.False(await service.HasCodeAsync("C1"));
        }

        [Fact]
        public async Task LoadLeavesOutDeletedAndOrdersByName()
        {
            foreach (var code in new[] { "C2", "C1", "D1" })
                await service.AddAsync(new CoreItem { Code = code });
            // The lambda overload of FirstAsync finds D1 so it can be soft-deleted.
            await service.DeleteAsync(await service.FirstAsync(c => c.Code == "D1"));

            // Key C matches the live C1 and C2, giving a total of 2. Sorted ascending by Code,
            // page 1 of size 1 holds only C1.
            var (total, page) = await service.LoadAsync("C", 1, 1, "Code");

            Assert.Equal(2, total);
            Assert.Equal("C1", Assert.Single(page).Code);
            await Assert.ThrowsAsync<Exception>(() => service.LoadAsync("C", 1, 1, "code"));
        }
    }

    public class BusinessServiceTests
    {
        /// <summary>
        /// The plain service takes no user id provider and stamps nothing.
        /// </summary>
        private readonly BusinessService<Item> service = new BusinessService<Item>(new InMemoryRepository<Item>());

        [Fact]
        public async Task DeleteByIdRemovesTheRowAndUnknownIdIsNotFound()
        {
            await service.AddAsync(new Item { Id = "1" });

            // Deleting by id removes the row outright, so GetAsync then gives null.
            Assert.IsType<SuccessfulOperationResult<Item>>(await service.DeleteAsync("1"));
            Assert.Null(await service.GetAsync("1"));
            // A second delete of the same id, and an add of null, both come back as
            // NotFoundOperationResult.
            Assert.IsType<NotFoundOperationResult<Item>>(await service.DeleteAsync("1"));
            Assert.IsType<NotFoundOperationResult<Item>>(await service.AddAsync(null));
        }

        [Fact]
        public async Task StagedChangesApplyOnSaveChanges()
        {
            // Passing false stages the add in the in-memory repository, so nothing is listed until
            // SaveChangesAsync runs the staged actions.
            await service.AddAsync(new Item { Id = "1" }, false);
            await service.AddAsync(new Item { Id = "2" }, false);
            Assert.Empty(await service.ListAllAsync());

            // The in-memory SaveChangesAsync returns how many staged actions it ran, here the two
            // adds.
            Assert.Equal(2, await service.SaveChangesAsync());
            // The delete is staged too, so both rows stay listed until the next save, which runs
            // one action.
            await service.DeleteAsync("1", false);
            Assert.Equal(2, (await service.ListAllAsync()).Count);

            Assert.Equal(1, await service.SaveChangesAsync());
            Assert.Equal("2", Assert.Single(await service.ListAllAsync()).Id);
        }

        [Fact]
        public async Task QueriesBySpecificationAndLambda()
        {
            foreach (var code in new[] { "A", "B", "C" })
                await service.AddAsync(new Item { Id = code, Code = code });

            // The first specification gives the count: B and C, so 2. The second gives the page:
            // descending by Code, skip 0, take 1, so C.
            var (total, page) = await service.LoadAsync(new Specification<Item>(i => i.Code != "A"), new Specification<Item>(i => i.Code != "A").ApplyOrderByDescending("Code").ApplyPaging(0, 1));

            Assert.Equal(2, total);
            Assert.Equal("C", Assert.Single(page).Code);
            Assert.Equal(3, (await service.ListAsync()).Count);
            Assert.Equal(2, await service.CountAsync(i => i.Code != "B"));
            // With no lambda, FirstAsync gives the first row in insertion order, A.
            Assert.Equal("A", (await service.FirstAsync()).Code);
            Assert.Equal("B", (await service.FirstOrDefaultAsync(i => i.Code == "B")).Code);
            Assert.Null(await service.FirstOrDefaultAsync(i => i.Code == "Z"));
            // The in-memory FirstAsync uses Enumerable.First, which throws
            // InvalidOperationException when nothing matches.
            await Assert.ThrowsAsync<InvalidOperationException>(() => service.FirstAsync(i => i.Code == "Z"));
        }
    }
}
