using Microsoft.Data.Sqlite;

namespace Shared.Data.DbContexts;

public static class DatabaseConnectionExtensions
{
    public static DatabaseConnection GetDatabaseConnection(this string provider, string connectionString)
    {
        // Only the SQLite EF Core provider name is accepted. Any other name throws, with the name
        // as the message.
        if (provider != "Microsoft.EntityFrameworkCore.Sqlite")
        {
            throw new NotSupportedException(provider);
        }

        var connection = new SqliteConnection(connectionString.GetDatabaseConnectionString());
        // Opened here, so the caller gets a live connection and owns closing it.
        connection.Open();
        return new DatabaseConnection(connection);
    }

    /// <summary>
    /// The SQLite connection string with a shared cache, so that a data migration's own connection
    /// can write beside the one EF Core migrates on.
    /// </summary>
    public static string GetDatabaseConnectionString(this string? connectionString)
        => new SqliteConnectionStringBuilder(connectionString) { Cache = SqliteCacheMode.Shared }.ToString();
}
