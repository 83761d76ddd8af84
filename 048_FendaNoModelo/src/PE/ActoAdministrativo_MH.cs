/*
 * Lookup row pairing a decimal CODACTOADMINISTRATIVO code with its ACTOADMINISTRATIVO text.
 */
namespace FendaNo.Modelo.PE
{
    public class ActoAdministrativo_MH
    {
        public decimal CODACTOADMINISTRATIVO { get; set; }
        public string ACTOADMINISTRATIVO { get; set; }
    }
}
