/*
 * Pairs one UsuarioExterno_MH with one UsuarioExternoEmpleado_MH; both start null.
 */
using FendaNo.Modelo.PE.PEParticular;

namespace FendaNo.Modelo.HG.TO
{
    public class UsuarioExterno_M_TO
    {

        public UsuarioExterno_MH UsuarioExterno { get; set; }
        public UsuarioExternoEmpleado_MH UsuarioExternoEmpleado { get; set; }



    }
}
