/*
 * Builds a fixed-width text file of summed payroll liquidation amounts for one payroll, position
 * type, origin group and cost-centre prefix, and records the outcome on a report request.
 * Inicializar stores the request XML, the request id and two flags, then marks the request as in
 * process. Ejecutar reads filters and a layout number from the XML through ResultadoParametro and
 * writes one line per grouped row in layout 1 or 2. When income minus deductions is not zero, an
 * NPAGO line with that net follows. On success the file is stored as TXT and the request finished,
 * and any exception in the try block sets it to Error with the exception text.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Inicializar must run first, because it supplies the XML and request id that Ejecutar and
    /// ResultadoParametro rely on.
    /// </summary>
    public class SAPArchivoCargoTipo : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using block in Ejecutar, so the finally block can check whether it is
        /// still open.
        /// </summary>
        System.Data.IDbConnection cnBD;
        PeticionBD bdPeticion;
        /// <summary>
        /// Parsed again on every ResultadoParametro call, which happens seven times per run.
        /// </summary>
        string sParamXML = String.Empty;
        long CodPeticion;
        /// <summary>
        /// When true, each line passes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales;
        bool bArchivoBase;
        UtilHG Funcion;

        public SAPArchivoCargoTipo(Motor MotorBD) : base(MotorBD)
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
        /// The Terminado state is set only after the file has been ended and stored. Exceptions
        /// inside the try block become an Error state carrying x.ToString().
        /// </summary>
        public void Ejecutar()
        {
            String Arch = "SAPArchivoCargoTipo";	//nombre del reporte
            String ArchDes = "SAPArchivoCargoTipo";	//descripcion del reporte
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
                    // Parameter 6 picks the layout, and only 1 and 2 have branches below. A value
                    // that is not an integer makes int.Parse throw, which ends in the Error state.
                    iFormato = int.Parse(ResultadoParametro(6).ToString());



                    using (System.Data.IDbCommand cmd = Motor.CrearCommand())
                    {
                        // The effective position type is CodCargoTipoEncargo when the link has a
                        // CodEncargo, and CodCargoTipo otherwise. A parameter value of '9' matches
                        // every type. NombreParam reuses the CargoTipo parameter created just
                        // before, so one bound value serves both tests. Motor.Sql.Concat()
                        // supplies the engine's concatenation operator for the prefix match. The
                        // left join keeps lines with no third party, with a null nit and dv.
                        cmd.CommandText =
                            "Select codcargotipo, lb.codnomina, codconcepto, nit, dv, sum(valor) vlr, tipoconcepto "
                            + " from liquidacion_tcl l left join terceros_tcl t on t.codtercero = l.codtercero, liquidacionbase_tcl lb"
                            + ", vinculaciondet_tpp vd, VinculacionCargoEmpresa_vipp vc"
                            + " where  lb.codnomina=l.codnomina and lb.numvinculacion=l.numvinculacion"
                            + " and vd.numvinculacion=lb.numvinculacion and vd.vinculaciondet=lb.vinculaciondet "
                            + " AND vc.NumVinculacion = vd.NumVinculacion AND vc.VinculacionDet = vd.VinculacionDet"
                            + " and (CASE WHEN vc.CodEncargo is null THEN vc.CodCargoTipo ELSE vc.CodCargoTipoEncargo END"
                            + " = " + Motor.CrearParam(cmd, "CargoTipo")
                            + " OR " + Motor.NombreParam("CargoTipo") + " = '9')"
                            + " and l.tipoconcepto in('I','D') and l.codnomina= " + Motor.CrearParam(cmd, "Liquidacion")
                            + " and vd.codcentrocosto like " + Motor.CrearParam(cmd, "CentroCosto") + Motor.Sql.Concat() + "'%' "
                            + " and exists(  "
                            + " select 'x' from grupoprocedenciadet_tcl p "
                            + " where p.codprocedencia=l.codprocedencia "
                            + " and p.codgrupoprocedencia= " + Motor.CrearParam(cmd, "Procedencias")
                           + ") GROUP BY codcargotipo, lb.codnomina, codconcepto, nit, dv, tipoconcepto"
                            + " order by tipoconcepto desc,codconcepto,nit";
                        // Parameter positions are 0 payroll, 1 position type, 2 origin group and 3
                        // cost-centre prefix.
                        Motor.ValorParam(cmd, "Liquidacion", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "CargoTipo", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(3));
                        cmd.Connection = cnBD;

                        using (System.Data.IDataReader rd = cmd.ExecuteReader())
                        {
                            // Parameters 4 and 5 are read once and right-padded to 16 and 10
                            // characters for every line.
                            iconnomina = Funcion.RPad(ResultadoParametro(4).ToString(), 16, ' ');
                            iconcodigo = Funcion.RPad(ResultadoParametro(5).ToString(), 10, ' ');
                            while (rd.Read())
                            {
                                // The third-party field is nit then dv, padded to 16 characters,
                                // or 16 blanks if either value is null.
                                if (rd.IsDBNull(3) || rd.IsDBNull(4))
                                    valor = Funcion.RPad(" ", 16, ' ');
                                else
                                    valor = Funcion.RPad(rd.GetValue(3).ToString() + rd.GetValue(4).ToString(), 16, ' ');
                                // Example: rows I 800 and D 200 leave dValor at 600. Each amount
                                // is parsed from its text with decimal.Parse in the current
                                // culture.
                                if (rd.GetValue(6).Equals("I"))
                                    dValor += decimal.Parse(rd.GetValue(5).ToString());
                                else
                                    dValor -= decimal.Parse(rd.GetValue(5).ToString());

                                // Formato Archivo 1
                                LineaTotal.Clear();
                                // When every value fits its padded width, a layout 1 line is
                                // 16+6+16+16+1+10 = 65 characters.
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
                                    // Layout 2 puts the code on every row and then adds 26
                                    // trailing blanks.
                                    LineaTotal.Append(iconnomina);
                                    LineaTotal.Append(Funcion.RPad(rd.GetValue(2).ToString(), 6, ' '));
                                    LineaTotal.Append(valor);
                                    LineaTotal.Append(Funcion.LPad(rd.GetValue(5).ToString(), 16, ' '));
                                    LineaTotal.Append(Funcion.Decode(rd.GetValue(6), "D", "-", " "));
                                    LineaTotal.Append(iconcodigo);
                                    LineaTotal.Append(Funcion.RPad(" ", 26, ' '));
                                }

                                // The helper returns a builder that replaces lineaTotal, so later
                                // Clear calls act on that returned instance.
                                if (bCterEspeciales)
                                    LineaTotal = prcHerramientas.ReemplazarCaracteresEspeciales(LineaTotal);
                                // The guide node comes from the reader's current row, so it is
                                // made for query rows only and not for the NPAGO line.
                                prcHerramientas.GenerarNodoGuia(rd);
                                prcHerramientas.EscribirLinea(LineaTotal, true, false, 0);

                            }
                            // Skipped when income and deductions cancel exactly. In the example
                            // above, the line carries 600.
                            if (dValor != 0)
                            {
                                LineaTotal.Clear();

                                // Formato Archivo 1
                                if (iFormato == 1)
                                {
                                    LineaTotal.Append(iconnomina);
                                    // The six-character literal fills the six-character concept
                                    // column of both layouts.
                                    LineaTotal.Append("NPAGO ");
                                    LineaTotal.Append(Funcion.RPad(" ", 16, ' '));
                                    // A negative net keeps its own minus sign from ToString, ahead
                                    // of the fixed '-' column.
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
                    // request.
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
            // Cod must parse as a decimal, or the call throws.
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
