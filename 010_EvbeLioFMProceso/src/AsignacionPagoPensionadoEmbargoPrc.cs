/*
 * Assigns or reverses the garnishment payments of one pensioner schedule as a single
 * status-tracked job. Inicializar stores the process code, the schedule text, the payroll code and
 * the action. Ejecutar accepts only "A" or "R" and requires a type 4 schedule with a dispersion
 * bank, a payment type, the Embargos category and a state other than Bloqueado; it then blocks the
 * schedule and calls Asignar or Reversar. Asignar builds the candidate list in two reads through
 * CronogramaPensionadoBD and writes each record through CronogramaBD. Reversar validates, then
 * undoes the assignment. The finally block reopens the schedule only if this run blocked it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using PagoPensionadoEmbargo_MFM = FendaNo.Modelo.FM.PagoPensionadoEmbargo_MFM;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Asigna el pago de  pensionados embargos a los cronogramas
    /// </summary>
    public class AsignacionPagoPensionadoEmbargoPrc : BasePrc, IProcesoFM
    {
        private ProcesoEstadoPrc _procesoEstadoPrc;

        private CronogramaBD _cronogramaBD;
        private CronogramaPensionadoPrc _cronogramaPensionadoPrc;
        /// <summary>
        /// Built on the Motor from ObtenerMotorPensionados, not on this class's Motor, so both
        /// candidate reads go through that connection.
        /// </summary>
        private CronogramaPensionadoBD _cronogramaPensionadoBD;

        private long _codProceso;
        private string _codCronogramaTexto;
        private string _codNomina;
        private string _accion;
        /// <summary>
        /// Set by Ejecutar from the schedule after all checks pass; Asignar filters with it, so
        /// calling Asignar directly uses the default 0.
        /// </summary>
        private decimal _codTipoPago;

        public AsignacionPagoPensionadoEmbargoPrc(Motor MotorBD) : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);

            _cronogramaPensionadoPrc = new CronogramaPensionadoPrc(Motor);

            _cronogramaBD = new CronogramaBD(Motor);

            Motor motorPensionados = PE.Proceso.PrestacionPrc.ObtenerMotorPensionados(Motor);
            _cronogramaPensionadoBD = new CronogramaPensionadoBD(motorPensionados);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoEstadoPrc.Dispose();
                _cronogramaBD.Dispose();
                _cronogramaPensionadoPrc.Dispose();
                _cronogramaPensionadoBD.Dispose();
            }

            _procesoEstadoPrc = null;
            _cronogramaBD = null;
            _cronogramaPensionadoPrc = null;
            _cronogramaPensionadoBD = null;

            base.Dispose(disposing);
        }

        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            _codCronogramaTexto = (string)parametros.ValorParametro(0);
            _codNomina = (string)parametros.ValorParametro(1);
            // Parameter 2 is the action: "A" leads to Asignar and "R" to Reversar, and any other
            // value fails in Ejecutar.
            _accion = (string)parametros.ValorParametro(2);
        }

        public void Ejecutar(object obj)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            // Set only after this run blocks the schedule, so a schedule blocked by another
            // process is never reopened here.
            bool bloqueoCrono = false;

            try
            {
                // Checked before the schedule is read, so an unknown action writes state "E"
                // without changing the schedule.
                if (_accion != "A" && _accion != "R")
                    throw new ApplicationException("Acción desconocida. Valor: " + _accion);

                string mensajeGeneral = "";
                if (_accion == "A")
                    mensajeGeneral = "Asignar Pago Pensionados Embargos: CodCronograma = " + _codCronogramaTexto;
                else
                    mensajeGeneral = "Reversar Pago Pensionados Embargos: CodCronograma = " + _codCronogramaTexto;

                //Inicia proceso
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensajeGeneral + ".", 0);

                //Seleccionar cronograma
                Cronograma_MFM requestCrono = _cronogramaBD.Seleccionar(_codCronogramaTexto);

                if (requestCrono == null)
                    throw new ApplicationException("No se encontro el cronograma " + _codCronogramaTexto);

                if (requestCrono.CODTIPOCRONOGRAMA != 4)
                    throw new ApplicationException("Solo es válido para cronogramas de pensionados");

                // The null checks precede the .Value reads of CODCATEGORIAPAGO and CODTIPOPAGO
                // below, so those reads cannot throw.
                if (requestCrono.CODBANCODISPERSION == null)
                    throw new ApplicationException("El cronograma no tiene asociado un banco de dispersión");

                if (requestCrono.CODTIPOPAGO == null)
                    throw new ApplicationException("El cronograma no tiene asociado un tipo de pago");

                if (requestCrono.CODCATEGORIAPAGO == null)
                    throw new ApplicationException("El cronograma no tiene asociada una categoria de pago");

                if (requestCrono.CODCATEGORIAPAGO.Value != (int)EnumCategoriaPago.Embargos)
                    throw new ApplicationException("Solo aplica para cronogramas de pensionados embargos");

                if (requestCrono.CODESTADOCRONOGRAMA == (int)EnumEstadoCronogramaFM.Bloqueado)
                    throw new ApplicationException("El cronograma esta bloqueado por otro proceso");

                //Bloqueo
                _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Bloqueado);
                // Every later exit, including an empty candidate list or a refused reversal,
                // reaches the finally block that reopens the schedule.
                bloqueoCrono = true;

                _codTipoPago = requestCrono.CODTIPOPAGO.Value;

                if (_accion == "A")
                    Asignar(requestCrono, mensajeGeneral);
                else
                    Reversar(requestCrono);

            }
            catch (ApplicationException ex)
            {
                // Expected failures show only their own message and are not logged; other
                // exceptions are logged with their full message text.
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + ex.Message + ".", 100);
            }
            catch (Exception exc)
            {
                string mensajeError = UtilHGPrc.ObtenerCadenaMensajeException(exc);
                UtilHG.EventoCatch(exc);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + mensajeError + ".", 100);
            }
            finally
            {
                if (bloqueoCrono)
                {
                    _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Abierto);
                }
            }
        }

        public void Asignar(Cronograma_MFM cronograma, string mensajeGeneral)
        {
            // Unlike the cooperative job, no account type configuration is needed here.
            List<TipoPago_MFM> listtipoPago = _cronogramaBD.CargarTipoPagoLista();
            if (!(listtipoPago?.Any() ?? false))
                throw new ApplicationException("No fue posible cargar la lista de tipos de pago");

            // "3,7" becomes ["3","7"]; a missing type or null codes gives ["0"], and Split does
            // not trim spaces.
            string tiposPagoPrev = listtipoPago.FirstOrDefault(x => x.CODTIPOPAGO == _codTipoPago)?.CODIGOSHOMOLOGADOS ?? "0";
            string[] tiposPagoPrev2 = tiposPagoPrev.Split(',');

            //Seleccionar lista previa de embargo
            List<PagoPensionadoEmbargoPrevio_M> listPrevia = _cronogramaPensionadoBD.CargarParaAsignarEmbargoListaPrevia(_codNomina, cronograma.CODCRONOGRAMA, tiposPagoPrev2);

            //Seleccionar embargos
            List<PagoPensionadoEmbargo_MFM> listPreviaEmbargo = _cronogramaPensionadoBD.CargarParaAsignarEmbargoLista(listPrevia, cronograma.CODCRONOGRAMA, tiposPagoPrev2, Motor);


            // Candidates come in two steps: a preliminary list filtered by payroll code, schedule
            // and payment codes, then a final list built from it. The final read also gets this
            // class's Motor, and only that list is checked for emptiness.
            if (!(listPreviaEmbargo?.Any() ?? false))
            {
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hay embargos para asignar asociadas al código de nomina " + _codNomina + ". Proceso Terminado.", 100);
                return;
            }

            int iTotal = listPreviaEmbargo.Count;
            int iPorctaje, iProcesado = 1;
            // Progress uses the same one-based counter: with 250 records, record 100 reports 40
            // percent, and status is written only for the first, every hundredth and the last.
            foreach (PagoPensionadoEmbargo_MFM pagoPensionadoEmbargo in listPreviaEmbargo)
            {
                iPorctaje = iProcesado * 100 / iTotal;

                if (iProcesado == 1 || iProcesado % 100 == 0 || iProcesado == iTotal)
                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensajeGeneral + ". Asignando número documento " + pagoPensionadoEmbargo.NUMERODOCUMENTO + ".", iPorctaje, false);

                iProcesado++;

                // No per-record catch: a failing insert stops the loop, and the outer handler
                // writes state "E" without undoing earlier inserts.
                _cronogramaBD.AgregarPagoPensionadoEmbargo(pagoPensionadoEmbargo);
            }

            _procesoEstadoPrc.EstadoSet(_codProceso, "T",
                                            string.Format(" Proceso Terminado. Se procesaron {0} registros.",
                                                        iTotal),
                                            100);


        }

        /// <summary>
        /// Works on the whole schedule and ignores _codNomina and _codTipoPago.
        /// </summary>
        public void Reversar(Cronograma_MFM cronograma)
        {
            // A non-blank result refuses the reversal, and its text is shown as the state "E"
            // message.
            string erroresReverzar = _cronogramaBD.ValidarParaReversarPagoPensionadoEmbargo(cronograma.CODCRONOGRAMA);
            if (!string.IsNullOrWhiteSpace(erroresReverzar))
                throw new ApplicationException(erroresReverzar);

            _cronogramaBD.ReversarPagoPensionadoEmbargo(cronograma.CODCRONOGRAMA);

            _procesoEstadoPrc.EstadoSet(_codProceso, "T",
                                          " Proceso Terminado. Se reversaron todos los registros.",
                                            100);
        }

    }
}
