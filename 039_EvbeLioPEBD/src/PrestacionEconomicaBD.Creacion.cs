/*
 * Writes the records of an economic benefit (prestación económica) through Entity Framework. It
 * updates the benefit's information and requester, records observations, inconsistencies, work
 * history, advances and severance payments, and deletes them again. Most methods work on the
 * shared _contexto and save at once. The creation and response-saving methods instead open a fresh
 * context with its own transaction and pass it to every helper, so all their inserts and updates
 * commit together or not at all. Several keys are computed in code as the current maximum plus
 * one. Bulk deletes run as parameterized raw SQL.
 */
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using EvbeLio.CL.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using Inconsistencia_MPE = FendaNo.Modelo.PE.TO.Inconsistencia_MPE_TO;
using PrestacionInformacion_MPE = EvbeLio.PE.Modelo.PrestacionInformacion_MPE;
using ProcesoPrestacion_MPE = EvbeLio.PE.Modelo.ProcesoPrestacion_MPE;
using HistoriaLaboral_MPE = FendaNo.Modelo.PE.TO.HistoriaLaboral_MPE_TO;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionEconomicaBD : BaseBD
    {
        /// <summary>
        /// Overwrites the stored information row field by field and can also change the requester
        /// on the benefit header, both inside one transaction on the shared context. If either
        /// SaveChanges throws, Commit is never reached and disposing the uncommitted transaction
        /// rolls the changes back.
        /// </summary>
        public void ActualizarPrestacionInformacion(PrestacionInformacion_MPE prestacionInformacion, bool modificarSolicitante, string solicitante)
        {
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                // Only an already tracked or stored row is changed. When no row exists for this
                // benefit key, the information is not inserted and nothing else happens in this
                // branch.
                var prestacion = _contexto.PrestacionInformacion_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == prestacionInformacion.CODPRESTACIONECONOMICA);
                if (prestacion != null)
                {
                    prestacion.CODEMPLEADO = prestacionInformacion.CODEMPLEADO;
                    prestacion.NOMBRES = prestacionInformacion.NOMBRES;
                    prestacion.APELLIDOS = prestacionInformacion.APELLIDOS;
                    prestacion.TIPODOCUMENTO = prestacionInformacion.TIPODOCUMENTO;
                    prestacion.NUMDOCUMENTO = prestacionInformacion.NUMDOCUMENTO;
                    prestacion.EMAIL = prestacionInformacion.EMAIL;
                    prestacion.MOVIL = prestacionInformacion.MOVIL;
                    prestacion.CODTIPODOCUMENTO = prestacionInformacion.CODTIPODOCUMENTO;
                    prestacion.REGIMENCESANTIA = prestacionInformacion.REGIMENCESANTIA;
                    prestacion.REGIMENPENSION = prestacionInformacion.REGIMENPENSION;
                    prestacion.CARGOEMPRESA = prestacionInformacion.CARGOEMPRESA;
                    prestacion.CARGONIVEL = prestacionInformacion.CARGONIVEL;
                    prestacion.DEPENDENCIA = prestacionInformacion.DEPENDENCIA;
                    prestacion.CIUDAD = prestacionInformacion.CIUDAD;
                    prestacion.DEPARTAMENTO = prestacionInformacion.DEPARTAMENTO;
                    prestacion.CODREGIMENCESANTIA = prestacionInformacion.CODREGIMENCESANTIA;
                    prestacion.CODREGIMENPENSION = prestacionInformacion.CODREGIMENPENSION;
                    prestacion.CODCARGOEMPRESA = prestacionInformacion.CODCARGOEMPRESA;
                    prestacion.CODCARGONIVEL = prestacionInformacion.CODCARGONIVEL;
                    prestacion.CODDEPENDENCIA = prestacionInformacion.CODDEPENDENCIA;
                    prestacion.CODCIUDAD = prestacionInformacion.CODCIUDAD;
                    prestacion.CODREGIMENCESANTIASFG = prestacionInformacion.CODREGIMENCESANTIASFG;
                    prestacion.REGIMENCESANTIASFG = prestacionInformacion.REGIMENCESANTIASFG;
                    _contexto.SaveChanges();
                }

                // The requester update does not depend on whether the information row was found.
                // It runs even when that branch was skipped.
                if (modificarSolicitante)
                {
                    var hlpp = _contexto.PrestacionEconomica_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == prestacionInformacion.CODPRESTACIONECONOMICA);
                    if (hlpp != null)
                    {
                        hlpp.SOLICITANTE = solicitante;
                        _contexto.SaveChanges();
                    }
                }
                // Commit comes after both saves, so the information change and the requester
                // change become visible together.
                transaccion.Commit();
            }
        }

        /// <summary>
        /// Adds an observation whose number is counted per benefit, stamped with the current user
        /// and time. Numbering starts at 1 for a benefit with no observations. If the benefit
        /// already has observations 1, 2 and 5, the new one gets 6.
        /// </summary>
        public void InsertarPrestacionObservacion(decimal codPrestacionEconomica, string observacion)
        {
            decimal cod = 1;
            // The Any check guards the Max call, since Max over an empty set of non-nullable
            // decimals fails instead of returning zero.
            if (_contexto.PrestacionObservacion_MPE.Any(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica))
            {
                cod = _contexto.PrestacionObservacion_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).Max(x => x.CODOBSERVACION) + 1;
            }
            var item = new PrestacionObservacion_MPE
            {
                CODPRESTACIONECONOMICA = codPrestacionEconomica,
                CODOBSERVACION = cod,
                OBSERVACION = observacion,
                USUARIO = Motor.Certificado.Usuario,
                FECHA = DateTime.Now
            };
            _contexto.PrestacionObservacion_MPE.Add(item);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Sets a process step's state and its modification audit fields. When no context is
        /// passed, the shared one is used. The transactional methods below pass their own context,
        /// so this save joins their transaction.
        /// </summary>
        public void ActualizarEstadoProcesoPrestacion(decimal codProcesoPrestacion, decimal codEstadoPaso, BDContextoPrestacionesEconomicas contexto = null)
        {
            contexto = contexto ?? _contexto;
            var procesoPrestacion = SeleccionarProcesoPrestacion(codProcesoPrestacion, contexto);

            procesoPrestacion.CODESTADOPASO = codEstadoPaso;
            procesoPrestacion.FECHAMODIFICACION = DateTime.Now;
            procesoPrestacion.USUARIOMODIFICACION = Motor.Certificado.Usuario;
            contexto.SaveChanges();
        }


        //Eliminar registro en la tabla INCONSISTENCIA_TPE
        public void EliminarInconsistencia(decimal codInconsistencia)
        {
            // Loads the inconsistency by its key and removes it in one save on the shared context.
            var query = SeleccionarInconsistencia(codInconsistencia);
            _contexto.Inconsistencia_MPE.Remove(query);
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Creates a new benefit with its first process step and its information row in one
        /// transaction on a private context. Insertar runs first, and its key is then read from
        /// prestacionEconomica and copied into both child rows. This ties the children to the
        /// header inserted just before. The key is returned only after Commit.
        /// </summary>
        public decimal CrearPrestacionEconomica(PrestacionEconomica_MPE prestacionEconomica, ProcesoPrestacion_MPE procesoPrestacion, PrestacionInformacion_MPE prestacionInformacion)
        {
            using (var contexto = new BDContextoPrestacionesEconomicas(Motor))
            {
                using (var transaction = contexto.Database.BeginTransaction())
                {
                    Insertar(prestacionEconomica, contexto);

                    procesoPrestacion.CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA;
                    prestacionInformacion.CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA;
                    InsertarProcesoPrestacion(procesoPrestacion, contexto);
                    InsertarPrestacionInformacion(prestacionInformacion, contexto);

                    transaction.Commit();
                    return prestacionEconomica.CODPRESTACIONECONOMICA;
                }
            }

        }

        /// <summary>
        /// Works like CrearPrestacionEconomica, but for an existing benefit. The header is updated
        /// through ActualizarPrestacionInicial rather than inserted. A new process step is added,
        /// the date of step 3 is refreshed, and the information row is updated through the
        /// context-taking overload, all in the same transaction.
        /// </summary>
        public decimal CrearPrestacionEconomicaCes(PrestacionEconomica_MPE prestacionEconomica, ProcesoPrestacion_MPE procesoPrestacion, PrestacionInformacion_MPE prestacionInformacion)
        {
            using (var contexto = new BDContextoPrestacionesEconomicas(Motor))
            {
                using (var transaction = contexto.Database.BeginTransaction())
                {
                    ActualizarPrestacionInicial(prestacionEconomica, contexto);

                    procesoPrestacion.CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA;
                    prestacionInformacion.CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA;
                    InsertarProcesoPrestacion(procesoPrestacion, contexto);

                    ActualizarProcesoPasoAnterior(procesoPrestacion.CODPRESTACIONECONOMICA, contexto);
                    ActualizarPrestacionInformacion(prestacionInformacion, contexto);

                    transaction.Commit();
                    return prestacionEconomica.CODPRESTACIONECONOMICA;
                }
            }
        }

        public void ActualizarProcesoPasoAnterior(decimal codprestacioneconomica, BDContextoPrestacionesEconomicas contexto = null)
        {
            contexto = contexto ?? _contexto;
            // Takes the first of the rows returned by SeleccionarProcesoPrestacionCES whose
            // CODPROCESOPASO is 3.
            var procesoPrestacion = SeleccionarProcesoPrestacionCES(codprestacioneconomica, contexto).Where(x => x.CODPROCESOPASO == 3).FirstOrDefault();

            // If no such step exists, nothing is saved and no error is raised.
            if (procesoPrestacion != null)
            {
                procesoPrestacion.FECHA = DateTime.Now;
                contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Records a work-history response. It optionally changes the benefit state when
        /// codEstadoPrestacion has a value, always changes the given step's state, and optionally
        /// inserts a follow-up step. All of this happens in one transaction on a private context.
        /// </summary>
        public void GuardarRespuestaHistoriaLaboral(decimal codPrestacionEconomica, decimal? codEstadoPrestacion, decimal codProcesoPrestacion, decimal codEstadoPaso, ProcesoPrestacion_MPE procesoPrestacionNuevo)
        {
            using (var contexto = new BDContextoPrestacionesEconomicas(Motor))
            {
                using (var transaction = contexto.Database.BeginTransaction())
                {
                    // A null codEstadoPrestacion leaves the benefit state as it is. Only the step
                    // state is then changed.
                    if (codEstadoPrestacion != null) ActualizarEstadoPrestacion(codPrestacionEconomica, codEstadoPrestacion.Value, contexto);
                    ActualizarEstadoProcesoPrestacion(codProcesoPrestacion, codEstadoPaso, contexto);
                    // The follow-up step is added last, after the current step's state has been
                    // updated in the same transaction.
                    if (procesoPrestacionNuevo != null) InsertarProcesoPrestacion(procesoPrestacionNuevo, contexto);

                    transaction.Commit();
                }
            }

        }

        /// <summary>
        /// Same sequence as GuardarRespuestaHistoriaLaboral: optional benefit state, required step
        /// state, optional new step, all committed together.
        /// </summary>
        public void GuardarRespuestaSolicitudPrestacionDefinitiva(decimal codPrestacionEconomica, decimal? codEstadoPrestacion, decimal codProcesoPrestacion, decimal codEstadoPaso, ProcesoPrestacion_MPE procesoPrestacionNuevo)
        {
            using (var contexto = new BDContextoPrestacionesEconomicas(Motor))
            {
                using (var transaction = contexto.Database.BeginTransaction())
                {
                    if (codEstadoPrestacion != null) ActualizarEstadoPrestacion(codPrestacionEconomica, codEstadoPrestacion.Value, contexto);
                    ActualizarEstadoProcesoPrestacion(codProcesoPrestacion, codEstadoPaso, contexto);
                    if (procesoPrestacionNuevo != null) InsertarProcesoPrestacion(procesoPrestacionNuevo, contexto);

                    transaction.Commit();
                }
            }

        }

        // Actualizar registro en la tabla INCONSISTENCIA_TPE
        public void ActualizarInconsistenciaArchivo(decimal codInconsistencia, string ruta, string nombreActual, string nuevoNombre)
        {
            // Points the inconsistency at a stored file. nuevoNombre becomes the file name and
            // nombreActual is kept as the original name.
            var inconsistencia = SeleccionarInconsistencia(codInconsistencia);
            inconsistencia.NOMBREARCHIVO = nuevoNombre;
            inconsistencia.NOMBREARCHIVOORIGINAL = nombreActual;
            inconsistencia.RUTA = ruta;
            _contexto.SaveChanges();
        }

        // Util para insertar - Obtener el consecutivo de la tabla INCONSISTENCIA_TPE
        private decimal ObtenerConsecutivoInconsistencia()
        {
            // Unlike the observation numbering, this key is global across the whole table. An
            // empty table yields 1, and a highest existing key of 41 yields 42.
            decimal cod = default(decimal);
            if (_contexto.Inconsistencia_MPE.Any())
                cod = _contexto.Inconsistencia_MPE.Max(x => x.CODINCONSISTENCIA);
            return cod + 1;
        }

        // Insertar en la tabla INCONSISTENCIA_TPE
        public void InsertarInconsistencia(Inconsistencia_MPE inconsistencia)
        {
            // The key is assigned here, so any CODINCONSISTENCIA set by the caller is overwritten.
            inconsistencia.CODINCONSISTENCIA = ObtenerConsecutivoInconsistencia();
            _contexto.Inconsistencia_MPE.Add(inconsistencia);
            _contexto.SaveChanges();
        }


        public List<HistoriaLaboral_MPE> SeleccionarHistoriaLaboral(decimal codPrestacionEconomica)
        {
            // Returns every work-history row of the benefit. The list is empty when there are
            // none.
            return _contexto.HistoriaLaboral_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).ToList();
        }

        //Metodo privado
        private decimal ObtenerConsecutivoHistoriaLaboral()
        {
            // Global consecutive for work-history rows, following the same maximum-plus-one rule:
            // an empty table gives 1.
            decimal cod = default(decimal);
            if (_contexto.HistoriaLaboral_MPE.Any())
                cod = _contexto.HistoriaLaboral_MPE.Max(x => x.CODHISTORIALABORAL);
            return cod + 1;
        }

        /** Insertar en la tabla HISTORIALABORAL **/
        public void InsertarHistoriaLaboral(List<HistoriaLaboral_MPE> historiaLaboralLista)
        {
            // Keys are handed out in list order starting from the current maximum plus one. With a
            // maximum of 10 and three items, they get 11, 12 and 13. An empty list adds nothing,
            // though SaveChanges still runs.
            var cod = ObtenerConsecutivoHistoriaLaboral();
            //Icremento del valor
            foreach (var item in historiaLaboralLista)
            {
                item.CODHISTORIALABORAL = cod;
                cod++;
            }
            _contexto.HistoriaLaboral_MPE.AddRange(historiaLaboralLista);
            _contexto.SaveChanges();
        }

        /** Insertar en la tabla PRESTACIONANTICIPO **/
        public void InsertarPrestacionAnticipo(List<PrestacionAnticipo_MPE> prestacionAnticipoLista)
        {
            // Rows are added exactly as given. No keys are assigned here, unlike in
            // InsertarHistoriaLaboral.
            _contexto.PrestacionAnticipo_MPE.AddRange(prestacionAnticipoLista);
            _contexto.SaveChanges();
        }

        /** Insertar en la tabla PRESTACIONPAGOCESANTIA **/
        public void InsertarPrestacionPagoCesantia(List<PrestacionPagoCesantia_MPE> prestacionPagoCesantiaLista)
        {
            // Rows are added as given, and all of them are saved in one SaveChanges.
            _contexto.PrestacionPagoCesantia_MPE.AddRange(prestacionPagoCesantiaLista);
            _contexto.SaveChanges();
        }

        /** Eliminar en la tabla HISTORIALABORAL **/
        public void EliminarHistoriaLaboral(decimal codPrestacionEconomica)
        {
            // Deletes all work-history rows of the benefit in one statement. CrearParamEF's result
            // is appended to the SQL text while the list it fills is passed as the command
            // parameters, so the value is not inlined. The command runs immediately, without
            // SaveChanges. Entities already loaded in the context are not refreshed by it.
            var listaParametros = new List<object>();
            var sql = "DELETE FROM HISTORIALABORAL_TPE WHERE CODPRESTACIONECONOMICA = " + Motor.CrearParamEF(listaParametros, codPrestacionEconomica);
            _contexto.Database.ExecuteSqlCommand(sql, listaParametros.ToArray());
        }

        /** Eliminar un registro en la tabla HISTORIALABORAL **/
        public void EliminarHistoriaLaboralItem(decimal codHistoriaLaboral)
        {
            // Same raw-SQL delete as above, but it removes a single row by its own work-history
            // key.
            var listaParametros = new List<object>();
            var sql = "DELETE FROM HISTORIALABORAL_TPE WHERE CODHISTORIALABORAL = " + Motor.CrearParamEF(listaParametros, codHistoriaLaboral);
            _contexto.Database.ExecuteSqlCommand(sql, listaParametros.ToArray());
        }

        /** Eliminar en la tabla HISTORIALABORAL **/
        public void EliminarHistoriaLaboralLista(decimal codPrestacionEconomica, List<decimal> codHistoriaLabConsolidadaLista)
        {
            // Removes only the benefit's rows whose consolidated work-history key is in the given
            // list. Contains becomes an IN filter in the query. Rows with no consolidated key are
            // never matched. An empty list matches nothing, so no save happens.
            var hl = _contexto.HistoriaLaboral_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica && x.CODHISTORIALABCONSOLIDADA.HasValue && codHistoriaLabConsolidadaLista.Contains(x.CODHISTORIALABCONSOLIDADA.Value)).ToList();
            if (hl != null && hl.Any())
            {
                _contexto.HistoriaLaboral_MPE.RemoveRange(hl);
                _contexto.SaveChanges();
            }
        }

        /** Eliminar en la tabla PRESTACIONANTICIPO **/
        public void EliminarPrestacionAnticipo(decimal codPrestacionEconomica)
        {
            // Deletes all advance rows of the benefit through parameterized raw SQL, immediately
            // and outside change tracking.
            var listaParametros = new List<object>();
            var sql = "DELETE FROM PRESTACIONANTICIPO_TPE WHERE CODPRESTACIONECONOMICA = " + Motor.CrearParamEF(listaParametros, codPrestacionEconomica);
            _contexto.Database.ExecuteSqlCommand(sql, listaParametros.ToArray());
        }

        /** Eliminar en la tabla PRESTACIONPAGOCESANTIA **/
        public void EliminarPrestacionPagoCesantia(decimal codPrestacionEconomica)
        {
            // Deletes all severance-payment rows of the benefit in the same way as the advance
            // delete.
            var listaParametros = new List<object>();
            var sql = "DELETE FROM PRESTACIONPAGOCESANTIA_TPE WHERE CODPRESTACIONECONOMICA = " + Motor.CrearParamEF(listaParametros, codPrestacionEconomica);
            _contexto.Database.ExecuteSqlCommand(sql, listaParametros.ToArray());
        }
    }
}
