/*
 * Holds one beneficiary of a prestación: identity, contact and payment details, a representative
 * block prefixed RPTE, and REF-suffixed fields that repeat some of those values.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionOTBeneficiario
    {
        /// <summary>
        /// The non-nullable codes in this class are CODPRESTACIONOTBENEFICIARIO, CODPRESTACION,
        /// CODTIPODOCUMENTO and CODPARENTESCO, and each reads 0 when unset. Dates, ages and
        /// percentages are nullable.
        /// </summary>
        public decimal CODPRESTACIONOTBENEFICIARIO { get; set; }
        public decimal CODPRESTACION { get; set; }
        /// <summary>
        /// NOMBRECOMPLETO is stored on its own and is not built from NOMBRE1 through APELLIDO2, so
        /// both must be updated together.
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
        public decimal? EDAD { get; set; }

        public string DIRECCION { get; set; }
        public decimal? PORCENTAJEPAGO { get; set; }
        public string EMAIL { get; set; }
        public string TELEFONO { get; set; }
        public decimal? CODCIUDAD { get; set; }
        /// <summary>
        /// Flags such as TIENEDISCAPACIDAD, SUSPENDIDO, ESPREVIO and NOTIENEDERECHO are strings,
        /// and this class enforces no allowed values for them.
        /// </summary>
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
        public string ESPREVIO { get; set; }
        public string MENSAJEPAGO { get; set; }
        public decimal? CODTIPOPAGO { get; set; }
        public decimal? CODBANCO { get; set; }
        /// <summary>
        /// CODCUENTATIPO is a string, while BeneficiarioOT_Update carries CodTipoCuenta as a
        /// nullable decimal, so copying between the two needs a conversion.
        /// </summary>
        public string CODCUENTATIPO { get; set; }
        public string NUMCUENTA { get; set; }
        public decimal? RPTENUMTARJETAPROFESIONAL { get; set; }
        public string ULTIMAINCONSISTENCIA { get; set; }
        public string NOTIENEDERECHO { get; set; }

        /// <summary>
        /// The REF block mirrors only some of the fields above. CODPARENTESCOREF is nullable
        /// although CODPARENTESCO is not, so a missing REF value stays null rather than 0.
        /// </summary>
        public decimal? PORCENTAJEPAGOREF { get; set; }
        public decimal? CODPARENTESCOREF { get; set; }
        public decimal? PORCENTAJEINVALIDEZREF { get; set; }
        public decimal? RPTECODTIPODOCUMENTOREF { get; set; }
        public string RPTENUMDOCUMENTOREF { get; set; }
        public string RPTENOMBRECOMPLETOREF { get; set; }
        public string SUSPENDIDOREF { get; set; }
        public string ULTIMAINCONSISTENCIAREF { get; set; }
        public string NOTIENEDERECHOREF { get; set; }
        public string REFERENCIA { get; set; }
        public decimal? NUMVINCULACIONREF { get; set; }
        public decimal? CODESTADOPAGO { get; set; }
        public DateTime? FECHAESTADO { get; set; }
        public string CRONOGRAMA { get; set; }
    }
}
