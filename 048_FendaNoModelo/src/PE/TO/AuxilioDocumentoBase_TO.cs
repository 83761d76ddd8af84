/*
 * Acts as a base for document rows keyed by prestación and document type. Both key properties are
 * hidden from property grids through Browsable(false).
 */
namespace FendaNo.Modelo.PE.TO
{
    public class AuxilioDocumentoBase_TO
    {
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DataAnnotations.Key]
        public decimal CodPrestacion { get; set; }

        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DataAnnotations.Key]
        public decimal CodTipoDocumento { get; set; }
    }
}
