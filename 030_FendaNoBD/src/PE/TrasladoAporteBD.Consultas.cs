/*
 * Data access for transfers of pension contributions. Several async members just forward to
 * same-class methods of other names; the rest read a transfer request from its prestación,
 * catalog, info and week tables, list the transfer document checklist with phase criteria, and
 * write document validity, criterion evaluations and observations. Most work goes through
 * _contexto, while the transfer acts are read from a PEParticularContexto opened on the given
 * connection string and disposed at once. CargarSolicitudTraslado and CargarLiquidacionTraslado
 * share one loader that returns a four-part tuple. Each write saves as soon as it is made.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// What the kept 002 TrasladoAportePrc calls on TrasladoAporteBD and no piece holds under that name, written over the
    /// kept FendaNo.Modelo entities (logic of EvbeLio.PE.BD.TrasladoAportesBD; where a piece holds the same work under
    /// another name, the call is handed on to it). .3 is of another version and stays out of the build.
    /// </summary>
    public partial class TrasladoAporteBD
    {
        /// <summary>
        /// Expression-bodied, so Motor.AHContexto is read again on every access rather than held in
        /// a field.
        /// </summary>
        private AHContexto _ahContexto => Motor.AHContexto;

        /// <summary>
        /// Passes the filter and the coordinator flag unchanged to ConsultarProcesoTrasladoItem.
        /// </summary>
        public async Task<List<ProcesoTrasladoFiltroItem>> CargarFiltroAsync(TrasladoAporteFiltroViewModel filtro, bool usuarioCordinador)
        {
            return await ConsultarProcesoTrasladoItem(filtro, usuarioCordinador);
        }

        /// <summary>
        /// A null fechaDesde is passed on as is to ObtenerHistoriaFondo_PrivadoPorCodPrestacion.
        /// </summary>
        public async Task<List<HistoriaFondoPrivado_M>> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            return await ObtenerHistoriaFondo_PrivadoPorCodPrestacion(codPrestacion, fechaDesde);
        }

        /// <summary>
        /// Forwards the entity, employee and bond number to obtenerFechaAfiliacion and returns its
        /// nullable date.
        /// </summary>
        public async Task<DateTime?> FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            return await obtenerFechaAfiliacion(codEntidad, codEmpleado, numVinculacion);
        }

        /// <summary>
        /// The transfer code is passed where the callee expects the prestación code.
        /// </summary>
        public async Task<TrasladoDocumentoObservacion> CargarObservaciones(decimal codTraslado, decimal codTipoDocumento)
        {
            return await ObtenerObservacionDocumentoTrasladoPorCodPrestacionCodTipoDocumento(codTraslado, codTipoDocumento);
        }

        /// <summary>
        /// Nueva observación del documento (PRESTACIONDOCOBS), con el consecutivo siguiente, la fecha y el usuario.
        /// </summary>
        public async Task InsertarObservaciones(ObservacionDocumentoTraslado modelo)
        {
            // The model's CodTraslado is stored as CODPRESTACION. The key comes from
            // ObtenerConsecutivoObservacion before saving, FECHA is the server's local time and
            // USUARIO is Motor.Usuario.
            _contexto.PrestacionDocObs_MPE.Add(new PrestacionDocObs_MPE
            {
                CODPRESTACIONDOCOBS = ObtenerConsecutivoObservacion(),
                CODPRESTACION = modelo.CodTraslado,
                CODTIPODOCUMENTOPRE = modelo.CodTipoDocumento,
                OBSERVACIONES = modelo.Observacion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario,
            });
            // The row is written only here; if saving fails nothing is kept.
            await _contexto.SaveChangesAsync();
        }

        #region Solicitud
        /// <summary>
        /// Solicitud de traslado: la prestación con su paso actual, el traslado con sus nombres, la información del empleado
        /// y sus semanas; null si la prestación no es un traslado.
        /// </summary>
        public SolicitudTraslado_M CargarSolicitudTraslado(decimal codPrestacion)
        {
            // Both public loaders share CargarDatosSolicitudTraslado and differ only in the
            // wrapper type they fill.
            var datos = CargarDatosSolicitudTraslado(codPrestacion);
            if (datos == null) return null;
            return new SolicitudTraslado_M { Prestacion = datos.Item1, Traslado = datos.Item2, PrestacionInfo = datos.Item3, RegistroSemanas = datos.Item4 };
        }

        /// <summary>
        /// Las mismas partes de la solicitud para la liquidación del traslado; null si la prestación no es un traslado.
        /// </summary>
        public LiquidacionTraslado_M CargarLiquidacionTraslado(decimal codPrestacion)
        {
            // Same parts as the request, placed in a LiquidacionTraslado_M.
            var datos = CargarDatosSolicitudTraslado(codPrestacion);
            if (datos == null) return null;
            return new LiquidacionTraslado_M { Prestacion = datos.Item1, Traslado = datos.Item2, PrestacionInfo = datos.Item3, RegistroSemanas = datos.Item4 };
        }

        /// <summary>
        /// Gathers the request in one query for the transfer and its labels, then separate queries
        /// for the latest process code and the weeks, and returns them as prestación, transfer,
        /// employee info and weeks.
        /// </summary>
        private Tuple<PrestacionTraslado_M, Traslado_M, PrestacionInfoTraslado_M, List<RegistroSemanasTraslado_M>> CargarDatosSolicitudTraslado(decimal codPrestacion)
        {
            // Only the join to Prestacion_MPE is inner; info, type, subtype, tramite and state are
            // left joins, so a missing catalog row gives a null label. TipoPrestacionTraslado_TPE
            // is joined twice, once for the type and once for the subtype.
            var datos = (from pt in _contexto.PrestacionTraslado_MPE
                         join p in _contexto.Prestacion_MPE on pt.CODPRESTACION equals p.CODPRESTACION
                         from pi in _contexto.PrestacionInfo_MPE.Where(x => x.CODPRESTACION == pt.CODPRESTACION).DefaultIfEmpty()
                         from tt in _contexto.TipoPrestacionTraslado_TPE.Where(x => x.CODTIPOPRESTACION == pt.CODTIPOTRASLADO).DefaultIfEmpty()
                         from stt in _contexto.TipoPrestacionTraslado_TPE.Where(x => x.CODTIPOPRESTACION == pt.CODSUBTIPOTRASLADO).DefaultIfEmpty()
                         from tr in _contexto.TipoTramiteTraslado_TPE.Where(x => x.CODTIPOTRAMITE == pt.CODTIPOTRAMITETRASLADO).DefaultIfEmpty()
                         from e in _contexto.EstadoPrestacionTraslado_MPE.Where(x => x.CODESTADOPRESTACIONTRASLADO == pt.CODESTADOPRESTACIONTRASLADO).DefaultIfEmpty()
                         where pt.CODPRESTACION == codPrestacion
                         select new
                         {
                             pt,
                             p.CODENTIDAD,
                             pi,
                             TipoTraslado = tt.TIPOPRESTACION,
                             SubTipoTraslado = stt.TIPOPRESTACION,
                             TipoTramite = tr.TIPOTRAMITE,
                             Estado = e.ESTADOPRESTACIONTRASLADO
                         }).FirstOrDefault();
            // Null when there is no transfer row for the code or its Prestacion_MPE row is
            // missing.
            if (datos == null) return null;

            var t = datos.pt;
            // CodProcesoPrestacion is the highest process code of the transfer; the nullable cast
            // makes Max over no rows give null, which becomes 0 instead of an exception.
            var prestacion = new PrestacionTraslado_M
            {
                CodPrestacion = t.CODPRESTACION,
                CodProcesoPrestacion = _contexto.ProcesoPrestacionTraslado_MPE.Where(x => x.CODPRESTACION == t.CODPRESTACION)
                                           .Select(x => (decimal?)x.CODPROCESOPRESTACIONTRASLADO).Max() ?? 0,
                CodEmpleado = t.CODEMPLEADO
            };
            // Copies the transfer row field by field with the joined labels; CodEntidad comes from
            // Prestacion_MPE, not from the transfer row.
            var traslado = new Traslado_M
            {
                CodEmpleado = t.CODEMPLEADO,
                CodTipoPrestacion = t.CODTIPOTRASLADO,
                TipoPrestacion = datos.TipoTraslado,
                CodSubTipoPrestacion = t.CODSUBTIPOTRASLADO,
                SubTipoPrestacion = datos.SubTipoTraslado,
                CodTipoTramite = t.CODTIPOTRAMITETRASLADO,
                TipoTramite = datos.TipoTramite,
                CodPrestacion = t.CODPRESTACION,
                CodEstadoPrestacionTraslado = t.CODESTADOPRESTACIONTRASLADO,
                EstadoPrestacionTraslado = datos.Estado,
                CodSolicitante = t.CODSOLICITANTE,
                Solicitante = t.SOLICITANTE,
                FechaStatus = t.FECHASTATUS,
                FechaSolicitud = t.FECHASOLICITUD,
                FechaEstado = t.FECHAESTADO,
                Fecharadicado = t.FECHARADICADO,
                NumeroRadicado = t.NUMERORADICADO,
                UsuarioAsignado = t.USUARIOASIGNADO,
                FondoPension = t.FONDOPENSION,
                CodFondoPension = t.CODFONDOPENSION,
                Empleado = t.EMPLEADO,
                NumeroCuenta = t.NUMEROCUENTA,
                codBanco = t.CODBANCO,
                CodCuentaTipo = t.CODCUENTATIPO,
                CodCertificado = t.CODCERTIFICADO,
                FechaEntradaVigenciaEntidad = t.FECHAENTRADAVIGENCIAENTIDAD,
                SemanasTraslado = t.SEMANASTRASLADO,
                FechaInicioEmpleado = t.FECHAINICIOEMPLEADO,
                CodEntidad = datos.CODENTIDAD
            };
            var info = datos.pi;
            // Without an info row PrestacionInfo stays null while the rest of the tuple is filled.
            var prestacionInfo = info == null ? null : new PrestacionInfoTraslado_M
            {
                Nombre1 = info.NOMBRE1,
                Nombre2 = info.NOMBRE2,
                Apellido1 = info.APELLIDO1,
                Apellido2 = info.APELLIDO2,
                CodTipoDocumento = info.CODTIPODOCUMENTO,
                NumDocumento = info.NUMDOCUMENTO,
                FechaNacimiento = info.FECHANACIMIENTO,
                Edad = info.EDAD,
                Direccion = info.DIRECCION,
                CodCiudadResidencia = info.CODCIUDADRESIDENCIA,
                Email = info.EMAIL,
                Telefono = info.TELEFONO,
                CodCargoEmpresa = info.CODCARGOEMPRESA,
                CargoEmpresa = info.CARGOEMPRESA,
                CodCargoNivel = info.CODCARGONIVEL,
                CargoNivel = info.CARGONIVEL,
                CodDependencia = info.CODDEPENDENCIA,
                Dependencia = info.DEPENDENCIA,
                CodCiudadUbicacionLaboral = info.CODCIUDADUBICACIONLABORAL,
                CodBanco = info.CODBANCO,
                CodCuentaTipo = info.CODCUENTATIPO,
                NumeroCuenta = info.NUMEROCUENTA,
                NumVinculacion = info.NUMVINCULACION
            };
            // Weeks are sorted by start date ascending and loaded before mapping; a transfer with
            // none gets an empty list.
            var semanas = _contexto.RegistroSemanasTraslado_MPE.Where(x => x.CODPRESTACION == codPrestacion).OrderBy(x => x.FECHAINI).ToList()
                .Select(x => new RegistroSemanasTraslado_M
                {
                    CodPrestacion = x.CODPRESTACION,
                    CodEmpleado = x.CODEMPLEADO,
                    FechaIni = x.FECHAINI,
                    FechaFin = x.FECHAFIN,
                    SemanasTraslados = x.SEMANASTRASLADO
                }).ToList();
            // Item1 to Item4 follow this order, which both public loaders rely on.
            return Tuple.Create(prestacion, traslado, prestacionInfo, semanas);
        }
        #endregion

        #region Documentos
        /// <summary>
        /// Documentos que piden los traslados (TDOCUMENTOXTRASLADO) con el cargado por la prestación, si lo hay (Existe 1),
        /// y para la fase dada sus criterios con lo registrado. La solicitud los pide con el formato de la solicitud
        /// (EnumTipoFormato), que es su fase.
        /// </summary>
        public List<TrasladoDocumento> CargarDocumentos(decimal codPrestacion, decimal fase)
        {
            // The request passes its format value as the phase.
            return CargarDocumentosTraslado(codPrestacion, fase);
        }

        public List<TrasladoDocumento> CargarDocumentosTraslado(decimal codTraslado, decimal fase)
        {
            // The configuration table is not filtered, so every configured transfer document is
            // listed whatever the transfer type; the uploaded file is a left join on prestación
            // and type, and criteria are queried once per listed row after loading.
            var lista = (from td in _contexto.TDocumentoXTraslado_MPE
                         join tp in _contexto.TipoDocumentoPre_MPE on td.CODTIPODOCUMENTOPRE equals tp.CODTIPODOCUMENTOPRE
                         from d in _contexto.TrasladoDocumento_MPE.Where(x => x.CODPRESTACION == codTraslado && x.CODTIPODOCUMENTOPRE == td.CODTIPODOCUMENTOPRE).DefaultIfEmpty()
                         select new { td, tp, d }).ToList();

            return lista.Select(x => new TrasladoDocumento
            {
                CodPrestacion = codTraslado,
                CodTipoDocumento = x.td.CODTIPODOCUMENTOPRE,
                TipoDocumento = x.tp.TIPODOCUMENTOPRE,
                CodTDocumentoTraslado = x.td.CODTDOCXTRASLADO,
                EsObligatorio = x.td.ESOBLIGATORIO,
                NombreOriginal = x.d?.NOMBREORIGINAL,
                Ruta = x.d?.RUTA,
                EsValido = x.d?.ESVALIDO,
                Existe = x.d != null ? 1 : 0,
                Observaciones = x.tp.OBSERVACIONES,
                Criterios = (from c in _contexto.CriterioDocTraslado_MPE
                             join cd in _contexto.CriterioDocumento_MPE on c.CODCRITERIODOCUMENTO equals cd.CODCRITERIODOCUMENTO
                             where c.CODTDOCXTRASLADO == x.td.CODTDOCXTRASLADO && c.FASE == fase
                             select new TrasladoDocumentoCriterio
                             {
                                 // Cumple is the first evaluation recorded for this transfer,
                                 // document type, criterion and phase, or the type's default when
                                 // none is recorded.
                                 CodPrestacion = codTraslado,
                                 CodTipoDocumento = x.td.CODTIPODOCUMENTOPRE,
                                 CodCriterio = cd.CODCRITERIODOCUMENTO,
                                 Criterio = cd.CRITERIODOCUMENTO,
                                 Fase = fase,
                                 Cumple = _contexto.TrasladoDocCriterio_MPE.Where(y => y.CODPRESTACION == codTraslado && y.CODTIPODOCUMENTOPRE == x.td.CODTIPODOCUMENTOPRE && y.CODCRITERIODOCUMENTO == cd.CODCRITERIODOCUMENTO && y.FASE == fase).Select(y => y.CUMPLE).FirstOrDefault()
                             }).ToList()
            }).ToList();
        }

        /// <summary>
        /// Marca el documento de la prestación como válido o no; la prestación debe tener un documento de ese tipo.
        /// </summary>
        public void ActualizarDocumentoEsValido(decimal codPrestacion, decimal codTipoDocumento, string esValido)
        {
            // The entity is tracked, so SaveChanges writes the changed ESVALIDO back to that row.
            var modelo = _contexto.TrasladoDocumento_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
            modelo.ESVALIDO = esValido;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Matches on the same four fields ActualizarDocumentoCriterio looks up, so true means that
        /// update will find its row and false that a new evaluation has to be inserted.
        /// </summary>
        public bool ExisteDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            return _contexto.TrasladoDocCriterio_MPE.Any(x => x.CODPRESTACION == codPrestacion &&
                x.CODTIPODOCUMENTOPRE == codTipoDocumento && x.CODCRITERIODOCUMENTO == codCriterio && x.FASE == fase);
        }

        /// <summary>
        /// Updates the first evaluation found for prestación, document type, criterion and phase
        /// and saves at once.
        /// </summary>
        public void ActualizarDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            TrasladoDocCriterio_MPE modelo = _contexto.TrasladoDocCriterio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion &&
                x.CODTIPODOCUMENTOPRE == codTipoDocumento && x.CODCRITERIODOCUMENTO == codCriterio && x.FASE == fase);
            modelo.CUMPLE = cumple;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// The model is added as given, so its key fields must already be set by the caller.
        /// </summary>
        public void InsertarDocumentoCriterio(TrasladoDocCriterio_MPE modelo)
        {
            _contexto.TrasladoDocCriterio_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Criterios que el tipo de documento pide en los traslados en la fase dada.
        /// </summary>
        public List<CriterioDocTraslado_MPE> SeleccionarCriteriosDocumento(decimal codTraslado, decimal codTipoDocumento, decimal fase)
        {
            // Filters only on document type and phase, so criteria of every transfer configuration
            // holding that document type are returned.
            return (from td in _contexto.TDocumentoXTraslado_MPE
                    join c in _contexto.CriterioDocTraslado_MPE on td.CODTDOCXTRASLADO equals c.CODTDOCXTRASLADO
                    where td.CODTIPODOCUMENTOPRE == codTipoDocumento && c.FASE == fase
                    select c).ToList();
        }

        /// <summary>
        /// Evaluaciones registradas de los criterios dados del documento de la prestación (de todas las fases).
        /// </summary>
        public List<TrasladoDocCriterio_MPE> SeleccionarTrasladoDocumentoCriterio(decimal codTraslado, decimal codTipoDocumento, List<decimal> listadoCriterios)
        {
            // No phase filter, so evaluations of every phase are returned; an empty criteria list
            // matches nothing and gives an empty list.
            return _contexto.TrasladoDocCriterio_MPE
                .Where(x => x.CODPRESTACION == codTraslado && x.CODTIPODOCUMENTOPRE == codTipoDocumento && listadoCriterios.Contains(x.CODCRITERIODOCUMENTO))
                .ToList();
        }
        #endregion

        #region TrasladoActo
        /// <summary>
        /// Actos del traslado (en la base de la entidad), uno por cada detalle con su paso del flujo, para que el llamador
        /// tome el último acto y su último paso.
        /// </summary>
        public List<TrasladoActo_M> SeleccionarTrasladoActoLista(decimal codPrestacion, string cadenaConexion)
        {
            // The context lives only for this call, so the query is loaded with ToList before the
            // return leaves the using block.
            using (PEParticularContexto contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                // Inner joins drop acts without details and details without a flow step; each
                // detail yields one item that repeats its act.
                return (from a in contexto.TrasladoActo_MPE
                        join d in contexto.TrasladoActoDet_MPE on a.CODTRASLADOACTO equals d.CODTRASLADOACTO
                        join f in contexto.TrasladoActoFlujo_MPE on d.CODTRASLADOACTOFLUJO equals f.CODTRASLADOACTOFLUJO
                        where a.CODPRESTACION == codPrestacion
                        select new { a, d, f }).ToList()
                        .Select(x => new TrasladoActo_M
                        {
                            TrasladoActo = x.a,
                            TrasladoActoDet = new TrasladoActoDet_M { TrasladoActoDet = x.d, TrasladoActoFlujo = x.f, CodTrasladoActo = x.a.CODTRASLADOACTO, CodPrestacion = codPrestacion },
                        }).ToList();
            }
        }
        #endregion
    }
}
