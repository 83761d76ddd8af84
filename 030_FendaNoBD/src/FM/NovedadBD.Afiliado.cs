/*
 * Looks up one affiliate by document number and document type code, returning the first match, or
 * null when none matches.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;
using Dapper;


namespace FendaNo.BD.FM
{
    public partial class NovedadBD : BaseBD
    {
        public async Task<Afiliado_M> SeleccionarPorDocumentoAsync(string numDoc, decimal codTipoDoc)
        {
            // Only rows whose CODTIPOAFILIADO is 1 or 4 can match, so other affiliate types are
            // skipped.
            return await _FMContexto.Afiliado_M.FirstOrDefaultAsync(x => x.NUMERODOCUMENTO == numDoc && x.CODTIPODOCUMENTO == codTipoDoc && (x.CODTIPOAFILIADO == 1 || x.CODTIPOAFILIADO == 4));
        }
    }
}
