/*
 * Builds a semicolon-separated flat file of staff novelties for a reporting request: contract
 * detail changes, confirmed retirements, absences and vacations taken. Inicializar must run first,
 * because it stores the request id, the parameter XML and two flags in fields and marks the
 * request as starting. Ejecutar then reads seven positional parameters through ResultadoParametro
 * and runs one four-branch UNION ALL query. It streams a header plus one line per row to
 * HerramientasReportes, which finishes the file and stores it against the request. Progress,
 * completion and any caught exception are reported by changing the request's state through
 * PeticionBD.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// Inherits Motor from BaseBD, the database engine object from which the connection, the
    /// command, its parameters and every helper here are built; the public entry points are
    /// Inicializar followed by Ejecutar.
    /// </summary>
    class InformeNovedadesPlantaArchivo : EVROLIN.HG.BD.BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
        /// <summary>
        /// Writes the output: it receives the header and every data row through EscribirLinea, and
        /// finishes and stores the file at the end of Ejecutar.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Opened in Ejecutar and closed and disposed in its finally block, which checks for null
        /// because CrearConnection may fail before assigning it.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Changes the request's state; created in the constructor and again in Inicializar.
        /// </summary>
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;
        /// <summary>
        /// Id of the request whose state every status update changes; it stays zero until
        /// Inicializar sets it.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// Parameter XML kept by Inicializar and parsed again on every ResultadoParametro call;
        /// while it is still empty, LoadXml throws and Ejecutar ends in its catch block.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// Flags set by Inicializar: the first turns on special-character replacement for each data
        /// row, and the second is handed unchanged to the helper both when the file starts and when
        /// it is inserted.
        /// </summary>
        bool bCterEspeciales, bArchivoBase;

        /// <summary>
        /// Builds the helpers on the Motor received by the base class; the parameter XML and
        /// request id arrive later through Inicializar.
        /// </summary>
        public InformeNovedadesPlantaArchivo(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Takes one object so the report can be started from a delegate of that shape; the
        /// argument is ignored and the parameterless version runs.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }


        /// <summary>
        /// Runs the whole report on one connection. It expects Inicializar to have been called, and
        /// any exception raised inside the try block is caught, logged and written to the request
        /// as the Error state.
        /// </summary>
        public void Ejecutar()
        {
            // Count of rows read so far, used only to pace the progress messages.
            decimal iContLinea;
            string strData;
            string sNombreArchivo, sGenerador;
            StringBuilder sbData;

            iContLinea = 0;

            // File name and generator name are handed to the helper when generation starts.
            sNombreArchivo = "InformeNovedadesPlantaArchivo";

            sGenerador = "VINCULACIONDET_TPP";

            // Field separator; it also follows the last field, so every line, the header included,
            // ends with a semicolon.
            strData = ";";
            try
            {
                cnBD = Motor.CrearConnection();
                // One builder serves the header first and then every data row.
                sbData = new StringBuilder();
                cnBD.Open();

                // Starts the output file; it must come before any EscribirLinea call and is paired
                // with TerminarGeneracionArchivo after the last row.
                prcHerramientas.inicializarGeneracionArchivo(sNombreArchivo, sGenerador, bArchivoBase);

                /*Recibe Parametros*/
                String CENTROCOSTO = Convert.ToString(ResultadoParametro(0).ToString());
                // Parameters are read by position in the XML, so the request must list them in
                // this order: CENTROCOSTO, NOVEDADINICIAL, NOVEDADFIN, FECHAINICIAL, FECHAFINAL,
                // USUARIO, ESQUEMAS. A non-numeric code makes Convert.ToDecimal throw, and the
                // request ends in Error.
                decimal NOVEDADINICIAL = Convert.ToDecimal(ResultadoParametro(1).ToString());
                decimal NOVEDADFIN = Convert.ToDecimal(ResultadoParametro(2).ToString());
                // ResultadoParametro returns a DateTime for date parameters; it is turned into
                // text by ToString and parsed again by Convert.ToDateTime under the current
                // culture. Parsed from 'yyyy/MM/dd', both bounds carry midnight as their time of
                // day and are inclusive in every BETWEEN.
                DateTime FECHAINICIAL = Convert.ToDateTime(ResultadoParametro(3).ToString());
                DateTime FECHAFINAL = Convert.ToDateTime(ResultadoParametro(4).ToString());
                string USUARIO = Convert.ToString(ResultadoParametro(5).ToString());
                // ESQUEMAS must equal a group code exactly; the query has no value that selects
                // all groups.
                decimal ESQUEMAS = Convert.ToDecimal(ResultadoParametro(6).ToString());

                // Header of 28 column names in the same order as the query's select list and the
                // reader's indexes 0 to 27; adding or moving a column means changing all three
                // together.
                sbData.Append("NUMEROVINCULACION"+ strData
                    + "CODIGOEMPLEADO"+ strData
                    + "EMPLEADO"+ strData
                    + "VINCULACIONNOVEDAD"+ strData
                    + "CODIGOVINCULACIONNOVEDAD"+ strData
                    + "FECHAINICIAL"+ strData
                    + "FECHAFINAL"+ strData
                    + "FECHAINICIALLIQ"+ strData
                    + "FECHAFINALLIQ"+ strData
                    + "CODIGOESQUEMA"+ strData
                    + "ESQUEMA"+ strData
                    + "GRADO"+ strData
                    + "BASICO"+ strData
                    + "ACTOADMINISTRATIVO"+ strData
                    + "FECHAACTOADMINISTRATIVO"+ strData
                    + "NUMEROACTOADMINISTRATIVO"+ strData
                    + "CODIGOSITUACIONLABORAL"+ strData
                    + "SITUACIONLABORAL"+ strData
                    + "CODIGOCARGOEMPRESA"+ strData
                    + "CARGOEMPRESA"+ strData
                    + "CODIGONIVELCONTRATACION"+ strData
                    + "NIVELCONTRATACION"+ strData
                    + "FECHACREACION"+ strData
                    + "USUARIO"+ strData
                    + "ESTADO"+ strData
                    + "TIPONOVEDAD"+ strData
                    + "CODIGOCAUSA"+ strData
                    + "CAUSARETIRO" + strData);
                // The header goes out with the same arguments as each data row.
                prcHerramientas.EscribirLinea(sbData
                    , true
                    , false
                    , 0);

                // The command is disposed at the end of this block. The query unions four row sets
                // that must keep the same 28 columns in the same order, since UNION ALL matches by
                // position: contract detail rows and confirmed retirements (TIPONOVEDAD 1),
                // absences (2) and vacations taken (3). Columns a branch lacks are filled with
                // NULL or TO_DATE(''), which in Oracle gives a null date, so the reader writes an
                // empty field for them.
                using (IDbCommand cmBD = Motor.CrearCommand(cnBD))
                {
                    cmBD.CommandText =
                    " SELECT\r\n" +
                            "VDE.NUMVINCULACION,\r\n" +
                            "VDE.CODEMPLEADO,\r\n" +
                            "EMP.EMPLEADO,\r\n" +
                            "VNO.VINCULACIONNOVEDAD,\r\n" +
                            "VNO.CODVINCULACIONNOVEDAD,\r\n" +
                            "VDE.FECHAINI,\r\n" +
                            "VDE.FECHAFIN,\r\n" +
                            "VDE.FECHAINILIQ,\r\n" +
                            "VDE.FECHAFINLIQ,\r\n" +
                            "ESQ.CODESQUEMA,\r\n" +
                            "ESQ.ESQUEMA,\r\n" +
                            "VDE.GRADO,\r\n" +
                            "VDE.BASICO,\r\n" +
                            "CASE WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'LEY' THEN 'LY' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'DECRETO' THEN 'DC' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'RESOLUCION' THEN 'RS' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'ORDENANZA' THEN 'OR' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'ACUERDO' THEN 'AC' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'ACTA' THEN 'AT' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'CONVENIO' THEN 'CV' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'OFICIO' THEN 'OF' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'LIBRANZA' THEN 'LB' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'OTRO' THEN 'OT' \r\n" +
                            "ELSE 'N.A' END ACTOADMINISTRATIVO,\r\n" +
                            "VDE.FECHAACTOADMINISTRATIVO,\r\n" +
                            "VDE.NUMEROACTOADMINISTRATIVO,\r\n" +
                            "SLA.CODSITUACIONLABORAL,\r\n" +
                            "SLA.SITUACIONLABORAL,\r\n" +
                            "CEM.CODCARGOEMPRESA,\r\n" +
                            "CEM.CARGOEMPRESA,\r\n" +
                            "NCO.CODNIVELCONTRATACION,\r\n" +
                            "NCO.NIVELCONTRATACION,\r\n" +
                            "VDE.FECHACREACION,\r\n" +
                            "U.DESCRIPCIONUSUARIO USUARIO,\r\n" +
                            "VDE.TIPOREG ESTADO,\r\n" +
                            "1 TIPONOVEDAD,\r\n" +
                            "NULL CODCAUSA,\r\n" +
                            "NULL CAUSARETIRO\r\n" +
                            "FROM VINCULACIONDET_TPP VDE\r\n" +
                            "INNER JOIN VINCULACION_TPP VIN ON VIN.NUMVINCULACION = VDE.NUMVINCULACION\r\n" +
                            "INNER JOIN EMPLEADO_VIPP EMP ON EMP.CODEMPLEADO = VDE.CODEMPLEADO\r\n" +
                            "INNER JOIN  VINCULACIONNOVEDAD_TPP VNO ON VNO.CODVINCULACIONNOVEDAD = VDE.CODVINCULACIONNOVEDAD\r\n" +
                            "INNER JOIN  SITUACIONLABORAL_TPP SLA ON SLA.CODSITUACIONLABORAL = VDE.CODSITUACIONLABORAL\r\n" +
                            "INNER JOIN  ESQUEMA_TCL ESQ ON ESQ.CODESQUEMA = VDE.CODESQUEMA\r\n" +
                            "INNER JOIN  CARGOEMPRESA_TPP CEM ON CEM.CODCARGOEMPRESA = VDE.CODCARGOEMPRESA\r\n" +
                            "INNER JOIN  NIVELCONTRATACION_TPP NCO ON NCO.CODNIVELCONTRATACION = VDE.CODNIVELCONTRATACION\r\n" +
                            "INNER JOIN CENTROCOSTO_TPP CEC ON CEC.CODCENTROCOSTO = VDE.CODCENTROCOSTO \r\n" +
                            "INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = VDE.CODESQUEMA\r\n" +
                            "INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO\r\n" +
                            "LEFT JOIN ACTOADMINISTRATIVO_TH AC ON VDE.CODACTOADMINISTRATIVO=AC.CODACTOADMINISTRATIVO\r\n" +
                            "INNER JOIN USUARIO_TH U ON U.USUARIO = VDE.USUARIO\r\n" +
                            "WHERE \r\n" +
                            "VDE.ORIGEN NOT IN (6)\r\n" +
                            "AND VDE.FECHAINILIQ BETWEEN " + Motor.CrearParam(cmBD, "FECHAINICIAL") + " AND " + Motor.CrearParam(cmBD, "FECHAFINAL")+ " \r\n" +
                            "AND VDE.CODVINCULACIONNOVEDAD BETWEEN " + Motor.CrearParam(cmBD, "NOVEDADINICIAL") + " AND " + Motor.CrearParam(cmBD, "NOVEDADFIN") + " \r\n" +
                            "AND VDE.CODCENTROCOSTO LIKE CONCAT(" + Motor.CrearParam(cmBD, "CENTROCOSTO") + ", '%') \r\n" +
                            "AND UPPER(VDE.USUARIO)=CASE WHEN UPPER(" + Motor.CrearParam(cmBD, "USUARIO") + ") = 'TODOS' THEN UPPER(VDE.USUARIO) ELSE UPPER(" + Motor.CrearParam(cmBD, "USUARIO") + ") END \r\n" +
                            "AND GG.CODESQUEMAGRUPO = " + Motor.CrearParam(cmBD, "ESQUEMAS") + "\r\n" +
                            "GROUP BY\r\n" +
                            "VDE.NUMVINCULACION,\r\n" +
                            "VDE.CODEMPLEADO,\r\n" +
                            "ESQ.CODESQUEMA,\r\n" +
                            "ESQ.ESQUEMA,\r\n" +
                            "VDE.GRADO,\r\n" +
                            "VDE.FECHAINI,\r\n" +
                            "VDE.FECHAFIN,\r\n" +
                            "VDE.FECHAINILIQ,\r\n" +
                            "VDE.FECHAFINLIQ,\r\n" +
                            "VDE.BASICO,\r\n" +
                            "AC.ACTOADMINISTRATIVO,\r\n" +
                            "VDE.FECHAACTOADMINISTRATIVO,\r\n" +
                            "VDE.NUMEROACTOADMINISTRATIVO,\r\n" +
                            "VNO.CODVINCULACIONNOVEDAD,\r\n" +
                            "VNO.VINCULACIONNOVEDAD,\r\n" +
                            "SLA.CODSITUACIONLABORAL,\r\n" +
                            "SLA.SITUACIONLABORAL,\r\n" +
                            "EMP.EMPLEADO,\r\n" +
                            "CEM.CODCARGOEMPRESA,\r\n" +
                            "CEM.CARGOEMPRESA,\r\n" +
                            "NCO.CODNIVELCONTRATACION,\r\n" +
                            "NCO.NIVELCONTRATACION,\r\n" +
                            "VDE.TIPOREG,\r\n" +
                            "VDE.FECHACREACION,\r\n" +
                            "U.DESCRIPCIONUSUARIO\r\n" +
                            "UNION ALL\r\n" +//DESDE AQUI RETIROS
                            "SELECT\r\n" +
                            "VIN.NUMVINCULACION,\r\n" +
                            "VDE.CODEMPLEADO,\r\n" +
                            "EMP.EMPLEADO,\r\n" +
                            "VNO.VINCULACIONNOVEDAD,\r\n" +
                            "VNO.CODVINCULACIONNOVEDAD,\r\n" +
                            "VIN.RETIROFECHA FECHAINI,\r\n" +
                            "TO_DATE('') FECHAFIN,\r\n" +
                            "VIN.RETIROFECHALIQ FECHAINILIQ,\r\n" +
                            "TO_DATE('') FECHAFINLIQ,\r\n" +
                            "ESQ.CODESQUEMA,\r\n" +
                            "ESQ.ESQUEMA,\r\n" +
                            "VDE.GRADO ,\r\n" +
                            "VDE.BASICO,\r\n" +
                            "CASE WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'LEY' THEN 'LY' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'DECRETO' THEN 'DC' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'RESOLUCION' THEN 'RS' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'ORDENANZA' THEN 'OR' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'ACUERDO' THEN 'AC' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'ACTA' THEN 'AT' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'CONVENIO' THEN 'CV' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'OFICIO' THEN 'OF' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'LIBRANZA' THEN 'LB' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'OTRO' THEN 'OT' \r\n" +
                            "ELSE 'N.A' END ACTOADMINISTRATIVO,\r\n" +
                            "VIN.RETIROFECHAACTOADMINISTRATIVO FECHAACTOADMINISTRATIVO,\r\n" +
                            "VIN.RETIRONUMEROACTOADMINISTRATIVO NUMEROACTOADMINISTRATIVO,\r\n" +
                            "SLA.CODSITUACIONLABORAL,\r\n" +
                            "SLA.SITUACIONLABORAL,\r\n" +
                            "CEM.CODCARGOEMPRESA,\r\n" +
                            "CEM.CARGOEMPRESA,\r\n" +
                            "NCO.CODNIVELCONTRATACION,\r\n" +
                            "NCO.NIVELCONTRATACION,\r\n" +
                            "VIN.FECHAMODIFICACION FECHACREACION,\r\n" +
                            "U.DESCRIPCIONUSUARIO USUARIO,\r\n" +
                            "VDE.TIPOREG ESTADO,\r\n" +
                            "1 TIPONOVEDAD,\r\n" +
                            "(CASE WHEN VIN.CODCAUSARETIRO IS NOT NULL THEN VIN.CODCAUSARETIRO ELSE NULL END) CODCAUSA,\r\n" +
                            "CR.CAUSARETIRO\r\n" +
                            "FROM VINCULACION_TPP VIN\r\n" +
                            "INNER JOIN VINCULACIONDET_TPP VDE ON VDE.NUMVINCULACION=VIN.NUMVINCULACION AND VDE.CODEMPLEADO=VIN.CODEMPLEADO AND VDE.FECHAINI=(SELECT MAX(VDE2.FECHAINI) FROM VINCULACIONDET_TPP VDE2 WHERE VDE2.NUMVINCULACION = VDE.NUMVINCULACION )\r\n" +
                            "INNER JOIN EMPLEADO_VIPP EMP ON EMP.CODEMPLEADO= VDE.CODEMPLEADO\r\n" +
                            "INNER JOIN  VINCULACIONNOVEDAD_TPP VNO ON VNO.CODVINCULACIONNOVEDAD = (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION=6062)\r\n" +
                            "INNER JOIN  SITUACIONLABORAL_TPP SLA ON SLA.CODSITUACIONLABORAL = VDE.CODSITUACIONLABORAL\r\n" +
                            "INNER JOIN  ESQUEMA_TCL ESQ ON ESQ.CODESQUEMA= VDE.CODESQUEMA\r\n" +
                            "INNER JOIN  CARGOEMPRESA_TPP CEM ON CEM.CODCARGOEMPRESA= VDE.CODCARGOEMPRESA\r\n" +
                            "INNER JOIN  NIVELCONTRATACION_TPP NCO ON NCO.CODNIVELCONTRATACION  = VDE.CODNIVELCONTRATACION\r\n" +
                            "INNER JOIN CENTROCOSTO_TPP CEC ON CEC.CODCENTROCOSTO = VDE.CODCENTROCOSTO \r\n" +
                            "INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = VDE.CODESQUEMA\r\n" +
                            "INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO\r\n" +
                            "LEFT JOIN ACTOADMINISTRATIVO_TH AC ON VIN.RETIROCODACTOADMINISTRATIVO=AC.CODACTOADMINISTRATIVO\r\n" +
                            "INNER JOIN USUARIO_TH U ON U.USUARIO= VIN.USUARIO\r\n" +
                            "LEFT JOIN CAUSARETIRO_TPP CR ON CR.CODCAUSARETIRO=VIN.CODCAUSARETIRO\r\n" +
                            "WHERE 1=1\r\n" +
                            "AND VIN.RETIROFECHA IS NOT NULL\r\n" +
                            "AND VIN.RETIROCONFIRMADO ='S'\r\n" +
                            "AND VIN.RETIROFECHALIQ BETWEEN " + Motor.NombreParam("FECHAINICIAL") + " AND " + Motor.NombreParam("FECHAFINAL") + " \r\n" +
                            "AND (SELECT CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION=6062) BETWEEN " + Motor.NombreParam("NOVEDADINICIAL") + " AND " + Motor.NombreParam("NOVEDADFIN") + " \r\n" +
                            "AND VDE.CODCENTROCOSTO LIKE CONCAT(" + Motor.NombreParam("CENTROCOSTO") + ", '%') \r\n" +
                            "AND UPPER(VIN.USUARIO)=CASE WHEN UPPER(" + Motor.NombreParam("USUARIO") + ") = 'TODOS' THEN UPPER(VIN.USUARIO) ELSE UPPER(" + Motor.NombreParam("USUARIO") + ") END \r\n" +
                            "AND GG.CODESQUEMAGRUPO = " + Motor.NombreParam("ESQUEMAS") + "\r\n" +
                            "GROUP BY\r\n" +
                            "VIN.NUMVINCULACION,\r\n" +
                            "VDE.CODEMPLEADO,\r\n" +
                            "EMP.EMPLEADO,\r\n" +
                            "VNO.VINCULACIONNOVEDAD,\r\n" +
                            "VNO.CODVINCULACIONNOVEDAD,\r\n" +
                            "VIN.RETIROFECHA,\r\n" +
                            "VIN.RETIROFECHALIQ,\r\n" +
                            "ESQ.CODESQUEMA,\r\n" +
                            "ESQ.ESQUEMA,\r\n" +
                            "VDE.GRADO ,\r\n" +
                            "VDE.BASICO,\r\n" +
                            "AC.ACTOADMINISTRATIVO,\r\n" +
                            "VIN.RETIROFECHAACTOADMINISTRATIVO ,\r\n" +
                            "VIN.RETIRONUMEROACTOADMINISTRATIVO,\r\n" +
                            "SLA.CODSITUACIONLABORAL,\r\n" +
                            "SLA.SITUACIONLABORAL,\r\n" +
                            "CEM.CODCARGOEMPRESA,\r\n" +
                            "CEM.CARGOEMPRESA,\r\n" +
                            "NCO.CODNIVELCONTRATACION,\r\n" +
                            "NCO.NIVELCONTRATACION,\r\n" +
                            "VIN.FECHAMODIFICACION,\r\n" +
                            "U.DESCRIPCIONUSUARIO ,\r\n" +
                            "VDE.TIPOREG,\r\n" +
                            "(CASE WHEN VIN.CODCAUSARETIRO IS NOT NULL THEN VIN.CODCAUSARETIRO ELSE NULL END),\r\n" +
                            "CR.CAUSARETIRO \r\n" +
                            "UNION ALL\r\n" +//DESDE AQUI AUSENCIAS
                            "SELECT\r\n" +
                            "AUS.NUMVINCULACION,\r\n" +
                            "AUS.CODEMPLEADO,\r\n" +
                            "EMP.EMPLEADO,\r\n" +
                            "VNO.VINCULACIONNOVEDAD,\r\n" +
                            "VNO.CODVINCULACIONNOVEDAD,\r\n" +
                            "AUS.FECHAINICIO FECHAINI,\r\n" +
                            "AUS.FECHAFIN,\r\n" +
                            "AUS.FECHAINICIO FECHAINILIQ,\r\n" +
                            "TO_DATE('') FECHAFINLIQ,\r\n" +
                            "ESQ.CODESQUEMA,\r\n" +
                            "ESQ.ESQUEMA,\r\n" +
                            "VDE.GRADO,\r\n" +
                            "VDE.BASICO,\r\n" +
                            "CASE WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'LEY' THEN 'LY' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'DECRETO' THEN 'DC' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'RESOLUCION' THEN 'RS' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'ORDENANZA' THEN 'OR' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'ACUERDO' THEN 'AC' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'ACTA' THEN 'AT' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'CONVENIO' THEN 'CV' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'OFICIO' THEN 'OF' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'LIBRANZA' THEN 'LB' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'OTRO' THEN 'OT' \r\n" +
                            "ELSE 'N.A' END ACTOADMINISTRATIVO,\r\n" +
                            "AUS.FECHAACTOADMINISTRATIVO,\r\n" +
                            "AUS.NUMEROACTOADMINISTRATIVO,\r\n" +
                            "SLA.CODSITUACIONLABORAL,\r\n" +
                            "SLA.SITUACIONLABORAL,\r\n" +
                            "CEM.CODCARGOEMPRESA,\r\n" +
                            "CEM.CARGOEMPRESA,\r\n" +
                            "NCO.CODNIVELCONTRATACION,\r\n" +
                            "NCO.NIVELCONTRATACION,\r\n" +
                            "AUS.FECHACREACION,\r\n" +
                            "U.DESCRIPCIONUSUARIO USUARIO,\r\n" +
                            "VDE.TIPOREG ESTADO,\r\n" +
                            "2 TIPONOVEDAD,\r\n" +
                            "NULL CODCAUSA,\r\n" +
                            "NULL CAUSARETIRO\r\n" +
                            "FROM AUSENCIA_TSS AUS\r\n" +
                            "INNER JOIN VINCULACION_TPP VIN ON VIN.NUMVINCULACION = AUS.NUMVINCULACION\r\n" +
                            "INNER JOIN VINCULACIONDET_TPP VDE ON VDE.NUMVINCULACION = AUS.NUMVINCULACION AND VDE.VINCULACIONDET=AUS.VINCULACIONDET\r\n" +
                            "INNER JOIN EMPLEADO_VIPP EMP ON EMP.CODEMPLEADO = AUS.CODEMPLEADO\r\n" +
                            "INNER JOIN AUSENCIASUBTIPO_TSS ASUB ON ASUB.CODAUSENCIATIPO=AUS.CODAUSENCIATIPO AND ASUB.CODAUSENCIASUBTIPO=AUS.CODAUSENCIASUBTIPO\r\n" +
                            "INNER JOIN VINCULACIONNOVEDAD_TPP VNO ON VNO.CODVINCULACIONNOVEDAD = ASUB.CODVINCULACIONNOVEDAD\r\n" +
                            "INNER JOIN SITUACIONLABORAL_TPP SLA ON SLA.CODSITUACIONLABORAL = VDE.CODSITUACIONLABORAL\r\n" +
                            "INNER JOIN ESQUEMA_TCL ESQ ON ESQ.CODESQUEMA = VDE.CODESQUEMA\r\n" +
                            "INNER JOIN CARGOEMPRESA_TPP CEM ON CEM.CODCARGOEMPRESA = VDE.CODCARGOEMPRESA\r\n" +
                            "INNER JOIN NIVELCONTRATACION_TPP NCO ON NCO.CODNIVELCONTRATACION = VDE.CODNIVELCONTRATACION\r\n" +
                            "INNER JOIN CENTROCOSTO_TPP CEC ON CEC.CODCENTROCOSTO = VDE.CODCENTROCOSTO \r\n" +
                            "INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = VDE.CODESQUEMA\r\n" +
                            "INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO\r\n" +
                            "LEFT JOIN ACTOADMINISTRATIVO_TH AC ON AC.CODACTOADMINISTRATIVO=AUS.CODACTOADMINISTRATIVO\r\n" +
                            "INNER JOIN USUARIO_TH U ON U.USUARIO=AUS.USUARIO \r\n" +
                            "WHERE 1=1\r\n" +
                            "AND VDE.TIPOREG=2\r\n" +
                            "AND AUS.FECHAINICIO BETWEEN " + Motor.NombreParam("FECHAINICIAL") + " AND " + Motor.NombreParam("FECHAFINAL") + " \r\n" +
                            "AND ASUB.CODVINCULACIONNOVEDAD BETWEEN " + Motor.NombreParam("NOVEDADINICIAL") + " AND " + Motor.NombreParam("NOVEDADFIN") + "\r\n" +
                            "AND VDE.CODCENTROCOSTO LIKE CONCAT(" + Motor.NombreParam("CENTROCOSTO") + ", '%')\r\n" +
                            "AND UPPER(AUS.USUARIO)=CASE WHEN UPPER(" + Motor.NombreParam("USUARIO") + ") ='TODOS' THEN UPPER(AUS.USUARIO) ELSE UPPER(" + Motor.NombreParam("USUARIO") + ") END \r\n" +
                            "AND GG.CODESQUEMAGRUPO = " + Motor.NombreParam("ESQUEMAS") + "\r\n" +
                            "GROUP BY\r\n" +
                            "AUS.NUMVINCULACION,\r\n" +
                            "AUS.CODEMPLEADO,\r\n" +
                            "EMP.EMPLEADO,\r\n" +
                            "VNO.VINCULACIONNOVEDAD,\r\n" +
                            "VNO.CODVINCULACIONNOVEDAD,\r\n" +
                            "AUS.FECHAINICIO,\r\n" +
                            "AUS.FECHAFIN,\r\n" +
                            "AUS.FECHALIQUIDACION,\r\n" +
                            "ESQ.CODESQUEMA,\r\n" +
                            "ESQ.ESQUEMA,\r\n" +
                            "VDE.GRADO ,\r\n" +
                            "VDE.BASICO,\r\n" +
                            "AC.ACTOADMINISTRATIVO ,\r\n" +
                            "AUS.FECHAACTOADMINISTRATIVO,\r\n" +
                            "AUS.NUMEROACTOADMINISTRATIVO,\r\n" +
                            "SLA.CODSITUACIONLABORAL,\r\n" +
                            "SLA.SITUACIONLABORAL,\r\n" +
                            "CEM.CODCARGOEMPRESA,\r\n" +
                            "CEM.CARGOEMPRESA,\r\n" +
                            "NCO.CODNIVELCONTRATACION,\r\n" +
                            "NCO.NIVELCONTRATACION,\r\n" +
                            "AUS.FECHACREACION,\r\n" +
                            "VDE.TIPOREG,\r\n" +
                            "U.DESCRIPCIONUSUARIO\r\n" +

                             "UNION ALL\r\n" +//DESDE AQUI VACACIONES
                            "SELECT\r\n" +
                            "VAT.NUMVINCULACION,\r\n" +
                            "VIN.CODEMPLEADO,\r\n" +
                            "EMP.EMPLEADO,\r\n" +
                            "VNO.VINCULACIONNOVEDAD,\r\n" +
                            "VNO.CODVINCULACIONNOVEDAD,\r\n" +
                            "VAT.FECHAINI,\r\n" +
                            "VAT.FECHAFIN,\r\n" +
                            "VAT.FECHALIQUIDACION FECHAINILIQ,\r\n" +
                            "TO_DATE('') FECHAFINLIQ,\r\n" +
                            "ESQ.CODESQUEMA,\r\n" +
                            "ESQ.ESQUEMA,\r\n" +
                            "VDE.GRADO,\r\n" +
                            "VDE.BASICO,\r\n" +
                            "CASE WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'LEY' THEN 'LY' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'DECRETO' THEN 'DC' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'RESOLUCION' THEN 'RS' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'ORDENANZA' THEN 'OR' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'ACUERDO' THEN 'AC' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'ACTA' THEN 'AT' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'CONVENIO' THEN 'CV' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'OFICIO' THEN 'OF' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'LIBRANZA' THEN 'LB' \r\n" +
                            "WHEN UPPER(AC.ACTOADMINISTRATIVO) = 'OTRO' THEN 'OT' \r\n" +
                            "ELSE 'N.A' END ACTOADMINISTRATIVO,\r\n" +
                            "VAT.ACTOADMINISTRATIVOFECHA FECHAACTOADMINISTRATIVO,\r\n" +
                            "VAT.ACTOADMINISTRATIVONUMERO NUMEROACTOADMINISTRATIVO,\r\n" +
                            "SLA.CODSITUACIONLABORAL,\r\n" +
                            "SLA.SITUACIONLABORAL,\r\n" +
                            "CEM.CODCARGOEMPRESA,\r\n" +
                            "CEM.CARGOEMPRESA,\r\n" +
                            "NCO.CODNIVELCONTRATACION,\r\n" +
                            "NCO.NIVELCONTRATACION,\r\n" +
                            "VAT.FECHACREACION,\r\n" +
                            "U.DESCRIPCIONUSUARIO USUARIO,\r\n" +
                            "VDE.TIPOREG ESTADO,\r\n" +
                            "3 TIPONOVEDAD,\r\n" +
                            "NULL CODCAUSA,\r\n" +
                            "NULL CAUSARETIRO\r\n" +
                            "FROM VACACIONESTOMADAS_TCL VAT\r\n" +
                            "INNER JOIN VINCULACION_TPP VIN ON VIN.NUMVINCULACION = VAT.NUMVINCULACION\r\n" +
                            "INNER JOIN VINCULACIONDET_TPP VDE ON VDE.NUMVINCULACION = VAT.NUMVINCULACION \r\n" +
                            "INNER JOIN EMPLEADO_VIPP EMP ON EMP.CODEMPLEADO = VIN.CODEMPLEADO\r\n" +
                            "INNER JOIN NOVVINCULACION_TPP NVIN ON NVIN.NUMVINCULACION=VAT.NUMVINCULACION AND NVIN.DETORIGEN=VAT.PROCESO AND NVIN.CODVINCULACIONNOVEDAD=(SELECT  CONFIGURACION FROM CONFIGURACION_TH WHERE CODCONFIGURACION=1025)\r\n" +
                            "INNER JOIN VINCULACIONNOVEDAD_TPP VNO ON VNO.CODVINCULACIONNOVEDAD = NVIN.CODVINCULACIONNOVEDAD\r\n" +
                            "INNER JOIN SITUACIONLABORAL_TPP SLA ON SLA.CODSITUACIONLABORAL = VDE.CODSITUACIONLABORAL\r\n" +
                            "INNER JOIN ESQUEMA_TCL ESQ ON ESQ.CODESQUEMA = VDE.CODESQUEMA\r\n" +
                            "INNER JOIN CARGOEMPRESA_TPP CEM ON CEM.CODCARGOEMPRESA = VDE.CODCARGOEMPRESA\r\n" +
                            "INNER JOIN NIVELCONTRATACION_TPP NCO ON NCO.CODNIVELCONTRATACION = VDE.CODNIVELCONTRATACION\r\n" +
                            "INNER JOIN CENTROCOSTO_TPP CEC ON CEC.CODCENTROCOSTO = VDE.CODCENTROCOSTO\r\n" +
                            "INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = VDE.CODESQUEMA\r\n" +
                            "INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO\r\n" +
                            "LEFT JOIN ACTOADMINISTRATIVO_TH AC ON AC.CODACTOADMINISTRATIVO=VAT.CODACTOADMINISTRATIVO\r\n" +
                            "INNER JOIN USUARIO_TH U ON U.USUARIO=VAT.USUARIO \r\n" +
                            "WHERE 1=1\r\n" +
                            "AND VDE.TIPOREG=2\r\n" +
                            "AND VAT.FECHALIQUIDACION BETWEEN " + Motor.NombreParam("FECHAINICIAL") + " AND " + Motor.NombreParam("FECHAFINAL") + " \r\n" +
                            "AND NVIN.CODVINCULACIONNOVEDAD BETWEEN " + Motor.NombreParam("NOVEDADINICIAL") + " AND " + Motor.NombreParam("NOVEDADFIN") + "\r\n" +
                            "AND VDE.CODCENTROCOSTO LIKE CONCAT(" + Motor.NombreParam("CENTROCOSTO") + ", '%')\r\n" +
                            "AND UPPER(VAT.USUARIO)=CASE WHEN UPPER(" + Motor.NombreParam("USUARIO") + ") ='TODOS' THEN UPPER(VAT.USUARIO) ELSE UPPER(" + Motor.NombreParam("USUARIO") + ") END \r\n" +
                            "AND GG.CODESQUEMAGRUPO = " + Motor.NombreParam("ESQUEMAS") + "\r\n" +
                            "GROUP BY\r\n" +
                            "VAT.NUMVINCULACION,\r\n" +
                            "VIN.CODEMPLEADO,\r\n" +
                            "EMP.EMPLEADO,\r\n" +
                            "VNO.VINCULACIONNOVEDAD,\r\n" +
                            "VNO.CODVINCULACIONNOVEDAD,\r\n" +
                            "VAT.FECHAINI,\r\n" +
                            "VAT.FECHAFIN,\r\n" +
                            "VAT.FECHALIQUIDACION ,\r\n" +
                            "ESQ.CODESQUEMA,\r\n" +
                            "ESQ.ESQUEMA,\r\n" +
                            "VDE.GRADO ,\r\n" +
                            "VDE.BASICO,\r\n" +
                            "AC.ACTOADMINISTRATIVO ,\r\n" +
                            "VAT.ACTOADMINISTRATIVOFECHA,\r\n" +
                            "VAT.ACTOADMINISTRATIVONUMERO,\r\n" +
                            "SLA.CODSITUACIONLABORAL,\r\n" +
                            "SLA.SITUACIONLABORAL,\r\n" +
                            "CEM.CODCARGOEMPRESA,\r\n" +
                            "CEM.CARGOEMPRESA,\r\n" +
                            "NCO.CODNIVELCONTRATACION,\r\n" +
                            "NCO.NIVELCONTRATACION,\r\n" +
                            "VAT.FECHACREACION,\r\n" +
                            "VDE.TIPOREG,\r\n" +
                            "U.DESCRIPCIONUSUARIO\r\n" +
                            "ORDER BY TIPONOVEDAD ASC, CODVINCULACIONNOVEDAD ASC, CODCAUSA, CODEMPLEADO, ESTADO ASC, FECHAINILIQ DESC";

                    // Each value is bound once by name: the first branch builds the placeholders
                    // with CrearParam on this command, and the later branches refer to the same
                    // names through NombreParam. The date bounds filter a different column in each
                    // branch: the detail's FECHAINILIQ, the contract's RETIROFECHALIQ, the
                    // absence's FECHAINICIO and the vacation's FECHALIQUIDACION.
                    Motor.ValorParam(cmBD, "CENTROCOSTO", CENTROCOSTO);
                    Motor.ValorParam(cmBD, "NOVEDADINICIAL", NOVEDADINICIAL);
                    Motor.ValorParam(cmBD, "NOVEDADFIN", NOVEDADFIN);
                    Motor.ValorParam(cmBD, "FECHAINICIAL", FECHAINICIAL);
                    Motor.ValorParam(cmBD, "FECHAFINAL", FECHAFINAL);
                    Motor.ValorParam(cmBD, "USUARIO", USUARIO);
                    Motor.ValorParam(cmBD, "ESQUEMAS", ESQUEMAS);

                    // Rows arrive ordered by TIPONOVEDAD, novelty code, retirement cause,
                    // employee, ESTADO and then newest FECHAINILIQ first, so retirements sit among
                    // the type-1 detail rows under their own novelty code.
                    using (IDataReader drBD = cmBD.ExecuteReader())
                    {
                        while (drBD.Read())
                        {
                            // Progress is written on the first row and then on every 500th; with
                            // 1,250 rows the request shows rows 1, 500 and 1000.
                            iContLinea += 1;
                            if (iContLinea == 1 || iContLinea % 500 == 0)
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iContLinea.ToString());

                            // The same builder is cleared and refilled for each row, so the header
                            // text it held is gone after the first Clear.
                            sbData.Clear();
                            // Indexes 0 to 4 are contract number, employee code, employee, novelty
                            // and novelty code; DBNull prints as an empty string, so a null leaves
                            // an empty field between separators.
                            sbData.Append(drBD.GetValue(0).ToString() + strData);
                            sbData.Append(drBD.GetValue(1).ToString() + strData);
                            sbData.Append(drBD.GetValue(2).ToString() + strData);
                            sbData.Append(drBD.GetValue(3).ToString() + strData);
                            sbData.Append(drBD.GetValue(4).ToString() + strData);
                            // Date columns 5 to 8 (start, end and the two liquidation dates) are
                            // rewritten as day/month/four-digit year. Empty text means a null,
                            // which writes only the separator. Otherwise the value is turned into
                            // text and parsed back with DateTime.Parse, both under the current
                            // culture.
                            if (drBD.GetValue(5).ToString().Equals("")) sbData.Append(strData);
                            else sbData.Append(DateTime.Parse(drBD.GetValue(5).ToString()).ToString("dd/MM/yyyy") + strData);
                            if (drBD.GetValue(6).ToString().Equals("")) sbData.Append(strData);
                            else sbData.Append(DateTime.Parse(drBD.GetValue(6).ToString()).ToString("dd/MM/yyyy") + strData);
                            if (drBD.GetValue(7).ToString().Equals("")) sbData.Append(strData);
                            else sbData.Append(DateTime.Parse(drBD.GetValue(7).ToString()).ToString("dd/MM/yyyy") + strData);
                            if (drBD.GetValue(8).ToString().Equals("")) sbData.Append(strData);
                            else sbData.Append(DateTime.Parse(drBD.GetValue(8).ToString()).ToString("dd/MM/yyyy") + strData);
                            // Indexes 9 to 13 hold the schema code and name, GRADO, BASICO, and
                            // the two-letter administrative act code from the query's CASE, or
                            // 'N.A' when the act is missing or not listed.
                            sbData.Append(drBD.GetValue(9).ToString() + strData);
                            sbData.Append(drBD.GetValue(10).ToString() + strData);
                            sbData.Append(drBD.GetValue(11).ToString() + strData);
                            sbData.Append(drBD.GetValue(12).ToString() + strData);
                            sbData.Append(drBD.GetValue(13).ToString() + strData);
                            // Index 14, the act date, gets the same date treatment as columns 5 to
                            // 8.
                            if (drBD.GetValue(14).ToString().Equals("")) sbData.Append(strData);
                            else sbData.Append(DateTime.Parse(drBD.GetValue(14).ToString()).ToString("dd/MM/yyyy") + strData);
                            // Indexes 15 to 21 are the act number, followed by the code and name
                            // of the labour situation, the company post and the hiring level.
                            sbData.Append(drBD.GetValue(15).ToString() + strData);
                            sbData.Append(drBD.GetValue(16).ToString() + strData);
                            sbData.Append(drBD.GetValue(17).ToString() + strData);
                            sbData.Append(drBD.GetValue(18).ToString() + strData);
                            sbData.Append(drBD.GetValue(19).ToString() + strData);
                            sbData.Append(drBD.GetValue(20).ToString() + strData);
                            sbData.Append(drBD.GetValue(21).ToString() + strData);
                            // Index 22 is the creation date; for retirements the query puts the
                            // contract's FECHAMODIFICACION here.
                            if (drBD.GetValue(22).ToString().Equals("")) sbData.Append(strData);
                            else sbData.Append(DateTime.Parse(drBD.GetValue(22).ToString()).ToString("dd/MM/yyyy") + strData);
                            // Indexes 23 to 27 are the user description, TIPOREG as ESTADO,
                            // TIPONOVEDAD, and the retirement cause code and name, which are empty
                            // for every branch except retirements.
                            sbData.Append(drBD.GetValue(23).ToString() + strData);
                            sbData.Append(drBD.GetValue(24).ToString() + strData);
                            sbData.Append(drBD.GetValue(25).ToString() + strData);
                            sbData.Append(drBD.GetValue(26).ToString() + strData);
                            sbData.Append(drBD.GetValue(27).ToString() + strData);

                            // Replacement runs on the finished line and its result takes the
                            // builder's place, so the next row's Clear acts on whatever builder
                            // the helper returned.
                            if (bCterEspeciales)
                                sbData = prcHerramientas.ReemplazarCaracteresEspeciales(sbData);

                            // The helper receives the reader while it is still positioned on the
                            // current row, before the line is written.
                            prcHerramientas.GenerarNodoGuia(drBD);

                            prcHerramientas.EscribirLinea(sbData, true, false, 0);
                        }
                    }

                    // Reached only after the last row. The file is finished before it is inserted
                    // against the request, and the request is marked Terminado last, so a failure
                    // in either step leaves it in Error instead.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }

            }
            catch (Exception ex)
            {
                // Any failure, from parameter parsing to the insert, is logged, and its full text,
                // stack trace included, becomes the request's Error message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // cnBD is null when creating the connection failed; otherwise it is closed if
                // still open and then disposed.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
                if (cnBD != null) cnBD.Dispose();
            }
        }


        /// <summary>
        /// Must run before Ejecutar: it stores the parameter XML, the request id and the two flags
        /// that Ejecutar reads, and marks the request as in process with 'Iniciando...'.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;

            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;

            // A new PeticionBD replaces the one made by the constructor before the first status
            // change.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

        }

        #region funciones
        /// <summary>
        /// Returns the value of the Param element at position iIndex inside PeticionReporte/Params:
        /// a DateTime when its TipoDato is 'F', the raw text otherwise. The XML is loaded again on
        /// each call, so a run parses it seven times.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            decimal iCodigoParametro;
            object sValorParametro;
            string sTipoDato;

            XmlDocument xmlParametrosXML = new XmlDocument();
            // Malformed or empty XML makes LoadXml throw, which surfaces as Ejecutar's Error
            // state.
            xmlParametrosXML.LoadXml(sParamXML);
            // Only the first PeticionReporte element is read.
            XmlNode xmlParam = xmlParametrosXML.GetElementsByTagName("PeticionReporte")[0];
            // An index past the last Param yields null, and the next line then throws a
            // NullReferenceException.
            XmlNode xmlParametro = xmlParam.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iCodigoParametro = decimal.Parse(xmlParametro.SelectSingleNode("Cod").InnerText);
            sTipoDato = xmlParametro.SelectSingleNode("TipoDato").InnerText.ToString();
            // Date values must be written exactly as four-digit year, month and day separated by
            // '/'; any other form makes ParseExact throw.
            if (sTipoDato == "F")
                sValorParametro = DateTime.ParseExact(xmlParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else sValorParametro = xmlParametro.SelectSingleNode("Valor").InnerText.ToString();

            return sValorParametro;
        }

        #endregion
    }
}
