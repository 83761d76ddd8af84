namespace FendaNo.Modelo.PE.TO
{
    /// <summary>
    /// Request that the TO ValidacionInformacionPrc posts to the external benefits service (UriCargarAnticiposPagosCesantias),
    /// as EvbeLio.PE.Negocio's CargarAnticiposPagosCesantiasRequest receives it.
    /// </summary>
    public class CargarAnticiposPagosCesantiasRequest_TO
    {
        public decimal CodEmpleado { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
    }
}
