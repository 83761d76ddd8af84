/*
 * Row with a single column, CODEMPLEADO.
 */
namespace EvbeLio.PP.Modelo
{
    public class UltimaVinDetEmpleado_MVPP
    {
        public decimal CODEMPLEADO { get; set; }
    }
}
