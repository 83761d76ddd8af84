/*
 * Builds the client-side JavaScript for a lookup popup, and the inline `javascript:` handlers that
 * open it or return a value from it. The `Buscar` script goes on the page that owns the input
 * fields, and the `RetornarBuscar` script goes on the popup page. Each `...Il` builder joins a
 * table name, two column names, a filter condition and the two target element ids into a
 * `;`-separated string. It encrypts that string with `Encriptar.Encripta` and emits a call that
 * passes it as the `Token` query parameter. When the user picks a row, the popup calls back into
 * its opener, which fills both fields and, for the postback variants, submits the form.
 */
using EVROLIN.HG.Proceso;
using System;
using System.Text;
using System.Web;

namespace EVROLIN.HG.Web
{
    /// <summary>
    /// Every member is static, so callers use the class only as a set of string builders.
    /// </summary>
    public class BuscarJs
    {
        #region Constructor

        /// <summary>
        /// Does nothing; no member reads instance state.
        /// </summary>
        public BuscarJs()
        {
        }

        #endregion

        /// <summary>
        /// Returns the opener-side script block with three functions. `Buscar` and
        /// `BuscarConPostBack` open the same 'Buscar' window on `Buscar.aspx`, differing only in
        /// the flag they set. `AsignarBuscar` is the callback the popup invokes to write the chosen
        /// code and description.
        /// </summary>
        public static string Buscar()
        {
            string Js;
            // The function text is concatenated between whatever `Scripts.Encabezado()` and
            // `Scripts.Pie()` return, so a caller gets one complete block to emit.
            Js = Scripts.Encabezado();
            // `bBuscarPostBack` is one page-level flag, overwritten by whichever opener function
            // ran last; `AsignarBuscar` reads it later, when the popup answers. Both openers
            // return false, so the inline handlers built below cancel the element's default
            // action. `AsignarBuscar` fires `__doPostBack` with the code field's id as the event
            // target, only when the flag is true.
            Js += "var bBuscarPostBack=false;" +
                  "function Buscar(Token,ObjCodigo,ObjDescripcion)\r\n" +
                  "{\r\n" +
                  "bBuscarPostBack=false;\r\n" +
                  "var s='Buscar.aspx?Token='+Token+'&ObjCodigo=' + ObjCodigo + '&ObjDescripcion='+ObjDescripcion;\r\n" +
                  "  popup = window.open(s,'Buscar','resizable,scrollbars=1,width=650,height=500,left=100,top=100,modal=yes');\r\n" +
                  "  return (false);\r\n" +
                  "}\r\n\r\n" +
                  "" +
                  "function BuscarConPostBack(Token,ObjCodigo,ObjDescripcion)\r\n" +
                  "{\r\n" +
                  "bBuscarPostBack=true;\r\n" +
                  "var s='Buscar.aspx?Token='+Token+'&ObjCodigo=' + ObjCodigo + '&ObjDescripcion='+ObjDescripcion;\r\n" +
                  "  popup = window.open(s,'Buscar','resizable,scrollbars=1,width=650,height=500,left=100,top=100,modal=yes');\r\n" +
                  "  return (false);\r\n" +
                  "}\r\n\r\n" +
                  "" +
                  "function AsignarBuscar(ObjCodigo,ObjDescripcion,ValorCodigo,ValorDescripcion)\r\n" +
                  "{\r\n" +
                  " document.getElementById(ObjDescripcion).value=ValorDescripcion;\r\n" +
                  " document.getElementById(ObjCodigo).value=ValorCodigo;\r\n" +
                  " if(bBuscarPostBack)\r\n" +
                  "   __doPostBack(ObjCodigo,'');\r\n" +
                  "}\r\n\r\n";

            // The footer is appended last so it closes what the header opened.
            Js += Scripts.Pie();
            return Js;
        }

        /// <summary>
        /// Returns the popup-side script. `RetornarBuscar` calls `window.opener.AsignarBuscar`, so
        /// the opener page must have emitted the `Buscar()` block. It then closes the popup and
        /// returns false to cancel the click.
        /// </summary>
        public static string RetornarBuscar()
        {
            string Js;
            Js = Scripts.Encabezado();
            Js += "function RetornarBuscar(ObjCodigo,ObjDescripcion,ValorCodigo,ValorDescripcion)\r\n" +
                  "{\r\n" +
                  "  window.opener.AsignarBuscar(ObjCodigo,ObjDescripcion,ValorCodigo,ValorDescripcion);\r\n" +
                  "  self.close();\r\n" +
                  "  return (false);\r\n" +
                  "}\r\n";
            Js += Scripts.Pie();
            return Js;
        }

        /// <summary>
        /// Builds the inline handler for one result row in the popup; the arguments become the
        /// literal arguments of `RetornarBuscar`.
        /// </summary>
        public static string RetornarBuscarIl(string ObjCodigo, string ObjDescripcion, string ValorCodigo, string ValorDescripcion)
        {
            // `JavaScriptStringEncode` escapes characters such as quotes and backslashes in the
            // code and description values, so they cannot end the single-quoted literals. The two
            // element ids are inserted as given.
            return "javascript:return RetornarBuscar('" + ObjCodigo + "','" + ObjDescripcion + "','" + HttpUtility.JavaScriptStringEncode(ValorCodigo) + "','" + HttpUtility.JavaScriptStringEncode(ValorDescripcion) + "')";
        }

        /// <summary>
        /// Core builder for a non-postback lookup. Only `Tabla` and `Condicion` get their single
        /// quotes escaped; `Codigo`, `Descripcion` and the ids go into the token verbatim.
        /// </summary>
        public static string BuscarIl(string Tabla, string Codigo, string Descripcion, string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            StringBuilder Param = new StringBuilder();
            
            // `Append` returns the same builder, so the reassignment keeps the same instance.
            Param = Param.Append(Condicion);
            // Each `'` becomes `\'`, and that backslash becomes part of the plaintext that is
            // encrypted.
            Param.Replace("'", @"\'");
            Condicion = Param.ToString();
            
            // The builder is emptied and reused for the table name, so `Condicion` text does not
            // leak into `Tabla`.
            Param.Clear();

            Param.Append(Tabla);
            Tabla = Param.Replace("'", "\\" + "'").ToString();

            // Example: `Tabla` "PPCiudad", `Codigo` "CodCiudad", `Descripcion` "Ciudad",
            // `Condicion` "Pais = 'CO'" and ids "txtCod"/"txtDesc" give
            // "PPCiudad;CodCiudad;Ciudad;Pais = \'CO\';txtCod;txtDesc". A field that itself
            // contains `;` adds an extra separator, and empty fields still keep their `;`.
            string Cadena= Tabla +";"+ Codigo +";"+ Descripcion +";"+ Condicion +";"+ ObjCodigo +";"+ ObjDescripcion; 
            // The element ids appear twice: inside the encrypted token and as plain arguments that
            // end up in the popup URL.
            return "javascript:return Buscar('" + Encriptar.Encripta(Cadena) + "','" + ObjCodigo + "','" + ObjDescripcion + "');";
        }
        
        
        /// <summary>
        /// Same token as `BuscarIl`, but the handler first resets the form named 'Form1' before
        /// opening the popup.
        /// </summary>
        public static string BuscarEnCascadaCombo1(string Tabla, string Codigo, string Descripcion, string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            StringBuilder Param = new StringBuilder();

            Param.Append(Condicion);
            Param.Replace("'", @"\'");
            Condicion = Param.ToString();
            Param.Clear();

            Param.Append(Tabla);
            Tabla = Param.Replace("'", "\\" + "'").ToString();

            string Cadena = Tabla + ";" + Codigo + ";" + Descripcion + ";" + Condicion + ";" + ObjCodigo + ";" + ObjDescripcion;

            // The reset runs before `Buscar` in the same handler, so the form's inputs go back to
            // their initial values before the lookup opens. The page must have a form named
            // 'Form1'.
            return "javascript:document.forms['Form1'].reset(); return Buscar('" + Encriptar.Encripta(Cadena) + "','" + ObjCodigo + "','" + ObjDescripcion + "');";
        }

        #region BuscarLlamados


        /// <summary>
        /// Chooses between the two core builders with the same arguments; `postBack` defaults to
        /// false, which gives the plain `Buscar` call.
        /// </summary>
        public static string BuscarEdificio_TSSIl(string Condicion, string ObjCodigo, string ObjDescripcion, bool postBack = false)
        {
            if (postBack)
                return BuscarConPostBackIl("CENTROTRABAJO_TSS", "CODCENTROTRABAJO", "CENTROTRABAJO", Condicion, ObjCodigo, ObjDescripcion);
                else return BuscarIl("CENTROTRABAJO_TSS", "CODCENTROTRABAJO", "CENTROTRABAJO", Condicion, ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// Postback lookup on "PPCiudad" that keeps the caller's condition.
        /// </summary>
        public static string BuscarCiudadConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("PPCiudad", "CodCiudad", "Ciudad", Condicion, ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// Cascading variant: the condition can hold the placeholder `?p1`, which is replaced with
        /// `idCampoPadre`. The token carries a seventh field, and the handler calls
        /// `BuscarEnCascada`, which is not one of the functions emitted by `Buscar()`.
        /// </summary>
        public static string BuscarEnCascadaCombo2(string tabla, string codigo, string descripcion, string condicion, string objCodigo, string objDescripcion, string idCampoPadre)
        {
            StringBuilder Param = new StringBuilder();

            Param.Append(condicion);
            Param.Replace("'", @"\'");
            condicion = Param.ToString();
            // Substitution happens after quote escaping, so it covers only the text that was in
            // `condicion`. Example: "CODPAIS = ?p1" with `idCampoPadre` "txtPais" becomes "CODPAIS
            // = txtPais".
            condicion = condicion.Replace("?p1", idCampoPadre);
            Param.Clear();

            Param.Append(tabla);
            tabla = Param.Replace("'", "\\" + "'").ToString();

            // `idCampoPadre` is appended as a seventh field, so this token has one more `;`
            // segment than the tokens of the other builders.
            string Cadena = tabla + ";" + codigo + ";" + descripcion + ";" + condicion + ";" + objCodigo + ";" + objDescripcion + ";" + idCampoPadre;

            // Unlike the other builders, it does not pass a token-free handler; it calls
            // `BuscarEnCascada` with the encrypted token and both ids.
            return "javascript:return BuscarEnCascada('" + Encriptar.Encripta(Cadena) + "', '" + objCodigo + "','" + objDescripcion + "');";
        }

        /// <summary>
        /// Same token construction as `BuscarIl`; the only difference is that the handler calls
        /// `BuscarConPostBack`, so choosing a value submits the page.
        /// </summary>
        public static string BuscarConPostBackIl(string Tabla, string Codigo, string Descripcion, string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            StringBuilder Param = new StringBuilder();
            Param.Append(Condicion);
            Param.Replace("'", @"\'");
            Condicion = Param.ToString();

            Param.Clear();

            Param.Append(Tabla);
            Tabla = Param.Replace("'", "\\" + "'").ToString();

            string Cadena = Tabla + ";" + Codigo + ";" + Descripcion + ";" + Condicion + ";" + ObjCodigo + ";" + ObjDescripcion;
            // Because `BuscarConPostBack` sets `bBuscarPostBack` before opening, the popup's later
            // `AsignarBuscar` call ends in `__doPostBack`.
            return "javascript:return BuscarConPostBack('" + Encriptar.Encripta(Cadena) + "','" + ObjCodigo + "','" + ObjDescripcion + "');";
        }

        /// <summary>
        /// Passes "EMPLEADO" with empty column names and an empty condition, so only the table and
        /// ids carry information in the token.
        /// </summary>
        public static string BuscarEmpleado01Il(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("EMPLEADO", "", "", "", ObjCodigo, ObjDescripcion);
        }

        public static string BuscarAccionAuditoriaConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("Auditoria_TH", "Accion", "Accion", Condicion, ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// Despite the name, it emits the plain `Buscar` call, so picking a value fills the fields
        /// without a postback. The column and condition fields are sent empty.
        /// </summary>
        public static string BuscarTipoPensionConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarIl("PPTipoPension", "", "", "", ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// Also a plain `Buscar` call with empty column and condition fields, as in the three
        /// wrappers that follow.
        /// </summary>
        public static string BuscarUdidadPresupuestalConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarIl("PPUnidadPresupuestal", "", "", "", ObjCodigo, ObjDescripcion);
        }

        public static string BuscarFuentePresupuestalConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarIl("PPFuentePresupuestal", "", "", "", ObjCodigo, ObjDescripcion);
        }
        public static string BuscarCuentaPresupuestalConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarIl("PPCuentaPresupuestal", "", "", "", ObjCodigo, ObjDescripcion);
        }
        public static string BuscarArchivoCargadosConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // Postback lookup; here the caller's condition is passed through unchanged.
            return BuscarConPostBackIl("ArchivosCargados_TBS", "CodArchivo", "Nombre", Condicion, ObjCodigo, ObjDescripcion);
        }
        public static string BuscarEmpleadoConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("EMPLEADO", "", "", "", ObjCodigo, ObjDescripcion);
        }
        public static string BuscarEvaluacionConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("Evaluacion_ted", "CodEvaluacion", "Evaluacion", Condicion, ObjCodigo, ObjDescripcion);
        }
        public static string BuscarEvaluacionEmpleadosModeloconPostBack(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // The code column field holds "DISTINCT CODEMPLEADO", and that text is carried
            // verbatim in the token's second segment.
            return BuscarConPostBackIl("EVALUACIONEMPLEADO2_VED", "DISTINCT CODEMPLEADO", "NOMBREEVALUADO", Condicion, ObjCodigo, ObjDescripcion);
        }
        public static string BuscarEvaluacionEmpleadosModeloconPostBackJefeInmediato(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("EVALUACIONEMPLEADO22_VED", "DISTINCT CODEMPLEADO", "NOMBREEVALUADO", Condicion, ObjCodigo, ObjDescripcion);
        }
        public static string BuscarCargoEmpresaConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("cargoempresa_tpp", "CODCARGOEMPRESA", "CARGOEMPRESA", Condicion, ObjCodigo, ObjDescripcion);
        }
        public static string BuscarRefSolicitudConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("EscalafonSolicitud_VIGE", "NumRadicacion", "Solicitud", Condicion, ObjCodigo, ObjDescripcion);
        }
        public static string BuscarRefAusenciaConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("Ausencia_VISS", "SecuenciaAusencia", "Ausencia", Condicion, ObjCodigo, ObjDescripcion);
        }
        public static string BuscarActividadTipoConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("ActividadTipo_TBS", "CodActividadTipo", "ActividadTipo", Condicion, ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// Plain lookup that forwards the caller's condition.
        /// </summary>
        public static string BuscarCentroCostoIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarIl("CentroCosto_TPP", "CodCentroCosto", "CentroCosto", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarMedicimaPrepagada(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // Always sends an empty condition in the token, whatever `Condicion` holds.
            return BuscarIl("MedicinaPrepagada_TCL", "CODFONDO", "FONDO", "", ObjCodigo, ObjDescripcion);
        }

        public static string BuscarMedicimaPrepagadaPostBack(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("MedicinaPrepagada_TCL", "CODFONDO", "FONDO", "", ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// Same table as `BuscarCiudadConPostBackIl`, but with a plain `Buscar` call and empty
        /// column and condition fields.
        /// </summary>
        public static string BuscarCiudadIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarIl("PPCiudad", "", "", "", ObjCodigo, ObjDescripcion);
        }
        public static string BuscarCiudadxPaisIl(String Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarConPostBackIl("PAISXCUIDAD_VITH", "CODCIUDAD", "CIUDAD", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarInstitucionIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarIl("HGInstitucion", "", "", "", ObjCodigo, ObjDescripcion);
        }

        public static string BuscarDiagnosticoTipoIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarIl("DiagnosticoTipo_TCL", "CodDiagnosticoTipo", "DiagnosticoTipo", Condicion, ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// Takes no condition parameter; the token's condition segment is empty.
        /// </summary>
        public static string BuscarCiudadExt(string ObjCodigo, string ObjDescripcion)
        {
            return BuscarIl("CIUDAD_VPP", "CODCIUDAD", "CIUDADEXT", "", ObjCodigo, ObjDescripcion);
        }

        public static string BuscarEntidadSalud(string ObjCodigo, string ObjDescripcion)
        {
            return BuscarIl("ENTIDADSALUD_TSS", "CODENTIDADSALUD", "ENTIDADSALUD", "", ObjCodigo, ObjDescripcion);
        }

        public static string BuscarEmpresaContinuidadIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarIl("EmpresaDirectorio_TH", "CodEmpresa", "Empresa", Condicion, ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// Despite the name, it calls `BuscarIl`, so no postback follows the selection.
        /// </summary>
        public static string BuscarActividadConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarIl("Actividad_TBS", "CodActividad", "Actividad", Condicion, ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// Empty column names with the caller's condition; plain `Buscar` call, as in the next
        /// wrapper.
        /// </summary>
        public static string BuscarReportePersonalizableConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarIl("AHReporte", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarConexionConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarIl("AHConexion", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarFormularioConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("FiaFormulario_VRCL", "PeriodoSecFormulario", "PeriodoFormulario", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarCompensatorioProcesoConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // Postback lookup with every field but the table and ids empty.
            return BuscarConPostBackIl("CLCompensatorioProceso", "", "", "", ObjCodigo, ObjDescripcion);
        }

        public static string BuscarUsuarioConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("AHUsuario", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarModuloAuditoriaConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("MODULOAUDITORIA_VITH", "CodModuloAuditoria", "ModuloAuditoria", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarVacacionesColectivasConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("VacacionesColectivas_TCL", "CodVacacionesColectivas", "VacacionesColectivas", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarArchivoConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("Archivo_TH", "CodArchivo", "ArchivoNombre", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarModeloEvaluacionConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("EVALUACIONMODELO_TED", "CODMODELO", "DESCRIPCION", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarEvidenciaConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("EVALEVIDENCIAEMPLEADO_TED", "CODEVIDENCIA", "EVIDENCIA", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarEntidadAseguradoraConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarIl("PPEntidadAseguradora", "", "", "", ObjCodigo, ObjDescripcion);
        }

        /// <summary>
        /// Plain lookup on "USUARIO_TH"; the next wrapper uses the same columns against
        /// "USUARIOROL_VPP".
        /// </summary>
        public static string BuscaUsuario_TH(String Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarIl("USUARIO_TH", "USUARIO", "DESCRIPCIONUSUARIO", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscaUsuarioRol_TH(String Condicion, String ObjCodigo, String ObjDescripcion)
        {
            return BuscarIl("USUARIOROL_VPP", "USUARIO", "DESCRIPCIONUSUARIO", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarEmpleado_VIPPIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarIl("Empleado_VIPP", "CodEmpleado", "Empleado", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarElemento(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarIl("ELEMENTODOTACION_TPP", "CODELEMENTODOTACION", "ELEMENTODOTACION", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarProcesoProductivoConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("PROCESOPRODUCTIVO_TSS", "CODPROCESOPRODUCTIVO", "PROCESOPRODUCTIVO", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarTerceroConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("Terceros_Tcl", "CodTercero", "Tercero", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarBancoConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("BANCO_TH", "CODBANCO", "BANCO", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarPaisConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("PAIS_TH", "CODPAIS", "PAIS", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarActividadEconomicaConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("ACTIVIDADECONOMICA_TH", "CODACTIVIDAD", "ACTIVIDAD", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarGrupoConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("GRUPO_TAH", "CODALTERNO", "GRUPO", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarGrupoConPostBackIl1(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("GRUPO_TAH", "CODGRUPO", "GRUPO", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarConceptoDescuentoConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // Uses a fixed condition in place of the caller's. Its quotes around N are escaped to
            // `\'N\'` by `BuscarConPostBackIl` before encryption.
            return BuscarConPostBackIl("Concepto_tcl", "codconcepto", "concepto", "descuentolibranzatipo <> 'N' and  descuentolibranzatipo is not null", ObjCodigo, ObjDescripcion);
        }

        public static string BuscarOperadorLibranzaConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // The C# literal is "TIPO = 'O'", which `BuscarConPostBackIl` turns into "TIPO =
            // \'O\'" inside the token.
            return BuscarConPostBackIl("TERCEROS_TCL", "CODTERCERO", "TERCERO", "TIPO = \'O\'", ObjCodigo, ObjDescripcion);
        }

        public static string BuscarReportesSeleccionadosconPostBack(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // As in the evaluation wrappers above, `DISTINCT` rides in the code column field.
            return BuscarConPostBackIl("ReportesSeleccionados_TH", "DISTINCT CodReporte", "Reporte", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarEntidadesSaludPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("ENTIDADSALUD_TSS", "CODENTIDADSALUD", "ENTIDADSALUD", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarDiagnosticoTipoPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarConPostBackIl("DIAGNOSTICOTIPO_TCL", "CODDIAGNOSTICOTIPO", "DIAGNOSTICOTIPO", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarEmpleadoXDependenciaConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // The table field carries "EMPLEADO_VIPP EV", including the space and the trailing
            // token; only quotes are escaped, so both pass into the token as written.
            return BuscarConPostBackIl("EMPLEADO_VIPP EV", "CODEMPLEADO", "EMPLEADO", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarDependenciaConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // The description column field keeps its trailing space in the token.
            return BuscarConPostBackIl("DEPENDENCIA_TEO", "CODDEPENDENCIA", "DEPENDENCIA ", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarPeriodo(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // Both column fields refer to `CODDOTACIONENTREGA`, with `DISTINCT` on the code field.
            return BuscarConPostBackIl("DOTACIONENTREGA_TPP", "DISTINCT CODDOTACIONENTREGA", "CODDOTACIONENTREGA", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarDependencia_TEOIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // Plain lookup on "PPDependencia" with empty column names; the caller's condition is
            // kept.
            return BuscarIl("PPDependencia", "", "", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarDepartamento(string condicion, string objCodigo, string objDescripcion)
        {
            return BuscarIl("DEPARTAMENTO_TH", "CODDEPARTAMENTO", "DEPARTAMENTO", condicion, objCodigo, objDescripcion);
        }

        public static string BuscarBanco(string condicion, string objCodigo, string objDescripcion)
        {
            return BuscarIl("BANCO_TH", "CODBANCO", "BANCO", condicion, objCodigo, objDescripcion);
        }

        /// <summary>
        /// Builds its own condition from a bank code in place of taking one from the caller.
        /// </summary>
        public static string BuscarSucursal(string codBanco, string ObjCodigo, string ObjDescription)
        {
            // Default used when `codBanco` is null, blank or not a whole number.
            string condicion = "CODBANCO = 0";
            // The text is trimmed and parsed as a long, so the condition only ever holds the
            // formatted number. Example: " 15 " gives "CODBANCO = 15", while "12a" or "" keep
            // "CODBANCO = 0".
            if(!string.IsNullOrWhiteSpace(codBanco) && long.TryParse(codBanco.Trim(), out long numBanco))
                condicion = "CODBANCO = " + numBanco;

            // The computed condition goes through `BuscarIl`; it contains no quotes, so escaping
            // leaves it unchanged.
            return BuscarIl("BANCOSUCURSAL_TH", "CODBANCOSUCURSAL", "BANCOSUCURSAL", condicion, ObjCodigo, ObjDescription);
        }

        public static string BuscarEntidadSaludPensionado(string condicion, string objCodigo, string objDescripcion)
        {
            // Plain lookup; the description column field is "UT".
            return BuscarIl("ENTIDADSALUDPENSIONADO_TPP","CODENTIDADSALUDPENSIONADO","UT", condicion,objCodigo,objDescripcion);
        }

        public static string BuscarDiagnosticoPensionado(string condicion, string objCodigo, string objDescripcion)
        {
            // Plain lookup whose description column field is "CODIGODIAGNOSTICO".
            return BuscarIl("DIAGNOSTICOPENSIONADO_VPP","CODDIAGNOSTICOPENSIONADO","CODIGODIAGNOSTICO", condicion,objCodigo,objDescripcion);
        }
        #endregion
    }
}
