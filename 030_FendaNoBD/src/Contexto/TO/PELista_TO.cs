/*
 * Maps EF Core entity types for pension, benefit, bank and reference lists onto database tables
 * and their primary keys, with no DbSet properties. Entities configured only in OnModelCreating
 * are still part of the model, so callers reach them through Set<T>() on this context. Either
 * constructor can build it, and the base class receives what it needs to open the connection. The
 * mappings run once when EF builds the model, and the base configuration is applied after them.
 */
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using Microsoft.EntityFrameworkCore;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.AH;

namespace FendaNo.BD.Contexto.TO
{
    public class PELista_TO : DbContextoBase
    {
        /// <summary>
        /// Used when the context is created from configured options, with audit information passed
        /// through to the base class.
        /// </summary>
        public PELista_TO(DbContextOptions<PELista_TO> options, AuditoriaInfo_M auditoriaInfo)
            : base(options, auditoriaInfo)
        {
        }

        /// <summary>
        /// Builds the context directly from an engine selector and a connection string, without
        /// options from a container.
        /// </summary>
        public PELista_TO(Motor motor, string cadenaConexion)
            : base(motor, cadenaConexion)
        {
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {

            // Each HasKey sets the key EF uses to track rows, so two tracked instances with the
            // same key values in one context conflict.
            modelBuilder.Entity<TipoPension_MPE_TO>().ToTable("TIPOPENSION_TPE").HasKey(m => new { m.CODTIPOPENSION });

            modelBuilder.Entity<TipoTramitePension_MPE_TO>().ToTable("TIPOTRAMITEPENSION_TPE").HasKey(m => new { m.CODTIPOTRAMITEPENSION });

            modelBuilder.Entity<Mensaje_MPE_TO>().ToTable("MENSAJE_TPE").HasKey(m => new { m.CODMENSAJE });

            modelBuilder.Entity<EstadoPrestacionPension_MPE_TO>().ToTable("ESTADOPRESTACIONPENSION_TPE").HasKey(m => new { m.CODESTADOPRESTACIONPENSION });

            // Composite key: the same result code may repeat across pension types, so a row with
            // CODTIPOPENSION 1 and one with CODTIPOPENSION 2 can share a CODPRESTACIONRESULTADO.
            modelBuilder.Entity<PensionResultado_MPE_TO>().ToTable("PENSIONRESULTADO_TPE").HasKey(m => new { m.CODTIPOPENSION, m.CODPRESTACIONRESULTADO });

            modelBuilder.Entity<MotivoInvalidez_TO>().ToTable("MOTIVOINVALIDEZ_TPE").HasKey(m => new { m.CODMOTIVOINVALIDEZ });

            // Unlike the other mappings in this method, this table name ends in _TH rather than
            // _TPE.
            modelBuilder.Entity<Banco_MPE_TO>().ToTable("BANCO_TH").HasKey(m => new { m.CODBANCO });

            modelBuilder.Entity<TipoPrestacionAuxilio_MPE_TO>().ToTable("TIPOPRESTACIONAUXILIO_TPE").HasKey(m => new { m.CODTIPOPRESTACION });

            modelBuilder.Entity<AuxilioResultado_MPE_TO>().ToTable("AUXILIORESULTADO_TPE").HasKey(m => new { m.CODSUBTIPOPRESTACION, m.CODPRESTACIONRESULTADO });

            modelBuilder.Entity<TipoPrestacionOT_MPE_TO>().ToTable("TIPOPRESTACIONOT_TPE").HasKey(m => new { m.CODTIPOPRESTACION });

            modelBuilder.Entity<TipoTramiteOT_MPE_TO>().ToTable("TIPOTRAMITEOT_TPE").HasKey(m => new { m.CODTIPOTRAMITE });

            modelBuilder.Entity<TipoOTXTipoTramite_MPE_TO>().ToTable("TIPOOTXTIPOTRAMITE_TPE").HasKey(m => new { m.CODTIPOTRAMITE, m.CODTIPOPRESTACION });

            modelBuilder.Entity<PrestacionOTMotivo_VPE_TO>().ToTable("PRESTACIONOTMOTIVO_VPE").HasKey(m => new { m.CODMOTIVO });

            modelBuilder.Entity<TipoOTFallo_MPE_TO>().ToTable("TIPOOTFALLO_TPE").HasKey(m => new { m.CODTIPOFALLO });

            modelBuilder.Entity<EstadoPrestacionOT_MPE_TO>().ToTable("ESTADOPRESTACIONOT_TPE").HasKey(m => new { m.CODESTADOPRESTACION });

            // Rows are identified by TIPO together with CODPRESTACIONECONOMICA, so one economic
            // benefit code can appear once per TIPO.
            modelBuilder.Entity<PrestacionPrevias_VPE_TO>().ToTable("PRESTACIONPREVIAS_VPE").HasKey(m => new { m.TIPO, m.CODPRESTACIONECONOMICA });

            modelBuilder.Entity<TipoInstanciaOT_MPE_TO>().ToTable("TIPOOTINSTANCIA_TPE").HasKey(m => new { m.CODTIPOINSTANCIA });

            modelBuilder.Entity<SubTipoPension_MPE_TO>().ToTable("SUBTIPOPENSION_TPE").HasKey(m => new { m.CODSUBTIPOPENSION });

            modelBuilder.Entity<ParentescoRepresentante_MPE_TO>().ToTable("PARENTESCOREPRESENTANTE_TPE").HasKey(m => new { m.CODPARENTESCO });

            modelBuilder.Entity<SancionMoraRespuesta_MPE_TO>().ToTable("SANCIONMORARESPUESTA_TPE").HasKey(m => new { m.CODSANCIONMORARESPUESTA });

            modelBuilder.Entity<PresOTTipoCes_TPE_TO>().ToTable("PRESOTTIPOCES_TPE").HasKey(m => new { m.CODTIPOCES });

            modelBuilder.Entity<PresOTCesMotivo_TPE_TO>().ToTable("PRESOTCESMOTIVO_TPE").HasKey(m => new { m.CODMOTIVOCES });



            // Runs after the mappings above, so anything the base class configures for these
            // entities is applied on top of them.
            base.OnModelCreating(modelBuilder);
        }
    }

}
