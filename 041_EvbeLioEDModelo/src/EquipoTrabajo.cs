/*
 * Pairs one employee code with a parent employee code.
 */
namespace EvbeLio.ED.Modelo
{
    public class EquipoTrabajo
    {
        public decimal CodEmpleado { get; set; }
        public decimal CodEmpleadoPadre { get; set; }
    }
}
