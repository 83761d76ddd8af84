/*
 * Reads and writes rows of the Atributo_TEO table through the Motor that the caller supplies. The
 * constructor builds four parameterized commands on one connection, plus an adapter over the key
 * select. The write methods bind values by name and run them. The select methods fill a typed
 * dataset that DataSource exposes. Insertar, Actualizar, Seleccionar and Borrar each check a
 * permission first and write an audit entry last, while CargarFiltro and the lookups build their
 * SQL per call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EVROLIN.HG.BD;


namespace EvbeLio.EO.BD
{
	public class AtributoBD : BaseBD
	{
		private AtributoDs dsAtributo;

		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		private IDbConnection cnBD;
		/// <summary>
		/// Adapter wrapping dcSel, so filling through it runs the single-key select with whatever
		/// CodAtributo value was bound last.
		/// </summary>
		private IDbDataAdapter daDatos;
		private IDbCommand dcSelFiltro;  // Se usa en el filtro
		private IDbDataAdapter daFiltro;  // Se usa en el filtro
		public DataSet dsFiltro;   // Se usa en el filtro
		public AtributoBD(Motor MotorBD)
			: base(MotorBD)
		{
			dsAtributo = new AtributoDs();
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);

			daDatos = Motor.CrearDataAdapter(dcSel);

			// Each CrearParam call makes its placeholder on the same command that later runs it,
			// and the methods below set values under these exact names.
			dcIns.CommandText = "Insert into Atributo_TEO" +
				"(CodAtributo,CodAtributoGrupo,CodAtributoTipo,Atributo,Definicion,Conducta,CodCargoNivel)" +
				" values(" + Motor.CrearParam(dcIns, "CodAtributo") +
				"," + Motor.CrearParam(dcIns, "CodAtributoGrupo") +
				"," + Motor.CrearParam(dcIns, "CodAtributoTipo") +
				"," + Motor.CrearParam(dcIns, "Atributo") +
				"," + Motor.CrearParam(dcIns, "Definicion") +
				"," + Motor.CrearParam(dcIns, "Conducta") +
				"," + Motor.CrearParam(dcIns, "CodCargoNivel") + ")";
			// CodAtributo appears only in the WHERE clause, so an update never changes a key, and
			// a code with no row updates nothing.
			dcUpd.CommandText = "Update Atributo_TEO set CodAtributoGrupo=" + Motor.CrearParam(dcUpd, "CodAtributoGrupo") +
			",CodAtributoTipo=" + Motor.CrearParam(dcUpd, "CodAtributoTipo") +
			",Atributo=" + Motor.CrearParam(dcUpd, "Atributo") +
			",Definicion=" + Motor.CrearParam(dcUpd, "Definicion") +
			",Conducta=" + Motor.CrearParam(dcUpd, "Conducta") +
			",CodCargoNivel=" + Motor.CrearParam(dcUpd, "CodCargoNivel") +
			" where CodAtributo=" + Motor.CrearParam(dcUpd, "CodAtributo");
			dcDel.CommandText = "Delete from Atributo_TEO " +
			" where CodAtributo=" + Motor.CrearParam(dcDel, "CodAtributo");
			dcSel.CommandText = "Select CodAtributo,CodAtributoGrupo,CodAtributoTipo,Atributo,Definicion,Conducta,CodCargoNivel from Atributo_TEO " +
			" where CodAtributo=" + Motor.CrearParam(dcSel, "CodAtributo");

		}
		/// <summary>
		/// Disposes the connection, the dataset and the four commands only when disposing is true,
		/// but clears the references in both paths before calling the base.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				cnBD.Dispose();
				dsAtributo.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			// set the object references to null
			cnBD = null;
			dsAtributo = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			base.Dispose(disposing);

		}
		public void Insertar(decimal CodAtributo,decimal CodAtributoGrupo,decimal CodAtributoTipo,string Atributo,string Definicion,string Conducta,string CodCargoNivel)
		{
			// ToString is called on every argument, so a null Atributo, Definicion, Conducta or
			// CodCargoNivel throws here, before the permission check or any database work.
			string Valores= " CodAtributo=" + CodAtributo.ToString() + " CodAtributoGrupo=" + CodAtributoGrupo.ToString() + " CodAtributoTipo=" + CodAtributoTipo.ToString() + " Atributo=" + Atributo.ToString() + " Definicion=" + Definicion.ToString() + " Conducta=" + Conducta.ToString() + " CodCargoNivel=" + CodCargoNivel.ToString();
			// The permission is checked before binding and executing, and the audit entry comes
			// after EjecutarNoQuery, so a statement that throws is never audited.
			Motor.Seguridad.Permiso("Atributo","I");
			Motor.ValorParam(dcIns,"CodAtributo",CodAtributo);
			Motor.ValorParam(dcIns,"CodAtributoGrupo",CodAtributoGrupo);
			Motor.ValorParam(dcIns,"CodAtributoTipo",CodAtributoTipo);
			Motor.ValorParam(dcIns,"Atributo",Atributo);
			Motor.ValorParam(dcIns,"Definicion",Definicion);
			Motor.ValorParam(dcIns,"Conducta",Conducta);
			Motor.ValorParam(dcIns,"CodCargoNivel",CodCargoNivel);
			Motor.EjecutarNoQuery(dcIns);
			Motor.Auditoria.Pista("EO","Atributo","I",Valores);
		}

		public void Actualizar(decimal CodAtributo,decimal CodAtributoGrupo,decimal CodAtributoTipo,string Atributo,string Definicion,string Conducta,string CodCargoNivel)
		{
			string Valores= " CodAtributo=" + CodAtributo.ToString() + " CodAtributoGrupo=" + CodAtributoGrupo.ToString() + " CodAtributoTipo=" + CodAtributoTipo.ToString() + " Atributo=" + Atributo.ToString() + " Definicion=" + Definicion.ToString() + " Conducta=" + Conducta.ToString() + " CodCargoNivel=" + CodCargoNivel.ToString();
			Motor.Seguridad.Permiso("Atributo","U");
			Motor.ValorParam(dcUpd,"CodAtributo",CodAtributo);
			Motor.ValorParam(dcUpd,"CodAtributoGrupo",CodAtributoGrupo);
			Motor.ValorParam(dcUpd,"CodAtributoTipo",CodAtributoTipo);
			Motor.ValorParam(dcUpd,"Atributo",Atributo);
			Motor.ValorParam(dcUpd,"Definicion",Definicion);
			Motor.ValorParam(dcUpd,"Conducta",Conducta);
			Motor.ValorParam(dcUpd,"CodCargoNivel",CodCargoNivel);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("EO","Atributo","U",Valores);
		}

		public void Seleccionar(decimal CodAtributo)
		{
			string Valores= " CodAtributo=" + CodAtributo.ToString();
			Motor.Seguridad.Permiso("Atributo","S");
			Motor.ValorParam(dcSel,"CodAtributo",CodAtributo);
			// Loads the matching row into dsAtributo's Atributo_TEO table through daDatos, whose
			// select command now carries this code.
			Motor.CargarDatos(dsAtributo,daDatos,"Atributo_TEO");
			Motor.Auditoria.Pista("EO","Atributo","S",Valores);
		}
		public void Borrar(decimal CodAtributo)
		{
			string Valores= " CodAtributo=" + CodAtributo.ToString();
			Motor.Seguridad.Permiso("Atributo","D");
			Motor.ValorParam(dcDel,"CodAtributo",CodAtributo);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("EO","Atributo","D",Valores);
		}


		//Cargar Filtro
		//------------------------------------
		public IDbCommand CargarFiltro(string CodigoAtributo, string DescripcionAtributo)
		{
			IDbCommand result;
			// Starts from a fresh command on cnBD and appends one condition per non-blank
			// argument; null, empty or whitespace values add nothing.
			result = Motor.CrearCommand(cnBD);
			{
				// For example, CodigoAtributo "5" with a blank description gives only " AND
				// CODATRIBUTO = " plus a placeholder bound to "5", which is a condition chain and
				// not a full statement.
				if (!string.IsNullOrWhiteSpace(CodigoAtributo))
					result.CommandText += " AND CODATRIBUTO = " + Motor.CrearParam(result, "CODATRIBUTO", CodigoAtributo);

				// The description is upper-cased before Motor.Sql.DividirParaLike turns it into
				// conditions on ATRIBUTO, and it receives the same command.
				if (!string.IsNullOrWhiteSpace(DescripcionAtributo))
					result.CommandText += " AND " + Motor.Sql.DividirParaLike(DescripcionAtributo.ToUpper(), "ATRIBUTO", result);
			}

			return result;
		}

		public DataTable DataSourceFiltro
		{
			get
			{
				return dsFiltro.Tables["Filtro"];
			}
		}

        public DataTable DataSource
        {
            get
            {
                return dsAtributo.Tables["Atributo_TEO"];
            }
        }

		/// <summary>
		/// Devuelve el codigo de atributo dado por parámetro.
		/// </summary>
		/// <returns>string</returns>
		public string ValidaCodAtributo(decimal CodAtributo)
		{
			// The code is concatenated into the SQL text rather than bound as a parameter, and ""
			// is the fallback value handed to LeerEscalar.
			string sql = "Select CodAtributo From Atributo_TEO Where CodAtributo = " + CodAtributo.ToString();
			string codAtributo = Motor.LeerEscalar(sql, "").ToString();
			return codAtributo;
		}

		public string ConsultarMaxCodigoAtributo()
		{
			// 0 is passed to LeerEscalar as the fallback for an empty table, where MAX yields
			// NULL, and the value comes back as text.
			string sql = "Select max(CodAtributo) from Atributo_TEO";
			string res = Motor.LeerEscalar(sql, 0).ToString();
			return res;
		}

		public void SeleccionarAtributosPorGrupo(decimal codAtributoGrupo)
		{
			// The local dcSel and daDatos shadow the fields, so the key-lookup command keeps its
			// SQL and its bound value, and the rows go to the table that DataSource returns.
			using (cnBD = Motor.CrearConnection())
			using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
			{
				IDbDataAdapter daDatos = Motor.CrearDataAdapter(dcSel);
				string Valores = " CodAtributoGrupo=" + codAtributoGrupo.ToString();
				dcSel.CommandText = "Select CodAtributo,CodAtributoGrupo,CodAtributoTipo,Atributo,Definicion,Conducta,CodCargoNivel from Atributo_TEO " +
				" where  CodAtributoGrupo = " + Motor.CrearParam(dcSel, "codAtributoGrupo", codAtributoGrupo);
				// Unlike Seleccionar, this method writes the audit entry before loading, so the
				// entry is recorded even if CargarDatos throws.
				Motor.Auditoria.Pista("EO", "Atributo", "S", Valores);
				Motor.CargarDatos(dsAtributo, daDatos, "Atributo_TEO");
			}
		}

	}
}
