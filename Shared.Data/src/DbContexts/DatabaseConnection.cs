/*
 * Holds one IDbConnection; GetDatabaseConnection returns it with the connection already open.
 */
using System.Data;

namespace Shared.Data.DbContexts;

public record DatabaseConnection(IDbConnection Connection);
