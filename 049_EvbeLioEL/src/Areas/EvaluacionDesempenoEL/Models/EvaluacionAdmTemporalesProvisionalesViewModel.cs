/*
 * View models for agreeing work commitments in a performance evaluation. ConcertarCompromisosVM
 * gathers everything one screen needs: evaluatee details, goal dropdown items, commitments as JSON
 * text, permission flags, workflow state, and filing numbers with dates and users for evaluator
 * and evaluated. CompromisoLaboralDto describes a single labour commitment tied to a goal code.
 */
using EvbeLio.ED.Modelo;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace EvbeLio.EL.Areas.EvaluacionDesempenoEL.Models
{
    public class EvaluacionAdmTemporalesProvisionalesViewModel
    {
    }

    public class ConcertarCompromisosVM
    {
        public ED.Modelo.EvaluadoInfoGeneralEL InfoGeneral { get; set; }
        /// <summary>
        /// Goal options as ready-made dropdown items, so the view can bind them directly.
        /// </summary>
        public List<SelectListItem> Metas { get; set; }
        public List<AtributoCompVM> AtributosComportamentalesFull { get; set; }

        /// <summary>
        /// Commitments travel as raw JSON strings rather than typed lists, so producer and consumer
        /// must agree on the serialized shape.
        /// </summary>
        public string JsonCompromisosLaborales { get; set; }
        public string JsonCompromisosComportamentales { get; set; }

        /// <summary>
        /// Permission flags are plain values set by whoever builds the model; nothing here enforces
        /// them.
        /// </summary>
        public bool PuedeEditar { get; set; }
        public bool PuedeConcertar { get; set; }

        public decimal CodConcertacion { get; set; }
        public string EstadoFlujo { get; set; }
        public string MotivoDevolucion { get; set; }

        public string Radicado { get; set; }

        public string RadicadoEvaluador { get; set; }
        /// <summary>
        /// Nullable, so an unset filing date stays null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? FechaRadicadoEvaluador { get; set; }
        public string UsuarioRadicadoEvaluador { get; set; }

        public string RadicadoEvaluado { get; set; }
        public DateTime? FechaRadicadoEvaluado { get; set; }
        public string UsuarioRadicadoEvaluado { get; set; }

        public bool PuedeGuardarRadicado { get; set; }
        /// <summary>
        /// These flags are independent of the radicado strings; nothing here keeps them consistent.
        /// </summary>
        public bool YaRegistroRadicadoEvaluador { get; set; }
        public bool YaRegistroRadicadoEvaluado { get; set; }

        public List<OpcionItem> MotivosAjuste { get; set; }
        public decimal CodMotivoAjuste { get; set; }
        public string ObservacionAjuste { get; set; }
        public string DetalleCambiosAjuste { get; set; }
        public bool PuedeRechazar { get; set; }

        public string HistoricoCambiosDesacuerdo { get; set; }

        public bool EstaDeAcuerdoEvaluador { get; set; }
        public bool EstaDeAcuerdoEvaluado { get; set; }

        public bool PuedeMarcarAcuerdo { get; set; }
        public bool PuedeRechazarPreConcertacion { get; set; }

        public string ModoUsuario { get; set; }
        public bool AmbosDeAcuerdo { get; set; }
        public bool EsIniciador { get; set; }
        public bool EsRevisor { get; set; }

        public string UsuarioCreaConcertacion { get; set; }
    }

    public class CompromisoLaboralDto
    {
        /// <summary>
        /// Nullable, so a commitment can exist without a code, whereas codMeta is non-nullable and
        /// defaults to 0 when not supplied.
        /// </summary>
        public decimal? codCompromisoLab { get; set; }
        public decimal codMeta { get; set; }
        public string compromiso { get; set; }
        public decimal? peso { get; set; }
        public decimal? orden { get; set; }
        public string metaText { get; set; }
    }
}
