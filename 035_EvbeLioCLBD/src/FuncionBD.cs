using System.Data;
using EVROLIN.HG.BD;
namespace EvbeLio.CL.BD
{
	/// <summary>	/// Objeto para el método Funcion de la aplicación CL	/// </summary>
	public class FuncionBD : EVROLIN.HG.BD.BaseBD
	{
		#region Variables privadas
		private FuncionDs dsFuncion;
		private IDbCommand dcIns;
		private IDbCommand dcInsFuncionParam;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcDelFuncionParam;
		private IDbCommand dcDelFuncionParamTotal;
		// Se usa para Editar y Auditar
		private IDbCommand dcSel;
		private IDbCommand dcSelFiltro;
		private IDbCommand dcSelFuncionParametros;
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;
		private IDbDataAdapter daFiltro;
		public DataSet dsFiltro;
		private IDbDataAdapter daFuncionParametros;
		public DataSet dsFuncionParametros;
		// Variables para las funciones heredadas
		public string sTabla;
		public string sColumnas;
		public DataSet dsFuncionTabla;
		#endregion

		/// <summary>
		/// Constructor de la clase
		/// </summary>
		/// <param name="MotorBD">Objeto motor, viene determinado por la aplicación</param>
		public FuncionBD(EVROLIN.HG.BD.Motor MotorBD):base(MotorBD)
		{
			dsFuncion = new FuncionDs();
			// Every command below is created on this single connection, so they all share its
			// state and any transaction on it.
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcInsFuncionParam = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcDelFuncionParam = Motor.CrearCommand(cnBD);
			dcDelFuncionParamTotal = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel);
			dsFuncionTabla = new DataSet();
			// Parámetros para insertar un registro

			dcIns.CommandText = "Insert into Funcion_TCL" +
				"(CodFuncion,Funcion,Tabla,CampoSalida,TipoCampo,Operador,Editable,ValorDefecto,CadenaInvocar) values(" +  
								Motor.CrearParam(dcIns, "CodFuncion") + "," +
								Motor.CrearParam(dcIns, "Funcion") + "," +
								Motor.CrearParam(dcIns, "Tabla") + "," +
								Motor.CrearParam(dcIns, "CampoSalida") + "," +
								Motor.CrearParam(dcIns, "TipoCampo") + "," +
								Motor.CrearParam(dcIns, "Operador") + "," +
								Motor.CrearParam(dcIns, "Editable") + "," +
								Motor.CrearParam(dcIns, "ValorDefecto") + "," +
								Motor.CrearParam(dcIns, "CadenaInvocar") + ")";

			dcInsFuncionParam.CommandText = "Insert into FuncionParam_TCL" +
				" (CodFuncion,NumParam,Campo,Operador,Valor,Especifico)" +
				" values (" +  
				Motor.CrearParam(dcInsFuncionParam, "CodFuncion") + "," +
				Motor.CrearParam(dcInsFuncionParam, "NumParam") + "," +
				Motor.CrearParam(dcInsFuncionParam, "Campo") + "," +
				Motor.CrearParam(dcInsFuncionParam, "Operador") + "," +
				Motor.CrearParam(dcInsFuncionParam, "Valor") + "," +
				Motor.CrearParam(dcInsFuncionParam, "Especifico") + ")";

			// Parámetros para actualizar un registro

			dcUpd.CommandText = "Update Funcion_TCL set " + 
				"Funcion=" + Motor.CrearParam(dcUpd, "Funcion") + "," +
				"Tabla=" + Motor.CrearParam(dcUpd, "Tabla") + "," +
				"CampoSalida=" + Motor.CrearParam(dcUpd, "CampoSalida") + "," +
				"TipoCampo=" + Motor.CrearParam(dcUpd, "TipoCampo") + "," +
				"Operador=" + Motor.CrearParam(dcUpd, "Operador") + "," +
				"Editable=" + Motor.CrearParam(dcUpd, "Editable") + "," +
				"ValorDefecto=" + Motor.CrearParam(dcUpd, "ValorDefecto") + "," +
				"CadenaInvocar=" + Motor.CrearParam(dcUpd, "CadenaInvocar") +
				" where CodFuncion=" + Motor.CrearParam(dcUpd, "CodFuncion");

			// Parámetros para borrar un registro

			dcDel.CommandText = "Delete from Funcion_TCL " + 
				" where CodFuncion=" + Motor.CrearParam(dcDel, "CodFuncion");

			// This removes one parameter, identified by function and number.
			dcDelFuncionParam.CommandText = "Delete From FuncionParam_TCL " + 
				" where " + 
				" CodFuncion=" + Motor.CrearParam(dcDelFuncionParam, "CodFuncion") + 
				" And NumParam=" + Motor.CrearParam(dcDelFuncionParam, "NumParam") ;

			// This removes all parameters of a function. It is separate from dcDel, which deletes
			// only the Funcion_TCL row.
			dcDelFuncionParamTotal.CommandText = "Delete from FuncionParam_TCL " +
				" where CodFuncion=" + Motor.CrearParam(dcDelFuncionParamTotal, "CodFuncion");

			// Parámetros para buscar un registro

			dcSel.CommandText = "Select CodFuncion,Funcion,Tabla,CampoSalida,TipoCampo,Operador,Editable,ValorDefecto,CadenaInvocar from Funcion_TCL " +
				" where CodFuncion=" + Motor.CrearParam(dcSel, "CodFuncion");
		}

		#region "Funciones generadas por Asistente"
		/// <summary>
		/// Función para destruir la clase
		/// </summary>
		/// <param name="disposing">Parámetro de Dispose</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) 
			{
				// Liberar recursos y/o llamar a Dispose de los objetos base

				cnBD.Dispose();
				dsFuncion.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
				dcInsFuncionParam.Dispose();
				dcDelFuncionParam.Dispose();
				dcDelFuncionParamTotal.Dispose();
				dsFuncionTabla.Dispose();
			}
			// The references are cleared even when disposing is false, so the object cannot be
			// used after Dispose.
			cnBD = null;			dsFuncion = null;			dcIns = null;			dcUpd = null;			dcDel = null;			dcSel = null;			dcInsFuncionParam = null;			dcDelFuncionParam = null;			dcDelFuncionParamTotal = null;			dsFuncionTabla = null;
			base.Dispose(disposing);
		}

		#endregion


		/// <summary>		/// Función para insertar registros en la BD		/// </summary>
		/// <param name="CodFuncion">Parámetro para el campo CodFuncion</param>
		/// <param name="Funcion">Parámetro para el campo Funcion</param>
		/// <param name="Tabla">Parámetro para el campo Tabla</param>
		/// <param name="CampoSalida">Parámetro para el campo CampoSalida</param>
		/// <param name="TipoCampo">Parámetro para el campo TipoCampo</param>
		/// <param name="Operador">Parámetro para el campo Operador</param>
		/// <param name="Editable">Parámetro para el campo Editable</param>
		/// <param name="ValorDefecto">Parámetro para el campo ValorDefecto</param>
		/// <param name="CadenaInvocar">Parámetro para el campo CadenaInvocar</param>
        public void Insertar(string CodFuncion, string Funcion, string Tabla, string CampoSalida, string TipoCampo, string Operador, string Editable, object ValorDefecto , object CadenaInvocar)
		{
			// The permission check comes before any parameter is set or any statement runs.
			Motor.Seguridad.Permiso("Funcion", "I");
			//Asigna los parámetros

			Motor.ValorParam(dcIns, "CodFuncion", CodFuncion);
			Motor.ValorParam(dcIns, "Funcion", Funcion);
			Motor.ValorParam(dcIns, "Tabla", Tabla);
			Motor.ValorParam(dcIns, "CampoSalida", CampoSalida);
			Motor.ValorParam(dcIns, "TipoCampo", TipoCampo);
			Motor.ValorParam(dcIns, "Operador", Operador);
			Motor.ValorParam(dcIns, "Editable", Editable);
			Motor.ValorParam(dcIns, "ValorDefecto", ValorDefecto);
			Motor.ValorParam(dcIns, "CadenaInvocar", CadenaInvocar);
			Motor.EjecutarNoQuery(dcIns);
			// The row is reloaded after the insert so that the audit trail records it as stored in
			// Funcion_TCL.
			Seleccionar(CodFuncion, true );
			string jsonDespues = Motor.Auditoria.SerializarJson(dsFuncion.Tables["Funcion_TCL"]);
			Motor.Auditoria.Pista("CL","Funcion", "I", jsonDespues);

		}

        public void InsertarFuncionParam(string CodFuncion, decimal NumParam, string Campo, string Operador, decimal Valor, object Especifico)
        {
            // The audit text is built before the insert, so a null argument throws here and
            // nothing is written. Especifico must not be null even though it is typed as object.
            string jsonDespues = " CodFuncion=" + CodFuncion.ToString() +
								" NumParam=" + NumParam.ToString() +
								" Campo=" + Campo.ToString() +
								" Operador=" + Operador.ToString() +
								" Valor=" + Valor.ToString() +
								" Especifico=" + Especifico.ToString(); 
            Motor.ValorParam(dcInsFuncionParam, "CodFuncion", CodFuncion);
			Motor.ValorParam(dcInsFuncionParam, "NumParam", NumParam);
			Motor.ValorParam(dcInsFuncionParam, "Campo", Campo);
			Motor.ValorParam(dcInsFuncionParam, "Operador", Operador);
			Motor.ValorParam(dcInsFuncionParam, "Valor", Valor);
			Motor.ValorParam(dcInsFuncionParam, "Especifico", Especifico);
			Motor.EjecutarNoQuery(dcInsFuncionParam);
			Motor.Auditoria.Pista("CL","FuncionParam", "I", jsonDespues);

		}

		
		/// <summary>		/// Función para actualizar registros en la BD		/// </summary>
		/// <param name="CodFuncion">Parámetro para el campo CodFuncion</param>
		/// <param name="Funcion">Parámetro para el campo Funcion</param>
		/// <param name="Tabla">Parámetro para el campo Tabla</param>
		/// <param name="CampoSalida">Parámetro para el campo CampoSalida</param>
		/// <param name="TipoCampo">Parámetro para el campo TipoCampo</param>
		/// <param name="Operador">Parámetro para el campo Operador</param>
		/// <param name="Editable">Parámetro para el campo Editable</param>
		/// <param name="ValorDefecto">Parámetro para el campo ValorDefecto</param>
		/// <param name="CadenaInvocar">Parámetro para el campo CadenaInvocar</param>
        public void Actualizar(string CodFuncion, string Funcion, string Tabla, string CampoSalida, string TipoCampo, string Operador, string Editable, object ValorDefecto, object CadenaInvocar)
		{
			Motor.Seguridad.Permiso("Funcion", "U");
			//Asigna los parámetros

			Motor.ValorParam(dcUpd, "CodFuncion", CodFuncion);
			Motor.ValorParam(dcUpd, "Funcion", Funcion);
			Motor.ValorParam(dcUpd, "Tabla", Tabla);
			Motor.ValorParam(dcUpd, "CampoSalida", CampoSalida);
			Motor.ValorParam(dcUpd, "TipoCampo", TipoCampo);
			Motor.ValorParam(dcUpd, "Operador", Operador);
			Motor.ValorParam(dcUpd, "Editable", Editable);
			Motor.ValorParam(dcUpd, "ValorDefecto", ValorDefecto);
			Motor.ValorParam(dcUpd, "CadenaInvocar", CadenaInvocar);
			// The row is read before the update runs so that jsonAntes holds the old values. It is
			// read again afterwards for jsonDespues, and swapping these steps would make both
			// snapshots equal.
			Seleccionar(CodFuncion, true);
			string jsonAntes = Motor.Auditoria.SerializarJson(dsFuncion.Tables["Funcion_TCL"]);
			Motor.EjecutarNoQuery(dcUpd);
			Seleccionar(CodFuncion, true );
			string jsonDespues = Motor.Auditoria.SerializarJson(dsFuncion.Tables["Funcion_TCL"]);
			Motor.Auditoria.Pista("CL","Funcion", "U", jsonDespues, jsonAntes);

		}

		
		/// <summary>		/// Función para seleccionar registros en la BD		/// </summary>
		/// <param name="CodFuncion">Parámetro para el campo CodFuncion</param>
		public void Seleccionar(string CodFuncion)
		{
			// This is the public read: it checks the "S" permission and records the read in the
			// audit trail.
			Motor.Seguridad.Permiso("Funcion", "S");
			//Asigna los parámetros

			Motor.ValorParam(dcSel, "CodFuncion", CodFuncion);
			Motor.CargarDatos(dsFuncion, daDatos, "Funcion_TCL");
			string jsonDespues = Motor.Auditoria.SerializarJson(dsFuncion.Tables["Funcion_TCL"]);
			Motor.Auditoria.Pista("CL","Funcion", "S", jsonDespues);

		}

		/// <summary>
		/// This overload performs no permission check and writes no audit entry. Insertar,
		/// Actualizar and Borrar use it to take their audit snapshots.
		/// </summary>
		public void Seleccionar(string CodFuncion, bool auditoriaConsulta)
		{
			// On Oracle with an active transaction the reload is skipped, so dsFuncion keeps
			// whatever it held before and audit snapshots taken after this call show that older
			// content. All other providers always reload.
			if ((Motor.Certificado.ProveedorBD!=EVROLIN.HG.BD.EnumProveedorBD.OracleClient)||(Motor.Certificado.ProveedorBD==EVROLIN.HG.BD.EnumProveedorBD.OracleClient && !Motor.TransaccionActiva))
			{
				//Asigna los parámetros
				Motor.ValorParam(dcSel, "CodFuncion", CodFuncion);
				Motor.CargarDatos(dsFuncion, daDatos, "Funcion_TCL");
			}
		}

		
		/// <summary>		/// Función para eliminar registros en la BD		/// </summary>
		/// <param name="CodFuncion">Parámetro para el campo CodFuncion</param>
		public void Borrar(string CodFuncion)
		{
			Motor.Seguridad.Permiso("Funcion", "D");
			//Asigna los parámetros

			Motor.ValorParam(dcDel, "CodFuncion", CodFuncion);
			// The row must be captured before the delete, because afterwards there is nothing left
			// to serialize for the audit trail.
			Seleccionar(CodFuncion, true);
			string jsonAntes = Motor.Auditoria.SerializarJson(dsFuncion.Tables["Funcion_TCL"]);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("CL","Funcion", "D", jsonAntes);

		}


 		public void BorrarFuncionParam(string CodFuncion, decimal NumParam)
		{
			// The audit text holds only the key, because the deleted parameter row is not read
			// beforehand.
			string jsonAntes = " CodFuncion=" + CodFuncion.ToString() +
				" NumParam=" + NumParam.ToString(); 
			//Asigna los parámetros
			Motor.ValorParam(dcDelFuncionParam, "CodFuncion", CodFuncion);
			Motor.ValorParam(dcDelFuncionParam, "NumParam", NumParam);
			Motor.EjecutarNoQuery(dcDelFuncionParam);
			Motor.Auditoria.Pista("CL","FuncionParam", "D", jsonAntes);

		}

		public void BorrarFuncionParamTotal(string CodFuncion)
		{
			// One audit entry covers every parameter removed for this function, whatever their
			// number.
			string jsonAntes = " CodFuncion=" + CodFuncion.ToString(); 
			//Asigna los parámetros
			Motor.ValorParam(dcDelFuncionParamTotal, "CodFuncion", CodFuncion);
			Motor.EjecutarNoQuery(dcDelFuncionParamTotal);
			Motor.Auditoria.Pista("CL","FuncionParam", "D", jsonAntes);
		}


		 #region "Funciones de columnas de las tablas especificadas"

		/// <summary>		/// Carga la descripción de los campos de la tabla		/// </summary>
		/// <param name="Tabla">Nombre de la tabla</param>
		public void CargarEsquema(string Tabla)
		{
			sTabla = Tabla;
			// sTabla and sColumnas keep the last table loaded, and the schema goes into the shared
			// dsFuncionTabla.
			sColumnas = (string)Motor.LeerEscalar("Columnas", "TablaMaestra_TH", "Tabla=" + 
				Motor.Sql.Cadena(Tabla), "*" );
			// Carga en el DataSet general
			Motor.CargarEsquemaTabla(dsFuncionTabla, Tabla, sColumnas);
		}

		#endregion 
		/// <summary>
		/// Every condition starts with " AND ", so the caller must append the text to a query that
		/// already has a WHERE clause. An empty argument adds no condition, and a null argument
		/// throws on ToString.
		/// </summary>
		public IDbCommand CargarFiltro(object CodFuncion, object Funcion, object Tabla ) 
		{
			IDbCommand dbCommand = Motor.CrearCommand(cnBD);
			{
				//Filtro por CODFUNCION
				if (CodFuncion.ToString()!="") 
					dbCommand.CommandText = dbCommand.CommandText + " AND CODFUNCION = " + Motor.CrearParam(dbCommand, "CODFUNCION", CodFuncion.ToString()); 
				//Filtro por FUNCION
				if (Funcion.ToString()!="") 
					dbCommand.CommandText = dbCommand.CommandText + " AND " + Motor.Sql.DividirParaLike(Funcion.ToString(),"FUNCION", dbCommand);
				//Filtro por TABLA
				if (Tabla.ToString()!="") 
					dbCommand.CommandText = dbCommand.CommandText + " AND TABLA =" + Motor.CrearParam(dbCommand, "TABLA", Tabla.ToString()); 
				return dbCommand;
			}
		}	

		public decimal CalculaNumParam(string CodFuncion)
		{
			using(IDbCommand dbCommand = Motor.CrearCommand(cnBD)) 
			{
				// Cadena principal
				dbCommand.CommandText = "Select max(NumParam) From FuncionParam_TCL " +  
										" Where CodFuncion = " + Motor.CrearParam(dbCommand, "CodFuncion", CodFuncion);
				// An empty result means the function has no parameters yet, so numbering starts at
				// 1. If the highest NumParam is 3, the next one is 4.
				string resultado = Motor.LeerEscalar(dbCommand, 0).ToString(); 
				if (resultado == "")
					return 0 + 1;
				else
					return decimal.Parse(resultado) + 1;
			}
		}

		public void CargaFuncionParametros(string CodFuncion)
		{
			dcSelFuncionParametros = Motor.CrearCommand(cnBD);
			// The inner join with Dominio_TH on domain 'CLFVP' drops any parameter whose Valor has
			// no matching Codigo. A null Especifico comes back as a single blank.
			dcSelFuncionParametros.CommandText = "Select CodFuncion, NumParam, Campo, Operador, " +
				" Valor, Descripcion ValorParam," + Motor.Sql.SiNulo("Especifico","' '") + " Especifico " +
				" From FuncionParam_TCL FP, Dominio_TH D" + 
				" Where CodFuncion =" + Motor.CrearParam(dcSelFuncionParametros, "CodFuncion", CodFuncion) + " and D.CodDominio = 'CLFVP' and D.Codigo = FP.Valor";
			// A new DataSet is created on every call, so DataSourceFuncionParametros shows only
			// the last function loaded. It stays null until this method has run.
			dsFuncionParametros = new FuncionParamDs();
			daFuncionParametros = Motor.CrearDataAdapter(dcSelFuncionParametros);
			Motor.CargarDatos(dsFuncionParametros, daFuncionParametros, "FuncionParam");
			dcSelFuncionParametros.Dispose();

		}

		/// <summary>
		/// CargaFuncionParametros must be called first.
		/// </summary>
		public DataTable DataSourceFuncionParametros
		{
			get{ return dsFuncionParametros.Tables["FuncionParam"];}
		}

		public DataTable DataSourceFiltro
		{
			get{return dsFiltro.Tables["Filtro"];}
		}

		public DataTable DataSource
		{
			// This holds the row from the most recent Seleccionar. After an Oracle call made
			// inside a transaction, it can be an earlier row.
			get{return dsFuncion.Tables["Funcion_TCL"];}
		}

		public void FuncionParametros()
		{
		}
	}
}
