/*
 * Holds a user name paired with two counts.
 */
namespace EvbeLio.PE.Modelo
{
    public class AuxilioUsuarioAsignado
    {
        public string Usuario { get; set; }
        public decimal CantidadDia { get; set; }
        public decimal CantidadEstado { get; set; }
    }
}
