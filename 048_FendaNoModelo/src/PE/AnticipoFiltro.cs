/*
 * Three types support the anticipo screens. AnticipoFiltro carries the filter criteria and a list
 * of AnticipoFiltroItem results. AnticipoEditar groups an edit mode string with three prestación
 * sub-models. Both filter types hold the same values twice: once under Pascal-case names and once
 * under upper-case names. The upper-case copies are not nullable.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class AnticipoFiltro
    {
        /// <summary>
        /// Both CodEntidad and CODENTIDAD exist. The nullable one can express "no filter", while
        /// CODENTIDAD defaults to 0.
        /// </summary>
        public decimal? CodEntidad { get; set; }
        public decimal? CodEmpleado { get; set; }
        /// <summary>
        /// This has no initializer, so it stays null until a list is assigned. Callers must check
        /// for null before adding items.
        /// </summary>
        public List<AnticipoFiltroItem> ResultadoFiltro { get; set; }
        public decimal CODTIPOPRESTACION { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public decimal CODENTIDAD { get; set; }
    }

    public class AnticipoEditar
    {
        public string Modo { get; set; }
        /// <summary>
        /// The three sub-models are created inline, so a new AnticipoEditar can be filled in
        /// without null checks.
        /// </summary>
        public PrestacionEconomica_MPE PrestacionEconomica { get; set; } = new PrestacionEconomica_MPE();
        public PrestacionInformacion_MPE PrestacionInformacion { get; set; } = new PrestacionInformacion_MPE();
        public RespuestaPrestacion_MPE RespuestaPrestacion { get; set; } = new RespuestaPrestacion_MPE();
    }

    public class AnticipoFiltroItem
    {
        public decimal CodPrestacionEconomica { get; set; }
        public decimal CodEmpleado { get; set; }
        /// <summary>
        /// Entidad: ConceptoTipo - Nombre
        /// </summary>
        public string Entidad { get; set; }
        /// <summary>
        /// Prestacion: Nombre
        /// </summary>
        public string TipoPrestacion { get; set; }
        /// <summary>
        /// Tipo Tramite: Nombre
        /// </summary>
        public string TipoTramite { get; set; }
        /// <summary>
        /// Estado: Nombre
        /// </summary>
        public string EstadoPrestacion { get; set; }
        public string NumeroRadicacion { get; set; }
        /// <summary>
        /// FechaRadicacion and FECHASOLICITUD are nullable, but FECHAESTADO at the end is not and
        /// defaults to DateTime.MinValue when it is never set.
        /// </summary>
        public DateTime? FechaRadicacion { get; set; }
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public DateTime? FECHASOLICITUD { get; set; }
        public string NUMERONURF { get; set; }
        public decimal CODESTADOPRESTACION { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public string NOMBRECOMPLETOEMPLEADO { get; set; }
        public string DOCUMENTOEMPLEADO { get; set; }
        public DateTime FECHAESTADO { get; set; }
    }
}
