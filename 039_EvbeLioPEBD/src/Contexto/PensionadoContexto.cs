using CuentaTipo_MPE = FendaNo.Modelo.PE.TO.CuentaTipo_MPE_TO;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Pensionado;
using PasoAPensionadoConsulta_MPP = FendaNo.Modelo.PE.TO.PasoAPensionadoConsulta_MPP_TO;
using PasoAPensionadoDestinoDet_MPP = FendaNo.Modelo.PE.TO.PasoAPensionadoDestinoDet_MPP_TO;
using PasoAPensionadoDestino_MPP = FendaNo.Modelo.PE.TO.PasoAPensionadoDestino_MPP_TO;
using PensionadoTipo_MH = FendaNo.Modelo.PP.TO.PensionadoTipo_MH_TO;
using Ciudad_MH = EvbeLio.FM.Modelo.Ciudad_MH;
using Registraduria_MH = EvbeLio.HG.Modelo.Registraduria_MH;
namespace EvbeLio.PE.BD.Contexto
{
    using System.Data.Entity;
    using EVROLIN.HG.BD.Contexto;
    using EvbeLio.PE.Modelo;
    using EvbeLio.PP.Modelo;
    using EVROLIN.HG.BD;

    /// <summary>
    /// Contexto para la entidad de pasos a pensionado consulta
    /// </summary>
    public class PensionadoContexto : HGContextoBase
    {
        /// <summary>
        /// Método constructor por defecto
        /// </summary>
        /// <param name="motor">Motor de acceso a datos</param>
        public PensionadoContexto(Motor motor) : base(motor)
        {
            // A null initializer stops Entity Framework from creating or checking the database for
            // this context, so every table mapped below must already exist with the columns the
            // model expects.
            Database.SetInitializer<PensionadoContexto>(null);
        }

        /// <summary>
        /// Conversion para la entidad de paso a pensionado consulta
        /// </summary>
        public DbSet<PasoAPensionadoConsulta_MPP> PasoAPensionadoConsulta_MPP { get; set; }

        /// <summary>
        /// Conversion para la entidad de paso a pensionado destino
        /// </summary>
        public DbSet<PasoAPensionadoDestino_MPP> PasoAPensionadoDestino_MPP { get; set; }

        /// <summary>
        /// Conversion para la entidad de paso a pensionado destino detalle
        /// </summary>
        public DbSet<PasoAPensionadoDestinoDet_MPP> PasoAPensionadoDestinoDet_MPP { get; set; }

        /// <summary>
        /// Conversion para la entidad de empleado
        /// </summary>
        public DbSet<Empleado_MPP> Empleado_MPP { get; set; }

        /// <summary>
        /// Conversion para la entidad de vinculación
        /// </summary>
        public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }

        /// <summary>
        /// Conversion para la entidad de vinculación detalle
        /// </summary>
        public DbSet<VinculacionDet_MPP> VinculacionDet_MPP { get; set; }

        /// <summary>
        /// Conversion para la entidad de pensión
        /// </summary>
        public DbSet<Pension_MPP> Pension_MPP { get; set; }

        /// <summary>
        /// Conversion para la entidad de pensionado
        /// </summary>
        public DbSet<Pensionado_MPP> Pensionado_MPP { get; set; }

        /// <summary>
        /// Conversion para la entidad de pensionado representante
        /// </summary>
        public DbSet<PensionadoRepresentante_MPP> PensionadoRepresentante_MPP { get; set; }

        /// <summary>
        /// Conversion para la entidad de pasos a pensionado tabla
        /// </summary>
        public DbSet<PasoAPensionadoTabla_MPP> PasoAPensionadoTabla_MPP { get; set; }

        /// <summary>
        /// Conversion para la entidad de tipos de prestación
        /// </summary>
        public DbSet<TipoPrestacion_MPP> TipoPrestacion_MPP { get; set; }

        /// <summary>
        /// Conversion para la entidad de tipo de pensionado
        /// </summary>
        public DbSet<PensionadoTipo_MH> PensionadoTipo_MH { get; set; }

        /// <summary>
        /// Conversion para la entidad de tipo de documento
        /// </summary>
        public DbSet<TipoDocumento_MPP> TipoDocumento_MPP { get; set; }

        /// <summary>
        /// Conversion para la entidad de registradurias
        /// </summary>
        public DbSet<Registraduria_MH> Registraduria_MH { get; set; }

        /// <summary>
        /// Conversion para la entidad de cuentas bancarias
        /// </summary>
        public DbSet<CuentaBancaria_MPP> CuentaBancaria_MPP { get; set; }

        /// <summary>
        /// Conversion para la entidad de estado de cuentas bancarias
        /// </summary>
        public DbSet<EstadoCuentaBancaria_MPP> EstadoCuentaBancaria_MPP { get; set; }

        /// <summary>
        /// Conversion para la entidad de bancos
        /// </summary>
        public DbSet<Banco_MPE> Banco_MH { get; set; }

        /// <summary>
        /// Conversion para la entidad de banco sucursal
        /// </summary>
        public DbSet<BancoSucursal_MH> BancoSucursal_MH { get; set; }

        /// <summary>
        /// Conversion para la entidad de cuenta tipo
        /// </summary>
        public DbSet<CuentaTipo_MPE> CuentaTipo_MH { get; set; }

        /// <summary>
        /// Conversion para la entidad de ciudad
        /// </summary>
        public DbSet<Ciudad_MH> Ciudad_MH { get; set; }

        /// <summary>
        /// Conversion para la entidad de centroCosto
        /// </summary>
        public DbSet<CentroCosto_MPP> CentroCosto_MPP { get; set; }

        /// <summary>
        /// Conversion para la entidad de estado de la vinculación
        /// </summary>
        public DbSet<VinculacionEstado_MPP> VinculacionEstado_MPP { get; set; }

        public DbSet<FendaNo.Modelo.Pensionado.LiquidacionBaseProceso_MCL> LiquidacionBaseProceso_MCL { get; set; }

        public DbSet<FendaNo.Modelo.Pensionado.LiquidacionBase_MCL> LiquidacionBase_MCL { get; set; }

        public DbSet<EvbeLio.CL.Modelo.Liquidacion_MCL> Liquidacion_MCL { get; set; }

        /// <summary>
        /// Configuración del modelo de la BD
        /// </summary>
        /// <param name="modelBuilder">Constructor del modelo</param>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<FendaNo.Modelo.Pensionado.LiquidacionBaseProceso_MCL>().ToTable("LIQUIDACIONBASEPROCESO_TCL").HasKey(m => new { m.NUMVINCULACION, m.CODNOMINA, m.CODPROCESOLIQUIDACIONDET });
            modelBuilder.Entity<FendaNo.Modelo.Pensionado.LiquidacionBase_MCL>().ToTable("LIQUIDACIONBASE_TCL").HasKey(m => new { m.NUMVINCULACION, m.CODNOMINA });
            modelBuilder.Entity<EvbeLio.CL.Modelo.Liquidacion_MCL>().ToTable("LIQUIDACION_TCL").HasKey(m => new { m.NUMVINCULACION, m.CODCONCEPTO, m.FECHA, m.CODPROCEDENCIA, m.CODNOMINA, m.CLASECONCEPTO, m.SECUENCIA });
            modelBuilder.Entity<EvbeLio.CL.Modelo.Liquidacion_MCL>().Property(m => m.VALOR).HasPrecision(17, 7);
            modelBuilder.Entity<PasoAPensionadoConsulta_MPP>().ToTable("PASOAPENSIONADOCONSULTA_TPP").HasKey(m => m.CODPASOAPENSIONADOCONSULTA );            
            // Composite key of five columns; Find expects its key values in the order written
            // here, so reordering them breaks existing Find calls.
            modelBuilder.Entity<PasoAPensionadoDestino_MPP>().ToTable("PASOAPENSIONADODESTINO_TPP").HasKey(m => new { m.CODTIPOPRESTACIONLIQ, m.CODTIPOPRESTACION, m.TIPOPERSONA, m.DESTINO, m.CODTIPOTRAMITE });
            // Same key as the destination table plus DESTINOCAMPO, so one destination can have
            // several detail rows, one per field.
            modelBuilder.Entity<PasoAPensionadoDestinoDet_MPP>().ToTable("PASOAPENSIONADODESTINODET_TPP").HasKey(m => new { m.CODTIPOPRESTACIONLIQ, m.CODTIPOPRESTACION, m.TIPOPERSONA, m.DESTINO, m.DESTINOCAMPO, m.CODTIPOTRAMITE });
            modelBuilder.Entity<Empleado_MPP>().ToTable("EMPLEADO_TPP").HasKey(m => m.CODEMPLEADO);
            modelBuilder.Entity<Vinculacion_MPP>().ToTable("VINCULACION_TPP").HasKey(m => m.NUMVINCULACION);
            modelBuilder.Entity<VinculacionDet_MPP>().ToTable("VINCULACIONDET_TPP").HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET });
            modelBuilder.Entity<Pension_MPP>().ToTable("PENSION_TPP").HasKey(m => m.CODPENSION);
            // Keyed by NUMVINCULACION, the same key as Vinculacion_MPP, so the context allows one
            // pensioner per employment link; two rows sharing a link number cannot be tracked
            // together.
            modelBuilder.Entity<Pensionado_MPP>().ToTable("PENSIONADO_TPP").HasKey(m => m.NUMVINCULACION);
            // Also keyed only by NUMVINCULACION, so the model holds one representative per link.
            modelBuilder.Entity<PensionadoRepresentante_MPP>().ToTable("PENSIONADOREPRESENTANTE_TPP").HasKey(m => m.NUMVINCULACION);
            modelBuilder.Entity<PasoAPensionadoTabla_MPP>().ToTable("PASOAPENSIONADOTABLA_TPP").HasKey(m => m.TABLA);
            modelBuilder.Entity<TipoPrestacion_MPP>().ToTable("TIPOPRESTACION_TPP").HasKey(m => m.CODTIPOPRESTACION);
            modelBuilder.Entity<PensionadoTipo_MH>().ToTable("PENSIONADOTIPO_TH").HasKey(m => m.CODPENSIONADOTIPO);
            modelBuilder.Entity<TipoDocumento_MPP>().ToTable("TIPODOCUMENTO_TPP").HasKey(m => m.CODTIPODOCUMENTO);
            // Registry rows are identified by document number alone, so two rows with the same
            // number map to one entity.
            modelBuilder.Entity<Registraduria_MH>().ToTable("REGISTRADURIA_TH").HasKey(m => m.NUMDOCUMENTO);
            modelBuilder.Entity<CuentaBancaria_MPP>().ToTable("CUENTASBANCARIAS_TPP").HasKey(m => m.CODCUENTABANCARIA);
            modelBuilder.Entity<EstadoCuentaBancaria_MPP>().ToTable("ESTADOCUENTABANCARIA_TPP").HasKey(m => m.CODESTADOCUENTABANCARIA);
            // The DbSet for this type is named Banco_MH, so queries go through that property name
            // rather than the type name.
            modelBuilder.Entity<Banco_MPE>().ToTable("BANCO_TH").HasKey(m => m.CODBANCO );
            // A branch is identified by its code together with its bank code, so the same branch
            // code may appear under different banks; Find takes the branch first, then the bank.
            modelBuilder.Entity<BancoSucursal_MH>().ToTable("BANCOSUCURSAL_TH").HasKey(m => new { m.CODBANCOSUCURSAL, m.CODBANCO });
            modelBuilder.Entity<CuentaTipo_MPE>().ToTable("CUENTATIPO_TPP").HasKey(m => m.CODCUENTATIPO);
            modelBuilder.Entity<Ciudad_MH>().ToTable("CIUDAD_TH").HasKey(m => m.CODCIUDAD);
            modelBuilder.Entity<CentroCosto_MPP>().ToTable("CENTROCOSTO_TPP").HasKey(m => m.CODCENTROCOSTO);
            modelBuilder.Entity<VinculacionEstado_MPP>().ToTable("VINCULACIONESTADO_TPP").HasKey(m => m.CODVINCULACIONESTADO);
            // Runs after the mappings above and keeps the configuration defined in HGContextoBase.
            base.OnModelCreating(modelBuilder);
        }
    }
}
