/*
 * A decimal code with its name; EmbargoSubTipo_MFM and Embargo_MFM both carry a CODEMBARGOTIPO
 * field.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class EmbargoTipo_MFM
    {
        public decimal CODEMBARGOTIPO { get; set; }
        public string EMBARGOTIPO { get; set; }
    }
}
