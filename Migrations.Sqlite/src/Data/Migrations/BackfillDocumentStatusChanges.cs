/*
 * Records each document's current status as a status-change entry, unless its history already has
 * an entry with that status, taking the change date and user from the document's last update.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Shared.Data.DbContexts;

#nullable disable

namespace Migrations.Sqlite.Data.Migrations
{
    [DbContext(typeof(AppDbContext))]
    [Migration("20250801110900_BackfillDocumentStatusChanges")]
    public partial class BackfillDocumentStatusChanges : Migration
    {

        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each Id is 16 random bytes from randomblob, turned into 32 lowercase hex characters.
            // The NOT EXISTS test matches on both document and status, so running the statement
            // again adds no further rows.
            migrationBuilder.Sql(@"
                INSERT INTO DocumentStatusChanges (Id, DocumentId, Status, Notes, ChangedDate, ChangedByUserId)
                SELECT 
                    lower(hex(randomblob(16))) as Id,
                    d.Id as DocumentId,
                    d.Status,
                    'Initial status backfilled during migration' as Notes,
                    d.LastUpdatedDate as ChangedDate,
                    d.LastUpdatedByUserId as ChangedByUserId
                FROM Documents d
                WHERE NOT EXISTS (
                    SELECT 1 FROM DocumentStatusChanges dsc 
                    WHERE dsc.DocumentId = d.Id AND dsc.Status = d.Status
                );
            ");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            
        }
    }
}
