/*
 * Builds a semicolon-separated CSV report of pending vacation days for each employee period and
 * stores it against a report request. Inicializar must run first: it saves the parameter XML, the
 * request code and the two flags, and marks the request as in process. Ejecutar then starts the
 * output file and queries the database with a provider-specific SQL text. It binds four values
 * that ResultadoParametro reads by position from the XML, writes a header and one line per row,
 * then closes the file, inserts it as CSV and marks the request finished. Any exception is logged
 * and turns the request status to Error instead of reaching the caller.
 */
using System;
using System.Linq;
using System.Text;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using System.Data;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Report task driven through Inicializar and Ejecutar; the shared fields below carry the
    /// request state between those two calls.
    /// </summary>
    public class VacacionesPendientesExcel : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block in Ejecutar can check its state and close it.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Set only by Inicializar; ResultadoParametro reparses it on every call, so it must hold
        /// the request XML before Ejecutar runs.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// Created here in the constructor and created again in Inicializar; every status change
        /// for the request goes through it.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Request identifier used in every CambiarEstado call; it keeps its default value until
        /// Inicializar assigns it.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, the header and each data line pass through ReemplazarCaracteresEspeciales
        /// before they are written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed both when the file is started and when it is inserted, so the same value governs
        /// both steps.
        /// </summary>
        bool bArchivoBase;
        UtilHG Funcion;

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="MotorBD"></param>
        public VacacionesPendientesExcel(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }

        /// <summary>
        /// Ejecución de la tarea CL_VACACIONES
        /// </summary>
        /// <param name="o"></param>
        public void Ejecutar(object o)
        {
            // The argument is ignored; this overload does exactly what the parameterless Ejecutar
            // does.
            Ejecutar();
        }

        /// <summary>
        /// Ejecución de la tarea CL_VACACIONES
        /// </summary>
        public void Ejecutar()
        {
            //Ajustes Iniciales
            string sSeparador = ";";
            // Count of data rows read so far, used only to decide when to post progress messages.
            decimal fila = 0;
            // Output format for the two period dates: day/month/year with slashes.
            string sFormatoFechaEntrada = "dd/MM/yyyy";

            try
            {

                StringBuilder sbDatos;

                // The using block disposes the connection at its end; the field assignment also
                // lets finally close it if it is still open.
                using (cnBD = Motor.CrearConnection())
                {
                    // The output file is started before the connection opens, in UTF-8, and the
                    // file-base flag from Inicializar is passed through.
                    prcHerramientas.inicializarGeneracionArchivo("VacacionesPendientesArchivo", "VacacionesPendientesArchivo", bArchivoBase, Encoding.UTF8);
                    cnBD.Open();
                    using (IDbCommand cmBD = Motor.CrearCommand(cnBD))
                    {
                        // Both query texts select the same ten columns, in the same order, with
                        // the same filters. They keep employees whose code lies between the first
                        // two parameters, pending rights (ESTADO 'P'), link state 1, detail type
                        // 2, a scheme in the group given by the third parameter, and a cost center
                        // that starts with the fourth parameter. The SQL Server text converts the
                        // day columns to DOUBLE PRECISION; the Oracle text concatenates with ||.
                        // Pending days are rights minus days taken in money plus days taken in
                        // time, e.g. 15 - (2 + 5) = 8.
                        if (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient)
                            cmBD.CommandText =
                                @"SELECT
                                                        EV.EMPLEADO,
                                                        E.NUMDOCUMENTO,
                                                        E.CODEMPLEADO,
                                                        VD.FECHAINI FECHAINIPERIODO,
                                                        VD.FECHAFIN FECHAFINPERIODO,
                                                        CC.CODCENTROCOSTO,
                                                        CC.CENTROCOSTO,
                                                        CONVERT(DOUBLE PRECISION,VD.DIAS)  DIASDERECHO,
                                                        CONVERT(DOUBLE PRECISION,(VD.DIAS-(VT.DIASTOMADOSDINERO + VT.DIASTOMADOSTIEMPO))) DIASPENDIENTES,
                                                        CONVERT(DOUBLE PRECISION, ( VT.DIASTOMADOSDINERO + VT.DIASTOMADOSTIEMPO) ) DIASTOMADOS                                                       
                                                        FROM
                                                            EMPLEADO_TPP E,
                                                            EMPLEADO_VIPP EV,
                                                            VINCULACION_TPP V,
                                                            VINCULACIONDET_TPP VID,
                                                            VACACIONESDERECHO_TCL VD 
                                                            LEFT JOIN 
                                                            VACACIONESDIAS_VICL VT
                                                            ON 
                                                              VD.PERIODO = VT.PERIODO
                                                            AND 
                                                              VD.NUMVINCULACION = VT.NUMVINCULACION,
                                                            CENTROCOSTO_TPP CC
                                                        WHERE
                                                            EV.CODEMPLEADO = E.CODEMPLEADO
                                                            AND V.CODEMPLEADO = E.CODEMPLEADO
                                                            AND V.CODEMPLEADO BETWEEN " + Motor.CrearParam(cmBD, "EmpleadoIni") + @" AND " + Motor.CrearParam(cmBD, "EmpleadoFin") + @"
                                                            AND VID.NUMVINCULACION = V.NUMVINCULACION
                                                            AND VD.NUMVINCULACION = V.NUMVINCULACION
                                                            AND CC.CODCENTROCOSTO = VID.CODCENTROCOSTO
                                                            AND VD.ESTADO = 'P'
                                                            AND VID.FECHAINI IS NOT NULL
                                                            AND V.CODVINCULACIONESTADO = 1
                                                            AND VID.TIPOREG = 2
                                                            AND EXISTS(
                                                            SELECT 'X' FROM ESQUEMAGRUPODET_TCL E
                                                                WHERE
                                                                E.CODESQUEMA = VID.CODESQUEMA
                                                            AND E.CODESQUEMAGRUPO =  " + Motor.CrearParam(cmBD, "Esquemas") + @"
                                                            )
                                                            AND VID.CODCENTROCOSTO LIKE  " + Motor.CrearParam(cmBD, "CentroCosto") + " " + Motor.Sql.Concat() + @" '%'
                                                            ORDER BY CC.CODCENTROCOSTO, EV.EMPLEADO, VD.FECHAINI DESC";
                        else if (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient)
                            cmBD.CommandText = @"SELECT
                                                        EV.EMPLEADO,
                                                        E.NUMDOCUMENTO,
                                                        E.CODEMPLEADO,
                                                        VD.FECHAINI FECHAINIPERIODO,
                                                        VD.FECHAFIN FECHAFINPERIODO,
                                                        CC.CODCENTROCOSTO,
                                                        CC.CENTROCOSTO,
                                                        VD.DIAS DIASDERECHO,
                                                        (VD.DIAS-(VT.DIASTOMADOSDINERO + VT.DIASTOMADOSTIEMPO)) DIASPENDIENTES,
                                                        (VT.DIASTOMADOSDINERO + VT.DIASTOMADOSTIEMPO) DIASTOMADOS
                                                        FROM
                                                            EMPLEADO_TPP E,
                                                            EMPLEADO_VIPP EV,
                                                            VINCULACION_TPP V,
                                                            VINCULACIONDET_TPP VID,
                                                            VACACIONESDERECHO_TCL VD 
                                                            LEFT JOIN 
                                                            VACACIONESDIAS_VICL VT
                                                            ON 
                                                              VD.PERIODO = VT.PERIODO
                                                            AND 
                                                              VD.NUMVINCULACION = VT.NUMVINCULACION,
                                                            CENTROCOSTO_TPP CC
                                                        WHERE
                                                            EV.CODEMPLEADO = E.CODEMPLEADO
                                                            AND V.CODEMPLEADO = E.CODEMPLEADO
                                                            AND V.CODEMPLEADO BETWEEN " + Motor.CrearParam(cmBD, "EmpleadoIni") + " AND " + Motor.CrearParam(cmBD, "EmpleadoFin") + @"
                                                            AND VID.NUMVINCULACION = V.NUMVINCULACION
                                                            AND VD.NUMVINCULACION = V.NUMVINCULACION
                                                            AND CC.CODCENTROCOSTO = VID.CODCENTROCOSTO
                                                            AND VD.ESTADO = 'P'
                                                            AND VID.FECHAINI IS NOT NULL
                                                            AND V.CODVINCULACIONESTADO = 1
                                                            AND VID.TIPOREG = 2
                                                            AND EXISTS(
                                                             SELECT 'X' FROM ESQUEMAGRUPODET_TCL E
                                                             WHERE
                                                             E.CODESQUEMA = VID.CODESQUEMA
                                                            AND E.CODESQUEMAGRUPO = " + Motor.CrearParam(cmBD, "Esquemas") + @"
                                                            )
                                                            AND VID.CODCENTROCOSTO LIKE " + Motor.CrearParam(cmBD, "CentroCosto") + @" || '%'
                                                            ORDER BY CC.CODCENTROCOSTO, EV.EMPLEADO, VD.FECHAINI DESC";

                        // Values are bound by position, so Param elements 0 to 3 in the XML must
                        // be, in order, first employee, last employee, scheme group and
                        // cost-center prefix.
                        Motor.ValorParam(cmBD, "EmpleadoIni", ResultadoParametro(0));
                        Motor.ValorParam(cmBD, "EmpleadoFin", ResultadoParametro(1));
                        Motor.ValorParam(cmBD, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(cmBD, "CentroCosto", ResultadoParametro(3));

                        // Allows the query up to 1000 seconds before the provider gives up.
                        cmBD.CommandTimeout = 1000;
                        using (IDataReader drBD = cmBD.ExecuteReader())
                        {

                            //Cabeceras
                            sbDatos = new StringBuilder();
                            // The header has eight columns, each followed by the separator, so
                            // every line ends with a trailing semicolon; the query's rights and
                            // taken-days columns are not written.
                            sbDatos.Append("Empleado" + sSeparador);
                            sbDatos.Append("Documento" + sSeparador);
                            sbDatos.Append("Codigo Empleado" + sSeparador);
                            sbDatos.Append("Fecha Inicial Periodo" + sSeparador);
                            sbDatos.Append("Fecha Final Periodo" + sSeparador);
                            sbDatos.Append("Codigo Centro de Costo" + sSeparador);
                            sbDatos.Append("Centro de Costo" + sSeparador);
                            sbDatos.Append("Días Pendientes" + sSeparador);

                            // The replacement method returns a builder, so the result is
                            // reassigned rather than assuming the original is changed in place.
                            if (bCterEspeciales) sbDatos = prcHerramientas.ReemplazarCaracteresEspeciales(sbDatos);

                            prcHerramientas.EscribirLinea(sbDatos, true, false);

                            //Datos
                            System.Globalization.NumberFormatInfo formatProvider = new System.Globalization.NumberFormatInfo();
                            formatProvider.NumberDecimalSeparator = ",";

                            while (drBD.Read())
                            {
                                // Progress is posted on the first row and then on every 500th row,
                                // e.g. rows 1, 500, 1000, so the status update does not run for
                                // each line.
                                fila = fila + 1;
                                if (fila == 1 || fila % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + fila.ToString());

                                // One builder is reused for all lines; clearing it first keeps the
                                // header and earlier rows out of the current line.
                                sbDatos.Clear();
                                // For a database null, GetValue returns DBNull, whose ToString is
                                // an empty string, so null text columns come out as empty fields.
                                sbDatos.Append(drBD.GetValue(0)?.ToString() + sSeparador);
                                sbDatos.Append(drBD.GetValue(1)?.ToString() + sSeparador);
                                sbDatos.Append(drBD.GetValue(2)?.ToString() + sSeparador);
                                // GetDateTime throws on a null date, and the catch block below
                                // turns that into an Error status for the whole request.
                                sbDatos.Append(drBD.GetDateTime(3).ToString(sFormatoFechaEntrada) + sSeparador);
                                sbDatos.Append(drBD.GetDateTime(4).ToString(sFormatoFechaEntrada) + sSeparador);
                                sbDatos.Append(drBD.GetValue(5)?.ToString() + sSeparador);
                                sbDatos.Append(drBD.GetValue(6)?.ToString() + sSeparador);
                                // Index 8 is DIASPENDIENTES; it is written with the current
                                // culture's default number format. When the left join finds no
                                // taken-days row, the subtraction yields null and the field is
                                // empty.
                                sbDatos.Append(drBD.GetValue(8).ToString() + sSeparador);

                                if (bCterEspeciales) sbDatos = prcHerramientas.ReemplazarCaracteresEspeciales(sbDatos);

                                prcHerramientas.EscribirLinea(sbDatos, true, false);
                            }

                        }
                    }

                    // These steps must stay in order: the file is finished before it is inserted
                    // as CSV, and only then is the request marked Terminado.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }


            }
            catch (Exception ex)
            {
                // The exception is logged, and its full text is stored as the request's Error
                // status; it is not rethrown, so the caller sees a normal return.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only if it exists and is still open, which also covers
                // failures raised after it was opened.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Inicializa la tarea CL_VACACIONES con los parámetros de entrada.
        /// </summary>
        /// <param name="ParamXML"></param>
        /// <param name="pCodPeticion"></param>
        /// <param name="CterEspeciales"></param>
        /// <param name="ArchivoBase"></param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // These assignments supply all the state that Ejecutar and ResultadoParametro read
            // later, so this method has to be called before Ejecutar.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // A new request handler replaces the one made in the constructor, and it immediately
            // posts the initial in-process status.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

        }

        /// <summary>
        /// Returns the value of the Param at iIndex inside Params under the first PeticionReporte
        /// element, reloading the whole XML document each time. A missing element or index gives a
        /// null node and then an exception, which Ejecutar's catch records.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCodigoParametro;
            object resultado;
            string tipoparam;

            XmlDocument xdDoc = new XmlDocument();
            xdDoc.LoadXml(sParamXML);
            XmlNode xeDatos = (XmlNode)xdDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xnParam = xeDatos.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCodigoParametro = decimal.Parse(xnParam.SelectSingleNode("Cod").InnerText);
            tipoparam = xnParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type "F" values must match year/month/day with slashes exactly, or ParseExact
            // throws; every other type is returned as raw text.
            if (tipoparam == "F")
                resultado = DateTime.ParseExact(xnParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                resultado = xnParam.SelectSingleNode("Valor").InnerText.ToString();

            return resultado;
        }
    }
}
