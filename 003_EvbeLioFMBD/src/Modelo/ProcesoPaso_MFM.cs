namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Paso de un proceso del fondo (tabla PROCESOPASO_TFM).
    /// </summary>
    public class ProcesoPaso_MFM
    {
        public decimal CODPROCESOPASO { get; set; }

        public string PROCESOPASO { get; set; }
    }
}
