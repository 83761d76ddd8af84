/*
 * Holds one record of uppercase-named fields. Only CODTERCERO and CODCIUDAD are required numbers;
 * the rest are strings or nullable values, and the class has no behavior.
 */
using System;

namespace EvbeLio.CL.Modelo
{
    public class Terceros_MCL
    {
        public decimal CODTERCERO { get; set; }
        public string TERCERO { get; set; }
        /// <summary>
        /// NIT and DV are nullable decimals, so any leading zeros are lost and a missing value
        /// stays distinct from zero.
        /// </summary>
        public decimal? NIT { get; set; }
        public decimal? DV { get; set; }
        public string TIPO { get; set; }
        /// <summary>
        /// PUBLICA, ESFONDO, ESJUZGADO, ESOTRO and ESCOOPERATIVA are strings, so whoever fills them
        /// decides which values are accepted.
        /// </summary>
        public string PUBLICA { get; set; }
        public decimal CODCIUDAD { get; set; }
        public string DIRECCION { get; set; }
        public string TELEFONO { get; set; }
        public string FAX { get; set; }
        public string CODALTERNO { get; set; }
        public string TERCEROSIGLA { get; set; }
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
        /// <summary>
        /// CELULAR is a nullable decimal, not a string, so separators or a leading plus sign cannot
        /// be stored.
        /// </summary>
        public decimal? CELULAR { get; set; }
        public string EMAIL { get; set; }
        public string CODACTIVIDAD { get; set; }
        public string USUARIO { get; set; }
        /// <summary>
        /// FECHACREACION, FECHAMODIFICACION and FECHAMONITOREO are nullable, so a record may lack
        /// any of them.
        /// </summary>
        public DateTime? FECHACREACION { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public string CODDIRECCION { get; set; }
        public DateTime? FECHAMONITOREO { get; set; }
        public decimal? CODTERCEROMODALIDAD { get; set; }
        public decimal? CODBANCOSUCURSAL { get; set; }
        public decimal? NUMEROFONDOINVERSION { get; set; }
        public string NOMBREFONDOINVERSION { get; set; }
        public decimal? CODTIPOFONDOINVERSION { get; set; }
        public string ESCOOPERATIVA { get; set; }
        /// <summary>
        /// PAGONIT and PAGODV have the same nullable decimal type as NIT and DV.
        /// </summary>
        public decimal? PAGONIT { get; set; }
        public decimal? PAGODV { get; set; }
    }
}
