/*
 * Has the same two-string shape as Configuracion2_MFM, unlike Configuracion_MH, whose code is a
 * decimal.
 */
namespace EvbeLio.HG.Modelo
{
    public class Configuracion2_MH
    {
        public string CODCONFIGURACION { get; set; }
        public string CONFIGURACION { get; set; }
    }
}
