namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Tabla OBSERVACIONEMBARGOSXM_TPE (PEContexto): observaciones del embargo de una prestación SXM.
    /// </summary>
    public class ObservacionEmbargoSXM_MPE
    {
        public decimal CODOBSERVACION { get; set; }
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public string OBSERVACION { get; set; }
        public string USUARIO { get; set; }
        public DateTime FECHA { get; set; }
    }
}
