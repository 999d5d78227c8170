/*
 * Runs a console demo of the base-entity business service over the in-memory repository. Each
 * command-line code becomes an Item added through the service, and the first code is checked with
 * HasCodeAsync. That item is then soft-deleted, and the total with the first page of two items is
 * printed.
 */
using CalbeTia.Core.Entities;
using CalbeTia.Core.Services;
using CalbeTia.Core.Stubs;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalbeTia.Core.Example
{
    public class Item : BaseEntity
    {
    }

    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            // With no codes there is nothing to add or delete, so it prints the usage and exits
            // with 1.
            if (args.Length == 0)
            {
                Console.WriteLine("usage: dotnet run --project example -- CODE...");
                return 1;
            }
            var service = new BaseEntityBusinessService<Item>(new InMemoryRepository<Item>(), new FixedUserIdProvider("example-user"));
            var items = args.Select(code => new Item { Code = code }).ToList();
            foreach (var item in items)
                await service.AddAsync(item);
            Console.WriteLine($"HasCode({args[0]}): {await service.HasCodeAsync(args[0])}");

            await service.DeleteAsync(items[0]);
            Console.WriteLine($"Soft-deleted {items[0].Code}");

            // The service tests expect LoadAsync to leave out soft-deleted rows, so codes A B C
            // should give a total of 2.
            var (total, page) = await service.LoadAsync(null, 1, 2);
            Console.WriteLine($"Total: {total}; page 1: {string.Join(", ", page.Select(i => i.Code))}");
            return 0;
        }
    }
}
