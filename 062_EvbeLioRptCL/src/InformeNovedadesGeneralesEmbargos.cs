/*
 * Builds a semicolon-separated report of EMBARGO_TCL records in state R or H, filtered by embargo
 * type, cost-center prefix, group scheme and a date range, and hands it to the shared report
 * tooling as a CSV file. Inicializar has to be called first: it stores the parameter XML, the
 * request code and the two flags, and marks the request as started. Ejecutar then reads five
 * positional parameters from that XML through ResultadoParametro, writes a header line, and
 * streams one line per query row through HerramientasReportes. After the last row it finishes and
 * stores the file, reporting progress on the request along the way, or sets the request to Error
 * if any step throws.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using System.Xml;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Report job with a fixed lifecycle: constructor, then Inicializar, then Ejecutar. The
    /// instance keeps request state in fields between those calls, so one instance serves one
    /// request.
    /// </summary>
    class InformeNovedadesGeneralesEmbargos : BaseBD, IArchivosPLanos
    {

        /// <summary>
        /// Owns the output file. Ejecutar calls it in this order: inicializarGeneracionArchivo,
        /// EscribirLinea once per line, TerminarGeneracionArchivo, then InsertarArchivoPlano.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using statement in Ejecutar. It is a field, so the finally block can
        /// still reach the connection after an exception.
        /// </summary>
        private IDbConnection cnBD;

        /// <summary>
        /// Raw parameter XML set by Inicializar. ResultadoParametro parses it again on every call.
        /// </summary>
        string sParamXML = "";
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;
        /// <summary>
        /// Request whose state is updated through bdPeticion. It stays 0 until Inicializar sets it.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, each data line goes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed to both inicializarGeneracionArchivo and InsertarArchivoPlano, so the two calls
        /// see the same flag.
        /// </summary>
        bool bArchivoBase;
        /// <summary>
        /// Creates the helpers that share the base class Motor. bdPeticion built here is replaced
        /// by a new instance in Inicializar.
        /// </summary>
        public InformeNovedadesGeneralesEmbargos(Motor MotorBD) : base(MotorBD)
        {
            this.prcHerramientas = new HerramientasReportes(Motor);

            bdPeticion = new PeticionBD(Motor);

            Funcion = new UtilHG();

            Util = new UtilRptBD(Motor);
        }



        /// <summary>
        /// Overload that takes an object, discards the argument and runs the same report as the
        /// parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        /// <summary>
        /// Does the whole generation in one pass. Every failure is caught here and turned into an
        /// Error state on the request instead of being rethrown, so callers never see an exception
        /// from this method.
        /// </summary>
        public void Ejecutar()
        {

            // These two values identify the process and the type for inicializarGeneracionArchivo.
            string nomproceso = "InformeNovedadesGeneralesEmbargos";
            string tipo = "EMBARGO_TCL";
            StringBuilder sb;
            decimal nRegistros = 0;
            /*Separador de columnas*/
            string Separador = ";";

            // The starting values are always overwritten before the query runs. If reading a
            // parameter throws, the catch block handles it and the query never runs.
            decimal? ViEmbargoTipo = 0;
            string ViCentroCostos = "";
            decimal ViEsquemaGrupo = 0;
            DateTime? ViFechaIni = DateTime.MinValue;
            DateTime? ViFechaFin = DateTime.MinValue;

            try
            {
                // Disposing the connection at the end of this block happens before the finally
                // check, so that check only closes a connection still open at that point.
                using (cnBD = Motor.CrearConnection())
                {
                sb = new StringBuilder();
                cnBD.Open();

                // Must run before the first EscribirLinea, because it prepares the file the lines
                // are written to.
                prcHerramientas.inicializarGeneracionArchivo(nomproceso, tipo, bArchivoBase);

                // Parameter positions are fixed: 0 is the embargo type, 1 the cost center, 2 the
                // group scheme, 3 the start date and 4 the end date. For type "F"
                // ResultadoParametro returns a DateTime, which is turned into text and parsed back
                // with the current culture. A non-numeric value at position 0 or 2 makes
                // Convert.ToDecimal throw.
                ViEmbargoTipo = Convert.ToDecimal(ResultadoParametro(0).ToString());
                ViCentroCostos = ResultadoParametro(1).ToString();
                ViEsquemaGrupo = Convert.ToDecimal(ResultadoParametro(2).ToString());
                ViFechaIni = DateTime.Parse(ResultadoParametro(3).ToString());
                ViFechaFin = DateTime.Parse(ResultadoParametro(4).ToString());

                // Header names are listed in the same order as the 28 query columns, even where
                // the names differ, for example JUZGADO against TERCERO.
                sb.Append("NUMERODOCUMENTO" + Separador
                    + "NUMEROVINCULACION" + Separador
                    + "PRIMERNOMBRE" + Separador
                    + "SEGUNDONOMBRE" + Separador
                    + "PRIMERAPELLIDO" + Separador
                    + "SEGUNDOAPELLIDO" + Separador
                    + "DIRECCION" + Separador
                    + "TELEFONO" + Separador
                    + "CARGOEMPRESA" + Separador
                    + "GRADO" + Separador
                    + "ESTADO" + Separador
                    + "DOCUMENTODEMANDANTE" + Separador
                    + "NOMBRESDEMANDANTE" + Separador
                    + "APELLIDOSDEMANDANTE" + Separador
                    + "NUMEROEMBARGO" + Separador
                    + "TIPOEMBARGO" + Separador
                    + "FECHAEMBARGO" + Separador
                    + "REFERENCIAEMBARGO" + Separador
                    + "PROCESONUMERO" + Separador
                    + "VALORTOTAL" + Separador
                    + "VALORACUMULADO" + Separador
                    + "CODIGOBANCO" + Separador
                    + "BANCO" + Separador
                    + "TIPOCUENTA" + Separador
                    + "NUMEROCUENTA" + Separador
                    + "CODIGOJUZGADO" + Separador
                    + "JUZGADO"  + Separador
                    + "OBSERVACIONESADICIONALES");


                // The header goes out on its own before any query runs, so it is written even when
                // no rows match.
                prcHerramientas.EscribirLinea(sb, true, false, 0);


                using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                {
                    // The inner query keeps only VINCULACIONDET_TPP rows with TIPOREG 2, and only
                    // the VINCULACION_TPP row with the latest FECHAINGRESOEMPRESA for each
                    // NUMVINCULACION. The bank join is LEFT, so embargoes without a bank still
                    // appear, with empty bank columns. GROUP BY over every selected column
                    // collapses rows that the joins duplicate, for example several scheme-detail
                    // rows for one embargo. In the filters, an EmbargoTipo of 0 makes the CASE
                    // compare the type column with itself, so every type passes. The cost center
                    // is matched as a prefix, so an empty value matches any non-null code. BETWEEN
                    // includes both end dates. Rows come out sorted by document number, then
                    // embargo number. EmbargoTipo is created once with CrearParam and referenced
                    // again by name, so the single bound value serves both places.
                    cmd.CommandText = @"SELECT
                                                    NUMDOCUMENTO,
                                                    NUMVINCULACION,
                                                    NOMBRE1,
                                                    NOMBRE2,
                                                    APELLIDO1,
                                                    APELLIDO2,
                                                    DIRECCION,
                                                    TELEFONO,
                                                    CARGOEMPRESA,
                                                    GRADO,
                                                    ESTADO,
                                                    DOCUMENTODEMANDANTE,
                                                    NOMBRESDEMANDANTE,
                                                    APELLIDOSDEMANDANTE,
                                                    NUMEMBARGO,
                                                    TIPOEMBARGO,
                                                    FECHAEMBARGO,
                                                    REFERENCIA,
                                                    PROCESONUMERO,
                                                    VALORTOTAL,
                                                    VALORACUMULADO,
                                                    CODIGOBANCO,
                                                    BANCO,
                                                    TIPOCUENTA,
                                                    NUMEROCUENTA,
                                                    CODTERCERO,
                                                    TERCERO,
                                                    OBSADICIONALES
                                                    FROM
                                                    (SELECT 
                                                    EMP.NUMDOCUMENTO,
                                                    VIN.NUMVINCULACION,
                                                    EMP.NOMBRE1,
                                                    EMP.NOMBRE2,
                                                    EMP.APELLIDO1,
                                                    EMP.APELLIDO2,
                                                    EMP.DIRECCION,
                                                    EMP.TELEFONO,
                                                    CAE.CARGOEMPRESA,
                                                    VDE.GRADO,
                                                    EMB.ESTADO,
                                                    EMB.NUMDOCDEMANDANTE AS DOCUMENTODEMANDANTE,
                                                    EMB.NOMBRESDEMANDANTE,
                                                    EMB.APELLIDOSDEMANDANTE,
                                                    EMB.NUMEMBARGO,
                                                    EMB.CODEMBARGOTIPO AS TIPOEMBARGO,
                                                    EMB.FECHAEMBARGO,
                                                    EMB.REFERENCIA,
                                                    EMB.PROCESO AS PROCESONUMERO,
                                                    EMB.VALORTOTAL,
                                                    EMB.VALORACUMULADO,
                                                    BAN.CODBANCO AS CODIGOBANCO,
                                                    BAN.BANCO,
                                                    EMB.TIPOCUENTA,
                                                    EMB.NUMEROCUENTA,
                                                    TER.CODTERCERO,
                                                    TER.TERCERO,
                                                    EMB.OBSADICIONALES
                                                FROM  EMBARGO_TCL EMB
                                                INNER  JOIN VINCULACIONDET_TPP VDE ON VDE.NUMVINCULACION=EMB.NUMVINCULACION AND VDE.TIPOREG IN (2) AND EMB.ESTADO IN ('R','H')
                                                INNER  JOIN VINCULACION_TPP VIN ON VIN.NUMVINCULACION=VDE.NUMVINCULACION AND VIN.CODEMPLEADO=VDE.CODEMPLEADO AND VIN.FECHAINGRESOEMPRESA=(SELECT MAX(VIN2.FECHAINGRESOEMPRESA )  FROM   VINCULACION_TPP VIN2 WHERE VIN2.NUMVINCULACION=VIN.NUMVINCULACION )                                                                                                                                                                              
                                                INNER  JOIN EMPLEADO_TPP EMP ON EMP.CODEMPLEADO=VDE.CODEMPLEADO
                                                INNER  JOIN CARGOEMPRESA_TPP CAE ON CAE.CODCARGOEMPRESA=VDE.CODCARGOEMPRESA
                                                INNER  JOIN TERCEROS_TCL TER ON TER.CODTERCERO=EMB.CODTERCEROJUZGADO  
                                                LEFT   JOIN BANCO_TH BAN ON BAN.CODBANCO=EMB.CODBANCO
                                                INNER  JOIN CENTROCOSTO_TPP CCT ON CCT.CODCENTROCOSTO = VDE.CODCENTROCOSTO
                                                INNER  JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = VDE.CODESQUEMA
                                                INNER  JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
                                                INNER  JOIN EMBARGOTIPO_TCL EMT ON EMT.CODEMBARGOTIPO=EMB.CODEMBARGOTIPO
                                                WHERE 1=1 
                                                    AND EMB.CODEMBARGOTIPO = (CASE WHEN " + Motor.Sql.ConvNumber(Motor.CrearParam(cmd, "EmbargoTipo")) + " = 0 THEN EMT.CODEMBARGOTIPO ELSE " + Motor.Sql.ConvNumber(Motor.NombreParam("EmbargoTipo")) + @" END )
                                                    AND VDE.CODCENTROCOSTO  LIKE " + Motor.CrearParam(cmd, "CentroCosto") + " " + Motor.Sql.Concat() + @" '%'
                                                    AND GG.CODESQUEMAGRUPO = " + Motor.CrearParam(cmd, "Esquemas") + @"
                                                    AND EMB.FECHAEMBARGO BETWEEN " + Motor.Sql.ConvDate(Motor.CrearParam(cmd, "FechaIni")) + @" AND " + Motor.Sql.ConvDate(Motor.CrearParam(cmd, "FechaFin")) + @"
                                                GROUP BY
                                                    EMP.NUMDOCUMENTO,
                                                    VIN.NUMVINCULACION,
                                                    EMP.NOMBRE1,
                                                    EMP.NOMBRE2,
                                                    EMP.APELLIDO1,
                                                    EMP.APELLIDO2,
                                                    EMP.DIRECCION,
                                                    EMP.TELEFONO,
                                                    CAE.CARGOEMPRESA,
                                                    VDE.GRADO,
                                                    EMB.ESTADO,
                                                    EMB.NUMDOCDEMANDANTE ,
                                                    EMB.NOMBRESDEMANDANTE,
                                                    EMB.APELLIDOSDEMANDANTE,
                                                    EMB.NUMEMBARGO,
                                                    EMB.CODEMBARGOTIPO,
                                                    EMB.FECHAEMBARGO,
                                                    EMB.REFERENCIA,
                                                    EMB.PROCESO ,
                                                    EMB.VALORTOTAL,
                                                    EMB.VALORACUMULADO,
                                                    BAN.CODBANCO ,
                                                    BAN.BANCO,
                                                    EMB.TIPOCUENTA,
                                                    EMB.NUMEROCUENTA,
                                                    TER.CODTERCERO,
                                                    TER.TERCERO,
                                                    EMB.OBSADICIONALES) A ORDER BY NUMDOCUMENTO, NUMEMBARGO";
                    
                /*Valores paramatro sql*/
                Motor.ValorParam(cmd, "EmbargoTipo", ViEmbargoTipo);
                // Values are bound after the SQL text is built. Each name must match one given to
                // CrearParam above, or that parameter gets no value.
                Motor.ValorParam(cmd, "CentroCosto", ViCentroCostos);
                Motor.ValorParam(cmd, "Esquemas", ViEsquemaGrupo);
                Motor.ValorParam(cmd, "FechaIni", ViFechaIni);
                Motor.ValorParam(cmd, "FechaFin", ViFechaFin);


                    // Rows are read one at a time and written straight away, so the result set is
                    // never held in memory.
                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // Counts rows only to report progress. Nothing else in the code uses
                            // this count.
                            nRegistros++;
                            // The state is updated on the first row and then on every multiple of
                            // 500, for example rows 1, 500, 1000, which keeps the number of
                            // database writes low on large results.
                            if ((nRegistros == 1) || ((nRegistros % 500) == 0))
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + nRegistros.ToString());

                            // One builder is reused, so it is cleared before each row. Otherwise
                            // the header or the previous row would be written again.
                            sb.Clear();

                            // Each value is added as text followed by the separator. A DBNull
                            // value becomes an empty field, so columns keep their positions.
                            sb.Append(dr.GetValue(0) + Separador);
                            sb.Append(dr.GetValue(1) +Separador);
                            sb.Append(dr.GetValue(2) +Separador);
                            sb.Append(dr.GetValue(3) +Separador);
                            sb.Append(dr.GetValue(4) +Separador);
                            sb.Append(dr.GetValue(5) +Separador);
                            sb.Append(dr.GetValue(6) +Separador);
                            sb.Append(dr.GetValue(7) +Separador);
                            sb.Append(dr.GetValue(8) +Separador);
                            sb.Append(dr.GetValue(9) +Separador);
                            sb.Append(dr.GetValue(10) +Separador);
                            sb.Append(dr.GetValue(11) +Separador);
                            sb.Append(dr.GetValue(12) +Separador);
                            sb.Append(dr.GetValue(13) +Separador);
                            sb.Append(dr.GetValue(14) +Separador);
                            sb.Append(dr.GetValue(15) +Separador);
                            // FECHAEMBARGO is rewritten as dd/MM/yyyy. An empty value leaves an
                            // empty field, and a value that DateTime.Parse cannot read throws and
                            // fails the whole request.
                            if(dr.GetValue(16).ToString().Equals(""))
                            sb.Append(Separador);
                            else
                            sb.Append(DateTime.Parse(dr.GetValue(16).ToString()).ToString("dd/MM/yyyy") + Separador);
                            sb.Append(dr.GetValue(17) + Separador);
                            sb.Append(dr.GetValue(18) + Separador);
                            sb.Append(dr.GetValue(19) + Separador);
                            sb.Append(dr.GetValue(20) + Separador);
                            sb.Append(dr.GetValue(21) + Separador);
                            sb.Append(dr.GetValue(22) + Separador);
                            sb.Append(dr.GetValue(23) + Separador);
                            sb.Append(dr.GetValue(24) + Separador);
                            sb.Append(dr.GetValue(25) + Separador);
                            sb.Append(dr.GetValue(26) + Separador);

                            // Occurrences of Environment.NewLine are removed from the observations
                            // so that each record stays on a single output line. Null values fall
                            // through unchanged and become an empty field.
                            if (((dr.GetValue(27)) != null) && ((dr.GetValue(27)) != System.DBNull.Value))
                                sb.Append(dr.GetValue(27).ToString().Replace(Environment.NewLine, string.Empty) + Separador);
                            else
                                sb.Append(dr.GetValue(27) + Separador);

                            // The helper returns a builder, and sb is reassigned to it so the
                            // written line is the replaced text.
                            if (bCterEspeciales)
                                sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                            // Receives the reader while it is positioned on the current row, so it
                            // must run before the next Read.
                            prcHerramientas.GenerarNodoGuia(dr);
                            prcHerramientas.EscribirLinea(sb, true, false, 0);
                        }
                }
            }
                // Runs only after the reader and command blocks have closed, when every row has
                // been written.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                prcHerramientas.TerminarGeneracionArchivo();

                // The file is closed first and then stored against the request as CSV.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                //Cuarto Parámetro tipo de separador
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV", null);

                // Terminado is set only when every earlier step has succeeded; otherwise the catch
                // block sets Error.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

            }
            catch (Exception Ex)
            {
                // Logs the exception, then stores its full text as the error message on the
                // request.
                UtilHG.EventoCatch(Ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, Ex.ToString());
            }
            finally
            {
                // Closes the connection only if it is still open, which covers failures that
                // happen before the using block ends.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar, because it stores the values that Ejecutar and
        /// ResultadoParametro read.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;


            // Replaces the PeticionBD created in the constructor, then marks the request as in
            // progress with "Iniciando...".
            bdPeticion = new PeticionBD(Motor);

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

        }

        /// <summary>
        /// Returns the Valor of the Param at position iIndex under the first PeticionReporte/Params
        /// element. A missing element or an index out of range makes the call throw. Cod must parse
        /// as a decimal, or decimal.Parse throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValor = null;
            string vTipoDato;
            //recibe la info
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sParamXML);
            XmlNode peticionReporte = (XmlNode)xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode parametro = peticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCod = decimal.Parse(parametro.SelectSingleNode("Cod").InnerText.ToString());
            vTipoDato = parametro.SelectSingleNode("TipoDato").InnerText.ToString();

            // TipoDato "F" marks a date, which is parsed exactly as yyyy/MM/dd and returned as a
            // DateTime. Any other type returns the raw text.
            if (vTipoDato == "F")
                oValor = DateTime.ParseExact(parametro.SelectSingleNode("Valor").InnerText.ToString(), "yyyy/MM/dd", null);
            else
                oValor = parametro.SelectSingleNode("Valor").InnerText.ToString();
            return oValor;
        }

    }
}
