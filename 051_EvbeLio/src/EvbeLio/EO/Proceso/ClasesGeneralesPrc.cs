/*
 * Validates codes typed by the user against lookup tables, returns the matching description, and
 * builds selection lists for those tables. Every Validar and Obtener method funnels into one of
 * two core lookups, ValidarDescripcion or ValidarDescripcion2. These reject empty or non-numeric
 * input, quote text values with Motor.Sql.Cadena, ask ClasesGeneralesBD.ObtenerDescripcion for one
 * column, and throw ApplicationException when nothing comes back. Table arguments may be whole
 * JOIN clauses with aliases, so extra conditions can refer to any joined table. The CargarLista
 * methods only configure ListasEO objects and return them; they run no query themselves.
 */
using EVROLIN.HG.BD;
using System;
using EvbeLio.EO.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.EO.Proceso
{
    public class ClasesGeneralesPrc:BasePrc
    {
        public ClasesGeneralesPrc(Motor motor) : base(motor) { }

        #region Miembros de Dispose
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion Miembros de Dispose

        #region Validacion (commons)
        /// <summary>
        /// Builds names by convention from one word. For example, objeto "Enfasis" with the default
        /// module "EO" gives table Enfasis_TEO, code column CodEnfasis and description column
        /// Enfasis, then delegates to the full overload below. Only tables that follow this pattern
        /// can use it.
        /// </summary>
        public string ValidarDescripcion(string objeto, string valor, bool esNumero, string descripcionMensaje, string modulo="EO", string condicionAdicional="")
        {
            string tabla = string.Format("{0}_T{1}", objeto, modulo);
            string campoCodigo = string.Format("Cod{0}", objeto);
            string campoDescripcion = objeto;
            return this.ValidarDescripcion(tabla, campoCodigo, valor, campoDescripcion, esNumero, descripcionMensaje, condicionAdicional);
        }

        /// <summary>
        /// A null or empty valor is rejected before any query. When esNumero is true, the value
        /// must pass Validar.EsNumero and goes into the SQL unquoted; otherwise Motor.Sql.Cadena
        /// wraps it. An empty description from the database counts as a missing record, so a row
        /// whose description column is empty also fails.
        /// </summary>
        public string ValidarDescripcion(string tabla, string campoCodigo, string valor, string campoDescripcion, bool esNumero, string descripcionMensaje, string condicionAdicional="")
        {
            if (string.IsNullOrEmpty(valor))
                throw new ApplicationException(string.Format("El código de {0} no es válido", descripcionMensaje));
            if (esNumero && !Validar.EsNumero(valor))
                throw new ApplicationException(string.Format("El código de {0} debe ser numérico. Valor seleccionado ({1})", descripcionMensaje,valor));

            // The data object is created per call and disposed by the using block, even when the
            // not-found exception is thrown.
            using (ClasesGeneralesBD bd = new ClasesGeneralesBD(Motor))
            {
                string descripcion = bd.ObtenerDescripcion(tabla, campoCodigo, (esNumero ? valor : Motor.Sql.Cadena(valor)), campoDescripcion, condicionAdicional);
                if (string.IsNullOrEmpty(descripcion))
                    throw new ApplicationException(string.Format("No existe el registro de {0}. Valor seleccionado ({1})", descripcionMensaje, valor));

                return descripcion;
            }
        }

        /// <summary>
        /// Differs from ValidarDescripcion in its checks and messages. Text values are trimmed
        /// before the emptiness test, so "  " is rejected, while numeric values go straight to
        /// Validar.EsNumero. The error text names campoCodigo or campoDescripcion, and a non-empty
        /// mensajeError replaces the not-found message.
        /// </summary>
        public string ValidarDescripcion2(string tabla, string campoCodigo, string valor, string campoDescripcion, bool esNumero, string mensajeError="", string condicionAdicional = "")
        {
            if (!esNumero && string.IsNullOrEmpty(valor.Trim()))
                throw new ApplicationException("El valor de " + campoCodigo + " no es válido");
            if (esNumero && !Validar.EsNumero(valor))
                throw new ApplicationException("El valor de " + campoCodigo + " debe ser numérico. Valor: " + valor);

            using (ClasesGeneralesBD bd = new ClasesGeneralesBD(Motor))
            {
                string descripcion = bd.ObtenerDescripcion(tabla, campoCodigo, (esNumero ? valor : Motor.Sql.Cadena(valor)), campoDescripcion, condicionAdicional);
                if (string.IsNullOrEmpty(descripcion))
                    throw new ApplicationException(string.IsNullOrEmpty(mensajeError) ? "No existe el registro de " + campoDescripcion + ". Valor: " + valor : mensajeError);

                return descripcion;
            }
        }
        #endregion Validacion (commons)

        #region Validacion de Cargos
        public string ValidarEnfasis(string valor)
        {
            return this.ValidarDescripcion("Enfasis", valor, true, "enfasis");
        }

        /// <summary>
        /// Passes a JOIN as the table so the condition can use the cee alias. An énfasis code
        /// validates only when it is linked to the given cargo empresa.
        /// </summary>
        public string ValidarEnfasisXCargoEmpresa(string valor, string codCargoEmpresa)
        {
            string condicion = " cee.codcargoempresa = " + Motor.Sql.Cadena(codCargoEmpresa);
            return this.ValidarDescripcion("Enfasis_TEO e INNER JOIN CargoEmpresaEnfasis_TEO cee ON cee.codenfasis = e.codenfasis", "e.codenfasis", valor, "e.enfasis", true, "enfasis", condicion);
        }

        public string ValidarDependencia(string valor)
        {
            return this.ValidarDescripcion("Dependencia", valor, false, "dependencia");
        }

        /// <summary>
        /// The options filter is added only on Oracle. On any other database type the condition
        /// stays empty, and any existing dependencia code is accepted. On Oracle, the SQL that
        /// Motor.Sql.BitAnd builds from dt.opciones and opciones must equal opciones.
        /// </summary>
        public string ValidarDependenciaXOpciones(string valor, int opciones)
        {
            string mensajeError = "No se encuentra una dependencia con código " + valor;
            string condicion = string.Empty;
            if(Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle))
                condicion += string.Format("{0} = {1}", Motor.Sql.BitAnd("dt.opciones", opciones), opciones);

            return this.ValidarDescripcion2("Dependencia_TEO d INNER JOIN DependenciaTipo_TEO dt ON d.coddependenciatipo = dt.coddependenciatipo", "d.coddependencia", valor, "d.dependencia", false, mensajeError, condicion);
        }

        /// <summary>
        /// The LIKE prefix keeps only codes that start with the parent code: parent "05" accepts
        /// "0512" but not "0612". Because this condition is never empty, the Oracle options test is
        /// appended with a leading AND, unlike in ValidarDependenciaXOpciones.
        /// </summary>
        public string ValidarDependenciaHijaXOpciones(string valor, string codDependenciaPadre, string etiquetaPadre, int opciones)
        {
            string mensajeError = "No se encuentra una dependencia con código " + valor + " que este ubicada en la " + etiquetaPadre + " " + codDependenciaPadre;
            string condicion = "d.coddependencia LIKE " + Motor.Sql.Cadena(codDependenciaPadre + "%");
            if (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle))
                condicion += string.Format(" AND {0} = {1}", Motor.Sql.BitAnd("dt.opciones", opciones), opciones);

            return this.ValidarDescripcion2("Dependencia_TEO d INNER JOIN DependenciaTipo_TEO dt ON d.coddependenciatipo = dt.coddependenciatipo", "d.coddependencia", valor, "d.dependencia", false, mensajeError, condicion);
        }

        /// <summary>
        /// Module "PP" makes the table CargoEmpresa_TPP; the code is text and is quoted.
        /// </summary>
        public string ValidarCargoEmpresa(string valor)
        {
            return this.ValidarDescripcion("CargoEmpresa", valor, false, "cargo empresa", "PP");
        }

        public string ValidarPlantaViabilizadaTipo(string valor)
        {
            return this.ValidarDescripcion("PlantaViabilizadaTipo", valor, true, "planta viabilizada tipo", "H");
        }

        public string ValidarEmpleado(string valor)
        {
            // Uses the full overload because the view name Empleado_VIPP does not follow the
            // {objeto}_T{modulo} pattern.
            return this.ValidarDescripcion("Empleado_VIPP", "CodEmpleado", valor, "Empleado", true, "empleado");
        }

        /// <summary>
        /// The description column is the code itself, so on success the method returns the same
        /// codocurrencia it was given; it only proves the record exists.
        /// </summary>
        public string ValidarOcurrencia(string valor, string descripcionMensaje = "ocurrencia")
        {
            return this.ValidarDescripcion("CargoDepOcurrencia_TEO", "codocurrencia", valor, "codocurrencia", true, descripcionMensaje);
        }

        /// <summary>
        /// Returns the coddependencia stored on the ocurrencia rather than a description.
        /// </summary>
        public string ValidarOcurrenciaDependencia(string valor, string descripcionMensaje = "ocurrencia")
        {
            return this.ValidarDescripcion("CargoDepOcurrencia_TEO", "codocurrencia", valor, "coddependencia", true, descripcionMensaje);
        }

        public string ValidarCargoDependenciaOcurrencia(string valor, string codCargoEmpresa, string codDependencia, string grado)
        {
            // A row matches when its grado is NULL or equals the given grado, so ocurrencias with
            // no grado pass for any grado. Rows with eseliminada other than 0 are excluded.
            string condicion = " codcargoempresa = " + Motor.Sql.Cadena(codCargoEmpresa) + " AND coddependencia = " + Motor.Sql.Cadena(codDependencia) + " AND (grado IS NULL OR grado = " + Motor.Sql.Cadena(grado) + ")";
            condicion += " AND eseliminada = 0";
            string mensajeError = "No se encuentra el registro de ocurrencia " + valor + " para la dependencia: " + codDependencia + ", cargo empresa: " + codCargoEmpresa + " y grado: " + grado;

            return ValidarDescripcion2("CargoDepOcurrencia_TEO", "codocurrencia", valor, "codocurrencia", true, mensajeError, condicion);
        }

        /// <summary>
        /// This method and the Auto methods below share one lookup by codocurrencia among rows with
        /// eseliminada = 0. They differ only in the column returned: the code itself, or the
        /// ocurrencia's dependencia, cargo empresa, turno, planta tipo or grado.
        /// </summary>
        public string ValidarCargoDependenciaAutoOcurrencia(string valor)
        {
            string condicion = " eseliminada = 0";
            string mensajeError = "No se encuentra el registro de ocurrencia " + valor;
            return ValidarDescripcion2("CargoDepOcurrencia_TEO", "codocurrencia", valor, "codocurrencia", true, mensajeError, condicion);
        }

        public string ValidarCargoDependenciaAutoDependencia(string valor)
        {
            string condicion = " eseliminada = 0";
            string mensajeError = "No se encuentra el registro de Dependencia ocurrencia " + valor;
            return ValidarDescripcion2("CargoDepOcurrencia_TEO", "codocurrencia", valor, "coddependencia", true, mensajeError, condicion);
        }

        public string ValidarCargoDependenciaAutoCargoEmpresa(string valor)
        {
            string condicion = " eseliminada = 0";
            string mensajeError = "No se encuentra el registro de Cargo Empresa ocurrencia " + valor;
            return ValidarDescripcion2("CargoDepOcurrencia_TEO", "codocurrencia", valor, "codcargoempresa", true, mensajeError, condicion);
        }
        public string ValidarCargoDependenciaAutoTurno(string valor)
        {
            string condicion = " eseliminada = 0";
            string mensajeError = "No se encuentra el registro de Turno ocurrencia " + valor;
            return ValidarDescripcion2("CargoDepOcurrencia_TEO", "codocurrencia", valor, "codturno", true, mensajeError, condicion);
        }

        public string ValidarCargoDependenciaAutoTipoPlanta(string valor)
        {
            string condicion = " eseliminada = 0";
            string mensajeError = "No se encuentra el registro de Planta Viabilizada Tipo ocurrencia " + valor;
            return ValidarDescripcion2("CargoDepOcurrencia_TEO", "codocurrencia", valor, "codplantaviabilizadatipo", true, mensajeError, condicion);
        }

        public string ValidarCargoDependenciaAutoGrado(string valor)
        {
            string condicion = " eseliminada = 0";
            string mensajeError = "No se encuentra el registro de Grado ocurrencia " + valor;
            return ValidarDescripcion2("CargoDepOcurrencia_TEO", "codocurrencia", valor, "grado", true, mensajeError, condicion);
        }

        public string ValidarFuncion(string codFuncion)
        {
            return this.ValidarDescripcion("Funcion", codFuncion, true, "funcion");
        }

        public string ValidarTurno(string codTurno)
        {
            return this.ValidarDescripcion("Turno", codTurno, true, "jornada", "PP");
        }

        public string ValidarNivelDicta(string codNivelDicta)
        {
            return this.ValidarDescripcion("NivelDicta", codNivelDicta, true, "nivel de enseñanza", "PP");
        }

        public string ValidarProyecto(string codProyecto)
        {
            return this.ValidarDescripcion("Proyecto", codProyecto, true, "proyecto");
        }

        /// <summary>
        /// The correlated subquery keeps only the CargoValor_TPP row with the latest fechaini among
        /// rows of the same codcargo and grado whose period overlaps the requested one. With no
        /// fechaFin, a row overlaps when its fechafin is NULL or on or after fechaIni; with
        /// fechaFin it must also start on or before fechaFin. Both branches close the OR group and
        /// the subquery with "))", so the first fragment's open parenthesis must stay balanced.
        /// GradoLsSel builds the same condition.
        /// </summary>
        public string ValidarGrado(string grado, string codCargoEmpresa, DateTime fechaIni, string fechaFin)
        {
            string condicion = "ce.codcargoempresa = " + Motor.Sql.Cadena(codCargoEmpresa) + " AND cv.fechaini = (SELECT MAX(cv2.fechaini) FROM CargoValor_TPP cv2 WHERE cv.codcargo = cv2.codcargo AND cv.grado = cv2.grado";
            if (string.IsNullOrEmpty(fechaFin))
                condicion += " AND (cv2.fechafin IS NULL OR cv2.fechafin >= " + Motor.Sql.Fecha(fechaIni) + "))";
            else
                condicion += " AND cv2.fechaini <= " + Motor.Sql.Fecha(fechaFin) + " AND (cv2.fechafin IS NULL OR cv2.fechafin >= " + Motor.Sql.Fecha(fechaIni) + "))";
            return this.ValidarDescripcion("CargoValor_TPP cv INNER JOIN CargoEmpresa_TPP ce ON cv.codcargo = ce.codcargo", "cv.grado", grado, "cv.grado", false, "grado", condicion);
        }

        public string ObtenerDependenciaPath(string codDependencia)
        {
            int dependenciaNivel;
            // Convert.ToInt32 throws FormatException if the stored setting is not an integer; "1"
            // is passed to LeerConfiguracion as its default argument.
            dependenciaNivel = Convert.ToInt32(Motor.LeerConfiguracion(6026, "1")); // Obtiene el nivel de dependencia

            // The description column is a function call on coddependencia with the configured
            // level, prefixed by Motor.Sql.Owner() and aliased Dependencia. The result is the
            // function's output, not a stored column.
            return this.ValidarDescripcion("Dependencia_TEO", "coddependencia", codDependencia, (Motor.Sql.Owner() + "DependenciaPathXNivel_FEO(coddependencia, " + dependenciaNivel) + ") Dependencia", false, "dependencia");
        }

        public string ObtenerCargoNivel(string codCargoEmpresa)
        {
            return this.ValidarDescripcion("CargoNivel_TPP cn INNER JOIN Cargo_TPP c ON cn.codcargonivel = c.codcargonivel INNER JOIN CargoEmpresa_TPP ce ON c.codcargo = ce.codcargo", "ce.codcargoempresa", codCargoEmpresa, "cn.cargonivel", false, "cargo empresa");
        }

        /// <summary>
        /// Returns the cargo tipo code as text, found by joining Cargo_TPP to CargoEmpresa_TPP on
        /// codcargo.
        /// </summary>
        public string ObtenerCodCargoTipo(string codCargoEmpresa)
        {
            return this.ValidarDescripcion("Cargo_TPP c INNER JOIN CargoEmpresa_TPP ce ON c.codcargo = ce.codcargo", "ce.codcargoempresa", codCargoEmpresa, "c.codcargotipo", false, "cargo empresa");
        }

        public LsSel CargarListaEstadoVacantes(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            ListasEO lsCargoNivel = new ListasEO(Motor, "EstadoOcurrencia_TEO", "codestadoocurrencia", "estadoocurrencia");
            lsCargoNivel.AgregarItemTodo = agregarItemTodo;
            lsCargoNivel.AgregarSeleccionar = agregarItemSeleccionar;
            lsCargoNivel.AgregarItemNinguno = agregarItemNinguno;
            // Only estado codes 1, 2, 5 and 4 appear in the list; the three flags are copied as
            // given.
            lsCargoNivel.Condicion = string.Format("codestadoocurrencia IN ({0}, {1}, {2}, {3})", 1, 2, 5, 4);
            return lsCargoNivel;
        }

        public LsSel CargarListaCargoNivel(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            ListasEO lsCargoNivel = new ListasEO(Motor, "CargoNivel_TPP", "codcargonivel", "cargonivel");
            lsCargoNivel.AgregarItemTodo = agregarItemTodo;
            lsCargoNivel.AgregarSeleccionar = agregarItemSeleccionar;
            lsCargoNivel.AgregarItemNinguno = agregarItemNinguno;
            return lsCargoNivel;
        }

        public LsSel CargarListaDependenciaTipo(int opciones = 0, bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            ListasEO lsDependenciaTipo = new ListasEO(Motor, "DependenciaTipo_TEO", "coddependenciatipo", "dependenciatipo");
            lsDependenciaTipo.AgregarItemTodo = agregarItemTodo;
            lsDependenciaTipo.AgregarSeleccionar = agregarItemSeleccionar;
            lsDependenciaTipo.AgregarItemNinguno = agregarItemNinguno;
            // With opciones of 0 or less, no filter is set and every tipo is listed. Unlike
            // ValidarDependenciaXOpciones, this filter applies on every database type.
            if (opciones > 0)
                lsDependenciaTipo.Condicion = string.Format("{0} = {1}", Motor.Sql.BitAnd("opciones", opciones), opciones);
            return lsDependenciaTipo;
        }

        public LsSel CargarListaFuncion(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            ListasEO lsFuncion = new ListasEO(Motor, "Funcion_TEO", "codfuncion", "funcion");
            lsFuncion.AgregarItemTodo = agregarItemTodo;
            lsFuncion.AgregarSeleccionar = agregarItemSeleccionar;
            lsFuncion.AgregarItemNinguno = agregarItemNinguno;
            return lsFuncion;
        }

        public string ObtenerCodSalidaAliasNumero(string codAliasNumero, string codEntrada)
        {
            // Both codes are quoted with Motor.Sql.Cadena, and the query goes straight to
            // Motor.LeerEscalar with string.Empty as its second argument; the result is turned
            // into text with ToString.
            string cadenaSql = "SELECT codsalida FROM AliasNumeroDet_TH WHERE codaliasnumero = " + Motor.Sql.Cadena(codAliasNumero) +
                                " AND codentrada = " + Motor.Sql.Cadena(codEntrada);
            return Motor.LeerEscalar(cadenaSql, string.Empty).ToString();
        }

        public LsSel CargarListaCargoTipo(bool agregarItemTodo = false, bool agregarItemSeleccionar = false, bool agregarItemNinguno = false)
        {
            ListasEO lsCargoTipo = new ListasEO(Motor, "CARGOTIPO_TPP", "CODCARGOTIPO", "CARGOTIPO");
            lsCargoTipo.AgregarItemTodo = agregarItemTodo;
            lsCargoTipo.AgregarSeleccionar = agregarItemSeleccionar;
            lsCargoTipo.AgregarItemNinguno = agregarItemNinguno;
            return lsCargoTipo;
        }

        #endregion Validacion de Cargos
    }
}
