/*
 * Describes the Entity Framework Core model for one database: each DbSet property adds an entity
 * type to the model, and OnModelCreating gives each type its table or view name and primary key.
 * Many keys are composite, and two types are declared keyless for read-only results. No
 * relationships or column mappings are set here, so column names and foreign keys come from EF
 * Core conventions and whatever the base class adds. The two constructors forward their arguments
 * to DbContextoBase unchanged, and OnModelCreating hands control to the base only after all
 * mappings above it are registered.
 */
using Microsoft.EntityFrameworkCore;
using FendaNo.Modelo.AH;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata;
using System.Runtime.ExceptionServices;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using FendaNo.Comun;
using FendaNo.Modelo;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Utilities;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.PP.TO;
using Conexion_MH_TO = FendaNo.Modelo.PE.TO.Conexion_MH_TO;
using Entidad_MH_TO = FendaNo.Modelo.PE.TO.Entidad_MH_TO;
using Vinculacion_MPP_TO = FendaNo.Modelo.PE.TO.Vinculacion_MPP_TO;
using InformacionGeneral_TO = FendaNo.Modelo.PE.TO.InformacionGeneral_TO;

namespace FendaNo.BD.Contexto.TO
{
    /// <summary>
    /// Derives from DbContextoBase rather than DbContext directly, so its construction and model
    /// building pass through that base class.
    /// </summary>
    public class BDContextoPrestacionesEconomicas_TO : DbContextoBase
    {
        /// <summary>
        /// Takes options typed to this context, so options built for a different context class
        /// cannot be passed here by mistake. The audit information is passed to the base unchanged,
        /// and the body adds nothing.
        /// </summary>
        public BDContextoPrestacionesEconomicas_TO(DbContextOptions<BDContextoPrestacionesEconomicas_TO> options, AuditoriaInfo_M auditoriaInfo) : base(options, auditoriaInfo) { 
        }
        /// <summary>
        /// Lets callers create the context from an engine value and a connection string, with no
        /// prebuilt options. How these two values become EF Core configuration is left entirely to
        /// the base constructor.
        /// </summary>
        public BDContextoPrestacionesEconomicas_TO(Motor motor, string cadenaConexion) : base(motor, cadenaConexion) { 
        }

        /// <summary>
        /// Each DbSet property makes its element type part of the model even without a mapping
        /// call. The property names are only query entry points: the physical names come from
        /// ToTable in OnModelCreating, and several differ from the property names.
        /// </summary>
        public DbSet<TipoPrestacion_MPE_TO> TipoPrestacion_MPE  { get; set; }
        public DbSet<PrestacionEconomica_MPE_TO> PrestacionEconomica_MPE { get; set; }
        public DbSet<PrestacionInformacion_MPE_TO> PrestacionInformacion_MPE { get; set; }
        public DbSet<ProcesoPrestacion_MPE_TO> ProcesoPrestacion_MPE { get; set; }
        public DbSet<ProcesoPaso_MPE_TO> ProcesoPaso_MPE { get; set; }
        public DbSet<Empleado_TO> Empleado { get; set; }
        public DbSet<CuentaTipo_MPE_TO> CuentaTipo_MPE { get; set; }
        public DbSet<Banco_MPE_TO> Banco_MPE { get; set; }
        /// <summary>
        /// The property name ends in _MPE, but its type is InformacionBancaria_MPP_TO, which is
        /// mapped to INFORMACIONBANCARIA_TPP below.
        /// </summary>
        public DbSet<InformacionBancaria_MPP_TO> InformacionBancaria_MPE { get; set; }
        public DbSet<SituacionLaboral_MPE_TO> SituacionLaboral_MPE { get; set; }
        public DbSet<HistoriaLaboral_MPE_TO> HistoriaLaboral_MPE { get; set; }
        /// <summary>
        /// Conexion_MH_TO and Entidad_MH_TO here resolve through the alias directives at the top of
        /// the file, not through the namespace imports alone.
        /// </summary>
        public DbSet<Conexion_MH_TO> Conexion_MH { get; set; }
        public DbSet<Entidad_MH_TO> Entidad_MH { get; set; }
        public DbSet<Inconsistencia_MPE_TO> Inconsistencia_MPE { get; set; }
        public DbSet<PrestacionDocumento_MPE_TO> PrestacionDocumento_MPE { get; set; }
        public DbSet<PrestacionDocumentoObs_MPE_TO> PrestacionDocumentoObs_MPE { get; set; }
        public DbSet<DescuentoPrestacion_MPE_TO> DescuentoPrestacion_MPE { get; set; }
        public DbSet<InformacionBancariaSolicitud_MPE_TO> InformacionBancariaSolicitud_MPE { get; set; }
        public DbSet<InformacionVivienda_MPE_TO> InformacionVivienda_MPE { get; set; }
        public DbSet<BeneficiarioEducacion_TO> BeneficiarioEducacion { get; set; }
        public DbSet<ProcesoAccion_MPE_TO> ProcesoAccion_MPE { get; set; }
        public DbSet<HistoriaSalarial_MPE_TO> HistoriaSalarial_MPE { get; set; }
        public DbSet<InfoBancariaTercero_MPE_TO> InfoBancariaTercero_MPE { get; set; }
        public DbSet<PrestacionActo_MPE_TO> PrestacionActo_MPE { get; set; }
        public DbSet<EstadoActo_MPE_TO> EstadoActo_MPE { get; set; }
        public DbSet<PrestacionFallo_MPE_TO> PrestacionFallo_MPE { get; set; }
        public DbSet<TipoSolicitante_MPE_TO> TipoSolicitante_MPE { get; set; }
        public DbSet<TipoFallo_MPE_TO> TipoFallo_MPE { get; set; }
        public DbSet<EstadoPrestacion_MPE_TO> EstadoPrestacion_MPE { get; set; }
        public DbSet<PagoCesantia_MCL_TO> PagoCesantia_MCL { get; set; }
        public DbSet<FNA_MCL_TO> FNA_MCL { get; set; }
        public DbSet<AliasNumeroDet_MH_TO> AliasNumeroDet_MH { get; set; }
        public DbSet<RespuestaPrestacion_MPE_TO> RespuestaPrestacion_MPE { get; set; }
        public DbSet<BeneficiarioRegla_MPE_TO> BeneficiarioRegla_MPE { get; set; }
        public DbSet<Vinculacion_MPP_TO> Vinculacion_MPP { get; set; }
        public DbSet<CausaRetiro_MPP_TO> CausaRetiro_MPP { get; set; }
        public DbSet<PeticionArchivo_MPE_TO> PeticionArchivo_MPE { get; set; }
        public DbSet<Peticion_MPE_TO> Peticion_MPE { get; set; }
        public DbSet<CorreoPlantilla_MH_TO> CorreoPlantilla_MH { get; set; }
        public DbSet<PrestacionOtroDocumento_MPE_TO> PrestacionOtroDocumento_MPE { get; set; }
        public DbSet<PrestacionAsignacion_MPE_TO> PrestacionAsignacion_MPE { get; set; }
        public DbSet<PrestacionDocPension_MPE_TO> PrestacionDocPension_MPE { get; set; }
        public DbSet<PrestacionPension_MPE_TO> PrestacionPension_MPE { get; set; }
        public DbSet<TipoDocumentoPre_MPE_TO> TipoDocumentoPre_MPE { get; set; }
        public DbSet<TDocumentoXTPension_MPE_TO> TDocumentoXTPension_MPE { get; set; }
        public DbSet<PrestacionDocObs_MPE_TO> PrestacionDocObs_MPE { get; set; }
        public DbSet<CriterioDocumento_MPE_TO> CriterioDocumento_MPE { get; set; }
        public DbSet<CriterioDocPension_MPE_TO> CriterioDocPension_MPE { get; set; }
        public DbSet<PresDocPenCriterio_MPE_TO> PresDocPenCriterio_MPE { get; set; }
        public DbSet<PrestacionOT_VPE_TO> PrestacionOT_VPE { get; set; }
        public DbSet<PrestacionOTConfigDoc_MPE_TO> PrestacionOTConfigDoc_MPE { get; set; }
        public DbSet<TipoPrestacionOT_MPE_TO> TipoPrestacionOT_MPE { get; set; }
        public DbSet<CriterioDocOT_MPE_TO> CriterioDocOT_MPE { get; set; }
        public DbSet<PrestacionDocOT_MPE_TO> PrestacionDocOT_MPE { get; set; }
        public DbSet<PresDocOTCriterio_MPE_TO> PresDocOTCriterio_MPE { get; set; }
        public DbSet<Docente_MPP_TO> Docente_MPP { get; set; }
        public DbSet<PrestacionEstadoTramite_MPP_TO> PrestacionEstadoTramite_MPP { get; set; }
        /// <summary>
        /// ProcesoPrestacion_TO is configured keyless and has no ToTable call, so EF Core names its
        /// source after this property. It cannot be inserted, updated or deleted through
        /// SaveChanges, and its rows are not change-tracked.
        /// </summary>
        public DbSet<ProcesoPrestacion_TO> ProcesoPrestacion { get; set; }
        public DbSet<PrestacionXProceso_MPE_TO> PrestacionXProceso_MPE { get; set; }
        /// <summary>
        /// The property is named PrestacionBase_MPE, but the type is PRESTACIONONBASE_MPE_TO and
        /// its table is PRESTACIONONBASE_TPE.
        /// </summary>
        public DbSet<PRESTACIONONBASE_MPE_TO> PrestacionBase_MPE { get; set; }
        public DbSet<Certificacion_MPP_TO> Certificacion_MPP { get; set; }
        /// <summary>
        /// InformacionGeneral_TO is also keyless, with the same read-only limits as
        /// ProcesoPrestacion above.
        /// </summary>
        public DbSet<InformacionGeneral_TO> InformacionGeneral { get; set; }
        public DbSet<Mensaje_MPE_TO> Mensaje_MPE { get; set; }
        public DbSet<Empleado_MIPP_TO> Empleado_MIPP { get; set; }

        /// <summary>
        /// Registers the table name and primary key of every mapped type. In a composite key, the
        /// order of the anonymous-type members sets the key order that DbSet.Find expects. For
        /// example, InformacionBancaria_MPP_TO is keyed on (CODEMPLEADO, NUMCUENTA), so a lookup is
        /// Find(codEmpleado, numCuenta), and swapping the two arguments finds nothing.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<TipoPrestacion_MPE_TO>().ToTable("TIPOPRESTACION_TPE")
               .HasKey(m => new { m.CODTIPOPRESTACION});
            modelBuilder.Entity<PrestacionEconomica_MPE_TO>().ToTable("PRESTACIONECONOMICA_TPE")
               .HasKey(m => new { m.CODPRESTACIONECONOMICA });
            // This table's key is only CODPRESTACIONECONOMICA, the same key as
            // PRESTACIONECONOMICA_TPE. So the context tracks at most one row per prestación code,
            // and attaching a second entity with that value throws. Several later tables
            // (INFOBANCARIASOLICITUD, INFORMACIONVIVIENDA, INFOBANCARIATERCERO, PRESTACIONFALLO,
            // RESPUESTAPRESTACION, PRESTACIONASIGNACION, PRESTACIONONBASE) follow the same
            // single-key pattern.
            modelBuilder.Entity<PrestacionInformacion_MPE_TO>().ToTable("PRESTACIONINFORMACION_TPE")
              .HasKey(m => new { m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<ProcesoPrestacion_MPE_TO>().ToTable("PROCESOPRESTACION_TPE")
              .HasKey(m => new { m.CODPROCESOPRESTACION});
            modelBuilder.Entity<ProcesoPaso_MPE_TO>().ToTable("PROCESOPASO_TPE")
              .HasKey(m => new { m.CODPROCESOPASO});
            // The type Empleado_TO is mapped to VALIDACIONEMPLEADO_VIPE, not to a table named
            // after the type. SITUACIONLABORAL_VIPE and EMPLEADO_VIPP below are also keyed by
            // CODEMPLEADO alone.
            modelBuilder.Entity<Empleado_TO>().ToTable("VALIDACIONEMPLEADO_VIPE")
              .HasKey(m => new { m.CODEMPLEADO });
            modelBuilder.Entity<CuentaTipo_MPE_TO>().ToTable("CUENTATIPO_TPP")
              .HasKey(m => new { m.CODCUENTATIPO });
            modelBuilder.Entity<Banco_MPE_TO>().ToTable("BANCO_TH")
              .HasKey(m => new { m.CODBANCO });
            // The key pairs the employee with the account number, so one employee can hold several
            // accounts, but the same account number appears only once per employee.
            modelBuilder.Entity<InformacionBancaria_MPP_TO>().ToTable("INFORMACIONBANCARIA_TPP")
              .HasKey(m => new { m.CODEMPLEADO,m.NUMCUENTA});
            modelBuilder.Entity<SituacionLaboral_MPE_TO>().ToTable("SITUACIONLABORAL_VIPE")
             .HasKey(m => new { m.CODEMPLEADO});
            modelBuilder.Entity<HistoriaLaboral_MPE_TO>().ToTable("HISTORIALABORAL_TPE")
             .HasKey(m => new { m.CODHISTORIALABORAL});
            modelBuilder.Entity<Conexion_MH_TO>().ToTable("CONEXION_TH")
             .HasKey(m => new { m.CODCONEXION });
            modelBuilder.Entity<Entidad_MH_TO>().ToTable("ENTIDAD_TH")
            .HasKey(m => new { m.CODENTIDAD});
            modelBuilder.Entity<Inconsistencia_MPE_TO>().ToTable("INCONSISTENCIA_TPE")
            .HasKey(m => new { m.CODINCONSISTENCIA});
            // The key is (prestación, document type), so each prestación holds at most one row per
            // document type. Observations on these rows are kept in PRESTACIONDOCUMENTOOBS_TPE,
            // which has its own single-column key.
            modelBuilder.Entity<PrestacionDocumento_MPE_TO>().ToTable("PRESTACIONDOCUMENTO_TPE")
            .HasKey(m => new { m.CODPRESTACIONECONOMICA,m.CODTIPODOCUMENTO});
            modelBuilder.Entity<PrestacionDocumentoObs_MPE_TO>().ToTable("PRESTACIONDOCUMENTOOBS_TPE")
            .HasKey(m => new { m.CODPRESTACIONDOCUMENTOOBS });
            // The table name is plural (DESCUENTOSPRESTACION_TPE), unlike the type name. The key
            // allows one row per discount type within each prestación.
            modelBuilder.Entity<DescuentoPrestacion_MPE_TO>().ToTable("DESCUENTOSPRESTACION_TPE")
            .HasKey(m => new { m.CODPRESTACIONECONOMICA,m.CODTIPODESCUENTO });
            modelBuilder.Entity<InformacionBancariaSolicitud_MPE_TO>().ToTable("INFOBANCARIASOLICITUD_TPE")
            .HasKey(m => new { m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<InformacionVivienda_MPE_TO>().ToTable("INFORMACIONVIVIENDA_TPE")
            .HasKey(m => new { m.CODPRESTACIONECONOMICA});
            // BeneficiarioEducacion_TO is stored in BENEFICIARIOSOLICITUD_TPE, whose key is
            // CODBENEFICIARIOSOLICITUD.
            modelBuilder.Entity<BeneficiarioEducacion_TO>().ToTable("BENEFICIARIOSOLICITUD_TPE")
            .HasKey(m => new { m.CODBENEFICIARIOSOLICITUD });
            modelBuilder.Entity<ProcesoAccion_MPE_TO>().ToTable("PROCESOACCION_TPE")
                .HasKey(m => new { m.CODPROCESOACCION });
            modelBuilder.Entity<HistoriaSalarial_MPE_TO>().ToTable("HISTORIASALARIAL_TPE")
                .HasKey(m => new { m.CODHISTORIASALARIAL });
            modelBuilder.Entity<InfoBancariaTercero_MPE_TO>().ToTable("INFOBANCARIATERCERO_TPE")
                .HasKey(m => new { m.CODPRESTACIONECONOMICA});
            modelBuilder.Entity<PrestacionActo_MPE_TO>().ToTable("PRESTACIONACTO_TPE")
                .HasKey(m => new { m.CODPRESTACIONACTO});
            modelBuilder.Entity<EstadoActo_MPE_TO>().ToTable("ESTADOACTO_TPE")
            .HasKey(m => new { m.CODESTADOACTO });
            modelBuilder.Entity<PrestacionFallo_MPE_TO>().ToTable("PRESTACIONFALLO_TPE")
            .HasKey(m => new { m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<TipoSolicitante_MPE_TO>().ToTable("TIPOSOLICITANTE_TPE")
            .HasKey(m => new { m.CODTIPOSOLICITANTE});
            modelBuilder.Entity<TipoFallo_MPE_TO>().ToTable("TIPOFALLO_TPE")
            .HasKey(m => new { m.CODTIPOFALLO });
            modelBuilder.Entity<EstadoPrestacion_MPE_TO>().ToTable("ESTADOPRESTACION_TPE")
               .HasKey(m => new { m.CODESTADOPRESTACION });
            modelBuilder.Entity<PagoCesantia_MCL_TO>().ToTable("PAGOCESANTIA_TCL")
               .HasKey(m => new { m.CODPAGOCESANTIA });
            modelBuilder.Entity<FNA_MCL_TO>().ToTable("FNA_TCL")
              .HasKey(m => new { m.CODFNA});
            // The key combines the alias code and the entry code, in that order.
            modelBuilder.Entity<AliasNumeroDet_MH_TO>().ToTable("ALIASNUMERODET_TH").HasKey(m => new {m.CODALIASNUMERO, m.CODENTRADA});
            modelBuilder.Entity<RespuestaPrestacion_MPE_TO>().ToTable("RESPUESTAPRESTACION_TPE")
               .HasKey(m => new { m.CODPRESTACIONECONOMICA});
            modelBuilder.Entity<BeneficiarioRegla_MPE_TO>().ToTable("BENEFICIARIOREGLA_TPE")
                .HasKey(m => new { m.CODBENEFICIARIOREGLA});
            // VINCULACION_TPP is keyed by NUMVINCULACION, as is DOCENTE_TPP below. The two share
            // the key value, but no relationship between them is configured here.
            modelBuilder.Entity<Vinculacion_MPP_TO>().ToTable("VINCULACION_TPP")
                .HasKey(m => new { m.NUMVINCULACION });
            modelBuilder.Entity<CausaRetiro_MPP_TO>().ToTable("CAUSARETIRO_TPP")
                .HasKey(m => new { m.CODCAUSARETIRO });
            // The key adds TIPOARCHIVO to the petition code, so each petition holds at most one
            // file of each type.
            modelBuilder.Entity<PeticionArchivo_MPE_TO>().ToTable("PETICIONARCHIVO_TH")
                .HasKey(m => new { m.CODPETICION,m.TIPOARCHIVO });
            modelBuilder.Entity<Peticion_MPE_TO>().ToTable("PETICION_TH")
                .HasKey(m => new { m.CODPETICION });
            modelBuilder.Entity<CorreoPlantilla_MH_TO>().ToTable("CORREOPLANTILLA_TH")
                .HasKey(m => new { m.CODCORREOPLANTILLA });
            modelBuilder.Entity<PrestacionOtroDocumento_MPE_TO>().ToTable("PRESTACIONOTRODOCUMENTO_TPE")
                .HasKey(m => new { m.CODPRESTACIONOTRODOCUMENTO });
            modelBuilder.Entity<PrestacionAsignacion_MPE_TO>().ToTable("PRESTACIONASIGNACION_TPE")
                .HasKey(m => new { m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<PrestacionPension_MPE_TO>().ToTable("PRESTACIONPENSION_TPE")
                .HasKey(m => new { m.CODPRESTACION});
            // PRESTACIONDOCPENSION_TPE is keyed by (CODPRESTACION, CODTIPODOCUMENTOPRE).
            // PRESDOCPENCRITERIO_TPE below extends that same pair with CODCRITERIODOCUMENTO, so
            // each document of a pension prestación can have one row per criterion.
            modelBuilder.Entity<PrestacionDocPension_MPE_TO>().ToTable("PRESTACIONDOCPENSION_TPE")
                .HasKey(m => new {m.CODPRESTACION,m.CODTIPODOCUMENTOPRE});
            modelBuilder.Entity<TipoDocumentoPre_MPE_TO>().ToTable("TIPODOCUMENTOPRE_TPE")
                .HasKey(m=> new { m.CODTIPODOCUMENTOPRE});
            modelBuilder.Entity<CriterioDocumento_MPE_TO>().ToTable("CRITERIODOCUMENTO_TPE")
                .HasKey(m=> new { m.CODCRITERIODOCUMENTO});
            // The key pairs the document-type-per-pension-type code with the criterion code, so a
            // criterion can be attached once to each such pairing.
            modelBuilder.Entity<CriterioDocPension_MPE_TO>().ToTable("CRITERIODOCPENSION_TPE")
                .HasKey(m => new { m.CODTDOCUMENTOXTPENSION, m.CODCRITERIODOCUMENTO });
            modelBuilder.Entity<TDocumentoXTPension_MPE_TO>().ToTable("TDOCUMENTOXTPENSION_TPE")
                .HasKey(m=> new {m.CODTDOCUMENTOXTPENSION});
            modelBuilder.Entity<PrestacionDocObs_MPE_TO>().ToTable("PRESTACIONDOCOBS_TPE")
                .HasKey(m => new { m.CODPRESTACIONDOCOBS });
            modelBuilder.Entity<PresDocPenCriterio_MPE_TO>().ToTable("PRESDOCPENCRITERIO_TPE")
                .HasKey(m => new { m.CODPRESTACION,m.CODTIPODOCUMENTOPRE,m.CODCRITERIODOCUMENTO});
            modelBuilder.Entity<PrestacionOT_VPE_TO>().ToTable("PRESTACIONOT_VPE")
                .HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<PrestacionOTConfigDoc_MPE_TO>().ToTable("PRESTACIONOTCONFIGDOC_TPE")
                .HasKey(m => new { m.CODPRESTACIONOTCONFIG });
            // TIPOPRESTACIONOT_TPE uses a key column named like TIPOPRESTACION_TPE's
            // (CODTIPOPRESTACION), but it is a separate table with no configured link to it.
            modelBuilder.Entity<TipoPrestacionOT_MPE_TO>().ToTable("TIPOPRESTACIONOT_TPE")
                .HasKey(m => new { m.CODTIPOPRESTACION});
            // FASE is part of the key, so the same criterion can appear under one configuration
            // once per phase. PRESDOCOTCRITERIO_TPE below applies the same rule per prestación and
            // document type.
            modelBuilder.Entity<CriterioDocOT_MPE_TO>().ToTable("CRITERIODOCOT_TPE")
                .HasKey(m => new { m.CODPRESTACIONOTCONFIG,m.CODCRITERIODOCUMENTO,m.FASE });
            modelBuilder.Entity<PrestacionDocOT_MPE_TO>().ToTable("PRESTACIONDOCOT_TPE")
                .HasKey(m=> new {m.CODPRESTACION,m.CODTIPODOCUMENTOPRE});
            // This four-part key extends PRESTACIONDOCOT_TPE's (CODPRESTACION,
            // CODTIPODOCUMENTOPRE) with criterion and phase. Find therefore needs all four values
            // in this order.
            modelBuilder.Entity<PresDocOTCriterio_MPE_TO>().ToTable("PRESDOCOTCRITERIO_TPE")
                .HasKey(m=> new {m.CODPRESTACION,m.CODTIPODOCUMENTOPRE,m.CODCRITERIODOCUMENTO,m.FASE});
            modelBuilder.Entity<Docente_MPP_TO>().ToTable("DOCENTE_TPP")
              .HasKey(m => new {m.NUMVINCULACION});
            modelBuilder.Entity<PrestacionEstadoTramite_MPP_TO>().ToTable("PRESTACIONESTADOTRAMITE_TPP")
                .HasKey(m => new { m.CODPRESTACIONESTADOTRAMITE });
            // HasNoKey marks this type as read-only, and no table name is set for it. Placing this
            // call among the keyed mappings does not change its effect, since the builder does not
            // depend on call order between different entity types.
            modelBuilder.Entity<ProcesoPrestacion_TO>().HasNoKey();
            // The key has three parts (process, prestación type, procedure type), so the same
            // process and prestación type can appear once for each procedure type.
            modelBuilder.Entity<PrestacionXProceso_MPE_TO>().ToTable("PRESTACIONXPROCESO_TPE")
                .HasKey(m =>new { m.CODPROCESO,m.CODTIPOPRESTACION,m.CODTIPOTRAMITE});
            modelBuilder.Entity<PRESTACIONONBASE_MPE_TO>().ToTable("PRESTACIONONBASE_TPE")
                .HasKey(m => new { m.CODPRESTACIONECONOMICA });
            modelBuilder.Entity<Certificacion_MPP_TO>().ToTable("CERTIFICACION_TPP")
                .HasKey(m => new { m.CODCERTIFICACION });
            // This type is keyless like ProcesoPrestacion_TO, so it is used only for reading.
            modelBuilder.Entity<InformacionGeneral_TO>().HasNoKey();
            modelBuilder.Entity<Mensaje_MPE_TO>().ToTable("MENSAJE_TPE")
                .HasKey(m => new { m.CODMENSAJE });
            modelBuilder.Entity<Empleado_MIPP_TO>().ToTable("EMPLEADO_VIPP").HasKey(m => new { m.CODEMPLEADO });
            // Runs after every mapping above. Any settings the base applies to these same entity
            // types are layered on top of the ones here, and later fluent calls replace earlier
            // ones.
            base.OnModelCreating(modelBuilder);
        }

    }
}
