/*
 * Holds a USUARIO string and three nullable strings; Usuario_MFM has the same fields plus two
 * more.
 */
namespace FendaNo.Modelo.FM.TO
{
    public class Usuario_MFM_TO
    {
        public string USUARIO { get; set; }
        public string? INACTIVO { get; set; }
        public string? ESTADO { get; set; }
        public string? DESCRIPCIONUSUARIO { get; set; }
    }
}
