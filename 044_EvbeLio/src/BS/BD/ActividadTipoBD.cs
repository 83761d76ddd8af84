/*
 * Provides insert, update, delete and lookup for ActividadTipo_TBS rows through the Motor
 * abstraction. The constructor opens nothing; it creates one connection and four parameterized
 * commands sharing it. Each data method checks a permission code first, then binds values, runs
 * the command and writes an audit entry. Seleccionar fills an internal dataset read through
 * DataSource, while CargarFiltro joins with ActividadGrupo_TBS into dsFiltro, read through
 * DataSourceFiltro. A second class sets up a list selector over ActividadGrupo_TBS.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.BS.BD
{
	public class ActividadTipoBD : BaseBD
	{
		/// <summary>
		/// Holds the single row loaded by Seleccionar; DataSource reads its ActividadTipo_TBS
		/// table.
		/// </summary>
		private ActividadTipoDs dsActividadTipo;
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;
		private IDbCommand dcSelFiltro;
		private IDbDataAdapter daFiltro;
		/// <summary>
		/// Replaced by a new dataset on every CargarFiltro call, so DataSourceFiltro reflects only
		/// the latest filter.
		/// </summary>
		public DataSet dsFiltro;

		public ActividadTipoBD(Motor MotorBD): base(MotorBD)
		{
			dsActividadTipo = new ActividadTipoDs();
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			// The adapter wraps dcSel, so Seleccionar only needs to bind the key before loading.
			daDatos = Motor.CrearDataAdapter(dcSel);

			// Parameter placeholders come from CrearParam, which also registers each parameter on
			// the command for later binding by ValorParam.
			dcIns.CommandText = "Insert into ActividadTipo_TBS(" + 
				"CodActividadTipo," + 
				"CodActividadGrupo," + 
				"ActividadTipo) values(" + Motor.CrearParam(dcIns, "CodActividadTipo")
				+ "," + Motor.CrearParam(dcIns, "CodActividadGrupo")
				+ "," + Motor.CrearParam(dcIns, "ActividadTipo") + ")";
			dcUpd.CommandText = "Update ActividadTipo_TBS set "
				+ "CodActividadGrupo=" + Motor.CrearParam(dcUpd, "CodActividadGrupo")
				+ ",ActividadTipo=" + Motor.CrearParam(dcUpd, "ActividadTipo")
				+ " where CodActividadTipo=" + Motor.CrearParam(dcUpd, "CodActividadTipo");
			dcDel.CommandText = "Delete from ActividadTipo_TBS " + 
				" where CodActividadTipo=" + Motor.CrearParam(dcDel, "CodActividadTipo");
			dcSel.CommandText = "Select CodActividadTipo,CodActividadGrupo,ActividadTipo from ActividadTipo_TBS " + 
				" where CodActividadTipo=" + Motor.CrearParam(dcSel, "CodActividadTipo");

		}

		protected override void Dispose(bool disposing)
		{
			// Owned objects are disposed only on explicit disposal; the references are cleared in
			// both cases.
			if(disposing)
			{
				cnBD.Dispose();
				dsActividadTipo.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			cnBD = null;
			dsActividadTipo = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			
			base.Dispose(disposing);
		}

		public void Insertar(decimal CodActividadTipo, decimal CodActividadGrupo, string ActividadTipo)
		{
			// The audit text is built up front so the same values are logged after the command
			// succeeds.
			string Param = " CodActividadTipo=" +CodActividadTipo
				 + " CodActividadGrupo=" +CodActividadGrupo
				 + " ActividadTipo=" +ActividadTipo;

			// The permission check runs before any parameter is bound or statement executed, using
			// codes I, U, S and D.
			Motor.Seguridad.Permiso("ActividadTipo", "I");
			Motor.ValorParam(dcIns, "CodActividadTipo", CodActividadTipo);
			Motor.ValorParam(dcIns, "CodActividadGrupo", CodActividadGrupo);
			Motor.ValorParam(dcIns, "ActividadTipo", ActividadTipo);
			Motor.EjecutarNoQuery(dcIns);
			Motor.Auditoria.Pista( "BS", "ActividadTipo", "I", Param);
		}
		public void Actualizar(decimal CodActividadTipo, decimal CodActividadGrupo, string ActividadTipo)
		{
			string Param = " CodActividadTipo=" +CodActividadTipo
				 + " CodActividadGrupo=" +CodActividadGrupo
				 + " ActividadTipo=" +ActividadTipo;

			Motor.Seguridad.Permiso("ActividadTipo", "U");
			Motor.ValorParam(dcUpd, "CodActividadTipo", CodActividadTipo);
			Motor.ValorParam(dcUpd, "CodActividadGrupo", CodActividadGrupo);
			Motor.ValorParam(dcUpd, "ActividadTipo", ActividadTipo);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista( "BS", "ActividadTipo", "U", Param);
		}
		public void Seleccionar(decimal CodActividadTipo)
		{
			string Param = " CodActividadTipo=" +CodActividadTipo;
			
			Motor.Seguridad.Permiso("ActividadTipo", "S");
			Motor.ValorParam(dcSel, "CodActividadTipo", CodActividadTipo);
			// Loads into the ActividadTipo_TBS table of dsActividadTipo, which DataSource then
			// exposes.
			Motor.CargarDatos(dsActividadTipo, daDatos, "ActividadTipo_TBS");
			Motor.Auditoria.Pista( "BS", "ActividadTipo", "S", Param);
		}
		public void Borrar(decimal CodActividadTipo)
		{
			string Param = " CodActividadTipo=" +CodActividadTipo;

			Motor.Seguridad.Permiso("ActividadTipo", "D");
			Motor.ValorParam(dcDel, "CodActividadTipo", CodActividadTipo);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("BS","ActividadTipo", "D", Param);
		}

		public DataTable DataSource
		{
			get
			{
				return dsActividadTipo.Tables["ActividadTipo_TBS"];
			}
		}
		
		public void CargarFiltro(object CodActividadGrupo,string Nombre)
		{
			string strSel;
			string Where = "";
			// A fresh command is created per call, so filter parameters from earlier calls do not
			// accumulate.
			dcSelFiltro = Motor.CrearCommand(cnBD);
			strSel="Select A.CodActividadTipo, " +
				"A.CodActividadGrupo, " + 
				"A.ActividadTipo, " +
				"B.ActividadGrupo "+
				"From ActividadTipo_TBS A, " + 
				"ActividadGrupo_TBS B " +
				"Where A.CodActividadGrupo = B.CodActividadGrupo";
			// A group code of "0" means no group filter; for 5 the query gains " And
			// A.CodActividadGrupo=" plus a parameter. A non-numeric value makes decimal.Parse
			// throw.
			if (CodActividadGrupo.ToString() != "0") 
				Where = " And A.CodActividadGrupo=" +
					Motor.CrearParam(dcSelFiltro, "CodActividadGrupo", decimal.Parse(CodActividadGrupo.ToString()).ToString());
			// An empty name adds no name condition; otherwise DividirParaLike builds the LIKE
			// clause on ActividadTipo.
			if (Nombre.ToString() != "")
				Where = Where + " And " + Motor.Sql.DividirParaLike(Nombre, "ActividadTipo", dcSelFiltro);

			dsFiltro = new ActividadTipoFltDs();

			daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
			// The text is assigned after the parameters were added through CrearParam, and before
			// loading.
			dcSelFiltro.CommandText=strSel+Where;
			Motor.CargarDatos(dsFiltro,daFiltro,"Filtro",true);

			dcSelFiltro.Dispose();
			dsFiltro.Dispose();
		}

		public IDbCommand CargarGrid(object CodActividadGrupo,string Nombre)
		{    
			// The returned command holds only the appended AND conditions, starting from empty
			// text.
			var dcSel = Motor.CrearCommand(cnBD);
			{
				// Null or "0" (compared case-insensitively) skips the group condition.
				if(!(CodActividadGrupo is null) && string.Compare(CodActividadGrupo.ToString(), "0", true) != 0) dcSel.CommandText += " AND CODACTIVIDADGRUPO = " + Motor.CrearParam(dcSel, "CODACTIVIDADGRUPO", CodActividadGrupo);
				// Null, empty or whitespace-only names skip the name condition.
				if(!string.IsNullOrWhiteSpace(Nombre)) dcSel.CommandText += " AND " + Motor.Sql.DividirParaLike(Nombre, "ActividadTipo", dcSel);
				return dcSel;
			}
		}
		public DataTable DataSourceFiltro
		{
			get
			{
				return dsFiltro.Tables["Filtro"];
			}
		}

		public System.Decimal CalcularCodActividadTipo()
		{
			string _Sql = "Select max(CodActividadTipo) from ActividadTipo_TBS";
			// Passes "0" to LeerEscalar alongside the max query, and the result is read as text
			// before conversion.
			string _valor = Motor.LeerEscalar(_Sql, "0").ToString();

			// The next code is the current maximum plus one, for example 41 gives 42.
			return Convert.ToDecimal(_valor) + 1;
		}
	}
	//<Entidad>ActividadGrupo|ActividadGrupo_TBS|CodActividadGrupo|ActividadGrupo
	public class ActividadGrupoLsSel : LsSel
	{
		public ActividadGrupoLsSel(Motor MotorBD, bool AgregarItemTodo)
			: base(MotorBD, "ActividadGrupo_TBS", "CodActividadGrupo", "ActividadGrupo", false)
		{
			// The base receives false at construction, then the caller's choice is applied here.
			base.AgregarItemTodo = AgregarItemTodo;
		}
	}
}
