/*
 * Reads, inserts and updates rows of NOMINAARCHIVO4_TCL, keyed by anio, mes, tipodocumento,
 * numerodocumento, tipoaporte and detalleaporte. The constructor fixes three parameterized
 * commands on one connection, and the methods only set values and execute them through Motor.
 * Actualizar must reload the current row through Seleccionar before running its update so the
 * audit entry can carry the previous values. Insertar and Actualizar each take an 11-element
 * positional array whose order must match the commands.
 */
using System;
using System.Data;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EvbeLio.CL.Modelo;


namespace EvbeLio.CL.BD
{
	public class NominaArchivo4BD : BaseBD
	{
		/// <summary>
		/// Holds the "Archivo4" table; DataSource reads from it and each Seleccionar call reloads
		/// it.
		/// </summary>
		private NominaArchivoDs dsNominaArchivo;
		private IDbConnection cnBD;
		/// <summary>
		/// dcSelOtros differs from the others in that its SQL is rebuilt per call rather than set
		/// here.
		/// </summary>
		private IDbCommand dcSel, dcIns, dcSelOtros, dcUpd;
		private IDbDataAdapter daDatos;

		/// <summary>
		/// Per-call scratch values for the audit trail, overwritten on each write.
		/// </summary>
		private string sValorAnterior, sDescPista;

		public NominaArchivo4BD(Motor motor)
			: base(motor)
		{
			dsNominaArchivo = new NominaArchivoDs();
			// One connection shared by every command in this instance.
			cnBD = Motor.CrearConnection();
			dcSel = Motor.CrearCommand(cnBD);
			dcSelOtros = Motor.CrearCommand(cnBD);
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			// Filling through this adapter runs dcSel with whatever parameter values were set
			// last.
			daDatos = Motor.CrearDataAdapter(dcSel);
			dcSel.CommandText = "SELECT anio, mes, tipodocumento, numerodocumento, codesquema, ubicacion, fuenterecursos, cargo, tipoaporte, detalleaporte, totalaporte FROM NOMINAARCHIVO4_TCL WHERE anio = " + Motor.CrearParam(dcSel, "ANIO") + " AND mes = " + Motor.CrearParam(dcSel, "MES") + " AND tipodocumento = " + Motor.CrearParam(dcSel, "TIPODOCUMENTO") + " AND numerodocumento = " + Motor.CrearParam(dcSel, "NUMERODOCUMENTO") + " AND tipoaporte = " + Motor.CrearParam(dcSel, "TIPOAPORTE") + " AND detalleaporte = " + Motor.CrearParam(dcSel, "DETALLEAPORTE");
			dcIns.CommandText = "INSERT INTO NOMINAARCHIVO4_TCL(anio, mes, tipodocumento, numerodocumento, codesquema, ubicacion, fuenterecursos, cargo, tipoaporte, detalleaporte, totalaporte) VALUES (" + Motor.CrearParam(dcIns, "ANIO") + ", " + Motor.CrearParam(dcIns, "MES") + ", " + Motor.CrearParam(dcIns, "TIPODOCUMENTO") + ", " + Motor.CrearParam(dcIns, "NUMERODOCUMENTO") + ", " + Motor.CrearParam(dcIns, "CODESQUEMA") + ", " + Motor.CrearParam(dcIns, "UBICACION") + ", " + Motor.CrearParam(dcIns, "FUENTERECURSOS") + ", " + Motor.CrearParam(dcIns, "CARGO") + ", " + Motor.CrearParam(dcIns, "TIPOAPORTE") + ", " + Motor.CrearParam(dcIns, "DETALLEAPORTE") + ", " + Motor.CrearParam(dcIns, "TOTALAPORTE") + ")";
			// Only codesquema, ubicacion, fuenterecursos, cargo and totalaporte can change; the
			// six key columns act only as the WHERE filter.
			dcUpd.CommandText = "UPDATE NOMINAARCHIVO4_TCL SET codesquema = " + Motor.CrearParam(dcUpd, "CODESQUEMA") + ",  ubicacion = " + Motor.CrearParam(dcUpd, "UBICACION") + ",  fuenterecursos = " + Motor.CrearParam(dcUpd, "FUENTERECURSOS") + ",  cargo = " + Motor.CrearParam(dcUpd, "CARGO") + ",  totalaporte = " + Motor.CrearParam(dcUpd, "TOTALAPORTE") + " WHERE anio = " + Motor.CrearParam(dcUpd, "ANIO") + " AND mes = " + Motor.CrearParam(dcUpd, "MES") + " AND tipodocumento = " + Motor.CrearParam(dcUpd, "TIPODOCUMENTO") + " AND numerodocumento = " + Motor.CrearParam(dcUpd, "NUMERODOCUMENTO") + " AND tipoaporte = " + Motor.CrearParam(dcUpd, "TIPOAPORTE") + " AND detalleaporte = " + Motor.CrearParam(dcUpd, "DETALLEAPORTE");
		}

		/// <summary>
		/// Fills DataSource with the rows matching all six key values.
		/// </summary>
		public void Seleccionar(decimal anio, string mes, decimal tipoDocumento, decimal numeroDocumento, decimal tipoAporte, decimal detalleAporte)
		{
			Motor.ValorParam(dcSel, "ANIO", anio);
			Motor.ValorParam(dcSel, "MES", mes);
			Motor.ValorParam(dcSel, "TIPODOCUMENTO", tipoDocumento);
			Motor.ValorParam(dcSel, "NUMERODOCUMENTO", numeroDocumento);
			Motor.ValorParam(dcSel, "TIPOAPORTE", tipoAporte);
			Motor.ValorParam(dcSel, "DETALLEAPORTE", detalleAporte);
			Motor.CargarDatos(dsNominaArchivo, daDatos, "Archivo4");
		}

		/// <summary>
		/// Array order: anio, mes, tipodocumento, numerodocumento, codesquema, ubicacion,
		/// fuenterecursos, cargo, tipoaporte, detalleaporte, totalaporte.
		/// </summary>
		public void Insertar(object[] valores, bool validarSeguridad)
		{
			// When false, no "I" permission is checked.
			if(validarSeguridad)
				Motor.Seguridad.Permiso("NominaArchivo4", "I");

			Motor.ValorParam(dcIns, "ANIO", valores[0]);
			Motor.ValorParam(dcIns, "MES", valores[1]);
			Motor.ValorParam(dcIns, "TIPODOCUMENTO", valores[2]);
			Motor.ValorParam(dcIns, "NUMERODOCUMENTO", valores[3]);
			Motor.ValorParam(dcIns, "CODESQUEMA", valores[4]);
			Motor.ValorParam(dcIns, "UBICACION", valores[5]);
			Motor.ValorParam(dcIns, "FUENTERECURSOS", valores[6]);
			Motor.ValorParam(dcIns, "CARGO", valores[7]);
			Motor.ValorParam(dcIns, "TIPOAPORTE", valores[8]);
			Motor.ValorParam(dcIns, "DETALLEAPORTE", valores[9]);
			Motor.ValorParam(dcIns, "TOTALAPORTE", valores[10]);
			Motor.EjecutarNoQuery(dcIns);

			// Audit text lists every column as NAME=value pairs joined by commas, in the same
			// order as the array.
			sDescPista = "ANIO="+valores[0].ToString()+",MES="+valores[1].ToString()+",TIPODOCUMENTO="+valores[2].ToString()+",NUMERODOCUMENTO="+valores[3].ToString()+",CODESQUEMA="+valores[4].ToString()+",UBICACION="+valores[5].ToString()+",FUENTERECURSOS="+valores[6].ToString()+",CARGO="+valores[7].ToString()+",TIPOAPORTE="+valores[8].ToString()+",DETALLEAPORTE="+valores[9].ToString()+",TOTALAPORTE="+valores[10].ToString();
			Motor.Auditoria.Pista("CL","NominaArchivo4","I",sDescPista);
		}

		/// <summary>
		/// The key lives at indexes 0, 1, 2, 3, 8 and 9 of the 11-value array.
		/// </summary>
		public void Actualizar(object[] valores, bool validarSeguridad)
		{
			if(validarSeguridad)
				Motor.Seguridad.Permiso("NominaArchivo4", "U");

			Motor.ValorParam(dcUpd, "ANIO", valores[0]);
			Motor.ValorParam(dcUpd, "MES", valores[1]);
			Motor.ValorParam(dcUpd, "TIPODOCUMENTO", valores[2]);
			Motor.ValorParam(dcUpd, "NUMERODOCUMENTO", valores[3]);
			Motor.ValorParam(dcUpd, "CODESQUEMA", valores[4]);
			Motor.ValorParam(dcUpd, "UBICACION", valores[5]);
			Motor.ValorParam(dcUpd, "FUENTERECURSOS", valores[6]);
			Motor.ValorParam(dcUpd, "CARGO", valores[7]);
			Motor.ValorParam(dcUpd, "TIPOAPORTE", valores[8]);
			Motor.ValorParam(dcUpd, "DETALLEAPORTE", valores[9]);
			Motor.ValorParam(dcUpd, "TOTALAPORTE", valores[10]);
			// The key elements here are unboxed as decimal, so values such as integers throw
			// before anything is written.
			Seleccionar((decimal)valores[0], valores[1].ToString(), (decimal)valores[2], (decimal)valores[3], (decimal)valores[8], (decimal)valores[9]);
			// Captured before the update so the audit keeps the pre-change row.
			sValorAnterior = Motor.Auditoria.SerializarJson(DataSource);
			Motor.EjecutarNoQuery(dcUpd);
			sDescPista = "ANIO="+valores[0].ToString()+",MES="+valores[1].ToString()+",TIPODOCUMENTO="+valores[2].ToString()+",NUMERODOCUMENTO="+valores[3].ToString()+",CODESQUEMA="+valores[4].ToString()+",UBICACION="+valores[5].ToString()+",FUENTERECURSOS="+valores[6].ToString()+",CARGO="+valores[7].ToString()+",TIPOAPORTE="+valores[8].ToString()+",DETALLEAPORTE="+valores[9].ToString()+",TOTALAPORTE="+valores[10].ToString();
			Motor.Auditoria.Pista("CL","NominaArchivo4","U",sDescPista,sValorAnterior);
		}

		/// <summary>
		/// Returns whether a row with this exact key exists, without touching DataSource or dcSel.
		/// </summary>
		public bool ExisteRegistro(decimal anio, string mes, decimal tipoDocumento, decimal numeroDocumento, decimal tipoAporte, decimal detalleAporte)
		{
			// Removes the previous call's parameters before new ones are added.
			dcSelOtros.Parameters.Clear();
			dcSelOtros.CommandText = "SELECT 1 FROM NOMINAARCHIVO4_TCL WHERE anio = " + Motor.CrearParam(dcSelOtros, "Anio", anio) + " AND mes = " + Motor.CrearParam(dcSelOtros, "Mes", mes) + " AND tipodocumento = " + Motor.CrearParam(dcSelOtros, "TipoDocumento", tipoDocumento) + " AND numerodocumento = " + Motor.CrearParam(dcSelOtros, "numerodocumento", numeroDocumento) + " AND tipoaporte = " + Motor.CrearParam(dcSelOtros, "TipoAporte", tipoAporte) + " AND detalleaporte = " + Motor.CrearParam(dcSelOtros, "DetalleAporte", detalleAporte);
            // A scalar of 1 becomes true, and 0 becomes false.
            return Convert.ToBoolean(Convert.ToInt32(Motor.LeerEscalar(dcSelOtros, 0)));
		}

		public System.Data.DataTable DataSource
		{ get { return dsNominaArchivo.Tables["Archivo4"]; } }

		/// <summary>
		/// Releases the dataset, connection and commands only on explicit disposal, then clears the
		/// fields in both cases.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				dsNominaArchivo.Dispose(); cnBD.Dispose(); dcSel.Dispose(); dcSelOtros.Dispose(); dcIns.Dispose(); dcUpd.Dispose();
			}
			dsNominaArchivo = null; cnBD = null; dcSel = null; dcSelOtros = null; dcIns = null; dcUpd = null;
			base.Dispose(disposing);
		}
	}
}
