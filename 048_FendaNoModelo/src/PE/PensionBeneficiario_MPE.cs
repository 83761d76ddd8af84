/*
 * Holds one beneficiary of a prestación. It has the name parts plus a separate NOMBRECOMPLETO, the
 * document, a kinship code, the birth date, contact data, and payment and disability percentages.
 * A second block of RPTE-prefixed members repeats the identity and contact fields for a
 * representative, and all of them are optional. Flags such as TIENEDISCAPACIDAD, SUSPENDIDO and
 * NOTIENEDERECHO are strings rather than bool.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class PensionBeneficiario_MPE
    {
        public decimal CODPENSIONBENEFICIARIO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public string NOMBRECOMPLETO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public decimal CODPARENTESCO { get; set; }
        /// <summary>
        /// FECHANACIMIENTO is a non-nullable DateTime, while EDAD is decimal? and stored
        /// separately. Nothing here derives one from the other, so both must be set for them to
        /// agree.
        /// </summary>
        public DateTime FECHANACIMIENTO { get; set; }
        public Nullable<decimal> EDAD { get; set; }
        public string DIRECCION { get; set; }
        
        public Nullable<decimal> PORCENTAJEPAGO { get; set; }
        public string EMAIL { get; set; }
        public string TELEFONO { get; set; }
        public Nullable<decimal> CODCIUDAD { get; set; }
        public string TIENEDISCAPACIDAD { get; set; }
        public Nullable<decimal> PORCENTAJEINVALIDEZ { get; set; }
        /// <summary>
        /// RPTECODTIPODOCUMENTO is nullable, although CODTIPODOCUMENTO above is not. A beneficiary
        /// with no representative can therefore leave the whole RPTE block null.
        /// </summary>
        public Nullable<decimal> RPTECODTIPODOCUMENTO { get; set; }
        public string RPTENUMDOCUMENTO { get; set; }
        public string RPTENOMBRECOMPLETO { get; set; }
        public string RPTEAPELLIDO1 { get; set; }
        public string RPTEAPELLIDO2 { get; set; }
        public string RPTENOMBRE1 { get; set; }
        public string RPTENOMBRE2 { get; set; }
        public string RPTEDIRECCION { get; set; }
        public Nullable<decimal> RPTECODCIUDAD { get; set; }
        public string RPTETELEFONO { get; set; }
        public string RPTEEMAIL { get; set; }
        public string RPTERELACION { get; set; }
        public string SUSPENDIDO { get; set; }
        public string REFERENCIA { get; set; }
        public Nullable<decimal> NUMVINCULACIONREF { get; set; }
        public Nullable<decimal> RPTENUMTARJETAPROFESIONAL { get; set; }
        public string ULTIMAINCONSISTENCIA { get; set; }
        public string NOTIENEDERECHO { get; set; }
        public string CONSULTA_RNEC { get; set; }
        public Nullable<decimal> CODESTADODOC_RNEC { get; set; }
        public Nullable<DateTime> FECHA_RNEC { get; set; }
    }
}
