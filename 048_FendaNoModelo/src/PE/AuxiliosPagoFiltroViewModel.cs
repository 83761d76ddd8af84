/*
 * Carries the criteria and the results of a payment search over benefits.
 * AuxiliosPagoFiltroViewModel holds the filter inputs, nearly all nullable so that an unset field
 * stays null. It collects matches in FiltroLista as AuxiliosPagoFiltroItem rows. Each row pairs
 * codes with display text and adds the document type, document number and name fields.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class AuxiliosPagoFiltroViewModel
    {
        public decimal? CodEntidad { get; set; }
        public decimal? CodSubtipoPrestacion { get; set; }
        public decimal? CodTipoPrestacionPadre { get; set; }
        public decimal? CodTipoPrestacion { get; set; }
        public decimal? CodTipoTramite { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        public decimal? CodTipoSolicitante { get; set; }

        /// <summary>
        /// The request window is bounded by FechaIniSolicitud and FechaFinSolicitud. Either one may
        /// be null, which leaves that side of the range unset.
        /// </summary>
        public DateTime? FechaIniSolicitud { get; set; }
        public DateTime? FechaFinSolicitud { get; set; }
        public DateTime? FechaNURF { get; set; }
        public string NumeroNURF { get; set; }

        public decimal? CodEmpleado { get; set; }
        /// <summary>
        /// The schedule filter appears in four forms: the string CodCronogramaTextoFiltro, the
        /// nullable decimal CodCronogramaFiltro, the string CodCronogramaTexto and the string
        /// CodCronogramaFiltroText. This type does not decide which one a caller reads.
        /// </summary>
        public string CodCronogramaTextoFiltro { get; set; }
        public decimal? CodCronogramaFiltro { get; set; }
        public string CodCronogramaTexto { get; set; }
        /// <summary>
        /// FiltroAsignacionPago is a plain bool, so it is false whenever nothing sets it.
        /// </summary>
        public bool FiltroAsignacionPago { get; set; }
        public string Usuario { get; set; }
        public string CodCronogramaFiltroText { get; set; }

        public decimal? CodTipoPagoAuxilio { get; set; }


        /// <summary>
        /// FiltroLista starts as an empty list, so callers can add to it or iterate it without a
        /// null check.
        /// </summary>
        public List<AuxiliosPagoFiltroItem> FiltroLista { get; set; } = new List<AuxiliosPagoFiltroItem>();
        public string Radicado { get; set; }
        public decimal? CodPrestacion { get; set; }
        public string TodosUsuarios { get; set; }
        public string SinAsignar { get; set; }
    }


    public class AuxiliosPagoFiltroItem
    {
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }

        public decimal CodPrestacion { get; set; }

        public decimal CodAuxilioBeneficiario { get; set; }
        public string Beneficiario { get; set; }
        public string BeneficiarioSuspendido { get; set; }

        public decimal? CodEstadoPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        public DateTime? FechaEstado { get; set; }

        public decimal? CodTipoPago { get; set; }


        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }

        public decimal CodTipoSolicitante { get; set; }
        public string TipoSolicitante { get; set; }

        public decimal CodSolicitante { get; set; }
        public string Solicitante { get; set; }

        public decimal CodSubTipoPrestacion { get; set; }
        public string SubTipoPrestacion { get; set; }

        public decimal CodTipoTramite { get; set; }
        public string TipoTramite { get; set; }


        public string Cronograma { get; set; }

        public string MensajePago { get; set; }
        public string NumeroRadicado { get; set; }
        public DateTime? FechaRadicado { get; set; }
        public string TipoDocumentoHumano { get; set; }
        public string NumeroDocumentoHumano { get; set; }
        public string NombreHumano { get; set; }
        /// <summary>
        /// CodAuxilioAsignacion is nullable, so a row can exist without an assignment code.
        /// </summary>
        public decimal? CodAuxilioAsignacion { get; set; }
    }
}
