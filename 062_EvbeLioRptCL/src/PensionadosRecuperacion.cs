/*
 * Builds a comma-separated report of pensioners' disability assessments and writes it through
 * HerramientasReportes as a flat file registered against a report request. Inicializar must run
 * first: it stores the request's parameter XML, the request code and two output flags, and marks
 * the request as in process. Ejecutar then opens a connection and writes a header line from a
 * constant query. It runs the main query, filtered by two parameters that ResultadoParametro reads
 * from the stored XML, and writes one line per row. It closes the file, stores it under the
 * request code and sets the request to finished, or to error if any step throws.
 */
using System;
using System.Xml;
using System.Text;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using Newtonsoft.Json;


namespace EvbeLio.Rpt.CL {
    /// <summary>
    /// Report job driven through IArchivosPLanos: Inicializar stores the request state, then
    /// Ejecutar uses the same fields to generate and register the file.
    /// </summary>
    public class PensionadosRecuperacion : BaseBD, IArchivosPLanos {
        /// <summary>
        /// Shared file writer; its generation state spans the calls from
        /// inicializarGeneracionArchivo through TerminarGeneracionArchivo, so those calls must stay
        /// in that order within Ejecutar.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using statement in Ejecutar and checked again in its finally block, so
        /// it is a field rather than a local.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Used to move the request between the process, finished and error states; Inicializar
        /// replaces the instance built by the constructor.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Request code that every status change and the stored file are keyed on; it only holds a
        /// real request after Inicializar runs.
        /// </summary>
        private Int64 CodPeticion;
        /// <summary>
        /// bCterEspeciales turns on special-character replacement for every written line;
        /// bArchivoBase is passed both when the file is started and when it is stored.
        /// </summary>
        private Boolean bCterEspeciales, bArchivoBase;
        /// <summary>
        /// Parameter XML for the request, set by Inicializar and parsed again on every
        /// ResultadoParametro call.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// Builds the helpers from the Motor kept by BaseBD, so they work against the same database
        /// engine that creates this class's connections and commands.
        /// </summary>
        public PensionadosRecuperacion(Motor MotorBD) : base(MotorBD) {
            prcHerramientas = new HerramientasReportes(this.Motor);
            bdPeticion = new PeticionBD(this.Motor);
        }

        #region IArchivosPlanos
        /// <summary>
        /// The argument is ignored; this overload only forwards to the parameterless Ejecutar, so
        /// both entry points behave the same.
        /// </summary>
        public void Ejecutar(Object o) {
            this.Ejecutar();
        }

        /// <summary>
        /// Writes the header, then the data lines, then finishes and stores the file, all inside
        /// one try block. Any failure therefore skips storing the file and the finished status, and
        /// the request is marked as an error instead.
        /// </summary>
        public void Ejecutar () {
            // Both names are handed to inicializarGeneracionArchivo to identify the file being
            // generated.
            string sGUIA = "PensionadosRecuperacionPCL";
            string sNOMBRE = "PensionadosRecuperacionPCL";
            // Field separator for data lines; it has to stay a comma to match the commas built
            // into the header text.
            string sSeparador = ",";
            // One buffer reused for every output line; each loop empties it before filling it.
            StringBuilder valoresFijos = new StringBuilder();
            try
            {
                // The connection is disposed when this block ends; the finally clause below also
                // closes it if it is still open.
                using (cnBD = this.Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Must run before the first EscribirLinea, because it starts the file that
                    // both loops write into.
                    prcHerramientas.inicializarGeneracionArchivo(sGUIA, sNOMBRE, bArchivoBase);
                    using (IDbCommand cmdTemp = this.Motor.CrearCommand())
                    {
                        string sBandera = "";
                        // Oracle query against dual that returns one row with a single column,
                        // Encabezado. The column is built with || from 22 names; every name except
                        // the last ends in a comma. This gives 22 header fields, matching the 22
                        // values written for each data row below. Any column added to the data
                        // loop needs a matching name here.
                        cmdTemp.CommandText = "SELECT 'CODEMPLEADO,' || 'TIPO_DOCUMENTO,' ||'NUMERO_DOCUMENTO,' || 'PRIMER_NOMBRE,' || "+
                                            "'SEGUNDO_NOMBRE,' || 'PRIMER_APELLIDO,' || 'SEGUNDO_APELLIDO,' || 'TIPO_DOCUMENTO_REPRESENTANTE,' || 'DOCUMENTO_REPRESENTANTE,' ||"+
                                            "'PRIMER_NOMBRE,' || 'SEGUNDO_NOMBRE,' || 'PRIMER_APELLIDO,' || 'SEGUNDO_APELLIDO,' || 'NO.RESOLUCION,' ||"+
                                            "'FECHA_RESOLUCION,' || 'TIPO_DE_PENSION,' || 'ENTIDAD_CONTRATISTA,' || 'PORCENTAJE_INVALIDEZ,' || 'FECHA_VALORACION,' || "+
                                            "'FECHA_VENCIMIENTO,' || 'CODIGO_DIAGNOSTICO,' || 'DEFINICION_DIAGNOSTICO' Encabezado FROM dual ";
                        cmdTemp.Connection = this.cnBD;
                        using(IDataReader drTemp = cmdTemp.ExecuteReader()) {
                            while (drTemp.Read()){
                                if(!(drTemp["Encabezado"].ToString().IndexOf("ERROR") == -1)) {sBandera = "ERROR";}
                                // Clearing the buffer keeps the header line free of anything left
                                // from an earlier use.
                                valoresFijos.Clear();
                                valoresFijos.Append(drTemp["Encabezado"]);

                                // The replacement returns a new builder that takes the place of
                                // the buffer; the same step is repeated for each data line.
                                if (this.bCterEspeciales) valoresFijos = prcHerramientas.ReemplazarCaracteresEspeciales(valoresFijos);

                                // Receives the reader positioned on the current row, and is called
                                // just before that row's line is written, in both loops.
                                prcHerramientas.GenerarNodoGuia(drTemp);
                                // Header and data lines are written with the same arguments.
                                prcHerramientas.EscribirLinea(valoresFijos, true, false, 0L);
                            }
                        }
                    }using (IDbCommand cmdExcel = this.Motor.CrearCommand())
                        {
                            // Each person column uses the pension holder's own data (PEN, INVAL,
                            // FECVEN) when CODPENSIONADOTIPO is 1 and CODEMPLEADO equals
                            // CODCAUSANTE, and beneficiary data (BEN, PTB, PDH) otherwise. For
                            // example, type 1 with employee and causante both 100 takes PEN's
                            // names. Type 2 with employee 200 and causante 100 takes BEN's names,
                            // which are null unless BEN has a disabled record below 50 percent.
                            // Representatives merge current and historical rows, grouped to drop
                            // duplicates. REPLACE strips commas from the diagnosis text so it
                            // cannot split a field. GROUP BY and DISTINCT collapse repeated join
                            // rows, and output is ordered by pension type.
                            cmdExcel.CommandText = @"
                            SELECT DISTINCT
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
                                    PDH.PORCENTAJEINVALIDEZ
                                FROM PENSIONADO_TPP P
                                INNER JOIN EMPLEADO_TPP E ON P.CODEMPLEADO = E.CODEMPLEADO
                                INNER JOIN PENSIONDOCUMENTO_TPP PDH ON P.NUMVINCULACION = PDH.NUMVINCULACION
                                WHERE P.TIENEDISCAPACIDAD = 'S' AND PDH.PORCENTAJEINVALIDEZ < 50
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
                                GROUP BY 
                                    RL.NUMVINCULACION,
                                    RL.NOMBRE1,
                                    RL.NOMBRE2,
                                    RL.APELLIDO1,
                                    RL.APELLIDO2,
                                    RL.CODTIPODOCUMENTO,
                                    RL.DOC_REP,
                                    RL.CODESTADO,
                                    RL.ESTADO
                            ) REP ON V.NUMVINCULACION = REP.NUMVINCULACION
                            LEFT JOIN TIPODOCUMENTO_TPP TDR ON REP.CODTIPODOCUMENTO = TDR.CODTIPODOCUMENTO
                            INNER JOIN (
                                SELECT
                                    CODEMPLEADO,
                                    NOMBRAMIENTOFECHA,
                                    NOMBRAMIENTONUMERO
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
                            INNER JOIN (
                                WITH cte AS (
                                    SELECT
                                        NUMVINCULACION,
                                        PORCENTAJEINVALIDEZ,
                                        FECHAVALORACION,
                                        CODDIAGNOSTICOPENSIONADO,
                                        ROW_NUMBER() OVER (PARTITION BY NUMVINCULACION ORDER BY FECHAVALORACION DESC) AS rn
                                    FROM PENSIONDOCUMENTO_TPP
                                    WHERE PORCENTAJEINVALIDEZ IS NOT NULL
                                    AND FECHAVALORACION IS NOT NULL
                                )
                                SELECT 
                                    C.NUMVINCULACION,
                                    C.PORCENTAJEINVALIDEZ,
                                    C.FECHAVALORACION,
                                    C.CODDIAGNOSTICOPENSIONADO,
                                    PT.PENSIONTIPO
                                FROM cte C
                                INNER JOIN VINCULACIONDET_TPP VD ON C.NUMVINCULACION = VD.NUMVINCULACION
                                INNER JOIN (
                                    SELECT 
                                        CODSALIDA 
                                    FROM ALIASNUMERODET_TH
                                    WHERE CODALIASNUMERO = 'NUM_CONTRA_PEN_RECU'
                                ) ALI ON ALI.CODSALIDA = VD.CODNIVELCONTRATACION
                                INNER JOIN (
                                    SELECT
                                        CODENTRADA,
                                        CODSALIDA
                                    FROM ALIASNUMERODET_TH
                                    WHERE CODALIASNUMERO = 'NUM_CONTRA_PEN_POR'
                                ) ALI2 ON ALI2.CODENTRADA = VD.CODNIVELCONTRATACION 
                                INNER JOIN PENSIONTIPO_TH PT ON PT.CODPENSIONTIPO = ALI.CODSALIDA
                                WHERE rn = 1
                                AND C.PORCENTAJEINVALIDEZ < ALI2.CODSALIDA
                                GROUP BY 
                                    C.NUMVINCULACION,
                                    C.PORCENTAJEINVALIDEZ,
                                    C.FECHAVALORACION,
                                    C.CODDIAGNOSTICOPENSIONADO,
                                    PT.PENSIONTIPO
                            )INVAL ON PE.NUMVINCULACION = INVAL.NUMVINCULACION
                            LEFT JOIN (
                                    SELECT
                                        PDH.NUMVINCULACION,
                                        max(PDH.FECHAPROXIMAACTUALIZACION) FECHAPROXIMAACTUALIZACION
                                    FROM PENSIONDOCUMENTO_TPP PDH
                                    GROUP BY PDH.NUMVINCULACION
                                )FECVEN ON INVAL.NUMVINCULACION = FECVEN.NUMVINCULACION   
                            INNER JOIN DIAGNOSTICOPENSIONADO_TPP DIG ON BEN.CODDIAGNOSTICOPENSIONADO = DIG.CODDIAGNOSTICOPENSIONADO OR INVAL.CODDIAGNOSTICOPENSIONADO = DIG.CODDIAGNOSTICOPENSIONADO
                            WHERE (" + Motor.CrearParam(cmdExcel, "CodeEsquema") + @" = 3 OR E.CODESQUEMA = " + Motor.CrearParam(cmdExcel, "CodeEsquema") + @")
                            AND VD.CODCENTROCOSTO LIKE " + Motor.CrearParam(cmdExcel, "CodCentroCosto") + Motor.Sql.Concat() + @"'%'
                            AND (INVAL.PORCENTAJEINVALIDEZ IS NOT NULL OR BEN.PORCENTAJEINVALIDEZ IS NOT NULL)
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
                                TO_CHAR(RESO.NOMBRAMIENTOFECHA,'DD/MM/YYYY'),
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
                                    THEN VD.CODNIVELCONTRATACION
                                    ELSE NULL
                                END,
                                PE.CODPENSIONADOTIPO,
                                CASE
                                WHEN PE.CODPENSIONADOTIPO = 1 AND PE.CODEMPLEADO = PE.CODCAUSANTE
                                THEN TO_CHAR(FECVEN.FECHAPROXIMAACTUALIZACION,'DD/MM/YYYY')
                                ELSE TO_CHAR(PDH.FECHAPROXIMAACTUALIZACION,'DD/MM/YYYY')
                                END,
                                DIG.CODIGO,
                                DIG.DIAGNOSTICOPENSIONADO,
                                DIG.CODDIAGNOSTICOPENSIONADO
                            ORDER BY TIPOPENSION";

                            // Parameters are read by position in the XML: the first Param is the
                            // cost-centre prefix and the second is the scheme. The query adds '%'
                            // to the prefix, so a value of 01 matches cost centres 01, 0105 and so
                            // on. For the scheme, a value of 3 passes every row, and any other
                            // value keeps only rows whose scheme code equals it.
                            this.Motor.ValorParam(cmdExcel, "CodCentroCosto", this.ResultadoParametro(0));
                            this.Motor.ValorParam(cmdExcel, "CodeEsquema", this.ResultadoParametro(1));
                            // Reuses the connection the header query ran on; it is still open
                            // because the using block has not ended.
                            cmdExcel.Connection = this.cnBD;
                            using (IDataReader drExcel = cmdExcel.ExecuteReader())  
                            {
                                // Each result row becomes exactly one line of the file, written
                                // after the header; if there are no rows, the file holds only the
                                // header.
                                while (drExcel.Read())
                                {
                                    // Empties the buffer so the previous line, or the header, does
                                    // not carry into this row.
                                    valoresFijos.Remove(0, valoresFijos.Length);
                                    // Each value is followed by the separator. Null database
                                    // values come back as DBNull, whose text is empty, so a
                                    // missing value still leaves an empty field and every line
                                    // keeps 22 columns.
                                    valoresFijos.Append(drExcel["CODPENSIONADO"]?.ToString()+sSeparador);
                                    valoresFijos.Append(drExcel["TIPODOCUMENTO"]?.ToString()+sSeparador);
                                    valoresFijos.Append(drExcel["NUMERODOCUMENTO"]?.ToString()+sSeparador);
                                    valoresFijos.Append(drExcel["PRIMERNOMBRE"]?.ToString()+sSeparador);
                                    valoresFijos.Append(drExcel["SEGUNDONOMBRE"]?.ToString()+sSeparador);
                                    valoresFijos.Append(drExcel["PRIMERAPELLIDO"]?.ToString()+sSeparador);
                                    valoresFijos.Append(drExcel["SEGUNDOAPELLIDO"]?.ToString()+sSeparador);
                                    valoresFijos.Append(drExcel["TIPO_DOC_REP"]?.ToString()+sSeparador);
                                    valoresFijos.Append(drExcel["DOC_REP"]?.ToString()+sSeparador);
                                    // These four unprefixed name columns are the representative's
                                    // (REP); the holder or beneficiary names come from the aliased
                                    // PRIMERNOMBRE through SEGUNDOAPELLIDO above.
                                    valoresFijos.Append(drExcel["NOMBRE1"]?.ToString()+sSeparador);
                                    valoresFijos.Append(drExcel["NOMBRE2"]?.ToString()+sSeparador);
                                    valoresFijos.Append(drExcel["APELLIDO1"]?.ToString()+sSeparador);
                                    valoresFijos.Append(drExcel["APELLIDO2"]?.ToString()+sSeparador);
                                    valoresFijos.Append(drExcel["NORESOLUCION"]?.ToString()+sSeparador);
                                    valoresFijos.Append(drExcel["FECHARESOLUCION"]?.ToString()+sSeparador);
                                    valoresFijos.Append(drExcel["TIPOPENSION"]?.ToString()+sSeparador);
                                    valoresFijos.Append(drExcel["ENTIDADCONTRATISTA"]?.ToString()+sSeparador);
                                    // Holder rows take this from the latest assessment in INVAL;
                                    // beneficiary rows take it from BEN's document record.
                                    valoresFijos.Append(drExcel["PORCENTAJEINVALIDEZ"]?.ToString()+sSeparador);
                                    valoresFijos.Append(drExcel["FECHAVALORACION"]?.ToString()+sSeparador);
                                    valoresFijos.Append(drExcel["FECHAVENCIMIENTO"]?.ToString()+sSeparador);
                                    valoresFijos.Append(drExcel["CODIGO"]?.ToString()+sSeparador);
                                    // The last field has no trailing separator, which gives the 22
                                    // fields of the header. Its text cannot add columns because
                                    // the query removed its commas.
                                    valoresFijos.Append((drExcel["DIAGNOSTICOPENSIONADO"]));

                                    // Replacement runs after the full line is built, so it covers
                                    // the separators as well as the values.
                                    if (this.bCterEspeciales) valoresFijos = prcHerramientas.ReemplazarCaracteresEspeciales(valoresFijos);

                                    prcHerramientas.GenerarNodoGuia(drExcel);
                                    prcHerramientas.EscribirLinea(valoresFijos, true, false, 0L);
                                }
                            }
                        }
                }

                // Runs after the connection block has ended, finishing the file before it is
                // stored. The file is registered as TXT under the request code, and only then is
                // the request set to finished.
                prcHerramientas.TerminarGeneracionArchivo();
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (Exception ex)
            {
                // Logs the exception and stores its full text as the request's error message.
                // Nothing after the failing step runs, so no file is stored and the finished
                // status is never set.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only when it still reports Open, so this is also reached
                // when opening failed or the using block already released it.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Has to be called before Ejecutar, which depends on the XML, request code and flags
        /// stored here. It sets the request to the process state straight away, so a request that
        /// is initialized but never executed stays in that state.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase) {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales; ArchivoBase = ArchivoBase;
            // The flag fields read by Ejecutar are taken from the arguments here.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // A fresh PeticionBD from the same Motor is used for all later status changes,
            // including those in Ejecutar.
            bdPeticion = new PeticionBD(this.Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        #endregion

        /// <summary>
        /// Parses the stored XML on every call and takes the first PeticionReporte element. From
        /// it, it takes the Param at the given zero-based index under Params. TipoDato F returns
        /// the Valor text as a DateTime; any other type returns the text as a string. With too few
        /// Param nodes, the node list returns null and the following SelectSingleNode throws, so
        /// the caller's catch marks the request as an error.
        /// </summary>
        private object ResultadoParametro(int iIndex) {
            Decimal CodParametro;
            object Valor;
            string sTipodato;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sParamXML);
            XmlNode NodoPeticion = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode pNode = NodoPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must be numeric text, or Decimal.Parse throws before any value is returned.
            CodParametro = Decimal.Parse(pNode.SelectSingleNode("Cod").InnerText);
            sTipodato = pNode.SelectSingleNode("TipoDato").InnerText.ToString();
            
            // The date text must match yyyy/MM/dd exactly. With a null provider, the current
            // culture supplies the date separator that stands in for the slashes.
            if (sTipodato == "F")
                Valor = DateTime.ParseExact(pNode.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else 
                Valor = pNode.SelectSingleNode("Valor").InnerText.ToString();

            // The value is returned as an object, so the scheme and cost-centre parameters get
            // either a string or a DateTime depending on TipoDato.
            return Valor;
        }
    }
}
