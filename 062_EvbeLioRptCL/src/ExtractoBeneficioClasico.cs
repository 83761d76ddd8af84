/*
 * Builds a semicolon-separated flat file of payroll liquidations tied to enjoyments of class-1
 * benefits, with fixed columns, one column per configured benefit field, and instalment and
 * balance figures. Inicializar stores the parameter XML, request code and flags; Ejecutar then
 * reads its filters through ResultadoParametro, loads the field catalog, runs the main query and
 * writes a header line and one detail line per result row through HerramientasReportes. For every
 * row and field, ObtenerValorCampo runs its own scalar query. Progress, completion and errors are
 * reported on the request through PeticionBD under CodPeticion, so Inicializar must run before
 * Ejecutar.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

using System;
using System.Data;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Report generator that plugs into the flat-file process through IArchivosPLanos and reaches
    /// the database through the Motor inherited from BaseBD.
    /// </summary>
    public class ExtractoBeneficioClasico : BaseBD, IArchivosPLanos
    {

        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Connection used only by Ejecutar; it is assigned inside a using block, so it is disposed
        /// when that run ends.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion = new UtilHG();
        private UtilRptBD Util;
        /// <summary>
        /// Request code set by Inicializar and used for every status change written during the run.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each written line goes through ReemplazarCaracteresEspeciales first.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed both when the file is started and when it is inserted, so both calls see the same
        /// setting.
        /// </summary>
        private bool bArchivoBase;
        /// <summary>
        /// Parameter XML kept as text and parsed again on every ResultadoParametro call.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// All helpers share the same Motor as the base class, so they use the same database
        /// engine.
        /// </summary>
        public ExtractoBeneficioClasico(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// The argument is ignored; this overload lets the run be started where a callback taking
        /// one object is expected.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            // Inicialización de variables

            string ReporteCodigo = "NovedadesPorDisfrute";
            // The flat file takes the same name as the report code.
            string ReporteNombreArchivoPlano = "NovedadesPorDisfrute";

            System.Text.StringBuilder csb = new System.Text.StringBuilder();
            DateTime FechaActual = DateTime.Now;
            string FormatoFecha = "yyyy/MM/dd";
            // Field separator for every column; the last column of each line has no trailing
            // separator.
            string p = ";";
            string lineas = "";

            // Holds extra WHERE conditions appended after the benefit-class filter; it stays empty
            // when neither optional filter applies.
            string CodVinculacionTipo = "";


            // Fin Inicialización de variables
            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // The output file must be started before any line is written to it.
                    prcHerramientas.inicializarGeneracionArchivo(ReporteCodigo, ReporteNombreArchivoPlano, bArchivoBase);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado 1");

                    IDbCommand cmdTablaCampos = Motor.CrearCommand(cnBD);
                    // Field catalog: every field linked to at least one class-1 benefit, ordered
                    // by ORDEN. Column 0 is the field code and column 1 its upper-case name; the
                    // same row order is used for the header and for each detail line, so the
                    // values line up under their headings.
                    cmdTablaCampos.CommandText = "select c.CODCAMPO, UPPER(c.CAMPO) from CAMPO_TBE c where exists (select * from BENEFICIO_TBE BN, BENEFICIOCAMPO_TBE BC where BN.CODBENEFICIO = BC.CODBENEFICIO and BC.CODCAMPO = c.codcampo and BN.CODBENEFICIOCLASE = 1) order by c.ORDEN";

                    DataSet dsTablaCampos = new DataSet();
                    dsTablaCampos.Tables.Add("Campos");
                    Motor.CargarDatos(dsTablaCampos.Tables["Campos"], cmdTablaCampos, false);

                    using (IDbCommand cmd = Motor.CrearCommand(cnBD))
                    {
                        // Parameter order in the XML is 0 and 1 employee range, 2 vinculación
                        // type, 3 benefit type, 4 and 5 date range. A value of "%" for the
                        // vinculación type means no filter is added.
                        if ((ResultadoParametro(2).ToString() != "%"))
                            CodVinculacionTipo = " and VD.CODVINCULACIONTIPO= " + Motor.CrearParam(cmd, "VINCULACIONTIPO", ResultadoParametro(2));
                        // A benefit type of 9 means all types. Any other integer, for example 3,
                        // appends a benefit-type condition; a non-numeric value makes int.Parse
                        // throw, and the outer catch marks the request as Error.
                        if (int.Parse(ResultadoParametro(3).ToString()) != 9)
                            CodVinculacionTipo = CodVinculacionTipo + " and b.CODBENEFICIOTIPO = " + Motor.CrearParam(cmd, "BENEFICIOTIPO", ResultadoParametro(3));
                        // Each result row is a liquidation of a benefit concept within an
                        // enjoyment. VALORDESCUENTO and VALORPAGO take the value-group amount for
                        // the liquidation value, or, when none exists, the sum of that concept in
                        // the same payroll and vinculación. VALORCUOTA is nonzero only for PRESV
                        // and PERCA. VALORACUMULADOPAGO sums the concept's liquidations from the
                        // enjoyment start up to this liquidation. The reader relies on column
                        // positions (6 descuento, 7 pago, 8 liquidation date, 9 benefit code, 10
                        // vinculación, 14 end date), so reordering the select list breaks it.
                        cmd.CommandText = "select EV.CODEMPLEADO, EV.EMPLEADO, VT.VINCULACIONTIPO, (case when vd.codencargo is null then vd.grado else vd.gradoencargo end) grado, B.BENEFICIO, BT.BENEFICIOTIPO, " +
                                          "case when (select VG.VALOR from VALORGRUPO_TCL VG where VG.GRUPO = BCM.CTODESCTOBENEFICIO and VG.ELEMENTO=L.VALOR)is null then " +
                                          "( Select Sum(l2.Valor) From Liquidacion_TCL l2 Where l2.NumVinculacion = l.numvinculacion and l2.codnomina=l.codnomina And l2.CodConcepto = BCM.CTODESCTOBENEFICIO ) " +
                                          "else " +
                                          "(select VG.VALOR from VALORGRUPO_TCL VG where VG.GRUPO = BCM.CTODESCTOBENEFICIO and VG.ELEMENTO=L.VALOR) " +
                                          "end VALORDESCUENTO, " +
                                          "case when (select VG.VALOR from VALORGRUPO_TCL VG where VG.GRUPO = BCM.CTOPAGOBENEFICIO and VG.ELEMENTO=L.VALOR)is null then " +
                                          "( Select Sum(l2.Valor) From Liquidacion_TCL l2 Where l2.NumVinculacion = l.numvinculacion and l2.codnomina=l.codnomina And l2.CodConcepto = BCM.CTOPAGOBENEFICIO ) " +
                                          "else " +
                                          "(select VG.VALOR from VALORGRUPO_TCL VG where VG.GRUPO = BCM.CTOPAGOBENEFICIO and VG.ELEMENTO=L.VALOR) " +
                                          "end VALORPAGO, " +
                                          "L.FECHALIQUIDACION, B.CODBENEFICIO, V.NUMVINCULACION, BD.SECBENEFICIODISFRUTE, " +
                                          "(CASE WHEN B.CODBENEFICIO IN ('PRESV','PERCA') " +
                                          " THEN BD.VALOR " +
                                          " ELSE 0 " +
                                          "end) VALORCUOTA, VDIS.VALORTOTAL, VDIS.fechafin, VDIS.VALORACUMULADO, " +
                                          " (SELECT SUM (l2.valor) " +
                                          "FROM LIQUIDACION_TCL l2 " +
                                          "WHERE l2.numvinculacion = l.numvinculacion " +
                                          "AND l2.codconcepto = l.codconcepto " +
                                          "AND l2.fechaliquidacion >=  " +
                                          "VDIS.fechaIni AND l2.fechaliquidacion <=l.fechaliquidacion ) " +
                                          "AS VALORACUMULADOPAGO " +
                                          "from LIQUIDACION_TCL L, BENEFICIODISFRUTE_TBE BD, BENEFICIOCONCEPTOMAPEO_TBE BCM, EMPLEADO_VIPP EV, VINCULACION_TPP V, VINCULACIONDET_TPP VD, VINCULACIONTIPO_TPP vt, BENEFICIO_TBE B, BENEFICIOTIPO_TBE BT, DISFRUTENOVEDAD_VRBE VDIS " +
                                          "where L.NUMVINCULACION=BD.NUMVINCULACION " +
                                          "and BD.CODBENEFICIO = BCM.CODBENEFICIO " +
                                          " and L.CODCONCEPTO = VDIS.CODCONCEPTO " +
                                          " and VDIS.NUMVINCULACION = l.NUMVINCULACION " +
                                          " and (" +
                                          "	(VDIS.FECHAINI <= L.FECHALIQUIDACION AND (VDIS.FECHAFIN IS NULL OR VDIS.FECHAFIN >= L.FECHALIQUIDACION))" +
                                          "	OR (VDIS.FECHALIQUIDACION between L.FECHAINI and L.FECHA)" +
                                          "	) " +
                                          "and BCM.CONCEPTOBENEFICIO= L.CODCONCEPTO " +
                                          "and EV.CODEMPLEADO = L.CODEMPLEADO " +
                                          "and V.CODEMPLEADO = EV.CODEMPLEADO " +
                                          "and VD.NUMVINCULACION = V.NUMVINCULACION " +
                                          "and VDIS.CODBENEFICIO = BD.CODBENEFICIO " +
                                          "and VDIS.NUMVINCULACION = BD.NUMVINCULACION " +
                                          "and VDIS.SECBENEFICIODISFRUTE = BD.SECBENEFICIODISFRUTE " +
                                          "and L.NUMVINCULACION = VD.NUMVINCULACION " +
                                          "and L.VINCULACIONDET = VD.VINCULACIONDET " +
                                          "and L.FECHALIQUIDACION between " + Motor.CrearParam(cmd, "FECHAINI", DbType.DateTime, 0) + " AND " + Motor.CrearParam(cmd, "FECHAFIN", DbType.DateTime, 0) +
                                          " AND ( " +
                                          "       (BD.FECHAOCURRENCIA between " +
                                                            Motor.NombreParam("FECHAINI") +
                                          "   AND   " +
                                                            Motor.NombreParam("FECHAFIN") +
                                          "       ) " +
                                          " OR " +
                                          "       ( " +
                                                            Motor.NombreParam("FECHAINI") +
                                          " between VDIS.fechaIni AND VDIS.fechaFin ) " +
                                          " OR " +
                                          "       ( " +
                                                         Motor.NombreParam("FECHAFIN") +
                                          "  between VDIS.fechaIni AND VDIS.fechaFin " +
                                          "      ) " +
                                          " OR " +
                                          "    (VDIS.fechaIni <= " + Motor.NombreParam("FECHAFIN") + " and  VDIS.fechaFin is null)" + " " +
                                          "  ) " +
                                          "and VT.CODVINCULACIONTIPO = VD.CODVINCULACIONTIPO " +
                                          "and BD.CODBENEFICIO = B.CODBENEFICIO " +
                                          "and B.CODBENEFICIOTIPO = BT.CODBENEFICIOTIPO " +
                                          "and EV.CODEMPLEADO between " + Motor.CrearParam(cmd, "EMPLEADOINI") + " AND " + Motor.CrearParam(cmd, "EMPLEADOFIN") +
                                          " and B.CODBENEFICIOCLASE = 1" + CodVinculacionTipo +
                                          " group by EV.CODEMPLEADO, L.NUMVINCULACION, EV.EMPLEADO, Vt.VINCULACIONTIPO, B.BENEFICIO, BT.BENEFICIOTIPO, L.CODNOMINA, " +
                                          " L.FECHALIQUIDACION, VD.CODENCARGO, VD.GRADO, VD.GRADOENCARGO, " +
                                          " B.CODBENEFICIO, V.NUMVINCULACION, " +
                                          " BD.SECBENEFICIODISFRUTE, VDIS.VALORACUMULADO, " +
                                          " BD.VALOR,  " +
                                          " VDIS.VALORTOTAL, VDIS.fechaIni,  VDIS.fechafin,CTODESCTOBENEFICIO, l.codconcepto,  L.VALOR, CTOPAGOBENEFICIO";

                        // Values are bound after the text is built. The date parameters receive
                        // DateTime objects because ResultadoParametro converts type "F" values;
                        // the NombreParam references reuse the FECHAINI and FECHAFIN parameters
                        // created once above.
                        Motor.ValorParam(cmd, "EMPLEADOINI", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "EMPLEADOFIN", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "FECHAINI", ResultadoParametro(4));
                        Motor.ValorParam(cmd, "FECHAFIN", ResultadoParametro(5));
                        // Gives the query up to 300 seconds before the provider gives up.
                        cmd.CommandTimeout = 300;
                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            // Header line: fixed headings, then one heading per catalog field,
                            // then the instalment and balance headings, matching the detail column
                            // order.
                            csb.Clear();
                            csb.Append("EMPLEADO" + p);
                            csb.Append("NOMBRES" + p);
                            csb.Append("TIPOVINCULACION" + p);
                            csb.Append("GRADO" + p);
                            csb.Append("BENEFICIO" + p);
                            csb.Append("TIPOBENEFICIO" + p);
                            csb.Append("VALOR_EMPLEADO" + p);
                            csb.Append("VALOR_EMPRESA" + p);
                            csb.Append("FECHA_LIQ" + p);
                            foreach (DataRow rdrTablaCampos in dsTablaCampos.Tables["Campos"].Rows)
                            {
                                csb.Append(rdrTablaCampos.ItemArray.GetValue(1).ToString() + p);
                            }
                            csb.Append("VALORTOTAL_NOV" + p);
                            csb.Append("NUMERO_CUOTAS" + p);
                            csb.Append("VALOR_CUOTA" + p);
                            csb.Append("FECHA_FINAL" + p);
                            csb.Append("SALDO");
                            // Escribe los nombres de las columnas del archivo plano
                            if (bCterEspeciales)//verifica si el checkBox de reemplazar ñ y acentos sea verdadero 
                                csb = prcHerramientas.ReemplazarCaracteresEspeciales(csb); //si es verdadero reemplace los acentos y la ñ por comodines
                            prcHerramientas.GenerarNodoGuia(dr);
                            prcHerramientas.EscribirLinea(csb, true, false, 0);
                            // Counts detail rows for progress messages only.
                            int index = 0;
                            while (dr.Read())
                            {
                                decimal ValorTotal;
                                decimal ValorAcumuladoPagos;
                                // A missing total counts as zero, which later leaves NUMERO_CUOTAS
                                // at zero and SALDO blank.
                                if (dr["ValorTotal"] != DBNull.Value)
                                    ValorTotal = Convert.ToDecimal(dr["ValorTotal"]);
                                else
                                    ValorTotal = 0;

                                if (dr["valorAcumuladoPago"] != DBNull.Value)
                                    ValorAcumuladoPagos = Convert.ToDecimal(dr["valorAcumuladoPago"]);
                                else
                                    ValorAcumuladoPagos = 0;

                                string fechaFin;
                                // Position 14 is the enjoyment end date; an open-ended enjoyment
                                // is written as an empty column.
                                if (!dr.IsDBNull(14))
                                    fechaFin = dr.GetDateTime(14).ToString(FormatoFecha);
                                else
                                    fechaFin = "";

                                index++;
                                // Status is updated on row 1 and then on rows 500, 1000, 1500 and
                                // so on, limiting writes to the request table.
                                if (index == 1 || index % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + index.ToString());
                                // Position 8 is read without a null check; the query's BETWEEN on
                                // L.FECHALIQUIDACION already excludes rows where that date is
                                // null.
                                var fechaLiquidacion = dr.GetDateTime(8);
                                csb.Clear();
                                csb.Append(dr["CODEMPLEADO"]?.ToString() + p);
                                csb.Append(dr["EMPLEADO"]?.ToString() + p);
                                csb.Append(dr["VINCULACIONTIPO"]?.ToString() + p);
                                csb.Append(dr["grado"]?.ToString() + p);
                                csb.Append(dr["BENEFICIO"]?.ToString() + p);
                                csb.Append(dr["BENEFICIOTIPO"]?.ToString() + p);
                                // Positions 6 and 7 are the employee and employer amounts; a null
                                // amount is written as "0".
                                string sValorDescuentoEmpleado = dr.IsDBNull(6) ? "0" : dr["valordescuento"]?.ToString();
                                string sValorDescuentoEmpresa = dr.IsDBNull(7) ? "0" : dr["valorpago"]?.ToString();

                                csb.Append(sValorDescuentoEmpleado + p);
                                csb.Append(sValorDescuentoEmpresa + p);
                                csb.Append(fechaLiquidacion.ToString(FormatoFecha) + p);

                                foreach (DataRow rdrTablaCampos in dsTablaCampos.Tables["Campos"].Rows)
                                {
                                    // One scalar query per field per row, using the vinculación
                                    // (position 10), the benefit code (position 9) and the field
                                    // code from catalog column 0. With 1000 rows and 5 fields,
                                    // that makes 5000 extra queries.
                                    lineas = ObtenerValorCampo(dr.GetValue(10).ToString(), dr.GetValue(9).ToString(), int.Parse(rdrTablaCampos.ItemArray.GetValue(0).ToString()));
                                    csb.Append(lineas + p);
                                }

                                // The total is written only when present and the instalment is not
                                // "0", with decimals cut off, so 1500.75 becomes 1500.
                                if ((dr["VALORTOTAL"] != DBNull.Value) && (dr["VALORCUOTA"].ToString() != "0"))
                                    csb.Append(decimal.Truncate(Convert.ToDecimal(dr["VALORTOTAL"])).ToString() + p); // si viene con decimales se elimina.
                                else
                                    csb.Append("" + p);
                                // Number of instalments is the total divided by the instalment,
                                // rounded to zero decimals. For example, 1200 / 100 gives 12, and
                                // 1250 / 300 = 4.17 gives 4. decimal.Round uses banker's rounding,
                                // so an exact .5 goes to the even neighbour.
                                if (dr["VALORCUOTA"].ToString() != "0")
                                    csb.Append(decimal.Round(ValorTotal / Convert.ToDecimal(dr["VALORCUOTA"]), 0).ToString() + p);
                                else
                                    csb.Append("" + p);
                                // Written on every row; it is 0 for benefits other than PRESV and
                                // PERCA.
                                csb.Append(decimal.Truncate(Convert.ToDecimal(dr["VALORCUOTA"])).ToString() + p); // si viene con decimales se elimina.
                                csb.Append(fechaFin + p);

                                // The balance is the total minus payments accumulated up to this
                                // liquidation, truncated. For example, 1200 − 350.5 = 849.5 is
                                // written as 849. The balance is blank when the total is zero or
                                // missing.
                                if (ValorTotal != 0)
                                    csb.Append(decimal.Truncate((ValorTotal - ValorAcumuladoPagos)));
                                else
                                    csb.Append("");
                                // Escribe las Novedades
                                if (bCterEspeciales)//verifica si el checkBox de reemplazar ñ y acentos sea verdadero 
                                    csb = prcHerramientas.ReemplazarCaracteresEspeciales(csb); //si es verdadero reemplace los acentos y la ñ por comodines
                                prcHerramientas.GenerarNodoGuia(dr);
                                prcHerramientas.EscribirLinea(csb, true, false, 0);
                            }
                            // The file is closed only after every row is written, and the request
                            // is marked Terminado only after the file has been inserted.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                            //Final del archivo
                            prcHerramientas.TerminarGeneracionArchivo();

                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                            // Stores the finished file against the request with type "TXT".
                            prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                        }
                    }
                }
            }
            catch (Exception ex)
			{
                // Any failure, including parsing of parameters, is logged and recorded on the
                // request with the full exception text. The using blocks still dispose the reader,
                // command and connection.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
        }

        /// <summary>
        /// Returns one field's stored value for a benefit enjoyment as text, which the caller
        /// writes as that field's column. The filter uses only the vinculación, benefit and field
        /// codes, and it opens a connection object of its own, separate from the one in Ejecutar.
        /// </summary>
        public string ObtenerValorCampo(string NumVinculacion, string CodBeneficio, int CodCampo)
        {
            IDbConnection CnBD = Motor.CrearConnection();

            IDbCommand cmd = Motor.CrearCommand(CnBD);

            // The three values are bound by name; CodCampo is passed as an int and the other two
            // as strings.
            cmd.CommandText = "select BDC.VALOR from BENEFICIOCAMPO_TBE BC, BENEFICIODISFRUTECAMPO_TBE BDC, CAMPO_TBE CM, BENEFICIODISFRUTE_TBE bd where BDC.CODCAMPO = BC.CODCAMPO and CM.CODCAMPO = BC.CODCAMPO and CM.CODCAMPO = BDC.CODCAMPO and BC.CODBENEFICIO = BD.CODBENEFICIO and BDC.SECBENEFICIODISFRUTE = BD.SECBENEFICIODISFRUTE and BD.NUMVINCULACION = " + Motor.CrearParam(cmd, "NumVinculacion") + " and BC.CODBENEFICIO = " + Motor.CrearParam(cmd, "CodBeneficio") + " and CM.CODCAMPO = " + Motor.CrearParam(cmd, "CodCampo");
            Motor.ValorParam(cmd, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(cmd, "CodBeneficio", CodBeneficio);
            Motor.ValorParam(cmd, "CodCampo", CodCampo);

            return Motor.LeerEscalar(cmd, "").ToString();

        }



        #region IArchivosPLanos Members

        /// <summary>
        /// Método que inicia el proceso de generación del archivo plano
        /// </summary>
        /// <param name="ParamXML">Cadena XML con los parámetros del proceso</param>
        /// <param name="pCodPeticion">Código de la petición del proceso</param>
        /// <param name="CterEspeciales">Variable para si se realiza el reemplazo de caracteres</param>
        /// <param name="ArchivoBase">Variable para saber si el archivo es definido como base </param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;

            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            // Replaces the PeticionBD created in the constructor with a new one on the same Motor.
            bdPeticion = new PeticionBD(Motor);


            // First status change of the run, before Ejecutar writes any progress.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        } //fin inicializar
        #endregion

        /// <summary>
        /// Método que obtiene los valores de los parámetros almacenados en la cadena XML de la tabla de peticiones
        /// </summary>
        /// <param name="iIndex">Parámetro de tipo entero con el paramaetro en la cadena XML</param>
        /// <returns>Objeto de tipo object</returns>
        private object ResultadoParametro(int iIndex)
        {
            // Parses the stored XML, takes the first PeticionReporte element, then the zero-based
            // Param at iIndex under Params. A type of "F" returns a DateTime parsed exactly as
            // yyyy/MM/dd; any other type returns the raw text, which callers convert as needed.
            decimal lCodigo;
            object vValor;
            string sTipoDato;
           
            System.Xml.XmlDocument xmlParametros = new System.Xml.XmlDocument();
            // With no resolver, the XML loader does not fetch external resources such as DTDs
            // while parsing.
            xmlParametros.XmlResolver = null;
            xmlParametros.LoadXml(sParamXML);

            System.Xml.XmlNode G = xmlParametros.GetElementsByTagName("PeticionReporte")[0];
            // An index past the last Param yields null from the node list, so the next line
            // throws; in Ejecutar, the catch then marks the request as Error.
            System.Xml.XmlNode Params = G.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            lCodigo = decimal.Parse(Params.SelectSingleNode("Cod").InnerText);
            sTipoDato = Params.SelectSingleNode("TipoDato").InnerText.ToString();

            // A date that does not match the exact format throws a FormatException instead of
            // being guessed.
            if (sTipoDato == "F")
                vValor = DateTime.ParseExact(Params.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                vValor = Params.SelectSingleNode("Valor").InnerText.ToString();
            return vValor;
        }

    } // fin ExtractoBeneficioClasico
} // fin EvbeLio.Rpt.CL
