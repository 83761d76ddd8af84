/*
 * Creates, edits or deletes a variable, which is a code with a description, in a form whose mode
 * comes from the Modo request parameter. In update mode the first load stores the query-string
 * code in a hidden field and reads the record into the boxes with the code locked. Accepting
 * validates both boxes, inserts or updates through VariableBD, then returns via
 * RedireccionDesdeCRUD. The code LOGO is handled apart and uploads an image into a BLOB column
 * instead of saving a variable. Eliminar deletes the code held in the hidden field.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EvbeLio.CL.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// EDITAR - ELIMINAR - CREAR
    /// </summary>
    public class VariableUC : EVROLIN.HG.Web.IUserControl
    {        
        protected Button btnAceptar;
        protected TextBox txtCodVariable;
        protected TextBox txtVariable;
        protected Label lblMensajes;
        /// <summary>
        /// Keeps the loaded code across postbacks. It is set only on the first update load, so in
        /// insert mode it stays empty and Eliminar does nothing.
        /// </summary>
        protected HiddenField hdCodVariable;

        /// <summary>
        /// Read again from the request on every load because it is not kept in view state.
        /// </summary>
        string sModo;

        private EVROLIN.HG.BD.Motor Motor;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Only postbacks carry a form token to check, and a failed check is rethrown after
                // setting the message.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            sModo = Page.Request.Params["Modo"];

            if (!Page.IsPostBack)
            {
                if (sModo == "U")
                {
                    hdCodVariable.Value = Page.Request.Params["CodVariable"];                    
                    CargarDatos(hdCodVariable.Value);
                }

            }
            
            // Clears the previous request's message; handlers run after Load, so messages they set
            // remain.
            lblMensajes.Text = "";
        }

        private void VariableUC_Init(object sender, EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Esta llamada es requerida por el diseñador de Web Forms ASP.NET.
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
            this.txtCodVariable.TextChanged += new System.EventHandler(this.txtCodVariable_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.VariableUC_Init);
        }

        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string sMensaje = "";

            // A code of exactly LOGO writes the file Img/LogoCliente.jpg, mapped to a server path,
            // into the Logo column of Empresa_TPP. The message then set is non-empty, so no
            // variable is saved and that message is shown.
            if (txtCodVariable.Text == "LOGO")
            {
                //Cargo Logo desde un archivo BLOB
                EVROLIN.HG.BD.UtilHGBD UtilHGBD = new EVROLIN.HG.BD.UtilHGBD(Motor);
                UtilHGBD.ActualizarBlob("Empresa_TPP", "Logo", "", 
                    Server.MapPath("Img/LogoCliente.jpg"));
                
                sMensaje = "logo Img/LogoCliente.jpg subido a empresa_tpp";
            }
            else
            {
                // Both the code and the description are required.
                if (txtCodVariable.Text == "")
                    sMensaje = "El Código no es válido";
                else if (txtVariable.Text == "")
                    sMensaje = "La Variable no es válida";
            }

            if (sMensaje == "")
            {
                try
                {

                    using (VariableBD Dt = new VariableBD(Motor))
                    {
                        // The key saved is the code box itself; after CargarDatos it is read-only,
                        // so Actualizar targets the loaded code.
                        if (sModo == "I")
                        {
                            Dt.Insertar(txtCodVariable.Text, txtVariable.Text);
                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else if (sModo == "U")
                        {

                            Dt.Actualizar(txtCodVariable.Text, txtVariable.Text);
                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else
                            lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                }
                catch (ApplicationException ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VinculacionUC");
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VinculacionUC");
                }
            }
            else
                lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Requires exactly one row; otherwise only the count read is shown and the boxes stay
        /// empty.
        /// </summary>
        public void CargarDatos(string CodVariable)
        {
            try
            {

                using (VariableBD Dt = new VariableBD(Motor))
                {
                    Dt.Seleccionar(CodVariable);

                    VariableDs.Variable_TCLDataTable DtsTmp = (VariableDs.Variable_TCLDataTable)Dt.DataSource;
                    if (DtsTmp.Rows.Count == 1)
                    {
                        VariableDs.Variable_TCLRow MyRow = (VariableDs.Variable_TCLRow)DtsTmp.Rows[0];
                        txtCodVariable.Text = MyRow.CodVariable;
                        txtCodVariable.ReadOnly = true;
                        txtVariable.Text = MyRow.Variable;
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + DtsTmp.Rows.Count.ToString();
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VinculacionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VinculacionUC");
            }
        }

        private void txtCodVariable_TextChanged(object sender, System.EventArgs e)
        {
            // Normalises typed codes to upper case before Accept saves them.
            if (txtCodVariable.Text != "")
                txtCodVariable.Text = txtCodVariable.Text.ToUpper();
        }

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {

                // Comparing with an empty string, ignoring case, amounts to a non-empty check.
                if (!hdCodVariable.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (VariableBD Dt = new VariableBD(Motor))
                    {
                        Dt.Borrar(hdCodVariable.Value);
                        // The fourth argument "D" differs from the save path, which passes null
                        // there.
                        RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                }

            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VariableUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VariableUC");
            }
        }
    }
}
