/*
 * Reads and writes employee profile rows in PerfilEmpleado_TPP, keyed by employee and attribute,
 * through a shared database engine object. The constructor prepares parameterized insert, update,
 * delete and single-row select commands on one connection. The write and single-row read methods
 * check a permission first, and each records an audit trail entry. Writes reuse the select command
 * to snapshot the row into a separate audit dataset, so the commands share parameter state and
 * must run in the order each method sets up. A filtered join query feeds a separate dataset, and
 * two small list classes select rows from the rating-level and verification lookup tables.
 */
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
    public class PerfilBD : BaseBD
    {
        private PerfilDs				dsPerfil;
		/// <summary>
		/// Holds row snapshots taken only for audit serialization, kept apart from dsPerfil so
		/// auditing does not replace what DataSource shows.
		/// </summary>
		private PerfilDs				dsPerfilAuditoria;
        private IDbCommand				dcIns;
        private IDbCommand				dcUpd;
        private IDbCommand				dcDel;
        private IDbCommand				dcSel;
        private IDbCommand				dcSelFiltro;
        private IDbConnection			cnBD;
        private IDbDataAdapter			daDatos;
        private IDbDataAdapter			daFiltro;
        public DataSet					dsFiltro;
        /// <summary>
        /// Every command is bound to the same connection cnBD, and daDatos wraps dcSel, so loading
        /// daDatos runs whatever key values were last set on dcSel.
        /// </summary>
        public PerfilBD(Motor MotorBD) : base(MotorBD)
        {			
			dsPerfil = new PerfilDs();
			dsPerfilAuditoria = new PerfilDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
            dcIns.CommandText = "Insert into PerfilEmpleado_TPP(CodEmpleado,CodAtributo,CodPerfilNivelCalificacion,CodPerfilVerificacion,Fecha,Obs)" + " values(" + Motor.CrearParam(dcIns, "CodEmpleado") + "," + Motor.CrearParam(dcIns, "CodAtributo") + "," + Motor.CrearParam(dcIns, "CodPerfilNivelCalificacion") + "," + Motor.CrearParam(dcIns, "CodPerfilVerificacion") + "," + Motor.CrearParam(dcIns, "Fecha", DbType.Date) + "," + Motor.CrearParam(dcIns, "Obs") + ")";
            dcUpd.CommandText = "Update PerfilEmpleado_TPP " + "set CodPerfilNivelCalificacion=" + Motor.CrearParam(dcUpd, "CodPerfilNivelCalificacion") + ",CodPerfilVerificacion=" + Motor.CrearParam(dcUpd, "CodPerfilVerificacion") + ",Fecha=" + Motor.CrearParam(dcUpd, "Fecha", DbType.Date) + ",Obs=" + Motor.CrearParam(dcUpd, "Obs") + " where  CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") + " And CodAtributo=" + Motor.CrearParam(dcUpd, "CodAtributo");
            dcDel.CommandText = "Delete from PerfilEmpleado_TPP  where CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado") + " And CodAtributo=" + Motor.CrearParam(dcDel, "CodAtributo");
            dcSel.CommandText = "Select CodEmpleado,CodAtributo,CodPerfilNivelCalificacion,CodPerfilVerificacion,Fecha,Obs from PerfilEmpleado_TPP  where CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado") + " And CodAtributo=" + Motor.CrearParam(dcSel, "CodAtributo");
        }
        /// <summary>
        /// Only the managed objects created in the constructor are disposed when disposing is true;
        /// the references are nulled in either case before the base cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) {
                cnBD.Dispose();
                dsPerfil.Dispose();
				dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD					= null;
            dsPerfil				= null;
			dcIns					= null;
            dcUpd					= null;
            dcDel					= null;
            dcSel					= null;
            base.Dispose(disposing);
        }
        /// <summary>
        /// The insert runs before the row is reloaded, so the audit trail records the row as stored
        /// rather than the raw arguments.
        /// </summary>
        public void Insertar(decimal CodEmpleado,decimal CodAtributo,decimal CodPerfilNivelCalificacion,decimal CodPerfilVerificacion,object Fecha,object Obs)
        {            
            Motor.Seguridad.Permiso("Perfil", "I");
            Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns, "CodAtributo", CodAtributo);
            Motor.ValorParam(dcIns, "CodPerfilNivelCalificacion", CodPerfilNivelCalificacion);
            Motor.ValorParam(dcIns, "CodPerfilVerificacion", CodPerfilVerificacion);
            Motor.ValorParam(dcIns, "Fecha", Fecha);
            Motor.ValorParam(dcIns, "Obs", Obs);
            Motor.EjecutarNoQuery(dcIns);
			// Refills dsPerfilAuditoria with the new row so it can be serialized for the insert
			// entry.
			Seleccionar(CodEmpleado,CodAtributo,false);
			string Auditoria = Motor.Auditoria.SerializarJson(dsPerfilAuditoria.Tables["PerfilEmpleado_TPP"]);
			Motor.Auditoria.Pista(CodEmpleado,"PP","PerfilEmpleado","I",Auditoria);
        }
		/// <summary>
		/// All update parameters are set first, then the row is read before and after the update,
		/// so the audit entry carries both the new and the original JSON.
		/// </summary>
		public void Actualizar(decimal CodEmpleado,decimal CodAtributo,decimal CodPerfilNivelCalificacion,decimal CodPerfilVerificacion,object Fecha,object Obs)
        {
            Motor.Seguridad.Permiso("Perfil","U");
            Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd, "CodAtributo", CodAtributo);
            Motor.ValorParam(dcUpd, "CodPerfilNivelCalificacion", CodPerfilNivelCalificacion);
            Motor.ValorParam(dcUpd, "CodPerfilVerificacion", CodPerfilVerificacion);
            Motor.ValorParam(dcUpd, "Fecha", Fecha);
            Motor.ValorParam(dcUpd, "Obs", Obs);
			// This snapshot must come before EjecutarNoQuery; taken afterwards it would already
			// show the new values.
			Seleccionar(CodEmpleado,CodAtributo,false);
			string pistaOriginal = Motor.Auditoria.SerializarJson(dsPerfilAuditoria.Tables["PerfilEmpleado_TPP"]);
			Motor.EjecutarNoQuery(dcUpd);
			Seleccionar(CodEmpleado,CodAtributo,false);
			string pistaNueva = Motor.Auditoria.SerializarJson(dsPerfilAuditoria.Tables["PerfilEmpleado_TPP"]);
			Motor.Auditoria.Pista(CodEmpleado,"PP","PerfilEmpleado","U",pistaNueva,pistaOriginal);
        }
        /// <summary>
        /// Loads one row into dsPerfil, the table exposed by DataSource, and logs the read as an
        /// "S" audit entry.
        /// </summary>
        public void Seleccionar(decimal CodEmpleado,decimal CodAtributo)
        {
			Motor.Seguridad.Permiso("Perfil","S");
            Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSel, "CodAtributo", CodAtributo);
            Motor.CargarDatos(dsPerfil, daDatos, "PerfilEmpleado_TPP");
			string Auditoria = Motor.Auditoria.SerializarJson(dsPerfil.Tables["PerfilEmpleado_TPP"]);
			Motor.Auditoria.Pista(CodEmpleado,"PP","PerfilEmpleado","S",Auditoria);
        }
		/// <summary>
		/// Refreshes dsPerfilAuditoria without a permission check or audit entry. With the
		/// SqlClient provider it loads only when no transaction is active; otherwise
		/// dsPerfilAuditoria keeps whatever it held before, and the callers serialize that. The
		/// bool argument does not affect the outcome.
		/// </summary>
		public void Seleccionar(decimal CodEmpleado,decimal CodAtributo,bool auditoriaConsulta)
        {			
			if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient || (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !Motor.TransaccionActiva))
			{
				Motor.ValorParam(dcSel,"CodEmpleado",CodEmpleado);
				Motor.ValorParam(dcSel,"CodAtributo",CodAtributo);
				Motor.CargarDatos(dsPerfilAuditoria,daDatos,"PerfilEmpleado_TPP");
			}
        }
        /// <summary>
        /// The row is serialized before the delete because afterwards there is nothing left to
        /// read; the audit call passes an empty new value and the old row as the original.
        /// </summary>
        public void Borrar(decimal CodEmpleado,decimal CodAtributo)
        {
			Motor.Seguridad.Permiso("Perfil", "D");
            Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDel, "CodAtributo", CodAtributo);
			Seleccionar(CodEmpleado,CodAtributo,false);
			string Auditoria = Motor.Auditoria.SerializarJson(dsPerfilAuditoria.Tables["PerfilEmpleado_TPP"]);
            Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista(CodEmpleado,"PP","PerfilEmpleado","D","",Auditoria);
        }
        /// <summary>
        /// Each argument is turned into a string, so a null argument throws NullReferenceException,
        /// and an argument whose string is empty adds no condition.
        /// </summary>
        public void CargarFiltro(object CodEmpleado, object CodAtributo, object CodPerfilNivelCalificacion, object CodPerfilVerificacion)
        {            
			string Select;
			string Filtro = "";

			// The base query already has a Where clause with the four joins, so every optional
			// condition can be appended beginning with " and ".
			Select = "Select Empleado, P.CodEmpleado CodEmpleado, P.CodAtributo CodAtributo, Atributo, PerfilNivelCalificacion, PerfilVerificacion " +
					 "From PerfilEmpleado_TPP P, Empleado_VIPP E, PerfilNivelCalificacion_TPP NC, PerfilVerificacion_TPP PV, Atributo_TEO PC " +
					 "Where E.CodEmpleado = P.CodEmpleado and PC.CodAtributo = P.CodAtributo and NC.CodPerfilNivelCalificacion = P.CodPerfilNivelCalificacion and PV.CodPerfilVerificacion = P.CodPerfilVerificacion";

            // A fresh command is created on each call and replaces the field, with parameters
            // added only for the filters in use.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            // For example, CodEmpleado 5 with the other three empty gives Select + " and
            // P.CodEmpleado=" + the placeholder CrearParam returns, bound to "5".
            if (CodEmpleado.ToString() != "") Filtro = Filtro + " and P.CodEmpleado=" + Motor.CrearParam(dcSelFiltro, "CodEmpleado", CodEmpleado.ToString());
            if (CodAtributo.ToString() != "") Filtro = Filtro + " and P.CodAtributo=" + Motor.CrearParam(dcSelFiltro, "CodAtributo", CodAtributo.ToString());
            if (CodPerfilNivelCalificacion.ToString() != "") Filtro = Filtro + " and P.CodPerfilNivelCalificacion=" + Motor.CrearParam(dcSelFiltro, "CodPerfilNivelCalificacion", CodPerfilNivelCalificacion.ToString());
            if (CodPerfilVerificacion.ToString() != "") Filtro = Filtro + " and P.CodPerfilVerificacion=" + Motor.CrearParam(dcSelFiltro, "CodPerfilVerificacion", CodPerfilVerificacion.ToString());

            // The dataset and adapter are rebuilt on every call, so dsFiltro only ever holds the
            // latest filter result.
            dsFiltro = new PerfilFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            dcSelFiltro.CommandText = Select + Filtro;
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
			
			dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }
        /// <summary>
        /// Builds a command on the shared connection whose text is only the " and column=param"
        /// conditions for the non-empty arguments, appended in argument order, and hands it to the
        /// caller without running it.
        /// </summary>
        public IDbCommand CargarFiltroII(object CodEmpleado, object CodAtributo, object CodPerfilNivelCalificacion, object CodPerfilVerificacion)
        {
			// This local hides the dcSel field, so the prepared single-row select is left
			// untouched.
			var dcSel = Motor.CrearCommand(cnBD);
			{
				if (CodEmpleado.ToString() != "") dcSel.CommandText = dcSel.CommandText + " and CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado", CodEmpleado.ToString());
				if (CodAtributo.ToString() != "") dcSel.CommandText = dcSel.CommandText + " and CodAtributo=" + Motor.CrearParam(dcSel, "CodAtributo", CodAtributo.ToString());
				if (CodPerfilNivelCalificacion.ToString() != "") dcSel.CommandText = dcSel.CommandText + " and CodPerfilNivelCalificacion=" + Motor.CrearParam(dcSel, "CodPerfilNivelCalificacion", CodPerfilNivelCalificacion.ToString());
				if (CodPerfilVerificacion.ToString() != "") dcSel.CommandText = dcSel.CommandText + " and CodPerfilVerificacion=" + Motor.CrearParam(dcSel, "CodPerfilVerificacion", CodPerfilVerificacion.ToString());

				return dcSel;
			}
        }
        /// <summary>
        /// Reads the "Filtro" table of whatever dataset the last CargarFiltro call assigned; before
        /// any such call dsFiltro is null.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }
        public DataTable DataSource
        {
            // Shows the row most recently loaded by the two-argument Seleccionar; the audit
            // snapshots go to a different dataset and do not appear here.
            get { return dsPerfil.Tables["PerfilEmpleado_TPP"]; }
        }
	}
	/// <summary>
	/// Passes the aliased rating-level table, its key column and its description column to LsSel.
	/// </summary>
	public class PerfilNivelCalificacionLsSel : LsSel
    {
        public PerfilNivelCalificacionLsSel(EVROLIN.HG.BD.Motor MotorBD, bool AgregarItemTodo)
			: base(MotorBD, "PerfilNivelCalificacion_TPP NC", "CodPerfilNivelCalificacion", "PerfilNivelCalificacion", false)
        {
            // Set after the base constructor, since that call receives false in the matching
            // position.
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
	public class PerfilVerificacionLsSel : LsSel
    {
        /// <summary>
        /// The same pattern as the class above, applied to the verification lookup table without an
        /// alias.
        /// </summary>
        public PerfilVerificacionLsSel(EVROLIN.HG.BD.Motor MotorBD, bool AgregarItemTodo)
			: base(MotorBD, "PerfilVerificacion_TPP", "CodPerfilVerificacion", "PerfilVerificacion", false)
        {
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
