/*
 * Maintains employee observations in ObsEmpleado_TPP and records payroll novelties in Novedad55.
 * The constructor prepares insert, update, delete and select commands on one connection, with a
 * data adapter over the select. Each write first checks permission, then reloads the affected row
 * into a separate audit dataset, whose JSON is passed to Auditoria.Pista before and/or after the
 * change. The public Seleccionar instead fills the dataset exposed as DataSource. Lookup helpers
 * resolve the concept of an action type, build filter conditions and count duplicate observations.
 */
using System;
using EVROLIN.HG.BD;
using System.Data;


namespace EvbeLio.PP.BD
{
	public class ObsEmpleadoBD : BaseBD
		{
		/// <summary>
		/// Two datasets of the same type are kept apart. dsObsEmpleado holds what callers read
		/// through DataSource, while dsObsEmpleadoAuditoria only holds the snapshots serialized for
		/// audit, so an audit reload never replaces the caller's data.
		/// </summary>
		private ObsEmpleadoDs dsObsEmpleado;
	    private ObsEmpleadoDs dsObsEmpleadoAuditoria;
		private IDbCommand dcIns;
		private IDbCommand dcInsNovedad;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		private IDbCommand dcSelFiltro;
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;
		private IDbDataAdapter daFiltro;
		public DataSet dsFiltro;
		
		/// <summary>
		/// Public values for callers; no method of this class reads them.
		/// </summary>
		public static readonly decimal EN_HISTORICA = 1;
		public static readonly decimal EN_REGISTRADA = 2;
		public static readonly decimal EN_IMPORTADA = 3;
		public static readonly decimal EN_NOCONFIRMADA = 3;
		
		/// <summary>
		/// Constructor que inicializa la fuente de datos
		/// </summary>
		public ObsEmpleadoBD(EVROLIN.HG.BD.Motor MotorBD):base(MotorBD)
			{
			dsObsEmpleado = new ObsEmpleadoDs();
			dsObsEmpleadoAuditoria = new ObsEmpleadoDs();
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcInsNovedad = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			// daDatos runs dcSel. Whatever CodEmpleado and Consecutivo were last bound on dcSel
			// therefore decide which rows either dataset receives.
			daDatos = Motor.CrearDataAdapter(dcSel);
			
		// Motor.CrearParam registers a named parameter and returns its placeholder text for the
		// SQL. ValorParam fills it later by that name.
		dcIns.CommandText = "Insert into ObsEmpleado_TPP" +
					"(CodEmpleado, Consecutivo, ObsEmpleadoFecha, CodObsEmpleadoTipo, CodEmpleadoResponsable, Obs, CodAccionTipo, FechaIni, FechaFin, Valor, FechaResolucion, NumResolucion)" +
					" values(" +
					Motor.CrearParam(dcIns, "CodEmpleado") + "," + 
			Motor.CrearParam(dcIns, "Consecutivo") + "," + 
			Motor.CrearParam(dcIns, "ObsEmpleadoFecha", System.Data.DbType.Date) + "," + 
			Motor.CrearParam(dcIns, "CodObsEmpleadoTipo") + "," + 
			Motor.CrearParam(dcIns, "CodEmpleadoResponsable") + "," + 
			Motor.CrearParam(dcIns, "Obs") + "," + 
			Motor.CrearParam(dcIns, "CodAccionTipo") + "," + 
			Motor.CrearParam(dcIns, "FechaIni", System.Data.DbType.Date) + "," + 
			Motor.CrearParam(dcIns, "FechaFin", System.Data.DbType.Date) + "," + 
			Motor.CrearParam(dcIns, "Valor") + "," + 
			Motor.CrearParam(dcIns, "FechaResolucion", System.Data.DbType.Date) + "," + 
			Motor.CrearParam(dcIns, "NumResolucion") + ")";

		// The parameter names are this class's own (CodEmpleado, FechaOcurrencia and so on), while
		// the Novedad55 columns carry the 55 suffix. InsertarNovedad binds by the parameter names,
		// not the column names.
		dcInsNovedad.CommandText = "Insert Into Novedad55(CodEmp55, CodConcepto55, FechaOc55, FechaLiq55,"
            + "Cantidad55,Estado55,Origen,DetOrigen, FechaRes55, NoResolucion55) "
            + "values (" + Motor.CrearParam(dcInsNovedad, "CodEmpleado") + "," +
            Motor.CrearParam(dcInsNovedad, "CodConcepto") + "," +
            Motor.CrearParam(dcInsNovedad, "FechaOcurrencia", System.Data.DbType.Date) + "," +
            Motor.CrearParam(dcInsNovedad, "FechaLiquidacion", System.Data.DbType.Date) + "," +
            Motor.CrearParam(dcInsNovedad, "Cantidad") + "," +
            Motor.CrearParam(dcInsNovedad, "Estado") + "," +
            Motor.CrearParam(dcInsNovedad, "Origen") + "," +
            Motor.CrearParam(dcInsNovedad, "DetOrigen") + "," +
            Motor.CrearParam(dcInsNovedad, "FechaResolucion", System.Data.DbType.Date) + "," +
            Motor.CrearParam(dcInsNovedad, "NumResolucion") + ")";
			
		   // CodEmpleado and Consecutivo identify the row and are not in the SET list, so neither
		   // key can be changed through this command.
		   dcUpd.CommandText = "Update ObsEmpleado_TPP set " +
					"ObsEmpleadoFecha=" + Motor.CrearParam(dcUpd, "ObsEmpleadoFecha", System.Data.DbType.Date) + "," + 
			"CodObsEmpleadoTipo=" + Motor.CrearParam(dcUpd, "CodObsEmpleadoTipo") + "," + 
			"CodEmpleadoResponsable=" + Motor.CrearParam(dcUpd, "CodEmpleadoResponsable") + "," + 
			"Obs=" + Motor.CrearParam(dcUpd, "Obs") + "," + 
			"CodAccionTipo=" + Motor.CrearParam(dcUpd, "CodAccionTipo") + "," + 
			"FechaIni=" + Motor.CrearParam(dcUpd, "FechaIni", System.Data.DbType.Date) + "," + 
			"FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin", System.Data.DbType.Date) + "," + 
			"Valor=" + Motor.CrearParam(dcUpd, "Valor") + "," + 
			"FechaResolucion=" + Motor.CrearParam(dcUpd, "FechaResolucion", System.Data.DbType.Date) + "," + 
			"NumResolucion=" + Motor.CrearParam(dcUpd, "NumResolucion") + 
			" where CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") +
			" And Consecutivo=" + Motor.CrearParam(dcUpd, "Consecutivo");
		
		   dcDel.CommandText = "Delete from ObsEmpleado_TPP " + 
					" where CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado") +
			" And Consecutivo=" + Motor.CrearParam(dcDel, "Consecutivo");
			
		   // Uses the same key as the update and delete, so a load fetches the rows those commands
		   // would touch for the same values.
		   dcSel.CommandText = "Select CodEmpleado,Consecutivo,ObsEmpleadoFecha,CodObsEmpleadoTipo,CodEmpleadoResponsable,Obs,CodAccionTipo,FechaIni,FechaFin,Valor,FechaResolucion,NumResolucion from ObsEmpleado_TPP " + 
					" where CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado") +
			" And Consecutivo=" + Motor.CrearParam(dcSel, "Consecutivo");
			}
		/// <summary>
		/// Libera los recursos
		/// </summary>
		protected override void Dispose(bool disposing)
			{
			// With disposing true, the connection, the caller-facing dataset and the five commands
			// are disposed. Those fields are cleared in both cases before the base class is
			// released.
			if (disposing)
				{
				//* los objetos primitivos se liberan automaticamente */
				cnBD.Dispose();
				dsObsEmpleado.Dispose();
				dcIns.Dispose();
                dcInsNovedad.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
				}
			cnBD = null;
			dsObsEmpleado = null;
			dcIns = null;
            dcInsNovedad = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			base.Dispose(disposing);
			}
		/// <summary>
		/// Implementa el patrón de Insertar
		/// </summary>
		public void Insertar(decimal CodEmpleado,decimal Consecutivo,DateTime ObsEmpleadoFecha,decimal CodObsEmpleadoTipo,decimal CodEmpleadoResponsable,object Obs,object CodAccionTipo,object FechaIni,object FechaFin,object Valor,object FechaResolucion,object NumResolucion)
			{
			// Permission is checked first. The row is then inserted and read back through the
			// three-argument Seleccionar, so the audit JSON shows the row as stored rather than
			// the raw arguments.
			Motor.Seguridad.Permiso("ObsEmpleado", "I");
		    Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcIns, "Consecutivo", Consecutivo);
			Motor.ValorParam(dcIns, "ObsEmpleadoFecha", ObsEmpleadoFecha);
			Motor.ValorParam(dcIns, "CodObsEmpleadoTipo", CodObsEmpleadoTipo);
			Motor.ValorParam(dcIns, "CodEmpleadoResponsable", CodEmpleadoResponsable);
			Motor.ValorParam(dcIns, "Obs", Obs);
			Motor.ValorParam(dcIns, "CodAccionTipo", CodAccionTipo);
			Motor.ValorParam(dcIns, "FechaIni", FechaIni);
			Motor.ValorParam(dcIns, "FechaFin", FechaFin);
			Motor.ValorParam(dcIns, "Valor", Valor);
			Motor.ValorParam(dcIns, "FechaResolucion", FechaResolucion);
			Motor.ValorParam(dcIns, "NumResolucion", NumResolucion);
			Motor.EjecutarNoQuery(dcIns);
			Seleccionar(CodEmpleado, Consecutivo, false);
			// If that overload skipped its load (OracleClient with an active transaction), the
			// table serialized here still holds what the audit dataset received earlier.
			string pXmlIns = Motor.Auditoria.SerializarJson(dsObsEmpleadoAuditoria.Tables["ObsEmpleado_TPP"]);
			Motor.Auditoria.Pista(CodEmpleado, "PP", "ObsEmpleado", "I", pXmlIns);
			}

        /// <summary>
        /// Implementa el patrón de Insertar una NovedadTCL al modificar o borrar una Novedad
        /// </summary>
        public void InsertarNovedad(decimal CodEmpleado, String CodConcepto, DateTime FechaOcurrencia, DateTime FechaLiquidacion, 
            decimal Cantidad, decimal Estado, decimal Origen, decimal DetOrigen, DateTime FechaResolucion, String NumResolucion)
        {
            // Xml de la Base
            string pXml = " CodEmpleado=" + CodEmpleado.ToString() +
                " CodConcepto=" + CodConcepto.ToString() +
                " FechaOcurrencia=" + FechaOcurrencia.ToString() +
                " FechaLiquidacion=" + FechaLiquidacion.ToString() +
                " Cantidad=" + Cantidad.ToString() +
                " Estado=" + Estado.ToString() +
                " Origen=" + Origen.ToString() +
                " DetOrigen=" + DetOrigen.ToString() +
                " FechaResolucion=" + FechaResolucion.ToString() +
                " NumResolucion=" + NumResolucion.ToString();
            // No permission check is made before this insert into Novedad55. The audit entry,
            // written after execution, is filed under ObsEmpleado with action I, the same as
            // Insertar.
            Motor.ValorParam(dcInsNovedad, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcInsNovedad, "CodConcepto", CodConcepto);
            Motor.ValorParam(dcInsNovedad, "FechaOcurrencia", FechaOcurrencia);
            Motor.ValorParam(dcInsNovedad, "FechaLiquidacion", FechaLiquidacion);
            Motor.ValorParam(dcInsNovedad, "Cantidad", Cantidad);
            Motor.ValorParam(dcInsNovedad, "Estado", Estado);
            Motor.ValorParam(dcInsNovedad, "Origen", Origen);
            Motor.ValorParam(dcInsNovedad, "DetOrigen", DetOrigen);
            Motor.ValorParam(dcInsNovedad, "FechaResolucion", FechaResolucion);
            Motor.ValorParam(dcInsNovedad, "NumResolucion", NumResolucion);
            Motor.EjecutarNoQuery(dcInsNovedad);
            Motor.Auditoria.Pista(CodEmpleado, "PP", "ObsEmpleado", "I", pXml);
        }
			
		/// <summary>
		/// Implementa el patrón de Actualizar
		/// </summary>
		public void Actualizar(decimal CodEmpleado,decimal Consecutivo,DateTime ObsEmpleadoFecha,decimal CodObsEmpleadoTipo,decimal CodEmpleadoResponsable,object Obs,object CodAccionTipo,object FechaIni,object FechaFin,object Valor,object FechaResolucion,object NumResolucion)
			{
			// The update's parameters are bound first, but the update runs only after the current
			// row has been captured. This yields a before snapshot and, after a second reload, an
			// after snapshot.
			Motor.Seguridad.Permiso("ObsEmpleado", "U");
			Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcUpd, "Consecutivo", Consecutivo);
			Motor.ValorParam(dcUpd, "ObsEmpleadoFecha", ObsEmpleadoFecha);
			Motor.ValorParam(dcUpd, "CodObsEmpleadoTipo", CodObsEmpleadoTipo);
			Motor.ValorParam(dcUpd, "CodEmpleadoResponsable", CodEmpleadoResponsable);
			Motor.ValorParam(dcUpd, "Obs", Obs);
			Motor.ValorParam(dcUpd, "CodAccionTipo", CodAccionTipo);
			Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
			Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
			Motor.ValorParam(dcUpd, "Valor", Valor);
			Motor.ValorParam(dcUpd, "FechaResolucion", FechaResolucion);
			Motor.ValorParam(dcUpd, "NumResolucion", NumResolucion);
			Seleccionar(CodEmpleado, Consecutivo, false);
			string pXmlAntes = Motor.Auditoria.SerializarJson(dsObsEmpleadoAuditoria.Tables["ObsEmpleado_TPP"]);
			Motor.EjecutarNoQuery(dcUpd);
			Seleccionar(CodEmpleado, Consecutivo, false);
			string pXmlDespues = Motor.Auditoria.SerializarJson(dsObsEmpleadoAuditoria.Tables["ObsEmpleado_TPP"]);
			// Pista receives the after snapshot ahead of the before snapshot.
			Motor.Auditoria.Pista(CodEmpleado, "PP", "ObsEmpleado", "U",pXmlDespues, pXmlAntes);
			}
		/// <summary>
		/// Implementa el patrón de Seleccionar
		/// </summary>
		public void Seleccionar(decimal CodEmpleado,decimal Consecutivo)
			{
			// This overload reads for callers. It needs the S permission, loads dsObsEmpleado
			// (exposed as DataSource) and records the read itself in the audit trail.
			Motor.Seguridad.Permiso("ObsEmpleado", "S");
			Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcSel, "Consecutivo", Consecutivo);
			Motor.CargarDatos(dsObsEmpleado, daDatos, "ObsEmpleado_TPP");
			string pXml = Motor.Auditoria.SerializarJson(dsObsEmpleado.Tables["ObsEmpleado_TPP"]);
			Motor.Auditoria.Pista("PP", "ObsEmpleado", "S", pXml);
			}
		/// <summary>
		/// Implementa el patrón de Seleccionar
		/// </summary>
		public void Seleccionar(decimal CodEmpleado,decimal Consecutivo, bool auditoriaConsulta)
			{
	        // The load is skipped only when the provider is OracleClient and a transaction is
	        // active. For example, any other provider loads even inside a transaction, and Oracle
	        // loads when no transaction is open. No permission check or audit entry is made here.
	        if (Motor.Certificado.ProveedorBD != EVROLIN.HG.BD.EnumProveedorBD.OracleClient ||
             (Motor.Certificado.ProveedorBD == EVROLIN.HG.BD.EnumProveedorBD.OracleClient && !Motor.TransaccionActiva))
			{
			Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcSel, "Consecutivo", Consecutivo);
			Motor.CargarDatos(dsObsEmpleadoAuditoria, daDatos, "ObsEmpleado_TPP");
			}
			}
		
		/// <summary>
		/// Implementa el patrón de Borrar
		/// </summary>
		public void Borrar(decimal CodEmpleado,decimal Consecutivo)
			{
			Motor.Seguridad.Permiso("ObsEmpleado", "D");
			Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcDel, "Consecutivo", Consecutivo);
			// The row is captured before the delete, because it no longer exists afterwards. The
			// permission check comes before both.
			Seleccionar(CodEmpleado, Consecutivo, false);
			string pXmlDel = Motor.Auditoria.SerializarJson(dsObsEmpleadoAuditoria.Tables["ObsEmpleado_TPP"]);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista(CodEmpleado, "PP", "ObsEmpleado", "D", pXmlDel);
			}

        /// <summary>
        /// Calcula el concepto de una obs.
        /// </summary>
        public string CalculaCodConcepto(decimal CodAccionTipo)
        {
            using (IDbCommand dcEje = Motor.CrearCommand(cnBD))
            {
                // Joins AccionTipo_TPP and Concepto_TCL on CodConcepto and filters by the action
                // type. CalculaConcepto and CalculaTipoConcepto use the same join and differ only
                // in the returned column. The string result matches the CodConcepto type that
                // InsertarNovedad accepts.
                dcEje.CommandText = "Select C.CodConcepto From AccionTipo_TPP A, Concepto_TCL C "
                 + " Where A.CodConcepto = C.CodConcepto and CodAccionTipo = " + Motor.CrearParam(dcEje, "CodAccionTipo", CodAccionTipo);

                string Resultado = Motor.LeerEscalar(dcEje, "").ToString();
                return Resultado;
            }
        }

        /// <summary>
        /// Calcula el concepto de una obs para mostrarlo en el leyenda de la obs.
        /// </summary>
        public string CalculaConcepto(decimal CodAccionTipo)
        {
            using (IDbCommand dcEje = Motor.CrearCommand(cnBD))
            {
                dcEje.CommandText = "Select Concepto From AccionTipo_TPP A, Concepto_TCL C "
                    + " Where A.CodConcepto = C.CodConcepto and CodAccionTipo = " + Motor.CrearParam(dcEje, "CodAccionTipo", CodAccionTipo);

                string Resultado = Motor.LeerEscalar(dcEje, "").ToString();
                return Resultado;
            }
        }

        /// <summary>
        /// Calcula el TipoConcepto de una obs para calcular que valor en la tabla debe tener el campo Cantidad.
        /// </summary>
        public string CalculaTipoConcepto(decimal CodAccionTipo)
        {
            using (IDbCommand dcEje = Motor.CrearCommand(cnBD))
            {
                dcEje.CommandText = "Select TipoConcepto From AccionTipo_TPP A, Concepto_TCL C "
                    + " Where A.CodConcepto = C.CodConcepto and CodAccionTipo = " + Motor.CrearParam(dcEje, "CodAccionTipo", CodAccionTipo);

                string Resultado = Motor.LeerEscalar(dcEje, "").ToString();
                return Resultado;
            }
        }
				
		
		/// <summary>
		/// Genera un filtro sql a partir de los parametros enviados
		/// </summary>
		public IDbCommand CargarFiltro(object CodEmpleado,String ObsEmpleadoFecha,object CodObsEmpleadoTipo,object CodEmpleadoResponsable)
			{
			// Each argument adds an " AND ..." condition to the new command only when it is
			// non-empty, or for the date only when it is a valid date. Values are bound as
			// strings. For example, with CodEmpleado 15 and the other three empty or invalid, the
			// command carries just the CODEMPLEADO condition. The method builds conditions only,
			// with no SELECT.
			IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD);
			if (!(CodEmpleado.ToString() == ""))
			dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND CODEMPLEADO=" + Motor.CrearParam(dcSelFiltro, "CODEMPLEADO", CodEmpleado.ToString());
			// The date is not bound as a parameter. It is parsed, reformatted as a short date
			// string and written into the text through Motor.Sql.Fecha.
			if (EVROLIN.HG.Comun.Validar.EsFecha(ObsEmpleadoFecha))
			dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND OBSEMPLEADOFECHA=" + Motor.Sql.Fecha(EVROLIN.HG.Comun.Fecha.ParseFecha(ObsEmpleadoFecha).ToShortDateString());
			if (!(CodObsEmpleadoTipo.ToString() == ""))
			dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND CODOBSEMPLEADOTIPO=" + Motor.CrearParam(dcSelFiltro, "CODOBSEMPLEADOTIPO", CodObsEmpleadoTipo.ToString());
			if (!(CodEmpleadoResponsable.ToString() == ""))
			dcSelFiltro.CommandText = dcSelFiltro.CommandText + " AND CODEMPLEADORESPONSABLE=" + Motor.CrearParam(dcSelFiltro, "CODEMPLEADORESPONSABLE", CodEmpleadoResponsable.ToString());
			
			return dcSelFiltro;
			}

        public Boolean ExistenDatosDuplicados(decimal CodEmpleado, decimal CodObsEmpleadoTipo, DateTime ObsEmpleadoFecha)
        {
            using (IDbCommand dcEje = Motor.CrearCommand(cnBD))
            {
                // Counts observations with the same employee, type and date. Any count above zero,
                // such as 1, returns true.
                dcEje.CommandText = "SELECT COUNT (*) from OBSEMPLEADO_TPP\r\n                " +
                                    "WHERE codempleado=" + Motor.CrearParam(dcEje, "CodEmpleado", CodEmpleado) + "\r\n                " +
                                    "AND codobsempleadotipo =" + Motor.CrearParam(dcEje, "Tipo", CodObsEmpleadoTipo) + "\r\n                " +
                                    "AND OBSEMPLEADOFECHA = " + Motor.CrearParam(dcEje, "Fecha", ObsEmpleadoFecha);
                decimal Resultado = decimal.Parse(Motor.LeerEscalar(dcEje, "0").ToString());
                return Resultado > 0 ? true : false;
            }
        }
			
		    public DataTable DataSourceFiltro {get { return dsFiltro.Tables["Filtro"]; }}
			/// <summary>
			/// Returns the table filled by the two-argument Seleccionar. The audit snapshots are
			/// never visible through it.
			/// </summary>
			public DataTable DataSource {get {return dsObsEmpleado.Tables["ObsEmpleado_TPP"];}}

		}
}
