/*
 * Provides data access for an emergency equipment inventory: a header table keyed by CODREGISTRO
 * and a detail table of elements linked to a header through CODINVENTARIO. The constructor creates
 * every command on the single shared connection cnBD and fixes the SQL for inserting, updating,
 * deleting and selecting a header. The detail commands get their SQL rebuilt on each call. Every
 * insert, update, delete and load method checks a permission through Motor.Seguridad before
 * touching the database, and most then write an audit entry with Motor.Auditoria.Pista. Loads fill
 * the shared dsPrincipal, so DataSource and DataSourceElementos show whatever was loaded last.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using System.Data.SqlClient;

namespace EvbeLio.SO.BD
{
	public class InventarioeEquiposEmergenciaBD : BaseBD
	{
		/// <summary>
		/// Holds both the header table filled by Seleccionar and the element table filled by
		/// CargarElementos.
		/// </summary>
		private InventarioEquiposEmergenciaDs dsPrincipal;
		private IDbCommand dcIns;
		/// <summary>
		/// Shared by InsertarElemento and EliminarElemento, each of which replaces its text and
		/// parameters, so one call overwrites the other's command.
		/// </summary>
		private IDbCommand dcInsDatos;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		/// <summary>
		/// Carries the element query built in CargarElementos and feeds daDatosFecha.
		/// </summary>
		private IDbCommand dcSelFechas;
		private IDbCommand dcSelCC;
		private IDbCommand dcSelGeneral;
		private IDbCommand dcSelFiltro;
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;
		private IDbDataAdapter daDatosFecha;
		private IDbDataAdapter daDatosCC;
		private IDbDataAdapter daFiltro;
		private IDbDataAdapter daSelGeneral;
		/// <summary>
		/// Read by DataSourceFiltro through its "Filtro" table, so it must be assigned before that
		/// property is read.
		/// </summary>
		public DataSet dsFiltro;

		public InventarioeEquiposEmergenciaBD(Motor MotorBD) : base(MotorBD)
		{
			dsPrincipal = new InventarioEquiposEmergenciaDs();
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcInsDatos = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			dcSelFechas = Motor.CrearCommand(cnBD);
			dcSelCC = Motor.CrearCommand(cnBD);
			dcSelGeneral = Motor.CrearCommand(cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel);
			daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
			daDatosCC = Motor.CrearDataAdapter(dcSelCC);
			daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);
			// CrearParam adds named placeholders once here; Insertar later fills them by name
			// through ValorParam, so parameter names must match between the two places.
			dcIns.CommandText = "Insert into INVENTARIOEQEMERGENCIA_TSS(CODREGISTRO, CODSECCIONAL, CODCIUDAD, CODEDIFICIO, FECHAACTUALIZACION) values(" + Motor.CrearParam(dcIns, "CODREGISTRO") + "," + Motor.CrearParam(dcIns, "CODSECCIONAL") + "," + Motor.CrearParam(dcIns, "CODCIUDAD") + "," + Motor.CrearParam(dcIns, "CODEDIFICIO") + "," + Motor.CrearParam(dcIns, "FECHAACTUALIZACION") + ")";
			// CODREGISTRO appears only in the WHERE clause, so Actualizar can change the other
			// columns but never the key.
			dcUpd.CommandText = "Update INVENTARIOEQEMERGENCIA_TSS set CODSECCIONAL=" + Motor.CrearParam(dcUpd, "CODSECCIONAL") + ", CODCIUDAD=" + Motor.CrearParam(dcUpd, "CODCIUDAD") + ", CODEDIFICIO=" + Motor.CrearParam(dcUpd, "CODEDIFICIO") + ", FECHAACTUALIZACION=" + Motor.CrearParam(dcUpd, "FECHAACTUALIZACION") + " where CODREGISTRO=" + Motor.CrearParam(dcUpd, "CODREGISTRO");
			dcDel.CommandText = "Delete from INVENTARIOEQEMERGENCIA_TSS  where CODREGISTRO=" + Motor.CrearParam(dcDel, "CODREGISTRO");
			dcSel.CommandText = "Select CODREGISTRO, CODSECCIONAL, CODCIUDAD, CODEDIFICIO, FECHAACTUALIZACION from INVENTARIOEQEMERGENCIA_TSS  where CODREGISTRO=" + Motor.CrearParam(dcSel, "CODREGISTRO");
		}
		/// <summary>
		/// Managed objects are disposed only when disposing is true, but the fields are nulled in
		/// both cases before the base class runs its own cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				(cnBD as IDisposable).Dispose();
				(dsPrincipal as IDisposable).Dispose();
				(dcIns as IDisposable).Dispose();
				(dcInsDatos as IDisposable).Dispose();
				(dcUpd as IDisposable).Dispose();
				(dcDel as IDisposable).Dispose();
				(dcSel as IDisposable).Dispose();
				(dcSelFechas as IDisposable).Dispose();
				(dcSelCC as IDisposable).Dispose();
			}
			cnBD = null;
			dsPrincipal = null;
			dcIns = null;
			dcInsDatos = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			dcSelFechas = null;
			dcSelCC = null;
			base.Dispose(disposing);
		}
		public void InsertarElemento(Object oCodigoRegistro, Object oCodInventario, Object oElemento, Object oAdicional1, Object oAdicional2, Object oCantidad, Object oUbicacion, Object oObservacion)
		{
			Motor.Seguridad.Permiso("INVENTARIOEQEMERGENCIADET_TSS ", "I");
			// Clearing first keeps parameters from the previous use of dcInsDatos out of this
			// statement.
			dcInsDatos.Parameters.Clear();
			dcInsDatos.CommandText = "INSERT INTO INVENTARIOEQEMERGENCIADET_TSS (CODELEMENTO, CODINVENTARIO, ELEMENTO, ADICIONAL1, ADICIONAL2, CANTIDAD, UBICACION, OBSERVACION)  " +
								"VALUES (" + Motor.CrearParam(dcInsDatos, "CODELEMENTO", oCodigoRegistro) +
								", " + Motor.CrearParam(dcInsDatos, "CODINVENTARIO", oCodInventario) +
								", " + Motor.CrearParam(dcInsDatos, "ELEMENTO", oElemento) +
								", " + Motor.CrearParam(dcInsDatos, "ADICIONAL1", oAdicional1) +
								", " + Motor.CrearParam(dcInsDatos, "ADICIONAL2", oAdicional2) +
								", " + Motor.CrearParam(dcInsDatos, "CANTIDAD", oCantidad) +
								", " + Motor.CrearParam(dcInsDatos, "UBICACION", oUbicacion) +
								", " + Motor.CrearParam(dcInsDatos, "OBSERVACION", oObservacion) + ")";
			Motor.EjecutarNoQuery(dcInsDatos);
			// Reached only if EjecutarNoQuery returned, so a failed insert leaves no audit entry.
			String sValores = String.Format("CODELEMENTO={0},CODINVENTARIO={1},ELEMENTO={2},ADICIONAL1={3},ADICIONAL2={4},CANTIDAD={5},UBICACION={6},OBSERVACION={7}",
				 oCodigoRegistro.ToString(), oCodInventario.ToString(), oElemento.ToString(), oAdicional1.ToString(), oAdicional2.ToString(), oCantidad.ToString(), oUbicacion.ToString(), oObservacion.ToString());
				Motor.Auditoria.Pista("SO",
							"INVENTARIOEQEMERGENCIADET_TSS ",
							"I",
							sValores);
		}

		public void Insertar(Object CODREGISTRO, Object CODSECCIONAL, Object CODCIUDAD, Object CODEDIFICIO, Object FECHAACTUALIZACION)
		{
			// The audit text is built before the permission check, e.g. CODREGISTRO=5 and
			// CODSECCIONAL=2 give " CODREGISTRO=5 CODSECCIONAL=2 ..." followed by the other
			// columns.
			String sValores = " CODREGISTRO=" + CODREGISTRO.ToString() + " CODSECCIONAL=" + CODSECCIONAL.ToString() + " CODCIUDAD=" + CODCIUDAD.ToString() + " CODEDIFICIO=" + CODEDIFICIO.ToString() + " FECHAACTUALIZACION=" + FECHAACTUALIZACION.ToString();
			Motor.Seguridad.Permiso("INVENTARIOEQEMERGENCIA_TSS", "I");
			Motor.ValorParam(dcIns, "CODREGISTRO", CODREGISTRO);
			Motor.ValorParam(dcIns, "CODSECCIONAL", CODSECCIONAL);
			Motor.ValorParam(dcIns, "CODCIUDAD", CODCIUDAD);
			Motor.ValorParam(dcIns, "CODEDIFICIO", CODEDIFICIO);
			Motor.ValorParam(dcIns, "FECHAACTUALIZACION", FECHAACTUALIZACION);
			Motor.EjecutarNoQuery(dcIns);
			Motor.Auditoria.Pista("SO", "INVENTARIOEQEMERGENCIA_TSS", "I", sValores);
		}

		public void Actualizar(Object CODREGISTRO, Object CODSECCIONAL, Object CODCIUDAD, Object CODEDIFICIO, Object FECHAACTUALIZACION)
		{
			String sValores = " CODREGISTRO=" + CODREGISTRO.ToString() + " CODSECCIONAL=" + CODSECCIONAL.ToString() + " CODCIUDAD=" + CODCIUDAD.ToString() + " CODEDIFICIO=" + CODEDIFICIO.ToString() + " FECHAACTUALIZACION=" + FECHAACTUALIZACION.ToString();
			// Same flow as Insertar but checked and audited with "U" against dcUpd.
			Motor.Seguridad.Permiso("INVENTARIOEQEMERGENCIA_TSS", "U");
			Motor.ValorParam(dcUpd, "CODREGISTRO", CODREGISTRO);
			Motor.ValorParam(dcUpd, "CODSECCIONAL", CODSECCIONAL);
			Motor.ValorParam(dcUpd, "CODCIUDAD", CODCIUDAD);
			Motor.ValorParam(dcUpd, "CODEDIFICIO", CODEDIFICIO);
			Motor.ValorParam(dcUpd, "FECHAACTUALIZACION", FECHAACTUALIZACION);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("SO", "INVENTARIOEQEMERGENCIA_TSS", "U", sValores);
		}

		public void Seleccionar(Decimal CodRegistro)
		{
			String sValores = " CodRegistro=" + CodRegistro.ToString();
			Motor.Seguridad.Permiso("INVENTARIOEQEMERGENCIA_TSS", "S");
			// Binds the key on dcSel, the command behind daDatos used on the next line.
			Motor.ValorParam(dcSel, "CodRegistro", CodRegistro);
			// Fills the "INVENTARIOEQEMERGENCIA_TSS" table that DataSource returns.
			Motor.CargarDatos(dsPrincipal, daDatos, "INVENTARIOEQEMERGENCIA_TSS");
			Motor.Auditoria.Pista("SO", "INVENTARIOEQEMERGENCIA_TSS", "S", sValores);
		}

		public void Borrar(Decimal CodRegistro)
		{
			String sValores = " CodRegistro=" + CodRegistro.ToString();
			Motor.Seguridad.Permiso("INVENTARIOEQEMERGENCIA_TSS", "D");
			// Deletes only the header row matching the key; element rows are removed separately
			// through EliminarElemento.
			Motor.ValorParam(dcDel, "CodRegistro", CodRegistro);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("SO", "INVENTARIOEQEMERGENCIA_TSS", "D", sValores);
		}

		/// <summary>
		/// Returns a new command holding only " AND ..." conditions, starting from empty text, so
		/// the caller must supply the rest of the query; e.g. CodSeccional "3" with the others ""
		/// yields " AND CODSECCIONAL = " plus one parameter. No permission check or audit is done
		/// here.
		/// </summary>
		public IDbCommand CargarFiltro(Object CodSeccional, Object CodCiudad, Object CodEdificio)
		{
			IDbCommand dcFiltro = Motor.CrearCommand(cnBD);
			{
				if (CodSeccional.ToString() != "")
					dcFiltro.CommandText += " AND CODSECCIONAL = " + Motor.CrearParam(dcFiltro, "CODSECCIONAL", CodSeccional.ToString());
				// DividirParaLike produces the matching condition for CODCIUDAD and adds its
				// parameters to dcFiltro.
				if (CodCiudad.ToString() != "")
					dcFiltro.CommandText += " AND " + Motor.Sql.DividirParaLike(CodCiudad.ToString(), "CODCIUDAD", dcFiltro);
				if (CodEdificio.ToString() != "")
					dcFiltro.CommandText += " AND " + Motor.Sql.DividirParaLike(CodEdificio.ToString(), "CODEDIFICIO", dcFiltro);
				return dcFiltro;
			}
		}

		public DataTable DataSourceFiltro
		{
			get
			{
				// Returns the "Filtro" table of dsFiltro.
				return dsFiltro.Tables["Filtro"];
			}
		}

		public DataTable DataSource
		{
			get
			{
				// Returns the table filled by Seleccionar.
				return dsPrincipal.Tables["INVENTARIOEQEMERGENCIA_TSS"];
			}
		}

		public void CargarElementos(Decimal oCodInventario)
		{
			Motor.Seguridad.Permiso("INVENTARIOEQEMERGENCIADET_TSS", "S");
			dcSelFechas.Parameters.Clear();
			// Parameters are cleared before each rebuild so only CODINVENTARIO is bound, and the
			// result goes into dsPrincipal's detail table.
			dcSelFechas.CommandText = "SELECT CODELEMENTO, ELEMENTO, ADICIONAL1, ADICIONAL2, CANTIDAD, UBICACION, OBSERVACION from  INVENTARIOEQEMERGENCIADET_TSS\r\n\t\t\t\t\t\t\t\t\t\twhere CODINVENTARIO = " + Motor.CrearParam(dcSelFechas, "CODINVENTARIO", oCodInventario);
			Motor.CargarDatos(dsPrincipal, daDatosFecha, "INVENTARIOEQEMERGENCIADET_TSS");
		}

		public DataTable DataSourceElementos
		{
			get
			{
				// Returns the element table filled by CargarElementos.
				return dsPrincipal.Tables["INVENTARIOEQEMERGENCIADET_TSS"];
			}
		}

		public void EliminarElemento(Object oCodElemento)
		{
			Motor.Seguridad.Permiso("INVENTARIOEQEMERGENCIADET_TSS ", "D");
			dcInsDatos.Parameters.Clear();
			// Removes one element by its own code; the header and other elements are untouched.
			dcInsDatos.CommandText = "DELETE FROM INVENTARIOEQEMERGENCIADET_TSS  WHERE CODELEMENTO = " + Motor.CrearParam(dcInsDatos, "CODELEMENTO", oCodElemento);
			Motor.EjecutarNoQuery(dcInsDatos);
			// Audited only after the delete has run, with the single key, e.g. "CODELEMENTO=12".
			String sValores = String.Format("CODELEMENTO={0}", oCodElemento.ToString());
			Motor.Auditoria.Pista("SO",
						"INVENTARIOEQEMERGENCIADET_TSS ",
						"D",
						sValores);
		}
	}
}
