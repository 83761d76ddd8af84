/*
 * Wraps reads and writes of single rows in AreaTrabajo_TSS, keyed by CodAreaTrabajo. The
 * constructor opens nothing but builds one connection and four parameterised commands that all
 * share it. Insertar, Actualizar and Borrar fill their command's parameters and run it.
 * Seleccionar loads matching rows into an internal dataset that DataSource then exposes. Each of
 * these four checks a permission with an action letter (I, U, D, S) before touching the database,
 * and writes an audit entry with the same letter only after the database call returns.
 * AreaTieneHijos and CargarFiltro are helper queries.
 */
namespace EvbeLio.SO.BD {
	using System.Data;
	using EVROLIN.HG.BD;

	public class AreaTrabajoBD : EVROLIN.HG.BD.BaseBD {
		/// <summary>
		/// Receives the rows loaded by Seleccionar and is read back through DataSource, so
		/// DataSource reflects only the last Seleccionar call.
		/// </summary>
		private AreaTrabajoDs dsAreaTrabajo;

		//Definición del Command de Insert
		private IDbCommand dcIns;

		//Definición del Command de Update
		private IDbCommand dcUpd;

		//Definición del Command de Delete
		private IDbCommand dcDel;

		//Definición del Command de Select
		private IDbCommand dcSel;

		//Definición de la connection
		private IDbConnection cnBD;

		//Definición de DataAdapter
		private IDbDataAdapter daDatos;

		//Definición del Command del Filtro
		private IDbCommand dcSelFiltro;

		//Definición del DataAdapter del Filtro
		private IDbDataAdapter daFiltro;

		//dataset del filtro
		public DataSet dsFiltro;

		/// <summary>
		/// CrearParam returns the placeholder text spliced into each SQL string. The names used
		/// here must match the names later given to ValorParam. daDatos wraps only dcSel, so every
		/// load through it runs the select by key.
		/// </summary>
		public AreaTrabajoBD (EVROLIN.HG.BD.Motor MotorBD)
		: base (MotorBD) 
		{
			dsAreaTrabajo = new AreaTrabajoDs();
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel);
			dcIns.CommandText = "Insert into AreaTrabajo_TSS(CodAreaTrabajo,CodCentroTrabajo,CodPadre,CodProcesoProductivo,AreaTrabajo,Nivel,EsGrupo,CodArbolFormato,Superficie,PuestoTrabajo) values(" + Motor.CrearParam(dcIns, "CodAreaTrabajo") + "," + Motor.CrearParam(dcIns, "CodCentroTrabajo") + "," + Motor.CrearParam(dcIns, "CodPadre") + "," + Motor.CrearParam(dcIns, "CodProcesoProductivo") + "," + Motor.CrearParam(dcIns, "AreaTrabajo") + "," + Motor.CrearParam(dcIns, "Nivel") + "," + Motor.CrearParam(dcIns, "EsGrupo") + "," + Motor.CrearParam(dcIns, "CodArbolFormato") + "," + Motor.CrearParam(dcIns, "Superficie") + "," + Motor.CrearParam(dcIns, "PuestoTrabajo") + ")";
			// CodAreaTrabajo appears only in the WHERE clause, so Actualizar can never change an
			// area's key, only its other columns.
			dcUpd.CommandText = "Update AreaTrabajo_TSS set CodCentroTrabajo=" + Motor.CrearParam(dcUpd, "CodCentroTrabajo") + ",CodPadre=" + Motor.CrearParam(dcUpd, "CodPadre") + ",CodProcesoProductivo=" + Motor.CrearParam(dcUpd, "CodProcesoProductivo") + ",AreaTrabajo=" + Motor.CrearParam(dcUpd, "AreaTrabajo") + ",Nivel=" + Motor.CrearParam(dcUpd, "Nivel") + ",EsGrupo=" + Motor.CrearParam(dcUpd, "EsGrupo") + ",CodArbolFormato=" + Motor.CrearParam(dcUpd, "CodArbolFormato") + ",Superficie=" + Motor.CrearParam(dcUpd, "Superficie") + ",PuestoTrabajo=" + Motor.CrearParam(dcUpd, "PuestoTrabajo") + " where CodAreaTrabajo=" + Motor.CrearParam(dcUpd, "CodAreaTrabajo");
			dcDel.CommandText = "Delete from AreaTrabajo_TSS " + " where CodAreaTrabajo=" + Motor.CrearParam(dcDel, "CodAreaTrabajo");
			dcSel.CommandText = "Select CodAreaTrabajo,CodCentroTrabajo,CodPadre,CodProcesoProductivo,AreaTrabajo,Nivel,EsGrupo,CodArbolFormato,Superficie,PuestoTrabajo " + "from AreaTrabajo_TSS " + " where CodAreaTrabajo=" + Motor.CrearParam(dcSel, "CodAreaTrabajo");
		}

		/// <summary>
		/// With disposing true, the connection, dataset and commands are released. The fields are
		/// nulled on every path, so any later call on this object fails with
		/// NullReferenceException.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				cnBD.Dispose();
				dsAreaTrabajo.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			cnBD = null;
			dsAreaTrabajo = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			base.Dispose(disposing);
		}	

		/// <summary>
		/// Order per call: build the audit text, check the "I" permission, bind all ten parameters,
		/// execute, then record the audit trail.
		/// </summary>
		public void Insertar (string CodAreaTrabajo, decimal CodCentroTrabajo, object CodPadre, object CodProcesoProductivo, string AreaTrabajo, decimal Nivel, string EsGrupo, decimal CodArbolFormato, object Superficie, decimal PuestoTrabajo) {
			// CodPadre, CodProcesoProductivo and Superficie are objects. A null in any of them
			// throws here, before the permission check or any database work.
			string varPistaAuditoria = " CodAreaTrabajo=" + CodAreaTrabajo.ToString() + " CodCentroTrabajo=" + CodCentroTrabajo.ToString() + " CodPadre=" + CodPadre.ToString() + " CodProcesoProductivo=" + CodProcesoProductivo.ToString() + " AreaTrabajo=" + AreaTrabajo.ToString() + " Nivel=" + Nivel.ToString() + " EsGrupo=" + EsGrupo.ToString() + " CodArbolFormato=" + CodArbolFormato.ToString() + " Superficie=" + Superficie.ToString() + " PuestoTrabajo=" + PuestoTrabajo.ToString();
			Motor.Seguridad.Permiso("AreaTrabajo", "I");
			Motor.ValorParam(dcIns, "CodAreaTrabajo", CodAreaTrabajo);
			Motor.ValorParam(dcIns, "CodCentroTrabajo", CodCentroTrabajo);
			Motor.ValorParam(dcIns, "CodPadre", CodPadre);
			Motor.ValorParam(dcIns, "CodProcesoProductivo", CodProcesoProductivo);
			Motor.ValorParam(dcIns, "AreaTrabajo", AreaTrabajo);
			Motor.ValorParam(dcIns, "Nivel", Nivel);
			Motor.ValorParam(dcIns, "EsGrupo", EsGrupo);
			Motor.ValorParam(dcIns, "CodArbolFormato", CodArbolFormato);
			Motor.ValorParam(dcIns, "Superficie", Superficie);
			Motor.ValorParam(dcIns, "PuestoTrabajo", PuestoTrabajo);
			Motor.EjecutarNoQuery(dcIns);
			// If EjecutarNoQuery throws, this line is never reached, so failed inserts leave no
			// audit entry.
			Motor.Auditoria.Pista("SS", "AreaTrabajo", "I", varPistaAuditoria);
		}

		/// <summary>
		/// Same sequence as Insertar, with dcUpd and the "U" action. Zero matching rows is not
		/// detected here.
		/// </summary>
		public void Actualizar (string CodAreaTrabajo, decimal CodCentroTrabajo, object CodPadre, object CodProcesoProductivo, string AreaTrabajo, decimal Nivel, string EsGrupo, decimal CodArbolFormato, object Superficie, decimal PuestoTrabajo) {
			string varPistaAuditoria = " CodAreaTrabajo=" + CodAreaTrabajo.ToString() + " CodCentroTrabajo=" + CodCentroTrabajo.ToString() + " CodPadre=" + CodPadre.ToString() + " CodProcesoProductivo=" + CodProcesoProductivo.ToString() + " AreaTrabajo=" + AreaTrabajo.ToString() + " Nivel=" + Nivel.ToString() + " EsGrupo=" + EsGrupo.ToString() + " CodArbolFormato=" + CodArbolFormato.ToString() + " Superficie=" + Superficie.ToString() + " PuestoTrabajo=" + PuestoTrabajo.ToString();
			Motor.Seguridad.Permiso("AreaTrabajo", "U");
			Motor.ValorParam(dcUpd, "CodAreaTrabajo", CodAreaTrabajo);
			Motor.ValorParam(dcUpd, "CodCentroTrabajo", CodCentroTrabajo);
			Motor.ValorParam(dcUpd, "CodPadre", CodPadre);
			Motor.ValorParam(dcUpd, "CodProcesoProductivo", CodProcesoProductivo);
			Motor.ValorParam(dcUpd, "AreaTrabajo", AreaTrabajo);
			Motor.ValorParam(dcUpd, "Nivel", Nivel);
			Motor.ValorParam(dcUpd, "EsGrupo", EsGrupo);
			Motor.ValorParam(dcUpd, "CodArbolFormato", CodArbolFormato);
			Motor.ValorParam(dcUpd, "Superficie", Superficie);
			Motor.ValorParam(dcUpd, "PuestoTrabajo", PuestoTrabajo);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("SS", "AreaTrabajo", "U", varPistaAuditoria);
		}

		/// <summary>
		/// Binds the key and fills dsAreaTrabajo's AreaTrabajo_TSS table through daDatos. Read the
		/// result with DataSource afterwards.
		/// </summary>
		public void Seleccionar (string CodAreaTrabajo) {
			string varPistaAuditoria = " CodAreaTrabajo=" + CodAreaTrabajo.ToString();
			Motor.Seguridad.Permiso("AreaTrabajo", "S");
			Motor.ValorParam(dcSel, "CodAreaTrabajo", CodAreaTrabajo);
			Motor.CargarDatos(dsAreaTrabajo, daDatos, "AreaTrabajo_TSS");
			Motor.Auditoria.Pista("SS", "AreaTrabajo", "S", varPistaAuditoria);
		}

		/// <summary>
		/// Deletes only the row with this exact key and audits with action "D" after the delete
		/// returns.
		/// </summary>
		public void Borrar (string CodAreaTrabajo) {
			string varPistaAuditoria = " CodAreaTrabajo=" + CodAreaTrabajo.ToString();
			Motor.Seguridad.Permiso("AreaTrabajo", "D");
			Motor.ValorParam(dcDel, "CodAreaTrabajo", CodAreaTrabajo);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("SS", "AreaTrabajo", "D", varPistaAuditoria);
		}
		
		/// <summary>
		/// Counts rows whose CodPadre equals the given code. The scalar is converted through its
		/// text to decimal, so a count of 3 gives true and 0 gives false. Unlike the other methods,
		/// it has no permission check or audit entry.
		/// </summary>
		public bool AreaTieneHijos(string CodAreaTrabajo)
		{
			string varSql;
			decimal varCantidad;

			varSql = "Select Count(*) From AreaTrabajo_TSS Where CodPadre=" + Motor.Sql.Cadena (CodAreaTrabajo);
			varCantidad = decimal.Parse(Motor.LeerEscalar(varSql).ToString());			
			if (varCantidad > 0) return true;
			return false;
		}
		
		/// <summary>
		/// Each call creates a new command on the shared connection and returns it, so the caller
		/// holds that command. Arguments whose text is empty add nothing. A null CodAreaTrabajo or
		/// CodCentroTrabajo throws when converted to text.
		/// </summary>
		public IDbCommand CargarFiltro(object CodAreaTrabajo, object CodCentroTrabajo, string EsGrupo)
		{
			IDbCommand dcSelFiltro;
			dcSelFiltro = Motor.CrearCommand(cnBD);
			{
				// Example: ("A1", "", "S") yields the text " AND CODAREATRABAJO =<p> AND
				// ESGRUPO=<p>" with two parameters bound.
				if (CodAreaTrabajo.ToString() != "")
					dcSelFiltro.CommandText=dcSelFiltro.CommandText + " AND CODAREATRABAJO =" + Motor.CrearParam(dcSelFiltro, "CODAREATRABAJO", CodAreaTrabajo);
				if (CodCentroTrabajo.ToString() != "")
					dcSelFiltro.CommandText=dcSelFiltro.CommandText + " AND CODCENTROTRABAJO=" + Motor.CrearParam(dcSelFiltro, "CODCENTROTRABAJO", CodCentroTrabajo);
				if (EsGrupo != "")
					dcSelFiltro.CommandText=dcSelFiltro.CommandText + " AND ESGRUPO=" + Motor.CrearParam(dcSelFiltro, "ESGRUPO", EsGrupo);
			}
			return dcSelFiltro;
		}

		/// <summary>
		/// Reads the table named Filtro from the public dsFiltro field. It returns null if that
		/// dataset has no such table.
		/// </summary>
		public System.Data.DataTable DataSourceFiltro {
			get {
					return (dsFiltro.Tables["Filtro"]);
			}
		}

				/// <summary>
				/// Returns the table filled by the most recent Seleccionar.
				/// </summary>
				public System.Data.DataTable DataSource {
			get {
					return(dsAreaTrabajo.Tables["AreaTrabajo_TSS"]);
			}
		}
	}

}
