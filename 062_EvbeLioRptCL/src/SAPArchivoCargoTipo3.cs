/*
 * Builds a tab-separated flat file of payroll amounts summed from settled payroll runs, using one
 * of two queries picked by a numeric type parameter. Inicializar must run first: it stores the
 * request XML, the request code and two flags, and marks the request in process. Ejecutar then
 * reads six positional parameters through ResultadoParametro, builds and runs the chosen query,
 * and writes one padded line per row through HerramientasReportes. For type 1 it also sums income
 * and debit amounts across the rows, and EscribirNeto writes those sums as a closing net line.
 * Progress, completion and errors are recorded on the request through PeticionBD.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Generación de archivo plano de SAP Archivo Cargo Tipo 
    /// </summary>
    public class SAPArchivoCargoTipo3 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// File-writing helper shared by Ejecutar and EscribirNeto. Within a run its calls follow a
        /// fixed order: inicializarGeneracionArchivo, then EscribirLinea for each line, then
        /// TerminarGeneracionArchivo and InsertarArchivoPlano, the last two only when detail rows
        /// were written.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Updates the status and message of the request identified by CodPeticion. The constructor
        /// creates one instance, and Inicializar replaces it with another built on the same Motor.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Supplies RPad, which every field of every line passes through with a width and a space
        /// fill character.
        /// </summary>
        private UtilHG Funcion;
        private UtilRptBD Util;

        /// <summary>
        /// Both names go to inicializarGeneracionArchivo at the start of each run.
        /// </summary>
        private String sNomReporte = "SAPArchivoCargoTipo3";
        private String sNombreTablaBase = "SAPArchivoCargoTipo3";
        /// <summary>
        /// Appended after each field, the last one included, so every written line ends with a tab.
        /// </summary>
        private string sSeparador = "\t";

        /// <summary>
        /// The connection, command and reader are fields rather than locals so that EscribirNeto,
        /// which runs inside the reader's using block, can hand drDetalle to GenerarNodoGuia.
        /// </summary>
        private IDbConnection cnBD;
        private IDbCommand dcDetalle;
        private IDataReader drDetalle;

        /// <summary>
        /// Raw request XML kept by Inicializar. ResultadoParametro loads and parses it again on
        /// every call, so it must be set before Ejecutar or EscribirNeto runs.
        /// </summary>
        private String sParamXML;
        /// <summary>
        /// When true, each line, detail or net, passes through ReemplazarCaracteresEspeciales after
        /// it is built and before it is written.
        /// </summary>
        private Boolean bCterEspeciales;
        /// <summary>
        /// Passed both when file generation starts and when the finished file is stored.
        /// </summary>
        private Boolean bArchivoBase;
        /// <summary>
        /// The request whose status every CambiarEstado call changes. It stays zero until
        /// Inicializar sets it.
        /// </summary>
        private Int64 CodPeticion;

        /// <summary>
        /// One builder is reused for every line. It is cleared before each line is built, and it is
        /// replaced by whatever ReemplazarCaracteresEspeciales returns when special characters are
        /// being replaced.
        /// </summary>
        private StringBuilder sbLinea;
        /// <summary>
        /// Count of detail rows written. It starts at zero with the instance and is only ever
        /// incremented. It drives the progress messages and decides whether the file is finished
        /// and stored.
        /// </summary>
        private Int32 dFila;

        /// <summary>
        /// Running sums kept only for type 1 and read by EscribirNeto, which writes totalIngresos
        /// minus totalDebito as the net line. Both start at zero with the instance.
        /// </summary>
        private Decimal totalIngresos = 0;
        private Decimal totalDebito = 0;
       

        /// <summary>
        /// Constructor general de la clase
        /// Preceso o reporte: General
        /// Requerimiento: Archivo plano SAP Cargos
        /// </summary>
        public SAPArchivoCargoTipo3(Motor MotorBD)
            : base(MotorBD)
        {
            // The helpers are built on the Motor of the base class, so they use the same database
            // engine that the constructor's argument supplies.
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
            
        }


        /// <summary>
        /// Ejecutar el proceso
        /// </summary>
        public void Ejecutar(object o)
        {
            // The argument is ignored; this overload only forwards to the parameterless Ejecutar.
            Ejecutar();
        }

        /// <summary>
        /// Ejecutar el proceso
        /// </summary>
        public void Ejecutar()
        {            
            // The connection is opened further down, after parameters and configuration have been
            // read. The finally below closes it if it is open, and the using block then disposes
            // it.
            using (cnBD = Motor.CrearConnection())
            {                
                try
                {
                    // Must run before any EscribirLinea. It sits outside the inner try, so an
                    // exception here skips the catch that records an Error status; Ejecutar exits
                    // once the finally has closed the connection.
                    prcHerramientas.inicializarGeneracionArchivo(sNomReporte, sNombreTablaBase, bArchivoBase);
                    // A fresh builder for this run. The net line later reuses it.
                    sbLinea = new StringBuilder();

                    try
                    {
                     
                        // Parameters are read by position in the Params list. Positions 0 and 1
                        // bound the payroll codes, 2 is a cost center prefix, 3 a cargo type code,
                        // 4 the query type and 5 the NIT written first on every line. Each value
                        // arrives as a string unless its TipoDato is "F".
                        Object oLiquidacionInicial = ResultadoParametro(0);
                        Object oLiquidacionFinal = ResultadoParametro(1);
                        Object oCentroCosto = ResultadoParametro(2);
                        Object oCargoTipo = ResultadoParametro(3);
                        // A non-numeric value throws FormatException, which the catch below
                        // records as an Error status. Only 1 and 2 choose a query; any other
                        // number leaves CommandText unassigned when ExecuteReader runs.
                        Int32 iTipo = Int32.Parse(ResultadoParametro(4).ToString());
                        Object oNit = ResultadoParametro(5);

                        // Configuration 6227, read with "1,2" as the second argument, is split on
                        // commas, and its first two elements become the frequency codes that
                        // decide which column completes each CDP lookup key. For "1,2",
                        // Frecuencia1 is "1" and Frecuencia2 is "2", and any further elements are
                        // ignored. A value without a comma leaves one element, so reading index 1
                        // throws and the run ends with an Error status.
                        Object oFrecuenciaZona = Motor.LeerConfiguracion(6227, "1,2");
                        string[] vFrecuenciaZonaCodigo;
                        vFrecuenciaZonaCodigo = oFrecuenciaZona.ToString().Split(',');

                        // Both codes are placed into the SQL text as literals between single
                        // quotes rather than as bound parameters.
                        string Frecuencia1 = vFrecuenciaZonaCodigo[0];
                        string Frecuencia2 = vFrecuenciaZonaCodigo[1];

                        // Configuration 6024 is inserted as written into an IN (...) list of cargo
                        // type codes in the type 1 query, so its text must read as a
                        // comma-separated SQL list. Cargo types in that list get the SAPACT3 and
                        // SAPACV3 rules. Every other cargo type keeps only its 'I' rows, with no
                        // filter on concept.
                        Object cargoTipoPrimaria = Motor.LeerConfiguracion(6024, "1,2");

                        // Opened only now, after the XML and configuration reads have succeeded.
                        cnBD.Open();                        
                        // Motor.CrearParam adds named parameters to this command while the SQL
                        // text is assembled, and later mentions of the same name use
                        // Motor.NombreParam, so each name is created once. Both queries keep rows
                        // whose payroll code lies between the two bounds and whose cost center
                        // starts with the CENTROCOSTO value, so "12" matches "120" and "1234".
                        // They also require the cargo type to equal CARGOTIPO, unless that value
                        // is '9', which admits every cargo type. A dependency without an
                        // educational establishment gets zone 'U'.
                        using (dcDetalle = Motor.CrearCommand(cnBD))
                        {
                            // Type 1 unions an income half and a deduction half. Each half first
                            // sums values per concept, cost center, dependency, zone, cargo type,
                            // concept type, frequency and linked cost center, then sums again per
                            // output column. In the income half, 'I' rows always pass, while 'F'
                            // rows pass only for cargo types in configuration 6024 and only when
                            // collection SAPACT3 has entries. For those cargo types, SAPACT3
                            // concepts are dropped, and an 'F' row also needs class VN or RJ and a
                            // SAPACV3 lookup equal to its concept. An empty SAPACT3 makes the
                            // concept CASE NULL, so none of their income rows pass.
                            if(iTipo == 1)
                            {

                                // A negative income net becomes its absolute value under an
                                // 'RI'-prefixed code with sign '-'. Unsigned rows take CENTROCOSTO
                                // from SAPNOMCENCOSTOEXP by cargo type and concept; when that is
                                // null or empty, they use SAPNOMCENCOSTO by cargo type, frequency
                                // and zone, then SAPNOMCENCOSTOQ by cargo type and cost center
                                // when that is null. Their CDP is SAPNOMCDP, keyed by cargo type,
                                // then zone for Frecuencia1 or cost center for Frecuencia2, then
                                // concept. Deduction rows are 'D' concepts. They always carry sign
                                // '-' with blank cost center and CDP, and get an 'RI' prefix when
                                // their class is RI. Their NIT is T.NIT followed by T.DV, unless
                                // SAPNOMEXCEP maps the concept to '1'.
                                dcDetalle.CommandText = @"
                            SELECT 
                                CODCONCEPTO, 
                                NIT, 
                                SUM(VALOR), 
                                SIGNO, 
                                CARGOTIPO,
                                CASE WHEN SIGNO = '-' THEN '' ELSE 
                                    CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', " + Motor.Sql.ConvChar("CARGOTIPO")+Motor.Sql.Concat() + Motor.Sql.ConvChar("CODCONCEPTO") + @") IS NULL OR " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', " + Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODCONCEPTO") + @") = '' THEN 
                                        CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO',  " + Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODFRECUENCIA") + Motor.Sql.Concat() + Motor.Sql.ConvChar("ZONA") + ") IS NOT NULL OR " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', " + Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODFRECUENCIA") + Motor.Sql.Concat() + Motor.Sql.ConvChar("ZONA") + @") != '' THEN 
                                            " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', " + Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODFRECUENCIA") + Motor.Sql.Concat() + Motor.Sql.ConvChar("ZONA") + @")
                                        ELSE
                                            " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOQ', " + Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODCENTROCOSTO") + @")
                                        END
                                    ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', " + Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODCONCEPTO") + @")
                                    END
                                END AS CENTROCOSTO,
                                CASE WHEN SIGNO = '-' THEN '' ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCDP', CARGOTIPO " + Motor.Sql.Concat() + " (CASE WHEN CODFRECUENCIA = '" + Frecuencia1 + "' THEN ZONA WHEN CODFRECUENCIA = '"+ Frecuencia2 +"' THEN CODCENTROCOSTO END) " + Motor.Sql.Concat() + @" CODCONCEPTO) END AS CDP,
                                TIPOCONCEPTO
                            FROM 
                            (
                                SELECT  
                                    CASE WHEN SUM(L.VALOR) < 0 THEN 'RI' " + Motor.Sql.Concat() + " " + Motor.Sql.ConvChar("L.CODCONCEPTO") + " ELSE " + Motor.Sql.ConvChar("L.CODCONCEPTO") + @" END AS CODCONCEPTO,
                                    '' NIT,
                                    CASE WHEN SUM(L.VALOR) < 0 THEN SUM(L.VALOR) * -1 ELSE SUM(L.VALOR) END AS VALOR,
                                    CASE WHEN SUM(L.VALOR) < 0 THEN '-' ELSE '' END AS SIGNO,
                                    CASE WHEN ED.ZONA IS NULL THEN 'U' ELSE ED.ZONA END AS ZONA,
                                    0 AS TERCERO,
                                    " + Motor.Sql.Owner() + @"DEPENDENCIAGOBIERNAXTIPO_FREO(VD.CODDEPENDENCIA,4) AS DEPENDENCIA,
                                   CTI.CODCARGOTIPO as CARGOTIPO,
                                    L.TIPOCONCEPTO,
                                    VD.CODFRECUENCIA,
                                    VD.CODCENTROCOSTO
                                FROM 
                                    LIQUIDACIONBASE_TCL LB 
                                    INNER JOIN LIQUIDACION_TCL L  ON LB.CODNOMINA = L.CODNOMINA AND LB.NUMVINCULACION = L.NUMVINCULACION 
                                    INNER JOIN CENTROCOSTO_TPP CO ON CO.CODCENTROCOSTO = L.CODCENTROCOSTO
                                    INNER JOIN CONCEPTO_TCL C ON c.CODCONCEPTO = l.CODCONCEPTO
                                    LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                    INNER JOIN VINCULACIONDET_TPP VD ON  VD.VINCULACIONDET=LB.VINCULACIONDET  AND L.NUMVINCULACION=VD.NUMVINCULACION 
                                    LEFT JOIN ESTABLECIMIENTOEDUCATIVO_TEO ED ON  ED.CODDEPENDENCIA = " + Motor.Sql.Owner() + @"DEPENDENCIAGOBIERNAXTIPO_FREO(VD.CODDEPENDENCIA,4)
                                    INNER JOIN CARGOEMPRESA_TPP CEM ON  CEM.CODCARGOEMPRESA = CASE WHEN VD.CODENCARGO IS NULL THEN VD.CODCARGOEMPRESA ELSE VD.CODENCARGO END
                                    INNER JOIN CARGO_TPP CAR ON  CAR.CODCARGO = CEM.CODCARGO
                                    INNER JOIN CARGOTIPO_TPP CTI ON cti.CODCARGOTIPO = CAR.CODCARGOTIPO
                                                               
                                WHERE 1 = 1
                                     AND L.TIPOCONCEPTO IN ('I', CASE 
                                                                    WHEN  CTI.CODCARGOTIPO  IN (" + cargoTipoPrimaria+ @") 
                                                                      THEN
                                                                      ( CASE
                                                                              WHEN (
                                                                                      SELECT
                                                                                        COUNT(CODCOLECCION)
                                                                                      FROM
                                                                                        COLECCIONCONCEPTO_TCL
                                                                                      WHERE
                                                                                        CODCOLECCION = 'SAPACT3'
                                                                                    ) > 0
                                                                              THEN
                                                                                'F'
                                                                       END)                                             
                                                                   ELSE 
                                                                       ' '
                                                              END)
                                    AND L.CODNOMINA BETWEEN " + Motor.CrearParam(dcDetalle,"LIQUIDACIONINICIAL") + " AND " + Motor.CrearParam(dcDetalle,"LIQUIDACIONFINAL") +@"
                                    AND L.CODCENTROCOSTO LIKE " + Motor.Sql.ConvChar(Motor.CrearParam(dcDetalle,"CENTROCOSTO")) + Motor.Sql.Concat() + @" '%'
                                    AND (CTI.CODCARGOTIPO =" + Motor.Sql.ConvChar(Motor.CrearParam(dcDetalle,"CARGOTIPO"))+ " OR " + Motor.Sql.ConvChar(Motor.NombreParam("CARGOTIPO")) + @" = '9')
                                    AND L.CODCONCEPTO IN (CASE 
                                                           WHEN  CTI.CODCARGOTIPO IN (" + cargoTipoPrimaria+ @")
                                                            THEN
                                                            ( CASE 
                                                                  WHEN  (
                                                                          SELECT
                                                                            COUNT(CODCOLECCION)
                                                                          FROM
                                                                            COLECCIONCONCEPTO_TCL
                                                                          WHERE
                                                                            CODCOLECCION = 'SAPACT3'
                                                                        ) > 0 and  L.CODCONCEPTO not in (
                                                                                                          (SELECT
                                                                                                                    CL.CODCONCEPTO
                                                                                                          FROM
                                                                                                            COLECCIONCONCEPTO_TCL CL
                                                                                                          WHERE
                                                                                                          1=1
                                                                                                          AND CL.CODCONCEPTO = L.CODCONCEPTO 
                                                                                                            and CL.CODCOLECCION ='SAPACT3')
                                                                                                        )
                                                                 THEN 
                                                                      ( CASE
                                                                            WHEN L.TIPOCONCEPTO = 'F' AND  " + Motor.Sql.Owner() + @"COLECCIONCONCEPTO_FRCL('SAPACV3', L.CODCONCEPTO) IS NOT NULL and L.CLASECONCEPTO IN('VN','RJ') THEN
                                                                                " + Motor.Sql.Owner() + @"COLECCIONCONCEPTO_FRCL('SAPACV3', L.CODCONCEPTO)
                                                                            WHEN L.TIPOCONCEPTO IN ('I') THEN  L.CODCONCEPTO
                                                                        END)
                                                                 END )
                                                             ELSE
                                                                 L.CODCONCEPTO               
                                                            END )    
                                GROUP BY 
                                    L.CODCONCEPTO,
                                    L.CODCENTROCOSTO,
                                    " + Motor.Sql.Owner() + @"DEPENDENCIAGOBIERNAXTIPO_FREO(VD.CODDEPENDENCIA,4),
                                    CASE WHEN ED.ZONA IS NULL THEN 'U' ELSE ED.ZONA END,
                                    CTI.CODCARGOTIPO,
                                    L.TIPOCONCEPTO,
                                    VD.CODFRECUENCIA,
                                    VD.CODCENTROCOSTO
                            ) L
                            GROUP BY 
                                CODCONCEPTO, 
                                NIT, 
                                SIGNO, 
                                CARGOTIPO,
                                CASE WHEN SIGNO = '-' THEN '' ELSE 
                                    CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', " + Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODCONCEPTO") + @") IS NULL OR " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', " + Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODCONCEPTO") + @") = '' THEN 
                                        CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO',  " + Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODFRECUENCIA") + Motor.Sql.Concat() + Motor.Sql.ConvChar("ZONA") + ") IS NOT NULL OR " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', " + Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODFRECUENCIA") + Motor.Sql.Concat() + Motor.Sql.ConvChar("ZONA") + @") != '' THEN 
                                            " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', " + Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODFRECUENCIA") + Motor.Sql.Concat() + Motor.Sql.ConvChar("ZONA") + @")
                                        ELSE
                                            " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOQ', " + Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODCENTROCOSTO") + @")
                                        END
                                    ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', " + Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODCONCEPTO") + @")
                                    END
                                END,
                                CASE WHEN SIGNO = '-' THEN '' ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCDP', CARGOTIPO " + Motor.Sql.Concat() + " (CASE WHEN CODFRECUENCIA = '" + Frecuencia1 + "' THEN ZONA WHEN CODFRECUENCIA = '" + Frecuencia2 + @"' THEN CODCENTROCOSTO END) " + Motor.Sql.Concat() + @" CODCONCEPTO) END,
                                TIPOCONCEPTO

                            UNION ALL

                            SELECT 
                                CODCONCEPTO, 
                                NIT, 
                                SUM(VALOR), 
                                SIGNO, 
                                CARGOTIPO,
                                CASE WHEN SIGNO = '-' THEN '' ELSE 
                                    CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', CARGOTIPO " + Motor.Sql.Concat() + @" CODCONCEPTO) IS NULL OR " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', CARGOTIPO " + Motor.Sql.Concat() + @" CODCONCEPTO) = '' THEN 
                                        CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', CARGOTIPO " + Motor.Sql.Concat() + @" CODFRECUENCIA " + Motor.Sql.Concat() + @" ZONA) IS NOT NULL OR " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', CARGOTIPO " + Motor.Sql.Concat() + @" CODFRECUENCIA " + Motor.Sql.Concat() + @" ZONA) != '' THEN 
                                            " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', CARGOTIPO " + Motor.Sql.Concat() + @" CODFRECUENCIA " + Motor.Sql.Concat() + @" ZONA)
                                        ELSE
                                            " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOQ', CARGOTIPO " + Motor.Sql.Concat() + @" CODCENTROCOSTO)
                                        END
                                    ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', CARGOTIPO " + Motor.Sql.Concat() + @" CODCONCEPTO)
                                    END
                                END,
                                '' AS CDP,
                                TIPOCONCEPTO
                            FROM 
                            (
                                SELECT  
                                    CASE WHEN l.CLASECONCEPTO = 'RI' THEN 'RI' " + Motor.Sql.Concat() + " " + Motor.Sql.ConvChar("L.CODCONCEPTO") + " ELSE " + Motor.Sql.ConvChar("L.CODCONCEPTO") + @" END AS CODCONCEPTO,
                                    CASE WHEN  " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('SAPNOMEXCEP', L.CODCONCEPTO) = '1' THEN '' ELSE " + Motor.Sql.ConvChar("T.NIT") + " " + Motor.Sql.Concat() + " " + Motor.Sql.ConvChar("T.DV") + @" END AS NIT,
                                    CASE WHEN SUM(L.VALOR) < 0 THEN SUM(L.VALOR) * -1 ELSE SUM(L.VALOR) END AS VALOR,
                                    '-' AS SIGNO,
                                    CASE WHEN ED.ZONA IS NULL THEN 'U' ELSE ED.ZONA END AS ZONA,
                                    L.CODTERCERO AS CODTERCERO,
                                     " + Motor.Sql.Owner() + @"DEPENDENCIAGOBIERNAXTIPO_FREO(VD.CODDEPENDENCIA,4) AS DEPENDENCIA,
                                    CTI.CODCARGOTIPO as CARGOTIPO,
                                    L.TIPOCONCEPTO,
                                    VD.CODFRECUENCIA,
                                    VD.CODCENTROCOSTO
                                FROM LIQUIDACIONBASE_TCL LB 
                                    INNER JOIN LIQUIDACION_TCL L  ON LB.CODNOMINA = L.CODNOMINA AND LB.NUMVINCULACION = L.NUMVINCULACION 
                                    INNER JOIN CENTROCOSTO_TPP CO ON CO.CODCENTROCOSTO = L.CODCENTROCOSTO
                                    INNER JOIN CONCEPTO_TCL C ON c.CODCONCEPTO = l.CODCONCEPTO                                     
                                    LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = L.CODEMPLEADO AND VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = LB.VINCULACIONDET
                                    LEFT JOIN ESTABLECIMIENTOEDUCATIVO_TEO ED ON  ED.CODDEPENDENCIA =  " + Motor.Sql.Owner() + @"DEPENDENCIAGOBIERNAXTIPO_FREO(VD.CODDEPENDENCIA,4)
                                    INNER JOIN CARGOEMPRESA_TPP CEM ON  CEM.CODCARGOEMPRESA = CASE WHEN VD.CODENCARGO IS NULL THEN VD.CODCARGOEMPRESA ELSE VD.CODENCARGO END
                                    INNER JOIN CARGO_TPP CAR ON  CAR.CODCARGO = CEM.CODCARGO
                                    INNER JOIN CARGOTIPO_TPP CTI ON cti.CODCARGOTIPO = CAR.CODCARGOTIPO

                                WHERE 1 = 1
                                    AND L.TIPOCONCEPTO IN ('D')
                                    AND L.CODNOMINA BETWEEN " + Motor.NombreParam("LIQUIDACIONINICIAL") + " AND " + Motor.NombreParam("LIQUIDACIONFINAL") + @"
                                    AND L.CODCENTROCOSTO LIKE " + Motor.Sql.ConvChar(Motor.NombreParam("CENTROCOSTO")) + Motor.Sql.Concat() + @" '%'        
                                    AND (CTI.CODCARGOTIPO =" + Motor.Sql.ConvChar(Motor.NombreParam("CARGOTIPO"))+ " OR " + Motor.Sql.ConvChar(Motor.NombreParam("CARGOTIPO")) + @" = '9')
                                GROUP BY 
                                    CASE WHEN l.CLASECONCEPTO = 'RI' THEN 'RI' " + Motor.Sql.Concat() + " " + Motor.Sql.ConvChar("L.CODCONCEPTO") + " ELSE " + Motor.Sql.ConvChar("L.CODCONCEPTO") + @" END,
                                    CASE WHEN  " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('SAPNOMEXCEP', L.CODCONCEPTO) = '1' THEN '' ELSE " + Motor.Sql.ConvChar("T.NIT") + " " + Motor.Sql.Concat() + " " + Motor.Sql.ConvChar("T.DV") + @" END,
                                    CASE WHEN ED.ZONA IS NULL THEN 'U' ELSE ED.ZONA END,
                                    L.CODTERCERO,
                                     " + Motor.Sql.Owner() + @"DEPENDENCIAGOBIERNAXTIPO_FREO(VD.CODDEPENDENCIA,4),
                                   CTI.CODCARGOTIPO ,
                                    L.TIPOCONCEPTO,
                                    VD.CODFRECUENCIA,
                                    VD.CODCENTROCOSTO
                            ) K
                            GROUP BY 
                                CODCONCEPTO, 
                                NIT, 
                                SIGNO, 
                                CARGOTIPO,
                                CASE WHEN SIGNO = '-' THEN '' ELSE 
                                    CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', CARGOTIPO " + Motor.Sql.Concat() + @" CODCONCEPTO) IS NULL OR " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', CARGOTIPO " + Motor.Sql.Concat() + @" CODCONCEPTO) = '' THEN 
                                        CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', CARGOTIPO " + Motor.Sql.Concat() + @" CODFRECUENCIA " + Motor.Sql.Concat() + @" ZONA) IS NOT NULL OR " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', CARGOTIPO " + Motor.Sql.Concat() + @" CODFRECUENCIA " + Motor.Sql.Concat() + @" ZONA) != '' THEN 
                                            " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', CARGOTIPO " + Motor.Sql.Concat() + @" CODFRECUENCIA " + Motor.Sql.Concat() + @" ZONA)
                                        ELSE
                                            " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOQ', CARGOTIPO " + Motor.Sql.Concat() + @" CODCENTROCOSTO)
                                        END
                                    ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', CARGOTIPO " + Motor.Sql.Concat() + @" CODCONCEPTO)
                                    END
                                END,
                                TIPOCONCEPTO
                            ";
                                // Values are bound after the text is built, once CrearParam has
                                // added the parameters during assembly. The names here must match
                                // the names used there.
                                Motor.ValorParam(dcDetalle, "LIQUIDACIONINICIAL", oLiquidacionInicial);
                                Motor.ValorParam(dcDetalle, "LIQUIDACIONFINAL", oLiquidacionFinal);
                                Motor.ValorParam(dcDetalle, "CENTROCOSTO", oCentroCosto);
                                Motor.ValorParam(dcDetalle, "CARGOTIPO", oCargoTipo);
                            }

                            // Type 2 keeps 'A' rows of class RJ or VN whose concept is an entry of
                            // alias SAPSEGSOCTIP1 in the first half or SAPSEGSOCTIP2 in the
                            // second, and it prints that alias's value as the concept code. It
                            // reads LIQUIDACION_TCL without the base table. It takes the cargo
                            // type from VINCULACIONCARGOEMPRESA_VIPP, using the acting one when
                            // CODENCARGO is set. The NIT is always T.NIT followed by T.DV.
                            if(iTipo == 2)
                            {
                                // The first half signs a row '-' only when its net is negative: a
                                // concept summing to -80 prints 80 with '-'. Its CDP comes from
                                // SAPSEGSOCCDP. The second half always carries '-' with blank cost
                                // center and CDP, so a concept listed in both aliases yields lines
                                // in both halves. Unlike type 1, the payroll bounds are wrapped in
                                // ConvChar here, and no totals are kept, so no net line follows.
                                dcDetalle.CommandText = @"
                            SELECT 
                                " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('SAPSEGSOCTIP1',CODCONCEPTO) AS CODCONCEPTO, 
                                NIT, 
                                SUM(VALOR), 
                                SIGNO, 
                                CARGOTIPO,
                                CASE WHEN SIGNO = '-' THEN '' ELSE 
                                    CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', CARGOTIPO " + Motor.Sql.Concat() + @" CODCONCEPTO) IS NULL OR " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', CARGOTIPO " + Motor.Sql.Concat() + @" CODCONCEPTO) = '' THEN 
                                        CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', " + Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODFRECUENCIA ") + Motor.Sql.Concat() + Motor.Sql.ConvChar("ZONA") +" ) IS NOT NULL OR "+ Motor.Sql.Owner() +"ALIASNUMERO_FRH('SAPNOMCENCOSTO', "+Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat()   + Motor.Sql.ConvChar(" CODFRECUENCIA ")  + Motor.Sql.Concat() +Motor.Sql.ConvChar("ZONA") + " ) != '' THEN " + @"
                                            " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', "+ Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat() + Motor.Sql.ConvChar(" CODFRECUENCIA ")+ Motor.Sql.Concat()+ Motor.Sql.ConvChar("ZONA") + @" )
                                        ELSE
                                            " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOQ', " + Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat()+ Motor.Sql.ConvChar("CODCENTROCOSTO") + @" )
                                        END
                                    ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', CARGOTIPO " + Motor.Sql.Concat() + @" CODCONCEPTO)
                                    END
                                END AS CENTROCOSTO,
                                CASE WHEN SIGNO = '-' THEN '' ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPSEGSOCCDP', CARGOTIPO " + Motor.Sql.Concat() + " (CASE WHEN CODFRECUENCIA = '" + Frecuencia1 + "' THEN ZONA WHEN CODFRECUENCIA = '" + Frecuencia2 + @"' THEN CODCENTROCOSTO END) " + Motor.Sql.Concat() + @" CODCONCEPTO) END AS CDP,
                                TIPOCONCEPTO
                            FROM 
                            (
                                SELECT  
                                    L.CODCONCEPTO,
                                    " + Motor.Sql.ConvChar("T.NIT") + " " + Motor.Sql.Concat() + " " + Motor.Sql.ConvChar("T.DV") + @" AS NIT,
                                    CASE WHEN SUM(L.VALOR) < 0 THEN SUM(L.VALOR) * -1 ELSE SUM(L.VALOR) END AS VALOR,
                                    CASE WHEN SUM(L.VALOR) < 0 THEN '-' ELSE '' END AS SIGNO,
                                    CASE WHEN ED.ZONA IS NULL THEN 'U' ELSE ED.ZONA END AS ZONA,
                                    L.CODTERCERO AS CODTERCERO,
                                     " + Motor.Sql.Owner() + @"DEPENDENCIAGOBIERNAXTIPO_FREO(VD.CODDEPENDENCIA,4) AS DEPENDENCIA,
                                    CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END AS CARGOTIPO,
                                    L.TIPOCONCEPTO,
                                    VD.CODFRECUENCIA,
                                    VD.CODCENTROCOSTO
                                FROM LIQUIDACION_TCL L 
                                    INNER JOIN CENTROCOSTO_TPP CO ON CO.CODCENTROCOSTO = L.CODCENTROCOSTO
                                    INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = L.CODCONCEPTO
                                    LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = L.CODEMPLEADO AND VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                    INNER JOIN VINCULACIONCARGOEMPRESA_VIPP VC ON VD.NUMVINCULACION = VC.NUMVINCULACION AND VD.VINCULACIONDET = VC.VINCULACIONDET 
                                    LEFT JOIN ESTABLECIMIENTOEDUCATIVO_TEO ED ON  ED.CODDEPENDENCIA = " + Motor.Sql.Owner() + @"DEPENDENCIAGOBIERNAXTIPO_FREO(VD.CODDEPENDENCIA,4)
                                    INNER JOIN ALIASNUMERODET_TH A ON A.CODENTRADA = L.CODCONCEPTO
                                WHERE 1 = 1
                                    AND L.TIPOCONCEPTO IN ('A')
                                    AND L.CLASECONCEPTO IN ('RJ','VN')
                                    AND A.CODALIASNUMERO = 'SAPSEGSOCTIP1'
                                    AND L.CODNOMINA BETWEEN " + Motor.Sql.ConvChar(Motor.CrearParam(dcDetalle, "LIQUIDACIONINICIAL")) + " AND " + Motor.Sql.ConvChar(Motor.CrearParam(dcDetalle, "LIQUIDACIONFINAL")) + @"
                                    AND L.CODCENTROCOSTO LIKE " + Motor.Sql.ConvChar(Motor.CrearParam(dcDetalle, "CENTROCOSTO")) + Motor.Sql.Concat() + @" '%'
                                    AND (CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END = " + Motor.Sql.ConvChar(Motor.CrearParam(dcDetalle, "CARGOTIPO")) + " OR " + Motor.Sql.ConvChar(Motor.NombreParam("CARGOTIPO")) + @" = '9')
                                GROUP BY 
                                    L.CODCONCEPTO,
                                    " + Motor.Sql.ConvChar("T.NIT") + " " + Motor.Sql.Concat() + " " + Motor.Sql.ConvChar("T.DV") + @",
                                    CASE WHEN ED.ZONA IS NULL THEN 'U' ELSE ED.ZONA END,
                                    L.CODTERCERO,
                                     " + Motor.Sql.Owner() + @"DEPENDENCIAGOBIERNAXTIPO_FREO(VD.CODDEPENDENCIA,4),
                                    CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END,
                                    L.TIPOCONCEPTO,
                                    VD.CODFRECUENCIA,
                                    VD.CODCENTROCOSTO
                            ) L
                            GROUP BY 
                                " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('SAPSEGSOCTIP1',CODCONCEPTO),
                                NIT, 
                                SIGNO, 
                                CARGOTIPO,
                                CASE WHEN SIGNO = '-' THEN '' ELSE 
                                    CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', CARGOTIPO " + Motor.Sql.Concat() + @" CODCONCEPTO) IS NULL OR " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', CARGOTIPO " + Motor.Sql.Concat() + @" CODCONCEPTO) = '' THEN 
                                        CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', " + Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODFRECUENCIA") + Motor.Sql.Concat() + Motor.Sql.ConvChar("ZONA") +" ) IS NOT NULL OR "+ Motor.Sql.Owner() +"ALIASNUMERO_FRH('SAPNOMCENCOSTO', "+ Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODFRECUENCIA") + Motor.Sql.Concat() +Motor.Sql.ConvChar("ZONA") + " ) != '' THEN " + @"
                                            " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', " + Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat() + Motor.Sql.ConvChar("CODFRECUENCIA") + Motor.Sql.Concat() +Motor.Sql.ConvChar("ZONA") + @" )
                                        ELSE
                                            " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOQ', " + Motor.Sql.ConvChar("CARGOTIPO") + Motor.Sql.Concat()+ Motor.Sql.ConvChar("CODCENTROCOSTO") + @" )
                                        END
                                    ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', CARGOTIPO " + Motor.Sql.Concat() + @" CODCONCEPTO)
                                    END
                                END,
                                CASE WHEN SIGNO = '-' THEN '' ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPSEGSOCCDP', CARGOTIPO " + Motor.Sql.Concat() + " (CASE WHEN CODFRECUENCIA = '" + Frecuencia1 + "' THEN ZONA WHEN CODFRECUENCIA = '" + Frecuencia2 + @"' THEN CODCENTROCOSTO END) " + Motor.Sql.Concat() + @" CODCONCEPTO) END,
                                TIPOCONCEPTO

                            UNION ALL

                            SELECT 
                                " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('SAPSEGSOCTIP2',CODCONCEPTO) AS CODCONCEPTO,
                                NIT, 
                                SUM(VALOR), 
                                SIGNO, 
                                CARGOTIPO,
                                CASE WHEN SIGNO = '-' THEN '' ELSE 
                                    CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', CARGOTIPO " + Motor.Sql.Concat() + @" CODCONCEPTO) IS NULL OR " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', CARGOTIPO " + Motor.Sql.Concat() + @" CODCONCEPTO) = '' THEN 
                                        CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', CARGOTIPO " + Motor.Sql.Concat() + @" CODFRECUENCIA " + Motor.Sql.Concat() + @" ZONA) IS NOT NULL OR " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', CARGOTIPO " + Motor.Sql.Concat() + @" CODFRECUENCIA " + Motor.Sql.Concat() + @" ZONA) != '' THEN 
                                            " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', CARGOTIPO " + Motor.Sql.Concat() + @" CODFRECUENCIA " + Motor.Sql.Concat() + @" ZONA)
                                        ELSE
                                            " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOQ', CARGOTIPO " + Motor.Sql.Concat() + @" CODCENTROCOSTO)
                                        END
                                    ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', CARGOTIPO " + Motor.Sql.Concat() + @" CODCONCEPTO)
                                    END
                                END,
                                '' AS CDP,
                                TIPOCONCEPTO
                            FROM 
                            (
                                SELECT  
                                     L.CODCONCEPTO,
                                    " + Motor.Sql.ConvChar("T.NIT") + " " + Motor.Sql.Concat() + " " + Motor.Sql.ConvChar("T.DV") + @" AS NIT,
                                    CASE WHEN SUM(L.VALOR) < 0 THEN SUM(L.VALOR) * -1 ELSE SUM(L.VALOR) END AS VALOR,
                                    '-' AS SIGNO,
                                    CASE WHEN ED.ZONA IS NULL THEN 'U' ELSE ED.ZONA END AS ZONA,
                                    L.CODTERCERO AS CODTERCERO,
                                     " + Motor.Sql.Owner() + @"DEPENDENCIAGOBIERNAXTIPO_FREO(VD.CODDEPENDENCIA,4) AS DEPENDENCIA,
                                    CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END AS CARGOTIPO,
                                    L.TIPOCONCEPTO,
                                    VD.CODFRECUENCIA,
                                    VD.CODCENTROCOSTO
                                FROM LIQUIDACION_TCL L 
                                    INNER JOIN CENTROCOSTO_TPP CO ON CO.CODCENTROCOSTO = L.CODCENTROCOSTO
                                    INNER JOIN CONCEPTO_TCL C ON c.CODCONCEPTO = l.CODCONCEPTO                                     
                                    LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.CODEMPLEADO = L.CODEMPLEADO AND VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                    INNER JOIN VINCULACIONCARGOEMPRESA_VIPP VC ON VD.NUMVINCULACION = VC.NUMVINCULACION AND VD.VINCULACIONDET = VC.VINCULACIONDET
                                    LEFT JOIN ESTABLECIMIENTOEDUCATIVO_TEO ED ON  ED.CODDEPENDENCIA =  " + Motor.Sql.Owner() + @"DEPENDENCIAGOBIERNAXTIPO_FREO(VD.CODDEPENDENCIA,4)
                                    INNER JOIN ALIASNUMERODET_TH A ON A.CODENTRADA = L.CODCONCEPTO
                                WHERE 1 = 1
                                    AND L.TIPOCONCEPTO IN ('A')
                                    AND L.CLASECONCEPTO IN ('RJ','VN')
                                    AND A.CODALIASNUMERO = 'SAPSEGSOCTIP2'
                                    AND L.CODNOMINA BETWEEN " + Motor.Sql.ConvChar(Motor.NombreParam("LIQUIDACIONINICIAL")) + " AND " + Motor.Sql.ConvChar(Motor.NombreParam("LIQUIDACIONFINAL")) + @"
                                    AND L.CODCENTROCOSTO LIKE " + Motor.Sql.ConvChar(Motor.NombreParam("CENTROCOSTO")) + Motor.Sql.Concat() + @" '%'        
                                    AND (CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END = " + Motor.Sql.ConvChar(Motor.NombreParam("CARGOTIPO")) + " OR " + Motor.Sql.ConvChar(Motor.NombreParam("CARGOTIPO")) + @" = '9')
                                GROUP BY 
                                    L.CODCONCEPTO," + Motor.Sql.ConvChar("T.NIT") + " " + Motor.Sql.Concat() + " " + Motor.Sql.ConvChar("T.DV") + @",
                                    CASE WHEN ED.ZONA IS NULL THEN 'U' ELSE ED.ZONA END,
                                    L.CODTERCERO,
                                     " + Motor.Sql.Owner() + @"DEPENDENCIAGOBIERNAXTIPO_FREO(VD.CODDEPENDENCIA,4),
                                    CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOTIPO ELSE VC.CODCARGOTIPOENCARGO END,
                                    L.TIPOCONCEPTO,
                                    VD.CODFRECUENCIA,
                                    VD.CODCENTROCOSTO
                            ) K
                            GROUP BY 
                                " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('SAPSEGSOCTIP2',CODCONCEPTO),
                                NIT, 
                                SIGNO, 
                                CARGOTIPO,
                                CASE WHEN SIGNO = '-' THEN '' ELSE 
                                    CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', CARGOTIPO " + Motor.Sql.Concat() + @" CODCONCEPTO) IS NULL OR " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', CARGOTIPO " + Motor.Sql.Concat() + @" CODCONCEPTO) = '' THEN 
                                        CASE WHEN " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', CARGOTIPO " + Motor.Sql.Concat() + @" CODFRECUENCIA " + Motor.Sql.Concat() + @" ZONA) IS NOT NULL OR " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', CARGOTIPO " + Motor.Sql.Concat() + @" CODFRECUENCIA " + Motor.Sql.Concat() + @" ZONA) != '' THEN 
                                            " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTO', CARGOTIPO " + Motor.Sql.Concat() + @" CODFRECUENCIA " + Motor.Sql.Concat() + @" ZONA)
                                        ELSE
                                            " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOQ', CARGOTIPO " + Motor.Sql.Concat() + @" CODCENTROCOSTO)
                                        END
                                    ELSE " + Motor.Sql.Owner() + "ALIASNUMERO_FRH('SAPNOMCENCOSTOEXP', CARGOTIPO " + Motor.Sql.Concat() + @" CODCONCEPTO)
                                    END
                                END,
                                TIPOCONCEPTO
                            ";
                                // Same binding as for type 1; the names match the CrearParam calls
                                // in this text.
                                Motor.ValorParam(dcDetalle, "LIQUIDACIONINICIAL", oLiquidacionInicial);
                                Motor.ValorParam(dcDetalle, "LIQUIDACIONFINAL", oLiquidacionFinal);
                                Motor.ValorParam(dcDetalle, "CENTROCOSTO", oCentroCosto);
                                Motor.ValorParam(dcDetalle, "CARGOTIPO", oCargoTipo);
                            }
                            

                            // Columns are read by position: 0 concept, 1 NIT, 2 summed value, 3
                            // sign, 4 cargo type, 5 cost center, 6 CDP, 7 concept type. Column 4
                            // is never written. The reader stays open until after the net line so
                            // that EscribirNeto can pass it on.
                            using (drDetalle = dcDetalle.ExecuteReader())
                            {
                                while (drDetalle.Read())
                                {


                                    if (iTipo == 1)
                                    {
                                         // Only type 1 keeps totals. 'I' and 'F' rows add to
                                         // income and 'D' rows to debits, each value truncated
                                         // first so the net matches the printed figures. A
                                         // negative income concept arrives already made positive
                                         // under an 'RI' code with sign '-', so it is subtracted
                                         // from income: a concept summing -300 subtracts 300.
                                         if (drDetalle.GetValue(7).ToString().Equals("I") || drDetalle.GetValue(7).ToString().Equals("F")) totalIngresos += (drDetalle.GetValue(3).ToString().Equals("-") ? -1 : 1) * Math.Truncate(Decimal.Parse(drDetalle.GetValue(2).ToString()));
                                         if (drDetalle.GetValue(7).ToString().Equals("D")) totalDebito += Math.Truncate(Decimal.Parse(drDetalle.GetValue(2).ToString()));
                                    }

                                    // Cleared so that each line starts empty. The builder may be
                                    // the one ReemplazarCaracteresEspeciales returned for the
                                    // previous row.
                                    sbLinea.Clear();
                                    // Incremented before the progress check, so the first row
                                    // counts as 1.
                                    dFila++;

                                    // Reports progress at rows 1, 500, 1000 and so on, so the
                                    // status is written once per 500 rows after the first.
                                    if (dFila == 1 || dFila % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dFila.ToString());

                                    if (iTipo == 1)
                                    {
                                        // Seven fields in fixed order and width: parameter NIT 16,
                                        // concept 10, row NIT 16, value 11, sign 1, cost center
                                        // 10, CDP 10. Each field is followed by the tab separator.
                                        sbLinea.Append(Funcion.RPad(oNit.ToString(), 16, ' ') + sSeparador);
                                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(0).ToString(), 10, ' ') + sSeparador);
                                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(1).ToString(), 16, ' ') + sSeparador);
                                        // Math.Truncate drops the fraction, so 1234.99 prints as
                                        // 1234. The type 1 totals add the same truncated figures,
                                        // so the net line agrees with the printed values.
                                        sbLinea.Append(Funcion.RPad(Math.Truncate(Decimal.Parse(drDetalle.GetValue(2).ToString())).ToString(), 11, ' ') + sSeparador);
                                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(3).ToString(), 1, ' ') + sSeparador);

                                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(5).ToString(), 10, ' ') + sSeparador);
                                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(6).ToString(), 10, ' ') + sSeparador);
                                    }
                                    // Same layout and widths as type 1; only the query behind the
                                    // columns differs.
                                    if (iTipo == 2)
                                    {
                                        sbLinea.Append(Funcion.RPad(oNit.ToString(), 16, ' ') + sSeparador);
                                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(0).ToString(), 10, ' ') + sSeparador);
                                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(1).ToString(), 16, ' ') + sSeparador);
                                        sbLinea.Append(Funcion.RPad(Math.Truncate(Decimal.Parse(drDetalle.GetValue(2).ToString())).ToString(), 11, ' ') + sSeparador);
                                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(3).ToString(), 1, ' ') + sSeparador);

                                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(5).ToString(), 10, ' ') + sSeparador);
                                        sbLinea.Append(Funcion.RPad(drDetalle.GetValue(6).ToString(), 10, ' ') + sSeparador);
                                    }

                                    // Applied to the whole finished line, padding and separators
                                    // included.
                                    if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                    // Called with the current row, once per detail row, before
                                    // that row's line is written.
                                    prcHerramientas.GenerarNodoGuia(drDetalle);
                                    prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                                }
                                // The net line is written only for type 1, after the last row and
                                // while the reader is still open. It is written even when no rows
                                // were read.
                                if( iTipo == 1) EscribirNeto();
                                // With zero detail rows the finishing and storing calls are
                                // skipped, yet the request is still marked Terminado below.
                                if (dFila > 0)
                                {
                                    prcHerramientas.TerminarGeneracionArchivo();
                                    // Stores the generated file for this request, after
                                    // TerminarGeneracionArchivo has run.
                                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                                }
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                            }                          
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure inside the inner try ends here, from parameter parsing
                        // through writing. The full exception text, stack trace included, becomes
                        // the request's Error message.
                        UtilHG.EventoCatch(ex);
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
                    }
                }   
                finally
                {
                    // Closes an open connection even when an exception escapes the outer try. The
                    // using block then disposes it.
                    if (cnBD.State == ConnectionState.Open) cnBD.Close();                    
                }
            }
        }//fin sub


        /// <summary>
        /// Writes the closing line that carries the type 1 net amount. It is called from inside the
        /// reader loop's using block, after the last row.
        /// </summary>
        public void EscribirNeto()
        {
          
            sbLinea.Clear();
            // Rereads parameters 4 and 5 instead of receiving them, so sParamXML must still hold
            // the XML that Ejecutar started with.
            Int32 iTipo = Int32.Parse(ResultadoParametro(4).ToString());
            Object Nit = ResultadoParametro(5);
            // Reads NITEMPRESA and DIGITOVERIFICACION joined into one text from EMPRESA_TPP. This
            // value fills the row NIT column of the net line.
            Object dv = Motor.LeerEscalar("SELECT NITEMPRESA " + Motor.Sql.Concat() + " DIGITOVERIFICACION FROM EMPRESA_TPP", " ");

            if( iTipo == 1)
            {
               
                // Same seven-field layout as the detail lines, with "NPAGO" as the concept, the
                // sign always "-", and blank cost center and CDP.
                sbLinea.Append(Funcion.RPad(Nit.ToString(), 16, ' ') + sSeparador);
                sbLinea.Append(Funcion.RPad("NPAGO", 10, ' ') + sSeparador);
                sbLinea.Append(Funcion.RPad(dv.ToString(), 16, ' ') + sSeparador);
                // Not truncated again, because both totals already add truncated values. Example:
                // income rows of 1000.60 and 500.40 add 1000 and 500, an 'RI' row of 300 subtracts
                // 300, and a debit of 200.99 adds 200. The line shows 1500 - 300 - 200 = 1000.
                sbLinea.Append(Funcion.RPad((totalIngresos - totalDebito).ToString(), 11, ' ') + sSeparador);
                sbLinea.Append(Funcion.RPad("-", 1, ' ') + sSeparador);

                sbLinea.Append(Funcion.RPad(string.Empty, 10, ' ') + sSeparador);
                sbLinea.Append(Funcion.RPad(string.Empty, 10, ' ') + sSeparador);
                

            }

            if(iTipo == 2)
            {
                sbLinea.Append(Funcion.RPad(Nit.ToString(), 16, ' ') + sSeparador);
                sbLinea.Append(Funcion.RPad(drDetalle.GetValue(0).ToString(), 10, ' ') + sSeparador);
                sbLinea.Append(Funcion.RPad(drDetalle.GetValue(1).ToString(), 16, ' ') + sSeparador);
                sbLinea.Append(Funcion.RPad(drDetalle.GetValue(2).ToString(), 11, ' ') + sSeparador);
                sbLinea.Append(Funcion.RPad(drDetalle.GetValue(3).ToString(), 1, ' ') + sSeparador);

                sbLinea.Append(Funcion.RPad(drDetalle.GetValue(5).ToString(), 10, ' ') + sSeparador);
                sbLinea.Append(Funcion.RPad(drDetalle.GetValue(6).ToString(), 10, ' ') + sSeparador);

            }
              // Same post-processing as each detail line. The reader passed here has already
              // returned false from Read.
              if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
              prcHerramientas.GenerarNodoGuia(drDetalle);
              prcHerramientas.EscribirLinea(sbLinea, true, false, 0);


        }


        /// <summary>
        /// Iniciar el proceso del reporte
        /// </summary>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            // Must run before Ejecutar, which depends on the XML, the request code and both flags
            // stored here.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // Replaces the PeticionBD made by the constructor, then sets the request to Proceso
            // with "Iniciando...".
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Monta el resultado de acuerdo a los tipos definidos que deben llegar en el XML
        /// </summary>
        private Object ResultadoParametro(Int32 iIndex)
        {
            // Returns the value of the zero-based Param at iIndex. Each call loads sParamXML anew,
            // so Ejecutar parses the document six times and EscribirNeto parses it twice more.
            Decimal codParam;
            Object oValor;
            string strTipoDato;

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sParamXML);
            // Uses the first PeticionReporte element. Its Params child must hold at least iIndex +
            // 1 Param elements; otherwise the list indexer returns null and the next member access
            // throws NullReferenceException.
            XmlNode tableNode = doc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode dataProcedManiNode = tableNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal, or the call throws.
            codParam = Decimal.Parse(dataProcedManiNode.SelectSingleNode("Cod").InnerText);

            strTipoDato = dataProcedManiNode.SelectSingleNode("TipoDato").InnerText.ToString();
            // A TipoDato of "F" yields a DateTime parsed exactly as a four-digit year, month and
            // day joined by '/'. With a null provider, '/' stands for the current culture's date
            // separator. Any other type returns the Valor text as a string.
            if (strTipoDato == "F")
                oValor = DateTime.ParseExact(dataProcedManiNode.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = dataProcedManiNode.SelectSingleNode("Valor").InnerText.ToString();

            // Non-date values stay strings, which is why Ejecutar and EscribirNeto parse the type
            // with Int32.Parse on ToString.
            return oValor;
        }


    }
}
