namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Respuesta de GALBEDEX a una prestación OT: el resultado elegido y sus observaciones.
    /// </summary>
    public class RespuestaOT
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodEntidad { get; set; }
        public decimal CodSubTipoPrestacion { get; set; }
        public decimal CodTipoTramite { get; set; }
        public decimal CodGalbedexResultado { get; set; }
        public string ObservacionesGalbedex { get; set; }
    }
}
