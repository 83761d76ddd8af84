/*
 * Edits one activity type. On first load it fills the group drop-down and, in update mode, loads
 * the record named by the CODACTIVIDADTIPO request parameter into the form. Aceptar checks that a
 * group exists and a description was entered. It then inserts with a new number from the
 * ActividadTipo_TBS sequence in mode I, or updates in mode U, and redirects through
 * RedireccionDesdeCRUD on success. The mode comes from the Modo request parameter read on each
 * Load, and Motor is created in Init from the session certificate before any of this runs.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvbeLio.BS.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;

using EvbeLio.BS.Proceso;

namespace EvbeLio.BS.Web
{
    public class ActividadTipoUC : IUserControl
    {
        /// <summary>
        /// Read from the Modo request parameter on every load, postbacks included, so
        /// btnAceptar_Click sees the current value.
        /// </summary>
        private string sModo;
        protected System.Web.UI.WebControls.DropDownList ddlCodActividadGrupo;
        protected System.Web.UI.WebControls.TextBox txtActividadTipo;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtCodActividadTipo;
        protected FiltroEstandarUC FiltroEstandarUC1;

        private Motor Motor;

        private void Page_Load(object sender, System.EventArgs e)
        {
            sModo = this.Page.Request.Params["Modo"];

            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            if (!this.Page.IsPostBack)
            {
                ActividadGrupoLsSel LsSel = new ActividadGrupoLsSel(Motor, false);
                LsSel.CargarDatos();
                ddlCodActividadGrupo.DataSource = LsSel.DataSource;
                ddlCodActividadGrupo.DataTextField = LsSel.DataTextField;
                ddlCodActividadGrupo.DataValueField = LsSel.DataValueField;
                ddlCodActividadGrupo.DataBind();

                // Only mode U loads an existing record; decimal.Parse throws if CODACTIVIDADTIPO
                // is missing or not numeric.
                if (sModo == "U")
                    CargarDatos(decimal.Parse(this.Page.Request.Params["CODACTIVIDADTIPO"]));  
            }
        }

        #region Código generado por el Diseñador de Web Forms
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Método necesario para admitir el Diseñador. No se puede modificar
        ///		el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ActividadTipoUC_Init);

        }
        #endregion

        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string sError = "";

            // An empty group list means no group can be chosen. The group check comes first, so
            // only one message is shown at a time.
            if (ddlCodActividadGrupo.Items.Count == 0)
                sError = "Debe escoger un Grupo";
            else if (txtActividadTipo.Text == "")
                sError = "Debe ingresar la Descripción para el Tipo de Actividad";

            if (sError == "")
            {
                decimal dConsecutivo=0;
                try
                {
                    using (ActividadTipoBD BD = new ActividadTipoBD(Motor))
                    {
                        if (sModo == "I")
                        {
                            // The sequence value is converted to decimal through its string form
                            // and used as the new key.
                            dConsecutivo = decimal.Parse(Motor.ValorSecuencia("ActividadTipo_TBS").ToString());
                            BD.Insertar(dConsecutivo, decimal.Parse(ddlCodActividadGrupo.SelectedItem.Value), txtActividadTipo.Text);
                            RedireccionDesdeCRUD(null, null, "S", null, null);

                        }
                        else if (sModo == "U")
                        {
                            // An update uses the key held in txtCodActividadTipo, which
                            // CargarDatos filled on first load.
                            BD.Actualizar(decimal.Parse(txtCodActividadTipo.Text), decimal.Parse(ddlCodActividadGrupo.SelectedItem.Value), txtActividadTipo.Text);
                            RedireccionDesdeCRUD(null, null, "S", "U", null);
                        }
                        else
                            lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(ex);
                    lblMensajes.Text = ex.Message;
                }
            }
            else
                lblMensajes.Text = sError;
        }


        /// <summary>
        /// Fills the form only when exactly one row comes back; zero or several rows show the count
        /// instead. The group is selected by value: if the stored group is not in the list,
        /// FindByValue returns null, IndexOf yields -1, and no item is selected.
        /// </summary>
        private void CargarDatos(decimal dConsecutivo)
        {
            try
            {
                using (ActividadTipoBD BD = new ActividadTipoBD(Motor))
                {
                    BD.Seleccionar(dConsecutivo);
                    ActividadTipoDs.ActividadTipo_TBSDataTable dt = (ActividadTipoDs.ActividadTipo_TBSDataTable)BD.DataSource;
                    if (dt.Rows.Count == 1)
                    {
                        ActividadTipoDs.ActividadTipo_TBSRow dr = (ActividadTipoDs.ActividadTipo_TBSRow)dt.Rows[0];

                        txtCodActividadTipo.Text = dConsecutivo.ToString();
                        txtActividadTipo.Text = dr.ActividadTipo;
                        ddlCodActividadGrupo.SelectedIndex = ddlCodActividadGrupo.Items.IndexOf(ddlCodActividadGrupo.Items.FindByValue(dr.CodActividadGrupo.ToString()));                            
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + dt.Rows.Count.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }


        private void ActividadTipoUC_Init(object sender, EventArgs e)
        {
            // Runs on Init, before Page_Load reads the mode and loads data, so every later
            // database call has Motor.
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        public override void Configuracion()
        {
            // Four flags are passed to ConfigurarBotones here.
            ConfigurarBotones(true, true, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // The key is taken from the CODACTIVIDADTIPO request parameter, not from
            // ParametrosReservados.
            string CodActividadTipo = this.Page.Request.Params["CODACTIVIDADTIPO"];
            try
            {
                using (TipoActividadPrc prc = new TipoActividadPrc(Motor))
                {
                    prc.Eliminar(decimal.Parse(CodActividadTipo));
                }
                // The redirect runs only after TipoActividadPrc.Eliminar returns without an
                // exception.
                RedireccionDesdeCRUD(null, null, "S", "D", null);
            }
            catch (ApplicationException ex)
            {
                // Both catch branches go through UtilHGPrc.EventoCatch and show the text it
                // returns; they differ only in the module code passed, "BS" here and "PP" below.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "BS", "TipoActividadUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "TipoActividadUC");
            }
        }
    }
}
