/*
 * Data access for tutela cases over the PEContexto taken from Motor. It creates cases and their
 * process steps, advances steps, records filing data and user assignments, handles attached
 * documents with their checklist criteria and observations, and loads catalogues and the
 * distribution list. Apart from the assignee query, which runs through a DapperBD on
 * Motor.CadenaConexionFM, every method uses the one shared context, so entities loaded by one
 * helper stay tracked and are written by the next SaveChanges. CrearProcesoInicialTutela and
 * TransaccionSiguientePaso open a transaction on that context and chain helpers that each save, so
 * their writes commit together or not at all.
 */
using FendaNo.BD.Contexto;
using FendaNo.BD.FM;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class TutelaBD : BaseBD
    {
        /// <summary>
        /// Shared by every EF method here, so a transaction begun on its Database also covers the
        /// SaveChanges calls made inside the helper methods.
        /// </summary>
        private readonly PEContexto _contexto;

        public TutelaBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        #region Funciones validaciones

        public bool ExisteEmpleado(decimal codEmpleado)
        {
            // Translated to an EXISTS-style query, so no employee row is loaded.
            return _contexto.Empleado_MPE.Any(x => x.CODEMPLEADO == codEmpleado);
        }

        /// <summary>
        /// Creates a case and its first process row as one unit: if either insert throws, the
        /// transaction is disposed without Commit and EF Core rolls both back.
        /// </summary>
        public void CrearProcesoInicialTutela(PrestacionTutela_MPE prestacion, ProcesoPrestacionTutela_MPE procesoPrestacion)
        {
            using (IDbContextTransaction trans = _contexto.Database.BeginTransaction())
            {
                // Must run first, because it assigns CODPRESTACION, which the process row needs as
                // its link.
                InsertarTramiteTutela(prestacion);

                // Copies the key just assigned; the caller's value on procesoPrestacion is
                // overwritten.
                procesoPrestacion.CODPRESTACION = prestacion.CODPRESTACION;
                InsertarProcesoTramiteTutela(procesoPrestacion);

                trans.Commit();
            }
        }

        /// <summary>
        /// Assigns the next key through ObtenerConsecutivo and saves at once; called on its own, it
        /// runs outside any transaction.
        /// </summary>
        public void InsertarTramiteTutela(PrestacionTutela_MPE modelo)
        {
            modelo.CODPRESTACION = ObtenerConsecutivo<PrestacionTutela_MPE>(_contexto, m => m.CODPRESTACION);

            _contexto.PrestacionTutela_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        public void InsertarProcesoTramiteTutela(ProcesoPrestacionTutela_MPE procesoTutela)
        {
            // Key, creation date and user are always set here, so values the caller put in these
            // fields are replaced.
            procesoTutela.CODPROCESO = ObtenerConsecutivo<ProcesoPrestacionTutela_MPE>(_contexto, m => m.CODPROCESO);
            procesoTutela.FECHACREACION = DateTime.Now;
            procesoTutela.USUARIO = Motor.Usuario;

            _contexto.ProcesoPrestacionTutela_MPE.Add(procesoTutela);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Ranks active users of the role in objeto by how many cases of the given assignment kind
        /// they hold in one of the valid states, and returns the result of SeleccionarRegistro over
        /// that ranking.
        /// </summary>
        public async Task<string> ObtenerUsuarioAsignar(string objeto, string permiso, List<decimal> estadosValidos, decimal codTutelaAsignacion)
        {
            List<object> parametros = new List<object>();

            // Uses its own connection rather than _contexto, so this read is not part of any
            // transaction open on the EF context; the finally block disposes it even when the
            // query throws.
            DapperBD dapperBD = new DapperBD(Motor, Motor.CadenaConexionFM);
            try
            {
                // Single quotes in objeto are doubled so the value stays inside the SQL string
                // literal it is placed in.
                string rol = objeto?.Replace("'", "''");
                // Example: user A has two assignment rows of this kind whose cases are in a listed
                // state, user B has none; the state filter sits in the join, so B's unmatched rows
                // give a null state and CANTIDAD 0, A gets 2, and B sorts first.
                string query = $@"SELECT T.USUARIO FROM (
                    SELECT RU.USUARIO, SUM(CASE WHEN PP.CODESTADOPRESTACION IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ROLUSUARIO_TH RU
                        INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                        WHERE RU.ROL = '{rol}'
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN TUTELAASIGNACIONDET_TPE PD
                        ON PD.USUARIO = RU.USUARIO AND PD.CODTUTELAASIGNACION = {codTutelaAsignacion}
                    LEFT JOIN PRESTACIONTUTELA_TPE PP
                        ON PD.CODTRAMITE = PP.CODPRESTACION 
                    AND PP.CODESTADOPRESTACION IN ({string.Join(",", estadosValidos)})
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";

                return await dapperBD.SeleccionarRegistro<string>(query);
            }
            finally
            {
                dapperBD.Dispose();
            }
        }

        /// <summary>
        /// Advances a case to its next step in one transaction: optional filing and assignment
        /// update, step state of the current process, optional new process row, optional party
        /// fields; each helper saves, and only Commit makes it all permanent.
        /// </summary>
        public void TransaccionSiguientePaso(PrestacionTutela_MPE tramiteTutela, decimal codProcesoPrestacionTutela, decimal codEstadoPaso, ProcesoPrestacionTutela_MPE procesoTutelaNuevo, bool actualizarEstadoPrestacion, bool actualizarRadicadoYAsignacion, SolicitudTutelaViewModel modeloActualizar = null)
        {
            using (IDbContextTransaction trans = _contexto.Database.BeginTransaction())
            {
                // Filing data is written only when the flag is set and number, date and assigned
                // user are all present; otherwise the case row keeps its current filing values.
                if (actualizarRadicadoYAsignacion && !string.IsNullOrWhiteSpace(tramiteTutela.NUMERORADICADO) && tramiteTutela.FECHARADICADO != null && !string.IsNullOrWhiteSpace(tramiteTutela.USUARIOASIGNADO))
                    ActualizarRadicadoYAsignacion(tramiteTutela, codEstadoPaso);

                // If no process has this key, SeleccionarProceso yields null and the update
                // throws, so nothing is committed.
                ActualizarEstadoProcesoTutela(codProcesoPrestacionTutela, codEstadoPaso);

                if (procesoTutelaNuevo != null)
                    InsertarProcesoTramiteTutela(procesoTutelaNuevo);

                if (modeloActualizar != null)
                {
                    ActualizarPrestacionTutela(tramiteTutela.CODPRESTACION, modeloActualizar);
                }

                trans.Commit();
            }
        }

        /// <summary>
        /// Copies the four party and court-number fields onto the tracked case row; if no case has
        /// this key, the assignment on the null result throws.
        /// </summary>
        public void ActualizarPrestacionTutela(decimal codTutela, SolicitudTutelaViewModel modeloActualizar)
        {
            PrestacionTutela_MPE modelo = _contexto.PrestacionTutela_MPE.FirstOrDefault(x => x.CODPRESTACION == codTutela);

            modelo.ACCIONADO = modeloActualizar.Accionado;
            modelo.ACCIONANTE = modeloActualizar.Accionante;
            modelo.APODERADO = modeloActualizar.Apoderado;
            modelo.RADICADOTUTELA = modeloActualizar.RadicadoTutela;

            _contexto.SaveChanges();
        }

        /// <summary>
        /// For each list item, looks up the benefit the tutela refers to and copies its state name
        /// and code, and sets FinalizaPrestacion when that code is in the type's list; this issues
        /// one query per item.
        /// </summary>
        private List<TutelaItemFiltro> CargarEstadoPrestacionOriginal(List<TutelaItemFiltro> lista)
        {
            foreach (TutelaItemFiltro item in lista)
            {
                object prestacionOriginal = null;
                // Same code sets as CargarDatosPrestacionOriginal; changing one copy without the
                // other makes list and detail disagree on FinalizaPrestacion.
                decimal[] estadosPensionFinalizados = { 20, 21, 22, 99, 97, 100 };
                decimal[] estadosAuxilioFinalizados = { 22, 23, 24, 34, 38 };

                // Reset first so items of any other TipoPrestacion, or with no benefit row found,
                // end with false.
                item.FinalizaPrestacion = false;
                if (item.TipoPrestacion == "Pension")
                {
                    prestacionOriginal = _contexto.PrestacionPensionGalbedex_VPE
                        .Where(q => q.CODPRESTACION == item.CodPrestacion)
                        .Select(q => new { EstadoPrestacion = q.ESTADO, CodEstadoPrestacion = q.CODESTADOPRESTACIONPENSION })
                        .FirstOrDefault();

                    // Example: a Pension item with state code 21 gives true because 21 is in the
                    // pension list; an Auxilio item with code 21 gives false.
                    if (prestacionOriginal != null)
                        item.FinalizaPrestacion = Array.Exists(estadosPensionFinalizados, x => x == (prestacionOriginal as dynamic).CodEstadoPrestacion);
                }
                else if (item.TipoPrestacion == "Auxilio")
                {
                    prestacionOriginal = _contexto.Auxilio_MPE
                        .Join(_contexto.EstadoPrestacionAuxilio_MPE, q => q.CODESTADOPRESTACION, e => e.CODESTADOPRESTACION, (q, e) => new { q, e })
                        .Where(q => q.q.CODPRESTACION == item.CodPrestacion)
                        .Select(q => new { EstadoPrestacion = q.e.ESTADOPRESTACION, CodEstadoPrestacion = q.e.CODESTADOPRESTACION })
                        .FirstOrDefault();

                    if (prestacionOriginal != null)
                        item.FinalizaPrestacion = Array.Exists(estadosAuxilioFinalizados, x => x == (prestacionOriginal as dynamic).CodEstadoPrestacion);
                }

                // The anonymous projection is held as object and read through dynamic; items with
                // no match keep their original state fields as they were.
                if (prestacionOriginal != null)
                {
                    item.EstadoPresOriginal = (prestacionOriginal as dynamic).EstadoPrestacion;
                    item.CodEstadoPresOriginal = (prestacionOriginal as dynamic).CodEstadoPrestacion;
                }
            }

            return lista;
        }

        /// <summary>
        /// Detail version of the benefit lookup: also fetches the first notification act for the
        /// benefit and stores its code, or 0 when there is none.
        /// </summary>
        private Tutela_M CargarDatosPrestacionOriginal(Tutela_M prestacion)
        {
            // Starts non-null, so for a TipoPrestacion other than the two handled, the block at
            // the end copies a new PrestacionOriginal's values onto the case.
            PrestacionOriginal prestacionOriginal = new PrestacionOriginal();
            decimal[] estadosPensionFinalizarPrestacion = { 20, 21, 22, 99, 97, 100 };
            decimal[] estadosAuxilioFinalizarPrestacion = { 22, 23, 24, 34, 38 };

            prestacion.FinalizaPrestacion = false;
            switch (prestacion.TipoPrestacion)
            {
                case "Pension":
                    prestacionOriginal = _contexto.PrestacionPensionGalbedex_VPE
                        .Where(q => q.CODPRESTACION == prestacion.CodPrestacion)
                        .Select(q => new PrestacionOriginal
                        {
                            EstadoPrestacion = q.ESTADO,
                            CodEstadoPrestacion = q.CODESTADOPRESTACIONPENSION,
                            CodActo = 0
                        }).FirstOrDefault();

                    // Queried even when no benefit row is found; its code is used only when one
                    // is.
                    var actoPension = _contexto.ActoNotifPension_MPE.FirstOrDefault(x => x.CODPRESTACION == prestacion.CodPrestacion);
                    if (prestacionOriginal != null)
                    {
                        prestacionOriginal.CodActo = actoPension == null ? 0 : actoPension.CODPENSIONACTO;

                        prestacion.FinalizaPrestacion = Array.Exists(estadosPensionFinalizarPrestacion, x => x == prestacionOriginal.CodEstadoPrestacion);
                    }
                    break;
                case "Auxilio":
                    prestacionOriginal = _contexto.Auxilio_MPE
                        .Join(_contexto.EstadoPrestacionAuxilio_MPE, q => q.CODESTADOPRESTACION, e => e.CODESTADOPRESTACION, (q, e) => new { q, e })
                        .Where(q => q.q.CODPRESTACION == prestacion.CodPrestacion)
                        .Select(q => new PrestacionOriginal
                        {
                            EstadoPrestacion = q.e.ESTADOPRESTACION,
                            CodEstadoPrestacion = q.e.CODESTADOPRESTACION,
                            CodActo = 0,
                        }).FirstOrDefault();

                    var actoAuxilio = _contexto.ActoNotifAuxilio_MPE.FirstOrDefault(x => x.CODPRESTACION == prestacion.CodPrestacion);
                    if (prestacionOriginal != null)
                    {
                        prestacionOriginal.CodActo = actoAuxilio == null ? 0 : actoAuxilio.CODAUXILIOACTO;

                        prestacion.FinalizaPrestacion = Array.Exists(estadosAuxilioFinalizarPrestacion, x => x == prestacionOriginal.CodEstadoPrestacion);
                    }
                    break;
                default:
                    break;
            }

            // Null here only when one of the two queries found no benefit row; then the case's
            // state and act fields are left untouched.
            if (prestacionOriginal != null)
            {
                prestacion.EstadoPresOriginal = prestacionOriginal.EstadoPrestacion;
                prestacion.CodEstadoPresOriginal = prestacionOriginal.CodEstadoPrestacion;
                prestacion.CodActoPrestacion = prestacionOriginal.CodActo;
            }

            return prestacion;
        }

        #region Transaccion

        private void ActualizarEstadoProcesoTutela(decimal codProcesoPrestacionTutela, decimal codEstadoPaso)
        {
            // Blocks on the async lookup so it can run inside the synchronous transaction; the
            // loaded row is tracked, so SaveChanges writes the three changed fields.
            ProcesoPrestacionTutela_MPE procesoprestacion = SeleccionarProceso(codProcesoPrestacionTutela).GetAwaiter().GetResult();
            procesoprestacion.CODESTADOPASO = codEstadoPaso;
            procesoprestacion.FECHAMODIFICACION = DateTime.Now;
            procesoprestacion.USUARIOMODIFICACION = Motor.Usuario;

            _contexto.SaveChanges();
        }

        /// <summary>
        /// Writes filing number, date and assigned user onto the stored case, then records who was
        /// assigned, under an assignment kind chosen from the step code.
        /// </summary>
        private void ActualizarRadicadoYAsignacion(PrestacionTutela_MPE tramiteTutela, decimal codEstadoPaso)
        {
            PrestacionTutela_MPE modelo = SeleccionarPrestacion(tramiteTutela.CODPRESTACION).GetAwaiter().GetResult();
            modelo.NUMERORADICADO = tramiteTutela.NUMERORADICADO;
            modelo.FECHARADICADO = tramiteTutela.FECHARADICADO;
            modelo.USUARIOASIGNADO = tramiteTutela.USUARIOASIGNADO;

            _contexto.SaveChanges();

            // Step code 3 maps to Radicado and 4 to InterposicionRecurso; any other code falls
            // back to Radicado.
            EnumTutelaAsignacion asignacion = EnumTutelaAsignacion.Radicado;

            if (codEstadoPaso == 3M)
                asignacion = EnumTutelaAsignacion.Radicado;
            else if (codEstadoPaso == 4M)
                asignacion = EnumTutelaAsignacion.InterposicionRecurso;

            // The enum value becomes the decimal CODTUTELAASIGNACION, and Motor.Usuario is stored
            // as the user who made the assignment.
            GuardarTutelaAsignacionDte(tramiteTutela.CODPRESTACION, (int)asignacion, tramiteTutela.USUARIOASIGNADO, Motor.Usuario);
        }

        #endregion

        /// <summary>
        /// Upsert keyed on case and assignment kind: an existing row is updated, otherwise a new
        /// one is inserted, so each pair keeps one current row.
        /// </summary>
        private void GuardarTutelaAsignacionDte(decimal codTramite, decimal codTutelaAsigna, string usuario, string usuarioAsigna)
        {
            TutelaAsignacionDet_MPE modelo = _contexto.TutelaAsignacionDet_MPE.FirstOrDefault(x => x.CODTRAMITE == codTramite && x.CODTUTELAASIGNACION == codTutelaAsigna);
            if (modelo != null)
                ActualizarTutelaAsignacionDte(codTramite, codTutelaAsigna, usuario, usuarioAsigna);
            else
                InsertarTutelaAsignacionDte(codTramite, codTutelaAsigna, usuario, usuarioAsigna);
        }

        /// <summary>
        /// No key is generated here; the row is identified by case and assignment kind, and FECHA
        /// is stamped with the current time.
        /// </summary>
        public void InsertarTutelaAsignacionDte(decimal codTramite, decimal codTutelaAsigna, string usuario, string usuarioAsigna)
        {
            TutelaAsignacionDet_MPE asignacion = new TutelaAsignacionDet_MPE
            {
                CODTRAMITE = codTramite,
                CODTUTELAASIGNACION = codTutelaAsigna,
                USUARIO = usuario,
                FECHA = DateTime.Now,
                USUARIOASIGNA = usuarioAsigna
            };

            _contexto.TutelaAsignacionDet_MPE.Add(asignacion);
            _contexto.SaveChanges();
        }

        public void ActualizarTutelaAsignacionDte(decimal codTramite, decimal codTutelaAsigna, string usuario, string usuarioAsigna)
        {
            // Looks the row up again by the same pair; if it is absent, the field assignment
            // throws.
            TutelaAsignacionDet_MPE modelo = _contexto.TutelaAsignacionDet_MPE.FirstOrDefault(x => x.CODTRAMITE == codTramite && x.CODTUTELAASIGNACION == codTutelaAsigna);

            modelo.FECHA = DateTime.Now;
            modelo.USUARIO = usuario;
            modelo.USUARIOASIGNA = usuarioAsigna;
            _contexto.SaveChanges();
        }

        public List<PreTutelaDocumento_MPE> BuscarDocumentos(decimal codTramite)
        {
            // Returns every document row of the case, or an empty list.
            return _contexto.PreTutelaDocumento_MPE.Where(x => x.CODPRESTACION == codTramite).ToList();
        }

        public PreTutelaDocumento_MPE BuscarDocumento(decimal codTramite, decimal codTipoDocumento)
        {
            // Null when the case has no document of that type; EliminarDocumento relies on this to
            // do nothing.
            return _contexto.PreTutelaDocumento_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codTramite
                                  && x.CODTIPODOCPRESTACION == codTipoDocumento);
        }

        public List<PresDocTutCriterio_MPE> SeleccionarTdocTauxCriteriosFase(decimal codTramite, decimal codTipoDocumento, decimal fase)
        {
            // Criterion rows for one case, document type and phase.
            return _contexto.PresDocTutCriterio_MPE
                       .Where(x => x.CODPRESTACION == codTramite
                                && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                                && x.FASE == fase)
                       .ToList();

        }

        /// <summary>
        /// Deletes the document row only when it exists; a missing row is not an error.
        /// </summary>
        public void EliminarDocumento(decimal codTramite, decimal codTipoDocumento)
        {
            PreTutelaDocumento_MPE modelo = BuscarDocumento(codTramite, codTipoDocumento);
            if (modelo != null)
            {
                _contexto.PreTutelaDocumento_MPE.Remove(modelo);
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Checks the four-part key that ActualizarDocumentoCriterio and InsertarDocumentoCriterio
        /// work on; callers can use it to choose between them.
        /// </summary>
        public bool ExisteDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            return _contexto.PresDocTutCriterio_MPE.Any(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento && x.CODCRITERIODOCUMENTO == codCriterio && x.FASE == fase);
        }

        public void ActualizarDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            // Throws if the row does not exist, since the lookup returns null.
            PresDocTutCriterio_MPE modelo = SeleccionarDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase);
            modelo.CUMPLE = cumple;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Inserts the row as given; no key or audit field is set here.
        /// </summary>
        public void InsertarDocumentoCriterio(PresDocTutCriterio_MPE modelo)
        {
            _contexto.PresDocTutCriterio_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Catalogue of criteria defined for a document type, reached through the document-type
        /// link table.
        /// </summary>
        public List<CriterioDocTutela_MPE> SeleccionarTdocTTutelaCriterios(decimal codTipoDocumento)
        {
            var listado = _contexto.TDocumentoXTutela_MPE
                .Join(_contexto.CriterioDocTutela_MPE, tt => tt.CODTDOCXTUTELA, c => c.CODTDOCUMENTOXTUTELA, (tt, c) => new { tt, c })
                .Where(x => x.tt.CODTIPODOCUMENTOPRE == codTipoDocumento)
                .Select(c => c.c)
                .ToList();

            return listado;
        }

        /// <summary>
        /// No phase filter, so a criterion stored for two phases appears twice; an empty criteria
        /// list matches no rows.
        /// </summary>
        public List<PresDocTutCriterio_MPE> SeleccionarDocTutCriterio(decimal codPrestacion, decimal codTipoDocumento, List<decimal> listadoCriterios)
        {
            return _contexto.PresDocTutCriterio_MPE
                .Where(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento && listadoCriterios.Contains(x.CODCRITERIODOCUMENTO))
                .ToList();
        }

        public void ActualizarDocumentoEsValido(decimal codPrestacion, decimal codTipoDocumento, string esValido)
        {
            // Same lookup as BuscarDocumento; if the document is missing, setting ESVALIDO throws.
            PreTutelaDocumento_MPE modelo = _contexto.PreTutelaDocumento_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCPRESTACION == codTipoDocumento);
            modelo.ESVALIDO = esValido;

            _contexto.SaveChanges();
        }

        /// <summary>
        /// Same query as the public four-key SeleccionarDocTutCriterio overload.
        /// </summary>
        private PresDocTutCriterio_MPE SeleccionarDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            return _contexto.PresDocTutCriterio_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento && x.CODCRITERIODOCUMENTO == codCriterio && x.FASE == fase);
        }

        public List<TutelaDocumentoObservacion> CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Returned in the order the database gives; CargarObservacionesBaseAsync sorts newest
            // first.
            var observaciones = _contexto.TutelaDocObs_MPE
                .Where(o => o.CODPRESTACION == codPrestacion && o.CODTIPODOCUMENTOPRE == codTipoDocumento)
                .Select(o => new TutelaDocumentoObservacion
                {
                    CodPrestacion = o.CODPRESTACION,
                    CodTipoDocumento = o.CODTIPODOCUMENTOPRE,
                    Observaciones = o.OBSERVACIONES,
                    Fecha = o.FECHA,
                    Usuario = o.USUARIO
                })
                .ToList();

            return observaciones;
        }

        /// <summary>
        /// Wraps the observations in a view model that carries the two codes, so a document with no
        /// notes still yields a model with an empty list.
        /// </summary>
        public async Task<TutelaDocumentoObservacionViewModel> CargarObservacionesBaseAsync(decimal codPrestacion, decimal codTipoDocumento)
        {
            var modelo = new TutelaDocumentoObservacionViewModel
            {
                CodPrestacion = codPrestacion,
                CodTipoDocumento = codTipoDocumento
            };
            var observaciones = _contexto.TutelaDocObs_MPE
                .Where(o => o.CODPRESTACION == codPrestacion && o.CODTIPODOCUMENTOPRE == codTipoDocumento)
                .Select(o => new TutelaDocumentoObservacion
                {
                    CodPrestacion = o.CODPRESTACION,
                    CodTipoDocumento = o.CODTIPODOCUMENTOPRE,
                    Observaciones = o.OBSERVACIONES,
                    Fecha = o.FECHA,
                    Usuario = o.USUARIO
                }).OrderByDescending(x => x.Fecha);
            modelo.Observaciones = await observaciones.ToListAsync();

            return modelo;
        }

        /// <summary>
        /// Clears CUMPLE on every criterion of the case in that phase, across all document types;
        /// rows are kept, and one SaveChanges writes every change.
        /// </summary>
        public void LimpiarCriteriosXFase(decimal codPrestacion, decimal fase)
        {
            List<PresDocTutCriterio_MPE> modelos = _contexto.PresDocTutCriterio_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.FASE == fase).ToList();
            foreach (PresDocTutCriterio_MPE modelo in modelos)
            {
                modelo.CUMPLE = null;
            }

            _contexto.SaveChanges();
        }

        public PresDocTutCriterio_MPE SeleccionarDocTutCriterio(decimal codTramite, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            return _contexto.PresDocTutCriterio_MPE
                            .FirstOrDefault(x => x.CODPRESTACION == codTramite
                                && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                                && x.CODCRITERIODOCUMENTO == codCriterio
                                && x.FASE == fase);
        }

        /// <summary>
        /// Removes the stored row matching the model's four-part key, and does nothing when none
        /// exists; other fields of the model are not compared.
        /// </summary>
        public void LimpiarCriterios(PresDocTutCriterio_MPE modelo)
        {
            var modificar = SeleccionarDocTutCriterio(modelo.CODPRESTACION, modelo.CODTIPODOCUMENTOPRE, modelo.CODCRITERIODOCUMENTO, modelo.FASE);

            if (modificar != null)
            {
                _contexto.PresDocTutCriterio_MPE.Remove(modificar);
                _contexto.SaveChanges();
            }
        }

        public void InsertarObservaciones(TutelaDocumentoObservacion modelo)
        {
            // Key, date and user are always generated here; Fecha and Usuario on the incoming
            // model are not used.
            TutelaDocObs_MPE obs = new TutelaDocObs_MPE
            {
                CODTUTELADOCOBS = ObtenerConsecutivo<TutelaDocObs_MPE>(_contexto, m => m.CODTUTELADOCOBS),
                CODPRESTACION = modelo.CodPrestacion,
                CODTIPODOCUMENTOPRE = modelo.CodTipoDocumento,
                OBSERVACIONES = modelo.Observaciones,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };
            _contexto.TutelaDocObs_MPE.Add(obs);

            _contexto.SaveChanges();
        }

        /// <summary>
        /// Inserts the document as given, with no key assignment and no duplicate check.
        /// </summary>
        public void GuardarDocumento(PreTutelaDocumento_MPE modelo)
        {
            _contexto.PreTutelaDocumento_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        public async Task<List<ProcesoPrestacionTutela_MPE>> SeleccionarProcesosPrestacion(decimal codPrestacion)
        {
            return await _contexto.ProcesoPrestacionTutela_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
        }

        public async Task<ProcesoPrestacionTutela_MPE> SeleccionarProceso(decimal codProcesoPrestacionTutela)
        {
            // Null when no process has this key; ActualizarEstadoProcesoTutela calls it
            // synchronously.
            return await _contexto.ProcesoPrestacionTutela_MPE.FirstOrDefaultAsync(x => x.CODPROCESO == codProcesoPrestacionTutela);
        }

        public async Task<List<TipoTerminoTutela_MPE>> CargarListaTipoTermino()
        {
            return await _contexto.TipoTerminoTutela_MPE.ToListAsync();
        }

        public async Task<List<EstadoPrestacionTutela_MPE>> CargarListaEstados()
        {
            return await _contexto.EstadoPrestacionTutela_MPE.ToListAsync();
        }

        public async Task<List<TipoInstanciaTutela_MPE>> CargarListaTipoInstancia()
        {
            return await _contexto.TipoInstanciaTutela_MPE.ToListAsync();
        }

        public async Task<List<JuzgadoTutela_MPE>> CargarListaJuzgados()
        {
            // Only courts whose ACTIVO flag is "S" are offered.
            return await _contexto.JuzgadoTutela_MPE.Where(x => x.ACTIVO == "S").ToListAsync();
        }

        public async Task<List<ProcesoPasoTutela_MPE>> SeleccionarProcesoPasos()
        {
            return await _contexto.ProcesoPasoTutela_MPE.ToListAsync();
        }

        public async Task<PrestacionTutela_MPE> SeleccionarPrestacion(decimal codPrestacion)
        {
            return await _contexto.PrestacionTutela_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
        }

        public PrestacionTutela_MPE PrestacionXCodPrestacionSolicitud(decimal codPrestacionSolicitud, string tipo)
        {
            // Matches the case linked to a source request of the given type, and only in state 5,
            // the same state the distribution list uses.
            return _contexto.PrestacionTutela_MPE
                .FirstOrDefault(x => x.CODPRESTACIONSOLICITUD == codPrestacionSolicitud && x.TIPOPRESTACION == tipo && x.CODESTADOPRESTACION == 5M);
        }

        /// <summary>
        /// Método que nos permite listar todas las solicitudes de tutela
        /// </summary>
        public async Task<List<TutelaItemFiltro>> CargarFiltroRepartoTutelaAsync(TutelaFiltroViewModel filtro)
        {
            // Inner joins: a case whose state, instance, term or court code has no catalogue row
            // is left out of the list.
            var prestaciones = _contexto.PrestacionTutela_MPE
                .Where(x => x.CODESTADOPRESTACION == 5M)
                .Join(_contexto.EstadoPrestacionTutela_MPE, x => x.CODESTADOPRESTACION, y => y.CODESTADOPRESTACION, (x, y) => new { x, y })
                .Join(_contexto.TipoInstanciaTutela_MPE, x => x.x.CODTIPOINSTANCIA, y => y.CODTIPOINSTANCIA, (x, y) => new { x, y })
                .Join(_contexto.TipoTerminoTutela_MPE, x => x.x.x.CODTIPOTERMINO, y => y.CODTIPOTERMINO, (x, y) => new { x, y })
                .Join(_contexto.JuzgadoTutela_MPE, x => x.x.x.x.CODJUZGADO, y => y.CODJUZGADO, (x, y) => new { x, y });

            // Each Join wraps the previous pair. x.x.x.x.x is the case row, x.x.x.x.y its state,
            // x.x.x.y the instance, x.x.y the term and x.y the court.
            // (kept model: the list item carries the case, its catalogues and its assignee; the party/ruling columns of
            // another version's case view are not in PrestacionTutela_MPE)
            List<TutelaItemFiltro> lista = await prestaciones.Select(x => new TutelaItemFiltro
            {
                CodPrestacion = x.x.x.x.x.CODPRESTACION,
                CodEmpleado = x.x.x.x.x.CODEMPLEADO,
                CodEstadoTramite = x.x.x.x.x.CODESTADOPRESTACION,
                CodTipoTermino = x.x.x.x.x.CODTIPOTERMINO,
                FechaRadicado = x.x.x.x.x.FECHARADICADO,
                NumeroRadicado = x.x.x.x.x.NUMERORADICADO,
                TipoPrestacion = x.x.x.x.x.TIPOPRESTACION,
                UsuarioAsignado = x.x.x.x.x.USUARIOASIGNADO,
                Instancia = x.x.x.y.TIPOINSTANCIA,
                Termino = x.x.y.TIPOTERMINO,
                Juzgado = x.y.JUZGADO,
                Estado = x.x.x.x.y.ESTADOPRESTACION
            }).OrderByDescending(X => X.CodPrestacion).ToListAsync();

            // Runs after the list is loaded, adding benefit state and FinalizaPrestacion item by
            // item.
            lista = CargarEstadoPrestacionOriginal(lista);

            return lista;
        }

        /// <summary>
        /// Reassigns a case: fails with ApplicationException when no assignment row of that kind
        /// exists, then updates that row and the case's USUARIOASIGNADO.
        /// </summary>
        public async Task ActualizarUsuarioAsignadoTutela(decimal codTutela, decimal codTutelaAsignacion, string usuarioAsignado)
        {
            bool existeData = await this.ExisteAuxilioAsignacionTutela(codTutela, codTutelaAsignacion);
            if (!existeData)
                throw new ApplicationException(string.Format("No se encuentra asignación registrada"));

            var asignacion = await this.ObtenerActualAsignacionTutela(codTutela, codTutelaAsignacion);
            asignacion.USUARIO = usuarioAsignado;
            asignacion.FECHA = DateTime.Now;
            asignacion.USUARIOASIGNA = this.Motor.Usuario;
            // The two saves are not inside a transaction, so if the second one fails, the new
            // assignment row stays saved.
            await _contexto.SaveChangesAsync();

            var fallo = await this.SeleccionarPrestacion(codTutela);
            fallo.USUARIOASIGNADO = usuarioAsignado;
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Returns the highest assignment kind recorded for the case; example, rows with codes 1
        /// and 2 give 2; with no rows, FirstOrDefault gives null and reading the code throws.
        /// </summary>
        public decimal ObtenerCodTutelaAsignacion(decimal codTutela)
        {
            return _contexto.TutelaAsignacionDet_MPE
                .Where(x => x.CODTRAMITE == codTutela)
                .OrderByDescending(x => x.CODTUTELAASIGNACION)
                .FirstOrDefault().CODTUTELAASIGNACION;
        }

        private async Task<bool> ExisteAuxilioAsignacionTutela(decimal codTutela, decimal codTutelaAsignacion)
        {
            // Existence check for the case and assignment-kind pair, run before
            // ActualizarUsuarioAsignadoTutela loads the row.
            return await _contexto.TutelaAsignacionDet_MPE.AnyAsync(x => x.CODTRAMITE == codTutela && x.CODTUTELAASIGNACION == codTutelaAsignacion);
        }

        private async Task<TutelaAsignacionDet_MPE> ObtenerActualAsignacionTutela(decimal codTutela, decimal codTutelaAsignacion)
        {
            return await _contexto.TutelaAsignacionDet_MPE.FirstOrDefaultAsync(x => x.CODTRAMITE == codTutela && x.CODTUTELAASIGNACION == codTutelaAsignacion);
        }


        #endregion
    }
}
