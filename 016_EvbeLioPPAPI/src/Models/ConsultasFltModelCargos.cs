/*
 * Request model holding EntidadInicial and EntidadFinal as plain strings.
 */
namespace EvbeLio.PP.API.Models
{
    public class ConsultasFltModelCargos
    {
        public string EntidadInicial { get; set; }
        public string EntidadFinal { get; set; }
    }
}
