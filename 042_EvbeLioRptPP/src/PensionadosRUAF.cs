/*
 * Builds a semicolon-separated plain-text pension report for one requested period and stores it as
 * the output file of a request. Inicializar has to run first: it stores the request's parameter
 * XML, request code and two flags, and Ejecutar reads the parameters back through
 * ResultadoParametro. Ejecutar opens one connection and runs two queries over the same joined
 * tables, filtered by a payroll-code prefix built from parameters 0 and 1. The first query writes
 * type "1" summary lines, one per period and payer group. The second writes type "2" lines, one
 * per pensioner group. Both go through the same HerramientasReportes instance, which then finishes
 * the file and inserts it, while PeticionBD records each stage of the request status.
 */
using System;
using System.Text;
using System.Linq;
using System.Data;
using System.Xml;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;


namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// Report job driven by an external runner through IArchivosPLanos: Inicializar sets the
    /// request state, then Ejecutar produces and stores the file.
    /// </summary>
    public class PensionadosRUAF : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Writer shared by every stage of Ejecutar: it is initialised before the first line,
        /// receives every line through EscribirLinea, and then finishes and inserts the file.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so that the finally block in Ejecutar can still reach the connection
        /// opened inside the using block.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Records request status; Inicializar replaces the instance built by the constructor with
        /// a new one on the same Motor.
        /// </summary>
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;
        /// <summary>
        /// Request parameters as an XML string, set by Inicializar and parsed again on every
        /// ResultadoParametro call.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// Request identifier passed to every status update and to InsertarArchivoPlano.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, each finished line goes through ReemplazarCaracteresEspeciales just before it
        /// is written, so the replacement covers every field, including the composed name at the
        /// end of the summary lines.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed to both inicializarGeneracionArchivo and InsertarArchivoPlano, so the same flag
        /// governs how the file is started and how it is stored.
        /// </summary>
        bool bArchivoBase;
        /// <summary>
        /// All helpers are built on the same Motor that the base class receives, so they share its
        /// database provider.
        /// </summary>
        public PensionadosRUAF(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        #region IProceso Members

        /// <summary>
        /// Runner entry point: the argument is ignored and the work is delegated to the
        /// parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        #endregion
        /// <summary>
        /// Sequence: status Proceso, open the connection, start the file, write the summary lines,
        /// write the detail lines, finish the file, insert it, then status Terminado. Any exception
        /// stops the sequence and sets the status to Error instead.
        /// </summary>
        public void Ejecutar()
        {
            string sNomArchivo = "PensionadosRUAF";
            string sCodInterfaz = "Pensionados";
            String sTipoOperacion = "";
            String sSeparador = ";";
            string sCodpension;
            string sNombreArchivo = "";
            bool sregistro = false;
            IDbCommand cmdTmp;
            IDataReader drdTmp;
            IDbCommand cmd2;
            IDataReader drd2;
            StringBuilder Texto = new StringBuilder();

            try
            {
                // The status is set to Proceso again here, because Ejecutar may be called on an
                // instance whose Inicializar ran earlier.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
                using (cnBD = Motor.CrearConnection())
                {
                cnBD.Open();
                // Has to run before any EscribirLinea call, because it prepares the file that the
                // lines are appended to.
                prcHerramientas.inicializarGeneracionArchivo(sNomArchivo, sCodInterfaz, bArchivoBase);

                // Parameter index 3 goes as text into the composed name at the end of every
                // summary line.
                sCodpension= ResultadoParametro(3).ToString();

                using (cmdTmp = Motor.CrearCommand())
                {
                    // The header groups by period start, period end and payer NIT, so a month
                    // spanning several liquidation periods yields several header lines.
                    // NUMREGISTROS counts distinct pensioner and causante combinations, taken
                    // per group. The payer is always the third party linked to company 1, and the
                    // concepts come from configuration 6067.
                    cmdTmp.CommandText = @"
                        SELECT 
                        '1' TIPOREGISTRO,
                        T3.NIT NITEMPRESA,
                        LB.FECHAINI,
                        LB.FECHAFIN,
                        COUNT(DISTINCT CONCAT(CONCAT(P.CODEMPLEADO,'|'),P.CODCAUSANTE)) NUMREGISTROS,
                        '' NOMBREARCHIVO
                        FROM PENSIONADO_TPP P
                        INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION=P.NUMVINCULACION
                        INNER JOIN LIQUIDACION_TCL L ON L.NUMVINCULACION=LB.NUMVINCULACION AND L.VINCULACIONDET=LB.VINCULACIONDET AND L.FECHAINI=LB.FECHAINI AND L.FECHA=LB.FECHAFIN
                        INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO=P.CODEMPLEADO AND V.NUMVINCULACION=LB.NUMVINCULACION
                        LEFT JOIN VINCULACION_TPP V2 ON V2.NUMVINCULACION=P.CODCAUSANTE
                        INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION=LB.NUMVINCULACION AND VD.VINCULACIONDET=LB.VINCULACIONDET
                        INNER JOIN EMPLEADO_TPP E1 ON E1.CODEMPLEADO=P.CODCAUSANTE--BENEFICIARIO
                        INNER JOIN EMPLEADO_TPP E2 ON E2.CODEMPLEADO=P.CODEMPLEADO--EMPLEADO O PENSIONADO
                        INNER JOIN TIPODOCUMENTO_TPP TD1 ON TD1.CODTIPODOCUMENTO=E1.CODTIPODOCUMENTO
                        INNER JOIN TIPODOCUMENTO_TPP TD2 ON TD2.CODTIPODOCUMENTO=E2.CODTIPODOCUMENTO
                        INNER JOIN CIUDAD_TH CI1 ON CI1.CODCIUDAD=E2.CODCIUDADNACIMIENTO
                        INNER JOIN CIUDAD_TH CI2 ON CI2.CODCIUDAD=E2.CODCIUDADRESIDENCIA
                        INNER JOIN PENSIONADOTIPO_TH PAT ON PAT.CODPENSIONADOTIPO=P.CODPENSIONADOTIPO
                        INNER JOIN PENSIONTIPO_TH POT ON POT.CODPENSIONTIPO=P.CODPENSIONTIPO
                        LEFT JOIN ACTOADMINISTRATIVO_TH AA ON AA.CODACTOADMINISTRATIVO=P.CODACTOADMINISTRATIVO
                        INNER JOIN TERCEROS_TCL T3 ON T3.CODTERCERO=(SELECT E.CODTERCERO FROM EMPRESA_TPP E WHERE E.CODEMPRESA=1)--QUIEN PAGA LA PENSION
                        WHERE
                        1=1
                        AND L.CODCONCEPTO IN (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION=6067)
                        AND LB.CODNOMINA LIKE CONCAT(CONCAT(" + Motor.CrearParam(cmdTmp, "Anio") + "," + Motor.CrearParam(cmdTmp, "Mes") + @"),'%')
                        GROUP BY
                        LB.FECHAINI,
                        LB.FECHAFIN,
                        T3.NIT";

                    // Anio and Mes are concatenated with a trailing '%', so LB.CODNOMINA has to
                    // start with the year text followed directly by the month text. A month sent
                    // as "7" and one sent as "07" therefore match different codes.
                    Motor.ValorParam(cmdTmp, "Anio", ResultadoParametro(0));
                    Motor.ValorParam(cmdTmp, "Mes", ResultadoParametro(1));

                    // The command is created without a connection, so it has to be tied to the
                    // open connection before ExecuteReader.
                    cmdTmp.Connection = cnBD;

                    using (drdTmp = cmdTmp.ExecuteReader())
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");

                        while (drdTmp.Read())
                        {
                            sregistro = true;

                            Texto.Clear();
                            Texto.Append(drdTmp["TIPOREGISTRO"].ToString() + sSeparador);
                            // Payer NIT passed through LPad with width 12 and '0' fill; the same
                            // padded value reappears inside the composed name below.
                            Texto.Append(Funcion.LPad(drdTmp["NITEMPRESA"].ToString(), 12, '0') + sSeparador);
                            // DBNull.ToString() returns an empty string, so a null date leaves an
                            // empty field instead of failing in Convert.ToDateTime. Summary dates
                            // use the compact yyyyMMdd form.
                            if (drdTmp["FECHAINI"].ToString() == "")
                            {
                                Texto.Append(sSeparador);
                            }
                            else
                            {
                                Texto.Append(Convert.ToDateTime(drdTmp["FECHAINI"]).ToString("yyyyMMdd") + sSeparador);
                            }
                            if (drdTmp["FECHAFIN"].ToString() == "")
                            {
                                Texto.Append(sSeparador);
                            }
                            else
                            {
                                Texto.Append(Convert.ToDateTime(drdTmp["FECHAFIN"]).ToString("yyyyMMdd") + sSeparador);
                            }
                            // Distinct pensioner and causante pairs for this group, passed through
                            // LPad with width 8 and '0' fill.
                            Texto.Append(Funcion.LPad(drdTmp["NUMREGISTROS"].ToString(),8,'0') + sSeparador);
                            // Last field of the summary line: "PUB250", then parameter 3, FECHAFIN
                            // as yyyyMMdd, "NI", the padded payer NIT, "NI" and parameter 2 padded
                            // to 12. This conversion has no empty check, so the row needs a
                            // FECHAFIN here. Each ResultadoParametro call parses the XML again.
                            sNombreArchivo = "PUB250"+ sCodpension + Convert.ToDateTime(drdTmp["FECHAFIN"]).ToString("yyyyMMdd") + "NI"
                                + Funcion.LPad(drdTmp["NITEMPRESA"].ToString(), 12, '0')
                                + "NI" + Funcion.LPad(ResultadoParametro(2).ToString(), 12, '0');
                            Texto.Append(sNombreArchivo);

                            if (bCterEspeciales) Texto = prcHerramientas.ReemplazarCaracteresEspeciales(Texto);

                            // Receives the reader while it is still on the current row, before
                            // that line is written.
                            prcHerramientas.GenerarNodoGuia(drdTmp);
                            // Writes the line; the true argument is passed the same way for
                            // summary and detail lines.
                            prcHerramientas.EscribirLinea(Texto, true);
                        }
                    }
                }

                using (cmd2 = Motor.CrearCommand())
                {
                    // One row per pensioner group. When the pensioner is their own causante
                    // (CODEMPLEADO equals CODCAUSANTE), the CASE expressions return NULL for the
                    // beneficiary fields. MESADA_PENSIONAL sums L.VALOR over the grouped
                    // liquidation rows, which are joined on CODNOMINA, unlike the summary query.
                    // Status and death-date columns are filled only when the pension type code
                    // appears as a substring of configuration 6068. Because this is substring
                    // matching, a code 1 also matches text that contains 12. A retirement cause
                    // listed in configuration 1030 marks the pensioner or causante with '1'. Rows
                    // are ordered by the pensioner's first surname.
                    cmd2.CommandText = @" SELECT 
                                                    '2' TIPOREGISTRO,
                                                    (CASE WHEN P.CODEMPLEADO != P.CODCAUSANTE THEN " + Motor.Sql.Owner() + @" ALIASNUMERO_FRH('RUAF_TIPODOC',E1.CODTIPODOCUMENTO) ELSE NULL END) TIPODOCUMENTO1,    
                                                    (CASE WHEN P.CODEMPLEADO != P.CODCAUSANTE THEN E1.NUMDOCUMENTO ELSE NULL END) NUMDOCUMENTO1,--BENEFICIARIO
                                                    (CASE WHEN P.CODEMPLEADO != P.CODCAUSANTE THEN E1.APELLIDO1 ELSE NULL END) APELLIDO1BEN,
                                                    (CASE WHEN P.CODEMPLEADO != P.CODCAUSANTE THEN E1.APELLIDO2 ELSE NULL END) APELLIDO2BEN,
                                                    (CASE WHEN P.CODEMPLEADO != P.CODCAUSANTE THEN E1.NOMBRE1 ELSE NULL END) NOMBRE1BEN,  
                                                    (CASE WHEN P.CODEMPLEADO != P.CODCAUSANTE THEN E1.NOMBRE2 ELSE NULL END) NOMBRE2BEN,  
                                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('RUAF_TIPODOC',E2.CODTIPODOCUMENTO) TIPODOCUMENTO2,
                                                    E2.NUMDOCUMENTO NUMDOCUMENTO2, --EMPLEADO
                                                    E2.SEXO,
                                                    E2.FECHANACIMIENTO,
                                                    CI1.CODDEPARTAMENTO CODDEPARTAMENTO1,
                                                    E2.CODCIUDADNACIMIENTO,
                                                    E2.APELLIDO1 APELLIDO1PEN,
                                                    E2.APELLIDO2 APELLIDO2PEN,
                                                    E2.NOMBRE1 NOMBRE1PEN,
                                                    E2.NOMBRE2 NOMBRE2PEN,
                                                    CI2.CODDEPARTAMENTO CODDEPARTAMENTO2,
                                                    E2.CODCIUDADRESIDENCIA,
                                                    (CASE WHEN (SELECT I.VALOR FROM INFOADICIONAL_TPP I WHERE I.CODEMPLEADO=E2.CODEMPLEADO AND CODINFOADICIONALTIPO='RESIE') IN ('S','1')  THEN 'S' ELSE 'N' END) RESEXTERIOR,
                                                    (CASE WHEN (SELECT I.VALOR FROM INFOADICIONAL_TPP I WHERE I.CODEMPLEADO=E2.CODEMPLEADO AND CODINFOADICIONALTIPO='PAGOE') IN ('S','1')  THEN 'S' ELSE 'N' END) PAGOEXTERIOR,
                                                    'NI' TIPO1,
                                                    T3.NIT NIT1,
                                                    T3.DV,
                                                    T3.TERCERO TERCERO1,
                                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('RUAF_TIPOPENSION',P.CODPENSIONTIPO) CODPENSIONTIPO,
                                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('RUAF_TIPOPENSIONADO',PAT.CODPENSIONADOTIPO) PENSIONADOTIPO,
                                                    '' MODALIDADPENSION,
                                                    P.ESCOMPARTIDA,
                                                    P.NUMACTOADMINISTRATIVO,
                                                    P.FECHAACTOADMINISTRATIVO,
                                                    V.FECHAINGRESONOMINA,
                                                    '' FECHA_SUSPENSION,
                                                    '' CAUSA_SUSPENCION,
                                                    SUM(L.VALOR) MESADA_PENSIONAL,
                                                    '0' PORCENTAJEINGRESO,
                                                    '0' PERDIDAINCAPACIDAD,
                                                    '0' PERDIDAINVALIDEZ,
                                                    'NI' TIPO2,
                                                    T3.NIT NIT2,
                                                    T3.TERCERO TERCERO2,
                                                    'NI' TIPO3,
                                                    T3.NIT NIT3,
                                                    T3.TERCERO TERCERO3,
                                                    '' IDENTIFICACIONRUAF,
                                                    (CASE WHEN (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION=6068) LIKE  CONCAT('%',CONCAT(P.CODPENSIONTIPO,'%')) THEN (CASE WHEN V.CODCAUSARETIRO IN (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION=1030) AND V.RETIROFECHA IS NOT NULL THEN '1' ELSE '0' END) ELSE NULL END) ESTADOPENSIONADO,
                                                    (CASE WHEN (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION=6068) LIKE  CONCAT('%',CONCAT(P.CODPENSIONTIPO,'%')) THEN (CASE WHEN V.CODCAUSARETIRO IN (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION=1030) THEN V.RETIROFECHA ELSE NULL END) ELSE NULL END) FECHAFALLEPENSIONADO,
                                                    (CASE WHEN (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION=6068) LIKE  CONCAT('%',CONCAT(P.CODPENSIONTIPO,'%')) THEN (CASE WHEN V2.CODCAUSARETIRO IN (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION=1030) AND V2.RETIROFECHA IS NOT NULL THEN '1' ELSE '0' END) ELSE NULL END) ESTADOCAUSANTE,
                                                    (CASE WHEN (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION=6068) LIKE  CONCAT('%',CONCAT(P.CODPENSIONTIPO,'%')) THEN (CASE WHEN V2.CODCAUSARETIRO IN (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION=1030) THEN V2.RETIROFECHA ELSE NULL END) ELSE NULL END) FECHAFALLECAUSANTE,
                                                    P.PORCENTAJE,
                                                    P.CODPENSIONTIPO
                                                    FROM PENSIONADO_TPP P
                                                    INNER JOIN LIQUIDACIONBASE_TCL LB ON LB.NUMVINCULACION=P.NUMVINCULACION
                                                    INNER JOIN LIQUIDACION_TCL L ON L.NUMVINCULACION=LB.NUMVINCULACION AND L.VINCULACIONDET=LB.VINCULACIONDET AND L.CODNOMINA=LB.CODNOMINA  
                                                    INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO=P.CODEMPLEADO AND V.NUMVINCULACION=LB.NUMVINCULACION
                                                    LEFT JOIN VINCULACION_TPP V2 ON V2.NUMVINCULACION=P.CODCAUSANTE
                                                    INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION=LB.NUMVINCULACION AND VD.VINCULACIONDET=LB.VINCULACIONDET
                                                    INNER JOIN EMPLEADO_TPP E1 ON E1.CODEMPLEADO=P.CODCAUSANTE--BENEFICIARIO
                                                    INNER JOIN EMPLEADO_TPP E2 ON E2.CODEMPLEADO=P.CODEMPLEADO--EMPLEADO O PENSIONADO
                                                    INNER JOIN TIPODOCUMENTO_TPP TD1 ON TD1.CODTIPODOCUMENTO=E1.CODTIPODOCUMENTO
                                                    INNER JOIN TIPODOCUMENTO_TPP TD2 ON TD2.CODTIPODOCUMENTO=E2.CODTIPODOCUMENTO
                                                    INNER JOIN CIUDAD_TH CI1 ON CI1.CODCIUDAD=E2.CODCIUDADNACIMIENTO
                                                    INNER JOIN CIUDAD_TH CI2 ON CI2.CODCIUDAD=E2.CODCIUDADRESIDENCIA
                                                    INNER JOIN PENSIONADOTIPO_TH PAT ON PAT.CODPENSIONADOTIPO=P.CODPENSIONADOTIPO
                                                    INNER JOIN PENSIONTIPO_TH POT ON POT.CODPENSIONTIPO=P.CODPENSIONTIPO
                                                    LEFT JOIN ACTOADMINISTRATIVO_TH AA ON AA.CODACTOADMINISTRATIVO=P.CODACTOADMINISTRATIVO
                                                    INNER JOIN TERCEROS_TCL T3 ON T3.CODTERCERO=(SELECT E.CODTERCERO FROM EMPRESA_TPP E WHERE E.CODEMPRESA=1)--QUIEN PAGA LA PENSION
                                                    WHERE
                                                    1=1
                                                    AND LB.CODNOMINA LIKE CONCAT(CONCAT(" + Motor.CrearParam(cmd2, "Anio") + "," + Motor.CrearParam(cmd2, "Mes") + @"),'%')
                                                    AND L.CODCONCEPTO IN (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION=6067)
                                                    GROUP BY
                                                    (CASE WHEN P.CODEMPLEADO != P.CODCAUSANTE THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('RUAF_TIPODOC',E1.CODTIPODOCUMENTO) ELSE NULL END) ,    
                                                    (CASE WHEN P.CODEMPLEADO != P.CODCAUSANTE THEN E1.NUMDOCUMENTO ELSE NULL END) ,--BENEFICIARIO
                                                    (CASE WHEN P.CODEMPLEADO != P.CODCAUSANTE THEN E1.APELLIDO1 ELSE NULL END) ,
                                                    (CASE WHEN P.CODEMPLEADO != P.CODCAUSANTE THEN E1.APELLIDO2 ELSE NULL END) ,
                                                    (CASE WHEN P.CODEMPLEADO != P.CODCAUSANTE THEN E1.NOMBRE1 ELSE NULL END) ,  
                                                    (CASE WHEN P.CODEMPLEADO != P.CODCAUSANTE THEN E1.NOMBRE2 ELSE NULL END) ,  
                                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('RUAF_TIPODOC',E2.CODTIPODOCUMENTO) ,
                                                    E2.NUMDOCUMENTO , --EMPLEADO
                                                    E2.SEXO,
                                                    E2.FECHANACIMIENTO,
                                                    CI1.CODDEPARTAMENTO ,
                                                    E2.CODCIUDADNACIMIENTO,
                                                    E2.APELLIDO1 ,
                                                    E2.APELLIDO2 ,
                                                    E2.NOMBRE1 ,
                                                    E2.NOMBRE2 ,
                                                    CI2.CODDEPARTAMENTO ,
                                                    E2.CODCIUDADRESIDENCIA,
                                                    E2.CODEMPLEADO,
                                                    T3.NIT ,
                                                    T3.DV,
                                                    T3.TERCERO ,
                                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('RUAF_TIPOPENSION',P.CODPENSIONTIPO) ,
                                                    " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('RUAF_TIPOPENSIONADO',PAT.CODPENSIONADOTIPO) ,
                                                    P.ESCOMPARTIDA,
                                                    --P.CODACTOADMINISTRATIVO,
                                                    P.NUMACTOADMINISTRATIVO,
                                                    --AA.ACTOADMINISTRATIVO,
                                                    P.FECHAACTOADMINISTRATIVO,
                                                    V.FECHAINGRESONOMINA,
                                                    T3.NIT ,
                                                    T3.TERCERO ,
                                                    T3.NIT ,
                                                    T3.TERCERO,
                                                    V.RETIROFECHA,
                                                    V2.RETIROFECHA,
                                                    V.CODCAUSARETIRO,
                                                    V2.CODCAUSARETIRO,                                                    
                                                    P.PORCENTAJE,
                                                    P.CODPENSIONTIPO
                                                    ORDER BY E2.APELLIDO1 ASC";

                    // Same prefix filter as the summary query, read again from parameters 0 and 1,
                    // so both sections cover the same payroll codes.
                    Motor.ValorParam(cmd2, "Anio", ResultadoParametro(0));
                    Motor.ValorParam(cmd2, "Mes", ResultadoParametro(1));

                   
                    cmd2.Connection = cnBD;
                    // Declared outside the loop but overwritten on each row before they are used,
                    // so no value carries from one row to the next.
                    decimal sCodpensiontipo;
                    sCodpensiontipo = 0;
                    decimal sPorpension;
                    sPorpension = 0;

                    using (drd2 = cmd2.ExecuteReader())
                    {
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");

                        while (drd2.Read())
                        {

                            Texto.Clear();
                            Texto.Append(drd2["TIPOREGISTRO"].ToString() + sSeparador);
                            // Dots are removed from the alias text. For a self-causante row the
                            // column is NULL, so the field ends up empty.
                            Texto.Append(drd2["TIPODOCUMENTO1"].ToString().Replace(".", "") + sSeparador);
                            Texto.Append(Funcion.LPad(drd2["NUMDOCUMENTO1"].ToString(), 17, '0') + sSeparador);
                            Texto.Append(Funcion.RPad(drd2["APELLIDO1BEN"].ToString(), 60, ' ') + sSeparador);
                            Texto.Append(Funcion.RPad(drd2["APELLIDO2BEN"].ToString(), 60, ' ') + sSeparador);
                            Texto.Append(Funcion.RPad(drd2["NOMBRE1BEN"].ToString(), 60, ' ') + sSeparador);
                            Texto.Append(Funcion.RPad(drd2["NOMBRE2BEN"].ToString(), 60, ' ') + sSeparador);
                            Texto.Append(drd2["TIPODOCUMENTO2"].ToString().Replace(".", "") + sSeparador);
                            Texto.Append(Funcion.LPad(drd2["NUMDOCUMENTO2"].ToString(), 17, '0') + sSeparador);
                            Texto.Append(drd2["SEXO"].ToString() + sSeparador);
                            // Birth date is converted without an empty check, so every pensioner
                            // row needs FECHANACIMIENTO. Detail dates use yyyy-MM-dd, unlike the
                            // compact form used in the summary lines.
                            Texto.Append(Convert.ToDateTime(drd2["FECHANACIMIENTO"]).ToString("yyyy-MM-dd") + sSeparador);
                            // The department code is written on its own, padded to 2, so the city
                            // field below keeps only the city's own part.
                            Texto.Append(Funcion.LPad(drd2["CODDEPARTAMENTO1"].ToString(), 2, '0') + sSeparador);
                            // City codes of 3 or more characters keep only their last three:
                            // "05001" becomes "001". Shorter codes are passed through LPad with
                            // width 3 and '0' fill instead.
                            if (drd2["CODCIUDADNACIMIENTO"].ToString().Length >= 3) {
                                Texto.Append(drd2["CODCIUDADNACIMIENTO"].ToString().Substring(drd2["CODCIUDADNACIMIENTO"].ToString().Length - 3, 3) + sSeparador); 
                            } else {
                                Texto.Append(Funcion.LPad(drd2["CODCIUDADNACIMIENTO"].ToString(), 3, '0') + sSeparador);
                            	
                            }
                            Texto.Append(Funcion.RPad(drd2["APELLIDO1PEN"].ToString(), 60, ' ') + sSeparador);
                            Texto.Append(Funcion.RPad(drd2["APELLIDO2PEN"].ToString(), 60, ' ') + sSeparador);
                            Texto.Append(Funcion.RPad(drd2["NOMBRE1PEN"].ToString(), 60, ' ') + sSeparador);
                            Texto.Append(Funcion.RPad(drd2["NOMBRE2PEN"].ToString(), 60, ' ') + sSeparador);
                            // Residence department and city follow the same 2-digit and
                            // 3-character rules as the birth place fields.
                            Texto.Append(Funcion.LPad(drd2["CODDEPARTAMENTO2"].ToString(), 2, '0') + sSeparador);
                            if (drd2["CODCIUDADRESIDENCIA"].ToString().Length >= 3) {
                                Texto.Append(drd2["CODCIUDADRESIDENCIA"].ToString().Substring(drd2["CODCIUDADRESIDENCIA"].ToString().Length - 3, 3) + sSeparador); 
                            } else {
                                Texto.Append(Funcion.LPad(drd2["CODCIUDADRESIDENCIA"].ToString(), 3, '0') + sSeparador);
                            	
                            }
                            // These flags are already 'S' or 'N' from the query: 'S' when the
                            // RESIE or PAGOE additional-info value is 'S' or '1', otherwise 'N',
                            // including when no value is found.
                            Texto.Append(drd2["RESEXTERIOR"].ToString() + sSeparador);
                            Texto.Append(drd2["PAGOEXTERIOR"].ToString() + sSeparador);
                            Texto.Append(drd2["TIPO1"].ToString().Replace(".", "") + sSeparador); 
                            // First entity block: literal type "NI", then the payer's NIT through
                            // LPad width 17, the check digit through width 1, and the name through
                            // RPad width 150.
                            Texto.Append(Funcion.LPad(drd2["NIT1"].ToString(), 17, '0') + sSeparador);
                            Texto.Append(Funcion.LPad(drd2["DV"].ToString(), 1, '0') + sSeparador);
                            Texto.Append(Funcion.RPad(drd2["TERCERO1"].ToString(), 150, ' ') + sSeparador);
                            Texto.Append(Funcion.LPad(drd2["CODPENSIONTIPO"].ToString(), 2,'0') + sSeparador);
                            Texto.Append(Funcion.LPad(drd2["PENSIONADOTIPO"].ToString(), 2, '0') + sSeparador);
                            // MODALIDADPENSION is the constant '' in the query, so this field is
                            // always whatever LPad produces from an empty string at width 2.
                            Texto.Append(Funcion.LPad(drd2["MODALIDADPENSION"].ToString(), 2, '0') + sSeparador);
                            Texto.Append(drd2["ESCOMPARTIDA"].ToString() + sSeparador);
                            Texto.Append(Funcion.RPad(drd2["NUMACTOADMINISTRATIVO"].ToString(), 10, ' ') + sSeparador);
                            // The act date and the payroll entry date can be NULL, and an empty
                            // ToString() leaves the field blank.
                            if (drd2["FECHAACTOADMINISTRATIVO"].ToString() == "")
                            {
                                Texto.Append(sSeparador);
                            }
                            else
                            {
                                Texto.Append(Convert.ToDateTime(drd2["FECHAACTOADMINISTRATIVO"]).ToString("yyyy-MM-dd") + sSeparador);
                            }
                            if (drd2["FECHAINGRESONOMINA"].ToString() == "")
                            {
                                Texto.Append(sSeparador);
                            }
                            else
                            {
                                Texto.Append(Convert.ToDateTime(drd2["FECHAINGRESONOMINA"]).ToString("yyyy-MM-dd") + sSeparador);
                            }
                            // FECHA_SUSPENSION is the constant '' in the query, so this branch
                            // always writes only the separator.
                            if (drd2["FECHA_SUSPENSION"].ToString() == "")
                            {
                                Texto.Append(sSeparador);
                            }
                            else
                            {
                                Texto.Append(Convert.ToDateTime(drd2["FECHA_SUSPENSION"]).ToString("yyyy-MM-dd") + sSeparador);
                            }
                            // CAUSA_SUSPENCION is also the constant '', so this field always comes
                            // from padding an empty value.
                            Texto.Append(Funcion.LPad(drd2["CAUSA_SUSPENCION"].ToString(), 2, '0') + sSeparador);                            
                            // The summed amount is turned to text with its default ToString, so
                            // any decimal part and its separator stay in the text before padding
                            // to 10.
                            Texto.Append(Funcion.LPad(drd2["MESADA_PENSIONAL"].ToString(), 10,'0') + sSeparador);
                            String sDecimales = "0.00000";
                            // The stored percentage is scaled to a fraction: PORCENTAJE 75 becomes
                            // 0.75, which the "0.00000" format writes as "0.75000". Both Parse and
                            // ToString use the current culture's decimal separator.
                            sPorpension = (!String.IsNullOrWhiteSpace(drd2["PORCENTAJE"].ToString())) ? decimal.Parse(drd2["PORCENTAJE"].ToString()) / 100 : 0; 
                            // Maps the raw pension type through AliasNumero, which runs one extra
                            // query per row. The result picks which of the three percentage
                            // columns gets the pensioner's fraction.
                            sCodpensiontipo =  AliasNumero(decimal.Parse(drd2["CODPENSIONTIPO"].ToString()));
                            // Result 1 puts the fraction first, 2 puts it second and 3 puts it
                            // third. For example, with result 2 and PORCENTAJE 75 the fields are
                            // "0.00000", "0.75000", "0.00000". The other two fields come from the
                            // constant '0' columns.
                            if (sCodpensiontipo.Equals(1))
                            {
                                Texto.Append(sPorpension.ToString(sDecimales) + sSeparador);
                                Texto.Append(decimal.Parse(drd2["PERDIDAINCAPACIDAD"].ToString()).ToString(sDecimales) + sSeparador);
                                Texto.Append(decimal.Parse(drd2["PERDIDAINVALIDEZ"].ToString()).ToString(sDecimales) + sSeparador);
                            }
                            else if (sCodpensiontipo.Equals(2))
                            {
                                Texto.Append(decimal.Parse(drd2["PORCENTAJEINGRESO"].ToString()).ToString(sDecimales) + sSeparador);
                                Texto.Append(sPorpension.ToString(sDecimales) + sSeparador);
                                Texto.Append(decimal.Parse(drd2["PERDIDAINVALIDEZ"].ToString()).ToString(sDecimales) + sSeparador);
                            }
                            else if (sCodpensiontipo.Equals(3))
                            {
                                Texto.Append(decimal.Parse(drd2["PORCENTAJEINGRESO"].ToString()).ToString(sDecimales) + sSeparador);
                                Texto.Append(decimal.Parse(drd2["PERDIDAINCAPACIDAD"].ToString()).ToString(sDecimales) + sSeparador);
                                Texto.Append(sPorpension.ToString(sDecimales) + sSeparador);
                            }
                            else
                            {
                                Texto.Append(decimal.Parse(drd2["PORCENTAJEINGRESO"].ToString()).ToString(sDecimales) + sSeparador);
                                Texto.Append(decimal.Parse(drd2["PERDIDAINCAPACIDAD"].ToString()).ToString(sDecimales) + sSeparador);
                                Texto.Append(decimal.Parse(drd2["PERDIDAINVALIDEZ"].ToString()).ToString(sDecimales) + sSeparador);
                            } 
                            // The second and third entity blocks repeat the payer's NIT and name
                            // from T3, with the same widths as the first block but without a check
                            // digit.
                            Texto.Append(drd2["TIPO2"].ToString().Replace(".", "") + sSeparador);
                            Texto.Append(Funcion.LPad(drd2["NIT2"].ToString(), 17, '0') + sSeparador);
                            Texto.Append(Funcion.RPad(drd2["TERCERO2"].ToString(), 150, ' ') + sSeparador);
                            Texto.Append(drd2["TIPO3"].ToString().Replace(".", "") + sSeparador);
                            Texto.Append(Funcion.LPad(drd2["NIT3"].ToString(), 17, '0') + sSeparador);
                            Texto.Append(Funcion.RPad(drd2["TERCERO3"].ToString(), 150, ' ') + sSeparador);
                            // IDENTIFICACIONRUAF is the constant '' in the query, so this field is
                            // always empty.
                            Texto.Append(drd2["IDENTIFICACIONRUAF"].ToString() + sSeparador);
                            // NULL when the pension type is not in configuration 6068, which
                            // leaves the field empty; otherwise '1' or '0'.
                            Texto.Append(drd2["ESTADOPENSIONADO"].ToString() + sSeparador);
                            // The death dates are filled only for 6068 types whose retirement
                            // cause is in configuration 1030. Otherwise they are NULL and the
                            // field is left blank.
                            if (drd2["FECHAFALLEPENSIONADO"].ToString() == "")
                            {
                                Texto.Append(sSeparador);
                            }
                            else
                            {
                                Texto.Append(Convert.ToDateTime(drd2["FECHAFALLEPENSIONADO"]).ToString("yyyy-MM-dd") + sSeparador);
                            }
                            // The causante comes from a LEFT JOIN on P.CODCAUSANTE, so with no
                            // matching vinculación the status is '0' for 6068 types and empty for
                            // the rest.
                            Texto.Append(drd2["ESTADOCAUSANTE"].ToString() + sSeparador);
                            if (drd2["FECHAFALLECAUSANTE"].ToString() == "")
                            {
                                Texto.Append(sSeparador);
                            }
                            else
                            {
                                Texto.Append(Convert.ToDateTime(drd2["FECHAFALLECAUSANTE"]).ToString("yyyy-MM-dd") + sSeparador);
                            }
                            if (bCterEspeciales) Texto = prcHerramientas.ReemplazarCaracteresEspeciales(Texto);

                            prcHerramientas.GenerarNodoGuia(drd2);
                            prcHerramientas.EscribirLinea(Texto, true);//Generar registro de detalle
                           
                        }
                    }
                }

                // These steps run even when neither query returned a row, so a file with no lines
                // is still finished and inserted.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                // The file has to be finished before InsertarArchivoPlano stores it, and Terminado
                // is set only after the insert succeeds.
                prcHerramientas.TerminarGeneracionArchivo();

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

            }
            catch (Exception ex)
            {
                // The exception is logged and its full text is stored as the Error status. It is
                // not rethrown, so the caller of Ejecutar sees a normal return.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // In the normal path the using block has already disposed the connection. This
                // only closes a connection that is still open after a failure.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }

        }
        /// <summary>
        /// Has to be called before Ejecutar: it supplies the parameter XML, request code and both
        /// flags, rebuilds bdPeticion, and sets the request to Proceso.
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
        /// Looks up CODSALIDA for the given pension type in the RUAFPORCENTAJE alias entries and
        /// converts it to decimal. 0 is passed as LeerEscalar's second argument, and the caller
        /// treats any result other than 1, 2 or 3 as the all-constant case. The type's text is
        /// concatenated directly into the SQL.
        /// </summary>
        public decimal AliasNumero(decimal tipopension)
        {

            string sSql = "SELECT CODSALIDA FROM ALIASNUMERODET_TH where CODALIASNUMERO = 'RUAFPORCENTAJE' AND CODENTRADA = " + tipopension;
            return Convert.ToDecimal(Motor.LeerEscalar(sSql, 0));

        }
        /// <summary>
        /// Reads Nitempresa of company 1 on a connection created and disposed here, and returns it
        /// as text. The codEmpresa argument does not change the query.
        /// </summary>
        public string ObtenerNit(string codEmpresa)
        {
            IDbCommand cmd;
            IDbConnection cnn;
            string rsNit = "";
            using (cnn = Motor.CrearConnection())
            {
                using (cmd = Motor.CrearCommand(cnn))
                {
                    cmd.CommandText = " Select Nitempresa From Empresa_TPP Where CodEmpresa = 1 ";
                    rsNit = Motor.LeerEscalar(cmd, "").ToString();
                }
            }
            return rsNit;
        }
        /// <summary>
        /// Parses sParamXML, takes the first PeticionReporte element, its Params child, and the
        /// iIndex-th Param in that list. Cod has to be numeric or decimal.Parse throws. TipoDato
        /// "F" returns a DateTime parsed from the yyyy/MM/dd form; any other type returns the Valor
        /// text. An index past the last Param gives a null node, and the next SelectSingleNode call
        /// then throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iparametro;
            object oValor;
            string sTipo;
            XmlDocument XMLDoc = new XmlDocument();

            XMLDoc.LoadXml(sParamXML);
            XmlNode XDoc = XMLDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode Paramn_ = XDoc.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iparametro = decimal.Parse(Paramn_.SelectSingleNode("Cod").InnerText);
            sTipo = Paramn_.SelectSingleNode("TipoDato").InnerText.ToString();

            if (sTipo == "F")
                oValor = DateTime.ParseExact(Paramn_.SelectSingleNode("Valor").InnerText, @"yyyy/MM/dd", null);
            else
                oValor = Paramn_.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }
    }
}
