namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Un correo por enviar: destinatario, formato, asunto y cuerpo (PrestacionPrc.EnviarCorreo, EnviarCorreoConAdjunto).
    /// </summary>
    public class EnvioCorreo_M
    {
        public string Para { get; set; }
        public string Formato { get; set; }
        public string Asunto { get; set; }
        public string Cuerpo { get; set; }
    }
}
