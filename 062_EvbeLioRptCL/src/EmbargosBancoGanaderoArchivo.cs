/*
 * Builds a fixed-width text file of garnishment (embargo) payments for one payroll liquidation,
 * with one line per demandant account and the summed liquidation value. Inicializar must run
 * before Ejecutar, because it stores the XML parameter string, the request code and the two flags
 * that Ejecutar reads. Ejecutar opens a connection and starts the file through
 * HerramientasReportes. It then reads the format number from parameter 6 and runs a grouped query
 * filtered by parameters 0 to 4. For each row it builds a line whose account fields depend on
 * whether the bank code is "13" and on the format (1 or 2). Progress and the final state are
 * written through PeticionBD, and any exception sets the request to Error instead of propagating.
 */
#region Namespaces

using System;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

#endregion

namespace EvbeLio.Rpt.CL {
	/// <summary>
	/// Clase <see cref="EmbargosBancoGanaderoArchivo"/>
	/// Encargada del reporte plano de Embargos Banco Ganadero
	/// </summary>
	public class EmbargosBancoGanaderoArchivo : BaseBD, IArchivosPLanos {

		#region Constructor

		/// <summary>
		/// Creates the helpers shared by every method; bdPeticion is created again in Inicializar.
		/// </summary>
		public EmbargosBancoGanaderoArchivo( Motor MotorBD ): base ( MotorBD ) {
			prcHerramientas = new HerramientasReportes ( Motor );
			bdPeticion = new PeticionBD ( Motor );
			Funcion = new UtilHG ();
			Util = new UtilRptBD ( Motor ) ;
		}
		#endregion

		#region Funciones

		/// <summary>
		/// Función <see cref="Ejecutar"/>
		/// </summary>
		public void Ejecutar(object o) {
			// Lets the report run where a callback with one object argument is expected; the
			// argument is ignored.
			Ejecutar();
		}
		public void Ejecutar() {
			string NombreTablaBase = "BancoGanaderoDispersionArchivo";
			string NomReporte = "BancoGanaderoDispersion";
			StringBuilder sbLinea = new StringBuilder();
			Decimal NroRegistros = 0;

			try {
				using (cnBD = Motor.CrearConnection()) {
					cnBD.Open();

					// bArchivoBase comes from Inicializar, so the file is opened with the flag
					// given for this request.
					prcHerramientas.inicializarGeneracionArchivo(NombreTablaBase, NomReporte, bArchivoBase);

					// A non-numeric parameter 6 throws here and ends in the catch below. A number
					// other than 1 or 2 makes the account-type and account fields carry the text
					// "No existe estructura".
					iEstructura =  Int32.Parse( ResultadoParametro(6).ToString() );

					using (IDbCommand cmd = Motor.CrearCommand(cnBD)) {
						// Sums l.Valor per demandant account, which becomes column 7. Each embargo
						// is matched to its periodic novelty of origin 2 through the vinculation,
						// the embargo number (DetOrigen) and the start date. That novelty must be
						// in force on the liquidation date, and a null FechaFin counts as
						// open-ended. The Exists clause keeps only liquidations whose schema and
						// procedence belong to the requested groups.
						cmd.CommandText = @"
						Select eb.TipoDoc, eb.NumDocDemandante, eb.ApellidosDemandante, eb.NombresDemandante, eb.CodBanco, eb.TipoCuenta, eb.NumeroCuenta, Sum(l.Valor)
						From Empleado_TPP e, Vinculacion_TPP v, VinculacionDet_TPP vd, Embargo_TCL eb, NovPeriodica_TCL np, Liquidacion_TCL l, LiquidacionBase_TCL lb 
						Where v.NumVinculacion=l.NumVinculacion 
						And e.CodEmpleado=v.CodEmpleado
						And np.NumVinculacion=l.NumVinculacion 
						And np.CodConcepto=l.CodConcepto 
						And np.FechaIni <= l.Fecha 
						And (np.FechaFin >= l.Fecha Or np.FechaFin is NULL) 
						And eb.NumVinculacion=np.NumVinculacion 
						And eb.NumEmbargo=np.DetOrigen 
						And eb.FechaEmbargo=np.FechaIni
						And lb.CodNomina=l.CodNomina
						And lb.NumVinculacion=l.NumVinculacion 
						And vd.NumVinculacion=lb.NumVinculacion
						And vd.VinculacionDet=lb.VinculacionDet
						And np.Origen=2 
						And l.CodNomina=" + Motor.CrearParam(cmd, "Liquidacion") + @" 
						And vd.CodCentroCosto like " + Motor.CrearParam(cmd, "CentroCosto") + @" 
						And eb.CodTercero=" + Motor.CrearParam(cmd, "Tercero") + @"
						And Exists(
							Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp 
							Where eg.CodEsquema=vd.CodEsquema  
							And gp.CodProcedencia=l.CodProcedencia  
							And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmd, "Esquemas") + @" 
							And gp.CodGrupoProcedencia=" + Motor.CrearParam(cmd, "Procedencias") + @"
						)
						Group by eb.TipoDoc, eb.NumDocDemandante, eb.ApellidosDemandante, eb.NombresDemandante, eb.CodBanco, eb.TipoCuenta, eb.NumeroCuenta";

						// Parameter positions are fixed: 0 liquidation, 1 schema group, 2
						// procedence group, 3 cost-centre pattern (compared with like, so "%"
						// matches every centre) and 4 third party.
						Motor.ValorParam(cmd,"Liquidacion", ResultadoParametro( 0 ));
						Motor.ValorParam(cmd,"Esquemas", ResultadoParametro( 1 ));
						Motor.ValorParam(cmd,"Procedencias", ResultadoParametro( 2 ));
						Motor.ValorParam(cmd,"CentroCosto", ResultadoParametro( 3 ));
						Motor.ValorParam(cmd,"Tercero", ResultadoParametro( 4 ));

						using ( IDataReader dr = cmd.ExecuteReader() ) {
							// Parameter 5 is read once per run and written unchanged at the end of
							// every line, right-padded to 40.
							var TipoCuenta = ResultadoParametro(5).ToString();
							while ( dr.Read() ) {

								// Progress is reported on rows 1, 500, 1000 and so on, not on
								// every row.
								NroRegistros++;

								if (NroRegistros == 1 || NroRegistros % 500 == 0)
									bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + NroRegistros.ToString());

								// Nvl replaces a null column with the given default: "0" for codes
								// and numbers, a single space for names.
								var sTipoDoc = Funcion.Nvl(dr, 0, "0").ToString();
								var iCedula = Funcion.Nvl(dr, 1, "0").ToString();
								var sApellido = Funcion.Nvl(dr, 2, " ").ToString();
								var sNombre = Funcion.Nvl(dr, 3, " ").ToString();
								var sCodBanco = Funcion.Nvl(dr, 4, "0").ToString();
								var sTipoCuenta = Funcion.Nvl(dr, 5, "0").ToString();
								var sNumeroCuenta = Funcion.Nvl(dr, 6, "0").ToString();

								//2=AHORRO A=1 CORRIENTE C=2 OTROS
								if (iEstructura == 1)
									sTipoCuenta = Funcion.Decode(sTipoCuenta, "A", "02", "1", "02", "C", "01", "2", "01", "00").ToString();
								else if (iEstructura == 2)
									sTipoCuenta = Funcion.Decode(sTipoCuenta, "A", "0200", "1", "0200", "C", "0100", "2", "0100", "0000").ToString();
								else sTipoCuenta = "No existe estructura";


								// For bank "13" the account number goes into this block and the
								// later 17-character field is zeros. For any other bank this block
								// is sixteen zeros and the account goes into the 17-character
								// field.
								string CuentaGMF;
								if (sCodBanco == "13") {
									//Si el codigo del banco es GANADERO GNB = 13 ocurren las siguient
									//Rellana con ceros desde la izquierda hasta la posicion 10 el numero de la cuenta
									//Ej: sNumeroCuenta = 154653 --> 0000154653
									CuentaGMF = Funcion.Substr(Funcion.LPad(sNumeroCuenta, 10, '0'), 1, 4);
									//Agrega dos ceros a la izquierda
									CuentaGMF += "00";
									CuentaGMF += sTipoCuenta;

									//Si es formato 1 no realizar la funcion Funcion.LPad porque 
									//trunca el dato cuando se ejecuta en BD si excede a los 16 digitos
									if (iEstructura == 1) {
										// In format 1 the account number is used with no padding,
										// so the block is as long as the stored number.
										CuentaGMF = sNumeroCuenta;

									} else if (iEstructura == 2) {
										//Como se modifico la variable sTipoCuenta agregandole 01 o 02
										//Se vuelve a obtener el dato de la BD
										sTipoCuenta = Funcion.Nvl(dr, 5, "0").ToString();
										CuentaGMF = sNumeroCuenta;
										sTipoCuenta = Funcion.Decode(sTipoCuenta
											, "A", "0200", "1", "0200", "C", "0100", "2", "0100", "0000")
											.ToString();

									} else
										CuentaGMF = "No existe estructura";


								} else {
									//Si formato es 2 se vuelve a validar el sTipoCuenta 
									//por si no es ganadero no le lleguen los datos cambiados que hay arriba
									if (iEstructura == 2)
										sTipoCuenta = Funcion.Nvl(dr, 5, "0").ToString();

									// In format 2 the raw column is read again so the
									// two-character code comes from the stored value. For example,
									// raw "C" gives "01" here instead of the "0100" produced
									// above.
									sTipoCuenta = Funcion.Decode(sTipoCuenta
										, "A", "02", "1", "02", "C", "01", "2", "01", "00")
										.ToString();

									CuentaGMF = "0000000000000000";
								}


								// Line layout: document type (2), id (15) plus "0", "1", bank (4),
								// account block, account type ("00" for bank 13), account number
								// (17), amount (13), fixed "00", "00000000" and "9999", name (36),
								// three blank fields (36, 36, 48) and parameter 5 (40).
								sbLinea.Clear();
								// The document type is translated through the alias list
								// BANGANTIPODOC, with "0" as the default, before padding to two
								// digits.
								sbLinea.Append(Funcion.LPad(Util.AliasNumero("BANGANTIPODOC", sTipoDoc, "0"), 2, '0'));
								sbLinea.Append(Funcion.LPad(iCedula, 15, '0') + "0");
								sbLinea.Append("1");
								sbLinea.Append(Funcion.LPad(sCodBanco,4,'0'));
								sbLinea.Append(CuentaGMF);
								sbLinea.Append(Funcion.Decode(sCodBanco, "13", "00", sTipoCuenta));
								sbLinea.Append(Funcion.Decode(sCodBanco, "13", "00000000000000000", Funcion.RPad(sNumeroCuenta, 17, ' ')));

								// Column 7 is the grouped sum, written in its string form and
								// left-padded with zeros to 13 characters.
								sbLinea.Append(Funcion.LPad(dr.GetValue(7).ToString(),13,'0'));
								sbLinea.Append("00");
								sbLinea.Append("00000000");
								sbLinea.Append("9999");

								// Surname and given names are trimmed, joined by one space and
								// right-padded to 36.
								sbLinea.Append(Funcion.RPad(sApellido.Trim() + " " + sNombre.Trim(),36,' '));
								sbLinea.Append(Funcion.RPad(" ",36,' '));
								sbLinea.Append(Funcion.RPad(" ",36,' '));
								sbLinea.Append(Funcion.RPad(" ",48,' '));

								sbLinea.Append(Funcion.RPad(TipoCuenta, 40, ' '));

								// The replacement is applied to the whole assembled line and only
								// when the flag from Inicializar is set.
								if (bCterEspeciales)
									sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

								prcHerramientas.GenerarNodoGuia(dr);
								prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
							}
						}
					}

					// The file is finished before it is inserted, and the request is marked
					// Terminado only after the insertion succeeds.
					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
					prcHerramientas.TerminarGeneracionArchivo();
					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
					prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
				}

			} catch (Exception ex) {
				// Any failure, including parameter parsing, is recorded with the full exception
				// text and is not rethrown.
				bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
			} finally {
				if ( cnBD.State  == ConnectionState.Open ) cnBD.Close();
			}
		}

		/// <summary>
		/// Writes a file with the given single line, inserts it with the base-file flag set to
		/// false and marks the request Terminado.
		/// </summary>
		public void MensajeError(string NomReporte, string NombreTablaBase, StringBuilder sbLinea ) {
			prcHerramientas.inicializarGeneracionArchivo(NomReporte, NombreTablaBase, false);
			prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
			prcHerramientas.TerminarGeneracionArchivo();
			prcHerramientas.InsertarArchivoPlano(false, CodPeticion, "TXT");
			bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
		}

		/// <summary>
		/// Must be called before Ejecutar, because it supplies the parameter XML, the request code
		/// and the flags that Ejecutar uses.
		/// </summary>
		public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase) {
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
		/// Parses the whole parameter XML on every call and takes the Param at the zero-based index
		/// under the first PeticionReporte/Params element. TipoDato "F" is parsed as a date in
		/// yyyy/MM/dd format, and every other type is returned as the raw string. A missing node or
		/// badly formatted value throws to the caller.
		/// </summary>
		private Object ResultadoParametro( Int32 iIndex ) {
			XmlDocument xmlParametros = new XmlDocument();
			xmlParametros.XmlResolver = null;
			xmlParametros.LoadXml( sParamXML );
			XmlNode xmlPeticion = xmlParametros.GetElementsByTagName( "PeticionReporte" )[0];
			XmlNode xmlParametro = xmlPeticion.SelectSingleNode( "Params" ).SelectNodes( "Param" )[iIndex];
			Decimal iCODIGO = Decimal.Parse( xmlParametro.SelectSingleNode( "Cod" ).InnerText );
			string sTipo = xmlParametro.SelectSingleNode( "TipoDato" ).InnerText.ToString();
			Object oVALOR;
			if ( sTipo == "F" )
				oVALOR = DateTime.ParseExact( xmlParametro.SelectSingleNode( "Valor" ).InnerText, "yyyy/MM/dd", null );
			else
				oVALOR = xmlParametro.SelectSingleNode( "Valor" ).InnerText.ToString();
			return oVALOR;
		}
		#endregion

		#region Variables
		HerramientasReportes prcHerramientas;
		/// <summary>
		/// Assigned by the using block in Ejecutar and checked again in its finally block.
		/// </summary>
		IDbConnection cnBD;
		PeticionBD bdPeticion;
		UtilHG Funcion;
		UtilRptBD Util;
		/// <summary>
		/// Format selector taken from parameter 6; only 1 and 2 have a defined account-type coding.
		/// </summary>
		int iEstructura;
		long CodPeticion;
		bool bCterEspeciales;
		bool bArchivoBase;
		string sParamXML = "";
		#endregion
	}
}
