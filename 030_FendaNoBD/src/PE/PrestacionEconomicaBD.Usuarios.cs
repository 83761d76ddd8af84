using FendaNo.BD.Contexto;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaBD
    {
        /// <summary>
        /// The user may take the case: active and with permission "U" on the object (as ObtenerUsuariosSED lists them).
        /// </summary>
        private bool ValidarUsuario(string usuario, string objeto, PEParticularContexto contextoParticular, bool validarExistenciaUsuario)
        {
            return !string.IsNullOrEmpty(usuario)
                && contextoParticular.UsuarioXObjeto_VPE.Any(x => x.INACTIVO == "N" && x.PERMISO == "U" && x.OBJETO == objeto && x.USUARIO == usuario);
        }

        /// <summary>
        /// The user exists in Usuario_MH (ObtenerUsuarioGalbedex).
        /// </summary>
        private async Task<bool> validarExistenciaUsuarioGalbedex(string usuario)
        {
            return usuario != null && await ObtenerUsuarioGalbedex(usuario) != null;
        }
    }
}
