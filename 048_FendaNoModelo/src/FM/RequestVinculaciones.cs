/*
 * Single-employee form of RequestListaVinculaciones: entity code, name and one CodEmpleado.
 */
namespace FendaNo.Modelo.FM
{
    public class RequestVinculaciones
    {
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public decimal CodEmpleado { get; set; }
    }
}
