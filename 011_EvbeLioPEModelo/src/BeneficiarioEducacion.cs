/*
 * Describes one beneficiary of an education cesantías request: identity, kinship, the third party
 * receiving payment, amount, banking data and payment outcome. It is a plain carrier with
 * upper-case property names and no logic.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class BeneficiarioEducacion
    {
        public decimal CODBENEFICIARIOSOLICITUD { get; set; }
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string NOMBRECOMPLETO { get; set; }
        public decimal CODPARENTESCO { get; set; }
        /// <summary>
        /// A decimal rather than a string, so leading zeros or letters in the identifier cannot be
        /// kept.
        /// </summary>
        public decimal NITTERCERO { get; set; }
        public string NOMBRETERCERO { get; set; }
        public DateTime FECHAINGRESO { get; set; }
        public decimal VALOR { get; set; }
        public string NUMCUENTA { get; set; }
        public decimal? CODBANCO { get; set; }
        public string CODCUENTATIPO { get; set; }
        /// <summary>
        /// Nullable; a missing share is told apart from a zero share.
        /// </summary>
        public decimal? PORCENTAJE { get; set; }
        public DateTime? FECHANACIMIENTO { get; set; }
        public decimal? EDAD { get; set; }
        /// <summary>
        /// Held as text, not a bool, so its values come from the source as they are.
        /// </summary>
        public string ESDEPENDIENTEECONOMICO { get; set; }
        public decimal? CODCIUDADBANCO { get; set; }
        public string TIPOPAGO { get; set; }
        public string RESPUESTAPAGO { get; set; }
        public DateTime? FECHAPAGO { get; set; }
        /// <summary>
        /// Separate from VALOR, so the amount asked for and the amount reported can differ.
        /// </summary>
        public decimal? VALORREPORTADO { get; set; }
        public string EMAIL { get; set; }
        public decimal? CODESTADOPAGO { get; set; }
        public string SUSPENDIDO { get; set; }
    }
}
