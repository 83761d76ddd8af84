/*
 * Removes pension payroll items from their payment schedules, one bank code after another, for a
 * given payroll and payroll process. Inicializar stores the payroll code, the process code and a
 * comma-separated bank list, and Ejecutar walks that list. For each bank it loads the selected
 * schedule items and removes each one through CronogramaPensionadoPrc. It reports progress per
 * bank and then a final count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using CronogramaItemSeleccionado_M = FendaNo.Modelo.Pensionado.CronogramaItemSeleccionado_M;

namespace EvbeLio.FM.Proceso
{
    public class RemoverPagoPensionadoPrc : BasePrc, IProcesoFM
    {
        private ProcesoEstadoPrc _procesoEstadoPrc;
        private CronogramaPensionadoPrc _cronogramaPensionadoPrc;
        private CronogramaBD _cronogramaBD;
        private long _codProceso;
        private string _codNomina;
        private decimal _codProcesoNomina;
        private string _codBancoLista;

        public RemoverPagoPensionadoPrc(Motor MotorBD)
            : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _cronogramaPensionadoPrc = new CronogramaPensionadoPrc(Motor);
            _cronogramaBD = new CronogramaBD(Motor);
        }

        /// <summary>
        /// The helper objects are disposed only when called from Dispose, but the references are
        /// cleared in both cases before base cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoEstadoPrc.Dispose();
                _cronogramaPensionadoPrc.Dispose();
                _cronogramaBD.Dispose();
            }

            _procesoEstadoPrc = null;
            _cronogramaPensionadoPrc = null;
            _cronogramaBD = null;
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Parameters are positional: 0 is the payroll code as a string, 1 the process code as a
        /// decimal, and 2 the comma-separated bank codes. A wrong type at any position throws
        /// during the cast.
        /// </summary>
        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            _codNomina = (string)parametros.ValorParametro(0);
            _codProcesoNomina = (decimal)parametros.ValorParametro(1);
            _codBancoLista =  (string)parametros.ValorParametro(2);
        }

        public void Ejecutar(object obj)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            try
            {
                int q = 0;
                int qok = 0;
                int porc = 0;
                const string t = "Remover asignaciones para pago de pensionados";

                _procesoEstadoPrc.EstadoSet(_codProceso, "P", t + ".", 0);

                // Each comma-separated piece is used as given, so an empty piece reaches the
                // number check below.
                string[] datosBancoLista = _codBancoLista.Split(new char[] { ',' });

                foreach (string b in datosBancoLista)
                {
                    // Validation happens inside the loop. With "3,x", bank 3 is fully processed
                    // before "x" throws and the job ends with "E".
                    if (!Validar.EsNumero(b)) throw new ApplicationException("El código de banco no es válido. Valor: " + b);

                    List<CronogramaItemSeleccionado_M> lista = _cronogramaPensionadoPrc.CargarParaRemoverCronogramaAPensionado(_codNomina, _codProcesoNomina, Convert.ToDecimal(b));
                    if (lista == null || !lista.Any())
                    {
                        // A bank with no items is skipped silently; only the overall qok decides
                        // the final message.
                        continue;
                    }

                    // q and i restart for each bank, so the percentage climbs from the start again
                    // for every bank, while qok keeps adding up across all of them.
                    q = lista.Count;
                    int i = 1;
                    foreach (CronogramaItemSeleccionado_M c in lista)
                    {
                        porc = (i * 100) / q;
                        if (i == 1 || i % 100 == 0 || i == q) _procesoEstadoPrc.EstadoSet(_codProceso, "P", string.Format("{0}. Banco: {1}. Removiendo número vinculación {2}.", t, b, c.NumVinculacion), porc);
                        i++;

                        // This call has no per-item catch, so any failure stops the whole job.
                        _cronogramaPensionadoPrc.RemoverCronogramaAPensionado(c);
                        qok++;
                    }
                }

                if (qok > 0)
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", string.Format(" Proceso Terminado. Se procesaron {0} registros.", qok), 100);
                else
                    _procesoEstadoPrc.EstadoSet(_codProceso, "T", " No hay registros para remover de un cronograma. Proceso Terminado.", 100);
            }
            catch (ApplicationException ax)
            {
                // Validation errors are shown with their own message and are not logged.
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + ax.Message + ".", 100);
            }
            catch (Exception ex)
            {
                string cod = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                // Other exceptions are logged before the status is set to "E".
                UtilHG.EventoCatch(ex);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + cod + ".", 100);
            }
        }
    }
}
