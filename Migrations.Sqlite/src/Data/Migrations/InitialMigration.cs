/*
 * Creates the first SQLite schema for AppDbContext. Up builds seventeen tables, each keyed by a
 * single TEXT primary key, and then adds two views over location_list and location_farm using raw
 * SQL, so both tables must exist before the views are created. Down undoes this work: it drops
 * both views before any table, then drops the tables in the reverse of their creation order. No
 * foreign keys are declared, so columns such as company_id, farm_id and DocumentId are plain TEXT
 * values that the database does not check against other tables.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Shared.Data.DbContexts;

#nullable disable

namespace Migrations.Sqlite.Data.Migrations
{
    [DbContext(typeof(AppDbContext))]
    [Migration("20250101000000_InitialMigration")]
    public partial class InitialMigration : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // StockTrackingType is declared with store type "int" rather than "INTEGER". Under
            // SQLite type affinity rules, any declared type containing "INT" gets integer
            // affinity, so it stores the same way as the INTEGER columns in the other tables. Null
            // means no tracking type is set.
            migrationBuilder.CreateTable(
                name: "price",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false),
                    StockTrackingType = table.Column<int>(type: "int", nullable: true, comment: "stock tracking type(no,phenomenal,real time tracking)")
                },
                constraints: table =>
                {
                    // The key lambda selects Id from the anonymous column object built above, so
                    // renaming that column means changing this lambda as well.
                    table.PrimaryKey("PK_price", x => x.Id);
                });

            // Has the same two columns as price; only the text of the column comment differs.
            migrationBuilder.CreateTable(
                name: "address",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false),
                    StockTrackingType = table.Column<int>(type: "int", nullable: true, comment: "user stock tracking type(no, phenomenal, real time tracking)")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_address", x => x.Id);
                });

            // Has the same shape as price: a TEXT key and a nullable integer-affinity
            // StockTrackingType.
            migrationBuilder.CreateTable(
                name: "storehouse_items_reservation",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false),
                    StockTrackingType = table.Column<int>(type: "int", nullable: true, comment: "stock tracking type(no,phenomenal,real time tracking)")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_storehouse_items_reservation", x => x.Id);
                });

            // Has the same shape as storehouse_items_reservation, with no column linking the two
            // tables.
            migrationBuilder.CreateTable(
                name: "storehouse_items",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false),
                    StockTrackingType = table.Column<int>(type: "int", nullable: true, comment: "stock tracking type(no,phenomenal,real time tracking)")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_storehouse_items", x => x.Id);
                });

            // Its StockTrackingType comment matches the one on address rather than the one on
            // price.
            migrationBuilder.CreateTable(
                name: "store",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false),
                    StockTrackingType = table.Column<int>(type: "int", nullable: true, comment: "user stock tracking type(no, phenomenal, real time tracking)")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_store", x => x.Id);
                });

            // Has the same shape as price.
            migrationBuilder.CreateTable(
                name: "product",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false),
                    StockTrackingType = table.Column<int>(type: "int", nullable: true, comment: "stock tracking type(no,phenomenal,real time tracking)")
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_product", x => x.Id);
                });

            // Holds only the Id key; no other columns are created for this table.
            migrationBuilder.CreateTable(
                name: "EggGraders",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_EggGraders", x => x.Id);
                });

            // Like EggGraders, this table has just its TEXT key.
            migrationBuilder.CreateTable(
                name: "ecommerce_customers",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_ecommerce_customers", x => x.Id);
                });

            // Status is a required integer, and LastUpdatedDate is a DateTime kept in a TEXT
            // column, as the SQLite provider stores dates as text. Both are non-nullable, so every
            // insert must supply them; LastUpdatedByUserId may be null.
            migrationBuilder.CreateTable(
                name: "Documents",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false),
                    Status = table.Column<int>(type: "INTEGER", nullable: false),
                    LastUpdatedDate = table.Column<DateTime>(type: "TEXT", nullable: false),
                    LastUpdatedByUserId = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Documents", x => x.Id);
                });

            // DocumentId is required, but no foreign key ties it to Documents. Deleting a
            // Documents row therefore leaves its status-change rows in place, and nothing stops a
            // row from naming an Id that Documents lacks.
            migrationBuilder.CreateTable(
                name: "DocumentStatusChanges",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false),
                    DocumentId = table.Column<string>(type: "TEXT", nullable: false),
                    Status = table.Column<int>(type: "INTEGER", nullable: false),
                    Notes = table.Column<string>(type: "TEXT", nullable: true),
                    ChangedDate = table.Column<DateTime>(type: "TEXT", nullable: false),
                    ChangedByUserId = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DocumentStatusChanges", x => x.Id);
                });

            // This table and the location tables use lowercase snake_case column names, so their
            // key lambdas refer to x.id rather than x.Id.
            migrationBuilder.CreateTable(
                name: "company_list",
                columns: table => new
                {
                    id = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_company_list", x => x.id);
                });

            // is_active is a bool stored in an INTEGER column as 0 or 1. company_id is required,
            // while farm_name may be null.
            migrationBuilder.CreateTable(
                name: "farm_list",
                columns: table => new
                {
                    id = table.Column<string>(type: "TEXT", nullable: false),
                    company_id = table.Column<string>(type: "TEXT", nullable: false),
                    is_active = table.Column<bool>(type: "INTEGER", nullable: false),
                    farm_name = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_farm_list", x => x.id);
                });

            // location_type_code is nullable and is the input the location_list_vw view
            // classifies. farm_id may be null, unlike company_id.
            migrationBuilder.CreateTable(
                name: "location_list",
                columns: table => new
                {
                    id = table.Column<string>(type: "TEXT", nullable: false),
                    is_virtual = table.Column<bool>(type: "INTEGER", nullable: false),
                    is_active = table.Column<bool>(type: "INTEGER", nullable: false),
                    farm_id = table.Column<string>(type: "TEXT", nullable: true),
                    company_id = table.Column<string>(type: "TEXT", nullable: false),
                    location_type_code = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_location_list", x => x.id);
                });

            // start_date and end_date are nullable TEXT dates, so an open-ended period has a null
            // end_date. All eight columns are listed by name in the location_farm_assoc_list view
            // below.
            migrationBuilder.CreateTable(
                name: "location_farm",
                columns: table => new
                {
                    id = table.Column<string>(type: "TEXT", nullable: false),
                    start_date = table.Column<DateTime>(type: "TEXT", nullable: true),
                    end_date = table.Column<DateTime>(type: "TEXT", nullable: true),
                    farm_location_id = table.Column<string>(type: "TEXT", nullable: false),
                    location_id = table.Column<string>(type: "TEXT", nullable: false),
                    is_active = table.Column<bool>(type: "INTEGER", nullable: false),
                    company_id = table.Column<string>(type: "TEXT", nullable: false),
                    farm_id = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_location_farm", x => x.id);
                });

            // Code is optional; only Id is required.
            migrationBuilder.CreateTable(
                name: "Drivers",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false),
                    Code = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Drivers", x => x.Id);
                });

            // The bool column is named AlowEdit exactly as written, so the mapped model property
            // must use that same spelling.
            migrationBuilder.CreateTable(
                name: "DocumentTypeDocumentStatusMapping",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false),
                    AlowEdit = table.Column<bool>(type: "INTEGER", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_DocumentTypeDocumentStatusMapping", x => x.Id);
                });

            // Name is required here, unlike most optional text columns in this migration.
            migrationBuilder.CreateTable(
                name: "Screens",
                columns: table => new
                {
                    Id = table.Column<string>(type: "TEXT", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Screens", x => x.Id);
                });

            // The view adds two computed columns to every location_list column. For example, code
            // 'egg_grader_truck' gives location_type 'dispatching' and description 'egg grader
            // truck'. Code 'field_house' gives 'production' and 'field house'. A null code makes
            // the IN test null, so CASE falls to ELSE ('production'), and replace returns null for
            // the description.
            migrationBuilder.Sql(@"
                CREATE VIEW location_list_vw AS
                SELECT l.*,
                    CASE WHEN l.location_type_code IN ('egg_grader', 'egg_grader_truck') THEN 'dispatching' ELSE 'production' END AS location_type,
                    replace(l.location_type_code, '_', ' ') AS location_type_desc
                FROM location_list l;
            ");

            // The columns are named explicitly rather than selected with *, so a column added
            // later to location_farm will not appear here unless the view is recreated.
            migrationBuilder.Sql(@"
                CREATE VIEW location_farm_assoc_list AS
                SELECT id, start_date, end_date, farm_location_id, location_id, is_active, company_id, farm_id
                FROM location_farm;
            ");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The views are dropped before any table so that no view is left referring to
            // location_farm or location_list after they are gone.
            migrationBuilder.Sql("DROP VIEW location_farm_assoc_list;");

            // This view reads location_list, which is dropped further down.
            migrationBuilder.Sql("DROP VIEW location_list_vw;");

            // From here the tables are dropped in the reverse of the order Up created them. With
            // no foreign keys, constraints do not require this order, but it keeps Down a mirror
            // of Up.
            migrationBuilder.DropTable(
                name: "Screens");

            migrationBuilder.DropTable(
                name: "DocumentTypeDocumentStatusMapping");

            migrationBuilder.DropTable(
                name: "Drivers");

            // location_farm goes before location_list, mirroring how Up created them one after the
            // other.
            migrationBuilder.DropTable(
                name: "location_farm");

            migrationBuilder.DropTable(
                name: "location_list");

            migrationBuilder.DropTable(
                name: "farm_list");

            migrationBuilder.DropTable(
                name: "company_list");

            // DocumentStatusChanges is dropped just before Documents, matching the reverse of
            // their creation order.
            migrationBuilder.DropTable(
                name: "DocumentStatusChanges");

            migrationBuilder.DropTable(
                name: "Documents");

            migrationBuilder.DropTable(
                name: "ecommerce_customers");

            migrationBuilder.DropTable(
                name: "EggGraders");

            migrationBuilder.DropTable(
                name: "product");

            migrationBuilder.DropTable(
                name: "store");

            migrationBuilder.DropTable(
                name: "storehouse_items");

            migrationBuilder.DropTable(
                name: "storehouse_items_reservation");

            migrationBuilder.DropTable(
                name: "address");

            // price was the first table Up created, so it is the last one dropped.
            migrationBuilder.DropTable(
                name: "price");
        }
    }
}
