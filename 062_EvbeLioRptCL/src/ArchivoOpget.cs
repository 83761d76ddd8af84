/*
 * Builds semicolon-separated payment files from payroll liquidation data and stores them as
 * plain-file records tied to a report request. Inicializar must run first: it keeps the request
 * XML, request code and flags, and creates the PeticionBD used for every status change. Ejecutar
 * then reads positional parameters from that XML through ResultadoParametro and looks up a
 * settings row in LISTAVALOR_TH for the requested return type, area and cost center. From that
 * row's values it builds one of several SQL queries, chosen by file type (1, 2 or 3) and
 * generation mode. Each result row becomes one line handed to HerramientasReportes, which opens,
 * writes, closes and inserts the file, split into numbered parts when a maximum row count is set.
 * Progress, completion and any caught exception are recorded as request states.
 */
using System;
using System.Text;
using System.Xml;
using System.Data;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos on top of BaseBD. The Motor inherited from BaseBD supplies the
    /// connection, commands, parameter markers, dialect helpers and configuration reads for every
    /// query here. Fields carry the request state from Inicializar to Ejecutar.
    /// </summary>
    class ArchivoOpget : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// sModulo holds the last two characters of the namespace, so "EvbeLio.Rpt.CL"
        /// gives "CL".
        /// </summary>
        string sNombreClase, sModulo, sEspacioNombres;
        /// <summary>
        /// Code of the report request. Every status change and every stored file part is filed
        /// under it.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, each built line goes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to both inicializarGeneracionArchivo and
        /// InsertarArchivoPlanoTipoArchivo, so the same flag governs opening and storing each part.
        /// </summary>
        bool bArchivoBase;
        /// <summary>
        /// Created in Inicializar and null until then. Ejecutar's status updates and its catch
        /// block both depend on Inicializar having run.
        /// </summary>
        PeticionBD bdPeticion;
        /// <summary>
        /// Filled in Inicializar by deserializing the same XML that ResultadoParametro later reads
        /// node by node.
        /// </summary>
        PeticionReporte oPeticionReporte;

        /// <summary>
        /// Kept as a field rather than a local so the outer finally block can still reach and close
        /// it after any exception.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Writer for the output file. It holds the open part between inicializarGeneracionArchivo
        /// and TerminarGeneracionArchivo, so those two calls must alternate.
        /// </summary>
        HerramientasReportes prcHerramientas;
        public UtilHG Funcion;

        /// <summary>
        /// Request XML stored by Inicializar. ResultadoParametro parses it again on every call, so
        /// it must not change while Ejecutar runs.
        /// </summary>
        string sParamXML = "";

        /// <summary>
        /// Passes the database engine to BaseBD and builds the report tools from the inherited
        /// Motor, so both use the same engine. It also records the class name and namespace for
        /// later use.
        /// </summary>
        public ArchivoOpget(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            sNombreClase = GetType().Name;
            sEspacioNombres = GetType().Namespace;
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
            Funcion = new UtilHG();
        }

        /// <summary>
        /// Ignores its argument and runs Ejecutar(). The single-object signature lets the export be
        /// handed to callbacks that pass one state argument.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole export in one pass and catches any exception raised in its body. The
        /// order of steps matters: read the parameters, open the connection, read the settings row
        /// and close its reader, build the main query, give its parameters values, then stream its
        /// rows into file parts. The request ends in Terminado even when no row is found or the
        /// file type is 0; in those cases no file is stored.
        /// </summary>
        public void Ejecutar()
        {
            // Name passed to inicializarGeneracionArchivo, once as is and once with an "XML"
            // suffix.
            string sMetodo = "ArchivoOpget";

            StringBuilder sbLinea = new StringBuilder();
            // Field separator, despite its name. Every column is followed by it except the last
            // one in each line.
            string sTipLinea = ";";
            // Threaded through EscribirLinea: each call's return value is passed into the next
            // call.
            long iLineaAnt = 0;

            // Holds the first column of the current row after truncation, reset for each row.
            decimal dcmAportePatronalLinea = 0;
            // Running count of rows read across all parts. It drives both the progress messages
            // and the split into parts, and it does not reset when a new part opens.
            decimal dcmRegistros = 0;

            IDbCommand dbCommandLista;
            IDataReader dataReaderLista;
            IDbCommand dbCommand;
            IDataReader dataReader;

            try
            {
                // Parameters are positional: 0 is the area code, 1 the cost-center prefix, 2 the
                // liquidation code, 3 the return type (the list code looked up below), 4 the
                // account type and 5 an optional source group. long.Parse throws on an empty or
                // non-numeric value, which ends in the Error state.
                long lCodArea = long.Parse(ResultadoParametro(0).ToString());
                string sCentroCosto = ResultadoParametro(1).ToString();
                string sLiquidacion = ResultadoParametro(2).ToString();
                string sTipoRetorno = ResultadoParametro(3).ToString();
                long iTipoCuenta = long.Parse(ResultadoParametro(4).ToString());

                // Parameter 5 is optional. A blank value leaves it null. Null, zero and negative
                // values all skip the source-group join and filter in every query.
                long? lCodGrupoProcedencia = null;
                if (!string.IsNullOrWhiteSpace(ResultadoParametro(5).ToString()))
                    lCodGrupoProcedencia = long.Parse(ResultadoParametro(5).ToString());

                // Defaults used when the settings row is missing or a column is null. An
                // iTipoArchivo of 0 means no query runs and no file is made.
                int iTipoArchivo = 0;
                string sTipoValor = string.Empty;
                string sTipoPago = string.Empty;
                string sTipoGeneracionArchivo = string.Empty;
                string sNITPagar = string.Empty;
                string sCodListaOpget = string.Empty;
                string sCodColeccionAdicional = string.Empty;
                string sCurtoDias = string.Empty;
                string sCodListaFormaPago = string.Empty;
                string sCodBancoEmpleado = string.Empty;
                string sTipoCuentaBanco = string.Empty;
                string sNumeroCuentaEmpleado = string.Empty;
                string sTipoIdentificacionPagar = string.Empty;
                string sNumeroIdentificacionPagar = string.Empty;
                // Zero means no splitting, so the whole result goes into a single part.
                int iMaximoRegistros = 0;
                // Works as a flag: 1 while a part is open and 0 otherwise. It is never incremented
                // per line.
                int iLinea = 0;
                // Number of the current part, raised each time a part opens, and used to name the
                // stored file. With 2500 rows and a maximum of 1000, the parts are numbered 1, 2
                // and 3.
                int iNumParte = 0;
                // **********************************************
                // Apertutra Conexiones
                // **********************************************
                cnBD = Motor.CrearConnection();
                // Nested try/finally blocks dispose the main command, the list command and the
                // connection, in that order, whatever happens inside.
                try
                {
                    cnBD.Open();

                    // **********************************************
                    // Cambia Estado de Peticion a En Proceso
                    // **********************************************
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");

                    dbCommandLista = Motor.CrearCommand(cnBD);
                    try
                    {
                        // Finds settings rows for this return type and area whose VALOR3 is a
                        // prefix of the requested cost center, longest prefix first. For cost
                        // center 0102034 with rows whose VALOR3 are 01 and 0102, the 0102 row
                        // comes first and is the one used. A shorter prefix is only reached when
                        // no longer one matches.
                        dbCommandLista.CommandText = @"SELECT CODLISTAVALOR, VALOR1, VALOR2, VALOR3, VALOR4, VALOR5, VALOR6, VALOR7, VALOR8, VALOR9, VALOR10, VALOR11, VALOR12, VALOR13, VALOR14, VALOR15, VALOR16, VALOR17 
                                                     FROM LISTAVALOR_TH
                                                     WHERE CODLISTAVALOR = " + Motor.CrearParam(dbCommandLista, "CodListaValor") + @" AND
                                                           VALOR2 = " + Motor.CrearParam(dbCommandLista, "CodArea") + @" AND 
                                                           " + Motor.CrearParam(dbCommandLista, "CodCentroCosto") + @" LIKE VALOR3" + Motor.Sql.Concat() + @"'%' 
                                                     ORDER BY " + Motor.Sql.Length("VALOR3") + @" DESC";

                        // Each value must be set under the same name the query text created with
                        // CrearParam.
                        Motor.ValorParam(dbCommandLista, "CodListaValor", sTipoRetorno);
                        Motor.ValorParam(dbCommandLista, "CodArea", lCodArea);
                        Motor.ValorParam(dbCommandLista, "CodCentroCosto", sCentroCosto);

                        // This reader is disposed before the main command runs on the same
                        // connection.
                        using (dataReaderLista = dbCommandLista.ExecuteReader())
                        {
                            // Only the first row is read, because the loop ends with break. When
                            // no row matches, all defaults stay in place.
                            while (dataReaderLista.Read())
                            {
                                // Reader indexes follow the SELECT list: index 0 is CODLISTAVALOR
                                // and index n is VALORn. VALOR2 and VALOR3 only take part in the
                                // WHERE clause.
                                Object o = null;

                                // Values that end up inside a quoted SQL literal pass through
                                // EscaparLiteral first. sTipoValor and sTipoGeneracionArchivo are
                                // only compared in code, never inserted into the text.
                                o = dataReaderLista[4];
                                if (o != null && o != DBNull.Value) sCodListaOpget = EscaparLiteral(o.ToString());

                                o = dataReaderLista[5];
                                if (o != null && o != DBNull.Value) sNITPagar = EscaparLiteral(o.ToString());

                                o = dataReaderLista[6];
                                // int.Parse throws on a non-numeric VALOR6, which ends in the
                                // Error state.
                                if (o != null && o != DBNull.Value) iTipoArchivo = int.Parse(o.ToString());

                                o = dataReaderLista[7];
                                if (o != null && o != DBNull.Value) sTipoValor = o.ToString();

                                o = dataReaderLista[8];
                                if (o != null && o != DBNull.Value) sTipoPago = EscaparLiteral(o.ToString());

                                o = dataReaderLista[9];
                                if (o != null && o != DBNull.Value) sTipoGeneracionArchivo = o.ToString();

                                o = dataReaderLista[10];
                                // TryParse leaves 0 when VALOR10 is not a number, which turns
                                // splitting off instead of failing.
                                if (o != null && o != DBNull.Value) int.TryParse(o.ToString(), out iMaximoRegistros);

                                o = dataReaderLista[11];
                                if (o != null && o != DBNull.Value) sCodColeccionAdicional = EscaparLiteral(o.ToString());

                                o = dataReaderLista[12];
                                if (o != null && o != DBNull.Value) sCodListaFormaPago = EscaparLiteral(o.ToString());

                                o = dataReaderLista[13];
                                if (o != null && o != DBNull.Value) sCodBancoEmpleado = EscaparLiteral(o.ToString());

                                o = dataReaderLista[14];
                                if (o != null && o != DBNull.Value) sTipoCuentaBanco = EscaparLiteral(o.ToString());

                                o = dataReaderLista[15];
                                if (o != null && o != DBNull.Value) sNumeroCuentaEmpleado = EscaparLiteral(o.ToString());

                                o = dataReaderLista[16];
                                if (o != null && o != DBNull.Value) sTipoIdentificacionPagar = EscaparLiteral(o.ToString());

                                o = dataReaderLista[17];
                                if (o != null && o != DBNull.Value) sNumeroIdentificacionPagar = EscaparLiteral(o.ToString());

                                // Turns a pipe-separated list into quoted SQL literals for an IN
                                // clause: A|B becomes 'A', 'B'. Escaping is done before the quotes
                                // are added, so each item stays inside its own literal.
                                if (!string.IsNullOrWhiteSpace(sCodListaOpget))
                                {
                                    string[] sLista = sCodListaOpget.Split('|');
                                    sCodListaOpget = string.Empty;

                                    for (int i = 0; i < sLista.Length; i++)
                                    {
                                        sCodListaOpget += "'" + sLista[i] + "'";
                                        if (i < sLista.Length - 1) sCodListaOpget += ", ";
                                    }

                                    // The additional collection applies only when a main list
                                    // exists. A value such as X|30 appends 'X' to the list, keeps
                                    // 30 in sCurtoDias and reduces sCodColeccionAdicional to X.
                                    // Without a pipe, the whole value is appended. So A|B plus
                                    // X|30 gives 'A', 'B', 'X'.
                                    if (!string.IsNullOrWhiteSpace(sCodColeccionAdicional))
                                    {
                                        if (sCodColeccionAdicional.Contains("|"))
                                        {
                                            sCodListaOpget += ", '" + sCodColeccionAdicional.Split('|')[0] + "'";
                                            sCurtoDias = sCodColeccionAdicional.Split('|')[1];
                                            sCodColeccionAdicional = sCodColeccionAdicional.Split('|')[0];
                                        }
                                        else
                                            sCodListaOpget += ", '" + sCodColeccionAdicional + "'";
                                    }
                                }

                                // A whitespace-only NIT is cleared, so the queries embed an empty
                                // literal in its place.
                                if (string.IsNullOrWhiteSpace(sNITPagar))
                                    sNITPagar = string.Empty;

                                // A pipe-separated VALOR8 holds one value per account type. With
                                // C|D, account type 1 takes C and account type 2 takes D. Any
                                // other account type keeps the whole string, and a value without a
                                // pipe is used as is.
                                if (!string.IsNullOrWhiteSpace(sTipoPago))
                                {
                                    if (iTipoCuenta == 1 && sTipoPago.Contains("|"))
                                        sTipoPago = sTipoPago.Split('|')[0];
                                    else if (iTipoCuenta == 2 && sTipoPago.Contains("|"))
                                        sTipoPago = sTipoPago.Split('|')[1];
                                }

                                // A blank payment form defaults to C, which is then embedded as a
                                // literal in every query mode.
                                if (string.IsNullOrWhiteSpace(sTipoPago))
                                    sTipoPago = "C";

                                // Upper-casing lets values such as neto or Neto match the
                                // comparisons below.
                                if (sTipoValor != null)
                                    sTipoValor = sTipoValor.ToUpper();

                                break;
                            }
                        }

                        // The main command shares the open connection. Its text is built from the
                        // settings read above and stays empty when iTipoArchivo is 0.
                        dbCommand = Motor.CrearCommand(cnBD);
                        try
                        {
                            // File type 1 writes 8 fields per line: amount, identification type,
                            // identification number, payment form, branch, bank, account type and
                            // account number. The writer reads columns by position, so each SELECT
                            // in this branch must keep that order.
                            if (iTipoArchivo == 1)
                            {
                                // CONSOLIDADO pays everything to the NIT from the settings row,
                                // with bank data taken as constants from the same row. Grouping by
                                // IB.CODSUCURSAL gives one line per branch code found among the
                                // matched bank records.
                                if (sTipoGeneracionArchivo.Equals("CONSOLIDADO"))
                                {
                                    dbCommand.CommandText = @"SELECT  ";

                                    // Amount column. Blank or NETO gives income minus deductions:
                                    // income rows of 1000 and 200 and a deduction of 150 give
                                    // 1050. BRUTO sums income of classes VN and RJ plus deductions
                                    // of class RI. VALOR sums every value. REINTEGRO sums
                                    // deductions only.
                                    if (string.IsNullOrWhiteSpace(sTipoValor) || sTipoValor.Equals("NETO"))
                                        dbCommand.CommandText += @"SUM(CASE WHEN L.TIPOCONCEPTO = 'I' THEN L.VALOR ELSE 0 END) - SUM (CASE WHEN L.TIPOCONCEPTO = 'D' THEN L.VALOR ELSE 0 END) APORTE_EMPLEADO, ";
                                    else if (sTipoValor.Equals("BRUTO"))
                                        dbCommand.CommandText += @"SUM (CASE WHEN (L.TIPOCONCEPTO = 'I' AND L.CLASECONCEPTO IN ('VN', 'RJ')) OR (L.TIPOCONCEPTO = 'D' AND L.CLASECONCEPTO = 'RI') THEN L.VALOR ELSE 0 END) APORTE_EMPLEADO, ";
                                    else if (sTipoValor.Equals("VALOR"))
                                        dbCommand.CommandText += @"SUM (L.VALOR) APORTE_EMPLEADO, ";
                                    else if (sTipoValor.Equals("REINTEGRO"))
                                        dbCommand.CommandText += @"SUM (CASE WHEN (L.TIPOCONCEPTO = 'D') THEN L.VALOR ELSE 0 END) APORTE_EMPLEADO, ";

                                    // Literal columns embed the escaped settings values inside
                                    // quotes. The branch column maps IB.CODSUCURSAL through the
                                    // OPGETBANCOSUCURSAL alias list.
                                    dbCommand.CommandText += @"
                                    'NIT' TIPO_IDENTIFICACION,
                                    '" + sNITPagar + @"' NUMERO_DOCUMENTO,
                                    '" + sTipoPago + @"' FORMA_PAGO,
                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('OPGETBANCOSUCURSAL', IB.CODSUCURSAL) SUCURSAL,
                                    '" + sCodBancoEmpleado + @"' BANCO,
                                    '" + sTipoCuentaBanco + @"' TIPO_CUENTA,
                                    '" + sNumeroCuentaEmpleado + @"' NUMERO_CUENTA
                                    FROM EMPLEADO_TPP E
                                    INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = E.CODEMPLEADO
                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
                                    INNER JOIN AREA_TPP A ON A.CODAREA = VD.CODAREA
                                    INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = VD.NUMVINCULACION AND
                                                                         LB.VINCULACIONDET = VD.VINCULACIONDET 
                                    INNER JOIN LIQUIDACION_TCL L ON L.NUMVINCULACION = LB.NUMVINCULACION AND
                                                                    L.CODNOMINA = LB.CODNOMINA ";
                                    // The source-group join, its WHERE filter and the parameter
                                    // value set after the query is built all use the same
                                    // condition. All three checks must stay identical, so that a
                                    // parameter marker never lacks its value.
                                    if (lCodGrupoProcedencia != null && lCodGrupoProcedencia > 0)
                                        dbCommand.CommandText += @"
                                        INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODPROCEDENCIA = L.CODPROCEDENCIA ";

                                    // Bank joins are LEFT joins, so employees without bank data
                                    // still count. IB matches the employee's bank record by the
                                    // bank, account type and account number of the liquidation
                                    // base.
                                    dbCommand.CommandText += @"
                                    LEFT JOIN BANCO_TH B ON B.CODBANCO = LB.CODBANCO
                                    LEFT JOIN CUENTATIPO_TPP CT ON CT.CODCUENTATIPO = LB.TIPOCUENTA
                                    LEFT JOIN INFORMACIONBANCARIA_TPP IB ON IB.CODEMPLEADO = E.CODEMPLEADO AND
                                                                            IB.CODBANCO = B.CODBANCO AND
                                                                            IB.CODCUENTATIPO = LB.TIPOCUENTA AND 
                                                                            IB.NUMCUENTA = LB.NUMCUENTA ";
                                    // With a collection list, only concepts found in those
                                    // collections, matched by code and class, are summed. Without
                                    // a list, the WHERE below limits rows to income and deduction
                                    // concepts instead.
                                    if (!string.IsNullOrWhiteSpace(sCodListaOpget))
                                        dbCommand.CommandText += @" INNER JOIN COLECCIONCONCEPTO_TCL CC ON  CC.CODCOLECCION IN (" + sCodListaOpget + @") AND
                                                                                                     CC.CODCONCEPTO = L.CODCONCEPTO AND
                                                                                                     CC.CLASECONCEPTO = L.CLASECONCEPTO ";

                                    // The cost center is matched with LIKE and a trailing
                                    // wildcard, so a prefix such as 01 selects every cost center
                                    // starting with 01.
                                    dbCommand.CommandText += @"
                                    WHERE " + (string.IsNullOrWhiteSpace(sCodListaOpget) ? "L.TIPOCONCEPTO IN ('I', 'D') AND " : string.Empty) + @"
                                          A.CODAREA = " + Motor.CrearParam(dbCommand, "CodArea") + @" AND
                                          VD.CODCENTROCOSTO LIKE " + Motor.CrearParam(dbCommand, "CentroCosto") + Motor.Sql.Concat() + @"'%' AND
                                          LB.CODNOMINA = " + Motor.CrearParam(dbCommand, "Liquidacion") + @" ";

                                    if (lCodGrupoProcedencia != null && lCodGrupoProcedencia > 0)
                                        dbCommand.CommandText += @" AND GP.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dbCommand, "CodGrupoProcedencia") + @" ";

                                    dbCommand.CommandText += @" 
                                    GROUP BY 
                                    IB.CODSUCURSAL";
                                }
                                else if (sTipoGeneracionArchivo.Equals("CONSOLIDADOENTIDAD"))
                                {
                                    // CONSOLIDADOENTIDAD gives one line per third-party NIT. The
                                    // amount expression is chosen as in CONSOLIDADO.
                                    dbCommand.CommandText = @"SELECT  ";

                                    if (string.IsNullOrWhiteSpace(sTipoValor) || sTipoValor.Equals("NETO"))
                                        dbCommand.CommandText += @"SUM(CASE WHEN L.TIPOCONCEPTO = 'I' THEN L.VALOR ELSE 0 END) - SUM (CASE WHEN L.TIPOCONCEPTO = 'D' THEN L.VALOR ELSE 0 END) APORTE_EMPLEADO, ";
                                    else if (sTipoValor.Equals("BRUTO"))
                                        dbCommand.CommandText += @"SUM (CASE WHEN (L.TIPOCONCEPTO = 'I' AND L.CLASECONCEPTO IN ('VN', 'RJ')) OR (L.TIPOCONCEPTO = 'D' AND L.CLASECONCEPTO = 'RI') THEN L.VALOR ELSE 0 END) APORTE_EMPLEADO, ";
                                    else if (sTipoValor.Equals("VALOR"))
                                        dbCommand.CommandText += @"SUM (L.VALOR) APORTE_EMPLEADO, ";
                                    else if (sTipoValor.Equals("REINTEGRO"))
                                        dbCommand.CommandText += @"SUM (CASE WHEN (L.TIPOCONCEPTO = 'D') THEN L.VALOR ELSE 0 END) APORTE_EMPLEADO, ";

                                    // The document number is the third party's NIT, which is also
                                    // the grouping key below.
                                    dbCommand.CommandText += @"
                                    'NIT' TIPO_IDENTIFICACION,
                                    T.NIT NUMERO_DOCUMENTO, ";
                                    // Without a payment-form list, the form from the settings row
                                    // is used. With a list, the NIT is looked up in that alias
                                    // list, and the settings form is the fallback when no alias
                                    // exists.
                                    if (string.IsNullOrWhiteSpace(sCodListaFormaPago))
                                    {
                                        dbCommand.CommandText += @"'" + sTipoPago + @"' FORMA_PAGO, ";
                                    }
                                    else
                                    {
                                        dbCommand.CommandText += @"CASE WHEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('" + sCodListaFormaPago + @"', T.NIT) IS NOT NULL 
                                                                        THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('" + sCodListaFormaPago + @"', T.NIT)
                                                                        ELSE '" + sTipoPago + @"' 
                                                                   END FORMA_PAGO, ";
                                    }
                                    // The branch is always empty in this mode.
                                    dbCommand.CommandText += @"
                                    '' SUCURSAL, ";

                                    // For the four return types named here, compared without
                                    // regard to case, bank, account type and account number come
                                    // from the third-party record; for other types they are blank.
                                    // The same test below adds these expressions to GROUP BY
                                    // because they are not aggregated, so both lists must match.
                                    if (sTipoRetorno.Equals("Cooperativas", StringComparison.OrdinalIgnoreCase) ||
                                        sTipoRetorno.Equals("Sindicatos", StringComparison.OrdinalIgnoreCase) ||
                                        sTipoRetorno.Equals("PlaneComplementario", StringComparison.OrdinalIgnoreCase) ||
                                        sTipoRetorno.Equals("AporteVoluntario", StringComparison.OrdinalIgnoreCase))
                                    {
                                        dbCommand.CommandText += @"
                                    T.codbanco BANCO,
                                    ALIASNUMERO_FRH('OPGETBANCOTIPOCUENTA', t.cuentatipo) TIPO_CUENTA,
                                    t.numcuenta NUMERO_CUENTA ";
                                    }
                                    else
                                    {
                                        dbCommand.CommandText += @"
                                    '' BANCO,
                                    '' TIPO_CUENTA,
                                    '' NUMERO_CUENTA ";
                                    }

                                    dbCommand.CommandText += @" 
                                    FROM EMPLEADO_TPP E
                                    INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = E.CODEMPLEADO
                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
                                    INNER JOIN AREA_TPP A ON A.CODAREA = VD.CODAREA
                                    INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = VD.NUMVINCULACION AND
                                                                         LB.VINCULACIONDET = VD.VINCULACIONDET 
                                    INNER JOIN LIQUIDACION_TCL L ON L.NUMVINCULACION = LB.NUMVINCULACION AND
                                                                    L.CODNOMINA = LB.CODNOMINA ";
                                    if (lCodGrupoProcedencia != null && lCodGrupoProcedencia > 0)
                                        dbCommand.CommandText += @"
                                        INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODPROCEDENCIA = L.CODPROCEDENCIA ";

                                    // The paying third party is resolved in this order. A concept
                                    // marked intervened uses its intervention third party if one
                                    // is set, otherwise the liquidation's. Failing that, a
                                    // periodic novelty marked intervened that overlaps the
                                    // liquidation period does the same. Otherwise the
                                    // liquidation's own third party is used. The novelty join is
                                    // LEFT, so concepts without a novelty fall through to the
                                    // liquidation's third party.
                                    dbCommand.CommandText += @"
                                    LEFT JOIN BANCO_TH B ON B.CODBANCO = LB.CODBANCO
                                    LEFT JOIN CUENTATIPO_TPP CT ON CT.CODCUENTATIPO = LB.TIPOCUENTA
                                    LEFT JOIN INFORMACIONBANCARIA_TPP IB ON IB.CODEMPLEADO = E.CODEMPLEADO AND
                                                                            IB.CODBANCO = B.CODBANCO AND
                                                                            IB.CODCUENTATIPO = LB.TIPOCUENTA AND 
                                                                            IB.NUMCUENTA = LB.NUMCUENTA 
                                    INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO=L.CODCONCEPTO
                                    LEFT JOIN NOVPERIODICA_TCL NPE ON NPE.NUMVINCULACION=L.NUMVINCULACION AND NPE.CODCONCEPTO=L.CODCONCEPTO AND LB.FECHAFIN >= NPE.FECHAINI AND (NPE.FECHAFIN IS NULL OR LB.FECHAINI <= NPE.FECHAFIN)
                                    INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = ( CASE WHEN C.INTERVENIDO='S' THEN (CASE WHEN C.CODTERCEROINTERVENCION IS NOT NULL THEN C.CODTERCEROINTERVENCION ELSE L.CODTERCERO END) ELSE (CASE WHEN NPE.INTERVENIDO='S' THEN (CASE WHEN NPE.CODTERCEROINTERVENCION IS NOT NULL THEN NPE.CODTERCEROINTERVENCION ELSE L.CODTERCERO END) ELSE L.CODTERCERO END) END) ";

                                    if (!string.IsNullOrWhiteSpace(sCodListaOpget))
                                        dbCommand.CommandText += @" INNER JOIN COLECCIONCONCEPTO_TCL CC ON  CC.CODCOLECCION IN (" + sCodListaOpget + @") AND
                                                                                                     CC.CODCONCEPTO = L.CODCONCEPTO AND
                                                                                                     CC.CLASECONCEPTO = L.CLASECONCEPTO";

                                    dbCommand.CommandText += @"
                                    WHERE " + (string.IsNullOrWhiteSpace(sCodListaOpget) ? "L.TIPOCONCEPTO IN ('I', 'D') AND " : string.Empty) + @"
                                          A.CODAREA = " + Motor.CrearParam(dbCommand, "CodArea") + @" AND
                                          VD.CODCENTROCOSTO LIKE " + Motor.CrearParam(dbCommand, "CentroCosto") + Motor.Sql.Concat() + @"'%' AND
                                          LB.CODNOMINA = " + Motor.CrearParam(dbCommand, "Liquidacion") + @" ";

                                    if (lCodGrupoProcedencia != null && lCodGrupoProcedencia > 0)
                                        dbCommand.CommandText += @" AND GP.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dbCommand, "CodGrupoProcedencia") + @" ";

                                    dbCommand.CommandText += @" 
                                    GROUP BY T.NIT ";

                                    if (sTipoRetorno.Equals("Cooperativas", StringComparison.OrdinalIgnoreCase) ||
                                        sTipoRetorno.Equals("Sindicatos", StringComparison.OrdinalIgnoreCase) ||
                                        sTipoRetorno.Equals("PlaneComplementario", StringComparison.OrdinalIgnoreCase) ||
                                        sTipoRetorno.Equals("AporteVoluntario", StringComparison.OrdinalIgnoreCase))
                                    {
                                        dbCommand.CommandText += @",
                                        T.codbanco,
                                        ALIASNUMERO_FRH('OPGETBANCOTIPOCUENTA', t.cuentatipo),
                                        t.numcuenta";
                                    }
                                }
                                else if (sTipoGeneracionArchivo.Equals("DETALLADO"))
                                {
                                    // DETALLADO gives one line per employee document and bank
                                    // account, ordered by document number. Each employee is
                                    // identified by the ANXNOMTIPDOC alias of the document type
                                    // and by the document number.
                                    dbCommand.CommandText = @"SELECT  ";

                                    if (string.IsNullOrWhiteSpace(sTipoValor) || sTipoValor.Equals("NETO"))
                                        dbCommand.CommandText += @"SUM(CASE WHEN L.TIPOCONCEPTO = 'I' THEN L.VALOR ELSE 0 END) - SUM (CASE WHEN L.TIPOCONCEPTO = 'D' THEN L.VALOR ELSE 0 END) APORTE_EMPLEADO, ";
                                    else if (sTipoValor.Equals("BRUTO"))
                                        dbCommand.CommandText += @"SUM (CASE WHEN (L.TIPOCONCEPTO = 'I' AND L.CLASECONCEPTO IN ('VN', 'RJ')) OR (L.TIPOCONCEPTO = 'D' AND L.CLASECONCEPTO = 'RI') THEN L.VALOR ELSE 0 END) APORTE_EMPLEADO, ";
                                    else if (sTipoValor.Equals("VALOR"))
                                        dbCommand.CommandText += @"SUM (L.VALOR) APORTE_EMPLEADO, ";
                                    else if (sTipoValor.Equals("REINTEGRO"))
                                        dbCommand.CommandText += @"SUM (CASE WHEN (L.TIPOCONCEPTO = 'D') THEN L.VALOR ELSE 0 END) APORTE_EMPLEADO, ";

                                    // Payment form per line: no bank (null or 0) takes the form
                                    // from the settings row; the bank held in configuration entry
                                    // 6042 gives B; any other bank gives A. The branch, bank,
                                    // account-type and account-number columns are blanked when
                                    // there is no bank.
                                    dbCommand.CommandText += @"
                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('ANXNOMTIPDOC', E.CODTIPODOCUMENTO) TIPO_IDENTIFICACION,
                                    E.NUMDOCUMENTO NUMERO_DOCUMENTO,
                                    CASE WHEN (LB.CODBANCO IS NULL OR LB.CODBANCO = 0) THEN '" + sTipoPago + @"'
                                         WHEN LB.CODBANCO = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6042) THEN 'B'
                                         ELSE 'A'
                                    END FORMA_PAGO,
                                    CASE WHEN LB.CODBANCO IS NULL OR LB.CODBANCO = 0 THEN '' ELSE " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('OPGETBANCOSUCURSAL', IB.CODSUCURSAL) END SUCURSAL,
                                    CASE WHEN LB.CODBANCO IS NULL OR LB.CODBANCO = 0 THEN '' ELSE B.CODSUPERBANCARIA END BANCO,
                                    CASE WHEN LB.CODBANCO IS NULL OR LB.CODBANCO = 0 THEN '' ELSE " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('OPGETBANCOTIPOCUENTA', LB.TIPOCUENTA) END TIPO_CUENTA,
                                    CASE WHEN LB.CODBANCO IS NULL OR LB.CODBANCO = 0 THEN '' ELSE IB.NUMCUENTA END NUMERO_CUENTA
                                    FROM EMPLEADO_TPP E
                                    INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = E.CODEMPLEADO
                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
                                    INNER JOIN AREA_TPP A ON A.CODAREA = VD.CODAREA
                                    INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = VD.NUMVINCULACION AND
                                                                         LB.VINCULACIONDET = VD.VINCULACIONDET 
                                    INNER JOIN LIQUIDACION_TCL L ON L.NUMVINCULACION = LB.NUMVINCULACION AND
                                                                    L.CODNOMINA = LB.CODNOMINA ";
                                    if (lCodGrupoProcedencia != null && lCodGrupoProcedencia > 0)
                                        dbCommand.CommandText += @"
                                        INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODPROCEDENCIA = L.CODPROCEDENCIA ";

                                    dbCommand.CommandText += @"
                                    LEFT JOIN BANCO_TH B ON B.CODBANCO = LB.CODBANCO
                                    LEFT JOIN CUENTATIPO_TPP CT ON CT.CODCUENTATIPO = LB.TIPOCUENTA
                                    LEFT JOIN INFORMACIONBANCARIA_TPP IB ON IB.CODEMPLEADO = E.CODEMPLEADO AND
                                                                            IB.CODBANCO = B.CODBANCO AND
                                                                            IB.CODCUENTATIPO = LB.TIPOCUENTA AND 
                                                                            IB.NUMCUENTA = LB.NUMCUENTA ";

                                    if (!string.IsNullOrWhiteSpace(sCodListaOpget))
                                        dbCommand.CommandText += @" INNER JOIN COLECCIONCONCEPTO_TCL CC ON  CC.CODCOLECCION IN (" + sCodListaOpget + @") AND
                                                                                                     CC.CODCONCEPTO = L.CODCONCEPTO AND
                                                                                                     CC.CLASECONCEPTO = L.CLASECONCEPTO";

                                    dbCommand.CommandText += @"
                                    WHERE " + (string.IsNullOrWhiteSpace(sCodListaOpget) ? "L.TIPOCONCEPTO IN ('I', 'D') AND " : string.Empty) + @"
                                          A.CODAREA = " + Motor.CrearParam(dbCommand, "CodArea") + @" AND
                                          VD.CODCENTROCOSTO LIKE " + Motor.CrearParam(dbCommand, "CentroCosto") + Motor.Sql.Concat() + @"'%' AND
                                          LB.CODNOMINA = " + Motor.CrearParam(dbCommand, "Liquidacion") + @" ";

                                    if (lCodGrupoProcedencia != null && lCodGrupoProcedencia > 0)
                                        dbCommand.CommandText += @" AND GP.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dbCommand, "CodGrupoProcedencia") + @" ";

                                    // Configuration entry 6041 supplies a list inserted into an IN
                                    // clause. Account type 1 keeps rows with no bank or with a
                                    // bank NIT in that list. Account type 2 keeps only banks whose
                                    // NIT is outside it; rows without a bank drop out, because NOT
                                    // IN on a null NIT is not true. An empty setting applies no
                                    // filter.
                                    if (iTipoCuenta == 1)
                                    {
                                        string valorConfiguracion = Motor.LeerConfiguracion(6041, string.Empty);
                                        if (!string.IsNullOrWhiteSpace(valorConfiguracion))
                                            dbCommand.CommandText += @" AND (B.CODBANCO IS NULL OR B.BANCONIT IN (" + valorConfiguracion + @"))";
                                    }
                                    else if (iTipoCuenta == 2)
                                    {
                                        string valorConfiguracion = Motor.LeerConfiguracion(6041, string.Empty);
                                        if (!string.IsNullOrWhiteSpace(valorConfiguracion))
                                            dbCommand.CommandText += @" AND B.BANCONIT NOT IN (" + valorConfiguracion + @") ";
                                    }

                                    dbCommand.CommandText += @" GROUP BY  E.CODTIPODOCUMENTO, 
                                      E.NUMDOCUMENTO, 
                                      LB.CODBANCO, 
                                      B.CODSUPERBANCARIA, 
                                      IB.CODSUCURSAL,
                                      LB.TIPOCUENTA,
                                      IB.NUMCUENTA";
                                    // When both a collection list and an additional collection
                                    // exist, grouping also by collection splits an employee's
                                    // amount into one line per matched collection. An employee
                                    // with concepts in collections A and X gets two lines.
                                    if (!string.IsNullOrWhiteSpace(sCodListaOpget) && !string.IsNullOrWhiteSpace(sCodColeccionAdicional))
                                    {
                                        dbCommand.CommandText += @", CC.CODCOLECCION";
                                    }
                                    dbCommand.CommandText += @" ORDER BY E.NUMDOCUMENTO";
                                }
                            }
                            else if (iTipoArchivo == 2)
                            {
                                // Without GROUP BY, this yields one summary row paid to the NIT
                                // from the settings row. An aggregate without GROUP BY returns a
                                // row even when nothing matches, with null sums, so a line is
                                // still written and its first field becomes 0. The second
                                // identification pair comes from VALOR16 and VALOR17.
                                if (sTipoGeneracionArchivo.Equals("CONSOLIDADO"))
                                {
                                    dbCommand.CommandText = @"
                                    SELECT SUM(CASE WHEN L.CODCONCEPTO IN(SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'OPGETAPORTEPATRONAL') THEN L.VALOR
                                                    ELSE 0 END) APORTE_PATRONAL,
                                           SUM(CASE WHEN L.CODCONCEPTO IN(SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'OPGETAPORTEEMPLEADO') THEN L.VALOR
                                                    ELSE 0 END) APORTE_EMPLEADO,
                                           'NIT' TIPO_DOCUMENTO,
                                           '" + sNITPagar + @"' NUMERO_DOCUMENTO,
                                           '" + sTipoPago + @"' FORMA_PAGO,
                                           '' SUCURSAL,
                                           '' BANCO,
                                           '' TIPO_CUENTA,
                                           '' NUMERO_CUENTA,
                                           SUM(CASE WHEN L.CODCONCEPTO IN(SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'OPGETCONCEPTOSALDO') THEN L.VALOR
                                                    ELSE 0 END) SALDO,
                                           SUM(CASE WHEN L.CODCONCEPTO IN(SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'OPGETCONCEPINCAPACI') THEN L.VALOR
                                                    ELSE 0 END) INCAPACIDAD,
                                           '" + sTipoIdentificacionPagar + @"' TIPO_IDENTIFICACION,
                                           '" + sNumeroIdentificacionPagar + @"' NUMERO_DOCUMENTO
                                    FROM EMPLEADO_TPP E
                                    INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = E.CODEMPLEADO
                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
                                    INNER JOIN AREA_TPP A ON A.CODAREA = VD.CODAREA
                                    INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = VD.NUMVINCULACION AND
                                                                         LB.VINCULACIONDET = VD.VINCULACIONDET 
                                    INNER JOIN LIQUIDACION_TCL L ON L.NUMVINCULACION = LB.NUMVINCULACION AND
                                                                    L.CODNOMINA = LB.CODNOMINA ";
                                    // Unlike file type 1, no concept-type filter is added when the
                                    // list is empty. The sums already select concepts through the
                                    // fixed collections.
                                    if (!string.IsNullOrWhiteSpace(sCodListaOpget))
                                        dbCommand.CommandText += @" INNER JOIN COLECCIONCONCEPTO_TCL CC ON  CC.CODCOLECCION IN (" + sCodListaOpget + @") AND
                                                                                                            CC.CODCONCEPTO = L.CODCONCEPTO AND
                                                                                                            CC.CLASECONCEPTO = L.CLASECONCEPTO";

                                    if (lCodGrupoProcedencia != null && lCodGrupoProcedencia > 0)
                                        dbCommand.CommandText += @"
                                        INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODPROCEDENCIA = L.CODPROCEDENCIA ";

                                    dbCommand.CommandText += @"
                                    LEFT JOIN BANCO_TH B ON B.CODBANCO = LB.CODBANCO
                                    LEFT JOIN CUENTATIPO_TPP CT ON CT.CODCUENTATIPO = LB.TIPOCUENTA
                                    LEFT JOIN INFORMACIONBANCARIA_TPP IB ON IB.CODEMPLEADO = E.CODEMPLEADO AND
                                                                            IB.CODBANCO = B.CODBANCO AND
                                                                            IB.CODCUENTATIPO = LB.TIPOCUENTA AND 
                                                                            IB.NUMCUENTA = LB.NUMCUENTA 
                                    INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                    WHERE A.CODAREA = " + Motor.CrearParam(dbCommand, "CodArea") + @" AND
                                          VD.CODCENTROCOSTO LIKE " + Motor.CrearParam(dbCommand, "CentroCosto") + Motor.Sql.Concat() + @"'%' AND
                                          LB.CODNOMINA = " + Motor.CrearParam(dbCommand, "Liquidacion") + @" ";

                                    if (lCodGrupoProcedencia != null && lCodGrupoProcedencia > 0)
                                        dbCommand.CommandText += @" AND GP.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dbCommand, "CodGrupoProcedencia") + @" ";
                                }
                                else if (sTipoGeneracionArchivo.Equals("CONSOLIDADOENTIDAD"))
                                {
                                    // CONSOLIDADOENTIDAD gives one line per third-party document
                                    // type and NIT. A missing third-party document type is
                                    // replaced by 8 before the ANXNOMTIPDOC alias lookup.
                                    dbCommand.CommandText = @"
                                    SELECT SUM(CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'OPGETAPORTEPATRONAL') THEN L.VALOR
                                                    ELSE 0 END) APORTE_PATRONAL,
                                           SUM(CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'OPGETAPORTEEMPLEADO') THEN L.VALOR
                                                    ELSE 0 END) APORTE_EMPLEADO,
                                           " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('ANXNOMTIPDOC', CASE WHEN T.TIPODOCUMENTO IS NOT NULL THEN T.TIPODOCUMENTO ELSE 8 END) TIPO_DOCUMENTO,
                                           T.NIT NUMERO_DOCUMENTO,
                                           '" + sTipoPago + @"' FORMA_PAGO,
                                           '' SUCURSAL,
                                           '' BANCO,
                                           '' TIPO_CUENTA,
                                           '' NUMERO_CUENTA,
                                           SUM(CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'OPGETCONCEPTOSALDO') THEN L.VALOR
                                                    ELSE 0 END) SALDO,
                                           SUM(CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'OPGETCONCEPINCAPACI') THEN L.VALOR
                                                    ELSE 0 END) INCAPACIDAD,
                                           '" + sTipoIdentificacionPagar + @"' TIPO_IDENTIFICACION,
                                           '" + sNumeroIdentificacionPagar + @"' NUMERO_DOCUMENTO
                                    FROM EMPLEADO_TPP E
                                    INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = E.CODEMPLEADO
                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
                                    INNER JOIN AREA_TPP A ON A.CODAREA = VD.CODAREA
                                    INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = VD.NUMVINCULACION AND
                                                                         LB.VINCULACIONDET = VD.VINCULACIONDET 
                                    INNER JOIN LIQUIDACION_TCL L ON L.NUMVINCULACION = LB.NUMVINCULACION AND
                                                                    L.CODNOMINA = LB.CODNOMINA ";
                                    if (!string.IsNullOrWhiteSpace(sCodListaOpget))
                                        dbCommand.CommandText += @" INNER JOIN COLECCIONCONCEPTO_TCL CC ON  CC.CODCOLECCION IN (" + sCodListaOpget + @") AND
                                                                                                            CC.CODCONCEPTO = L.CODCONCEPTO AND
                                                                                                            CC.CLASECONCEPTO = L.CLASECONCEPTO";

                                    if (lCodGrupoProcedencia != null && lCodGrupoProcedencia > 0)
                                        dbCommand.CommandText += @"
                                        INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODPROCEDENCIA = L.CODPROCEDENCIA ";

                                    dbCommand.CommandText += @"
                                    LEFT JOIN BANCO_TH B ON B.CODBANCO = LB.CODBANCO
                                    LEFT JOIN CUENTATIPO_TPP CT ON CT.CODCUENTATIPO = LB.TIPOCUENTA
                                    LEFT JOIN INFORMACIONBANCARIA_TPP IB ON IB.CODEMPLEADO = E.CODEMPLEADO AND
                                                                            IB.CODBANCO = B.CODBANCO AND
                                                                            IB.CODCUENTATIPO = LB.TIPOCUENTA AND 
                                                                            IB.NUMCUENTA = LB.NUMCUENTA 
                                    INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                    WHERE A.CODAREA = " + Motor.CrearParam(dbCommand, "CodArea") + @" AND
                                          VD.CODCENTROCOSTO LIKE " + Motor.CrearParam(dbCommand, "CentroCosto") + Motor.Sql.Concat() + @"'%' AND
                                          LB.CODNOMINA = " + Motor.CrearParam(dbCommand, "Liquidacion") + @" ";

                                    if (lCodGrupoProcedencia != null && lCodGrupoProcedencia > 0)
                                        dbCommand.CommandText += @" AND GP.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dbCommand, "CodGrupoProcedencia") + @" ";

                                    dbCommand.CommandText += @" 
                                    GROUP BY  T.TIPODOCUMENTO,
                                              T.NIT";
                                }
                                else if (sTipoGeneracionArchivo.Equals("DETALLADO"))
                                {
                                    // DETALLADO gives one line per third party, employee and bank
                                    // account, ordered by employee document. The payment form
                                    // follows the same rule as in file type 1 DETALLADO. The final
                                    // identification pair is the employee's own.
                                    dbCommand.CommandText = @"
                                    SELECT SUM(CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'OPGETAPORTEPATRONAL') THEN L.VALOR
                                                    ELSE 0 END) APORTE_PATRONAL,
                                           SUM(CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'OPGETAPORTEEMPLEADO') THEN L.VALOR
                                                    ELSE 0 END) APORTE_EMPLEADO,
                                           " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('ANXNOMTIPDOC', CASE WHEN T.TIPODOCUMENTO IS NOT NULL THEN T.TIPODOCUMENTO ELSE 8 END) TIPO_DOCUMENTO,
                                           T.NIT NUMERO_DOCUMENTO,
                                           CASE WHEN (LB.CODBANCO IS NULL OR LB.CODBANCO = 0) THEN '" + sTipoPago + @"'
                                                WHEN LB.CODBANCO = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6042) THEN 'B'
                                                ELSE 'A'
                                           END FORMA_PAGO,
                                           " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('OPGETBANCOSUCURSAL', IB.CODSUCURSAL) SUCURSAL,
                                           B.CODSUPERBANCARIA BANCO,
                                           " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('OPGETBANCOTIPOCUENTA', LB.TIPOCUENTA) TIPO_CUENTA,
                                           IB.NUMCUENTA NUMERO_CUENTA,
                                           SUM(CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'OPGETCONCEPTOSALDO') THEN L.VALOR
                                                    ELSE 0 END) SALDO,
                                           SUM(CASE WHEN L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION = 'OPGETCONCEPINCAPACI') THEN L.VALOR
                                                    ELSE 0 END) INCAPACIDAD,
                                           " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('ANXNOMTIPDOC', E.CODTIPODOCUMENTO) TIPO_IDENTIFICACION,
                                           E.NUMDOCUMENTO NUMERO_DOCUMENTO
                                    FROM EMPLEADO_TPP E
                                    INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO = E.CODEMPLEADO
                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = V.NUMVINCULACION
                                    INNER JOIN AREA_TPP A ON A.CODAREA = VD.CODAREA
                                    INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = VD.NUMVINCULACION AND
                                                                         LB.VINCULACIONDET = VD.VINCULACIONDET 
                                    INNER JOIN LIQUIDACION_TCL L ON L.NUMVINCULACION = LB.NUMVINCULACION AND
                                                                    L.CODNOMINA = LB.CODNOMINA ";
                                    if (!string.IsNullOrWhiteSpace(sCodListaOpget))
                                        dbCommand.CommandText += @" INNER JOIN COLECCIONCONCEPTO_TCL CC ON  CC.CODCOLECCION IN (" + sCodListaOpget + @") AND
                                                                                                            CC.CODCONCEPTO = L.CODCONCEPTO AND
                                                                                                            CC.CLASECONCEPTO = L.CLASECONCEPTO";

                                    if (lCodGrupoProcedencia != null && lCodGrupoProcedencia > 0)
                                        dbCommand.CommandText += @"
                                        INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODPROCEDENCIA = L.CODPROCEDENCIA ";

                                    dbCommand.CommandText += @"
                                    LEFT JOIN BANCO_TH B ON B.CODBANCO = LB.CODBANCO
                                    LEFT JOIN CUENTATIPO_TPP CT ON CT.CODCUENTATIPO = LB.TIPOCUENTA
                                    LEFT JOIN INFORMACIONBANCARIA_TPP IB ON IB.CODEMPLEADO = E.CODEMPLEADO AND
                                                                            IB.CODBANCO = B.CODBANCO AND
                                                                            IB.CODCUENTATIPO = LB.TIPOCUENTA AND 
                                                                            IB.NUMCUENTA = LB.NUMCUENTA 
                                    INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                    WHERE A.CODAREA = " + Motor.CrearParam(dbCommand, "CodArea") + @" AND
                                          VD.CODCENTROCOSTO LIKE " + Motor.CrearParam(dbCommand, "CentroCosto") + Motor.Sql.Concat() + @"'%' AND
                                          LB.CODNOMINA = " + Motor.CrearParam(dbCommand, "Liquidacion") + @" ";

                                    if (lCodGrupoProcedencia != null && lCodGrupoProcedencia > 0)
                                        dbCommand.CommandText += @" AND GP.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dbCommand, "CodGrupoProcedencia") + @" ";

                                    // Every non-aggregated SELECT expression must be covered here.
                                    // LB.CODBANCO is included because the payment form depends on
                                    // it.
                                    dbCommand.CommandText += @"  
                                    GROUP BY  T.TIPODOCUMENTO,
                                              T.NIT,
                                              IB.CODSUCURSAL,
                                              B.CODSUPERBANCARIA,
                                              LB.TIPOCUENTA,
                                              IB.NUMCUENTA,
                                              E.CODTIPODOCUMENTO,
                                              E.NUMDOCUMENTO,
                                              LB.CODBANCO";
                                    dbCommand.CommandText += @" ORDER BY E.NUMDOCUMENTO";
                                }
                            }
                            else if (iTipoArchivo == 3)
                            {
                                // A single summary row in which every identification pair is the
                                // NIT from the settings row and the remaining fields are fixed
                                // values. As with any aggregate without GROUP BY, a row is
                                // returned even when nothing matches.
                                if (sTipoGeneracionArchivo.Equals("CONSOLIDADO"))
                                {
                                    dbCommand.CommandText = @"
                                    SELECT  SUM(L.VALOR) APORTE_EMBARGO, 
                                            'NIT' TIPO_IDENTIFICACION_A_PAGAR,
                                            '" + sNITPagar + @"' NUMERO_DOCUMENTO_A_PAGAR,
                                            'NIT' TIPO_DOCUMENTO_EMBARGANTE,
                                            '" + sNITPagar + @"' NUMERO_DOCUMENTO_EMBARGANTE,
                                            '" + sTipoPago + @"' FORMA_PAGO,
                                            '' SUCURSAL,
                                            '' BANCO,
                                            '' TIPO_CUENTA,
                                            '' NUMEROCUENTA,
                                            '0' NUMOFICIO,
                                            '0' CIUDAD,
                                            'NIT' TIPOIDEMBARGAR,
                                            '" + sNITPagar + @"' NUMDOCEMBARGAR, 
                                            'NIT' TIPOIDTERCERO,
                                            '" + sNITPagar + @"' NUMDOCTERCERO,
                                            '' CONCEPTO,
                                            '' TERCEROEMBARGA
                                    FROM VINCULACIONDET_TPP VD
                                    INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = VD.NUMVINCULACION AND
                                                                         LB.VINCULACIONDET = VD.VINCULACIONDET 
                                    INNER JOIN LIQUIDACION_TCL L ON L.NUMVINCULACION = LB.NUMVINCULACION AND
                                                                    L.CODNOMINA = LB.CODNOMINA ";
                                    if (lCodGrupoProcedencia != null && lCodGrupoProcedencia > 0)
                                        dbCommand.CommandText += @"
                                        INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODPROCEDENCIA = L.CODPROCEDENCIA ";

                                    // Each liquidation row is joined to every garnishment of its
                                    // linkage. The novelty join below keeps only the pairs whose
                                    // novelty points at that same garnishment.
                                    dbCommand.CommandText += @"
                                    INNER JOIN AREA_TPP A ON A.CODAREA = VD.CODAREA
                                    INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = VD.CODEMPLEADO
                                    INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                    INNER JOIN EMBARGO_TCL EMB ON EMB.NUMVINCULACION = L.NUMVINCULACION
                                    INNER JOIN TERCEROS_TCL TEMB ON TEMB.CODTERCERO = EMB.CODTERCEROJUZGADO
                                    LEFT JOIN INFORMACIONBANCARIA_TPP IB ON IB.CODEMPLEADO = E.CODEMPLEADO AND IB.CUENTANOMINA = 1 AND 
                                                                            IB.NUMCUENTA = LB.NUMCUENTA
                                    LEFT JOIN BANCO_TH B ON T.CODBANCO = B.CODBANCO ";
                                    if (!string.IsNullOrWhiteSpace(sCodListaOpget))
                                        dbCommand.CommandText += @" INNER JOIN COLECCIONCONCEPTO_TCL CC ON  CC.CODCOLECCION IN (" + sCodListaOpget + @") AND
                                                                                                            CC.CODCONCEPTO = L.CODCONCEPTO AND
                                                                                                            CC.CLASECONCEPTO = L.CLASECONCEPTO";

                                    // Overlap test: the novelty starts on or before the day the
                                    // liquidation ends, and either has no end or ends on or after
                                    // the day the liquidation starts. A novelty from day 10 with
                                    // no end overlaps a period from day 1 to day 15.
                                    dbCommand.CommandText += @" 
                                    INNER JOIN NOVPERIODICA_TCL NP ON NP.NUMVINCULACION = L.NUMVINCULACION AND 
                                                                      NP.CODCONCEPTO = L.CODCONCEPTO AND 
                                                                      NP.ORIGEN = 2 AND 
                                                                      NP.DETORIGEN = EMB.NUMEMBARGO 
                                                                      AND LB.FECHAFIN >= NP.FECHAINI AND (NP.FECHAFIN IS NULL OR LB.FECHAINI <= NP.FECHAFIN)
                                    WHERE L.CODTERCERO IS NOT NULL AND
                                          A.CODAREA = " + Motor.CrearParam(dbCommand, "CodArea") + @" AND
                                          VD.CODCENTROCOSTO LIKE " + Motor.CrearParam(dbCommand, "CentroCosto") + Motor.Sql.Concat() + @"'%' AND
                                          LB.CODNOMINA = " + Motor.CrearParam(dbCommand, "Liquidacion") + @" ";

                                    if (lCodGrupoProcedencia != null && lCodGrupoProcedencia > 0)
                                        dbCommand.CommandText += @" AND GP.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dbCommand, "CodGrupoProcedencia") + @" ";
                                }
                                else if (sTipoGeneracionArchivo.Equals("DETALLADO"))
                                {
                                    // A garnishment with a bank, an account number and
                                    // ESCUENTADEMANDANTE = 'S' is paid to the claimant: the
                                    // claimant's document type and number, payment form A, and the
                                    // garnishment's bank and account type. Otherwise the court
                                    // third party is used, with document type 9 through the alias
                                    // list and an empty bank. A liquidation third party equal to
                                    // configuration entry 6042 gives payment form B ahead of both
                                    // cases. CIUDAD is 0 when the work city equals the third
                                    // party's city, else 1.
                                    dbCommand.CommandText += @"
                                    SELECT  SUM(L.VALOR) APORTE_EMBARGO, 
	                                    CASE WHEN EMB.CODBANCO IS NOT NULL AND EMB.NUMEROCUENTA IS NOT NULL AND EMB.ESCUENTADEMANDANTE = 'S' 
                                             THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('ANXNOMTIPDOC', EMB.TIPODOC)
                                        ELSE " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('ANXNOMTIPDOC', 9)
                                        END TIPO_DOCUMENTO_EMBARGANTE,
                                        CASE WHEN EMB.CODBANCO IS NOT NULL AND EMB.NUMEROCUENTA IS NOT NULL AND EMB.ESCUENTADEMANDANTE = 'S' 
                                             THEN TO_NUMBER(EMB.NUMDOCDEMANDANTE) 
                                        ELSE TO_NUMBER(EMB.CODTERCEROJUZGADO) END NUMERO_DOCUMENTO_EMBARGANTE,
                                        " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('ANXNOMTIPDOC', CASE WHEN TEMB.TIPODOCUMENTO IS NOT NULL THEN TEMB.TIPODOCUMENTO ELSE 8 END) TIPO_IDENTIFICACION_A_PAGAR,
                                        TEMB.CODTERCERO NUMERO_DOCUMENTO_A_PAGAR,
                                        CASE WHEN L.CODTERCERO = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6042) THEN 'B'
                                          WHEN EMB.CODBANCO IS NOT NULL AND EMB.NUMEROCUENTA IS NOT NULL AND EMB.ESCUENTADEMANDANTE = 'S' THEN 'A' 
                                          ELSE '" + sTipoPago + @"' 
                                        END FORMA_PAGO,
                                        " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('OPGETBANCOSUCURSAL', IB.CODSUCURSAL) SUCURSAL,
                                        CASE WHEN EMB.CODBANCO IS NOT NULL AND EMB.NUMEROCUENTA IS NOT NULL AND EMB.ESCUENTADEMANDANTE = 'S' 
                                             THEN B.CODSUPERBANCARIA
                                             ELSE '' 
                                        END BANCO,
                                        CASE WHEN EMB.CODBANCO IS NOT NULL AND EMB.NUMEROCUENTA IS NOT NULL AND EMB.ESCUENTADEMANDANTE = 'S' 
                                             THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('ANXNOMTIPCUE', EMB.TIPOCUENTA)
                                             ELSE '' 
                                        END TIPO_CUENTA,
                                        EMB.NUMEROCUENTA,
                                        EMB.PROCESO NUMOFICIO,
                                        CASE WHEN VD.CODCIUDADUBICACIONLABORAL = T.CODCIUDAD THEN 0 ELSE 1 END CIUDAD,
                                        " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('ANXNOMTIPDOC', E.CODTIPODOCUMENTO) TIPOIDEMBARGAR,
                                        E.NUMDOCUMENTO NUMDOCEMBARGAR, 
                                        " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('ANXNOMTIPDOC', CASE WHEN EMB.TIPODOC IS NOT NULL THEN EMB.TIPODOC ELSE 8 END) TIPOIDTERCERO,
                                        EMB.NUMDOCDEMANDANTE,
                                        EMBT.EMBARGOTIPO CONCEPTO,
                                        EMB.NOMBRESDEMANDANTE||EMB.APELLIDOSDEMANDANTE TERCEROEMBARGA
                                    FROM VINCULACIONDET_TPP VD
                                    INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = VD.NUMVINCULACION AND
                                                                         LB.VINCULACIONDET = VD.VINCULACIONDET 
                                    INNER JOIN LIQUIDACION_TCL L ON L.NUMVINCULACION = LB.NUMVINCULACION AND
                                                                    L.CODNOMINA = LB.CODNOMINA ";
                                    if (lCodGrupoProcedencia != null && lCodGrupoProcedencia > 0)
                                        dbCommand.CommandText += @"
                                        INNER JOIN GRUPOPROCEDENCIADET_TCL GP ON GP.CODPROCEDENCIA = L.CODPROCEDENCIA ";

                                    dbCommand.CommandText += @"
                                    INNER JOIN AREA_TPP A ON A.CODAREA = VD.CODAREA
                                    INNER JOIN EMPLEADO_TPP E ON E.CODEMPLEADO = VD.CODEMPLEADO
                                    INNER JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                    INNER JOIN EMBARGO_TCL EMB ON EMB.NUMVINCULACION = L.NUMVINCULACION
                                    INNER JOIN TERCEROS_TCL TEMB ON TEMB.CODTERCERO = EMB.CODTERCEROJUZGADO
                                    INNER JOIN EMBARGOTIPO_TCL EMBT ON EMBT.CODEMBARGOTIPO = EMB.CODEMBARGOTIPO
                                    LEFT JOIN INFORMACIONBANCARIA_TPP IB ON IB.CODEMPLEADO = E.CODEMPLEADO AND IB.CUENTANOMINA = 1 AND 
                                                                            IB.NUMCUENTA = LB.NUMCUENTA
                                    LEFT JOIN BANCO_TH B ON EMB.CODBANCO = B.CODBANCO  
                                    ";

                                    if (!string.IsNullOrWhiteSpace(sCodListaOpget))
                                        dbCommand.CommandText += @" INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION IN (" + sCodListaOpget + @") AND
                                                                                                           CC.CODCONCEPTO = L.CODCONCEPTO AND
                                                                                                           CC.CLASECONCEPTO = L.CLASECONCEPTO";

                                    dbCommand.CommandText += @"
                                    INNER JOIN NOVPERIODICA_TCL NP ON NP.NUMVINCULACION = L.NUMVINCULACION AND 
                                                                      NP.CODCONCEPTO = L.CODCONCEPTO AND 
																	      NP.ORIGEN = 2 AND 
																	      NP.DETORIGEN = EMB.NUMEMBARGO 
                                                                      AND LB.FECHAFIN >= NP.FECHAINI AND (NP.FECHAFIN IS NULL OR LB.FECHAINI <= NP.FECHAFIN)
                                    WHERE L.CODTERCERO IS NOT NULL AND
                                      A.CODAREA = " + Motor.CrearParam(dbCommand, "CodArea") + @" AND
                                      VD.CODCENTROCOSTO LIKE " + Motor.CrearParam(dbCommand, "CentroCosto") + Motor.Sql.Concat() + @"'%' AND
                                      LB.CODNOMINA = " + Motor.CrearParam(dbCommand, "Liquidacion") + @" ";

                                    if (lCodGrupoProcedencia != null && lCodGrupoProcedencia > 0)
                                        dbCommand.CommandText += @" AND GP.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(dbCommand, "CodGrupoProcedencia") + @" ";

                                    // GROUP BY repeats the text of each non-aggregated SELECT
                                    // expression. Any change to a CASE above must be copied here
                                    // exactly, or the database rejects the query.
                                    dbCommand.CommandText += @" 
                                    GROUP BY  
                                        CASE WHEN EMB.CODBANCO IS NOT NULL AND EMB.NUMEROCUENTA IS NOT NULL AND EMB.ESCUENTADEMANDANTE = 'S' 
                                             THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('ANXNOMTIPDOC', EMB.TIPODOC)
                                        ELSE " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('ANXNOMTIPDOC', 9)
                                        END,
                                        CASE WHEN EMB.CODBANCO IS NOT NULL AND EMB.NUMEROCUENTA IS NOT NULL AND EMB.ESCUENTADEMANDANTE = 'S' 
                                             THEN TO_NUMBER(EMB.NUMDOCDEMANDANTE) 
                                        ELSE TO_NUMBER(EMB.CODTERCEROJUZGADO) END,
                                        " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('ANXNOMTIPDOC', CASE WHEN TEMB.TIPODOCUMENTO IS NOT NULL THEN TEMB.TIPODOCUMENTO ELSE 8 END),
                                        TEMB.CODTERCERO,
                                        CASE WHEN L.CODTERCERO = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6042) THEN 'B'
                                          WHEN EMB.CODBANCO IS NOT NULL AND EMB.NUMEROCUENTA IS NOT NULL AND EMB.ESCUENTADEMANDANTE = 'S' THEN 'A' 
                                          ELSE '" + sTipoPago + @"' 
                                        END,
                                        " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('OPGETBANCOSUCURSAL', IB.CODSUCURSAL),
                                        CASE WHEN EMB.CODBANCO IS NOT NULL AND EMB.NUMEROCUENTA IS NOT NULL AND EMB.ESCUENTADEMANDANTE = 'S' 
                                             THEN B.CODSUPERBANCARIA
                                             ELSE '' 
                                        END,
                                        CASE WHEN EMB.CODBANCO IS NOT NULL AND EMB.NUMEROCUENTA IS NOT NULL AND EMB.ESCUENTADEMANDANTE = 'S' 
                                             THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('ANXNOMTIPCUE', EMB.TIPOCUENTA)
                                             ELSE '' 
                                        END,
                                        EMB.NUMEROCUENTA,
                                        EMB.PROCESO,
                                        CASE WHEN VD.CODCIUDADUBICACIONLABORAL = T.CODCIUDAD THEN 0 ELSE 1 END,
                                        " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('ANXNOMTIPDOC', E.CODTIPODOCUMENTO),
                                        E.NUMDOCUMENTO, 
                                        " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('ANXNOMTIPDOC', CASE WHEN EMB.TIPODOC IS NOT NULL THEN EMB.TIPODOC ELSE 8 END),
                                        EMB.NUMDOCDEMANDANTE,
                                        EMBT.EMBARGOTIPO,
                                        EMB.NOMBRESDEMANDANTE||EMB.APELLIDOSDEMANDANTE
                                    ";
                                }
                            }

                            // Runs only when a file type was set. Every query branch above creates
                            // the three base parameters used next.
                            if (iTipoArchivo != 0)
                            {
                                Motor.ValorParam(dbCommand, "CodArea", lCodArea);
                                Motor.ValorParam(dbCommand, "CentroCosto", sCentroCosto);
                                Motor.ValorParam(dbCommand, "Liquidacion", sLiquidacion);

                                // Set under the same condition that added the marker to the query
                                // text.
                                if (lCodGrupoProcedencia != null && lCodGrupoProcedencia > 0) Motor.ValorParam(dbCommand, "CodGrupoProcedencia", lCodGrupoProcedencia.Value);

                                // Timeout in seconds, as IDbCommand defines it, so long
                                // aggregations are not cut off at the provider default.
                                dbCommand.CommandTimeout = 1000;
                                using (dataReader = dbCommand.ExecuteReader())
                                {
                                    while (dataReader.Read())
                                    {
                                        // A part is opened lazily on the first row after a close.
                                        // An empty result opens no file, and a full part followed
                                        // by no more rows leaves none open.
                                        if (iLinea == 0)
                                        {
                                            iNumParte++;
                                            prcHerramientas.inicializarGeneracionArchivo(sMetodo, sMetodo + "XML", bArchivoBase);
                                            iLinea = 1;
                                        }

                                        dcmRegistros++;
                                        // Progress is reported on rows 1, 500, 1000 and every
                                        // further multiple of 500.
                                        if (dcmRegistros == 1 || dcmRegistros % 500 == 0)
                                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle " + dcmRegistros.ToString());

                                        sbLinea.Clear();
                                        dcmAportePatronalLinea = 0;
                                        // A null first column reads as DBNull, whose text is
                                        // empty, so it becomes 0. Otherwise the value is parsed
                                        // and truncated toward zero: 1234.99 gives 1234 and -5.7
                                        // gives -5.
                                        if ((dataReader.GetValue(0) == null || dataReader.GetValue(0).ToString() == ""))
                                            dcmAportePatronalLinea = 0;
                                        else
                                            dcmAportePatronalLinea = Decimal.Truncate(decimal.Parse(dataReader.GetValue(0).ToString()));

                                        // Each field is trimmed, and nulls become empty. Fields 0
                                        // to 7 appear in every file type, so a type 1 line looks
                                        // like 1050;NIT;123;C;;;; with no separator after the last
                                        // field.
                                        sbLinea.Append(dcmAportePatronalLinea.ToString() + sTipLinea);
                                        sbLinea.Append((!(dataReader[1] == null || dataReader[1] == DBNull.Value) ? dataReader.GetValue(1).ToString().Trim() : "") + sTipLinea);
                                        sbLinea.Append((!(dataReader[2] == null || dataReader[2] == DBNull.Value) ? dataReader.GetValue(2).ToString().Trim() : "") + sTipLinea);
                                        sbLinea.Append((!(dataReader[3] == null || dataReader[3] == DBNull.Value) ? dataReader.GetValue(3).ToString().Trim() : "") + sTipLinea);
                                        sbLinea.Append((!(dataReader[4] == null || dataReader[4] == DBNull.Value) ? dataReader.GetValue(4).ToString().Trim() : "") + sTipLinea);
                                        sbLinea.Append((!(dataReader[5] == null || dataReader[5] == DBNull.Value) ? dataReader.GetValue(5).ToString().Trim() : "") + sTipLinea);
                                        sbLinea.Append((!(dataReader[6] == null || dataReader[6] == DBNull.Value) ? dataReader.GetValue(6).ToString().Trim() : "") + sTipLinea);
                                        sbLinea.Append(!(dataReader[7] == null || dataReader[7] == DBNull.Value) ? dataReader.GetValue(7).ToString().Trim() : "");
                                        // Types 2 and 3 add a separator and columns 8 to 12, and
                                        // type 3 also adds columns 13 to 17. This matches the 13
                                        // and 18 columns their queries select.
                                        if (iTipoArchivo == 2 || iTipoArchivo == 3)
                                        {
                                            sbLinea.Append(sTipLinea);
                                            sbLinea.Append((!(dataReader[8] == null || dataReader[8] == DBNull.Value) ? dataReader.GetValue(8).ToString().Trim() : "") + sTipLinea);
                                            sbLinea.Append((!(dataReader[9] == null || dataReader[9] == DBNull.Value) ? dataReader.GetValue(9).ToString().Trim() : "") + sTipLinea);
                                            sbLinea.Append((!(dataReader[10] == null || dataReader[10] == DBNull.Value) ? dataReader.GetValue(10).ToString().Trim() : "") + sTipLinea);
                                            sbLinea.Append((!(dataReader[11] == null || dataReader[11] == DBNull.Value) ? dataReader.GetValue(11).ToString().Trim() : "") + sTipLinea);
                                            sbLinea.Append(!(dataReader[12] == null || dataReader[12] == DBNull.Value) ? dataReader.GetValue(12).ToString().Trim() : "");
                                        }

                                        if (iTipoArchivo == 3)
                                        {
                                            sbLinea.Append(sTipLinea);
                                            sbLinea.Append((!(dataReader[13] == null || dataReader[13] == DBNull.Value) ? dataReader.GetValue(13).ToString().Trim() : "") + sTipLinea);
                                            sbLinea.Append((!(dataReader[14] == null || dataReader[14] == DBNull.Value) ? dataReader.GetValue(14).ToString().Trim() : "") + sTipLinea);
                                            sbLinea.Append((!(dataReader[15] == null || dataReader[15] == DBNull.Value) ? dataReader.GetValue(15).ToString().Trim() : "") + sTipLinea);
                                            sbLinea.Append((!(dataReader[16] == null || dataReader[16] == DBNull.Value) ? dataReader.GetValue(16).ToString().Trim() : "") + sTipLinea);
                                            sbLinea.Append(!(dataReader[17] == null || dataReader[17] == DBNull.Value) ? dataReader.GetValue(17).ToString().Trim() : "");
                                        }

                                        // The replacement result is assigned back, so the next
                                        // row's Clear acts on whatever builder was returned.
                                        if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                        // Called once per row, with the reader positioned on it,
                                        // before the line is written.
                                        prcHerramientas.GenerarNodoGuia(dataReader);

                                        iLineaAnt = prcHerramientas.EscribirLinea(sbLinea, true, false, iLineaAnt);

                                        // Closes and stores the current part each time the running
                                        // count reaches a multiple of the maximum. With a maximum
                                        // of 1000 and 2500 rows, parts 1 and 2 close here after
                                        // rows 1000 and 2000; part 3 opens at row 2001 and is
                                        // closed after the loop.
                                        if (iMaximoRegistros > 0 && dcmRegistros % iMaximoRegistros == 0)
                                        {
                                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo " + iNumParte.ToString());
                                            // **********************************************
                                            // Termina Generacion Archivo
                                            // **********************************************
                                            prcHerramientas.TerminarGeneracionArchivo();

                                            // Each part is stored with its number as text and a
                                            // name of BASE plus that number, such as BASE2 for the
                                            // second part.
                                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando archivo parte " + iNumParte.ToString());
                                            // **********************************************
                                            // Inserta tabla de archivo Plano
                                            // **********************************************
                                            prcHerramientas.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "txt", iNumParte.ToString(), "BASE" + iNumParte.ToString());
                                            // Marks no part as open, so the next row starts a new
                                            // one.
                                            iLinea = 0;
                                        }
                                    }
                                }
                            }

                            // A part is still open, either because splitting is off or because the
                            // last part is not full. It is closed and stored under its number.
                            // With iLinea at 0 nothing is left to store: either no row was read,
                            // or the last row closed and stored a part exactly at the maximum.
                            if (iLinea > 0)
                            {
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                                // **********************************************
                                // Termina Generacion Archivo
                                // **********************************************
                                prcHerramientas.TerminarGeneracionArchivo();

                                if (iTipoArchivo != 0)
                                {
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertando archivo");
                                    // **********************************************
                                    // Inserta tabla de archivo Plano
                                    // **********************************************
                                    prcHerramientas.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "txt", iNumParte.ToString(), "BASE" + iNumParte.ToString());
                                }
                            }

                            // Also reached with no rows or with file type 0, so Terminado does not
                            // imply that a file was stored.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                        }
                        finally
                        {
                            // Disposes the command even when building or reading failed.
                            if (dbCommand != null)
                                dbCommand.Dispose();
                        }
                    } // Using dbCommandLista
                    finally
                    {
                        if (dbCommandLista != null) dbCommandLista.Dispose();
                    }
                } // Using cnBD
                finally
                {
                    if (cnBD != null) { cnBD.Dispose(); }
                }
            }
            catch (Exception ex)
            {
                // Any failure ends here, including parameter parsing, settings parsing and SQL
                // errors. Parts already inserted stay stored, and the request is set to Error with
                // the full exception text.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar. It stores the request XML, the request code and the two
        /// flags, creates bdPeticion and marks the request as in process. The same XML is also
        /// deserialized into a PeticionReporte.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
        }

        /// <summary>
        /// Reloads the stored XML on every call and returns the value of the iIndex-th Param under
        /// Params in the first PeticionReporte element. Type F is parsed as a DateTime with a
        /// year/month/day pattern separated by slashes; any other type returns the raw text. A
        /// missing element or an index past the last Param gives a null node and therefore an
        /// exception, as does a Cod that is not a decimal.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            XmlDocument oDocXml = new XmlDocument();
            oDocXml.LoadXml(sParamXML);
            XmlNode Node = oDocXml.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodeParam = Node.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            decimal Cod = decimal.Parse(nodeParam.SelectSingleNode("Cod").InnerText);
            string sTipoDato = nodeParam.SelectSingleNode("TipoDato").InnerText.ToString();
            Object oValor = null;

            if (sTipoDato == "F")
                oValor = DateTime.ParseExact(nodeParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = nodeParam.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal without
        /// ending it: D'A becomes D''A. A null argument would throw, but every caller passes the
        /// ToString of a non-null value.
        /// </summary>
        static string EscaparLiteral(string sValor)
        {
            return sValor.Replace("'", "''");
        }
    }
}
