namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Observación que se agrega al embargo de una prestación económica.
    /// </summary>
    public class ObservacionEmbargoVM
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODENTIDAD { get; set; }
        public string OBSERVACION { get; set; }
    }
}
