/*
 * Edits one formula group, with the Modo request parameter choosing insert ("I") or update ("U").
 * Insert proposes the next code from a sequence; update loads the record named by CodFormulaGrupo
 * and keeps that code in a hidden field. Motor comes from the session certificate in the Init
 * handler and serves every database call. Postbacks first pass an anti-forgery check; accept
 * validates the description and saves, and delete removes the record in the hidden field, each
 * redirecting back on success.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvbeLio.CL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EVROLIN.HG.Proceso;

namespace EvbeLio.CL.Web
{
    public class FormulaGrupoUC : IUserControl
    {
        protected TextBox txtCodFormulaGrupo;
        protected TextBox txtFormulaGrupo;
        protected Label lblMensajes;
        protected TextBox txtObs;
        protected Button btnAceptar;
        protected HiddenField hdCodFormulaGrupo;

        /// <summary>
        /// Read from the request on every load, postbacks included, so btnAceptar_Click sees the
        /// mode of the current request.
        /// </summary>
        String sModo;
        Motor Motor;

        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    // On failure the message is set but the exception is rethrown, so the request
                    // still ends in an error.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            sModo = this.Page.Request.Params["Modo"];

            if (!this.Page.IsPostBack)
            {
                if (sModo == "I")
                    txtCodFormulaGrupo.Text = Motor.SecuenciaCodigo("FormulaGrupo_TCL", "CodFormulaGrupo").ToString();

                if (sModo == "U")
                {
                    // Poner valores a los controles.
                    CargarDatos(decimal.Parse(this.Page.Request.Params["CodFormulaGrupo"].ToString()));

                    hdCodFormulaGrupo.Value = this.Page.Request.Params["CodFormulaGrupo"];
                }
            }

            // Label text is kept in view state, so it is cleared on each load before any handler
            // sets a new message.
            lblMensajes.Text = "";
        }

        protected override void OnInit(System.EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.FormulaGrupoUC_Init);
        }

        private void FormulaGrupoUC_Init(object sender, System.EventArgs e)
        {
            // Inicio Cabecera (Puede llegar modificación) -------------------
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
            // Fin Cabecera --------------------------------------------------
        }

        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string Mensaje = "";
            if (txtFormulaGrupo.Text == "") Mensaje = "La Descripción no es válida";

            object ObsT;
            // An empty observation is sent as DBNull.Value, so the column is stored as NULL
            // instead of an empty string.
            if (txtObs.Text != "") ObsT = txtObs.Text; else ObsT = DBNull.Value;

            if (Mensaje == "")
            {
                try
                {
                    using (FormulaGrupoBD FormulaGrupoBD = new FormulaGrupoBD(Motor))
                    {
                        if (sModo == "I")
                        {
                            FormulaGrupoBD.Insertar(decimal.Parse(txtCodFormulaGrupo.Text),
                                txtFormulaGrupo.Text, ObsT);

                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }

                        if (sModo == "U")
                        {
                            FormulaGrupoBD.Actualizar(decimal.Parse(txtCodFormulaGrupo.Text),
                                txtFormulaGrupo.Text, ObsT);

                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else
                            lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                }
                catch (Exception ex)
                {
                    // Any database or parse error is shown only as its message text.
                    lblMensajes.Text = ex.Message;
                }
            }
            else
                lblMensajes.Text = Mensaje;
        }

        public void CargarDatos(decimal CodFormulaGrupo)
        {
            try
            {
                FormulaGrupoDs.FormulaGrupo_TCLDataTable Tabla;
                FormulaGrupoDs.FormulaGrupo_TCLRow Fila;
                using (FormulaGrupoBD FormulaGrupoBD = new FormulaGrupoBD(Motor))
                {
                    FormulaGrupoBD.Seleccionar(CodFormulaGrupo);

                    Tabla = (FormulaGrupoDs.FormulaGrupo_TCLDataTable)FormulaGrupoBD.DataSource;
                    // Exactly one row is required; with zero or several rows the fields stay as
                    // they were and the message reports the count, for example "Registros
                    // leidos=0".
                    if (Tabla.Rows.Count == 1)
                    {
                        Fila = (FormulaGrupoDs.FormulaGrupo_TCLRow)Tabla.Rows[0];
                        txtCodFormulaGrupo.Text = Fila.CodFormulaGrupo.ToString();
                        txtFormulaGrupo.Text = Fila.FormulaGrupo;
                        // Reading the typed row property on a null value throws, so IsObsNull is
                        // checked first.
                        if (!Fila.IsObsNull()) txtObs.Text = Fila.Obs;
                    }
                    else
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + Tabla.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true); //(CBN, CBE, CBV, CBD)
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // The code comes from the hidden field filled on first load in update mode, not from
            // the passed parameters.
            string CodFormulaGrupo = hdCodFormulaGrupo.Value;

            try
            {
                using (FormulaGrupoBD FormulaGrupoBD = new FormulaGrupoBD(Motor))
                {
                    FormulaGrupoBD.Borrar(decimal.Parse(CodFormulaGrupo));
                }
                // Runs only after Borrar succeeds, since any exception skips it and goes to the
                // catch blocks.
                RedireccionDesdeCRUD(null, null, "S", "D", null);
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FormulaGrupoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "FormulaGrupoFltUC");
            }
        }
    }
}
