/*
 * Creates or edits one health program, with a description, a modality, a state and an optional
 * observation. Page_Load checks the anti-forgery token on postbacks and reads Modo; on the first
 * visit in update mode it keeps the program code in a hidden field and loads the record.
 * btnAceptar_Click validates the form, then inserts with a new sequence number or updates the
 * loaded code, and Eliminar deletes the code held in the hidden field. The Init handler builds
 * Motor from the session certificate, and all these steps use it.
 */
namespace EvbeLio.SS.Web
{
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Web;
    using EvbeLio.SS.BD;

    public class ProgramaSaludUC : IUserControl
    {

        #region Variables

        protected System.Web.UI.WebControls.TextBox txtCodProgramaSalud;
        protected System.Web.UI.WebControls.DropDownList ddlModalidad;
        protected System.Web.UI.WebControls.DropDownList ddlEstado;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        /// <summary>
        /// The mode is reread from the query string on each load: "I" inserts and "U" updates, and
        /// any other value makes Accept show a message.
        /// </summary>
        string sModo;
        protected System.Web.UI.WebControls.TextBox txtProgramaSalud;
        protected System.Web.UI.WebControls.TextBox txtObs;
        protected HiddenField hdCodProgramaSalud;
        private Motor Motor;

        #endregion

        #region Metodos

        #region Load

        private void Page_Load(object sender, System.EventArgs e)
        {
            //Validación de tokenAntiForgery 
            try
            {
                if (IsPostBack)
                {
                    // A failed token check sets the message and rethrows, so the postback's
                    // handlers do not run.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Take the parameter values
            sModo = Page.Request.Params["Modo"];

            // The search script is registered on every load, postbacks included.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // If this is the first visit to the page
            if (!Page.IsPostBack)
            {
              if (sModo == "U")
              {
                  // The hidden field carries the code across postbacks, and Eliminar reads it from
                  // there.
                  hdCodProgramaSalud.Value = Page.Request.Params["CodProgramaSalud"];
                  // A missing or non-numeric CodProgramaSalud throws here, outside the error
                  // handling in CargarDatos.
                  CargarDatos(decimal.Parse(hdCodProgramaSalud.Value));
              }
            }
        }

        #endregion

        #region Web Form Designer generated code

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
            btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ProgramaSaludUC_Init);
        }

        #endregion

        #region Busqueda

        /// <summary>
        /// Fills the form from the program with the given code; anything other than exactly one row
        /// leaves the form unfilled and reports the number of rows read.
        /// </summary>
        private void CargarDatos(decimal dConsecutivo)
        {
            try
            {
                using (ProgramaSaludBD ProgramaSalud = new ProgramaSaludBD(this.Motor))
                {

                    ProgramaSalud.Seleccionar(dConsecutivo);
                    ProgramaSaludDs.ProgramaSalud_TSSDataTable dtDetalle = (ProgramaSaludDs.ProgramaSalud_TSSDataTable)ProgramaSalud.DataSource;
                    if (dtDetalle.Rows.Count == 1)
                    {
                        ProgramaSaludDs.ProgramaSalud_TSSRow objFila = (ProgramaSaludDs.ProgramaSalud_TSSRow)dtDetalle.Rows[0];
                        txtCodProgramaSalud.Text = dConsecutivo.ToString() ?? "";
                        txtProgramaSalud.Text = objFila.ProgramaSalud.ToString() ?? "";
                        // An unmatched value makes IndexOf return -1, which clears the selection.
                        ddlModalidad.SelectedIndex = ddlModalidad.Items.IndexOf(ddlModalidad.Items.FindByValue(objFila.Modalidad.ToString()));
                        ddlEstado.SelectedIndex = ddlEstado.Items.IndexOf(ddlEstado.Items.FindByValue(objFila.Estado.ToString()));
                        // Reading a null column of a typed row throws, so the observation is read
                        // only when it is present.
                        if (!objFila.IsObsNull())
                            txtObs.Text = objFila.Obs.ToString() ?? "";
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + dtDetalle.Rows.Count.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        #endregion


        #region Eventos

        private void ProgramaSaludUC_Init(object sender, EventArgs e)
        {
            // Motor is built from the session certificate during Init, ahead of its use by
            // CargarDatos in Page_Load.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string sError = "";
            // Observations default to DBNull, so an empty box is stored as a database null rather
            // than an empty string.
            object obsasig = System.DBNull.Value;

            // Only the first failed check is reported; observations longer than 500 characters are
            // rejected, so 500 passes and 501 fails.
            if (txtProgramaSalud.Text == "")
                sError = "Debe especificar una descripcion";
            else if (ddlModalidad.Items.Count == 0)
                sError = "Debe escoger una Modalidad";
            else if (ddlEstado.Items.Count == 0)
                sError = "Debe indicar un Estado";
            else if (txtObs.Text.Length > 500) 
                sError = "La longitud del texto en observaciones es demasiado grande"; 

            if (sError == "")
            {
                decimal dConsecutivo;
                dConsecutivo = 0;
                try
                {
                    using (ProgramaSaludBD ProgramaSalud = new ProgramaSaludBD(this.Motor))
                    {
                        if (txtObs.Text != "") obsasig = txtObs.Text; else obsasig = System.DBNull.Value;

                        if (sModo == "I")
                        {
                            // The new code is the next value of the "ProgramaSalud_TSS" sequence,
                            // converted through its string form to a decimal.
                            dConsecutivo = decimal.Parse(Motor.ValorSecuencia("ProgramaSalud_TSS").ToString());
                            ProgramaSalud.Insertar(
                                dConsecutivo,
                                txtProgramaSalud.Text,
                                ddlModalidad.SelectedItem.Value,
                                ddlEstado.SelectedItem.Value,
                                obsasig);
                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }

                        else if (sModo == "U")
                        {                      
                            // The update uses the code shown in txtCodProgramaSalud, which
                            // CargarDatos filled from the hidden field's value.
                            ProgramaSalud.Actualizar(decimal.Parse(txtCodProgramaSalud.Text), 
                                txtProgramaSalud.Text, 
                                ddlModalidad.SelectedItem.Value, 
                                ddlEstado.SelectedItem.Value,
                                obsasig);
                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else 
                            lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }

                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(ex);
                    // Database failures on save are logged and shown; the redirect is not reached,
                    // so the form keeps what the user typed.
                    lblMensajes.Text = ex.Message;

                }
            }
            else
            {
                 lblMensajes.Text = sError;
            }

        }
        #endregion

        //------------------------------------------------------------------------//
        //------------------------ Métodos abstractos ----------------------------//
        //------------------------------------------------------------------------//
        #region IUserControl Members

        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, true, true);
        }

        public override void Eliminar(Dictionary<string, string>ParametrosReservados)
        {
            try
            {
                // An empty hidden field skips the delete with no message.
                if (!hdCodProgramaSalud.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (ProgramaSaludBD ProgramaSalud = new ProgramaSaludBD(Motor))
                    {
                        ProgramaSalud.Borrar(decimal.Parse(hdCodProgramaSalud.Value));
                        // The redirect follows only a delete that did not throw; "D" is passed
                        // where saves pass null.
                        RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        #endregion

        #endregion
    }

}
