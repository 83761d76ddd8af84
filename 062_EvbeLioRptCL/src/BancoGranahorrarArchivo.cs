/*
 * Builds a fixed-width payroll transfer text file in three parts: a header line from the company's
 * bank account, one detail line per employee with net pay, and a closing control line with the
 * line count and the total paid. Inicializar must run first, because it stores the parameter XML,
 * the request code and the flags, and marks the request as in process. Ejecutar then reads its
 * parameters by position from that XML through ResultadoParametro and writes each line through
 * HerramientasReportes. At the end it stores the file and marks the request finished, or marks it
 * as an error with the exception text. All three queries run on one open connection, and a single
 * StringBuilder is cleared before each line.
 */
using System;
using System.Data;
using System.Text;
using System.Xml; 
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    using HG = EVROLIN.HG;
	public class BancoGranahorrarArchivo: BaseBD, IArchivosPLanos 
	{
		HerramientasReportes prcHerramientas;
		IDbConnection cnBD; 
		ReporteBD bdReporte;
		PeticionBD bdPeticion;
		/// <summary>
		/// Request code set by Inicializar; every status change and the stored file are keyed by
		/// it.
		/// </summary>
		long CodPeticion;
		bool bCterEspeciales;
        bool bArchivoBase;
        /// <summary>
        /// Parameter XML filled by Inicializar; ResultadoParametro parses it again on each call.
        /// </summary>
        string sParamXML = "";
				
		public BancoGranahorrarArchivo(Motor MotorBD) : base(MotorBD)
		{
			prcHerramientas = new HerramientasReportes(Motor); 
			bdPeticion = new PeticionBD(Motor); 
		}
		

        /// <summary>
        /// Object-argument overload that ignores its argument, so the run can be started from a
        /// callback that passes state.
        /// </summary>
        public void Ejecutar(Object o)
        {
			Ejecutar(); 
		}

		
		
		public void Ejecutar()
		{
			string sNombreClase = "BancoGranahorrarArchivo";
			string NombreArchivo = "BancoGranahorrar"; 
			StringBuilder Registro = new StringBuilder(); 
			// Running total of the detail Valor strings parsed as integers. Each Valor carries two
			// appended zeros, so a net of 150000 arrives as "000000015000000" and adds 15000000,
			// keeping the total in the same two-implied-decimals form.
			long SumaValor = 0;
			// Count of detail lines, used for the control line's count and final consecutive
			// number.
			int Registros = 0; 

            try
			{
				using (cnBD = Motor.CrearConnection())
				{
				cnBD.Open(); 
				// Must run before any EscribirLinea call; bArchivoBase comes from Inicializar.
				prcHerramientas.inicializarGeneracionArchivo(sNombreClase, NombreArchivo, bArchivoBase); 
								
				using (IDbCommand dc = Motor.CrearCommand())
				{
					#region Encabezado
                    
					// Header query, one row per company bank account matching the bank and account
					// parameters. Account type C becomes 2, A becomes 1, and any other value is
					// kept. The NIT with its check digit is left-padded with zeros to 11, and the
					// consecutive number is fixed at 000001.
					dc.CommandText = " Select 'N' as TipoRegistro, '0000000000' as Filler, "
                        + "to_Char(" + Motor.CrearParam(dc, "FechaAbono", DbType.Date) + ",'yyyymmdd') as FechaAbono, "
                        + @"'01' as Cobro, rpad(BEm.Cuenta,12) as CuentaCliente, 
                            Decode(BEm.TipoCuenta,'C','2','A','1',BEm.TipoCuenta) as TipoCuenta, 
                            lpad(Emp.Empresa,30) as Empresa, 
                            lpad(trim(Emp.NitEmpresa)||Emp.DigitoVerificacion,11,0) as Nit, 
							lpad(' ',11) as Filler, '000001' as Consecutivo 
							From Empresa_TPP Emp, BancosEmpresa_TCL BEm 
							Where Emp.CodEmpresa = BEm.CodEmpresa
							And BEm.CodBanco =" + Motor.CrearParam(dc, "Banco") + @"
					        And BEm.Cuenta =" + Motor.CrearParam(dc, "Cuenta");

					// Parameter positions are 1 for bank, 2 for account and 5 for credit date;
					// type F parameters come back as DateTime, so FechaAbono binds as a date.
					Motor.ValorParam(dc, "Banco", ResultadoParametro(1)); 
					Motor.ValorParam(dc, "Cuenta", ResultadoParametro(2));
					Motor.ValorParam(dc, "FechaAbono", ResultadoParametro(5));

                    dc.Connection = cnBD; 
					using (IDataReader dr = dc.ExecuteReader())
					{
						while (dr.Read())
						{
							// Clearing the builder makes each line start empty, since it is reused
							// across all three sections.
							Registro.Remove(0, Registro.Length); 
							Registro.Append(dr["TipoRegistro"]); 
							Registro.Append(dr["Filler"]); 
							Registro.Append(dr["FechaAbono"]); 
							Registro.Append(dr["Cobro"]); 
							Registro.Append(dr["CuentaCliente"]); 
							Registro.Append(dr["TipoCuenta"]); 
							Registro.Append(dr["Empresa"]); 
							Registro.Append(dr["Nit"]); 
							Registro.Append(dr["Filler"]); 
							Registro.Append(dr["Consecutivo"]); 
														
							// The replacement returns the builder to use from then on; it applies
							// only when Inicializar set the special-characters flag.
							if (bCterEspeciales) Registro = prcHerramientas.ReemplazarCaracteresEspeciales(Registro); 
                            prcHerramientas.GenerarNodoGuia(dr);
							prcHerramientas.EscribirLinea(Registro, true, false, 0); 
						}
					 }
					#endregion 
				}

				using (IDbCommand dc = Motor.CrearCommand())
				{
					#region Detalle
					// Detail query that groups by employee and account and sums income minus
					// deductions as the net value, padded to 13 digits plus "00". Account types C
					// or 2 become 22, and A or 1 become 32. The destination bank code is
					// zero-padded to 9, or becomes "0" padded when null. The consecutive is
					// rownum+1, so details start at 000002 after the header.
					dc.CommandText = " Select 'N' as TipoRegistro, decode(LBa.TipoCuenta,'C','22','2','22','A','32','1','32') as TipoCuenta, "
							+ @"rpad(Lba.NumCuenta,17) as NumeroCuenta, 
								lpad(nvl(trim(Ban.CodSuperBancaria),'0'),9,'0') as BancoDestino,
								rpad(trim(Emp.Apellido1)||' '||trim(Emp.Apellido2)||' '||trim(Emp.Nombre1)||' '||trim(Nombre2),30) as Empleado,
								lpad(trim(Emp.NumDocumento),11,'0') as NumeroDocumento, 
								lpad(Sum(SIE.SumaIngresos-SIE.SumaEgresos),13,'0')||'00' as Valor, 
								' ' as Filler, lpad(rownum+1,6,'0') as Consecutivo, 
								lpad(' ',40) as Email, rpad('PAGO DE NOMINA',150) as Descripcion
							From Empleado_TPP Emp, LiquidacionBase_TCL LBa, Banco_TH Ban, SumaIngresosEgresos_VICL SIE, EsquemaGrupoDet_TCL EGD, GrupoProcedenciaDet_TCL GPD
							Where LBa.CodNomina = SIE.CodNomina
							And LBa.NumVinculacion = SIE.NumVinculacion
							And Emp.CodEmpleado = SIE.CodEmpleado
							And Ban.CodBanco = LBa.CodBanco
							And EGD.CodEsquema = SIE.CodEsquema
							And GPD.CodProcedencia = SIE.CodProcedencia 
							And EGD.CodEsquemaGrupo =" + Motor.CrearParam(dc, "Esquemas") + @"
							And GPD.CodGrupoProcedencia =" + Motor.CrearParam(dc, "Procedencias") + @"
							And SIE.CodNomina =" + Motor.CrearParam(dc, "Liquidacion") + @"
							And Ban.CodBanco =" + Motor.CrearParam(dc, "Banco") + @"
							Group by rownum, LBa.TipoCuenta, LBa.NumCuenta, Ban.CodSuperBancaria, trim(Emp.Apellido1)||' '||trim(Emp.Apellido2)||' '||trim(Emp.Nombre1)||' '||trim(Nombre2), Emp.NumDocumento 
							Order by rownum";
					
					// Positions 3 schemes, 4 origins, 0 liquidation and 1 bank; the bank uses the
					// same position as in the header.
					Motor.ValorParam(dc, "Esquemas", ResultadoParametro(3));
					Motor.ValorParam(dc, "Procedencias", ResultadoParametro(4));
					Motor.ValorParam(dc, "Liquidacion", ResultadoParametro(0));
					Motor.ValorParam(dc, "Banco", ResultadoParametro(1));

					dc.Connection = cnBD;  
					using (IDataReader dr = dc.ExecuteReader())
					{
						while (dr.Read())
						{
							SumaValor = SumaValor + Int64.Parse(dr["Valor"].ToString()); 
							Registros = Registros + 1; 
							Registro.Remove(0, Registro.Length); 
							Registro.Append(dr["TipoRegistro"]); 
							Registro.Append(dr["TipoCuenta"]); 
							Registro.Append(dr["NumeroCuenta"]); 
							Registro.Append(dr["BancoDestino"]); 
							Registro.Append(dr["Empleado"]); 
							Registro.Append(dr["NumeroDocumento"]);
							Registro.Append(dr["Valor"]); 
							Registro.Append(dr["Filler"]); 
							Registro.Append(dr["Consecutivo"]); 
							Registro.Append(dr["Email"]); 
							Registro.Append(dr["Descripcion"]); 
							if (bCterEspeciales) Registro = prcHerramientas.ReemplazarCaracteresEspeciales(Registro); 
                            prcHerramientas.GenerarNodoGuia(dr);
							prcHerramientas.EscribirLinea(Registro, true, false, 0); 
						}
					 }
					#endregion
				}

				using (IDbCommand dc = Motor.CrearCommand())
				{
					#region Control
					// One-row query used only for the fixed fields; the count and total are
					// computed in C#.
					dc.CommandText = " Select 'N' as TipoRegistros, '9999999999' as Nueves, null as NumeroGiros, null as TotalGiro, lpad(' ',53) as Filler, null as Consecutivo from dual"; 

					dc.Connection = cnBD;  
					IDataReader dr;
					using (dr = dc.ExecuteReader())
					{				
						dr = Motor.CrearDataReader(dc);  
						while (dr.Read())
						{
							Registro.Remove(0, Registro.Length); 
							Registro.Append(dr["TipoRegistros"]); 
							Registro.Append(dr["Nueves"]); 
							// Count zero-padded to 6, so 42 details give "000042"; Substring keeps
							// the first six characters.
							Registro.Append(Registros.ToString().PadLeft(6, '0').Substring(0, 6)); 
							// Total zero-padded to 16, so 15000000 gives "0000000015000000".
							Registro.Append(SumaValor.ToString().PadLeft(16, '0').Substring(0, 16)); 
							Registro.Append(dr["Filler"]); 
							// Adding 2 counts the header and this control line, so 42 details
							// yield a final consecutive of 000044.
							Registros = Registros + 2; 
							Registro.Append(Registros.ToString().PadLeft(6, '0').Substring(0, 6)); 
							if (bCterEspeciales) Registro = prcHerramientas.ReemplazarCaracteresEspeciales(Registro); 
                            prcHerramientas.GenerarNodoGuia(dr);
							prcHerramientas.EscribirLinea(Registro, true, false, 0); 
						}
					 }
					#endregion 

				 }

				// The file is closed, then stored as TXT for the request, and only then is the
				// request marked finished; an exception at any point skips the remaining steps.
				prcHerramientas.TerminarGeneracionArchivo(); 
				prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT"); 
				bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado"); 
				}
			 }
			catch(Exception ex)
			{
				// Logs the exception and puts its full text in the request's error status.
				HG.Comun.UtilHG.EventoCatch(ex); 
				bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString()); 
			}
			finally
			{
				// Closes the connection if it is still open after either success or error.
				if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close(); 
			}
		}

		/// <summary>
		/// <para>Inicializa variables del proceso</para> 
		/// </summary>
        /// <param name="ParamXML">XML con los pámetros generados para la petición</param>
		/// <param name="pCodPeticion">Codigo de petición</param>
		/// <param name="CterEspeciales">Indica si debe generar el archivo con caracteres especiales</param>
		public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
		{			
			sParamXML = ParamXML; 
			CodPeticion = pCodPeticion; 
			CterEspeciales = CterEspeciales; 
			ArchivoBase = ArchivoBase; 
			// Copies the flags into the fields that Ejecutar reads.
			bCterEspeciales = CterEspeciales; 
			bArchivoBase = ArchivoBase; 
			// Replaces the PeticionBD created in the constructor before the first status change.
			bdPeticion = new PeticionBD(Motor); 
			bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando..."); 
		}


		/// <summary>
		/// Retorna el resultado de un parámetro 
		/// </summary> 
		private object ResultadoParametro(int iIndex)
		{
			decimal Cod;   
			object sValor; 
			string sTipoDato; 
			XmlDocument xd = new XmlDocument();
			xd.LoadXml(sParamXML); 

			XmlNode xmlParams = xd.GetElementsByTagName("PeticionReporte")[0];
			XmlNode xmlParam = xmlParams.SelectSingleNode("Params").SelectNodes("Param")[iIndex]; 
			Cod = decimal.Parse(xmlParam.SelectSingleNode("Cod").InnerText); 
			sTipoDato= xmlParam.SelectSingleNode("TipoDato").InnerText.ToString(); 
			if (sTipoDato == "F") 
				sValor = DateTime.ParseExact(xmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null); 
			else
				sValor = xmlParam.SelectSingleNode("Valor").InnerText.ToString(); 

			return sValor; 
		}

	} 

}
