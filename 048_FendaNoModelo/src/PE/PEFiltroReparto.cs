/*
 * Holds the criteria the reparto screens send and the rows they get back in FiltroLista. The
 * classes carry no logic, so how each field filters is decided by the code that reads them.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Filtro de las pantallas de reparto (pension, auxilios y OT). Los filtros nulos o en 0 no filtran;
    /// ListaEstadoReparto la llena el proceso con los estados del filtro configurado.
    /// </summary>
    public class PEFiltroReparto
    {
        public string Radicado { get; set; }
        /// <summary>
        /// The filter's CodPrestacion is nullable, while the row's is not, so an unset filter is
        /// distinguishable from code 0.
        /// </summary>
        public decimal? CodPrestacion { get; set; }
        public decimal? CodTipoTramite { get; set; }
        public decimal? CodEstadoPrestacion { get; set; }
        /// <summary>
        /// Each bound of the date range is nullable on its own, so the range may be open at either
        /// end.
        /// </summary>
        public DateTime? FechaAsignacionDesde { get; set; }
        public DateTime? FechaAsignacionHasta { get; set; }
        public string UsuarioAsignado { get; set; }
        public decimal? EstadoPrestadoDoc { get; set; }
        /// <summary>
        /// CODMACROPROCESO is not nullable, so an unset value arrives as 0.
        /// </summary>
        public decimal CODMACROPROCESO { get; set; }
        /// <summary>
        /// The list is not initialized here; it stays null until something assigns it.
        /// </summary>
        public List<decimal> ListaEstadoReparto { get; set; }
        /// <summary>
        /// FiltroLista is also null until assigned, so readers must check it before iterating.
        /// </summary>
        public List<PEFiltroRepartoItem> FiltroLista { get; set; }
    }

    /// <summary>
    /// Fila del reparto. Los campos en mayuscula son los parametros del reparto OT (REPORTEPARAMSOSPARA);
    /// FechaLimite es nula cuando no hay fecha de vencimiento.
    /// </summary>
    public class PEFiltroRepartoItem
    {
        public string NumeroRadicado { get; set; }
        public decimal CodPrestacion { get; set; }
        public string EstadoPrestacion { get; set; }
        /// <summary>
        /// FechaRadicado and FechaAsignacion are not nullable; when unset they hold
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime FechaRadicado { get; set; }
        public string TipoDocumentoHumano { get; set; }
        public string NumeroDocumentoHumano { get; set; }
        public string NombreHumano { get; set; }
        public decimal CodAuxilioAsignacion { get; set; }
        public string UsuarioAsignado { get; set; }
        public string UsuarioAsignadoInactivo { get; set; }
        public DateTime FechaAsignacion { get; set; }
        public DateTime? FechaLimite { get; set; }
        public DateTime? FechaEstado { get; set; }
        /// <summary>
        /// The row holds the document state as int, while the filter's EstadoPrestadoDoc is
        /// decimal?, so comparing the two needs a conversion.
        /// </summary>
        public int EstadoPrestacionDocumento { get; set; }
        public string DescripcionEstadoDocumento { get; set; }

        /// <summary>
        /// In this block the decimal fields default to 0 and the string fields to null when a row
        /// does not fill them.
        /// </summary>
        public decimal CODREPORTEPARAMTIPO { get; set; }
        public decimal CODREPORTETIPO { get; set; }
        public decimal CODREPORTEPARAM { get; set; }
        public decimal CODREPORTEMACROPROCESO { get; set; }
        public string OPERADOR { get; set; }
        public string TABLA_ASOCIADA { get; set; }
        public string COLUMNA_ASOCIADA { get; set; }
        public decimal CODMODULO { get; set; }
        public decimal CODREPORTEMETODO { get; set; }
        public decimal CODTIPOPARAM { get; set; }
        public decimal ORDENPRESENTACION { get; set; }
        public string MOSTRAREN { get; set; }
        public string VALORPARAMSOLOREPORTE { get; set; }
        public string CODTIPOPARAMNOMBRE { get; set; }
        public decimal TAMANO { get; set; }
        public string OBLIGATORIO { get; set; }
        public string TABLAREF { get; set; }
        public string CAMPOVALUEREF { get; set; }
        public string CAMPOTEXTREF { get; set; }
        public string REPORTECONDITIONS { get; set; }
        public string FILTROSESTADO { get; set; }
        public string VARIABLEHIJO { get; set; }
        public string FUNCIONOBJECT { get; set; }
        public string TIPFILTROSREF { get; set; }
        public string REALIZALLAMADO { get; set; }
        public string VARIABLEPADRE { get; set; }
        public string VALORPARAMETRO { get; set; }
        public string CODVALORPARAMETRO { get; set; }
    }
}
