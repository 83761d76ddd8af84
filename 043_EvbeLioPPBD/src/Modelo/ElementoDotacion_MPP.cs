/*
 * Pairs a decimal element code with its text name; no behaviour.
 */
namespace EvbeLio.PP.Modelo
{
    public class ElementoDotacion_MPP
    {
        public decimal CODELEMENTODOTACION { get; set; }
        public string ELEMENTODOTACION { get; set; }
    }
}
