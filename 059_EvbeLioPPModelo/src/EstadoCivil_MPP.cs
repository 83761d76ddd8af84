/*
 * Pairs a civil status code with its text.
 */
namespace EvbeLio.PP.Modelo
{
    public class EstadoCivil_MPP
    {
         public decimal CODESTADOCIVIL { get; set; }
         public string ESTADOCIVIL { get; set; }
    }
}
