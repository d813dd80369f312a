/*
 * Gives every driver whose code is null or empty a code built from its SQLite rowid; Down does
 * nothing, so rolling back keeps the generated codes.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Shared.Data.DbContexts;

#nullable disable

namespace Migrations.Sqlite.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(AppDbContext))]
    [Migration("20250701090000_BackfillCodeInDriver")]
    public partial class BackfillCodeInDriver : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // '%04d' zero-pads to at least four digits: rowid 7 becomes DRV0007, and rowid 12345
            // becomes DRV12345. Rows that already have a code are skipped.
            migrationBuilder.Sql(@"
                UPDATE Drivers
                SET Code = printf('DRV%04d', rowid)
                WHERE Code IS NULL OR Code = '';
            ");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
