/*
 * Produces a JSON report file of the payment built for a schedule and records the outcome on a
 * request. Inicializar stores the request code, the flags and the schedule code taken from
 * parameter 0, and marks the request as in process. Ejecutar must run after it, because it reads
 * those fields. Ejecutar has PagoOTPrc load the records and fill the payment model, serializes the
 * model and writes it through HerramientasReportes as a single line. It then stores the file
 * against the request and sets the request's final state, Terminado or Error.
 */
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo.PeopleSoft;
using EvbeLio.PE.Proceso;
using System;
using Humano = EvbeLio;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace EvbeLio.FM.Proceso
{
    public class PagoOTArchivoPrc : BaseBD, IArchivoFM
    {
        private HerramientasReportes _herramientasReportes;
        private PeticionBD _peticionBD;
        private PrestacionOTPrc _prestacionOTPrc;
        private CronogramaBD _cronogramaBD;
        private PagoOTPrc _pagoOTPrc;

        private long _codPeticion;
        private long _total = 0;
        private int _valor = 0;
        private bool _cterEspeciales;
        private bool _archivoBase;

        // Parametros
        private string _codCronogramaTexto;
        private List<AliasNumeroDet_MFM> _aliasLista;
        private decimal _conTercero = 0;
        private List<Humano.PE.Modelo.Banco_MPE> _bancoLista = null;

        /// <summary>
        /// Each helper is created here over the same Motor and belongs to this instance, which
        /// releases them in Dispose.
        /// </summary>
        public PagoOTArchivoPrc(Motor motor) : base(motor)
        {
            _herramientasReportes = new HerramientasReportes(Motor);
            _peticionBD = new PeticionBD(Motor);
            _prestacionOTPrc = new PrestacionOTPrc(Motor);
            _cronogramaBD = new CronogramaBD(Motor);
            _pagoOTPrc = new PagoOTPrc(Motor);
        }

        /// <summary>
        /// Child objects are disposed only when disposing is true, but the references are cleared
        /// either way before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _herramientasReportes.Dispose();
                _peticionBD.Dispose();
                _prestacionOTPrc.Dispose();
                _cronogramaBD.Dispose();
                _pagoOTPrc.Dispose();
            }

            _herramientasReportes = null;
            _peticionBD = null;
            _prestacionOTPrc = null;
            _cronogramaBD = null;
            _pagoOTPrc = null;

            base.Dispose(disposing);
        }

        // IArchivoFM API
        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            _codPeticion = codPeticion;
            _cterEspeciales = cterEspeciales;
            _archivoBase = archivoBase;

            // A new PeticionBD on the same Motor takes the place of the one built in the
            // constructor, and the request is marked as in process with it.
            _peticionBD = new PeticionBD(Motor);
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            // The first parameter is cast directly to string and kept as the schedule code text
            // that Ejecutar hands to PagoOTPrc.
            _codCronogramaTexto = (string)parametros.ValorParametro(0);
        }

        // IArchivoFM API
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            var aplicacion = "PagoArchivo";
            var subAplicacion = "PagoArchivo";
            var salida = new StringBuilder();
            try
            {
                // The schedule code is given to PagoOTPrc before its validation and loading calls
                // run.
                _pagoOTPrc.InicializarParaReporte(_codCronogramaTexto);
                var cronograma = _pagoOTPrc.ValidacionesCronograma();
                DateTime fecha = DateTime.Now;

                var pagoPrestacion = new PagoPrestacion();
                var registrosLista = _pagoOTPrc.CargarParaPagoOTLista(_codCronogramaTexto);
                // A null or empty list raises ApplicationException, so the request ends in Error
                // with only this message and no file is written.
                if (registrosLista == null || !registrosLista.Any())
                {
                    throw new ApplicationException("No hay registros para reportar asociados al cronograma " + _codCronogramaTexto);
                }

                // pagoPrestacion is filled in place through ref, using the single timestamp taken
                // above.
                _pagoOTPrc.ConstruirModeloPago(registrosLista, ref pagoPrestacion, fecha, true);

                //Guardar pagoPrestacion en json
                string pagoPrestacionJsonStr = JsonConvert.SerializeObject(pagoPrestacion);
                // The JSON is wrapped as UTF-8 HTTP content and read back synchronously, so salida
                // receives the serialized text.
                var jsonStringContent = new System.Net.Http.StringContent(pagoPrestacionJsonStr, Encoding.UTF8, "application/json");

                var jsonStringContentAsync = AsyncUtil.RunSync(() => jsonStringContent.ReadAsStringAsync());

                salida.Append(jsonStringContentAsync);

                // File generation keeps a fixed order: start, write the single line, terminate,
                // then insert the finished file for the request with the json extension.
                _herramientasReportes.inicializarGeneracionArchivo(aplicacion, subAplicacion, _archivoBase);
                _herramientasReportes.EscribirLinea(salida, true, false, 0);

                _herramientasReportes.TerminarGeneracionArchivo();
                _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion, "json");

                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (ApplicationException ex)
            {
                // ApplicationException stores only its message, while any other exception stores
                // its full ToString text.
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.Message);
            }
            catch (Exception ex)
            {
                try
                {
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.ToString());
                }
                catch (Exception ex2)
                {
                    // If saving the full error text fails, the original exception is logged and a
                    // shorter state joining both messages is tried; a failure here propagates out
                    // of Ejecutar.
                    UtilHG.EventoCatch(ex);
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.Message + ". Guardando error: " + ex2.Message);
                }
            }
        }
    }
}
