/*
 * Read-only lookups for FiaBD: three absence queries over settlement lines, alias and
 * schema-variable reads, and the position, economic activity, risk group and hours of a link
 * detail. Each method opens and disposes its own connection and command, or its own BDContextoFia,
 * so calls share no connection and can run in any order. The three absence queries share one
 * filter: lines of class VN or RJ whose concept is in collection ColeccionCnc, for the link, with
 * CodNomina starting with Periodo, Fecha inside FechaIni..FechaFin, and a source listed in group
 * GrupoProcedencia. They differ in the overlap rule and in what they return.
 */
using System.Data;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.FM.Modelo;
using System;
using EvbeLio.PP.Modelo;
using System.Linq;

namespace EvbeLio.CL.BD
{
	public partial class FiaBD : EVROLIN.HG.BD.BaseBD
	{
		#region Consultas

		/// <summary>
		/// Absence rows linked to settlement lines of a concept collection, for one link and
		/// payroll-code prefix. CodPlanillaTipo does not enter the query.
		/// </summary>
		public DataTable ObtenerListaAusencias(string ColeccionCnc, decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin, string Periodo, int GrupoProcedencia, int CodPlanillaTipo)
		{
			// The connection and command live only for this call; the nested using blocks dispose
			// the command first, then the connection.
			using (IDbConnection cnx = Motor.CrearConnection())
			{
				using (IDbCommand cmd = Motor.CrearCommand(cnx))
				{
					// The absence must start or end inside FechaIni..FechaFin. For example, with a
					// range of days 1 to 31, an absence from day 3 to day 40 matches, but one from
					// day -5 to day 40 does not. Absences join on both numvinculacion and
					// vinculaciondet, so each line pairs only with absences of its own detail, and
					// several matching absences give one row per pair. LIKE with Periodo plus '%'
					// matches "N01" and also "N012".
					cmd.CommandText = "SELECT l.numvinculacion, a.fechainicio, a.fechafin, a.fechaocurrencia, l.codnomina, l.fecha, a.esprorroga " +
						" FROM Liquidacion_TCL l, ColeccionConcepto_TCL cc, Coleccion_TH c,  Ausencia_TSS a " +
						" WHERE cc.CodColeccion = c.CodColeccion " +
						" AND cc.CodConcepto = l.CodConcepto " +
						" AND l.ClaseConcepto IN ('VN', 'RJ') " +
						" AND cc.CodColeccion = " + Motor.CrearParam(cmd, "ColeccionCnc") +
						" AND l.NumVinculacion = " + Motor.CrearParam(cmd, "NumVinculacion") +
						" AND l.CodNomina LIKE " + Motor.CrearParam(cmd, "Periodo") + Motor.Sql.Concat() + "'%' " +
						" AND l.Fecha BETWEEN " + Motor.CrearParam(cmd, "FechaIni") + " AND " + Motor.CrearParam(cmd, "FechaFin") +
						" AND ((FECHAINICIO BETWEEN " + Motor.NombreParam("FechaIni") +
						" AND " + Motor.NombreParam("FechaFin")+ ") OR (FECHAFIN BETWEEN " + Motor.NombreParam("FechaIni") +
						" AND " + Motor.NombreParam("FechaFin") + "))" +
						" AND EXISTS (" +
						" SELECT 'X' FROM GrupoProcedenciaDet_TCL p " +
						" WHERE  p.CodProcedencia = l.CodProcedencia " +
						" AND p.CodGrupoProcedencia = " + Motor.CrearParam(cmd, "GrupoProcedencia") + " )" +
                        " And a.numvinculacion = l.numvinculacion " +
						" And a.vinculaciondet = l.vinculaciondet ";
					// Values are bound by name, so their order need not follow the placeholders in
					// the SQL.
					Motor.ValorParam(cmd, "ColeccionCnc", ColeccionCnc);
					Motor.ValorParam(cmd, "NumVinculacion", NumVinculacion);
					Motor.ValorParam(cmd, "FechaIni", FechaIni);
					Motor.ValorParam(cmd, "FechaFin", FechaFin);
					Motor.ValorParam(cmd, "GrupoProcedencia", GrupoProcedencia);
					Motor.ValorParam(cmd, "Periodo", Periodo);
					// The rows come back to the caller as a DataTable from Motor.CargarDatos;
					// nothing is kept in dsFia.
					return Motor.CargarDatos(cmd);
				}
			}
		}

		/// <summary>
		/// Latest end date of type-1 absences that overlap a settlement line's own period. Returns
		/// DBNull when nothing matches.
		/// </summary>
		public object ObtenerFechaFinAusencia(string ColeccionCnc, decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin, string Periodo, int GrupoProcedencia, int CodPlanillaTipo)
		{
			using (IDbConnection cnx = Motor.CrearConnection())
			{
				using (IDbCommand cmd = Motor.CrearCommand(cnx))
				{
					// Overlap here is measured against each line's own FechaIni..Fecha, not the
					// parameters. An absence matches if it ends inside the line's period or spans
					// the line's date. Only type-1 absences count. The join is on numvinculacion
					// alone, so an absence on any detail of the link can match.
					cmd.CommandText = "SELECT MAX(a.fechafin) fechafin" +
						" FROM Liquidacion_TCL l, ColeccionConcepto_TCL cc, Coleccion_TH c,  Ausencia_TSS a " +
						" WHERE cc.CodColeccion = c.CodColeccion " +
						" AND cc.CodConcepto = l.CodConcepto " +
						" AND l.ClaseConcepto IN ('VN', 'RJ') " +
						" AND cc.CodColeccion = " + Motor.CrearParam(cmd, "ColeccionCnc") +
						" AND l.NumVinculacion = " + Motor.CrearParam(cmd, "NumVinculacion") +
						" AND l.CodNomina LIKE " + Motor.CrearParam(cmd, "Periodo") + Motor.Sql.Concat() + "'%' " +
						" AND l.Fecha BETWEEN " + Motor.CrearParam(cmd, "FechaIni") + " AND " + Motor.CrearParam(cmd, "FechaFin") +
						" AND ((a.FechaFin BETWEEN l.FechaIni And l.Fecha) OR " +
						"       (l.Fecha BETWEEN a.FechaInicio AND a.FechaFin)) " +
						" AND CodAusenciatipo = 1" +
						" AND EXISTS (" +
						" SELECT 'X' FROM GrupoProcedenciaDet_TCL p " +
						" WHERE  p.CodProcedencia = l.CodProcedencia " +
						" AND p.CodGrupoProcedencia = " + Motor.CrearParam(cmd, "GrupoProcedencia") + " )" +
						" And a.numvinculacion = l.numvinculacion ";
					Motor.ValorParam(cmd, "ColeccionCnc", ColeccionCnc);
					Motor.ValorParam(cmd, "NumVinculacion", NumVinculacion);
					Motor.ValorParam(cmd, "FechaIni", FechaIni);
					Motor.ValorParam(cmd, "FechaFin", FechaFin);
					Motor.ValorParam(cmd, "GrupoProcedencia", GrupoProcedencia);
					Motor.ValorParam(cmd, "Periodo", Periodo);
					return Motor.LeerEscalar(cmd, DBNull.Value);
				}
			}
		}

		/// <summary>
		/// Returns the first matching row's DiasCalendario, or 0 when no row matches. The value is
		/// parsed from its text form.
		/// </summary>
		public double ObtenerDiasCalendarioAusencia(string ColeccionCnc, decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin, string Periodo, int GrupoProcedencia, int CodPlanillaTipo)
		{
			using (IDbConnection cnx = Motor.CrearConnection())
			{
				using (IDbCommand cmd = Motor.CrearCommand(cnx))
				{
					// An absence matches if it occurred inside the range, or occurred before
					// FechaIni and ends after it. For example, with a range of days 1 to 31, an
					// absence that occurred on day -4 and ends on day 3 matches through the second
					// branch.
					cmd.CommandText = "SELECT a.DiasCalendario " +
						" FROM Liquidacion_TCL l, ColeccionConcepto_TCL cc, Coleccion_TH c,  Ausencia_TSS a " +
						" WHERE cc.CodColeccion = c.CodColeccion " +
						" AND cc.CodConcepto = l.CodConcepto " +
						" AND l.ClaseConcepto IN ('VN', 'RJ') " +
						" AND cc.CodColeccion = " + Motor.CrearParam(cmd, "ColeccionCnc") +
						" AND l.NumVinculacion = " + Motor.CrearParam(cmd, "NumVinculacion") +
						" AND l.CodNomina LIKE " + Motor.CrearParam(cmd, "Periodo") + Motor.Sql.Concat() + "'%' " +
						" AND l.Fecha BETWEEN " + Motor.CrearParam(cmd, "FechaIni") + " AND " + Motor.CrearParam(cmd, "FechaFin") +
						" AND ((a.fechaOcurrencia BETWEEN " + Motor.NombreParam("FechaIni") +
						" AND " + Motor.NombreParam("FechaFin") + ") OR (a.fechaOcurrencia < " + Motor.NombreParam("FechaIni") +
						" AND FechaFin > " + Motor.NombreParam("FechaIni") + "))" +
						" AND EXISTS (" +
						" SELECT 'X' FROM GrupoProcedenciaDet_TCL p " +
						" WHERE  p.CodProcedencia = l.CodProcedencia " +
						" AND p.CodGrupoProcedencia = " + Motor.CrearParam(cmd, "GrupoProcedencia") + " )" +
						" And a.numvinculacion = l.numvinculacion " +
						" And a.vinculaciondet = l.vinculaciondet ";
					Motor.ValorParam(cmd, "ColeccionCnc", ColeccionCnc);
					Motor.ValorParam(cmd, "NumVinculacion", NumVinculacion);
					Motor.ValorParam(cmd, "FechaIni", FechaIni);
					Motor.ValorParam(cmd, "FechaFin", FechaFin);
					Motor.ValorParam(cmd, "GrupoProcedencia", GrupoProcedencia);
					Motor.ValorParam(cmd, "Periodo", Periodo);
					// ToString and Double.Parse both use the current culture, so the decimal
					// separator round-trips; the default 0 parses to 0.0.
					return Double.Parse(Motor.LeerEscalar(cmd, 0).ToString());
				}
			}
		}

		/// <summary>
		/// Start date of the 'RESIE' additional-info record for the employee. Returns DBNull when
		/// none matches.
		/// </summary>
		public object ObtenerFechaRadicacionExterior(decimal dNumVinculacion, DateTime FechaIni, DateTime FechaFin)
		{
            // Dates are turned into culture-dependent short strings and inlined through
            // Motor.Sql.Fecha, not bound as parameters.
            String FechaInicio = FechaIni.ToShortDateString();
            String FechaFinal = FechaFin.ToShortDateString();
            using (IDbConnection cnx = Motor.CrearConnection())
			{
				using (IDbCommand cmd = Motor.CrearCommand(cnx))
				{
					// The record must be in force on the start date: it begins on or before it and
					// either has no end or ends on or after it. The employee code is compared with
					// the value passed as dNumVinculacion.
					cmd.CommandText = " SELECT ia.fechaini" +
						" FROM InfoAdicional_TPP ia" +
						" WHERE ia.CodEmpleado = " + Motor.CrearParam(cmd, "numVinculacion", dNumVinculacion) +
						" AND ia.CodInfoAdicionalTipo = 'RESIE' " +
                        " AND ia.fechaini <= " + Motor.Sql.Fecha(FechaInicio) +
                        " and(ia.fechafin is null or ia.fechafin >= "+ Motor.Sql.Fecha(FechaInicio) +")";

					// If several RESIE records are in force, the first row the database returns
					// decides the result.
					return Motor.LeerEscalar(cmd, DBNull.Value);
				}
			}
		}

		/// <summary>
		/// Maps a risk-group code through the CODGRUPORIESGO alias. Returns 0 when there is no
		/// mapping.
		/// </summary>
		public decimal ObtenerGrupoRiesgoEnAlias(decimal dCodGrupoRiesgo)
		{
			using (IDbConnection cnx = Motor.CrearConnection())
			{
				using (IDbCommand cmd = Motor.CrearCommand(cnx))
				{
					// The alias code is fixed in the SQL; only the entry code is a parameter.
					cmd.CommandText = " SELECT CodSalida" +
						" FROM AliasNumeroDet_TH" +
						" WHERE CodAliasNumero = 'CODGRUPORIESGO' AND CodEntrada = " + Motor.CrearParam(cmd, "CodEntrada");
					Motor.ValorParam(cmd, "CodEntrada", dCodGrupoRiesgo);
					// CodSalida is parsed from its text form, so a non-numeric stored value throws
					// FormatException.
					return decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
				}
			}
		}
		#endregion

		#region Tablas

		/// <summary>
		/// Both properties read from dsFia, a field declared in another part of FiaBD.
		/// </summary>
		public FiaDs.Coleccion_thDataTable TablaColeccion_th
		{
			// The cast fails if dsFia holds this table under another type.
			get { return (FiaDs.Coleccion_thDataTable)dsFia.Tables["Coleccion_th"]; }
		}
		
		public FiaDs.GrupoRiesgo_TPPDataTable GrupoRiesgo_TPP
		{
			get { return (FiaDs.GrupoRiesgo_TPPDataTable)dsFia.Tables["GrupoRiesgo_TPP"]; }
		}
		#endregion

		#region Métodos
		
		/// <summary>
		/// Generic alias lookup. Returns an empty string when no mapping exists.
		/// </summary>
		public string ObtenerValorAlias(string CodAliasNumero, string CodEntrada)
		{
			using (IDbConnection cnx = Motor.CrearConnection())
			{
				using (IDbCommand cmd = Motor.CrearCommand(cnx))
				{
					// The entry code is bound as a string here, unlike the numeric entry in
					// ObtenerGrupoRiesgoEnAlias.
					cmd.CommandText = " SELECT CodSalida" +
						" FROM AliasNumeroDet_TH" +
						" WHERE CodAliasNumero = " + Motor.CrearParam(cmd, "CodAliasNumero") + " AND CodEntrada = " + Motor.CrearParam(cmd, "CodEntrada");
					Motor.ValorParam(cmd, "CodAliasNumero", CodAliasNumero);
					Motor.ValorParam(cmd, "CodEntrada", CodEntrada);
					return (Motor.LeerEscalar(cmd, "")).ToString();
				}
			}
		}
        /// <summary>
        /// Value from the highest Secuencia for the variable, or 0 when the variable has none.
        /// </summary>
        public decimal ObtenerValorVacDocente(string sCodVariableMes)
        {
            using (IDbConnection cnx = Motor.CrearConnection())
            {
                using (IDbCommand cmd = Motor.CrearCommand(cnx))
                {
                    // The subquery picks the highest Secuencia for the variable. For example, with
                    // sequences 1, 2 and 5, the value of sequence 5 is returned.
                    cmd.CommandText = " SELECT Valor" +
                        " FROM VariableEsquema_TCL" +
                        " WHERE CodVariable = " + Motor.CrearParam(cmd, "CodVariable") + 
                        " AND Secuencia = (Select max(secuencia) from VariableEsquema_TCL Where CodVariable = " + Motor.NombreParam("CodVariable") + ")";
                    Motor.ValorParam(cmd, "CodVariable", sCodVariableMes);
                    // As with the risk-group alias, the value goes through its text form before
                    // decimal.Parse.
                    return decimal.Parse(Motor.LeerEscalar(cmd, 0).ToString());
                }
            }
        }

        /// <summary>
        /// Returns "0" when the detail has no matching company position.
        /// </summary>
        public string ObtenerCodCargo(decimal numVinculacion, decimal vinculacionDet)
        {
            // FirstOrDefault runs the query inside the using block, so all reading is done before
            // the context is disposed.
            using (var contexto = new BDContextoFia(Motor))
            {
                // This is an inner join: a detail whose CODCARGOEMPRESA has no CargoEmpresa_MPP
                // row yields nothing, which falls through to "0".
                return (from vd in contexto.VinculacionDet_MPP
                        join ce in contexto.CargoEmpresa_MPP on vd.CODCARGOEMPRESA equals ce.CODCARGOEMPRESA
                        where vd.NUMVINCULACION == numVinculacion && vd.VINCULACIONDET == vinculacionDet
                        select ce.CODCARGO).FirstOrDefault() ?? "0";
            }
        }
        /// <summary>
        /// Null when no CARGO_ACTECO mapping exists for the position.
        /// </summary>
        public string ObtenerActividadEconomicaPorCargo(string codCargo)
        {
            using (var contexto = new BDContextoFia(Motor))
            {
                // Only the first alias row for the position is used if several exist.
                return contexto.AliasNumeroDet_MH.FirstOrDefault(x => x.CODALIASNUMERO == "CARGO_ACTECO" && x.CODENTRADA == codCargo)?.CODSALIDA;
            }
        }

        /// <summary>
        /// Always reads company 1. Null if that row is missing.
        /// </summary>
        public string ObtenerActividadEconomicaPorEmpresa()
        {
            using (var contexto = new BDContextoFia(Motor))
            {
                // The company code 1 is fixed in the filter; no parameter selects another company.
                return contexto.Empresa_MPP.FirstOrDefault(x => x.CODEMPRESA == 1)?.CODACTIVIDAD;
            }
        }
        /// <summary>
        /// Null when the employee has no ACTEC record.
        /// </summary>
        public string ObtenerActEconomicaCodInfoadicional(decimal CodEmpleado)
        {
            using (var contexto = new BDContextoFia(Motor))
            {
                // If the employee has several ACTEC records, the first one returned wins.
                return contexto.Infoadicional_MPP.FirstOrDefault(x => x.CODINFOADICIONALTIPO == "ACTEC" && x.CODEMPLEADO == CodEmpleado)?.VALOR;
            }
        }

        /// <summary>
        /// Returns "0" when the detail row is missing or has no risk group.
        /// </summary>
        public string ObtenerCodRiesgoPorEmpleado(Decimal numVinculacion,Decimal vinculacionDet)
        {
            using (var contexto = new BDContextoFia(Motor))
            {
                // A missing row and a null CODGRUPORIESGO both become decimal.Zero before
                // ToString.
                return (contexto.VinculacionDet_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.VINCULACIONDET == vinculacionDet)?.CODGRUPORIESGO ?? decimal.Zero).ToString();
            }
        }
        /// <summary>
        /// Returns "0" when the detail row is missing or has no hours.
        /// </summary>
        public string ObtenerHorasTrabEmpleado(Decimal numVinculacion, Decimal vinculacionDet)
        {
            using (var contexto = new BDContextoFia(Motor))
            {
                // ToString uses the current culture, so fractional hours such as 8.5 may come back
                // as "8,5" in cultures that use a comma.
                return (contexto.VinculacionDet_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion && x.VINCULACIONDET == vinculacionDet)?.HORASTRAB ?? decimal.Zero).ToString();
            }
        }     
        #endregion
    }
}
