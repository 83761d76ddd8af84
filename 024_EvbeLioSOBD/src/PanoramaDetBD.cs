/*
 * Reads and writes PanoramaDet_TSS rows, each identified by the pair CodPanorama and
 * CodPanoramaDet. Like the header class, it builds commands once on a shared connection, and each
 * call goes through audit text, permission check, parameter binding, execution and audit trail.
 * Seleccionar loads one row into a typed dataset that DataSource exposes. CargarFiltro runs a
 * six-table join narrowed by optional filters and leaves the result in dsFiltro for
 * DataSourceFiltro. TrabajadoresPanorama reads the worker count of the parent Panorama_TSS row,
 * and the classes at the end configure LsSel for detail and interpretation rows.
 */
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
	/// <summary>
	/// Instances hold a connection, commands and a dataset, so they need Dispose. Afterwards these
	/// fields are null, and further calls throw NullReferenceException.
	/// </summary>
	public class PanoramaDetBD : BaseBD
	{
		private PanoramaDetDs dsPanoramaDet;
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		/// <summary>
		/// A new command is created on every CargarFiltro call and disposed before that call
		/// returns.
		/// </summary>
		private IDbCommand dcSelFiltro;
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;
		private IDbDataAdapter daFiltro;
		/// <summary>
		/// Replaced with a new PanoramaDetFltDs on every CargarFiltro call. DataSourceFiltro throws
		/// NullReferenceException until the first such call.
		/// </summary>
		public System.Data.DataSet dsFiltro;

		public PanoramaDetBD(Motor MotorBD) : base(MotorBD)
		{
			dsPanoramaDet = new PanoramaDetDs();
			cnBD = Motor.CrearConnection();
			
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			// daDatos wraps dcSel, so Seleccionar only has to bind dcSel's two key parameters
			// before loading.
			daDatos = Motor.CrearDataAdapter(dcSel);
			
			// Parameter names must match the ValorParam calls in Insertar and Actualizar exactly.
			// CodAreaTrabajo is the only key column passed as a string.
			dcIns.CommandText = "Insert into PanoramaDet_TSS(CodFuenteRiesgo,CodAreaTrabajo,CodPanorama,CodFactorRiesgo,CodPanoramaDet,NumeroTrabajadores,HoraExposicionDia,CodConsecuencia,CodExposicion,CodProbabilidad,ValorConsecuencia,ValorExposicion,ValorProbabilidad,GradoPeligrosidad,ValorMedido,GradoRepercusion,Valoracion) values(" +
				Motor.CrearParam(dcIns, "CodFuenteRiesgo") + "," +
				Motor.CrearParam(dcIns, "CodAreaTrabajo") + "," +
				Motor.CrearParam(dcIns, "CodPanorama") + "," +
				Motor.CrearParam(dcIns, "CodFactorRiesgo") + "," +
				Motor.CrearParam(dcIns, "CodPanoramaDet") + "," +
				Motor.CrearParam(dcIns, "NumeroTrabajadores") + "," +
				Motor.CrearParam(dcIns, "HoraExposicionDia") + "," +
				Motor.CrearParam(dcIns, "CodConsecuencia") + "," +
				Motor.CrearParam(dcIns, "CodExposicion") + "," +
				Motor.CrearParam(dcIns, "CodProbabilidad") + "," +
				Motor.CrearParam(dcIns, "ValorConsecuencia") + "," +
				Motor.CrearParam(dcIns, "ValorExposicion") + "," +
				Motor.CrearParam(dcIns, "ValorProbabilidad") + "," +
				Motor.CrearParam(dcIns, "GradoPeligrosidad") + "," +
				Motor.CrearParam(dcIns, "ValorMedido") + "," +
				Motor.CrearParam(dcIns, "GradoRepercusion") + "," +
				Motor.CrearParam(dcIns, "Valoracion") + ")";
			// CodPanorama and CodPanoramaDet appear only in the WHERE clause, so an update
			// rewrites the other fifteen columns but never moves a row to another key.
			dcUpd.CommandText = "Update PanoramaDet_TSS set CodFuenteRiesgo=" + Motor.CrearParam(dcUpd, "CodFuenteRiesgo") +
				",CodAreaTrabajo=" + Motor.CrearParam(dcUpd, "CodAreaTrabajo") +
				",CodFactorRiesgo=" + Motor.CrearParam(dcUpd, "CodFactorRiesgo") +
				",NumeroTrabajadores=" + Motor.CrearParam(dcUpd, "NumeroTrabajadores") +
				",HoraExposicionDia=" + Motor.CrearParam(dcUpd, "HoraExposicionDia") +
				",CodConsecuencia=" + Motor.CrearParam(dcUpd, "CodConsecuencia") +
				",CodExposicion=" + Motor.CrearParam(dcUpd, "CodExposicion") +
				",CodProbabilidad=" + Motor.CrearParam(dcUpd, "CodProbabilidad") +
				",ValorConsecuencia=" + Motor.CrearParam(dcUpd, "ValorConsecuencia") +
				",ValorExposicion=" + Motor.CrearParam(dcUpd, "ValorExposicion") +
				",ValorProbabilidad=" + Motor.CrearParam(dcUpd, "ValorProbabilidad") +
				",GradoPeligrosidad=" + Motor.CrearParam(dcUpd, "GradoPeligrosidad") +
				",ValorMedido=" + Motor.CrearParam(dcUpd, "ValorMedido") +
				",GradoRepercusion=" + Motor.CrearParam(dcUpd, "GradoRepercusion") +
				",Valoracion=" + Motor.CrearParam(dcUpd, "Valoracion") +
                " where CodPanorama=" + Motor.CrearParam(dcUpd, "CodPanorama") +
                " And CodPanoramaDet=" + Motor.CrearParam(dcUpd, "CodPanoramaDet");

			// Delete and select both match on the two key columns, so both must be bound before
			// each run.
			dcDel.CommandText = "Delete from PanoramaDet_TSS  where CodPanorama=" + Motor.CrearParam(dcDel, "CodPanorama") + " And CodPanoramaDet=" + Motor.CrearParam(dcDel, "CodPanoramaDet");
			dcSel.CommandText = "Select CodFuenteRiesgo,CodAreaTrabajo,CodPanorama,CodFactorRiesgo,CodPanoramaDet,NumeroTrabajadores,HoraExposicionDia,CodConsecuencia,CodExposicion,CodProbabilidad,ValorConsecuencia,ValorExposicion,ValorProbabilidad,GradoPeligrosidad,ValorMedido,GradoRepercusion,Valoracion from PanoramaDet_TSS  where CodPanorama=" + Motor.CrearParam(dcSel, "CodPanorama") + " And CodPanoramaDet=" + Motor.CrearParam(dcSel, "CodPanoramaDet");
		}
		/// <summary>
		/// When disposing is true, the connection, the dataset and the four constructor commands
		/// are disposed. These fields are nulled in both cases, and base.Dispose runs last;
		/// dcSelFiltro is already disposed inside CargarFiltro.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				cnBD.Dispose();
				dsPanoramaDet.Dispose();
				
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			
			cnBD = null;
			dsPanoramaDet = null;
			
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;

			base.Dispose(disposing);
		}

		public void Insertar(decimal CodFuenteRiesgo, string CodAreaTrabajo, decimal CodPanorama, decimal CodFactorRiesgo, decimal CodPanoramaDet, decimal NumeroTrabajadores, decimal HoraExposicionDia, object CodConsecuencia, object CodExposicion, object CodProbabilidad, object ValorConsecuencia, object ValorExposicion, object ValorProbabilidad, decimal GradoPeligrosidad, object ValorMedido, object GradoRepercusion, string Valoracion)
		{
			// The audit text calls ToString on all seventeen arguments, so a null in any object or
			// string argument throws before the permission check. DBNull.Value prints as empty.
			string strAntes = " CodFuenteRiesgo=" + CodFuenteRiesgo.ToString() + " CodAreaTrabajo=" + CodAreaTrabajo.ToString() + " CodPanorama=" + CodPanorama.ToString() + " CodFactorRiesgo=" + CodFactorRiesgo.ToString() + " CodPanoramaDet=" + CodPanoramaDet.ToString() + " NumeroTrabajadores=" + NumeroTrabajadores.ToString() + " HoraExposicionDia=" + HoraExposicionDia.ToString() + " CodConsecuencia=" + CodConsecuencia.ToString() + " CodExposicion=" + CodExposicion.ToString() + " CodProbabilidad=" + CodProbabilidad.ToString() + " ValorConsecuencia=" + ValorConsecuencia.ToString() + " ValorExposicion=" + ValorExposicion.ToString() + " ValorProbabilidad=" + ValorProbabilidad.ToString() + " GradoPeligrosidad=" + GradoPeligrosidad.ToString() + " ValorMedido=" + ValorMedido.ToString() + " GradoRepercusion=" + GradoRepercusion.ToString() + " Valoracion=" + Valoracion.ToString();
			
			this.Motor.Seguridad.Permiso("PanoramaDet", "I");
			
			this.Motor.ValorParam(this.dcIns, "CodFuenteRiesgo", CodFuenteRiesgo);
			this.Motor.ValorParam(this.dcIns, "CodAreaTrabajo", CodAreaTrabajo);
			this.Motor.ValorParam(this.dcIns, "CodPanorama", CodPanorama);
			this.Motor.ValorParam(this.dcIns, "CodFactorRiesgo", CodFactorRiesgo);
			this.Motor.ValorParam(this.dcIns, "CodPanoramaDet", CodPanoramaDet);
			this.Motor.ValorParam(this.dcIns, "NumeroTrabajadores", NumeroTrabajadores);
			this.Motor.ValorParam(this.dcIns, "HoraExposicionDia", HoraExposicionDia);
			this.Motor.ValorParam(this.dcIns, "CodConsecuencia", CodConsecuencia);
			this.Motor.ValorParam(this.dcIns, "CodExposicion", CodExposicion);
			this.Motor.ValorParam(this.dcIns, "CodProbabilidad", CodProbabilidad);
			this.Motor.ValorParam(this.dcIns, "ValorConsecuencia", ValorConsecuencia);
			this.Motor.ValorParam(this.dcIns, "ValorExposicion", ValorExposicion);
			this.Motor.ValorParam(this.dcIns, "ValorProbabilidad", ValorProbabilidad);
			this.Motor.ValorParam(this.dcIns, "GradoPeligrosidad", GradoPeligrosidad);
			this.Motor.ValorParam(this.dcIns, "ValorMedido", ValorMedido);
			this.Motor.ValorParam(this.dcIns, "GradoRepercusion", GradoRepercusion);
			this.Motor.ValorParam(this.dcIns, "Valoracion", Valoracion);
			
			// The audit trail is written only after the insert returns; if EjecutarNoQuery throws,
			// Pista is never reached.
			this.Motor.EjecutarNoQuery(this.dcIns);
			this.Motor.Auditoria.Pista("SS", "PanoramaDet", "I", strAntes);
		}

		public void Actualizar(decimal CodFuenteRiesgo, string CodAreaTrabajo, decimal CodPanorama, decimal CodFactorRiesgo, decimal CodPanoramaDet, decimal NumeroTrabajadores, decimal HoraExposicionDia, object CodConsecuencia, object CodExposicion, object CodProbabilidad, object ValorConsecuencia, object ValorExposicion, object ValorProbabilidad, decimal GradoPeligrosidad, object ValorMedido, object GradoRepercusion, string Valoracion)
		{
			// Uses the same audit text and the same null rule as Insertar.
			string strAntes = " CodFuenteRiesgo=" + CodFuenteRiesgo.ToString() + " CodAreaTrabajo=" + CodAreaTrabajo.ToString() + " CodPanorama=" + CodPanorama.ToString() + " CodFactorRiesgo=" + CodFactorRiesgo.ToString() + " CodPanoramaDet=" + CodPanoramaDet.ToString() + " NumeroTrabajadores=" + NumeroTrabajadores.ToString() + " HoraExposicionDia=" + HoraExposicionDia.ToString() + " CodConsecuencia=" + CodConsecuencia.ToString() + " CodExposicion=" + CodExposicion.ToString() + " CodProbabilidad=" + CodProbabilidad.ToString() + " ValorConsecuencia=" + ValorConsecuencia.ToString() + " ValorExposicion=" + ValorExposicion.ToString() + " ValorProbabilidad=" + ValorProbabilidad.ToString() + " GradoPeligrosidad=" + GradoPeligrosidad.ToString() + " ValorMedido=" + ValorMedido.ToString() + " GradoRepercusion=" + GradoRepercusion.ToString() + " Valoracion=" + Valoracion.ToString();
			
			// Action U. The row to update is chosen by CodPanorama and CodPanoramaDet, which are
			// bound together with the other fields.
			this.Motor.Seguridad.Permiso("PanoramaDet", "U");
			
			this.Motor.ValorParam(this.dcUpd, "CodFuenteRiesgo", CodFuenteRiesgo);
			this.Motor.ValorParam(this.dcUpd, "CodAreaTrabajo", CodAreaTrabajo);
			this.Motor.ValorParam(this.dcUpd, "CodPanorama", CodPanorama);
			this.Motor.ValorParam(this.dcUpd, "CodFactorRiesgo", CodFactorRiesgo);
			this.Motor.ValorParam(this.dcUpd, "CodPanoramaDet", CodPanoramaDet);
			this.Motor.ValorParam(this.dcUpd, "NumeroTrabajadores", NumeroTrabajadores);
			this.Motor.ValorParam(this.dcUpd, "HoraExposicionDia", HoraExposicionDia);
			this.Motor.ValorParam(this.dcUpd, "CodConsecuencia", CodConsecuencia);
			this.Motor.ValorParam(this.dcUpd, "CodExposicion", CodExposicion);
			this.Motor.ValorParam(this.dcUpd, "CodProbabilidad", CodProbabilidad);
			this.Motor.ValorParam(this.dcUpd, "ValorConsecuencia", ValorConsecuencia);
			this.Motor.ValorParam(this.dcUpd, "ValorExposicion", ValorExposicion);
			this.Motor.ValorParam(this.dcUpd, "ValorProbabilidad", ValorProbabilidad);
			this.Motor.ValorParam(this.dcUpd, "GradoPeligrosidad", GradoPeligrosidad);
			this.Motor.ValorParam(this.dcUpd, "ValorMedido", ValorMedido);
			this.Motor.ValorParam(this.dcUpd, "GradoRepercusion", GradoRepercusion);
			this.Motor.ValorParam(this.dcUpd, "Valoracion", Valoracion);
			
			// As in Insertar, the audit follows execution, so a failed update is not audited.
			this.Motor.EjecutarNoQuery(this.dcUpd);
			this.Motor.Auditoria.Pista("SS", "PanoramaDet", "U", strAntes);
		}

		public void Seleccionar(decimal CodPanorama, decimal CodPanoramaDet)
		{
			// Only the key pair goes into the audit text for selects and deletes.
			string strAntes = " CodPanorama=" + CodPanorama.ToString() + " CodPanoramaDet=" + CodPanoramaDet.ToString();
			
			Motor.Seguridad.Permiso("PanoramaDet", "S");
			
			Motor.ValorParam(dcSel, "CodPanorama", CodPanorama);
			Motor.ValorParam(dcSel, "CodPanoramaDet", CodPanoramaDet);
			// Loads the matching row into the PanoramaDet_TSS table of dsPanoramaDet, the table
			// that DataSource returns.
			Motor.CargarDatos(dsPanoramaDet, daDatos, "PanoramaDet_TSS");
			Motor.Auditoria.Pista("SS", "PanoramaDet", "S", strAntes);
		}

		public void Borrar(decimal CodPanorama, decimal CodPanoramaDet)
		{
			string strAntes = " CodPanorama=" + CodPanorama.ToString() + " CodPanoramaDet=" + CodPanoramaDet.ToString();
			
			Motor.Seguridad.Permiso("PanoramaDet", "D");
			
			// dcDel is reused across calls, so both key parameters are rebound each time.
			Motor.ValorParam(dcDel, "CodPanorama", CodPanorama);
			Motor.ValorParam(dcDel, "CodPanoramaDet", CodPanoramaDet);
			Motor.EjecutarNoQuery(dcDel);
			
			Motor.Auditoria.Pista("SS", "PanoramaDet", "D", strAntes);
		}

		/// <summary>
		/// Reads the worker count from the survey header, with 1 passed as the fallback value to
		/// LeerEscalar, so a missing header or a null count gives 1.
		/// </summary>
		public decimal TrabajadoresPanorama(decimal CodPanorama)
		{
			// Motor.Sql.Numero writes the code into the SQL text. Convert.ToDecimal then accepts
			// either the stored count or the int fallback.
			string strQry = "Select NumeroTrabajadores From Panorama_TSS Where CodPanorama=" + Motor.Sql.Numero(CodPanorama);
			decimal dTrabajadores = System.Convert.ToDecimal(Motor.LeerEscalar(strQry, 1));
			return dTrabajadores;
		}

		/// <summary>
		/// Lists detail rows together with their panorama, area, risk source, risk factor and the
		/// factor's risk group, narrowed by each non-empty filter. A filter is skipped when its
		/// ToString() is empty, as for "" or DBNull.Value, and a null argument throws. Example:
		/// CodPanorama 7 with the rest empty appends " and PD.CodPanorama=" followed by the
		/// placeholder of parameter CodPanorama.
		/// </summary>
		public void CargarFiltro(object CodPanorama, object CodAreaTrabajo, object CodFuenteRiesgo, object CodFactorRiesgo)
		{
			string strQryBD;
			string strCondicion = "";

			// The base query already ends in a WHERE holding the join conditions, so each filter
			// is appended as " and ...". The joins are inner joins, so a detail row lacking any of
			// its five related rows is not listed.
			strQryBD = "Select PD.CodPanoramaDet Codigo, PD.CodPanorama CodigoPanorama, P.Panorama, AR.AreaTrabajo, UR.FuenteRiesgo, GR.GrupoRiesgo, FR.FactorRiesgo, PD.NumeroTrabajadores, HoraExposicionDia, GradoPeligrosidad, GradoRepercusion From PanoramaDet_TSS PD, Panorama_TSS P, AreaTrabajo_TSS AR, FuenteRiesgo_TSS UR, FactorRiesgo_TSS FR, GrupoRiesgo_TSS GR Where P.CodPanorama = PD.CodPanorama and AR.CodAreaTrabajo = PD.CodAreaTrabajo and UR.CodFuenteRiesgo = PD.CodFuenteRiesgo and FR.CodFactorRiesgo = PD.CodFactorRiesgo and GR.CodGrupoRiesgo = FR.CodGrupoRiesgo";

			// The command must exist before the conditions are built, because CrearParam attaches
			// each filter parameter to it.
			dcSelFiltro = Motor.CrearCommand(cnBD);

			if (CodPanorama.ToString() != "")
				strCondicion += " and PD.CodPanorama=" + Motor.CrearParam(dcSelFiltro, "CodPanorama", CodPanorama);

			// CodAreaTrabajo is a string code, so it is written as a quoted literal through
			// Motor.Sql.Cadena; the numeric filters are bound as parameters instead.
			if (CodAreaTrabajo.ToString() != "")
				strCondicion += " and PD.CodAreaTrabajo=" + Motor.Sql.Cadena(CodAreaTrabajo.ToString());

			if (CodFuenteRiesgo.ToString() != "")
				strCondicion += " and PD.CodFuenteRiesgo=" + Motor.CrearParam(dcSelFiltro, "CodFuenteRiesgo", CodFuenteRiesgo);

			if (CodFactorRiesgo.ToString() != "")
				strCondicion += " and PD.CodFactorRiesgo=" + Motor.CrearParam(dcSelFiltro, "CodFactorRiesgo", CodFactorRiesgo);

			// A fresh dataset is created each call, so rows from an earlier filter are not carried
			// over.
			dsFiltro = new EvbeLio.SO.BD.PanoramaDetFltDs();
			daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
			// The full text is set only after every parameter is attached, and before CargarDatos
			// executes it into table "Filtro".
			dcSelFiltro.CommandText = strQryBD + strCondicion;
			Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);

			// Disposing a DataSet does not clear its tables, so DataSourceFiltro still returns the
			// loaded rows afterwards.
			dcSelFiltro.Dispose();
			dsFiltro.Dispose();
		}

        public DataTable DataSourceFiltro
        {
            get { return this.dsFiltro.Tables["Filtro"]; }
        }

        public DataTable DataSource
		{
			// Returns whatever Seleccionar last loaded.
			get { return dsPanoramaDet.Tables["PanoramaDet_TSS"]; }
		}
	}

	public class PanoramaDetLsSel : LsSel
	{
		public PanoramaDetLsSel(Motor MotorBD, decimal CodPanorama, string CodAreaTrabajo, decimal CodFuenteRiesgo, decimal CodFactorRiesgo)
			: base(MotorBD, "PanoramaDet_TSS", "CodPanoramaDet", "CodPanoramaDet", false)
		{
			// AgregarItemTodo is forced to false here, unlike in the other constructor.
			base.AgregarItemTodo = false;
			// The condition is built from literal values. Example: 3, "A1", 2 and 4 give
			// "CodPanorama =3 and CodAreaTrabajo=" followed by A1 as quoted by Sql.Cadena, then "
			// and  CodFuenteRiesgo=2 and  CodFactorRiesgo=4".
			string strCondicion = "CodPanorama =" + CodPanorama.ToString() + " and CodAreaTrabajo=" + MotorBD.Sql.Cadena(CodAreaTrabajo.ToString()) + " and  CodFuenteRiesgo=" + CodFuenteRiesgo + " and  CodFactorRiesgo=" + CodFactorRiesgo;
			base.Condicion = strCondicion;
		}

		/// <summary>
		/// The display expression joins the literal 'Factor ' to CODPANORAMADET with the engine's
		/// operator from Sql.Concat, so code 5 shows as "Factor 5". The caller's Condicion is
		/// passed through unchanged.
		/// </summary>
		public PanoramaDetLsSel(Motor MotorBD, bool AgregarItemTodo, string Condicion)
			: base(MotorBD, "PANORAMADET_TSS", "codpanoramadet", "'Factor '" + MotorBD.Sql.Concat() + "CODPANORAMADET", false)
		{
			base.AgregarItemTodo = AgregarItemTodo;
			base.Condicion = Condicion;
 		}        
	}

	public class PanoramaInterpretacionLsSel : LsSel
	{
		public PanoramaInterpretacionLsSel(Motor MotorBD, bool AgregarItemTodo)
			: base(MotorBD, "PanoramaInterpretacion_TSS", "CodPanoramaInterpretacion", "PanoramaInterpretacion", false)
		{
			// Passes table PanoramaInterpretacion_TSS with CodPanoramaInterpretacion and
			// PanoramaInterpretacion to LsSel, then copies the caller's AgregarItemTodo onto the
			// base.
			base.AgregarItemTodo = AgregarItemTodo;	
		}
	}
}
