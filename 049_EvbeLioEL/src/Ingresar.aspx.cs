using System;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EvbeLio.EL.BD;
using EVROLIN.HG.Comun;
using System.Configuration;
using EVROLIN.HG.Web;
namespace EvbeLio.EL
{
    /// <summary>
    /// Entry page that reads the organisation from the "Ent" request parameter into sEnt.
    /// </summary>
    public class Ingresar : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label lblMensaje;
        protected System.Web.UI.WebControls.Image imgEntidad;

        #region Campos

        protected DatoDigitalVisualizarUC ucIngresar;

        private System.Configuration.AppSettingsReader configurationAppSettings;
        //Obtiene la cadena de conexion de la base de datos 
        private string sCadenaConexion;
        //Obtiene  el usuario de base de datos.
        private string sUsuarioBD;
        //Obtiene la clave de la base de datos.
        private string sClaveBD;
        private string sEntidad = string.Empty;
        private Certificado Certificado;
        private Motor Motor;
        private string sUsuario;
        private string cl;
        private string sEnt;
        private int iTipoBD;
        private int iProveedorBD;
        private string sValidar;

        #endregion

        private void Page_Load(object sender, System.EventArgs e)
        {
            // This is read on every request, postbacks included, so sEnt is set whatever the
            // first-load branch does. Without the parameter, sEnt stays null.
            if (this.Page.Request.Params["Ent"] != null)
                sEnt = this.Page.Request.Params["Ent"].ToString();
            // AppSettingsReader reads the appSettings section of the application configuration
            // file. It is created on every request.
            configurationAppSettings = new System.Configuration.AppSettingsReader();
            if (!Page.IsPostBack)
            {

                //****LOGICA DE PLANTA
                if (this.Page.Request.Params["Ent"] != null)
                {
                    sEnt = this.Page.Request.Params["Ent"].ToString();
                }
                //****FIN LOGICA DE PLANTA
            }
        }

        #region Página generada por el Diseñador de Web Forms

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: esta llamada es exigida por el Diseñador de Web Forms de ASP.NET.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.Ingresar_Init);
        }


        #endregion





        private void Ingresar_Init(object sender, System.EventArgs e)
        {

            // If no control with ID IngresarUC1 exists, FindControl returns null and the cast
            // yields null. A control of another type throws InvalidCastException.
            ucIngresar = (DatoDigitalVisualizarUC)this.FindControl("IngresarUC1");
        }
    }
}
