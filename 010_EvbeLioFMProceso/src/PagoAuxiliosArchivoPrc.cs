/*
 * Produces a JSON file of aid payments for a payment schedule and attaches it to a processing
 * request, keeping the request's status up to date. Inicializar must run first: it records the
 * request code and flags, reads the schedule code from the first parameter and marks the request
 * as in process. Ejecutar then validates the schedule, loads its payment rows and builds a payment
 * model from them. It serializes that model to JSON and writes it out through the report helpers.
 * On success the request ends as finished; any failure is stored on the request as an error.
 */
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo.PeopleSoft;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using PagoAuxilios_MFM = FendaNo.Modelo.FM.PagoAuxilios_MFM;

namespace EvbeLio.FM.Proceso
{
    public class PagoAuxiliosArchivoPrc : BaseBD, IArchivoFM
    {
        private HerramientasReportes _herramientasReportes;
        private PeticionBD _peticionBD;
        private PagoAuxiliosPrc _pagoAuxiliosPrc;

        /// <summary>
        /// Request whose status is changed and under which the generated file is stored.
        /// </summary>
        long _codPeticion;

        bool _cterEspeciales;
        bool _archivoBase;
        /// <summary>
        /// Schedule code taken from parameter 0; it drives validation, loading and the no-data
        /// error message.
        /// </summary>
        string _codCronogramaTexto;
        

        public PagoAuxiliosArchivoPrc(Motor MotorBD) : base(MotorBD)
        {
            _herramientasReportes = new HerramientasReportes(Motor);
            _peticionBD = new PeticionBD(Motor);
            _pagoAuxiliosPrc = new PagoAuxiliosPrc(Motor);
          }

        /// <summary>
        /// The helpers are disposed only on an explicit dispose, but the references are cleared in
        /// both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _herramientasReportes.Dispose();
                _peticionBD.Dispose();
                _pagoAuxiliosPrc.Dispose();
                
            }
            _herramientasReportes = null;
            _peticionBD = null;
            _pagoAuxiliosPrc = null;
            base.Dispose(disposing);
        }

        #region IArchivoNomina Members

        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            _codPeticion = codPeticion;
            _cterEspeciales = cterEspeciales;
            _archivoBase = archivoBase;

            _peticionBD = new PeticionBD(Motor);
              _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            // A parameter at position 0 that is not a string fails this cast inside Inicializar,
            // before any file work.
            _codCronogramaTexto = (string)parametros.ValorParametro(0);

        }

        /// <summary>
        /// The argument is ignored; this overload only forwards to the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            
            String nombreReporte = "PagoArchivo";
            string prefijoArchivo = "PagoArchivo";
            
            //Variables especificas
            StringBuilder linea = new StringBuilder();
            try
            {

                _pagoAuxiliosPrc.InicializarParaReporte(_codCronogramaTexto);
                Cronograma_MFM lcr = _pagoAuxiliosPrc.ValidacionesCronograma();



                DateTime FechaConsulta = DateTime.Now;

                var modeloPago = new PagoPrestacion();
                List<PagoAuxilios_MFM> listaModelosPago = _pagoAuxiliosPrc.CargarParaPagoAuxilioLista(_codCronogramaTexto);
                // No rows raises ApplicationException, which the first catch turns into an error
                // status holding just the message.
                if (listaModelosPago == null || !listaModelosPago.Any())
                {
                    throw new ApplicationException("No hay registros para reportar asociados al cronograma " + _codCronogramaTexto);
                }
                _pagoAuxiliosPrc.ConstruirModeloPago(listaModelosPago, ref modeloPago, FechaConsulta, true);

                string jsonResult = JsonConvert.SerializeObject(modeloPago);
                var stringContent = new StringContent(jsonResult, Encoding.UTF8, "application/json");
                // The JSON is wrapped as UTF-8 content and read back synchronously, blocking until
                // the text is available.
                string respuestaPeticionPagoPrestacion = AsyncUtil.RunSync(() => stringContent.ReadAsStringAsync());
                linea.Append(respuestaPeticionPagoPrestacion);

                _herramientasReportes.inicializarGeneracionArchivo(nombreReporte, prefijoArchivo, _archivoBase);
                // The whole JSON document is written as one line of the file.
                _herramientasReportes.EscribirLinea(linea, true, false, 0);
                _herramientasReportes.TerminarGeneracionArchivo();

                // The finished file is stored under the request with the json extension.
                _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "json");

                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (ApplicationException ex)
            {
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.Message);
            }
            catch (Exception ex)
            {
                // Other exceptions store the full text, stack trace included; if that update also
                // fails, the original is logged and a shorter message with the save error is
                // written instead.
                try
                {
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.ToString());
                }
                catch (Exception exp)
                {
                    UtilHG.EventoCatch(ex);
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.Message + ". Guardando error: " + exp.Message);
                }

            }
        }
        #endregion


    }
}
