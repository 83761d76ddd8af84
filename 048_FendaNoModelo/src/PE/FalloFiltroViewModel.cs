/*
 * Pairs the search criteria for cases with the rows that match them. Each criterion is nullable,
 * so it can be left unset. FalloFiltroItem is one result row and is also used by
 * FalloRepartoFiltroViewModel.
 */
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.PE
{
    public class FalloFiltroViewModel
    {
        public decimal? CodPrestacion { get; set; }

        public decimal? CodEmpleado { get; set; }

        public decimal? CodEstadoSolicitud { get; set; }

        public DateTime? FechaIniSolicitud { get; set; }

        public DateTime? FechaFinSolicitud { get; set; }

        /// <summary>
        /// Starts as an empty list exposed as IEnumerable, so it can be enumerated without a null
        /// check; to add rows, a caller must assign a new collection.
        /// </summary>
        public IEnumerable<FalloFiltroItem> FiltroLista { get; set; } = new List<FalloFiltroItem>();
    }

    public class FalloFiltroItem
    {
        public decimal CodPrestacion { get; set; }

        /// <summary>
        /// Nullable here, unlike CodPrestacion and CodEmpleado, so a row can lack a reference code.
        /// </summary>
        public decimal? CodPrestacionRef { get; set; }

        public string Empleado { get; set; }

        public string NumeroLegis { get; set; }

        public string EstadoFallo { get; set; }

        public decimal CodEstadoFallo { get; set; }

        public string AbogadoAsignado { get; set; }

        public string TipoCategoria { get; set; }

        public string TipoSubCategoria { get; set; }

        public string TipoCaso { get; set; }

        public string Observaciones { get; set; }

        public string NumeroRadicado { get; set; }

        public string Usuario { get; set; }

        public string Terminos { get; set; }

        public decimal CodEmpleado { get; set; }

        public DateTime? FechaSolicitud { get; set; }

        public DateTime? FechaRadicado { get; set; }
    }
}
