/*
 * Writes a comma-separated consolidated list of net pay per employee account for one payroll run.
 * Inicializar stores the request XML, code and flags. Ejecutar opens a connection and writes a
 * year-and-month line taken from parameter 5, then a column-title line. It then queries grouped
 * net sums and writes one line per row before finishing and storing the file. ResultadoParametro
 * reparses the stored XML for each parameter read, and a failure is only recorded as the request's
 * error status.
 */
using System;
using System.Xml;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
namespace EvbeLio.Rpt.CL
{
    public class BancosConsolidadoArchivo: BaseBD, IArchivosPLanos
    {
        #region Atributos

        private string sParamXML = "";
        
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD = null;
        private PeticionBD bdPeticion;
        private long CodPeticion;
        private Boolean bCterEspeciales;
        private Boolean bArchivoBase;
        /// <summary>
        /// Provides Nvl and Decode for the account-type column.
        /// </summary>
        private UtilHG Funcion = new UtilHG();
        #endregion
        #region Constructors

        public BancosConsolidadoArchivo(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
        }

        #endregion
        #region IArchivosPLanos Members

        public void Ejecutar(object o)
        {
            Ejecutar();           
        }
        
        /// <summary>
        /// Parameter positions: 0 payroll run, 1 bank group, 2 scheme group, 3 origin group, 4
        /// cost-centre prefix, 5 the date whose year and month head the file.
        /// </summary>
        public void Ejecutar()
        {
            string sModuloGrp = "BancosConsolidadoArchivo";
            String sFormat = "BancosConsolidadoArchivo";
            StringBuilder sLinea;
            String Separador = ",";
            String sAnio = "";
            String sMes = "";
            String sTipoCuenta = "";
                 
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    prcHerramientas.inicializarGeneracionArchivo(sModuloGrp, sFormat, bArchivoBase);

                    // The parameter is turned into text and parsed again with DateTime.Parse, so
                    // that text must be readable under the current culture. A TipoDato F value is
                    // already a DateTime, and its ToString text is what gets parsed back.
                    sAnio = DateTime.Parse(ResultadoParametro(5).ToString()).ToString("yyyy");
                    sMes = DateTime.Parse(ResultadoParametro(5).ToString()).ToString("MM");

                    sLinea = new StringBuilder();
                    // First line: four comma-separated cells, AÑO, the year, MES and the month.
                    sLinea.Append("AÑO" + Separador + sAnio + Separador + "MES" + Separador + sMes);
                    if (bCterEspeciales)
                        sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                    prcHerramientas.EscribirLinea(sLinea, true, false, 0);

                    sLinea = new StringBuilder();
                    sLinea.Append("CEDULA" + Separador + "NOMBRE" + Separador + "CUENTA" + Separador + "TIPO CUENTA" + Separador + "COD. BANCO" + Separador + "DESC. BANCO" + Separador + "FORMA PAGO" + Separador + "VALOR NETO");
                    if (bCterEspeciales)
                        sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                    prcHerramientas.EscribirLinea(sLinea, true, false, 0);

                    // Created without a connection; it is attached to cnBD just before execution.
                    using (IDbCommand dr = Motor.CrearCommand())
                    {

                        // The cost-centre test is a prefix match: the parameter is joined with '%'
                        // through the engine's concatenation operator, so 01 matches 01, 0105 and
                        // 01X. The exists subquery keeps only rows whose scheme, origin and bank
                        // belong to the requested groups.
                        dr.CommandText = @" Select e.numdocumento, ev.empleado, lb.numcuenta, lb.tipocuenta, b.codbanco, b.banco, sum(s.sumaingresos - s.sumaegresos)
                                            from  sumingresosegresos_vicl s, liquidacionbase_tcl lb, vinculaciondet_tpp vd, empleado_tpp e, empleado_vipp ev, banco_th b 
                                            where s.codnomina=lb.codnomina
                                            and s.numvinculacion=lb.numvinculacion
                                            and vd.numvinculacion=lb.numvinculacion
                                            and vd.vinculaciondet=lb.vinculaciondet
                                            and e.codempleado=vd.codempleado
                                            and ev.codempleado=e.codempleado
                                            and b.codbanco=lb.codbanco
                                            and lb.codnomina=" + Motor.CrearParam(dr, "Liquidacion") + @"
                                            and vd.codcentrocosto like " + Motor.CrearParam(dr, "CentroCosto") + Motor.Sql.Concat() + @"'%'
                                            and exists( select 'X' from esquemagrupodet_tcl e,grupoprocedenciadet_tcl p,bancogrupodet_tcl bg
                                                        where e.codesquema=vd.codesquema
                                                        and p.codprocedencia=s.codprocedencia
                                                        and bg.codbanco=b.codbanco
                                                        and e.codesquemagrupo=" + Motor.CrearParam(dr, "Esquemas") + @"
                                                        and p.codgrupoprocedencia=" + Motor.CrearParam(dr, "Procedencias") + @" 
                                                        and bg.codbancogrupo=" + Motor.CrearParam(dr, "BancoGrupo") + @" 
                                                       )
                                            group by e.numdocumento, ev.empleado, lb.numcuenta, lb.tipocuenta, b.codbanco, b.banco";

                        Motor.ValorParam(dr, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(dr, "BancoGrupo", ResultadoParametro(1));
                        Motor.ValorParam(dr, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(dr, "Procedencias", ResultadoParametro(3));
                        Motor.ValorParam(dr, "CentroCosto", ResultadoParametro(4));
                        
                        // CommandTimeout is in seconds, so the query may run for up to 1000
                        // seconds before timing out.
                        dr.Connection = cnBD;
                        dr.CommandTimeout = 1000;
                        using (IDataReader rdr = dr.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                sLinea = new StringBuilder();
                                // A null account type becomes 0 before decoding. The Decode
                                // arguments pair A and 1 with Ahorros, C and 2 with Corriente and
                                // 0 with Personal sin cuenta, followed by a final Corriente.
                                sTipoCuenta = Funcion.Nvl(rdr, 3, "0").ToString();

                                sTipoCuenta = (String)Funcion.Decode(sTipoCuenta, "A", "Ahorros", "1", "Ahorros", "C", "Corriente", "2", "Corriente", "0", "Personal sin cuenta", "Corriente");
                                
                                sLinea.Append(rdr.GetValue(0) + Separador);
                                sLinea.Append(rdr.GetValue(1) + Separador);
                                sLinea.Append(rdr.GetValue(2) + Separador);
                                sLinea.Append(sTipoCuenta + Separador);
                                sLinea.Append(rdr.GetValue(4) + Separador);
                                sLinea.Append(rdr.GetValue(5) + Separador);
                                // The payment-form column is always the literal 3.
                                sLinea.Append("3" + Separador);
                                // Decimal.Truncate drops the fraction toward zero: 1234.99 is
                                // written as 1234 and -5.70 as -5.
                                sLinea.Append(Decimal.Truncate(rdr.GetDecimal(6)));
                                if (bCterEspeciales)
                                    sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
                                prcHerramientas.GenerarNodoGuia(rdr);
                                // Lines are written with line number 0, and the returned count is
                                // not kept.
                                prcHerramientas.EscribirLinea(sLinea, true, false, 0);
                            }
                        }
                    }

                
                    prcHerramientas.TerminarGeneracionArchivo();

                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // The exception is only stored as the error status text; it is neither logged nor
                // rethrown.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Must run before Ejecutar, which reads every parameter from the XML stored here.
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
        /// iIndex counts Param elements from 0. TipoDato F returns a DateTime parsed as yyyy/MM/dd;
        /// any other type returns the Valor text. A missing element gives a null node and then a
        /// NullReferenceException.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.LoadXml(sParamXML);
            //Node del documento
            XmlNode xDocNode = xDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xNodeParametro = xDocNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            decimal CodNodo = decimal.Parse(xNodeParametro.SelectSingleNode("Cod").InnerText);
            object oValor;
            string sTipoDato = xNodeParametro.SelectSingleNode("TipoDato").InnerText.ToString();

            if (sTipoDato == "F")
                oValor = DateTime.ParseExact(xNodeParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = xNodeParametro.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }

        #endregion
    }
}
