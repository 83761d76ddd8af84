/*
 * Reads and writes rows of the TrasladoMasivo_TPP table, keyed by CodTrasladoMasivo. The
 * constructor builds one shared connection and four parameterized commands that are reused on
 * every call. Insert, update and delete each record an audit trail entry whose JSON comes from the
 * second Seleccionar overload. That overload loads into a separate audit dataset, and each write
 * reads the row before and/or after the change depending on which image the trail needs.
 * CargarFiltro builds a WHERE clause only from the arguments whose text is not empty.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
	public class TrasladoMasivoBD : BaseBD
	{
		/// <summary>
		/// Holds rows loaded by the public Seleccionar and exposed through DataSource.
		/// </summary>
		private TrasladoMasivoDs dsTrasladoMasivo;
		/// <summary>
		/// Kept apart from dsTrasladoMasivo so audit snapshots taken during writes never replace
		/// what a caller loaded.
		/// </summary>
		private TrasladoMasivoDs dsTrasladoMasivoAuditoria;

		/// <summary>
		/// Created once in the constructor; each call only replaces parameter values before
		/// execution.
		/// </summary>
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		private IDbConnection cnBD;
		/// <summary>
		/// Wraps dcSel, so both Seleccionar overloads fill their datasets through the same
		/// key-filtered select.
		/// </summary>
		private IDbDataAdapter daDatos;
		private IDbDataAdapter daFiltro;
		private IDbCommand dcSelFiltro ;
		public DataSet dsFiltro ;

		public TrasladoMasivoBD(Motor MotorBD):base(MotorBD)
		{
			dsTrasladoMasivo=new TrasladoMasivoDs();
			dsTrasladoMasivoAuditoria=new TrasladoMasivoDs();
        
            // Every command, including the ones built later for filters, is bound to this single
            // connection.
            cnBD  = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel) ;
    
            // Each CrearParam call registers a parameter on dcIns and returns its placeholder
            // text; the two date columns are typed DbType.Date.
            dcIns.CommandText = "Insert into TrasladoMasivo_TPP(CodTrasladoMasivo,TrasladoMasivo,CodFormulario,FechaAplicacion,Estado,CodActoAdministrativo ,FechaActoAdministrativo,NumeroActoAdministrativo) values(" + Motor.CrearParam(dcIns, "CodTrasladoMasivo") + "," + Motor.CrearParam(dcIns, "TrasladoMasivo") + "," + Motor.CrearParam(dcIns, "CodFormulario") + "," + Motor.CrearParam(dcIns, "FechaAplicacion", System.Data.DbType.Date) + "," + Motor.CrearParam(dcIns, "Estado") + "," + Motor.CrearParam(dcIns, "CodActoAdministrativo") + "," + Motor.CrearParam(dcIns, "FechaActoAdministrativo", System.Data.DbType.Date) + "," + Motor.CrearParam(dcIns, "NumeroActoAdministrativo") + ")";

			// The key parameter is the last one in the text and is used only in the where clause.
			dcUpd.CommandText = "Update TrasladoMasivo_TPP set TrasladoMasivo=" + Motor.CrearParam(dcUpd, "TrasladoMasivo") + ",CodFormulario=" + Motor.CrearParam(dcUpd, "CodFormulario") + ",FechaAplicacion=" + Motor.CrearParam(dcUpd, "FechaAplicacion",System.Data.DbType.Date) + ",Estado=" + Motor.CrearParam(dcUpd, "Estado") + ",CodActoAdministrativo=" + Motor.CrearParam(dcUpd, "CodActoAdministrativo") + ",FechaActoAdministrativo=" + Motor.CrearParam(dcUpd, "FechaActoAdministrativo", System.Data.DbType.Date) + ",NumeroActoAdministrativo=" + Motor.CrearParam(dcUpd, "NumeroActoAdministrativo") + " where CodTrasladoMasivo=" + Motor.CrearParam(dcUpd, "CodTrasladoMasivo");

			dcDel.CommandText = "Delete from TrasladoMasivo_TPP  where CodTrasladoMasivo=" + Motor.CrearParam(dcDel, "CodTrasladoMasivo");

			dcSel.CommandText = "Select CodTrasladoMasivo,TrasladoMasivo,CodFormulario,FechaAplicacion,Estado,CodActoAdministrativo ,FechaActoAdministrativo,NumeroActoAdministrativo from TrasladoMasivo_TPP  where CodTrasladoMasivo=" + Motor.CrearParam(dcSel, "CodTrasladoMasivo");

		}
		/// <summary>
		/// Managed objects are disposed only when disposing is true, but the fields are set to null
		/// in both cases.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				cnBD.Dispose();
				dsTrasladoMasivo.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			cnBD = null;
			dsTrasladoMasivo = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			base.Dispose(disposing);
		}

		public void Insertar(decimal CodTrasladoMasivo,string TrasladoMasivo,string CodFormulario,System.DateTime FechaAplicacion,string Estado,object CodActoAdministrativo,object FechaActoAdministrativo,object NumeroActoAdministrativo)
		{
			// The permission check with action "I" runs before any parameter is set or any SQL
			// runs.
			Motor.Seguridad.Permiso("TrasladoMasivo","I");
			Motor.ValorParam(dcIns, "CodTrasladoMasivo", CodTrasladoMasivo);
			Motor.ValorParam(dcIns, "TrasladoMasivo", TrasladoMasivo);
			Motor.ValorParam(dcIns, "CodFormulario", CodFormulario);
			Motor.ValorParam(dcIns, "FechaAplicacion", FechaAplicacion);
			Motor.ValorParam(dcIns, "Estado", Estado);
			Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);
			Motor.ValorParam(dcIns, "FechaActoAdministrativo", FechaActoAdministrativo);
			Motor.ValorParam(dcIns, "NumeroActoAdministrativo", NumeroActoAdministrativo);

			Motor.EjecutarNoQuery(dcIns);
			// Reads the row back after the insert, so the audit JSON describes the row as stored
			// in the table rather than the arguments.
			Seleccionar(CodTrasladoMasivo,true);
			string strJson=Motor.Auditoria.SerializarJson(dsTrasladoMasivoAuditoria.Tables["TrasladoMasivo_TPP"]);
			Motor.Auditoria.Pista("PP","TrasladoMasivo","I",strJson);
		}

		public void Actualizar(decimal CodTrasladoMasivo,string TrasladoMasivo,string CodFormulario,System.DateTime FechaAplicacion,string Estado,object CodActoAdministrativo,object FechaActoAdministrativo,object NumeroActoAdministrativo)
		{
			Motor.Seguridad.Permiso("TrasladoMasivo","U");
			Motor.ValorParam(dcUpd, "CodTrasladoMasivo", CodTrasladoMasivo);
			Motor.ValorParam(dcUpd, "TrasladoMasivo", TrasladoMasivo);
			Motor.ValorParam(dcUpd, "CodFormulario", CodFormulario);
			Motor.ValorParam(dcUpd, "FechaAplicacion", FechaAplicacion);
			Motor.ValorParam(dcUpd, "Estado", Estado);
			Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);
			Motor.ValorParam(dcUpd, "FechaActoAdministrativo", FechaActoAdministrativo);
			Motor.ValorParam(dcUpd, "NumeroActoAdministrativo", NumeroActoAdministrativo);

			// The before-image must be read before dcUpd runs; reversing the order would make both
			// snapshots show the new values.
			Seleccionar(CodTrasladoMasivo,true);
			string strJsonAnt=Motor.Auditoria.SerializarJson(dsTrasladoMasivoAuditoria.Tables["TrasladoMasivo_TPP"]);
			Motor.EjecutarNoQuery(dcUpd);
			Seleccionar(CodTrasladoMasivo,true);
			string strJson=Motor.Auditoria.SerializarJson(dsTrasladoMasivoAuditoria.Tables["TrasladoMasivo_TPP"]);
			// Pista receives the new image first and the previous image second.
			Motor.Auditoria.Pista("PP","TrasladoMasivo","U",strJson,strJsonAnt);
		}

		/// <summary>
		/// Loads into dsTrasladoMasivo for callers and logs the read with action "S", after the "S"
		/// permission check.
		/// </summary>
		public void Seleccionar(decimal CodTrasladoMasivo)
		{
			Motor.Seguridad.Permiso("TrasladoMasivo","S");
			Motor.ValorParam(dcSel, "CodTrasladoMasivo", CodTrasladoMasivo);

			Motor.CargarDatos(dsTrasladoMasivo, daDatos, "TrasladoMasivo_TPP");
			string strJson=Motor.Auditoria.SerializarJson(dsTrasladoMasivo.Tables["TrasladoMasivo_TPP"]);
			Motor.Auditoria.Pista("PP","TrasladoMasivo","S",strJson);
		}

		/// <summary>
		/// Audit-only load with no permission check and no trail entry; esAuditoriaConsulta is not
		/// read. The load is skipped only when the provider is Oledb and a transaction is active.
		/// In that case dsTrasladoMasivoAuditoria keeps whatever an earlier load put there.
		/// </summary>
		public void Seleccionar(decimal CodTrasladoMasivo,bool esAuditoriaConsulta)
		{
			if (Motor.Certificado.ProveedorBD!=EnumProveedorBD.Oledb || (Motor.Certificado.ProveedorBD==EnumProveedorBD.Oledb && (!Motor.TransaccionActiva )))
			{
				Motor.ValorParam(dcSel, "CodTrasladoMasivo", CodTrasladoMasivo);

				Motor.CargarDatos(dsTrasladoMasivoAuditoria, daDatos, "TrasladoMasivo_TPP");
			}
		}

		public void Borrar(decimal CodTrasladoMasivo)
		{
			Motor.Seguridad.Permiso("TrasladoMasivo","D");
			Motor.ValorParam(dcDel, "CodTrasladoMasivo", CodTrasladoMasivo);
			// The row is captured before the delete, since afterwards the select would find
			// nothing.
			Seleccionar(CodTrasladoMasivo,true);
			string strJson=Motor.Auditoria.SerializarJson(dsTrasladoMasivoAuditoria.Tables["TrasladoMasivo_TPP"]);
			Motor.EjecutarNoQuery(dcDel);

			// For a delete the new image is an empty string and the captured row is passed as the
			// previous image.
			Motor.Auditoria.Pista("PP","TrasladoMasivo","D","",strJson);
		}

		/// <summary>
		/// Each argument is tested through ToString, so DBNull.Value or "" leaves that column
		/// unfiltered. The first condition added starts with " Where " and later ones with " and ".
		/// For example, CodTrasladoMasivo 5, Estado "A" and the other two empty give "... Where
		/// CodTrasladoMasivo= p and Estado= p".
		/// </summary>
		public void CargarFiltro(object CodTrasladoMasivo,object CodFormulario,object FechaAplicacion,object Estado)
		{
			string strSql,strSqlWhere="";
			dcSelFiltro = Motor.CrearCommand(cnBD);
			dsFiltro = new TrasladoMasivoDs();
			daFiltro = Motor.CrearDataAdapter(dcSelFiltro) ;
			strSql="Select CodTrasladoMasivo,TrasladoMasivo,CodFormulario,FechaAplicacion,Estado From TrasladoMasivo_TPP";


			if ( CodTrasladoMasivo.ToString() != "" )
			{
				if  (strSqlWhere != "" )
					strSqlWhere = strSqlWhere + " and CodTrasladoMasivo= " + Motor.CrearParam(dcSelFiltro, "CodTrasladoMasivo", CodTrasladoMasivo.ToString());
				else
					strSqlWhere = " Where CodTrasladoMasivo= " + Motor.CrearParam(dcSelFiltro, "CodTrasladoMasivo", CodTrasladoMasivo.ToString());
			}

			if ( CodFormulario.ToString() != "" )
			{
				if  (strSqlWhere != "" )
					strSqlWhere = strSqlWhere + " and " + Motor.Sql.DividirParaLike(CodFormulario.ToString(), "CodFormulario", dcSelFiltro);
				else
					strSqlWhere = " Where " + Motor.Sql.DividirParaLike(CodFormulario.ToString(), "CodFormulario", dcSelFiltro);
			}

			if ( FechaAplicacion.ToString() != "" )
			{
				if  (strSqlWhere != "" )
					strSqlWhere = strSqlWhere + " and FechaAplicacion= " + Motor.CrearParam(dcSelFiltro, "FechaAplicacion", Motor.Sql.Fecha(FechaAplicacion.ToString()));
				else
					strSqlWhere = " Where FechaAplicacion= " + Motor.CrearParam(dcSelFiltro, "FechaAplicacion", Motor.Sql.Fecha(FechaAplicacion.ToString()));
			}
			if ( Estado.ToString() != "" )
			{
				if  (strSqlWhere != "" )
					strSqlWhere = strSqlWhere + " and Estado= " + Motor.CrearParam(dcSelFiltro, "Estado", Estado.ToString());
				else
					strSqlWhere = " Where Estado= " + Motor.CrearParam(dcSelFiltro, "Estado", Estado.ToString());
			}
			dcSelFiltro.CommandText = strSql + strSqlWhere;
			// Loads into the "Filtro" table, the one DataSourceFiltro reads.
			Motor.CargarDatos(dsFiltro, daFiltro, "Filtro",true);
			dcSelFiltro.Dispose();
			dsFiltro.Dispose();
		}

		/// <summary>
		/// Declares a local dcSelFiltro that hides the field of the same name. It builds only
		/// condition fragments, each prefixed " AND ", with no SELECT or WHERE. The same emptiness
		/// test as in CargarFiltro decides which fragments are added.
		/// </summary>
		public IDbCommand CargarFiltroII(object CodTrasladoMasivo,object CodFormulario,object FechaAplicacion,object Estado)
		{
			IDbCommand dcSelFiltro ;

			using(dcSelFiltro  = Motor.CrearCommand(cnBD) )
			{

				if ( CodTrasladoMasivo.ToString() != "" )
				{
					dcSelFiltro.CommandText = dcSelFiltro.CommandText +  " AND CodTrasladoMasivo= " + Motor.CrearParam(dcSelFiltro, "CodTrasladoMasivo", CodTrasladoMasivo.ToString());
				}

				if ( CodFormulario.ToString() != "" )
				{
					dcSelFiltro.CommandText = dcSelFiltro.CommandText +  " AND " + Motor.Sql.DividirParaLike(CodFormulario.ToString(), "CodFormulario", dcSelFiltro);
				}

				if ( FechaAplicacion.ToString() != "" )
				{
					dcSelFiltro.CommandText = dcSelFiltro.CommandText +  " AND FechaAplicacion= " + Motor.CrearParam(dcSelFiltro, "FechaAplicacion", Motor.Sql.Fecha(FechaAplicacion.ToString()));
				}
				if ( Estado.ToString() != "" )
				{
					dcSelFiltro.CommandText = dcSelFiltro.CommandText +  " AND Estado= " + Motor.CrearParam(dcSelFiltro, "Estado", Estado.ToString());
				}
			}
			return dcSelFiltro;
		}

		public string ObetenerCodFormulario(decimal CodTrasladoMasivo)
		{
			string CodForm = "";
			// The decimal key is joined into the SQL text directly instead of going through a
			// parameter.
			CodForm = "Select CodFormulario From  TrasladoMasivo_TPP  Where CodTrasladoMasivo =" + CodTrasladoMasivo;
			// "" is the fallback passed to LeerEscalar, and the result is turned into text with
			// ToString.
			CodForm= Motor.LeerEscalar(CodForm,"").ToString();
			return CodForm; 
		}

		public DataTable DataSourceFiltro
		{
			get {return dsFiltro.Tables["Filtro"]; }
		}

		public DataTable DataSource
		{
			get {return dsTrasladoMasivo.Tables["TrasladoMasivo_TPP"];}
		}
		/// <summary>
		/// Next code is the current maximum plus one; for a maximum of 41 it returns 42, and it
		/// returns 1 when LeerEscalar yields its 0 fallback.
		/// </summary>
		public decimal SecuenciaCodTrasladoMasivo()
		{
			string strSql;
			strSql = "Select Max(CodTrasladoMasivo) From TrasladoMasivo_TPP";
			return (decimal.Parse(Motor.LeerEscalar(strSql, 0).ToString()) + 1);
		}

		/// <summary>
		/// Returns the TrasladoMasivo text for a code; the key is written as a quoted literal and
		/// the scalar is cast to string, with "" as the fallback.
		/// </summary>
		public string ValidarTrasladoMasivo(decimal CodTrasladoMasivo)
		{
			string strResultado;

			using (IDbCommand dcGenerico = Motor.CrearCommand(cnBD))
			{
				dcGenerico.CommandText = "Select TrasladoMasivo from TrasladoMasivo_TPP where CodTrasladoMasivo='" + CodTrasladoMasivo + "'";
				strResultado = (string)Motor.LeerEscalar(dcGenerico, "");
			}

			return strResultado;
		}
	}
}
