/*
 * Maps a fixed set of lookup and result entity types to their database tables for Entity Framework
 * 6, through a context that takes a Motor and passes it to HGContextoBase. The constructor turns
 * off database initialization. OnModelCreating then names a table and a primary key for each
 * entity, and only after that hands the builder to the base class. The using aliases at the top
 * decide which namespace supplies each mapped type. MotivoInvalidez and PensionResultado_MPE, for
 * example, resolve to the FendaNo TO types.
 */
using System.Data.Entity;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EVROLIN.HG.BD.Contexto;
using EVROLIN.HG.BD;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using MotivoInvalidez = FendaNo.Modelo.PE.TO.MotivoInvalidez_TO;
using PensionResultado_MPE = FendaNo.Modelo.PE.TO.PensionResultado_MPE_TO;
using Banco_MPE = EvbeLio.PE.Modelo.Banco_MPE;
using EstadoPrestacionOT_MPE = EvbeLio.PE.Modelo.EstadoPrestacionOT_MPE;
using FactorManualTipoOperacion_MPE = EvbeLio.PE.Modelo.FactorManualTipoOperacion_MPE;
using FactorManualTipoValor_MPE = EvbeLio.PE.Modelo.FactorManualTipoValor_MPE;
using PresOTCesMotivo_TPE = EvbeLio.PE.Modelo.PresOTCesMotivo_TPE;
using PresOTResultado_MPE = EvbeLio.PE.Modelo.PresOTResultado_MPE;
using PresOTTipoCes_TPE = EvbeLio.PE.Modelo.PresOTTipoCes_TPE;
using PrestacionOTMotivo_VPE = EvbeLio.PE.Modelo.PrestacionOTMotivo_VPE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using PrestacionPrevias_VPE = EvbeLio.PE.Modelo.PrestacionPrevias_VPE;
using SubTipoPension_MPE = EvbeLio.PE.Modelo.SubTipoPension_MPE;
using TipoOTFallo_MPE = EvbeLio.PE.Modelo.TipoOTFallo_MPE;
using TipoPreOtroDocumento_MPE = EvbeLio.PE.Modelo.TipoPreOtroDocumento_MPE;
using TipoPrestacionOT_MPE = EvbeLio.PE.Modelo.TipoPrestacionOT_MPE;

namespace EvbeLio.PE.BD.Contexto
{
    /// <summary>
    /// No DbSet properties are declared, so the mapped entities are reached through Set&lt;T&gt;().
    /// A type not registered in OnModelCreating is not part of this model unless the base class
    /// adds it.
    /// </summary>
    public class PELista : HGContextoBase
    {

        public PELista(Motor motor)
            : base(motor)
        {
            // SetInitializer is static and applies per context type, so calling it on every
            // construction repeats the same setting. With null, EF6 does not create the schema,
            // migrate it or check model compatibility, so the tables must already match these
            // mappings.
            Database.SetInitializer<PELista>(null);
        }        

        /// <summary>
        /// EF6 normally runs this once per context type and caches the built model. A change here
        /// takes effect only after the process restarts.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Entities
            modelBuilder.Entity<TipoPension_MPE>().ToTable("TIPOPENSION_TPE").HasKey(m => new { m.CODTIPOPENSION });
            modelBuilder.Entity<TipoTramitePension_MPE>().ToTable("TIPOTRAMITEPENSION_TPE").HasKey(m => new
            {
                m.CODTIPOTRAMITEPENSION
            });
            modelBuilder.Entity<Mensaje_MPE>().ToTable("MENSAJE_TPE").HasKey(m => new { m.CODMENSAJE });
            modelBuilder.Entity<EstadoPrestacionPension_MPE>().ToTable("ESTADOPRESTACIONPENSION_TPE").HasKey(m => new { m.CODESTADOPRESTACIONPENSION });
            modelBuilder.Entity<ActoAdministrativo_MTH>().ToTable("ACTOADMINISTRATIVO_TH").HasKey(m => new { m.CODACTOADMINISTRATIVO });
            modelBuilder.Entity<PrestacionResultado_MPE>().ToTable("PRESTACIONRESULTADO_TPE").HasKey(m => new { m.CODPRESTACIONRESULTADO });
            // Composite key, so a row is identified by the pair.
            // Set<PensionResultado_MPE>().Find(tipo, resultado) takes the values in the order
            // listed here.
            modelBuilder.Entity<PensionResultado_MPE>().ToTable("PENSIONRESULTADO_TPE").HasKey(m => new
            {
                m.CODTIPOPENSION,
                m.CODPRESTACIONRESULTADO
            });
            // MotivoInvalidez is the alias for the FendaNo TO type, not a type from
            // EvbeLio.PE.Modelo.
            modelBuilder.Entity<MotivoInvalidez>().ToTable("MOTIVOINVALIDEZ_TPE").HasKey(m => new { m.CODMOTIVOINVALIDEZ });
            modelBuilder.Entity<Banco_MPE>().ToTable("BANCO_TH").HasKey(m => new { m.CODBANCO });
            modelBuilder.Entity<TipoPrestacionLiq_MPE>().ToTable("TIPOPRESTACIONLIQ_TPE").HasKey(m => new
            {
                m.CODTIPOPRESTACIONLIQ
            });
            modelBuilder.Entity<TipoPrestacionAuxilio_MPE>().ToTable("TIPOPRESTACIONAUXILIO_TPE").HasKey(m => new
            {
                m.CODTIPOPRESTACION
            });
            // Keyed by subtype and result, not by CODTIPOPRESTACION, although
            // TipoPrestacionAuxilio_MPE uses that column.
            modelBuilder.Entity<AuxilioResultado_MPE>().ToTable("AUXILIORESULTADO_TPE").HasKey(m => new
            {
                m.CODSUBTIPOPRESTACION,
                m.CODPRESTACIONRESULTADO
            });
            modelBuilder.Entity<TipoPrestacionOT_MPE>().ToTable("TIPOPRESTACIONOT_TPE").HasKey(m => new { m.CODTIPOPRESTACION });
            modelBuilder.Entity<TipoTramiteOT_MPE>().ToTable("TIPOTRAMITEOT_TPE").HasKey(m => new { m.CODTIPOTRAMITE });
            // The key order here is tramite first, then prestacion, which is the reverse of
            // PresOTResultado_MPE below. Find must receive the values in this order.
            modelBuilder.Entity<TipoOTXTipoTramite_MPE>().ToTable("TIPOOTXTIPOTRAMITE_TPE").HasKey(m => new
            {
                m.CODTIPOTRAMITE,
                m.CODTIPOPRESTACION
            });
            modelBuilder.Entity<PrestacionOTMotivo_VPE>().ToTable("PRESTACIONOTMOTIVO_VPE").HasKey(m => new { m.CODMOTIVO });
            modelBuilder.Entity<TipoOTFallo_MPE>().ToTable("TIPOOTFALLO_TPE").HasKey(m => new { m.CODTIPOFALLO });
            modelBuilder.Entity<EstadoPrestacionOT_MPE>().ToTable("ESTADOPRESTACIONOT_TPE").HasKey(m => new { m.CODESTADOPRESTACION });
            // Rows are unique only by the TIPO and CODPRESTACIONECONOMICA pair. The same
            // CODPRESTACIONECONOMICA under two TIPO values gives two distinct entities.
            modelBuilder.Entity<PrestacionPrevias_VPE>().ToTable("PRESTACIONPREVIAS_VPE").HasKey(m => new { m.TIPO, m.CODPRESTACIONECONOMICA });
            // The table name puts INSTANCIA after OT, unlike the class name. Search by the table
            // string, not by the class name.
            modelBuilder.Entity<TipoInstanciaOT_MPE>().ToTable("TIPOOTINSTANCIA_TPE").HasKey(m => new { m.CODTIPOINSTANCIA });
            modelBuilder.Entity<SubTipoPension_MPE>().ToTable("SUBTIPOPENSION_TPE").HasKey(m => new { m.CODSUBTIPOPENSION });
            modelBuilder.Entity<ParentescoRepresentante_MPE>().ToTable("PARENTESCOREPRESENTANTE_TPE").HasKey(m => new { m.CODPARENTESCO });
            // Three-part key in the order prestacion, tramite, result. For example,
            // Set<PresOTResultado_MPE>().Find(prestacion, tramite, resultado) follows this order.
            modelBuilder.Entity<PresOTResultado_MPE>().ToTable("PRESOTRESULTADO_TPE").HasKey(m => new
            {
                m.CODTIPOPRESTACION,
                m.CODTIPOTRAMITE,
                m.CODPRESTACIONRESULTADO
            });
            modelBuilder.Entity<EstadoPrestacionBono_MPE>().ToTable("ESTADOPRESTACIONBONO_TPE").HasKey(m => new { m.CODESTADOPRESTACIONBONO });
            modelBuilder.Entity<EstadoPrestacionTraslado_MPE>().ToTable("ESTADOPRESTACIONTRASLADO_TPE").HasKey(m => new
            {
                m.CODESTADOPRESTACIONTRASLADO
            });
            modelBuilder.Entity<SancionMoraRespuesta_MPE>().ToTable("SANCIONMORARESPUESTA_TPE").HasKey(m => new
            {
                m.CODSANCIONMORARESPUESTA
            });
            modelBuilder.Entity<TipoPreOtroDocumento_MPE>().ToTable("TIPOPREOTRODOCUMENTO_TPE").HasKey(m => new
            {
                m.CODTIPOPREOTRODOCUMENTO
            });
            modelBuilder.Entity<PresOTTipoCes_TPE>().ToTable("PRESOTTIPOCES_TPE").HasKey(m => new { m.CODTIPOCES });
            modelBuilder.Entity<PresOTCesMotivo_TPE>().ToTable("PRESOTCESMOTIVO_TPE").HasKey(m => new { m.CODMOTIVOCES });
            modelBuilder.Entity<FactorManualTipoOperacion_MPE>().ToTable("FACTORMANUALTIPOOPERACION_TPE").HasKey(m => new
            {
                m.CODFACTORMANUALTIPOOPERACION
            });
            modelBuilder.Entity<FactorManualTipoValor_MPE>().ToTable("FACTORMANUALTIPOVALOR_TPE").HasKey(m => new
            {
                m.CODFACTORMANUALTIPOVALOR
            });
            modelBuilder.Entity<FactorManualTipoAgrupacion_MPE>().ToTable("FACTORMANUALTIPOAGRUPACION_TPE").HasKey(m => new { m.CODFACTORMANUALTIPOAGRUPACION });
            modelBuilder.Entity<FactorManualTipoCalculo_MPE>().ToTable("FACTORMANUALTIPOCALCULO_TPE").HasKey(m => new { m.CODFACTORMANUALTIPOCALCULO });
            modelBuilder.Entity<PrestacionOT_VPE>().ToTable("PRESTACIONOT_VPE").HasKey(m => new { m.CODPRESTACION });
            modelBuilder.Entity<CertificacionCesMotivo_MPE>().ToTable("CERTIFICACIONCESMOTIVO_TPE").HasKey(m => new
            {
                m.CODCERTIFICACIONCESMOTIVO
            });
            modelBuilder.Entity<CertificacionCesEstado_MPE>().ToTable("CERTIFICACIONCESESTADO_TPE").HasKey(m => new { m.CODCERTIFICACIONCESESTADO }); 

            // This runs after every mapping above on the same builder. Anything the base class
            // configures for these same types is applied later and takes effect over these
            // settings.
            base.OnModelCreating(modelBuilder);
        }

    }
}
