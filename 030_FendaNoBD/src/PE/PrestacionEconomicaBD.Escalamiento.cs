using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// What 002 PrestacionTutelaPrc and PrestacionAuxilioPrc call on PrestacionEconomicaBD and no kept piece holds, over the
    /// kept model: the logic of the other-version namesakes in .2, .4 and .5 (which read stored procedures, views and columns
    /// no kept context maps), or of 039's auxilio BD classes where those read the same kept tables.
    /// </summary>
    public partial class PrestacionEconomicaBD
    {
        /// <summary>
        /// The output (CODSALIDA) of the alias entry; null when the alias has no such entry.
        /// </summary>
        public string SeleccionarAliasNumeroDet(string codAliasNumero, string codEntrada)
        {
            return Motor.LeerAliasNumeroDet(codAliasNumero, codEntrada, null);
        }

        /// <summary>
        /// Setting of the entity's own database (CONFIGURACION2 over the particular connection); valorDefecto when missing.
        /// </summary>
        public string SeleccionarConfiguracion2(string cadenaConexionParticular, string codConfiguracion, string valorDefecto)
        {
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexionParticular, Motor.Settings))
            {
                var configuracion = contexto.Configuracion2_MH
                                            .Where(x => x.CODCONFIGURACION == codConfiguracion)
                                            .FirstOrDefault();
                return configuracion?.CONFIGURACION ?? valorDefecto;
            }
        }

        /// <summary>
        /// Historia de pasos del fallo (vista LOGPROCESOFALLO), en el orden en que ocurrieron.
        /// </summary>
        public List<LogProcesoFallo_MPE> SeleccionarLogProcesoFallo(decimal codPrestacion)
        {
            return _contexto.LogProcesoFallo_MPE.Where(x => x.CODPRESTACION == codPrestacion).OrderBy(x => x.FECHA).ToList();
        }

        /// <summary>
        /// Historia de pasos de la conciliación (vista LOGPROCESOCONCILIACION), en el orden en que ocurrieron.
        /// </summary>
        public List<LogProcesoConciliacion_MPE> SeleccionarLogProcesoConciliacion(decimal codPrestacion)
        {
            return _contexto.LogProcesoConciliacion_MPE.Where(x => x.CODCONCILIACION == codPrestacion).OrderBy(x => x.FECHA).ToList();
        }

        #region Documentos del auxilio

        /// <summary>
        /// Documentos configurados para el subtipo y trámite del auxilio, con el archivo cargado (Existe 1) o no (Existe 0)
        /// y, para la fase dada, sus criterios con lo registrado.
        /// </summary>
        public List<AuxilioDocumento> CargarDocumentosAuxilio(decimal codPrestacion, decimal fase)
        {
            var auxilio = _contexto.Auxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (auxilio == null)
                return new List<AuxilioDocumento>();

            var lista = (from tt in _contexto.Set<TdocumentoXTauxilio_MPE>()
                         join td in _contexto.TipoDocumentoPre_MPE on tt.CODTIPODOCUMENTOPRE equals td.CODTIPODOCUMENTOPRE
                         join pd in _contexto.PrestacionDocAuxilio_MPE.Where(x => x.CODPRESTACION == codPrestacion) on tt.CODTIPODOCUMENTOPRE equals pd.CODTIPODOCUMENTOPRE into documentos
                         from pd in documentos.DefaultIfEmpty()
                         where tt.CODSUBTIPOPRESTACION == auxilio.CODSUBTIPOPRESTACION && tt.CODTIPOTRAMITE == auxilio.CODTIPOTRAMITE
                         select new { tt, td, pd }).ToList();

            return lista.Select(x => new AuxilioDocumento
            {
                CodPrestacion = codPrestacion,
                CodTipoDocumento = x.tt.CODTIPODOCUMENTOPRE,
                TipoDocumento = x.td.TIPODOCUMENTOPRE,
                CodTDocumentoTAuxilio = x.tt.CODTDOCUMENTOXTAUXILIO,
                EsObligatorio = x.tt.ESOBLIGATORIO,
                NombreOriginal = x.pd?.NOMBREORIGINAL,
                Ruta = x.pd?.RUTA,
                EsValido = x.pd?.ESVALIDO,
                Existe = x.pd != null ? 1 : 0,
                Observaciones = x.td.OBSERVACIONES,
                Criterios = (from c in _contexto.CriterioDocAuxilio_MPE
                             join cd in _contexto.CriterioDocumento_MPE on c.CODCRITERIODOCUMENTO equals cd.CODCRITERIODOCUMENTO
                             where c.CODTDOCUMENTOXTAUXILIO == x.tt.CODTDOCUMENTOXTAUXILIO && c.FASE == fase
                             select new AuxilioDocumentoCriterio
                             {
                                 CodPrestacion = codPrestacion,
                                 CodTipoDocumento = x.tt.CODTIPODOCUMENTOPRE,
                                 CodCriterio = cd.CODCRITERIODOCUMENTO,
                                 Criterio = cd.CRITERIODOCUMENTO,
                                 Cumple = _contexto.PresDocAuxCriterio_MPE.Where(y => y.CODPRESTACION == codPrestacion && y.CODTIPODOCUMENTOPRE == x.tt.CODTIPODOCUMENTOPRE && y.CODCRITERIODOCUMENTO == cd.CODCRITERIODOCUMENTO && y.FASE == fase).Select(y => y.CUMPLE).FirstOrDefault(),
                                 Fase = c.FASE
                             }).ToList()
            }).ToList();
        }

        /// <summary>
        /// El documento cargado del auxilio para ese tipo; null cuando no se ha cargado.
        /// </summary>
        public PrestacionDocAuxilio_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            return _contexto.PrestacionDocAuxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
        }

        /// <summary>
        /// Criterios (de todas las fases) del tipo de documento según el subtipo y trámite del auxilio.
        /// </summary>
        public List<CriterioDocAuxilio_MPE> SeleccionarTdocTauxCriterios(decimal codPrestacion, decimal codTipoDocumento)
        {
            return (from au in _contexto.Auxilio_MPE
                    join tt in _contexto.Set<TdocumentoXTauxilio_MPE>() on new { au.CODSUBTIPOPRESTACION, au.CODTIPOTRAMITE } equals new { tt.CODSUBTIPOPRESTACION, tt.CODTIPOTRAMITE }
                    join c in _contexto.CriterioDocAuxilio_MPE on tt.CODTDOCUMENTOXTAUXILIO equals c.CODTDOCUMENTOXTAUXILIO
                    where au.CODPRESTACION == codPrestacion && tt.CODTIPODOCUMENTOPRE == codTipoDocumento
                    select c).ToList();
        }

        /// <summary>
        /// Evaluaciones registradas del documento para los criterios dados (de cualquier fase).
        /// </summary>
        public List<PresDocAuxCriterio_MPE> SeleccionarDocAuxCriterio(decimal codPrestacion, decimal codTipoDocumento, List<decimal> listadoCriterios)
        {
            return _contexto.PresDocAuxCriterio_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                && listadoCriterios.Contains(x.CODCRITERIODOCUMENTO)).ToList();
        }

        /// <summary>
        /// Sets CUMPLE of the document's criterion in that fase; nothing happens when it was never registered.
        /// </summary>
        public void ActualizarDocumentoCriterioAuxilio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            var criterio = _contexto.PresDocAuxCriterio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                && x.CODCRITERIODOCUMENTO == codCriterio && x.FASE == fase);
            if (criterio == null)
                return;
            criterio.CUMPLE = cumple;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Sets ESVALIDO of the loaded document; nothing happens when it was never loaded.
        /// </summary>
        public void ActualizarDocumentoEsValidoAuxilio(decimal codPrestacion, decimal codTipoDocumento, string esValido)
        {
            var documento = BuscarDocumento(codPrestacion, codTipoDocumento);
            if (documento == null)
                return;
            documento.ESVALIDO = esValido;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Observaciones del documento; el modelo vuelve con ambos códigos aun cuando la lista está vacía.
        /// </summary>
        public async Task<AuxilioDocumentoObservacion> CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            return new AuxilioDocumentoObservacion()
            {
                CodPrestacion = codPrestacion,
                CodTipoDocumento = codTipoDocumento,
                Observaciones = await _contexto.PrestacionDocObs_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento)
                    .Select(x => new ObservacionDocumento
                    {
                        CodPrestacionDocObs = x.CODPRESTACIONDOCOBS,
                        CodPrestacion = x.CODPRESTACION,
                        CodTipoDocumento = x.CODTIPODOCUMENTOPRE,
                        Observacion = x.OBSERVACIONES,
                        Fecha = x.FECHA,
                        Usuario = x.USUARIO
                    }).ToListAsync()
            };
        }

        #endregion

        #region Asignación y reparto

        /// <summary>
        /// Asignaciones del auxilio (AUXILIOASIGNACIONDET), la más reciente primero.
        /// </summary>
        public async Task<List<AuxilioAsignacionDet_MPE>> ObtenerasignacionAuxLista(decimal codPrestacion)
        {
            return await _contexto.AuxilioAsignacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion)
                .OrderByDescending(x => x.FECHA).ToListAsync();
        }

        /// <summary>
        /// The assignment must exist: a missing one throws ApplicationException. The session user is stored in QUIEN.
        /// </summary>
        public async Task ActualizarUsuarioAsignado(decimal codPrestacion, int codAuxilioAsignacion, string usuarioAsignado)
        {
            var asignacion = await _contexto.AuxilioAsignacionDet_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOASIGNACION == codAuxilioAsignacion);
            if (asignacion == null)
                throw new ApplicationException(string.Format("No se encuentra asignación registrada"));

            asignacion.USUARIO = usuarioAsignado;
            asignacion.FECHA = DateTime.Now;
            asignacion.QUIEN = Motor.Usuario;
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// The user with its permission on objects in the entity's database (USUARIOXOBJETO view); null when absent.
        /// </summary>
        public async Task<UsuarioXObjeto_VPE> UsuarioSED(string usuario, string cadenaConexionParticular)
        {
            using (PEParticularContexto contextoParticular = new PEParticularContexto(cadenaConexionParticular, Motor.Settings))
            {
                return await contextoParticular.UsuarioXObjeto_VPE.FirstOrDefaultAsync(x => x.USUARIO == usuario);
            }
        }

        /// <summary>
        /// Reparto: of the active users allowed on the object (accionObjeto) in the entity's database, the one holding the
        /// fewest auxilios in that assignment; null when nobody is allowed.
        /// </summary>
        public Task<string> ObtenerUsuarioRepartoAux(string accionObjeto, decimal codAsignacion, string cadenaConexionParticular, bool validarExistenciaUsuario = false)
            => ObtenerUsuarioMenosCargado(accionObjeto, cadenaConexionParticular, usuarios => _contexto.AuxilioAsignacionDet_MPE
                .Where(x => x.CODAUXILIOASIGNACION == codAsignacion && usuarios.Contains(x.USUARIO)).Select(x => x.USUARIO));

        /// <summary>
        /// Of the active users allowed on the object (accionObjeto) in the entity's database, the one that appears least in
        /// the assignment rows the caller names (asignados: the user of each row, for the allowed users); null when nobody is
        /// allowed. The three reparto methods of this class differ only in those rows.
        /// </summary>
        private async Task<string> ObtenerUsuarioMenosCargado(string accionObjeto, string cadenaConexionParticular, Func<List<string>, IQueryable<string>> asignados)
        {
            List<string> usuarios;
            using (PEParticularContexto contextoParticular = new PEParticularContexto(cadenaConexionParticular, Motor.Settings))
            {
                usuarios = await contextoParticular.UsuarioXObjeto_VPE
                    .Where(x => x.OBJETO == accionObjeto && x.INACTIVO != "S")
                    .Select(x => x.USUARIO).Distinct().ToListAsync();
            }
            if (usuarios.Count == 0)
                return null;

            var cargas = await asignados(usuarios)
                .GroupBy(x => x).Select(g => new { Usuario = g.Key, Cantidad = g.Count() }).ToListAsync();
            return usuarios.OrderBy(u => cargas.FirstOrDefault(c => c.Usuario == u)?.Cantidad ?? 0).First();
        }

        #endregion

        #region Expediente

        /// <summary>
        /// Returns null when no beneficiary row has this code.
        /// </summary>
        public async Task<AuxilioBeneficiario_MPE> SeleccionarAuxilioBeneficiario(decimal codAuxilioBeneficiario)
        {
            return await _contexto.AuxilioBeneficiario_MPE.FirstOrDefaultAsync(x => x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);
        }

        /// <summary>
        /// Tiempos por estado del auxilio (vista PRESTACIONTIEMPOAUXILIO), en el orden en que ocurrieron. The other filters
        /// are those of the claim itself, as the stored procedure of the other version received them.
        /// </summary>
        public async Task<List<PrestacionTiempoAuxilio_MVPE>> ListaPrestacionTiempoAuxilio(decimal codPrestacion, decimal codSubtipoPrestacion, decimal codTipoTramite, decimal codEstadoPrestacion)
        {
            return await _contexto.PrestacionTiempoAuxilio_MVPE.Where(x => x.CODPRESTACION == codPrestacion)
                .OrderBy(x => x.FECHAESTADO).ToListAsync();
        }

        /// <summary>
        /// La pensión reconocida a la que se liga el auxilio (tipo de pensión, radicado); null cuando no hay.
        /// </summary>
        public async Task<PrestacionReconocidaXAuxilio> CargarPrestacionReconocida(decimal codPrestacion)
        {
            return await (from pp in _contexto.PrestacionPension_MPE
                          join tp in _contexto.TipoPension_MPE on pp.CODTIPOPENSION equals tp.CODTIPOPENSION
                          where pp.CODPRESTACION == codPrestacion
                          select new PrestacionReconocidaXAuxilio
                          {
                              TipoPrestacion = tp.TIPOPENSION,
                              NumRadicado = pp.NUMERORADICADO,
                              FechaRadicado = pp.FECHARADICADO
                          }).FirstOrDefaultAsync();
        }

        #endregion

        #region Respuesta del GALBEDEX

        /// <summary>
        /// A result is found only when both the subtype and the result code match; otherwise null.
        /// </summary>
        public async Task<AuxilioResultado_MPE> SeleccionarAuxilioResultadoAsync(decimal CodSubtipoPrestacion, decimal CodPrestacionResultado)
        {
            return await _contexto.AuxilioResultado_MPE.FirstOrDefaultAsync(x => x.CODSUBTIPOPRESTACION == CodSubtipoPrestacion
                && x.CODPRESTACIONRESULTADO == CodPrestacionResultado);
        }

        /// <summary>
        /// The GALBEDEX answer of the auxilio (AUXILIORESPUESTA: result and observation); null when there is none yet.
        /// </summary>
        public async Task<RespuestaAuxilio> SeleccionarAuxilioRespuestaAsync(decimal codPrestacion)
        {
            return await (from r in _contexto.AuxilioRespuesta_MPE
                          join a in _contexto.Auxilio_MPE on r.CODPRESTACION equals a.CODPRESTACION
                          join p in _contexto.Prestacion_MPE on r.CODPRESTACION equals p.CODPRESTACION
                          where r.CODPRESTACION == codPrestacion
                          select new RespuestaAuxilio
                          {
                              CodPrestacion = r.CODPRESTACION,
                              CodSubTipoPrestacion = a.CODSUBTIPOPRESTACION,
                              CodGalbedexResultado = r.CODRESULTADOFOMAG ?? decimal.Zero,
                              ObservacionesGalbedex = r.OBSERVACIONFOMAG,
                              CodEntidad = p.CODENTIDAD
                          }).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Auxilios por responder: the filter's state, entity, subtype, procedure, employee, request dates, document number
        /// and names, each only when set (an empty filter lists every auxilio).
        /// </summary>
        public async Task<List<RespuestaAuxiliosFiltroItem>> CargarFiltroRespuestaAuxiliosAsync(RespuestaAuxiliosFiltroViewModel filtro)
        {
            return await (from a in _contexto.Auxilio_MPE
                          join p in _contexto.Prestacion_MPE on a.CODPRESTACION equals p.CODPRESTACION
                          join pi in _contexto.PrestacionInfo_MPE on a.CODPRESTACION equals pi.CODPRESTACION
                          join tp in _contexto.TipoPrestacionAuxilio_MPE on a.CODSUBTIPOPRESTACION equals tp.CODTIPOPRESTACION
                          join tt in _contexto.TipoTramiteAuxilio_MPE on a.CODTIPOTRAMITE equals tt.CODTIPOTRAMITE
                          join ep in _contexto.EstadoPrestacionAuxilio_MPE on a.CODESTADOPRESTACION equals ep.CODESTADOPRESTACION
                          where (filtro.CodEstadoPrestacion == 0 || a.CODESTADOPRESTACION == filtro.CodEstadoPrestacion)
                              && (string.IsNullOrEmpty(filtro.NroIdentificacion) || pi.NUMDOCUMENTO.Contains(filtro.NroIdentificacion))
                              && (string.IsNullOrEmpty(filtro.PrimerApellido) || pi.APELLIDO1.Contains(filtro.PrimerApellido))
                              && (string.IsNullOrEmpty(filtro.SegundoApellido) || pi.APELLIDO2.Contains(filtro.SegundoApellido))
                              && (string.IsNullOrEmpty(filtro.Nombre) || (pi.NOMBRE1 + " " + pi.NOMBRE2).Contains(filtro.Nombre))
                              && (!filtro.CodEntidad.HasValue || p.CODENTIDAD == filtro.CodEntidad)
                              && (!filtro.CodSubtipoPrestacion.HasValue || a.CODSUBTIPOPRESTACION == filtro.CodSubtipoPrestacion)
                              && (!filtro.CodTipoTramite.HasValue || a.CODTIPOTRAMITE == filtro.CodTipoTramite)
                              && (!filtro.CodEmpleado.HasValue || p.CODEMPLEADO == filtro.CodEmpleado)
                              && (!filtro.FechaInicioSolicitud.HasValue || a.FECHAINICIOSOLICITUD >= filtro.FechaInicioSolicitud)
                              && (!filtro.FechaFinalSolicitud.HasValue || a.FECHAINICIOSOLICITUD <= filtro.FechaFinalSolicitud)
                          orderby a.FECHARADICADO
                          select new RespuestaAuxiliosFiltroItem
                          {
                              CodEntidad = p.CODENTIDAD,
                              CodPrestacion = a.CODPRESTACION,
                              NumRadicado = a.NUMRADICADO,
                              FechaRadicado = a.FECHARADICADO,
                              CodEmpleado = p.CODEMPLEADO,
                              Empleado = pi.NOMBRE1 + " " + pi.NOMBRE2 + " " + pi.APELLIDO1 + " " + pi.APELLIDO2,
                              CodSubTipoPrestacion = a.CODSUBTIPOPRESTACION,
                              SubTipoPrestacion = tp.TIPOPRESTACION,
                              CodTipoTramite = a.CODTIPOTRAMITE,
                              TipoTramite = tt.TIPOTRAMITE,
                              CodEstadoPrestacion = a.CODESTADOPRESTACION,
                              EstadoPrestacion = ep.ESTADOPRESTACION
                          }).ToListAsync();
        }

        /// <summary>
        /// Encabezado de la respuesta: solicitante, auxilio, su acto administrativo y el resultado; null when the auxilio has
        /// no answer row.
        /// </summary>
        public async Task<RespuestaAuxilioEncabezado> CargarEncabezadoAsync(decimal codPrestacion)
        {
            return await (from a in _contexto.Auxilio_MPE
                          join p in _contexto.Prestacion_MPE on a.CODPRESTACION equals p.CODPRESTACION
                          join pi in _contexto.PrestacionInfo_MPE on a.CODPRESTACION equals pi.CODPRESTACION
                          join r in _contexto.AuxilioRespuesta_MPE on a.CODPRESTACION equals r.CODPRESTACION
                          from td in _contexto.TipoDocumento_MPP.Where(x => x.CODTIPODOCUMENTO == pi.CODTIPODOCUMENTO).DefaultIfEmpty()
                          from tp in _contexto.TipoPrestacionAuxilio_MPE.Where(x => x.CODTIPOPRESTACION == a.CODSUBTIPOPRESTACION).DefaultIfEmpty()
                          from tt in _contexto.TipoTramiteAuxilio_MPE.Where(x => x.CODTIPOTRAMITE == a.CODTIPOTRAMITE).DefaultIfEmpty()
                          from ep in _contexto.EstadoPrestacionAuxilio_MPE.Where(x => x.CODESTADOPRESTACION == a.CODESTADOPRESTACION).DefaultIfEmpty()
                          from pr in _contexto.PrestacionResultado_MPE.Where(x => x.CODPRESTACIONRESULTADO == r.CODPRESTACIONRESULTADO).DefaultIfEmpty()
                          where a.CODPRESTACION == codPrestacion
                          select new RespuestaAuxilioEncabezado
                          {
                              CodEntidad = p.CODENTIDAD,
                              CodPrestacion = a.CODPRESTACION,
                              Nombres = pi.NOMBRE1 + " " + pi.NOMBRE2,
                              Apellidos = pi.APELLIDO1 + " " + pi.APELLIDO2,
                              CodTipoDocumento = pi.CODTIPODOCUMENTO,
                              TipoDocumento = td.TIPODOCUMENTO,
                              NumDocumento = pi.NUMDOCUMENTO,
                              Telefono = pi.TELEFONO,
                              Email = pi.EMAIL,
                              CodSubTipoPrestacion = a.CODSUBTIPOPRESTACION,
                              SubTipoPrestacion = tp.TIPOPRESTACION,
                              CodTipoTramite = a.CODTIPOTRAMITE,
                              TipoTramite = tt.TIPOTRAMITE,
                              NumRadicado = a.NUMRADICADO,
                              FechaRadicado = a.FECHARADICADO,
                              CodActoAdministrativo = r.CODACTOADMINISTRATIVO,
                              FechaActoAdministrativo = r.FECHAACTOADMINISTRATIVO,
                              NumActoAdministrativo = r.NUMEROACTOADMINISTRATIVO,
                              CodPrestacionResultado = r.CODPRESTACIONRESULTADO,
                              PrestacionResultado = pr.PRESTACIONRESULTADO,
                              CodEstadoPrestacion = a.CODESTADOPRESTACION,
                              EstadoPrestacion = ep.ESTADOPRESTACION
                          }).FirstOrDefaultAsync();
        }

        #endregion
    }
}
