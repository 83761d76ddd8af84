/*
 * Holds an external user's profile, keyed by CODTIPODOCUMENTO and NUMERODOCUMENTO, with names,
 * contact data, CLAVE, an ACTIVO flag and NUMERODOCUMENTOAFP. Every field apart from the key code
 * is a string with no checks.
 */
namespace FendaNo.Modelo.PE.PEParticular
{
    public class UsuarioExterno_MH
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

        
        public string CLAVE { get; set; }

        
        /// <summary>
        /// A string flag, not a bool, so its allowed values are set by the code that reads it.
        /// </summary>
        public string ACTIVO { get; set; }

        
        public string NUMERODOCUMENTOAFP { get; set; }
    }
}
