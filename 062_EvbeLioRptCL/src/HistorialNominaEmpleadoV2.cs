/*
 * Builds a delimited payroll-history export for a range of employees, concept types and dates, and
 * reports progress on a stored request record. Inicializar must run before Ejecutar: it keeps the
 * request XML, deserializes it into oPeticionReporte and marks the request as in process. Ejecutar
 * reads five positional parameters from that XML, opens a connection, writes a header line and
 * then one line per query row through HerramientasReportes. It finishes the file as XLSX or CSV
 * only when at least one detail row was written. The fields sbLinea and dFila carry the line
 * buffer and the row count across Encabezado, Detalle and Ejecutar.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    public class HistorialNominaEmpleadoV2 : BaseBD, IArchivosPLanos
    {
        private string sNombreClase;
        private string sModulo;
        private string sEspacioNombres;
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;
        /// <summary>
        /// Raw request XML; ResultadoParametro parses it again on every call instead of caching a
        /// document.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Running count of detail rows written. It drives the progress messages in Detalle and
        /// decides in Ejecutar whether a file is finished and stored.
        /// </summary>
        private decimal dFila = 0;
        public long Posicion = 0;
        StringBuilder sbLinea;
        /// <summary>
        /// Column delimiter for every line. For XLSX output it must be exactly one character,
        /// because Ejecutar converts it with char.Parse.
        /// </summary>
        public string sSeparador = ";";
        public string sMeses = "";
        public string sMesesSql = "";

        private PeticionBD bdPeticion;
        private PeticionReporte oPeticionReporte;

        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private IDbCommand dcDetalle;
        private IDataReader drDetalle;
        private IDbCommand dcEncabezado;
        private IDataReader drEncabezado;
        private UtilHG Funcion;
        private UtilRptBD Util;

        //Constructor del objeto
        public HistorialNominaEmpleadoV2(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        /// <summary>
        /// Must precede Ejecutar, which reads sParamXML and oPeticionReporte.Formato. Moves the
        /// request into the Proceso state before any work starts.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            oPeticionReporte = (PeticionReporte)EVROLIN.HG.Comun.Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Loads the request XML and takes the Param at position iIndex under
        /// PeticionReporte/Params. A missing node or child ends in a NullReferenceException.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            decimal dCod;
            Object oRes;
            string sTipoDato;
            XmlDocument dom = new XmlDocument();
            dom.LoadXml(sParamXML);
            XmlNode root = dom.GetElementsByTagName("PeticionReporte")[0];
            XmlNode node = root.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            dCod = decimal.Parse(node.SelectSingleNode("Cod").InnerText);
            sTipoDato = node.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type "F" values must be written as yyyy/MM/dd and come back as DateTime. Every other
            // type is returned as the raw Valor text.
            if (sTipoDato == "F")
                oRes = DateTime.ParseExact(node.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oRes = node.SelectSingleNode("Valor").InnerText.ToString();

            return oRes;
        }
        /// <summary>
        /// Ignores its argument so the report can be started through an entry point that passes a
        /// state object.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }
        public void Ejecutar()
        {
            String sNomReporte = "HistorialNominaPorEmpleado";
            string sNombreArchivo = "HistorialNominaPorEmpleado";

            //Capturamos los Parametros
            string sCodEmpleadoIni = ResultadoParametro(0).ToString();
            string sCodEmpleadoFin = ResultadoParametro(1).ToString();
            // A DateTime from ResultadoParametro is turned into text and parsed back with the
            // current culture, then .Date drops any time part.
            DateTime dtFechaIni = DateTime.Parse(ResultadoParametro(2).ToString()).Date;
            DateTime dtFechaFin = DateTime.Parse(ResultadoParametro(3).ToString()).Date;
            string sTConceptos = ResultadoParametro(4).ToString();

            string sFormato;
            // Created before the outer try so the outer finally can dispose it even when file
            // setup fails.
            cnBD = Motor.CrearConnection();
            try
            {
                //Agregamos el Encabezado y el Detalle
                prcHerramientas.inicializarGeneracionArchivo(sNomReporte, sNombreArchivo, bArchivoBase);
                sbLinea = new StringBuilder();
                try
                {
                    // Read inside the try, so a missing request or format is recorded as an Error
                    // state instead of escaping.
                    sFormato = oPeticionReporte.Formato;

                    cnBD.Open();
                    // The header goes first. Both methods share the sbLinea buffer created just
                    // above.
                    Encabezado(Posicion, dtFechaIni.Date, dtFechaFin.Date, sSeparador);
                    Detalle(cnBD, Posicion, sCodEmpleadoIni, sCodEmpleadoFin, dtFechaIni.Date, dtFechaFin.Date, sTConceptos, sSeparador);
                    /*Terminamos lo Archivos, cada uno*/
                    if (dFila > 0)
                    {
                        prcHerramientas.TerminarGeneracionArchivo();
                        string ArchivoFinal;
                        if (sFormato.ToUpper() == "XLSX")
                        {
                            // A separator longer than one character makes char.Parse throw. The
                            // catch below turns that into an Error state.
                            Char Delimitador = char.Parse(sSeparador);
                            ArchivoFinal = prcHerramientas.TextToExcel(Delimitador, sNomReporte, "Datos");
                            prcHerramientas.InsertarArchivo(bArchivoBase, CodPeticion, ArchivoFinal);
                        }
                        else
                        {
                            // Every format other than XLSX is stored as CSV.
                            prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV", null);
                        }

                    }
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(ex);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
                }
                finally
                {
                    if (cnBD.State == System.Data.ConnectionState.Open)
                        cnBD.Close();
                }

            }
            finally
            {
                if (cnBD != null)
                    cnBD.Dispose();
            }

        }

        /// <summary>
        /// Optionally replaces special characters, builds the guide node from the current reader
        /// row, then hands the line to the writer.
        /// </summary>
        public void EscribirLinea(StringBuilder sbLinea, long Posicion, IDataReader dr, bool SaltoLineaFinal = true, bool LLenarReserva = true)
        {
            if (bCterEspeciales)
            sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
            
            prcHerramientas.GenerarNodoGuia(dr);
            Posicion = prcHerramientas.EscribirLinea(sbLinea, SaltoLineaFinal, LLenarReserva, Posicion);

        }
        /// <summary>
        /// Overwrites reserved region id with Cadena left-padded with zeros and cut to Posicion
        /// characters. Option 1 first truncates a decimal, so "123.9" with width 5 gives "00123".
        /// Option 2 pads the text as is, and text that is too long keeps its leftmost characters,
        /// so "1234567" becomes "12345". Other options do nothing.
        /// </summary>
        public void EspaciosReservados(int opcion, long id, string Cadena, int Posicion)
        {
            switch (opcion)
            {
                case 1:
                    prcHerramientas.SobreEscribir(id, Math.Truncate(decimal.Parse(Cadena)).ToString().PadLeft(Posicion, '0').Substring(0, Posicion));
                    break;
                case 2:
                    prcHerramientas.SobreEscribir(id, Cadena.PadLeft(Posicion, '0').Substring(0, Posicion));
                    break;
            }
        }
        /// <summary>
        /// Writes twelve column names, each followed by the separator, so the line ends in a
        /// trailing delimiter. The order must match the column order written in Detalle.
        /// </summary>
        public void Encabezado(long Posicion, DateTime FechaIni, DateTime FechaFin, string sSeparador)
        {
            sbLinea.Append("NUMDOCUMENTO" + sSeparador);
            sbLinea.Append("NUMVINCULACION" + sSeparador);
            sbLinea.Append("NOMBRES Y APELLIDOS" + sSeparador);
            sbLinea.Append("CENTROCOSTO" + sSeparador);
            sbLinea.Append("CARGO" + sSeparador);
            sbLinea.Append("CODCONCEPTO" + sSeparador);
            sbLinea.Append("DESCRIPCION" + sSeparador);
            sbLinea.Append("TIPOCONCEPTO" + sSeparador);
            sbLinea.Append("CLASECONCEPTO" + sSeparador);
            sbLinea.Append("DIAS" + sSeparador);
            sbLinea.Append("VALOR" + sSeparador);
            sbLinea.Append("FECHA" + sSeparador);

            // Written at position 0 with no reserve filling and without a guide node, unlike the
            // detail lines.
            prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
        }

        /// <summary>
        /// Parses with the current culture and returns the same yyyy/MM/dd layout that
        /// ResultadoParametro expects for dates.
        /// </summary>
        public string FormatoFecha(string fecha)
        {
            DateTime dateObj = DateTime.Parse(fecha);
            return dateObj.ToString("yyyy/MM/dd");
        }

        public void Detalle(IDbConnection cnBD, long Posicion, string CodEmpleadoIni, string CodEmpleadoFin, DateTime FechaIni, DateTime FechaFin, string TipoConcepto, string sSeparador)
        {
            dcDetalle = Motor.CrearCommand(cnBD);
            try
            {
                // Entries are not trimmed. Each one becomes its own parameter, TCONCEPTO0,
                // TCONCEPTO1 and so on, so "1,3" yields a two-item IN list. An empty input yields
                // one empty parameter.
                string[] aConceptos = TipoConcepto.Split(',');
                string tConceptos = string.Join(",", aConceptos
                    .Select((c, i) => Motor.CrearParam(dcDetalle, "TCONCEPTO" + i)));

                // The inner subquery picks the highest VINCULACIONDET per employee and link among
                // rows with TIPOREG 1 or 2 and a start date. Cost center and cargo therefore come
                // from that detail row. Only liquidations whose process has ESTADO 'H' are kept.
                // MES is the first six characters of FECHANOMINA in yyyyMMdd or YYYYMM text, which
                // gives the year and month on both engines.
                dcDetalle.CommandText = @"SELECT 
                                            E.NUMDOCUMENTO,
                                            VD.NUMVINCULACION,
                                            E.EMPLEADO NOMBRE, 
                                            CC.CENTROCOSTO,
                                            CG.CARGO,
                                            C.CODCONCEPTO, 
                                            C.CONCEPTO,
                                            TC.TIPOCONCEPTO,
                                            L.CLASECONCEPTO,
                                            " + Motor.Sql.SubStr(Motor.Sql.ConvCharConFormato("L.FECHANOMINA", Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "112" : "YYYYMM"), 1, "6") + @" MES,
                                            " + Motor.Sql.Owner() + @"CONCEPTODIASNOMHISTORIA_FRCL(L.NUMVINCULACION, L.CODNOMINA, L.CODPROCEDENCIA, L.CODCONCEPTO) AS DIAS,
                                            L.VALOR VALOR                                            
                                            FROM LIQUIDACIONBASE_TCL LB  
                                            INNER JOIN LIQUIDACION_TCL L 
                                            ON LB.CODNOMINA = L.CODNOMINA 
                                            AND LB.NUMVINCULACION = L.NUMVINCULACION
                                            INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA = L.CODNOMINA
                                            INNER JOIN (
                                            	SELECT 
                                            		VD2.CODEMPLEADO, 
                                            		VD2.NUMVINCULACION, 
                                            		MAX(VD2.VINCULACIONDET) VINCULACIONDET 
                                            		FROM 	
                                            		VINCULACIONDET_TPP VD2 
                                            		WHERE 1=1 AND VD2.TIPOREG IN (1,2) AND VD2.FECHAINI IS NOT NULL 
                                            		GROUP BY VD2.CODEMPLEADO,VD2.NUMVINCULACION) VDM ON VDM.CODEMPLEADO=L.CODEMPLEADO AND VDM.NUMVINCULACION=L.NUMVINCULACION
                                            INNER JOIN VINCULACIONDET_TPP VD 
                                            ON VD.CODEMPLEADO = VDM.CODEMPLEADO 
                                            AND VD.NUMVINCULACION=VDM.NUMVINCULACION 
                                            AND VD.VINCULACIONDET=VDM.VINCULACIONDET
                                            INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = VD.NUMVINCULACION
                                            JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA = VD.CODCARGOEMPRESA
                                            JOIN CARGO_TPP CG ON CG.CODCARGO = CE.CODCARGO
                                            INNER JOIN EMPLEADO_VIPP E ON E.CODEMPLEADO = V.CODEMPLEADO
                                            INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = L.CODCONCEPTO 
                                            INNER JOIN CENTROCOSTO_TPP CC ON CC.CODCENTROCOSTO = VD.CODCENTROCOSTO
                                            INNER JOIN CIUDAD_TH CI ON CI.CODCIUDAD=VD.CODCIUDADUBICACIONLABORAL
                                            INNER JOIN TIPOCONCEPTO_TCL TC ON L.TIPOCONCEPTO=TC.CODTIPOCONCEPTO
                                            WHERE L.TIPOCONCEPTO IN (" + tConceptos + @")
                                            AND PL.ESTADO='H'
                                            AND L.FECHA BETWEEN " + Motor.CrearParam(dcDetalle, "FECHAINI") + @" AND " + Motor.CrearParam(dcDetalle, "FECHAFIN") + @"                                                
                                            AND V.CODEMPLEADO BETWEEN " + Motor.CrearParam(dcDetalle, "EMPLEADOINI") + @" AND " + Motor.CrearParam(dcDetalle, "EMPLEADOFIN") + @"                                                            
                                            ";

                // Values are bound only after the text is built. The names must match those passed
                // to CrearParam above.
                for (int i = 0; i < aConceptos.Length; i++)
                    Motor.ValorParam(dcDetalle, "TCONCEPTO" + i, aConceptos[i]);
                Motor.ValorParam(dcDetalle, "FECHAINI", FechaIni);
                Motor.ValorParam(dcDetalle, "FECHAFIN", FechaFin);
                Motor.ValorParam(dcDetalle, "EMPLEADOINI", CodEmpleadoIni);
                Motor.ValorParam(dcDetalle, "EMPLEADOFIN", CodEmpleadoFin);

                drDetalle = dcDetalle.ExecuteReader();
                try
                {
                    while (drDetalle.Read())
                    {
                        // Cleared per row so the previous line and the header text are not carried
                        // into the next row.
                        sbLinea.Clear();

                        dFila += 1;
                        // Progress is written on the first row and on every 500th row, such as 500
                        // and 1000, to limit database updates.
                        if (dFila == 1 || dFila % 500 == 0)
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dFila);
                        }
                        // Columns 0 to 8 follow the header order. Column 10 (DIAS) and column 9
                        // (MES) are written out of query order so that they land under the DIAS
                        // and FECHA headers.
                        sbLinea.Append(drDetalle.GetValue(0).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(1).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(2).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(3).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(4).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(5).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(6).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(7).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(8).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(10).ToString() + sSeparador);

                        decimal valor;
                        // VALOR loses its fraction toward zero, so 1234.56 becomes "1234" and -5.7
                        // becomes "-5". Non-numeric text, including the empty text of a null
                        // value, is written as "Valor no válido".
                        sbLinea.Append(decimal.TryParse(drDetalle.GetValue(11).ToString(), out valor) ? Math.Truncate(valor).ToString() : "Valor no válido").Append(sSeparador);
                        sbLinea.Append(drDetalle.GetValue(9).ToString() + sSeparador);
                        if (bCterEspeciales)
                        {
                            sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                        }

                        // Detail lines are written without reserve filling. The reader is passed
                        // so the writer can build its guide node from the current row.
                        EscribirLinea(sbLinea, Posicion, drDetalle, true, false);
                    }
                }
                finally
                {
                    // The reader is disposed before its command, which the outer finally disposes.
                    if (drDetalle != null)
                        drDetalle.Dispose();
                }
            }
            finally
            {
                if (dcDetalle != null)
                    dcDetalle.Dispose();
            }
        }

    }
}
