using System;

namespace FendaNo.Proceso
{
    /// <summary>
    /// Los procesos llaman DiferenciaDias sobre la fecha inicial (fechaIni.DiferenciaDias(fechaFin));
    /// el cálculo es el de FendaNo.Comun.Util.DiferenciaDias.
    /// </summary>
    public static class FechaExtension
    {
        public static int DiferenciaDias(this DateTime fechaIni, DateTime fechaFin)
        {
            return Comun.Util.DiferenciaDias(fechaIni, fechaFin);
        }
    }
}
