/*
 * Edits which concept groups a single concept belongs to, using a check list of all groups. The
 * concept code arrives in the CodConcepto query parameter, as sent by the Grupos link on the
 * concept filter grid. On first load the list is bound, and CargaConceptoGrupoDet checks the
 * groups the concept already has. Saving replaces the links: BorraConceptoGrupoDet removes every
 * existing link for the code, then one link is inserted per checked item, and the page returns to
 * the filter.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Web.Security;

using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Data.SqlClient;
using EvbeLio.CL.Proceso;
using EvbeLio.CL.BD;
using System.Web.UI;
using System.Web.Mvc;
using System.Web.Helpers;

namespace EvbeLio.CL.Web
{
    public partial class ConceptoGrupoDetUC : EVROLIN.HG.Web.IUserControl
    {
        private Motor Motor;
        
        private void Page_Load(object sender, EventArgs e)
        {
            // On postbacks the anti-forgery token is checked before any database work. A failure
            // sets the message and rethrows.
            try { if (IsPostBack) AntiForgery.Validate(); }
            catch (HttpAntiForgeryException ex) { lblMensajes.Text = "La sesión expiró o la solicitud no es válida."; throw; }
            using (EvbeLio.CL.BD.ClasesGeneralesBD oClasesGeneralesSel = new EvbeLio.CL.BD.ClasesGeneralesBD(Motor))
            {
                // Code and description are re-read from the query string on every request,
                // postbacks included. Because Load runs before the click handler, the save uses
                // the code from the URL rather than any edited text.
                txtCodConcepto.Text = Page.Request.Params["CodConcepto"];
                txtConcepto.Text = oClasesGeneralesSel.ValidaConcepto(txtCodConcepto.Text);

                if (!Page.IsPostBack)
                {
                    // Binding happens only on first load, so postbacks keep the user's checked
                    // items from view state.
                    EvbeLio.CL.BD.ConceptoGrupoLsSel oLsSelConceptoGrupo = new EvbeLio.CL.BD.ConceptoGrupoLsSel(Motor, false);
                    oLsSelConceptoGrupo.CargarDatos();
                    chklstConceptoGrupo.DataSource = oLsSelConceptoGrupo.DataSource;
                    chklstConceptoGrupo.DataTextField = oLsSelConceptoGrupo.DataTextField;
                    chklstConceptoGrupo.DataValueField = oLsSelConceptoGrupo.DataValueField;
                    chklstConceptoGrupo.DataBind();

                    CargaConceptoGrupoDet(txtCodConcepto.Text);

                }

            }

        }
        private void ConceptoGrupoDetUC_Init(object sender, EventArgs e)
        {
            // Motor comes from the session certificate during Init, before Page_Load opens
            // ClasesGeneralesBD with it.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
        private void InitializeComponent()
        {
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ConceptoGrupoDetUC_Init);

        }
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            lblMensajes.Text = string.Empty;
            // BorraConceptoGrupoDet reports failure through lblMensajes instead of throwing. A
            // non-empty label stops the save before any insert.
            BorraConceptoGrupoDet();
            if (!string.IsNullOrEmpty(lblMensajes.Text))
                return;
            try
            {
                using (EvbeLio.CL.BD.ConceptoGrupoDetBD sConceptoGrupo = new EvbeLio.CL.BD.ConceptoGrupoDetBD(Motor))
                {
                    for (int i = 0; i < chklstConceptoGrupo.Items.Count; i++)
                    {
                        // Each checked item inserts one link made of the group value and the
                        // concept code. The third argument is always DBNull.
                        if (chklstConceptoGrupo.Items[i].Selected)
                            sConceptoGrupo.Insertar(chklstConceptoGrupo.Items[i].Value, txtCodConcepto.Text, DBNull.Value);
                    }

                    this.RedireccionDesdeCRUD("Default.aspx?IdMenu=CLCN&IdControl=CL/ConceptoFltUC&Modo=I", null, "S", "I", null);
                }
            }
            catch (ApplicationException queEx)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, queEx, "CL", "ConceptoGrupoDetUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ConceptoGrupoDetUC");
            }
        }
        private void CargaConceptoGrupoDet(string CodConcepto)
        {
            try
            {
                using (EvbeLio.CL.BD.ConceptoGrupoDetBD sConceptoGrupoDet = new EvbeLio.CL.BD.ConceptoGrupoDetBD(Motor))
                {
                    sConceptoGrupoDet.SeleccionarConcepto(CodConcepto);
                    EvbeLio.CL.BD.ConceptoGrupoDetDs.ConceptoGrupoDetDataTable gDt = (EvbeLio.CL.BD.ConceptoGrupoDetDs.ConceptoGrupoDetDataTable)sConceptoGrupoDet.DataSource;
                    if (gDt.Rows.Count > 0)
                    {
                        EvbeLio.CL.BD.ConceptoGrupoDetDs.ConceptoGrupoDetRow rwGrupo;

                        for (int i = 0; i < gDt.Rows.Count; i++)
                        {
                            rwGrupo = (EvbeLio.CL.BD.ConceptoGrupoDetDs.ConceptoGrupoDetRow)gDt.Rows[i];
                            // Each linked group is found by value in the list bound just before
                            // this call and marked as selected.
                            chklstConceptoGrupo.Items[chklstConceptoGrupo.Items.IndexOf(chklstConceptoGrupo.Items.FindByValue(rwGrupo.CodConceptoGrupo))].Selected = true;
                        }

                    }
                }
            }
            catch (ApplicationException queEx)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, queEx, "CL", "ConceptoGrupoDetUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ConceptoGrupoDetUC");
            }
        }

        private void BorraConceptoGrupoDet()
        {
            try
            {
                using (EvbeLio.CL.BD.ConceptoGrupoDetBD sConceptoGrupoDet = new EvbeLio.CL.BD.ConceptoGrupoDetBD(Motor))
                {
                    // Deletes every link for the concept from the URL, whether its item is checked
                    // or not. The inserts in btnAceptar_Click then rebuild the set.
                    sConceptoGrupoDet.BorrarConcepto(txtCodConcepto.Text);
                }
            }
            catch (ApplicationException queEx)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, queEx, "CL", "ConceptoGrupoDetUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ConceptoGrupoDetUC");
            }
        }
        public override void Configuracion()
        {
            this.ConfigurarNavegacion(true, true, null, true, null);
            ConfigurarBotones(false, true, true, true);

        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }

    }
}
