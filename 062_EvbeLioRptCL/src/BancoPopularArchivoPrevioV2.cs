/*
 * Builds a fixed-width payroll payment text file for a bank from one payroll liquidation, in one
 * of three layouts chosen by a request parameter. Inicializar must run first, because it stores
 * the parameter XML, the request code and two flags that Ejecutar reads. Ejecutar opens a
 * connection and reads its parameters through ResultadoParametro. It writes one header line from
 * summed income and deductions, then detail lines ordered by employee, each carrying a sequence
 * number that rises when the employee changes. Each line goes to HerramientasReportes, which
 * writes it and finally stores the file, while PeticionBD records progress and errors as status
 * changes on the request.
 */
using System;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using System.Xml;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.HG.Modelo;
using System.Data;
using EvbeLio.CL.Modelo;
namespace EvbeLio.Rpt.CL
{
	/// <summary>
	/// Layouts 1 and 2 select employees whose liquidation base row has no account number. Layout 3
	/// selects employees whose account matches the bank and account type read from configuration.
	/// </summary>
	public class BancoPopularArchivoPrevioV2 : BaseBD, IArchivosPLanos
	{
		
		private 
		
		HerramientasReportes prcHerramientas;
		/// <summary>
		/// Parameter XML set by Inicializar. ResultadoParametro parses it again on every call, so
		/// until Inicializar runs it is empty and LoadXml throws.
		/// </summary>
		string sParamXML = "";
		/// <summary>
		/// Set by Ejecutar when it opens the connection; every command is attached to it and the
		/// finally block closes it.
		/// </summary>
		private IDbConnection cnBD;
		
		private

		PeticionBD bdPeticion;
		UtilHG Funcion;
		/// <summary>
		/// Request whose status Ejecutar updates at each stage, including Error with the exception
		/// text.
		/// </summary>
		long CodPeticion;
		/// <summary>
		/// When true, each line passes through ReemplazarCaracteresEspeciales before it is written.
		/// </summary>
		bool bCterEspeciales;
		/// <summary>
		/// Passed both to inicializarGeneracionArchivo and to InsertarArchivoPlano.
		/// </summary>
		bool bArchivoBase;
		
		/// <summary>
		/// Inicializar later replaces the bdPeticion created here with a new instance.
		/// </summary>
		public BancoPopularArchivoPrevioV2(Motor MotorBD):base(MotorBD)
		{
			
			prcHerramientas = new HerramientasReportes(Motor);
			bdPeticion = new PeticionBD(Motor);
			Funcion = new UtilHG();
		}
		
		
		
		/// <summary>
		/// Ignores its argument and runs the same generation as the parameterless overload.
		/// </summary>
		public void Ejecutar(object o)
		{
			Ejecutar();
		}
		
		/// <summary>
		/// Runs the whole generation. Any exception is caught, logged with UtilHG.EventoCatch and
		/// recorded as the Error status, so the caller never receives it.
		/// </summary>
		public void Ejecutar()
		{
			string sMetodo = "BancoPopularArchivoPrevioV2";
			string sArchivoPlano = "BancoPopularArchivoPrevioV2";
			// Line counter passed into every EscribirLinea call, which returns the updated value.
			long lLinea = 0; 
			StringBuilder sLinea;
			
			int iFormato =0;
			int iCodGrupoEmpresa = 0;
			int iCodTipoEnvio = 0;
			int iTipoDocB = 0;
			
			string sLiquidacion ;
			DateTime dFechaLiq;
			DateTime dFechaFinLiq;
			DateTime dFEchaEnvioArchivo;
			
			string sUsuario = "";
			bool bCortarNodoGuia = false;
			// Header totals are kept in cents; decTotalDetalle counts detail rows for progress,
			// and decNumeroRegistros is the per-employee sequence starting at 1.
			decimal decTotalValorPago = 0; 
			decimal decTotalPago = 0;
			decimal decTotalDetalle = 0;
			decimal decNumeroRegistros = 1;
			bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Proceso,"Iniciando...");
			 
			try
			{
				// The connection goes both to the local and to the cnBD field, so commands and the
				// finally block use the field.
				using (IDbConnection cn = cnBD = Motor.CrearConnection())
				{
					IDbCommand cmd;
					IDataReader dr ;

					cnBD.Open();
					// Must run before the first EscribirLinea call.
					prcHerramientas.inicializarGeneracionArchivo(sMetodo, sArchivoPlano, bArchivoBase);
					
					// Parameters are read by position: 4 layout, 2 company group code, 3 send type
					// code, 0 liquidation (also bound as the payroll code), 1 procedence group.
					// int.Parse throws on non-numeric text, which ends in the Error status.
					iFormato = int.Parse(this.ResultadoParametro(4).ToString());
					iCodGrupoEmpresa = int.Parse(this.ResultadoParametro(2).ToString());
					iCodTipoEnvio = int.Parse(this.ResultadoParametro(3).ToString());
					sLiquidacion = this.ResultadoParametro(0).ToString();
					 			
					
					// The first four characters of the liquidation are taken as year and the next
					// two as month. The period starts on day 1 and UltimoDiaMes gives its last
					// day. A value shorter than six characters makes Substring throw.
					dFechaLiq = new DateTime(int.Parse(sLiquidacion.Substring(0,4)),int.Parse(sLiquidacion.Substring(4,2)),1);
					dFechaFinLiq = Convert.ToDateTime(Fecha.UltimoDiaMes(dFechaLiq));
					// Captured once, so every layout-3 detail line carries the same send time.
					dFEchaEnvioArchivo = DateTime.Now;
					
					
					sLinea = new StringBuilder();
					
					// Layouts 1 and 2 share the same queries and differ only in padding. Layout 3
					// has its own block further down.
					if(iFormato == 1 || iFormato == 2)
					{
						
						#region Generar Encabezado
						using (cmd = Motor.CrearCommand())
						{
						// Returns one row per payroll code with total income, total deductions and
						// the number of matching rows. Employees must belong to the procedence
						// group and have no account number in the liquidation base. With no
						// matching rows, GROUP BY returns nothing and no header line is written.
						cmd.CommandText = " SELECT "+
						                  " sum(s.SumaIngresos), "+
						                  " sum(s.SumaEgresos), "+
						                  " count(*) "+
						                  " FROM "+
						                  " Empleado_TPP e, "+
						                  " Empleado_vipp ev, "+						                  
						                  " SumaIngresosEgresos_VICL s,"+
						                  " liquidacionbase_tcl lb "+
						                  " WHERE "+
						                  " s.CodNomina=" + Motor.CrearParam(cmd,"Liquidacion")+
						                  " AND e.CodEmpleado = s.CodEmpleado "+ 
						                  " AND ev.codempleado=e.codempleado "+						                  
						                  " AND EXISTS( "+
						                  " SELECT 'X' FROM grupoprocedenciadet_tcl p "+
						                  " WHERE p.codprocedencia=s.CodProcedencia AND p.codgrupoprocedencia=" + Motor.CrearParam(cmd,"Procedencias") + ")"+
						
							" AND lb.numvinculacion=s.numvinculacion "+ 
						          " AND lb.codnomina=s.codnomina "+ 
						          " AND lb.numcuenta is null "+ 
						                  " GROUP BY s.codnomina ";
						                  
					Motor.ValorParam(cmd,"Liquidacion",ResultadoParametro(0));
					Motor.ValorParam(cmd,"Procedencias",ResultadoParametro(1));
					cmd.Connection = cnBD;
					using (dr = cmd.ExecuteReader())
					{
						bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Proceso,"En Proceso Encabezado");
						while (dr.Read())
						{
							sLinea.Clear();
							// Net pay in cents without a decimal point. Income 1500.255 and
							// deductions 300.10 give 1200.155; times 100 that is 120015.5,
							// truncated to 120015, then padded to 000000120015.
							decTotalValorPago = decimal.Parse(dr.GetValue(0).ToString()) - decimal.Parse(dr.GetValue(1).ToString());
							
							decTotalValorPago = decimal.Truncate(decTotalValorPago * 100);
							
							// Layout 1 header: group code zero-padded to 3, "   0", start and end
							// dates as yyMMdd, total to 12, row count to 5, 40 spaces, send type
							// padded to 2 and then to 3 with zeros, and a trailing "0".
							if (iFormato == 1) //NIT
							{
								
								sLinea.Append(this.Funcion.LPad(iCodGrupoEmpresa.ToString(),3,'0'));
								sLinea.Append("0".PadLeft(4,' '));					
								sLinea.Append(dFechaLiq.ToString("yyMMdd"));
								sLinea.Append(dFechaFinLiq.ToString("yyMMdd"));
								sLinea.Append(this.Funcion.LPad(decTotalValorPago.ToString(),12,'0'));
								sLinea.Append(this.Funcion.LPad(dr.GetValue(2).ToString(),5,'0'));
								sLinea.Append(" ".PadLeft(40,' '));
								sLinea.Append(this.Funcion.LPad(this.Funcion.LPad(iCodTipoEnvio.ToString(),2,'0'),3,'0')+ "0");
							}
							// Same as layout 1 except that the send type is padded to 2 with zeros
							// and then to 3 with spaces.
							if (iFormato == 2)
							{
								sLinea.Append(this.Funcion.LPad(iCodGrupoEmpresa.ToString(),3,'0'));
								sLinea.Append(" ".PadLeft(3,' ') + "0");					
								sLinea.Append(dFechaLiq.ToString("yyMMdd"));
								sLinea.Append(dFechaFinLiq.ToString("yyMMdd"));
								sLinea.Append(this.Funcion.LPad(decTotalValorPago.ToString(),12,'0'));
								sLinea.Append(this.Funcion.LPad(dr.GetValue(2).ToString(),5,'0'));
								sLinea.Append(" ".PadLeft(40,' '));
								sLinea.Append(this.Funcion.LPad(this.Funcion.LPad(iCodTipoEnvio.ToString(),2,'0'),3,' ') + "0");
							}
							if (iFormato == 3) //EXELIA
							{
								sLinea.Append(this.Funcion.LPad(iCodGrupoEmpresa.ToString(),3,'0'));
								sLinea.Append(" ".PadLeft(3,' ') + "0");					
								sLinea.Append(dFechaLiq.ToString("yyMMdd"));
								sLinea.Append(dFechaFinLiq.ToString("yyMMdd"));
								sLinea.Append(this.Funcion.LPad(decTotalValorPago.ToString(),12,'0'));
								sLinea.Append(this.Funcion.LPad(dr.GetValue(2).ToString(),5,'0'));
								sLinea.Append(" ".PadLeft(40,' '));
								sLinea.Append(this.Funcion.LPad(iCodTipoEnvio.ToString(),3,'0') + "0");
							}		
							if (bCterEspeciales)
							{
								// The helper returns the builder to use from here on, so the
								// reference is reassigned.
								sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
							}
							// Called with the reader for every line written.
							prcHerramientas.GenerarNodoGuia(dr);
							
							lLinea=prcHerramientas.EscribirLinea(sLinea, true, false, lLinea);
						}
					}
					}
					#endregion
					
					#region Generar Detalle
					using (cmd = Motor.CrearCommand())
					{
					// Detail rows are a UNION of two record types per employee. Type 1 carries
					// document number, name and the literal '1'; type 2 carries net pay (income
					// minus deductions), deductions and '012'. The filters match the header query.
					// ORDER BY 1,2 places each employee's type-1 row just before the type-2 row,
					// and UNION drops rows that are exact duplicates.
					cmd.CommandText = " SELECT "+
						" codempleado, "+
						" 1, "+
						" numdocumento, "+
						" empleado, "+
						" '1', "+
						" NULL AS SumaIngresos, "+
						" NULL AS SumaEgresos "+
						" FROM (" +
						" SELECT e.codempleado,e.numdocumento,ev.empleado "+
						" FROM "+
						" Empleado_TPP e, "+
						" Empleado_vipp ev, "+
						" SumaIngresosEgresos_VICL s, "+
						" liquidacionbase_tcl lb "+
						" WHERE "+
						" s.CodNomina= " + Motor.CrearParam(cmd,"Liquidacion")+								
						" AND e.CodEmpleado=s.CodEmpleado"+ 
						" AND ev.codempleado=e.codempleado "+
						" AND EXISTS("+
						" SELECT 'X' FROM grupoprocedenciadet_tcl p "+	
						" WHERE p.codprocedencia=s.CodProcedencia AND p.codgrupoprocedencia= " + Motor.CrearParam(cmd,"Procedencias") + ")" + 
						" AND lb.numvinculacion=s.numvinculacion "+ 
						" AND lb.codnomina=s.codnomina "+ 
						" AND lb.numcuenta IS NULL "+ 
						" ORDER BY e.codempleado "+
						" ) "+
						" UNION "+
						" SELECT "+
						" codempleado,"+
						" 2,"+
						" NULL, "+
						" NULL,"+
						" '012',"+
						" (SumaIngresos-SumaEgresos) AS Total,"+
						" SumaEgresos "+
						" FROM (" +
						" SELECT e.codempleado,e.numdocumento,sumaingresos,sumaegresos "+
						" FROM "+
						" Empleado_TPP e, "+
						
						" Empleado_vipp ev, "+
						
						" SumaIngresosEgresos_VICL s,"+
						" liquidacionbase_tcl lb "+ 
						" WHERE "+
						" s.CodNomina= " + Motor.CrearParam(cmd,"Liquidacion")+
						" AND e.CodEmpleado=s.CodEmpleado"+
						" AND ev.codempleado=e.codempleado "+ 
						" AND EXISTS("+
						" SELECT 'X' FROM grupoprocedenciadet_tcl p "+
						" WHERE p.codprocedencia=s.CodProcedencia AND p.codgrupoprocedencia= " + Motor.CrearParam(cmd,"Procedencias") + ")"+ 
						" AND lb.numvinculacion=s.numvinculacion "+
						" AND lb.codnomina=s.codnomina "+ 
						" AND lb.numcuenta IS NULL "+ 
						" ORDER BY e.codempleado "+
						" ) "+
						" ORDER BY 1,2 ";
					 
					 
					Motor.ValorParam(cmd,"Liquidacion",ResultadoParametro(0));
					Motor.ValorParam(cmd,"Procedencias",ResultadoParametro(1));
					cmd.Connection = cnBD;										
					using (dr = cmd.ExecuteReader())
					{
						bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Proceso,"En Proceso Detalle (Final)");						
						while (dr.Read())
						{
							sLinea.Clear();
							
							decTotalDetalle ++;
							
							// Progress is reported on the first row and on every 500th row: 1,
							// 500, 1000 and so on.
							if (decTotalDetalle ==1 || decTotalDetalle % 500 == 0)
								bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Proceso,"En Proceso Detalle - Fila: "+decTotalDetalle.ToString());
							
							
							// Column 1 holds the record type. Any value other than 1 or 2 leaves
							// the line empty, but it is still written.
							iTipoDocB = int.Parse(dr[1].ToString());
							
							
							// Layout 1 type-1 line: group 3, sequence 12, 3 spaces, document
							// zero-padded to 12, 6 spaces, name right-padded to 40, send type 3,
							// '1'. Type-2 line: group, sequence, 3 spaces, net pay and deductions
							// each padded to 8 with "00" appended, 39 spaces, '012'.
							if (iFormato == 1)
							{
								if (iTipoDocB == 1)
								{
									
									sLinea.Append(this.Funcion.LPad(iCodGrupoEmpresa.ToString(),3,'0'));
									sLinea.Append(this.Funcion.LPad(decNumeroRegistros.ToString(),12,'0'));
									sLinea.Append(" ".PadLeft(3,' '));
									sLinea.Append(this.Funcion.LPad(dr.GetValue(2).ToString(),12,'0'));
									sLinea.Append(" ".PadLeft(6,' '));
									sLinea.Append(this.Funcion.RPad(dr.GetValue(3).ToString(),40,' '));
									sLinea.Append(this.Funcion.LPad(iCodTipoEnvio.ToString(),3,'0'));
									sLinea.Append(dr.GetValue(4).ToString());
								}
								if (iTipoDocB == 2)
								{
									sLinea.Append(this.Funcion.LPad(iCodGrupoEmpresa.ToString(),3,'0'));
									sLinea.Append(this.Funcion.LPad(decNumeroRegistros.ToString(),12,'0'));
									sLinea.Append(" ".PadLeft(3,' '));
									sLinea.Append(this.Funcion.LPad(dr.GetValue(5).ToString(),8,'0') + "00");
									sLinea.Append(this.Funcion.LPad(dr.GetValue(6).ToString(),8,'0') + "00");
									sLinea.Append(" ".PadLeft(39,' '));
									sLinea.Append(dr.GetValue(4).ToString());

								}
								
								bCortarNodoGuia = false;
								
								// A change of employee is found by comparing the code with the
								// previous row's. The empty starting value keeps the first row
								// from counting as a change.
								if (sUsuario!= dr[0].ToString() && sUsuario != "")
									bCortarNodoGuia = true;
								
								// On a change, the sequence rises and the line just built is
								// discarded and rebuilt with the new number. Rows A-1, A-2, B-1,
								// B-2 get numbers 1, 1, 2, 2.
								if (bCortarNodoGuia)
								{
									decNumeroRegistros ++;
									sLinea.Clear();
									
									if (iTipoDocB == 1)
									{								
										sLinea.Append(this.Funcion.LPad(iCodGrupoEmpresa.ToString(),3,'0'));
										sLinea.Append(this.Funcion.LPad(decNumeroRegistros.ToString(),12,'0'));
										sLinea.Append(" ".PadLeft(3,' '));
										sLinea.Append(this.Funcion.LPad(dr.GetValue(2).ToString(),12,'0'));
										sLinea.Append(" ".PadLeft(6,' '));
										sLinea.Append(this.Funcion.RPad(dr.GetValue(3).ToString(),40,' '));
										sLinea.Append(this.Funcion.LPad(iCodTipoEnvio.ToString(),3,'0'));
										sLinea.Append(dr.GetValue(4).ToString());
									}
									if (iTipoDocB == 2)
									{
										sLinea.Append(this.Funcion.LPad(iCodGrupoEmpresa.ToString(),3,'0'));
										sLinea.Append(this.Funcion.LPad(decNumeroRegistros.ToString(),12,'0'));
										sLinea.Append(" ".PadLeft(3,' '));
										sLinea.Append(this.Funcion.LPad(dr.GetValue(5).ToString(),8,'0') + "00");
										sLinea.Append(this.Funcion.RPad(dr.GetValue(6).ToString(),8,'0') + "00");
										sLinea.Append(" ".PadLeft(39,' '));
										sLinea.Append(dr.GetValue(4).ToString());
		
									}									
								}
								
								// Updated only after the comparison above, so the next row is
								// compared with this one.
								sUsuario = dr[0].ToString();
							}
							
							// Layout 2 pads sequence, document, name and send type on the left
							// with spaces. Its type-2 line has 1 space, net pay padded to 10 with
							// "00" appended, then 49 spaces, and carries no deductions.
							if (iFormato == 2)
							{
								if (iTipoDocB == 1)
								{
									
									sLinea.Append(this.Funcion.LPad(iCodGrupoEmpresa.ToString(),3,'0'));
									sLinea.Append(this.Funcion.LPad(decNumeroRegistros.ToString(),12,' '));
									sLinea.Append(" ".PadLeft(3,' '));
									sLinea.Append(this.Funcion.LPad(dr.GetValue(2).ToString(),12,' '));
									sLinea.Append(" ".PadLeft(6,' '));
									sLinea.Append(this.Funcion.LPad(dr.GetValue(3).ToString(),40,' '));
									sLinea.Append(this.Funcion.LPad(iCodTipoEnvio.ToString(),3,' '));
									sLinea.Append(dr.GetValue(4).ToString());
								}
								if (iTipoDocB == 2)
								{
									sLinea.Append(this.Funcion.LPad(iCodGrupoEmpresa.ToString(),3,'0'));
									sLinea.Append(this.Funcion.LPad(decNumeroRegistros.ToString(),12,' '));
									sLinea.Append(" ".PadLeft(1,' '));
									sLinea.Append(this.Funcion.LPad(dr.GetValue(5).ToString(),10,' ') + "00");
									sLinea.Append(" ".PadLeft(49,' '));
									sLinea.Append(dr.GetValue(4).ToString());
								}
								
								bCortarNodoGuia = false;
								
								// Same change detection and renumbering as layout 1.
								if (sUsuario!= dr[0].ToString() && sUsuario != "")
									bCortarNodoGuia = true;
								
								if (bCortarNodoGuia)
								{
									decNumeroRegistros ++;
									sLinea.Clear();
									
									if (iTipoDocB == 1)
									{								
										sLinea.Append(this.Funcion.LPad(iCodGrupoEmpresa.ToString(),3,'0'));
										sLinea.Append(this.Funcion.LPad(decNumeroRegistros.ToString(),12,' '));
										sLinea.Append(" ".PadLeft(3,' '));
										sLinea.Append(this.Funcion.LPad(dr.GetValue(2).ToString(),12,' '));
										sLinea.Append(" ".PadLeft(6,' '));
										sLinea.Append(this.Funcion.LPad(dr.GetValue(3).ToString(),40,' '));
										sLinea.Append(this.Funcion.LPad(iCodTipoEnvio.ToString(),3,' '));
										sLinea.Append(dr.GetValue(4).ToString());
									}
									if (iTipoDocB == 2)
									{
										sLinea.Append(this.Funcion.LPad(iCodGrupoEmpresa.ToString(),3,'0'));
										sLinea.Append(this.Funcion.LPad(decNumeroRegistros.ToString(),12,' '));
										sLinea.Append(" ".PadLeft(1,' '));
										sLinea.Append(this.Funcion.LPad(dr.GetValue(5).ToString(),10,' ') + "00");
										sLinea.Append(" ".PadLeft(49,' '));
										sLinea.Append(dr.GetValue(4).ToString());
		
									}									
								}
								sUsuario = dr[0].ToString();
								
							}
							
							if (bCterEspeciales)
								{
									sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
								}
							prcHerramientas.GenerarNodoGuia(dr);
							
							// The returned counter replaces lLinea, so it carries over to the next
							// line.
							lLinea=prcHerramientas.EscribirLinea(sLinea, true, false, lLinea);
						}
						
					}
					}
					#endregion detalle
					}
					
					#region Generar Formato Exelia 
					// Layout 3 filters by bank and account type, read from configuration entries
					// 1144 and 1143 with an empty default.
					if (iFormato == 3)
					{
						
						#region Generar Encabezado
						using (cmd = Motor.CrearCommand())
						{
						// Same totals as the layout 1 and 2 header, but the rows must match the
						// configured bank and account type instead of having no account number.
						cmd.CommandText = " SELECT "+
						                  " sum(s.SumaIngresos), "+
						                  " sum(s.SumaEgresos), "+
						                  " count(*) "+
						                  " FROM "+
						                  " Empleado_TPP e, "+
						
						                  " Empleado_vipp ev, "+
						                  
						                  " SumaIngresosEgresos_VICL s,"+
						                  " liquidacionbase_tcl lb "+
						                  " WHERE "+
						                  " s.CodNomina=" + Motor.CrearParam(cmd,"Liquidacion")+
						                  " AND e.CodEmpleado = s.CodEmpleado "+ 
						
						                  " AND ev.codempleado=e.codempleado "+ 
						
						                  " AND EXISTS( "+
						                  " SELECT 'X' FROM grupoprocedenciadet_tcl p "+
						                  " WHERE p.codprocedencia=s.CodProcedencia AND p.codgrupoprocedencia=" + Motor.CrearParam(cmd,"Procedencias") + ")"+
						
							" AND lb.numvinculacion=s.numvinculacion "+ 
						          " AND lb.codnomina=s.codnomina "+ 
						          " AND lb.codbanco = " + Motor.CrearParam(cmd,"CodBanco")
						          	+ " AND lb.tipocuenta = " + Motor.CrearParam(cmd,"TipoCuenta") + 
						          " GROUP BY s.codnomina ";

						                  
					Motor.ValorParam(cmd,"Liquidacion",ResultadoParametro(0));
					Motor.ValorParam(cmd,"Procedencias",ResultadoParametro(1));
					Motor.ValorParam(cmd,"CodBanco",Motor.LeerConfiguracion(1144,""));
					Motor.ValorParam(cmd,"TipoCuenta",Motor.LeerConfiguracion(1143,""));
					cmd.Connection = cnBD;
					using (dr = cmd.ExecuteReader())
					{
						bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Proceso,"En Proceso Encabezado");
						while (dr.Read())
						{
							sLinea.Clear();
							decTotalPago = decimal.Parse(dr.GetValue(0).ToString()) - decimal.Parse(dr.GetValue(1).ToString());
							
							decTotalPago = decimal.Truncate(decTotalPago * 100);
							
							// Header like layout 2, except that the send type is zero-padded to 3
							// before the trailing "0".
							sLinea.Append(this.Funcion.LPad(iCodGrupoEmpresa.ToString(),3,'0'));
							sLinea.Append(" ".PadLeft(3,' ') + "0");					
							sLinea.Append(dFechaLiq.ToString("yyMMdd"));
							sLinea.Append(dFechaFinLiq.ToString("yyMMdd"));
							sLinea.Append(this.Funcion.LPad(decTotalPago.ToString(),12,'0'));
							sLinea.Append(this.Funcion.LPad(dr.GetValue(2).ToString(),5,'0'));
							sLinea.Append(" ".PadLeft(40,' '));
							sLinea.Append(this.Funcion.LPad(iCodTipoEnvio.ToString(),3,'0') + "0");
							
							
							if (bCterEspeciales)
							{
								sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
							}
							prcHerramientas.GenerarNodoGuia(dr);
							
							lLinea=prcHerramientas.EscribirLinea(sLinea, true, false, lLinea);
						}
					}
					}
					#endregion
					#region Generar Detalle
					using (cmd = Motor.CrearCommand())
					{
					// Joins the employee's bank information on bank and account number and filters
					// it by the configured bank and account type. Column 7 maps codtipodocumento
					// through AliasNumero_FRTH with 'BANPOPTIPODOC', prefixed by
					// Motor.Sql.Owner(). Type-2 rows carry '01' instead of '012'.
					cmd.CommandText = " SELECT "+
						" codempleado, "+
						" 1, "+
						" numdocumento, "+
						" empleado, "+
						" '1', "+
						" NULL AS SumaIngresos, "+
						" NULL AS SumaEgresos, "+
						Motor.Sql.Owner() + "AliasNumero_FRTH('BANPOPTIPODOC',codtipodocumento) AS TipoDocumento "+
						" FROM (" +
						"  SELECT e.codempleado,e.numdocumento,ev.empleado ,e.codtipodocumento "+
						" FROM "+
						"  Empleado_TPP e, "+
						
						"  Empleado_vipp ev, "+
						
						"  SumaIngresosEgresos_VICL s,"+
						"  liquidacionbase_tcl lb,"+
						"  informacionbancaria_tpp i "+
						" WHERE "+
						"  s.CodNomina= " + Motor.CrearParam(cmd,"Liquidacion")+
						" AND e.CodEmpleado=s.CodEmpleado"+ 
						
						" AND ev.codempleado=e.codempleado  "+
						" AND EXISTS("+
						"  SELECT 'X' FROM grupoprocedenciadet_tcl p "+	
						"  WHERE p.codprocedencia=s.CodProcedencia AND p.codgrupoprocedencia= " + Motor.CrearParam(cmd,"Procedencias") + ")" + 
						
						" AND lb.numvinculacion=s.numvinculacion "+ 
						"  AND lb.codnomina=s.codnomina "+ 
						"  AND lb.codbanco = i.codbanco "+
						"  AND lb.numcuenta = i.numcuenta "+
						" AND i.codempleado = e.codempleado" +
						" AND i.codbanco = " + Motor.CrearParam(cmd,"CodBanco")
						          	+ " AND i.codcuentatipo = " + Motor.CrearParam(cmd,"TipoCuenta") + 
						"  ORDER BY e.codempleado "+
						" ) "+
						" UNION "+
						" SELECT "+
						"  codempleado,"+
						"  2,"+
						"  NULL, "+
						"  NULL,"+
						"  '01',"+
						"  (SumaIngresos-SumaEgresos) AS Total,"+
						" SumaEgresos, "+
						Motor.Sql.Owner() + 
						"  AliasNumero_FRTH('BANPOPTIPODOC',codtipodocumento) AS TipoDocumento "+
						" FROM (" +
						"  SELECT e.codempleado,e.numdocumento,sumaingresos,sumaegresos, "+
						"  lb.tipocuenta, e.codtipodocumento "+
						" FROM "+
						" Empleado_TPP e, "+
						
						" Empleado_vipp ev, "+
						
						" SumaIngresosEgresos_VICL s,"+
						"  liquidacionbase_tcl lb,"+
						"  informacionbancaria_tpp i "+
						" WHERE "+
						"  s.CodNomina= " + Motor.CrearParam(cmd,"Liquidacion")+
						" AND e.CodEmpleado=s.CodEmpleado"+
						
						" AND ev.codempleado=e.codempleado  "+
						" AND EXISTS("+
						"  SELECT 'X' FROM grupoprocedenciadet_tcl p "+
						"  WHERE p.codprocedencia=s.CodProcedencia AND p.codgrupoprocedencia= " + Motor.CrearParam(cmd,"Procedencias") + ")"+ 
						
						" AND lb.numvinculacion=s.numvinculacion "+
						"  AND lb.codnomina=s.codnomina "+ 
						"  AND lb.codbanco = i.codbanco "+
						"  AND lb.numcuenta = i.numcuenta "+
						" AND i.codempleado = e.codempleado" +
						" AND i.codbanco = " + Motor.CrearParam(cmd,"CodBanco")
						          	+ " AND i.codcuentatipo = " + Motor.CrearParam(cmd,"TipoCuenta") + 
						
						"  ORDER BY e.codempleado "+
						" ) "+
						" ORDER BY 1,2 ";
					 
					 
					Motor.ValorParam(cmd,"Liquidacion",ResultadoParametro(0));
					Motor.ValorParam(cmd,"Procedencias",ResultadoParametro(1));
					Motor.ValorParam(cmd,"CodBanco",Motor.LeerConfiguracion(1144,""));
					Motor.ValorParam(cmd,"TipoCuenta",Motor.LeerConfiguracion(1143,""));
					cmd.Connection = cnBD;										
					using (dr = cmd.ExecuteReader())
					{
						bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Proceso,"En Proceso Detalle (Final)");						
						while (dr.Read())
						{
							sLinea.Clear();
							
							decTotalDetalle ++;
							
							if (decTotalDetalle ==1 || decTotalDetalle % 500 == 0)
								bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Proceso,"En Proceso Detalle - Fila: "+decTotalDetalle.ToString());
							
							
							iTipoDocB = int.Parse(dr[1].ToString());
							
							if (iTipoDocB == 1)
							{
								
								sLinea.Append(this.Funcion.LPad(iCodGrupoEmpresa.ToString(),3,'0'));
								// The 12-character sequence field is the send time formatted
								// "MMddmm" (month, day, minutes) followed by the sequence padded
								// to 6, so sequence 7 ends in 000007.
								sLinea.Append(dFEchaEnvioArchivo.ToString("MMddmm") + this.Funcion.LPad(decNumeroRegistros.ToString(),6,'0'));
								sLinea.Append(" ".PadLeft(3,' '));
								// The mapped document type comes first, then the document number
								// padded to 11 instead of 12.
								sLinea.Append(dr.GetValue(7).ToString());	//Tipo documento.
								sLinea.Append(this.Funcion.LPad(dr.GetValue(2).ToString(),11,'0'));
								sLinea.Append(" ".PadLeft(6,' '));
								sLinea.Append(this.Funcion.RPad(dr.GetValue(3).ToString(),40,' '));
								sLinea.Append(this.Funcion.LPad(iCodTipoEnvio.ToString(),3,'0'));
								sLinea.Append(dr.GetValue(4).ToString());
							}
							if (iTipoDocB == 2)
							{
								sLinea.Append(this.Funcion.LPad(iCodGrupoEmpresa.ToString(),3,'0'));
								sLinea.Append(dFEchaEnvioArchivo.ToString("MMddmm") + this.Funcion.LPad(decNumeroRegistros.ToString(),6,'0'));
								sLinea.Append(" ".PadLeft(3,' '));
								
								sLinea.Append( this.Funcion.LPad(dr.GetValue(5).ToString(),8,'0') + "00");
								sLinea.Append(this.Funcion.LPad(dr.GetValue(6).ToString(),8,'0') + "00");
								sLinea.Append(" ".PadLeft(39,' '));
								sLinea.Append(dr.GetValue(4).ToString());
								// Type-2 lines end with '01' followed by the record type from
								// column 1, that is "2".
								sLinea.Append(dr.GetValue(1).ToString());
							}
							
							bCortarNodoGuia = false;
							
							// Same change detection as the other layouts. The rebuilt line below
							// uses the raised sequence.
							if (sUsuario!= dr[0].ToString() && sUsuario != "")
								bCortarNodoGuia = true;
							
							if (bCortarNodoGuia)
							{
								decNumeroRegistros ++;
								sLinea.Clear();
								
								if (iTipoDocB == 1)
								{								
									sLinea.Append(this.Funcion.LPad(iCodGrupoEmpresa.ToString(),3,'0'));
									sLinea.Append(dFEchaEnvioArchivo.ToString("MMddmm") + this.Funcion.LPad(decNumeroRegistros.ToString(),6,'0'));
									sLinea.Append(" ".PadLeft(3,' '));
									sLinea.Append(dr.GetValue(7).ToString());
									sLinea.Append(this.Funcion.LPad(dr.GetValue(2).ToString(),11,'0'));
									sLinea.Append(" ".PadLeft(6,' '));
									sLinea.Append(this.Funcion.RPad(dr.GetValue(3).ToString(),40,' '));
									sLinea.Append(this.Funcion.LPad(iCodTipoEnvio.ToString(),3,'0'));
									sLinea.Append(dr.GetValue(4).ToString());
								}
								if (iTipoDocB == 2)
								{
									sLinea.Append(this.Funcion.LPad(iCodGrupoEmpresa.ToString(),3,'0'));
									sLinea.Append(dFEchaEnvioArchivo.ToString("MMddmm") + this.Funcion.LPad(decNumeroRegistros.ToString(),6,'0'));
									sLinea.Append(" ".PadLeft(3,' '));
									
									sLinea.Append( this.Funcion.LPad(dr.GetValue(5).ToString(),8,'0') + "00");
									sLinea.Append(this.Funcion.LPad(dr.GetValue(6).ToString(),8,'0') + "00");
									sLinea.Append(" ".PadLeft(39,' '));
									sLinea.Append(dr.GetValue(4).ToString());
									sLinea.Append(dr.GetValue(1).ToString());
	
								}
								
							}
							
							// Set after the comparison, before the line is written.
							sUsuario = dr[0].ToString();
							if (bCterEspeciales)
								{
									sLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sLinea);
								}
							prcHerramientas.GenerarNodoGuia(dr);
							
							lLinea=prcHerramientas.EscribirLinea(sLinea, true, false, lLinea);
						}
						
					}	
					}
					#endregion
					}
					#endregion
					// These steps run in order and only when nothing threw: finish the file, store
					// it under the request code as TXT, then mark the request Terminado.
					bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Proceso,"Terminar Generacion de Archivo");
					prcHerramientas.TerminarGeneracionArchivo();
					bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Proceso,"Insertar Archivo");
					prcHerramientas.InsertarArchivoPlano(bArchivoBase,CodPeticion,"TXT",null);
					bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Terminado,"Archivo Terminado");
				}
			}
			catch (Exception ex)
			{
				UtilHG.EventoCatch(ex);
				// The full exception text becomes the status message.
				bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Error,ex.ToString());
				
			}
			finally
			{				
				// Closes cnBD if it is still open; the using block disposes the same connection.
				if(cnBD.State == ConnectionState.Open) cnBD.Close();
			}
		}
		
		/// <summary>
		/// Must be called before Ejecutar. It stores the XML, request code and both flags, replaces
		/// bdPeticion and sets the status to Proceso.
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
			bdPeticion.CambiarEstado(CodPeticion,enumPeticionEstado.Proceso,"Iniciando...");
		}
		
		/// <summary>
		/// Returns the Valor of the iIndex-th Param (zero-based) under the first PeticionReporte's
		/// Params. The result is a DateTime when TipoDato is "F" and the raw text otherwise. An
		/// index past the last Param yields a null node and a NullReferenceException.
		/// </summary>
		private object ResultadoParametro(int iIndex)
		{
			decimal CodParametro;
			object valor_parametro;	
			string sTipoParametro;
			
			XmlDocument doc = new XmlDocument();													
			doc.LoadXml(sParamXML);					
			XmlNode nodo = doc.GetElementsByTagName("PeticionReporte")[0];	
			XmlNode nPar = nodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];																	
			// Cod must be a decimal number, or decimal.Parse throws.
			CodParametro =  decimal.Parse(nPar.SelectSingleNode("Cod").InnerText);
			sTipoParametro = nPar.SelectSingleNode("TipoDato").InnerText.ToString();
			
			// With a null provider, ParseExact uses the current culture, and "/" in the format
			// matches that culture's date separator.
			if (sTipoParametro == "F" ) 
				valor_parametro = DateTime.ParseExact(nPar.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
			else
				valor_parametro = nPar.SelectSingleNode("Valor").InnerText.ToString();
			
			return valor_parametro;
		}
		
		
	}
}
