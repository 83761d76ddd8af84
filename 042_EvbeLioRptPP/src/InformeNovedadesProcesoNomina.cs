/*
 * Builds a semicolon-separated report of payroll novelties and stores it as a CSV file attached to
 * a report request. Inicializar stores the request XML, the request code and two flags. Ejecutar
 * then reads eight positional parameters through ResultadoParametro, writes a fixed 43-column
 * header and runs one query of four UNION ALL blocks. It writes each result row as one line
 * through HerramientasReportes. The blocks cover confirmed RETIRO records, detail-row novelties,
 * absences and vacations taken, and are tagged 1 to 4 in the last column. Progress, completion and
 * failure go to the request record through PeticionBD under the stored code, so Inicializar has to
 * run before Ejecutar.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// Report job on top of BaseBD, whose Motor supplies the connection, the command and the
    /// parameter syntax used in the query text. One instance carries the state of a single request
    /// from Inicializar through Ejecutar.
    /// </summary>
    class InformeNovedadesProcesoNomina : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Owns the output file for the run. inicializarGeneracionArchivo starts it, EscribirLinea
        /// and GenerarNodoGuia feed it, TerminarGeneracionArchivo finishes it and
        /// InsertarArchivoPlano stores it.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field as well as the using variable so that the finally block in Ejecutar can
        /// still reach the connection after an exception.
        /// </summary>
        IDbConnection cnBD = null;
        /// <summary>
        /// Writes status messages for the request identified by CodPeticion. Inicializar replaces
        /// the instance the constructor built.
        /// </summary>
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;
        /// <summary>
        /// Request code set only by Inicializar. Every CambiarEstado call and the final
        /// InsertarArchivoPlano call use it, so it must be set before Ejecutar runs.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, each data row goes through ReemplazarCaracteresEspeciales before it is
        /// written; the header row never does.
        /// </summary>
        bool bCterEspeciales = false;
        /// <summary>
        /// Passed unchanged both to inicializarGeneracionArchivo and to InsertarArchivoPlano, so
        /// the start and the storage of the file see the same value.
        /// </summary>
        bool bArchivoBase = false;
        /// <summary>
        /// Request XML that ResultadoParametro parses again on every call; Inicializar fills it.
        /// </summary>
        string sParamXML = "";
        
        /// <summary>
        /// Creates the report helper and the status writer from the base class's Motor, before any
        /// request data is known. Inicializar later swaps bdPeticion for a fresh instance.
        /// </summary>
        public InformeNovedadesProcesoNomina(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Overload whose single object argument fits callbacks that hand over a state object. The
        /// argument is ignored, and the report runs with whatever Inicializar stored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole report on its own connection in a fixed order. It opens the connection,
        /// starts the file, reads the parameters and writes the header. It then builds and binds
        /// the query, writes one line per row, and finishes, inserts and marks the file as done.
        /// Any exception lands in the catch, which records the request as Error instead of
        /// rethrowing.
        /// </summary>
        public void Ejecutar()
        {
            // File name and identifier handed to inicializarGeneracionArchivo together with
            // bArchivoBase.
            string sNombreArchivo = "InformeNovedadesProcesoNomina";
            string sID = "VINCULACIONDET_TPP";
            try
            {
                // The same connection object is bound to the using variable and to cnBD. The using
                // disposes it, and the finally block closes it only if it still reports Open.
                using (IDbConnection cn = cnBD = Motor.CrearConnection())
                {
                    // One builder serves the header and then every data row; it is cleared at the
                    // start of each row.
                    var sb = new System.Text.StringBuilder();

                    cnBD.Open();

                    // Started before the parameters are read, so a parameter error below happens
                    // after the file has been started.
                    prcHerramientas.inicializarGeneracionArchivo(sNombreArchivo, sID, bArchivoBase);
                    // Number of rows read so far. It drives the progress messages only and is
                    // never written to the file.
                    decimal iCantRegs = 0;
                    // Field separator. Every field, the last one included, is followed by it, in
                    // the header and in the data rows alike.
                    string sSeparador = ";";

                    // aqui recogemos los parametros del XML, el indice debe corresponder al orden en que se agregaron
                    string sVinculacionNovedadIni = ResultadoParametro(0).ToString();
                    // Indexes 0 and 1 are the low and high bounds of the novelty code range. They
                    // stay strings and are bound as strings to the BETWEEN test in all four
                    // blocks.
                    string sVinculacionNovedadFin = ResultadoParametro(1).ToString();
                    // For a parameter of type F, ResultadoParametro already returns a DateTime, or
                    // DateTime.MinValue if its text did not parse; here that value is turned to
                    // text and parsed again. A MinValue result leaves the matching date filter out
                    // of the query, so an unreadable date removes the bound. A non-F parameter
                    // whose text DateTime.Parse cannot read throws, and the request ends in Error.
                    DateTime dtFechaIni = ResultadoParametro(2).ToString() == null ? DateTime.MinValue : DateTime.Parse(ResultadoParametro(2).ToString());
                    // Index 3 is the upper bound paired with index 2. Both are compared, in each
                    // block, with the column that block outputs as FECHALIQUIDACION.
                    DateTime dtFechaFin = ResultadoParametro(3).ToString() == null ? DateTime.MinValue : DateTime.Parse(ResultadoParametro(3).ToString());
                    // Cost-centre prefix. Each block keeps rows whose CODCENTROCOSTO starts with
                    // this text, so a value of 12 matches both code 12 and code 1205.
                    string sCentroCosto = ResultadoParametro(4).ToString();
                    // Indexes 5 and 6 bound the novelty's own date rather than the liquidation
                    // date. Which column that is depends on the block, as the filters below show.
                    DateTime dtFechaIniC = ResultadoParametro(5).ToString() == null ? DateTime.MinValue : DateTime.Parse(ResultadoParametro(5).ToString());
                    DateTime dtFechaFinC = ResultadoParametro(6).ToString() == null ? DateTime.MinValue : DateTime.Parse(ResultadoParametro(6).ToString());
                    // Index 7 must be numeric: decimal.Parse throws otherwise, and the catch marks
                    // the request as Error before the header is written. Unlike the dates, it is
                    // always bound, so every block filters on exactly one CODESQUEMAGRUPO.
                    decimal lCodEsquemaGrupo = decimal.Parse(ResultadoParametro(7).ToString());

                    // Encabezado
                    sb.Append("NUMERODOCUMENTO" + sSeparador);
                    // The header has 43 names, one per query column and in the same order. The
                    // reader loop writes columns 0 to 42 by position, so a column added to the
                    // query needs a name here and a matching Append in the loop.
                    sb.Append("EMPLEADO" + sSeparador);
                    sb.Append("TIPOVINCULACION" + sSeparador);
                    sb.Append("NUMEROVINCULACION" + sSeparador);
                    sb.Append("FECHAINGRESOEMPRESA" + sSeparador);
                    sb.Append("CARGO" + sSeparador);
                    sb.Append("GRADO" + sSeparador);
                    sb.Append("CODIGO" + sSeparador);
                    sb.Append("BASICO" + sSeparador);
                    sb.Append("DEDICACIONLABORAL" + sSeparador);
                    // Header names need not equal the SQL aliases: the query returns
                    // NIVELCONTRATACION in this position, and position alone links them.
                    sb.Append("TIPOCONTRATO" + sSeparador);
                    sb.Append("AREAEDUCATIVA" + sSeparador);
                    sb.Append("NIVELEDUCACION" + sSeparador);
                    sb.Append("AREABASE" + sSeparador);
                    sb.Append("AREAENCARGO" + sSeparador);
                    sb.Append("DEPENDENCIA" + sSeparador);
                    sb.Append("CODCENTROCOSTO" + sSeparador);
                    sb.Append("CENTROCOSTO" + sSeparador);
                    sb.Append("CIUDADUBICACIONLABORAL" + sSeparador);
                    sb.Append("SUCURSAL" + sSeparador);
                    sb.Append("ID_NOVEDAD" + sSeparador);
                    sb.Append("NOMBRENOVEDAD" + sSeparador);
                    sb.Append("SITUACIONLABORAL" + sSeparador);
                    sb.Append("FECHAINICIONOVEDAD" + sSeparador);
                    sb.Append("FECHAFINNOVEDAD" + sSeparador);
                    sb.Append("FECHADEOCURRENCIA" + sSeparador);
                    sb.Append("ACTOADMINISTRATIVO" + sSeparador);
                    sb.Append("NUMEROACTOADMINISTRATIVO" + sSeparador);
                    sb.Append("FECHAACTOADMINSTRATIVO" + sSeparador);
                    sb.Append("ESTADO" + sSeparador);
                    sb.Append("ID_JORNADA" + sSeparador);
                    sb.Append("JORNADA" + sSeparador);
                    sb.Append("TIPOREG" + sSeparador);
                    sb.Append("NUMEROINCAPACIDAD" + sSeparador);
                    // The query calls this column CODDIAGNOSTICOTIPO. In the same way,
                    // FECHADEOCURRENCIA is read from FECHAOCURRENCIA and FECHADELREGISTRO from
                    // FECHAREGISTRO.
                    sb.Append("CODIGODIAGNOSTICO" + sSeparador);
                    sb.Append("NOMBREDIAGNOSTICO" + sSeparador);
                    sb.Append("TIPOENFERMEDAD" + sSeparador);
                    sb.Append("PRORROGA" + sSeparador);
                    sb.Append("OBSERVACIONES" + sSeparador);
                    sb.Append("FECHADELREGISTRO" + sSeparador);
                    sb.Append("FECHALIQUIDACION" + sSeparador);
                    sb.Append("USUARIO" + sSeparador);
                    // Last column, filled by the constant 1 to 4 that tells which UNION block
                    // produced the row.
                    sb.Append("TIPONOVEDAD" + sSeparador);
                    // Written before the query runs, so a request with no matching rows still gets
                    // a file that holds only this header line.
                    prcHerramientas.EscribirLinea(sb, true);

                    // The command is built in several steps: the text is assembled piece by piece,
                    // the values are bound afterwards, and only then is it executed.
                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        // Block 1 (TIPONOVEDAD 1) takes VINCULACION_TPP rows that have RETIROFECHA
                        // set and RETIROCONFIRMADO = 'S'. Each is joined to the detail row with
                        // the greatest FECHAINI for that NUMVINCULACION. Its novelty code is not
                        // read from the row but from CONFIGURACION_TH code 6062, and that
                        // configured value is what must fall inside the requested range. Columns
                        // with no source here are NULL placeholders, so all four blocks keep the
                        // same column count for UNION ALL. This block calls CrearParam with the
                        // command, while the later blocks only call NombreParam, so each parameter
                        // is registered here.
                        cmd.CommandText = @"SELECT 
                            EMP.NUMDOCUMENTO,
                            EMP.EMPLEADO,
                            VTP.VINCULACIONTIPO,
                            VIN.NUMVINCULACION,
                            VIN.FECHAINGRESOEMPRESA,
                            CASE WHEN VCE.CODENCARGO IS NULL THEN VCE.CARGOEMPRESA ELSE VCE.CARGOENCARGO END AS CARGO,
                            VDE.GRADO,
                            VCE.CODCARGO AS CODIGO,
                            VDE.BASICO,
                            DLB.DEDICACIONLABORAL,
                            NCO.NIVELCONTRATACION,
                            AED.AREAEDUCATIVA,
                            NED.NIVELEDUCACION,
                            ABA.AREA AS AREABASE,
                            AET.AREA AS  AREAENCARGO,
                            DPD.DEPENDENCIA,
                            VDE.CODCENTROCOSTO,
                            CCT.CENTROCOSTO,
                            CDU.CIUDAD AS CIUDADUBICACIONLABORAL,
                            SCS.SUCURSAL,
                            VNO.CODVINCULACIONNOVEDAD AS ID_NOVEDAD,
                            VNO.VINCULACIONNOVEDAD AS NOMBRENOVEDAD,
                            SLA.SITUACIONLABORAL,
                            TO_DATE('') AS FECHAINICIONOVEDAD,
                            TO_DATE('') AS FECHAFINNOVEDAD,
                            NULL AS FECHAOCURRENCIA,
                            AC.ACTOADMINISTRATIVO,
                            VIN.RETIRONUMEROACTOADMINISTRATIVO AS NUMEROACTOADMINISTRATIVO,
                            VIN.RETIROFECHAACTOADMINISTRATIVO AS FECHAACTOADMINISTRATIVO,
                            CASE WHEN(VIN.RETIROCONFIRMADO= 'S') THEN  'CONFIRMADO' ELSE 'NO CONFIRMADO' END AS ESTADO,
                            TRN.CODTURNO AS ID_JORNADA,
                            TRN.TURNO AS JORNADA,
                            NULL TIPOREG,
                            NULL NUMEROINCAPACIDAD,
                            NULL CODDIAGNOSTICOTIPO,
                            NULL DIAGNOSTICOTIPO,
                            NULL TIPOENFERMEDAD,
                            NULL PRORROGA,
                            VDE.OBS AS OBSERVACIONES,
                            VIN.FECHACREACION AS FECHAREGISTRO,
                            VIN.RETIROFECHALIQ,
                            USO.DESCRIPCIONUSUARIO AS USUARIO,
                            1 TIPONOVEDAD
                            FROM  VINCULACION_TPP VIN
                            INNER JOIN EMPLEADO_VIPP EMP ON EMP.CODEMPLEADO = VIN.CODEMPLEADO                                                                                                                                                                                                                                                                                                                                                                                             
                            INNER JOIN VINCULACIONDET_TPP VDE ON VDE.NUMVINCULACION = VIN.NUMVINCULACION  AND VDE.CODEMPLEADO=VIN.CODEMPLEADO AND VDE.FECHAINI=(SELECT MAX(VDE2.FECHAINI) FROM VINCULACIONDET_TPP VDE2 WHERE VDE2.NUMVINCULACION = VDE.NUMVINCULACION )
                            INNER JOIN VINCULACIONTIPO_TPP VTP ON VTP.CODVINCULACIONTIPO = VDE.CODVINCULACIONTIPO
                            INNER JOIN VINCULACION_TPP VIS ON VIS.CODEMPLEADO = VDE.CODEMPLEADO AND VIS.NUMVINCULACION = VDE.NUMVINCULACION
                            INNER JOIN VINCULACIONCARGOEMPRESA_VIPP VCE   ON VCE.CODCARGOEMPRESA = VDE.CODCARGOEMPRESA AND VCE.NUMVINCULACION = VDE.NUMVINCULACION AND VCE.VINCULACIONDET = VDE.VINCULACIONDET
                            INNER JOIN DEDICACIONLABORAL_TPP DLB ON DLB.CODDEDICACIONLABORAL = VDE.CODDEDICACIONLABORAL
                            INNER JOIN NIVELCONTRATACION_TPP NCO ON NCO.CODNIVELCONTRATACION = VDE.CODNIVELCONTRATACION
                            LEFT JOIN AREAEDUCATIVA_TPP AED ON AED.CODAREAEDUCATIVA = VDE.CODAREAEDUCATIVA
                            INNER JOIN EMPLEADO_TPP EMPP ON EMPP.CODEMPLEADO=VDE.CODEMPLEADO
                            LEFT JOIN NIVELEDUCACION_TPP NED ON NED.CODNIVELEDUCACION = EMPP.CODNIVELEDUCACION
                            INNER JOIN AREA_TPP ABA ON ABA.CODAREA = VDE.CODAREA
                            LEFT  JOIN VINCULACIONDET_TPP VDP ON VDP.CODEMPLEADO = VDE.REFNUMVINCULACION
                            LEFT  JOIN AREA_TPP AET ON VDP.CODAREA = AET.CODAREA
                            INNER JOIN DEPENDENCIA_TEO DPD ON DPD.CODDEPENDENCIA = VDE.CODDEPENDENCIA
                            INNER JOIN CENTROCOSTO_TPP CCT ON CCT.CODCENTROCOSTO = VDE.CODCENTROCOSTO
                            INNER JOIN CIUDAD_TH CDU ON CDU.CODCIUDAD = VDE.CODCIUDADUBICACIONLABORAL
                            INNER JOIN SUCURSAL_TPP SCS ON SCS.CODSUCURSAL = VDE.CODSUCURSAL
                            INNER JOIN VINCULACIONNOVEDAD_TPP VNO ON VNO.CODVINCULACIONNOVEDAD = (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6062)
                            INNER JOIN SITUACIONLABORAL_TPP SLA ON SLA.CODSITUACIONLABORAL = VDE.CODSITUACIONLABORAL
                            INNER JOIN ACTOADMINISTRATIVO_TH AC ON VIN.RETIROCODACTOADMINISTRATIVO = AC.CODACTOADMINISTRATIVO
                            INNER JOIN TURNO_TPP TRN ON TRN.CODTURNO = VDE.CODTURNO
                            INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = VDE.CODESQUEMA
                            INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
                            INNER JOIN USUARIO_TH USO ON USO.USUARIO = VIN.USUARIO
                            WHERE 1 = 1
                            AND VIN.RETIROFECHA IS NOT NULL 
                            AND VIN.RETIROCONFIRMADO = 'S'
                            AND(SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 6062) BETWEEN " + Motor.CrearParam(cmd, "VINCULACIONNOVEDADINI") + " AND " + Motor.CrearParam(cmd, "VINCULACIONNOVEDADFIN") + @"  
                            AND VDE.CODCENTROCOSTO LIKE CONCAT(" + Motor.CrearParam(cmd, "CENTROCOSTO") + @", '%') 
                            AND GG.CODESQUEMAGRUPO = " + Motor.CrearParam(cmd, "ESQUEMAS");

                        // Each optional date filter is appended only when its bound is set. Blocks
                        // 2 to 4 refer to the same names under the same tests, and ValorParam
                        // binds them under the same tests again, so all these conditions have to
                        // stay identical.
                        if (dtFechaIni > DateTime.MinValue)
                        {
                            // In block 1 the liquidation date is RETIROFECHALIQ. Each block
                            // applies the first pair of bounds to whatever column it outputs at
                            // position 40.
                            cmd.CommandText = cmd.CommandText + " AND VIN.RETIROFECHALIQ >= " + Motor.CrearParam(cmd, "FECHAINI");
                        }

                        if (dtFechaFin > DateTime.MinValue)
                        {
                            cmd.CommandText = cmd.CommandText + " AND VIN.RETIROFECHALIQ <= " + Motor.CrearParam(cmd, "FECHAFIN");
                        }

                        // In this block the second pair of bounds applies to RETIROFECHA, a column
                        // that is not written to the file. In the other blocks it applies to the
                        // date written as FECHAINICIONOVEDAD.
                        if (dtFechaIniC > DateTime.MinValue)
                        {
                            cmd.CommandText = cmd.CommandText + " AND VIN.RETIROFECHA >= " + Motor.CrearParam(cmd, "FECHAINIC");
                        }

                        if (dtFechaFinC > DateTime.MinValue)
                        {
                            cmd.CommandText = cmd.CommandText + " AND VIN.RETIROFECHA <= " + Motor.CrearParam(cmd, "FECHAFINC");
                        }

                        // Each GROUP BY lists the block's selected expressions, or the column a
                        // CASE is derived from, leaving out constants and NULL placeholders. It
                        // therefore merges only rows that are identical in every output column,
                        // such as copies made by one-to-many joins. A column added to a SELECT
                        // must be added to its GROUP BY as well. Block 2 (TIPONOVEDAD 2) then
                        // reads VINCULACIONDET_TPP rows directly, skipping ORIGEN 6. It takes the
                        // novelty code, dates, act and state from each detail row itself, not only
                        // from the latest one. ESTADO maps TIPOREG 1 to 4 to INACTIVO, ACTIVO,
                        // PROYECTADO and NO CONFIRMADO; any other value gives NULL.
                        cmd.CommandText += @"
                            GROUP BY
                            EMP.NUMDOCUMENTO,
                            EMP.EMPLEADO,
                            VTP.VINCULACIONTIPO,
                            VIN.NUMVINCULACION,
                            VIN.FECHAINGRESOEMPRESA,
                            CASE WHEN VCE.CODENCARGO IS NULL THEN VCE.CARGOEMPRESA ELSE VCE.CARGOENCARGO END,
                            VCE.CODCARGO,
                            VDE.GRADO,
                            VDE.BASICO,
                            DLB.DEDICACIONLABORAL,
                            NCO.NIVELCONTRATACION,
                            AED.AREAEDUCATIVA,
                            NED.NIVELEDUCACION,
                            ABA.AREA,
                            AET.AREA,
                            DPD.DEPENDENCIA,
                            VDE.CODCENTROCOSTO,
                            CCT.CENTROCOSTO,
                            CDU.CIUDAD,
                            SCS.SUCURSAL,
                            VNO.CODVINCULACIONNOVEDAD,
                            VNO.VINCULACIONNOVEDAD,
                            SLA.SITUACIONLABORAL,
                            AC.ACTOADMINISTRATIVO,
                            VIN.RETIRONUMEROACTOADMINISTRATIVO,
                            VIN.RETIROFECHAACTOADMINISTRATIVO,
                            VIN.RETIROCONFIRMADO,
                            TRN.CODTURNO,
                            TRN.TURNO,
                            VDE.OBS,
                            VIN.FECHACREACION,
                            VIN.RETIROFECHALIQ,
                            USO.DESCRIPCIONUSUARIO
                            UNION ALL
                            SELECT 
                            EMP.NUMDOCUMENTO,
                            EMP.EMPLEADO,
                            VTP.VINCULACIONTIPO,
                            VIN.NUMVINCULACION,
                            VIN.FECHAINGRESOEMPRESA,
                            CASE WHEN VCE.CODENCARGO IS NULL THEN VCE.CARGOEMPRESA ELSE VCE.CARGOENCARGO END AS CARGO,
                            VDE.GRADO,
                            VCE.CODCARGO AS CODIGO,
                            VDE.BASICO,
                            DLB.DEDICACIONLABORAL,
                            NCO.NIVELCONTRATACION,
                            AED.AREAEDUCATIVA,
                            NED.NIVELEDUCACION,
                            ABA.AREA AS AREABASE,
                            AET.AREA AS  AREAENCARGO,
                            DPD.DEPENDENCIA,
                            VDE.CODCENTROCOSTO,
                            CCT.CENTROCOSTO,
                            CDU.CIUDAD AS CIUDADUBICACIONLABORAL,
                            SCS.SUCURSAL,
                            VNO.CODVINCULACIONNOVEDAD AS ID_NOVEDAD,
                            VNO.VINCULACIONNOVEDAD AS NOMBRENOVEDAD,
                            SLA.SITUACIONLABORAL,
                            VDE.FECHAINI AS FECHAINICIONOVEDAD,
                            VDE.FECHAFIN AS FECHAFINNOVEDAD,
                            VDE.FECHAINI AS FECHAOCURRENCIA,
                            AC.ACTOADMINISTRATIVO,
                            VDE.NUMEROACTOADMINISTRATIVO,
                            VDE.FECHAACTOADMINISTRATIVO,
                            CASE WHEN(VDE.TIPOREG= 1) THEN  'INACTIVO' WHEN(VDE.TIPOREG = 2) THEN  'ACTIVO' WHEN(VDE.TIPOREG = 3) THEN  'PROYECTADO' WHEN(VDE.TIPOREG = 4) THEN  'NO CONFIRMADO' END AS ESTADO,
                            TRN.CODTURNO AS ID_JORNADA,
                            TRN.TURNO AS JORNADA,
                            VDE.TIPOREG,
                            NULL NUMEROINCAPACIDAD,
                            NULL CODDIAGNOSTICOTIPO,
                            NULL DIAGNOSTICOTIPO,
                            NULL TIPOENFERMEDAD,
                            NULL PRORROGA,
                            VDE.OBS AS OBSERVACIONES,
                            VDE.FECHACREACION AS FECHAREGISTRO,
                            VDE.FECHAINILIQ AS FECHALIQUIDACION,
                            USO.DESCRIPCIONUSUARIO USUARIO,
                            2 TIPONOVEDAD
                            FROM VINCULACIONDET_TPP VDE
                            INNER JOIN EMPLEADO_VIPP EMP ON EMP.CODEMPLEADO = VDE.CODEMPLEADO
                            INNER JOIN VINCULACIONTIPO_TPP VTP ON VTP.CODVINCULACIONTIPO = VDE.CODVINCULACIONTIPO
                            INNER JOIN VINCULACION_TPP VIN    ON VIN.CODEMPLEADO = VDE.CODEMPLEADO AND VIN.NUMVINCULACION = VDE.NUMVINCULACION 
                            INNER JOIN VINCULACIONCARGOEMPRESA_VIPP VCE   ON VCE.CODCARGOEMPRESA = VDE.CODCARGOEMPRESA AND VCE.NUMVINCULACION = VDE.NUMVINCULACION AND VCE.VINCULACIONDET = VDE.VINCULACIONDET
                            INNER JOIN DEDICACIONLABORAL_TPP DLB ON DLB.CODDEDICACIONLABORAL = VDE.CODDEDICACIONLABORAL
                            INNER JOIN NIVELCONTRATACION_TPP NCO ON NCO.CODNIVELCONTRATACION = VDE.CODNIVELCONTRATACION
                            LEFT JOIN AREAEDUCATIVA_TPP AED ON AED.CODAREAEDUCATIVA = VDE.CODAREAEDUCATIVA
                            INNER JOIN EMPLEADO_TPP EMPP ON EMPP.CODEMPLEADO=VDE.CODEMPLEADO
                            LEFT JOIN NIVELEDUCACION_TPP NED ON NED.CODNIVELEDUCACION = EMPP.CODNIVELEDUCACION                         
                            INNER JOIN AREA_TPP ABA ON ABA.CODAREA = VDE.CODAREA
                            LEFT  JOIN VINCULACIONDET_TPP VDP ON VDP.CODEMPLEADO = VDE.REFNUMVINCULACION
                            LEFT  JOIN AREA_TPP AET ON VDP.CODAREA = AET.CODAREA
                            INNER JOIN DEPENDENCIA_TEO DPD ON DPD.CODDEPENDENCIA = VDE.CODDEPENDENCIA
                            INNER JOIN CENTROCOSTO_TPP CCT ON CCT.CODCENTROCOSTO = VDE.CODCENTROCOSTO
                            INNER JOIN CIUDAD_TH CDU ON CDU.CODCIUDAD = VDE.CODCIUDADUBICACIONLABORAL
                            INNER JOIN SUCURSAL_TPP SCS ON SCS.CODSUCURSAL = VDE.CODSUCURSAL
                            INNER JOIN VINCULACIONNOVEDAD_TPP VNO ON VNO.CODVINCULACIONNOVEDAD = VDE.CODVINCULACIONNOVEDAD
                            INNER JOIN SITUACIONLABORAL_TPP SLA ON SLA.CODSITUACIONLABORAL = VDE.CODSITUACIONLABORAL
                            INNER JOIN ACTOADMINISTRATIVO_TH AC ON AC.CODACTOADMINISTRATIVO = VDE.CODACTOADMINISTRATIVO
                            INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = VDE.CODESQUEMA
                            INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
                            INNER JOIN TURNO_TPP TRN ON TRN.CODTURNO = VDE.CODTURNO
                            INNER JOIN USUARIO_TH USO ON USO.USUARIO = VDE.USUARIO
                            WHERE 1 = 1
                            AND VDE.ORIGEN NOT IN(6)
                            AND VDE.CODVINCULACIONNOVEDAD  BETWEEN " + Motor.NombreParam("VINCULACIONNOVEDADINI") + " AND " + Motor.NombreParam("VINCULACIONNOVEDADFIN") + @"               
                            AND VDE.CODCENTROCOSTO LIKE CONCAT(" + Motor.NombreParam("CENTROCOSTO") + @", '%')                                 
                            AND GG.CODESQUEMAGRUPO = " + Motor.NombreParam("ESQUEMAS");

                        if (dtFechaIni > DateTime.MinValue)
                        {
                            // Block 2 filters FECHAINILIQ, the column it outputs as
                            // FECHALIQUIDACION.
                            cmd.CommandText = cmd.CommandText + " AND VDE.FECHAINILIQ >= " + Motor.NombreParam("FECHAINI");
                        }

                        if (dtFechaFin > DateTime.MinValue)
                        {
                            cmd.CommandText = cmd.CommandText + " AND VDE.FECHAINILIQ <= " + Motor.NombreParam("FECHAFIN");
                        }

                        if (dtFechaIniC > DateTime.MinValue)
                        {
                            // Block 2 filters the detail row's FECHAINI, which it also writes as
                            // the novelty start date.
                            cmd.CommandText = cmd.CommandText + " AND VDE.FECHAINI  >= " + Motor.NombreParam("FECHAINIC");
                        }

                        if (dtFechaFinC > DateTime.MinValue)
                        {
                            cmd.CommandText = cmd.CommandText + " AND VDE.FECHAINI  <= " + Motor.NombreParam("FECHAFINC");
                        }

                        // Block 3 (TIPONOVEDAD 3) reads AUSENCIA_TSS rows whose ESTADO is not 'A'.
                        // Each absence is tied to its NOVVINCULACION_TPP entry by NUMVINCULACION
                        // and sequence, and the novelty range is tested against that entry's code.
                        // Only this block fills the incapacity, diagnosis, disease type and
                        // extension columns. The disease type comes from ALIASNUMERO_FRTH,
                        // prefixed by whatever Motor.Sql.Owner() returns. The INNER JOIN to
                        // DIAGNOSTICOTIPO_TCL drops any absence whose CODDIAGNOSTICOTIPO finds no
                        // match, including a null code. ESTADO maps R to CONFIRMADO, N to NO
                        // CONFIRMADO and anything else to HISTORICO.
                        cmd.CommandText += @"
                            GROUP BY
                            EMP.NUMDOCUMENTO,
                            EMP.EMPLEADO,
                            VTP.VINCULACIONTIPO,
                            VIN.NUMVINCULACION,
                            VIN.FECHAINGRESOEMPRESA,
                            CASE WHEN VCE.CODENCARGO IS NULL THEN VCE.CARGOEMPRESA ELSE VCE.CARGOENCARGO END,
                            VCE.CODCARGO,
                            VDE.GRADO,
                            VDE.BASICO,
                            DLB.DEDICACIONLABORAL,
                            NCO.NIVELCONTRATACION,
                            AED.AREAEDUCATIVA,
                            NED.NIVELEDUCACION,
                            ABA.AREA,
                            AET.AREA,
                            DPD.DEPENDENCIA,
                            VDE.CODCENTROCOSTO,
                            CCT.CENTROCOSTO,
                            CDU.CIUDAD,
                            SCS.SUCURSAL,
                            VNO.CODVINCULACIONNOVEDAD,
                            VNO.VINCULACIONNOVEDAD,
                            SLA.SITUACIONLABORAL,
                            VDE.FECHAINI,
                            VDE.FECHAFIN,
                            VDE.FECHAINI,
                            AC.ACTOADMINISTRATIVO,
                            VDE.NUMEROACTOADMINISTRATIVO,
                            VDE.FECHAACTOADMINISTRATIVO,
                            CASE WHEN(VDE.TIPOREG= 1) THEN  'INACTIVO' WHEN(VDE.TIPOREG = 2) THEN  'ACTIVO' WHEN(VDE.TIPOREG = 3) THEN  'PROYECTADO' WHEN(VDE.TIPOREG = 4) THEN  'NO CONFIRMADO' END,
                            TRN.CODTURNO,
                            TRN.TURNO,
                            VDE.TIPOREG,
                            VDE.OBS,
                            VDE.FECHACREACION,
                            VDE.FECHAINILIQ, 
                            USO.DESCRIPCIONUSUARIO
                            UNION ALL
                            SELECT
                            EMP.NUMDOCUMENTO,
                            EMP.EMPLEADO,
                            VTP.VINCULACIONTIPO,
                            AUS.NUMVINCULACION,
                            VIS.FECHAINGRESOEMPRESA,
                            CASE WHEN VCE.CODENCARGO IS NULL THEN VCE.CARGOEMPRESA ELSE VCE.CARGOENCARGO END AS CARGO,
                            VDE.GRADO,
                            VCE.CODCARGO AS CODIGO,
                            VDE.BASICO,
                            DLB.DEDICACIONLABORAL,
                            NCO.NIVELCONTRATACION,
                            AED.AREAEDUCATIVA,
                            NED.NIVELEDUCACION,
                            ABA.AREA AS AREABASE,
                            AET.AREA AS  AREAENCARGO,
                            DPD.DEPENDENCIA,
                            VDE.CODCENTROCOSTO,
                            CCT.CENTROCOSTO,
                            CDU.CIUDAD AS CIUDADUBICACIONLABORAL,
                            SCS.SUCURSAL,
                            VNO.CODVINCULACIONNOVEDAD AS ID_NOVEDAD,
                            VNO.VINCULACIONNOVEDAD AS NOMBRENOVEDAD,
                            SLA.SITUACIONLABORAL,
                            NOVIN.FECHAINI AS FECHAINICIONOVEDAD,
                            NOVIN.FECHAFIN AS FECHAFINNOVEDAD,
                            AUS.FECHAOCURRENCIA,
                            ACA.ACTOADMINISTRATIVO,
                            AUS.NUMEROACTOADMINISTRATIVO AS NUMEROACTOADMINISTRATIVO,
                            AUS.FECHAACTOADMINISTRATIVO AS FECHAACTOADMINISTRATIVO,
                            CASE WHEN(AUS.ESTADO= 'R') THEN  'CONFIRMADO' WHEN(AUS.ESTADO = 'N') THEN  'NO CONFIRMADO' ELSE 'HISTORICO' END AS ESTADO,
                            TRN.CODTURNO AS ID_JORNADA,
                            TRN.TURNO AS JORNADA,
                            VDE.TIPOREG,
                            AUS.NUMEROINCAPACIDAD,
                            AUS.CODDIAGNOSTICOTIPO,
                            DNT.DIAGNOSTICOTIPO,  
                            " + Motor.Sql.Owner() + @" ALIASNUMERO_FRTH('TIPOENFAUS', DNT.CODDIAGNOSTICOTIPO) AS TIPOENFERMEDAD,
                            CASE WHEN(AUS.ESPRORROGA = 'S') THEN 'SI' ELSE 'NO' END AS PRORROGA,
                            AUS.OBS AS OBSERVACIONES,
                            AUS.FECHACREACION AS FECHAREGISTRO,
                            AUS.FECHAINICIO AS FECHALIQUIDACION,
                            USO.DESCRIPCIONUSUARIO AS USUARIO,
                            3 TIPONOVEDAD
                            FROM AUSENCIA_TSS AUS
                            INNER JOIN EMPLEADO_VIPP EMP ON EMP.CODEMPLEADO = AUS.CODEMPLEADO
                            INNER JOIN VINCULACIONDET_TPP VDE ON VDE.NUMVINCULACION = AUS.NUMVINCULACION AND VDE.VINCULACIONDET=AUS.VINCULACIONDET
                            INNER JOIN VINCULACIONTIPO_TPP VTP ON VTP.CODVINCULACIONTIPO = VDE.CODVINCULACIONTIPO
                            INNER JOIN VINCULACION_TPP VIS ON VIS.CODEMPLEADO = VDE.CODEMPLEADO AND VIS.NUMVINCULACION = VDE.NUMVINCULACION 
                            INNER JOIN VINCULACIONCARGOEMPRESA_VIPP VCE   ON VCE.CODCARGOEMPRESA = VDE.CODCARGOEMPRESA AND VCE.NUMVINCULACION = VDE.NUMVINCULACION AND VCE.VINCULACIONDET = VDE.VINCULACIONDET
                            INNER JOIN DEDICACIONLABORAL_TPP DLB ON DLB.CODDEDICACIONLABORAL = VDE.CODDEDICACIONLABORAL
                            INNER JOIN NIVELCONTRATACION_TPP NCO ON NCO.CODNIVELCONTRATACION = VDE.CODNIVELCONTRATACION
                            LEFT JOIN AREAEDUCATIVA_TPP AED ON AED.CODAREAEDUCATIVA = VDE.CODAREAEDUCATIVA
                            INNER JOIN EMPLEADO_TPP EMPP ON EMPP.CODEMPLEADO=VDE.CODEMPLEADO
                            LEFT JOIN NIVELEDUCACION_TPP NED ON NED.CODNIVELEDUCACION = EMPP.CODNIVELEDUCACION
                            INNER JOIN AREA_TPP ABA ON ABA.CODAREA = VDE.CODAREA
                            LEFT  JOIN VINCULACIONDET_TPP VDP ON VDP.CODEMPLEADO = VDE.REFNUMVINCULACION AND VDP.TIPOREG=2
                            LEFT  JOIN AREA_TPP AET ON VDP.CODAREA = AET.CODAREA
                            INNER JOIN DEPENDENCIA_TEO DPD ON DPD.CODDEPENDENCIA = VDE.CODDEPENDENCIA
                            INNER JOIN CENTROCOSTO_TPP CCT ON CCT.CODCENTROCOSTO = VDE.CODCENTROCOSTO
                            INNER JOIN CIUDAD_TH CDU ON CDU.CODCIUDAD = VDE.CODCIUDADUBICACIONLABORAL
                            INNER JOIN SUCURSAL_TPP SCS ON SCS.CODSUCURSAL = VDE.CODSUCURSAL
                            INNER JOIN NOVVINCULACION_TPP NOVIN ON AUS.NUMVINCULACION = NOVIN.NUMVINCULACION AND AUS.SECUENCIAAUSENCIA=NOVIN.SECUENCIANOVVINCULACION
                            INNER JOIN VINCULACIONNOVEDAD_TPP VNO ON VNO.CODVINCULACIONNOVEDAD = NOVIN.CODVINCULACIONNOVEDAD 
                            INNER JOIN SITUACIONLABORAL_TPP SLA ON SLA.CODSITUACIONLABORAL = VDE.CODSITUACIONLABORAL
                            INNER JOIN ACTOADMINISTRATIVO_TH ACA ON ACA.CODACTOADMINISTRATIVO = AUS.CODACTOADMINISTRATIVO
                            INNER JOIN TURNO_TPP TRN ON TRN.CODTURNO = VDE.CODTURNO
                            INNER JOIN DIAGNOSTICOTIPO_TCL DNT ON DNT.CODDIAGNOSTICOTIPO = AUS.CODDIAGNOSTICOTIPO
                            INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = VDE.CODESQUEMA
                            INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
                            INNER JOIN USUARIO_TH USO ON USO.USUARIO = AUS.USUARIO
                            WHERE
                            1 = 1
                            AND AUS.ESTADO NOT IN ('A')
                            AND NOVIN.CODVINCULACIONNOVEDAD BETWEEN " + Motor.NombreParam("VINCULACIONNOVEDADINI") + " AND " + Motor.NombreParam("VINCULACIONNOVEDADFIN") + @"
                            AND VDE.CODCENTROCOSTO LIKE CONCAT(" + Motor.NombreParam("CENTROCOSTO") + @", '%')  
                            AND GG.CODESQUEMAGRUPO = " + Motor.NombreParam("ESQUEMAS");

                        if (dtFechaIni > DateTime.MinValue)
                        {
                            // Block 3 filters AUS.FECHAINICIO, which it outputs as
                            // FECHALIQUIDACION.
                            cmd.CommandText = cmd.CommandText + " AND AUS.FECHAINICIO >= " + Motor.NombreParam("FECHAINI");
                        }

                        if (dtFechaFin > DateTime.MinValue)
                        {
                            cmd.CommandText = cmd.CommandText + " AND AUS.FECHAINICIO <= " + Motor.NombreParam("FECHAFIN");
                        }

                        if (dtFechaIniC > DateTime.MinValue)
                        {
                            // Block 3 filters the start date of the linked NOVVINCULACION_TPP
                            // entry, the same value it writes as FECHAINICIONOVEDAD.
                            cmd.CommandText = cmd.CommandText + " AND NOVIN.FECHAINI  >= " + Motor.NombreParam("FECHAINIC");
                        }

                        if (dtFechaFinC > DateTime.MinValue)
                        {
                            cmd.CommandText = cmd.CommandText + " AND NOVIN.FECHAINI <= " + Motor.NombreParam("FECHAFINC");
                        }

                        // Block 3's GROUP BY also contains AUS.VINCULACIONDET, which is not
                        // selected, so two absences that differ only in that field remain two
                        // lines. Block 4 (TIPONOVEDAD 4) reads VACACIONESTOMADAS_TCL and, like
                        // block 1, uses the latest detail row of the NUMVINCULACION. It joins the
                        // NOVVINCULACION_TPP entry whose DETORIGEN equals VAT.PROCESO and whose
                        // code equals CONFIGURACION_TH code 1025. Its user join is a LEFT JOIN, so
                        // a vacation with no USUARIO_TH match is kept with an empty USUARIO.
                        // ESTADO maps R to REGISTRADO, H to HISTORICO and anything else to
                        // PROGRAMADO.
                        cmd.CommandText += @"
                            GROUP BY
                            EMP.NUMDOCUMENTO,
                            EMP.EMPLEADO,
                            VTP.VINCULACIONTIPO,
                            AUS.NUMVINCULACION,
                            VIS.FECHAINGRESOEMPRESA,
                            CASE WHEN VCE.CODENCARGO IS NULL THEN VCE.CARGOEMPRESA ELSE VCE.CARGOENCARGO END,
                            VDE.GRADO,
                            VCE.CODCARGO,
                            VDE.BASICO,
                            DLB.DEDICACIONLABORAL,
                            NCO.NIVELCONTRATACION,
                            AED.AREAEDUCATIVA,
                            NED.NIVELEDUCACION,
                            ABA.AREA,
                            AET.AREA,
                            DPD.DEPENDENCIA,
                            VDE.CODCENTROCOSTO,
                            CCT.CENTROCOSTO,
                            CDU.CIUDAD,
                            SCS.SUCURSAL,
                            VNO.CODVINCULACIONNOVEDAD,
                            VNO.VINCULACIONNOVEDAD,
                            SLA.SITUACIONLABORAL,
                            NOVIN.FECHAINI,
                            NOVIN.FECHAFIN,
                            AUS.FECHAOCURRENCIA,
                            ACA.ACTOADMINISTRATIVO,
                            AUS.NUMEROACTOADMINISTRATIVO,
                            AUS.FECHAACTOADMINISTRATIVO,
                            CASE WHEN(AUS.ESTADO= 'R') THEN  'CONFIRMADO' WHEN(AUS.ESTADO = 'N') THEN  'NO CONFIRMADO' ELSE 'HISTORICO' END,
                            TRN.CODTURNO,
                            TRN.TURNO,
                            VDE.TIPOREG,
                            AUS.NUMEROINCAPACIDAD,
                            AUS.CODDIAGNOSTICOTIPO,
                            DNT.DIAGNOSTICOTIPO, 
                            " + Motor.Sql.Owner() + @" ALIASNUMERO_FRTH('TIPOENFAUS', DNT.CODDIAGNOSTICOTIPO),
                            CASE WHEN(AUS.ESPRORROGA = 'S') THEN 'SI' ELSE 'NO' END,
                            AUS.OBS,
                            AUS.FECHACREACION,
                            AUS.FECHAINICIO,
                            AUS.VINCULACIONDET,
                            USO.DESCRIPCIONUSUARIO
                            UNION ALL
                            SELECT
                            EMP.NUMDOCUMENTO,
                            EMP.EMPLEADO,
                            VTP.VINCULACIONTIPO,
                            VAT.NUMVINCULACION,
                            VIS.FECHAINGRESOEMPRESA,
                            CASE WHEN VCE.CODENCARGO IS NULL THEN VCE.CARGOEMPRESA ELSE VCE.CARGOENCARGO END AS CARGO,
                            VDE.GRADO,
                            VCE.CODCARGO AS CODIGO,
                            VDE.BASICO,
                            DLB.DEDICACIONLABORAL,
                            NCO.NIVELCONTRATACION,
                            AED.AREAEDUCATIVA,
                            NED.NIVELEDUCACION,
                            ABA.AREA AS AREABASE,
                            AET.AREA AS  AREAENCARGO,
                            DPD.DEPENDENCIA,
                            VDE.CODCENTROCOSTO,
                            CCT.CENTROCOSTO,
                            CDU.CIUDAD AS CIUDADUBICACIONLABORAL,
                            SCS.SUCURSAL,
                            VNO.CODVINCULACIONNOVEDAD AS ID_NOVEDAD,
                            VNO.VINCULACIONNOVEDAD AS NOMBRENOVEDAD,
                            SLA.SITUACIONLABORAL,
                            VAT.FECHAINI AS FECHAINICIONOVEDAD,
                            VAT.FECHAFIN AS FECHAFINNOVEDAD,
                            VAT.FECHAINI AS  FECHAOCURRENCIA,
                            ACA.ACTOADMINISTRATIVO,
                            VAT.ACTOADMINISTRATIVONUMERO AS NUMEROACTOADMINISTRATIVO,
                            VAT.ACTOADMINISTRATIVOFECHA AS FECHAACTOADMINISTRATIVO,
                            CASE WHEN(VAT.ESTADO= 'R') THEN  'REGISTRADO' WHEN(VAT.ESTADO = 'H') THEN  'HISTORICO' ELSE 'PROGRAMADO' END AS ESTADO,
                            TRN.CODTURNO AS ID_JORNADA,
                            TRN.TURNO AS JORNADA,
                            VDE.TIPOREG,
                            NULL NUMEROINCAPACIDAD,
                            NULL CODDIAGNOSTICOTIPO,
                            NULL DIAGNOSTICOTIPO,
                            NULL  TIPOENFERMEDAD,
                            NULL PRORROGA,
                            NULL OBS,
                            VAT.FECHACREACION AS FECHAREGISTRO,
                            VAT.FECHALIQUIDACION,
                            USO.DESCRIPCIONUSUARIO AS USUARIO,
                            4 TIPONOVEDAD
                            FROM VACACIONESTOMADAS_TCL VAT
                            INNER JOIN VINCULACION_TPP VIS  ON VIS.NUMVINCULACION = VAT.NUMVINCULACION
                            INNER JOIN EMPLEADO_VIPP EMP ON EMP.CODEMPLEADO = VIS.CODEMPLEADO
                            INNER JOIN VINCULACIONDET_TPP VDE ON VDE.NUMVINCULACION = VAT.NUMVINCULACION AND VDE.CODEMPLEADO=VIS.CODEMPLEADO AND VDE.FECHAINI=(SELECT MAX(VDE2.FECHAINI) FROM VINCULACIONDET_TPP VDE2 WHERE VDE2.NUMVINCULACION = VDE.NUMVINCULACION )
                            INNER JOIN VINCULACIONTIPO_TPP VTP ON VTP.CODVINCULACIONTIPO = VDE.CODVINCULACIONTIPO
                            INNER JOIN VINCULACIONCARGOEMPRESA_VIPP VCE   ON VCE.CODCARGOEMPRESA = VDE.CODCARGOEMPRESA AND VCE.NUMVINCULACION = VDE.NUMVINCULACION AND VCE.VINCULACIONDET = VDE.VINCULACIONDET
                            INNER JOIN DEDICACIONLABORAL_TPP DLB ON DLB.CODDEDICACIONLABORAL = VDE.CODDEDICACIONLABORAL
                            INNER JOIN NIVELCONTRATACION_TPP NCO ON NCO.CODNIVELCONTRATACION = VDE.CODNIVELCONTRATACION
                            LEFT JOIN AREAEDUCATIVA_TPP AED ON AED.CODAREAEDUCATIVA = VDE.CODAREAEDUCATIVA
                            INNER JOIN EMPLEADO_TPP EMPP ON EMPP.CODEMPLEADO=VDE.CODEMPLEADO
                            LEFT JOIN NIVELEDUCACION_TPP NED ON NED.CODNIVELEDUCACION = EMPP.CODNIVELEDUCACION
                            INNER JOIN AREA_TPP ABA ON ABA.CODAREA = VDE.CODAREA
                            LEFT  JOIN VINCULACIONDET_TPP VDP ON VDP.CODEMPLEADO = VDE.REFNUMVINCULACION AND VDP.TIPOREG = 2
                            LEFT  JOIN AREA_TPP AET ON VDP.CODAREA = AET.CODAREA
                            INNER JOIN DEPENDENCIA_TEO DPD ON DPD.CODDEPENDENCIA = VDE.CODDEPENDENCIA
                            INNER JOIN CENTROCOSTO_TPP CCT ON CCT.CODCENTROCOSTO = VDE.CODCENTROCOSTO
                            INNER JOIN CIUDAD_TH CDU ON CDU.CODCIUDAD = VDE.CODCIUDADUBICACIONLABORAL
                            INNER JOIN SUCURSAL_TPP SCS ON SCS.CODSUCURSAL = VDE.CODSUCURSAL
                            INNER JOIN NOVVINCULACION_TPP NVIN ON NVIN.NUMVINCULACION = VAT.NUMVINCULACION AND NVIN.DETORIGEN = VAT.PROCESO AND NVIN.CODVINCULACIONNOVEDAD = (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION = 1025)
                            INNER JOIN VINCULACIONNOVEDAD_TPP VNO ON VNO.CODVINCULACIONNOVEDAD = NVIN.CODVINCULACIONNOVEDAD
                            INNER JOIN SITUACIONLABORAL_TPP SLA ON SLA.CODSITUACIONLABORAL = VDE.CODSITUACIONLABORAL
                            INNER JOIN ACTOADMINISTRATIVO_TH ACA ON ACA.CODACTOADMINISTRATIVO = VAT.CODACTOADMINISTRATIVO
                            INNER JOIN TURNO_TPP TRN ON TRN.CODTURNO = VDE.CODTURNO
                            INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = VDE.CODESQUEMA
                            INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
                            LEFT JOIN USUARIO_TH USO ON USO.USUARIO = VAT.USUARIO
                            WHERE 1 = 1 
                            AND NVIN.CODVINCULACIONNOVEDAD BETWEEN " + Motor.NombreParam("VINCULACIONNOVEDADINI") + " AND " + Motor.NombreParam("VINCULACIONNOVEDADFIN") + @" 
                            AND VDE.CODCENTROCOSTO LIKE CONCAT(" + Motor.NombreParam("CENTROCOSTO") + @",'%')  
                            AND GG.CODESQUEMAGRUPO = " + Motor.NombreParam("ESQUEMAS");

                        if (dtFechaIni > DateTime.MinValue)
                        {
                            // Block 4 filters VAT.FECHALIQUIDACION, its position-40 column.
                            cmd.CommandText = cmd.CommandText + " AND VAT.FECHALIQUIDACION >= " + Motor.NombreParam("FECHAINI");
                        }

                        if (dtFechaFin > DateTime.MinValue)
                        {
                            cmd.CommandText = cmd.CommandText + " AND VAT.FECHALIQUIDACION <= " + Motor.NombreParam("FECHAFIN");
                        }

                        if (dtFechaIniC > DateTime.MinValue)
                        {
                            // Block 4 filters VAT.FECHAINI, which it writes as the novelty start
                            // date and again as the occurrence date.
                            cmd.CommandText = cmd.CommandText + " AND VAT.FECHAINI >= " + Motor.NombreParam("FECHAINIC");
                        }

                        if (dtFechaFinC > DateTime.MinValue)
                        {
                            cmd.CommandText = cmd.CommandText + " AND VAT.FECHAINI <= " + Motor.NombreParam("FECHAFINC");
                        }

                        // An ORDER BY after the last block sorts the combined result of all four
                        // blocks: by block number, then document number, employee name and the
                        // ESTADO text. The column names resolve against block 1's aliases. ESTADO
                        // sorts by its displayed text, so ACTIVO comes before INACTIVO.
                        cmd.CommandText += @"
                        GROUP BY
                            EMP.NUMDOCUMENTO,
                            EMP.EMPLEADO,
                            VTP.VINCULACIONTIPO,
                            VAT.NUMVINCULACION,
                            VIS.FECHAINGRESOEMPRESA,
                            CASE WHEN VCE.CODENCARGO IS NULL THEN VCE.CARGOEMPRESA ELSE VCE.CARGOENCARGO END,
                            VDE.GRADO,
                            VCE.CODCARGO,
                            VDE.BASICO,
                            DLB.DEDICACIONLABORAL,
                            NCO.NIVELCONTRATACION,
                            AED.AREAEDUCATIVA,
                            NED.NIVELEDUCACION,
                            ABA.AREA,
                            AET.AREA,
                            DPD.DEPENDENCIA,
                            VDE.CODCENTROCOSTO,
                            CCT.CENTROCOSTO,
                            CDU.CIUDAD,
                            SCS.SUCURSAL,
                            VNO.CODVINCULACIONNOVEDAD,
                            VNO.VINCULACIONNOVEDAD,
                            SLA.SITUACIONLABORAL,
                            VAT.FECHAINI,
                            VAT.FECHAFIN,
                            VAT.FECHAINI,
                            ACA.ACTOADMINISTRATIVO,
                            VAT.ACTOADMINISTRATIVONUMERO,
                            VAT.ACTOADMINISTRATIVOFECHA,
                            CASE WHEN(VAT.ESTADO= 'R') THEN  'REGISTRADO' WHEN(VAT.ESTADO = 'H') THEN  'HISTORICO' ELSE 'PROGRAMADO' END,
                            TRN.CODTURNO,
                            TRN.TURNO,
                            VDE.TIPOREG,
                            VAT.FECHACREACION,
                            VAT.FECHALIQUIDACION,
                            USO.DESCRIPCIONUSUARIO
                            ORDER BY TIPONOVEDAD ASC, NUMDOCUMENTO ASC, EMPLEADO ASC, ESTADO ASC";

                        // Values are bound only once the full text exists. The novelty bounds,
                        // cost centre and schema group are always bound; each date is bound under
                        // the same test that put its placeholder into the text.
                        Motor.ValorParam(cmd, "VINCULACIONNOVEDADINI", sVinculacionNovedadIni);
                        Motor.ValorParam(cmd, "VINCULACIONNOVEDADFIN", sVinculacionNovedadFin);
                        if (dtFechaIni > DateTime.MinValue)
                        {
                            Motor.ValorParam(cmd, "FECHAINI", dtFechaIni);
                        }
                        if (dtFechaFin > DateTime.MinValue)
                        {
                            Motor.ValorParam(cmd, "FECHAFIN", dtFechaFin);
                        }
                        Motor.ValorParam(cmd, "CENTROCOSTO", sCentroCosto);
                        if (dtFechaIniC > DateTime.MinValue)
                        {
                            Motor.ValorParam(cmd, "FECHAINIC", dtFechaIniC);
                        }
                        if (dtFechaFinC > DateTime.MinValue)
                        {
                            Motor.ValorParam(cmd, "FECHAFINC", dtFechaFinC);
                        }
                        Motor.ValorParam(cmd, "ESQUEMAS", lCodEsquemaGrupo);

                        // Rows arrive in the ORDER BY sequence, and each is written as soon as it
                        // is read, so the file keeps that order.
                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                iCantRegs = iCantRegs + 1;

                                // Status is written on the first row and on every 500th row (500,
                                // 1000, 1500 and so on). For example, at row 499 the message still
                                // shows Fila: 1.
                                if (iCantRegs == 1 || iCantRegs % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iCantRegs.ToString());

                                // The builder still holds the previous line, or the header on the
                                // first pass, until this clear.
                                sb.Clear();

                                // For plain columns, a database NULL arrives as DBNull, whose
                                // ToString is empty, so the field becomes just the separator. The
                                // null test itself only catches a plain null reference.
                                sb.Append(dr.GetValue(0) != null ? (dr.GetValue(0)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(1) != null ? (dr.GetValue(1)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(2) != null ? (dr.GetValue(2)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(3) != null ? (dr.GetValue(3)?.ToString() + sSeparador.ToString()) : sSeparador);
                                // Date columns 4, 23, 24, 25, 28, 39 and 40 are written as
                                // day/month/four-digit year. Empty text, which is what DBNull
                                // gives, produces only the separator. Otherwise the value's text
                                // is parsed back with DateTime.Parse and reformatted, so both
                                // steps use the current culture.
                                sb.Append(dr.GetValue(4).ToString().Equals("") ? sSeparador : (DateTime.Parse(dr.GetValue(4).ToString()).ToString("dd/MM/yyyy") + sSeparador.ToString()));
                                sb.Append(dr.GetValue(5) != null ? (dr.GetValue(5)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(6) != null ? (dr.GetValue(6)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(7) != null ? (dr.GetValue(7)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(8) != null ? (dr.GetValue(8)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(9) != null ? (dr.GetValue(9)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(10) != null ? (dr.GetValue(10)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(11) != null ? (dr.GetValue(11)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(12) != null ? (dr.GetValue(12)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(13) != null ? (dr.GetValue(13)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(14) != null ? (dr.GetValue(14)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(15) != null ? (dr.GetValue(15)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(16) != null ? (dr.GetValue(16)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(17) != null ? (dr.GetValue(17)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(18) != null ? (dr.GetValue(18)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(19) != null ? (dr.GetValue(19)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(20) != null ? (dr.GetValue(20)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(21) != null ? (dr.GetValue(21)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(22) != null ? (dr.GetValue(22)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(23).ToString().Equals("") ? sSeparador : (DateTime.Parse(dr.GetValue(23).ToString()).ToString("dd/MM/yyyy") + sSeparador.ToString()));
                                sb.Append(dr.GetValue(24).ToString().Equals("") ? sSeparador : (DateTime.Parse(dr.GetValue(24).ToString()).ToString("dd/MM/yyyy") + sSeparador.ToString()));
                                // Position 25 is the occurrence date, which block 1 selects as
                                // NULL, so block-1 lines leave it empty.
                                sb.Append(dr.GetValue(25).ToString().Equals("") ? sSeparador : (DateTime.Parse(dr.GetValue(25).ToString()).ToString("dd/MM/yyyy") + sSeparador.ToString()));
                                sb.Append(dr.GetValue(26) != null ? (dr.GetValue(26)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(27) != null ? (dr.GetValue(27)?.ToString() + sSeparador.ToString()) : sSeparador);
                                // Position 28 is the administrative act date, taken from the
                                // RETIRO act in block 1 and from the detail, absence or vacation
                                // record in the others.
                                sb.Append(dr.GetValue(28).ToString().Equals("") ? sSeparador : (DateTime.Parse(dr.GetValue(28).ToString()).ToString("dd/MM/yyyy") + sSeparador.ToString()));
                                sb.Append(dr.GetValue(29) != null ? (dr.GetValue(29)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(30) != null ? (dr.GetValue(30)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(31) != null ? (dr.GetValue(31)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(32) != null ? (dr.GetValue(32)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(33) != null ? (dr.GetValue(33)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(34) != null ? (dr.GetValue(34)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(35) != null ? (dr.GetValue(35)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(36) != null ? (dr.GetValue(36)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(37) != null ? (dr.GetValue(37)?.ToString() + sSeparador.ToString()) : sSeparador);
                                // For position 38, the observations, every Environment.NewLine
                                // sequence is removed so that a multi-line note stays on one
                                // output line. A DBNull value takes the else branch and, not being
                                // a null reference, is written as empty text plus the separator.
                                if (dr.GetValue(38) != null && dr.GetValue(38) != DBNull.Value)
                                    sb.Append(dr.GetValue(38).ToString().Replace(Environment.NewLine, string.Empty) + sSeparador.ToString());
                                else
                                    sb.Append(dr.GetValue(38) != null ? (dr.GetValue(38)?.ToString() + sSeparador.ToString()) : sSeparador);
                                // Position 39 is the registration date. Position 40 is the
                                // liquidation date on which the first pair of date bounds was
                                // tested.
                                sb.Append(dr.GetValue(39).ToString().Equals("") ? sSeparador : (DateTime.Parse(dr.GetValue(39).ToString()).ToString("dd/MM/yyyy") + sSeparador.ToString()));
                                sb.Append(dr.GetValue(40).ToString().Equals("") ? sSeparador : (DateTime.Parse(dr.GetValue(40).ToString()).ToString("dd/MM/yyyy") + sSeparador.ToString()));
                                // Positions 41 and 42 are the user description and the block
                                // number 1 to 4, written as plain text.
                                sb.Append(dr.GetValue(41) != null ? (dr.GetValue(41)?.ToString() + sSeparador.ToString()) : sSeparador);
                                sb.Append(dr.GetValue(42) != null ? (dr.GetValue(42)?.ToString() + sSeparador.ToString()) : sSeparador);


                                // Applied to the fully assembled row. The returned builder
                                // replaces sb, so the next row's Clear works on whatever instance
                                // this method returned.
                                if (bCterEspeciales)
                                    sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                // Called once per row while the reader sits on that row, and
                                // before the line is written.
                                prcHerramientas.GenerarNodoGuia(dr);

                                // The second argument is the same value the header line used.
                                prcHerramientas.EscribirLinea(sb, true);

                            }
                        }
                    } // Cierre del using del comando

                    // Reached only after the reader and the command have been disposed. The file
                    // is finished before it is inserted, and each step is announced in the request
                    // status first.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // Stores the finished file under CodPeticion with type CSV, using the same
                    // bArchivoBase flag given when the file was started.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV", null);

                    // Reached only when nothing above threw. A failure in any step, including the
                    // insert, goes to the catch instead, and the request never shows Terminado.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                } // Cierre del using de la conexion
            }
            catch (Exception ex)
            {
                // Every exception in the run ends here, including bad parameters, SQL errors and
                // parse errors in a row. It is reported through UtilHG.EventoCatch and stored on
                // the request as Error with the full exception text, and it is not rethrown. On
                // this path TerminarGeneracionArchivo and InsertarArchivoPlano are not called.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Both exit paths leave the using block first, which disposes the connection, so
                // this close runs only if the connection still reports Open. cnBD stays null if
                // CrearConnection itself threw.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();  // Cierra conexion
            }
        }
        
        /// <summary>
        /// Must run before Ejecutar. It stores the request XML, the request code and the two flags,
        /// builds a new PeticionBD and marks the request as in progress. Calling it again on the
        /// same instance replaces all of these for the next run.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // The new status writer replaces the one from the constructor, and the Iniciando
            // message is written at once with the code just stored.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Obtener el valor de un parametro pasado en XML
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal dCod;
            object oRetorno;
            string sTipo;
                        
            // The XML is loaded again on every call. Ejecutar makes twelve calls, since each of
            // the four date parameters at indexes 2, 3, 5 and 6 is requested twice. Invalid XML
            // makes LoadXml throw, and that exception reaches Ejecutar's catch.
            XmlDocument Xdoc = new XmlDocument();
            Xdoc.LoadXml(sParamXML);
            // Takes the first PeticionReporte element anywhere in the document. If there is none,
            // the indexer yields null and the next access throws.
            XmlNode nodRaiz = Xdoc.GetElementsByTagName("PeticionReporte")[0];

            XmlNodeList listNodos;
            XmlNode nodParam;
            // Params must be a direct child of that element, and the Param nodes are its direct
            // children in document order. The index counts that order, so Ejecutar's numbering
            // must match the order in which the request listed its parameters.
            listNodos = nodRaiz.SelectSingleNode("Params").SelectNodes("Param");
            // An index past the last Param gives null here, and the SelectSingleNode call that
            // follows throws.
            nodParam = listNodos[iIndex];
            
            // Cod must be present and parse as a decimal for every parameter type, or the call
            // throws before the value is read.
            dCod = decimal.Parse(nodParam.SelectSingleNode("Cod").InnerText);
            sTipo = nodParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Only TipoDato F is turned into a date. Every other type returns the Valor text as it
            // stands, and a missing Valor element throws in that branch.
            if (sTipo == "F")
            {
                try
                {
                    // With a null provider, ParseExact uses the current culture, and the slashes
                    // in yyyy/MM/dd stand for that culture's date separator. Text that does not
                    // match exactly, or a missing Valor element, falls through to the catch.
                    oRetorno = DateTime.ParseExact(nodParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
                }
                catch (Exception)
                {
                    // DateTime.MinValue is the marker that Ejecutar reads as no bound, so a bad
                    // date drops its filter from the query instead of failing the request.
                    oRetorno = DateTime.MinValue;
                }

            }
            else
                oRetorno = nodParam.SelectSingleNode("Valor").InnerText.ToString();


            // Returns either a DateTime or a string, and the caller converts it to text in both
            // cases.
            return oRetorno;
        }

    }
}
