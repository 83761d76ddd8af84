/*
 * Personal, contact, job and bank data of the person on a bono prestación, with paired Confirmar
 * fields for email, phone and account number.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class PrestacionInfoBono_M
    {
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public DateTime? FechaNacimiento { get; set; }
        /// <summary>
        /// Edad is stored, not derived from FechaNacimiento, so the two can disagree if only one is
        /// updated.
        /// </summary>
        public decimal? Edad { get; set; }
        public string Direccion { get; set; }


        public decimal? CodCiudadResidencia { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// The Confirmar fields are plain strings; no comparison with the originals happens in this
        /// class.
        /// </summary>
        public string EmailConfirmar { get; set; }
        public string Telefono { get; set; }
        public string TelefonoConfirmar { get; set; }
        /// <summary>
        /// Codes here mix types: CodCargoEmpresa, CodDependencia and CodCuentaTipo are strings, the
        /// others nullable decimals.
        /// </summary>
        public string CodCargoEmpresa { get; set; }
        public string CargoEmpresa { get; set; }

        public decimal? CodCargoNivel { get; set; }
        public string CargoNivel { get; set; }
        public string CodDependencia { get; set; }
        public string Dependencia { get; set; }
        public decimal? CodCiudadUbicacionLaboral { get; set; }
        public decimal? CodBanco { get; set; }
        public string CodCuentaTipo { get; set; }
        public string NumeroCuenta { get; set; }
        public string NumeroCuentaConfirmar { get; set; }

        public decimal? NumVinculacion { get; set; }

        
    }
}
