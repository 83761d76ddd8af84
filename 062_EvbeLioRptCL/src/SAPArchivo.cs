/*
 * Builds a fixed-width text file of summed payroll liquidation amounts for one payroll, scheme,
 * origin group and cost-centre prefix, and records the outcome on a report request. Inicializar
 * stores the request XML, the request id and two flags, then marks the request as in process.
 * Ejecutar reads its filters and layout from that XML through ResultadoParametro, runs one grouped
 * query and writes one line per result row through HerramientasReportes. When income minus
 * deductions is not zero, an NPAGO line with that net follows. The file is then stored against the
 * request and the request finished, while any exception in the try block sets it to Error with the
 * exception text.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Inicializar must run before Ejecutar, because the parameter XML and request id it stores
    /// feed every ResultadoParametro call and state change in Ejecutar.
    /// </summary>
    public class SAPArchivo : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using block in Ejecutar, so the finally block can check its state after
        /// the block ends.
        /// </summary>
        System.Data.IDbConnection cnBD;
        /// <summary>
        /// Replaced by a fresh instance in Inicializar before the request is marked in process.
        /// </summary>
        PeticionBD bdPeticion;
        /// <summary>
        /// Parsed again on every ResultadoParametro call, which happens seven times per Ejecutar
        /// run.
        /// </summary>
        string sParamXML = String.Empty;
        long CodPeticion;
        /// <summary>
        /// When true, each line passes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales;
        bool bArchivoBase;
        UtilHG Funcion;

        public SAPArchivo(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }

        /// <summary>
        /// The argument is ignored; this overload only forwards to Ejecutar().
        /// </summary>
        public void Ejecutar(Object o)
        {
            this.Ejecutar();
        }

        /// <summary>
        /// Exceptions inside the try block are recorded as an Error state with x.ToString(), and
        /// the Terminado state is set only after the file has been stored.
        /// </summary>
        public void Ejecutar()
        {
            String Arch = "SAPArchivo";	//nombre del reporte
            String ArchDes = "SAPArchivo";	//descripcion del reporte
            String valor = "";
            String iconnomina = "";
            String iconcodigo = "";
            System.Text.StringBuilder LineaTotal = new StringBuilder();
            int iFormato;
            decimal dValor;

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // File generation starts before the query runs and is ended by
                    // TerminarGeneracionArchivo after the last line.
                    prcHerramientas.inicializarGeneracionArchivo(Arch, ArchDes, bArchivoBase);


                    dValor = 0;
                    // Parameter 6 picks the layout, and only 1, 2 and 3 have branches below. A
                    // value that is not an integer makes int.Parse throw, which ends in the Error
                    // state.
                    iFormato = int.Parse(ResultadoParametro(6).ToString());



                    using (System.Data.IDbCommand cmd = Motor.CrearCommand())
                    {
                        cmd.CommandText =
                            " Select esquema, lb.codnomina, codconcepto, nit, dv, sum(valor) vlr, tipoconcepto "
                            + " from liquidacion_tcl l, liquidacionbase_tcl lb, vinculaciondet_tpp vd, terceros_tcl t, esquema_tcl e"
                            + " where lb.codnomina=l.codnomina and lb.numvinculacion=l.numvinculacion "
                            + " and vd.numvinculacion=lb.numvinculacion and vd.vinculaciondet=lb.vinculaciondet"
                            + " and t.codtercero(+)=l.codtercero and e.codesquema=vd.codesquema"
                            + " and l.tipoconcepto in('I','D') and l.codnomina=" + Motor.CrearParam(cmd, "Liquidacion")
                            + " and vd.codcentrocosto like " + Motor.CrearParam(cmd, "CentroCosto") + "||'%' "
                            + " and e.codesquema=" + Motor.CrearParam(cmd, "Esquema")
                            + " and exists( select 'x' from grupoprocedenciadet_tcl p where p.codprocedencia=l.codprocedencia "
                            + " and p.codgrupoprocedencia=" + Motor.CrearParam(cmd, "Procedencias") + " ) group by esquema, lb.codnomina, codconcepto, nit, dv, tipoconcepto  order by tipoconcepto desc,codconcepto,nit";
                        // Parameter positions in the XML are 0 payroll, 1 scheme, 2 origin group
                        // and 3 cost-centre prefix.
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "Esquema", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(3));
                        cmd.Connection = cnBD;

                        using (System.Data.IDataReader rd = cmd.ExecuteReader())
                        {
                            // Parameters 4 and 5 are read once and right-padded to 16 and 10
                            // characters for reuse on every line.
                            iconnomina = Funcion.RPad(ResultadoParametro(4).ToString(), 16, ' ');
                            iconcodigo = Funcion.RPad(ResultadoParametro(5).ToString(), 10, ' ');
                            while (rd.Read())
                            {
                                // The third-party field is nit followed by dv, padded to 16
                                // characters. If either value is null, the field is 16 blanks.
                                if (rd.IsDBNull(3) || rd.IsDBNull(4))
                                    valor = Funcion.RPad(" ", 16, ' ');
                                else
                                    valor = Funcion.RPad(rd.GetValue(3).ToString() + rd.GetValue(4).ToString(), 16, ' ');
                                // Example: rows I 1000, I 500 and D 300 leave dValor at 1200. Each
                                // amount is parsed from its text with decimal.Parse, which uses
                                // the current culture.
                                if (rd.GetValue(6).Equals("I"))
                                    dValor += decimal.Parse(rd.GetValue(5).ToString());
                                else
                                    dValor -= decimal.Parse(rd.GetValue(5).ToString());

                                // Formato Archivo 1
                                LineaTotal.Clear();
                                // When every value fits its padded width and the sign is one
                                // character, a format 1 line is 16+6+16+16+1+10 = 65 characters.
                                if (iFormato == 1)
                                {
                                    LineaTotal.Append(iconnomina);
                                    LineaTotal.Append(Funcion.RPad(rd.GetValue(2).ToString(), 6, ' '));
                                    LineaTotal.Append(valor);
                                    LineaTotal.Append(Funcion.LPad(rd.GetValue(5).ToString(), 16, ' '));
                                    LineaTotal.Append(Funcion.Decode(rd.GetValue(6), "D", "-", " "));
                                    LineaTotal.Append(rd.GetValue(6).ToString().Equals("I") ? iconcodigo : Funcion.RPad(" ", 10, ' '));
                                }

                                // Formato Archivo 2
                                if (iFormato == 2)
                                {
                                    LineaTotal.Append(iconnomina);
                                    LineaTotal.Append(Funcion.RPad(rd.GetValue(2).ToString(), 6, ' '));
                                    LineaTotal.Append(valor);
                                    LineaTotal.Append(Funcion.LPad(rd.GetValue(5).ToString(), 16, ' '));
                                    LineaTotal.Append(Funcion.Decode(rd.GetValue(6), "D", "-", " "));
                                    LineaTotal.Append(iconcodigo);
                                    LineaTotal.Append(Funcion.RPad(" ", 26, ' '));
                                }

                                // Formato Archivo 3
                                if (iFormato == 3)
                                {
                                    LineaTotal.Append(iconnomina);
                                    // Format 3 differs from format 1 only in its 10-character
                                    // concept column.
                                    LineaTotal.Append(Funcion.RPad(rd.GetValue(2).ToString(), 10, ' '));
                                    LineaTotal.Append(valor);
                                    LineaTotal.Append(Funcion.LPad(rd.GetValue(5).ToString(), 16, ' '));
                                    LineaTotal.Append(Funcion.Decode(rd.GetValue(6), "D", "-", " "));
                                    LineaTotal.Append(rd.GetValue(6).ToString().Equals("I") ? iconcodigo : Funcion.RPad(" ", 10, ' '));
                                }

                                // The helper returns a builder that replaces LineaTotal, so later
                                // Clear calls act on that returned instance.
                                if (bCterEspeciales)
                                    LineaTotal = prcHerramientas.ReemplazarCaracteresEspeciales(LineaTotal);
                                // The guide node is built from the reader's current row, so it is
                                // made for query rows only and never for the NPAGO line.
                                prcHerramientas.GenerarNodoGuia(rd);
                                prcHerramientas.EscribirLinea(LineaTotal, true, false, 0);

                            }
                            // Skipped when income and deductions cancel exactly. In the example
                            // above, the line carries 1200.
                            if (dValor != 0)
                            {
                                LineaTotal.Clear();

                                // Formato Archivo 1 y 3
                                if (iFormato == 1 || iFormato == 3)
                                {
                                    LineaTotal.Append(iconnomina);
                                    // NPAGO is padded to the width of the chosen format's concept
                                    // column: 10 for format 3 and 6 for format 1.
                                    LineaTotal.Append(Funcion.RPad("NPAGO", iFormato == 3 ? 10 : 6, ' '));
                                    LineaTotal.Append(Funcion.RPad(" ", 16, ' '));
                                    // A negative net keeps its own minus sign from ToString inside
                                    // the amount field, ahead of the fixed '-' column.
                                    LineaTotal.Append(Funcion.LPad(dValor.ToString(), 16, ' '));
                                    LineaTotal.Append("-");
                                    LineaTotal.Append(Funcion.RPad(" ", 10, ' '));
                                }

                                // Formato Archivo 2
                                if (iFormato == 2)
                                {
                                    LineaTotal.Append(iconnomina);
                                    LineaTotal.Append("NPAGO ");
                                    LineaTotal.Append(Funcion.RPad(" ", 16, ' '));
                                    LineaTotal.Append(Funcion.LPad(dValor.ToString(), 16, ' '));
                                    LineaTotal.Append("-");
                                    LineaTotal.Append(iconcodigo);
                                    LineaTotal.Append(Funcion.RPad(" ", 26, ' '));
                                }

                                if (bCterEspeciales)
                                    LineaTotal = prcHerramientas.ReemplazarCaracteresEspeciales(LineaTotal);
                                prcHerramientas.EscribirLinea(LineaTotal, true, false, 0);
                            }
                        }
                    }
                    // The file must be ended before InsertarArchivoPlano stores it as TXT for the
                    // request, and Terminado is set only after both succeed.
                    prcHerramientas.TerminarGeneracionArchivo();
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    //Cambiamos el estado de la Petición
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception x)
            {
                //En caso de error dejamos el estado en E
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, x.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Stores the values Ejecutar needs and at once marks the request as in process with the
        /// text Iniciando....
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Returns the Valor of the Param at zero-based position iIndex under
        /// PeticionReporte/Params, as a DateTime when TipoDato is F and as the raw text otherwise.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object resultado;
            String TipoDato;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sParamXML);
            XmlNode rootNode = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode paramsNode = rootNode.SelectSingleNode("Params");
            // An index past the last Param gives a null node, and the next line then throws a
            // NullReferenceException.
            XmlNode param = paramsNode.SelectNodes("Param")[iIndex];
            iCod = Decimal.Parse(param.SelectSingleNode("Cod").InnerText);
            TipoDato = param.SelectSingleNode("TipoDato").InnerText.ToString();
            switch (TipoDato)
            {
                case "F":
                    // With a null provider the current culture applies, and '/' in the pattern
                    // stands for that culture's date separator.
                    resultado = DateTime.ParseExact(param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
                    break;
                default:
                    resultado = param.SelectSingleNode("Valor").InnerText.ToString();
                    break;
            }
            return resultado;
        }
    }   
}
