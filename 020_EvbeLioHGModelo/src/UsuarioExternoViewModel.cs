/*
 * Declares two flat models with PascalCase names. UsuarioExternoViewModel has every field of
 * UsuarioExterno_MH except CLAVE and ACTIVO, plus Entidad. UsuarioExternoEmpleadoViewModel has
 * every field of UsuarioExternoEmpleado_MH, plus Entidad and Modo. The shared fields match by name
 * apart from case, so converting between these types copies them one by one.
 */
namespace EvbeLio.HG.Modelo
{
   public class UsuarioExternoViewModel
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

    }

    public class UsuarioExternoEmpleadoViewModel
    {
        public string Entidad { get; set; }
        public decimal CodTipoDocumento { get; set; }
        public string NumeroDocumento { get; set; }
        public decimal CodEmpleado { get; set; }
        public decimal CodTipoUsuarioExterno { get; set; }
        public string Modo { get; set; }
        public decimal CodMotivoAcceso { get; set; }
    }
    
}
