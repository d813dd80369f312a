/*
 * Builds a throwaway in-memory SQLite database, registers AppDbContext and the AddSharedDB
 * services over one shared connection, and creates the schema once. In and Add each open a new
 * scope, so every call gets its own AppDbContext while all of them see the same data.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Shared.Data.DbContexts;
using Shared.DB;

namespace Backend.Tests;

/// <summary>
/// An in-memory SQLite AppDbContext schema with Shared.DB registered as a back end registers it.
/// </summary>
public sealed class TestDatabase : IDisposable
{
    /// <summary>
    /// An in-memory SQLite database lives only while its connection stays open, so this one is held
    /// for the object's lifetime.
    /// </summary>
    private readonly SqliteConnection _connection = new("Data Source=:memory:");
    private readonly ServiceProvider _provider;

    public TestDatabase()
    {
        _connection.Open();
        _provider = new ServiceCollection()
            .AddDbContext<AppDbContext>(options => options.UseSqlite(_connection))
            .AddSharedDB()
            .BuildServiceProvider();
        using var scope = _provider.CreateScope();
        scope.ServiceProvider.GetRequiredService<AppDbContext>().Database.EnsureCreated();
    }

    public async Task<T> In<T>(Func<IServiceProvider, Task<T>> work)
    {
        using var scope = _provider.CreateScope();
        return await work(scope.ServiceProvider);
    }

    public async Task Add(params object[] entities)
    {
        using var scope = _provider.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<AppDbContext>();
        db.AddRange(entities);
        await db.SaveChangesAsync();
    }

    public void Dispose()
    {
        // The provider goes first, so its contexts are disposed before their connection closes.
        _provider.Dispose();
        _connection.Dispose();
    }
}
