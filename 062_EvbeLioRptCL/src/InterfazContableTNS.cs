/*
 * Builds a tab-separated accounting interface file for one CODNOMINA. It reads positional
 * parameters from the request XML, queries liquidation data, and writes a header line, grouped
 * debit and credit detail lines, a net line, SSFDO detail lines and a second net line. It then
 * writes two 11-character totals back into the header. Inicializar must run before Ejecutar,
 * because it supplies the request XML, the request code and the output flags. Ejecutar opens one
 * connection and calls Encabezado, Detalle, Neto, DetalleSSFDO and NetoSSFDO in that order over
 * the shared sbLinea buffer; later steps read the Nit, CuentaContable and running totals that
 * earlier steps leave in instance fields. Every line goes through EscribirLinea to
 * HerramientasReportes, and PeticionBD moves the request through Proceso, Terminado or Error.
 */
namespace EvbeLio.Rpt.CL
{
    using HG = EVROLIN.HG;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    using System;
    using System.Data;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Instances hold per-run state (totals, the row counter, header values) that nothing in this
    /// class resets, so a generation starts from zero only on a fresh instance.
    /// </summary>
    public class InterfazContableTNS : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Request XML set by Inicializar; ResultadoParametro parses it again on every call.
        /// </summary>
        private string sParamXML = "";
        private string sNombreClase;
        private string sModulo;
        private string sEspacioNombres;
        private long CodPeticion;
        /// <summary>
        /// Flags from Inicializar: bCterEspeciales turns on character replacement in EscribirLinea,
        /// and bArchivoBase is passed to the helper when the file is started and when it is stored.
        /// </summary>
        private bool bCterEspeciales;
        private bool bArchivoBase;
        /// <summary>
        /// One line buffer shared by every writer method; each clears it before building its line,
        /// and Ejecutar creates it before Encabezado runs.
        /// </summary>
        private StringBuilder sbLinea;
        /// <summary>
        /// Detail rows read by Detalle and DetalleSSFDO together; it drives the progress updates
        /// and decides in Ejecutar whether the file is finished and stored.
        /// </summary>
        private decimal dFila = 0M;
        private PeticionBD bdPeticion;
        private PeticionReporte oPeticionReporte;
        private HerramientasReportes prcHerramientas;
        public long Posicion = 0L;
        /// <summary>
        /// Sums of the truncated detail values, split by output type D or C; Detalle fills them,
        /// and Neto and the header totals in Ejecutar read them.
        /// </summary>
        public decimal totalDebito = 0;
        public decimal totalCredito = 0;
        /// <summary>
        /// Appended after every field, including the last one on each line, so every line ends with
        /// a separator.
        /// </summary>
        public string sSeparador = "\t";
        /// <summary>
        /// Company NIT-DV and the comma-separated account list read by Encabezado; Neto uses the
        /// first account and NetoSSFDO the second.
        /// </summary>
        public string Nit = string.Empty;
        public string CuentaContable = string.Empty;
        /// <summary>
        /// Sum of the non-zero truncated values that DetalleSSFDO writes.
        /// </summary>
        public decimal sNetoSSFDO = 0;
        /// <summary>
        /// Set by Neto to totalDebito minus totalCredito; Ejecutar also adds it into the second
        /// header total.
        /// </summary>
        public decimal NetoTotal1 = 0;
        private IDbConnection cnBD;
        /// <summary>
        /// Command and reader fields reused by both Detalle and DetalleSSFDO; Neto and NetoSSFDO
        /// also hand drDetalle to EscribirLinea.
        /// </summary>
        private IDbCommand dcDetalle;
        private IDataReader drDetalle;
        private IDbCommand dcEncabezado;
        private IDataReader drEncabezado;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Builds the report helper, the request-state access and the utility objects from the
        /// engine given to BaseBD; no database work happens here.
        /// </summary>
        public InterfazContableTNS(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);

        }
        //-----------------------------------------------------------------
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            // Marks the request as in process before any query runs; Ejecutar later moves it to
            // Terminado or Error.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        //--------------------------------------------------------------------
        private object ResultadoParametro(int iIndex)
        {
            // Returns the value of the Param at position iIndex under the first
            // PeticionReporte/Params node, so callers depend on the order of the Param elements,
            // not on their codes. Type F values come back as DateTime and anything else as the raw
            // text. If the index is past the last Param, or Cod is not a decimal, the call throws.
            decimal codparam;
            object Valor;
            string TipoDato;
            // Tomar los datos del objeto interno [PeticionReporte]
            XmlDocument dom_xml = new XmlDocument();
            // Parsed again on each call; Ejecutar calls this eight times per run.
            dom_xml.LoadXml(sParamXML);
            XmlNode xnodoPeticion = dom_xml.GetElementsByTagName("PeticionReporte")[0];

            XmlNode xnodoParametro = xnodoPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            codparam = decimal.Parse(xnodoParametro.SelectSingleNode("Cod").InnerText);
            TipoDato = xnodoParametro.SelectSingleNode("TipoDato").InnerText.ToString();
            // The Valor text must match yyyy/MM/dd exactly, or ParseExact throws.
            if (TipoDato == "F") Valor = DateTime.ParseExact(xnodoParametro.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else Valor = xnodoParametro.SelectSingleNode("Valor").InnerText.ToString();

            return Valor;
        }

        /// <summary>
        /// Ignores its argument and runs the parameterless Ejecutar.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }
        public void Ejecutar()
        {
            string sNombreClase = "InterfazContableTNS";
            string sModulo = "InterfazContableTNS";
            ///--- Resolver parametros
            string Codnomina = ResultadoParametro(0).ToString();
            // Parameters are positional: 0 Codnomina, 1 prefix, 2 NumComprobate, 3 document type,
            // 4 document number, 5 comprobante, 6 observacion, 7 cost-center prefix. A date-typed
            // value here would become a culture-formatted string through ToString.
            string pPrefijo = ResultadoParametro(1).ToString();
            string NumComprobate = ResultadoParametro(2).ToString();
            string pTipoDocumento = ResultadoParametro(3).ToString();
            string pNumeroDocumento = ResultadoParametro(4).ToString();
            string pComprobante = ResultadoParametro(5).ToString();
            string observacion = ResultadoParametro(6).ToString();
            string pCodCentroCosto = ResultadoParametro(7).ToString();

            decimal TotalNeto = 0;
            decimal NetoTotal = 0;
            // The connection is also stored in cnBD; the finally closes it, and the using block
            // then disposes it.
            IDbConnection conexion = cnBD = Motor.CrearConnection();
            using (conexion)
            {
                // Starts the output before anything is written; it is finished and stored below
                // only when detail rows exist.
                prcHerramientas.inicializarGeneracionArchivo(sNombreClase, sModulo, bArchivoBase);

                sbLinea = new StringBuilder();

                try
                {
                    cnBD.Open();

                    // Order matters: Encabezado sets Nit and CuentaContable, Detalle fills
                    // totalDebito and totalCredito, Neto needs all of these, and NetoSSFDO needs
                    // the sNetoSSFDO that DetalleSSFDO accumulates.
                    this.Encabezado(cnBD, Posicion, Codnomina.Trim(), pComprobante, NumComprobate, pPrefijo, observacion, sSeparador);
                    this.Detalle(cnBD, Posicion, Codnomina.Trim(), pNumeroDocumento, pTipoDocumento, pCodCentroCosto, pComprobante, NumComprobate, pPrefijo, sSeparador);
                    this.Neto(pNumeroDocumento, pTipoDocumento);
                    DetalleSSFDO(cnBD, Posicion, Codnomina.Trim(), pNumeroDocumento, pTipoDocumento, pCodCentroCosto, pComprobante, NumComprobate, pPrefijo, sSeparador);
                    this.NetoSSFDO(pNumeroDocumento, pTipoDocumento);

                    // Slot 1 receives the sum of all D amounts and slot 2 the sum of all C
                    // amounts. Example: Detalle D rows 1,000,000, C rows 300,000, SSFDO rows
                    // 70,000. NetoTotal = 70,000 + 1,000,000 = 1,070,000, and TotalNeto = 70,000 +
                    // 700,000 + 300,000 = 1,070,000, so both are written as 00001070000.
                    NetoTotal = sNetoSSFDO + totalDebito;
                    EspaciosReservados(1, 1, System.Convert.ToString(NetoTotal), 11);
                    TotalNeto = sNetoSSFDO + NetoTotal1 + totalCredito;
                    EspaciosReservados(1, 2, System.Convert.ToString(TotalNeto), 11);

                    // Only detail rows count here; a run without them still reaches Terminado
                    // below, but no file is finished or stored.
                    if (dFila > 0)
                    {
                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    }
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                }
                catch (Exception ex)
                {
                    // Any failure, including parse and index errors inside the writers, lands
                    // here; the request gets Error with the full exception text, and no file is
                    // stored.
                    UtilHG.EventoCatch(ex);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
                }
                finally
                {
                    if (cnBD.State == ConnectionState.Open) cnBD.Close();
                }
            }
        }
        //---------------------- Escribir Linea-------------------------- 
        public void EscribirLinea(StringBuilder sbLinea, long Posicion, IDataReader dr, bool SaltoLineaFinal = true, bool LLenarReserva = true)
        {
            // Replacement happens only when Inicializar enabled it; the builder it returns is the
            // one written.
            if (bCterEspeciales) sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);
            // GenerarNodoGuia receives the reader whose row produced the line.
            prcHerramientas.GenerarNodoGuia(dr);
            Posicion = prcHerramientas.EscribirLinea(sbLinea, SaltoLineaFinal, LLenarReserva, Posicion);
        }
        //-----------------------------------------------------------------
        public void EspaciosReservados(int opcion, System.Int64 id, string Cadena, int Posicion)
        {
            // Overwrites reserved slot id with a value left-padded with zeros to Posicion
            // characters; here Posicion is a width, not a file offset. Option 1 truncates the
            // number first, so "1070000.75" at width 11 becomes "00001070000", and "-5" becomes
            // "000000000-5". Option 2 pads the text as is. Substring keeps the leftmost
            // characters, so a longer value loses its rightmost digits. Any other option writes
            // nothing.
            switch (opcion)
            {
                case 1:
                    prcHerramientas.SobreEscribir(id, System.Math.Truncate(decimal.Parse(Cadena)).ToString().PadLeft(Posicion, '0').Substring(0, Posicion));
                    break;
                case 2:
                    prcHerramientas.SobreEscribir(id, Cadena.PadLeft(Posicion, '0').Substring(0, Posicion));
                    break;
            }
        }

        // ---------- Informacion del encabezado   ---------------------

        public void Encabezado(IDbConnection cnBD, long Posicion, string Codnomina, string Comprobate, string NumComprobate, string Prefijo,string observacion,string sSeparador)
        {
            // Reads the payroll's start date, the month of its end date, the company NIT-DV, and
            // configuration 6203 as the account list; the join to EMPRESA_TPP is fixed to company
            // 1.
            using (dcEncabezado = Motor.CrearCommand(cnBD))
            {
                // On Oracle, the CONFIGURACION_FRH(6203) call is repeated in GROUP BY; for other
                // engines it is left out.
                dcEncabezado.CommandText = @"SELECT 
                                             L.FECHAINI, " +Motor.Sql.Month("L.FECHAFIN") + @" AS FECHANOMINA,
                                             NITEMPRESA" + Motor.Sql.Concat() + @"'-'" + Motor.Sql.Concat() + @"DIGITOVERIFICACION AS NIT," + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6203) AS CUENTACONTABLE
                                             FROM LIQUIDACIONBASE_TCL L
                                            INNER JOIN EMPRESA_TPP E ON E.CODEMPRESA=1 
                                            WHERE CODNOMINA=" + Motor.CrearParam(dcEncabezado, "CODNOMINA") + @" GROUP BY
                                           L.FECHAINI, " + Motor.Sql.Month("L.FECHAFIN") + @" ,
                                             NITEMPRESA" + Motor.Sql.Concat() + @"'-'" + Motor.Sql.Concat() + @"DIGITOVERIFICACION " + (Motor.Certificado.TipoBD.Equals(HG.BD.EnumTipoBD.Oracle) ? @"," + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6203)" : string.Empty);

                Motor.ValorParam(dcEncabezado, "CODNOMINA", Codnomina);

                using (drEncabezado = dcEncabezado.ExecuteReader())
                {
                    // Each row clears sbLinea, so only the last row's line is written after the
                    // loop. With no rows, the empty buffer from Ejecutar is written, and Nit and
                    // CuentaContable stay empty.
                    while (drEncabezado.Read())
                    {
                        sbLinea.Clear();
                        sbLinea.Append("*" + sSeparador);
                        sbLinea.Append(Comprobate + sSeparador);
                        sbLinea.Append(Prefijo + sSeparador);
                        sbLinea.Append(NumComprobate + sSeparador);
                        // The date goes through its string form in the current culture before
                        // being formatted as dd/MM/yyyy.
                        sbLinea.Append(Convert.ToDateTime(drEncabezado.GetValue(0).ToString()).ToString("dd/MM/yyyy") + sSeparador);
                        // Two fields built by LPad with width 11, the same width
                        // EspaciosReservados writes into ids 1 and 2 once all lines exist.
                        sbLinea.Append(Funcion.LPad("|", 11, '|') + sSeparador);
                        sbLinea.Append(Funcion.LPad("|", 11, '|') + sSeparador);
                        sbLinea.Append(DateTime.Now.Date.ToString("dd/MM/yyyy") + sSeparador);
                        // The month is zero-padded by hand: 3 becomes 03, and 11 stays 11.
                        sbLinea.Append((decimal.Parse(drEncabezado.GetValue(1).ToString()) < 10 ? "0" + drEncabezado.GetValue(1).ToString() : drEncabezado.GetValue(1).ToString()) + sSeparador);
                        sbLinea.Append("00" + sSeparador);
                        sbLinea.Append("00" + sSeparador);
                        sbLinea.Append(string.Empty + sSeparador);
                        sbLinea.Append(observacion + sSeparador);
                        Nit = drEncabezado.GetValue(2).ToString();
                        // Must hold at least two comma-separated accounts; Neto reads index 0, and
                        // NetoSSFDO reads index 1, which throws when there is no comma.
                        CuentaContable = drEncabezado.GetValue(3).ToString();
                    }
                    // The header is the only line written with LLenarReserva left true; detail and
                    // net lines pass false.
                    this.EscribirLinea(sbLinea, Posicion, drEncabezado);
                }
            }
        }


        // ----------------- Informacion de los detalles  ---------------
        public void Detalle(IDbConnection cnBD, long Posicion, string Codnomina, string NumeroDocumento, string Tipodocumento, string Codcentrocosto, string Comprobate, string NumComprobate, string Prefijo, string sSeparador)
        {
            using (dcDetalle = Motor.CrearCommand(cnBD))
            {
                dcDetalle.CommandText = @"SELECT
	                                            CT.CODCUENTA,
	                                            CASE 
                                                    WHEN CC.CUENTATIPO = 'C' THEN ( CASE
                                                                                        WHEN " + Motor.Sql.Owner() + @"COLECCIONCONCEPTO_FRCL('INTVISUALTNSI1', L.CODCONCEPTO) IS NOT NULL THEN " + Motor.Sql.ConvChar("EM.NITEMPRESA") + Motor.Sql.Concat() + @"'-'" + Motor.Sql.Concat() + Motor.Sql.ConvChar("EM.DIGITOVERIFICACION") + @"
				                                                                        WHEN " + Motor.Sql.Owner() + @"COLECCIONCONCEPTO_FRCL('INTVISUALTNSI2', L.CODCONCEPTO) IS NOT NULL THEN " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6202)
                                                                                        ELSE " + Motor.Sql.ConvChar("T.NIT") + Motor.Sql.Concat() + @" '-' " + Motor.Sql.Concat() + Motor.Sql.ConvChar("T.DV") + @"END )
		                                            WHEN CC.CUENTATIPO = 'D' THEN ( CASE
				                                                                        WHEN " + Motor.Sql.Owner() + @"COLECCIONCONCEPTO_FRCL('INTVISUALTNSI3', L.CODCONCEPTO) IS NOT NULL  THEN " + Motor.Sql.ConvChar("EM.NITEMPRESA") + Motor.Sql.Concat() + @" '-'" + Motor.Sql.Concat() + Motor.Sql.ConvChar("EM.DIGITOVERIFICACION") + @"ELSE " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6202)
                                                                                   END)
	                                            END AS NIT,
	                                            CASE
		                                            WHEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALCCOSTO', CTC.CODCENTROCOSTO) IS NULL
		                                            OR " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALCCOSTO', CTC.CODCENTROCOSTO) = '' THEN '00'
		                                            ELSE " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALCCOSTO', CTC.CODCENTROCOSTO)
	                                            END AS CENTROCOSTO,CASE 
                                                    WHEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALAREA', VD.CODAREA) IS NOT NULL
                                                      THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALAREA', VD.CODAREA)
                                                    ELSE '00'  END AS AREA,
	                                             CASE WHEN L.TIPOCONCEPTO='D' THEN 'C' 
                                                      WHEN L.TIPOCONCEPTO='I' THEN 'D'
                                                      WHEN L.TIPOCONCEPTO='F' THEN 'D'
                                                END AS CUENTATIPO,
                                                CT.CUENTACONTABLE,
	                                            SUM( L.VALOR)
                                           FROM LIQUIDACION_TCL L 

                                                INNER JOIN CENTROCOSTO_TPP CTC ON CTC.CODCENTROCOSTO = L.CODCENTROCOSTO
                                                INNER JOIN CONCEPTO_TCL C ON c.CODCONCEPTO = l.CODCONCEPTO
                                                INNER JOIN CUENTACONCEPTO_TCL CC ON CC.CODCONCEPTO = l.CODCONCEPTO AND CC.TIPOCONCEPTO = L.TIPOCONCEPTO
                                                LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO 
                                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION  AND VD.VINCULACIONDET = L.VINCULACIONDET
                                                INNER JOIN CUENTASCONTABLES_TCL CT ON CT.CODCUENTA = CC.CODCUENTA
                                                INNER JOIN EMPRESA_TPP EM ON EM.CODEMPRESA = 1
                                            WHERE
	                                            1 = 1
                                              AND L.TIPOCONCEPTO  IN ('D','I') 
	                                           AND L.CODNOMINA=" + Motor.CrearParam(dcDetalle, "CODNOMINA", Codnomina) + @" AND L.CODCENTROCOSTO LIKE " + Motor.CrearParam(dcDetalle, "CODCENTROCOSTO", Codcentrocosto) + Motor.Sql.Concat() + @"'%'
                                               AND (L.CTACREDITO IS NOT NULL or L.CTADEBITO IS NOT NULL)
                                            GROUP BY
	                                            CT.CODCUENTA,
	                                            CASE 
                                                    WHEN CC.CUENTATIPO = 'C' THEN (CASE
                                                                                        WHEN " + Motor.Sql.Owner() + @"COLECCIONCONCEPTO_FRCL('INTVISUALTNSI1', L.CODCONCEPTO) IS NOT NULL THEN " + Motor.Sql.ConvChar("EM.NITEMPRESA") + Motor.Sql.Concat() + @"'-'" + Motor.Sql.Concat() + Motor.Sql.ConvChar("EM.DIGITOVERIFICACION") + @"
				                                                                        WHEN " + Motor.Sql.Owner() + @"COLECCIONCONCEPTO_FRCL('INTVISUALTNSI2', L.CODCONCEPTO) IS NOT NULL THEN " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6202)
                                                                                        ELSE " + Motor.Sql.ConvChar("T.NIT") + Motor.Sql.Concat() + @" '-' " + Motor.Sql.Concat() + Motor.Sql.ConvChar("T.DV") + @"
                                                                                 END )
		                                            WHEN CC.CUENTATIPO = 'D' THEN (CASE
				                                                                        WHEN " + Motor.Sql.Owner() + @"COLECCIONCONCEPTO_FRCL('INTVISUALTNSI3', L.CODCONCEPTO) IS NOT NULL  THEN " + Motor.Sql.ConvChar("EM.NITEMPRESA") + Motor.Sql.Concat() + @" '-'" + Motor.Sql.Concat() + Motor.Sql.ConvChar("EM.DIGITOVERIFICACION") + @"ELSE " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6202)
                                                                                    END)
	                                            END,
	                                            CASE
		                                            WHEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALCCOSTO', CTC.CODCENTROCOSTO) IS NULL
		                                            OR " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALCCOSTO', CTC.CODCENTROCOSTO) = '' THEN '00'
		                                            ELSE " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALCCOSTO', CTC.CODCENTROCOSTO)
	                                            END,CASE 
                                                    WHEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALAREA', VD.CODAREA) IS NOT NULL
                                                      THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALAREA', VD.CODAREA)
                                                    ELSE '00' END ,
	                                            CASE WHEN L.TIPOCONCEPTO='D' THEN 'C' 
                                                     WHEN L.TIPOCONCEPTO='I' THEN 'D' 
                                                     WHEN L.TIPOCONCEPTO='F' THEN 'D'    
                                                     END,
                                                CT.CUENTACONTABLE 
                                                ORDER BY CUENTATIPO DESC";

                Motor.ValorParam(dcDetalle, "CODNOMINA", Codnomina);
                Motor.ValorParam(dcDetalle, "CODCENTROCOSTO", Codcentrocosto);

                using (drDetalle = dcDetalle.ExecuteReader())
                {
                    while (drDetalle.Read())
                    {
                        sbLinea.Clear();
                        // dFila keeps counting across Detalle and DetalleSSFDO; the state is
                        // updated on the first row and on every 500th, such as rows 1, 500 and
                        // 1000.
                        dFila = dFila + 1;
                        if (dFila == 1 || dFila % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dFila.ToString());
                        // Reader columns: 0 CODCUENTA, 1 NIT, 2 CENTROCOSTO, 3 AREA, 4 CUENTATIPO,
                        // 5 CUENTACONTABLE, 6 the summed value. The line writes the amount before
                        // the type.
                        sbLinea.Append(drDetalle.GetValue(0).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(1).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(2).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(3).ToString() + sSeparador);
                        // Truncated toward zero, so 1234.99 is written as 1234 and -1234.99 as
                        // -1234.
                        sbLinea.Append(System.Math.Truncate(decimal.Parse(drDetalle.GetValue(6).ToString())).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(4).ToString() + sSeparador);
                        sbLinea.Append(Tipodocumento + sSeparador);
                        sbLinea.Append(NumeroDocumento + sSeparador);
                        sbLinea.Append(string.Empty + sSeparador);
                        sbLinea.Append(string.Empty + sSeparador);
                        sbLinea.Append(string.Empty + sSeparador);
                        sbLinea.Append(string.Empty + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(5).ToString() + sSeparador);
                        // The totals add the same truncated value the line shows, so they match
                        // the written amounts; only types C and D are counted.
                        if (drDetalle.GetValue(4).ToString().Equals("C"))
                        {
                            totalCredito = totalCredito + System.Math.Truncate(decimal.Parse(drDetalle.GetValue(6).ToString()));
                        }
                        if (drDetalle.GetValue(4).ToString().Equals("D"))
                        {
                            totalDebito = totalDebito + System.Math.Truncate(decimal.Parse(drDetalle.GetValue(6).ToString()));
                        }
                        // Detail lines leave the reservation unfilled.
                        this.EscribirLinea(sbLinea, Posicion, drDetalle, true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Same grouping and column layout as Detalle, limited to F concepts that belong to
        /// collection TNSSSF, so every row comes out as type D. Its sum goes to sNetoSSFDO rather
        /// than totalDebito, so Neto does not include it.
        /// </summary>
        public void DetalleSSFDO(IDbConnection cnBD, long Posicion, string Codnomina, string NumeroDocumento, string Tipodocumento, string Codcentrocosto, string Comprobate, string NumComprobate, string Prefijo, string sSeparador)
        {
            decimal ValorSSFDO = 0;
            using (dcDetalle = Motor.CrearCommand(cnBD))
            {
                dcDetalle.CommandText = @"SELECT
	                                            CT.CODCUENTA,
	                                            CASE 
                                                    WHEN CC.CUENTATIPO = 'C' THEN ( CASE
                                                                                        WHEN " + Motor.Sql.Owner() + @"COLECCIONCONCEPTO_FRCL('INTVISUALTNSI1', L.CODCONCEPTO) IS NOT NULL THEN " + Motor.Sql.ConvChar("EM.NITEMPRESA") + Motor.Sql.Concat() + @"'-'" + Motor.Sql.Concat() + Motor.Sql.ConvChar("EM.DIGITOVERIFICACION") + @"
				                                                                        WHEN " + Motor.Sql.Owner() + @"COLECCIONCONCEPTO_FRCL('INTVISUALTNSI2', L.CODCONCEPTO) IS NOT NULL THEN " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6202)
                                                                                        ELSE " + Motor.Sql.ConvChar("T.NIT") + Motor.Sql.Concat() + @" '-' " + Motor.Sql.Concat() + Motor.Sql.ConvChar("T.DV") + @"END )
		                                            WHEN CC.CUENTATIPO = 'D' THEN ( CASE
				                                                                        WHEN " + Motor.Sql.Owner() + @"COLECCIONCONCEPTO_FRCL('INTVISUALTNSI3', L.CODCONCEPTO) IS NOT NULL  THEN " + Motor.Sql.ConvChar("EM.NITEMPRESA") + Motor.Sql.Concat() + @" '-'" + Motor.Sql.Concat() + Motor.Sql.ConvChar("EM.DIGITOVERIFICACION") + @"ELSE " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6202)
                                                                                   END)
	                                            END AS NIT,
	                                            CASE
		                                            WHEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALCCOSTO', CTC.CODCENTROCOSTO) IS NULL
		                                            OR " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALCCOSTO', CTC.CODCENTROCOSTO) = '' THEN '00'
		                                            ELSE " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALCCOSTO', CTC.CODCENTROCOSTO)
	                                            END AS CENTROCOSTO,CASE 
                                                    WHEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALAREA', VD.CODAREA) IS NOT NULL
                                                      THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALAREA', VD.CODAREA)
                                                    ELSE '00'  END AS AREA,
	                                             CASE WHEN L.TIPOCONCEPTO='D' THEN 'C' 
                                                      WHEN L.TIPOCONCEPTO='I' THEN 'D'
                                                      WHEN L.TIPOCONCEPTO='F' THEN 'D'
                                                END AS CUENTATIPO,
                                                CT.CUENTACONTABLE,
	                                            SUM( L.VALOR)
                                           FROM LIQUIDACION_TCL L 

                                                INNER JOIN CENTROCOSTO_TPP CTC ON CTC.CODCENTROCOSTO = L.CODCENTROCOSTO
                                                INNER JOIN CONCEPTO_TCL C ON c.CODCONCEPTO = l.CODCONCEPTO
                                                INNER JOIN CUENTACONCEPTO_TCL CC ON CC.CODCONCEPTO = l.CODCONCEPTO AND CC.TIPOCONCEPTO = L.TIPOCONCEPTO
                                                LEFT JOIN TERCEROS_TCL T ON T.CODTERCERO = L.CODTERCERO
                                                INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION  AND VD.VINCULACIONDET = L.VINCULACIONDET
                                                INNER JOIN CUENTASCONTABLES_TCL CT ON CT.CODCUENTA = CC.CODCUENTA
                                                INNER JOIN EMPRESA_TPP EM ON EM.CODEMPRESA = 1
                                            WHERE
	                                            1 = 1
                                              AND L.TIPOCONCEPTO  IN ('F') 
	                                           AND L.CODNOMINA=" + Motor.CrearParam(dcDetalle, "CODNOMINA", Codnomina) + @" AND L.CODCENTROCOSTO LIKE " + Motor.CrearParam(dcDetalle, "CODCENTROCOSTO", Codcentrocosto) + Motor.Sql.Concat() + @"'%'
                                               AND (L.CTACREDITO IS NOT NULL or L.CTADEBITO IS NOT NULL)
                                               AND L.CODCONCEPTO IN (SELECT CODCONCEPTO FROM COLECCIONCONCEPTO_TCL WHERE CODCOLECCION ='TNSSSF')
                                            GROUP BY
	                                            CT.CODCUENTA,
	                                            CASE 
                                                    WHEN CC.CUENTATIPO = 'C' THEN (CASE
                                                                                        WHEN " + Motor.Sql.Owner() + @"COLECCIONCONCEPTO_FRCL('INTVISUALTNSI1', L.CODCONCEPTO) IS NOT NULL THEN " + Motor.Sql.ConvChar("EM.NITEMPRESA") + Motor.Sql.Concat() + @"'-'" + Motor.Sql.Concat() + Motor.Sql.ConvChar("EM.DIGITOVERIFICACION") + @"
				                                                                        WHEN " + Motor.Sql.Owner() + @"COLECCIONCONCEPTO_FRCL('INTVISUALTNSI2', L.CODCONCEPTO) IS NOT NULL THEN " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6202)
                                                                                        ELSE " + Motor.Sql.ConvChar("T.NIT") + Motor.Sql.Concat() + @" '-' " + Motor.Sql.Concat() + Motor.Sql.ConvChar("T.DV") + @"
                                                                                 END )
		                                            WHEN CC.CUENTATIPO = 'D' THEN (CASE
				                                                                        WHEN " + Motor.Sql.Owner() + @"COLECCIONCONCEPTO_FRCL('INTVISUALTNSI3', L.CODCONCEPTO) IS NOT NULL  THEN " + Motor.Sql.ConvChar("EM.NITEMPRESA") + Motor.Sql.Concat() + @" '-'" + Motor.Sql.Concat() + Motor.Sql.ConvChar("EM.DIGITOVERIFICACION") + @"ELSE " + Motor.Sql.Owner() + @"CONFIGURACION_FRH(6202)
                                                                                    END)
	                                            END,
	                                            CASE
		                                            WHEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALCCOSTO', CTC.CODCENTROCOSTO) IS NULL
		                                            OR " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALCCOSTO', CTC.CODCENTROCOSTO) = '' THEN '00'
		                                            ELSE " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALCCOSTO', CTC.CODCENTROCOSTO)
	                                            END,CASE 
                                                    WHEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALAREA', VD.CODAREA) IS NOT NULL
                                                      THEN " + Motor.Sql.Owner() + @"ALIASNUMERO_FRH('TNSVISUALAREA', VD.CODAREA)
                                                    ELSE '00'  END,
	                                            CASE WHEN L.TIPOCONCEPTO='D' THEN 'C' 
                                                     WHEN L.TIPOCONCEPTO='I' THEN 'D' 
                                                     WHEN L.TIPOCONCEPTO='F' THEN 'D'END,
                                                CT.CUENTACONTABLE 
                                                ORDER BY CUENTATIPO DESC";

                Motor.ValorParam(dcDetalle, "CODNOMINA", Codnomina);
                Motor.ValorParam(dcDetalle, "CODCENTROCOSTO", Codcentrocosto);

                using (drDetalle = dcDetalle.ExecuteReader())
                {
                    while (drDetalle.Read())
                    {
                        sbLinea.Clear();
                        // Rows with a zero value still advance dFila, so they alone can make
                        // Ejecutar finish and store the file even though nothing is written for
                        // them.
                        dFila = dFila + 1;
                        if (dFila == 1 || dFila % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dFila.ToString());

                        // Truncated once and reused for the line, the zero test and the running
                        // sum.
                        ValorSSFDO = System.Math.Truncate(decimal.Parse(drDetalle.GetValue(6).ToString()));
                        sbLinea.Append(drDetalle.GetValue(0).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(1).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(2).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(3).ToString() + sSeparador);
                        sbLinea.Append((ValorSSFDO).ToString() + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(4).ToString() + sSeparador);
                        sbLinea.Append(Tipodocumento + sSeparador);
                        sbLinea.Append(NumeroDocumento + sSeparador);
                        sbLinea.Append(string.Empty + sSeparador);
                        sbLinea.Append(string.Empty + sSeparador);
                        sbLinea.Append(string.Empty + sSeparador);
                        sbLinea.Append(string.Empty + sSeparador);
                        sbLinea.Append(drDetalle.GetValue(5).ToString() + sSeparador);

                        // A zero-valued group is neither written nor summed; the next row clears
                        // the buffer it filled.
                        if (ValorSSFDO != 0)
                        {
                            this.EscribirLinea(sbLinea, Posicion, drDetalle, true, false);
                            sNetoSSFDO = ValorSSFDO + sNetoSSFDO;
                        }
                       
                    }
                }
            }
        }

        // ---------------------Neto de las cuentas Cuenta 1 ---------------------------

        public void Neto(string NumeroDocumento, string Tipodocumento)
        {
                // Writes the balancing credit line on the first account of CuentaContable with the
                // company Nit, always, even when the value is zero or negative. With totalDebito
                // 1,000,000 and totalCredito 300,000 it writes 700,000; with 200 and 500 it writes
                // -300, still marked C. Truncate changes nothing, because both totals already hold
                // truncated values.
                NetoTotal1 = System.Math.Truncate(totalDebito - totalCredito);
                string[] CuentaContable1 = CuentaContable.Split(',');
                sbLinea.Clear();
                sbLinea.Append(CuentaContable1[0].ToString() + sSeparador);
                sbLinea.Append(Nit + sSeparador);
                sbLinea.Append("00" + sSeparador);
                sbLinea.Append("00" + sSeparador);
                sbLinea.Append(NetoTotal1.ToString() + sSeparador);
                sbLinea.Append("C" + sSeparador);
                sbLinea.Append(Tipodocumento + sSeparador);
                sbLinea.Append(NumeroDocumento + sSeparador);
                sbLinea.Append(string.Empty + sSeparador);
                sbLinea.Append(string.Empty + sSeparador);
                sbLinea.Append(string.Empty + sSeparador);
                sbLinea.Append(string.Empty + sSeparador);
                // The last field labels the line, in the position where detail lines carry
                // CUENTACONTABLE.
                sbLinea.Append("Neto" + sSeparador);
                this.EscribirLinea(sbLinea, Posicion, drDetalle, true, false);
        }  

        public void NetoSSFDO(string NumeroDocumento, string Tipodocumento)
        {
            // Writes the credit line that balances the SSFDO debit lines, on the second account of
            // CuentaContable; index 1 needs a comma in that value, or the method throws before
            // writing.
            string[] CuentaContable1 = CuentaContable.Split(',');
            sbLinea.Clear();
            sbLinea.Append(CuentaContable1[1].ToString() + sSeparador);
            sbLinea.Append(Nit + sSeparador);
            sbLinea.Append("00" + sSeparador);
            sbLinea.Append("00" + sSeparador);
            sbLinea.Append(sNetoSSFDO.ToString() + sSeparador);
            sbLinea.Append("C" + sSeparador);
            sbLinea.Append(Tipodocumento + sSeparador);
            sbLinea.Append(NumeroDocumento + sSeparador);
            sbLinea.Append(string.Empty + sSeparador);
            sbLinea.Append(string.Empty + sSeparador);
            sbLinea.Append(string.Empty + sSeparador);
            sbLinea.Append(string.Empty + sSeparador);
            sbLinea.Append("Neto SSFDO" + sSeparador);
            // Skipped when DetalleSSFDO wrote nothing; in that case sNetoSSFDO adds zero to both
            // header totals in Ejecutar.
            if (sNetoSSFDO!=0)
            this.EscribirLinea(sbLinea, Posicion, drDetalle, true, false);
        }        

    }
}
