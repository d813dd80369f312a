/*
 * Builds the AppDbContext that EF Core design-time tools use for SQLite migrations. The connection
 * comes from the DATABASE_CONNECTION_STRING variable, migrations are looked up in this assembly,
 * and the deferred-transaction interceptor is added.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Shared.Data.DbContexts;

namespace Migrations.Sqlite;

public class AppDbContextFactory : IDesignTimeDbContextFactory<AppDbContext>
{
    public AppDbContext CreateDbContext(string[] args)
    {
        var options = new DbContextOptionsBuilder<AppDbContext>()
            .UseSqlite(
                Environment.GetEnvironmentVariable("DATABASE_CONNECTION_STRING").GetDatabaseConnectionString(),
                sqlite => sqlite.MigrationsAssembly(typeof(AppDbContextFactory).Assembly.GetName().Name))
            .AddInterceptors(new DeferredTransactionInterceptor())
            .Options;
        return new AppDbContext(options);
    }
}
