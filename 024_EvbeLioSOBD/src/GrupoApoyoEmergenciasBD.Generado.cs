/*
 * Sets up data access for emergency support group registrations in GRUPOAPEMERGENCIA_TSS and
 * inserts rows into three child tables. The constructor takes one connection from Motor, creates
 * every command on it and wraps the select commands in adapters. It also fixes the SQL of the main
 * table's insert, update, delete and keyed select, and the other partial file sets their parameter
 * values on each call. The child inserts clear and rebuild one shared command, dcInsDatos, every
 * time. Each write checks permission for its table and operation letter, runs through Motor, then
 * records an audit trail of the values as text.
 */
namespace EvbeLio.SO.BD {
	using System.Data;
	using System.Data.SqlTypes;

	using EVROLIN.HG.BD;

	/// <summary>
	/// Clase de acceso a la Base de datos tabla
	/// </summary>

	public partial class GrupoApoyoEmergenciasBD : BaseBD {

		/// <summary>
		/// Holds the tables that Seleccionar and the Cargar methods fill, each under its source
		/// table's name; the DataSource properties read them back.
		/// </summary>
		private GrupoApoyoEmergenciasDs dsPrincipal;
		private IDbCommand dcIns;
		/// <summary>
		/// Shared by the three child Insertar methods and the three Eliminar methods, which rebuild
		/// its text and parameters on every call, so no statement carries over from one call to the
		/// next.
		/// </summary>
		private IDbCommand dcInsDatos;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		/// <summary>
		/// Rewritten by CargarAgrupacion, CargarDotacion and CargarResponsabilidad before each load
		/// through daDatosFecha.
		/// </summary>
		private IDbCommand dcSelFechas;
		private IDbCommand dcSelCC;
		private IDbCommand dcSelGeneral;
		private IDbCommand dcSelFiltro;

		/// <summary>
		/// Every command below is created on this one connection, so all statements of an instance
		/// go through it.
		/// </summary>
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;
		private IDbDataAdapter daDatosFecha;
		private IDbDataAdapter daDatosCC;
		private IDbDataAdapter daFiltro;
		private IDbDataAdapter daSelGeneral;
		public DataSet dsFiltro;

		/// <summary>
		/// Constructor
		/// </summary>

		public GrupoApoyoEmergenciasBD(Motor MotorBD): base(MotorBD){

			dsPrincipal = new GrupoApoyoEmergenciasDs();

			// Crear la conexion
			cnBD = Motor.CrearConnection();

			// Creacion de los comandos
			dcIns = Motor.CrearCommand(cnBD);
			dcInsDatos = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			dcSelFechas = Motor.CrearCommand(cnBD);
			dcSelCC = Motor.CrearCommand(cnBD);
			dcSelGeneral = Motor.CrearCommand(cnBD);

			// Creacion de los Dataadapter
			daDatos = Motor.CrearDataAdapter(dcSel);
			// Each adapter is made from the select command of the same role; the Cargar methods
			// change dcSelFechas's text and then load through daDatosFecha.
			daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
			daDatosCC = Motor.CrearDataAdapter(dcSelCC);
			daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);

			//Comandos basicos de Insertar, Actualizar y Borrar
			dcIns.CommandText = "Insert into GRUPOAPEMERGENCIA_TSS(CODREGISTRO, CODSECCIONAL, CODCIUDAD, CODEDIFICIO, CODEMPLEADO, PISO, FECHAINGRESO, GRUPOPERTENECE, CODIDJEFE, TELEFONOOFICINA, RESTRICCIONESSALUD, ANTIGUEDAD) values(" 
				+ Motor.CrearParam(dcIns,"CODREGISTRO")
				+ "," + Motor.CrearParam(dcIns,"CODSECCIONAL")
				+ "," + Motor.CrearParam(dcIns,"CODCIUDAD")
				+ "," + Motor.CrearParam(dcIns,"CODEDIFICIO")
				+ "," + Motor.CrearParam(dcIns,"CODEMPLEADO")
				+ "," + Motor.CrearParam(dcIns,"PISO")
				+ "," + Motor.CrearParam(dcIns,"FECHAINGRESO")
				+ "," + Motor.CrearParam(dcIns,"GRUPOPERTENECE")
				+ "," + Motor.CrearParam(dcIns,"CODIDJEFE")
				+ "," + Motor.CrearParam(dcIns,"TELEFONOOFICINA")
				+ "," + Motor.CrearParam(dcIns,"RESTRICCIONESSALUD")
				+ "," + Motor.CrearParam(dcIns,"ANTIGUEDAD") + ")";

			// As in the insert above, the text CrearParam returns is spliced into the SQL.
			// Insertar and Actualizar later set the values through ValorParam using these same
			// names, so a renamed placeholder must be renamed there too. CODREGISTRO appears only
			// in the WHERE clause: it picks the row, and the other eleven columns are overwritten.
			dcUpd.CommandText = "Update GRUPOAPEMERGENCIA_TSS set CODSECCIONAL=" + Motor.CrearParam(dcUpd,"CODSECCIONAL")
				+ ", CODCIUDAD=" + Motor.CrearParam(dcUpd,"CODCIUDAD")
				+ ", CODEDIFICIO=" + Motor.CrearParam(dcUpd,"CODEDIFICIO")
				+ ", CODEMPLEADO=" + Motor.CrearParam(dcUpd,"CODEMPLEADO")
				+ ", PISO=" + Motor.CrearParam(dcUpd,"PISO")
				+ ", FECHAINGRESO=" + Motor.CrearParam(dcUpd,"FECHAINGRESO")
				+ ", GRUPOPERTENECE=" + Motor.CrearParam(dcUpd,"GRUPOPERTENECE")
				+ ", CODIDJEFE=" + Motor.CrearParam(dcUpd,"CODIDJEFE")
				+ ", TELEFONOOFICINA=" + Motor.CrearParam(dcUpd,"TELEFONOOFICINA")
				+ ", ANTIGUEDAD=" + Motor.CrearParam(dcUpd,"ANTIGUEDAD")
				+ ", RESTRICCIONESSALUD=" + Motor.CrearParam(dcUpd,"RESTRICCIONESSALUD")
			    + " where CODREGISTRO=" + Motor.CrearParam(dcUpd,"CODREGISTRO"); 
			
			// Deletes by key alone, removing every row whose CODREGISTRO matches.
			dcDel.CommandText = "Delete from GRUPOAPEMERGENCIA_TSS " 
				+ " where CODREGISTRO=" + Motor.CrearParam(dcDel,"CODREGISTRO"); 
			
			// Reads one registration's columns by CODREGISTRO; Seleccionar loads the result
			// through daDatos.
			dcSel.CommandText = "Select CODREGISTRO, CODSECCIONAL, CODCIUDAD, CODEDIFICIO, CODEMPLEADO, PISO, FECHAINGRESO, GRUPOPERTENECE, CODIDJEFE, TELEFONOOFICINA, RESTRICCIONESSALUD, ANTIGUEDAD " 
				+ "from GRUPOAPEMERGENCIA_TSS " 
				+ " where CODREGISTRO=" + Motor.CrearParam(dcSel,"CODREGISTRO");

		} // fin del constructor

		#region Libreria

		/// <summary>
		/// When disposing is true, this releases the connection, the dataset and seven commands.
		/// The fields are nulled in either case, so any later call on this instance throws a
		/// NullReferenceException. base.Dispose runs last.
		/// </summary>
		protected override void Dispose(bool disposing) {

			if (disposing) {

				cnBD.Dispose();
				dsPrincipal.Dispose();

				dcIns.Dispose();
				dcInsDatos.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
				dcSelFechas.Dispose();
				dcSelCC.Dispose();

			} //fin de si esta disponiendo

			cnBD = null;
			dsPrincipal = null;
			dcIns = null;
			dcInsDatos = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			dcSelFechas = null;
			dcSelCC = null;

			base.Dispose(disposing);
		}


		/// <summary>
		/// Insertar los datos según la agrupación seleccionada
		/// </summary>
		/// <param name="oCodigoRegistro">Código registro</param>
		/// <param name="oCodigoGrupo">Código del grupo</param>
		/// <param name="oAgrupacion">Agrupación del grupo</param>
		/// <param name="oFechaIngreso">fecha ingreso al grupo</param>
		/// <param name="oFechaRetiro">Fecha de retiro del grupo</param>
		public void InsertarAgrupacion(object oCodigoRegistro, object oCodigoGrupo, object oAgrupacion, object oFechaIngreso, object oFechaRetiro){

			Motor.Seguridad.Permiso("GRUPOAPEMERGRUPCIV_TSS ", "I");
			// Clearing first drops the parameters left on this shared command by its previous use,
			// so only this call's values are on it.
			dcInsDatos.Parameters.Clear();
			dcInsDatos.CommandText = "INSERT INTO GRUPOAPEMERGRUPCIV_TSS (CODREGISTRO, CODGRUPOAPOYO, AGRUPACION, FECHAINGRESO, FECHARETIRO) "
				+" VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro)
				+ ", " + Motor.CrearParam(dcInsDatos, "CODGRUPOAPOYO", oCodigoGrupo)
				+ ", " + Motor.CrearParam(dcInsDatos, "AGRUPACION", oAgrupacion)
				+ ", " + Motor.CrearParam(dcInsDatos, "FECHAINGRESO", oFechaIngreso)
				+ ", " + Motor.CrearParam(dcInsDatos, "FECHARETIRO", oFechaRetiro)
				+ ")";
			// The statement runs before the trail text is built, so the trail is written only once
			// EjecutarNoQuery has returned.
			Motor.EjecutarNoQuery(dcInsDatos);

			// ToString is called on every argument, so none may be a null reference. For example,
			// 7, 3, 2 and two dates give
			// "CODREGISTRO=7,CODGRUPOAPOYO=3,AGRUPACION=2,FECHAINGRESO=…,FECHARETIRO=…".
			string trazaletra = string.Format("CODREGISTRO={0},CODGRUPOAPOYO={1},AGRUPACION={2},FECHAINGRESO={3},FECHARETIRO={4}", oCodigoRegistro.ToString(), oCodigoGrupo.ToString(), oAgrupacion.ToString(), oFechaIngreso.ToString(), oFechaRetiro.ToString());
			Motor.Auditoria.Pista("SO", "GRUPOAPEMERGRUPCIV_TSS ", "I", trazaletra);
		}
		
		/// <summary>
		/// Insertar los datos de la dotación
		/// </summary>
		/// <param name="oCodigoRegistro"></param>
		/// <param name="oCodigoGrupo"></param>
		/// <param name="oElemento"></param>
		/// <param name="oAdicional"></param>
		public void InsertarDotacion(object oCodigoRegistro, object oCodigoGrupo, object oElemento, object oAdicional){

			// Same sequence as InsertarAgrupacion: permission, clear and rebuild dcInsDatos,
			// execute, then audit with letter I.
			Motor.Seguridad.Permiso("GRUPOAPEMERDOTACION_TSS ", "I");
			dcInsDatos.Parameters.Clear();
			dcInsDatos.CommandText = "INSERT INTO GRUPOAPEMERDOTACION_TSS (CODREGISTRO, CODGRUPOAPOYO, ELEMENTO, ADICIONAL) "
				+" VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro)
				+ ", " + Motor.CrearParam(dcInsDatos, "CODGRUPOAPOYO", oCodigoGrupo)
				+ ", " + Motor.CrearParam(dcInsDatos, "ELEMENTO", oElemento)
				+ ", " + Motor.CrearParam(dcInsDatos, "ADICIONAL", oAdicional)
				+ ")";
			Motor.EjecutarNoQuery(dcInsDatos);

			string trazaletra = string.Format("CODREGISTRO={0},CODGRUPOAPOYO={1},ELEMENTO={2},ADICIONAL={3}", oCodigoRegistro.ToString(), oCodigoGrupo.ToString(), oElemento.ToString(), oAdicional.ToString());
			Motor.Auditoria.Pista("SO", "GRUPOAPEMERDOTACION_TSS ", "I", trazaletra);
		} // FIN InsertarDotacion

		/// <summary>
		/// Insertar los datos de la responsabilidad
		/// </summary>
		/// <param name="oCodigoRegistro"></param>
		/// <param name="oCodigoGrupo"></param>
		/// <param name="oElemento"></param>
		/// <param name="oAdicional"></param>
		public void InsertarResponsabilidad(object oCodigoRegistro, object oCodigoGrupo, object oElemento, object oAdicional){

			// Matches InsertarDotacion column for column, with GRUPOAPEMERRESPO_TSS as the target.
			Motor.Seguridad.Permiso("GRUPOAPEMERRESPO_TSS ", "I");
			dcInsDatos.Parameters.Clear();
			dcInsDatos.CommandText = "INSERT INTO GRUPOAPEMERRESPO_TSS (CODREGISTRO, CODGRUPOAPOYO, ELEMENTO, ADICIONAL) "
				+" VALUES (" + Motor.CrearParam(dcInsDatos, "CODREGISTRO", oCodigoRegistro)
				+ ", " + Motor.CrearParam(dcInsDatos, "CODGRUPOAPOYO", oCodigoGrupo)
				+ ", " + Motor.CrearParam(dcInsDatos, "ELEMENTO", oElemento)
				+ ", " + Motor.CrearParam(dcInsDatos, "ADICIONAL", oAdicional)
				+ ")";
			Motor.EjecutarNoQuery(dcInsDatos);

			string trazaletra = string.Format("CODREGISTRO={0},CODGRUPOAPOYO={1},ELEMENTO={2},ADICIONAL={3}", oCodigoRegistro.ToString(), oCodigoGrupo.ToString(), oElemento.ToString(), oAdicional.ToString());
			Motor.Auditoria.Pista("SO", "GRUPOAPEMERRESPO_TSS ", "I", trazaletra);
		} // FIN InsertarResponsabilidad

		#endregion

	}  // fin de la clase


}
