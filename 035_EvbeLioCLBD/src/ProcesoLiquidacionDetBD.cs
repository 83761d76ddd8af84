/*
 * Reads and writes ProcesoLiquidacionDet_TCL rows, keyed by CodNomina and
 * CodProcesoLiquidacionDet, through a Motor that supplies the connection, commands, parameters and
 * helpers. The constructor prepares four parameterized commands on one shared connection.
 * Insertar, Actualizar, Seleccionar and Borrar fill those commands' parameters, call
 * Motor.Seguridad.Permiso, run the command, and then write an audit entry through
 * Motor.Auditoria.Pista. Seleccionar and CargarFiltro load two separate datasets, which DataSource
 * and DataSourceFiltro expose. The remaining lookups each build a short-lived command on the same
 * connection and read one value or row. Two LsSel subclasses at the end configure list selectors
 * over Frecuencia_TCL and Proceso_TCL.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;

namespace EvbeLio.CL.BD
{

	public class ProcesoLiquidacionDetBD : BaseBD
	{

		#region Variables

		/// <summary>
		/// Typed dataset that Seleccionar fills through daDatos and DataSource reads from; it is
		/// created once in the constructor and reused.
		/// </summary>
		private ProcesoLiquidacionDetDs dsProcesoLiquidacionDet;
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		/// <summary>
		/// Single connection shared by every command in this class, including the temporary ones in
		/// the lookup methods; Dispose releases it.
		/// </summary>
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;
		/// <summary>
		/// Filter command, adapter and dataset stay null until the first CargarFiltro call, which
		/// creates all three anew each time.
		/// </summary>
		private IDbCommand dcSelFiltro;
		private IDbDataAdapter daFiltro;
		private ProcesoLiquidacionDetFltDs dsFiltro;

		#endregion

		#region Constructor

		public ProcesoLiquidacionDetBD(Motor MotorBD)
			: base(MotorBD)
		{
			dsProcesoLiquidacionDet = new ProcesoLiquidacionDetDs();
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel);
			// Parameter names given to CrearParam here must match the names later passed to
			// ValorParam in Insertar, including the lower-case "fechaIni" and "fechaFin", because
			// values are bound by name.
			dcIns.CommandText = "Insert into ProcesoLiquidacionDet_TCL(CodNomina,CodProcesoLiquidacionDet,CodProceso,CodFrecuencia,FechaCorte," +
				"CodConceptoGrupo, fechaini, fechafin) values(" +
				Motor.CrearParam(dcIns, "CodNomina") +
				"," + Motor.CrearParam(dcIns, "CodProcesoLiquidacionDet") +
				"," + Motor.CrearParam(dcIns, "CodProceso") +
				"," + Motor.CrearParam(dcIns, "CodFrecuencia") +
				"," + Motor.CrearParam(dcIns, "FechaCorte") +
				"," + Motor.CrearParam(dcIns, "CodConceptoGrupo") +
				"," + Motor.CrearParam(dcIns, "fechaIni") +
				"," + Motor.CrearParam(dcIns, "fechaFin") + ")";

			// Both key columns appear only in the WHERE clause, so an update can never change a
			// row's key; it only rewrites the other six columns.
			dcUpd.CommandText = "Update ProcesoLiquidacionDet_TCL set CodProceso=" + Motor.CrearParam(dcUpd, "CodProceso") +
			  ",CodFrecuencia=" + Motor.CrearParam(dcUpd, "CodFrecuencia") +
			  ",FechaCorte=" + Motor.CrearParam(dcUpd, "FechaCorte") +
			  ",CodConceptoGrupo=" + Motor.CrearParam(dcUpd, "CodConceptoGrupo") +
			  ",fechaini=" + Motor.CrearParam(dcUpd, "fechaIni") +
				"," + "fechafin=" + Motor.CrearParam(dcUpd, "fechaFin") +
				" where CodNomina=" + Motor.CrearParam(dcUpd, "CodNomina") + " And CodProcesoLiquidacionDet=" + Motor.CrearParam(dcUpd, "CodProcesoLiquidacionDet");

			dcDel.CommandText = "Delete from ProcesoLiquidacionDet_TCL  where CodNomina=" + Motor.CrearParam(dcDel, "CodNomina") + " And CodProcesoLiquidacionDet=" + Motor.CrearParam(dcDel, "CodProcesoLiquidacionDet");
			// The select does not return fechaini or fechafin, so rows loaded by Seleccionar into
			// DataSource do not carry those two dates.
			dcSel.CommandText = "Select CodNomina,CodProcesoLiquidacionDet,CodProceso,CodFrecuencia,FechaCorte,CodConceptoGrupo" +
				" from ProcesoLiquidacionDet_TCL  where CodNomina=" + Motor.CrearParam(dcSel, "CodNomina") + " And CodProcesoLiquidacionDet=" + Motor.CrearParam(dcSel, "CodProcesoLiquidacionDet");
		}
		#endregion

		#region Dispose

		/// <summary>
		/// When disposing is true, the connection, the main dataset and the four prepared commands
		/// are disposed; in both cases the fields are set to null before the base class runs its
		/// own Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				cnBD.Dispose();
				dsProcesoLiquidacionDet.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			cnBD = null;
			dsProcesoLiquidacionDet = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			base.Dispose(disposing);
		}
		#endregion

		#region Metodos
		/// <summary>
		/// Null and DBNull dates both become DBNull.Value, while any other value is cast to
		/// DateTime, so a non-date object throws InvalidCastException before anything runs. The
		/// audit text is built first, so a null CodFrecuencia, FechaCorte or CodConceptoGrupo
		/// throws NullReferenceException on ToString. The permission check runs before any
		/// parameter is set, and the audit entry is written only after EjecutarNoQuery returns.
		/// </summary>
		public void Insertar(string CodNomina, Decimal CodProcesoLiquidacionDet, Decimal CodProceso, Object CodFrecuencia, Object FechaCorte, Object CodConceptoGrupo, Object fechaIni = null, Object fechaFin = null)
		{
			Object fIni = DBNull.Value;
			Object fFin = DBNull.Value;
			if (fechaIni != null && fechaIni != DBNull.Value)
				fIni = (DateTime)fechaIni;
			if (fechaFin != null && fechaFin != DBNull.Value)
				fFin = (DateTime)fechaFin;
			string vNombreTabla;
			string vParametros;
			vParametros = " CodNomina=" + CodNomina.ToString() +
			  " CodProcesoLiquidacionDet=" + CodProcesoLiquidacionDet.ToString() +
			  " CodProceso=" + CodProceso.ToString() +
			  " CodFrecuencia=" + CodFrecuencia.ToString() +
			  " FechaCorte=" + FechaCorte.ToString() +
			  " CodConceptoGrupo=" + CodConceptoGrupo.ToString() +
			  " FechaIni=" + fIni.ToString() +
			  " FechaFin=" + fFin.ToString();
			Motor.Seguridad.Permiso("ProcesoLiquidacionDet", "I");
			Motor.ValorParam(dcIns, "CodNomina", CodNomina);
			Motor.ValorParam(dcIns, "CodProcesoLiquidacionDet", CodProcesoLiquidacionDet);
			Motor.ValorParam(dcIns, "CodProceso", CodProceso);
			Motor.ValorParam(dcIns, "CodFrecuencia", CodFrecuencia);
			Motor.ValorParam(dcIns, "FechaCorte", FechaCorte);
			Motor.ValorParam(dcIns, "CodConceptoGrupo", CodConceptoGrupo);
			Motor.ValorParam(dcIns, "fechaIni", fIni);
			Motor.ValorParam(dcIns, "fechaFin", fFin);
			vNombreTabla = "ProcesoLiquidacionDet";
			Motor.EjecutarNoQuery(dcIns);
			Motor.Auditoria.Pista("CL", vNombreTabla, "I", vParametros);
		}

		/// <summary>
		/// Mirrors Insertar, applying the same date handling and the same order of permission
		/// check, execution and audit, but it targets the row that matches CodNomina and
		/// CodProcesoLiquidacionDet.
		/// </summary>
		public void Actualizar(string CodNomina, Decimal CodProcesoLiquidacionDet, Decimal CodProceso, Object CodFrecuencia, Object FechaCorte, Object CodConceptoGrupo, Object fechaIni = null, Object fechaFin = null)
		{
			Object fIni = DBNull.Value;
			Object fFin = DBNull.Value;
			if (fechaIni != null && fechaIni != DBNull.Value)
				fIni = (DateTime)fechaIni;
			if (fechaFin != null && fechaFin != DBNull.Value)
				fFin = (DateTime)fechaFin;
			string vNombreTabla;
			string vParametros;
			vParametros = " CodNomina=" + CodNomina.ToString() +
			  " CodProcesoLiquidacionDet=" + CodProcesoLiquidacionDet.ToString() +
			  " CodProceso=" + CodProceso.ToString() +
			  " CodFrecuencia=" + CodFrecuencia.ToString() +
			  " FechaCorte=" + FechaCorte.ToString() +
			  " CodConceptoGrupo=" + CodConceptoGrupo.ToString() +
			  " FechaIni=" + fIni.ToString() +
			  " FechaFin=" + fFin.ToString();
			Motor.Seguridad.Permiso("ProcesoLiquidacionDet", "U");
			Motor.ValorParam(dcUpd, "CodNomina", CodNomina);
			Motor.ValorParam(dcUpd, "CodProcesoLiquidacionDet", CodProcesoLiquidacionDet);
			Motor.ValorParam(dcUpd, "CodProceso", CodProceso);
			Motor.ValorParam(dcUpd, "CodFrecuencia", CodFrecuencia);
			Motor.ValorParam(dcUpd, "FechaCorte", FechaCorte);
			Motor.ValorParam(dcUpd, "CodConceptoGrupo", CodConceptoGrupo);
			Motor.ValorParam(dcUpd, "fechaIni", fIni);
			Motor.ValorParam(dcUpd, "fechaFin", fFin);
			vNombreTabla = "ProcesoLiquidacionDet";
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("CL", vNombreTabla, "U", vParametros);
		}

		/// <summary>
		/// Binds the two key values to dcSel and loads the result into the
		/// "ProcesoLiquidacionDet_TCL" table of the shared dataset, where DataSource can read it
		/// afterwards.
		/// </summary>
		public void Seleccionar(String CodNomina, Decimal CodProcesoLiquidacionDet)
		{
			string vNombreTabla;
			string vParametros;
			vParametros = " CodNomina=" + CodNomina.ToString() +
			  " CodProcesoLiquidacionDet=" + CodProcesoLiquidacionDet.ToString();
			Motor.Seguridad.Permiso("ProcesoLiquidacionDet", "S");
			Motor.ValorParam(dcSel, "CodNomina", CodNomina);
			Motor.ValorParam(dcSel, "CodProcesoLiquidacionDet", CodProcesoLiquidacionDet);
			Motor.CargarDatos(dsProcesoLiquidacionDet, daDatos, "ProcesoLiquidacionDet_TCL");
			vNombreTabla = "ProcesoLiquidacionDet";
			Motor.Auditoria.Pista("CL", vNombreTabla, "S", vParametros);
		}

		/// <summary>
		/// The process status is read before the permission check, so a locked process is rejected
		/// even for callers that lack delete rights.
		/// </summary>
		public void Borrar(String CodNomina, Decimal CodProcesoLiquidacionDet)
		{
			string vNombreTabla;
			string vParametros;
			vParametros = " CodNomina=" + CodNomina.ToString() +
			  " CodProcesoLiquidacionDet=" + CodProcesoLiquidacionDet.ToString();

			/*
			 * SE AGREGA VALIDACION POR PROBLEMAS DE INTEGRIDAD. 
			 * NO SE PERMITIRA ELIMINAR UN PROCESO DE LIQUIDACION CUANDO ESTE ANULADO O CERRADO
			 */
			string Estado = LeerEstadoProcesoLiquidacion(CodNomina);
			// Status "A" or "H" raises ApplicationException, and nothing is deleted or audited;
			// because both sides are plain bool comparisons, the non-short-circuit | gives the
			// same result as ||.
			if (Estado == "A" | Estado == "H")
				throw new System.ApplicationException("Proceso de liquidacion no se puede modificar");

			Motor.Seguridad.Permiso("ProcesoLiquidacionDet", "D");
			Motor.ValorParam(dcDel, "CodNomina", CodNomina);
			Motor.ValorParam(dcDel, "CodProcesoLiquidacionDet", CodProcesoLiquidacionDet);
			vNombreTabla = "ProcesoLiquidacionDet";
			Motor.EjecutarNoQuery(dcDel);
			// This audit call passes an extra empty string argument before vParametros, unlike the
			// Insertar and Actualizar calls.
			Motor.Auditoria.Pista("CL", vNombreTabla, "D", "", vParametros);
		}
		#endregion

		#region Recursos

		#region DataSource
		/// <summary>
		/// Returns the table that Seleccionar fills by name from the typed dataset.
		/// </summary>
		public DataTable DataSource
		{
			get
			{
				return dsProcesoLiquidacionDet.Tables["ProcesoLiquidacionDet_TCL"];
			}
		}

		#endregion

		#region CargarFiltro
		/// <summary>
		/// When CodNomina.ToString() is empty, no WHERE clause is added and every row of
		/// ProcesoLiquidacionDet_VICL is loaded. Otherwise the value is embedded as a literal
		/// through Motor.Sql.Cadena, producing for example "... From ProcesoLiquidacionDet_VICL
		/// Where CodNomina =" followed by the quoted code. A null CodNomina throws on ToString.
		/// </summary>
		public void CargarFiltro(Object CodNomina)
		{
			String vSql;
			string vOrden = "";
			string vStr = " Where ";
			vSql = "Select CodNomina, CodProcesoLiquidacionDet, CodProceso, Frecuencia, FechaCorte, ConceptoGrupo From ProcesoLiquidacionDet_VICL";
			if (CodNomina.ToString() != "")
			{
				vOrden = vStr + "CodNomina =" + Motor.Sql.Cadena(CodNomina.ToString());
				vStr = " And ";
			}
			// A new command, dataset and adapter are created on each call, and the command and
			// dataset are disposed right after loading, while dsFiltro keeps the reference that
			// DataSourceFiltro reads.
			dcSelFiltro = Motor.CrearCommand(cnBD);
			dsFiltro = new ProcesoLiquidacionDetFltDs();
			daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
			dcSelFiltro.CommandText = vSql + vOrden;
			Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
			dcSelFiltro.Dispose();
			dsFiltro.Dispose();
		}
		#endregion

		#region DataSource Filtro
		public DataTable DataSourceFiltro
		{
			get
			{
				// dsFiltro is null until CargarFiltro has run once, so reading this property first
				// throws NullReferenceException.
				return dsFiltro.Tables["Filtro"];
			}
		}
		#endregion

		/// <summary>
		/// Reads Estado from the ProcesoLiquidacion_TCL header, passing "" to LeerEscalar as the
		/// fallback value; Borrar uses the result to block deletion.
		/// </summary>
		public string LeerEstadoProcesoLiquidacion(string sCodNomina)
		{
			using (IDbCommand dcComando = Motor.CrearCommand(cnBD))
			{
				dcComando.CommandText = "Select Estado from ProcesoLiquidacion_TCL where CodNomina=" + Motor.Sql.Cadena(sCodNomina);
				string vValor = (string)Motor.LeerEscalar(dcComando, "");
				return vValor;
			}
		}

		/// <summary>
		/// Builds the WHERE clause step by step: a null frequency, a null date or a null/DBNull
		/// group simply drops that condition. For example, a null dCodFrecuencia with a non-null
		/// dtFecha yields "...CodNomina=&lt;code&gt; and CodProceso=&lt;n&gt; and FECHACORTE =
		/// &lt;date&gt;". The group is bound as a parameter, while the other values are formatted
		/// as literals by Motor.Sql.
		/// </summary>
		public Decimal LeerCodProcesoLiquidacionDet(string sCodNomina, Decimal dCodProceso, Decimal? dCodFrecuencia, DateTime? dtFecha, Object CodConceptoGrupo)
		{
			using (IDbCommand dcComando = Motor.CrearCommand(cnBD))
			{
				dcComando.CommandText = "Select CodProcesoLiquidacionDet from ProcesoLiquidacionDet_TCL where CodNomina=" + Motor.Sql.Cadena(sCodNomina) + " and CodProceso=" + Motor.Sql.Numero(dCodProceso);
				if (dCodFrecuencia != null)
					dcComando.CommandText = dcComando.CommandText + " and CodFrecuencia=" + Motor.Sql.Numero(dCodFrecuencia.Value);
				if (dtFecha != null)
					dcComando.CommandText = dcComando.CommandText + " and FECHACORTE = " + Motor.Sql.Fecha(dtFecha.Value);
				if (CodConceptoGrupo != null && CodConceptoGrupo != DBNull.Value)
					dcComando.CommandText = dcComando.CommandText + " and CODCONCEPTOGRUPO = " + Motor.CrearParam(dcComando, "CODCONCEPTOGRUPO", CodConceptoGrupo);
				string vValor = Motor.LeerEscalar(dcComando, "").ToString();
				// An empty result (using the "" fallback) maps to 0, so callers cannot tell "not
				// found" from a stored value of 0; any other text goes through Decimal.Parse.
				if (vValor == "")
					return 0;
				else
					return Decimal.Parse(vValor);
			}
		}

		public DateTime ObtenerFechaCorte(string sCodNomina, Decimal dCodProceso)
		{
			using (IDbCommand dcComando = Motor.CrearCommand(cnBD))
			{
				dcComando.CommandText = "Select FechaCorte from ProcesoLiquidacionDet_TCL where CodNomina=" + Motor.Sql.Cadena(sCodNomina) + " and CodProceso=" + Motor.Sql.Numero(dCodProceso);
				// The fallback passed to LeerEscalar is 1900-01-01, and the result is cast
				// straight to DateTime.
				DateTime vValor = (DateTime)Motor.LeerEscalar(dcComando, new DateTime(1900, 01, 01));
				return vValor;
			}
		}

		public Decimal ObtenerCodProceso(string sCodNomina,Decimal CodProcesoLiquidacionDet)
		{
			using (IDbCommand dcComando = Motor.CrearCommand(cnBD))
			{
				dcComando.CommandText = "Select CodProceso from ProcesoLiquidacionDet_TCL where CodNomina=" + Motor.Sql.Cadena(sCodNomina) + " and CodProcesoLiquidacionDet=" + Convert.ToString(CodProcesoLiquidacionDet);
				// 0 is passed as the fallback, and Convert.ToDecimal converts the scalar to the
				// returned code.
				Decimal vValor = Convert.ToDecimal(Motor.LeerEscalar(dcComando, 0));
				return vValor;
			}
		}

		/// <summary>
		/// Obtiene las fechas de frecuencia
		/// </summary>
		/// <param name="codFrecuencia"></param>
		/// <returns></returns>
		public Dictionary<string, DateTime> ObtenerFechasFrecuencia(Decimal codFrecuencia)
		{
			// The dictionary stays empty when no frequency row matches; otherwise it holds exactly
			// the keys "FechaIni" and "FechaFin".
			Dictionary<string, DateTime> resultado = new Dictionary<string, DateTime>();
			using (IDbCommand dcComando = Motor.CrearCommand(cnBD))
			{
				// string.Format writes codFrecuencia directly into the SQL text as a literal
				// instead of binding it as a parameter.
				dcComando.CommandText = "SELECT fechaini, fechafin FROM Frecuencia_TCL" +
					string.Format(" WHERE codfrecuencia = {0}", codFrecuencia);
				try
				{
					// The shared connection is opened explicitly because a data reader needs an
					// open connection, and the finally block closes it whether reading succeeds or
					// throws.
					cnBD.Open();
					using (IDataReader drCalFil = Motor.CrearDataReader(dcComando))
					{
						if (drCalFil.Read())
						{
							// GetDateTime throws if either column holds NULL, so a frequency
							// without both dates fails here rather than returning a partial
							// dictionary.
							resultado.Add("FechaIni", drCalFil.GetDateTime(0));
							resultado.Add("FechaFin", drCalFil.GetDateTime(1));
						}
					}
				}
				catch
				{
					throw;
				}
				finally
				{
					cnBD.Close();
				}
			}

			return resultado;
		}

		public bool EsManual(decimal dCodProceso)
		{
			using (IDbCommand dcComando = Motor.CrearCommand(cnBD))
			{
				dcComando.CommandText = "Select EsManual from Proceso_TCL where CodProceso=" + Motor.Sql.Numero(dCodProceso);
				// The fallback is "N", and only the exact text "S" returns true.
				string vValor = Motor.LeerEscalar(dcComando, "N").ToString();
				if (vValor == "S")
					return true;
				return false;
			}
		}
		/// <summary>
		/// Metodo para obtener si existe un proceso de liquidacion en un rango de fechas que no permite hacer otro proceso
		/// en la misma fecha
		/// </summary>
		/// <param name="FechaIni">
		/// Fecha de inicio del corte
		/// </param>
		/// <param name="FechaFin">
		/// Fecha de fin del corte
		/// </param>
		/// <param name="proceso">
		/// Código de proceso de liquidación
		/// </param>
		/// <returns>
		/// Si existe devuelve 1 si no existe devuelve 0
		/// </returns>
		public decimal ValidacionProcesoreliq(DateTime FechaIni, DateTime FechaFin, Decimal proceso, string CodNomina = "")
		{
			using (IDbCommand dcComando = Motor.CrearCommand(cnBD))
			{
				dcComando.CommandText = @"SELECT
                                            COUNT(*)
                                            FROM PROCESOLIQUIDACIONDET_TCL
                                            WHERE ";
				// With an empty CodNomina, the query counts rows for the given process whose
				// FECHACORTE falls in the range. Otherwise it counts rows for that nomina whose
				// FECHAINI falls in the range, and proceso is not used. BETWEEN includes both
				// ends, so a row dated exactly FechaFin is counted.
				if (CodNomina == "")
					dcComando.CommandText += " CODPROCESO = " + Motor.CrearParam(dcComando, "CodProceso", proceso) +
			" AND FECHACORTE BETWEEN " + Motor.CrearParam(dcComando, "FechaIni", FechaIni) +
			" AND " + Motor.CrearParam(dcComando, "FechaFin", FechaFin);
				else
					dcComando.CommandText += " CODNOMINA = " + Motor.CrearParam(dcComando, "CodNomina", CodNomina) +
					" AND FECHAINI BETWEEN " + Motor.CrearParam(dcComando, "FechaIni", FechaIni) +
					" AND " + Motor.CrearParam(dcComando, "FechaFin", FechaFin);

				// The COUNT(*) result, or the 0 fallback, is converted with Convert.ToInt32 and
				// widened to decimal on return.
				int vValor = Convert.ToInt32(Motor.LeerEscalar(dcComando, 0));
				return vValor;
			}
		}

		#endregion
	}

	#region ItemSelect
	/// <summary>
	/// Configures LsSel with Frecuencia_TCL, CodFrecuencia as the key and Frecuencia as the text;
	/// AgregarItemTodo is assigned after the base constructor has run.
	/// </summary>
	public class FrecuenciaLsSel : LsSel
	{
		public FrecuenciaLsSel(Motor MotorBD, Boolean AgregarItemTodo)
			: base(MotorBD, "Frecuencia_TCL", "CodFrecuencia", "Frecuencia", false)
		{
			base.AgregarItemTodo = AgregarItemTodo;
		}
	}

	/// <summary>
	/// Configures LsSel over Proceso_TCL with CodProceso as the key and Proceso as the text, and
	/// sets ColsOrden to "1" in both constructors.
	/// </summary>
	public class ProcesoLsSel : LsSel
	{
		public ProcesoLsSel(Motor MotorBD, Boolean AgregarItemTodo)
			: base(MotorBD, "Proceso_TCL", "CodProceso", "Proceso", false)
		{
			base.AgregarItemTodo = AgregarItemTodo;
			base.ColsOrden = "1";
		}

		/// <summary>
		/// Same as the first constructor, but it also passes the caller's Condicion string to the
		/// base class.
		/// </summary>
		public ProcesoLsSel(Motor MotorBD, Boolean AgregarItemTodo, string Condicion)
			: base(MotorBD, "Proceso_TCL", "CodProceso", "Proceso", false)
		{
			base.AgregarItemTodo = AgregarItemTodo;
			base.Condicion = Condicion;
			base.ColsOrden = "1";
		}
	}
	#endregion

}
