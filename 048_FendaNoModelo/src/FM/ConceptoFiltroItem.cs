/*
 * Holds one Concepto_MCL value as an item of a filter.
 */
using FendaNo.Modelo.Pensionado;

namespace FendaNo.Modelo.FM
{
    public class ConceptoFiltroItem
    {
        public Concepto_MCL Concepto_MCL { get; set; }
    }
}
