/*
 * Data access for tutela cases built on Entity Framework. It creates a case together with its
 * first process step, moves cases from step to step, assigns users and stores per-document
 * criteria and observations. Every write goes through _contexto. Reads of employees, pensions and
 * auxilios go to _contextoExterno, which is built from the same Motor. Multi-step writes open a
 * transaction on _contexto and then call smaller public methods that each call SaveChanges, so
 * those saves become permanent only on Commit. The listing queries share FiltrarTramites and
 * ConsultarTramites, which remain IQueryable until a caller materializes them.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Dynamic.Core;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using CriterioDocTutela_MPE = EvbeLio.PE.Modelo.CriterioDocTutela_MPE;
using JuzgadoTutela_MPE = EvbeLio.PE.Modelo.JuzgadoTutela_MPE;
using PresDocTutCriterio_MPE = EvbeLio.PE.Modelo.PresDocTutCriterio_MPE;
using TipoInstanciaTutela_MPE = EvbeLio.PE.Modelo.TipoInstanciaTutela_MPE;
using EnumTutelaAsignacion = EvbeLio.PE.Modelo.EnumTutelaAsignacion;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Implementación de la capa de acceso a datos para las prestaciones de tutela.
    /// </summary>
    /// <remarks>
    /// Proporciona la entidad o agregado y los puertos o interfaces que serán implementadas en la
    /// capa de acceso a datos específico.
    /// </remarks>
    public class PrestacionTutelaBD : BaseBD
    {
        /// <summary>
        /// Context for the tutela tables. Every write and every transaction in this class goes
        /// through it.
        /// </summary>
        private PreTutelaContexto _contexto;
        /// <summary>
        /// Second context for employees, pensions, auxilios and notification acts, used here only
        /// for queries. Reads made through it are not covered by transactions begun on _contexto.
        /// </summary>
        private PEPrestacionContexto _contextoExterno;

        public DbContextTransaction Transaction { get; set; }

        /// <summary>
        /// Both contexts are created from the Motor handed to the base class, which is also the
        /// source of Certificado and Sql below.
        /// </summary>
        public PrestacionTutelaBD(Motor MotorBD)
            : base(MotorBD)
        {
            _contexto = new PreTutelaContexto(Motor);
            _contextoExterno = new PEPrestacionContexto(Motor);
        }

        /// <summary>
        /// Función que libera los recursos utilizados
        /// </summary>
        /// <param name="disposing">Indica si el recurso se esta liberando</param>
        protected override void Dispose(bool disposing)
        {
            // Si es liberado
            if (disposing)
            {
                // Libera los recursos utilizados
                _contexto.Dispose();
            }
            // Libera el recurso
            _contexto = null;
            // Libera recursos base
            base.Dispose(disposing);
        }

        #region PrestacionTutela

        /// <summary>
        /// Valida si un empleado tiene prestaciones.
        /// </summary>
        /// <param name="codEmpleado"> número de documento del empleado.</param>
        /// <returns>Retorna si el empleado tiene planillas.</returns>
        public bool ExisteEmpleado(decimal codEmpleado)
        {
            // Returns true as soon as one employee row in the external context has this code.
            return _contextoExterno.Empleado_MPP.Any(x => x.CODEMPLEADO == codEmpleado);
        }

        public void CrearProcesoInicialTutela(PrestacionTutela_MPE prestacion, ProcesoPrestacionTutela_MPE procesoPrestacion)
        {
            // Both inserts call SaveChanges inside this transaction. If either one throws, Commit
            // is never reached and disposing the transaction at the end of the using block rolls
            // both back, so no tutela is left without its first process row.
            using (var trans = _contexto.Database.BeginTransaction())
            {
                InsertarTramiteTutela(prestacion);
                // The key exists only after InsertarTramiteTutela assigns it. It is therefore
                // copied onto the process row between the two inserts; if the calls were swapped,
                // the process row would keep whatever CODPRESTACION it had before.
                procesoPrestacion.CODPRESTACION = prestacion.CODPRESTACION;
                InsertarProcesoTramiteTutela(procesoPrestacion);
                trans.Commit();
            }
        }

        public void InsertarTramiteTutela(PrestacionTutela_MPE modelo)
        {
            // The key is set on the caller's object before Add, so the caller sees CODPRESTACION
            // on that same object afterwards, as CrearProcesoInicialTutela requires.
            modelo.CODPRESTACION = ObtenerConsecutivo<PrestacionTutela_MPE>(_contexto, m => m.CODPRESTACION, true);
            _contexto.PrestacionTutela_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        public void InsertarProcesoTramiteTutela(ProcesoPrestacionTutela_MPE procesoTutela)
        {
            // Key, creation time and user are always overwritten here, whatever the caller put in
            // them; the user is the certificate's.
            procesoTutela.CODPROCESO = ObtenerConsecutivo<ProcesoPrestacionTutela_MPE>(_contexto, m => m.CODPROCESO, true);
            procesoTutela.FECHACREACION = DateTime.Now;
            procesoTutela.USUARIO = Motor.Certificado.Usuario;
            _contexto.ProcesoPrestacionTutela_MPE.Add(procesoTutela);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Returns the eligible user with the lightest current load for one assignment type, or
        /// null when no user qualifies.
        /// </summary>
        public string ObtenerUsuarioAsignar(string objeto, string permiso, List<decimal> estadosValidos, decimal codTutelaAsignacion)
        {
            // Filled by each CrearParamEF call while the SQL text is built, then passed along with
            // the query.
            List<object> lsParametrosConsulta = new List<object>();
            // Candidates are active users whose roles grant permiso on objeto, with the object
            // names compared in upper case. For each candidate the query counts the assignments of
            // type codTutelaAsignacion whose tutela is in one of estadosValidos. The left joins
            // keep users with no such assignment, with a count of 0. Example: A holds 2 matching
            // tutelas and B holds none, so the ascending order puts B first. The state codes are
            // written into the text as a comma-separated list.
            string sql = @"SELECT T.USUARIO FROM (
                    SELECT RU.USUARIO, SUM(CASE WHEN PT.CODESTADOPRESTACION IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                    FROM (
                        SELECT DISTINCT RU.USUARIO
                        FROM ACCIONOBJETO_TH AO
                        INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                        INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                        INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                        WHERE " + Motor.Sql.Upper("AO.OBJETO") + " = " + Motor.Sql.Upper(Motor.CrearParamEF(lsParametrosConsulta, objeto)) + @"
                        AND AO.PERMISO = " + Motor.CrearParamEF(lsParametrosConsulta, permiso) + @"
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN TUTELAASIGNACIONDET_TPE TAD
                    ON TAD.USUARIO = RU.USUARIO AND TAD.CODTUTELAASIGNACION = " + Motor.CrearParamEF(lsParametrosConsulta, codTutelaAsignacion) + @"
                    LEFT JOIN PRESTACIONTUTELA_TPE PT
                    ON  TAD.CODTRAMITE = PT.CODPRESTACION
                    AND PT.CODESTADOPRESTACION IN (" + String.Join(",", estadosValidos) + @")
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";
            // Only the first row is read; when several users tie on the lowest count, the
            // database's order decides between them.
            return _contexto.Database.SqlQuery<string>(sql, lsParametrosConsulta.ToArray<object>()).FirstOrDefault();
        }

        /// <summary>
        /// Guarda las modificaciones del paso del trámite en una única transacción.
        /// (Si falla una parte, no se guarda ninguna).
        /// </summary>
        public void TransaccionSiguientePaso(
            PrestacionTutela_MPE tramiteTutela,
            decimal codProcesoPrestacionTutela,
            decimal codEstadoPaso,
            ProcesoPrestacionTutela_MPE procesoTutelaNuevo,
            bool actualizarEstadoPrestacion,
            bool actualizarRadicadoYAsignacion,
            SolicitudTutelaViewModel modeloActualizar = null)
        {
            // Each called method saves on its own. The transaction keeps all those saves pending
            // until Commit, so an exception in any step discards them together.
            using (var trans = _contexto.Database.BeginTransaction())
            {
                // Radicado and assignment are written only when the flag is set and the tutela
                // carries a radicado number, a radicado date and an assigned user. If any of these
                // is missing, this step is skipped silently while the remaining steps still run.
                if (actualizarRadicadoYAsignacion && !String.IsNullOrWhiteSpace(tramiteTutela.NUMERORADICADO) && tramiteTutela.FECHARADICADO.HasValue && !String.IsNullOrWhiteSpace(tramiteTutela.USUARIOASIGNADO))
                    ActualizarRadicadoYAsignacion(tramiteTutela, codEstadoPaso);

                // The current process row always receives codEstadoPaso, and this happens before
                // any new process row is added.
                ActualizarEstadoProcesoTutela(codProcesoPrestacionTutela, codEstadoPaso);

                if (procesoTutelaNuevo != null)
                    InsertarProcesoTramiteTutela(procesoTutelaNuevo);

                if (modeloActualizar != null)
                {
                    // Only the four fields taken from the view model are copied onto the stored
                    // tutela.
                    ActualizarPrestacionTutela(tramiteTutela.CODPRESTACION, modeloActualizar);
                }

                trans.Commit();
            }
        }

        public void ActualizarPrestacionTutela(decimal codTutela, SolicitudTutelaViewModel modeloActualizar)
        {
            // Expects a tutela row with this code to exist; every other column of the row keeps
            // its stored value.
            var prestacion = _contexto.PrestacionTutela_MPE.FirstOrDefault(x => x.CODPRESTACION == codTutela);
            prestacion.ACCIONADO = modeloActualizar.Accionado;
            prestacion.ACCIONANTE = modeloActualizar.Accionante;
            prestacion.APODERADO = modeloActualizar.Apoderado;
            prestacion.RADICADOTUTELA = modeloActualizar.RadicadoTutela;
            _contexto.SaveChanges();
        }

        private List<TutelaItemFiltro> CargarEstadoPrestacionOriginal(List<TutelaItemFiltro> lista)
        {
            // For pensions, FinalizaPrestacion is true when the original state code is in this
            // list; auxilios use the second list. Code 22 appears in both lists, so it counts for
            // either type, while 20 counts only for a pension.
            decimal[] estadosPendienteLiquidar = { 20, 21, 22, 99, 97, 100 }; //Días Compensatorios, Nomina de Intereses, Nomina Consignaciones, Info Devolución de Aportes, Información Devolución de Aportes Intereses, Negada
            decimal[] estadosPendienteLiquidarAux = { 22, 23, 24, 34, 38 }; //Giro Exitoso - Bolsillo, Giro Exitoso - Entidad, En proceso - Solicitud de giro, Giro Negado, Caducada entidad
            foreach (var item in lista)
            {
                // dynamic lets either branch's anonymous result be read below through
                // EstadoPrestacion and CodEstadoPrestacion, with the members bound at run time.
                dynamic prestacionOriginal = null;
                // Reset for every item, so an item of another type, or one whose prestación is not
                // found, ends up with false.
                item.FinalizaPrestacion=false;
                switch (item.TipoPrestacion)
                {
                    case "Pension":
                        // Pension rows carry the state name and code themselves. Auxilios need the
                        // join with their state table below.
                        prestacionOriginal = _contextoExterno.PrestacionPension_VPE.Where(q => q.CODPRESTACION == item.CodPrestacion).Select(q => new
                        {
                            EstadoPrestacion = q.ESTADOPRESTACIONPENSION,
                            CodEstadoPrestacion = q.CODESTADOPRESTACIONPENSION
                        }).FirstOrDefault();
                        if (prestacionOriginal != null)
                        {
                            item.FinalizaPrestacion = Array.Exists(estadosPendienteLiquidar, x => x == prestacionOriginal.CodEstadoPrestacion);
                        }
                        break;
                    case "Auxilio":
                        prestacionOriginal = (from q in _contextoExterno.Auxilio_MPE
                                              join e in _contextoExterno.EstadoPrestacionAuxilio_MPE on q.CODESTADOPRESTACION equals e.CODESTADOPRESTACION
                                              where q.CODPRESTACION == item.CodPrestacion
                                              select new
                                              {
                                                  EstadoPrestacion = e.ESTADOPRESTACION,
                                                  CodEstadoPrestacion = e.CODESTADOPRESTACION
                                              }).FirstOrDefault();
                        if (prestacionOriginal != null)
                        {
                            item.FinalizaPrestacion = Array.Exists(estadosPendienteLiquidarAux, x => x == prestacionOriginal.CodEstadoPrestacion);
                        }
                        break;
                    default:
                        break;
                }
                // Items without an original prestación keep their earlier EstadoPresOriginal and
                // CodEstadoPresOriginal. The list is changed in place and the same instance is
                // returned.
                if (prestacionOriginal != null)
                {
                    item.EstadoPresOriginal = prestacionOriginal.EstadoPrestacion;
                    item.CodEstadoPresOriginal = prestacionOriginal.CodEstadoPrestacion;
                }
            }
            return lista;
        }

        private Tutela_M CargarDatosPrestacionOriginal(Tutela_M prestacion)
        {
            decimal[] estadosPendienteLiquidar = { 20, 21, 22, 99, 97, 100 }; //Días Compensatorios, Nomina de Intereses, Nomina Consignaciones, Info Devolución de Aportes, Información Devolución de Aportes Intereses, Negada
            decimal[] estadosPendienteLiquidarAux = { 22, 23, 24, 34, 38 }; //Giro Exitoso - Bolsillo, Giro Exitoso - Entidad, En proceso - Solicitud de giro, Giro Negado, Caducada entidad

            // Starts from a new instance rather than null. For a TipoPrestacion other than Pension
            // or Auxilio, the block at the end therefore still copies the values of a fresh
            // PrestacionOriginal onto the tutela. A lookup that finds nothing replaces the
            // instance with null, and those fields are then left untouched.
            PrestacionOriginal prestacionOriginal = new PrestacionOriginal();
            prestacion.FinalizaPrestacion=false;
            switch (prestacion.TipoPrestacion)
            {
                case "Pension":
                    prestacionOriginal = _contextoExterno.PrestacionPension_VPE.Where(q => q.CODPRESTACION == prestacion.CodPrestacion).Select(q => new PrestacionOriginal
                    {
                        EstadoPrestacion = q.ESTADOPRESTACIONPENSION,
                        CodEstadoPrestacion = q.CODESTADOPRESTACIONPENSION,
                        CodActo = 0
                    }).FirstOrDefault();

                    // The notification act is read separately. When none exists, CodActo stays 0;
                    // when several exist, the first row returned is used.
                    var actoNotif_pen = _contextoExterno.ActoNotifPension_MPE.FirstOrDefault(x => x.CODPRESTACION == prestacion.CodPrestacion);

                    if (prestacionOriginal != null)
                    {
                        prestacionOriginal.CodActo = actoNotif_pen == null ? 0 : actoNotif_pen.CODPENSIONACTO;
                        prestacion.FinalizaPrestacion = Array.Exists(estadosPendienteLiquidar, x => x == prestacionOriginal.CodEstadoPrestacion);
                    }
                    break;
                case "Auxilio":
                    prestacionOriginal = (from q in _contextoExterno.Auxilio_MPE
                                          join e in _contextoExterno.EstadoPrestacionAuxilio_MPE on q.CODESTADOPRESTACION equals e.CODESTADOPRESTACION
                                          where q.CODPRESTACION == prestacion.CodPrestacion
                                          select new PrestacionOriginal
                                          {
                                              EstadoPrestacion = e.ESTADOPRESTACION,
                                              CodEstadoPrestacion = e.CODESTADOPRESTACION,
                                              CodActo = 0
                                          }).FirstOrDefault();
                    // Same pattern as the pension branch, using the auxilio act table and
                    // CODAUXILIOACTO.
                    var actoNotif_auxi = _contextoExterno.ActoNotifAuxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == prestacion.CodPrestacion);

                    if (prestacionOriginal != null)
                    {
                        prestacionOriginal.CodActo = actoNotif_auxi == null ? 0 : actoNotif_auxi.CODAUXILIOACTO;
                        prestacion.FinalizaPrestacion = Array.Exists(estadosPendienteLiquidarAux, x => x == prestacionOriginal.CodEstadoPrestacion);
                    }

                    break;
                default:
                    break;
            }
            if (prestacionOriginal != null)
            {
                prestacion.EstadoPresOriginal = prestacionOriginal.EstadoPrestacion;
                prestacion.CodEstadoPresOriginal = prestacionOriginal.CodEstadoPrestacion;
                prestacion.CodActoPrestacion = prestacionOriginal.CodActo;
            }

            return prestacion;
        }

        private void ActualizarEstadoProcesoTutela(decimal codProcesoPrestacionTutela, decimal codEstadoPaso)
        {
            // Expects the process code to exist. Inside TransaccionSiguientePaso, this save
            // becomes permanent only on Commit.
            var tramite = SeleccionarProceso(codProcesoPrestacionTutela);
            tramite.CODESTADOPASO = codEstadoPaso;
            tramite.FECHAMODIFICACION = DateTime.Now;
            tramite.USUARIOMODIFICACION = Motor.Certificado.Usuario;
            _contexto.SaveChanges();
        }

        private void ActualizarRadicadoYAsignacion(PrestacionTutela_MPE tramiteTutela, decimal codEstadoPaso)
        {
            // Copies the three fields from the caller's object onto the tracked row loaded by
            // code, so only these columns change.
            var tramiteSelect = SeleccionarPrestacion(tramiteTutela.CODPRESTACION);
            tramiteSelect.NUMERORADICADO = tramiteTutela.NUMERORADICADO;
            tramiteSelect.FECHARADICADO = tramiteTutela.FECHARADICADO;
            tramiteSelect.USUARIOASIGNADO = tramiteTutela.USUARIOASIGNADO;
            _contexto.SaveChanges();

            var usuarioAsigna = Motor.Certificado.Usuario;
            var codTutelaAsigna = EnumTutelaAsignacion.Tutela;
            // Step state 3 gives Tutela and 4 gives Primo. Any other state keeps the Tutela
            // default.
            if (codEstadoPaso == new decimal(3))
                codTutelaAsigna = EnumTutelaAsignacion.Tutela;
            else if (codEstadoPaso == new decimal(4))
                codTutelaAsigna = EnumTutelaAsignacion.Primo;

            // The enum is cast to int and widened to decimal for the detail row. The tutela's user
            // becomes the assigned one, and the certificate user is recorded as the one who
            // assigns.
            GuardarTutelaAsignacionDte(tramiteTutela.CODPRESTACION, ((int)codTutelaAsigna), tramiteTutela.USUARIOASIGNADO, usuarioAsigna);
        }

        private void GuardarTutelaAsignacionDte(decimal codTramite, decimal codTutelaAsigna, string usuario, string usuarioAsigna)
        {
            // Works as an upsert keyed on tramite and assignment type: an existing row is updated,
            // otherwise a new one is inserted.
            var tutelaAsignaDte = _contexto.TutelaAsignacionDet_MPE.FirstOrDefault(x => x.CODTRAMITE == codTramite && x.CODTUTELAASIGNACION == codTutelaAsigna);
            if (tutelaAsignaDte != null)
                ActualizarTutelaAsignacionDte(codTramite, codTutelaAsigna, usuario, usuarioAsigna);
            else
                InsertarTutelaAsignacionDte(codTramite, codTutelaAsigna, usuario, usuarioAsigna);
        }

        public void InsertarTutelaAsignacionDte(decimal codTramite, decimal codTutelaAsigna, string usuario, string usuarioAsigna)
        {
            // FECHA is stamped with the current time rather than taken from the caller.
            var tutelaAsignaDte = new TutelaAsignacionDet_MPE
            {
                CODTRAMITE = codTramite,
                CODTUTELAASIGNACION = codTutelaAsigna,
                USUARIO = usuario,
                FECHA = DateTime.Now,
                USUARIOASIGNA = usuarioAsigna
            };
            _contexto.TutelaAsignacionDet_MPE.Add(tutelaAsignaDte);
            _contexto.SaveChanges();
        }

        public void ActualizarTutelaAsignacionDte(decimal codTramite, decimal codTutelaAsigna, string usuario, string usuarioAsigna)
        {
            // Loads the same row again; the context hands back its tracked entity, so the changes
            // below save over it. When called directly, this method expects that row to exist.
            var tutelaAsignaDte = _contexto.TutelaAsignacionDet_MPE.FirstOrDefault(x => x.CODTRAMITE == codTramite && x.CODTUTELAASIGNACION == codTutelaAsigna);
            tutelaAsignaDte.FECHA = DateTime.Now;
            tutelaAsignaDte.USUARIO = usuario;
            tutelaAsignaDte.USUARIOASIGNA = usuarioAsigna;
            _contexto.SaveChanges();
        }

        #endregion PrestacionTutela

        #region PreTutelaDocumento

        /// <summary>
        /// Busca los documentos que el tramite tiene guardado.
        /// </summary>
        /// <param name="codTramite"></param>
        /// <returns></returns>
        public List<PreTutelaDocumento_MPE> BuscarDocumentos(decimal codTramite)
        {
            return _contexto.PreTutelaDocumento_MPE.Where(x => x.CODPRESTACION == codTramite).ToList();
        }


        /// <summary>
        /// Busca el documento que el tramite tiene guardado de acuerdo al tipo de documento.
        /// </summary>
        /// <param name="codTramite"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public PreTutelaDocumento_MPE BuscarDocumento(decimal codTramite, decimal codTipoDocumento)
        {
            // Returns null when no document of that type is stored; EliminarDocumento depends on
            // this.
            return _contexto.PreTutelaDocumento_MPE.FirstOrDefault(x => x.CODPRESTACION == codTramite && x.CODTIPODOCPRESTACION == codTipoDocumento);
        }

        /// <summary>
        /// Busca el seleccionar un tipo de documento con sus criterios
        /// </summary>
        /// <param name="codTramite"></param>
        /// <param name="codTipoDocumento"></param>
        /// <param name="fase"></param>
        /// <returns></returns>
        public List<PresDocTutCriterio_MPE> SeleccionarTdocTauxCriteriosFase(decimal codTramite, decimal codTipoDocumento, decimal fase)
        {
            return _contexto.PresDocTutCriterio_MPE.Where(x => x.CODPRESTACION == codTramite && x.CODTIPODOCUMENTOPRE == codTipoDocumento && x.FASE == fase).ToList();
        }

        /// <summary>
        /// Elimina el documento que el tramite tiene guardado de acuerdo al tipo de documento.
        /// </summary>
        /// <param name="codTramite"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public void EliminarDocumento(decimal codTramite, decimal codTipoDocumento)
        {
            var documento = BuscarDocumento(codTramite, codTipoDocumento);
            // Deleting a document that is not stored does nothing and saves nothing.
            if (documento != null)
            {
                _contexto.PreTutelaDocumento_MPE.Remove(documento);
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Busca el un criterio en el documento
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <param name="codCriterio"></param>
        /// <param name="fase"></param>
        /// <returns></returns>
        public bool ExisteDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            // All four keys, phase included, must match a stored row.
            return _contexto.PresDocTutCriterio_MPE.Any(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento && x.CODCRITERIODOCUMENTO == codCriterio && x.FASE == fase);
        }

        /// <summary>
        /// Actualiza el un criterio en el documento
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <param name="codCriterio"></param>
        /// <param name="fase"></param>
        /// <param name="cumple"></param>
        public void ActualizarDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            // Expects the criterion row to exist for this phase. Check it with
            // ExisteDocumentoCriterio, or create it with InsertarDocumentoCriterio, before
            // calling.
            var documentoCriterio = SeleccionarDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase);
            documentoCriterio.CUMPLE = cumple;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Insertar documento criterio
        /// </summary>
        /// <param name="modelo"></param>
        public void InsertarDocumentoCriterio(PresDocTutCriterio_MPE modelo)
        {
            // The model is added exactly as given; no key, date or user is assigned here.
            _contexto.PresDocTutCriterio_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Busca los criterios de un tipo de documento
        /// </summary>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public List<CriterioDocTutela_MPE> SeleccionarTdocTTutelaCriterios(decimal codTipoDocumento)
        {
            // Links each document-per-tutela row to its criteria through CODTDOCXTUTELA =
            // CODTDOCUMENTOXTUTELA and keeps only the criteria. A type with no criteria yields an
            // empty list.
            return (_contexto.TDocumentoXTutela_MPE.Join(_contexto.CriterioDocTutela_MPE, (tt => tt.CODTDOCXTUTELA), (c => c.CODTDOCUMENTOXTUTELA),
                                                        (tt, c) => new { tt = tt, c = c })
                                                                .Where(x => x.tt.CODTIPODOCUMENTOPRE == codTipoDocumento)
                                                                .Select(x => x.c)).ToList();
        }

        /// <summary>
        /// Busca los criterios y si existen los cumple
        /// </summary>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public List<PresDocTutCriterio_MPE> SeleccionarDocTutCriterio(decimal codPrestacion, decimal codTipoDocumento, List<decimal> listadoCriterios)
        {
            // Unlike the four-key overload below, this query does not filter on phase, so rows of
            // every phase are returned. The list becomes an SQL IN, and an empty list matches no
            // row.
            return _contexto.PresDocTutCriterio_MPE
                .Where(x => x.CODPRESTACION == codPrestacion
                    && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                    && listadoCriterios.Contains(x.CODCRITERIODOCUMENTO)).ToList();
        }

        /// <summary>
        /// Actualiza el campo es valido del documento
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <param name="esValido"></param>
        public void ActualizarDocumentoEsValido(decimal codPrestacion, decimal codTipoDocumento, string esValido)
        {
            // Expects the stored document of that type to exist.
            var documento = _contexto.PreTutelaDocumento_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCPRESTACION == codTipoDocumento);
            documento.ESVALIDO = esValido;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Buscar un criterio
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <param name="codCriterio"></param>
        /// <param name="fase"></param>
        /// <returns></returns>
        private PresDocTutCriterio_MPE SeleccionarDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            // Same filter as the public four-key SeleccionarDocTutCriterio; returns null when the
            // row is absent.
            return _contexto.PresDocTutCriterio_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion
                    && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                    && x.CODCRITERIODOCUMENTO == codCriterio
                    && x.FASE == fase);
        }

        /// <summary>
        /// Carga las observaciones del documento
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public List<TutelaDocumentoObservacion> CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Projected inside the query, so only these five columns are read. The result is an
            // empty list when the document has no observations.
            var lista = (from o in _contexto.TutelaDocObs_MPE
                         where o.CODPRESTACION == codPrestacion
                            && o.CODTIPODOCUMENTOPRE == codTipoDocumento
                         select new TutelaDocumentoObservacion()
                         {
                             CodPrestacion = o.CODPRESTACION,
                             CodTipoDocumento = o.CODTIPODOCUMENTOPRE,
                             Observaciones = o.OBSERVACIONES,
                             Fecha = o.FECHA,
                             Usuario = o.USUARIO
                         });
            return lista.ToList();
        }

        public TutelaDocumentoBase CargarObservacionesBase(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Only the two codes are filled. The result is null when no document of that type is
            // stored, so the caller can test for the document without loading its file fields.
            var lista = (from p in _contexto.PreTutelaDocumento_MPE
                         where p.CODPRESTACION == codPrestacion
                            && p.CODTIPODOCPRESTACION == codTipoDocumento
                         select new TutelaDocumentoBase()
                         {
                             CodPrestacion = p.CODPRESTACION,
                             CodTipoDocumento = p.CODTIPODOCPRESTACION
                         });
            return lista.FirstOrDefault();
        }

        /// <summary>
        /// Limpia los criterios de un documento y fase
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="fase"></param>
        public void LimpiarCriteriosXFase(decimal codPrestacion, decimal fase)
        {
            // Covers every document type of the tutela for that phase. The rows are kept and
            // CUMPLE is set to null, whereas LimpiarCriterios removes a row.
            var documentosCriterios = _contexto.PresDocTutCriterio_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.FASE == fase).ToList();
            foreach (var item in documentosCriterios)
            {
                item.CUMPLE = null;
            }
            // A single SaveChanges covers the whole batch; when no rows match, nothing is saved.
            _contexto.SaveChanges();
        }


        /// <summary>
        /// Buscar un criterio en el documento
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <param name="codCriterio"></param>
        /// <param name="fase"></param>
        /// <returns></returns>
        public PresDocTutCriterio_MPE SeleccionarDocTutCriterio(decimal codTramite, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            return _contexto.PresDocTutCriterio_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codTramite
                    && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                    && x.CODCRITERIODOCUMENTO == codCriterio
                    && x.FASE == fase);
        }

        /// <summary>
        /// Elimina un criterio del documento
        /// </summary>
        /// <param name="modelo"></param>
        public void LimpiarCriterios(PresDocTutCriterio_MPE modelo)
        {
            // Only the four key fields of the model are used to find the row; its other values are
            // ignored. A missing row means nothing is removed.
            var documentosCriterios = SeleccionarDocTutCriterio(modelo.CODPRESTACION, modelo.CODTIPODOCUMENTOPRE, modelo.CODCRITERIODOCUMENTO, modelo.FASE);
            if (documentosCriterios != null)
            {
                _contexto.PresDocTutCriterio_MPE.Remove(documentosCriterios);
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Inserta las observaciones de los documentos
        /// </summary>
        /// <param name="modelo"></param>
        public void InsertarObservaciones(TutelaDocumentoObservacion modelo)
        {
            // Only CodPrestacion, CodTipoDocumento and Observaciones come from the model. Key,
            // date and user are set here, so any Fecha or Usuario on the model is ignored.
            var observacion = new TutelaDocObs_MPE
            {
                CODTUTELADOCOBS = ObtenerConsecutivo<TutelaDocObs_MPE>(_contexto, m => m.CODTUTELADOCOBS, true),
                CODPRESTACION = modelo.CodPrestacion,
                CODTIPODOCUMENTOPRE = modelo.CodTipoDocumento,
                OBSERVACIONES = modelo.Observaciones,
                FECHA = DateTime.Now,
                USUARIO = Motor.Certificado.Usuario
            };
            _contexto.TutelaDocObs_MPE.Add(observacion);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Guardar el documento que el tramite tiene guardado de acuerdo al tipo de documento.
        /// </summary>
        /// <param name="modelo"></param>
        public void GuardarDocumento(PreTutelaDocumento_MPE modelo)
        {
            // The model is added as given; nothing here looks for a stored document of the same
            // type.
            _contexto.PreTutelaDocumento_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        #endregion PreTutelaDocumento

        #region Procesos

        public List<ProcesoPrestacionTutela_MPE> SeleccionarProcesosPrestacion(decimal codPrestacion)
        {
            // Returns every process row of the tutela, with no ordering applied.
            return _contexto.ProcesoPrestacionTutela_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }

        public ProcesoPrestacionTutela_MPE SeleccionarProceso(decimal codProcesoPrestacionTutela)
        {
            // Returns null when the code is missing; ActualizarEstadoProcesoTutela reads its
            // result without checking.
            return _contexto.ProcesoPrestacionTutela_MPE.FirstOrDefault(x => x.CODPROCESO == codProcesoPrestacionTutela);
        }

        #endregion Procesos

        #region Consultas

        public List<TipoTerminoTutela_MPE> CargarListaTipoTermino()
        {
            return _contexto.TipoTerminoTutela_MPE.ToList();
        }

        public List<EstadoPrestacionTutela_MPE> CargarListaEstados()
        {
            return _contexto.EstadoPrestacionTutela_MPE.ToList();
        }

        public List<TipoInstanciaTutela_MPE> CargarListaTipoInstancia()
        {
            return _contexto.TipoInstanciaTutela_MPE.ToList();
        }

        public List<JuzgadoTutela_MPE> CargarListaJuzgados()
        {
            // Only juzgados whose ACTIVO is "S" are listed; the other catalogs here return every
            // row.
            return _contexto.JuzgadoTutela_MPE.Where(x => x.ACTIVO == "S").ToList();
        }

        public List<ProcesoPasoTutela_MPE> SeleccionarProcesoPasos()
        {
            return _contexto.ProcesoPasoTutela_MPE.ToList();
        }

        public PrestacionTutela_MPE SeleccionarPrestacion(decimal codPrestacion)
        {
            // Returns null when the code is missing. ActualizarRadicadoYAsignacion and
            // ActualizarUsuario use the result directly.
            return _contexto.PrestacionTutela_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        public PrestacionTutela_MPE PrestacionXCodPrestacionSolicitud(decimal codPrestacionSolicitud, string tipo)
        {
            // Matches solicitation code and type, and only tutelas whose state code is 7. When
            // several match, the first one returned is used.
            return _contexto.PrestacionTutela_MPE.FirstOrDefault(x => x.CODPRESTACIONSOLICITUD == codPrestacionSolicitud && x.TIPOPRESTACION==tipo && x.CODESTADOPRESTACION==7);
        }

        /// <summary>
        /// Trámites de tutela con su estado, instancia, término y juzgado. Tiempo es el de su tipo de término
        /// (1 horas, 2 días, como lo lee PrestacionTutelaPrc.OrdenarListaFiltro); FechaMaxima la calcula el proceso.
        /// </summary>
        private IQueryable<Tutela_M> ConsultarTramites(IQueryable<PrestacionTutela_MPE> tramites)
        {
            // The inner join on state drops any tutela whose state code has no row in the state
            // table. Instance, term and juzgado are left joins, so a missing one leaves its name
            // null and the tutela stays. Termino and TipoTermino receive the same value.
            // FinalizaPrestacion and the original-state fields are not set here. The result stays
            // an IQueryable, so callers can add ordering or FirstOrDefault before it runs.
            return from t in tramites
                   join e in _contexto.EstadoPrestacionTutela_MPE on t.CODESTADOPRESTACION equals e.CODESTADOPRESTACION
                   from i in _contexto.TipoInstanciaTutela_MPE.Where(x => x.CODTIPOINSTANCIA == t.CODTIPOINSTANCIA).DefaultIfEmpty()
                   from tt in _contexto.TipoTerminoTutela_MPE.Where(x => x.CODTIPOTERMINO == t.CODTIPOTERMINO).DefaultIfEmpty()
                   from j in _contexto.JuzgadoTutela_MPE.Where(x => x.CODJUZGADO == t.CODJUZGADO).DefaultIfEmpty()
                   select new Tutela_M
                   {
                       CodTramiteTutela = t.CODPRESTACION,
                       CodEstadoTramite = t.CODESTADOPRESTACION,
                       CodTipoTermino = t.CODTIPOTERMINO,
                       NumeroRadicado = t.NUMERORADICADO,
                       FechaRadicado = t.FECHARADICADO,
                       Estado = e.ESTADOPRESTACION,
                       Instancia = i.TIPOINSTANCIA,
                       Termino = tt.TIPOTERMINO,
                       TipoTermino = tt.TIPOTERMINO,
                       Tiempo = t.CODTIPOTERMINO == 1 ? t.HORAS : t.DIAS,
                       Juzgado = j.JUZGADO,
                       UsuarioAsignado = t.USUARIOASIGNADO,
                       CodPrestacion = t.CODPRESTACIONSOLICITUD,
                       CodEmpleado = t.CODEMPLEADO,
                       Observaciones = t.OBSERVACIONES,
                       TipoPrestacion = t.TIPOPRESTACION,
                       ObservacionRespuesta = t.OBSERVACIONRESPUESTA,
                       Accionado = t.ACCIONADO,
                       Accionante = t.ACCIONANTE,
                       RadicadoTutela = t.RADICADOTUTELA,
                       Apoderado = t.APODERADO
                   };
        }

        private static TutelaItemFiltro ComoItemFiltro(Tutela_M x)
        {
            // Runs in memory after ToList, because a method call cannot be translated to SQL.
            // Observations, respuesta, the parties, the tutela radicado and the apoderado are not
            // copied into the item.
            return new TutelaItemFiltro
            {
                CodTramiteTutela = x.CodTramiteTutela, CodEstadoTramite = x.CodEstadoTramite, CodTipoTermino = x.CodTipoTermino,
                NumeroRadicado = x.NumeroRadicado, FechaRadicado = x.FechaRadicado, Estado = x.Estado, Instancia = x.Instancia,
                Termino = x.Termino, Tiempo = x.Tiempo, TipoTermino = x.TipoTermino, FechaMaxima = x.FechaMaxima, Juzgado = x.Juzgado,
                UsuarioAsignado = x.UsuarioAsignado, CodPrestacion = x.CodPrestacion, CodEmpleado = x.CodEmpleado,
                TipoPrestacion = x.TipoPrestacion, EstadoPresOriginal = x.EstadoPresOriginal, CodEstadoPresOriginal = x.CodEstadoPresOriginal,
                FinalizaPrestacion = x.FinalizaPrestacion
            };
        }

        private IQueryable<PrestacionTutela_MPE> FiltrarTramites(TutelaFiltroViewModel filtro)
        {
            // Each filter field that is null or empty drops its condition. Example: with only
            // CodEmpleado = 5 set, the only condition is x.CODEMPLEADO == 5; with every field
            // empty, all tutelas are returned.
            return _contexto.PrestacionTutela_MPE.Where(x =>
                (!filtro.CodTipoInstancia.HasValue || x.CODTIPOINSTANCIA == filtro.CodTipoInstancia.Value) &&
                (!filtro.CodEmpleado.HasValue || x.CODEMPLEADO == filtro.CodEmpleado.Value) &&
                (!filtro.CodJuzgado.HasValue || x.CODJUZGADO == filtro.CodJuzgado.Value) &&
                (!filtro.CodEstadoTutela.HasValue || x.CODESTADOPRESTACION == filtro.CodEstadoTutela.Value) &&
                (string.IsNullOrEmpty(filtro.UsuarioAsignado) || x.USUARIOASIGNADO == filtro.UsuarioAsignado));
        }

        /// <summary>
        /// Trámites del filtro en los estados dados; sin visualizarTodo, solo los asignados al usuario actual.
        /// </summary>
        public List<TutelaItemFiltro> CargarFiltro(TutelaFiltroViewModel filtro, bool visualizarTodo, List<decimal> codigosEstado)
        {
            string usuario = Motor.Certificado.Usuario;
            // The state must appear in codigosEstado, so an empty list returns nothing here. With
            // visualizarTodo false, only tutelas whose USUARIOASIGNADO equals the certificate user
            // remain.
            var tramites = FiltrarTramites(filtro).Where(x => codigosEstado.Contains(x.CODESTADOPRESTACION) && (visualizarTodo || x.USUARIOASIGNADO == usuario));
            return ConsultarTramites(tramites).ToList().Select(ComoItemFiltro).ToList();
        }

        /// <summary>
        /// Trámites del filtro para repartir; una lista de estados vacía no restringe el estado.
        /// </summary>
        public List<TutelaItemFiltro> CargarFiltroReparto(TutelaFiltroViewModel filtro, List<decimal> codigosEstado)
        {
            // An empty codigosEstado skips the state condition, and there is no user restriction,
            // unlike in CargarFiltro.
            var tramites = FiltrarTramites(filtro).Where(x => !codigosEstado.Any() || codigosEstado.Contains(x.CODESTADOPRESTACION));
            return ConsultarTramites(tramites).ToList().Select(ComoItemFiltro).ToList();
        }

        public Tutela_M CargarTramiteTutela(decimal codTutela, bool finalizaPrestacion = false)
        {
            // The flag is stored as passed, not computed. The result is null when no tutela has
            // this code, or when its state code has no row in the state table.
            var tramite = ConsultarTramites(_contexto.PrestacionTutela_MPE.Where(x => x.CODPRESTACION == codTutela)).FirstOrDefault();
            if (tramite != null)
                tramite.FinalizaPrestacion = finalizaPrestacion;
            return tramite;
        }

        /// <summary>
        /// El trámite de tutela más reciente de la prestación solicitada.
        /// </summary>
        public Tutela_M CargarTramiteTutelaXCodSolicitud(decimal codPrestacionSolicitud)
        {
            // The most recent tutela is the one with the highest tutela code. The ordering runs
            // inside the query, before FirstOrDefault.
            return ConsultarTramites(_contexto.PrestacionTutela_MPE.Where(x => x.CODPRESTACIONSOLICITUD == codPrestacionSolicitud))
                .OrderByDescending(x => x.CodTramiteTutela).FirstOrDefault();
        }

        public Tutela_M CargarTramiteConsulta(decimal codTutela)
        {
            // Same as CargarTramiteTutela with FinalizaPrestacion left false.
            return CargarTramiteTutela(codTutela);
        }

        /// <summary>
        /// Documentos que la tutela pide (TDOCUMENTOXTUTELA) con el guardado del trámite, si lo hay; codTipoDocumento 0 trae
        /// todos. La fase no cambia los documentos pedidos: sus criterios se leen por fase aparte.
        /// </summary>
        public List<TutelaDocumento> CargarDocumentos(decimal codTramite, decimal fase, decimal codTipoDocumento)
        {
            // Left join on the stored documents: a document the tutela asks for but that is not
            // yet stored still produces a row, with null file fields and Existe 0. Example:
            // codTipoDocumento 0 with three types configured and one stored returns three rows,
            // one of them with Existe 1.
            return (from td in _contexto.TDocumentoXTutela_MPE
                    join tp in _contexto.TipoDocumentoPre_MPE on td.CODTIPODOCUMENTOPRE equals tp.CODTIPODOCUMENTOPRE
                    from d in _contexto.PreTutelaDocumento_MPE.Where(x => x.CODPRESTACION == codTramite && x.CODTIPODOCPRESTACION == td.CODTIPODOCUMENTOPRE).DefaultIfEmpty()
                    where codTipoDocumento == 0 || td.CODTIPODOCUMENTOPRE == codTipoDocumento
                    select new TutelaDocumento
                    {
                        CodTramite = codTramite,
                        CodTipoDocumento = td.CODTIPODOCUMENTOPRE,
                        TipoDocumento = tp.TIPODOCUMENTOPRE,
                        CodTDocumentoTTutela = td.CODTDOCXTUTELA,
                        EsObligatorio = td.ESOBLIGATORIO,
                        NombreOriginal = d.NOMBREORIGINAL,
                        Ruta = d.RUTA,
                        EsValido = d.ESVALIDO,
                        Existe = d == null ? 0 : 1
                    }).ToList();
        }

        /// <summary>
        /// Auxilios del empleado en los estados dados (PREBUSTUT), para escoger la prestación de la tutela.
        /// </summary>
        public List<PrestacionItem> CargarListaPrestaciones(decimal codEmpleado, string[] codigosEstado)
        {
            // The codes arrive as strings and are parsed before the query because decimal.Parse is
            // not translated to SQL. A non-numeric code throws FormatException, and parsing
            // follows the current culture.
            var estados = codigosEstado.Select(decimal.Parse).ToList();
            // Inner join with PrestacionInfo, which holds the employee code; an auxilio without an
            // info row for this employee is left out. Every item is tagged Auxilio.
            return (from a in _contextoExterno.Auxilio_MPE
                    join pi in _contextoExterno.PrestacionInfo_MPE on a.CODPRESTACION equals pi.CODPRESTACION
                    where pi.CODEMPLEADO == codEmpleado && estados.Contains(a.CODESTADOPRESTACION)
                    select new PrestacionItem
                    {
                        CodPrestacion = a.CODPRESTACION,
                        FechaRadicado = a.FECHARADICADO,
                        NumeroRadicado = a.NUMRADICADO,
                        Tipo = "Auxilio"
                    }).ToList();
        }

        public TutelaAsignacionDet_MPE SeleccionarAsignacionDetalle(decimal codPrestacion, decimal codTutelaAsignacion)
        {
            // Returns null when the tutela has no assignment of that type.
            return _contexto.TutelaAsignacionDet_MPE.FirstOrDefault(x => x.CODTRAMITE == codPrestacion && x.CODTUTELAASIGNACION == codTutelaAsignacion);
        }

        #endregion Consultas

        #region Administrador

        public void ActualizarUsuario(decimal codPrestacion, string usuarioAsignado)
        {
            // Expects the tutela to exist. Besides the assigned user, FECHAESTADO is stamped with
            // the current time. The assignment detail table is not touched here, unlike in
            // ActualizarRadicadoYAsignacion.
            var tutela = SeleccionarPrestacion(codPrestacion);
            tutela.USUARIOASIGNADO = usuarioAsignado;
            tutela.FECHAESTADO = DateTime.Now;
            _contexto.SaveChanges();
        }

        #endregion
    }
}
