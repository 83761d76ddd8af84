/*
 * Serves as a catalogue facade for a payroll and pension domain: it builds dropdown lists from
 * lookup tables, resolves codes to descriptions and validates user-entered codes against those
 * tables, raising ApplicationException when input is rejected. Lists are built by creating a
 * ListasPP over a table, a code column and a description column, optionally setting Condicion, and
 * handing it to ConfigurarLista or ConfigurarListaConCondicion, which set the extra-item flags and
 * call CargarDatos. Validations funnel through the ValidarDescripcion overloads, which check and
 * format the value before asking the ClasesGeneralesBD helper for the description. Several lookups
 * bypass that helper and query the inherited Motor directly. The helper is created in the
 * constructor and released in Dispose, so instance methods that use it must run between the two.
 */
using EvbeLio.PP.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System;

namespace EvbeLio.PP.Proceso {
    /// <summary>
    /// Inherits the database engine (Motor) from BasePrc, and every instance query and list in this
    /// class runs through it.
    /// </summary>
    public class ClasesGeneralesPrc : EVROLIN.HG.Proceso.BasePrc {
        /// <summary>
        /// Data-access helper for the description and validation lookups. It is built over the same
        /// Motor in the constructor and disposed and cleared in Dispose, so any call that reaches
        /// it after disposal fails on a null reference.
        /// </summary>
        private ClasesGeneralesBD bdClasesGenerales;

        /// <summary>
        /// The same engine goes to the base class, which exposes it as Motor, and to the helper, so
        /// list loading, direct scalar reads and helper queries all use one engine.
        /// </summary>
        public ClasesGeneralesPrc(EVROLIN.HG.BD.Motor MotorBD)
            : base(MotorBD) {
            bdClasesGenerales = new ClasesGeneralesBD(MotorBD);
        }

        /// <summary>
        /// The helper is disposed only on the managed path (disposing true), but the reference is
        /// cleared on both paths. The helper is released before base.Dispose runs.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing)
                bdClasesGenerales.Dispose();

            bdClasesGenerales = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Consulta la descripción de la dependencia sin importar su estado actual
        /// </summary>
        /// <param name="CodDependencia">Código de la dependencia</param>
        /// <returns>Descripción de la dependencia</returns>
        public string DarNombreDependenciaSinImportarEstadoActual(string CodDependencia) {
            // Only the exact empty string is rejected here. Whitespace-only codes go on to the
            // query, unlike DescripcionDependencia, which uses IsNullOrWhiteSpace.
            if (CodDependencia.Equals(""))
                throw new ApplicationException("El codigo de la dependencia no puede ser vacio");

            return bdClasesGenerales.DarNombreDependenciaSinImportarEstadoActual(CodDependencia);
        }

        /// <summary>
        /// Each list is a ListasPP over a table, a code column and a text column. ConfigurarLista
        /// leaves Condicion unset, so the whole table is loaded, plus whichever extra items the
        /// three flags request.
        /// </summary>
        public EVROLIN.HG.BD.LsSel CargarListaEstadoCertificacion(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "EstadoCertificacion_TPP", "codestadocertificacion", "estadocertificacion");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaEstadoInternoCertificacion(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "EstadoInternoCertificacion_TPP", "codestadointerno", "estadointerno");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaAreas(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "AREAESCALAMIENTO_TH", "codareaesc", "area");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        /// <summary>
        /// The decimal is interpolated straight into the filter, for example codSubArea 7 gives
        /// "CODSUBAREAESC = 7". ConfigurarListaConCondicion then writes that string to Condicion
        /// before loading.
        /// </summary>
        public EVROLIN.HG.BD.LsSel CargarListaMotivosEscalamiento(decimal codSubArea, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "MOTIVOESCALAMIENTO_TH", "CODMOTIVOESC", "MOTIVOESCALAMIENTO");
            var condicion = $"CODSUBAREAESC = {codSubArea}";
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        /// <summary>
        /// Same shape as the escalation-reason list: codOpcion 2 yields the filter "OPCIONES = 2",
        /// an equality test on the column, not a bit test.
        /// </summary>
        public EVROLIN.HG.BD.LsSel CargarListaTipoHoraPorOpcion(decimal codOpcion, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "TIPOBOLSAHORAEXTRA_TPP", "CODTIPOHORA", "TIPOHORA");
            var condicion = $"OPCIONES = {codOpcion}";
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        /// <summary>
        /// Rejects null and whitespace before the lookup, so a blank code never reaches the query.
        /// </summary>
        public string DescripcionDependencia(string CodDependencia) {
            var descripcion = "";

            if (string.IsNullOrWhiteSpace(CodDependencia))
                throw new ApplicationException("El codigo de la dependencia no puede ser vacio");

            // The code is text, so it is quoted with Motor.Sql.Cadena before it becomes part of
            // the lookup. The trailing "" means no additional condition.
            descripcion = bdClasesGenerales.ObtenerDescripcion("Dependencia_TEO", "CodDependencia", Motor.Sql.Cadena(CodDependencia), "DEPENDENCIA", "");

            return descripcion;
        }

        /// <summary>
        /// Passes the raw code to the helper with no blank check and no quoting in this class.
        /// </summary>
        public bool ExisteDependencia(string CodDependencia) {
            return this.bdClasesGenerales.ValidarDependencia(CodDependencia);
        }

        /// <summary>
        /// Static, so callers without an instance can use it. It opens its own helper over the
        /// given Motor and disposes it through using. An empty or non-numeric code skips the query
        /// and returns "".
        /// </summary>
        public static String ValidaEmpleado(string CodEmpleado, EVROLIN.HG.BD.Motor Motor) {
            String empleado = "";

            if (CodEmpleado != "" && EVROLIN.HG.Comun.Validar.EsNumero(CodEmpleado)) {
                using(ClasesGeneralesBD bdClasesGenerales = new ClasesGeneralesBD(Motor))  
                  empleado = bdClasesGenerales.ValidaEmpleado(decimal.Parse(CodEmpleado));
            }

            return empleado;
        }

        /// <summary>
        /// Derives table and column names from one base name. For example objeto "Banco" with
        /// sufijo "TH" gives table Banco_TH, code column CodBanco and description column Banco. The
        /// call then continues through the explicit-name overload.
        /// </summary>
        public string ValidarDescripcion(string objeto, string valor, bool esNumero, string descripcionMensaje, string sufijo = "TPP", string condicionAdicional = "", bool validarExistencia = true) {
            var tabla = $"{objeto}_{sufijo}";
            var campoCodigo = $"Cod{objeto}";
            var campoDescripcion = objeto;

            return ValidarDescripcion(tabla, campoCodigo, valor, campoDescripcion, esNumero, descripcionMensaje, condicionAdicional, validarExistencia);
        }

        /// <summary>
        /// The shared validation pipeline. It rejects a missing value, quotes text codes, requires
        /// numeric codes to be numeric, looks the code up, and when validarExistencia is true it
        /// treats an empty description as "not found".
        /// </summary>
        public string ValidarDescripcion(string tabla, string campoCodigo, string valor, string campoDescripcion, bool esNumero, string descripcionMensaje, string condicionAdicional = "", bool validarExistencia = true) {
            // IsNullOrEmpty lets a whitespace-only value through. For a numeric code that value
            // then fails the EsNumero check. For a text code it is quoted and looked up.
            if (string.IsNullOrEmpty(valor))
                throw new System.ApplicationException($"El código de {descripcionMensaje} es obligatorio");

            // Text codes are quoted here, before the lookup. Any later error message therefore
            // shows the quoted form of the value.
            if (!esNumero)
                valor = Motor.Sql.Cadena(valor);

            // Numbers are not quoted. This check keeps an unquoted non-numeric value from reaching
            // the query text.
            if (esNumero && !EVROLIN.HG.Comun.Validar.EsNumero(valor))
                throw new System.ApplicationException($"El código de {descripcionMensaje} debe ser numerico. Valor actual: {valor}");

            var resultadoValidacion = bdClasesGenerales.ObtenerDescripcion(tabla, campoCodigo, valor, campoDescripcion, condicionAdicional);
            
            // With validarExistencia false, a missing row simply returns whatever the helper
            // produced, so callers must handle an empty result themselves.
            if (validarExistencia && string.IsNullOrEmpty(resultadoValidacion))
                throw new System.ApplicationException($"No existe un registro de {descripcionMensaje} con ese código. Valor actual: {valor}");

            return resultadoValidacion;
        }

        /// <summary>
        /// Applies the same input checks as ValidarDescripcion, but returns the helper's decimal?
        /// result unchanged, with no existence check in this method.
        /// </summary>
        public decimal? ValidarDescripcionMasivo(string tabla, string campoCodigo, string valor, string campoDescripcion, bool esNumero, string descripcionMensaje, string condicionAdicional = "", bool validarExistencia = true) {
            if (string.IsNullOrEmpty(valor))
                throw new System.ApplicationException($"El código de {descripcionMensaje} es obligatorio");

            if (!esNumero)
                valor = Motor.Sql.Cadena(valor);

            if (esNumero && !EVROLIN.HG.Comun.Validar.EsNumero(valor))
                throw new System.ApplicationException($"El código de {descripcionMensaje} debe ser numerico. Valor actual: {valor}");

            var resultadoValidacion = bdClasesGenerales.ObtenerDescripcionMasivo(tabla, campoCodigo, valor, campoDescripcion, condicionAdicional);

            return resultadoValidacion;
        }

        /// <summary>
        /// Uses the naming convention with suffix "VIPP", which gives table Empleado_VIPP, column
        /// CodEmpleado and description column Empleado. The code must be numeric.
        /// </summary>
        public string ValidarEmpleado(string valor, bool validarExistencia = true) {
            return ValidarDescripcion("Empleado", valor, true, "empleado", "VIPP", "", validarExistencia);
        }

        /// <summary>
        /// Unlike ValidarEmpleado, this one defaults to not requiring the bank to exist, so an
        /// unknown code returns an empty result instead of throwing.
        /// </summary>
        public string ValidarBanco(string valor, bool validarExistencia = false) {
            return ValidarDescripcion("Banco", valor, true, "banco", "TH", "", validarExistencia);
        }

        /// <summary>
        /// With no explicit flag, validarExistencia keeps its default of true, so an unknown city
        /// code throws.
        /// </summary>
        public string ValidarCiudad(string valor) {
            return ValidarDescripcion("Ciudad", valor, true, "ciudad", "TH");
        }

        /// <summary>
        /// Text code quoted by the pipeline, using the default "TPP" suffix: table CuentaTipo_TPP,
        /// column CodCuentaTipo.
        /// </summary>
        public string ValidarCuentaTipo(string valor) {
            return ValidarDescripcion("CuentaTipo", valor, false, "cuenta tipo");
        }

        public string ValidarFondoTipo(string valor) {
            return ValidarDescripcion("FondoTipo", valor, false, "fondo tipo");
        }

        /// <summary>
        /// Restricts third parties to type 'F' that are linked to the given fund type in
        /// FondoXTipo_TPP. For example codFondoTipo 3 adds the filter "ft.codfondotipo = 3" inside
        /// the EXISTS.
        /// </summary>
        public string ValidarFondo(string valor, decimal codFondoTipo) {
            var condicionAdicional = $"t.tipo = 'F' AND EXISTS ( SELECT 1 FROM FondoXTipo_TPP ft WHERE ft.codtercero = t.codtercero AND ft.codfondotipo = {codFondoTipo} )";

            // The table argument carries the alias "t", so the code column, the description column
            // and the extra condition must all use the "t." prefix to refer to it.
            return ValidarDescripcion("Terceros_TCL t", "t.codtercero", valor, "t.tercero", true,
                "fondo", condicionAdicional);
        }

        public string ValidarInfoAdicionalTipo(string valor) {
            return ValidarDescripcion("InfoAdicionalTipo", valor, false, "información adicional tipo");
        }

        /// <summary>
        /// The code column also serves as the description column, so a found row returns the code
        /// itself, and a missing one throws.
        /// </summary>
        public string ValidarTipoCotizante(string valor) {
            return ValidarDescripcion("TipoCotizante_TH", "codtipocotizante", valor, "codtipocotizante", true, "tipo cotizante");
        }

        public string ValidarSubTipoCotizante(string valor) {
            return ValidarDescripcion("SubTipoCotizante_TH", "codsubtipocotizante", valor, "codsubtipocotizante", true, "subtipo cotizante");
        }

        public string ValidarDepuracionProceso(string valor) {
            return ValidarDescripcion("DepuracionProceso_TPP", "coddepuracionproceso", valor, "depuracionproceso", false, "proceso de depuración");
        }

        /// <summary>
        /// Same lookup as the one-argument overload, narrowed to one process type, for example
        /// codTipoProceso 2 gives "codtipoproceso = 2".
        /// </summary>
        public string ValidarDepuracionProceso(string valor, decimal codTipoProceso) {
            var condicionAdicional = $"codtipoproceso = {codTipoProceso}";
            return ValidarDescripcion("DepuracionProceso_TPP", "coddepuracionproceso", valor, "depuracionproceso", false, "proceso de depuración", condicionAdicional);
        }

        public string ValidarDependenciaSimple(string valor) {
            return ValidarDescripcion("Dependencia_TEO", "coddependencia", valor, "dependencia", false, "dependencia");
        }

        /// <summary>
        /// Reads the view Dependencia_VIEO and returns its dependenciaext column, whereas
        /// ValidarDependenciaSimple reads Dependencia_TEO.
        /// </summary>
        public string ValidarDependencia(string valor) {
            return ValidarDescripcion("Dependencia_VIEO", "coddependencia", valor, "dependenciaext", false, "dependencia");
        }

        public string ValidarDependencia(string valor, string codDepuracionProceso) {
            // The process code is text, so it is quoted with Sql.Cadena before it goes into the
            // extra condition.
            var condicionAdicional = "coddepuracionproceso = " + Motor.Sql.Cadena(codDepuracionProceso);
            return ValidarDescripcion("DepuracionDependenciasEL_VPP", "coddependencia", valor, "dependencia", false, "dependencia", condicionAdicional);
        }

        public string ValidarDepartamento(string codPais, string codDepartamento) {
            // A blank or non-numeric country code is replaced with -1, so the condition stays a
            // complete numeric comparison. For example codPais "" gives "CODPAIS = -1", and "57"
            // gives "CODPAIS = 57".
            var condicionAdicional = "CODPAIS = " + (!string.IsNullOrWhiteSpace(codPais) && EVROLIN.HG.Comun.Validar.EsNumero(codPais) ? codPais : "-1");
            return ValidarDescripcion("DEPARTAMENTO_TH", "CODDEPARTAMENTO", codDepartamento, "DEPARTAMENTO", true, "departamento", condicionAdicional);
        }

        public string ValidarCiudadExt(string codCiudad) {
            return ValidarDescripcion("CIUDAD_VPP", "CODCIUDAD", codCiudad, "CIUDADEXT", true, "CIUDAD");
        }

        /// <summary>
        /// The NIT is checked as a number and matched against the NIT column, and the certifier's
        /// NOMBRE is returned.
        /// </summary>
        public string ValidarCertificadoraCetil(string nitCertificadora) {
            return ValidarDescripcion("CETIL_CERTIFICADORAS", "NIT", nitCertificadora, "NOMBRE", true, "NOMBRE");
        }

        public string ValidarEmpleadorCetil(string nitEmpleador) {
            return ValidarDescripcion("CETIL_EMPLEADORES", "NIT", nitEmpleador, "NOMBRE", true, "NOMBRE");
        }

        public string ValidarCiudadColombiaExt(string codCiudad) {
            return ValidarDescripcion("CIUDADCOLOMBIA_VPP", "CODCIUDAD", codCiudad, "CIUDADEXT", true, "CIUDAD");
        }

        public string ValidarEntidadFinanciera(string codEntidad) {
            return ValidarDescripcion("BANCO_TH", "CODBANCO", codEntidad, "BANCO", true, "banco");
        }

        /// <summary>
        /// Matches the document number in AFILIADO_VFM, limited to rows where CODTIPOAFILIADO is 1.
        /// </summary>
        public string ValidarAfiliado(string codAfiliado) {
            return ValidarDescripcion("AFILIADO_VFM", "NUMERODOCUMENTO", codAfiliado, "NOMBRECOMPLETO", true, "Afiliado", "CODTIPOAFILIADO = 1");
        }

        public string ValidarJuzgado(string codJuzgado) {
            // Only third parties flagged ESJUZGADO = 'S' count, so a third-party code without that
            // flag is reported as not existing.
            var condicionAdicional = "ESJUZGADO = 'S'";
            return ValidarDescripcion("TERCEROS_TCL", "CODTERCERO", codJuzgado, "TERCERO", true, "Juzgado", condicionAdicional);
        }

        /// <summary>
        /// A call with two strings binds to the (codPais, codDepartamento) overload. A call with
        /// one string, or with a string and a bool, binds here. This overload uses the convention
        /// form (DEPARTAMENTO_TH, CodDEPARTAMENTO) and does not require the row to exist by
        /// default.
        /// </summary>
        public string ValidarDepartamento(string codDepartamento, bool validarExistencia = false) {
            return ValidarDescripcion("DEPARTAMENTO", codDepartamento, esNumero: true, "departamento", "TH", "", validarExistencia);
        }

        /// <summary>
        /// The user name is text and is quoted. The description comes from DESCRIPCIONUSUARIO.
        /// </summary>
        public string ValidarUsuario(string valor, bool validarExistencia = false) {
            return ValidarDescripcion("USUARIO_TH", "USUARIO", valor, "DESCRIPCIONUSUARIO", esNumero: false, "usuario", "", validarExistencia);
        }

        public string ValidarEntidadSaludPensionado(string valor, bool validarExistencia = false) {
            return ValidarDescripcion("ENTIDADSALUDPENSIONADO_TPP", "CODENTIDADSALUDPENSIONADO", valor, "UT", esNumero: false, "usuario", "", validarExistencia);
        }

        public decimal? ValidarEntidadSaludPensionadoMasivo(string valor, bool validarExistencia = false) {
            // Reverse lookup: given a NIT in NITUT, it returns the internal
            // CODENTIDADSALUDPENSIONADO as a decimal?.
            return ValidarDescripcionMasivo("ENTIDADSALUDPENSIONADO_TPP", "NITUT", valor, "CODENTIDADSALUDPENSIONADO", esNumero: false, "usuario", "", validarExistencia:false);
        }

        public decimal? ValidarDiagnosticoPensionadoMasivo(string valor, bool validarExistencia = false) {
            // Reverse lookup from the external CODIGO to the internal CODDIAGNOSTICOPENSIONADO.
            return ValidarDescripcionMasivo("DIAGNOSTICOPENSIONADO_VPP", "CODIGO", valor, "CODDIAGNOSTICOPENSIONADO", esNumero: false, "usuario", "", validarExistencia: false);
        }

        public string ValidarDiagnosticoPensionado(string valor, bool validarExistencia = false) {
            // Forward direction of the same view: the internal code in, CODIGODIAGNOSTICO out.
            return ValidarDescripcion("DIAGNOSTICOPENSIONADO_VPP", "CODDIAGNOSTICOPENSIONADO", valor, "CODIGODIAGNOSTICO", esNumero: false, "usuario", "", validarExistencia);
        }

        public decimal ObtenerCodEmpleado(decimal numVinculacion) {
            // The number is appended to the SQL with ToString, and the scalar read is converted to
            // decimal.
            return Convert.ToDecimal(this.Motor.LeerEscalar("SELECT codempleado FROM Vinculacion_TPP WHERE numvinculacion = " + numVinculacion.ToString(), 0));
        }

        public string ObtenerEmpleado(decimal CodEmpleado) {
            // Reads the employee name from EMPLEADO_VIPP for the given code, converting the scalar
            // read to string.
            return Convert.ToString(this.Motor.LeerEscalar("SELECT EMPLEADO FROM EMPLEADO_VIPP WHERE CODEMPLEADO = " + CodEmpleado.ToString(), ""));
        }
        public EVROLIN.HG.BD.LsSel CargarListaRegimenPensiones(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "RegimenPensiones_TPP", "codregimenpensiones", "regimenpensiones");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }
        /// <summary>
        /// Differs from CargarListaRegimenPensiones: it uses table RegimenPension_TPP and takes its
        /// text from the "descripcion" column.
        /// </summary>
        public EVROLIN.HG.BD.LsSel CargarListaRegimenPension(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "RegimenPension_TPP", "codregimenpension", "descripcion");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaRegimenCesantia(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "RegimenCesantia_TPP", "codregimencesantia", "descripcion");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaSituadoFiscal(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "SituadoFiscal_TPP", "codsituadofiscal", "situadofiscal");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaTipoVinculacion(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "VinculacionTipo_TPP", "codvinculaciontipo", "vinculaciontipo");

            // Only when configuration 6424 reads "S" (default "N") is the list narrowed. The
            // filter's code list comes from the alias table entry VINCTIPOCONF with input "S".
            if (this.Motor.LeerConfiguracion(6424, "N") == "S") {
                var config = this.Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + this.Motor.Sql.Cadena("VINCTIPOCONF") + " AND CODENTRADA = " + this.Motor.Sql.Cadena("S"), "").ToString(); ;
                // CODSALIDA is used verbatim as the IN list, for example "1,3" gives
                // "CODVINCULACIONTIPO IN (1,3)". An empty value leaves the list unfiltered.
                // ConfigurarLista does not touch Condicion, so this filter survives loading.
                if (!string.IsNullOrEmpty(config))
                    lista.Condicion = "CODVINCULACIONTIPO IN (" + config + ")";
            }

            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaNormaVinculacion(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "NormaVinculacion_TPP", "codnormavinculacion", "normavinculacion");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaRegimenCesantiasFMG(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "REGIMENCESANTIASFG_TPP", "CODREGIMENCESANTIASFG", "REGIMENCESANTIASFG");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaVinculacion(decimal codEmpleado, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            // The object initializer sets the employee filter before loading, and ConfigurarLista
            // keeps it, so only that employee's vinculaciones are listed.
            var lista = new ListasPP(Motor, "Vinculacion_VIPP", "numvinculacion", "vinculacion") {
                Condicion = "codempleado = " + codEmpleado.ToString()
            };
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaDepuracionTipo(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "DepuracionTipoProceso_TPP", "codtipoproceso", "tipoproceso");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaDepuracionEstado(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "DepuracionEstado_TPP", "coddepuracionestado", "depuracionestado");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaDepuracionEstadoEmpleado(int opciones, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "DepuracionEstadoEmp_TPP", "coddepuracionestadoemp", "depuracionestadoemp");
            // Bit-mask filter: a row passes only if all the bits of opciones are set in its
            // opciones column. For example opciones 6 accepts stored values 6 and 7 but rejects 2.
            lista.Condicion = string.Format("{0} = {1}", Motor.Sql.BitAnd2("opciones", opciones), opciones);
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        /// <summary>
        /// An int argument selects the bit-mask overload above, while a decimal argument selects
        /// this one, which matches exactly one state code through IN. For example 3 gives the bit
        /// test, and 3m gives "IN (3)".
        /// </summary>
        public EVROLIN.HG.BD.LsSel CargarListaDepuracionEstadoEmpleado(decimal estados, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "DepuracionEstadoEmp_TPP", "coddepuracionestadoemp", "depuracionestadoemp");
            lista.Condicion = string.Format("coddepuracionestadoemp IN ({0})", estados);
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaDepuracionEstadoMotivo(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "DepuracionEstadoMotivo_TPP", "coddepuracionestadomotivo", "depuracionestadomotivo");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaParentesco(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "Parentesco_TPP", "CODPARENTESCO", "PARENTESCO");
            // A fixed set of relationship codes is listed, and ConfigurarLista keeps this
            // condition.
            lista.Condicion = "CODPARENTESCO IN (1,2,3,4,5,6,11,12)";
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        /// <summary>
        /// The caller's condition is written to Condicion unchanged, on table PARENTESCO_TPP.
        /// </summary>
        public EVROLIN.HG.BD.LsSel CargarListaParentescoCondicion(string condicion = "", bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "PARENTESCO_TPP", "CODPARENTESCO", "PARENTESCO");
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaTipoDocumento(string condicion = "", bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "TipoDocumento_TPP", "CodTipoDocumento", "TipoDocumento");
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaEstadoRepresentante(string condicion = "", bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "EstadoRepresentante_TPP", "CodEstadoRepresentante", "EstadoRepresentante");
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaTipoCuenta(string condicion = "", bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "CUENTATIPO_TPP", "CODCUENTATIPO", "CUENTATIPO");
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaEstadoCuentaBancaria(string condicion = "", bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "ESTADOCUENTABANCARIA_TPP", "CODESTADOCUENTABANCARIA", "ESTADOCUENTABANCARIA");
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaEstadoCivil(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "EstadoCivil_TPP", "CodEstadoCivil", "EstadoCivil");
            // Code 0 is excluded from the civil-status list.
            lista.Condicion = "CODESTADOCIVIL <> 0";
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaGenero(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "Genero_TPP", "CodGeneroEmpleado", "GeneroEmpleado");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaSexo(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "Sexo_TPP", "CodSexo", "Sexo");
            // Only the two text codes 'F' and 'M' are listed.
            lista.Condicion = "CODSEXO IN('F','M')";
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaDireccionNomenclatura(string condicion, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "DireccionNomenclatura_TH", "CodNomenclatura", "Nomenclatura");
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaTipoDiscapacidad(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "TIPODISCAPACIDAD_TPP", "CODTIPODISCAPACIDAD", "TIPODISCAPACIDAD");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaGradoDiscapacidad(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "GRADODISCAPACIDAD_TPP", "CODGRADODISCAPACIDAD", "GRADODISCAPACIDAD");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaGrupoSanguineo(string condicion = "", bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "GrupoSanguineo_TPP", "CodGrupoSanguineo", "GrupoSanguineo");
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaTipoAfiliado(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false,
            bool esTipoPadreCotizante = false
            ) {
            var lista = new ListasPP(Motor, "TIPOAFILIADO_TFM", "CODTIPOAFILIADO", "TIPOAFILIADO");
            // esTipoPadreCotizante true lists codes 2 and 3, and false lists only code 2.
            string condicion = esTipoPadreCotizante ? "CODTIPOAFILIADO in (2,3)" : "CODTIPOAFILIADO in (2)";
            return ConfigurarListaConCondicion(condicion,lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaFamiliar(decimal codEmpleado, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            // Lists the employee's relatives, using CONSECUTIVO as the value and nombrecompleto as
            // the text, filtered by CODEMPLEADO.
            var lista = new ListasPP(Motor, "familiar_vipp", "CONSECUTIVO", "nombrecompleto");
            var condicion = $"CODEMPLEADO = {codEmpleado}";
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaTipoFallo(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "TIPOFALLO_TFM", "CODTIPOFALLO", "TIPOFALLO");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarMotivoRetiroLista(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false, bool? esFechaEfectivaRetiroActual = null) {
            var lista = new ListasPP(Motor, "MOTIVORETIROBENEFICIARIO_TFM", "CODMOTIVORETIROBENEFICIARIO", "MOTIVORETIROBENEFICIARIO");
            var condicion = "";

            // With a null flag the condition stays "", and true or false filters
            // ESFECHAEFECTIVARETIROACTUAL to 'S' or 'N'.
            if (esFechaEfectivaRetiroActual.HasValue) {
                condicion = "ESFECHAEFECTIVARETIROACTUAL = " + (esFechaEfectivaRetiroActual.Value ? "'S'" : "'N'");
            }
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarMotivoRetiroPCLista(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false, bool? esFechaEfectivaRetiroActual = null) {
            var lista = new ListasPP(Motor, "MOTIVORETIROPC_TFM", "CODMOTIVORETIROPC", "MOTIVORETIROPC");
            var condicion = "";

            // Same three-way rule as CargarMotivoRetiroLista, applied to MOTIVORETIROPC_TFM.
            if (esFechaEfectivaRetiroActual.HasValue) {
                condicion = "ESFECHAEFECTIVARETIROACTUAL = " + (esFechaEfectivaRetiroActual.Value ? "'S'" : "'N'");
            }
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        /// <summary>
        /// The "none" item defaults to true here, unlike the other list builders, so the list
        /// carries it unless the caller opts out.
        /// </summary>
        public EVROLIN.HG.BD.LsSel CargarListaMotivoRechazo(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = true) {
            var lista = new ListasPP(Motor, "MOTIVORECHAZONOVEDAD_TFM", "CODMOTIVO", "MOTIVO");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        /// <summary>
        /// Always overwrites Condicion, so any condition set on the list before this call is
        /// replaced. The three flags and the condition are assigned before CargarDatos, and the
        /// loaded ListasPP is returned as an LsSel.
        /// </summary>
        private EVROLIN.HG.BD.LsSel ConfigurarListaConCondicion(string condicion, ListasPP lista, bool agregarItemTodo, bool agregarItemSeleccionar, bool agregarItemNinguno) {
            lista.AgregarItemTodo = agregarItemTodo;
            lista.Condicion = condicion;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        public EVROLIN.HG.BD.LsSel CargarListaTipoPersona(string condicion = "", bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "TIPOPERSONAAUXILIO_TPE", "CODTIPOPERSONA", "TIPOPERSONA");
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        /// <summary>
        /// Performs the same steps as ConfigurarLista inline, with no condition.
        /// </summary>
        public EVROLIN.HG.BD.LsSel CargarListaActoAdministrativo(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "ActoAdministrativo_TH", "CodActoAdministrativo", "ActoAdministrativo");
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        public EVROLIN.HG.BD.LsSel CargarListaMotivoActualizacion(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "MotivoActualizacion_TPP", "CodMotivoActualizacion", "MotivoActualizacion");
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        public EVROLIN.HG.BD.LsSel CargarListaTipoPensionado(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "PENSIONADOTIPO_TH", "CODPENSIONADOTIPO", "PENSIONADOTIPO");
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        public EVROLIN.HG.BD.LsSel CargarListaTipoPrestacion(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "TIPOPRESTACION_TPE", "CODTIPOPRESTACION", "TIPOPRESTACION");
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        public EVROLIN.HG.BD.LsSel CargarListaPensionTipoDocumento(string condicion = "", bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "PENSIONTIPODOCUMENTO_TPP", "CODPENSIONTIPODOCUMENTO", "PENSIONTIPODOCUMENTO");
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        /// <summary>
        /// Leaves Condicion as the caller set it. That is why the builders that set a filter
        /// directly (vinculación type, relationship, civil status, sex, vinculación, state bit
        /// mask) call this one rather than ConfigurarListaConCondicion.
        /// </summary>
        private EVROLIN.HG.BD.LsSel ConfigurarLista(ListasPP lista, bool agregarItemTodo, bool agregarItemSeleccionar, bool agregarItemNinguno) {
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        public EVROLIN.HG.BD.LsSel CargarListaBancoSucursal(string condicion = "", bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "BANCOSUCURSAL_TH", "CODBANCOSUCURSAL", "BANCOSUCURSAL");
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaVinculacionEstado(string condicion = "", bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "VINCULACIONESTADO_TPP", "CODVINCULACIONESTADO", "VINCULACIONESTADO");
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaSituacionLaboral(string condicion = "", bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "SITUACIONLABORAL_TPP", "CODSITUACIONLABORAL", "SITUACIONLABORAL");
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaVinculacionNovedad(string condicion = "", bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "VINCULACIONNOVEDAD_TPP", "CODVINCULACIONNOVEDAD", "VINCULACIONNOVEDAD");
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaVinculacionNovedadXSituacion(decimal codSituacionLaboral, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            // The join is passed as the table text, so the code and text columns carry the "B."
            // prefix. The condition's CODSITUACIONLABORAL is left unqualified.
            var lista = new ListasPP(Motor, "SITUACIONLABORALVINCUNOV_TPP A INNER JOIN VINCULACIONNOVEDAD_TPP B ON A.CODVINCULACIONNOVEDAD = B.CODVINCULACIONNOVEDAD", "B.CODVINCULACIONNOVEDAD", "B.VINCULACIONNOVEDAD");
            // The decimal goes through Motor.Sql.ConvNumber before it is appended to the filter.
            var condicion = "CODSITUACIONLABORAL = " + Motor.Sql.ConvNumber(codSituacionLaboral.ToString()); ;
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaPensionadoAccion(decimal codAccion, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "PENSIONADOACCION_TPP", "CODPENSIONADOACCION", "PENSIONADOACCION");
            var condicion = "CODACCION = " + Motor.Sql.ConvNumber(codAccion.ToString()); ;
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaCausaRetiro(string condicion = "", bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "CAUSARETIRO_TPP", "CODCAUSARETIRO", "CAUSARETIRO");
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaDocumentoRetiro(string condicion = "", bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "ACTOADMINISTRATIVO_TH", "CODACTOADMINISTRATIVO", "ACTOADMINISTRATIVO");
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaDepartamento(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "Departamento_TH", "CodDepartamento", "Departamento");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaCiudad(decimal codDepartamento, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "Ciudad_TH", "CodCiudad", "Ciudad");
            // Cities are narrowed to one department. The code is formatted by ConvNumber as in the
            // other numeric filters.
            var condicion = "CODDEPARTAMENTO = " + Motor.Sql.ConvNumber(codDepartamento.ToString()); ;
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaCargoTipo(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "CARGOTIPO_TPP", "CODCARGOTIPO", "CARGOTIPO");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaAreaEducativa(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "AREAEDUCATIVA_TPP", "CODAREAEDUCATIVA", "AREAEDUCATIVA");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }
        public EVROLIN.HG.BD.LsSel CargarListaAreaEducativaTecnica(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "AREAEDUCATIVATECNICA_TPP", "CODAREAEDUCATIVATECNICA", "AREAEDUCATIVATECNICA");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaDependenciaTipo(string condicion = "", bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            // Table DEPENDENCIATIPO_TEO, filtered by the caller's condition, which is written to
            // Condicion unchanged.
            var lista = new ListasPP(Motor, "DEPENDENCIATIPO_TEO", "CODDEPENDENCIATIPO", "DEPENDENCIATIPO");            
            return ConfigurarListaConCondicion(condicion, lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaTipoNovedad(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "TIPONOVEDADRENO_TPP", "CODTIPONOVEDADRENO", "TIPONOVEDADRENO");
            // Passing "" explicitly sets an empty Condicion, with the same outcome as
            // ConfigurarLista for a list that was never filtered.
            return ConfigurarListaConCondicion("", lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaEstadoReporteNovedad(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "ESTADOREPNOV_TPP", "CODESTADOREPNOV", "ESTADOREPNOV");
            return ConfigurarListaConCondicion("", lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        public EVROLIN.HG.BD.LsSel CargarListaEstadoProgramacionHoras(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            var lista = new ListasPP(Motor, "ESTADOPROGRAMACIONHORAS_TPP", "CODESTADOPROGRAMACIONHORAS", "ESTADOPROGRAMACIONHORAS");
            return ConfigurarLista(lista, agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        /// <summary>
        /// Only the lookup value is bound as a parameter named "valor". The table and column names
        /// are concatenated into the SQL, so they must come from code, not user input.
        /// </summary>
        public int ObtenerOpciones(string table, string columnaId, Object valor, string columnaOpciones = "opciones") {
            using(var connection = Motor.CrearConnection())
            using(var command = Motor.CrearCommand(connection)) {
                command.CommandText = "SELECT " + columnaOpciones + " FROM " + table + " WHERE " + columnaId + " = " + Motor.CrearParam(command, "valor", valor);
                var res = Motor.LeerEscalar(command, string.Empty).ToString();

                // A missing row or a non-numeric result falls through to 0, so 0 means both "no
                // options" and "not found".
                if(Validar.EsNumero(res)) {
                    return Convert.ToInt32(res);
                }
            }
            return 0;
        }

        /// <summary>
        /// Converts form text into a value ready for a database parameter: numeric text becomes a
        /// decimal, and anything else becomes DBNull.Value.
        /// </summary>
        public static object TextADecimal(string valor) {
            return (Validar.EsNumero(valor)) ? (object) Convert.ToDecimal(valor) : System.DBNull.Value;
        }

        /// <summary>
        /// Text accepted by Validar.EsFecha is parsed with Fecha.ParseFecha, and anything else
        /// becomes DBNull.Value.
        /// </summary>
        public static object TextADateTime(string valor) {
            return (Validar.EsFecha(valor)) ? (object)Fecha.ParseFecha(valor) : System.DBNull.Value;
        }

        /// <summary>
        /// Null or "" becomes DBNull.Value, while whitespace-only text is kept as is.
        /// </summary>
        public static object TextAString(string valor) {
            return (!String.IsNullOrEmpty(valor)) ? (object)valor : System.DBNull.Value;
        }

        public decimal ObtenerCargoNivel(string codCargoEmpresa) {
            using (var connection = Motor.CrearConnection())
            using (var command = Motor.CrearCommand(connection)) {
                // Walks from the company position through the position to its level, binding the
                // company-position code as a parameter.
                command.CommandText = "SELECT cn.codcargonivel FROM CargoNivel_TPP cn INNER JOIN Cargo_TPP c ON cn.codcargonivel = c.codcargonivel INNER JOIN CargoEmpresa_TPP ce ON c.codcargo = ce.codcargo WHERE ce.codcargoempresa = " + Motor.CrearParam(command, "codcargoempresa", codCargoEmpresa);
                return Convert.ToDecimal(Motor.LeerEscalar(command, 0));
            }
        }

        public Boolean GetConfig() {
            // True only when the value read for CONFIG6424 is exactly "S". Null or any other value
            // gives false.
            return "S".Equals(Motor.LeerConfiguracion2("CONFIG6424", "CODCONFIGURACION"));
        }

        // Listas y descripciones de los trámites del empleado (049 TramiteELController): motivo de solicitud de cesantías,
        // diagnóstico de la incapacidad, entidad y fondo de salud, banco y fondo.

        // The PE list of the same table (037's ClasesGeneralesPrc) serves it.
        public EVROLIN.HG.BD.LsSel CargarListaMotivo(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false) {
            // Builds a ClasesGeneralesPrc from the PE.Proceso namespace over the same Motor on
            // every call, and returns its list as is.
            return new EvbeLio.PE.Proceso.ClasesGeneralesPrc(Motor).CargarListaMotivo(agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
        }

        /// <summary>Descripción de una columna de una fila por su código (parámetro); "" si no existe.</summary>
        private string DescripcionPorCodigo(string tabla, string columnaCodigo, string columnaDescripcion, object codigo) {
            using (System.Data.IDbConnection cnBD = Motor.CrearConnection())
            using (System.Data.IDbCommand dc = Motor.CrearCommand(cnBD)) {
                // The parameter takes the name of the code column, and only the code value is
                // bound. Table and column names are concatenated into the SQL.
                dc.CommandText = "SELECT " + columnaDescripcion + " FROM " + tabla + " WHERE " + columnaCodigo + " = " + Motor.CrearParam(dc, columnaCodigo, codigo);
                object valor = Motor.LeerEscalar(dc, "");
                // Null and DBNull both become "", so callers cannot tell a missing row from an
                // empty description.
                return valor == null || valor == DBNull.Value ? "" : valor.ToString();
            }
        }

        public string ValidarDiagnostico(string codigo) {
            // No blank check is done here, so an empty code is still sent to the query.
            return DescripcionPorCodigo("DIAGNOSTICOTIPO_TCL", "CODDIAGNOSTICOTIPO", "DIAGNOSTICOTIPO", codigo);
        }

        /// <summary>El fondo de salud (CODFONDO) al que pertenece la entidad de salud; "" si no tiene.</summary>
        public string ValidarEntidadSalud(string codEntidadSalud) {
            // A blank code returns "" without querying. Note that the value returned is the
            // CODFONDO column, not a name.
            if (string.IsNullOrWhiteSpace(codEntidadSalud))
                return "";
            return DescripcionPorCodigo("ENTIDADSALUD_TSS", "CODENTIDADSALUD", "CODFONDO", codEntidadSalud);
        }

        public string ObtenerEntidadSaludPorCodigo(decimal codigo) {
            // Unlike ValidarEntidadSalud, this returns the ENTIDADSALUD name for a numeric code.
            return DescripcionPorCodigo("ENTIDADSALUD_TSS", "CODENTIDADSALUD", "ENTIDADSALUD", codigo);
        }

        public string ObtenerFondoSaludPorCodigo(decimal codigo) {
            return DescripcionPorCodigo("FONDOEMPRESA_TPP", "CODFONDO", "FONDO", codigo);
        }

        public string ObtenerBancoPorCodigo(decimal codigo) {
            return DescripcionPorCodigo("BANCO_TH", "CODBANCO", "BANCO", codigo);
        }

        public string ObtenerFondoPorCodigo(decimal codigo) {
            // Looks in the same table as ObtenerFondoSaludPorCodigo (FONDOEMPRESA_TPP), so both
            // methods return the same FONDO text for the same code.
            return ObtenerFondoSaludPorCodigo(codigo);
        }
    }
}
