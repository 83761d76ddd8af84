/*
 * Wraps single-row insert, update, delete and select statements on the FuenteRiesgo_TSS table,
 * plus a filtered listing joined to Dominio_TH, all run through the Motor instance given to the
 * constructor. The constructor builds one connection and prepared parameterized commands once, and
 * each public method then fills those parameters by name, runs the command, and records an audit
 * entry. Each method calls Motor.Seguridad.Permiso with its operation letter before touching the
 * database. Results of Seleccionar and CargarFiltro are read afterwards through DataSource and
 * DataSourceFiltro.
 */
using System;	
using System.Data;	
using System.Data.SqlClient;	
using EVROLIN.HG.BD;	
namespace EvbeLio.SO.BD {	

	public class FuenteRiesgoBD : BaseBD {	
		private FuenteRiesgoDs dsFuenteRiesgo;	
		private IDbCommand dcIns;	
		private IDbCommand dcUpd;	
		private IDbCommand dcDel;	
		private IDbCommand dcSel;	
		private IDbCommand dcSelFiltro;	
		private IDbConnection cnBD;	
		private IDbDataAdapter daDatos;	
		private IDbDataAdapter daFiltro;	
		public DataSet dsFiltro;	
	
		/// <summary>
		/// All four commands share the one connection in cnBD, and daDatos is built on dcSel, so
		/// Seleccionar fills the dataset through that adapter.
		/// </summary>
		public FuenteRiesgoBD(Motor MotorBD) : base(MotorBD) {	
			dsFuenteRiesgo = new FuenteRiesgoDs();	
			//'Objeto conexión a la bd	
			cnBD = Motor.CrearConnection();	
			//'Definir comandos para la base de datos	
			dcIns = Motor.CrearCommand(cnBD);	
			dcUpd = Motor.CrearCommand(cnBD);	
			dcDel = Motor.CrearCommand(cnBD);	
			dcSel = Motor.CrearCommand(cnBD);	
			//'DataAdapter para realizar las operaciones en la bd	
			daDatos = Motor.CrearDataAdapter(dcSel);	
			//'Asignar los comandos de acuerdo para la bd	
			dcIns.CommandText = @"Insert into FuenteRiesgo_TSS(CodFuenteRiesgo,FuenteRiesgo,CodFuenteRiesgoClase,Obs) values(" + Motor.CrearParam(dcIns, "CodFuenteRiesgo") + "," + Motor.CrearParam(dcIns, "FuenteRiesgo") + "," + Motor.CrearParam(dcIns, "CodFuenteRiesgoClase") + "," + Motor.CrearParam(dcIns, "Obs") + ")";	
			// CodFuenteRiesgo is the key and appears only in the where clause, so an update never
			// changes a row's code.
			dcUpd.CommandText = @"Update FuenteRiesgo_TSS set FuenteRiesgo=" + Motor.CrearParam(dcUpd, "FuenteRiesgo") + ",CodFuenteRiesgoClase=" + Motor.CrearParam(dcUpd, "CodFuenteRiesgoClase") + ",Obs=" + Motor.CrearParam(dcUpd, "Obs") + " where  CodFuenteRiesgo=" + Motor.CrearParam(dcUpd, "CodFuenteRiesgo");	
			dcDel.CommandText = @"Delete from FuenteRiesgo_TSS  where  CodFuenteRiesgo=" + Motor.CrearParam(dcDel, "CodFuenteRiesgo");	
			dcSel.CommandText = @"Select CodFuenteRiesgo,FuenteRiesgo,CodFuenteRiesgoClase,Obs from FuenteRiesgo_TSS  where  CodFuenteRiesgo=" + Motor.CrearParam(dcSel, "CodFuenteRiesgo");	
		}	
	
		//'Sobreescribir el método para liberar los objetos	
		override protected void Dispose(bool disposing) {	
			// The owned objects are disposed only when disposing is true; the references are
			// cleared in both cases.
			if (disposing) {	
				cnBD.Dispose();	
				dsFuenteRiesgo.Dispose();	
				dcIns.Dispose();	
				dcUpd.Dispose();	
				dcDel.Dispose();	
				dcSel.Dispose();	
			}	
			cnBD = null;	
			dsFuenteRiesgo = null;	
			dcIns = null;	
			dcUpd = null;	
			dcDel = null;	
			dcSel = null;	
			//'Eliminar la referencia a los objetos antes de eliminar la instancia	
			base.Dispose(disposing);	
		}	
	
		//'Método insertar	
		public void Insertar(decimal CodFuenteRiesgo, string FuenteRiesgo, string CodFuenteRiesgoClase, object Obs) {	
			// The detail text for the audit trail is built before execution from the raw
			// arguments, so a null Obs simply adds nothing after "Obs=".
			string sDet = " CodFuenteRiesgo=" + CodFuenteRiesgo + " FuenteRiesgo=" + FuenteRiesgo + " CodFuenteRiesgoClase=" + CodFuenteRiesgoClase + " Obs=" + Obs;	
			Motor.Seguridad.Permiso("FuenteRiesgo", "I");	
			Motor.ValorParam(dcIns, "CodFuenteRiesgo", CodFuenteRiesgo);	
			Motor.ValorParam(dcIns, "FuenteRiesgo", FuenteRiesgo);
			Motor.ValorParam(dcIns, "CodFuenteRiesgoClase", CodFuenteRiesgoClase);	
			Motor.ValorParam(dcIns, "Obs", Obs);	
			Motor.EjecutarNoQuery(dcIns);	
			// The audit entry is written only after EjecutarNoQuery returns, so a call that throws
			// leaves no trail entry.
			Motor.Auditoria.Pista("SS", "FuenteRiesgo", "I", sDet);
		}	
	
		//'Método actualizar	
		public void Actualizar(decimal CodFuenteRiesgo, string FuenteRiesgo, string CodFuenteRiesgoClase, object Obs) {	
			string sDet = " CodFuenteRiesgo=" + CodFuenteRiesgo + " FuenteRiesgo=" + FuenteRiesgo + " CodFuenteRiesgoClase=" + CodFuenteRiesgoClase + " Obs=" + Obs;	
			Motor.Seguridad.Permiso("FuenteRiesgo", "U");	
			Motor.ValorParam(dcUpd, "CodFuenteRiesgo", CodFuenteRiesgo);	
			Motor.ValorParam(dcUpd, "FuenteRiesgo", FuenteRiesgo);	
			Motor.ValorParam(dcUpd, "CodFuenteRiesgoClase", CodFuenteRiesgoClase);	
			Motor.ValorParam(dcUpd, "Obs", Obs);
			Motor.EjecutarNoQuery(dcUpd);	
			Motor.Auditoria.Pista("SS", "FuenteRiesgo", "U", sDet);	
		}	
	
		//'Método Seleccionar	
		public void Seleccionar(decimal CodFuenteRiesgo) {	
			string sDet = " CodFuenteRiesgo=" + CodFuenteRiesgo;	
			Motor.Seguridad.Permiso("FuenteRiesgo", "S");	
			Motor.ValorParam(dcSel, "CodFuenteRiesgo", CodFuenteRiesgo);	
			// Loads into the "FuenteRiesgo_TSS" table, which is the table DataSource returns.
			Motor.CargarDatos(dsFuenteRiesgo, daDatos, "FuenteRiesgo_TSS");	
			Motor.Auditoria.Pista("SS", "FuenteRiesgo", "S", sDet);	
		}	
	
		//'Método borrar	
		public void Borrar(decimal CodFuenteRiesgo) {	
			string sDet = " CodFuenteRiesgo=" + CodFuenteRiesgo;	
			Motor.Seguridad.Permiso("FuenteRiesgo", "D");	
			Motor.ValorParam(dcDel, "CodFuenteRiesgo", CodFuenteRiesgo);	
			Motor.EjecutarNoQuery(dcDel);	
			Motor.Auditoria.Pista("SS", "FuenteRiesgo", "D", sDet);	
		}	
	
		//'Cargar el Filtro	
		public void CargarFiltro(object CodFuenteRiesgo, object FuenteRiesgo, object CodFuenteRiesgoClase) {	
			String sSql;	
			String sFiltro = "";	
			// The join restricts classes to domain rows with CodDominio 'SOFRC' and exposes their
			// Descripcion as the Clase column.
			sSql = "Select FR.CodFuenteRiesgo Codigo, FR.FuenteRiesgo, D.Descripcion Clase, FR.Obs From FuenteRiesgo_TSS FR, Dominio_TH D Where D.CodDominio='SOFRC' and D.Codigo = FR.CodFuenteRiesgoClase";	
			// The code is formatted with the invariant culture so the SQL literal always uses a
			// dot, e.g. 12.5 gives "CodFuenteRiesgo=12.5" rather than "12,5".
			if (CodFuenteRiesgo.ToString() != "") sFiltro = sFiltro + " and CodFuenteRiesgo=" + Convert.ToDecimal(CodFuenteRiesgo).ToString(System.Globalization.CultureInfo.InvariantCulture);	
			if (FuenteRiesgo.ToString() != "") sFiltro = sFiltro + " and " + Motor.Sql.DividirParaLike(FuenteRiesgo.ToString(), "FuenteRiesgo");	
			if (CodFuenteRiesgoClase.ToString() != "") sFiltro = sFiltro + " and " + Motor.Sql.DividirParaLike(CodFuenteRiesgoClase.ToString(), "FR.CodFuenteRiesgoClase");	
			// A fresh command, dataset and adapter are created on every call, so dsFiltro reflects
			// only the latest filter.
			dcSelFiltro = Motor.CrearCommand(cnBD);	
			dsFiltro = new FuenteRiesgoFltDs();	
			daFiltro = Motor.CrearDataAdapter(dcSelFiltro);	
			dcSelFiltro.CommandText = sSql + sFiltro;	
			Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);	
			dcSelFiltro.Dispose();	
			dsFiltro.Dispose();	
		}	

		//'Objeto DataTable para exponer los resultados de la consulta	
		public DataTable DataSourceFiltro {	
			// Reads the "Filtro" table loaded by CargarFiltro; dsFiltro is null until that method
			// has run once.
			get {return dsFiltro.Tables["Filtro"];}	
		}	

		//'Objeto DataTable para exponer los resultados de la consulta	
		public DataTable DataSource {	
			// Returns the rows loaded by the latest Seleccionar call.
			get {return  dsFuenteRiesgo.Tables["FuenteRiesgo_TSS"];}	
		}	
	}	
}	
