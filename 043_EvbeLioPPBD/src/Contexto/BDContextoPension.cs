/*
 * Defines an Entity Framework 6 context for pension data. It exposes one DbSet per entity and,
 * when EF builds the model, binds each entity type to an explicit upper-case table name and
 * primary key. The constructor passes the Motor to HGContextoBase and turns off database
 * initialization, so the context reads and writes existing tables and never creates or migrates
 * them. Several entity types come from other modules through the using aliases, which is why some
 * set names differ from their type or table names. EF6 runs OnModelCreating once per context type
 * and caches the resulting model for later instances.
 */
using Oracle.ManagedDataAccess.Client;
using EvbeLio.CL.Modelo;
using EvbeLio.EO.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using System.Data.Common;
using System.Data.Entity;
using EvbeLio.GE.Modelo;
using EvbeLio.PE.Modelo;
using Pensionado_MPP = FendaNo.Modelo.Pensionado.Pensionado_MPP;
using PensionadoRepresentante_MPP = FendaNo.Modelo.Pensionado.PensionadoRepresentante_MPP;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using TipoPrestacion_MPE = FendaNo.Modelo.PE.TipoPrestacion_MPE;
using TipoPrestacion_MPP = FendaNo.Modelo.PP.TO.TipoPrestacion_MPP_TO;
using PensionadoTipo_MH = FendaNo.Modelo.PP.TO.PensionadoTipo_MH_TO;
using CuentaTipo_MPE = FendaNo.Modelo.PE.TO.CuentaTipo_MPE_TO;
using TipoDocumento_MPP = FendaNo.Modelo.PE.TipoDocumento_MPP;
using TablaAjusteDet_MCL = FendaNo.Modelo.PE.TablaAjusteDet_MCL;
using Novedad_MFM_PP = FendaNo.Modelo.FM.Novedad_MFM;
using NovedadVinculacionPension_MFM = FendaNo.Modelo.FM.NovedadVinculacionPension_MFM;
using NovPeriodica_MFM = FendaNo.Modelo.FM.NovPeriodica_MFM;
using Ciudad_MH = FendaNo.Modelo.PE.Ciudad_MH;
using Vinculacion_MPP = FendaNo.Modelo.PE.PEParticular.Vinculacion_MPP;

namespace EvbeLio.PP.BD.Contexto
{
    /// <summary>
    /// Context for the pension module; the connection handling comes from HGContextoBase, and this
    /// class adds only the entity sets and their table and key mappings.
    /// </summary>
    public class BDContextoPension : HGContextoBase
    {
        /// <summary>
        /// The Motor is handed unchanged to the base constructor; nothing else is stored here.
        /// </summary>
        public BDContextoPension(Motor motor)
            : base(motor)
        {
            // Passing null removes any database initializer for this context type, so EF neither
            // creates the schema nor checks the model against it. A mapping that disagrees with
            // the real table surfaces only when a query or save fails.
            Database.SetInitializer<BDContextoPension>(null);
        }

        ///Entities
        public DbSet<Pension_MPP> Pension_MPP { get; set; }
        /// <summary>
        /// Pensionado_MPP is the aliased type from FendaNo.Modelo.Pensionado, not a type from the
        /// EvbeLio namespaces.
        /// </summary>
        public DbSet<Pensionado_MPP> Pensionado_MPP { get; set; }
        public DbSet<PensionDocumentoEstado_MPP> PensionDocumentoEstado_MPP { get; set; }
        public DbSet<PensionDocumento_MPP> PensionDocumento_MPP { get; set; }
        public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }
        public DbSet<VinculacionDet_MPP> VinculacionDet_MPP { get; set; }
        public DbSet<Empleado_MPP> Empleado_MPP { get; set; }
        /// <summary>
        /// A second employee type kept apart from Empleado_MPP; its mapping below uses the same key
        /// column but a different table.
        /// </summary>
        public DbSet<Empleado_MVPP> Empleado_MVPP { get; set; }
        public DbSet<PensionTipoDocumento_MPP> PensionTipoDocumento_MPP { get; set; }
        public DbSet<TipoPrestacion_MPE> TipoPrestacion_MPE { get; set; }
        public DbSet<TPensionXTDocumento_MPP> TPensionXTDocumento_MPP { get; set; }
        public DbSet<PensionDocumentoObs_MPP> PensionDocumentoObs_MPP { get; set; }
        public DbSet<PensionadoError_MPP> PensionadoError_MPP { get; set; }
        public DbSet<Entidad_MH> Entidad_MH { get; set; }
        public DbSet<PensionDocumento_H_MPP> PensionDocumento_H_MPP { get; set; }
        public DbSet<PensionadoTipo_MH> PensionadoTipo_MH { get; set; }
        public DbSet<TablaAjusteDet_MCL> TablaAjusteDet_MCL { get; set; }
        /// <summary>
        /// Through the alias this set holds TipoPrestacion_MPP_TO, a different type from
        /// TipoPrestacion_MPE above, and it maps to TIPOPRESTACION_TPP rather than
        /// TIPOPRESTACION_TPE.
        /// </summary>
        public DbSet<TipoPrestacion_MPP> TipoPrestacion_MPP { get; set; }
        public DbSet<VariableEsquema_MCL> VariableEsquema_MCL { get; set; }
        public DbSet<PensionRangoDocumentos_MPP> PensionRangoDocumentos_MPP { get; set; }
        public DbSet<PensionadoLog_MPP> PensionadoLog_MPP { get; set; }
        public DbSet<PensionadoAccion_MPP> PensionadoAccion_MPP { get; set; }
        public DbSet<Banco_MPE> Banco_MPE { get; set; }
        /// <summary>
        /// The set is named with _MPP but holds BancoSucursal_MH rows from BANCOSUCURSAL_TH.
        /// </summary>
        public DbSet<BancoSucursal_MH> BancoSucursal_MPP { get; set; }
        public DbSet<CuentaTipo_MPE> CuentaTipo_MPP { get; set; }
        public DbSet<InformacionBancaria_MPP> InformacionBancaria_MPP { get; set; }
        public DbSet<TipoDocumento_MPP> TipoDocumento_MPP { get; set; }
        public DbSet<PensionadoRepresentante_MPP> PensionadoRepresentante_MPP { get; set; }
        public DbSet<PensionadoRepresentante_H_MPP> PensionadoRepresentante_H_MPP { get; set; }
        public DbSet<Direccion_MTH> Direccion_MTH { get; set; }
        /// <summary>
        /// The set name Ciudad_MTH differs from its element type Ciudad_MH; queries must use the
        /// set name.
        /// </summary>
        public DbSet<Ciudad_MH> Ciudad_MTH { get; set; }
        public DbSet<PrestacionTramiteConfig_MPP> PrestacionTramiteConfig_TPP { get; set; }
        public DbSet<OrigenPCL_MPP> OrigenPCL_MPP { get; set; }
        public DbSet<EscolaridadPeriodos_MPP> EscolaridadPeriodos_MPP { get; set; }
        public DbSet<EscolaridadTiempos_MPP> EscolaridadTiempos_MPP { get; set; }
        /// <summary>
        /// Through the alias this set holds FendaNo.Modelo.FM.Novedad_MFM, exposed under the
        /// property name Novedad_MFM.
        /// </summary>
        public DbSet<Novedad_MFM_PP> Novedad_MFM { get; set; }
        public DbSet<VinculacionEstado_MPP> VinculacionEstado_MPP { get; set; }
        public DbSet<NovedadVinculacionPension_MFM> NovedadVinculacionPension_MFM { get; set; }     
        public DbSet<NovPeriodica_MCL> NovPeriodica_MCL { get; set; }
        public DbSet<NovPeriodica_MFM> NovPeriodica_MFM { get; set; }
        public DbSet<ReversarNomina_MPP> ReversarNomina_MPP { get; set; }
        public DbSet<Acrecimientos_MPP> Acrecimientos_MPP { get; set; }
        public DbSet<Concepto_MCL> Concepto_MCL { get; set; }
        public DbSet<ConceptoGrupoDet_MCL> ConceptoGrupoDet_MCL { get; set; }
        public DbSet<Formula_MCL> Formula_MCL { get; set; }

        /// <summary>
        /// Each ToTable call names the table explicitly, so EF's default pluralized naming is not
        /// used. Each HasKey call sets the primary key EF uses for change tracking.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            //Entities
            modelBuilder
           .Entity<Pension_MPP>()
           .ToTable("PENSION_TPP")
           .HasKey(m => m.CODPENSION);

            // Precision 8, scale 6 leaves two integer digits, so the largest storable value is
            // 99.999999.
            modelBuilder.Entity<Pension_MPP>()
                .Property(m => m.PORCENTAJECUOTAPARTE).HasPrecision(8, 6);

            // Precision 15, scale 5 allows up to ten integer digits, for example 1234567890.12345.
            modelBuilder.Entity<Pension_MPP>()
                .Property(m => m.VALORCUOTAPARTE).HasPrecision(15, 5);

            // A pensioner row is identified only by NUMVINCULACION, so EF tracks at most one
            // pensioner per vinculacion number in a context.
            modelBuilder
           .Entity<Pensionado_MPP>()
           .ToTable("PENSIONADO_TPP")
           .HasKey(m => m.NUMVINCULACION);

            modelBuilder
           .Entity<PensionDocumentoEstado_MPP>()
           .ToTable("PENSIONDOCUMENTOESTADO_TPP")
           .HasKey(m => new { m.CODPENSIONDOCUMENTOESTADO });

            // For a composite key, the order inside the anonymous type sets the order DbSet.Find
            // expects. For example, Find(codDocumento, codTipoDocumento) must pass
            // CODPENSIONDOCUMENTO first.
            modelBuilder
           .Entity<PensionDocumento_MPP>()
           .ToTable("PENSIONDOCUMENTO_TPP")
           .HasKey(m => new { m.CODPENSIONDOCUMENTO, m.CODPENSIONTIPODOCUMENTO });

            // Same 8,6 precision as the history table's PORCENTAJEINVALIDEZ, so a value copied
            // between the two keeps all six decimals.
            modelBuilder.Entity<PensionDocumento_MPP>()
                .Property(m => m.PORCENTAJEINVALIDEZ).HasPrecision(8, 6);

            modelBuilder
           .Entity<Vinculacion_MPP>()
           .ToTable("VINCULACION_TPP")
           .HasKey(m => new { m.NUMVINCULACION });

            // Detail rows are keyed by their parent NUMVINCULACION plus VINCULACIONDET, so detail
            // numbers only need to be unique within one vinculacion.
            modelBuilder
           .Entity<VinculacionDet_MPP>()
           .ToTable("VINCULACIONDET_TPP")
           .HasKey(m => new { m.NUMVINCULACION, m.VINCULACIONDET });

            modelBuilder
           .Entity<Empleado_MPP>()
           .ToTable("EMPLEADO_TPP")
           .HasKey(m => new { m.CODEMPLEADO });

            // Both employee types use CODEMPLEADO as key, but they are separate entity types, so
            // EF tracks them independently even when they hold the same code.
            modelBuilder
          .Entity<Empleado_MVPP>()
          .ToTable("EMPLEADO_VIPP")
          .HasKey(m => new { m.CODEMPLEADO });

            modelBuilder
             .Entity<PensionTipoDocumento_MPP>()
             .ToTable("PENSIONTIPODOCUMENTO_TPP")
             .HasKey(m => new { m.CODPENSIONTIPODOCUMENTO });

            modelBuilder
          .Entity<TipoPrestacion_MPE>()
          .ToTable("TIPOPRESTACION_TPE")
          .HasKey(m => new { m.CODTIPOPRESTACION });

            modelBuilder.Entity<TPensionXTDocumento_MPP>()
                .ToTable("TPENSIONXTDOCUMENTO_TPP")
                .HasKey(m => new { m.CODTIPOPRESTACION, m.CODPENSIONTIPODOCUMENTO });

            modelBuilder.Entity<PensionDocumentoObs_MPP>()
               .ToTable("PENSIONDOCUMENTOOBS_TPP")
               .HasKey(m => new { m.CODPENSIONDOCUMENTOOBS });

            modelBuilder.Entity<PensionadoError_MPP>()
              .ToTable("PENSIONADOERROR_TPP")
              .HasKey(m => new { m.CODPENSIONADOERROR });

            modelBuilder.Entity<Entidad_MH>()
           .ToTable("ENTIDAD_TH")
           .HasKey(m => new { m.CODENTIDAD });

            // History rows have their own key CODPENSIONDOCUMENTO_H, so one document can have many
            // history entries.
            modelBuilder.Entity<PensionDocumento_H_MPP>()
           .ToTable("PENSIONDOCUMENTO_H_TPP")
           .HasKey(m => new { m.CODPENSIONDOCUMENTO_H });

            modelBuilder.Entity<PensionDocumento_H_MPP>()
                .Property(m => m.PORCENTAJEINVALIDEZ).HasPrecision(8, 6);

            modelBuilder.Entity<PensionadoTipo_MH>()
            .ToTable("PENSIONADOTIPO_TH")
            .HasKey(m => new { m.CODPENSIONADOTIPO });

            // One adjustment row exists per table, period and month. For example, (table, 2, 3)
            // and (table, 2, 4) are distinct rows.
            modelBuilder
           .Entity<TablaAjusteDet_MCL>()
           .ToTable("TABLAAJUSTEDET_TCL")
           .HasKey(m => new { m.CODTABLAAJUSTE, m.PERIODO, m.MES});

            modelBuilder
          .Entity<TipoPrestacion_MPP>()
          .ToTable("TIPOPRESTACION_TPP")
          .HasKey(m => new { m.CODTIPOPRESTACION });

            // VariableEsquema rows are identified by variable plus SECUENCIA, allowing several
            // entries per variable.
            modelBuilder
        .Entity<VariableEsquema_MCL>()
        .ToTable("VARIABLEESQUEMA_TCL")
        .HasKey(m => new {m.CODVARIABLE, m.SECUENCIA });

            // The key is CODPENSIONTIPO alone, so EF treats each pension type as having a single
            // range row.
            modelBuilder
            .Entity<PensionRangoDocumentos_MPP>()
            .ToTable("PENSIONRANGODOCUMENTOS_TPP")
            .HasKey(m => new { m.CODPENSIONTIPO });

            // Log entries combine NUMVINCULACION with CONSECUTIVO, giving each vinculacion its own
            // numbered log sequence.
            modelBuilder
          .Entity<PensionadoLog_MPP>()
          .ToTable("PENSIONADOLOG_TPP")
          .HasKey(m => new { m.NUMVINCULACION, m.CONSECUTIVO });

            modelBuilder
           .Entity<PensionadoAccion_MPP>()
           .ToTable("PENSIONADOACCION_TPP")
           .HasKey(m => new { m.CODPENSIONADOACCION });

            // Banco_MPE is mapped to BANCO_TH, and the branch mapping below keys branches by
            // branch code plus CODBANCO.
            modelBuilder
          .Entity<Banco_MPE>()
          .ToTable("BANCO_TH")
          .HasKey(m => new { m.CODBANCO });

            modelBuilder
          .Entity<BancoSucursal_MH>()
          .ToTable("BANCOSUCURSAL_TH")
          .HasKey(m => new { m.CODBANCOSUCURSAL, m.CODBANCO });

            modelBuilder
          .Entity<CuentaTipo_MPE>()
          .ToTable("CUENTATIPO_TPP")
          .HasKey(m => new { m.CODCUENTATIPO });

            // Bank information is keyed by employee plus account number, so one employee may have
            // several accounts, but the same account number can appear only once per employee.
            modelBuilder
           .Entity<InformacionBancaria_MPP>()
           .ToTable("INFORMACIONBANCARIA_TPP")
           .HasKey(m => new { m.CODEMPLEADO, m.NUMCUENTA });

            modelBuilder
          .Entity<TipoDocumento_MPP>()
          .ToTable("TIPODOCUMENTO_TPP")
          .HasKey(m => new { m.CODTIPODOCUMENTO });

            // Both the current and the history representative tables are keyed only by
            // NUMVINCULACION, so EF sees at most one row per vinculacion in each.
            modelBuilder
          .Entity<PensionadoRepresentante_MPP>()
          .ToTable("PENSIONADOREPRESENTANTE_TPP")
          .HasKey(m => new { m.NUMVINCULACION });

            modelBuilder
          .Entity<PensionadoRepresentante_H_MPP>()
          .ToTable("PENSIONADOREPRESENTANTE_H_TPP")
          .HasKey(m => new { m.NUMVINCULACION });

            modelBuilder
          .Entity<Direccion_MTH>()
          .ToTable("DIRECCION_TH")
          .HasKey(m => new { m.CODDIRECCION });

            modelBuilder
         .Entity<Ciudad_MH>()
         .ToTable("CIUDAD_TH")
         .HasKey(m => new { m.CODCIUDAD });

            modelBuilder
           .Entity<PrestacionTramiteConfig_MPP>()
           .ToTable("PRESTACIONTRAMITECONFIG_TPP")
           .HasKey(m => new { m.CODTIPOPRESTACION, m.CODTIPOTRAMITE });

            modelBuilder
            .Entity<OrigenPCL_MPP>()
            .ToTable("ORIGENPCL_TPP")
            .HasKey(m => new { m.CODORIGENPCL });

            modelBuilder
              .Entity<EscolaridadPeriodos_MPP>()
              .ToTable("ESCOLARIDADPERIODOS_TPP")
              .HasKey(m => new { m.CODESCOLARIDADPERIODOS, m.NUMVINCULACION });

            // Keyed by PERIODOS alone, so each period count maps to exactly one row.
            modelBuilder
          .Entity<EscolaridadTiempos_MPP>()
          .ToTable("ESCOLARIDADTIEMPOS_TPP")
          .HasKey(m => new { m.PERIODOS });

            modelBuilder.Entity<Novedad_MFM_PP>()
                .ToTable("NOVEDAD_TFM")
                .HasKey(m => new { m.CODNOVEDAD });

            modelBuilder
          .Entity<VinculacionEstado_MPP>()
          .ToTable("VINCULACIONESTADO_TPP")
          .HasKey(m => new { m.CODVINCULACIONESTADO });

            // Links a periodic novelty to a pension vinculacion; the pair together is the key.
            modelBuilder.Entity<NovedadVinculacionPension_MFM>()
               .ToTable("NOVEDADVINCULACIONPENSION_TFM")
               .HasKey(m => new { m.CODNOVPERIODICA, m.NUMVINCULACIONPENSION });

            // Periodic novelties are keyed by vinculacion, sequence and concept, so one sequence
            // can carry several concepts.
            modelBuilder.Entity<NovPeriodica_MCL>()
             .ToTable("NOVPERIODICA_TCL")
             .HasKey(m => new {m.NUMVINCULACION, m.SECUENCIANOVPERIODICA, m.CODCONCEPTO });

            modelBuilder.Entity<NovPeriodica_MFM>()
                .ToTable("NOVPERIODICA_TFM")
                .HasKey(m => new { m.CODNOVPERIODICA });

            modelBuilder.Entity<ReversarNomina_MPP>()
                .ToTable("REVERSARNOMINA_TPP")
                .HasKey(m => new { m.CODREVERSONOMINA });

            modelBuilder.Entity<Acrecimientos_MPP>()
               .ToTable("ACRECIMIENTOS_TPP")
               .HasKey(m => new { m.CODACRECIMIENTO});

            modelBuilder
           .Entity<Concepto_MCL>()
           .ToTable("CONCEPTO_TCL")
           .HasKey(m => new { m.CODCONCEPTO });

            modelBuilder
                .Entity<ConceptoGrupoDet_MCL>()
                .ToTable("CONCEPTOGRUPODET_TCL")
                .HasKey(m => new { m.CODCONCEPTOGRUPO, m.CODCONCEPTO });

            // A formula is identified by group, concept and concept class together.
            modelBuilder
            .Entity<Formula_MCL>()
            .ToTable("FORMULA_TCL")
            .HasKey(m => new { m.CODFORMULAGRUPO, m.CODCONCEPTO, m.CLASECONCEPTO });

            // Marks OBS as nullable, so saving a Formula_MCL with no observation does not fail EF
            // validation.
            modelBuilder
            .Entity<Formula_MCL>()
            .Property(m => m.OBS)
            .IsOptional();

            // The base class's model configuration runs after every mapping above has been
            // registered.
            base.OnModelCreating(modelBuilder);
        }
    }
}
