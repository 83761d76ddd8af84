/*
 * Employee record built on DireccionModel, so it carries the address components alongside its own
 * fields. Its own fields cover contact details, names, identity document, birth and residence
 * places, status codes, disability and gender dates, and remarks. Every value here is an
 * unvalidated string, dates included, except the EsPortabilidad flag. Any parsing or format checks
 * happen outside this class, which has no validation attributes. Both Email and emailPersonal are
 * present, and Direccion is a single string that sits next to the inherited address components.
 */
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class EmpleadoModel: DireccionModel
    {
        public string Email { get; set; }
        public string ParamCodNivelEducacion { get; set; }
        public string Movil { get; set; }

        public string Telefono { get; set; }
        /// <summary>
        /// Stored as a string like the other dates; no format is enforced here.
        /// </summary>
        public string ParamFechaExpDocumento { get; set; }
        public string CodEstadoCivil { get; set; }
        public string Modo { get; set; }
        public string CodEmpleado { get; set; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }

        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public string CodProfesion { get; set; }
        public string Direccion { get; set; }
        public string Sexo { get; set; }
        public string Libreta { get; set; }
        public string Distrito { get; set; }
        public string NumDocumento { get; set; }
        public string CodEstadoEmpleado { get; set; }
        /// <summary>
        /// A string with no date type or format attribute, so any text is accepted at this level.
        /// </summary>
        public string FechaNacimiento { get; set; }
        public string CodCiudadNacimiento { get; set; }
        public string CodTipoDocumento { get; set; }
        public string LibretaClase { get; set; }
        public string CodCiudadResidencia { get; set; }
        public string GrupoSanguineo { get; set; }
        public string CodCiudadExpedicion { get; set; }
        public string CodPaisNacionalidad { get; set; }
        public string CodEtnia { get; set; }
        public string CodActividad { get; set; }
        public string CodGrupo { get; set; }
        public string CodGeneroEmpleado { get; set; }
        public string SubtipoDiscapacidad { get; set; }
        public string Observacion { get; set; }
        public string FechaCabezaDeFamilia { get; set; }
        public string FechaTipoDiscapacidad { get; set; }
        public string FechaDiscapacidad { get; set; }
        public string FechaGenero { get; set; }
        public string codTipoDiscapacidad { get; set; }

        public string emailPersonal { get; set; }
        /// <summary>
        /// Starts as false, so a request that omits it is treated as not set.
        /// </summary>
        public bool EsPortabilidad { get; set; } = false;
        /// <summary>
        /// Starts as an empty string rather than null, so an omitted value reaches the code as "".
        /// </summary>
        public string CodDireccion { get; set; } = "";
    }
}
