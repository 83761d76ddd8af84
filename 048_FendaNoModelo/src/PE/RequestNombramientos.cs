namespace FendaNo.Modelo.PE
{
    using FendaNo.Modelo.PE.PEParticular;

    /// <summary>
    /// Datos de consulta de un nombramiento (empleado, vinculación, ausencia o documento) en la base de la entidad
    /// o en el servicio remoto que la entidad usa.
    /// </summary>
    public class RequestNombramientos
    {
        public decimal? CodEmpleado { get; set; }
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public decimal? NumVinculacion { get; set; }
        public decimal? CodVinculacionDet { get; set; }
        public decimal? Secuencia { get; set; }
        public decimal? CodTipoDoc { get; set; }
        public OrigenVincDocumento_MPP OrigenDocumento { get; set; }
    }
}
