/*
 * Code-and-name pair for an administrative act, with no behavior.
 */
namespace EvbeLio.PP.Modelo
{
    public class ActoAdministrativo_MTH
    {
        public decimal CODACTOADMINISTRATIVO { get; set; }
        public string ACTOADMINISTRATIVO { get; set; }
    }
}
