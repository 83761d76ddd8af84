/*
 * One result row of the pensioner activation and suspension search, mostly display text: document,
 * name, pension and pensioner type, action, situation and novelty. Only NUMVINCULACION and
 * CODTIPOPENSIONADO are non-nullable. CODACCION and FECHA may be null, and the ERROR text sits
 * beside the recorded and current state columns.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class PensionadoActivacionSuspensionItem_M
    {
        public decimal NUMVINCULACION { get; set; }
        public string TIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public string EMPLEADO { get; set; }
        public string TIPOPENSION { get; set; }
        public decimal CODTIPOPENSIONADO { get; set; }
        public string TIPOPENSIONADO { get; set; }
        public decimal? CODACCION { get; set; }
        public string ACCION { get; set; }
        public DateTime? FECHA { get; set; }
        public string SITUACION { get; set; }
        public string NOVEDAD { get; set; }
        public string ERROR { get; set; }
        public string VINCULACIONESTADO { get; set; }
        public string SITUACIONACTUAL { get; set; }
        public string NOVEDADACTUAL { get; set; }
    }
}
