/*
 * Builds four semicolon-separated plain files from one payroll liquidation: an accounting voucher
 * file, a budget file, a general disbursement file and a file fed by the ConceptoLibranzaTNS
 * query. Each file is written through its own HerramientasReportes instance. Inicializar must run
 * first, because it stores the XML parameter document, the request code and the two output flags.
 * Ejecutar then reads six positional parameters from that XML, composes the observation text and
 * runs five queries one after another on a single connection. The voucher file receives rows from
 * two of those queries, and each of the other files from one. Progress, completion and failure are
 * recorded as state changes on the request through PeticionBD.
 */
using System;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Data;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Plain-file generator that works on the engine Motor inherited from BaseBD. Its state is
    /// filled by Inicializar and consumed by Ejecutar, so an instance must be initialized before it
    /// is run.
    /// </summary>
    public class InterfazContableTNSV2 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Overload that takes an object argument. It ignores the argument and runs the same
        /// generation as the parameterless Ejecutar, so Inicializar must already have been called.
        /// </summary>
        public void Ejecutar(object o)
        {
            // All work happens in the parameterless overload; nothing from the argument reaches
            // it.
            Ejecutar();
        }

        #region Variables y Constructores

        /// <summary>
        /// Raw XML request document stored by Inicializar. ResultadoParametro loads and parses it
        /// again on every call, and Ejecutar makes six such calls.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// Payroll liquidation code (parameter 0). Every query filters on L.CODNOMINA with it, and
        /// ObtenerObservacion embeds it as a literal.
        /// </summary>
        string pLiquidacion = "";
        /// <summary>
        /// Origin group code (parameter 1). Every query compares it with GPD.CODGRUPOPROCEDENCIA,
        /// which drops concepts whose origin is not in that group.
        /// </summary>
        string pProcedencias = "";
        /// <summary>
        /// Scheme group code (parameter 2). It is compared with E.CODESQUEMAGRUPO in every query
        /// and also in ObtenerObservacion.
        /// </summary>
        string pEsquemas = "";
        /// <summary>
        /// Concept type filter (parameter 3). The queries that bind it accept every type when its
        /// value is 'T'; otherwise L.TIPOCONCEPTO must equal it. The net-pay branch and both
        /// payment branches do not bind it.
        /// </summary>
        string pTipoConcepto = "";
        /// <summary>
        /// Position type filter (parameter 4). Every query accepts all positions when the value is
        /// 9; otherwise C.CODCARGOTIPO must match it.
        /// </summary>
        string pCargoTipo = "";
        /// <summary>
        /// Last field of every data line. It holds the result of ObtenerObservacion, a hyphen, and
        /// then parameter 5.
        /// </summary>
        string pObservacion = "";

        /// <summary>
        /// Writer for the accounting voucher file. Both the payroll query and the payment query
        /// write to it, so it holds both kinds of lines under one header.
        /// </summary>
        HerramientasReportes prcHerramientas1;
        /// <summary>
        /// Writer for the budget file, filled only from the CODGASTO query.
        /// </summary>
        HerramientasReportes prcHerramientas2;
        /// <summary>
        /// Writer for the general disbursement file, filled from the ConceptoEgresoTNS query.
        /// </summary>
        HerramientasReportes prcHerramientas3;
        /// <summary>
        /// Writer for the file filled from the ConceptoLibranzaTNS query.
        /// </summary>
        HerramientasReportes prcHerramientas4;

        /// <summary>
        /// Request state writer. The constructor creates it and Inicializar creates it again, and
        /// every CambiarEstado call in this class goes through it with CodPeticion.
        /// </summary>
        PeticionBD bdPeticion;

        /// <summary>
        /// Connection assigned by the using statement in Ejecutar. It is disposed when that block
        /// ends, so it does not hold a usable connection outside a run.
        /// </summary>
        IDbConnection cnBD;
        IDbConnection cnBD2;

        UtilHG Funcion;
        UtilRptBD Util;

        /// <summary>
        /// Request identifier stored by Inicializar. It keys every state change and the
        /// registration of the four generated files.
        /// </summary>
        long CodPeticion;

        /// <summary>
        /// When true, every data line is passed through ReemplazarCaracteresEspeciales before it is
        /// written. Header lines are written without that replacement.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to inicializarGeneracionArchivo and to InsertarArchivoPlanoTipoArchivo
        /// for all four files.
        /// </summary>
        bool bArchivoBase;

        /// <summary>
        /// Builds the four writers, the request state writer and the helper objects on the engine
        /// handed to BaseBD. No parameters are read here; that is left to Inicializar and Ejecutar.
        /// </summary>
        public InterfazContableTNSV2(Motor MotorBD)
            : base(MotorBD)
        {
            // Four separate writers are needed because all four files stay open together for the
            // whole run and are closed only at the end.
            prcHerramientas1 = new HerramientasReportes(Motor);
            prcHerramientas2 = new HerramientasReportes(Motor);
            prcHerramientas3 = new HerramientasReportes(Motor);
            prcHerramientas4 = new HerramientasReportes(Motor);

            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        #endregion

        /// <summary>
        /// Runs the whole generation. Parameters and the observation are read before the try block,
        /// so malformed XML or a failing observation query escapes this method without setting the
        /// Error state. Inside the try, the method opens all four files, fills them in a fixed
        /// order, closes them, registers them and marks the request Terminado. Any exception raised
        /// in between is logged and stored as the Error state.
        /// </summary>
        public void Ejecutar()
        {
            // All four files are opened with this same base name and module. In the shown calls,
            // the files are told apart only by the codes passed when they are registered.
            string sNomArchivo = "InterfazContableTNSV2";
            string sModulo = "InterfazContableTNSV2";
            // Field separator for every header and data line. Values are appended as they are,
            // without quoting or escaping.
            string sSeparador = ";";

            // sb is reused for the voucher, disbursement and ConceptoLibranzaTNS lines, and sbPre
            // holds the budget lines. Each line clears its builder before appending.
            StringBuilder sb = new StringBuilder();
            StringBuilder sbPre = new StringBuilder();

            // Row counter shared by all five loops. It drives the progress messages and decides
            // when a header is written. It is reset before the budget, disbursement and
            // ConceptoLibranzaTNS loops, but not between the two voucher queries.
            long cantReg = 0;

            // Parameter positions are fixed: 0 liquidation, 1 origin group, 2 scheme group, 3
            // concept type, 4 position type and 5 free observation text. ResultadoParametro
            // returns text, or a DateTime for type F, and ToString turns that DateTime into text
            // in the current culture.
            pLiquidacion = ResultadoParametro(0).ToString();
            pProcedencias = ResultadoParametro(1).ToString();
            pEsquemas = ResultadoParametro(2).ToString();
            pTipoConcepto = ResultadoParametro(3).ToString();
            pCargoTipo = ResultadoParametro(4).ToString();
            // Must come after the assignments of pLiquidacion and pEsquemas, because
            // ObtenerObservacion reads both. Example: an observation of EMP-101-NOM-ESQ with
            // parameter 5 set to AJ gives EMP-101-NOM-ESQ-AJ on every line.
            pObservacion = ObtenerObservacion() + "-" + ResultadoParametro(5).ToString();

            // Reports that generation has begun before the connection is created. If this call
            // fails, the exception leaves the method uncaught.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Generando Archivos...");

            // Covers the connection, every query, writing, closing and registration. A failure
            // anywhere in here ends the run in the catch block below.
            try
            {
                //crea cnDB
                using (cnBD = Motor.CrearConnection())
                {
                    //Abre conexion
                    cnBD.Open();

                    // All four files are opened before any query runs, so each exists even when
                    // its query returns no rows. A file whose query returns nothing gets no header
                    // line either.
                    prcHerramientas1.inicializarGeneracionArchivo(sNomArchivo, sModulo, bArchivoBase, System.Text.Encoding.UTF8);
                    prcHerramientas2.inicializarGeneracionArchivo(sNomArchivo, sModulo, bArchivoBase, System.Text.Encoding.UTF8);
                    prcHerramientas3.inicializarGeneracionArchivo(sNomArchivo, sModulo, bArchivoBase, System.Text.Encoding.UTF8);
                    prcHerramientas4.inicializarGeneracionArchivo(sNomArchivo, sModulo, bArchivoBase, System.Text.Encoding.UTF8);

                    #region Origenes Del Comprobante Contable
                    // Payroll voucher lines. The inner query unions three branches: credit
                    // postings on L.CTACREDITO marked C, debit postings on L.CTADEBITO marked D,
                    // and one net line per employee and area on the CONFIGURACION_FRH(6925)
                    // account, marked C with concept D. The third party is the linked NIT, a
                    // hyphen and DV for types D and A, and the employee document for P and I. The
                    // outer GROUP BY adds up rows that the inner grouping split on extra columns,
                    // such as payroll name or scheme group.
                    using (IDbCommand cmPar = Motor.CrearCommand(cnBD))
                    {
                        //Nomina
                        cmPar.CommandText = @"
                            SELECT
                                CODNOMINA,
                                TIPOCONCEPTO TIPO,
                                CODCUENTA,
                                CODTERCERO,
                                TERCERO,
                                CODFUENTEREC,
                                SUM(VALOR) VALOR,
                                TIPOCUENTA
                            FROM (
                                SELECT
                                    L.CODNOMINA,
                                    L.TIPOCONCEPTO,
                                    L.CTACREDITO CODCUENTA,
                                    CASE 
                                        WHEN L.TIPOCONCEPTO IN('D','A') THEN " + Motor.Sql.ConvChar("T.NIT " + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + " T.DV") + @"
                                        WHEN L.TIPOCONCEPTO IN('P','I') THEN " + Motor.Sql.ConvChar("EM.NUMDOCUMENTO") + @"
                                    END CODTERCERO,
                                    CASE 
                                        WHEN L.TIPOCONCEPTO IN('D','A') THEN T.TERCERO
                                        WHEN L.TIPOCONCEPTO IN('P','I') THEN EM.EMPLEADO
                                    END TERCERO,
                                    VD.CODAREA CODFUENTEREC,
                                    SUM(L.VALOR) VALOR,
                                    'C' TIPOCUENTA
    
                                FROM LIQUIDACION_TCL L
                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA = L.CODNOMINA
                                INNER JOIN EMPLEADO_VIPP EM ON L.CODEMPLEADO = EM.CODEMPLEADO
                                INNER JOIN ESQUEMAGRUPODET_TCL E ON VD.CODESQUEMA = E.CODESQUEMA
                                INNER JOIN ESQUEMAGRUPO_TCL EG ON E.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO 
                                INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON L.CODPROCEDENCIA = GPD.CODPROCEDENCIA
                                INNER JOIN CARGOEMPRESA_TPP CE ON (CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END) = CE.CODCARGOEMPRESA
                                INNER JOIN CARGO_TPP C ON C.CODCARGO = CE.CODCARGO
    
                                WHERE L.CTACREDITO IS NOT NULL 
                                AND L.TIPOCONCEPTO IN ('A','P','I','D')
                                AND L.CODNOMINA = " + Motor.CrearParam(cmPar, "Liquidacion") + @"
                                AND E.CODESQUEMAGRUPO = " + Motor.CrearParam(cmPar, "Esquemas") + @"
                                AND GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmPar, "Procedencias") + @"
                                AND (L.TIPOCONCEPTO = " + Motor.CrearParam(cmPar, "TipoConcepto") + " OR " + Motor.NombreParam("TipoConcepto") + @" = 'T')
                                AND (C.CODCARGOTIPO = " + Motor.CrearParam(cmPar, "CargoTipo") + " OR 9 = " + Motor.NombreParam("CargoTipo") + @")

                                GROUP BY
                                    L.CTACREDITO,
                                    T.NIT,
                                    T.DV,
                                    T.TERCERO,
                                    VD.CODAREA,
                                    PL.NOMINA,
                                    L.TIPOCONCEPTO,
                                    EM.NUMDOCUMENTO,
                                    EM.EMPLEADO,
                                    L.CODNOMINA, 
                                    PL.NOMINA,
                                    EG.ESQUEMAGRUPO
        
                                UNION ALL
    
                                SELECT
                                    L.CODNOMINA,
                                    L.TIPOCONCEPTO,
                                    L.CTADEBITO CODCUENTA,
                                    CASE 
                                        WHEN L.TIPOCONCEPTO IN('D','A') THEN " + Motor.Sql.ConvChar("T.NIT " + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + " T.DV") + @"
                                        WHEN L.TIPOCONCEPTO IN('P','I') THEN " + Motor.Sql.ConvChar("EM.NUMDOCUMENTO") + @"
                                    END CODTERCERO,
                                    CASE 
                                        WHEN L.TIPOCONCEPTO IN('D','A') THEN T.TERCERO
                                        WHEN L.TIPOCONCEPTO IN('P','I') THEN EM.EMPLEADO
                                    END TERCERO,
                                    VD.CODAREA CODFUENTEREC,
                                    SUM(L.VALOR) VALOR,
                                    'D' TIPOCUENTA
    
                                FROM LIQUIDACION_TCL L
                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA = L.CODNOMINA
                                INNER JOIN EMPLEADO_VIPP EM ON L.CODEMPLEADO = EM.CODEMPLEADO
                                INNER JOIN ESQUEMAGRUPODET_TCL E ON VD.CODESQUEMA = E.CODESQUEMA
                                INNER JOIN ESQUEMAGRUPO_TCL EG ON E.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO 
                                INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON L.CODPROCEDENCIA = GPD.CODPROCEDENCIA
                                INNER JOIN CARGOEMPRESA_TPP CE ON (CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END) = CE.CODCARGOEMPRESA
                                INNER JOIN CARGO_TPP C ON C.CODCARGO = CE.CODCARGO
    
                                WHERE L.CTADEBITO IS NOT NULL 
                                AND L.TIPOCONCEPTO IN ('A','P','I','D')
                                AND L.CODNOMINA = " + Motor.CrearParam(cmPar, "Liquidacion") + @"
                                AND E.CODESQUEMAGRUPO = " + Motor.CrearParam(cmPar, "Esquemas") + @"
                                AND GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmPar, "Procedencias") + @"
                                AND (L.TIPOCONCEPTO = " + Motor.CrearParam(cmPar, "TipoConcepto") + " OR " + Motor.NombreParam("TipoConcepto") + @" = 'T')
                                AND (C.CODCARGOTIPO = " + Motor.CrearParam(cmPar, "CargoTipo") + " OR 9 = " + Motor.NombreParam("CargoTipo") + @")
    
                                GROUP BY
                                    L.CODNOMINA,
                                    L.CTADEBITO,
                                    T.NIT,
                                    T.DV,
                                    T.TERCERO,
                                    VD.CODAREA,
                                    PL.NOMINA,
                                    L.TIPOCONCEPTO,
                                    EM.NUMDOCUMENTO,
                                    EM.EMPLEADO,
                                    L.CODNOMINA, 
                                    PL.NOMINA,
                                    EG.ESQUEMAGRUPO

                                UNION ALL
                                    
                                SELECT
                                    L.CODNOMINA,
                                    'D' TIPOCONCEPTO,
                                    " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6925) CODCUENTA,
                                    " + Motor.Sql.ConvChar("EM.NUMDOCUMENTO") + @" CODTERCERO,
                                    EM.EMPLEADO TERCERO,
                                    VD.CODAREA CODFUENTEREC,
                                    SUM(CASE WHEN L.TIPOCONCEPTO = 'I' THEN L.VALOR
                                                WHEN L.TIPOCONCEPTO = 'D' THEN -L.VALOR
                                                ELSE 0
                                        END) VALOR,
                                    'C' TIPOCUENTA

                                FROM LIQUIDACION_TCL L
                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA = L.CODNOMINA
                                INNER JOIN EMPLEADO_VIPP EM ON L.CODEMPLEADO = EM.CODEMPLEADO
                                INNER JOIN ESQUEMAGRUPODET_TCL E ON VD.CODESQUEMA = E.CODESQUEMA
                                INNER JOIN ESQUEMAGRUPO_TCL EG ON E.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO 
                                INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON L.CODPROCEDENCIA = GPD.CODPROCEDENCIA
                                INNER JOIN CARGOEMPRESA_TPP CE ON (CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END) = CE.CODCARGOEMPRESA
                                INNER JOIN CARGO_TPP C ON C.CODCARGO = CE.CODCARGO

                                WHERE L.TIPOCONCEPTO IN ('I', 'D')
                                AND L.CODNOMINA = " + Motor.CrearParam(cmPar, "Liquidacion") + @"
                                AND E.CODESQUEMAGRUPO = " + Motor.CrearParam(cmPar, "Esquemas") + @"
                                AND GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmPar, "Procedencias") + @"
                                AND (C.CODCARGOTIPO = " + Motor.CrearParam(cmPar, "CargoTipo") + " OR 9 = " + Motor.NombreParam("CargoTipo") + @")

                                GROUP BY
                                    L.CODNOMINA,
                                    VD.CODAREA,
                                    PL.NOMINA,
                                    EM.NUMDOCUMENTO,
                                    EM.EMPLEADO,
                                    PL.NOMINA,
                                    EG.ESQUEMAGRUPO
                            ) CONTABLE
                            GROUP BY 
                                CODNOMINA,
                                TIPOCONCEPTO,
                                CODCUENTA,
                                CODTERCERO,
                                TERCERO,
                                CODFUENTEREC,
                                TIPOCUENTA                                
                        ";

                        Motor.ValorParam(cmPar, "Liquidacion", pLiquidacion);
                        Motor.ValorParam(cmPar, "Procedencias", pProcedencias);
                        Motor.ValorParam(cmPar, "Esquemas", pEsquemas);
                        Motor.ValorParam(cmPar, "TipoConcepto", pTipoConcepto);
                        Motor.ValorParam(cmPar, "CargoTipo", pCargoTipo);

                        //Ejecuta Comando
                        using (IDataReader dr = cmPar.ExecuteReader())
                        {
                            // Each row read becomes one line in the voucher file.
                            while (dr.Read())
                            {
                                //Aumenta Contador
                                cantReg += 1;
                                //Cada 500 Registros o si es el primero, muestra mensaje de progreso
                                if (cantReg == 1 || cantReg % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Comprobante - Fila: " + cantReg);

                                // The header is built from the column names of the first row, with
                                // a literal TIPOCONCEPTO inserted after the first name. Because
                                // cantReg carries over into the payment query, only one header
                                // reaches the voucher file: the one from whichever query yields
                                // the first row.
                                if (cantReg == 1)
                                {
                                    // Header fields: CODNOMINA, TIPOCONCEPTO, TIPO, CODCUENTA,
                                    // CODTERCERO, TERCERO, CODFUENTEREC, VALOR, TIPOCUENTA and
                                    // OBSERVACION, which is ten fields that match the data lines
                                    // below.
                                    sb.Clear();
                                    sb.Append(dr.GetName(0) + sSeparador);
                                    sb.Append("TIPOCONCEPTO" + sSeparador);
                                    sb.Append(dr.GetName(1) + sSeparador);
                                    sb.Append(dr.GetName(2) + sSeparador);
                                    sb.Append(dr.GetName(3) + sSeparador);
                                    sb.Append(dr.GetName(4) + sSeparador);
                                    sb.Append(dr.GetName(5) + sSeparador);
                                    sb.Append(dr.GetName(6) + sSeparador);
                                    sb.Append(dr.GetName(7) + sSeparador);
                                    sb.Append("OBSERVACION");

                                    // GenerarNodoGuia receives the current reader right before
                                    // each EscribirLinea. The code does this for the header as
                                    // well as for every data line.
                                    prcHerramientas1.GenerarNodoGuia(dr);
                                    prcHerramientas1.EscribirLinea(sb, true, false, 0);
                                }

                                // The data line follows the header order: payroll code, the
                                // literal CC in the TIPOCONCEPTO slot, query columns 1 to 7, then
                                // the observation. A database null comes back as DBNull, whose
                                // ToString is empty, so that field is left blank between two
                                // separators.
                                sb.Clear();
                                sb.Append(dr.GetValue(0)?.ToString() + sSeparador);
                                sb.Append("CC" + sSeparador);
                                sb.Append(dr.GetValue(1)?.ToString() + sSeparador);
                                // Only this column, the account code at index 2, has its commas
                                // turned into dots. VALOR and every other column are written as
                                // the reader returns them.
                                sb.Append(dr.GetValue(2).ToString().Replace(",", ".") + sSeparador);
                                sb.Append(dr.GetValue(3)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(4)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(5)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(6)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(7)?.ToString() + sSeparador);
                                sb.Append(pObservacion);

                                // The builder returned by ReemplazarCaracteresEspeciales replaces
                                // sb, and that returned builder is what gets written.
                                if (bCterEspeciales)
                                    sb = prcHerramientas1.ReemplazarCaracteresEspeciales(sb);

                                prcHerramientas1.GenerarNodoGuia(dr);
                                prcHerramientas1.EscribirLinea(sb, true, false, 0);
                            }
                        }
                    }
                    
                    using (IDbCommand cmPar = Motor.CrearCommand(cnBD))
                    {
                        // For Pago Seguridad Social, rows of type A or with a concept in
                        // collection ConceptoSegSocialTNS go through the same cross join. The D
                        // line goes to L.CTACREDITO and the C line to the bank account mapped from
                        // CONFIGURACION_FRH(6927), each for the plain sum of values. Neither
                        // payment branch uses TipoConcepto.
                        cmPar.CommandText = @"
                            --Pago Nomina
                            SELECT
                                CODNOMINA,
                                TIPOCONCEPTO TIPO,
                                CODCUENTA,
                                CODTERCERO,
                                TERCERO,
                                CODFUENTEREC,
                                SUM(VALOR) VALOR,
                                TIPOCUENTA
                            FROM (
                                SELECT
                                    L.CODNOMINA,
                                    'PN' TIPOCONCEPTO,
                                    CASE LINEA.TIPO WHEN 'C' THEN AND1.CODSALIDA
                                                    WHEN 'D' THEN " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6925)
                                    END CODCUENTA,
                                    " + Motor.Sql.ConvChar("EM.NUMDOCUMENTO") + @" CODTERCERO,
                                    EM.EMPLEADO TERCERO,
                                    VD.CODAREA CODFUENTEREC,
                                    SUM(CASE WHEN L.TIPOCONCEPTO = 'I' THEN L.VALOR
                                             WHEN L.TIPOCONCEPTO = 'D' THEN -L.VALOR
                                             ELSE 0
                                        END) VALOR,
                                    LINEA.TIPO TIPOCUENTA

                                FROM LIQUIDACION_TCL L
                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA = L.CODNOMINA
                                INNER JOIN EMPLEADO_VIPP EM ON EM.CODEMPLEADO = L.CODEMPLEADO
                                INNER JOIN ESQUEMAGRUPODET_TCL E ON E.CODESQUEMA = VD.CODESQUEMA
                                INNER JOIN ESQUEMAGRUPO_TCL EG ON EG.CODESQUEMAGRUPO = E.CODESQUEMAGRUPO
                                INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA
                                INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA = CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END
                                INNER JOIN CARGO_TPP C ON C.CODCARGO = CE.CODCARGO
                                LEFT JOIN ALIASNUMERODET_TH AND1 ON AND1.CODALIASNUMERO = 'BancoxCuentaTNS' AND AND1.CODENTRADA = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6926)
                                CROSS JOIN (SELECT 'C' AS TIPO " + Motor.Sql.DualTable() + @"
                                            UNION ALL
                                            SELECT 'D' " + Motor.Sql.DualTable() + @"
                                            ) LINEA
                                WHERE L.TIPOCONCEPTO IN ('I', 'D')
                                AND L.CODNOMINA = " + Motor.CrearParam(cmPar, "Liquidacion") + @"
                                AND E.CODESQUEMAGRUPO = " + Motor.CrearParam(cmPar, "Esquemas") + @"
                                AND GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmPar, "Procedencias") + @"
                                AND (C.CODCARGOTIPO = " + Motor.CrearParam(cmPar, "CargoTipo") + " OR 9 = " + Motor.NombreParam("CargoTipo") + @")
                                AND (LINEA.TIPO = 'D' OR AND1.CODSALIDA IS NOT NULL)

                                GROUP BY
                                    L.CODNOMINA,
                                    LINEA.TIPO,
                                    CASE LINEA.TIPO WHEN 'C' THEN AND1.CODSALIDA WHEN 'D' THEN " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6925) END,
                                    VD.CODAREA,
                                    PL.NOMINA,
                                    EM.NUMDOCUMENTO,
                                    EM.EMPLEADO,
                                    EG.ESQUEMAGRUPO
    
                                UNION ALL

                                --Pago Seguridad Social
                                SELECT
                                    L.CODNOMINA,
                                    'PS' AS TIPOCONCEPTO,
                                    CASE LINEA.TIPO 
                                        WHEN 'D' THEN L.CTACREDITO
                                        WHEN 'C' THEN AND1.CODSALIDA
                                    END AS CODCUENTA,
                                    CASE
                                        WHEN L.TIPOCONCEPTO IN('D','A') THEN " + Motor.Sql.ConvChar("T.NIT " + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + " T.DV") + @"
                                        WHEN L.TIPOCONCEPTO IN('P','I') THEN " + Motor.Sql.ConvChar("EM.NUMDOCUMENTO") + @"
                                    END AS CODTERCERO,
                                    CASE
                                        WHEN L.TIPOCONCEPTO IN ('D','A') THEN T.TERCERO
                                        WHEN L.TIPOCONCEPTO IN ('P','I') THEN EM.EMPLEADO
                                    END AS TERCERO,
                                    VD.CODAREA AS CODFUENTEREC,
                                    SUM(L.VALOR) AS VALOR,
                                    LINEA.TIPO AS TIPOCUENTA

                                FROM LIQUIDACION_TCL L
                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                LEFT  JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA = L.CODNOMINA
                                INNER JOIN EMPLEADO_VIPP EM ON EM.CODEMPLEADO = L.CODEMPLEADO
                                INNER JOIN ESQUEMAGRUPODET_TCL E ON  E.CODESQUEMA = VD.CODESQUEMA
                                INNER JOIN ESQUEMAGRUPO_TCL EG ON EG.CODESQUEMAGRUPO = E.CODESQUEMAGRUPO
                                INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON GPD.CODPROCEDENCIA = L.CODPROCEDENCIA
                                INNER JOIN CARGOEMPRESA_TPP CE ON CE.CODCARGOEMPRESA = CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END
                                INNER JOIN CARGO_TPP C ON C.CODCARGO = CE.CODCARGO
                                LEFT JOIN COLECCIONCONCEPTO_TCL CT ON CT.CODCOLECCION = 'ConceptoSegSocialTNS' AND CT.CODCONCEPTO = L.CODCONCEPTO
                                LEFT JOIN ALIASNUMERODET_TH AND1 ON AND1.CODALIASNUMERO = 'BancoxCuentaTNS' AND AND1.CODENTRADA = " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6927)
                                CROSS JOIN (SELECT 'D' AS TIPO " + Motor.Sql.DualTable() + @"
                                            UNION ALL
                                            SELECT 'C' " + Motor.Sql.DualTable() + @"
                                            )  LINEA
                                WHERE L.CTACREDITO IS NOT NULL
                                    AND L.CODNOMINA = " + Motor.CrearParam(cmPar, "Liquidacion") + @"
                                    AND E.CODESQUEMAGRUPO = " + Motor.CrearParam(cmPar, "Esquemas") + @"
                                    AND GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmPar, "Procedencias") + @"
                                    AND (C.CODCARGOTIPO = " + Motor.CrearParam(cmPar, "CargoTipo") + " OR 9 = " + Motor.NombreParam("CargoTipo") + @")
                                    AND (L.TIPOCONCEPTO = 'A' OR CT.CODCONCEPTO IS NOT NULL)
                                    AND (LINEA.TIPO = 'D' OR AND1.CODSALIDA IS NOT NULL)
                                GROUP BY
                                    L.CODNOMINA,
                                    LINEA.TIPO,
                                    CASE LINEA.TIPO WHEN 'D' THEN L.CTACREDITO WHEN 'C' THEN AND1.CODSALIDA END,
                                    T.NIT,
                                    T.DV,
                                    T.TERCERO,
                                    VD.CODAREA,
                                    PL.NOMINA,
                                    L.TIPOCONCEPTO,
                                    EM.NUMDOCUMENTO,
                                    EM.EMPLEADO,
                                    EG.ESQUEMAGRUPO
                            ) CONTABLE
                            GROUP BY 
                                CODNOMINA,
                                TIPOCONCEPTO,
                                CODCUENTA,
                                CODTERCERO,
                                TERCERO,
                                CODFUENTEREC,
                                TIPOCUENTA                                
                        ";

                        // Only four parameters are bound here, which matches the four names this
                        // query text creates; TipoConcepto is absent.
                        Motor.ValorParam(cmPar, "Liquidacion", pLiquidacion);
                        Motor.ValorParam(cmPar, "Procedencias", pProcedencias);
                        Motor.ValorParam(cmPar, "Esquemas", pEsquemas);
                        Motor.ValorParam(cmPar, "CargoTipo", pCargoTipo);

                        //Ejecuta Comando
                        using (IDataReader dr = cmPar.ExecuteReader())
                        {
                            // Rows continue the counter of the payroll query, so progress messages
                            // show the cumulative voucher row number.
                            while (dr.Read())
                            {
                                //Aumenta Contador
                                cantReg += 1;
                                //Cada 500 Registros o si es el primero, muestra mensaje de progreso
                                if (cantReg == 1 || cantReg % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Comprobante - Fila: " + cantReg);

                                // Runs only when the payroll query returned no rows, because
                                // cantReg is not reset between the two voucher queries.
                                if (cantReg == 1)
                                {
                                    sb.Clear();
                                    sb.Append(dr.GetName(0) + sSeparador);
                                    sb.Append("TIPOCONCEPTO" + sSeparador);
                                    sb.Append(dr.GetName(1) + sSeparador);
                                    sb.Append(dr.GetName(2) + sSeparador);
                                    sb.Append(dr.GetName(3) + sSeparador);
                                    sb.Append(dr.GetName(4) + sSeparador);
                                    sb.Append(dr.GetName(5) + sSeparador);
                                    sb.Append(dr.GetName(6) + sSeparador);
                                    sb.Append(dr.GetName(7) + sSeparador);
                                    sb.Append("OBSERVACION");

                                    prcHerramientas1.GenerarNodoGuia(dr);
                                    prcHerramientas1.EscribirLinea(sb, true, false, 0);
                                }

                                sb.Clear();
                                sb.Append(dr.GetValue(0)?.ToString() + sSeparador);
                                // Payment lines carry CE in the TIPOCONCEPTO slot where payroll
                                // lines carry CC. The TIPO column holds PN or PS from the query.
                                sb.Append("CE" + sSeparador);
                                sb.Append(dr.GetValue(1)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(2).ToString().Replace(",", ".") + sSeparador);
                                sb.Append(dr.GetValue(3)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(4)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(5)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(6)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(7)?.ToString() + sSeparador);
                                sb.Append(pObservacion);

                                // Same replacement rule as the payroll lines; the header is not
                                // passed through it.
                                if (bCterEspeciales)
                                    sb = prcHerramientas1.ReemplazarCaracteresEspeciales(sb);

                                prcHerramientas1.GenerarNodoGuia(dr);
                                prcHerramientas1.EscribirLinea(sb, true, false, 0);
                            }
                        }
                    }

                    #endregion


                    #region Origenes del Presupuesto
                    using (IDbCommand cmPar = Motor.CrearCommand(cnBD))
                    {
                        cmPar.CommandText = @"
                            SELECT
                                CODNOMINA,
                                CODGASTO,
                                CUENTAPRESUPUESTAL,	
                                VALOR,	
                                DOCUMENTO,
                                COMPROBANTE
                            FROM (
                                SELECT
                                    L.CODNOMINA,
                                    L.CODGASTO,
                                    CP.CUENTAPRESUPUESTAL,
                                    SUM(L.VALOR) VALOR,
                                    CASE
                                        WHEN L.TIPOCONCEPTO IN('D','I') THEN " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(9434)
                                        WHEN L.TIPOCONCEPTO IN('A') THEN " + Motor.Sql.ConvChar("T.NIT " + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + " T.DV") + @"
                                    END DOCUMENTO,
                                    CASE
                                        WHEN L.TIPOCONCEPTO IN('D','I') THEN 'C'
                                        WHEN L.TIPOCONCEPTO IN('A') THEN 'T'
                                    END AGRUPADO,
                                    CASE
                                        WHEN L.TIPOCONCEPTO IN('D','I') THEN 'CCEVNO' " + Motor.Sql.Concat() + " 'NO' " + Motor.Sql.Concat() + " " + Motor.Sql.SubStr("L.CODNOMINA", 3, "2") + " " + Motor.Sql.Concat() + " " + Motor.Sql.SubStr("L.CODNOMINA", 5, "2") + @"
                                        WHEN L.TIPOCONCEPTO IN('A') THEN 'CCEVNO' " + Motor.Sql.Concat() + " 'PA' " + Motor.Sql.Concat() + " " + Motor.Sql.SubStr("L.CODNOMINA", 3, "2") + " " + Motor.Sql.Concat() + " " + Motor.Sql.SubStr("L.CODNOMINA", 5, "2") + @"
                                    END COMPROBANTE
        
                                FROM LIQUIDACION_TCL L
                                INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA = L.CODNOMINA
                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                INNER JOIN ESQUEMAGRUPODET_TCL E ON VD.CODESQUEMA = E.CODESQUEMA
                                INNER JOIN ESQUEMAGRUPO_TCL EG ON E.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO 
                                INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON L.CODPROCEDENCIA = GPD.CODPROCEDENCIA
                                INNER JOIN CARGOEMPRESA_TPP CE ON (CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END) = CE.CODCARGOEMPRESA
                                INNER JOIN CARGO_TPP C ON C.CODCARGO = CE.CODCARGO
                                LEFT JOIN CUENTAPRESUPUESTAL_TCL CP ON L.CODGASTO = CP.CODCUENTAPRESUPUESTAL
    
                                WHERE L.CODGASTO IS NOT NULL 
                                    AND L.TIPOCONCEPTO IN ('A','I','D')
                                    AND L.CODNOMINA = " + Motor.CrearParam(cmPar, "Liquidacion") + @"
                                    AND E.CODESQUEMAGRUPO = " + Motor.CrearParam(cmPar, "Esquemas") + @"
                                    AND GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmPar, "Procedencias") + @"
                                    AND (L.TIPOCONCEPTO = " + Motor.CrearParam(cmPar, "TipoConcepto") + " OR " + Motor.NombreParam("TipoConcepto") + @" = 'T')
                                    AND (C.CODCARGOTIPO = " + Motor.CrearParam(cmPar, "CargoTipo") + " OR 9 = " + Motor.NombreParam("CargoTipo") + @")  
                                GROUP BY
                                    L.CODNOMINA,
                                    L.CODGASTO,
                                    CP.CUENTAPRESUPUESTAL,
                                    L.CODNOMINA, 
                                    PL.NOMINA,
                                    EG.ESQUEMAGRUPO,
                                    L.TIPOCONCEPTO,
                                    T.NIT,
                                    T.DV
                            ) PRESUPUESTO
                            ORDER BY 
                                AGRUPADO
                        ";

                        // TipoConcepto narrows this query as well; with T, all three types pass.
                        Motor.ValorParam(cmPar, "Liquidacion", pLiquidacion);
                        Motor.ValorParam(cmPar, "Procedencias", pProcedencias);
                        Motor.ValorParam(cmPar, "Esquemas", pEsquemas);
                        Motor.ValorParam(cmPar, "TipoConcepto", pTipoConcepto);
                        Motor.ValorParam(cmPar, "CargoTipo", pCargoTipo);

                        using (IDataReader dr = cmPar.ExecuteReader())
                        {
                            // Reset so that the budget file gets its own header and its progress
                            // count starts again at 1.
                            cantReg = 0;

                            // Because the outer query does not regroup, one budget code can
                            // produce several lines, split by type, third party or scheme group.
                            while (dr.Read())
                            {
                                //Aumenta Contador
                                cantReg += 1;
                                //Cada 500 Registros o si es el primero, muestra mensaje de progreso
                                if (cantReg == 1 || cantReg % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Presupuesto - Fila: " + cantReg);

                                // Budget header: the six column names and OBSERVACION, with no
                                // inserted literal, which gives seven fields per line.
                                if (cantReg == 1)
                                {
                                    sbPre.Clear();
                                    sbPre.Append(dr.GetName(0) + sSeparador);
                                    sbPre.Append(dr.GetName(1) + sSeparador);
                                    sbPre.Append(dr.GetName(2) + sSeparador);
                                    sbPre.Append(dr.GetName(3) + sSeparador);
                                    sbPre.Append(dr.GetName(4) + sSeparador);
                                    sbPre.Append(dr.GetName(5) + sSeparador);
                                    sbPre.Append("OBSERVACION");

                                    prcHerramientas2.GenerarNodoGuia(dr);
                                    prcHerramientas2.EscribirLinea(sbPre, true, false, 0);
                                }

                                // Budget data lines hold the six query columns in query order,
                                // then the observation. Nothing is changed in the account or value
                                // columns.
                                sbPre.Clear();
                                sbPre.Append(dr.GetValue(0)?.ToString() + sSeparador);
                                sbPre.Append(dr.GetValue(1)?.ToString() + sSeparador);
                                sbPre.Append(dr.GetValue(2)?.ToString() + sSeparador);
                                sbPre.Append(dr.GetValue(3)?.ToString() + sSeparador);
                                sbPre.Append(dr.GetValue(4)?.ToString() + sSeparador);
                                sbPre.Append(dr.GetValue(5)?.ToString() + sSeparador);
                                sbPre.Append(pObservacion);

                                // Uses the budget writer for the replacement, matching the writer
                                // that receives the line.
                                if (bCterEspeciales)
                                    sbPre = prcHerramientas2.ReemplazarCaracteresEspeciales(sbPre);

                                prcHerramientas2.GenerarNodoGuia(dr);
                                prcHerramientas2.EscribirLinea(sbPre, true, false, 0);
                            }
                        }
                    }
                    #endregion


                    #region Origenes del Egreso General
                    // Disbursement lines. Inner joins keep only concepts that are in collection
                    // ConceptoEgresoTNS and also have an entry in ConceptosTNS, which supplies the
                    // concept code. They must also have an entry in ConceptoxBancoTNS whose output
                    // exists in BancosTNS. A concept missing any of these mappings is left out.
                    // TIPOBANCO is that bank key and CODBANCO its mapped code. DOCUMENTO is
                    // CONFIGURACION_FRH(9434) for D and I, NIT-DV for A, and null for P.
                    using (IDbCommand cmPar = Motor.CrearCommand(cnBD)) {
                        cmPar.CommandText = @"
                            SELECT
                                CODNOMINA,
                                CODTERCERO,
                                TERCERO,
                                TIPOBANCO,
                                CODBANCO,
                                CODCONCEPTOTNS CODCONCEPTO,
                                SUM(VALOR) VALOR,
                                DOCUMENTO
                            FROM (
                                SELECT
                                    L.CODNOMINA,
                                    L.TIPOCONCEPTO,
                                    CASE 
                                        WHEN L.TIPOCONCEPTO IN('D','A') THEN " + Motor.Sql.ConvChar("T.NIT " + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + " T.DV") + @"
                                        WHEN L.TIPOCONCEPTO IN('P','I') THEN " + Motor.Sql.ConvChar("EM.NUMDOCUMENTO") + @"
                                    END CODTERCERO,
                                    CASE 
                                        WHEN L.TIPOCONCEPTO IN('D','A') THEN T.TERCERO
                                        WHEN L.TIPOCONCEPTO IN('P','I') THEN EM.EMPLEADO
                                    END TERCERO,
                                    SUM(L.VALOR) VALOR,
                                    A1.CODENTRADA TIPOBANCO,
                                    A1.CODSALIDA CODBANCO,
                                    A3.CODSALIDA CODCONCEPTOTNS,
                                    CASE
                                        WHEN L.TIPOCONCEPTO IN('D','I') THEN " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(9434)
                                        WHEN L.TIPOCONCEPTO IN('A') THEN " + Motor.Sql.ConvChar("T.NIT " + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + " T.DV") + @"
                                    END DOCUMENTO
                                FROM LIQUIDACION_TCL L
                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA = L.CODNOMINA
                                INNER JOIN EMPLEADO_VIPP EM ON L.CODEMPLEADO = EM.CODEMPLEADO
                                INNER JOIN ESQUEMAGRUPODET_TCL E ON VD.CODESQUEMA = E.CODESQUEMA
                                INNER JOIN ESQUEMAGRUPO_TCL EG ON E.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO 
                                INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON L.CODPROCEDENCIA = GPD.CODPROCEDENCIA
                                INNER JOIN CARGOEMPRESA_TPP CE ON (CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END) = CE.CODCARGOEMPRESA
                                INNER JOIN CARGO_TPP C ON C.CODCARGO = CE.CODCARGO
        
                                INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION = 'ConceptoEgresoTNS' AND L.CODCONCEPTO = CC.CODCONCEPTO
                                INNER JOIN ALIASNUMERODET_TH A3 ON A3.CODALIASNUMERO='ConceptosTNS' AND L.CODCONCEPTO = A3.CODENTRADA
                                INNER JOIN ALIASNUMERODET_TH A2 ON A2.CODALIASNUMERO='ConceptoxBancoTNS' AND L.CODCONCEPTO = A2.CODENTRADA
                                INNER JOIN ALIASNUMERODET_TH A1 ON A1.CODALIASNUMERO='BancosTNS' AND A1.CODENTRADA = A2.CODSALIDA
    
                                WHERE L.TIPOCONCEPTO IN ('A','P','I','D')
                                    AND L.CODNOMINA = " + Motor.CrearParam(cmPar, "Liquidacion") + @"
                                    AND E.CODESQUEMAGRUPO = " + Motor.CrearParam(cmPar, "Esquemas") + @"
                                    AND GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmPar, "Procedencias") + @"
                                    AND (L.TIPOCONCEPTO = " + Motor.CrearParam(cmPar, "TipoConcepto") + " OR " + Motor.NombreParam("TipoConcepto") + @" = 'T')
                                    AND (C.CODCARGOTIPO = " + Motor.CrearParam(cmPar, "CargoTipo") + " OR 9 = " + Motor.NombreParam("CargoTipo") + @")
        
                                GROUP BY 
                                    L.CODNOMINA,
                                    A1.CODSALIDA,
                                    A3.CODSALIDA,
                                    A1.CODENTRADA,
                                    T.NIT,
                                    T.DV,
                                    T.TERCERO,
                                    EM.NUMDOCUMENTO,
                                    EM.EMPLEADO,
                                    L.TIPOCONCEPTO
                            ) EGRESO
                            GROUP BY 
                                CODNOMINA,
                                CODTERCERO,
                                TERCERO,
                                CODBANCO,
                                CODCONCEPTOTNS,
                                TIPOBANCO,
                                DOCUMENTO
                        ";

                        // All five filters are bound, so TipoConcepto T is needed to include every
                        // type.
                        Motor.ValorParam(cmPar, "Liquidacion", pLiquidacion);
                        Motor.ValorParam(cmPar, "Procedencias", pProcedencias);
                        Motor.ValorParam(cmPar, "Esquemas", pEsquemas);
                        Motor.ValorParam(cmPar, "TipoConcepto", pTipoConcepto);
                        Motor.ValorParam(cmPar, "CargoTipo", pCargoTipo);

                        using (IDataReader dr = cmPar.ExecuteReader())
                        {
                            // Reset so the disbursement file gets its own header.
                            cantReg = 0;
                            // Configuration 6922 read as a comma list, with 0 as the default.
                            // Entries are compared whole and are not trimmed. With 01,05 a
                            // TIPOBANCO of 05 matches but 5 does not, and 01, 05 would contain "
                            // 05" with a leading space.
                            string[] banco = Motor.LeerConfiguracion(6922, "0").Split(',');
                            while (dr.Read())
                            {
                                cantReg += 1;
                                if (cantReg == 1 || cantReg % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Egresos - Fila: " + cantReg);

                                // The header skips column 3 (TIPOBANCO), because data lines use it
                                // only to choose the sign. That leaves seven names plus
                                // OBSERVACION.
                                if (cantReg == 1)
                                {
                                    sb.Clear();
                                    sb.Append(dr.GetName(0) + sSeparador);
                                    sb.Append(dr.GetName(1) + sSeparador);
                                    sb.Append(dr.GetName(2) + sSeparador);
                                    sb.Append(dr.GetName(4) + sSeparador);
                                    sb.Append(dr.GetName(5) + sSeparador);
                                    sb.Append(dr.GetName(6) + sSeparador);
                                    sb.Append(dr.GetName(7) + sSeparador);
                                    sb.Append("OBSERVACION");

                                    prcHerramientas3.GenerarNodoGuia(dr);
                                    prcHerramientas3.EscribirLinea(sb, true, false, 0);
                                }

                                sb.Clear();
                                sb.Append(dr.GetValue(0)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(1)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(2)?.ToString() + sSeparador);
                                // Read only for the sign test below; this value is not written to
                                // the line.
                                string tipoBanco = dr.GetValue(3).ToString();
                                sb.Append(dr.GetValue(4)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(5)?.ToString() + sSeparador);
                                // When the row's bank key is in the configured list, VALOR is
                                // parsed as a decimal and negated, so 120000 becomes -120000.
                                // Otherwise the value is written as the reader returns it. If
                                // decimal.Parse cannot read the text in the current culture, it
                                // throws and the run ends in the catch block.
                                sb.Append(banco.Contains(tipoBanco) ? (decimal.Parse(dr.GetValue(6).ToString()) * -1).ToString() + sSeparador : dr.GetValue(6)?.ToString() + sSeparador);
                                sb.Append(dr.GetValue(7)?.ToString() + sSeparador);

                                sb.Append(pObservacion);

                                // Same replacement rule, applied through the disbursement writer.
                                if (bCterEspeciales)
                                    sb = prcHerramientas3.ReemplazarCaracteresEspeciales(sb);

                                prcHerramientas3.GenerarNodoGuia(dr);
                                prcHerramientas3.EscribirLinea(sb, true, false, 0);
                            }
                        }
                    }
                    #endregion


                    #region Origenes de la LibranzaTNS
                    // Lines for concepts in collection ConceptoLibranzaTNS. The joins, mappings
                    // and grouping are the same as in the disbursement query, but DOCUMENTO is
                    // always the NIT-DV of the linked third party, whatever the type. The query
                    // runs on the same connection after the disbursement reader has been disposed.
                    using (IDbCommand cmPar2 = Motor.CrearCommand(cnBD))
                    {
                        cmPar2.CommandText = @"
                            SELECT
                                CODNOMINA,
                                CODTERCERO,
                                TERCERO,
                                TIPOBANCO,
                                CODBANCO,
                                CODCONCEPTOTNS CODCONCEPTO,
                                SUM(VALOR) VALOR,
                                DOCUMENTO
                            FROM (
                                SELECT
                                    L.CODNOMINA,
                                    L.TIPOCONCEPTO,
                                    CASE 
                                        WHEN L.TIPOCONCEPTO IN('D','A') THEN " + Motor.Sql.ConvChar("T.NIT " + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + " T.DV") + @"
                                        WHEN L.TIPOCONCEPTO IN('P','I') THEN " + Motor.Sql.ConvChar("EM.NUMDOCUMENTO") + @"
                                    END CODTERCERO,
                                    CASE 
                                        WHEN L.TIPOCONCEPTO IN('D','A') THEN T.TERCERO
                                        WHEN L.TIPOCONCEPTO IN('P','I') THEN EM.EMPLEADO
                                    END TERCERO,
                                    SUM(L.VALOR) VALOR,
                                    A1.CODENTRADA TIPOBANCO,
                                    A1.CODSALIDA CODBANCO,
                                    A3.CODSALIDA CODCONCEPTOTNS,
                                    " + Motor.Sql.ConvChar("T.NIT " + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + " T.DV") + @" DOCUMENTO
                                FROM LIQUIDACION_TCL L
                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                                LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA = L.CODNOMINA
                                INNER JOIN EMPLEADO_VIPP EM ON L.CODEMPLEADO = EM.CODEMPLEADO
                                INNER JOIN ESQUEMAGRUPODET_TCL E ON VD.CODESQUEMA = E.CODESQUEMA
                                INNER JOIN ESQUEMAGRUPO_TCL EG ON E.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO 
                                INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON L.CODPROCEDENCIA = GPD.CODPROCEDENCIA
                                INNER JOIN CARGOEMPRESA_TPP CE ON (CASE WHEN VD.CODENCARGO IS NOT NULL THEN VD.CODENCARGO ELSE VD.CODCARGOEMPRESA END) = CE.CODCARGOEMPRESA
                                INNER JOIN CARGO_TPP C ON C.CODCARGO = CE.CODCARGO
        
                                INNER JOIN COLECCIONCONCEPTO_TCL CC ON CC.CODCOLECCION = 'ConceptoLibranzaTNS' AND L.CODCONCEPTO = CC.CODCONCEPTO
                                INNER JOIN ALIASNUMERODET_TH A3 ON A3.CODALIASNUMERO='ConceptosTNS' AND L.CODCONCEPTO = A3.CODENTRADA
                                INNER JOIN ALIASNUMERODET_TH A2 ON A2.CODALIASNUMERO='ConceptoxBancoTNS' AND L.CODCONCEPTO = A2.CODENTRADA
                                INNER JOIN ALIASNUMERODET_TH A1 ON A1.CODALIASNUMERO='BancosTNS' AND A1.CODENTRADA = A2.CODSALIDA
    
                                WHERE L.TIPOCONCEPTO IN ('A','P','I','D')
                                    AND L.CODNOMINA = " + Motor.CrearParam(cmPar2, "Liquidacion") + @"
                                    AND E.CODESQUEMAGRUPO = " + Motor.CrearParam(cmPar2, "Esquemas") + @"
                                    AND GPD.CODGRUPOPROCEDENCIA = " + Motor.CrearParam(cmPar2, "Procedencias") + @"
                                    AND (L.TIPOCONCEPTO = " + Motor.CrearParam(cmPar2, "TipoConcepto") + " OR " + Motor.NombreParam("TipoConcepto") + @" = 'T')
                                    AND (C.CODCARGOTIPO = " + Motor.CrearParam(cmPar2, "CargoTipo") + " OR 9 = " + Motor.NombreParam("CargoTipo") + @")
        
                                GROUP BY 
                                    L.CODNOMINA,
                                    A1.CODSALIDA,
                                    A3.CODSALIDA,
                                    A1.CODENTRADA,
                                    T.NIT,
                                    T.DV,
                                    T.TERCERO,
                                    EM.NUMDOCUMENTO,
                                    EM.EMPLEADO,
                                    L.TIPOCONCEPTO
                            ) EGRESO
                            GROUP BY 
                                CODNOMINA,
                                CODTERCERO,
                                TERCERO,
                                CODBANCO,
                                CODCONCEPTOTNS,
                                TIPOBANCO,
                                DOCUMENTO
                        ";

                        // Same five bindings as the disbursement query, made on this command.
                        Motor.ValorParam(cmPar2, "Liquidacion", pLiquidacion);
                        Motor.ValorParam(cmPar2, "Procedencias", pProcedencias);
                        Motor.ValorParam(cmPar2, "Esquemas", pEsquemas);
                        Motor.ValorParam(cmPar2, "TipoConcepto", pTipoConcepto);
                        Motor.ValorParam(cmPar2, "CargoTipo", pCargoTipo);

                        using (IDataReader dr2 = cmPar2.ExecuteReader())
                        {
                            // Reset so this file gets its own header and progress count.
                            cantReg = 0;

                            // Progress messages reuse the disbursement wording, so the request
                            // message alone does not show which of the two queries is running.
                            while (dr2.Read())
                            {
                                //Aumenta Contador
                                cantReg += 1;
                                //Cada 500 Registros o si es el primero, muestra mensaje de progreso
                                if (cantReg == 1 || cantReg % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Egresos - Fila: " + cantReg);

                                // Same header layout as the disbursement file, again skipping
                                // TIPOBANCO.
                                if (cantReg == 1)
                                {
                                    sb.Clear();
                                    sb.Append(dr2.GetName(0) + sSeparador);
                                    sb.Append(dr2.GetName(1) + sSeparador);
                                    sb.Append(dr2.GetName(2) + sSeparador);
                                    sb.Append(dr2.GetName(4) + sSeparador);
                                    sb.Append(dr2.GetName(5) + sSeparador);
                                    sb.Append(dr2.GetName(6) + sSeparador);
                                    sb.Append(dr2.GetName(7) + sSeparador);
                                    sb.Append("OBSERVACION");

                                    prcHerramientas4.GenerarNodoGuia(dr2);
                                    prcHerramientas4.EscribirLinea(sb, true, false, 0);
                                }

                                sb.Clear();
                                sb.Append(dr2.GetValue(0)?.ToString() + sSeparador);
                                sb.Append(dr2.GetValue(1)?.ToString() + sSeparador);
                                sb.Append(dr2.GetValue(2)?.ToString() + sSeparador);
                                string tipoBanco = dr2.GetValue(3).ToString();
                                sb.Append(dr2.GetValue(4)?.ToString() + sSeparador);
                                sb.Append(dr2.GetValue(5)?.ToString() + sSeparador);
                                // Unlike the disbursement file, VALOR is written with the sign the
                                // query returns, and no bank list is consulted.
                                sb.Append(dr2.GetValue(6)?.ToString() + sSeparador);
                                sb.Append(dr2.GetValue(7)?.ToString() + sSeparador);

                                sb.Append(pObservacion);

                                // Same replacement rule, applied through this file's writer.
                                if (bCterEspeciales)
                                    sb = prcHerramientas4.ReemplazarCaracteresEspeciales(sb);

                                prcHerramientas4.GenerarNodoGuia(dr2);
                                prcHerramientas4.EscribirLinea(sb, true, false, 0);
                            }
                        }
                    }

                    #endregion

                    //Termina
                    prcHerramientas1.TerminarGeneracionArchivo();
                    // Every file is closed before any file is registered. Both steps run only when
                    // all five queries and all writes have succeeded.
                    prcHerramientas2.TerminarGeneracionArchivo();
                    prcHerramientas3.TerminarGeneracionArchivo();
                    prcHerramientas4.TerminarGeneracionArchivo();

                    // Registers each finished file on the request as csv, with its own code and
                    // base label: COMPC for the voucher file, PRESU for budget, EGREG for
                    // disbursement and LBRAN for the ConceptoLibranzaTNS file.
                    prcHerramientas1.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "csv", "COMPC", "BASE1");
                    prcHerramientas2.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "csv", "PRESU", "BASE2");
                    prcHerramientas3.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "csv", "EGREG", "BASE3");
                    prcHerramientas4.InsertarArchivoPlanoTipoArchivo(bArchivoBase, CodPeticion, "csv", "LBRAN", "BASE4");

                    //Actualiza Estado
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Generacion de Archivos Terminado");
                }
            }
            catch (Exception ex)
            {
                // By the time this runs, the using blocks have already disposed the connection and
                // any open reader. On this path the opened files are neither closed nor
                // registered.
                UtilHG.EventoCatch(ex);
                // Stores the full exception text, including the stack trace, as the Error state of
                // the request.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
        }

        /// <summary>
        /// Stores the parameter XML, the request code and the two flags, then marks the request as
        /// in process. It must run before Ejecutar, which reads all of this state.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            //Carga
            sParamXML = ParamXML;
            // Every later state change and the file registration use this code.
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            // The flags are copied into fields, because Ejecutar reads them from the fields and
            // not from these arguments.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            //BD
            bdPeticion = new PeticionBD(Motor);
            // Replaces the PeticionBD created in the constructor and records the Iniciando state
            // before any generation starts.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the value of the Param at position iIndex, counting from 0. The expected shape
        /// is a PeticionReporte element holding Params, whose Param children each have Cod,
        /// TipoDato and Valor. Only the first PeticionReporte is used. An index past the last Param
        /// gives a null node, and the next member access throws NullReferenceException.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal decCodParam;
            object oValorParam;
            string sTipoDato;

            // The document is loaded again on every call, so six parameter reads mean six parses
            // of the same text.
            XmlDocument docXml = new XmlDocument();
            docXml.LoadXml(sParamXML);

            XmlNode xNode = docXml.GetElementsByTagName("PeticionReporte")[0];
            // SelectSingleNode returns null when Params is missing, and the chained SelectNodes
            // call then throws.
            XmlNode xNodeParam = xNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal or this call throws. Its value is not part of the
            // result.
            decCodParam = decimal.Parse(xNodeParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xNodeParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // TipoDato F requires Valor in exactly four-digit year, slash, two-digit month, slash,
            // two-digit day form, or ParseExact throws FormatException. Any other type returns the
            // Valor text unchanged.
            if (sTipoDato == "F")
                oValorParam = DateTime.ParseExact(xNodeParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValorParam = xNodeParam.SelectSingleNode("Valor").InnerText.ToString();

            // Returns a string or a DateTime boxed as object; the caller converts either one with
            // ToString.
            return oValorParam;
        }

        /// <summary>
        /// Reads company name, payroll code, payroll name and scheme group joined by hyphens, for
        /// example EMP-101-NOM-ESQ. The two filter values are embedded through Motor.Sql.Cadena
        /// rather than bound as parameters. The company name comes from a subquery on EMPRESA_TPP,
        /// which has to yield a single value. The grouping gives one row per payroll and scheme
        /// group combination.
        /// </summary>
        public string ObtenerObservacion()
        {
            string sql = @"
                SELECT 
                    (SELECT EMPRESA FROM EMPRESA_TPP) " + Motor.Sql.Concat() + @" '-' " + Motor.Sql.Concat() + @" L.CODNOMINA " + Motor.Sql.Concat() + @" '-' " + Motor.Sql.Concat() + @" PL.NOMINA " + Motor.Sql.Concat() + @" '-' " + Motor.Sql.Concat() + @" EG.ESQUEMAGRUPO OBSERVACION
                FROM LIQUIDACION_TCL L
                INNER JOIN PROCESOLIQUIDACION_TCL PL ON PL.CODNOMINA = L.CODNOMINA
                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.VINCULACIONDET = L.VINCULACIONDET
                INNER JOIN ESQUEMAGRUPODET_TCL E ON VD.CODESQUEMA = E.CODESQUEMA
                INNER JOIN ESQUEMAGRUPO_TCL EG ON E.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO 
                INNER JOIN GRUPOPROCEDENCIADET_TCL GPD ON L.CODPROCEDENCIA = GPD.CODPROCEDENCIA
                WHERE L.CODNOMINA = " + Motor.Sql.Cadena(pLiquidacion) + " AND E.CODESQUEMAGRUPO = " + Motor.Sql.Cadena(pEsquemas) + @"
                GROUP BY
                    L.CODNOMINA, 
                    PL.NOMINA,
                    EG.ESQUEMAGRUPO
            ";

            // LeerEscalar's result is converted with ToString, and that text becomes the first
            // part of pObservacion.
            return Motor.LeerEscalar(sql).ToString();
        }
    }
}
