/*
 * Holds a user name with two decimal counts, CantidadDia and CantidadEstado.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioUsuarioAsignado_TO
    {
        public string Usuario { get; set; }
        public decimal CantidadDia { get; set; }
        public decimal CantidadEstado { get; set; }
    }
}
