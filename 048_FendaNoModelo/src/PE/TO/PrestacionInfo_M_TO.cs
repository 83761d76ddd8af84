/*
 * Holds the personal, contact, job and bank data of the person a benefit concerns, and maps it to
 * a PrestacionInfo_MPE through Dto. Dto runs the four name parts through FormatoTexto and copies
 * the other fields unchanged, except the two confirmation fields, which it leaves out.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class PrestacionInfo_M_TO
    {
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumDocumento { get; set; }
        public DateTime? FechaNacimiento { get; set; }
        /// <summary>
        /// Edad is stored as given next to FechaNacimiento; nothing in this class works out one
        /// from the other.
        /// </summary>
        public decimal? Edad { get; set; }
        public string Direccion { get; set; }
        public decimal? CodCiudadResidencia { get; set; }
        public string Email { get; set; }
        public string EmailConfirmar { get; set; }
        public string Telefono { get; set; }
        /// <summary>
        /// Code types differ by field: CodCargoEmpresa and CodDependencia are strings, while
        /// CodCargoNivel, CodBanco and the city codes are nullable decimals.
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
        /// <summary>
        /// Not passed on by Dto, so only NumeroCuenta reaches the record.
        /// </summary>
        public string NumeroCuentaConfirmar { get; set; }

        /// <summary>
        /// A null modelo throws NullReferenceException at the first field read. Nullable fields
        /// such as FechaNacimiento, Edad, CodCiudadResidencia and CodBanco pass through as null.
        /// Each name part goes to FormatoTexto on its own, so with Nombre1 set and Nombre2 null,
        /// what the record gets for NOMBRE2 depends only on how FormatoTexto handles null.
        /// </summary>
        public static PrestacionInfo_MPE Dto(PrestacionInfo_M_TO modelo, decimal codPrestacion)
        {
            var dto = new PrestacionInfo_MPE
            {
                CODPRESTACION = codPrestacion
                ,NOMBRE1 = FendaNo.Modelo.HG.TO.FormatoTexto_M_TO.FormatoTexto(modelo.Nombre1)
                ,NOMBRE2 = FendaNo.Modelo.HG.TO.FormatoTexto_M_TO.FormatoTexto(modelo.Nombre2)
                ,APELLIDO1 = FendaNo.Modelo.HG.TO.FormatoTexto_M_TO.FormatoTexto(modelo.Apellido1)
                ,APELLIDO2 = FendaNo.Modelo.HG.TO.FormatoTexto_M_TO.FormatoTexto(modelo.Apellido2)
                ,CODTIPODOCUMENTO = modelo.CodTipoDocumento
                ,NUMDOCUMENTO = modelo.NumDocumento
                ,FECHANACIMIENTO = modelo.FechaNacimiento
                ,EDAD = modelo.Edad
                ,DIRECCION = modelo.Direccion
                ,CODCIUDADRESIDENCIA = modelo.CodCiudadResidencia
                ,EMAIL = modelo.Email
                ,TELEFONO = modelo.Telefono
                ,CODCARGOEMPRESA = modelo.CodCargoEmpresa
                ,CARGOEMPRESA = modelo.CargoEmpresa
                ,CODCARGONIVEL = modelo.CodCargoNivel
                ,CARGONIVEL = modelo.CargoNivel
                ,CODDEPENDENCIA = modelo.CodDependencia
                ,DEPENDENCIA = modelo.Dependencia
                ,CODCIUDADUBICACIONLABORAL = modelo.CodCiudadUbicacionLaboral                
                ,CODBANCO = modelo.CodBanco
                ,CODCUENTATIPO = modelo.CodCuentaTipo
                ,NUMEROCUENTA = modelo.NumeroCuenta
            };
            return dto;
        }
    }
}
