/*
 * Reads and writes HistoricoPrestacion_TPE rows through Motor, with a permission check before the
 * main operations and an audit record after them. The constructor opens one connection and four
 * reusable commands, and it binds the data adapter to the select command. Every load therefore
 * fills the shared dataset table that DataSource exposes, and the audit JSON is serialized from
 * that table. An insert audits the row after it is written, an update audits the row before and
 * after, and a delete audits the row before removal. The two Existe methods test for date-range
 * overlap with throwaway commands.
 */
using System;
using System.Data;
using System.Data.Common;
using EVROLIN.HG.BD;

namespace EvbeLio.PE.BD
{
	public class HistoricoPrestacionBD : BaseBD
	{
		/// <summary>
		/// Shared dataset: loads fill it, and DataSource and the audit serialization read from it.
		/// </summary>
		private HistoricoPrestacionDs dsHistoricoPrestacion;
		private IDbConnection cnBD;
		/// <summary>
		/// Each command is reused across calls, so each method clears its parameters before
		/// rebuilding its text.
		/// </summary>
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcSel;
		private IDbCommand dcDel;
		private IDbDataAdapter daDatos;

		#region Constructores

		public HistoricoPrestacionBD(Motor motor) : base(motor)
		{
			dsHistoricoPrestacion = new HistoricoPrestacionDs();

			cnBD = Motor.CrearConnection();
			
			dcIns	= Motor.CrearCommand(cnBD);
			dcUpd	= Motor.CrearCommand(cnBD);
			dcSel	= Motor.CrearCommand(cnBD);
			dcDel	= Motor.CrearCommand(cnBD);

			// The adapter wraps dcSel, so whatever text dcSel holds when CargarDatos runs decides
			// what gets loaded.
			daDatos = Motor.CrearDataAdapter(dcSel); 
		}
		#endregion
		
		#region Metodos Publicos

		public void Seleccionar(decimal codHistoricoPrestacion)
		{
			Motor.Seguridad.Permiso("HistoricoPrestacion", "S");

			// CrearParam adds a parameter to dcSel on each call, so clearing stops parameters from
			// an earlier call from piling up.
			dcSel.Parameters.Clear();

			dcSel.CommandText = "SELECT codhistoricoprestacion, codempleado, fechaingreso, fecharetiro, nombramientofecha, nombramientonumero, posesionfecha, posesionnumero, codempresa, tiempototal, tiempoausencias FROM HistoricoPrestacion_TPE" +
				" WHERE codhistoricoprestacion = " + Motor.CrearParam(dcSel,"CodHistoricoPrestacion", codHistoricoPrestacion);

			Motor.CargarDatos(dsHistoricoPrestacion, daDatos, "HistoricoPrestacion_TPE");
			
			// Records a read audit entry containing the rows just loaded.
			string jsDatos = Motor.Auditoria.SerializarJson(DataSource);
			Motor.Auditoria.Pista("PE", "HistoricoPrestacion", "S", jsDatos);
		}

        /// <summary>
        /// Runs the same query as Seleccionar but skips the permission check and the audit record;
        /// the write methods use it to take row snapshots for their own audit entries.
        /// </summary>
        public void SeleccionarSimple(decimal codHistoricoPrestacion)
        {
            dcSel.Parameters.Clear();

            dcSel.CommandText = "SELECT codhistoricoprestacion, codempleado, fechaingreso, fecharetiro, nombramientofecha, nombramientonumero, posesionfecha, posesionnumero, codempresa, tiempototal, tiempoausencias FROM HistoricoPrestacion_TPE" +
                " WHERE codhistoricoprestacion = " + Motor.CrearParam(dcSel, "CodHistoricoPrestacion", codHistoricoPrestacion);

            Motor.CargarDatos(dsHistoricoPrestacion, daDatos, "HistoricoPrestacion_TPE");
        }

		#region Filtrar	

		/// <summary>
		/// Returns a new command that holds only " AND ..." conditions; it has no SELECT and no
		/// WHERE, so the caller must prepend a base query and must dispose the command. When both
		/// arguments are DBNull, the text stays empty. For example, codEmpleado 5 with codEmpresa
		/// DBNull gives " AND CODEMPLEADO = " followed by its parameter, and the value is passed as
		/// a string.
		/// </summary>
		public IDbCommand CargarFiltro(object codEmpleado, object codEmpresa)
		{
			Motor.Seguridad.Permiso("HistoricoPrestacion", "S");
			
			var dcFlt = Motor.CrearCommand(cnBD);
			{
				// Only DBNull.Value marks an argument as absent; any other value adds a condition.
				if (codEmpleado != DBNull.Value)
					dcFlt.CommandText += " AND CODEMPLEADO = " + Motor.CrearParam(dcFlt, "CODEMPLEADO", codEmpleado.ToString());

				if (codEmpresa != DBNull.Value)
					dcFlt.CommandText += " AND CODEMPRESA = " + Motor.CrearParam(dcFlt, "CODEMPRESA", codEmpresa.ToString());
				
				return dcFlt;
			}
		}
		#endregion
		
		#region Adicionar Registro

		public void Insertar( decimal codHistoricoPrestacion, decimal codEmpleado, DateTime fechaIngreso, DateTime fechaRetiro, DateTime nombramientoFecha, string nombramientoNumero, DateTime posesionFecha, string posesionNumero, decimal codEmpresa, decimal tiempoTotal, decimal tiempoAusencias)
		{
			Motor.Seguridad.Permiso("HistoricoPrestacion", "I");
			
			dcIns.Parameters.Clear();
			// The parameters are appended in the same order as the column list, so a new column
			// must be added in both places at the same position.
			dcIns.CommandText = "INSERT INTO HistoricoPrestacion_TPE (codhistoricoprestacion, codempleado, fechaingreso, fecharetiro, nombramientofecha, nombramientonumero, posesionfecha, posesionnumero, codempresa, tiempototal, tiempoausencias) VALUES (" +
				Motor.CrearParam(dcIns,"CodHistoricoPrestacion", codHistoricoPrestacion) + ", " +
				Motor.CrearParam(dcIns,"CodEmpleado", codEmpleado) + ", " +
				Motor.CrearParam(dcIns,"FechaIngreso", fechaIngreso) + ", " +
				Motor.CrearParam(dcIns,"FechaRetiro", fechaRetiro) + ", " +
				Motor.CrearParam(dcIns,"NombramientoFecha", nombramientoFecha) + ", " +
				Motor.CrearParam(dcIns,"NombramientoNumero", nombramientoNumero) + ", " +
				Motor.CrearParam(dcIns,"PosesionFecha", posesionFecha) + ", " +
				Motor.CrearParam(dcIns,"PosesionNumero", posesionNumero) + ", " +
				Motor.CrearParam(dcIns,"CodEmpresa", codEmpresa) + ", " +
				Motor.CrearParam(dcIns,"TiempoTotal", tiempoTotal) + ", " +
				Motor.CrearParam(dcIns,"TiempoAusencias", tiempoAusencias) + ")";

			Motor.EjecutarNoQuery(dcIns);
			// Reloads the inserted row so that the audit records it as stored.
			SeleccionarSimple(codHistoricoPrestacion);
			
			string jsDatos = Motor.Auditoria.SerializarJson(DataSource);
			Motor.Auditoria.Pista("PE", "HistoricoPrestacion", "I", jsDatos);
		}
		#endregion
		
		#region Actualizar Registro

		public void Actualizar(decimal codHistoricoPrestacion, decimal codEmpleado, DateTime fechaIngreso, DateTime fechaRetiro, DateTime nombramientoFecha, string nombramientoNumero, DateTime posesionFecha, string posesionNumero, decimal codEmpresa, decimal tiempoTotal, decimal tiempoAusencias)
		{
			Motor.Seguridad.Permiso("HistoricoPrestacion", "U");
			
			dcUpd.Parameters.Clear();
			dcUpd.CommandText = "UPDATE HistoricoPrestacion_TPE SET codempleado = " + Motor.CrearParam(dcUpd, "CodEmpleado", codEmpleado) + 
				", fechaingreso = " + Motor.CrearParam(dcUpd, "FechaIngreso", fechaIngreso) + 
				", fecharetiro = " + Motor.CrearParam(dcUpd, "FechaRetiro", fechaRetiro) + 
				", nombramientofecha = " + Motor.CrearParam(dcUpd, "NombramientoFecha", nombramientoFecha) + 
				", nombramientonumero = " + Motor.CrearParam(dcUpd, "NombramientoNumero", nombramientoNumero) + 
				", posesionfecha = " + Motor.CrearParam(dcUpd, "PosesionFecha", posesionFecha) + ", posesionnumero = " + Motor.CrearParam(dcUpd, "PosesionNumero", posesionNumero) + 
				", codempresa = " + Motor.CrearParam(dcUpd, "CodEmpresa", codEmpresa) + ", tiempototal = " + Motor.CrearParam(dcUpd, "TiempoTotal", tiempoTotal) + 
				", tiempoausencias = " + Motor.CrearParam(dcUpd, "TiempoAusencias", tiempoAusencias) + 
				" WHERE codhistoricoprestacion = " + Motor.CrearParam(dcUpd, "CodHistoricoPrestacion", codHistoricoPrestacion);

			// The before-image must be taken before dcUpd runs; moving it later would record the
			// new values as the old ones.
			SeleccionarSimple(codHistoricoPrestacion);
			string jsAnterior = Motor.Auditoria.SerializarJson(DataSource);

			Motor.EjecutarNoQuery(dcUpd);

            // Reloads the row after the update to get the after-image.
            SeleccionarSimple(codHistoricoPrestacion);
            string jsDatos = Motor.Auditoria.SerializarJson(DataSource);
            
            // Pista receives the new JSON first and the previous JSON second.
            Motor.Auditoria.Pista("PE", "HistoricoPrestacion", "U", jsDatos, jsAnterior);
        }
		#endregion
		
		#region Eliminar Registro

		public void Eliminar(decimal codHistoricoPrestacion)
		{
			Motor.Seguridad.Permiso("HistoricoPrestacion", "D");

			dcDel.Parameters.Clear();
			dcDel.CommandText = "DELETE FROM HistoricoPrestacion_TPE WHERE codhistoricoprestacion = " + Motor.CrearParam(dcDel, "CodHistoricoPrestacion", codHistoricoPrestacion);

            // The snapshot must come before the DELETE, because afterwards the row no longer
            // exists to serialize.
            SeleccionarSimple(codHistoricoPrestacion);
            string jsDatos = Motor.Auditoria.SerializarJson(DataSource);

            Motor.EjecutarNoQuery(dcDel);
			
			Motor.Auditoria.Pista("PE", "HistoricoPrestacion", "D", jsDatos);
		}
        #endregion

        #region Funciones para controlar la integridad de la planta
        /// <summary>
        /// Función que me funcione si existe un registro cuando la fecha de inicio o fin se encuentra
        /// en un intervalo de la fecha de ingreso y retiro de la tabla de la planta
        /// </summary>
        public bool ExisteRegistroEnPlanta(decimal codEmpleado, DateTime fechaIni, DateTime fechaFin)
        {
            // A separate command on the shared connection, disposed when the using block ends.
            using (IDbCommand dcSelRegistro = Motor.CrearCommand(cnBD))
            {
                // Two periods overlap when the existing start is on or before fechaFin and the
                // existing end is on or after fechaIni. For example, an existing period from day
                // 10 to 20 and a query from 15 to 30 match, because 10 <= 30 and 20 >= 15.
                dcSelRegistro.CommandText = " SELECT 1 FROM Vinculacion_TPP " +
                    " WHERE codempleado = " + Motor.CrearParam(dcSelRegistro, "CodEmpleado", codEmpleado) +
                    " AND fechaingresoempresa <= " + Motor.CrearParam(dcSelRegistro, "FechaFin", fechaFin) +
                    " AND retirofecha >= " + Motor.CrearParam(dcSelRegistro, "FechaIni", fechaIni); ;
                // The query yields 1 on a match, which converts to true; a value of 0 converts to
                // false.
                return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(dcSelRegistro, 0)));

            }
        }
        /// <summary>
        /// Función que me funcione si existe un registro cuando la fecha de inicio o fin se encuentra
        /// en un intervalo de la fecha de ingreso y retiro de la tabla de los historicos
        /// </summary>
        public bool ExisteRegistroEnHistoricos(decimal codEmpleado, DateTime fechaIni, DateTime fechaFin, decimal codHistoricoPrestacion = 0)
        {
            using (IDbCommand dcSelRegistro = Motor.CrearCommand(cnBD))
            {
                // Excludes the row whose code is given, so an update does not count its own row as
                // an overlap. With the default of 0, only a row with code 0 is excluded.
                dcSelRegistro.CommandText = " SELECT 1 FROM HistoricoPrestacion_TPE " +
                    " WHERE codempleado = " + Motor.CrearParam(dcSelRegistro, "CodEmpleado", codEmpleado) +
                    " AND fechaingreso <= " + Motor.CrearParam(dcSelRegistro, "FechaFin", fechaFin) +
                    " AND fecharetiro >= " + Motor.CrearParam(dcSelRegistro, "FechaIni", fechaIni) +
                    " AND codhistoricoprestacion <> " + Motor.CrearParam(dcSelRegistro, "codHistoricoPrestacion", codHistoricoPrestacion);
                return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(dcSelRegistro, 0)));

            }
        }
        #endregion


        #endregion

        #region Propiedades

        /// <summary>
        /// Returns whatever the most recent load left in the shared table.
        /// </summary>
        public DataTable DataSource
        {
            get
            {
                return dsHistoricoPrestacion.Tables["HistoricoPrestacion_TPE"];
            }
        }
        #endregion

        #region Metodos Privados	

        /// <summary>
        /// Frees the dataset, connection and commands only when disposing, but nulls the fields on
        /// both paths.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                dsHistoricoPrestacion.Dispose();
				
                cnBD.Dispose();
				
                dcIns.Dispose();
                dcUpd.Dispose();
                dcSel.Dispose();
                dcDel.Dispose();
				
            }
            dsHistoricoPrestacion = null;
			
            cnBD	= null;
			
            dcIns	= null;
            dcUpd	= null;
            dcSel	= null;
            dcDel	= null;

            base.Dispose( disposing );
        }
		#endregion
	}
}
