/*
 * Assigns or reverses the cooperative payments of one pensioner schedule as a single
 * status-tracked job. Inicializar stores the process code, the schedule text, the payroll code and
 * the action. Ejecutar accepts only "A" or "R" and requires a type 4 schedule with a dispersion
 * bank, a payment type, the Cooperativas category and a state other than Bloqueado; it then blocks
 * the schedule and calls Asignar or Reversar. Asignar reads candidates through
 * CronogramaPensionadoBD on the pensioners Motor and writes each one through CronogramaBD on this
 * class's Motor. Reversar validates, then undoes the assignment. Each path finishes with state
 * "T", and the finally block reopens the schedule only if this run blocked it.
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
using PagoPensionadoCooperativa_MFM = FendaNo.Modelo.FM.PagoPensionadoCooperativa_MFM;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Asigna el pago de  pensionados cooperativas a los cronogramas
    /// </summary>
    public class AsignacionPagoPensionadoCooperativaPrc : BasePrc, IProcesoFM
    {
        private ProcesoEstadoPrc _procesoEstadoPrc;

        private CronogramaBD _cronogramaBD;
        private CronogramaPensionadoPrc _cronogramaPensionadoPrc;
        /// <summary>
        /// Built on the Motor from ObtenerMotorPensionados rather than on this class's Motor, so
        /// the cooperative candidates are read through that connection.
        /// </summary>
        private CronogramaPensionadoBD _cronogramaPensionadoBD;

        private long _codProceso;
        private string _codCronogramaTexto;
        private string _codNomina;
        private string _accion;
        /// <summary>
        /// Copied from the schedule by Ejecutar after every check passes. Asignar filters with it,
        /// so calling Asignar without Ejecutar uses the default 0.
        /// </summary>
        private decimal _codTipoPago;

        public AsignacionPagoPensionadoCooperativaPrc(Motor MotorBD) : base(MotorBD)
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
            // Set only after this run blocks the schedule, so the finally block never reopens a
            // schedule blocked by another process.
            bool bloqueoCrono = false;

            try
            {
                // The action is checked before the schedule is read, so an unknown action writes
                // state "E" without touching the schedule.
                if (_accion != "A" && _accion != "R")
                    throw new ApplicationException("Acción desconocida. Valor: " + _accion);

                string mensajeGeneral = "";
                if (_accion == "A")
                    mensajeGeneral = "Asignar Pago Pensionados Cooperativas: CodCronograma = " + _codCronogramaTexto;
                else
                    mensajeGeneral = "Reversar Pago Pensionados Cooperativas: CodCronograma = " + _codCronogramaTexto;

                //Inicia proceso
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensajeGeneral + ".", 0);

                //Seleccionar cronograma
                Cronograma_MFM requestCrono = _cronogramaBD.Seleccionar(_codCronogramaTexto);

                if (requestCrono == null)
                    throw new ApplicationException("No se encontro el cronograma " + _codCronogramaTexto);

                if (requestCrono.CODTIPOCRONOGRAMA != 4)
                    throw new ApplicationException("Solo es válido para cronogramas de pensionados");

                // The null checks come before CODCATEGORIAPAGO.Value and CODTIPOPAGO.Value are
                // read, so those reads cannot throw.
                if (requestCrono.CODBANCODISPERSION == null)
                    throw new ApplicationException("El cronograma no tiene asociado un banco de dispersión");

                if (requestCrono.CODTIPOPAGO == null)
                    throw new ApplicationException("El cronograma no tiene asociado un tipo de pago");

                if (requestCrono.CODCATEGORIAPAGO == null)
                    throw new ApplicationException("El cronograma no tiene asociada una categoria de pago");

                if (requestCrono.CODCATEGORIAPAGO.Value != (int)EnumCategoriaPago.Cooperativas)
                    throw new ApplicationException("Solo aplica para cronogramas de pensionados cooperativas");

                if (requestCrono.CODESTADOCRONOGRAMA == (int)EnumEstadoCronogramaFM.Bloqueado)
                    throw new ApplicationException("El cronograma esta bloqueado por otro proceso");

                //Bloqueo
                _cronogramaBD.ActualizarEstadoCronograma(_codCronogramaTexto, EnumEstadoCronogramaFM.Bloqueado);
                // From here any exit, including an empty candidate list or a failed reversal
                // check, reaches the finally block that reopens the schedule.
                bloqueoCrono = true;

                _codTipoPago = requestCrono.CODTIPOPAGO.Value;

                if (_accion == "A")
                    Asignar(requestCrono, mensajeGeneral);
                else
                    Reversar(requestCrono);

            }
            catch (ApplicationException ex)
            {
                // Expected failures show only their own message and are not logged. Other
                // exceptions are logged and store their full message text.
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
            // The payment type list must be non-empty; it supplies the equivalent codes for the
            // schedule's type.
            List<TipoPago_MFM> listtipoPago = _cronogramaBD.CargarTipoPagoLista();
            if (!(listtipoPago?.Any() ?? false))
                throw new ApplicationException("No fue posible cargar la lista de tipos de pago");

            // Must be numeric because it is converted with Convert.ToDecimal below and passed as
            // the account type for the cooperatives.
            string codTipoCuenta = Motor.LeerConfiguracion2EF("ASIPAGCOO_CODTIPCUE", "");
            if (!Validar.EsNumero(codTipoCuenta))
                throw new ApplicationException("No fue posible cargar el tipo de cuenta que se asociará a las cooperativas. Configuración: ASIPAGCOO_CODTIPCUE");

            // CODIGOSHOMOLOGADOS is a comma-separated list, so "3,7" becomes ["3","7"]; a missing
            // type or null codes gives ["0"]. Split does not trim, so "3, 7" yields " 7".
            string tiposPagoPrev = listtipoPago.FirstOrDefault(x => x.CODTIPOPAGO == _codTipoPago)?.CODIGOSHOMOLOGADOS ?? "0";
            string[] tiposPagoPrev2 = tiposPagoPrev.Split(',');

            //Seleccionar cooperativas
            List<PagoPensionadoCooperativa_MFM> listPreviaCooperativa = _cronogramaPensionadoBD.CargarParaAsignarCooperativaLista(_codNomina, cronograma.CODCRONOGRAMA, tiposPagoPrev2, Convert.ToDecimal(codTipoCuenta));

            // An empty result ends with state "T", and the finally block still reopens the
            // schedule.
            if (!(listPreviaCooperativa?.Any() ?? false))
            {
                _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hay cooperativas para asignar asociadas al código de nomina " + _codNomina + ". Proceso Terminado.", 100);
                return;
            }

            int iTotal = listPreviaCooperativa.Count;
            int iPorctaje, iProcesado = 1;
            foreach (PagoPensionadoCooperativa_MFM pagoPensionadoCooperativa in listPreviaCooperativa)
            {
                iPorctaje = iProcesado * 100 / iTotal;

                // Status is written for the first record, every hundredth and the last; with 250
                // records, record 100 reports 40 percent.
                if (iProcesado == 1 || iProcesado % 100 == 0 || iProcesado == iTotal)
                    _procesoEstadoPrc.EstadoSet(_codProceso, "P", mensajeGeneral + ". Asignando número documento " + pagoPensionadoCooperativa.NUMERODOCUMENTO + ".", iPorctaje, false);

                iProcesado++;

                // There is no per-record catch: the first failing insert stops the loop and the
                // outer handler writes state "E". Earlier inserts are not undone here.
                _cronogramaBD.AgregarPagoPensionadoCooperativa(pagoPensionadoCooperativa);
            }

            _procesoEstadoPrc.EstadoSet(_codProceso, "T",
                                            string.Format(" Proceso Terminado. Se procesaron {0} registros.",
                                                        iTotal),
                                            100);


        }

        /// <summary>
        /// Works on the whole schedule and does not use _codNomina or _codTipoPago.
        /// </summary>
        public void Reversar(Cronograma_MFM cronograma)
        {
            // A non-blank result means the reversal is refused, and that text becomes the state
            // "E" message.
            string erroresReverzar = _cronogramaBD.ValidarParaReversarPagoPensionadoCooperativa(cronograma.CODCRONOGRAMA);
            if (!string.IsNullOrWhiteSpace(erroresReverzar))
                throw new ApplicationException(erroresReverzar);

            _cronogramaBD.ReversarPagoPensionadoCooperativa(cronograma.CODCRONOGRAMA);

            _procesoEstadoPrc.EstadoSet(_codProceso, "T",
                                          " Proceso Terminado. Se reversaron todos los registros.",
                                            100);
        }

    }
}
