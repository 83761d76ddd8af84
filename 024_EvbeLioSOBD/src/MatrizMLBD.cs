using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
	/// <summary>
	/// Objeto de BD para la tabla MatrizML_TSS, con llave primaria CodMatriz
	/// </summary>
	public class MatrizMLBD : BaseBD
	{
		//variables globales a la clase, en esta se declaran todos los DataSet, Command y Adaptadores creados
		private MatrizMLDs dsMatriz;
		/// <summary>
		/// All commands are created on the single connection cnBD, so they share it and are
		/// released together in Dispose. dcSelGeneral and dcUpdHistorico get their statement
		/// text inside the methods that use them.
		/// </summary>
		private IDbCommand dcIns, dcInsMatriz, dcUpd, dcUpdHistorico, dcDel, dcDelMatriz, dcSel, dcSelGeneral, dcSelFiltro;
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos, daDatosMatriz, daFiltro;
		public DataSet dsFiltro;

		/// <summary>
		/// Constructor del la clase, instancia el objeto DataSet MatrizMLDs dsMatriz
		/// y crea los objetos IDbCommand y IDbDataAdapter necesarios
		/// </summary>
		/// <param name="MotorBD">Tipo del motor de BD a emplear</param>
		public MatrizMLBD( Motor MotorBD ) : base( MotorBD )
		{
            //crear el DataSet
            dsMatriz = new MatrizMLDs();
			
			//crear los IDbCommand para insertar, actualizar, borrar y seleccionar
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand( cnBD );
			dcInsMatriz = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand( cnBD );
            dcUpdHistorico = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand( cnBD );
			dcDelMatriz = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand( cnBD );
            dcSelGeneral = Motor.CrearCommand(cnBD);
			// daDatos always fills from dcSel, so setting dcSel's CodMatriz value chooses what
			// Seleccionar loads.
			daDatos = Motor.CrearDataAdapter( dcSel );
			// daDatosMatriz fills from dcSelGeneral, whose text is set by CargarRegistros before
			// each load.
			daDatosMatriz = Motor.CrearDataAdapter(dcSelGeneral);
            //crear sentencia SQL de inserción
			dcIns.CommandText = "Insert into MatrizML_TSS(CodMatriz,CodTema,CodJerarquia,FECHAEXPEDICION,NOMBRENORMA,ENTIDADEXPIDIO,ARTICULOS,CUMPLEENTIDAD,COMOCUMPLE,APLICAENTIDAD,EXIGENCIALEGAL,OBSERVACIONES,RESPONSABLEENTIDAD,VIGENTE,OBSERVACIONVIGENTE, CODMATRIZINICIAL, LINK) values(" + Motor.CrearParam( dcIns, "CodMatriz" ) + "," + Motor.CrearParam( dcIns, "CodTema" ) + "," + Motor.CrearParam( dcIns, "CodJerarquia" ) + "," + Motor.CrearParam( dcIns, "FECHAEXPEDICION", DbType.Date, 0 ) + "," + Motor.CrearParam( dcIns, "NOMBRENORMA" ) + "," + Motor.CrearParam( dcIns, "ENTIDADEXPIDIO" ) + "," + Motor.CrearParam( dcIns, "ARTICULOS" ) + "," + Motor.CrearParam( dcIns, "CUMPLEENTIDAD" ) + "," + Motor.CrearParam( dcIns, "COMOCUMPLE" ) + "," + Motor.CrearParam( dcIns, "APLICAENTIDAD" ) + "," + Motor.CrearParam( dcIns, "EXIGENCIALEGAL" ) + "," + Motor.CrearParam( dcIns, "OBSERVACIONES" ) + "," + Motor.CrearParam( dcIns, "RESPONSABLEENTIDAD" ) + "," + Motor.CrearParam( dcIns, "VIGENTE" ) + "," + Motor.CrearParam(dcIns, "OBSERVACIONVIGENTE") + "," + Motor.CrearParam(dcIns, "CODMATRIZINICIAL") + "," + Motor.CrearParam(dcIns, "LINK") + ")";
			// FECHA, ESTADO and USUARIO are filled by InsertarMatriz itself, and
			// FECHAACTUALIZACION is set later by Insertar. FECHAVERIFICA, USUARIOAPROBACION and
			// FECHAVIGENCIA are set later by InsertarVerificarMatriz.
			dcInsMatriz.CommandText = "Insert into MATRIZMLINICIAL_TSS(CODMATRIZ,FECHA, USUARIO, ESTADO, CODEMPRESA) values(" + Motor.CrearParam(dcInsMatriz, "CODMATRIZ") + "," + Motor.CrearParam(dcInsMatriz, "FECHA") + "," + Motor.CrearParam(dcInsMatriz, "USUARIO") + "," + Motor.CrearParam(dcInsMatriz, "ESTADO") + "," + Motor.CrearParam(dcInsMatriz, "CODEMPRESA") + ")";
			//crear sentencia SQL de actualización
			dcUpd.CommandText = "Update MatrizML_TSS set CodTema=" + Motor.CrearParam( dcUpd, "CodTema" ) + ",CodJerarquia=" + Motor.CrearParam( dcUpd, "CodJerarquia" ) + ",FECHAEXPEDICION=" + Motor.CrearParam( dcUpd, "FECHAEXPEDICION" ) + ",NOMBRENORMA=" + Motor.CrearParam( dcUpd, "NOMBRENORMA" ) + ",ENTIDADEXPIDIO=" + Motor.CrearParam( dcUpd, "ENTIDADEXPIDIO" ) + ",ARTICULOS=" + Motor.CrearParam( dcUpd, "ARTICULOS" ) + ",CUMPLEENTIDAD=" + Motor.CrearParam( dcUpd, "CUMPLEENTIDAD" ) + ",COMOCUMPLE=" + Motor.CrearParam( dcUpd, "COMOCUMPLE" ) + ",APLICAENTIDAD=" + Motor.CrearParam( dcUpd, "APLICAENTIDAD" ) + ",EXIGENCIALEGAL=" + Motor.CrearParam( dcUpd, "EXIGENCIALEGAL" ) + ",OBSERVACIONES=" + Motor.CrearParam( dcUpd, "OBSERVACIONES" ) + ",RESPONSABLEENTIDAD=" + Motor.CrearParam( dcUpd, "RESPONSABLEENTIDAD" ) + ",VIGENTE=" + Motor.CrearParam(dcUpd, "VIGENTE") + ",LINK=" + Motor.CrearParam(dcUpd, "LINK") + ",OBSERVACIONVIGENTE=" + Motor.CrearParam(dcUpd, "OBSERVACIONVIGENTE") + " where CodMatriz=" + Motor.CrearParam( dcUpd, "CodMatriz" );
			//crear sentencia SQL de borrado
			dcDel.CommandText = "Delete from MatrizML_TSS  where CodMatriz=" + Motor.CrearParam( dcDel, "CodMatriz" );
			//crear sentencia SQL de borrado
			dcDelMatriz.CommandText = "Delete from MatrizMLInicial_TSS  where CodMatriz=" + Motor.CrearParam(dcDelMatriz, "CodMatriz");
			//crear sentencia SQL de consulta
			dcSel.CommandText = "Select CodMatriz,CodTema,CodJerarquia,FECHAEXPEDICION,NOMBRENORMA,ENTIDADEXPIDIO,ARTICULOS,CUMPLEENTIDAD,COMOCUMPLE,APLICAENTIDAD,EXIGENCIALEGAL,OBSERVACIONES,RESPONSABLEENTIDAD,VIGENTE,OBSERVACIONVIGENTE,LINK from MatrizML_TSS  where CodMatriz=" + Motor.CrearParam( dcSel, "CodMatriz" );
			
		
		}

        /// <summary>
        /// Libera los recursos de BD utilizados, como conexiones y comandos
        /// </summary>
        /// <param name="disposing">True para liberar el objeto de memoria, False en caso contrario</param>
        protected override void Dispose(bool disposing)
        {
            // Owned objects are disposed only when called from Dispose(). The fields are nulled on
            // both paths so later use fails immediately.
            if (disposing)
            {
                cnBD.Dispose();
                dsMatriz.Dispose();
                dcIns.Dispose();
                dcInsMatriz.Dispose();
                dcUpd.Dispose();
                dcUpdHistorico.Dispose();
                dcDel.Dispose();
                dcDelMatriz.Dispose();
                dcSel.Dispose();
                dcSelGeneral.Dispose();
            }
            cnBD = null;
            dsMatriz = null;
            dcIns = null;
            dcInsMatriz = null;
            dcUpd = null;
            dcUpdHistorico = null;
            dcDel = null;
            dcDelMatriz = null;
            dcSel = null;
            dcSelGeneral = null;
            // The base class is released last, after this class's own connection and commands.
            base.Dispose(disposing);
        }
        /// <summary>
        /// Operación para registrar en BD un objeto MatrizML_TSS
		/// </summary>		/// <param name="CodMatriz">Variable CodMatriz</param>		/// <param name="CodTema">Variable CodTema</param>		/// <param name="CodJerarquia">Variable CodJerarquia</param>		/// <param name="FechaExpedicion">Variable FechaExpedicion</param>		/// <param name="NombreNorma">Variable NombreNorma</param>		/// <param name="EntidadExpidio">Variable EntidadExpidio</param>		/// <param name="Articulos">Variable Articulos</param>		/// <param name="CumpleEntidad">Variable CumpleEntidad</param>		/// <param name="ComoCumple">Variable ComoCumple</param>		/// <param name="AplicaEntidad">Variable AplicaEntidad</param>		/// <param name="ExigenciaLegal">Variable ExigenciaLegal</param>		/// <param name="Observaciones">Variable Observaciones</param>		/// <param name="ResponsableEntidad">Variable ResponsableEntidad</param>		/// <param name="CodVigente">Variable CodVigente</param>		/// <param name="ObsVigente">Variable ObsVigente</param>        /// <param name="CodmatrizInicial">Variable CodmatrizInicial</param>        /// <param name="Link">Variable Link</param>
        public void Insertar(decimal CodMatriz, decimal CodTema, decimal CodJerarquia, DateTime FechaExpedicion, string NombreNorma, string EntidadExpidio, string Articulos, string CumpleEntidad, string ComoCumple, string AplicaEntidad, string ExigenciaLegal, string Observaciones, string ResponsableEntidad, string CodVigente, string ObsVigente, string CodmatrizInicial, string Link)
		{
            string sAuditoria;
            // The audit text calls ToString on every string argument, so a null string throws
            // here, before the permission check and before anything is written.
            sAuditoria = " CodMatriz=" + CodMatriz.ToString() + " CodTema=" + CodTema.ToString() + " CodJerarquia=" + CodJerarquia.ToString() + " FechaExpedicion=" + FechaExpedicion.ToString() + " NombreNorma=" + NombreNorma.ToString() + " EntidadExpidio=" + EntidadExpidio.ToString() + " Articulos=" + Articulos.ToString() + " CumpleEntidad=" + CumpleEntidad.ToString() + " ComoCumple=" + ComoCumple.ToString() + " AplicaEntidad=" + AplicaEntidad.ToString() + " ExigenciaLegal=" + ExigenciaLegal.ToString() + " Observaciones=" + Observaciones.ToString() + " ResponsableEntidad=" + ResponsableEntidad.ToString() + " CodVigente=" + CodVigente.ToString() + " ObsVigente=" + ObsVigente.ToString() + " CodMatrizInicial=" + CodmatrizInicial.ToString() + " Link=" + Link.ToString();
			// The permission is checked before any parameter is bound or any statement runs.
			Motor.Seguridad.Permiso("MatrizML", "I");
            Motor.ValorParam( dcIns, "CodMatriz", CodMatriz );             Motor.ValorParam( dcIns, "CodTema", CodTema );             Motor.ValorParam( dcIns, "CodJerarquia", CodJerarquia );             Motor.ValorParam( dcIns, "FechaExpedicion", FechaExpedicion );
            Motor.ValorParam(dcIns, "NombreNorma", NombreNorma);
            Motor.ValorParam(dcIns, "EntidadExpidio", EntidadExpidio);
            Motor.ValorParam(dcIns, "Articulos", Articulos);
            Motor.ValorParam(dcIns, "CumpleEntidad", CumpleEntidad);
            Motor.ValorParam(dcIns, "ComoCumple", ComoCumple);
            Motor.ValorParam(dcIns, "AplicaEntidad", AplicaEntidad);
            Motor.ValorParam(dcIns, "ExigenciaLegal", ExigenciaLegal);
            Motor.ValorParam(dcIns, "Observaciones", Observaciones);
            Motor.ValorParam(dcIns, "ResponsableEntidad", ResponsableEntidad);
            Motor.ValorParam(dcIns, "Vigente", CodVigente);
            Motor.ValorParam(dcIns, "ObservacionVigente", ObsVigente);
            // Links the norm to its matrix version in MATRIZMLINICIAL_TSS. The same value keys the
            // update that follows.
            Motor.ValorParam(dcIns, "CODMATRIZINICIAL", CodmatrizInicial);
            Motor.ValorParam(dcIns, "LINK", Link);
            Motor.EjecutarNoQuery( dcIns );
			// The trail entry is written only after the insert has executed, so an insert that
			// throws leaves no entry.
			Motor.Auditoria.Pista("SO", "MatrizML", "I", sAuditoria);

            //Actualizo la fecha de actualizacion de la matriz inicial
            dcUpdHistorico.Parameters.Clear();
            // After a norm is inserted, the matrix version it belongs to (CodmatrizInicial) gets
            // FECHAACTUALIZACION set to the application clock. The parameters are cleared first
            // because this replaces dcUpdHistorico's text and its parameter list.
            dcUpdHistorico.CommandText = "UPDATE MATRIZMLINICIAL_TSS SET FECHAACTUALIZACION =" + Motor.CrearParam(dcUpdHistorico, "FECHAACTUALIZACION", DateTime.Now) +
                    " WHERE  CODMATRIZ =" + Motor.CrearParam(dcUpdHistorico, "CODMATRIZ", CodmatrizInicial);
            Motor.EjecutarNoQuery(dcUpdHistorico);

		}

        /// <summary>
        /// Operación para registrar en BD un objeto MATRIZMLINICIAL_TSS
        /// </summary>
        /// <param name="CodMatriz">Variable CodMatriz</param>
        /// <param name="Usuario">Variable Usuario</param>
        /// <param name="CodEmpresa">Código de la empresa</param>

        public void InsertarMatriz(decimal CodMatriz, string Usuario, object CodEmpresa)
        {
            string sAuditoria;
            // Only CodMatriz and Usuario go into the trail, and CodEmpresa is not logged. A null
            // Usuario throws before the permission check.
            sAuditoria = " CodMatriz=" + CodMatriz.ToString() + " Usuario=" + Usuario.ToString();
            Motor.Seguridad.Permiso("MATRIZMLINICIAL_TSS", "I");
            Motor.ValorParam(dcInsMatriz, "CODMATRIZ", CodMatriz);
            Motor.ValorParam(dcInsMatriz, "USUARIO", Usuario);
            Motor.ValorParam(dcInsMatriz, "FECHA", DateTime.Now);
            // Every new matrix version starts in state 1. FECHA comes from the application clock,
            // not from the caller.
            Motor.ValorParam(dcInsMatriz, "ESTADO", 1);
            // CodEmpresa is taken as object and bound unchanged.
            Motor.ValorParam(dcInsMatriz, "CODEMPRESA", CodEmpresa);
            Motor.EjecutarNoQuery(dcInsMatriz);
            Motor.Auditoria.Pista("SO", "MATRIZMLINICIAL_TSS", "I", sAuditoria);
        }
        /// <summary>
        /// Operación para actualizar en BD un objeto MatrizML_TSS
		/// </summary>		/// <param name="CodMatriz">Variable CodMatriz</param>		/// <param name="CodTema">Variable CodTema</param>		/// <param name="CodJerarquia">Variable CodJerarquia</param>		/// <param name="FechaExpedicion">Variable FechaExpedicion</param>		/// <param name="NombreNorma">Variable NombreNorma</param>		/// <param name="EntidadExpidio">Variable EntidadExpidio</param>		/// <param name="Articulos">Variable Articulos</param>		/// <param name="CumpleEntidad">Variable CumpleEntidad</param>		/// <param name="ComoCumple">Variable ComoCumple</param>		/// <param name="AplicaEntidad">Variable AplicaEntidad</param>		/// <param name="ExigenciaLegal">Variable ExigenciaLegal</param>		/// <param name="Observaciones">Variable Observaciones</param>		/// <param name="ResponsableEntidad">Variable ResponsableEntidad</param>		/// <param name="CodVigente">Variable CodVigente</param>        /// <param name="ObsVigente">Variable ObsVigente</param>        /// <param name="Link">Variable Link</param>
        public void Actualizar(decimal CodMatriz, decimal CodTema, decimal CodJerarquia, DateTime FechaExpedicion, string NombreNorma, string EntidadExpidio, string Articulos, string CumpleEntidad, string ComoCumple, string AplicaEntidad, string ExigenciaLegal, string Observaciones, string ResponsableEntidad, string CodVigente, string ObsVigente, string Link)
		{
            string sAuditoria;
            sAuditoria = " CodMatriz=" + CodMatriz.ToString() + " CodTema=" + CodTema.ToString() + " CodJerarquia=" + CodJerarquia.ToString() + " FechaExpedicion=" + FechaExpedicion.ToString() + " NombreNorma=" + NombreNorma.ToString() + " EntidadExpidio=" + EntidadExpidio.ToString() + " Articulos=" + Articulos.ToString() + " CumpleEntidad=" + CumpleEntidad.ToString() + " ComoCumple=" + ComoCumple.ToString() + " AplicaEntidad=" + AplicaEntidad.ToString() + " ExigenciaLegal=" + ExigenciaLegal.ToString() + " Observaciones=" + Observaciones.ToString() + " ResponsableEntidad=" + ResponsableEntidad.ToString() + " CodVigente=" + CodVigente.ToString() + " ObsVigente=" + ObsVigente.ToString() + " Link=" + Link.ToString();
			// Same order as Insertar: audit text first, then the permission, then binding and
			// execution.
			Motor.Seguridad.Permiso("MatrizML", "U");
            // CodMatriz is bound to the WHERE key. The other values replace the row's columns.
            Motor.ValorParam( dcUpd, "CodMatriz", CodMatriz );             Motor.ValorParam( dcUpd, "CodTema", CodTema );             Motor.ValorParam( dcUpd, "CodJerarquia", CodJerarquia );             Motor.ValorParam( dcUpd, "FechaExpedicion", FechaExpedicion );
            Motor.ValorParam(dcUpd, "NombreNorma", NombreNorma);
            Motor.ValorParam(dcUpd, "EntidadExpidio", EntidadExpidio);
            Motor.ValorParam(dcUpd, "Articulos", Articulos);
            Motor.ValorParam(dcUpd, "CumpleEntidad", CumpleEntidad);
            Motor.ValorParam(dcUpd, "ComoCumple", ComoCumple);
            Motor.ValorParam(dcUpd, "AplicaEntidad", AplicaEntidad);
            Motor.ValorParam(dcUpd, "ExigenciaLegal", ExigenciaLegal);
            Motor.ValorParam(dcUpd, "Observaciones", Observaciones);
            Motor.ValorParam(dcUpd, "ResponsableEntidad", ResponsableEntidad);
            Motor.ValorParam(dcUpd, "Vigente", CodVigente);
            Motor.ValorParam(dcUpd, "ObservacionVigente", ObsVigente);
            Motor.ValorParam(dcUpd, "LINK", Link);
            Motor.EjecutarNoQuery( dcUpd );
            Motor.Auditoria.Pista( "SO", "MatrizML", "U", sAuditoria );

            //Actualizo la fecha de actualizacion de la matriz inicial
            dcUpdHistorico.Parameters.Clear();
            dcUpdHistorico.CommandText = "UPDATE MATRIZMLINICIAL_TSS SET FECHAACTUALIZACION =" + Motor.CrearParam(dcUpdHistorico, "FECHAACTUALIZACION", DateTime.Now) +
                    " WHERE  CODMATRIZ = (SELECT CODMATRIZINICIAL FROM MatrizML_TSS WHERE CodMatriz =" + Motor.CrearParam(dcUpdHistorico, "CODMATRIZ", CodMatriz) + ")";
            Motor.EjecutarNoQuery(dcUpdHistorico);

		}
		/// <summary>
		/// Operación para obtener de BD los datos del objeto MatrizML_TSS almacenados en el DataSet MatrizMLDs con CodMatriz 
		/// </summary>
		/// <param name="CodMatriz">Variable CodMatriz</param>
		public void Seleccionar(decimal CodMatriz)
		{
			string sAuditoria;
			sAuditoria = " CodMatriz=" + CodMatriz.ToString();
			Motor.Seguridad.Permiso("MatrizML", "S");
            Motor.ValorParam( dcSel, "CodMatriz", CodMatriz );
			// The rows land in dsMatriz under "MatrizML_TSS" and are read back through DataSource.
			Motor.CargarDatos( (DataSet) dsMatriz, daDatos, "MatrizML_TSS" );
			Motor.Auditoria.Pista( "SO", "MatrizML", "S", sAuditoria );
		}
        /// <summary>
        /// Operación para borrar en BD un objeto MatrizML_TSS
		/// </summary>		/// <param name="CodMatriz">Variable CodMatriz</param>
        public void Borrar(decimal CodMatriz)
		{
			string sAuditoria;
			sAuditoria = " CodMatriz=" + CodMatriz.ToString();
			Motor.Seguridad.Permiso("MatrizML", "D");
            Motor.ValorParam( dcDel, "CodMatriz", CodMatriz );
			Motor.EjecutarNoQuery( dcDel );
			Motor.Auditoria.Pista( "SO", "MatrizML", "D", sAuditoria );
		}
        /// <summary>
        /// Operación para borrar en BD un objeto MATRIZMLINICIAL_TSS
        /// </summary>		/// <param name="CodMatriz">Variable CodMatriz</param>
        public void BorrarMatriz(decimal CodMatriz)
        {
            string sAuditoria;
            sAuditoria = " CodMatriz=" + CodMatriz.ToString();
            // The permission key here is "MATRIZMLINICIAL", a different string from the
            // "MATRIZMLINICIAL_TSS" checked by InsertarMatriz, so a role needs both entries to
            // create and delete versions.
            Motor.Seguridad.Permiso("MATRIZMLINICIAL", "D");
            // Removes only the version row in MatrizMLInicial_TSS. Norms in MatrizML_TSS that
            // point to it through CODMATRIZINICIAL are not touched here.
            Motor.ValorParam(dcDelMatriz, "CODMATRIZ", CodMatriz);
            Motor.EjecutarNoQuery(dcDelMatriz);
            Motor.Auditoria.Pista("SO", "MATRIZMLINICIAL", "D", sAuditoria);
        }
        /// <summary>
        /// Operación para validar que el CodMatriz ingresado no tenga norma registrada.
        /// </summary>
        /// <param name="CodMatriz">Código de la matriz.</param>
        public bool ValidaCodMatriz(decimal CodMatriz)
        {
            string sqlSelect = "Select NOMBRENORMA From MatrizML_TSS where CodMatriz=" + CodMatriz.ToString();
            string NombreNorma = (string)Motor.LeerEscalar(sqlSelect, "");
            // True means no norm holds this code yet and it can be used. False means a row with a
            // non-empty NOMBRENORMA already exists.
            if (NombreNorma == "")
                return true;
            else
                return false;
        }
        /// <summary>
        /// Operación para traer el nombre de la Matriz
        /// </summary>
        /// <param name="CodMatriz">Código de la matriz.</param>
        public string Matriz(decimal CodMatriz)
        {
            string sqlSelect = "Select NOMBRENORMA From MatrizML_TSS where CodMatriz=" + CodMatriz.ToString();
            string Matriz = (string)Motor.LeerEscalar(sqlSelect, "");
            return Matriz;
        }
        //Función para el filtro de la matriz
        public IDbCommand CargarFiltro(object Tema, object Jerarquia, object Matriz, object CodMatrizInicial)
        {   
           //se carga el command
            IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD);
            {
                // The text starts empty and each non-empty filter adds a fragment beginning with "
                // AND ", so the result has to be appended to a query that already has a WHERE
                // clause. A filter whose ToString is "" adds nothing. A null filter object throws.
                if (CodMatrizInicial.ToString() != "") dcSelFiltro.CommandText += " AND " + Motor.Sql.DividirParaLike(CodMatrizInicial.ToString(), "CodMatrizInicial", dcSelFiltro);
                if (Tema.ToString() != "") dcSelFiltro.CommandText += " AND " + Motor.Sql.DividirParaLike(Tema.ToString(), "Tema", dcSelFiltro);
                if (Jerarquia.ToString() != "") dcSelFiltro.CommandText += " AND " + Motor.Sql.DividirParaLike(Jerarquia.ToString(), "Jerarquia", dcSelFiltro);
                if (Matriz.ToString() != "") dcSelFiltro.CommandText += " AND " + Motor.Sql.DividirParaLike(Matriz.ToString(), "NombreNorma", dcSelFiltro);
                return dcSelFiltro;
            }
        }//CargarFiltro


        //Función para saber el estado del documento de la matriz
        public string ValidaEstadoMatriz(decimal CodMatriz)
        {
                string sql;
                // Convert.ToString gives "" for null or DBNull, so a missing matrix or an empty
                // ESTADO both come back as "".
                sql = "select t1.ESTADO from MATRIZMLINICIAL_TSS t1 WHERE t1.CODMATRIZ = " + CodMatriz.ToString();
                object oEstado = Motor.LeerEscalar(sql, "");
                string _Estado = System.Convert.ToString(oEstado);
                return _Estado;
        }//ValidaEstadoMatriz


        /// <summary>
        /// Looks for a norm with the same name inside one matrix version, for example during an
        /// import. The result is its CodMatriz, or 0 when no row is found, from the default passed
        /// to LeerEscalar.
        /// </summary>
        public decimal ValidaRegistroImportacion(string Nombre, decimal CodMatriz)
        {
            // Single quotes are doubled so the name stays one SQL string literal. A null name is
            // searched as the empty name.
            string sqlSelect = "Select CodMatriz From MATRIZML_TSS where NombreNorma='" + (Nombre ?? "").Replace("'", "''") + "' AND CodMatrizInicial="+ CodMatriz.ToString();
            decimal oCodMatriz = System.Convert.ToDecimal(Motor.LeerEscalar(sqlSelect, 0));
            return oCodMatriz;
        }

        public IDbCommand CargarFiltroMatriz(object CodEmpresa)
        { 
            IDbCommand dcSel = Motor.CrearCommand(cnBD);
            {
                return dcSel;
            }
        }//CargarFiltroMatriz



        /// <summary>
        /// Operación para obtener la tabla seleccionada
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get
            {
                return (dsFiltro.Tables["Filtro"]);
            }
        }

        /// <summary>
        /// Operación para obtener la tabla seleccionada
        /// </summary>
        public DataTable DataSource
        {
            get
            {
                return (dsMatriz.Tables["MatrizML_TSS"]);
            }
        }

        /// <summary>
        /// Approval workflow for a matrix version. Only state "2" triggers the extra step below;
        /// other states just overwrite this row's ESTADO, FECHAVERIFICA, USUARIOAPROBACION and
        /// FECHAVIGENCIA.
        /// </summary>
        public void InsertarVerificarMatriz(string oCodMatriz, object oUsuario, string oEstado, object oFechaVigencia)
        {
            // Formatting to yyyy-MM-dd and converting back drops the time of day, so FECHAVERIFICA
            // holds midnight of the current day. A call at 14:35 stores 00:00.
            object oFecha = DateTime.Now.ToString("yyyy-MM-dd");
            Motor.Seguridad.Permiso("MATRIZMLINICIAL_TSS ", "U");
            if (oEstado == "2")
            {
                // Every row of this matrix's company that is in state 2 moves to 4. This has to
                // run before this matrix is set to 2, or it would be moved to 4 as well. After the
                // call, at most this matrix holds state 2 within its company.
                dcUpdHistorico.Parameters.Clear();
                dcUpdHistorico.CommandText = "UPDATE MATRIZMLINICIAL_TSS SET ESTADO = 4  WHERE  ESTADO = 2 AND CODEMPRESA = (SELECT CODEMPRESA FROM MATRIZMLINICIAL_TSS WHERE CODMATRIZ =" + Motor.CrearParam(dcUpdHistorico, "CODMATRIZ", oCodMatriz) + ")";
                Motor.EjecutarNoQuery(dcUpdHistorico);
            }


            dcUpdHistorico.Parameters.Clear();
            // The parameter named CODUSUARIO is bound to the USUARIOAPROBACION column.
            dcUpdHistorico.CommandText = "UPDATE MATRIZMLINICIAL_TSS SET ESTADO =" + Motor.CrearParam(dcUpdHistorico, "ESTADO", oEstado) +
                                                    ",FECHAVERIFICA =" + Motor.CrearParam(dcUpdHistorico, "FECHAVERIFICA", Convert.ToDateTime(oFecha)) +
                                                    ",USUARIOAPROBACION =" + Motor.CrearParam(dcUpdHistorico, "CODUSUARIO", oUsuario) +
                                                    ",FECHAVIGENCIA =" + Motor.CrearParam(dcUpdHistorico, "FECHAVIGENCIA", Convert.ToDateTime(oFechaVigencia)) +
                               " WHERE  CODMATRIZ =" + Motor.CrearParam(dcUpdHistorico, "CODMATRIZ", oCodMatriz);
            Motor.EjecutarNoQuery(dcUpdHistorico);

            // oEstado and oUsuario must not be null here. By this point both updates have already
            // run, so a throw leaves them applied with no audit entry.
            string sAuditoria = string.Format("ESTADO ={0}, CODUSUARIO={1}, CODMATRIZ={2}", oEstado.ToString(), oUsuario.ToString(),oCodMatriz.ToString());
            Motor.Auditoria.Pista("SO", "MATRIZMLINICIAL_TSS ", "U", sAuditoria);
           
        }

        /// <summary>
        /// Loads every norm of one matrix version into dsMatriz. The parameter is named CODMATRIZ
        /// but filters the CODMATRIZINICIAL column.
        /// </summary>
        public void CargarRegistros(string oCodMatriz)
        {

			//Seguridad
			Motor.Seguridad.Permiso("MATRIZML_TSS","S");

            //Cargar los encabezados
            dcSelGeneral.Parameters.Clear();
            // The statement text is rebuilt on every call, so the old parameters are cleared first
            // to keep only one bound value.
            dcSelGeneral.CommandText = "SELECT * FROM MATRIZML_TSS" +
                "\r\n                where CODMATRIZINICIAL = " + Motor.CrearParam(dcSelGeneral,"CODMATRIZ",oCodMatriz);
			// DataTableCollection name lookup ignores case when only one table matches, so
			// DataSource also returns these rows.
			Motor.CargarDatos(dsMatriz, daDatosMatriz, "MATRIZML_TSS");


        }

       

    }//MatrizMLBD
}//EvbeLio.SO.BD
