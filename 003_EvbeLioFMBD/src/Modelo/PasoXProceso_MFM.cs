namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Paso que pertenece a un proceso (tabla PASOXPROCESO_TFM).
    /// </summary>
    public class PasoXProceso_MFM
    {
        public decimal CODPROCESO { get; set; }

        public decimal CODPROCESOPASO { get; set; }
    }
}
