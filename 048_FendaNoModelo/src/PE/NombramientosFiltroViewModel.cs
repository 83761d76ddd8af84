namespace FendaNo.Modelo.PE
{
    using Newtonsoft.Json;

    /// <summary>
    /// Filtro de la búsqueda de nombramientos: el empleado y la entidad donde se buscan sus vinculaciones.
    /// </summary>
    public partial class NombramientosFiltroViewModel
    {
        public decimal? CodEmpleado { get; set; }
        public decimal? CodEntidad { get; set; }
        public string Entidad { get; set; }

        /// <summary>
        /// Copia del filtro, para enviarla al servicio remoto antes de que la búsqueda local cambie la entidad.
        /// </summary>
        public NombramientosFiltroViewModel DeepClone()
        {
            return JsonConvert.DeserializeObject<NombramientosFiltroViewModel>(JsonConvert.SerializeObject(this));
        }
    }
}
