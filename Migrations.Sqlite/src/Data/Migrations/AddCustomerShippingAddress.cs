/*
 * Schema migration for the SQLite store of AppDbContext. Up adds nine optional shipping fields to
 * the ecommerce_customers table, then creates the content_richTexts table with its primary key and
 * three indexes. Down undoes both changes. Entity Framework Core runs Up when the database is
 * moved forward past this migration and Down when it is moved back. The table must exist before
 * its indexes can be built, so the CreateIndex calls come after CreateTable.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Shared.Data.DbContexts;

#nullable disable

namespace Migrations.Sqlite.Data.Migrations
{
    [DbContext(typeof(AppDbContext))]
    [Migration("20250624152228_AddCustomerShippingAddress")]
    public partial class AddCustomerShippingAddress : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every shipping column is nullable, so rows already in ecommerce_customers need no
            // default value. They read back NULL for each new field until a value is written.
            migrationBuilder.AddColumn<string>(
                name: "ShippingAddressLine1",
                table: "ecommerce_customers",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ShippingAddressLine2",
                table: "ecommerce_customers",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ShippingCity",
                table: "ecommerce_customers",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ShippingCountry",
                table: "ecommerce_customers",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ShippingEmail",
                table: "ecommerce_customers",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ShippingName",
                table: "ecommerce_customers",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ShippingPhone",
                table: "ecommerce_customers",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ShippingPostalCode",
                table: "ecommerce_customers",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "ShippingStateOrProvince",
                table: "ecommerce_customers",
                type: "TEXT",
                nullable: true);

            // DateTime values are stored as TEXT and the bool IsDeleted as INTEGER, the usual
            // mappings of the SQLite provider. The maxLength settings describe the model only;
            // each column type stays plain TEXT, which SQLite does not limit by length.
            migrationBuilder.CreateTable(
                name: "content_richTexts",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", maxLength: 24, nullable: false),
                    CreatedAt = table.Column<DateTime>(type: "TEXT", nullable: false),
                    SystemLocale = table.Column<string>(type: "TEXT", maxLength: 10, nullable: false),
                    DisplayLocale = table.Column<string>(type: "TEXT", maxLength: 10, nullable: false),
                    CreatedBy = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", maxLength: 5, nullable: false),
                    DeletedAt = table.Column<DateTime>(type: "TEXT", nullable: true),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    Title = table.Column<string>(type: "TEXT", maxLength: 100, nullable: false),
                    Slug = table.Column<string>(type: "TEXT", nullable: false),
                    Category = table.Column<string>(type: "TEXT", maxLength: 50, nullable: false),
                    Tags = table.Column<string>(type: "TEXT", nullable: true),
                    PublishedAt = table.Column<DateTime>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Id is the primary key, so each row needs a distinct, non-null Id.
                    table.PrimaryKey("PK_content_richTexts", x => x.Id);
                });

            // The composite index below leads with Slug, so queries that filter by DisplayLocale
            // alone are served by this separate index instead.
            migrationBuilder.CreateIndex(
                name: "IX_content_richTexts_DisplayLocale",
                table: "content_richTexts",
                column: "DisplayLocale");

            // Uniqueness holds for the pair, not for the slug alone. A slug "about" may exist once
            // with DisplayLocale "en" and once with "fr", but a second "about" row with "en" is
            // rejected by the database. Soft-deleted rows still count, since IsDeleted is not part
            // of the index.
            migrationBuilder.CreateIndex(
                name: "IX_content_richTexts_Slug_DisplayLocale",
                table: "content_richTexts",
                columns: new[] { "Slug", "DisplayLocale" },
                unique: true);

            // Separate index for filtering by SystemLocale, which the composite index does not
            // cover either.
            migrationBuilder.CreateIndex(
                name: "IX_content_richTexts_SystemLocale",
                table: "content_richTexts",
                column: "SystemLocale");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping these columns discards any shipping data stored in them, so rolling back
            // loses that data.
            migrationBuilder.DropColumn(
                name: "ShippingAddressLine1",
                table: "ecommerce_customers");

            migrationBuilder.DropColumn(
                name: "ShippingAddressLine2",
                table: "ecommerce_customers");

            migrationBuilder.DropColumn(
                name: "ShippingCity",
                table: "ecommerce_customers");

            migrationBuilder.DropColumn(
                name: "ShippingCountry",
                table: "ecommerce_customers");

            migrationBuilder.DropColumn(
                name: "ShippingEmail",
                table: "ecommerce_customers");

            migrationBuilder.DropColumn(
                name: "ShippingName",
                table: "ecommerce_customers");

            migrationBuilder.DropColumn(
                name: "ShippingPhone",
                table: "ecommerce_customers");

            migrationBuilder.DropColumn(
                name: "ShippingPostalCode",
                table: "ecommerce_customers");

            migrationBuilder.DropColumn(
                name: "ShippingStateOrProvince",
                table: "ecommerce_customers");

            // Dropping the table also removes its three indexes, so Down needs no DropIndex calls;
            // every rich-text row is lost as well.
            migrationBuilder.DropTable(
                name: "content_richTexts");
        }
    }
}
