/*
 * Wraps a ConfiguracionFTP_MH together with its own ArchivoSalida string.
 */
namespace EvbeLio.HG.Modelo
{
	public class ConfiguracionFTP_M
	{
        public ConfiguracionFTP_MH ConfiguracionFTP { get; set; }
        public string ArchivoSalida { get; set; }
    }
}
