namespace EvbeLio.SO.BD
{
	using System;
	using System.Data;
	using EVROLIN.HG.BD;

	///<summary>
	///Clase de acceso a la base de datos que contiene los métodos para procesar la tabla ActividadXZona.
	///</summary>
	public class ImportarActividadXZonaBD : BaseBD
	{
		private IDbConnection cnBD;
		private IDbCommand dcIns;

		/// <summary>
		/// One connection and one insert command serve every Insertar call; both live until
		/// Dispose.
		/// </summary>
		public ImportarActividadXZonaBD(Motor motor) : base(motor)
		{
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
		}

		/// <summary>
		/// Inserta un registro en la tabla ActividadXZona_TSO. 
		/// </summary>
		public void Insertar(decimal codActividad, string codZona, string actividad)
		{
			// Permission is checked before the command is built, so no insert runs without the "I"
			// right.
			Motor.Seguridad.Permiso("ActividadXZona", "I");

			dcIns.Parameters.Clear();
			dcIns.CommandText = "INSERT INTO ActividadXZona_TSO (codactividad, codzona, actividad)" +
										" VALUES (" + Motor.CrearParam(dcIns, "CodActividad", codActividad) + ", " + 
										Motor.CrearParam(dcIns, "CodZona", codZona) + ", " + 
										Motor.CrearParam(dcIns, "Actividad", actividad) + ")";

			Motor.EjecutarNoQuery(dcIns);
			string Datos = string.Format(" CodActividad={0} CodZona={1} Actividad={2}", codActividad.ToString(), codZona, actividad);
			// The audit entry is written only after the insert has executed; a failed insert
			// leaves no trail.
			Motor.Auditoria.Pista("SO", "ActividadXZona", "I", Datos);
		}

		/// <summary>
		/// Verifica si existe una actividad x zona en la bd
		/// </summary>
		public bool ExisteActividadXZona(decimal codActividad)
		{
			string Sql = "SELECT actividad FROM ActividadXZona_TSO WHERE codactividad = " + codActividad.ToString();

			// An empty string is the default when no row matches, so a missing row and an empty
			// actividad both count as absent.
			string Resultado = (string)Motor.LeerEscalar(Sql, string.Empty);

			if (!string.IsNullOrEmpty(Resultado))
				return true;
			else
				return false;
		}

		/// <summary>
		/// Verifica si existe una actividad x zona en la bd
		/// </summary>
		public bool ExisteActividadXZona(string codZona, string actividad)
		{
			// Case-insensitive match: both the column and the argument are upper-cased, so
			// "Soldar" matches "SOLDAR". A null actividad throws before the query runs.
			string Sql = "SELECT actividad FROM ActividadXZona_TSO WHERE codzona = " + Motor.Sql.Cadena(codZona) + " AND " + Motor.Sql.Upper("actividad") + " = " + Motor.Sql.Cadena(actividad.ToUpper());

			string Resultado = (string)Motor.LeerEscalar(Sql, string.Empty);

			if (!string.IsNullOrEmpty(Resultado))
				return true;
			else
				return false;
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
