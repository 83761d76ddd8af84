namespace EVROLIN.HG.Comun
{
    /// <summary>
    /// Validaciones de Validar llamadas como extension de la cadena (CL IncrementoUC, HG ValidarArchivoPrc: txtFecha.Text.EsFecha()).
    /// </summary>
    public static class ValidarExtensiones
    {
        public static bool EsFecha(this string Valor)
        {
            return Validar.EsFecha(Valor);
        }
    }
}
