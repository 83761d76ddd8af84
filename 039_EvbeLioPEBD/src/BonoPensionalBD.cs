/*
 * Reads and writes pension bond claims through one Entity Framework context that every method
 * shares. It numbers new rows, creates a claim with its info, bond and first process rows, and
 * keeps uploaded documents, their criteria checks and observations. It also picks the least-loaded
 * user for an assignment, moves a claim through states and process steps, records payment or its
 * reversal, and records a withdrawal. Each write calls SaveChanges at once, so a multi-step
 * operation is only atomic when it runs inside a transaction opened on the same context's
 * Database, as CrearPrestacionBono, TransaccionSiguientePaso, GuardarVencimientoTerminos and
 * Desistir do. Most new codes are the current maximum plus one, read just before the insert.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using LinqKit;
using FendaNo.Modelo.PE;
using AFP_MH = EvbeLio.HG.Modelo.AFP_MH;
using BonoAsignacionDet_MPE = EvbeLio.PE.Modelo.BonoAsignacionDet_MPE;
using HistoriaLabConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP;
using PrestacionBono_MPE = EvbeLio.PE.Modelo.PrestacionBono_MPE;
using DesistimientoBono_M = EvbeLio.PE.Modelo.Desistimiento_M;
using BonoDocumentoObservacion = EvbeLio.PE.Modelo.BonoDocumentoObservacion;

namespace EvbeLio.PE.BD
{
    public partial class BonoPensionalBD : BaseBD
    {
        /// <summary>
        /// Shared context behind almost every query and save in the class, so all changes made by
        /// one instance land in the same unit of work and in any transaction opened on it.
        /// </summary>
        private PEPrestacionContexto _contexto;
        /// <summary>
        /// Second context, built from the same Motor, read only by SeleccionarHistoriaLaboral for
        /// the consolidated work history.
        /// </summary>
        private HistoriaLabConsolidadaContexto _historiaLabConsolidadaContexto;
        /// <summary>
        /// Both contexts are created from the Motor passed to the base class, so they work against
        /// the same engine and connection settings.
        /// </summary>
        public BonoPensionalBD(Motor MotorBD)
            : base(MotorBD)
        {
            _contexto = new PEPrestacionContexto(Motor);
            _historiaLabConsolidadaContexto = new HistoriaLabConsolidadaContexto(Motor);
        }

        /// <summary>
        /// The context is disposed only on an explicit dispose, but the field is cleared either
        /// way, so any later call on this instance fails on a null context.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
            }
            _contexto = null;
            base.Dispose(disposing);
        }


        #region CONSULTAS

        // PROCESO  ----------------------------------------------------------------------

        /// <summary>
        /// Seleccionar las fases del flujo de bono que se mostraran en la barra de herramientas
        /// </summary>
        /// <returns></returns>
        public List<ProcesoPasoBono_MPE> SeleccionarProcesoPasos()
        {
            // Returns every process step row unfiltered and unordered; the identity Select only
            // forces the query into a list.
            var resultado = _contexto.ProcesoPasoBono_MPE
                .Select(PP => PP)
                .ToList();
            return resultado;
        }

        // ----------  AFP

        public AFP_MH ObtenerInformacionAFPXCodExterno(string codExterno)
        {
            // Links the fund to the external user whose fund document number equals the fund's
            // NUMERODOCUMENTO, then takes the first match; returns null when codExterno matches no
            // external user.
            var resultado = (from a in _contexto.AFP_MH
                join ue in _contexto.UsuarioExterno_MPE on a.NUMERODOCUMENTO equals ue.NUMERODOCUMENTOAFP
                where ue.NUMERODOCUMENTO == codExterno
                select a).FirstOrDefault();

            return resultado;
        }

        //------------- CODIGO BONO
        /// <summary>
        /// Obtener el código de la próxima prestación a insertar en la tabla de Prestacion_MPE
        /// </summary>
        /// <returns></returns>
        public decimal ObtenerConsecutivo()
        {
            // Starts at 0 so an empty table yields 1 in the gap-search branch and the configured
            // floor plus one in the other.
            decimal actual = 0;
            // si BuscarEspacionPres = S, buscar un espacio en el rango [ini, max] sin usar para asignarlo
            // a la nueva prestacion. ini=IniBusqEspaciosPresGen
            bool informarEspacios = Motor.LeerConfiguracion2("BuscarEspacionPres", "N") == "S";
            // The lower bound of the gap search; a non-numeric setting makes Convert.ToDecimal
            // throw before any query runs.
            decimal ini = Convert.ToDecimal(Motor.LeerConfiguracion2("IniBusqEspaciosPresGen", "0"));
            // Acts as a floor for sequential numbering and as the upper bound for gap search; it
            // falls back to 1000 when the setting is missing.
            decimal max = Convert.ToDecimal(Motor.LeerConfiguracion(6305, "1000"));
            if (!informarEspacios)
            {
                // Sequential mode: takes the highest existing code, or leaves 0 when the table is
                // empty.
                if (_contexto.Prestacion_MPE.Any()) actual = _contexto.Prestacion_MPE.Max(x => x.CODPRESTACION);
                // Raises the result to the floor when the table's maximum is lower. With a floor
                // of 1000, a highest code of 250 gives 1001, while a highest code of 1500 gives
                // 1501.
                actual = actual >= max ? actual : max;
                return actual + 1;
            }
            else
            {
                // In gap mode an empty table returns 1 directly, without looking at ini or max.
                if (!_contexto.Prestacion_MPE.Any()) return actual + 1;
                var prestacionBD = new PrestacionEconomicaBD(Motor);
                // Loads every claim code into memory as a hash set; the process table's codes are
                // loaded the same way and passed alongside.
                var hashCodPrestacion = _contexto.Prestacion_MPE.Select(x => x.CODPRESTACION).ToHashSet();
                var hashCodPrestacionBono = _contexto.ProcesoPrestacionBono_MPE
                    .Select(x => x.CODPRESTACION).ToHashSet();
                // The search for a free code between ini and max is delegated to
                // PrestacionEconomicaBD under the "PresGeneral" key, and its answer is returned
                // unchanged.
                var codPrest = prestacionBD.BuscarEspaciosCodPrestacion(
                    hashCodPrestacion, "PresGeneral", ini, max, hashCodPrestacionBono);
                return codPrest;
            }
        }
        
        /// <summary>
        /// Next code for a bond calculation: the highest existing CODCALCULOPRESTACIONBONO plus
        /// one, or 1 when the table is empty. Used by GuardarCalculoBono and ModificarCalculoBono
        /// right before they add a row.
        /// </summary>
        public decimal ObtenerConsecutivoCalculoBono()
        {
            decimal actual = 0;
            if (_contexto.CalculoPrestacionBono_MPE.Any()) actual = _contexto.CalculoPrestacionBono_MPE.Max(x => x.CODCALCULOPRESTACIONBONO);
            return actual + 1;
        }

        /// <summary>
        /// Crear una nueva prestacion de tipo bono pensional
        /// </summary>
        /// <param name="prestacion"></param>
        /// <param name="procesoPrestacion"></param>
        /// <returns></returns>
        public decimal CrearPrestacionBono(
            Prestacion_MPE prestacion, 
            PrestacionInfo_MPE prestacionInfo, 
            PrestacionBono_MPE prestacionBono, 
            ProcesoPrestacionBono_MPE procesoPrestacion) 
        {
            // Inserts the four rows of a new claim in one transaction. If any insert throws, the
            // using block disposes the uncommitted transaction and every row saved so far is
            // rolled back.
            using (var transaccion = 
                _contexto.Database.BeginTransaction())
            {
                // Must run first, because Insertar assigns the claim code that the three child
                // rows copy below.
                Insertar(prestacion);
                prestacionInfo.CODPRESTACION = prestacion.CODPRESTACION;
                InsertarPrestacionInfo(prestacionInfo);
                prestacionBono.CODPRESTACION = prestacion.CODPRESTACION;
                InsertarPrestacionBono(prestacionBono);
                procesoPrestacion.CODPRESTACION = prestacion.CODPRESTACION;
                InsertarProcesoPrestacion(procesoPrestacion);
                // Only after the commit are the earlier SaveChanges calls made permanent; the
                // returned code is the one Insertar assigned.
                transaccion.Commit();
                return prestacion.CODPRESTACION;
            }
        }

        /// <summary>
        /// INSERTAR prestacion
        /// </summary>
        /// <param name="modelo"></param>
        public void Insertar(Prestacion_MPE modelo)
        {
            // Overwrites any code the caller set with the next consecutive, which may be a
            // gap-filling code, depending on configuration.
            modelo.CODPRESTACION = ObtenerConsecutivo();
            _contexto.Prestacion_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        /// CODPRESTACIONINFO  INSERTAR
        public void InsertarPrestacionInfo(PrestacionInfo_MPE modelo, PEPrestacionContexto contexto = null)
        {
            // Lets a caller write through another context, for example one already enlisted in its
            // own transaction; when none is given, the class's shared context is used.
            if (contexto == null) contexto = _contexto;
            contexto.PrestacionInfo_MPE.Add(modelo);
            contexto.SaveChanges();
        }

        /// CODPRESTACIONBONO  INSERTAR
        public void InsertarPrestacionBono(PrestacionBono_MPE modelo, PEPrestacionContexto contexto = null)
        {
            // Same pattern as InsertarPrestacionInfo: an optional external context, or the shared
            // one by default.
            if (contexto == null) contexto = _contexto;
            contexto.PrestacionBono_MPE.Add(modelo);
            contexto.SaveChanges();
        }
        
        // INSERTAR PROCESO DE LA PRESTACION
        /// <summary>
        /// Obtener el código de proceso de prestación mas actual según el código de prestacion
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public decimal ObtenerActualCodProcesoPrestacion(decimal codPrestacion)
        {
            // Takes the highest process code for the claim as its current process, since process
            // codes come from a growing consecutive. If the claim has no process rows, Max over
            // the empty set throws instead of returning a value.
            var procesoPrestacion = _contexto.ProcesoPrestacionBono_MPE
                .Where(x => x.CODPRESTACION == codPrestacion)
                .Max(x => x.CODPROCESOPRESTACIONBONO);
            return procesoPrestacion;
        }
        
        /// <summary>
        /// Obtener el codigo del proceso de prestacion
        /// </summary>
        /// <returns></returns>
        public decimal ObtenerConsecutivoProcesoPrestacionBono()
        {
            // Highest process code in the whole table plus one, or 1 when the table is empty; the
            // code is global, not per claim.
            decimal actual = 0;
            if (_contexto.ProcesoPrestacionBono_MPE.Any()) actual = _contexto.ProcesoPrestacionBono_MPE.Max(x => x.CODPROCESOPRESTACIONBONO);
            return actual + 1;
        }

        /// <summary>
        /// INSERTAR proceso-prestacion
        /// </summary>
        /// <param name="modelo"></param>
        public void InsertarProcesoPrestacion(ProcesoPrestacionBono_MPE procesoPrestacion)
        {
            // Code, creation date and creating user are always stamped here, so any values the
            // caller put in those fields are replaced.
            procesoPrestacion.CODPROCESOPRESTACIONBONO = ObtenerConsecutivoProcesoPrestacionBono();
            procesoPrestacion.FECHA = DateTime.Now;
            procesoPrestacion.USUARIO = Motor.Certificado.Usuario;
            _contexto.ProcesoPrestacionBono_MPE.Add(procesoPrestacion);
            _contexto.SaveChanges();
        }

        /// TRAYECTORIA DE UNA PRESTACION
        public List<ProcesoPrestacionBono_MPE> SeleccionarProcesosPrestacion(decimal codPrestacion)
        {
            // Orders the claim's path by the claim state code recorded on each step, not by date
            // or process code; Desistir depends on this order when it takes the last element.
            var resultados = _contexto.ProcesoPrestacionBono_MPE
                .Where(x => x.CODPRESTACION == codPrestacion)
                .OrderBy(x => x.CODESTADOPRESTACIONBONO)
                .ToList();
            return resultados;
        }

        /// <summary>
        /// SELECCIONAR proceso actual
        /// </summary>
        /// <param name="codProcesoPrestacionBono"></param>
        /// <returns></returns>
        public ProcesoPrestacionBono_MPE Seleccionar(decimal codProcesoPrestacionBono)
        {
            // Looks up a single process row by its own code; returns null when none matches.
            var resultado =
                _contexto.ProcesoPrestacionBono_MPE
                    .FirstOrDefault(x => x.CODPROCESOPRESTACIONBONO == codProcesoPrestacionBono);
            return resultado;
        }

        /// <summary>
        /// SELECCIONAR el estado de la prestación actual
        /// </summary>
        /// <param name="codEstadoPrestacion"></param>
        /// <returns></returns>
        public string SeleccionarEstadoPrestacion(decimal codEstadoPrestacion)
        {
            // The state code must exist: when no row matches, the property is read on a null
            // result and the call throws.
            return _contexto.EstadoPrestacionBono_MPE
                  .FirstOrDefault(x => x.CODESTADOPRESTACIONBONO == codEstadoPrestacion).ESTADOPRESTACIONBONO;
        }

        /// <summary>
        /// SELECCIONAR info de calculo de bono
        /// </summary>
        /// <param name="codProcesoPrestacionBono"></param>
        /// <returns></returns>
        public CalculoPrestacionBono_MPE SeleccionarCalculoBono(decimal codPrestacion)
        {
            // Only the row marked "A" counts as the claim's current calculation;
            // ModificarCalculoBono keeps a single active row by marking the previous one "N".
            var resultado =
                _contexto.CalculoPrestacionBono_MPE
                    .FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.ESTADO == "A");
            return resultado;
        }

        /// <summary>
        /// OBTIENE PRESTACIONBONO
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public PrestacionBono_MPE SeleccionarBono(decimal codPrestacion)
        {
            // Returns the claim's bond row or null; several methods below read or update the claim
            // state and payment data through it.
            var resultado =
                _contexto.PrestacionBono_MPE
                    .FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            return resultado;
        }

        // ----------------------------------------------------------------------------------
        // BUSCAR SI DOCUMENTO ESTA CREADO

        /// <summary>
        /// Obtener el documento de la preestación por el tipo de documento
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public BonoDocumento_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Expects at most one document per claim and document type; if there are several, the
            // first one found is returned.
            return _contexto.BonoDocumento_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion
                                     && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
        }

        // ---------------------------------------------------------------------------
        // elmiminar documento
        /// <summary>
        /// eliminar documento de la prestación por el tipo de documento
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public void EliminarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            // The bond row is read before the document is removed, because its state decides
            // whether criteria are also cleared.
            var estadoBon = _contexto.PrestacionBono_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            var modelo = BuscarDocumento(codPrestacion, codTipoDocumento);
            // When there is no document of that type, nothing is removed and the method returns
            // quietly.
            if (modelo != null)
            {
                _contexto.BonoDocumento_MPE.Remove(modelo);
                _contexto.SaveChanges();
                // Only when the claim is in state 5 are the document's criteria checks for phases
                // 3 and 9 removed as well; in any other state they are kept.
                if (estadoBon.CODESTADOPRESTACIONBONO == 5)
                {
                    var documentCriterios = _contexto.BonoDocCriterio_MPE
                        .Where(x => x.CODPRESTACION == codPrestacion
                                    && x.CODTIPODOCUMENTOPRE == codTipoDocumento 
                                    && (x.FASE == 3 || x.FASE == 9))
                        .ToList();
                    if (documentCriterios.Count > 0 && documentCriterios != null)
                    {
                        // Runs as a separate save after the document removal, so unless the caller
                        // holds a transaction, the two deletions are not atomic.
                        _contexto.BonoDocCriterio_MPE.RemoveRange(documentCriterios);
                        _contexto.SaveChanges();
                    }
                }
                
            }
        }

        // --------------------------------------------------------------------------
        // guardar documento

        /// <summary>
        /// Guardar documento
        /// </summary>
        /// <param name="modelo"></param>
        public void GuardarDocumento(BonoDocumento_MPE modelo)
        {
            // Adds the document as given; keys and validity flags must already be set by the
            // caller.
            _contexto.BonoDocumento_MPE.Add(modelo);
            _contexto.SaveChanges();
        }
        
        // CARGAR OBSERVACIONES
        /// <summary>
        /// CARGAR OBSERVACIONES
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public List<BonoDocumentoObservacion> CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Maps each stored observation of the claim's document type into the view model; no
            // ordering is applied, so rows come back in database order.
            var resultado =
                _contexto.PrestacionDocObs_MPE
                    .Where(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento)
                    .Select(o => new BonoDocumentoObservacion()
                    {
                        CodPrestacion = o.CODPRESTACION,
                        CodTipoDocumento = o.CODTIPODOCUMENTOPRE,
                        Observaciones = o.OBSERVACIONES,
                        Fecha = o.FECHA,
                        Usuario = o.USUARIO,
                    });
            return resultado.ToList();
        }

        // OBTENER EL ID DEl la observacion
        /// <summary>
        /// CONSECUTIVO
        /// </summary>
        /// <returns></returns>
        private decimal ObtenerConsecutivoObservacion()
        {
            decimal actual = 0;
            // Next observation code: the table's highest code plus one, or 1 when the table is
            // empty.
            if (_contexto.PrestacionDocObs_MPE.Any()) actual = _contexto.PrestacionDocObs_MPE.Max(x => x.CODPRESTACIONDOCOBS);
            return actual + 1;
        }
        // -------------------------------------------------------
        // guardar observacion
        /// <summary>
        /// Insertar observación del documento
        /// </summary>
        /// <param name="modelo"></param>
        public void InsertarObservaciones(BonoDocumentoObservacion modelo)
        {
            // The code, date and user are set here; the model's Fecha and Usuario values are
            // ignored on insert.
            var observacion = new PrestacionDocObs_MPE()
            {
                CODPRESTACIONDOCOBS = ObtenerConsecutivoObservacion(),
                CODPRESTACION = modelo.CodPrestacion,
                CODTIPODOCUMENTOPRE = modelo.CodTipoDocumento,
                OBSERVACIONES = modelo.Observaciones,
                FECHA = DateTime.Now,
                USUARIO = Motor.Certificado.Usuario,
            };
            _contexto.PrestacionDocObs_MPE.Add(observacion);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// CARGAR OBSERVACIONES DE BONO DOCUMENTO 
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public BonoDocumentoObservacion CargarObservacionesBase(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Fills only the claim and document type keys, leaving Observaciones empty; it returns
            // null when the claim has no document of that type.
            var resultado =
                _contexto.BonoDocumento_MPE
                    .Where(p => p.CODPRESTACION == codPrestacion && p.CODTIPODOCUMENTOPRE == codTipoDocumento)
                    .Select(p => new BonoDocumentoObservacion()
                    {
                        CodPrestacion = p.CODPRESTACION,
                        CodTipoDocumento = p.CODTIPODOCUMENTOPRE
                    });
            return resultado.FirstOrDefault();
        }

        // CRITERIOS BONOS DOCUMENTOS
        /// <summary>
        /// OBTENER BONO DOCUMENTO CRITERIO
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoPrestacion"></param>
        /// <returns></returns>
        public bool ExisteDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            // True only when a criteria row matches all four keys: claim, document type, criterion
            // and phase.
            var existe = _contexto.BonoDocCriterio_MPE
                .Any(x => x.CODPRESTACION == codPrestacion
                            && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                            && x.CODCRITERIODOCUMENTO == codCriterio
                            && x.FASE == fase);
            return existe;
        }


        // --------------------------------------------------------------------------
        // actualizar documento
        /// <summary>
        /// Actualizar si el documento cumple el criterio
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <param name="codCriterio"></param>
        /// <param name="fase"></param>
        /// <param name="cumple"></param>
        public void ActualizarDocumentoCriterio(decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase, string cumple)
        {
            // The criteria row must already exist, typically created through
            // InsertarDocumentoCriterio; otherwise setting CUMPLE on the null result throws.
            var modelo = SeleccionarDocumentoCriterio(codPrestacion, codTipoDocumento, codCriterio, fase);
            modelo.CUMPLE = cumple;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Guardar documento criterio 
        /// </summary>
        /// <param name="modelo"></param>
        public void InsertarDocumentoCriterio(BonoDocCriterio_MPE modelo)
        {
            // Adds the criteria row as given; no duplicate check is made, so callers can use
            // ExisteDocumentoCriterio first.
            _contexto.BonoDocCriterio_MPE.Add(modelo);
            _contexto.SaveChanges();
        }
        
        //SELECCIONAR DOCUMENTOS
        /// <summary>
        /// SELECCIONAR DOCUMENTOS TIPOS BONO
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <returns></returns>
        public List<CriterioDocBono_MPE> SeleccionarTDocBonoCriterios(decimal codPrestacion, decimal codTipoDocumento, decimal fase)
        {
            // Joins document-type configuration to its criteria through CODTDOCXBONO and returns
            // the criterion catalog rows for the given document type and phase. These are
            // definitions, not the stored results kept in BonoDocCriterio_MPE.
            var query = _contexto.TDocumentoXBono_MPE
                .Join(_contexto.CriterioDocBono_MPE,
                   tt => tt.CODTDOCXBONO,
                   c => c.CODTDOCXBONO,
                   (tt, c) => new { tt, c })
                .Where(x => x.tt.CODTIPODOCUMENTOPRE == codTipoDocumento
                            && x.c.FASE == fase)
                .Select(x => x.c)
                .ToList();
            return query;
        }
        
        /// <summary>
        /// Seleccionar documentos criterio de bono 
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <param name="listadoCriterios"></param>
        /// <returns></returns>
        public List<BonoDocCriterio_MPE> SeleccionarDocBonoCriterio(decimal codPrestacion, decimal codTipoDocumento, List<decimal> listadoCriterios)
        {
            // Contains becomes a SQL IN list, so an empty listadoCriterios returns no rows.
            var resultado =
                _contexto.BonoDocCriterio_MPE
                    .Where(x => x.CODPRESTACION == codPrestacion
                                && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                                && listadoCriterios.Contains(x.CODCRITERIODOCUMENTO)
                    );
            return resultado.ToList();
        }

        /// <summary>
        /// Seleccionar documentos criterio de bono 
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public List<BonoDocCriterio_MPE> SeleccionarDocBonoCriterio(decimal codPrestacion)
        {
            // Every stored criteria result of the claim, across all document types and phases.
            var resultado =
                _contexto.BonoDocCriterio_MPE
                    .Where(x => x.CODPRESTACION == codPrestacion
                    );
            return resultado.ToList();
        }


        // --------------------------------------------------------------------------
        // actualizar documento es valido
        /// <summary>
        /// Actualizar si el documento es valido
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codTipoDocumento"></param>
        /// <param name="esValido"></param>
        public void ActualizarDocumentoEsValido(decimal codPrestacion, decimal codTipoDocumento, string esValido)
        {
            // The document must exist: when no row matches, setting ESVALIDO on the null result
            // throws.
            var modelo = _contexto.BonoDocumento_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
            modelo.ESVALIDO = esValido;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Cuando la prestación pasa de validación de documentos (estados 1, 2 y 4, fase 1) a sustanciación
        /// (estado 3), se borran las evaluaciones de criterios de la fase de sustanciación (2), que se evalúa de nuevo.
        /// Se llama antes de guardar el nuevo estado, mientras la prestación guarda aún el anterior; una prestación
        /// que vuelve de una devolución de sustanciación conserva sus evaluaciones.
        /// </summary>
        public void ActualizarCriterioXCodPrestacion(decimal codPrestacion, decimal codEstadoPrestacion)
        {
            // Example: with the stored state 2 and a requested state of 3, all phase-2 criteria
            // rows are deleted. With a stored state of 5, or any requested state other than 3,
            // nothing is deleted.
            var prestacion = _contexto.PrestacionBono_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (prestacion == null || codEstadoPrestacion != 3m) return;
            decimal anterior = prestacion.CODESTADOPRESTACIONBONO;
            if (anterior != 1m && anterior != 2m && anterior != 4m) return;
            _contexto.BonoDocCriterio_MPE.RemoveRange(_contexto.BonoDocCriterio_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.FASE == 2m));
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Four-key lookup shared by ActualizarDocumentoCriterio; returns null when no row matches.
        /// </summary>
        private BonoDocCriterio_MPE SeleccionarDocumentoCriterio( decimal codPrestacion, decimal codTipoDocumento, decimal codCriterio, decimal fase)
        {
            return _contexto.BonoDocCriterio_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion
                                             && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                                             && x.CODCRITERIODOCUMENTO == codCriterio
                                             && x.FASE == fase);
        }

        /// <summary>
        /// Obtener el usuario activo con permiso sobre el objeto que tenga menos prestaciones asignadas
        /// </summary>
        /// <param name="objeto"></param>
        /// <param name="permiso"></param>
        /// <param name="estadosValidos"></param>
        /// <param name="codBonoAsignacion"></param>
        /// <returns></returns>
        public string ObtenerUsuarioAsignar(string objeto, string permiso, List<decimal> estadosValidos, decimal codBonoAsignacion)
        {
            // Query parameters are collected in this list as Motor.CrearParamEF creates each
            // placeholder, and their order must match the placeholders in the SQL text.
            var parametros = new List<object>();
            // Candidates are distinct active users holding a role with the given permission on the
            // object, compared in upper case. Left joins count their claims under this assignment
            // code that sit in one of the listed states, so users with none get 0. Ordering by
            // that count puts the least-loaded user first. Example: A has 2 matching claims and B
            // has 0, so B is returned; ties have no defined order. The state list is written
            // inline and needs at least one value for the IN clause to be valid SQL.
            var sql = $@"SELECT T.USUARIO FROM (
                    SELECT RU.USUARIO, SUM(CASE WHEN PP.CODESTADOPRESTACIONBONO IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ACCIONOBJETO_TH AO
                        INNER JOIN ROLACCION_TH RA ON AO.CODACCION = RA.CODACCION
                        INNER JOIN ROLUSUARIO_TH RU ON RU.ROL = RA.ROL
                        INNER JOIN USUARIO_TH U ON U.USUARIO = RU.USUARIO
                        WHERE {Motor.Sql.Upper("AO.OBJETO")} = {Motor.CrearParamEF(parametros, (objeto ?? string.Empty).ToUpperInvariant())}
                        AND AO.PERMISO = {Motor.CrearParamEF(parametros, permiso ?? string.Empty)}
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN BONOASIGNACIONDET_TPE PD
                    ON PD.USUARIO = RU.USUARIO AND CODBONOASIGNACION = {Motor.CrearParamEF(parametros, codBonoAsignacion)}
                    LEFT JOIN PRESTACIONBONO_TPE PP
                    ON  PD.CODPRESTACION = PP.CODPRESTACION 
                    AND PP.CODESTADOPRESTACIONBONO IN ({string.Join(",", estadosValidos)})
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";
            // Runs the raw SQL through the context and returns the first user name, or null when
            // no active user qualifies.
            return _contexto.Database.SqlQuery<string>(sql, parametros.ToArray()).FirstOrDefault();
        }

        /// <summary>
        /// Obtener el usuario activo del rol que tenga menos prestaciones asignadas
        /// </summary>
        /// <param name="rol"></param>
        /// <param name="estadosValidos"></param>
        /// <param name="codPensionAsignacion"></param>
        /// <returns></returns>
        public string ObtenerUsuarioAsignarGALBEDEX(string rol, List<decimal> estadosValidos, decimal codPensionAsignacion)
        {
            // Same least-loaded selection as ObtenerUsuarioAsignar, but candidates come from the
            // role membership tables with the suffix TFM, matched by role name in upper case.
            // Unlike objeto there, rol is not coalesced, so a null rol throws on ToUpperInvariant.
            var parametros = new List<object>();
            var sql = $@"SELECT T.USUARIO FROM (
                    SELECT RU.USUARIO, SUM(CASE WHEN PP.CODESTADOPRESTACIONBONO IS NOT NULL THEN 1 ELSE 0 END) CANTIDAD
                    FROM (
                        SELECT DISTINCT RU.USUARIO 
                        FROM ROLUSUARIO_TFM RU
                        INNER JOIN USUARIO_TFM U ON U.USUARIO = RU.USUARIO
                        WHERE {Motor.Sql.Upper("RU.ROL")} = {Motor.CrearParamEF(parametros, rol.ToUpperInvariant())}
                        AND U.INACTIVO = 'N'
                    ) RU
                    LEFT JOIN BONOASIGNACIONDET_TPE PD
                        ON PD.USUARIO = RU.USUARIO AND PD.CODBONOASIGNACION = {Motor.CrearParamEF(parametros, codPensionAsignacion)}
                    LEFT JOIN PRESTACIONBONO_TPE PP
                        ON PD.CODPRESTACION = PP.CODPRESTACION 
                    AND PP.CODESTADOPRESTACIONBONO IN ({string.Join(",", estadosValidos)})
                    GROUP BY RU.USUARIO
                ) T
                ORDER BY T.CANTIDAD";
            // Returns the user with the fewest matching claims, or null when the role has no
            // active users.
            return _contexto.Database.SqlQuery<string>(sql, parametros.ToArray()).FirstOrDefault();
        }
        
        // FUNCIONES AUXILIARES
        /// <summary>
        /// SELECCIONAR Y MODIFICAR ESTADO
        /// </summary>
        /// <param name="prestacionBono"></param>
        public void TransaccionSiguientePaso(
            PrestacionBono_MPE prestacionBono, 
            CalculoPrestacionBono_MPE calculoBono,
            decimal codProcesoPrestacionBono,
            decimal codEstadoPaso,
            ProcesoPrestacionBono_MPE procesoPrestacionNuevo,
            bool actualizarEstadoPrestacion = true,
            bool actualizarRadicadoYAsignacion = false,
            string usuarioDocumentos = null,
            string usuarioGALBEDEX = null,
            string usuarioSustanciacion = null,
            bool insertarNotificacion = false,
            decimal? codActo = null)
        {
            // Moves a claim to its next step in one transaction: assignments, filing data,
            // criteria cleanup, claim state, closing the current process, opening the next one,
            // calculation and notification. An exception anywhere leaves the transaction
            // uncommitted, so all the saves inside are rolled back.
            using (var transaccion = 
                _contexto.Database.BeginTransaction())
            {
                // Assignment codes used here: 1 for documents, 2 for sustanciación, 3 for GALBEDEX.
                // Each is an upsert keyed by claim and code, so there is one user per claim per
                // code.
                if (!String.IsNullOrWhiteSpace(usuarioDocumentos))
                    GuardarBonoAsignacionDte(prestacionBono.CODPRESTACION, 1, usuarioDocumentos, Motor.Certificado.Usuario);

                // Filing data is saved only when the flag is set and the filing number, filing
                // date and assigned user are all present. This also writes assignment code 2,
                // which a non-empty usuarioSustanciacion below replaces.
                if (actualizarRadicadoYAsignacion && !String.IsNullOrWhiteSpace(prestacionBono.NUMERORADICADO)
                    && prestacionBono.FECHARADICADO.HasValue && !String.IsNullOrWhiteSpace(prestacionBono.USUARIOASIGNADO))
                    ActualizarRadicadoYAsignacion(prestacionBono);
                
                // Must run before the state update below: it compares the requested state with the
                // state still stored, and after ActualizarEstadoPrestacionBono both would be
                // equal.
                ActualizarCriterioXCodPrestacion(prestacionBono.CODPRESTACION, prestacionBono.CODESTADOPRESTACIONBONO);

                // A state of 0 or less leaves the stored state unchanged even when the flag is
                // set.
                if (actualizarEstadoPrestacion && prestacionBono.CODESTADOPRESTACIONBONO > 0) 
                    ActualizarEstadoPrestacionBono(prestacionBono);
                
                // The process being left gets its final step state before any new process row
                // exists; the row must exist or the update throws.
                ActualizarEstadoProcesoPrestacionBono(codProcesoPrestacionBono, codEstadoPaso);
                
                // The new process row receives the next global process code, the current time and
                // the current user inside InsertarProcesoPrestacion.
                if (procesoPrestacionNuevo != null) 
                    InsertarProcesoPrestacion(procesoPrestacionNuevo);
                
                if (!String.IsNullOrWhiteSpace(usuarioGALBEDEX))
                    GuardarBonoAsignacionDte(prestacionBono.CODPRESTACION, 3, usuarioGALBEDEX, Motor.Certificado.Usuario);

                if (!String.IsNullOrWhiteSpace(usuarioSustanciacion))
                    GuardarBonoAsignacionDte(prestacionBono.CODPRESTACION, 2, usuarioSustanciacion, Motor.Certificado.Usuario);

                // Only inserts when the claim has no active calculation; an existing active row is
                // kept and the one passed in is ignored.
                if (calculoBono != null) GuardarCalculoBono(calculoBono);
                // A notification row is written only when it is requested and an act code is
                // supplied.
                if (insertarNotificacion && codActo.HasValue)
                {
                    InsertarNotificacionActo(prestacionBono.CODPRESTACION, codActo.Value);
                }
                transaccion.Commit();
            }
        }

        /// <summary>
        /// Creates a notification for the claim's act in notification state 1, with creation and
        /// notification dates both set to now.
        /// </summary>
        public void InsertarNotificacionActo(decimal codPrestacion, decimal codActo)
        {
            var notificacion = new ActoNotifiBono_MPE
                {
                    CODPRESTACION = codPrestacion,
                    CODBONOACTO = codActo,
                    CODACTONOTIFESTADO = 1,
                    FECHACREACION = DateTime.Now,
                    FECHANOTIFICACION = DateTime.Now,
                };
            _contexto.ActoNotifiBono_MPE.Add(notificacion);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Same filter as SeleccionarCalculoBono: the claim's row with ESTADO "A", or null.
        /// </summary>
        public CalculoPrestacionBono_MPE ObtenerCalculoPrestacionBono(decimal codPrestacion)
        {
            var resultado =
                _contexto.CalculoPrestacionBono_MPE
                    .Where(x => x.CODPRESTACION == codPrestacion && x.ESTADO == "A")
                    .FirstOrDefault();
            return resultado;
        }

        /// <summary>
        /// Insert-only: when an active calculation exists nothing happens. The new row keeps
        /// whatever ESTADO the caller set, so only a row with "A" is found later by the active-row
        /// lookups.
        /// </summary>
        public void GuardarCalculoBono(CalculoPrestacionBono_MPE calculoBono)
        {
            var actual = ObtenerCalculoPrestacionBono(calculoBono.CODPRESTACION);
            if (actual == null)
            {
                var cod = ObtenerConsecutivoCalculoBono();
                calculoBono.CODCALCULOPRESTACIONBONO = cod;

                _contexto.CalculoPrestacionBono_MPE.Add(calculoBono);
                _contexto.SaveChanges();
            }
        }
        
        /// <summary>
        /// Replaces the active calculation: the current one is marked "N" and saved, then the new
        /// row is added as "A" with the next code. The two saves are atomic only under a caller's
        /// transaction.
        /// </summary>
        public void ModificarCalculoBono(CalculoPrestacionBono_MPE calculoBono)
        {
            var actual = ObtenerCalculoPrestacionBono(calculoBono.CODPRESTACION);
            if (actual != null)
            {
                actual.ESTADO = "N";
                _contexto.SaveChanges();
            }
            var cod = ObtenerConsecutivoCalculoBono();
            calculoBono.CODCALCULOPRESTACIONBONO = cod;
            calculoBono.ESTADO = "A";
            
            _contexto.CalculoPrestacionBono_MPE.Add(calculoBono);
            _contexto.SaveChanges();
        }


        /// <summary>
        /// Actualizar la fecha y estado actual del proceso
        /// </summary>
        /// <param name="modelo"></param>
        public void ActualizarEstadoProcesoPrestacionBono(decimal codProcesoPrestacion, decimal codEstadoPaso)
        {
            // The process row must exist; otherwise the field assignments throw on a null result.
            var modelo = Seleccionar(codProcesoPrestacion);
            modelo.CODESTADOPASO = codEstadoPaso;
            modelo.FECHAMODIFICACION = DateTime.Now;
            modelo.USUARIOMODIFICACION = Motor.Certificado.Usuario;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// AMODIFICAR el estado de las fase actual, segun paquete
        /// </summary>
        /// <param name="prestacionBono"></param>
        public void ActualizarEstadoPrestacionBono(PrestacionBono_MPE prestacionBono)
        {
            // Copies only the claim state from the given object onto the stored row and stamps
            // FECHAESTADO; other fields of prestacionBono are not written.
            var modelo = SeleccionarBono(prestacionBono.CODPRESTACION);
            modelo.CODESTADOPRESTACIONBONO = prestacionBono.CODESTADOPRESTACIONBONO;
            modelo.FECHAESTADO = DateTime.Now;
            _contexto.SaveChanges();
        }
        
        /// <summary>
        /// Obtener detalle de asignación de un funcionario
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codBonoAsignacion"></param>
        /// <returns></returns>
        public BonoAsignacionDet_MPE SeleccionarAsignacionDetalle(decimal codPrestacion, decimal codBonoAsignacion)
        {
            // One assignment row per claim and assignment code; returns null when none exists.
            return _contexto.BonoAsignacionDet_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODBONOASIGNACION == codBonoAsignacion);
        }

        /// <summary>
        /// Guarda el paso e información del usuario a cargo
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codBonoAsignacion"></param>
        /// <param name="usuario"></param>
        /// <param name="usuarioAsigna"></param>
        public void GuardarBonoAsignacionDte(decimal codPrestacion, decimal codBonoAsignacion, string usuario, string usuarioAsigna)
        {
            // Upsert keyed by claim and assignment code: it inserts when there is no row and
            // otherwise updates the existing row's user, assigner and date.
            var modelo = _contexto.BonoAsignacionDet_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODBONOASIGNACION == codBonoAsignacion);
            if (modelo == null) InsertarBonoAsignacionDte(codPrestacion, codBonoAsignacion, usuario, usuarioAsigna);
            else ActualizarBonoAsignacionDte(codPrestacion, codBonoAsignacion, usuario, usuarioAsigna);
        }

        /// <summary>
        /// Modificar a quien esta asignado en un paso
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codBonoAsignacion"></param>
        /// <param name="usuario"></param>
        /// <param name="usuarioAsigna"></param>
        public void ActualizarBonoAsignacionDte(decimal codPrestacion, decimal codBonoAsignacion, string usuario, string usuarioAsigna)
        {
            // Looks the row up again rather than reusing the one found in
            // GuardarBonoAsignacionDte; called directly, it throws when no row exists.
            var modelo = _contexto.BonoAsignacionDet_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODBONOASIGNACION == codBonoAsignacion);
            modelo.FECHA = DateTime.Now;
            modelo.USUARIO = usuario;
            modelo.USUARIOASIGNA = usuarioAsigna;
            _contexto.SaveChanges();
        }
        
        /// <summary>
        /// Insertar a quien este asignado un paso
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="codBonoAsignacion"></param>
        /// <param name="usuario"></param>
        /// <param name="usuarioAsigna"></param>
        public void InsertarBonoAsignacionDte(decimal codPrestacion, decimal codBonoAsignacion, string usuario, string usuarioAsigna)
        {
            // The assignment date is always now; usuarioAsigna records who made the assignment,
            // and callers here pass the current certificate user.
            var modelo = new BonoAsignacionDet_MPE()
            {
                CODPRESTACION = codPrestacion,
                CODBONOASIGNACION = codBonoAsignacion,
                USUARIO = usuario,
                FECHA = DateTime.Now,
                USUARIOASIGNA = usuarioAsigna,
            };
            _contexto.BonoAsignacionDet_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Modificar el número de radicado y el usuario que queda asignado para continuar con el siguiente paso
        /// </summary>
        /// <param name="prestacionBono"></param>
        public void ActualizarRadicadoYAsignacion(PrestacionBono_MPE prestacionBono)
        {
            // Writes the filing number, filing date and assigned user onto the stored bond row. It
            // then records that user as assignment code 2, which is the code
            // TransaccionSiguientePaso uses for the sustanciación user.
            var modelo = SeleccionarBono(prestacionBono.CODPRESTACION);
            modelo.NUMERORADICADO = prestacionBono.NUMERORADICADO;
            modelo.FECHARADICADO = prestacionBono.FECHARADICADO;
            modelo.USUARIOASIGNADO = prestacionBono.USUARIOASIGNADO;
            _contexto.SaveChanges();
            GuardarBonoAsignacionDte(prestacionBono.CODPRESTACION, 2, prestacionBono.USUARIOASIGNADO, Motor.Certificado.Usuario);
        }
        
        /// <summary>
        /// Obtener en que fase esta la prestación del bono
        /// fase - 1 : Validación de Documentos
        /// fase - 2 : Sustanciación y Reconocimiento Económico
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public decimal ObtenerFaseBono(decimal codPrestacion)
        {
            // The claim must exist; a missing row makes the property read throw. States 1, 2 and 4
            // map to phase 1 and states 3 and 5 map to phase 2; any other state returns 0, for
            // example a paid claim in state 25.
            var cod = _contexto.PrestacionBono_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion).CODESTADOPRESTACIONBONO;
            if (cod == 1 || cod == 2 || cod == 4) return 1;
            if (cod == 3 || cod == 5) return 2;
            return 0;
        }
        
        /// <summary>
        /// CARGAR BONOS POR USUARIO
        /// </summary>
        /// <param name="filtro"></param>
        /// <param name="usuarioCordinador"></param>
        /// <returns></returns>
        public List<ProcesoBonoFiltroItem> CargarFiltro(BonoPensionalFiltroViewModel filtro, bool usuarioCordinador)
        {
            // The current entity is read through a short-lived PrestacionBD that is disposed right
            // after use, and then limits the claims to that entity.
            decimal codEntidad;
            using (var bd = new PrestacionBD(Motor))
            {
                codEntidad = bd.ObtenerEntidadActual().CODENTIDAD;    
            }
    
            // Joins the bond view to the claim table only to filter by entity; the query stays an
            // IQueryable, so each optional filter below is added to a single SQL statement run at
            // ToList.
            var prestaciones = _contexto.PrestacionBono_VPE
                .Join(_contexto.Prestacion_MPE,
                    ce => ce.CODPRESTACION,
                    p => p.CODPRESTACION, 
                    (ce, p) => new { ce, p })
                .Where(x => x.p.CODENTIDAD == codEntidad
                            && x.ce.CODESTADOPRESTACIONBONO != 1 // Excluir la primera fase
                ).Select(x => x.ce);
            
                
            // Every null filter field is skipped, so an empty filter returns all claims of the
            // entity that are not in state 1.
            if (filtro.CodSolicitante != null)
            {
                prestaciones = prestaciones.Where(x => x.CODSOLICITANTE == filtro.CodSolicitante);
            }
            if (filtro.CodEmpleado != null)
            {
                prestaciones = prestaciones.Where(x => x.CODEMPLEADO == filtro.CodEmpleado);
            }
            if (filtro.CodTipoPrestacion != null)
            {
                prestaciones = prestaciones.Where(x => x.CODTIPOBONO == filtro.CodTipoPrestacion);
            }

            if (filtro.CodSubTipoPrestacion != null)
            {
                prestaciones = prestaciones.Where(x => x.CODSUBTIPOBONO == filtro.CodSubTipoPrestacion);
            }

            if (filtro.CodTipoTramite != null)
            {
                prestaciones = prestaciones.Where(x => x.CODTIPOTRAMITEBONO == filtro.CodTipoTramite);
            }
            
            // Non-coordinators see only claims where they are the documents or sustanciación user.
            // An GALBEDEX assignment alone does not make a claim visible.
            if (!usuarioCordinador)
                prestaciones = prestaciones
                    .Where(x => x.USUARIODOCUMENTOS == Motor.Certificado.Usuario 
                                || x.USUARIOSUSTANCIACION == Motor.Certificado.Usuario);

            // Projects view columns into list items; the filing date is shown as FechaRespuesta,
            // and the rows are sorted by request date, oldest first.
            var query = prestaciones.Select(p => new ProcesoBonoFiltroItem
            {
                CodPrestacion = p.CODPRESTACION,
                CodEstadoPrestacion = p.CODESTADOPRESTACIONBONO,
                CodTipoTramite = p.CODTIPOTRAMITEBONO,
                EstadoPrestacion = p.ESTADOPRESTACIONBONO,
                TipoTramite = p.TIPOTRAMITEBONO,
                TipoPrestacion = p.TIPOBONO,
                SubTipoPrestacion = p.SUBTIPOBONO,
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
                FechaEntradaVigenciaEntidad =p.FECHAENTRADAVIGENCIAENTIDAD,
                SemanasBono = p.SEMANASBONO,
                Termino =p.TERMINOS,
                CodTermino = p.CODTERMINOS
            }).OrderBy(x => x.FechaSolicitud);
            
            return query.ToList();
        }
        
        /// <summary>
        /// SELECCIONAR PRESTACIONES BONO ASIGNACION DET
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public List<BonoAsignacionDet_MPE> ObtenerasignacionLista(decimal codPrestacion)
        {
            // All assignment rows of the claim, one for each assignment code used.
            var resultado = _contexto.BonoAsignacionDet_MPE
                .Where(x => x.CODPRESTACION == codPrestacion);
            return resultado.ToList();
        }

        /// <summary>
        /// Guardar el estado de la prestación y el nuevo proceso por vencimiento de términos
        /// </summary>
        /// <param name="modelo"></param>
        public void GuardarVencimientoTerminos(PrestacionBono_MPE modelo, decimal codEstadoPaso, decimal codProcesoPaso)
        {
            // Records an expired term in one transaction: it updates the claim state, closes the
            // latest process with the given step state and opens a new process for the given step.
            using (var transaccion = 
                _contexto.Database.BeginTransaction())
            {
                ActualizarEstadoPrestacionBono(modelo);
                // The latest process is looked up before the new one is inserted; done later, the
                // lookup would return the row just added.
                decimal codProceso = ObtenerActualCodProcesoPrestacion(modelo.CODPRESTACION);
                ActualizarEstadoProcesoPrestacionBono(codProceso, codEstadoPaso);
            
                // The new process carries the same step state as the one it closes and the claim's
                // new state; InsertarProcesoPrestacion fills in its code, date and user.
                var procesoPago = new ProcesoPrestacionBono_MPE
                {
                    CODESTADOPASO = codEstadoPaso,
                    CODPRESTACION = modelo.CODPRESTACION,
                    CODPROCESOPASOBONO = codProcesoPaso,
                    CODESTADOPRESTACIONBONO = modelo.CODESTADOPRESTACIONBONO,
                };
            
                InsertarProcesoPrestacion(procesoPago);
                transaccion.Commit();
            }
        }
        
        /// <summary>
        /// Fecha afiliación fondo
        /// </summary>
        /// <param name="codEntidad"></param>
        /// <param name="codEmpleado"></param>
        /// <param name="numVinculacion"></param>
        /// <returns></returns>
        public DateTime? FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            // Matches the fund affiliation on entity, employee and employment link number; when
            // there are several, the first one found is used.
            var fondo = _contexto.AfiliacionFondo_MFM
                .Where(x => x.CODENTIDAD == codEntidad
                            && x.CODEMPLEADO == codEmpleado
                            && x.NUMVINCULACION == numVinculacion).FirstOrDefault();
            // A missing affiliation returns default, which for DateTime? is null.
            if (fondo != null) return fondo.FECHAAFILIACION;
            else return default;
        }
        
        /// <summary>
        /// Cargar historia de fondos privados de la prestación
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public List<HistoriaFondoPrivado_M> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = default)
        {
            // Joins the claim's private fund periods to the fund catalog for the fund name.
            // Without fechaDesde every period is returned; with it, only periods ending strictly
            // after that date, so a period ending exactly on it is left out.
            var query = _contexto.PensionFondoPrivado_MPE
                .Join(
                    _contexto.FondoPrivado_MPE,
                    pf => pf.CODFONDOPRIVADO,
                    f => f.CODFONDOPRIVADO,
                    (pf, f) => new { pf, f }
                )
                .Where(x => x.pf.CODPRESTACION == codPrestacion
                            && (!fechaDesde.HasValue || x.pf.FECHAFIN > fechaDesde))
                .Select( x=> new HistoriaFondoPrivado_M
                {
                    CodPensionFondoPrivado = x.pf.CODPENSIONFONDOPRIVADO,
                    CodPrestacion = x.pf.CODPRESTACION,
                    CodFondoPrivado = x.pf.CODFONDOPRIVADO,
                    FechaIni = x.pf.FECHAINI,
                    FechaFin = x.pf.FECHAFIN,
                    Dias = x.pf.DIAS,
                    FondoPrivado = x.f.FONDOPRIVADO,
                    // Semanas: HistoriaFondoPrivado_M la deriva de Dias
                    Salario = x.pf.SALARIO,
                    DiasDivididos = x.pf.DIASDIVIDIDOS
                });
            return query.ToList();
        }
        
        /// <summary>
        /// Cargar la historia laboral del empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public List<HistoriaLabConsolidada_MPP> SeleccionarHistoriaLaboral(decimal codEmpleado)
        {
            // Reads through the consolidated work history context rather than the shared one,
            // filtered only by employee.
            var resultado =
                _historiaLabConsolidadaContexto.HistoriaLabConsolidada_MPP
                    .Where(x => x.CODEMPLEADO == codEmpleado);
            return resultado.ToList();
        }


        #endregion


        public TipoDocumento_MPP SeleccionarTipoDocumento(decimal codTipoDocumento)
        {
            // Returns the document type row or null when the code is unknown.
            return _contexto.TipoDocumento_MPP
                .FirstOrDefault(x => x.CODTIPODOCUMENTO == codTipoDocumento);
        }


    // ORDENAR PAGO BONO
    /// <summary>
    /// REPORTA QUE EL CRONOGRAMA DE BONO FUE PAGADO
    /// </summary>
    /// <param name="codPrestacion"></param>
    public void ReportarPagoBono(decimal codPrestacion)
    {
        // Marks the bond as paid: it sets the payment state and claim state 25, marks the latest
        // process with step state 2 and opens a new process for step 10 in state 25. These are
        // three separate saves, with no transaction of their own.
        var bono = SeleccionarBono(codPrestacion);
        // An unknown claim code leaves everything untouched.
        if (bono != null)
        {
            bono.ESTADOPAGO = EnumEstadoEnCronogramaBono.Pagado.ToString();
            bono.FECHAESTADO = DateTime.Now;
            bono.CODESTADOPRESTACIONBONO = 25;// bono pagado
            _contexto.SaveChanges();
            // Runs before the new process is created, so the latest process at this point is still
            // the one that was open before payment.
            ActualizarProcesoPrestacionPago(codPrestacion, 2);
            CrearNuevoProcesoPrestacion(codPrestacion, 10, 25);
        }
    }
    /// <summary>
    /// RESERSAR EL PAGO DEL BONO
    /// </summary>
    /// <param name="codPrestacion"></param>
    public void ReversarPagoBono(decimal codPrestacion, string codCronograma)
    {
        // Only a bond that is currently marked paid and belongs to the given payment schedule is
        // reversed; any other claim code or schedule does nothing.
        var bono = _contexto.PrestacionBono_MPE
            .FirstOrDefault(x => x.CODPRESTACION == codPrestacion
                                 && x.ESTADOPAGO == EnumEstadoEnCronogramaBono.Pagado.ToString()
                                 && x.CODCRONOGRAMAPAGO == codCronograma);
        if (bono != null)
        {
            bono.ESTADOPAGO = EnumEstadoEnCronogramaBono.Pendiente.ToString();
            bono.FECHAESTADO = DateTime.Now;
            // Puts the claim back in state 24 and the payment state back to pending.
            bono.CODESTADOPRESTACIONBONO = 24;
            _contexto.SaveChanges();
            
            // Removes the step-10, state-25 process that ReportarPagoBono created. This must
            // happen first so that the next call finds the process that was open before payment as
            // the latest one and sets it back to step state 1.
            EliminarProcesoPrestacion(codPrestacion, 10, 25);
            ActualizarProcesoPrestacionPago(codPrestacion, 1);
        }
    }

    /// <summary>
    /// SELECCIONA EL PROCESO ACTUAL DE LA PRESTACION Y LO ACTUALIZA
    /// </summary>
    /// <param name="codPrestacion"></param>
    /// <param name="codEstadoPaso"></param>
    private void ActualizarProcesoPrestacionPago(decimal codPrestacion, decimal codEstadoPaso)
    {
        // The claim's latest process is the one with the highest process code; when the claim has
        // none, nothing is changed.
        var proceso = _contexto.ProcesoPrestacionBono_MPE
            .Where(x => x.CODPRESTACION == codPrestacion)
            .OrderByDescending(x=> x.CODPROCESOPRESTACIONBONO)
            .FirstOrDefault();
        if (proceso != null)
        {
            proceso.CODESTADOPASO = codEstadoPaso;
            proceso.FECHAMODIFICACION = DateTime.Now;
            proceso.USUARIOMODIFICACION = Motor.Certificado.Usuario;
            _contexto.SaveChanges();
        }
    }

    private void CrearNuevoProcesoPrestacion(decimal codPrestacion, 
        decimal codProcesoPaso,
        decimal codEstadoPrestacion)
    {
        // Computes the next process code inline from the table-wide maximum instead of calling
        // ObtenerConsecutivoProcesoPrestacionBono, and sets code, date and user itself without
        // going through InsertarProcesoPrestacion.
        var codigo = _contexto.ProcesoPrestacionBono_MPE.Max(x => x.CODPROCESOPRESTACIONBONO);
        // The new process opens with step state 1 for the given step and claim state.
        var nuevoProceso = new ProcesoPrestacionBono_MPE
        {
            CODPROCESOPRESTACIONBONO = ++codigo,
            CODPRESTACION = codPrestacion,
            CODPROCESOPASOBONO = codProcesoPaso,
            CODESTADOPASO = 1,
            CODESTADOPRESTACIONBONO = codEstadoPrestacion,
            FECHA = DateTime.Now,
            USUARIO =Motor.Certificado.Usuario
        };
        
        _contexto.ProcesoPrestacionBono_MPE.Add(nuevoProceso);
        _contexto.SaveChanges();
    }

    private void EliminarProcesoPrestacion(
        decimal codPrestacion, 
        decimal codProcesoPaso, decimal codEstadoPrestacion)
    {
        // Expects a matching process row; Remove is called on the FirstOrDefault result without a
        // null check, and with several matches only the first is removed.
        var proceso = _contexto.ProcesoPrestacionBono_MPE
            .FirstOrDefault(p => p.CODPRESTACION == codPrestacion
                                 && p.CODPROCESOPASOBONO == codProcesoPaso
                                 && p.CODESTADOPRESTACIONBONO == codEstadoPrestacion);
        
        _contexto.ProcesoPrestacionBono_MPE.Remove(proceso);
        _contexto.SaveChanges();
    }

    /// <summary>
    /// Records a withdrawal in one transaction: claim state 99 with reason and note, then step
    /// state 98 on the last process returned by SeleccionarProcesosPrestacion.
    /// </summary>
    public void Desistir(DesistimientoBono_M modelo)
    {
        using (var transaccion = 
               _contexto.Database.BeginTransaction())
        {
            ActualizarBonoDesistido(modelo);
            // That list is ordered by claim state code, so the last element is the process with
            // the highest state code and not necessarily the newest. A claim with no processes
            // makes the next line throw, which rolls back the whole transaction.
            var proceso = SeleccionarProcesosPrestacion(modelo.CodPrestacion).LastOrDefault();
            ActualizarProcesoPrestacion(proceso.CODPROCESOPRESTACIONBONO, 98);
            transaccion.Commit();
        }
    }

    /// <summary>
    /// Writes the withdrawal reason and note and sets claim state 99 with the current date; the
    /// bond row must exist or the assignments throw.
    /// </summary>
    public void ActualizarBonoDesistido(DesistimientoBono_M modelo)
    {
        var bono = SeleccionarBono(modelo.CodPrestacion);
        bono.CODMOTIVODESISTIMIENTO = modelo.CodMotivoDesistimiento;
        bono.OBSDESISTIMIENTO = modelo.ObsDesistimiento;
        bono.CODESTADOPRESTACIONBONO = 99;
        bono.FECHAESTADO = DateTime.Now;
        _contexto.SaveChanges();
    }

    /// <summary>
    /// Same update as ActualizarEstadoProcesoPrestacionBono: step state, modification date and user
    /// on one process row, which must exist.
    /// </summary>
    private void ActualizarProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso)
    {
        var proceso = _contexto.ProcesoPrestacionBono_MPE
            .FirstOrDefault(x => x.CODPROCESOPRESTACIONBONO == codProcesoPrestacion);
        proceso.CODESTADOPASO = codEstadoPaso;
        proceso.FECHAMODIFICACION = DateTime.Now;
        proceso.USUARIOMODIFICACION = Motor.Certificado.Usuario;
        _contexto.SaveChanges();
    }
    }
}
