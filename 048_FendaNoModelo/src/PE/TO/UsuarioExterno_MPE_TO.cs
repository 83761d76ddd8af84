/*
 * Holds one external user record: document type and number, name parts, CELULAR, EMAIL, DIRECCION,
 * CLAVE, an ACTIVO string flag and a second NUMERODOCUMENTOAFP number. No validation happens here.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class UsuarioExterno_MPE_TO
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
        public string ACTIVO { get; set; }
        public string NUMERODOCUMENTOAFP { get; set; }
    }
}
