/*
 * Builds a fixed-width payroll dispersion text file for the banks of one bank group, one line per
 * grouped employee account, in one of three layouts chosen by request parameter 5. Inicializar
 * must first store the request XML, petition code and flags. Ejecutar then starts the
 * HerramientasReportes file and runs the query, reading each row by column position. Each
 * formatted line is written, the file is finished and stored, and the petition is marked
 * Terminado, or Error if anything throws.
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
    public class BancoGanaderoDispersionArchivo : BaseBD, IArchivosPLanos
    {
        private HerramientasReportes prcHerramientas;
        private string sParamXML = "";
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;

        /// <summary>
        /// Used with reader column ordinals, so every field depends on the SELECT column order.
        /// </summary>
        private UtilHG Funcion;

        public BancoGanaderoDispersionArchivo(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new EVROLIN.HG.Proceso.HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();

        }

        /// <summary>
        /// Ignores its argument and runs the parameterless overload.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sProceso = "BancoGanaderoDispersionArchivo";
            string nombres = "BancoGanaderoDispersion";
            StringBuilder sbLinea;
            // Layout selector. Values other than 1, 2 or 3 leave each line empty, though each is
            // still written.
            Int32 bec=0;
            string vTipoCuenta = "";
            string vCuenta="";

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(sProceso, nombres, bArchivoBase);
                    // Read after the file is started; a non-numeric value throws into the catch
                    // block.
                    bec = int.Parse(ResultadoParametro(5).ToString());//Tipo de salida 
                    using (IDbCommand cmdO = Motor.CrearCommand())
                    {
                        // Rows are read by index, so the column order matters: 0 document type
                        // alias, 1 document number, 2 bank code, 3 account, 4 account type, 5 net
                        // sum, 6 ev.empleado, 7 address, 8 email, 9 codach. Banks come from the
                        // chosen group, and the cost centre is a LIKE prefix. One EXISTS requires
                        // both the schema and the origin to belong to their selected groups. There
                        // is no HAVING, so zero or negative sums are still written.
                        cmdO.CommandText = "Select "+Motor.Sql.Owner() +"AliasNumero_FRTH('BANGANTIPODOC',e.codtipodocumento), e.numdocumento, bg.codbanco, lb.numcuenta, lb.tipocuenta, sum(s.sumaingresos-s.sumaegresos), ev.empleado, e.direccion, e.email, b.codach"+
                                           " from liquidacionbase_tcl lb, vinculaciondet_tpp vd, sumaingresosegresos_vicl s, empleado_tpp e, empleado_vipp ev, bancogrupodet_tcl bg, banco_th b"+
                                           " where s.numvinculacion=lb.numvinculacion and s.codnomina=lb.codnomina and vd.numvinculacion=lb.numvinculacion and vd.vinculaciondet=lb.vinculaciondet "+
                                           " and e.codempleado=vd.codempleado and ev.codempleado=e.codempleado and bg.codbanco=lb.codbanco and lb.codnomina=" + Motor.CrearParam(cmdO, "Liquidacion") +
                                           " and bg.codbancogrupo=" + Motor.CrearParam(cmdO, "BancoGrupo") + " and vd.codcentrocosto like " + Motor.CrearParam(cmdO, "CentroCosto") + Motor.Sql.Concat() +  "'%' and bg.codbanco = b.codbanco" +
                                           " and exists ( select * from esquemagrupodet_tcl eg,grupoprocedenciadet_tcl pg" +
                                           " where eg.codesquema=vd.codesquema and pg.codprocedencia=s.codprocedencia"+
                                           " and eg.codesquemagrupo=" + Motor.CrearParam(cmdO, "Esquemas") +" and pg.codgrupoprocedencia=" + Motor.CrearParam(cmdO, "Procedencias") + " )"+
                                           "group by e.codtipodocumento, e.numdocumento, bg.codbanco, lb.numcuenta, lb.tipocuenta, ev.empleado, e.direccion, e.email, b.codach";


                        // Positions 0 to 4 feed the query; position 5 is the layout read earlier.
                        Motor.ValorParam(cmdO, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmdO, "BancoGrupo", ResultadoParametro(1));
                        Motor.ValorParam(cmdO, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(cmdO, "Procedencias", ResultadoParametro(3));
                        Motor.ValorParam(cmdO, "CentroCosto", ResultadoParametro(4));

                        cmdO.Connection = cnBD;
                        using (IDataReader dr = cmdO.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                sbLinea = new StringBuilder();
                                if (bec == 1 || bec == 2)
                                {
                                    // The account, or "0" when column 3 is null.
                                    String tvQuery = ((Funcion.Nvl(dr, 3, (Object)"0"))) + "";
                                    vTipoCuenta = ((Funcion.Nvl(dr, 4, (Object)"0"))) + "";//tipo cuenta
                                    // Pairs A and 1 with "02" and C and 2 with "01", with "02" as
                                    // the trailing value.
                                    vTipoCuenta = Funcion.Decode(vTipoCuenta , "A" , "02" , "1" , "02" , "C" , "01" , "2" , "01" , "02")+"";//tipo cuenta

                                    // Only bank code 13 gets a built account. Other banks get
                                    // sixteen zeros here, and their account goes into the 17-wide
                                    // field further on.
                                    if (dr.GetValue(2).ToString() == "13")
                                    {
                                        // The account is first zero-padded to width 10. Appended
                                        // in turn: Substr from 1 for 4, "00", the two-character
                                        // type, then either the last 8 (layout 1) or "00" plus the
                                        // last 6 (layout 2).
                                        vCuenta = Funcion.Substr(Funcion.LPad(tvQuery, 10, '0') ,1,4);
                                        vCuenta += "00";
                                        vCuenta += vTipoCuenta;
                                        if(bec==2){
                                            vCuenta += "00";
                                        }
                                        if(bec==1){
                                            vCuenta += Funcion.Substr(Funcion.LPad(tvQuery, 10, '0'),-8);
                                        }
                                        if(bec==2){
                                            vCuenta += Funcion.Substr(Funcion.LPad(tvQuery, 10, '0'),-6);
                                        }
                                    }
                                    else
                                    {
                                        vCuenta = "0000000000000000";
                                    }

                                    // Document type alias, "0" when null, padded to width 2 with
                                    // zeros.
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dr, 0, (Object)"0")+"", 2, '0'));
                                    sbLinea.Append(Funcion.LPad(dr.GetValue(1) + "", 15, '0') + "0");
                                    sbLinea.Append("1");
                                    // Layouts 1 and 2 put the bank code in this four-wide field.
                                    sbLinea.Append(Funcion.LPad(dr.GetValue(2) + "", 4, '0'));
                                    sbLinea.Append(vCuenta);
                                    // For bank 13 the type field is "00" and the 17-wide account
                                    // field is zeros, since the account is already inside vCuenta;
                                    // other banks get vTipoCuenta and the right-padded account.
                                    sbLinea.Append(Funcion.Decode(dr.GetValue(2).ToString(), "13" , "00" , vTipoCuenta));
                                    sbLinea.Append(Funcion.Decode(dr.GetValue(2).ToString(), "13" , "00000000000000000" , Funcion.RPad(tvQuery, 17, ' ')));
                                    // GetDecimal expects column 5 as a decimal. The sum is
                                    // truncated to whole units with no scaling, so 1520.75 prints
                                    // as 1520 before zero padding to 13.
                                    sbLinea.Append(Funcion.LPad(Decimal.Truncate(dr.GetDecimal(5))+"", 13, '0'));
                                    // Fixed zero fields of widths 2, 8 and 4 follow the amount.
                                    sbLinea.Append(Funcion.LPad("00", 2, '0'));
                                    sbLinea.Append(Funcion.LPad("00000000", 8, '0'));
                                    sbLinea.Append(Funcion.LPad("0000", 4, '0'));
                                    // ev.empleado (36), address (36), a 36-wide blank, email (48)
                                    // and the "PAGO DE NOMINA" label (40) close the line.
                                    sbLinea.Append(Funcion.RPad(dr.GetValue(6)+"", 36, ' '));
                                    sbLinea.Append(Funcion.RPad(dr.GetValue(7)+"", 36, ' '));
                                    sbLinea.Append(Funcion.RPad(" ", 36, ' '));
                                    sbLinea.Append(Funcion.RPad(dr.GetValue(8) + "", 48, ' '));
                                    sbLinea.Append(Funcion.RPad("PAGO DE NOMINA", 40, ' '));
                                }

                                if (bec == 3)
                                {
                                    // Layout 3 builds the account exactly as layout 2 does.
                                    String tvQuery =  ((Funcion.Nvl(dr,3 , (Object)"0")))+"";
                                    vTipoCuenta = ((Funcion.Nvl(dr,4 , (Object)"0")))+"";//tipo cuenta
                                    vTipoCuenta = Funcion.Decode(vTipoCuenta , "A" , "02" , "1" , "02" , "C" , "01" , "2" , "01" , "02")+"";//tipo cuenta


                                    if (dr.GetValue(2).ToString() == "13")
                                    {
                                        vCuenta = Funcion.Substr(Funcion.LPad(tvQuery, 10, '0'),1,4);
                                        vCuenta += "00";
                                        vCuenta += vTipoCuenta;
                                        vCuenta += "00";
                                        vCuenta += Funcion.Substr(Funcion.LPad(tvQuery, 10, '0'), -6);
                                    }
                                    else
                                    {
                                        vCuenta = "0000000000000000";
                                    }
                                    sbLinea.Append(Funcion.LPad(Funcion.Nvl(dr, 0, (Object)"0")+"", 2, '0'));
                                    sbLinea.Append(Funcion.LPad(dr.GetValue(1) + "", 15, '0') + "0");
                                    sbLinea.Append("1");
                                    // codach from column 9 fills this field in place of the bank
                                    // code; the bank-13 tests still read column 2.
                                    sbLinea.Append(Funcion.LPad(dr.GetValue(9) + "", 4, '0'));
                                    sbLinea.Append(vCuenta);
                                    sbLinea.Append(Funcion.Decode(dr.GetValue(2).ToString(), "13" , "00" , vTipoCuenta));
                                    sbLinea.Append(Funcion.Decode(dr.GetValue(2).ToString(), "13" , "00000000000000000" , Funcion.RPad(tvQuery, 17, ' ')));
                                    sbLinea.Append(Funcion.LPad(Decimal.Truncate(dr.GetDecimal(5)) + "", 13, '0'));
                                    sbLinea.Append(Funcion.LPad("00", 2, '0'));
                                    sbLinea.Append(Funcion.LPad("00000000", 8, '0'));
                                    sbLinea.Append(Funcion.LPad("0000", 4, '0'));
                                    sbLinea.Append(Funcion.RPad(dr.GetValue(6) + "", 36, ' '));
                                    sbLinea.Append(Funcion.RPad(dr.GetValue(7) + "", 36, ' '));
                                    sbLinea.Append(Funcion.RPad(" ", 36, ' '));
                                    sbLinea.Append(Funcion.RPad(dr.GetValue(8) + "", 48, ' '));
                                    sbLinea.Append(Funcion.RPad("PAGO DE NOMINA", 40, ' '));
                                }
                                // Per row: optional character replacement, then the guide node,
                                // then the line write.
                                if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                            }
                        }
                    }

                    // Runs only after the reader loop finishes without an exception.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {
                // Records the full exception text as the petition's error state; nothing else is
                // logged in this block.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // Closes only a connection still reported open.
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open) cnBD.Close();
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
        /// Zero-based lookup of a Param under the first PeticionReporte's Params, parsing the XML
        /// again on each call; missing nodes raise exceptions.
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

            codParametro = decimal.Parse(ParamNode.SelectSingleNode("Cod").InnerText);
            sTipoDato = ParamNode.SelectSingleNode("TipoDato").InnerText.ToString();
            // Dates use the exact pattern yyyy/MM/dd; other types return the raw text.
            if (sTipoDato == "F")
                objValor = DateTime.ParseExact(ParamNode.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                objValor = ParamNode.SelectSingleNode("Valor").InnerText.ToString();

            return objValor;
        }
    }
}
