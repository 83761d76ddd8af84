/*
 * Links an FTP configuration code to a report code and an ARCHIVOSALIDA file name.
 */
namespace EvbeLio.HG.Modelo
{
    public class ConfiguracionFTPReporte_MH
	{
        public decimal CODCONFIGURACIONFTP { get; set; }
        public decimal CODREPORTE { get; set; }
        public string ARCHIVOSALIDA { get; set; }
    }
}
