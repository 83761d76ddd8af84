/*
 * Builds a semicolon-separated text report of benefit subscriptions and their payroll payments for
 * a range of employees and dates, and stores it against a request whose state is updated along the
 * way. A caller builds the class with a Motor, calls Inicializar with the parameter XML, request
 * code and two flags, and then calls Ejecutar. Ejecutar reads the four query parameters through
 * ResultadoParametro, runs one query and writes a header. Each data line is written one step
 * behind the reader, so every line shows the row read before, and the final row is written after
 * the loop. Any exception ends the run with the request in Error state.
 */
namespace EvbeLio.Rpt.CL
	{
	public class ExtractoBeneficioFlex : EVROLIN.HG.BD.BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
		{

		#region Declaración de Variables
		
		private EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;
		private System.Data.IDbConnection cnBD;
		private EVROLIN.HG.BD.PeticionBD bdPeticion;
		private EVROLIN.HG.Comun.UtilHG Funcion;
		private EVROLIN.HG.BD.UtilRptBD Util;
		/// <summary>
		/// Request code set by Inicializar; every state change made in Ejecutar is recorded against
		/// it.
		/// </summary>
		private System.Int64 CodPeticion;
		/// <summary>
		/// When true, each built line, header included, goes through ReemplazarCaracteresEspeciales
		/// before being written.
		/// </summary>
		private bool bCterEspeciales;
		/// <summary>
		/// Passed both to inicializarGeneracionArchivo and to InsertarArchivoPlano.
		/// </summary>
		private bool bArchivoBase;
		/// <summary>
		/// Read again on every ResultadoParametro call; until Inicializar sets it, LoadXml gets an
		/// empty string and throws, which Ejecutar turns into an Error state.
		/// </summary>
		private string sParamXML = "";
		/// <summary>
		/// Recomputed for each reader row in Ejecutar; true only when column 0 or column 4 differs
		/// from the stored previous row.
		/// </summary>
		private bool bCambioRegistro = false;

		
		#endregion Declaración de Variables


		#region Constructor

		///<summary>
		/// Constructor
		///</summary>
		public ExtractoBeneficioFlex( EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
			{
			prcHerramientas = new EVROLIN.HG.Proceso.HerramientasReportes(Motor);
			// Replaced by a new instance when Inicializar runs.
			bdPeticion = new EVROLIN.HG.BD.PeticionBD(Motor);
			Funcion = new EVROLIN.HG.Comun.UtilHG();
			Util = new EVROLIN.HG.BD.UtilRptBD(Motor);
			}

		#endregion Constructor


		#region Métodos
		
		///<summary>
		/// Método público al que se llama externamente para ejecutar este proceso				
		///</summary>
		public void Ejecutar(object o)
			{
			// The argument is ignored.
			Ejecutar();
			}
		
		public void Ejecutar()
			{
			string sNomArchivo = "NovedadesPorDisfrute";
			string sNomProceso = "NovedadesPorDisfrute";
			System.Text.StringBuilder sArchivo;
			decimal Saldo = 0;
			System.DateTime dtFechaInicio = System.DateTime.Now;
			string formatoFecha = "yyyy/MM/dd";
			string SeparadorCampo = ";";
			System.Data.IDbCommand cm;
			System.Data.IDataReader dr;
			System.Data.DataSet ds = new System.Data.DataSet();
			System.Data.DataTable dt = new System.Data.DataTable() ;
			object resultado = 0;
			// The sCambio* strings, dcValorSuscrito and dcBasicoSuscripcion hold the previously
			// read row, which is written only when the next row or the end of data arrives.
			string sCambioEmpleado = "";
			string sCambioTipoVin = "";
			string sCambioDesVin = "";
			string sCambioTipoBenef = "";
			string sCambioBenef = "";
			string sCambioSusc = "";
			string sCambioNom = "";
			string sCambioCto = "";
			string sCambioFechaSusc = "";
			string sCambioFechaLiq = "";
			string sCambioNomina = "";
			decimal dcValorSuscrito = 0;
			string sCambioValorPagado = "";
			decimal dcValorAcumulado = 0;
			decimal dcBasicoSuscripcion = 0;
			// Fixed multiplier in the DIASM day conversion below.
			decimal dcDiasSuscritos = 30;
			decimal dcDiasAcumulados = 0;
			decimal dcValorSaldo = 0;
			int iContador = 0;

			try
				{
				using (cnBD = Motor.CrearConnection())
					{
					cnBD.Open();
					// Opens the output before any line is written; TerminarGeneracionArchivo
					// closes it near the end.
					this.prcHerramientas.inicializarGeneracionArchivo(sNomArchivo, sNomProceso, this.bArchivoBase);
					#region Consulta
					this.bdPeticion.CambiarEstado(this.CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "En Proceso ");
					using (cm = Motor.CrearCommand(cnBD))
						{
						// Two branches joined by UNION ALL: paid liquidations inside the date
						// range, with a running sum of the same concept from FECHAINI up to each
						// liquidation date; and subscriptions with no such liquidation, which get
						// zero values, a null date and a blank payroll code. Each of the four
						// parameters is first named through CrearParam and later through
						// NombreParam. The ORDER BY is what lets the loop find group changes by
						// comparing with the previous row.
						cm.CommandText = " SELECT EV.CODEMPLEADO,   EV.EMPLEADO,    VT.VINCULACIONTIPO,  BSD.CODBENEFICIO,    B.BENEFICIO,    BT.BENEFICIOTIPO,    L.VALOR VALORPAGADO,    L.FECHALIQUIDACION,    L.CODNOMINA,    BCM.CTOPAGOBENEFICIO,    BS.CODSUSCRIPCION,    BS.FECHAINI,    BSD.VALOR VALORSUSCRITO,    VD.BASICO,    (SELECT SUM (l2.valor) FROM LIQUIDACION_TCL l2 WHERE l2.numvinculacion = l.numvinculacion AND l2.codconcepto = l.codconcepto  AND l2.fechaliquidacion >=  " + Motor.CrearParam(cm, "FECHAINI") + "   AND l2.fechaliquidacion <=l.fechaliquidacion ) AS VALORACUMULADO,    " + Motor.Sql.Owner() + "BasicoFecha_FRPP(VD.NUMVINCULACION, BS.FECHAINI) BASICOSUSCRIPCION    FROM BENEFICIOSUSCRIPCION_TBE BS,    BENEFICIOSUSCRIPCIONDET_TBE BSD,    BENEFICIO_TBE B,    BENEFICIOCONCEPTOMAPEO_TBE BCM,    LIQUIDACION_TCL L,    EMPLEADO_VIPP EV,   VINCULACIONDET_TPP VD,    VINCULACIONTIPO_TPP VT,    BENEFICIOTIPO_TBE BT    WHERE " + Motor.CrearParam(cm, "FECHAFIN") + " between BS.FECHAINI  and BS.FECHAFIN    AND BS.NUMVINCULACION = BSD.NUMVINCULACION    AND BS.CODSUSCRIPCION = BSD.CODSUSCRIPCION    AND B.CODBENEFICIO = BSD.CODBENEFICIO   AND BCM.CODBENEFICIO = BSD.CODBENEFICIO    AND L.NUMVINCULACION = BS.NUMVINCULACION    AND L.CODEMPLEADO = EV.CODEMPLEADO    AND L.CODCONCEPTO = BCM.CTOPAGOBENEFICIO    AND l.fechaliquidacion between  " + Motor.NombreParam("FECHAINI") + " and " + Motor.NombreParam("FECHAFIN") + "   AND EV.CODEMPLEADO BETWEEN   " + Motor.CrearParam(cm, "EMPLEADOINI") + " AND " + Motor.CrearParam(cm, "EMPLEADOFIN") + "   AND L.NUMVINCULACION = VD.NUMVINCULACION    AND L.VINCULACIONDET = VD.VINCULACIONDET    AND VD.CODVINCULACIONTIPO = VT.CODVINCULACIONTIPO    AND B.CODBENEFICIOTIPO = BT.CODBENEFICIOTIPO    UNION ALL    SELECT EV.CODEMPLEADO,    EV.EMPLEADO,    VT.VINCULACIONTIPO,    BSD.CODBENEFICIO,    B.BENEFICIO,    BT.BENEFICIOTIPO,    0 VALORPAGADO,    NULL FECHALIQUIDACION,    ' ' CODNOMINA,    BCM.CTOPAGOBENEFICIO,    BS.CODSUSCRIPCION,    BS.FECHAINI,    BSD.VALOR VALORSUSCRITO,    VD.BASICO,    0 AS VALORACUMULADO,    " + Motor.Sql.Owner() + "BasicoFecha_FRPP(VD.NUMVINCULACION, BS.FECHAINI) BASICOSUSCRIPCION    FROM BENEFICIOSUSCRIPCION_TBE BS,    BENEFICIOSUSCRIPCIONDET_TBE BSD,    BENEFICIO_TBE B,    BENEFICIOCONCEPTOMAPEO_TBE BCM,   EMPLEADO_VIPP EV,    VINCULACIONDET_TPP VD,   VINCULACIONTIPO_TPP VT,    BENEFICIOTIPO_TBE BT    WHERE " + Motor.NombreParam("FECHAFIN") + " between BS.FECHAINI  and BS.FECHAFIN    AND BS.NUMVINCULACION = BSD.NUMVINCULACION    AND BS.CODSUSCRIPCION = BSD.CODSUSCRIPCION    AND B.CODBENEFICIO = BSD.CODBENEFICIO    AND BCM.CODBENEFICIO = BSD.CODBENEFICIO    AND VD.NUMVINCULACION = BS.NUMVINCULACION    AND VD.CODEMPLEADO = EV.CODEMPLEADO    AND EV.CODEMPLEADO BETWEEN " + Motor.NombreParam("EMPLEADOINI") + " and " + Motor.NombreParam("EMPLEADOFIN") + "   AND NOT EXISTS              (                  SELECT L2.CODCONCEPTO FROM LIQUIDACION_TCL L2                  WHERE L2.NUMVINCULACION = BS.NUMVINCULACION                  AND L2.CODCONCEPTO = BCM.CTOPAGOBENEFICIO                  AND BCM.CODBENEFICIO = B.CODBENEFICIO                  AND L2.FECHALIQUIDACION between  " + Motor.NombreParam("FECHAINI") + " and " + Motor.NombreParam("FECHAFIN") + "             )    AND VD.FECHAINI = (SELECT MAX(VD1.FECHAINI) FROM VINCULACIONDET_TPP VD1 WHERE NUMVINCULACION = VD.NUMVINCULACION)    AND VD.CODVINCULACIONTIPO = VT.CODVINCULACIONTIPO    AND B.CODBENEFICIOTIPO = BT.CODBENEFICIOTIPO    ORDER BY CODEMPLEADO, BENEFICIO, FECHALIQUIDACION ";
						// XML Param positions 0 to 3 feed employee start, employee end, start date
						// and end date.
						Motor.ValorParam(cm, "EMPLEADOINI", ResultadoParametro(0));
						Motor.ValorParam(cm, "EMPLEADOFIN", ResultadoParametro(1));
						Motor.ValorParam(cm, "FECHAINI", ResultadoParametro(2));
						Motor.ValorParam(cm, "FECHAFIN", ResultadoParametro(3));
						// IDbCommand.CommandTimeout is in seconds.
						cm.CommandTimeout = 1000;
						using (dr = cm.ExecuteReader())
							{
							#endregion Consulta
							#region Valores enviados al archivo
							//Cabecera
							sArchivo = new System.Text.StringBuilder();
							sArchivo.Append("CodEmpleado" + SeparadorCampo);
							sArchivo.Append("Empleado" + SeparadorCampo);
							sArchivo.Append("TipoVinculacion" + SeparadorCampo);
							sArchivo.Append("Beneficio" + SeparadorCampo);
							sArchivo.Append("DiasSuscritos" + SeparadorCampo);
							sArchivo.Append("DiasAcumulados" + SeparadorCampo);
							sArchivo.Append("SaldoDias" + SeparadorCampo);
							sArchivo.Append("TipoBeneficio" + SeparadorCampo);
							sArchivo.Append("ValorPagado" + SeparadorCampo);
							sArchivo.Append("FechaLiquidacion" + SeparadorCampo);
							sArchivo.Append("Nomina" + SeparadorCampo);
							sArchivo.Append("Suscripcion" + SeparadorCampo);
							sArchivo.Append("FechaSuscripcion" + SeparadorCampo);
							sArchivo.Append("ValorSuscrito" + SeparadorCampo);
							sArchivo.Append("ValorAcumulado" + SeparadorCampo);
							sArchivo.Append("Saldo" + SeparadorCampo);

							if (bCterEspeciales)
								sArchivo = prcHerramientas.ReemplazarCaracteresEspeciales(sArchivo);
							prcHerramientas.GenerarNodoGuia(dr);
							// The header is the only write whose third argument is true.
							prcHerramientas.EscribirLinea(sArchivo, true, true, 0);

							decimal dcValorAcumuladoLiq = 0;
							decimal dcDiasAcumuladosLiq = 0;
							decimal dcSaldoDias = 0;
							decimal dcValorSaldo1 = 0;

							while (dr.Read())
								{
								iContador++;
								// Progress is recorded on row 1 and then on rows 500, 1000, 1500
								// and so on.
								if ((iContador == 1) || (iContador % 500 == 0))
									this.bdPeticion.CambiarEstado(this.CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "En Proceso Fila: " + iContador.ToString());
								dcValorSaldo1 = dcValorSaldo;
								dcDiasAcumuladosLiq = 0;
								dcValorAcumuladoLiq = 0;
								// Balance of the current row: column 12 minus column 14. It is
								// saved into dcValorSaldo1 first because the line built below
								// belongs to the previous row; a non-numeric value makes
								// decimal.Parse throw.
								dcValorSaldo = decimal.Parse(dr.GetValue(12).ToString()) - decimal.Parse(dr.GetValue(14).ToString());//Saldo

								bCambioRegistro = false;
								// On the first row nothing is stored yet, so no change is flagged
								// and that row's values are only stored.
								if (sCambioEmpleado != dr[0].ToString())
									if (sCambioEmpleado != "")
										bCambioRegistro = true;
								if (sCambioBenef != dr[4].ToString())
									if (sCambioBenef != "")
										bCambioRegistro = true;	
								sArchivo.Clear();
								if (bCambioRegistro)
									{
									sArchivo.Append(sCambioEmpleado + SeparadorCampo);
									sArchivo.Append(sCambioTipoVin + SeparadorCampo);
									sArchivo.Append(sCambioDesVin + SeparadorCampo);
									sArchivo.Append(sCambioBenef + SeparadorCampo);
									// The compared value is what was stored from column 3 of the
									// previous row.
									if (sCambioTipoBenef == "DIASM") 
										{
										// Worked example: suscribed value 1,000,000, days 30 and
										// basic 3,000,000 give 10 days; a basic of zero throws
										// DivideByZeroException, which sends the request to Error.
										dcDiasAcumuladosLiq = dcValorSuscrito * dcDiasSuscritos / dcBasicoSuscripcion ;//Dias Acumulados
										dcValorAcumuladoLiq = decimal.Parse(sCambioValorPagado) * dcDiasSuscritos / dcBasicoSuscripcion;//Valor Acumulado
										dcSaldoDias = dcValorSaldo1 * dcDiasSuscritos / dcBasicoSuscripcion;//Saldo-dias
										// decimal.Round with no mode rounds halves to the even
										// digit, so 2.5 becomes 2 and 3.5 becomes 4.
										dcDiasAcumuladosLiq = decimal.Round(dcDiasAcumuladosLiq, 0);
										dcValorAcumuladoLiq = decimal.Round(dcValorAcumuladoLiq, 0);
										dcSaldoDias = decimal.Round(dcSaldoDias, 0);
										sArchivo.Append(dcDiasAcumuladosLiq.ToString() + SeparadorCampo);
										sArchivo.Append(dcValorAcumuladoLiq.ToString() + SeparadorCampo);
										sArchivo.Append(dcSaldoDias.ToString() + SeparadorCampo);
										dcValorAcumuladoLiq = 0;
										}
									else
										{
										sArchivo.Append(SeparadorCampo);
										sArchivo.Append(SeparadorCampo);
										sArchivo.Append(SeparadorCampo);
										}
									sArchivo.Append(sCambioSusc + SeparadorCampo);
									sArchivo.Append(sCambioNom + SeparadorCampo);
									sArchivo.Append(sCambioFechaLiq + SeparadorCampo);
									// No separator is added here because sCambioNomina already
									// ends with one.
									sArchivo.Append(sCambioNomina);
									sArchivo.Append(sCambioCto + SeparadorCampo);
									sArchivo.Append(sCambioFechaSusc + SeparadorCampo);
									sArchivo.Append(dcValorSuscrito.ToString() + SeparadorCampo);
									sArchivo.Append(sCambioValorPagado + SeparadorCampo);
									sArchivo.Append(dcValorSaldo1.ToString() + SeparadorCampo);
									if (bCterEspeciales)
										sArchivo = prcHerramientas.ReemplazarCaracteresEspeciales(sArchivo);
									prcHerramientas.GenerarNodoGuia(dr);
									prcHerramientas.EscribirLinea(sArchivo, true, false, 0);
									}
								else
									{						
									// Rows in the same group: the previous row is written with its
									// three day fields blank; on the first row nothing is written.
									if (sCambioEmpleado != "")
										{
										sArchivo.Append(sCambioEmpleado + SeparadorCampo);
										sArchivo.Append(sCambioTipoVin + SeparadorCampo);
										sArchivo.Append(sCambioDesVin + SeparadorCampo);
										sArchivo.Append(sCambioBenef + SeparadorCampo);
										sArchivo.Append(SeparadorCampo);
										sArchivo.Append(SeparadorCampo);
										sArchivo.Append(SeparadorCampo);						
										
										sArchivo.Append(sCambioSusc + SeparadorCampo);
										sArchivo.Append(sCambioNom + SeparadorCampo);
										sArchivo.Append(sCambioFechaLiq + SeparadorCampo);
										
										sArchivo.Append(sCambioNomina);
										sArchivo.Append(sCambioCto + SeparadorCampo);
										sArchivo.Append(sCambioFechaSusc + SeparadorCampo);
										
										// In these lines the suscribed value and paid value fields
										// stay empty and no balance follows.
										sArchivo.Append(SeparadorCampo);
										sArchivo.Append(SeparadorCampo);							
										sArchivo.Append("");
										
										if (bCterEspeciales)
											sArchivo = prcHerramientas.ReemplazarCaracteresEspeciales(sArchivo);
										prcHerramientas.GenerarNodoGuia(dr);
										prcHerramientas.EscribirLinea(sArchivo, true, false, 0);
										}
									}
								// Stores the current row for the next write: columns 0 to 6 go
								// into the first seven strings, column 8 plus a separator into
								// sCambioNomina, and columns 10, 11, 14, 12 and 15 into the fields
								// below.
								sCambioEmpleado = dr[0].ToString();
								sCambioTipoVin = dr.GetValue(1).ToString();
								sCambioDesVin = dr.GetValue(2).ToString();
								sCambioTipoBenef = dr.GetValue(3).ToString();
								sCambioBenef = dr[4].ToString();					
								sCambioSusc = dr.GetValue(5).ToString();
								sCambioNom = dr.GetValue(6).ToString();
								// Rows from the unpaid branch have a null date, and in that case
								// the field is left empty.
								if (!dr.IsDBNull(7))
									sCambioFechaLiq = dr.GetDateTime(7).ToString(formatoFecha);
								else
									sCambioFechaLiq = "";
								sCambioNomina = dr.GetValue(8).ToString() + SeparadorCampo;
								sCambioCto = dr.GetValue(10).ToString();
								// GetDateTime throws if column 11 is null for a row.
								sCambioFechaSusc = dr.GetDateTime(11).ToString(formatoFecha);
								sCambioValorPagado = dr.GetValue(14).ToString();
								dcValorSuscrito = decimal.Parse(dr.GetValue(12).ToString());
								dcValorAcumulado = decimal.Parse(dr.GetValue(13).ToString());
								dcBasicoSuscripcion = decimal.Parse(dr.GetValue(15).ToString());					
								dcDiasAcumulados = decimal.Parse(dr.GetValue(6).ToString());					
								}
							#region Escribe ultimo Registro
							// Writes the row left over from the loop; dcValorSaldo still holds
							// that row's balance, so no saved copy is needed. With no rows read, a
							// line of separators ending in the zero suscribed value and zero
							// balance is still written.
							sArchivo.Clear();
							sArchivo.Append(sCambioEmpleado + SeparadorCampo);
							sArchivo.Append(sCambioTipoVin + SeparadorCampo);
							sArchivo.Append(sCambioDesVin + SeparadorCampo);
							sArchivo.Append(sCambioBenef + SeparadorCampo);
							if (sCambioTipoBenef == "DIASM")
								{
								dcDiasAcumuladosLiq = dcValorSuscrito * dcDiasSuscritos / dcBasicoSuscripcion;
								dcValorAcumuladoLiq = decimal.Parse(sCambioValorPagado) * dcDiasSuscritos / dcBasicoSuscripcion;
								dcSaldoDias = dcValorSaldo * dcDiasSuscritos / dcBasicoSuscripcion;
								dcDiasAcumuladosLiq = decimal.Round(dcDiasAcumuladosLiq, 0);
								dcValorAcumuladoLiq = decimal.Round(dcValorAcumuladoLiq, 0);
								dcSaldoDias = decimal.Round(dcSaldoDias, 0);

								sArchivo.Append(dcDiasAcumuladosLiq.ToString() + SeparadorCampo);
								sArchivo.Append(dcValorAcumuladoLiq.ToString() + SeparadorCampo);
								sArchivo.Append(dcSaldoDias.ToString() + SeparadorCampo);
								}
							else
								{
								sArchivo.Append(SeparadorCampo);
								sArchivo.Append(SeparadorCampo);
								sArchivo.Append(SeparadorCampo);
								}
							sArchivo.Append(sCambioSusc + SeparadorCampo);
							sArchivo.Append(sCambioNom + SeparadorCampo);
							sArchivo.Append(sCambioFechaLiq + SeparadorCampo);
							sArchivo.Append(sCambioNomina);
							sArchivo.Append(sCambioCto + SeparadorCampo);
							sArchivo.Append(sCambioFechaSusc + SeparadorCampo);
							sArchivo.Append(dcValorSuscrito.ToString() + SeparadorCampo);
							sArchivo.Append(sCambioValorPagado + SeparadorCampo);
							sArchivo.Append(dcValorSaldo);

							if (bCterEspeciales)
								sArchivo = prcHerramientas.ReemplazarCaracteresEspeciales(sArchivo);
							prcHerramientas.GenerarNodoGuia(dr);
							prcHerramientas.EscribirLinea(sArchivo, true, false, 0);
							#endregion
							// State order after the data: file closed, file inserted, then
							// Terminado.
							this.bdPeticion.CambiarEstado(this.CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Termina Generacion de Archivo");				
							this.prcHerramientas.TerminarGeneracionArchivo();
							#endregion Valores enviados al archivo
							this.bdPeticion.CambiarEstado(this.CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Inserta Archivo");
							// The closed output is stored for the request with type "TXT".
							this.prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, this.CodPeticion, "TXT");
							this.bdPeticion.CambiarEstado(this.CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Terminado, "Archivo Terminado");				
							}
						}
					}
				}
			catch (System.Exception ex)
				{
				// Any failure in the query, parsing or writing ends here; the request gets Error
				// state and the full exception text.
				EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
				this.bdPeticion.CambiarEstado(this.CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Error, ex.ToString());
				}
			}
		

		/// <summary>
		/// Must run before Ejecutar so the parameter XML, request code and flags are set; it also
		/// records the "Iniciando..." state for the request.
		/// </summary>
		public void Inicializar(string ParamXML, System.Int64 pCodPeticion, bool CterEspeciales, bool ArchivoBase)
			{
			this.sParamXML = ParamXML;
			this.CodPeticion = pCodPeticion;
			this.bCterEspeciales = CterEspeciales;
			this.bArchivoBase = ArchivoBase;
			this.bdPeticion = new EVROLIN.HG.BD.PeticionBD(this.Motor);
			this.bdPeticion.CambiarEstado(this.CodPeticion, EVROLIN.HG.BD.enumPeticionEstado.Proceso, "Iniciando...");
			}
			/// <summary>
			/// Returns the Valor of the iIndex-th Param under Params in the first PeticionReporte
			/// element: a DateTime when TipoDato is "F", otherwise the raw text. An index past the
			/// last Param yields a null node and a NullReferenceException.
			/// </summary>
			private object ResultadoParametro(int iIndex)
			{
			decimal Cod;
			object valor;
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				doc.LoadXml(sParamXML);
			System.Xml.XmlNode root = (System.Xml.XmlNode)doc.GetElementsByTagName("PeticionReporte")[0];
			System.Xml.XmlNode xParamsNodes = (System.Xml.XmlNode)root.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
				// Cod must be numeric or decimal.Parse throws, though its value is not used
				// further.
				Cod = decimal.Parse(xParamsNodes.SelectSingleNode("Cod").InnerText);
			string sTipoDato = xParamsNodes.SelectSingleNode("TipoDato").InnerText.ToString();
			if (sTipoDato == "F")
				valor = System.DateTime.ParseExact(xParamsNodes.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
			else
				valor = xParamsNodes.SelectSingleNode("Valor").InnerText.ToString();
			return valor;
			}
		#endregion Métodos
		}
	}
