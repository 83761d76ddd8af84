/*
 * Links a uniform delivery code to one employee engagement and its detail, with a status string.
 */
namespace EvbeLio.PP.Modelo
{
    public class DotacionEntregaEmpleado_MPP
    {
        public string CODDOTACIONENTREGA { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal VINCULACIONDET { get; set; }
        public string ESTADO { get; set; }
    }
}
