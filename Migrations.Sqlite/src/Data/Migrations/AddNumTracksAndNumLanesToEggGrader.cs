/*
 * Schema migration that adds two required integer columns, NumTracks and NumLanes, to the
 * EggGraders table in Up and removes them again in Down, so rolling back restores the earlier
 * table shape.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Migrations.Sqlite.Data.Migrations
{
    [DbContext(typeof(Shared.Data.DbContexts.AppDbContext))]
    [Migration("20250620145230_AddNumTracksAndNumLanesToEggGrader")]
    public partial class AddNumTracksAndNumLanesToEggGrader : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is non-nullable, the default of 0 is what rows already in the
            // table receive, letting the column be added to a populated table.
            migrationBuilder.AddColumn<int>(
                name: "NumTracks",
                table: "EggGraders",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "NumLanes",
                table: "EggGraders",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops both columns Up added, and any values stored in them are lost.
            migrationBuilder.DropColumn(
                name: "NumTracks",
                table: "EggGraders");

            migrationBuilder.DropColumn(
                name: "NumLanes",
                table: "EggGraders");
        }
    }
}
