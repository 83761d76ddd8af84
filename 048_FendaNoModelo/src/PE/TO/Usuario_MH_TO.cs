/*
 * Holds a USUARIO name, an INACTIVO string flag and a description text.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class Usuario_MH_TO
    {
        public string USUARIO { get; set; }
        public string INACTIVO { get; set; }
        public string DESCRIPCIONUSUARIO { get; set; }
    }
}
