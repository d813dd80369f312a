using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Shared.Data.DbContexts;
using Shared.Data.Entities;

namespace Backend.Tests;

public class SharedDataTests
{
    [Fact]
    public void Schema_is_created_with_seeded_rows()
    {
        using var connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        using var db = new AppDbContext(new DbContextOptionsBuilder<AppDbContext>().UseSqlite(connection).Options);
        db.Database.EnsureCreated();
        Assert.Equal("rawegg", db.ProductTypes.Single(p => p.Id == ProductType.RawEggId).Code);
    }
}
