/*
 * Backfills StockTrackingType with 0 wherever it is NULL, across six tables, using one raw SQL
 * UPDATE per table in Up. Down is empty, so rolling this migration back leaves the filled-in
 * values in place.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Shared.Data.DbContexts;

#nullable disable

namespace Migrations.Sqlite.Data.Migrations
{
    [DbContext(typeof(AppDbContext))]
    [Migration("20250506111005_UpdateProductsStockTrackingType")]
    /// <inheritdoc />
    public partial class UpdateProductsStockTrackingType : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The IS NULL filter leaves rows that already hold a value untouched, so running this
            // statement again changes nothing.
            migrationBuilder.Sql("UPDATE price SET StockTrackingType = 0 WHERE StockTrackingType IS NULL;");

            migrationBuilder.Sql("UPDATE address SET StockTrackingType = 0 WHERE StockTrackingType IS NULL;");

            migrationBuilder.Sql("UPDATE storehouse_items_reservation SET StockTrackingType = 0 WHERE StockTrackingType IS NULL;");

            migrationBuilder.Sql("UPDATE storehouse_items SET StockTrackingType = 0 WHERE StockTrackingType IS NULL;");

            migrationBuilder.Sql("UPDATE store SET StockTrackingType = 0 WHERE StockTrackingType IS NULL;");

            // Each statement covers a single table, so a table missing from this list keeps its
            // NULLs.
            migrationBuilder.Sql("UPDATE product SET StockTrackingType = 0 WHERE StockTrackingType IS NULL;");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
