/*
 * Provides data access for pre-pension records kept per employee in Prepension_TBS, and for the
 * requirement rows in PrepensionRequisito_TBS linked to them. PrepensionBD prepares its
 * parameterized insert, update, delete and select commands once, in the constructor, on a single
 * shared connection. Each public operation then fills those parameters, checks the caller's
 * permission, runs the command and writes an audit trail entry. Read results land in DataSet
 * tables exposed as properties. The small LsSel subclasses at the end only pick the view and the
 * key and display columns for lookup lists of types, requirements and states.
 */
using System;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.BS.BD
{

	public class PrepensionBD : BaseBD
	{
		/// <summary>
		/// Holds the Prepension_TBS table filled by Seleccionar and the Candidatos table filled by
		/// CargarCandidatos; both are read back through the DataSource and CandidatosDataTable
		/// properties.
		/// </summary>
		private PrepensionDs dsPrepension;
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
        private IDbCommand dcDelRequisito;
		private IDbCommand dcSel;
		/// <summary>
		/// One connection shared by every command built here, including the ones made later in
		/// CargarFiltro and CargarCandidatos.
		/// </summary>
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;
		private IDbCommand dcSelFiltro;
		private IDbDataAdapter daFiltro;
		private PrepensionFltDs dsFiltro;
        private IDbCommand dcInsRequisito;
 
		public PrepensionBD(Motor MotorBD):base(MotorBD)
		{

			dsPrepension = new PrepensionDs();
			dsFiltro = new PrepensionFltDs();
 
			// CrearParam returns the placeholder text that is put into each SQL string, and later
			// ValorParam calls find the parameter by the same name, so the names in both places
			// must match exactly.
			cnBD = Motor.CrearConnection();

			dcIns = Motor.CrearCommand(cnBD);
            dcInsRequisito = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
            dcDelRequisito = Motor.CrearCommand(cnBD);
 			dcSel = Motor.CrearCommand(cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel);
 
			dcIns.CommandText = "Insert into Prepension_TBS(" +
				"CodEmpleado,FechaSolicitud,CodPensionTipo,CodPrepensionEstado,FechaEstado," +
				"FechaAprobacion,Obs) values(" +
				 Motor.CrearParam( dcIns, "CodEmpleado") + "," +
				 Motor.CrearParam( dcIns, "FechaSolicitud", DbType.Date) + "," +
				 Motor.CrearParam( dcIns, "CodPensionTipo") + "," +
				 Motor.CrearParam( dcIns, "CodPrepensionEstado") + "," +
				 Motor.CrearParam( dcIns, "FechaEstado", DbType.Date) + "," +
				 Motor.CrearParam( dcIns, "FechaAprobacion", DbType.Date) + "," +
				 Motor.CrearParam( dcIns, "Obs") + ")";


			dcUpd.CommandText = "Update Prepension_TBS set " + 
						"FechaSolicitud=" + Motor.CrearParam( dcUpd, "FechaSolicitud", DbType.Date) + "," + 
						"CodPensionTipo=" + Motor.CrearParam( dcUpd, "CodPensionTipo") + "," + 
						"CodPrepensionEstado=" + Motor.CrearParam( dcUpd, "CodPrepensionEstado") + "," + 
						"FechaEstado=" + Motor.CrearParam( dcUpd, "FechaEstado", DbType.Date) + "," + 
						"FechaAprobacion=" + Motor.CrearParam( dcUpd, "FechaAprobacion", DbType.Date) + "," + 
						"Obs=" + Motor.CrearParam( dcUpd, "Obs") + 
						" where CodEmpleado=" + Motor.CrearParam( dcUpd, "CodEmpleado");
                
			dcDel.CommandText = "Delete from Prepension_TBS " +
				" where CodEmpleado=" + Motor.CrearParam( dcDel, "CodEmpleado");
 
			dcSel.CommandText = "Select CodEmpleado,FechaSolicitud,CodPensionTipo,CodPrepensionEstado,FechaEstado,FechaAprobacion,Obs " +
				"from Prepension_TBS " +
				" where CodEmpleado=" + Motor.CrearParam( dcSel, "CodEmpleado");


            dcInsRequisito.CommandText = "Insert into PrepensionRequisito_TBS(" +
                "CodEmpleado,CodPensionTipo,CodPensionRequisito) values(" +
                Motor.CrearParam(dcInsRequisito, "CodEmpleado") + "," +
                Motor.CrearParam(dcInsRequisito, "CodPensionTipo") + "," +
                Motor.CrearParam(dcInsRequisito, "CodPensionRequisito")  + ")";
            
            dcDelRequisito.CommandText = "Delete from PrepensionRequisito_TBS " +
                " where CodEmpleado=" + Motor.CrearParam(dcDelRequisito, "CodEmpleado");

		}

        /// <summary>
        /// Managed objects are disposed only when disposing is true; the fields are set to null in
        /// both cases before the base class is given its turn.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsPrepension.Dispose();
                dcIns.Dispose();
                dcInsRequisito.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcDelRequisito.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsPrepension = null;
            dcIns = null;
            dcInsRequisito = null;
            dcUpd = null;
            dcDelRequisito = null;
            dcSel = null;
            base.Dispose(disposing);
        }
 
		public void Insertar(Decimal CodEmpleado,DateTime FechaSolicitud,Decimal CodPensionTipo,Decimal CodPrepensionEstado,DateTime FechaEstado,object FechaAprobacion,object Obs)
		{
            // The audit text is built first, from the raw arguments, so it records the values
            // exactly as passed in.
            string TextoAudit = " CodEmpleado=" + CodEmpleado.ToString() + " FechaSolicitud=" + FechaSolicitud.ToString() + " CodPensionTipo=" + CodPensionTipo.ToString() + " CodPrepensionEstado=" + CodPrepensionEstado.ToString() + " FechaEstado=" + FechaEstado.ToString() + " FechaAprobacion=" + FechaAprobacion.ToString() + " Obs=" + Obs.ToString();
                
			// The permission check runs before any parameter is set or SQL is executed, and the
			// audit entry is written only after EjecutarNoQuery returns.
			Motor.Seguridad.Permiso("Prepension", "I");
			Motor.ValorParam( dcIns, "CodEmpleado", CodEmpleado);
			Motor.ValorParam( dcIns, "FechaSolicitud", FechaSolicitud);
			Motor.ValorParam( dcIns, "CodPensionTipo", CodPensionTipo);
			Motor.ValorParam( dcIns, "CodPrepensionEstado", CodPrepensionEstado);
			Motor.ValorParam( dcIns, "FechaEstado", FechaEstado);
			// FechaAprobacion and Obs are typed as object so the caller can pass a value other
			// than a DateTime or string for these two columns.
			Motor.ValorParam( dcIns, "FechaAprobacion", FechaAprobacion);
			Motor.ValorParam( dcIns, "Obs", Obs);

			Motor.EjecutarNoQuery(dcIns);

			Motor.Auditoria.Pista("BS","Prepension","I",TextoAudit);
		}

        public void InsertarRequisito(Decimal CodEmpleado, Decimal CodPensionTipo, Decimal CodPensionRequisito)
        {
            string TextoAudit = " CodEmpleado=" + CodEmpleado.ToString() +  " CodPensionTipo=" + CodPensionTipo.ToString() + " CodPensionRequisito=" + CodPensionRequisito.ToString() ;

            // Requirement rows use their own permission and audit name, PrepensionRequisito,
            // instead of Prepension.
            Motor.Seguridad.Permiso("PrepensionRequisito", "I");
            Motor.ValorParam(dcInsRequisito, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcInsRequisito, "CodPensionTipo", CodPensionTipo);
            Motor.ValorParam(dcInsRequisito, "CodPensionRequisito", CodPensionRequisito);
            
            Motor.EjecutarNoQuery(dcInsRequisito);

            Motor.Auditoria.Pista("BS", "PrepensionRequisito", "I", TextoAudit);
        }

		
		public void Actualizar(Decimal CodEmpleado,DateTime FechaSolicitud,Decimal CodPensionTipo,Decimal CodPrepensionEstado,DateTime FechaEstado,object FechaAprobacion,object Obs)
		{

            string TextoAudit = " CodEmpleado=" + CodEmpleado.ToString() + " FechaSolicitud=" + FechaSolicitud.ToString() + " CodPensionTipo=" + CodPensionTipo.ToString() + " CodPrepensionEstado=" + CodPrepensionEstado.ToString() + " FechaEstado=" + FechaEstado.ToString() + " FechaAprobacion=" + FechaAprobacion.ToString() + " Obs=" + Obs.ToString();
                
            Motor.Seguridad.Permiso("Prepension", "U");
			Motor.ValorParam( dcUpd, "CodEmpleado", CodEmpleado);
			Motor.ValorParam( dcUpd, "FechaSolicitud", FechaSolicitud);
			Motor.ValorParam( dcUpd, "CodPensionTipo", CodPensionTipo);
			Motor.ValorParam( dcUpd, "CodPrepensionEstado", CodPrepensionEstado);
			Motor.ValorParam( dcUpd, "FechaEstado", FechaEstado);
			Motor.ValorParam( dcUpd, "FechaAprobacion", FechaAprobacion);
			Motor.ValorParam( dcUpd, "Obs", Obs);

			Motor.EjecutarNoQuery(dcUpd);

			Motor.Auditoria.Pista("BS","Prepension","U",TextoAudit);
		}
 
		public void Seleccionar(Decimal CodEmpleado)
		{
			//<summary> Lee la Tabla Prepension_TBS y la guarda en dsPrepension</summary>

            String TextoAudit = " CodEmpleado=" + CodEmpleado.ToString();
                
			Motor.Seguridad.Permiso("Prepension", "S");
			Motor.ValorParam( dcSel, "CodEmpleado", CodEmpleado);
			// Loads the rows returned by dcSel, through daDatos, into the Prepension_TBS table of
			// dsPrepension; callers read them with DataSource.
			Motor.CargarDatos(dsPrepension,daDatos,"Prepension_TBS");

			Motor.Auditoria.Pista("BS","Prepension","S", TextoAudit);
		}
 
		public void Borrar(Decimal CodEmpleado)
		{
			String TextoAudit = " CodEmpleado=" + CodEmpleado.ToString();
                
			Motor.Seguridad.Permiso("Prepension", "D");
			Motor.ValorParam( dcDel, "CodEmpleado", CodEmpleado);
			Motor.EjecutarNoQuery(dcDel);

			Motor.Auditoria.Pista("BS","Prepension","D",TextoAudit);
		}

        public void BorrarRequisito(Decimal CodEmpleado)
		{
			String TextoAudit = " CodEmpleado=" + CodEmpleado.ToString();
                
			Motor.Seguridad.Permiso("PrepensionRequisito", "D");
			Motor.ValorParam( dcDelRequisito , "CodEmpleado", CodEmpleado);
			Motor.EjecutarNoQuery(dcDelRequisito);

			Motor.Auditoria.Pista("BS","PrepensionRequisito","D",TextoAudit);
		}
 
		/// <summary>
		/// Returns the table filled by the most recent Seleccionar call.
		/// </summary>
		public DataTable DataSource
		{
			get{return dsPrepension.Tables["Prepension_TBS"];}
		}
 
		/// <summary>
		/// Builds a new command on the shared connection whose text holds only filter conditions,
		/// each starting with " AND ", with no SELECT or WHERE of its own. Criteria are added only
		/// when given: 0 for the numeric codes and an empty string for Desde or Hasta mean "no
		/// condition". For example, CodEmpleado 15, Desde "" and Hasta "" yield a single " AND
		/// CODEMPLEADO=" clause with one parameter.
		/// </summary>
		public IDbCommand CargarFiltro(Decimal  CodEmpleado, Object  Desde, Object  Hasta, Decimal  CodPensionTipo, Decimal  CodPrepensionEstado)
		{
			IDbCommand dcSql = Motor.CrearCommand(cnBD);
			{	
				if(CodEmpleado.ToString()!="0") dcSql.CommandText += " AND CODEMPLEADO=" + Motor.CrearParam( dcSql, "CODEMPLEADO", CodEmpleado.ToString());
				// Both date bounds compare the truncated FECHASOLICITUD, so the range is inclusive
				// of whole days; the text is parsed with Fecha.ParseFecha before being bound.
				if(Desde.ToString()!="") dcSql.CommandText += " AND " + Motor.Sql.TruncDate("FECHASOLICITUD") + " >=" + Motor.CrearParam( dcSql, "DESDE", EVROLIN.HG.Comun.Fecha.ParseFecha(Desde.ToString()));
				if(Hasta.ToString()!="") dcSql.CommandText += " AND " + Motor.Sql.TruncDate("FECHASOLICITUD")	+ "<=" + Motor.CrearParam( dcSql, "HASTA", EVROLIN.HG.Comun.Fecha.ParseFecha(Hasta.ToString()));
				if(CodPensionTipo.ToString()!="0") dcSql.CommandText += " AND CODPENSIONTIPO= " + Motor.CrearParam( dcSql, "CODPENSIONTIPO", CodPensionTipo.ToString());
				if(CodPrepensionEstado.ToString()!="0") dcSql.CommandText += " AND CODPREPENSIONESTADO= " + Motor.CrearParam( dcSql, "CODPREPENSIONESTADO", CodPrepensionEstado.ToString());
 
				return dcSql;
			}
		}

        /// <summary>
        /// Returns the RequisitosPorDefecto value of the pension type exactly as LeerEscalar gives
        /// it, leaving interpretation to the caller.
        /// </summary>
        public Object RequisitosPorDefecto(Decimal CodPensionTipo)
        {
            String Ssql = "Select RequisitosPorDefecto from PensionTipo_TH " +
                "where CodPensionTipo = " + CodPensionTipo.ToString();
        
            return Motor.LeerEscalar(Ssql);

        }

        /// <summary>
        /// Counts the employee's rows and turns the scalar into an int through its string form; a
        /// count of 0 gives false, and any other count, such as 1, gives true.
        /// </summary>
        public bool Existe(Decimal CodEmpleado)
        {
            String Ssql = "Select count(*) from Prepension_TBS where CodEmpleado = "
                + CodEmpleado.ToString();

            int resultado = int.Parse(Motor.LeerEscalar(Ssql).ToString());

            return resultado != 0;
        }


        /// <summary>
        /// Loads into the Candidatos table the employees whose payroll liquidation carries the
        /// PREPENSION concept, for the given payroll whose process has state 'H', together with the
        /// liquidated Valor. Rows are matched to employees through the shared NumVinculacion.
        /// </summary>
        public void CargarCandidatos(String CodNomina) 
        {
            using (IDbCommand Cmd = Motor.CrearCommand(cnBD)) 
            {
                Cmd.CommandText = "Select V.CodEmpleado,Valor From Liquidacion_TCL L,"
                    + "Vinculacion_TPP V, ProcesoLiquidacion_tcl PL "
                    + "where L.CodNomina=PL.CodNomina and L.NumVinculacion = V.Numvinculacion "
                    + "and L.CodConcepto = 'PREPENSION' AND PL.CodNomina ="
                    + Motor.CrearParam(Cmd,"CodNomina") + " and PL.Estado = 'H'" ;

                Motor.ValorParam(Cmd,"CodNomina",CodNomina);
                
                // The command is disposed by the using block once the data has been copied into
                // the typed table.
                Motor.CargarDatos(CandidatosDataTable,Cmd,false);
            }
        }

        /// <summary>
        /// The cast expects the dsPrepension table named Candidatos to be the typed
        /// CandidatosDataTable.
        /// </summary>
        public PrepensionDs.CandidatosDataTable CandidatosDataTable 
        {
            get 
            {
                return (PrepensionDs.CandidatosDataTable)dsPrepension.Tables["Candidatos"];
            }
        }

 
        /// <summary>
        /// Exposes the Filtro table of dsFiltro.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get{return dsFiltro.Tables["Filtro"];}
        }

	}

    
    /// <summary>
    /// A lookup list over the PrepensionTipo_VIBS view, with CodPensionTipo as key and PensionTipo
    /// as display text.
    /// </summary>
    public class PrepensionTipoLsSel : LsSel
    {
        public PrepensionTipoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "PrepensionTipo_VIBS", "CodPensionTipo", "PensionTipo", false)
        {
            // AgregarItemTodo is set after the base constructor has run, from the caller's
            // argument.
            this.AgregarItemTodo = AgregarItemTodo;

        }
    }


    /// <summary>
    /// A lookup list over the PrepensionRequisito_VIBS view, with CodPensionRequisito as key and
    /// PensionRequisito as display text.
    /// </summary>
    public class PrepensionRequisitoLsSel : LsSel
    {
        public PrepensionRequisitoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "PrepensionRequisito_VIBS", "CodPensionRequisito", "PensionRequisito", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }


    /// <summary>
    /// A lookup list read directly from the PrepensionEstado_TBS table, with CodPrepensionEstado as
    /// key and PrepensionEstado as display text.
    /// </summary>
    public class PrepensionEstadoLsSel : LsSel
    {
        public PrepensionEstadoLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "PrepensionEstado_TBS", "CodPrepensionEstado", "PrepensionEstado", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }

    
}
