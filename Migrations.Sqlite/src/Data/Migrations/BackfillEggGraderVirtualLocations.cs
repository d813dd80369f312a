/*
 * Backfills virtual egg grader locations in a SQLite database through raw SqlKata queries rather
 * than the EF model. For each company, active farm and active non-virtual egg grader dispatching
 * location, it looks up the farm's active virtual egg_grader_truck location. Each coop whose
 * association to that grader has no start or end date has its other open, active associations
 * end-dated, then gains a new association to the virtual location. Down is empty, so rolling back
 * leaves these rows as they are.
 */
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Shared.Data.DbContexts;
using SqlKata;
using SqlKata.Execution;
using Shared.Data.Entities;

#nullable disable

namespace Migrations.Sqlite.Data.Migrations
{
    [DbContext(typeof(AppDbContext))]
    [Migration("20251006154118_BackfillEggGraderVirtualLocations")]
    public partial class BackfillEggGraderVirtualLocations : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The query factory is built only when the active provider is SQLite, using the
            // connection string from the DATABASE_CONNECTION_STRING environment variable; any
            // other provider throws NotSupportedException and the migration fails.
            var db = new QueryFactory(
                migrationBuilder.ActiveProvider == "Microsoft.EntityFrameworkCore.Sqlite"
                    ? migrationBuilder.ActiveProvider.GetDatabaseConnection(Environment.GetEnvironmentVariable("DATABASE_CONNECTION_STRING")).Connection
                    : throw new NotSupportedException(),
                new SqlKata.Compilers.SqliteCompiler()
            );

            // Every company is read, with no filter on whether it is active.
            var companies = db.Query("company_list").Get();

            foreach (var company in companies)
            {
                //get all active farms
                var farms = db.Query("farm_list").Where(new 
                { 
                    company_id = company.id,
                    is_active = 1
                }).Get().ToList();

                // Only farms with is_active = 1 reach this loop, so inactive farms keep their
                // associations.
                foreach (var farm in farms)
                {
                    ///Get all active locations
                    var locations = db.Query("location_list_vw").Where(new
                    {
                        is_virtual = 0,
                        is_active = 1,
                        farm_id = farm.id,
                        company_id = company.id,
                        location_type_code = "egg_grader",
                        location_type = "dispatching",
                        location_type_desc = "egg grader"
                    }).Get().ToList();

                    // The view filter requires all three type fields to match together: code
                    // egg_grader, type dispatching and description egg grader.
                    foreach (var location in locations)
                    {
                        //get the virtual location
                        var virtualLocation = db.Query("location_list").Where(new
                        {
                            is_virtual = 1,
                            is_active = 1,
                            farm_id = farm.id,
                            company_id = company.id,
                            location_type_code = "egg_grader_truck"
                        }).Get().FirstOrDefault();

                        // If the farm has no active virtual truck location, the grader is logged
                        // and skipped, and its coops keep their current associations; when several
                        // match, FirstOrDefault takes whichever row comes first.
                        if (virtualLocation is null)
                        {
                            Console.WriteLine($"{farm.farm_name} has no virtual egg grader location");
                            continue;
                        }

                        // Only grader associations with both dates null are treated as coops to
                        // move.
                        var coops = db.Query("location_farm_assoc_list").Where(new
                        {
                            end_date = (DateTime?)null,
                            start_date = (DateTime?)null,
                            farm_location_id = location.id,
                            company_id = company.id,
                            farm_id = farm.id,
                        }).Get().ToList();

                        foreach (var coop in coops)
                        {
                            // All associations of the coop in this company and farm are read,
                            // including the grader link found above.
                            var associations = db.Query("location_farm_assoc_list").Where(new
                            {
                                location_id = coop.location_id,
                                company_id = company.id,
                                farm_id = farm.id
                            }).Get().ToList();

                            foreach (var association in associations)
                            {
                                // Links already pointing at the virtual location, already ended or
                                // inactive are left alone. For example, an open active grader link
                                // is ended, while an open virtual link is kept.
                                if (association.farm_location_id == virtualLocation.id) continue;
                                if (association.end_date is not null) continue;
                                if (association.is_active == 0) continue;

                                // The update targets the location_farm table by id, while the rows
                                // were read from location_farm_assoc_list; the end date uses local
                                // time.
                                db.Query("location_farm").Where(new
                                {
                                    id = association.id
                                }).Update(new
                                {
                                    end_date = DateTime.Now
                                });
                            }

                            // Add a new association for the virtual location
                            db.Query("location_farm").Insert(new
                            {
                                id = Guid.NewGuid(),
                                start_date = DateTime.Now,
                                farm_location_id = virtualLocation.id,
                                location_id = coop.location_id,
                                is_active = 1,
                                company_id = company.id,
                                farm_id = farm.id
                            });
                        }
                    }
                }
            }
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
