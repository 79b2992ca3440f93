/*
 * Maps the scouting domain entities to a MySQL database through Entity Framework Core, with one
 * set per entity for querying and saving. Every TimeOnly property is converted by
 * TimeOnlyConverter2 as a model-wide convention. When the caller supplies no provider options,
 * OnConfiguring falls back to a built-in MySQL connection. OnModelCreating declares each entity's
 * Id key and the links between appointments, players, reports, scouts and locations.
 */
using System;
using EvreTix.Core.Entities;
using Microsoft.EntityFrameworkCore;
using MySql.EntityFrameworkCore;
using MySql.EntityFrameworkCore.Extensions;

namespace infrastructure.Data;

public class ScoutDBContext : DbContext
{
    /// <summary>
    /// With no options supplied, the builder is left unconfigured, so OnConfiguring's fallback
    /// connection is the one used.
    /// </summary>
    public ScoutDBContext()
    {
    }

    /// <summary>
    /// When these options already name a provider, OnConfiguring skips its fallback and uses them.
    /// </summary>
    public ScoutDBContext(DbContextOptions<ScoutDBContext> options)
        : base(options)
    {
    }

    public virtual DbSet<Player> Player { get; set; }

    public virtual DbSet<Person> Person { get; set; }
    public virtual DbSet<ScoutEntity> Scout { get; set; }
    public virtual DbSet<Appointment> Appointment { get; set; }
    public virtual DbSet<Report> Report { get; set; }
    public virtual DbSet<LocationScout> LocationScout { get; set; }
    public virtual DbSet<Device> Device { get; set; }
    public virtual DbSet<EvreTix.Core.Entities.Admin> Admin { get; set; }
    public virtual DbSet<EvreTix.Core.Entities.ClubConnections> ClubConnections { get; set; }
    public virtual DbSet<EvreTix.Core.Entities.Config> Config { get; set; }
    public virtual DbSet<EvreTix.Core.Entities.Payment> Payment { get; set; }
    public virtual DbSet<EvreTix.Core.Entities.AppointmentTemp> AppointmentTemp { get; set; }
    public virtual DbSet<EvreTix.Core.Entities.ScoutTransaction> ScoutTransaction { get; set; }
    public virtual DbSet<EvreTix.Core.Entities.BillingInformation> BillingInformation { get; set; }

    protected override void ConfigureConventions(ModelConfigurationBuilder builder)
    {
        base.ConfigureConventions(builder);

        // Applies to every TimeOnly property in the model, so new entities with TimeOnly fields
        // get the same storage format without per-property setup.
        builder.Properties<TimeOnly>()
        .HaveConversion<TimeOnlyConverter2>();
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // The check lets injected options take precedence; without it, the fallback connection
        // would be applied on top of options that are already configured.
        if (!optionsBuilder.IsConfigured)
        {
            optionsBuilder.UseMySQL("Server=203.0.113.10;Port=3306;Database=EvreTix;User Id=db_user;Password=YOUR_DB_PASSWORD;");
        }
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        
        modelBuilder.Entity<Person>(entity =>
        {
            entity.HasKey(e => e.Id);
            
        });
       
        modelBuilder.Entity<ScoutEntity>(entity =>
        {
            entity.HasKey(e => e.Id);
        });
        
        // Specifying primary key for the entity
        modelBuilder.Entity<Player>(entity =>
        {
            entity.HasKey(e => e.Id);
            
        });
        modelBuilder.Entity<Appointment>(entity =>
        {
            entity.HasKey(e => e.Id);
            entity.Property(e => e.StartTime).HasConversion<TimeOnlyConverter2>();
            entity.Property(e => e.EndTime).HasConversion<TimeOnlyConverter2>();
            // With ClientSetNull, deleting a LocationScout nulls LocationScoutId only on
            // Appointments the context is tracking; the database constraint itself does not
            // cascade.
            entity.HasOne(d => d.LocationScout)
                .WithMany(p => p.Appointments)
                .HasForeignKey(d => d.LocationScoutId)
                .OnDelete(DeleteBehavior.ClientSetNull);
                
            // One Player owns many Appointments, joined through PlayerId.
            entity.HasOne(e => e.Player)
            .WithMany(e => e.Appointment)
            .HasForeignKey(e => e.PlayerId);

        });

        modelBuilder.Entity<Report>(entity =>
        {
            entity.HasKey(e => e.Id);
            // In a one-to-one link EF cannot tell which side is dependent, so
            // HasForeignKey<Report> marks Report as the side holding the key AppoinmentId.
            entity.HasOne(e => e.Appointment)
            .WithOne(e => e.Report)
            .HasForeignKey<Report>(e => e.AppoinmentId);

        });
        modelBuilder.Entity<LocationScout>(entity =>
        {
            entity.HasKey(e => e.Id);
            // Same ClientSetNull rule as for appointments: deleting a Scout nulls ScoutId only on
            // LocationScouts loaded in the context.
            entity.HasOne(d => d.Scout)
                .WithMany(p => p.LocationScouts)
                .HasForeignKey(d => d.ScoutId)
                .OnDelete(DeleteBehavior.ClientSetNull);
        });
        // From here to the end, each entity only has its Id key declared, with no relationships
        // set up in this method.
        modelBuilder.Entity<Device>(entity =>
        {
            entity.HasKey(e => e.Id);
        });

        modelBuilder.Entity<EvreTix.Core.Entities.Admin>(entity =>
        {
            entity.HasKey(e => e.Id);
        });

        modelBuilder.Entity<EvreTix.Core.Entities.ClubConnections>(entity =>
        {
            entity.HasKey(e => e.Id);
        });

        modelBuilder.Entity<EvreTix.Core.Entities.Config>(entity =>
        {
            entity.HasKey(e => e.Id);
        });

        modelBuilder.Entity<EvreTix.Core.Entities.Payment>(entity =>
        {
            entity.HasKey(e => e.Id);
        });

        modelBuilder.Entity<EvreTix.Core.Entities.AppointmentTemp>(entity =>
        {
            entity.HasKey(e => e.Id);
        });

        modelBuilder.Entity<EvreTix.Core.Entities.ScoutTransaction>(entity =>
        {
            entity.HasKey(e => e.Id);
        });

        modelBuilder.Entity<EvreTix.Core.Entities.BillingInformation>(entity =>
        {
            entity.HasKey(e => e.Id);
        });
    }
}
