/*
 * Maps one row of the CUENTABANCARIA table and adds a computed TipoPersonaNombre that turns the
 * one-letter TIPOPERSONA code into a display label.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Pensionado
{
    /// <summary>
    /// Modelo para la tabla CUENTABANCARIA
    /// </summary>
    public class CuentaBancaria_MPP
    {
        public decimal CODCUENTABANCARIA { get; set; }

        public decimal NUMVINCULACION { get; set; }
        public decimal? CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public string TIPOPERSONA { get; set; }
        public string NUMCUENTA { get; set; }
        public decimal CODBANCO { get; set; }
        public decimal? CODBANCOSUCURSAL { get; set; }
        public string CODCUENTATIPO { get; set; }
        public decimal? CODCIUDAD { get; set; }
        /// <summary>
        /// FECHAINI is required and FECHAFIN is nullable, so an account with no end date keeps
        /// FECHAFIN null.
        /// </summary>
        public DateTime FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public string OBSERVACIONES { get; set; }
        public decimal CODESTADOCUENTABANCARIA { get; set; }
        public string USUARIOCREACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public DateTime FECHACREACION { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }

        /// <summary>
        /// NotMapped keeps this derived property out of the table mapping, so no column is read or
        /// written for it.
        /// </summary>
        [NotMapped]
        public string TipoPersonaNombre
        {
            get
            {
                // The match is exact and case-sensitive: "P" gives "Pensionado", while "p", null
                // or any other code goes to default and returns an empty string, never null.
                switch (TIPOPERSONA)
                {
                    case "P":
                        return "Pensionado";
                    case "B":
                        return "Beneficiario";
                    case "R":
                        return "Representante";
                    default:
                        return "";
                }
            }
        }
    }
}
