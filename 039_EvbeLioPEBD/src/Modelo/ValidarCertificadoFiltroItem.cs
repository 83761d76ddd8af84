namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de HistoriaLabConsolidadaBD.
    /// </summary>
    public class ValidarCertificadoFiltroItem
    {
        public decimal CodEntidad { get; set; }
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
    }
}
