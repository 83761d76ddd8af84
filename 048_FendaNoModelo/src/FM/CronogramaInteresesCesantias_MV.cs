/*
 * Carries the data for applying a cronograma to assigned balances.
 * AplicarCronogramaIntCesantiasFiltro takes search values and returns both per-person rows and
 * per-entity totals. GestionaCronogramaIntCesRequest sends the chosen CodEntidad and CodAsignado
 * pairs with a cronograma code, and GestionaCronogramaIntCesResponse reports the outcome as an
 * error flag and a message.
 */
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.Pensionado;
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class AplicarCronogramaIntCesantiasFiltro
    {
        public decimal? CodEntidad { get; set; }

        /// <summary>
        /// CodEntidadEntidad and CodCronogramaFiltroEntidad sit beside CodEntidad and
        /// CodCronogramaFiltro as separate values.
        /// </summary>
        public decimal? CodEntidadEntidad { get; set; }

        public decimal? Periodo { get; set; }
        public decimal? CodEmpleado { get; set; }
        public string CodCronogramaFiltro { get; set; }

        public string CodCronogramaFiltroEntidad { get; set; }
        public decimal? CodEstadoAsignado { get; set; }
        public string CodCronogramaTexto { get; set; }
        /// <summary>
        /// CodEstadoFallecido and ProcesarFallecido are strings, so how any flag is encoded is left
        /// to the code that reads them.
        /// </summary>
        public string CodEstadoFallecido { get; set; }
        public string ProcesarFallecido { get; set; }

        /// <summary>
        /// Both lists start empty, so a filter can be returned with no rows and no entity totals
        /// without null checks.
        /// </summary>
        public List<AplicarCronogramaIntCesantiasItem> FiltroLista { get; set; } = new List<AplicarCronogramaIntCesantiasItem>();

        public List<AplicarCronogramaIntCesantiasEntidad> EntidadLista { get; set; } = new List<AplicarCronogramaIntCesantiasEntidad>();

        public string TipoBusqueda { get; set; }
    }

    public class AplicarCronogramaIntCesantiasItem
    {
        public decimal CodAsignado { get; set; }
        public string Entidad { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Nombres { get; set; }
        public DateTime Fecha { get; set; }
        public string Estado { get; set; }
        public decimal Saldo { get; set; }
        public string Cronograma { get; set; }
        public decimal CodEstadoAsignado { get; set; }
        public decimal CodEntidad { get; set; }
        public decimal? ValorInteres { get; set; }
        public string Respuesta { get; set; }
        public DateTime? FechaPago { get; set; }
        public DateTime? FechaDefuncion { get; set; }
        public decimal? SaldoFinal { get; set; }
        public decimal? CodPrestacionEconomica { get; set; }
        public string Fallecido { get; set; }
        public string RespuestaAsignacion { get; set; }
    }

    public class AplicarCronogramaIntCesantiasEntidad
    {
        public decimal CodEntidad { get; set; }

        public string Entidad { get; set; }

        /// <summary>
        /// All totals are non-nullable decimals and read as 0 when unset.
        /// </summary>
        public decimal Registros { get; set; }

        public decimal Documentos { get; set; }

        public decimal Saldo { get; set; }

        public decimal Intereses { get; set; }

        public decimal Fallecidos { get; set; }

    }

    public class IntCesantiasSeleccionado
    {
        public decimal CodEntidad { get; set; }
        public decimal CodAsignado { get; set; }
    }

    public class GestionaCronogramaIntCesRequest
    {
        public string CodCronogramaTexto { get; set; }
        /// <summary>
        /// Not initialized, so a request built without it has a null list.
        /// </summary>
        public List<IntCesantiasSeleccionado> Lista { get; set; }
    }

    public class GestionaCronogramaIntCesResponse
    {
        /// <summary>
        /// Defaults to false, so a response that never sets it reads as no error.
        /// </summary>
        public bool EsError { get; set; }
        public string Mensaje { get; set; }
    }
}
