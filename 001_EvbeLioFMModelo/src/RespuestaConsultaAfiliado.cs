namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Respuesta Consulta Afiliado
    /// </summary>
    public class RespuestaConsultaAfiliado
    {
        /// <summary>
        /// El Código 1. Cotizante
        /// 2. Beneficiario
        /// 3. Retirado
        /// </summary>
        public string AffiliationTypeCode { get; set; }


        /// <summary>
        /// 1. Cotizante
        /// 2. Beneficiario
        /// 3. Retirado
        /// </summary>
        public string AffiliationType { get; set; }

        /// <summary>
        /// Código 
        /// </summary>
        public string StatusCode { get; set; }


        /// <summary>
        /// A = Activo 
        /// I = Inactivo 
        /// S = Suspendido
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// 1 	Hijo no discapacitado 
        /// 2 	Hijo discapacitado 
        /// 3 	Esposa o compañera de servidores 
        /// 4 	Espose de pensionados 
        /// 5 	Compañera permanente de pensionados 
        /// 6 	Hijastros 
        /// 7 	Nietos 
        /// 8 	Padrastro 
        /// 9 	Madrastra 
        /// 10 	Padres 
        /// 11 	Hermano no discapacitado 
        /// 12 	Hermano discapacitado 
        /// 13 	Yerno 
        /// 14 	Nuera 
        /// 15 	Esposo 
        /// 16 	Esposo de pensionada 
        /// 17 	Compañero permanente 
        /// 18 	Compañero de pensionada 
        /// 19 	Otros beneficiarios 
        /// 20 	Sin relación a si mismo (para cotizantes y retirados) 
        /// 21 	Hermanastros 
        /// -1 	Incorrecto
        /// </summary>
        public string RelationshipCode { get; set; }

        /// <summary>
        /// 0 No Discapacitado 
        /// 1 Fisica 
        /// 2 Cognitiva 
        /// 3 Sensorial 
        /// 4 Psicosocial 
        /// 5 Multiple
        /// </summary>
        public string DisabilityTypeCode { get; set; }

        /// <summary>
        /// No discapacitado 
        /// Fisica 
        /// Cognitiva 
        /// Sensorial 
        /// Psicosocial 
        /// Multiple
        /// </summary>
        public string DisabilityType { get; set; }

        /// <summary>
        /// 1 	Severa 
        /// 2 	Moderada 
        /// 3 	Leve
        /// </summary>
        public string DisabilityLevelCode { get; set; }

        /// <summary>
        /// Severa 
        /// Moderada 
        /// Leve
        /// </summary>
        public string DisabilityLevel { get; set; }

        /// <summary>
        /// Código ciudad
        /// </summary>
        public string ResidenceCityCode { get; set; }

        /// <summary>
        /// Nombre de la ciudad
        /// </summary>
        public string ResidenceCity { get; set; }

        /// <summary>
        /// Datos del Empleado Referenciado
        /// </summary>
        public ReferencedEmployee ReferencedEmployee { get; set; }

        /// <summary>
        ///0 - no aplica 
        ///1 - sujeto de protección 
        ///L - fuero sindical
        /// </summary>
        public string LaborProtection { get; set; }


        /// <summary>
        /// Fecha si Labor Protection = L
        /// yyyy-MM-dd
        /// </summary>
        public string LaborProtectionInitDate { get; set; }

        /// <summary>
        /// Fecha de Afiliacion
        /// yyyy-MM-dd
        /// </summary>
        public string AffiliationDate { get; set; }

        /// <summary>
        /// Codigo Entidad (Normatividad)
        /// </summary>
        public string InstituteEntity { get; set; }

        /// <summary>
        /// Fecha de Nacimiento del Afiliado
        /// yyyy-MM-dd
        /// </summary>
        public string BirthDate { get; set; }
    }

    /// <summary>
    /// Employee data nested in RespuestaConsultaAfiliado.ReferencedEmployee. Neither class creates
    /// an instance, so when a response leaves it unset the property stays null. Reading Name,
    /// DocumentIdType or DocumentId through it then throws NullReferenceException. All three fields
    /// are plain strings with no validation. DocumentIdType takes whatever code the response
    /// carries, and nothing here limits it to the listed values. DocumentId is held as text, which
    /// keeps any leading zeros that converting it to a numeric type would drop. Two employees with
    /// the same number but different document types stay distinguishable only while both fields are
    /// read together.
    /// </summary>
    public class ReferencedEmployee
    {
        /// <summary>
        /// Primer nombre del empleado
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 'CC'
        /// 'CE'
        ///'TI' 
        ///'RC'
        /// </summary>
        public string DocumentIdType { get; set; }

        /// <summary>
        /// Número de documento del empleado.
        /// </summary>
        public string DocumentId { get; set; }
    }
}
