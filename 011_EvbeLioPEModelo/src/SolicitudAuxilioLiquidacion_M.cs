/*
 * Carries the data for settling an auxilio benefit: the benefit, process, employee, type, subtype,
 * procedure, step and state codes with their names, the key dates, identity, salary history,
 * expenses, cause of death, loss of working capacity and the manual factor setup. It is a plain
 * carrier with no logic.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class SolicitudAuxilioLiquidacion_M
    {
        public decimal CodPrestacion { get; set; }

        public decimal CodProcesoPrestacion { get; set; }

        public decimal CodEmpleado { get; set; }

        public decimal CodTipoPrestacion { get; set; }

        public string TipoPrestacion { get; set; }

        public decimal CodSubTipoPrestacion { get; set; }

        public string SubTipoPrestacion { get; set; }

        public decimal CodTipoTramite { get; set; }

        public string TipoTramite { get; set; }

        public decimal CodProcesoPaso { get; set; } 

        public decimal CodEstadoPrestacion { get; set; }

        public DateTime? FechaOcurrenciaEvento { get; set; }

        public DateTime? FechaNacimiento { get; set; }

        public decimal? Edad { get; set; }

        public DateTime? Fechadictamen { get; set; }

        /// <summary>
        /// Not nullable, unlike the other dates, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime FechaEstado { get; set; }

        public string NumRadicado { get; set; }

        public DateTime? FechaRadicado { get; set; }

        public string Nombre1 { get; set; }

        public string Nombre2 { get; set; }

        public string Apellido1 { get; set; }

        public string Apellido2 { get; set; }

        public decimal CodTipoDocumento { get; set; }

        public string NumDocumento { get; set; }

        /// <summary>
        /// Held as a single string rather than structured rows.
        /// </summary>
        public string HistoriaSalarial { get; set; }

        public decimal? ValorGastos { get; set; }

        public decimal? CodCausaFallecimiento { get; set; }

        public decimal? DisminucionCapLab { get; set; }

        /// <summary>
        /// Not initialized, so it stays null until assigned.
        /// </summary>
        public FactorManualConfiguracion_MPE FactorManualConfig { get; set; }

        /// <summary>
        /// Starts false, so changing the manual factor stays off unless something sets it.
        /// </summary>
        public bool PuedeModificarFactorManual { get; set; } = false;

        /// <summary>
        /// A string, not a bool, so callers must compare its text.
        /// </summary>
        public string MostrarLiquidacionGalbedex { get; set; }
    }
}
