/*
 * Reads and writes rows of ADQUISICIONBIENESOP_TSS, keyed by CODOPCION with TIPO and VALOR
 * columns, through the Motor engine inherited from BaseBD. The constructor opens one connection
 * and prepares parameterized insert, update, delete and select commands on it. Each public write
 * or query follows the same sequence: build an audit text, check the permission letter with
 * Motor.Seguridad, bind parameters, execute, then record the audit trail. Seleccionar fills the
 * typed dataset that DataSource exposes, so it must run before that table holds rows.
 */
namespace EvbeLio.SO.BD
{
   #region Using

   using System;
    using System.Data;
    using EVROLIN.HG.Comun;
   using EVROLIN.HG.BD;

    #endregion

   /// <summary>Clase ControlBienesOpcionBD</summary>
   public class ControlBienesOpcionBD : BaseBD
	{
		/// <summary>
		/// Typed dataset that Seleccionar fills and DataSource reads; it lives as long as this
		/// instance.
		/// </summary>
		private ControlBienesOpcionDs dsControLBienes;
		private IDbCommand dcIns, dcInsDatos, dcUpd, dcDel, dcSel, dcSelFechas, dcSelCC, dcSelGeneral,dcSelFiltro;
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos, daDatosFecha, daDatosCC,daFiltro,daSelGeneral;

		/// <summary>
		/// Callers assign this themselves; DataSourceFiltro reads its "Filtro" table.
		/// </summary>
		public DataSet dsFiltro;
		
		 
		/// <summary>
		/// The connection, dataset and listed commands are disposed only when disposing is true,
		/// but the fields are nulled in both cases, so any later call on this instance throws
		/// NullReferenceException.
		/// </summary>
		protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
				cnBD.Dispose();
				dsControLBienes.Dispose();

                dcIns.Dispose();
                dcInsDatos.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
                dcSelFechas.Dispose();
                dcSelCC.Dispose();
            }
            cnBD = null;
            dsControLBienes = null;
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
		/// Every command shares cnBD, so they all run on the same connection.
		/// </summary>
		public ControlBienesOpcionBD(Motor MotorBD) : base(MotorBD)
		{
			dsControLBienes = new ControlBienesOpcionDs();
			cnBD = Motor.CrearConnection();
            
			dcIns = Motor.CrearCommand(cnBD);
			dcInsDatos = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			dcSelFechas = Motor.CrearCommand(cnBD);
			dcSelCC = Motor.CrearCommand(cnBD);
			dcSelGeneral = Motor.CrearCommand(cnBD);


			daDatos = Motor.CrearDataAdapter(dcSel);
			daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
			daDatosCC = Motor.CrearDataAdapter(dcSelCC);
			daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);

            // CrearParam registers the named parameter on the command and returns its placeholder
            // text, which is spliced into the SQL; values are bound later through ValorParam.
            dcIns.CommandText = "Insert into ADQUISICIONBIENESOP_TSS(CODOPCION, TIPO, VALOR) values (" +
                Motor.CrearParam(dcIns, "CODOPCION") + "," +
				Motor.CrearParam(dcIns, "TIPO") + "," +
				Motor.CrearParam(dcIns, "VALOR") + ")";
            
			dcUpd.CommandText = "Update ADQUISICIONBIENESOP_TSS set " +
				"TIPO=" + Motor.CrearParam(dcUpd, "TIPO") +", "+
				"VALOR=" + Motor.CrearParam(dcUpd, "VALOR") + " "+
                 "where CODOPCION=" + Motor.CrearParam(dcUpd, "CODOPCION");
            
			dcDel.CommandText = "Delete from ADQUISICIONBIENESOP_TSS " +
                " where CODOPCION=" + Motor.CrearParam(dcDel, "CODOPCION");
            
			dcSel.CommandText = "Select CODOPCION, TIPO, VALOR from ADQUISICIONBIENESOP_TSS " +
                " where CODOPCION=" + Motor.CrearParam(dcSel, "CODOPCION");
        }
        
		/// <summary>Insertar registro</summary>
		public void Insertar(
			System.Object CodOpcion,
			System.Object Tipo,
			System.Object Valor)
		{ 
			// Built before the permission check, so a null argument throws NullReferenceException
			// before any database work.
			String Auditoria = " CodOpcion=" + CodOpcion.ToString() 
							+ " Tipo=" + Tipo.ToString() 
							+ " Valor=" + Valor.ToString();
            
			Motor.Seguridad.Permiso("ADQUISICIONBIENESOP_TSS", "I");
			Motor.ValorParam(dcIns, "CODOPCION", CodOpcion);
			Motor.ValorParam(dcIns, "TIPO", Tipo);
			Motor.ValorParam(dcIns, "VALOR", Valor);
			Motor.EjecutarNoQuery(dcIns);
			// Reached only after EjecutarNoQuery returns, so an execution that throws leaves no
			// audit entry.
			Motor.Auditoria.Pista("SO", "ADQUISICIONBIENESOP_TSS", "I", Auditoria);
		}

		/// <summary>Actualizar registro</summary>
		public void Actualizar(
			System.Object CodOpcion,
			System.Object Tipo,
			System.Object Valor)
		{ 
			String Auditoria = " CodOpcion=" + CodOpcion.ToString() 
						+ " Tipo=" + Tipo.ToString() 
						+ " Valor=" + Valor.ToString();

			Motor.Seguridad.Permiso("ADQUISICIONBIENESOP_TSS", "U");
			Motor.ValorParam(dcUpd, "CODOPCION", CodOpcion);
			Motor.ValorParam(dcUpd, "TIPO", Tipo);
			Motor.ValorParam(dcUpd, "VALOR", Valor);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("SO", "ADQUISICIONBIENESOP_TSS", "U", Auditoria);
		}

		/// <summary>Inicia una consulta</summary>
		public void Seleccionar(
			decimal CodOpcion)
		{ 
			String Auditoria = " CodOpcion=" + CodOpcion.ToString();

            Motor.Seguridad.Permiso("ADQUISICIONBIENESOP_TSS", "S");
			Motor.ValorParam(dcSel, "CodOpcion", CodOpcion);
			// Loads the rows matching the bound CODOPCION into the dataset table that DataSource
			// returns.
			Motor.CargarDatos(dsControLBienes, daDatos, "ADQUISICIONBIENESOP_TSS");
			Motor.Auditoria.Pista("SO", "ADQUISICIONBIENESOP_TSS", "S", Auditoria);
		}

		/// <summary>Borra un registro</summary>
		public void Borrar(
            decimal CodOpcion)
		{ 
			String Auditoria = " CodOpcion=" + CodOpcion.ToString() ;
			Motor.Seguridad.Permiso("ADQUISICIONBIENESOP_TSS", "D");
            Motor.ValorParam(dcDel, "CodOpcion", CodOpcion);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("SO", "ADQUISICIONBIENESOP_TSS", "D", Auditoria);
		}

       

        /// <summary>
        /// Returns a new, unexecuted command; the caller owns it and must dispose it.
        /// </summary>
        public IDbCommand CargarFiltro(Object CodOpcion,Object Tipo)
		{
			  IDbCommand dbCommand = Motor.CrearCommand(cnBD);
			{
			    // Empty values add no condition. With CodOpcion "5" and Tipo "", only " AND
			    // CodOpcion = " plus the placeholder is appended.
			    if (!(CodOpcion.ToString() == ""))
			    {
				dbCommand.CommandText = dbCommand.CommandText +
				" AND CodOpcion = " +
				Motor.CrearParam(dbCommand, "CodOpcion", CodOpcion.ToString());
			    }     
                

                // Appended after any CodOpcion clause, so both conditions end up joined by AND.
                if (!(Tipo.ToString() == ""))
                {
                    dbCommand.CommandText = dbCommand.CommandText +
                    " AND Tipo = " +
                    Motor.CrearParam(dbCommand, "Tipo", Tipo.ToString());
                }

			    return dbCommand;
			  }
     	}

        public String Opcion(decimal CodOpcion)
        {
            // The value is written straight into the SQL text, not passed as a parameter.
            String sSql = "Select Valor From ADQUISICIONBIENESOP_TSS where CodOpcion=" + CodOpcion.ToString();
            // The scalar result is cast to String and returned unchanged.
            String sValor = (String)Motor.LeerEscalar(sSql, "");
            return sValor;
        }

       	public DataTable DataSourceFiltro
		{
			// Returns null if dsFiltro has no table named "Filtro".
			get {return dsFiltro.Tables["Filtro"];}
		}

		public DataTable DataSource
		{
			// Holds only the rows from the last Seleccionar call.
			get {return dsControLBienes.Tables["ADQUISICIONBIENESOP_TSS"];}
		}

		 
    }
}
