/*
 * Describes changes to a concertación's two sections: EventoCambioFrontDto carries an action with
 * its changes, and DetalleCambioHistoricoItem adds the date, user and role of a recorded event.
 * DetalleCambioSecciones splits changes into laboral and comportamental parts, each with added,
 * modified and removed lists, and a modification pairs an Anterior and a Nuevo copy of the same
 * item shape. No list or part is initialized, so any may be null and readers must check before
 * enumerating.
 */
using System;

namespace EvbeLio.ED.Modelo
{
    public class EventoCambioFrontDto
    {
        public string Accion { get; set; }
        public DetalleCambioSecciones Cambios { get; set; }
    }

    public class DetalleCambioHistoricoItem
    {
        /// <summary>
        /// Fecha is non-nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime Fecha { get; set; }
        public string Usuario { get; set; }
        public string Rol { get; set; }
        public string Accion { get; set; }
        public DetalleCambioSecciones Cambios { get; set; }
    }

    public class DetalleCambioSecciones
    {
        public DetalleCambioLaborales Laborales { get; set; }
        public DetalleCambioComportamentales Comportamentales { get; set; }
    }

    public class DetalleCambioLaborales
    {
        public System.Collections.Generic.List<DetalleCambioLaboralSimpleItem> Agregados { get; set; }
        public System.Collections.Generic.List<DetalleCambioLaboralModificadoItem> Modificados { get; set; }
        public System.Collections.Generic.List<DetalleCambioLaboralSimpleItem> Eliminados { get; set; }
    }

    public class DetalleCambioLaboralSimpleItem
    {
        /// <summary>
        /// Mirrors the fields of EvaluacionCompromisoLabItem plus the Meta text, but Orden is a
        /// non-nullable int here while the stored row uses a nullable decimal, so a null order has
        /// no direct equivalent.
        /// </summary>
        public decimal CodCompromisoLab { get; set; }
        public decimal CodMeta { get; set; }
        public string Meta { get; set; }
        public string Compromiso { get; set; }
        public decimal Peso { get; set; }
        public int Orden { get; set; }
    }

    public class DetalleCambioLaboralModificadoItem
    {
        public DetalleCambioLaboralSimpleItem Anterior { get; set; }
        public DetalleCambioLaboralSimpleItem Nuevo { get; set; }
    }

    public class DetalleCambioComportamentales
    {
        public System.Collections.Generic.List<DetalleCambioComportamentalSimpleItem> Agregados { get; set; }
        public System.Collections.Generic.List<DetalleCambioComportamentalModificadoItem> Modificados { get; set; }
        public System.Collections.Generic.List<DetalleCambioComportamentalSimpleItem> Eliminados { get; set; }
    }

    public class DetalleCambioComportamentalSimpleItem
    {
        /// <summary>
        /// Orden is an int here while EvaluacionCompetenciaCompItem stores a nullable decimal, so
        /// copying between them needs an explicit conversion.
        /// </summary>
        public decimal CodCompetencia { get; set; }
        public decimal CodAtr { get; set; }
        public string Atributo { get; set; }
        public string Definicion { get; set; }
        public string Conducta { get; set; }
        public int Orden { get; set; }
    }

    public class DetalleCambioComportamentalModificadoItem
    {
        public DetalleCambioComportamentalSimpleItem Anterior { get; set; }
        public DetalleCambioComportamentalSimpleItem Nuevo { get; set; }
    }
}
