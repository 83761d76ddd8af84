/*
 * Exports a semicolon-separated list of employees with linkages in state 1 that entered the
 * company within a date window and still hold open fund affiliations. People whose count of open
 * affiliations exceeds a given maximum are left out. Ejecutar writes a company line taken from
 * empresa_tpp and a column header, then one line per employee-fund row, updating the request's
 * progress every 500 rows. After the rows, SobreEscribir receives 1L and the row count. The file
 * is finished and inserted as CSV only when rows came back. The request ends Terminado unless an
 * exception sets Error.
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
    /// Same setup order as the other reports: Inicializar stores the request settings, and Ejecutar
    /// reads them.
    /// </summary>
    public class InformacionAfiliacionFondos : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Set inside the using statement so that the finally block can close it after an
        /// exception.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        private Int64 CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        private string sParamXML = "";


        public InformacionAfiliacionFondos(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Params by position: 0 and 1 bound FechaIngresoEmpresa, and 2 is the maximum number of
        /// open funds.
        /// </summary>
        public void Ejecutar()
        {
            string stpEscribirArchivo = "InformacionAfiliacionFondos";
            string fileName = "InformacionAfiliacionFondos";
            StringBuilder sbLinea = new StringBuilder();
            decimal numRegistros = 0;
            string PuntoComa = ";";
            IDbCommand dtCommand;
            IDataReader dtReader;
            IDbCommand dtCommand2;
            IDataReader dtReader2;
            long lineCounter = 0L;
            // Read from the FormatoFechaCorto app setting, with dd/MM/yyyy as the default; it
            // formats the generation date and both row dates.
            var patternDateTimeShort = UtilHG.LeerAppSettings("FormatoFechaCorto", "dd/MM/yyyy");
            try
            {

                {
                    using (IDbConnection tempCon = cnBD = Motor.CrearConnection())
                    {
                        cnBD.Open();
                        prcHerramientas.inicializarGeneracionArchivo(stpEscribirArchivo, fileName, bArchivoBase);
                        // The command is created without a connection and attached to cnBD before
                        // it runs.
                        using (IDbCommand cmdEncabezado = dtCommand = Motor.CrearCommand())
                        {
                            sbLinea = new StringBuilder();
                            // Reads the company with codempresa 1 together with the database's
                            // current time; if no row matches, no company line is written.
                            cmdEncabezado.CommandText = "select emp.empresa, emp.nitempresa," + Motor.Sql.Now() + " from empresa_tpp emp where emp.codempresa = 1";
                            cmdEncabezado.Connection = cnBD;
                            using (dtReader = cmdEncabezado.ExecuteReader())
                            {
                                while (dtReader.Read())
                                {
                                    sbLinea.Remove(0, sbLinea.Length);
                                    sbLinea.Append(dtReader.GetValue(0)?.ToString() + PuntoComa);
                                    sbLinea.Append("NIT EMPRESA: " + dtReader.GetValue(1)?.ToString() + PuntoComa);
                                    // The database time is turned to text and parsed back with
                                    // DateTime.Parse before it is formatted.
                                    sbLinea.Append("FECHA GENERACION: " + DateTime.Parse(dtReader.GetValue(2).ToString()).ToString(patternDateTimeShort));
                                    // Closes the company line with LPad of "|" to 15 using '|',
                                    // the same width later given to SobreEscribir for the count.
                                    sbLinea.Append(PuntoComa + Funcion.LPad("|", 15, '|'));
                                    if (bCterEspeciales)
                                    {
                                        sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                    }
                                    prcHerramientas.GenerarNodoGuia(dtReader);
                                    // Only the company line goes through the EscribirLinea
                                    // overload that carries lineCounter.
                                    lineCounter = prcHerramientas.EscribirLinea(sbLinea, true, true, lineCounter);
                                }
                            }
                        }
                        using (IDbCommand dbCommand2 = dtCommand2 = Motor.CrearCommand(cnBD))
                        {
                            // Keeps affiliations with no disaffiliation date on state-1 linkages
                            // whose FechaIngresoEmpresa lies between the two dates, inclusive.
                            // NumFondos counts, per document number, the rows joining open
                            // affiliations and state-1 linkages, and HAVING drops people whose
                            // count exceeds NumeroFon. Example: with NumeroFon 2, a person with
                            // three such rows is excluded, while a person with two keeps both
                            // lines. Rows are sorted by surnames, then given names.
                            dtCommand2.CommandText = "SELECT\tEmp.NumDocumento NumDocumento,\tEmp.Empleado Empleado,\tv.FechaCreacion FechaCreacion,\tft.FondoTipo TipoFondo,\tte.Tercero NombreFondo,\tfe.FechaAfiliacion FechaAfiliacionFondo,(SELECT COUNT(fe.CodEmpleado) FROM Empleado_Tpp e2 INNER JOIN Vinculacion_Tpp v ON e2.CodEmpleado = v.CodEmpleado\tINNER JOIN Fondoxempleado_Tpp fe On e2.Codempleado = fe.Codempleado WHERE fe.Fechadesafiliacion IS NULL AND v.Codvinculacionestado = 1\tAND e2.NumDocumento=e.NumDocumento) AS NumFondos FROM Empleado_Tpp e INNER JOIN Empleado_Vipp emp ON e.Codempleado = emp.Codempleado INNER JOIN Vinculacion_Tpp v ON e.Codempleado = v.Codempleado INNER JOIN Fondoxempleado_Tpp fe ON e.Codempleado = fe.Codempleado INNER JOIN Fondotipo_Tpp ft ON fe.Codfondotipo = ft.Codfondotipo INNER JOIN Terceros_Tcl te ON fe.Codfondo = te.Codtercero WHERE fe.Fechadesafiliacion IS NULL AND v.Codvinculacionestado = 1 AND v.FechaIngresoEmpresa BETWEEN " + Motor.CrearParam(dtCommand2, "FechaIni", DbType.Date, 0) + " And " + Motor.CrearParam(dtCommand2, "FechaFin", DbType.Date, 0) + " group by Emp.NumDocumento,Emp.Empleado,v.FechaCreacion,ft.FondoTipo,te.Tercero,fe.FechaAfiliacion,e.NumDocumento,e.Apellido1,e.Apellido2,e.Nombre1,e.Nombre2  having(SELECT COUNT(fe.CodEmpleado)  FROM Empleado_Tpp e2 INNER JOIN Vinculacion_Tpp v ON e2.CodEmpleado = v.CodEmpleado  INNER JOIN Fondoxempleado_Tpp fe On e2.Codempleado = fe.Codempleado  WHERE fe.Fechadesafiliacion IS NULL  AND v.Codvinculacionestado = 1 AND e2.NumDocumento = e.NumDocumento) <= " + Motor.CrearParam(dtCommand2, "NumeroFon", DbType.UInt16, 0) + " ORDER BY e.Apellido1,e.Apellido2,e.Nombre1,e.Nombre2";
                            // Dates come from ResultadoParametro, as a DateTime when the Param's
                            // TipoDato is F and as a string otherwise.
                            Motor.ValorParam(dtCommand2, "FechaIni", ResultadoParametro(0));
                            Motor.ValorParam(dtCommand2, "FechaFin", ResultadoParametro(1));
                            Motor.ValorParam(dtCommand2, "NumeroFon", ResultadoParametro(2));

                            using (dtReader2 = dtCommand2.ExecuteReader())
                            {
                                // The column header is written only after the query succeeds, so a
                                // failing query leaves just the company line.
                                sbLinea.Clear();
                                sbLinea.Append("NUMDOCUMENTO" + PuntoComa);
                                sbLinea.Append("EMPLEADO" + PuntoComa);
                                sbLinea.Append("FECHACREACION" + PuntoComa);
                                sbLinea.Append("TIPOFONDO" + PuntoComa);
                                sbLinea.Append("NOMBREFONDO" + PuntoComa);
                                sbLinea.Append("FECHAAFILIACIONFONDO" + PuntoComa);
                                sbLinea.Append("NUMFONDOS");
                                prcHerramientas.GenerarNodoGuia(dtReader2);
                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0L);
                                while (dtReader2.Read())
                                {
                                    numRegistros += 1;
                                    // Progress is recorded on the first row and then on every
                                    // 500th: rows 1, 500, 1000 and so on.
                                    if (numRegistros == decimal.One || numRegistros % new decimal(500) == decimal.Zero)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + numRegistros.ToString());
                                    sbLinea.Clear();
                                    sbLinea.Append(dtReader2.GetValue(0)?.ToString() + PuntoComa);
                                    sbLinea.Append(dtReader2.GetValue(1).ToString() + PuntoComa);
                                    // Columns 2 and 5 are parsed back from text; DBNull turns into
                                    // empty text, which DateTime.Parse rejects, ending the run in
                                    // Error.
                                    sbLinea.Append(DateTime.Parse(dtReader2.GetValue(2).ToString()).ToString(patternDateTimeShort) + PuntoComa);
                                    sbLinea.Append(dtReader2.GetValue(3).ToString() + PuntoComa);
                                    sbLinea.Append(dtReader2.GetValue(4).ToString() + PuntoComa);
                                    sbLinea.Append(DateTime.Parse(dtReader2.GetValue(5).ToString()).ToString(patternDateTimeShort) + PuntoComa);
                                    sbLinea.Append(dtReader2.GetValue(6).ToString());
                                    if (bCterEspeciales)
                                    {
                                        sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                    }

                                    prcHerramientas.GenerarNodoGuia(dtReader2);
                                    prcHerramientas.EscribirLinea(sbLinea, true, false, 0L);
                                }
                            }
                        }

                        // Runs even when no rows came back, passing "Cantidad: 0".
                        prcHerramientas.SobreEscribir(1L, Funcion.LPad("Cantidad: " + numRegistros.ToString(), 15, ' '));
                        // The file is finished and inserted only when at least one row was
                        // written.
                        if (numRegistros > decimal.Zero)
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                            prcHerramientas.TerminarGeneracionArchivo();
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                            prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV");
                        }

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
            }
            catch (Exception exp)
            {

                // Not rethrown: the exception is logged and its full text is stored as the
                // request's Error message.
                UtilHG.EventoCatch(exp);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, exp.ToString());

            }
            finally
            {
                // Closes the connection if it is still open, including after an exception.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }


        }

        /// <summary>
        /// Writes the message as one line through the same writer.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            StringBuilder linea = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(linea, true, false, 0L);
        }

        /// <summary>
        /// Must precede Ejecutar. It stores the settings, replaces bdPeticion and sets the request
        /// to Proceso with "Iniciando...".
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
        /// Reloads sParamXML each call. For the iIndex-th Param, TipoDato F gives a DateTime from
        /// the exact yyyy/MM/dd format, and anything else gives Valor as a string. Cod must parse
        /// as a decimal.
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
            else
                return xnlParam.SelectSingleNode("Valor").InnerText.ToString();
        }

    }
}
