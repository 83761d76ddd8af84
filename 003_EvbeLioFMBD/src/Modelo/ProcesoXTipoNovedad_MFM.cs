namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Proceso que sigue cada tipo de novedad (tabla PROCESOXTIPONOVEDAD_TFM).
    /// </summary>
    public class ProcesoXTipoNovedad_MFM
    {
        public decimal CODTIPONOVEDAD { get; set; }

        public decimal CODPROCESO { get; set; }
    }
}
