/*
 * Pairs an hours-scheduling state code with its text.
 */
namespace EvbeLio.PP.Modelo
{
    public class EstadoProgramacionHoras_MPP
    {
         public decimal CODESTADOPROGRAMACIONHORAS { get; set; }
         public string ESTADOPROGRAMACIONHORAS { get; set; }
    }
}
