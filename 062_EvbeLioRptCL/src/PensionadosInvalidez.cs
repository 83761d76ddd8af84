/*
 * Builds a comma-separated flat file of pensioners who have a recorded disability percentage, and
 * stores it against a report request. A caller first runs Inicializar, which keeps the request's
 * XML parameters, its code and two flags, and marks the request as in process. Ejecutar then opens
 * its own connection and writes a one-row header from a constant query. It then writes one line
 * per row of a large Oracle query, filtered by the cost-center prefix and schema read through
 * ResultadoParametro, and hands the finished file to HerramientasReportes. The request ends as
 * Terminado on success, or as Error with the exception text on any failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using System.Data;
using System.Xml;
using EVROLIN.HG.Proceso;


namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos and builds its HerramientasReportes and PeticionBD helpers over
    /// the Motor received from BaseBD.
    /// </summary>
    public class PensionadosInvalidez : BaseBD, IArchivosPLanos
    {
        //clases que se utilizan
        private HerramientasReportes prcHerramientas;

        /// <summary>
        /// Connection for one Ejecutar run; it is assigned by the using statement there and checked
        /// again in the finally block.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Request-status updater, created in the constructor and replaced in Inicializar, so it is
        /// not null when Ejecutar reaches its catch block.
        /// </summary>
        private PeticionBD bdPeticion;

        //variables globales para los parámetros de Sistemas
        private Int64 CodPeticion;
        /// <summary>
        /// bCterEspeciales turns on ReemplazarCaracteresEspeciales for every written line;
        /// bArchivoBase is passed to inicializarGeneracionArchivo and InsertarArchivoPlano. Both
        /// stay false until Inicializar sets them.
        /// </summary>
        private bool bCterEspeciales, bArchivoBase;

        //parámetros de la petición en xml
        private string sParamXML = "";

        //Constructor de la clase, enviandole la conexión y la base de datos con la que se trabaja
        public PensionadosInvalidez(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD)
        {
            // The report helper is built over the same Motor this class received.
            prcHerramientas = new HerramientasReportes(this.Motor);

            bdPeticion = new PeticionBD(MotorBD);

        }//Fin del constructor

        /// <summary>
        /// Se implementa la interfaz por estandarización
        /// </summary>
        /// <param name="o"></param>
        public void Ejecutar(object o)
        {
            // The argument is ignored; all input comes from the state that Inicializar stored.
            this.Ejecutar();
        }

        /// <summary>
        /// Needs Inicializar to run first. Without it there are no XML parameters to read,
        /// ResultadoParametro throws, and the run ends in the catch block with an Error state.
        /// </summary>
        public void Ejecutar()
        {
            // Schema and file name are both passed to inicializarGeneracionArchivo before any line
            // is written.
            string Esquema = "PensionadosInvalidez";
            string Archivo = "PensionadosInvalidez";

            // Field separator for data rows. The header query embeds its own commas, so both must
            // stay commas for the columns to line up.
            string strSL = ",";

            // One builder is reused for the header and every data line, and is emptied before each
            // row.
            StringBuilder strLinea = new StringBuilder();

            // Any exception from connecting, querying, parameter parsing or file handling is
            // caught below and recorded on the request instead of propagating to the caller.
            try
            {
                //Por alguna razón hay casos en los cuales no se cierran las conexiones cuando se ejecutan las herramientas por lotes
                using (cnBD = Motor.CrearConnection())
                {
                    // The connection must be open before either command runs; both commands share
                    // it.
                    cnBD.Open();
                    // File generation is started here, before the first EscribirLinea, and
                    // finished with TerminarGeneracionArchivo after both readers are closed.
                    prcHerramientas.inicializarGeneracionArchivo(Esquema, Archivo, bArchivoBase);

                    string sError;

                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        sError = "";
                        // Header row: Oracle's || joins the constant labels into one column named
                        // Encabezado, and FROM dual yields exactly one row. The 23 labels, each
                        // followed by a comma except the last, match the 23 fields appended per
                        // data row below, in the same order.
                        cmd.CommandText = "SELECT " +
                            "'CODEMPLEADO,' || 'TIPO_DOCUMENTO,' ||'NUMERO_DOCUMENTO,' || 'PRIMER_NOMBRE,' || " +
                            "'SEGUNDO_NOMBRE,' || 'PRIMER_APELLIDO,' || 'SEGUNDO_APELLIDO,' || " +
                            "'TIPO_DOCUMENTO_REPRESENTANTE,' || 'DOCUMENTO_REPRESENTANTE,' ||" +
                            "'PRIMER_NOMBRE,' || 'SEGUNDO_NOMBRE,' || 'PRIMER_APELLIDO,' || " +
                            "'SEGUNDO_APELLIDO,' || 'NO.RESOLUCION,' ||" +
                            "'FECHA_RESOLUCION,' || 'TIPO_DE_PENSION,' || 'ENTIDAD_CONTRATISTA,' || " +
                            "'PORCENTAJE_INVALIDEZ,' || 'FECHA_VALORACION,' || " +
                            "'FECHA_ACTIVACION,' || 'FECHA_VENCIMIENTO,' || 'CODIGO_DIAGNOSTICO,' || " +
                            "'DEFINICION_DIAGNOSTICO' Encabezado FROM dual ";
                        // The command is bound to the connection opened above so that
                        // ExecuteReader can run on it.
                        cmd.Connection = cnBD;
                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                if (dr["Encabezado"].ToString().IndexOf("ERROR") != -1)
                                {
                                    sError = "ERROR"; //Se busca esta palabra ERROR para determinar que no cumple con el esquema
                                }
                                // Emptied before reuse so the line holds only the current row's
                                // text.
                                strLinea.Clear();
                                // The value is appended as it is; it is the single concatenated
                                // label string.
                                strLinea.Append(dr["Encabezado"]);
                                // ReemplazarCaracteresEspeciales returns a builder that replaces
                                // strLinea, so the following calls see the replaced text.
                                if (bCterEspeciales)
                                    strLinea = prcHerramientas.ReemplazarCaracteresEspeciales(strLinea);
                                // Called with the current reader row before EscribirLinea, in the
                                // same order used for the data rows.
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(strLinea, true, false);
                            }
                        }
                    }

                    // Data query. Each person field uses the same test: when CODPENSIONADOTIPO is
                    // 1 and CODEMPLEADO equals CODCAUSANTE, the value comes from PEN
                    // (EMPLEADO_TPP) and INVAL. Otherwise it comes from BEN, which is only joined
                    // when CODPENSIONADOTIPO is 2 and CODEMPLEADO differs from CODCAUSANTE. Dates
                    // are formatted DD/MM/YYYY by TO_CHAR, and commas are removed from
                    // DIAGNOSTICOPENSIONADO so its text cannot add a column to the comma-separated
                    // line.
                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        // REP unions current and _H_ representative rows per NUMVINCULACION and
                        // groups them, so a vinculación with several distinct representative
                        // records yields one output line for each. RESO numbers each employee's
                        // VINCULACION_TPP rows by NOMBRAMIENTOFECHA descending and keeps RN = 1:
                        // of two rows for one employee, the later date wins. Because RESO is an
                        // INNER JOIN, employees without such a row are dropped.
                        cmd.CommandText = $@"
                                 SELECT 
                                    PE.CODPENSIONADOTIPO,
                                    CASE
                                        WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                        THEN PE.CODEMPLEADO
                                        ELSE PE.CODEMPLEADO
                                    END CODPENSIONADO,
                                    CASE
                                        WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                        THEN TDP.TIPODOCUMENTO
                                        ELSE TDB.TIPODOCUMENTO
                                    END TIPODOCUMENTO,
                                    CASE
                                        WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                        THEN PEN.NUMDOCUMENTO
                                        ELSE BEN.NUMDOCUMENTO
                                    END NUMERODOCUMENTO,
                                    CASE
                                        WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                        THEN PEN.NOMBRE1
                                        ELSE BEN.NOMBRE1
                                    END PRIMERNOMBRE,
                                    CASE
                                        WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                        THEN PEN.NOMBRE2
                                        ELSE BEN.NOMBRE2
                                    END SEGUNDONOMBRE,
                                    CASE
                                        WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                        THEN PEN.APELLIDO1
                                        ELSE BEN.APELLIDO1
                                    END PRIMERAPELLIDO,
                                    CASE
                                        WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                        THEN PEN.APELLIDO2
                                        ELSE BEN.APELLIDO2
                                    END SEGUNDOAPELLIDO,
                                    TDR.TIPODOCUMENTO TIPO_DOC_REP,
                                    REP.DOC_REP,
                                    REP.NOMBRE1,
                                    REP.NOMBRE2,
                                    REP.APELLIDO1,
                                    REP.APELLIDO2,
                                    RESO.NOMBRAMIENTONUMERO NORESOLUCION,
                                    TO_CHAR(RESO.NOMBRAMIENTOFECHA,'DD/MM/YYYY') FECHARESOLUCION,
                                    CASE 
                                        WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                        THEN INVAL.PENSIONTIPO
                                        ELSE PTB.PENSIONTIPO
                                    END TIPOPENSION,
                                        ESP.NOMBRE ENTIDADCONTRATISTA,
                                    CASE
                                        WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                        THEN INVAL.PORCENTAJEINVALIDEZ
                                        ELSE BEN.PORCENTAJEINVALIDEZ
                                    END PORCENTAJEINVALIDEZ,
                                    CASE 
                                        WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                        THEN TO_CHAR(INVAL.FECHAVALORACION,'DD/MM/YYYY')
                                        ELSE TO_CHAR(PDH.FECHAVALORACION,'DD/MM/YYYY')
                                    END FECHAVALORACION,
                                    CASE
                                        WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                        THEN TO_CHAR(INVAL.FECHA,'DD/MM/YYYY')
                                        ELSE TO_CHAR(PDH.FECHA,'DD/MM/YYYY')
                                    END FECHAACTIVACION,
                                    CASE
                                        WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                        THEN TO_CHAR(FECVEN.FECHAPROXIMAACTUALIZACION,'DD/MM/YYYY')
                                        ELSE TO_CHAR(PDH.FECHAPROXIMAACTUALIZACION,'DD/MM/YYYY') 
                                    END FECHAVENCIMIENTO,
                                    DIG.CODIGO,
                                    REPLACE(DIG.DIAGNOSTICOPENSIONADO,',','') DIAGNOSTICOPENSIONADO,
                                    DIG.CODDIAGNOSTICOPENSIONADO
                                    FROM VINCULACION_TPP V
                                    INNER JOIN PENSIONADO_TPP PE ON V.NUMVINCULACION = PE.NUMVINCULACION
                                    LEFT JOIN (
                                        SELECT 
                                        P.NUMVINCULACION,
                                        P.CODEMPLEADO,
                                        E.CODTIPODOCUMENTO,
                                        PDH.CODDIAGNOSTICOPENSIONADO,
                                        E.NUMDOCUMENTO,
                                        E.NOMBRE1,
                                        E.NOMBRE2,
                                        E.APELLIDO1,
                                        E.APELLIDO2,
                                        PDH.PORCENTAJEINVALIDEZ,
                                        PDH.FECHA
                                        FROM PENSIONADO_TPP P
                                        INNER JOIN EMPLEADO_TPP E ON P.CODEMPLEADO = E.CODEMPLEADO
                                        INNER JOIN PENSIONDOCUMENTO_TPP PDH ON P.NUMVINCULACION = PDH.NUMVINCULACION
                                        WHERE P.TIENEDISCAPACIDAD = 'S'
                                        GROUP BY P.NUMVINCULACION,
                                        P.CODEMPLEADO,
                                        E.CODTIPODOCUMENTO,
                                        PDH.CODDIAGNOSTICOPENSIONADO,
                                        E.NUMDOCUMENTO,
                                        E.NOMBRE1,
                                        E.NOMBRE2,
                                        E.APELLIDO1,
                                        E.APELLIDO2,
                                        PDH.PORCENTAJEINVALIDEZ,
                                        PDH.FECHA
                                    )BEN ON PE.CODEMPLEADO = BEN.CODEMPLEADO AND PE.CODPENSIONADOTIPO = 2 AND PE.CODEMPLEADO != PE.CODCAUSANTE
                                    LEFT JOIN EMPLEADO_TPP PEN ON PE.CODEMPLEADO = PEN.CODEMPLEADO AND PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                    INNER JOIN ESQUEMA_TCL E ON PE.CODPENSIONADOTIPO = E.CODESQUEMA
                                    LEFT JOIN TIPODOCUMENTO_TPP TDP ON PEN.CODTIPODOCUMENTO = TDP.CODTIPODOCUMENTO
                                    LEFT JOIN TIPODOCUMENTO_TPP TDB ON BEN.CODTIPODOCUMENTO = TDB.CODTIPODOCUMENTO
                                    LEFT JOIN (
                                            SELECT 
                                                RL.NUMVINCULACION,
                                                RL.NOMBRE1,
                                                RL.NOMBRE2,
                                                RL.APELLIDO1,
                                                RL.APELLIDO2,
                                                RL.CODTIPODOCUMENTO,
                                                RL.DOC_REP,
                                                RL.CODESTADO,
                                                RL.ESTADO
                                            FROM VINCULACION_TPP V2
                                            LEFT JOIN ( 
                                                SELECT 
                                                    PR.NUMVINCULACION,
                                                    PR.NOMBRE1,
                                                    PR.NOMBRE2,
                                                    PR.APELLIDO1,
                                                    PR.APELLIDO2,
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
                                                UNION
                                                SELECT
                                                    PRH.NUMVINCULACION,
                                                    PRH.NOMBRE1,
                                                    PRH.NOMBRE2,
                                                    PRH.APELLIDO1,
                                                    PRH.APELLIDO2,
                                                    PRH.CODTIPODOCUMENTO,
                                                    PRH.NUMERODOCUMENTO DOC_REP,
                                                    NULL CODESTADO,
                                                    NULL ESTADO
                                                FROM PENSIONADOREPRESENTANTE_H_TPP PRH
                                            ) RL ON V2.NUMVINCULACION = RL.NUMVINCULACION
                                            GROUP BY RL.NUMVINCULACION, RL.NOMBRE1, RL.NOMBRE2, RL.APELLIDO1,
                                                RL.APELLIDO2, RL.CODTIPODOCUMENTO, RL.DOC_REP, RL.CODESTADO, RL.ESTADO
                                        ) REP ON V.NUMVINCULACION = REP.NUMVINCULACION
                                    LEFT JOIN TIPODOCUMENTO_TPP TDR ON REP.CODTIPODOCUMENTO = TDR.CODTIPODOCUMENTO
                                    INNER JOIN (
                                            SELECT CODEMPLEADO, NOMBRAMIENTOFECHA, NOMBRAMIENTONUMERO
                                            FROM (
                                                SELECT 
                                                    CODEMPLEADO,
                                                    NOMBRAMIENTOFECHA,
                                                    NOMBRAMIENTONUMERO,
                                                    ROW_NUMBER() OVER (PARTITION BY CODEMPLEADO ORDER BY NOMBRAMIENTOFECHA DESC) AS RN
                                                FROM VINCULACION_TPP
                                            )
                                            WHERE RN = 1
                                            )RESO ON V.CODEMPLEADO = RESO.CODEMPLEADO
                                    INNER JOIN VINCULACIONDET_TPP VD ON V.NUMVINCULACION = VD.NUMVINCULACION 
                                    LEFT JOIN PENSIONTIPO_TH PTB ON PE.CODPENSIONTIPO = PTB.CODPENSIONTIPO
                                    INNER JOIN PENSIONDOCUMENTO_TPP PDH ON V.NUMVINCULACION = PDH.NUMVINCULACION
                                    INNER JOIN ENTIDADSALUDPENSIONADO_TPP ESP ON PDH.CODENTIDADSALUDPENSIONADO = ESP.CODENTIDADSALUDPENSIONADO
                                    LEFT JOIN (WITH cte AS (
                                            SELECT 
                                                NUMVINCULACION, 
                                                PORCENTAJEINVALIDEZ, 
                                                FECHAVALORACION,
                                                CODDIAGNOSTICOPENSIONADO,
                                                FECHA,
                                                ROW_NUMBER() OVER (PARTITION BY NUMVINCULACION ORDER BY FECHAVALORACION DESC) AS rn
                                            FROM PENSIONDOCUMENTO_TPP
                                            WHERE PORCENTAJEINVALIDEZ IS NOT NULL
                                                AND FECHAVALORACION IS NOT NULL
                                        )
                                        SELECT C.NUMVINCULACION, C.PORCENTAJEINVALIDEZ, C.FECHAVALORACION, C.CODDIAGNOSTICOPENSIONADO,
                                        PT.PENSIONTIPO, C.FECHA
                                        FROM cte C
                                        INNER JOIN VINCULACIONDET_TPP VD ON C.NUMVINCULACION = VD.NUMVINCULACION
                                        INNER JOIN (SELECT CODSALIDA FROM aliasnumerodet_th 
                                        WHERE CODALIASNUMERO = 'NUM_CONTRA_INVA'
                                                )ALI ON ALI.CODSALIDA = VD.CODNIVELCONTRATACION
                                        INNER JOIN PENSIONTIPO_TH PT ON PT.CODPENSIONTIPO = ALI.CODSALIDA
                                        WHERE rn = 1
                                        GROUP BY C.NUMVINCULACION,C.PORCENTAJEINVALIDEZ,C.FECHAVALORACION, C.CODDIAGNOSTICOPENSIONADO,PT.PENSIONTIPO,C.FECHA
                                        )INVAL ON PE.NUMVINCULACION = INVAL.NUMVINCULACION
                                    LEFT JOIN (
                                            SELECT
                                                PDH.NUMVINCULACION,
                                                max(PDH.FECHAPROXIMAACTUALIZACION) FECHAPROXIMAACTUALIZACION
                                            FROM PENSIONDOCUMENTO_TPP PDH
                                            GROUP BY PDH.NUMVINCULACION
                                        )FECVEN ON INVAL.NUMVINCULACION = FECVEN.NUMVINCULACION   
                                    INNER JOIN DIAGNOSTICOPENSIONADO_TPP DIG ON BEN.CODDIAGNOSTICOPENSIONADO = DIG.CODDIAGNOSTICOPENSIONADO OR INVAL.CODDIAGNOSTICOPENSIONADO = DIG.CODDIAGNOSTICOPENSIONADO
                                 WHERE VD.CODCENTROCOSTO LIKE {Motor.CrearParam(cmd, "CodCentroCosto")}{Motor.Sql.Concat()}'%' 
                                 AND ({Motor.CrearParam(cmd, "CodeEsquema")} = 3 OR E.CODESQUEMA = {Motor.CrearParam(cmd, "CodeEsquema")})
                                 AND (
                                        INVAL.PORCENTAJEINVALIDEZ IS NOT NULL
                                        OR BEN.PORCENTAJEINVALIDEZ IS NOT NULL
                                    )
                                    AND V.CODVINCULACIONESTADO = 1
                                    AND PE.CODPENSIONADOTIPO IS NOT NULL 
                                     GROUP BY
                                        CASE
                                        WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                        THEN PE.CODEMPLEADO
                                        ELSE PE.CODEMPLEADO
                                        END,
                                        CASE
                                            WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                            THEN TDP.TIPODOCUMENTO
                                            ELSE TDB.TIPODOCUMENTO
                                        END,
                                        CASE
                                            WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                            THEN PEN.NUMDOCUMENTO
                                            ELSE BEN.NUMDOCUMENTO
                                        END,
                                        CASE
                                            WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                            THEN PEN.NOMBRE1
                                            ELSE BEN.NOMBRE1
                                        END,
                                        CASE
                                            WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                            THEN PEN.NOMBRE2
                                            ELSE BEN.NOMBRE2
                                        END,
                                        CASE
                                            WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                            THEN PEN.APELLIDO1
                                            ELSE BEN.APELLIDO1
                                        END,
                                        CASE
                                            WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                            THEN PEN.APELLIDO2
                                            ELSE BEN.APELLIDO2
                                        END,
                                        TDR.TIPODOCUMENTO,
                                        REP.DOC_REP,
                                        REP.NOMBRE1,
                                        REP.NOMBRE2,
                                        REP.APELLIDO1,
                                        REP.APELLIDO2,
                                        RESO.NOMBRAMIENTONUMERO,
                                        RESO.NOMBRAMIENTOFECHA,
                                        CASE 
                                        WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                        THEN INVAL.PENSIONTIPO
                                        ELSE PTB.PENSIONTIPO
                                        END,
                                        ESP.NOMBRE,
                                        CASE
                                            WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                            THEN INVAL.PORCENTAJEINVALIDEZ
                                            ELSE BEN.PORCENTAJEINVALIDEZ
                                        END,
                                        CASE 
                                            WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                            THEN TO_CHAR(INVAL.FECHAVALORACION,'DD/MM/YYYY')
                                            ELSE TO_CHAR(PDH.FECHAVALORACION,'DD/MM/YYYY')
                                        END,
                                        CASE
                                            WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                            THEN TO_CHAR(INVAL.FECHA,'DD/MM/YYYY')
                                            ELSE TO_CHAR(PDH.FECHA,'DD/MM/YYYY')
                                        END,
                                        CASE
                                            WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                            THEN TO_CHAR(FECVEN.FECHAPROXIMAACTUALIZACION,'DD/MM/YYYY')
                                            ELSE TO_CHAR(PDH.FECHAPROXIMAACTUALIZACION,'DD/MM/YYYY') 
                                        END,
                                        CASE
                                            WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                            THEN VD.CODNIVELCONTRATACION
                                            ELSE NULL
                                        END,
                                        PE.CODPENSIONADOTIPO,
                                        DIG.CODIGO,
                                        REPLACE(DIG.DIAGNOSTICOPENSIONADO,',',''),
                                        DIG.CODDIAGNOSTICOPENSIONADO";
                        // Parameters are positional: the first Param node in the request XML is
                        // the cost center, matched as a prefix through LIKE value concatenated
                        // with '%', so a value of 01 also selects 0102. ResultadoParametro returns
                        // it as a string unless its TipoDato is F.
                        Motor.ValorParam(cmd, "CodCentroCosto", ResultadoParametro(0));
                        // The second Param node: a value of 3 lets every ESQUEMA_TCL row through,
                        // while any other value keeps only rows whose CODESQUEMA, joined to
                        // PE.CODPENSIONADOTIPO, equals it.
                        Motor.ValorParam(cmd, "CodeEsquema", ResultadoParametro(1));

                        // INVAL keeps, per NUMVINCULACION, the PENSIONDOCUMENTO_TPP row with the
                        // latest FECHAVALORACION among rows where both the percentage and the
                        // valuation date are set. It keeps that row only when the contract level
                        // appears among the CODSALIDA values under 'NUM_CONTRA_INVA', and takes
                        // PENSIONTIPO from that code. FECVEN gives the greatest
                        // FECHAPROXIMAACTUALIZACION per vinculación.
                        cmd.Connection = cnBD;
                        // DIG is an inner join on either the BEN or the INVAL diagnosis code, so
                        // rows with neither are dropped. The WHERE clause also requires one of the
                        // two percentages, CODVINCULACIONESTADO 1 and a non-null
                        // CODPENSIONADOTIPO. The GROUP BY repeats every selected expression plus a
                        // CASE on CODNIVELCONTRATACION, which collapses identical rows produced by
                        // one-to-many joins such as PDH.
                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            // One line per result row; when the query returns no rows, the file
                            // holds only the header.
                            while (dr.Read())
                            {
                                // Same effect as Clear: the builder is emptied before each row is
                                // built.
                                strLinea.Remove(0, strLinea.Length);


                                // A DBNull column gives an empty string through ToString, so an
                                // empty value still keeps its separator and the line keeps 23
                                // columns.
                                strLinea.Append(dr["CODPENSIONADO"]?.ToString() + strSL);//Código empleado
                                strLinea.Append(dr["TIPODOCUMENTO"]?.ToString() + strSL);//Tipo documento pensionado
                                strLinea.Append(dr["NUMERODOCUMENTO"]?.ToString() + strSL);//Número documento pensionado
                                strLinea.Append(dr["PRIMERNOMBRE"]?.ToString() + strSL);//Primer nombre pensionado
                                strLinea.Append(dr["SEGUNDONOMBRE"]?.ToString() + strSL);//Segundo nombre pensionado
                                strLinea.Append(dr["PRIMERAPELLIDO"]?.ToString() + strSL);//Primer apellido pensionado
                                strLinea.Append(dr["SEGUNDOAPELLIDO"]?.ToString() + strSL);//Segundo apellido pensionado
                                // Representative columns come from REP and are empty when its LEFT
                                // JOIN finds no match.
                                strLinea.Append(dr["TIPO_DOC_REP"]?.ToString() + strSL);//Tipo de documento representante
                                strLinea.Append(dr["DOC_REP"]?.ToString() + strSL);//Número documento del representante
                                strLinea.Append(dr["NOMBRE1"]?.ToString() + strSL);//Primer nombre del representante
                                strLinea.Append(dr["NOMBRE2"]?.ToString() + strSL);//Segundo nombre del representante
                                strLinea.Append(dr["APELLIDO1"]?.ToString() + strSL);//Primer apellido del representante
                                strLinea.Append(dr["APELLIDO2"]?.ToString() + strSL);//Segundo apellido del representante
                                // Resolution number and date come from RESO, the employee's latest
                                // appointment row.
                                strLinea.Append(dr["NORESOLUCION"]?.ToString() + strSL);//Número de la resolución de pensionado
                                strLinea.Append(dr["FECHARESOLUCION"]?.ToString() + strSL);//Fecha de la resolución de pensionado
                                // Taken from INVAL when the CODPENSIONADOTIPO 1 test holds,
                                // otherwise from PENSIONTIPO_TH through PE.CODPENSIONTIPO.
                                strLinea.Append(dr["TIPOPENSION"]?.ToString() + strSL); //Tipo de pensionado
                                strLinea.Append(dr["ENTIDADCONTRATISTA"]?.ToString() + strSL);//Entidad a la que el pensionado se encuentra contratado por invalidez
                                strLinea.Append(dr["PORCENTAJEINVALIDEZ"]?.ToString() + strSL);//Porcentaje de invalidez del pensionado
                                strLinea.Append(dr["FECHAVALORACION"]?.ToString() + strSL);//Fecha de valoración del pensionado
                                strLinea.Append(dr["FECHAACTIVACION"]?.ToString() + strSL);//Fecha de activación del pensionado
                                strLinea.Append(dr["FECHAVENCIMIENTO"]?.ToString() + strSL);//Fecha de vencimiento del pensionado
                                strLinea.Append(dr["CODIGO"]?.ToString() + strSL);//Código del diagnóstico del pensionado
                                // The last column gets no trailing separator, so each line has 22
                                // separators, like the header.
                                strLinea.Append(dr["DIAGNOSTICOPENSIONADO"]);//Diagnóstico del pensionado
                                // Same replace, guide-node and write sequence as the header row,
                                // applied to each data line.
                                if (bCterEspeciales)
                                    strLinea = prcHerramientas.ReemplazarCaracteresEspeciales(strLinea);
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(strLinea, true, false);
                            }//Fin del While
                        }
                    }
                }


                // Runs only after both readers and the connection's using block have finished, so
                // the file holds the header plus every data line.
                prcHerramientas.TerminarGeneracionArchivo();

                // Stores the finished file against CodPeticion with the TXT type, passing
                // bArchivoBase along; the Terminado state is set only after this succeeds.
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

                //Cambiar el estado de la petición
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (Exception ex)
            {
                // Reports the exception through the shared handler, then marks the request as
                // Error with the full exception text, so a failure at any step leaves the request
                // in Error rather than in Proceso.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only when it exists and is still open.
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Procedimiento para recibir los parámetros y poder realizar la actualización del estado 
        /// de la petición y leer los parámetros del XML
        /// </summary>
        /// <param name="ParamXML"></param>
        /// <param name="pCodPeticion"></param>
        /// <param name="CterEspeciales"></param>
        /// <param name="ArchivoBase"></param>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Kept as raw text; ResultadoParametro parses it again on each call.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;

            // Bandera que muestra si se deben o no cambiar caracteres especiales
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Replaces the constructor's instance with a new one over the same Motor before the
            // status change.
            bdPeticion = new PeticionBD(this.Motor);
            // Marks the request as in process; Ejecutar later moves it to Terminado or Error.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }//Fin del procedimiento Inicializar

        /// <summary>
        /// Returns the value of the Param node at iIndex under PeticionReporte/Params: a DateTime
        /// when its TipoDato is F, otherwise the raw string. A missing element or an index past the
        /// last Param leads to a null node and an exception, which Ejecutar's catch turns into an
        /// Error state.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal got_decParam;
            Object got_valParam;

            string got_strTipoDatoParam;

            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(sParamXML);

            XmlNode nodePeticionReporte = xDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodeParam = nodePeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must be a valid decimal, otherwise decimal.Parse throws.
            got_decParam = decimal.Parse(nodeParam.SelectSingleNode("Cod").InnerText);
            got_strTipoDatoParam = nodeParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // F values must match yyyy/MM/dd exactly; with a null provider, the / in the format
            // stands for the current culture's date separator.
            if (got_strTipoDatoParam == "F")
                got_valParam = DateTime.ParseExact(nodeParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                got_valParam = nodeParam.SelectSingleNode("Valor").InnerText.ToString();

            // Callers receive an object; Ejecutar binds it directly through ValorParam.
            return got_valParam;
        }//Fin de la función ResultadoParametro


    }//Fin de la Clase PensionadosInvalidez
}
