/*
 * Makes the StockTrackingType integer column required on six tables: price, address,
 * storehouse_items_reservation, storehouse_items, store and product. Up changes each column from
 * nullable to NOT NULL with a database default of 0, and Down makes each one nullable again
 * without a default. Each AlterColumn call passes the column's current shape in the old* arguments
 * so the provider can compare old and new. The column comment is the same before and after, so
 * nullability and the default are the only changes.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Shared.Data.DbContexts;

#nullable disable

namespace Migrations.Sqlite.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(AppDbContext))]
    [Migration("20250506111506_MakeStockTrackingTypeNonNullableInInProduct")]
    public partial class MakeStockTrackingTypeNonNullableInInProduct : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of 0 is what the column gets when an insert gives no value, so code that
            // leaves the field unset still passes the new NOT NULL rule. oldNullable: true records
            // the nullable state this call moves away from.
            migrationBuilder.AlterColumn<int>(
                name: "StockTrackingType",
                table: "price",
                type: "int",
                nullable: false,
                defaultValue: 0,
                comment: "stock tracking type(no,phenomenal,real time tracking)",
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true,
                oldComment: "stock tracking type(no,phenomenal,real time tracking)");

            // The address column uses a different comment text from price, with "user" and spaces
            // after the commas. That text is repeated unchanged in oldComment so the comment is
            // not rewritten here.
            migrationBuilder.AlterColumn<int>(
                name: "StockTrackingType",
                table: "address",
                type: "int",
                nullable: false,
                defaultValue: 0,
                comment: "user stock tracking type(no, phenomenal, real time tracking)",
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true,
                oldComment: "user stock tracking type(no, phenomenal, real time tracking)");

            // This is the same change as for price: the column becomes required with default 0.
            // For example, a reservation row inserted without StockTrackingType is stored with 0.
            migrationBuilder.AlterColumn<int>(
                name: "StockTrackingType",
                table: "storehouse_items_reservation",
                type: "int",
                nullable: false,
                defaultValue: 0,
                comment: "stock tracking type(no,phenomenal,real time tracking)",
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true,
                oldComment: "stock tracking type(no,phenomenal,real time tracking)");

            // This applies the same required-with-default-0 change to the storehouse_items table.
            // The comment text matches the storehouse_items_reservation table.
            migrationBuilder.AlterColumn<int>(
                name: "StockTrackingType",
                table: "storehouse_items",
                type: "int",
                nullable: false,
                defaultValue: 0,
                comment: "stock tracking type(no,phenomenal,real time tracking)",
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true,
                oldComment: "stock tracking type(no,phenomenal,real time tracking)");

            // The store column shares the "user stock tracking type" comment text with address.
            // That text is repeated as oldComment so only nullability and the default change.
            migrationBuilder.AlterColumn<int>(
                name: "StockTrackingType",
                table: "store",
                type: "int",
                nullable: false,
                defaultValue: 0,
                comment: "user stock tracking type(no, phenomenal, real time tracking)",
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true,
                oldComment: "user stock tracking type(no, phenomenal, real time tracking)");

            // The product table is the last of the six altered in Up. It gets the same NOT NULL
            // and default 0 settings as the others.
            migrationBuilder.AlterColumn<int>(
                name: "StockTrackingType",
                table: "product",
                type: "int",
                nullable: false,
                defaultValue: 0,
                comment: "stock tracking type(no,phenomenal,real time tracking)",
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true,
                oldComment: "stock tracking type(no,phenomenal,real time tracking)");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down leaves out defaultValue, which drops the default of 0 added by Up. It also
            // leaves out oldNullable, and that argument's false default describes the NOT NULL
            // state Up created.
            migrationBuilder.AlterColumn<int>(
                name: "StockTrackingType",
                table: "price",
                type: "int",
                nullable: true,
                comment: "stock tracking type(no,phenomenal,real time tracking)",
                oldClrType: typeof(int),
                oldType: "int",
                oldComment: "stock tracking type(no,phenomenal,real time tracking)");

            // The address column goes back to nullable with no default. Its "user" comment text
            // stays the same in both the new and old arguments.
            migrationBuilder.AlterColumn<int>(
                name: "StockTrackingType",
                table: "address",
                type: "int",
                nullable: true,
                comment: "user stock tracking type(no, phenomenal, real time tracking)",
                oldClrType: typeof(int),
                oldType: "int",
                oldComment: "user stock tracking type(no, phenomenal, real time tracking)");

            // This makes the storehouse_items_reservation column nullable again. Inserts that give
            // no value then store NULL instead of 0.
            migrationBuilder.AlterColumn<int>(
                name: "StockTrackingType",
                table: "storehouse_items_reservation",
                type: "int",
                nullable: true,
                comment: "stock tracking type(no,phenomenal,real time tracking)",
                oldClrType: typeof(int),
                oldType: "int",
                oldComment: "stock tracking type(no,phenomenal,real time tracking)");

            // The storehouse_items column goes back to nullable with no default, reversing its Up
            // step.
            migrationBuilder.AlterColumn<int>(
                name: "StockTrackingType",
                table: "storehouse_items",
                type: "int",
                nullable: true,
                comment: "stock tracking type(no,phenomenal,real time tracking)",
                oldClrType: typeof(int),
                oldType: "int",
                oldComment: "stock tracking type(no,phenomenal,real time tracking)");

            // This reverses the store change. The column becomes nullable again and its comment
            // text is kept as it is.
            migrationBuilder.AlterColumn<int>(
                name: "StockTrackingType",
                table: "store",
                type: "int",
                nullable: true,
                comment: "user stock tracking type(no, phenomenal, real time tracking)",
                oldClrType: typeof(int),
                oldType: "int",
                oldComment: "user stock tracking type(no, phenomenal, real time tracking)");

            // The product table is reverted last, matching its place at the end of Up. After this
            // call, none of the six columns is required.
            migrationBuilder.AlterColumn<int>(
                name: "StockTrackingType",
                table: "product",
                type: "int",
                nullable: true,
                comment: "stock tracking type(no,phenomenal,real time tracking)",
                oldClrType: typeof(int),
                oldType: "int",
                oldComment: "stock tracking type(no,phenomenal,real time tracking)");
        }
    }
}
