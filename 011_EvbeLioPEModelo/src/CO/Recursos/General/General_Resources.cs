namespace EvbeLio.CO.Recursos.General
{
    /// <summary>
    /// Textos generales de las etiquetas ([Display(ResourceType = ...)]) de los modelos de prestaciones.
    /// Solo tiene las etiquetas que los modelos piden.
    /// </summary>
    public class General_Resources
    {
        public static string TipoDocumento
        {
            get { return "Tipo de Documento"; }
        }

        public static string NumeroDocumento
        {
            get { return "Número de Documento"; }
        }

        public static string FechaSolicitud
        {
            get { return "Fecha de Solicitud"; }
        }
    }
}
