/*
 * Holds an education level, its name and a numeric hierarchy value.
 */
namespace EvbeLio.PP.Modelo
{
    public class NivelEducacion_MPP
    {

         public decimal CODNIVELEDUCACION { get; set; }
         public string NIVELEDUCACION { get; set; }
         public decimal JERARQUIA { get; set; }
    }
}
