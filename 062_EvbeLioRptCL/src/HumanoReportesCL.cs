/*
 * Turns report requests into comma-separated flat files. Each of the three classes works the same
 * way: Inicializar stores the request XML, the request code and two flags, then marks the request
 * as in process. Ejecutar opens a connection, starts the file through HerramientasReportes, and
 * runs one query. For each row it builds a line, optionally replaces special characters, records
 * the row as a guide node and writes the line. It then closes the file, stores it against the
 * request and marks the request finished; any exception instead marks the request with an error
 * status. ResultadoParametro reads positional parameters from the stored XML, so Inicializar must
 * run before Ejecutar.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using SpreadsheetLight;
using System.Linq;

namespace EvbeLio.Rpt.CL
{
    /// SQL Server Consulta e Insertar Nodos en Colección
    public class InformacionExogena1002SQL : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Owns the output file for the run: it is started, fed one line per row, finished, and
        /// then inserted against the request, in that order.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field rather than a local so the finally block in Ejecutar can still reach the
        /// connection after an exception.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Request whose status is updated at every stage; it is only set by Inicializar, so it
        /// stays 0 until then.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, every line is passed through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        private bool bCterEspeciales;
        private bool bArchivoBase;

        /// <summary>
        /// Request XML read again on every ResultadoParametro call; it holds the positional Param
        /// nodes that the queries depend on.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// Builds the helpers from the engine the base class keeps; Inicializar later replaces
        /// bdPeticion with a fresh instance.
        /// </summary>
        public InformacionExogena1002SQL(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// The argument is not used; the call simply delegates to the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        // Generar Archivo 1001 -> InformacionExogenaF1001
        public void Ejecutar()
        {
            // The same code is used both as the report code and as the flat-file layout code
            // passed to inicializarGeneracionArchivo.
            string sCodReporte = "InformacionExogenaF1001";
            string sCodPlano = "InformacionExogenaF1001";
            string sSeparador = ",";
            string sWhere;
            decimal Contador;

            IDataReader drd;

            // Row counter that drives the progress messages and appears in them as "Fila: n".
            Contador = 0;
            int Año;
            DateTime dtInicio, dtFin;
            
            StringBuilder Linea = new StringBuilder();

            try
            {
                // Conexión a la Base de Datos
                using (cnBD = Motor.CrearConnection())
                {
                    // The file generation is started after the connection opens, so a failed
                    // connection never creates a file.
                    cnBD.Open();

                    // Validación de Parámetros
                    Año = int.Parse(ResultadoParametro(0).ToString());
                    // Parameter 0 has already been parsed as the year, so a non-numeric value
                    // fails here, before any file is started, and the request gets an error
                    // status.
                    prcHerramientas.inicializarGeneracionArchivo(sCodReporte, sCodPlano, bArchivoBase);

                    // Filtros
                    dtInicio = new DateTime(Año, 1, 1);
                    // For year 2023 the range is 2023-01-01 to 2023-12-31, built from the Motor
                    // date literals so the SQL matches the engine's syntax.
                    dtFin = new DateTime(Año, 12, 31);
                    // If parameter 1 is 1, rows are filtered by CodNomina beginning with the
                    // parameter-0 text, for example "2023" becomes LIKE '2023%'; any other value
                    // filters by the settlement date within the year.
                    if (int.Parse(ResultadoParametro(1).ToString()) == 1)
                        sWhere = " AND l.CodNomina LIKE " + Motor.Sql.Cadena(ResultadoParametro(0).ToString()) + Motor.Sql.Concat() + "'%'";
                    else
                        sWhere = " AND l.Fecha BETWEEN " + Motor.Sql.Fecha(dtInicio) + " AND "+ Motor.Sql.Fecha(dtFin);

                    // Comand
                    using (IDbCommand cmdTransaccion = Motor.CrearCommand(cnBD))
                    {
                        // Selects 15 columns per person. ValorPago adds up Valor times Signo over
                        // the concepts in collection INEXO_RETE, so 100 with sign 1 and 30 with
                        // sign -1 give 70. The GROUP BY yields one row per concept collection,
                        // document, name, address and location. The concept and document-type
                        // columns are translated through the AliasNumero_FRH function.
                        cmdTransaccion.CommandText =  "SELECT " + Motor.Sql.Owner() + "AliasNumero_FRH('INEXO_CONC', cc.CodColeccion) Concepto, "
                            + Motor.Sql.Owner() + "AliasNumero_FRH('INEXO_TDOC', CAST(e.CodTipoDocumento AS VARCHAR(2))) TipoDocumento, "
                            + "e.NumDocumento, "
                            + "0 DigitoVerificacion, "
                            + "e.Apellido1, "
                            + "e.Apellido2, "
                            + "e.Nombre1, "
                            + "e.Nombre2, "
                            + "'' RazonSocial, "
                            + "e.Direccion, "
                            + "d.CodDepartamento, "
                            + "right (c.CodCiudad,3)CodCiudad, "
                            + "d.CodPais, "
                            + "SUM(l.Valor * cc.Signo) ValorPago, "
                            + "0 ValorRet "
                            + "FROM Liquidacion_TCL l, ColeccionConcepto_TCL cc, Vinculacion_TPP v, Empleado_TPP e, Ciudad_TH c, Departamento_TH d "
                            + "WHERE l.CodConcepto = cc.CodConcepto "
                            + "AND l.ClaseConcepto = cc.ClaseConcepto "
                            + "AND v.NumVinculacion = l.NumVinculacion "
                            + "AND e.CodEmpleado = v.CodEmpleado "                        
                            + "AND c.CodCiudad = e.CodCiudadResidencia "
                            + "AND d.CodDepartamento = c.CodDepartamento"
                            + sWhere + " "
                            + "AND cc.CodColeccion IN ('INEXO_RETE') "
                            + "GROUP BY cc.CodColeccion, e.CodTipoDocumento, e.NumDocumento, e.Nombre1, e.Nombre2, e.Apellido1, e.Apellido2, e.Direccion, d.CodDepartamento, c.CodCiudad, d.CodPais "
                            + "ORDER BY NumDocumento";
                        // The reader is disposed when the loop ends, before the file is closed and
                        // inserted.
                        using (drd = cmdTransaccion.ExecuteReader())
                        {
                            while (drd.Read())
                            {
                                Contador = Contador + 1;
                                // Progress is reported on row 1 and then on rows 500, 1000, 1500
                                // and so on, which limits the number of status writes on large
                                // results.
                                if (Contador == 1 || Contador % 500 == 00)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + Contador.ToString());

                                // A single StringBuilder is reused across rows, so it must be
                                // cleared before each new line.
                                Linea.Clear();
                                // The ?. operator guards against null, and a database NULL arrives
                                // as DBNull, whose text is empty, so missing values become empty
                                // fields between separators.
                                Linea.Append(drd.GetValue(0)?.ToString() + sSeparador);
                                Linea.Append(drd.GetValue(1)?.ToString() + sSeparador);
                                Linea.Append(drd.GetValue(2)?.ToString() + sSeparador);
                                Linea.Append(drd.GetValue(3)?.ToString() + sSeparador);
                                Linea.Append(drd.GetValue(4)?.ToString() + sSeparador);
                                Linea.Append(drd.GetValue(5)?.ToString() + sSeparador);
                                Linea.Append(drd.GetValue(6)?.ToString() + sSeparador);
                                Linea.Append(drd.GetValue(7)?.ToString() + sSeparador);
                                Linea.Append(drd.GetValue(8)?.ToString() + sSeparador);
                                Linea.Append(drd.GetValue(9)?.ToString() + sSeparador);
                                Linea.Append(drd.GetValue(10)?.ToString() + sSeparador);
                                Linea.Append(drd.GetValue(11)?.ToString() + sSeparador);
                                Linea.Append(drd.GetValue(12)?.ToString() + sSeparador);
                                Linea.Append(drd.GetValue(13)?.ToString() + sSeparador);
                                // The last column gets no trailing separator, so each line has
                                // exactly 15 fields.
                                Linea.Append(drd.GetValue(14)?.ToString());

                                // The helper returns the builder to use from then on, so the
                                // result is assigned back to Linea.
                                if (bCterEspeciales)
                                    Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);

                                // The guide node is built from the reader's current row before the
                                // line is written, and the reader must not advance between the two
                                // calls.
                                prcHerramientas.GenerarNodoGuia(drd);
                                prcHerramientas.EscribirLinea(Linea, true);
                            }
                        }
                    } 

                    // Cierre archivo
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    // The file must be finished before InsertarArchivoPlano stores it, or the
                    // stored content could be incomplete.
                    prcHerramientas.TerminarGeneracionArchivo();

                    // Archivo Plano
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    // The file is stored against the request as "TXT"; the final status is only
                    // set after this call succeeds.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    // An exception in the insert skips this line, so the request ends with the
                    // error status instead of Terminado.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            } catch (Exception Ex)
            {
                // The exception is logged and recorded in the request status with its full text,
                // but it is not rethrown, so callers only learn of the failure through the request
                // status.
                UtilHG.EventoCatch(Ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, Ex.ToString());
            } finally
            {
                // Closes the connection if it is still open after an error; the using block has
                // already disposed it on the normal path.
                if (cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar: it sets the XML and request code that both
        /// ResultadoParametro and every status update rely on.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // The status-update helper is recreated here, so status updates go through this new
            // instance from now on.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Parameters are positional: iIndex picks the nth Param under Params in the first
        /// PeticionReporte element, and a missing index or node raises an exception that Ejecutar
        /// catches.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValor;
            string tipo;

            XmlDocument bXmlDoc = new XmlDocument();
            // The XML is parsed again on every call; nothing is cached between parameter reads.
            bXmlDoc.LoadXml(sParamXML);

            XmlNode pepPeticion = bXmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode epParams = pepPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCod = decimal.Parse(epParams.SelectSingleNode("Cod").InnerText);
            tipo = epParams.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type "F" values are parsed as dates in the exact format yyyy/MM/dd, so "2023/05/17"
            // gives 17 May 2023 and any other layout throws. Other types are returned as raw text.
            if (tipo == "F")
                oValor = DateTime.ParseExact(epParams.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = epParams.SelectSingleNode("Valor").InnerText.ToString();

            // Callers receive either a DateTime or a string and convert it themselves, as Ejecutar
            // does with int.Parse on the year.
            return oValor;            
        }
    }

    /// SQL Server Consulta e Insertar Nodos en Colección
    public class InformacionExogena1086V7 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Same helper roles as in the first class: one file per Ejecutar run, written line by line
        /// and then stored.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;

        private string sParamXML = "";

        /// <summary>
        /// Same construction as the first class; Inicializar must still be called to supply the
        /// request XML and code.
        /// </summary>
        public InformacionExogena1086V7(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        // Generar Archivo 1086 -> InformacionExogena1086V7
        public void Ejecutar()
        {
            // The report code and the flat-file layout code are the same string.
            string sCodReporte = "InformacionExogena1086V7";
            string sCodPlano = "InformacionExogena1086V7";
            string sSeparador = ",";
            // The variable is named like a filter, but here it holds the country code translated
            // through AliasNumero for each row.
            string sWhere = "";

            decimal Contador = 0;

            StringBuilder Linea = new StringBuilder();

            try
            {
                // Conexión a la Base de Datos
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // The file is started before the query runs, so a request with no matching
                    // company still produces and stores an empty file.
                    prcHerramientas.inicializarGeneracionArchivo(sCodReporte, sCodPlano, bArchivoBase);

                    using (IDbCommand cmdTransaccion = Motor.CrearCommand(cnBD))
                    {
                        // Reads the company row whose CodEmpresa equals parameter 0. The value is
                        // bound as a command parameter created by Motor rather than concatenated
                        // into the SQL.
                        cmdTransaccion.CommandText = "Select ep.NitEmpresa, ep.DigitoVerificacion, ep.Empresa, ep.CodPais From Empresa_TPP ep Where CodEmpresa = " + Motor.CrearParam(cmdTransaccion, "Empresa");
                        // ResultadoParametro(0) is bound as returned: a DateTime if its type is
                        // "F", otherwise the raw text.
                        Motor.ValorParam(cmdTransaccion, "Empresa", ResultadoParametro(0)); 

                        using (IDataReader drd = cmdTransaccion.ExecuteReader())
                        {
                            while (drd.Read())
                            {
                                // Column 3 (CodPais) is translated through the CODPAISINFEXO list,
                                // with "170" passed as the third argument.
                                sWhere = Util.AliasNumero("CODPAISINFEXO", drd.GetValue(3).ToString(), "170");

                                Contador = Contador + 1;

                                // A single company row normally gives one progress message; the
                                // 500-row rule matters only if the query returns several rows.
                                if (Contador == 1 || Contador % 500 == 00)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");

                                Linea.Clear();
                                
                                // The first field comes from configuration entry 1150 with "" as
                                // the default, so it is the same value on every line.
                                Linea.Append(Motor.LeerConfiguracion(1150, "").ToString() + sSeparador);
                                Linea.Append(drd.GetValue(2)?.ToString() + sSeparador);
                                // Each line has three fields: the configured value, the company
                                // name (column 2) and the translated country code, and it ends
                                // with a trailing separator.
                                Linea.Append(sWhere + sSeparador);
                                
                                if (bCterEspeciales)
                                    Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
                                
                                // The full company row, including NitEmpresa and
                                // DigitoVerificacion that the line does not use, is passed on as
                                // the guide node.
                                prcHerramientas.GenerarNodoGuia(drd);
                                prcHerramientas.EscribirLinea(Linea, true);
                            }
                        }      
                        
                        // Cierre archivo
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        // Here the file is closed and stored inside the command's using block, but
                        // only after the reader has been disposed.
                        prcHerramientas.TerminarGeneracionArchivo();

                        // Archivo Plano
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                        // Reached only if the query, the file close and the insert all succeed.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
            }
            catch (Exception Ex)
            {
                UtilHG.EventoCatch(Ex);
                // The request keeps the full exception text as its error message; nothing is
                // rethrown.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, Ex.ToString());
            }
            finally
            {
                // The null check covers a failure in CrearConnection, when the field was never
                // assigned.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Stores the request XML, request code and flags, and sets the initial "Iniciando..."
        /// status.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Same positional lookup as in the first class: Params/Param[iIndex] inside the first
        /// PeticionReporte element, with type "F" parsed as yyyy/MM/dd.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValor;
            string tipo;

            XmlDocument bXmlDoc = new XmlDocument();
            bXmlDoc.LoadXml(sParamXML);

            XmlNode pepPeticion = bXmlDoc.GetElementsByTagName("PeticionReporte")[0];
            // An out-of-range iIndex gives a null node, and the next line then throws; Ejecutar
            // turns that into an error status.
            XmlNode epParams = pepPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCod = decimal.Parse(epParams.SelectSingleNode("Cod").InnerText);
            tipo = epParams.SelectSingleNode("TipoDato").InnerText.ToString();

            if (tipo == "F")
                oValor = DateTime.ParseExact(epParams.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = epParams.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }
    }

    /// SQL Server Consulta e Insertar Nodos en Colección
    public class InformacionExogenaDian : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Fields play the same roles as in the other two classes; the flags and request data come
        /// only from Inicializar.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;

        private string sParamXML = "";

        public InformacionExogenaDian(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            // The request's file uses this code both as the report code and as the layout code.
            string sCodReporte = "InformacionExogenaDian";
            string sCodPlano = "InformacionExogenaDian";
            string sSeparador = ",";
            string sWhere = "";

            decimal Contador = 0;

            StringBuilder Linea = new StringBuilder();

            try
            {
                // Conexión a la Base de Datos
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(sCodReporte, sCodPlano, bArchivoBase);

                    using (IDbCommand cmdTransaccion = Motor.CrearCommand(cnBD))
                    {
                        // Same company lookup as InformacionExogena1086V7: parameter 0 is bound as
                        // the company code.
                        cmdTransaccion.CommandText = "Select ep.NitEmpresa, ep.DigitoVerificacion, ep.Empresa, ep.CodPais From Empresa_TPP ep Where CodEmpresa = " + Motor.CrearParam(cmdTransaccion, "Empresa");
                        Motor.ValorParam(cmdTransaccion, "Empresa", ResultadoParametro(0));

                        using (IDataReader drd = cmdTransaccion.ExecuteReader())
                        {
                            while (drd.Read())
                            {
                                // The company's CodPais is translated through CODPAISINFEXO, with
                                // "170" passed as the third argument.
                                sWhere = Util.AliasNumero("CODPAISINFEXO", drd.GetValue(3).ToString(), "170");

                                Contador = Contador + 1;

                                if (Contador == 1 || Contador % 500 == 00)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");

                                Linea.Clear();

                                // The line is built from the configured value 1150, the company
                                // name and the translated country code, each followed by a comma.
                                Linea.Append(Motor.LeerConfiguracion(1150, "").ToString() + sSeparador);
                                Linea.Append(drd.GetValue(2)?.ToString() + sSeparador);
                                Linea.Append(sWhere + sSeparador);

                                if (bCterEspeciales)
                                    Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);

                                prcHerramientas.GenerarNodoGuia(drd);
                                prcHerramientas.EscribirLinea(Linea, true);
                            }
                        }

                        // Cierre archivo
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        prcHerramientas.TerminarGeneracionArchivo();

                        // Archivo Plano
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                        // The file is stored only after TerminarGeneracionArchivo, and the
                        // Terminado status comes last, so a failure at any earlier step leaves the
                        // request in the error state instead.
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
            }
            catch (Exception Ex)
            {
                UtilHG.EventoCatch(Ex);
                // Any failure, including a bad parameter XML, ends here and is recorded on the
                // request instead of propagating.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, Ex.ToString());
            }
            finally
            {
                // Runs on both success and failure paths; the connection is closed only if it
                // exists and is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must run before Ejecutar so the request code used by every status update is set.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Reads the positional parameter from sParamXML on every call; only parameter 0 is used in
        /// this class.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValor;
            string tipo;

            XmlDocument bXmlDoc = new XmlDocument();
            bXmlDoc.LoadXml(sParamXML);

            XmlNode pepPeticion = bXmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode epParams = pepPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCod = decimal.Parse(epParams.SelectSingleNode("Cod").InnerText);
            tipo = epParams.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type "F" values must be in yyyy/MM/dd format; any other type is returned as the raw
            // Valor text.
            if (tipo == "F")
                oValor = DateTime.ParseExact(epParams.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = epParams.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }
    }
}
