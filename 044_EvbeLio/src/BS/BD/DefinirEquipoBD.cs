/*
 * Reads and writes the team definitions stored in DefinirEquipoG_TBS, keyed by activity and team
 * code, and runs the lookups and filtered list used around them. The constructor builds one
 * insert, one update, one delete and one select command on a single shared connection and
 * registers their named parameters once; each public method then fills those parameters by name
 * through Motor.ValorParam and runs the command. Every data method first asks Motor.Seguridad for
 * permission with an operation letter (I, U, S, D) and writes an audit trail entry through
 * Motor.Auditoria only after the command has run. Seleccionar fills the dataset that DataSource
 * exposes, and CargarFiltro fills the one that DataSourceFiltro exposes, so each property shows
 * the result of the last call to its loader.
 */
using System.Data;
using System.Globalization;

using EVROLIN.HG.BD;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// Acceso a datos de la definición de equipos.
    /// </summary>
    public class DefinirEquipoBD : BaseBD
    {
        /// <summary> Dataset </summary>
        private DefinirEquipoDs dsEquipo;

        /// <summary> Comando de inserción </summary>
        private IDbCommand dcIns;

        /// <summary> Comando de actualización </summary>
        private IDbCommand dcUpd;

        /// <summary> Comando de elimnación </summary>
        private IDbCommand dcDel;

        /// <summary> Comando de selección </summary>
        private IDbCommand dcSel;

        /// <summary> Conexión </summary>
        private IDbConnection cnBD;

        /// <summary> Adaptador de datos </summary>
        private IDbDataAdapter daDatos;

        /// <summary> Comando de selección con filtro </summary>
        private IDbCommand dcSelFiltro;

        /// <summary> Adaptador de datos de filtro </summary>
        private IDbDataAdapter daFiltro;

        /// <summary> Dataset </summary>
        private DefinirEquipoFltDs dsFiltro;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="MotorBD">Motor de base de datos</param>
        public DefinirEquipoBD(Motor MotorBD)
            : base(MotorBD)
        {
            // The dataset is created once and reused, so each Seleccionar loads into the same
            // DefinirEquipoG_TBS table that DataSource returns.
            this.dsEquipo = new DefinirEquipoDs();
            // All four fixed commands, and the commands made later by CargarFiltro and CargarGrid,
            // are created on this one connection object.
            this.cnBD = this.Motor.CrearConnection();

            this.dcIns = this.Motor.CrearCommand(this.cnBD);

            this.dcUpd = this.Motor.CrearCommand(this.cnBD);

            this.dcDel = this.Motor.CrearCommand(this.cnBD);

            this.dcSel = this.Motor.CrearCommand(this.cnBD);

            // The adapter is bound to dcSel, so it always runs whatever parameter values
            // Seleccionar last assigned to that command.
            this.daDatos = this.Motor.CrearDataAdapter(this.dcSel);

            // CrearParam both registers a named parameter on dcIns and returns the placeholder
            // text spliced into the SQL, so the names here must match the names later passed to
            // ValorParam in Insertar.
            this.dcIns.CommandText = "Insert into " +
                "DefinirEquipoG_TBS(" +
                    "CodActividad," +
                    "CodDefinirEquipo," +
                    "CodPlanBienestar," +
                    "Categoria, " +
                    "MinParticipantes," +
                    "MaxParticipantes," +
                    "NumMinMujeres," +
                    "NumMinHombres) " +
                "values(" +
                    this.Motor.CrearParam(this.dcIns, "CodActividad") + "," +
                    this.Motor.CrearParam(this.dcIns, "CodDefinirEquipo") + "," +
                    this.Motor.CrearParam(this.dcIns, "CodPlanBienestar") + "," +
                    this.Motor.CrearParam(this.dcIns, "Categoria") + "," +
                    this.Motor.CrearParam(this.dcIns, "MinParticipantes") + "," +
                    this.Motor.CrearParam(this.dcIns, "MaxParticipantes") + "," +
                    this.Motor.CrearParam(this.dcIns, "NumMinMujeres") + "," +
                    this.Motor.CrearParam(this.dcIns, "NumMinHombres") +
                ")";

            // The row is located by CodActividad plus CodDefinirEquipo; CodPlanBienestar is among
            // the columns that get overwritten, not part of the key.
            this.dcUpd.CommandText = "Update DefinirEquipoG_TBS set " +
                "Categoria=" + this.Motor.CrearParam(this.dcUpd, "Categoria") + "," +
                "CodPlanBienestar=" + this.Motor.CrearParam(this.dcUpd, "CodPlanBienestar") + "," +
                "MinParticipantes=" + this.Motor.CrearParam(this.dcUpd, "MinParticipantes") + "," +
                "MaxParticipantes=" + this.Motor.CrearParam(this.dcUpd, "MaxParticipantes") + "," +
                "NumMinMujeres=" + this.Motor.CrearParam(this.dcUpd, "NumMinMujeres") + "," +
                "NumMinHombres=" + this.Motor.CrearParam(this.dcUpd, "NumMinHombres") + " " +
                "where " +
                    "CodActividad=" + this.Motor.CrearParam(this.dcUpd, "CodActividad") + " And " +
                    "CodDefinirEquipo=" + this.Motor.CrearParam(this.dcUpd, "CodDefinirEquipo");

            // Deletes by the same two-column key as the update, so at most the rows sharing that
            // activity and team pair are removed.
            this.dcDel.CommandText = "Delete from DefinirEquipoG_TBS " +
                " where " + 
                    "CodActividad=" + this.Motor.CrearParam(this.dcDel, "CodActividad") + " And " +
                    "CodDefinirEquipo=" + this.Motor.CrearParam(this.dcDel, "CodDefinirEquipo");

            // Seleccionar sets each parameter before loading. A null plan matches any plan, so a
            // blank plan code selects on activity and team alone.
            this.dcSel.CommandText = "Select CodActividad,CodDefinirEquipo,CodPlanBienestar,Categoria,MinParticipantes,MaxParticipantes,NumMinMujeres,NumMinHombres from DefinirEquipoG_TBS  where " +
                "CodActividad=" + this.Motor.CrearParam(this.dcSel, "CodActividad") + " And " +
                "CodDefinirEquipo=" + this.Motor.CrearParam(this.dcSel, "CodDefinirEquipo") + " And " +
                "CodPlanBienestar=COALESCE(" + this.Motor.CrearParam(this.dcSel, "CodPlanBienestar") + ",CodPlanBienestar)";
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">Si verdadero, significa que se está invocando desde el IDisposable</param>
        protected override void Dispose(bool disposing)
        {
            // Owned commands, connection and dataset are disposed only on the IDisposable path; on
            // the finalizer path the fields are just released.
            if (disposing)
            {
                this.cnBD.Dispose();
                this.dsEquipo.Dispose();

                this.dcIns.Dispose();

                this.dcUpd.Dispose();

                this.dcDel.Dispose();

                this.dcSel.Dispose();
            }

            // The references are cleared on both paths, so any method called after disposal fails
            // on a null field.
            this.cnBD = null;
            this.dsEquipo = null;
            this.dcIns = null;

            this.dcUpd = null;

            this.dcDel = null;

            this.dcSel = null;

            // The base class is called last, after this class has released its own objects.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Insertar
        /// </summary>
        /// <param name="CodActividad">CodActividad</param>
        /// <param name="CodDefinirEquipo">CodDefinirEquipo</param>
        /// <param name="CodPlanBienestar">CodPlanBienestar</param>
        /// <param name="Categoria">Categoria</param>
        /// <param name="MinParticipantes">MinParticipantes</param>
        /// <param name="MaxParticipantes">MaxParticipantes</param>
        /// <param name="NumMinMujeres">NumMinMujeres</param>
        /// <param name="NumMinHombres">NumMinHombres</param>
        public void Insertar(decimal CodActividad, decimal CodDefinirEquipo, decimal CodPlanBienestar, string Categoria, decimal MinParticipantes, decimal MaxParticipantes, object NumMinMujeres, object NumMinHombres)
        {
            // The audit text is built before the permission check, so a null NumMinMujeres or
            // NumMinHombres throws NullReferenceException here, before anything reaches the
            // database.
            string sDatos = " CodActividad=" + CodActividad.ToString() +
                " MinParticipantes=" + MinParticipantes.ToString() +
                " MaxParticipantes=" + MaxParticipantes.ToString() +
                " NumMinMujeres=" + NumMinMujeres.ToString() +
                " NumMinHombres=" + NumMinHombres.ToString() +
                " CodDefinirEquipo=" + CodDefinirEquipo.ToString() +
                " CodPlanBienestar=" + CodPlanBienestar.ToString();
            // Permission is checked before any parameter is set or the insert runs; if Permiso
            // throws, the command is left untouched.
            this.Motor.Seguridad.Permiso("DefinirEquipo", "I");
            this.Motor.ValorParam(this.dcIns, "CodActividad", CodActividad);
            this.Motor.ValorParam(this.dcIns, "CodDefinirEquipo", CodDefinirEquipo);
            this.Motor.ValorParam(this.dcIns, "CodPlanBienestar", CodPlanBienestar);
            this.Motor.ValorParam(this.dcIns, "Categoria", Categoria);
            this.Motor.ValorParam(this.dcIns, "MinParticipantes", MinParticipantes);
            this.Motor.ValorParam(this.dcIns, "MaxParticipantes", MaxParticipantes);
            this.Motor.ValorParam(this.dcIns, "NumMinMujeres", NumMinMujeres);
            this.Motor.ValorParam(this.dcIns, "NumMinHombres", NumMinHombres);
            // Pista runs only after EjecutarNoQuery returns, so an insert that throws leaves no
            // audit entry.
            this.Motor.EjecutarNoQuery(this.dcIns);
            this.Motor.Auditoria.Pista("BS", "DefinirEquipo", "I", sDatos);
        }

        /// <summary>
        /// Actualizar
        /// </summary>
        /// <param name="CodActividad">CodActividad</param>
        /// <param name="CodDefinirEquipo">CodDefinirEquipo</param>
        /// <param name="CodPlanBienestar">CodPlanBienestar</param>
        /// <param name="Categoria">Categoria</param>
        /// <param name="MinParticipantes">MinParticipantes</param>
        /// <param name="MaxParticipantes">MaxParticipantes</param>
        /// <param name="NumMinMujeres">NumMinMujeres</param>
        /// <param name="NumMinHombres">NumMinHombres</param>
        public void Actualizar(decimal CodActividad, decimal CodDefinirEquipo, decimal CodPlanBienestar, string Categoria, decimal MinParticipantes, decimal MaxParticipantes, object NumMinMujeres, object NumMinHombres)
        {
            // Same audit text layout as Insertar, and the same NullReferenceException for a null
            // minimum count.
            string sDatos = " CodActividad=" + CodActividad.ToString() +
                " MinParticipantes=" + MinParticipantes.ToString() +
                " MaxParticipantes=" + MaxParticipantes.ToString() +
                " NumMinMujeres=" + NumMinMujeres.ToString() +
                " NumMinHombres=" + NumMinHombres.ToString() +
                " CodDefinirEquipo=" + CodDefinirEquipo.ToString() +
                " CodPlanBienestar=" + CodPlanBienestar.ToString();
            // Uses the update letter "U"; the parameter values below overwrite whatever the
            // previous call left on the reused dcUpd.
            this.Motor.Seguridad.Permiso("DefinirEquipo", "U");
            this.Motor.ValorParam(this.dcUpd, "CodActividad", CodActividad);
            this.Motor.ValorParam(this.dcUpd, "CodDefinirEquipo", CodDefinirEquipo);
            this.Motor.ValorParam(this.dcUpd, "CodPlanBienestar", CodPlanBienestar);
            this.Motor.ValorParam(this.dcUpd, "Categoria", Categoria);
            this.Motor.ValorParam(this.dcUpd, "MinParticipantes", MinParticipantes);
            this.Motor.ValorParam(this.dcUpd, "MaxParticipantes", MaxParticipantes);
            this.Motor.ValorParam(this.dcUpd, "NumMinMujeres", NumMinMujeres);
            this.Motor.ValorParam(this.dcUpd, "NumMinHombres", NumMinHombres);
            // An update whose key matches no row still reaches the audit call, because the
            // affected row count is not checked.
            this.Motor.EjecutarNoQuery(this.dcUpd);
            this.Motor.Auditoria.Pista("BS", "DefinirEquipo", "U", sDatos);
        }

        /// <summary>
        /// Seleccionar
        /// </summary>
        /// <param name="CodActividad">Actividad</param>
        /// <param name="CodDefinirEquipo">Equipo</param>
        /// <param name="CodPlanBienestar">Plan de bienestar</param>
        public void Seleccionar(decimal CodActividad, decimal CodDefinirEquipo, string CodPlanBienestar)
        {
            // Unlike the insert and update, the plan code arrives here as a string, and a null
            // value throws at this ToString call before the blank check further down is reached.
            string sDatos = " CodActividad=" + CodActividad.ToString() +
                " CodEquipo=" + CodDefinirEquipo.ToString() +
                " CodPlanBienestar=" + CodPlanBienestar.ToString();
            this.Motor.Seguridad.Permiso("DefinirEquipo", "S");
            this.Motor.ValorParam(this.dcSel, "CodActividad", CodActividad);
            this.Motor.ValorParam(this.dcSel, "CodDefinirEquipo", CodDefinirEquipo);

            // Whitespace-only counts as blank here. For example, "  " sends DBNull, so the
            // COALESCE in the select compares the plan column with itself and filters only on
            // activity and team.
            if (!string.IsNullOrWhiteSpace(CodPlanBienestar))
            {
                this.Motor.ValorParam(this.dcSel, "CodPlanBienestar", CodPlanBienestar);
            }
            else
            {
                this.Motor.ValorParam(this.dcSel, "CodPlanBienestar", System.DBNull.Value);
            }

            // Loads into the "DefinirEquipoG_TBS" table of the shared dataset, which DataSource
            // then returns.
            this.Motor.CargarDatos(this.dsEquipo, this.daDatos, "DefinirEquipoG_TBS");
            this.Motor.Auditoria.Pista("BS", "DefinirEquipo", "S", sDatos);
        }

        /// <summary>
        /// Borrar
        /// </summary>
        /// <param name="CodActividad">CodActividad</param>
        /// <param name="CodDefinirEquipo">CodDefinirEquipo</param>
        public void Borrar(decimal CodActividad, decimal CodDefinirEquipo)
        {
            // Only the two key values are recorded for a delete.
            string sDatos = " CodActividad=" + CodActividad.ToString() +
                " CodDefinirEquipo=" + CodDefinirEquipo.ToString();
            this.Motor.Seguridad.Permiso("DefinirEquipo", "D");
            this.Motor.ValorParam(this.dcDel, "CodActividad", CodActividad);
            this.Motor.ValorParam(this.dcDel, "CodDefinirEquipo", CodDefinirEquipo);
            // As with update, no row count is checked, so deleting a key that does not exist still
            // writes an audit entry.
            this.Motor.EjecutarNoQuery(this.dcDel);
            this.Motor.Auditoria.Pista("BS", "DefinirEquipo", "D", sDatos);
        }

        /// <summary>
        /// ExisteActividad
        /// </summary>
        /// <param name="CodActividad">CodActividad</param>
        /// <returns>Existe</returns>
        public bool ExisteActividad(string CodActividad)
        {
            // The code is parsed as an invariant-culture decimal and written back in the same
            // culture, so only a numeric literal reaches the SQL text; a non-numeric string throws
            // FormatException and null throws ArgumentNullException. For example, "12" becomes
            // "12", and "12.50" keeps its scale as "12.50".
            string sCadenaSQL = "SELECT 'Actividad' FROM DefinirEquipoG_TBS " +
                "WHERE CodActividad = " + decimal.Parse(CodActividad, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            // The query selects a constant string, so any matching row gives a non-empty result,
            // and the empty-string check below turns that into true or false.
            string sResultado = (string)this.Motor.LeerEscalar(sCadenaSQL, string.Empty);

            if (string.IsNullOrEmpty(sResultado))
                return false;

            return true;
        }

        /// <summary>
        /// ExisteActividadU
        /// </summary>
        /// <param name="CodActividad">CodActividad</param>
        /// <param name="CodDefinirEquipo">CodDefinirEquipo</param>
        /// <param name="CodPlanBienestar">CodPlanBienestar</param>
        /// <returns>Existe</returns>
        public bool ExisteActividadU(string CodActividad, string CodDefinirEquipo, string CodPlanBienestar)
        {
            // Looks for a different team definition on the same activity. For example, activity
            // "7" and team "3" match any row of activity 7 whose team code is not 3.
            string sCadenaSQL = "SELECT 'Actividad' FROM DefinirEquipoG_TBS " +
                "WHERE CodDefinirEquipo <> " + decimal.Parse(CodDefinirEquipo, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) + " " +
                "AND CodActividad = " + decimal.Parse(CodActividad, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);

            // A blank or whitespace plan code adds no plan condition, so the check then spans
            // every plan of the activity; a non-blank code is parsed the same way as the other two
            // and must be numeric.
            if (!string.IsNullOrWhiteSpace(CodPlanBienestar))
            {
                sCadenaSQL += " AND CodPlanBienestar = " + decimal.Parse(CodPlanBienestar, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }
            // As in ExisteActividad, a non-empty constant result means at least one other team
            // definition matched.
            string sResultado = (string)this.Motor.LeerEscalar(sCadenaSQL, string.Empty);

            if (string.IsNullOrEmpty(sResultado))
                return false;

            return true;
        }

        /// <summary>
        /// DataSourceLista
        /// </summary>
        public DataTable DataSource
        {
            get
            {
                // Returns the table filled by the last Seleccionar call on this instance.
                return this.dsEquipo.Tables["DefinirEquipoG_TBS"];
            }
        }

        /// <summary>
        /// CargarFiltro
        /// </summary>
        /// <param name="CodActividad">Codigo de actividad</param>
        /// <param name="CodActividadTipo">Codigo de tipo de actividad</param>
        /// <param name="CodEstado">Codigo de estado</param>
        /// <param name="Equipo">Equipo</param>
        public void CargarFiltro(string CodActividad, string CodActividadTipo, string CodEstado, string Equipo)
        {
            string sCadenaSQL;
            string sWhere = string.Empty;
            string sWherePlus = " And ";

            // A new command is made on every call and receives the filter parameters as the
            // conditions below are built, so it must exist before any CrearParam call.
            this.dcSelFiltro = this.Motor.CrearCommand(this.cnBD);

            // The base query already ends in join conditions, which is why every optional filter
            // below is appended with a leading " And ".
            sCadenaSQL = "select A.CodActividad, E.CodEquipo, E.Equipo, E.Puesto, AV.Actividad ActividadDescripcion, ES.Opciones  " +
                "from Equipo_TBS E, Actividad_TBS A, ActividadTipo_TBS TA, Estado_TBS ES, Actividad_VIBS AV  " +
                "where E.CodActividad=A.CodActividad  " +
                "and A.CodActividad =AV.CodActividad  " +
                "and A.CodActividadTipo =TA.CodActividadTipo  " +
                "and A.CodEstado=ES.CodEstado";

            //Creamos las condiciones para el filtro
            if (CodActividad.ToString() != string.Empty)
            {
                // The activity code is converted with Motor.Sql.Numero before it becomes the
                // parameter value. For example, CodActividad "5" with the other filters empty
                // appends " And A.CodActividad=" followed by its placeholder.
                sWhere = sWherePlus + "A.CodActividad=" + this.Motor.CrearParam(this.dcSelFiltro, "CodActividad", this.Motor.Sql.Numero(CodActividad.ToString()));
                sWherePlus = " And ";
            }

            if (CodActividadTipo.ToString() != string.Empty)
            {
                sWhere = sWhere + sWherePlus + "A.CodActividadTipo=" + this.Motor.CrearParam(this.dcSelFiltro, "CodActividadTipo", this.Motor.Sql.Numero(CodActividadTipo.ToString()));
                sWherePlus = " And ";
            }

            if (CodEstado.ToString() != string.Empty)
            {
                // The state code is passed as the string itself, with no numeric conversion.
                sWhere = sWhere + sWherePlus + "A.CodEstado=" + this.Motor.CrearParam(this.dcSelFiltro, "CodEstado", CodEstado.ToString());
                sWherePlus = " And ";
            }

            if (Equipo.ToString() != string.Empty)
            {
                // DividirParaLike produces the whole Equipo condition and registers any parameters
                // it needs on dcSelFiltro.
                sWhere = sWhere + sWherePlus + this.Motor.Sql.DividirParaLike(Equipo.ToString(), "Equipo", this.dcSelFiltro);
                sWherePlus = " And ";
            }

            // The dataset and adapter are replaced on every call, so DataSourceFiltro only ever
            // shows the most recent filter.
            this.dsFiltro = new DefinirEquipoFltDs();
            this.daFiltro = this.Motor.CrearDataAdapter(this.dcSelFiltro);

            // The SQL text is assigned only after all conditions are known, with rows ordered by
            // activity and then by position.
            this.dcSelFiltro.CommandText = sCadenaSQL + sWhere + " order by A.CodActividad,E.Puesto";
            this.Motor.CargarDatos(this.dsFiltro, this.daFiltro, "Filtro", true);

            // The filter command exists only for this one load and is disposed once the data is in
            // the dataset.
            this.dcSelFiltro.Dispose();
            this.dsFiltro.Dispose();
        }

        public IDbCommand CargarGrid(string CodActividad)
        {
            // Returns a new command on the shared connection; the caller receives it and is
            // responsible for it.
            var sql = Motor.CrearCommand(cnBD);
            {
                // A blank or whitespace activity leaves the command text as CrearCommand created
                // it; otherwise " AND CODACTIVIDAD = " and a parameter converted with
                // Motor.Sql.Numero are appended to that text.
                if(!string.IsNullOrWhiteSpace(CodActividad)) sql.CommandText = sql.CommandText + " AND CODACTIVIDAD = " + Motor.CrearParam(sql, "CodActividad", Motor.Sql.Numero(CodActividad.ToString()));
                return sql;
            }
        }

        /// <summary>
        /// DataSourceFiltro
        /// </summary>
        public DataTable DataSourceFiltro
        {
            get
            {
                // dsFiltro is assigned only in CargarFiltro, so reading this property before the
                // first CargarFiltro call throws NullReferenceException.
                return this.dsFiltro.Tables["Filtro"];
            }
        }

        public decimal CalcularCodEquipo(decimal dActividad)
        {
            // The decimal goes through a ToString and Parse round trip in the current culture
            // before it is placed in the SQL text.
            string sSql = "Select max(CodEquipo) from DefinirEquipoG_TBS" +
                " where CodActividad=" + decimal.Parse(dActividad.ToString()).ToString();
            // "0" is passed to LeerEscalar here, the same way ExisteActividad passes an empty
            // string.
            string sCodEquipo = Motor.LeerEscalar(sSql, "0").ToString();
            // The next code is the current maximum plus one. For example, a maximum of 4 gives 5,
            // and a read of "0" gives 1.
            return decimal.Parse(sCodEquipo) + decimal.One;
        }
    }
}
