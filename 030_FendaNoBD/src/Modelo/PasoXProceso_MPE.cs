namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Tabla PASOXPROCESO_TPE (PEParticularContexto): pasos de cada proceso.
    /// </summary>
    public class PasoXProceso_MPE
    {
        public decimal CODPROCESO { get; set; }
        public decimal CODPROCESOPASO { get; set; }
    }
}
