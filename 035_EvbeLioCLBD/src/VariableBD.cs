/*
 * Wraps the Variable_TCL table for one shared connection, built from the base class's Motor. The
 * constructor prepares parameterized insert, update, delete and select commands once, and each
 * public operation sets their parameter values, runs them, and records an audit entry. Each of
 * these operations first asks Motor.Seguridad for permission with a one-letter action code. Rows
 * read by Seleccionar land in a typed dataset exposed through DataSource.
 */
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Modelo;


namespace EvbeLio.CL.BD
{
	public class VariableBD : BaseBD
	{

		/// <summary>
		/// Typed dataset that Seleccionar fills and DataSource reads from, so its contents reflect
		/// the last selection made.
		/// </summary>
		private VariableDs dsVariable;
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		private IDbCommand dcSelFiltro;
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;
		private IDbDataAdapter daFiltro;
		public DataSet dsFiltro;
		
		
		public VariableBD(Motor MotorBD) : base(MotorBD)
		{
			dsVariable = new VariableDs();
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			// The adapter wraps dcSel, so Seleccionar only has to set dcSel's parameter before
			// loading through it.
			daDatos = Motor.CrearDataAdapter(dcSel);

			// The parameter markers come from Motor.CrearParam, which both registers the parameter
			// on the command and returns the text to splice into the SQL.
			dcIns.CommandText= "Insert into Variable_TCL(CodVariable,Variable) values(" + Motor.CrearParam(dcIns, "CodVariable") + "," + Motor.CrearParam(dcIns, "Variable") + ")";
			dcUpd.CommandText= "Update Variable_TCL set Variable=" + Motor.CrearParam(dcUpd, "Variable") + " where CodVariable=" + Motor.CrearParam(dcUpd, "CodVariable");
			dcDel.CommandText= "Delete from Variable_TCL  where CodVariable=" + Motor.CrearParam(dcDel, "CodVariable");
			dcSel.CommandText="Select CodVariable,Variable from Variable_TCL  where CodVariable=" + Motor.CrearParam(dcSel, "CodVariable");
		}

		/// <summary>
		/// Disposes the connection, dataset and the four fixed commands only when called with
		/// disposing true; the fields are cleared either way before the base class runs its own
		/// cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				//~ Libera los recursos COMUNES
				cnBD.Dispose();
				dsVariable.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			cnBD = null;
			dsVariable = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;

			// Libera los recursos de la Base
			base.Dispose(disposing);
		}	
		
		public void Insertar(string CodVariable, string Variable)
		{
			// Building the audit text first means a null argument throws NullReferenceException
			// before the permission check or any database call.
			string Accion = " CodVariable=" + CodVariable.ToString() + " Variable=" + Variable.ToString();
			Motor.Seguridad.Permiso("Variable", "I");
			Motor.ValorParam(dcIns, "CodVariable", CodVariable);
			Motor.ValorParam(dcIns, "Variable", Variable);
			// The audit entry is written only after the statement call returns, so it follows the
			// change rather than the attempt.
			Motor.EjecutarNoQuery(dcIns);
			Motor.Auditoria.Pista("CL", "Variable", "I", Accion);
		}

		public void Actualizar(string CodVariable, string Variable)
		{
			string Accion = " CodVariable=" + CodVariable.ToString() + " Variable=" + Variable.ToString();
			Motor.Seguridad.Permiso("Variable", "U");
			Motor.ValorParam(dcUpd, "CodVariable", CodVariable);
			Motor.ValorParam(dcUpd, "Variable", Variable);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("CL", "Variable", "U", Accion);
		}

		public void Seleccionar(string CodVariable)
		{
			string Accion = " CodVariable=" + CodVariable.ToString();
			Motor.Seguridad.Permiso("Variable", "S");
			Motor.ValorParam(dcSel, "CodVariable", CodVariable);
			Motor.CargarDatos(dsVariable, daDatos, "Variable_TCL");
			Motor.Auditoria.Pista("CL", "Variable", "S", Accion);
		}

		public void Borrar(string CodVariable)
		{
			string Accion = " CodVariable=" + CodVariable.ToString();
			Motor.Seguridad.Permiso("Variable", "D");
			Motor.ValorParam(dcDel, "CodVariable", CodVariable);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("CL", "Variable", "D", Accion);
		}

		public IDbCommand CargarFiltro(object CodVariable, object Variable)
		{
			IDbCommand dcFiltro;

			// Each call creates a new command on the shared connection; the caller receives it and
			// runs it.
			dcFiltro = Motor.CrearCommand(cnBD);
			{
			
				// Conditions are added only for non-empty values, each prefixed with " AND"; with
				// both values empty the command text is left as created.
				if (CodVariable.ToString() != "") dcFiltro.CommandText = dcFiltro.CommandText + " AND CODVARIABLE = " +  Motor.CrearParam(dcFiltro,"CODVARIABLE", CodVariable.ToString());
				if (Variable.ToString() != "") dcFiltro.CommandText = dcFiltro.CommandText + " AND " + Motor.Sql.DividirParaLike(Variable.ToString(),"VARIABLE", dcFiltro);
			}

			return dcFiltro;
		}

		public string ValidaVariable(string CodVariable)
		{
			// The using block disposes this one-off command even when the read throws.
			using(IDbCommand dcValida = Motor.CrearCommand(cnBD))
			{
				dcValida.CommandText = "Select Variable From Variable_TCL Where CodVariable =" + Motor.CrearParam(dcValida, "CodVariable", CodVariable);
				return Motor.LeerEscalar(dcValida, "").ToString();
			}
		}
		
		public DataTable DataSourceFiltro
		{
			get { return dsFiltro.Tables["Filtro"];}
		}
		
		public DataTable DataSource
		{
			get { return dsVariable.Tables["Variable_TCL"];}
		}
	}		
}
