
/*
 * Carries the prestación code, an observation text and a numeric step state for the
 * administrative-act operation.
 */
namespace FendaNo.Modelo.PE
{
    public class GestionarActoAdministrativoOTRequest
    {
        public decimal CodPrestacion { get; set; }
        public string Obs { get; set; }
        public decimal EstadoPaso { get; set; }
    }
}
