/*
 * Describes one pension beneficiary: name as whole and in parts, document, kinship, contact data,
 * payment share, disability data and a block for a legal representative. It is a plain carrier
 * with upper-case property names and no logic.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class PensionBeneficiario
    {
        public decimal CODPENSIONBENEFICIARIO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public string NOMBRECOMPLETO { get; set;}
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public decimal CODPARENTESCO { get; set; }
        /// <summary>
        /// Nullable, like EDAD, so either can be missing, and this class does not derive one from
        /// the other.
        /// </summary>
        public DateTime? FECHANACIMIENTO { get; set; }
        public decimal? EDAD { get; set; }
        public string DIRECCION { get; set; }
        public decimal? PORCENTAJEPAGO { get; set; }
        public string EMAIL { get; set; }
        public string TELEFONO { get; set; }
        public decimal? CODCIUDAD { get; set; }
        /// <summary>
        /// Held as text rather than a bool; PORCENTAJEINVALIDEZ beside it is a separate nullable
        /// value.
        /// </summary>
        public string TIENEDISCAPACIDAD { get; set; }
        public decimal? PORCENTAJEINVALIDEZ { get; set; }
        /// <summary>
        /// The representative fields are all nullable or reference types, so a beneficiary with no
        /// representative leaves them empty.
        /// </summary>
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
        /// <summary>
        /// Held as text, as is NOTIENEDERECHO below, so their values pass through from the source
        /// as they are.
        /// </summary>
        public string SUSPENDIDO { get; set; }
        public string REFERENCIA { get; set; }
        public decimal? NUMVINCULACIONREF { get; set; }
        public decimal? RPTENUMTARJETAPROFESIONAL { get; set; }
        public string ULTIMAINCONSISTENCIA { get; set; }
        public string NOTIENEDERECHO { get; set; }
    }
}
