/*
 * Builds a comma-separated TXT file of employee exogenous-information rows for one calendar year.
 * Ejecutar reads the year, two schema values, a cost-center filter, a comparison-operator code and
 * a threshold from the request XML. It then runs one query that selects each matching employee's
 * latest employment detail, plus three per-employee values computed by database functions over
 * that year. Rows are filtered on INTCE with the chosen operator and written one line each through
 * HerramientasReportes. The file is then closed and attached to the request; Inicializar must be
 * called first so the parameter XML and request code are set.
 */
using System;
using System.Xml;
using System.Text;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    public class InformacionExogena : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;

        private PeticionBD bdPeticion;

        private UtilHG Funcion;
        private UtilRptBD Util;

        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;

        private string sParamXML = "";

        public InformacionExogena(Motor MotorBD)
            : base(MotorBD)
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
            string sNombreClase = "InformacionExogena";
            string sModulo = "InformacionExogena";
            // Output columns are comma-separated; Fila only drives the progress messages.
            string Separador = ",";
            decimal Fila = 0;

            StringBuilder sbLinea = new StringBuilder();

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // The file is opened after the connection and inside the try, so parameter
                    // errors below end in the Error state.
                    prcHerramientas.inicializarGeneracionArchivo(sNombreClase, sModulo, bArchivoBase);

                    // Recepción de parámetros
                    int Ano = int.Parse(ResultadoParametro(0).ToString());
                    // Parameter 2 is the schema value written as a literal into the three database
                    // function calls. Parameter 1, bound below as Esquemas, is the schema group
                    // used in the EXISTS filter, and parameter 5 is the INTCE threshold.
                    int Esquemas = int.Parse(ResultadoParametro(2).ToString());
                    decimal ConcIni = decimal.Parse(ResultadoParametro(5).ToString());

                    // Cálculo de rango
                    DateTime ini = new DateTime(Ano, 1, 1);
                    // The range is the whole calendar year, from 1 January to 31 December of Ano.
                    DateTime fin = new DateTime(Ano, 12, 31);

                    // Interpretación de operador lógico
                    string OpVal;
                    // Maps option codes 1 to 6 to =, <, <=, >, >= and <>; any other code leaves
                    // the operator empty in the final WHERE clause.
                    switch (int.Parse(ResultadoParametro(4).ToString()))
                    {
                        case 1:
                            OpVal = "=";
                            break;
                        case 2:
                            OpVal = "<";
                            break;
                        case 3:
                            OpVal = "<=";
                            break;
                        case 4:
                            OpVal = ">";
                            break;
                        case 5:
                            OpVal = ">=";
                            break;
                        case 6:
                            OpVal = "<>";
                            break;
                        default:
                            OpVal = "";
                            break;
                    }

                    using (IDbCommand dc = Motor.CrearCommand(cnBD))
                    {
                        // The inner query keeps, per employee, the VinculacionDet row whose
                        // FechaIni equals the latest FechaIni among the employee's details with a
                        // start year up to Periodo. That row must also match the cost-center LIKE
                        // pattern and have a schema in the requested group. The outer query
                        // filters on INTCE, with the threshold written in InvariantCulture so its
                        // decimal separator is always a point.
                        dc.CommandText =
                            "SELECT * FROM ( " +
                            "SELECT e.CodTipoDocumento, e.NumDocumento, e.Nombre1, e.Nombre2, e.Apellido1, e.Apellido2, " +
                            $"e.Direccion, c.CodDepartamento, c.CodCiudad, " +
                            $"VlrConceptoXEmpleado_FRCL(e.CodEmpleado,null,{Motor.Sql.Fecha(ini)},{Motor.Sql.Fecha(fin)},{Esquemas.ToString()},'INTCE',3) INTCE, " +
                            $"VlrConceptoXEmpleado_FRCL(e.CodEmpleado,null,{Motor.Sql.Fecha(ini)},{Motor.Sql.Fecha(fin)},{Esquemas.ToString()},'ING1',3) ING1, " +
                            $"VlrColeccionXEmpleado_FRCL(e.CodEmpleado,null,{Motor.Sql.Fecha(ini)},{Motor.Sql.Fecha(fin)},{Esquemas.ToString()},'RETCONCEPTOS',3) RETCONCEPTOS " +
                            "From Vinculacion_TPP v, Empleado_TPP e, VinculacionDet_TPP vd, Ciudad_TH c " +
                            "Where vd.NumVinculacion=v.NumVinculacion And e.CodEmpleado=v.CodEmpleado And c.CodCiudad=vd.CodCiudadUbicacionLaboral " +
                            $"And vd.CodCentroCosto like {Motor.CrearParam(dc, "CentroCosto")} AND vd.FechaIni IS NOT null And vd.FechaIni=( " +
                            "Select Max(vde.FechaIni) From VinculacionDet_TPP vde,Vinculacion_TPP vi  Where vde.NumVinculacion=vi.NumVinculacion And vi.CodEmpleado=e.CodEmpleado " +
                            $"And vde.FechaIni is not null And {Motor.Sql.DatePart2("vde.FechaIni", "year")} <= {Motor.CrearParam(dc, "Periodo")} ) " +
                            "And Exists( Select 'X' From EsquemaGrupoDet_TCL eg " +
                            $"Where eg.CodEsquema=vd.CodEsquema And eg.CodEsquemaGrupo={Motor.CrearParam(dc, "Esquemas")} " +
                            ") ) " +
                            "WHERE INTCE " + OpVal + " " + ConcIni.ToString(System.Globalization.CultureInfo.InvariantCulture);

                        // Periodo receives the int year and is compared with the year part of each
                        // FechaIni; Esquemas and CentroCosto take the values exactly as
                        // ResultadoParametro returns them.
                        Motor.ValorParam(dc, "Periodo", Ano);
                        Motor.ValorParam(dc, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(dc, "CentroCosto", ResultadoParametro(3));

                        using (IDataReader dr = dc.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                Fila++;

                                // Progress is reported on row 1 and then on rows 500, 1000 and so
                                // on.
                                if (Fila == 1 || Fila % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, $"En Proceso Detalle - Fila: {Fila}");

                                sbLinea.Clear();
                                // Each line has 15 fields: the constant 5001, the two document
                                // fields, an empty field, the four name parts, another empty
                                // field, then address, department, city, INTCE, ING1 and
                                // RETCONCEPTOS. Only the last field has no trailing separator.
                                sbLinea.Append("5001" + Separador);
                                sbLinea.Append(dr.GetValue(0) + Separador);
                                sbLinea.Append(dr.GetValue(1) + Separador);
                                sbLinea.Append(Separador);
                                sbLinea.Append(dr.GetValue(2) + Separador);
                                sbLinea.Append(dr.GetValue(3) + Separador);
                                sbLinea.Append(dr.GetValue(4) + Separador);
                                sbLinea.Append(dr.GetValue(5) + Separador);
                                sbLinea.Append(Separador);
                                // Only the address passes through
                                // InformacionExogena1001SQL.CampoCsv, and only the city code
                                // passes through Substr with -3.
                                sbLinea.Append(InformacionExogena1001SQL.CampoCsv(dr.GetValue(6)) + Separador);
                                sbLinea.Append(dr.GetValue(7) + Separador);
                                sbLinea.Append(Funcion.Substr(dr.GetValue(8).ToString(), -3) + Separador);
                                sbLinea.Append(dr.GetValue(9) + Separador);
                                sbLinea.Append(dr.GetValue(10) + Separador);
                                sbLinea.Append(dr.GetValue(11));

                                if (bCterEspeciales)
                                    sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                // GenerarNodoGuia receives the current row before the line is
                                // written, and position 0 is passed for every line.
                                prcHerramientas.GenerarNodoGuia(dr);

                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                            }
                        }
                    }

                    // Ya no hay información para buscar, así que se cierra el archivo
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, $"Termina Generacion de Archivo");
                    // Runs even when the query returned no rows, so the request then receives an
                    // empty file.
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, $"Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (System.Exception ex)
            {
                // Logs the exception and stores its full ToString text as the request's error
                // message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // The null check covers a cnBD field that was never assigned, for example when
                // CrearConnection throws on the first run.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Writes Mensaje as one line, with a line break and no reserve fill, through the same
        /// HerramientasReportes writer used for data rows.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            var sbLinea = new StringBuilder();
            sbLinea.Append(Mensaje);

            prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
        }

        /// <summary>
        /// Stores the request context for Ejecutar and ResultadoParametro, replaces the
        /// constructor's PeticionBD and marks the request Proceso.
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
        /// Reparses sParamXML on every call and returns the Valor of zero-based Param iIndex, as a
        /// DateTime for type F read as yyyy/MM/dd and as text otherwise.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValor;
            string sTipoDato;

            XmlDocument xDoc = new XmlDocument();

            xDoc.LoadXml(sParamXML);
            XmlNode xNodePeticion = xDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xNodeParam = xNodePeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            iCod = decimal.Parse(xNodeParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xNodeParam.SelectSingleNode("TipoDato").InnerText.ToString();

            if (sTipoDato == "F")
                oValor = DateTime.ParseExact(xNodeParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = xNodeParam.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }
    }
}
