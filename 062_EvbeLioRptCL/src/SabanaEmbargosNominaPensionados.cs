/*
 * Builds a comma-delimited flat file of pension payroll garnishments (embargos) for one payroll
 * and one cost-center prefix, and records the outcome on a request row. The caller first runs
 * Inicializar, which stores the parameter XML, the request code and the special-character and
 * base-file flags, and marks the request as in process. Ejecutar then opens a connection and
 * writes a header line produced by a constant query. Next it runs the detail query with values
 * that ResultadoParametro pulls from that XML, and writes one line per result row through
 * HerramientasReportes. On success the file is closed, stored as TXT and the request marked
 * finished; any exception marks the request as Error with the exception text.
 */
#region

using System;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

#endregion

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos so a runner can drive it through Inicializar and then Ejecutar;
    /// commands and connections are built from the inherited Motor.
    /// </summary>
    public class SabanaEmbargosNominaPensionados : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// File-writing helper; within Ejecutar it is called in the order
        /// inicializarGeneracionArchivo, EscribirLinea per line, TerminarGeneracionArchivo, then
        /// InsertarArchivoPlano.
        /// </summary>
        private readonly HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field rather than a local so the finally block in Ejecutar can reach it.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG funcion;
        /// <summary>
        /// Request identifier set only by Inicializar; every state change in Ejecutar uses it, so
        /// running Ejecutar without Inicializar reports against the default 0.
        /// </summary>
        private long CodPeticion;

        // Para los datos 
        private string sParamXML = "";
        /// <summary>
        /// Copied from Inicializar; when true, the header line and every detail line pass through
        /// ReemplazarCaracteresEspeciales, and the returned builder replaces sbLinea before
        /// writing.
        /// </summary>
        private bool bCterEspeciales = false;
        /// <summary>
        /// Also copied from Inicializar and forwarded both to inicializarGeneracionArchivo and to
        /// InsertarArchivoPlano, so it must be set before Ejecutar starts.
        /// </summary>
        private bool bArchivoBase = false;

        /// <summary>
        /// Only creates helpers over the inherited Motor; no connection is opened here, because
        /// Ejecutar opens a fresh one on each run.
        /// </summary>
        public SabanaEmbargosNominaPensionados(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            funcion = new UtilHG();
        }

        /// <summary>
        /// Takes and ignores a single object argument, which matches single-object callback
        /// delegates such as ParameterizedThreadStart or WaitCallback, then runs the same export as
        /// the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole export in one pass: header, optional detail, file close and storage, then
        /// the state change. An exception anywhere goes to the catch block. That includes parameter
        /// XML failures raised inside ResultadoParametro while the detail command is prepared. In
        /// that case TerminarGeneracionArchivo and InsertarArchivoPlano are skipped and the request
        /// ends in Error.
        /// </summary>
        public void Ejecutar()
        {
            // The request name and the file name are the same literal. cDelimitador goes between
            // fields but not after the last one, so each detail line holds 59 fields separated by
            // 58 commas.
            const string cPeticion = "SabanaEmbargosNominaPensionados", cNombreArchivo = "SabanaEmbargosNominaPensionados", cDelimitador = ",";
            // A single builder is reused for every line and cleared before each row is appended.
            StringBuilder sbLinea = new StringBuilder();
            try
            {
                // Comenzamos
                using (cnBD = Motor.CrearConnection())
                {
                    // One open connection serves both the header command and the detail command;
                    // the surrounding using disposes it when both are done.
                    cnBD.Open();

                    // Must come before any EscribirLinea call, and it receives the base-file flag
                    // that Inicializar stored.
                    prcHerramientas.inicializarGeneracionArchivo(cPeticion, cNombreArchivo, bArchivoBase);

                    // Serves as a flag: only the exact value ERROR is tested, and that value
                    // decides whether the detail query runs.
                    string cError = "";
                    // Creamos encabezado
                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        // Oracle-style constant query over dual that returns one row. Its
                        // Encabezado column holds the 59 header names joined by commas, in the
                        // same order the detail loop writes its fields. TELEFONO and CORREO each
                        // appear twice, first for the pensioner and then for the beneficiary.
                        cmd.CommandText = @" Select 'NUEVO_PENSIONADO,'||'TIPO_PENSIONADO,'||'NUMVINCULACION,'||'TIPO_DOCUMENTO_PENSIONADO,'||'NUMDOCUMENTO PENSIONADO,'||'NOMBRE PENSIONADO,'||'GENERO_PENSIONADO,'||'TELEFONO,'||'CORREO,'||'TIPO_DE_VINCULACION,'||'TIPO_DOCUMENTO_BENEFICIARIO,'||'NUMDOCUMENTO_BENEFICIARIO,'||'NOMBRE_DEL_BENEFICIARIO,'||'GENERO_BENEFICIARIO,'||'FECHA_NACIMIENTO_BENEFICIARIO,'||'PARENTESCO,'||'PORCENTAJE_PARTICIPACION,'||'TELEFONO,'||'CORREO,'||'TIPO_DOCUMENTO_REPRESENTANTE,'||'NUMDOCUMENTO REPRESENTANTE,'||'NOMBRE_REPRESENTANTE,'||'FECHA_FALLECIMIENTO,'||'FECHA_RETIRO_NOMINA,'||'VALOR_MESADA,'||'ESTADO_PRESTACION,'||'CODENTIDAD,'||'ENTIDAD,'||'CODPRESTACION,'||'PRESTACION,'||'TIPOTRAMITE,'||'NUMERO_DE_RESOLUCION,'||'FECHA_RESOLUCION,'||'NUMERO_OFICIO_DEL_EMBARGO,'||'FECHA_OFICIO_DEL_EMBARGO,'||'NOMBRE_DEL_JUZGADO,'||'NUMERO_CUENTA_DEPOSITO_JUDICIAL,'||'NUMERO_PROCESO,'||'TIPO_DOCUMENTO_DEMANDANTE,'||'NUMERO_DOCUMENTO_DEMANDANTE,'||'NOMBRES_DEMANDANTE,'||'APELLIDOS_DEMANDANTE,'||'NUMERO_CUENTA_BANCARIA_DEMANDANTE,'||'TIPO_CUENTA,'||'NOMBRE_DEL_BANCO,'||'FECHA_DEL_EMBARGO,'||'FECHA_INICIO,'||'CIUDAD,'||'TIPO_EMBARGO,'||'SUBTIPO_EMBARGO,'||'FECHA_DESEMBARGO,'||'NO_OFICIO_DESEMBARGO,'||'FECHA_OFICIO_DESEMBARGO,'||'FECHA_FIN_DE_LA_NOVEDAD_DE_EMBARGO,'||'FECHA_REGISTRO,'||'CAPITAL_LIMITE,'||'VALOR_ACUMULADO,'||'NUMERO_DE_PAGOS_EFECTUADOS,'||'VALOR_DESCONTADO_MENSUAL' Encabezado From dual";
                        cmd.Connection = cnBD;
                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            // dual yields a single row, so this loop writes exactly one header
                            // line.
                            while (dr.Read())
                            {
                                // If the header text contains ERROR anywhere, the detail section
                                // is skipped. The file then holds only this line, and it is still
                                // closed, stored and marked finished.
                                if (dr["Encabezado"].ToString().IndexOf("ERROR") != -1)
                                {
                                    cError = "ERROR";
                                }
                                sbLinea.Clear();
                                sbLinea.Append(dr["Encabezado"]);
                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                // Called with the current reader row just before each
                                // EscribirLinea, here and in the detail loop alike.
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                            }
                        }
                    }
                    // Detail rows are written only when the header check did not set ERROR.
                    if (cError != "ERROR")
                    {
                        // Join structure: LIQ takes liquidation rows of the requested payroll that
                        // point to a periodic novelty, and NPF keeps only novelties with CODORIGEN
                        // 2 and links them to the garnishment EMBF. The court, type and subtype of
                        // the garnishment are inner joins, while account type, demandant document
                        // type, bank and city are optional. The vinculación, its state and
                        // category, the detail VD matched by the liquidation base's
                        // VINCULACIONDET, the benefit type, the cost center and its city are all
                        // inner joins. A liquidation row lacking any of them is dropped.
                        using (IDbCommand cmd = Motor.CrearCommand())
                        {
                            // Computed columns: NUEVO_PENSIONADO maps state 1 to S, 2 to N and
                            // anything else to null. Each name is NOMBRE1, an optional NOMBRE2,
                            // APELLIDO1 and APELLIDO2, each trimmed and joined by spaces; the
                            // outer TRIM drops the trailing space, so ANA, null, RUIZ, null gives
                            // ANA RUIZ. NO_PAGOS_EFECTUADOS divides the accumulated value by this
                            // payroll's discount, so 1050000 / 300000 = 3.5 rounds to 4. A zero
                            // discount becomes null through NULLIF, so the field prints empty and
                            // no division by zero is raised.
                            cmd.CommandText = @"
                            SELECT
                                CASE WHEN PE.CODESTADOPENSIONADO = 1 THEN 'S' ELSE CASE WHEN PE.CODESTADOPENSIONADO = 2 THEN 'N' ELSE NULL END END NUEVO_PENSIONADO,
                                VC.VINCULACIONCATEGORIA TIPO_PEN,
                                V.NUMVINCULACION,
                                --PENSIONADO
                                TDP.TIPODOCUMENTO TDOC_PEN,
                                PEN.NUMDOCUMENTO DOC_PEN,
                                TRIM(
                                    TRIM(COALESCE(PEN.NOMBRE1, '')) ||
                                    CASE WHEN PEN.NOMBRE2 IS NOT NULL THEN ' ' || TRIM(COALESCE(PEN.NOMBRE2, '')) ELSE '' END || ' ' ||
                                    TRIM(COALESCE(PEN.APELLIDO1, '')) || ' ' ||
                                    TRIM(COALESCE(PEN.APELLIDO2, ''))
                                ) AS NOMBRE_PEN,
                                PEN.SEXO GENERO_PEN,
                                PEN.TELEFONO TELEFONO_PEN,
                                PEN.EMAIL CORREO_PEN,
                                VT.VINCULACIONTIPO TIPO_VINCULACION_PEN,
                                --BENEFICIARIO
                                TDB.TIPODOCUMENTO TDOC_BEN,
                                BEN.NUMDOCUMENTO DOC_BEN,
                                TRIM(
                                    TRIM(COALESCE(BEN.NOMBRE1, '')) ||
                                    CASE WHEN BEN.NOMBRE2 IS NOT NULL THEN ' ' || TRIM(COALESCE(BEN.NOMBRE2, '')) ELSE '' END || ' ' ||
                                    TRIM(COALESCE(BEN.APELLIDO1, '')) || ' ' ||
                                    TRIM(COALESCE(BEN.APELLIDO2, ''))
                                ) AS NOMBRE_BEN,
                                BEN.SEXO GENERO_BEN,
                                BEN.FECHANACIMIENTO FEC_NAC_BEN,
                                PAB.PARENTESCO PARENTESCO_BEN,
                                BENP.PORCENTAJEPARTICIPACION PORCENTAJE_BEN,
                                BEN.TELEFONO TELEFONO_BEN,
                                BEN.EMAIL CORREO_BEN,
                                --REPRESENTANTE
                                TDR.TIPODOCUMENTO TDOC_REP,
                                REP.DOC_REP,
                                UPPER(REP.NOM_REP) NOM_REP,
                                --
                                V.RETIROFECHA FECHA_FALLECIMIENTO,
                                V.RETIROFECHALIQ FEC_RETIRO_NOMINA,
                                VDMAX.BASICO VALOR_MESADA,
                                VE.VINCULACIONESTADO ESTADO_PRESTACION,
                                VD.CODCENTROCOSTO CODENTIDAD,
                                CIU.CIUDAD ENTIDAD,
                                PSN.CODPRESTACION,
                                TPR.TIPOPRESTACION PRESTACION,
                                TT.TIPOTRAMITE,
                                PE.NUMACTOADMINISTRATIVO NO_RESOLUCION,
                                PE.FECHAACTOADMINISTRATIVO FEC_RESOLUCION,
                                --EMBARGOS
                                EMBF.NUMEROOFICIO NO_OFICIO_EMBARGO,
                                EMBF.FECHAOFICIO FEC_OFICIO_EMBARGO,
                                TERF.TERCERO NOMBRE_JUZGADO,
                                EMBF.CODJUZGADO NO_CUENTA_DEPOSITO_JUDICIAL,
                                EMBF.PROCESO NO_PROCESO,
                                TDD.TIPODOCUMENTO TDOC_DEMANDANTE,
                                EMBF.NUMDOCDEMANDANTE DOC_DEMANDANTE,
                                EMBF.NOMBRESDEMANDANTE NOMBRES_DEMANDANTE,
                                EMBF.APELLIDOSDEMANDANTE APELLIDOS_DEMANDANTE,
                                EMBF.NUMEROCUENTA NO_CUENTA_DEMANDANTE,
                                CT.CUENTATIPO TIPO_CUENTA,
                                BE.BANCO NOMBRE_BANCO,
                                EMBF.FECHAEMBARGO FEC_EMBARGO,
                                NPF.FECHAINICIAL FEC_INICIO,
                                CE.CIUDAD,
                                ETF.EMBARGOTIPO TIPO_EMBARGO,
                                ESTF.EMBARGOSUBTIPO SUBTIPO_EMBARGO,
                                EMBF.FECHADESEMBARGO FEC_DESEMBARGO,
                                EMBF.NUMERODESEMBARGO NO_OFICIO_DESEMBARGO,
                                EMBF.FECHAOFICIODESEMBARGO FEC_OFICIO_DESEMBARGO,
                                NPF.FECHAFINAL FEC_FIN_NOV_EMBARGO,
                                EMBF.FECHARADICADO FECHA_REGISTRO,
                                EMBF.VALORTOTAL CAPITAL_LIMITE,
                                EMBF.VALORACUMULADO VALOR_ACUMULADO,
                                ROUND(EMBF.VALORACUMULADO/NULLIF(LIQ.VALOR, 0), 0) NO_PAGOS_EFECTUADOS,
                                LIQ.VALOR VALOR_DESCONTADO_MENSUAL,
                                LIQ.CODCONCEPTO CONCEPTO
                            FROM LIQUIDACIONBASE_TCL LB
                            INNER JOIN (
                                SELECT 
                                    L.NUMVINCULACION,
                                    L.CODNOMINA,
                                    L.SECUENCIANOVPERIODICA,
                                    L.CODCONCEPTO,
                                    L.VALOR
                                FROM LIQUIDACION_TCL L
                                WHERE L.CODNOMINA = " + Motor.CrearParam(cmd,"CodNomina") + @"
                                AND L.SECUENCIANOVPERIODICA IS NOT NULL
                            ) LIQ ON LB.NUMVINCULACION = LIQ.NUMVINCULACION
                            --EMBARGOS
                            INNER JOIN NOVPERIODICA_TFM NPF ON LIQ.SECUENCIANOVPERIODICA = NPF.CODNOVPERIODICA AND NPF.CODORIGEN = 2
                            INNER JOIN EMBARGO_TFM EMBF ON NPF.DETORIGEN = EMBF.CODEMBARGO
                            INNER JOIN TERCEROS_TFM TERF ON EMBF.CODJUZGADO = TERF.CODTERCERO
                            INNER JOIN EMBARGOTIPO_TFM ETF ON EMBF.CODEMBARGOTIPO = ETF.CODEMBARGOTIPO
                            INNER JOIN EMBARGOSUBTIPO_TFM ESTF ON EMBF.CODEMBARGOSUBTIPO = ESTF.CODEMBARGOSUBTIPO
                            LEFT JOIN CUENTATIPO_TPP CT ON EMBF.TIPOCUENTA = CT.CODCUENTATIPO
                            LEFT JOIN TIPODOCUMENTO_TPP TDD ON EMBF.DEMANDANTETIPO = TDD.CODTIPODOCUMENTO
                            LEFT JOIN BANCO_TH BE ON EMBF.CODBANCO = BE.CODBANCO
                            LEFT JOIN CIUDAD_TH CE ON EMBF.CODCIUDAD = CE.CODCIUDAD
                            --
                            INNER JOIN VINCULACION_TPP V ON LB.NUMVINCULACION = V.NUMVINCULACION
                            INNER JOIN VINCULACIONESTADO_TPP VE ON V.CODVINCULACIONESTADO = VE.CODVINCULACIONESTADO
                            INNER JOIN VINCULACIONCATEGORIA_TPP VC ON V.CODVINCULACIONCATEGORIA = VC.CODVINCULACIONCATEGORIA
                            INNER JOIN VINCULACIONDET_TPP VD ON LB.NUMVINCULACION = VD.NUMVINCULACION AND LB.VINCULACIONDET = VD.VINCULACIONDET
                            INNER JOIN TIPOPRESTACION_TPP TPR ON VD.CODNIVELCONTRATACION = TPR.CODTIPOPRESTACION
                            INNER JOIN CENTROCOSTO_TPP CC ON VD.CODCENTROCOSTO = CC.CODCENTROCOSTO
                            INNER JOIN CIUDAD_TH CIU ON CC.CODCIUDAD = CIU.CODCIUDAD
                            INNER JOIN (
                                SELECT 
                                    NUMVINCULACION, 
                                    VINCULACIONDET, 
                                    BASICO
                                FROM VINCULACIONDET_TPP
                                WHERE (NUMVINCULACION, VINCULACIONDET) IN (
                                    SELECT NUMVINCULACION, MAX(VINCULACIONDET)
                                    FROM VINCULACIONDET_TPP
                                    GROUP BY NUMVINCULACION
                                )
                            ) VDMAX ON V.NUMVINCULACION = VDMAX.NUMVINCULACION
                            INNER JOIN VINCULACIONTIPO_TPP VT ON VD.CODVINCULACIONTIPO = VT.CODVINCULACIONTIPO
                            INNER JOIN PENSIONADO_TPP PE ON V.NUMVINCULACION = PE.NUMVINCULACION AND V.CODEMPLEADO = PE.CODEMPLEADO
                            INNER JOIN PENSION_TPP PSN ON PE.CODPENSION = PSN.CODPENSION
                            LEFT JOIN TIPOTRAMITE_TPE TT ON PSN.CODTIPOTRAMITE = TT.CODTIPOTRAMITE
                            --PEN BEN REP
                            LEFT JOIN EMPLEADO_TPP PEN ON PE.CODCAUSANTE = PEN.CODEMPLEADO
                            LEFT JOIN EMPLEADO_TPP BEN ON PE.CODEMPLEADO = BEN.CODEMPLEADO AND PE.CODPENSIONADOTIPO = 2 AND PE.CODEMPLEADO != PE.CODCAUSANTE
                            LEFT JOIN PENSIONADO_TPP BENP ON BEN.CODEMPLEADO = BENP.CODEMPLEADO AND BENP.CODPENSIONADOTIPO = 2 AND BENP.CODEMPLEADO != BENP.CODCAUSANTE
                            LEFT JOIN PARENTESCO_TPP PAB ON BENP.CODPARENTESCO = PAB.CODPARENTESCO
                            LEFT JOIN (
                                SELECT 
                                    RL.NUMVINCULACION,
                                    RL.NOM_REP,
                                    RL.CODTIPODOCUMENTO,
                                    RL.DOC_REP,
                                    RL.CODESTADO,
                                    RL.ESTADO
                                FROM VINCULACION_TPP V2
                                LEFT JOIN ( 
                                    SELECT 
                                        PR.NUMVINCULACION,
                                        TRIM(
                                            TRIM(COALESCE(PR.NOMBRE1, '')) ||
                                            CASE WHEN PR.NOMBRE2 IS NOT NULL THEN ' ' || TRIM(COALESCE(PR.NOMBRE2, '')) ELSE '' END || ' ' ||
                                            TRIM(COALESCE(PR.APELLIDO1, '')) || ' ' ||
                                            TRIM(COALESCE(PR.APELLIDO2, ''))
                                        ) AS NOM_REP,
                                        PR.CODTIPODOCUMENTO,
                                        PR.NUMERODOCUMENTO DOC_REP,
                                        PR.CODESTADO,
                                        CASE WHEN PR.CODESTADO IS NOT NULL THEN 
                                            CASE WHEN PR.CODESTADO = 1 THEN 
                                                'Activo' ELSE CASE WHEN PR.CODESTADO = 2 THEN 
                                                    'Inactivo' ELSE NULL END
                                                        END
                                                            END ESTADO
                                    FROM PENSIONADOREPRESENTANTE_TPP PR
                                ) RL ON V2.NUMVINCULACION = RL.NUMVINCULACION
                                GROUP BY RL.NUMVINCULACION, RL.NOM_REP, RL.CODTIPODOCUMENTO, RL.DOC_REP, RL.CODESTADO, RL.ESTADO
                            ) REP ON V.NUMVINCULACION = REP.NUMVINCULACION
                            INNER JOIN TIPODOCUMENTO_TPP TDP ON PEN.CODTIPODOCUMENTO = TDP.CODTIPODOCUMENTO
                            LEFT JOIN TIPODOCUMENTO_TPP TDB ON BEN.CODTIPODOCUMENTO = TDB.CODTIPODOCUMENTO
                            LEFT JOIN TIPODOCUMENTO_TPP TDR ON REP.CODTIPODOCUMENTO = TDR.CODTIPODOCUMENTO
                            WHERE LB.CODNOMINA = " + Motor.CrearParam(cmd,"CodNomina") + @"
                            AND VD.CODCENTROCOSTO LIKE " + Motor.CrearParam(cmd,"CodCentroCosto") + Motor.Sql.Concat() + @"'%'                                
                            GROUP BY 
                                CASE WHEN PE.CODESTADOPENSIONADO = 1 THEN 'S' ELSE CASE WHEN PE.CODESTADOPENSIONADO = 2 THEN 'N' ELSE NULL END END,
                                VC.VINCULACIONCATEGORIA,
                                V.NUMVINCULACION,
                                --PENSIONADO
                                TDP.TIPODOCUMENTO,
                                PEN.NUMDOCUMENTO,
                                TRIM(
                                    TRIM(COALESCE(PEN.NOMBRE1, '')) ||
                                    CASE WHEN PEN.NOMBRE2 IS NOT NULL THEN ' ' || TRIM(COALESCE(PEN.NOMBRE2, '')) ELSE '' END || ' ' ||
                                    TRIM(COALESCE(PEN.APELLIDO1, '')) || ' ' ||
                                    TRIM(COALESCE(PEN.APELLIDO2, ''))
                                ),
                                PEN.SEXO,
                                PEN.TELEFONO,
                                PEN.EMAIL,
                                VT.VINCULACIONTIPO,
                                --BENEFICIARIO
                                TDB.TIPODOCUMENTO,
                                BEN.NUMDOCUMENTO,
                                TRIM(
                                    TRIM(COALESCE(BEN.NOMBRE1, '')) ||
                                    CASE WHEN BEN.NOMBRE2 IS NOT NULL THEN ' ' || TRIM(COALESCE(BEN.NOMBRE2, '')) ELSE '' END || ' ' ||
                                    TRIM(COALESCE(BEN.APELLIDO1, '')) || ' ' ||
                                    TRIM(COALESCE(BEN.APELLIDO2, ''))
                                ),
                                BEN.SEXO,
                                BEN.FECHANACIMIENTO,
                                PAB.PARENTESCO,
                                BENP.PORCENTAJEPARTICIPACION,
                                BEN.TELEFONO,
                                BEN.EMAIL,
                                --REPRESENTANTE
                                TDR.TIPODOCUMENTO,
                                REP.DOC_REP,
                                UPPER(REP.NOM_REP),
                                --
                                V.RETIROFECHA,
                                V.RETIROFECHALIQ,
                                VDMAX.BASICO,
                                VE.VINCULACIONESTADO,
                                VD.CODCENTROCOSTO,
                                CIU.CIUDAD,
                                PSN.CODPRESTACION,
                                TPR.TIPOPRESTACION,
                                TT.TIPOTRAMITE,
                                PE.NUMACTOADMINISTRATIVO,
                                PE.FECHAACTOADMINISTRATIVO,
                                --EMBARGOS
                                EMBF.NUMEROOFICIO,
                                EMBF.FECHAOFICIO,
                                TERF.TERCERO,
                                EMBF.CODJUZGADO,
                                EMBF.PROCESO,
                                TDD.TIPODOCUMENTO,
                                EMBF.NUMDOCDEMANDANTE,
                                EMBF.NOMBRESDEMANDANTE,
                                EMBF.APELLIDOSDEMANDANTE,
                                EMBF.NUMEROCUENTA,
                                CT.CUENTATIPO,
                                BE.BANCO,
                                EMBF.FECHAEMBARGO,
                                NPF.FECHAINICIAL,
                                CE.CIUDAD,
                                ETF.EMBARGOTIPO,
                                ESTF.EMBARGOSUBTIPO,
                                EMBF.FECHADESEMBARGO,
                                EMBF.NUMERODESEMBARGO,
                                EMBF.FECHAOFICIODESEMBARGO,
                                NPF.FECHAFINAL,
                                EMBF.FECHARADICADO,
                                EMBF.VALORTOTAL,
                                EMBF.VALORACUMULADO,
                                EMBF.VALORACUMULADO/NULLIF(LIQ.VALOR, 0),
                                LIQ.VALOR,
                                LIQ.CODCONCEPTO";
                            // Both CodNomina placeholders in the text use the same parameter name
                            // and receive this one value, read from the first Param node of the
                            // request XML. The value is a string unless that node's TipoDato is F,
                            // in which case it is a DateTime.
                            Motor.ValorParam(cmd, "CodNomina", ResultadoParametro(0));
                            // The second Param node is compared with LIKE against the detail's
                            // cost-center code, with % appended, so it acts as a prefix: 01
                            // selects 01, 0105 and 01A but not 101.
                            Motor.ValorParam(cmd, "CodCentroCosto", ResultadoParametro(1));
                            cmd.Connection = cnBD;
                            // Each row takes VALOR_MESADA from VDMAX, the BASICO of the highest
                            // VINCULACIONDET of the vinculación, which can differ from the VD row
                            // that supplies entity and benefit type. Pensioner data comes from the
                            // employee named in CODCAUSANTE, and its document type is an inner
                            // join, so rows without that employee or type are dropped. Beneficiary
                            // columns are filled only when the pensioner row has CODPENSIONADOTIPO
                            // 2 and an employee other than the causante; otherwise they stay
                            // empty.
                            using (IDataReader dr = cmd.ExecuteReader())
                            {
                                // REP groups representative rows by all their columns to collapse
                                // exact duplicates, yet a vinculación with two different
                                // representatives still yields two lines. The outer GROUP BY lists
                                // every selected expression, so it acts as a DISTINCT over joins
                                // that repeat rows. Because LIQ.CODCONCEPTO is part of that
                                // grouping, discounts under different concepts stay on separate
                                // lines.
                                while (dr.Read())
                                {
                                    // Cleared first so nothing from the header or the previous row
                                    // remains.
                                    sbLinea.Clear();
                                    // Fields follow the header's order. A database null arrives as
                                    // DBNull, whose ToString is empty, which leaves an empty field
                                    // between two commas. Dates and numbers are formatted by
                                    // ToString under the thread's current culture.
                                    sbLinea.Append(dr["NUEVO_PENSIONADO"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["TIPO_PEN"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["NUMVINCULACION"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["TDOC_PEN"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["DOC_PEN"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["NOMBRE_PEN"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["GENERO_PEN"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["TELEFONO_PEN"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["CORREO_PEN"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["TIPO_VINCULACION_PEN"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["TDOC_BEN"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["DOC_BEN"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["NOMBRE_BEN"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["GENERO_BEN"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["FEC_NAC_BEN"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["PARENTESCO_BEN"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["PORCENTAJE_BEN"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["TELEFONO_BEN"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["CORREO_BEN"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["TDOC_REP"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["DOC_REP"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["NOM_REP"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["FECHA_FALLECIMIENTO"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["FEC_RETIRO_NOMINA"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["VALOR_MESADA"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["ESTADO_PRESTACION"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["CODENTIDAD"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["ENTIDAD"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["CODPRESTACION"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["PRESTACION"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["TIPOTRAMITE"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["NO_RESOLUCION"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["FEC_RESOLUCION"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["NO_OFICIO_EMBARGO"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["FEC_OFICIO_EMBARGO"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["NOMBRE_JUZGADO"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["NO_CUENTA_DEPOSITO_JUDICIAL"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["NO_PROCESO"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["TDOC_DEMANDANTE"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["DOC_DEMANDANTE"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["NOMBRES_DEMANDANTE"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["APELLIDOS_DEMANDANTE"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["NO_CUENTA_DEMANDANTE"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["TIPO_CUENTA"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["NOMBRE_BANCO"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["FEC_EMBARGO"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["FEC_INICIO"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["CIUDAD"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["TIPO_EMBARGO"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["SUBTIPO_EMBARGO"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["FEC_DESEMBARGO"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["NO_OFICIO_DESEMBARGO"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["FEC_OFICIO_DESEMBARGO"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["FEC_FIN_NOV_EMBARGO"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["FECHA_REGISTRO"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["CAPITAL_LIMITE"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["VALOR_ACUMULADO"]?.ToString() + cDelimitador);
                                    sbLinea.Append(dr["NO_PAGOS_EFECTUADOS"]?.ToString() + cDelimitador);
                                    // The last field gets no delimiter, so the line does not end
                                    // in a comma.
                                    sbLinea.Append(dr["VALOR_DESCONTADO_MENSUAL"]);
                                    if (bCterEspeciales)
                                        sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                    prcHerramientas.GenerarNodoGuia(dr);
                                    prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                                }
                            }
                        }
                    }
                }
                // Reached after both sections whenever no exception occurred, even when the detail
                // query was skipped or returned no rows, so an empty result still produces a
                // header-only file. The file is finished before it is stored with the request code
                // and the TXT type.
                prcHerramientas.TerminarGeneracionArchivo();
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                // The request becomes Terminado only after the file has been stored.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (Exception ex)
            {
                // The exception is logged first. The request is then set to Error, with the full
                // exception text, stack trace included, as its message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Must run before Ejecutar. It stores the parameter XML that ResultadoParametro parses
        /// later, the request code and the two flags, then records the request as Proceso with the
        /// message Iniciando....
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            // These b-prefixed fields are the ones Ejecutar reads.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // A new PeticionBD replaces the one made in the constructor, and Ejecutar's state
            // changes go through this instance.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the Valor of the iIndex-th Param under Params of the first PeticionReporte
        /// element, and parses sParamXML again on every call; index 0 feeds CodNomina and index 1
        /// CodCentroCosto. An empty or malformed sParamXML throws from LoadXml. A missing element,
        /// or an index past the last Param (which gives a null node), ends in a
        /// NullReferenceException. Ejecutar's catch turns any of these into an Error state.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object dValor;
            string sTipoDato;
            XmlDocument oXmlDoc = new XmlDocument();
            oXmlDoc.LoadXml(sParamXML);
            XmlNode XmlPeticionReporte = oXmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode XmlParam = XmlPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must be present and must parse as a decimal, otherwise this call throws.
            iCod = decimal.Parse(XmlParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = XmlParam.SelectSingleNode("TipoDato").InnerText.ToString();
            // TipoDato F means Valor is a date in yyyy/MM/dd form. Because the provider is null,
            // the slashes in the format stand for the current culture's date separator.
            if (sTipoDato == "F")
                dValor = DateTime.ParseExact(XmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                dValor = XmlParam.SelectSingleNode("Valor").InnerText.ToString();
            // For any other TipoDato, Valor's text is returned unchanged as a string.
            return dValor;
        }
    }
}
