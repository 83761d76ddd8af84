/*
 * Schooling period rows linked to a pension document and a link. Each row has a one-letter status,
 * which two unmapped properties turn into a label and a confirmed flag. A second small type pairs
 * a period count with a months-to-expiry value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class EscolaridadPeriodos_MPP
    {
        public decimal CODESCOLARIDADPERIODOS { get; set; }

        public decimal CODPENSIONDOCUMENTO { get; set; }

        public decimal NUMVINCULACION { get; set; }

        public DateTime FECHAINI { get; set; }

        public DateTime FECHAFIN { get; set; }

        public DateTime? FECHAVENCIMIENTO { get; set; }

        public decimal? PERIODOS { get; set; }

        public string ESTADO { get; set; }

        /// <summary>
        /// The match is exact and case-sensitive: "P", "C" and "T" get labels, while null or any
        /// other value gives "Desconocido".
        /// </summary>
        [NotMapped]
        public string ESTADODESCRIPCION { 
            get {
                return ESTADO switch
                {
                    "P" => "Pendiente",
                    "C" => "Confirmado",
                    "T" => "Pagado",
                    _ => "Desconocido",
                };
            }
        }

        public string USUARIOCREACION { get; set; }

        public DateTime FECHACREACION { get; set; }

        /// <summary>
        /// True only when ESTADO is exactly "C". The empty setter discards any value assigned to
        /// it, so the flag always follows ESTADO.
        /// </summary>
        [NotMapped]
        public bool EsConfirmado { 
            get { return ESTADO == "C"; }
            set { } 
        }
    }

    public class EscolaridadTiempos_MPP
    {
        public decimal PERIODOS { get; set; }
        public decimal TIEMPOMESVENCE { get; set; }
    }
}
