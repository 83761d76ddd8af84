/*
 * Builds a fixed-width payroll payment text file from one payroll run and stores it against a
 * report request. Inicializar must run first: it keeps the parameter XML, the request code and two
 * flags, and marks the request as starting. Ejecutar then reads the parameters by position through
 * ResultadoParametro and opens a connection. It writes a header, one detail record per employee
 * from a grouped SQL query, and a trailer, then fills the record count and total into the header
 * with SobreEscribir. Progress, completion and any exception are reported through PeticionBD under
 * the same request code.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Xml;




namespace EvbeLio.Rpt.CL
{
	/// <summary>
	/// Rutina que genera el archivo plano de pago de nómina para el banco.
	/// </summary>
	[SuppressMessage("Analysis", "IDISP006")]
    public class BancoOccidenteArchivo : BaseBD, IArchivosPLanos
	{
		#region "Declaraciones"

		/// <summary>
		/// Output writer shared by the header, detail and trailer steps; it also closes and stores
		/// the finished file.
		/// </summary>
		private HerramientasReportes prcHerramientas;
		//
		IDbConnection cnBD;
		//
		PeticionBD bdPeticion;

		UtilHG Funcion;
		/// <summary>
		/// Supplies the company account placed in the header and in generation type 1 detail
		/// records.
		/// </summary>
		UtilRptBD Util;
		//
		long CodPeticion;
		//
		bool bCterEspeciales;
		/// <summary>
		/// Set only by Inicializar and passed to both inicializarGeneracionArchivo and
		/// InsertarArchivoPlano.
		/// </summary>
		bool bArchivoBase;
		//
		//
		string sParamXML = "";
		//

        #endregion "Declaraciones"

        #region "Constructor"

		public BancoOccidenteArchivo(Motor MotorBD) : base(MotorBD)
		{
			prcHerramientas = new HerramientasReportes(Motor);
			bdPeticion = new PeticionBD(Motor);
			Funcion = new UtilHG();
			Util = new UtilRptBD(Motor);
		}

        #endregion "Constructor"

        #region "Enceabezado"
		/// <summary>
		/// The single object argument matches callbacks such as WaitCallback, so the run can be
		/// queued on another thread; the argument itself is ignored.
		/// </summary>
		public void Ejecutar( object o )
		{
			Ejecutar();
		}

		/// <summary>
		/// Parameters by position: 0 payroll, 1 scheme group, 2 procedence group, 3 cost-centre
		/// pattern, 4 bank group, 5 bank code, 6 process date, 7 account code, 8 office, 9
		/// transaction type, 10 alternate account, 11 generation type.
		/// </summary>
		public void Ejecutar()
        {
            // Requeridos para encabezado
            string sNomModelo = "BancoPopular", sCodModelo = "BancoPopular";
            string FechaFormatoCorto;
            string sCodTipoArchivo = "yyyyMMdd";
			decimal OficinaGeneradora;
            // NumReg numbers each detail record and later becomes the record count in the trailer
            // and the header.
            decimal NumReg = 0;
			decimal ValorAcumulado = 0;
			decimal ValorTotal = 0;
            decimal CodBanco;
            decimal CodCuenta;
            long lFila = 0;
			int TipoGeneracion = 0;
            //
            StringBuilder sbRegistro = new StringBuilder();
            //
            try
            {
                // The field cnBD is assigned as well, so the finally block can check and close it;
                // the using still disposes it on every exit.
                using ( IDbConnection cnBDq = cnBD = Motor.CrearConnection() )
                {
                    cnBD.Open();
					prcHerramientas.inicializarGeneracionArchivo( sNomModelo, sCodModelo, bArchivoBase );

					#region "Nomina"
					// decimal.Parse throws on non-numeric parameter text, which the catch turns
					// into an error state. Parameter 6 may come back as a DateTime; ToString
					// followed by DateTime.Parse round-trips it under the current culture before
					// it is formatted yyyyMMdd.
					CodBanco = decimal.Parse(ResultadoParametro(5).ToString() );

					// Inicio Fecha Proceso
					FechaFormatoCorto = DateTime.Parse(ResultadoParametro(6).ToString()).ToString(sCodTipoArchivo);
					CodCuenta = decimal.Parse(ResultadoParametro(7).ToString());
					// Fin Fecha Proceso

					//
					#endregion
					//
					#region "Encabezado"
					StringBuilder Linea  = new StringBuilder();
					//
					TipoGeneracion = int.Parse(ResultadoParametro(11).ToString());
					// Only generation types 1 and 2 get a header and a trailer.
					if(TipoGeneracion==1 || TipoGeneracion==2)
					{
						Linea.Append("1");
						Linea.Append("0000");
						Linea.Append(FechaFormatoCorto);
						//
						Linea.Append(Funcion.LPad("|", 4, '|') );
						Linea.Append("0" + Funcion.LPad("|", 15, '|') + "00");
						//
						Linea.Append(Funcion.LPad(Util.CuentaEmpresa(1, int.Parse(CodBanco.ToString()), 1, "0"), 16, '0') );
						Linea.Append(Funcion.LPad(CodCuenta.ToString(), 6, '0') );
						Linea.Append(Funcion.LPad("0", 142, '0') );
						//
						if(bCterEspeciales)
							Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
						//
						lFila = prcHerramientas.EscribirLinea(Linea, true, true, lFila );
					}
					#endregion
					//
					#region "Detalle"
					IDbCommand cmdDetalle;
					// CrearParam puts named placeholders into the SQL text; ValorParam supplies
					// their values after the text is complete.
					using( cmdDetalle = Motor.CrearCommand(cnBD) )
					{
						// Returns one row per employee and bank account, with incomes and
						// deductions summed over the grouped columns. EXISTS keeps only rows whose
						// scheme, procedence and bank belong to the requested groups. The cost
						// centre is compared with LIKE, so the parameter may hold a pattern.
						cmdDetalle.CommandText = "Select " +
							"e.CodEmpleado, e.NumDocumento, " +
							"e.CodTipoDocumento, ev.Apellido1, " +
							"ev.Apellido2, ev.Nombre1, " +
							"ev.Nombre2, ev.Empleado, " +
							"lb.CodBanco, lb.TipoCuenta, " +
							"lb.NumCuenta, " + 
							"Sum(s.SumaIngresos), Sum(s.SumaEgresos) " + 
							"From " +
							"Empleado_TPP e, " +
							"Empleado_VIPP ev, " + 
							"Vinculacion_TPP v, " +
							"VinculacionDet_TPP vd, " +
							"LiquidacionBase_TCL lb, " +
							"SumIngresosEgresos_VICL s " + 
							"Where " +
							"vd.NumVinculacion=lb.NumVinculacion And vd.VinculacionDet=lb.VinculacionDet " +
							"And v.NumVinculacion=lb.NumVinculacion And e.CodEmpleado=v.CodEmpleado " +
							"AND ev.CodEmpleado = e.CodEmpleado " +
							"And s.CodNomina=lb.CodNomina And s.NumVinculacion=lb.NumVinculacion " +
							"And lb.CodNomina=" + Motor.CrearParam(cmdDetalle,"Liquidacion") + " And vd.CodCentroCosto like " + Motor.CrearParam(cmdDetalle,"CentroCosto") + " " +
							"And Exists( " +
							" Select 'X' From EsquemaGrupoDet_TCL eg,GrupoProcedenciaDet_TCL gp,BancoGrupoDet_TCL bg " +
							" Where eg.CodEsquema=vd.CodEsquema And gp.CodProcedencia=s.CodProcedencia And bg.CodBanco=lb.CodBanco " + 
							" And eg.CodEsquemaGrupo=" + Motor.CrearParam(cmdDetalle,"Esquemas") + 
							" And gp.CodGrupoProcedencia=" + Motor.CrearParam(cmdDetalle,"Procedencias") + 
							" And bg.CodBancoGrupo=" + Motor.CrearParam(cmdDetalle,"BancoGrupo") + " " +
							") Group by e.CodEmpleado, e.NumDocumento, e.CodTipoDocumento, " +
							"ev.Apellido1, ev.Apellido2, ev.Nombre1, " +
							"ev.Nombre2, ev.Empleado, lb.CodBanco, " +
							"lb.TipoCuenta, lb.NumCuenta";

						// Values are bound after the SQL text is built, since CrearParam only
						// declares the parameters.
						Motor.ValorParam(cmdDetalle,"Liquidacion", ResultadoParametro(0));
						Motor.ValorParam(cmdDetalle, "Esquemas", ResultadoParametro(1));
						Motor.ValorParam(cmdDetalle,"Procedencias", ResultadoParametro(2));
						Motor.ValorParam(cmdDetalle, "CentroCosto", ResultadoParametro(3));
						Motor.ValorParam(cmdDetalle, "BancoGrupo", ResultadoParametro(4));
						#region "Extraccion"


						IDataReader dr;
						using( dr = cmdDetalle.ExecuteReader() )
						{
							decimal ValorIngreso;
							decimal ValorEgreso;
							string TipoCuentaHomologada;

							string CuentaEmpleado = "";
							string TipoCuenta = "";
							decimal BancoEmpleado;
							decimal EmpleadoEncontrado;
							string CodTipoTransaccion;
							//
							while( dr.Read() )
							{
								// Barra de Proceso
								NumReg += decimal.One;
								// Progress is posted on row 1 and then on every 500th row (500,
								// 1000, …), which limits status writes.
								if ( NumReg == decimal.One || NumReg % 500 == decimal.Zero )
									bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + NumReg.ToString() );
								// Fin barra de proceso
								//
								TipoCuenta = Funcion.Nvl(dr,9,@" ").ToString();
								CuentaEmpleado = Funcion.Nvl(dr,10,"0").ToString();
								BancoEmpleado = decimal.Parse(Funcion.Nvl(dr,8,0).ToString());
								// 
								TipoCuentaHomologada = Funcion.Decode(TipoCuenta,"1","A","2","C","3",@" ","G",@" ",TipoCuenta).ToString();
								// Same pair layout: bank 0→1, the company bank CodBanco→2,
								// otherwise 3; the result is written into the record.
								EmpleadoEncontrado = decimal.Parse(Funcion.Decode(BancoEmpleado,0,1,CodBanco,2,3).ToString());
								//
								OficinaGeneradora = decimal.Parse(ResultadoParametro(8).ToString());
								CodTipoTransaccion = ResultadoParametro(9).ToString();
								ValorIngreso = decimal.Parse(dr.GetValue(11).ToString());
								ValorEgreso = decimal.Parse(dr.GetValue(12).ToString());
								ValorTotal = ValorIngreso - ValorEgreso;
								// Net pay is cut to whole units, e.g. 1500.75 − 200.50 = 1300.25 →
								// 1300; the accumulated total adds the truncated values.
								ValorTotal = decimal.Truncate(ValorTotal);
								ValorAcumulado += ValorTotal;
								//
								sbRegistro.Clear();
								//
								if ( TipoGeneracion == 1 )
								{
									// The type 1 record carries the company account from
									// UtilRptBD; the type 2 record below takes parameter 10
									// instead and is otherwise built the same way.
									sbRegistro.Append("2");
									sbRegistro.Append(Funcion.LPad(NumReg.ToString(),4,'0'));
									sbRegistro.Append(Funcion.LPad(Util.CuentaEmpresa(1, int.Parse(CodBanco.ToString()), 1, "0"), 16, '0') );

									sbRegistro.Append(Funcion.RPad(dr.GetValue(7).ToString(),30,' ') );
									sbRegistro.Append(Funcion.LPad(dr.GetValue(1).ToString(),11,'0') );
									sbRegistro.Append(Funcion.LPad(dr.GetValue(8).ToString(),4,'0') );
									sbRegistro.Append(FechaFormatoCorto);
									sbRegistro.Append(EmpleadoEncontrado);
									// The whole amount is padded to 13 and "00" is appended as a
									// zero cents part: 1300 → 0000000001300 + 00.
									sbRegistro.Append(Funcion.LPad(ValorTotal.ToString(), 13,'0') + "00");
									sbRegistro.Append(Funcion.RPad(CuentaEmpleado,16,' ') );
									sbRegistro.Append(Funcion.LPad(OficinaGeneradora.ToString(),12,' ') );
									sbRegistro.Append(TipoCuentaHomologada);
									sbRegistro.Append(Funcion.RPad(CodTipoTransaccion,80,' ') );
								}
								//
								if ( TipoGeneracion == 2 )
								{
									// Parameter 10 replaces the company account in this layout.
									String Cuenta = ResultadoParametro(10).ToString();

									sbRegistro.Append("2");
									sbRegistro.Append(Funcion.LPad(NumReg.ToString(),4,'0'));

									sbRegistro.Append(Funcion.LPad(Cuenta,16,'0'));
									sbRegistro.Append(Funcion.RPad(dr.GetValue(7).ToString(),30,' ') );
									sbRegistro.Append(Funcion.LPad(dr.GetValue(1).ToString(),11,'0') );
									sbRegistro.Append(Funcion.LPad(dr.GetValue(8).ToString(),4,'0') );
									sbRegistro.Append(FechaFormatoCorto);
									sbRegistro.Append(EmpleadoEncontrado);
									sbRegistro.Append(Funcion.LPad(ValorTotal.ToString(), 13,'0') + "00");
									sbRegistro.Append(Funcion.RPad(CuentaEmpleado,16,' ') );
									sbRegistro.Append(Funcion.LPad(OficinaGeneradora.ToString(),12,' ') );
									sbRegistro.Append(TipoCuentaHomologada);
									sbRegistro.Append(Funcion.RPad(CodTipoTransaccion,80,' ') );

								}
								//
								if ( bCterEspeciales )
									sbRegistro = prcHerramientas.ReemplazarCaracteresEspeciales(sbRegistro);
								// Called with the current reader row before that row's line is
								// written.
								prcHerramientas.GenerarNodoGuia( dr );
								// Detail writes pass false and row 0 and discard the result, so
								// lFila only follows the header and trailer writes.
								prcHerramientas.EscribirLinea(sbRegistro, true, false,0); 
							}
						}
						#endregion
					}
					#endregion
					//
					#region "Totales"



					if (TipoGeneracion == 1 || TipoGeneracion == 2)
					{
						// Reuses the detail builder; Clear drops the last detail record first.
						sbRegistro.Clear();
						sbRegistro.Append("3");
						sbRegistro.Append("9999");
						// Trailer type 3: fixed 9999, the record count, and the total with the
						// same appended "00" cents.
						sbRegistro.Append(Funcion.LPad(NumReg.ToString(),4,'0'));
						sbRegistro.Append(Funcion.LPad(ValorAcumulado.ToString(),16,'0') + "00");
						sbRegistro.Append(Funcion.LPad("0",172,'0'));
						//
						if( bCterEspeciales )
							sbRegistro = prcHerramientas.ReemplazarCaracteresEspeciales(sbRegistro);
						lFila = prcHerramientas.EscribirLinea(sbRegistro, true, true,lFila);
						//
						prcHerramientas.SobreEscribir(1, Funcion.LPad(NumReg.ToString(),4,'0'));
						prcHerramientas.SobreEscribir(2, Funcion.LPad(ValorAcumulado.ToString(),15,'0'));
					}
					#endregion
					//
					//
					#region "Finalizar" 

					bdPeticion.CambiarEstado( CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo" );
                    //
					prcHerramientas.TerminarGeneracionArchivo();
						
					// The file is closed by TerminarGeneracionArchivo before it is stored as TXT,
					// and the request is marked finished only after the insert returns.
					bdPeticion.CambiarEstado( CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo" );
                    //
					prcHerramientas.InsertarArchivoPlano(bArchivoBase,CodPeticion,"TXT",null);
                    //
					bdPeticion.CambiarEstado( CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado" );

					#endregion
                }
            }
            catch( Exception ex )
            {
                // Logs the exception and stores its full text as the request's error state;
                // nothing is rethrown.
                UtilHG.EventoCatch(ex);
				bdPeticion.CambiarEstado( CodPeticion, enumPeticionEstado.Error, ex.ToString() );
            }
            finally
            {
                // Closes the connection if it is still open; on a normal exit the using block has
                // already disposed it.
                if(cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
		}

		/// <summary>
		/// Must run before Ejecutar. It stores the XML that ResultadoParametro reads, plus the
		/// request code and flags, and replaces bdPeticion before posting the starting state.
		/// </summary>
		public void Inicializar( string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase )
		{
			sParamXML = ParamXML;
			CodPeticion = pCodPeticion;
			CterEspeciales = CterEspeciales;
			ArchivoBase = ArchivoBase;
			// Ejecutar reads the b-prefixed fields.
			bCterEspeciales = CterEspeciales;
			bArchivoBase = ArchivoBase;
			bdPeticion = new PeticionBD(Motor);
			bdPeticion.CambiarEstado( CodPeticion, enumPeticionEstado.Proceso, "Iniciando..." );
		}

		/// <summary>
		/// Reloads the XML on every call and takes the iIndex-th Param under
		/// PeticionReporte/Params. It returns a DateTime parsed as yyyy/MM/dd when TipoDato is "F",
		/// otherwise the Valor text. A missing node or an index past the list ends in an exception,
		/// and Cod must parse as a decimal.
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
			if(sTipoDatoParam == "F")
				oObjectReturn = DateTime.ParseExact(ChildNode.SelectSingleNode("Valor").InnerText,"yyyy/MM/dd",null);
			else //
				oObjectReturn = ChildNode.SelectSingleNode("Valor").InnerText.ToString();
			
			return oObjectReturn;
		}
        #endregion "Metodos"
    
    }
}
