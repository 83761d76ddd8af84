/*
 * Looks up the description that belongs to a code entered for an evaluation record, and builds
 * selection lists of such records. Each public Validar method maps its code onto a table, a code
 * column, a description column and an optional extra condition. All of them end in one private
 * overload, which checks the numeric format, quotes text codes, runs a scalar query through the
 * shared Motor and throws ApplicationException when nothing is found, unless existence checking is
 * off. Each CargarLista method builds a ListasED over a table or join, sets its filter and extra
 * items, loads it and returns it as LsSel.
 */
using System;
using EvbeLio.ED.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.ED.Modelo;
using EVROLIN.HG.Proceso;

namespace EvbeLio.ED.Proceso
{
    /// <summary>
    /// Holds no state besides the Motor, so one instance can serve any number of validations and
    /// list loads; every query, quoting call and configuration read goes through that Motor.
    /// </summary>
    public class ClasesGeneralesPrc
    {
        /// <summary>
        /// Shared by every method: it quotes text values through Sql.Cadena, runs scalar queries
        /// through LeerEscalar, reads configuration entries and is handed to each ListasED it
        /// creates.
        /// </summary>
        private EVROLIN.HG.BD.Motor _motor;

        /// <summary>
        /// Stores the given Motor as it is; nothing here checks it, so a null only fails later, at
        /// the first query or list load.
        /// </summary>
        public ClasesGeneralesPrc(EVROLIN.HG.BD.Motor motor)
        {
            _motor = motor;
        }

        /// <summary>
        /// Derives table and column names from one entity name and a suffix, then delegates to the
        /// full overload. For objeto "ManualCargo" and modulo "EO" it queries MANUALCARGO from
        /// MANUALCARGO_TEO where CODMANUALCARGO matches; when nombreCampo is blank, the entity name
        /// itself ("ManualCargo") appears in error messages as MANUALCARGO.
        /// </summary>
        private string ValidarDescripcion(string objeto, string modulo, string valor, string nombreCampo = "",
            bool esNumero = true, bool validarExistencia = true, string condicionAdicional = "")
        {
            // The table name is the entity name plus "_T" plus the suffix, so "Dependencia" with
            // "EO" becomes DEPENDENCIA_TEO.
            var tabla = $"{objeto}_T{modulo}".ToUpperInvariant();
            var columnaCodigo = $"COD{objeto}".ToUpperInvariant();
            var columnaDescripcion = objeto.ToUpperInvariant();
            return ValidarDescripcion(tabla, columnaCodigo, columnaDescripcion, valor,
                string.IsNullOrWhiteSpace(nombreCampo) ? objeto : nombreCampo, esNumero, validarExistencia, condicionAdicional);
        }

        /// <summary>
        /// Performs each lookup in this class and returns the description text. With esNumero set,
        /// non-numeric input is rejected before any query runs; with validarExistencia cleared, a
        /// missing row gives back an empty or whitespace description instead of an exception.
        /// </summary>
        private string ValidarDescripcion(string tabla, string columnaCodigo, string columnaDescripcion, string valor, string nombreCampo,
            bool esNumero = true, bool validarExistencia = true, string condicionAdicional = "")
        {
            // The numeric check runs first, so a bad numeric code raises the format message and
            // never reaches the database.
            if (esNumero && !Validar.EsNumero(valor))
                throw new ApplicationException($"Se esperaba un valor númerico en el campo {nombreCampo.ToUpperInvariant()}");

            // Numeric codes go into the SQL text as typed; only they pass the numeric check, while
            // text codes are quoted below.
            var expresion = valor;
            // Text codes are passed through Sql.Cadena before being placed in the WHERE clause, as
            // they are in ValidarCargoEmpresaXManual.
            if (!esNumero)
                expresion = _motor.Sql.Cadena(valor);

            // The table, code column and description column are each uppercased as a whole,
            // aliases, joins and derived tables included; the extra condition added below is
            // appended unchanged.
            var sql = $"SELECT {columnaDescripcion.ToUpperInvariant()} FROM {tabla.ToUpperInvariant()} WHERE {columnaCodigo.ToUpperInvariant()} = {expresion}";
            // The extra condition joins the WHERE clause with AND and no added parentheses, so a
            // caller that combines alternatives with OR wraps them itself, as
            // ValidarEvaluacionProvisionales does.
            if (!String.IsNullOrWhiteSpace(condicionAdicional))
                sql += $" AND {condicionAdicional}";

            // The scalar result is turned into text, and a blank or whitespace text is taken as no
            // matching row.
            var descripcion = _motor.LeerEscalar(sql, String.Empty).ToString();
            if (validarExistencia && String.IsNullOrWhiteSpace(descripcion))
                throw new ApplicationException($"No se encuentra un registro con valor {valor} para el campo {nombreCampo.ToUpperInvariant()}");
            return descripcion;
        }

        /// <summary>
        /// Accepts a company position only if some AtributoCargoEmpresa_TEO row links it to the
        /// given manual. The correlated EXISTS relies on the alias ce given in the table argument,
        /// and both codes are quoted as text.
        /// </summary>
        public string ValidarCargoEmpresaXManual(string codManualCargo, string codCargoEmpresa, bool validarExistencia = true)
        {
            var condicionAdicional = $"EXISTS ( SELECT 1 FROM AtributoCargoEmpresa_TEO ace WHERE "
                + $"codmanualcargo = {_motor.Sql.Cadena(codManualCargo)} AND ace.codcargoempresa = ce.codcargoempresa)";
            return ValidarDescripcion("CargoEmpresa_TPP ce", "ce.codcargoempresa", "ce.cargoempresa", codCargoEmpresa, "cargo empresa",
                false, validarExistencia, condicionAdicional);
        }

        /// <summary>
        /// Uses the derived naming, so it queries MANUALCARGO_TEO and reports errors under the
        /// label "manual cargo".
        /// </summary>
        public string ValidarManualCargo(string codManualCargo, bool validarExistencia = true)
        {
            return ValidarDescripcion("ManualCargo", "EO", codManualCargo, "manual cargo", false, validarExistencia);
        }

        /// <summary>
        /// Names its table and columns directly because the view name does not follow the derived
        /// pattern; the employee code must be numeric.
        /// </summary>
        public string ValidarEmpleado(string codEmpleado, bool validarExistencia = true)
        {
            return ValidarDescripcion("Empleado_VIPP", "codempleado", "empleado", codEmpleado, "empleado", true, validarExistencia);
        }

        /// <summary>
        /// Passes an empty field name, so error messages fall back to the entity name and show
        /// DEPENDENCIA.
        /// </summary>
        public string ValidarDependencia(string codDependencia, bool validarExistencia = true)
        {
            return ValidarDescripcion("Dependencia", "EO", codDependencia, "", false, validarExistencia);
        }

        /// <summary>
        /// Accepts a dependency only if it appears as an educational establishment or as a site in
        /// some EvalEmpleadoDependencia2_VED row of the given evaluation. A non-numeric evaluation
        /// code is turned into 0 rather than raising an error, and that 0 is used in both joins.
        /// </summary>
        public string ValidarDependenciaXEvaluacion(string codDependencia, string codEvaluacion, bool validarExistencia = true)
        {
            decimal codEvaluacionL = 0;
            if (Validar.EsNumero(codEvaluacion))
                codEvaluacionL = Convert.ToDecimal(codEvaluacion);

            // Wraps the dependencies in a derived table t: the two LEFT JOINs test the dependency
            // against both roles, the WHERE keeps those matched by either, and DISTINCT keeps one
            // row per dependency even when several rows match.
            var tabla = "( SELECT DISTINCT d.coddependencia, d.dependencia FROM Dependencia_TEO d"
                + $" LEFT JOIN EvalEmpleadoDependencia2_VED eed1 ON eed1.codevaluacion = {codEvaluacionL} AND eed1.codestablecimientoeducativo = d.coddependencia"
                + $" LEFT JOIN EvalEmpleadoDependencia2_VED eed2 ON eed2.codevaluacion = {codEvaluacionL} AND eed2.codsede = d.coddependencia"
                + " WHERE eed1.coddependencia IS NOT NULL OR eed2.coddependencia IS NOT NULL ) t";
            return ValidarDescripcion(tabla, "t.coddependencia", "t.dependencia", codDependencia, "dependencia", false, validarExistencia);
        }

        /// <summary>
        /// Follows the derived naming, giving CARGOEMPRESA_TPP with columns CODCARGOEMPRESA and
        /// CARGOEMPRESA; the code is compared as quoted text.
        /// </summary>
        public string ValidarCargoEmpresa(string codCargoEmpresa, bool validarExistencia = true)
        {
            return ValidarDescripcion("CargoEmpresa", "PP", codCargoEmpresa, "", false, validarExistencia);
        }

        /// <summary>
        /// Like ValidarEvaluacion, but the evaluation must also carry class 2 and type 5, values
        /// written directly into the condition.
        /// </summary>
        public string ValidarEvaluacionDocenteAnual(string codEvaluacion, bool validarExistencia = true)
        {
            var condicionAdicional = $"codevaluacionclase = {2} AND codevaluaciontipo = {5}";
            return ValidarDescripcion("Evaluacion", "ED", codEvaluacion, "", true, validarExistencia, condicionAdicional);
        }

        /// <summary>
        /// Looks up the code in EVALUACION_TED with no filter on class or type.
        /// </summary>
        public string ValidarEvaluacion(string codEvaluacion, bool validarExistencia = true)
        {
            return ValidarDescripcion("Evaluacion", "ED", codEvaluacion, "", true, validarExistencia);
        }

        /// <summary>
        /// Adds the given class and type codes to the lookup; both decimals are written into the
        /// condition in their plain text form.
        /// </summary>
        public string ValidarEvaluacion(string codEvaluacion, decimal codEvaluacionClase, decimal codEvaluacionTipo, bool validarExistencia = true)
        {
            var condicionAdicional = $"codevaluacionclase = {codEvaluacionClase} AND codevaluaciontipo = {codEvaluacionTipo}";
            return ValidarDescripcion("Evaluacion", "ED", codEvaluacion, "", true, validarExistencia, condicionAdicional);
        }

        /// <summary>
        /// Accepts an evaluation matching either of two class and type pairs; the outer parentheses
        /// keep the OR inside the single condition that the lookup joins with AND.
        /// </summary>
        public string ValidarEvaluacionProvisionales(string codEvaluacion, decimal codEvaluacionClase, decimal codEvaluacionTipo,
            decimal codEvaluacionClase2, decimal codEvaluacionTipo2, bool validarExistencia = true)
        {
            var condicionAdicional = $"((codevaluacionclase = {codEvaluacionClase} AND codevaluaciontipo = {codEvaluacionTipo})"
                + $" OR (codevaluacionclase = {codEvaluacionClase2} AND codevaluaciontipo = {codEvaluacionTipo2}))";
            return ValidarDescripcion("Evaluacion", "ED", codEvaluacion, "", true, validarExistencia, condicionAdicional);
        }

        /// <summary>
        /// Filters only on class, so an evaluation of any type within that class is accepted.
        /// </summary>
        public string ValidarEvaluacion(string codEvaluacion, decimal codEvaluacionClase, bool validarExistencia = true)
        {
            var condicionAdicional = $"codevaluacionclase = {codEvaluacionClase}";
            return ValidarDescripcion("Evaluacion", "ED", codEvaluacion, "", true, validarExistencia, condicionAdicional);
        }

        /// <summary>
        /// Accepts an employee only if an EvaluacionEmpleado2_TED row ties them to the given
        /// evaluation with estado other than 'A'. A non-numeric evaluation code becomes 0, and the
        /// employee code itself must be numeric.
        /// </summary>
        public string ValidarEmpleadoXEvaluacion(string codEmpleado, string codEvaluacion, bool validarExistencia = true)
        {
            decimal codEvaluacionL = 0;
            if (Validar.EsNumero(codEvaluacion))
                codEvaluacionL = Convert.ToDecimal(codEvaluacion);
            var condicionAdicional = $"ee.codevaluacion = {codEvaluacionL}"
                + " AND ee.estado <> 'A'";

            return ValidarDescripcion("Empleado_VIPP e INNER JOIN EvaluacionEmpleado2_TED ee ON ee.codempleado = e.codempleado",
                "e.codempleado", "e.empleado", codEmpleado, "empleado", true, validarExistencia, condicionAdicional);
        }

        /// <summary>
        /// Same lookup as ValidarEmpleadoXEvaluacion but against EvaluacionEmpleado3_TED; the two
        /// differ only in the joined table.
        /// </summary>
        public string ValidarEmpleadoXEvaluacion3(string codEmpleado, string codEvaluacion, bool validarExistencia = true)
        {
            decimal codEvaluacionL = 0;
            if (Validar.EsNumero(codEvaluacion))
                codEvaluacionL = Convert.ToDecimal(codEvaluacion);
            var condicionAdicional = $"ee.codevaluacion = {codEvaluacionL}"
                + " AND ee.estado <> 'A'";

            return ValidarDescripcion("Empleado_VIPP e INNER JOIN EvaluacionEmpleado3_TED ee ON ee.codempleado = e.codempleado",
                "e.codempleado", "e.empleado", codEmpleado, "empleado", true, validarExistencia, condicionAdicional);
        }

        /// <summary>
        /// Named columns are needed here because the description column is "descripcion" rather
        /// than the entity name.
        /// </summary>
        public string ValidarContribucionDescripcion(string codContribucion, bool validarExistencia = true)
        {
            return ValidarDescripcion("Contribucion_TED", "codcontribucion", "descripcion", codContribucion, "contribucion", true, validarExistencia);
        }

        /// <summary>
        /// Derived naming gives EVALUACIONVALORACION_TED; the code must be numeric.
        /// </summary>
        public string ValidarEvaluacionValoracion(string codEvaluacionValoracion, bool validarExistencia = true)
        {
            return ValidarDescripcion("EvaluacionValoracion", "ED", codEvaluacionValoracion, "", true, validarExistencia);
        }

        /// <summary>
        /// Checks that a link number exists together with the given detail number. Code and
        /// description column are both numvinculacion, so on success the link number itself comes
        /// back; a non-numeric detail becomes 0.
        /// </summary>
        public string ValidarVinculacionDet(string numVinculacion, string vinculacionDet, bool validarExistencia = true)
        {
            decimal vinculacionDetL = 0;
            if (Validar.EsNumero(vinculacionDet))
                vinculacionDetL = Convert.ToDecimal(vinculacionDet);
            var condicionAdicional = $"vinculaciondet = {vinculacionDetL}";
            return ValidarDescripcion("VinculacionDet_TPP", "numvinculacion", "numvinculacion", numVinculacion, "vinculación detalle", true, validarExistencia, condicionAdicional);
        }

        /// <summary>
        /// Derived naming gives EVALUACIONMOTIVO_TED with a numeric code.
        /// </summary>
        public string ValidarEvaluacionMotivo(string codEvaluacionMotivo, bool validarExistencia = true)
        {
            return ValidarDescripcion("EvaluacionMotivo", "ED", codEvaluacionMotivo, "", true, validarExistencia);
        }

        /// <summary>
        /// Derived naming gives EVALUACIONESTADO_TED with a numeric code.
        /// </summary>
        public string ValidarEvaluacionEstado(string codEvaluacionEstado, bool validarExistencia = true)
        {
            return ValidarDescripcion("EvaluacionEstado", "ED", codEvaluacionEstado, "", true, validarExistencia);
        }

        /// <summary>
        /// Looks up the dependency in the Dependencia_VIEO view and returns its dependenciaext
        /// column instead of the plain name; the code is compared as quoted text.
        /// </summary>
        public string ValidarDependenciaExt(string codDependencia, bool validarExistencia = true)
        {
            return ValidarDescripcion("Dependencia_VIEO", "coddependencia", "dependenciaext", codDependencia, "dependencia", false, validarExistencia);
        }

        /// <summary>
        /// The fourth argument is the field name here, so errors read MOTIVO CAMBIO instead of the
        /// entity name.
        /// </summary>
        public string ValidarMotivoCambio(string codMotivoCambio, bool validarExistencia = true)
        {
            return ValidarDescripcion("MotivoCambio", "ED", codMotivoCambio, "motivo cambio", true, validarExistencia);
        }

        /// <summary>
        /// Derived naming gives ATRIBUTOGRUPO_TEO with a numeric code.
        /// </summary>
        public string ValidarAtributoGrupo(string codAtributoGrupo, bool validarExistencia = true)
        {
            return ValidarDescripcion("AtributoGrupo", "EO", codAtributoGrupo, "", true, validarExistencia);
        }

        /// <summary>
        /// Derived naming gives ATRIBUTOTIPO_TEO with a numeric code.
        /// </summary>
        public string ValidarAtributoTipo(string codAtributoTipo, bool validarExistencia = true)
        {
            return ValidarDescripcion("AtributoTipo", "EO", codAtributoTipo, "", true, validarExistencia);
        }

        /// <summary>
        /// Derived naming gives ACCIONMEJORA_TED with a numeric code.
        /// </summary>
        public string ValidarAccionMejora(string codAccionMejora, bool validarExistencia = true)
        {
            return ValidarDescripcion("AccionMejora", "ED", codAccionMejora, "", true, validarExistencia);
        }

        /// <summary>
        /// Accepts codEmpleadoPar only if it names a teammate of codEmpleado: both rows share
        /// codempleadopadre in EquipoTrabajo_TEO, both have estado 'A' and the two employees
        /// differ, so an employee cannot be their own peer.
        /// </summary>
        public string ValidarEmpleadoEquipo(decimal codEmpleado, string codEmpleadoPar, bool validarExistencia = true)
        {
            // Self-joins the team table on the shared parent, then joins the employee view to
            // obtain the peer's name.
            var tabla = "EquipoTrabajo_TEO et1 INNER JOIN EquipoTrabajo_TEO et2 ON et2.codempleadopadre = et1.codempleadopadre"
                + " INNER JOIN Empleado_VIPP e ON e.codempleado = et2.codempleado";
            var condicionAdicional = $"et1.codempleado = {codEmpleado}"
                + $" AND et1.estado = 'A' AND et2.codempleado <> et1.codempleado AND et2.estado = 'A'";
            return ValidarDescripcion(tabla, "e.codempleado", "e.empleado", codEmpleadoPar, "empleado par", true, validarExistencia, condicionAdicional);
        }

        /// <summary>
        /// Derived naming gives ATRIBUTO_TEO with a numeric code.
        /// </summary>
        public string ValidarAtributo(string codAtributo, bool validarExistencia = true)
        {
            return ValidarDescripcion("Atributo", "EO", codAtributo, "", true, validarExistencia);
        }

        /// <summary>
        /// Lists manuals with estado 'A'. As in every loader here, the filter and the three
        /// optional item flags are set before CargarDatos, and the loaded list is returned.
        /// </summary>
        public LsSel CargarListaManualCargo(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "ManualCargo_TEO", "codmanualcargo", "manualcargo");
            ls.Condicion = "estado = 'A'";
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Lists every change reason with no filter.
        /// </summary>
        public LsSel CargarListaMotivoCambio(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "MotivoCambio_TED", "codmotivocambio", "motivocambio");
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Lists only the change reasons that MotivoCambioEvaluacion_TED links to the given
        /// evaluation class and type; the code and description columns carry the mc alias because
        /// the join exposes both tables.
        /// </summary>
        public LsSel CargarListaMotivoCambio(decimal CodEvaluacionClase, decimal CodEvaluacionTipo, bool agregarItemTodo = false,
            bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "MotivoCambio_TED mc INNER JOIN MotivoCambioEvaluacion_TED mce ON mc.CODMOTIVOCAMBIO = mce.CODMOTIVOCAMBIO", "mc.codmotivocambio", "mc.motivocambio");
            ls.Condicion = $"mce.CODEVALUACIONCLASE = {CodEvaluacionClase} AND mce.CODEVALUACIONTIPO = {CodEvaluacionTipo}";
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Lists the contributions belonging to one attribute.
        /// </summary>
        public LsSel CargarListaContribucion(decimal codAtributo, bool agregarItemTodo = false, bool agregarItemSeleccionar = false,
            bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "Contribucion_TED", "codcontribucion", "contribucion");
            ls.Condicion = $"codatributo = {codAtributo}";
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Lists active evaluations of class 2 and type 5 whose esversionanterior equals
        /// configuration entry 1106, which is read on each call, falls back to "N" and is quoted as
        /// text.
        /// </summary>
        public LsSel CargarListaEvaluacionDocentesAnual(bool agregarItemTodo = false, bool agregarItemSeleccionar = false,
            bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "Evaluacion_TED e", "e.codevaluacion", "e.evaluacion");
            ls.Condicion = $"e.estado = 'A' AND e.esversionanterior = {_motor.Sql.Cadena(_motor.LeerConfiguracion(1106, "N"))}"
                + $" AND e.codevaluacionclase = {2}" // EVALUACIONDOCENTENOPROBATORIO
                + $" AND e.codevaluaciontipo = {5}"; // ANUAL
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Lists evaluations matching either of two class and type pairs read from configuration
        /// entries 6196, 6197, 9440 and 9441, excluding estado 'H'. With the fallbacks the pairs
        /// are (1, 8) and (1, 36). A configured value that is not a number makes Convert.ToDecimal
        /// throw before any query runs.
        /// </summary>
        public LsSel CargarListaEvaluacion(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "Evaluacion_TED", "codevaluacion", "evaluacion");
            decimal codEvaluacionClase = Convert.ToDecimal(_motor.LeerConfiguracion(6196, "1"));
            decimal codEvaluacionTipo = Convert.ToDecimal(_motor.LeerConfiguracion(6197, "8"));
            decimal codEvaluacionClase2 = Convert.ToDecimal(_motor.LeerConfiguracion(9440, "1"));
            decimal codEvaluacionTipo2 = Convert.ToDecimal(_motor.LeerConfiguracion(9441, "36"));
            ls.Condicion = $"((codevaluacionclase = {codEvaluacionClase} AND codevaluaciontipo = {codEvaluacionTipo})"
                    + $" OR (codevaluacionclase = {codEvaluacionClase2} AND codevaluaciontipo = {codEvaluacionTipo2}))"
                    + " AND estado <> 'H'";
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }


        /// <summary>
        /// Uses only the first configured class and type pair and keeps evaluations in which
        /// codEvaluador evaluates some EvaluacionEmpleado3_TED row whose codevaluacionestado is not
        /// 9.
        /// </summary>
        public LsSel CargarListaEvaluacion(decimal codEvaluador, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "Evaluacion_TED e", "e.codevaluacion", "e.evaluacion");
            decimal codEvaluacionClase = Convert.ToDecimal(_motor.LeerConfiguracion(6196, "1"));
            decimal codEvaluacionTipo = Convert.ToDecimal(_motor.LeerConfiguracion(6197, "8"));

            ls.Condicion = $"codevaluacionclase = {codEvaluacionClase} AND codevaluaciontipo = {codEvaluacionTipo}"
                + " AND estado <> 'H'"
                + $" AND EXISTS( SELECT 1 FROM EvaluacionEmpleado3_TED ee WHERE ee.codevaluacion = e.codevaluacion AND ee.codevaluacionestado <> 9"
                + $" AND ee.codevaluador = {codEvaluador})";
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Lists active evaluations of the second configured pair (entries 9440 and 9441, fallbacks
        /// 1 and 36) that have an EvaluacionEmpleado3_TED row with codevaluacionestado other than 9
        /// for the given person.
        /// </summary>
        public LsSel CargarListaEvaluacionTemporalesProvisionales(decimal codEmpleado, bool esEvaluador, bool agregarItemTodo = false,
            bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "Evaluacion_TED e", "e.codevaluacion", "e.evaluacion");
            // Provisionales y temporales
            decimal codEvaluacionClase2 = Convert.ToDecimal(_motor.LeerConfiguracion(9440, "1"));
            decimal codEvaluacionTipo2 = Convert.ToDecimal(_motor.LeerConfiguracion(9441, "36"));

            // The esEvaluador flag picks the column compared inside EXISTS, codevaluador when true
            // and codempleado when false; each branch also closes the EXISTS parenthesis.
            ls.Condicion = $"codevaluacionclase = {codEvaluacionClase2} AND codevaluaciontipo = {codEvaluacionTipo2}"
                + $" AND estado = 'A'"
                + $" AND EXISTS( SELECT 1 FROM EvaluacionEmpleado3_TED ee WHERE ee.codevaluacion = e.codevaluacion AND ee.codevaluacionestado <> 9 AND "
                    + (esEvaluador ? $"ee.codevaluador = {codEmpleado})" : $"ee.codempleado = {codEmpleado})");
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Lists active evaluations for an explicit class and type, bypassing configuration.
        /// </summary>
        public LsSel CargarListaEvaluacion(decimal codEvaluacionClase, decimal codEvaluacionTipo, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "Evaluacion_TED", "codevaluacion", "evaluacion");
            ls.Condicion = $"codevaluacionclase = {codEvaluacionClase} AND codevaluaciontipo = {codEvaluacionTipo} AND estado = 'A'";
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Filters on class alone and keeps evaluations whose estado is 'A' or 'R', so unlike the
        /// loaders above any type is accepted.
        /// </summary>
        public LsSel CargarListaEvaluacionRamaJudicial(decimal codEvaluacionClase, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "Evaluacion_TED", "codevaluacion", "evaluacion");
            ls.Condicion = $"codevaluacionclase = {codEvaluacionClase} AND estado IN ('A','R')";
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Lists active evaluations of the given class and type in which codEmpleado is the
        /// evaluated employee on a row whose codevaluacionestado is not 9.
        /// </summary>
        public LsSel CargarListaEvaluacionEmpleado(decimal codEvaluacionClase, decimal codEvaluacionTipo, decimal codEmpleado, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "Evaluacion_TED e", "e.codevaluacion", "e.evaluacion");
            ls.Condicion = $"e.codevaluacionclase = {codEvaluacionClase} AND e.codevaluaciontipo = {codEvaluacionTipo} AND e.estado = 'A'"
                + $" AND EXISTS ( SELECT 1 FROM EvaluacionEmpleado3_TED ee WHERE ee.codevaluacion = e.codevaluacion AND ee.codevaluacionestado <> 9 AND ee.codempleado = {codEmpleado} )";
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Keeps evaluations of the given class and type in which codEvaluador holds an active role
        /// (activo = 1) in EvaluacionEmpleadoRol_TED. The role row must match the
        /// employee-evaluation row on evaluation, employee and secuencia, and that row's
        /// codevaluacionestado must not be 9.
        /// </summary>
        public LsSel CargarListaEvaluacionEvaluador(decimal codEvaluacionClase, decimal codEvaluacionTipo, decimal codEvaluador,
            bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "Evaluacion_TED e", "e.codevaluacion", "e.evaluacion");
            ls.Condicion = $"e.codevaluacionclase = {codEvaluacionClase} AND e.codevaluaciontipo = {codEvaluacionTipo} AND e.estado = 'A'"
                + $" AND EXISTS ( SELECT 1 FROM EvaluacionEmpleado3_TED ee"
                + $" INNER JOIN EvaluacionEmpleadoRol_TED eer ON eer.codevaluacion = ee.codevaluacion AND eer.codempleado = ee.codempleado AND eer.secuencia = ee.secuencia"
                + " WHERE ee.codevaluacion = e.codevaluacion AND ee.codevaluacionestado <> 9 AND eer.activo = 1"
                + $" AND eer.codempleadorol = {codEvaluador} )";
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Despite its name, this loader filters on ee.codevaluador. It combines both configured
        /// class and type pairs, as CargarListaEvaluacion() does, with the evaluator EXISTS test
        /// used by the codEvaluador overload.
        /// </summary>
        public LsSel CargarListaEvaluacionEmpleado(decimal codEvaluador, bool agregarItemTodo = false, bool agregarItemSeleccionar = false,
            bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "Evaluacion_TED e", "e.codevaluacion", "e.evaluacion");
            decimal codEvaluacionClase = Convert.ToDecimal(_motor.LeerConfiguracion(6196, "1"));
            decimal codEvaluacionTipo = Convert.ToDecimal(_motor.LeerConfiguracion(6197, "8"));
            decimal codEvaluacionClase2 = Convert.ToDecimal(_motor.LeerConfiguracion(9440, "1"));
            decimal codEvaluacionTipo2 = Convert.ToDecimal(_motor.LeerConfiguracion(9441, "36"));

            ls.Condicion = $"((codevaluacionclase = {codEvaluacionClase} AND codevaluaciontipo = {codEvaluacionTipo})"
                + $" OR (codevaluacionclase = {codEvaluacionClase2} AND codevaluaciontipo = {codEvaluacionTipo2}))"
                + " AND estado <> 'H'"
                + $" AND EXISTS( SELECT 1 FROM EvaluacionEmpleado3_TED ee WHERE ee.codevaluacion = e.codevaluacion AND ee.codevaluacionestado <> 9"
                + $" AND ee.codevaluador = {codEvaluador})";
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Lists just the two attribute groups named by configuration entries 6191 and 6192. Each
        /// entry must pass the numeric check or the method throws, so only numeric text is placed
        /// into the IN list.
        /// </summary>
        public LsSel CargarListaAtributoGrupo(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "AtributoGrupo_TEO", "codatributogrupo", "atributogrupo");
            var atributoGrupoLab = _motor.LeerConfiguracion(6191, "");

            if (!Validar.EsNumero(atributoGrupoLab))
                throw new ApplicationException($"No se ha configurado adecuadamente el código del componente laboral");

            var atributoGrupoCom = _motor.LeerConfiguracion(6192, "");
            if (!Validar.EsNumero(atributoGrupoCom))
                throw new ApplicationException($"No se ha configurado adecuadamente el código del componente comportamental");

            ls.Condicion = $"codatributogrupo IN ({atributoGrupoLab}, {atributoGrupoCom})";
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// The join yields one row per attribute, so a type with several attributes in the group
        /// would repeat; the code-column argument carries DISTINCT to collapse those repeats.
        /// </summary>
        public LsSel CargarListaAtributoTipo(decimal codComponenteGrupo, bool agregarItemTodo = false,
            bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "AtributoTipo_TEO at INNER JOIN Atributo_TEO a ON at.codatributotipo = a.codatributotipo",
                "DISTINCT at.codatributotipo", "at.atributotipo");
            ls.Condicion = $"a.codatributogrupo = {codComponenteGrupo}";
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// With ordenada set, the list is sorted by the orden column; otherwise no sort column is
        /// assigned.
        /// </summary>
        public LsSel CargarListaAtributo(decimal codAtributoTipo, bool agregarItemTodo = false,
            bool agregarItemSeleccionar = false, bool agregarItemNinguno = false, bool ordenada = false)
        {
            var ls = new ListasED(_motor, "Atributo_TEO", "codatributo", "atributo");
            ls.Condicion = $"codatributotipo = {codAtributoTipo}";
            if (ordenada)
                ls.ColsOrden = "orden";
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Lists every evidence reason with no filter.
        /// </summary>
        public LsSel CargarListaMotivoEvidencia(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "MotivoEvidencia_TED", "codmotivoevidencia", "motivoevidencia");
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Lists every evidence type with no filter.
        /// </summary>
        public LsSel CargarListaTipoEvidencia(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "TipoEvidencia_TED", "codtipoevidencia", "tipoevidencia");
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Lists the improvement actions tied to an attribute type, as opposed to
        /// CargarListaAccionesMejora, which filters on a single attribute.
        /// </summary>
        public LsSel CargarListaAccionesMejoraAT(decimal codAtributoTipo, bool agregarItemTodo = false, 
            bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "AccionMejora_TED", "codaccionmejora", "accionmejora");
            ls.Condicion = $"codatributotipo = {codAtributoTipo}";
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Lists the improvement actions tied to one attribute.
        /// </summary>
        public LsSel CargarListaAccionesMejora(decimal codAtributo, bool agregarItemTodo = false,
            bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "AccionMejora_TED", "codaccionmejora", "accionmejora");
            ls.Condicion = $"codatributo = {codAtributo}";
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Keeps rows whose opciones column has every bit of the mask set: for a mask of 6, a row
        /// with 7 passes (7 AND 6 is 6) while a row with 4 fails (4 AND 6 is 4). A mask of 0
        /// matches every row.
        /// </summary>
        public LsSel CargarListaSeguimiento(int opciones, bool agregarItemTodo = false,
            bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "Seguimiento_TED", "codseguimiento", "seguimiento");
            ls.Condicion = $"{_motor.Sql.BitAnd2("opciones", opciones)} = {opciones}";
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Lists every follow-up type with no filter.
        /// </summary>
        public LsSel CargarListaTipoSeguimiento(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "TipoSeguimiento_TED", "codtiposeguimiento", "tiposeguimiento");
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Lists every evaluation state with no filter.
        /// </summary>
        public LsSel CargarListaEvaluacionEstado(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "EvaluacionEstado_TED", "codevaluacionestado", "evaluacionestado");
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Applies the same bitmask test as CargarListaSeguimiento to the opciones column of
        /// EvaluacionEstado_TED.
        /// </summary>
        public LsSel CargarListaEvaluacionEstado(int opciones, bool agregarItemTodo = false, bool agregarItemSeleccionar = false,
            bool agregarItemNinguno = false)
        {
            var ls = new ListasED(_motor, "EvaluacionEstado_TED", "codevaluacionestado", "evaluacionestado");
            ls.Condicion = $"{_motor.Sql.BitAnd2("opciones", opciones)} = {opciones}";
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

        /// <summary>
        /// Lists the attributes marked aplica = 1 for one evaluation, employee, secuencia and
        /// attribute type in EvaluacionGerenteAtributo_VED. GROUP BY collapses repeated rows into
        /// one per attribute, and orden is kept in the derived table so ordenada can sort by
        /// t.orden.
        /// </summary>
        public LsSel CargarListaGerenteAtributoConcertados(decimal codEvaluacion, decimal codEmpleado, decimal secuencia,
            decimal codAtributoTipo, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false, bool ordenada = false)
        {
            var tabla = "( SELECT codatributo, atributo, orden FROM EvaluacionGerenteAtributo_VED"
                + $" WHERE codevaluacion = {codEvaluacion}" + $" AND codempleado = {codEmpleado}" + $" AND secuencia = {secuencia}"
                + $" AND codatributotipo = {codAtributoTipo}" + "" + " AND aplica = 1 GROUP BY codatributo, atributo, orden ) t";

            var ls = new ListasED(_motor, tabla, "t.codatributo", "t.atributo");
            if (ordenada)
                ls.ColsOrden = "t.orden";
            ls.AgregarItemTodo = agregarItemTodo;
            ls.AgregarSeleccionar = agregarItemSeleccionar;
            ls.AgregarItemNinguno = agregarItemNinguno;
            ls.CargarDatos();
            return ls;
        }

    }

    /// <summary>
    /// Exposes LsSel's constructor with its last argument fixed to false, so the loaders above pass
    /// only the motor, the table and the two columns.
    /// </summary>
    public class ListasED : LsSel
    {
        public ListasED(Motor motor, string tabla, string codigo, string descripcion) :
            base(motor, tabla, codigo, descripcion, false)
        {
        }
    }
}
