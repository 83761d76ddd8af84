/*
 * Builds a fixed-width text file from a request's parameters. Inicializar must run first: it
 * stores the parameter XML, the request code and the two flags that Ejecutar and
 * ResultadoParametro read. Ejecutar reads four positional parameters and runs one union query over
 * LIQUIDACION_TCL rows filtered by period, origin code and area. It then writes a header line, one
 * detail line per result row (with a day count from DiasLaborados) and a trailer holding the row
 * count and value total. Progress and the final state are reported through
 * PeticionBD.CambiarEstado. HerramientasReportes is called in a fixed order: start the file, write
 * lines, finish it, then store it.
 */
using System;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using System.Data;
using System.Text;
using System.Linq;



namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos on top of BaseBD; every helper is built from the same Motor, so
    /// all queries and status updates go through one database engine.
    /// </summary>
    class CesantiasArchivoFONCEP : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Set once in the constructor from the runtime type; no other shown member reads them.
        /// </summary>
        private string sNombreClase, sModulo, sEspacioNombres;
        /// <summary>
        /// Request code received in Inicializar; every CambiarEstado call passes it, so it stays 0
        /// until Inicializar has run.
        /// </summary>
        private long CodPeticion;
        //Orden en que se registra la información en el XML del reporte programa
        string sParamXML = "";
        /// <summary>
        /// Both come from Inicializar: bCterEspeciales decides whether each written line passes
        /// through ReemplazarCaracteresEspeciales, and bArchivoBase is handed to both the file
        /// start and the file insert.
        /// </summary>
        private bool bCterEspeciales, bArchivoBase;
        /// <summary>
        /// Report connection, opened inside Ejecutar's using block and closed in its finally if
        /// still open; DiasLaborados also assigns each of its per-row connections to this field.
        /// </summary>
        public IDbConnection cnBD;
        PeticionBD bdPeticion;
        HerramientasReportes prcHerramientas;
        UtilHG Funcion;
        UtilRptBD Util;

        /// <summary>
        /// Only builds helpers and reads type names; no query runs and no request state changes
        /// until Inicializar and Ejecutar are called.
        /// </summary>
        public CesantiasArchivoFONCEP(Motor MotorBD) : base(MotorBD) {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);

            sNombreClase = this.GetType().Name;
            sEspacioNombres = this.GetType().Namespace;
            // Keeps the last two characters of the namespace, e.g. "EvbeLio.Rpt.CL" gives "CL".
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
        }

        /// <summary>
        /// Ignores its argument and runs the parameterless Ejecutar, so the job can be started
        /// through a callback that passes one object.
        /// </summary>
        public void Ejecutar(Object o) {
            Ejecutar();
        }

        /// <summary>
        /// Whole generation run: reads parameters, opens the connection, writes header, detail and
        /// trailer lines, finishes and stores the file, and sets the request to Terminado; any
        /// exception instead sets it to Error.
        /// </summary>
        public void Ejecutar() {
            // Both codes are the same string and are only passed to inicializarGeneracionArchivo.
            String sCodTipoDoc   = "FoncepNomina";
            String sCodPrefactura = "FoncepNomina";
            String sSeparador = ";";
            StringBuilder sbCampos;
            int iFila = 0;
            // Counts rows read so far; it drives the progress update every 500 rows.
            decimal iTiempoEsperaParcial =0;
            // Running sum of every detail VALOR, written in the trailer.
            decimal iDetalleTotalValor = 0;

            
            try {
                // The inner catch turns any failure into an Error state with the exception text;
                // the outer finally still closes the connection whether or not that catch ran.
                try
                {
                    int iMesPlano;
                    int AAAAMMDD;
                    int intprocedencias;
                    int intarea;
                    // Parameters are read by position: 0 goes in the header, 1 is the period, 2
                    // selects the origin codes and is echoed in the header, 3 is the area. A value
                    // that is not an integer string throws FormatException and ends in the Error
                    // state.
                    AAAAMMDD = int.Parse(ResultadoParametro(0).ToString());//AAAAMMDD
                    // The period is read as digits yyyy followed by the month, e.g. 202403, which
                    // is later split into year 2024 and month 3.
                    iMesPlano = int.Parse(ResultadoParametro(1).ToString());//periodo
                    intprocedencias = int.Parse(ResultadoParametro(2).ToString()); //Contrato
                    intarea = int.Parse(ResultadoParametro(3).ToString()); //Área                               
                    // The using disposes the connection when the block ends, including after the
                    // file has been stored and the final state set.
                    using (cnBD = Motor.CrearConnection())
                    {

                     
                    cnBD.Open();

                    // The file must be started before the first EscribirLinea call below.
                    prcHerramientas.inicializarGeneracionArchivo(sCodTipoDoc, sCodPrefactura, bArchivoBase);

                    // All four union branches share the same filters: CODNOMINA must start with
                    // the period as text, CODPROCEDENCIA must be among the PROCEDCESANTARCH alias
                    // outputs for the given Procedencias input, the employee's fund must equal
                    // configuration 6091 (default "0"), the scheme must be in configuration 6534
                    // (default "1"), and the area must match.
                    using (IDbCommand cmdReporte = Motor.CrearCommand(cnBD))
                    {
                        // Branch '1' takes the basic salary (or BASICOENCARGO when CODENCARGO is
                        // set) from the detail row of the latest settlement date; Oracle limits
                        // that lookup with ROWNUM, and other engines with TOP 1. Branch '8' gives
                        // SUBTA when that basic is below twice SALMI for the period's year. Branch
                        // '6' gives PSUBA when it is below LIMAL. Both of these drop rows whose
                        // value is 0. The last branch sums concepts mapped by CONFONCEP to any
                        // other code. UNION removes identical rows, and the result is ordered by
                        // employee, then code.
                        cmdReporte.CommandText = @" 
                            SELECT L.CODEMPLEADO,
                              L.NUMVINCULACION, 
                              SUM(L.VALOR) VALOR,
                              L.CODSALIDA,
                              L.CODAREA 
                              FROM (                            
                                SELECT distinct L.CODEMPLEADO, L.NUMVINCULACION, 
                                  (SELECT CASE WHEN VD.CODENCARGO IS NULL THEN VD.BASICO ELSE BASICOENCARGO END FROM VINCULACIONDET_TPP VD WHERE VD.NUMVINCULACION = V.NUMVINCULACION AND VD.VINCULACIONDET = (SELECT " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? string.Empty : " TOP 1 ") + " VINCULACIONDET FROM LIQUIDACION_TCL WHERE NUMVINCULACION = L.NUMVINCULACION AND CODNOMINA = L.CODNOMINA  AND FECHA = (SELECT MAX(FECHA) FROM LIQUIDACION_TCL WHERE NUMVINCULACION = L.NUMVINCULACION AND CODNOMINA = L.CODNOMINA) AND CODPROCEDENCIA IN (" + Motor.Sql.ObtenerTablaCadena("(SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'PROCEDCESANTARCH' AND CODENTRADA =" + Motor.CrearParam(cmdReporte, "Procedencias") + ")", ",") + ") " + (Motor.Certificado.TipoBD == EnumTipoBD.Oracle ? "AND ROWNUM = 1" : string.Empty) + @")) VALOR,
                                  '1' CODSALIDA,A.CODAREA 
                                  FROM LIQUIDACION_TCL L
                                  INNER JOIN FONDOXEMPLEADO_TPP F ON F.CODEMPLEADO = L.CODEMPLEADO
                                  INNER JOIN VINCULACION_TPP V  ON  L.NUMVINCULACION = V.NUMVINCULACION
                                  INNER JOIN VINCULACIONDET_TPP VD ON VD.VINCULACIONDET = L.VINCULACIONDET AND L.NUMVINCULACION = VD.NUMVINCULACION
                                  INNER JOIN AREA_TPP A ON A.CODAREA = VD.CODAREA
                                  INNER JOIN ESQUEMA_TCL ES ON ES.CODESQUEMA = VD.CODESQUEMA
                                  WHERE 1 = 1 
                                  AND L.CODNOMINA LIKE " + Motor.Sql.ConvChar(Motor.NombreParam("Periodo")) + Motor.Sql.Concat() + @"'%'
                                  AND L.CODPROCEDENCIA IN (" + Motor.Sql.ObtenerTablaCadena("(SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'PROCEDCESANTARCH' AND CODENTRADA =" + Motor.CrearParam(cmdReporte, "Procedencias") + ")", ",") + @")
                                  AND F.CODFONDO = '" + Motor.LeerConfiguracion(6091, "0") + @"'
                                  AND VD.CODESQUEMA IN (" + Motor.LeerConfiguracion(6534, "1") + @")
                                  AND A.CODAREA = " + Motor.NombreParam("Area") + @"
                                  AND L.TIPOCONCEPTO = 'I'
                               ) L
                              GROUP BY 
                              L.CODEMPLEADO,
                              L.NUMVINCULACION, 
                              L.CODSALIDA,
                              L.CODAREA 
                              
                            UNION

                            SELECT L.CODEMPLEADO,
                            L.NUMVINCULACION, 
                            SUM(L.VALOR) VALOR,
                            L.CODSALIDA,
                            L.CODAREA 
                            FROM (SELECT distinct sub.CODEMPLEADO,sub.NUMVINCULACION,
                                      (CASE WHEN sub.VALOR < (SELECT VALOR*2 FROM VARIABLEESQUEMA_TCL WHERE CODVARIABLE = 'SALMI' AND " + Motor.Sql.DatePart("FECHAINI", "year") + " = " + Motor.Sql.SubStr2(Motor.NombreParam("Periodo"), 0, 4) + ") then (SELECT VALOR FROM VARIABLEESQUEMA_TCL WHERE CODVARIABLE = 'SUBTA' AND " + Motor.Sql.DatePart("FECHAINI", "year") + " = " + Motor.Sql.SubStr2(Motor.NombreParam("Periodo"), 0, 4) + @") ELSE 0 END) VALOR,
                                      '8' CODSALIDA,sub.CODAREA 
                                   FROM (SELECT L.CODEMPLEADO,L.NUMVINCULACION,L.CODNOMINA, 
                                          (SELECT CASE WHEN VD.CODENCARGO IS NULL THEN VD.BASICO ELSE BASICOENCARGO END FROM VINCULACIONDET_TPP VD WHERE VD.NUMVINCULACION = V.NUMVINCULACION AND VD.VINCULACIONDET = (SELECT MAX(VINCULACIONDET ) FROM VINCULACIONDET_TPP WHERE NUMVINCULACION = V.NUMVINCULACION AND CODAREA = " + Motor.CrearParam(cmdReporte, "Area") + @" AND FECHAINI < " + Motor.Sql.FechaAddMonths(Motor.Sql.Fecha2(Motor.Sql.SubStr2(Motor.CrearParam(cmdReporte, "Periodo"), 0, 4) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.SubStr2(Motor.NombreParam("Periodo"), 5, Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.SqlClient) ? 1 : 2) + Motor.Sql.Concat() + "'/01'"), 1) + @"-1 AND (FECHAFIN IS NULL OR FECHAFIN > " + Motor.Sql.Fecha2(Motor.Sql.SubStr2(Motor.NombreParam("Periodo"), 0, 4) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.SubStr2(Motor.NombreParam("Periodo"), 5, Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.SqlClient) ? 1 : 2) + Motor.Sql.Concat() + "'/01'") + @"))) VALOR,
                                          A.CODAREA
                                          FROM LIQUIDACION_TCL L
                                          INNER JOIN FONDOXEMPLEADO_TPP F ON F.CODEMPLEADO = L.CODEMPLEADO
                                          INNER JOIN VINCULACION_TPP V  ON  L.NUMVINCULACION = V.NUMVINCULACION					                    
                                          INNER JOIN VINCULACIONDET_TPP VD ON VD.VINCULACIONDET = L.VINCULACIONDET AND L.NUMVINCULACION = VD.NUMVINCULACION
                                          INNER JOIN AREA_TPP A ON A.CODAREA = VD.CODAREA
                                          INNER JOIN ESQUEMA_TCL ES ON ES.CODESQUEMA = VD.CODESQUEMA
                                          WHERE 1 = 1 
                                          AND L.CODNOMINA LIKE " + Motor.Sql.ConvChar(Motor.NombreParam("Periodo")) + Motor.Sql.Concat() + @"'%'
                                          AND L.CODPROCEDENCIA IN (" + Motor.Sql.ObtenerTablaCadena("(SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'PROCEDCESANTARCH' AND CODENTRADA =" + Motor.NombreParam("Procedencias") + ")", ",") + @")
                                          AND F.CODFONDO = '" + Motor.LeerConfiguracion(6091, "0") + @"'
                                          AND VD.CODESQUEMA IN (" + Motor.LeerConfiguracion(6534, "1") + @")
                                          AND A.CODAREA = " + Motor.NombreParam("Area") + @"
                                          AND L.TIPOCONCEPTO = 'I') sub ) L
                            WHERE L.VALOR > 0 
                            GROUP BY 
                            L.CODEMPLEADO,
                            L.NUMVINCULACION, 
                            L.CODSALIDA,
                            L.CODAREA 
                            
                            UNION

                            SELECT L.CODEMPLEADO,
                            L.NUMVINCULACION, 
                            SUM(L.VALOR) VALOR,
                            L.CODSALIDA,
                            L.CODAREA 
                            FROM (SELECT distinct sub.CODEMPLEADO,
                                    sub.NUMVINCULACION,
                                    (CASE WHEN sub.VALOR < (SELECT VALOR FROM VARIABLEESQUEMA_TCL WHERE CODVARIABLE = 'LIMAL' AND " + Motor.Sql.DatePart("FECHAINI", "year") + " = " + Motor.Sql.SubStr2(Motor.NombreParam("Periodo"), 0, 4) + ") then (SELECT VALOR FROM VARIABLEESQUEMA_TCL WHERE CODVARIABLE = 'PSUBA' AND " + Motor.Sql.DatePart("FECHAINI", "year") + " = " + Motor.Sql.SubStr2(Motor.NombreParam("Periodo"), 0, 4) + @") ELSE 0 END) VALOR,
                                    '6' CODSALIDA,
                                    sub.CODAREA 
                                FROM (SELECT L.CODEMPLEADO,L.NUMVINCULACION,L.CODNOMINA, 
                                        (SELECT CASE WHEN VD.CODENCARGO IS NULL THEN VD.BASICO ELSE BASICOENCARGO END FROM VINCULACIONDET_TPP VD WHERE VD.NUMVINCULACION = V.NUMVINCULACION AND VD.VINCULACIONDET = (SELECT MAX(VINCULACIONDET ) FROM VINCULACIONDET_TPP WHERE NUMVINCULACION = V.NUMVINCULACION AND CODAREA = " + Motor.CrearParam(cmdReporte, "Area") + " AND FECHAINI < " + Motor.Sql.FechaAddMonths(Motor.Sql.Fecha2(Motor.Sql.SubStr2(Motor.CrearParam(cmdReporte, "Periodo"), 0, 4) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.SubStr2(Motor.NombreParam("Periodo"), 5, Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.SqlClient) ? 1 : 2) + Motor.Sql.Concat() + "'/01'"), 1) + "-1 AND (FECHAFIN IS NULL OR FECHAFIN > " + Motor.Sql.Fecha2(Motor.Sql.SubStr2(Motor.NombreParam("Periodo"), 0, 4) + Motor.Sql.Concat() + "'/'" + Motor.Sql.Concat() + Motor.Sql.SubStr2(Motor.NombreParam("Periodo"), 5, Motor.Certificado.ProveedorBD.Equals(EnumProveedorBD.SqlClient) ? 1 : 2) + Motor.Sql.Concat() + "'/01'") + @"))) VALOR,
                                        A.CODAREA
                                        FROM 
                                        LIQUIDACION_TCL L
                                        INNER JOIN FONDOXEMPLEADO_TPP F ON F.CODEMPLEADO = L.CODEMPLEADO
                                        INNER JOIN VINCULACION_TPP V  ON  L.NUMVINCULACION = V.NUMVINCULACION
                                        INNER JOIN VINCULACIONDET_TPP VD ON VD.VINCULACIONDET = L.VINCULACIONDET AND L.NUMVINCULACION = VD.NUMVINCULACION
                                        INNER JOIN AREA_TPP A ON A.CODAREA = VD.CODAREA
                                        INNER JOIN ESQUEMA_TCL ES ON ES.CODESQUEMA = VD.CODESQUEMA
                                        WHERE 1 = 1 
                                        AND L.CODNOMINA LIKE " + Motor.Sql.ConvChar(Motor.NombreParam("Periodo")) + Motor.Sql.Concat() + @"'%'
                                        AND L.CODPROCEDENCIA IN (" + Motor.Sql.ObtenerTablaCadena("(SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'PROCEDCESANTARCH' AND CODENTRADA =" + Motor.NombreParam("Procedencias") + ")", ",") + @")
                                        AND F.CODFONDO = '" + Motor.LeerConfiguracion(6091, "0") + @"'
                                        AND VD.CODESQUEMA IN (" + Motor.LeerConfiguracion(6534, "1") + @")
                                        AND A.CODAREA = " + Motor.NombreParam("Area") + @"
                                        AND L.TIPOCONCEPTO = 'I') sub) L
                            WHERE L.VALOR > 0 
                            GROUP BY 
                            L.CODEMPLEADO,
                            L.NUMVINCULACION, 
                            L.CODSALIDA,
                            L.CODAREA 
                            
                            UNION
                            
                            SELECT  
                              L.CODEMPLEADO,
                              L.NUMVINCULACION, 
                              SUM(L.VALOR) VALOR,
                              AN.CODSALIDA,
                              A.CODAREA
                            FROM 
                              LIQUIDACION_TCL L
                              INNER JOIN FONDOXEMPLEADO_TPP F ON F.CODEMPLEADO = L.CODEMPLEADO
                              INNER JOIN ALIASNUMERODET_TH AN ON AN.CODENTRADA = L.CODCONCEPTO
                              INNER JOIN VINCULACIONDET_TPP VD ON VD.VINCULACIONDET = L.VINCULACIONDET AND L.NUMVINCULACION = VD.NUMVINCULACION
                              INNER JOIN AREA_TPP A ON A.CODAREA = VD.CODAREA
                              INNER JOIN ESQUEMA_TCL ES ON ES.CODESQUEMA = VD.CODESQUEMA
                            WHERE 1 = 1 
                              AND L.CODNOMINA LIKE " + Motor.Sql.ConvChar(Motor.NombreParam("Periodo")) + Motor.Sql.Concat() + @"'%'
                              AND L.CODPROCEDENCIA IN (" + Motor.Sql.ObtenerTablaCadena("(SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'PROCEDCESANTARCH' AND CODENTRADA =" + Motor.NombreParam("Procedencias") + ")", ",") + @")
                              AND F.CODFONDO = '" + Motor.LeerConfiguracion(6091, "0") + @"'
                              AND VD.CODESQUEMA IN (" + Motor.LeerConfiguracion(6534, "1") + @")
                              AND L.TIPOCONCEPTO IN ('I','F')
                              AND AN.CODALIASNUMERO = 'CONFONCEP'
                              AND A.CODAREA = " + Motor.NombreParam("Area") + @"
                              AND AN.CODSALIDA NOT IN ('1','6','8')
                            GROUP BY 
                                L.CODEMPLEADO,
                                L.NUMVINCULACION,
                                AN.CODSALIDA,
                                A.CODAREA
                            ORDER BY CODEMPLEADO, CODSALIDA";


                        //Periodo
                        Motor.ValorParam(cmdReporte, "Periodo",iMesPlano);
                        // Values are bound after CommandText is built, because building it is what
                        // creates the named parameters.
                        Motor.ValorParam(cmdReporte, "Procedencias", intprocedencias);
                        Motor.ValorParam(cmdReporte, "Area", intarea);

                        // One builder is reused for the header, every detail line and the trailer;
                        // it is cleared before each new line.
                        sbCampos = new StringBuilder();
                        sbCampos.Clear();

                        // Year is the first four digits and month the rest, e.g. 202412 gives 2024
                        // and 12. A period with fewer than five digits, or a month outside 1–12,
                        // throws here or at the DateTime constructor.
                        int year = System.Convert.ToInt32(iMesPlano.ToString().Substring(0, 4));
                        int mes = System.Convert.ToInt32(iMesPlano.ToString().Substring(4,iMesPlano.ToString().Length-4));
                        int dia = 1;
                        DateTime fechaInicial = new DateTime(year, mes, dia);
                        DateTime fechaFinal = fechaInicial.AddMonths(1);
                        // Last day of the period's month: 2024-03-01 plus one month is 2024-04-01,
                        // minus one day is 2024-03-31.
                        fechaFinal = fechaFinal.AddDays(-1);



                       
                        // The header concatenates parameter 0, the month's last day as dd/MM/yyyy
                        // (e.g. 31/03/2024) and the Procedencias value, with no separator between
                        // fields.
                        sbCampos.Append(Funcion.LPad(AAAAMMDD.ToString(), 2, '0'));
                        sbCampos.Append(Funcion.LPad(fechaFinal.ToString("dd") + "/" + fechaFinal.ToString("MM") +"/" + fechaFinal.ToString("yyyy"), 10, '0'));
                        sbCampos.Append(intprocedencias.ToString());

                        // The builder is replaced by the helper's returned instance, so the later
                        // Clear calls act on whatever object it returned.
                        if (bCterEspeciales)
                            sbCampos = prcHerramientas.ReemplazarCaracteresEspeciales(sbCampos);

                        prcHerramientas.EscribirLinea(sbCampos, true, false, 0);

                        // The query runs only here, after the header has been written; an empty
                        // result still yields a header and a trailer with a count of 0.
                        using (IDataReader drReporte = cmdReporte.ExecuteReader())
                        {
                            // Progress threshold: row 500 reports and moves the threshold to 1000,
                            // row 1000 reports and moves it to 1500, and so on.
                            int iMultiploTiempoEspera = 500;
                            while (drReporte.Read())
                            {
                                sbCampos.Clear();
                                iTiempoEsperaParcial++;
                                if (iTiempoEsperaParcial == iMultiploTiempoEspera)
                                {
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iTiempoEsperaParcial.ToString());
                                    iMultiploTiempoEspera = iMultiploTiempoEspera + 500;
                                }

                                //Numero de dias laborados por vinculación
                                decimal DiasLab = DiasLaborados(new DateTime(year, mes, dia), Convert.ToDecimal(drReporte["NUMVINCULACION"].ToString()));
                                
                                // Detail layout: employee code padded with '0' to 12, output code
                                // to 4, VALOR with two decimals to 13 (1234.5 becomes 1234.50
                                // before padding, using the current culture's decimal separator),
                                // and worked days to 2. The days come from DiasLaborados, which
                                // runs a separate query on its own connection for every row.
                                sbCampos.Append(Funcion.LPad(drReporte["CODEMPLEADO"].ToString(), 12, '0'));
                                sbCampos.Append(Funcion.LPad(drReporte["CODSALIDA"].ToString(), 4, '0'));
                                sbCampos.Append(Funcion.LPad(decimal.Parse(drReporte["VALOR"].ToString()).ToString("0.00"), 13, '0'));
                                sbCampos.Append(Funcion.LPad(DiasLab.ToString(), 2, '0'));

                                // VALOR is parsed from its text again, so the trailer total equals
                                // the sum of the unformatted detail values.
                                iDetalleTotalValor = iDetalleTotalValor + decimal.Parse(drReporte["VALOR"].ToString());

                                if (bCterEspeciales)
                                    sbCampos = prcHerramientas.ReemplazarCaracteresEspeciales(sbCampos);

                                prcHerramientas.EscribirLinea(sbCampos, true, false, 0);

                                // Counts written detail lines, so it ends equal to the rows read.
                                iFila++;
                            }
                        }

                        // Trailer: the detail line count padded to 6 digits and the value total
                        // with two decimals padded to 15, e.g. 3 rows summing 1500 give 000003 and
                        // a 15-character 1500.00.
                        sbCampos.Clear();
                        sbCampos.Append(Funcion.LPad(iFila.ToString(), 6, '0'));
                        sbCampos.Append(Funcion.LPad(iDetalleTotalValor.ToString("0.00"), 15, '0'));

                        if (bCterEspeciales)
                            sbCampos = prcHerramientas.ReemplazarCaracteresEspeciales(sbCampos);

                        prcHerramientas.EscribirLinea(sbCampos, true, false, 0);


                    }

                    // The file is finished before it is inserted, and Terminado is set only after
                    // the insert returns; a failure in either step leaves the state Error instead.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // The file is stored against the request code with type "TXT", using the same
                    // bArchivoBase flag that started the file.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
                catch (Exception ex)
                {
                    // Logs the exception, then records its full text as the request's Error
                    // message; the insert and the Terminado update are skipped.
                    UtilHG.EventoCatch(ex);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
                }
            }
            finally
            {
                // Closes through the field only when it is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Writes the message as one line through the same HerramientasReportes instance, so the
        /// file must already have been started.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            StringBuilder sbErrorControlado = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(sbErrorControlado, true, false, 0);

        }

        /// <summary>
        /// Sums the DIASL concept values of type 'N' settlement rows dated from Fecha through the
        /// last day of that month for one vinculación; Ejecutar always passes day 1, so the range
        /// covers the whole period month. NumVinculacion is written into the SQL as literal text.
        /// </summary>
        public decimal DiasLaborados(DateTime Fecha, decimal NumVinculacion)
        {
            //Calcula dias laborados
            //Dias desde el 1 del mes dado hasta el final de mes
            decimal diaslab = 0;
            string sqlTotal;
            // Each call creates its own connection and command; the scalar result must convert to
            // a numeric string, or decimal.Parse throws and Ejecutar ends in the Error state.
            using (IDbConnection cnHumano = cnBD = Motor.CrearConnection())
            {
                sqlTotal = @"Select SUM( case l.codconcepto  when 'DIASL'  THEN l.valor  ELSE 0  END) diaslab   " +
                         "FROM vinculacion_tpp v,  concepto_tcl c,  liquidacion_tcl l  " +
                         "WHERE l.fecha BETWEEN " + Motor.Sql.Fecha(Fecha) + " AND " + Motor.Sql.Fecha(Fecha.AddMonths(1).AddDays(-1)) +
                               " AND v.NumVinculacion = " + NumVinculacion.ToString() + " AND v.NumVinculacion = l.NumVinculacion AND c.codconcepto     = l.codconcepto  AND l.tipoconcepto IN ('N')";

                using (IDbCommand cmd = Motor.CrearCommand(cnHumano))
                {
                    cmd.CommandText = sqlTotal;
                    diaslab = decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
                }
            }

            return diaslab;
        }

        /// <summary>
        /// Must run before Ejecutar. It stores the parameter XML, request code and flags, creates a
        /// new PeticionBD that replaces the one built in the constructor, and sets the request to
        /// Proceso with "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase) {
            sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            //****** Inicializar Peticiones BD
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Reparses sParamXML on every call, then takes the first PeticionReporte element, its
        /// Params child and the Param at position iIndex. Position counts, not Cod, though Cod must
        /// still parse as a decimal. Type "F" returns a DateTime read as yyyy/MM/dd, and every
        /// other type returns the Valor text. An index past the last Param gives a null node and
        /// throws.
        /// </summary>
        private Object ResultadoParametro(int iIndex)
        {
            decimal decCod;
            Object objValor;
            String sTipoDato;
            XmlDocument xmlParamXML = new XmlDocument();
            xmlParamXML.LoadXml(sParamXML);
            XmlNode xmlPeticionXML = xmlParamXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xmlParam = xmlPeticionXML.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            decCod     = decimal.Parse(xmlParam.SelectSingleNode("Cod").InnerText);
            sTipoDato  = xmlParam.SelectSingleNode("TipoDato").InnerText.ToString();

            if (sTipoDato == "F")
                objValor = DateTime.ParseExact(xmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                objValor = xmlParam.SelectSingleNode("Valor").InnerText.ToString();
            return objValor;
        }
    }
    
}
