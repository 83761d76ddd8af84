/*
 * Removes payment-schedule assignments for OT benefits, handled per benefit and OT beneficiary,
 * and tracks progress and outcome through the process status service. Items are read from the
 * central schedule and grouped by owning entity. Entities flagged for API use get HTTP calls over
 * their configured connection, while the rest are handled through a PrestacionOTPrc bound to that
 * entity's database. After each successful removal the central assignment row is deleted, and
 * failures are reported back with the exception text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PE.Modelo;
using PagoPresOT_MFM = FendaNo.Modelo.FM.PagoPresOT_MFM;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Ejecutar depends on Inicializar having set the process code used for every status update.
    /// </summary>
    public class RemoverPagoOTPrc : BasePrc, IProcesoFM
    {
        private readonly ProcesoEstadoPrc _procesoEstadoPrc;
        private readonly PrestacionEconomicaPrc _prestacionEconomicaPrc;
        private readonly CronogramaBD _cronogramaBD;
        private long _codProceso;
        private string _codCronogramaTexto;
        private string _usuarioGalbedex;

        public RemoverPagoOTPrc(Motor MotorBD)
            : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            _cronogramaBD = new CronogramaBD(Motor);
        }

        /// <summary>
        /// Parameters are read by position and cast to string, so a non-string value at position 0
        /// or 1 throws here, outside Ejecutar's error handling.
        /// </summary>
        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            _codCronogramaTexto = (string) parametros.ValorParametro(0);
            _usuarioGalbedex = (string)parametros.ValorParametro(1);
        }

        public void Ejecutar(object obj)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            try
            {
                // The counters cover the whole run: q is the item total, and qok and qko split it
                // into successes and failures.
                int q = 0;
                int qok = 0;
                int qko = 0;
                int porc = 0;
                const string t = "Remover Pago Prestaciones";

                _procesoEstadoPrc.EstadoSet(_codProceso, "P", t + ".", 0);

                //Leer Cronograma.
                List<PagoPresOT_MFM> lista = _cronogramaBD.CargarRemoverPagoOTLista();
                // An empty or null list ends the job as terminated, without error.
                if (lista == null || !lista.Any())
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hay prestaciones seleccionadas para remover de un cronograma. Proceso Terminado.", 100);
                    return;
                }

                List<decimal> codEntidadLista = lista.Select(x => x.CODENTIDAD).Distinct().ToList();

                //Total de Prestaciones.
                q = lista.Count;
                int i = 1;
                Motor bdPrestacion;

                // Both settings are read with an empty default and passed on exactly as read, with
                // no blank check at this point.
                string apiUrlAsignarPago = Motor.LeerConfiguracion2EF("APICRO_REMPAGOT", "");
                string apiUrlMensajePago = Motor.LeerConfiguracion2EF("APICRO_ACTRESPAGOT", "");
                Entidad_MH entidad;

                #region PROCESAR BASADO EN EL ORIGEN DE DATOS

                foreach (decimal codEntidad in codEntidadLista)
                {
                    // The entity list is reloaded for each entity code. An entity that is not
                    // found, or whose USARAPI is not "S", is handled through its own database.
                    entidad = _prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.CODENTIDAD == codEntidad);

                    if (entidad != null && entidad.USARAPI == "S")
                    {
                        Conexion_MH conexion = _prestacionEconomicaPrc.SeleccionarConexion(entidad.CODCONEXION);
                        // With no connection, this entity's items are skipped and counted in qko.
                        if (conexion != null)
                        {
                            foreach (PagoPresOT_MFM c in lista.Where(x => x.CODENTIDAD == codEntidad))
                            {
                                // This is the same integer progress formula used for every item.
                                // For example, with q = 150, updates go out at i = 1 (0%), 100
                                // (66%) and 150 (100%).
                                porc = (i * 100) / q;
                                if (i == 1 || i % 100 == 0 || i == q) _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Removiendo prestación {1}.", t, c.CODPRESTACION), porc);
                                i++;
                                try
                                {
                                    RemoverPagoPrestacionOTRequest auxJSON = new RemoverPagoPrestacionOTRequest() { CodPrestacion = c.CODPRESTACION, CodBeneficiario = c.CODBENEFICIARIOOT };
                                    var resultado = _prestacionEconomicaPrc.ClienteHttpPrestaciones<RemoverPagoPrestacionOTResponse, RemoverPagoPrestacionOTRequest>(apiUrlAsignarPago, auxJSON, conexion);

                                    // This runs only when the HTTP removal did not throw. A
                                    // failure here still lands in the catch and counts as failed.
                                    _cronogramaBD.EliminarAsignarPagoOT(c.CODPRESTACION, c.CODBENEFICIARIOOT);
                                    qok = qok + 1;
                                }
                                catch (Exception ex)
                                {
                                    string csMensajeErr = UtilHGPrc.ObtenerCadenaMensajeException(ex);

                                    // The failure report identifies the item by benefit code only,
                                    // with Tipo fixed to "P". The beneficiary code is not sent.
                                    ActualizarRespuestaPagoOTRequest auxJSON = new ActualizarRespuestaPagoOTRequest() { CodPrestacion = c.CODPRESTACION, Mensaje = csMensajeErr, Tipo = "P" };
                                    // If this report call throws, the error is logged and the
                                    // job goes on with the next item.
                                    try
                                    {
                                        var resultado = _prestacionEconomicaPrc.ClienteHttpPrestaciones<ActualizarRespuestaPagoOTResponse, ActualizarRespuestaPagoOTRequest>(apiUrlMensajePago, auxJSON, conexion);
                                    }
                                    catch (Exception excMensaje)
                                    {
                                        EVROLIN.HG.Comun.UtilHG.EventoCatch(excMensaje);
                                    }

                                    qko = qko + 1;
                                }
                            }
                        }
                        else
                        {
                            int sinConexion = lista.Count(x => x.CODENTIDAD == codEntidad);
                            // The skipped items still advance i, so the progress of later entities
                            // keeps its place in the overall count.
                            i += sinConexion;
                            qko += sinConexion;
                        }
                    }
                    else
                    {
                        // PROCESO NORMAL.
                        bdPrestacion = UtilHGPrc.ObtenerMotor(Motor, codEntidad);
                        using (PrestacionOTPrc bd = new PrestacionOTPrc(bdPrestacion))
                        {
                            #region PAGO OT

                            foreach (PagoPresOT_MFM c in lista.Where(x => x.CODENTIDAD == codEntidad))
                            {
                                porc = (i * 100) / q;
                                if (i == 1 || i % 100 == 0 || i == q) _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Removiendo prestación {1}.", t, c.CODPRESTACION), porc);
                                i++;
                                try
                                {
                                    // The removal in the entity database comes before the central
                                    // delete; if it throws, the central row stays.
                                    bd.RemoverPagoOT(c.CODPRESTACION, c.CODBENEFICIARIOOT);

                                    _cronogramaBD.EliminarAsignarPagoOT(c.CODPRESTACION, c.CODBENEFICIARIOOT);
                                    qok = qok + 1;
                                }
                                catch (Exception ex)
                                {
                                    string csMensajeErr = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                                    
                                    // Unlike the API route, this failure report has no guard of
                                    // its own. If it throws, the outer catch stops the job with
                                    // "E".
                                    bd.ActualizarMensajePago(c.CODPRESTACION, csMensajeErr);
                                    qko = qko + 1;
                                }
                            }

                            #endregion PAGO OT
                        }
                    }
                }

                #endregion PROCESAR BASADO EN EL ORIGEN DE DATOS

                // Success and failure counts are reported alongside the total.
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", string.Format(" Proceso Terminado. Se procesaron {0} prestaciones ({1} existosa(s) y {2} fallida(s)).", q, qok, qko), 100);
            }
            catch (Exception ex)
            {
                // Any unhandled exception marks the job as "E" at 100%.
                string cod = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + cod + ".", 100);
            }
        }
    }
}
