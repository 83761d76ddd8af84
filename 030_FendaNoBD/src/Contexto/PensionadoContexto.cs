/*
 * Maps liquidation, pension, bonding, bank and configuration entities to database tables and one
 * view for Entity Framework Core, setting each one's key. The constructor only forwards its
 * options and audit info to DbContextoBase. OnModelCreating first sets table or view names,
 * composite keys and one decimal column type, then calls the base method last. No relationships
 * are configured here, so only the tables and keys declared below are fixed by this context.
 */
using Microsoft.EntityFrameworkCore;
using System.Reflection.Metadata;
using FendaNo.Modelo.Pensionado;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.AH;
using Vinculacion_MPP = FendaNo.Modelo.Pensionado.Vinculacion_MPP;
using VinculacionDet_MPP = FendaNo.Modelo.Pensionado.VinculacionDet_MPP;
using Configuracion2_MH = FendaNo.Modelo.AH.Configuracion2_MH;

namespace FendaNo.BD.Contexto
{
    public class PensionadoContexto : DbContextoBase
    {
       

        /// <summary>
        /// The options are typed to PensionadoContexto, so dependency injection must register
        /// options for this exact context; auditoriaInfo is passed to the base unchanged.
        /// </summary>
        public PensionadoContexto(DbContextOptions<PensionadoContexto> options, AuditoriaInfo_M auditoriaInfo)
            : base(options, auditoriaInfo)
        { }

        #region MODELOS

        #region MODELOS PENSIONADO
        // liquidacion
        public DbSet<Liquidacion_MCL> Liquidacion_MCL { get; set; }
        /// <summary>
        /// Both liquidation-base entities lead their keys with NUMVINCULACION and CODNOMINA; the
        /// process variant adds CODPROCESOLIQUIDACIONDET as a third key part.
        /// </summary>
        public DbSet<LiquidacionBaseProceso_MCL> LiquidacionBaseProceso_MCL { get; set; }
        public DbSet<LiquidacionBase_MCL> LiquidacionBase_MCL { get; set; }
        public DbSet<ProcesoLiquidacionDet_MCL> ProcesoLiquidacionDet_MCL { get; set; }

        //PPP
        public DbSet<Empleado_MVPP> Empleado_MVPP { get; set; }
        public DbSet<Pensionado_MPP> Pensionado_MPP { get; set; }
        public DbSet<Pension_MPP> Pension_MPP { get; set; }
        /// <summary>
        /// The using aliases at the top pin these two sets to the FendaNo.Modelo.Pensionado types,
        /// whatever the other imported namespaces contain.
        /// </summary>
        public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }
        public DbSet<VinculacionTipo_MPP> VinculacionTipo_MPP { get; set; }
        public DbSet<VinculacionDet_MPP> VinculacionDet_MPP { get; set; }
        public DbSet<Banco_MH> Banco_MH { get; set; }
        #endregion MODELO DE PENSIONADO

        #region MODELOS LIQUIDACION
        public DbSet<Esquema_MCL> Esquema_MCL { get; set; }
        public DbSet<Concepto_MCL> Concepto_MCL { get; set; }
        #endregion MODELOS LIQUIDACION

        #region MODELOS PARTICULARES
        public DbSet<TipoPrestacion_MPP> TipoPrestacion_MPP { get; set; }
        public DbSet<PensionadoRepresentante_MPP> PensionadoRepresentante_MPP { get; set; }
        public DbSet<Empleado_MPP> Empleado_MPP { get; set; }
        public DbSet<CuentaBancaria_MPP> CuentaBancaria_MPP { get; set; }
        public DbSet<BancoSucursal_MPP> BancoSucursal_MPP { get; set; }
        public DbSet<PensionTipo_MPP> PensionTipo_MPP { get; set; }
        public DbSet<TipoTramite_MPE> TipoTramite_MPE { get; set; }
        public DbSet<VinculacionEstado_MPP> VinculacionEstado_MPP { get; set; }
        public DbSet<Peticion_MPE> Peticion_MPE { get; set; }
        #endregion

        #region MODELOS ADMINISTRACION HUMANO  
        /// <summary>
        /// The alias at the top resolves this to FendaNo.Modelo.AH.Configuracion2_MH.
        /// </summary>
        public DbSet<Configuracion2_MH> Configuracion2_MH { get; set; }

        #endregion MODELOS ADMINISTRACIÓN HUMANO
        #endregion MODELOS

        /// <summary>
        /// Each entity gets its table or view name and key here; a name must match the database
        /// object exactly, or queries fail at run time.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            #region MODELOS

            #region MODELOS PENSIONADO

            // A liquidation row is identified by all seven columns together, so two rows that
            // match on the first six but have SECUENCIA 1 and 2 are distinct, and saving a second
            // row equal in all seven fails.
            modelBuilder.Entity<Liquidacion_MCL>().
                ToTable("LIQUIDACION_TCL").
                HasKey(m => new { m.NUMVINCULACION, m.CODCONCEPTO, m.FECHA, m.CODPROCEDENCIA, m.CODNOMINA, m.CLASECONCEPTO, m.SECUENCIA });
            // Precision 17 with scale 7 leaves 10 digits before the decimal point, so the largest
            // storable magnitude is 9999999999.9999999.
            modelBuilder.Entity<Liquidacion_MCL>().Property(b => b.VALOR).HasColumnType("decimal(17, 7)");

            modelBuilder.Entity<LiquidacionBaseProceso_MCL>().
                ToTable("LIQUIDACIONBASEPROCESO_TCL").
                HasKey(m => new { m.NUMVINCULACION, m.CODNOMINA, m.CODPROCESOLIQUIDACIONDET });

            modelBuilder.Entity<LiquidacionBase_MCL>().
                ToTable("LIQUIDACIONBASE_TCL").
                HasKey(m => new { m.NUMVINCULACION, m.CODNOMINA });

            modelBuilder.Entity<ProcesoLiquidacionDet_MCL>().
               ToTable("PROCESOLIQUIDACIONDET_TCL").
               HasKey(m => new { m.CODNOMINA, m.CODPROCESOLIQUIDACIONDET });

            #region MODELOS PPP

            // Mapped with ToView, so migrations do not create or change EMPLEADO_VIPP; the key on
            // CODEMPLEADO still lets EF track and identify rows read from it.
            modelBuilder.Entity<Empleado_MVPP>().
                ToView("EMPLEADO_VIPP").
                HasKey(m => new { m.CODEMPLEADO });

            // Pensionado, Vinculacion and PensionadoRepresentante are each keyed only by
            // NUMVINCULACION, so each table allows one row per bonding number.
            modelBuilder.Entity<Pensionado_MPP>().
                ToTable("PENSIONADO_TPP").
                HasKey(m => m.NUMVINCULACION);

            modelBuilder.Entity<Pension_MPP>().
                ToTable("PENSION_TPP").
                HasKey(m => m.CODPENSION);

            modelBuilder.Entity<Vinculacion_MPP>().
                ToTable("VINCULACION_TPP").
                HasKey(m => m.NUMVINCULACION);

            modelBuilder.Entity<VinculacionTipo_MPP>().
                ToTable("VINCULACIONTIPO_TPP").
                HasKey(m => m.CODVINCULACIONTIPO);

            modelBuilder.Entity<VinculacionDet_MPP>().
                ToTable("VINCULACIONDET_TPP").
                HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET });

            modelBuilder.Entity<Banco_MH>().
                ToTable("BANCO_TH").
                HasKey(m => new { m.CODBANCO });

            #endregion MODELS

            #endregion MODELOS PENSIONADO

            #region MODELOS LIQUIDACION

            modelBuilder.Entity<Esquema_MCL>().
                ToTable("ESQUEMA_TCL").
                HasKey(m => new { m.CODESQUEMA });

            modelBuilder.Entity<Concepto_MCL>().
                ToTable("CONCEPTO_TCL").
                HasKey(m => new { m.CODCONCEPTO });

            #endregion MODELOS LIQUIDACION

            #region MODELOS PARTICULARES

            modelBuilder.Entity<TipoPrestacion_MPP>().
                ToTable("TIPOPRESTACION_TPP").
                HasKey(m => new { m.CODTIPOPRESTACION });

            modelBuilder.Entity<PensionadoRepresentante_MPP>().
                ToTable("PENSIONADOREPRESENTANTE_TPP").
                HasKey(m => new { m.NUMVINCULACION });

            modelBuilder.Entity<Empleado_MPP>().
                ToTable("EMPLEADO_TPP").
                HasKey(m => new { m.CODEMPLEADO });

            // The table name is plural while the entity is singular. Key parts follow the order
            // written, so a Find call must pass CODCUENTABANCARIA first, then NUMVINCULACION.
            modelBuilder.Entity<CuentaBancaria_MPP>().
                ToTable("CUENTASBANCARIAS_TPP").
                HasKey(m => new { m.CODCUENTABANCARIA, m.NUMVINCULACION });

            // A branch is unique only together with its bank, so the same CODBANCOSUCURSAL may
            // repeat under different CODBANCO values.
            modelBuilder.Entity<BancoSucursal_MPP>().
               ToTable("BANCOSUCURSAL_TH").
               HasKey(m => new { m.CODBANCOSUCURSAL, m.CODBANCO });

            modelBuilder.Entity<PensionTipo_MPP>().
               ToTable("PENSIONTIPO_TH").
               HasKey(m => new { m.CODPENSIONTIPO });

            modelBuilder.Entity<TipoTramite_MPE>().
               ToTable("TIPOTRAMITE_TPE").
               HasKey(m => new { m.CODTIPOTRAMITE });

            modelBuilder.Entity<VinculacionEstado_MPP>().
               ToTable("VINCULACIONESTADO_TPP").
               HasKey(m => new { m.CODVINCULACIONESTADO });

            modelBuilder.Entity<Peticion_MPE>().
               ToTable("PETICION_TH").
               HasKey(m => new { m.CODPETICION });

            #endregion MODELOS PARTICULARES

            #region MODELOS ADMINISTRACION HUMANO
            modelBuilder.Entity<Configuracion2_MH>().
                ToTable("CONFIGURACION2_TH").
                HasKey(m => new { m.CODCONFIGURACION });

            #endregion MODELOS ADMINISTRACIÓN HUMANO
            #endregion MODELOS

            // The base method runs after the mappings above, so any configuration it applies to
            // these same entities is applied later and wins where settings conflict.
            base.OnModelCreating(modelBuilder);
            
        }
    }
}
