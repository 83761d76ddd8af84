/*
 * Maps consolidated salary-history records, their states and their management entries to _TPP
 * tables for Entity Framework Core. Shared behavior comes from DbContextoBase, and both
 * constructors forward their arguments to it unchanged.
 */
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PP.TO;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.Contexto.TO;

public class BDContextoHistoriaSalarialConsolidada_TO : DbContextoBase
{
    public BDContextoHistoriaSalarialConsolidada_TO(DbContextOptions<BDContextoHistoriaSalarialConsolidada_TO> options, AuditoriaInfo_M auditoriaInfo)
      : base(options, auditoriaInfo)
    {

    }

    public BDContextoHistoriaSalarialConsolidada_TO(Motor motor, string cadenaConexion)
          : base(motor, cadenaConexion)
    {

    }

    public DbSet<HistoriaSalConsolidada_MPP_TO> HistoriaSalConsolidada_MPP { get; set; }
    public DbSet<EstadoHistoriaSal_MPP_TO> EstadoHistoriaSal_MPP { get; set; }
    public DbSet<GestionHistoriaSalarial_MPP_TO> GestionHistoriaSalarial_MPP { get; set; }

    protected override void OnModelCreating(ModelBuilder modelBuilder)

    {
        modelBuilder.Entity<HistoriaSalConsolidada_MPP_TO>().ToTable("HISTORIASALCONSOLIDADA_TPP")
        .HasKey(m => new { CODHISTORIASALCONSOLIDADA = m.CODHISTORIASALCONSOLIDADA });
        modelBuilder.Entity<EstadoHistoriaSal_MPP_TO>().ToTable("ESTADOHISTORIASAL_TPP")
        .HasKey(m => new { CODESTADOHISTORIASAL = m.CODESTADOHISTORIASAL });
        // The composite key pairs CODGESTIONHISTORIASALARIAL with CODHISTORIASALCONSOLIDADA, so
        // one consolidated salary history can have many management rows, each code appearing once
        // under it.
        modelBuilder.Entity<GestionHistoriaSalarial_MPP_TO>().ToTable("GESTIONHISTORIASAL_TPP")
        .HasKey(m => new { CODGESTIONHISTORIASALARIAL = m.CODGESTIONHISTORIASALARIAL, CODHISTORIASALCONSOLIDADA = m.CODHISTORIASALCONSOLIDADA });

        // Called last, so base model configuration for these entity types comes after the mappings
        // above.
        base.OnModelCreating(modelBuilder);
    }
}
