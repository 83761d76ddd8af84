/*
 * Row with two user-and-approval string pairs stored as columns and two bool counterparts kept
 * outside the mapping.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE.TO
{
	public class PrestacionAsignacion_MPE_TO
	{
        public decimal CODPRESTACIONECONOMICA { get; set; }

        public string USUARIOCERLABORAL { get; set; }
        public string APROBADOCERLABORAL { get; set; }
        public string USUARIOCERSALARIAL { get; set; }
        public string APROBADOCERSALARIAL { get; set; }

        /// <summary>
        /// NotMapped means these bools are neither loaded nor saved with the row. Nothing here
        /// derives them from the APROBADO... strings, so a caller must set them.
        /// </summary>
        [NotMapped]
        public bool ESAPROBADOCERLABORAL { get; set; }
        [NotMapped]
        public bool ESAPROBADOCERSALARIAL { get; set; }
    }
}
