/*
 * Builds a filtered, ordered list of benefit-management records for one entity. It joins the
 * management view with the benefit table on benefit code, keeps rows of the given entity, and
 * projects each row into a FiltroOTItem_TO. It then adds optional criteria from the filter, the
 * current user and a list of allowed states, and runs the query.
 */
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace FendaNo.BD.PE.TO
{
    public partial class PrestacionOTBD_TO : BaseBD
    {

        /// <summary>
        /// Each criterion is added as another Where, so they combine with AND. Unset filter values
        /// add no condition. estadosValidos must not be null because Any is called on it.
        /// </summary>
        public List<FiltroOTItem_TO> CargarFiltro(PrestacionOTFiltroViewModel_TO filtro, bool validarUsuario, List<decimal> estadosValidos, decimal codEntidad, string cadenaConexion)
        {
            // The context is disposed when the block ends, so the query must run before the method
            // returns.
            using (PEParticularContexto db = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {

                List<PrestacionOTGest_MVPE> lstTemporal3 = db.PrestacionOTGest_MVPE.ToList();
                List<Prestacion_MPE> lstTemporal4 = db.Prestacion_MPE.ToList();
                List<PresOTOnOffCtrl_MPE> lstTemporal2 = db.PresOTOnOffCtrl_MPE.ToList();

                // Until ToList, q stays an unexecuted query, so every later Where is added to the
                // same database query.
                var q = db.PrestacionOTGest_MVPE.Join(db.Prestacion_MPE, p => p.CODPRESTACION, pr => pr.CODPRESTACION, (p, pr) => new { p, pr })
                    .Where(h => h.pr.CODENTIDAD == codEntidad)
                    .Select(h =>
                           new FiltroOTItem_TO()
                           {
                               CodPrestacion = h.p.CODPRESTACION,
                               CodEmpleado = h.p.CODEMPLEADO,
                               Empleado = h.p.EMPLEADO,
                               FechaSolicitud = h.p.FECHASOLICITUD,
                               CodEstadoPrestacion = h.p.CODESTADOPRESTACION,
                               Estado = h.p.ESTADO,
                               CodSolicitante = h.p.CODSOLICITANTE,
                               CodTipoSolicitante = h.p.CODTIPOSOLICITANTE,
                               TipoSolicitante = h.p.TIPOSOLICITANTE,
                               Solicitante = h.p.SOLICITANTE,
                               CodTipoPrestacion = h.p.CODTIPOPRESTACIONPADRE,
                               TipoPrestacion = h.p.PRESTACION,
                               CodSubTipoPrestacion = h.p.CODTIPOPRESTACION,
                               SubTipoPrestacion = h.p.TIPOPRESTACION,
                               TipoTramite = h.p.TIPOTRAMITE,
                               CodTerminos = h.p.CODTERMINOS,
                               Terminos = h.p.TERMINOS,
                               FechaRadicado = h.p.FECHARADICADO,
                               NumeroRadicado = h.p.NUMERORADICADO,
                               UsuarioDocumentos = h.p.USUARIODOCUMENTOS,
                               UsuarioSustanciacion = h.p.USUARIOSUSTANCIACION,
                               CodTipoTramite = h.p.CODTIPOTRAMITE,
                               OrdenTramite = h.p.ORDENTRAMITE,
                               CodPrestacionRef = h.p.CODPRESTACIONREF,
                               EstadoNotificacion = h.p.ESTADONOTIFICACION,
                               ActoFlujo = h.p.ACTOFLUJO
                           });

                if (filtro.CodSolicitante.HasValue) q = q.Where(x => x.CodSolicitante == filtro.CodSolicitante);

                if (filtro.CodEmpleado.HasValue) q = q.Where(x => x.CodEmpleado == filtro.CodEmpleado);

                // The projection stores CODTIPOPRESTACIONPADRE in CodTipoPrestacion, so the
                // parent-type filter compares against that field.
                if (filtro.CodTipoPrestacionPadre.HasValue) q = q.Where(x => x.CodTipoPrestacion == filtro.CodTipoPrestacionPadre);

                // The sub-type code sits in CodSubTipoPrestacion, which holds CODTIPOPRESTACION.
                if (filtro.CodTipoPrestacion.HasValue) q = q.Where(x => x.CodSubTipoPrestacion == filtro.CodTipoPrestacion);

                if (filtro.CodTipoTramite.HasValue) q = q.Where(x => x.CodTipoTramite == filtro.CodTipoTramite);

                if (filtro.CodEstadoPrestacion.HasValue) q = q.Where(x => x.CodEstadoPrestacion == filtro.CodEstadoPrestacion);

                if (filtro.CodTipoSolicitante.HasValue) q = q.Where(x => x.CodTipoSolicitante == filtro.CodTipoSolicitante);

                // This is an exact equality, so a stored time part must match the filter value
                // too.
                if (filtro.FechaRadicacion.HasValue) q = q.Where(x => x.FechaRadicado == filtro.FechaRadicacion);

                // Both null and empty strings skip this filter.
                if (!string.IsNullOrEmpty(filtro.NumeroRadicacion)) q = q.Where(x => x.NumeroRadicado == filtro.NumeroRadicacion);
                // A row passes if the current user is its documents user or its substantiation
                // user.
                if (validarUsuario) q = q.Where(x => x.UsuarioDocumentos == Motor.Usuario || x.UsuarioSustanciacion == Motor.Usuario);

                // For example, with {1, 2} only rows in state 1 or 2 remain. An empty list applies
                // no state restriction.
                if (estadosValidos.Any()) q = q.Where(x => estadosValidos.Contains(x.CodEstadoPrestacion));

                // Rows are ordered by OrdenTramite, and ties are broken by FechaSolicitud. ToList
                // runs the query while the context is still open.
                return q.OrderBy(x => x.OrdenTramite).ThenBy(x => x.FechaSolicitud).ToList();
            }
        }

    }
}
