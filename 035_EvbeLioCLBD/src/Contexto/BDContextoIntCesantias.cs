/*
 * Entity Framework 6 context that exposes a DbSet for each entity class used by this module and
 * maps each class to a named table or view with its primary key, so LINQ queries and SaveChanges
 * on these sets read and write those objects. The constructor hands a Motor to the base context
 * and switches off database initialization for this context type. OnModelCreating runs when EF
 * builds the model for this context type, and the result is cached for later instances. It
 * supplies table names, keys, two decimal precisions and a set of ignored properties, then calls
 * the base configuration last.
 */
using EVROLIN.HG.BD.Contexto;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using System.Data.Entity;
using EvbeLio.PE.Modelo;
using EvbeLio.FM.Modelo;
using System.Data.Entity.ModelConfiguration.Conventions;
using EvbeLio.PP.Modelo;
using EvbeLio.HG.Modelo;
using NovPeriodica_MFM = FendaNo.Modelo.FM.NovPeriodica_MFM;
using Factor_MFM = FendaNo.Modelo.FM.Factor_MFM;
using Embargo_MFM = FendaNo.Modelo.FM.Embargo_MFM;
using NovedadVinculacionPension_MFM = FendaNo.Modelo.FM.NovedadVinculacionPension_MFM;
using EmbargoAplica_MFM = FendaNo.Modelo.FM.EmbargoAplica_MFM;
using ProcesoInteresesCes_MFM = FendaNo.Modelo.FM.ProcesoInteresesCes_MFM;
using ProcesoPasoIntCes_MFM = FendaNo.Modelo.FM.ProcesoPasoIntCes_MFM;
using PrestacionEconomica_MPE = FendaNo.Modelo.PE.PrestacionEconomica_MPE;
using TipoPrestacion_MPE = FendaNo.Modelo.PE.TipoPrestacion_MPE;
using EstadoPrestacion_MPE = FendaNo.Modelo.PE.EstadoPrestacion_MPE;
using Peticion_MPE = FendaNo.Modelo.PE.Peticion_MPE;
using PeticionArchivo_MPE = FendaNo.Modelo.PE.PeticionArchivo_MPE;
using PrestacionOTCes_MPE = FendaNo.Modelo.PE.PrestacionOTCes_MPE;
using Docente_MPP = FendaNo.Modelo.PE.PEParticular.Docente_MPP;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using Empleado_MIPP = FendaNo.Modelo.PE.TO.Empleado_MIPP_TO;

namespace EvbeLio.CL.BD.Contexto
{
    /// <summary>
    /// Every DbSet declared here has a matching ToTable and HasKey in OnModelCreating. A new set
    /// needs one too. Otherwise EF6 falls back to its conventions: a pluralized table name, and a
    /// key only if a property is named Id or &lt;Type&gt;Id. None of the COD or NUM key properties
    /// used here match that, so model validation would fail with no key defined.
    /// </summary>
    public class BDContextoIntCesantias : HGContextoBase
    {
        /// <summary>
        /// The Motor is passed straight to the base constructor; this class adds no state of its
        /// own.
        /// </summary>
        public BDContextoIntCesantias(Motor motor)
            : base(motor)
        {
            // A null initializer stops EF from creating, migrating or checking the database schema
            // for this context type. Mapping changes below are therefore never pushed to the
            // database, and each table or view must already have the columns the classes expect.
            // The setting is static per type, so repeating it in every constructor only sets the
            // same value again.
            Database.SetInitializer<BDContextoIntCesantias>(null);
        }

        public DbSet<Esquema_MCL> Esquema_MCL { get; set; }
        public DbSet<PrestacionEconomica_MPE> PrestacionEconomica_MPE { get; set; }
        public DbSet<PagoCesantia_MCL> PagoCesantia_MCL { get; set; }
        public DbSet<Entidad_MH> Entidad_MH { get; set; }
        public DbSet<NovPeriodica_MFM> NovPeriodica_MFM { get; set; }
        public DbSet<Factor_MFM> Factor_MFM { get; set; }
        public DbSet<FNA_MCL> FNA_MCL { get; set; }
        public DbSet<ValoresCesantias_MPE> ValoresCesantias_MPE { get; set; }
        public DbSet<Vinculacion_MPP> Vinculacion_MPP { get; set; }
        public DbSet<VinculacionDet_MPP> VinculacionDet_MPP { get; set; }
        public DbSet<Docente_MPP> Docente_MPP { get; set; }
        public DbSet<Empleado_MPP> Empleado_MPP { get; set; }
        public DbSet<AsignadoIntCesantias_MFM> AsignadoIntCesantias_MFM { get; set; }
        public DbSet<TipoPrestacion_MPE> TipoPrestacion_MPE { get; set; }
        public DbSet<EstadoPrestacion_MPE> EstadoPrestacion_MPE { get; set; }
        public DbSet<RespuestaPrestacion_MPE> RespuestaPrestacion_MPE { get; set; }
        public DbSet<Empleado_MIPP> Empleado_MIPP { get; set; }
        public DbSet<Afiliado_MFM> Afiliado_MFM { get; set; }
        public DbSet<RegimenCesantia_MPE> RegimenCesantia_MPE { get; set; }
        public DbSet<RegimenCesantiasFG_MPP> RegimenCesantiasFG_MPP { get; set; }
        public DbSet<AsignadoIntCesIgnorar_MFM> AsignadoIntCesIgnorar_MFM { get; set; }
        public DbSet<VariableDet_MFM> VariableDet_MFM { get; set; }
        public DbSet<Banco_MPE> Banco_MPE { get; set; }
        public DbSet<InformacionBancaria_MPP> InformacionBancaria_MPP { get; set; }
        public DbSet<EstadoAsignado_MFM> EstadoAsignado_MFM { get; set; }
        public DbSet<VinculacionEstado_MPP> VinculacionEstado_MPP { get; set; }
        public DbSet<Conexion_MH> Conexion_MH { get; set; }
        public DbSet<AsignadoObservacion_MFM> AsignadoObservacion_MFM { get; set; }
        public DbSet<AsignadoDocumento_MFM> AsignadoDocumento_MFM { get; set; }
        public DbSet<AsignadoNovedad_MFM> AsignadoNovedad_MFM { get; set; }
        public DbSet<EmpleadoPrescripcion_MPE> EmpleadoPrescripcion_MPE { get; set; }
        public DbSet<AfiliadoFondo_MFM> AfiliadoFondo_MFM { get; set; }
        /// <summary>
        /// These two classes map to two different objects, AFILIACIONFONDO_TFM and
        /// AFILIACIONFONDO_VFM, with the same three-part key. They are tracked as separate entities
        /// even when the key values coincide.
        /// </summary>
        public DbSet<AfiliadoFondo_MVFM> AfiliadoFondo_MVFM { get; set; }
        public DbSet<Configuracion2_MH> Configuracion2_MH { get; set; }
        public DbSet<Embargo_MFM> Embargo_MFM { get; set; }
        public DbSet<NovedadVinculacionPension_MFM> NovedadVinculacionPension_MFM { get; set; }
        public DbSet<EmbargoTipo_MFM> EmbargoTipo_MFM { get; set; }
        public DbSet<EmbargoAplica_MFM> EmbargoAplica_MFM { get; set; }
        public DbSet<DescuentoEmbargoIntCesantia_MFM> DescuentoEmbargoIntCesantia_MFM { get; set; }
        public DbSet<EmbargoSubTipo_MFM> EmbargoSubTipo_MFM { get; set; }
        public DbSet<Terceros_MFM> Terceros_MFM { get; set; }
        public DbSet<BeneficiarioEducacion> BeneficiarioEducacion { get; set; }
        public DbSet<AsignadoIntCesBeneficiario_MFM> AsignadoIntCesBeneficiario_MFM { get; set; }
        public DbSet<FNADet_MCL> FNADet_MCL { get; set; }
        public DbSet<ProcesoInteresesCes_MFM> ProcesoInteresesCes_MFM { get; set; }
        public DbSet<ProcesoPasoIntCes_MFM> ProcesoPasoIntCes_MFM { get; set; }
        public DbSet<Peticion_MPE> Peticion_MPE { get; set; }
        public DbSet<PeticionArchivo_MPE> PeticionArchivo_MPE { get; set; }
        public DbSet<PrestacionOTCes_MPE> PrestacionOTCes_MPE { get; set; }
        public DbSet<LiquidacionIntTemp_MFM> LiquidacionIntTemp_MFM { get; set; }

        /// <summary>
        /// Mappings here are the only place table names are fixed. Because EF caches the built
        /// model per context type, edits take effect only after the process restarts.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Esquema_MCL>()
               .ToTable("ESQUEMA_TCL")
               .HasKey(m => m.CODESQUEMA);

            modelBuilder.Entity<PrestacionEconomica_MPE>()
             .ToTable("PRESTACIONECONOMICA_TPE")
            .HasKey(m => m.CODPRESTACIONECONOMICA);

            // An anonymous type with one member gives the same single-column key as a plain
            // property lambda; the two forms are interchangeable here.
            modelBuilder.Entity<PagoCesantia_MCL>()
           .ToTable("PAGOCESANTIA_TCL")
           .HasKey(m => new { m.CODPAGOCESANTIA });

            modelBuilder.Entity<Entidad_MH>()

                .ToTable("ENTIDAD_TH")
                .HasKey(m => m.CODENTIDAD);
            modelBuilder.Entity<NovPeriodica_MFM>()
                .ToTable("NOVPERIODICA_TFM")
                .HasKey(m => new { m.CODNOVPERIODICA });
            // This second Entity call adds to the same type configuration as the one above rather
            // than replacing it. Precision 18 with scale 6 leaves 12 digits before the point, so
            // 123456789012.123456 fits.
            modelBuilder.Entity<NovPeriodica_MFM>()
                .Property(m => m.VALOR)
                .HasPrecision(18, 6);
            modelBuilder.Entity<Factor_MFM>()
                .ToTable("FACTOR_TFM")
                .HasKey(m => new { m.CODFACTOR });
            modelBuilder.Entity<FNA_MCL>()
                .ToTable("FNA_TCL")
                .HasKey(m => new { m.CODFNA });
            // The order of the members in a composite key is the order DbSet.Find expects. For
            // example, Find(codEmpleado, codEntidad, periodo) addresses one row per employee,
            // entity and period.
            modelBuilder.Entity<ValoresCesantias_MPE>().ToTable("VALORESCESANTIAS_VPE").HasKey(m => new { m.CODEMPLEADO, m.CODENTIDAD, m.PERIODO });

            modelBuilder.Entity<Vinculacion_MPP>()
               .ToTable("VINCULACION_TPP")
               .HasKey(m => new { m.NUMVINCULACION });
            // Vinculacion_MPP, VinculacionDet_MPP and Docente_MPP are all keyed by NUMVINCULACION
            // alone. Each set therefore tracks at most one entity per vinculación number.
            modelBuilder.Entity<VinculacionDet_MPP>()
                .ToTable("VINCULACIONDET_TPP")
                .HasKey(m => new { m.NUMVINCULACION });
            modelBuilder.Entity<Docente_MPP>()
                .ToTable("DOCENTE_TPP")
                .HasKey(m => new { m.NUMVINCULACION });
            modelBuilder.Entity<Empleado_MPP>()
                .ToTable("EMPLEADO_TPP")
                .HasKey(m => new { m.CODEMPLEADO });

            // The key puts CODENTIDAD before CODASIGNADO, so the same CODASIGNADO may appear once
            // per entidad, and Find must receive the entidad first.
            modelBuilder.Entity<AsignadoIntCesantias_MFM>()
                .ToTable("ASIGNADOINTCESANTIAS_TFM")
                .HasKey(m => new { m.CODENTIDAD, m.CODASIGNADO });

            modelBuilder.Entity<TipoPrestacion_MPE>()
                .ToTable("TIPOPRESTACION_TPE")
                .HasKey(m => new { m.CODTIPOPRESTACION });


            modelBuilder.Entity<EstadoPrestacion_MPE>()
                .ToTable("ESTADOPRESTACION_TPE")
                .HasKey(m => new { m.CODESTADOPRESTACION });

            // With CODPRESTACIONECONOMICA as the whole key, EF treats each prestación as having at
            // most one response row.
            modelBuilder.Entity<RespuestaPrestacion_MPE>()
                .ToTable("RESPUESTAPRESTACION_TPE")
                .HasKey(m => new { m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<Empleado_MIPP>()
                .ToTable("EMPLEADO_VIPP")
                .HasKey(m => new { m.CODEMPLEADO });

            modelBuilder.Entity<Afiliado_MFM>()
                .ToTable("AFILIADO_TFM")
                .HasKey(m => m.CODAFILIADO);

            // The table name is given explicitly, so it does not have to follow the class name's
            // suffix.
            modelBuilder.Entity<RegimenCesantia_MPE>()

                .ToTable("REGIMENCESANTIA_TPP")
                .HasKey(m => m.CODREGIMENCESANTIA);

            modelBuilder.Entity<RegimenCesantiasFG_MPP>()
                .ToTable("REGIMENCESANTIASFG_TPP")
                .HasKey(m => m.CODREGIMENCESANTIASFG);

            // Keyed on CODEMPLEADO alone, so an employee appears at most once in this set.
            modelBuilder.Entity<AsignadoIntCesIgnorar_MFM>()
                .ToTable("ASIGNADOINTCESIGNORAR_TFM")
                .HasKey(m => new { m.CODEMPLEADO });
            // Rows are identified per variable by CONSECUTIVO, so one CODVARIABLE can carry many
            // detail rows.
            modelBuilder.Entity<VariableDet_MFM>()
                .ToTable("VARIABLEDET_TFM")
                .HasKey(m => new { m.CODVARIABLE, m.CONSECUTIVO });

            modelBuilder.Entity<Banco_MPE>()
                .ToTable("BANCO_TH")
                .HasKey(m => new { m.CODBANCO });

            // Several accounts per employee are allowed; a row is identified by the employee plus
            // NUMCUENTA.
            modelBuilder.Entity<InformacionBancaria_MPP>()
                .ToTable("INFORMACIONBANCARIA_TPP")
                .HasKey(m => new { m.CODEMPLEADO, m.NUMCUENTA });
            modelBuilder.Entity<EstadoAsignado_MFM>()
               .ToTable("ESTADOASIGNADO_TFM")
               .HasKey(m => m.CODESTADOASIGNADO);

            modelBuilder.Entity<VinculacionEstado_MPP>()
                .ToTable("VINCULACIONESTADO_TPP")
                .HasKey(m => m.CODVINCULACIONESTADO);
            modelBuilder.Entity<Conexion_MH>()
                .ToTable("CONEXION_TH")
                .HasKey(m => m.CODCONEXION);

            modelBuilder.Entity<AsignadoObservacion_MFM>()
                .ToTable("ASIGNADOOBSERVACION_TFM")
                .HasKey(m => m.CODASIGNADOOBSERVACION);
            modelBuilder.Entity<AsignadoDocumento_MFM>()
                .ToTable("ASIGNADODOCUMENTO_TFM")
                .HasKey(m => m.CODASIGNADODOCUMENTO);
            modelBuilder.Entity<AsignadoNovedad_MFM>()
                .ToTable("ASIGNADONOVEDAD_TFM")
                .HasKey(m => m.CODASIGNADONOVEDAD);


            // One entity per employee and vinculación: an employee with two vinculaciones yields
            // two rows. In tracking queries, rows that share a key resolve to the same object.
            modelBuilder.Entity<EmpleadoPrescripcion_MPE>()
                .ToTable("EMPLEADOPRESCRIPCION_VPE")
                .HasKey(m => new { m.CODEMPLEADO, m.NUMVINCULACION });
            // the prescription fields that ObtenerPrescripcionesXEntidad works out are not columns of the view
            modelBuilder.Entity<EmpleadoPrescripcion_MPE>()
                .Ignore(m => m.CODEMPRESA).Ignore(m => m.ENTIDAD).Ignore(m => m.RETIRO_FECHA).Ignore(m => m.RETIRO_CONFIRMADO)
                .Ignore(m => m.DIAS_HABILES).Ignore(m => m.DIAS_HABILES_PARAMETRO).Ignore(m => m.REQUIERE_DOCUMENTOS)
                .Ignore(m => m.FECHA_VENCE).Ignore(m => m.FECHA_TOLERANCIA).Ignore(m => m.ULTIMO_CORTE).Ignore(m => m.ULTIMO_PAGO);

            modelBuilder.Entity<AfiliadoFondo_MFM>()
                .ToTable("AFILIACIONFONDO_TFM")
                .HasKey(m => new { m.CODENTIDAD, m.CODEMPLEADO, m.NUMVINCULACION });

            modelBuilder.Entity<AfiliadoFondo_MVFM>()
                .ToTable("AFILIACIONFONDO_VFM")
                .HasKey(m => new { m.CODENTIDAD, m.CODEMPLEADO, m.NUMVINCULACION });
            modelBuilder.Entity<Configuracion2_MH>()
                .ToTable("CONFIGURACION2_TH")
                .HasKey(m => new { m.CODCONFIGURACION });
            modelBuilder.Entity<Embargo_MFM>()
             .ToTable("EMBARGO_TFM")
             .HasKey(m => new { m.CODEMBARGO });
            // A periodic novelty can be linked to several pension vinculaciones; the pair
            // identifies one link.
            modelBuilder.Entity<NovedadVinculacionPension_MFM>()
             .ToTable("NOVEDADVINCULACIONPENSION_TFM")
             .HasKey(m => new { m.CODNOVPERIODICA, m.NUMVINCULACIONPENSION });
            modelBuilder.Entity<EmbargoTipo_MFM>()
               .ToTable("EMBARGOTIPO_TFM")
               .HasKey(m => new { m.CODEMBARGOTIPO });
            modelBuilder.Entity<EmbargoAplica_MFM>()
               .ToTable("EMBARGOAPLICA_TFM")
               .HasKey(m => new { m.CODEMBARGO });
            // Find on this set takes four values in this order: CODASIGNADO, CODNOVPERIODICA,
            // CONSECUTIVO, CODENTIDAD.
            modelBuilder.Entity<DescuentoEmbargoIntCesantia_MFM>()
               .ToTable("DESCUENTOEMBARGOINTCES_TFM")
               .HasKey(m => new { m.CODASIGNADO, m.CODNOVPERIODICA, m.CONSECUTIVO, m.CODENTIDAD });
            modelBuilder.Entity<EmbargoSubTipo_MFM>()
               .ToTable("EMBARGOSUBTIPO_TFM")
               .HasKey(m => new { m.CODEMBARGOSUBTIPO });
            modelBuilder.Entity<Terceros_MFM>()
               .ToTable("TERCEROS_TFM")
               .HasKey(m => new { m.CODTERCERO });

            modelBuilder.Entity<BeneficiarioEducacion>()
                .ToTable("BENEFICIARIOSOLICITUD_TPE")
                .HasKey(m => new { m.CODBENEFICIARIOSOLICITUD });
            // Precision 8 with scale 5 leaves three integer digits, so 100.00000 and 12.34567 fit,
            // but 1000 does not.
            modelBuilder.Entity<BeneficiarioEducacion>()
              .Property(m => m.PORCENTAJE)
              .HasPrecision(8, 5);

            // A beneficiary is recorded once per assignment and entidad.
            modelBuilder.Entity<AsignadoIntCesBeneficiario_MFM>()
                .ToTable("ASIGNADOINTCESBENEFICIARIO_TFM")
                .HasKey(m => new { m.CODASIGNADO, m.CODENTIDAD, m.CODBENEFICIARIO });

            modelBuilder.Entity<FNADet_MCL>()
                .ToTable("FNADET_TCL")
                .HasKey(m => new { m.CODFNADET });

            modelBuilder.Entity<ProcesoInteresesCes_MFM>()
                .ToTable("PROCESOINTERESESCES_TFM")
                .HasKey(m => new { m.CODPROCESOASIGNACIONINT });
            modelBuilder.Entity<ProcesoPasoIntCes_MFM>()
               .ToTable("PROCESOPASOINTCES_TFM")
               .HasKey(m => new { m.CODPROCESOPASOINT });

            modelBuilder.Entity<Peticion_MPE>()
                .ToTable("PETICION_TH")
                .HasKey(m => new { m.CODPETICION });
            // A petition holds at most one file of each TIPOARCHIVO.
            modelBuilder.Entity<PeticionArchivo_MPE>()
                .ToTable("PETICIONARCHIVO_TH")
                .HasKey(m => new { m.CODPETICION, m.TIPOARCHIVO});

            modelBuilder.Entity<PrestacionOTCes_MPE>()
                .ToTable("PRESTACIONOTCES_TPE")
                .HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<LiquidacionIntTemp_MFM>()
             .ToTable("LIQUIDACIONINTTEMP_TFM")
            .HasKey(m => new { m.CODLIQUIDACIONINTTEMP });
            // The base configuration runs after all mappings above, so it can add to or override
            // what this method set for the same entity types.
            base.OnModelCreating(modelBuilder);
        }
    }
}
