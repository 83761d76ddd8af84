/*
 * Shapes one family-member row. The properties above the NotMapped block are columns the Entity
 * Framework context reads and writes. The NotMapped ones exist only in memory, and EF neither
 * loads nor saves them. Every member is a plain auto-property, so nothing here checks values or
 * keeps fields consistent.
 */
namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Fila de FAMILIAR_TPP (PPContexto), llave CODEMPLEADO y CONSECUTIVO, con los campos que FamiliarBD lee.
    /// </summary>
    public class Familiar_MPP
    {
        /// <summary>
        /// The same CODEMPLEADO appears once per family member, and CONSECUTIVO is what tells those
        /// rows apart.
        /// </summary>
        public decimal CODEMPLEADO { get; set; }
        public decimal CONSECUTIVO { get; set; }
        public string NUMDOC { get; set; }
        public decimal CODPARENTESCO { get; set; }
        public string BENEFICIOSPREPAGADA { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        /// <summary>
        /// This property is not nullable, so a member built in code without a birth date holds
        /// DateTime.MinValue, and that is the value that would be written.
        /// </summary>
        public System.DateTime FECHANACIMIENTO { get; set; }
        public string GRUPOSANGUINEO { get; set; }
        public string EMAIL { get; set; }
        public string TELEFONO { get; set; }
        /// <summary>
        /// A plain decimal, so an unset residence city reads as 0, not null.
        /// </summary>
        public decimal CODCIUDADRESIDENCIA { get; set; }

        // the family data that arrives from another entity (PortabilidadE.Familiar) and 055's FamiliarUC shows; not mapped,
        // so PPContexto's queries on FAMILIAR_TPP keep their columns
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public decimal CODCIUDADNACIMIENTO { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string DIRECCION { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string DEPENDENCIA { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string SUBSIDIO { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string CODCONCEPTOUPC { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string CONTACTOEMERGENCIA { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string NOMBRE { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string DEPTRIBUTARIO { get; set; }
        /// <summary>
        /// The disability codes are nullable, unlike CODCIUDADNACIMIENTO, so an absent value stays
        /// null instead of becoming 0.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public decimal? CODTIPODISCAPACIDAD { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public decimal? CODGRADODISCAPACIDAD { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string CONDICIONESPECIAL { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public decimal? CODMEDICINAPREPAGADA { get; set; }
        /// <summary>
        /// Both BENEFICIOSPREPAGADA dates are nullable, and nothing here checks that the start
        /// comes before the end.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public System.DateTime? FECHAINIBENEFICIOSPREPAGADA { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public System.DateTime? FECHAFINBENEFICIOSPREPAGADA { get; set; }
    }
}
