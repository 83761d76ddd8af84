using System;

namespace EvbeLio.CL.Modelo
{
    /// <summary>
    /// FechaIni/FechaFin and FechaIniLiq/FechaFinLiq are separate ranges that are set
    /// independently. Nothing here keeps them aligned.
    /// </summary>
    public class VacacionesAnticipadas
    {
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        public DateTime FechaLiquidacion { get; set; }
        public DateTime FechaIniLiq { get; set; }
        public DateTime FechaFinLiq { get; set; }
        /// <summary>
        /// Propiedad de salida para indicar la fecha de liquidación en formato de nómina.
        /// </summary>
        public string FechaLiquidacionNomina => FechaLiquidacion.ToString("yyyyMMdd");
    }
}
