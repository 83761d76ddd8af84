using System;
using System.Data;
using EVROLIN.HG.BD;
namespace EvbeLio.ED.BD
{
	///<summary>
	/// Datos para la tabla EvaluacionEmpleadoAtributo
	/// &lt;leyenda&gt;Datos para la tabla EvaluacionEmpleadoAtributo&lt;/leyenda&gt;
	///</summary>

	public class EvaluacionEmpleadoAtributoBD : BaseBD
	{
        #region Declaraciones

        /// <summary>
        /// Dataset que contiene la información de la tabla EvaluacionEmpleadoAtributo
        /// </summary>
        private EvaluacionEmpleadoAtributoDs dsEvaluacionEmpleadoAtributo;
		
		/// <summary>
        /// Comando SQL que inserta registros en la tabla EvaluacionEmpleadoAtributo
		/// </summary>
		private IDbCommand dcIns;
		
		/// <summary>
        /// Comando SQL que actualiza registros en la tabla EvaluacionEmpleadoAtributo
		/// </summary>
		private IDbCommand dcUpd;
		
		/// <summary>
        /// Comando SQL que borra registros en la tabla EvaluacionEmpleadoAtributo
		/// </summary>
		private IDbCommand dcDel;
		
		/// <summary>
        /// Comando SQL que selecciona registros en la tabla EvaluacionEmpleadoAtributo
		/// </summary>
		private IDbCommand dcSel;
		
		/// <summary>
        /// Conexión de la base de datos
		/// </summary>
		private IDbConnection cnBD;
		
		/// <summary>
        /// DataAdapter que expone el comando SQL 
		/// </summary>
		private IDbDataAdapter daDatos;


        // Filtro
        private IDbCommand dcSelFiltro;
        private IDbDataAdapter daFiltro;
        private EvaluacionEmpleadoAtributoFltDs dsFiltro;
        #endregion

        #region Constructor
        /// <summary>
        /// Crear instancia de los comandos SQL para la inserción, actualización, borrado, selección y conexión a la BD
        /// &lt;leyenda&gt;Crear instancia de los comandos SQL para la inserción, actualización, borrado, selección y conexión a la BD&lt;/leyenda&gt;
        /// </summary>
        ///<param name="MotorBD">
        /// Motor de base de datos, &lt;Seealso cref="Motor" /&gt;
        ///</param>
        public EvaluacionEmpleadoAtributoBD(Motor MotorBD) : base(MotorBD)
        {
            // One dataset is created per instance and reused by every call to Seleccionar.
            dsEvaluacionEmpleadoAtributo = new EvaluacionEmpleadoAtributoDs();

            // One connection is shared by the insert, update, delete, select and filter commands.
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            // The adapter wraps dcSel, so the parameter values set in Seleccionar are the ones it
            // fills with.
            daDatos = Motor.CrearDataAdapter(dcSel);
            // The parameter names created here must match the names used later in ValorParam, or
            // the values would not bind. Insert is the only command that writes CodAtributoTipo.
            dcIns.CommandText = "Insert into EvaluacionEmpleadoAtributo_TED(CodEvaluacion,CodEmpleado,Secuencia,CodAtributo,CodAtributoTipo,Puntaje,Calificacion)"
                + " values(" + Motor.CrearParam(dcIns, "CodEvaluacion") + "," + Motor.CrearParam(dcIns, "CodEmpleado") + "," + Motor.CrearParam(dcIns, "Secuencia") + "," + Motor.CrearParam(dcIns, "CodAtributo") + "," + Motor.CrearParam(dcIns, "CodAtributoTipo") + "," + Motor.CrearParam(dcIns, "Puntaje") + "," + Motor.CrearParam(dcIns, "Calificacion") + ")";
            // Only Puntaje and Calificacion can change. CodAtributoTipo keeps its inserted value,
            // and the four key columns CodEvaluacion, CodEmpleado, Secuencia and CodAtributo
            // locate the row.
            dcUpd.CommandText = "Update EvaluacionEmpleadoAtributo_TED set Puntaje=" + Motor.CrearParam(dcUpd, "Puntaje") + ",Calificacion=" + Motor.CrearParam(dcUpd, "Calificacion") + " where CodEvaluacion=" + Motor.CrearParam(dcUpd, "CodEvaluacion") + " And CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") + " And Secuencia=" + Motor.CrearParam(dcUpd, "Secuencia") + " And CodAtributo=" + Motor.CrearParam(dcUpd, "CodAtributo") + "";
            dcDel.CommandText = "Delete from EvaluacionEmpleadoAtributo_TED "
                + " where CodEvaluacion=" + Motor.CrearParam(dcDel, "CodEvaluacion") + " And CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado") + " And Secuencia=" + Motor.CrearParam(dcDel, "Secuencia") + " And CodAtributo=" + Motor.CrearParam(dcDel, "CodAtributo") + "";
            dcSel.CommandText = "Select CodEvaluacion,CodEmpleado,Secuencia,CodAtributo,CodAtributoTipo,Puntaje,Calificacion from EvaluacionEmpleadoAtributo_TED "
                + " where CodEvaluacion=" + Motor.CrearParam(dcSel, "CodEvaluacion") + " And CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado") + " And Secuencia=" + Motor.CrearParam(dcSel, "Secuencia") + " And CodAtributo=" + Motor.CrearParam(dcSel, "CodAtributo") + "";
        }
        #endregion
        #region Dispose
		///<summary>
        /// Liberar recursos del objeto EvaluacionEmpleadoAtributoBD
		/// &lt;leyenda&gt;Liberar recursos del objeto EvaluacionEmpleadoAtributoBD&lt;/leyenda&gt;
		///</summary>
		///<param name="disposing">
		/// Desechar recursos si disposing=true, &lt;Seealso cref="Boolean"/&gt;
		///</param>
        protected override void Dispose(bool disposing)
        {
            // Commands, connection and dataset are disposed only when disposing is true. The
            // fields are set to null either way.
            if (disposing)
            {
                cnBD.Dispose();
                dsEvaluacionEmpleadoAtributo.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsEvaluacionEmpleadoAtributo = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }
        #endregion
        #region Métodos
        /// <summary>
        /// Insertar nuevos registros en la tabla EvaluacionEmpleadoAtributo
        /// &lt;leyenda&gt;Insertar nuevos registros en la tabla EvaluacionEmpleadoAtributo&lt;/leyenda&gt;
        /// </summary>
        /// <param name="CodEvaluacion">
        /// Elemento CodEvaluacion de Decimal
        ///</param>
        /// <param name="CodEmpleado">
        /// Elemento CodEmpleado de Decimal
        ///</param>
        /// <param name="Secuencia">
        /// Elemento Secuencia de Decimal
        ///</param>
        /// <param name="CodAtributo">
        /// Elemento CodAtributo de Decimal
        ///</param>
        /// <param name="CodAtributoTipo">
        /// Elemento CodAtributoTipo de Decimal
        ///</param>
        /// <param name="Puntaje">
        /// Elemento Puntaje de Decimal
        ///</param>
        /// <param name="Calificacion">
        /// Elemento Calificacion de Decimal
        ///</param>
        public void Insertar(decimal CodEvaluacion,decimal CodEmpleado,decimal Secuencia,decimal CodAtributo,decimal CodAtributoTipo,decimal Puntaje,decimal Calificacion)
		{
			// The audit text is built from the raw arguments before anything runs. For example, 3,
			// 15, 1, 8, 2, 90 and 4 give " CodEvaluacion=3 CodEmpleado=15 Secuencia=1
			// CodAtributo=8 CodAtributoTipo=2 Puntaje=90 Calificacion=4".
			string sPista = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " CodAtributo=" + CodAtributo.ToString() + " CodAtributoTipo=" + CodAtributoTipo.ToString() + " Puntaje=" + Puntaje.ToString() + " Calificacion=" + Calificacion.ToString() + "";
			// Both permission checks run before any parameter is set or the command runs, so the
			// insert happens only after the table-level and employee-level checks return.
			Motor.Seguridad.Permiso("EvaluacionEmpleadoAtributo", "I");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcIns, "CodEvaluacion", (object)CodEvaluacion);
            Motor.ValorParam(dcIns, "CodEmpleado", (object)CodEmpleado);
            Motor.ValorParam(dcIns, "Secuencia", (object)Secuencia);
            Motor.ValorParam(dcIns, "CodAtributo", (object)CodAtributo);
            Motor.ValorParam(dcIns, "CodAtributoTipo", (object)CodAtributoTipo);
            Motor.ValorParam(dcIns, "Puntaje", (object)Puntaje);
            Motor.ValorParam(dcIns, "Calificacion", (object)Calificacion);

            Motor.EjecutarNoQuery(dcIns);
            // The audit is written only after EjecutarNoQuery returns, so a failed insert leaves
            // no insert trail. It is keyed on the employee.
            Motor.Auditoria.Pista(CodEmpleado,"ED", "EvaluacionEmpleadoAtributo", "I", sPista);
		}
		///<summary>
		/// Actualizar registros en la tabla EvaluacionEmpleadoAtributo
		/// &lt;leyenda&gt;Actualizar registros en la tabla EvaluacionEmpleadoAtributo&lt;/leyenda&gt;
		///</summary>
		///<param name="CodEvaluacion">
		/// Elemento CodEvaluacion de Decimal
		///</param>
		///<param name="CodEmpleado">
		/// Elemento CodEmpleado de Decimal
		///</param>
		///<param name="Secuencia">
		/// Elemento Secuencia de Decimal
		///</param>
		///<param name="CodAtributo">
		/// Elemento CodAtributo de Decimal
		///</param>
		///<param name="Puntaje">
		/// Elemento Puntaje de Decimal
		///</param>
		///<param name="Calificacion">
		/// Elemento Calificacion de Decimal
		///</param>
        public void Actualizar(decimal CodEvaluacion,decimal CodEmpleado,decimal Secuencia,decimal CodAtributo,decimal Puntaje,decimal Calificacion)
		{
			string sPista = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " CodAtributo=" + CodAtributo.ToString() + " Puntaje=" + Puntaje.ToString() + " Calificacion=" + Calificacion.ToString() + "";
			Motor.Seguridad.Permiso("EvaluacionEmpleadoAtributo", "U");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcUpd, "CodEvaluacion", (object)CodEvaluacion);
            Motor.ValorParam(dcUpd, "CodEmpleado", (object)CodEmpleado);
            Motor.ValorParam(dcUpd, "Secuencia", (object)Secuencia);
            Motor.ValorParam(dcUpd, "CodAtributo", (object)CodAtributo);
            Motor.ValorParam(dcUpd, "Puntaje", (object)Puntaje);
            Motor.ValorParam(dcUpd, "Calificacion", (object)Calificacion);

            // The affected-row count is not inspected, so the audit below is written even when no
            // row matched the key.
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista(CodEmpleado,"ED", "EvaluacionEmpleadoAtributo", "U", sPista);
		}
		///<summary>
		/// Selecciona un registro en la tabla EvaluacionEmpleadoAtributo
		/// &lt;leyenda&gt;Seleccionar un registro en la tabla EvaluacionEmpleadoAtributo&lt;/leyenda&gt;
		///</summary>
		///<param name="CodEvaluacion">
		/// Elemento CodEvaluacion de Decimal
		///</param>
		///<param name="CodEmpleado">
		/// Elemento CodEmpleado de Decimal
		///</param>
		///<param name="Secuencia">
		/// Elemento Secuencia de Decimal
		///</param>
		///<param name="CodAtributo">
		/// Elemento CodAtributo de Decimal
		///</param>
        public void Seleccionar(decimal CodEvaluacion,decimal CodEmpleado,decimal Secuencia,decimal CodAtributo)
		{
			string sPista = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " CodAtributo=" + CodAtributo.ToString() + "";
			Motor.Seguridad.Permiso("EvaluacionEmpleadoAtributo", "S");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcSel, "CodEvaluacion", (object)CodEvaluacion);
            Motor.ValorParam(dcSel, "CodEmpleado", (object)CodEmpleado);
            Motor.ValorParam(dcSel, "Secuencia", (object)Secuencia);
            Motor.ValorParam(dcSel, "CodAtributo", (object)CodAtributo);
            // The table name must match the one DataSource reads.
            Motor.CargarDatos(dsEvaluacionEmpleadoAtributo, daDatos, "EvaluacionEmpleadoAtributo_TED");
            Motor.Auditoria.Pista(CodEvaluacion, "ED", "EvaluacionEmpleadoAtributo", "S", sPista);
		}
		///<summary>
		/// Borrar registros en la tabla EvaluacionEmpleadoAtributo
		/// &lt;leyenda&gt;Borrar registros en la tabla EvaluacionEmpleadoAtributo&lt;/leyenda&gt;
		///</summary>
		///<param name="CodEvaluacion">
		/// Elemento CodEvaluacion de Decimal
		///</param>
		///<param name="CodEmpleado">
		/// Elemento CodEmpleado de Decimal
		///</param>
		///<param name="Secuencia">
		/// Elemento Secuencia de Decimal
		///</param>
		///<param name="CodAtributo">
		/// Elemento CodAtributo de Decimal
		///</param>
        public void Borrar(decimal CodEvaluacion,decimal CodEmpleado,decimal Secuencia,decimal CodAtributo)
		{
			string sPista = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " CodAtributo=" + CodAtributo.ToString() + "";
			Motor.Seguridad.Permiso("EvaluacionEmpleadoAtributo", "D");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcDel, "CodEvaluacion", (object)CodEvaluacion);
            Motor.ValorParam(dcDel, "CodEmpleado", (object)CodEmpleado);
            Motor.ValorParam(dcDel, "Secuencia", (object)Secuencia);
            Motor.ValorParam(dcDel, "CodAtributo", (object)CodAtributo);

            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista(CodEmpleado,"ED", "EvaluacionEmpleadoAtributo", "D", sPista);
		}

        /// <summary>
        /// Origen de datos generado por el método Seleccionar, &lt;Seealso cref="EvaluacionEmpleadoAtributoDs"/&gt;
        /// </summary>
        public DataTable DataSource
        {
            // Returns the table that Seleccionar fills in the shared dataset.
            get { return dsEvaluacionEmpleadoAtributo.Tables["EvaluacionEmpleadoAtributo_TED"]; }
        }

        //<summary>
        // Metodo que se encarga de realizar la consulta de la tabla EvaluacionEmpleadoAtributo
        //</summary>
        //<param name="CodEvaluacion">
        //Parámetro CodEvaluacion de Entidad para filtrar datos
        //</param>
        //<param name="CodEmpleado">
        //Parámetro CodEmpleado de Entidad para filtrar datos
        //</param>
        //<param name="Secuencia">
        //Parámetro Secuencia de Entidad para filtrar datos
        //</param>
        public void CargarFiltro(Object CodEvaluacion, Object CodEmpleado, Object Secuencia)
        {
            Motor.Seguridad.Permiso("EvaluacionEmpleadoAtributo", "S");
            // Columnas Base de datos
            string sSQLCols = "Select CodEvaluacion, CodEmpleado, A.Secuencia, A.CodAtributo, AtributoTipo, Atributo, Puntaje, Calificacion";
            // Comando Direct SQL 
            string sSQLFrom = " From EvaluacionEmpleadoAtributo_TED A, Atributo_TEO B, AtributoTipo_TEO C"
           + " Where A.CodAtributo=B.CodAtributo and A.CodAtributoTipo=C.CodAtributoTipo";

            // sSQLFrom already ends in a Where clause that joins the three tables, so each filter
            // is added as another "and" condition.
            string sSQLWhere = "";
            string sSQLAnd = " and ";
            // An argument whose text is empty adds no filter, and with all three empty every
            // joined row is listed. A null argument fails on ToString. For example, CodEvaluacion
            // 5 with the other two empty appends " and A.CodEvaluacion=" plus Motor.Sql.Numero's
            // rendering of "5".
            if (CodEvaluacion.ToString() != "")
            {
                sSQLWhere = sSQLWhere + sSQLAnd + "A.CodEvaluacion=" +Motor.Sql.Numero(CodEvaluacion.ToString());
                sSQLAnd = " And ";
            }
            if (CodEmpleado.ToString() != "")
            {
                sSQLWhere = sSQLWhere + sSQLAnd + "A.CodEmpleado=" +Motor.Sql.Numero(CodEmpleado.ToString());
                sSQLAnd = " And ";
            }
            if (Secuencia.ToString() != "")
            {
                sSQLWhere = sSQLWhere + sSQLAnd + "A.Secuencia=" +Motor.Sql.Numero(Secuencia.ToString());
                sSQLAnd = " And ";
            }
           
            // Each call creates a new command, dataset and adapter, which replace the previous
            // ones in the fields.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new EvaluacionEmpleadoAtributoFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            dcSelFiltro.CommandText = sSQLCols + sSQLFrom + sSQLWhere;

            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro");

            // DataSourceFiltro reads dsFiltro after this method returns, so the field itself is
            // left assigned.
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }
		///<summary>
		/// Origen de datos generado por el método CargarFiltro, &lt;Seealso cref="EvaluacionEmpleadoAtributoFltDs"/&gt;
		/// &lt;leyenda&gt;Origen de datos generado por el método CargarFiltro, &lt;Seealso cref="EvaluacionEmpleadoAtributoFltDs"/&gt;&lt;/leyenda&gt;
		///</summary>
        public DataTable DataSourceFiltro
        {
            // dsFiltro is null until CargarFiltro has run, so reading this earlier throws.
            get { return dsFiltro.Tables["Filtro"]; }
        }
        /// <summary>
        /// Returns true when AtributosCargo_VIED lists this attribute and attribute type for either
        /// of the two job codes given.
        /// </summary>
        public bool ExisteCompetenciaEmpleadoCargueMasivo(decimal dCodAtributoTipo, string sCodCargo, string sCodCargoEmpresa, decimal dCodAtributo) 
        {
            IDbCommand dcSelFiltroCompetenciaEmpleado;
            Int32 iResultadoConsulta = 0;
            using (dcSelFiltroCompetenciaEmpleado = Motor.CrearCommand(cnBD)) {
                dcSelFiltroCompetenciaEmpleado.CommandText = "SELECT Count(*) "
                                                             + " FROM AtributosCargo_VIED "
                                                             + " WHERE CodAtributoTipo = " + Motor.CrearParam(dcSelFiltroCompetenciaEmpleado, "CodAtributoTipo", dCodAtributoTipo)
                                                             + " and (CodCargo = " + Motor.CrearParam(dcSelFiltroCompetenciaEmpleado, "CodCargo", sCodCargo) + " or CodCargo = " + Motor.CrearParam(dcSelFiltroCompetenciaEmpleado, "CodCargoEmpresa", sCodCargoEmpresa) + " ) "
                                                             + " And CodAtributo = " + Motor.CrearParam(dcSelFiltroCompetenciaEmpleado, "CodAtributo", dCodAtributo);
                // The count is parsed from its text, so any integer type the provider returns is
                // accepted.
                iResultadoConsulta = Int32.Parse(Motor.LeerEscalar(dcSelFiltroCompetenciaEmpleado, 0).ToString());
                                                                    
            }
            // Any nonzero count, including a count above 1 from both job codes matching, gives
            // true.
            return iResultadoConsulta != 0 ? true : false;
        }

        /// <summary>
        /// Retorna informacion de EvaluacionEmpleadoElemento  para un empleado en especifico.
        /// </summary>
        public bool ExisteEvaluacionEmpleadoElemento(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodAtributo)
        {

            // Counts the element rows that hang from this attribute score, matched on the same
            // four key columns. The values go into the text through Motor.Sql.Numero rather than
            // as parameters.
            string sSql = "Select count(codelemento) from EvaluacionEmpleadoElemento_TED "
                          + "where codevaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString())
                          + " and codempleado=" + Motor.Sql.Numero(CodEmpleado.ToString())
                          + " and secuencia=" + Motor.Sql.Numero(Secuencia.ToString())
                          + " and codatributo=" + Motor.Sql.Numero(CodAtributo.ToString());

            // Parsed from text so the count's provider type does not matter. A count of 0 gives
            // false.
            decimal iConteo = decimal.Parse(Motor.LeerEscalar(sSql, 0).ToString());

            if (iConteo > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Borrar en Cascada registros para la tabla EvaluacionEmpleado
        /// </summary>
        /// <param name="CodEvaluacion">
        /// Elemento CodEvaluacion de Decimal
        ///</param>
        /// <param name="CodEmpleado">
        /// Elemento CodEmpleado de Decimal
        ///</param>
        /// <param name="Secuencia">
        /// Elemento Secuencia de Decimal
        ///</param>
        /// <param name="CodAtributo">
        /// Elemento CodAtributo de Decimal
        ///</param>
        public void BorrarEnCascada(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, decimal CodAtributo)
        {
            // The join requires the attribute row itself to exist. If it is missing, no element
            // codes are returned and nothing is deleted. Only element rows are deleted here, and
            // the attribute row stays in place.
            string sSql = "select eee.codelemento from evaluacionempleadoatributo_ted eea,evaluacionempleadoelemento_ted eee where eee.codevaluacion=eea.codevaluacion"
                          + " and eee.codempleado=eea.codempleado and eee.secuencia=eea.secuencia and eee.codatributo=eea.codatributo"
                          + " and eea.codevaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString())
                          + " and eea.codempleado=" + Motor.Sql.Numero(CodEmpleado.ToString())
                          + " and eea.secuencia=" + Motor.Sql.Numero(Secuencia.ToString())
                          + " and eea.codatributo=" + Motor.Sql.Numero(CodAtributo.ToString());
                          
            decimal dCodElemento = 0;
            // A separate connection is used because the reader keeps this one busy while the
            // deletes go through the element data object.
            using (IDbConnection cn = Motor.CrearConnection())
            {
                cn.Open();

                using (IDbCommand cmd = Motor.CrearCommand(cn))
                {
                    cmd.CommandText = sSql;

                    using (IDataReader dr = cmd.ExecuteReader())
                    {
                        // One element data object is reused for every element row and is disposed
                        // after the loop.
                        using (EvaluacionEmpleadoElementoBD oEvaluacionEmpleadoElementoBD = new EvaluacionEmpleadoElementoBD(Motor))
                        {
                            while (dr.Read())
                            {
                                // Each element code is parsed from its text and deleted under the
                                // same four-part key.
                                dCodElemento = decimal.Parse(dr.GetValue(0).ToString());
                                oEvaluacionEmpleadoElementoBD.Borrar(CodEvaluacion, CodEmpleado, Secuencia, CodAtributo, dCodElemento);
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
