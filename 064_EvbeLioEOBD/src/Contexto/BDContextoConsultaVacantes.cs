/*
 * Provides an Entity Framework 6 context for vacancy queries. The constructor passes the Motor to
 * the base context and turns off database initialization. The DbSet properties are the query entry
 * points. OnModelCreating binds each entity type to a fixed database object name and primary key.
 * Types configured there without a DbSet property are still part of the model and can be reached
 * through Set<T>().
 */
using EvbeLio.CL.Modelo;
using EvbeLio.EO.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.SS.Modelo;
using EVROLIN.HG.BD.Contexto;
using EVROLIN.HG.BD;
using System.Data.Entity;

namespace EvbeLio.EO.BD.Contexto
{
  /// <summary>
  /// Contexto del modelo de datos de la Oferta.
  /// </summary>    
  public class BDContextoConsultaVacantes : HGContextoBase
  {

    public BDContextoConsultaVacantes(Motor motor)
        : base(motor)
    {
      // A null initializer is registered for this context type, so EF does not create, drop or
      // check the schema. Every mapped table name must already exist in the database.
      Database.SetInitializer<BDContextoConsultaVacantes>(null);
    }

    public DbSet<Dependencia_MEO> Dependencia_MEO { get; set; }

    public DbSet<EstablecimientoEducativo_MUEO> EstablecimientoEducativo_MUEO { get; set; }

    public DbSet<DependenciaTipo_MEO> DependenciaTipo_MEO { get; set; }

    public DbSet<ConsultaEstablecimiento_VUEO> ConsultaEstablecimiento_VUEO { get; set; }

    public DbSet<EstablecimientoInstitucion_MUEO> EstablecimientoInstitucion_MUEO { get; set; }

    public DbSet<EstablecimientoDocente_MUEO> EstablecimientoDocente_MUEO { get; set; }

    public DbSet<EstablecimientoInstitucionRector_VUEO> EstablecimientoInstitucionRector_VUEO { get; set; }

    public DbSet<EstablecimientoInstitucionRectorProv_MUEO> EstablecimientoInstitucionRectorProv_VUEO { get; set; }

    public DbSet<EstablecimientoAdmin_MEO> EstablecimientoAdmin_MEO { get; set; }



    protected override void OnModelCreating(DbModelBuilder modelBuilder)
    {

      // HasKey is required because none of these key properties follow EF's Id naming convention.
      // A wrong key would make EF merge or split rows when it tracks them.
      modelBuilder.Entity<Dependencia_MEO>().ToTable("DEPENDENCIA_TEO").HasKey(m => m.CODDEPENDENCIA);
      modelBuilder.Entity<EstablecimientoEducativo_MUEO>().ToTable("ESTABLECIMIENTOEDUCATIVO_VUEO").HasKey(m => m.CODDEPENDENCIA);
      modelBuilder.Entity<DependenciaTipo_MEO>().ToTable("DEPENDENCIATIPO_TEO").HasKey(m => m.CODDEPENDENCIATIPO);
      // Two rows count as the same entity only when both CODDEPENDENCIA and DEPENDENCIA match.
      // Rows that share a code but differ in DEPENDENCIA stay distinct.
      modelBuilder.Entity<ConsultaEstablecimiento_VUEO>().ToTable("CONSULTAESTABLECIMIENTO_VUEO").HasKey(m => new { m.CODDEPENDENCIA, m.DEPENDENCIA });
      modelBuilder.Entity<EstablecimientoInstitucion_MUEO>().ToTable("ESTABLECIMIENTOINSTITUCION_VUEO").HasKey(m => m.CODDEPENDENCIA);
      // This entity type and several below have no DbSet property. Configuring them here still
      // adds them to the model, so queries reach them through Set<T>().
      modelBuilder.Entity<VinculacionDet_MPP>().ToTable("VINCULACIONDET_TPP").HasKey(m => m.NUMVINCULACION);
      modelBuilder.Entity<Vinculacion_MPP>().ToTable("VINCULACION_TPP").HasKey(m => m.NUMVINCULACION);
      modelBuilder.Entity<CargoEmpresa_MPP>().ToTable("CARGOEMPRESA_TPP").HasKey(m => m.CODCARGOEMPRESA);
      modelBuilder.Entity<Empleado_MVPP>().ToTable("EMPLEADO_VIPP").HasKey(m => m.CODEMPLEADO);
      modelBuilder.Entity<Grado_MPP>().ToTable("GRADO_TPP").HasKey(m => m.CODGRADO);
      modelBuilder.Entity<Area_MSS>().ToTable("AREA_TPP").HasKey(m => m.CODAREA);
      modelBuilder.Entity<CargoDepOcurrencia_MEO>().ToTable("CARGODEPOCURRENCIA_TEO").HasKey(m => m.CODOCURRENCIA);
      modelBuilder.Entity<EstablecimientoAdmin_MEO>().ToTable("ESTABLECIMIENTOADMIN_VEO").HasKey(m => m.NUMDOCUMENTO);
      // Three-part key: a document holder appears once per institution and occurrence code.
      modelBuilder.Entity<EstablecimientoDocente_MUEO>().ToTable("ESTABLECIMIENTODOCENTE_VEO").HasKey(m => new { m.CODDEPENDENCIAINSTITUCION, m.NUMDOCUMENTO, m.CODOCURRENCIA });
      modelBuilder.Entity<EstablecimientoInstitucionRector_VUEO>().ToTable("ESTABLECIMIENTOINSTITUCIONRECTOR_VUEO").HasKey(m => m.NUMDOCUMENTO);
      modelBuilder.Entity<EstablecimientoInstitucionRectorProv_MUEO>().ToTable("ESTABLECIMIENTOINSTITUCIONRECTORPROV_VUEO").HasKey(m => m.NUMDOCUMENTO);
      modelBuilder.Entity<Funcion_MEO>().ToTable("FUNCION_TEO").HasKey(m => new { m.CODFUNCION, m.FUNCION });

      // The base context's model configuration runs after these mappings.
      base.OnModelCreating(modelBuilder);
    }

  }
}
