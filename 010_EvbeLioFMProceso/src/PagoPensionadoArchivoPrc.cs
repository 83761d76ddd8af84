/*
 * Builds JSON payment files for one pension payment schedule and records progress on a request
 * record. Inicializar stores the request code and the two parameters, the schedule code text and
 * the starting consecutive, and marks the request as in process. Ejecutar then validates the
 * schedule and branches on its payment category: regular payments, garnishments or cooperatives.
 * Regular payments are cut into pages, and each page after the first gets its own child request
 * linked to the parent. Each branch builds a PagoPrestacion through PagoPensionadoDetPrc and
 * passes it to ConstruirArchivo, which stores it as a JSON flat file. Failures mark the current
 * request, and the parent if it differs, as Error.
 */
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo.PeopleSoft;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Http;
using Newtonsoft.Json;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using PagoPensionadoCooperativa_MFM = FendaNo.Modelo.FM.PagoPensionadoCooperativa_MFM;
using PagoPensionadoEmbargo_MFM = FendaNo.Modelo.FM.PagoPensionadoEmbargo_MFM;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Clase de archivo de pago de pensionados
    /// </summary>
    public class PagoPensionadoArchivoPrc : BaseBD, IArchivoFM
    {
        #region Variables

        private HerramientasReportes _herramientasReportes;
        private PeticionBD _peticionBD;
        private CronogramaBD _cronogramaBD;
        private CronogramaPensionadoBD _cronogramaPensionadoBD;
        private PagoPensionadoPrc _pagoPensionadoPrc;

        /// <summary>
        /// Request that files and states attach to. It starts equal to the parent and, in
        /// ProcesarPagos, is replaced by each newly inserted child request.
        /// </summary>
        private long _codPeticion;
        /// <summary>
        /// Request that received Inicializar. The final "Archivo Terminado" state is set on it, and
        /// errors are copied to it when it differs from the current request.
        /// </summary>
        private long _codPeticionPadre;
        /// <summary>
        /// Passed unchanged to the report tools, both when starting generation and when inserting
        /// the flat file.
        /// </summary>
        private bool _archivoBase;

        private string _codCronogramaTexto;
        /// <summary>
        /// Consecutive that regular payment paging starts from; a value of 1 starts at the first
        /// page.
        /// </summary>
        private decimal _consecutivoDesde;

        /// <summary>
        /// Taken once in Ejecutar so every page of one run is processed with the same date.
        /// </summary>
        private DateTime _cronogramaFecha;

        #endregion

        #region Constructor

        public PagoPensionadoArchivoPrc(Motor MotorBD) : base(MotorBD)
        {
            _herramientasReportes = new HerramientasReportes(Motor);
            _peticionBD = new PeticionBD(Motor);
            _cronogramaBD = new CronogramaBD(Motor);
            _pagoPensionadoPrc = new PagoPensionadoPrc(Motor);
            // Pension schedule data is read through a separate engine obtained from PrestacionPrc;
            // the other helpers share this instance's Motor.
            EVROLIN.HG.BD.Motor motorPensionados = PrestacionPrc.ObtenerMotorPensionados(Motor);
            _cronogramaPensionadoBD = new CronogramaPensionadoBD(motorPensionados);
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Helpers are disposed only when called from Dispose, but their references are cleared in
        /// both cases before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _herramientasReportes.Dispose();
                _peticionBD.Dispose();
                _cronogramaBD.Dispose();
                _cronogramaPensionadoBD.Dispose();
                _pagoPensionadoPrc.Dispose();
            }

            _herramientasReportes = null;
            _peticionBD = null;
            _cronogramaBD = null;
            _cronogramaPensionadoBD = null;
            _pagoPensionadoPrc = null;

            base.Dispose(disposing);
        }
        #endregion

        #region Metodos

        /// <summary>
        /// Inicializar
        /// </summary>
        /// <param name="codPeticion"></param>
        /// <param name="parametros"></param>
        /// <param name="cterEspeciales"></param>
        /// <param name="archivoBase"></param>
        public void Inicializar(long codPeticion, List<PeticionFMParametro> parametros, bool cterEspeciales, bool archivoBase)
        {
            _codPeticion = codPeticion;
            _codPeticionPadre = codPeticion;
            _archivoBase = archivoBase;

            _peticionBD = new PeticionBD(Motor);
            // The request is moved to Proceso before the parameters are read, so a bad parameter
            // list fails after this state change.
            _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            // Parameter 0 is cast to the schedule code text and parameter 1 to the starting
            // consecutive; the casts need those runtime types.
            _codCronogramaTexto = (string)parametros.ValorParametro(0);
            _consecutivoDesde = (decimal)parametros.ValorParametro(1);
        }

        /// <summary>
        /// Ejecuta el archivo
        /// </summary>
        /// <param name="o"></param>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            try
            {
                // The schedule text must be set on the helper before ValidacionesCronograma, which
                // returns the schedule whose category picks the branch below.
                _pagoPensionadoPrc.InicializarParaReporte(_codCronogramaTexto);
                Cronograma_MFM cronograma = _pagoPensionadoPrc.ValidacionesCronograma();

                _cronogramaFecha = DateTime.Now;
                PagoPrestacion pagoPrestacion = new PagoPrestacion();

                // Category 1 is paged regular payments, 2 garnishments and 3 cooperatives; any
                // other code throws and ends in the Error handler below.
                if (cronograma.CODCATEGORIAPAGO.Value == 1)
                {
                    ProcesarPagos(cronograma);
                }
                else if (cronograma.CODCATEGORIAPAGO.Value == 2)
                {
                    ProcesarPagosEmbargos(cronograma);
                }
                else if (cronograma.CODCATEGORIAPAGO.Value == 3)
                {
                    ProcesarPagosCooperativas(cronograma);
                }
                else
                {
                    throw new ApplicationException(string.Format("Categoría de pago no soportada. Código: {0}", cronograma.CODCATEGORIAPAGO.Value));
                }

            }
            catch (ApplicationException ex)
            {               
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, ex.Message);
                // After paging has created children, _codPeticion holds the latest child, so both
                // it and the parent receive the error.
                if (!(_codPeticion == _codPeticionPadre))
                    _peticionBD.CambiarEstado(_codPeticionPadre, enumPeticionEstado.Error, ex.Message);
            }
            catch (Exception ex)
            {
                // Non-application errors are logged and their message is built by UtilHGPrc for
                // the current request, while the parent gets the raw exception message.
                string msg = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                UtilHG.EventoCatch(ex);
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Error, msg);
                if (!(_codPeticion == _codPeticionPadre))
                    _peticionBD.CambiarEstado(_codPeticionPadre, enumPeticionEstado.Error, ex.Message);
            }
        }

        #region Procesar Pagos

        private void ProcesarPagos(Cronograma_MFM cronograma)
        {
            List<PagoPensionado_M> pagoLista = _cronogramaPensionadoBD.CargarParaPagoLista(_codCronogramaTexto);

            if (pagoLista == null || !pagoLista.Any())
            {
                // With nothing to pay, the current request is marked Terminado and no file is
                // written.
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "No hay pensionados para reportar asociados al cronograma " + _codCronogramaTexto + ". Reporte Terminado.");
                return;
            }

            string peticionXML = _peticionBD.ParamXML(_codPeticion);
            // The stored request parameters are parsed as JSON into a PeticionFM that serves as
            // the template for each child request.
            PeticionFM peticionFM = (PeticionFM)JsonConvert.DeserializeObject(peticionXML, typeof(PeticionFM));

            using (PagoPensionadoDetPrc pagoPensionadoDetPrc = new PagoPensionadoDetPrc(Motor))
            {
                // Example: a starting consecutive of 3 with a page size of 12000 gives
                // consecutivoReal 2 and an offset of 24000, so the first page is items 24000 to
                // 35999, labelled consecutive 3.
                int consecutivoReal = Convert.ToInt32(_consecutivoDesde) - 1;
                // Page size comes from configuration key PAGPEN_CANPAR, defaulting to 12000.
                int paginacion = Convert.ToInt32(Motor.LeerConfiguracion2EF("PAGPEN_CANPAR", "12000"));
                int cantidadTotal = paginacion * consecutivoReal;

                bool tieneRegistros = false;

                while (true)
                {
                    // Pages are cut from the list already in memory; the loop ends at the first
                    // empty page, once the offset passes the end of the list.
                    List<PagoPensionado_M> pagoListaParticion = pagoLista.Skip(cantidadTotal).Take(paginacion).ToList();

                    if (pagoListaParticion == null || !pagoListaParticion.Any())
                    {
                        break;
                    }

                    consecutivoReal++;
                    string msg = string.Format("Pago Pensionados: CodCronograma = {0}. Consecutivo = {1}", _codCronogramaTexto, consecutivoReal);
                    string categoriaPago = "PAGPENCAM";
                    _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Proceso, msg + ". Iniciando...");

                    // The first page is written under the original request; each later page gets
                    // its own child request.
                    if (tieneRegistros)
                    {
                        //----------Actualizar el parametro principal por el del consecutivo ---------
                        string strParamConsecutivo = consecutivoReal.ToString("#0");
                        // The position 1 parameter is overwritten with this page's consecutive, so
                        // the child request carries the page it covers.
                        peticionFM.Parametros.FirstOrDefault(x => x.Posicion == 1).Valor = strParamConsecutivo;

                        //------Insertar peticion de ejecucion para el consecutivo--------------------
                        this._codPeticion = _peticionBD.Insertar("PagoPensionadoArchivo(" + _codCronogramaTexto + "," + strParamConsecutivo + ")", "AFM", JsonConvert.SerializeObject(peticionFM), "ND", "I", 5m, DBNull.Value);
                        // Links the child request to the schedule and to the parent request.
                        _cronogramaBD.InsertarCronogramaArchivoDet(cronograma.CODCRONOGRAMA, _codPeticionPadre, _codPeticion);
                        //----------------------------------------------------------------------------
                    }

                    pagoPensionadoDetPrc.Inicializar(0, _codCronogramaTexto, consecutivoReal, _cronogramaFecha, msg, cronograma, categoriaPago, true);
                    PagoPrestacion pagoPrestacion = pagoPensionadoDetPrc.Ejecutar(pagoListaParticion);

                    ConstruirArchivo(pagoPrestacion, consecutivoReal);
                    tieneRegistros = true;
                    // Advances the offset by one page for the next pass.
                    cantidadTotal += paginacion;
                }

                // The parent is marked Terminado only after every page is written; children are
                // closed inside ConstruirArchivo.
                _peticionBD.CambiarEstado(_codPeticionPadre, enumPeticionEstado.Terminado, "Archivo Terminado");
            }
        }

        #endregion

        #region Procesamiento de Pagos Embargos

        private void ProcesarPagosEmbargos(Cronograma_MFM cronograma)
        {
            List<PagoPensionadoEmbargo_MFM> pagoListaEmbargos = _cronogramaBD.CargarPagoPensionadoEmbargo(cronograma.CODCRONOGRAMA, "A");

            if (pagoListaEmbargos == null || !pagoListaEmbargos.Any())
            {
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "No hay embargos para reportar asociados al cronograma " + _codCronogramaTexto + ". Reporte Terminado.");
                return;
            }

            using (PagoPensionadoDetPrc pagoPensionadoDetPrc = new PagoPensionadoDetPrc(Motor))
            {
                // Consecutive 0 makes ConstruirArchivo use the file name without a numeric suffix,
                // so garnishments produce a single file.
                int consecutivoReal = 0;
                string msg = "Pago Pensionados Embargos: CodCronograma = " + _codCronogramaTexto + ".";
                string categoriaPago = "PAGPENCAM_EMB";

                pagoPensionadoDetPrc.Inicializar(0, _codCronogramaTexto, consecutivoReal, _cronogramaFecha, msg, cronograma, categoriaPago, true);
                PagoPrestacion pagoPrestacion = pagoPensionadoDetPrc.EjecutarEmbargos(pagoListaEmbargos);

                ConstruirArchivo(pagoPrestacion, consecutivoReal);
            }

            _peticionBD.CambiarEstado(_codPeticionPadre, enumPeticionEstado.Terminado, "Archivo Terminado");
        }

        #endregion

        #region Procesar Pagos Cooperativas

        private void ProcesarPagosCooperativas(Cronograma_MFM cronograma)
        {
            List<PagoPensionadoCooperativa_MFM> pagoListaCooperativas = _cronogramaBD.CargarPagoPensionadoCooperativa(cronograma.CODCRONOGRAMA, "A");

            if (pagoListaCooperativas == null || !pagoListaCooperativas.Any())
            {
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "No hay cooperativas para reportar asociados al cronograma " + _codCronogramaTexto + ". Reporte Terminado.");
                return;
            }

            using (PagoPensionadoDetPrc pagoPensionadoDetPrc = new PagoPensionadoDetPrc(Motor))
            {
                // As with garnishments, consecutive 0 gives one unsuffixed file for all
                // cooperative payments.
                int consecutivoReal = 0;
                string msg = "Pago Pensionados Cooperativas: CodCronograma = " + _codCronogramaTexto + ".";
                string categoriaPago = "PAGPENCAM_COO";

                pagoPensionadoDetPrc.Inicializar(0, _codCronogramaTexto, consecutivoReal, _cronogramaFecha, msg, cronograma, categoriaPago, true);
                PagoPrestacion pagoPrestacion = pagoPensionadoDetPrc.EjecutarCooperativas(pagoListaCooperativas);

                ConstruirArchivo(pagoPrestacion, consecutivoReal);
            }

            _peticionBD.CambiarEstado(_codPeticionPadre, enumPeticionEstado.Terminado, "Archivo Terminado");
        }

        #endregion

        #region Generar Archivo

        public void ConstruirArchivo(PagoPrestacion pagoPrestacion, int consecutivo)
        {
            // A positive consecutive adds a suffix, so 3 gives "PagoPensionadoArchivo_3" and 0
            // gives "PagoPensionadoArchivo"; both names are built the same way.
            string nombreArchivo = $"PagoPensionadoArchivo{(consecutivo > 0 ? $"_{consecutivo}": "")}";
            string nombreArchivoOri = $"PagoPensionadoArchivo{(consecutivo > 0 ? $"_{consecutivo}" : "")}";

            var sb = new StringBuilder();

            string data = JsonConvert.SerializeObject(pagoPrestacion);

            // The JSON is wrapped as UTF-8 content and read back synchronously, so retorno holds
            // the same serialized text.
            var stringContent = new StringContent(data, Encoding.UTF8, "application/json");
            string retorno = AsyncUtil.RunSync(() => stringContent.ReadAsStringAsync());

            sb.Append(retorno);

            // The order is required: start generation, write the single line, finish, and only
            // then insert the flat file with extension "json" under the current request.
            _herramientasReportes.inicializarGeneracionArchivo(nombreArchivo, nombreArchivoOri, _archivoBase);

            _herramientasReportes.EscribirLinea(sb, true, false);

            _herramientasReportes.TerminarGeneracionArchivo();
            _herramientasReportes.InsertarArchivoPlano(_archivoBase, _codPeticion,"json");

            // Only child requests are closed here; the parent is closed by the calling method
            // after all files exist.
            if (!(_codPeticion == _codPeticionPadre))
                _peticionBD.CambiarEstado(_codPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
        }
        #endregion

        #endregion
    }
}
