/*
 * Carries three values about an ocurrencia: dependency and position codes as text, and a nullable
 * dictation level code.
 */
using EvbeLio.GE.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// datos de la ocurrencia
    /// </summary>
    public class DatosOcurrenciaE
    {
        public string CODDEPENDENCIA { get; set; }
        public string CODCARGOEMPRESA { get; set; }
        public decimal? CODNIVELDICTA { get; set; }
    }
}
