/*
 * Edit form for one periodicity record: key, frequency, time unit and next execution date-time.
 * Load checks the anti-forgery token on postbacks and reads Modo; in U mode on the first request
 * it copies Llave from the query into hdLlave and fills the fields from PeriodicidadBD. Aceptar
 * validates the inputs, then inserts (I) or updates (U) through PeriodicidadPrc, and Eliminar
 * deletes the key held in hdLlave. Successful saves and deletes end with RedireccionDesdeCRUD;
 * failures show in lblMensajes.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EVROLIN.HG.Web
{
    public class PeriodicidadUC : IUserControl
    {
        #region METODOS Y-O FUNCIONES PARA MANEJO DE EVENTOS
        Motor Motor;
        string sModo;

        protected System.Web.UI.WebControls.HiddenField hdLlave;
        protected System.Web.UI.WebControls.TextBox txtLlave;
        protected System.Web.UI.WebControls.TextBox txtFrecuencia;
        protected System.Web.UI.WebControls.DropDownList ddlUnidadTiempo;
        protected System.Web.UI.WebControls.TextBox txtFechaHoraEjecucion;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Validar contra falsificación de solicitudes
            if (IsPostBack)
            {
                // AntiForgery.Validate throws when the token is missing or wrong, so a forged
                // postback stops here before any click handler runs.
                System.Web.Helpers.AntiForgery.Validate();
            }

            // sModo is the raw parameter, not the base Modo property, so a request without Modo
            // leaves it null and Aceptar rejects it. It is set here because click handlers run
            // after Load.
            sModo = this.Page.Request.Params["Modo"];

            if (sModo == "U")
            {
                if (!this.Page.IsPostBack)
                {
                    // hdLlave keeps the loaded key across postbacks; Eliminar deletes by it rather
                    // than by the editable txtLlave.
                    hdLlave.Value = this.Page.Request.Params["Llave"];
                    CargarDatos(hdLlave.Value);
                }
            }
        }

        private void PeriodicidadUC_Init(object sender, EventArgs e)
        {
            // Motor is built from the session Certificado before Load and is used by every data
            // call in this control.
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(Page_Load);
            this.Init += new System.EventHandler(PeriodicidadUC_Init);
        }
        #endregion

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
           
                try
                {
                    // Checks run in order, and the first failure throws an ApplicationException
                    // that is caught below: empty key, empty or non-numeric frequency, empty or
                    // unparsable date-time.
                    if (txtLlave.Text == "") throw new System.ApplicationException("La Llave para Periodicidad NO es Valida");
                    if (txtFrecuencia.Text == "" || !Validar.EsNumero(txtFrecuencia.Text)) throw new System.ApplicationException("Frecuencia No Valida");
                    if (txtFechaHoraEjecucion.Text == "") throw new System.ApplicationException("Fecha Ejecucion No Valida");
                    if (!(Validar.EsFechaHora(txtFechaHoraEjecucion.Text) )) throw new System.ApplicationException("Fecha Ejecucion No Valida");

                    using (PeriodicidadPrc prcPeriodo = new PeriodicidadPrc(Motor))
                    {
                        if (sModo == "I")
                        {
                            prcPeriodo.Insertar(txtLlave.Text, decimal.Parse(txtFrecuencia.Text), System.Convert.ToString(ddlUnidadTiempo.SelectedItem.Value), Fecha.ParseFechaHora(txtFechaHoraEjecucion.Text));
                            RedireccionDesdeCRUD();
                        }
                        else if (sModo == "U")
                        {
                            prcPeriodo.Modificar(txtLlave.Text, decimal.Parse(txtFrecuencia.Text), System.Convert.ToString(ddlUnidadTiempo.SelectedItem.Value), Fecha.ParseFechaHora(txtFechaHoraEjecucion.Text));
                            RedireccionDesdeCRUD();
                        }
                        else throw new System.ApplicationException("Falta Parametro Modo, Consulte con su Proveedor del Sistama");
                    }
                }
                catch (System.ApplicationException err)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, err, "HG", "AlertaSuscripcionUC");
                }
                catch (Exception ex)
    	        {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "AlertaSuscripcionUC");
    	        }
        }

        public void CargarDatos(string Llave)
        {
            try
            {
                lblMensajes.Text = "";

                using (PeriodicidadBD bdPeriodo = new PeriodicidadBD(Motor))
                {
                    bdPeriodo.CargarDatos(Llave);

                    PeriodicidadDs.Periodicidad_THDataTable Dt = (PeriodicidadDs.Periodicidad_THDataTable)bdPeriodo.Periodicidad;

                    // Exactly one row is required; zero or several rows show the count instead,
                    // e.g. Registros leidos=0 for an unknown key.
                    if (Dt.Rows.Count == 1)
                    {
                        PeriodicidadDs.Periodicidad_THRow rowPeriodicidad = (PeriodicidadDs.Periodicidad_THRow)Dt.Rows[0];

                        txtLlave.Text = rowPeriodicidad.Llave.ToString();
                        txtFrecuencia.Text = rowPeriodicidad.Frecuencia.ToString();
                        // When the stored unit is not in the list, FindByValue returns null,
                        // IndexOf gives -1 and the selection is cleared.
                        ddlUnidadTiempo.SelectedIndex = ddlUnidadTiempo.Items.IndexOf(ddlUnidadTiempo.Items.FindByValue(rowPeriodicidad.UnidadTiempo));
                        // {0:g} writes the short date and short time of the current culture.
                        string fecha = string.Format("{0:g}", rowPeriodicidad.FechaEjecucion);
                        txtFechaHoraEjecucion.Text = fecha;
                    }
                    else
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + Dt.Rows.Count.ToString();
                }
            }
            catch (System.ApplicationException err)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, err, "HG", "AlertaSuscripcionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "AlertaSuscripcionUC");
            }
        }

        protected void txtLlave_TextChanged(object sender, EventArgs e)
        {
            // The key text is upper-cased whenever it changes.
            txtLlave.Text = txtLlave.Text.ToUpper();
        }
        #endregion

        public override void Configuracion()
        {
            // All four buttons are enabled: Eliminar, Editar, Nuevo and Guardar.
            ConfigurarBotones(true, true, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // The record is deleted only when hdLlave holds a key, which Load fills only in U
                // mode; otherwise nothing is deleted and no redirect happens.
                if (!hdLlave.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (PeriodicidadBD bdPeriodo = new PeriodicidadBD(Motor))
                    {
                        bdPeriodo.BorrarPeriodicidad(hdLlave.Value);
                        // Passing Modo D selects the deletion text El registro se eliminó
                        // correctamente., and MensajeTipo S becomes success.
                        RedireccionDesdeCRUD(null, null, "S", "D");
                    }
                }
            }
            catch (System.ApplicationException err)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, err, "AH", "PeriodicidadUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "AH", "PeriodicidadUC");
            }
        }
    }
}
