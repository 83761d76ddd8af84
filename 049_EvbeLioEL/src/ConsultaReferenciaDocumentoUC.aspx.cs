/*
 * Looks up documents by a reference number for the entity named in the Ent request parameter,
 * shows matches in a grid, and streams the stored file when a grid row's edit command fires. A
 * request that carries both Ref and Tk runs the lookup on first load against reference and token.
 * Otherwise the user types a reference and the search button posts back, with an optional
 * reCAPTCHA v3 check through ValidateCaptcha in front of the search. Every database access first
 * calls CrearConexion, which builds the Motor field that PeticionBD uses. The last reference that
 * returned rows is kept in ViewState under RefValidada, and only that value drives the download.
 */
using System;
using EVROLIN.HG.BD;
using System.Data;
using System.Configuration;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Net;
using System.Net.Mail;
using EVROLIN.HG.Comun;
using Newtonsoft.Json;
using System.Collections.Specialized;
using System.Globalization;

namespace EvbeLio.EL
{
    public partial class ConsultaReferenciaDocumentoUC : System.Web.UI.Page
    {
        /// <summary>
        /// Read from the Ent request parameter on every load. It scopes every query and is passed
        /// to the Certificado, and an empty value makes the captcha path refuse the search.
        /// </summary>
        private string sEntidad = string.Empty;  
        /// <summary>
        /// Assigned only by CrearConexion, so every PeticionBD use must come after a call to it in
        /// the same request.
        /// </summary>
        private Motor Motor;
        private AppSettingsReader configurationAppSettings;
        /// <summary>
        /// Only the exact value "N" skips the captcha; any other value, including null when the
        /// setting is missing, requires validation.
        /// </summary>
        protected string sCaptchaEnabled = "";
        protected string ReCaptchaLlavePublica;
        /// <summary>
        /// Static so the static ValidateCaptcha can read it. Page_Load rewrites it from config, and
        /// it is shared by all requests in the application.
        /// </summary>
        private static string ReCaptchaLlavePrivada;
        protected void Page_Load(object sender, EventArgs e)
        {
            sEntidad = Request.Params["Ent"];
            sCaptchaEnabled = ConfigurationManager.AppSettings["Captcha"];

            // Cargar las llaves desde appSettings
            if (string.IsNullOrWhiteSpace(ReCaptchaLlavePublica))
            {
                // The public key is an instance field, so it is empty on each new page instance
                // and both keys are reloaded on every request.
                ReCaptchaLlavePublica = ConfigurationManager.AppSettings["ReCaptchaLlavePublica"];
                ReCaptchaLlavePrivada = ConfigurationManager.AppSettings["ReCaptchaLlavePrivada"];
            }

            configurationAppSettings = new System.Configuration.AppSettingsReader();

            if (!this.Page.IsPostBack)
            {
                // Ref and Tk come from query string or form values through Request.Params.
                string sReferencia = Request.Params["Ref"];
                string sToken = Request.Params["Tk"];
                if (!string.IsNullOrWhiteSpace(sReferencia) || !string.IsNullOrWhiteSpace(sToken))
                {                   
                    // Exactly one of Ref and Tk is present: hide the search controls and stop, so
                    // a partial link neither searches nor falls back to manual entry.
                    if (string.IsNullOrWhiteSpace(sReferencia) || string.IsNullOrWhiteSpace(sToken))
                    {
                        btnBuscar.Visible = false;
                        txtNumReferencia.Visible = false;
                        return;
                    }
                }

                // Both are present: look up by reference and token, then hide the search box while
                // keeping the reference in it.
                if (!string.IsNullOrWhiteSpace(sReferencia) && !string.IsNullOrWhiteSpace(sToken))
                {
                    string sRetorno = CrearConexion();
                    // CrearConexion returns "1" on failure, after it has already written the
                    // reason to lblMensaje.
                    if (sRetorno != "1")
                    {
                        try
                        {
                            using (PeticionBD Datos = new PeticionBD(Motor))
                            {
                                Datos.CargarFiltroPorReferenciaYPeticion(sEntidad, sReferencia, sToken);

                                DataTable dtSource = Datos.DataSourceFiltro;
                                if (dtSource != null && dtSource.Rows.Count > 0)
                                {
                                    dgPeticiones.DataSource = dtSource;
                                    dgPeticiones.DataBind();
                                    // Stored only when rows were found, so RowEditing downloads
                                    // nothing for a reference that matched no rows.
                                    ViewState["RefValidada"] = sReferencia;
                                }
                                else
                                    Label1.Text = "No se ha encontrado informacion.";
                            }

                            btnBuscar.Visible = false;
                            txtNumReferencia.Text = sReferencia;
                            txtNumReferencia.Visible = false;
                        }
                        catch (Exception ex)
                        {
                            Label1.Text = "Error al actualizar contraseña." + ex.Message;                         
                        }
                    }
                }
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // With submit behaviour off, ASP.NET renders onclick as this script followed by its
            // own __doPostBack call. Because the script starts with return, the appended call
            // never runs, so onBuscarClick must post back itself, using the unique name passed as
            // its second argument, to reach btnBuscar_Click.
            btnBuscar.UseSubmitBehavior = false;

            // Inyectar onclick real que llama al helper y usa __doPostBack con el nombre del botón
            btnBuscar.OnClientClick = string.Format(
                "return onBuscarClick('{0}', '{1}');",
                btnBuscar.ClientID,
                btnBuscar.UniqueID
            );
        }

        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            // Cleared first so a message from an earlier postback is not shown alongside this
            // result.
            Label1.Text = string.Empty;

            bool isValid = false;

            // Captcha disabled: search directly, without the entity check that the captcha path
            // applies.
            if (sCaptchaEnabled == "N")
            {
                ProcesarDocumento();
            }
            else
            {
                try
                {

                    string responseToken = Request.Form["g-Recaptcha-Response"];

                    // Punto de corte
                    float minScore;
                    // A missing setting, unparsable text or out-of-range value all fall back to
                    // 0.5. For example, "0.7" gives 0.7 and "1.3" becomes 0.5.
                    try
                    {
                        // Invariant para as se parsea bien los '.'                      
                        minScore = float.Parse(ConfigurationManager.AppSettings["CaptchaMinScore"],
                                               NumberStyles.Float,
                                               CultureInfo.InvariantCulture);

                        if (minScore < 0f || minScore > 1f) minScore = 0.5f; // saneo
                    }
                    catch
                    {
                        minScore = 0.5f;
                    }

                    // La acción debe coincidir exactamente con la que uses en el botón
                    string expectedAction = "login";

                    // Validación V3 (sin IP)
                    CaptchaValidationResult result = ValidateCaptcha(responseToken, expectedAction, minScore);
                    // Set before the check so that the catch below leaves it false. An exception
                    // therefore shows its message in lblMensaje and then the generic failure in
                    // Label1.
                    isValid = result.IsValid;
                    if (!result.IsValid)
                    {
                        // Mostrar razón clara es tat verificación
                        lblMensaje.Text = "Validación de Seguridad fallida: " + result.Reason;
                        return;
                    }
                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(ex);
                    lblMensaje.Text = ex.Message;
                }

                // Reached only when validation passed or threw. A valid token and a non-empty
                // entity are both required.
                if (isValid && !string.IsNullOrWhiteSpace(sEntidad))
                {
                    ProcesarDocumento();
                }
                else
                {
                    Label1.Text = "La validación de seguridad no es válida";
                }
            }
        }


        /// <summary>
        /// Outcome of ValidateCaptcha. Reason carries a user-facing message on failure and "OK" on
        /// success.
        /// </summary>
        public sealed class CaptchaValidationResult
        {
            public bool IsValid { get; set; }
            public string Reason { get; set; }
        }

        /// <summary>
        /// Posts the token and the static private key to the siteverify endpoint, then applies
        /// checks in order: response present, success flag, action matching expectedAction
        /// case-insensitively, and score at least threshold. With threshold 0.5, a score of 0.5
        /// passes and 0.49 fails. Every failure, including exceptions, comes back as IsValid false
        /// with a reason rather than being thrown.
        /// </summary>
        public static CaptchaValidationResult ValidateCaptcha(
                string token,
                string expectedAction,
                float threshold = 0.50f)
        {
            var result = new CaptchaValidationResult { IsValid = false, Reason = null };

            // An empty token fails without any network call.
            if (string.IsNullOrWhiteSpace(token))
            {
                result.Reason = "No logramos completar la verificación de seguridad. Por favor, inténtalo otra vez.";
                return result;
            }

            try
            {
                using (var client = new WebClient())
                {
                    string url = "https://www.google.com/recaptcha/api/siteverify";
                    var data = new NameValueCollection();
                    data["secret"] = ReCaptchaLlavePrivada;
                    data["response"] = token;
                    // No enviamos remoteip

                    byte[] raw = client.UploadValues(url, "POST", data);
                    // The body is decoded as UTF-8 before Json.NET maps it onto
                    // RecaptchaV3Response.
                    string json = System.Text.Encoding.UTF8.GetString(raw);

                    // Parseo DIRECTO a la clase V3 (una vez)
                    var resp = JsonConvert.DeserializeObject<RecaptchaV3Response>(json);

                    if (resp == null)
                    {
                        result.Reason = "Ocurrió un problema validando la verificación de seguridad. Intenta nuevamente.";
                        return result;
                    }

                    if (!resp.success)
                    {
                        result.Reason = "Ocurrió un problema validando la verificación de seguridad. Intenta nuevamente.";
                        return result;
                    }

                    // Valida acción (importante)
                    if (!string.Equals(resp.action, expectedAction, StringComparison.OrdinalIgnoreCase))
                    {
                        result.Reason = "No se pudo completar la acción.Intenta nuevamente.";
                        return result;
                    }

                    // Valida score
                    if (resp.score < threshold)
                    {
                        result.Reason = "No pudimos confirmar la verificación. Asegúrate de no usar bloqueadores y vuelve a intentar";
                        return result;
                    }

                    result.IsValid = true;
                    result.Reason = "OK";
                    return result;
                }
            }
            catch (System.Threading.Tasks.TaskCanceledException)
            {
                // Reported as a timeout. Any other exception's message is shown to the user with
                // the prefix Excepción.
                result.Reason = "La verificación tardó más de lo esperado. Inténtalo nuevamente.";
                return result;
            }
            catch (Exception ex)
            {
                result.Reason = "Excepción: " + ex.Message;
                return result;
            }
        }

        #region Clases auxiliares para la respuesta V3

        // Respuesta v3 (sin campos v2)
        public sealed class RecaptchaV3Response
        {
            /// <summary>
            /// Names follow the siteverify JSON fields; success, action and score are the ones
            /// ValidateCaptcha reads.
            /// </summary>
            public bool success { get; set; }
            public DateTime? challenge_ts { get; set; }
            public string hostname { get; set; }
            public float score { get; set; }   // 0.0–1.0
            public string action { get; set; } // ej., "login"
            public List<string> error_codes { get; set; }
        }


        #endregion

        private class ReCaptchaClass
        {
            private string m_Success;
            private List<string> m_ErrorCodes;

            [JsonProperty("success")]
            public string Success
            {
                get { return m_Success; }
                set { m_Success = value; }
            }

            /// <summary>
            /// The JSON field name contains a hyphen, which no C# identifier can hold, so the
            /// attribute maps it explicitly.
            /// </summary>
            [JsonProperty("error-codes")]
            public List<string> ErrorCodes
            {
                get { return m_ErrorCodes; }
                set { m_ErrorCodes = value; }
            }
        }

        /// <summary>
        /// Manual search by reference alone, without the token that the link path needs. An empty
        /// reference clears Label1 but still runs the query.
        /// </summary>
        private void ProcesarDocumento()
        {
            if (string.IsNullOrWhiteSpace(txtNumReferencia.Text))
                Label1.Text = "";

            string sRetorno = CrearConexion();
            if (sRetorno != "1")
            {
                try
                {
                    using (PeticionBD Datos = new PeticionBD(Motor))
                    {
                        Datos.CargarFiltroPorReferencia(sEntidad, txtNumReferencia.Text);

                        DataTable dtSource = Datos.DataSourceFiltro;
                        if (dtSource != null && dtSource.Rows.Count > 0)
                        {
                            dgPeticiones.DataSource = dtSource;
                            dgPeticiones.DataBind();
                            // RefValidada changes only on a match, so a new search that finds
                            // nothing keeps the earlier validated reference for download.
                            ViewState["RefValidada"] = txtNumReferencia.Text;
                        }
                        else
                            Label1.Text = "No se ha encontrado informacion.";
                    }
                }
                catch (Exception ex)
                {
                    Label1.Text = "Error al actualizar contraseña." + ex.Message;
                }
            }
        }

        #region Metodos Genericos

        /// <summary>
        /// Returns "" on success and "1" on failure, writing the failure reason to lblMensaje. It
        /// connects in two stages. First, a Motor built from the web.config credentials asks
        /// Seguridad.Conexion for the entity's own connection values, which come back through the
        /// ref parameters. Second, a new Motor is built from those values. A non-empty message from
        /// Conexion means failure and leaves the first Motor in the field.
        /// </summary>
        private string CrearConexion()
        {
            try
            {
                System.Configuration.AppSettingsReader configurationAppSettings = new System.Configuration.AppSettingsReader();

                string V_sCadenaConexion = configurationAppSettings.GetValue("CadenaConexion", typeof(string)).ToString();
                string V_sUsuarioBD = configurationAppSettings.GetValue("UsuarioBD", typeof(string)).ToString();
                string V_sNombreEntidadKEY = "ENTIDAD_KEY_PLACEHOLDER";
                // The stored password is decrypted with the fixed key string above. The same key
                // also decrypts the password returned for the entity in the second stage.
                string V_sClaveBD = SeguridadBD.Desencriptar(configurationAppSettings.GetValue("ClaveBD", typeof(string)).ToString(), V_sNombreEntidadKEY);
                // GetValue with typeof(int) yields a boxed int, which is turned into text and back
                // with int.Parse. A non-numeric setting throws and is caught below.
                int V_iTipoBD = int.Parse(configurationAppSettings.GetValue("TipoBD", typeof(int)).ToString());
                int V_iProveedorBD = int.Parse(configurationAppSettings.GetValue("ProveedorBD", typeof(int)).ToString());

                // The final argument is 0 for this first stage and 1 when the certificate is
                // reconfigured below.
                Certificado Certificado = new Certificado(
                    V_sUsuarioBD,
                    V_sClaveBD,
                    V_sCadenaConexion,
                    (EnumProveedorBD)V_iProveedorBD,
                    (EnumTipoBD)V_iTipoBD,
                    sEntidad,
                    Request.UserHostAddress,
                    GetIPAddress(), GetIPClient(),
                    0
                );

                Motor = new Motor(Certificado);
                string mensaje = Motor.Seguridad.Conexion(
                    sEntidad,
                    ref V_sCadenaConexion,
                    ref V_sUsuarioBD,
                    ref V_sClaveBD,
                    ref V_iTipoBD,
                    ref V_iProveedorBD
                );

                if (mensaje != "")
                {
                    lblMensaje.Text = mensaje;
                    return "1";
                }

                // The entity's password arrives encrypted, so it is decrypted before the
                // certificate is reconfigured and the new Motor replaces the first one.
                V_sClaveBD = SeguridadBD.Desencriptar(V_sClaveBD, V_sNombreEntidadKEY);
                Certificado.Reconfigurar(V_sUsuarioBD, V_sClaveBD, V_sCadenaConexion, (EnumProveedorBD)V_iProveedorBD, (EnumTipoBD)V_iTipoBD, 1);
                Motor = new Motor(Certificado);

                return "";
            }
            catch (Exception ex)
            {
                lblMensaje.Text = ex.Message;
                return "1";
            }
        }

        /// <summary>
        /// Prefers the first entry of X-Forwarded-For, so a header of "A, B" yields "A" without
        /// trimming. With no header it falls back to REMOTE_ADDR.
        /// </summary>
        protected string GetIPAddress()
        {
            System.Web.HttpContext context = System.Web.HttpContext.Current;
            string ipAddress = context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];

            if (!string.IsNullOrEmpty(ipAddress))
            {
                string[] addresses = ipAddress.Split(',');
                if (addresses.Length != 0)
                {
                    return addresses[0];
                }
            }

            return context.Request.ServerVariables["REMOTE_ADDR"];
        }

        /// <summary>
        /// Returns Request.UserHostAddress, the same value that is also passed directly to the
        /// Certificado.
        /// </summary>
        protected string GetIPClient()
        {
            return System.Web.HttpContext.Current.Request.UserHostAddress.ToString();
        }

        #endregion

        /// <summary>
        /// Serves the file for the validated reference instead of entering edit mode. It reruns the
        /// reference lookup, takes CodPeticion from the first row, reads the file format for the
        /// name, and streams the file straight into the response.
        /// </summary>
        protected void dgPeticiones_RowEditing(object sender, GridViewEditEventArgs e)
        {
            string sRefValidada = ViewState["RefValidada"] as string;
            if (!string.IsNullOrWhiteSpace(sRefValidada))
            {
                CrearConexion();

                using (PeticionBD Datos = new PeticionBD(Motor))
                {
                    Datos.CargarFiltroPorReferencia(sEntidad, sRefValidada);

                    if (Datos.DataSourceFiltro != null && Datos.DataSourceFiltro.Rows.Count > 0)
                    {
                        string sFormato = Datos.LeerFormatoArchivo(Convert.ToInt64(Datos.DataSourceFiltro.Rows[0]["CodPeticion"]));

                        Response.Clear();
                        // Unbuffered, so the file goes to the client as LeerArchivo writes it
                        // rather than being held in the response buffer.
                        Response.BufferOutput = false;
                        Response.ContentType = "application/pdf";
                        // The name is the reference with the stored format as its extension,
                        // URL-encoded for the header.
                        Response.AddHeader("Content-Disposition", "attachement;filename=" + HttpUtility.UrlEncode(sRefValidada + "." + sFormato));

                        Datos.LeerArchivo(Response.OutputStream, Convert.ToInt64(Datos.DataSourceFiltro.Rows[0]["CodPeticion"]));

                        Response.OutputStream.Flush();
                        Response.Flush();
                        // Ends the request so no page markup follows the file bytes.
                        Response.End();
                    }
                }
            }
        }
    }
}
