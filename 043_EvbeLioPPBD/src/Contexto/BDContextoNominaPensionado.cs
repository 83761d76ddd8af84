using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;

using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using Pensionado_MPP = FendaNo.Modelo.Pensionado.Pensionado_MPP;
using PensionadoRepresentante_MPP = FendaNo.Modelo.Pensionado.PensionadoRepresentante_MPP;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using Vinculacion_MPP = FendaNo.Modelo.PE.PEParticular.Vinculacion_MPP;
using TipoPrestacion_MPE = FendaNo.Modelo.PE.TipoPrestacion_MPE;
using TipoPrestacion_MPP = FendaNo.Modelo.PP.TO.TipoPrestacion_MPP_TO;
using VariableEsquema_MCL = EvbeLio.CL.Modelo.VariableEsquema_MCL;
using InformacionBancaria_MPP = FendaNo.Modelo.Pensionado.InformacionBancaria_MPP;
using SitLaboral_MPP = FendaNo.Modelo.PE.PEParticular.SituacionLaboral_MPP;
using PensionadoTipo_MH = FendaNo.Modelo.PP.TO.PensionadoTipo_MH_TO;
using CuentaTipo_MPE = FendaNo.Modelo.PE.TO.CuentaTipo_MPE_TO;
using TipoDocumento_MPP = FendaNo.Modelo.PE.TipoDocumento_MPP;
using Departamento_MH = FendaNo.Modelo.PE.Departamento_MH;
using Dependencia_MPE = FendaNo.Modelo.PE.Dependencia_MPE;
using CausaRetiro_MPP = EvbeLio.PE.Modelo.CausaRetiro_MPP;
using Parentesco_MPP = FendaNo.Modelo.PP.TO.Parentesco_MPP_TO;
using Ciudad_MH = EvbeLio.FM.Modelo.Ciudad_MH;
using UltimaVinDet_MVPP = EvbeLio.PP.Modelo.UltimaVinDet_MVPP;
using UltimaVinDetEmpleado_MVPP = EvbeLio.PP.Modelo.UltimaVinDetEmpleado_MVPP;
using PensionadoLog_MPP = EvbeLio.PP.Modelo.PensionadoLog_MPP;
using PensionadoRepresentante_H_MPP = EvbeLio.PP.Modelo.PensionadoRepresentante_H_MPP;

namespace EvbeLio.PP.BD.Contexto
{
    /// <summary>
    /// Clase que representa el contexto de la base
    /// </summary>
    public class BDContextoNominaPensionado : HGContextoBase
    {
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        public BDContextoNominaPensionado(Motor motor)
            : base(motor)
        {
            // Turns off Entity Framework's database initializer, so the context never creates,
            // checks or changes the schema; without this the default initializer would try to
            // create the database on first use. Tables and views must already exist with the names
            // and keys mapped below.
            Database.SetInitializer<BDContextoNominaPensionado>(null);
        }

        /// <summary>
        /// Lista de registros de la tabla PENSIONADO
        /// </summary>
        public DbSet<Pensionado_MPP> Pensionado_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla PENSION
        /// </summary>
        public DbSet<Modelo.Pension_MPP> Pension_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla PENSIONADOREPRESENTANTE
        /// </summary>
        public DbSet<PensionadoRepresentante_MPP> PensionadoRepresentante_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla PENSIONADOREPRESENTANTE_H
        /// </summary>
        public DbSet<PensionadoRepresentante_H_MPP> PensionadoRepresentante_H_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla EMPLEADO
        /// </summary>
        public DbSet<Empleado_MPP> Empleado_MPP { get; set; }

        /// <summary>
        /// Employee records read through EMPLEADO_VIPP, keyed by CODEMPLEADO.
        /// </summary>
        public DbSet<Modelo.Empleado_MVPP> Empleado_MVPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla VINCULACION
        /// </summary>
        public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }

        /// <summary>
        /// Links read through VINCULACION_VIPP, keyed by NUMVINCULACION.
        /// </summary>
        public DbSet<Modelo.Vinculacion_MVPP> Vinculacion_MVPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla VINCULACIONESTADO
        /// </summary>
        public DbSet<Modelo.VinculacionEstado_MPP> VinculacionEstado_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla VINCULACIONDET
        /// </summary>
        public DbSet<Modelo.VinculacionDet_MPP> VinculacionDet_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla TIPOPRESTACION
        /// </summary>
        public DbSet<TipoPrestacion_MPE> TipoPrestacion_MPE { get; set; }

        /// <summary>
        /// Lista de registros de la tabla TIPOPRESTACION
        /// </summary>
        public DbSet<TipoPrestacion_MPP> TipoPrestacion_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla VARIABLEESQUEMA
        /// </summary>
        public DbSet<VariableEsquema_MCL> VariableEsquema_MCL { get; set; }

        /// <summary>
        /// Lista de registros de la tabla VINDETLOG
        /// </summary>
        public DbSet<Modelo.VinDetLog_MPP> VinDetLog_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla INFORMACIONBANCARIA
        /// </summary>
        public DbSet<InformacionBancaria_MPP> InformacionBancaria_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla SITUACIONLABORAL
        /// </summary>
        public DbSet<SitLaboral_MPP> SitLaboral_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla PENSIONADOTIPO
        /// </summary>
        public DbSet<PensionadoTipo_MH> PensionadoTipo_MH { get; set; }

        /// <summary>
        /// Lista de registros de la tabla BANCO
        /// </summary>
        public DbSet<PE.Modelo.Banco_MPE> Banco_MH { get; set; }

        /// <summary>
        /// Lista de registros de la tabla CUENTATIPO
        /// </summary>
        public DbSet<CuentaTipo_MPE> CuentaTipo_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla TIPODOCUMENTO
        /// </summary>
        public DbSet<TipoDocumento_MPP> TipoDocumento_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla DEPARTAMENTO
        /// </summary>
        public DbSet<Departamento_MH> Departamento_MH { get; set; }

        /// <summary>
        /// Lista de registros de la tabla BANCOSUCURSAL
        /// </summary>
        public DbSet<Modelo.BancoSucursal_MH> BancoSucursal_MH { get; set; }

        /// <summary>
        /// Lista de registros de la tabla DEPENDENCIA
        /// </summary>
        public DbSet<Dependencia_MPE> Dependencia_MPE { get; set; }

        /// <summary>
        /// Lista de registros de la tabla CAUSARETIRO
        /// </summary>
        public DbSet<CausaRetiro_MPP> CausaRetiro_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla CENTROCOSTO
        /// </summary>
        public DbSet<Modelo.CentroCosto_MPP> CentroCosto_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla ULTIMAVINDET
        /// </summary>
        public DbSet<UltimaVinDet_MVPP> UltimaVinDet_MVPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla ULTIMAVINDETEMPLEADO
        /// </summary>
        public DbSet<UltimaVinDetEmpleado_MVPP> UltimaVinDetEmpleado_MVPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla VINCULACIONNOVEDAD
        /// </summary>
        public DbSet<Modelo.VinculacionNovedad_MPP> VinculacionNovedad_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla ACTIVACIONSUSPENSION
        /// </summary>
        public DbSet<Modelo.ActivacionSuspension_MVPP> ActivacionSuspension_MVPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla REVERSARNOMINA
        /// </summary>
        public DbSet<ReversarNomina_MPP> ReversarNomina_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla EstadoRepresentante
        /// </summary>
        public DbSet<Modelo.EstadoRepresentante_MPP> EstadoRepresentante_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla LIQUIDACION
        /// </summary>
        public DbSet<CL.Modelo.Liquidacion_MCL> Liquidacion_MCL { get; set; }

        /// <summary>
        /// Lista de registros de la tabla LIQUIDACIONBASEPROCESO
        /// </summary>
        public DbSet<FM.Modelo.LiquidacionBaseProceso_MCL> LiquidacionBaseProceso_MCL { get; set; }

        /// <summary>
        /// Lista de registros de la tabla CUENTASBANCARIAS
        /// </summary>
        public DbSet<Modelo.CuentaBancaria_MPP> CuentaBancaria_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla NovPeriodica
        /// </summary>
        public DbSet<CL.Modelo.NovPeriodica_MCL> NovPeriodica_MCL { get; set; }

        /// <summary>
        /// Lista de registros de la tabla EMBARGOESTADO
        /// </summary>
        public DbSet<Modelo.EmbargoEstado_MPP> EmbargoEstado_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla ACRECIMIENTOS
        /// </summary>
        public DbSet<Modelo.Acrecimientos_MPP> Acrecimientos_MPP { get; set; }

        /// <summary>
        /// Lista de registros de la tabla ACRECIMIENTODOC
        /// </summary>
        public DbSet<Modelo.AcrecimientoDoc_MPP> AcrecimientoDoc_MPP { get; set; }
        /// <summary>
        /// Lista de registros de la tabla MOTIVOACRECIMIENTO
        /// </summary>
        public DbSet<Modelo.MotivoAcrecimiento_MPP> MotivoAcrecimiento_MPP { get; set; }
        /// <summary>
        /// Lista de registros de la tabla NOVEDADACRECIMIENTO
        /// </summary>
        public DbSet<Modelo.NovedadAcrecimiento_MPP> NovedadAcrecimiento_MPP { get; set; }
        /// <summary>
        /// Lista de registros de la tabla PARENTESCO
        /// </summary>
        public DbSet<Parentesco_MPP> Parentesco_MPP { get; set; }
        /// <summary>
        /// Lista de registros de la tabla ESTADOCIVIL
        /// </summary>
        public DbSet<Modelo.EstadoCivil_MPP> EstadoCivil_MPP { get; set; }

        /// <summary>
        /// Users mapped to USUARIO_TH, keyed by USUARIO.
        /// </summary>
        public DbSet<FM.Modelo.Usuario_MH> Usuario_MH { get; set; }

        /// <summary>
        /// Role assignments per user, mapped to ROLUSUARIO_TH.
        /// </summary>
        public DbSet<FM.Modelo.RolUsuario_MH> RolUsuario_MH { get; set; }

        /// <summary>
        /// Actions mapped to ACCIONOBJETO_TH, keyed by CODACCION.
        /// </summary>
        public DbSet<HG.Modelo.AccionObjeto_MH> AccionObjeto_MH { get; set; }

        /// <summary>
        /// Role and action pairs mapped to ROLACCION_TH.
        /// </summary>
        public DbSet<HG.Modelo.RolAccion_MH> RolAccion_MH { get; set; }

        /// <summary>
        /// Pensioner log rows mapped to PENSIONADOLOG_TPP.
        /// </summary>
        public DbSet<PensionadoLog_MPP> PensionadoLog_MPP { get; set; }

        /// <summary>
        /// Cities mapped to CIUDAD_TH, keyed by CODCIUDAD.
        /// </summary>
        public DbSet<Ciudad_MH> Ciudad_MH { get; set; }

        /// <summary>
        /// Configura los tipos de entidades detectadas
        /// </summary>
        /// <param name="modelBuilder">Constructor del modelo</param>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Keyed by NUMVINCULACION, the same key as VINCULACION_TPP, so there is at most one
            // pensioner row per link.
            modelBuilder.Entity<Pensionado_MPP>().ToTable("PENSIONADO_TPP")
                                                        .HasKey(m => m.NUMVINCULACION);

            // Key column names here do not follow the Id convention of Entity Framework, so every
            // entity needs an explicit HasKey. Without one, building the model fails.
            modelBuilder.Entity<Modelo.Pension_MPP>().ToTable("PENSION_TPP")
                                                     .HasKey(m => new { m.CODPENSION });
            // Without HasPrecision, Entity Framework 6 uses decimal(18,2) and would round to two
            // decimals on save. At (8,6) the column holds 2 integer and 6 fractional digits, e.g.
            // 12.345678, with 99.999999 as the largest value.
            modelBuilder.Entity<Modelo.Pension_MPP>().Property(m => m.PORCENTAJECUOTAPARTE).HasPrecision(8, 6);
            // Precision (15,5) allows 10 integer and 5 fractional digits, e.g. 1234567890.12345.
            // Values with more fractional digits are rounded to five when sent to the column.
            modelBuilder.Entity<Modelo.Pension_MPP>().Property(m => m.VALORCUOTAPARTE).HasPrecision(15, 5);

            // Keyed by NUMVINCULACION alone, which allows a single representative row per link.
            // Several rows for one link belong in the history table below.
            modelBuilder.Entity<PensionadoRepresentante_MPP>().ToTable("PENSIONADOREPRESENTANTE_TPP")
                                                                     .HasKey(m => new { m.NUMVINCULACION });

            // History rows are told apart by CONSECUTIVO, so one link can have many representative
            // entries.
            modelBuilder.Entity<PensionadoRepresentante_H_MPP>().ToTable("PENSIONADOREPRESENTANTE_H_TPP")
                                                                       .HasKey(m => new { m.NUMVINCULACION, m.CONSECUTIVO });

            modelBuilder.Entity<Empleado_MPP>().ToTable("EMPLEADO_TPP")
                                                      .HasKey(m => m.CODEMPLEADO);

            // This type and Empleado_MPP share CODEMPLEADO but are separate entity types. Each has
            // its own change tracking, so an edit tracked on one is not reflected in the other
            // within the same context.
            modelBuilder.Entity<Modelo.Empleado_MVPP>().ToTable("EMPLEADO_VIPP")
                                                      .HasKey(m => m.CODEMPLEADO);

            modelBuilder.Entity<Vinculacion_MPP>().ToTable("VINCULACION_TPP")
                                                        .HasKey(m => m.NUMVINCULACION);

            // Separate entity type over VINCULACION_VIPP with the same key as VINCULACION_TPP.
            // Entities loaded from one are tracked apart from the other.
            modelBuilder.Entity<Modelo.Vinculacion_MVPP>().ToTable("VINCULACION_VIPP")
                                                        .HasKey(m => m.NUMVINCULACION);

            modelBuilder.Entity<Modelo.VinculacionEstado_MPP>().ToTable("VINCULACIONESTADO_TPP")
                                                               .HasKey(m => new { m.CODVINCULACIONESTADO });

            // Detail rows are unique by link plus VINCULACIONDET. Find takes them in that order.
            modelBuilder.Entity<Modelo.VinculacionDet_MPP>().ToTable("VINCULACIONDET_TPP")
                                                            .HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET });

            // TIPOPRESTACION_TPE and TIPOPRESTACION_TPP are mapped to separate types with the same
            // key column name. Rows in one table are not visible through the other DbSet.
            modelBuilder.Entity<TipoPrestacion_MPE>().ToTable("TIPOPRESTACION_TPE")
                                                            .HasKey(m => new { m.CODTIPOPRESTACION });

            modelBuilder.Entity<TipoPrestacion_MPP>().ToTable("TIPOPRESTACION_TPP")
                                                            .HasKey(m => new { m.CODTIPOPRESTACION });

            // A variable can have several rows, told apart by SECUENCIA.
            modelBuilder.Entity<VariableEsquema_MCL>().ToTable("VARIABLEESQUEMA_TCL")
                                                             .HasKey(m => new { m.CODVARIABLE, m.SECUENCIA });

            modelBuilder.Entity<Modelo.VinDetLog_MPP>().ToTable("VINDETLOG_TPP")
                                                       .HasKey(m => new { m.CODVINDETLOG });

            // A bank account row is unique by employee and account number together, so one
            // employee can hold several accounts.
            modelBuilder.Entity<InformacionBancaria_MPP>().ToTable("INFORMACIONBANCARIA_TPP")
                                                         .HasKey(m => new { m.CODEMPLEADO, m.NUMCUENTA });

            modelBuilder.Entity<SitLaboral_MPP>().ToTable("SITUACIONLABORAL_TPP")
                                                        .HasKey(m => new { m.CODSITUACIONLABORAL});

            modelBuilder.Entity<PensionadoTipo_MH>().ToTable("PENSIONADOTIPO_TH")
                                                           .HasKey(m => new { m.CODPENSIONADOTIPO });

            modelBuilder.Entity<PE.Modelo.Banco_MPE>().ToTable("BANCO_TH")
                                                   .HasKey(m => new { m.CODBANCO});

            modelBuilder.Entity<CuentaTipo_MPE>().ToTable("CUENTATIPO_TPP")
                                                        .HasKey(m => new { m.CODCUENTATIPO});

            modelBuilder.Entity<TipoDocumento_MPP>().ToTable("TIPODOCUMENTO_TPP")
                                                        .HasKey(m => new { m.CODTIPODOCUMENTO});

            modelBuilder.Entity<Departamento_MH>().ToTable("DEPARTAMENTO_TH")
                                                        .HasKey(m => new { m.CODDEPARTAMENTO });

            // The key order is branch first, then bank, so Find must be called as
            // Find(codBancoSucursal, codBanco). Swapping the order in a call matches a different
            // row or none.
            modelBuilder.Entity<Modelo.BancoSucursal_MH>().ToTable("BANCOSUCURSAL_TH")
                                                        .HasKey(m => new { m.CODBANCOSUCURSAL, m.CODBANCO }); ;

            modelBuilder.Entity<Dependencia_MPE>().ToTable("DEPENDENCIA_TEO")
                                                        .HasKey(m => m.CODDEPENDENCIA);

            modelBuilder.Entity<CausaRetiro_MPP>().ToTable("CAUSARETIRO_TPP")
                                                        .HasKey(m => m.CODCAUSARETIRO);

            modelBuilder.Entity<PP.Modelo.CentroCosto_MPP>().ToTable("CENTROCOSTO_TPP")
                                                        .HasKey(m => m.CODCENTROCOSTO);

            // Declares NUMVINCULACION as the key of this view, so Entity Framework expects at most
            // one row per link. If the view ever returned two rows with the same key, both would
            // come back as the first materialized instance within a context.
            modelBuilder.Entity<UltimaVinDet_MVPP>().ToTable("ULTIMAVINDET_VPP")
                                                             .HasKey(m => m.NUMVINCULACION);

            // Same rule for this view: one row per CODEMPLEADO, or duplicates collapse into one
            // entity instance.
            modelBuilder.Entity<UltimaVinDetEmpleado_MVPP>().ToTable("ULTIMAVINDETEMPLEADO_VPP")
                                                             .HasKey(m => m.CODEMPLEADO);

            modelBuilder.Entity<PP.Modelo.VinculacionNovedad_MPP>().ToTable("VINCULACIONNOVEDAD_TPP")
                                                                   .HasKey(m => new { m.CODVINCULACIONNOVEDAD });

            // Keyed by NUMVINCULACION alone, so this view must yield a single row per link for
            // results to be read correctly.
            modelBuilder.Entity<Modelo.ActivacionSuspension_MVPP>().ToTable("ACTIVACIONSUSPENSION_VPP")
                                                                   .HasKey(m => new { m.NUMVINCULACION });


            modelBuilder.Entity<ReversarNomina_MPP>().ToTable("REVERSARNOMINA_TPP")
                                                     .HasKey(m => new { m.CODREVERSONOMINA});

            modelBuilder.Entity<Modelo.EstadoRepresentante_MPP>().ToTable("ESTADOREPRESENTANTE_TPP")
                                                        .HasKey(m => new { m.CODESTADOREPRESENTANTE });

            // Six-part key: a settlement row is unique only by link, concept, source, payroll,
            // sequence and concept class together. DbSet.Find needs all six values in this exact
            // order.
            modelBuilder.Entity<CL.Modelo.Liquidacion_MCL>().ToTable("LIQUIDACION_TCL")
                                                            .HasKey(m => new { m.NUMVINCULACION, m.CODCONCEPTO, m.CODPROCEDENCIA, m.CODNOMINA, m.SECUENCIA, m.CLASECONCEPTO });

            // Unique by link, payroll and process detail, in that order for Find.
            modelBuilder.Entity<FM.Modelo.LiquidacionBaseProceso_MCL>().ToTable("LIQUIDACIONBASEPROCESO_TCL")
                                                            .HasKey(m => new { m.NUMVINCULACION, m.CODNOMINA, m.CODPROCESOLIQUIDACIONDET });

            // Three-part key; the same account code may repeat across links or document numbers.
            modelBuilder.Entity<PP.Modelo.CuentaBancaria_MPP>().ToTable("CUENTASBANCARIAS_TPP")
                                                             .HasKey(m => new { m.CODCUENTABANCARIA, m.NUMVINCULACION, m.NUMERODOCUMENTO });


            // Periodic entries for one link and concept are told apart by SECUENCIANOVPERIODICA.
            modelBuilder.Entity<CL.Modelo.NovPeriodica_MCL>().ToTable("NOVPERIODICA_TCL")
                                                      .HasKey(m => new { m.NUMVINCULACION, m.CODCONCEPTO, m.SECUENCIANOVPERIODICA });

            modelBuilder.Entity<PP.Modelo.EmbargoEstado_MPP>().ToTable("EMBARGOESTADO_TPP")
                                                            .HasKey(m => new { m.CODEMBARGOESTADO });

            modelBuilder.Entity<PP.Modelo.Acrecimientos_MPP>().ToTable("ACRECIMIENTOS_TPP")
                                                             .HasKey(m => new { m.CODACRECIMIENTO });
            // Uses the same key column name as ACRECIMIENTOS_TPP, so this table holds at most one
            // row per CODACRECIMIENTO value.
            modelBuilder.Entity<PP.Modelo.AcrecimientoDoc_MPP>().ToTable("ACRECIMIENTODOC_TPP")
                                                             .HasKey(m => new { m.CODACRECIMIENTO });
            modelBuilder.Entity<PP.Modelo.MotivoAcrecimiento_MPP>().ToTable("MOTIVOACRECIMIENTO_TPP")
                                                              .HasKey(m => new { m.CODMOTIVOACRECIMIENTO });
            modelBuilder.Entity<PP.Modelo.NovedadAcrecimiento_MPP>().ToTable("NOVEDADACRECIMIENTO_TPP")
                                                              .HasKey(m => new { m.CODNOVEDAD });
            modelBuilder.Entity<Parentesco_MPP>().ToTable("PARENTESCO_TPP")
                                                             .HasKey(m => new { m.CODPARENTESCO });

            modelBuilder.Entity<PP.Modelo.EstadoCivil_MPP>().ToTable("ESTADOCIVIL_TPP")
                                                            .HasKey(m => new { m.CODESTADOCIVIL });

            modelBuilder.Entity<FM.Modelo.Usuario_MH>().ToTable("USUARIO_TH")
                                                        .HasKey(m => new { m.USUARIO });

            // Composite key of role and user, so one user can hold several roles but each pair
            // appears only once.
            modelBuilder.Entity<FM.Modelo.RolUsuario_MH>().ToTable("ROLUSUARIO_TH")
                                                        .HasKey(m => new { m.ROL, m.USUARIO });

            modelBuilder.Entity<HG.Modelo.AccionObjeto_MH>().ToTable("ACCIONOBJETO_TH")
                                                        .HasKey(m => new { m.CODACCION });

            // Each role and action pair appears once. Find takes the role first.
            modelBuilder.Entity<HG.Modelo.RolAccion_MH>().ToTable("ROLACCION_TH")
                                                        .HasKey(m => new { m.ROL, m.CODACCION });

            // Log rows for one link are told apart by CONSECUTIVO.
            modelBuilder.Entity<PensionadoLog_MPP>().ToTable("PENSIONADOLOG_TPP")
                                                        .HasKey(m => new { m.NUMVINCULACION, m.CONSECUTIVO });

            modelBuilder.Entity<Ciudad_MH>().ToTable("CIUDAD_TH")
                                                   .HasKey(m => new { m.CODCIUDAD });

            base.OnModelCreating(modelBuilder);
        }
    }
}
