/*
 * A configuration record whose code is a decimal, unlike the string code in Configuracion2_MH.
 */
namespace EvbeLio.HG.Modelo
{
    public class Configuracion_MH
    {
        public decimal CODCONFIGURACION { get; set; }
        public string CONFIGURACION { get; set; }

    }
}
