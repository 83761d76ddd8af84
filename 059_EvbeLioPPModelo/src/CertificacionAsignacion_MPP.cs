/*
 * For one certification code, stores the user and approval text for a labor certificate and for a
 * salary certificate.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.Modelo
{
    public class CertificacionAsignacion_MPP
    {
        public decimal CODCERTIFICACION { get; set; }

        public string USUARIOCERLABORAL { get; set; }

        public string APROBADOCERLABORAL { get; set; }

        public string USUARIOCERSALARIAL { get; set; }

        public string APROBADOCERSALARIAL { get; set; }

        /// <summary>
        /// Nothing in this class links these [NotMapped] bool flags to the APROBADO strings, so
        /// they hold only what code assigns and are not saved.
        /// </summary>
        [NotMapped]
        public bool ESAPROBADOCERLABORAL { get; set; }
        [NotMapped]
        public bool ESAPROBADOCERSALARIAL { get; set; }
        
    }
}
