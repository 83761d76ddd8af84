/*
 * Builds a payroll payment text file whose layout is chosen by the Procedencia parameter (cases 1
 * to 8) and stores it against a report request. After Inicializar has stored the parameter XML,
 * request code and flags, Ejecutar opens a connection. For layouts 1, 3, 4, 5 and 8 it writes
 * header lines from a company/account query, then one detail line per employee account from a
 * grouped payroll query. The summed amount and row count go into header placeholders through
 * SobreEscribir, and no trailer line is written. Status changes and failures are posted through
 * PeticionBD under the request code.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
	/// <summary>
	/// Rutina que genera el archivo plano de pago de nómina para el banco.
	/// </summary>
	[SuppressMessage("Analysis","IDISP006")]
	public class BancoPopularArchivo : BaseBD, IArchivosPLanos
	{
		#region "Declaraciones"


		/// <summary>
		/// Output writer shared by the header, detail and total steps; it also closes and stores
		/// the finished file.
		/// </summary>
		private HerramientasReportes prcHerramientas;
		//
		IDbConnection cnBD;
		//
		PeticionBD bdPeticion;

		/// <summary>
		/// Padding helpers for fields that the SQL does not already pad.
		/// </summary>
		UtilHG Funcion;
		//
		long CodPeticion;
		//
		bool bCterEspeciales;
		/// <summary>
		/// Set by Inicializar and passed to inicializarGeneracionArchivo and InsertarArchivoPlano.
		/// </summary>
		bool bArchivoBase;
		//
		//
		string sParamXML = "";
		//

		#endregion "Declaraciones"

		#region "Constructor"

		public BancoPopularArchivo(Motor MotorBD)
			: base(MotorBD)
		{
			prcHerramientas = new HerramientasReportes(Motor);
			bdPeticion = new PeticionBD(Motor);
			Funcion = new UtilHG();
		}

		#endregion "Constructor"

		#region "Metodos"

		/// <summary>
		/// The object argument matches single-object callbacks such as WaitCallback; it is ignored.
		/// </summary>
		public void Ejecutar(object o)
		{
			Ejecutar();
		}

		/// <summary>
		/// Parameters by position: 0 payroll, 1 bank, 2 company account, 3 scheme group, 4
		/// procedence group, 5 date, 6 office, 7 layout (Procedencia).
		/// </summary>
		public void Ejecutar()
		{
			// Requeridos para encabezado
			string sNomModelo = "BancoPopularArchivo", sCodModelo = "BancoPopular";
			// One builder serves both header and detail lines; each row clears it before
			// appending.
			StringBuilder Linea = new StringBuilder();
			//
			long lFila = 0;

			// Total adds the whole-unit net pay (Valor2) and TotalRegistros counts detail rows;
			// both feed the header fill at the end.
			decimal Total = 0;
			decimal TotalRegistros = 0;
			//
			int Procedencia = 0;

			//
			try
			{

				// The field cnBD is assigned as well, so the finally block can check and close it.
				using (IDbConnection cnBDq = cnBD = Motor.CrearConnection())
				{
					cnBD.Open();
					prcHerramientas.inicializarGeneracionArchivo(sNomModelo, sCodModelo, bArchivoBase);
					//
					#region "Encabezado"

					//
					Procedencia = int.Parse(ResultadoParametro(7).ToString());
					// Layouts 2, 6 and 7 have no header.
					if (Procedencia == 1 || Procedencia == 3 || Procedencia == 4 || Procedencia == 5 || Procedencia == 8 )
					{
						IDbCommand cmdEncabezado;
						// Created without a connection, which is attached just before execution.
						// NombreParam refers to a parameter already declared by CrearParam, so
						// Oficina and Fecha each appear twice in the SQL but are bound once.
						// Oracle DECODE maps account type C→0 and A→1.
						using (cmdEncabezado = Motor.CrearCommand())
						{
							//
							cmdEncabezado.CommandText =
									" Select " +
									"'F' as IdEmpresa, " +
									"Decode(BEm.TipoCuenta,'C',0,'A',1,BEm.TipoCuenta) as TipoCuenta," +
									Motor.CrearParam(cmdEncabezado, "Oficina") + " as OficinaGeneradora1, " +
									"'13' as CodTransaccion," +
									Motor.NombreParam("Oficina") + " as OficinaGeneradora2, " +
									"null as TotalGiro, 'C' as LetraControl, " +
									"to_char(" + Motor.CrearParam(cmdEncabezado, "Fecha", DbType.Date) + ",'MMDD') as Periodo, " +
									"lpad(' ',81) as Filler, " +
									"to_char(" + Motor.NombreParam("Fecha") + ",'YYYYMMDD') as PeriodoE3, " +
									"rpad(Emp.Empresa,16) as Empresa," + Motor.CrearParam(cmdEncabezado, "Cuenta") + " as CuentaE3, " +
									"rpad(Emp.NitEmpresa,10) as Nit, " +
									"'V ' as Validar " +
									"From " +
									"   Empresa_TPP Emp, BancosEmpresa_TCL BEm " +
									"Where " +
									"   Emp.CodEmpresa = BEm.CodEmpresa And BEm.CodBanco =" + Motor.CrearParam(cmdEncabezado, "Banco") + " " +
									"And BEm.Cuenta = " + Motor.NombreParam("Cuenta");
							//
							Motor.ValorParam(cmdEncabezado, "Banco", ResultadoParametro(1));
							// Bound after every placeholder exists; Fecha was declared as
							// DbType.Date and to_char formats it as MMDD and YYYYMMDD.
							Motor.ValorParam(cmdEncabezado, "Cuenta", ResultadoParametro(2));
							Motor.ValorParam(cmdEncabezado, "Fecha", ResultadoParametro(5));
							Motor.ValorParam(cmdEncabezado, "Oficina", ResultadoParametro(6));
							//
							cmdEncabezado.Connection = cnBD;
							// Each company/account row writes its own header line, so several
							// matching rows give several headers.
							using (IDataReader dr = cmdEncabezado.ExecuteReader())
							{
								while (dr.Read())
								{
									// Empties the builder, so each header starts from scratch.
									Linea.Remove(0, Linea.Length);
                                    // Layouts 1 and 8 share this header and pad both office codes
                                    // to 3 with '0'.
                                    if (Procedencia == 1 || Procedencia == 8 )
									{
										// Creamos las lineas registro
										Linea.Append(dr["IdEmpresa"]);
										Linea.Append(dr["TipoCuenta"]);
										Linea.Append(Funcion.LPad(dr["OficinaGeneradora1"].ToString(), 3, '0'));
										Linea.Append(dr["CodTransaccion"]);
										Linea.Append(Funcion.LPad(dr["OficinaGeneradora2"].ToString(), 3, '0'));
										// The 14 '|' reserve the slot that SobreEscribir(1, …)
										// later fills with a 12-digit total plus "00".
										Linea.Append("|".PadLeft(14, '|'));
										Linea.Append(dr["LetraControl"]);
										Linea.Append(dr["Periodo"]);
										Linea.Append(dr["Filler"]);
										
									}
									// Layout 3 uses "01", the date, company, account and NIT; the
									// run of 6 '|' and the run of 17 after the "0" reserve the row
									// count (6) and the total (15 + "00").
									if (Procedencia == 3)
									{
										Linea.Append("01");
										Linea.Append(dr["PeriodoE3"]);
										Linea.Append(dr["Empresa"]);
										Linea.Append(dr["CuentaE3"]);
										Linea.Append(dr["Nit"]);
										Linea.Append("|".PadLeft(6, '|'));
										Linea.Append("0" + "|".PadLeft(17, '|'));

										Linea.Append(" ".PadLeft(12, ' '));
										Linea.Append(" ".PadLeft(10, ' '));
										Linea.Append(" ".PadLeft(71, ' '));
										Linea.Append(dr["Validar"]);

										Linea.Append(" ".PadLeft(40, ' '));
									}
									// Same fields as layout 1, but with a "G" prefix and unpadded
									// office codes.
									if (Procedencia == 4)
									{
										Linea.Append("G");
										Linea.Append(dr["TipoCuenta"]);
										Linea.Append(dr["OficinaGeneradora1"]);
										Linea.Append(dr["CodTransaccion"]);
										Linea.Append(dr["OficinaGeneradora2"]);
										Linea.Append("|".PadLeft(14, '|'));
										Linea.Append(dr["LetraControl"]);
										Linea.Append(dr["Periodo"]);
										Linea.Append(dr["Filler"]);
									}

									// Same as layout 4 with an "A" prefix.
									if (Procedencia == 5)
									{
										Linea.Append("A");
										Linea.Append(dr["TipoCuenta"]);
										Linea.Append(dr["OficinaGeneradora1"]);
										Linea.Append(dr["CodTransaccion"]);
										Linea.Append(dr["OficinaGeneradora2"]);
										Linea.Append("|".PadLeft(14, '|'));
										Linea.Append(dr["LetraControl"]);
										Linea.Append(dr["Periodo"]);
										Linea.Append(dr["Filler"]);
									}

									//
									if (bCterEspeciales)
										Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
									//
									prcHerramientas.GenerarNodoGuia(dr);
									//
									lFila = prcHerramientas.EscribirLinea(Linea, true, true, lFila);
								}
							}
						}
					}
					#endregion

					#region "Detalle"
					IDbCommand cmdDetalle;
					// Also created without a connection; it is attached before ExecuteReader.
					using (cmdDetalle = Motor.CrearCommand())
					{
						// The net pay sum for each employee account is given several ways. ValorE1
						// is cents, truncated and padded to 14 (1300.255 → 00000000130025),
						// ValorE2 the same padded to 18, and Valor2 whole units (1300). Columns
						// 20–23 hold the raw document, the trimmed name, the account type (C→2,
						// A→1) and the account number.
						cmdDetalle.CommandText =
							" Select " +
							"'F' as IdEmpresa, " +
							"Decode(LBa.TipoCuenta,'C','0','A','1','2','0','1','1','0') as TipoCuentaE1," +
							Motor.CrearParam(cmdDetalle,"Oficina") + " as OficinaGeneradora1, " +
							"'13' as CodTransaccion, " +
							"nvl(lpad(substr(LBa.NumCuenta,1,9),9,'0'),lpad('0',9,'0')) as NumCuentaE1," +
							"lpad(' ',8) as Filler, " +
							"lpad(trunc(Sum(SIE.SumaIngresos-SIE.SumaEgresos)*100),14,'0') as ValorE1, " +
							"trunc(Sum(SIE.SumaIngresos-SIE.SumaEgresos)) as Valor2," +
							"lpad('0',23,'0') as Filler2, " +
							"lpad(' ',8) as Filler3, " +
							"lpad('0',28,'0') as Filler4, " +
							"lpad(' ',13) as Filler5, " +
							"rpad(trim(Emp.NumDocumento),15) As Documento, " +
							"lpad(trunc(Sum(SIE.SumaIngresos-SIE.SumaEgresos)*100),18,'0') as ValorE2, " +
							"rpad(trim(Emp.Apellido1)||' '||trim(Emp.Apellido2)||' '||trim(Emp.Nombre1)||' '||trim(Emp.Nombre2),22) as Empleado," +
							"'000010029' as BancoDestino, " +
							"Decode(LBa.TipoCuenta,'C','22','A','32','2','22','1','32','22') as TipoCuentaE2, " +
							"nvl(rpad(LBa.NumCuenta,17),rpad(' ',17,' ')) as NumCuentaE2, " +
							"rpad('Pago Nomina Mes',80) As Adenda, " +
							"'V' As Validar," +
							"Emp.NumDocumento, "+
							"trim(trim(Emp.Apellido1)||' '||trim(Emp.Apellido2)||' '||trim(Emp.Nombre1)||' '||trim(Emp.Nombre2)), "+
							"Decode(LBa.TipoCuenta,'C','2','A','1',LBa.TipoCuenta), "+
							"lba.numcuenta "+
							"From " +
							"Empleado_TPP Emp, LiquidacionBase_TCL LBa, SumaIngresosEgresos_VICL SIE, " +
							"EsquemaGrupoDet_TCL EGD, GrupoProcedenciaDet_TCL GPD " +
							"Where	" +
							"LBa.CodNomina = SIE.CodNomina And LBa.NumVinculacion = SIE.NumVinculacion " +
							"And EGD.CodEsquema = SIE.CodEsquema And GPD.CodProcedencia = SIE.CodProcedencia " +
							"And Emp.CodEmpleado = SIE.CodEmpleado " +
							"And EGD.CodEsquemaGrupo =" + Motor.CrearParam(cmdDetalle,"Esquemas") + 
							" And GPD.CodGrupoProcedencia =" + Motor.CrearParam(cmdDetalle,"Procedencias") + 
							" And SIE.CodNomina =" + Motor.CrearParam(cmdDetalle,"Liquidacion") + 
							" And LBa.CodBanco =" + Motor.CrearParam(cmdDetalle,"Banco") + " " +
							"Group by LBa.TipoCuenta, LBa.NumCuenta, " +
							"Emp.NumDocumento, Emp.Apellido1," +
							"Emp.Apellido2,Emp.Nombre1," +
							"Emp.Nombre2";

						// Parameter positions differ from the header query: 3 schemes, 4
						// procedences, 0 payroll, 1 bank, 6 office.
						Motor.ValorParam(cmdDetalle, "Esquemas", ResultadoParametro(3));
						Motor.ValorParam(cmdDetalle, "Procedencias", ResultadoParametro(4));
						Motor.ValorParam(cmdDetalle, "Liquidacion", ResultadoParametro(0));
						Motor.ValorParam(cmdDetalle, "Banco", ResultadoParametro(1));
						Motor.ValorParam(cmdDetalle, "Oficina", ResultadoParametro(6));
						//
						#region "Extraccion"
						//
						cmdDetalle.Connection = cnBD;
						// Every row adds to the totals, whichever layout is selected.
						using (IDataReader dr = cmdDetalle.ExecuteReader())
						{
							//
							while (dr.Read())
							{
								// Valor2 is already truncated by the query, so Total stays a whole
								// number, e.g. 1300 + 250 = 1550.
								Total += decimal.Parse(dr["Valor2"].ToString());
								//
								TotalRegistros += decimal.One;
								//
								Linea.Remove(0, Linea.Length);
								// Layout 1 concatenates the E1 fields exactly as the SQL padded
								// them.
								if (Procedencia == 1)
								{
									Linea.Append(dr["IdEmpresa"]);
									Linea.Append(dr["TipoCuentaE1"]);
									Linea.Append(dr["OficinaGeneradora1"]);
									Linea.Append(dr["CodTransaccion"]);
									Linea.Append(dr["NumCuentaE1"]);
									Linea.Append(dr["Filler"]);
									Linea.Append(dr["ValorE1"]);
									Linea.Append(dr["Filler2"]);
									Linea.Append(dr["Filler3"]);
									Linea.Append(dr["Filler4"]);
									Linea.Append(dr["Filler5"]);
								}
								// Layouts 2 and 6 share the E2 layout; 6 swaps in its own amount
								// and a blank addenda.
								if (Procedencia == 2 || Procedencia == 6)
								{
									Linea.Append(dr["Documento"]);
									if (Procedencia == 2)
									{
										Linea.Append(dr["ValorE2"]);
									}
									else
									{
										// Column 7 is Valor2: whole units padded to 16 with
										// spaces, plus "00".
										Linea.Append(Funcion.LPad(dr.GetValue(7).ToString(),16,' ') + "00");
									}
									Linea.Append(dr["Empleado"]);
									Linea.Append(dr["BancoDestino"]);
									Linea.Append(dr["TipoCuentaE2"]);
									Linea.Append(dr["NumCuentaE2"]);
									if (Procedencia == 2)
									{ 
									Linea.Append(dr["Adenda"]);
									}
									else
									{
										Linea.Append(Funcion.LPad(" ",80,' '));
									}
									Linea.Append(dr["Validar"]);
								}
								// Layout 3 adds the "02" prefix and a space after the validation
								// mark.
								if (Procedencia == 3)
								{
									Linea.Append("02");
									Linea.Append(dr["Documento"]);
									Linea.Append(dr["ValorE2"]);
									Linea.Append(dr["Empleado"]);
									Linea.Append(dr["BancoDestino"]);
									Linea.Append(dr["TipoCuentaE2"]);
									Linea.Append(dr["NumCuentaE2"]);
									Linea.Append(dr["Adenda"]);
									Linea.Append(dr["Validar"] + " ");

									Linea.Append(" ".PadLeft(40, ' '));
								}
								// Layout 4 ends after the amount and pads with 72 spaces.
								if (Procedencia == 4)
								{
									Linea.Append("G");
									Linea.Append(dr["TipoCuentaE1"]);
									Linea.Append(dr["OficinaGeneradora1"]);
									Linea.Append(dr["CodTransaccion"]);
									Linea.Append(dr["NumCuentaE1"]);
									Linea.Append(dr["Filler"]);
									Linea.Append(dr["ValorE1"]);

									Linea.Append(" ".PadLeft(72, ' '));
								}
								if (Procedencia == 5)
								{
									Linea.Append("A");
									Linea.Append(dr["TipoCuentaE1"]);
									Linea.Append(dr["OficinaGeneradora1"]);
									Linea.Append(dr["CodTransaccion"]);
									Linea.Append(dr["NumCuentaE1"]);
									Linea.Append(dr["Filler"]);
									Linea.Append(dr["ValorE1"]);

									Linea.Append(dr["Filler2"]);
									Linea.Append(dr["Filler3"]);
									Linea.Append(dr["Filler4"]);
									Linea.Append(dr["Filler5"]);
								}
								// Layout 7 writes a comma-separated line: document, name, account
								// type, account, whole amount.
								if (Procedencia == 7)
								{
									Linea.Append(dr.GetValue(20) + ",");
									Linea.Append(dr.GetValue(21) + ",");
									Linea.Append(dr.GetValue(22) + ",");
									Linea.Append(dr.GetValue(23) + ",");
									Linea.Append(dr.GetValue(7));
								}
								//
								if (Procedencia == 8)
								{
									Linea.Append(dr["IdEmpresa"]);
									Linea.Append(dr["TipoCuentaE1"]);
									// Layout 8 pads the office to 3 and puts column 20, the
									// document number padded to 8 with '0', where the blank filler
									// would go.
									Linea.Append(Funcion.LPad(dr["OficinaGeneradora1"].ToString(), 3, '0'));
									Linea.Append(dr["CodTransaccion"]);
									Linea.Append(dr["NumCuentaE1"]);
									Linea.Append(Funcion.LPad(dr.GetValue(20).ToString(),8,'0'));
									Linea.Append(dr["ValorE1"]);
									Linea.Append(" ".PadLeft(72, ' '));
								}
								//
								if (bCterEspeciales)
									Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
								//
								prcHerramientas.GenerarNodoGuia(dr);
								//
								lFila = prcHerramientas.EscribirLinea(Linea, true, false, lFila);
							}
						}
						//
						#endregion
					}

					#endregion

					#region "Totales"
					// Slot 1 is the 14-'|' header placeholder. Substring keeps the first 12
					// characters, e.g. 1550 → 000000001550 + "00"; a total longer than 12 digits
					// loses its trailing digits.
					if (Procedencia == 1 || Procedencia == 4 || Procedencia == 5 || Procedencia == 8)
					{
							prcHerramientas.SobreEscribir(1, Total.ToString().PadLeft(12, '0').Substring(0, 12) + "00");
					}
					//
					if (Procedencia == 3)
					{
						// Layout 3: slot 1 takes the 6-wide row count, slot 2 the 15-digit total
						// plus "00", which makes 17.
						prcHerramientas.SobreEscribir(1, TotalRegistros.ToString().PadLeft(6, '0').Substring(0, 6));
						prcHerramientas.SobreEscribir(2, Total.ToString().PadLeft(15, '0').Substring(0, 15) + "00");
						//
					}

					#endregion

					#region "Finalizar"
					//
					prcHerramientas.TerminarGeneracionArchivo();
					//
					prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
					//
					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

					#endregion
				}
			}
			catch (Exception ex)
			{
                // Logs the exception, then marks the request failed with its full text; nothing is
                // rethrown.
                UtilHG.EventoCatch(ex);
				bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
			}
			finally
			{
				// The null check covers a failure before the connection was assigned.
				if (cnBD != null && cnBD.State == ConnectionState.Open)
					cnBD.Close();
			}
		}

		/// <summary>
		/// Must run before Ejecutar. It stores the XML that ResultadoParametro reads, plus the
		/// request code and flags, and replaces bdPeticion before posting the starting state.
		/// </summary>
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
		/// Reloads the XML on every call and takes the iIndex-th Param under
		/// PeticionReporte/Params. It returns a DateTime parsed as yyyy/MM/dd when TipoDato is "F",
		/// otherwise the Valor text. A missing node or an index past the list ends in an exception.
		/// </summary>
		private object ResultadoParametro(int iIndex)
		{
			decimal iCodigoParam;
			object oObjectReturn;

			string sTipoDatoParam;

			XmlDocument doc = new XmlDocument();
			doc.LoadXml(sParamXML);

			XmlNode Node = doc.GetElementsByTagName("PeticionReporte")[0];
			XmlNode ChildNode;

			//recuperamos la lista de nombres
			ChildNode = Node.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
			iCodigoParam = decimal.Parse(ChildNode.SelectSingleNode("Cod").InnerText);
			//
			sTipoDatoParam = ChildNode.SelectSingleNode("TipoDato").InnerText.ToString();
			//
			if (sTipoDatoParam == "F")
				oObjectReturn = DateTime.ParseExact(ChildNode.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
			else //
				oObjectReturn = ChildNode.SelectSingleNode("Valor").InnerText.ToString();

			return oObjectReturn;
		}
		#endregion "Metodos"
	}
}
