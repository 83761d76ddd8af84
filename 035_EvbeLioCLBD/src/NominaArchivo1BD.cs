/*
 * Reads, inserts and updates rows of NOMINAARCHIVO1_TCL, each identified by a six-column key of
 * anio, mes, tipodocumento, numerodocumento, tipodevengo and detalledevengo. The constructor
 * builds fixed parameterized select, insert and update commands on one shared connection; the
 * public methods only fill in parameter values and run them through Motor. Seleccionar loads
 * matching rows into the "Archivo1" table exposed by DataSource. Actualizar calls Seleccionar
 * itself to capture the row before changing it, and both write methods record an audit entry after
 * the statement runs.
 */
using System;
using System.Data;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;


namespace EvbeLio.CL.BD
{
	/// <summary>
	/// Callers pass whole rows as positional object arrays, so the index layout in Insertar and
	/// Actualizar must match the column order of the commands built in the constructor.
	/// </summary>
	public class NominaArchivo1BD : BaseBD
	{
		/// <summary>
		/// Holds the "Archivo1" table that Seleccionar fills and DataSource returns; it is reused
		/// across calls, so each Seleccionar replaces what a caller may be reading.
		/// </summary>
		private NominaArchivoDs dsNominaArchivo;
		private IDbConnection cnBD;
		/// <summary>
		/// dcSel, dcIns and dcUpd get their SQL once here, while dcSelOtros has its text and
		/// parameters rebuilt on every ExisteRegistro call.
		/// </summary>
		private IDbCommand dcSel, dcIns, dcSelOtros, dcUpd;
		private IDbDataAdapter daDatos;

		/// <summary>
		/// Scratch strings overwritten on every Insertar or Actualizar; they carry no state between
		/// calls.
		/// </summary>
		private string sValorAnterior, sDescPista;

		public NominaArchivo1BD(Motor motor)
			: base(motor)
		{
			dsNominaArchivo = new NominaArchivoDs();
			// All four commands are created on this single connection, so they share its lifetime
			// and are disposed with it.
			cnBD = Motor.CrearConnection();
			dcSel = Motor.CrearCommand(cnBD);
			dcSelOtros = Motor.CrearCommand(cnBD);
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			// The adapter wraps dcSel, so the parameter values Seleccionar sets on dcSel are the
			// ones used when CargarDatos loads rows.
			daDatos = Motor.CrearDataAdapter(dcSel);
			dcSel.CommandText = "SELECT anio, mes, tipodocumento, numerodocumento, codesquema, cargo, nombrecargo, ubicacion, fuenterecursos, tipodevengo, tipovinculacion, grado, detalledevengo, horasextras, totaldevengo FROM NOMINAARCHIVO1_TCL WHERE anio = " + Motor.CrearParam(dcSel, "ANIO") + " AND mes = " + Motor.CrearParam(dcSel, "MES") + " AND tipodocumento = " + Motor.CrearParam(dcSel, "TIPODOCUMENTO") + " AND numerodocumento = " + Motor.CrearParam(dcSel, "NUMERODOCUMENTO") + " AND tipodevengo = " + Motor.CrearParam(dcSel, "TIPODEVENGO") + " AND detalledevengo = " + Motor.CrearParam(dcSel, "DETALLEDEVENGO");
			dcIns.CommandText = "INSERT INTO NOMINAARCHIVO1_TCL(anio, mes, tipodocumento, numerodocumento, codesquema, cargo, nombrecargo, ubicacion, fuenterecursos, tipodevengo, tipovinculacion, grado, detalledevengo, horasextras, totaldevengo) VALUES (" + Motor.CrearParam(dcIns, "ANIO") + ", " + Motor.CrearParam(dcIns, "MES") + ", " + Motor.CrearParam(dcIns, "TIPODOCUMENTO") + ", " + Motor.CrearParam(dcIns, "NUMERODOCUMENTO") + ", " + Motor.CrearParam(dcIns, "CODESQUEMA") + ", " + Motor.CrearParam(dcIns, "CARGO") + ", " + Motor.CrearParam(dcIns, "NOMBRECARGO") + ", " + Motor.CrearParam(dcIns, "UBICACION") + ", " + Motor.CrearParam(dcIns, "FUENTERECURSOS") + ", " + Motor.CrearParam(dcIns, "TIPODEVENGO") + ", " + Motor.CrearParam(dcIns, "TIPOVINCULACION") + ", " + Motor.CrearParam(dcIns, "GRADO") + ", " + Motor.CrearParam(dcIns, "DETALLEDEVENGO") + ", " + Motor.CrearParam(dcIns, "HORASEXTRAS") + ", " + Motor.CrearParam(dcIns, "TOTALDEVENGO") + ")";
			// Only the nine non-key columns appear in SET; the six key columns are used only in
			// WHERE, so Actualizar can never move a row to a different key.
			dcUpd.CommandText = "UPDATE NOMINAARCHIVO1_TCL SET codesquema = " + Motor.CrearParam(dcUpd, "CODESQUEMA") + ",  cargo = " + Motor.CrearParam(dcUpd, "CARGO") + ",  nombrecargo = " + Motor.CrearParam(dcUpd, "NOMBRECARGO") + ",  ubicacion = " + Motor.CrearParam(dcUpd, "UBICACION") + ",  fuenterecursos = " + Motor.CrearParam(dcUpd, "FUENTERECURSOS") + ",  tipovinculacion = " + Motor.CrearParam(dcUpd, "TIPOVINCULACION") + ",  grado = " + Motor.CrearParam(dcUpd, "GRADO") + ",  horasextras = " + Motor.CrearParam(dcUpd, "HORASEXTRAS") + ",  totaldevengo = " + Motor.CrearParam(dcUpd, "TOTALDEVENGO") + " WHERE anio = " + Motor.CrearParam(dcUpd, "ANIO") + " AND mes = " + Motor.CrearParam(dcUpd, "MES") + " AND tipodocumento = " + Motor.CrearParam(dcUpd, "TIPODOCUMENTO") + " AND numerodocumento = " + Motor.CrearParam(dcUpd, "NUMERODOCUMENTO") + " AND tipodevengo = " + Motor.CrearParam(dcUpd, "TIPODEVENGO") + " AND detalledevengo = " + Motor.CrearParam(dcUpd, "DETALLEDEVENGO");
		}

		/// <summary>
		/// Loads at most the rows matching the full six-column key into DataSource; every key part
		/// is required.
		/// </summary>
		public void Seleccionar(decimal anio, string mes, decimal tipoDocumento, decimal numeroDocumento, decimal tipoDevengo, decimal detalleDevengo)
		{
			Motor.ValorParam(dcSel, "ANIO", anio);
			Motor.ValorParam(dcSel, "MES", mes);
			Motor.ValorParam(dcSel, "TIPODOCUMENTO", tipoDocumento);
			Motor.ValorParam(dcSel, "NUMERODOCUMENTO", numeroDocumento);
			Motor.ValorParam(dcSel, "TIPODEVENGO", tipoDevengo);
			Motor.ValorParam(dcSel, "DETALLEDEVENGO", detalleDevengo);
			Motor.CargarDatos(dsNominaArchivo, daDatos, "Archivo1");
		}

		/// <summary>
		/// Expects 15 values in this order: anio, mes, tipodocumento, numerodocumento, codesquema,
		/// cargo, nombrecargo, ubicacion, fuenterecursos, tipodevengo, tipovinculacion, grado,
		/// detalledevengo, horasextras, totaldevengo.
		/// </summary>
		public void Insertar(object[] valores, bool validarSeguridad)
		{
			// Passing false skips the "I" permission check entirely, for callers that have already
			// checked it.
			if(validarSeguridad)
				Motor.Seguridad.Permiso("NominaArchivo1", "I");

			Motor.ValorParam(dcIns, "ANIO", valores[0]);
			Motor.ValorParam(dcIns, "MES", valores[1]);
			Motor.ValorParam(dcIns, "TIPODOCUMENTO", valores[2]);
			Motor.ValorParam(dcIns, "NUMERODOCUMENTO", valores[3]);
			Motor.ValorParam(dcIns, "CODESQUEMA", valores[4]);
			Motor.ValorParam(dcIns, "CARGO", valores[5]);
			Motor.ValorParam(dcIns, "NOMBRECARGO", valores[6]);
			Motor.ValorParam(dcIns, "UBICACION", valores[7]);
			Motor.ValorParam(dcIns, "FUENTERECURSOS", valores[8]);
			Motor.ValorParam(dcIns, "TIPODEVENGO", valores[9]);
			Motor.ValorParam(dcIns, "TIPOVINCULACION", valores[10]);
			Motor.ValorParam(dcIns, "GRADO", valores[11]);
			Motor.ValorParam(dcIns, "DETALLEDEVENGO", valores[12]);
			Motor.ValorParam(dcIns, "HORASEXTRAS", valores[13]);
			Motor.ValorParam(dcIns, "TOTALDEVENGO", valores[14]);
			Motor.EjecutarNoQuery(dcIns);

			// Built only after the insert has run, so an exception from EjecutarNoQuery propagates
			// before any audit entry is written.
			sDescPista = "ANIO="+valores[0].ToString()+",MES="+valores[1].ToString()+",TIPODOCUMENTO="+valores[2].ToString()+",NUMERODOCUMENTO="+valores[3].ToString()+",CODESQUEMA="+valores[4].ToString()+",CARGO="+valores[5].ToString()+",NOMBRECARGO="+valores[6].ToString()+",UBICACION="+valores[7].ToString()+",FUENTERECURSOS="+valores[8].ToString()+",TIPODEVENGO="+valores[9].ToString()+",TIPOVINCULACION="+valores[10].ToString()+",GRADO="+valores[11].ToString()+",DETALLEDEVENGO="+valores[12].ToString()+",HORASEXTRAS="+valores[13].ToString()+",TOTALDEVENGO="+valores[14].ToString();
			Motor.Auditoria.Pista("CL","NominaArchivo1","I",sDescPista);
		}

		/// <summary>
		/// Uses the same 15-value layout as Insertar; indexes 0, 1, 2, 3, 9 and 12 form the key
		/// that selects the row to update.
		/// </summary>
		public void Actualizar(object[] valores, bool validarSeguridad)
		{
			if(validarSeguridad)
				Motor.Seguridad.Permiso("NominaArchivo1", "U");

			Motor.ValorParam(dcUpd, "ANIO", valores[0]);
			Motor.ValorParam(dcUpd, "MES", valores[1]);
			Motor.ValorParam(dcUpd, "TIPODOCUMENTO", valores[2]);
			Motor.ValorParam(dcUpd, "NUMERODOCUMENTO", valores[3]);
			Motor.ValorParam(dcUpd, "CODESQUEMA", valores[4]);
			Motor.ValorParam(dcUpd, "CARGO", valores[5]);
			Motor.ValorParam(dcUpd, "NOMBRECARGO", valores[6]);
			Motor.ValorParam(dcUpd, "UBICACION", valores[7]);
			Motor.ValorParam(dcUpd, "FUENTERECURSOS", valores[8]);
			Motor.ValorParam(dcUpd, "TIPODEVENGO", valores[9]);
			Motor.ValorParam(dcUpd, "TIPOVINCULACION", valores[10]);
			Motor.ValorParam(dcUpd, "GRADO", valores[11]);
			Motor.ValorParam(dcUpd, "DETALLEDEVENGO", valores[12]);
			Motor.ValorParam(dcUpd, "HORASEXTRAS", valores[13]);
			Motor.ValorParam(dcUpd, "TOTALDEVENGO", valores[14]);
			// Each key element except mes is unboxed with a direct cast, so it must already be a
			// boxed decimal; an int there throws InvalidCastException before the update runs.
			Seleccionar((decimal)valores[0], valores[1].ToString(), (decimal)valores[2], (decimal)valores[3], (decimal)valores[9], (decimal)valores[12]);
			// The snapshot must be taken before EjecutarNoQuery so it holds the row's values
			// before the change; it is passed to the audit entry as the previous value.
			sValorAnterior = Motor.Auditoria.SerializarJson(DataSource);
			Motor.EjecutarNoQuery(dcUpd);
			sDescPista = "ANIO="+valores[0].ToString()+",MES="+valores[1].ToString()+",TIPODOCUMENTO="+valores[2].ToString()+",NUMERODOCUMENTO="+valores[3].ToString()+",CODESQUEMA="+valores[4].ToString()+",CARGO="+valores[5].ToString()+",NOMBRECARGO="+valores[6].ToString()+",UBICACION="+valores[7].ToString()+",FUENTERECURSOS="+valores[8].ToString()+",TIPODEVENGO="+valores[9].ToString()+",TIPOVINCULACION="+valores[10].ToString()+",GRADO="+valores[11].ToString()+",DETALLEDEVENGO="+valores[12].ToString()+",HORASEXTRAS="+valores[13].ToString()+",TOTALDEVENGO="+valores[14].ToString();
			Motor.Auditoria.Pista("CL","NominaArchivo1","U",sDescPista,sValorAnterior);
		}

		/// <summary>
		/// Uses its own command so that checking for a row does not overwrite the parameters or
		/// loaded table of Seleccionar.
		/// </summary>
		public bool ExisteRegistro(decimal anio, string mes, decimal tipoDocumento, decimal numeroDocumento, decimal tipoDevengo, decimal detalleDevengo)
		{
			// Clearing first keeps parameters from piling up on dcSelOtros across repeated calls,
			// since CrearParam is called again each time.
			dcSelOtros.Parameters.Clear();
			dcSelOtros.CommandText = "SELECT 1 FROM NOMINAARCHIVO1_TCL WHERE anio = " + Motor.CrearParam(dcSelOtros, "Anio", anio) + " AND mes = " + Motor.CrearParam(dcSelOtros, "Mes", mes) + " AND tipodocumento = " + Motor.CrearParam(dcSelOtros, "TipoDocumento", tipoDocumento) + " AND numerodocumento = " + Motor.CrearParam(dcSelOtros, "numerodocumento", numeroDocumento) + " AND tipodevengo = " + Motor.CrearParam(dcSelOtros, "TipoDevengo", tipoDevengo) + " AND detalledevengo = " + Motor.CrearParam(dcSelOtros, "DetalleDevengo", detalleDevengo);
            // The scalar goes through Int32 to Boolean, so a result of 1 yields true and 0 yields
            // false.
            return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(dcSelOtros, 0)));
		}

		/// <summary>
		/// Returns the table last loaded by Seleccionar, including the one loaded inside
		/// Actualizar.
		/// </summary>
		public System.Data.DataTable DataSource
		{ get { return dsNominaArchivo.Tables["Archivo1"]; } }

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				dsNominaArchivo.Dispose(); cnBD.Dispose(); dcSel.Dispose(); dcSelOtros.Dispose(); dcIns.Dispose(); dcUpd.Dispose();
			}
			// References are cleared whether or not disposing is true, so no method may be called
			// after Dispose.
			dsNominaArchivo = null; cnBD = null; dcSel = null; dcSelOtros = null; dcIns = null; dcUpd = null;
			base.Dispose(disposing);
		}
	}
}
