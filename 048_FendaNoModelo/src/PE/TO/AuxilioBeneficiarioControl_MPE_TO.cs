/*
 * Holds one beneficiary control row: COMBINACION, CONSECUTIVO, the PARENTESCO fields, a REPETIBLE
 * string, an ORDEN, and an EDADLIMITE that is null when no limit is set.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioBeneficiarioControl_MPE_TO
    {
        public string COMBINACION { get; set; }

        public decimal CONSECUTIVO { get; set; }

        public string PARENTESCO { get; set; }

        public string PARENTESCOLISTA { get; set; }

        public string REPETIBLE { get; set; }

        public decimal? EDADLIMITE { get; set; }

        public decimal ORDEN { get; set; }
    }
}
