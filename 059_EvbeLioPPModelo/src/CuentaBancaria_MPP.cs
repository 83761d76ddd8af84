/*
 * Stored shape of a bank account row, using upper-case column-style property names. It adds one
 * computed label for the person type, which is kept out of the mapping.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class CuentaBancaria_MPP
    {
        public decimal CODCUENTABANCARIA { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public decimal? CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public string TIPOPERSONA { get; set; }

        /// <summary>
        /// NotMapped keeps this property from being read or written as a column. The match is exact
        /// and case-sensitive: "P", "B" and "R" get labels, while null, lower-case or any other
        /// code gives an empty string.
        /// </summary>
        [NotMapped]
        public string TipoPersonaNombre
        {
            get
            {
                return TIPOPERSONA switch
                {
                    "P" => "Pensionado",
                    "B" => "Beneficiario",
                    "R" => "Representante",
                    _ => "",
                };
            }
        }
        public string NUMCUENTA { get; set; }
        public decimal CODBANCO { get; set; }
        public decimal? CODBANCOSUCURSAL { get; set; }
        /// <summary>
        /// CODCUENTATIPO is a string here but CodCuentaTipo in CuentaBancaria_M is decimal?, so
        /// copying between the two needs a conversion.
        /// </summary>
        public string CODCUENTATIPO { get; set; }
        public decimal? CODCIUDAD { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public string OBSERVACIONES { get; set; }
        public decimal CODESTADOCUENTABANCARIA { get; set; }
        public string USUARIOCREACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public DateTime FECHACREACION { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
    }
}
