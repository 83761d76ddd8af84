/*
 * Edit form for the priority of one concept. Page_Load reads Modo on every request, and on the
 * first "U" request CargarDatos loads the stored row and locks the concept code. ValidaConcepto
 * checks that the code exists as a concept and is configured in ColeccionConcepto; it reports
 * failure through lblMensajes instead of throwing, so btnAceptar_Click checks that label after
 * calling it. The priority must parse as a non-negative int before it is inserted or updated, and
 * Eliminar deletes by the code held in the hidden field.
 */
using System;
using System.Collections.Generic;

using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.CL.Web
{
    public class CompensatorioPrioridadUC : EVROLIN.HG.Web.IUserControl
    {
        protected System.Web.UI.WebControls.TextBox txtCodConcepto;
        protected System.Web.UI.WebControls.Button btnCodConcepto;
        protected System.Web.UI.WebControls.TextBox txtConcepto;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtPrioridad;
        protected System.Web.UI.WebControls.HiddenField hdCodConcepto;

        private Motor Motor;
        /// <summary>
        /// "I" for insert or "U" for update, read on every request so btnAceptar_Click knows which
        /// operation to run.
        /// </summary>
        private string sModo;

        private void Page_Load(object sender, EventArgs e)
        {
            // ---- CSRF validation (runs before anything else) ----
            try
            {
                if (IsPostBack)
                    System.Web.Helpers.AntiForgery.Validate();
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            // ------------------------------------------------------
            
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());

            btnCodConcepto.Attributes.Add("onclick", BuscarCLJs.BuscarColeccionConceptoIl("", txtCodConcepto.ClientID, txtConcepto.ClientID));

            // Unlike the hours control there is no ToString, so a missing Modo leaves sModo null;
            // then neither "I" nor "U" branch runs, and Aceptar saves nothing.
            sModo = Page.Request["Modo"];

            if (!IsPostBack)
            {
                // Loading only on the first request keeps postbacks from overwriting the user's
                // edits.
                if (sModo == "U")
                    CargarDatos();
            }

        }

        public void CargarDatos()
        {
            // Set before the try block, so the hidden field holds the key for Eliminar on later
            // postbacks even when loading fails.
            hdCodConcepto.Value = Page.Request["CODCONCEPTO"];

            try
            {
                using (CompensatorioPrioridadPrc cClases = new CompensatorioPrioridadPrc(Motor))
                {
                    CompensatorioHorasDs.COMPENSATORIOPRIORIDAD_TCLDataTable dt = (CompensatorioHorasDs.COMPENSATORIOPRIORIDAD_TCLDataTable)cClases.Seleccionar(hdCodConcepto.Value);
                    // When the row count is not exactly one, nothing is filled in and no message
                    // is shown.
                    if (dt.Rows.Count == 1)
                    {
                        CompensatorioHorasDs.COMPENSATORIOPRIORIDAD_TCLRow dr = (CompensatorioHorasDs.COMPENSATORIOPRIORIDAD_TCLRow)dt.Rows[0];

                        txtCodConcepto.Text = hdCodConcepto.Value;
                        // Fills txtConcepto; any error goes to lblMensajes instead of reaching the
                        // catch blocks here.
                        ValidaConcepto();
                        // Locking the code keeps the key of the record being updated unchanged.
                        txtCodConcepto.Enabled = false;
                        txtPrioridad.Text = dr.PRIORIDAD.ToString();
                    }
                }
            }
            catch (ApplicationException emp)
            {
                // Expected errors show only their message, while unexpected ones show the full
                // exception text, stack trace included.
                lblMensajes.Text = emp.Message;
            }
            catch (Exception ec1)
            {
                lblMensajes.Text = ec1.ToString();
            }
        }



        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
            //CODIGO NUEVO PARA INICIAR MOTOR //
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        #region Código generado por el Diseñador de Web Forms
        private void InitializeComponent()
        {
            this.txtCodConcepto.TextChanged += new System.EventHandler(this.txtCodConcepto_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.CompensatorioPrioridadUC_Init);
        }

        private void CompensatorioPrioridadUC_Init(object sender, EventArgs e)
        {
            //CODIGO NUEVO PARA INICIAR MOTOR //
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        #endregion

        private void txtCodConcepto_TextChanged(object sender, EventArgs e)
        {
            ValidaConcepto();
        }

        /// <summary>
        /// Handles its own exceptions and writes them to lblMensajes, so it never throws to its
        /// caller; callers find out about failure only by reading that label. On success the
        /// description is shown and the code is normalised to upper case.
        /// </summary>
        public void ValidaConcepto()
        {
            lblMensajes.Text = "";
            try
            {
                string sMensaje = "";

                using (ClasesGeneralesBD cClases = new ClasesGeneralesBD(Motor))
                {
                    sMensaje = cClases.ValidaConcepto(txtCodConcepto.Text.ToUpper());
                }
                if (sMensaje == "")
                    throw new ApplicationException("El Concepto no existe");


                using (CompensatorioPrioridadPrc cClases = new CompensatorioPrioridadPrc(Motor))
                {
                    sMensaje = cClases.ValidaColeccionConcepto(txtCodConcepto.Text.ToUpper());
                }
                if (sMensaje == "")
                    throw new ApplicationException("El Concepto no se encuentra en Parametrizado en la ColeccionConcepto");

                txtConcepto.Text = sMensaje;
                txtCodConcepto.Text = txtCodConcepto.Text.ToUpper();

            }
            catch (ApplicationException emp)
            {
                lblMensajes.Text = emp.Message;

            }
            catch (Exception ec1)
            {
                lblMensajes.Text = ec1.ToString();

            }
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
            try
            {
                if (txtCodConcepto.Text == "")
                    throw new ApplicationException("Debe definir un concepto");

                // The concept is checked again only when inserting; in update mode the code box is
                // disabled, so it still holds the loaded key.
                if (sModo == "I")
                {
                    ValidaConcepto();
                    // lblMensajes was cleared at the start of this handler and again inside
                    // ValidaConcepto, so any text here comes from that validation.
                    if (lblMensajes.Text != "")
                        return;
                }

                // int.Parse throws on non-integers and on values outside the int range, and the
                // inner throw rejects negatives; every case ends in the same message. "0" and "5"
                // pass, while "-1", "2.5" and "3000000000" fail.
                try
                {
                    int n = int.Parse(txtPrioridad.Text);
                    if (n < 0) throw new Exception();
                }
                catch
                {
                    throw new ApplicationException("El Valor del campo Prioridad NO es valido");
                }

                using (CompensatorioPrioridadPrc cPriodidadPrc = new CompensatorioPrioridadPrc(Motor))
                {
                    if (sModo == "I")
                    {
                        // The same text is parsed again as decimal for saving; it is already known
                        // to be a non-negative int.
                        cPriodidadPrc.Insertar(txtCodConcepto.Text, decimal.Parse(txtPrioridad.Text));

                        RedireccionDesdeCRUD(null, null, "S", null, null);
                    }

                    if (sModo == "U")
                    {
                        cPriodidadPrc.Actualizar(txtCodConcepto.Text, decimal.Parse(txtPrioridad.Text));

                        RedireccionDesdeCRUD(null, null, "S", null, null);
                    }
                }
            }
            catch (ApplicationException ep)
            {
                lblMensajes.Text = ep.Message;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.ToString();
            }
        }

        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Elimina un registro del modelo
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // Acts only when CargarDatos has stored a key; with an empty hidden field nothing
                // is deleted and no message is shown.
                if (!hdCodConcepto.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (CompensatorioPrioridadPrc cPrioridadPrc = new CompensatorioPrioridadPrc(Motor))
                    {
                        cPrioridadPrc.Eliminar(hdCodConcepto.Value);

                        RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                }

            }
            catch (ApplicationException ep)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ep, "CL", "CompensatorioPrioridadUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "CompensatorioPrioridadUC");
            }
        }
    }
}
