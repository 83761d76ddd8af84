/*
 * A plain record with uppercase names. Every field except the decimal CODTIPODOCUMENTO is a
 * string, ACTIVO included, and UsuarioExternoViewModel has a counterpart for each of them except
 * CLAVE and ACTIVO.
 */
namespace EvbeLio.HG.Modelo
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
        public string ACTIVO { get; set; }
        public string NUMERODOCUMENTOAFP { get; set; }
    }
}
