/*
 * Data access for the ProgramaSalud_TSS table, built on the Motor supplied through BaseBD. The
 * constructor opens one shared connection and prepares four parameterized commands (insert,
 * update, delete and select by CodProgramaSalud). Each public operation follows the same order:
 * check the permission, set parameter values on the prebuilt command, execute it, then write an
 * audit trail entry. Seleccionar fills the shared dataset that DataSource exposes. CargarFiltro
 * separately builds a new command of AND conditions for the caller.
 */
using EVROLIN.HG.BD;
using System.Data;
using EvbeLio.SS.BD;

namespace EvbeLio.SS.BD
{
	/// <summary>
	/// Descripción breve de ProgramaSaludBD.
	/// </summary> 
	public class ProgramaSaludBD: BaseBD
    {
		#region Propiedades 

		/// <summary>
		/// Holds the rows from the last Seleccionar, read through DataSource as table
		/// "ProgramaSalud_TSS".
		/// </summary>
		private ProgramaSaludDs dsProgramaSalud;
		/// <summary>
		/// Each command is created once and reused on every call, so the parameter names used with
		/// ValorParam must match the ones registered with CrearParam in the constructor.
		/// </summary>
		private IDbCommand dcIns, dcUpd, dcDel, dcSel;
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;
		private IDbCommand dcSelFiltro;
		private IDbDataAdapter daFiltro;
		/// <summary>
		/// Created in the constructor and exposed through DataSourceFiltro's "Filtro" table.
		/// </summary>
		private ProgramaSaludFltDs dsFiltro;

		#endregion

		#region Constructores

		public ProgramaSaludBD(Motor MotorBD): base(MotorBD)
		{
			dsProgramaSalud= new ProgramaSaludDs();
			dsFiltro= new ProgramaSaludFltDs();

			// All four commands and the filter commands share this one connection, which Dispose
			// releases.
			cnBD= Motor.CrearConnection();

			dcIns= Motor.CrearCommand(cnBD);
			dcUpd= Motor.CrearCommand(cnBD);
			dcDel= Motor.CrearCommand(cnBD);
			dcSel= Motor.CrearCommand(cnBD);

			// The adapter wraps dcSel, so CargarDatos runs the select with whatever
			// CodProgramaSalud was last set on it.
			daDatos= Motor.CrearDataAdapter(dcSel);

			// CrearParam registers the named parameter on dcIns and returns its placeholder text,
			// which is spliced into the SQL in the same order as the column list.
			dcIns.CommandText= 
				"Insert into ProgramaSalud_TSS" +
					"(CodProgramaSalud,ProgramaSalud,Modalidad,Estado,Obs) " +
					"values(" +
					Motor.CrearParam(dcIns, "CodProgramaSalud") + "," + 
					Motor.CrearParam(dcIns, "ProgramaSalud") + "," + 
					Motor.CrearParam(dcIns, "Modalidad") + "," + 
					Motor.CrearParam(dcIns, "Estado") + "," + 
					Motor.CrearParam(dcIns, "Obs") + 
					")";

			// The key appears only in the WHERE clause, so the other four columns are overwritten
			// on the matching row.
			dcUpd.CommandText= 
				 "Update ProgramaSalud_TSS set " +
					 "ProgramaSalud=" + Motor.CrearParam(dcUpd, "ProgramaSalud") + "," + 
					 "Modalidad=" + Motor.CrearParam(dcUpd, "Modalidad") + "," + 
					 "Estado=" + Motor.CrearParam(dcUpd, "Estado") + "," + 
					 "Obs=" + Motor.CrearParam(dcUpd, "Obs") + 
					" where " +
					"CodProgramaSalud=" + Motor.CrearParam(dcUpd, "CodProgramaSalud");

			dcDel.CommandText= 
				"Delete from ProgramaSalud_TSS " + 
				" where CodProgramaSalud=" + Motor.CrearParam(dcDel, "CodProgramaSalud");

			dcSel.CommandText= 
				"Select CodProgramaSalud,ProgramaSalud,Modalidad,Estado,Obs" +
				" from ProgramaSalud_TSS " + 
				" where " +
				"CodProgramaSalud=" + Motor.CrearParam(dcSel, "CodProgramaSalud");
		}

		/// <summary>
		/// Managed objects are disposed only when disposing is true, but the references are cleared
		/// in both cases before the base class runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				cnBD.Dispose();
				dsProgramaSalud.Dispose();		
				dcIns.Dispose();		
				dcUpd.Dispose();		
				dcDel.Dispose();		
				dcSel.Dispose();
			}		
			///Libera memoria
			cnBD= null;
			dsProgramaSalud= null;
			dcIns= null;
			dcUpd= null;
			dcDel= null;
			dcSel= null;
			base.Dispose(disposing);
		}
		#endregion

		#region Metodos 

		public void Insertar(decimal CodProgramaSalud, string ProgramaSalud, 
			string Modalidad, string Estado, object Obs)
		{
			// The trail text is built first, so a null argument makes ToString throw before the
			// permission check or any database work.
			string PistaTransaccion= " CodProgramaSalud=" + CodProgramaSalud.ToString() + " ProgramaSalud=" + ProgramaSalud.ToString() + " Modalidad=" + Modalidad.ToString() + " Estado=" + Estado.ToString() + " Obs=" + Obs.ToString();
			// The action code passed here ("I", "U", "S", "D") is the same one passed to the audit
			// call at the end of each method.
			Motor.Seguridad.Permiso("ProgramaSalud", "I");
			Motor.ValorParam(dcIns, "CodProgramaSalud", CodProgramaSalud);
			Motor.ValorParam(dcIns, "ProgramaSalud", ProgramaSalud);
			Motor.ValorParam(dcIns, "Modalidad", Modalidad);
			Motor.ValorParam(dcIns, "Estado", Estado);
			Motor.ValorParam(dcIns, "Obs", Obs);
			// The audit entry is written only after execution returns.
			Motor.EjecutarNoQuery(dcIns);
			Motor.Auditoria.Pista("SS", "ProgramaSalud", "I", PistaTransaccion);
		}

        public void Actualizar(decimal CodProgramaSalud, string ProgramaSalud, 
			string Modalidad, string Estado, object Obs)
		{
			string PistaTransaccion= " CodProgramaSalud=" + CodProgramaSalud.ToString() + " ProgramaSalud=" + ProgramaSalud.ToString() + " Modalidad=" + Modalidad.ToString() + " Estado=" + Estado.ToString() + " Obs=" + Obs.ToString();
			Motor.Seguridad.Permiso("ProgramaSalud", "U");
			Motor.ValorParam(dcUpd, "CodProgramaSalud", CodProgramaSalud);
			Motor.ValorParam(dcUpd, "ProgramaSalud", ProgramaSalud);
			Motor.ValorParam(dcUpd, "Modalidad", Modalidad);
			Motor.ValorParam(dcUpd, "Estado", Estado);
			Motor.ValorParam(dcUpd, "Obs", Obs);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("SS", "ProgramaSalud", "U", PistaTransaccion);
		}

		public void Seleccionar(decimal CodProgramaSalud)
		{
			string PistaTransaccion= " CodProgramaSalud=" + CodProgramaSalud.ToString();
			Motor.Seguridad.Permiso("ProgramaSalud", "S");
			Motor.ValorParam(dcSel, "CodProgramaSalud", CodProgramaSalud);
			Motor.CargarDatos(dsProgramaSalud, daDatos, "ProgramaSalud_TSS");
			Motor.Auditoria.Pista("SS", "ProgramaSalud", "S", PistaTransaccion);
		}

		public void Borrar(decimal CodProgramaSalud)
		{
			string PistaTransaccion= " CodProgramaSalud=" + CodProgramaSalud.ToString();
			Motor.Seguridad.Permiso("ProgramaSalud", "D");
			Motor.ValorParam(dcDel, "CodProgramaSalud", CodProgramaSalud);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("SS", "ProgramaSalud", "D", PistaTransaccion);
		}
		#endregion

		#region Propiedades de Solo Lectura

		/// <summary>
		/// Resultado del ultimo SELECT
		/// </summary>
		public DataTable DataSource
		{ 
			get 
			{
			return dsProgramaSalud.Tables["ProgramaSalud_TSS"];
			}
		}

		public IDbCommand CargarFiltro(object ProgramaSalud, object Modalidad, object Estado)
		{
			IDbCommand rc;
			// The new command starts with empty CommandText, so every condition is prefixed with "
			// AND ". For example, Modalidad "A" and Estado "" yield " AND MODALIDAD = <param>".
			// The caller receives this command.
			rc = Motor.CrearCommand(cnBD);
			{
				// Empty values skip their condition. A null argument throws on ToString.
				if (ProgramaSalud.ToString() != "") rc.CommandText = rc.CommandText + " AND " + Motor.Sql.DividirParaLike(ProgramaSalud.ToString(), "PROGRAMASALUD", rc);
				if (Modalidad.ToString() != "") rc.CommandText = rc.CommandText + " AND " + "MODALIDAD" + " = " + Motor.CrearParam(rc, "MODALIDAD", Modalidad.ToString());
				if (Estado.ToString() != "") rc.CommandText = rc.CommandText + " AND " + "ESTADO" + " = " + Motor.CrearParam(rc, "ESTADO", Estado.ToString());
			}
			return rc;
		}
		#endregion

		#region Propiedades de Solo Lectura Filtrados

		/// <summary>
		/// Resultado del ultimo filtrado
		/// </summary>
		public DataTable DataSourceFiltro
		{ 
			get 
			{
				return dsFiltro.Tables["Filtro"];
			}
		}
		#endregion
	} //Clase
}//Namespace
