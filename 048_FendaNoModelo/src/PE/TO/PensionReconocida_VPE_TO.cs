/*
 * Holds a CODIGO with its DESCRIPCION and a CODEMPLEADO; only the text can be null.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class PensionReconocida_VPE_TO
    {
        public decimal CODIGO { get; set; }
        public string DESCRIPCION { get; set; }
        public decimal CODEMPLEADO { get; set; }
    }
}
