/*
 * Maps fourteen certification entity types from the PP.TO model namespace onto their _TPP tables
 * for Entity Framework Core. Construction and any shared behavior come from DbContextoBase,
 * reached through two constructors that pass their arguments on unchanged. This class adds only
 * the sets and the table-and-key mapping. Several tables use CODCERTIFICACION alone as their key,
 * while the link and history tables use two-column keys.
 */
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PP.TO;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.Contexto.TO;

public class BDContextoCertificacion_TO : DbContextoBase
{
    /// <summary>
    /// Takes typed options of the form EF Core dependency-injection registration supplies, together
    /// with audit data that is handed to the base.
    /// </summary>
    public BDContextoCertificacion_TO(DbContextOptions<BDContextoCertificacion_TO> options, AuditoriaInfo_M auditoriaInfo)
            : base(options, auditoriaInfo)
    {

    }

    /// <summary>
    /// Builds a context directly from an engine value and a connection string, both passed to the
    /// base as given.
    /// </summary>
    public BDContextoCertificacion_TO(Motor motor, string cadenaConexion)
            : base(motor, cadenaConexion)
    {

    }
    /// <summary>
    /// Set names drop the _TO suffix of their entity types; the table names mapped below do not
    /// depend on these property names.
    /// </summary>
    public DbSet<ProcesoCertificacion_MPP_TO> ProcesoCertificacion_MPP { get; set; }
    public DbSet<ProcesoAccionCert_MPP_TO> ProcesoAccionCert_MPP { get; set; }
    public DbSet<ProcesoPasoCert_MPP_TO> ProcesoPasoCert_MPP { get; set; }
    public DbSet<Certificacion_MPP_TO> Certificacion_MPP { get; set; }
    public DbSet<CertificacionEmpleado_MPP_TO> CertificacionEmpleado_MPP { get; set; }
    public DbSet<EstadoCertificacion_MPP_TO> EstadoCertificacion_MPP { get; set; }
    public DbSet<PasoXProcesoCertificacion_MPP_TO> PasoXProcesoCertificacion_MPP { get; set; }
    public DbSet<MotivoCertificacion_MPP_TO> MotivoCertificacion_MPP { get; set; }
    public DbSet<ProcesoCertxMotivoCert_MPP_TO> ProcesoCertxMotivoCert_MPP { get; set; }
    public DbSet<CertificacionAsignacion_MPP_TO> CertificacionAsignacion_MPP { get; set; }
    public DbSet<CertificacionDocumentos_MPP_TO> CertificacionDocumentos_MPP { get; set; }
    public DbSet<TDocumentoXCertificacion_MPP_TO> TDocumentoXCertificacion_MPP { get; set; }
    public DbSet<CetilHistoriaLaboral_MPP_TO> CetilHistoriaLaboral_MPP { get; set; }
    public DbSet<CetilHistoriaSalarial_MPP_TO> CetilHistoriaSalarial_MPP { get; set; }

    /// <summary>
    /// Every entity here gets an explicit table name and primary key, and anonymous-type keys list
    /// their columns in key order.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {

        modelBuilder.Entity<ProcesoCertificacion_MPP_TO>().ToTable("PROCESOCERTIFICACION_TPP")
        .HasKey(m => new { CODPROCESOCERTIFICACION = m.CODPROCESOCERTIFICACION });
        modelBuilder.Entity<ProcesoAccionCert_MPP_TO>().ToTable("PROCESOACCIONCERT_TPP")
        .HasKey(m => new { CODPROCESOACCIONCERT = m.CODPROCESOACCIONCERT });
        modelBuilder.Entity<ProcesoPasoCert_MPP_TO>().ToTable("PROCESOPASOCERT_TPP")
        .HasKey(m => new { CODPROCESOPASOCERT = m.CODPROCESOPASOCERT });
        modelBuilder.Entity<Certificacion_MPP_TO>().ToTable("CERTIFICACION_TPP")
        .HasKey(m => new { CODCERTIFICACION = m.CODCERTIFICACION });
        // CERTIFICACIONEMPLEADO_TPP is keyed only by CODCERTIFICACION, the same key as
        // CERTIFICACION_TPP, so it holds at most one row per certification.
        // CERTIFICACIONASIGNACION_TPP and CERTIFICACIONDOCUMENTO_TPP below follow the same
        // one-row-per-certification rule.
        modelBuilder.Entity<CertificacionEmpleado_MPP_TO>().ToTable("CERTIFICACIONEMPLEADO_TPP")
        .HasKey(m => new { CODCERTIFICACION = m.CODCERTIFICACION });
        modelBuilder.Entity<EstadoCertificacion_MPP_TO>().ToTable("ESTADOCERTIFICACION_TPP")
        .HasKey(m => new { CODESTADOCERTIFICACION = m.CODESTADOCERTIFICACION });
        // Link between processes and steps: the CODPROCESOCERT and CODPROCESOPASOCERT pair is
        // unique, so a step can appear at most once in a given process.
        modelBuilder.Entity<PasoXProcesoCertificacion_MPP_TO>().ToTable("PASOXPROCESOCERTIFICACION_TPP")
        .HasKey(m => new { CODPROCESOCERT = m.CODPROCESOCERT, CODPROCESOPASOCERT = m.CODPROCESOPASOCERT });
        // Motives follow the same pattern, with each CODMOTIVOCERTIFICACION and CODPROCESOCERT
        // pair occurring only once.
        modelBuilder.Entity<ProcesoCertxMotivoCert_MPP_TO>().ToTable("PROCESOCERTXMOTIVOCERT_TPP")
        .HasKey(m => new { CODMOTIVOCERTIFICACION = m.CODMOTIVOCERTIFICACION, CODPROCESOCERT = m.CODPROCESOCERT });
        modelBuilder.Entity<MotivoCertificacion_MPP_TO>().ToTable("MOTIVOCERTIFICACION_TPP")
        .HasKey(m => new { CODMOTIVOCERTIFICACION = m.CODMOTIVOCERTIFICACION });
        modelBuilder.Entity<CertificacionAsignacion_MPP_TO>().ToTable("CERTIFICACIONASIGNACION_TPP")
        .HasKey(m => new { CODCERTIFICACION = m.CODCERTIFICACION });
        modelBuilder.Entity<CertificacionDocumentos_MPP_TO>().ToTable("CERTIFICACIONDOCUMENTO_TPP")
        .HasKey(m => new { CODCERTIFICACION = m.CODCERTIFICACION });
        modelBuilder.Entity<TDocumentoXCertificacion_MPP_TO>().ToTable("TDOCUMENTOXCERTIFICACION_TPP")
        .HasKey(m => new { CODTDOCUMENTOXCERT = m.CODTDOCUMENTOXCERT });
        // History rows are keyed by CODEMPLEADO plus CONSECUTIVO, so one employee has many labor
        // rows, each told apart by its consecutive number. The salary table below uses the same
        // key shape.
        modelBuilder.Entity<CetilHistoriaLaboral_MPP_TO>().ToTable("CETILHISTORIALABORAL_TPP")
        .HasKey(m => new { CODEMPLEADO = m.CODEMPLEADO, CONSECUTIVO = m.CONSECUTIVO });
        modelBuilder.Entity<CetilHistoriaSalarial_MPP_TO>().ToTable("CETILHISTORIASALARIAL_TPP")
        .HasKey(m => new { CODEMPLEADO = m.CODEMPLEADO, CONSECUTIVO = m.CONSECUTIVO });

        // Called after the mappings, so anything DbContextoBase configures for these entity types
        // is applied on top of them.
        base.OnModelCreating(modelBuilder);
    }
}
