/*
 * Builds a fixed-width bank payment text file for one payroll run. A single grouped query returns
 * net pay per employee and bank account, and each row becomes one line passed to the report
 * helper. Inicializar must run before Ejecutar, because it stores the parameter XML, request code
 * and flags that Ejecutar reads. ResultadoParametro takes the query filter values from that XML by
 * position. Success marks the request Terminado; any exception is logged and marks it Error with
 * the exception text.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Text;
using System.Data;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    public class FiduciariaArchivo : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private ReporteBD bdReporte;
        private PeticionBD bdPeticion;
        private UtilHG funcion;

        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;

        /// <summary>
        /// Creates the report helper, request store and padding utility; Inicializar later replaces
        /// bdPeticion with a new instance.
        /// </summary>
        public FiduciariaArchivo(Motor MotorBD): base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            funcion = new UtilHG();
        }
        /// <summary>
        /// The argument is ignored; this overload only runs the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        public void Ejecutar()
        {
            string vSM = "FiduciariaArchivo";
            string vModulo = "Fiduciaria";

            try
            {
                // The connection is kept in the cnBD field so the finally block can also close it
                // if it is still open.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // The output file must be started before any line is written;
                    // TerminarGeneracionArchivo closes it after the loop.
                    prcHerramientas.inicializarGeneracionArchivo(vSM,vModulo,bArchivoBase);

                    StringBuilder pLinea;
                    using (IDbCommand cmdReporte = Motor.CrearCommand())
                    {
                        // Neto sums truncated income minus expenses, grouped per document, name,
                        // bank, account type, account and payroll. Bank code 13 is excluded, and a
                        // null CodACH becomes 0. TipoCuenta maps 'C' or '2' to 22 and 'A' or '1'
                        // to 32; any other value gives 22.
                        cmdReporte.CommandText = 
                            " Select Emp.NumDocumento, sum(trunc(SIE.SumaIngresos-SIE.SumaEgresos)) Neto, "+
                            " trim(Emp.Apellido1) || ' ' || trim(Emp.Apellido2) || ' ' || trim(Emp.Nombre1) || ' ' || trim(Emp.Nombre2) Empleado, "+
                            " nvl(Ban.CodACH,0) CodACH, decode(LBa.TipoCuenta,'C','22','A','32','2','22','1','32','22') TipoCuenta, "+
                            " LBa.NumCuenta, LBa.CodNomina "+
                            " From LiquidacionBase_TCL LBa, SumaIngresosEgresos_VICL SIE, Empleado_TPP Emp, Banco_TH Ban "+
                            " Where LBa.NumVinculacion = SIE.NumVinculacion "+
                            " And LBa.CodNomina = SIE.CodNomina "+
                            " And Emp.CodEmpleado = SIE.CodEmpleado "+
                            " And Ban.CodBanco = LBa.CodBanco "+
                            " And Ban.CodBanco <> 13 "+
                            " And LBa.CodNomina ="+ Motor.CrearParam(cmdReporte, "Liquidacion") +
                            " And Exists ( Select * "+
                            " From EsquemaGrupoDet_TCL EGD "+
                            " Where EGD.CodEsquema = SIE.CodEsquema "+
                            " And EGD.CodEsquemaGrupo =" + Motor.CrearParam(cmdReporte, "Esquemas") + " ) "+
                            " And Exists ( Select * "+
                            " From GrupoProcedenciaDet_TCL GPD "+
                            " Where GPD.CodProcedencia = SIE.CodProcedencia "+
                            " And GPD.CodGrupoProcedencia =" + Motor.CrearParam(cmdReporte, "Procedencias") + " ) "+
                            " Group by Emp.NumDocumento, trim(Apellido1) || ' ' || trim(Apellido2) || ' ' || trim(Nombre1) || ' ' || trim(Nombre2), "+
                            " Ban.CodACH, LBa.TipoCuenta, LBa.NumCuenta, LBa.CodNomina";

                        // Params are read by position: the first Param fills Esquemas, the second
                        // Procedencias and the third Liquidacion, so the XML order must match.
                        Motor.ValorParam(cmdReporte,"Esquemas", ResultadoParametro(0));
                        Motor.ValorParam(cmdReporte,"Procedencias", ResultadoParametro(1));
                        Motor.ValorParam(cmdReporte,"Liquidacion", ResultadoParametro(2));

                        cmdReporte.Connection = cnBD;

                        using (IDataReader dataReader = cmdReporte.ExecuteReader())
                        {
                            while (dataReader.Read())
                            {
                                pLinea = new StringBuilder();
                                pLinea.Append(funcion.RPad(dataReader["NumDocumento"].ToString().Trim(), 16, ' '));
                                // Net is right-aligned in 10 characters with leading zeros; for
                                // example, 1500000 becomes 0001500000.
                                pLinea.Append(funcion.LPad(dataReader["Neto"].ToString(), 10, '0'));
                                // The name is padded to 22 and then cut to 22, so longer names are
                                // truncated. The constant 00001 follows it.
                                pLinea.Append(funcion.RPad(dataReader["Empleado"].ToString(), 22, ' ').Substring(0, 22) + "00001");
                                pLinea.Append(funcion.LPad(dataReader["CodACH"].ToString(), 4, '0'));
                                pLinea.Append(dataReader["TipoCuenta"]);
                                // The account is left-aligned in 17 characters and followed by a
                                // constant V.
                                pLinea.Append(funcion.RPad(dataReader["NumCuenta"].ToString(), 17, ' ') + "V");
                                // Only the first six characters of CodNomina are used. A value
                                // shorter than six throws, which ends the whole run in the Error
                                // branch. The text is right-aligned in 80 characters.
                                pLinea.Append(funcion.LPad("Pago Nomina "+ dataReader["CodNomina"].ToString().Substring(0,6), 80, ' ') + "  ");
                                //con CterEspeciales
                                if (bCterEspeciales)
                                    pLinea = prcHerramientas.ReemplazarCaracteresEspeciales(pLinea);
                                prcHerramientas.GenerarNodoGuia(dataReader);
                                // Position 0 is passed for every line, and the returned position
                                // is not kept.
                                prcHerramientas.EscribirLinea(pLinea, true, false, 0);
                            }
                        }
                    }
                    // Order matters here: close the file, store it as TXT for the request, then
                    // mark the request finished.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

            /// <summary>
            /// Stays empty until Inicializar runs; ResultadoParametro cannot parse it before then.
            /// </summary>
            private string sParamXML = "";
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
            /// Reloads the whole XML on each call and takes the Param at iIndex under
            /// PeticionReporte/Params. TipoDato F parses Valor as yyyy/MM/dd into a DateTime; any
            /// other type returns Valor as text. An index with no Param throws.
            /// </summary>
            private object ResultadoParametro(int iIndex)
            {
                decimal Codigo = 0;
                object Resultado = null;
                string Tipo = null;

                XmlDocument parametros = new XmlDocument();
                parametros.LoadXml(this.sParamXML);
                XmlNode parametrosXml = parametros.GetElementsByTagName("PeticionReporte")[0];

                XmlNode parametroXml = parametrosXml.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

                Codigo = decimal.Parse(parametroXml.SelectSingleNode("Cod").InnerText);
                Tipo = parametroXml.SelectSingleNode("TipoDato").InnerText.ToString();

                if (Tipo == "F")
                    Resultado = DateTime.ParseExact(parametroXml.SelectSingleNode("Valor").InnerText,"yyyy/MM/dd",null);
                else
                    Resultado = parametroXml.SelectSingleNode("Valor").InnerText.ToString();

                return Resultado;
            }
    }
}
