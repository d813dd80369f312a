/*
 * Adds an EF Core schema step for the SQLite database behind AppDbContext. Applying it creates a
 * HandlingUnitProduct table that pairs a handling unit id with a product id and a quantity, and
 * rolling it back removes that table.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Shared.Data.DbContexts;

#nullable disable

namespace Migrations.Sqlite.Data.Migrations
{
    [DbContext(typeof(AppDbContext))]
    [Migration("20250429140500_HandlingUnitProductTable")]
    public partial class HandlingUnitProductTable : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every column is TEXT, including the decimal Quantity, because SQLite has no native
            // decimal storage type.
            migrationBuilder.CreateTable(
                name: "HandlingUnitProduct",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false),
                    HandlingUnitId = table.Column<string>(type: "TEXT", nullable: false),
                    ProductId = table.Column<string>(type: "TEXT", nullable: false),
                    Quantity = table.Column<decimal>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    // Id is the only key, so the same HandlingUnitId and ProductId pair may occur
                    // in several rows.
                    table.PrimaryKey("PK_HandlingUnitProduct", x => x.Id);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back drops the whole table, so any rows stored in it are lost.
            migrationBuilder.DropTable(
                name: "HandlingUnitProduct");
        }
    }
}
