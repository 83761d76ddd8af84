using System;
using System.Data;

using EVROLIN.HG.BD;

using EvbeLio.ED.Modelo;

namespace EvbeLio.ED.BD
{
	/// <summary>
	/// Datos de la tabla EvalEmpleadoSeguimiento_TED
	/// </summary>
	public class EvalEmpleadoSeguimientoBD : BaseBD
	{
		EvalEmpleadoSeguimientoDs dsEvalEmpleadoSeguimiento;
		IDbCommand dcIns;
		IDbCommand dcUpd;
		IDbCommand dcDel;
		IDbCommand dcSel;
		
		IDbConnection cnBD;
		IDbDataAdapter daDatos;
		
		IDbCommand dcSelFiltro;
		IDbDataAdapter daFiltro;
		EvalEmpleadoSeguimientoFltDs dsFiltro;
		
		/// <summary>
		/// Constructor de la clase
		/// </summary>
		/// <param name="MotorBD">Motor de BD a utilizar</param>
		public EvalEmpleadoSeguimientoBD(Motor MotorBD) : base(MotorBD)
		{
			dsEvalEmpleadoSeguimiento = new EvalEmpleadoSeguimientoDs();
			
			// One connection serves every command of this object, including the filter and date
			// queries. Dispose closes it for all of them.
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel);
					
			dcIns.CommandText = "Insert into EvalEmpleadoSeguimiento_TED(CodEvaluacion,CodEmpleado, Secuencia,Fecha,Tipo,Observaciones) values("  
				+ Motor.CrearParam(dcIns, "CodEvaluacion") + "," 
				+ Motor.CrearParam(dcIns, "CodEmpleado")   + "," 
				+ Motor.CrearParam(dcIns, "Secuencia")     + "," 
				+ Motor.CrearParam(dcIns, "Fecha")     + "," 
				+ Motor.CrearParam(dcIns, "Tipo")     + "," 
				+ Motor.CrearParam(dcIns, "Observaciones")   + ")";
					
			// Only Observaciones is updated. All five key columns, Fecha and Tipo included, pick
			// the row, so changing a date or type takes a Borrar followed by an Insertar.
			dcUpd.CommandText = "Update EvalEmpleadoSeguimiento_TED set Observaciones=" + Motor.CrearParam(dcUpd, "Observaciones") 
			+ " where CodEvaluacion=" + Motor.CrearParam(dcUpd, "CodEvaluacion")
			+ " And CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado")
			+ " And Secuencia=" + Motor.CrearParam(dcUpd, "Secuencia")
			+ " And Fecha=" + Motor.CrearParam(dcUpd, "Fecha")
			+ " And Tipo=" + Motor.CrearParam(dcUpd, "Tipo");

			dcDel.CommandText = "Delete from EvalEmpleadoSeguimiento_TED "
			+ " where CodEvaluacion=" + Motor.CrearParam(dcDel, "CodEvaluacion")
			+ " And CodEmpleado=" + Motor.CrearParam(dcDel, "CodEmpleado")
			+ " And Secuencia=" + Motor.CrearParam(dcDel, "Secuencia")
			+ " And Fecha=" + Motor.CrearParam(dcDel, "Fecha")
			+ " And Tipo=" + Motor.CrearParam(dcDel, "Tipo");
									
			dcSel.CommandText = "Select CodEvaluacion,CodEmpleado, Secuencia,Fecha,Tipo,Observaciones from EvalEmpleadoSeguimiento_TED "
			+ " where CodEvaluacion=" + Motor.CrearParam(dcSel, "CodEvaluacion")
			+ " And CodEmpleado=" + Motor.CrearParam(dcSel, "CodEmpleado")
			+ " And Secuencia=" + Motor.CrearParam(dcSel, "Secuencia")
			+ " And Fecha=" + Motor.CrearParam(dcSel, "Fecha")
			+ " And Tipo=" + Motor.CrearParam(dcSel, "Tipo");
		}

		/// <summary>
		/// Libera los recursos ocupados, llama al liberador de la clase base
		/// </summary>
		/// <param name="disposing">Indica si se esta liberando de forma manual o se pregunta al recolector de basura</param>
		protected override void Dispose(bool disposing)
		{
			// Owned objects are disposed only when called with disposing true. The fields are
			// cleared in both cases.
			if (disposing)
			{
				// liberar los recursos utilizados por el objeto
				cnBD.Dispose();
				dsEvalEmpleadoSeguimiento.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			// liberar los recursos creados por el objeto
			cnBD = null;
			dsEvalEmpleadoSeguimiento = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			// llamar al metodo Dispose de la clase base
			base.Dispose(disposing);
		}
		
        /// <summary>
        /// Inserta un registro en la tabla EvalEmpleadoSeguimiento_TED
        /// </summary>
        /// <param name="CodEvaluacion">Columna CodEvaluacion</param>
        /// <param name="CodEmpleado">Columna CodEmpleado</param>
        /// <param name="Secuencia">Columna Secuencia</param>
        /// <param name="Fecha">Columna Fecha</param>
        /// <param name="Tipo">Columna Tipo</param>
        /// <param name="Observaciones">Columna Observaciones</param>
        public void Insertar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, DateTime Fecha, string Tipo, string Observaciones)
        {
			// This text is written to the audit trail as it stands. Decimals and Fecha format with
			// the current thread culture, so the same key can be logged differently under another
			// culture. A null Tipo or Observaciones throws here, before the permission check and
			// before any database call.
			string strValoresPk = " CodEvaluacion=" + CodEvaluacion.ToString()
				+ " CodEmpleado=" + CodEmpleado.ToString()
				+ " Secuencia=" + Secuencia.ToString()
				+ " Fecha=" + Fecha.ToString()
				+ " Tipo=" + Tipo.ToString()
				+ " Observaciones=" + Observaciones.ToString();
			// The permission check runs before any parameter is set or any statement is executed.
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
			Motor.ValorParam(dcIns, "CodEvaluacion", CodEvaluacion);
			Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcIns, "Secuencia", Secuencia);
			Motor.ValorParam(dcIns, "Fecha", Fecha);
			Motor.ValorParam(dcIns, "Tipo", Tipo);
			Motor.ValorParam(dcIns, "Observaciones", Observaciones);
			Motor.EjecutarNoQuery(dcIns);
			// The trail entry is written only after the statement has returned. If execution
			// throws, nothing is logged.
			Motor.Auditoria.Pista(CodEvaluacion, "ED", "EvalEmpleadoSeguimiento", "I", strValoresPk);
		}
        /// <summary>
        /// Actualiza un registro en la tabla EvalEmpleadoSeguimiento_TED
        /// </summary>
        /// <param name="CodEvaluacion">Columna CodEvaluacion</param>
        /// <param name="CodEmpleado">Columna CodEmpleado</param>
        /// <param name="Secuencia">Columna Secuencia</param>
        /// <param name="Fecha">Columna Fecha</param>
        /// <param name="Tipo">Columna Tipo</param>
        /// <param name="Observaciones">Columna Observaciones</param>
        public void Actualizar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, DateTime Fecha, string Tipo, string Observaciones)
        {
			string strValoresPk = " CodEvaluacion=" + CodEvaluacion.ToString()
				+ " CodEmpleado=" + CodEmpleado.ToString()
				+ " Secuencia=" + Secuencia.ToString()
				+ " Fecha=" + Fecha.ToString()
				+ " Tipo=" + Tipo.ToString()
				+ " Observaciones=" + Observaciones.ToString();
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
			Motor.ValorParam(dcUpd, "CodEvaluacion", CodEvaluacion);
			Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcUpd, "Secuencia", Secuencia);
			Motor.ValorParam(dcUpd, "Fecha", Fecha);
			Motor.ValorParam(dcUpd, "Tipo", Tipo);
			Motor.ValorParam(dcUpd, "Observaciones", Observaciones);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista(CodEvaluacion, "ED", "EvalEmpleadoSeguimiento", "U", strValoresPk);
		}
        /// <summary>
        /// Consulta un registro en la tabla EvalEmpleadoSeguimiento_TED
        /// </summary>
        /// <param name="CodEvaluacion">Columna CodEvaluacion</param>
        /// <param name="CodEmpleado">Columna CodEmpleado</param>
        /// <param name="Secuencia">Columna Secuencia</param>
        /// <param name="Fecha">Columna Fecha</param>
        /// <param name="Tipo">Columna Tipo</param>
        public void Seleccionar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, DateTime Fecha, string Tipo)
        {
			string strValoresPk = " CodEvaluacion=" + CodEvaluacion.ToString()
				+ " CodEmpleado=" + CodEmpleado.ToString()
				+ " Secuencia=" + Secuencia.ToString()
				+ " Fecha=" + Fecha.ToString()
				+ " Tipo=" + Tipo.ToString();
			// Reads are checked and audited the same way as writes, with "S" as the operation
			// code.
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
			Motor.ValorParam(dcSel, "CodEvaluacion", CodEvaluacion);
			Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcSel, "Secuencia", Secuencia);
			Motor.ValorParam(dcSel, "Fecha", Fecha);
			Motor.ValorParam(dcSel, "Tipo", Tipo);
			// Fills the table that DataSource returns. The result is whatever the last Seleccionar
			// call read.
			Motor.CargarDatos(dsEvalEmpleadoSeguimiento, daDatos, "EvalEmpleadoSeguimiento_TED");
			Motor.Auditoria.Pista(CodEvaluacion, "ED", "EvalEmpleadoSeguimiento", "S", strValoresPk);
		}
        /// <summary>
        /// Borra un registro de la tabla EvalEmpleadoSeguimiento_TED
        /// </summary>
        /// <param name="CodEvaluacion">Columna CodEvaluacion</param>
        /// <param name="CodEmpleado">Columna CodEmpleado</param>
        /// <param name="Secuencia">Columna Secuencia</param>
        /// <param name="Fecha">Columna Fecha</param>
        /// <param name="Tipo">Columna Tipo</param>
        public void Borrar(decimal CodEvaluacion, decimal CodEmpleado, decimal Secuencia, DateTime Fecha, string Tipo)
        {
			string strValoresPk = " CodEvaluacion=" + CodEvaluacion.ToString()
				+ " CodEmpleado=" + CodEmpleado.ToString()
				+ " Secuencia=" + Secuencia.ToString()
				+ " Fecha=" + Fecha.ToString()
				+ " Tipo=" + Tipo.ToString();
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
			Motor.ValorParam(dcDel, "CodEvaluacion", CodEvaluacion);
			Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcDel, "Secuencia", Secuencia);
			Motor.ValorParam(dcDel, "Fecha", Fecha);
			Motor.ValorParam(dcDel, "Tipo", Tipo);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista(CodEvaluacion, "ED", "EvalEmpleadoSeguimiento", "D", strValoresPk);
		}
		/// <summary>
		/// DataTable con el resultado de la ultima lectura
		/// </summary>
		/// <value>El valor o referencia asignada a la propiedad</value>
        public DataTable DataSource
        {
            // The table is looked up by name on each access, so it reflects the latest
            // Seleccionar.
            get { return dsEvalEmpleadoSeguimiento.Tables["EvalEmpleadoSeguimiento_TED"]; }
        }

		/// <summary>
        /// Carga en DataTable Filtro datos filtrados en la tabla EvalEmpleadoSeguimiento_TED
        /// </summary>
		/// <param name="CodEvaluacion">Columna CodEvaluacion</param>
		/// <param name="CodEmpleado">Columna CodEmpleado</param>
		/// <param name="Secuencia">Columna Secuencia</param>
		public void CargarFiltro(object CodEvaluacion, object CodEmpleado, object Secuencia)
		{
			string strSelect;
			string strWhere = "";
			string strUnion = " Where ";
			strSelect = "Select CodEvaluacion,CodEmpleado, Secuencia,Fecha,Tipo,Observaciones From EvalEmpleadoSeguimiento_TED";
			// An empty ToString() skips that column. Both "" and DBNull.Value do this, while null
			// throws. With all three skipped, the whole table is read.
			if ( CodEvaluacion.ToString() != "")
			{
				strWhere = strWhere + strUnion + "CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString());
				// After the first condition every later one joins with And. For example,
				// CodEvaluacion and Secuencia alone give " Where CodEvaluacion=… And Secuencia=…".
				strUnion = " And ";
			}
			if ( CodEmpleado.ToString() != "")
			{
				strWhere = strWhere + strUnion + "CodEmpleado=" + Motor.Sql.Numero(CodEmpleado.ToString());
				strUnion = " And ";
			}
			if ( Secuencia.ToString() != "")
			{
				strWhere = strWhere + strUnion + "Secuencia=" + Motor.Sql.Numero(Secuencia.ToString());
				strUnion = " And ";
			}
			// Every call builds a new command, adapter and dataset. The previous filter result is
			// replaced.
			dcSelFiltro = Motor.CrearCommand(cnBD);
			dsFiltro = new EvalEmpleadoSeguimientoFltDs();
			daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
			dcSelFiltro.CommandText = strSelect + strWhere;
			Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
			dcSelFiltro.Dispose();
			dsFiltro.Dispose();
		}

		/// <summary>
		/// DataTable con el resultado de la ultima lectura del filtro
		/// </summary>
		/// <value>El valor o referencia asignada a la propiedad</value>
		public DataTable DataSourceFiltro
		{
			// dsFiltro stays null until CargarFiltro has run once, so reading this property
			// earlier throws.
			get {return dsFiltro.Tables["Filtro"];}
		}

		/// <summary>
		/// Returns true when a row for this evaluation and employee has FechaSeguimiento between
		/// FECHAINI and FECHAFIN, both ends included. This method does no permission check and
		/// writes no audit trail entry.
		/// </summary>
		public bool ValidarFecha(decimal CodEvaluacion,decimal CodEmpleado, DateTime FechaSeguimiento)
		{
			decimal iRegistros;
			using (IDbCommand dcCons = Motor.CrearCommand(cnBD))
			{
				dcCons.CommandText = "SELECT 1 FROM EVALUACIONEMPLEADO2_TED WHERE CODEVALUACION=" + Motor.CrearParam(dcCons, "CodEvaluacion", CodEvaluacion) +
					" AND CODEMPLEADO=" + Motor.CrearParam(dcCons, "CodEmpleado", CodEmpleado) 
					+ " AND " + Motor.CrearParam(dcCons, "FechaIni", FechaSeguimiento) + " BETWEEN FECHAINI AND FECHAFIN";
				// The "0" is handed to LeerEscalar. A read of 0 gives false.
				iRegistros = Convert.ToDecimal(Motor.LeerEscalar(dcCons, "0"));
			}
					
			if(iRegistros == 0 || iRegistros.ToString() == "")
				return false;
			else
				return true;
		}
	}
}
