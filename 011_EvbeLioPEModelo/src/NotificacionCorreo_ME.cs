namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Códigos de plantilla de correo (CORREOPLANTILLA_TH) que ProcesoPrestacionPrc.EnviarCorreo recibe, como "PEVALDOC".
    /// </summary>
    public class NotificacionCorreo_ME
    {
        public static class TipoCorreo
        {
            /// <summary>Acto administrativo disponible.</summary>
            public const string PEACTDIS = "PEACTDIS";
        }
    }
}
