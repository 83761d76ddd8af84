/*
 * Builds a comma-separated text file of per-employee income figures for one year, registers it
 * against a report request and keeps that request's status up to date. Inicializar stores the
 * request XML, request code and output flags, and marks the request as starting. Ejecutar then
 * reads its parameters by position through ResultadoParametro, runs a single query and writes one
 * line per row through HerramientasReportes. It finishes by closing and inserting the file, and
 * any exception leaves the request in the Error state with the exception text.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Inicializar has to run before Ejecutar, because the request XML and request code that
    /// Ejecutar depends on are only set there.
    /// </summary>
    public class InformacionExogenaSQL : BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
        /// <summary>
        /// Define la utilidad asociada a las herramientas de los proceos de generación de reportes.
        /// </summary>
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Opened inside Ejecutar's using block and kept as a field so the finally block can still
        /// close it if it is open.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Created in the constructor and created again in Inicializar; every status change of the
        /// request goes through it.
        /// </summary>
        PeticionBD bdPeticion;
        UtilHG Funcion;
        UtilRptBD Util;

        /// <summary>
        /// Define el código de la petición
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// Set by Inicializar; when true, each data line passes through
        /// ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales = false;
        /// <summary>
        /// Set by Inicializar and passed to both inicializarGeneracionArchivo and
        /// InsertarArchivoPlano, so the same value governs starting the file and inserting it.
        /// </summary>
        bool bArchivoBase = false;
        /// <summary>
        /// Request XML stored by Inicializar; it stays empty until then, and ResultadoParametro
        /// reloads it on every call.
        /// </summary>
        string sParamXML = "";
        public InformacionExogenaSQL(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        /// <summary>
        /// Ignores its argument and runs the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o) { Ejecutar(); }
        /// <summary>
        /// Parameters are read by position: 0 is the year, 1 the scheme group, 2 the value passed
        /// to the three SQL value functions, 3 the cost-center pattern, 4 the comparison code and 5
        /// the income threshold.
        /// </summary>
        public void Ejecutar()
        {
            const string sCodigoArchivo = "InformacionExogenaSQL";
            const string sNombreArchivo = "InformacionExogenaSQL";

            string Separador = ",";
            Decimal DecContador = 0;

            StringBuilder strLinea = new StringBuilder();
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Starts the output file before any line is written; TerminarGeneracionArchivo
                    // closes that sequence after the reader is done.
                    prcHerramientas.inicializarGeneracionArchivo(sCodigoArchivo, sNombreArchivo, bArchivoBase);

                    // The year, the code and the comparison code go through int.Parse and the
                    // threshold through decimal.Parse, which uses the current culture; text that
                    // is not numeric throws, and the request ends in Error.
                    int iperiodo = int.Parse(ResultadoParametro(0).ToString());
                    int icodprorrogaagregadoeconomico = int.Parse(ResultadoParametro(2).ToString());
                    decimal ivr_tope_ing = decimal.Parse(ResultadoParametro(5).ToString());
                    string ioperador = "";

                    // The period covers the whole calendar year: for a period N, d1 is N-01-01 and
                    // d2 is N-12-31. Both dates are written into the SQL text as the range for the
                    // three per-employee value functions.
                    DateTime d1 = new DateTime(iperiodo, 01, 01);
                    DateTime d2 = new DateTime(iperiodo, 12, 31);

                    // Parameter 4 picks how ING is compared with the threshold in the outer WHERE;
                    // for example, 5 gives ">=", which keeps only rows whose ING is at least the
                    // threshold.
                    switch (int.Parse(ResultadoParametro(4).ToString()))
                    {
                        case 1:
                            ioperador = "=";
                            break;
                        case 2:
                            ioperador = "<";
                            break;
                        case 3:
                            ioperador = "<=";
                            break;
                        case 4:
                            ioperador = ">";
                            break;
                        case 5:
                            ioperador = ">=";
                            break;
                        case 6:
                            ioperador = "<>";
                            break;
                        default:
                            ioperador = "";
                            break;
                    }


                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        // The inner query returns each employee detail whose start date equals
                        // that employee's latest non-null start date in a year no later than
                        // Periodo, whose cost center matches the CentroCosto pattern and whose
                        // scheme belongs to the Esquemas group. Wrapping it in SELECT * ... t lets
                        // the outer WHERE filter on the computed ING alias. The threshold is
                        // written with the invariant culture, so the SQL always gets a dot as the
                        // decimal separator, e.g. 1500.5.
                        cmd.CommandText = "SELECT * FROM ( " +
                            "SELECT e.CodTipoDocumento, e.NumDocumento, e.Nombre1, e.Nombre2, e.Apellido1, e.Apellido2, e.Direccion, c.CodDepartamento, c.CodCiudad, dbo.VlrConceptoXEmpleado_FRCL(e.CodEmpleado,null," + Motor.Sql.Fecha(d1) + "," + Motor.Sql.Fecha(d2) + "," + icodprorrogaagregadoeconomico + ",'INTCE',3) INTCE, " +
                            "dbo.VlrConceptoXEmpleado_FRCL(e.CodEmpleado,null," + Motor.Sql.Fecha(d1) + "," + Motor.Sql.Fecha(d2) + "," + icodprorrogaagregadoeconomico + ",'ING',3) ING, " +
                            "dbo.VlrColeccionXEmpleado_FRCL(e.CodEmpleado,null," + Motor.Sql.Fecha(d1) + "," + Motor.Sql.Fecha(d2) + "," + icodprorrogaagregadoeconomico + ",'RETCONCEPTOS',3) RETCONCEPTOS " +
                            "From Vinculacion_TPP v, " +
                            "Empleado_TPP e, " +
                            "VinculacionDet_TPP vd, " +
                            "Ciudad_TH c " +
                            "Where vd.NumVinculacion=v.NumVinculacion " +
                            "And e.CodEmpleado=v.CodEmpleado " +
                            "And c.CodCiudad=vd.CodCiudadUbicacionLaboral " +
                            "And vd.CodCentroCosto like " + Motor.CrearParam(cmd, "CentroCosto") +
                            " AND vd.FechaIni IS NOT null And vd.FechaIni=( " +
                            "Select Max(vde.FechaIni) " +
                            "From VinculacionDet_TPP vde,Vinculacion_TPP vi  " +
                            "Where vde.NumVinculacion=vi.NumVinculacion " +
                            "And vi.CodEmpleado=e.CodEmpleado " +
                            "And vde.FechaIni is not null " +
                            "And convert(varchar,Year(vde.FechaIni)) <= " + Motor.CrearParam(cmd, "Periodo") + " ) " +
                            "And Exists( " +
                            "Select 'X' " +
                            "From EsquemaGrupoDet_TCL eg " +
                            "Where eg.CodEsquema=vd.CodEsquema " +
                            "And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmd, "Esquemas") +" " +
                            ") " +
                            " )t WHERE ING " + ioperador + " " + ivr_tope_ing.ToString(System.Globalization.CultureInfo.InvariantCulture);

                        //Se crean los parametros
                        Motor.ValorParam(cmd, "Periodo", iperiodo);
                        // These names have to match the ones given to CrearParam inside the
                        // command text; the values are assigned only after that text is built.
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(3));

                        using (IDataReader rd = cmd.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                // Counts rows read; progress is reported at rows 1, 500, 1000 and
                                // so on, not after every row.
                                DecContador = DecContador + 1;

                                //Actualiza la petición
                                if (DecContador == 1 || DecContador % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, ("En Proceso Detalle - Fila: " + DecContador.ToString()));

                                // The builder is reused for every row, so it is cleared first.
                                // Each line has 15 fields: the fixed value 5001, document type and
                                // number, an empty field, four name parts, another empty field,
                                // address, department, city, INTCE, ING and RETCONCEPTOS, with no
                                // separator after the last.
                                strLinea.Clear();
                                //Formato Registro
                                strLinea.Append("5001" + Separador);
                                strLinea.Append(rd.GetValue(0)?.ToString() + Separador);    //CODTIPODOCUMENTO
                                strLinea.Append(rd.GetValue(1)?.ToString() + Separador);    //NUMDOCUMENTO
                                strLinea.Append(Separador);
                                strLinea.Append(rd.GetValue(2)?.ToString() + Separador);    //NOMBRE1
                                strLinea.Append(rd.GetValue(3)?.ToString() + Separador);    //NOMBRE2
                                strLinea.Append(rd.GetValue(4)?.ToString() + Separador);    //APELLIDO1
                                strLinea.Append(rd.GetValue(5)?.ToString() + Separador);    //APELLIDO2
                                strLinea.Append(Separador);
                                // Only the address goes through InformacionExogena1001SQL.CampoCsv
                                // instead of a plain ToString.
                                strLinea.Append(InformacionExogena1001SQL.CampoCsv(rd.GetValue(6)) + Separador);    //DIRECCION
                                strLinea.Append(rd.GetValue(7)?.ToString() + Separador);    //CODDEPARTAMENTO
                                // The city code goes through Funcion.Substr with -3 instead of
                                // being written as read.
                                strLinea.Append(Funcion.Substr(rd.GetValue(8).ToString(),-3) + Separador);    //CODCIUDAD
                                strLinea.Append(rd.GetValue(9)?.ToString() + Separador);    //INTCE
                                strLinea.Append(rd.GetValue(10)?.ToString() + Separador);   //ING
                                // Appended as an object with no trailing separator, which closes
                                // the line.
                                strLinea.Append(rd.GetValue(11));   //RETCONCEPTOS

                                if(bCterEspeciales)
                                    strLinea = prcHerramientas.ReemplazarCaracteresEspeciales(strLinea);
                                //Guarda los codigos guia en las variables
                                prcHerramientas.GenerarNodoGuia(rd);
                                // GenerarNodoGuia reads the current reader row, so it has to run
                                // before the next Read moves the reader on.
                                prcHerramientas.EscribirLinea(strLinea, true, false);
                            }

                        }
                    }
                    // These steps run only if nothing threw: the file is finished, then inserted
                    // for the request as TXT, and only then is the request marked Terminado.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether in parsing a parameter, in the query or in file handling,
                // is logged through UtilHG.EventoCatch, and the full exception text is stored as
                // the request's Error state.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only when it exists and is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }

        }
        /// <summary>
        /// Escribe un error controlado cuando se presenta en la ejecucion del proceso
        /// </summary>
        /// <param name="Mensaje">Mensaje del error presentado</param>
        public void ErrorControlado(string Mensaje)
        {
            // The message is written as a line of the output file, so it ends up among the data
            // lines.
            StringBuilder str = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(str, true, false);
        }
        /// <summary>
        /// Inicializa los argumentos recibidos en el proceso para su consulta
        /// </summary>
        /// <param name="ParamXML">XML de parametrización de la petición</param>
        /// <param name="pCodPeticion">Código de la Petición</param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Must run before Ejecutar: the XML and request code set here feed ResultadoParametro
            // and every status change. bdPeticion is recreated and the request is marked
            // "Iniciando...".
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        //----ARMADO DE LOS ARGUMENTOS XML DE CODPETICION---
        /// <summary>
        /// Devuelve el valor del Parámetro de la petición para el indice dado
        /// </summary>
        /// <param name="iIndex">Indice del parámetro</param>
        /// <returns></returns>
        private object ResultadoParametro(int iIndex)
        {
            // Reparses sParamXML on every call and takes the zero-based iIndex-th Param under
            // Params of the first PeticionReporte element. Cod must parse as a decimal or the call
            // throws. When TipoDato is "F" the result is a DateTime parsed from yyyy/MM/dd text;
            // any other type returns Valor as a string. An index past the last Param leaves p
            // null, so the next access throws.
            decimal c; string t; object v;
            XmlDocument d = new XmlDocument();
            d.LoadXml(sParamXML);
            XmlNode n = d.GetElementsByTagName("PeticionReporte")[0];
            XmlNode p = n.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            c = decimal.Parse(p.SelectSingleNode("Cod").InnerText);
            t = p.SelectSingleNode("TipoDato").InnerText.ToString();
            if (t == "F")
                v = DateTime.ParseExact(p.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                v = p.SelectSingleNode("Valor").InnerText.ToString();
            return v;
        }
    }
}
