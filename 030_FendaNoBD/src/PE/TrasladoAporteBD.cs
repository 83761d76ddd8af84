/*
 * Data access for contribution transfers (Traslado) and related benefit records, built on the
 * _contexto and _ahContexto contexts inherited from BaseBD. Most queries read from _contexto. The
 * adjustment-table lookups open their own PEParticularContexto from a caller-supplied connection
 * string and Motor.Settings. Step changes go to avanzarEstadoPrestacion, and the filtered transfer
 * list goes to ConsultarTrasladosReparto. Reassigning a user first checks that the assignment row
 * exists, then loads it, edits it and saves it through _contexto.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class TrasladoAporteBD : BaseBD
    {
        /// <summary>
        /// codTraslado is matched against CODPRESTACION. Returns null when no document of that type
        /// exists for the benefit.
        /// </summary>
        public TrasladoDocumento_MPE SeleccionarDocumento(decimal codTraslado, decimal codTipoDocumento)
        {
            return _contexto.TrasladoDocumento_MPE.FirstOrDefault(x => x.CODPRESTACION == codTraslado && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
        }

        //HISTORIA DE SALUD
        public async Task<List<HistoriaSalConsolidada_MPP>> SeleccionarListaXEmpleado(decimal codEmpleado)
        {
            // Because the query is a FormattableString, FromSql sends codEmpleado as a database
            // parameter instead of pasting it into the SQL text. Rows come back newest date first.
            FormattableString query = $"SELECT * FROM HistoriaSalConsolidada_MPP WHERE CODEMPLEADO = {codEmpleado} ORDER BY FECHA DESC";
            var lstHistoria = await _contexto.HistoriaSalConsolidada_MPP.FromSql(query).ToListAsync();
            // An employee with no history throws SinHistoriaException instead of returning an
            // empty list, so callers must catch it.
            if (lstHistoria.Count == 0)
            {
                throw new SinHistoriaException();
            }
            else
            {
                return lstHistoria;
            }
        }

        public async Task<List<EstadoHistoriaSal_MPP>> SeleccionarEstadoHistoriaSal()
        {
            return await _contexto.EstadoHistoriaSal_MPP.ToListAsync();
        }

        /// <summary>
        /// Gives the next observation number as the current maximum plus one, or 1 when the table
        /// is empty. For example, a maximum of 41 yields 42.
        /// </summary>
        private decimal ObtenerConsecutivoObservacion()
        {
            decimal consecutivo = 0;
            // The Any check is needed because Max over zero rows has no value to return.
            if (_contexto.PrestacionDocObs_MPE.Any())
                consecutivo = _contexto.PrestacionDocObs_MPE.Max(x => x.CODPRESTACIONDOCOBS);

            return consecutivo + 1;
        }

        //TABLAS AJUSTE (PESIONADOS)
        public VinculacionDet_MPP ObtenerVinculacionDet(decimal numVinculacion, decimal vinculacionDet, string cadenaConexion)
        {

            // A short-lived context is opened on the given connection string and disposed when the
            // method returns. FirstOrDefault runs the query before that happens.
            using (PEParticularContexto catalogoContext = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return catalogoContext.VinculacionDet_MPP.Where(x => x.NUMVINCULACION == numVinculacion
                       && x.VINCULACIONDET == vinculacionDet).FirstOrDefault();
            }
        }

        public VariableEsquema_MCL ObtenerVinculacionDet(string variable, DateTime fechaCorte, decimal codEsquema, string cadenaConexion)
        {

            using (PEParticularContexto catalogoContext = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // Keeps rows with no scheme or the given scheme, and with no end date or one on or
                // after the cutoff. Among these, the earliest FECHAINI wins. With a cutoff of
                // 2024-06-30, a row ending 2024-01-31 is skipped.
                return catalogoContext.VariableEsquema_MCL.Where(x => x.CODVARIABLE == variable &&
                        (x.CODESQUEMA == null || x.CODESQUEMA == codEsquema) &&
                        (x.FECHAFIN == null || x.FECHAFIN >= fechaCorte)).OrderBy(x => x.FECHAINI).FirstOrDefault();
            }
        }

        public TablaAjusteDet_MCL ObtenerIPC(DateTime fechaCorte, string cadenaConexion)
        {
            using (PEParticularContexto catalogoContext = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // Only the year of fechaCorte is used, so 2024-06-30 matches PERIODO 2024. The
                // first row found is returned, or null if there is none.
                return catalogoContext.TablaAjusteDet_MCL.Where(x => x.PERIODO == fechaCorte.Year).FirstOrDefault();
            }
        }

        public Entidad_MH ObtenerInformacionEntidad(decimal codEntidad)
        {
            return _contexto.Entidad_MH.Where(x => x.CODENTIDAD == codEntidad).FirstOrDefault();
        }

        // APORTES

        public async Task<List<ProcesoPrestacionTraslado_MPE>> SeleccionarProcesoPaso(decimal codPrestacion)
        {
            return await _contexto.ProcesoPrestacionTraslado_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
        }




        public async Task MoverProcesoTraslado(decimal codPrestacion,
                                       decimal codProcesoPrestacionActual,
                                       decimal codEstadoPasoActual,
                                       decimal codProcesoPasoNuevo,
                                       decimal codPrestacionEstadoNuevo,
                                       string obs)
        {
            // Forwards every argument unchanged, in the same order, to avanzarEstadoPrestacion,
            // which carries out the step change.
            await avanzarEstadoPrestacion(codPrestacion, codProcesoPrestacionActual, codEstadoPasoActual, codProcesoPasoNuevo, codPrestacionEstadoNuevo, obs);
        }



        /// <summary>
        /// The procedure call is not run here, so the result is exactly what
        /// ConsultarTrasladosReparto returns for this filter.
        /// </summary>
        public async Task<List<TrasladosFiltroItem>> CargarFiltroRepartoTrasladoAsync(TrasladoRepartoFiltroViewModel filtro)
        {
            // Each filter field goes to the procedure as a parameter. Their order here must match
            // the procedure's parameter order.
            // other version: the procedure's 13 filter fields and a TrasladosFiltroItem set no kept model/context has;
            // the same work over the kept filter is ConsultarTrasladosReparto (.Filtro).
            return await ConsultarTrasladosReparto(filtro);
            //return await _contexto.TrasladosFiltroItem.FromSql($"call QRY_TRASLADOS_REPARTO({filtro.ESTADOPRESTACION},{filtro.TIPODOCIDENTIDAD},{filtro.NUMDOCUMENTO},{filtro.CODEMPLEADO},{filtro.DESDERADICACION},{filtro.HASTARADICACION},{filtro.DESDENOVEDAD},{filtro.HASTANOVEDAD},{filtro.CODENTIDAD},{filtro.CODTIPOPROCESO},{filtro.CODPROCESOTRASLADO},{filtro.USUARIOPASO},{filtro.USUARIOASIGNADO})").ToListAsync();
        }

        //ASIGNACION INDIVIDUAL
        public async Task<bool> ValidarUsuarioRolxPrestacionEstado(string rolUsuario, string usuarioAsignado)
        {
            // Queries _ahContexto, not _contexto. Returns true if any row pairs that role with
            // that user.
            return await _ahContexto.RolUsuario_MH.AnyAsync(x => x.ROL == rolUsuario && x.USUARIO == usuarioAsignado);
        }

        public async Task ActualizarUsuarioAsignadoTraslado(decimal codPrestacion, int codTrasladoAsignacion, string usuarioAsignado)
        {
            // A missing assignment stops the update with an ApplicationException before anything
            // is loaded or changed.
            var existeData = await ExisteAsignacionTraslado(codPrestacion, codTrasladoAsignacion);
            if (!existeData)
                throw new ApplicationException($"No se encuentra asignación registrada");

            var asignacion = await ObtenerActualAsignacionTraslado(codPrestacion, codTrasladoAsignacion);
            // The loaded row is edited in place: new user, current local time and Motor.Usuario as
            // the assigner. SaveChangesAsync on the same context then writes all three fields.
            asignacion.USUARIO = usuarioAsignado;
            asignacion.FECHA = DateTime.Now;
            asignacion.USUARIOASIGNA = Motor.Usuario;
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// codBonoAsignacion is compared to CODTRASLADOASIGNACION, so both lookups key on
        /// prestación plus assignment code.
        /// </summary>
        private async Task<bool> ExisteAsignacionTraslado(decimal codPrestacion, int codBonoAsignacion)
        {
            return await _contexto.TrasladoAsignacionDet_MPE
                               .AnyAsync(x => x.CODPRESTACION == codPrestacion &&
                               x.CODTRASLADOASIGNACION == codBonoAsignacion);
        }

        /// <summary>
        /// Returns null when no row matches. ActualizarUsuarioAsignadoTraslado calls
        /// ExisteAsignacionTraslado first, so it never receives null here.
        /// </summary>
        private async Task<TrasladoAsignacionDet_MPE> ObtenerActualAsignacionTraslado(decimal codPrestacion, int codBonoAsignacion)
        {
            return await _contexto.TrasladoAsignacionDet_MPE
                              .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion &&
                              x.CODTRASLADOASIGNACION == codBonoAsignacion);
        }
    }
}
