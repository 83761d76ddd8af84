/*
 * Data access for cascading code changes: it reads the active cascade rules for a base table and
 * column, then loads, deletes, updates or inserts rows in the referred tables those rules name. A
 * single connection is created in the constructor and every command, including the ones built per
 * call, runs on it. Seleccionar checks the "CambioCodigo" permission and audits what it loads; the
 * other data methods do neither. The two existence checks report whether historical payroll
 * liquidations exist for an employee or a vinculación.
 */
using System;
using System.Data;
using System.Data.Common;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.PP.BD
{
	/// <summary>Clase de acceso a datos de ActualizarCascada</summary>
	public class ActualizarCascadaBD: BaseBD
	{
		/// <summary>
		/// Holds the rule rows loaded by Seleccionar; DataSource reads its ActualizarCascada_TH
		/// table.
		/// </summary>
		ActualizarCascadaDs dsActualizarCascada;
		IDbCommand dcUpd;
		IDbCommand dcSel;
		IDbConnection cnBD;
		IDbDataAdapter daDatos;
		IDbDataAdapter daTablas;
		/// <summary>
		/// Collects every table loaded by CargarTablaReferida, each under its own table name;
		/// DataSourceTablaReferida reads from it by the name set through NombreTablaReferida.
		/// </summary>
		public DataSet dsTablas = new DataSet();
		string TablaReferida;
		/// <summary>Constructor</summary>
		/// <param name="MotorBD">MotorBase de datos</param>
		public ActualizarCascadaBD(Motor MotorBD)
			: base(MotorBD)
		{
			dsActualizarCascada = new ActualizarCascadaDs();
			cnBD = Motor.CrearConnection();
			dcUpd = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel);
			// Returns only active rules ('S') for the given base table and column, ordered by
			// Nivel so callers see levels in ascending order.
			dcSel.CommandText = "Select TablaBase, ColumnaTablaBase, TablaReferida, ColumnaTablaReferida, Nivel," +
			" Activa, Final From ActualizarCascada_TH " +
			" where  TablaBase=" + Motor.CrearParam(dcSel, "TablaBase") +
			" And Activa='S'" + " And ColumnaTablaBase=" +
			Motor.CrearParam(dcSel, "ColumnaTablaBase") +
			" Order by Nivel";

		}

		/// <summary>
		/// Libera recursos -  Libera objetos locales
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The owned objects are disposed only on an explicit dispose, but the references are
			// cleared in either case.
			if (disposing)
			{
				cnBD.Dispose();
				dsActualizarCascada.Dispose();
				dcUpd.Dispose();
				dcSel.Dispose();
				dsTablas.Dispose();
			}
			cnBD = null;
			dsActualizarCascada = null;
			dcUpd = null;
			dcSel = null;
			dsTablas = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Selecciona Tablas Referidas
		/// </summary>
		public void Seleccionar(string TablaBase, string ColumnaTablaBase)
		{
            // The permission check runs before any parameter is set or data is read; after
            // loading, the rows are serialized to JSON and written to the audit trail under action
            // "S".
            Motor.Seguridad.Permiso("CambioCodigo", "E");
            Motor.ValorParam(dcSel, "TablaBase", TablaBase);
			Motor.ValorParam(dcSel, "ColumnaTablaBase", ColumnaTablaBase);
			Motor.CargarDatos(dsActualizarCascada, daDatos, "ActualizarCascada_TH");
			string registro = Motor.Auditoria.SerializarJson(dsActualizarCascada.Tables["ActualizarCascada_TH"]);
            Motor.Auditoria.Pista("PP", "ActualizarCascada", "S", registro);
        }

		/// <summary>
		/// Fuente de datos de ActualizarCascada
		/// </summary>
		public DataTable DataSource
		{ get { return dsActualizarCascada.Tables["ActualizarCascada_TH"]; } }

		/// <summary>
		/// Carga datos de una tabla referida
		/// </summary>
		public void CargarTablaReferida(string sTabla, string sCampo, object sDato)
		{
			string vQuery;
			IDbCommand dcTablas;
			dcTablas = Motor.CrearCommand(cnBD);
			// Table and column names go straight into the SQL text; only the compared value is a
			// parameter, passed as a string, so a null sDato throws at ToString.
			vQuery = "Select *  " +
			" From " + sTabla +
			" Where " + sCampo + " = " + Motor.CrearParam(dcTablas, "Valor");
			Motor.ValorParam(dcTablas, "Valor", sDato.ToString());
			// Each call replaces the adapter stored in daTablas.
			daTablas = Motor.CrearDataAdapter(dcTablas);
			dcTablas.CommandText = vQuery;
			Motor.CargarDatos(dsTablas, daTablas, sTabla);
			dcTablas.Dispose();
		}
  
		/// <summary>
		/// Recibe nombre de la TablaReferida
		/// </summary>
		public string  NombreTablaReferida
		{
			// Assigning null throws at ToString.
			set { TablaReferida = value.ToString(); }
		}

		/// <summary>
		/// Fuente de datos de la tabla referida
		/// </summary>
		public DataTable DataSourceTablaReferida
		{ get { return dsTablas.Tables[TablaReferida]; } }

		/// <summary>
		/// Borra datos de Tablas Referidas
		/// </summary>
		public void BorraDatosTabla(string sTabla, string sCampo, object sDato)
		{
			IDbCommand dcBorraTabla;
			dcBorraTabla = Motor.CrearCommand(cnBD);
			dcBorraTabla.CommandText = "delete from " + sTabla +
			     " where " + sCampo + "=" + Motor.CrearParam(dcBorraTabla, "Valor");
			Motor.ValorParam(dcBorraTabla, "Valor", sDato.ToString());
			Motor.EjecutarNoQuery(dcBorraTabla);
			dcBorraTabla.Dispose();
		}
		
		/// <summary>
		/// Actualiza datos de tablas referidas en modelo no relacional
		/// </summary>
		public void ActualizarDatosTablaReferida(string sTabla, string sCampo,
		                                         object sDatoAnterior, object sDatoNuevo)
		{
			IDbCommand dcActDatosTab;
			dcActDatosTab = Motor.CrearCommand(cnBD);
			// The same column appears in SET and WHERE, so every row holding the old value gets
			// the new one; e.g. old 10 and new 20 turn all 10s in that column into 20.
			dcActDatosTab.CommandText = "Update " + sTabla + " set " + sCampo + "=" + Motor.CrearParam(dcActDatosTab, "ValorNuevo") +
				" where " + sCampo + "=" + Motor.CrearParam(dcActDatosTab, "ValorAnterior");
			Motor.ValorParam(dcActDatosTab, "ValorNuevo", sDatoNuevo.ToString());
			Motor.ValorParam(dcActDatosTab, "ValorAnterior", sDatoAnterior.ToString());
			Motor.EjecutarNoQuery(dcActDatosTab);
			dcActDatosTab.Dispose();
		}

		/// <summary>
		/// Inserta datos de tablas referidas en modelo no relacional
		/// </summary>
		public void InsertarDatosTablaReferida(DataTable dt, string sTabla)
		{
			IDbCommand dcTablas;
			string vInsert;
			// One INSERT per row with no column list, so dt's columns must match the target
			// table's columns in count and order.
			foreach (DataRow dr in dt.Rows)
			{
				dcTablas = Motor.CrearCommand(cnBD);
				dcTablas.CommandText = "Insert into " + sTabla + " values(";
				vInsert = "";
				foreach (DataColumn dc in dr.Table.Columns)
				{
					// A comma goes before every placeholder except the first, so columns A and B
					// give "values(" plus two placeholders separated by one comma.
					if (vInsert != "")
						vInsert += ",";
					vInsert += Motor.CrearParam(dcTablas, dc.ColumnName);
					// Each parameter is named after its column and takes that row's value
					// unchanged, unlike the string conversion used elsewhere.
					Motor.ValorParam(dcTablas, dc.ColumnName, dr[dc]);
				}
				dcTablas.CommandText += vInsert + ")";
				Motor.EjecutarNoQuery(dcTablas);
				dcTablas.Dispose();
			}
		}

		/// <summary>
		/// Verifica si existe liquidación histórica del empleado
		/// </summary>
		public bool ExisteLiqHistoricaEmpleado(decimal CodEmpleado)
		{
			IDbCommand dcLP;
            using (dcLP = Motor.CrearCommand(cnBD))
			{
				// Joins process, vinculación and base liquidation; any row whose process is in
				// state 'H' for the employee counts.
				dcLP.CommandText = "SELECT 'X' FROM ProcesoLiquidacion_TCL pl, Vinculacion_TPP v, LiquidacionBase_TCL lb WHERE pl.CodNomina = lb.CodNomina AND v.NumVinculacion = lb.NumVinculacion" +
							       " AND pl.Estado IN ('H') AND v.CodEmpleado = " + Motor.CrearParam(dcLP, "CodEmpleado", CodEmpleado);
                // DBNull.Value is passed as the fallback; only a result other than DBNull.Value
                // gives true.
                var valor = Motor.LeerEscalar(dcLP, DBNull.Value);
                if (valor != DBNull.Value)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// Verifica si existe liquidación histórica del vinculacion
        /// </summary>
        public bool ExisteLiqHistoricaVinculacion(decimal NumVinculacion)
        {
            IDbCommand dcLP;
            using (dcLP = Motor.CrearCommand(cnBD))
            {
                // Same check without the vinculación table, filtering the base liquidation
                // directly by NumVinculacion.
                dcLP.CommandText = "SELECT 'X' FROM ProcesoLiquidacion_TCL pl, LiquidacionBase_TCL lb WHERE pl.CodNomina = lb.CodNomina " +
                                   "AND pl.Estado IN ('H') AND lb.NumVinculacion = " + Motor.CrearParam(dcLP, "NumVinculacion", NumVinculacion);
                var valor = Motor.LeerEscalar(dcLP, DBNull.Value);
                if (valor != DBNull.Value)
                    return true;
                else
                    return false;
            }
        }
    }
}
