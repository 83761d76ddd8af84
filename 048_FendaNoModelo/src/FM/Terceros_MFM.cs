/*
 * Record with identity, address, contact, bank and audit fields. CODTERCERO and CODCIUDAD are the
 * only non-nullable members, and both default to 0.
 */
using System;

namespace FendaNo.Modelo.FM
{
    public class Terceros_MFM
    {
        public decimal CODTERCERO { get; set; }
        public string? TERCERO { get; set; }
        /// <summary>
        /// NIT, DV and CELULAR are decimal?, so any leading zeros in these numbers are not kept as
        /// digits.
        /// </summary>
        public decimal? NIT { get; set; }
        public decimal? DV { get; set; }
        public string? TIPO { get; set; }
        /// <summary>
        /// PUBLICA, ESFONDO, ESJUZGADO and ESOTRO are independent string flags; nothing in the
        /// class stops more than one from being set.
        /// </summary>
        public string? PUBLICA { get; set; }
        public decimal CODCIUDAD { get; set; }
        public string? DIRECCION { get; set; }
        public string? TELEFONO { get; set; }
        public string? FAX { get; set; }
        public string? CODALTERNO { get; set; }
        public string? TERCEROSIGLA { get; set; }
        public string? ESFONDO { get; set; }
        public string? ESJUZGADO { get; set; }
        public string? ESOTRO { get; set; }
        public decimal? CODBANCO { get; set; }
        public string? NUMCUENTA { get; set; }
        public string? CUENTATIPO { get; set; }
        public decimal? TIPODOCUMENTO { get; set; }
        public decimal? TIPOPERSONA { get; set; }
        public string? PRIMERNOMBRE { get; set; }
        public string? SEGUNDONOMBRE { get; set; }
        public string? PRIMERAPELLIDO { get; set; }
        public string? SEGUNDOAPELLIDO { get; set; }
        public decimal? CODPAIS { get; set; }
        public decimal? CODCIUDADTELEFONO { get; set; }
        public decimal? CELULAR { get; set; }
        public string? EMAIL { get; set; }
        public string? CODACTIVIDAD { get; set; }
        /// <summary>
        /// USUARIO, FECHACREACION and FECHAMODIFICACION are plain settable fields; this class never
        /// fills them itself.
        /// </summary>
        public string? USUARIO { get; set; }
        public DateTime? FECHACREACION { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public string? CODDIRECCION { get; set; }
    }
}
