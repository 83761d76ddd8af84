/*
 * Keeps Convenio_TBS behind four commands built once over one shared connection. Each write or
 * read checks the permission for its action letter, binds its parameters, runs through Motor and
 * then writes an audit entry with the same letter. Seleccionar fills the private dataset that
 * DataSource returns, so it must run before DataSource is read. CargarGrid builds a separate
 * command that holds only filter conditions.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.BS.BD
{
	/// <summary>
	/// Acceso a datos de Convenio_TBS (convenios con instituciones), para ConvenioPrc, ConvenioUC y
	/// ConvenioFltUC: insertar, actualizar, seleccionar (con el nombre de la institución) y borrar
	/// por CodConvenio, y las condiciones del filtro de la grilla.
	/// </summary>
	public class ConvenioBD : BaseBD
	{
		private ConvenioDs dsConvenio;
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;

		public ConvenioBD(Motor MotorBD) : base(MotorBD)
		{
			dsConvenio = new ConvenioDs();
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			// The adapter wraps dcSel itself, so the CodConvenio value that Seleccionar binds to
			// dcSel is the one the adapter's query runs with.
			daDatos = Motor.CrearDataAdapter(dcSel);

			// Each CrearParam call takes the command and a name and returns the text placed in the
			// SQL at that spot; columns and placeholders keep the same order.
			dcIns.CommandText = "Insert into Convenio_TBS(CodConvenio,Convenio,CodInstitucion,FechaConvenio,FechaIni,FechaFin) values("
				+ Motor.CrearParam(dcIns, "CodConvenio")
				+ "," + Motor.CrearParam(dcIns, "Convenio")
				+ "," + Motor.CrearParam(dcIns, "CodInstitucion")
				+ "," + Motor.CrearParam(dcIns, "FechaConvenio")
				+ "," + Motor.CrearParam(dcIns, "FechaIni")
				+ "," + Motor.CrearParam(dcIns, "FechaFin") + ")";
			dcUpd.CommandText = "Update Convenio_TBS set "
				+ "Convenio=" + Motor.CrearParam(dcUpd, "Convenio")
				+ ",CodInstitucion=" + Motor.CrearParam(dcUpd, "CodInstitucion")
				+ ",FechaConvenio=" + Motor.CrearParam(dcUpd, "FechaConvenio")
				+ ",FechaIni=" + Motor.CrearParam(dcUpd, "FechaIni")
				+ ",FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin")
				+ " where CodConvenio=" + Motor.CrearParam(dcUpd, "CodConvenio");
			dcDel.CommandText = "Delete from Convenio_TBS where CodConvenio=" + Motor.CrearParam(dcDel, "CodConvenio");
			// La séptima columna (ItemArray[6]) es el nombre de la institución que muestra ConvenioUC.
			dcSel.CommandText = "Select C.CodConvenio,C.Convenio,C.CodInstitucion,C.FechaConvenio,C.FechaIni,C.FechaFin,I.Institucion "
				+ "from Convenio_TBS C, Institucion_TH I where C.CodInstitucion=I.CodInstitucion and C.CodConvenio="
				+ Motor.CrearParam(dcSel, "CodConvenio");
		}

		/// <summary>
		/// Connection, dataset and the four commands are disposed only on Dispose(true); the fields
		/// are cleared on both paths, and base.Dispose runs last.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				cnBD.Dispose();
				dsConvenio.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			cnBD = null;
			dsConvenio = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;

			base.Dispose(disposing);
		}

		/// <summary>
		/// FechaFin is typed object, unlike the other dates, so the caller chooses what value is
		/// bound to that parameter.
		/// </summary>
		public void Insertar(string CodConvenio, string Convenio, decimal CodInstitucion, DateTime FechaConvenio, DateTime FechaIni, object FechaFin)
		{
			// The audit text comes from the raw arguments: for example, CodConvenio "C1" and
			// CodInstitucion 5 give " CodConvenio=C1 Convenio=... CodInstitucion=5 ...", with
			// dates in the current culture's format.
			string Param = " CodConvenio=" + CodConvenio
				+ " Convenio=" + Convenio
				+ " CodInstitucion=" + CodInstitucion
				+ " FechaConvenio=" + FechaConvenio
				+ " FechaIni=" + FechaIni
				+ " FechaFin=" + FechaFin;

			Motor.Seguridad.Permiso("Convenio", "I");
			Motor.ValorParam(dcIns, "CodConvenio", CodConvenio);
			Motor.ValorParam(dcIns, "Convenio", Convenio);
			Motor.ValorParam(dcIns, "CodInstitucion", CodInstitucion);
			Motor.ValorParam(dcIns, "FechaConvenio", FechaConvenio);
			Motor.ValorParam(dcIns, "FechaIni", FechaIni);
			Motor.ValorParam(dcIns, "FechaFin", FechaFin);
			Motor.EjecutarNoQuery(dcIns);
			// The trail is written only after EjecutarNoQuery returns, so an insert that throws
			// leaves no "I" entry.
			Motor.Auditoria.Pista("BS", "Convenio", "I", Param);
		}

		public void Actualizar(string CodConvenio, string Convenio, decimal CodInstitucion, DateTime FechaConvenio, DateTime FechaIni, object FechaFin)
		{
			string Param = " CodConvenio=" + CodConvenio
				+ " Convenio=" + Convenio
				+ " CodInstitucion=" + CodInstitucion
				+ " FechaConvenio=" + FechaConvenio
				+ " FechaIni=" + FechaIni
				+ " FechaFin=" + FechaFin;

			Motor.Seguridad.Permiso("Convenio", "U");
			Motor.ValorParam(dcUpd, "CodConvenio", CodConvenio);
			Motor.ValorParam(dcUpd, "Convenio", Convenio);
			Motor.ValorParam(dcUpd, "CodInstitucion", CodInstitucion);
			Motor.ValorParam(dcUpd, "FechaConvenio", FechaConvenio);
			Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
			Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("BS", "Convenio", "U", Param);
		}

		public void Seleccionar(string CodConvenio)
		{
			string Param = " CodConvenio=" + CodConvenio;

			Motor.Seguridad.Permiso("Convenio", "S");
			Motor.ValorParam(dcSel, "CodConvenio", CodConvenio);
			// The query is an inner join with Institucion_TH, so a convenio whose CodInstitucion
			// has no matching institution loads no row.
			Motor.CargarDatos(dsConvenio, daDatos, "Convenio_TBS");
			Motor.Auditoria.Pista("BS", "Convenio", "S", Param);
		}

		public void Borrar(string CodConvenio)
		{
			string Param = " CodConvenio=" + CodConvenio;

			Motor.Seguridad.Permiso("Convenio", "D");
			Motor.ValorParam(dcDel, "CodConvenio", CodConvenio);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("BS", "Convenio", "D", Param);
		}

		public DataTable DataSource
		{
			get
			{
				return dsConvenio.Tables["Convenio_TBS"];
			}
		}

		/// <summary>
		/// Condiciones que el filtro estándar agrega a la consulta de la grilla: cada valor en blanco no
		/// agrega condición; las fechas dan el rango de vigencia del convenio.
		/// </summary>
		public IDbCommand CargarGrid(object CodConvenio, string CodInstitucion, string FechaIni, string FechaFin)
		{
			// A new command on the shared connection, kept apart from the four fixed ones, so
			// filter parameters never mix with theirs.
			IDbCommand comando = Motor.CrearCommand(cnBD);
			if (CodConvenio != null && !string.IsNullOrWhiteSpace(CodConvenio.ToString()))
				comando.CommandText += " AND CODCONVENIO = " + Motor.CrearParam(comando, "CODCONVENIO", CodConvenio.ToString());
			// A non-blank CodInstitucion goes through decimal.Parse, so text such as "abc" throws
			// FormatException instead of adding a condition.
			if (!string.IsNullOrWhiteSpace(CodInstitucion))
				comando.CommandText += " AND CODINSTITUCION = " + Motor.CrearParam(comando, "CODINSTITUCION", decimal.Parse(CodInstitucion));
			// With both dates filled, the text gains " AND FECHAINI >= " and " AND FECHAFIN <= "
			// conditions, which keep convenios that start on or after the first date and end on or
			// before the second.
			if (!string.IsNullOrWhiteSpace(FechaIni))
				comando.CommandText += " AND FECHAINI >= " + Motor.CrearParam(comando, "FECHAINI", Fecha.ParseFecha(FechaIni));
			if (!string.IsNullOrWhiteSpace(FechaFin))
				comando.CommandText += " AND FECHAFIN <= " + Motor.CrearParam(comando, "FECHAFIN", Fecha.ParseFecha(FechaFin));
			// Every condition begins with " AND ", so the caller must append this text after a
			// where clause that already holds a condition; with all four values blank nothing is
			// added.
			return comando;
		}
	}
}
