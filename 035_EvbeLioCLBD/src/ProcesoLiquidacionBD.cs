namespace EvbeLio.CL.BD
{
	using System;
	using System.Data;
    using EVROLIN.HG.BD;

	/// <Clase="ProcesoLiquidacionBD">
	/// <Resumen>
	/// Esta Clase contiene toda la funcionalidad básica para crear objetos con la tabla de proceso de liquidación con el fin de liberar un número de usuario
	/// </Resumen>
    /// </Clase>

	public class ProcesoLiquidacionBD : BaseBD
    {	
		private ProcesoLiquidacionDs dsProcesoLiquidacion;
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;
        private IDbCommand dcSelFiltro;

        private IDbDataAdapter daFiltro;
        private ProcesoLiquidacionFltDs dsFiltro;
		/// <Funcion="ProcesoLiquidacionBD">
		/// <Resumen>
		/// Constructor de la Clase
		/// </Resumen>
		/// <Recibe>
		///		MotorBD	Objeto de la Clase <see cref="EVROLIN.HG.BD.Motor"/>
		///	</Recibe>
		/// <Retorna>
        /// 	La referencia a la Clase
		/// </Retorna>
		/// </Funcion> 	
		public ProcesoLiquidacionBD(EVROLIN.HG.BD.Motor MotorBD) : base (MotorBD)
		{
			// All four commands share one connection. The select command feeds daDatos, which
			// Seleccionar uses to fill the dataset.
			dsProcesoLiquidacion = new ProcesoLiquidacionDs();
			dsFiltro = new ProcesoLiquidacionFltDs();

			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(this.cnBD);
			dcUpd = Motor.CrearCommand(this.cnBD);
			dcDel = Motor.CrearCommand(this.cnBD);
			dcSel = Motor.CrearCommand(this.cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel);

			// Each placeholder is created once here. ValorParam later sets it by the same name, so
			// the names here and in the methods must match exactly.
			dcIns.CommandText = "Insert into ProcesoLiquidacion_TCL(CodNomina,Nomina,Estado,Publicar,Mensaje, FECHAPAGOEMBARGOSDJ) values(" + Motor.CrearParam(dcIns, "CodNomina") + "," + Motor.CrearParam(dcIns, "Nomina") + "," + Motor.CrearParam(dcIns, "Estado") + "," + Motor.CrearParam(dcIns, "Publicar") + "," + Motor.CrearParam(dcIns, "Mensaje")  + "," + Motor.CrearParam(dcIns, "FechaPagoEmbargosDJ") + ")";
			dcUpd.CommandText = "Update ProcesoLiquidacion_TCL set Nomina=" + Motor.CrearParam(dcUpd, "Nomina") + ",Estado=" + Motor.CrearParam(dcUpd, "Estado") + ",Publicar=" + Motor.CrearParam(dcUpd, "Publicar") + ",Mensaje=" + Motor.CrearParam(dcUpd, "Mensaje") + ",FechaPagoEmbargosDJ=" + Motor.CrearParam(dcUpd, "FechaPagoEmbargosDJ") + " where CodNomina=" + Motor.CrearParam(dcUpd, "CodNomina");
			dcDel.CommandText = "Delete from ProcesoLiquidacion_TCL  where CodNomina=" + Motor.CrearParam(dcDel, "CodNomina");
			dcSel.CommandText = "Select CodNomina,Nomina,Estado,Publicar,Mensaje, FECHAPAGOEMBARGOSDJ from ProcesoLiquidacion_TCL  where CodNomina=" + Motor.CrearParam(dcSel, "CodNomina");
		}

		/// <Funcion="Dispose">
		/// <Resumen>
		/// Destructor
		/// </Resumen>
		/// <Recibe>
		///		disposing	Indica si se debe liberar
		///	</Recibe>
		/// <Retorna>
		/// </Retorna>
		/// </Funcion> 	
		protected override void   Dispose(bool disposing)
		{
			// Managed members are disposed only when disposing is true. The fields are set to null
			// in both cases.
			if (disposing)
			{
				cnBD.Dispose();
				dsProcesoLiquidacion.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			cnBD = null;
			dsProcesoLiquidacion = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;

			base.Dispose(disposing);
		}

		/// <Funcion="Insertar">
		/// <Resumen>
		/// Ingresar un Nuevo Registro a la Tabla ProcesoLiquidacion_TCL
		/// </Resumen>
		/// <Recibe>
		///		CodNomina Codigo de la Nomina a Procesar
		///		Nomina Descripción del la nomina a procesar
		///		Estado Estado actual de la liberación del rango
		///		Publicar si los desprendibles se publican o no
		///		Mensaje Descripción de algún mensaje que salga pura_vida
		///	</Recibe>
		/// <Retorna>N</Retorna>
		/// </Funcion> 	
		public void Insertar(string CodNomina, string Nomina, string Estado, string Publicar, object Mensaje)
		{
			// The audit text is built first, so a null argument throws on ToString() before the
			// permission check and before anything is written. The payment date is never part of
			// the audit text.
			string   sPista = " CodNomina="   + CodNomina.ToString() 
			                + " Nomina="      + Nomina.ToString()
			                + " Estado="      + Estado.ToString()
			                + " Publicar="    + Publicar.ToString()
			                + " Mensaje="     + Mensaje.ToString()
			                ;
			// The audit entry is written only after the statement has run. If the insert fails, no
			// audit entry is recorded.
			Motor.Seguridad.Permiso("ProcesoLiquidacion", "I");	// Segurdad

			Motor.ValorParam(dcIns, "CodNomina", CodNomina);
			Motor.ValorParam(dcIns, "Nomina", Nomina);
			Motor.ValorParam(dcIns, "Estado", Estado);
			Motor.ValorParam(dcIns, "Publicar", Publicar);
			Motor.ValorParam(dcIns, "Mensaje", Mensaje);
			// This overload always stores a null payment date.
			Motor.ValorParam(dcIns, "FechaPagoEmbargosDJ", DBNull.Value);
			Motor.EjecutarNoQuery(dcIns);

			Motor.Auditoria.Pista("CL", "ProcesoLiquidacion", "I", sPista);		// Auditoria
		}

        /// <summary>
        /// Same as the five-argument Insertar, except that the payment date is stored as passed.
        /// </summary>
        public void Insertar(string CodNomina, string Nomina, string Estado, string Publicar, object Mensaje, object fechaPagoEmbargosDJ)
        {
            string sPista = " CodNomina=" + CodNomina.ToString()
                          + " Nomina=" + Nomina.ToString()
                          + " Estado=" + Estado.ToString()
                          + " Publicar=" + Publicar.ToString()
                          + " Mensaje=" + Mensaje.ToString()
                          ;
            Motor.Seguridad.Permiso("ProcesoLiquidacion", "I");	// Segurdad

            Motor.ValorParam(dcIns, "CodNomina", CodNomina);
            Motor.ValorParam(dcIns, "Nomina", Nomina);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "Publicar", Publicar);
            Motor.ValorParam(dcIns, "Mensaje", Mensaje);
            Motor.ValorParam(dcIns, "FechaPagoEmbargosDJ", fechaPagoEmbargosDJ);
            Motor.EjecutarNoQuery(dcIns);

            Motor.Auditoria.Pista("CL", "ProcesoLiquidacion", "I", sPista);		// Auditoria
        }

		/// <Funcion="Actualizar">
		/// <Resumen>
		/// Actualizar un Registro de la Tabla ProcesoLiquidacion_TCL
		/// </Resumen>
		/// <Recibe>
		///		CodNomina Codigo de la Nomina a Procesar
		///		Nomina Descripción del la nomina a procesar
		///		Estado Estado actual de la liberación del rango
		///		Publicar si los desprendibles se publican o no
		///		Mensaje Descripción de algún mensaje que salga pura_vida
		///	</Recibe>
		/// <Retorna>N</Retorna>
		/// </Funcion> 	
		public void Actualizar(string CodNomina, string Nomina, string Estado, string Publicar, object Mensaje)
		{
			string   sPista = " CodNomina="   + CodNomina.ToString() 
			                + " Nomina="      + Nomina.ToString()
			                + " Estado="      + Estado.ToString()
			                + " Publicar="    + Publicar.ToString()
			                + " Mensaje="     + Mensaje.ToString()
			                ;
			Motor.Seguridad.Permiso("ProcesoLiquidacion", "U");	// Segurdad

			Motor.ValorParam(dcUpd, "CodNomina", CodNomina);
			Motor.ValorParam(dcUpd, "Nomina", Nomina);
			Motor.ValorParam(dcUpd, "Estado", Estado);
			Motor.ValorParam(dcUpd, "Publicar", Publicar);
			Motor.ValorParam(dcUpd, "Mensaje", Mensaje);
			// This overload writes DBNull to FechaPagoEmbargosDJ, so an update through it clears
			// any payment date already stored on the row.
			Motor.ValorParam(dcUpd, "FechaPagoEmbargosDJ", DBNull.Value);
			Motor.EjecutarNoQuery(dcUpd);

			Motor.Auditoria.Pista("CL", "ProcesoLiquidacion", "U", sPista);		// Auditoria
		}

        /// <summary>
        /// Same as the five-argument Actualizar, except that it writes the given payment date.
        /// </summary>
        public void Actualizar(string CodNomina, string Nomina, string Estado, string Publicar, object Mensaje, object fechaPagoEmbargosDJ)
        {
            string sPista = " CodNomina=" + CodNomina.ToString()
                          + " Nomina=" + Nomina.ToString()
                          + " Estado=" + Estado.ToString()
                          + " Publicar=" + Publicar.ToString()
                          + " Mensaje=" + Mensaje.ToString()
                          ;
            Motor.Seguridad.Permiso("ProcesoLiquidacion", "U");	// Segurdad

            Motor.ValorParam(dcUpd, "CodNomina", CodNomina);
            Motor.ValorParam(dcUpd, "Nomina", Nomina);
            Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "Publicar", Publicar);
            Motor.ValorParam(dcUpd, "Mensaje", Mensaje);
            Motor.ValorParam(dcUpd, "FechaPagoEmbargosDJ", fechaPagoEmbargosDJ);
            Motor.EjecutarNoQuery(dcUpd);

            Motor.Auditoria.Pista("CL", "ProcesoLiquidacion", "U", sPista);		// Auditoria
        }

		/// <Funcion="ActualizarEstado">
		/// <Resumen>
		/// Actualizar el estado del proceso
		/// </Resumen>
		/// <Recibe>
		///		CodNomina Codigo de la Nomina a Procesar
		///		Estado Nuevo estado del proceso
		///	</Recibe>
		/// <Retorna>N</Retorna>
		/// </Funcion> 	
		public void ActualizarEstado(string CodNomina, string Estado)
		{
			string sPista = " CodNomina=" + CodNomina.ToString() + " Estado=" + Estado.ToString();
			Motor.Seguridad.Permiso("ProcesoLiquidacion", "U");
			// A separate command is used here, not the shared update, so only Estado changes and
			// every other column keeps its value. The local dcUpd hides the field of the same
			// name.
			using (IDbCommand dcUpd = Motor.CrearCommand(cnBD))
			{
				dcUpd.CommandText = "Update ProcesoLiquidacion_TCL set Estado=" + Motor.Sql.Cadena(Estado) + " where CodNomina=" + Motor.Sql.Cadena(CodNomina);
				Motor.EjecutarNoQuery(dcUpd);
				Motor.Auditoria.Pista("CL", "ProcesoLiquidacion", "U", sPista);
			}
		}

		/// <Funcion="Seleccionar">
		/// <Resumen>
		/// Seleccionar el Registro de ProcesoLiquidacion requerido
		/// </Resumen>
		/// <Recibe>
		///		CodNomina Codigo de la Nomina a Procesar
		///	</Recibe>
		/// <Retorna>
		///		Referencia al Objeto del Conjunto de datos ProcesoLiquidacionDs con el Registro Seleccionado
		/// </Retorna>
		/// </Funcion>
		public void Seleccionar(string CodNomina)
		{
			string sPista = " CodNomina=" + CodNomina.ToString() ;
			Motor.Seguridad.Permiso("ProcesoLiquidacion", "S");	// Segurdad

			Motor.ValorParam(dcSel, "CodNomina", CodNomina);
			// The row loads into the ProcesoLiquidacion_TCL table of dsProcesoLiquidacion and is
			// read back through DataSource.
			Motor.CargarDatos(dsProcesoLiquidacion, daDatos, "ProcesoLiquidacion_TCL");

			Motor.Auditoria.Pista("CL", "ProcesoLiquidacion", "S", sPista);		// Auditoria
		}

		/// <Funcion="Borrar">
		/// <Resumen>
		/// Borrar el Registro de ProcesoLiquidacion requerido
		/// </Resumen>
		/// <Recibe>
		///		CodNomina Codigo de la Nomina a Procesar
		///	</Recibe>
		/// <Retorna>N</Retorna>
		/// </Funcion>
		public void Borrar(string CodNomina)
		{
			string sPista = " CodNomina=" + CodNomina.ToString() ;
			Motor.Seguridad.Permiso("ProcesoLiquidacion", "D");	// Segurdad

			Motor.ValorParam(dcDel, "CodNomina", CodNomina);
			Motor.EjecutarNoQuery(dcDel);

			Motor.Auditoria.Pista("CL", "ProcesoLiquidacion", "D", "", sPista);		// Auditoria
		}

        public string ObtenerEstadoProceso(string sCodNomina)
        {
	        using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "Select Estado from ProcesoLiquidacion_TCL where CodNomina=" + Motor.Sql.Cadena(sCodNomina);
                // When CodNomina has no row, the result is the single-space fallback, not null.
                string sEstado = Motor.LeerEscalar(dc, " ").ToString();
                return sEstado;
            }
        }

		/// <Propiedad="DataSource">
		/// <Resumen>
		/// Tabla en Memoria
		/// </Resumen>
		/// </Propiedad> 	
		public DataTable DataSource
		{
			get { return dsProcesoLiquidacion.Tables["ProcesoLiquidacion_TCL"]; }
		}

		/// <Funcion="CargarFiltro">
		/// <Resumen>
		/// Generar el comando para el filtro de la tabla
		/// </Resumen>
		/// <Recibe>
		///		CodNomina CodNomina de ProcesoLiquidacion
		///		Nomina Nomina de ProcesoLiquidacion
		///	</Recibe>
		/// <Retorna>
		///		Comando con sentencia Where
		/// </Retorna>
		/// </Funcion> 	
		public IDbCommand CargarFiltro(object CodNomina, object Nomina)
		{
			IDbCommand dc = Motor.CrearCommand(this.cnBD);
			{
				if (CodNomina.ToString() != "")
					dc.CommandText = dc.CommandText + " AND " + Motor.Sql.DividirParaLike(CodNomina.ToString(), "CODNOMINA", dc);

				if (Nomina.ToString() != "")
					dc.CommandText = dc.CommandText + " AND " + Motor.Sql.DividirParaLike(Nomina.ToString(), "NOMINA", dc);

				return dc;
			}
		}

		/// <Propiedad="DataSourceFiltro">
		/// <Resumen>
		/// Tabla en Memoria
		/// </Resumen>
		/// </Propiedad> 	
		public DataTable DataSourceFiltro
		{
			get { return dsFiltro.Tables["Filtro"]; }
		}

         
        public DataTable CargarEmails(string CodNomina)
        {
	        using (IDbCommand dcSel = Motor.CrearCommand(cnBD))
            {
                // Returns one row per vinculación on the run, with the EMAIL column second.
                // EnviarCorreo reads the address by position (ItemArray[1]), so the column order
                // must stay as written. Inner joins leave out vinculaciones that have no employee.
                dcSel.CommandText = "SELECT LB.NUMVINCULACION, E.EMAIL FROM LIQUIDACIONBASE_TCL LB, VINCULACION_TPP V, EMPLEADO_TPP E WHERE  V.CODEMPLEADO = E.CODEMPLEADO AND V.NUMVINCULACION = LB.NUMVINCULACION AND LB.CODNOMINA= " +
                                    Motor.CrearParam(dcSel, "CodNomina", CodNomina);

                DataTable dtInformacion = new DataTable();
                Motor.CargarDatos(dtInformacion, dcSel);
                return dtInformacion;
            }
        }

        public void EnviarCorreo(string CodNomina)
        {
            string sMailOrigen = "";
            string sAsunto = "";
            string sPlantillaCuerpo = "";
            string sFormato = "";

            sAsunto = Motor.LeerEscalar("ASUNTO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA='CLCONNOMI'", "").ToString();
            sPlantillaCuerpo = Motor.LeerEscalar("PLANTILLACUERPO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA='CLCONNOMI'", "").ToString();
            sFormato = Motor.LeerEscalar("FORMATO", "CORREOPLANTILLA_TH", "CODCORREOPLANTILLA='CLCONNOMI'", "").ToString();

            // The config 1061 value and the entity are joined with no separator. For example,
            // "portal/" and "E01" give "portal/E01", so any separator must already be in the
            // stored value.
            sPlantillaCuerpo = sPlantillaCuerpo.Replace("<sURL>", Motor.LeerConfiguracion(1061, "").ToString() + Motor.Certificado.Entidad);
            sPlantillaCuerpo = sPlantillaCuerpo.Replace("<sResponsable>", Motor.LeerConfiguracion(1062, "").ToString());
            // The placeholders are replaced once, before the loop, so every recipient gets the
            // same subject and body.
            sPlantillaCuerpo = sPlantillaCuerpo.Replace("<sNomina>", Motor.LeerEscalar("Nomina", "PROCESOLIQUIDACION_TCL", "CodNomina=" + Motor.Sql.Cadena(CodNomina), "").ToString());

            // Only "S" counts as published. A run with no row reads as "N", so no mail is queued
            // for it.
            bool bEnviarPublicar = Motor.LeerEscalar("Publicar", "PROCESOLIQUIDACION_TCL", "CODNOMINA=" + Motor.Sql.Cadena(CodNomina), "N").ToString() == "S";

            DataTable dtEmails = CargarEmails(CodNomina);
            foreach (DataRow drInformacion in dtEmails.Rows)
            {
                // Rows with a null email are skipped. When the run is not published, the loop
                // still runs but inserts nothing.
                if (!drInformacion.IsNull("Email") & bEnviarPublicar)
                {            
                    // Each mail takes a new id from the global "Correo" sequence, and a CorreoBD
                    // is opened and disposed for each recipient.
                    using (CorreoBD correo = new CorreoBD(Motor))
                    correo.InsertarCorreo((decimal)Motor.ValorSecuenciaGlobal("Correo"), drInformacion.ItemArray[1].ToString(), sAsunto, sPlantillaCuerpo, sFormato);
                }
            }
        }

        public string ExisteOtroProceso(string sCodNomina, string año,string mes)
        {
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                // Finds another run in the same period by code prefix. año and mes are joined as
                // given, so mes must have the same width as in the codes: "3" does not match codes
                // written with "03". The current code is excluded.
                dc.CommandText = "Select Estado from ProcesoLiquidacion_TCL where CodNomina Like " + Motor.Sql.Cadena(año + mes+ "%") + " and CodNomina != " + Motor.Sql.Cadena(sCodNomina);
                // When no other run matches, the single-space fallback comes back instead of a
                // state.
                string sEstado = Motor.LeerEscalar(dc, " ").ToString();
                return sEstado;
            }
        }

    }

	/// <Clase="ProcesoLiquidacionPeriodoLsSel">
	/// <Resumen>
	/// Esta Clase contiene todo lo necesario para las listas de selección a partir de la tabla ProcesoLiquidacionPeriodo
    /// </Resumen>
    /// </Clase>
	public class ProcesoLiquidacionPeriodoLsSel : LsSel
	{
		/// <Funcion="ProcesoLiquidacionPeriodoLsSel">
		/// <Resumen>
		/// Constructor de la Clase
		/// </Resumen>
		/// <Recibe>
		///		MotorBD Objeto de la Clase<see cref="EVROLIN.HG.BD.Motor"/>
		///		AgregarItemTodo
		///	</Recibe>
		/// <Retorna>
        /// 	La referencia a la clase
		/// </Retorna>
		/// </Funcion> 	
		public ProcesoLiquidacionPeriodoLsSel(EVROLIN.HG.BD.Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "ProcesoLiquidacionPeriodo_VICL", "Periodo", "Periodo", false)
		{
			base.AgregarItemTodo = AgregarItemTodo;
			// The list is sorted on its first column, descending.
			ColsOrden = " 1 desc";
		}
	}
}
