/*
 * Plain data holder for an effectiveness date, an entry date and a filing number kept as text.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class ActivacionSuspensionVinculacion_M
    {
        public DateTime FechaEfectividad { get; set; }
        public DateTime FechaIngreso { get; set; }
        public string NumeroRadicacionFer { get; set; }
    }
}
