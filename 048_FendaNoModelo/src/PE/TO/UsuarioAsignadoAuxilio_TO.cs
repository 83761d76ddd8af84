/*
 * Wraps a single USUARIO string with no other data or checks.
 */
using System.Data.SqlTypes;


namespace FendaNo.Modelo.PE.TO
{
    public class UsuarioAsignadoAuxilio_TO
    {
        public string USUARIO { get; set; }
    }
}
