/*
 * Request for a pensioner lookup API: an action type, the prestación, pension and vinculación to
 * filter by, and an observation, module and payroll reversal code.
 */
namespace EvbeLio.PP.Modelo
{
    public class PensionadoConsultaApiRequest_M
    {
        public AccionApiTipo AccionApiTipo { get; set; }

        // filtro pension
        public decimal CodPrestacion { get; set; }
        public decimal CodPension { get; set; }
        public decimal NumVinculacion { get; set; }

        public string Observacion { get; set; }
        public string Modulo { get; set; }
        public decimal CodReversoNomina { get; set; }
    }

}
