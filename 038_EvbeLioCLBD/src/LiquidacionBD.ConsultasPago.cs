/*
 * Database reads and updates for the liquidation of one vinculación: vacation-method settings and
 * entitlement bands, salary by position and grade, last payment dates, signed concept sums,
 * payroll bank accounts and a vacation-based contribution base. Most queries take the employee and
 * vinculación from the instance fields dCodEmpleado and dNumVinculacion and read the table named
 * in _tablaLiquidacion, so those fields must hold the intended values before a call. Scalar reads
 * and updates go through Motor with a command kept in a class field. The reader-based methods open
 * the shared connection cnBD themselves and close it in finally. ValorSigno supplies the
 * signed-value SQL used by the sum queries, and every FechaUltimoPago overload ends in the
 * four-argument form.
 */
using System;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EvbeLio.CL.BD;


namespace EvbeLio.CL.BD
{
    public partial class LiquidacionBD : BaseBD
	{

        /// <summary>
        /// Reads DiasPeriodo from the VacacionesMetodo_TCL row with this code; the filter is plain
        /// text built from the decimal, and 0m is given to LeerEscalar as its default.
        /// </summary>
        public decimal VacacionesMetodoDiasPeriodo(decimal CodVacacionesMetodo)
		{
			string Filtro = " CodVacacionesMetodo=" + CodVacacionesMetodo.ToString();
			return (decimal) Motor.LeerEscalar("DiasPeriodo","VacacionesMetodo_TCL",Filtro,0m);
		}

		/// <summary>
		/// Same lookup as VacacionesMetodoDiasPeriodo, reading MinDiasPeriodo instead.
		/// </summary>
		public decimal VacacionesMetodoDiasMinPeriodo(decimal CodVacacionesMetodo)
		{
			string Filtro=" CodVacacionesMetodo=" + CodVacacionesMetodo.ToString();
			return (decimal) Motor.LeerEscalar("MinDiasPeriodo","VacacionesMetodo_TCL",Filtro,0m);
		}

		/// <summary>
		/// Same lookup again, reading TiemDivisionDiasPer.
		/// </summary>
		public decimal VacacionesMetodoTiempoDivisionDiasPeriodo(decimal CodVacacionesMetodo)
		{
			string Filtro=" CodVacacionesMetodo=" + CodVacacionesMetodo.ToString();
			return (decimal) Motor.LeerEscalar("TiemDivisionDiasPer","VacacionesMetodo_TCL",Filtro,0m);
		}

        /// <summary>
        /// Returns Basico from the CargoValor_TPP row for the position and grade in force on Fecha,
        /// meaning FechaIni on or before it and FechaFin on or after it or open, and passes that
        /// row's BasicoAnt back through the ref parameter.
        /// </summary>
        public decimal InfoCargoValor(string CodCargo, string Grado, DateTime Fecha, ref decimal BasicoAnt)
		{
			decimal fBasico= 0;
			bool bEncontro =false;

			//Obtener la consulta
			using (dcInfoCargoValor = Motor.CrearCommand(cnBD))
			{
				// The Fecha parameter is created once and then referenced a second time by name,
				// so both bounds of the validity check compare against the same date.
				dcInfoCargoValor.CommandText = "Select Basico,BasicoAnt from CargoValor_TPP where CodCargo=" + Motor.CrearParam(dcInfoCargoValor, "CodCargo") + " and " +
												"Grado=" + Motor.CrearParam(dcInfoCargoValor, "Grado") + " and " + 
												"FechaIni<=" + Motor.CrearParam(dcInfoCargoValor, "Fecha") + " and " +
												"(FechaFin >=" + Motor.NombreParam("Fecha") + " or FechaFin is null)";
				Motor.ValorParam(dcInfoCargoValor,"CodCargo",CodCargo);
				Motor.ValorParam(dcInfoCargoValor,"Grado",Grado);
				Motor.ValorParam(dcInfoCargoValor,"Fecha",Fecha);
			}
			//Obtener los datos
			cnBD.Open();
			try 
			{				
				IDataReader Reader = Motor.CrearDataReader(dcInfoCargoValor);
				// Only the first matching row is read, and any further rows are ignored. When
				// there is no row, BasicoAnt keeps the caller's value.
				if (Reader.Read())
				{
					BasicoAnt = (decimal) Reader["BasicoAnt"];
					fBasico = (decimal) Reader["Basico"];					
					bEncontro = true;
				}
				Reader.Dispose();
				Reader.Close();
			}
			finally
			{
				// The connection closes in finally even if a cast throws. The not-found
				// ApplicationException is raised after this, once cnBD is already closed.
				cnBD.Close();
			}
			if(!bEncontro)
				throw new ApplicationException(string.Format("No hay Cargo Valor para CodCargo={0} Grado={1} Fecha={2}", CodCargo, Grado, Fecha.ToShortDateString()));
            //Retorna el valor
            return fBasico;
		}


		/// <summary>
		/// Moves liquidation rows of the instance's dNumVinculacion and the given CodNomina from
		/// procedencia 1 to procedencia 4. Only rows whose concept belongs to concept group LIQDEF
		/// in ConceptoGrupoDet_TCL are changed.
		/// </summary>
		public void CambiarProcedenciaLiqDefinitiva(decimal NumVinculacion, string CodNomina)
		{
			using (dcUpdCambioProcedencia = Motor.CrearCommand(cnBD))
			{
				dcUpdCambioProcedencia.CommandText = "UPDATE " + _tablaLiquidacion +
							" SET " + _tablaLiquidacion + ".CodProcedencia = " + Motor.CrearParam(dcUpdCambioProcedencia, "ProcedenciaLiqDefinitiva") +
							" WHERE " + _tablaLiquidacion + ".NumVinculacion = " + Motor.CrearParam(dcUpdCambioProcedencia, "NumVinculacion") +
							" AND " + _tablaLiquidacion + ".CodNomina = " + Motor.CrearParam(dcUpdCambioProcedencia, "CodNomina") +
							" AND " + _tablaLiquidacion + ".CodProcedencia = " + Motor.CrearParam(dcUpdCambioProcedencia, "ProcedenciaNomina") +
							" AND EXISTS ( " +
							" SELECT 'X' FROM ConceptoGrupoDet_TCL CGD " +
							" WHERE CGD.CodConcepto = " +  _tablaLiquidacion + ".CodConcepto " +
							" AND CGD.CodConceptoGrupo = 'LIQDEF' )";
				Motor.ValorParam(this.dcUpdCambioProcedencia, "NumVinculacion", (object)this.dNumVinculacion);
				Motor.ValorParam(this.dcUpdCambioProcedencia, "CodNomina", (object)CodNomina);
				// Because the WHERE clause requires CodProcedencia 1, rows already moved to 4 no
				// longer match, so repeating the call changes nothing further.
				Motor.ValorParam(this.dcUpdCambioProcedencia, "ProcedenciaLiqDefinitiva", (object)4m);
				Motor.ValorParam(this.dcUpdCambioProcedencia, "ProcedenciaNomina", (object)1m);
				Motor.EjecutarNoQuery(this.dcUpdCambioProcedencia);
			}
		}

		/// <summary>
		/// Sets FechaFin and CodNomina on the VacacionesDerecho_TCL row for the instance's
		/// dNumVinculacion and the given Periodo. FechaFin is bound as a date-typed parameter.
		/// </summary>
		public void ActualizarVacacionesDerecho(decimal NumVinculacion, decimal Periodo, object FechaFin, object CodNomina)
		{
			using (dcUpdVacacionesDerecho = Motor.CrearCommand(cnBD))
			{
				dcUpdVacacionesDerecho.CommandText="Update VacacionesDerecho_TCL set FechaFin=" + Motor.CrearParam(dcUpdVacacionesDerecho,"FechaFin", DbType.Date, 0) + ", CodNomina = " + Motor.CrearParam(dcUpdVacacionesDerecho,"CodNomina") + " where NumVinculacion=" + Motor.CrearParam(dcUpdVacacionesDerecho,"NumVinculacion") + " and Periodo=" + Motor.CrearParam(dcUpdVacacionesDerecho,"Periodo");
				Motor.ValorParam(dcUpdVacacionesDerecho,"NumVinculacion",this.dNumVinculacion);
				Motor.ValorParam(dcUpdVacacionesDerecho,"Periodo",Periodo);
				Motor.ValorParam(dcUpdVacacionesDerecho,"FechaFin",FechaFin);
				Motor.ValorParam(dcUpdVacacionesDerecho,"CodNomina",CodNomina);

				Motor.EjecutarNoQuery(dcUpdVacacionesDerecho);
			}
		}

		public void ActualizarVacacionesDerechoDias(decimal NumVinculacion, decimal Periodo, decimal dDias, object FechaFin, object CodNomina, decimal dAcumuladoDiasL, bool esRetiro)
		{
			using (dcUpdVacacionesDerechoDias = Motor.CrearCommand(cnBD))
			{
				// With esRetiro false the SQL adds dDias to the stored days: 10 stored plus 5
				// gives 15. With esRetiro true the stored value is replaced and becomes 5.
				// AcumuladoDiasL, FechaFin and CodNomina are overwritten in both cases.
				dcUpdVacacionesDerechoDias.CommandText="Update VacacionesDerecho_TCL set Dias= " + (esRetiro? string.Empty:" Dias + ") + Motor.CrearParam(dcUpdVacacionesDerechoDias,"Dias") + ",FechaFin=" + Motor.CrearParam(dcUpdVacacionesDerechoDias,"FechaFin", DbType.Date, 0) + ",AcumuladoDiasL=" + Motor.CrearParam(dcUpdVacacionesDerechoDias,"AcumuladoDiasL") + ", CodNomina = " + Motor.CrearParam(dcUpdVacacionesDerechoDias,"CodNomina") + " where NumVinculacion=" + Motor.CrearParam(dcUpdVacacionesDerechoDias,"NumVinculacion") + " and Periodo=" + Motor.CrearParam(dcUpdVacacionesDerechoDias,"Periodo");
				Motor.ValorParam(dcUpdVacacionesDerechoDias,"NumVinculacion",this.dNumVinculacion);
				Motor.ValorParam(dcUpdVacacionesDerechoDias,"Periodo",Periodo);
				Motor.ValorParam(dcUpdVacacionesDerechoDias,"Dias",dDias); 
				Motor.ValorParam(dcUpdVacacionesDerechoDias,"FechaFin",FechaFin); 
				Motor.ValorParam(dcUpdVacacionesDerechoDias,"AcumuladoDiasL",dAcumuladoDiasL);
				Motor.ValorParam(dcUpdVacacionesDerechoDias,"CodNomina",CodNomina);

				Motor.EjecutarNoQuery(dcUpdVacacionesDerechoDias);
			}
		}

		/// <summary>
		/// Loads the ProcesoLiquidacionDet_VICL rows of one payroll code into
		/// TablaProcesoLiquidacionDet through Motor.CargarDatos.
		/// </summary>
		public void CargarProcesoLiquidacionDet(string CodNomina)
		{
			using (dcCargarProcesoLiquidacionDet = Motor.CrearCommand(cnBD))
			{
				dcCargarProcesoLiquidacionDet.CommandText="Select * from ProcesoLiquidacionDet_VICL where CodNomina= " + Motor.CrearParam(dcCargarProcesoLiquidacionDet,"CodNomina");
				Motor.ValorParam(dcCargarProcesoLiquidacionDet,"CodNomina",CodNomina);

				Motor.CargarDatos(TablaProcesoLiquidacionDet,dcCargarProcesoLiquidacionDet);
			}
		}

		/// <summary>
		/// Takes the latest Fecha of a concept of class VN for the current employee and vinculación
		/// between FechaIni and FechaCorte, both inclusive. Estado is matched with LIKE, so the
		/// argument may carry wildcards.
		/// </summary>
		public DateTime FechaUltimoPago(string CodConcepto, DateTime FechaIni, DateTime FechaCorte, string Estado)
		{
			using (dcFechaUltimoPago = Motor.CrearCommand(cnBD))
			{
				dcFechaUltimoPago.CommandText = "Select max(Fecha) from "+ _tablaLiquidacion +" where CodEmpleado=" + Motor.CrearParam(dcFechaUltimoPago,"CodEmpleado") +
					" and NumVinculacion=" + Motor.CrearParam(dcFechaUltimoPago,"NumVinculacion") + " and ClaseConcepto = 'VN' and CodConcepto=" + Motor.CrearParam(dcFechaUltimoPago,"CodConcepto") + 
					" and Estado like " + Motor.CrearParam(dcFechaUltimoPago,"Estado") + 
					" and Fecha  <=" + Motor.CrearParam(dcFechaUltimoPago,"FechaCorte",DbType.Date, 0) +
					" and Fecha  >=" + Motor.CrearParam(dcFechaUltimoPago,"FechaIni",DbType.Date, 0);
				Motor.ValorParam(dcFechaUltimoPago,"CodEmpleado",dCodEmpleado);
				Motor.ValorParam(dcFechaUltimoPago,"NumVinculacion",dNumVinculacion);
				Motor.ValorParam(dcFechaUltimoPago,"CodConcepto",CodConcepto);
				Motor.ValorParam(dcFechaUltimoPago,"Estado",Estado);
				Motor.ValorParam(dcFechaUltimoPago,"FechaCorte",FechaCorte);
				Motor.ValorParam(dcFechaUltimoPago,"FechaIni",FechaIni);
				
				// The second argument to LeerEscalar is dtFechaIngreso, in the slot where the
				// numeric readers pass 0m.
				return (DateTime) Motor.LeerEscalar(dcFechaUltimoPago,dtFechaIngreso);
			}
		}

		/// <summary>
		/// Reads FechaIni from VacacionesTomadas_TCL for the current vinculación with Estado 'R'.
		/// No default is passed, and the result is cast straight to DateTime.
		/// </summary>
		public DateTime FechaIniVacBase()
		{
			using (dcFechainiVacBase = Motor.CrearCommand(cnBD))
			{
				dcFechainiVacBase.CommandText = "Select FechaIni from VacacionesTomadas_TCL where NumVinculacion="+ Motor.CrearParam(dcFechainiVacBase, "NumVinculacion") +" and Estado='R'";
				Motor.ValorParam(dcFechainiVacBase,"NumVinculacion",dNumVinculacion);

				return (DateTime)Motor.LeerEscalar(dcFechainiVacBase);
			}
		}

        public DateTime FechaUltimoPago(string CodConcepto, DateTime FechaIni,  DateTime FechaCorte)
		{
			// Passing "%" to the LIKE on Estado matches any state.
			return FechaUltimoPago(CodConcepto,FechaIni,FechaCorte,"%");
		}

		public DateTime FechaUltimoPago(string CodConcepto, DateTime FechaCorte)
		{
			// Runs the same search starting from dtFechaIngreso, with any Estado.
			return FechaUltimoPago(CodConcepto,dtFechaIngreso,FechaCorte,"%");
		}


		/// <summary>
		/// Reads the account flagged CuentaNomina=1 for the current employee into the three ref
		/// arguments. When no such account exists, all three are set to DBNull.Value, so callers
		/// can test them for DBNull.
		/// </summary>
		public void InformacionBancaria(ref object CodCuentaTipo, ref object CodBanco, ref object NumCuenta)
		{
			IDataReader Reader;

			using (dcInformacionBancaria = Motor.CrearCommand(cnBD))
			{
				dcInformacionBancaria.CommandText="Select CodCuentaTipo,CodBanco,NumCuenta from InformacionBancaria_TPP where CodEmpleado=" + Motor.CrearParam(dcInformacionBancaria,"CodEmpleado") + " and CuentaNomina=1";
				Motor.ValorParam(dcInformacionBancaria,"CodEmpleado",dCodEmpleado);
			}
			cnBD.Open();
			try 
			{
				Reader = Motor.CrearDataReader(dcInformacionBancaria);
				// Only the first matching account is used.
				if (Reader.Read())
				{
					CodCuentaTipo = Reader["CodCuentaTipo"];
					CodBanco = Reader["CodBanco"];
					NumCuenta = Reader["NumCuenta"];
				}
				else
				{
					CodCuentaTipo = DBNull.Value;
					CodBanco = DBNull.Value;
					NumCuenta = DBNull.Value;
				}
				Reader.Dispose();
				Reader.Close();
			}
			finally
			{
				cnBD.Close();
			}
		}

        //nuevo método para obtener la cuenta  Ticket #7887
        public void InformacionBancaria(DateTime fechaCorte, ref object CodCuentaTipo, ref object CodBanco, ref object NumCuenta)
        {
            // This date-aware variant also accepts accounts marked ERACUENTANOMINA and requires
            // the account to be valid on fechaCorte: FECHAINI on or before it and FECHAFIN open or
            // on or after it. The connection opens before the command is built, and the using
            // blocks dispose the reader and command before finally closes cnBD.
            cnBD.Open();
            try
            {
                using (IDbCommand dcInformacionBancaria = Motor.CrearCommand(cnBD))
                {
                    // ORDER BY FECHAINI DESC makes the single row read below the valid account
                    // with the latest start.
                    dcInformacionBancaria.CommandText = "SELECT CODCUENTATIPO, CODBANCO, NUMCUENTA " +
                                                        "FROM INFORMACIONBANCARIA_TPP " +
                                                        "WHERE CODEMPLEADO = " + Motor.CrearParam(dcInformacionBancaria, "codEmpleado", (object)dCodEmpleado) + " " +
                                                        "AND (CUENTANOMINA = 1 OR ERACUENTANOMINA = 1) " +
                                                        "AND FECHAINI <= " + Motor.CrearParam(dcInformacionBancaria, "fechaCorte", (object)fechaCorte) + " " +
                                                        "AND (FECHAFIN IS NULL OR FECHAFIN >= " + Motor.NombreParam("fechaCorte") + ") " +
                                                        "ORDER BY FECHAINI DESC";

                    using (IDataReader Reader = Motor.CrearDataReader(dcInformacionBancaria))
                    {
                        if (Reader.Read())
                        {
                            CodCuentaTipo = Reader["CODCUENTATIPO"];
                            CodBanco = Reader["CODBANCO"];
                            NumCuenta = Reader["NUMCUENTA"];
                        }
                        else
                        {
                            CodCuentaTipo = DBNull.Value;
                            CodBanco = DBNull.Value;
                            NumCuenta = DBNull.Value;
                        }
                    }
                }
            }
            finally
            {
                cnBD.Close();
            }
        }

        /// <summary>
        /// Finds the VacacionesMetodoDet_TCL band whose LimInferior..LimSuperior range contains
        /// Periodo and returns its Dias and DiasTipo. With bands 1–5 and 6–10, Periodo 7 picks the
        /// second band. If no band contains Periodo, both ref arguments become DBNull.Value.
        /// </summary>
        public void VacacionesDiasDerecho(decimal CodVacacionesMetodo, decimal Periodo, ref object Dias, ref object DiasTipo)
		{
			IDataReader Reader;

			using (dcVacacionesDiasDerecho = Motor.CrearCommand(cnBD))
			{
				dcVacacionesDiasDerecho.CommandText="Select Dias,DiasTipo from VacacionesMetodoDet_TCL where CodVacacionesMetodo=" + Motor.CrearParam(dcVacacionesDiasDerecho,"CodVacacionesMetodo") + " and LimInferior <=" + Motor.CrearParam(dcVacacionesDiasDerecho,"Periodo") + " and LimSuperior >=" + Motor.NombreParam("Periodo");
				Motor.ValorParam(dcVacacionesDiasDerecho,"CodVacacionesMetodo",CodVacacionesMetodo);
				Motor.ValorParam(dcVacacionesDiasDerecho,"Periodo",Periodo);
			}
			
			cnBD.Open();
			try 
			{
				Reader = Motor.CrearDataReader(dcVacacionesDiasDerecho);
				if (Reader.Read())
				{
					Dias = Reader["Dias"];
					DiasTipo = Reader["DiasTipo"];
				}
				else
				{
					Dias = DBNull.Value;
					DiasTipo = DBNull.Value;
				}
				Reader.Dispose();
				Reader.Close();
			}
			finally
			{
				cnBD.Close();
			}
		}

		/// <summary>
		/// Takes the latest Fecha of concept DIASL for the current employee and vinculación on or
		/// after dtFechaIngreso. This query names Liquidacion_CL directly rather than
		/// _tablaLiquidacion, and it passes dtFechaIngreso to LeerEscalar as well.
		/// </summary>
		public DateTime FechaUltimaNomina()
		{
			using (dcFechaUltimaNomina = Motor.CrearCommand(cnBD))
			{
				dcFechaUltimaNomina.CommandText = "Select max(Fecha) from Liquidacion_CL where CodEmpleado=" + Motor.CrearParam(dcFechaUltimaNomina,"CodEmpleado") +
					" and NumVinculacion=" + Motor.CrearParam(dcFechaUltimaNomina,"NumVinculacion") + " and CodConcepto ='DIASL' and Fecha  >=" + Motor.CrearParam(dcFechaUltimaNomina,"FechaIngreso",DbType.Date, 0);
				Motor.ValorParam(dcFechaUltimaNomina,"CodEmpleado",dCodEmpleado);
				Motor.ValorParam(dcFechaUltimaNomina,"NumVinculacion",dNumVinculacion);
				Motor.ValorParam(dcFechaUltimaNomina,"FechaIngreso",dtFechaIngreso);
	            
				return (DateTime) Motor.LeerEscalar(dcFechaUltimaNomina,dtFechaIngreso);
			}
		}

		/// <summary>
		/// Averages a concept's monthly totals for the current employee and vinculación from
		/// January 1 of Year onward. Rows are grouped by the month part of Fecha, and the latest
		/// month is read first.
		/// </summary>
		public decimal PromedioAnualConcepto(string CodConcepto, int Year)
		{
			decimal prom = 0;
			int mesesTrabajados = 0;
            decimal valActual = 0, valAnterior = 0, valAnteriorDos = 0, suma = 0;
            bool estable = false;
			IDataReader Reader;
            DateTime fechaCorte = new DateTime(Year, 1, 1);

			using (dcPromedioAnualConcepto = Motor.CrearCommand(cnBD))
			{
				dcPromedioAnualConcepto.CommandText = "Select Max(Fecha) Fecha,Sum(Valor) Valor From Liquidacion_VCL Where CodEmpleado =" + Motor.CrearParam(dcPromedioAnualConcepto, "CodEmpleado") +
					" and NumVinculacion=" + Motor.CrearParam(dcPromedioAnualConcepto, "NumVinculacion") + " and CodConcepto=" + Motor.CrearParam(dcPromedioAnualConcepto, "CodConcepto") +
					" and Fecha  >=" + Motor.CrearParam(dcPromedioAnualConcepto, "FechaIni", DbType.Date, 0) +
					" group by " + Motor.Sql.DatePart("Fecha", "month") +
					" order by Max(Fecha) desc";

				Motor.ValorParam(dcPromedioAnualConcepto,"CodEmpleado",dCodEmpleado);
				Motor.ValorParam(dcPromedioAnualConcepto,"NumVinculacion",dNumVinculacion);
				Motor.ValorParam(dcPromedioAnualConcepto,"CodConcepto",CodConcepto);
				Motor.ValorParam(dcPromedioAnualConcepto, "FechaIni", fechaCorte);
			}

			//Por el cálculo de meses completos, en el caso de que todos los valores son iguales, rara vez es diferente del valor del ingreso el resultado
			//entonces, se valida que haya algún valor diferente dentro de los primeros 3 meses de la máxima liquidación
			//como si hubiera variación, afecta el promedio
			cnBD.Open();
			try 
			{
                Reader = Motor.CrearDataReader(dcPromedioAnualConcepto);
				if (Reader.Read())
				{
					// The first row is the most recent month. Its total is kept in valAnterior as
					// the result to use when no variation is found.
					mesesTrabajados = 1;
					valActual = (decimal) Reader["Valor"];
					valAnterior = valActual;
					suma = valActual; 
                    estable = false;

					while (Reader.Read())
					{
						mesesTrabajados ++;
						valAnteriorDos = valActual;
						valActual = (decimal) Reader["Valor"];
						// Only rows 2 and 3 are compared with the row before them. Totals
						// 100,100,120,80 differ at row 3, so the result is 400/4 = 100. Totals
						// 100,100,100,50 show no difference in rows 2–3, so the result is 100 from
						// the latest month, and later rows only add to the unused sum.
						if (mesesTrabajados < 4)
							if (valActual != valAnteriorDos)
								estable = true;

						suma = suma + valActual; 
					}					
					// When the query returns no rows, prom stays 0.
					if (estable)
						prom = suma / mesesTrabajados;	
					else
						prom = valAnterior;	
				}
				Reader.Close();
				Reader.Dispose();
			}
			finally
			{
				cnBD.Close();
			}

			return prom;
		}
		/// <summary>
		/// Builds a SQL fragment that negates Valor for class RI: a Valor of 50 with ClaseConcepto
		/// 'RI' counts as -50, and as 50 for any other class. The overloads below add an alias,
		/// another column, or no alias.
		/// </summary>
		private string ValorSigno(string Alias)
		{
			return Alias + ".Valor*case " + Alias + ".ClaseConcepto when 'RI' then -1 else 1 end";
		}

		private string ValorSigno(string Columna, string Alias)
		{
			return Alias + "." + Columna + "*case " + Alias + ".ClaseConcepto when 'RI' then -1 else 1 end";
		}

		private string ValorSigno()
		{
			return "Valor*case ClaseConcepto when 'RI' then -1 else 1 end";
		}

        /// <summary>
        /// Returns the signed sum of a concept between FechaIni and FechaFin inclusive for the
        /// NumVinculacion passed in, with 0m as the LeerEscalar default. Unlike ValorFechas, it
        /// does not move FechaIni forward.
        /// </summary>
        public decimal ValorFechas1(string CodConcepto, DateTime FechaIni, DateTime FechaFin, decimal NumVinculacion)
        {
            using (dcValorFechas = Motor.CrearCommand(cnBD))
            {
                dcValorFechas.CommandText = "Select sum(" + ValorSigno() + ") from " + _tablaLiquidacion + " Where NumVinculacion=" + Motor.CrearParam(dcValorFechas, "NumVinculacion") +
                    " and CodConcepto=" + Motor.CrearParam(dcValorFechas, "CodConcepto") +
                    " and Fecha between " + Motor.CrearParam(dcValorFechas, "FechaIni", DbType.Date, 0) + " and " + Motor.CrearParam(dcValorFechas, "FechaFin", DbType.Date, 0);

                Motor.ValorParam(dcValorFechas, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcValorFechas, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcValorFechas, "FechaIni", FechaIni);
                Motor.ValorParam(dcValorFechas, "FechaFin", FechaFin);

                return (decimal)Motor.LeerEscalar(dcValorFechas, 0m);
            }
        }

        public decimal ValorFechas(string CodConcepto, DateTime FechaIni, DateTime FechaFin)
		{
			// A start date before dtFechaIngreso is replaced by dtFechaIngreso, so the sum only
			// counts from there on.
			if (FechaIni < dtFechaIngreso)
				FechaIni = dtFechaIngreso;

			using (dcValorFechas = Motor.CrearCommand(cnBD))
			{
				dcValorFechas.CommandText = "Select sum(" + ValorSigno() + ") from " + _tablaLiquidacion + " Where NumVinculacion=" + Motor.CrearParam(dcValorFechas, "NumVinculacion") +
					" and CodConcepto=" + Motor.CrearParam(dcValorFechas, "CodConcepto") +
					" and Fecha between " + Motor.CrearParam(dcValorFechas, "FechaIni", DbType.Date, 0) + " and " + Motor.CrearParam(dcValorFechas, "FechaFin", DbType.Date, 0);
				
				Motor.ValorParam(dcValorFechas, "NumVinculacion",dNumVinculacion);
				Motor.ValorParam(dcValorFechas, "CodConcepto",CodConcepto);
				Motor.ValorParam(dcValorFechas, "FechaIni",FechaIni);
				Motor.ValorParam(dcValorFechas, "FechaFin",FechaFin);

				return (decimal) Motor.LeerEscalar(dcValorFechas,0m);
			}
		}

		/// <summary>
		/// Returns, for the current employee, the signed sum of a concept in the date range for
		/// each vinculación, newest NumVinculacion first, in a table named ValorDiasIniciales. It
		/// uses its own connection instead of cnBD and writes the values into the SQL as literals
		/// through the Motor.Sql helpers.
		/// </summary>
		public DataTable ValorDiasPeriodo(string CodConcepto, DateTime FechaIni, DateTime FechaFin)
		{
			DataSet DS = new DataSet();
			IDbDataAdapter adapter;
			using(IDbConnection connection = Motor.CrearConnection())
			using(IDbCommand comando = Motor.CrearCommand(connection))
			{
                comando.CommandText = "Select sum(" + ValorSigno() + ") Valor, NumVinculacion, CodEmpleado from " + _tablaLiquidacion + " Where CodEmpleado=" + Motor.Sql.Numero(dCodEmpleado) +
					" and CodConcepto=" + Motor.Sql.Cadena(CodConcepto) +
					" and Fecha between " + Motor.Sql.Fecha(FechaIni) + " and " + Motor.Sql.Fecha(FechaFin) +
					" group by NumVinculacion, CodEmpleado order by NumVinculacion desc";

				connection.Open();
				adapter = Motor.CrearDataAdapter(comando);
				Motor.CargarDatos(DS,adapter,"ValorDiasIniciales");
                comando.Dispose();
                connection.Close();
			}


			return DS.Tables["ValorDiasIniciales"];
		}

		/// <summary>
		/// Works in two steps: find the month before the start of vacations linked to a periodic
		/// novelty, then sum the base concept paid in that month. Returns 0 when no such vacation
		/// is found.
		/// </summary>
		public decimal ValorBaseCotizacionVacaciones(string sConceptoIngBase, string sColeccionConcepto, DateTime dFechaIniLiq, DateTime dFechaFinLiq)
		{
			using (IDbCommand dcFechaIniVac = Motor.CrearCommand(cnBD))
			{
				// The query looks for a NOVPERIODICA_TCL row of origin 3 or 14 for the current
				// vinculación whose concept is in collection sColeccionConcepto and whose validity
				// overlaps dFechaIniLiq..dFechaFinLiq. It joins that row to
				// VACACIONESTOMADASDET_TCL through PROCESO = DETORIGEN and takes VA.FECHAINI minus
				// one month. TOP 1 on SqlClient or ROWNUM = 1 on Oracle keeps a single row.
				dcFechaIniVac.CommandText = "(SELECT " + (Motor.Certificado.ProveedorBD==EnumProveedorBD.SqlClient? "TOP 1":string.Empty) + " " + Motor.Sql.FechaAddMonths("VA.FECHAINI", -1) +
											"\r\n                            FROM NOVPERIODICA_TCL NP" +
											"\r\n                            INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION=NP.NUMVINCULACION " +
											"\r\n                            INNER JOIN COLECCIONCONCEPTO_TCL CC ON TRIM(CC.CODCONCEPTO) = NP.CODCONCEPTO" +
											"\r\n                            INNER JOIN VACACIONESTOMADASDET_TCL VA ON VA.NUMVINCULACION = NP.NUMVINCULACION AND" +
											"\r\n                                                                    VA.PROCESO = NP.DETORIGEN" +
											"\r\n                            WHERE CC.CODCOLECCION = " + Motor.CrearParam(dcFechaIniVac, "CodColeccion", (object)sColeccionConcepto) + " AND" +
											"\r\n                                    NP.FechaIni <= " + Motor.CrearParam(dcFechaIniVac, "FechaFin", (object)dFechaFinLiq) + " AND" +
											"\r\n                                    (NP.FechaFin >= " + Motor.CrearParam(dcFechaIniVac, "FechaIni", (object)dFechaIniLiq) + " OR NP.FechaFin IS NULL) AND" +
											"\r\n                                    NP.ORIGEN IN (3,14) AND" +
											"\r\n                                    NP.NUMVINCULACION = " + Motor.CrearParam(dcFechaIniVac, "NumVinculacion", (object)dNumVinculacion) + " " +
											(Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient ? " AND ROWNUM = 1 " : string.Empty) + " )";
				// The date is read as text with an empty default. A blank result means there was
				// no match.
				string dFechaIniLiqBase = Motor.LeerEscalar(dcFechaIniVac, "").ToString();

				if (string.IsNullOrWhiteSpace(dFechaIniLiqBase))
					return 0;

				// The found date is widened to its whole month: a date on the 10th gives the 1st
				// through the last day of that month, using DaysInMonth.
				DateTime dtFechaVacIni = new DateTime(DateTime.Parse(dFechaIniLiqBase).Year, DateTime.Parse(dFechaIniLiqBase).Month, 1);
				DateTime dtFechaVacFin = new DateTime(DateTime.Parse(dFechaIniLiqBase).Year, DateTime.Parse(dFechaIniLiqBase).Month, DateTime.DaysInMonth(DateTime.Parse(dFechaIniLiqBase).Year, DateTime.Parse(dFechaIniLiqBase).Month));

				using (dcSelIngresoBaseCotizaVac = Motor.CrearCommand(cnBD))
				{
					// Sums VALOR of sConceptoIngBase for process 1 within that month. The line
					// starting with "--" is an SQL comment and has no effect on the query.
					dcSelIngresoBaseCotizaVac.CommandText = "\r\n                    SELECT SUM(L.VALOR)" +
						"\r\n                    FROM " + _tablaLiquidacion + " L " +
						"\r\n                    WHERE L.CODCONCEPTO = " + Motor.CrearParam(dcSelIngresoBaseCotizaVac, "CodConceptoBase") + " AND" +
						"\r\n                            L.NUMVINCULACION = " + Motor.CrearParam(dcSelIngresoBaseCotizaVac, "NumVinculacion") + " AND" +
						"\r\n                            L.CODPROCESO = 1 AND" +
						"\r\n                            --LB.ESTADO = 'H' AND" +
						"\r\n                             L.FECHA BETWEEN " + Motor.CrearParam(dcSelIngresoBaseCotizaVac, "FECHAVACINI") + " AND " + Motor.CrearParam(dcSelIngresoBaseCotizaVac, "FECHAVACFIN");

					Motor.ValorParam(dcSelIngresoBaseCotizaVac, "NumVinculacion", dNumVinculacion);
					Motor.ValorParam(dcSelIngresoBaseCotizaVac, "CodConceptoBase", sConceptoIngBase);
					Motor.ValorParam(dcSelIngresoBaseCotizaVac, "FECHAVACINI", dtFechaVacIni);
					Motor.ValorParam(dcSelIngresoBaseCotizaVac, "FECHAVACFIN", dtFechaVacFin);

					return (decimal)Motor.LeerEscalar(dcSelIngresoBaseCotizaVac, 0m);
				}
			}
		}
	}
}
