/*
 * Flat data holder for one row tied to CodPrestacion, followed by a parallel Rpte-prefixed block
 * with its own identity, contact and bank details. Several values come in entry/confirmation
 * pairs: NumeroCuenta and NumeroCuentaConfirmar, RpteEmail and RpteEmailConfirmar, and
 * RpteNumeroCuenta and RpteNumeroCuentaConfirmar. The class stores both sides of each pair and
 * never compares them. Descriptive text is kept beside its decimal code, such as TipoDocumento
 * beside CodTipoDocumento, and the class does not keep the two in step.
 */
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using System;
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class AuxilioBeneficiario_M
    {
        public decimal CodAuxilioBeneficiario { get; set; }
        public decimal CodPrestacion { get; set; }
        
        public decimal CodTipoDocumento { get; set; }
        public string? TipoDocumento { get; set; }
        public string? NumDocumento { get; set; }
        public string? NombreCompleto { get; set; }
        public string? Apellido1 { get; set; }
        public string? Apellido2 { get; set; }
        public string? Nombre1 { get; set; }
        public string? Nombre2 { get; set; }
        public DateTime? FechaNacimiento { get; set; }
        public decimal? Edad { get; set; }
        public decimal CodParentesco { get; set; }
        public string? Parentesco { get; set; }
        public decimal? CodBanco { get; set; }
        public decimal? CodTipoPago { get; set; }
        public string? CodCuentaTipo { get; set; }
        public string? NumeroCuenta { get; set; }
        /// <summary>
        /// Stored separately from NumeroCuenta; nothing in this class checks that the two values
        /// are equal.
        /// </summary>
        public string? NumeroCuentaConfirmar { get; set; }

        public decimal? RpteCodTipoDocumento { get; set; }
        public string? RpteTipoDocumento { get; set; }
        public string? RpteNumDocumento { get; set; }
        public string? RpteNombreCompleto { get; set; }
        public string? RpteApellido1 { get; set; }
        public string? RpteApellido2 { get; set; }
        public string? RpteNombre1 { get; set; }
        public string? RpteNombre2 { get; set; }
        public decimal? RpteCodCiudad { get; set; }
        public string? RpteCiudad { get; set; }
        public string? RpteDireccion { get; set; }
        public string? RpteTelefono { get; set; }
        public string? RpteEmail { get; set; }
        public string? RpteEmailConfirmar { get; set; }
        public string? RpteNumTarjetaProfesional { get; set; }
        public string? RpteRelacion { get; set; }
        public decimal? RpteCodBanco { get; set; }
        public decimal? RpteCodTipoPago { get; set; }
        public string? RpteCodCuentaTipo { get; set; }
        public string? RpteNumeroCuenta { get; set; }
        public string? RpteNumeroCuentaConfirmar { get; set; }

        public decimal CodReprocesoDet { get; set; }

        public decimal? CodBancoSucursal { get; set; }

        /// <summary>
        /// Banco, CuentaTipo and BancoLista carry no nullable mark and have no initializer, so they
        /// stay null on a new instance until assigned.
        /// </summary>
        public Banco_MH Banco { get; set; }
        
        public string CuentaTipo { get; set; }


        public string? CuentaTipoAnt { get; set; }
        public decimal CodEntidad { get; set; }

        public List<Banco_MH> BancoLista { get; set; }

        /// <summary>
        /// Held apart from CodTipoDocumento and NumDocumento. A default instance has 0 here and
        /// null in NumeroDocumentoOriginal.
        /// </summary>
        public decimal CodTipoDocumentoOriginal { get; set; }

        public string NumeroDocumentoOriginal { get; set; }

    }
}
