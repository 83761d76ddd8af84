/*
 * Builds a comma-separated report of suspended pension records and hands it to the request tooling
 * as a flat file. The caller first runs Inicializar, which stores the request XML, the request
 * code and two output flags and marks the request as in process. Ejecutar then opens one
 * connection, writes a fixed header row and, unless the header text contains ERROR, writes one
 * line per row of a large parameterised query. The query filters come from ResultadoParametro,
 * which reads the Param nodes of the stored XML by position. Each line is written through
 * HerramientasReportes, and the request ends in the Terminado state or, on any exception, in the
 * Error state with the exception text.
 */
using System;
using System.Text;
using System.Data;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Report job built on BaseBD, whose Motor supplies the connections, commands and parameters
    /// used here, and exposed through IArchivosPLanos. Per-request state lives in fields: request
    /// code, parameter XML, flags and connection. Inicializar therefore has to run before Ejecutar,
    /// and two Ejecutar calls running at once on one instance would both assign the same cnBD
    /// field.
    /// </summary>
    public class SabanaSuspensionesPensionados : EVROLIN.HG.BD.BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
        /// <summary>
        /// Herramientas
        /// </summary>
        EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;

        /// <summary>
        /// Conecction a BD
        /// </summary>
        IDbConnection cnBD;

        /// <summary>
        /// PeticionBD
        /// </summary>
        EVROLIN.HG.BD.PeticionBD bdPeticion;

        EVROLIN.HG.Comun.UtilHG funcion;

        /// <summary>
        /// Codigo de PeticionReporte
        /// </summary>
        long CodPeticion;

        /// <summary>
        /// CaracteresEspeciales
        /// </summary>
        bool bCterEspeciales;

        /// <summary>
        /// ArchivoBase
        /// </summary>
        bool bArchivoBase;

        /// <summary>
        /// Request parameter XML stored by Inicializar and parsed again by every ResultadoParametro
        /// call. It must hold a PeticionReporte element whose Params child lists Param nodes with
        /// Cod, TipoDato and Valor children, in the order the body query binds them: cost centre,
        /// first and last vinculación, start and end date.
        /// </summary>
        string sParamXML = "";

        /// <summary>
        /// Passes the engine to BaseBD and builds the report helper, the request-state helper and
        /// the utility object from this.Motor, so all of them share one engine. No connection is
        /// opened here; Ejecutar creates and opens one per run. The PeticionBD made here is
        /// replaced again in Inicializar.
        /// </summary>
        public SabanaSuspensionesPensionados(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new EVROLIN.HG.Proceso.HerramientasReportes(this.Motor);
            bdPeticion = new EVROLIN.HG.BD.PeticionBD(this.Motor);
            funcion = new EVROLIN.HG.Comun.UtilHG();
        }

        /// <summary>
        /// The object argument is not read; this overload has the one-object-parameter shape of
        /// thread-start and thread-pool callbacks, and it simply runs the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Generates the whole file in one pass: open the connection, start the file, write the
        /// header, write the body rows if the header passed its check, then finish the file, store
        /// it against CodPeticion and mark the request finished. An exception at any point in that
        /// sequence, including one from ResultadoParametro or from the file helpers, skips the
        /// remaining steps and marks the request as Error instead.
        /// </summary>
        public void Ejecutar()
        {
            // Folder and file name passed to inicializarGeneracionArchivo; both are the same fixed
            // text for this report.
            string Ruta = "SabanaSuspensionesPensionados";
            string Nombre = "SabanaSuspensionesPensionados";
            // Appended after each body field except the last, so the 56 fields of a line get 55
            // separators. The header row does not use it; its commas are part of the SQL literal.
            string separador = ",";

            // One builder is reused for every line. It is cleared before each row, and it is
            // replaced by whatever ReemplazarCaracteresEspeciales returns when special-character
            // replacement is on.
            StringBuilder sb = new StringBuilder();


            // Everything from opening the connection to setting the finished state sits inside
            // this try, so a failure at any step goes to the catch and the Error state and does
            // not leave the request marked as in process.
            try
            {
                // Only the header check sets this to ERROR; any other value lets the body query
                // run.
                string retorno = "";

                // The connection is kept in the cnBD field so the finally block can still reach
                // it. The using disposes it at the end of the block, whether the block ends
                // normally or by an exception.
                using (cnBD = this.Motor.CrearConnection())
                {
                // Opened once and shared by the header and body commands, which each attach it
                // through their Connection property before executing.
                cnBD.Open();

                // Must run before any EscribirLinea call. bArchivoBase, set in Inicializar, is
                // passed here and again to InsertarArchivoPlano, so both steps see the same flag.
                prcHerramientas.inicializarGeneracionArchivo(Ruta, Nombre, bArchivoBase);

                // Encabezado
                using (IDbCommand dbCmd = this.Motor.CrearCommand())
                {

                    // Returns one row with a single column, Encabezado, made by concatenating
                    // fixed literals that each end in a comma except the last one. Selecting from
                    // dual yields exactly one row. The 56 names line up by position with the 56
                    // fields written for each body row, so adding, removing or reordering a body
                    // column means changing this literal at the same position.
                    dbCmd.CommandText = @" Select'PENSIONADO_NUEVO,'||'TIPO_PENSIONADO,'||'VINCULACIÓN,'||'CODPENSION,'||'CODPRESTACION,'||'CODENTIDAD,'||'ENTIDAD,'||'TIPO_DOCUMENTO_PENSIONADO,'||'NUMDOCUMENTO_PENSIONADO,'||'PENSIONADO,'||'TELEFONO,'||'CORREO,'||'TIPO_VINCULACION,'||'CODREGIMEN_PENSION,'||'REGIMEN,'||'SUBTIPO_PRESTACION,'||'TIPO_TRAAMITE,'||'RESOLUCION,'||'FECHA_RESOLUCION,'||'DEPARTAMENTO,'||'TIPO_DOCUMENTO_REPRESENTANTE,'||'NUMDOCUMENTOREPRESENTANTE,'||'REPRESENTANTE,'||'TIPO_DOCUMENTO_BENEFICIARIO,'||'NUMDOCUMENTOBENEFICIARIO,'||'BENEFICIARIO,'||'GENERO_BENEFICIARIO,'||'FECHA_NACIMIENTO_BENEFICIARIO,'||'EDAD_BENEFICIARIO,'||'PARENTESCO_DOCENTE_FALLECIDO,'||'PORCENTAJE_PARTICIPACION,'||'VALOR_MESADA,'||'CODCRONOGRAMA,'||'TIPO_SUSPENSION,'||'FECHA_SUSPENSION,'||'FECHAINICIAL_LIQUIDACION,'||'FECHA_ULTIMO_CERTIFICADO_ESCOLARIDAD,'||'FECHA_ULTIMA_ACTUALIZACION_DDOCUMENTO_IDENTIDAD,'||'FECHA_ULTIMA_SUPERVIVENCIA,'||'FECHA_VENCIMIENTO_ULTIMO_DOCUMENTO_SUPERVICENCIA,'||'PORCENTAJE_INVALIDEZ,'||'FECHA_DICTAMEN_VALORACION,'||'FECHA_VENCIMIENTO_VALORACION,'||'NOMBRE_ENTIDAD_MEDICA,'||'NUMERO_MESADAS_SUSPENDIDAS,'||'NUMERO_COMPROBANTE,'||'PERIODO,'||'ESTADO,'||'El_VALOR_A_RECUPERAR_EN_CASO_DE_MAYOR_VALOR_PAGADO,'||'FECHAS_INICIO_MESADA_RECUPERAR,'||'FECHAS_FIN_MESADA_RECUPERAR,'||'SITIO_PAGO,'||'BANCO,'||'TIPO_CUENTA,'||'NUMERO_CUENTA,'||'SUCURSAL' Encabezado From dual";

                    // The header command gets the open connection before ExecuteReader; without it
                    // the reader cannot run.
                    dbCmd.Connection = cnBD;

                    // Each row read here becomes one output line. With the single-row query above,
                    // that is exactly one line, written before any body line.
                    using (IDataReader reader = dbCmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {

                            // Flags the run when the header text contains ERROR anywhere, because
                            // IndexOf finds the substring at any position: a value such as
                            // 'X_ERROR,' would match. The flag does not stop this header line from
                            // being written, but it skips the whole body query below.
                            if (!(reader["Encabezado"].ToString().IndexOf("ERROR") == -1))
                            {
                                retorno = "ERROR";
                            }
                            sb.Clear();
                            // The header value is appended raw, without CampoCsv, so the commas
                            // inside it become the column boundaries.
                            sb.Append(reader["Encabezado"]);

                            // When Inicializar turned the flag on, sb is reassigned to the builder
                            // the helper returns, so the later Clear and Append calls work on that
                            // builder.
                            if (this.bCterEspeciales)
                                sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                            // Called with the live reader for each written line, header and body
                            // alike, and before EscribirLinea for that line; the body loop repeats
                            // the same call pair.
                            prcHerramientas.GenerarNodoGuia(reader);
                            prcHerramientas.EscribirLinea(sb, true, false, 0); //Se cambio a false para reporte digitador Hoja1.



                        }
                    }

                }



                // The body runs only when the header check did not set ERROR. If it is skipped,
                // execution still reaches TerminarGeneracionArchivo, InsertarArchivoPlano and the
                // Terminado state, so the stored file then holds only the header line.
                if (retorno != "ERROR")
                {
                    // Cuerpo
                    using (IDbCommand dbCmd = this.Motor.CrearCommand())
                    {

                        // Body query over VINCULACIONDET_TPP details with TIPOREG 2 and a
                        // situation code other than 1, whose cost centre begins with CentroCosto
                        // and whose NUMVINCULACION and FECHAINI fall inclusively within the given
                        // ranges. SUS and BAN are INNER JOINs, so a detail without a match in both
                        // is dropped. GROUP BY repeats every selected expression to merge the
                        // identical rows that one-to-many joins such as LIQUIDACIONBASE_TCL
                        // multiply. Any new selected column must be added there too, and to the
                        // header literal at the same position.
                        dbCmd.CommandText = $@"
                              SELECT
                                    --EM.CODEMPLEADO,
                                    CASE WHEN PE.CODESTADOPENSIONADO = 1 THEN 'S' ELSE CASE WHEN PE.CODESTADOPENSIONADO = 2 THEN 'N' ELSE NULL END END PENSIONADO_NUEVO,
                                    VC.VINCULACIONCATEGORIA,
                                    VD.CODSITUACIONLABORAL,
                                    VD.NUMVINCULACION VINCULACION,
                                    PE.CODPENSION,
                                    P.CODPRESTACION,
                                    VD.CODCENTROCOSTO CODENTIDAD,
                                    CIU.CIUDAD ENTIDAD,
                                    --PENSIONADO
                                    TDP.TIPODOCUMENTO TIPO_DOCUMENTO_PENSIONADO,
                                    PEN.NUMDOCUMENTO NUMDOCUMENTO_PENSIONADO,
                                    TRIM(
                                        TRIM(COALESCE(PEN.NOMBRE1, '')) ||
                                        CASE WHEN PEN.NOMBRE2 IS NOT NULL THEN ' ' || TRIM(COALESCE(PEN.NOMBRE2, '')) ELSE '' END || ' ' ||
                                        TRIM(COALESCE(PEN.APELLIDO1, '')) || ' ' ||
                                        TRIM(COALESCE(PEN.APELLIDO2, ''))
                                    ) AS NOMBRE_PENSIONADO,
                                    CASE WHEN EM.TELEFONO IS NOT NULL THEN EM.TELEFONO ELSE EM.MOVIL END TELEFONO_PENSIONADO,
                                    EM.EMAIL CORREO_PENSIONADO,
                                    VT.VINCULACIONTIPO TIPO_DE_VINCULACION,
                                    DO.REGIMENPENSIONES CODREGIMEN_PENSION,
                                    RGP.REGIMENPENSIONES REGIMEN,
                                    TP.TIPOPRESTACION SUBTIPO_PRESTACION,
                                    TT.TIPOTRAMITE TIPO_TRAMITE,
                                    PE.NUMACTOADMINISTRATIVO RESOLUCION,
                                    PE.FECHAACTOADMINISTRATIVO FECHA_RESOLUCION,
                                    DEP.DEPARTAMENTO,
                                    --REPRESENTANTE
                                    TDR.TIPODOCUMENTO TIPO_DOCUMENTO_REPRESENTANTE,
                                    REP.DOC_REP NUMDOCUMENTO_REPRESENTANTE,
                                    REP.NOM_REP NOMBRE_REPRESENTANTE,
                                    --BENEFICIARIO
                                    TDB.TIPODOCUMENTO TIPO_DOCUMENTO_BENEFICIARIO,
                                    BEN.NUMDOCUMENTO NUMDOCUMENTO_BENEFICIARIO,
                                    TRIM(
                                        TRIM(COALESCE(BEN.NOMBRE1, '')) ||
                                        CASE WHEN BEN.NOMBRE2 IS NOT NULL THEN ' ' || TRIM(COALESCE(BEN.NOMBRE2, '')) ELSE '' END || ' ' ||
                                        TRIM(COALESCE(BEN.APELLIDO1, '')) || ' ' ||
                                        TRIM(COALESCE(BEN.APELLIDO2, ''))
                                    ) AS NOMBRE_BENEFICIARIO,
                                    CASE WHEN PE.CODPENSIONADOTIPO = 2 THEN SEX.SEXO ELSE NULL END GENERO_BENEFICIARIO,
                                    CASE WHEN PE.CODPENSIONADOTIPO = 2 THEN EM.FECHANACIMIENTO ELSE NULL END FECHA_NACIMIENTO_BENEFICIARIO,
                                    CASE WHEN PE.CODPENSIONADOTIPO = 2 THEN TRUNC(MONTHS_BETWEEN(SYSDATE, EM.FECHANACIMIENTO) / 12) ELSE NULL END EDAD_BENEFICIARIO,
                                    CASE WHEN PE.CODPENSIONADOTIPO = 2 THEN PAR.PARENTESCO ELSE NULL END PARENTESCO_CON_DOCENTE_FALL,
                                    PE.PORCENTAJEPARTICIPACION PORCENTAJE_PARTICIPACION,
                                    SUS.VALOR_MESADA,
                                    SUS.COD_CRONOGRAMA_PAGO,
                                    SUS.TIPO_SUSPENSION,
                                    SUS.FECHA_SUSPENSION,
                                    SUS.FECHA_INICIAL_LIQUIDACION,
                                    SUS.FEC_ULT_CERT_ESCOLARIDAD,
                                    SUS.FEC_ULT_ACT_DOC_IDEN,
                                    SUS.FEC_ULT_SUPERVIVENCIA,
                                    SUS.FEC_VEN_ULT_DOC_SUPERVI,
                                    SUS.PORCENTAJE_INVALIDEZ,
                                    SUS.FECHA_DICTAMEN_VALORACION,
                                    SUS.FEC_VEN_VALORACION,
                                    SUS.NOMBRE_ENTIDAD_MEDICA,
                                    REPLACE(TO_CHAR(SUS.NUMERO_MESADAS_SUSPENDIDAS),',','.') NUMERO_MESADAS_SUSPENDIDAS,
                                    TO_CHAR(SUS.NUMERO_COMPROBANTE) NUMERO_COMPROBANTE,
                                    SUS.PERIODO,
                                    SUS.ESTADO,
                                    BAN.VALOR_RECUPERAR,
                                    BAN.FECHA_INICIO_MESADA_RECUPERAR,
                                    BAN.FECHA_FIN_MESADA_RECUPERAR,
                                    BAN.SITIO_PAGO,
                                    BAN.BANCO,
                                    BAN.TIPO_CUENTA,
                                    BAN.NUMERO_CUENTA,
                                    BAN.SUCURSAL_BANCO
                                    FROM VINCULACIONDET_TPP VD 
                                    LEFT JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION = VD.NUMVINCULACION 
                                    LEFT JOIN VINCULACION_TPP V ON VD.NUMVINCULACION = V.NUMVINCULACION
                                    LEFT JOIN VINCULACIONCATEGORIA_TPP VC ON V.CODVINCULACIONCATEGORIA = VC.CODVINCULACIONCATEGORIA
                                    INNER JOIN VINCULACIONTIPO_TPP VT ON VD.CODVINCULACIONTIPO = VT.CODVINCULACIONTIPO
                                    LEFT JOIN EMPLEADO_TPP EM ON V.CODEMPLEADO = EM.CODEMPLEADO
                                    LEFT JOIN PENSIONADO_TPP PE ON VD.NUMVINCULACION = PE.NUMVINCULACION
                                    LEFT JOIN PENSION_TPP P ON PE.CODPENSION = P.CODPENSION
                                    LEFT JOIN TIPOPRESTACION_TPP TP ON PE.CODPENSIONTIPO = TP.CODTIPOPRESTACION
                                    INNER JOIN CENTROCOSTO_TPP CC ON VD.CODCENTROCOSTO = CC.CODCENTROCOSTO
                                    INNER JOIN CIUDAD_TH CIU ON CC.CODCIUDAD = CIU.CODCIUDAD
                                    INNER JOIN DEPARTAMENTO_TH DEP ON CIU.CODDEPARTAMENTO = DEP.CODDEPARTAMENTO
                                    LEFT JOIN SEXO_TPP SEX ON EM.SEXO = SEX.CODSEXO
                                    INNER JOIN (
                                                WITH LatestNomina AS (
                                                SELECT 
                                                    VD.NUMVINCULACION,
                                                    LB.CODNOMINA,
                                                    VD.CODSITUACIONLABORAL,
                                                    VD.FECHAINI,
                                                    VD.CODCENTROCOSTO,
                                                    VD.BASICO,
                                                    LBP.CODCRONOGRAMATEXTO,
                                                    VD.FECHAINI AS FECHA_SUSPENSION,
                                                    VD.FECHAINILIQ AS FECHA_INICIAL_LIQUIDACION,
                                                    PD.FECHAFIN,
                                                    PD.FECHAULTIMACARGA,
                                                    PD.FECHAPROXIMAACTUALIZACION,
                                                    PD.PORCENTAJEINVALIDEZ,
                                                    PD.FECHAVALORACION,
                                                    PD.CODENTIDADSALUDPENSIONADO,
                                                    ESP.UT,
                                                    LBV.CONSECUTIVO,
                                                    VE.VINCULACIONESTADO,
                                                    ROW_NUMBER() OVER (PARTITION BY VD.NUMVINCULACION ORDER BY LB.CODNOMINA DESC NULLS LAST) AS RN  -- Asegura que el registro más reciente tenga RN = 1
                                                FROM VINCULACIONDET_TPP VD   
                                                LEFT JOIN LIQUIDACIONBASE_TCL LB ON VD.NUMVINCULACION = LB.NUMVINCULACION AND VD.TIPOREG = 2
                                                LEFT JOIN LIQUIDACIONBASE_VCL LBV ON LB.NUMVINCULACION = LBV.NUMVINCULACION AND LB.CODNOMINA = LBV.CODNOMINA
                                                LEFT JOIN VINCULACION_TPP V ON LB.NUMVINCULACION = V.NUMVINCULACION
                                                LEFT JOIN VINCULACIONESTADO_TPP VE ON V.CODVINCULACIONESTADO = VE.CODVINCULACIONESTADO
                                                LEFT JOIN LIQUIDACIONBASEPROCESO_TCL LBP ON LB.NUMVINCULACION = LBP.NUMVINCULACION AND LB.CODNOMINA = LBP.CODNOMINA
                                                LEFT JOIN PENSIONDOCUMENTO_TPP PD ON VD.NUMVINCULACION = PD.NUMVINCULACION
                                                LEFT JOIN ENTIDADSALUDPENSIONADO_TPP ESP ON PD.CODENTIDADSALUDPENSIONADO = ESP.CODENTIDADSALUDPENSIONADO 
                                                WHERE VD.CODSITUACIONLABORAL IS NOT NULL
                                                AND VD.TIPOREG = 2
                                            )
                                            SELECT 
                                                L.NUMVINCULACION,
                                                L.CODNOMINA,
                                                L.FECHAINI,
                                                L.CODCENTROCOSTO,
                                                L.BASICO AS VALOR_MESADA,
                                                L.CODCRONOGRAMATEXTO AS COD_CRONOGRAMA_PAGO,
                                                CASE 
                                                    WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) IS NOT NULL
                                                    THEN EVROLIN.SITUACIONLABORAL
                                                    ELSE NULL 
                                                END AS TIPO_SUSPENSION,
                                                L.FECHA_SUSPENSION,
                                                L.FECHA_INICIAL_LIQUIDACION,
                                                CASE 
                                                    WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) LIKE '%FUE%'
                                                    THEN L.FECHAPROXIMAACTUALIZACION
                                                    ELSE NULL 
                                                END AS FEC_ULT_CERT_ESCOLARIDAD,
                                                CASE 
                                                    WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) LIKE '%FAD%'
                                                    THEN L.FECHAULTIMACARGA
                                                    ELSE NULL 
                                                END AS FEC_ULT_ACT_DOC_IDEN,
                                                CASE 
                                                    WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) LIKE '%FUS%'
                                                    THEN L.FECHAULTIMACARGA
                                                    ELSE NULL 
                                                END AS FEC_ULT_SUPERVIVENCIA,
                                                CASE 
                                                    WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) LIKE '%FVS%'
                                                    THEN L.FECHAPROXIMAACTUALIZACION
                                                    ELSE NULL 
                                                END AS FEC_VEN_ULT_DOC_SUPERVI,
                                                CASE 
                                                    WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) LIKE '%PDI%'
                                                    THEN L.PORCENTAJEINVALIDEZ
                                                    ELSE NULL 
                                                END AS PORCENTAJE_INVALIDEZ,
                                                CASE 
                                                    WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) LIKE '%FDV%'
                                                    THEN L.FECHAVALORACION
                                                    ELSE NULL 
                                                END AS FECHA_DICTAMEN_VALORACION,
                                                CASE 
                                                    WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) LIKE '%FVV%'
                                                    THEN L.FECHAPROXIMAACTUALIZACION
                                                    ELSE NULL 
                                                END AS FEC_VEN_VALORACION,
                                                CASE 
                                                    WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) LIKE '%NEM%'
                                                    THEN L.UT
                                                    ELSE NULL 
                                                END AS NOMBRE_ENTIDAD_MEDICA,
                                                CASE 
                                                    WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) LIKE '%NMS%'
                                                    THEN CEIL(MONTHS_BETWEEN(SYSDATE, L.FECHAINI))
                                                    ELSE NULL 
                                                END AS NUMERO_MESADAS_SUSPENDIDAS,
                                                CASE 
                                                    WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) LIKE '%NDCO%'
                                                    THEN L.CONSECUTIVO
                                                    ELSE NULL 
                                                END AS NUMERO_COMPROBANTE,
                                                CASE 
                                                    WHEN L.RN = 1 
                                                    THEN L.CODNOMINA
                                                    ELSE NULL 
                                                END AS PERIODO,
                                                CASE 
                                                    WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) LIKE '%EST%'
                                                    THEN L.VINCULACIONESTADO
                                                    ELSE NULL 
                                                END AS ESTADO
                                            FROM LatestNomina L
                                            INNER JOIN SITUACIONLABORAL_TPP EVROLIN ON L.CODSITUACIONLABORAL = EVROLIN.CODSITUACIONLABORAL
                                            WHERE L.CODSITUACIONLABORAL IS NOT NULL
                                            AND L.RN = 1
                                        ) SUS ON VD.NUMVINCULACION = SUS.NUMVINCULACION AND VD.CODCENTROCOSTO = SUS.CODCENTROCOSTO
                                    INNER JOIN (
                                        SELECT
                                            VD.NUMVINCULACION,
                                            LB.CODNOMINA,
                                            VD.CODCENTROCOSTO,
                                            LMAX.FECHA_MAX ULTIMA_FECHA,
                                            CASE WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) LIKE '%VRM%'
                                                THEN VLRU.VALOR
                                                    ELSE NULL END VALOR_RECUPERAR,
                                            CASE WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) LIKE '%FMR%'
                                                THEN VD.FECHAINI
                                                    ELSE NULL END FECHA_INICIO_MESADA_RECUPERAR,
                                            CASE WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) LIKE '%FMR%'
                                                THEN VLRU.FECHA
                                                    ELSE NULL END FECHA_FIN_MESADA_RECUPERAR,        
                                            CASE WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) LIKE '%SDP%'
                                                THEN CIU.CIUDAD
                                                    ELSE NULL END SITIO_PAGO,
                                            CASE WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) LIKE '%BNC%'
                                                THEN B.BANCO
                                                    ELSE NULL END BANCO,
                                            CASE WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) LIKE '%TDC%'
                                                THEN CT.CUENTATIPO
                                                    ELSE NULL END TIPO_CUENTA,
                                            CASE WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) LIKE '%NDC%'
                                                AND CB.CODESTADOCUENTABANCARIA = 1
                                                THEN CB.NUMCUENTA
                                                    ELSE NULL END NUMERO_CUENTA,
                                            CASE WHEN ALIASNUMERO_FRH('SABSUSNOMPEN', EVROLIN.CODSITUACIONLABORAL) LIKE '%SUC%'
                                                THEN BS.BANCOSUCURSAL
                                                    ELSE NULL END SUCURSAL_BANCO
                                        FROM VINCULACIONDET_TPP VD 
                                        LEFT JOIN LIQUIDACIONBASE_TCL LB ON VD.NUMVINCULACION = LB.NUMVINCULACION 
                                        LEFT JOIN LIQUIDACION_TCL L ON LB.NUMVINCULACION = L.NUMVINCULACION AND LB.CODNOMINA = L.CODNOMINA
                                        LEFT JOIN VINCULACION_TPP V ON LB.NUMVINCULACION = V.NUMVINCULACION
                                        INNER JOIN SITUACIONLABORAL_TPP EVROLIN ON VD.CODSITUACIONLABORAL = EVROLIN.CODSITUACIONLABORAL
                                        LEFT JOIN CUENTASBANCARIAS_TPP CB ON LB.NUMVINCULACION = CB.NUMVINCULACION
                                        LEFT JOIN CIUDAD_TH CIU ON CB.CODCIUDAD = CIU.CODCIUDAD
                                        LEFT JOIN BANCO_TH B ON CB.CODBANCO = B.CODBANCO
                                        LEFT JOIN BANCOSUCURSAL_TH BS ON CB.CODBANCOSUCURSAL = BS.CODBANCOSUCURSAL AND CB.CODBANCO = BS.CODBANCO
                                        LEFT JOIN CUENTATIPO_TPP CT ON CB.CODCUENTATIPO = CT.CODCUENTATIPO
                                        LEFT JOIN (
                                            SELECT
                                                LB2.NUMVINCULACION,
                                                LB2.CODNOMINA,
                                                VD2.CODCENTROCOSTO,
                                                MAX(L2.FECHA) AS FECHA_MAX
                                            FROM VINCULACIONDET_TPP VD2
                                            LEFT JOIN LIQUIDACIONBASE_TCL LB2 ON LB2.NUMVINCULACION = VD2.NUMVINCULACION AND LB2.VINCULACIONDET = VD2.VINCULACIONDET AND VD2.TIPOREG = 2
                                            LEFT JOIN LIQUIDACION_TCL L2 ON LB2.NUMVINCULACION = L2.NUMVINCULACION AND LB2.CODNOMINA = L2.CODNOMINA
                                            GROUP BY LB2.NUMVINCULACION, LB2.CODNOMINA, VD2.CODCENTROCOSTO
                                        )LMAX ON VD.NUMVINCULACION = LMAX.NUMVINCULACION AND VD.CODCENTROCOSTO = LMAX.CODCENTROCOSTO
                                        LEFT JOIN(
                                            SELECT 
                                                L.NUMVINCULACION,
                                                L.VALOR,
                                                L.FECHA
                                            FROM LIQUIDACION_TCL L
                                            WHERE L.CLASECONCEPTO = 'RI' AND TIPOCONCEPTO = 'D'
                                        )VLRU ON VD.NUMVINCULACION = VLRU.NUMVINCULACION AND VLRU.FECHA BETWEEN {Motor.CrearParam(dbCmd, "FechaIni")} AND {Motor.CrearParam(dbCmd, "FechaFin")}
                                            WHERE VD.TIPOREG = 2  
                                        ) BAN ON SUS.NUMVINCULACION = BAN.NUMVINCULACION AND VD.CODCENTROCOSTO = BAN.CODCENTROCOSTO
                                        LEFT JOIN DOCENTE_TPP DO ON V.NUMVINCULACION = DO.NUMVINCULACION
                                        LEFT JOIN PARENTESCO_TPP PAR ON PE.CODPARENTESCO = PAR.CODPARENTESCO
                                        LEFT JOIN TIPOTRAMITE_TPE TT ON P.CODTIPOTRAMITE = TT.CODTIPOTRAMITE
                                        LEFT JOIN REGIMENPENSIONES_TPP RGP ON DO.REGIMENPENSIONES = RGP.CODREGIMENPENSIONES
                                        LEFT JOIN EMPLEADO_TPP PEN ON PE.CODCAUSANTE = PEN.CODEMPLEADO
                                        LEFT JOIN EMPLEADO_TPP BEN ON PE.CODEMPLEADO = BEN.CODEMPLEADO AND PE.CODPENSIONADOTIPO = 2 AND PE.CODEMPLEADO != PE.CODCAUSANTE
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
                                        LEFT JOIN TIPODOCUMENTO_TPP TDP ON PEN.CODTIPODOCUMENTO = TDP.CODTIPODOCUMENTO
                                        LEFT JOIN TIPODOCUMENTO_TPP TDB ON BEN.CODTIPODOCUMENTO = TDB.CODTIPODOCUMENTO
                                        LEFT JOIN TIPODOCUMENTO_TPP TDR ON REP.CODTIPODOCUMENTO = TDR.CODTIPODOCUMENTO
                                WHERE VD.CODCENTROCOSTO LIKE {Motor.CrearParam(dbCmd, "CentroCosto")}{Motor.Sql.Concat()}'%' AND VD.TIPOREG = 2 AND VD.NUMVINCULACION BETWEEN {Motor.CrearParam(dbCmd, "VinculacionInicial")} AND {Motor.CrearParam(dbCmd, "VinculacionFinal")}
                                AND VD.FECHAINI BETWEEN {Motor.CrearParam(dbCmd, "FechaIni")} AND {Motor.CrearParam(dbCmd, "FechaFin")}
                                AND VD.CODSITUACIONLABORAL != 1
                                      GROUP BY 
                                        VD.NUMVINCULACION,
                                        CASE WHEN PE.CODESTADOPENSIONADO = 1 THEN 'S' ELSE CASE WHEN PE.CODESTADOPENSIONADO = 2 THEN 'N' ELSE NULL END END,
                                        VC.VINCULACIONCATEGORIA,
                                        VD.CODSITUACIONLABORAL,
                                        V.NUMVINCULACION ,
                                        PE.CODPENSION,
                                        P.CODPRESTACION,
                                        VD.CODCENTROCOSTO,
                                        CIU.CIUDAD,
                                        --PENSIONADO
                                        TDP.TIPODOCUMENTO,
                                        PEN.NUMDOCUMENTO,
                                        TRIM(
                                            TRIM(COALESCE(PEN.NOMBRE1, '')) ||
                                            CASE WHEN PEN.NOMBRE2 IS NOT NULL THEN ' ' || TRIM(COALESCE(PEN.NOMBRE2, '')) ELSE '' END || ' ' ||
                                            TRIM(COALESCE(PEN.APELLIDO1, '')) || ' ' ||
                                            TRIM(COALESCE(PEN.APELLIDO2, ''))
                                        ),
                                        CASE WHEN EM.TELEFONO IS NOT NULL THEN EM.TELEFONO ELSE EM.MOVIL END,
                                        EM.EMAIL,
                                        VT.VINCULACIONTIPO,
                                        DO.REGIMENPENSIONES,
                                        RGP.REGIMENPENSIONES,
                                        TP.TIPOPRESTACION,
                                        TT.TIPOTRAMITE,
                                        PE.NUMACTOADMINISTRATIVO,
                                        PE.FECHAACTOADMINISTRATIVO,
                                        DEP.DEPARTAMENTO,
                                        --REPRESENTANTE
                                        TDR.TIPODOCUMENTO,
                                        REP.DOC_REP,
                                        REP.NOM_REP,
                                        --BENEFICIARIO
                                        TDB.TIPODOCUMENTO,
                                        BEN.NUMDOCUMENTO,
                                        TRIM(
                                            TRIM(COALESCE(BEN.NOMBRE1, '')) ||
                                            CASE WHEN BEN.NOMBRE2 IS NOT NULL THEN ' ' || TRIM(COALESCE(BEN.NOMBRE2, '')) ELSE '' END || ' ' ||
                                            TRIM(COALESCE(BEN.APELLIDO1, '')) || ' ' ||
                                            TRIM(COALESCE(BEN.APELLIDO2, ''))
                                        ),
                                        CASE WHEN PE.CODPENSIONADOTIPO = 2 THEN SEX.SEXO ELSE NULL END,
                                        CASE WHEN PE.CODPENSIONADOTIPO = 2 THEN EM.FECHANACIMIENTO ELSE NULL END ,
                                        CASE WHEN PE.CODPENSIONADOTIPO = 2 THEN TRUNC(MONTHS_BETWEEN(SYSDATE, EM.FECHANACIMIENTO) / 12) ELSE NULL END,
                                        CASE WHEN PE.CODPENSIONADOTIPO = 2 THEN PAR.PARENTESCO ELSE NULL END,
                                        PE.PORCENTAJEPARTICIPACION,
                                        SUS.VALOR_MESADA,
                                        SUS.COD_CRONOGRAMA_PAGO,
                                        SUS.TIPO_SUSPENSION,
                                        SUS.FECHA_SUSPENSION,
                                        SUS.FECHA_INICIAL_LIQUIDACION,
                                        SUS.FEC_ULT_CERT_ESCOLARIDAD,
                                        SUS.FEC_ULT_ACT_DOC_IDEN,
                                        SUS.FEC_ULT_SUPERVIVENCIA,
                                        SUS.FEC_VEN_ULT_DOC_SUPERVI,
                                        SUS.PORCENTAJE_INVALIDEZ,
                                        SUS.FECHA_DICTAMEN_VALORACION,
                                        SUS.FEC_VEN_VALORACION,
                                        SUS.NOMBRE_ENTIDAD_MEDICA,
                                        SUS.NUMERO_MESADAS_SUSPENDIDAS,
                                        SUS.NUMERO_COMPROBANTE,
                                        SUS.PERIODO,
                                        SUS.ESTADO,
                                        BAN.VALOR_RECUPERAR,
                                        BAN.FECHA_INICIO_MESADA_RECUPERAR,
                                        BAN.FECHA_FIN_MESADA_RECUPERAR,
                                        BAN.SITIO_PAGO,
                                        BAN.BANCO,
                                        BAN.TIPO_CUENTA,
                                        BAN.NUMERO_CUENTA,
                                        BAN.SUCURSAL_BANCO";

                        // Values are taken by position from the request XML: Param 0 is the
                        // cost-centre prefix, 1 and 2 are the vinculación bounds, and 3 and 4 are
                        // the date bounds. CrearParam was called while the SQL text was built, and
                        // the values are assigned here under the same names.
                        Motor.ValorParam(dbCmd, "CentroCosto", this.ResultadoParametro(0));
                        // VinculacionInicial and VinculacionFinal bound NUMVINCULACION with
                        // BETWEEN, so both ends are included. They arrive as strings unless the
                        // XML marks them with TipoDato F.
                        Motor.ValorParam(dbCmd, "VinculacionInicial", this.ResultadoParametro(1));
                        Motor.ValorParam(dbCmd, "VinculacionFinal", this.ResultadoParametro(2));
                        // FechaIni and FechaFin appear twice in the SQL: once for the detail row's
                        // FECHAINI and once for the FECHA of the recovery rows in BAN, so one date
                        // window governs both.
                        Motor.ValorParam(dbCmd, "FechaIni", this.ResultadoParametro(3));
                        Motor.ValorParam(dbCmd, "FechaFin", this.ResultadoParametro(4));

                        // The body command uses the same open connection as the header command.
                        dbCmd.Connection = cnBD;

                        // Each row is turned into one line and written before the next row is
                        // read.
                        using (IDataReader reader = dbCmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Cleared so each line starts empty. The fields then follow the
                                // header order, each value passed through CampoCsv and followed by
                                // separador. PENSIONADO_NUEVO is 'S' for CODESTADOPENSIONADO 1,
                                // 'N' for 2, and null otherwise.
                                sb.Clear();
                                // Campos
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["PENSIONADO_NUEVO"]) + separador);
                                // Header and body are matched only by position, not by name: this
                                // VINCULACIONCATEGORIA value sits under the header's
                                // TIPO_PENSIONADO slot. It is the category text reached through
                                // VINCULACION_TPP by LEFT JOINs, so it is null when no category
                                // matches.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["VINCULACIONCATEGORIA"]) + separador);
                                // VINCULACION is VD.NUMVINCULACION, the key that SUS and BAN join
                                // on and that the VinculacionInicial and VinculacionFinal
                                // parameters bound.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["VINCULACION"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["CODPENSION"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["CODPRESTACION"]) + separador);
                                // CODENTIDAD is the detail's cost-centre code, the value matched
                                // against the CentroCosto prefix. ENTIDAD on the next line is the
                                // city of that cost centre, reached by INNER JOINs, so a cost
                                // centre without a city or department row drops the record.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["CODENTIDAD"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["ENTIDAD"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["TIPO_DOCUMENTO_PENSIONADO"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["NUMDOCUMENTO_PENSIONADO"]) + separador);
                                // NOMBRE_PENSIONADO is built from the causante's EMPLEADO_TPP row
                                // (PE.CODCAUSANTE). Each part is trimmed, NOMBRE2 and its space
                                // are added only when NOMBRE2 is not null, and the outer TRIM
                                // removes spaces left by missing surnames. For the parts 'A',
                                // null, 'B', null the text is 'A' + '' + ' ' + 'B' + ' ' + '' = 'A
                                // B ', which trims to 'A B'.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["NOMBRE_PENSIONADO"]) + separador);
                                // TELEFONO_PENSIONADO is EM.TELEFONO when that is not null and
                                // EM.MOVIL otherwise. EM is the employee of the vinculación,
                                // joined through V.CODEMPLEADO, not the causante used for the
                                // name.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["TELEFONO_PENSIONADO"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["CORREO_PENSIONADO"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["TIPO_DE_VINCULACION"]) + separador);
                                // CODREGIMEN_PENSION comes from DOCENTE_TPP and REGIMEN is its
                                // description from REGIMENPENSIONES_TPP; both are null when the
                                // vinculación has no docente row.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["CODREGIMEN_PENSION"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["REGIMEN"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["SUBTIPO_PRESTACION"]) + separador);
                                // TIPO_TRAMITE comes from the pension's CODTIPOTRAMITE through
                                // PENSION_TPP, so it is null when the pensioner row has no linked
                                // pension.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["TIPO_TRAMITE"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["RESOLUCION"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["FECHA_RESOLUCION"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["DEPARTAMENTO"]) + separador);
                                // The three representative fields come from REP, which holds
                                // PENSIONADOREPRESENTANTE_TPP rows with the name built the same
                                // way as the pensioner's. Because REP.DOC_REP and REP.NOM_REP are
                                // in the outer GROUP BY, a vinculación with two distinct
                                // representatives yields two output lines.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["TIPO_DOCUMENTO_REPRESENTANTE"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["NUMDOCUMENTO_REPRESENTANTE"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["NOMBRE_REPRESENTANTE"]) + separador);
                                // Beneficiary document and name come from EMPLEADO_TPP joined on
                                // PE.CODEMPLEADO only when CODPENSIONADOTIPO is 2 and that
                                // employee differs from the causante; otherwise these fields are
                                // null.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["TIPO_DOCUMENTO_BENEFICIARIO"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["NUMDOCUMENTO_BENEFICIARIO"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["NOMBRE_BENEFICIARIO"]) + separador);
                                // Gender, birth date, age and relationship are filled only when
                                // CODPENSIONADOTIPO is 2. Gender, birth date and age are read from
                                // EM, the vinculación's employee; relationship comes from
                                // PARENTESCO_TPP.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["GENERO_BENEFICIARIO"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["FECHA_NACIMIENTO_BENEFICIARIO"]) + separador);
                                // EDAD_BENEFICIARIO is whole years at query time:
                                // TRUNC(MONTHS_BETWEEN(SYSDATE, birth date) / 12), so 245 months
                                // gives 20.41 and then 20. The value depends on the day the report
                                // runs.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["EDAD_BENEFICIARIO"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["PARENTESCO_CON_DOCENTE_FALL"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["PORCENTAJE_PARTICIPACION"]) + separador);
                                // VALOR_MESADA is the BASICO of the detail row kept in SUS.
                                // COD_CRONOGRAMA_PAGO on the next line is the CODCRONOGRAMATEXTO
                                // of that row's newest nómina.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["VALOR_MESADA"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["COD_CRONOGRAMA_PAGO"]) + separador);
                                // SUS keeps at most one row per NUMVINCULACION: LatestNomina
                                // numbers the TIPOREG 2 details by CODNOMINA descending with nulls
                                // last and keeps RN = 1, matched on both vinculación and cost
                                // centre. TIPO_SUSPENSION is the SITUACIONLABORAL text only when
                                // ALIASNUMERO_FRH('SABSUSNOMPEN', code) returns non-null. Each
                                // optional column after it needs that returned text to contain a
                                // specific code, such as 'NMS' or 'FUE', and is null otherwise.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["TIPO_SUSPENSION"]) + separador);
                                // FECHA_SUSPENSION and FECHA_INICIAL_LIQUIDACION are the kept
                                // row's FECHAINI and FECHAINILIQ; no alias code gates them.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["FECHA_SUSPENSION"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["FECHA_INICIAL_LIQUIDACION"]) + separador);
                                // FEC_ULT_CERT_ESCOLARIDAD, FEC_VEN_ULT_DOC_SUPERVI and
                                // FEC_VEN_VALORACION all read FECHAPROXIMAACTUALIZACION from
                                // PENSIONDOCUMENTO_TPP, while FEC_ULT_ACT_DOC_IDEN and
                                // FEC_ULT_SUPERVIVENCIA both read FECHAULTIMACARGA. Which of them
                                // is filled depends only on the alias codes present, so one line
                                // can show the same date in several columns.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["FEC_ULT_CERT_ESCOLARIDAD"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["FEC_ULT_ACT_DOC_IDEN"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["FEC_ULT_SUPERVIVENCIA"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["FEC_VEN_ULT_DOC_SUPERVI"]) + separador);
                                // PORCENTAJE_INVALIDEZ and FECHA_DICTAMEN_VALORACION come from the
                                // pension document row, and NOMBRE_ENTIDAD_MEDICA comes from
                                // ENTIDADSALUDPENSIONADO_TPP.UT, each under its own alias code.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["PORCENTAJE_INVALIDEZ"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["FECHA_DICTAMEN_VALORACION"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["FEC_VEN_VALORACION"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["NOMBRE_ENTIDAD_MEDICA"]) + separador);
                                // When the alias holds 'NMS', NUMERO_MESADAS_SUSPENDIDAS is
                                // CEIL(MONTHS_BETWEEN(SYSDATE, FECHAINI)): a FECHAINI 2.3 months
                                // back gives 3. The query converts it to text and replaces any
                                // comma with a dot, so a comma in TO_CHAR's output cannot add a
                                // column to the line.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["NUMERO_MESADAS_SUSPENDIDAS"]) + separador);
                                // This is the one field not passed through CampoCsv: its text is
                                // wrapped as ="value", a form that spreadsheet programs evaluate
                                // as a formula returning the quoted text. A database null still
                                // produces the ="" wrapper, because DBNull.ToString() gives no
                                // text.
                                sb.Append("=\"" + reader["NUMERO_COMPROBANTE"].ToString() + "\"" + separador);
                                // PERIODO is the newest CODNOMINA of the vinculación. Since SUS
                                // already filters on RN = 1, its CASE on RN always takes the THEN
                                // branch.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["PERIODO"]) + separador);
                                // ESTADO is the VINCULACIONESTADO text, filled only under the
                                // 'EST' alias code.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["ESTADO"]) + separador);
                                // The recovery fields come from BAN. VALOR_RECUPERAR and the end
                                // date are the VALOR and FECHA of LIQUIDACION_TCL rows with
                                // CLASECONCEPTO 'RI' and TIPOCONCEPTO 'D' whose FECHA lies between
                                // FechaIni and FechaFin; the start date is the detail's FECHAINI.
                                // Both values are grouped on, so several such rows in the window
                                // give several output lines.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["VALOR_RECUPERAR"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["FECHA_INICIO_MESADA_RECUPERAR"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["FECHA_FIN_MESADA_RECUPERAR"]) + separador);
                                // SITIO_PAGO, BANCO, TIPO_CUENTA and SUCURSAL_BANCO describe the
                                // CUENTASBANCARIAS_TPP rows of the vinculación, each under its own
                                // alias code, so a vinculación with several accounts can produce
                                // one line per account.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["SITIO_PAGO"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["BANCO"]) + separador);
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["TIPO_CUENTA"]) + separador);
                                // NUMERO_CUENTA needs both the 'NDC' alias code and
                                // CODESTADOCUENTABANCARIA = 1, so an account in another state
                                // still supplies its bank and branch but a null number.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["NUMERO_CUENTA"]) + separador);
                                // The last field has no trailing separator, so the line ends on
                                // its value.
                                sb.Append(InformacionExogena1001SQL.CampoCsv(reader["SUCURSAL_BANCO"]));

                                // The same optional replacement as for the header, applied to the
                                // finished line with its separators included.
                                if (this.bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                // The same GenerarNodoGuia and EscribirLinea pair as for the
                                // header, called once each per query row.
                                prcHerramientas.GenerarNodoGuia(reader);
                                prcHerramientas.EscribirLinea(sb, true, false, 0); //Se cambio a false para reporte digitador Hoja1.

                            }
                        }

                    }
                }
                }

                // Reached after the using block has disposed the connection. These three steps run
                // in this order, and only after every line has been written.
                prcHerramientas.TerminarGeneracionArchivo();
                // Stores the finished file against CodPeticion with type "TXT", using the same
                // bArchivoBase flag that was passed when the file was started.
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                // The request is marked Terminado only after the file is stored; if storing
                // throws, the catch sets Error instead.
                bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (Exception ex)
            {
                // Logs the exception through the shared handler, then records its full ToString()
                // text, stack trace included, as the error message under the same CodPeticion.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // cnBD can be null when the connection was never created, and the using block has
                // normally disposed it already; the state check closes only a connection that is
                // still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Prepares the job for an Ejecutar run: stores the parameter XML and request code, copies
        /// the two flags into the fields Ejecutar reads, and sets the request to Proceso with
        /// "Iniciando...". No XML is parsed here, so a malformed parameter document fails only
        /// later, inside Ejecutar, where it ends in the Error state.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Kept as text and parsed again on each ResultadoParametro call.
            sParamXML = ParamXML;
            // Request code used for every state change and for storing the file.
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            // bCterEspeciales turns on ReemplazarCaracteresEspeciales for every line. bArchivoBase
            // goes to both inicializarGeneracionArchivo and InsertarArchivoPlano.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // A new PeticionBD on the same engine replaces the one made in the constructor, and
            // this instance later records the Terminado or Error state.
            bdPeticion = new EVROLIN.HG.BD.PeticionBD(this.Motor);
            // Set at once, so the request shows as in process before Ejecutar has started.
            bdPeticion.CambiarEstado(CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Devuelve el valor del parametro
        /// </summary>
        /// <param name="iIndex"></param>
        /// <returns></returns>
        private object ResultadoParametro(int iIndex)
        {
            decimal Cod;
            object Resultado;
            string TipoDato;

            // The XML is loaded again on every call, so the five parameter reads in Ejecutar parse
            // the same text five times; a malformed document throws XmlException here.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sParamXML);
            // Takes the first PeticionReporte element anywhere in the document. If none exists,
            // the indexer returns null and the next line throws NullReferenceException.
            XmlNode xResult = doc.GetElementsByTagName("PeticionReporte")[0];

            // Selects the Param children of Params by zero-based position: index 3 reads the
            // fourth Param, which Ejecutar binds to FechaIni. An index past the last Param gives
            // null, and the first SelectSingleNode call on Par then throws.
            XmlNode Par = xResult.SelectSingleNode("Params").SelectNodes("Param")[iIndex];


            // decimal.Parse uses the current culture and throws FormatException when Cod is not a
            // number. The exception reaches Ejecutar's catch and marks the request as Error.
            Cod = decimal.Parse(Par.SelectSingleNode("Cod").InnerText);
            TipoDato = Par.SelectSingleNode("TipoDato").InnerText.ToString();
            // TipoDato "F" marks a date. Valor must match yyyy/MM/dd exactly, with a four-digit
            // year and two-digit month and day, or ParseExact throws FormatException. Because the
            // provider is null, the slashes in the pattern stand for the current culture's date
            // separator. Any other TipoDato returns Valor unchanged as a string, as for the cost
            // centre and vinculación bounds.
            if (TipoDato == "F")
                Resultado = DateTime.ParseExact(Par.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Resultado = Par.SelectSingleNode("Valor").InnerText.ToString();
            // Returns object so the same method supplies both date and text values to
            // Motor.ValorParam.
            return Resultado;
        }
    }
}
