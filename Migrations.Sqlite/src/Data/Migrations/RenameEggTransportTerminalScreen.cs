/*
 * Renames screen rows on SQLite by raw SQL, changing 'Egg Transport Terminal' to 'Egg Transport'
 * in Up and back in Down.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Shared.Data.DbContexts;

namespace Migrations.Sqlite.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(AppDbContext))]
    [Migration("20250506153752_RenameEggTransportTerminalScreen")]
    public partial class RenameEggTransportTerminalScreen : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Matches the exact old name, so other rows are untouched and a second run changes
            // nothing.
            migrationBuilder.Sql("UPDATE Screens SET Name = 'Egg Transport' WHERE Name = 'Egg Transport Terminal';");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Renames every row named 'Egg Transport', including any that already had that name
            // before Up ran.
            migrationBuilder.Sql("UPDATE Screens SET Name = 'Egg Transport Terminal' WHERE Name = 'Egg Transport';");
        }
    }
}
