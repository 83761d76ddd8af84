namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Filtro de la búsqueda de nombramientos: el empleado y la entidad donde se buscan sus vinculaciones.
    /// </summary>
    public class NombramientosFiltroViewModel
    {
        public decimal? CodEmpleado { get; set; }
        public decimal? CodEntidad { get; set; }
        public string Entidad { get; set; }
    }
}
