/*
 * Builds a semicolon-separated CSV payroll summary for one group of staff grades. It reads seven
 * positional parameters from the request XML, collects the closed payroll codes whose start date
 * falls in the date range, and reads the matching concept codes and names to build the header. A
 * pivot query then gives one row per grade, with its staff count and one amount column per
 * concept. Each row is written through the shared report helper with a row total, and running
 * column totals feed a closing "Total General" line. The file is stored against the request.
 * Inicializar must run before Ejecutar, because it sets the XML, the request code and the status
 * writer.
 */
using System;
using System.Text;
using System.Data;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.PP
{

    /// <summary>
    /// Payroll report that the host drives through Inicializar and then Ejecutar, with progress and
    /// errors recorded on the request through bdPeticion.
    /// </summary>
    public class NominaConsolidada1 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Raw request XML kept by Inicializar; ResultadoParametro parses it again on every call to
        /// pull one positional parameter.
        /// </summary>
        string sParamXML = "";

        #region Atributos

        // Atributos Generales
        string sNombreClase;
        /// <summary>
        /// Taken from the last two characters of the namespace in the constructor, so
        /// "EvbeLio.Rpt.PP" gives "PP".
        /// </summary>
        string sModulo;
        string sEspacioNombres;
        // Atributos Especificos
        long CodPeticion;
        /// <summary>
        /// Passed in by Inicializar; bArchivoBase is handed to the report helper both when
        /// generation starts and when the finished file is stored.
        /// </summary>
        bool bCterEspeciales;
        bool bArchivoBase;

        // Objetos de Acceso a Datos
        PeticionBD bdPeticion;

        // Objetos de Datos 
        PeticionReporte oPeticionReporte;
        /// <summary>
        /// Shared by Ejecutar's using block and its finally clause, so the connection can be closed
        /// even when a step inside the try fails.
        /// </summary>
        IDbConnection cnBD = null;
        public UtilHG Funcion;

        // Objetos de Proceso
        HerramientasReportes prcHerramientas;

        #endregion

        #region Constructores

        /// <summary>
        /// Builds the report helper on the same database engine and records the class, namespace
        /// and module names. No request data is loaded until Inicializar is called.
        /// </summary>
        public NominaConsolidada1(Motor MotorBD)
            : base(MotorBD)
        {
            // The helper holds the file being generated between inicializarGeneracionArchivo, the
            // EscribirLinea calls and TerminarGeneracionArchivo, so one instance must serve the
            // whole run.
            prcHerramientas = new HerramientasReportes(Motor);
            #region Inicializar Reporte Generico

            // Read from the runtime type, so a subclass would report its own name and namespace.
            sNombreClase = this.GetType().Name;
            sEspacioNombres = this.GetType().Namespace;
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);

            #endregion
            // Public utility instance; the static UtilHG.EventoCatch call in Ejecutar does not go
            // through it.
            Funcion = new UtilHG();

        }
        #endregion


        /// <summary>
        /// Ignores its argument and runs the same report as the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole report in a fixed order: parameters, payroll list, header and concept
        /// list, pivoted detail, totals line, file close and store. Each later query depends on
        /// strings built by the earlier ones.
        /// </summary>
        public void Ejecutar()
        {
            // Report name and code passed to the helper when file generation starts.
            string NombreReporte = "NominaConsolidadaDocentes";
            string CodigoReporte = "LIQUIDACION_TCL";
            StringBuilder sbEncabezado;
            sbEncabezado = new StringBuilder();
            // Every header, detail and total line ends with this separator, including the last
            // value.
            string sSeparador = ";";
            #region Parametros

            // Parameters are positional. Index 0 is the start date and 1 the end date; type "F"
            // values arrive as DateTime and are turned into a string here and parsed back. These
            // reads run before the try block, so a missing or malformed parameter throws to the
            // caller without setting the request to Error.
            DateTime pFechaIni = DateTime.Parse(ResultadoParametro(0).ToString()); ; //contiene la fecha inicial 
            DateTime pFechaFin = DateTime.Parse(ResultadoParametro(1).ToString()); ; //contiene la fecha final 
            string pCentroCosto = ResultadoParametro(2).ToString();
            string pTipoConcepto = ResultadoParametro(3).ToString();
            string pTipoDocente = ResultadoParametro(4).ToString(); //codgradogrupo
            // Index 5 switches on the RI deduction logic only when it equals 1 and the concept
            // type (index 3) is "I". Index 6 is the post type code, parsed as a decimal.
            decimal pCloseQuincenaPrima = decimal.Parse(ResultadoParametro(5).ToString());
            decimal pCargoTipo = decimal.Parse(ResultadoParametro(6).ToString());
            // Configuration entry 6092 is inserted as raw text inside NOT IN (...) in every query,
            // so it must already be a valid SQL list of process codes.
            string ProcesosExcluir = Motor.LeerConfiguracion(6092, "");
            StringBuilder scConceptoT = new StringBuilder();
            StringBuilder strListaNom = new StringBuilder();
            #endregion


            try
            {
                // The local variable and the cnBD field point to the same connection, so the
                // finally block can check and close it.
                using (IDbConnection dbConnectionLocal = cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // First progress message; Inicializar has already set the same "Iniciando..."
                    // state.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
                    // Must come before any EscribirLinea call, since the header and rows are
                    // written into the file this opens.
                    prcHerramientas.inicializarGeneracionArchivo(NombreReporte, CodigoReporte, bArchivoBase);

                    using (IDbCommand dbCommandLista = Motor.CrearCommand())
                    {
                        // The SQL wraps each payroll code in single quotes, so every value read
                        // below is already a quoted literal such as 'N1'. Only payrolls in state
                        // 'H' whose start date falls in the range are listed.
                        dbCommandLista.CommandText = "SELECT distinct(concat('''',concat(CODNOMINA,''''))) NOMINA FROM LIQUIDACIONBASE_TCL where fechaini between " + Motor.CrearParam(dbCommandLista, "FechaIni") + " and " + Motor.CrearParam(dbCommandLista, "FechaFin") + " and estado='H'";

                        Motor.ValorParam(dbCommandLista, "FechaIni", pFechaIni);
                        Motor.ValorParam(dbCommandLista, "FechaFin", pFechaFin);
                        dbCommandLista.Connection = cnBD;
                        using (IDataReader dbDataReaderLista = dbCommandLista.ExecuteReader())
                        {
                            // Joins the quoted codes with commas; two payrolls give "'N1','N2',",
                            // and the trailing comma is removed next.
                            while (dbDataReaderLista.Read())
                                strListaNom.Append(dbDataReaderLista["NOMINA"].ToString() + ",");

                            // With no payrolls the builder is emptied, so the later IN (...) lists
                            // get no values.
                            if (strListaNom.Length != 0)
                                strListaNom.Remove(strListaNom.Length - 1, 1);
                            else
                            {
                                strListaNom.Clear();
                                strListaNom.Append("");
                            }
                           


                        }
                    }

                    #region Conceptos
                    using (IDbCommand dbCommand0 = Motor.CrearCommand())
                    {
                        // Lists the distinct concepts paid to the selected grade group and post
                        // type. Accents are stripped from the names, and rows are ordered by
                        // concept code. This order fixes both the header columns and the pivot
                        // column order later on, which keeps names and amounts aligned.
                        dbCommand0.CommandText = @"SELECT
                                                        L.CODCONCEPTO,
                                                        TRANSLATE(C.CONCEPTO, 'áéíóúÁÉÍÓÚñ', 'aeiouAEIOUn') CONCEPTO
                                                     FROM 
                                                        LIQUIDACION_TCL L
                                                        INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION=L.NUMVINCULACION AND VD.VINCULACIONDET=L.VINCULACIONDET
                                                        INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA=(CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END)
                                                        INNER JOIN CARGO_TPP CA ON CA.CODCARGO=CE.CODCARGO
                                                        INNER JOIN CARGOTIPO_TPP CT ON CT.CODCARGOTIPO=CA.CODCARGOTIPO
                                                        INNER JOIN PROCESOLIQUIDACIONDET_TCL PLD ON PLD.CODNOMINA=L.CODNOMINA  AND L.CODPROCESO = PLD.CODPROCESO
                                                        INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA=L.CODNOMINA 
                                                        INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO=L.CODCONCEPTO
                                                        INNER JOIN GRADO_TPP G ON G.CODGRADO= VD.GRADO 
                                                        INNER JOIN GRADOGRUPO_TPP GG ON GG.CODGRADOGRUPO=G.CODGRADOGRUPO
                                                     WHERE 1=1
                                                        AND L.CODNOMINA in (" + strListaNom + @") 
                                                        AND L.TIPOCONCEPTO =" + Motor.CrearParam(dbCommand0, "TipoConcepto") + @"
                                                        AND L.CODCENTROCOSTO LIKE CONCAT(" + Motor.CrearParam(dbCommand0, "CentroCosto") + @",'%')
                                                        AND PLD.CODPROCESO NOT IN (" + ProcesosExcluir + @")
                                                        AND PL.ESTADO='H'
                                                        AND GG.CODGRADOGRUPO=" + Motor.CrearParam(dbCommand0, "TipoDocente") + @"
                                                        AND CT.CODCARGOTIPO=" + Motor.CrearParam(dbCommand0, "CargoTipo") + @"
                                                     GROUP BY L.CODCONCEPTO,C.CONCEPTO
                                                     ORDER BY L.CODCONCEPTO";
                        // Values are bound by name after CrearParam placed the placeholders in the
                        // text; the order of these calls does not matter.
                        Motor.ValorParam(dbCommand0, "TipoConcepto", pTipoConcepto);
                        Motor.ValorParam(dbCommand0, "TipoDocente", pTipoDocente);
                        Motor.ValorParam(dbCommand0, "CargoTipo", pCargoTipo);
                        Motor.ValorParam(dbCommand0, "CentroCosto", pCentroCosto);
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");

                        // The first two header columns match the first two columns of each detail
                        // row: grade and distinct staff count.
                        sbEncabezado.Append("Grado" + sSeparador + "Nro. Funcionarios" + sSeparador);
                        // Opens the quoted concept list used as the pivot IN list. Each code then
                        // adds "CODE','", so codes A and B give "'A','B','".
                        scConceptoT.Append("'");

                        dbCommand0.Connection = cnBD;

                        using (IDataReader dbDataReader = dbCommand0.ExecuteReader())
                        { 
                            while (dbDataReader.Read())
                            { 
                                scConceptoT.Append(dbDataReader["CODCONCEPTO"].ToString() + "','");

                                // One header column per concept, in the same order as the codes
                                // collected just above.
                                sbEncabezado.Append(dbDataReader["CONCEPTO"].ToString() + sSeparador);
                            }
                            sbEncabezado.Append("Total General" + sSeparador);

                            // Removes the trailing "','" remainder, so "'A','B','" becomes
                            // "'A','B'". With no concepts only the opening quote is left (length
                            // 1), and the list is emptied instead.
                            if (scConceptoT.Length > 2)
                                scConceptoT.Remove(scConceptoT.Length - 2, 2);
                            else
                            {
                                scConceptoT.Clear();
                                scConceptoT.Append("");
                            }

                            // The header is written here, before the detail query runs, so it is
                            // always the first line of the file.
                            prcHerramientas.EscribirLinea(sbEncabezado, true, false, 0);
                        }
                    }
                    #endregion
                    #region Cruce
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso de Detalle ");
                    using (IDbCommand dbCommand1 = Motor.CrearCommand())
                    {
                        // Builds the detail SQL in pieces because the net-amount formula, the
                        // extra RI column and the filter all change with the RI switch. TEMPORAL
                        // holds one net amount per grade and concept.
                        dbCommand1.CommandText = @"WITH 
                                                TEMPORAL 
                                                AS(
                                                    SELECT 
                                                    TABLA.GRADO,
                                                    TABLA.CODCONCEPTO,";
                        // With the switch on, the net amount is VN plus RJ minus RI. For example,
                        // VN 1000, RJ 50 and RI 30 give a net of 1020; otherwise RI is not
                        // subtracted and no RI column exists.
                        if (pTipoConcepto == "I" && pCloseQuincenaPrima == 1)
                            dbCommand1.CommandText += @"  SUM(((TABLA.SUMA_CONCEPTO)+(TABLA.SUMA_RJ))-TABLA.SUMA_RI) TOTAL_NETO ";
                        else
                            dbCommand1.CommandText += @"  SUM(((TABLA.SUMA_CONCEPTO)+(TABLA.SUMA_RJ))) TOTAL_NETO ";

                        dbCommand1.CommandText += @"  FROM 
                                                                            (SELECT 
                                                                                G.CODGRADO GRADO,
                                                                                L.CODCONCEPTO,";
                        // The inner query groups by concept class and type as well, so each CASE
                        // sums one class. The outer GROUP BY then adds these class sums into a
                        // single row per grade and concept.
                        dbCommand1.CommandText += @"      (CASE WHEN L.CLASECONCEPTO='VN' AND L.TIPOCONCEPTO=" + Motor.NombreParam("TipoConcepto") + @" THEN SUM(L.VALOR) ELSE 0 END)SUMA_CONCEPTO , 
                                                                                (CASE WHEN L.CLASECONCEPTO='RJ' AND L.TIPOCONCEPTO='I' THEN SUM(L.VALOR) ELSE 0 END) SUMA_RJ ";
                        // This column is only added when the outer SUM refers to SUMA_RI, so the
                        // two conditions must stay identical.
                        if (pTipoConcepto == "I" && pCloseQuincenaPrima == 1)
                            dbCommand1.CommandText += @"  ,(CASE WHEN L.CLASECONCEPTO='RI' AND L.TIPOCONCEPTO='D' THEN SUM(L.VALOR) ELSE 0 END) SUMA_RI ";


                        // With the switch on, the filter also lets through class RI rows of type
                        // D, even though the chosen concept type is "I". Without this the RI sums
                        // would always be zero.
                        dbCommand1.CommandText += @"   FROM LIQUIDACION_TCL L
                                                                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION=L.NUMVINCULACION AND VD.VINCULACIONDET=L.VINCULACIONDET
                                                                                INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA=(CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END)
                                                                                INNER JOIN CARGO_TPP CA ON CA.CODCARGO=CE.CODCARGO
                                                                                INNER JOIN CARGOTIPO_TPP CT ON CT.CODCARGOTIPO=CA.CODCARGOTIPO
                                                                                INNER JOIN PROCESOLIQUIDACIONDET_TCL PLD ON PLD.CODNOMINA=L.CODNOMINA AND L.CODPROCESO = PLD.CODPROCESO
                                                                                INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA=L.CODNOMINA 
                                                                                INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO=L.CODCONCEPTO
                                                                                INNER JOIN GRADO_TPP G ON G.CODGRADO=VD.GRADO
                                                                                INNER JOIN GRADOGRUPO_TPP GG ON GG.CODGRADOGRUPO=G.CODGRADOGRUPO
                                                                              WHERE 1=1
                                                                                AND L.CODNOMINA in (" + strListaNom + @") 
                                                                                AND (L.TIPOCONCEPTO  =" + Motor.CrearParam(dbCommand1, "TipoConcepto") + (pTipoConcepto == "I" && pCloseQuincenaPrima == 1 ? " OR (L.CLASECONCEPTO='RI' AND L.TIPOCONCEPTO='D')" : "") + @")
                                                                                AND VD.CODCENTROCOSTO LIKE CONCAT(" + Motor.CrearParam(dbCommand1, "CentroCosto") + @",'%')
                                                                                AND PLD.CODPROCESO NOT IN (" + ProcesosExcluir + @")
                                                                                AND PL.ESTADO='H'
                                                                                AND GG.CODGRADOGRUPO=" + Motor.CrearParam(dbCommand1, "TipoDocente") + @"
                                                                                AND CT.CODCARGOTIPO=" + Motor.CrearParam(dbCommand1, "CargoTipo") + @" 
                                                                              GROUP BY G.CODGRADO,L.CODCONCEPTO,L.CLASECONCEPTO,L.TIPOCONCEPTO
                                                                              ORDER BY G.CODGRADO ASC,L.CODCONCEPTO ASC
                                                                              ) TABLA
                                                                          GROUP BY   
                                                                            TABLA.GRADO,
                                                                            TABLA.CODCONCEPTO
                                                                          ORDER BY 
                                                                            TABLA.GRADO ASC,
                                                                            TABLA.CODCONCEPTO ASC
                                                                        )
                                                                        SELECT * FROM (
                                                                          SELECT
                                                                                GRADO,
                                                                                CODCONCEPTO,";
                        // A correlated subquery counts distinct employees per grade under the same
                        // filters as the amounts. The count applies only the chosen concept type,
                        // not the RI extension.
                        dbCommand1.CommandText += @"  (SELECT 
                                                                                COUNT(DISTINCT(VD2.CODEMPLEADO)) 
                                                                                FROM VINCULACIONDET_TPP VD2 
                                                                                INNER JOIN LIQUIDACION_TCL L ON L.NUMVINCULACION=VD2.NUMVINCULACION AND L.VINCULACIONDET=VD2.VINCULACIONDET 
                                                                                INNER JOIN PROCESOLIQUIDACIONDET_TCL PLD ON PLD.CODNOMINA=L.CODNOMINA AND L.CODPROCESO = PLD.CODPROCESO
                                                                                INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA=(CASE WHEN VD2.CODENCARGO IS NOT NULL THEN VD2.CODENCARGO ELSE VD2.CODCARGOEMPRESA END)
                                                                                INNER JOIN CARGO_TPP CA ON CA.CODCARGO=CE.CODCARGO
                                                                                INNER JOIN CARGOTIPO_TPP CT ON CT.CODCARGOTIPO=CA.CODCARGOTIPO
                                                                                INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA=L.CODNOMINA 
                                                                                INNER JOIN GRADO_TPP G ON G.CODGRADO=VD2.GRADO
                                                                                INNER JOIN GRADOGRUPO_TPP GG ON GG.CODGRADOGRUPO=G.CODGRADOGRUPO 
                                                                                WHERE VD2.CODCENTROCOSTO LIKE CONCAT(" + Motor.NombreParam("CentroCosto") + @",'%') 
                                                                                AND L.TIPOCONCEPTO =" + Motor.NombreParam("TipoConcepto") + @" 
                                                                                AND PLD.CODPROCESO NOT IN (" + ProcesosExcluir + @")
                                                                                AND PL.ESTADO='H'
                                                                                AND GG.CODGRADOGRUPO=" + Motor.NombreParam("TipoDocente") + @" 
                                                                                AND CT.CODCARGOTIPO=" + Motor.NombreParam("CargoTipo") + @"  
                                                                                AND VD2.GRADO = (TEMPORAL.GRADO) 
                                                                                AND L.CODNOMINA in (" + strListaNom + @")
                                                                            )TOTAL_FUNCIONARIOS,";
                        // The pivot turns each concept code into its own column, in the order of
                        // scConceptoT. The result is GRADO, TOTAL_FUNCIONARIOS, then one column
                        // per concept, and a concept a grade lacks comes back empty.
                        dbCommand1.CommandText +=
                                                                   @"      TOTAL_NETO
                                                                          FROM TEMPORAL
                                                                        )
                                                                        pivot 
                                                                        (
                                                                           SUM(TOTAL_NETO)
                                                                           for CODCONCEPTO in (" + scConceptoT + @")
                                                                        )";
                        // The NombreParam references in the subquery and CASE use the same names,
                        // and these four calls bind values for them on this command.
                        Motor.ValorParam(dbCommand1, "TipoConcepto", pTipoConcepto);
                        Motor.ValorParam(dbCommand1, "TipoDocente", pTipoDocente);
                        Motor.ValorParam(dbCommand1, "CentroCosto", pCentroCosto);
                        Motor.ValorParam(dbCommand1, "CargoTipo", pCargoTipo);

                        dbCommand1.Connection = cnBD;
                        // The header builder is reused as the buffer for each detail line and for
                        // the totals line.
                        sbEncabezado.Clear();
                        object[] objTotales;
                        using (IDataReader dbDataReader1 = dbCommand1.ExecuteReader())
                        {
                            // One slot per result column. Slot 0 sums staff counts, slots 1 to
                            // FieldCount-2 sum the concept columns, and the last slot sums the row
                            // totals. This gives the totals line the same width as the header.
                            objTotales = new object[dbDataReader1.FieldCount];
                            decimal decTotalF = 0;
                            decimal decTotalC = 0;
                            while (dbDataReader1.Read())
                            {
                                sbEncabezado.Clear();

                                // Column 0 is the grade and column 1 the staff count, which is
                                // parsed as a decimal so it can be summed.
                                sbEncabezado.Append(dbDataReader1[0].ToString() + sSeparador);
                                decTotalF = decimal.Parse(dbDataReader1[1].ToString());
                                sbEncabezado.Append(dbDataReader1[1].ToString() + sSeparador);

                                // An empty slot starts from 0, so the first row simply stores its
                                // own value.
                                objTotales[0] = (objTotales.GetValue(0) == null ? 0 : (decimal)objTotales.GetValue(0)) + decTotalF;

                                // Concept columns start at index 2 and are stored one slot lower.
                                // An empty pivot cell is written as "0" and counted as 0, both in
                                // the row total and in its column total.
                                for (int i = 2; i < dbDataReader1.FieldCount; i++)
                                {
                                    objTotales[i - 1] = (objTotales.GetValue(i - 1) == null ? 0 : (decimal)objTotales.GetValue(i - 1)) + decimal.Parse(dbDataReader1[i].ToString() == "" ? "0" : dbDataReader1[i].ToString());
                                    decTotalC += decimal.Parse(dbDataReader1[i].ToString() == "" ? "0" : dbDataReader1[i].ToString());
                                    sbEncabezado.Append((dbDataReader1[i].ToString() == "" ? "0" : dbDataReader1[i].ToString()) + sSeparador);
                                }
                                // The row total goes into the last slot, so the totals line ends
                                // with the grand total of all concept amounts.
                                objTotales[dbDataReader1.FieldCount - 1] = (objTotales.GetValue(dbDataReader1.FieldCount - 1) == null ? 0 : (decimal)objTotales.GetValue(dbDataReader1.FieldCount - 1)) + decTotalC;
                                sbEncabezado.Append(decTotalC.ToString() + sSeparador);

                                prcHerramientas.EscribirLinea(sbEncabezado, true, false, 0);
                                // Reset after each row; decTotalF is overwritten per row and needs
                                // no reset.
                                decTotalC = 0;
                            }
                        }

                        // The closing line repeats the header label "Total General" in the first
                        // column, followed by every slot in order. Any slot still null is written
                        // as an empty value.
                        sbEncabezado.Clear();
                        sbEncabezado.Append("Total General" + sSeparador);
                        for (int i = 0; i < objTotales.Length; i++)
                        {
                            sbEncabezado.Append((objTotales[i] == null ? "" : objTotales[i].ToString()) + sSeparador);
                        }
                        prcHerramientas.EscribirLinea(sbEncabezado, true, false, 0);
                    }
                    #endregion
                    // The file must be finished before it can be stored against the request.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Terminar Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertar Archivo");

                    // Stores the generated file as "csv" under the request code, and only then is
                    // the request marked Terminado.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "csv", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                }

            }
            catch (Exception ex)
            {
                // Any failure after parameter parsing is logged and recorded on the request as
                // Error, with the full exception text. It is not rethrown.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // The using block also disposes the connection; this explicit close only runs
                // while it is still open.
                if (this.cnBD != null && this.cnBD.State == ConnectionState.Open)
                    this.cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar. It stores the parameter XML, request code and file
        /// flags, and creates the status writer that every later step uses.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // The status writer runs on the same engine as the report; its first call marks the
            // request as in progress.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            // Also deserializes the XML into a PeticionReporte object; parameter values are still
            // read straight from the XML.
            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
        }

        /// <summary>
        /// Returns the value of the Param element at position iIndex under PeticionReporte/Params,
        /// as a DateTime for type "F" or as text for any other type.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            decimal pCod;
            object pValor;
            string iTipoDato;
            XmlDocument xmlDoc = new XmlDocument();

            // The XML is parsed again on each call, so seven parameter reads parse it seven times.
            xmlDoc.LoadXml(sParamXML);

            XmlNode oPeticionReporte = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            // Lookup is by position only, so the parameter order in the XML must match the indexes
            // Ejecutar uses. An index past the last Param gives a null node, and reading it
            // throws.
            XmlNode oParamNode = oPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            pCod = decimal.Parse(oParamNode.SelectSingleNode("Cod").InnerText);
            iTipoDato = oParamNode.SelectSingleNode("TipoDato").InnerText.ToString();

            // Date values must use the exact pattern yyyy/MM/dd, for example 2020/01/31; any other
            // format throws.
            if (iTipoDato == "F")
                pValor = DateTime.ParseExact(oParamNode.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                pValor = oParamNode.SelectSingleNode("Valor").InnerText.ToString();

            return pValor;
        }
    }
}
