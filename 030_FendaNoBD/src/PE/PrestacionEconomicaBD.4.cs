/*
 * Reads pension and aid benefit records through the shared EF Core context `_contexto`, and
 * updates one aid response. Most methods filter a single entity set by a benefit code. They either
 * return the first match, or null when nothing matches, or an ordered list, which is empty rather
 * than null when nothing matches. The response search starts from an unfiltered query and adds one
 * Where clause for each criterion that is filled in, then runs the whole query once.
 * `EditarRespuestaAsync` marks chosen columns of a caller-supplied `RespuestaAuxilio` as modified
 * and saves through the same context that every read here uses.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Dapper;
using FendaNo.Modelo.PE;
using FendaNo.BD.Contexto;
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaBD :  BaseBD
    {
        #region PENSIONES
        /// <summary>
        /// Obtiene una solicitud de prestación para mostrar en el filtro de pensiones
        /// </summary>
        /// <param name="codProcesoPrestacionPension"></param>
        /// <returns></returns>
        public PrestacionPensionGalbedex_VPE SeleccionarFiltroPension(decimal codProcesoPrestacionPension)
        {
           // `FirstOrDefault` yields null when no view row has this benefit code, so callers must
           // handle a missing result.
           return _contexto.PrestacionPensionGalbedex_VPE.FirstOrDefault(x => x.CODPRESTACION == codProcesoPrestacionPension);

        }


        /// <summary>
        /// Obtiene la historia laboral consolidada por empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public List<HistoriaLabConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado)
        {
            // `ToList` runs the query at once; an employee with no consolidated rows gives an
            // empty list.
            return _contexto.HistoriaLabConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }
        /// <summary>
        /// Obtiene los estados de la historia laboral
        /// </summary>
        /// <returns></returns>
        public List<EstadoHistoriaLab_MPP> SeleccionarEstadoLista()
        {
            // No filter and no ordering are applied, so the whole state table comes back in
            // whatever order the database returns it.
            return _contexto.EstadoHistoriaLab_MPP.ToList();
        }
        /// <summary>
        /// Obtiene la lista de logs para pensiones
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public List<LogProcesoPension_MPE> SeleccionarLogProcesoPension(decimal codPrestacion)
        {            
            // Entries are sorted ascending by process code, so the list reads in that code order
            // rather than in insertion or date order.
            return _contexto.LogProcesoPension_MPE.Where(x => x.CODPRESTACION.Equals(codPrestacion)).OrderBy(x=>x.CODPROCESOPRESTACIONPENSION).ToList();       
        }
        /// <summary>
        /// Returns the bonus process log for a benefit, sorted ascending by
        /// `CODPROCESOPRESTACIONBONO`; the result is empty when there are no entries.
        /// </summary>
        public List<LogProcesoBono_MPE> SeleccionarLogProcesoBono(decimal codPrestacion)
        {           
            var res = _contexto.LogProcesoBono_MPE.Where(x => x.CODPRESTACION.Equals(codPrestacion)).OrderBy(x=>x.CODPROCESOPRESTACIONBONO).ToList();
            return res;
        }
        /// <summary>
        /// Returns the ruling process log for a benefit, ordered by `CODPROCESO`.
        /// </summary>
        public List<LogProcesoFallo_MPE> SeleccionarLogProcesoFallo(decimal codPrestacion)
        {
            var res = _contexto.LogProcesoFallo_MPE.Where(x => x.CODPRESTACION.Equals(codPrestacion)).OrderBy(x=>x.CODPROCESO).ToList();
            return res;
        }
        /// <summary>
        /// The argument is compared against `CODCONCILIACION`, not a benefit column, so the value
        /// passed in is used as a conciliation code.
        /// </summary>
        public List<LogProcesoConciliacion_MPE> SeleccionarLogProcesoConciliacion(decimal codPrestacion)
        {
            var res = _contexto.LogProcesoConciliacion_MPE.Where(x => x.CODCONCILIACION.Equals(codPrestacion)).OrderBy(x=>x.CODPROCESO).ToList();
            return res;
        }
        /// <summary>
        /// Returns the transfer process log for a benefit, sorted ascending by
        /// `CODPROCESOPRESTACIONTRASLADO`.
        /// </summary>
        public List<LogProcesoTraslado_MPE> SeleccionarLogProcesoTraslado(decimal codPrestacion)
        {
            var res = _contexto.LogProcesoTraslado_MPE.Where(x => x.CODPRESTACION.Equals(codPrestacion)).OrderBy(x=>x.CODPROCESOPRESTACIONTRASLADO).ToList();
            return res;
        }
        #endregion

        /// <summary>
        /// Returns the aid process log for a benefit, sorted ascending by `CODPROCESOPRESTACION`,
        /// as a materialized list.
        /// </summary>
        public List<LogProcesoAuxilio_MPE> SeleccionarLogProcesoAuxilio(decimal codPrestacion)
        {
            return _contexto.LogProcesoAuxilio_MPE
                .Where(x => x.CODPRESTACION.Equals(codPrestacion))
                .OrderBy(x=>x.CODPROCESOPRESTACION)
                .ToList();
        }

        /// <summary>
        /// Finds the aid document-criterion row that matches all four keys at once (benefit,
        /// document type, criterion and phase), or null; if several rows match, which one comes
        /// back is not fixed.
        /// </summary>
        private PresDocAuxCriterio_MPE SeleccionarDocumentoCriterioAuxilio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            return _contexto.PresDocAuxCriterio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion
                                                                        && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                                                                        && x.CODCRITERIODOCUMENTO == codCriterio
                                                                        && x.FASE == fase);
        }
        /// <summary>
        /// Same four-key lookup as the aid version, but over the pension document-criterion set.
        /// </summary>
        private PresDocPenCriterio_MPE SeleccionarDocumentoCriterioPensiones(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            return _contexto.PresDocPenCriterio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion
                                                                        && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                                                                        && x.CODCRITERIODOCUMENTO == codCriterio
                                                                        && x.FASE == fase);
        }

        /// <summary>
        /// Obtiene los datos de una Prestacion
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns>Objeto Prestacion_MPE</returns>
        /// <fecha>16/04/2025</fecha>
        public async Task<Prestacion_MPE> SeleccionarPrestacion(decimal codPrestacion)
        {
            // `FindAsync` searches by primary key and can return an entity already tracked by this
            // context without a query; it yields null when there is no such key.
            var prestacion = await _contexto.Prestacion_MPE.FindAsync(codPrestacion);

            return prestacion;
        }


        /// <summary>
        /// Obtiene asincronamente los resultados para la busqueda del filtro de respuesta de los auxilios
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns>Lista con los resultados de la busqueda en el filtro de respuestas</returns>
        /// <fecha>30/04/2025</fecha>
        public async Task<List<RespuestaAuxiliosFiltroItem>> CargarFiltroRespuestaAuxiliosAsync(RespuestaAuxiliosFiltroViewModel filtro)
        {
            // Every filter below is appended to this query, so criteria combine with AND; a filter
            // with nothing filled in returns every row.
            var query = _contexto.RespuestaAuxiliosFiltro.AsQueryable();

            // Both date bounds are inclusive, and either one may be given alone, which leaves that
            // side of the range open.
            if (filtro.FechaInicioSolicitud.HasValue)
                query = query.Where(x => x.FechaSolicitud >= filtro.FechaInicioSolicitud.Value);

            if (filtro.FechaFinalSolicitud.HasValue)
                query = query.Where(x => x.FechaSolicitud <= filtro.FechaFinalSolicitud.Value);

            // The criterion applies only when both the selected object and its `DES_VALOR` are
            // present; the match is exact, not partial.
            if (filtro.TipoDocumento != null && !string.IsNullOrEmpty(filtro.TipoDocumento.DES_VALOR))
                query = query.Where(x => x.TipoDocumentoBeneficiario == filtro.TipoDocumento.DES_VALOR);

            // `Contains` is a substring match, so for example "123" also matches an identification
            // number such as "9912345".
            if (!string.IsNullOrEmpty(filtro.NroIdentificacion))
                query = query.Where(x => x.NroIdentificacion.Contains(filtro.NroIdentificacion));

            if (!string.IsNullOrEmpty(filtro.PrimerApellido))
                query = query.Where(x => x.PrimerApellido.Contains(filtro.PrimerApellido));

            if (!string.IsNullOrEmpty(filtro.SegundoApellido))
                query = query.Where(x => x.SegundoApellido.Contains(filtro.SegundoApellido));

            // The single name input is searched as a substring of the full name, so it matches any
            // part of it.
            if (!string.IsNullOrEmpty(filtro.Nombre))
                query = query.Where(x => x.NombreCompleto.Contains(filtro.Nombre));

            if (filtro.TipoSolicitud != null && !string.IsNullOrEmpty(filtro.TipoSolicitud.DES_VALOR))
                query = query.Where(x => x.TipoSolicitud == filtro.TipoSolicitud.DES_VALOR);

            if (filtro.Subtipo != null && !string.IsNullOrEmpty(filtro.Subtipo.DES_VALOR))
                query = query.Where(x => x.NomSubtipoPrestacion == filtro.Subtipo.DES_VALOR);

            // A non-empty list becomes an IN-style membership test; a null or empty list adds no
            // filter at all rather than excluding every row.
            if (filtro.Resultados != null && filtro.Resultados.Count > 0)
                query = query.Where(x => filtro.Resultados.Contains(x.NomPrestacionResultado));

            if (filtro.Estados != null && filtro.Estados.Count > 0)
                query = query.Where(x => filtro.Estados.Contains(x.Estado));

            if (filtro.Ambitos != null && filtro.Ambitos.Count > 0)
                query = query.Where(x => filtro.Ambitos.Contains(x.NomAmbito));

            // Filters by company category only when a value is supplied; it is compared against
            // `CODCatEmpresa` by equality.
            if (filtro.CategoryProfile != null)
                query = query.Where(x => x.CODCatEmpresa == filtro.CategoryProfile.Value);

            // Fund payment dates use the same inclusive, open-ended range logic as the request
            // dates.
            if (filtro.FechaInicioFondo.HasValue)
                query = query.Where(x => x.FechaPagoFondo >= filtro.FechaInicioFondo.Value);

            if (filtro.FechaFinalFondo.HasValue)
                query = query.Where(x => x.FechaPagoFondo <= filtro.FechaFinalFondo.Value);

            // The database is queried only here, once, with every accumulated condition.
            var resultado = await query.ToListAsync();

            return resultado;
        }

        /// <summary>
        /// Obtiene asincronamente la informacion de la cabecera podra la transaccion de respuesta de auxiliios (datos del solicitante)
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns>Objeto RespuestaAuxilioEncabezado con la informacion de la cabecera para la respuesta de auxilios</returns>
        /// <fecha>05/04/2025</fecha>
        public async Task<RespuestaAuxilioEncabezado> CargarEncabezadoAsync(decimal codPrestacion)
        {
            // No ordering is applied, so if several header rows share the benefit code, which one
            // comes back is not fixed; none gives null.
            var encabezado = await _contexto.RespuestaAuxilioEncabezado.FirstOrDefaultAsync(x=> x.CODPRESTACION.Equals(codPrestacion));

            return encabezado;
        }   
        
        /// <summary>
        /// Actualiza de manera asincrona la repuesta del auxilio
        /// </summary>
        /// <param name="respuesta"></param>
        /// <fecha>09/05/2025</fecha>
        public async Task EditarRespuestaAsync(RespuestaAuxilio respuesta)
        {
            // Nullable fields are written only when they hold a value, so a null coming from the
            // caller leaves the stored column unchanged instead of clearing it.
            if(respuesta.FECHAENVIOFONDOS.HasValue) _contexto.Entry(respuesta).Property(x => x.FECHAENVIOFONDOS).IsModified = true;
            if (respuesta.VALORTOTAL.HasValue) _contexto.Entry(respuesta).Property(x => x.VALORTOTAL).IsModified = true;
            if (respuesta.NUMRESOLUCION.HasValue) _contexto.Entry(respuesta).Property(x => x.NUMRESOLUCION).IsModified = true;
            if (respuesta.FECHARESOLUCION.HasValue) _contexto.Entry(respuesta).Property(x => x.FECHARESOLUCION).IsModified = true;
            // An empty or null observation is skipped, so the stored observation cannot be blanked
            // through this method.
            if (!string.IsNullOrEmpty(respuesta.OBSERVACION)) _contexto.Entry(respuesta).Property(x => x.OBSERVACION).IsModified = true;
            // The response date and user are always marked, whatever their values, so every call
            // records who answered and when.
            _contexto.Entry(respuesta).Property(x => x.FECHARESPUESTA).IsModified = true;
            _contexto.Entry(respuesta).Property(x => x.USUARIORESPUESTA).IsModified = true;

            // `SaveChangesAsync` writes every pending change tracked by the shared context, not
            // only the properties marked above.
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Obtiene un resultado espesifico de auxilio por medio del tipo de subpresentacion y el resultado de la prestacion
        /// </summary>
        /// <param name="CodSubtipoPrestacion"></param>
        /// <param name="CodPrestacionResultado"></param>
        /// <returns>Objeto AuxilioResultado_MPE</returns>
        /// <fecha>09/05/2025</fecha>
        public async Task<AuxilioResultado_MPE> SeleccionarAuxilioResultadoAsync(decimal CodSubtipoPrestacion, decimal CodPrestacionResultado)
        {
            // Looks up the aid result configured for one subtype and result pair; it gives null
            // when that combination has no row.
            var auxilioResultado = await _contexto.AuxilioResultado_MPE.FirstOrDefaultAsync(x => x.COD_SUBTIPOPRESTACION.Equals(CodSubtipoPrestacion)
                                                                                            && x.COD_PRESTACIONRESULTADO.Equals(CodPrestacionResultado));

            return auxilioResultado;
        }

        /// <summary>
        /// Obtiene el auxilio de respuesta de manera asincrona
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns>Objeto RespuestaAuxilio</returns>
        /// <fecha>09/05/2025</fecha>
        public async Task<RespuestaAuxilio> SeleccionarAuxilioRespuestaAsync(decimal codPrestacion)
        {
            // Returns the stored response for a benefit, or null when none exists yet.
            var respuesta = await _contexto.RespuestaAuxilio.FirstOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));

            return respuesta;
        }

        /// <summary>
        /// Obtiene los datos de la pension reconocida mediante el codigo de la prestacion
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns>Objeto PrestacionReconocidaXAuxilio</returns>
        /// <fecha>13/05/2025</fecha>
        public async Task<PrestacionReconocidaXAuxilio> CargarPrestacionReconocida(decimal codPrestacion)
        {
            // Loads the recognized benefit linked to this aid request; it gives null when nothing
            // is linked.
            var prestacion = await _contexto.PrestacionReconocidaXAuxilio.FirstOrDefaultAsync(x => x.CODPRESTACION.Equals(codPrestacion));

            return prestacion;
        }

        #region Doc Acto Administrativo

        /// <summary>
        /// A synchronous lookup that must match both the benefit and the administrative act code;
        /// the nullable return type signals that no notification may exist.
        /// </summary>
        public ActoNotifAuxilio_MPE? ObtenerNotificacionActoAuxilio(decimal codPrestacion, decimal codActo)
        {
            return _contexto
                .ActoNotifAuxilio_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOACTO == codActo);
        }

        #endregion
    }
}
