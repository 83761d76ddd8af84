/*
 * Exposes a set of recobro, ausencia, employee and payroll tables through an Entity Framework 6
 * context built on HGContextoBase. The constructor passes the Motor to the base class and turns
 * off database initialization, so the context only works against tables that already exist.
 * OnModelCreating binds each entity type to its table and primary key, several of them composite,
 * and then lets the base class finish model setup.
 */
using EVROLIN.HG.BD.Contexto;
using EVROLIN.HG.BD;
using EvbeLio.SS.Modelo;
using System.Data.Entity;

namespace EvbeLio.SS.BD.Contexto
{
     /// <summary>
     /// Each DbSet needs its table and key declared in OnModelCreating. Several entity names differ
     /// from their table names (Tercero_MSS reads TERCEROS_TCL), and key columns such as CODAREA
     /// would not be found by EF's default Id naming convention.
     /// </summary>
     public class BDContextoRecobro : HGContextoBase
     {
          /// <summary>
          /// The Motor goes straight to HGContextoBase; this class keeps no reference of its own.
          /// </summary>
          public BDContextoRecobro(Motor motor) : base(motor)
          {
               // Null switches off the initializer for this context type across the whole
               // AppDomain, so EF neither creates nor checks the schema. A table or column named
               // in the mappings but missing from the database only fails when a query runs.
               Database.SetInitializer<BDContextoRecobro>(null);
          }

          public DbSet<Area_MSS> Area_MSS { get; set; }
          public DbSet<Ausencia_MSS> Ausencia_MSS { get; set; }
          public DbSet<AusenciaSubTipo_MSS> AusenciaSubTipo_MSS { get; set; }
          public DbSet<AusenciaTipo_MSS> AusenciaTipo_MSS { get; set; }
          public DbSet<Ciudad_MTH> Ciudad_MTH { get; set; }
          public DbSet<Empleado_MSS> Empleado_MSS { get; set; }
          public DbSet<EstadoRecobro_MSS> EstadoRecobro_MSS { get; set; }
          public DbSet<EstadoRecobroTipo_MSS> EstadoRecobroTipo_MSS { get; set; }
          /// <summary>
          /// FECHAAFILIACION is part of the key, so one employee can have several rows for the same
          /// fund and fund type as long as the affiliation dates differ.
          /// </summary>
          public DbSet<FondoPorEmpleado_MSS> FondoPorEmpleado_MSS { get; set; }
          /// <summary>
          /// The RecobroDocumento, RecobroEvolucion and RecobroPago keys all start with
          /// SECUENCIAAUSENCIA and NUMVINCULACION, which is the Ausencia_MSS key. The document key
          /// extends the evolution key by SECUENCIADOCUMENTO. This mapping declares no
          /// relationships between them.
          /// </summary>
          public DbSet<RecobroDocumento_MSS> RecobroDocumento_MSS { get; set; }
          public DbSet<RecobroEvolucion_MSS> RecobroEvolucion_MSS { get; set; }
          public DbSet<RecobroPago_MSS> RecobroPago_MSS { get; set; }
          public DbSet<SituacionLaboral_MSS> SituacionLaboral_MSS { get; set; }
          public DbSet<Sucursal_MSS> Sucursal_MSS { get; set; }
          public DbSet<Tercero_MSS> Tercero_MSS { get; set; }
          public DbSet<Vinculacion_MSS> Vinculacion_MSS { get; set; }
          public DbSet<VinculacionDetalle_MSS> VinculacionDetalle_MSS { get; set; }
          public DbSet<NovPeriodica_MCL> NovPeriodica_MCL { get; set; }
          /// <summary>
          /// The key spans seven columns, so Find on this set needs all seven values in the order
          /// NUMVINCULACION, CODCONCEPTO, FECHA, CODPROCEDENCIA, CODNOMINA, CLASECONCEPTO,
          /// SECUENCIA.
          /// </summary>
          public DbSet<LiquidacionDet_MCL> LiquidacionDet_MCL { get; set; }
          public DbSet<ProcesoLiquidacion_MCL> ProcesoLiquidacion_MCL { get; set; }
          public DbSet<Empresa_MPP> Empresa_MPP { get; set; }
          public DbSet<EntidadSalud_MSS> EntidadSalud_MSS { get; set; }
          public DbSet<TipoEntidadExpide_MSS> TipoEntidadExpide_MSS { get; set; }
          public DbSet<Mes_MSS> Mes_MSS { get; set; }
          public DbSet<EntidadProgramaSaludHistorico_MSS> EntidadProgramaSaludHistorico_MSS { get; set; }

          /// <summary>
          /// In a composite key, the order of properties inside the anonymous type sets the key
          /// order EF uses, for example in DbSet.Find. Reordering them changes the argument order
          /// callers must pass. A one-member anonymous key such as new { x.CODNOMINA } acts as a
          /// plain single-column key.
          /// </summary>
          protected override void OnModelCreating(DbModelBuilder modelBuilder)
          {
               //Area_MSS
               modelBuilder.Entity<Area_MSS>().ToTable("AREA_TPP").HasKey(x => x.CODAREA);
               //Ausencia
               modelBuilder.Entity<Ausencia_MSS>().ToTable("AUSENCIA_TSS").HasKey(x => new { x.SECUENCIAAUSENCIA, x.NUMVINCULACION });
               //AusenciaSubTipo
               modelBuilder.Entity<AusenciaSubTipo_MSS>().ToTable("AUSENCIASUBTIPO_TSS").HasKey(x => new { x.CODAUSENCIATIPO, x.CODAUSENCIASUBTIPO });
               //AusenciaTipo_MSS
               modelBuilder.Entity<AusenciaTipo_MSS>().ToTable("AUSENCIATIPO_TSS").HasKey(x => x.CODAUSENCIATIPO);
               //Ciudad_MTH
               modelBuilder.Entity<Ciudad_MTH>().ToTable("CIUDAD_TH").HasKey(x => x.CODCIUDAD);
               //Empleado_MSS
               modelBuilder.Entity<Empleado_MSS>().ToTable("EMPLEADO_TPP").HasKey(x => x.CODEMPLEADO);
               //EstadoRecobro_MSS
               modelBuilder.Entity<EstadoRecobro_MSS>().ToTable("ESTADORECOBRO_TSS").HasKey(x => x.CODESTADORECOBRO);
               //EstadoRecobroTipo_MSS
               modelBuilder.Entity<EstadoRecobroTipo_MSS>().ToTable("ESTADORECOBROTIPO_TSS").HasKey(x => x.CODESTADORECOBROTIPO);
               //FondoPorEmpleado_MSS
               modelBuilder.Entity<FondoPorEmpleado_MSS>().ToTable("FONDOXEMPLEADO_TPP").HasKey(x => new { x.CODEMPLEADO, x.CODFONDO, x.CODFONDOTIPO, x.FECHAAFILIACION });
               //RecobroDocumento_MSS
               modelBuilder.Entity<RecobroDocumento_MSS>().ToTable("RECOBRODOCUMENTO_TSS").HasKey(x => new { x.SECUENCIAAUSENCIA, x.NUMVINCULACION, x.SECUENCIAEVOLUCION, x.SECUENCIADOCUMENTO });
               //RecobroEvolucion_MSS
               modelBuilder.Entity<RecobroEvolucion_MSS>().ToTable("RECOBROEVOLUCION_TSS").HasKey(x => new { x.SECUENCIAAUSENCIA, x.NUMVINCULACION, x.SECUENCIAEVOLUCION });
               //RecobroPago_MSS
               modelBuilder.Entity<RecobroPago_MSS>().ToTable("RECOBROPAGO_TSS").HasKey(x => new { x.SECUENCIAAUSENCIA, x.NUMVINCULACION, x.SECUENCIAPAGO });
               //SituacionLaboral_MSS
               modelBuilder.Entity<SituacionLaboral_MSS>().ToTable("SITUACIONLABORAL_TPP").HasKey(x => x.CODSITUACIONLABORAL);
               //Sucursal_MSS
               modelBuilder.Entity<Sucursal_MSS>().ToTable("SUCURSAL_TPP").HasKey(x => x.CODSUCURSAL);
               //Tercero_MSS
               modelBuilder.Entity<Tercero_MSS>().ToTable("TERCEROS_TCL").HasKey(x => x.CODTERCERO);
               //Vinculacion_MSS
               modelBuilder.Entity<Vinculacion_MSS>().ToTable("VINCULACION_TPP").HasKey(x => x.NUMVINCULACION);
               //VinculacionDetalle_MSS
               modelBuilder.Entity<VinculacionDetalle_MSS>().ToTable("VINCULACIONDET_TPP").HasKey(x => new { x.VINCULACIONDET, x.NUMVINCULACION });
               //NovPeriodica_MCL
               modelBuilder.Entity<NovPeriodica_MCL>().ToTable("NOVPERIODICA_TCL").HasKey(x => new { x.NUMVINCULACION, x.CODCONCEPTO, x.SECUENCIANOVPERIODICA });
               //LiquidacionDet_MCL
               modelBuilder.Entity<LiquidacionDet_MCL>().ToTable("LIQUIDACIONDET_TCL").HasKey(x => new { x.NUMVINCULACION, x.CODCONCEPTO, x.FECHA, x.CODPROCEDENCIA, x.CODNOMINA, x.CLASECONCEPTO, x.SECUENCIA });
               //ProcesoLiquidacion_MCL
               modelBuilder.Entity<ProcesoLiquidacion_MCL>().ToTable("PROCESOLIQUIDACION_TCL").HasKey(x => new { x.CODNOMINA});
               //Empresa_MPP
               modelBuilder.Entity<Empresa_MPP>().ToTable("EMPRESA_TPP").HasKey(x => new { x.CODEMPRESA });
               //EntidadSalud_MSS
               modelBuilder.Entity<EntidadSalud_MSS>().ToTable("ENTIDADSALUD_TSS").HasKey(x => new { x.CODENTIDADSALUD });
               //TipoEntidadExpide_MSS
               modelBuilder.Entity<TipoEntidadExpide_MSS>().ToTable("TIPOENTIDADEXPIDE_TSS").HasKey(x => new { x.CODTIPOENTIDADEXPIDE });
               //Mes_MSS
               modelBuilder.Entity<Mes_MSS>().ToTable("MES_TH").HasKey(x => new { x.CODMES });
               //EntidadProgramaSaludHistorico_MSS
               modelBuilder.Entity<EntidadProgramaSaludHistorico_MSS>().ToTable("ENTIDADPROGRAMASALUDHIST_TSS").HasKey(x => new { x.SECUENCIAHISTORICO, x.CODENTIDADPROGRAMASALUD });

               // Called after the mappings above so the base class's own model configuration is
               // still applied.
               base.OnModelCreating(modelBuilder);
          }
     }
}
