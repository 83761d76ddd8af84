/*
 * Holds an employee record as settable properties that carry codes only, without the paired
 * description texts, plus extra fields such as eMailPersonal, codGeneroEmpleado,
 * codtipoDiscapacidad, codSubtipoDiscapacidad, cabezadehogar and observacion. Numeric identifiers
 * are decimal except codDireccion, which is long.
 */
using EvbeLio.PP.Modelo;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Negocio
{
    /// <summary>
    /// Internal by default, like EmpleadoRespuestaDetModel. Unassigned numeric fields read 0 and
    /// strings null, so a zero code looks the same as one never set.
    /// </summary>
    class EmpleadoRespuestaModel
    {
        public decimal codEmpleado { get; set; }
        public string nombre1 { get; set; }
        public string nombre2 { get; set; }
        public string apellido1 { get; set; }
        public string apellido2 { get; set; }
        public decimal codProfesion { get; set; }
        public string direccion { get; set; }
        public string telefono { get; set; }
        public string sexo { get; set; }
        public string libreta { get; set; }
        public string distrito { get; set; }
        public decimal codEstadoCivil { get; set; }
        public string numDocumento { get; set; }
        public decimal codEstadoEmpleado { get; set; }
        public string fechaNacimiento { get; set; }
        public decimal codCiudadNacimiento { get; set; }
        public decimal codTipoDocumento { get; set; }
        public string libretaClase { get; set; }
        public decimal codCiudadResidencia { get; set; }
        public string grupoSanguineo { get; set; }
        public decimal codCiudadExpedicion { get; set; }
        public decimal codAccesoGrupo { get; set; }
        public string fechaCambio { get; set; }
        public string fechaInsercion { get; set; }
        public decimal codPaisNacionalidad { get; set; }
        public string eMail { get; set; }
        public decimal codNivelEducacion { get; set; }
        public decimal codEtnia { get; set; }
        public string clave { get; set; }
        public string activo { get; set; }
        public string cambiar { get; set; }
        /// <summary>
        /// As a decimal this drops leading zeros and cannot hold characters such as a plus sign or
        /// spaces that a text phone value could carry.
        /// </summary>
        public decimal movil { get; set; }
        public string fechaExpDocumento { get; set; }
        /// <summary>
        /// This is long here but decimal in EmpleadoRespuestaDetModel.coddireccion; an explicit
        /// cast from that decimal truncates any fraction and throws OverflowException outside
        /// long's range.
        /// </summary>
        public long codDireccion { get; set; }
        public string eMailPersonal { get; set; }
        public string codGeneroEmpleado { get; set; }
        public string codSubtipoDiscapacidad { get; set; }
        public string observacion { get; set; }
        public string fechaCabezaDeFamilia { get; set; }
        public string codtipoDiscapacidad { get; set; }
        public string fechaTipoDiscapacidad { get; set; }
        public string fechaDiscapacidad { get; set; }
        public string fechaGenero { get; set; }
        public string cabezadehogar { get; set; }
    }
}
