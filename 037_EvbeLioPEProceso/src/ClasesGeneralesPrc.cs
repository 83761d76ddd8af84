using ClosedXML.Excel;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Polly;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Web;
using System.Web.Mvc;
using ClasesGeneralesBD = EvbeLio.PE.BD.ClasesGeneralesBD;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Contiene las clases generales para la gestión de prestaciones económicas.
    /// </summary>
    public class ClasesGeneralesPrc : BasePrc 
    {
        /// <summary>
        /// Motor a utilizar en la capa
        /// </summary>
        private Motor motor;

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="MotorBD">Motor de Base de datos a utilizar</param>
        public ClasesGeneralesPrc(Motor MotorBD) : base(MotorBD)
        {
            // The field keeps the same engine passed to the base class. All lookups and lists in
            // this class go through it.
            motor = MotorBD;
        }

        /// <summary>
        /// Metodo de desecho de los recursos utilizados
        /// </summary>
        /// <param name="disposing">Indica si se ejecuta el desechado de los recursos</param>
        protected override void Dispose(Boolean disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lee el valor de la configuración del módulo pasado como parámetro.
        /// </summary>
        /// <param name="config">Configuración a leer del módulo</param>
        /// <param name="valorDefecto">Valor a retornar si no se encuentra la configuración</param>
        /// <returns>Cadena con el valor de la configuración retornada.</returns>
        public string Configuracion(Config config, string valorDefecto = "")
        {
            // The enum value is cast to its numeric configuration id. valorDefecto is returned
            // when that configuration is not found.
            return motor.LeerConfiguracion((Int32)config, valorDefecto);
        }

        /// <summary>
        /// Indica si un tipo de prestación tiene habilitado un panel.
        /// </summary>
        /// <param name="codTipoPrestacion">Código del tipo de prestación.</param>
        /// <param name="panel">Panel a verificar.</param>
        /// <returns>Verdadero si esta aprobado.</returns>
        public Boolean AplicaPanel(Decimal codTipoPrestacion, Panel panel)
        {
            const String SQL = @"SELECT 1 FROM PanelTipoPrestacion_TPE WHERE codtipoprestacion = {0} AND codpanel = {1}";
            // Both codes are formatted into the SQL text. The panel enum is cast so its numeric
            // value is written, not its name.
            String consulta = String.Format(SQL, codTipoPrestacion, (Int32)panel);
            // LeerEscalar returns 0 when the pair has no row, which gives false. A matching row
            // returns 1, which gives true.
            return Convert.ToBoolean(Convert.ToInt32(motor.LeerEscalar(consulta, 0)));
        }

        /// <summary>
        /// Obtiene y valida la descripción de alguno de los registros asociados al módulo.
        /// </summary>
        /// <param name="objeto">Nombre de la tabla sin el módulo.</param>
        /// <param name="valor">Valor del registro a consultar.</param>
        /// <param name="esNumero">Indica si el valor a evaluar es tipo numérico.</param>
        /// <param name="descripcionMensaje">Descripción a mostrar en el mensaje de error.</param>
        /// <param name="modulo">Nombre del módulo al que pertenece la tabla.</param>
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarDescripcion(String objeto, String valor, Boolean esNumero, String descripcionMensaje, String modulo = "PE")
        {
            // The table and field names are built from the object name. "Factor" with module "PE"
            // reads Factor_TPE, using CodFactor as the code and Factor as the description.
            // "Concepto" with "CL" reads Concepto_TCL.
            String tabla = String.Format("{0}_T{1}", objeto, modulo); ;
            String campoCodigo = String.Format("Cod{0}", objeto);
            String campoDescripcion = objeto;
            return ValidarDescripcion(tabla, campoCodigo, valor, campoDescripcion, esNumero, descripcionMensaje);
        }

        /// <summary>
        /// Obtiene y valida la descripción del elemento seleccionado.
        /// </summary>
        /// <param name="tabla">Tabla a ser consultada.</param>
        /// <param name="campoCodigo">Campo que hace parte de la llave primaria.</param>
        /// <param name="valor">Valor del código a buscar.</param>
        /// <param name="campoDescripcion">Campo de descripción a retornar.</param>
        /// <param name="esNumero">Indica si el valor a evaluar es tipo numérico.</param>
        /// <param name="descripcionMensaje">Descripción a mostrar en el mensaje de error.</param> 
        /// <param name="condicionAdicional">Validaciones o condicionantes adicionales para la consulta.</param> 
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarDescripcion(String tabla, String campoCodigo, String valor, String campoDescripcion, Boolean esNumero, String descripcionMensaje, String condicionAdicional = "")
        {
            // Null or empty codes are rejected first. A code made only of spaces is not caught
            // here.
            if (String.IsNullOrEmpty(valor))
            { 
                throw new ApplicationException(String.Format("El código de {0} no es válido", descripcionMensaje));
            }

            // Text codes are quoted before the lookup. The quoted form is also what appears in the
            // "no existe" message below, so text codes show there with their quotes.
            if (!esNumero)
            {
                valor = motor.Sql.Cadena(valor);
            }

            // The numeric check runs only for numeric codes, on the raw value. A non-numeric entry
            // is rejected here before any query reaches the database.
            if (esNumero && !Validar.EsNumero(valor))
            {
                throw new ApplicationException(String.Format("El código de {0} debe ser numerico. Valor seleccionado ({1})", descripcionMensaje, valor));
            }

            // The data-access object is disposed when the lookup returns and also when the
            // exception below is thrown.
            using (ClasesGeneralesBD bd = new ClasesGeneralesBD(motor))
            {
                String descripcion = bd.ObtenerDescripcion(tabla, campoCodigo, valor, campoDescripcion, condicionAdicional);
                // An empty description is treated the same as a missing record. A row that exists
                // but has a blank description still raises the error.
                if (String.IsNullOrEmpty(descripcion))
                {
                    throw new ApplicationException(String.Format("No existe el registro de {0}. Valor seleccionado ({1})", descripcionMensaje, valor));
                }
                return descripcion;
            }
        }

        /// <summary>
        /// Obtiene y valida la descripción del empleado seleccionado.
        /// </summary>
        /// <param name="codEmpleado">Código del empleado a buscar.</param>
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarEmpleado(String codEmpleado)
        {
            return ValidarDescripcion("Empleado_VIPP", "CodEmpleado", codEmpleado, "Empleado", true, "empleado");
        }
        /// <summary>
        /// Obtiene y valida la descripción del empleado seleccionado, que sea docente.
        /// </summary>
        /// <param name="codEmpleado">Código del empleado a buscar.</param>
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarEmpleadoDocente(String codEmpleado)
        {
            
            // The configured group code is appended to the SQL through ToString. A configuration
            // value that is not numeric makes Convert.ToDecimal throw before any query runs.
            Decimal valor = Convert.ToDecimal(this.motor.LeerConfiguracion(117, "5"));
            // The employee passes only if some vinculación row's fechaini equals the latest
            // fechaini among that employee's vinculaciones whose esquema belongs to the configured
            // group. The text refers to the alias "e", so the table and the field names passed
            // below must keep that same alias.
            String condicionalAdicional = "EXISTS ( SELECT 1 FROM VinculacionDet_TPP vd WHERE vd.codempleado = e.codempleado AND vd.fechaini = (  SELECT MAX(vd2.fechaini) FROM VinculacionDet_TPP vd2 INNER JOIN EsquemaGrupoDet_TCL eg ON vd2.codesquema = eg.codesquema  WHERE vd2.codempleado = vd.codempleado AND eg.codesquemagrupo = " + valor.ToString() + "))";
            // The table is given as "Empleado_VIPP e" and the fields are qualified with "e." so
            // they match the alias used by the EXISTS condition above.
            return ValidarDescripcion("Empleado_VIPP e", "e.CodEmpleado", codEmpleado, "e.Empleado", true, "empleado", condicionalAdicional);
        }

        /// <summary>
        /// Obtiene y valida la descripción del familiar seleccionado.
        /// </summary>
        /// <param name="codEmpleado">Código del empleado del familiar.</param>
        /// <param name="numDocumentoFamiliar">Número de documento del familiar a buscar.</param>
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarFamiliar(String codEmpleado, String numDocumentoFamiliar)
        {
            // A numeric employee code goes into the condition bare and any other value is quoted.
            // The family member is then searched by document only among that employee's records.
            String condicion = "codempleado = " + (Validar.EsNumero(codEmpleado) ? codEmpleado : motor.Sql.Cadena(codEmpleado));

            // The document number is a text code, so it is quoted and not checked for being
            // numeric.
            return ValidarDescripcion("FamiliarPrestacion_VIPP", "numdocumento", numDocumentoFamiliar, "NOMBRECOMPLETO", false, "familiar", condicion);
        }

        /// <summary>
        /// Obtiene y valida la descripción del factor seleccionado.
        /// </summary>
        /// <param name="codFactor">Código del factor a buscar.</param>
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarFactor(String codFactor)
        {
            return ValidarDescripcion("Factor", codFactor, false, "factor");
        }

        /// <summary>
        /// Obtiene y valida la descripción del factor seleccionado.
        /// </summary>
        /// <param name="codFactor">Código del factor a buscar.</param>
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarFactorFM(String codFactor)
        {
            return ValidarDescripcion("FACTOR_TFM", "CODFACTOR", codFactor, "FACTOR", false, "factor");
        }

        /// <summary>
        /// Obtiene y valida la descripción del concepto seleccionado.
        /// </summary>
        /// <param name="codConcepto">Código del concepto a buscar.</param>
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarConcepto(String codConcepto)
        {
            return ValidarDescripcion("Concepto", codConcepto, false, "concepto", "CL");
        }

        /// <summary>
        /// Valida la empresa del directorio.
        /// </summary>
        /// <param name="codEmpleado">Código de la empresa del directorio a validar.</param>
        /// <returns>Nombre de la empresa</returns>
        public String ValidarEmpresaDirectorio(String codEmpleado)
        {
            return ValidarDescripcion("EmpresaDirectorio_TH", "CodEmpresa", codEmpleado, "Empresa", true, "empresa");
        }

        /// <summary>
        /// Valida si existe la ciudad seleccionada.
        /// </summary>
        /// <param name="codCiudad">Código de la ciudad a validar</param>
        /// <returns>Nombre de la ciudad</returns>
        public String ValidarCiudad(String codCiudad)
        {
            return ValidarDescripcion("Ciudad_TH", "codciudad", codCiudad, "Ciudad", true, "ciudad");
        }

        /// <summary>
        /// Obtiene y valida la descripción del tipo de prestación seleccionado.
        /// </summary>
        /// <param name="codTipoPrestacion">Código del tipo de prestación a buscar.</param>
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarTipoPrestacion(String codTipoPrestacion)
        {
            return ValidarDescripcion("TipoPrestacion_TPE", "codtipoprestacion", codTipoPrestacion, "tipoprestacion", true, "tipo prestación");
        }

        /// <summary>
        /// Obtiene y valida la descripción de la clasificación seleccionada.
        /// </summary>
        /// <param name="codClasificacion">Código de la clasificación a buscar.</param>
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarClasificacion(String codClasificacion)
        {
            return ValidarDescripcion("Clasificacion_TPE", "codclasificacion", codClasificacion, "clasificacion", true, "clasificación");
        }

        /// <summary>
        /// Obtiene y valida la descripción del tipo de trámite seleccionado.
        /// </summary>
        /// <param name="codTipoTramite">Código del tipo de trámite a buscar.</param>
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarTipoTramite(String codTipoTramite)
        {
            return ValidarDescripcion("TIPOTRAMITE_TPE", "CODTIPOTRAMITE", codTipoTramite, "TIPOTRAMITE", true, "tipo trámite");
        }

        /// <summary>
        /// Obtiene y valida la descripción del solicitante seleccionado.
        /// </summary>
        /// <param name="codSolicitante">Código del solicitante a buscar.</param>
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarSolicitante(String codSolicitante)
        {
            var condicion = "SOLICITANTE <> '*'";
            // Rows whose SOLICITANTE is '*' are excluded. DISTINCT collapses the many prestación
            // rows that share one solicitante code into a single description.
            return ValidarDescripcion("PRESTACIONECONOMICA_TPE", "CODSOLICITANTE", codSolicitante, "DISTINCT SOLICITANTE", true, "solicitante", condicion);
        }

        /// <summary>
        /// Obtiene y valida la descripción del solicitante seleccionado.
        /// </summary>
        /// <param name="codSolicitante">Código del solicitante a buscar.</param>
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarPrestacionSolicitante(String codSolicitante)
        {
            return ValidarDescripcion("PRESTACIONSOLICITANTE_VPE", "CODSOLICITANTE", codSolicitante, "DISTINCT SOLICITANTE", true, "solicitante");
        }

        /// <summary>
        /// Obtiene y valida la descripción del empleado con prestación económica.
        /// </summary>
        /// <param name="codEmpleado">Código del empleado a buscar.</param>
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarEmpleadoPE(String codEmpleado)
        {
            // The table argument is a join, so the code field is qualified with PE. because both
            // tables have CODEMPLEADO. DISTINCT turns several prestaciones of one employee into
            // one name.
            return ValidarDescripcion("PRESTACIONECONOMICA_TPE PE INNER JOIN EMPLEADO_VIPP E ON E.CODEMPLEADO = PE.CODEMPLEADO", "PE.CODEMPLEADO", codEmpleado, "DISTINCT E.EMPLEADO", true, "empleado");
        }

        /// <summary>
        /// Obtiene y valida la descripción del empleado con información de prestación.
        /// </summary>
        /// <param name="codEmpleado">Código del empleado a buscar.</param>
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarEmpleadoInfoPE(String codEmpleado)
        {
            // Same shape as ValidarEmpleadoPE, but over PRESTACIONINFO_TPE. An employee is
            // accepted only if a row for them exists in that table.
            return ValidarDescripcion("PRESTACIONINFO_TPE PE INNER JOIN EMPLEADO_VIPP E ON E.CODEMPLEADO = PE.CODEMPLEADO", "PE.CODEMPLEADO", codEmpleado, "DISTINCT E.EMPLEADO", true, "empleado");
        }

        /// <summary>
        /// Obtiene y valida la descripción del estado de la prestación seleccionado.
        /// </summary>
        /// <param name="codEstadoPrestacion">Código del estado de la prestación a buscar.</param>
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarEstadoPrestacion(String codEstadoPrestacion)
        {
            return ValidarDescripcion("ESTADOPRESTACION_TPE", "CODESTADOPRESTACION", codEstadoPrestacion, "ESTADOPRESTACION", true, "estado prestación");
        }

        /// <summary>
        /// Obtiene y valida la descripción del tercero seleccionado.
        /// </summary>
        /// <param name="codTercero">Código del tercero a buscar.</param>
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarTerceroFM(String codTercero)
        {
            return ValidarDescripcion("TERCEROS_TFM", "CODTERCERO", codTercero, "DISTINCT TERCERO", true, "Tercero");
        }

        /// <summary>
        /// Obtiene y valida la descripción del usuario seleccionado.
        /// </summary>
        /// <param name="usuario">Código del usuario a buscar.</param>
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarUsuarioTh(String usuario)
        {
            return ValidarDescripcion("USUARIO_TH", "USUARIO", usuario, "DESCRIPCIONUSUARIO", false, "Usuario");
        }

        /// <summary>
        /// Obtiene y valida la descripción del afiliado seleccionado.
        /// </summary>
        /// <param name="numDocumento">Código del afiliado a buscar.</param>
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarAfiliado(String numDocumento)
        {
            return ValidarDescripcion("AFILIADO_VFM", "CODAFILIADO", numDocumento, "DOCUMENTOYNOMBRE", true, "afiliado");
        }

        /// <summary>
        /// Obtiene y valida la descripción del factor de prestación seleccionado.
        /// </summary>
        /// <param name="codFactor">Código del factor a buscar.</param>
        /// <returns>Descripción del registro buscado.</returns>
        public String ValidarPrestacionFactor(String codFactor)
        {
            // Codes are upper-cased with the invariant culture before the lookup, so lower-case
            // entries match upper-case stored codes. A null code throws NullReferenceException
            // here before the empty check in ValidarDescripcion.
            return ValidarDescripcion("PRESTACIONFACTOR_TPE", "CODFACTOR", codFactor.ToUpperInvariant(), "FACTOR", false, "factor");
        }

        /// <summary>
        /// Obtiene el código del tipo de prestación padre.
        /// </summary>
        /// <param name="codTipoPrestacion">Código del tipo de prestación hijo</param>
        /// <returns>Código del tipo de Prestación padre, -1 en caso de que no tenga</returns>
        public Decimal ObtenerTipoPrestacionPadre(Decimal codTipoPrestacion)
        {
            // The code is written with ToString, which uses the current culture. For whole-number
            // codes no decimal separator appears.
            var consulta = "SELECT codtipoprestacionpadre FROM TipoPrestacion_TPE WHERE codtipoprestacion = " + codTipoPrestacion.ToString();
            // When the type has no row, the -1 default is returned, and callers read -1 as "no
            // parent".
            return Convert.ToDecimal(motor.LeerEscalar(consulta, -1));
        }

        /// <summary>
        /// Indica si se puede gestionar la prestación económica.
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de la prestación económica</param>
        /// <returns>Verdadero si se puede gestionar</returns>
        public Boolean PuedeGestionarPrestacion(Decimal codPrestacionEconomica)
        {
            return true;
        }

        /// <summary>
        /// Carga los datos del tipo de prestación
        /// </summary>
        /// <param name="codTipoPrestacionPadre">Código del tipo de prestación padre.</param>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de prestación</returns>
        public LsSel CargarListaTipoPrestacion(Decimal codTipoPrestacionPadre = -1, Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "TipoPrestacion_TPE", "CodTipoPrestacion", "TipoPrestacion");

            if (!codTipoPrestacionPadre.Equals(-1)) { lista.Condicion = "codtipoprestacionpadre = " + codTipoPrestacionPadre.ToString(); }
            else
            {
                // With no parent given, only types with bit 1 set in opciones are listed, ordered
                // by code. The parent branch above sets no order.
                lista.Condicion = motor.Sql.BitAnd("opciones", 1) + " = 1";
                lista.ColsOrden = "CODTIPOPRESTACION ASC";
            }
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos de la clasificación
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos de Clasificacion</returns>
        public LsSel CargarListaClasificacion(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "Clasificacion_TPE", "CodClasificacion", "Clasificacion");
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de solicitante
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos de Tipo de Solicitante</returns>
        public LsSel CargarListaTipoSolicitante(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "TipoSolicitante_TPE", "CodTipoSolicitante", "TipoSolicitante");
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Cargar la lista de causa de fallecimiento para auxilios
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos de causa de fallecimiento</returns>
        public LsSel CargarListaCausaFallecimiento(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "CAUSAFALLECIMIENTOAUXILIO_TPE", "CODCAUSAFALLECIMIENTO", "CAUSAFALLECIMIENTO");
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Cargar la lista de usuarios que tengan asociada la acción PESPAS
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos de usuarios</returns>
        public LsSel CargarListaUsuarioAsignado(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "RolUsuario_TH ru INNER JOIN RolAccion_TH ra ON ru.rol = ra.rol", "ru.usuario", "ru.usuario");
            // Only users whose role has the PESPAS action are listed. The list is built from the
            // role-to-user join, with the user as both code and text.
            lista.Condicion = "ra.codaccion = 'PESPAS'";
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del motivo de solicitud
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del motivo de solicitud</returns>
        public LsSel CargarListaMotivo(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "MotivoSolicitud_TPE", "CodMotivoSolicitud", "MotivoSolicitud");
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de descuento
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de Descuento</returns>
        public LsSel CargarListaTipoDescuento(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "TipoDescuento_TPE", "CodTipoDescuento", "TipoDescuento");
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de Acto Administrativo
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del acto administrativo</returns>
        public LsSel CargarListaActoAdministrativo(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "ActoAdministrativo_TH", "CodActoAdministrativo", "ActoAdministrativo");
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del método de cálculo asociados al tipo de la prestación económica
        /// </summary>
        /// <param name="codPrestacionEconomica">Recibe el código de la prestación económica para obtener
        /// el tipo de prestación económica</param>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del Método de cálculo</returns>
        public LsSel CargarListaMetodoCalculo(Decimal codPrestacionEconomica,
            Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var tablas = "PrestacionEconomica_TPE sp INNER JOIN MetodoTipoPrestacion_TPE mtp ON sp.codtipoprestacion = mtp.codtipoprestacion INNER JOIN MetodoCalculo_TPE mc ON mtp.codmetodocalculo = mc.codmetodocalculo";
            ListasPE lista = new ListasPE(motor, tablas, "mc.codmetodocalculo", "mc.metodocalculo");
            // Only the calculation methods linked to the type of this particular prestación are
            // listed. An unknown prestación code gives an empty list.
            lista.Condicion = "sp.codprestacioneconomica = " + codPrestacionEconomica.ToString();
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de funcionario.
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de funcionario.</returns>
        public LsSel CargarListaTipoFuncionario(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "TipoFuncionario_TPE", "CodTipoFuncionario", "TipoFuncionario");
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de factor.
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de factor.</returns>
        public LsSel CargarListaFactorTipo(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "FactorTipo_TPE", "CodFactorTipo", "FactorTipo");
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga la lista de resultados de prestación filtrada por opciones.
        /// </summary>
        /// <param name="resultadoOpciones">Recibe la opción del resultado por el cúal filtra el listado</param>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos de resultado de prestación con la opción indicada</returns>
        public LsSel CargarListaResultadoPrestacion(EnumResultadoOpciones resultadoOpciones, Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "ResultadoPrestacion_TPE", "CodResultadoPrestacion", "ResultadoPrestacion");
            // Every bit of the requested option must be set in opciones, because the masked value
            // must equal the whole option value. With option 4, a row with opciones 6 passes (6
            // AND 4 = 4) and a row with opciones 2 does not (2 AND 4 = 0). A combined option such
            // as 3 needs both bits present.
            lista.Condicion = String.Format("{0} = {1}", (Int32)resultadoOpciones, motor.Sql.BitAnd("opciones", (Int32)resultadoOpciones));
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }
        /// <summary>
        /// Carga la lista de resultados de prestación filtrada por opciones.
        /// APLICAASECRETARIA='S'
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos de resultado de prestación que aplican a secretaría</returns>
        public LsSel CargarListaResultadoSecretaria(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "RESULTADOPRESTACION_TPE", "CODRESULTADOPRESTACION", "RESULTADOPRESTACION");
            lista.Condicion = "APLICAASECRETARIA = 'S'";
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga la lista de resultados de prestación filtrada por opciones.
        /// APLICAAFOMAG='S'
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos de resultado de prestación con procesos de GALBEDEX </returns>
        public LsSel CargarListaResultadoGalbedex(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "RESULTADOPRESTACION_TPE", "CODRESULTADOPRESTACION", "RESULTADOPRESTACION");
            lista.Condicion = "APLICAAFOMAG = 'S'";
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de Notificacion
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de notificación</returns>
        public LsSel CargarListaTipoNotificacion(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "TipoNotificacion_TPE", "codtiponotificacion", "tiponotificacion");
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de promedio
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de promedio</returns>
        public LsSel CargarListaTipoPromedio(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "TipoPromedio_TPE", "codtipopromedio", "tipopromedio");
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de tercero
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de tercero</returns>
        public LsSel CargarListaTipoTercero(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "TipoTercero_TPE", "CodTipoTercero", "TipoTercero");
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de Lugar de notificación
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de Lugar de notificación</returns>
        public LsSel CargarListaLugarNotificacion(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "LugarNotificacion_TPE", "CodLugarNotificacion", "LugarNotificacion");
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del estado de la prestación
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del estado de la prestación</returns>
        public LsSel CargarListaEstadoPrestacion(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "EstadoPrestacion_TPE", "codestadoprestacion", "estadoprestacion");
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del estado de la prestación
        /// </summary>
        /// <param name="listaEstados">Lista de estados separados por coma</param>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del estado de la prestación</returns>
        public LsSel CargarListaEstadoPrestacion(String listaEstados, Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "EstadoPrestacion_TPE", "codestadoprestacion", "estadoprestacion");
            // A blank state list adds no filter, so all states are listed. Otherwise the values
            // are normalised by ListaValoresIn.
            if (!String.IsNullOrWhiteSpace(listaEstados))
                lista.Condicion = "codestadoprestacion IN (" + ListaValoresIn(listaEstados) + ")";
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del estado de la prestación de pensión
        /// </summary>
        /// <param name="listaEstados">Lista de estados separados por coma</param>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del estado de la prestación</returns>
        public LsSel CargarListaEstadoPrestacionPension(String listaEstados, Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "ESTADOPRESTACIONPENSION_TPE", "CODESTADOPRESTACIONPENSION", "ESTADOPRESTACIONPENSION");
            // A blank list loads every pension state. Otherwise only the given codes are listed.
            if (!String.IsNullOrWhiteSpace(listaEstados))
                lista.Condicion = "CODESTADOPRESTACIONPENSION IN (" + ListaValoresIn(listaEstados) + ")";
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del estado de la prestación de auxilio
        /// </summary>
        /// <param name="listaEstados">Lista de estados separados por coma</param>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del estado de la prestación</returns>
        public LsSel CargarListaEstadoPrestacionAuxilio(String listaEstados, Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "ESTADOPRESTACIONAUXILIO_TPE", "CODESTADOPRESTACION", "ESTADOPRESTACION");
            // A blank list loads every auxilio state. Otherwise only the given codes are listed.
            if (!String.IsNullOrWhiteSpace(listaEstados))
                lista.Condicion = "CODESTADOPRESTACION IN (" + ListaValoresIn(listaEstados) + ")";
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos de los términos
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos de los términos</returns>
        public LsSel CargarListaTerminos(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(motor, "ESTADOTIEMPO_TPE", "CODESTADOTIEMPO", "ESTADOTIEMPO");
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Obtiene la salida en un alias dependiendo de su entrada.
        /// </summary>
        /// <param name="codAliasNumero">Codigo del alias.</param>
        /// <param name="codEntrada">Código de entrada a comparar.</param>
        /// <returns>Código de salida, en caso de no existir, se retorna una cadena vacía</returns>
        public String AliasNumeroDet(String codAliasNumero, String codEntrada)
        {
            // Both the alias code and the entry code are compared as text, quoted through
            // motor.Sql.Cadena.
            String SQL = "SELECT codsalida FROM AliasNumeroDet_TH WHERE codaliasnumero = " + motor.Sql.Cadena(codAliasNumero) + " AND codentrada = " + motor.Sql.Cadena(codEntrada);

            // When no alias row matches, the empty-string default is what gets returned.
            String codSalida = ((Object)motor.LeerEscalar(SQL, string.Empty)).ToString();
            return codSalida;
        }

        /// <summary>
        /// Convierte un valor texto a decimal.
        /// </summary>
        /// <param name="valor">Valor a convertir.</param>
        /// <returns>En caso de no poderse convertir, se retorna dbnull. De lo contrario, se retorna el valor convertido a decimal.</returns>
        public static object TextADecimal(string valor)
        {
            // An input that is not a number becomes DBNull.Value, so the result can be assigned
            // directly as a database parameter value. Convert.ToDecimal reads the text with the
            // current culture's decimal separator.
            if   (Validar.EsNumero(valor))
                return Convert.ToDecimal(valor);
            else
                return DBNull.Value;
        }

        /// <summary>
        /// Convierte un valor texto a fecha.
        /// </summary>
        /// <param name="valor">Valor a convertir.</param>
        /// <returns>En caso de no poderse convertir, se retorna dbnull. De lo contrario, se retorna el valor convertido a fecha.</returns>
        public static object TextADateTime(string valor)
        {
            // An input that is not a date becomes DBNull.Value. A valid date is parsed with
            // Fecha.ParseFecha, the same helper family as the Validar.EsFecha check.
            if (Validar.EsFecha(valor))
                return Fecha.ParseFecha(valor);
            else return
                    DBNull.Value;
        }

        /// <summary>
        /// Convierte un valor texto a cadena (valida si es nada) .
        /// </summary>
        /// <param name="valor">Valor a convertir.</param>
        /// <returns>En caso de no poderse convertir, se retorna dbnull. De lo contrario, se retorna el valor convertido a cadena.</returns>
        public static object TextAString(string valor)
        {
            // Null and empty text become DBNull.Value. Text made only of spaces is returned
            // unchanged.
            if (!string.IsNullOrEmpty(valor))
                return valor;
            else return
                    DBNull.Value;
        }

        /// <summary>
        /// Carga los datos del tipo de tramite
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de tramite</returns>
        public LsSel CargarListaTipoTramite(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "TIPOTRAMITE_TPE", "CODTIPOTRAMITE", "TIPOTRAMITE", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de tramite filtrado por el campo habilitarHL
        /// </summary>
        /// <param name="valorCondicion">Indica el filtro a filtrar por habilitarHL</param>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de tramite</returns>
        public LsSel CargarListaTipoTramiteCes(String valorCondicion, Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(motor, "TIPOTRAMITE_TPE", "CODTIPOTRAMITE", "TIPOTRAMITE");
            // A null filter value is turned into an empty string before quoting, so Cadena never
            // receives null. This method does not apply the three extra-item flags.
            lista.Condicion = "HABILITARHL = " + motor.Sql.Cadena(valorCondicion ?? String.Empty);
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de tramite de auxilios
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de tramite de auxilios</returns>
        public LsSel CargarListaTipoTramiteAux(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "TIPOTRAMITEAUXILIO_TPE", "CODTIPOTRAMITE", "TIPOTRAMITE", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de documento
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de documento</returns>
        public LsSel CargarListaTipoDocumento(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "TIPODOCUMENTO_TPP", "CODTIPODOCUMENTO", "TIPODOCUMENTO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            // Ordered by code so the document types appear in a fixed sequence.
            lista.ColsOrden = "CODTIPODOCUMENTO ASC";
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de documento
        /// </summary>
        /// <param name="codTipoPrestacion">codTipoPrestacion</param>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de documento</returns>
        public LsSel CargarListaTipoDocumentoBeneficiario(Decimal codTipoPrestacion, Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "TIPODOCUMENTOBENEFICIARIO_TPE", "CODTIPODOCUMENTO", "TIPODOCUMENTO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            // "#0" writes the code with no decimal part, so 12.0 becomes "12". A fractional value
            // would be rounded to a whole number in the SQL text.
            lista.Condicion = string.Format("CODTIPOPRESTACION = {0:#0}",codTipoPrestacion);
            lista.ColsOrden = "CODTIPODOCUMENTO ASC";
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de Persona
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de Persona</returns>
        public LsSel CargarListaTipoPersona(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "TIPOPERSONAAUXILIO_TPE", "CODTIPOPERSONA", "TIPOPERSONA", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.ColsOrden = "CODTIPOPERSONA ASC";
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de documento
        /// </summary>
        /// <param name="tipoValidoLista">Tipos de documento válidos separados por coma</param>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de documento</returns>
        public LsSel CargarListaTipoDocumento(String tipoValidoLista, Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "TIPODOCUMENTO_TPP", "CODTIPODOCUMENTO", "TIPODOCUMENTO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            // Unlike the state lists, there is no blank check here. A null or empty list still
            // produces an IN clause built by ListaValoresIn.
            lista.Condicion = "CODTIPODOCUMENTO IN (" + ListaValoresIn(tipoValidoLista) + ")";
            lista.ColsOrden = "CODTIPODOCUMENTO ASC";
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de cuenta
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de cuenta</returns>
        public LsSel CargarListaTipoCuenta(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "CUENTATIPO_TPP", "CODCUENTATIPO", "CUENTATIPO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de cuenta
        /// </summary>
        /// <param name="condicion">Filtro para mostrar los registros</param>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de cuenta</returns>
        public LsSel CargarListaTipoCuentaFiltro(string condicion, Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "CUENTATIPO_TPP", "CODCUENTATIPO", "CUENTATIPO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            // The condition is used as SQL text exactly as received. A blank condition leaves the
            // list unfiltered.
            if (!String.IsNullOrWhiteSpace(condicion))
                lista.Condicion = condicion;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de Banco
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de Banco</returns>
        public LsSel CargarListaBanco(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "BANCO_TH", "CODBANCO", "BANCO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de Banco
        /// </summary>
        /// <param name="condicion">Filtro para mostrar los registros</param>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de Banco</returns>
        public LsSel CargarListaBancoFiltro(string condicion, Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "BANCO_TH", "CODBANCO", "BANCO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            // The condition is used as SQL text as received. A blank condition loads every bank.
            if (!String.IsNullOrWhiteSpace(condicion))
                lista.Condicion = condicion;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de Fondo Privado
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de Fondo Privado</returns>
        public LsSel CargarListaFondoPrivado(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "FONDOPRIVADO_TPE", "CODFONDOPRIVADO", "FONDOPRIVADO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            // Private funds are ordered by name, not by code.
            lista.ColsOrden = "FONDOPRIVADO ASC";
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de Banco
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de Banco</returns>
        public LsSel CargarListaBancoFM(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "BANCO_TFM", "CODBANCO", "BANCO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de vivienda
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de vivienda</returns>
        public LsSel CargarListaTipoVivienda(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "TIPOVIVIENDA_TPE", "CODTIPOVIVIENDA", "TIPOVIVIENDA", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de parentesco
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de parentesco</returns>
        public LsSel CargarListaTipoParentesco(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "PARENTESCO_TPP", "CODPARENTESCO", "PARENTESCO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de parentesco
        /// </summary>
        /// <param name="tipoValidoLista">Parentescos a validar</param>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de parentesco</returns>
        public LsSel CargarListaTipoParentescoFiltro(String tipoValidoLista, Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "PARENTESCO_TPP", "CODPARENTESCO", "PARENTESCO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            // There is no blank check here either, so the IN clause is always built from whatever
            // ListaValoresIn returns.
            lista.Condicion = "CODPARENTESCO IN (" + ListaValoresIn(tipoValidoLista) +")";
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de parentesco
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de parentesco</returns>
        public LsSel CargarListaTipoParentescoCesantiasDefinitivas(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            // The inner join keeps only relationships listed as entries of the PREDEFBENPAR alias.
            // A relationship missing from that alias never appears in this list.
            var lista = new ListasPE(Motor, "PARENTESCO_TPP P INNER JOIN ALIASNUMERODET_TH AN ON AN.CODALIASNUMERO = 'PREDEFBENPAR' AND AN.CODENTRADA = P.CODPARENTESCO", "P.CODPARENTESCO", "P.PARENTESCO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de parentesco
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de parentesco</returns>
        public LsSel CargarListaTipoParentescoPension(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            // Same rule as the cesantías list, but limited to the entries of the PREPENBENPAR
            // alias.
            var lista = new ListasPE(Motor, "PARENTESCO_TPP P INNER JOIN ALIASNUMERODET_TH AN ON AN.CODALIASNUMERO = 'PREPENBENPAR' AND AN.CODENTRADA = P.CODPARENTESCO", "P.CODPARENTESCO", "P.PARENTESCO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de ciudad
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de ciudad</returns>
        public LsSel CargarListaCiudad(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "CIUDAD_TH", "CODCIUDAD", "CIUDAD", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.CargarDatos();
            return lista;
        }
        
        /// <summary>
        /// Carga los datos del tipo de ciudad
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de ciudad</returns>
        public LsSel CargarListaCiudadColombia(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "CIUDADCOLOMBIA_VPP", "CODCIUDAD", "CIUDADEXT", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.CargarDatos();
            return lista;
        }        

        /// <summary>
        /// Carga los datos del tipo usuario externo
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo usuario externo</returns>
        public LsSel CargarListaTipoUsuarioExterno(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "TIPOUSUARIOEXTERNO_TH", "CODTIPOUSUARIOEXTERNO", "TIPOUSUARIOEXTERNO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de prestación para la solicitud web
        /// </summary>
        /// <param name="codTipoPrestacionPadre">Código del tipo de prestación padre.</param>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos de tipos de prestación</returns>
        public LsSel CargarListaTipoPrestacionSolicitud(Decimal codTipoPrestacionPadre = -1, Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = null;
            // -1 means no parent was given. In that case the list is the types whose opciones
            // value is exactly 2.
            if (!codTipoPrestacionPadre.Equals(-1)) 
            { 
                lista = new ListasPE(motor, "TIPOPRESTACION_TPE", "CODTIPOPRESTACION", "TIPOPRESTACION");
                // The parent code is formatted with the current culture. Whole-number codes appear
                // without a decimal separator.
                lista.Condicion = String.Format("CODTIPOPRESTACIONPADRE = {0}", codTipoPrestacionPadre);
                lista.ColsOrden = "CODTIPOPRESTACION ASC";                          
            }
            else
            {
                lista = new ListasPE(motor, "TIPOPRESTACION_TPE", "CODTIPOPRESTACION", "TIPOPRESTACION");
                // This compares opciones for exact equality with 2, not by bit. A row whose
                // opciones has other bits set as well is not listed here.
                lista.Condicion = "OPCIONES = 2";
                lista.ColsOrden = "CODTIPOPRESTACION ASC";
            }
            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de prestación auxilios
        /// </summary>
        /// <param name="codTipoPrestacion">Tipo de prestación paadre</param>
        /// <param name="filtroUsuarioExterno">Filtro de consulta</param>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <param name="condicion">Condicion de consulta.</param>
        /// <returns>Datos de tipo de prestación auxilios</returns>
        public LsSel CargarListaTipoPrestacionAuxilios(Decimal codTipoPrestacion = -1, String filtroUsuarioExterno = "", Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false,Decimal condicion = 0)
        {
            ListasPE lista = null;
            
            lista = new ListasPE(motor, "TIPOPRESTACIONAUXILIO_TPE", "CODTIPOPRESTACION", "TIPOPRESTACION");
            // -1 means no parent. In that case only top-level types (CODTIPOPRESTACIONPADRE IS
            // NULL) are listed, and the user filter and the exclusion below are not applied.
            if (!codTipoPrestacion.Equals(-1))
            {
                lista.Condicion = String.Format("CODTIPOPRESTACIONPADRE = {0}", codTipoPrestacion);
                if (!String.IsNullOrWhiteSpace(filtroUsuarioExterno))
                {
                    // Exactly "S" restricts the list to types that apply to external users. Any
                    // other non-blank value restricts it to types that apply to docentes instead.
                    if (filtroUsuarioExterno == "S")
                    {
                        lista.Condicion += " AND APLICAUSUARIOEXTERNO = 'S'";
                    } else
                    {
                        lista.Condicion += " AND APLICADOCENTE = 'S'";
                    }
                }
                // A nonzero value excludes that single prestación type code from the children.
                // Zero adds no exclusion.
                if (condicion != 0)lista.Condicion+= String.Format(" AND CODTIPOPRESTACION NOT IN ({0})", condicion);
            }
                else
                {
                lista.Condicion = "CODTIPOPRESTACIONPADRE IS NULL";
                }
                // The order by code is set after the if/else, so it applies in both branches.
                lista.ColsOrden = "CODTIPOPRESTACION ASC";

            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Cargar la lista de motivo desistimiento
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del motivo de desistimiento</returns>
        public LsSel CargarListaMotivoDesistimiento(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = new ListasPE(Motor, "MOTIVODESISTIMIENTO_TPE", "CODMOTIVODESISTIMIENTO", "MOTIVODESISTIMIENTO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            // Code 99 is always left out of the selectable reasons.
            lista.Condicion = "CODMOTIVODESISTIMIENTO <> 99";
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Cargar la lista para los embargos
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de embargo</returns>
        public LsSel CargarListaEmbargoTipo(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "EMBARGOTIPO_TFM", "CODEMBARGOTIPO", "EMBARGOTIPO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Cargar la lista para los embargos
        /// </summary>
        /// <param name="codEmbargoTipo">Código del tipo de embargo</param>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del subtipo de embargo</returns>
        public LsSel CargarListaEmbargoSubTipo(Decimal codEmbargoTipo, Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "EMBARGOSUBTIPO_TFM", "CODEMBARGOSUBTIPO", "EMBARGOSUBTIPO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            // The type code is written through Motor.Sql.Numero, so the number is formatted by the
            // engine's SQL helper.
            lista.Condicion = "CODEMBARGOTIPO = " + Motor.Sql.Numero(codEmbargoTipo);
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Cargar la lista para obtener las pensiones reconocidas
        /// </summary>
        /// <param name="codEmpleado">Ids de los empleados separados por coma</param>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos de las pensiones reconocidas</returns>
        public LsSel CargarListaPensionesReconocidas(String codEmpleado = "", Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "PENSIONRECONOCIDA_VPE", "CODIGO", "DESCRIPCION", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            // A blank employee list adds no filter, and pensions of every employee are loaded.
            if (!String.IsNullOrWhiteSpace(codEmpleado))
                lista.Condicion = "CODEMPLEADO IN (" + ListaValoresIn(codEmpleado) + ")";
            lista.ColsOrden = "CODIGO ASC";
            lista.CargarDatos();
            return lista;
        }

        #region Bonos

        /// <summary>
        /// Carga los datos del tipo de prestación para bonos pensionales
        /// </summary>
        /// <param name="codTipoPrestacion">Código del tipo de prestación padre.</param>
        /// <param name="filtroUsuarioExterno">Filtro de consulta</param>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos de tipos de prestación</returns>
        public LsSel CargarListaTipoPrestacionBonos(Decimal codTipoPrestacion = -1, String filtroUsuarioExterno = "", Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = null;

            lista = new ListasPE(motor, "TIPOPRESTACIONBONO_TPE", "CODTIPOPRESTACION", "TIPOPRESTACION");
            // -1 lists the top-level bond types. Any other value lists the children of that
            // parent. The order by code applies to both.
            if (!codTipoPrestacion.Equals(-1))
            {
                lista.Condicion = String.Format("CODTIPOPRESTACIONPADRE = {0}", codTipoPrestacion);
            }
            else
            {
                lista.Condicion = "CODTIPOPRESTACIONPADRE IS NULL";
            }
            lista.ColsOrden = "CODTIPOPRESTACION ASC";

            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos de la lista de tipos de trámites para bonos pensionales.
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de trámite de bonos pensionales</returns>
        public LsSel CargarListaTipoTramiteBono(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "TIPOTRAMITEBONO_TPE", "CODTIPOTRAMITE", "TIPOTRAMITE", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.CargarDatos();
            return lista;
        }
        #endregion

        #region Bonos por traslados
        /// <summary>
        /// Carga los datos del tipo de resultado bono por traslado
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos de los tipos de resultado del bono por traslado</returns>
        public LsSel CargarListaResultadoBonoTraslado(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "RESULTBONOSTRASLADOS_TPE", "CODRESULTBONOSTRASLADOS", "RESULTBONOSTRASLADOS", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos del tipo de prestación para bonos por traslados
        /// </summary>
        /// <param name="codTipoPrestacion">Código del tipo de prestación padre.</param>
        /// <param name="filtroUsuarioExterno">Filtro de consulta</param>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos de tipos de prestación</returns>
        public LsSel CargarListaTipoPrestacionTraslado(Decimal codTipoPrestacion = -1, String filtroUsuarioExterno = "", Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            ListasPE lista = null;

            lista = new ListasPE(motor, "TIPOPRESTACIONTRASLADO_TPE", "CODTIPOPRESTACION", "TIPOPRESTACION");
            // Same rule as for bonds: -1 gives the top-level transfer types, and any other value
            // gives that parent's children.
            if (!codTipoPrestacion.Equals(-1))
            {
                lista.Condicion = String.Format("CODTIPOPRESTACIONPADRE = {0}", codTipoPrestacion);
            }
            else
            {
                lista.Condicion = "CODTIPOPRESTACIONPADRE IS NULL";
            }
            lista.ColsOrden = "CODTIPOPRESTACION ASC";

            lista.AgregarItemTodo = agregarItemTodo;
            lista.AgregarSeleccionar = agregarItemSeleccionar;
            lista.AgregarItemNinguno = agregarItemNinguno;
            lista.CargarDatos();
            return lista;
        }

        /// <summary>
        /// Carga los datos de la lista de tipos de trámites para bonos por traslados.
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de trámite de bonos por traslados</returns>
        public LsSel CargarListaTipoTramiteTraslado(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "TIPOTRAMITETRASLADO_TPE", "CODTIPOTRAMITE", "TIPOTRAMITE", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.CargarDatos();
            return lista;
        }

        #endregion
        #region tutelas

        /// <summary>
        /// Carga los datos de la lista de tipos de fallo.
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de fallo</returns>
        public LsSel CargarListaTipoFalloPrestacion(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "TIPOFALLO_TPE", "CODTIPOFALLO", "TIPOFALLO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.CargarDatos();
            return lista;
        }
        /// <summary>
        /// Loads the tutela instance types for selection, with the same optional extra items as the
        /// other lists.
        /// </summary>
        public LsSel CargarListaInstanciasFallo(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "TIPOINSTANCIATUTELA_TPE", "CODTIPOINSTANCIA", "TIPOINSTANCIA", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.CargarDatos();
            return lista;
        }
        #endregion

        /// <summary>
        /// Carga los datos del tipo de pago
        /// </summary>
        /// <param name="agregarItemTodo">Indica si agrega el texto TODOS.</param>
        /// <param name="agregarItemSeleccionar">Indica si agrega el texto SELECCIONAR.</param>
        /// <param name="agregarItemNinguno">Indica si agrega el texto NINGUNO.</param>
        /// <returns>Datos del tipo de pago</returns>
        public LsSel CargarListaTipoPago(Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false)
        {
            var lista = new ListasPE(Motor, "TIPOPAGOAUXILIO_TPE", "CODTIPOPAGO", "TIPOPAGO", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            lista.ColsOrden = "CODTIPOPAGO ASC";
            lista.CargarDatos();
            return lista;
        }
        /// <summary>
        /// Arma la lista de valores para una condición IN a partir de valores separados por coma.
        /// </summary>
        /// <param name="lista">Valores separados por coma.</param>
        /// <returns>Valores listos para la condición IN.</returns>
        private String ListaValoresIn(String lista)
        {
            // A null list is read as an empty string, so Split never throws. The split is on every
            // comma, even one inside quotes. "1,'a,b'" gives the three pieces "1", "'a" and "b'",
            // and neither of the last two counts as a quoted value.
            String[] partes = (lista ?? String.Empty).Split(',');
            for (Int32 i = 0; i < partes.Length; i++)
            {
                String valor = partes[i].Trim();
                // A value the caller already wrapped in single quotes is unwrapped, and its
                // doubled quotes are undone, before it is quoted again below. Without this it
                // would be quoted twice. For example, 'A''B' becomes A'B. The length check keeps a
                // lone quote from reaching Substring(1, -1), which would throw.
                if (valor.Length >= 2 && valor.StartsWith("'") && valor.EndsWith("'"))
                    valor = valor.Substring(1, valor.Length - 2).Replace("''", "'");
                // Numeric entries go into the IN list bare and all others go through
                // motor.Sql.Cadena. " 5 , x " therefore yields 5 unchanged, followed by x as
                // produced by Cadena.
                partes[i] = Validar.EsNumero(valor) ? valor : motor.Sql.Cadena(valor);
            }
            return String.Join(",", partes);
        }

        public LsSel CargarListaTipoPension(Decimal codCategoriaPension,Boolean agregarItemTodo = false, Boolean agregarItemSeleccionar = false, Boolean agregarItemNinguno = false,Boolean esHumanoEL=false)
        {
            var lista = new ListasPE(Motor, "TIPOPENSION_TPE", "CODTIPOPENSION", "TIPOPENSION", agregarItemTodo, agregarItemSeleccionar, agregarItemNinguno);
            // By default, only types of the given category that are not themselves categories are
            // listed: ESCATEGORIA is null or 'N'.
            lista.Condicion = "CODCATEGORIAPENSION = " + Motor.Sql.Numero(codCategoriaPension) + " AND (ESCATEGORIA IS NULL OR ESCATEGORIA = 'N')";
            // When the configuration flag is "S" and this is not the esHumanoEL case, the whole
            // condition is replaced. The category filter from the previous line is dropped, and
            // the allowed pension types come from a configured comma-separated list.
            if(!esHumanoEL && Motor.LeerConfiguracion2EF("PREPEN_VALTIPOPENINV", "N") == "S")
            {
                // The configured text is put into the IN clause as read. It does not pass through
                // ListaValoresIn, so it must already be a valid SQL value list.
                String listaTP = Motor.LeerConfiguracion2EF("PREPEN_TIPOPENINV", "92,10,11");
                lista.Condicion = "CODTIPOPENSION in (" + listaTP + ") AND (ESCATEGORIA IS NULL OR ESCATEGORIA = 'N')";
            }
            lista.CargarDatos();
            return lista;
        }
      
    }
}
