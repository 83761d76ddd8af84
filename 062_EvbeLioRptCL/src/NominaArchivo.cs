/*
 * Exports payroll liquidation detail as a tab-separated file with a header line and one line per
 * employee and concept. The result is stored as text or converted to XLSX, depending on the
 * Formato of the deserialized request. The query from CreateQuery runs twice, on two connections:
 * drDatos produces the lines while dr2 stays one row ahead, so the TOTAL field is written only on
 * the last line of each employee. Inicializar must run before Ejecutar to supply the request XML,
 * the PeticionReporte built from it and the flags. Every stage reports progress through
 * PeticionBD.
 */
using System;
using System.Text;
using System.Data;
using System.Xml;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    using HG = EVROLIN.HG;
    //Generacion de Archivo Plano Nomina

    public class NominaArchivo : BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
        /// <summary>
        /// Holds the output file across inicializarGeneracionArchivo, the EscribirLinea calls,
        /// TerminarGeneracionArchivo and the final insertion.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        /// <summary>
        /// Serves only the look-ahead reader dr2, so that reader stays open alongside drDatos,
        /// which runs on cnBD.
        /// </summary>
        private IDbConnection cnBD2;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private HG.BD.UtilRptBD Util;
        /// <summary>
        /// Set in Inicializar. Its Formato chooses between XLSX and plain text output, so Ejecutar
        /// needs Inicializar to have run first.
        /// </summary>
        private PeticionReporte oPeticionReporte;
        private long CodPeticion;
        private bool bCterEspeciales;
        private bool bArchivoBase;

        private string sParamXML = "";

        public NominaArchivo(Motor MotorBD) : base(MotorBD)
        {

            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);

            Funcion = new UtilHG();

            Util = new EVROLIN.HG.BD.UtilRptBD(Motor);
        }  
        
        /// <summary>
        /// Metodo que ejecuta la generacion de archivo plano
        /// </summary>
        #region Ejecutar
        public void Ejecutar(object o)
        {
            // The argument is not used; this overload just runs the parameterless Ejecutar.
            Ejecutar();
        }

        public void Ejecutar()
        {
            string ModuloCodigo = "NominaArchivo";
            string ModuloClase = "NominaArchivo";

            // Counts rows read, only so progress can be reported on the first row and every 500th
            // row.
            decimal NumeroIngreso = 0;
            int Nomina = 0;

            StringBuilder linea = new StringBuilder();
            // Tab separator. It is turned back into a char for TextToExcel, so it must stay
            // exactly one character.
            string sSeparador = '\t'.ToString();

            // Text of the current row's value columns. Ingreso, Egreso and Neto are cleared after
            // every line, so a value never carries over into the next line.
            string Ingreso = "";
            string Egreso = "";
            string Neto = "";
            string BaseLiquidacion = "";
            string Total = "";

            string formato = "yyMMdd";

            string SalidaArchivo;

            try
            {

                // Read inside the try, so a missing request object or Formato ends in the catch
                // and the Error state.
                SalidaArchivo = oPeticionReporte.Formato;

                // Both connections open before the two readers start; cnBD2 only runs the second
                // copy of the query.
                using (cnBD2 = Motor.CrearConnection())
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    cnBD2.Open();

                    //Inicializar la Generacion de Archivo Plano
                    prcHerramientas.inicializarGeneracionArchivo(ModuloCodigo, ModuloClase, bArchivoBase);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle");

                    IDbCommand cmdTransacion = Motor.CrearCommand(cnBD);
                    // CreateQuery sets the text and binds the parameters on the command it
                    // receives. Each command needs its own call because its parameters belong to
                    // that command.
                    cmdTransacion = CreateQuery(cmdTransacion);
                    IDbCommand cmd2 = Motor.CrearCommand(cnBD2);
                    cmd2 = CreateQuery(cmd2);

                    // Both commands get a 60-second timeout.
                    cmdTransacion.CommandTimeout = 60;
                    cmd2.CommandTimeout = 60;
                    // dr2 is read once before the loop, so from here on it sits one row ahead:
                    // while drDatos is on row k, the Read inside the loop moves dr2 to row k+1.
                    IDataReader dr2 = cmd2.ExecuteReader();
                    dr2.Read();

                    using (IDataReader drDatos = cmdTransacion.ExecuteReader())
                    {
                        //Construir Encabezado
                        linea.Clear();
                        // When configuration 6377 reads 'S', CODNOMINA and FECHA are added as
                        // leading columns. The detail loop reads the same setting, so the lines
                        // stay aligned with the header.
                        if (Motor.LeerConfiguracion(6377, "N") == "S")
                        {
                            linea.Append("CODNOMINA" + sSeparador);
                            linea.Append("FECHA" + sSeparador);
                        }
                        linea.Append("CODEMPLEADO" + sSeparador);
                        linea.Append("NUMDOCUMENTO" + sSeparador);
                        linea.Append("EMPLEADO" + sSeparador);
                        linea.Append("CODCARGO" + sSeparador);
                        linea.Append("GRADO" + sSeparador);
                        linea.Append("CARGO" + sSeparador);
                        linea.Append("CODCENTROCOSTO" + sSeparador);
                        linea.Append("CENTROCOSTO" + sSeparador);
                        linea.Append("CODCONCEPTO" + sSeparador);
                        linea.Append("CONCEPTO" + sSeparador);
                        // Under VALORBASE each line carries column 12 (L.VALORBASE). Under
                        // UNIDADES it carries column 14, the result of
                        // ConceptoRefNominaArchivo_FRCL.
                        linea.Append("VALORBASE" + sSeparador);
                        linea.Append("UNIDADES" + sSeparador);
                        linea.Append("INGRESOS" + sSeparador);
                        linea.Append("EGRESOS" + sSeparador);
                        linea.Append("TOTAL");

                        if (bCterEspeciales)
                            linea = prcHerramientas.ReemplazarCaracteresEspeciales(linea);

                        // GenerarNodoGuia gets the reader before its first Read, for the header
                        // line.
                        prcHerramientas.GenerarNodoGuia(drDatos);
                        // Lines are written with a count of 0, and the returned value is not kept.
                        prcHerramientas.EscribirLinea(linea, true, false, 0);

                        while (drDatos.Read())
                        {
                            NumeroIngreso++;
                            Nomina++;
                            if (NumeroIngreso == 1 || NumeroIngreso % 500 == 0)                                   
                                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila No: " + NumeroIngreso.ToString());

                            // Column 8 is the query's TipoConcepto code, 1 for 'I' and 2 for 'D';
                            // the query keeps only those. Each line therefore fills either
                            // INGRESOS or EGRESOS with column 11 rounded to two decimals, e.g.
                            // 1234.567 becomes "1234.57". decimal.Round rounds midpoints to even,
                            // so 0.125 becomes "0.12".
                            switch (int.Parse(drDatos.GetValue(8).ToString()))
                            {
                                case 1:
                                    Ingreso = Convert.ToString(decimal.Round(drDatos.GetDecimal(11), 2));
                                    break;
                                case 2:
                                    Egreso = Convert.ToString(decimal.Round(drDatos.GetDecimal(11), 2));
                                    break;
                                case 3:
                                    Neto = drDatos.GetValue(11).ToString();
                                    break;
                            }

                            // A null base gives an empty field instead of a number.
                            if (!drDatos.IsDBNull(12))
                                BaseLiquidacion = Convert.ToString(decimal.Round(drDatos.GetDecimal(12), 2));
                            else
                                BaseLiquidacion = "";

                            // Column 13 is the employee total from the IE subquery: SUMAINGRESOS
                            // minus SUMAEGRESOS for that employee in this payroll, limited to the
                            // same scheme and origin groups. It repeats on every row of the
                            // employee.
                            Total = Convert.ToString(decimal.Round(drDatos.GetDecimal(13), 2));

                            //Construir Detalle
                            linea.Clear();
                            if (Motor.LeerConfiguracion(6377, "N") == "S")
                            {
                                linea.Append(drDatos.GetValue(15).ToString() + sSeparador);
                                // The date goes through its text form and DateTime.Parse, which
                                // uses the current culture, before it is written as yyyy-MM-dd.
                                linea.Append(DateTime.Parse(drDatos.GetValue(16).ToString()).ToString("yyyy-MM-dd") + sSeparador);
                            }
                            // Keeps this row's employee code for the comparison with the row dr2
                            // reads next.
                            string nro = drDatos.GetValue(0).ToString();
                            linea.Append(drDatos.GetValue(0).ToString() + sSeparador);                                  //CODEMPLEADO
                            linea.Append(drDatos.GetValue(1).ToString() + sSeparador);                                  //NUMDOCUMENTO
                            linea.Append(drDatos.GetValue(2).ToString() + sSeparador);                                  //EMPLEADO
                            linea.Append(drDatos.GetValue(3).ToString() + sSeparador);                                  //CODCARGO
                            linea.Append(drDatos.GetValue(4).ToString() + sSeparador);                                  //GRADOCARGO
                            linea.Append(drDatos.GetValue(5).ToString() + sSeparador);                                  //CARGO
                            linea.Append(drDatos.GetValue(6).ToString() + sSeparador);                                  //CODCENTROCOSTO
                            linea.Append(drDatos.GetValue(7).ToString() + sSeparador);                                  //CENTROCOSTO
                            linea.Append(drDatos.GetValue(9).ToString() + sSeparador);                                  //CODCONCEPTO
                            linea.Append(drDatos.GetValue(10).ToString() + sSeparador);                                 //CONCEPTO
                            linea.Append(BaseLiquidacion + sSeparador);                                                 //BASELIQUIDACION
                            linea.Append(drDatos.GetValue(14).ToString() + sSeparador);                                 //VALORREFERENCIA
                            linea.Append(Ingreso + sSeparador);                                                         //INGRESOS                   
                            linea.Append(Egreso + sSeparador);                                                          //EGRESOS

                            bool sb = dr2.Read();

                            // The total is appended when the next row belongs to another employee
                            // or when there is no next row. For example, with rows A, A, B the
                            // first A line has no TOTAL, and the second A line and the B line
                            // carry it. Lines without it end with the separator after EGRESOS.
                            // This depends on both readers returning rows in the same order, which
                            // the query sorts by EV.CODEMPLEADO first.
                            if (sb)
                            {
                                string acb = dr2.GetValue(0).ToString();
                                if (nro != acb)
                                {
                                    linea.Append(Total);                                                                    //TOTAL
                                }
                            }
                            else
                            {
                                linea.Append(Total); 
                            }

                            if (bCterEspeciales)
                                linea = prcHerramientas.ReemplazarCaracteresEspeciales(linea);

                            prcHerramientas.GenerarNodoGuia(drDatos);
                            // Detail lines, like the header, are written with a count of 0.
                            prcHerramientas.EscribirLinea(linea, true, false, 0);

                            Ingreso = "";
                            Egreso = "";
                            Neto = "";

                        }

                        // Generation is terminated before the file is stored, and Terminado is set
                        // only after storing.
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                        prcHerramientas.TerminarGeneracionArchivo();
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                        
                        // ToUpper makes the check case-insensitive, so "xlsx" also picks Excel.
                        // TextToExcel receives the tab as separator, and its result is passed to
                        // InsertarArchivo. Any other Formato stores the text with the extension
                        // "txt".
                        if (SalidaArchivo.ToUpper() == "XLSX")
                        {
                            char R = char.Parse(sSeparador);
                            string Excel = prcHerramientas.TextToExcel(R, "NominaArchivo", "Datos");
                            prcHerramientas.InsertarArchivo(bArchivoBase, CodPeticion, Excel);
                        }
                        else
                        {
                            prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt");
                        }

                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                // ex.ToString() stores the full exception text, stack trace included, as the
                // status message.
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes both connections when open; the using blocks also dispose them.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
                if (cnBD2.State == ConnectionState.Open) cnBD2.Close();
            }
        }
        #endregion

        /// <summary>
        /// Inicializa el Objeto
        /// </summary>
        /// <param name="ParamXML"></param>
        #region Inicializar
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;

            // These fields, not the parameters, are what Ejecutar reads.
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            bdPeticion = new PeticionBD(Motor);
            // The same XML is also deserialized into PeticionReporte, which Ejecutar reads for
            // Formato.
            oPeticionReporte = (PeticionReporte)Xml.Deserializar(typeof(PeticionReporte), ParamXML);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        #endregion
        /// <summary>
        /// Obtiene los valores de  un parametro (posicion del parametro)
        /// </summary>
        /// <param name="iIndex"></param>
        /// <returns></returns>
        #region ResultadoParametro
        private object ResultadoParametro(int iIndex)
        {
            decimal CodParametro;
            object ValorParametro;
            string TipoParametro;
            XmlDocument doc = new XmlDocument();

            // The request XML is parsed again on every call; CreateQuery makes seven calls per
            // command.
            doc.LoadXml(sParamXML);

            XmlNode PeticionReporte = doc.GetElementsByTagName("PeticionReporte")[0];
            // Position iIndex is zero-based among the Param children of Params. An index past the
            // end yields null, and the next line then throws.
            XmlNode Params = PeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            CodParametro = decimal.Parse(Params.SelectSingleNode("Cod").InnerText);
            TipoParametro = Params.SelectSingleNode("TipoDato").InnerText.ToString();
            // 'F' values must match "yyyy/MM/dd" exactly; every other type is returned as the raw
            // text of Valor.
            if (TipoParametro == "F")
                ValorParametro = System.DateTime.ParseExact(Params.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                ValorParametro = Params.SelectSingleNode("Valor").InnerText.ToString();


            return ValorParametro;
        }
        #endregion  
        /// <summary>
        /// Metodo que crea el SQL a consultar
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        #region CreateQuery
        private IDbCommand CreateQuery(IDbCommand command)
        {
            //Construir la consulta
            command.CommandText = "select EV.CODEMPLEADO,  EV.NUMDOCUMENTO, EV.EMPLEADO, "
                                + "case when VD.CODENCARGO is null then VD.CODCARGOEMPRESA else VD.CODENCARGO end CODCARGO, "
                                + " case when VD.GRADOENCARGO is null then case when " + Motor.Sql.Owner() + "CONFIGURACION_FRH(6265) = 'S' then (SELECT G.CODALTERNO FROM GRADO_TPP G WHERE G.CODGRADO =  VD.GRADO) ELSE VD.GRADO END " +
                                " else case when " + Motor.Sql.Owner() + "CONFIGURACION_FRH(6265) = 'S' then (SELECT G.CODALTERNO FROM GRADO_TPP G WHERE G.CODGRADO =  VD.GRADOENCARGO) ELSE VD.GRADOENCARGO end end GRADO, "
                                + " C.CARGO, VD.CODCENTROCOSTO, CC.CENTROCOSTO, "
                                + " (CASE L.TIPOCONCEPTO WHEN  'I' THEN 1 WHEN 'D' THEN 2 when 'N' then 3 END) TipoConcepto, L.CODCONCEPTO, CN.CONCEPTO, "
                                + " SUM(L.VALOR), L.VALORBASE, IE.Total, "
                                + Motor.Sql.Owner() + "ConceptoRefNominaArchivo_FRCL(L.NUMVINCULACION, " + Motor.CrearParam(command, "Liquidacion") + ", " + Motor.CrearParam(command, "Procedencias") + ", L.CODCONCEPTO) ,L.CODNOMINA, L.Fecha "
                                + " from LIQUIDACION_TCL L,EMPLEADO_VIPP EV,CONCEPTO_TCL CN,CENTROCOSTO_TPP CC,VINCULACIONDET_TPP VD, CARGOEMPRESA_TPP CEM, CARGO_TPP C, "
                                + " (SELECT SIE.CODEMPLEADO, SUM((SIE.SUMAINGRESOS - SIE.SUMAEGRESOS)) total "
                                + " FROM SUMAINGRESOSEGRESOS_VICL SIE "
                                + " WHERE SIE.CODNOMINA = " + Motor.NombreParam("Liquidacion")
                                + " AND EXISTS "
                                + " (SELECT 'X' "
                                + " FROM ESQUEMAGRUPODET_TCL EG, GRUPOPROCEDENCIADET_TCL GP "
                                + " WHERE EG.CODESQUEMA       =SIE.CODESQUEMA "
                                + " AND GP.CODPROCEDENCIA     =SIE.CODPROCEDENCIA "
                                + " AND EG.CODESQUEMAGRUPO    = " + Motor.CrearParam(command, "Esquemas") + " AND GP.CODGRUPOPROCEDENCIA= " + Motor.NombreParam("Procedencias") + " ) "
                                + " GROUP BY SIE.CODEMPLEADO "
                                + " )IE "
                                + " where VD.CODEMPLEADO = EV.CODEMPLEADO "
                                + " and CN.CODCONCEPTO = L.CODCONCEPTO  "
                                + " and CC.CODCENTROCOSTO = VD.CODCENTROCOSTO "
                                + " and VD.NUMVINCULACION = L.NUMVINCULACION  "
                                + " and VD.VINCULACIONDET = L.VINCULACIONDET "
                                + " and L.TIPOCONCEPTO in ('I','D') "
                                + " and VD.TIPOREG in (1,2) "
                                + " and CEM.CODCARGOEMPRESA =  (case when VD.CODENCARGO is null then VD.CODCARGOEMPRESA else VD.CODENCARGO end)  "
                                + " and C.CODCARGO = CEM.CODCARGO "
                                + " and (C.CODCARGOTIPO =  " + Motor.CrearParam(command, "CargoTipo") + " or " + Motor.NombreParam("CargoTipo") + " =9) "
                                + " and L.CODNOMINA =  " + Motor.NombreParam("Liquidacion") + " "
                                + " and VD.CODCENTROCOSTO like " + Motor.CrearParam(command, "CodCentroCosto")
                                + " and exists(   "
                                + " select 'X' from ESQUEMAGRUPODET_TCL EG,GRUPOPROCEDENCIADET_TCL GP where EG.CODESQUEMA=VD.CODESQUEMA and GP.CODPROCEDENCIA=L.CODPROCEDENCIA   "
                                + " and EG.CODESQUEMAGRUPO= " + Motor.NombreParam("Esquemas") + " and GP.CODGRUPOPROCEDENCIA= " + Motor.NombreParam("Procedencias") + " ) "
                                + " and VD.NUMVINCULACION between " + Motor.CrearParam(command, "VinculacionIni") + " and " + Motor.CrearParam(command, "VinculacionFin") + " and IE.CODEMPLEADO = vd.CODEMPLEADO "
                                + " group by  EV.CODEMPLEADO,  L.NUMVINCULACION,  EV.NUMDOCUMENTO, EV.EMPLEADO, case when VD.CODENCARGO is null then VD.CODCARGOEMPRESA else VD.CODENCARGO end,  "
                                + " case when VD.GRADOENCARGO is null then VD.GRADO else VD.GRADOENCARGO end,  VD.GRADOENCARGO,  VD.GRADO,  C.CARGO , VD.CODCENTROCOSTO, CC.CENTROCOSTO, L.CODCONCEPTO, L.TIPOCONCEPTO, CN.CONCEPTO, "
                                + " L.VALORBASE, ie.total, L.CODNOMINA, L.Fecha "
                                + " order by EV.CODEMPLEADO, L.TIPOCONCEPTO DESC, CN.CONCEPTO";

            // The query text only names its parameters: CrearParam on this command at their first
            // use and NombreParam after that. These calls then set the values from request
            // parameters 0 to 6, in order: payroll code, scheme group, origin group, cost center,
            // cargo type, and the first and last vinculation numbers.
            Motor.ValorParam(command, "Liquidacion", ResultadoParametro(0));
            // The query reports CODENCARGO as the position when it is set, otherwise
            // CODCARGOEMPRESA. It uses GRADOENCARGO over GRADO the same way, replaced by
            // GRADO_TPP.CODALTERNO when configuration 6265 is 'S'.
            Motor.ValorParam(command, "Esquemas", ResultadoParametro(1));
            Motor.ValorParam(command, "Procedencias", ResultadoParametro(2));
            // The cost center is compared with LIKE, so a pattern such as "%" matches every
            // center.
            Motor.ValorParam(command, "CodCentroCosto", ResultadoParametro(3));
            // A cargo type of 9 matches every cargo type through the "or = 9" clause.
            Motor.ValorParam(command, "CargoTipo", ResultadoParametro(4));
            // VinculacionIni and VinculacionFin bound a BETWEEN, so both ends are included.
            Motor.ValorParam(command, "VinculacionIni", ResultadoParametro(5));
            // Rows come sorted by employee, then 'I' before 'D', then concept name; Ejecutar's
            // look-ahead relies on the employee order.
            Motor.ValorParam(command, "VinculacionFin", ResultadoParametro(6));

            // Returns the same command it received, which Ejecutar assigns back.
            return command;
        }
        #endregion
    }
}
