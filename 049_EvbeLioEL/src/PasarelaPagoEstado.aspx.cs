/*
 * Checks the state of one payment on the first request to the page. The id_pago and Ent request
 * parameters are read, a database connection for entity Ent is set up, and
 * ReportePagoPrc.VerificarEstadoPago is called with the payment id. Connection setup runs in two
 * stages: first from web.config settings, then from the entity-specific parameters returned by
 * Motor.Seguridad.Conexion. The Motor kept in the field is the one rebuilt after the second stage.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Configuration;
using System.Net.Mail;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.EL.BD;
using EvbeLio.EL.Proceso;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.BD;
using EVROLIN.HG.Web;
using System.Data.Odbc;

namespace EvbeLio.EL
{
    public partial class PasarelaPagoEstado : System.Web.UI.Page
    {

        /// <summary>
        /// CrearConexion replaces Certificado and Motor. Page_Load uses only the second Motor,
        /// which is built on the reconfigured certificate.
        /// </summary>
        private Certificado Certificado;
        private Motor Motor;
        private string cl;
        private string sEnt;
        private string sCadenaConexion;
        private string sUsuarioBD;
        private string sClaveBD;
        private int iTipoBD;
        private int iProveedorBD;
        private string sValidar = "";

        protected void Page_Load(object sender, EventArgs e)
        {

            if (!Page.IsPostBack)
            {
                // Postbacks skip the check. id_pago is parsed with decimal.Parse, so a missing
                // parameter throws ArgumentNullException and a non-numeric one throws
                // FormatException.
                sEnt = Request.Params["Ent"];
                string id_pago_p;
                id_pago_p = Request.Params["id_pago"];
               
                // CrearConexion must run here. It reads sEnt, which is set just above, and it
                // fills this.Motor, which ReportePagoPrc is built on.
                this.CrearConexion();

                using (ReportePagoPrc rptaPago = new ReportePagoPrc(this.Motor))
                rptaPago.VerificarEstadoPago(decimal.Parse(id_pago_p));

            }


        
    }

        private string CrearConexion()
        {
            System.Configuration.AppSettingsReader ConfigurationAppSettings = new System.Configuration.AppSettingsReader();

            // In stage one the connection values come from web.config. ClaveBD is stored encrypted
            // and is decrypted with cl.
            this.sCadenaConexion = ConfigurationAppSettings.GetValue("CadenaConexion", typeof(string)).ToString();
            this.sUsuarioBD = ConfigurationAppSettings.GetValue("UsuarioBD", typeof(string)).ToString();
            this.cl = "CLAVE_CIFRADO_AQUI";
            this.sClaveBD = SeguridadBD.Desencriptar(ConfigurationAppSettings.GetValue("ClaveBD", typeof(string)).ToString(), cl);
            this.iTipoBD = int.Parse(ConfigurationAppSettings.GetValue("TipoBD", typeof(int)).ToString());
            this.iProveedorBD = int.Parse(ConfigurationAppSettings.GetValue("ProveedorBD", typeof(int)).ToString());

            this.Certificado = new Certificado(this.sUsuarioBD, this.sClaveBD, this.sCadenaConexion, (EnumProveedorBD)this.iProveedorBD, (EnumTipoBD)this.iTipoBD, this.sEnt, Request.UserHostAddress, this.GetIPAddress(), this.GetIPClient(), 1);
            this.Motor = new Motor(this.Certificado);
            //Cargar parametros de conexion
            sValidar = this.Motor.Seguridad.Conexion(this.sEnt, ref this.sCadenaConexion, ref this.sUsuarioBD, ref this.sClaveBD, ref this.iTipoBD, ref this.iProveedorBD);
            // Conexion overwrites the ref arguments with the entity's own settings. The password
            // it returns is encrypted, so it is decrypted before Reconfigurar uses it.
            sClaveBD = SeguridadBD.Desencriptar(sClaveBD, cl);
            //Reconfigurar conexiones
            this.Certificado.Reconfigurar(this.sUsuarioBD, this.sClaveBD, this.sCadenaConexion, (EnumProveedorBD)this.iProveedorBD, (EnumTipoBD)this.iTipoBD, 1);

            // Crear certificado
            this.Motor = new Motor(this.Certificado);
            return "";
        }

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

        protected string GetIPClient()
        {
            string sEquipo;
            sEquipo = HttpContext.Current.Request.UserHostAddress.ToString();
            return sEquipo;
        }
    }
}
