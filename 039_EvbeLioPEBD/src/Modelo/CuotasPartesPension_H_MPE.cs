/*
 * Holds one history entry of a pension cuota parte sent to a fondo. Its shape matches
 * CuotasPartesOT_H_MPE except for the key: status and send-method codes, delivery and radicado
 * data, and the support file's stored name, original name and path.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Modelo que arman las consultas de PEPrestacionContexto, PrestacionPensionBD, PrestacionPensionBD.CuotasPartes.
    /// </summary>
    public class CuotasPartesPension_H_MPE
    {
        public decimal CODCUOTASPARTESPENSION { get; set; }
        public decimal CODFONDO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal ESTADO { get; set; }
        public decimal METODOENVIO { get; set; }
        /// <summary>
        /// An unset FECHAENTREGA reads as DateTime.MinValue because it is not nullable, whereas
        /// FECHARADICADO can stay null.
        /// </summary>
        public DateTime FECHAENTREGA { get; set; }
        public string RADICADO { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public string OBSERVACION { get; set; }
        public string SOPORTENOMBRE { get; set; }
        public string SOPORTENOMBREORIGINAL { get; set; }
        public string SOPORTERUTA { get; set; }
    }
}
