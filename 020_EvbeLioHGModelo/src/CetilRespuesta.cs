/*
 * Groups two lists that travel together, HistorialLaboral rows and HistorialSalarial rows, and
 * each row is tagged with a decimal CodEmpleado. These classes only carry data. Neither list is
 * created by default, so both start as null.
 */
using System;
using System.Collections.Generic;

namespace EvbeLio.HG.Modelo
{
    public class CetilRespuesta
    {
        public List<CetilRespuestaLaboral> HistorialLaboral { get; set; }
        public List<CetilRespuestaSalarial> HistorialSalarial { get; set; }
    }

    public class CetilRespuestaLaboral
    {
        public decimal CodEmpleado { get; set; }
        public string TipoNovedadCertificacion { get; set; }
        public DateTime FechaInicial { get; set; }
        /// <summary>
        /// This is nullable, unlike FechaInicial, so a row can have no end date.
        /// </summary>
        public DateTime? FechaFinal { get; set; }
        public string Cargo { get; set; }
        public string NumNitEntidadAportes { get; set; }
        public string NomEntidadAportes { get; set; }
        public string NumNitEntidadResponsable { get; set; }
        public string NomEntidadResponsable { get; set; }
        /// <summary>
        /// This is nullable, so a missing value stays distinct from zero days.
        /// </summary>
        public decimal? DiasInterrupcion { get; set; }
    }

    public class CetilRespuestaSalarial
    {
        public decimal CodEmpleado { get; set; }
        /// <summary>
        /// The year and month are separate strings, so any date arithmetic has to parse them first.
        /// </summary>
        public string PeriodoAnio { get; set; }
        public string PeriodoMes { get; set; }
        public string ClaseFactorSalarial { get; set; }
        public string CodFactorSalarial { get; set; }
        public string NomFactorSalarial { get; set; }
        public string CodTipoMonedaPais { get; set; }
        public decimal ValorMonetario { get; set; }
    }
}
