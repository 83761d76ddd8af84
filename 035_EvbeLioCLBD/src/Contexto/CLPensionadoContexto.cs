/*
 * Maps pension, payroll-settlement and embargo entities onto existing database tables through
 * Entity Framework 6. The constructor passes the Motor to the base context and switches off schema
 * initialization. OnModelCreating then gives each entity a fixed table name and key, plus decimal
 * precision for two value columns. Each DbSet below relies on that mapping.
 */
using EVROLIN.HG.BD.Contexto;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.FM.Modelo;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Conventions;
using Pensionado_MPP = FendaNo.Modelo.Pensionado.Pensionado_MPP;
using Empleado_MPP = FendaNo.Modelo.Pensionado.Empleado_MPP;
using Embargo_MFM = FendaNo.Modelo.FM.Embargo_MFM;
using NovPeriodica_MFM = FendaNo.Modelo.FM.NovPeriodica_MFM;
using EmbargoAplica_MFM = FendaNo.Modelo.FM.EmbargoAplica_MFM;
using NovedadVinculacionPension_MFM = FendaNo.Modelo.FM.NovedadVinculacionPension_MFM;

namespace EvbeLio.CL.BD.Contexto
{
    public class CLPensionadoContexto : HGContextoBase
    {
        public CLPensionadoContexto(Motor motor) : base(motor)
        {
            // Passing null turns off EF's database initializer, so this context never creates,
            // checks or migrates the schema. The mapped tables must already exist with matching
            // columns.
            Database.SetInitializer<CLPensionadoContexto>(null);
        }
        //CL_BD
        public DbSet<Pensionado_MPP> Pensionado_MPP { get; set; }
        /// <summary>
        /// Each set is the query and change-tracking entry point for its entity; its table name and
        /// key come from OnModelCreating rather than EF naming conventions.
        /// </summary>
        public DbSet<Pension_MPP> Pension_MPP { get; set; }
        public DbSet<Empleado_MPP> Empleado_MPP { get; set; }
        public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }
        public DbSet<VinculacionDet_MPP> VinculacionDet_MPP { get; set; }
        public DbSet<ColeccionConcepto_MCL> ColeccionConcepto_MCL { get; set; }
        public DbSet<ConceptoRetroactivo_MCL> ConceptoRetroactivo_MCL { get; set; }
        public DbSet<Liquidacion_MCL> Liquidacion_MCL { get; set; }
        public DbSet<InformacionBancaria_MPP> InformacionBancaria_MPP { get; set; }
        public DbSet<LiquidacionBase_MCL> LiquidacionBase_MCL { get; set; }
        public DbSet<GrupoDividirLiquidacion_MCL> GrupoDividirLiquidacion_MCL { get; set; }
        public DbSet<NovPeriodica_MCL> NovPeriodica_MCL { get; set; }
        public DbSet<CuentaBancaria_MPP> CuentaBancaria_MPP { get; set; }
        public DbSet<Afiliado_MFM> Afiliado_MFM { get; set; }
        public DbSet<Embargo_MFM> Embargo_MFM { get; set; }
        public DbSet<NovPeriodica_MFM> NovPeriodica_MFM { get; set; }
        public DbSet<EmbargoSubTipo_MFM> EmbargoSubTipo_MFM { get; set; }
        public DbSet<EmbargoAplica_MFM> EmbargoAplica_MFM { get; set; }
        public DbSet<NovedadVinculacionPension_MFM> NovedadVinculacionPension_MFM { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Keyed on NUMVINCULACION alone, so EF tracks at most one pensioner instance per
            // value, the same key column Vinculacion_MPP uses below.
            modelBuilder.Entity<Pensionado_MPP>()
            .ToTable("PENSIONADO_TPP")
             .HasKey(m => new { m.NUMVINCULACION })
            ;

            modelBuilder.Entity<Pension_MPP>()
            .ToTable("PENSION_TPP")
             .HasKey(m => new { m.CODPENSION })
            ;

            modelBuilder.Entity<Empleado_MPP>()
            .ToTable("EMPLEADO_TPP")
             .HasKey(m => new { m.CODEMPLEADO })
            ;
            modelBuilder.Entity<Vinculacion_MPP>()
            .ToTable("VINCULACION_TPP")
             .HasKey(m => new { m.NUMVINCULACION })
            ;


            // The order of properties in a composite key is the order Find expects, e.g.
            // VinculacionDet_MPP.Find(numVinculacion, vinculacionDet).
            modelBuilder.Entity<VinculacionDet_MPP>()
            .ToTable("VINCULACIONDET_TPP")
             .HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET })
            ;

            modelBuilder.Entity<Liquidacion_MCL>()
            .ToTable("LIQUIDACION_TCL")
               .HasKey(m => new { m.NUMVINCULACION, m.CODCONCEPTO, m.FECHA, m.CODPROCEDENCIA, m.CODNOMINA, m.CLASECONCEPTO, m.SECUENCIA })
               ;
            modelBuilder.Entity<Liquidacion_MCL>().Property(m => m.VALOR).HasPrecision(17, 7);//Decimal(17,7)

            modelBuilder.Entity<ConceptoRetroactivo_MCL>()
            .ToTable("CONCEPTORETROACTIVO_TCL")
               .HasKey(m => new { m.CODCONCEPTO, m.CODCONCEPTORETRO });

            modelBuilder.Entity<ColeccionConcepto_MCL>()
            .ToTable("COLECCIONCONCEPTO_TCL")
            .HasKey(m => new { m.CODCOLECCION, m.CODCONCEPTO, m.CLASECONCEPTO });

            modelBuilder.Entity<InformacionBancaria_MPP>()
            .ToTable("INFORMACIONBANCARIA_TPP")
             .HasKey(m => new { m.CODEMPLEADO, m.NUMCUENTA })
            ;

            modelBuilder.Entity<LiquidacionBase_MCL>()
            .ToTable("LIQUIDACIONBASE_TCL")
             .HasKey(m => new { m.NUMVINCULACION, m.CODNOMINA })
            ;

            modelBuilder.Entity<GrupoDividirLiquidacion_MCL>()
            .ToTable("GRUPODIVIDIRLIQUIDACION_TCL")
            .HasKey(m => new { m.CANTIDAD })
            ;

            modelBuilder.Entity<NovPeriodica_MCL>()
            .ToTable("NOVPERIODICA_TCL")
            .HasKey(m => new { m.NUMVINCULACION, m.CODCONCEPTO, m.SECUENCIANOVPERIODICA });

            modelBuilder.Entity<CuentaBancaria_MPP>()
            .ToTable("CUENTASBANCARIAS_TPP")
            .HasKey(m => new { m.CODCUENTABANCARIA })
            ;

            modelBuilder.Entity<Afiliado_MFM>()
            .ToTable("AFILIADO_TFM")
             .HasKey(m => new { m.CODAFILIADO })
            ;

            modelBuilder.Entity<Embargo_MFM>()
            .ToTable("EMBARGO_TFM")
             .HasKey(m => new { m.CODEMBARGO })
            ;

            modelBuilder.Entity<NovPeriodica_MFM>()
            .ToTable("NOVPERIODICA_TFM")
             .HasKey(m => new { m.CODNOVPERIODICA })
            ;
            // This value column allows 18 digits with 6 after the decimal point, while
            // Liquidacion_MCL's VALOR keeps 7 decimals within 17 digits.
            modelBuilder.Entity<NovPeriodica_MFM>().Property(m => m.VALOR).HasPrecision(18, 6);

            modelBuilder.Entity<EmbargoSubTipo_MFM>()
            .ToTable("EMBARGOSUBTIPO_TFM")
             .HasKey(m => new { m.CODEMBARGOSUBTIPO })
            ;

            modelBuilder.Entity<EmbargoAplica_MFM>()
            .ToTable("EMBARGOAPLICA_TFM")
             .HasKey(m => new { m.CODEMBARGO })
            ;

            modelBuilder.Entity<NovedadVinculacionPension_MFM>()
            .ToTable("NOVEDADVINCULACIONPENSION_TFM")
            .HasKey(m => new { m.CODNOVPERIODICA, m.NUMVINCULACIONPENSION })
            ;
            // The base mapping runs after all the table and key settings above.
            base.OnModelCreating(modelBuilder);
        }
    }
}
