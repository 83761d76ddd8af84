/*
 * Reads certification data for the PE area and returns it to callers without saving anything. Most
 * queries go through the EF Core context supplied by the Motor. Queries on an employee's work
 * situation and employment details use a new PEParticularContexto opened with the connection
 * string the caller passes. The one raw SQL query runs through a Dapper helper built on the
 * general connection string. Each method is a standalone query, so no call order is required once
 * the constructor has run.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.BD.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// Clase que interactúa con la BD para toda la parte de PE
    /// </summary>
    public class CertificacionBD : BaseBD
    {
        /// <summary>
        /// Taken from the Motor rather than created here, so it is shared with other users of that
        /// Motor. Queries below without AsNoTracking return entities that this shared context
        /// tracks.
        /// </summary>
        readonly CertificacionContexto _contexto;
        readonly DapperBD _dapperBD;
        public CertificacionBD(Motor motor) : base(motor)
        {
            _contexto = motor.CertificacionContexto;
            // Built once per instance on the general connection string, and passed to
            // CertificacionEstado for its raw SQL query.
            _dapperBD = new DapperBD(Motor, Motor.CadenaConexionGeneral);
        }
        #region Selección

        public async Task<List<Entidad_MH>> SeleccionarEntidades()
        {
            return await _contexto.Entidad_MH.ToListAsync();
        }

        public async Task<List<CertificacionFiltroItem>> FiltroAsync(CertificacionFiltroViewModel model, decimal codUsuario = 0)
        {
            // Only the date parts are compared, so both ends of the range are inclusive. A record
            // created late on FilEndDate still matches.
            IQueryable<CertificacionFiltroItem> certificacionInfo = _contexto.CertificacionFiltroItem.AsNoTracking()
                    .Where(x => x.FECCREACIO.Value.Date >= model.FilStartDate.Date
                    && x.FECCREACIO.Value.Date <= model.FilEndDate.Date);
            // Every later filter is chained as another Where, so all active conditions are
            // combined with AND in a single query.
            if (model.FilTipoDocumento != null)
            {
                certificacionInfo = certificacionInfo.Where(x => x.CODTIPOLABORAL == model.FilTipoDocumento);
            }
            // Limits results to the caller's own records only when codUsuario is above the
            // Administrador value and the entity type is Ninguno. Convert.ToDecimal turns a null
            // FilTipoEntidad into 0.
            if (codUsuario > Convert.ToDecimal(EmpleadoSpecial.Administrador)
                    && Convert.ToDecimal(model.FilTipoEntidad) == (decimal)TipoEntidadEntEnum.Ninguno)
            {
                certificacionInfo = certificacionInfo.Where(x => x.CODEUSUARIO == codUsuario);
            }
            if (model.FilTipoEntidad != null && Convert.ToDecimal(model.FilTipoEntidad) != (decimal)TipoEntidadEntEnum.Ninguno)
            {
                certificacionInfo = certificacionInfo.Where(x => x.CODTIPOENTIDAD == model.FilTipoEntidad);
            }
            if (model.FilIdEntidad != null && model.FilIdEntidad != "0" && model.FilIdEntidad != "Todos")
            {
                certificacionInfo = certificacionInfo.Where(x => x.CODENTIDAD == model.FilIdEntidad);
            }
            if (model.FilEstadoSelect != null && model.FilEstadoSelect != "Todos")
            {
                // FilEstadoSelect is a comma-separated list of numeric state codes. For example,
                // "3,5" becomes the list 3 and 5, which the query uses as a Contains check. An
                // empty segment such as "3,,5", or any non-numeric text, makes decimal.Parse throw
                // before the query runs.
                string[] filEstadoSelectArray = model.FilEstadoSelect.Split(',');
                List<decimal?> filEstadoSelectList = filEstadoSelectArray.Select(s => (decimal?)decimal.Parse(s)).ToList();
                certificacionInfo = certificacionInfo.Where(x => filEstadoSelectList.Contains(x.CODESTADOCERTIFICACION));
            }
            return await certificacionInfo.ToListAsync();
        }

        public async Task<Certificacion_M> SeleccionarCertificacion(decimal codCertificacion)
        {
            return await _contexto.Certificacion_M.AsNoTracking()
                .FirstOrDefaultAsync(x => x.CodCertificacion == codCertificacion);
        }

        public async Task<CertificacionEmpleado_MPP> SeleccionarEmpleado(decimal codCertificacion)
        {
            return await _contexto.CertificacionEmpleado_MPP
                .Where(x => x.CODCERTIFICACION == codCertificacion)
                .FirstOrDefaultAsync();
        }

        public async Task<Certificacion_MPP> CargarCertificacion(decimal codCertificacion)
        {
            return await _contexto.Certificacion_MPP
                .FirstOrDefaultAsync(x => x.CODCERTIFICACION == codCertificacion);
        }

        public async Task<List<CertificacionTiempo_MVPP>> ListaTiempoCertificacion(decimal codCertificacion, decimal codEstadoCertificacion)
        {
            // Only rows whose time state is one of these three ids are returned.
            var listaEstadoTiempo = new List<decimal>
            {
                (decimal)EstadoTiempoCertificacionEnum.EnTerminos.Id,
                (decimal)EstadoTiempoCertificacionEnum.PorVencer.Id,
                (decimal)EstadoTiempoCertificacionEnum.Vencida.Id
            };

            // The HasValue check drops rows with a null CODESTADOTIEMPO before Contains is applied
            // to the value.
            var resultado = await _contexto.CertificacionTiempo_MVPP.AsNoTracking()
                .Where(x => x.CODCERTIFICACION == codCertificacion 
                && x.CODESTADOCERTIFICACION == codEstadoCertificacion 
                && x.CODESTADOTIEMPO.HasValue && listaEstadoTiempo.Contains(x.CODESTADOTIEMPO.Value))
                .ToListAsync();
            return resultado;
        }

        /// <summary>
        /// Runs synchronously, unlike its neighbours, and its results stay tracked by the shared
        /// context.
        /// </summary>
        public List<Certificacion_MPP> SeleccionarXEmpleado(decimal codEmpleado)
        {
            return _contexto.Certificacion_MPP
                .Where(x => x.CODEMPLEADO == codEmpleado)
                .ToList();
        }

        public async Task<SituacionLaboral_VPP> SeleccionarSituacionLaboralEmpleado(decimal codEmpleado, string cadenaConexion)
        {
            // A separate context is opened on the caller's connection string for each call. The
            // await is inside the using block, so the context is disposed only after the query
            // finishes.
            using (var _plan = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return await _plan.SituacionLaboral_VPP
                    .Where(x => x.CODEMPLEADO == codEmpleado)
                    .FirstOrDefaultAsync();
            }
        }

        public async Task<VinculacionDet_MPP> SeleccionarVinculacionDet(decimal codEmpleado, string cadenaConexion)
        {
            // Only TIPOREG values 1 and 2 qualify, along with a non-null FECHAINI. Of those rows,
            // the one with the latest FECHAINILIQ is returned, or null if none match.
            List<decimal> TipoRegLista = new List<decimal> { 1, 2 };
            using (var _plan = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return await _plan.VinculacionDet_MPP
                    .Where(x => x.CODEMPLEADO == codEmpleado
                    && x.FECHAINI != null
                    && TipoRegLista.Contains(x.TIPOREG))
                    .OrderByDescending(x => x.FECHAINILIQ)
                    .FirstOrDefaultAsync();
            }
        }

        public async Task<List<HistoriaLabConsolidada_M>> SeleccionarHistoriaLabConsolidadaXEmpleado(decimal codEmpleado)
        {
            return await _contexto.HistoriaLabConsolidada_M
                .Where(x => x.CODEMPLEADO == codEmpleado)
                .ToListAsync();
        }

        public async Task<List<HistoriaSalConsolidada_M>> SeleccionarHistoriaSalConsolidadaXEmpleado(decimal codEmpleado)
        {
            return await _contexto.HistoriaSalConsolidada_M
                .Where(x => x.CODEMPLEADO == codEmpleado)
                .ToListAsync();
        }

        public async Task<List<CertificacionDocumento_M>> SeleccionarDocumentosCertificacion(decimal codCertificacion)
        {
            return await _contexto.CertificacionDocumento_M
                .Where(x => x.CodCertificacion == codCertificacion)
                .ToListAsync();
        }

        public async Task<CertificacionDocumento_M> SeleccionarDocumentoCertificacion(decimal codCertificacion, decimal codTipodocumento)
        {
            return await _contexto.CertificacionDocumento_M
                .FirstOrDefaultAsync(x => x.CodCertificacion == codCertificacion && x.CodTipodocumento == codTipodocumento);
        }

        public async Task<List<LogProcesoCertificacion_M>> SeleccionarProcesoCertificacion(decimal codCertificacion)
        {
            return await _contexto.LogProcesoCertificacion_M
                .Where(x => x.CodCertificado == codCertificacion)
                .ToListAsync();
        }
        #endregion

        private static string CertificacionEstado(int codEstadoCertificacion, DateTime fecha, DapperBD dapperBD)
        {
            // The state code and the date, formatted as dd/MM/yy, are placed directly into the SQL
            // text. Among rows whose DIAS is not above the DIASHABILES_FH value, ordering by
            // distance picks the largest DIAS. For example, with DIAS values 0, 5 and 10 and a
            // computed value of 7, only 0 and 5 qualify, and 5 wins with a distance of 2.
            string sqlQuery = $@"
    SELECT ET.ESTADOTIEMPO
    FROM CERTIFICACIONTIEMPO_TPP CT
    INNER JOIN ESTADOTIEMPO_TPE ET ON CT.CODESTADOTIEMPO = ET.CODESTADOTIEMPO
    WHERE CT.CODESTADOCERTIFICACION = {codEstadoCertificacion}
    AND DIASHABILES_FH(TO_DATE('{fecha.ToString("dd/MM/yy")}', 'DD/MM/RRRR'), SYSDATE, 1) >= CT.DIAS
    ORDER BY ABS(DIASHABILES_FH(TO_DATE('{fecha.ToString("dd/MM/yy")}', 'DD/MM/RRRR'), SYSDATE, 1) - CT.DIAS) ASC
    FETCH FIRST 1 ROWS ONLY";
            // Result blocks the calling thread until the query completes.
            var estadoCertificacion = dapperBD.SeleccionarRegistro<string>(sqlQuery).Result;
            // When no row qualifies, or the state text is empty, the method falls back to "En
            // términos".
            return string.IsNullOrEmpty(estadoCertificacion) ? "En términos" : estadoCertificacion;
        }
    }
}
