/*
 * Runs the claim-file search that CargarFiltroQuery builds, in two ways: as a list of
 * ExpedienteFiltroItem rows and as a row count. Both methods pass the same filter, coordinator
 * flag and user, so the total describes the same set the list returns.
 */
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaBD
    {
        /// <summary>
        /// Claim files of the search (PrestacionEconomicaPrc.CargarFiltroAsync), over CargarFiltroQuery.
        /// </summary>
        public async Task<List<ExpedienteFiltroItem>> CargarFiltroAsync(ExpedienteFiltroViewModel filtro, bool esCoordinador, string usuario)
        {
            // The Select is composed onto the query before ToListAsync, so only the mapped columns
            // are read. Several columns change name on the way: NUMERONURF becomes NumeroRadicado,
            // ORDENFOMAG becomes OrdenGalbedex, and TIPOPRESTACIONPADRE becomes
            // GenericoPrestacion.
            return await CargarFiltroQuery(filtro, esCoordinador, usuario).Select(x => new ExpedienteFiltroItem
            {
                CodEntidad = x.CODENTIDAD,
                CodPrestacionEconomica = x.CODPRESTACIONECONOMICA,
                NumeroRadicado = x.NUMERONURF,
                FechaRadicado = x.FECHANURF,
                Docente = x.EMPLEADO,
                TipoTramite = x.TIPOTRAMITE,
                GenericoPrestacion = x.TIPOPRESTACIONPADRE,
                PrestacionPrincipal = x.TIPOPRESTACION,
                EstadoTramite = x.ESTADOPRESTACION,
                Valor = x.VALOR,
                OrdenGalbedex = x.ORDENFOMAG,
                FechaOrden = x.FECHAORDEN,
                ConsultaRNEC = x.CONSULTA_RNEC,
                CodEstadoDocRNEC = x.CODESTADODOC_RNEC,
                CodEstadoPrestacion = x.CODESTADOPRESTACION,
                CodTipoDocumento = x.CODTIPODOCUMENTO,
                CodPrestacionEstadoTramite = x.CODPRESTACIONESTADOTRAMITE,
                PrestacionEstadoTramite = x.PRESTACIONESTADOTRAMITE
            }).ToListAsync();
        }

        public async Task<decimal> CargarTotalFiltroAsync(ExpedienteFiltroViewModel filtro, bool esCoordinador, string usuario)
        {
            // CountAsync returns an int, which widens to decimal implicitly. The count runs as its
            // own query, so rows changed between the two calls can make the total and the list
            // disagree.
            return await CargarFiltroQuery(filtro, esCoordinador, usuario).CountAsync();
        }
    }
}
