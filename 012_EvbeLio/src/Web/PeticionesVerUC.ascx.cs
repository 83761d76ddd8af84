/*
 * Binds a DataGrid to the data PeticionBD loads for the CodPeticion request parameter, on every
 * load that carries the parameter; without it the grid stays unbound.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;

namespace EvbeLio.Web
{
    public class PeticionesVerUC : IUserControl
    {
        protected System.Web.UI.WebControls.DataGrid dtgDatos;

        private EVROLIN.HG.BD.Motor Motor;

        private void Page_Load(object sender, System.EventArgs e)
        {
            this.Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)(Session["Certificado"]));
            if (this.Page.Request.Params["CodPeticion"] != null)
            {
                EVROLIN.HG.BD.PeticionBD oPeticion = new EVROLIN.HG.BD.PeticionBD(Motor);
                // A value that is not a whole number within the long range makes long.Parse throw
                // before any data is loaded.
                oPeticion.CargarPeticionArchivo(long.Parse(this.Page.Request.Params["CodPeticion"]));
                dtgDatos.DataSource = oPeticion.DataSourcePeticionArchivo;
                this.dtgDatos.DataBind();
            }
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }

        /// <summary>
        /// The only configuration this form does is the base NoImplementaNavegacion call.
        /// </summary>
        public override void Configuracion()
        {
            base.NoImplementaNavegacion();
        }

    }
}
