/*
 * Plain data holders for bank accounts on the application side: a full account record, a benefit
 * summary attached to it, small pensioner and link lookups, and a search filter whose results are
 * listed as account items. The only behavior is one computed text property; everything else is
 * get/set storage. CuentaBancaria_M and CuentaBancariaItem_M both hold the same
 * DatosPrestacionBancaria_M shape, so a benefit summary can move between the detail record and a
 * list row unchanged.
 */
using EvbeLio.PE.Modelo;
using System;

namespace EvbeLio.PP.Modelo
{
    public class CuentaBancaria_M
    {
        /// <summary>
        /// The numeric codes are nullable, so a code can be left unset, and null stays distinct
        /// from zero.
        /// </summary>
        public decimal? CodEmpleado { get; set; }
        public decimal? CodCuentaBancaria { get; set; }
        public decimal? NumVinculacion { get; set; }
        public decimal? CodTipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public string TipoPersona { get; set; }
        public string NumCuenta { get; set; }
        public decimal? CodCiudad { get; set; }
        public decimal? CodBanco { get; set; }
        public decimal? CodBancoSucursal { get; set; }
        public decimal? CodCuentaTipo { get; set; }
        public string CuentaTipo { get; set; }
        public decimal? CodEstadoCuentaBancaria { get; set; }
        public DateTime? FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
        public string Observaciones { get; set; }
        public string Empleado { get; set; }
        public string Vinculacion { get; set; }

        /// <summary>
        /// Nothing in this type creates the benefit summary, so it is null until a caller assigns
        /// it.
        /// </summary>
        public DatosPrestacionBancaria_M DatosPrestacion { get; set; }
    }

    public class DatosPrestacionBancaria_M
    {
        public string TipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public string NombreCausante { get; set; }
        /// <summary>
        /// Built on each read from the three parts. For example, name "Ana", type "CC" and number
        /// "123" give "Ana (CC 123)". Null parts become empty text, so a missing name gives " (CC
        /// 123)".
        /// </summary>
        public string Causante { get => $"{NombreCausante} ({TipoDocumento} {NumDocumento})"; }
        public string TipoPrestacion { get; set; }
        public string Entidad { get; set; }
        public string NombramientoNumero { get; set; }
        public DateTime? NombramientoFecha { get; set; }
        public string TipoPensionado { get; set; }
    }

    public class PensionadoDatos_M
    {
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal CodTipoPensionado { get; set; }
    }

    public class VinculacionDatos_M
    {
        public decimal NumVinculacion { get; set; }
        public string TipoPersona { get; set; }
    }

    public class CuentaBancariaFiltro_M
    {
        public decimal? CodEmpleadoFiltro { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal? CodEstadoCuentaBancaria { get; set; }
        public decimal? CodBanco { get; set; }
        public decimal? CodTipoCuentaBancaria { get; set; }
        public decimal? CodCiudad { get; set; }
        /// <summary>
        /// Initialized to an empty list, so results can be added or iterated without a null check.
        /// </summary>
        public System.Collections.Generic.List<CuentaBancariaItem_M> FiltroLista { get; set; } = new System.Collections.Generic.List<CuentaBancariaItem_M>();
    }

    public class CuentaBancariaItem_M
    {
        public decimal CodCuentaBancaria { get; set; }
        public decimal NumVinculacion { get; set; }
        public string VinculacionEstado { get; set; }
        public string TipoPersona { get; set; }
        public string NumCuenta { get; set; }
        public string Ciudad { get; set; }
        public string Banco { get; set; }
        public string CuentaTipo { get; set; }
        public string Estado { get; set; }
        /// <summary>
        /// Unlike the detail record, the start and creation dates are non-nullable here, so a row
        /// that never had them assigned holds DateTime.MinValue.
        /// </summary>
        public DateTime FechaIni { get; set; }
        public DateTime? FechaFin { get; set; }
        public string UsuarioCreacion { get; set; }
        public DateTime FechaCreacion { get; set; }
        public string UsuarioModificacion { get; set; }
        public DateTime? FechaModificacion { get; set; }

        public DatosPrestacionBancaria_M DatosPrestacion { get; set; }
    }
}
