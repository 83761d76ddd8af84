/*
 * Builds a semicolon-separated payroll summary and stores it as a csv file for a report request.
 * The summary has one line per grade or per job position and one column per payroll concept.
 * Inicializar must run first: it keeps the request XML that ResultadoParametro reads by position,
 * and it creates the PeticionBD used for every state change. Ejecutar then runs three queries in
 * order on one connection: the posted payrolls in the date range, the concept list that fixes the
 * column order, and a pivot of amounts per grouping and concept. Column sums are carried row by
 * row and written as a closing Total General line.
 */
using System;
using System.Data;
using System.Text;

using EVROLIN.HG.BD;
using System.Xml;
using EVROLIN.HG.Comun;
using SpreadsheetLight;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// Report job run through IArchivosPLanos; its state lives in fields set by the constructor and
    /// by Inicializar, and Ejecutar reads them.
    /// </summary>
    class  NominaConsolidada2 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Raw request XML; ResultadoParametro parses it again on every call.
        /// </summary>
        private string sParamXML = "";

        private string sNombreClase;
        private string sModulo;
        private string sEspacioNombres;

        /// <summary>
        /// Identifier of the request whose state is updated at each stage and under which the
        /// finished file is inserted.
        /// </summary>
        private long CodPeticion;
        private bool bCterEspeciales;
        /// <summary>
        /// Passed through unchanged to file initialization and to insertion of the generated file.
        /// </summary>
        private bool bArchivoBase;

        /// <summary>
        /// Created in Inicializar, not in the constructor, so Inicializar must be called before
        /// Ejecutar.
        /// </summary>
        private PeticionBD bdPeticion;

        private PeticionReporte oPeticionReporte;

        /// <summary>
        /// Kept as a field so the finally block in Ejecutar can reach it; the using statement there
        /// assigns it.
        /// </summary>
        private IDbConnection cnBD;
        private HerramientasReportes prcHerramientas;
        public UtilHG Funcion;

        /// <summary>
        /// Prepares the file tools with the inherited Motor and records the class name and
        /// namespace; the request itself arrives later through Inicializar.
        /// </summary>
        public NominaConsolidada2(Motor MotorBD) : base(MotorBD) {
            prcHerramientas = new HerramientasReportes(Motor);

            sNombreClase = GetType().Name;
            sEspacioNombres = GetType().Namespace;
            // Takes the last two characters of the namespace, so "EvbeLio.Rpt.PP" gives
            // "PP".
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
            Funcion = new UtilHG();
        }

        #region Ejecutar

        /// <summary>
        /// The argument is ignored; the report runs exactly as in Ejecutar().
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Every stage reports progress through CambiarEstado, and an exception at any stage is
        /// caught and recorded as the request's Error state.
        /// </summary>
        public void Ejecutar() {
            string sModuloRpt = "NominaConsolidadaAdmin";
            string sNombreArchivo = "LIQUIDACION_TCL";
            StringBuilder sb = new StringBuilder();
            // The separator is appended after every column, including the last, so each line ends
            // with a semicolon.
            String SeparadorArchivo = ";";

            // Parameters are read by position: 0 and 1 are the date range, 2 a cost-centre prefix,
            // 3 the concept type, 4 the grouping (1 grade, 2 job position) and 5 the consolidation
            // mode. Dates come back as DateTime and are turned into text, then parsed again.
            DateTime dFechaIni = DateTime.Parse(ResultadoParametro(0).ToString());
            DateTime dFechaFin = DateTime.Parse(ResultadoParametro(1).ToString());
            String sCentroCosto = ResultadoParametro(2).ToString();
            String stipoconcepto = ResultadoParametro(3).ToString();
            decimal dReportarPor = decimal.Parse(ResultadoParametro(4).ToString());
            decimal dConsolidarpor = decimal.Parse(ResultadoParametro(5).ToString());

            // Configuration 6092 is a comma list of process codes left out of every query, with an
            // empty default. Configuration 6093 is the list of schema groups kept, with a default
            // of 1. Both are pasted into the SQL text as they are.
            string sProcesosNoUtilizados = Motor.LeerConfiguracion(6092, "");
            string sEsquemaGrupo = Motor.LeerConfiguracion(6093, "1");

            // sConceptos becomes the quoted IN list for the pivot, and sNomina the quoted list of
            // payroll codes shared by all later queries.
            StringBuilder sConceptos = new StringBuilder();
            StringBuilder sNomina = new StringBuilder();

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

                    // Starts the output before any line is written; the matching
                    // TerminarGeneracionArchivo call comes after the total line.
                    prcHerramientas.inicializarGeneracionArchivo(sModuloRpt, sNombreArchivo, bArchivoBase);

                    //INICIO CONCEPTOS-----------------------------------------------------
                    #region Se obtienen las nominas del periodo
                    using (IDbCommand comand = Motor.CrearCommand())
                    {
                        // The SQL wraps each code in single quotes, so the reader only has to join
                        // them with commas: payrolls 101 and 102 give '101','102'. Only payrolls
                        // in state H whose date falls in the range are taken.
                        comand.CommandText = @"SELECT distinct(concat('''',concat(CODNOMINA,''''))) NOMINA FROM LIQUIDACIONBASE_TCL where fechado between " + Motor.CrearParam(comand, "FechaIni") + " and " + Motor.CrearParam(comand, "FechaFin") + " and estado='H'";
                        Motor.ValorParam(comand, "FechaIni", dFechaIni);
                        Motor.ValorParam(comand, "FechaFin", dFechaFin);
                        comand.Connection = cnBD;
                        using (IDataReader dr = comand.ExecuteReader())
                        {
                            while (dr.Read()){
                                sNomina.Append(dr["NOMINA"].ToString() + ",");
                            }
                            // With no payroll the list stays empty; otherwise the trailing comma
                            // left by the loop is removed.
                            if(sNomina.Length ==0){
                                sNomina.Clear();
                                sNomina.Append("");
                            }else{
                                sNomina.Remove(sNomina.Length-1, 1);
                            }
                        }
                        
                    }
                    #endregion
                    #region CONCEPTOS
                    IDbCommand commandConceptos;
                    using (commandConceptos = Motor.CrearCommand())
                    {
                        // Lists each concept of the requested type once, ordered by code, with
                        // accented vowels and ñ replaced by plain letters. This order becomes both
                        // the header column order and the order of the pivot IN list, which keeps
                        // names and amounts aligned.
                        commandConceptos.CommandText = @"SELECT
                                                        L.CODCONCEPTO,
                                                        TRANSLATE(C.CONCEPTO, 'áéíóúÁÉÍÓÚñ', 'aeiouAEIOUn') CONCEPTO
                                                     FROM 
                                                        LIQUIDACION_TCL L
                                                        INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION=L.NUMVINCULACION AND VD.VINCULACIONDET=L.VINCULACIONDET
                                                        INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = L.CODESQUEMA
                                                        INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
                                                        INNER JOIN PROCESOLIQUIDACIONDET_TCL PLD ON PLD.CODNOMINA=L.CODNOMINA AND L.CODPROCESO = PLD.CODPROCESO  
                                                        INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA=L.CODNOMINA 
                                                        INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO=L.CODCONCEPTO
                                                     WHERE 1=1
                                                        AND L.CODNOMINA in (" + sNomina + @")
                                                        AND L.TIPOCONCEPTO =" + Motor.CrearParam(commandConceptos, "TipoConcepto") + @"
                                                        AND L.CODCENTROCOSTO LIKE CONCAT(" + Motor.CrearParam(commandConceptos, "CentroCosto") + @",'%')
                                                        AND PLD.CODPROCESO NOT IN (" + sProcesosNoUtilizados + @")
                                                        AND PL.ESTADO='H'
                                                        AND GG.CODESQUEMAGRUPO IN (" + sEsquemaGrupo + @")
                                                     GROUP BY L.CODCONCEPTO,C.CONCEPTO
                                                     ORDER BY L.CODCONCEPTO";

                        Motor.ValorParam(commandConceptos, "TipoConcepto", stipoconcepto);
                        Motor.ValorParam(commandConceptos, "CentroCosto", sCentroCosto);
                    #endregion
                    

                    #region concepto cursor
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");
                        // The first header column follows the grouping; any value other than 1 is
                        // labelled as job position.
                        if (dReportarPor == 1)
                            sb.Append("Grado"+ SeparadorArchivo + "Nro. Funcionarios" + SeparadorArchivo);
                        else
                            sb.Append("Cargo Empresa" + SeparadorArchivo + "Nro. Funcionarios" + SeparadorArchivo);
                    
                        // Example: codes A and B build 'A','B',' and the two trailing characters
                        // are then cut, leaving 'A','B'. With no concepts only the opening quote
                        // is present, so the list is emptied instead.
                        sConceptos.Append("'");
                        commandConceptos.Connection = cnBD;
                        using (IDataReader dr = commandConceptos.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                sConceptos.Append(dr["CODCONCEPTO"].ToString() + "','");
                                // Header columns are the concept names, in the same order as the
                                // codes appended to sConceptos.
                                sb.Append(dr["CONCEPTO"].ToString() + SeparadorArchivo);
                            }
                            // The header closes with Total General, matching the per-row total
                            // written after the concept columns.
                            sb.Append("Total General" + SeparadorArchivo);
                            if (sConceptos.Length > 2)
                                sConceptos.Remove(sConceptos.Length - 2, 2);
                            else
                            {
                                sConceptos.Clear();
                                sConceptos.Append("");
                            }
                            prcHerramientas.EscribirLinea(sb, true, false, 0);
                        }
                    }
                    #endregion
                    //FIN CONCEPTOS-------------------------------------------------------

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso de Detalle ");
                    // Running sums for every output column after the label: slot 0 is the employee
                    // count, then each concept, then the row total. Slots stay null until a row
                    // adds to them.
                    object[] sumatoria_columnas;
                    #region Cursor cabeceras

                        using (IDbCommand command = Motor.CrearCommand())
                        {
                            // The detail query is assembled in pieces because the grouping column,
                            // its join and the RI handling change with parameters 4 and 5.
                            command.CommandText = @"WITH 
                                                TEMPORAL 
                                                AS(
                                                    SELECT 
                                                    TABLA.AGRUPACION,
                                                    TABLA.CODCONCEPTO,";
                                                // With income concepts (I) and consolidation mode 1,
                                                // RI amounts of deduction type are subtracted from
                                                // the net; otherwise the net is the concept sum plus
                                                // RJ.
                                                if(stipoconcepto == "I" && dConsolidarpor==1)
                                                    command.CommandText +="SUM(((TABLA.SUMA_CONCEPTO)+(TABLA.SUMA_RJ))-TABLA.SUMA_RI) TOTAL_NETO ";
                                                else
                command.CommandText +=   "SUM(((TABLA.SUMA_CONCEPTO)+(TABLA.SUMA_RJ))) TOTAL_NETO ";
                command.CommandText +=   @"  FROM 
                                                                            (SELECT ";
                                                                            if(dReportarPor==1)
                command.CommandText +=       "  VD.GRADO AGRUPACION,";
                                                                            else 
                command.CommandText +=       "  CE.CODCARGOEMPRESA AGRUPACION,";
                // The inner query splits amounts by class: VN of the requested type, RJ of income
                // type and, in the consolidating case, RI of deduction type; any other class adds
                // 0. NombreParam refers to the TipoConcepto parameter that CrearParam creates
                // further down, in the WHERE clause.
                command.CommandText +=   @"      L.CODCONCEPTO,
                                                                                (CASE WHEN L.CLASECONCEPTO='VN' AND L.TIPOCONCEPTO=" + Motor.NombreParam("TipoConcepto") + @" THEN SUM(L.VALOR) ELSE 0 END)SUMA_CONCEPTO ,
                                                                                (CASE WHEN L.CLASECONCEPTO='RJ' AND L.TIPOCONCEPTO='I' THEN SUM(L.VALOR) ELSE 0 END) SUMA_RJ";
                                                                if(stipoconcepto == "I" && dConsolidarpor==1)
                                                command.CommandText +="  ,(CASE WHEN L.CLASECONCEPTO='RI' AND L.TIPOCONCEPTO='D' THEN SUM(L.VALOR) ELSE 0 END) SUMA_RI ";
                command.CommandText +=   @"   FROM LIQUIDACION_TCL L
                                                                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION=L.NUMVINCULACION AND VD.VINCULACIONDET=L.VINCULACIONDET";
                                                                                // Job position is taken from the acting position
                                                                                // (CODENCARGO) when it is set, otherwise from the
                                                                                // regular one.
                                                                                if(dReportarPor==2)
                command.CommandText +="  INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA=(CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END) ";
                                                                                else
                command.CommandText +="  INNER JOIN GRADO_TPP G ON G.CODGRADO=VD.GRADO";
                // Rows must belong to the payroll list, match the cost-centre prefix, come from an
                // allowed process, belong to a payroll process in state H and fall in one of the
                // configured schema groups. In the consolidating case RI deduction rows are
                // admitted as well, so SUMA_RI has data to sum.
                command.CommandText +=@"      INNER JOIN ESQUEMAGRUPODET_TCL EGD ON EGD.CODESQUEMA = L.CODESQUEMA
                                                                                INNER JOIN ESQUEMAGRUPO_TCL EG ON EG.CODESQUEMAGRUPO = EGD.CODESQUEMAGRUPO
                                                                                INNER JOIN PROCESOLIQUIDACIONDET_TCL PLD ON PLD.CODNOMINA=L.CODNOMINA AND L.CODPROCESO = PLD.CODPROCESO 
                                                                                INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA=L.CODNOMINA 
                                                                              WHERE 1=1
                                                                                AND L.CODNOMINA in (" + sNomina + @")
                                                                                AND (L.TIPOCONCEPTO  =" + Motor.CrearParam(command, "TipoConcepto") + (stipoconcepto == "I" && dConsolidarpor==1 ? " OR (L.CLASECONCEPTO='RI' AND L.TIPOCONCEPTO='D')" : "") + @")
                                                                                AND VD.CODCENTROCOSTO LIKE CONCAT(" + Motor.CrearParam(command, "CentroCosto") + @",'%')
                                                                                AND PLD.CODPROCESO NOT IN (" + sProcesosNoUtilizados + @")
                                                                                AND PL.ESTADO='H'
                                                                                AND EG.CODESQUEMAGRUPO IN (" + sEsquemaGrupo + @")
                                                                              GROUP BY ";
                                                            if(dReportarPor==1)
                command.CommandText +="  VD.GRADO,";
                                                            else
                command.CommandText +="  CE.CODCARGOEMPRESA,";
                // Grouping by class and type at the inner level, then summing again per grouping
                // and concept, merges the VN, RJ and RI parts into one TOTAL_NETO per pair.
                command.CommandText +=@"      L.CODCONCEPTO,
                                                                                L.CLASECONCEPTO,
                                                                                L.TIPOCONCEPTO
                                                                              ORDER BY AGRUPACION ASC,L.CODCONCEPTO ASC
                                                                              ) TABLA
                                                                          GROUP BY   
                                                                            TABLA.AGRUPACION,
                                                                            TABLA.CODCONCEPTO
                                                                          ORDER BY 
                                                                            TABLA.AGRUPACION ASC,
                                                                            TABLA.CODCONCEPTO ASC
                                                                        )
                                                                        SELECT * FROM (
                                                                          SELECT
                                                                                AGRUPACION,
                                                                                CODCONCEPTO,";
                                                                                if(dReportarPor==1){
                // Counts distinct employees per grade over the same payrolls and cost centre, so a
                // person with several concepts is counted once. This count leaves out the same
                // processes as the amounts (setting 6092) and does not filter by schema group.
                command.CommandText +=@"  (SELECT 
                                                                                COUNT(DISTINCT(VD2.CODEMPLEADO)) 
                                                                                FROM VINCULACIONDET_TPP VD2 
                                                                                INNER JOIN LIQUIDACION_TCL L ON L.NUMVINCULACION=VD2.NUMVINCULACION AND L.VINCULACIONDET=VD2.VINCULACIONDET 
                                                                                INNER JOIN PROCESOLIQUIDACIONDET_TCL PLD ON PLD.CODNOMINA=L.CODNOMINA AND L.CODPROCESO = PLD.CODPROCESO
                                                                                INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA=L.CODNOMINA 
                                                                                INNER JOIN GRADO_TPP G ON G.CODGRADO=VD2.GRADO
                                                                                WHERE VD2.CODCENTROCOSTO LIKE CONCAT(" + Motor.NombreParam("CentroCosto") + @",'%') 
                                                                                AND L.TIPOCONCEPTO =" + Motor.NombreParam("TipoConcepto") + @" 
                                                                                AND PLD.CODPROCESO NOT IN (" + sProcesosNoUtilizados + @")
                                                                                AND PL.ESTADO='H'
                                                                                AND VD2.GRADO = (TEMPORAL.AGRUPACION) 
                                                                                AND L.CODNOMINA in (" + sNomina + @"))TOTAL_FUNCIONARIOS,";
                                                    }else{

                // Same distinct employee count for job positions, matching on the acting position
                // when it is set, as the amount query does.
                command.CommandText +=@"  (SELECT 
                                                                                COUNT(DISTINCT(VD2.CODEMPLEADO)) 
                                                                                FROM VINCULACIONDET_TPP VD2 
                                                                                INNER JOIN LIQUIDACION_TCL L ON L.NUMVINCULACION=VD2.NUMVINCULACION AND L.VINCULACIONDET=VD2.VINCULACIONDET 
                                                                                INNER JOIN PROCESOLIQUIDACIONDET_TCL PLD ON PLD.CODNOMINA=L.CODNOMINA AND L.CODPROCESO = PLD.CODPROCESO
                                                                                INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA=L.CODNOMINA 
                                                                                INNER JOIN CARGOEMPRESA_TPP CE2 ON CE2.CODCARGOEMPRESA=(CASE WHEN VD2.CODENCARGO IS NOT NULL THEN VD2.CODENCARGO ELSE VD2.CODCARGOEMPRESA END)
                                                                                WHERE VD2.CODCENTROCOSTO LIKE CONCAT(" + Motor.NombreParam("CentroCosto") + @",'%') 
                                                                                AND L.TIPOCONCEPTO =" + Motor.NombreParam("TipoConcepto") + @" 
                                                                                AND PLD.CODPROCESO NOT IN (" + sProcesosNoUtilizados + @")
                                                                                AND PL.ESTADO='H'
                                                                                AND CE2.CODCARGOEMPRESA = (TEMPORAL.AGRUPACION) 
                                                                                AND L.CODNOMINA in (" + sNomina + @"))TOTAL_FUNCIONARIOS,";
                                                    }
                // The pivot turns each concept code from sConceptos into a column holding the
                // summed TOTAL_NETO. The result reads grouping, employee count, then one column
                // per concept in header order; a concept with no amount for a grouping comes back
                // empty.
                command.CommandText +=@"      TOTAL_NETO
                                                                          FROM TEMPORAL
                                                                        )
                                                                        pivot 
                                                                        (
                                                                           SUM(TOTAL_NETO)
                                                                           for CODCONCEPTO in (" + sConceptos + @")
                                                                        )";
                            // One value per parameter name serves every place in the query that
                            // refers to TipoConcepto or CentroCosto.
                            Motor.ValorParam(command, "TipoConcepto", stipoconcepto);
                            Motor.ValorParam(command, "CentroCosto", sCentroCosto);

                            command.Connection = cnBD;
                            sb.Clear();
                            using (IDataReader dr = command.ExecuteReader())
                            {
                                // Sized to FieldCount: slot k holds the sum for output column k+1,
                                // and the last slot holds the sum of row totals, since the label
                                // column needs no sum.
                                sumatoria_columnas = new object[dr.FieldCount];
                                decimal dValorConcepto = 0;
                                decimal dTotalNeto = 0;

                                while (dr.Read())
                                {
                                    sb.Clear();
                                    sb.Append(dr[0].ToString() + SeparadorArchivo);
                                    // Column 1 is the employee count; it is added to slot 0 and
                                    // printed, but it is not part of the row total.
                                    dValorConcepto = decimal.Parse(dr[1].ToString());
                                    sb.Append(dr[1].ToString() + SeparadorArchivo);
                                    sumatoria_columnas[0] = (sumatoria_columnas.GetValue(0) == null ? 0 : (decimal)sumatoria_columnas.GetValue(0)) + dValorConcepto;
                                    for (int i = 2; i < dr.FieldCount; i++)
                                    {
                                        // Empty pivot cells are counted and printed as 0. Example:
                                        // a count of 3 with concept cells 100 and empty gives the
                                        // line G;3;100;0;100; and adds 100 to the row total.
                                        sumatoria_columnas[i - 1] = (sumatoria_columnas.GetValue(i - 1) == null ? 0 : (decimal)sumatoria_columnas.GetValue(i - 1)) + decimal.Parse(dr[i].ToString() == "" ? "0" : dr[i].ToString());
                                        dTotalNeto = dTotalNeto + decimal.Parse(dr[i].ToString() == "" ? "0" : dr[i].ToString());
                                        sb.Append((dr[i].ToString() == "" ? "0" : dr[i].ToString()) + SeparadorArchivo);
                                    }
                                    // Adds this row's total to the last slot; dTotalNeto is reset
                                    // after the line is written, so each row starts from 0.
                                    sumatoria_columnas[dr.FieldCount-1] = (sumatoria_columnas.GetValue(dr.FieldCount - 1) == null ? 0 : (decimal)sumatoria_columnas.GetValue(dr.FieldCount - 1)) + dTotalNeto;
                                    sb.Append(dTotalNeto.ToString() + SeparadorArchivo);
                                    prcHerramientas.EscribirLinea(sb, true, false, 0);
                                    dTotalNeto = 0;
                                }
                                
                            }
                        }
                    #endregion
                        // The total line mirrors the header layout; if no detail row was read,
                        // every slot is still null and prints as an empty cell.
                        sb.Clear();
                        sb.Append("Total General" + SeparadorArchivo);
                        for (int i = 0; i <= sumatoria_columnas.Length - 1; i++)
                        {
                            sb.Append((sumatoria_columnas[i] == null ? "" : sumatoria_columnas[i].ToString()) + SeparadorArchivo);
                        }
                        prcHerramientas.EscribirLinea(sb, true, false, 0);

                    // The file is finished before it is inserted for the request, and only after
                    // that is the request marked as done.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Terminar Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertar Archivo");
                    // Stores the finished file under the request with the extension csv.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "csv", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception exception)
            {
                // Logs the exception, then records its full text as the request's error state.
                UtilHG.EventoCatch(exception);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, exception.ToString());
            }
            finally
            {
                // The using block has already disposed the connection; this closes it only if it
                // is still open at this point.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        #endregion

        #region Inicializar

        /// <summary>
        /// Must run before Ejecutar. It stores the request XML and flags, creates the PeticionBD
        /// used for status updates and marks the request as started; the XML is also deserialized
        /// into oPeticionReporte.
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);

        }

        #endregion

        #region ResultadoParametro

        /// <summary>
        /// Reparses the stored XML on each call and takes the zero-based iIndex-th Param under
        /// Params of the first PeticionReporte element. An index past the end leaves parametro
        /// null, and the next read throws. Cod must parse as a decimal. Values of type F must use
        /// year/month/day with slashes and come back as DateTime; all other values come back as the
        /// Valor text.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            
            decimal decCod;
            object valPar;

            XmlDocument document = new XmlDocument();
            document.LoadXml(sParamXML);
            XmlNode peticion = document.GetElementsByTagName("PeticionReporte")[0];

            XmlNode parametro = peticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            decCod = decimal.Parse(parametro.SelectSingleNode("Cod").InnerText);
            
            if (parametro.SelectSingleNode("TipoDato").InnerText.ToString() == "F")
                valPar = DateTime.ParseExact(parametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                valPar = parametro.SelectSingleNode("Valor").InnerText.ToString();
            return valPar;
        }

        #endregion
    }
}
