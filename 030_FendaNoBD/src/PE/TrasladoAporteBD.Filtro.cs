/*
 * Reads transfer records from the PrestacionTrasladoGalbedex_VPE set of the shared _contexto and
 * returns them as list items for search screens. Each query method starts from the whole set,
 * narrows it only by the filter values that are present, orders the rows by request date ascending
 * and maps each row to a flat item. The process search also limits rows to the current
 * Motor.Usuario unless the caller is a coordinator, while the distribution search fixes the state
 * code to 9. The private fund history call only passes its arguments on to
 * ObtenerHistoriaFondo_PrivadoPorCodPrestacion.
 */
using Dapper;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection.PortableExecutable;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class TrasladoAporteBD : BaseBD
    {
        #region Métodos de consulta

        public async Task<List<ProcesoTrasladoFiltroItem>> ConsultarProcesoTrasladoItem(TrasladoAporteFiltroViewModel filtro, bool usuarioCordinador)
        {
            // Filters are composed on the queryable, so nothing runs until ToListAsync and all
            // conditions reach the database as one query.
            var consulta = _contexto.PrestacionTrasladoGalbedex_VPE.AsQueryable();

            // Each filter applies only when its value is set; with CodEmpleado = 5 and all else
            // null, only rows with CODEMPLEADO 5 remain, plus the user clause below when it
            // applies.
            if (filtro.CodSolicitante.HasValue) consulta = consulta.Where(x => x.CODSOLICITANTE == filtro.CodSolicitante);
            if (filtro.CodEmpleado.HasValue) consulta = consulta.Where(x => x.CODEMPLEADO == filtro.CodEmpleado);
            if (filtro.CodTipoPrestacion.HasValue) consulta = consulta.Where(x => x.CODTIPOTRASLADO == filtro.CodTipoPrestacion);
            if (filtro.CodSubTipoPrestacion.HasValue) consulta = consulta.Where(x => x.CODSUBTIPOTRASLADO == filtro.CodSubTipoPrestacion);
            if (filtro.CodTipoTramite.HasValue) consulta = consulta.Where(x => x.CODTIPOTRAMITETRASLADO == filtro.CodTipoTramite);
            // Non-coordinators see only rows where they are the documents user or the
            // sustanciacion user; coordinators get every row that matches the other filters.
            if (!usuarioCordinador) consulta = consulta.Where(x => x.USUARIODOCUMENTOS == Motor.Usuario || x.USUARIOSUSTANCIACION == Motor.Usuario);

            // The projection runs in the database; note that FechaRespuesta is filled from
            // FECHARADICADO and Entidad from CODCONEXION.
            var ListaPrincipal = await consulta
                .Select(p => new ProcesoTrasladoFiltroItem
                {
                    CodPrestacion = p.CODPRESTACION,
                    CodEstadoPrestacion = p.CODESTADOPRESTACIONTRASLADO,
                    CodTipoTramite = p.CODTIPOTRAMITETRASLADO,
                    EstadoPrestacion = p.ESTADOPRESTACIONTRASLADO,
                    TipoTramite = p.TIPOTRAMITETRASLADO,
                    TipoPrestacion = p.TIPOTRASLADO,
                    SubTipoPrestacion = p.SUBTIPOTRASLADO,
                    CodSolicitante = p.CODSOLICITANTE,
                    Solicitante = p.SOLICITANTE,
                    CodEmpleado = p.CODEMPLEADO,
                    Empleado = p.EMPLEADO,
                    FechaSolicitud = p.FECHASOLICITUD,
                    FechaRespuesta = p.FECHARADICADO,
                    NumeroRadicado = p.NUMERORADICADO,
                    UsuarioValidacionDocumentos = p.USUARIODOCUMENTOS,
                    UsuarioSustanciacion = p.USUARIOSUSTANCIACION,
                    CodCertificado = p.CODCERTIFICADO,
                    FechaEntradaVigenciaEntidad = p.FECHAENTRADAVIGENCIAENTIDAD,
                    SemanasTraslado = p.SEMANASTRASLADO,
                    Termino = p.TERMINOS,
                    CodTermino = p.CODTERMINOS,
                    Entidad = p.CODCONEXION
                })
                .OrderBy(x => x.FechaSolicitud)
                .ToListAsync();

            // If no row matches, this is an empty list, not null.
            return ListaPrincipal;
        }
        /// <summary>
        /// Unlike the process search, there is no per-user restriction here; every result has state
        /// code 9.
        /// </summary>
        public async Task<List<TrasladosFiltroItem>> ConsultarTrasladosReparto(TrasladoRepartoFiltroViewModel filtro)
        {
            var consulta = _contexto.PrestacionTrasladoGalbedex_VPE.AsQueryable();

            // A null or empty Entidad leaves the connection code unfiltered.
            if (!string.IsNullOrEmpty(filtro.Entidad)) consulta = consulta.Where(x => x.CODCONEXION.Equals(filtro.Entidad));
            if (filtro.CodEmpleado.HasValue) consulta = consulta.Where(x => x.CODEMPLEADO.Equals(filtro.CodEmpleado));
            consulta = consulta.Where(x => x.CODESTADOPRESTACIONTRASLADO.Equals(9));

            // Whole rows are loaded here and mapped in memory afterwards, keeping the
            // FECHASOLICITUD order.
            var ListaDevuelta = await consulta
                .OrderBy(x => x.FECHASOLICITUD)
                .ToListAsync();

            var listaRetorno = new List<TrasladosFiltroItem>();
            foreach (var item in ListaDevuelta)
            {
                // UsuarioAsignado comes from USUARIOFOMAG, and CodEntidad is set to 0 for every
                // item regardless of the row's CODCONEXION.
                listaRetorno.Add(new TrasladosFiltroItem
                {
                    CodPrestacion = item.CODPRESTACION,
                    CodEmpleado = item.CODEMPLEADO,
                    Empleado = item.EMPLEADO,
                    CodSolicitante = item.CODSOLICITANTE,
                    Solicitante = item.SOLICITANTE,
                    TipoTraslado = item.TIPOTRASLADO,
                    SubTipoTraslado = item.SUBTIPOTRASLADO,
                    TipoTramite = item.TIPOTRAMITETRASLADO,
                    CodEstadoPrestacion = item.CODESTADOPRESTACIONTRASLADO,
                    EstadoPrestacion = item.ESTADOPRESTACIONTRASLADO,
                    Termino = item.TERMINOS,
                        UsuarioAsignado = item.USUARIOFOMAG,
                    CodEntidad = 0
                });
            }

            return listaRetorno;
        }
        /// <summary>
        /// The result, including how a null fechaDesde is treated, is whatever
        /// ObtenerHistoriaFondo_PrivadoPorCodPrestacion returns for the same arguments.
        /// </summary>
        public async Task<List<HistoriaFondoPrivado_M>> ConsultarHistoriaFondoPrivado(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            // other version: a HistoriaFondoPrivado_M set (CODPRESTACION, FECHA) no kept context has; the kept history is
            // PENSIONFONDOPRIVADO, read by ObtenerHistoriaFondo_PrivadoPorCodPrestacion (.Validaciones).
            return await ObtenerHistoriaFondo_PrivadoPorCodPrestacion(codPrestacion, fechaDesde);
            //var consulta = _contexto.HistoriaFondoPrivado_M.AsQueryable();
            //consulta = consulta.Where(x => x.CODPRESTACION == codPrestacion);
            //if (fechaDesde.HasValue)
            //    consulta = consulta.Where(x => x.FECHA >= fechaDesde);
            //var historia = await consulta.OrderBy(x => x.FECHA).ToListAsync();
            //return historia;
        }

        #endregion
    }
}
