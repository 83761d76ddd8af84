/*
 * Carries one PensionBeneficiario row tied to a CODPRESTACION: name parts, identity document,
 * kinship code, birth date and age, contact data, payment and invalidity percentages, and a
 * parallel RPTE-prefixed set of identity and contact fields. TIENEDISCAPACIDAD, SUSPENDIDO and
 * NOTIENEDERECHO are strings, not bools, so their allowed values are set by whatever fills them,
 * not by this class.
 */
using System;

namespace FendaNo.Modelo.PE.TO
{
    public class PensionBeneficiario_TO
    {
        public decimal CODPENSIONBENEFICIARIO { get; set; }
        public decimal CODPRESTACION { get; set; }
        /// <summary>
        /// Stored independently of NOMBRE1, NOMBRE2, APELLIDO1 and APELLIDO2; nothing here builds
        /// it from them.
        /// </summary>
        public string NOMBRECOMPLETO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public decimal CODPARENTESCO { get; set; }
        public DateTime? FECHANACIMIENTO { get; set; }
        /// <summary>
        /// Nullable and not derived from FECHANACIMIENTO here, so the two can disagree.
        /// </summary>
        public decimal? EDAD { get; set; }
        public string DIRECCION { get; set; }
        /// <summary>
        /// Null means no percentage was set, which differs from an explicit zero.
        /// </summary>
        public decimal? PORCENTAJEPAGO { get; set; }
        public string EMAIL { get; set; }
        public string TELEFONO { get; set; }
        public decimal? CODCIUDAD { get; set; }
        public string TIENEDISCAPACIDAD { get; set; }
        public decimal? PORCENTAJEINVALIDEZ { get; set; }
        public decimal? RPTECODTIPODOCUMENTO { get; set; }
        public string RPTENUMDOCUMENTO { get; set; }
        public string RPTENOMBRECOMPLETO { get; set; }
        public string RPTEAPELLIDO1 { get; set; }
        public string RPTEAPELLIDO2 { get; set; }
        public string RPTENOMBRE1 { get; set; }
        public string RPTENOMBRE2 { get; set; }
        public string RPTEDIRECCION { get; set; }
        public decimal? RPTECODCIUDAD { get; set; }
        public string RPTETELEFONO { get; set; }
        public string RPTEEMAIL { get; set; }
        public string RPTERELACION { get; set; }
        public string SUSPENDIDO { get; set; }
        public string REFERENCIA { get; set; }
        public decimal? NUMVINCULACIONREF { get; set; }
        public decimal? RPTENUMTARJETAPROFESIONAL { get; set; }
        public string ULTIMAINCONSISTENCIA { get; set; }
        public string NOTIENEDERECHO { get; set; }
    }
}
