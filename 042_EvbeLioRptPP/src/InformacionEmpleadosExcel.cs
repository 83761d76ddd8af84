/*
 * Builds an employee report from a single database query and writes it as a semicolon-delimited
 * text file, which is then either converted to an XLSX workbook or stored as plain text. The query
 * returns detail records of employment links with TIPOREG 2. Three filters apply: the contracting
 * levels listed in a configuration entry, a range of dependency codes, and a scheme group; the
 * dependency codes and scheme group come from the request XML. Inicializar stores the request XML,
 * request code and flags that Ejecutar then reads, and ResultadoParametro reparses that same XML
 * each time a query parameter is bound. Ejecutar writes the header and one line per row through
 * HerramientasReportes, closes the file, converts or stores it, and moves the request status
 * through Proceso to Terminado, or to Error if an exception occurs.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.PP
{
    /// <summary>
    /// Implements IArchivosPLanos on top of BaseBD, whose Motor supplies connections, commands,
    /// parameters and configuration reads; an instance carries one request's state from Inicializar
    /// into Ejecutar.
    /// </summary>
    public class InformacionEmpleadosExcel : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Owns the output file: inicializarGeneracionArchivo starts it, EscribirLinea appends each
        /// line, and TerminarGeneracionArchivo closes it before it is converted or stored.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the outer finally block in Ejecutar can still see it and close it if
        /// it remains open.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Writes request status; Inicializar replaces the instance built in the constructor with a
        /// new one on the same Motor.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Deserialized from the request XML in Inicializar; Ejecutar reads only its Formato, which
        /// chooses between the XLSX and plain text branches.
        /// </summary>
        private PeticionReporte oPeticionReporte;
        /// <summary>
        /// Request identifier passed to every status change and to both file insertion calls.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, the header and every data line pass through ReemplazarCaracteresEspeciales
        /// before they are written.
        /// </summary>
        private Boolean bCterEspeciales;
        /// <summary>
        /// Passed unchanged to inicializarGeneracionArchivo and to whichever insertion call runs at
        /// the end.
        /// </summary>
        private Boolean bArchivoBase;

        private UtilHG Funcion;

        /// <summary>
        /// Raw request XML, kept so ResultadoParametro can reparse it for each parameter; it stays
        /// empty until Inicializar sets it.
        /// </summary>
        private String sParamXML = "";       

        /// <summary>
        /// Builds the helper objects on the Motor that the base constructor receives; request state
        /// stays unset until Inicializar runs.
        /// </summary>
        public InformacionEmpleadosExcel(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(this.Motor);
            bdPeticion = new PeticionBD(this.Motor);
            Funcion = new UtilHG();
        }

        /// <summary>
        /// Ignores its argument and runs the parameterless Ejecutar, so the report can be started
        /// from code that expects a method taking one object.
        /// </summary>
        public void Ejecutar(object o)
        {
            this.Ejecutar();
        }

        /// <summary>
        /// Any exception is logged through UtilHG.EventoCatch and saved as Error status with the
        /// exception text; the method does not rethrow, so callers only see failures through the
        /// request status.
        /// </summary>
        public void Ejecutar()
        {
            // Separates every field; it is also parsed into the char passed to TextToExcel, so it
            // has to stay a single character.
            String sDelimitador = ";";        
            // Counts data rows only, not the header, and is used for the progress messages.
            Decimal iNumeroFila = 0;            
            // Writes dates as day, month and four-digit year; in a .NET custom format the slash is
            // replaced by the current culture's date separator.
            String sFormato = "dd/MM/yyyy";

            try
            {
                // Read before the connection opens; only the output branch at the end uses it.
                String sFormatoArchivo = this.oPeticionReporte.Formato;
                // Configuration entry 9111, with default "1", is pasted as text inside the IN list
                // on VINDET.CODNIVELCONTRATACION, so its value has to be a comma-separated list
                // that is valid in that clause.
                String ExpCodDep = this.Motor.LeerConfiguracion(9111, "1");

                using (cnBD = Motor.CrearConnection())
                {
                    // Starts the output file before the query runs, so the header and data lines
                    // have somewhere to go.
                    prcHerramientas.inicializarGeneracionArchivo("InformacionEmpleadosExcel", "InformacionEmpleadosExcel", bArchivoBase);

                    cnBD.Open();
                    // The INNER JOINs drop every detail record that lacks a matching cargo,
                    // novedad, risk group, scheme, dependency, contracting level or payroll
                    // account (CUENTANOMINA=1). An employee with more than one payroll account
                    // yields one row per account. The LEFT JOINs let gender and the provisional
                    // cargo and dependency be null. The dependency BETWEEN includes both ends.
                    using (IDbCommand cmdConsulta = Motor.CrearCommand(cnBD))
                    {
                        // Selects 47 columns in a fixed order, and the loop below reads them by
                        // position 0 to 46. Any column added, removed or moved here needs the same
                        // change in the header and in the loop. Each scalar subquery has to return
                        // at most one row for each detail record.
                        cmdConsulta.CommandText = @"select 
                                                EST.ESTADOEMPLEADO,
                                                EMP.FECHAEXPDOCUMENTO,
                                                EMP.NUMDOCUMENTO,
                                                EMP.FECHANACIMIENTO,
                                                EMP.GRUPOSANGUINEO,
                                                GRU.GRUPORIESGO,
                                                VINDET.NUMVINCULACION,
                                                VINDET.VINCULACIONDET,
                                                EMP.APELLIDO1,
                                                EMP.APELLIDO2,
                                                EMP.NOMBRE1,
                                                EMP.NOMBRE2,
                                                GEN.GENEROEMPLEADO,
                                                EMP.SEXO,
                                                VIN.FECHAINGRESOEMPRESA,
                                                VIN.RETIROFECHA,
                                                VIN.CONTINUIDADFECHA,
                                                VINNOV.VINCULACIONNOVEDAD,
                                                ESQ.ESQUEMA,
                                                NIV.NIVELCONTRATACION,
                                                VINDET.TIPOREG,
                                                VINDET.FECHAINI,
                                                VINDET.FECHAFIN,
                                                VINDET.CODOCURRENCIA,
                                                VINDET.CODCARGOEMPRESA,
                                                CAR.CARGOEMPRESA,
                                                VINDET.BASICO,
                                                VINDET.CODDEPENDENCIA,
                                                DEP.DEPENDENCIA,
                                                VINDET.CODOCURRENCIAREF,
                                                VINDET.CODENCARGO,
                                                CAR2.CARGOEMPRESA,
                                                VINDET.BASICOENCARGO,
                                                VINDET.CODDEPENDENCIAENCARGO,
                                                DEP2.DEPENDENCIA,
                                                (SELECT EMP2.NUMDOCUMENTO FROM VINCULACION_TPP VIN2 INNER JOIN EMPLEADO_TPP EMP2 ON VIN2.CODEMPLEADO=EMP2.CODEMPLEADO AND VINDET.REFNUMVINCULACION=VIN2.NUMVINCULACION) NUMDOCUMENTO_REF,
                                                VINDET.REFNUMVINCULACION,
                                                (SELECT EMP2.EMPLEADO FROM VINCULACION_TPP VIN2 INNER JOIN EMPLEADO_VIPP EMP2 ON VIN2.CODEMPLEADO=EMP2.CODEMPLEADO AND VINDET.REFNUMVINCULACION=VIN2.NUMVINCULACION) NOMBRE_REF,
                                                EMP.EMAIL,
                                                EMP.TELEFONO,
                                                EMP.MOVIL,
                                                (SELECT TE.TERCERO FROM FONDOXEMPLEADO_TPP FEE INNER JOIN FONDOTIPO_TPP FTE ON FTE.CODFONDOTIPO=FEE.CODFONDOTIPO INNER JOIN TERCEROS_TCL TE ON TE.CODTERCERO=FEE.CODFONDO WHERE FEE.CODEMPLEADO=VINDET.CODEMPLEADO AND FEE.CODFONDOTIPO=1 AND FEE.FECHADESAFILIACION IS NULL) EPS,
                                                (SELECT TE.TERCERO FROM FONDOXEMPLEADO_TPP FEE INNER JOIN FONDOTIPO_TPP FTE ON FTE.CODFONDOTIPO=FEE.CODFONDOTIPO INNER JOIN TERCEROS_TCL TE ON TE.CODTERCERO=FEE.CODFONDO WHERE FEE.CODEMPLEADO=VINDET.CODEMPLEADO AND FEE.CODFONDOTIPO=2 AND FEE.FECHADESAFILIACION IS NULL) PENSION,
                                                (SELECT TE.TERCERO FROM FONDOXEMPLEADO_TPP FEE INNER JOIN FONDOTIPO_TPP FTE ON FTE.CODFONDOTIPO=FEE.CODFONDOTIPO INNER JOIN TERCEROS_TCL TE ON TE.CODTERCERO=FEE.CODFONDO WHERE FEE.CODEMPLEADO=VINDET.CODEMPLEADO AND FEE.CODFONDOTIPO=9 AND FEE.FECHADESAFILIACION IS NULL) FONDOCESANTIAS,
                                                (SELECT BANCO FROM BANCO_TH WHERE CODBANCO=INFBAN.CODBANCO) BANCO,
                                                (SELECT CUENTATIPO FROM CUENTATIPO_TPP WHERE CODCUENTATIPO=INFBAN.CODCUENTATIPO) CUENTATIPO,
                                                INFBAN.NUMCUENTA
                                                from 
                                                VINCULACION_TPP VIN INNER JOIN EMPLEADO_TPP EMP ON VIN.CODEMPLEADO=EMP.CODEMPLEADO 
                                                INNER JOIN estadoempleado_TPP EST ON EST.CODESTADOEMPLEADO=EMP.CODESTADOEMPLEADO
                                                INNER JOIN VINCULACIONDET_TPP VINDET ON VINDET.NUMVINCULACION=VIN.NUMVINCULACION 
                                                LEFT JOIN GENERO_TPP GEN ON GEN.CODGENEROEMPLEADO=EMP.CODGENEROEMPLEADO
                                                INNER JOIN CARGOEMPRESA_TPP CAR ON CAR.CODCARGOEMPRESA=VINDET.CODCARGOEMPRESA
                                                INNER JOIN VINCULACIONNOVEDAD_TPP VINNOV ON VINNOV.CODVINCULACIONNOVEDAD=VINDET.CODVINCULACIONNOVEDAD
                                                INNER JOIN GRUPORIESGO_TPP GRU ON GRU.CODGRUPORIESGO=VINDET.CODGRUPORIESGO
                                                INNER JOIN ESQUEMA_TCL ESQ ON ESQ.CODESQUEMA=VINDET.CODESQUEMA
                                                INNER JOIN DEPENDENCIA_TEO DEP ON DEP.CODDEPENDENCIA=VINDET.CODDEPENDENCIA
                                                LEFT JOIN DEPENDENCIA_TEO DEP2 ON DEP2.CODDEPENDENCIA=VINDET.CODDEPENDENCIAENCARGO
                                                LEFT JOIN CARGOEMPRESA_TPP CAR2 ON CAR2.CODCARGOEMPRESA=VINDET.CODENCARGO 
                                                INNER JOIN NIVELCONTRATACION_TPP NIV ON NIV.CODNIVELCONTRATACION=VINDET.CODNIVELCONTRATACION
                                                INNER JOIN INFORMACIONBANCARIA_TPP INFBAN ON INFBAN.CODEMPLEADO=VINDET.CODEMPLEADO AND CUENTANOMINA=1
                                                WHERE VINDET.TIPOREG = 2
                                                AND VINDET.CODNIVELCONTRATACION IN (" + ExpCodDep + @")
                                                AND VINDET.CODDEPENDENCIA BETWEEN " + Motor.CrearParam(cmdConsulta, "CODDEPENDENCIAINI")  + @" AND " + Motor.CrearParam(cmdConsulta, "CODDEPENDENCIAFIN")  + @"
                                                AND EXISTS (
                                                 SELECT 'X' FROM ESQUEMAGRUPODET_TCL EG
                                                 WHERE
                                                 EG.CODESQUEMA = VINDET.CODESQUEMA
                                                 AND EG.CODESQUEMAGRUPO = " + Motor.CrearParam(cmdConsulta, "Esquemas") + @"
                                                )
                                                ORDER BY 
                                                VINDET.NUMVINCULACION";

                        // Binds by position in the request XML: the first Param is the scheme
                        // group, the second and third the lower and upper dependency codes. Values
                        // are strings unless TipoDato is F, in which case they are DateTime.
                        Motor.ValorParam(cmdConsulta, "Esquemas", ResultadoParametro(0));               
                        Motor.ValorParam(cmdConsulta, "CODDEPENDENCIAINI", ResultadoParametro(1));
                        Motor.ValorParam(cmdConsulta, "CODDEPENDENCIAFIN", ResultadoParametro(2));

                        // IDbCommand measures this in seconds, so the query may run for up to 1000
                        // seconds.
                        cmdConsulta.CommandTimeout = 1000;

                        // The finally block below disposes the reader even if building or writing
                        // a line throws.
                        IDataReader drConsulta = cmdConsulta.ExecuteReader();

                        try
                        {
                            DateTime tDateValue;
                            // A single builder serves the header and every row; each iteration
                            // clears it before building the next line.
                            StringBuilder sLinea = new StringBuilder();                    

                            // Header labels match the query's columns one for one; every field,
                            // including the last, ends with the delimiter, so each line ends with
                            // a semicolon.
                            sLinea.Append("ESTADO DEL EMPLEADO" + sDelimitador);
                            sLinea.Append("FECHA DE EXPEDICIÓN DOCUMENTO" + sDelimitador);
                            sLinea.Append("NUMERO DE DOCUMENTO" + sDelimitador);
                            sLinea.Append("FECHA DE NACIMIENTO" + sDelimitador);
                            sLinea.Append("RH" + sDelimitador);
                            sLinea.Append("GRUPO DE RIESGO" + sDelimitador);
                            sLinea.Append("NUMVINCULACION" + sDelimitador);
                            sLinea.Append("VINCULACIONDET" + sDelimitador);
                            sLinea.Append("PRIMER APELLIDO" + sDelimitador);
                            sLinea.Append("SEGUNDO APELLIDO" + sDelimitador);
                            sLinea.Append("PRIMER NOMBRE" + sDelimitador);
                            sLinea.Append("SEGUNDO NOMBRE" + sDelimitador);
                            sLinea.Append("GENERO" + sDelimitador);
                            sLinea.Append("SEXO" + sDelimitador);
                            sLinea.Append("FECHA INGRESO EMPRESA" + sDelimitador);
                            sLinea.Append("FECHA RETIRO" + sDelimitador);
                            sLinea.Append("FECHA CONTINUIDAD" + sDelimitador);
                            sLinea.Append("VINCULACION NOVEDAD" + sDelimitador);
                            sLinea.Append("ESQUEMA" + sDelimitador);
                            sLinea.Append("NIVEL DE CONTRATACION" + sDelimitador);
                            sLinea.Append("REGISTRO" + sDelimitador);
                            sLinea.Append("FECHA INICIO DETALLE" + sDelimitador);
                            sLinea.Append("FECHA FIN DETALLE" + sDelimitador);
                            sLinea.Append("ID OCURRENCIA TITULAR" + sDelimitador);
                            sLinea.Append("CODCARGO TITULAR" + sDelimitador);
                            sLinea.Append("CARGO TITULAR" + sDelimitador);
                            sLinea.Append("BASICO TITULAR" + sDelimitador);
                            sLinea.Append("CODDEPENDENCIA TITULAR" + sDelimitador);
                            sLinea.Append("DEPENDENCIA TITULAR" + sDelimitador);
                            sLinea.Append("ID OCURRENCIA PROVISIONAL" + sDelimitador);
                            sLinea.Append("CODCARGO PROVISIONAL" + sDelimitador);
                            sLinea.Append("CARGO PROVISIONAL" + sDelimitador);
                            sLinea.Append("BASICO PROVISIONAL" + sDelimitador);
                            sLinea.Append("CODDEPENDENCIA PROVISIONAL" + sDelimitador);
                            sLinea.Append("DEPENDENCIA PROVISIONAL" + sDelimitador);
                            sLinea.Append("NUMDOCUMENTO REF" + sDelimitador);
                            sLinea.Append("REFNUMVINCULACION" + sDelimitador);
                            sLinea.Append("NOMBRE REF" + sDelimitador);
                            sLinea.Append("EMAIL" + sDelimitador);
                            sLinea.Append("TELEFONO" + sDelimitador);
                            sLinea.Append("MOVIL" + sDelimitador);
                            sLinea.Append("EPS" + sDelimitador);
                            sLinea.Append("AFP" + sDelimitador);
                            sLinea.Append("FONDO CESANTIAS" + sDelimitador);
                            sLinea.Append("BANCO" + sDelimitador);
                            sLinea.Append("TIPOCUENTA" + sDelimitador);
                            sLinea.Append("CUENTA NOMINA" + sDelimitador);

                            if (bCterEspeciales)
                            {
                                //Reemplazar Carácteres Especiales
                                sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                            }

                            //Escritura del Encabezado
                            prcHerramientas.EscribirLinea(sLinea);

                            //Configuración Decimales y Serparador
                            System.Globalization.NumberFormatInfo oNumberFormatInfo;
                            oNumberFormatInfo = new System.Globalization.NumberFormatInfo();
                            oNumberFormatInfo.NumberDecimalSeparator = ",";

                            // Each row produces exactly one line; with no rows, only the header is
                            // written, and the file is still closed and stored.
                            while (drConsulta.Read())
                            {
                                //Contador de Filas
                                iNumeroFila++;
                                // Updates status on the first row and then on every 500th, for
                                // example rows 1, 500 and 1000, which keeps status writes few on
                                // large results.
                                if (iNumeroFila == decimal.One || iNumeroFila % new decimal(500) == 0)
                                { bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iNumeroFila.ToString()); }

                                //Generación de la Línea
                                sLinea.Clear();

                                // Concatenating GetValue with a string turns DBNull into an empty
                                // field; numbers take the current culture's formatting.
                                sLinea.Append(drConsulta.GetValue(0) + sDelimitador);
                                // Date columns are checked with IsDBNull first because GetDateTime
                                // cannot return a null; a null date still writes its delimiter, so
                                // later columns keep their positions.
                                if (!drConsulta.IsDBNull(1))
                                {
                                    tDateValue = drConsulta.GetDateTime(1);
                                    sLinea.Append(tDateValue.ToString(sFormato) + sDelimitador);
                                }
                                else
                                {
                                    sLinea.Append(sDelimitador);
                                }
                                sLinea.Append(drConsulta.GetValue(2) + sDelimitador);
                                if (!drConsulta.IsDBNull(3))
                                {
                                    tDateValue = drConsulta.GetDateTime(3);
                                    sLinea.Append(tDateValue.ToString(sFormato) + sDelimitador);
                                }
                                else
                                {
                                    sLinea.Append(sDelimitador);
                                }
                                // Columns 4 to 13 are written as they come, with no conversion.
                                sLinea.Append(drConsulta.GetValue(4) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(5) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(6) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(7) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(8) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(9) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(10) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(11) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(12) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(13) + sDelimitador);
                                // Columns 14 to 16 are the entry, retirement and continuity dates
                                // from VINCULACION_TPP, each checked for null the same way.
                                if (!drConsulta.IsDBNull(14))
                                {
                                    tDateValue = drConsulta.GetDateTime(14);
                                    sLinea.Append(tDateValue.ToString(sFormato) + sDelimitador);
                                }
                                else
                                {
                                    sLinea.Append(sDelimitador);
                                }
                                if (!drConsulta.IsDBNull(15))
                                {
                                    tDateValue = drConsulta.GetDateTime(15);
                                    sLinea.Append(tDateValue.ToString(sFormato) + sDelimitador);
                                }
                                else
                                {
                                    sLinea.Append(sDelimitador);
                                }
                                if (!drConsulta.IsDBNull(16))
                                {
                                    tDateValue = drConsulta.GetDateTime(16);
                                    sLinea.Append(tDateValue.ToString(sFormato) + sDelimitador);
                                }
                                else
                                {
                                    sLinea.Append(sDelimitador);
                                }
                                sLinea.Append(drConsulta.GetValue(17) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(18) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(19) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(20) + sDelimitador);
                                // Columns 21 and 22 are the detail record's start and end dates.
                                if (!drConsulta.IsDBNull(21))
                                {
                                    tDateValue = drConsulta.GetDateTime(21);
                                    sLinea.Append(tDateValue.ToString(sFormato) + sDelimitador);
                                }
                                else
                                {
                                    sLinea.Append(sDelimitador);
                                }
                                if (!drConsulta.IsDBNull(22))
                                {
                                    tDateValue = drConsulta.GetDateTime(22);
                                    sLinea.Append(tDateValue.ToString(sFormato) + sDelimitador);
                                }
                                else
                                {
                                    sLinea.Append(sDelimitador);
                                }
                                // Columns 23 to 46 are written as they come; the basic salaries in
                                // columns 26 and 32 therefore use the current culture's decimal
                                // separator.
                                sLinea.Append(drConsulta.GetValue(23) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(24) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(25) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(26) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(27) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(28) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(29) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(30) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(31) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(32) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(33) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(34) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(35) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(36) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(37) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(38) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(39) + sDelimitador);
                                // Columns 41 to 43 are the fund names from the subqueries, empty
                                // when there is no open affiliation; columns 44 to 46 hold the
                                // bank, account type and account number.
                                sLinea.Append(drConsulta.GetValue(40) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(41) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(42) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(43) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(44) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(45) + sDelimitador);
                                sLinea.Append(drConsulta.GetValue(46) + sDelimitador);

                                //Reemplazar Carácteres Especiales
                                if (bCterEspeciales) sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                // Written only after the optional character replacement, so the
                                // file never holds the unreplaced line when the flag is set.
                                prcHerramientas.EscribirLinea(sLinea);
                            }
                        }
                        finally
                        {
                            drConsulta.Dispose();
                        }
                    }

                    //Escritura del Archivo
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    // Closes the text file here, before either branch below reads or stores it.
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // The comparison ignores case, so "xlsx" also takes this branch; any other
                    // format stores the text output with the "TXT" extension.
                    if (sFormatoArchivo.ToUpper() == "XLSX")
                    {
                        // char.Parse accepts only a single-character string, which the semicolon
                        // satisfies.
                        char cDelimitador = char.Parse(sDelimitador);
                        // Returns the path of the workbook built from the text file; the code
                        // below reopens it, adjusts it and saves it back to that same path.
                        String strRutaArchivoTemporal = prcHerramientas.TextToExcel(cDelimitador, "InformacionEmpleadosExcel", "Datos");
                        SpreadsheetLight.SLDocument oArchivoExcel = new SpreadsheetLight.SLDocument(strRutaArchivoTemporal);
                        // The column count comes from the worksheet statistics, so AutoFit covers
                        // every used column, 1 through 47 with this layout.
                        Int32 iTotalColumnas = oArchivoExcel.GetWorksheetStatistics().NumberOfColumns; ;
                        oArchivoExcel.AutoFitColumn(1, iTotalColumnas);
                        SpreadsheetLight.SLStyle cadena = oArchivoExcel.CreateStyle();
                        // "@" is the spreadsheet text format code; SpreadsheetLight columns are
                        // 1-based, so 2 and 6 are FECHA DE EXPEDICIÓN DOCUMENTO and GRUPO DE
                        // RIESGO in the header order.
                        cadena.FormatCode = "@";
                        oArchivoExcel.SetColumnStyle(2, cadena);
                        oArchivoExcel.SetColumnStyle(6, cadena);
                        // Overwrites the temporary workbook in place before it is stored.
                        oArchivoExcel.SaveAs(strRutaArchivoTemporal);


                        // This branch passes the workbook path; the text branch passes only the
                        // "TXT" extension and leaves the helper to use the file it generated.
                        prcHerramientas.InsertarArchivo(bArchivoBase, CodPeticion, strRutaArchivoTemporal);
                    }
                    else
                    {
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    }

                    // Terminado is set only after storage succeeds; a failure anywhere above goes
                    // to the catch and sets Error instead.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);

                // Stores the full exception text, including the stack trace, as the status
                // message.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // cnBD is null if the exception came before CrearConnection returned, which is why
                // it is checked before State.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }       

        /// <summary>
        /// Has to run before Ejecutar. It stores the XML, the request code and both flags,
        /// deserializes PeticionReporte from the same XML, and sets status Proceso "Iniciando...".
        /// There is no try here, so a deserialization error reaches the caller and no status is
        /// written.
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, Boolean CterEspeciales, Boolean ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;

            // Builds a fresh status writer on the same Motor, replacing the one from the
            // constructor.
            this.bdPeticion = new PeticionBD(this.Motor);

            this.oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Reparses the stored XML on every call and returns the Valor of the zero-based Param at
        /// iIndex under PeticionReporte/Params; Ejecutar calls it for indexes 0, 1 and 2.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            object Codigo;
            object sValor;

            string sTipoDato;

            XmlDocument DocumentoXML = new XmlDocument();

            DocumentoXML.LoadXml(this.sParamXML);

            // Indexing a node list returns null when nothing matches, so a missing
            // PeticionReporte, Params or Param node ends in a NullReferenceException on the
            // following lines.
            XmlNode nodoPeticion = DocumentoXML.GetElementsByTagName("PeticionReporte")[0];
            XmlNode nodoParametros = nodoPeticion.SelectSingleNode("Params");
            XmlNode iXMLElementParam = nodoParametros.SelectNodes("Param")[iIndex];

            // Cod is parsed as a decimal under the current culture, so a non-numeric Cod throws
            // FormatException before Valor is read.
            Codigo = Decimal.Parse(iXMLElementParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = iXMLElementParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // For TipoDato F, Valor must give the four-digit year, month and day in that order;
            // the null provider means the current culture supplies the date separator that the
            // slashes match.
            if (sTipoDato == "F")
                sValor = DateTime.ParseExact(iXMLElementParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                sValor = iXMLElementParam.SelectSingleNode("Valor").InnerText.ToString();

            // Returns either a DateTime or a string, and that object is bound unchanged to the
            // query parameter.
            return sValor;
        }
    }
}
