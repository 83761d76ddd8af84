/*
 * Builds a fixed-width payroll credit file with one line per employee account, all taken from a
 * single joined query. Inicializar must run first, because it stores the request code and flags,
 * marks the request as in process, and deserializes the parameter XML into a PeticionReporte. That
 * object's ResultadoParametro supplies the query parameters and line values by position. Ejecutar
 * has ObtenerInformacionMovimientosBancoHelm prepare the command, then opens the connection and
 * streams the rows, fitting each field to its width before writing the line through
 * HerramientasReportes. Afterwards it stores the file and sets the final status; any exception
 * sets an error status with the logged message instead.
 */
using System;
using System.Data;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
    using HG = EVROLIN.HG;
	public class BancoHelmArchivo : BaseBD, IArchivosPLanos 
	{
		/// <summary>
		/// Set in the constructor from the runtime type and used to label logged errors.
		/// </summary>
		String sNombreClase;
		/// <summary>
		/// Last two characters of the namespace, so "EvbeLio.Rpt.CL" gives "CL".
		/// </summary>
		String sModulo;
		String sEspacioNombres;
		private string sParamXML = "";
		private long CodPeticion;
		private bool bCterEspeciales;
		private bool bArchivoBase;
		/// <summary>
		/// Row counter kept as a field, so it carries across Ejecutar calls on the same instance;
		/// it drives progress reporting.
		/// </summary>
		private int iFila = 0;
		PeticionBD bdPeticion;
		/// <summary>
		/// Deserialized parameters from Inicializar; every parameter read in this class goes
		/// through it.
		/// </summary>
		PeticionReporte oPeticionReporte;

		public BancoHelmArchivo(Motor MotorBD) : base(MotorBD)
		{
			sNombreClase = this.GetType().Name;
			sEspacioNombres = this.GetType().Namespace;
			sModulo = sEspacioNombres.Substring(sEspacioNombres.Length - 2);
		}


        /// <summary>
        /// Object-argument overload that ignores its argument and runs the same work.
        /// </summary>
        public void Ejecutar(Object o)
        {
            this.Ejecutar(); 
        }
        /// <summary>
        /// Prepares, but does not run, the main query: one row per liquidation base that has an
        /// account number, joined to the employee, work city, department, country, net sums and
        /// bank group. Most codes pass through AliasNumero_FRTH with a key per field. The company
        /// side is comma-joined and filtered by the debit bank. The scheme and origin groups are
        /// checked with Exists, the cost center is matched as a prefix by appending '%', and rows
        /// are ordered by bank NIT.
        /// </summary>
        private void ObtenerInformacionMovimientosBancoHelm(IDbCommand dcSel)
        {
            dcSel.CommandText = @"Select " + Motor.Sql.Owner() + @" AliasNumero_FRTH('BANHELMTIPOID',E.CodTipoDocumento) CodTipoDocumento, 
						 E.NumDocumento, " + Motor.Sql.Owner() + @" AliasNumero_FRTH('BANHELMCODBAN',B.CodBanco) CodBanco, " + Motor.Sql.Owner() + @" AliasNumero_FRTH('BANHELMTIPOCUEN',LB.TipoCuenta) TipoCuenta, 
						 LB.NumCuenta, 
						 IE.SumaIngresos, 
						 IE.SumaEgresos, 
						 E.Email, 
						 E.Telefono, 
						 E.Movil, 
						 E.Direccion, " + Motor.Sql.Owner() + @" AliasNumero_FRTH('BANHELMCODPAIS',P.CodPais) CodPais, " + Motor.Sql.Owner() + @" AliasNumero_FRTH('BANHELMCODDEP',D.CodDepartamento) CodDepartamento, " + Motor.Sql.Owner() + @" AliasNumero_FRTH('BANHELMCODCIU',Ci.CodCiudad) CodCiudad, 
						 EP.NitEmpresa, 
						 EP.DigitoVerificacion, " + Motor.Sql.Owner() + @" AliasNumero_FRTH('BANHELMTIPOCUENEMP',BE.TipoCuenta) TipoCuentaEmp, 
						 BE.Cuenta CuentaEmp
						From LiquidacionBase_TCL LB
						  Inner Join Banco_TH B On LB.CodBanco = B.CodBanco
						  Inner Join VinculacionDet_TPP VD On LB.NumVinculacion = VD.NumVinculacion And LB.VinculacionDet = VD.VinculacionDet
						  Inner Join Empleado_tpp E On E.CodEmpleado = VD.CodEmpleado  
						  Inner Join Ciudad_th Ci On VD.CodCiudadUbicacionLaboral = Ci.CodCiudad
						  Inner Join Departamento_th D On Ci.CodDepartamento = D.CodDepartamento
						  Inner Join Pais_th P On D.CodPais = P.CodPais
						  Inner Join SumIngresosEgresos_VICL IE On LB.NumVinculacion= IE.NumVinculacion and LB.CodNomina = IE.CodNomina
						  Inner Join BancoGrupoDet_TCL BG ON BG.CodBanco=LB.CodBanco And BG.CodBanco = B.CodBanco, 
						  Empresa_TPP EP
						  Inner Join BancosEmpresa_TCL BE On BE.CodEmpresa = EP.CodEmpresa
						Where LB.CodNomina = " + Motor.CrearParam(dcSel, "Liquidacion") + @" And Exists( Select 'X' 
										From EsquemaGrupoDet_TCL EGD, GrupoProcedenciaDet_tcl GPD
										Where EGD.CodEsquema = VD.CodEsquema 
										And GPD.CodProcedencia = IE.CodProcedencia
										And EGD.CodEsquemaGrupo = " + Motor.CrearParam(dcSel, "Esquemas") + @" And GPD.CodGrupoProcedencia = " + Motor.CrearParam(dcSel, "Procedencias") + @" )
						And LB.NumCuenta Is Not Null
						And VD.CodCentroCosto like " + Motor.CrearParam(dcSel, "CentroCosto") + Motor.Sql.Concat() + @"'%' And BE.CodBanco=" + Motor.CrearParam(dcSel, "BancoDebitar") + @" and BG.CodBancoGrupo=" + Motor.CrearParam(dcSel, "BancoGrupo") + @" Order By B.BancoNit ";

            // Positions used are 0 liquidation, 1 schemes, 2 origins, 6 debit bank, 7 cost center
            // and 8 bank group; Ejecutar reads 3, 4 and 5 itself.
            Motor.ValorParam(dcSel, "Liquidacion", oPeticionReporte.ResultadoParametro(0));
            Motor.ValorParam(dcSel, "Esquemas", oPeticionReporte.ResultadoParametro(1));
            Motor.ValorParam(dcSel, "Procedencias", oPeticionReporte.ResultadoParametro(2));
            Motor.ValorParam(dcSel, "BancoDebitar", oPeticionReporte.ResultadoParametro(6));
            Motor.ValorParam(dcSel, "CentroCosto", oPeticionReporte.ResultadoParametro(7));
            Motor.ValorParam(dcSel, "BancoGrupo", oPeticionReporte.ResultadoParametro(8));
            // CommandTimeout is in seconds.
            dcSel.CommandTimeout = 1000;
        }

        public void Ejecutar()
		{
			string sPuntoComa = ";";
			StringBuilder sLinea = new StringBuilder();
            IDbCommand dcEjecutar;
            IDataReader drLector; 
            HG.Proceso.HerramientasReportes oHR = new HG.Proceso.HerramientasReportes(Motor);
			IDbConnection cn;
			using (cn = Motor.CrearConnection())
			{
				// dcSel and dcEjecutar refer to the same command object.
				using (IDbCommand dcSel = dcEjecutar = Motor.CrearCommand(cn))
				{
				  try
				  {
				    ObtenerInformacionMovimientosBancoHelm(dcSel);

					// The file name is the class name followed by "XML".
					oHR.inicializarGeneracionArchivo(sNombreClase, sNombreClase + "XML", bArchivoBase);
					int iConsecutivo = 1;
					// Credit date taken from parameter 3's text form and written as MMddyy on
					// every line.
					DateTime dFechaAbono = DateTime.Parse(oPeticionReporte.ResultadoParametro(3).ToString());

					// The connection opens only after the command is prepared, just before
					// reading.
					cn.Open();
                    drLector = Motor.EjecutarReader(dcEjecutar);

                    while (drLector.Read())
                    {
						iFila++;
						// Reports progress on row 1 and then on rows 500, 1000 and so on.
						if (iFila == 1 || iFila % 500 == 0)
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, string.Format("Procesando registro. NumDocumento={0} ", drLector["NumDocumento"]));

						sLinea.Clear();
                        sLinea.Append("1");
                        // Five-digit consecutive, so 7 becomes "00007".
                        sLinea.Append(String.Format("{0:00000}", iConsecutivo));
                        sLinea.Append(String.Format("{0:MMddyy}", dFechaAbono));
                        string sCodTipoDoc = "";
                        // Longer than 2 keeps the first two characters, and empty becomes two
                        // spaces. Otherwise the value is parsed as a number and written with two
                        // digits, so "3" becomes "03"; a short non-numeric value throws here.
                        if (drLector["CodTipoDocumento"].ToString().Length > 2)
                            sCodTipoDoc = drLector["CodTipoDocumento"].ToString().Substring(0, 2);
                        else if (drLector["CodTipoDocumento"].ToString().Length == 0)
                            sCodTipoDoc = "  ";
                        else
                            sCodTipoDoc = String.Format("{0:00}", Decimal.Parse(drLector["CodTipoDocumento"].ToString()));
                        sLinea.Append(sCodTipoDoc);
                        // Truncated to 15 characters or left-aligned and space-padded to 15.
                        string sNumDoc = drLector["NumDocumento"].ToString().Length > 15 ? drLector["NumDocumento"].ToString().Substring(0, 15) : String.Format("{0,-15}", drLector["NumDocumento"]);
                        sLinea.Append(sNumDoc);
                        // 22 spaces, the literal N, then 3 spaces.
                        sLinea.Append(String.Format("{0,-22}", " "));
                        sLinea.Append("N");
                        sLinea.Append(String.Format("{0,-3}", " "));
                        string sCodBan = "";
                        // Same rule as the document type but with 3 digits, so "7" becomes "007".
                        if (drLector["CodBanco"].ToString().Length > 3)
                            sCodBan = drLector["CodBanco"].ToString().Substring(0, 3);
                        else if (drLector["CodBanco"].ToString().Length == 0)
                            sCodBan = "   ";
                        else
                            sCodBan = String.Format("{0:000}", Decimal.Parse(drLector["CodBanco"].ToString()));
                        sLinea.Append(sCodBan);
                        // Appended as returned by the query, with no padding, so the line width
                        // depends on its length.
                        sLinea.Append(drLector["TipoCuenta"]);
                        string sNumCta = drLector["NumCuenta"].ToString().Length > 17 ? drLector["NumCuenta"].ToString().Substring(0, 17) : String.Format("{0,-17}", drLector["NumCuenta"].ToString());
                        sLinea.Append(sNumCta);
                        sLinea.Append("CR");
                        // Net credit is income minus deductions; the casts require both columns to
                        // come back as decimal.
                        decimal dSumaAbonos = (decimal)drLector["SumaIngresos"] - (decimal)drLector["SumaEgresos"];
                        // The pattern gives 12 integer digits, a separator and 2 decimals;
                        // removing both "." and "," drops the separator whatever the culture, so
                        // 1234.5 becomes "00000000123450", 14 characters.
                        string sSumaAbono = String.Format("{0,-14:000000000000.00}", dSumaAbonos).Replace(".", "").Replace(",", "");
                        sLinea.Append(sSumaAbono);
                        // Parameter 4 is cut or padded to 20, and parameter 5 to 80; the (string)
                        // casts require those parameters to be strings.
                        string sCodNomina = oPeticionReporte.ResultadoParametro(4).ToString().Length > 20 ? oPeticionReporte.ResultadoParametro(4).ToString().Substring(0, 20) : String.Format("{0,-20}", (string)oPeticionReporte.ResultadoParametro(4));
                        sLinea.Append(sCodNomina);
                        string sDescNomina = oPeticionReporte.ResultadoParametro(5).ToString().Length > 80 ? oPeticionReporte.ResultadoParametro(5).ToString().Substring(0, 80) : String.Format("{0,-80}", oPeticionReporte.ResultadoParametro(5).ToString() == "" ? " " : (string)oPeticionReporte.ResultadoParametro(5));
                        sLinea.Append(sDescNomina);
                        // Email truncated or padded to 100.
                        string sEmail = drLector["Email"].ToString().Length > 100 ? drLector["Email"].ToString().Substring(0, 100) : String.Format("{0,-100}", drLector["Email"]);
                        sLinea.Append(sEmail);
                        string sTelefono = "";
                        // Longer than 14 is cut, empty becomes "1" followed by 13 spaces, and
                        // anything else is left-aligned to 14; the mobile field uses the same
                        // rule.
                        if (drLector["Telefono"].ToString().Length > 14)
                            sTelefono = drLector["Telefono"].ToString().Substring(0, 14);
                        else if (drLector["Telefono"].ToString().Length == 0)
                            sTelefono = String.Format("{0}{1,-13}", "1", " ");
                        else
                            sTelefono = String.Format("{0,-14}", drLector["Telefono"]);
                        sLinea.Append(sTelefono);
                        string sMovil = "";
                        if (drLector["Movil"].ToString().Length > 14)
                            sMovil = drLector["Movil"].ToString().Substring(0, 14);
                        else if (drLector["Movil"].ToString().Length == 0)
                            sMovil = String.Format("{0}{1,-13}", "1", " ");
                        else
                            sMovil = String.Format("{0,-14}", drLector["Movil"]);
                        sLinea.Append(sMovil);
                        // Third phone slot, always "1" followed by 13 spaces.
                        sLinea.Append(String.Format("{0}{1,-13}", "1", " "));
                        string sDireccion = "";
                        // Cut or padded to 40; an empty address becomes "x" followed by 39 spaces.
                        if (drLector["Direccion"].ToString().Length > 40)
                            sDireccion = drLector["Direccion"].ToString().Substring(0, 40);
                        else if (drLector["Direccion"].ToString().Length == 0)
                            sDireccion = String.Format("{0}{1,-39}", "x", " ");
                        else
                            sDireccion = String.Format("{0,-40}", drLector["Direccion"]);
                        sLinea.Append(sDireccion);
                        // Country, department and city codes fit to 4, 4 and 5 characters.
                        string sCodPais = drLector["CodPais"].ToString().Length > 4 ? drLector["CodPais"].ToString().Substring(0, 4) : String.Format("{0,-4}", drLector["CodPais"]);
                        sLinea.Append(sCodPais);
                        string sCodDepartamento = drLector["CodDepartamento"].ToString().Length > 4 ? drLector["CodDepartamento"].ToString().Substring(0, 4) : String.Format("{0,-4}", drLector["CodDepartamento"]);
                        sLinea.Append(sCodDepartamento);
                        string sCodCiudad = drLector["CodCiudad"].ToString().Length > 5 ? drLector["CodCiudad"].ToString().Substring(0, 5) : String.Format("{0,-5}", drLector["CodCiudad"]);
                        sLinea.Append(sCodCiudad);
                        sLinea.Append("03");
                        // A NIT longer than 14 keeps its first 14 characters with the check digit
                        // appended. Otherwise NIT plus check digit is padded to 15, so "123" and
                        // "4" give "1234" followed by 11 spaces.
                        string sNitEmpresa = drLector["NitEmpresa"].ToString().Length > 14 ? drLector["NitEmpresa"].ToString().Substring(0, 14) + drLector["DigitoVerificacion"]?.ToString() : String.Format("{0,-15}", drLector["NitEmpresa"]?.ToString() + drLector["DigitoVerificacion"]?.ToString());
                        sLinea.Append(sNitEmpresa);
                        // Company account type appended unpadded, followed by the company account
                        // cut or padded to 17.
                        sLinea.Append(drLector["TipoCuentaEmp"]);
                        string sCtaPrincipal = drLector["CuentaEmp"].ToString().Length > 17 ? drLector["CuentaEmp"].ToString().Substring(0, 17) : String.Format("{0,-17}", drLector["CuentaEmp"]);
                        sLinea.Append(sCtaPrincipal);

						// The guide node is built from the current row before any character
						// replacement; the consecutive advances before the line is written.
						oHR.GenerarNodoGuia(drLector);
						if (bCterEspeciales) sLinea = oHR.ReemplazarCaracteresEspeciales(sLinea);
						iConsecutivo++;
						oHR.EscribirLinea(sLinea, true, false, 0);
					}

					// Statuses are updated before closing the file and before storing it, so an
					// error status shows which step was reached.
					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
					oHR.TerminarGeneracionArchivo();
					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
					oHR.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt");
					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
				  }
				  catch (ApplicationException aex)
				  {
					// Both handlers store the text returned by EventoCatch as the error detail.
					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, HG.Proceso.UtilHGPrc.EventoCatch(Motor, aex, sModulo, sEspacioNombres + "." + sNombreClase));
				  }
				  catch (Exception ex)
				  {
					bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, sModulo, sEspacioNombres + "." + sNombreClase));
				  }
				  finally
				  {
					// Closes the connection if it is open, whether or not an error occurred.
					if (cn.State == ConnectionState.Open) cn.Close();
				  }
				}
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
			bCterEspeciales = CterEspeciales;
			bArchivoBase = ArchivoBase;
			bdPeticion = new PeticionBD(Motor);
			bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
			// Deserialization happens after the in-process status is set; an exception here is not
			// caught in this method and reaches the caller.
			oPeticionReporte = (PeticionReporte)HG.Comun.Xml.Deserializar(typeof(PeticionReporte), ParamXML);
		}
	}
}
