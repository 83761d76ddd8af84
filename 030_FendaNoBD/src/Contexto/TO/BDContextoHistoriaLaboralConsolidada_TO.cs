/*
 * Maps consolidated labor-history records, their states and their management entries to _TPP
 * tables for Entity Framework Core. Shared behavior comes from DbContextoBase, and both
 * constructors only forward their arguments to it.
 */
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PP.TO;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.Contexto.TO;

public class BDContextoHistoriaLaboralConsolidada_TO : DbContextoBase
{
    public BDContextoHistoriaLaboralConsolidada_TO(DbContextOptions<BDContextoHistoriaLaboralConsolidada_TO> options, AuditoriaInfo_M auditoriaInfo)
      : base(options, auditoriaInfo)
    {

    }

    public BDContextoHistoriaLaboralConsolidada_TO(Motor motor, string cadenaConexion)
          : base(motor, cadenaConexion)
    {

    }

    public DbSet<HistoriaLabConsolidada_MPP_TO> HistoriaLabConsolidada_MPP { get; set; }
    public DbSet<EstadoHistoriaLab_MPP_TO> EstadoHistoriaLab_MPP { get; set; }
    public DbSet<GestionHistoriaLaboral_MPP_TO> GestionHistoriaLaboral_MPP { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<HistoriaLabConsolidada_MPP_TO>().ToTable("HISTORIALABCONSOLIDADA_TPP")
        .HasKey(m => new { CODHISTORIALABCONSOLIDADA = m.CODHISTORIALABCONSOLIDADA });
        modelBuilder.Entity<EstadoHistoriaLab_MPP_TO>().ToTable("ESTADOHISTORIALAB_TPP")
        .HasKey(m => new { CODESTADOHISTORIALAB = m.CODESTADOHISTORIALAB });
        // A management row is keyed by its own code together with CODHISTORIALABCONSOLIDADA, so a
        // management code only has to be unique within one consolidated history.
        modelBuilder.Entity<GestionHistoriaLaboral_MPP_TO>().ToTable("GESTIONHISTORIALAB_TPP")
        .HasKey(m => new { CODGESTIONHISTORIALABORAL = m.CODGESTIONHISTORIALABORAL, CODHISTORIALABCONSOLIDADA = m.CODHISTORIALABCONSOLIDADA });

        // Runs after these mappings, so base configuration for the same entities is applied on top
        // of them.
        base.OnModelCreating(modelBuilder);
    }
}
