/*
 * Inserts, updates, reads and deletes rows of Inscripcion_TBS keyed by program, subprogram and the
 * inscribed person's document number, and answers yes/no checks about a program, subprogram or
 * person. The constructor prepares four parameterized commands on one shared connection. Insertar,
 * Actualizar, Seleccionar and Borrar each fill parameter values and run their command, with a
 * Motor.Seguridad.Permiso call before and a Motor.Auditoria.Pista record after, both given the
 * same operation letter. Seleccionar fills a dataset that DataSource then exposes, so DataSource
 * reflects the last selection. The Control methods and participant lookups run single-value
 * queries through Motor.LeerEscalar and parse the result.
 */
using System;
using System.Data;
using System.Data.Common;
using EVROLIN.HG.BD;

namespace EvbeLio.BS.BD
{
	/// <summary>
	/// Data-access class for Inscripcion_TBS built on BaseBD, whose Motor supplies connections,
	/// commands, parameters, security checks and audit records.
	/// </summary>
	public class InscripcionBD : BaseBD
	{

		/// <summary>
		/// Holds the rows loaded by Seleccionar and is disposed with this object.
		/// </summary>
		private InscripcionDs dsInscripcion;
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		/// <summary>
		/// Single connection shared by the four prepared commands and by the command CargarFiltro
		/// creates.
		/// </summary>
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;

	
		/// <summary>
		/// Creates the dataset, the shared connection and four commands, then sets each command's
		/// SQL text.
		/// </summary>
		public InscripcionBD(Motor MotorBD) : base(MotorBD)
		{
			dsInscripcion = new InscripcionDs();

			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);

			// The adapter wraps dcSel, so loading through daDatos runs the keyed select with the
			// parameter values last set on dcSel.
			daDatos = Motor.CrearDataAdapter(dcSel);
			
			// Parameters are declared once here by name, and the CRUD methods later assign values
			// to these same names, so a name changed here must also change in the matching
			// Motor.ValorParam calls. FechaInscripcion is the only one created with an explicit
			// DbType.Date.
			dcIns.CommandText = "Insert into Inscripcion_TBS(" +
				"CodPrograma" +
				",CodSubPrograma" +
				",NumDocInscrito" +
				",CodConvenio" +
				",TipoDoc" +
				",CodEmpleado" +
				",Relacion" +
				",FechaInscripcion" +
				",NombreInscrito" +
				",CodResultado" +
				",ValorEmpleado" +
				",Obs" +
				") values(" +
				Motor.CrearParam(dcIns, "CodPrograma") +
				"," + Motor.CrearParam(dcIns, "CodSubPrograma") +
				"," + Motor.CrearParam(dcIns, "NumDocInscrito") +
				"," + Motor.CrearParam(dcIns, "CodConvenio") +
				"," + Motor.CrearParam(dcIns, "TipoDoc") +
				"," + Motor.CrearParam(dcIns, "CodEmpleado") +
				"," + Motor.CrearParam(dcIns, "Relacion") +
				"," + Motor.CrearParam(dcIns, "FechaInscripcion", DbType.Date, 0) +
				"," + Motor.CrearParam(dcIns, "NombreInscrito") +
				"," + Motor.CrearParam(dcIns, "CodResultado") +
				"," + Motor.CrearParam(dcIns, "ValorEmpleado") +
				"," + Motor.CrearParam(dcIns, "Obs") +
				")";
			// The three key columns appear only in the where clause, so Actualizar can change the
			// nine other columns but never moves a row to a different key.
			dcUpd.CommandText = "Update Inscripcion_TBS set " +
				"CodConvenio=" + Motor.CrearParam(dcUpd, "CodConvenio") +
				",TipoDoc=" + Motor.CrearParam(dcUpd, "TipoDoc") +
				",CodEmpleado=" + Motor.CrearParam(dcUpd, "CodEmpleado") +
				",Relacion=" + Motor.CrearParam(dcUpd, "Relacion") +
				",FechaInscripcion=" + Motor.CrearParam(dcUpd, "FechaInscripcion", DbType.Date, 0) +
				",NombreInscrito=" + Motor.CrearParam(dcUpd, "NombreInscrito") +
				",CodResultado=" + Motor.CrearParam(dcUpd, "CodResultado") +
				",ValorEmpleado=" + Motor.CrearParam(dcUpd, "ValorEmpleado") +
				",Obs=" + Motor.CrearParam(dcUpd, "Obs") +
				" where CodPrograma=" + Motor.CrearParam(dcUpd, "CodPrograma") +
				" And CodSubPrograma=" + Motor.CrearParam(dcUpd, "CodSubPrograma") +
				" And NumDocInscrito=" + Motor.CrearParam(dcUpd, "NumDocInscrito") ;

			dcDel.CommandText = "Delete from Inscripcion_TBS  where " +
				" CodPrograma=" + Motor.CrearParam(dcDel, "CodPrograma") +
				" And CodSubPrograma=" + Motor.CrearParam(dcDel, "CodSubPrograma") +
				" And NumDocInscrito=" + Motor.CrearParam(dcDel, "NumDocInscrito");

			// Selects the twelve columns of one enrolment by its three-part key, so a call loads
			// only rows matching that key.
			dcSel.CommandText = "Select " +
				"CodPrograma" +
				",CodSubPrograma" +
				",NumDocInscrito" +
				",CodConvenio" +
				",TipoDoc" +
				",CodEmpleado" +
				",Relacion" +
				",FechaInscripcion" +
				",NombreInscrito" +
				",CodResultado" +
				",ValorEmpleado" +
				",Obs" +
				" from Inscripcion_TBS  where " +
				" CodPrograma=" + Motor.CrearParam(dcSel, "CodPrograma") +
				" And CodSubPrograma=" + Motor.CrearParam(dcSel, "CodSubPrograma") +
				" And NumDocInscrito=" + Motor.CrearParam(dcSel, "NumDocInscrito")	;
			
		}

		/// <summary>
		/// With disposing true, the connection, dataset and four commands are disposed; the fields
		/// are set to null in both cases before the base class runs its own disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                cnBD.Dispose();
				dsInscripcion.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}

			cnBD = null;
			dsInscripcion = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			base.Dispose(disposing);

		}

		

		public void Insertar(decimal CodPrograma, decimal CodSubPrograma, string NumDocInscrito, Object CodConvenio, decimal TipoDoc, decimal CodEmpleado, string Relacion, DateTime FechaInscripcion, string NombreInscrito, Object CodResultado, Object ValorEmpleado, Object Obs)
		{
			// The audit text is built first. Example: CodPrograma 3 and CodSubPrograma 1 make it
			// start with " CodPrograma=3 CodSubPrograma=1".
			string cadenaEvento = " CodPrograma=" + CodPrograma.ToString() + " CodSubPrograma=" + CodSubPrograma.ToString() + " NumDocInscrito=" + NumDocInscrito.ToString() + " CodConvenio=" + CodConvenio.ToString() + " TipoDoc=" + TipoDoc.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Relacion=" + Relacion.ToString() + " FechaInscripcion=" + FechaInscripcion.ToString() + " NombreInscrito=" + NombreInscrito.ToString() + " CodResultado=" + CodResultado.ToString() + " ValorEmpleado=" + ValorEmpleado.ToString() + " Obs=" + Obs.ToString() ;
			// The letter "I" goes both to the permission check and to the audit record below;
			// Actualizar, Seleccionar and Borrar use "U", "S" and "D" the same way.
			Motor.Seguridad.Permiso("Inscripcion", "I");
			Motor.ValorParam(dcIns, "CodPrograma", CodPrograma);
			Motor.ValorParam(dcIns, "CodSubPrograma", CodSubPrograma);
			Motor.ValorParam(dcIns, "NumDocInscrito", NumDocInscrito);
			Motor.ValorParam(dcIns, "CodConvenio", CodConvenio);
			Motor.ValorParam(dcIns, "TipoDoc", TipoDoc);
			Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcIns, "Relacion", Relacion);
			Motor.ValorParam(dcIns, "FechaInscripcion", FechaInscripcion);
			Motor.ValorParam(dcIns, "NombreInscrito", NombreInscrito);
			Motor.ValorParam(dcIns, "CodResultado", CodResultado);
			Motor.ValorParam(dcIns, "ValorEmpleado", ValorEmpleado);
			Motor.ValorParam(dcIns, "Obs", Obs);
			// Runs the insert on the shared connection; the audit record is written only after
			// this call returns.
			Motor.EjecutarNoQuery(dcIns);
			Motor.Auditoria.Pista("BS", "Inscripcion", "I",cadenaEvento);
		}


		/// <summary>
		/// Same parameter flow as Insertar but on dcUpd; the first three arguments pick the row and
		/// are not changed.
		/// </summary>
		public void Actualizar(decimal CodPrograma, decimal CodSubPrograma, string NumDocInscrito, Object CodConvenio, decimal TipoDoc, decimal CodEmpleado, string Relacion, DateTime FechaInscripcion, string NombreInscrito, Object CodResultado, Object ValorEmpleado, Object Obs)
		{
			string cadenaEvento = " CodPrograma=" + CodPrograma.ToString() + " CodSubPrograma=" + CodSubPrograma.ToString() + " NumDocInscrito=" + NumDocInscrito.ToString() + " CodConvenio=" + CodConvenio.ToString() + " TipoDoc=" + TipoDoc.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Relacion=" + Relacion.ToString() + " FechaInscripcion=" + FechaInscripcion.ToString() + " NombreInscrito=" + NombreInscrito.ToString() + " CodResultado=" + CodResultado.ToString() + " ValorEmpleado=" + ValorEmpleado.ToString() + " Obs=" + Obs.ToString() ;
			Motor.Seguridad.Permiso("Inscripcion", "U");
			Motor.ValorParam(dcUpd, "CodPrograma", CodPrograma);
			Motor.ValorParam(dcUpd, "CodSubPrograma", CodSubPrograma);
			Motor.ValorParam(dcUpd, "NumDocInscrito", NumDocInscrito);
			Motor.ValorParam(dcUpd, "CodConvenio", CodConvenio);
			Motor.ValorParam(dcUpd, "TipoDoc", TipoDoc);
			Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcUpd, "Relacion", Relacion);
			Motor.ValorParam(dcUpd, "FechaInscripcion", FechaInscripcion);
			Motor.ValorParam(dcUpd, "NombreInscrito", NombreInscrito);
			Motor.ValorParam(dcUpd, "CodResultado", CodResultado);
			Motor.ValorParam(dcUpd, "ValorEmpleado", ValorEmpleado);
			Motor.ValorParam(dcUpd, "Obs", Obs);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("BS", "Inscripcion", "U",cadenaEvento );
		}

		public void Seleccionar(decimal CodPrograma, decimal CodSubPrograma, string NumDocInscrito   )
		{
			string cadenaEvento = " CodPrograma=" + CodPrograma.ToString() + " CodSubPrograma=" + CodSubPrograma.ToString() + " NumDocInscrito=" + NumDocInscrito.ToString() ;
			Motor.Seguridad.Permiso("Inscripcion", "S");
			Motor.ValorParam(dcSel, "CodPrograma", CodPrograma);
			Motor.ValorParam(dcSel, "CodSubPrograma", CodSubPrograma);
			Motor.ValorParam(dcSel, "NumDocInscrito", NumDocInscrito);
			// Fills table "Inscripcion_TBS" of dsInscripcion through daDatos, which runs dcSel
			// with the three key values just set.
			Motor.CargarDatos(dsInscripcion, daDatos, "Inscripcion_TBS");
			Motor.Auditoria.Pista("BS", "Inscripcion", "S", cadenaEvento);
				
		}
		
		public void Borrar(decimal CodPrograma, decimal CodSubPrograma, string NumDocInscrito)
		{
			string cadenaEvento = " CodPrograma=" + CodPrograma.ToString() + " CodSubPrograma=" + CodSubPrograma.ToString() + " NumDocInscrito=" + NumDocInscrito.ToString() ;
			Motor.Seguridad.Permiso("Inscripcion", "D");
			Motor.ValorParam(dcDel, "CodPrograma", CodPrograma);
			Motor.ValorParam(dcDel, "CodSubPrograma", CodSubPrograma);
			Motor.ValorParam(dcDel, "NumDocInscrito", NumDocInscrito);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("BS", "Inscripcion", "D",cadenaEvento);
		}

		/// <summary>
		/// Gives callers the table filled by the most recent Seleccionar.
		/// </summary>
		public DataTable DataSource
		{
			get { return dsInscripcion.Tables["Inscripcion_TBS"]; }
		}


		/// <summary>
		/// Returns false only when the program and subprogram are both in state 'F' and the
		/// configuration value read below is not "S"; every other case returns true.
		/// </summary>
		public bool ControlEstadoPrograma(int CodPrograma, int CodSubPrograma)
		{
			String cons;
			long bandera; 
			String estadoEvento = Motor.LeerConfiguracion(6165, "N");

			// Counts rows where the subprogram's state equals its program's state and both are
			// 'F'; the integer codes are written into the SQL text.
			cons = "   SELECT COUNT(1) N " +
						"	FROM PROGRAMA_TBS PR " +
							"	INNER JOIN SUBPROGRAMA_TBS SPR ON SPR.CODPROGRAMA = PR.CODPROGRAMA AND SPR.CODESTADO = PR.ESTADO " +
							"	WHERE PR.CODPROGRAMA = " + CodPrograma.ToString() + " AND " +
							"	      SPR.CODSUBPROGRAMA = " + CodSubPrograma.ToString() + " AND "  +
			                "	      PR.ESTADO IN  ('F') AND "  +
			                "	      SPR.CODESTADO IN ('F')";

			bandera = Int64.Parse((Motor.LeerEscalar(cons, 0)).ToString());

			// Trace: count 1 with configuration "S" gives true, count 1 with "N" gives false, and
			// count 0 gives true whatever the configuration.
			if (bandera > 0)
				if (estadoEvento.Equals("S"))  return true;
				else  return false;
			else return true;
				
		}


		/// <summary>
		/// Returns true while the subprogram still has room for another enrolment.
		/// </summary>
		public bool ControlCupo(decimal CodPrograma, decimal CodSubPrograma)
		{
			String cons;
			decimal inscritos;
			cons = "Select count(*)Inscritos" +
				" from   Inscripcion_TBS " +
				" Where  CodPrograma = " + CodPrograma.ToString() +
				" And CodSubPrograma = " + CodSubPrograma.ToString();
			inscritos =decimal.Parse( (Motor.LeerEscalar(cons, 0)).ToString());

			// With no enrolments yet, true is returned without reading Cupo at all.
			if (inscritos==0) return true;

			else
			{
				cons = "Select Cupo From SubPrograma_TBS " +
					" Where CodPrograma = " + CodPrograma.ToString() + " and  CodSubPrograma = " + CodSubPrograma.ToString();

				decimal cupo = decimal.Parse((Motor.LeerEscalar(cons, 0)).ToString());

				// A Cupo of 0 means no limit here. Example: Cupo 20 with 19 enrolled gives true,
				// with 20 enrolled gives false; Cupo 0 gives true for any count.
				if (inscritos < cupo || cupo ==0) return true;
				else return false;

			}

				
		}
		
		/// <summary>
		/// Bit mask tested against the Opciones value of the subprogram's state.
		/// </summary>
		const int INSCRIBE = 1;
		/// <summary>
		/// Reads Opciones from Estado_TBS for the state the subprogram is in and parses it as int.
		/// </summary>
		public bool ControlInscribe(decimal CodPrograma, decimal CodSubPrograma)
		{
			String cons = "select ES.Opciones from SubPrograma_TBS SP, Estado_TBS ES" + 
				" where SP.CodEstado=ES.CodEstado " +
				" And SP.CodPrograma = " + CodPrograma.ToString() +
				" and SP.CodSubPrograma = " + CodSubPrograma.ToString();
			

			int opciones = int.Parse((Motor.LeerEscalar(cons, 0)).ToString());

			// Only the lowest bit decides. Example: Opciones 5 (binary 101) gives true, Opciones 4
			// (binary 100) gives false.
			if ((opciones & INSCRIBE) == INSCRIBE) return true;
			else return false;
		}

		/// <summary>
		/// Returns true when no row with this three-part key exists, meaning the person is not yet
		/// enrolled; each string argument passes through Motor.Sql.Numero before being placed in
		/// the SQL.
		/// </summary>
		public bool ControlInscrito(string CodPrograma, string CodSubPrograma, string NumDocInscrito)
		{
			String cons;
			decimal contar;
		
			cons = "Select count(*)Inscritos" +
				" from   Inscripcion_TBS " +
				" Where  CodPrograma = " + Motor.Sql.Numero(CodPrograma) + " And CodSubPrograma=" + Motor.Sql.Numero(CodSubPrograma) + " And NumDocInscrito=" + Motor.Sql.Numero(NumDocInscrito)  ;

			contar = decimal.Parse((Motor.LeerEscalar(cons, 0)).ToString());

			if (contar == 0) return true;
			else return false;
		}


		/// <summary>
		/// Returns CodTipoDocumento from Empleado_TPP for the employee whose CodEmpleado equals the
		/// given document number, parsed as decimal.
		/// </summary>
		public decimal TipoDocParticipante(string NumDocParticipante)
		{
			String cons;
		

			cons = "Select CodTipoDocumento" +
				" from   Empleado_TPP " +
				" Where  CodEmpleado = " + Motor.Sql.Numero(NumDocParticipante)  ;

			decimal tipoDocParticipante = decimal.Parse((Motor.LeerEscalar(cons, 0)).ToString());

			return tipoDocParticipante;
		}

		/// <summary>
		/// Returns the employee's name from Empleado_VIPP by the same document number, limited to
		/// 40 characters.
		/// </summary>
		public string NombreParticipante(string NumDocParticipante)
		{
			String cons;
			string nombreParticipante;
		

			cons = "Select Empleado" +
				" from   Empleado_VIPP " +
				" Where  CodEmpleado = " + Motor.Sql.Numero(NumDocParticipante)  ;

			nombreParticipante = (Motor.LeerEscalar(cons, 0)).ToString();

			// Example: a 45-character name returns its first 40 characters; a name of 40 or fewer
			// is returned as read.
			if (nombreParticipante.Length > 40) return nombreParticipante.Substring(0, 40);
			else return nombreParticipante;

		}


        /// <summary>
        /// Builds a new command on the shared connection whose text is only a chain of conditions,
        /// each starting with " And ", one for each argument not equal to ""; an empty argument
        /// adds nothing. Example: CodPrograma "3" and Relacion "H" give " And CodPrograma=" and "
        /// And Relacion=", each followed by the marker CrearParam returns.
        /// </summary>
        public IDbCommand CargarFiltro(string CodPrograma, string CodSubPrograma, string NumDocInscrito, string NombreInscrito, string CodEmpleado, string Relacion, string FechaInscripcion, string CodResultado)
		{
		    {   IDbCommand dc = Motor.CrearCommand(cnBD);
		        if (CodPrograma != "")
		            dc.CommandText += " And CodPrograma=" + Motor.CrearParam(dc, "CodPrograma", Motor.Sql.Numero(CodPrograma));
		        if (CodSubPrograma != "")
		            dc.CommandText += " And CodSubPrograma=" + Motor.CrearParam(dc, "CodSubPrograma", Motor.Sql.Numero(CodSubPrograma));
		        if (NumDocInscrito != "")
		            dc.CommandText += " And NumDocInscrito=" + Motor.CrearParam(dc, "NumDocInscrito", Motor.Sql.Numero(NumDocInscrito));
		        // The name becomes a condition built by Motor.Sql.DividirParaLike, with dc passed
		        // to it, instead of an equality test.
		        if (NombreInscrito != "")
		            dc.CommandText += " And " + Motor.Sql.DividirParaLike(NombreInscrito, "NombreInscrito", dc);
		        if (CodEmpleado != "")
		            dc.CommandText += " And CodEmpleado=" + Motor.CrearParam(dc, "CodEmpleado", Motor.Sql.Numero(CodEmpleado));
		        if (Relacion != "")
		            dc.CommandText += " And Relacion=" + Motor.CrearParam(dc, "Relacion", Relacion);
		        // FechaInscripcion is passed as the raw string, unlike the numeric fields that go
		        // through Motor.Sql.Numero.
		        if (FechaInscripcion != "")
		            dc.CommandText += " And FechaInscripcion=" + Motor.CrearParam(dc, "FechaInscripcion", FechaInscripcion);
		        if (CodResultado != "")
		            dc.CommandText += " And CodResultado=" + Motor.CrearParam(dc, "CodResultado", Motor.Sql.Numero(CodResultado));
		        return dc;
		    }
		}


		private IDbCommand dcSelFiltro;
		private IDbDataAdapter daFiltro;
		private InscripcionFltDs dsFiltro;
		/// <summary>
		/// Returns the table named "Filtro" from dsFiltro.
		/// </summary>
		public DataTable DataSourceFiltro
		{
			get { return dsFiltro.Tables["Filtro"]; }
		}

	}

 
}
