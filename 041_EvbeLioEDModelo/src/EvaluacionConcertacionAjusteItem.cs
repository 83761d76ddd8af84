/*
 * Three carriers for changing or rejecting a concertación: EvaluacionConcertacionAjusteItem is the
 * stored row with a motivo code and text plus audit stamps, while EvaluacionConcertacionRechazoVM
 * and RechazarConcertacionRequest carry the same four input values.
 */
using System;

namespace EvbeLio.ED.Modelo
{
    public class EvaluacionConcertacionAjusteItem
    {
        public decimal CodAjuste { get; set; }
        public decimal CodConcertacion { get; set; }
        public decimal CodMotivo { get; set; }
        public string Motivo { get; set; }
        public string Observacion { get; set; }
        /// <summary>
        /// DetalleCambios is a plain string; its inner structure is not defined in this model.
        /// </summary>
        public string DetalleCambios { get; set; }
        public string Estado { get; set; }
        public DateTime? FechaCrea { get; set; }
        public string UsuarioCrea { get; set; }
        public DateTime? FechaModif { get; set; }
        public string UsuarioModif { get; set; }
    }

    public class EvaluacionConcertacionRechazoVM
    {
        public decimal CodConcertacion { get; set; }
        public decimal CodMotivo { get; set; }
        public string Observacion { get; set; }
        public string DetalleCambios { get; set; }
    }

        /// <summary>
        /// Same four values as EvaluacionConcertacionRechazoVM spelled in lower camel case; the two
        /// types share no base, so neither converts to the other implicitly.
        /// </summary>
        public class RechazarConcertacionRequest
        {
            public decimal codConcertacion { get; set; }
            public decimal codMotivo { get; set; }
            public string observacion { get; set; }
            public string detalleCambios { get; set; }
        }

}
