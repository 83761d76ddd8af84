/*
 * Plain data holder with no behaviour: a decimal CodPrestacion, three document strings and an
 * EsRepresentante flag that starts false.
 */
namespace FendaNo.Modelo.PE
{
    public class ActualizarConsultaPrestacion
    {
        public decimal CodPrestacion { get; set; }
        public string CodEstadoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string NumeroDocumentoBeneficiario { get; set; }
        public bool EsRepresentante { get; set; } = false;
    }
}
