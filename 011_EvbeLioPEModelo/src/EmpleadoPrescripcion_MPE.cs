/*
 * Flat record pairing an employee link with an entity and the dates and day counts around it.
 * Non-nullable dates such as FECHA_TOLERANCIA and ULTIMO_CORTE read as DateTime.MinValue when
 * unset, while FECHA_VENCE and ULTIMO_PAGO may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class EmpleadoPrescripcion_MPE
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal CODENTIDAD { get; set; }
        public DateTime FECHACORTE { get; set; }
        public DateTime FECHAPRESCRIPCION { get; set; }
        /// <summary>
        /// Worked out by InteresesCesantiasBD.ObtenerPrescripcionesXEntidad for a retired link, not read from
        /// the view (ignored in BDContextoIntCesantias).
        /// </summary>
        public Nullable<decimal> CODEMPRESA { get; set; }
        public string ENTIDAD { get; set; }
        public DateTime RETIRO_FECHA { get; set; }
        public string RETIRO_CONFIRMADO { get; set; }
        /// <summary>
        /// DIAS_HABILES and DIAS_HABILES_PARAMETRO are plain ints, and nothing here compares them,
        /// so whoever fills or reads them applies any limit.
        /// </summary>
        public int DIAS_HABILES { get; set; }
        public int DIAS_HABILES_PARAMETRO { get; set; }
        public bool REQUIERE_DOCUMENTOS { get; set; }
        public Nullable<DateTime> FECHA_VENCE { get; set; }
        public DateTime FECHA_TOLERANCIA { get; set; }
        public DateTime ULTIMO_CORTE { get; set; }
        public Nullable<DateTime> ULTIMO_PAGO { get; set; }
    }
}
