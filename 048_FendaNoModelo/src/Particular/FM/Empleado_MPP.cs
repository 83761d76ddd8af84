/*
 * Personal record for an employee: names, document, blood group, contact data, residence and birth
 * cities, birth date, and status and civil-state codes. Required decimals default to 0 and
 * FECHANACIMIENTO defaults to DateTime.MinValue. The nullable codes and FECHACAMBIO stay null when
 * absent.
 */
using System;
using FendaNo.Modelo;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Particular.FM
{
    public class Empleado_MPP
    {
        public decimal CODEMPLEADO { get; set; }
        public string SEXO { get; set; }
        public string GRUPOSANGUINEO { get; set; }
        public decimal? CODTIPODISCAPACIDAD { get; set; }
        /// <summary>
        /// The birth city is nullable, but CODCIUDADRESIDENCIA is a required decimal that reads 0
        /// when unset.
        /// </summary>
        public decimal? CODCIUDADNACIMIENTO { get; set; }
        public string LIBRETACLASE { get; set; }
        public string NOMBRE1 { get; set; }
        /// <summary>
        /// The explicit null initializers on NOMBRE2 and APELLIDO2 give the same starting value as
        /// the other uninitialized strings.
        /// </summary>
        public string NOMBRE2 { get; set; } = null;
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; } = null;
        public string NUMDOCUMENTO { get; set; }
        /// <summary>
        /// Here the document type is a decimal. AfiliadoCotizante_MFM and
        /// NovedadCotizanteIXDEDOR_MFM hold CODTIPODOCUMENTO as a string, so mapping between them
        /// needs a conversion.
        /// </summary>
        public decimal CODTIPODOCUMENTO { get; set; }
        public string ACTIVO { get; set; }
        public string EMAIL { get; set; }
        public string EMAILPERSONAL { get; set; }
        public string TELEFONO { get; set; }
        public decimal CODCIUDADRESIDENCIA { get; set; }
        public string DIRECCION { get; set; }
        public DateTime FECHANACIMIENTO { get; set; }
        public decimal CODESTADOEMPLEADO { get; set; }
        public decimal? CODDIRECCION { get; set; }
        public DateTime? FECHACAMBIO { get; set; }
        public string ACTUALIZARDATOS { get; set; }
        public string MOVIL { get; set; }
        public decimal? CODESTADOCIVIL { get; set; }

    }
}
