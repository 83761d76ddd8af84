using FendaNo.Modelo.Particular.FM;
using System;

namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Affiliate row. The combined name fields (NOMBRES, APELLIDOS, NOMBRECOMPLETO,
    /// DOCUMENTOYNOMBRE) are separate properties. Nothing here keeps them in step with NOMBRE1
    /// through APELLIDO2.
    /// </summary>
    public class Afiliado_M
    {

        public decimal CODAFILIADO { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public decimal CODTIPOAFILIADO { get; set; }
        /// <summary>
        /// Nullable; null means no reference affiliate is set.
        /// </summary>
        public decimal? CODAFILIADOREF { get; set; }
        public string ACTIVO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }

        public string NOMBRES { get; set; }
        public string APELLIDOS { get; set; }
        public string NOMBRECOMPLETO { get; set; }
        public string TIPOAFILIADO { get; set; }
        public string DIRECCION { get; set; }
        public string CELULAR { get; set; }
        public string TELEFONO { get; set; }
        public string PARENTESCO { get; set; }
        public decimal? CODPARENTESCO { get; set; }
        public string GRUPOSANGUINEO { get; set; }
        public DateTime? FECHANACIMIENTO { get; set; }
        public string EMAIL { get; set; }
        public DateTime? FECHAAFILIACION { get; set; }
        public DateTime? FECHADESAFILIACION { get; set; }
        public string TIPODOCUMENTO { get; set; }
        public string DOCUMENTOYNOMBRE { get; set; }
        /// <summary>
        /// String flag, like ACTIVO.
        /// </summary>
        public string ESPROTECCIONLABORAL { get; set; }
        public decimal CODENTIDAD { get; set; }

    }

    /// <summary>
    /// Response of an affiliation lookup. Every value is a string, codes and dates included, so a
    /// missing field reads as null rather than zero. Dates stay text and must be parsed by the
    /// caller.
    /// </summary>
    public class RespuestaConsultaAfiliado
    {
        /// <summary>
        /// Código Tipo de afiliación
        /// </summary>
        public string AffiliationTypeCode { get; set; }

        /// <summary>
        /// Tipo de afiliación
        /// </summary>
        public string AffiliationType { get; set; }

        /// <summary>
        /// Código Estado de afiliación
        /// </summary>
        public string StatusCode { get; set; }

        /// <summary>
        /// Estado de afiliación
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Parentesco respecto al afiliado de referencia
        /// </summary>
        public string RelationshipCode { get; set; }

        /// <summary>
        /// Código de Tipo de incapacidad
        /// </summary>
        public string DisabilityTypeCode { get; set; }

        /// <summary>
        /// Tipo de incapacidad
        /// </summary>
        public string DisabilityType { get; set; }

        /// <summary>
        /// Código de Nivel de incapacidad
        /// </summary>
        public string DisabilityLevelCode { get; set; }

        /// <summary>
        /// Nivel de incapacidad
        /// </summary>
        public string DisabilityLevel { get; set; }

        /// <summary>
        /// Código de la ciudad de residencia
        /// </summary>
        public string ResidenceCityCode { get; set; }

        /// <summary>
        /// Nombre de la ciudad de residencia
        /// </summary>
        public string ResidenceCity { get; set; }

        /// <summary>
        /// Información del afiliado referenciado
        /// </summary>
        public ReferencedEmployee ReferencedEmployee { get; set; }

        /// <summary>
        /// Ley 1010.
        /// </summary>
        public string LaborProtection { get; set; }

        /// <summary>
        /// Indica la vigencia de la ley 1010.
        /// </summary>
        public string LaborProtectionInitDate { get; set; }

        /// <summary>
        /// Fecha de afiliación al régimen de protección, en formato AAAAMMDD.
        /// </summary>
        public string AffiliationDate { get; set; }

        /// <summary>
        /// Entidad a la cual se encuentra afiliado el trabajador.
        /// </summary>
        public string InstituteEntity { get; set; }

        /// <summary>
        /// Fecha de Nacimiento del afiliado, en formato AAAAMMDD.
        /// </summary>
        public string BirthDate { get; set; }
    }

    /// <summary>
    /// Identifies the reference affiliate by name and document. The document type is a code string,
    /// not a number.
    /// </summary>
    public class ReferencedEmployee
    {
        /// <summary>
        /// Nombre del afiliado referenciado.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Codigo tipo de documento del afiliado referenciado.
        /// </summary>
        public string DocumentIdType { get; set; }

        /// <summary>
        /// Número de documento del afiliado referenciado.
        /// </summary>
        public string DocumentId { get; set; }
    }
}
