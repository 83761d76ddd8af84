/*
 * Builds a semicolon-separated flat file of accounting lines from payroll liquidation rows for one
 * report request, and records the request's progress as it goes. Inicializar must run first,
 * because it stores the parameter XML, the request id and the flags that Ejecutar and
 * ResultadoParametro read. Ejecutar reads five parameters from that XML, picks one of three
 * queries by concept type, and turns each result row into a fixed-width line through the Posicion
 * fields. For concept type 1, EscribirNeto runs before each detail line and once after the loop;
 * it sums income minus deductions per CODALTERNO group in shared fields and writes a NETO line
 * when a group ends. The request status moves to Proceso during the run, then to Terminado, or to
 * Error if an exception reaches the catch.
 */
using System;
using System.Data;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using System.Text;
using System.Linq;
 
namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// The state is held in instance fields that Ejecutar does not reset, so the row counter and
    /// the net totals carry over if Ejecutar runs again on the same instance.
    /// </summary>
    public class InterfazContableSAP : BaseBD, IArchivosPLanos
    { 
        /// <summary>
        /// Request parameter XML set by Inicializar; ResultadoParametro parses it again on every
        /// call.
        /// </summary>
        string sParamXML = "";
        string sSeparador;
        /// <summary>
        /// Count of detail rows read so far. It is still 0 while EscribirNeto handles the first
        /// row, because the increment comes after that call.
        /// </summary>
        decimal dFila = 0;
        /// <summary>
        /// Request id that every CambiarEstado call and InsertarArchivoPlano use; it is set only by
        /// Inicializar.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// bCterEspeciales makes each detail line go through ReemplazarCaracteresEspeciales.
        /// bArchivoBase is passed unchanged to the file start and to the file insert.
        /// </summary>
        bool bCterEspeciales, bArchivoBase;
        /// <summary>
        /// Running income total for the current CODALTERNO group. It only grows for rows whose
        /// TIPOCONCEPTO is "I", and only when the concept-type parameter is 1.
        /// </summary>
        decimal iNetoIngresos = 0;
        /// <summary>
        /// Running deduction total for the current group, fed by "D" rows. The NETO amount is
        /// iNetoIngresos minus iNetoDeduccion.
        /// </summary>
        decimal iNetoDeduccion = 0;
        /// <summary>
        /// CODALTERNO of the group being summed. A row whose CODALTERNO differs from it closes the
        /// group.
        /// </summary>
        private string sCodAlternoAnterior = string.Empty;
        private string sCodAlterno = string.Empty;
        private string sDescripcionAnterior = string.Empty;
        /// <summary>
        /// Column 4 (CostCenter) of the last row added to the group. It becomes the CostCenter
        /// field of that group's NETO line.
        /// </summary>
        private string sDescripcion = string.Empty;
        /// <summary>
        /// TIPOCONCEPTO of the row EscribirNeto is handling; it decides which total the row's
        /// amount goes into.
        /// </summary>
        private string sTipoConcepto = string.Empty;

        /// <summary>
        /// One reused line buffer, shared by the detail lines and the NETO lines. It is cleared
        /// before each line is built.
        /// </summary>
        StringBuilder sbLinea;

        PeticionBD bdPeticion;
        HerramientasReportes prcHerramientas;
        System.Data.IDbConnection cnBD;
        System.Data.IDbCommand dcDetalle;
        System.Data.IDataReader drDetalle;
        UtilHG Funcion;
        UtilRptBD Util;
 
        /// <summary>
        /// Posicion1 to Posicion12 hold columns 1 to 12 of the current reader row (column 0 is
        /// skipped). They are shared with EscribirNeto, which reads them after Ejecutar fills them.
        /// </summary>
        string Posicion1;
        string Posicion2;
        /// <summary>
        /// GLAccount (column 3) of the most recent row read, and the only Posicion value that code
        /// outside the class can read.
        /// </summary>
        public string Posicion3 { get; private set;  }
        string Posicion4;
        string Posicion5;
        string Posicion6;
        string Posicion7;
        /// <summary>
        /// Amount column with its fraction cut off by Math.Truncate. This is what the totals add
        /// up.
        /// </summary>
        decimal Posicion8;
        string Posicion9;
        string Posicion10;
        string Posicion11;
        string Posicion12;

        /// <summary>
        /// Creates the report helper, request store and utility objects on the given engine.
        /// Inicializar builds a new PeticionBD again before it sets the first status.
        /// </summary>
        public InterfazContableSAP(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        /// <summary>
        /// Delegates to the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole export: it opens the connection, starts the file, runs the chosen query,
        /// writes one line per row plus any NETO lines, finishes and stores the file if rows were
        /// found, and sets the final status.
        /// </summary>
        public void Ejecutar()
        {
            var sNomArchivo = "InterfazContableSAP";
            var sNamespace = "InterfazContableSAP";
            sSeparador = ";";

            // The connection is also kept in the cnBD field so that the finally block can close
            // it.
            using (cnBD = Motor.CrearConnection())
            {
                // This call sits outside the try block, so an exception here leaves the method
                // without an Error status being set.
                prcHerramientas.inicializarGeneracionArchivo(sNomArchivo, sNamespace, bArchivoBase);
                sbLinea = new StringBuilder();
                try
                {
                    // Parameter positions are 0 and 1 for the payroll range, 2 for the scheme
                    // group, 3 for the origin group and 4 for the concept-type selector. Each
                    // value must be integer text or int.Parse throws into the catch.
                    int iCodNominaInicial = int.Parse(ResultadoParametro(0).ToString());
                    int iCodNominaFinal = int.Parse(ResultadoParametro(1).ToString());
                    int iEsquemaGrupo = int.Parse(ResultadoParametro(2).ToString());
                    int iCodProcedencia = int.Parse(ResultadoParametro(3).ToString());
                    int iTipoConcepto = int.Parse(ResultadoParametro(4).ToString());

                    cnBD.Open();

                    using (dcDetalle = Motor.CrearCommand(cnBD))
                    {
                        // The selector picks the concepts: 1 gives "I" and "D" concepts, 2 gives
                        // "P" and 3 gives "A". Any other value assigns no query text.
                        if (iTipoConcepto == 1)
                        {
                            dcDetalle.CommandText =
                        $@"
                            SELECT 
                                '' Inicial, 
                                {Motor.Sql.Owner()}CONFIGURACION_FRH(6200) as LineItemIdentifier, 
                                CASE WHEN (CC.CUENTATIPO = 'D') THEN 40 ELSE 50 END AS PostingKey,
                                CASE WHEN (CC.CUENTATIPO = 'D') THEN L.CTADEBITO ELSE L.CTACREDITO END AS GLAccount,
                                CASE WHEN {Motor.Sql.Owner()}ALIASNUMERO_FRH('SAPCOSTCENTER', L.CODCONCEPTO) IS NULL OR {Motor.Sql.Owner()}ALIASNUMERO_FRH('SAPCOSTCENTER', L.CODCONCEPTO) = '' THEN CASE WHEN CO.CODALTERNO IS NULL THEN '' ELSE CO.CODALTERNO END ELSE CASE WHEN {Motor.Sql.Owner()}ALIASNUMERO_FRH('SAPCOSTCENTER', L.CODCONCEPTO) = '0' THEN '' ELSE {Motor.Sql.Owner()}ALIASNUMERO_FRH('SAPCOSTCENTER', L.CODCONCEPTO) END END AS CostCenter,
                                '' AS ProfitCenter,
                                I.VALOR AS Division,
	                            II.VALOR AS Market,
                                L.VALOR AS AmountInDocumentCur,
                                C.CONCEPTO AS Text,
                                CASE WHEN {Motor.Sql.Owner()}ALIASNUMERO_FRH('SAPASSIGFIEL', L.CODCONCEPTO) = '1' THEN 	CASE WHEN L.CODTERCERO IS NOT NULL THEN CASE WHEN T.NIT IS NOT NULL THEN '*' {Motor.Sql.Concat()}{Motor.Sql.ConvChar("T.NIT")} ELSE '*PNOMINA' END 	ELSE '*PNOMINA' END ELSE '*PNOMINA' END AS AssignmentField,
                                CO.CODALTERNO,
                                L.TIPOCONCEPTO
                            FROM LIQUIDACION_TCL L 
                                INNER JOIN CENTROCOSTO_TPP CO ON CO.CODCENTROCOSTO = L.CODCENTROCOSTO
                                INNER JOIN CONCEPTO_TCL C ON c.CODCONCEPTO = l.CODCONCEPTO
                                INNER JOIN CUENTACONCEPTO_TCL CC ON CC.CODCONCEPTO = l.CODCONCEPTO AND CC.TIPOCONCEPTO = L.TIPOCONCEPTO
                                LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                INNER JOIN VINCULACIONDET_VIPP V ON V.CODEMPLEADO = L.CODEMPLEADO AND V.NUMVINCULACION = L.NUMVINCULACION AND V.VINCULACIONDET = L.VINCULACIONDET
                                INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = V.CODESQUEMA
                                INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
	                            INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA
	                            INNER JOIN GRUPOPROCEDENCIA_TCL GPR ON GPR.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA
                                LEFT JOIN INFOADICIONAL_TPP I ON I.CODEMPLEADO = L.CODEMPLEADO AND I.CODINFOADICIONALTIPO = 'SADIV'
                                LEFT JOIN INFOADICIONAL_TPP II ON II.CODEMPLEADO = L.CODEMPLEADO AND II.CODINFOADICIONALTIPO = 'SAMAR'
                            WHERE 1 = 1
                                AND c.TIPOCONCEPTO IN ('I','D')
                                AND L.CODNOMINA BETWEEN  {Motor.Sql.ConvChar(Motor.CrearParam(dcDetalle, "CODNOMINAINICIAL", DbType.String))} AND {Motor.Sql.ConvChar(Motor.CrearParam(dcDetalle, "CODNOMINAFINAL", DbType.String))}
                                AND GG.CODESQUEMAGRUPO =  {Motor.CrearParam(dcDetalle, "ESQUEMA", iEsquemaGrupo)}
                                AND GPR.CODGRUPOPROCEDENCIA =  {Motor.CrearParam(dcDetalle, "PROCEDENCIA", iCodProcedencia)}
                            ORDER BY CO.CODALTERNO, L.CODEMPLEADO, L.CODCONCEPTO, L.TIPOCONCEPTO";


                            // Values for the two payroll-range placeholders that CrearParam
                            // created above as string parameters. The scheme and origin values
                            // were given when their parameters were created.
                            Motor.ValorParam(dcDetalle, "CODNOMINAINICIAL", iCodNominaInicial);
                            Motor.ValorParam(dcDetalle, "CODNOMINAFINAL", iCodNominaFinal);
                        } 
                        if (iTipoConcepto == 2)
                        {
                            // Same query shape for type P concepts, except that the Text column
                            // gets '*PROVISION ' in front of it. EscribirNeto does nothing for
                            // this type, so the sort order affects only the line order.
                            dcDetalle.CommandText =
                        $@"
                            SELECT 
                                '' Inicial, 
                                {Motor.Sql.Owner()}CONFIGURACION_FRH(6200) as LineItemIdentifier, 
                                CASE WHEN (CC.CUENTATIPO = 'D') THEN 40 ELSE 50 END AS PostingKey,
                                CASE WHEN (CC.CUENTATIPO = 'D') THEN L.CTADEBITO ELSE L.CTACREDITO END AS GLAccount,
                                CASE WHEN {Motor.Sql.Owner()}ALIASNUMERO_FRH('SAPCOSTCENTER', L.CODCONCEPTO) IS NULL OR {Motor.Sql.Owner()}ALIASNUMERO_FRH('SAPCOSTCENTER', L.CODCONCEPTO) = '' THEN CASE WHEN CO.CODALTERNO IS NULL THEN '' ELSE CO.CODALTERNO END ELSE CASE WHEN {Motor.Sql.Owner()}ALIASNUMERO_FRH('SAPCOSTCENTER', L.CODCONCEPTO) = '0' THEN '' ELSE {Motor.Sql.Owner()}ALIASNUMERO_FRH('SAPCOSTCENTER', L.CODCONCEPTO) END END AS CostCenter,
                                '' AS ProfitCenter,
                                I.VALOR AS Division,
	                            II.VALOR AS Market,
                                L.VALOR AS AmountInDocumentCur,
                                '*PROVISION' {Motor.Sql.Concat()} ' ' {Motor.Sql.Concat()} C.CONCEPTO AS Text,
                                CASE WHEN {Motor.Sql.Owner()}ALIASNUMERO_FRH('SAPASSIGFIEL', L.CODCONCEPTO) = '1' THEN 	CASE WHEN L.CODTERCERO IS NOT NULL THEN CASE WHEN T.NIT IS NOT NULL THEN '*' {Motor.Sql.Concat()}{Motor.Sql.ConvChar("T.NIT")} ELSE '*PNOMINA' END 	ELSE '*PNOMINA' END ELSE '*PNOMINA' END AS AssignmentField,
                                CO.CODALTERNO,
                                L.TIPOCONCEPTO
                            FROM LIQUIDACION_TCL L 
                                INNER JOIN CENTROCOSTO_TPP CO ON CO.CODCENTROCOSTO = L.CODCENTROCOSTO
                                INNER JOIN CONCEPTO_TCL C ON c.CODCONCEPTO = l.CODCONCEPTO
                                INNER JOIN CUENTACONCEPTO_TCL CC ON CC.CODCONCEPTO = l.CODCONCEPTO AND CC.TIPOCONCEPTO = L.TIPOCONCEPTO
                                LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                INNER JOIN VINCULACIONDET_VIPP V ON V.CODEMPLEADO = L.CODEMPLEADO AND V.NUMVINCULACION = L.NUMVINCULACION AND V.VINCULACIONDET = L.VINCULACIONDET
                                INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = V.CODESQUEMA
                                INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
	                            INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA
	                            INNER JOIN GRUPOPROCEDENCIA_TCL GPR ON GPR.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA
                                LEFT JOIN INFOADICIONAL_TPP I ON I.CODEMPLEADO = L.CODEMPLEADO AND I.CODINFOADICIONALTIPO = 'SADIV'
                                LEFT JOIN INFOADICIONAL_TPP II ON II.CODEMPLEADO = L.CODEMPLEADO AND II.CODINFOADICIONALTIPO = 'SAMAR'
                            WHERE 1 = 1
                                AND c.TIPOCONCEPTO IN ('P')
                                AND L.CODNOMINA BETWEEN  {Motor.Sql.ConvChar(Motor.CrearParam(dcDetalle, "CODNOMINAINICIAL", DbType.String))} AND {Motor.Sql.ConvChar(Motor.CrearParam(dcDetalle, "CODNOMINAFINAL", DbType.String))}
                                AND GG.CODESQUEMAGRUPO =  {Motor.CrearParam(dcDetalle, "ESQUEMA", iEsquemaGrupo)}
                                AND GPR.CODGRUPOPROCEDENCIA =  {Motor.CrearParam(dcDetalle, "PROCEDENCIA", iCodProcedencia)}
                            ORDER BY CO.CODALTERNO, L.CODEMPLEADO, L.CODCONCEPTO, L.TIPOCONCEPTO";


                            Motor.ValorParam(dcDetalle, "CODNOMINAINICIAL", iCodNominaInicial);
                            Motor.ValorParam(dcDetalle, "CODNOMINAFINAL", iCodNominaFinal);
                        } 
                        if (iTipoConcepto == 3)
                        {
                            // Same query shape for type A concepts. It sorts by CUENTATIPO after
                            // employee instead of by concept type.
                            dcDetalle.CommandText =
                        $@"
                            SELECT 
                                '' Inicial, 
                                {Motor.Sql.Owner()}CONFIGURACION_FRH(6200) as LineItemIdentifier, 
                                CASE WHEN (CC.CUENTATIPO = 'D') THEN 40 ELSE 50 END AS PostingKey,
                                CASE WHEN (CC.CUENTATIPO = 'D') THEN L.CTADEBITO ELSE L.CTACREDITO END AS GLAccount,
                                CASE WHEN {Motor.Sql.Owner()}ALIASNUMERO_FRH('SAPCOSTCENTER', L.CODCONCEPTO) IS NULL OR {Motor.Sql.Owner()}ALIASNUMERO_FRH('SAPCOSTCENTER', L.CODCONCEPTO) = '' THEN CASE WHEN CO.CODALTERNO IS NULL THEN '' ELSE CO.CODALTERNO END ELSE CASE WHEN {Motor.Sql.Owner()}ALIASNUMERO_FRH('SAPCOSTCENTER', L.CODCONCEPTO) = '0' THEN '' ELSE {Motor.Sql.Owner()}ALIASNUMERO_FRH('SAPCOSTCENTER', L.CODCONCEPTO) END END AS CostCenter,
                                '' AS ProfitCenter,
                                I.VALOR AS Division,
	                            II.VALOR AS Market,
                                L.VALOR AS AmountInDocumentCur,
                                C.CONCEPTO AS Text,
                                CASE WHEN {Motor.Sql.Owner()}ALIASNUMERO_FRH('SAPASSIGFIEL', L.CODCONCEPTO) = '1' THEN 	CASE WHEN L.CODTERCERO IS NOT NULL THEN CASE WHEN T.NIT IS NOT NULL THEN '*' {Motor.Sql.Concat()}{Motor.Sql.ConvChar("T.NIT")} ELSE '*PNOMINA' END 	ELSE '*PNOMINA' END ELSE '*PNOMINA' END AS AssignmentField,
                                CO.CODALTERNO,
                                L.TIPOCONCEPTO
                            FROM LIQUIDACION_TCL L 
                                INNER JOIN CENTROCOSTO_TPP CO ON CO.CODCENTROCOSTO = L.CODCENTROCOSTO
                                INNER JOIN CONCEPTO_TCL C ON c.CODCONCEPTO = l.CODCONCEPTO
                                INNER JOIN CUENTACONCEPTO_TCL CC ON CC.CODCONCEPTO = l.CODCONCEPTO AND CC.TIPOCONCEPTO = L.TIPOCONCEPTO
                                LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                INNER JOIN VINCULACIONDET_VIPP V ON V.CODEMPLEADO = L.CODEMPLEADO AND V.NUMVINCULACION = L.NUMVINCULACION AND V.VINCULACIONDET = L.VINCULACIONDET
                                INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = V.CODESQUEMA
                                INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
	                            INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA
	                            INNER JOIN GRUPOPROCEDENCIA_TCL GPR ON GPR.CODGRUPOPROCEDENCIA = GPD.CODGRUPOPROCEDENCIA
                                LEFT JOIN INFOADICIONAL_TPP I ON I.CODEMPLEADO = L.CODEMPLEADO AND I.CODINFOADICIONALTIPO = 'SADIV'
                                LEFT JOIN INFOADICIONAL_TPP II ON II.CODEMPLEADO = L.CODEMPLEADO AND II.CODINFOADICIONALTIPO = 'SAMAR'
                            WHERE 1 = 1
                                AND c.TIPOCONCEPTO IN ('A')
                                AND L.CODNOMINA BETWEEN  {Motor.Sql.ConvChar(Motor.CrearParam(dcDetalle, "CODNOMINAINICIAL", DbType.String))} AND {Motor.Sql.ConvChar(Motor.CrearParam(dcDetalle, "CODNOMINAFINAL", DbType.String))}
                                AND GG.CODESQUEMAGRUPO =  {Motor.CrearParam(dcDetalle, "ESQUEMA", iEsquemaGrupo)}
                                AND GPR.CODGRUPOPROCEDENCIA =  {Motor.CrearParam(dcDetalle, "PROCEDENCIA", iCodProcedencia)}
                            ORDER BY CO.CODALTERNO, L.CODEMPLEADO, CC.CUENTATIPO, L.CODCONCEPTO";

                            Motor.ValorParam(dcDetalle, "CODNOMINAINICIAL", iCodNominaInicial);
                            Motor.ValorParam(dcDetalle, "CODNOMINAFINAL", iCodNominaFinal);
                        }
                    }

                    // Runs whichever command text was assigned above.
                    using (drDetalle = dcDetalle.ExecuteReader())
                    {
                        while (drDetalle.Read())
                        {
                            // Columns are read by position, so the SELECT column order must match:
                            // 1 LineItemIdentifier, 2 PostingKey, 3 GLAccount, 4 CostCenter, 5
                            // ProfitCenter, 6 Division, 7 Market, 8 Amount, 9 Text, 10
                            // AssignmentField, 11 CODALTERNO, 12 TIPOCONCEPTO. DBNull values from
                            // the LEFT JOINs become empty strings through ToString.
                            Posicion1 = drDetalle.GetValue(1).ToString();
                            Posicion2 = drDetalle.GetValue(2).ToString();
                            Posicion3 = drDetalle.GetValue(3).ToString();
                            Posicion4 = drDetalle.GetValue(4).ToString();
                            Posicion5 = drDetalle.GetValue(5).ToString();
                            Posicion6 = drDetalle.GetValue(6).ToString();
                            Posicion7 = drDetalle.GetValue(7).ToString();
                            // Drops the fraction, so 1234.99 becomes 1234 and -5.7 becomes -5. A
                            // NULL amount gives empty text, which decimal.Parse rejects, and the
                            // request ends as Error.
                            Posicion8 = Math.Truncate(decimal.Parse(drDetalle.GetValue(8).ToString()));
                            Posicion9 = drDetalle.GetValue(9).ToString();
                            Posicion10 = drDetalle.GetValue(10).ToString();
                            Posicion11 = drDetalle.GetValue(11).ToString();
                            Posicion12 = drDetalle.GetValue(12).ToString();

                            // Called before this row's detail line is written. When the row starts
                            // a new CODALTERNO group, the previous group's NETO line therefore
                            // comes out ahead of it, right after that group's own details.
                            EscribirNeto(false);

                            // EscribirNeto may have left a NETO line in the buffer, so it is
                            // cleared before the detail line is built.
                            sbLinea.Clear();
                            dFila++;
                            // Progress is reported on the first row and every 500th row, for
                            // example 1, 500 and 1000, so that status writes stay rare on large
                            // runs.
                            if (dFila == 1 || dFila % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dFila.ToString());

                            // Builds 29 fields, each followed by the separator, so every line ends
                            // with ";". Text fields are padded on the right and the amount fields
                            // are padded on the left to their fixed widths.
                            sbLinea.Append(Funcion.RPad(Posicion1, 4, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(String.Empty, 1, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(String.Empty, 10, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(String.Empty, 1, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(String.Empty, 10, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(String.Empty, 50, System.Convert.ToChar(" ")) + sSeparador);
                            sbLinea.Append(Funcion.RPad(String.Empty, 10, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(String.Empty, 1, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(Posicion2, 2, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(Posicion3, 10, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(String.Empty, 6, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(Posicion4, 10, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(Posicion5, 10, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(Posicion6, 2, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(Posicion7, 4, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(String.Empty, 5, ' ') + sSeparador);
                            // The truncated amount is right-aligned in a 15-wide field, so 1234
                            // becomes eleven spaces followed by "1234".
                            sbLinea.Append(Funcion.LPad(Posicion8.ToString(), 15, ' ') + sSeparador);
                            sbLinea.Append(Funcion.LPad(String.Empty, 15, ' ') + sSeparador);
                            sbLinea.Append(Funcion.LPad(String.Empty, 15, ' ') + sSeparador);
                            sbLinea.Append(Funcion.LPad(String.Empty, 15, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(String.Empty, 2, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(String.Empty, 15, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(String.Empty, 1, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(Posicion9, 50, System.Convert.ToChar(" ")) + sSeparador);
                            sbLinea.Append(Funcion.RPad(Posicion10, 18, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(String.Empty, 3, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(String.Empty, 12, ' ') + sSeparador);
                            sbLinea.Append(Funcion.LPad(String.Empty, 8, ' ') + sSeparador);
                            sbLinea.Append(Funcion.RPad(String.Empty, 10, ' ') + sSeparador);

                            // Applies only to detail lines; the NETO lines written by EscribirNeto
                            // skip this step and the guide-node call.
                            if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                            prcHerramientas.GenerarNodoGuia(drDetalle);
                            prcHerramientas.EscribirLinea(sbLinea, true, false);

                        }

                        // Closes the last group. If no rows were read, dFila is still 0, so
                        // EscribirNeto only re-initialises its state and writes nothing.
                        EscribirNeto(true);

                        // The file is finished and stored only when at least one row was read. The
                        // Terminado status below is set either way.
                        if (dFila > 0)
                        {
                            prcHerramientas.TerminarGeneracionArchivo();
                            prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                        }

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
                catch (Exception e)
                {
                    // Any failure inside the try, such as parameter parsing, SQL or an amount
                    // conversion, is logged and then stored as the request's Error status with the
                    // full exception text.
                    UtilHG.EventoCatch(e);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
                }
                finally
                {
                    if (cnBD.State == System.Data.ConnectionState.Open) cnBD.Close();
                }
            }
 
        }

        /// <summary>
        /// Keeps the per-group net only when the concept-type parameter is 1. Example with rows X/I
        /// 1000, X/D 200 and Y/I 500: row 1 starts group X with income 1000, row 2 adds deduction
        /// 200, and row 3 writes NETO 800 and then starts Y at 500. The final call writes NETO 500.
        /// </summary>
        public void EscribirNeto(bool LineaFinal)
        {
            // Re-reads parameter 4 from the XML on every call rather than getting it from
            // Ejecutar.
            int iTipoConcepto = int.Parse(ResultadoParametro(4).ToString());
            if(iTipoConcepto == 1)
            {
                // The first row only seeds the group key, the description and the first total; no
                // line is written.
                if (dFila == 0)
                {    
                    sCodAlternoAnterior = Posicion11;
                    sCodAlterno = Posicion11;
                    sDescripcionAnterior = Posicion4;
                    sDescripcion = Posicion4;
                    sTipoConcepto = Posicion12;
                    if (sTipoConcepto == "I") iNetoIngresos += Posicion8;
                    if (sTipoConcepto == "D") iNetoDeduccion += Posicion8;
                }
                else
                {
                    sCodAlterno = Posicion11;
                    sTipoConcepto = Posicion12;

                    // At the end of the data the Posicion fields still hold the last row, which
                    // its own earlier call already added. The method therefore writes the NETO
                    // line and returns without adding that row a second time.
                    if (LineaFinal)
                    {
                        sbLinea.Clear();
                        sbLinea.Append(Funcion.RPad(Posicion1, 4, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 1, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 10, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 1, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 10, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 50, System.Convert.ToChar(" ")) + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 10, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 1, ' ') + sSeparador);
                        // The NETO line uses fixed values: posting key "50", the account read from
                        // configuration 6201, Text "NETO" and assignment "*PNOMINA". Posicion1,
                        // Posicion6 and Posicion7 come from the row currently held.
                        sbLinea.Append(Funcion.RPad("50", 2, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(Motor.LeerConfiguracion(6201, ""), 10, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 6, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(sDescripcion, 10, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad("", 10, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(Posicion6, 2, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(Posicion7, 4, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 5, ' ') + sSeparador);
                        // The net is income minus deductions, so it is negative when deductions
                        // are larger. For example, 300 - 450 is written as -150.
                        sbLinea.Append(Funcion.LPad((iNetoIngresos - iNetoDeduccion).ToString(), 15, ' ') + sSeparador);
                        sbLinea.Append(Funcion.LPad(String.Empty, 15, ' ') + sSeparador);
                        sbLinea.Append(Funcion.LPad(String.Empty, 15, ' ') + sSeparador);
                        sbLinea.Append(Funcion.LPad(String.Empty, 15, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 2, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 15, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 1, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad("NETO", 50, System.Convert.ToChar(" ")) + sSeparador);
                        sbLinea.Append(Funcion.RPad("*PNOMINA", 18, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 3, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 12, ' ') + sSeparador);
                        sbLinea.Append(Funcion.LPad(String.Empty, 8, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 10, ' ') + sSeparador);

                        prcHerramientas.EscribirLinea(sbLinea, true, false);

                        return;
                    }

                    // A row with the same CODALTERNO adds to the open totals, and its CostCenter
                    // becomes the group's description.
                    if (sCodAlternoAnterior == sCodAlterno)
                    {
                        if (sTipoConcepto == "I") iNetoIngresos += Posicion8;
                        if (sTipoConcepto == "D") iNetoDeduccion += Posicion8;
                        sDescripcion = Posicion4;
                    }
                    else
                    {
                        // A different CODALTERNO closes the previous group. Its NETO line is built
                        // from the totals and the description gathered so far, before the current
                        // row changes them.
                        sbLinea.Clear();
                        sbLinea.Append(Funcion.RPad(Posicion1, 4, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 1, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 10, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 1, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 10, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 50, System.Convert.ToChar(" ")) + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 10, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 1, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad("50", 2, ' ') + sSeparador);
                        // The account is read from configuration again for each NETO line.
                        sbLinea.Append(Funcion.RPad(Motor.LeerConfiguracion(6201, ""), 10, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 6, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(sDescripcion, 10, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad("", 10, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(Posicion6, 2, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(Posicion7, 4, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 5, ' ') + sSeparador);
                        sbLinea.Append(Funcion.LPad((iNetoIngresos - iNetoDeduccion).ToString(), 15, ' ') + sSeparador);
                        sbLinea.Append(Funcion.LPad(String.Empty, 15, ' ') + sSeparador);
                        sbLinea.Append(Funcion.LPad(String.Empty, 15, ' ') + sSeparador);
                        sbLinea.Append(Funcion.LPad(String.Empty, 15, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 2, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 15, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 1, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad("NETO", 50, System.Convert.ToChar(" ")) + sSeparador);
                        sbLinea.Append(Funcion.RPad("*PNOMINA", 18, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 3, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 12, ' ') + sSeparador);
                        sbLinea.Append(Funcion.LPad(String.Empty, 8, ' ') + sSeparador);
                        sbLinea.Append(Funcion.RPad(String.Empty, 10, ' ') + sSeparador);
                           
                        // The totals restart from this row's amount so that the row that opened
                        // the new group is counted in that group.
                        iNetoIngresos = 0;
                        iNetoDeduccion = 0;
                        sTipoConcepto = Posicion12;
                        if (sTipoConcepto == "I") iNetoIngresos += Posicion8;
                        if (sTipoConcepto == "D") iNetoDeduccion += Posicion8;

                        // Moves the group key and description forward to the new group. The line
                        // built above already holds the old values.
                        sCodAlternoAnterior = sCodAlterno;
                        sDescripcionAnterior = sDescripcion;
                        sDescripcion = Posicion4;


                        prcHerramientas.EscribirLinea(sbLinea, true, false);

                    }

                }
            }
               
        }

        /// <summary>
        /// Must be called before Ejecutar. It stores the parameter XML, the request id and both
        /// flags, then marks the request as Proceso with "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns parameter iIndex from the request XML: a DateTime when TipoDato is "F", and the
        /// raw Valor text otherwise. Ejecutar and EscribirNeto convert the result with ToString and
        /// int.Parse, so the five parameters they read must not be of type "F".
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            XmlDocument oDocumentoXML = new XmlDocument();
            oDocumentoXML.LoadXml(sParamXML);

            // Uses the first PeticionReporte element. If that element, Params or the indexed Param
            // is missing, the lookup fails with an exception.
            XmlNode oPeticionReporte = oDocumentoXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNode oParam = oPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            
            // Cod must be numeric text, or decimal.Parse throws even though only TipoDato and
            // Valor shape the result.
            decimal iCod = decimal.Parse(oParam.SelectSingleNode("Cod").InnerText);

            string sTipoDato = oParam.SelectSingleNode("TipoDato").InnerText.ToString();
            object o;
            // Date values must match exactly the "yyyy/MM/dd" pattern, for example "2020/01/31";
            // any other layout throws.
            if (sTipoDato == "F")
                o = DateTime.ParseExact(oParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                o = oParam.SelectSingleNode("Valor").InnerText.ToString();
            return o;
        }
    }
}
