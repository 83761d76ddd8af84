/*
 * Keeps, for each CODPRESTACIONECONOMICA, the user and approval text for the labor and salary
 * certificates.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
{
    public class PrestacionAsignacion_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public string USUARIOCERLABORAL { get; set; }
        public string APROBADOCERLABORAL { get; set; }
        public string USUARIOCERSALARIAL { get; set; }
        public string APROBADOCERSALARIAL { get; set; }
        /// <summary>
        /// Entity Framework ignores both bool flags below, and nothing in this class derives them
        /// from the stored APROBADO strings.
        /// </summary>
        [NotMapped]
        public bool ESAPROBADOCERLABORAL { get; set; }
        [NotMapped]
        public bool ESAPROBADOCERSALARIAL { get; set; }
    }
}
