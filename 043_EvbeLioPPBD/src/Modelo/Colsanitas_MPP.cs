/*
 * Holds one COLSANITAS_TCL row as plain auto-properties with no behaviour, so nothing here
 * validates or computes a value. The nullable types let most load columns stay empty in memory.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Fila de COLSANITAS_TCL (PPContexto): la llave y los campos que ColsanitasBD lee.
    /// </summary>
    public class Colsanitas_MPP
    {
        public decimal NUMDOCUMENTO { get; set; }
        public decimal NUMDOCUMENTOTITULAR { get; set; }
        /// <summary>
        /// Both period dates are non-nullable, so an instance built in code without them carries
        /// DateTime.MinValue.
        /// </summary>
        public DateTime PERIODOINICIAL { get; set; }
        public DateTime PERIODOFINAL { get; set; }
        // Columns of COLSANITAS_TCL that ImportarColsanitasPrepagadaPrc writes by name.
        public decimal? NUMEROFAMILIA { get; set; }
        public decimal? NUMEROUSUARIO { get; set; }
        public string APELLIDOS { get; set; }
        public string NOMBRE { get; set; }
        public string TIPODOCUMENTO { get; set; }
        public string PARENTESCO { get; set; }
        public decimal? EDAD { get; set; }
        public DateTime? FECHAINGRESO { get; set; }
        public decimal? CUOTA { get; set; }
        public decimal? DESCUENTO { get; set; }
        public decimal? IVA { get; set; }
        /// <summary>
        /// TOTALUSUARIO is the only non-nullable amount among the load columns, so an unset
        /// instance holds 0 rather than null.
        /// </summary>
        public decimal TOTALUSUARIO { get; set; }
        public decimal? PORCBENEMPLEADO { get; set; }
        public decimal? COSTOBENEMPLEADO { get; set; }
        public decimal? PORCBENPATRONO { get; set; }
        public decimal? COSTOBENPATRONO { get; set; }
        public decimal? IVAPATRONO { get; set; }
        public decimal? COSTOBENTOTAL { get; set; }
    }
}
