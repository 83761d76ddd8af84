using FendaNo.Modelo.Particular.PE;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Particular.PE
{
    public class PrestacionOtroDocumento_MPE
    {
        //Clave primaria
        public decimal CODPRESTACIONOTRODOCUMENTO { get; set; } = 0;
        /// <summary>
        /// Links the document to its economic benefit and reads 0 until set.
        /// </summary>
        public decimal CODPRESTACIONECONOMICA { get; set; } = 0;
        public string NOMBRE { get; set; } = null!;
        public string NOMBREORIGINAL { get; set; } = null!;
        /// <summary>
        /// RUTA is a required string that starts as null through null!, like the other text fields
        /// here.
        /// </summary>
        public string RUTA { get; set; } = null!;
        public string DESCRIPCION { get; set; } = null!;
        public string OBSERVACIONES { get; set; } = null!;
        public decimal CODTIPOOTRODOCUMENTO { get; set; } = 0;
    }
}
