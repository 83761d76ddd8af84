/*
 * FTP settings keyed by a decimal code: name, server address, user, password and path, with
 * USARSSL kept as a string rather than a bool.
 */
namespace EvbeLio.HG.Modelo
{
    public class ConfiguracionFTP_MH
    {
        public decimal CODCONFIGURACIONFTP { get; set; }
        public string CONFIGURACIONFTP { get; set; }
        public string FTPSERVIDORIP { get; set; }
        public string FTPUSUARIO { get; set; }
        public string FTPCLAVEUSUARIO { get; set; }
        public string FTPRUTA { get; set; }
        public string USARSSL { get; set; }
    }
}
