/*
 * One audit entry for a consolidated salary history: state code, timestamp, user, action text, a
 * HISTORIASALARIAL text, and an optional approval date and certification code.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class AuditoriaHistorialSalarial_MH
    {
        public decimal CODAUDITORIA { get; set; }

        public decimal CODHISTORIASALCONSOLIDADA { get; set; }

        public decimal CODESTADOHISTORIASAL { get; set; }

        public DateTime FECHAHORA { get; set; }

        public string USUARIO { get; set; }

        public string HISTORIASALARIAL { get; set; }

        public DateTime? FECHAAPROBACION { get; set; }

        public string ACCION { get; set; }

        public decimal? CODCERTIFICACION { get; set; }
    }
}
