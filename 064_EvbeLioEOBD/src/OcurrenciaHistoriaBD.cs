/*
 * Reads and writes occurrence history rows, and builds the vacancy search queries, all through a
 * Motor that supplies connections, commands, parameters, permission checks and audit trails. The
 * constructor opens one connection and creates five commands on it, and binds the adapter daDatos
 * to dcSel. Because of that, every method that loads rows first rewrites dcSel's text and
 * parameters and then calls CargarDatos into one of the three typed DataSet tables that the
 * DataSource properties expose. The CargarFiltro methods do not run their query: they return the
 * shared dcSel with the composed SQL, so the caller has to use it before another method on this
 * object rewrites it. Scalar lookups share the dc command, and writes use dcIns, dcUpd and dcDel.
 * The last two methods instead work through a context object that the caller passes in and saves
 * with SaveChanges.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using EVROLIN.HG.BD;
using System.Data.Entity;
using EvbeLio.EO.Modelo;
using EvbeLio.CL.Modelo;
/// <summary>
/// Clase de acceso a datos de la entidad OCURRENCIAHISTORIA_TEO
/// </summary>
namespace EvbeLio.EO.BD
{
    /// <summary>
    /// Derives from BaseBD, whose Motor property every method here relies on. Each instance owns
    /// its own connection and commands, and releases them through Dispose.
    /// </summary>
    public class OcurrenciaHistoriaBD : BaseBD
    {
        #region atributos
        /// <summary>
        /// Typed DataSet holding the three tables that the selection methods fill:
        /// OCURRENCIAHISTORIA_TEO, Reemplazos and OCURRENCIAHISTORIARESGUARDO_TEO.
        /// </summary>
        private OcurrenciaHistoriaDs dsOcurrenciaHistoria;
        /// <summary>
        /// Single connection made in the constructor. All five commands are built on it, and so is
        /// the command CargarEvolucion creates.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Shared SELECT command. Each Seleccionar method and each CargarFiltro method clears its
        /// parameters and replaces its text, so one call's query is gone as soon as another of
        /// these methods runs.
        /// </summary>
        private IDbCommand dcSel;
        /// <summary>
        /// Insert command shared by Insertar and InsertarResguardo. Each call clears the parameters
        /// before writing new text.
        /// </summary>
        private IDbCommand dcIns;
        /// <summary>
        /// Update command shared by Actualizar, MarcarComoOcurrenciaEliminada and
        /// ReemplazarOcurrencia.
        /// </summary>
        private IDbCommand dcUpd;
        /// <summary>
        /// Delete command shared by Eliminar and EliminarResguardo.
        /// </summary>
        private IDbCommand dcDel;
        /// <summary>
        /// Command for the scalar lookups and for the two validations that return a DataTable. Each
        /// of these methods clears it before use.
        /// </summary>
        private IDbCommand dc;
        /// <summary>
        /// Adapter built over dcSel. It runs whatever text dcSel holds at the moment CargarDatos is
        /// called.
        /// </summary>
        private IDbDataAdapter daDatos;
        #endregion

        #region propiedades
        /// <summary>
        /// Obtiene el DataTable desde el DataSet tipado
        /// </summary>
        public DataTable DataSource
        {
            // Main history table. It holds what the last load into it left there, and the audit
            // code in Seleccionar, Insertar, Actualizar and Eliminar serializes that content.
            get 
            {
                return this.dsOcurrenciaHistoria.Tables["OCURRENCIAHISTORIA_TEO"]; 
            }
        }

        /// <summary>
        /// Exposes the Reemplazos table filled by SeleccionarParaReemplazar and
        /// SeleccionarParaReversar. That table carries only the history id, the previous occurrence
        /// and the reference key.
        /// </summary>
        public DataTable DataSourceReemplazos
        {
            get
            {
                return this.dsOcurrenciaHistoria.Tables["Reemplazos"];
            }
        }

        /// <summary>
        /// Table filled by SeleccionarResguardo. Its DataSet name ends in RESGUARDO, while the
        /// database table that the query reads ends in RESGUARD.
        /// </summary>
        public DataTable DataSourceResguardo
        {
            get
            {
                return this.dsOcurrenciaHistoria.Tables["OCURRENCIAHISTORIARESGUARDO_TEO"];
            }
        }
        #endregion

        #region constructores / destructores
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="motor">Motor de acceso a datos</param>
        public OcurrenciaHistoriaBD(Motor motor)
            : base(motor)
        {
            this.dsOcurrenciaHistoria = new OcurrenciaHistoriaDs();

            // The connection is created before the commands because each command below is bound to
            // it when it is made.
            this.cnBD = Motor.CrearConnection();

            this.dcSel = Motor.CrearCommand(this.cnBD);
            this.dcIns = Motor.CrearCommand(this.cnBD);
            this.dcUpd = Motor.CrearCommand(this.cnBD);
            this.dcDel = Motor.CrearCommand(this.cnBD);
            this.dc = Motor.CrearCommand(this.cnBD);

            // The adapter gets dcSel as its select command, so the select methods only have to
            // rewrite dcSel before loading through daDatos.
            this.daDatos = Motor.CrearDataAdapter(this.dcSel);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        /// <param name="disposing">Identifica si se requiere destruir ó no</param>
        protected override void Dispose(bool disposing)
        {
            // Disposable members are released only on the disposing path. The fields are set to
            // null in both cases, and base.Dispose is called last, after this class has let go of
            // its own objects.
            if (disposing)
            {
                this.dsOcurrenciaHistoria.Dispose();
                this.cnBD.Dispose();
                this.dcSel.Dispose();
                this.dcIns.Dispose();
                this.dcUpd.Dispose();
                this.dcDel.Dispose();
                this.dc.Dispose();
            }

            this.dsOcurrenciaHistoria = null;
            this.cnBD = null;
            this.dcSel = null;
            this.dcIns = null;
            this.dcUpd = null;
            this.dcDel = null;
            this.dc = null;
            base.Dispose(disposing);
        }
        #endregion

        #region metodos

        /// <summary>
        /// Consultar la tabla a partir de la llave primaria 
        /// </summary>
        /// <param name="codOcurrenciaHistoria">Id CodOcurrenciaHistoria</param>
        public void Seleccionar(decimal codOcurrenciaHistoria)
        {
            // The permission check comes before any change to dcSel, so nothing is prepared or run
            // for a caller without the S right on OcurrenciaHistoria.
            this.Motor.Seguridad.Permiso("OcurrenciaHistoria", "S");

            // dcSel still holds the parameters of whatever query it ran last. Clearing them keeps
            // those leftover values from being sent along with this one.
            this.dcSel.Parameters.Clear();
            // The primary key is bound as a parameter; the text returned by CrearParam is placed
            // in the WHERE clause where the value belongs.
            this.dcSel.CommandText = "SELECT codocurrenciahistoria, codocurrencia, ciclo, codestadoocurrencia, fechaini, fechafin, codorigenocurrencia, numvinculacion, llave, fecha, usuario, codocurrenciaanterior, llaveref FROM OcurrenciaHistoria_TEO " +
                                       "WHERE codocurrenciahistoria = " + this.Motor.CrearParam(this.dcSel, "CodOcurrenciaHistoria", codOcurrenciaHistoria);

            // CargarDatos runs dcSel through daDatos and puts the rows into the
            // OCURRENCIAHISTORIA_TEO table, which is the one DataSource returns.
            this.Motor.CargarDatos(this.dsOcurrenciaHistoria, this.daDatos, "OCURRENCIAHISTORIA_TEO");

            // The loaded rows are serialized to JSON and written as an S audit entry, so even a
            // plain read by key leaves a trail.
            string data2 = this.Motor.Auditoria.SerializarJson(this.DataSource);
            this.Motor.Auditoria.Pista("EO", "OcurrenciaHistoria", "S", data2);
        }

        /// <summary>
        /// SeleccionarXAuditoria
        /// </summary>
        /// <param name="codOcurrenciaHistoria">Id CodOcurrenciaHistoria</param>		
        public void SeleccionarXAuditoria(decimal codOcurrenciaHistoria)
        {
            // The row is reloaded unless the provider is Postgres and a transaction is active;
            // that is the only combination that skips the load. When it is skipped, DataSource
            // still holds the rows an earlier load left, and those rows are what Insertar,
            // Actualizar and Eliminar then serialize for their audit entries.
            if (this.Motor.Certificado.ProveedorBD != EnumProveedorBD.Postgres || (this.Motor.Certificado.ProveedorBD == EnumProveedorBD.Postgres && !this.Motor.TransaccionActiva))
            {
                this.dcSel.Parameters.Clear();
                // Same query as Seleccionar, but without a permission check and without an audit
                // entry of its own. The callers serialize the loaded row into their own I, U or D
                // audit entry.
                this.dcSel.CommandText = "SELECT codocurrenciahistoria, codocurrencia, ciclo, codestadoocurrencia, fechaini, fechafin, codorigenocurrencia, numvinculacion, llave, fecha, usuario, codocurrenciaanterior, llaveref FROM OcurrenciaHistoria_TEO " +
                                         "WHERE codocurrenciahistoriA = " + this.Motor.CrearParam(this.dcSel, "CodOcurrenciaHistoria", codOcurrenciaHistoria);

                this.Motor.CargarDatos(this.dsOcurrenciaHistoria, this.daDatos, "OCURRENCIAHISTORIA_TEO");
            }
        }

        /// <summary>
        /// SeleccionarParaResguardar
        /// </summary>
        public void SeleccionarParaResguardar(decimal codOcurrencia, DateTime fecha, decimal numVinculacion)
        {
            this.dcSel.Parameters.Clear();
            // Selects the rows of one occurrence and one link number whose start is strictly after
            // fecha and whose origin code is 2 or 4. NoLock adds the provider's no-lock hint right
            // after the table name. The selected columns match InsertarResguardo's arguments
            // except codResguardo.
            this.dcSel.CommandText = "SELECT codocurrenciahistoria, codocurrencia, ciclo, codestadoocurrencia, fechaini, fechafin, codorigenocurrencia, numvinculacion, llave, fecha, usuario, codocurrenciaanterior, llaveref FROM OcurrenciaHistoria_TEO" + Motor.Sql.NoLock() + " " +
                                       "WHERE codocurrencia = " + this.Motor.CrearParam(this.dcSel, "codOcurrencia", codOcurrencia) + " AND fechaini > " + this.Motor.CrearParam(this.dcSel, "fecha", fecha) + " AND numvinculacion = " + this.Motor.CrearParam(this.dcSel, "numvinculacion", numVinculacion) +
                                       " AND codorigenocurrencia IN (2, 4)";
            // Loads into the main table that DataSource exposes, not into the backup table.
            this.Motor.CargarDatos(this.dsOcurrenciaHistoria, this.daDatos, "OCURRENCIAHISTORIA_TEO");
        }

        /// <summary>
        /// SeleccionarResguardo
        /// </summary>
        public void SeleccionarResguardo(decimal codOcurrencia, decimal codResguardo)
        {
            this.dcSel.Parameters.Clear();
            // Reads the backup rows for one occurrence under one backup code. Unlike the
            // main-table queries, this one also returns codresguardo.
            this.dcSel.CommandText = "SELECT codocurrenciahistoria, codresguardo, codocurrencia, ciclo, codestadoocurrencia, fechaini, fechafin, codorigenocurrencia, numvinculacion, llave, fecha, usuario, codocurrenciaanterior, llaveref FROM OCURRENCIAHISTORIARESGUARD_TEO " +
                                       "WHERE codocurrencia = " + this.Motor.CrearParam(this.dcSel, "codOcurrencia", codOcurrencia) + " AND codresguardo = " + this.Motor.CrearParam(this.dcSel, "codResguardo", codResguardo);

            // The DataSet table name passed here, with the final O, differs from the database
            // table in the FROM clause. This argument is the only link between the two names.
            this.Motor.CargarDatos(this.dsOcurrenciaHistoria, this.daDatos, "OCURRENCIAHISTORIARESGUARDO_TEO");
        }

        /// <summary>
        /// Composes the vacancy filter as of fechaCorte without running it. The inner query joins
        /// each occurrence to the history row that OCURRENCIAXFECHACORTE_FEO picks for that date.
        /// It marks ocupacionfutura S when OCURRENCIACUBRIMIENTO_FEO finds a covering row, and N
        /// otherwise. An object argument equal to DBNull.Value adds no condition; any other value,
        /// including a C# null, adds one.
        /// </summary>
        public IDbCommand CargarFiltro(string columnas, string orden, string codCargoTipo, DateTime fechaCorte, string estadosVacante,
            object codOcurrencia, object codCargoEmpresa, object codDependencia,
            object codDependenciaTipoNivel1, object codDependenciaNivel2, object codDependenciaNivel3, object codDependenciaTipoNivel4,
            object codProyecto, object codTurno, object codCargoNivel, object grado,
            object codNivelDicta, object codFuncion, object reservada, object ocupacionFutura)
        {
            // Checked under the S right on OcurrenciaHistoria before dcSel is touched.
            this.Motor.Seguridad.Permiso("OcurrenciaHistoria", "S");

            this.dcSel.Parameters.Clear();

            // columnas follows codocurrencia after a comma, so an empty value selects only
            // codocurrencia; columnas 'fechaini, fechafin' gives SELECT codocurrencia, fechaini,
            // fechafin. codCargoTipo and estadosVacante go straight into IN (...) as text, so they
            // must already be comma lists such as 1,3. FechaCorte is bound once, and the coverage
            // join refers to it again by name through NombreParam. The two vacancy flags are NULL
            // literals in this query.
            this.dcSel.CommandText = String.Format("SELECT codocurrencia{0} " +
                                                   "FROM (  SELECT cdo.*, oh.fechaini, oh.fechafin, oh.codestadoocurrencia, oh.estadoocurrencia " +
                                                   " , CASE WHEN ohc.codocurrencia IS NULL THEN 'N' ELSE 'S' END ocupacionfutura " +
                                                   " ,   null vacantedefinitivacontinuidad, null vacantetemporalprorroga " +
                                                   "   FROM CargoDepOcurrencia_VEO cdo " +
                                                   "INNER JOIN Dependencia_TEO DEP ON DEP.CODDEPENDENCIA = cdo.CODDEPENDENCIA AND DEP.Activa= 'S' " +
                                                   "INNER JOIN Estructura_TEO EST ON DEP.CodEstructura = est.CodEstructura and EST.Estado = 'A' " +
                                                   "   INNER JOIN OcurrenciaHistoria_VEO oh ON cdo.codocurrencia = oh.codocurrencia " +
                                                   "AND oh.codocurrenciahistoria = " + this.Motor.Sql.Owner() + "OCURRENCIAXFECHACORTE_FEO(cdo.codocurrencia, " + this.Motor.CrearParam(this.dcSel, "FechaCorte", fechaCorte) + ") " +
                                                   " LEFT JOIN OcurrenciaHistoria_VEO ohc ON cdo.codocurrencia = ohc.codocurrencia " +
                                                   "AND ohc.codocurrenciahistoria = " + this.Motor.Sql.Owner() + "OCURRENCIACUBRIMIENTO_FEO(cdo.codocurrencia, " + this.Motor.NombreParam("FechaCorte") + ") " +
                                                   ") t " +
                                                   "WHERE codcargotipo IN (" + codCargoTipo + ") " +
                                                   "AND codestadoocurrencia IN (" + estadosVacante + ")",
                    String.IsNullOrEmpty(columnas) ? String.Empty : ", " + columnas);

            // Each appended filter is an AND on the derived table t. It can use any column of the
            // CargoDepOcurrencia view plus the history state, the dates and ocupacionfutura that
            // the inner select adds.
            if (codOcurrencia != DBNull.Value)
                this.dcSel.CommandText += " AND codocurrencia = " + this.Motor.CrearParam(this.dcSel, "codOcurrencia", codOcurrencia);

            if (codCargoEmpresa != DBNull.Value)
                this.dcSel.CommandText += " AND codcargoempresa = " + this.Motor.CrearParam(this.dcSel, "codCargoEmpresa", codCargoEmpresa);

            if (codDependencia != DBNull.Value)
                this.dcSel.CommandText += " AND coddependencia = " + this.Motor.CrearParam(this.dcSel, "codDependencia", codDependencia);

            // List filters like this one are formatted straight into IN (...), so the value must
            // already be comma-separated text such as 4,7. The equality filters around it are
            // bound as parameters instead.
            if (codDependenciaTipoNivel1 != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND coddependenciatiponivel1 IN ({0})", codDependenciaTipoNivel1);

            if (codDependenciaNivel2 != DBNull.Value)
                this.dcSel.CommandText += " AND coddependencianivel2 = " + this.Motor.CrearParam(this.dcSel, "codDependenciaNivel2", codDependenciaNivel2);

            if (codDependenciaNivel3 != DBNull.Value)
                this.dcSel.CommandText += " AND coddependencianivel3 = " + this.Motor.CrearParam(this.dcSel, "codDependenciaNivel3", codDependenciaNivel3);

            if (codDependenciaTipoNivel4 != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND coddependenciatiponivel4 IN ({0})", codDependenciaTipoNivel4);

            if (codProyecto != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND codproyecto IN ({0})", codProyecto);

            if (codTurno != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND codturno IN ({0})", codTurno);

            if (codCargoNivel != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND codcargonivel IN ({0})", codCargoNivel);

            if (grado != DBNull.Value)
                this.dcSel.CommandText += " AND grado = " + this.Motor.CrearParam(this.dcSel, "grado", grado);

            if (codNivelDicta != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND codniveldicta IN ({0})", codNivelDicta);

            if (codFuncion != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND codfuncion IN ({0})", codFuncion);

            // esreserva is compared to a bound parameter, so the caller passes the same S or N
            // style value that the column stores.
            if (reservada != DBNull.Value)
                this.dcSel.CommandText += " AND esreserva = " + this.Motor.CrearParam(this.dcSel, "reservada", reservada);

            // ocupacionfutura is the computed S or N column from the inner select. Passing S keeps
            // only occurrences that have a covering history row at the cut date.
            if (ocupacionFutura != DBNull.Value)
                this.dcSel.CommandText += " AND ocupacionfutura = " + this.Motor.CrearParam(this.dcSel, "ocupacionFutura", ocupacionFutura);

            // orden is appended as raw text after ORDER BY and may name any column of t, for
            // example codocurrencia DESC.
            if (!String.IsNullOrEmpty(orden))
                this.dcSel.CommandText += " ORDER BY " + orden;

            // Hands back the shared dcSel rather than a copy. Run it before calling any other
            // select or filter method on this object, because those methods replace its text and
            // parameters.
            return this.dcSel;
        }

        /// <summary>
        /// Binds each item of a comma list as its own parameter (name plus index) and returns
        /// the parameter names joined by commas, for an IN list. "1,2" gives two parameters.
        /// </summary>
        private string ParametrosLista(string nombre, object lista)
        {
            // Split keeps spaces, so '3, 5' binds the values '3' and ' 5'. An empty string gives a
            // single parameter with an empty value. Names are nombre plus the index, so two calls
            // with the same nombre on one command would produce the same parameter names.
            return string.Join(",", lista.ToString().Split(',').Select((valor, i) => this.Motor.CrearParam(this.dcSel, nombre + i, valor)));
        }

        /// <summary>
        /// Builds the vacancy grid query on the current state instead of on a cut date. The history
        /// row comes from OCURRENCIAHISTORIAFILTRO_VEO, ocupacion futura is checked against the
        /// database's current time, and every filter, list filters included, is bound as parameters
        /// through ParametrosLista. Two configuration switches reshape the SQL before it is
        /// assembled. As in CargarFiltro, DBNull.Value means no filter, and the unexecuted dcSel is
        /// returned.
        /// </summary>
        public IDbCommand CargarFiltroMVC(string columnas, string orden, string codCargoTipo, string estadosVacante,
            object codOcurrencia, object codCargoEmpresa, object codDependencia,
            object codDependenciaTipoNivel1, object codDependenciaNivel2, object codDependenciaNivel3, object codDependenciaTipoNivel4,
            object codProyecto, object codTurno, object codCargoNivel, object grado,
            object codNivelDicta, object codFuncion, object reservada, object ocupacionFutura, object vactempprorroga, object vacdefcontinuidad)
        {
            // Checked under GestionarVacantes, not OcurrenciaHistoria, so a caller needs that
            // right to build this query.
            this.Motor.Seguridad.Permiso("GestionarVacantes", "S");

            this.dcSel.Parameters.Clear();

            // Stays empty unless setting 6909 moves the nivel-4 filter into the inner query, where
            // it is placed right after DEP.ACTIVA.
            string jointance = string.Empty;
            // Default area column, used when setting 6909 is off; the trailing comma keeps the
            // select list valid wherever the value is inserted.
            string campoAreas = " CDO.DEPENDENCIANIVEL4, ";
            string CaracteristicaOcurrencia = string.Empty;

            // Without setting 8119 the two vacancy flags are NULL literals. In that case the
            // vacdefcontinuidad and vactempprorroga filters at the end match no row, because NULL
            // never equals a value.
            string CamposVacantePC = " NULL VACANTEDEFINITIVACONTINUIDAD, NULL VACANTETEMPORALPRORROGA,";

            // The setting is read with N as the default, so only an exact S enables the
            // characteristic lookup.
            if (this.Motor.LeerConfiguracion(8119, "N") == "S") // Activa Caract Ocurr
            {
                // For each occurrence, the OUTER APPLY takes the single characteristic row with
                // the newest FECHAACTUALIZACION whose range covers OH.FECHAINI. A closed range
                // must contain that date, and an open range must start on or before it.
                // Occurrences without such a row still appear, with both flags null.
                CaracteristicaOcurrencia = @"
                    OUTER APPLY (
                        SELECT 
                            VACANTEDEFINITIVACONTINUIDAD,
                            VACANTETEMPORALPRORROGA
                        FROM CARACTERISTICAOCURRENCIA_TEO
                        WHERE CODOCURRENCIA = CDO.CODOCURRENCIA
                          AND (
                              (FECHAFINAL IS NOT NULL 
                               AND OH.FECHAINI BETWEEN FECHAINICIAL AND FECHAFINAL)
                              OR 
                              (FECHAFINAL IS NULL 
                               AND FECHAINICIAL <= OH.FECHAINI)
                          )
                        ORDER BY FECHAACTUALIZACION DESC
                        FETCH FIRST 1 ROW ONLY
                    ) CA";

                // Replaces the NULL literals with the columns of the applied row, keeping the
                // trailing comma the select list needs.
                CamposVacantePC = "CA.VACANTEDEFINITIVACONTINUIDAD,CA.VACANTETEMPORALPRORROGA,";
                // With a column list, the two flags are appended so they reach the output:
                // 'CODOCURRENCIA' becomes 'CODOCURRENCIA
                // ,VACANTEDEFINITIVACONTINUIDAD,VACANTETEMPORALPRORROGA'. With no list, columnas
                // becomes *, which already includes them.
                columnas += !String.IsNullOrEmpty(columnas) ? " ,VACANTEDEFINITIVACONTINUIDAD,VACANTETEMPORALPRORROGA" : "*";
            }

            // Setting 6909 changes how areas are shown and filtered. DEPENDENCIANIVEL4 becomes the
            // ALIASNUMERO_FRH result for the last three characters of CODDEPENDENCIA, keeping the
            // same output column name.
            if (this.Motor.LeerConfiguracion(6909, "N") == "S")
            {
                campoAreas = this.Motor.Sql.Owner() + "ALIASNUMERO_FRH('CONVACAREAS',SUBSTR(" + this.Motor.Sql.SubStrRight("CDO.CODDEPENDENCIA", 3) + ", -3)) DEPENDENCIANIVEL4, ";

                // The nivel-4 values are bound once here and matched against the last three
                // characters of CODDEPENDENCIA inside the derived table.
                if (codDependenciaTipoNivel4 != DBNull.Value)
                {
                    codDependenciaTipoNivel4 = ParametrosLista("CODDEPENDENCIATIPONIVEL4", codDependenciaTipoNivel4);
                    jointance = " AND " + this.Motor.Sql.SubStrRight("CDO.CODDEPENDENCIA", 3) + String.Format(" IN ({0})", codDependenciaTipoNivel4);
                    // The argument is nulled only after jointance has used the bound list. The
                    // outer filter block is then skipped, so it does not add a second IN clause
                    // with the same CODDEPENDENCIATIPONIVEL4n parameter names.
                    codDependenciaTipoNivel4 = DBNull.Value;
                }

            }


            // The inner query Datos joins each occurrence to its active dependency and structure,
            // its current history row, its link and link detail for end dates, and a covering row
            // for OCUPACIONFUTURA. DEPENDENCIA shows NIVEL2/NIVEL3 when both exist (A and B give
            // A/B), then NIVEL2, then NIVEL0, then the dependency name. FECHAFIN takes the
            // retirement date when the state code is 4 and one exists, then the detail end date
            // when the origin code is 2, and otherwise the history end. CODCARGOTIPO is a single
            // bound value here, not a list.
            this.dcSel.CommandText = "SELECT " + (!String.IsNullOrEmpty(columnas) ? columnas : "*") + @" FROM ( 
                    SELECT 
                        CDO.CODOCURRENCIA, 
                        CDO.CARGOEMPRESA, 
                        CASE
                            WHEN CDO.DEPENDENCIANIVEL2 IS NOT NULL AND CDO.DEPENDENCIANIVEL3 IS NOT NULL THEN CDO.DEPENDENCIANIVEL2 " + this.Motor.Sql.Concat() + @" '/' " + this.Motor.Sql.Concat() + @" CDO.DEPENDENCIANIVEL3
                            WHEN CDO.DEPENDENCIANIVEL2 IS NOT NULL THEN CDO.DEPENDENCIANIVEL2
                            WHEN CDO.DEPENDENCIANIVEL0 IS NOT NULL THEN CDO.DEPENDENCIANIVEL0
                        ELSE CDO.DEPENDENCIA
                        END AS DEPENDENCIA,   
                        CDO.PLANTAVIABILIZADATIPO, 
                        OH.CODESTADOOCURRENCIA,
                        OH.ESTADOOCURRENCIA, 
                        OH.FECHAINI, 
                        CASE 
                        WHEN OH.CODESTADOOCURRENCIA = 4 AND V.RETIROFECHA IS NOT NULL THEN V.RETIROFECHA 
                        WHEN OH.CODORIGENOCURRENCIA = 2 AND VD.FECHAFIN IS NOT NULL THEN VD.FECHAFIN
                        ELSE OH.FECHAFIN 
                        END FECHAFIN, 
                        CDO.DEPENDENCIANIVEL1, 
                        CDO.DEPENDENCIANIVEL2, 
                        CDO.DIRECCIONDEPENDENCIANIVEL2, 
                        CDO.DEPENDENCIANIVEL3, 
                        " + campoAreas + @"
                        CDO.PROYECTO, 
                        CDO.TURNO, 
                        CDO.NIVELDICTA, 
                        CDO.PERFIL,
                        " + CamposVacantePC + @"
                        CDO.CODCARGOTIPO,
                        CDO.CODCARGOEMPRESA,
                        CDO.CODDEPENDENCIA,
                        CDO.CODDEPENDENCIATIPONIVEL1,
                        CDO.CODDEPENDENCIANIVEL2,
                        CDO.CODDEPENDENCIANIVEL3,
                        CDO.CODDEPENDENCIATIPONIVEL4,
                        CDO.CODPROYECTO,
                        CDO.CODTURNO,
                        CDO.CODCARGONIVEL,
                        CDO.GRADO,
                        CDO.CODNIVELDICTA,
                        CDO.CODFUNCION,
                        CDO.ESRESERVA,    
                        CDO.CARGONIVEL,
                        CASE WHEN DEP.NIVEL = 8 THEN " + this.Motor.Sql.SubStrRight("CDO.CODDEPENDENCIA", 3) + @" ELSE NULL END AREA,
                        CASE WHEN OHC.CODOCURRENCIA IS NULL THEN 'N' ELSE 'S' END OCUPACIONFUTURA,
                        CDO.CARGOTIPO,
                        CDO.FUNCION
    
                    FROM CARGODEPOCURRENCIA_VEO CDO
                    INNER JOIN DEPENDENCIA_TEO DEP ON DEP.CODDEPENDENCIA = CDO.CODDEPENDENCIA AND DEP.ACTIVA= 'S' 
                    INNER JOIN ESTRUCTURA_TEO EST ON DEP.CODESTRUCTURA = EST.CODESTRUCTURA AND EST.ESTADO = 'A'    
                    INNER JOIN OCURRENCIAHISTORIAFILTRO_VEO VOH ON VOH.CODOCURRENCIA = CDO.CODOCURRENCIA
                    INNER JOIN OCURRENCIAHISTORIADETALLE_VUEO OH ON OH.CODOCURRENCIAHISTORIA = VOH.CODOCURRENCIAHISTORIA
                    LEFT JOIN VINCULACION_TPP V ON OH.NUMVINCULACION = V.NUMVINCULACION
                    LEFT JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = OH.NUMVINCULACION  AND OH.FECHAINI = VD.FECHAINI
                    LEFT JOIN OCURRENCIAHISTORIA_TEO OHC ON CDO.CODOCURRENCIA = OHC.CODOCURRENCIA AND OHC.CODOCURRENCIAHISTORIA = " + this.Motor.Sql.Owner() + "OCURRENCIACUBRIMIENTO_FEO(CDO.CODOCURRENCIA," + this.Motor.Sql.Now() + @")
                    " + CaracteristicaOcurrencia + @"
                    WHERE DEP.ACTIVA = 'S' " + jointance + " ) Datos WHERE CODCARGOTIPO = " + this.Motor.CrearParam(this.dcSel, "CODCARGOTIPO", codCargoTipo) + @" AND CODESTADOOCURRENCIA IN (" + ParametrosLista("CODESTADOOCURRENCIA", estadosVacante) + ")";

            // The outer filters refer to Datos columns by name, so every filtered column has to
            // appear in the inner select list.
            if (codOcurrencia != DBNull.Value)
                this.dcSel.CommandText += " AND CODOCURRENCIA = " + this.Motor.CrearParam(this.dcSel, "CODOCURRENCIA", codOcurrencia);

            if (codCargoEmpresa != DBNull.Value)
                this.dcSel.CommandText += " AND CODCARGOEMPRESA = " + this.Motor.CrearParam(this.dcSel, "CODCARGOEMPRESA", codCargoEmpresa);

            if (codDependencia != DBNull.Value)
                this.dcSel.CommandText += " AND CODDEPENDENCIA = " + this.Motor.CrearParam(this.dcSel, "CODDEPENDENCIA", codDependencia);

            // List filters go through ParametrosLista, so a value of 2,5 binds
            // CODDEPENDENCIATIPONIVEL10 and CODDEPENDENCIATIPONIVEL11 and yields IN with both
            // placeholders.
            if (codDependenciaTipoNivel1 != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND CODDEPENDENCIATIPONIVEL1 IN ({0})", ParametrosLista("CODDEPENDENCIATIPONIVEL1", codDependenciaTipoNivel1));

            if (codDependenciaNivel2 != DBNull.Value)
                this.dcSel.CommandText += " AND CODDEPENDENCIANIVEL2 = " + this.Motor.CrearParam(this.dcSel, "CODDEPENDENCIANIVEL2", codDependenciaNivel2);

            if (codDependenciaNivel3 != DBNull.Value)
                this.dcSel.CommandText += " AND CODDEPENDENCIANIVEL3 = " + this.Motor.CrearParam(this.dcSel, "CODDEPENDENCIANIVEL3", codDependenciaNivel3);

            // Skipped when setting 6909 has already turned this filter into jointance and set the
            // argument to DBNull.Value.
            if (codDependenciaTipoNivel4 != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND CODDEPENDENCIATIPONIVEL4 IN ({0})", ParametrosLista("CODDEPENDENCIATIPONIVEL4", codDependenciaTipoNivel4));

            if (codProyecto != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND CODPROYECTO IN ({0})", ParametrosLista("CODPROYECTO", codProyecto));

            if (codTurno != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND CODTURNO IN ({0})", ParametrosLista("CODTURNO", codTurno));

            if (codCargoNivel != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND CODCARGONIVEL IN ({0})", ParametrosLista("CODCARGONIVEL", codCargoNivel));

            if (grado != DBNull.Value)
                this.dcSel.CommandText += " AND GRADO = " + this.Motor.CrearParam(this.dcSel, "GRADO", grado);

            if (codNivelDicta != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND CODNIVELDICTA IN ({0})", ParametrosLista("CODNIVELDICTA", codNivelDicta));

            if (codFuncion != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND CODFUNCION IN ({0})", ParametrosLista("CODFUNCION", codFuncion));

            if (reservada != DBNull.Value)
                this.dcSel.CommandText += " AND ESRESERVA = " + this.Motor.CrearParam(this.dcSel, "reservada", reservada);

            if (ocupacionFutura != DBNull.Value)
                this.dcSel.CommandText += " AND OCUPACIONFUTURA = " + this.Motor.CrearParam(this.dcSel, "OCUPACIONFUTURA", ocupacionFutura);

            // These two compare against the characteristic flags. They can match only when setting
            // 8119 replaced the NULL literals with real columns.
            if (vacdefcontinuidad != DBNull.Value)
                this.dcSel.CommandText += " AND VACANTEDEFINITIVACONTINUIDAD = " + this.Motor.CrearParam(this.dcSel, "vacdefcontinuidad", vacdefcontinuidad);

            if (vactempprorroga != DBNull.Value)
                this.dcSel.CommandText += " AND VACANTETEMPORALPRORROGA = " + this.Motor.CrearParam(this.dcSel, "vactempprorroga", vactempprorroga);

            // orden is raw text appended after the filters and may use any Datos column.
            if (!String.IsNullOrEmpty(orden))
                this.dcSel.CommandText += " ORDER BY " + orden;

            // Returns the shared dcSel unexecuted, with the same ordering caveat as CargarFiltro.
            return this.dcSel;
        }

        /// <summary>
        /// Export version of the vacancy grid with many more columns. It always applies the
        /// characteristic lookup, adds reserve details, the last modification and the titular
        /// employee, and resolves the area label by joining ALIASNUMERODET_TH on the
        /// three-character area code. Filters, permission and return value follow CargarFiltroMVC.
        /// </summary>
        public IDbCommand CargarFiltroMVCExcel(string columnas, string orden, string codCargoTipo, string estadosVacante,
            object codOcurrencia, object codCargoEmpresa, object codDependencia,
            object codDependenciaTipoNivel1, object codDependenciaNivel2, object codDependenciaNivel3, object codDependenciaTipoNivel4,
            object codProyecto, object codTurno, object codCargoNivel, object grado,
            object codNivelDicta, object codFuncion, object reservada, object ocupacionFutura, object vactempprorroga, object vacdefcontinuidad)
        {
            this.Motor.Seguridad.Permiso("GestionarVacantes", "S");

            this.dcSel.Parameters.Clear();
            string jointance = string.Empty;


            // Setting 6909 only moves the nivel-4 filter into the inner query here, nulling the
            // argument afterwards for the same reason as in CargarFiltroMVC. The area column is
            // not changed.
            if (this.Motor.LeerConfiguracion(6909, "N") == "S")
            {
                if (codDependenciaTipoNivel4 != DBNull.Value)
                {
                    codDependenciaTipoNivel4 = ParametrosLista("CODDEPENDENCIATIPONIVEL4", codDependenciaTipoNivel4);
                    jointance = " AND " + this.Motor.Sql.SubStrRight("CDO.CODDEPENDENCIA", 3) + String.Format(" IN ({0})", codDependenciaTipoNivel4);
                    codDependenciaTipoNivel4 = DBNull.Value;
                }
            }


            // VACANTEDEFINITIVAANTES keeps each occurrence's latest state-1 start on or before
            // now, and VACANTEDEFINITIVADESPUES keeps its earliest state-1 start after now.
            // TITULAR then takes the lowest history id in state 3 or 5 that starts between the
            // two. For example, with state-1 starts on days 10 and 40 and now on day 25, state-3
            // rows on days 12 and 30 qualify and one on day 40 does not. RESERVA reads the history
            // row at the latest OPCIONES 4 date, and MODIFICACION reads the latest change date and
            // user.
            this.dcSel.CommandText = "SELECT " + (!String.IsNullOrEmpty(columnas) ? columnas : "*") + @" FROM ( 
                        WITH 
                            ULTIMAHISTORIA AS (
                            SELECT 
                                OH.CODOCURRENCIA,
                                MAX(OH.CODOCURRENCIAHISTORIA) AS CODOCURRENCIAHISTORIA
                            FROM OCURRENCIAHISTORIA_TEO OH
                            WHERE OH.FECHAINI = (
                                SELECT MAX(OH2.FECHAINI)
                                FROM OCURRENCIAHISTORIA_TEO OH2
                                WHERE OH2.CODOCURRENCIA = OH.CODOCURRENCIA
                                AND OH2.FECHAINI <= " + Motor.Sql.Now() + @"
                                AND (OH2.FECHAFIN IS NULL OR OH2.FECHAFIN >= " + Motor.Sql.Now() + @" )
                            )
                            GROUP BY OH.CODOCURRENCIA
                        ),
                        VACANTEDEFINITIVAANTES AS (
                            SELECT
                                OH.CODOCURRENCIA,
                                MAX(OH.FECHAINI) AS FECHAINI
                            FROM OCURRENCIAHISTORIA_TEO OH
                            WHERE OH.CODESTADOOCURRENCIA = 1
                            AND OH.FECHAINI <= " + Motor.Sql.Now() + @" 
                            GROUP BY OH.CODOCURRENCIA
                        ),
                        VACANTEDEFINITIVADESPUES AS (
                            SELECT
                                OH.CODOCURRENCIA,
                                MIN(OH.FECHAINI) AS FECHAINI
                            FROM OCURRENCIAHISTORIA_TEO OH
                            WHERE OH.CODESTADOOCURRENCIA = 1
                            AND OH.FECHAINI > " + Motor.Sql.Now() + @" 
                            GROUP BY OH.CODOCURRENCIA
                        ),
                        TITULAR AS (
                            SELECT
                                OH.CODOCURRENCIA,
                                MIN(OH.CODOCURRENCIAHISTORIA) AS CODOCURRENCIAHISTORIA
                            FROM OCURRENCIAHISTORIA_TEO OH
                            JOIN VACANTEDEFINITIVAANTES VDA ON OH.CODOCURRENCIA = VDA.CODOCURRENCIA
                            LEFT JOIN VACANTEDEFINITIVADESPUES VDD ON OH.CODOCURRENCIA = VDD.CODOCURRENCIA
                            WHERE OH.CODESTADOOCURRENCIA IN (3,5)
                            AND OH.FECHAINI >= VDA.FECHAINI
                            AND (VDD.FECHAINI IS NULL OR OH.FECHAINI < VDD.FECHAINI)
                        GROUP BY OH.CODOCURRENCIA
                        )
                        SELECT 
                            CDO.CODOCURRENCIA,     
                            CDO.CARGOTIPO,
                            CDO.CARGOEMPRESA, 
                            ANDET.CODSALIDA AREACONOCIMIENTO,
                            CDO.DEPENDENCIANIVEL4,
                            CDO.DEPENDENCIANIVEL1,
                            CDO.CODALTERNODEPENDENCIANIVEL2,
                            CDO.DEPENDENCIANIVEL2, 
                            CASE 
                            WHEN CDO.ZONADEPENDENCIANIVEL2 = 'U' THEN 'URBANA' 
                            WHEN CDO.ZONADEPENDENCIANIVEL2 = 'R' THEN 'RURAL' 
                            ELSE CDO.ZONADEPENDENCIANIVEL2
                            END ZONADEPENDENCIANIVEL2,
                            CDO.TURNO, 
                            CDO.CODTURNO,
                            CDO.DEPENDENCIANIVEL3, 
                            " + Motor.Sql.SubStr2("CDO.DEPENDENCIANIVEL3", 0, 1) + @" SEDE,
                            CDO.CODNIVELDICTA,
                            CDO.CODALTERNODEPENDENCIANIVEL3,
                            CDO.DIFICILACCESODEPENDENCIANIVEL3,
                            CDO.NIVELDICTA, 
                            CDO.DIRECCIONDEPENDENCIANIVEL3,     
                            CDO.PERFIL,    
                            CASE 
                            WHEN V.RETIROFECHA IS NOT NULL THEN 'GENERADA POR ' " + Motor.Sql.Concat() + @" UPPER(CR.CAUSARETIRO) 
                            WHEN OH.CODESTADOOCURRENCIA IN(1,2) AND OH.NOVEDAD IS NOT NULL THEN 'GENERADA POR ' || UPPER(OH.NOVEDAD) 
                            WHEN OH.CODESTADOOCURRENCIA IN(1,2) AND OH.NOVEDAD IS NULL THEN 'GENERADA POR ' " + Motor.Sql.Concat() + @" UPPER(OH.ESTADOOCURRENCIA) 
                            END OBSERVACIONES,
                            CASE WHEN CDO.ESRESERVA = 'N' AND OH.CODESTADOOCURRENCIA = 4 THEN OH.CODEMPLEADO END CODEMPLEADOREEMPLAZANTE,
                            CASE WHEN CDO.ESRESERVA = 'N' AND OH.CODESTADOOCURRENCIA = 4 THEN OH.EMPLEADO END EMPLEADOREEMPLAZANTE,
                            CASE WHEN CDO.ESRESERVA = 'N' AND OH.CODESTADOOCURRENCIA = 4 THEN V.FECHAINGRESOEMPRESA END FECHAINGRESOEMPLEADOREEMPLAZANTE,
                            OH.FECHA FECHACREACION,
                            MODIFICACION.FECHA FECHAMODIFICACION,
                            CASE WHEN OH.CODESTADOOCURRENCIA IN(1,2) THEN OH.ESTADOOCURRENCIA END TIPOVACANTE,    
                            OH.NOVEDAD TIPONOVEDAD,
                            OH.FECHAINI,     
                            CASE 
                            WHEN OH.CODESTADOOCURRENCIA = 4 AND V.RETIROFECHA IS NOT NULL THEN V.RETIROFECHA 
                            WHEN OH.CODORIGENOCURRENCIA = 2 AND VD.FECHAFIN IS NOT NULL THEN VD.FECHAFIN
                            ELSE OH.FECHAFIN END FECHAFIN,
                            CASE WHEN CDO.ESRESERVA = 'S' THEN OH.EMPLEADO END DOCENTEASIGNADO,
                            CASE WHEN CDO.ESRESERVA = 'S' THEN RESERVA.MOTIVOCAMBIOOCURRENCIA END TIPORESERVA,
                            CASE WHEN CDO.ESRESERVA = 'S' THEN RESERVA.OBSERVACIONES END OBSERVACIONESRESERVA,
                            CASE WHEN CDO.ESRESERVA = 'S' THEN CDO.CODEMPLEADORESERVA ELSE OHT.CODEMPLEADO END CODEMPLEADOTITULAR, 
                            CASE WHEN CDO.ESRESERVA = 'S' THEN CDO.EMPLEADORESERVA ELSE OHT.EMPLEADO END EMPLEADOTITULAR, 
                            MODIFICACION.USUARIO USUARIOMODIFICACION,
                            CDO.PROYECTO, 
                            CA.VACANTEDEFINITIVACONTINUIDAD,
                            CA.VACANTETEMPORALPRORROGA,    
                            OH.ESTADOOCURRENCIA,      
                            OH.CODESTADOOCURRENCIA,
                            CDO.CODCARGOTIPO,
                            CDO.CODCARGOEMPRESA,
                            CDO.CODDEPENDENCIA,
                            CDO.CODDEPENDENCIATIPONIVEL1,
                            CDO.CODDEPENDENCIANIVEL2,
                            CDO.CODDEPENDENCIANIVEL3,
                            CDO.CODDEPENDENCIATIPONIVEL4,
                            CDO.CODPROYECTO,
                            CDO.CODCARGONIVEL,
                            CDO.GRADO,
                            CDO.CODFUNCION,
                            CASE WHEN DEP.NIVEL = 8 THEN " + Motor.Sql.SubStrRight("CDO.CODDEPENDENCIA", 3) + @" ELSE NULL END AREA,
                            OH.CODOCURRENCIAHISTORIA,
                            CASE WHEN OHC.CODOCURRENCIA IS NULL THEN 'N' ELSE 'S' END OCUPACIONFUTURA,
                            CDO.ESRESERVA

                        FROM CARGODEPOCURRENCIA_VEO CDO
                        INNER JOIN DEPENDENCIA_TEO DEP ON DEP.CODDEPENDENCIA = CDO.CODDEPENDENCIA AND DEP.ACTIVA = 'S' 
                        INNER JOIN ESTRUCTURA_TEO EST ON DEP.CODESTRUCTURA = EST.CODESTRUCTURA AND EST.ESTADO = 'A'    
                        INNER JOIN OCURRENCIAHISTORIAFILTRO_VEO VOH ON VOH.CODOCURRENCIA = CDO.CODOCURRENCIA
                        INNER JOIN OCURRENCIAHISTORIADETALLE_VUEO OH ON OH.CODOCURRENCIAHISTORIA = VOH.CODOCURRENCIAHISTORIA
                        LEFT JOIN VINCULACION_TPP V ON OH.NUMVINCULACION = V.NUMVINCULACION
                        LEFT JOIN ALIASNUMERODET_TH ANDET ON ANDET.CODALIASNUMERO = 'CONVACAREAS' AND CASE WHEN DEP.NIVEL = 8 THEN " + Motor.Sql.SubStrRight("CDO.CODDEPENDENCIA", 3) + @" ELSE NULL END = ANDET.CODENTRADA
                        LEFT JOIN CAUSARETIRO_TPP CR ON CR.CODCAUSARETIRO = V.CODCAUSARETIRO
                        LEFT JOIN TITULAR T ON CDO.CODOCURRENCIA = T.CODOCURRENCIA
                        LEFT JOIN OCURRENCIAHISTORIA_VEO OHT ON OHT.CODOCURRENCIA = T.CODOCURRENCIA AND OHT.CODOCURRENCIAHISTORIA = T.CODOCURRENCIAHISTORIA
                        LEFT JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = OH.NUMVINCULACION  AND OH.FECHAINI = VD.FECHAINI
                        LEFT JOIN OCURRENCIAHISTORIA_TEO OHC ON CDO.CODOCURRENCIA = OHC.CODOCURRENCIA AND OHC.CODOCURRENCIAHISTORIA = " + Motor.Sql.Owner() + "OCURRENCIACUBRIMIENTO_FEO(CDO.CODOCURRENCIA," + Motor.Sql.Now() + @")
                        OUTER APPLY (
                            SELECT 
                                CDH1.OBSERVACIONES,
                                CDH1.MOTIVOCAMBIOOCURRENCIA
                            FROM CARGODEPOCURRENCIAHISTORIA_VEO CDH1
                            WHERE CDH1.CODOCURRENCIA = CDO.CODOCURRENCIA AND CDH1.CONSECUTIVO = (
                                SELECT CDH2.CONSECUTIVO 
                                FROM CARGODEPOCURRENCIAHISTORIA_TEO CDH2 
                                WHERE CDH1.CODOCURRENCIA = CDH2.CODOCURRENCIA
                                AND CDH2.FECHA = (
                                    SELECT MAX(CDH3.FECHA) FROM CARGODEPOCURRENCIAHISTORIA_VEO CDH3 WHERE CDH3.CODOCURRENCIA = CDH2.CODOCURRENCIA AND CDH3.OPCIONES = 4
                                )
                            )
                        ) RESERVA
                        OUTER APPLY (
                            SELECT 
                                CDOH.FECHA,
                                CDOH.USUARIO
                            FROM CARGODEPOCURRENCIAHISTORIA_TEO CDOH
                            WHERE CDOH.CODOCURRENCIA = CDO.CODOCURRENCIA AND FECHA = (
                                SELECT MAX(CDOH2.FECHA) FROM CARGODEPOCURRENCIAHISTORIA_TEO CDOH2 WHERE CDOH.CODOCURRENCIA = CDOH2.CODOCURRENCIA
                            )
                        ) MODIFICACION
                        OUTER APPLY (
                            SELECT 
                                VACANTEDEFINITIVACONTINUIDAD,
                                VACANTETEMPORALPRORROGA
                            FROM CARACTERISTICAOCURRENCIA_TEO
                            WHERE CODOCURRENCIA = CDO.CODOCURRENCIA
                              AND (
                                  (FECHAFINAL IS NOT NULL 
                                   AND OH.FECHAINI BETWEEN FECHAINICIAL AND FECHAFINAL)
                                  OR 
                                  (FECHAFINAL IS NULL 
                                   AND FECHAINICIAL <= OH.FECHAINI)
                              )
                            ORDER BY FECHAACTUALIZACION DESC
                            FETCH FIRST 1 ROW ONLY
                        ) CA
                            WHERE DEP.ACTIVA= 'S' " + jointance + " ) Datos WHERE CODCARGOTIPO = " + this.Motor.CrearParam(this.dcSel, "CODCARGOTIPO", codCargoTipo) + @" AND CODESTADOOCURRENCIA IN (" + ParametrosLista("CODESTADOOCURRENCIA", estadosVacante) + ")";

            // From here the filters match CargarFiltroMVC one for one, applied to the wider Datos.
            // The vacancy flag filters always compare real columns here because CA is applied
            // regardless of configuration.
            if (codOcurrencia != DBNull.Value)
                this.dcSel.CommandText += " AND CODOCURRENCIA = " + this.Motor.CrearParam(this.dcSel, "CODOCURRENCIA", codOcurrencia);

            if (codCargoEmpresa != DBNull.Value)
                this.dcSel.CommandText += " AND CODCARGOEMPRESA = " + this.Motor.CrearParam(this.dcSel, "CODCARGOEMPRESA", codCargoEmpresa);

            if (codDependencia != DBNull.Value)
                this.dcSel.CommandText += " AND CODDEPENDENCIA = " + this.Motor.CrearParam(this.dcSel, "CODDEPENDENCIA", codDependencia);

            if (codDependenciaTipoNivel1 != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND CODDEPENDENCIATIPONIVEL1 IN ({0})", ParametrosLista("CODDEPENDENCIATIPONIVEL1", codDependenciaTipoNivel1));

            if (codDependenciaNivel2 != DBNull.Value)
                this.dcSel.CommandText += " AND CODDEPENDENCIANIVEL2 = " + this.Motor.CrearParam(this.dcSel, "CODDEPENDENCIANIVEL2", codDependenciaNivel2);

            if (codDependenciaNivel3 != DBNull.Value)
                this.dcSel.CommandText += " AND CODDEPENDENCIANIVEL3 = " + this.Motor.CrearParam(this.dcSel, "CODDEPENDENCIANIVEL3", codDependenciaNivel3);

            // Skipped when setting 6909 has already applied the nivel-4 list inside Datos.
            if (codDependenciaTipoNivel4 != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND CODDEPENDENCIATIPONIVEL4 IN ({0})", ParametrosLista("CODDEPENDENCIATIPONIVEL4", codDependenciaTipoNivel4));

            if (codProyecto != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND CODPROYECTO IN ({0})", ParametrosLista("CODPROYECTO", codProyecto));

            if (codTurno != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND CODTURNO IN ({0})", ParametrosLista("CODTURNO", codTurno));

            if (codCargoNivel != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND CODCARGONIVEL IN ({0})", ParametrosLista("CODCARGONIVEL", codCargoNivel));

            if (grado != DBNull.Value)
                this.dcSel.CommandText += " AND GRADO = " + this.Motor.CrearParam(this.dcSel, "GRADO", grado);

            if (codNivelDicta != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND CODNIVELDICTA IN ({0})", ParametrosLista("CODNIVELDICTA", codNivelDicta));

            if (codFuncion != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND CODFUNCION IN ({0})", ParametrosLista("CODFUNCION", codFuncion));

            if (reservada != DBNull.Value)
                this.dcSel.CommandText += " AND ESRESERVA = " + this.Motor.CrearParam(this.dcSel, "reservada", reservada);

            if (ocupacionFutura != DBNull.Value)
                this.dcSel.CommandText += " AND OCUPACIONFUTURA = " + this.Motor.CrearParam(this.dcSel, "OCUPACIONFUTURA", ocupacionFutura);

            if (vacdefcontinuidad != DBNull.Value)
                this.dcSel.CommandText += " AND VACANTEDEFINITIVACONTINUIDAD = " + this.Motor.CrearParam(this.dcSel, "vacdefcontinuidad", vacdefcontinuidad);

            if (vactempprorroga != DBNull.Value)
                this.dcSel.CommandText += " AND VACANTETEMPORALPRORROGA = " + this.Motor.CrearParam(this.dcSel, "vactempprorroga", vactempprorroga);

            // orden is appended as raw text and may name any column produced by Datos.
            if (!String.IsNullOrEmpty(orden))
                this.dcSel.CommandText += " ORDER BY " + orden;

            // Returns the shared dcSel unexecuted, so it must be run before this object builds
            // another query.
            return this.dcSel;
        }

        /// <summary>
        /// Variant of CargarFiltro that also returns the two vacancy flags, taken from the
        /// characteristic row valid at fechaCorte. Apart from that it filters like CargarFiltro,
        /// including the list filters formatted as text and DBNull.Value meaning no filter.
        /// </summary>
        public IDbCommand CargarFiltro2(string columnas, string orden, string codCargoTipo, DateTime fechaCorte, string estadosVacante,
            object codOcurrencia, object codCargoEmpresa, object codDependencia,
            object codDependenciaTipoNivel1, object codDependenciaNivel2, object codDependenciaNivel3, object codDependenciaTipoNivel4,
            object codProyecto, object codTurno, object codCargoNivel, object grado,
            object codNivelDicta, object codFuncion, object reservada, object ocupacionFutura, object vactempprorroga, object vacdefcontinuidad)
        {
            this.Motor.Seguridad.Permiso("OcurrenciaHistoria", "S");

            this.dcSel.Parameters.Clear();

            // The CA derived table first keeps characteristic rows whose range covers FechaCorte.
            // An open-ended range counts only while the occurrence's history state at the cut date
            // is 1. The remaining rows are then numbered per occurrence, newest FECHAACTUALIZACION
            // first. The text deliberately stops inside that WHERE so the lines below can extend
            // it and close it. FechaCorte is bound once, and every later use refers to it by name.
            this.dcSel.CommandText = String.Format("SELECT codocurrencia{0}" + ",vacantedefinitivacontinuidad, vacantetemporalprorroga " + " FROM (  SELECT cdo.*, oh.fechaini, oh.fechafin, oh.codestadoocurrencia, oh.estadoocurrencia " +
                                                   " , CASE WHEN ohc.codocurrencia IS NULL THEN 'N' ELSE 'S' END ocupacionfutura, CA.vacantedefinitivacontinuidad, CA.vacantetemporalprorroga " +
                                                   "   FROM CargoDepOcurrencia_VEO cdo " +
                                                   "INNER JOIN Dependencia_TEO DEP ON DEP.CODDEPENDENCIA = cdo.CODDEPENDENCIA AND DEP.Activa= 'S' " +
                                                   "INNER JOIN Estructura_TEO EST ON DEP.CodEstructura = est.CodEstructura and EST.Estado = 'A' " +
                                                   "   INNER JOIN OcurrenciaHistoria_VEO oh ON cdo.codocurrencia = oh.codocurrencia " +
                                                   "AND oh.codocurrenciahistoria = " + this.Motor.Sql.Owner() + "OCURRENCIAXFECHACORTE_FEO(cdo.codocurrencia, " + this.Motor.CrearParam(this.dcSel, "FechaCorte", fechaCorte) + ") " +
                                                   " LEFT JOIN OcurrenciaHistoria_VEO ohc ON cdo.codocurrencia = ohc.codocurrencia " +
                                                   "AND ohc.codocurrenciahistoria = " + this.Motor.Sql.Owner() + "OCURRENCIACUBRIMIENTO_FEO(cdo.codocurrencia, " + this.Motor.NombreParam("FechaCorte") + ")" +
                                                    @"LEFT JOIN (
                                SELECT
                                    CA.*,
                                    ROW_NUMBER() OVER (
                                        PARTITION BY CA.codocurrencia
                                        ORDER BY CA.fechaactualizacion DESC
                                    ) AS rn
                                FROM CARACTERISTICAOCURRENCIA_TEO CA INNER JOIN 
                                OcurrenciaHistoria_VEO OH ON 1=1 AND oh.codocurrenciahistoria = " + this.Motor.Sql.Owner() + "OCURRENCIAXFECHACORTE_FEO(CA.codocurrencia, " + this.Motor.NombreParam("FechaCorte") + ") " +
                                "AND oh.codocurrencia=ca.codocurrencia" + @"
                                WHERE 
                                    ((CA.FECHAFINAL IS NOT NULL AND " + this.Motor.NombreParam("FechaCorte") + @" BETWEEN CA.FECHAINICIAL AND CA.FECHAFINAL) 
                                        OR (CA.FECHAFINAL IS NULL AND CA.FECHAINICIAL <= " + this.Motor.NombreParam("FechaCorte") + @" AND codestadoocurrencia = 1)
                                    )",
                    String.IsNullOrEmpty(columnas) ? String.Empty : ", " + columnas);

            // The codOcurrencia parameter is created here inside CA and reused by name in the
            // outer WHERE, so this append has to run before that one.
            if (codOcurrencia != DBNull.Value)
                this.dcSel.CommandText += " AND ca.codocurrencia = " + this.Motor.CrearParam(this.dcSel, "codOcurrencia", codOcurrencia);

            // Closes CA. The conditions appended next belong to the LEFT JOIN's ON clause, not to
            // a WHERE.
            this.dcSel.CommandText += ") CA ON CA.codocurrencia = OH.codocurrencia ";

            // Because this sits in the ON clause, a flag mismatch leaves that occurrence's CA
            // columns null rather than removing the occurrence from the result.
            if (vacdefcontinuidad != DBNull.Value)
                this.dcSel.CommandText += " AND vacantedefinitivacontinuidad = " + this.Motor.CrearParam(this.dcSel, "vacdefcontinuidad", vacdefcontinuidad);

            if (vactempprorroga != DBNull.Value)
                this.dcSel.CommandText += " AND vacantetemporalprorroga = " + this.Motor.CrearParam(this.dcSel, "vactempprorroga", vactempprorroga);

            // rn = 1 keeps only the newest qualifying characteristic row, so each occurrence joins
            // at most one CA row.
            this.dcSel.CommandText += @"  AND CA.rn = 1";

            // Closes t and applies cargo type and states as literal IN lists, as CargarFiltro
            // does.
            this.dcSel.CommandText += ") t " +
                                                   "WHERE codcargotipo IN (" + codCargoTipo + ") " +
                                                   "AND codestadoocurrencia IN (" + estadosVacante + ")";

            // Only the name is referenced here. The value was already bound inside CA, and
            // creating it again would add a second parameter with the same name.
            if (codOcurrencia != DBNull.Value)
                this.dcSel.CommandText += " AND codocurrencia = " + this.Motor.NombreParam("codOcurrencia");

            if (codCargoEmpresa != DBNull.Value)
                this.dcSel.CommandText += " AND codcargoempresa = " + this.Motor.CrearParam(this.dcSel, "codCargoEmpresa", codCargoEmpresa);

            if (codDependencia != DBNull.Value)
                this.dcSel.CommandText += " AND coddependencia = " + this.Motor.CrearParam(this.dcSel, "codDependencia", codDependencia);

            if (codDependenciaTipoNivel1 != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND coddependenciatiponivel1 IN ({0})", codDependenciaTipoNivel1);

            if (codDependenciaNivel2 != DBNull.Value)
                this.dcSel.CommandText += " AND coddependencianivel2 = " + this.Motor.CrearParam(this.dcSel, "codDependenciaNivel2", codDependenciaNivel2);

            if (codDependenciaNivel3 != DBNull.Value)
                this.dcSel.CommandText += " AND coddependencianivel3 = " + this.Motor.CrearParam(this.dcSel, "codDependenciaNivel3", codDependenciaNivel3);

            if (codDependenciaTipoNivel4 != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND coddependenciatiponivel4 IN ({0})", codDependenciaTipoNivel4);

            if (codProyecto != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND codproyecto IN ({0})", codProyecto);

            if (codTurno != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND codturno IN ({0})", codTurno);

            if (codCargoNivel != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND codcargonivel IN ({0})", codCargoNivel);

            if (grado != DBNull.Value)
                this.dcSel.CommandText += " AND grado = " + this.Motor.CrearParam(this.dcSel, "grado", grado);

            if (codNivelDicta != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND codniveldicta IN ({0})", codNivelDicta);

            if (codFuncion != DBNull.Value)
                this.dcSel.CommandText += String.Format(" AND codfuncion IN ({0})", codFuncion);

            if (reservada != DBNull.Value)
                this.dcSel.CommandText += " AND esreserva = " + this.Motor.CrearParam(this.dcSel, "reservada", reservada);

            if (ocupacionFutura != DBNull.Value)
                this.dcSel.CommandText += " AND ocupacionfutura = " + this.Motor.CrearParam(this.dcSel, "ocupacionFutura", ocupacionFutura);

            if (!String.IsNullOrEmpty(orden))
                this.dcSel.CommandText += " ORDER BY " + orden;

            return this.dcSel;
        }

        /// <summary>
        /// CargarEvolucion
        /// </summary>
        /// <param name="codOcurrencia">CodOcurrencia</param>
        public IDbCommand CargarEvolucion(decimal codOcurrencia)
        {
            this.Motor.Seguridad.Permiso("OcurrenciaHistoria", "S");

            IDbCommand dcEvolucion;
            // A new command on the shared connection instead of dcSel, so later calls on this
            // object do not rewrite the returned command.
            dcEvolucion = this.Motor.CrearCommand(this.cnBD);
            {
                // The text starts with AND and ends with ORDER BY FECHAINI ASC. It becomes a
                // complete statement only once it is appended after a SELECT that already has a
                // WHERE clause.
                dcEvolucion.CommandText = " AND CODOCURRENCIA = " + this.Motor.CrearParam(dcEvolucion, "CodOcurrencia", codOcurrencia) + " ORDER BY FECHAINI ASC";
            }

            return dcEvolucion;
        }


        /// <summary>
        /// Insertar
        /// </summary>
        /// <returns></returns>
        public void Insertar(decimal codOcurrenciaHistoria, decimal codOcurrencia, decimal ciclo, decimal codEstadoOcurrencia, DateTime fechaIni, object fechaFin, decimal codOrigenOcurrencia, object numVinculacion, object llave, string Observacion = "")
        {
            this.Motor.Seguridad.Permiso("OcurrenciaHistoria", "I");

            this.dcIns.Parameters.Clear();
            // The caller supplies codOcurrenciaHistoria; the INSERT does not generate it. fecha
            // comes from the application clock through DateTime.Now and usuario from
            // Motor.Certificado, not from the arguments. fechaFin, numVinculacion and llave are
            // typed object, which lets callers pass DBNull.Value.
            this.dcIns.CommandText = "INSERT INTO OcurrenciaHistoria_TEO (codocurrenciahistoria, codocurrencia, ciclo, codestadoocurrencia, fechaini, fechafin, codorigenocurrencia, numvinculacion, llave, fecha, observacion, usuario) " +
                                     "VALUES (" + this.Motor.CrearParam(this.dcIns, "CodOcurrenciaHistoria", codOcurrenciaHistoria) + ", " + this.Motor.CrearParam(this.dcIns, "CodOcurrencia", codOcurrencia) + ", " + this.Motor.CrearParam(this.dcIns, "Ciclo", ciclo) + ", " + this.Motor.CrearParam(this.dcIns, "CodEstadoOcurrencia", codEstadoOcurrencia) + ", " + this.Motor.CrearParam(this.dcIns, "FechaIni", fechaIni) + ", " + this.Motor.CrearParam(this.dcIns, "FechaFin", fechaFin) + ", " + this.Motor.CrearParam(this.dcIns, "CodOrigenOcurrencia", codOrigenOcurrencia) + ", " + this.Motor.CrearParam(this.dcIns, "NumVinculacion", numVinculacion) + ", " + this.Motor.CrearParam(this.dcIns, "Llave", llave) + ", " + this.Motor.CrearParam(this.dcIns, "Fecha", DateTime.Now) + ", " + this.Motor.CrearParam(this.dcIns, "Observacion", Observacion) + ", " + this.Motor.CrearParam(this.dcIns, "Usuario", this.Motor.Certificado.Usuario) + ")";
            this.Motor.EjecutarNoQuery(this.dcIns);

            SeleccionarXAuditoria(codOcurrenciaHistoria);
            string data = this.Motor.Auditoria.SerializarJson(this.DataSource);
            this.Motor.Auditoria.Pista("EO", "OcurrenciaHistoria", "I", data);
        }

        /// <summary>
        /// InsertarResguardo
        /// </summary>
        /// <returns></returns>
        public void InsertarResguardo(decimal codOcurrenciaHistoria, decimal codResguardo, decimal codOcurrencia, decimal ciclo, decimal codEstadoOcurrencia, DateTime fechaIni, object fechaFin, decimal codOrigenOcurrencia, object numVinculacion, object llave)
        {
            // Copies one history row into the backup table under codResguardo, with fecha and
            // usuario stamped again. Unlike Insertar, it writes no observacion column and adds no
            // audit entry.
            this.dcIns.Parameters.Clear();
            this.dcIns.CommandText = "INSERT INTO OCURRENCIAHISTORIARESGUARD_TEO (codocurrenciahistoria, codresguardo, codocurrencia, ciclo, codestadoocurrencia, fechaini, fechafin, codorigenocurrencia, numvinculacion, llave, fecha, usuario) " +
                                     "VALUES (" + this.Motor.CrearParam(this.dcIns, "CodOcurrenciaHistoria", codOcurrenciaHistoria) + ", " + this.Motor.CrearParam(this.dcIns, "CodResguardo", codResguardo) + ", " + this.Motor.CrearParam(this.dcIns, "CodOcurrencia", codOcurrencia) + ", " + this.Motor.CrearParam(this.dcIns, "Ciclo", ciclo) + ", " + this.Motor.CrearParam(this.dcIns, "CodEstadoOcurrencia", codEstadoOcurrencia) + ", " + this.Motor.CrearParam(this.dcIns, "FechaIni", fechaIni) + ", " + this.Motor.CrearParam(this.dcIns, "FechaFin", fechaFin) + ", " + this.Motor.CrearParam(this.dcIns, "CodOrigenOcurrencia", codOrigenOcurrencia) + ", " + this.Motor.CrearParam(this.dcIns, "NumVinculacion", numVinculacion) + ", " + this.Motor.CrearParam(this.dcIns, "Llave", llave) + ", " + this.Motor.CrearParam(this.dcIns, "Fecha", DateTime.Now) + ", " + this.Motor.CrearParam(this.dcIns, "Usuario", this.Motor.Certificado.Usuario) + ")";
            this.Motor.EjecutarNoQuery(this.dcIns);
        }

        /// <summary>
        /// Actualizar
        /// </summary>
        public void Actualizar(decimal codOcurrenciaHistoria, decimal codEstadoOcurrencia, DateTime fechaIni, object fechaFin, object numVinculacion)
        {
            // Checked under the U right on OcurrenciaHistoria before dcUpd is prepared.
            this.Motor.Seguridad.Permiso("OcurrenciaHistoria", "U");

            this.dcUpd.Parameters.Clear();
            // Only the state, the two dates and the link number change. codocurrencia, ciclo,
            // origin and llave keep their stored values, while fecha and usuario are stamped
            // again.
            this.dcUpd.CommandText = "UPDATE OcurrenciaHistoria_TEO SET " + "codestadoocurrencia = " + this.Motor.CrearParam(this.dcUpd, "CodEstadoOcurrencia", codEstadoOcurrencia) + ", " + 
                                                                            "fechaini = " + this.Motor.CrearParam(this.dcUpd, "FechaIni", fechaIni) + ", " + 
                                                                            "fechafin = " + this.Motor.CrearParam(this.dcUpd, "FechaFin", fechaFin) + ", " + 
                                                                            "numvinculacion = " + this.Motor.CrearParam(this.dcUpd, "NumVinculacion", numVinculacion) + ", " + 
                                                                            "fecha = " + this.Motor.CrearParam(this.dcUpd, "Fecha", DateTime.Now) + ", " +
                                                                            "usuario = " + this.Motor.CrearParam(this.dcUpd, "Usuario", this.Motor.Certificado.Usuario) + " " +
                                     "WHERE codocurrenciahistoria = " + this.Motor.CrearParam(this.dcUpd, "CodOcurrenciaHistoria", codOcurrenciaHistoria);

            // The before snapshot is taken after the UPDATE text is built but before it runs.
            // SeleccionarXAuditoria works on dcSel, so the prepared dcUpd is left intact.
            this.SeleccionarXAuditoria(codOcurrenciaHistoria);
            string dataAntes = this.Motor.Auditoria.SerializarJson(this.DataSource);
            this.Motor.EjecutarNoQuery(this.dcUpd);
            // A second read captures the after state. Pista receives the after image first and the
            // before image second.
            this.SeleccionarXAuditoria(codOcurrenciaHistoria);
            string data = this.Motor.Auditoria.SerializarJson(this.DataSource);
            this.Motor.Auditoria.Pista("EO", "OcurrenciaHistoria", "U", data, dataAntes);
        }

        /// <summary>
        /// Eliminar
        /// </summary>
        /// <param name="codOcurrenciaHistoria">Id CodOcurrenciaHistoria</param>
        public void Eliminar(decimal codOcurrenciaHistoria)
        {
            // Checked under the D right on OcurrenciaHistoria before dcDel is prepared.
            this.Motor.Seguridad.Permiso("OcurrenciaHistoria", "D");

            this.dcDel.Parameters.Clear();
            this.dcDel.CommandText = "DELETE FROM OcurrenciaHistoria_TEO " +
                                     "WHERE codocurrenciahistoria = " + this.Motor.CrearParam(this.dcDel, "CodOcurrenciaHistoria", codOcurrenciaHistoria);

            // The snapshot has to come before the DELETE, because afterwards there is no row left
            // to serialize.
            this.SeleccionarXAuditoria(codOcurrenciaHistoria);
            string data = this.Motor.Auditoria.SerializarJson(this.DataSource);
            this.Motor.EjecutarNoQuery(this.dcDel);
            this.Motor.Auditoria.Pista("EO", "OcurrenciaHistoria", "D", data);
        }

        /// <summary>
        /// EliminarResguardo
        /// </summary>
        /// <param name="codOcurrenciaHistoria">Id CodOcurrenciaHistoria</param>
        public void EliminarResguardo(decimal codOcurrenciaHistoria)
        {
            // The WHERE clause uses only the history id, so backup rows with that id are removed
            // under every codResguardo, not just one.
            this.dcDel.Parameters.Clear();
            this.dcDel.CommandText = "DELETE FROM OCURRENCIAHISTORIARESGUARD_TEO " +
                                     "WHERE codocurrenciahistoria = " + this.Motor.CrearParam(this.dcDel, "CodOcurrenciaHistoria", codOcurrenciaHistoria);
            this.Motor.EjecutarNoQuery(this.dcDel);
        }

        public decimal ObtenerEstadoXSituacionPlanta(decimal codsituacionLaboral, decimal codnivelContratacion, decimal codvinculacionNovedad, bool esReferencia)
        {
            // esReferencia chooses between the reference state column and the plain state column
            // of the same rule row.
            string col = esReferencia ? "codestadoocurrenciaref" : "codestadoocurrencia";

            this.dc.Parameters.Clear();
            // Each rule column holds a comma list or NULL. Wrapping it in commas and matching
            // '%,v,%' tests membership without partial hits: a column of '3,15' becomes ',3,15,',
            // which matches 15 but not 5. A NULL column matches any value. The three codes are
            // formatted into the text rather than bound.
            this.dc.CommandText = "SELECT " + col + " FROM OcurrenciaXSituacionPlanta_TEO" +
                string.Format(" WHERE (codsituacionlaboral IS NULL OR ',' {0} codsituacionlaboral {1} ',' LIKE '%,{2},%')",
                    this.Motor.Sql.Concat(), this.Motor.Sql.Concat(), codsituacionLaboral) +
                string.Format(" AND (codnivelcontratacion IS NULL OR ',' {0} codnivelcontratacion {1} ',' LIKE '%,{2},%')",
                    this.Motor.Sql.Concat(), this.Motor.Sql.Concat(), codnivelContratacion) +
                string.Format(" AND (codvinculacionnovedad IS NULL OR ',' {0} codvinculacionnovedad {1} ',' LIKE '%,{2},%')",
                    this.Motor.Sql.Concat(), this.Motor.Sql.Concat(), codvinculacionNovedad);
            return Convert.ToDecimal(this.Motor.LeerEscalar(this.dc, 0));
        }

        public decimal ObtenerCodOcurrenciaHistoriaAnterior(decimal codOcurrencia, DateTime fechaCorte, decimal codOcurrenciaHistoria)
        {
            this.dc.Parameters.Clear();
            // Picks the highest history id of the occurrence, other than codOcurrenciaHistoria,
            // whose range covers fechaCorte: start on or before it, and end null or on or after
            // it. Example: ids 5 (days 1 to 20), 8 (from day 15, open) and 9 being edited, with
            // cut day 18. Ids 5 and 8 qualify, 9 is excluded, and the result is 8.
            this.dc.CommandText = "SELECT oh.codocurrenciahistoria " +
                "FROM OcurrenciaHistoria_TEO oh " +
                "WHERE oh.codocurrenciahistoria = (" +
                "  SELECT MAX(oh2.codocurrenciahistoria) FROM OcurrenciaHistoria_TEO oh2" +
                "  WHERE oh2.codocurrencia = " + this.Motor.CrearParam(this.dc, "CodOcurrencia", codOcurrencia) +
                "  AND oh2.codocurrenciahistoria <> " + this.Motor.CrearParam(this.dc, "CodOcurrenciaHistoria", codOcurrenciaHistoria) +
                "  AND oh2.fechaini <= " + this.Motor.CrearParam(this.dc, "FechaCorte", fechaCorte) +
                "  AND (oh2.fechafin IS NULL OR oh2.fechafin >= " + this.Motor.NombreParam("FechaCorte") + ") " +
                ")";
            return Convert.ToDecimal(this.Motor.LeerEscalar(this.dc, 0));
        }

        public bool EsRegistroValido(decimal codOcurrencia, decimal codEstadoOcurrencia, DateTime fechaCorte, decimal numVinculacion, decimal codOcurrenciaHistoria)
        {
            this.dc.Parameters.Clear();
            // Finds the same previous record as ObtenerCodOcurrenciaHistoriaAnterior. It yields 1
            // only if OcurrenciaRegla_TEO allows moving from that record's state to
            // codEstadoOcurrencia. When the rule has validarvinculacion = 1, the record's link
            // number must also equal numVinculacion. No previous record, or no matching rule,
            // produces no row.
            this.dc.CommandText = "SELECT 1 " +
                "FROM OcurrenciaHistoria_TEO oh " +
                "WHERE oh.codocurrenciahistoria = (" +
                "  SELECT MAX(oh2.codocurrenciahistoria) FROM OcurrenciaHistoria_TEO oh2" +
                "  WHERE oh2.codocurrencia = " + this.Motor.CrearParam(this.dc, "CodOcurrencia", codOcurrencia) +
                "  AND oh2.codocurrenciahistoria <> " + this.Motor.CrearParam(this.dc, "CodOcurrenciaHistoria", codOcurrenciaHistoria) +
                "  AND oh2.fechaini <= " + this.Motor.CrearParam(this.dc, "FechaCorte", fechaCorte) +
                "  AND (oh2.fechafin IS NULL OR oh2.fechafin >= " + this.Motor.NombreParam("FechaCorte") + ") " +
                ") " +
                "AND EXISTS (" +
                "  SELECT 1 FROM OcurrenciaRegla_TEO ocr" +
                "  WHERE ocr.codestadoocurrencianueva = " + this.Motor.CrearParam(this.dc, "CodEstadoOcurrencia", codEstadoOcurrencia) +
                "  AND ocr.codestadoocurrenciaanterior = oh.codestadoocurrencia" +
                "  AND (ocr.validarvinculacion = 0 OR (ocr.validarvinculacion = 1 AND oh.numvinculacion = " + this.Motor.CrearParam(this.dc, "NumVinculacion", numVinculacion) + ")) " +
                ")";
            // The 1 selected by the query converts to true.
            return Convert.ToBoolean(Convert.ToInt32(this.Motor.LeerEscalar(this.dc, 0)));
        }

        public decimal ObtenerCodOcurrenciaHistoriaPosterior(decimal codOcurrencia, DateTime fechaIni, object fechaFin, decimal codOcurrenciaHistoria)
        {
            this.dc.Parameters.Clear();
            // With an end date, the following record must start after fechaIni and on or before
            // fechaFin, that is, inside the range being written. Without an end date, any later
            // start qualifies. MIN picks the lowest id, not the earliest date: id 12 starting on
            // day 30 and id 11 starting on day 35, after a start of day 10, give 11.
            if (fechaFin != DBNull.Value)
            {
                this.dc.CommandText = "SELECT oh.codocurrenciahistoria " +
                    "FROM OcurrenciaHistoria_TEO oh " +
                    "WHERE oh.codocurrenciahistoria = (" +
                    "  SELECT MIN(oh2.codocurrenciahistoria) FROM OcurrenciaHistoria_TEO oh2" +
                    "  WHERE oh2.codocurrencia = " + this.Motor.CrearParam(this.dc, "CodOcurrencia", codOcurrencia) +
                    "  AND oh2.codocurrenciahistoria <> " + this.Motor.CrearParam(this.dc, "CodOcurrenciaHistoria", codOcurrenciaHistoria) +
                    "  AND " + this.Motor.CrearParam(this.dc, "FechaIni", fechaIni) + " < oh2.fechaini" +
                    "  AND " + this.Motor.CrearParam(this.dc, "FechaFin", fechaFin) + " >= oh2.fechaini" +
                    ")";
            }
            else
            {
                this.dc.CommandText = "SELECT oh.codocurrenciahistoria " +
                    "FROM OcurrenciaHistoria_TEO oh " +
                    "WHERE oh.codocurrenciahistoria = (" +
                    "  SELECT MIN(oh2.codocurrenciahistoria) FROM OcurrenciaHistoria_TEO oh2" +
                    "  WHERE oh2.codocurrencia = " + this.Motor.CrearParam(this.dc, "CodOcurrencia", codOcurrencia) +
                    "  AND oh2.codocurrenciahistoria <> " + this.Motor.CrearParam(this.dc, "CodOcurrenciaHistoria", codOcurrenciaHistoria) +
                    "  AND " + this.Motor.CrearParam(this.dc, "FechaIni", fechaIni) + " < oh2.fechaini" +
                    ")";
            }
            return Convert.ToDecimal(this.Motor.LeerEscalar(this.dc, 0));
        }

        public bool EsRegistroPosteriorValido(decimal codOcurrencia, decimal codEstadoOcurrencia, DateTime fechaIni, object fechaFin, decimal numVinculacion, decimal codOcurrenciaHistoria)
        {
            this.dc.Parameters.Clear();
            // Mirror of EsRegistroValido for the following record. The rule is read the other way
            // round: codEstadoOcurrencia is the earlier state and the later record's state is the
            // new one. The same link-number check applies when validarvinculacion is 1.
            if (fechaFin != DBNull.Value)
            {
                this.dc.CommandText = "SELECT 1 " +
                    "FROM OcurrenciaHistoria_TEO oh " +
                    "WHERE oh.codocurrenciahistoria = (" +
                    "  SELECT MIN(oh2.codocurrenciahistoria) FROM OcurrenciaHistoria_TEO oh2" +
                    "  WHERE oh2.codocurrencia = " + this.Motor.CrearParam(this.dc, "CodOcurrencia", codOcurrencia) +
                    "  AND oh2.codocurrenciahistoria <> " + this.Motor.CrearParam(this.dc, "CodOcurrenciaHistoria", codOcurrenciaHistoria) +
                    "  AND " + this.Motor.CrearParam(this.dc, "FechaIni", fechaIni) + " < oh2.fechaini" +
                    "  AND " + this.Motor.CrearParam(this.dc, "FechaFin", fechaFin) + " >= oh2.fechaini" +
                    ") " +
                    "AND EXISTS (" +
                    "  SELECT 1 FROM OcurrenciaRegla_TEO ocr" +
                    "  WHERE ocr.codestadoocurrencianueva = oh.codestadoocurrencia" +
                    "  AND ocr.codestadoocurrenciaanterior = " + this.Motor.CrearParam(this.dc, "CodEstadoOcurrencia", codEstadoOcurrencia) +
                    "  AND (ocr.validarvinculacion = 0 OR (ocr.validarvinculacion = 1 AND oh.numvinculacion = " + this.Motor.CrearParam(this.dc, "NumVinculacion", numVinculacion) + ")) " +
                    ") ";
            }
            else
            {
                this.dc.CommandText = "SELECT 1 " +
                    "FROM OcurrenciaHistoria_TEO oh " +
                    "WHERE oh.codocurrenciahistoria = (" +
                    "  SELECT MIN(oh2.codocurrenciahistoria) FROM OcurrenciaHistoria_TEO oh2" +
                    "  WHERE oh2.codocurrencia = " + this.Motor.CrearParam(this.dc, "CodOcurrencia", codOcurrencia) +
                    "  AND oh2.codocurrenciahistoria <> " + this.Motor.CrearParam(this.dc, "CodOcurrenciaHistoria", codOcurrenciaHistoria) +
                    "  AND " + this.Motor.CrearParam(this.dc, "FechaIni", fechaIni) + " < oh2.fechaini" +
                    ") " +
                    "AND EXISTS (" +
                    "  SELECT 1 FROM OcurrenciaRegla_TEO ocr" +
                    "  WHERE ocr.codestadoocurrencianueva = oh.codestadoocurrencia" +
                    "  AND ocr.codestadoocurrenciaanterior = " + this.Motor.CrearParam(this.dc, "CodEstadoOcurrencia", codEstadoOcurrencia) +
                    "  AND (ocr.validarvinculacion = 0 OR (ocr.validarvinculacion = 1 AND oh.numvinculacion = " + this.Motor.CrearParam(this.dc, "NumVinculacion", numVinculacion) + ")) " +
                    ") ";
            }
            return Convert.ToBoolean(Convert.ToInt32(this.Motor.LeerEscalar(this.dc, 0)));
        }

        public decimal ObtenerEstadoOcurrenciaXFecha(DateTime FechaIni, decimal CodOcurrencia)
        {
            this.dc.Parameters.Clear();
            // CodOcurrencia is formatted into the text, while the date is bound as a
            // DateTime-typed parameter. The descending order puts the latest start on or before
            // FechaIni first.
            this.dc.CommandText = @"SELECT  codestadoocurrencia FROM ocurrenciahistoria_teo
                                    where codocurrencia = " + CodOcurrencia.ToString() +
                                 " AND " + this.Motor.CrearParam(this.dc, "FechaIni", DbType.DateTime, 0) + @"
                                     >=  FECHAINI
                                    order by FECHAINI desc";
            // ValorParam sets the date on the parameter created above, so it must run after
            // CrearParam and before the read.
            this.Motor.ValorParam(this.dc, "FechaIni", FechaIni);

            return Convert.ToDecimal(this.Motor.LeerEscalar(this.dc, 0));
        }

        public decimal ObtenerCodOcurrenciaHistoria(decimal codOcurrencia, decimal codOrigenOcurrencia, string llave)
        {
            this.dc.Parameters.Clear();
            // Looks up the history id by occurrence, origin and llave, the same three columns that
            // ObtenerFechaIni and ObtenerFechaFin filter on.
            this.dc.CommandText = "SELECT codocurrenciahistoria " +
                                  "FROM OcurrenciaHistoria_TEO " +
                                  "WHERE codocurrencia = " + this.Motor.CrearParam(this.dc, "CodOcurrencia", codOcurrencia) +
                                  "  AND codorigenocurrencia = " + this.Motor.CrearParam(this.dc, "CodOrigenOcurrencia", codOrigenOcurrencia) +
                                  "  AND llave = " + this.Motor.CrearParam(this.dc, "Llave", llave);
            return Convert.ToDecimal(this.Motor.LeerEscalar(this.dc, 0));
        }

        public decimal ObtenerMaxSecuencia()
        {
            this.dc.Parameters.Clear();
            // Highest stored id across all occurrences; MAX over an empty table gives NULL.
            this.dc.CommandText = "SELECT MAX(codocurrenciahistoria) FROM OcurrenciaHistoria_TEO";
            return Convert.ToDecimal(this.Motor.LeerEscalar(this.dc, 0));
        }

        public bool ExisteHistoria(decimal codOcurrencia)
        {
            this.dc.Parameters.Clear();
            // Every history row of the occurrence yields a 1, so any existing row makes the result
            // true.
            this.dc.CommandText = "SELECT 1 FROM OcurrenciaHistoria_TEO " +
                                  "WHERE codocurrencia = " + this.Motor.CrearParam(this.dc, "CodOcurrencia", codOcurrencia);
            return Convert.ToBoolean(Convert.ToInt32(this.Motor.LeerEscalar(this.dc, 0)));
        }

        public decimal ObtenerCodOcurrencia(decimal numVinculacion, decimal vinculacionDet)
        {
            this.dc.Parameters.Clear();
            // Occurrence of one exact link detail row; ObtenerCodOcurrenciaRef with the same
            // arguments reads codocurrenciaref from that row.
            this.dc.CommandText = "SELECT codocurrencia " +
                                  "FROM VinculacionDet_TPP " +
                                  "WHERE numvinculacion = " + this.Motor.CrearParam(this.dc, "NumVinculacion", numVinculacion) +
                                  "  AND vinculaciondet = " + this.Motor.CrearParam(this.dc, "VinculacionDet", vinculacionDet);
            return Convert.ToDecimal(this.Motor.LeerEscalar(this.dc, 0));
        }

        public decimal ObtenerCodOcurrenciaRef(decimal numVinculacion, decimal vinculacionDet)
        {
            this.dc.Parameters.Clear();
            this.dc.CommandText = "SELECT codocurrenciaref " +
                                  "FROM VinculacionDet_TPP " +
                                  "WHERE numvinculacion = " + this.Motor.CrearParam(this.dc, "NumVinculacion", numVinculacion) +
                                  "  AND vinculaciondet = " + this.Motor.CrearParam(this.dc, "VinculacionDet", vinculacionDet);
            return Convert.ToDecimal(this.Motor.LeerEscalar(this.dc, 0));
        }

        public decimal ObtenerCodOcurrencia(decimal numVinculacion)
        {
            this.dc.Parameters.Clear();
            // Takes the type 2 or 3 detail row with the latest start for the link. The subquery
            // applies the same type filter, so the maximum is computed over exactly the rows the
            // outer query can return.
            this.dc.CommandText = "SELECT vd.codocurrencia " +
                                  "FROM VinculacionDet_TPP vd " +
                                  "WHERE vd.numvinculacion = " + this.Motor.CrearParam(this.dc, "NumVinculacion", numVinculacion) +
                                  "  AND vd.tiporeg IN (2, 3) " +
                                  "  AND vd.fechaini = (" +
                                  "  SELECT MAX(vd2.fechaini) " +
                                  "  FROM VinculacionDet_TPP vd2 " +
                                  "  WHERE vd2.numvinculacion = vd.numvinculacion " +
                                  "  AND vd2.tiporeg IN (2, 3) " +
                                  ")";
            return Convert.ToDecimal(this.Motor.LeerEscalar(this.dc, 0));
        }

        public decimal ObtenerCodOcurrenciaRef(decimal numVinculacion)
        {
            this.dc.Parameters.Clear();
            // Same row selection as the single-argument ObtenerCodOcurrencia, returning the
            // reference occurrence instead.
            this.dc.CommandText = "SELECT vd.codocurrenciaref " +
                                  "FROM VinculacionDet_TPP vd " +
                                  "WHERE vd.numvinculacion = " + this.Motor.CrearParam(this.dc, "NumVinculacion", numVinculacion) +
                                  "  AND vd.tiporeg IN (2, 3) " +
                                  "  AND vd.fechaini = (" +
                                  "  SELECT MAX(vd2.fechaini) " +
                                  "  FROM VinculacionDet_TPP vd2 " +
                                  "  WHERE vd2.numvinculacion = vd.numvinculacion " +
                                  "  AND vd2.tiporeg IN (2, 3) " +
                                  ")";
            return Convert.ToDecimal(this.Motor.LeerEscalar(this.dc, 0));
        }

        public decimal ObtenerCodOcurrenciaRef2(decimal numVinculacion, DateTime fechaInicialVac)
        {
            this.dc.Parameters.Clear();
            // Like the previous lookup, but the latest start is capped at fechaInicialVac, so
            // detail rows that begin after that date are ignored.
            this.dc.CommandText = "SELECT vd.codocurrenciaref " +
                                  "FROM VinculacionDet_TPP vd " +
                                  "WHERE vd.numvinculacion = " + this.Motor.CrearParam(this.dc, "NumVinculacion", numVinculacion) +
                                  "  AND vd.tiporeg IN (2, 3) " +
                                  "  AND vd.fechaini = (" +
                                  "  SELECT MAX(vd2.fechaini) " +
                                  "  FROM VinculacionDet_TPP vd2 " +
                                  "  WHERE vd2.numvinculacion = vd.numvinculacion " +
                                  "  AND vd2.tiporeg IN (2, 3) " +
                                  "  AND vd2.FECHAINI <= " + this.Motor.CrearParam(this.dc, "FechaIni", fechaInicialVac) +
                                  ")";
            return Convert.ToDecimal(this.Motor.LeerEscalar(this.dc, 0));
        }

        public decimal ObtenerNumVinculacionTitular(decimal codOcurrencia, decimal codEstadoOcupada, decimal codEstadoVacanteDefinitiva, decimal codOcurrenciaHistoria)
        {
            this.dc.Parameters.Clear();
            // Returns the link number of the newest record in the codEstadoOcupada state, if it is
            // newer than the newest codEstadoVacanteDefinitiva record and is not
            // codOcurrenciaHistoria. Example: a vacancy at id 10 and occupied rows at 12 and 15
            // give the link of 15; a vacancy at 16 would leave no row. With no vacancy record at
            // all the second MAX is NULL, and the comparison yields no row.
            this.dc.CommandText = "SELECT oh.numvinculacion " +
                                  "FROM OcurrenciaHistoria_TEO oh " +
                                  "WHERE oh.codocurrenciahistoria = (" +
                                  "  SELECT MAX(oh2.codocurrenciahistoria) FROM OcurrenciaHistoria_TEO oh2" +
                                  "  WHERE oh2.codocurrencia = " + this.Motor.CrearParam(this.dc, "CodOcurrencia", codOcurrencia) +
                                  "  AND codestadoocurrencia = " + this.Motor.CrearParam(this.dc, "CodEstadoOcupada", codEstadoOcupada) + ") " +
                                  "AND oh.codocurrenciahistoria > (" +
                                  "  SELECT MAX(oh2.codocurrenciahistoria) FROM OcurrenciaHistoria_TEO oh2" +
                                  "  WHERE oh2.codocurrencia = " + this.Motor.NombreParam("CodOcurrencia") +
                                  "  AND codestadoocurrencia = " + this.Motor.CrearParam(this.dc, "CodEstadoVacanteDefinitiva", codEstadoVacanteDefinitiva) + ") " +
                                  "AND oh.codocurrenciahistoria <> " + this.Motor.CrearParam(this.dc, "CodOcurrenciaHistoria", codOcurrenciaHistoria);
            return Convert.ToDecimal(this.Motor.LeerEscalar(this.dc, 0));
        }

        public decimal ObtenerCodEstadoOcurrencia(decimal codOcurrencia, DateTime fechaCorte)
        {
            this.dc.Parameters.Clear();
            // State of the highest-id record covering fechaCorte. This is the same selection as
            // ObtenerCodOcurrenciaHistoriaAnterior, but no id is excluded.
            this.dc.CommandText = "SELECT oh1.codestadoocurrencia " +
                "FROM OcurrenciaHistoria_TEO oh1 " +
                "WHERE oh1.codocurrenciahistoria = (" +
                "  SELECT MAX(oh2.codocurrenciahistoria) FROM OcurrenciaHistoria_TEO oh2" +
                "  WHERE oh2.codocurrencia = " + this.Motor.CrearParam(this.dc, "CodOcurrencia", codOcurrencia) +
                "  AND oh2.fechaini <= " + this.Motor.CrearParam(this.dc, "FechaCorte", fechaCorte) +
                "  AND (oh2.fechafin IS NULL OR oh2.fechafin >= " + this.Motor.NombreParam("FechaCorte") + ") " +
                ")";
            return Convert.ToDecimal(this.Motor.LeerEscalar(this.dc, 0));
        }

        #region Inactivar ocurrencia
        public decimal ObtenerUltimoCodEstadoOcurrencia(decimal codOcurrencia)
        {
            this.dc.Parameters.Clear();
            // Finds the latest start among the occurrence's records with no end date, then takes
            // the highest id starting on that date. For example, open records starting on day 5
            // (id 3) and day 9 (ids 6 and 7) give the state of 7.
            this.dc.CommandText = "SELECT oh.codestadoocurrencia " +
                                  "FROM OcurrenciaHistoria_TEO oh " +
                                  "WHERE oh.codocurrenciahistoria = (" +
                                  "  SELECT MAX(oh2.codocurrenciahistoria) FROM OcurrenciaHistoria_TEO oh2" +
                                  "  WHERE oh2.codocurrencia = " + this.Motor.CrearParam(this.dc, "CodOcurrencia", codOcurrencia) +
                                  "  AND oh2.fechaini = (SELECT MAX(oh3.fechaini) FROM OcurrenciaHistoria_TEO oh3 WHERE oh2.codocurrencia = oh3.codocurrencia AND oh3.fechafin IS NULL) " +
                                  ")";
            return Convert.ToDecimal(this.Motor.LeerEscalar(this.dc, 0));
        }

        public bool EsOcurrenciaEliminada(decimal codOcurrencia)
        {
            this.dc.Parameters.Clear();
            // Reads the occurrence's eseliminada flag; a stored 1 converts to true.
            this.dc.CommandText = "SELECT eseliminada " +
                                  "FROM CargoDepOcurrencia_TEO " +
                                  "WHERE codocurrencia = " + this.Motor.CrearParam(this.dc, "CodOcurrencia", codOcurrencia);
            return Convert.ToBoolean(Convert.ToInt32(this.Motor.LeerEscalar(this.dc, 0)));
        }

        public void MarcarComoOcurrenciaEliminada(decimal codOcurrencia)
        {
            this.dcUpd.Parameters.Clear();
            // Sets the flag that EsOcurrenciaEliminada reads; the occurrence row itself is kept.
            this.dcUpd.CommandText = "UPDATE CargoDepOcurrencia_TEO " +
                                     "SET eseliminada = 1 " +
                                    "WHERE codocurrencia = " + this.Motor.CrearParam(this.dcUpd, "CodOcurrencia", codOcurrencia);
            
            this.Motor.EjecutarNoQuery(this.dcUpd);
        }
        #endregion 

        public void SeleccionarParaReemplazar(decimal codOcurrencia, DateTime fecha)
        {
            this.dcSel.Parameters.Clear();
            // Loads into Reemplazos every history row of the occurrence that starts strictly after
            // fecha, with only the three columns ReemplazarOcurrencia works with.
            this.dcSel.CommandText = "SELECT codocurrenciahistoria, codocurrenciaanterior, llaveref FROM OcurrenciaHistoria_TEO " +
                                     "WHERE codocurrencia = " + this.Motor.CrearParam(this.dcSel, "CodOcurrencia", codOcurrencia) +
                                     " AND fechaini > " + this.Motor.CrearParam(this.dcSel, "Fecha", fecha);
            this.Motor.CargarDatos(this.dsOcurrenciaHistoria, this.daDatos, "Reemplazos");
        }

        public void ReemplazarOcurrencia(decimal codOcurrenciaHistoria, decimal codOcurrenciaNueva, object codOcurrenciaAnterior, object llaveRef)
        {
            this.dcUpd.Parameters.Clear();
            // Moves one history row to codOcurrenciaNueva and records codOcurrenciaAnterior and
            // llaveRef on it. A row written with a non-null previous occurrence can later be found
            // again by SeleccionarParaReversar through its llaveRef.
            this.dcUpd.CommandText = "UPDATE OcurrenciaHistoria_TEO SET codocurrencia = " + this.Motor.CrearParam(this.dcUpd, "CodOcurrencia", codOcurrenciaNueva) +
                                     ", codocurrenciaanterior = " + this.Motor.CrearParam(this.dcUpd, "CodOcurrenciaAnterior", codOcurrenciaAnterior) +
                                     ", llaveref = " + this.Motor.CrearParam(this.dcUpd, "LlaveRef", llaveRef) +
                                     " WHERE codocurrenciahistoria = " + this.Motor.CrearParam(this.dcUpd, "CodOcurrenciaHistoria", codOcurrenciaHistoria);
            this.Motor.EjecutarNoQuery(this.dcUpd);
        }

        public void SeleccionarParaReversar(decimal codOcurrencia, string llaveRef)
        {
            this.dcSel.Parameters.Clear();
            // Reverse lookup: rows of the occurrence tagged with llaveRef that still carry a
            // previous occurrence. They load into the same Reemplazos table that
            // SeleccionarParaReemplazar fills.
            this.dcSel.CommandText = "SELECT codocurrenciahistoria, codocurrenciaanterior, llaveref FROM OcurrenciaHistoria_TEO " +
                                     "WHERE codocurrencia = " + this.Motor.CrearParam(this.dcSel, "CodOcurrencia", codOcurrencia) +
                                     " AND llaveref = " + this.Motor.CrearParam(this.dcSel, "LlaveRef", llaveRef) +
                                     " AND codocurrenciaanterior IS NOT NULL";
            this.Motor.CargarDatos(this.dsOcurrenciaHistoria, this.daDatos, "Reemplazos");
        }

        public decimal ObtenerCodOcurrenciaRef(decimal numVinculacion, DateTime fechaInicialVac)
        {
            this.dc.Parameters.Clear();
            // Detail row of type 2 or 3 with the latest start on or before fechaInicialVac,
            // returning its reference occurrence; ObtenerCodOcurrenciaRef2 runs the same SQL.
            this.dc.CommandText = "SELECT vd.codocurrenciaref " +
                                  "FROM VinculacionDet_TPP vd " +
                                  "WHERE vd.numvinculacion = " + this.Motor.CrearParam(this.dc, "NumVinculacion", numVinculacion) +
                                  "  AND vd.tiporeg IN (2, 3) " +
                                  "  AND vd.fechaini = (" +
                                  "  SELECT MAX(vd2.fechaini) " +
                                  "  FROM VinculacionDet_TPP vd2 " +
                                  "  WHERE vd2.numvinculacion = vd.numvinculacion " +
                                  "  AND vd2.tiporeg IN (2, 3) " +
                                  "  AND vd2.FECHAINI <= " + this.Motor.CrearParam(this.dc, "FechaIni", fechaInicialVac) +
                                  ")";
            return Convert.ToDecimal(this.Motor.LeerEscalar(this.dc, 0));
        }

        public string ObtenerFechaIni(decimal codOcurrencia, decimal codOrigenOcurrencia, string llave)
        {
            this.dc.Parameters.Clear();
            // Latest start among the rows matching occurrence, origin and llave. Convert.ToString
            // turns it into text in the current culture's date format, so a caller that parses it
            // needs the same culture.
            this.dc.CommandText = "SELECT Max(fechaini) " +
                                  "FROM OcurrenciaHistoria_TEO " +
                                  "WHERE codocurrencia = " + this.Motor.CrearParam(this.dc, "CodOcurrencia", codOcurrencia) +
                                  "  AND codorigenocurrencia = " + this.Motor.CrearParam(this.dc, "CodOrigenOcurrencia", codOrigenOcurrencia) +
                                  "  AND llave = " + this.Motor.CrearParam(this.dc, "Llave", llave);
            return Convert.ToString(this.Motor.LeerEscalar(this.dc, 0));
        }

        public string ObtenerFechaFin(decimal codOcurrencia, decimal codOrigenOcurrencia, string llave)
        {
            this.dc.Parameters.Clear();
            // Latest end date for the same three columns, returned as culture-formatted text like
            // ObtenerFechaIni.
            this.dc.CommandText = "SELECT MAX(fechafin) " +
                                  "FROM OcurrenciaHistoria_TEO " +
                                  "WHERE codocurrencia = " + this.Motor.CrearParam(this.dc, "CodOcurrencia", codOcurrencia) +
                                  "  AND codorigenocurrencia = " + this.Motor.CrearParam(this.dc, "CodOrigenOcurrencia", codOrigenOcurrencia) +
                                  "  AND llave = " + this.Motor.CrearParam(this.dc, "Llave", llave);
            return Convert.ToString(this.Motor.LeerEscalar(this.dc, 0));
        }

        public DataTable ValidarPeriodosDelEmpleado(decimal NumVinculacion, decimal Proceso)
        {
            dc.Parameters.Clear();
            // Periods already recorded for the link number under one process, read through the
            // shared dc command.
            dc.CommandText = @"Select Periodo from VacacionesTomadasDet_TCL
                                where NumVinculacion = " + this.Motor.CrearParam(dc, "NumVinculacion", NumVinculacion) +
                             " AND Proceso = " + this.Motor.CrearParam(dc, "Proceso", Proceso);
            // A fresh DataTable for each call, so these rows never enter the typed DataSet or
            // affect DataSource.
            DataTable vacacionesTomadas = new DataTable();
            // CargarDatos fills the given table straight from dc, without daDatos.
            Motor.CargarDatos(vacacionesTomadas, dc); // Cargar datos en la tabla;

            return vacacionesTomadas;


        }
        public bool ValidarOcurrenciaNoConfirmado(decimal dCodOcurrencia)
        {
            this.dc.Parameters.Clear();
            // Link detail rows for the occurrence whose link state code is 1 and whose start date
            // is set, newest first.
            dc.CommandText = $@"SELECT TIPOREG, OCURRENCIA FROM VINCULACIONDET_VUPP WHERE OCURRENCIA={Motor.CrearParam(this.dc, "CodOcurrencia", dCodOcurrencia)}
                                AND CodVinculacionEstado = 1 and fechaini is not null ORDER BY  Case FechaIni when null then FechaIniLiq else FechaIni end DESC";
            DataTable vniculaciones = new DataTable();
            Motor.CargarDatos(vniculaciones, dc); // Cargar datos en la tabla

            // TIPOREG of the first row, or 0 when there are no rows, which makes an empty result
            // return false.
            var ultimoRegistro = vniculaciones.AsEnumerable().Select(r => r.Field<decimal>("TIPOREG")).FirstOrDefault();

            // True only when that first row's TIPOREG is 4. The int literal converts to decimal
            // for the comparison.
            return ultimoRegistro.Equals(4);
        }
        #endregion

        public void ActualizarEstadoOcurrencia(OcurrenciaHistoria_MEO Modelo, decimal CodEstadoOcurrencia, EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia bdContexto)
        {
            // Checked under the table name OCURRENCIAHISTORIA_TEO, a different key from the
            // OcurrenciaHistoria used by the other write methods.
            this.Motor.Seguridad.Permiso("OCURRENCIAHISTORIA_TEO", "U");

            // Text built from the requested values, with the new state code. It is logged as the
            // after image.
            string datos = "NUMVINCULACION = " + Modelo.NUMVINCULACION.ToString();
            datos += "FECHAINI = " + Modelo.FECHAINI.ToString();
            datos += "CODESTADOOCURRENCIA = " + CodEstadoOcurrencia.ToString();

            OcurrenciaHistoria_MEO vinculacionBatch = null;
            // Matches on link number, start date, current state and llave taken from the model;
            // only the first matching row is updated.
            vinculacionBatch = bdContexto.OcurrenciaHistoria_MEO.Where(x => x.NUMVINCULACION == Modelo.NUMVINCULACION && x.FECHAINI == Modelo.FECHAINI && x.CODESTADOOCURRENCIA == Modelo.CODESTADOOCURRENCIA && x.LLAVE == Modelo.LLAVE).FirstOrDefault();

            //DatosConsulta
            string datosModificados = "NUMVINCULACION = " + vinculacionBatch.NUMVINCULACION;
            // Values read from the stored row before its state is changed, so they serve as the
            // before image.
            datosModificados += "FECHAINI = " + vinculacionBatch.FECHAINI;
            datosModificados += "CODESTADOOCURRENCIA = " + vinculacionBatch.CODESTADOOCURRENCIA;

            // Only the state changes. SaveChanges writes it through the caller's context, outside
            // the commands and connection this class holds.
            vinculacionBatch.CODESTADOOCURRENCIA = CodEstadoOcurrencia;
            bdContexto.SaveChanges();

            // datos goes in the after slot and datosModificados in the before slot, the same order
            // Actualizar uses.
            this.Motor.Auditoria.Pista("EO", "OCURRENCIAHISTORIA_TEO", "U", datos, datosModificados);
        }

        public OcurrenciaHistoria_MEO ObtenerModeloOcurrencia(decimal NumVinculacion, DateTime FechaIni, EvbeLio.EO.BD.Contexto.BDContextoTrasladoOcurrencia bdContexto)
        {
            // Contains is a substring test on LLAVE, so a NumVinculacion of 12 also matches a key
            // holding 312. The start date must match exactly, and null comes back when nothing
            // matches.
            OcurrenciaHistoria_MEO item = bdContexto.OcurrenciaHistoria_MEO.Where(x => x.LLAVE.Contains(NumVinculacion.ToString()) && x.FECHAINI == FechaIni).FirstOrDefault();
            return item;
        }
    }
}
