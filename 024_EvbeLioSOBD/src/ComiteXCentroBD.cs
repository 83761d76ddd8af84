/*
 * Manages the ComiteXCentroTrabajo_TSS table, which links a work centre code to a joint committee
 * code, on top of BaseBD's Motor. Motor supplies the connection, commands, parameters, permission
 * checks and audit trail. The constructor builds one shared connection and four parameterised
 * commands; Insertar, Actualizar, Seleccionar and Borrar reuse them by assigning parameter values,
 * checking a permission letter first and auditing after the statement runs. CargarFiltro loads a
 * join with the centre and committee names into dsFiltro's "Filtro" table, which DataSourceFiltro
 * returns, while the Valida and Existe methods run scalar queries against the related tables.
 */
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
	public class ComiteXCentroBD : BaseBD
	{
		/// <summary>
		/// Created once and filled by Seleccionar through daDatos; it is not cleared between calls.
		/// </summary>
		ComiteXCentroDs dsComiteXCentro;

		/// <summary>
		/// All four commands share cnBD and get their parameters here once, so each public method
		/// only assigns values.
		/// </summary>
		IDbCommand dcIns, dcUpd, dcDel, dcSel;
		IDbConnection cnBD;

		IDbCommand dcSelFiltro;
		IDbDataAdapter daDatos,daFiltro;
		public DataSet dsFiltro;

		public ComiteXCentroBD(Motor MotorBD)
			: base(MotorBD)
		{
			dsComiteXCentro = new ComiteXCentroDs();

			cnBD= Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			// daDatos wraps dcSel, so the values Seleccionar assigns to dcSel are the ones Fill
			// uses.
			daDatos = Motor.CrearDataAdapter(dcSel);

			// CrearParam returns the placeholder text concatenated into the SQL; ValorParam later
			// fills the parameter by the same name.
			dcIns.CommandText = "Insert into ComiteXCentroTrabajo_TSS(CodCentroTrabajo, CodComiteParitario)" +
		" values(" +
		Motor.CrearParam(dcIns, "CodCentroTrabajo") + "," +
		Motor.CrearParam(dcIns, "CodComiteParitario") +
		")";

			dcUpd.CommandText = "Update ComiteXCentroTrabajo_TSS set" +
		" where " +
		" CodCentroTrabajo=" + Motor.CrearParam(dcUpd, "CodCentroTrabajo") +
		" And CodComiteParitario=" + Motor.CrearParam(dcUpd, "CodComiteParitario");

			dcDel.CommandText = "Delete from ComiteXCentroTrabajo_TSS " +
		" where " +
		" CodCentroTrabajo=" + Motor.CrearParam(dcDel, "CodCentroTrabajo") +
		" And CodComiteParitario=" + Motor.CrearParam(dcDel, "CodComiteParitario");

			dcSel.CommandText = "Select CodComiteParitario,CodCentroTrabajo from ComiteXCentroTrabajo_TSS " +
		" where " +
		" CodCentroTrabajo=" + Motor.CrearParam(dcSel, "CodCentroTrabajo") +
		" And CodComiteParitario=" + Motor.CrearParam(dcSel, "CodComiteParitario");

		}

		/// Dispose(bool disposing) ejecuta la lógica de limpieza de recursos definida por la aplicación.
		protected override void Dispose(bool disposing)
		{
			// Commands, connection and dataset are disposed only when disposing is true, but the
			// fields are nulled on both paths before the base cleanup.
			if (disposing)
			{
				cnBD.Dispose();
				dsComiteXCentro.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			cnBD = null;
			dsComiteXCentro = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			base.Dispose(disposing);
		}

		public void Insertar(decimal CodCentroTrabajo, decimal CodComiteParitario)
		{
			// Insertar(5, 12) gives " CodComiteParitario=12 CodCentroTrabajo=5", with the
			// committee listed first.
			string valoresAuditoria = " CodComiteParitario=" + CodComiteParitario + " CodCentroTrabajo=" + CodCentroTrabajo;
			// The audit entry is written only after EjecutarNoQuery returns, so a statement that
			// throws leaves no audit record.
			Motor.Seguridad.Permiso("ComiteXCentro", "I");

			Motor.ValorParam(dcIns, "CodCentroTrabajo", CodCentroTrabajo);
			Motor.ValorParam(dcIns, "CodComiteParitario", CodComiteParitario);

			Motor.EjecutarNoQuery(dcIns);
			Motor.Auditoria.Pista("SS", "ComiteXCentro", "I", valoresAuditoria);
		}
		public void Actualizar(decimal CodCentroTrabajo, decimal CodComiteParitario)
		{
			string valoresAuditoria = " CodComiteParitario=" + CodComiteParitario + " CodCentroTrabajo=" + CodCentroTrabajo;
			Motor.Seguridad.Permiso("ComiteXCentro", "U");

			Motor.ValorParam(dcUpd, "CodCentroTrabajo", CodCentroTrabajo);
			Motor.ValorParam(dcUpd, "CodComiteParitario", CodComiteParitario);

			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("SS", "ComiteXCentro", "U", valoresAuditoria);
		}
		public void Seleccionar(decimal CodCentroTrabajo, decimal CodComiteParitario)
		{
			string valoresAuditoria = " CodComiteParitario=" + CodComiteParitario + " CodCentroTrabajo=" + CodCentroTrabajo;
			Motor.Seguridad.Permiso("ComiteXCentro", "S");

			Motor.ValorParam(dcSel, "CodCentroTrabajo", CodCentroTrabajo);
			Motor.ValorParam(dcSel, "CodComiteParitario", CodComiteParitario);

			daDatos.Fill(dsComiteXCentro);
			Motor.Auditoria.Pista("SS", "ComiteXCentro", "S", valoresAuditoria);
		}
		public void Borrar(decimal CodCentroTrabajo, decimal CodComiteParitario)
		{
			string valoresAuditoria = " CodComiteParitario=" + CodComiteParitario + " CodCentroTrabajo=" + CodCentroTrabajo;
			Motor.Seguridad.Permiso("ComiteXCentro", "D");

			Motor.ValorParam(dcDel, "CodCentroTrabajo", CodCentroTrabajo);
			Motor.ValorParam(dcDel, "CodComiteParitario", CodComiteParitario);

			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("SS", "ComiteXCentro", "D", valoresAuditoria);
		}

		/// <summary>
		/// Arguments must be non-null because ToString is called on them. A condition is added only
		/// when that text is not empty, and values pass through Motor.Sql.Numero into the SQL text
		/// rather than being bound. For example, centre 3 with an empty committee adds only the
		/// CodCentroTrabajo condition.
		/// </summary>
		public void CargarFiltro(object CodCentroTrabajo, object CodComiteParitario)
		{
			string strFiltro, strCampos = "";
			strFiltro = "SELECT CXC.CodCentroTrabajo, CT.CentroTrabajo, CXC.CodComiteParitario, CP.ComiteParitario " +
                        " FROM ComiteXCentroTrabajo_TSS CXC, CentroTrabajo_TSS CT, ComiteParitario_TSS CP " +
                        " WHERE CXC.CodCentroTrabajo=CT.CodCentroTrabajo AND CXC.CodComiteParitario=CP.CodComiteParitario ";

			if (CodComiteParitario.ToString() != "") strCampos = strCampos + " And CXC.CodComiteParitario=" + Motor.Sql.Numero(CodComiteParitario.ToString());
			if (CodCentroTrabajo.ToString() != "") strCampos = strCampos + " And CXC.CodCentroTrabajo=" + Motor.Sql.Numero(CodCentroTrabajo.ToString());
			dcSelFiltro = Motor.CrearCommand(cnBD);
			dsFiltro = new ComiteXCentroDs();
			daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
			dcSelFiltro.CommandText = strFiltro + strCampos;
			// Rows go into table "Filtro". dsFiltro keeps its reference after Dispose, so
			// DataSourceFiltro still reads the loaded table.
			Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
			dcSelFiltro.Dispose();
			dsFiltro.Dispose();
		}

		/// <summary>
		/// Returns a new command on cnBD whose text starts empty and holds only bound AND
		/// conditions, one per argument that is not blank or whitespace; the caller owns the
		/// returned command.
		/// </summary>
		public IDbCommand CargarGrid(object CodCentroTrabajo, object CodComiteParitario)
		{
			IDbCommand dc = Motor.CrearCommand(cnBD);
			{
				if (!string.IsNullOrWhiteSpace(CodComiteParitario.ToString()))
					dc.CommandText += " AND CODCOMITEPARITARIO = " + Motor.CrearParam(dc, "CODCOMITEPARITARIO", CodComiteParitario);

				if (!string.IsNullOrWhiteSpace(CodCentroTrabajo.ToString()))
					dc.CommandText += " AND CODCENTROTRABAJO = " + Motor.CrearParam(dc, "CODCENTROTRABAJO", CodCentroTrabajo);

				return dc;
			}
		}

		public System.Data.DataTable DataSourceFiltro
		{
			get
			{
				// dsFiltro is assigned only in CargarFiltro, so reading this before that call
				// throws NullReferenceException.
				return dsFiltro.Tables["Filtro"];
			}
		}
		/// <summary>
		/// Returns the centre's name by concatenating the decimal code into the query; the result
		/// is cast straight to string.
		/// </summary>
		public string ValidaCentroTrabajo(decimal CodCentroTrabajo)
		{
			string cad = "Select CentroTrabajo " +
			" from CentroTrabajo_TSS " +
			"where CodCentroTrabajo =" + CodCentroTrabajo.ToString();
			string Val = (string)Motor.LeerEscalar(cad, "");
			return Val;
		}

		/// <summary>
		/// Same lookup as ValidaCentroTrabajo, against ComiteParitario_TSS.
		/// </summary>
		public string ValidaComiteParitario(decimal CodComiteParitario)
		{
			string cad = "Select ComiteParitario " +
			" from ComiteParitario_TSS " +
			"where CodComiteParitario =" + CodComiteParitario.ToString();
			string Val = (string)Motor.LeerEscalar(cad, "");
			return Val;
		}

		/// <summary>
		/// Returns true when the pair is not yet linked: a count of 0 gives true, while an existing
		/// link gives count 1 and false.
		/// </summary>
		public bool ValidaComiteXCentro(decimal CodCentroTrabajo, decimal CodComiteParitario)
		{
			string cad = "Select Count(*) Asignacion from ComiteXCentroTrabajo_TSS " +
				" Where CodCentroTrabajo=" + Motor.Sql.Numero(CodCentroTrabajo) +
				" And CodComiteParitario=" + Motor.Sql.Numero(CodComiteParitario);
			decimal Val = decimal.Parse(Motor.LeerEscalar(cad).ToString());
			if (Val > 0) { return false; }
			return true;
		}

		/// <summary>
		/// True when the centre already has an active ('A') committee whose type matches the given
		/// committee's type; cp2 supplies that type. Any non-empty scalar counts as a match.
		/// </summary>
		public bool ExisteTipoComiteActivo(decimal codCentroTrabajo, decimal codComiteParitario)
		{
			string cad = @"SELECT 1
							FROM ComiteXCentroTrabajo_TSS cct, ComiteParitario_TSS cp, ComiteParitario_TSS cp2
							WHERE cp.codcomiteparitario = cct.codcomiteparitario
							AND cp2.codcomiteparitario = " + codComiteParitario + @"
							AND cct.codcentrotrabajo = " + codCentroTrabajo + @"
							AND cp.codtipocomiteparitario = cp2.codtipocomiteparitario
							AND cp.estado = 'A'";

			string Val = Motor.LeerEscalar(cad, string.Empty).ToString();

			if (!string.IsNullOrEmpty(Val))
			{
				return true;
			}
			return false;
		}

	}
}
