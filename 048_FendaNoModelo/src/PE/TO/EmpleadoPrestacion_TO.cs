/*
 * Carries an employee's identity, contact, location and contribution data as plain settable
 * properties with no logic. The text TIPODOCUMENTO and the numeric CODTIPODOCUMENTO sit side by
 * side, and nothing here keeps them consistent.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class EmpleadoPrestacion_TO
    {
        public decimal CODEMPLEADO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public string APELLIDOS { get; set; }
        public string TIPODOCUMENTO { get; set; }
        public string DIRECCION { get; set; }
        public string DEPENDENCIA { get; set; }
        public string TELEFONO { get; set; }
        public string NUMDOCUMENTO { get; set; }
        /// <summary>
        /// Nullable, unlike CODEMPLEADO: a missing city stays null instead of reading as 0.
        /// </summary>
        public decimal? CODCIUDADRESIDENCIA { get; set; }
        public decimal? CODCIUDADUBICACIONLABORAL { get; set; }
        public string VINCULACIONTIPO { get; set; }
        public string EMAIL { get; set; }
        public string MOVIL { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public decimal EDAD { get; set; }
        public System.DateTime FECHANACIMIENTO { get; set; }
        public decimal SEMANASCOTIZADAS { get; set; }
        /// <summary>
        /// FECHAPOSESION and DIASCOTIZADOS may be null, while an unset FECHANACIMIENTO or
        /// SEMANASCOTIZADAS reads as DateTime.MinValue or 0.
        /// </summary>
        public System.DateTime? FECHAPOSESION { get; set; }
        public decimal? DIASCOTIZADOS { get; set; }
        public string CODDANE { get; set; }

        public EmpleadoPrestacion_TO()
        {
        }
    }
}
