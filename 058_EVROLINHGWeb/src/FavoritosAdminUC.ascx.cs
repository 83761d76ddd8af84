/*
 * Lets the user list, add and remove menu favorites. The list box shows each favorite's name with
 * its URL as the item value, and it is reloaded from MenuWebBD after every change. Init builds the
 * Motor from the session certificate before Load, and on first load the URL box is prefilled from
 * the referring page's query string. Adding requires a name and URL, a count below the configured
 * limit, and a URL that exists in the menu unless chkNoMenu is checked. Success messages go to
 * Session["Mensaje"] and errors to lblMensajes.
 */
using System;
using System.Web.Helpers;
using System.Web.UI;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;

namespace EVROLIN.HG.Web
{
    public class FavoritosAdminUC : System.Web.UI.UserControl
    {

        private Motor Motor;
        protected System.Web.UI.WebControls.TextBox txtMenuFavorito;
        protected System.Web.UI.WebControls.TextBox txtUrl;
        protected System.Web.UI.WebControls.Button btnAgregar;
        protected System.Web.UI.WebControls.Button btnEliminar;
        protected System.Web.UI.WebControls.ListBox lstFavoritos;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.CheckBox chkNoMenu;
        protected System.Web.UI.WebControls.Button txtCerrar;

        private void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack)
            {
                AntiForgery.Validate();
            }

            // Cleared on every request so a message appears only after the action that set it.
            lblMensajes.Text = "";

            if (!this.Page.IsPostBack)
            {
                if (this.Page.Request.UrlReferrer != null) 
                {
                    // Only the referrer's query part is kept, so the proposed URL always points at
                    // Default.aspx with those parameters.
                    txtUrl.Text = "Default.aspx" + this.Page.Request.UrlReferrer.Query;
                }
                CargarFavoritos();
            }
        }

        /// <summary>
        /// Each item's text is the menu name and its value the URL. The list is cleared first so
        /// reloads do not duplicate items, and the finally block disposes the data object even if
        /// loading fails.
        /// </summary>
        private void CargarFavoritos()
        {
            MenuWebDs.MenuDataTable tbFavoritos;
            MenuWebDs.MenuRow dr;
            MenuWebBD oBD = new MenuWebBD(Motor);
            try
            {
                lstFavoritos.Items.Clear();
                oBD.CargarFavoritos();
                tbFavoritos = oBD.MenuDataTable;
                for (int n = 0; n < tbFavoritos.Rows.Count; n++)
                {
                    dr = tbFavoritos[n];
                    lstFavoritos.Items.Add(new System.Web.UI.WebControls.ListItem(dr.Menu, dr.Url));
                }
            }
            finally
            {
                if (oBD != null) oBD.Dispose();
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAgregar.Click += new System.EventHandler(this.btnAgregar_Click);
            this.btnEliminar.Click += new System.EventHandler(this.btnEliminar_Click);
            this.txtCerrar.Click += new System.EventHandler(this.txtCerrar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.FavoritosAdminUC_Init);
        }

        private void btnAgregar_Click(object sender, EventArgs e)
        {
            string sValor = "";
            try 
            {
                if (txtMenuFavorito.Text == "") sValor = "Nombre no es valido";
                else if (txtUrl.Text == "") sValor = "Opcion no es valida";
                if (sValor != "")
                {
                    lblMensajes.Text = sValor;
                    return;
                }

                using (MenuWebBD oBD = new MenuWebBD(Motor))
                {
                    // The limit comes from Motor.LeerConfiguracion, and int.Parse throws on a
                    // non-numeric value, which ends in the catch below. With a limit of 15, a 16th
                    // favorite is refused because the stored count of 15 already meets it.
                    int nCont = int.Parse(Motor.LeerConfiguracion(8, "15"));
                    if (oBD.ConteoFavoritos() >= nCont)
                    {
                        lblMensajes.Text = string.Format("No se puede agregar favorito, tope alcanzado ({0})", nCont);
                        return;
                    }
                    //Valida que url exista en menu
                    int nCont2 = oBD.ConteoMenuUrl(txtUrl.Text);
                    // A URL with no menu entry is accepted only when chkNoMenu is checked.
                    if (nCont2 == 0) if (!this.chkNoMenu.Checked)
                        {
                            lblMensajes.Text = "Opcion no existe en menu, debe verificarla para poder ser agregrada como favorito";
                            return;
                        }
                    //
                    oBD.AgregarFavorito(txtMenuFavorito.Text, txtUrl.Text);
                    //Mostrar Mensaje
                    txtMenuFavorito.Text = "";
                    txtUrl.Text = "";
                    Session["Mensaje"] = new Mensaje("Se inserto la informacion en favorito");

                    CargarFavoritos();
                }
            }
            catch (Exception ex)
            {
                // Any failure is passed to UtilHG.EventoCatch, and its message is shown in
                // lblMensajes.
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void btnEliminar_Click(object sender, EventArgs e)
        {
            try
            {
                if (lstFavoritos.SelectedItem == null)
                {
                    lblMensajes.Text = "Primero debe seleccionar un item";
                    return;
                }
                using (MenuWebBD oBD = new MenuWebBD(Motor))
                {
                    // The selected name and URL are copied into the text boxes before deletion, so
                    // they stay visible afterwards. The favorite is deleted by its name, not by
                    // its URL.
                    txtMenuFavorito.Text = lstFavoritos.SelectedItem.Text;
                    txtUrl.Text = lstFavoritos.SelectedItem.Value;

                    oBD.EliminarFavorito(lstFavoritos.SelectedItem.Text);
                    //Mostrar Mensaje
                    Session["Mensaje"] = new Mensaje("Se elimino la informacion en favorito");
                    CargarFavoritos();
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void FavoritosAdminUC_Init(object sender, EventArgs e)
        {
            // Init runs before Page_Load, so Motor is ready for CargarFavoritos and the button
            // handlers.
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        private void txtCerrar_Click(object sender, EventArgs e)
        {
            Response.Redirect("Default.aspx");
        }

    }
}
