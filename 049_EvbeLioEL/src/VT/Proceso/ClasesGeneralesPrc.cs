/*
 * Serves the travel-allowance screens through one engine object passed at construction, and keeps
 * no other state. Settings and labels are handed to the engine's readers. The methods that run SQL
 * each open and dispose their own connection and command, pass values through the engine's
 * parameter helper, and read either a scalar or a table. Validations first turn numeric input into
 * a decimal, then look up the matching description, and throw ApplicationException with the field
 * name in capitals when either step fails. Every selection list goes through one private loader,
 * which binds name/value pairs to numbered placeholders, makes sure the Codigo and Descripcion
 * columns exist, and adds optional placeholder items.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.VT.Proceso
{
    /// <summary>
    /// Settings, labels, code checks and selection lists of the travel-allowance (viáticos) screens. The lists are read from the
    /// module's tables (suffix _TVT) and the shared geography tables (PAIS_TH, DEPARTAMENTO_TH, CIUDAD_TH).
    /// </summary>
    public class ClasesGeneralesPrc
    {
        /// <summary>
        /// Every method relies on this engine. Because each query opens its own connection, calls
        /// do not depend on one another and can come in any order.
        /// </summary>
        private Motor _motor;

        public ClasesGeneralesPrc(Motor motor)
        {
            _motor = motor;
        }

        #region Configuración y etiquetas

        /// <summary>
        /// Returns the engine's text-keyed setting, or valorDefecto. The codes come from the Config
        /// constants; for example, ValidarDependenciaXTipo reads Config.IdTipoDependenciaPrincipal
        /// with "1" as its default.
        /// </summary>
        public string Configuracion(string codConfiguracion, string valorDefecto)
        {
            return _motor.LeerConfiguracion2(codConfiguracion, valorDefecto);
        }

        /// <summary>The text is kept in paragraphs of ConfiguracionTexto_TH; with no paragraph the default is given.</summary>
        public string ConfiguracionTexto(int codConfiguracionTexto, string valorDefecto)
        {
            // The using blocks dispose the command and connection even when the query throws.
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = _motor.CrearCommand(cn))
            {
                // ORDER BY PARRAFO puts the paragraphs in sequence before they are joined.
                dc.CommandText = "SELECT TEXTO FROM CONFIGURACIONTEXTO_TH WHERE CODCONFIGURACIONTEXTO = " + _motor.CrearParam(dc, "codConfiguracionTexto", codConfiguracionTexto)
                    + " ORDER BY PARRAFO";
                string texto = string.Empty;
                // Paragraphs are joined with no separator, so rows "Hola " and "mundo" give "Hola
                // mundo". A null TEXT adds an empty string, because DBNull.ToString() returns "".
                foreach (DataRow fila in _motor.CargarDatos(dc).Rows)
                    texto += fila["TEXTO"].ToString();
                // The default is returned both when no rows exist and when every paragraph is
                // empty.
                return string.IsNullOrEmpty(texto) ? valorDefecto : texto;
            }
        }

        /// <summary>
        /// Passes the label lookup to the engine with its fallback text.
        /// </summary>
        public string Etiqueta(string codEtiqueta, string valorDefecto)
        {
            return _motor.LeerEtiqueta(codEtiqueta, valorDefecto);
        }

        /// <summary>
        /// Same result as Etiqueta, which it calls directly.
        /// </summary>
        public string ObtenerEtiqueta(string codEtiqueta, string valorDefecto)
        {
            return Etiqueta(codEtiqueta, valorDefecto);
        }

        #endregion

        #region Validaciones

        /// <summary>Description of a code in tabla; ApplicationException when the code is not found.</summary>
        private string ValidarDescripcion(string tabla, string columnaCodigo, string columnaDescripcion, object valor, string nombreCampo)
        {
            // Only valor goes through CrearParam. The table and column names come from the callers
            // in this class as fixed literals.
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = _motor.CrearCommand(cn))
            {
                dc.CommandText = "SELECT " + columnaDescripcion + " FROM " + tabla + " WHERE " + columnaCodigo + " = " + _motor.CrearParam(dc, "codigo", valor);
                // string.Empty is the fallback scalar, so a missing row and an empty description
                // look the same from here on.
                string descripcion = Convert.ToString(_motor.LeerEscalar(dc, string.Empty));
                // A description of only whitespace also counts as not found. The field name is
                // capitalised, so "objeto gasto" shows as OBJETO GASTO.
                if (string.IsNullOrWhiteSpace(descripcion))
                    throw new ApplicationException(string.Format("No se encuentra un registro con valor {0} para el campo {1}", valor, nombreCampo.ToUpperInvariant()));
                return descripcion;
            }
        }

        /// <summary>
        /// Uses decimal.TryParse under the current culture. "12" gives 12, while null, "" or "abc"
        /// throw with the field name in capitals, such as EMPLEADO.
        /// </summary>
        private decimal Numero(string valor, string nombreCampo)
        {
            decimal numero;
            if (!decimal.TryParse(valor, out numero))
                throw new ApplicationException(string.Format("Se esperaba un valor númerico en el campo {0}", nombreCampo.ToUpperInvariant()));
            return numero;
        }

        public string ValidarEmpleado(string codEmpleado)
        {
            // Because the number is parsed first, "abc" fails with the numeric message before any
            // lookup takes place.
            return ValidarDescripcion("EMPLEADO_VIPP", "CODEMPLEADO", "EMPLEADO", Numero(codEmpleado, "empleado"), "empleado");
        }

        /// <summary>A dependency of the main dependency type (setting IdTipoDependenciaPrincipal).</summary>
        public string ValidarDependenciaXTipo(string codDependencia)
        {
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = _motor.CrearCommand(cn))
            {
                // The dependency type comes from the IdTipoDependenciaPrincipal setting, default
                // "1", through Convert.ToDecimal. A non-numeric setting value throws
                // FormatException before the query runs.
                dc.CommandText = "SELECT DEPENDENCIA FROM DEPENDENCIA_TEO WHERE CODDEPENDENCIA = " + _motor.CrearParam(dc, "codDependencia", codDependencia)
                    + " AND CODDEPENDENCIATIPO = " + _motor.CrearParam(dc, "codDependenciaTipo", Convert.ToDecimal(Configuracion(Config.IdTipoDependenciaPrincipal, "1")));
                string descripcion = Convert.ToString(_motor.LeerEscalar(dc, string.Empty));
                // A dependency that exists but has another type fails the same way as a missing
                // one. The message fixes the field name as DEPENDENCIA because this method does
                // not go through ValidarDescripcion.
                if (string.IsNullOrWhiteSpace(descripcion))
                    throw new ApplicationException(string.Format("No se encuentra un registro con valor {0} para el campo DEPENDENCIA", codDependencia));
                return descripcion;
            }
        }

        public string ValidarModoSolicitud(string modoSolicitud)
        {
            // The mode code is compared as text and skips Numero, so non-numeric codes are allowed
            // here.
            return ValidarDescripcion("MODOSOLICITUD_TVT", "CODMODOSOLICITUD", "MODOSOLICITUD", modoSolicitud, "modo solicitud");
        }

        public string ValidarObjetoGasto(string codObjetoGasto)
        {
            // Parsed as a number first, so a non-numeric code fails before the lookup.
            return ValidarDescripcion("OBJETOGASTO_TVT", "CODOBJETOGASTO", "OBJETOGASTO", Numero(codObjetoGasto, "objeto gasto"), "objeto gasto");
        }

        public string ValidarTipoRubro(string codigo)
        {
            // Same two steps as ValidarObjetoGasto: numeric check, then description lookup.
            return ValidarDescripcion("TIPORUBRO_TVT", "CODTIPORUBRO", "TIPORUBRO", Numero(codigo, "tipo rubro"), "tipo rubro");
        }

        /// <summary>
        /// Whether the employee may open the request: it is his own, or he is the one responsible for one of its tasks
        /// (SOLICITUDVIATICOTAREA_TVT). soloLectura also lets through whoever acted on it before.
        /// </summary>
        public bool TieneAccesoASolicitudEL(decimal codSolicitudViatico, decimal codEmpleado, bool soloLectura = false)
        {
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = _motor.CrearCommand(cn))
            {
                // Counts the request only if the employee owns it or is the responsible person of
                // one of its tasks. A task counts when its ESTADO is 'P', or in any state when
                // soloLectura is true. For example, employee 5 responsible only for a task in
                // state 'F' gets false when editing and true with soloLectura. The same employee
                // code is bound twice under two names because the SQL uses it twice.
                dc.CommandText = "SELECT COUNT(*) FROM SOLICITUDVIATICO_TVT S WHERE S.CODSOLICITUDVIATICO = " + _motor.CrearParam(dc, "codSolicitudViatico", codSolicitudViatico)
                    + " AND (S.CODEMPLEADO = " + _motor.CrearParam(dc, "codEmpleado", codEmpleado)
                    + " OR EXISTS (SELECT 1 FROM SOLICITUDVIATICOTAREA_TVT T WHERE T.CODSOLICITUDVIATICO = S.CODSOLICITUDVIATICO"
                    + " AND T.CODEMPLEADORESPONSABLE = " + _motor.CrearParam(dc, "codResponsable", codEmpleado)
                    + " AND (T.ESTADO = 'P' OR " + _motor.CrearParam(dc, "soloLectura", soloLectura ? "S" : "N") + " = 'S')))";
                // A request code that does not exist counts 0, so the result is false.
                return Convert.ToDecimal(_motor.LeerEscalar(dc, 0m)) > 0;
            }
        }

        #endregion

        #region Geografía

        /// <summary>
        /// Yields 0 when the city is not found, through the 0m fallback.
        /// </summary>
        public decimal ObtenerCodDepartamentoXCodCiudad(decimal codCiudad)
        {
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = _motor.CrearCommand(cn))
            {
                dc.CommandText = "SELECT CODDEPARTAMENTO FROM CIUDAD_TH WHERE CODCIUDAD = " + _motor.CrearParam(dc, "codCiudad", codCiudad);
                return Convert.ToDecimal(_motor.LeerEscalar(dc, 0m));
            }
        }

        /// <summary>
        /// Yields 0 when the department is not found.
        /// </summary>
        public decimal ObtenerCodPaisXCodDepartamento(decimal codDepartamento)
        {
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = _motor.CrearCommand(cn))
            {
                dc.CommandText = "SELECT CODPAIS FROM DEPARTAMENTO_TH WHERE CODDEPARTAMENTO = " + _motor.CrearParam(dc, "codDepartamento", codDepartamento);
                return Convert.ToDecimal(_motor.LeerEscalar(dc, 0m));
            }
        }

        /// <summary>Option flags of an allowance sub-type (see EnumOpcionSubTipoViatico); 0 when it has none.</summary>
        public int ObtenerOpcionesTipoViatico(decimal codigovia)
        {
            // The fallback is the int 0, so an unknown type gives 0, meaning no options. The
            // stored value is converted with Convert.ToInt32.
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = _motor.CrearCommand(cn))
            {
                dc.CommandText = "SELECT OPCIONES FROM TIPOVIATICO_TVT WHERE CODTIPOVIATICO = " + _motor.CrearParam(dc, "codTipoViatico", codigovia);
                return Convert.ToInt32(_motor.LeerEscalar(dc, 0));
            }
        }

        #endregion

        #region Listas

        /// <summary>Loads a list from a query whose values go as parameters (name, value pairs), then adds the requested items.</summary>
        private LsSel CargarLista(string sql, bool agregarItemTodo, bool agregarItemSeleccionar, bool agregarItemNinguno, params object[] parametros)
        {
            // The list is bound to the same engine, and the query rows go into its DataSource.
            LsSel ls = new LsSel(_motor);
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = EvbeLio.TR.Proceso.TramiteBasePrc.Comando(_motor, cn, sql, parametros))
                _motor.CargarDatos(ls.DataSource, dc);
            // If the load left the table without columns, Codigo and Descripcion are created here
            // so that the placeholder items and the screens still find them.
            if (ls.DataSource.Columns.Count == 0)
            {
                ls.DataSource.Columns.Add("Codigo", typeof(string));
                ls.DataSource.Columns.Add("Descripcion");
            }
            if (agregarItemNinguno) ls.AgregarItem(DBNull.Value, "(ninguno)", 0);
            if (agregarItemTodo) ls.AgregarItem(DBNull.Value, "(todo)", 0);
            if (agregarItemSeleccionar) ls.AgregarItem(DBNull.Value, "(seleccionar)", 0);
            return ls;
        }

        public LsSel CargarListaPais(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            // ORDER BY 2 sorts by the description column.
            return CargarLista("SELECT CODPAIS Codigo, PAIS Descripcion FROM PAIS_TH ORDER BY 2", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public LsSel CargarListaDepartamento(decimal codPais, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            // The departments of one country, with codPais bound to {0}. An unknown country gives
            // only the placeholder items.
            return CargarLista("SELECT CODDEPARTAMENTO Codigo, DEPARTAMENTO Descripcion FROM DEPARTAMENTO_TH WHERE CODPAIS = {0} ORDER BY 2",
                agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno, "codPais", codPais);
        }

        /// <summary>
        /// The cities of one department, with codDepartamento bound to {0}.
        /// </summary>
        public LsSel CargarListaCiudad(decimal codDepartamento, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            return CargarLista("SELECT CODCIUDAD Codigo, CIUDAD Descripcion FROM CIUDAD_TH WHERE CODDEPARTAMENTO = {0} ORDER BY 2",
                agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno, "codDepartamento", codDepartamento);
        }

        public LsSel CargarListaDocumento(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            return CargarLista("SELECT CODDOCUMENTO Codigo, DOCUMENTO Descripcion FROM DOCUMENTO_TVT ORDER BY 2", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public LsSel CargarListaGasto(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            return CargarLista("SELECT CODGASTO Codigo, GASTO Descripcion FROM GASTO_TVT ORDER BY 2", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        /// <summary>The expenses already assigned to a request.</summary>
        public LsSel CargarListaViaticoGasto(decimal codSolicitudViatico, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            // The inner join keeps only expenses linked to this request, so a request with none
            // gives only the requested placeholder items.
            return CargarLista("SELECT G.CODGASTO Codigo, G.GASTO Descripcion FROM SOLICITUDVIATICOGASTO_TVT SG INNER JOIN GASTO_TVT G ON G.CODGASTO = SG.CODGASTO"
                + " WHERE SG.CODSOLICITUDVIATICO = {0} ORDER BY 2", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno, "codSolicitudViatico", codSolicitudViatico);
        }

        public LsSel CargarListaMotivoRechazo(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            return CargarLista("SELECT CODMOTIVORECHAZO Codigo, MOTIVORECHAZO Descripcion FROM MOTIVORECHAZO_TVT ORDER BY 2", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public LsSel CargarListaObjetoGasto(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            return CargarLista("SELECT CODOBJETOGASTO Codigo, OBJETOGASTO Descripcion FROM OBJETOGASTO_TVT ORDER BY 2", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public LsSel CargarListaProcesoTarea(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            return CargarLista("SELECT CODPROCESOTAREA Codigo, PROCESOTAREA Descripcion FROM PROCESOTAREA_TVT ORDER BY 2", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public LsSel CargarListaTipoRubro(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            return CargarLista("SELECT CODTIPORUBRO Codigo, TIPORUBRO Descripcion FROM TIPORUBRO_TVT ORDER BY 2", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        /// <summary>The allowance types (those with no parent type).</summary>
        public LsSel CargarListaTipoViatico(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            // Together with CargarListaSubTipoViatico this forms two levels: parents here, their
            // children selected by CODTIPOVIATICOPADRE there.
            return CargarLista("SELECT CODTIPOVIATICO Codigo, TIPOVIATICO Descripcion FROM TIPOVIATICO_TVT WHERE CODTIPOVIATICOPADRE IS NULL ORDER BY 2",
                agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        /// <summary>The sub-types of an allowance type.</summary>
        public LsSel CargarListaSubTipoViatico(decimal codTipoViatico, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            // Only the direct children of codTipoViatico are listed.
            return CargarLista("SELECT CODTIPOVIATICO Codigo, TIPOVIATICO Descripcion FROM TIPOVIATICO_TVT WHERE CODTIPOVIATICOPADRE = {0} ORDER BY 2",
                agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno, "codTipoViatico", codTipoViatico);
        }

        /// <summary>Request modes; excluir is a list of quoted mode codes left out (for instance "'N'"), written as given.</summary>
        public LsSel CargarModoSolicitud(string excluir = "", bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            // Every mode is loaded first; the exclusions are removed from the loaded table
            // afterwards.
            string sql = "SELECT CODMODOSOLICITUD Codigo, MODOSOLICITUD Descripcion FROM MODOSOLICITUD_TVT";
            LsSel ls = CargarLista(sql + " ORDER BY 2", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            // An empty excluir splits into a single empty piece, which is skipped, so nothing is
            // removed.
            foreach (string codigo in excluir.Split(','))
            {
                // Spaces and single quotes are trimmed, so "'N', 'X'" yields N and X.
                string valor = codigo.Trim().Trim('\'');
                if (valor.Length == 0) continue;
                // Quotes are doubled for the DataTable filter. Select returns an array, so
                // removing rows while looping over it is allowed. Placeholder items have a DBNull
                // code and never match.
                foreach (DataRow fila in ls.DataSource.Select("Codigo = '" + valor.Replace("'", "''") + "'"))
                    ls.DataSource.Rows.Remove(fila);
            }
            return ls;
        }

        #endregion
    }
}
