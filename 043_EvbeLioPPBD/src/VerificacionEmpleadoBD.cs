/*
 * Reads and writes rows of VerificacionEmpleado_TPP, keyed by employee code and verification type,
 * through a Motor that supplies the connection, commands, permission checks and audit trail. The
 * constructor prepares four parameterized commands on one connection. Each public insert, update,
 * select and delete first checks a permission, then fills that command's parameters and runs it.
 * Insert, update and delete reload the affected row into a separate audit dataset through the
 * three-argument Seleccionar, and serialize it to JSON for Motor.Auditoria.Pista. The two-argument
 * Seleccionar fills the dataset exposed by DataSource, and helper methods read single values from
 * the type and value tables.
 */
using System;
using System.Data;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
	/// <summary>
	/// Descripción breve de VerificacionEmpleadoBD.
	/// </summary>
	public class VerificacionEmpleadoBD:BaseBD
	{

		#region Declaracion de Propiedades o Atributos

		//Conjuntos de datos	
		private VerificacionEmpleadoDs dsVerificacionEmpleado;
		/// <summary>
		/// Only the three-argument Seleccionar fills this dataset, so audit snapshots leave the
		/// rows exposed through DataSource untouched.
		/// </summary>
		private VerificacionEmpleadoDs dsVerificacionEmpleadoAuditoria; 
		//Comandos
		private IDbCommand dcIns = null;
		private IDbCommand dcUpd = null;
		private IDbCommand dcDel = null;
		private IDbCommand dcSel = null;

		private IDbCommand dcSelFiltro = null;
		/// <summary>
		/// One connection shared by every command this class creates, including those returned by
		/// CargarFiltro.
		/// </summary>
		private IDbConnection cnBD = null;
		//Adaptadores
		private IDbDataAdapter daDatos = null;
		private IDbDataAdapter daFiltro = null;
		//otro dataset
		public DataSet dsFiltro = null;

		#endregion

		#region constructor

		public VerificacionEmpleadoBD(Motor MotorBD) : base(MotorBD)
		{
			dsVerificacionEmpleado = new VerificacionEmpleadoDs();
			dsVerificacionEmpleadoAuditoria = new VerificacionEmpleadoDs();
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			// The adapter wraps dcSel, so the parameters last set on dcSel decide which rows both
			// Seleccionar overloads load.
			daDatos = Motor.CrearDataAdapter(dcSel);
			
			// Each CrearParam call registers a parameter on the command and returns the
			// placeholder text spliced into the SQL; only Fecha is given an explicit type,
			// DbType.Date.
			dcIns.CommandText= "Insert into VerificacionEmpleado_TPP(CodEmpleado,CodVerificacionTipo,Fecha,CodVerificacionValor,Usuario,Obs) values("
			+ Motor.CrearParam(dcIns, "CodEmpleado") + "," 
			+ Motor.CrearParam(dcIns, "CodVerificacionTipo") + "," 
			+ Motor.CrearParam(dcIns, "Fecha", DbType.Date, 0) + "," 
			+ Motor.CrearParam(dcIns, "CodVerificacionValor") + "," 
			+ Motor.CrearParam(dcIns, "Usuario") + "," 
			+ Motor.CrearParam(dcIns, "Obs") + ")"; 
			// Only Fecha, CodVerificacionValor, Usuario and Obs are changed; the two key columns
			// only pick the row.
			dcUpd.CommandText="Update VerificacionEmpleado_TPP set Fecha="
			+ Motor.CrearParam(dcUpd, "Fecha", DbType.Date, 0)  + ",CodVerificacionValor=" 
			+ Motor.CrearParam(dcUpd, "CodVerificacionValor") + ",Usuario=" 
			+ Motor.CrearParam(dcUpd, "Usuario") + ",Obs=" 
			+ Motor.CrearParam(dcUpd, "Obs") 
			+ " where CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") 
			+ " And CodVerificacionTipo=" + Motor.CrearParam(dcUpd, "CodVerificacionTipo"); 
			dcDel.CommandText="Delete from VerificacionEmpleado_TPP " 
			+ " where CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado") 
			+ " And CodVerificacionTipo=" + Motor.CrearParam(dcDel, "CodVerificacionTipo"); 
			// Uses the same key filter as the update and delete commands, so it reads back the row
			// those commands touch.
			dcSel.CommandText= "Select CodEmpleado,CodVerificacionTipo,Fecha,CodVerificacionValor,Usuario,Obs from VerificacionEmpleado_TPP " 
			+ " where CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado") 
			+ " And CodVerificacionTipo=" + Motor.CrearParam(dcSel, "CodVerificacionTipo"); 
		}

		#endregion

		#region Destructor
		/// <summary>
		/// When disposing is true, releases the connection, the main dataset and the four prepared
		/// commands; the references are cleared in either case before BaseBD runs its own Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				cnBD.Dispose();
				dsVerificacionEmpleado.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			cnBD = null;
			dsVerificacionEmpleado = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			base.Dispose(disposing);
		}
		#endregion

		#region Metodos de Acceso a Datos
		
		public void Insertar(decimal CodEmpleado, decimal CodVerificacionTipo, DateTime Fecha, decimal CodVerificacionValor, string Usuario, object Obs)
		{
			Motor.Seguridad.Permiso("VerificacionEmpleado", "I");
			Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcIns, "CodVerificacionTipo", CodVerificacionTipo);
			Motor.ValorParam(dcIns, "Fecha", Fecha);
			Motor.ValorParam(dcIns, "CodVerificacionValor", CodVerificacionValor);
			Motor.ValorParam(dcIns, "Usuario", Usuario);
			Motor.ValorParam(dcIns, "Obs", Obs);
			// The insert runs before the audit read, so the snapshot sent to Pista holds the newly
			// stored values, even though the variable is named JsonAntes.
			Motor.EjecutarNoQuery(dcIns);
			System.String JsonAntes;
			Seleccionar(CodEmpleado, CodVerificacionTipo, true);
			JsonAntes = Motor.Auditoria.SerializarJson(dsVerificacionEmpleadoAuditoria.Tables["VerificacionEmpleado_TPP"]);
			Motor.Auditoria.Pista(CodEmpleado,"PP", "VerificacionEmpleado", "I",JsonAntes); 
		}
		
		public void Actualizar(decimal CodEmpleado, decimal CodVerificacionTipo, DateTime Fecha, decimal CodVerificacionValor, string Usuario, object Obs)
		{
			Motor.Seguridad.Permiso("VerificacionEmpleado", "U");
			Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcUpd, "CodVerificacionTipo", CodVerificacionTipo);
			Motor.ValorParam(dcUpd, "Fecha", Fecha);
			Motor.ValorParam(dcUpd, "CodVerificacionValor", CodVerificacionValor);
			Motor.ValorParam(dcUpd, "Usuario", Usuario);
			Motor.ValorParam(dcUpd, "Obs", Obs);
			// The parameters are set first, but the update runs only after the before-image is
			// captured; in the other order both snapshots would show the new values.
			string JsonAntes;
			Seleccionar(CodEmpleado, CodVerificacionTipo, true);
			JsonAntes = Motor.Auditoria.SerializarJson(dsVerificacionEmpleadoAuditoria.Tables["VerificacionEmpleado_TPP"]);
			Motor.EjecutarNoQuery(dcUpd);
			System.String JsonActual;
			Seleccionar(CodEmpleado, CodVerificacionTipo, true);
			JsonActual = Motor.Auditoria.SerializarJson(dsVerificacionEmpleadoAuditoria.Tables["VerificacionEmpleado_TPP"]);
			// Pista receives the state after the update first and the earlier state second.
			Motor.Auditoria.Pista(CodEmpleado,"PP", "VerificacionEmpleado", "U",JsonActual,JsonAntes); 
		}
		
		/// <summary>
		/// Loads the row into the dataset behind DataSource and records the read itself in the
		/// audit trail with action S.
		/// </summary>
		public void Seleccionar(decimal CodEmpleado, decimal CodVerificacionTipo)
		{
			Motor.Seguridad.Permiso("VerificacionEmpleado", "S");
			Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcSel, "CodVerificacionTipo", CodVerificacionTipo);
			Motor.CargarDatos(dsVerificacionEmpleado, daDatos, "VerificacionEmpleado_TPP"); 
			System.String Json = Motor.Auditoria.SerializarJson(dsVerificacionEmpleado.Tables["VerificacionEmpleado_TPP"]);
			Motor.Auditoria.Pista(CodEmpleado,"PP", "VerificacionEmpleado", "S",Json);
		}

		//Sencillo
		public void Seleccionar(decimal CodEmpleado, decimal CodVerificacionTipo, bool esAuditoriaConsulta)
		{
			// Under OracleClient the reload is skipped while Motor reports an active transaction,
			// and the audit dataset is then left as an earlier call loaded it.
			if(Motor.Certificado.ProveedorBD != EnumProveedorBD.OracleClient || (Motor.Certificado.ProveedorBD == EnumProveedorBD.OracleClient && !Motor.TransaccionActiva))
			{
				// Unlike the two-argument overload, this one makes no permission check and writes
				// no audit entry.
				Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
				Motor.ValorParam(dcSel, "CodVerificacionTipo", CodVerificacionTipo);
				Motor.CargarDatos(dsVerificacionEmpleadoAuditoria, daDatos, "VerificacionEmpleado_TPP");
			}
		} 
		
		public void Borrar(decimal CodEmpleado, decimal CodVerificacionTipo)
		{
			Motor.Seguridad.Permiso("VerificacionEmpleado", "D");
			Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcDel, "CodVerificacionTipo", CodVerificacionTipo);
			System.String JsonAntes;
			// The before-image is read while the row still exists; Pista then gets an empty
			// current state and the serialized old row.
			Seleccionar(CodEmpleado, CodVerificacionTipo, true);
			JsonAntes = Motor.Auditoria.SerializarJson(dsVerificacionEmpleadoAuditoria.Tables["VerificacionEmpleado_TPP"]);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista(CodEmpleado,"PP", "VerificacionEmpleado", "D","",JsonAntes);
		}

		//Cargar filtro par el buscador
		public IDbCommand  CargarFiltro(object CodEmpleado, object CodVerificacionTipo, object CodVerificacionValor)
		{
		// Builds a new command on the shared connection whose text holds only AND conditions, one
		// for each argument whose ToString is not empty. For example, CodEmpleado 5 with the other
		// two empty gives " AND CODEMPLEADO = " plus the CrearParam placeholder, with the value
		// passed as the string "5". A null argument throws at its ToString call, and this class
		// keeps no reference to the returned command.
		IDbCommand dcCargarFiltro = Motor.CrearCommand(cnBD);
		{
			if(CodEmpleado.ToString() != "") dcCargarFiltro.CommandText = dcCargarFiltro.CommandText + " AND CODEMPLEADO = " + Motor.CrearParam(dcCargarFiltro, "CODEMPLEADO", CodEmpleado.ToString());
			if(CodVerificacionTipo.ToString() != "") dcCargarFiltro.CommandText = dcCargarFiltro.CommandText + " AND CODVERIFICACIONTIPO = " + Motor.CrearParam(dcCargarFiltro, "CODVERIFICACIONTIPO", CodVerificacionTipo.ToString());
			if(CodVerificacionValor.ToString() != "") dcCargarFiltro.CommandText = dcCargarFiltro.CommandText + " AND CODVERIFICACIONVALOR =" + Motor.CrearParam(dcCargarFiltro, "CODVERIFICACIONVALOR", CodVerificacionValor.ToString());
			return dcCargarFiltro;
		}	
		}
		#endregion
		
		#region  Metodos adicionales

		//ValidaVerificacionTipo
		public Boolean ValidaVerificacionTipo(decimal CodEmpleado, decimal CodVerificacionTipo)
		{
			System.String strSql, Nivel="";
				// The two codes are joined into the SQL text, and the method returns true exactly
				// when the value from LeerEscalar prints as a non-empty string.
				strSql = "Select CodVerificacionTipo" + 
				" From VerificacionEmpleado_TPP" +
				" Where CodEmpleado = " + CodEmpleado.ToString() +
				" and  CodVerificacionTipo = " + CodVerificacionTipo.ToString() ;
				Nivel = Motor.LeerEscalar(strSql,"").ToString();
				if (Nivel=="") return false ;
				else return true;			
		}
		
		public string VerificacionTipo (decimal CodVerificacionTipo)
		{
			System.String strSql = "Select VerificacionTipo From  VerificacionTipo_TPP Where  CodVerificacionTipo = " + CodVerificacionTipo.ToString();
			// The scalar is cast straight to string, so a non-string value throws
			// InvalidCastException.
			string Nivel = (string)Motor.LeerEscalar(strSql,"");
			return Nivel;			
		}

		public string ValidaValor (decimal CodVerificacionValor)
		{
			System.String strSql;
			string Nivel="";
				strSql = "Select Valor" + 
				" From  VerificacionValor_TPP " +
				" Where CodVerificacionValor =" + CodVerificacionValor.ToString() ;  
				// Whatever LeerEscalar returns is turned into text with ToString.
				Nivel = Motor.LeerEscalar(strSql,"").ToString();
				return Nivel;			
		}


		//Metodo DataSource para los DataSet  
		public DataTable DataSourceFiltro
		{
			// dsFiltro is public and never assigned in this class, so this reads the Filtro table
			// of whatever DataSet the caller stored there.
			get{return dsFiltro.Tables["Filtro"];}
		}


		//DataSource de la tabla 
		public DataTable DataSource
		{
			// Holds the result of the last two-argument Seleccionar; audit reloads do not change
			// it.
			get{return dsVerificacionEmpleado.Tables["VerificacionEmpleado_TPP"];}
		}
		#endregion
	}
}
