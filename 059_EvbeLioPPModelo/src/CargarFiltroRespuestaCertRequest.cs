namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Petición del filtro de la respuesta de certificación a la entidad principal (017 ValidacionInformacionCertificacionPrc
    /// la arma; 008 CertificacionController.CargarFiltroRespuesta y 023 CertificacionService la reciben): la entidad que pide
    /// y el filtro que pasa a HistoriaLabConsolidadaPrc.CargarValidarFiltroItem.
    /// </summary>
    public class CargarFiltroRespuestaCertRequest
    {
        public decimal CodEntidad { get; set; }
        public EvbeLio.FM.Modelo.FiltroViewModel Filtro { get; set; }
    }
}
