/*
 * Flat record of one embargo: afiliado, juzgado and type codes, demandante details, bank account,
 * amounts, dates and audit users, followed by a block of desembargo and suspension columns.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.FM
{
    public class Embargo_MFM
    {
        public decimal CODEMBARGO { get; set; }
        public decimal CODAFILIADO { get; set; }
        /// <summary>
        /// NUMEROOFICIO is a nullable decimal, not a string, so it cannot keep leading zeros.
        /// </summary>
        public decimal? NUMEROOFICIO { get; set; }
        public string PROCESO { get; set; }
        public decimal? CODJUZGADO { get; set; }
        public decimal? CODEMBARGOTIPO { get; set; }

        /// <summary>
        /// DEMANDANTETIPO is a decimal code; the four demandante strings after it are annotated
        /// nullable.
        /// </summary>
        public decimal? DEMANDANTETIPO { get; set; }
        public string? NUMDOCDEMANDANTE { get; set; }
        public string? APELLIDOSDEMANDANTE { get; set; }
        public string? NOMBRESDEMANDANTE { get; set; }
        /// <summary>
        /// ESCUENTADEMANDANTE is a string flag, not a bool.
        /// </summary>
        public string? ESCUENTADEMANDANTE { get; set; }

        public decimal? CODBANCO { get; set; }
        public string TIPOCUENTA { get; set; }
        public string NUMEROCUENTA { get; set; }

        /// <summary>
        /// Both amounts are nullable, so arithmetic on them, for example VALORTOTAL minus
        /// VALORACUMULADO, yields null when either one is unset.
        /// </summary>
        public decimal? VALORTOTAL { get; set; }
        public decimal? VALORACUMULADO { get; set; }

        public string OBSERVACIONES { get; set; }

        public DateTime? FECHAEMBARGO { get; set; }
        public DateTime? FECHAOFICIO { get; set; }

        public string USUARIOCREACION { get; set; }
        /// <summary>
        /// FECHACREACION and FECHAMODIFICACION are non-nullable and default to DateTime.MinValue
        /// when unset, unlike FECHAEMBARGO and FECHAOFICIO.
        /// </summary>
        public DateTime FECHACREACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public string USUARIOCONFIRMAR { get; set; }
        public DateTime FECHAMODIFICACION { get; set; }
        public string? CODCONEXION { get; set; }

        //COL DE SUSPENSION
        public string NUMERODESEMBARGO {  get; set; }
        public DateTime? FECHADESEMBARGO { get; set; }
        public DateTime? FECHAOFICIODESEMBARGO { get; set; }
        public string SUSPENSIONEMBARGO { get; set; }
        public DateTime? FECHARECIBIDODESEMBARGO { get; set; }
        public string OBSERVACIONESADICIONALES { get; set; }
        /// <summary>
        /// VALORRETENIDO is a string, unlike the decimal VALORTOTAL and VALORACUMULADO, so it must
        /// be parsed before any arithmetic.
        /// </summary>
        public string VALORRETENIDO { get; set; }
        public decimal? CODEMBARGOSUBTIPO { get; set; }
        public string NUMERORADICADO { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public decimal? CODCIUDAD { get; set; }
        public decimal? CODTERCERO { get; set; }
        /// <summary>
        /// ESTADO is a plain string; no enum or type here limits its values.
        /// </summary>
        public string ESTADO { get; set; }
        public string NUMERORECIBIDODESEMBARGO { get; set; }
    }
}
