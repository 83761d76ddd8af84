/*
 * Defines four flat records: three string flags keyed by CODEMBARGO, a subtype with optional
 * priority and limit, a type, and a full record with many optional fields. CODEMBARGOTIPO on
 * Embargos_MFM carries the only DataAnnotations attributes here, so it is the only property that
 * attribute-based validation checks.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PE.Modelo
{
    public class EmbargosAplica_MFM
    {
        public decimal CODEMBARGO { get; set; }
        /// <summary>
        /// The three flags are strings rather than bools, so their accepted values are set by
        /// whoever fills them.
        /// </summary>
        public string APLICACESANTIAS { get; set; }
        public string APLICAPENSIONES { get; set; }
        public string APLICAINTCESANTIAS { get; set; }
    }

    public class EmbargosSubTipo_MFM
    {
        public decimal CODEMBARGOSUBTIPO { get; set; }
        public string EMBARGOSUBTIPO { get; set; }
        public decimal CODEMBARGOTIPO { get; set; }
        /// <summary>
        /// PRIORIDAD and PORCENTAJELIMITE are nullable, so a subtype can have neither, and no range
        /// is enforced on the limit.
        /// </summary>
        public decimal? PRIORIDAD { get; set; }
        public decimal? PORCENTAJELIMITE { get; set; }
    }

    public class EmbargosTipo_MFM
    {
        public decimal CODEMBARGOTIPO { get; set; }
        public string EMBARGOTIPO { get; set; }
    }

    public class Embargos_MFM
    {
        public decimal CODEMBARGO { get; set; }
        public decimal CODAFILIADO { get; set; }
        public decimal? NUMEROOFICIO { get; set; }
        public string PROCESO { get; set; }
        public decimal? CODJUZGADO { get; set; }
        /// <summary>
        /// Display supplies the name that replaces {0} in the Required message. Because the
        /// property is a nullable decimal, Required fails only when it is null, and a value of zero
        /// still passes.
        /// </summary>
        [Display(Name = "Tipo de embargo")]
        [Required(ErrorMessage = "El campo {0} es requerido")]
        public decimal? CODEMBARGOTIPO { get; set; }
        public decimal? DEMANDANTETIPO { get; set; }
        public string NUMDOCDEMANDANTE { get; set; }
        public string APELLIDOSDEMANDANTE { get; set; }
        public string NOMBRESDEMANDANTE { get; set; }
        public string ESCUENTADEMANDANTE { get; set; }
        public decimal? CODBANCO { get; set; }
        public string TIPOCUENTA { get; set; }
        public string NUMEROCUENTA { get; set; }
        /// <summary>
        /// VALORTOTAL and VALORACUMULADO are nullable decimals, and nothing here checks that the
        /// accumulated amount stays within the total.
        /// </summary>
        public decimal? VALORTOTAL { get; set; }
        public decimal? VALORACUMULADO { get; set; }
        public string OBSERVACIONES { get; set; }
        public DateTime? FECHAEMBARGO { get; set; }
        public DateTime? FECHAOFICIO { get; set; }
        public string USUARIOCREACION { get; set; }
        /// <summary>
        /// FECHACREACION and FECHAMODIFICACION are non-nullable, so they read as DateTime.MinValue
        /// until set.
        /// </summary>
        public DateTime FECHACREACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public DateTime FECHAMODIFICACION { get; set; }
        public string CODCONEXION { get; set; }
        public string NUMERODESEMBARGO { get; set; }
        public DateTime? FECHADESEMBARGO { get; set; }
        public DateTime? FECHAOFICIODESEMBARGO { get; set; }
        public string SUSPENSIONEMBARGO { get; set; }
        public DateTime? FECHARECIBIDODESEMBARGO { get; set; }
        public string OBSERVACIONESADICIONALES { get; set; }
        /// <summary>
        /// VALORRETENIDO is a string, unlike the other amounts, so any arithmetic on it needs a
        /// parse first.
        /// </summary>
        public string VALORRETENIDO { get; set; }
        public decimal? CODEMBARGOSUBTIPO { get; set; }
        public string NUMERORADICADO { get; set; }
        public DateTime? FECHARADICADO { get; set; }
        public decimal? CODCIUDAD { get; set; }
        public decimal? CODTERCERO { get; set; }

        /// <summary>
        /// ESTADO is a free string, and this type defines no allowed values for it.
        /// </summary>
        public string ESTADO { get; set; }
        public string NUMERORECIBIDODESEMBARGO { get; set; }
        public string USUARIOCONFIRMAR { get; set; }
        public decimal? CODBANCOSUCURSAL { get; set; }

    }
}
