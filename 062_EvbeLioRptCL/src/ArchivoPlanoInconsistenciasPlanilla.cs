/*
 * Writes a semicolon-separated CSV of validation findings for one process. It finds the stored API
 * log whose process code is the first request parameter, deserializes that log's JSON response and
 * writes one line per company error, contributor error and warning. Inicializar must run first to
 * supply the XML, request code and flags. The file is closed and inserted only if at least one
 * line after the header was written. Without an exception the request ends as Terminado, with or
 * without a file. The nested classes define the JSON shape.
 */
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Turns one process's stored validation response into a downloadable inconsistencies file for
    /// a request.
    /// </summary>
    public class ArchivoPlanoInconsistenciasPlanilla : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Opens, writes, closes and inserts the output file.
        /// </summary>
        HerramientasReportes prcHerramientas;
        
        /// <summary>
        /// Reports request state; Inicializar replaces the constructor's instance.
        /// </summary>
        PeticionBD bdPeticion;
        /// <summary>
        /// Request code set by Inicializar and used for state changes and file insertion.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// Parameter XML, parsed again on each ResultadoParametro call.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// When true, data lines go through ReemplazarCaracteresEspeciales. The header and the
        /// warnings heading are written without it.
        /// </summary>
        bool bCterEspeciales = false;
        bool bArchivoBase = false;
        string sReemplazo = "";

        public ArchivoPlanoInconsistenciasPlanilla(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(this.Motor);
            bdPeticion = new PeticionBD(this.Motor);
        }
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }
        /// <summary>
        /// Runs the whole file generation; every exception is caught and recorded as an Error
        /// state.
        /// </summary>
        public void Ejecutar()
        {
            string NombreArchivo = "ArchivoPlanoInconsistenciasPlanilla";
            string NombreTabla = "PROCESOAPILOGS_TIH";
            string sPuntoComa = ";";
            decimal contador = 0;
            StringBuilder SB;

            try
            {
                prcHerramientas.inicializarGeneracionArchivo(NombreArchivo, NombreTabla, bArchivoBase);

                SB = new StringBuilder();

                // Six header columns with no trailing semicolon on the last. Data rows end each
                // field with one, so they carry an extra empty column.
                SB.Append("IDENTIFICACION" + sPuntoComa);
                SB.Append("AUTOCORRECCION" + sPuntoComa);
                SB.Append("CAMPO INICIAL" + sPuntoComa);
                SB.Append("CAMPO FINAL" + sPuntoComa);
                SB.Append("LINEA" + sPuntoComa);
                SB.Append("DESCRIPCION");
                
                prcHerramientas.EscribirLinea(SB, true, false, 0);


                long codProceso = 0;
                // If the first parameter is not a whole number, TryParse leaves codProceso at 0
                // and the lookup searches for process 0.
                long.TryParse(this.ResultadoParametro(0).ToString(), out codProceso);

                HGContexto contexto = new HGContexto(Motor);
                // Takes the first matching log or null. With none, only the header is written,
                // nothing is inserted and the request is still marked Terminado.
                ProcesoApiLogs_TIH logProceso = contexto.ProcesoApiLogs_TIH.FirstOrDefault(x => x.CODPROCESO == codProceso);
                if (logProceso != null)
                {
                    // A null ValidacionPlanillas in the JSON makes the foreach throw, which ends
                    // in the Error state.
                    ApiResponsePlanilla respuesta = JsonConvert.DeserializeObject<ApiResponsePlanilla>(logProceso.RESPUESTA);

                    foreach (ValidacionPlanilla validacion in respuesta.ValidacionPlanillas)
                    {
                        // For each validation, company errors come first, then contributor errors,
                        // then warnings.
                        if (validacion.ErroresEmpresaPlanilla != null && validacion.ErroresEmpresaPlanilla.Count > 0)
                        {
                            foreach (ErroresCotizantePlanilla err in validacion.ErroresEmpresaPlanilla)
                            {
                                contador = contador + 1;
                                SB.Clear();
                                SB.Append(err.Identificacion + sPuntoComa);
                                SB.Append(err.Autocorreccion + sPuntoComa);
                                SB.Append(err.CampoInicial + sPuntoComa);
                                SB.Append(err.CampoFinal + sPuntoComa);
                                SB.Append(err.Linea + sPuntoComa);
                                SB.Append(err.Descripcion + sPuntoComa);
                                if (bCterEspeciales)
                                    SB = prcHerramientas.ReemplazarCaracteresEspeciales(SB);
                                prcHerramientas.EscribirLinea(SB, true, false, 0);
                            }
                        }

                        if (validacion.ErroresCotizantePlanilla != null && validacion.ErroresCotizantePlanilla.Count > 0)
                        {
                            foreach (ErroresCotizantePlanilla err in validacion.ErroresCotizantePlanilla)
                            {
                                contador = contador + 1;
                                SB.Clear();
                                SB.Append(err.Identificacion + sPuntoComa);
                                SB.Append(err.Autocorreccion + sPuntoComa);
                                SB.Append(err.CampoInicial + sPuntoComa);
                                SB.Append(err.CampoFinal + sPuntoComa);
                                SB.Append(err.Linea + sPuntoComa);
                                SB.Append(err.Descripcion + sPuntoComa);
                                if (bCterEspeciales)
                                    SB = prcHerramientas.ReemplazarCaracteresEspeciales(SB);
                                prcHerramientas.EscribirLinea(SB, true, false, 0);
                            }
                        }

                        // Warnings get a plain heading line before their rows, and that heading
                        // also counts toward contador.
                        if (validacion.AdvertenciasPlanilla != null && validacion.AdvertenciasPlanilla.Count > 0)
                        {
                            contador = contador + 1;
                            SB.Clear();
                            SB.Append("Advertencias planilla");
                            prcHerramientas.EscribirLinea(SB, true, false, 0);

                            foreach (ErroresCotizantePlanilla adv in validacion.AdvertenciasPlanilla)
                            {
                                contador = contador + 1;
                                SB.Clear();
                                SB.Append(adv.Identificacion + sPuntoComa);
                                SB.Append(adv.Autocorreccion + sPuntoComa);
                                SB.Append(adv.CampoInicial + sPuntoComa);
                                SB.Append(adv.CampoFinal + sPuntoComa);
                                SB.Append(adv.Linea + sPuntoComa);
                                SB.Append(adv.Descripcion + sPuntoComa);
                                if (bCterEspeciales)
                                    SB = prcHerramientas.ReemplazarCaracteresEspeciales(SB);
                                prcHerramientas.EscribirLinea(SB, true, false, 0);
                            }
                        }
                    }

                    // contador counts every line written after the header. One validation with
                    // only two warnings gives 3, so the file is inserted. At 0, the file is
                    // neither closed nor inserted.
                    if (contador > 0)
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        prcHerramientas.TerminarGeneracionArchivo();
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV");
                    }
                }

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (Exception ex)
            {
                // Logs the exception and stores its full text as the request's Error state.
                UtilHG.EventoCatch(ex);

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
        }
        /// <summary>
        /// Stores the request settings for Ejecutar and sets the request state to "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {

            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(this.Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Returns the iIndex-th Param (zero-based) from PeticionReporte/Params: a DateTime parsed
        /// from yyyy/MM/dd when TipoDato is "F", otherwise the Valor text. Missing nodes or an
        /// index past the end throw.
        /// </summary>
        private object ResultadoParametro(System.Int32 iIndex)
        {
            decimal dcCodigoParametro;
            object oParametro;
            string sTipoDato;

            XmlDocument Documento = new XmlDocument();
            Documento.LoadXml(sParamXML);
            XmlNode raiz = Documento.GetElementsByTagName("PeticionReporte")[0];
            XmlNode rootParams = raiz.SelectSingleNode("Params");
            XmlNode xNodo = rootParams.SelectNodes("Param")[iIndex];

            dcCodigoParametro = Decimal.Parse(xNodo.SelectSingleNode("Cod").InnerText);

            sTipoDato = xNodo.SelectSingleNode("TipoDato").InnerText.ToString();

            if (sTipoDato == "F") //Si es fecha
                oParametro = DateTime.ParseExact(xNodo.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oParametro = xNodo.SelectSingleNode("Valor").InnerText.ToString();
            return oParametro;
        }


        /// <summary>
        /// One finding; this type is used for all three lists, and its six strings fill the six
        /// columns in order.
        /// </summary>
        public class ErroresCotizantePlanilla
        {
            public string Descripcion { get; set; }
            public string Identificacion { get; set; }
            public string Autocorreccion { get; set; }
            public string CampoInicial { get; set; }
            public string CampoFinal { get; set; }
            public string Linea { get; set; }
        }

        /// <summary>
        /// One validated planilla. The count properties are deserialized but not read here; only
        /// the three lists drive output, and any of them may be null.
        /// </summary>
        public class ValidacionPlanilla
        {
            public int CodigoPlanilla { get; set; }
            public int NumeroPlanilla { get; set; }
            public int CantidadErroresCotizante { get; set; }
            public int CantidadErroresEmpresa { get; set; }
            public int CantidadAdvertencias { get; set; }
            public List<ErroresCotizantePlanilla> ErroresCotizantePlanilla { get; set; }
            public List<ErroresCotizantePlanilla> ErroresEmpresaPlanilla { get; set; }
            public List<ErroresCotizantePlanilla> AdvertenciasPlanilla { get; set; }
        }

        /// <summary>
        /// Root of the deserialized JSON. Only ValidacionPlanillas is read.
        /// </summary>
        public class ApiResponsePlanilla
        {
            public string EstadoValidacion { get; set; }
            public List<ValidacionPlanilla> ValidacionPlanillas { get; set; }
        }
    }
}
