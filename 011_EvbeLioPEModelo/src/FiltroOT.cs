/*
 * Groups three shapes of OT prestación data. PrestacionOTFiltroViewModel carries optional criteria
 * together with a FiltroLista of FiltroOTItem rows, and FiltroOTItem is a flat row that mostly
 * pairs codes with their display text. PrestacionOTGest_VPE is a keyed record whose properties
 * carry DataAnnotations rules. The view model and the item carry no attributes, so validators
 * check only PrestacionOTGest_VPE.
 */
using EvbeLio.HG.Modelo;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Every criterion is nullable, so a caller can leave any of them unset; the current
    /// UsuarioAsignado and a NuevoUsuarioAsignado are held side by side.
    /// </summary>
    public class PrestacionOTFiltroViewModel
    {
        public decimal? CodTipoSolicitante { get; set; }
        public decimal? CodSolicitante { get; set; }
        public decimal? CodEmpleado { get; set; }
        public decimal? CodTipoPrestacionPadre { get; set; }
        public decimal? CodTipoPrestacion { get; set; }
        public decimal? CodTipoTramite { get; set; }
        public string UsuarioAsignado { get; set; }
        public string NuevoUsuarioAsignado { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        /// <summary>
        /// TipoConsulta is free text, and no allowed values are enforced here.
        /// </summary>
        public string TipoConsulta { get; set; }
        public DateTime? FechaRadicacion { get; set; }
        public string NumeroRadicacion { get; set; }
        /// <summary>
        /// FiltroLista starts as an empty list, so rows can be added or enumerated without a null
        /// check unless something later assigns null.
        /// </summary>
        public List<FiltroOTItem> FiltroLista { get; set; } = new List<FiltroOTItem>();
    }


    /// <summary>
    /// Non-nullable codes in this row read 0 when they are never set, while the nullable dates and
    /// codes read null.
    /// </summary>
    public class FiltroOTItem
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal CodTipoTramite { get; set; }
        public string Empleado { get; set; }
        public decimal CodSolicitante { get; set; }
        public string Solicitante { get; set; }
        public decimal CodTipoSolicitante { get; set; }
        public string TipoSolicitante { get; set; }
        public decimal CodTipoPrestacion { get; set; }
        public string TipoPrestacion { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }
        public string TipoTramite { get; set; }
        public string Observaciones { get; set; }
        /// <summary>
        /// FechaSolicitud, FechaVencida and FechaRadicado may be null, while FechaCreacion further
        /// down is a plain DateTime that defaults to DateTime.MinValue.
        /// </summary>
        public DateTime? FechaSolicitud { get; set; }
        public DateTime? FechaVencida { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string Estado { get; set; }
        public decimal? CodTerminos { get; set; }
        public string Terminos { get; set; }
        public decimal CodEstadoPrestacion { get; set; }
        public decimal? OrdenEstado { get; set; }
        public decimal? OrdenTramite { get; set; }
        public string UsuarioDocumentos { get; set; }
        public string UsuarioSustanciacion { get; set; }
        public string NumeroRadicado { get; set; }
        public decimal? CodPrestacionRef { get; set; }
        public string EstadoNotificacion { get; set; }
        public string ActoFlujo { get; set; }
        /// <summary>
        /// OnLiquidacion, OnRespuesta and OnActo are strings, each with a nullable ...Desde date of
        /// the same stem further down.
        /// </summary>
        public string OnLiquidacion { get; set; }
        public string OnRespuesta { get; set; }
        public string OnActo { get; set; }
        public string RadicadoPor { get; set; }
        public string RadicadoPorNit { get; set; }
        public DateTime? OnLiquidacionDesde { get; set; }
        public DateTime? OnRespuestaDesde { get; set; }
        public DateTime? OnActoDesde { get; set; }
        public DateTime FechaCreacion { get; set; }
        public string OnTiempos { get; set; }
        public decimal? CodPrestacionReversar { get; set; }
    }
    /// <summary>
    /// Keyed by CODPRESTACION alone; every property carries Required, and each decimal property
    /// also carries the whole-number pattern of up to 22 digits.
    /// </summary>
    public class PrestacionOTGest_VPE
    {

        [Key]
        [Required(ErrorMessage = "CodPrestacion es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodPrestacion no es válido")]
        public decimal CODPRESTACION
        { get; set; }

        [Required(ErrorMessage = "CodEmpleado es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodEmpleado no es válido")]
        public decimal CODEMPLEADO
        { get; set; }

        /// <summary>
        /// Required on a string rejects null and, by default, an empty or whitespace-only string,
        /// so EMPLEADO must hold visible text; the same holds for every string below.
        /// </summary>
        [Required(ErrorMessage = "Empleado es requerido")]
        public string EMPLEADO
        { get; set; }

        [Required(ErrorMessage = "CodSolicitante es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodSolicitante no es válido")]
        public decimal CODSOLICITANTE
        { get; set; }

        [Required(ErrorMessage = "CodTipoSolicitante es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTipoSolicitante no es válido")]
        public decimal CODTIPOSOLICITANTE
        { get; set; }

        [Required(ErrorMessage = "Solicitante es requerido")]
        public string SOLICITANTE
        { get; set; }

        [Required(ErrorMessage = "TipoSolicitante es requerido")]
        public string TIPOSOLICITANTE
        { get; set; }

        [Required(ErrorMessage = "Prestacion es requerido")]
        public string PRESTACION
        { get; set; }

        [Required(ErrorMessage = "TipoPrestacion es requerido")]
        public string TIPOPRESTACION
        { get; set; }

        [Required(ErrorMessage = "TipoTramite es requerido")]
        public string TIPOTRAMITE
        { get; set; }

        [Required(ErrorMessage = "CodTipoPrestacion es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTipoPrestacion no es válido")]
        public decimal CODTIPOPRESTACION
        { get; set; }

        [Required(ErrorMessage = "CodTipoPrestacionPadre es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTipoPrestacionPadre no es válido")]
        public decimal CODTIPOPRESTACIONPADRE
        { get; set; }

        [Required(ErrorMessage = "CodEstadoPrestacion es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodEstadoPrestacion no es válido")]
        public decimal CODESTADOPRESTACION
        { get; set; }

        /// <summary>
        /// FECHASOLICITUD is nullable, so Required is what turns a missing date into a validation
        /// error; FECHAESTADO below is a plain DateTime and is never null.
        /// </summary>
        [Required(ErrorMessage = "FechaSolicitud es requerido")]
        public Nullable<DateTime> FECHASOLICITUD 
        { get; set; }

        [Required(ErrorMessage = "FechaEstado es requerido")]
        public DateTime FECHAESTADO
        { get; set; }

        [Required(ErrorMessage = "Estado es requerido")]
        public string ESTADO
        { get; set; }

        [Required(ErrorMessage = "CodTipoTramite es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTipoTramite no es válido")]
        public decimal CODTIPOTRAMITE
        { get; set; }

        [Required(ErrorMessage = "FechaRadicado es requerido")]
        public Nullable<DateTime> FECHARADICADO
        { get; set; }

        [Required(ErrorMessage = "NumeroRadicado es requerido")]
        public string NUMERORADICADO
        { get; set; }

        [Required(ErrorMessage = "OrdenTramite es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "OrdenTramite no es válido")]
        public decimal ORDENTRAMITE
        { get; set; }

        /// <summary>
        /// CODCONEXION appears in this record but in neither the filter model nor FiltroOTItem.
        /// </summary>
        [Required(ErrorMessage = "CodConexion es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodConexion no es válido")]
        public decimal CODCONEXION
        { get; set; }

        /// <summary>
        /// CODTERMINOS and CODPRESTACIONREF are nullable yet Required, so null fails; a set value
        /// such as 42 passes the pattern, while 4.2 does not.
        /// </summary>
        [Required(ErrorMessage = "CodTerminos es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodTerminos no es válido")]
        public Nullable<decimal> CODTERMINOS
        { get; set; }

        [Required(ErrorMessage = "Terminos es requerido")]
        public string TERMINOS
        { get; set; }

        /// <summary>
        /// USUARIODOCUMENTOS and USUARIOSUSTANCIACION match by name the UsuarioDocumentos and
        /// UsuarioSustanciacion members of FiltroOTItem.
        /// </summary>
        [Required(ErrorMessage = "UsuarioDocumentos es requerido")]
        public string USUARIODOCUMENTOS
        { get; set; }

        [Required(ErrorMessage = "UsuarioSustanciacion es requerido")]
        public string USUARIOSUSTANCIACION
        { get; set; }

        [Required(ErrorMessage = "CodPrestacionRef es requerido")]
        [RegularExpression(@"^\d{0,22}$", ErrorMessage = "CodPrestacionRef no es válido")]
        public Nullable<decimal> CODPRESTACIONREF { get; set; }

        [Required(ErrorMessage = "EstadoNotificacion es requerido")]
        public string ESTADONOTIFICACION
        { get; set; }

        [Required(ErrorMessage = "ActoFlujo es requerido")]
        public string ACTOFLUJO
        { get; set; }
    }
}
