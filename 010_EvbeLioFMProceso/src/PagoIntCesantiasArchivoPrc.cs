/*
 * Generates the JSON payment files for interest on severance funds for one schedule, splitting the
 * assigned records into numbered batches. Inicializar must run first: it stores the request and
 * reads the schedule code and the starting batch number from the parameters. Ejecutar validates
 * the schedule, clears its file detail rows and calls ProcesarPagos. ProcesarPagos merges the
 * locally selected records with any fetched over HTTP, then passes each batch to a detail
 * processor and to ConstruirArchivo. The first batch reuses the original request; each later batch
 * gets a new child request linked to the parent, and _codPeticion is switched to it so that its
 * file and final state land there.
 */
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Modelo.PeopleSoft;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;

namespace EvbeLio.FM.Proceso
{
    public class PagoIntCesantiasArchivoPrc : BaseBD, IArchivoFM
    {
        private HerramientasReportes _herramientasReportes;
        private PeticionBD _peticionBD;
        private CronogramaBD _cronogramaBD;
        private ReportarIntCesantiasPrc _pagoIntCesantiasPrc;
        private InteresesCesantiasPrc _interesesCesantiasPrc;
        private InteresesCesantiasBD _interesesCesantiasBD;
        /// <summary>
        /// The request that the current file and state changes belong to; ProcesarPagos replaces it
        /// with each child request it creates, so after the loop it points at the last one.
        /// </summary>
        private long _codPeticion;
        /// <summary>
        /// Keeps the request given to Inicializar, so every child request can be linked back to it.
        /// </summary>
        private long _codPeticionPadre;
        private bool _cterEspeciales;
        private bool _archivoBase;
        private string _codCronogramaTexto;
        private List<PeticionFMParametro> _parametros;
        /// <summary>
        /// Batch number of the first file to write; with a value of 1 no records are skipped.
        /// </summary>
        private decimal _consecutivoDesde;
        /// <summary>
        /// Set once per Ejecutar, so every file of one run receives the same timestamp.
        /// </summary>
        private DateTime _cronogramaFecha;

        public PagoIntCesantiasArchivoPrc(Motor motor) : base(motor)
        {
            _herramientasReportes = new HerramientasReportes(Motor);
            _peticionBD = new PeticionBD(Motor);
            _cronogramaBD = new CronogramaBD(Motor);
            _pagoIntCesantiasPrc = new ReportarIntCesantiasPrc(Motor);
            _interesesCesantiasPrc = new InteresesCesantiasPrc(Motor);
            _interesesCesantiasBD = new InteresesCesantiasBD(Motor);
        }

        /// <summary>
        /// The helper objects are disposed only on an explicit dispose, but their references are
        /// cleared in both cases before the base class does its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _herramientasReportes.Dispose();
                _peticionBD.Dispose();
                _cronogramaBD.Dispose();
                _pagoIntCesantiasPrc.Dispose();
                _interesesCesantiasPrc.Dispose();
                _interesesCesantiasBD.Dispose();
            }
            _herramientasReportes = null;
            _peticionBD = null;
            _cronogramaBD = null;
            _pagoIntCesantiasPrc = null;
            _interesesCesantiasPrc = null;
            _interesesCesantiasBD = null;
            base.Dispose(disposing);
        }

        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            _codPeticion = codPeticion;
            _codPeticionPadre = codPeticion;
            _cterEspeciales = cterEspeciales;
            _archivoBase = archivoBase;
            _peticionBD = new PeticionBD(Motor);
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            _parametros = parametros;
            // Parameter 0 carries the schedule code and parameter 1 the starting batch number.
            _codCronogramaTexto = (string)FMExtension.ValorParametro(parametros, 0);
            _consecutivoDesde = (decimal)FMExtension.ValorParametro(parametros, 1);
        }

        /// <summary>
        /// The argument is ignored; taking one object lets this method serve as a callback with
        /// that signature, such as a thread start.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            try
            {
                _pagoIntCesantiasPrc.InicializarParaReporte(_codCronogramaTexto);
                var cronograma_M = _pagoIntCesantiasPrc.ValidacionesCronograma();
                // Existing file detail rows of the schedule are removed before ProcesarPagos links
                // new child requests to it.
                _cronogramaBD.EliminarParaIniciarCronogramaDet(cronograma_M.CODCRONOGRAMA);
                _cronogramaFecha = DateTime.Now;
                ProcesarPagos(cronograma_M);
            }
            catch (ApplicationException ex1)
            {
                // An application exception has its message saved as the request's error text as it
                // is.
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex1.Message);
            }
            catch (Exception ex)
            {
                // Any other exception is logged, and the message text built by UtilHGPrc is saved
                // on the request.
                string error = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                UtilHG.EventoCatch(ex);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, error);
            }
        }

        private void ProcesarPagos(Cronograma_MFM cronograma)
        {
            var entidadLista = _interesesCesantiasBD.SeleccionarEntidadLista();
            var conexionLista = _interesesCesantiasBD.SeleccionarConexionLista();
            Conexion_MH conexion;
            var lstAsignadosInteresesC = _interesesCesantiasPrc.SeleccionarParaReportarLista(_codCronogramaTexto);
            // Only the first entity flagged USARAPI "S" is used; its records come from the
            // endpoint configured under FMCES_ARCHIVOPAGOINTCES and are appended after the local
            // ones, so they fall into the last batches.
            var entidadExterna = entidadLista.FirstOrDefault(x => x.USARAPI == "S");
            if (entidadExterna != null)
            {
                conexion = conexionLista.Where(x => x.CODCONEXION == entidadExterna.CODCONEXION).FirstOrDefault();
                if (conexion != null)
                {
                    string api = this.Motor.LeerConfiguracion2EF("FMCES_ARCHIVOPAGOINTCES", "");
                    var lstAsignadosIntC = _interesesCesantiasPrc.ClienteHttpCesantias<List<AsignadoIntCesantias_MFM>, string>(api, _codCronogramaTexto, conexion);
                    if (lstAsignadosIntC.Any()) lstAsignadosInteresesC.AddRange(lstAsignadosIntC);
                }
            }
            // With nothing from either source, the request closes as finished without writing any
            // file.
            if (lstAsignadosInteresesC == null || !lstAsignadosInteresesC.Any())
            {
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "No hay registro de asignados para reportar asociados al cronograma " + _codCronogramaTexto + ". Reporte Terminado.");
                return;
            }

            // Example: a starting batch of 3 and a batch size of 12000 give consecutivo 2 and a
            // skip of 24000, so the first file takes records 24001 to 36000 and is numbered 3.
            var consecutivo = Convert.ToInt32(_consecutivoDesde) - 1;
            // The batch size comes from PAGINTCES_CANPAR and is 12000 when that setting is not
            // configured.
            int cantidadRegistros = Convert.ToInt32(this.Motor.LeerConfiguracion2EF("PAGINTCES_CANPAR", "12000"));
            int registrosTomar = cantidadRegistros * consecutivo;

            bool esarchivo1 = false;
            // The loop ends at the first empty batch. A start beyond the end of the list writes no
            // file and the request is closed after the loop.
            while (true)
            {
                var lstASintToma = lstAsignadosInteresesC.Skip(registrosTomar).Take(cantidadRegistros).ToList();
                if (lstASintToma == null || !lstASintToma.Any()) break;

                consecutivo++;

                var extra = string.Format("Pago Intereses Cesantias: CodCronograma = {0}. Consecutivo = {1}.", _codCronogramaTexto, consecutivo);
                string tipoRegla = "PAGINTCESCAM";

                // The first batch is written under the original request. From the second batch on,
                // a new request is inserted whose parameter 1 holds that batch's number; it is set
                // in process and linked to the parent in the schedule's file details.
                if (esarchivo1)
                {
                    var consecutivo_ = consecutivo.ToString("#0");
                    // This changes the shared parameter list, so each serialized copy carries the
                    // number of its own batch.
                    _parametros.FirstOrDefault(x => x.Posicion == 1).Valor = consecutivo_;
                    _codPeticion = _peticionBD.Insertar("PagoIntCesantiasArchivo(" + _codCronogramaTexto + "," + consecutivo_ + ")", "AFM", JsonConvert.SerializeObject(_parametros), "ND", "I", 5, System.DBNull.Value);
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");
                    _cronogramaBD.InsertarCronogramaArchivoDet(cronograma.CODCRONOGRAMA, _codPeticionPadre, _codPeticion);
                }

                using (var reportarDet = new ReportarIntCesantiasDetPrc(Motor))
                {
                    reportarDet.Inicializar(
                        0, _codCronogramaTexto, consecutivo, _cronogramaFecha, extra, cronograma, tipoRegla, true);

                    // The detail processor turns the batch into one PagoPrestacion, which
                    // ConstruirArchivo writes as that batch's file.
                    PagoPrestacion pagoPrestacion = reportarDet.Ejecutar(lstASintToma);
                    ConstruirArchivo(pagoPrestacion, consecutivo);
                }
                esarchivo1 = true;
                // Moves the skip forward by one batch for the next pass.
                registrosTomar = registrosTomar + cantidadRegistros;
            }
            // esarchivo1 stays false only when not a single batch was written, and the original
            // request is then closed with a message naming the starting batch.
            if (!esarchivo1)
            {
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "No hay registros para el consecutivo " + _consecutivoDesde + " del cronograma " + _codCronogramaTexto + ". Reporte Terminado.");
            }
        }

        public void ConstruirArchivo(PagoPrestacion pagoPrestacion, int consecutivo)
        {            
            // Batch 3 gives the name PagoIntCesantiasArchivo_3, while zero or a negative number
            // leaves the bare name; the origin name and the article name are built the same way.
            var nombreOrigen = "PagoIntCesantiasArchivo" + (consecutivo > 0 ? string.Format("_{0}", consecutivo) : "");
            var nombreArchivoArticulo = "PagoIntCesantiasArchivo" + (consecutivo > 0 ? string.Format("_{0}", consecutivo) : "");

            StringBuilder lineaArchivo = new StringBuilder();
            // The object is serialized to JSON and read back from StringContent as a string, so
            // the file holds that JSON text as a single line.
            string jsonPago = JsonConvert.SerializeObject(pagoPrestacion);
            var strContent = new StringContent(jsonPago, Encoding.UTF8, "application/json");
            var content = AsyncUtil.RunSync(() => strContent.ReadAsStringAsync());
            lineaArchivo.Append(content);

            this._herramientasReportes.inicializarGeneracionArchivo(nombreOrigen, nombreArchivoArticulo, _archivoBase);
            _herramientasReportes.EscribirLinea(lineaArchivo, true, false, 0L);
            _herramientasReportes.TerminarGeneracionArchivo();
            // The file is registered under the current request with the extension json, and that
            // request is then marked finished; because _codPeticion changes per batch, each file
            // closes its own request.
            _herramientasReportes.InsertarArchivoPlano(this._archivoBase, this._codPeticion, "json", null);

            _peticionBD.CambiarEstado(this._codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
        }
    }
}
