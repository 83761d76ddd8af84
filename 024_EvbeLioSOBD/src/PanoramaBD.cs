/*
 * Reads and writes Panorama_TSS rows keyed by CodPanorama, using commands built once in the
 * constructor on one shared connection and reused on every call. Insertar, Actualizar, Seleccionar
 * and Borrar all run in the same order: build an audit text from the arguments, check permission
 * for an action code, bind named parameters, execute, then record an audit trail. Seleccionar
 * fills a typed dataset that DataSource exposes. The remaining helpers build a filter command,
 * test date-range overlap between panoramas of one work centre, or read single columns as scalars.
 */
using System;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.SO.BD
{
	/// <summary>
	/// Instances hold a connection, commands and a dataset, so they need Dispose. Afterwards every
	/// one of these fields is null, and any further call throws NullReferenceException.
	/// </summary>
	public class PanoramaBD : BaseBD
	{
		private PanoramaDs dsPanorama;
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;
		private IDbDataAdapter daFiltro;
		/// <summary>
		/// This public field is never assigned in this class, so DataSourceFiltro throws
		/// NullReferenceException until it is set from outside.
		/// </summary>
		public System.Data.DataSet dsFiltro;

		public PanoramaBD(Motor MotorBD) : base(MotorBD)
		{
			dsPanorama = new PanoramaDs();
			cnBD = Motor.CrearConnection();
			
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			// The adapter runs dcSel, so the CodPanorama that Seleccionar last bound decides which
			// rows are loaded.
			daDatos = Motor.CrearDataAdapter(dcSel);
			
			// Each CrearParam call yields the placeholder text spliced into the SQL for a named
			// parameter on that command. ValorParam later sets values by these same names, so
			// renaming only one side breaks the pairing.
			dcIns.CommandText = "Insert into Panorama_TSS(CodPanorama,CodCentroTrabajo,Panorama,Estado,Presupuesto,NumeroTrabajadores,FechaIni,FechaFin) values(" +
				Motor.CrearParam(dcIns, "CodPanorama") + "," +
				Motor.CrearParam(dcIns, "CodCentroTrabajo") + "," +
				Motor.CrearParam(dcIns, "Panorama") + "," +
				Motor.CrearParam(dcIns, "Estado") + "," +
				Motor.CrearParam(dcIns, "Presupuesto") + "," +
				Motor.CrearParam(dcIns, "NumeroTrabajadores") + "," +
				Motor.CrearParam(dcIns, "FechaIni", DbType.Date, 0) + "," +
				Motor.CrearParam(dcIns, "FechaFin", DbType.Date, 0) + ")";
			// CodPanorama appears only in the WHERE clause, so Actualizar rewrites the other seven
			// columns but never changes a row's key.
			dcUpd.CommandText = "Update Panorama_TSS set CodCentroTrabajo=" + Motor.CrearParam(dcUpd, "CodCentroTrabajo") +
				",Panorama=" + Motor.CrearParam(dcUpd, "Panorama") +
				",Estado=" + Motor.CrearParam(dcUpd, "Estado") +
				",Presupuesto=" + Motor.CrearParam(dcUpd, "Presupuesto") +
				",NumeroTrabajadores=" + Motor.CrearParam(dcUpd, "NumeroTrabajadores") +
				",FechaIni=" + Motor.CrearParam(dcUpd, "FechaIni", DbType.Date, 0) +
				",FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin", DbType.Date, 0) +
                " where CodPanorama=" + Motor.CrearParam(dcUpd, "CodPanorama");

			dcDel.CommandText = "Delete from Panorama_TSS  where CodPanorama=" + Motor.CrearParam(dcDel, "CodPanorama");
			dcSel.CommandText = "Select CodPanorama,CodCentroTrabajo,Panorama,Estado,Presupuesto,NumeroTrabajadores,FechaIni,FechaFin from Panorama_TSS  where CodPanorama=" + Motor.CrearParam(dcSel, "CodPanorama");
		}
		/// <summary>
		/// When disposing is true, the connection, the dataset and the four commands are disposed.
		/// The fields are nulled in both cases, and base.Dispose runs last.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				cnBD.Dispose();
				dsPanorama.Dispose();
				
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			
			cnBD = null;
			dsPanorama = null;
			
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;

			base.Dispose(disposing);
		}

		public void Insertar(decimal CodPanorama, decimal CodCentroTrabajo, string Panorama, string Estado, object Presupuesto, object NumeroTrabajadores, DateTime FechaIni, object FechaFin)
		{
			// The audit text is built first and calls ToString on every argument it lists, so a
			// null Presupuesto or FechaFin throws before anything else runs. DBNull.Value prints
			// as empty. NumeroTrabajadores and CodCentroTrabajo are not in the audit text.
			string strAntes = " CodPanorama=" + CodPanorama.ToString() + " Panorama=" + Panorama.ToString() + " Estado=" + Estado.ToString() + " Presupuesto=" + Presupuesto.ToString() + " FechaIni=" + FechaIni.ToString() + " FechaFin=" + FechaFin.ToString();
			
			this.Motor.Seguridad.Permiso("Panorama", "I");
			
			this.Motor.ValorParam(this.dcIns, "CodPanorama", CodPanorama);
			this.Motor.ValorParam(this.dcIns, "CodCentroTrabajo", CodCentroTrabajo);
			this.Motor.ValorParam(this.dcIns, "Panorama", Panorama);
			this.Motor.ValorParam(this.dcIns, "Estado", Estado);
			this.Motor.ValorParam(this.dcIns, "Presupuesto", Presupuesto);
			this.Motor.ValorParam(this.dcIns, "NumeroTrabajadores", NumeroTrabajadores);
			this.Motor.ValorParam(this.dcIns, "FechaIni", FechaIni);
			this.Motor.ValorParam(this.dcIns, "FechaFin", FechaFin);
			
			// Pista is reached only after EjecutarNoQuery returns, so an insert that throws leaves
			// no audit record.
			this.Motor.EjecutarNoQuery(this.dcIns);
			this.Motor.Auditoria.Pista("SS", "Panorama", "I", strAntes);
		}

		public void Actualizar(decimal CodPanorama, decimal CodCentroTrabajo, string Panorama, string Estado, object Presupuesto, object NumeroTrabajadores, DateTime FechaIni, object FechaFin)
		{
			// Uses the same audit text and the same null rule as Insertar.
			string strAntes = " CodPanorama="+CodPanorama.ToString()+" Panorama="+Panorama.ToString()+" Estado="+Estado.ToString()+" Presupuesto="+Presupuesto.ToString()+" FechaIni="+FechaIni.ToString()+" FechaFin="+FechaFin.ToString();
			
			this.Motor.Seguridad.Permiso("Panorama", "U");
			
			this.Motor.ValorParam(this.dcUpd, "CodPanorama", CodPanorama);
			this.Motor.ValorParam(this.dcUpd, "CodCentroTrabajo", CodCentroTrabajo);
			this.Motor.ValorParam(this.dcUpd, "Panorama", Panorama);
			this.Motor.ValorParam(this.dcUpd, "Estado", Estado);
			this.Motor.ValorParam(this.dcUpd, "Presupuesto", Presupuesto);
			this.Motor.ValorParam(this.dcUpd, "NumeroTrabajadores", NumeroTrabajadores);
			this.Motor.ValorParam(this.dcUpd, "FechaIni", FechaIni);
			this.Motor.ValorParam(this.dcUpd, "FechaFin", FechaFin);
			
			this.Motor.EjecutarNoQuery(this.dcUpd);
			this.Motor.Auditoria.Pista("SS", "Panorama", "U", strAntes);
		}

		public void Seleccionar(decimal CodPanorama)
		{
			string strAntes = " CodPanorama=" + CodPanorama.ToString();
			
			Motor.Seguridad.Permiso("Panorama", "S");
			
			Motor.ValorParam(dcSel, "CodPanorama", CodPanorama);
			// Loads the row matching the bound CodPanorama into the Panorama_TSS table of
			// dsPanorama, which is what DataSource returns.
			Motor.CargarDatos(dsPanorama, daDatos, "Panorama_TSS");
			Motor.Auditoria.Pista("SS", "Panorama", "S", strAntes);
		}

		public void Borrar(decimal CodPanorama)
		{
			string strAntes = " CodPanorama=" + CodPanorama.ToString();
			
			Motor.Seguridad.Permiso("Panorama", "D");
			
			Motor.ValorParam(dcDel, "CodPanorama", CodPanorama);
			Motor.EjecutarNoQuery(dcDel);
			
			Motor.Auditoria.Pista("SS", "Panorama", "D", strAntes);
		}

		/// <summary>
		/// Returns a new command on cnBD that is not kept in a field, so the caller owns it. Its
		/// text holds only the " AND ..." clauses appended below, and is empty when every filter is
		/// empty. A filter is skipped when its ToString() is empty, as for "" or DBNull.Value.
		/// Example: CodPanorama 5 with the rest empty gives " AND CODPANORAMA = " followed by the
		/// placeholder of parameter CODPANORAMA.
		/// </summary>
		public IDbCommand CargarFiltro(object CodPanorama, object Panorama, object FechaIni, object FechaFin, object Estado)
		{
			var cmdFiltro = Motor.CrearCommand(cnBD);
			{
				if (CodPanorama.ToString() != "")
					cmdFiltro.CommandText += " AND CODPANORAMA = " + Motor.CrearParam(cmdFiltro, "CODPANORAMA", CodPanorama);

				if (Panorama.ToString() != "")
					cmdFiltro.CommandText += " AND " + Motor.Sql.DividirParaLike(Panorama.ToString(), "PANORAMA", cmdFiltro);

				// The dates are parsed with Fecha.ParseFecha and reduced to a short date string.
				// They go into the SQL as literals through Motor.Sql.Fecha, not as parameters.
				if (FechaIni.ToString() != "")
					cmdFiltro.CommandText += " AND FECHAINI = " + Motor.Sql.Fecha(Fecha.ParseFecha(FechaIni.ToString()).ToShortDateString());

				if (FechaFin.ToString() != "")
					cmdFiltro.CommandText += " AND FECHAFIN = " + Motor.Sql.Fecha(Fecha.ParseFecha(FechaFin.ToString()).ToShortDateString());
                
                if(Estado.ToString() != "")
					cmdFiltro.CommandText += " AND ESTADO = " + Motor.CrearParam(cmdFiltro, "ESTADO", Estado.ToString());

				return cmdFiltro;
			}
		}

		/// <summary>
		/// Returns true when the new range overlaps any other panorama of the same work centre; the
		/// row being edited is excluded by codpanorama &lt;&gt; codPanorama. fechaFin must be a
		/// DateTime or DBNull.Value, since the cast below accepts nothing else.
		/// </summary>
		public bool ExistePanoramaEnRango(decimal codPanorama, decimal codCentroTrabajo, DateTime fechaIni, object fechaFin)
		{
			IDbCommand dcSelPano = null;
			IDataReader drSelPano = null;

			try
			{
				dcSelPano = Motor.CrearCommand(cnBD);

				dcSelPano.CommandText = "SELECT fechaini, fechafin FROM Panorama_TSS WHERE codpanorama <> " + codPanorama.ToString() + " AND codcentrotrabajo = " + codCentroTrabajo.ToString();

				// The connection is opened here, and finally closes it only if it is open.
				cnBD.Open();
				drSelPano = Motor.EjecutarReader(dcSelPano);

				while (drSelPano.Read())
				{
					System.DateTime fechaInicioPanoActual = drSelPano.GetDateTime(0);
					System.DateTime fechaFinPanoActual = new System.DateTime();

					// A stored row with no end gets one day past the later of the two starts, so
					// it covers the new start whenever it began on or before it. Example: stored
					// start day 10, new start day 15 gives a stored end of day 16.
					if (fechaIni <= fechaInicioPanoActual)
						fechaFinPanoActual = fechaInicioPanoActual.AddDays(1);
					else
						fechaFinPanoActual = fechaIni.AddDays(1);

					if (!drSelPano.IsDBNull(1))
						fechaFinPanoActual = drSelPano.GetDateTime(1);

					// A DBNull fechaFin is replaced by a substitute computed afresh for each
					// stored row.
					object fechaFinNuevo = fechaFin;
					if (fechaFinNuevo == DBNull.Value)
						fechaFinNuevo = fechaIni <= fechaInicioPanoActual ? fechaInicioPanoActual.AddDays(1) : fechaIni.AddDays(1);

					// This catches a new range that starts on or before the stored start and
					// reaches it. Example: new day 5 to day 12 against a stored start of day 10
					// returns true, while day 5 to day 8 does not.
					if (fechaIni <= fechaInicioPanoActual & (DateTime)fechaFinNuevo >= fechaInicioPanoActual)
						return true;

					// This catches a stored range that starts on or before the new start and has
					// not ended by it. Example: stored day 10 to day 20 with new start day 15
					// returns true.
					if ((fechaInicioPanoActual <= fechaIni & fechaFinPanoActual >= fechaIni))
						return true;
				}

				return false;
			}
			catch
			{
				throw;
			}
			finally
			{
				// Runs on both return and exception: the connection is closed, then the command
				// and the reader are disposed.
				if (cnBD.State.Equals(ConnectionState.Open))
					cnBD.Close();

				if (dcSelPano != null)
				{
					dcSelPano.Dispose();
					dcSelPano = null;
				}

				if (drSelPano != null)
				{
					drSelPano.Dispose();
					drSelPano = null;
				}
			}
		}

		public decimal ObtenerCodCentroTrabajo(decimal codPanorama)
		{
			string mQry = "SELECT codcentrotrabajo FROM Panorama_TSS WHERE codpanorama = " + codPanorama.ToString();
			// decimal.MinusOne is the fallback handed to LeerEscalar, and the scalar is converted
			// by parsing its string form.
			decimal mReturn = decimal.Parse(Motor.LeerEscalar(mQry, decimal.MinusOne).ToString());
			return mReturn;
		}

		public string ObtenerPanoramaEstado(decimal codPanorama)
		{
			string mQry = "SELECT estado FROM Panorama_TSS WHERE codpanorama = " + codPanorama.ToString();
			string mReturn = Motor.LeerEscalar(mQry, string.Empty).ToString();
			return mReturn;
		}

		public string ObtenerPanorama(decimal codPanorama, bool historico)
		{
			string mQry = "SELECT panorama FROM Panorama_TSS WHERE codpanorama = " + codPanorama.ToString();

			// When historico is false, rows whose estado is 'H' are excluded, so the query matches
			// nothing for such a panorama.
			if (!historico)
				mQry += " AND estado <> 'H'";

			string mReturn = Motor.LeerEscalar(mQry, string.Empty).ToString();
			return mReturn;
		}

        public DataTable DataSourceFiltro
		{
			get { return this.dsFiltro.Tables["Filtro"]; }
		}
		
		public DataTable DataSource
		{
			get { return dsPanorama.Tables["Panorama_TSS"]; }
		}
	}

	public class PanoramaLsSel : LsSel
	{
		/// <summary>
		/// Passes table Panorama_TSS, columns CodPanorama and Panorama, and false to LsSel, then
		/// copies the caller's AgregarItemTodo onto the base.
		/// </summary>
		public PanoramaLsSel(Motor MotorBD, bool AgregarItemTodo)
			: base(MotorBD, "Panorama_TSS", "CodPanorama", "Panorama", false)
		{
			base.AgregarItemTodo = AgregarItemTodo;
			
		}
	}
}
