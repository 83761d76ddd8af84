namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Tabla MOTIVOESCALAMIENTO_TH (PEContexto): motivos de escalamiento por subárea.
    /// </summary>
    public class MotivoEscalamiento_MTH
    {
        public decimal CODMOTIVOESC { get; set; }
        public string MOTIVOESCALAMIENTO { get; set; }
        public decimal CODTIPOTRAMITEESC { get; set; }
        public decimal CODSUBAREAESC { get; set; }
    }
}
