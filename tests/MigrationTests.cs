/*
 * Runs the real EF Core migrations against a throwaway SQLite file and checks both the schema and
 * the data they leave. Each test migrates to a named target, inserts raw rows with Sql, then
 * migrates further or back and reads single values with scalar queries. The constructor points
 * DATABASE_CONNECTION_STRING at the file before AppDbContextFactory builds any context, and
 * Dispose clears pooled connections before deleting the file.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Migrations.Sqlite;

namespace Backend.Tests;

public sealed class MigrationTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for every test, so each test gets its own database file.
    /// </summary>
    private readonly string _file = Path.Combine(Path.GetTempPath(), $"migrations-{Guid.NewGuid():N}.db");

    public MigrationTests() => Environment.SetEnvironmentVariable("DATABASE_CONNECTION_STRING", $"Data Source={_file}");

    public void Dispose()
    {
        // Pooled SQLite connections can keep the file open, so the pools are cleared before
        // deleting it.
        SqliteConnection.ClearAllPools();
        File.Delete(_file);
    }

    /// <summary>
    /// A null target applies every pending migration. A named target moves up or down to exactly
    /// that migration.
    /// </summary>
    private static void Migrate(string? target = null)
    {
        using var db = new AppDbContextFactory().CreateDbContext([]);
        db.GetService<IMigrator>().Migrate(target);
    }

    private object? Sql(string sql)
    {
        // Pooling is off so this helper's connection lets go of the file when disposed.
        using var connection = new SqliteConnection($"Data Source={_file};Pooling=False");
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        // Returns the first column of the first row. SQLite integers come back as long, hence the
        // 0L and 1L in the asserts.
        return command.ExecuteScalar();
    }

    [Fact]
    public void New_database_gets_every_migration_in_order()
    {
        Migrate();
        using var db = new AppDbContextFactory().CreateDbContext([]);
        // The applied list must equal the full list, in the same order.
        Assert.Equal(db.Database.GetMigrations(), db.Database.GetAppliedMigrations());
        Assert.EndsWith("_InitialMigration", db.Database.GetAppliedMigrations().First());
    }

    [Fact]
    public void Rollback_undoes_shipping_address_and_non_nullable_stock_tracking_type()
    {
        Migrate();
        // A row with value 2 is inserted at the latest schema, to check that the rollback keeps
        // the value.
        Sql("INSERT INTO product (Id, StockTrackingType) VALUES ('p', 2)");
        // Rolling back to this migration must drop the shipping columns and the rich-text table
        // and make StockTrackingType nullable again.
        Migrate("UpdateProductsStockTrackingType");
        Assert.Equal(0L, Sql("SELECT count(*) FROM pragma_table_info('ecommerce_customers') WHERE name LIKE 'Shipping%'"));
        Assert.Equal(0L, Sql("SELECT count(*) FROM sqlite_master WHERE name = 'content_richTexts'"));
        // A notnull flag of 0 means the column accepts NULL again.
        Assert.Equal(0L, Sql("SELECT \"notnull\" FROM pragma_table_info('product') WHERE name = 'StockTrackingType'"));
        Assert.Equal(2L, Sql("SELECT StockTrackingType FROM product WHERE Id = 'p'"));
        // A NULL inserted while the column is nullable must become 0 once migrating forward makes
        // it required.
        Sql("INSERT INTO product (Id, StockTrackingType) VALUES ('n', NULL)");
        Migrate();
        Assert.Equal(0L, Sql("SELECT StockTrackingType FROM product WHERE Id = 'n'"));
    }

    [Fact]
    public void Each_document_gets_one_change_for_its_current_status()
    {
        // Stops just before the backfill, so Documents has rows for it to work on: d1 with no
        // change, d2 with one already.
        Migrate("RenameAlowEditToAllowEditInDocumentTypeDocumentStatusMapping");
        Sql("""
            INSERT INTO Documents VALUES ('d1', 1, '2025-01-01', 'u'), ('d2', 2, '2025-01-02', 'u');
            INSERT INTO DocumentStatusChanges VALUES ('c', 'd2', 2, NULL, '2025-01-02', 'u');
            """);
        Migrate("BackfillDocumentStatusChanges");
        // d1 gets exactly one change, carrying its current status 1.
        Assert.Equal(1L, Sql("SELECT count(*) FROM DocumentStatusChanges WHERE DocumentId = 'd1' AND Status = 1"));
        // d2 already had a change, so no second one is added.
        Assert.Equal(1L, Sql("SELECT count(*) FROM DocumentStatusChanges WHERE DocumentId = 'd2'"));
    }

    [Fact]
    public void Coops_move_to_the_virtual_egg_grader_location_of_their_farm()
    {
        // Stops after the backfill, so the coop move runs on the rows inserted next.
        Migrate("BackfillDocumentStatusChanges");
        // Farm f1 has egg_grader g1 and the egg_grader_truck v1, while farm f2 has only g2. Coops
        // k1 and k2 each start with an open link to their farm's grader.
        Sql("""
            INSERT INTO company_list VALUES ('c');
            INSERT INTO farm_list VALUES ('f1', 'c', 1, 'with truck'), ('f2', 'c', 1, 'without truck');
            INSERT INTO location_list VALUES ('g1', 0, 1, 'f1', 'c', 'egg_grader'), ('v1', 1, 1, 'f1', 'c', 'egg_grader_truck'),
                ('k1', 0, 1, 'f1', 'c', 'coop'), ('g2', 0, 1, 'f2', 'c', 'egg_grader'), ('k2', 0, 1, 'f2', 'c', 'coop');
            INSERT INTO location_farm VALUES ('a1', NULL, NULL, 'g1', 'k1', 1, 'c', 'f1'),
                ('a2', NULL, NULL, 'g2', 'k2', 1, 'c', 'f2');
            """);
        Migrate();
        // k1's old link to g1 is closed with an end date, and a new open, active link to v1 is
        // added.
        Assert.NotNull(Sql("SELECT end_date FROM location_farm WHERE id = 'a1'"));
        Assert.Equal(1L, Sql("SELECT count(*) FROM location_farm WHERE location_id = 'k1' AND farm_location_id = 'v1' AND end_date IS NULL AND is_active = 1"));
        // f2 has no virtual grader, so k2's link stays open and no second link is made.
        Assert.Equal(DBNull.Value, Sql("SELECT end_date FROM location_farm WHERE id = 'a2'"));
        Assert.Equal(1L, Sql("SELECT count(*) FROM location_farm WHERE location_id = 'k2'"));
    }

    [Fact]
    public void Schema_and_data_steps_leave_what_their_names_say()
    {
        // Stopping at this earlier migration lets rows go in before later steps add columns or
        // rewrite data.
        Migrate("HandlingUnitProductTable");
        Sql("""
            INSERT INTO product VALUES ('p', NULL);
            INSERT INTO store VALUES ('s', NULL);
            INSERT INTO EggGraders VALUES ('e');
            INSERT INTO Drivers VALUES ('d1', NULL), ('d2', ''), ('d3', 'KEEP');
            INSERT INTO DocumentTypeDocumentStatusMapping VALUES ('m', 1);
            INSERT INTO Screens VALUES ('s', 'Egg Transport Terminal');
            """);
        Migrate();
        // Each column read here ends as 0 on the rows that existed before.
        Assert.Equal(0L, Sql("SELECT StockTrackingType FROM product"));
        Assert.Equal(0L, Sql("SELECT StockTrackingType FROM store"));
        Assert.Equal(0L, Sql("SELECT HasQualityControl FROM product"));
        // Both counts are 0, which gives EggGraderModel an empty track map.
        Assert.Equal(0L, Sql("SELECT NumTracks + NumLanes FROM EggGraders"));
        Assert.Equal(0L, Sql("SELECT count(*) FROM HandlingUnitProduct"));
        // Null and empty codes become DRV plus a four-digit number in id order, while a code that
        // is already set is kept.
        Assert.Equal("DRV0001,DRV0002,KEEP", Sql("SELECT group_concat(Code) FROM (SELECT Code FROM Drivers ORDER BY Id)"));
        Assert.Equal(1L, Sql("SELECT AllowEdit FROM DocumentTypeDocumentStatusMapping"));
        // The name loses its trailing " Terminal".
        Assert.Equal("Egg Transport", Sql("SELECT Name FROM Screens"));
    }
}
