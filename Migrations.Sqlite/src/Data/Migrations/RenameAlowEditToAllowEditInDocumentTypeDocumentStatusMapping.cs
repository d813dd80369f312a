/*
 * An Entity Framework Core migration that renames one column of the
 * DocumentTypeDocumentStatusMapping table from AlowEdit to AllowEdit. Down applies the reverse
 * rename, so rolling back restores the earlier schema.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Shared.Data.DbContexts;

#nullable disable

#pragma warning disable CC0021 // Use nameof
#pragma warning disable MA0160 // Simplify lambda expression

namespace Migrations.Sqlite.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(AppDbContext))]
    [Migration("20250715090000_RenameAlowEditToAllowEditInDocumentTypeDocumentStatusMapping")]
    public partial class RenameAlowEditToAllowEditInDocumentTypeDocumentStatusMapping : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A rename keeps each row's stored value, whereas dropping the column and adding a new
            // one would lose it.
            migrationBuilder.RenameColumn(
                name: "AlowEdit",
                table: "DocumentTypeDocumentStatusMapping",
                newName: "AllowEdit");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This reverses Up exactly, renaming the same table's column back to AlowEdit so
            // earlier migrations find the name they expect.
            migrationBuilder.RenameColumn(
                name: "AllowEdit",
                table: "DocumentTypeDocumentStatusMapping",
                newName: "AlowEdit");
        }
    }
}
