/*
 * Builds a fixed-width bank payment text file for one payroll liquidation, with one line per
 * employee and account, and stores it against a report request. Inicializar keeps the request XML
 * and flags. Ejecutar then reads positional parameters from that XML through ResultadoParametro,
 * opens a connection and queries net pay per employee. It builds each line in the layout chosen by
 * parameter 6 and hands the lines to HerramientasReportes, which starts, writes, finishes and
 * stores the file. Progress, completion and errors are recorded as state changes on the request
 * through PeticionBD, and the connection is closed on every outcome.
 */
using DocumentFormat.OpenXml.Spreadsheet;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using SpreadsheetLight;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml;


namespace EvbeLio.Rpt.CL
{
    public class BancoColmenaArchivoV2 : BaseBD, IArchivosPLanos
    {

        /// <summary>
        /// Owns the output file: Ejecutar starts it, writes every line through it, then finishes it
        /// and stores it as TXT for the request.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Opened at the start of Ejecutar and closed in its finally block; the detail command is
        /// created on it.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Records request states; Inicializar replaces the instance built by the constructor.
        /// </summary>
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Request XML holding the ordered parameter list; ResultadoParametro parses it again on
        /// every call.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Request id used for every state change and when the finished file is stored.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each line passes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed both when the file is started and when it is stored.
        /// </summary>
        private bool bArchivoBase;

        public BancoColmenaArchivoV2(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }


        /// <summary>
        /// Ignores the argument and runs the same generation as the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Parameters are read by position: 0 is bound to lb.CodNomina, 1, 2 and 4 are the schema,
        /// origin and bank groups, 3 is the cost-center pattern, 5 is the payroll code passed to
        /// CuentaEmpresa and 6 is the layout type. Any exception, including an unparsable parameter
        /// or a failed query, ends in the catch block, which marks the request as Error with the
        /// exception text and does not rethrow.
        /// </summary>
        public void Ejecutar()
        {
            string sNombreArchivo = "BancoColmenaArchivo";
            string sExt = "BancoColmena";
            string TipoCuenta;
            string NumCuenta;
            string CodBanco;
            StringBuilder sb = new StringBuilder();
            decimal dLinea = 0;
            decimal nValorNomina = 0;
            long i = 0;
            int TipoArchivo = 0;
            try
            {
                // The connection must be open before the command is created on it and executed.
                cnBD = Motor.CrearConnection();
                cnBD.Open();

                // Started before parameters are parsed; the matching TerminarGeneracionArchivo
                // call runs only on the success path.
                prcHerramientas.inicializarGeneracionArchivo(sNombreArchivo, sExt, bArchivoBase);
                int CodNomina = int.Parse(ResultadoParametro(5).ToString());
                TipoArchivo = int.Parse(ResultadoParametro(6).ToString());

                // Types 1 to 6 share one query and differ only in line layout. Any other value
                // writes no detail lines, yet the file is still finished and stored, and the
                // request is marked Terminado.
                switch (TipoArchivo)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                        using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                        {
                            // Sums ingresos and egresos per employee, bank, account type, account
                            // number, company NIT and payroll name, using company data for
                            // CodEmpresa 1. The Exists clause keeps only rows whose schema, origin
                            // and bank belong to the groups in parameters 1, 2 and 4. The cost
                            // center is matched with like, so parameter 3 can carry a pattern. The
                            // loop reads columns by index, so their order must stay as listed.
                            cmd.CommandText =
                            "Select e.CodEmpleado, " +
                                    "e.NumDocumento, " +
                                    "e.CodTipoDocumento, " +
                                    "ev.Empleado, " +
                                    "ev.Apellido1, " +
                                    "ev.Apellido2, " +
                                    "ev.Nombre1, " +
                                    "ev.Nombre2, " +
                                    "lb.CodBanco, " +
                                    "lb.TipoCuenta, " +
                                    "lb.NumCuenta, " +
                                    "Sum(s.SumaIngresos), " +
                                    "Sum(s.SumaEgresos), " +
                                    "ep.NitEmpresa, " +
                                    "ep.DigitoVerificacion, " +
                                    "e.Telefono, " +
                                    "b.CodACH, " +
                                    "pl.nomina " +
                              "From Empleado_TPP e, " +
                                   "Empleado_VIPP ev, " +
                                   "Vinculacion_TPP v, " +
                                   "VinculacionDet_TPP vd, " +
                                   "LiquidacionBase_TCL lb, " +
                                   "SumIngresosEgresos_VICL s, " +
                                   "Banco_TH b, " +
                                   "Empresa_TPP ep, " +
	                               "PROCESOLIQUIDACION_TCL pl " +
                             "Where vd.NumVinculacion=lb.NumVinculacion " +
                               "And vd.VinculacionDet=lb.VinculacionDet " +
                               "And v.NumVinculacion=lb.NumVinculacion " +
                               "And e.CodEmpleado=v.CodEmpleado " +
                               "And ev.CodEmpleado=e.CodEmpleado " +
                               "And s.CodNomina=lb.CodNomina " +
                               "And s.NumVinculacion=lb.NumVinculacion " +
                               "And b.CodBanco=lb.CodBanco " +
                               "And ep.CodEmpresa=1 " +
                               "And pl.codnomina = lb.codnomina " +
                               "And lb.CodNomina=" + Motor.CrearParam(cmd, "Liquidacion") + " " +
                               "And vd.CodCentroCosto like " + Motor.CrearParam(cmd, "CentroCosto") + " " +
                               "And Exists( " +
                                           "Select 'X' " +
                                             "From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp,BancoGrupoDet_TCL bg " +
                                            "Where eg.CodEsquema=vd.CodEsquema " +
                                              "And gp.CodProcedencia=s.CodProcedencia " +
                                              "And bg.CodBanco=lb.CodBanco " +
                                              "And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmd, "Esquemas") + " " +
                                              "And gp.CodGrupoProcedencia=" + Motor.CrearParam(cmd, "Procedencias") + " " +
                                              "And bg.CodBancoGrupo=" + Motor.CrearParam(cmd, "BancoGrupo") + " " +
                                          ") " +
                             "Group by e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, ev.Empleado, " +
                                    "ev.Apellido1, ev.Apellido2, ev.Nombre1, ev.Nombre2, " +
                                    "lb.CodBanco, lb.TipoCuenta, lb.NumCuenta, " +
                                    "ep.NitEmpresa, ep.DigitoVerificacion, e.Telefono, b.CodACH, pl.Nomina";
                            // Values are bound by the names given to CrearParam in the query text.
                            Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(3));
                            Motor.ValorParam(cmd, "BancoGrupo", ResultadoParametro(4));
                            using (IDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    // Fallbacks passed to Nvl: "0" for bank code and account type,
                                    // a single space for the account number.
                                    CodBanco = Funcion.Nvl(reader, 8, "0").ToString();
                                    TipoCuenta = Funcion.Nvl(reader, 9, "0").ToString();
                                    NumCuenta = Funcion.Nvl(reader, 10, " ").ToString();

                                    // Rows are counted from 1; the request state is updated on row
                                    // 1 and then on rows 500, 1000 and so on.
                                    dLinea++;
                                    if (dLinea == 1 || dLinea % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dLinea.ToString());

                                    // Net amount is summed ingresos minus summed egresos, parsed
                                    // from their text; for example 1500000 - 200000 gives 1300000.
                                    nValorNomina = decimal.Parse(reader.GetValue(11).ToString()) - decimal.Parse(reader.GetValue(12).ToString());

                                    // The builder is reused across rows, so it is emptied before
                                    // each line.
                                    sb.Clear();
                                    // Every layout starts with 6. Type 1 writes the amount without
                                    // an appended 00 and takes the company account from
                                    // CuentaEmpresa with parameter 5. Types 2 to 6 append 00
                                    // before padding: 1300000 becomes "130000000", and LPad to 12
                                    // gives "000130000000".
                                    if (TipoArchivo == 1)
                                    {
                                        sb.Append("6");
                                        sb.Append("32");
                                        sb.Append(Funcion.LPad((nValorNomina).ToString(), 12, '0'));
                                        sb.Append(Funcion.RPad(NumCuenta, 17, ' '));
                                        sb.Append(Util.CuentaEmpresa(1, CodNomina, 1, " "));
                                        sb.Append(Funcion.LPad(reader.GetValue(1).ToString(), 15, '0'));
                                        sb.Append(Funcion.RPad(reader.GetValue(3).ToString(), 22, ' '));
                                        sb.Append(Funcion.LPad(" ", 2, ' '));
                                        sb.Append(Funcion.LPad(" ", 80, ' '));
                                    }
                                    // Type 2 puts the liquidation's CodBanco (column 8) in the
                                    // 9-character bank field; types 3 to 6 use the bank's CodACH
                                    // (column 16) there instead.
                                    if (TipoArchivo == 2)
                                    {

                                        sb.Append("6");
                                        sb.Append("32");
                                        sb.Append(Funcion.LPad((nValorNomina).ToString() + "00", 12, '0'));
                                        sb.Append(Funcion.RPad(NumCuenta, 17, ' '));
                                        sb.Append(Funcion.LPad(CodBanco, 9, '0'));
                                        sb.Append(Funcion.RPad(reader.GetValue(1).ToString(), 15, ' '));
                                        sb.Append(Funcion.RPad(reader.GetValue(3).ToString(), 22, ' '));
                                        sb.Append("V ");
                                        sb.Append(Funcion.RPad("PAGO NOMINA", 80, ' '));
                                    }
                                    if (TipoArchivo == 3)
                                    {

                                        sb.Append("6");
                                        sb.Append("32");
                                        sb.Append(Funcion.LPad((nValorNomina).ToString() + "00", 12, '0'));
                                        sb.Append(Funcion.RPad(NumCuenta, 17, ' '));
                                        sb.Append(Funcion.LPad((reader.GetValue(16).ToString()), 9, '0'));
                                        sb.Append(Funcion.RPad(reader.GetValue(1).ToString(), 15, ' '));
                                        sb.Append(Funcion.RPad(reader.GetValue(3).ToString(), 22, ' '));
                                        sb.Append("V ");
                                        sb.Append(Funcion.RPad("PAGO NOMINA", 80, ' '));
                                    }
                                    // Decode receives pairs mapping A or 1 to 37 and C or 2 to 27,
                                    // with 00 as the trailing argument. The same pairs select the
                                    // DebCtaAhorros or DebCtaCorriente label, and the company NIT
                                    // (column 13) fills a 13-character field.
                                    if (TipoArchivo == 4)
                                    {

                                        sb.Append("6");
                                        sb.Append(Funcion.Decode(TipoCuenta, "A", "37", "1", "37", "C", "27", "2", "27", "00"));
                                        sb.Append(Funcion.LPad((nValorNomina).ToString() + "00", 12, '0'));
                                        sb.Append(Funcion.RPad(NumCuenta, 17, ' '));
                                        sb.Append(Funcion.LPad(reader.GetValue(16).ToString(), 9, '0'));
                                        sb.Append(Funcion.RPad(reader.GetValue(1).ToString(), 15, ' '));
                                        sb.Append(Funcion.RPad(reader.GetValue(3).ToString(), 22, ' '));
                                        sb.Append("V ");
                                        sb.Append(Funcion.LPad(reader.GetValue(13).ToString(), 13, '0'));
                                        sb.Append(Funcion.RPad("0", 30, '0'));
                                        sb.Append(Funcion.RPad(Funcion.Decode(TipoCuenta, "A", "DebCtaAhorros", "1", "DebCtaAhorros", "C", "DebCtaCorriente", "2", "DebCtaCorriente", " ").ToString(), 15, ' '));
                                        sb.Append(Funcion.RPad(" ", 22, ' '));
                                    }
                                    // Types 5 and 6 map A or 1 to 32 and C or 2 to 22, and carry
                                    // the payroll name from column 17 in a 30-character field.
                                    if (TipoArchivo == 5)
                                    {
                                        sb.Append("6");
                                        sb.Append(Funcion.Decode(TipoCuenta, "A", "32", "1", "32", "C", "22", "2", "22"));
                                        sb.Append(Funcion.LPad((nValorNomina).ToString() + "00", 12, '0'));
                                        sb.Append(Funcion.RPad(NumCuenta, 17, ' '));
                                        sb.Append(Funcion.LPad(reader.GetValue(16).ToString(), 9, '0'));
                                        sb.Append(Funcion.RPad(reader.GetValue(1).ToString(), 15, ' '));
                                        sb.Append(Funcion.RPad(reader.GetValue(3).ToString(), 22, ' '));
                                        sb.Append("V ");
                                        sb.Append(Funcion.RPad(" ", 13, ' '));
                                        sb.Append(Funcion.RPad("NOMINA", 10, ' '));
                                        sb.Append(Funcion.RPad(reader.GetValue(17).ToString(), 30, ' '));
                                        sb.Append(Funcion.RPad(" ", 27, ' '));
                                    }
                                    // Type 6 prefixes the ACH code with 1 and pads it with spaces
                                    // rather than zeros, and it ends with a period padded to 28
                                    // characters.
                                    if (TipoArchivo == 6)
                                     {
                                        sb.Append("6");
                                        sb.Append(Funcion.Decode(TipoCuenta, "A", "32", "1", "32", "C", "22", "2", "22"));
                                        sb.Append(Funcion.LPad((nValorNomina).ToString() + "00", 12, '0'));
                                        sb.Append(Funcion.RPad(NumCuenta, 17, ' '));
                                        sb.Append(Funcion.LPad("1"+ reader.GetValue(16).ToString(), 9, ' '));
                                        sb.Append(Funcion.RPad(reader.GetValue(1).ToString(), 15, ' '));
                                        sb.Append(Funcion.RPad(reader.GetValue(3).ToString(), 22, ' '));
                                        sb.Append("V ");
                                        sb.Append(Funcion.RPad(" ", 13, ' '));
                                        sb.Append(Funcion.RPad("PAGO", 10, ' '));
                                        sb.Append(Funcion.RPad(reader.GetValue(17).ToString(), 30, ' '));
                                        sb.Append(Funcion.LPad(".", 28, ' '));
                                    }
                                    // Runs on the finished line, after all padding has been
                                    // applied.
                                    if (bCterEspeciales) sb = prcHerramientas.ReemplazarCaracteresEspeciales(sb);

                                    // GenerarNodoGuia receives the current reader row before its
                                    // line is written.
                                    prcHerramientas.GenerarNodoGuia(reader);

                                    prcHerramientas.EscribirLinea(sb, true, false);

                                    
                                }
                            }
                        }
                        break;
                    default:

                        break;
                }
                // Reached after the switch whether or not lines were written. The file is finished
                // before it is stored, and Terminado is set only after both calls return.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                prcHerramientas.TerminarGeneracionArchivo();
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
            }
            catch (Exception ex)
            {
                // EventoCatch receives the exception first; the request is then marked Error with
                // the full exception text.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Runs on both success and failure; the state check skips a connection that never
                // opened.
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open) cnBD.Close();
            }

        }

        /// <summary>
        /// Writes the message as one more line of the current output file through the same helper.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            System.Text.StringBuilder data = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(data, true, false);
        }
        /// <summary>
        /// Must run before Ejecutar, which reads every parameter from the XML stored here and
        /// reports progress under this request id. It also marks the request as in process.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Parses the stored XML and returns the Param at position iIndex under the first
        /// PeticionReporte/Params, counting from 0. Type F yields a DateTime parsed with the exact
        /// pattern yyyy/MM/dd; any other type yields the Valor text. A missing node or position, or
        /// a Cod that is not a number, throws, and Ejecutar turns that into the Error state.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal liCod;
            object ValorRetorno;
            string lsTipoDato;

            XmlDocument Xdoc = new XmlDocument();
            Xdoc.LoadXml(sParamXML);

            XmlNode Peticion = Xdoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode Parametro = Peticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            liCod = decimal.Parse(Parametro.SelectSingleNode("Cod").InnerText);
            lsTipoDato = Parametro.SelectSingleNode("TipoDato").InnerText.ToString();

            if (lsTipoDato == "F")
                ValorRetorno = System.DateTime.ParseExact(Parametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
               ValorRetorno = Parametro.SelectSingleNode("Valor").InnerText.ToString();

            return ValorRetorno;
        }

    }
}
