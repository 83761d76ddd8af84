/*
 * Archive row keyed by CODPRESTACION and CODARCHIVO, with an optional CODPETICION that can point
 * at a request.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
    public class PreOTSancionMoraArchivo_MPE_TO
    {
        public decimal CODPRESTACION { get; set; }
        public decimal CODARCHIVO { get; set; }
        public decimal CODTIPOARCHIVO { get; set; }
        public decimal? CODPETICION { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string NOMBRE { get; set; }
        public string RUTA { get; set; }
        public string USUARIO { get; set; }
        public DateTime FECHA { get; set; }

        /// <summary>
        /// NotMapped keeps this object out of the mapped columns, so it stays null until a caller
        /// fills it, for example from CODPETICION.
        /// </summary>
        [NotMapped]
        public PeticionArchivo_M_TO PeticionArchivo { get; set; }
    }
}
