namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// El fallo que se liquida y el cálculo de sus intereses (LiquidacionPrestacionProcesoBD.SeleccionarFallo,
    /// LiquidacionPrestacionProcesoPrc).
    /// </summary>
    public class Fallo_M
    {
        public Fallo_MPE PrestacionFallo { get; set; }
        public CalculoIntereses CalculoIntereses { get; set; }
    }
}
