namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Esta clase modela las propiedades del request y response en el proceso del beneficiario del pago.
    /// </summary>
    public class AuxilioApoderado_MPE
    {
        /// <summary>
        /// Record tied to one CODPRESTACION. The name is split into two surnames and two given
        /// names. CODCIUDAD is numeric, while TELEFONO stays text.
        /// </summary>
        public decimal CODPRESTACION { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        public string NUMTARJETAPROFESIONAL { get; set; }
        public string NOESABOGADORELACION { get; set; }
        public string DIRECCION { get; set; }
        public decimal CODCIUDAD { get; set; }
        public string TELEFONO { get; set; }
        public string EMAIL { get; set; }
    }
}
