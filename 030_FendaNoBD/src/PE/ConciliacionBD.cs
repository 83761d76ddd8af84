/*
 * Data-access layer for conciliation cases, built on the Entity Framework contexts taken from the
 * Motor it receives. It creates cases together with their first process step and assignment
 * record, moves cases through process steps, keeps per-document validation criteria, observations
 * and attached documents, and runs the filtered listing and benefit lookups used to pick cases.
 * Creation and step changes wrap several helper calls in one database transaction on the shared PE
 * context. Each helper calls SaveChanges itself, so their writes reach the database inside that
 * open transaction and become permanent only on Commit. Many updaters load a tracked entity
 * through a Seleccionar method, change it and save, so they need the row to exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;

namespace FendaNo.BD.PE
{
    public partial class ConciliacionBD : BaseBD
    {
        /// <summary>
        /// Context behind every query and write in this class; the transactions opened here cover
        /// all helpers because they share it.
        /// </summary>
        private readonly BD.Contexto.PEContexto _contexto;
        /// <summary>
        /// Second context taken from the same Motor, kept alongside the PE context.
        /// </summary>
        private readonly BD.Contexto.AHContexto _contextoAH;
        /// <summary>
        /// Both contexts come from the Motor, so this class shares their change tracking with any
        /// other code using that Motor.
        /// </summary>
        public ConciliacionBD(Motor motor)
            : base(motor)
        {
            this._contexto = motor.PEContexto;
            this._contextoAH = motor.AHContexto;
        }
        /// <summary>
        /// Inserts many cases in one transaction, giving each its own process row cloned from one
        /// shared procesoInicial object. On any failure everything is rolled back and callers only
        /// see the fixed ApplicationException, without the original exception attached. An empty
        /// list commits an empty transaction and inserts nothing.
        /// </summary>
        public void CrearConciliacionesMasiva(List<Conciliacion_MPE> conciliacionesModelo, ProcesoConciliacion_MPE procesoInicial)
        {
            using (var tran = this._contexto.Database.BeginTransaction())
            {
                try
                {
                    // Both starting codes are read once, before the loop, and then increased
                    // locally instead of being read again for every record.
                    decimal codConciliacion = this.ObtenerConsecutivo<Conciliacion_MPE>(this._contexto, x => x.CODCONCILIACION);
                    decimal codProceso = this.ObtenerConsecutivo<ProcesoConciliacion_MPE>(this._contexto, x => x.CODPROCESO);
                    foreach (var conciliacionModelo in conciliacionesModelo)
                    {
                        // Post-increment: with a starting value of 10 and three records, the cases
                        // get 10, 11 and 12.
                        this.Insertar(conciliacionModelo, codConciliacion++);
                        // The same process object is reused, so its case code is overwritten for
                        // each record before it is inserted.
                        procesoInicial.CODCONCILIACION = conciliacionModelo.CODCONCILIACION;
                        // Records assignment type 1 for the case's user, with the current
                        // Motor.Usuario as the assigner.
                        GuardarConciliacionAsignacionDte(conciliacionModelo.CODCONCILIACION, 1, conciliacionModelo.USUARIO, this.Motor.Usuario);
                        this.InsertarProcesoConciliacion(procesoInicial, codProceso++);
                        // Detaching after the save lets the next iteration Add the same object
                        // again as a new row with its new CODPROCESO; without it the context would
                        // still be tracking the object from the previous save.
                        this._contexto.Entry(procesoInicial).State = EntityState.Detached;
                    }
                    tran.Commit();
                }
                catch (Exception)
                {
                    // The transaction is rolled back before the generic exception is thrown, so no
                    // case from the batch stays saved.
                    tran.Rollback();
                    throw new ApplicationException("Tuvimos unos inconvenientes con el formato del documento, por favor revisar que todos los campos estén correctos el documento o de lo contrario consulte con su proveedor.");
                }
            }
        }
        /// <summary>
        /// Single-case version of the batch creation, with no catch: if a step throws, the using
        /// block disposes the uncommitted transaction and EF Core rolls it back. Returns the code
        /// that Insertar assigned.
        /// </summary>
        public decimal CrearConciliacion(Conciliacion_MPE conciliacion, ProcesoConciliacion_MPE proceso)
        {
            using (var tran = this._contexto.Database.BeginTransaction())
            {
                // No explicit code is passed, so Insertar takes one from ObtenerConsecutivo.
                this.Insertar(conciliacion);
                proceso.CODCONCILIACION = conciliacion.CODCONCILIACION;
                GuardarConciliacionAsignacionDte(conciliacion.CODCONCILIACION, 1, conciliacion.USUARIO, this.Motor.Usuario);
                this.InsertarProcesoConciliacion(proceso);
                tran.Commit();
            }
            return conciliacion.CODCONCILIACION;
        }
        public Conciliacion_MPE SeleccionarConciliacion(decimal codConcilacion)
        {
            // Returns a tracked entity, which lets the update helpers below change its fields and
            // persist them with SaveChanges.
            return this._contexto.Conciliacion_MPE.Where(x => x.CODCONCILIACION == codConcilacion).FirstOrDefault();
        }
        /// <summary>
        /// Fills the step's code, timestamp and acting user, then saves it at once. When codProceso
        /// is null, the code comes from ObtenerConsecutivo; the batch creation passes its own
        /// running value instead.
        /// </summary>
        private void InsertarProcesoConciliacion(ProcesoConciliacion_MPE proceso, decimal? codProceso = null)
        {
            proceso.CODPROCESO = codProceso ?? this.ObtenerConsecutivo<ProcesoConciliacion_MPE>(this._contexto, x => x.CODPROCESO);
            proceso.FECHA = DateTime.Now;
            proceso.USUARIO = this.Motor.Usuario;
            this._contexto.ProcesoConciliacion_MPE.Add(proceso);
            this._contexto.SaveChanges();
        }

        /// <summary>
        /// Inner join with the state table. A case whose CODESTADOCONCILIACION has no matching
        /// state row yields null, just like an unknown code. FaseActual is copied from the
        /// argument, not read from the database.
        /// </summary>
        public Conciliacion_M SeleccionarConciliacionViewModel(decimal codConciliacion, FasesEnum faseDocumentos = null)
        {
            return this._contexto.Conciliacion_MPE
                .Join(this._contexto.EstadoConciliacion_MPE,
                    co => co.CODESTADOCONCILIACION,
                    ce => ce.CODESTADOCONCILIACION,
                    (co, ce) => new { co, ce })
                .Where(x => x.co.CODCONCILIACION == codConciliacion)
                .Select(h => new Conciliacion_M
                {
                    CodConciliacion = h.co.CODCONCILIACION,
                    NombreDemandante = h.co.NOMBREDEMANDANTE,
                    NumeroDocDemandante = h.co.NUMERODOCDEMANDATE,
                    RadicadoExpediente = h.co.RADICADOEXPEDIENTE,
                    AbogadoAsignado = h.co.ABOGADOASIGNADO,
                    TipoSubCategoria = h.co.TIPOSUBCATEGORIA,
                    Zona = h.co.ZONA,
                    Resolucion = h.co.RESOLUCION,
                    FechaResolucion = h.co.FECHARESOLUCION,
                    ApoderadoDemandante = h.co.APODERADODEMANDANTE,
                    EstadoLegis = h.co.ESTADOLEGIS,
                    CodEstadoConciliacion = h.co.CODESTADOCONCILIACION,
                    EstadoConciliacion = h.ce.ESTADO,
                    Observaciones = h.co.OBSERVACIONES,
                    ObservacionesUDJ = h.co.OBSERVACIOESUDJ,
                    ValorMora = h.co.VALORMORA,
                    ValorConciliado = h.co.VALORCONCILIADO,
                    PorcentajeConciliado = h.co.PORCENTAJECONCILIACION,
                    NumeroRadicado = h.co.NUMERORADICADO,
                    FechaAsigLegis=h.co.FECHAASIGLEGIS,
                    FechaEjecutoria=h.co.FECHAEJECUTORIA,
                    FechaEjecutoria2=h.co.FECHAEJECUTORIA2,
                    FechaAutoAclaratoria=h.co.FECHAAUTOACLARATORIO,
                    FechaSolicitudCumplimiento=h.co.FECHASOLICITUDCUMPLIMIENTO,
                    FechaPagoPreActa=h.co.FECHAPAGOPREACTA,
                    FechaPagoGalbedex=h.co.FECHAPAGOFOMAG,
                    FechaAudiencia=h.co.FECHAAUDIENCIA,
                    FechaRadicado = h.co.FECHARADICADO,
                    FechaCreacion =h.co.FECHACREACION,
                    FaseActual=faseDocumentos
                }).FirstOrDefault();
        }

        /// <summary>
        /// Precondition: the criterion row for these four keys must exist. ExisteDocumentoCriterio
        /// checks the same four keys and can be called first.
        /// </summary>
        public void ActualizarDocumentoCriterio(decimal codConciliacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            var consDocCriterio = this.SeleccionarDocumentoCriterio(codConciliacion, codTipoDocumento, codCriterio,fase);
            consDocCriterio.CUMPLE = cumple;
            this._contexto.SaveChanges();
        }

        public void InsertarDocumentoCriterio(ConciliacionDocCriterio_MPE modelo)
        {
            this._contexto.ConciliacionDocCriterio_MPE.Add(modelo);
            this._contexto.SaveChanges();
        }

        /// <summary>
        /// All criterion rows for one document type of one case, whatever their phase;
        /// EliminarDocumento uses this to remove them.
        /// </summary>
        public List<ConciliacionDocCriterio_MPE> SeleccionarConciliacionDocumentoCriterio(decimal codConciliacion, decimal codTipoDocumento)
        {
            return this._contexto.ConciliacionDocCriterio_MPE
                .Where(x => x.CODCONCILIACION == codConciliacion
                         && x.CODTIPODOCUMENTOPRE == codTipoDocumento).ToList();
        }
        /// <summary>
        /// Same as the overload above, limited to the listed criteria. An empty list matches
        /// nothing and returns an empty list.
        /// </summary>
        public List<ConciliacionDocCriterio_MPE> SeleccionarConciliacionDocumentoCriterio(decimal codConciliacion, decimal codTipoDocumento, List<decimal> listadoCriterios)
        {
            return this._contexto.ConciliacionDocCriterio_MPE
                .Where(x => x.CODCONCILIACION == codConciliacion
                         && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                         && listadoCriterios.Contains(x.CODCRITERIODOCUMENTO)).ToList();
        }

        /// <summary>
        /// Looks up the document by CODTIPODOCCONCILIACION, whereas criterion rows use
        /// CODTIPODOCUMENTOPRE. The document must exist, and only the first match is updated.
        /// </summary>
        public void ActualizarDocumentoEsValido(decimal codConciliacion, decimal codTipoDocumento, string esValido)
        {
            var conciliacionDocumento = this._contexto.ConciliacionDocumento_MPE
                .FirstOrDefault(x => x.CODCONCILIACION == codConciliacion
                             && x.CODTIPODOCCONCILIACION == codTipoDocumento);
            conciliacionDocumento.ESVALIDO = esValido;
            this._contexto.SaveChanges();
        }

        private ConciliacionDocCriterio_MPE SeleccionarDocumentoCriterio(decimal codConciliacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            return this._contexto.ConciliacionDocCriterio_MPE
                .FirstOrDefault(x => x.CODCONCILIACION == codConciliacion
                             && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                             && x.CODCRITERIODOCUMENTO == codCriterio
                             && x.FASE == fase);
        }
        /// <summary>
        /// Uses the same four-key match as SeleccionarDocumentoCriterio, so a true result means
        /// ActualizarDocumentoCriterio will find a row. A false result means
        /// InsertarDocumentoCriterio is needed.
        /// </summary>
        public bool ExisteDocumentoCriterio(decimal codConciliacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            return this._contexto.ConciliacionDocCriterio_MPE
                .Any(x => x.CODCONCILIACION == codConciliacion
                       && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                       && x.CODCRITERIODOCUMENTO == codCriterio
                       && x.FASE == fase);
        }
        /// <summary>
        /// The current step is the one with the latest FECHA. Null when the case has no steps.
        /// </summary>
        public ProcesoConciliacion_MPE SeleccionarProcesoActualPorConciliacion(decimal codConciliacion)
        {
            return this._contexto.ProcesoConciliacion_MPE
                .Where(x => x.CODCONCILIACION == codConciliacion)
                .OrderBy(x => x.FECHA)
                .LastOrDefault();
        }
        public ConciliacionDocumento_MPE SeleccionarDocumento(decimal codConciliacion, decimal codTipoDocumento)
        {
            return this._contexto.ConciliacionDocumento_MPE
                .FirstOrDefault(x => x.CODCONCILIACION == codConciliacion
                               && x.CODTIPODOCCONCILIACION == codTipoDocumento);
        }

        /// <summary>
        /// Builds the case list for the search screen by adding one Where clause per filter that is
        /// set, so all set filters must match together. Users who are not coordinators only see
        /// rows whose USUARIO is the current Motor.Usuario. The query runs once, at ToListAsync.
        /// </summary>
        public async Task<IList<ConciliacionFiltroItem>> CargarFiltroConciliacion(ConciliacionFiltroViewModel modelo,
            bool esCoordinador, List<decimal> estadosValidos)
        {
            var data = _contexto.FiltroConciliacion_VPE.AsQueryable();

            if (!esCoordinador)
                data = data.Where(x => x.USUARIO == Motor.Usuario);

            if (modelo.CodEmpleado.HasValue)
                data = data.Where(x => x.CODEMPLEADO.Equals(modelo.CodEmpleado));
            // An empty estadosValidos list applies no state restriction.
            if (estadosValidos.Any())
                data = data.Where(x => estadosValidos.Contains(x.CODESTADOCONCILIACION));
            if (modelo.CodEstadoSolicitud.HasValue)
                data = data.Where(x => x.CODESTADOCONCILIACION.Equals(modelo.CodEstadoSolicitud));
            // When only one end of the date range is given, the missing end is filled with a
            // default and written back into modelo, so the caller sees the range actually used.
            if (modelo.FechaIniSolicitud.HasValue)
            {
                if (!modelo.FechaFinSolicitud.HasValue)
                    modelo.FechaFinSolicitud = new DateTime(DateTime.Now.Year + 1, 12, 31);
                data = data.Where(x => x.FECHACREACION >= modelo.FechaIniSolicitud &&
                                       x.FECHACREACION <= modelo.FechaFinSolicitud);
            }else if (modelo.FechaFinSolicitud.HasValue)
            {
                // With only an end date given, the range starts on 1 January of the previous year,
                // Y-1.
                modelo.FechaIniSolicitud = new DateTime(DateTime.Now.Year - 1, 1, 1);
                data = data.Where(x => x.FECHACREACION >= modelo.FechaIniSolicitud &&
                                       x.FECHACREACION <= modelo.FechaFinSolicitud);
            }

            return await data.Select(x => new ConciliacionFiltroItem
            {
                CodConciliacion = x.CODCONCILIACION,
                CodPrestacion = x.CODPRESTACION.Value,
                Empleado = x.CODEMPLEADO.ToString(),
                NumeroLegis = x.CONSECUTIVOLEGIS,
                FechaSolicitud = x.FECHACREACION,
                EstadoConciliacion = x.ESTADO,
                CodEstadoConciliacion=x.CODESTADOCONCILIACION,
                Terminos = x.TERMINOS,
                AbogadoAsignado=x.ABOGADOASIGNADO,
                TipoSubCategoria=x.TIPOSUBCATEGORIA,
                Observaciones=x.OBSERVACIONES,
                NumeroRadicado=x.NUMERORADICADO,
                FechaRadicado=x.FECHARADICADO,
                Usuario=x.USUARIO
            }).ToListAsync();
        }

        #region Transacciones

        /// <summary>
        /// Every new case gets creation and state timestamps from the same clock and starts with
        /// CODESTADOCONCILIACION 2, whatever the model held. The save happens at once, so the code
        /// is set before callers copy it into process and assignment rows.
        /// </summary>
        private void Insertar(Conciliacion_MPE modelo, decimal? codConciliacion = null)
        {
            modelo.CODCONCILIACION = codConciliacion ?? this.ObtenerConsecutivo<Conciliacion_MPE>(this._contexto, x => x.CODCONCILIACION);
            modelo.FECHACREACION = DateTime.Now;
            modelo.FECHAESTADO = DateTime.Now;
            modelo.CODESTADOCONCILIACION = 2;
            this._contexto.Conciliacion_MPE.Add(modelo);
            this._contexto.SaveChanges();
        }
        /// <summary>
        /// Moves a case to its next step inside one transaction, in a fixed order. First the
        /// optional filing and assignment update, then the optional state change, then closing the
        /// current step with codEstadoPaso. After that comes the optional new step and the optional
        /// observation. There is no catch: if any step throws, the uncommitted transaction is
        /// disposed and none of the changes stay.
        /// </summary>
        public void TransaccionSiguientePaso(Conciliacion_MPE conciliacion, decimal codProcesoConciliacion, decimal codEstadoPaso,
            ProcesoConciliacion_MPE procesoConciliacionNuevo,
            bool actualizarRadicadoYAsignacion = false,
            bool actualizarEstadoConciliacion = false,
            string usuarioAsignacion = null,
            string observacion = null)
        {
            using (var tran = this._contexto.Database.BeginTransaction())
            {
                // The filing update runs only when the flag is set and the filing number, filing
                // date and user are all present. Otherwise it is skipped without error.
                if (actualizarRadicadoYAsignacion
                    && !String.IsNullOrWhiteSpace(conciliacion.NUMERORADICADO)
                    && conciliacion.FECHARADICADO.HasValue
                    && !String.IsNullOrWhiteSpace(conciliacion.USUARIO))
                {
                    this.ActualizarRadicadoYAsignacion(conciliacion);
                }
                // A zero or negative state code skips the state change even when the flag is set.
                if (actualizarEstadoConciliacion && conciliacion.CODESTADOCONCILIACION > 0)
                {
                    this.ActualizarEstadoConciliacion(conciliacion);
                }
                this.ActualizarEstadoProcesoConciliacion(codProcesoConciliacion, codEstadoPaso);
                if (procesoConciliacionNuevo != null) this.InsertarProcesoConciliacion(procesoConciliacionNuevo);
                // Overwrites the case's OBSERVACIONES field; it does not add a history row.
                if (!String.IsNullOrWhiteSpace(observacion)) this.InsertarObservacion(conciliacion.CODCONCILIACION, observacion);
                tran.Commit();
            }
        }
        /// <summary>
        /// Marks an existing step row with the new step state and the acting user. The step with
        /// codProcesoConciliacion must exist.
        /// </summary>
        private void ActualizarEstadoProcesoConciliacion(decimal codProcesoConciliacion, decimal codEstadoPaso)
        {
            var procesoConciliacion = this.SeleccionarProceso(codProcesoConciliacion);
            procesoConciliacion.CODESTADOPASO = codEstadoPaso;
            procesoConciliacion.FECHAMODIFICACION = DateTime.Now;
            procesoConciliacion.USUARIOMODIFICACION = this.Motor.Usuario;
            this._contexto.SaveChanges();
        }

        /// <summary>
        /// Copies only the filing number, filing date and user onto the stored case. It then
        /// records assignment type 2 for that user, inserting the row or refreshing the existing
        /// one.
        /// </summary>
        private void ActualizarRadicadoYAsignacion(Conciliacion_MPE conciliacion)
        {
            Conciliacion_MPE conciliacionEncontrada = this.SeleccionarConciliacion(conciliacion.CODCONCILIACION);
            conciliacionEncontrada.NUMERORADICADO = conciliacion.NUMERORADICADO;
            conciliacionEncontrada.FECHARADICADO = conciliacion.FECHARADICADO;
            conciliacionEncontrada.USUARIO = conciliacion.USUARIO;
            this._contexto.SaveChanges();
            GuardarConciliacionAsignacionDte(conciliacion.CODCONCILIACION, 2, conciliacion.USUARIO, this.Motor.Usuario);
        }
        /// <summary>
        /// Keeps a single assignment row per case and assignment code: an existing row is
        /// refreshed, otherwise a new one is inserted. Creation uses code 1 and filing assignment
        /// uses code 2.
        /// </summary>
        private void GuardarConciliacionAsignacionDte(decimal codConciliacion, decimal codAsignacion, string usuario, string usuarioAsigna)
        {
            var cad = this._contexto.ConciliacionAsigDet_MPE
                .FirstOrDefault(x => x.CODCONCILIACION == codConciliacion && x.CODCONCILIACIONASIG == codAsignacion);
            if (cad != null)
                this.ActualizarConciliacionAsignacionDte(codConciliacion, codAsignacion, usuario, usuarioAsigna);
            else
                this.InsertarConciliacionAsignacionDte(codConciliacion, codAsignacion, usuario, usuarioAsigna);
        }
        /// <summary>
        /// Inserts the assignment row with the current time and saves it immediately, without
        /// checking for an existing row; GuardarConciliacionAsignacionDte does that check.
        /// </summary>
        public void InsertarConciliacionAsignacionDte(decimal codConciliacion, decimal codAsignacion, string usuario,  string usuarioAsigna)
        {
            var asigConciliacion = new ConciliacionAsigDet_MPE
            {
                CODCONCILIACION = codConciliacion,
                CODCONCILIACIONASIG = codAsignacion,
                USUARIO = usuario,
                FECHA = DateTime.Now,
                USUARIOASIGNA = usuarioAsigna,
            };
            this._contexto.ConciliacionAsigDet_MPE.Add(asigConciliacion);
            this._contexto.SaveChanges();
        }
        /// <summary>
        /// Precondition: the assignment row must exist. Only date, user and assigner change; the
        /// keys stay as they are.
        /// </summary>
        public void ActualizarConciliacionAsignacionDte(decimal codConciliacion, decimal codAsignacion, string usuario, string usuarioAsigna)
        {
            var asigConciliacion = this._contexto.ConciliacionAsigDet_MPE
                .FirstOrDefault(x => x.CODCONCILIACION == codConciliacion
                                  && x.CODCONCILIACIONASIG == codAsignacion);
            asigConciliacion.FECHA = DateTime.Now;
            asigConciliacion.USUARIO = usuario;
            asigConciliacion.USUARIOASIGNA = usuarioAsigna;
            this._contexto.SaveChanges();
        }
        /// <summary>
        /// Replaces the whole observation text of the case; an earlier value is lost.
        /// </summary>
        private void InsertarObservacion(decimal codConciliacion, string observacion)
        {
            Conciliacion_MPE conciliacion = this.SeleccionarConciliacion(codConciliacion);
            conciliacion.OBSERVACIONES = observacion;
            this._contexto.SaveChanges();
        }
        /// <summary>
        /// Writes the new state and restamps FECHAESTADO. The case must exist.
        /// </summary>
        private void ActualizarEstadoConciliacion(Conciliacion_MPE conciliacion)
        {
            Conciliacion_MPE conciliacionEncontrada = this.SeleccionarConciliacion(conciliacion.CODCONCILIACION);
            conciliacionEncontrada.CODESTADOCONCILIACION = conciliacion.CODESTADOCONCILIACION;
            conciliacionEncontrada.FECHAESTADO = DateTime.Now;
            this._contexto.SaveChanges();

        }
        public async Task<List<PrestacionEconomicaInfo_M>> CargarPrestacionesPorEmpleado(decimal codEmpleado)
        {
            // The three queries run one after another on the same context. The result always lists
            // benefits in the order aid, pension, severance.
            var auxilios = await CargarPrestacionesAuxiliosPorEmpleado(codEmpleado);
            var pensiones = await CargarPrestacionesPensionPorEmpleado(codEmpleado);
            var cesantias = await CargarPrestacionesCesantiasPorEmpleado(codEmpleado);

            var lista = new List<PrestacionEconomicaInfo_M>();
            lista.AddRange(auxilios);
            lista.AddRange(pensiones);
            lista.AddRange(cesantias);
            return lista;
        }
        /// <summary>
        /// Severance entries come from payables with either of the two funding-source codes, a
        /// retirement date in 1993 or later and a payroll period set. Each entry carries its record
        /// id and benefit type.
        /// </summary>
        public async Task<List<PrestacionEconomicaInfo_M>> CargarPrestacionesCesantiasPorEmpleado(decimal codEmpleado)
        {
            var data = (from ce in _contexto.CuentasxPagarDependencias
                        where ce.CODEMPLEADO == codEmpleado
                            && (ce.CODFUENTEFINANCIACION == "CES_PARCIALES" ||
                               ce.CODFUENTEFINANCIACION == "CES_DEF") &&
                               ce.FECHARETIRO.HasValue && ce.FECHARETIRO.Value.Year >= 1993 &&
                               ce.CODPERIODONOMINA != null
                        select new PrestacionEconomicaInfo_M()
                        {
                            IdPrestacionEconomica = ce.IDREGISTRO,
                            TipoPrestacionEconomica = ce.CODTIPOPRETACION,
                            FechaRetiro = ce.FECHARETIRO,
                            PuedeCrear = false
                        });
            return await data.ToListAsync();
        }

        /// <summary>
        /// Pension entries are entity details with component 88, joined to events with event code 3
        /// on the same entity. The event date is used as FechaRetiro.
        /// </summary>
        public async Task<List<PrestacionEconomicaInfo_M>> CargarPrestacionesPensionPorEmpleado(decimal codEmpleado)
        {
            var data = (from ed in _contexto.EntidadDetalle
                        join ce in _contexto.AS_CAUSAL_EVENTO on ed.CODENTIDAD equals ce.CODENTIDADEVENTO
                        where ed.CODENTIDAD == codEmpleado && ed.CODCOMPONENTE == 88 && ce.CODEVENTO == 3
                        select new PrestacionEconomicaInfo_M()
                        {
                            IdPrestacionEconomica = ed.CODENTIDADDETALLE,
                            TipoPrestacionEconomica = ed.CODCOMPONENTE,
                            FechaRetiro = ce.FECHAEVENTO,
                            PuedeCrear = false
                        });
            return await data.ToListAsync();
        }

        /// <summary>
        /// Aid entries are all view rows of the employee whose component is non-zero; every entry
        /// starts with PuedeCrear false.
        /// </summary>
        public async Task<List<PrestacionEconomicaInfo_M>> CargarPrestacionesAuxiliosPorEmpleado(decimal codEmpleado)
        {
            var data = _contexto.EntidadDetalle_Vewi
                    .Where(x => x.CODENTIDAD == codEmpleado && x.CODCOMPONENTE != 0)
                    .Select(x => new PrestacionEconomicaInfo_M()
                    {
                        IdPrestacionEconomica = x.CODENTIDADDETALLE,
                        TipoPrestacionEconomica = x.CODCOMPONENTE,
                        FechaRetiro = x.FECHAEVENTO,
                        PuedeCrear = false
                    });
            return await data.ToListAsync();
        }
        /// <summary>
        /// Null when the state code is unknown.
        /// </summary>
        public EstadoConciliacion_MPE CargarEstadoConciliacion(decimal codEstado)
        {

            return this._contexto.EstadoConciliacion_MPE.Where(x => x.CODESTADOCONCILIACION == codEstado).FirstOrDefault();
        }

        /// <summary>
        /// Loads every process-step definition, without any filter.
        /// </summary>
        public List<ProcesoPasoConciliacion_MPE> SeleccionarProcesoPasos()
        {
            return this._contexto.ProcesoPasoConciliacion_MPE.ToList();
        }

        /// <summary>
        /// All steps of one case, in no set order; SeleccionarProcesoActualPorConciliacion gives
        /// the latest one.
        /// </summary>
        public List<ProcesoConciliacion_MPE> SeleccionarProcesosConciliacion(decimal codConciliacion)
        {
            return this._contexto.ProcesoConciliacion_MPE
                .Where(x => x.CODCONCILIACION == codConciliacion)
                .ToList();
        }
        /// <summary>
        /// Tracked step row, which ActualizarEstadoProcesoConciliacion changes and saves.
        /// </summary>
        public ProcesoConciliacion_MPE SeleccionarProceso(decimal codProceso)
        {
            return this._contexto.ProcesoConciliacion_MPE
                .Where(x => x.CODPROCESO == codProceso)
                .FirstOrDefault();
        }
        /// <summary>
        /// The task is returned as is, without being awaited here.
        /// </summary>
        public Task<List<CampoArchivoLegis_MPE>> CargarListaCampos()
        {
            return this._contexto.CampoArchivoLegis_MPE.ToListAsync();
        }
        public Task<List<TipoCasoXModelo_MPE>> CargarTiposXModeloFC()
        {
            return this._contexto.TipoCasoXModelo_MPE.ToListAsync();
        }
        /// <summary>
        /// Saves the document row as given; the caller supplies all key fields.
        /// </summary>
        public void InsertarDocumento(ConciliacionDocumento_MPE modelo)
        {
            this._contexto.ConciliacionDocumento_MPE.Add(modelo);
            this._contexto.SaveChanges();
        }
        /// <summary>
        /// Removes the document and all of its criterion rows for that type. Each part is removed
        /// only if present, so a missing document does not stop the criteria from being removed.
        /// The two removals are saved separately.
        /// </summary>
        public void EliminarDocumento(decimal codConciliacion, decimal codTipoDocumento)
        {
            var documento = this.SeleccionarDocumento(codConciliacion, codTipoDocumento);
            if (documento != null)
            {
                this._contexto.ConciliacionDocumento_MPE.Remove(documento);
                this._contexto.SaveChanges();
            }
            var documentoCriterio = this.SeleccionarConciliacionDocumentoCriterio(codConciliacion, codTipoDocumento);
            if (documentoCriterio.Any())
            {
                this._contexto.ConciliacionDocCriterio_MPE.RemoveRange(documentoCriterio);
                this._contexto.SaveChanges();
            }
        }
        /// <summary>
        /// Returns the keys together with the observations for them, newest first by descending
        /// observation code; the list is empty when there are none.
        /// </summary>
        public async Task<ConciliacionDocumentoObservacion> CargarObservaciones(decimal codConciliacion, decimal codTipoDocumento)
        {
            ConciliacionDocumentoObservacion model = new ConciliacionDocumentoObservacion
            {
                CodConciliacion = codConciliacion,
                CodTipoDocumento = codTipoDocumento
            };
            var observaciones = _contexto.ConciliacionDocumentoObs_MPE
                .Where(o => o.CODCONCILIACION == codConciliacion && o.CODTIPODOCUMENTO == codTipoDocumento)
                .Select(o => new ObservacionDocumentoConciliacion
                {
                    CodConciliacionDocObs = o.CODCONCILIACIONDOCUMENTOOBS,
                    CodConciliacion = o.CODCONCILIACION,
                    CodTipoDocumento = o.CODTIPODOCUMENTO,
                    Observacion = o.OBSERVACIONES,
                    Fecha = o.FECHA,
                    Usuario = o.USUARIO
                }).OrderByDescending(x => x.CodConciliacionDocObs).ToListAsync();

            model.Observaciones = await observaciones;
            
            return model;
        }

        /// <summary>
        /// Next code is the current maximum plus one, or 1 on an empty table; for example, a
        /// maximum of 41 gives 42.
        /// </summary>
        private async Task<decimal> ObtenerConsecutivoObservacion()
        {
            decimal consecutivo = 0;
            if (await _contexto.ConciliacionDocumentoObs_MPE.AnyAsync())
            {
                consecutivo= await _contexto.ConciliacionDocumentoObs_MPE.MaxAsync(x => x.CODCONCILIACIONDOCUMENTOOBS);
            }
            return consecutivo + 1;
        }

        /// <summary>
        /// Builds the observation row from the model plus a fresh code, the current time and
        /// Motor.Usuario, then saves it.
        /// </summary>
        public async Task InsertarObservaciones(ObservacionDocumentoConciliacion modelo)
        {
            var observacion = new ConciliacionDocumentoObs_MPE
            {
                CODCONCILIACIONDOCUMENTOOBS=await ObtenerConsecutivoObservacion(),
                CODCONCILIACION=modelo.CodConciliacion,
                CODTIPODOCUMENTO=modelo.CodTipoDocumento,
                OBSERVACIONES=modelo.Observacion,
                FECHA=DateTime.Now,
                USUARIO=Motor.Usuario
            };
            await _contexto.ConciliacionDocumentoObs_MPE.AddAsync(observacion);
            await _contexto.SaveChangesAsync();
        }
        /// <summary>
        /// Listing for case distribution: unlike CargarFiltroConciliacion, it has no user, state or
        /// date restriction, only the optional employee filter.
        /// </summary>
        public async Task<List<ConciliacionFiltroItem>> CargarFiltroRepartoConciliacionAsync(ConciliacionRepartoFiltroViewModel filtro)
        {
            var data = _contexto.FiltroConciliacion_VPE.AsQueryable();

            if (filtro.CodEmpleado.HasValue)
                data = data.Where(x => x.CODEMPLEADO.Equals(filtro.CodEmpleado));

            return await data.Select(x => new ConciliacionFiltroItem
            {
                CodConciliacion = x.CODCONCILIACION,
                CodPrestacion = x.CODPRESTACION.Value,
                Empleado = x.CODEMPLEADO.ToString(),
                NumeroLegis = x.CONSECUTIVOLEGIS,
                FechaSolicitud = x.FECHACREACION,
                EstadoConciliacion = x.ESTADO,
                CodEstadoConciliacion = x.CODESTADOCONCILIACION,
                Terminos = x.TERMINOS,
                AbogadoAsignado = x.ABOGADOASIGNADO,
                TipoSubCategoria = x.TIPOSUBCATEGORIA,
                Observaciones = x.OBSERVACIONES,
                NumeroRadicado = x.NUMERORADICADO,
                FechaRadicado = x.FECHARADICADO,
                Usuario=x.USUARIO
            }).ToListAsync();
        }
        /// <summary>
        /// Reassigns a case: throws ApplicationException when no assignment row exists for the
        /// given code. Otherwise it updates that row and then the case's USUARIO in two separate
        /// saves.
        /// </summary>
        public async Task ActualizarUsuarioAsignadoConciliacion(decimal codConciliacion, decimal codConciliacionAsignacion, string usuarioAsignado)
        {
            var existeData = await ExisteAuxilioAsignacionConciliacion(codConciliacion, codConciliacionAsignacion);
            if (!existeData)
                throw new ApplicationException(string.Format("No se encuentra asignación registrada",new object[0]));

            var asignacion = await ObtenerActualAsignacionConciliacion(codConciliacion, codConciliacionAsignacion);
            asignacion.USUARIO = usuarioAsignado;
            asignacion.FECHA = DateTime.Now;
            asignacion.USUARIOASIGNA = Motor.Usuario;
            await _contexto.SaveChangesAsync();

            var conciliacion = SeleccionarConciliacion(codConciliacion);
            conciliacion.USUARIO = usuarioAsignado;
            await _contexto.SaveChangesAsync();
        }

        private async Task<bool> ExisteAuxilioAsignacionConciliacion(decimal codConciliacion, decimal codConciliacionAsignacion)
        {
            return await _contexto.ConciliacionAsigDet_MPE
                .AnyAsync(x => x.CODCONCILIACION == codConciliacion &&
                               x.CODCONCILIACIONASIG == codConciliacionAsignacion);
        }

        /// <summary>
        /// Same key match as the existence check above, returning the tracked row so its changes
        /// can be saved.
        /// </summary>
        private async Task<ConciliacionAsigDet_MPE> ObtenerActualAsignacionConciliacion(decimal codConciliacion, decimal codConciliacionAsignacion)
        {
            return await _contexto.ConciliacionAsigDet_MPE
                .FirstOrDefaultAsync(x => x.CODCONCILIACION == codConciliacion &&
                                          x.CODCONCILIACIONASIG == codConciliacionAsignacion);
        }
        /// <summary>
        /// Returns the highest assignment code recorded for the case, so with codes 1 and 2 present
        /// it yields 2. The case must have at least one assignment row, because FirstOrDefault
        /// otherwise gives null before the property is read.
        /// </summary>
        public decimal ObtenerCodConciliacionAsignacion(decimal codConciliacion)
        {
            return _contexto.ConciliacionAsigDet_MPE
                .Where(x => x.CODCONCILIACION == codConciliacion)
                .OrderByDescending(x => x.CODCONCILIACIONASIG)
                .FirstOrDefault().CODCONCILIACIONASIG;
        }
        #endregion
    }
}
