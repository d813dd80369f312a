using Microsoft.EntityFrameworkCore;

#nullable disable

namespace Migrations.Sqlite.Data.Migrations
{
    partial class AddNumTracksAndNumLanesToEggGrader
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "10.0.15");

            modelBuilder.Entity("ecommerce_customers", b =>
                {
                    b.Property<string>("Id")
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("ecommerce_customers");
                });
#pragma warning restore 612, 618
        }
    }
}
