/*
 * Builds a tab-delimited text listing of one employee's income and deduction concepts between two
 * dates, with parameters read by position from a request XML. Inicializar must run first to store
 * the XML, request code and flags. Ejecutar writes a title block, the employee's code and name, a
 * column header and one line per grouped concept. Along the way it collects the description of
 * each procedencia it meets, and at the end calls SobreEscribir with those descriptions padded to
 * 70 characters before finishing and storing the file. Progress and the final state are posted to
 * the request through PeticionBD; any exception marks it as error with the exception text.
 */
using System;
using System.Text;
using System.Data;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    using BD = EVROLIN.HG.BD;
    using Proceso = EVROLIN.HG.Proceso;
    using Comun = EVROLIN.HG.Comun;

    public class ListadoAcumuladosXEmpleado : BD.BaseBD, Proceso.IArchivosPLanos
    {
        /// <summary>
        /// Report file writer; every line goes through it, and SobreEscribir is called on it after
        /// all lines are written and before TerminarGeneracionArchivo.
        /// </summary>
        Proceso.HerramientasReportes prcHerramientas;
        /// <summary>
        /// A field so the finally block can close it after an exception.
        /// </summary>
        IDbConnection cnBD;
        BD.PeticionBD bdPeticion;
        Comun.UtilHG Funcion;
        BD.UtilRptBD Util;

        // Variables Operador Reporte
        long CodPeticion;
        bool bCterEspeciales;
        bool bArchivoBase;

        /// <summary>
        /// Request XML stored by Inicializar; ResultadoParametro parses it on each call.
        /// </summary>
        string sParamXML = "";

        public ListadoAcumuladosXEmpleado(BD.Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new Proceso.HerramientasReportes(Motor);
            bdPeticion = new BD.PeticionBD(Motor);
            Funcion = new Comun.UtilHG();
            Util = new BD.UtilRptBD(Motor);
        }

        /// <summary>
        /// Ignores the argument and runs the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sNomRpt, sCodRpt, sDelimitador, sFormatoFecha;
            StringBuilder sb;
            // Detail row counter, used only for progress messages.
            decimal iRow;
            // codProc holds the procedencia codes already seen, each followed by a comma; descProc
            // holds their descriptions, each followed by " - ".
            String codProc;
            String descProc;
            String anio;
            String mes;
            
            sNomRpt = "ListadoAcumuladosXEmpleado";
            sCodRpt = "ListadoAcumuladosXEmpleado";
            sDelimitador = "\t";
            sFormatoFecha = "yyyy-MM-dd";
            iRow = 0;

            codProc = "";
            descProc = "";
            
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Inicio Generacion del Archivo
                    prcHerramientas.inicializarGeneracionArchivo(sNomRpt, sCodRpt, bArchivoBase);

                    // Parameters by position: 0 employee code, 1 start date, 2 end date. The dates
                    // are turned into text and back with DateTime.Parse, so an "F" parameter,
                    // already a DateTime, round-trips through the current culture.
                    String empleado = ResultadoParametro(0).ToString();
                    DateTime fechaini = DateTime.Parse(ResultadoParametro(1).ToString());
                    DateTime fechafin = DateTime.Parse(ResultadoParametro(2).ToString());
                    IDataReader drEmp;

                    //Titulo
                    using (IDbCommand cmEmp = Motor.CrearCommand(cnBD))
                    {
                        // The employee code is bound as a parameter value rather than written into
                        // the SQL text.
                        cmEmp.CommandText = "Select CodEmpleado, empleado " +
                                               "from EMPLEADO_VIPP " +
                                              "where CODEMPLEADO = " + Motor.CrearParam(cmEmp,"CodEmpleado",empleado);

                       
                        using (drEmp = cmEmp.ExecuteReader())
                        {
                            

                            // The title block is written before any employee row is read, so it
                            // appears even when no employee matches.
                            sb = new StringBuilder();
                            sb.Append("EMPRESA EJEMPLO" + "\r\n");
                            sb.Append("LISTADO ACUMULADOS POR EMPLEADO" + "\r\n");
                            // The "PROCESO:" line ends in a run of 70 '|' characters, the same
                            // width as the padded descProc later passed to SobreEscribir with 1.
                            sb.Append("PROCESO:"+Funcion.LPad("|",70,'|') + "\r\n");
                            sb.Append("DESDE: " + fechaini.ToString(sFormatoFecha) + " HASTA: " + fechafin.ToString(sFormatoFecha)+ "\r\n");
                            // Generation time is taken from the local clock when the file is
                            // built, using the same date format plus hours, minutes and seconds.
                            sb.Append("FECHA Y HORA DE GENERACION: " +DateTime.Now.ToString(sFormatoFecha +" HH:mm:ss") + "\r\n");
                     
                            sb.Append("\r\n");
                            // Reemplaza los encodes
                            if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                            // Escribe archivo
                            prcHerramientas.GenerarNodoGuia(drEmp);
                            prcHerramientas.EscribirLinea(sb, true,true, 0);

                            
                            // Column titles for the employee block; each employee row below
                            // carries a trailing tab after the name, which these titles do not.
                            sb = new StringBuilder();
                            sb.Append("CODEMPLEADO" + sDelimitador);
                            sb.Append("NOMBREEMPLEADO");
                            // Reemplaza los encodes
                            if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                            // Escribe archivo
                            prcHerramientas.GenerarNodoGuia(drEmp);
                            prcHerramientas.EscribirLinea(sb, true, false, 0);

                            // One line per row returned for the employee code; with no match only
                            // the titles are written.
                            while (drEmp.Read())
                            {
                                sb = new StringBuilder();
                                sb.Append(drEmp.GetValue(0).ToString() + sDelimitador);
                                sb.Append(drEmp.GetValue(1).ToString() + sDelimitador);
                                // Reemplaza los encodes
                                if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                                // Escribe archivo
                                prcHerramientas.GenerarNodoGuia(drEmp);
                                prcHerramientas.EscribirLinea(sb, true, false, 0);
                               
                            }
                        
                        }
                    }

                    //Detalle
                    using (IDbCommand cm = Motor.CrearCommand(cnBD))
                    {

                        // Columnas a mostrar
                        cm.CommandText =
                            " SELECT (CASE L.TIPOCONCEPTO" +
                            "	WHEN  'I' THEN 1" +
                            "	WHEN	'D'	THEN 2 END)" +
                            "	TIPOCONCEPTO," +
                            "	L.CODCONCEPTO," +
                            "	CN.CONCEPTO," +
                            "	 L.FECHANOMINA," +
                            "	 L.VALORBASE	UNIDADES," +
                            "	 SUM(L.VALOR)	," +
                            "	 L.CODPROCEDENCIA " +
                            " from LIQUIDACION_TCL L, " +
                            " CONCEPTO_TCL CN, " +
                            " VINCULACIONDET_TPP VD " +
                            " where CN.CODCONCEPTO  = L.CODCONCEPTO " +
                            " and VD.NUMVINCULACION = L.NUMVINCULACION " +
                            " and VD.VINCULACIONDET = L.VINCULACIONDET " +
                            " and L.TIPOCONCEPTO   in ('I','D') " +
                            " and VD.TIPOREG       in (1,2) " +
                            " and VD.CODEMPLEADO    =" + Motor.CrearParam(cm, "CODEMPLEADO") +
                            " and L.FECHANOMINA between " + Motor.CrearParam(cm, "FECHAINI", DbType.Date, 0) + " and " + Motor.CrearParam(cm, "FECHAFIN", DbType.Date, 0) +
                            " group by VD.CODEMPLEADO,"+
                            " VD.CODCENTROCOSTO,"+
                            " L.CODCONCEPTO,"+
                            " L.TIPOCONCEPTO,"+
                            " CN.CONCEPTO,"+
                            "  L.FECHANOMINA,"+
                            "	 L.VALORBASE,"+
                            "	 L.CODPROCEDENCIA" +
                            " order by VD.CODEMPLEADO,"+
                            " TIPOCONCEPTO,"+
                            " CODCONCEPTO,"+
                            " FECHANOMINA";

                        Motor.ValorParam(cm, "CODEMPLEADO", empleado);
                        Motor.ValorParam(cm, "FECHAINI", fechaini);
                        Motor.ValorParam(cm, "FECHAFIN", fechafin);

                        using (IDataReader dr = cm.ExecuteReader())
                        {
                            sb = new StringBuilder();
                           

                            // The leading line break leaves an empty line between the employee
                            // block and the concept header.
                            sb.Append("\r\n");
                            sb.Append("COD" + sDelimitador);
                            sb.Append("CONCEPTO" + sDelimitador);
                            sb.Append("AÑO" + sDelimitador);
                            sb.Append("MES" + sDelimitador);
                            sb.Append("UNIDAD"+sDelimitador);
                            sb.Append("VALOR");

                            // Reemplaza los encodes
                            if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                            // Escribe archivo
                            prcHerramientas.GenerarNodoGuia(drEmp);
                            prcHerramientas.EscribirLinea(sb, true, false, 0);

                            
                            
                            while (dr.Read())
                            {
                               
                                iRow=iRow + 1;
                                // Progress is posted on row 1 and every 500th row: 1, 500, 1000,
                                // and so on.
                                if (iRow == 1 || iRow % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, BD.enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iRow.ToString());

                                
                                // Column 6 is CODPROCEDENCIA; its description is looked up only
                                // when the search in codProc does not find the code, so repeated
                                // codes cost no extra query.
                                if (codProc.IndexOf(dr.GetValue(6).ToString()) == -1)
                                {
                                    codProc = codProc + dr.GetValue(6).ToString() + ",";
                                    // LeerEscalar reads PROCEDENCIA for that code, with the code
                                    // placed directly into the filter text; a null result adds
                                    // just " - " to descProc.
                                    descProc = descProc + (Motor.LeerEscalar("PROCEDENCIA", "PROCEDENCIA_TCL", "CODPROCEDENCIA = " + dr.GetValue(6).ToString(), "")?.ToString()) + " - ";

                                }

                                // Year and month come from FECHANOMINA (column 3); a payroll date
                                // in March gives "03" as the month.
                                anio= dr.GetDateTime(3).ToString("yyyy");
                                mes = dr.GetDateTime(3).ToString("MM");


                                sb = new StringBuilder();
                                // Ordinals: 1 concept code, 2 concept name, 4 units (VALORBASE), 5
                                // summed value; column 0, the type, only orders the rows.
                                sb.Append(dr.GetValue(1).ToString() + sDelimitador);
                                sb.Append(dr.GetValue(2).ToString() + sDelimitador);
                                sb.Append( anio + sDelimitador);
                                sb.Append( mes + sDelimitador);
                                sb.Append( dr.GetValue(4).ToString() + sDelimitador);
                                sb.Append(dr.GetValue(5).ToString() );
                                // Reemplaza los encodes
                                if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);
                                // Escribe archivo
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sb, true, false, 0);
                            }
                        }
                    }

                    // Called after every line is written, with the collected procedencia
                    // descriptions right-padded with spaces to 70 characters.
                    prcHerramientas.SobreEscribir(1, Funcion.RPad(descProc, 70, ' '));
                    // Each stage posts its own status, so a failure shows which stage was last
                    // reached.
                    bdPeticion.CambiarEstado(CodPeticion, BD.enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, BD.enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, BD.enumPeticionEstado.Terminado, "Archivo Terminado");
                } // usings 
            }
            catch (Exception ex)
            {
                Comun.UtilHG.EventoCatch(ex);

                // Excepciones
                bdPeticion.CambiarEstado(CodPeticion, BD.enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Cierra la conexión
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Call before Ejecutar. It stores the XML, request code and flags and posts "Iniciando..."
        /// through a new PeticionBD.
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Actualizando el cambio de estado en la peticion
            bdPeticion = new BD.PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, BD.enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the Valor of the zero-based iIndex-th Param under the first PeticionReporte's
        /// Params: a DateTime parsed exactly as yyyy/MM/dd when TipoDato is "F", otherwise the
        /// text. An index past the last Param leaves EleNodo null and the next line throws, and Cod
        /// must parse as a decimal. Ejecutar converts what this returns with ToString, so either
        /// form is accepted there.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            decimal sCod;
            object ValorRes;
            string sTipoDato;

            XmlDocument DocXML = new XmlDocument();
            DocXML.LoadXml(sParamXML);

            XmlNode Ele = DocXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNode EleNodo = Ele.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            sCod = decimal.Parse(EleNodo.SelectSingleNode("Cod").InnerText);
            sTipoDato = EleNodo.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                ValorRes = DateTime.ParseExact(EleNodo.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                ValorRes = EleNodo.SelectSingleNode("Valor").InnerText.ToString();

            return ValorRes;
        }

    }
}
