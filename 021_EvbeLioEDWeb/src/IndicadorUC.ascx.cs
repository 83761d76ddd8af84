/*
 * Creates or edits one indicator in a tree of indicators. Page_Load binds the MetodoCalificacion
 * and ArbolFormato lists, then branches on Modo. Insert reads the parent named by Codigo to
 * inherit its format and next level, while update loads the existing indicator. The grouping
 * checkbox is locked when Hijos is nonzero. btnAceptar_Click validates the form, calls Insertar
 * with a code prefixed by the parent code or Actualizar, then redirects.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using EvbeLio.ED;
using EvbeLio.ED.BD;
using static EvbeLio.ED.BD.IndicadorDs;
using ArbolFormatoLsSel = EvbeLio.SO.BD.ArbolFormatoLsSel;

namespace EvbeLio.ED.Web
{
    public class IndicadorUC : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.TextBox txtIndicador;
        protected System.Web.UI.WebControls.TextBox txtPorcentaje;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.DropDownList ddlCodMetodoCalificacion;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtCodPadre;
        protected System.Web.UI.WebControls.CheckBox chkEsGrupo;
        /// <summary>
        /// Mode from the request on each load; btnAceptar_Click reads it after Page_Load has set it
        /// in the same request.
        /// </summary>
        private string sModo;
        protected System.Web.UI.WebControls.TextBox txtNivel;
        protected System.Web.UI.WebControls.TextBox txtCodIndicador;
        protected System.Web.UI.WebControls.DropDownList ddlCodArbolFormato;
        /// <summary>
        /// Holds the child count received in Hijos; Page_Load uses it only to lock chkEsGrupo.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtNumHijos;
        private EVROLIN.HG.BD.Motor Motor;

        private void Page_Load(object sender, System.EventArgs e)
        {
            sModo = this.Page.Request.Params["Modo"];
            this.Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            if (!this.Page.IsPostBack)
            {
                MetodoCalificacionLsSel objMetodoCalificacionLsSel = new MetodoCalificacionLsSel(Motor, false);
                objMetodoCalificacionLsSel.CargarDatos();
                ddlCodMetodoCalificacion.DataSource = objMetodoCalificacionLsSel.DataSource;
                ddlCodMetodoCalificacion.DataTextField = objMetodoCalificacionLsSel.DataTextField;
                ddlCodMetodoCalificacion.DataValueField = objMetodoCalificacionLsSel.DataValueField;
                ddlCodMetodoCalificacion.DataBind();

                ArbolFormatoLsSel objArbolFormatoLsSel = new ArbolFormatoLsSel(Motor, false);
                objArbolFormatoLsSel.CargarDatos();
                ddlCodArbolFormato.DataSource = objArbolFormatoLsSel.DataSource;
                ddlCodArbolFormato.DataTextField = objArbolFormatoLsSel.DataTextField;
                ddlCodArbolFormato.DataValueField = objArbolFormatoLsSel.DataValueField;
                ddlCodArbolFormato.DataBind();
                
                // Insert takes Codigo as the parent code; an empty Codigo means a new top-level
                // indicator and skips the parent lookup.
                if (sModo == "I")
                {
                    txtCodPadre.Text = Page.Request.Params["Codigo"];
                    if (txtCodPadre.Text != "") LeerInfoPadre(txtCodPadre.Text);
                }
                else if (sModo == "U") CargarDatos(Page.Request.Params["Codigo"]);

                // Hijos is parsed with decimal.Parse below, so a missing or non-numeric parameter
                // throws.
                txtNumHijos.Text = Page.Request.Params["Hijos"];
                // Without a parent the indicator is level 1, picks its own tree format and is
                // forced to be a group, checked and locked. In update mode CargarDatos has already
                // set txtCodPadre from the stored parent, so this only applies to stored roots.
                if (txtCodPadre.Text == "")
                {
                    txtNivel.Text = "1";
                    ddlCodArbolFormato.Enabled = true;
                    chkEsGrupo.Checked = true;
                    chkEsGrupo.Enabled = false;
                }
                // An indicator with children can't change its grouping; e.g. Hijos=2 disables the
                // checkbox even after LeerInfoPadre enabled it.
                if (decimal.Parse(txtNumHijos.Text) != 0) chkEsGrupo.Enabled = false;
            }
        }

        #region Inicializacion

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent must run first: base.OnInit raises Init, and IndicadorUC_Init,
            // which builds the Motor that Page_Load needs, is only subscribed there.
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.IndicadorUC_Init);
        }

        #endregion

        #region Funciones para el tratamiento de los eventos

        /// <summary>
        /// Validates in order, keeping the first failing message. The percentage must parse and lie
        /// in 0 to 1 inclusive, e.g. 0.25 passes and 1.5 fails.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string sCod;

            string sMensajesError = "";
            IndicadorBD objIndicadorBD = new IndicadorBD(Motor);
            object oCodPadre;
            if (txtCodIndicador.Text == "") sMensajesError = "El Codigo del Indicador no es válido";
            else if (txtIndicador.Text == "") sMensajesError = "El Indicador requiere descripcion";
            else if (txtPorcentaje.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(txtPorcentaje.Text)) sMensajesError = "El Porcentaje debe ser un valor numérico entre 0 y 1";
            else if(txtPorcentaje.Text != "")
            {
                if(decimal.Parse(txtPorcentaje.Text) < 0 || decimal.Parse(txtPorcentaje.Text) > 1) sMensajesError = "El Porcentaje debe ser un valor numérico entre 0 y 1";
            }
            else if (ddlCodArbolFormato.Items.Count == 0) sMensajesError = "Debe escoger un Formato para el Arbol";

            // An empty parent is sent as DBNull.Value so the database receives null rather than an
            // empty string.
            if (txtCodPadre.Text != "") oCodPadre = txtCodPadre.Text; else oCodPadre = DBNull.Value;

            if (sMensajesError == "")
            {
                try
                {
                    if (sModo == "I")
                    {
                        // The stored code is the parent code followed by the entered one, e.g.
                        // "01" and "03" give "0103", so children carry their parent's code as
                        // prefix.
                        sCod = txtCodPadre.Text + txtCodIndicador.Text;
                        // A checked grouping box is stored as "N" and an unchecked one as "S";
                        // CargarDatos maps "N" back to checked.
                        objIndicadorBD.Insertar(sCod, txtIndicador.Text, ddlCodMetodoCalificacion.SelectedItem.Value, oCodPadre, decimal.Parse(txtPorcentaje.Text), decimal.Parse(txtNivel.Text), (chkEsGrupo.Checked == true ? "N" : "S"), int.Parse(ddlCodArbolFormato.SelectedItem.Value));
                        Response.Redirect(EVROLIN.HG.Web.NavegarControl.Ejecutar(this, "Indicador", sModo));
                    }
                    else if (sModo == "U")
                    {
                        // Update keys on txtCodIndicador, which CargarDatos filled with the full
                        // stored code and locked, so the code is not rebuilt from the parent.
                        objIndicadorBD.Actualizar(txtCodIndicador.Text, txtIndicador.Text, ddlCodMetodoCalificacion.SelectedItem.Value, oCodPadre, decimal.Parse(txtPorcentaje.Text), decimal.Parse(txtNivel.Text), (chkEsGrupo.Checked == true ? "N" : "S"), 3);
                        Response.Redirect(EVROLIN.HG.Web.NavegarControl.Ejecutar(this, "Indicador", sModo));
                    }
                    else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                }
                catch (Exception oException)
                {
                    lblMensajes.Text = oException.Message;
                }
            }
            else lblMensajes.Text = sMensajesError;
        }

        /// <summary>
        /// Loads one indicator for update only when exactly one row matches. The parent box is
        /// hidden and the code locked, and a null parent or method leaves its control untouched.
        /// Errors are shown in lblMensajes.
        /// </summary>
        private void CargarDatos(string sCodigo)
        {
            IndicadorBD objIndicadorBD = new IndicadorBD(Motor);
            try
            {
                objIndicadorBD.Seleccionar(sCodigo);
                Indicador_TEDDataTable dtbIndicador_TED = (Indicador_TEDDataTable)objIndicadorBD.DataSource;
                if (dtbIndicador_TED.Rows.Count == 1)
                {
                    Indicador_TEDRow rowIndicador_TED = (Indicador_TEDRow)dtbIndicador_TED.Rows[0];
                    txtCodIndicador.Text = sCodigo;
                    txtIndicador.Text = rowIndicador_TED.Indicador;
                    if (! rowIndicador_TED.IsCodPadreNull()) txtCodPadre.Text = rowIndicador_TED.CodPadre;
                    // FindByValue gives null for a method not in the list, and IndexOf then gives
                    // -1.
                    if(!rowIndicador_TED.IsCodMetodoCalificacionNull()) ddlCodMetodoCalificacion.SelectedIndex = ddlCodMetodoCalificacion.Items.IndexOf(ddlCodMetodoCalificacion.Items.FindByValue(rowIndicador_TED.CodMetodoCalificacion.ToString()));
                    txtPorcentaje.Text = rowIndicador_TED.Porcentaje.ToString();
                    txtNivel.Text = rowIndicador_TED.Nivel.ToString();
                    txtCodPadre.Visible = false;
                    txtCodIndicador.Enabled = false;
                    chkEsGrupo.Checked = false;
                    if (rowIndicador_TED.EsGrupo == "N") chkEsGrupo.Checked = true;
                }
                else
                {
                    lblMensajes.Text = "No se puede editar. Registros leidos=" + string.Format(dtbIndicador_TED.Rows.Count.ToString());
                }
            }
            catch (Exception oException)
            {
                lblMensajes.Text = oException.Message;
            }
        }

        /// <summary>
        /// Copies the parent's tree format and locks it so a child can't differ, and sets the level
        /// one deeper, e.g. parent level 2 gives 3. There is no try block here, so a data error
        /// propagates out of Page_Load.
        /// </summary>
        private void LeerInfoPadre(string sCodigo)
        {
            decimal dNivel;
            IndicadorBD objIndicadorBD = new IndicadorBD(Motor);
            objIndicadorBD.Seleccionar(sCodigo);
            Indicador_TEDDataTable dtbIndicador_TED = (Indicador_TEDDataTable)objIndicadorBD.DataSource;
            if (dtbIndicador_TED.Rows.Count == 1)
            {
                Indicador_TEDRow rowIndicador_TED = (Indicador_TEDRow)dtbIndicador_TED.Rows[0];
                ddlCodArbolFormato.SelectedIndex = ddlCodArbolFormato.Items.IndexOf(ddlCodArbolFormato.Items.FindByValue(rowIndicador_TED.CodArbolFormato.ToString()));
                ddlCodArbolFormato.Enabled = false;
                dNivel = rowIndicador_TED.Nivel + 1;
                txtNivel.Text = dNivel.ToString();
                chkEsGrupo.Enabled = true;
            }
            else
            {
                lblMensajes.Text = "No se puede editar. Registros leidos=" + string.Format(dtbIndicador_TED.Rows.Count.ToString());
            }
        }

        private void IndicadorUC_Init(object sender, EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado) Page.Session["Certificado"]);
        }

        #endregion
    }
}
