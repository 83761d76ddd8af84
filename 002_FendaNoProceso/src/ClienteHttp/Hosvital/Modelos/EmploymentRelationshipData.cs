/*
 * Quote type and contribution base income, both passed in as strings.
 */
namespace FendaNo.Proceso.ClienteHttp.Hosvital.Modelos
{
    public class EmploymentRelationshipData
    {
        public string QuoteType { get; set; }
        public string ContributionBaseIncome { get; set; }
    }
}
