/*
 * Reports whether the TipoOTXTipoTramite_MPE row for a tramite type and prestacion type pair has
 * its VALIDACERT flag set to "S".
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.PE
{
    public partial class PrestacionSXMBD : BaseBD
    {
        public async Task<bool> ValidarExigeCertificado(decimal codTipoTramite, decimal codTipoPrestacion)
        {
            var valor = await _contexto.TipoOTXTipoTramite_MPE.Where(x => x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite).ToListAsync();
            // No matching rows gives false; otherwise only the first row's flag counts.
            if (valor.Any() && valor.FirstOrDefault().VALIDACERT == "S")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
