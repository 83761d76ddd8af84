
/*
 * Asks for the process view of one prestación, identified by CodPrestacionEconomica.
 */
namespace FendaNo.Modelo.PE
{
    public class ConsultaPrestacionProcesoRequest
    {
        public decimal CodPrestacionEconomica { get; set; }
    }
}
