namespace EvbeLio.SO.BD
{
	using System;
	using System.Data;
	using EVROLIN.HG.BD;

	///<summary>
	///Clase de acceso a la base de datos que contiene los métodos para procesar la tabla TareaXActividad.
	///</summary>
	public class ImportarTareaXActividadBD : BaseBD
	{
		private IDbConnection cnBD;
		private IDbCommand dcIns;

		public ImportarTareaXActividadBD(Motor motor) : base(motor)
		{
			// One connection and one insert command serve every Insertar call; both live until
			// Dispose.
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
		}

		/// <summary>
		/// Inserta un registro en la tabla TareaXActividad_TSO. 
		/// </summary>
		public void Insertar(decimal codTarea, string tarea)
		{
			Motor.Seguridad.Permiso("TareaXActividad", "I");

			dcIns.Parameters.Clear();
			dcIns.CommandText = "INSERT INTO TareaXActividad_TSO (codtarea, tarea)" +
										" VALUES (" + Motor.CrearParam(dcIns, "CodTarea", codTarea) + ", " + 
										Motor.CrearParam(dcIns, "Tarea", tarea) + ")";

			Motor.EjecutarNoQuery(dcIns);
			string Datos = string.Format(" CodTarea={0} Tarea={1}", codTarea.ToString(), tarea);
			// The audit entry follows the insert, so it is only written when the insert has
			// executed.
			Motor.Auditoria.Pista("SO", "TareaXActividad", "I", Datos);
		}
		/// <summary>
		/// Verifica si existe una tarea x actividad en la bd
		/// </summary>
		public bool ExisteTareaXActividad(string tarea)
		{
			// Case-insensitive match on the task name; a null tarea throws before the query runs.
			string Sql = "SELECT tarea FROM TareaXActividad_TSO WHERE " + Motor.Sql.Upper("tarea") + " = " + Motor.Sql.Cadena(tarea.ToUpper());
			// No match returns the empty default, which reads as "does not exist".
			string Resultado = (string)Motor.LeerEscalar(Sql, string.Empty);

			if (string.IsNullOrEmpty(Resultado))
				return false;
			else
				return true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				cnBD.Dispose();
				dcIns.Dispose();
			}
			cnBD = null;
			dcIns = null;
			base.Dispose(disposing);
		}
	}
}
