/*
 * Produces a semicolon-separated file of pending vacation periods for active employee links and
 * reports progress on a request record as it goes. Inicializar must run first: it stores the XML
 * parameters, the request code and the output flags, and marks the request as starting. Ejecutar
 * then reads four parameters from that XML by position, runs the query, writes a header and one
 * line per row through HerramientasReportes, finishes and stores the file as CSV, and marks the
 * request finished. An exception is logged and turns the request state to error with the exception
 * text, and the connection is closed if still open.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    public class VacacionesPendientesArchivo : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Writes the file lines, replaces special characters when asked and stores the finished
        /// file.
        /// </summary>
        private HerramientasReportes prcHerramientas;

        /// <summary>
        /// Created and opened in Ejecutar and closed in its finally block.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Created in the constructor and again in Inicializar; every status change goes through
        /// it.
        /// </summary>
        private PeticionBD bdPeticion;
        private long CodPeticion;
        /// <summary>
        /// When true, the header and each data line pass through ReemplazarCaracteresEspeciales
        /// before being written.
        /// </summary>
        private bool bCterEspeciales;
        private bool bArchivoBase;
        private UtilHG Funcion;
        /// <summary>
        /// Set by Inicializar; while it is still empty, ResultadoParametro cannot load it as XML,
        /// and Ejecutar reports the request as an error.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// Constructor de la clase VacacionesPendientesArchivo
        /// </summary>
        /// <param name="MotorBD"></param>
        public VacacionesPendientesArchivo(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);

            Funcion = new UtilHG();
        }
        /// <summary>
        /// Metodo Ejecutar que se invoca desde el Thread que se ejecuta
        /// </summary>
        /// <param name="o">Objeto recibido desde el Thread (no se utiliza)</param>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        /// <summary>
        /// Metodo Ejecutar desde la clase que se ejecuta en el thread
        /// </summary>
        public void Ejecutar()
        {
            // The row counter drives the progress updates, and the date pattern gives
            // day/month/year text for the three date columns.
            String sSeparador = ";";
            Decimal iFila = 0;
            String sFormatoFecha = "dd/MM/yyyy";
            try
            {
                cnBD = Motor.CrearConnection();
                prcHerramientas.inicializarGeneracionArchivo("VacacionesPendientesArchivo", "VacacionesPendientesArchivo", bArchivoBase);
                cnBD.Open();
                using (IDbCommand cmdDatosNomina = Motor.CrearCommand(cnBD))
                {
                    // Placeholders {0} to {2} are the truncated day expressions, {3} to {6} are
                    // parameter markers that CrearParam also registers on the command, and {7} is
                    // the concatenation operator, so the cost centre matches as a prefix. Only
                    // links in state 1 whose detail has TIPOREG 2, a start date and a pending
                    // ('P') vacation right are kept, and the employee code range is inclusive.
                    // Inside EXISTS the alias E names ESQUEMAGRUPODET_TCL, not the employee table.
                    // Rows come ordered by cost centre code, employee name and newest period
                    // first.
                    cmdDatosNomina.CommandText = String.Format(
                                                                @"SELECT
                                                    E.NUMDOCUMENTO,
                                                    V.NUMVINCULACION,
                                                    EV.EMPLEADO,
                                                    E.CODEMPLEADO,
                                                    CC.CODCENTROCOSTO,
                                                    CC.CENTROCOSTO,
                                                    VID.CODNIVELCONTRATACION,
                                                    NC.NIVELCONTRATACION,
                                                    V.FECHAINGRESOEMPRESA,
                                                    V.CODCALENDARIO,
                                                    CA.CALENDARIO,
                                                    VD.PERIODO,
                                                    VD.FECHAINI FECHAINIPERIODO,
                                                    VD.FECHAFIN FECHAFINPERIODO,
                                                    {0} DIASDERECHO,
                                                    {1} DIASTOMADOS,
                                                    {2} DIASPENDIENTES
                                                    FROM
                                                    EMPLEADO_TPP E,
                                                    EMPLEADO_VIPP EV,
                                                    VINCULACION_TPP V
                                                    INNER JOIN CALENDARIO_TH CA ON CA.CODCALENDARIO=V.CODCALENDARIO,
                                                    VINCULACIONDET_TPP VID
                                                    INNER JOIN NIVELCONTRATACION_TPP NC ON NC.CODNIVELCONTRATACION=VID.CODNIVELCONTRATACION,
                                                    VACACIONESDERECHO_TCL VD 
                                                    LEFT JOIN 
                                                    VACACIONESDIAS_VICL VT
                                                    ON 
                                                      VD.PERIODO = VT.PERIODO
                                                    AND 
                                                      VD.NUMVINCULACION = VT.NUMVINCULACION,
                                                    CENTROCOSTO_TPP CC
                                                    WHERE
                                                    EV.CODEMPLEADO = E.CODEMPLEADO
                                                    AND V.CODEMPLEADO = E.CODEMPLEADO
                                                    AND V.CODEMPLEADO BETWEEN {3} AND {4}
                                                    AND VID.NUMVINCULACION = V.NUMVINCULACION
                                                    AND VD.NUMVINCULACION = V.NUMVINCULACION
                                                    AND CC.CODCENTROCOSTO = VID.CODCENTROCOSTO
                                                    AND VD.ESTADO = 'P'
                                                    AND VID.FECHAINI IS NOT NULL
                                                    AND V.CODVINCULACIONESTADO = 1
                                                    AND VID.TIPOREG = 2
                                                    AND EXISTS(
                                                     SELECT 'X' FROM ESQUEMAGRUPODET_TCL E
                                                     WHERE
                                                     E.CODESQUEMA = VID.CODESQUEMA
                                                     AND E.CODESQUEMAGRUPO = {5}
                                                    )
                                                    AND VID.CODCENTROCOSTO LIKE {6} {7} '%'
                                                    ORDER BY CC.CODCENTROCOSTO, EV.EMPLEADO, VD.FECHAINI DESC", Motor.Sql.TruncNumeric2("VD.DIAS"), Motor.Sql.TruncNumeric2("(VT.DIASTOMADOSDINERO + VT.DIASTOMADOSTIEMPO)"), Motor.Sql.TruncNumeric2("(VD.DIAS-(VT.DIASTOMADOSDINERO + VT.DIASTOMADOSTIEMPO))"), Motor.CrearParam(cmdDatosNomina, "EmpleadoIni"), Motor.CrearParam(cmdDatosNomina, "EmpleadoFin"), Motor.CrearParam(cmdDatosNomina, "Esquemas"), Motor.CrearParam(cmdDatosNomina, "CentroCosto"), Motor.Sql.Concat());
                    // Parameters are read by position from the request XML: 0 and 1 bound the
                    // employee code range, 2 is the scheme group and 3 the cost centre prefix;
                    // each call loads the XML again.
                    Motor.ValorParam(cmdDatosNomina, "EmpleadoIni", ResultadoParametro(0));
                    Motor.ValorParam(cmdDatosNomina, "EmpleadoFin", ResultadoParametro(1));
                    Motor.ValorParam(cmdDatosNomina, "Esquemas", ResultadoParametro(2));
                    Motor.ValorParam(cmdDatosNomina, "CentroCosto", ResultadoParametro(3));
                    // IDbCommand timeout is given in seconds.
                    cmdDatosNomina.CommandTimeout = 1000;
                    using (IDataReader dr = cmdDatosNomina.ExecuteReader())
                    {
                        // One builder is reused for the header and every row; it is cleared before
                        // each row, and each line ends with a trailing separator.
                        StringBuilder linea = new StringBuilder();
                        linea.Append("Documento" + sSeparador);
                        linea.Append("NumVinculacion" + sSeparador);
                        linea.Append("Empleado" + sSeparador);
                        linea.Append("Código Centro de Costo" + sSeparador);
                        linea.Append("Centro de Costo" + sSeparador);
                        linea.Append("Tipo Contrato" + sSeparador);
                        linea.Append("Fecha Ingreso Empresa" + sSeparador);
                        linea.Append("Calendario" + sSeparador);
                        linea.Append("Periodo" + sSeparador);
                        linea.Append("Fecha Inicial Periodo" + sSeparador);
                        linea.Append("Fecha Final Periodo" + sSeparador);
                        linea.Append("Días Derecho" + sSeparador);
                        linea.Append("Días Tomados" + sSeparador);
                        linea.Append("Días Pendientes" + sSeparador);
                        if (bCterEspeciales)
                            linea = prcHerramientas.ReemplazarCaracteresEspeciales(linea);
                        prcHerramientas.EscribirLinea(linea, true, false, 0);

                        //Para mejorar el rendimiento en grandes cantidades de registros se actualiza el estado de la petición
                        // cada 500 registros evaluados.
                        NumberFormatInfo nfi = new NumberFormatInfo();
                        // Day counts are written with a comma decimal separator and three places
                        // whatever the machine culture, so 7.5 days becomes 7,500.
                        nfi.NumberDecimalSeparator = ",";
                        while (dr.Read())
                        {
                            iFila++;
                            // Row 1 and then rows 500, 1000 and so on update the status; rows 2 to
                            // 499 do not.
                            if (iFila == 1 || iFila % 500 == 0)
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iFila.ToString());
                            linea.Clear();
                            // Columns 3, 6 and 9 (employee code, contract level code and calendar
                            // code) are selected but not written; the level name in column 7 fills
                            // the Tipo Contrato header.
                            linea.Append(dr.GetValue(0)?.ToString() + sSeparador);
                            linea.Append(dr.GetValue(1)?.ToString() + sSeparador);
                            linea.Append(dr.GetValue(2)?.ToString() + sSeparador);
                            linea.Append(dr.GetValue(4)?.ToString() + sSeparador);
                            linea.Append(dr.GetValue(5)?.ToString() + sSeparador);
                            linea.Append(dr.GetValue(7)?.ToString() + sSeparador);
                            // Dates are formatted as dd/MM/yyyy; GetDateTime needs a non-null date
                            // in these columns.
                            linea.Append(dr.GetDateTime(8).ToString(sFormatoFecha) + sSeparador);
                            linea.Append(dr.GetValue(10)?.ToString() + sSeparador);
                            linea.Append(dr.GetValue(11)?.ToString() + sSeparador);
                            linea.Append(dr.GetDateTime(12).ToString(sFormatoFecha) + sSeparador);
                            linea.Append(dr.GetDateTime(13).ToString(sFormatoFecha) + sSeparador);
                            linea.Append(Convert.ToDecimal(dr.GetValue(14)).ToString("0.000", nfi) + sSeparador);
                            // The LEFT JOIN leaves taken days null when no VACACIONESDIAS_VICL row
                            // matches the period, which also makes pending days null; then taken
                            // days are written as 0 and pending days fall back to the right days
                            // in column 14, so 15 right days with no match give
                            // 15,000;0,000;15,000.
                            linea.Append((dr.IsDBNull(15) ? 0m : Convert.ToDecimal(dr.GetValue(15))).ToString("0.000", nfi) + sSeparador);
                            linea.Append((dr.IsDBNull(16) ? Convert.ToDecimal(dr.GetValue(14)) : Convert.ToDecimal(dr.GetValue(16))).ToString("0.000", nfi) + sSeparador);
                            if (bCterEspeciales)
                                linea = prcHerramientas.ReemplazarCaracteresEspeciales(linea);
                            prcHerramientas.EscribirLinea(linea, true, false, 0);
                        }
                    }
                }

                // The file is closed before it is inserted, and the request is marked finished
                // only after the insertion returns; a failure in either step goes to the catch.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                prcHerramientas.TerminarGeneracionArchivo();

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV", null);

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (Exception ex)
            {
                // Logs the exception and stores its full text as the request's status message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only if it was created and is still open, whether the run
                // succeeded or failed.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar; replaces the PeticionBD built in the constructor and
        /// marks the request as in process with the text Iniciando....
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, Boolean ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Loads sParamXML, takes the first PeticionReporte element and the Param at iIndex under
        /// its Params node. A TipoDato of F parses Valor with the pattern yyyy/MM/dd into a
        /// DateTime; any other type returns Valor as text, so the range and scheme values reach the
        /// query as strings. Cod must parse as a decimal or the call throws, and a missing element
        /// or index also ends in an exception that Ejecutar catches.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object objValor;
            string sTipo;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sParamXML);
            XmlNode nodoPeticion = doc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodoParam = nodoPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCod = decimal.Parse(nodoParam.SelectSingleNode("Cod").InnerText);
            sTipo = nodoParam.SelectSingleNode("TipoDato").InnerText.ToString();

            if (sTipo == "F")
                objValor = DateTime.ParseExact(nodoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                objValor = nodoParam.SelectSingleNode("Valor").InnerText.ToString();
            return objValor;
        }



    }
}
