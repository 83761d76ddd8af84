using System;

namespace FendaNo.Modelo.PE.PEParticular
{
    /// <summary>
    /// Una vinculación (nombramiento) de un empleado en la base de una entidad (NombramientosPBD.ListaVinculacionesDocente,
    /// y la API de nombramientos que devuelve la misma lista).
    /// </summary>
    public class NombramientosFiltroItem
    {
        public decimal CodEmpleado { get; set; }
        public string Empleado { get; set; }
        public decimal NumVinculacion { get; set; }
        public DateTime? FechaNombramiento { get; set; }
        public DateTime? FechaPosesion { get; set; }
        public DateTime? FechaRetiro { get; set; }
        public string VinculacionEstado { get; set; }
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
    }
}
