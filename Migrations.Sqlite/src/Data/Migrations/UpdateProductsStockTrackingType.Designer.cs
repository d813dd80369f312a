using Microsoft.EntityFrameworkCore;

#nullable disable

namespace Migrations.Sqlite.Data.Migrations
{
    partial class UpdateProductsStockTrackingType
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "10.0.15");

            modelBuilder.Entity("price", b =>
                {
                    b.Property<string>("Id")
                        .HasColumnType("TEXT");

                    b.Property<int?>("StockTrackingType")
                        .HasColumnType("int")
                        .HasComment("stock tracking type(no,phenomenal,real time tracking)");

                    b.HasKey("Id");

                    b.ToTable("price");
                });

            modelBuilder.Entity("address", b =>
                {
                    b.Property<string>("Id")
                        .HasColumnType("TEXT");

                    b.Property<int?>("StockTrackingType")
                        .HasColumnType("int")
                        .HasComment("user stock tracking type(no, phenomenal, real time tracking)");

                    b.HasKey("Id");

                    b.ToTable("address");
                });

            modelBuilder.Entity("storehouse_items_reservation", b =>
                {
                    b.Property<string>("Id")
                        .HasColumnType("TEXT");

                    b.Property<int?>("StockTrackingType")
                        .HasColumnType("int")
                        .HasComment("stock tracking type(no,phenomenal,real time tracking)");

                    b.HasKey("Id");

                    b.ToTable("storehouse_items_reservation");
                });

            modelBuilder.Entity("storehouse_items", b =>
                {
                    b.Property<string>("Id")
                        .HasColumnType("TEXT");

                    b.Property<int?>("StockTrackingType")
                        .HasColumnType("int")
                        .HasComment("stock tracking type(no,phenomenal,real time tracking)");

                    b.HasKey("Id");

                    b.ToTable("storehouse_items");
                });

            modelBuilder.Entity("store", b =>
                {
                    b.Property<string>("Id")
                        .HasColumnType("TEXT");

                    b.Property<int?>("StockTrackingType")
                        .HasColumnType("int")
                        .HasComment("user stock tracking type(no, phenomenal, real time tracking)");

                    b.HasKey("Id");

                    b.ToTable("store");
                });

            modelBuilder.Entity("product", b =>
                {
                    b.Property<string>("Id")
                        .HasColumnType("TEXT");

                    b.Property<int?>("StockTrackingType")
                        .HasColumnType("int")
                        .HasComment("stock tracking type(no,phenomenal,real time tracking)");

                    b.HasKey("Id");

                    b.ToTable("product");
                });
#pragma warning restore 612, 618
        }
    }
}
