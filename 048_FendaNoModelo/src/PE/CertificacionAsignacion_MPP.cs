/*
 * Holds the user and approval values for the labor and salary certifications under one
 * certification code.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
{
    public class CertificacionAsignacion_MPP
    {
        
            public decimal CODCERTIFICACION { get; set; }
            public string USUARIOCERLABORAL { get; set; }
            public string APROBADOCERLABORAL { get; set; }
            public string USUARIOCERSALARIAL { get; set; }
            public string APROBADOCERSALARIAL { get; set; }

            /// <summary>
            /// NotMapped keeps Entity Framework from expecting a column for this bool; this class
            /// does not derive it from the string APROBADO value beside it.
            /// </summary>
            [NotMapped]
            public bool ESAPROBADOCERLABORAL { get; set; }

            [NotMapped]
            public bool ESAPROBADOCERSALARIAL { get; set; }
        
    }
}
