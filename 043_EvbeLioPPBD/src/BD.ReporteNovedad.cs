/*
 * Entity Framework context over the novedad report tables and views, built on HGContextoBase with
 * the shared Motor. The constructor switches off the database initializer, and OnModelCreating
 * maps each entity set to its table or view name and declares its key, composite for all but the
 * report header.
 */
using System.Data.Entity.ModelConfiguration;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
  public class BDContextoReporteNovedad: EVROLIN.HG.BD.Contexto.HGContextoBase
  {
    public BDContextoReporteNovedad(EVROLIN.HG.BD.Motor motor)
      : base(motor)
    {
      // Passing null switches off the initializer, so Entity Framework neither creates nor checks
      // the schema for this context.
      System.Data.Entity.Database.SetInitializer<BDContextoReporteNovedad>(null);
    }
    public System.Data.Entity.DbSet<EvbeLio.PP.Modelo.ReporteNovedad_MPP> ReporteNovedad_MPP { get; set; }
    public System.Data.Entity.DbSet<EvbeLio.PP.Modelo.ReporteNovedadDet_MPP> ReporteNovedadDet_MPP { get; set; }
    public System.Data.Entity.DbSet<EvbeLio.PP.Modelo.EmpleadoVinDetReNo_VPP> EmpleadoVinDetReNo_VPP { get; set; }
    public System.Data.Entity.DbSet<EvbeLio.PP.Modelo.ReporteNovedadDet_VPP> ReporteNovedadDet_VPP { get; set; }
    public System.Data.Entity.DbSet<EvbeLio.PP.Modelo.AusenciaReNo_VPP> AusenciaReNo_VPP { get; set; }
    public System.Data.Entity.DbSet<EvbeLio.PP.Modelo.SituacionLaboralReNo_VPP> SituacionLaboralReNo_VPP { get; set; }
    public System.Data.Entity.DbSet<EvbeLio.PP.Modelo.VacacionesTomadasReNo_VPP> VacacionesTomadasReNo_VPP { get; set; }


    /// <summary>
    /// Key order here fixes how Find expects key values for the composite keys.
    /// </summary>
    protected override void OnModelCreating(System.Data.Entity.DbModelBuilder modelBuilder)
    {
      modelBuilder.Entity<EvbeLio.PP.Modelo.ReporteNovedad_MPP>()
        .ToTable("REPORTENOVEDAD_TPP")
        .HasKey(m => m.CODREPORTENOVEDAD);

      modelBuilder.Entity<EvbeLio.PP.Modelo.ReporteNovedadDet_MPP>()
        .ToTable("REPORTENOVEDADDET_TPP")
        .HasKey(m => new { m.CODREPORTENOVEDAD, m.REPORTENOVEDADDET });

      modelBuilder.Entity<EvbeLio.PP.Modelo.EmpleadoVinDetReNo_VPP>()
        .ToTable("EMPLEADOVINDETRENO_VPP")
        .HasKey(m => new { m.CODEMPLEADO, m.NUMVINCULACION, m.VINCULACIONDET });

      modelBuilder.Entity<EvbeLio.PP.Modelo.ReporteNovedadDet_VPP>()
        .ToTable("REPORTENOVEDADDET_VPP")
        .HasKey(m => new { m.CODREPORTENOVEDAD, m.REPORTENOVEDADDET });

      modelBuilder.Entity<EvbeLio.PP.Modelo.AusenciaReNo_VPP>()
        .ToTable("AUSENCIARENO_VPP")
        .HasKey(m => new { m.NUMVINCULACION, m.SECUENCIAAUSENCIA });

      // Keyed by vinculación and start date, so two rows sharing that pair would be read as one
      // entity.
      modelBuilder.Entity<EvbeLio.PP.Modelo.SituacionLaboralReNo_VPP>()
        .ToTable("SITUACIONLABORALRENO_VPP")
        .HasKey(m => new { m.NUMVINCULACION, m.FECHAINI });

      // The PROCESO column is part of the key, so each vinculación may have one row per process.
      modelBuilder.Entity<EvbeLio.PP.Modelo.VacacionesTomadasReNo_VPP>()
        .ToTable("VACACIONESTOMADASRENO_VPP")
        .HasKey(m => new { m.NUMVINCULACION, m.PROCESO });

      base.OnModelCreating(modelBuilder);
    }
  }
}
