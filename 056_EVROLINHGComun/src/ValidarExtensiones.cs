using System;

namespace EVROLIN.HG.Comun
{
    /// <summary>
    /// Validaciones de Validar llamadas como extension de la cadena (CL IncrementoUC, HG ValidarArchivoPrc: txtFecha.Text.EsFecha(), valor.ParseFecha()).
    /// </summary>
    public static class ValidarExtensiones
    {
        public static bool EsFecha(this string Valor)
        {
            return Validar.EsFecha(Valor);
        }

        public static DateTime ParseFecha(this string Valor)
        {
            return Fecha.ParseFecha(Valor);
        }
    }
}
