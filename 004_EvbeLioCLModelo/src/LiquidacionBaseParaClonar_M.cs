/*
 * Pairs a decimal number with a text code.
 */
namespace EvbeLio.CL.Modelo
{
    public class LiquidacionBaseParaClonar_M
    {
        #region atributos
        public decimal NumVinculacion { get; set; }
        public string CodNomina { get; set; }
        #endregion
    }
}
