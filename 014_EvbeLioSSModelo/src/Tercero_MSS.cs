/*
 * Carries one row of the third-party entity: key, name, tax id and check digit, flags kept as
 * strings, bank account data, the separate name parts, contact fields, and the audit user and
 * dates.
 */
using System;

namespace EvbeLio.SS.Modelo
{
    /// <summary>
    /// Clase que Transporta la información de la entidad Tercero
    /// </summary>
    public class Tercero_MSS
    {
        public decimal CODTERCERO { get; set; }
        public string TERCERO { get; set; }
        /// <summary>
        /// NIT and DV are nullable decimals, so a row may lack a tax id. CODTERCERO and CODCIUDAD
        /// are non-nullable and read 0 when unset.
        /// </summary>
        public decimal? NIT { get; set; }
        public decimal? DV { get; set; }
        public string TIPO { get; set; }
        public string PUBLICA { get; set; }
        public decimal CODCIUDAD { get; set; }
        public string DIRECCION { get; set; }
        public string TELEFONO { get; set; }
        public string FAX { get; set; }
        public string CODALTERNO { get; set; }
        public string TERCEROSIGLA { get; set; }
        /// <summary>
        /// ESFONDO, ESJUZGADO and ESOTRO are strings, not bools, so callers must compare their text
        /// rather than test them as true or false.
        /// </summary>
        public string ESFONDO { get; set; }
        public string ESJUZGADO { get; set; }
        public string ESOTRO { get; set; }
        public decimal? CODBANCO { get; set; }
        public string NUMCUENTA { get; set; }
        public string CUENTATIPO { get; set; }
        public decimal? TIPODOCUMENTO { get; set; }
        public decimal? TIPOPERSONA { get; set; }
        public string PRIMERNOMBRE { get; set; }
        public string SEGUNDONOMBRE { get; set; }
        public string PRIMERAPELLIDO { get; set; }
        public string SEGUNDOAPELLIDO { get; set; }
        public decimal? CODPAIS { get; set; }
        public decimal? CODCIUDADTELEFONO { get; set; }
        public decimal? CELULAR { get; set; }
        public string EMAIL { get; set; }
        public string CODACTIVIDAD { get; set; }
        public string USUARIO { get; set; }
        /// <summary>
        /// Both audit dates are nullable, so a row may carry neither of them.
        /// </summary>
        public DateTime? FECHACREACION { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public string CODDIRECCION { get; set; }
     
    }
}
