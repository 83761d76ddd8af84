/*
 * Edits one formulario record: its code, its state, two optional formulas and a list of fields
 * stored as an XML document. The XML string lives in Session["Formulario"] between requests and is
 * copied into sDocXML at Init. It comes from the database when Modo=U, from an empty
 * Formulario/Campos skeleton on a first insert request, or from the session on postbacks.
 * CargaCampos then rebuilds one checkbox and one label per Campo in pnlCampos. The add and remove
 * buttons edit the XML, write it back to the session and redraw, while btnAceptar_Click saves the
 * current XML through FormularioPrc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EVROLIN.HG.Web
{

    public class FormularioUC : IUserControl
    {
        #region Declarations

        protected System.Web.UI.WebControls.DropDownList ddlEstado;
        protected System.Web.UI.WebControls.Button btnAceptar;

        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.Button btnAgregar;
        protected System.Web.UI.WebControls.TextBox txtNombre;
        protected System.Web.UI.WebControls.DropDownList ddlCodParametroTipo;
        protected System.Web.UI.WebControls.Button btnQuitar;
        protected System.Web.UI.WebControls.Panel pnlCampos;
        protected System.Web.UI.WebControls.Label lblNombre1;
        string sModo;
        BD.Motor Motor;

        protected TextBox txtCodFormulario;
        protected TextBox txtCodFormularioParam;
        protected TextBox txtFormula;
        protected TextBox txtFormula2;
        protected HiddenField hdCodFormulario;
        #endregion

        /// <summary>
        /// Working copy of the field XML for this request; Session["Formulario"] is the copy that
        /// survives postbacks, so every change is written to both.
        /// </summary>
        string sDocXML;
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (IsPostBack)
            {
                // Throws when the antiforgery token in the post does not validate, so no click
                // handler runs for that request.
                System.Web.Helpers.AntiForgery.Validate();
            }
            sModo = this.Page.Request.Params["Modo"];

            // Filled only on the first request; on postbacks the list is restored from view state
            // together with the user's selection.
            if (!this.Page.IsPostBack)
            {
                ParametroTipoLsSel sel = new ParametroTipoLsSel(Motor, false);
                sel.CargarDatos();
                ddlCodParametroTipo.DataSource = sel.DataSource;
                ddlCodParametroTipo.DataTextField = sel.DataTextField;
                ddlCodParametroTipo.DataValueField = sel.DataValueField;
                ddlCodParametroTipo.DataBind();
            }
        }

        #region Código generado por el Diseñador de Web Forms
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: esta llamada es requerida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAgregar.Click += new System.EventHandler(this.btnAgregar_Click);
            this.btnQuitar.Click += new System.EventHandler(this.btnQuitar_Click);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.FormularioUC_Init);
        }

        #endregion

        /// <summary>
        /// Loads the record into the controls only when exactly one row comes back; zero or several
        /// rows leave the form unfilled and report the count, for example "Registros leidos=0".
        /// </summary>
        private void CargarDatos(string CodFormulario)
        {
            try
            {
                using (BD.FormularioBD formulario = new BD.FormularioBD(Motor))
                {
                    formulario.Seleccionar(CodFormulario);
                    BD.FormularioDs.Formulario_THDataTable dt = (BD.FormularioDs.Formulario_THDataTable)formulario.DataSource;
                    if (dt.Rows.Count == 1)
                    {
                        BD.FormularioDs.Formulario_THRow DrParametroTipo = (BD.FormularioDs.Formulario_THRow)((System.Data.DataTable)dt).Rows[0];
                        txtCodFormulario.Text = CodFormulario;
                        if (!DrParametroTipo.IsFormulaNull())
                            txtFormula.Text = DrParametroTipo.Formula;
                        if (!DrParametroTipo.IsFormula2Null())
                            txtFormula2.Text = DrParametroTipo.Formula2;
                        // The stored field XML becomes both the working copy and the session copy,
                        // so later postbacks edit this record's fields.
                        sDocXML = DrParametroTipo.Param;
                        Session["Formulario"] = sDocXML;
                        // FindByValue returns null when no item has this Estado value; IndexOf
                        // then gives -1 and no state is selected.
                        ddlEstado.SelectedIndex = ddlEstado.Items.IndexOf(ddlEstado.Items.FindByValue(DrParametroTipo.Estado.ToString()));
                        // The code is the key passed to Actualizar, so it is locked while editing.
                        txtCodFormulario.Enabled = false;
                        lblMensajes.Text = "";
                    }
                    else
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + ((System.Data.DataTable)dt).Rows.Count.ToString();
                }
            }
            catch (Exception error)
            {
                lblMensajes.Text = error.Message;
            }
        }

        private void FormularioUC_Init(object sender, System.EventArgs e)
        {
            Motor = new BD.Motor((Certificado)this.Page.Session["Certificado"]);

            sModo = this.Page.Request.Params["Modo"];
            // Only the first request decides where the XML comes from; postbacks always take it
            // from the session, so additions and removals made earlier are kept.
            if (!this.Page.IsPostBack)
            {
                if (sModo == "U")
                {
                    // Kept in the hidden field so Eliminar can still find the code on later
                    // postbacks.
                    hdCodFormulario.Value = this.Page.Request.Params["CodFormulario"];
                    CargarDatos(hdCodFormulario.Value);
                }
                else
                {
                    sDocXML = "<?xml version='1.0' encoding='UTF-8' ?> <Formulario>  <Campos>   </Campos></Formulario>";
                    Session["Formulario"] = sDocXML;
                }
            }
            else sDocXML = (string)Session["Formulario"];
            // Rebuilding the dynamic rows here, before postback data is applied, recreates the
            // same checkbox IDs, so their checked states from the post are available to
            // btnQuitar_Click.
            CargaCampos();
        }

        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string Error = "";
            object oFormula = DBNull.Value;
            object oFormula2 = DBNull.Value;

            lblMensajes.Text = "";
            // Only an empty code or an empty field panel blocks saving; the formulas and the state
            // are not checked.
            if (txtCodFormulario.Text == "")
                Error = "El nombre del es obligatorio";
            else if (pnlCampos.Controls.Count == 0)
                Error = "El formato debe tener al menos un campo";

            if (Error == "")
            {
                try
                {
                    using (EVROLIN.HG.Proceso.FormularioPrc Formulario = new EVROLIN.HG.Proceso.FormularioPrc(Motor))
                    {
                            // Empty formula boxes are sent as DBNull.Value rather than as empty
                            // strings; both branches pass the same arguments and differ only in
                            // Insertar versus Actualizar.
                            if (sModo == "I")
                            {
                            if (txtFormula.Text != "")
                                oFormula = txtFormula.Text;

                            if (txtFormula2.Text != "")
                            oFormula2 = txtFormula2.Text;

                                Formulario.Insertar(txtCodFormulario.Text, "DAT", sDocXML, ddlEstado.SelectedValue, oFormula, oFormula2);
                                // Redirects only after a successful save; an exception skips the
                                // redirect and shows its message.
                                RedireccionDesdeCRUD();
                            }
                            else if (sModo == "U")
                            {
                            if (txtFormula.Text != "")
                                oFormula = txtFormula.Text;

                            if (txtFormula2.Text != "")
                                oFormula2 = txtFormula2.Text;

                                Formulario.Actualizar(txtCodFormulario.Text, "DAT", sDocXML, ddlEstado.SelectedValue, oFormula, oFormula2);
                                RedireccionDesdeCRUD();
                            }
                            else
                                lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                }
                catch (System.Exception error)
                {
                    lblMensajes.Text = error.Message;
                }
                
            }
            else
                lblMensajes.Text = Error;
        }

        /// <summary>
        /// Clears pnlCampos and adds one row per Campo element in document order; a null or empty
        /// XML leaves the panel empty. A Campo missing its Id or ParametroTipo attribute throws
        /// here, and because Init calls this method outside any try, the exception leaves the page.
        /// </summary>
        private void CargaCampos()
        {
            pnlCampos.Controls.Clear();
            if (string.IsNullOrEmpty(sDocXML))
                return;
            string sNombreCampo, sParametroTipo;
            System.Xml.XmlDocument objXML = new System.Xml.XmlDocument();
            objXML.LoadXml(sDocXML);
            System.Xml.XmlNode XmlUsuario = objXML.GetElementsByTagName("Formulario")[0];

            foreach (System.Xml.XmlNode Xmlcampo in XmlUsuario.SelectSingleNode("Campos").SelectNodes("Campo"))
            {
                sNombreCampo = Xmlcampo.Attributes["Id"].Value;
                sParametroTipo = Xmlcampo.Attributes["ParametroTipo"].Value;
                AgregarFila(sNombreCampo, sParametroTipo);
            }
        }

        /// <summary>
        /// Each field adds two col-sm-6 panels to pnlCampos, each wrapping a form-group panel: the
        /// first holds a checkbox whose text is the field name, the second a label with the
        /// parameter type. IDs come from the panel count after the first panel is added. Starting
        /// empty, the first field gets chk1 and txtTipoParametro1_ and the count reaches 2; the
        /// second field then gets chk3 and txtTipoParametro3_.
        /// </summary>
        private void AgregarFila(string sNombreCampo, string sParametroTipo)
        {
            txtNombre.CssClass = "form-control";
            Panel FormGroup1 = new Panel();
            FormGroup1.CssClass = "col-sm-6";
            Panel FormGroup = new Panel();
            FormGroup.CssClass = "form-group";
            FormGroup1.Controls.Add(FormGroup);
            pnlCampos.Controls.Add(FormGroup1);
            //Checkbox para seleccionar una fila
            CheckBox chk = new CheckBox();
            chk.ID = "chk" + (pnlCampos.Controls.Count).ToString();
            chk.CssClass = "checkbox";
            chk.Text = sNombreCampo;
            chk.Checked = false;
            FormGroup.Controls.Add(chk);

            FormGroup1 = new Panel();
            FormGroup = new Panel();
            FormGroup1.CssClass = "col-sm-6";
            FormGroup.CssClass = "form-group";

            lblNombre1 = new System.Web.UI.WebControls.Label();
            lblNombre1.ID = "txtTipoParametro" + (pnlCampos.Controls.Count).ToString() + "_";
            lblNombre1.Text = sParametroTipo;
            FormGroup.Controls.Add(lblNombre1);
            FormGroup1.Controls.Add(FormGroup);

            pnlCampos.Controls.Add(FormGroup1);
        }

        private void btnAgregar_Click(object sender, System.EventArgs e)
        {
            string Error = "";
            lblMensajes.Text = "";
            if (txtNombre.Text == "")
                Error = "Debe especificar un nombre para el Campo a Agregar";
            else if (ddlCodParametroTipo.Items.Count == 0)
                Error = "Debe Seleccionar un Tipo de Parametro";

            // Runs after the checks above and overwrites their message. It only catches leading or
            // trailing whitespace: " Total" has length 6 against 5 when trimmed, while "Sub total"
            // passes.
            if (txtNombre.Text.Length != txtNombre.Text.Trim().Length)
                Error = "El nombre del Campo no debe poseer espacios en blanco";

            if (Error == "")
            {
                System.Xml.XmlDocument objXML = new System.Xml.XmlDocument();
                // The new Campo is appended without looking for an existing Id, so the same name
                // can be added twice.
                objXML.LoadXml(sDocXML.ToString());
                System.Xml.XmlNode XmlUsuario = objXML.GetElementsByTagName("Formulario")[0];
                System.Xml.XmlNode Xmlcampo = objXML.CreateNode(System.Xml.XmlNodeType.Element, "Campo", "");
                System.Xml.XmlAttribute atributo = objXML.CreateAttribute("", "Id", "");
                atributo.Value = txtNombre.Text.Trim();
                Xmlcampo.Attributes.Append(atributo);

                atributo = objXML.CreateAttribute("", "ParametroTipo", "");
                atributo.Value = ddlCodParametroTipo.SelectedItem.Value.ToString();
                Xmlcampo.Attributes.Append(atributo);

                // Appended last, so the new row also goes last, matching the order CargaCampos
                // rebuilds from on the next request.
                XmlUsuario.SelectSingleNode("Campos").AppendChild(Xmlcampo);
                sDocXML = objXML.InnerXml.ToString();
                Session["Formulario"] = sDocXML;
                AgregarFila((string)txtNombre.Text.Trim(), ddlCodParametroTipo.SelectedItem.Value.ToString());
                this.txtNombre.Text = "";
            }
            else
                lblMensajes.Text = Error;
        }

        /// <summary>
        /// Removes from the XML each Campo whose Id equals the text of a checked checkbox, then
        /// saves the XML and rebuilds all rows from it instead of deleting controls one by one.
        /// </summary>
        private void btnQuitar_Click(object sender, System.EventArgs e)
        {
            if (pnlCampos.Controls.Count > 0)
            {
                System.Xml.XmlDocument objXML = new System.Xml.XmlDocument();
                objXML.LoadXml(sDocXML.ToString());
                System.Xml.XmlNode XmlUsuario = objXML.GetElementsByTagName("Formulario")[0];
                System.Web.UI.WebControls.CheckBox chk;

                foreach (Panel p in pnlCampos.Controls)
                {
                    // p.Controls[0] is the inner form-group panel; in the label panels its only
                    // child is the txtTipoParametro label, whose ID lacks "chk", so it is skipped.
                    foreach (Control c in p.Controls[0].Controls)
                    {
                        if (c.ID.Contains("chk"))
                        {
                            chk = (System.Web.UI.WebControls.CheckBox)c;
                            if (chk.Checked)
                            {
                                foreach (System.Xml.XmlNode Xmlcampo in XmlUsuario.SelectSingleNode("Campos").SelectNodes("Campo"))
                                {
                                    // Matching uses the checkbox text, which AgregarFila set to
                                    // the field name.
                                    if (Xmlcampo.Attributes["Id"].Value == chk.Text)
                                    {
                                        XmlUsuario.SelectSingleNode("Campos").RemoveChild(Xmlcampo);
                                    }
                                }

                            }
                        }
                        else
                            continue;
                    }
                }

                sDocXML = objXML.InnerXml.ToString();
                Session["Formulario"] = sDocXML;
                CargaCampos();
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // hdCodFormulario is only filled in update mode, so on an unsaved insert form
                // nothing is deleted and no redirect happens.
                if (!this.hdCodFormulario.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (FormularioBD Formulario = new FormularioBD(Motor))
                    {
                        Formulario.Borrar(hdCodFormulario.Value);
                        RedireccionDesdeCRUD(null, null, "S", "D");
                    }
                }
            }
            catch (System.Exception error)
            {
                lblMensajes.Text = error.Message;
            }
        }
    }
}
