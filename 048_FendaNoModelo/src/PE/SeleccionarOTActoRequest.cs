
/*
 * Selects one administrative act by its CodPresOTActo code.
 */
namespace FendaNo.Modelo.PE
{
    public class SeleccionarOTActoRequest
    {
        public decimal CodPresOTActo { get; set; }
    }
}
