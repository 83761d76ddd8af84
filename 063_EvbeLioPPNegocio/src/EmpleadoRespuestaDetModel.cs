/*
 * Holds one employee record as plain settable properties, with no methods, validation or defaults
 * of its own. Most reference data comes as a pair: a decimal code beside a string text for the
 * same item, such as codprofesion/profesion, codestadocivil/estadocivil,
 * codciudadnacimiento/ciudadnacimiento or codniveleducacion/niveleducacion. Dates, phone numbers
 * and flags such as activo are all kept as strings.
 */
using System.ComponentModel.DataAnnotations.Schema;
namespace EvbeLio.PP.Negocio
{
    /// <summary>
    /// With no access modifier the class is internal, so only this assembly can see it. Unassigned
    /// decimal codes read as 0 and unassigned strings as null, so a code of 0 cannot be told apart
    /// from one that was never set.
    /// </summary>
    class EmpleadoRespuestaDetModel
    {
        public decimal codempleado { get; set; }
        public string nombrE1 { get; set; }
        public string nombrE2 { get; set; }
        public string apellidO1 { get; set; }
        public string apellidO2 { get; set; }
        public decimal codprofesion { get; set; }
        public string profesion { get; set; }
        public string direccion { get; set; }
        public string telefono { get; set; }
        public string codgenero { get; set; }
        public string genero { get; set; }
        public string libreta { get; set; }
        public string distrito { get; set; }
        public decimal codestadocivil { get; set; }
        public string estadocivil { get; set; }
        public string numdocumento { get; set; }
        public decimal codestadoempleado { get; set; }
        public string estadoempleado { get; set; }
        /// <summary>
        /// Held as text, so nothing here parses or checks the date format, and each consumer must
        /// convert it before comparing or doing date arithmetic.
        /// </summary>
        public string fechanacimiento { get; set; }
        public decimal codciudadnacimiento { get; set; }
        public string  ciudadnacimiento { get; set; }
        public decimal codtipodocumento { get; set; }
        public string tipodocumento { get; set; }
        public string libretaclase { get; set; }
        public decimal codciudadresidencia { get; set; }
        public string ciudadresidencia { get; set; }
        public string gruposanguineo { get; set; }
        public decimal codciudadexpedicion { get; set; }
        public string ciudadexpedicion { get; set; }
        public decimal codaccesogrupo { get; set; }
        public string accesogrupo { get; set; }
        public string fechacambio { get; set; }
        public string fechainsercion { get; set; }
        public decimal codpaisnacionalidad { get; set; }
        public string pais { get; set; }
        public string email { get; set; }
        public decimal codniveleducacion { get; set; }
        public string niveleducacion { get; set; }
        public decimal codetnia { get; set; }
        public string etnia { get; set; }
        public string clave { get; set; }
        public string activo { get; set; }
        public string cambiar { get; set; }
        public string usuarioldap { get; set; }
        public decimal codalterno { get; set; }
        /// <summary>
        /// The value is text here but decimal in EmpleadoRespuestaModel.movil, so copying between
        /// the two classes needs an explicit parse that can fail on non-numeric input.
        /// </summary>
        public string movil { get; set; }
        public string habilitadoparalibranza { get; set; }
        public string fechaautorizacionlibranza { get; set; }
        public string fechaexpdocumento { get; set; }
        public decimal coddireccion { get; set; }
        public string direcciondet { get; set; }
    }
}
