/*
 * Reads and writes rows of ComiteParitario_TSS. The constructor builds one connection and four
 * parameterized commands that every later call reuses. Insertar, Actualizar, Borrar and
 * Seleccionar each call Motor.Seguridad.Permiso with I, U, D or S, set parameters by name, run
 * their command, then record Motor.Auditoria.Pista. Seleccionar fills the dataset behind
 * DataSource. CargarFiltro builds a literal-valued query into the dataset behind DataSourceFiltro,
 * and CargarGrid only returns a parameterized command for the caller to run.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
	public class ComiteParitarioBD: BaseBD
	{
		/// <summary>
		/// Typed dataset created in the constructor, filled by Seleccionar and exposed through
		/// DataSource.
		/// </summary>
		private ComiteParitarioDs dsComiteParitario;
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		/// <summary>
		/// Created anew by each CargarFiltro call and disposed before that call returns.
		/// </summary>
		private IDbCommand dcSelFiltro;
		/// <summary>
		/// Single connection shared by the four fixed commands and by every command that
		/// CargarFiltro and CargarGrid create.
		/// </summary>
		private IDbConnection cnBD;
		/// <summary>
		/// Wraps dcSel, so Seleccionar sets the CodComiteParitario parameter before loading through
		/// it.
		/// </summary>
		private System.Data.IDbDataAdapter daDatos;
		private System.Data.IDbDataAdapter daFiltro;
		/// <summary>
		/// Replaced on every CargarFiltro call and null until the first one, so DataSourceFiltro
		/// throws NullReferenceException before then.
		/// </summary>
		public DataSet dsFiltro;

        #region Constructor
        /// <summary>
        /// Each Motor.CrearParam call both registers a named parameter on its command and returns
        /// the placeholder spliced into the SQL text. The names given here must therefore match
        /// those later passed to Motor.ValorParam.
        /// </summary>
        public ComiteParitarioBD(Motor MotorBD) : base(MotorBD)
		{
            this.dsComiteParitario = new ComiteParitarioDs();
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel);
			dcIns.CommandText = "Insert into ComiteParitario_TSS(CodComiteParitario,FechaIni,FechaFin,ComiteParitario,Registro,Estado,CodTipoComiteParitario, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo) values(" + Motor.CrearParam(dcIns, "CodComiteParitario") + "," + Motor.CrearParam(dcIns, "FechaIni", System.Data.DbType.Date, 0) + "," + Motor.CrearParam(dcIns, "FechaFin", System.Data.DbType.Date, 0) + "," + Motor.CrearParam(dcIns, "ComiteParitario") + "," + Motor.CrearParam(dcIns, "Registro") + "," + Motor.CrearParam(dcIns, "Estado") + "," + Motor.CrearParam(dcIns, "CodTipoComiteParitario") + "," + Motor.CrearParam(dcIns, "CodActoAdministrativo") + "," + Motor.CrearParam(dcIns, "FechaActoAdministrativo") + "," + Motor.CrearParam(dcIns, "NumeroActoAdministrativo") + ")";
			dcUpd.CommandText = "Update ComiteParitario_TSS set FechaIni=" + Motor.CrearParam(dcUpd, "FechaIni", System.Data.DbType.Date, 0) + ",FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin", System.Data.DbType.Date, 0) + ",ComiteParitario=" + Motor.CrearParam(dcUpd, "ComiteParitario") + ",Registro=" + Motor.CrearParam(dcUpd, "Registro") + ",Estado=" + Motor.CrearParam(dcUpd, "Estado") + ",CodTipoComiteParitario=" + Motor.CrearParam(dcUpd, "CodTipoComiteParitario") + ",CodActoAdministrativo=" + Motor.CrearParam(dcUpd, "CodActoAdministrativo") + ",FechaActoAdministrativo=" + Motor.CrearParam(dcUpd, "FechaActoAdministrativo") + ",NumeroActoAdministrativo=" + Motor.CrearParam(dcUpd, "NumeroActoAdministrativo") + " where CodComiteParitario=" + Motor.CrearParam(dcUpd, "CodComiteParitario");
			dcDel.CommandText = "Delete from ComiteParitario_TSS  where CodComiteParitario=" + Motor.CrearParam(dcDel, "CodComiteParitario");
			dcSel.CommandText = "Select * from ComiteParitario_TSS  where CodComiteParitario=" + Motor.CrearParam(dcSel, "CodComiteParitario");
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Libera lor recursos utilizados por la clase
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed objects are disposed only when disposing is true. The references are cleared
			// on both paths before the base class runs its own cleanup.
			if (disposing)
			{
				cnBD.Dispose();
                this.dsComiteParitario.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			cnBD = null;
			this.dsComiteParitario = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			base.Dispose(disposing);
		}
		#endregion

		#region Operaciones
		/// <summary>
		/// Inserta un registro
		/// </summary>
		public void Insertar(Decimal CodComiteParitario, DateTime FechaIni, Object FechaFin, String ComiteParitario, Object Registro, String Estado, Decimal codTipoComiteParitario, Object codActoAdministrativo, Object fechaActoAdministrativo, Object numeroActoAdministrativo)
        {
            // Valores is built before the permission check and covers only the first six fields. A
            // null FechaFin, ComiteParitario, Registro or Estado throws NullReferenceException
            // here, before anything reaches the database.
            String Valores = " CodComiteParitario=" + CodComiteParitario.ToString() + " FechaIni=" + FechaIni.ToString() + " FechaFin=" + FechaFin.ToString() + " ComiteParitario=" + ComiteParitario.ToString() + " Registro=" + Registro.ToString() + " Estado=" + Estado.ToString();
            Motor.Seguridad.Permiso("ComiteParitario", "I");
			Motor.ValorParam(dcIns, "CodComiteParitario", CodComiteParitario);
			Motor.ValorParam(dcIns, "FechaIni", FechaIni);
			Motor.ValorParam(dcIns, "FechaFin", FechaFin);
			Motor.ValorParam(dcIns, "ComiteParitario", ComiteParitario);
			Motor.ValorParam(dcIns, "Registro", Registro);
			Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "CodTipoComiteParitario", codTipoComiteParitario);
            Motor.ValorParam(dcIns, "CodActoAdministrativo", codActoAdministrativo);
            Motor.ValorParam(dcIns, "FechaActoAdministrativo", fechaActoAdministrativo);
            Motor.ValorParam(dcIns, "NumeroActoAdministrativo", numeroActoAdministrativo);
            // Pista is reached only when EjecutarNoQuery returns, so an insert that throws leaves
            // no audit entry.
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("SS", "ComiteParitario", "I", Valores);
		}

		/// <summary>
		/// Actualiza un registro
		/// </summary>
		public void Actualizar(Decimal CodComiteParitario, DateTime FechaIni, Object FechaFin, String ComiteParitario, Object Registro, String Estado, Decimal codTipoComiteParitario, Object codActoAdministrativo, Object fechaActoAdministrativo, Object numeroActoAdministrativo)
        {
            // Builds the same six-field audit text with the same null rules as Insertar. The key
            // only selects the row and is not itself changed.
            String Valores = " CodComiteParitario=" + CodComiteParitario.ToString() + " FechaIni=" + FechaIni.ToString() + " FechaFin=" + FechaFin.ToString() + " ComiteParitario=" + ComiteParitario.ToString() + " Registro=" + Registro.ToString() + " Estado=" + Estado.ToString();
            Motor.Seguridad.Permiso("ComiteParitario", "U");
			Motor.ValorParam(dcUpd, "CodComiteParitario", CodComiteParitario);
			Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
			Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
			Motor.ValorParam(dcUpd, "ComiteParitario", ComiteParitario);
			Motor.ValorParam(dcUpd, "Registro", Registro);
			Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "CodTipoComiteParitario", codTipoComiteParitario);
            Motor.ValorParam(dcUpd, "CodActoAdministrativo", codActoAdministrativo);
            Motor.ValorParam(dcUpd, "FechaActoAdministrativo", fechaActoAdministrativo);
            Motor.ValorParam(dcUpd, "NumeroActoAdministrativo", numeroActoAdministrativo);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("SS", "ComiteParitario", "U", Valores);
		}

		/// <summary>
		/// Selecciona un registro
		/// </summary>
		public void Seleccionar(Decimal CodComiteParitario)
        {
            String Valores = " CodComiteParitario=" + CodComiteParitario.ToString();
            Motor.Seguridad.Permiso("ComiteParitario", "S");
			Motor.ValorParam(dcSel, "CodComiteParitario", CodComiteParitario);
			// Loads into the ComiteParitario_TSS table of dsComiteParitario through daDatos, whose
			// command dcSel now carries the requested code.
			Motor.CargarDatos(dsComiteParitario, daDatos, "ComiteParitario_TSS");
            Motor.Auditoria.Pista("SS", "ComiteParitario", "S", Valores);
		}

		/// <summary>
		/// Borra un registro
		/// </summary>
		public void Borrar(Decimal CodComiteParitario)
        {
            // Permission, parameter, execution and audit follow the same order as Insertar, with
            // operation code D.
            String Valores = " CodComiteParitario=" + CodComiteParitario.ToString();
            Motor.Seguridad.Permiso("ComiteParitario", "D");
			Motor.ValorParam(dcDel, "CodComiteParitario", CodComiteParitario);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("SS", "ComiteParitario", "D", Valores);
		}

		/// <summary>
		/// Valida el codigo del registro
		/// </summary>
		public bool ValidaCodComiteParitario(Decimal CodComiteParitario)
		{
			// The code is formatted with ToString into the SQL text rather than passed as a
			// parameter.
			String Sql = "Select ComiteParitario From ComiteParitario_TSS Where CodComiteParitario=" + CodComiteParitario.ToString();
			String Result = (String)Motor.LeerEscalar(Sql, "");
			// Returns true only when the scalar comes back as "", the default handed to
			// LeerEscalar. A row with any non-empty ComiteParitario gives false.
			if (Result == "") return true; else return false;
		}

		/// <summary>
		/// Valida el estado del registro
		/// </summary>
		public bool ValidaEstado(Decimal CodComiteParitario)
		{
			String Sql = "Select Estado From ComiteParitario_TSS Where CodComiteParitario=" + CodComiteParitario.ToString();
			String Result = (String)Motor.LeerEscalar(Sql, "");
			// True only for the exact value "A"; lowercase "a", any other state or the "" default
			// give false.
			if (Result == "A") return true; else return false;
		}

		/// <summary>
		/// Carga los item del filtro
		/// </summary>
		public void CargarFiltro(Object ComiteParitario, Object FechaIni, Object FechaFin, Object Registro, Object Estado, Object codTipoComiteParitario)
		{
			// Each argument whose ToString is not "" adds one predicate. The first gets " Where "
			// and each later one gets " and ". For example, Estado "A" alone yields " Where Estado
			// =" plus Motor.Sql.Cadena("A"). A null argument throws NullReferenceException.
			String Cols = "Select CodComiteParitario Codigo, ComiteParitario, FechaIni, FechaFin, Registro, Estado From ComiteParitario_TSS";
			String SqlWhere = "";
			String Where = " Where ";
			if (ComiteParitario.ToString() != "")
				if (SqlWhere != "")
				{
					Where = " and ";
					SqlWhere = SqlWhere + Where + Motor.Sql.DividirParaLike(ComiteParitario.ToString(),"ComiteParitario");
				}
				else SqlWhere = Where + Motor.Sql.DividirParaLike(ComiteParitario.ToString(),"ComiteParitario");
			// Dates are compared as the text of their ToString, quoted by Motor.Sql.Cadena, not as
			// typed parameters.
			if (FechaIni.ToString() != "")
				if (SqlWhere != "")
				{
					Where = " and ";
					SqlWhere = SqlWhere + Where + " FechaIni= " + Motor.Sql.Cadena(FechaIni.ToString());
				}
				else SqlWhere = Where + "FechaIni= " + Motor.Sql.Cadena(FechaIni.ToString());
			if (FechaFin.ToString() != "")
				if (SqlWhere != "")
				{
					Where = " and ";
					SqlWhere = SqlWhere + Where + " FechaFin =" + Motor.Sql.Cadena(FechaFin.ToString());
				}
				else SqlWhere = Where + "FechaFin =" + Motor.Sql.Cadena(FechaFin.ToString());
			if (Registro.ToString() != "")
				if (SqlWhere != "")
				{
					Where = " and ";
					SqlWhere = SqlWhere + Where + " Registro =" + Motor.Sql.Cadena(Registro.ToString());
				}
				else SqlWhere = Where + "Registro =" + Motor.Sql.Cadena(Registro.ToString());
			if (Estado.ToString() != "")
				if (SqlWhere != "")
				{
					Where = " and ";
					SqlWhere = SqlWhere + Where + " Estado =" + Motor.Sql.Cadena(Estado.ToString());
				}
				else SqlWhere = Where + "Estado =" + Motor.Sql.Cadena(Estado.ToString());

            if (codTipoComiteParitario.ToString() != "")
                if (SqlWhere != "")
                {
                    Where = " and ";
                    SqlWhere = SqlWhere + Where + " CodTipoComiteParitario =" + Motor.Sql.Cadena(codTipoComiteParitario.ToString());
                }
                else SqlWhere = Where + "CodTipoComiteParitario =" + Motor.Sql.Cadena(codTipoComiteParitario.ToString());
            // ORDER BY is appended even when no predicate was added, giving the whole table sorted
            // by comiteparitario.
            SqlWhere += " ORDER BY comiteparitario";

			// A fresh command and a new ComiteParitarioFltDs are made on the shared connection for
			// each call. The command is disposed once CargarDatos has filled the Filtro table.
			dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new ComiteParitarioFltDs();
			daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
			dcSelFiltro.CommandText = Cols + SqlWhere;
			Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
			dcSelFiltro.Dispose();
			dsFiltro.Dispose();
		}

        /// <summary>
        /// Carga el DC para el grid
        /// </summary>
        public IDbCommand CargarGrid(Object ComiteParitario, Object FechaIni, Object FechaFin, Object Registro, Object Estado, Object codTipoComiteParitario)
        {
            // Each argument that is not null-or-whitespace text appends an " AND ..." clause to
            // whatever CommandText CrearCommand produced. The command is returned neither run nor
            // disposed. Unlike CargarFiltro, whitespace-only values are skipped, and every value
            // except ComiteParitario travels as a parameter.
            IDbCommand dcSelect = Motor.CrearCommand(cnBD);
            {
                if (!string.IsNullOrWhiteSpace(ComiteParitario.ToString()))
                    dcSelect.CommandText = dcSelect.CommandText + " AND " + Motor.Sql.DividirParaLike(ComiteParitario.ToString(), "ComiteParitario");

                // Dates go through EVROLIN.HG.Comun.Fecha.ParseFecha before becoming the FECHAINI
                // and FECHAFIN parameters.
                if (!string.IsNullOrWhiteSpace(FechaIni.ToString()))
                    dcSelect.CommandText = dcSelect.CommandText + " AND FECHAINI = " + Motor.CrearParam(dcSelect, "FECHAINI", EVROLIN.HG.Comun.Fecha.ParseFecha(FechaIni.ToString()));

                if (!string.IsNullOrWhiteSpace(FechaFin.ToString()))
                    dcSelect.CommandText = dcSelect.CommandText + " AND FECHAFIN = " + Motor.CrearParam(dcSelect, "FECHAFIN", EVROLIN.HG.Comun.Fecha.ParseFecha(FechaFin.ToString()));

                if (!string.IsNullOrWhiteSpace(Registro.ToString()))
                    dcSelect.CommandText = dcSelect.CommandText + " AND  Registro = " + Motor.CrearParam(dcSelect, "REGISTRO", Registro.ToString());

                if (!string.IsNullOrWhiteSpace(Estado.ToString()))
                    dcSelect.CommandText = dcSelect.CommandText + " AND ESTADO = " + Motor.CrearParam(dcSelect, "ESTADO", Estado.ToString());

                // The object itself is passed here, whereas Registro and Estado are passed as
                // their ToString text.
                if (!string.IsNullOrWhiteSpace(codTipoComiteParitario.ToString()))
                    dcSelect.CommandText = dcSelect.CommandText + " AND CODTIPOCOMITEPARITARIO = " + Motor.CrearParam(dcSelect, "CODTIPOCOMITEPARITARIO", codTipoComiteParitario);

                return dcSelect;
            }
        }
        #endregion

        #region Otras operaciones
        /// <summary>
        /// Returns true when any row other than codComiteParitario has the same
        /// codtipocomiteparitario and estado 'A'. With codes 4 and 2, an active type-2 committee
        /// numbered 7 gives true, while committee 4 alone gives false.
        /// </summary>
        public bool ExisteTipoComiteActivo(decimal codCentroTrabajo, decimal codComiteParitario, decimal codTipoComiteParitario)
        {
            string sql = "SELECT 1 FROM ComiteParitario_TSS " +
                "WHERE codcomiteparitario <> " + codComiteParitario + 
                " AND codtipocomiteparitario = " + codTipoComiteParitario + 
                " AND estado = 'A'";

            // LeerEscalar gets string.Empty as its default, so any non-empty text, such as the
            // selected 1, counts as a match.
            string result = Motor.LeerEscalar(sql, string.Empty).ToString();
            if (!string.IsNullOrEmpty(result))
                return true;
            else
                return false;
        }
        #endregion

        #region Propiedades
        /// <summary>
        /// Filtro table of the dataset loaded by the latest CargarFiltro call.
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get
            {
                return this.dsFiltro.Tables["Filtro"];
            }
        }

        /// <summary>
        /// ComiteParitario_TSS table filled by the latest Seleccionar call.
        /// </summary>
        public DataTable DataSource
        {
            get
            {
                return this.dsComiteParitario.Tables["ComiteParitario_TSS"];
            }
        }
        #endregion
    }
}
