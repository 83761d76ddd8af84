using System.Collections.Generic;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Intereses a liquidar (LiquidacionPrestacionProcesoPrc.Calcular, FM LiquidarFalloPrc): solo los factores de
    /// ListaCodFactorInteres se evalúan; los demás toman valor y tercero de ListaFactoresLiquidados.
    /// </summary>
    public class CalcularIntereses_M
    {
        public List<string> ListaCodFactorInteres { get; set; }
        public List<PrestacionLiquidacionDet_MPE> ListaFactoresLiquidados { get; set; }
    }
}
