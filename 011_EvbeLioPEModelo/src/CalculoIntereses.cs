using System.Collections.Generic;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Tasas y configuración de intereses con las que se liquidan los intereses de un fallo
    /// (LiquidacionPrestacionProcesoPrc), y los intereses ya liquidados.
    /// </summary>
    public class CalculoIntereses
    {
        public List<TasaBancaria_MPE> TasaBancariaLista { get; set; }
        public List<TasaDTF_MPE> TasaDTFLista { get; set; }
        public List<Intereses_MCL> PrestacionInteresLista { get; set; }
        public List<InteresesLiquidacion_MCL> PrestacionInteresLiqLista { get; set; }
    }
}
