/*
 * Writes a two-line comma-separated text file for one request, stores it through
 * HerramientasReportes and reports progress on the request record. Inicializar stores the XML and
 * the two flags. Ejecutar reads the start date from parameter 0 and builds both lines from fixed
 * fields plus that date and today's date. It then starts, writes, finishes and inserts the file
 * through HerramientasReportes, in that order.
 */
using System;
using System.Text;
using System.Xml;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
// using EvbeLio.HG.Modelo.Entidad; (no part declares this namespace)
using System.Data.Common;

namespace EvbeLio.Rpt.CL
{
    public class ControlComprobantes : BaseBD, IArchivosPLanos
    {

        #region Atributos

        HerramientasReportes prcHerramientas;
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        long CodPeticion;
        /// <summary>
        /// Request XML; Inicializar must set it before Ejecutar calls ResultadoParametro.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// Field separator placed between fields; the last field of each line has none after it.
        /// </summary>
        string sSeparador = ",";
        /// <summary>
        /// Copies of the Inicializar flags. bCterEspeciales turns on character replacement per
        /// line. bArchivoBase is passed to HerramientasReportes when the file is started and when
        /// it is inserted.
        /// </summary>
        bool bCterEspeciales = false;
        bool bArchivoBase = false;
        #endregion

        #region Constructor

        public ControlComprobantes(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
        }
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        public void Ejecutar()
        {
            string strCategoria = "ControlDeComprobantes";
            string strOrigenDatos = "ControlComprobantes";
            StringBuilder sb = new StringBuilder();

            long lintlinea = 0;
            DateTime dtFechaIni;
            decimal dContador = 0;

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            try
            {

                // The connection is disposed when the block ends, whether it succeeds or fails.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(strCategoria, strOrigenDatos, bArchivoBase);

                    #region Parametros Reporte
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");
                    sb.Clear();

                    // Parameter 0 must have TipoDato F; a text value fails the DateTime cast, and
                    // the request is cancelled.
                    dtFechaIni = (DateTime)ResultadoParametro(0);
                    
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");
                    sb.Clear();

                    dContador = dContador + 1;
                    if (dContador == 1 || dContador % 500 == 0)
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dContador.ToString());

                    // Line layout: 1, 120, 1, start date as dd/MM/yyyy, start year and month as
                    // yyyyMM, V, today, NOMHUMANO, today. Only the second field differs between
                    // the two lines, 120 here and 121 below.
                    sb.Append("1" + sSeparador);
                    sb.Append("120" + sSeparador);
                    sb.Append("1" + sSeparador);
                    sb.Append(dtFechaIni.ToString("dd/MM/yyyy") + sSeparador);
                    sb.Append(dtFechaIni.ToString("yyyyMM") + sSeparador);
                    sb.Append("V" + sSeparador);
                    // Today's date comes from the local clock at the moment each line is built.
                    sb.Append(DateTime.Now.ToString("dd/MM/yyyy") + sSeparador);
                    sb.Append("NOMHUMANO" + sSeparador);
                    sb.Append(DateTime.Now.ToString("dd/MM/yyyy"));

                    // Replacement runs on the finished line, just before it is written.
                    if (bCterEspeciales)
                        sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                    // EscribirLinea returns the updated line counter, which is passed into the
                    // next call.
                    lintlinea = prcHerramientas.EscribirLinea(sb, true, false, lintlinea);
                    sb.Clear();

                    sb.Append("1" + sSeparador);
                    sb.Append("121" + sSeparador);
                    sb.Append("1" + sSeparador);
                    sb.Append(dtFechaIni.ToString("dd/MM/yyyy") + sSeparador);
                    sb.Append(dtFechaIni.ToString("yyyyMM") + sSeparador);
                    sb.Append("V" + sSeparador);
                    sb.Append(DateTime.Now.ToString("dd/MM/yyyy") + sSeparador);
                    sb.Append("NOMHUMANO" + sSeparador);
                    sb.Append(DateTime.Now.ToString("dd/MM/yyyy"));

                    if (bCterEspeciales)
                        sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                    lintlinea = prcHerramientas.EscribirLinea(sb, true, false, lintlinea);
                    #endregion

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Terminar Generacion de Archivo");
                    // The file must be finished before InsertarArchivoPlano stores it.
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertar Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

            }
            catch (Exception ex)
            {
                // Any failure, including a bad parameter, is logged and marks the request
                // Cancelado with the exception text. A failure before InsertarArchivoPlano means
                // no file is stored.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Cancelado, ex.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }
        /// <summary>
        /// Besides storing the XML and the request code, copies both flags into fields for Ejecutar
        /// and marks the request as in process.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Same lookup as in AplicarPresupuestoV2: the zero-based Param under the first
        /// PeticionReporte/Params. It returns a DateTime parsed with yyyy/MM/dd when TipoDato is F,
        /// otherwise the Valor text.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValor;
            string strTipoDato;

            XmlDocument xmlParam = new XmlDocument();
            xmlParam.LoadXml(sParamXML);
            XmlNode nodReportePeticion = xmlParam.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodParam = nodReportePeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iCod = decimal.Parse(nodParam.SelectSingleNode("Cod").InnerText);
            strTipoDato = nodParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (strTipoDato == "F")
                oValor = DateTime.ParseExact(nodParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = nodParam.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }
        #endregion

    }
}
