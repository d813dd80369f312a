using Microsoft.Data.Sqlite;

namespace Shared.Data.DbContexts;

public static class DatabaseConnectionExtensions
{
    public static DatabaseConnection GetDatabaseConnection(this string provider, string connectionString)
    {
        if (provider != "Microsoft.EntityFrameworkCore.Sqlite")
        {
            throw new NotSupportedException(provider);
        }

        var connection = new SqliteConnection(connectionString);
        connection.Open();
        return new DatabaseConnection(connection);
    }
}
