/*
 * Holds two strings, CODCONFIGURACION and CONFIGURACION, with no behavior.
 */
namespace EvbeLio.HG.Modelo
{
	public class Configuracion2_MFM
	{
        public string CODCONFIGURACION { get; set; }
        public string CONFIGURACION { get; set; }
    }
}
