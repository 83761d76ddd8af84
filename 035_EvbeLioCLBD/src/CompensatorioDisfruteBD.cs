/*
 * Data access for compensatory-time usage rows in CompensatorioDisfrute_TCL, keyed by
 * NumVinculacion and Secuencia, built on the Motor engine inherited from BaseBD. The constructor
 * prepares four parameterized commands on one shared connection. Insertar, Actualizar and Eliminar
 * each check a permission, look up the employee code of the vinculacion, run their command and
 * record an audit trail. That trail's JSON is a snapshot of TablaCompensatorioDisfrute, reloaded
 * through the three-argument Seleccionar overload, which does no permission check or audit of its
 * own. The remaining methods read totals, the highest sequence, employee names and the
 * vinculaciones that still have hours left, or build filter conditions for a caller's query.
 */
using System;
using System.Data;
using EVROLIN.HG.Comun;

namespace EvbeLio.CL.BD
{
	public class CompensatorioDisfruteBD : EVROLIN.HG.BD.BaseBD
	{
		/// <summary>
		/// Holds the three typed tables exposed by the Tabla properties; every load in this class
		/// fills one of them.
		/// </summary>
		private CompensatorioDisfruteDs dsCompensatorioDisfrute;
		/// <summary>
		/// The single connection shared by the four prepared commands and by every command created
		/// in the other methods.
		/// </summary>
		private IDbConnection cnBD;
		private IDbCommand dcSel;
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;

		public CompensatorioDisfruteBD(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
		{
			dsCompensatorioDisfrute = new CompensatorioDisfruteDs();
			cnBD = Motor.CrearConnection();
			dcSel = Motor.CrearCommand(cnBD);
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);

			// CrearParam returns the placeholder text that is spliced into the SQL, so values are
			// bound later with ValorParam under the same names.
			dcSel.CommandText = "SELECT NumVinculacion, Secuencia, Horas, TipoDisfrute, FechaLiquidacion, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo FROM CompensatorioDisfrute_TCL WHERE NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion") + " AND Secuencia = " + Motor.CrearParam(dcSel, "Secuencia");
			// The last two parameters are named ActoAdministrativoFecha and
			// ActoAdministrativoNumero even though their columns are FechaActoAdministrativo and
			// NumeroActoAdministrativo; ValorParam calls must use the parameter names.
			dcIns.CommandText = "INSERT INTO CompensatorioDisfrute_TCL ( NumVinculacion, Secuencia, Horas, TipoDisfrute, FechaLiquidacion, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo) VALUES (" + Motor.CrearParam(dcIns, "NumVinculacion") +", "+ Motor.CrearParam(dcIns, "Secuencia") +", "+ Motor.CrearParam(dcIns, "Horas") +", "+ Motor.CrearParam(dcIns, "TipoDisfrute") +", "+ Motor.CrearParam(dcIns, "FechaLiquidacion") +", "+ Motor.CrearParam(dcIns, "CodActoAdministrativo") +", "+ Motor.CrearParam(dcIns, "ActoAdministrativoFecha") +", "+ Motor.CrearParam(dcIns, "ActoAdministrativoNumero") +")";
			// Only the three administrative-act columns are updated; Horas, TipoDisfrute and
			// FechaLiquidacion keep their inserted values.
			dcUpd.CommandText = "UPDATE CompensatorioDisfrute_TCL SET CodActoAdministrativo = " + Motor.CrearParam(dcUpd, "CodActoAdministrativo") + ",  FechaActoAdministrativo = " + Motor.CrearParam(dcUpd, "ActoAdministrativoFecha") + ",  NumeroActoAdministrativo = " + Motor.CrearParam(dcUpd, "ActoAdministrativoNumero") + " WHERE NumVinculacion = " + Motor.CrearParam(dcUpd, "NumVinculacion") + " AND Secuencia = " + Motor.CrearParam(dcUpd, "Secuencia");
			dcDel.CommandText = "DELETE FROM CompensatorioDisfrute_TCL WHERE NumVinculacion = " + Motor.CrearParam(dcDel, "NumVinculacion") + " AND Secuencia = " + Motor.CrearParam(dcDel, "Secuencia");

		}

		protected override void Dispose(bool disposing)
		{
			// Commands and connection are disposed only on an explicit dispose, but the references
			// are cleared in both cases before the base class cleans up.
			if (disposing) 
			{
				cnBD.Dispose();
				dcSel.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
			}
			cnBD = null;
			dcSel = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;

			base.Dispose(disposing);
		}

		public CompensatorioDisfruteDs.CompensatorioDisfruteDataTable TablaCompensatorioDisfrute
		{
			get { return (CompensatorioDisfruteDs.CompensatorioDisfruteDataTable) dsCompensatorioDisfrute.Tables["CompensatorioDisfrute"]; }
		}

		public CompensatorioDisfruteDs.CompensatorioDisfruteFiltroDataTable TablaCompensatorioDisfruteFiltro
		{
			get { return (CompensatorioDisfruteDs.CompensatorioDisfruteFiltroDataTable) dsCompensatorioDisfrute.Tables["CompensatorioDisfruteFiltro"]; }
		}

		public CompensatorioDisfruteDs.VinculacionDerechoDataTable TablaVinculacionDerecho
		{
			get { return (CompensatorioDisfruteDs.VinculacionDerechoDataTable)dsCompensatorioDisfrute.Tables["VinculacionDerecho"]; }
		}

		/// <summary>
		/// Audited read: permission "S" is checked first, then the row is loaded and its JSON is
		/// logged against the employee who owns the vinculacion.
		/// </summary>
		public void Seleccionar(System.Decimal NumVinculacion, System.Decimal Secuencia)
		{

			Motor.Seguridad.Permiso("CompensatorioDisfrute", "S");
			// The scalar result is turned into text and parsed, so a vinculacion whose lookup does
			// not yield numeric text makes decimal.Parse throw before anything is loaded.
			decimal CodEmpleado = decimal.Parse(Motor.LeerEscalar("SELECT CodEmpleado FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.Sql.Numero(NumVinculacion), 0).ToString());
			Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);
			Motor.ValorParam(dcSel, "Secuencia", Secuencia);
			Motor.CargarDatos(TablaCompensatorioDisfrute, dcSel);
			string JsonDatosAudi = Motor.Auditoria.SerializarJson(TablaCompensatorioDisfrute);
			Motor.Auditoria.Pista(CodEmpleado, "CL", "CompensatorioDisfrute", "S", JsonDatosAudi);
		}

		public void Seleccionar(System.Decimal NumVinculacion, System.Decimal Secuencia, bool auditoriaConsulta)
		{
			// The condition reduces to "provider is not MySql, or no transaction is active"; under
			// MySql inside a transaction nothing is loaded and the table keeps whatever rows it
			// already held.
			if (Motor.Certificado.ProveedorBD != EVROLIN.HG.BD.EnumProveedorBD.MySql || (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.MySql && !Motor.TransaccionActiva))			{
				Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);
				Motor.ValorParam(dcSel, "Secuencia", Secuencia);
				Motor.CargarDatos(TablaCompensatorioDisfrute, dcSel);
			}
		}

		/// <summary>
		/// Inserts one row and audits it with the row as read back after the insert.
		/// </summary>
		public void Insertar(System.Decimal NumVinculacion, System.Decimal Secuencia, System.Decimal Horas, System.String TipoDisfrute, System.DateTime FechaLiquidacion, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
		{
			Motor.Seguridad.Permiso("CompensatorioDisfrute", "I");
			decimal CodEmpleado = decimal.Parse(Motor.LeerEscalar("SELECT CodEmpleado FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.Sql.Numero(NumVinculacion), 0).ToString());
			Motor.ValorParam(dcIns, "NumVinculacion", NumVinculacion);
			Motor.ValorParam(dcIns, "Secuencia", Secuencia);
			Motor.ValorParam(dcIns, "Horas", Horas);
			Motor.ValorParam(dcIns, "TipoDisfrute", TipoDisfrute);
			Motor.ValorParam(dcIns, "FechaLiquidacion", FechaLiquidacion);
			Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);
			// A DBNull date is passed through unchanged; any other value is converted via its
			// string form with DateTime.Parse, so it must be text that the current culture can
			// parse.
			if(ActoAdministrativoFecha == System.DBNull.Value)
				 Motor.ValorParam(dcIns, "ActoAdministrativoFecha", System.DBNull.Value);
			else
		    {
				DateTime fechaactoadministrativo = System.DateTime.Parse(ActoAdministrativoFecha.ToString());
				Motor.ValorParam(dcIns, "ActoAdministrativoFecha", fechaactoadministrativo);
			}
			Motor.ValorParam(dcIns, "ActoAdministrativoNumero", ActoAdministrativoNumero);
			Motor.EjecutarNoQuery(dcIns);
			// Reloads the new row so the audit JSON shows what the database stored.
			Seleccionar(NumVinculacion, Secuencia, true);
			string JsonDatosAudi = Motor.Auditoria.SerializarJson(TablaCompensatorioDisfrute);
			Motor.Auditoria.Pista(CodEmpleado, "CL", "CompensatorioDisfrute", "I", JsonDatosAudi);
		}


		/// <summary>
		/// Audits with both images: the table is loaded and serialized before the UPDATE runs and
		/// again after it, and Pista receives the after-JSON first and the before-JSON second.
		/// </summary>
		public void Actualizar(System.Decimal NumVinculacion, System.Decimal Secuencia,  object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
		{
			Motor.Seguridad.Permiso("CompensatorioDisfrute", "U");
			decimal CodEmpleado = decimal.Parse(Motor.LeerEscalar("SELECT CodEmpleado FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.Sql.Numero(NumVinculacion), 0).ToString());
			Motor.ValorParam(dcUpd, "NumVinculacion", NumVinculacion);
			Motor.ValorParam(dcUpd, "Secuencia", Secuencia);
			Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);
			// Unlike Insertar, the date object is bound as given, without parsing.
			Motor.ValorParam(dcUpd, "ActoAdministrativoFecha", ActoAdministrativoFecha);
			Motor.ValorParam(dcUpd, "ActoAdministrativoNumero", ActoAdministrativoNumero);
			Seleccionar(NumVinculacion, Secuencia, true);
			string JsonAntes = Motor.Auditoria.SerializarJson(TablaCompensatorioDisfrute);
			Motor.EjecutarNoQuery(dcUpd);
			Seleccionar(NumVinculacion, Secuencia, true);
			string JsonDespues = Motor.Auditoria.SerializarJson(TablaCompensatorioDisfrute);
			Motor.Auditoria.Pista(CodEmpleado, "CL", "CompensatorioDisfrute", "U", JsonDespues, JsonAntes);
		}


		/// <summary>
		/// The row must be read before the DELETE, since afterwards there is nothing to snapshot;
		/// Pista gets an empty new image and the deleted row as the old one.
		/// </summary>
		public void Eliminar(System.Decimal NumVinculacion, System.Decimal Secuencia)
		{
			Motor.Seguridad.Permiso("CompensatorioDisfrute", "D");
			decimal CodEmpleado = decimal.Parse(Motor.LeerEscalar("SELECT CodEmpleado FROM Vinculacion_TPP WHERE NumVinculacion = " + Motor.Sql.Numero(NumVinculacion), 0).ToString());
			Motor.ValorParam(dcDel, "NumVinculacion", NumVinculacion);
			Motor.ValorParam(dcDel, "Secuencia", Secuencia);
			Seleccionar(NumVinculacion, Secuencia, true);
			string JsonDatosAudi = Motor.Auditoria.SerializarJson(TablaCompensatorioDisfrute);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista(CodEmpleado, "CL", "CompensatorioDisfrute", "D", "", JsonDatosAudi);
		}

		/// <summary>
		/// Returns a command that holds only condition fragments, each starting with " AND", one
		/// for every argument that is not DBNull. For example, CodEmpleado = 5 with the rest DBNull
		/// gives " AND CODEMPLEADO = " plus its placeholder. The caller owns the command.
		/// </summary>
		public IDbCommand CargarFiltro(Object CodEmpleado, Object Empleado, Object TipoDisfrute, Object FechaLiquidacion)
		{
			IDbCommand dcConsulta;
			dcConsulta = Motor.CrearCommand(cnBD);
			{
				if(CodEmpleado != System.DBNull.Value )
					dcConsulta.CommandText += " AND CODEMPLEADO = " + Motor.CrearParam(dcConsulta, "CODEMPLEADO", CodEmpleado.ToString());

				if(Empleado != System.DBNull.Value )
					dcConsulta.CommandText += " AND " + Motor.Sql.DividirParaLike (Empleado.ToString(), "EMPLEADO", dcConsulta);

				if(TipoDisfrute != System.DBNull.Value )
					dcConsulta.CommandText += " AND TIPODISFRUTE = " + Motor.CrearParam(dcConsulta, "TIPODISFRUTE", TipoDisfrute.ToString());
				
				// The date is normalized through Fecha.ParseFecha and ToShortDateString and
				// inserted as a literal via Motor.Sql.Fecha rather than as a parameter.
				if(FechaLiquidacion != System.DBNull.Value )
					dcConsulta.CommandText += " AND FECHALIQUIDACION = " + Motor.Sql.Fecha(Fecha.ParseFecha(FechaLiquidacion.ToString()).ToShortDateString());
				
			}
			return dcConsulta;
		}
		/// <summary>
		/// Fills TablaVinculacionDerecho with the active vinculaciones (CodVinculacionEstado = 1)
		/// whose earned hours exceed their used hours.
		/// </summary>
		public void CargarVinculacionDerecho()
		{
			using (IDbCommand dcConsulta = Motor.CrearCommand(cnBD))
			{
				// Earned hours per vinculacion are left-joined to used hours, and a missing usage
				// sum counts as 0. For example, 10 earned and 4 used gives 6, so the vinculacion
				// is kept; 8 earned and none used is kept; 5 and 5 is dropped. A vinculacion with
				// no earned rows never appears.
				dcConsulta.CommandText = @"SELECT ce.NumVinculacion FROM
											Vinculacion_TPP v,
											(
  											SELECT
											  ce.NumVinculacion,  
  											SUM(ce.Horas) Horas  
											FROM
  											CompensatorioEmpleado_TCL ce
  											GROUP BY ce.NumVinculacion
											) ce 
											LEFT JOIN
											(
											  SELECT
											  cd.Numvinculacion,  
  											SUM(cd.Horas) Horas   
											FROM
  											CompensatorioDisfrute_TCL cd
  											GROUP BY cd.NumVinculacion
											) cd ON  
											ce.NumVinculacion = cd.NumVinculacion
											WHERE
											v.NumVinculacion = ce.NumVinculacion
											AND
											v.CodVinculacionEstado = 1
											AND (ce.Horas - (CASE WHEN cd.Horas IS NULL THEN 0 ELSE cd.Horas END)) > 0";
				Motor.CargarDatos(TablaVinculacionDerecho, dcConsulta, false);
				string JsonDatosAudi = Motor.Auditoria.SerializarJson(TablaVinculacionDerecho);				
			}
			
		}

		/// <summary>
		/// Returns the highest existing Secuencia for the vinculacion, parsed from the scalar's
		/// text.
		/// </summary>
		public decimal Secuencia(decimal NumVinculacion)
		{
			
			using (IDbCommand dcSecuencia = Motor.CrearCommand(cnBD))
			{
				dcSecuencia.CommandText = "SELECT MAX(Secuencia) FROM  CompensatorioDisfrute_TCL WHERE NumVinculacion = " + Motor.CrearParam(dcSecuencia, "NumVinculacion", NumVinculacion);

				return decimal.Parse(Motor.LeerEscalar(dcSecuencia, 0).ToString());
			}
		}

		/// <summary>
		/// Total hours earned by the vinculacion in CompensatorioEmpleado_TCL, parsed from the
		/// scalar's text.
		/// </summary>
		public decimal HorasCompensatorio(decimal NumVinculacion)
		{
			
			using (IDbCommand dcSecuencia = Motor.CrearCommand(cnBD))
			{
				dcSecuencia.CommandText = "SELECT SUM(ce.Horas) Horas FROM CompensatorioEmpleado_TCL ce WHERE ce.NumVinculacion = " + Motor.CrearParam(dcSecuencia, "NumVinculacion", NumVinculacion);

				return decimal.Parse(Motor.LeerEscalar(dcSecuencia, 0).ToString());
			}
		}

		/// <summary>
		/// Total hours already used by the vinculacion in CompensatorioDisfrute_TCL; subtracting it
		/// from HorasCompensatorio gives the same balance that CargarVinculacionDerecho tests.
		/// </summary>
		public decimal HorasDisfrute(decimal NumVinculacion)
		{
			
			using (IDbCommand dcSecuencia = Motor.CrearCommand(cnBD))
			{
				dcSecuencia.CommandText = "SELECT SUM(cd.Horas) Horas FROM CompensatorioDisfrute_TCL cd WHERE cd.NumVinculacion = " + Motor.CrearParam(dcSecuencia, "NumVinculacion", NumVinculacion);

				return decimal.Parse(Motor.LeerEscalar(dcSecuencia, 0).ToString());
			}
		}

		/// <summary>
		/// Reads the employee's name from Empleado_VIPP; the command is disposed by the using block
		/// once the string is returned.
		/// </summary>
		public string CargarEmpleado(decimal CodEmpleado)
		{
			using (IDbCommand dcEmpleado = Motor.CrearCommand(cnBD))
			   {
				   dcEmpleado.CommandText = "SELECT Empleado FROM Empleado_VIPP WHERE CodEmpleado = " + Motor.CrearParam(dcEmpleado, "CodEmpleado", CodEmpleado);
				   string Empleado = Motor.LeerEscalar(dcEmpleado, "").ToString();
				   return Empleado;
			   }
		}	
		
	}
}
