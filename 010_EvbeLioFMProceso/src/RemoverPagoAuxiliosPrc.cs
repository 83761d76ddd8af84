/*
 * Removes payment-schedule assignments for aid (auxilio) benefits, one benefit and beneficiary
 * pair at a time, and reports progress and a final tally through the process status service. The
 * pending items are loaded from the central schedule store and grouped by the entity that owns
 * them. For entities flagged to use an API, each removal and each failure message is sent over
 * HTTP through a connection looked up for that entity. For the others, the removal runs against
 * that entity's own database. In both routes, a successful removal is followed by deleting the
 * assignment row from the central schedule.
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
using PagoAuxilios_MFM = FendaNo.Modelo.FM.PagoAuxilios_MFM;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Inicializar must run before Ejecutar, because every status update in Ejecutar is filed under
    /// the process code it stores.
    /// </summary>
    public class RemoverPagoAuxiliosPrc : BasePrc, IProcesoFM
    {
        private readonly ProcesoEstadoPrc _procesoEstadoPrc;
        private readonly AuxiliosPrc _auxiliosPrc;
        private readonly CronogramaBD _cronogramaBD;
        private long _codProceso;
        private PrestacionEconomicaPrc _prestacionEconomicaPrc;

        public RemoverPagoAuxiliosPrc(Motor MotorBD)
            : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _auxiliosPrc = new AuxiliosPrc(Motor);
            _cronogramaBD = new CronogramaBD(Motor);
            _prestacionEconomicaPrc= new PrestacionEconomicaPrc(Motor);
        }

        /// <summary>
        /// Only the process code is kept; the parameter list is not read.
        /// </summary>
        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
        }

        public void Ejecutar(object obj)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            try
            {
                // Every item ends up in exactly one of qok or qko, so the final report normally
                // shows q = qok + qko.
                int q = 0;
                int qok = 0;
                int qko = 0;
                int porc = 0;
                const string t = "Remover Pago Prestaciones";

                _procesoEstadoPrc.EstadoSet(_codProceso, "P", t + ".", 0);

                //Leer Cronograma.
                List<PagoAuxilios_MFM> lista = _cronogramaBD.CargarParaRemoverPagoAuxiliosLista();
                // With nothing to remove, the job is closed as terminated ("T") at 100%, not as an
                // error.
                if (lista == null || !lista.Any())
                {
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hay prestaciones seleccionadas para remover de un cronograma. Proceso Terminado.", 100);
                    return;
                }

                // Items are handled entity by entity in first-seen order of their entity code, not
                // strictly in list order.
                List<decimal> codEntidadLista = lista.Select(x => x.CODENTIDAD).Distinct().ToList();

                //Total de Prestaciones.
                q = lista.Count;
                int i = 1;
                Motor bdPrestacion;
                Entidad_MH entidad;

                string csApiUri1 = "REM_PAGOAUX_APIURI";
                var apiUrlAsignarPago = Motor.LeerConfiguracion2EF(csApiUri1, "");
                // A blank setting throws here, before any item is touched, and the outer catch
                // turns it into an "E" status.
                if (string.IsNullOrWhiteSpace(apiUrlAsignarPago)) throw new ApplicationException("No se ha configurado la URL para Asignar Pago: " + csApiUri1);

                string csApiUri2 = "MSG_PAGOAUX_APIURI";
                var apiUrlMensajePago = Motor.LeerConfiguracion2EF(csApiUri2, "");
                if (string.IsNullOrWhiteSpace(apiUrlMensajePago)) throw new ApplicationException("No se ha configurado la URL para actualizar el mensaje de pago: " + csApiUri2);

                #region PROCESAR BASADO EN EL ORIGEN DE DATOS

                foreach (decimal codEntidad in codEntidadLista)
                {
                    // The entity list is fetched again for each entity code. An unknown code, or a
                    // USARAPI value other than "S", sends that entity's items down the
                    // local-database route.
                    entidad = _prestacionEconomicaPrc.SeleccionarEntidadLista().FirstOrDefault(x => x.CODENTIDAD == codEntidad);
                    if (entidad != null && entidad.USARAPI == "S")
                    {
                        Conexion_MH conexion = _prestacionEconomicaPrc.SeleccionarConexion(entidad.CODCONEXION);
                        // With no connection, this entity's items are skipped and counted in qko.
                        if (conexion != null)
                        {
                            foreach (PagoAuxilios_MFM c in lista.Where(x => x.CODENTIDAD == codEntidad))
                            {
                                // Percentage is integer math on the running position i. For
                                // example, with q = 250, status is written at i = 1 (0%), 100
                                // (40%), 200 (80%) and 250 (100%).
                                porc = (i * 100) / q;
                                if (i == 1 || i % 100 == 0 || i == q) _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Removiendo prestación {1}.", t, c.CODPRESTACION), porc);
                                i++;
                                try
                                {
                                    RemoverPagoAuxilioRequest auxJSON = new RemoverPagoAuxilioRequest() { CodPrestacion = c.CODPRESTACION, CodAuxilioBeneficiario = c.CODAUXILIOBENEFICIARIO };
                                    var resultado = _prestacionEconomicaPrc.ClienteHttpPrestaciones<RemoverPagoAuxilioResponse, RemoverPagoAuxilioRequest>(apiUrlAsignarPago, auxJSON, conexion);

                                    // The central assignment is deleted only after the remote call
                                    // returns without throwing. If this delete throws, the item is
                                    // still counted as failed and its message is reported.
                                    _cronogramaBD.EliminarAsignacionPagoAuxilios(c.CODPRESTACION, c.CODAUXILIOBENEFICIARIO);
                                    qok = qok + 1;
                                }
                                catch (Exception ex)
                                {
                                    // If reporting the message through the second service also
                                    // throws, the error is logged and the job goes on with the
                                    // next item.
                                    string csMensajeErr = UtilHGPrc.ObtenerCadenaMensajeException(ex);

                                    EvbeLio.PE.Modelo.ActualizarMensajePagoAuxilioRequest auxJSON = new ActualizarMensajePagoAuxilioRequest() { CodPrestacion = c.CODPRESTACION, CodAuxilioBeneficiario = c.CODAUXILIOBENEFICIARIO, Mensaje = csMensajeErr };
                                    try
                                    {
                                        var resultado = _prestacionEconomicaPrc.ClienteHttpPrestaciones<EvbeLio.PE.Modelo.ActualizarMensajePagoAuxilioResponse, EvbeLio.PE.Modelo.ActualizarMensajePagoAuxilioRequest>(apiUrlMensajePago, auxJSON, conexion);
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
                            // i is moved past the skipped items so later percentages still reflect
                            // each item's position in the whole list.
                            i += sinConexion;
                            qko += sinConexion;
                        }
                    }
                    else
                    {
                        // Any exception from obtaining the entity's database or opening
                        // AuxiliosPrc is not caught per item, so it ends the whole job through the
                        // outer catch.
                        bdPrestacion = UtilHGPrc.ObtenerMotor(Motor, codEntidad);
                        using (AuxiliosPrc bd = new AuxiliosPrc(bdPrestacion))
                        {
                            #region PAGOS AUXILIOS

                            foreach (PagoAuxilios_MFM c in lista.Where(x => x.CODENTIDAD == codEntidad))
                            {
                                porc = (i * 100) / q;
                                if (i == 1 || i % 100 == 0 || i == q) _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Removiendo prestación {1}.", t, c.CODPRESTACION), porc);
                                i++;
                                try
                                {
                                    // The entity-side removal comes first; if it throws, the
                                    // central assignment row is left in place.
                                    bd.RemoverPagoAuxilios(c.CODPRESTACION, c.CODAUXILIOBENEFICIARIO);

                                    _cronogramaBD.EliminarAsignacionPagoAuxilios(c.CODPRESTACION, c.CODAUXILIOBENEFICIARIO);
                                    qok = qok + 1;
                                }
                                catch (Exception ex)
                                {
                                    string csMensajeErr = UtilHGPrc.ObtenerCadenaMensajeException(ex);

                                    // This call sits outside any inner try. If it throws, the
                                    // outer catch ends the job with "E" and the remaining items
                                    // are not processed.
                                    bd.ActualizarMensajePago(c.CODPRESTACION, c.CODAUXILIOBENEFICIARIO, csMensajeErr);
                                    qko = qko + 1;
                                }
                            }

                            #endregion PAGOS AUXILIOS
                        }
                    }
                }

                #endregion PROCESAR BASADO EN EL ORIGEN DE DATOS

                // The final message carries the total, the success count and the failure count.
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", string.Format(" Proceso Terminado. Se procesaron {0} prestaciones ({1} existosa(s) y {2} fallida(s)).", q, qok, qko), 100);
            }
            catch (Exception ex)
            {
                // Any exception reaching here leaves the job in state "E" at 100%, with the counts
                // gathered so far not reported.
                string cod = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + cod + ".", 100);
            }
        }
    }
}
