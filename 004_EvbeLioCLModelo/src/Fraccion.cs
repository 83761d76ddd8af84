/*
 * Describes a span from FechaIni to FechaFin with an Aplicada flag; nothing here checks that
 * FechaIni comes first.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class Fraccion
    {
        public DateTime FechaIni { get; set; }
        public DateTime FechaFin { get; set; }
        public bool Aplicada { get; set; }

        /// <summary>
        /// Leaves both dates at DateTime.MinValue and Aplicada false until they are set.
        /// </summary>
        public Fraccion()
        {

        }

        public Fraccion(DateTime fechaIni, DateTime fechaFin, bool aplicada)
        {
            FechaIni = fechaIni;
            FechaFin = fechaFin;
            Aplicada = aplicada;
        }

    }
}
