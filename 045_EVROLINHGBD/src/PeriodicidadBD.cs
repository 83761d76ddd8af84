/*
 * Wraps the Periodicidad_TH table for one Motor. The constructor opens no query itself: it builds
 * the insert, update and delete commands once, with their parameters, on a single shared
 * connection. Each write method builds an audit text, checks a permission code through
 * Motor.Seguridad, binds values to its stored command, executes it, and then records the text
 * through Motor.Auditoria. CargarDatos uses a fresh select command by key to fill the table
 * exposed by the Periodicidad property.
 */
using System;
using System.Data;

/// Trabaja con la entidad Periodicidad.
///<summary>
/// Clase PeriodicidadBD.
/// </summary>

namespace EVROLIN.HG.BD
{
	public class PeriodicidadBD : BaseBD
	{
		/// <summary>
		/// Typed dataset whose PERIODICIDAD_TH table CargarDatos fills and the Periodicidad
		/// property returns.
		/// </summary>
		public DataSet dsPeriodicidad;
		/// <summary>
		/// Shared by the three stored commands and by every command created later in this class.
		/// </summary>
		private IDbConnection cnBD;
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;

		public PeriodicidadBD(Motor MotorBD) : base (MotorBD)
		{
            dsPeriodicidad = new PeriodicidadDs();
            cnBD = this.Motor.CrearConnection();
            dcIns = this.Motor.CrearCommand(cnBD);
            dcUpd = this.Motor.CrearCommand(cnBD);
            dcDel = this.Motor.CrearCommand(cnBD);
            dcSel = this.Motor.CrearCommand(cnBD);



            // CrearParam returns the placeholder text and registers the parameter on the command,
            // so the names used here must match those later passed to ValorParam; FechaEjecucion
            // is declared as DbType.Date.
            dcIns.CommandText = "Insert into Periodicidad_TH (Llave,Frecuencia,UnidadTiempo,FechaEjecucion) Values (" + this.Motor.CrearParam(dcIns, "Llave") + "," + this.Motor.CrearParam(dcIns, "Frecuencia") + "," + this.Motor.CrearParam(dcIns, "UnidadTiempo") + "," + this.Motor.CrearParam(dcIns, "FechaEjecucion", DbType.Date, 0) + ")";
            dcUpd.CommandText = "Update Periodicidad_TH set Frecuencia = " + this.Motor.CrearParam(dcUpd, "Frecuencia") + ",UnidadTiempo = " + this.Motor.CrearParam(dcUpd, "UnidadTiempo") + ",FechaEjecucion= " + this.Motor.CrearParam(dcUpd, "FechaEjecucion", DbType.Date, 0) + " WHERE Llave=" + this.Motor.CrearParam(dcUpd, "Llave");
            dcDel.CommandText = "Delete Periodicidad_TH where Llave = " + this.Motor.CrearParam(dcDel, "Llave");
        }

		// Periodicidad: Insertar
		public void Insertar(string Llave,decimal Frecuencia,string UnidadTiempo,DateTime FechaEjecucion)
		{
            // The audit text is built first, so a null Llave or UnidadTiempo throws on ToString
            // before the permission check or any database call.
            string vDatos = " Llave=" + Llave.ToString() + " Frecuencia=" + Frecuencia.ToString() + " UnidadTiempo=" + UnidadTiempo.ToString() + " FechaEjecucion=" + FechaEjecucion.ToString();
            this.Motor.Seguridad.Permiso("Periodicidad","I");
            this.Motor.ValorParam(dcIns, "Llave", Llave);
            this.Motor.ValorParam(dcIns, "Frecuencia", Frecuencia);
            this.Motor.ValorParam(dcIns, "UnidadTiempo", UnidadTiempo);
            this.Motor.ValorParam(dcIns, "FechaEjecucion", FechaEjecucion);
            this.Motor.EjecutarNoQuery(dcIns);
            // The audit entry is written only after EjecutarNoQuery has returned.
            this.Motor.Auditoria.Pista("HG", "Periodicidad_TH", "I", vDatos);	   
		}

        /// <summary>
        /// Same sequence as Insertar, but under permission code "U" and on the update command,
        /// which matches the row by Llave.
        /// </summary>
        public void Modificar(string Llave, decimal Frecuencia, string UnidadTiempo, DateTime FechaEjecucion)
        {
            string vDatos = " Llave=" + Llave.ToString() + " Frecuencia=" + Frecuencia.ToString() + " UnidadTiempo=" + UnidadTiempo.ToString() + " FechaEjecucion=" + FechaEjecucion.ToString();
            this.Motor.Seguridad.Permiso("Periodicidad", "U");
            this.Motor.ValorParam(dcUpd, "Llave", Llave);
            this.Motor.ValorParam(dcUpd, "Frecuencia", Frecuencia);
            this.Motor.ValorParam(dcUpd, "UnidadTiempo", UnidadTiempo);
            this.Motor.ValorParam(dcUpd, "FechaEjecucion", FechaEjecucion);
            this.Motor.EjecutarNoQuery(dcUpd);
            this.Motor.Auditoria.Pista("HG", "Periodicidad_TH", "U", vDatos);
        }

        public IDbCommand CargarFiltro(string Llave)
        {
            IDbCommand dc;
            using (dc = this.Motor.CrearCommand(cnBD))
            {
                // An empty Llave leaves the command text unchanged; otherwise a key condition is
                // appended with its value bound.
                if (Llave != "") dc.CommandText += " AND LLAVE = " + this.Motor.CrearParam(dc, "LLAVE", Llave);
            }
            return dc;
        }

		// Periodicidad: CargarDatos
		public void CargarDatos(string Llave)
		{
			IDbCommand dc;
			
			using(dc = this.Motor.CrearCommand(cnBD))
			{
                // The placeholder is created in the text before ValorParam sets its value, which
                // needs the parameter to exist.
                dc.CommandText = "Select Llave,Frecuencia,UnidadTiempo,FechaEjecucion From Periodicidad_TH where Llave =  " + this.Motor.CrearParam(dc, "Llave");
				this.Motor.Seguridad.Permiso("Periodicidad","S");
                this.Motor.ValorParam(dc, "Llave", Llave);
				// Rows for the key are loaded into the table returned by the Periodicidad
				// property.
				this.Motor.CargarDatos(Periodicidad,dc);
			}
		}
        public void BorrarPeriodicidad(string Llave)
        {
            string vDatos = " Llave=" + Llave.ToString();
            this.Motor.Seguridad.Permiso("Periodicidad", "D");
            this.Motor.ValorParam(dcDel, "Llave", Llave);
            this.Motor.EjecutarNoQuery(dcDel);
            this.Motor.Auditoria.Pista("HG", "Periodicidad", "D", vDatos);
        }

		/// <summary>
		/// Looks the table up by name, so it returns null if the dataset has no PERIODICIDAD_TH
		/// table.
		/// </summary>
		public DataTable Periodicidad
		{
			get { return  dsPeriodicidad.Tables["PERIODICIDAD_TH"]; }
		}
	}
}
