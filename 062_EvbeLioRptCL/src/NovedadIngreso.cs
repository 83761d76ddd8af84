/*
 * Builds a semicolon-separated flat file of periodic novelties for employees who hold more than
 * one vinculación, reading filters from a report-request XML and reporting progress through
 * PeticionBD. Inicializar must run before Ejecutar. It stores the XML, the request code and the
 * flags, and it creates bdPeticion, which Ejecutar uses for every status change, including the
 * error path. Ejecutar opens a connection and prepares the output through HerramientasReportes. It
 * then writes one line per query row, closes the file, stores it against the request and marks the
 * request finished. ResultadoParametro reads the n-th Param of the stored XML on each call,
 * returning a DateTime for type "F" and a string otherwise.
 */
using System;
using System.Data;
using System.Text;

using EVROLIN.HG.Proceso;
using System.Xml;
using EVROLIN.HG.BD;

using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
/// <summary>
/// Descripción breve de NovedadIngreso
/// </summary>
    internal class NovedadIngreso : BaseBD, IArchivosPLanos
    {
    //Atributos
        /// <summary>
        /// Nombre de la clase
        /// </summary>
        private string sNombreClase;
        /// <summary>
        /// Nombre del módulo padre
        /// </summary>
        private string sModulo;
        /// <summary>
        /// Espacio de nombres
        /// </summary>
        private string sEspacioNombres;
        /// <summary>
        /// XML con parámetros de inicialización
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Variable donde se recibe el código de la petición
        /// </summary>
        private Int64 CodPeticion;
        /// <summary>
        /// When true, every built line passes through ReemplazarCaracteresEspeciales before it is
        /// written; only Inicializar sets it.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to both inicializarGeneracionArchivo and InsertarArchivoPlano, so the
        /// start and the storing of the file see the same setting.
        /// </summary>
        private bool bArchivoBase;

        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using in Ejecutar and kept as a field so the finally block can still
        /// reach it and close it.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Created only in Inicializar, so it stays null until that method has run.
        /// </summary>
        private PeticionBD bdPeticion;
        private PeticionReporte oPeticionReporte;
        public UtilHG Funcion;
        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="MotorBD">Motor de base de datos</param>
        public NovedadIngreso(Motor MotorBD) : base(MotorBD)
        {
            // One helper instance is used for every file step in Ejecutar, from
            // inicializarGeneracionArchivo to InsertarArchivoPlano.
            prcHerramientas = new HerramientasReportes(Motor);

            sNombreClase = GetType().Name;
            sEspacioNombres = GetType().Namespace;
            // Takes the last two characters of the namespace, so "EvbeLio.Rpt.CL" gives
            // "CL". A namespace shorter than two characters would throw here.
            sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
        }

        /// <summary>
        /// Método para ejecutar proceso de manera independiente (Para ejecución desde SRV)
        /// </summary>
        /// <param name="o">Parámetro no usado, se hace para cumplir interface</param>
        public void Ejecutar(object o)
        {
            // The argument is ignored; both overloads do the same work.
            Ejecutar();
        }
        /// <summary>
        /// Método para ejecutar proceso de manera independiente
        /// </summary>
        public void Ejecutar()
        {
            string sNombreArchivo = "NovedadIngreso";
            string sIdentificador = "novperiodica_tcl";

            StringBuilder sLinea = new StringBuilder();
            // Every field, the last one included, is followed by this separator, so each line of
            // ten fields carries ten semicolons.
            string sSeparador = ";"; //Separador de campos

            try
            {

                // The using disposes the connection when the block ends, and the finally also
                // closes it if it is still open, so a failure at any step releases it.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    //Inicializar Procesamiento
                    prcHerramientas.inicializarGeneracionArchivo(sNombreArchivo, sIdentificador, bArchivoBase);


                    // Status changes are keyed by CodPeticion, which only Inicializar sets.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Creando detalles del proceso");

                    using (IDbCommand cmdConsulta = Motor.CrearCommand())
                    {
                        // The parameters are created inline with CrearParam while the text is
                        // concatenated. Rows are limited to novelties in state 'R' whose end date
                        // is null or lies between parameters 0 and 1. They must also belong to the
                        // schema group given by parameter 2 and to employees with more than one
                        // row in VINCULACION_TPP. Grouping by every selected column removes
                        // duplicates that the joins produce, such as one novelty matched through
                        // two detail rows. Parameters 0 and 1 are turned to text and parsed again,
                        // so a date-typed or text value works if it parses in the current culture.
                        cmdConsulta.CommandText = @"select 
                        E.codempleado,
                        E.EMPLEADO,
                        V.NUMVINCULACION,
                        V.FECHAINGRESOEMPRESA,
                        np.codconcepto nemonico,
                        con.concepto,
                        np.fechaini,
                        np.fechafin,
                        np.valortotal,
                        np.fecharadicacion,
                        np.obs
                        from
                        EMPLEADO_VIPP E
                        INNER JOIN VINCULACION_TPP V ON V.CODEMPLEADO=E.CODEMPLEADO
                        INNER JOIN vinculaciondet_tpp vd on vd.codempleado = e.codempleado and tiporeg in (1,2) AND vd.NUMVINCULACION=V.NUMVINCULACION
                        INNER JOIN novperiodica_tcl np on v.numvinculacion = np.numvinculacion
                        INNER JOIN ESQUEMAGRUPODET_TCL EG ON EG.CODESQUEMA = VD.CODESQUEMA
                        INNER JOIN ESQUEMAGRUPO_TCL GG ON GG.CODESQUEMAGRUPO = EG.CODESQUEMAGRUPO
                        LEFT JOIN concepto_tcl con on np.codconcepto = con.codconcepto
                        WHERE 
                        1=1
                        AND (np.fechafin is null or np.FECHAFIN BETWEEN " + Motor.CrearParam(cmdConsulta, "FechaIni", DateTime.Parse(ResultadoParametro(0).ToString())) + " AND " + Motor.CrearParam(cmdConsulta, "FechaFin", DateTime.Parse(ResultadoParametro(1).ToString())) + @")
                        and np.ESTADO in ('R')
                        AND V.CODVINCULACIONESTADO IN (2)
                        AND GG.CODESQUEMAGRUPO = " + Motor.CrearParam(cmdConsulta, "Esquemas", ResultadoParametro(2)) + @"
                        AND (SELECT COUNT(V2.NUMVINCULACION) FROM VINCULACION_TPP V2 WHERE V2.CODEMPLEADO=E.codempleado) > 1
                        GROUP BY
                        E.codempleado,
                        E.EMPLEADO,
                        V.NUMVINCULACION,
                        v.codempleado,
                        V.FECHAINGRESOEMPRESA,
                        np.codconcepto ,
                        con.concepto,
                        np.fechaini,
                        np.fechafin,
                        np.valortotal,
                        np.fecharadicacion,
                        np.obs
                        ORDER BY V.CODEMPLEADO ASC";
                        cmdConsulta.Connection = cnBD;

                        using (IDataReader reader = cmdConsulta.ExecuteReader())
                        {
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");
                            // One builder is reused for every date field and cleared right after
                            // each use, so an empty date leaves an empty column rather than
                            // repeating the previous date.
                            StringBuilder sFechaTemporal = new StringBuilder();
                            while (reader.Read())
                            {
                                // sLinea is reused across rows, so it must be emptied before each
                                // new line.
                                sLinea.Clear();
                                sLinea.Append(reader["codempleado"].ToString() + sSeparador);
                                sLinea.Append(reader["EMPLEADO"].ToString() + sSeparador);

                                // An empty value, as a database null gives, skips formatting.
                                // Otherwise the value is parsed and written as a two-digit day, a
                                // two-digit month and a four-digit year.
                                if (reader["FECHAINGRESOEMPRESA"].ToString() != "")
                                    sFechaTemporal.Append(DateTime.Parse(reader["FECHAINGRESOEMPRESA"].ToString()).ToString("dd/MM/yyyy"));
                                sLinea.Append(sFechaTemporal + sSeparador);
                                sFechaTemporal.Clear();

                                sLinea.Append(reader["nemonico"].ToString() + sSeparador);
                                sLinea.Append(reader["concepto"].ToString() + sSeparador);

                                if (reader["fechaini"].ToString() != "")
                                    sFechaTemporal.Append(DateTime.Parse(reader["fechaini"].ToString()).ToString("dd/MM/yyyy"));
                                sLinea.Append(sFechaTemporal + sSeparador);
                                sFechaTemporal.Clear();

                                if (reader["fechafin"].ToString() != "")
                                    sFechaTemporal.Append(DateTime.Parse(reader["fechafin"].ToString()).ToString("dd/MM/yyyy"));
                                sLinea.Append(sFechaTemporal + sSeparador);
                                sFechaTemporal.Clear();

                                sLinea.Append(reader["valortotal"].ToString() + sSeparador);


                                if (reader["fecharadicacion"].ToString() != "")
                                    sFechaTemporal.Append(DateTime.Parse(reader["fecharadicacion"].ToString()).ToString("dd/MM/yyyy"));
                                sLinea.Append(sFechaTemporal + sSeparador);
                                sFechaTemporal.Clear();

                                // The exact Environment.NewLine sequence is removed so that a
                                // multi-line observation stays on one output line.
                                sLinea.Append(reader["obs"].ToString().Replace(Environment.NewLine, string.Empty) + sSeparador);

                                //Si se pone true, reemplaza caracteres especiales
                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);

                                prcHerramientas.GenerarNodoGuia(reader);

                                // Written after the optional character replacement, so the file
                                // receives the replaced text.
                                prcHerramientas.EscribirLinea(sLinea, true, false, 0L);
                            }
                        }
                    }
                    // These three steps run only if the reader loop ends without an exception. A
                    // failure jumps to the catch, which records the error on the request instead.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Logs the exception, then stores its full text as the request's error state.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only while it is still open; on the normal path the using
                // has already disposed it.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }

        }
        /// <summary>
        /// Método de inicialización de parámetros de ejecución del proceso
        /// </summary>
        /// <param name="ParamXML">XML con parámetros de ejecución</param>
        public void Inicializar(string ParamXML, Int64 pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Sets everything Ejecutar relies on, then moves the request to the in-process state
            // at once.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
        }


        /// <summary>
        /// Método que retorna el valor de un parámetro dado su indíce.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            // The whole XML is re-parsed on every call, so one run of Ejecutar parses it three
            // times.
            XmlDocument xmlParam = new XmlDocument();
            xmlParam.LoadXml(sParamXML);

            XmlNode nodoRaizXML;
            XmlNode nodoPeticionReporteP;

            decimal iCod;
            String sTipoDato;
            object vResultado;

            nodoRaizXML = xmlParam.GetElementsByTagName("PeticionReporte")[0];
            // The index counts Param elements from zero in document order. An index past the last
            // one yields null, the next line then throws, and Ejecutar turns that into an error
            // state.
            nodoPeticionReporteP = nodoRaizXML.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iCod = decimal.Parse(nodoPeticionReporteP.SelectSingleNode("Cod").InnerText);
            sTipoDato = nodoPeticionReporteP.SelectSingleNode("TipoDato").InnerText.ToString();

            // A type "F" value must match year/month/day exactly. With no format provider, the
            // slashes stand for the current culture's date separator. Any other type comes back as
            // raw text.
            if (sTipoDato == "F")
                vResultado = DateTime.ParseExact(nodoPeticionReporteP.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                vResultado = nodoPeticionReporteP.SelectSingleNode("Valor").InnerText.ToString();


            return vResultado;
        }

    }
}
