/*
 * Builds a semicolon-separated staff roster for a report request and stores it as a text or Excel
 * file. Inicializar must run first: it keeps the request XML, the request code and the two flags,
 * deserializes the request and marks it as in process. Ejecutar then builds a parameterized query
 * whose ten values are read by position from the same XML through ResultadoParametro. It streams
 * each row through HerramientasReportes into the output file and stores the file against the
 * request. Progress, completion and errors are all reported through PeticionBD.CambiarEstado using
 * the request code.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Text;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Report generator that reads active employee bindings at a cut-off date and writes one
    /// delimited line per binding found.
    /// </summary>
    public class PlantaPersonal : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Wraps the open data reader so the static column helpers can read the current row through
        /// a ref argument.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct DatosLector
        {
            public IDataReader drDetalle;
        }
        /// <summary>
        /// Shared state: these fields are filled by the constructor and Inicializar, and Ejecutar
        /// depends on all of them.
        /// </summary>
        HerramientasReportes prcHerramientas;
        IDbConnection cnBD;
        PeticionBD bdPeticion;
        PeticionReporte oPeticionReporte;
        /// <summary>
        /// Raw request XML; ResultadoParametro parses it again on each call, so it must be set by
        /// Inicializar before Ejecutar.
        /// </summary>
        private string sParamXML = "";
        long CodPeticion;
        /// <summary>
        /// Set only through Inicializar; they choose special-character replacement and what is
        /// passed as the base-file flag to the file helpers.
        /// </summary>
        bool bCterEspeciales,  bArchivoBase;
        UtilHG Funcion;

        #region Constructores
        /// <summary>
        /// Constructor generico de la clase
        /// </summary>
        /// <param name="MotorBD"></param>
        public   PlantaPersonal(Motor MotorBD) : base(MotorBD) { prcHerramientas = new HerramientasReportes(Motor); bdPeticion = new PeticionBD(Motor); Funcion = new UtilHG(); }
        #endregion

        #region Metodos Publicos

        /// <summary>
        /// Metodo que ejecuta proceso en segundo plano
        /// </summary>
        /// <param name="o"></param>
        public void Ejecutar(object o) { Ejecutar(); }

        /// <summary>
        /// Método que ejecuta la generación del archivo. 
        /// </summary>
        public void Ejecutar()
        {
            // Left unassigned until the using statement opens the reader; the helpers below read
            // the row through it.
            DatosLector c;
            string sSepara = ";";
            long nCont = 0;
            StringBuilder sLinea;
            IDbCommand cmd;
            	         	// Requested output format from the deserialized request; only "XLSX",
            	         	// in any letter case, triggers the Excel branch.
            	         	string formato;

            string sFormato = "dd/MM/yyyy";

            try { 
            	
            	// If Inicializar was not called, oPeticionReporte is null, and the exception goes
            	// to the catch block, which marks the request as failed.
            	formato = this.oPeticionReporte.Formato;


                //Traer Conexion de la BD
                cnBD = Motor.CrearConnection();
                using (cnBD)
                {
                // The output file must be started before any EscribirLinea call and is closed
                // later by TerminarGeneracionArchivo.
                prcHerramientas.inicializarGeneracionArchivo("PlantaPersonal_TCL", "PlantaPersonal_TCL", bArchivoBase);
                //Abrir Conexin
                cnBD.Open();

                //Creamos el Objeto Comando
                cmd = Motor.CrearCommand(cnBD);

                using (cmd)
                {
                    //Definir nombre de parametros
                    string sEsquemaGrupo = Motor.CrearParam(cmd, "Esquemas");
                    // Each call registers a named parameter and returns its engine-specific
                    // placeholder text, which is spliced into the SQL below; the same names are
                    // used when values are assigned.
                    string sCentroCosto = Motor.CrearParam(cmd, "CentroCosto");
                    string sCargoEmpresaIni = Motor.CrearParam(cmd, "CargoEmpresaIni");
                    string sCargoEmpresaFin = Motor.CrearParam(cmd, "CargoEmpresaFin");
                    string sNivelContratacionIni = Motor.CrearParam(cmd, "NivelContratacionIni");
                    string sNivelContratacionFin = Motor.CrearParam(cmd, "NivelContratacionFin");
                    string sSexo = Motor.CrearParam(cmd, "Sexo");
                    string sGenero = Motor.CrearParam(cmd, "Genero");
                    string sFechaCorte = Motor.CrearParam(cmd, "FechaCorte");
                    string sEstado = Motor.CrearParam(cmd, "Estado");

                    StringBuilder sSql = new StringBuilder();

			sSql.AppendLine("SELECT");
			sSql.AppendLine("    E.CODEMPLEADO,");
			sSql.AppendLine("    EV.EMPLEADO,");
			sSql.AppendLine("    E.NUMDOCUMENTO,");
			sSql.AppendLine("    VC.CARGOEMPRESA,");
			sSql.AppendLine("    VC.GRADO,");
			sSql.AppendLine("    VC.ENCARGO,");
			sSql.AppendLine("    VC.GRADOENCARGO,");
			sSql.AppendLine("    V.FECHAINGRESOEMPRESA,");
			sSql.AppendLine("    NC.NIVELCONTRATACION,");
			sSql.AppendLine("    CC.CODCENTROCOSTO,");
			sSql.AppendLine("    CC.CENTROCOSTO,");
			sSql.AppendLine("    EQ.ESQUEMA,");
			sSql.AppendLine("    A.AREA,");
			sSql.AppendLine("    E.FECHANACIMIENTO,");
			sSql.AppendLine("    G.GENEROEMPLEADO,");
			sSql.AppendLine("    S.SEXO");
			sSql.AppendLine("FROM VINCULACION_TPP V");
			sSql.AppendLine("JOIN EMPLEADO_TPP E");
			sSql.AppendLine("    ON E.CODEMPLEADO = V.CODEMPLEADO");
			sSql.AppendLine("JOIN EMPLEADO_VIPP EV");
			sSql.AppendLine("    ON EV.CODEMPLEADO = E.CODEMPLEADO");
			sSql.AppendLine("JOIN VINCULACIONDET_TPP VD");
			sSql.AppendLine("    ON VD.NUMVINCULACION = V.NUMVINCULACION");
			sSql.AppendLine("JOIN VINCULACIONCARGOEMPRESA_VIPP VC");
			sSql.AppendLine("    ON VC.NUMVINCULACION = VD.NUMVINCULACION");
			sSql.AppendLine("   AND VC.VINCULACIONDET = VD.VINCULACIONDET");
			sSql.AppendLine("JOIN NIVELCONTRATACION_TPP NC");
			sSql.AppendLine("    ON NC.CODNIVELCONTRATACION = VD.CODNIVELCONTRATACION");
			sSql.AppendLine("JOIN VINCULACIONNOVEDAD_TPP VN");
			sSql.AppendLine("    ON VN.CODVINCULACIONNOVEDAD = VD.CODVINCULACIONNOVEDAD");
			sSql.AppendLine("JOIN CENTROCOSTO_TPP CC");
			sSql.AppendLine("    ON CC.CODCENTROCOSTO = VD.CODCENTROCOSTO");
			sSql.AppendLine("JOIN ESQUEMA_TCL EQ");
			sSql.AppendLine("    ON VD.CODESQUEMA = EQ.CODESQUEMA");
			sSql.AppendLine("JOIN AREA_TPP A");
			sSql.AppendLine("    ON VD.CODAREA = A.CODAREA");
			sSql.AppendLine("JOIN ESQUEMAGRUPO_TCL EG");
			// This join tests only the parameter, not any column of the other tables. Each row
			// pairs with every group row having that code, so with no such group the query returns
			// nothing.
			sSql.AppendLine("    ON EG.CODESQUEMAGRUPO = " + sEsquemaGrupo + "");
			sSql.AppendLine("LEFT JOIN GENERO_TPP G");
			sSql.AppendLine("    ON G.CODGENEROEMPLEADO = E.CODGENEROEMPLEADO");
			sSql.AppendLine("LEFT JOIN SEXO_TPP S");
			sSql.AppendLine("    ON E.SEXO = S.CODSEXO");

			sSql.AppendLine("WHERE");
			sSql.AppendLine("    VD.FECHAINI IS NOT NULL");

			// Filtro por centro de costo (LIKE)
			sSql.AppendLine("    AND CC.CODCENTROCOSTO LIKE " + sCentroCosto + " "+ Motor.Sql.Concat() +" '%'");

			// El cargo del empleado (efectivo o encargo) debe caer dentro del rango
			sSql.AppendLine("    AND (CASE WHEN VC.CODENCARGO IS NULL THEN VC.CODCARGOEMPRESA ELSE VC.CODENCARGO END)");
			// When an acting assignment code exists it takes precedence over the permanent post
			// code for the range test.
			sSql.AppendLine("        BETWEEN " + sCargoEmpresaIni + " AND " + sCargoEmpresaFin);

			// Nivel de contratación dentro del rango
			sSql.AppendLine("    AND VD.CODNIVELCONTRATACION BETWEEN " + sNivelContratacionIni + " AND " + sNivelContratacionFin);

			// Sexo
			sSql.AppendLine("    AND (E.SEXO = " + sSexo + " OR " + sSexo + " = 'T')");

			// Género
			sSql.AppendLine("    AND (G.CODGENEROEMPLEADO = " + sGenero + " OR " + sGenero + " = 17)");

			// Corte de fecha
			sSql.AppendLine("    AND VD.FECHAINI <= " + sFechaCorte + "");
			// A null end date counts as an open binding, so it is still active at any cut-off date
			// on or after its start.
			sSql.AppendLine("    AND (VD.FECHAFIN >= " + sFechaCorte + " OR VD.FECHAFIN IS NULL)");

			// Estado del registro
			sSql.AppendLine("    AND (VD.TIPOREG = " + sEstado + " OR " + sEstado + " = 9)");
			// The equality test is skipped when the state value is 9, but rows with a record type
			// above 2 are excluded in every case.
			sSql.AppendLine("    AND VD.TIPOREG <= 2");

			// Esquema del grupo
			sSql.AppendLine("    AND EXISTS (");
			// Keeps only rows whose scheme is listed in the detail of the chosen scheme group.
			sSql.AppendLine("        SELECT 'X'");
			sSql.AppendLine("        FROM ESQUEMAGRUPODET_TCL EGD");
			sSql.AppendLine("        WHERE EGD.CODESQUEMA = VD.CODESQUEMA");
			sSql.AppendLine("          AND EGD.CODESQUEMAGRUPO = " + sEsquemaGrupo + "");
			sSql.AppendLine("    )");

			sSql.AppendLine("ORDER BY");
			// Rows come out grouped by cost centre code, then employee, then company entry date
			// and binding start date.
			sSql.AppendLine("    VD.CODCENTROCOSTO,");
			sSql.AppendLine("    E.CODEMPLEADO,");
			sSql.AppendLine("    V.FECHAINGRESOEMPRESA,");
			sSql.AppendLine("    VD.FECHAINI");


       
                    cmd.CommandText = sSql.ToString();

                    // Values are taken by position in the request's Param list, in an order unlike
                    // the declaration order above. For example, position 2 is the cut-off date and
                    // position 9 is the state, so reordering the XML params changes the filters.
                    Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(0));
                    Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(1));
                    Motor.ValorParam(cmd, "FechaCorte", ResultadoParametro(2));
                    Motor.ValorParam(cmd, "NivelContratacionIni", ResultadoParametro(3));
                    Motor.ValorParam(cmd, "NivelContratacionFin", ResultadoParametro(4));
                    Motor.ValorParam(cmd, "CargoEmpresaIni", ResultadoParametro(5));
                    Motor.ValorParam(cmd, "CargoEmpresaFin", ResultadoParametro(6));
                    Motor.ValorParam(cmd, "Sexo", ResultadoParametro(7));
                    Motor.ValorParam(cmd, "Genero", ResultadoParametro(8));
                    Motor.ValorParam(cmd, "Estado", ResultadoParametro(9));

                    // IDbCommand measures this in seconds, so the query may run for about 16.7
                    // minutes before timing out.
                    cmd.CommandTimeout = 1000; 



                    //Ejecutar
                    using (c.drDetalle = cmd.ExecuteReader())
                    {


                    //Si existen registros, recorrerlos uno a uno
                    sLinea = new StringBuilder();



                    //ENCABEZADO

                    sLinea.Append("CENTRO COSTO" + sSepara);
                    // The header has 11 columns, each followed by the separator, matching the 11
                    // values appended for every data row.
                    sLinea.Append("DOCUMENTO" + sSepara);
                    sLinea.Append("NOMBRES" + sSepara);
                    sLinea.Append("CARGO" + sSepara);
                    sLinea.Append("FECHA INGRESO EMPRESA" + sSepara);
                    sLinea.Append("TIPO CONTRATACION" + sSepara);
                    sLinea.Append("ESQUEMA" + sSepara);
                    sLinea.Append("AREA" + sSepara);
                    sLinea.Append("EDAD" + sSepara);
                    sLinea.Append("GENERO" + sSepara);
                    sLinea.Append("SEXO" + sSepara);

                    //Caracteres Especiales
                    if (bCterEspeciales) sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                    //Escribe Linea
                    prcHerramientas.EscribirLinea(sLinea, true, false, 0);

                    // Column indexes below follow the SELECT order. For example, 10 is the cost
                    // centre name, 2 the document and 13 the birth date. The codes at 0 and 9 and
                    // the grade and acting columns 4 to 6 are not written, and adding a SELECT
                    // column shifts these indexes.
                    while (c.drDetalle.Read())
                    {
                        nCont = nCont + 1;
                        // Updates the request status on the first row and then every 500 rows, for
                        // example at rows 1, 500 and 1000.
                        if (nCont == 1 || nCont % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + nCont);

                        // The same builder is reused for each row; it holds whichever builder the
                        // special-character replacement last returned.
                        sLinea.Clear();
                        sLinea.Append(rdr_String(10, ref c) + sSepara); //CC
                        sLinea.Append(rdr_String(2, ref c) + sSepara); //DOCUMENTO
                        sLinea.Append(rdr_String(1, ref c) + sSepara); //NOMBRE
                        sLinea.Append(rdr_String(3, ref c) + sSepara); //CARGO
                        // A null entry date is written as an empty field; otherwise it is written
                        // day first with four-digit year.
                        sLinea.Append((rdr_DateTime(7, ref c) == null ? "" : ((DateTime)rdr_DateTime(7, ref c)).ToString(sFormato)) + sSepara); //FECHA INGRESO EMPRESA
                        sLinea.Append(rdr_String(8, ref c) + sSepara); //TIPO CONTRATACION
                        sLinea.Append(rdr_String(11, ref c) + sSepara); //ESQUEMA
                        sLinea.Append(rdr_String(12, ref c) + sSepara); //AREA
                        DateTime? fechaNac = rdr_DateTime(13, ref c);
                        int iEdad = 0;
                        if (fechaNac != null)
                        {
                            iEdad = CalcularEdad(fechaNac.Value, DateTime.Today);
                        }
                        // An age of zero or less is written as an empty field. This covers a
                        // missing birth date and a person born less than a year before today.
                        sLinea.Append((iEdad > 0 ? iEdad.ToString() : "") + sSepara); //EDAD
                        sLinea.Append(rdr_String(14, ref c) + sSepara); //GENERO
                        sLinea.Append(rdr_String(15, ref c) + sSepara); //SEXO

                        //Caracteres Especiales
                        if (bCterEspeciales) sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                        //Escribe Linea
                        prcHerramientas.EscribirLinea(sLinea, true, false, 0);

                    }
                    }
                }
                //Terminar de Escribir Archivo plano
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                // Called after the reader and command are disposed, so the file is complete before
                // it is converted or stored.
                prcHerramientas.TerminarGeneracionArchivo();



                //Insertar Archivo Base
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                
                if (formato.ToUpper() == "XLSX")
                {
                    // The separator is a single character, so char.Parse succeeds and TextToExcel
                    // splits columns on it.
                    char sep = char.Parse(sSepara);
                    // Converts the finished text file into a workbook with a sheet named "Datos"
                    // and returns its path. The workbook is then reopened to auto-fit columns 1
                    // through the last used one and saved over the same path.
                    string fileExcel = this.prcHerramientas.TextToExcel(sep, "PlantaPersonal_TCL", "Datos");

                    SpreadsheetLight.SLDocument document = new SpreadsheetLight.SLDocument(fileExcel);

                    SpreadsheetLight.SLWorksheetStatistics stats = document.GetWorksheetStatistics();
                    int ultimaColumna = stats.NumberOfColumns;
                    document.AutoFitColumn(1, ultimaColumna);
                    document.SaveAs(fileExcel);

                    prcHerramientas.InsertarArchivo(bArchivoBase, CodPeticion, fileExcel);
                }
                else
                {
                   
                    // Non-Excel formats store the plain text file directly, labelled "TXT".
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                }

                // Reached only when every earlier step succeeded; any exception skips this and
                // leaves the request in the error state.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }


            }

            //Excepciones
            catch (Exception ex)
            {
                // The full exception text is written as the request's status message, so failures
                // are visible to whoever tracks the request.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }

            //Cerrar Conexion
            finally
            {
                // The using block already disposes the connection; this also closes it when an
                // exception is thrown after Open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }

        }

        /// <summary>
        /// Inicializar Variables Necesarias para Proceso
        /// </summary>
        /// <param name="ParamXML">Parametros Peticion</param>
        /// <param name="pCodPeticion">Código Petición</param>
        /// <param name="CterEspeciales">Caracteres Especiales</param>
        /// <param name="ArchivoBase">Es Archivo Base</param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Stores the XML and request code needed by ResultadoParametro and the status calls in
            // Ejecutar.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Replaces the instance made in the constructor, so status updates use the engine
            // current at initialization.
            bdPeticion = new PeticionBD(Motor);
            // Deserializes the request to get the output format read in Ejecutar; malformed XML
            // throws here, before any status change.
            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        #endregion
        #region Metodos Privados
        /// <summary>
        /// Retorna el Valor del Parámetro según posición indicada
        /// </summary>
        /// <param name="iIndex">Indice posición para obtener parámetro</param>
        /// <returns>Valor parámetro según posición</returns>
        private object ResultadoParametro(int iIndex)
        {
            decimal nCodParametro;
            string sTipo;
            object oResultado;
            //Recibir Parametros
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            // The XML is loaded again on every call, so each of the ten parameter reads parses the
            // full request.
            xmlDoc.LoadXml(sParamXML);
            System.Xml.XmlNode xmlRoot = xmlDoc.GetElementsByTagName("PeticionReporte")[0];

            // An index past the last Param node yields null, and the next line then throws
            // NullReferenceException inside Ejecutar's try block.
            System.Xml.XmlNode xmlParam = xmlRoot.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must parse as a decimal, otherwise a FormatException stops the report.
            nCodParametro = decimal.Parse(xmlParam.SelectSingleNode("Cod").InnerText);
            sTipo = xmlParam.SelectSingleNode("TipoDato").InnerText.ToString();
            // Type "F" values must match year/month/day exactly; with a null provider the slash
            // stands for the current culture's date separator. Every other type is returned as the
            // raw text.
            if (sTipo == "F")
                oResultado = DateTime.ParseExact(xmlParam.SelectSingleNode("Valor").InnerText.ToString(), "yyyy/MM/dd", null); //Si es tipo Fecha
            else
                oResultado = xmlParam.SelectSingleNode("Valor").InnerText.ToString(); // Cualquier Tipo

            return oResultado;
        }

        /// <summary>
        /// Calcula la edad de una persona.
        /// </summary>
        /// <param name="fechaNacimiento">La fecha de nacimiento de la persona.</param>
        /// <param name="hoy">La fecha actual.</param>
        /// <returns>La edad de la persona en años.</returns>
        private int CalcularEdad(DateTime fechaNacimiento, DateTime hoy)
        {
            // Subtracts years and takes one off if this year's birthday has not arrived. Example:
            // birth month 5 day 20, today month 5 day 19, years apart 24: same month and earlier
            // day gives 23.
            int edad = hoy.Year - fechaNacimiento.Year;

            if (hoy.Month < fechaNacimiento.Month || 
                (hoy.Month == fechaNacimiento.Month && hoy.Day < fechaNacimiento.Day))
            {
                edad--;
            }

            return edad;
        }

        /// <summary>
        /// Retorna el valor de la columna como texto, vacío si es nulo
        /// </summary>
        private static string rdr_String(int idx, ref DatosLector c)
        {
            // Null columns become empty text; any other value is written using its own ToString
            // result.
            return c.drDetalle.IsDBNull(idx) ? "" : c.drDetalle.GetValue(idx).ToString();
        }

        /// <summary>
        /// Retorna el valor de la columna como fecha, nulo si no tiene valor
        /// </summary>
        private static DateTime? rdr_DateTime(int idx, ref DatosLector c)
        {
            // Returns null for a database null so callers can leave the field empty instead of
            // formatting a date.
            if (c.drDetalle.IsDBNull(idx))
                return null;
            return c.drDetalle.GetDateTime(idx);
        }
        #endregion
    }
}
