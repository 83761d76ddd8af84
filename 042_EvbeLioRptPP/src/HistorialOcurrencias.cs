/*
 * Exports a semicolon-separated history of linkage details (VINCULACIONDET_TPP rows), joined to
 * their occurrence, occurrence state, governing dependency, company position, hiring level and
 * employee. Rows are filtered by a date window and an inclusive occurrence-code range. Inicializar
 * must run first: it stores the request's parameter XML, request code and the two output flags,
 * and marks the request as in process. Ejecutar then opens its own connection, writes a header
 * line and reads the four Param values through ResultadoParametro. It streams each query row as a
 * line through HerramientasReportes and records progress and the final state on the request
 * through PeticionBD. Failures are caught, logged and stored as the request's Error state instead
 * of being thrown.
 */
using System;
using System.Data;
using System.Text;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// The connection, helpers and request settings live in fields, so Inicializar, Ejecutar and
    /// ErrorControlado share them across calls.
    /// </summary>
    public class HistorialOcurrencias : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Assigned inside Ejecutar's using statement so that the finally block can still reach and
        /// close it after an exception.
        /// </summary>
        private IDbConnection cnBD;
        private HerramientasReportes prcHerramientas;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Request whose state every CambiarEstado call updates; it is set only by Inicializar.
        /// </summary>
        private Int64 CodPeticion;
        /// <summary>
        /// When true, every written line, the header included, is passed through
        /// ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Only forwarded, to inicializarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        private bool bArchivoBase;
        /// <summary>
        /// Parsed again on every ResultadoParametro call, so it must hold the request XML before
        /// Ejecutar runs.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// The bdPeticion built here is replaced by a new one when Inicializar runs.
        /// </summary>
        public HistorialOcurrencias(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Object-taking overload; the argument is ignored and the parameterless export runs.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Reads Params by position: 0 is the start date, 1 the end date, 2 the first occurrence
        /// code and 3 the last occurrence code.
        /// </summary>
        public void Ejecutar()
        {
            string stpEscribirArchivo = "HistorialOcurrencias";
            string fileName = "Historial_TPP";

            StringBuilder sbLinea = new StringBuilder();
            decimal numRegistros = 0;
            var PuntoComa = ";";
            DateTime dtFechaIni;
            DateTime dtFechaFin;
            var isCodOcurrenciaIni = default(decimal);
            decimal codOcurrenciaFin;
            var lineCounter = default(long);
            IDbCommand dtCommand;
            IDataReader dtReader;

            try
            {

                // The using statement disposes the connection, and the finally block also closes
                // it if it is still open.
                using (IDbConnection tempCon = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Called before the first EscribirLinea, and the header and rows follow in
                    // that order.
                    prcHerramientas.inicializarGeneracionArchivo(stpEscribirArchivo, fileName, bArchivoBase);
                    sbLinea.Clear();
                    sbLinea.Append("Numero Documento" + PuntoComa);
                    sbLinea.Append("Empleado" + PuntoComa);
                    sbLinea.Append("Codigo Ocurrencia" + PuntoComa);
                    sbLinea.Append("Estado Ocurrecia" + PuntoComa);
                    sbLinea.Append("Codigo Dependencia" + PuntoComa);
                    sbLinea.Append("Dependencia" + PuntoComa);
                    sbLinea.Append("Codigo Cargo Empresa" + PuntoComa);
                    sbLinea.Append("Cargo Empresa" + PuntoComa);
                    sbLinea.Append("Nivel Contratacion" + PuntoComa);
                    sbLinea.Append("Fecha Inicial" + PuntoComa);
                    // The header's last column has no trailing separator, while every data line
                    // below ends with one.
                    sbLinea.Append("Fecha Final");
                    if (bCterEspeciales)
                    {
                        sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                    }

                    // Only the header uses the overload that takes and returns lineCounter; detail
                    // lines pass 0L and ignore the result.
                    lineCounter = prcHerramientas.EscribirLinea(sbLinea, true, true, lineCounter);
                    // Param 0 comes back as a DateTime when its TipoDato is F and as a string
                    // otherwise; either way it is turned to text and parsed again with
                    // DateTime.Parse.
                    dtFechaIni = DateTime.Parse(ResultadoParametro(0).ToString());
                    // Adding one day makes the exclusive upper bound take in rows dated on the last requested day at
                    // any time of day. For example, an end of 2020/03/31 becomes 2020/04/01 00:00.
                    dtFechaFin = DateTime.Parse(ResultadoParametro(1).ToString()).AddDays(1);
                    // The codes are parsed as decimals, so a non-numeric Valor throws
                    // FormatException, which the catch records as the request's Error.
                    isCodOcurrenciaIni = decimal.Parse(ResultadoParametro(2).ToString());
                    codOcurrenciaFin = decimal.Parse(ResultadoParametro(3).ToString());
                    using (IDbCommand dbCommand = dtCommand = Motor.CrearCommand(cnBD))
                    {
                        // A detail is kept when it starts inside the window, ends inside it, or
                        // started on or before the window start and is still open with FECHAFIN
                        // null. Codes match inclusively through BETWEEN. The Dependencia columns
                        // come from DependenciaGobiernaXTipo_FREO applied to the occurrence's
                        // dependency, not from D itself. Rows are sorted by code, newest start
                        // first. Example: for 2020/03/01 to 2020/03/31, a detail running
                        // 2020/02/10 to 2020/03/15 is kept because of its end date.
                        dtCommand.CommandText = @"
                                       SELECT EM.NUMDOCUMENTO,
                                              EM.EMPLEADO,
                                              CD.CODOCURRENCIA,
                                              EO.ESTADOOCURRENCIA,
                                              DEP.CODDEPENDENCIA,
                                              DEP.DEPENDENCIA,
                                              CE.CODCARGOEMPRESA,
                                              CE.CARGOEMPRESA,
                                              NC.NIVELCONTRATACION,
                                              VD.FECHAINI,
                                              VD.FECHAFIN
                                       FROM  VINCULACIONDET_TPP VD        
                                       INNER JOIN CARGODEPOCURRENCIA_TEO CD ON CD.CODOCURRENCIA = VD.CODOCURRENCIA
                                       INNER JOIN DEPENDENCIA_TEO D ON  CD.CODDEPENDENCIA=D.CODDEPENDENCIA
                                       INNER JOIN DEPENDENCIA_TEO DEP ON DependenciaGobiernaXTipo_FREO(D.CODDEPENDENCIA, 4)= DEP.CODDEPENDENCIA 
                                       INNER JOIN ESTADOOCURRENCIA_TEO EO  ON CD.CODESTADOOCURRENCIA=EO.CODESTADOOCURRENCIA
                                       INNER JOIN CARGOEMPRESA_TPP CE ON CD.CODCARGOEMPRESA=CE.CODCARGOEMPRESA
                                       INNER JOIN EMPLEADO_VIPP EM ON VD.CODEMPLEADO =EM.CODEMPLEADO
                                       INNER JOIN NIVELCONTRATACION_TPP NC ON NC.CODNIVELCONTRATACION=VD.CODNIVELCONTRATACION
                                       INNER JOIN VINCULACION_TPP VN ON VN.NUMVINCULACION=VD.NUMVINCULACION
                                       INNER JOIN CARGODEPOCURRENCIA_TEO  HIS ON HIS.NUMVINCULACION=VD.NUMVINCULACION AND  HIS.CODOCURRENCIA=CD.CODOCURRENCIA
                                       WHERE (VD.FECHAINI >= " + Motor.CrearParam(dtCommand, "FechaInicial", dtFechaIni) + " AND VD.FECHAINI < " + Motor.CrearParam(dtCommand, "FechaFinal", dtFechaIni) + @" OR 
                                              VD.FECHAFIN >= " + Motor.NombreParam("FechaInicial") + " AND VD.FECHAFIN < " + Motor.NombreParam("FechaFinal") + @" OR
                                              (VD.FECHAINI <= " + Motor.NombreParam("FechaInicial") + @" AND VD.FECHAFIN IS NULL)) AND 
                                             CD.CODOCURRENCIA BETWEEN " + Motor.CrearParam(dtCommand, "CodOcurrenciaInicial", isCodOcurrenciaIni) + " AND " + Motor.CrearParam(dtCommand, "CodOcurrenciaFinal", codOcurrenciaFin) + @"
                                       ORDER BY CD.CODOCURRENCIA, VD.FECHAINI DESC ";
                        // Each named parameter created in the SQL text is given its value here;
                        // FechaFinal receives dtFechaFin, the day-after bound computed above.
                        Motor.ValorParam(dtCommand, "FechaInicial", dtFechaIni);
                        Motor.ValorParam(dtCommand, "FechaFinal", dtFechaFin);
                        Motor.ValorParam(dtCommand, "CodOcurrenciaInicial", isCodOcurrenciaIni);
                        Motor.ValorParam(dtCommand, "CodOcurrenciaFinal", codOcurrenciaFin);
                        using (dtReader = dtCommand.ExecuteReader())
                        {
                            while (dtReader.Read())
                            {
                                // The count decides below whether the file is finished and stored.
                                numRegistros += 1;
                                // Column 9 (FECHAINI) is unboxed directly, so a null start date
                                // throws InvalidCastException and the run ends in the Error state.
                                DateTime FechaInicio = (DateTime)(dtReader.GetValue(9));
                                // FECHAFIN is null for open linkages, and it is then written as an
                                // empty field.
                                DateTime? FechaFin = (DateTime?)null;
                                if (dtReader.GetValue(10) != DBNull.Value)
                                {
                                    FechaFin = (DateTime?)(dtReader.GetValue(10));
                                }

                                sbLinea.Clear();
                                sbLinea.Append(dtReader.GetValue(0)?.ToString() + PuntoComa);
                                sbLinea.Append(dtReader.GetValue(1)?.ToString() + PuntoComa);
                                sbLinea.Append(dtReader.GetValue(2)?.ToString() + PuntoComa);
                                sbLinea.Append(dtReader.GetValue(3)?.ToString() + PuntoComa);
                                sbLinea.Append(dtReader.GetValue(4)?.ToString() + PuntoComa);
                                sbLinea.Append(dtReader.GetValue(5)?.ToString() + PuntoComa);
                                sbLinea.Append(dtReader.GetValue(6)?.ToString() + PuntoComa);
                                sbLinea.Append(dtReader.GetValue(7)?.ToString() + PuntoComa);
                                sbLinea.Append(dtReader.GetValue(8)?.ToString() + PuntoComa);
                                // ToShortDateString follows the current culture, so the date
                                // layout depends on the machine that runs the report.
                                sbLinea.Append(FechaInicio.ToShortDateString() + PuntoComa);
                                sbLinea.Append((FechaFin.HasValue ? FechaFin.Value.ToShortDateString() : string.Empty) + PuntoComa);
                                if (bCterEspeciales)
                                {
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                }

                                prcHerramientas.GenerarNodoGuia(dtReader);
                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0L);
                            }
                        }
                    }

                    // With zero rows the file is neither finished nor inserted, yet the request
                    // still ends as Terminado below.
                    if (numRegistros > decimal.Zero)
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        prcHerramientas.TerminarGeneracionArchivo();
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV");
                    }

                    // Both the empty and the non-empty cases reach this point; only an exception
                    // leaves the request in Error instead.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

            }
            catch (Exception exp)
            {

                // The exception is not rethrown: it is logged, and its full text becomes the
                // request's Error message.
                UtilHG.EventoCatch(exp);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, exp.ToString());

            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }


        }

        /// <summary>
        /// Writes the message as one more line of the output through the same line writer.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            StringBuilder linea = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(linea, true, false, 0L);
        }

        /// <summary>
        /// Must be called before Ejecutar. It stores the request settings, creates a fresh
        /// PeticionBD and sets the request to Proceso with "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }


        /// <summary>
        /// Reloads sParamXML and takes the iIndex-th Param under Params of the first
        /// PeticionReporte element. Cod must parse as a decimal or the call throws. TipoDato F
        /// returns a DateTime parsed exactly as yyyy/MM/dd, so 2020/03/31 works and 31/03/2020
        /// throws; any other type returns Valor as a string. An index past the last Param gives a
        /// null node and a NullReferenceException.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal result = default(decimal);
            System.Xml.XmlDocument _XmlDocument = new System.Xml.XmlDocument();
            _XmlDocument.LoadXml(sParamXML);
            System.Xml.XmlNode _XmlNode = _XmlDocument.GetElementsByTagName("PeticionReporte")[0];
            System.Xml.XmlNode xnlParam = _XmlNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            result = decimal.Parse(xnlParam.SelectSingleNode("Cod").InnerText);
            var vTipoDato = xnlParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (vTipoDato == "F")
                return DateTime.ParseExact(xnlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            return xnlParam.SelectSingleNode("Valor").InnerText.ToString();
        }

    }
}
