
/*
 * Data shapes for external users and for their links to employees. UsuarioExterno_MH_TO and
 * UsuarioExternoViewModel_TO share the personal fields, one in upper-case naming and one in
 * mixed-case naming. UsuarioExternoEmpleado_MH_TO and UsuarioExternoEmpleadoViewModel_TO do the
 * same for the link, and the link view model adds Entidad, CodEntidad and Modo.
 * UsuarioExternoEmpleado_TO holds an employee's NumVinculacion, with a state code and two string
 * flags.
 */
namespace FendaNo.Modelo.HG.TO
{
    public class UsuarioExternoEmpleado_MH_TO
    {

        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public decimal CODEMPLEADO { get; set; }
        public decimal CODTIPOUSUARIOEXTERNO { get; set; }
        public decimal CODMOTIVOACCESO { get; set; }

    }

    public class UsuarioExterno_MH_TO
    {
      
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public string CELULAR { get; set; }
        public string EMAIL { get; set; }
        public string DIRECCION { get; set; }
        /// <summary>
        /// CLAVE and ACTIVO exist only in this shape; UsuarioExternoViewModel_TO has neither, so
        /// copying through the view model drops them.
        /// </summary>
        public string CLAVE { get; set; }
        public string ACTIVO { get; set; }
        public string NUMERODOCUMENTOAFP { get; set; }

    }

    public class UsuarioExternoEmpleado_TO
    {
        public decimal CodEmpleado { get; set; }
        public decimal NumVinculacion { get; set; }
        public decimal CodVinculacionEstado { get; set; }
        /// <summary>
        /// Activo and RetiroConfirmado are strings, not booleans, and their accepted values are not
        /// checked here.
        /// </summary>
        public string Activo { get; set; }
        public string RetiroConfirmado { get; set; }
    }

    public class UsuarioExternoViewModel_TO
    {
        public string Entidad { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public string Nombre1 { get; set; }
        public string Nombre2 { get; set; }
        public string Apellido1 { get; set; }
        public string Apellido2 { get; set; }
        public string Celular { get; set; }
        public string Email { get; set; }
        public string Direccion { get; set; }
        public string NumeroDocumentoAFP { get; set; }
        /// <summary>
        /// CodEntidad sits beside the Entidad text, and nothing here derives one from the other, so
        /// the caller must fill both.
        /// </summary>
        public decimal CodEntidad { get; set; }
    }

    public class UsuarioExternoEmpleadoViewModel_TO
    {
        public string Entidad { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal CodTipoUsuarioExterno { get; set; }
        /// <summary>
        /// Modo is free text, and this class does not restrict its values.
        /// </summary>
        public string Modo { get; set; }
        public decimal CodMotivoAcceso { get; set; }
        public decimal CodEntidad { get; set; }
    }




}
