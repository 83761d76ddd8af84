/*
 * A subtype code and name that also carries CODEMBARGOTIPO, the same code field as
 * EmbargoTipo_MFM.
 */
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class EmbargoSubTipo_MFM
    {
        public decimal CODEMBARGOSUBTIPO { get; set; }
        public string EMBARGOSUBTIPO { get; set; }
        public decimal CODEMBARGOTIPO { get; set; }
    }
}
