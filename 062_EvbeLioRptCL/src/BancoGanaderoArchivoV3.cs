/*
 * Builds a fixed-width payroll payment text file from one grouped query over the settlement,
 * employee and bank tables. Inicializar must run first, because it stores the parameter XML,
 * petition code and two flags that Ejecutar reads; without it, the first parameter read fails on
 * the empty XML and the run ends in the catch block. Ejecutar picks one of eight line layouts from
 * request parameter 4 and formats each returned row into a StringBuilder. Each line is handed to
 * HerramientasReportes, which is started before the query and finished and stored after the last
 * row. The petition moves through Proceso states to Terminado, or to Error when any step throws.
 */
using System;
using System.Data;
using System.Xml;
using SpreadsheetLight;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using System.Text;

namespace EvbeLio.Rpt.CL
{
    public class BancoGanaderoArchivoV3 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// File writer shared across the run: started before the query, fed one line per row, then
        /// finished and stored.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Request XML set by Inicializar; ResultadoParametro loads it again on every call.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Kept as a field and assigned by the using statement in Ejecutar so the finally block can
        /// check its state.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        /// <summary>
        /// Petition whose state is updated at start, before the detail rows, at the end and on
        /// error.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each formatted line goes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed both to inicializarGeneracionArchivo and to InsertarArchivoPlano.
        /// </summary>
        private bool bArchivoBase;

        /// <summary>
        /// Formatting helpers (Decode, Substr, LPad, RPad, Nvl) used to build every field of the
        /// output line.
        /// </summary>
        public UtilHG Funcion;

        /// <summary>
        /// Creates the helpers against the same Motor given to BaseBD; the request data arrives
        /// later through Inicializar.
        /// </summary>
        public BancoGanaderoArchivoV3(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new EVROLIN.HG.Proceso.HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();

        }

        /// <summary>
        /// Ignores its argument and runs the parameterless overload, so it fits a delegate that
        /// takes one object.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sProceso = "BancoGanaderoArchivoV3";
            string vTipoCuenta = "";
            string vTipoDocFuncionario = "";
            string vTipoCuentaFun = "";
            string vCodCuentaFun = "";
            string vNumeroCuenta = "";
            string vCuenta = "";
            string vTipoCuentaSalida = "";
            decimal vIngresos = 0;
            // Sent as the name argument to inicializarGeneracionArchivo, then overwritten with
            // each row's full name.
            string nombres = "BancoGanadero";

            StringBuilder sbLinea;
            // Layout selector. A value outside 1 to 8 matches no branch and leaves each line
            // empty, but EscribirLinea is still called for it.
            Int32 bec=0;
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Started before the query so that each row can be written as soon as it is
                    // read.
                    prcHerramientas.inicializarGeneracionArchivo(sProceso, nombres, bArchivoBase);
                    // int.Parse throws on a non-numeric value, which lands in the catch block and
                    // sets the petition to Error.
                    bec = int.Parse(ResultadoParametro(4).ToString());//Tipo de salida 
                    using (IDbCommand cmdO = Motor.CrearCommand())
                    {
                        // Sums income minus deductions per employee account at the selected bank.
                        // Rows are filtered by settlement, by a cost-centre prefix (the parameter
                        // followed by '%' in a LIKE), and by whether the row's schema and origin
                        // belong to the chosen groups. HAVING drops totals of zero or less.
                        // Because name, address and account are all in GROUP BY, an employee with
                        // two accounts yields two lines. tipodocumento comes from AliasNumero_FRTH
                        // with the 'BANGANTIPODOC' list, in both SELECT and GROUP BY.
                        cmdO.CommandText = @" select  LBa.TipoCuenta AS TipoCuenta,"+
                                                       "LBa.NumCuenta as NumCuenta,"+
                                                       "Emp.NumDocumento as NumeroDocumento,"+
                                                       "Apellido1 as Apellido1,"+
                                                       "Apellido2 as Apellido2,"+
                                                       "Nombre1 as Nombre1,"+
                                                       "Nombre2 as Nombre2,"+
                                                       "Emp.Direccion as Direccion,"+
                                                       "sum(SIE.SumaIngresos-SIE.SumaEgresos)as Valor," +
                                                       "Ban.CodSuperBancaria  as CodSuperBancaria," +
                                                       Motor.Sql.Owner()+" AliasNumero_FRTH('BANGANTIPODOC',Emp.CodTipoDocumento) as tipodocumento,"+
                                                       "Ban.CodBanco as CodBanco " +
                                        "from LiquidacionBase_TCL LBa, VinculacionDet_TPP vd, SumaIngresosEgresos_VICL SIE, Empleado_TPP Emp, Banco_TH Ban"+
                                        "    Where LBa.NumVinculacion = SIE.NumVinculacion"+
                                        "      And LBa.CodNomina = SIE.CodNomina"+
                                        "      And vd.NumVinculacion = LBa.NumVinculacion"+
                                        "      And vd.VinculacionDet = LBa.VinculacionDet"+
                                        "      And Emp.CodEmpleado = SIE.CodEmpleado" +
                                        "      And Ban.CodBanco = LBa.CodBanco " +
                                        "      And LBa.CodNomina ="+Motor.CrearParam( cmdO, "Liquidacion" )+
                                        "      And Ban.CodBanco =" + Motor.CrearParam(cmdO, "Banco") +
                                        "      And vd.CodCentroCosto like " + Motor.CrearParam(cmdO,"CentroCosto")+ Motor.Sql.Concat()+"'%' " +
                                        "      And Exists (Select * "+
                                        "          From EsquemaGrupoDet_TCL EGD "+
                                        "          Where EGD.CodEsquema = SIE.CodEsquema "+
                                        "            And EGD.CodEsquemaGrupo =" + Motor.CrearParam(cmdO, "Esquemas") + " ) "+
                                        "      And Exists (Select * "+
                                        "          From GrupoProcedenciaDet_TCL GPD "+
                                        "          Where GPD.CodProcedencia = SIE.CodProcedencia " +
                                        "            And GPD.CodGrupoProcedencia =" + Motor.CrearParam(cmdO, "Procedencias") + " ) " +
                                        "Group by "+Motor.Sql.Owner() +" AliasNumero_FRTH('BANGANTIPODOC',Emp.CodTipoDocumento),"+ 
                                        "         Ban.CodBanco, "+
                                        "         Emp.Direccion," +
                                        "         LBa.NumCuenta,"+
                                        "         Emp.NumDocumento,"+
                                        "         LBa.TipoCuenta," +
                                        "         Ban.CodSuperBancaria,"+
                                        "         apellido1,"+
                                        "         Apellido2,"+
                                        "         Nombre1,"+
                                        "         Nombre2"+
                                        "         having sum(SIE.SumaIngresos-SIE.SumaEgresos) > 0";


                        // Request positions: 0 settlement, 1 bank, 2 schema group, 3 origin group,
                        // 5 cost centre; position 4 is the layout already read.
                        Motor.ValorParam(cmdO, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmdO, "Banco", ResultadoParametro(1));
                        Motor.ValorParam(cmdO, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(cmdO, "Procedencias", ResultadoParametro(3));
                        Motor.ValorParam(cmdO, "CentroCosto", ResultadoParametro(5));

                        cmdO.Connection = cnBD;
                        using (IDataReader dr = cmdO.ExecuteReader())
                        {
                            // Set once, after the query has run and before the first row, not per
                            // row.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");

                            while (dr.Read())
                            {
                                //----------primera salida------no existe en la base de datos///
                                vTipoCuentaSalida = Funcion.Decode(dr["TipoCuenta"].ToString(), "C", "01", "A", "02", "2","01","1","02","01")+"";
                                // vTipoCuentaSalida above passes the same C/A/2/1 pairs plus a
                                // trailing "01"; this call uses four-character codes and no
                                // trailing value, and its result feeds vCodCuentaFun and
                                // vTipoDocFuncionario.
                                vTipoCuenta = Funcion.Decode(dr["TipoCuenta"].ToString(), "C", "0100", "A", "0200", "2", "0100", "1", "0200") + "";//tipo cuenta
                                // Two-character counterpart of the same pairs, used only inside
                                // vCuenta.
                                vTipoCuentaFun = Funcion.Decode(dr["TipoCuenta"].ToString(), "C", "01", "A", "02", "2", "01", "1", "02") + "";//tipo cuenta
                                // Concatenates: Decode of CodBanco against "13"; Substr of the
                                // trimmed account from position 1 for 3; literal "00"; the
                                // four-character vTipoCuenta; and Substr of the account with -6.
                                // Layouts 3 and 8 use it.
                                vCodCuentaFun = Funcion.Decode(dr["CodBanco"].ToString(), "13", "0") + "" + Funcion.Substr(dr["NumCuenta"].ToString().Trim(), 1, 3) + "00" + vTipoCuenta + Funcion.Substr(dr["NumCuenta"].ToString().Trim(), -6) + "";
                                // Same shape as vCodCuentaFun, but with the two-character type and
                                // Substr with -8. Layouts 4 and 7 use it.
                                vCuenta = Funcion.Decode(dr["CodBanco"].ToString(), "13", "0") + "" + Funcion.Substr(dr["NumCuenta"].ToString().Trim(), 1, 3) + "00" + vTipoCuentaFun + Funcion.Substr(dr["NumCuenta"].ToString().Trim(), -8) + "";//cuenta

                                // Decode of CodBanco with "13", "00" and vTipoCuenta as trailing
                                // value; used by layouts 3, 4, 7 and 8.
                                vTipoDocFuncionario = Funcion.Decode(dr["CodBanco"].ToString(),"13","00",vTipoCuenta) + "";//tipo documento funcionario 
                                // Decode of CodBanco with "13", seventeen zeros, and as trailing
                                // value the trimmed account (empty when null) given to LPad with
                                // width 17 and space fill.
                                vNumeroCuenta = Funcion.Decode(dr["CodBanco"].ToString(),"13","00000000000000000", Funcion.LPad(Funcion.Nvl(dr["NumCuenta"],"").ToString().Trim(), 17, ' ')) + "";//numero de cuenta

                                // Scaled to cents and then truncated, not rounded: 1520.755
                                // becomes 152075.500 and then 152075, so the amount fields carry
                                // no decimal point.
                                vIngresos = Decimal.Parse(dr["Valor"].ToString()) * 100;
                                vIngresos = Decimal.Truncate(vIngresos);
                                // A null Apellido2 or Nombre2 becomes empty through Nvl, leaving
                                // two spaces in a row; only the ends are trimmed when the name is
                                // appended.
                                nombres = dr["Apellido1"].ToString().Trim() + " " + Funcion.Nvl(dr["Apellido2"],"").ToString().Trim() 
                                    + " " + dr["Nombre1"].ToString().Trim() +" "+ Funcion.Nvl(dr["Nombre2"],"").ToString().Trim();
                                // A fresh builder per row; the matching layout branch below
                                // appends to it.
                                sbLinea = new StringBuilder();

                                if (bec == 1)
                                {
                                    // Layout 1: fixed leading literals, account type, account
                                    // (RPad 20), document (RPad 15), name (RPad 22), cents (LPad
                                    // 13 with zeros) and an 84-wide blank filler.
                                    sbLinea.Append("00013     ");
                                    sbLinea.Append("00001");
                                    sbLinea.Append("013");
                                    sbLinea.Append(vTipoCuentaSalida);
                                    sbLinea.Append(Funcion.RPad(dr["NumCuenta"].ToString(), 20, ' '));
                                    sbLinea.Append(Funcion.RPad(dr["NumeroDocumento"].ToString().Trim(), 15, ' '));
                                    sbLinea.Append(Funcion.RPad(nombres.Trim(), 22, ' '));
                                    sbLinea.Append(Funcion.LPad(vIngresos.ToString(), 13, '0'));
                                    sbLinea.Append(Funcion.LPad(" ", 84, ' '));
                                }

                                //----------segunda salida//----creada por banco occidente///
                                if (bec == 2)
                                {
                                    // Layout 2 puts the amount first (width 16, zero fill). Then
                                    // come the account (width 17), the document (width 15)
                                    // followed by "0", the account type, CodSuperBancaria (width
                                    // 4, "0" when empty) and the name (RPad 22).
                                    sbLinea.Append(Funcion.LPad(vIngresos.ToString(), 16, '0'));
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl((dr["NumCuenta"].ToString().Trim()), " ").ToString(), 17, ' '));
                                    sbLinea.Append(Funcion.LPad(dr["NumeroDocumento"].ToString().Trim(), 15, ' ') + "0");
                                    sbLinea.Append(vTipoCuentaSalida);
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dr["CodSuperBancaria"].ToString().Trim(), "0").ToString(), 4, '0'));
                                    sbLinea.Append(Funcion.RPad(nombres.Trim(), 22, ' '));
                                }

                                //----------tercera salida---nomina electronica///
                                if (bec == 3)
                                {
                                    // Layout 3: document type alias ("00" when null), document
                                    // (width 15, zero fill) plus "0", "1", bank code (width 4) and
                                    // vCodCuentaFun in a 16-wide field.
                                    sbLinea.Append(Funcion.Nvl(dr["tipodocumento"], "00"));
                                    sbLinea.Append(Funcion.LPad(dr["NumeroDocumento"].ToString().Trim(),15,'0') + "0");
                                    sbLinea.Append("1");
                                    sbLinea.Append(Funcion.LPad(dr["CodBanco"].ToString(), 4, '0'));
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(vCodCuentaFun," ").ToString(), 16, ' '));
                                    sbLinea.Append(vTipoDocFuncionario);
                                    sbLinea.Append(vNumeroCuenta);
                                    // Amount in cents, width 15 with zero fill, followed by twelve
                                    // literal zeros.
                                    sbLinea.Append(Funcion.LPad(vIngresos.ToString(), 15, '0'));
                                    sbLinea.Append("000000000000");
                                    sbLinea.Append(Funcion.LPad(nombres.Trim(), 36, ' '));
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dr["Direccion"].ToString().Trim(),"").ToString(), 36, ' '));
                                    // An 84-wide blank, then "NOMINA" given to LPad with width 40,
                                    // end the line.
                                    sbLinea.Append(Funcion.LPad(" ", 84, ' '));
                                    sbLinea.Append(Funcion.LPad("NOMINA", 40, ' '));
                                }

                                //----------cuarta salida//----cuenta ahorro///
                                if (bec == 4)
                                {
                                    // Same fields as layout 3, except the account field uses
                                    // vCuenta (last 8 digits, two-character type) instead of
                                    // vCodCuentaFun.
                                    sbLinea.Append(Funcion.Nvl(dr["tipodocumento"], "00"));
                                    sbLinea.Append(Funcion.LPad(dr["NumeroDocumento"].ToString().Trim(), 15, '0') + "0");
                                    sbLinea.Append("1");
                                    sbLinea.Append(Funcion.LPad(dr["CodBanco"].ToString(), 4, '0'));
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(vCuenta, " ").ToString(), 16, ' '));
                                    sbLinea.Append(vTipoDocFuncionario);
                                    sbLinea.Append(vNumeroCuenta);
                                    sbLinea.Append(Funcion.LPad(vIngresos.ToString(), 15, '0'));
                                    sbLinea.Append("000000000000");
                                    sbLinea.Append(Funcion.LPad(nombres.Trim(), 36, ' '));
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dr["Direccion"].ToString().Trim(), "").ToString(), 36, ' '));
                                    sbLinea.Append(Funcion.LPad(" ", 84, ' '));
                                    sbLinea.Append(Funcion.LPad("NOMINA", 40, ' '));
                                }

                                //----------quinta salida///
                                if (bec == 5)
                                {
                                    // Layout 5 opens with a fixed literal. The account goes
                                    // through LPad width 9 with zeros and then LPad width 20 with
                                    // spaces. Document and name are left-padded here, not
                                    // right-padded as in layout 1.
                                    sbLinea.Append("00000007280000101302");
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(Funcion.LPad(dr["NumCuenta"].ToString(), 9, '0').ToString().Trim(), " ").ToString(),20,' '));
                                    sbLinea.Append(Funcion.LPad(dr["NumeroDocumento"].ToString().Trim(), 15, ' '));
                                    sbLinea.Append(Funcion.LPad(nombres.Trim(), 22, ' '));
                                    sbLinea.Append(Funcion.LPad(vIngresos.ToString(), 13, '0'));
                                    sbLinea.Append(Funcion.LPad(" ", 84, ' '));
                                }
                                //----------sexta salida///
                                if (bec == 6)
                                {
                                    // Layout 6 matches layout 1 field for field; only the first
                                    // literal differs.
                                    sbLinea.Append("0000004463");
                                    sbLinea.Append("00001");
                                    sbLinea.Append("013");
                                    sbLinea.Append(vTipoCuentaSalida);
                                    sbLinea.Append(Funcion.RPad(dr["NumCuenta"].ToString(), 20, ' '));
                                    sbLinea.Append(Funcion.RPad(dr["NumeroDocumento"].ToString().Trim(), 15, ' '));
                                    sbLinea.Append(Funcion.RPad(nombres.Trim(), 22, ' '));
                                    sbLinea.Append(Funcion.LPad(vIngresos.ToString(), 13, '0'));
                                    sbLinea.Append(Funcion.LPad(" ", 84, ' '));
                                }
                                //----------septima salida------medio y alto///
                                if (bec == 7)
                                {
                                    // Layout 7 uses the account fields of layout 4. It right-pads
                                    // the name to 22 and the address to 36 and stops there, with
                                    // no filler or NOMINA trailer.
                                    sbLinea.Append(Funcion.Nvl(dr["tipodocumento"], "00"));
                                    sbLinea.Append(Funcion.LPad(dr["NumeroDocumento"].ToString().Trim(), 15, '0') + "0");
                                    sbLinea.Append("1");
                                    sbLinea.Append(Funcion.LPad(dr["CodBanco"].ToString(), 4, '0'));
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(vCuenta, " ").ToString(), 16, ' '));
                                    sbLinea.Append(vTipoDocFuncionario);
                                    sbLinea.Append(vNumeroCuenta);
                                    sbLinea.Append(Funcion.LPad(vIngresos.ToString(), 15, '0'));
                                    sbLinea.Append("000000000000");
                                    sbLinea.Append(Funcion.RPad(nombres.Trim(), 22, ' '));
                                    sbLinea.Append(Funcion.RPad(Funcion.Nvl(dr["Direccion"].ToString().Trim(), "").ToString(), 36, ' '));
                                }

                                //--------------octava salida---servibanca//////
                                if (bec == 8)
                                {
                                    // Layout 8 is layout 3 with one extra "0" between the document
                                    // type and the document number.
                                    sbLinea.Append(Funcion.Nvl(dr["tipodocumento"], "00"));
                                    sbLinea.Append("0");
                                    sbLinea.Append(Funcion.LPad(dr["NumeroDocumento"].ToString().Trim(), 15, '0') + "0");
                                    sbLinea.Append("1");
                                    sbLinea.Append(Funcion.LPad(dr["CodBanco"].ToString(), 4, '0'));
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(vCodCuentaFun, " ").ToString(), 16, ' '));
                                    sbLinea.Append(vTipoDocFuncionario);
                                    sbLinea.Append(vNumeroCuenta);
                                    sbLinea.Append(Funcion.LPad(vIngresos.ToString(), 15, '0'));
                                    sbLinea.Append("000000000000");
                                    sbLinea.Append(Funcion.LPad(nombres.Trim(), 36, ' '));
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dr["Direccion"].ToString().Trim(), "").ToString(), 36, ' '));
                                    sbLinea.Append(Funcion.LPad(" ", 84, ' '));
                                    sbLinea.Append(Funcion.LPad("NOMINA", 40, ' '));
                                }

                                //Fin de formatos de salida
                                if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                // Called for every row, after any character replacement and before
                                // the line is written.
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                            }
                        }
                    }

                    // Reached only when the reader loop completes; the file is finished before
                    // InsertarArchivoPlano stores it as TXT for this petition.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    // Set last, so a failure while storing the file leaves the petition in Error,
                    // not Terminado.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {
                // Logs through UtilHG.EventoCatch, then stores the full exception text as the
                // petition's error state.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Closes only a connection still reported open; the using block has already
                // disposed it on normal exit.
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open)  cnBD.Close();
            }
        }

        /// <summary>
        /// Must run before Ejecutar: stores the request and flags, creates a new PeticionBD and
        /// marks the petition as in process.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Returns the zero-based iIndex-th Param under Params of the first PeticionReporte
        /// element, parsing sParamXML again on each call. A missing node or an index past the end
        /// raises an exception, which Ejecutar turns into an Error state.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal codParametro;
            object objValor;
            string sTipoDato;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(this.sParamXML);
            XmlNode rootNode = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode ParamNode = rootNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must be numeric, or decimal.Parse throws.
            codParametro = decimal.Parse(ParamNode.SelectSingleNode("Cod").InnerText);
            sTipoDato = ParamNode.SelectSingleNode("TipoDato").InnerText.ToString();
            // TipoDato "F" is parsed as a date with the exact pattern yyyy/MM/dd. Any other type
            // returns the raw text, which Ejecutar passes to query parameters or to int.Parse.
            if (sTipoDato == "F")
                objValor = DateTime.ParseExact(ParamNode.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                objValor = ParamNode.SelectSingleNode("Valor").InnerText.ToString();

            return objValor;
        }
    }
}
