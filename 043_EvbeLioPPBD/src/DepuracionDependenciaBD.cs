using System;
using System.Collections.Generic;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.PP.BD
{
	/// <summary>
	/// Esta clase contiene metodos para realizar sentencias con <c>DepuracionDependencia_TPP</c> en la Base de Datos.
	/// </summary>
	public class DepuracionDependenciaBD : BaseBD
	{
		//Atributos
		private IDbConnection _cnBD;
		/// <summary>
		/// One command and one adapter serve every method. Each call clears the parameters and
		/// replaces CommandText, and CargarDatos runs whatever text was set last, so an instance
		/// must not serve two calls at once.
		/// </summary>
		private IDbCommand _dc;
		private IDbDataAdapter _da;
		private DepuracionPlantaProcesoDs _ds;
		/// <summary>
		/// When true, audit entries carry _usuario; otherwise Pista is called without a user.
		/// </summary>
		private bool _esHumanoEL { get; set; }
		private decimal _usuario { get; set; }
		//Propiedades
		/// <summary>
		/// Tabla del conjunto de datos con la información de las dependencias de procesos de planta seleccionados.
		/// </summary>
		public DataTable DepuracionDependenciaDataTable
		{
			// Filled by the Seleccionar overloads and SeleccionarSimple. The update methods also
			// load it for their audit snapshots.
			get { return _ds.Tables["DepuracionDependencia"]; }
		}

		/// <summary>
		/// Tabla del conjunto de datos con la información de las dependencias de procesos de planta seleccionados.
		/// </summary>
		public DataTable DepuracionDependenciaFiltroDataTable
		{
			// Filled by CargarFiltroEL.
			get { return _ds.Tables["DepuracionDependenciaFiltro"]; }
		}

		/// <summary>
		/// Tabla del conjunto de datos con la información de los empleados a ser actualizados por una dependencia de un proceso de depuración de planta dado.
		/// </summary>
		public DataTable ActualizacionEmpleadosDataTable
		{
			get { return _ds.Tables["ActualizacionEmpleados"]; }
		}

		/// <summary>
		/// Tabla del conjunto de datos con la información de los familiares a ser actualizados por una dependencia de un proceso de depuración de planta dado.
		/// </summary>
		public DataTable ActualizacionFamiliaresDataTable
		{
			get { return _ds.Tables["ActualizacionFamiliares"]; }
		}

		//Constructor
		/// <summary>
		/// Constructor con parámetros de la clase.
		/// </summary>
		public DepuracionDependenciaBD(Motor MotorBD, bool esHumanoEL, decimal usuario): base(MotorBD)
		{
			_cnBD = Motor.CrearConnection();
			_dc = Motor.CrearCommand(_cnBD);
			_da = Motor.CrearDataAdapter(_dc);
			_ds = new DepuracionPlantaProcesoDs();
			_esHumanoEL = esHumanoEL;
			_usuario = usuario;
		}

		//Métodos
		/// <summary>
		/// Selecciona las dependencias asociadas a un proceso de depuración de planta por código de proceso, código de dependencia y código de empleado responsable.
		/// </summary>
		/// <param name="codDepuracionProceso">Código del proceso de depuración de planta por el cual filtrar</param>
		/// <param name="codDependencia">Código de la dependencia por el cual filtrar</param>
		/// <param name="codEmpleadoResponsable">Código del empleado responsable por el cual filtrar</param>
		public void Seleccionar(string codDepuracionProceso, string codDependencia, decimal codEmpleadoResponsable)
		{
			_dc.Parameters.Clear();
			_dc.CommandText = "SELECT coddepuracionproceso, coddependencia, codempleadoresponsable, coddepuracionestado " +
						"FROM DepuracionDependencia_TPP " +
						"WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) +
						" AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) +
						" AND codempleadoresponsable = " + Motor.CrearParam(_dc, "codEmpleadoResponsable", codEmpleadoResponsable);
			Motor.CargarDatos(_ds, _da, "DepuracionDependencia");
			//Auditar
			string datos = Motor.Auditoria.SerializarJson(DepuracionDependenciaDataTable);
			// Reads through this overload are themselves audited with "S". SeleccionarSimple and
			// the overload taking auditoriaConsulta load the same rows without an entry.
			if (_esHumanoEL)
				Motor.Auditoria.Pista(_usuario, "PP", "DepuracionDependencia", "S", datos);
			else
				Motor.Auditoria.Pista("PP", "DepuracionDependencia", "S", datos);
		}
		/// <summary>
		/// Selecciona las dependencias asociadas a un proceso de depuración de planta por código de proceso, código de dependencia y código de empleado responsable.
		/// </summary>
		/// <param name="codDepuracionProceso">Código del proceso de depuración de planta por el cual filtrar</param>
		/// <param name="codDependencia">Código de la dependencia por el cual filtrar</param>
		/// <param name="codEmpleadoResponsable">Código del empleado responsable por el cual filtrar</param>
		public void Seleccionar(string codDepuracionProceso, string codDependencia, decimal codEmpleadoResponsable, bool auditoriaConsulta) {
			// On SQL Server with an open transaction nothing is queried, and
			// DepuracionDependenciaDataTable keeps whatever the last load put in it. The update
			// methods below take their before and after snapshots through this overload, so in
			// that case both snapshots come from the same earlier load.
			if (Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient || (Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !Motor.TransaccionActiva)) {
				_dc.Parameters.Clear();
				_dc.CommandText = "SELECT coddepuracionproceso, coddependencia, codempleadoresponsable, coddepuracionestado " +
							"FROM DepuracionDependencia_TPP " +
							"WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) +
							" AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) +
							" AND codempleadoresponsable = " + Motor.CrearParam(_dc, "codEmpleadoResponsable", codEmpleadoResponsable);
				Motor.CargarDatos(_ds, _da, "DepuracionDependencia");
			}
		}
		/// <summary>
		/// Selecciona las dependencias asociadas a un proceso de depuración de planta por código de proceso, código de dependencia y código de empleado responsable.
		/// </summary>
		/// <param name="codDepuracionProceso">Código del proceso de depuración de planta por el cual filtrar</param>
		/// <param name="codDependencia">Código de la dependencia por el cual filtrar</param>
		/// <param name="codEmpleadoResponsable">Código del empleado responsable por el cual filtrar</param>
		public void SeleccionarSimple(string codDepuracionProceso, string codDependencia, decimal codEmpleadoResponsable)
		{
			_dc.Parameters.Clear();
			_dc.CommandText = "SELECT coddepuracionproceso, coddependencia, codempleadoresponsable, coddepuracionestado " +
						"FROM DepuracionDependencia_TPP " +
						"WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) +
						" AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) +
						" AND codempleadoresponsable = " + Motor.CrearParam(_dc, "codEmpleadoResponsable", codEmpleadoResponsable);
			Motor.CargarDatos(_ds, _da, "DepuracionDependencia");
		}
		/// <summary>
		/// Selecciona las dependencias asociadas a un proceso de depuración de planta por código de proceso, código de dependencia y código de empleado responsable.
		/// </summary>
		/// <param name="codEmpleadoResponsable">Código del empleado responsable por el cual filtrar</param>
		/// <param name="codDependencia">Código de la dependencia por el cual filtrar</param>
		/// <param name="codDepuracionProceso">Código del proceso de depuración de planta por el cual filtrar</param>
		/// <param name="codDepuracionEstado">Código del estado del proceso por el cual filtrar</param>
		public void CargarFiltroEL(object codEmpleadoResponsable, object codDependencia, object codDepuracionProceso, object codDepuracionEstado, string estadosValidos, decimal codTipoProcesoDepuracion)
		{
			// A missing process becomes the LIKE wildcard "%" before it reaches DividirParaLike.
			if (codDepuracionProceso == DBNull.Value)
				codDepuracionProceso = "%";

			//Parametrizar consulta
			_dc.Parameters.Clear();
			// Each comma-separated valid state becomes its own parameter, estadosValidos0,
			// estadosValidos1 and so on. The process type is written into the text instead of
			// being bound.
			_dc.CommandText = "SELECT dd.coddepuracionproceso, dd.coddependencia, dd.codempleadoresponsable, dp.depuracionproceso, de.depuracionestado, dp.fechacorte, dp.fechainicio, dp.fechacierre, d.codalterno, dv.dependenciaext dependencia " +
				"FROM DepuracionDependencia_TPP dd " +
				"INNER JOIN DepuracionProceso_TPP dp ON dd.coddepuracionproceso = dp.coddepuracionproceso " +
				"INNER JOIN DepuracionEstado_TPP de ON dd.coddepuracionestado = de.coddepuracionestado " +
				"INNER JOIN Dependencia_TEO d ON dd.coddependencia = d.coddependencia " +
				"INNER JOIN Dependencia_VIEO dv ON dd.coddependencia = dv.coddependencia " +
				"WHERE dp.coddepuracionestado IN (" + CrearParamLista(_dc, "estadosValidos", estadosValidos) + ") " +
				string.Format("AND dp.codtipoproceso = {0} ", codTipoProcesoDepuracion) +
				"AND " + Motor.Sql.DividirParaLike(codDepuracionProceso.ToString(), "dp.coddepuracionproceso", _dc);

			// Only DBNull.Value skips a filter. A C# null is a different reference, so it adds the
			// condition.
			if (codEmpleadoResponsable != DBNull.Value)
				_dc.CommandText += " AND dd.codempleadoresponsable = " + Motor.CrearParam(_dc, "codEmpleadoResponsable", codEmpleadoResponsable);
			if (codDependencia != DBNull.Value)
				_dc.CommandText += " AND dd.coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia);
			if (codDepuracionEstado != DBNull.Value)
				_dc.CommandText += " AND dd.coddepuracionestado = " + Motor.CrearParam(_dc, "codDepuracionEstado", codDepuracionEstado);

			// Must stay last, so any new condition has to be appended before the ORDER BY.
			_dc.CommandText += " ORDER BY dd.coddepuracionproceso, dd.coddependencia";

			Motor.CargarDatos(_ds, _da, "DepuracionDependenciaFiltro");
		}
		/// <summary>
		/// Construye las condiciones de filtrado de dependencias de un proceso por código de proceso, código de la dependencia, fechas y estado.
		/// </summary>
		/// <param name="codDependencia">Código de la dependencia por la cual filtrar.</param>
		/// <param name="codDepuracionProceso">Código del proceso de depuración de planta por el cual filtrar.</param>
		/// <param name="fechaCorte">Fecha de corte del proceso por la cual filtrar.</param>
		/// <param name="fechaInicio">Fecha de inicio del proceso por la cual filtrar.</param>
		/// <param name="codDepuracionEstado">Código del estado del proceso por el cual filtrar.</param>
		/// <param name="estadosValidos">Estados validos del proceso por el cual filtrar.</param>
		/// <returns>Comando que representa la consulta parametrizada necesaria para ejecutar el filtrado.</returns>
		public IDbCommand CargarFiltro(object codDependencia, object codDepuracionProceso, object fechaCorte, object fechaInicio, object codDepuracionEstado, string estadosValidos)
		{
			IDbCommand dc;
			// The text starts with " AND", so the result is only a list of conditions and has to
			// be appended after an existing WHERE condition. It filters on
			// coddepuracionestadoproceso for the valid states and separately on
			// coddepuracionestado for the chosen one.
			using (dc = Motor.CrearCommand(_cnBD)) {
				dc.CommandText += " AND coddepuracionestadoproceso IN ( " + CrearParamLista(dc, "estadosValidos", estadosValidos) + " )";
				if (codDepuracionProceso != DBNull.Value) {
					dc.CommandText += " AND coddepuracionproceso = " + Motor.CrearParam(dc, "coddepuracionproceso", codDepuracionProceso.ToString());
				}
				if (codDependencia != DBNull.Value) {
					// The trailing % makes this a prefix match, so "01" also matches "0102" and
					// "010203".
					dc.CommandText += " AND coddependencia like " + Motor.CrearParam(dc, "coddependencia", codDependencia.ToString() + "%");
				}
				if (fechaCorte != DBNull.Value) {
					// The date is written into the SQL text through Motor.Sql.Fecha rather than
					// bound. The value must be a DateTime or the cast throws InvalidCastException.
					dc.CommandText += " AND fechacorte = " + Motor.Sql.Fecha((DateTime) fechaCorte);
				}
				if (fechaInicio != DBNull.Value) {
					dc.CommandText += " AND fechainicio = " + Motor.Sql.Fecha((DateTime) fechaInicio);
				}
				if (codDepuracionEstado != DBNull.Value) {
					dc.CommandText += " AND coddepuracionestado = " + Motor.CrearParam(dc, "coddepuracionestado", codDepuracionEstado.ToString());
				}
			}
			return dc;
		}
		public void ReportarDependencia(string codDepuracionProceso, string codDependencia, decimal codEmpleadoResponsable, decimal codDepuracionEstadoReportar)
		{
			Seleccionar(codDepuracionProceso, codDependencia, codEmpleadoResponsable, true);
			// Serialised before the UPDATE so the audit entry can hold the prior state. Pista
			// receives the new state first and this one last.
			string datos1 = Motor.Auditoria.SerializarJson(DepuracionDependenciaDataTable);

			//Actualizar estado
			_dc.Parameters.Clear();
			// The update matches on process and dependency only, so it changes the row whoever is
			// in charge. codEmpleadoResponsable narrows only the two snapshots taken for the audit
			// trail.
			_dc.CommandText = "UPDATE DepuracionDependencia_TPP " +
						"SET coddepuracionestado = " + Motor.CrearParam(_dc, "codDepuracionEstado", codDepuracionEstadoReportar) +
							", fechaefectivareporte = " + Motor.Sql.Now() +
						" WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) +
						" AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia);
			Motor.EjecutarNoQuery(_dc);

			//Auditar
			Seleccionar(codDepuracionProceso, codDependencia, codEmpleadoResponsable, true);
			string datos2 = Motor.Auditoria.SerializarJson(DepuracionDependenciaDataTable);
			if (_esHumanoEL)
				Motor.Auditoria.Pista(_usuario, "PP", "DepuracionDependencia", "U", datos2, datos1);
			else
				Motor.Auditoria.Pista("PP", "DepuracionDependencia", "U", datos2, datos1);
		}
		public void ReportarDependenciaEL(string codDepuracionProceso, string codDependencia, decimal codEmpleadoResponsable, decimal codDepuracionEstadoReportar)
		{
			Seleccionar(codDepuracionProceso, codDependencia, codEmpleadoResponsable, true);
			string datos1 = Motor.Auditoria.SerializarJson(DepuracionDependenciaDataTable);

			//Actualizar estado
			_dc.Parameters.Clear();
			// Unlike ReportarDependencia, the responsible employee is part of the match. If
			// another employee is in charge, no row changes, and the audit entry is still written
			// with matching before and after data.
			_dc.CommandText = "UPDATE DepuracionDependencia_TPP " +
						"SET coddepuracionestado = " + Motor.CrearParam(_dc, "codDepuracionEstado", codDepuracionEstadoReportar) +
							", fechaefectivareporte = " + Motor.Sql.Now() +
						" WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) +
						" AND CodEmpleadoResponsable = " + Motor.CrearParam(_dc, "CodEmpleadoResponsable", codEmpleadoResponsable) +
						" AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia);
			Motor.EjecutarNoQuery(_dc);

			//Auditar
			Seleccionar(codDepuracionProceso, codDependencia, codEmpleadoResponsable, true);
			string datos2 = Motor.Auditoria.SerializarJson(DepuracionDependenciaDataTable);
			if (_esHumanoEL)
				Motor.Auditoria.Pista(_usuario, "PP", "DepuracionDependencia", "U", datos2, datos1);
			else
				Motor.Auditoria.Pista("PP", "DepuracionDependencia", "U", datos2, datos1);
		}
		public bool ExisteEmpleadoXEstado(string codDepuracionProceso, string codDependencia, string estados)
		{
			_dc.Parameters.Clear();
			_dc.CommandText = "SELECT 1 " +
						"FROM DepuracionEmpleado_TPP " +
						"WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) +
						" AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) +
						" AND coddepuracionestadoemp IN (" + CrearParamLista(_dc, "estados", estados) + ")";
			// LeerEscalar returns its default 0 when no row matches, giving false. Any match reads
			// the literal 1 and gives true, however many rows match.
			return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(_dc, 0)));
		}
		public bool ExisteEmpleadoXEstadoFinal(string codDepuracionProceso, string codDependencia, string estados)
		{
			_dc.Parameters.Clear();
			_dc.CommandText = "SELECT 1 " +
						"FROM DepuracionEmpleado_TPP " +
						"WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) +
						" AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) +
						" AND codestadoempfinal IN (" + CrearParamLista(_dc, "estados", estados) + ")";
			// Same check as ExisteEmpleadoXEstado, but against codestadoempfinal instead of
			// coddepuracionestadoemp.
			return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(_dc, 0)));
		}
		/// <summary>
		/// Crea un parámetro por cada valor de una lista separada por comas y devuelve los marcadores separados por comas.
		/// </summary>
		private string CrearParamLista(IDbCommand dc, string nombre, string valores)
		{
			// Splits on commas and strips spaces and single quotes from each item. Both "'A', 'B'"
			// and "A,B" give parameters nombre0 = "A" and nombre1 = "B", and the method returns
			// their two markers joined by ", ". An empty string still yields one parameter with an
			// empty value, and null throws. Names are nombre plus the index, so two lists in the
			// same command need different nombre values. Every value is bound as a string.
			string[] items = valores.Split(',');
			List<string> marcadores = new List<string>();
			for (int i = 0; i < items.Length; i++)
				marcadores.Add(Motor.CrearParam(dc, nombre + i, items[i].Trim().Trim('\'')).ToString());
			return string.Join(", ", marcadores);
		}
		/// <summary>
		/// Same steps as ReportarDependencia, but fechaefectivareporte is left unchanged.
		/// </summary>
		public void ActualizarEstado(string codDepuracionProceso, string codDependencia, decimal codEmpleadoResponsable, decimal codDepuracionEstado)
		{
			Seleccionar(codDepuracionProceso, codDependencia, codEmpleadoResponsable, true);
			string datos1 = Motor.Auditoria.SerializarJson(DepuracionDependenciaDataTable);

			//Actualizar estado
			_dc.Parameters.Clear();
			_dc.CommandText = "UPDATE DepuracionDependencia_TPP " +
						"SET coddepuracionestado = " + Motor.CrearParam(_dc, "codDepuracionEstado", codDepuracionEstado) +
						" WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) +
						" AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia);
			Motor.EjecutarNoQuery(_dc);

			//Auditar
			Seleccionar(codDepuracionProceso, codDependencia, codEmpleadoResponsable, true);
			string datos2 = Motor.Auditoria.SerializarJson(DepuracionDependenciaDataTable);
			if (_esHumanoEL)
				Motor.Auditoria.Pista(_usuario, "PP", "DepuracionDependencia", "U", datos2, datos1);
			else
				Motor.Auditoria.Pista("PP", "DepuracionDependencia", "U", datos2, datos1);
		}
		/// <summary>
		/// Consulta el código del empleado responsable del proceso seleccionado por códigos de la dependencia y el proceso.
		/// </summary>
		/// <param name="codDepuracionProceso">Código del proceso depuración del empleado por el cual filtrar</param>
		/// <param name="codDependencia">Código de la dependencia del empleado por el cual filtrar</param>
		/// <returns>Decimal con el código del empleado responsable.</returns>
		public decimal ObtenerCodEmpleadoResponsable(string codDepuracionProceso, string codDependencia)
		{
			_dc.Parameters.Clear();
			_dc.CommandText = "SELECT codempleadoresponsable " +
						"FROM DepuracionDependencia_TPP " +
						"WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) +
						" AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia);
			// -1 comes back when the process has no row for the dependency, so callers must treat
			// -1 as not found rather than as an employee code.
			decimal codEmpleadoResponsable = Convert.ToDecimal(Motor.LeerEscalar(_dc, -1m));
			return codEmpleadoResponsable;
		}
		/// <summary>
		/// Consulta los empleados de acuerdo al proceso, dependencia y estado dado.
		/// </summary>
		/// <param name="codDepuracionProceso">Código del proceso por el cual filtrar los empleados.</param>
		/// <param name="codDependencia">Código de la dependencia por el cual filtrar los empleados.</param>
		/// <param name="codDepuracionEstadoEmp">Código del estado empleado por el cual filtrar los empleados.</param>
		/// <returns>Lista con los códigos de los empleados encontrados.</returns>
		public List<decimal> ObtenerEmpleadosXEstado(string codDepuracionProceso, string codDependencia, decimal codDepuracionEstadoEmp)
		{
			_dc.Parameters.Clear();
			_dc.CommandText = "SELECT codempleado " +
							"FROM DepuracionEmpleado_TPP " +
							"WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) +
							" AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) +
							" AND coddepuracionestadoemp = " + Motor.CrearParam(_dc, "codDepuracionEstadoEmp", codDepuracionEstadoEmp);

			List<decimal> listaEmpleados = new List<decimal>();
			try {
				// A data reader needs an open connection, and the finally block closes it again
				// whether reading succeeds or throws.
				_cnBD.Open();
				using (IDataReader or = Motor.CrearDataReader(_dc)) {
					while (or.Read())
					{
						// GetDecimal throws on a NULL codempleado.
						listaEmpleados.Add(or.GetDecimal(0));
					}
				}

			} catch {
				throw;
			}
			finally {
				_cnBD.Close();
			}
			return listaEmpleados;
		}
		/// <summary>
		/// Actualiza el código de un empleado responsable de proceso dado.
		/// </summary>
		/// <param name="codDepuracionProceso">Código del proceso de depuración que será actualizado.</param>
		/// <param name="codDependencia">Código de la dependencia que será actualizada.</param>
		/// <param name="codEmpleadoResponsable">Código del nuevo empleado responsable.</param>
		/// <param name="actualizarEnCascada">Booleano que determina si se actualizarán las dependencias dependientes de esta.</param>
		/// <returns>Cantidad de datos actualizados</returns>
		public int ActualizarResponsable(string codDepuracionProceso, string codDependencia, decimal codEmpleadoResponsable, bool actualizarEnCascada)
		{
			_dc.Parameters.Clear();
			_dc.CommandText = "UPDATE DepuracionDependencia_TPP " +
						"SET codempleadoresponsable = " + Motor.CrearParam(_dc, "codEmpleadoResponsable", codEmpleadoResponsable) +
						" WHERE coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso);
			// With cascade the code is matched as a prefix, so "0102" also updates "010201" and
			// "0102A". The % is concatenated in SQL, so the parameter keeps the bare code. Without
			// cascade only the exact dependency changes.
			if (actualizarEnCascada)
				_dc.CommandText += " AND coddependencia LIKE " + Motor.CrearParam(_dc, "codDependencia", codDependencia) + " " + Motor.Sql.Concat() + " " + Motor.Sql.Cadena("%");
			else
				_dc.CommandText += " AND coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia);
			// The affected row count is returned. The audit stores the call arguments rather than
			// row snapshots, with ActualizarEnCascada as 0 or 1.
			int resultado = Motor.EjecutarNoQuery(_dc);

			//Auditar
			if (_esHumanoEL)
				Motor.Auditoria.Pista(_usuario, "PP", "DepuracionDependencia", "U", string.Format("CodDepuracionProceso = {0}, CodDependencia = {1}, CodEmpleadoResponsable = {2}, ActualizarEnCascada = {3}", codDepuracionProceso, codDependencia, codEmpleadoResponsable, Convert.ToInt32(actualizarEnCascada)));
			else
				Motor.Auditoria.Pista("PP", "DepuracionDependencia", "U", string.Format("CodDepuracionProceso = {0}, CodDependencia = {1}, CodEmpleadoResponsable = {2}, ActualizarEnCascada = {3}", codDepuracionProceso, codDependencia, codEmpleadoResponsable, Convert.ToInt32(actualizarEnCascada)));
			return resultado;
		}
		/// <summary>
		/// Carga el dataset que contiene la información necesaria para realizar la actualización.
		/// </summary>
		/// <param name="codDepuracionProceso">Código del proceso del cual se deben obtener los datos.</param>
		/// <param name="codDependencia">Código de la dependencia del cual se deben obtener los datos.</param>
		/// <param name="codDepuracionEstado">Código del estado de la dependencia del cual se deben obtener los datos.</param>
		/// <param name="codDepuracionEstadoEmp">Código del estado del empleado de los datos.</param>
		/// <param name="codEstadoEmpFinal">Código del estado de actualización final de los datos a obtener.</param>
		/// <param name="codEmpleado">Código del empleado del cual obtener sus datos. Por defecto es -1.</param>
		public void CargarInfoActualizacionEmpleados(string codDepuracionProceso, string codDependencia, decimal codDepuracionEstado, decimal codDepuracionEstadoEmp, decimal codEstadoEmpFinal, decimal codEmpleado = -1)
		{
			// This overload is never chosen for a call with exactly five arguments. C# prefers the
			// overload below because it needs no default value, so the fifth value would become
			// codEmpleado there. To filter on the dependency state as well, pass codEmpleado here,
			// using -1 for all employees.
			_dc.Parameters.Clear();
			_dc.CommandText = "SELECT de.coddepuracionproceso, de.coddependencia, de.codempleado, dc.columna, dec.valorreportado " +
						"FROM DepuracionEmpleado_TPP de " +
						"INNER JOIN DepuracionDependencia_TPP dd ON de.coddepuracionproceso = dd.coddepuracionproceso AND de.coddependencia = dd.coddependencia " +
						"INNER JOIN DepuracionEmpleadoColumna_TPP dec ON de.coddepuracionproceso = dec.coddepuracionproceso AND de.coddependencia = dec.coddependencia AND de.codempleado = dec.codempleado " +
						"INNER JOIN DepuracionColumna_TPP dc ON dec.coddepuracioncolumna = dc.coddepuracioncolumna " +
						"WHERE de.coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) +
						" AND de.coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) +
						" AND dd.coddepuracionestado = " + Motor.CrearParam(_dc, "codDepuracionEstado", codDepuracionEstado) +
						" AND de.coddepuracionestadoemp = " + Motor.CrearParam(_dc, "codDepuracionEstadoEmp", codDepuracionEstadoEmp) +
						" AND de.codestadoempfinal = " + Motor.CrearParam(_dc, "codEstadoEmpFinal", codEstadoEmpFinal);
			// -1 means no employee filter, so an employee whose code is -1 cannot be selected on
			// its own.
			if (codEmpleado != -1)
				_dc.CommandText += " AND de.codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado);
			// Only active EMPLEADO columns are read. Each row is one reported column of one
			// employee, and the ordering keeps an employee's rows together in dc.orden order.
			_dc.CommandText += " AND dc.objeto = 'EMPLEADO' AND dc.activo = 1 ORDER BY de.codempleado, dc.orden, dc.columna";
			Motor.CargarDatos(_ds, _da, "ActualizacionEmpleados");
		}
		/// <summary>
		/// Carga el dataset que contiene la información necesaria para realizar la actualización.
		/// </summary>
		/// <param name="codDepuracionProceso">Código del proceso del cual se deben obtener los datos.</param>
		/// <param name="codDependencia">Código de la dependencia del cual se deben obtener los datos.</param>
		/// <param name="codDepuracionEstadoEmp">Código del estado del empleado de los datos.</param>
		/// <param name="codEstadoEmpFinal">Código del estado de actualización final de los datos a obtener.</param>
		/// <param name="codEmpleado">Código del empleado del cual obtener sus datos. Por defecto es -1.</param>
		public void CargarInfoActualizacionEmpleados(string codDepuracionProceso, string codDependencia, decimal codDepuracionEstadoEmp, decimal codEstadoEmpFinal, decimal codEmpleado = -1)
		{
			// Unlike the overload above, this one does not check the dependency state. The join to
			// DepuracionDependencia_TPP only requires the dependency row to exist.
			_dc.Parameters.Clear();
			_dc.CommandText = "SELECT de.coddepuracionproceso, de.coddependencia, de.codempleado, dc.columna, dec.valorreportado " +
						"FROM DepuracionEmpleado_TPP de " +
						"INNER JOIN DepuracionDependencia_TPP dd ON de.coddepuracionproceso = dd.coddepuracionproceso AND de.coddependencia = dd.coddependencia " +
						"INNER JOIN DepuracionEmpleadoColumna_TPP dec ON de.coddepuracionproceso = dec.coddepuracionproceso AND de.coddependencia = dec.coddependencia AND de.codempleado = dec.codempleado " +
						"INNER JOIN DepuracionColumna_TPP dc ON dec.coddepuracioncolumna = dc.coddepuracioncolumna " +
						"WHERE de.coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) +
						" AND de.coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia) +
						" AND de.coddepuracionestadoemp = " + Motor.CrearParam(_dc, "codDepuracionEstadoEmp", codDepuracionEstadoEmp) +
						" AND de.codestadoempfinal = " + Motor.CrearParam(_dc, "codEstadoEmpFinal", codEstadoEmpFinal);
			if (codEmpleado != -1)
				_dc.CommandText += " AND de.codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado);
			_dc.CommandText += " AND dc.objeto = 'EMPLEADO' AND dc.activo = 1 ORDER BY de.codempleado, dc.orden, dc.columna";
			Motor.CargarDatos(_ds, _da, "ActualizacionEmpleados");
		}
		/// <summary>
		/// Carga el dataset que contiene la información necesaria para realizar la actualización.
		/// </summary>
		/// <param name="codDepuracionProceso">Código del proceso del cual se deben obtener los datos.</param>
		/// <param name="codDependencia">Código de la dependencia del cual se deben obtener los datos.</param>
		/// <param name="codDepuracionEstadoEmp">Código del estado del empleado de los datos.</param>
		/// <param name="codEstadoEmpFinal">Código del estado de actualización final de los datos a obtener.</param>
		/// <param name="codEmpleado">Código del empleado del cual obtener sus datos. Por defecto es -1.</param>
		public void CargarInfoActualizacionFamiliares(string codDepuracionProceso, decimal codDepuracionEstadoEmp, decimal codEstadoEmpFinal, string codDependencia = "", decimal codEmpleado = -1)
		{
			// There is no join to DepuracionDependencia_TPP here, so the dependency state plays no
			// part.
			_dc.Parameters.Clear();
			_dc.CommandText = "SELECT de.coddepuracionproceso, de.codempleado, fc.consecutivo, fc.consecutivoref, dc.columna, fc.valorreportado " +
						"FROM DepuracionEmpleado_TPP de " +
						"INNER JOIN FamiliarColumna_TPP fc ON de.coddepuracionproceso = fc.coddepuracionproceso AND de.coddependencia = fc.coddependencia AND de.codempleado = fc.codempleado " +
						"INNER JOIN DepuracionColumna_TPP dc ON fc.coddepuracioncolumna = dc.coddepuracioncolumna " +
						"WHERE de.coddepuracionproceso = " + Motor.CrearParam(_dc, "codDepuracionProceso", codDepuracionProceso) +
						" AND de.coddepuracionestadoemp = " + Motor.CrearParam(_dc, "codDepuracionEstadoEmp", codDepuracionEstadoEmp) +
						" AND de.codestadoempfinal = " + Motor.CrearParam(_dc, "codEstadoEmpFinal", codEstadoEmpFinal);
			// An empty or null codDependencia reads every dependency of the process.
			if (string.IsNullOrEmpty(codDependencia) == false)
				_dc.CommandText += " AND de.coddependencia = " + Motor.CrearParam(_dc, "codDependencia", codDependencia);
			if (codEmpleado != -1)
				_dc.CommandText += " AND de.codempleado = " + Motor.CrearParam(_dc, "codEmpleado", codEmpleado);
			// Within each employee, rows sharing fc.consecutivo stay together, in dc.orden order.
			_dc.CommandText += " AND dc.objeto = 'FAMILIAR' AND dc.activo = 1 ORDER BY de.codempleado, fc.consecutivo, dc.orden, dc.columna";
			Motor.CargarDatos(_ds, _da, "ActualizacionFamiliares");
		}
		//Destructores
		/// <summary>
		/// Termina la instancia de conexión con BD.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				_cnBD.Dispose();
				_dc.Dispose();
				_ds.Dispose();
			}
			// Fields are nulled even when disposing is false, so any later call or property read
			// throws NullReferenceException.
			_cnBD = null;
			_dc = null;
			_ds = null;
			base.Dispose(disposing);
		}
	}
}
