/*
 * Runs a batch job that turns the conciliation and fallo records linked to one Legis file into
 * workflow processes. Inicializar must run first, because Ejecutar reads the Legis code, process
 * code and user that it stores. Ejecutar gets both record lists from SancionMoraPrc and loads
 * reviewer users from the GALBEDEX engine for each non-empty list. It then creates one
 * conciliation or fallo process per record through ConciliacionBD and FalloBD, and finally updates
 * matching fallo OT rows with VA values. Progress, final counts and any aborting error go through
 * ProcesoEstadoPrc under one process code, with states "P", "T" and "E".
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using UsuarioAsignar_M = FendaNo.Modelo.PE.UsuarioAsignar_M;
using Conciliacion_MPE = FendaNo.Modelo.PE.Conciliacion_MPE;
using Prestacion_MPE = FendaNo.Modelo.PE.Prestacion_MPE;
using PrestacionOTCes_MPE = FendaNo.Modelo.PE.PrestacionOTCes_MPE;
using ProcesoConciliacion_MPE = FendaNo.Modelo.PE.ProcesoConciliacion_MPE;
using ProcesoFallo_MPE = FendaNo.Modelo.PE.ProcesoFallo_MPE;
using ProcesoPasoConciliacion_MPE = FendaNo.Modelo.PE.ProcesoPasoConciliacion_MPE;
using ProcesoPasoFallo_MPE = FendaNo.Modelo.PE.ProcesoPasoFallo_MPE;

namespace EvbeLio.FM.Proceso
{
    public class ProcesoSancionMoraArchivoLegisPrc : BasePrc, IProcesoFM
    {
        /// <summary>
        /// Engine derived from the base Motor. SancionMoraPrc, FalloBD and ConciliacionBD run on
        /// it, while ProcesoEstadoPrc and SancionMoraBD use Motor itself.
        /// </summary>
        private Motor _motoGeneral;
        #region Atributos
        public SancionMoraPrc _sancionMoraPrc { get; set; }
        public ConciliacionBD _conciliacionBD { get; set; }
        public FalloBD _falloBD { get; set; }
        public ProcesoEstadoPrc _procesoEstadoPrc { get; set; }
        /// <summary>
        /// Filled by ObtenerUsuariosValidacionDocumentosConciliacion only when there are
        /// conciliations; _usuariosFallos is filled the same way for fallos.
        /// </summary>
        public List<UsuarioAsignar_M> _usuariosConciliacion { get; set; }
        public List<UsuarioAsignar_M> _usuariosFallos { get; set; }
        public SancionMoraBD _sancionMoraBD { get; set; }
        /// <summary>
        /// Set by Inicializar from parameter 0 and passed to EnlazarModelosConArchivoLegis to
        /// select the records; it is also part of every status message.
        /// </summary>
        public string _codLegis { get; set; }
        public long _codProceso { get; set; }
        public string _usuario { get; set; }

        #endregion Atributos
        public ProcesoSancionMoraArchivoLegisPrc(Motor MotorBD) : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _motoGeneral = PensionadoPrc.ObtenerMotorGeneral(Motor);
            _sancionMoraPrc = new SancionMoraPrc(_motoGeneral);
            _falloBD = new FalloBD(_motoGeneral);
            _conciliacionBD = new ConciliacionBD(_motoGeneral);
            _sancionMoraBD = new SancionMoraBD(Motor);
        }

        /// <summary>
        /// Disposes the two Prc objects it created only when disposing is true, but clears both
        /// references in either case before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoEstadoPrc.Dispose();
                _sancionMoraPrc.Dispose();
            }
            _procesoEstadoPrc = null;
            _sancionMoraPrc = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The argument is ignored; this overload only forwards to the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Proceso para generar conciliaciones y fallos desde el boton de terminar de SANMORA de legis
        /// </summary>
        public void Ejecutar()
        {
            try
            {
                // Counters for the final "T" message. Each attempted fallo adds to one of
                // totalFallosExito, totalFallosExistentes or totalFallosFracaso.
                int totalConciliacion = 0;
                int totalConciliacionExito = 0;
                int totalConciliacionFracaso = 0;
                int totalFallos = 0;
                int totalFallosExito = 0;
                int totalFallosFracaso = 0;
                int totalFallosExistentes = 0;

                string nombreProceso = "Procesos Sancion Mora Archivo Legis = " + _codLegis;                
                int porcentaje = 0;
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", nombreProceso + ". Identificación procesos", 0);
                // Index 0 is read as the conciliation list and index 1 as the fallo list. If
                // either element has another type, the as-cast yields null and the following Any
                // call throws, which the general catch reports as state "E".
                List<dynamic> listaProcesos = _sancionMoraPrc.EnlazarModelosConArchivoLegis(_codLegis);
                List<Conciliacion_MPE> listaConciliacion = listaProcesos[0] as List<Conciliacion_MPE>;
                List<Fallo_MPE> listaFallos = listaProcesos[1] as List<Fallo_MPE>;

                // Reviewers are looked up only for a non-empty list. An empty user list throws
                // ApplicationException, which ends the run with that message before any
                // conciliation or fallo is created.
                if (listaConciliacion.Any())
                {
                    ObtenerUsuariosValidacionDocumentosConciliacion("GestionarConciliacionDocumentos");
                    _sancionMoraPrc.AsignarUsuariosValidacionDocumentos(listaConciliacion, _usuariosConciliacion);
                }

                if (listaFallos.Any())
                {
                    ObtenerUsuariosValidacionDocumentosFallo("GestionarFalloDocumentos");
                    _sancionMoraPrc.AsignarUsuariosValidacionDocumentos(listaFallos, _usuariosFallos);                    
                }
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", nombreProceso + ". Identificación procesos", 100);

                _procesoEstadoPrc.EstadoSet(_codProceso, "P", nombreProceso + ". Creando procesos de conciliación", 0);
                totalConciliacion = listaConciliacion.Count();
                if (listaConciliacion.Any())
                {
                    List<ProcesoPasoConciliacion_MPE> listaProcesoPaso = _conciliacionBD.SeleccionarProcesoPasos();
                    // New processes start at the step with the lowest ORDEN. An empty step list
                    // makes FirstOrDefault return null, and the property access then throws into
                    // the general catch.
                    decimal codProcesoPaso = listaProcesoPaso.OrderBy(x => x.ORDEN).FirstOrDefault().CODPROCEOPASO;
                    int k = 0;
                    foreach (Conciliacion_MPE conciliacionMPE in listaConciliacion)
                    {
                        // The integer percentage is taken before k is incremented. With 250
                        // records, the record at k = 125 gives 125 * 100 / 250 = 50. Status is
                        // written for k = 0, 1 and every multiple of 100, so large files produce
                        // few writes. The enclosing Any check keeps the divisor above zero.
                        porcentaje = k * 100 / totalConciliacion;
                        if (k == 1 || k % 100 == 0 || k == totalConciliacion) _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Asignando prestación {1}.", nombreProceso, conciliacionMPE.CODPRESTACION), porcentaje);
                        k++;
                        // A failure on one record is only counted. The exception itself is
                        // discarded and the loop moves on to the next record.
                        try
                        {
                            // Every created conciliation gets the first step with CODESTADOPASO 1
                            // and CODESTADOPASOCONCILIACION 2.
                            ProcesoConciliacion_MPE proceso = new ProcesoConciliacion_MPE
                            {
                                CODPROCESOPASO = codProcesoPaso,
                                CODESTADOPASO = 1,
                                CODESTADOPASOCONCILIACION = 2
                            };
                            _conciliacionBD.CrearConciliacion(conciliacionMPE, proceso, _usuario);
                            totalConciliacionExito++;
                        }
                        catch (Exception)
                        {
                            totalConciliacionFracaso++;
                        }
                    }
                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", nombreProceso + ". Finaliza Creación procesos de conciliación", 100);
                }

                if (listaFallos.Any())
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", nombreProceso + ". Creando procesos de fallos", 0);
                    
                    List<ProcesoPasoFallo_MPE> listaProcesoPaso = _falloBD.SeleccionarProcesoPasos();
                    decimal codProcesoPaso = listaProcesoPaso.OrderBy(x => x.ORDEN).FirstOrDefault().CODPROCEOPASO;
                    // Set only inside this block, so it stays 0 in the summary when there are no
                    // fallos.
                    totalFallos = listaFallos.Count();
                    int k = 0;
                    foreach (Fallo_MPE falloMPE in listaFallos)
                    {
                        // Uses the same integer percentage and throttled message as for
                        // conciliations, with totalFallos as the divisor.
                        porcentaje = k * 100 / totalFallos;
                        if (k == 1 || k % 100 == 0 || k == totalFallos) _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Asignando prestación {1}.", nombreProceso, falloMPE.CODPRESTACION), porcentaje);
                        k++;
                        // Unlike the throttled message above, this status write happens for every
                        // fallo and sits outside the inner try. A failure here ends the whole run
                        // instead of counting as a failed fallo.
                        _procesoEstadoPrc.EstadoSet(_codProceso, "P", nombreProceso + ". Creando procesos de fallos.", porcentaje);
                        try
                        {
                            ProcesoFallo_MPE proceso = new ProcesoFallo_MPE
                            {
                                CODPROCESOPASO = codProcesoPaso,
                                CODESTADOPASO = 1,
                                CODESTADOPASOFALLO = 2
                            };

                            // Passed with every fallo, with CODEMPLEADO and CODENTIDAD set to zero
                            // and FECHACREACION set to the local time at which that record is
                            // processed.
                            Prestacion_MPE prestacion = new Prestacion_MPE()
                            {
                                CODEMPLEADO = 0,
                                CODENTIDAD = 0,
                                FECHACREACION = DateTime.Now
                            };

                            // A true result counts toward totalFallosExito and false toward
                            // totalFallosExistentes. Exceptions are counted as failures below.
                            bool existeFallo = _falloBD.CrearFallo(falloMPE, proceso, _usuario, prestacion);

                            if (existeFallo)
                            {
                                totalFallosExito++;
                            }
                            else
                            {
                                totalFallosExistentes++;
                            }
                        }
                        catch (Exception)
                        {
                            totalFallosFracaso++;
                        }
                    }

                    // Runs once over the whole list, including records whose creation failed or
                    // already existed.
                    ValidarFallosVA(listaFallos); // Se actualiza con valores VA los fallos.

                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", nombreProceso + ". Finaliza creación procesos de fallos", 100);
                }

                // Final state "T" with all seven counters. The conciliation and fallo totals are 0
                // when the matching list was empty.
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", string.Format(" Proceso Terminado. Se procesaron {0} conciliaciones ({1} existosa(s) y {2} fallida(s)). Se procesaron {3} fallos ({4} existosa(s), {5} fallida(s) y {6} existentes)",
                   totalConciliacion, totalConciliacionExito, totalConciliacionFracaso, totalFallos, totalFallosExito, totalFallosFracaso, totalFallosExistentes), 100);
            }
            catch (ApplicationException ex)
            {
                // ApplicationException messages, such as the one for an empty reviewer list, are
                // shown unchanged with state "E".
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + ex.Message + ".", 100);
            }
            catch (Exception ex)
            {
                // Other exceptions are logged through EventoCatch and reported with a message
                // built by UtilHGPrc. Either way the status is closed at 100.
                string mensaje = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + mensaje + ".", 100);
            }
        }

        /// <summary>
        /// Stores the process code, then reads parameter 0 as the Legis code and parameter 1 as the
        /// user name. A non-string value makes the cast throw.
        /// </summary>
        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            _codLegis = (string)parametros.ValorParametro(0);
            _usuario = (string)parametros.ValorParametro(1);
        }

        /// <summary>
        /// Queries users for the given role object with tipoPago "U", the single value 2 in
        /// listaFuncionarios and the argument 1. The result is kept for
        /// AsignarUsuariosValidacionDocumentos.
        /// </summary>
        public void ObtenerUsuariosValidacionDocumentosConciliacion(string objeto)
        {
            string tipoPago = "U";
            List<decimal> listaFuncionarios = new List<decimal>() { 2 };//Funcionario
            Motor MotorGALBEDEX = PensionadoPrc.ObtenerMotorGALBEDEX(Motor);
            // Reviewers come from the GALBEDEX engine. Ejecutar relies on the throw below to stop
            // before any process is created.
            var usuarioAsignarUltimo = _sancionMoraBD.ObtenerUsuarioAsignarMasivoConciliacion(objeto, tipoPago, listaFuncionarios, 1, MotorGALBEDEX);
            if (!usuarioAsignarUltimo.Any()) throw new ApplicationException("Error asignando usuario a la conciliacion. No existen usuarios asignados al rol objeto " + objeto + ".");
            _usuariosConciliacion = usuarioAsignarUltimo;
        }

        /// <summary>
        /// Same lookup as for conciliations, but it goes through ObtenerUsuarioAsignarMasivoFallo
        /// and stores the users in _usuariosFallos. An empty result throws ApplicationException
        /// naming the role object.
        /// </summary>
        public void ObtenerUsuariosValidacionDocumentosFallo(string objeto)
        {
            string tipoPago = "U";
            List<decimal> listaFuncionarios = new List<decimal>() { 2 };//Funcionario
            Motor MotorGALBEDEX = PensionadoPrc.ObtenerMotorGALBEDEX(Motor);
            var usuarioAsignarUltimo = _sancionMoraBD.ObtenerUsuarioAsignarMasivoFallo(objeto, tipoPago, listaFuncionarios, 1, MotorGALBEDEX);
            if (!usuarioAsignarUltimo.Any()) throw new ApplicationException("Error asignando usuario al fallo. No existen usuarios asignados al rol objeto " + objeto + ".");
            _usuariosFallos = usuarioAsignarUltimo;
        }

        /// <summary>
        /// Inner-joins all OT rows from ObtenerListaOtFallos with the fallos, matching
        /// CODSOLICITANTE to CODEMPLEADO. Only the matched OT rows are passed to
        /// ActualizarFallosVA.
        /// </summary>
        public void ValidarFallosVA(List<Fallo_MPE> listaFallos)
        {
            List<PrestacionOTCes_MPE> listaFallosVA = _falloBD.ObtenerListaOtFallos();
            // Each OT row appears once per fallo with the same employee. A row with CODSOLICITANTE
            // 10 and two fallos for employee 10 is sent twice, while a fallo whose CODEMPLEADO is
            // null matches nothing, because Join never pairs null keys.
            List<PrestacionOTCes_MPE> listaActualizarPrestacionOTCes = listaFallosVA.Join(listaFallos, fva => (decimal?)fva.CODSOLICITANTE, f => f.CODEMPLEADO, ((fva, f) => fva)).ToList();
            _falloBD.ActualizarFallosVA(listaActualizarPrestacionOTCes);
        }
    }
}
