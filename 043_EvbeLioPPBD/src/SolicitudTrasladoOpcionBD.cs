/*
 * Gives parameterized insert, update, delete and select access to SolicitudTrasladoOpcion_TPP
 * rows, each identified by five key columns, and records an audit trail for every change. The
 * constructor opens one connection and builds all four commands once; each call then fills that
 * command's parameters through Motor and runs it. Changes are logged as JSON snapshots taken with
 * the six-argument Seleccionar, which loads into a separate audit dataset, so writes never replace
 * what DataSource shows. CargarFiltro builds a separate joined query that lists the options of one
 * transfer and link pair, sorted by Opcion.
 */
namespace EvbeLio.PP.BD
{
	using System.Web;
	using System.Data;
	using EVROLIN.HG.Comun;
	using EVROLIN.HG.BD;
	using System.Data.OracleClient;
	using Oracle.ManagedDataAccess.Client;
	
	public class SolicitudTrasladoOpcionBD: EVROLIN.HG.BD.BaseBD
	{
		/// <summary>
		/// Backs DataSource and is filled only by the five-argument Seleccionar.
		/// </summary>
		private EvbeLio.PP.BD.SolicitudTrasladoOpcionDs dsSolicitudTrasladoOpcion;
		/// <summary>
		/// Holds the before and after snapshots that Insertar, Actualizar and Borrar serialize for
		/// the audit trail.
		/// </summary>
		private EvbeLio.PP.BD.SolicitudTrasladoOpcionDs dsSolicitudTrasladoOpcionAuditoria;
		
		/// <summary>
		/// All four commands run on cnBD, set up once in the constructor and reused by every call.
		/// </summary>
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		/// <summary>
		/// The filter command, dataset and adapter stay null until CargarFiltro runs, so
		/// DataSourceFiltro can only be read after that call.
		/// </summary>
		private IDbCommand dcSelFiltro;
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;
		private IDbDataAdapter daFiltro;
		private EvbeLio.PP.BD.SolicitudTrasladoOpcionFltDs dsFiltro;
		
		public SolicitudTrasladoOpcionBD(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
		{
			dsSolicitudTrasladoOpcion = new EvbeLio.PP.BD.SolicitudTrasladoOpcionDs();
			dsSolicitudTrasladoOpcionAuditoria = new EvbeLio.PP.BD.SolicitudTrasladoOpcionDs();
			
			// CrearParam adds a named parameter to the command and returns its placeholder text;
			// ValorParam later sets values by the same names.
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			// daDatos wraps dcSel, so it loads rows for whatever key values were last set on
			// dcSel; both Seleccionar overloads share it. The select list leaves out Estado, so
			// Estado never appears in DataSource or in audit snapshots.
			daDatos = Motor.CrearDataAdapter(dcSel);
			//Insert
			dcIns.CommandText = "Insert into SolicitudTrasladoOpcion_TPP(" +"CodTrasladoMasivo,"+"NumVinculacion,"+"CodDependencia,"+"CodAreaEducativa,"+"CodNivelDicta,"+"Opcion,"+"Estado"+") " +
				"values("+Motor.CrearParam(dcIns,"CodTrasladoMasivo")+","+Motor.CrearParam(dcIns,"NumVinculacion")+","+Motor.CrearParam(dcIns,"CodDependencia")+","+Motor.CrearParam(dcIns,"CodAreaEducativa")+","+Motor.CrearParam(dcIns,"CodNivelDicta")+","+Motor.CrearParam(dcIns,"Opcion")+","+Motor.CrearParam(dcIns,"Estado")+")";
			//Update
			dcUpd.CommandText = "Update SolicitudTrasladoOpcion_TPP set " +
				" Opcion="+Motor.CrearParam(dcUpd,"Opcion")+" where "+" CodTrasladoMasivo="+Motor.CrearParam(dcUpd,"CodTrasladoMasivo")+" And NumVinculacion="+Motor.CrearParam(dcUpd,"NumVinculacion")+" And CodDependencia="+Motor.CrearParam(dcUpd,"CodDependencia")+" And CodAreaEducativa="+Motor.CrearParam(dcUpd,"CodAreaEducativa")+" And CodNivelDicta="+Motor.CrearParam(dcUpd,"CodNivelDicta")+"";
			//Delete
			dcDel.CommandText = "Delete from SolicitudTrasladoOpcion_TPP "+" where "+" CodTrasladoMasivo="+Motor.CrearParam(dcDel,"CodTrasladoMasivo")+" And NumVinculacion="+Motor.CrearParam(dcDel,"NumVinculacion")+" And CodDependencia="+Motor.CrearParam(dcDel,"CodDependencia")+" And CodAreaEducativa="+Motor.CrearParam(dcDel,"CodAreaEducativa")+" And CodNivelDicta="+Motor.CrearParam(dcDel,"CodNivelDicta")+"";
			//Select
			dcSel.CommandText = "Select "+"CodTrasladoMasivo,"+"NumVinculacion,"+"CodDependencia,"+"CodAreaEducativa,"+"CodNivelDicta,"+"Opcion" + " from SolicitudTrasladoOpcion_TPP "+" where "+" CodTrasladoMasivo="+Motor.CrearParam(dcSel,"CodTrasladoMasivo")+" And NumVinculacion="+Motor.CrearParam(dcSel,"NumVinculacion")+" And CodDependencia="+Motor.CrearParam(dcSel,"CodDependencia")+" And CodAreaEducativa="+Motor.CrearParam(dcSel,"CodAreaEducativa")+" And CodNivelDicta="+Motor.CrearParam(dcSel,"CodNivelDicta")+"";
		}
		
		/// <summary>
		/// Managed objects are disposed only when disposing is true, but the references are set to
		/// null in both cases before the base class cleans up.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing){
				cnBD.Dispose();
				dsSolicitudTrasladoOpcion.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			cnBD = null;
			dsSolicitudTrasladoOpcion = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Checks permission "I", inserts all seven columns, then reads the new row back so the
		/// audit entry records what was stored.
		/// </summary>
		public void Insertar(decimal CodTrasladoMasivo,decimal NumVinculacion,string CodDependencia,decimal CodAreaEducativa,decimal CodNivelDicta,decimal Opcion,string Estado)
		{
			Motor.Seguridad.Permiso("SolicitudTrasladoOpcion","I");
			Motor.ValorParam(dcIns,"CodTrasladoMasivo",CodTrasladoMasivo);
			Motor.ValorParam(dcIns,"NumVinculacion",NumVinculacion);
			Motor.ValorParam(dcIns,"CodDependencia",CodDependencia);
			Motor.ValorParam(dcIns,"CodAreaEducativa",CodAreaEducativa);
			Motor.ValorParam(dcIns,"CodNivelDicta",CodNivelDicta);
			Motor.ValorParam(dcIns,"Opcion",Opcion);
			Motor.ValorParam(dcIns,"Estado",Estado);
			Motor.EjecutarNoQuery(dcIns);
			Seleccionar(CodTrasladoMasivo,NumVinculacion,CodDependencia,CodAreaEducativa,CodNivelDicta,true);
			string ValorAuditoria = Motor.Auditoria.SerializarJson(dsSolicitudTrasladoOpcionAuditoria.Tables["SolicitudTrasladoOpcion_TPP"]);
			Motor.Auditoria.Pista( NumVinculacion, "PP", "SolicitudTrasladoOpcion", "I", ValorAuditoria);
		}
		
		/// <summary>
		/// Only Opcion can change; the five key values locate the row.
		/// </summary>
		public void Actualizar(decimal CodTrasladoMasivo,decimal NumVinculacion,string CodDependencia,decimal CodAreaEducativa,decimal CodNivelDicta,decimal Opcion)
		{
			Motor.Seguridad.Permiso("SolicitudTrasladoOpcion","U");
			Motor.ValorParam(dcUpd,"CodTrasladoMasivo",CodTrasladoMasivo);
			Motor.ValorParam(dcUpd,"NumVinculacion",NumVinculacion);
			Motor.ValorParam(dcUpd,"CodDependencia",CodDependencia);
			Motor.ValorParam(dcUpd,"CodAreaEducativa",CodAreaEducativa);
			Motor.ValorParam(dcUpd,"CodNivelDicta",CodNivelDicta);
			Motor.ValorParam(dcUpd,"Opcion",Opcion);
			//Auditoria
			Seleccionar(CodTrasladoMasivo,NumVinculacion,CodDependencia,CodAreaEducativa,CodNivelDicta,true);
			// The before snapshot must be taken before dcUpd runs; the second read after it gives
			// the new state, and Pista receives the new value first and the old one second.
			string ValorAuditoriaAnt = Motor.Auditoria.SerializarJson(dsSolicitudTrasladoOpcionAuditoria.Tables["SolicitudTrasladoOpcion_TPP"]);
			Motor.EjecutarNoQuery(dcUpd);
			Seleccionar( CodTrasladoMasivo,NumVinculacion,CodDependencia,CodAreaEducativa,CodNivelDicta,true);
			string ValorAuditoria = Motor.Auditoria.SerializarJson(dsSolicitudTrasladoOpcionAuditoria.Tables["SolicitudTrasladoOpcion_TPP"]);
			Motor.Auditoria.Pista(NumVinculacion, "PP", "SolicitudTrasladoOpcion", "U", ValorAuditoria, ValorAuditoriaAnt);
		}
		
		/// <summary>
		/// Checks permission "S", loads the matching rows into the dataset behind DataSource, and
		/// logs the read as an "S" entry with the rows serialized.
		/// </summary>
		public void Seleccionar(decimal CodTrasladoMasivo,decimal NumVinculacion,string CodDependencia,decimal CodAreaEducativa,decimal CodNivelDicta)
		{
			Motor.Seguridad.Permiso("SolicitudTrasladoOpcion","S");
			Motor.ValorParam(dcSel,"CodTrasladoMasivo",CodTrasladoMasivo);
			Motor.ValorParam(dcSel,"NumVinculacion",NumVinculacion);
			Motor.ValorParam(dcSel,"CodDependencia",CodDependencia);
			Motor.ValorParam(dcSel,"CodAreaEducativa",CodAreaEducativa);
			Motor.ValorParam(dcSel,"CodNivelDicta",CodNivelDicta);
			Motor.CargarDatos(dsSolicitudTrasladoOpcion, daDatos, "SolicitudTrasladoOpcion_TPP");
			string ValorAuditoria = Motor.Auditoria.SerializarJson(dsSolicitudTrasladoOpcion.Tables["SolicitudTrasladoOpcion_TPP"]);
			Motor.Auditoria.Pista(NumVinculacion, "PP", "SolicitudTrasladoOpcion", "S", ValorAuditoria);
		}
		
		/// <summary>
		/// Audit-only read: no permission check and no audit entry, and it fills only the audit
		/// dataset.
		/// </summary>
		public void Seleccionar(decimal CodTrasladoMasivo,decimal NumVinculacion,string CodDependencia,decimal CodAreaEducativa,decimal CodNivelDicta,bool esAuditoriaConsulta)
		{
			// Example: a provider other than OracleClient loads the rows; OracleClient with no
			// active transaction loads them; OracleClient inside a transaction skips the load, so
			// callers then serialize whatever the audit dataset already holds.
			if (Motor.Certificado.ProveedorBD!=EnumProveedorBD.OracleClient || (Motor.Certificado.ProveedorBD==EnumProveedorBD.OracleClient && !Motor.TransaccionActiva))
			{
				Motor.ValorParam(dcSel,"CodTrasladoMasivo",CodTrasladoMasivo);
				Motor.ValorParam(dcSel,"NumVinculacion",NumVinculacion);
				Motor.ValorParam(dcSel,"CodDependencia",CodDependencia);
				Motor.ValorParam(dcSel,"CodAreaEducativa",CodAreaEducativa);
				Motor.ValorParam(dcSel,"CodNivelDicta",CodNivelDicta);
				Motor.CargarDatos(dsSolicitudTrasladoOpcionAuditoria, daDatos, "SolicitudTrasladoOpcion_TPP");
			}
		}
		
		/// <summary>
		/// The snapshot is taken before the delete, because the row is gone afterwards.
		/// </summary>
		public void Borrar(decimal CodTrasladoMasivo,decimal NumVinculacion,string CodDependencia,decimal CodAreaEducativa,decimal CodNivelDicta)
		{
			Motor.Seguridad.Permiso("SolicitudTrasladoOpcion","D");
			Motor.ValorParam(dcDel,"CodTrasladoMasivo",CodTrasladoMasivo);
			Motor.ValorParam(dcDel,"NumVinculacion",NumVinculacion);
			Motor.ValorParam(dcDel,"CodDependencia",CodDependencia);
			Motor.ValorParam(dcDel,"CodAreaEducativa",CodAreaEducativa);
			Motor.ValorParam(dcDel,"CodNivelDicta",CodNivelDicta);
			//Auditoria
			Seleccionar(CodTrasladoMasivo,NumVinculacion,CodDependencia,CodAreaEducativa,CodNivelDicta,true);
			string ValorAuditoria = Motor.Auditoria.SerializarJson(dsSolicitudTrasladoOpcionAuditoria.Tables["SolicitudTrasladoOpcion_TPP"]);
			Motor.EjecutarNoQuery(dcDel);
			// An empty string stands for the new state and the snapshot is passed as the old
			// state.
			Motor.Auditoria.Pista(NumVinculacion, "PP", "SolicitudTrasladoOpcion", "D", "", ValorAuditoria);
		}

		/// <summary>
		/// Creates a new command, dataset and adapter on every call and runs no permission check
		/// and writes no audit entry. The joins add the Dependencia, AreaEducativa and NivelDicta
		/// names to each option. The two key values are converted to text and built into the SQL
		/// through Motor.Sql.Numero rather than bound as parameters.
		/// </summary>
		public void CargarFiltro(decimal CodTrasladoMasivo,decimal NumVinculacion)
		{
			dcSelFiltro = Motor.CrearCommand(cnBD);
			dsFiltro = new EvbeLio.PP.BD.SolicitudTrasladoOpcionFltDs();
			daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
		
			dcSelFiltro.CommandText = "Select S.CodDependencia,D.Dependencia" + 
			", S.CodAreaEducativa,A.AreaEducativa" + 
			", S.CodNivelDicta,N.NivelDicta"+
			",S.Opcion " +//Opcion
			"From SolicitudTrasladoOpcion_TPP S, Dependencia_TEO D,AreaEducativa_TPP A,NivelDicta_TPP N " + 
			"Where S.CodDependencia=D.CodDependencia And S.CodAreaEducativa=A.CodAreaEducativa And S.CodNivelDicta=N.CodNivelDicta" +
			" And S.CodTrasladoMasivo="+Motor.Sql.Numero(CodTrasladoMasivo.ToString())+" And S.NumVinculacion="+Motor.Sql.Numero(NumVinculacion.ToString())+" Order By S.Opcion Asc";//Opcion
			Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
			// dsFiltro still refers to the loaded dataset after Dispose, and DataSourceFiltro
			// reads its Filtro table.
			dcSelFiltro.Dispose();
			dsFiltro.Dispose();
		}
		
		/// <summary>
		/// Returns the rows from the last CargarFiltro call.
		/// </summary>
		public System.Data.DataTable DataSourceFiltro
		{
			get 
			{
				return dsFiltro.Tables["Filtro"];
			}
		}
		
		/// <summary>
		/// Returns the rows from the last five-argument Seleccionar call. The audit reads made by
		/// the write methods never change it.
		/// </summary>
		public System.Data.DataTable DataSource
		{
			get 
			{
				return dsSolicitudTrasladoOpcion.Tables["SolicitudTrasladoOpcion_TPP"];
			}
		}
	}
}
