/*
 * Filter screen that lists concept priorities and starts creating or deleting them. A typed
 * concept code is checked on TextChanged: it must exist as a concept and also be configured in
 * ColeccionConcepto, and the second lookup supplies the description. btnAceptar turns the three
 * filter boxes into values, with DBNull for the blank ones, asks CompensatorioPrioridadPrc for a
 * select command and hands it to FiltroEstandarUC1. lkbNuevo opens CompensatorioPrioridadUC in
 * insert mode, and Eliminar deletes the row whose CODCONCEPTO the caller supplies.
 */
using System;
using System.Data;
using System.Collections.Generic;

using EvbeLio.CL.Proceso;
using EvbeLio.CL.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;

namespace EvbeLio.CL.Web
{
    public class CompensatorioPrioridadFltUC : EVROLIN.HG.Web.IUserControlFiltro
    {
        protected System.Web.UI.WebControls.TextBox txtCodConcepto;
        protected System.Web.UI.WebControls.Button btnCodConcepto;
        protected System.Web.UI.WebControls.TextBox txtPrioridad;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtConcepto;
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected System.Web.UI.WebControls.Button btnAceptar;

        /// <summary>
        /// Assigned in OnInit and again by the Init handler, both times from the session's
        /// Certificado; each data-access object below is created with it.
        /// </summary>
        private Motor Motor;

        protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;

        private void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
            // The popup writes the chosen code and description into the two boxes, and the code
            // box's TextChanged validates the code on postback.
            btnCodConcepto.Attributes.Add("onclick", BuscarCLJs.BuscarColeccionConceptoIl("", txtCodConcepto.ClientID, txtConcepto.ClientID));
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
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.CompensatorioPrioridadFltUC_Init);
        }

        private void CompensatorioPrioridadFltUC_Init(object sender, EventArgs e)
        {
            //CODIGO NUEVO PARA INICIAR MOTOR //
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }
        #endregion

        private void txtCodConcepto_TextChanged(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
            try
            {
                // An empty code is not checked and raises no error, so a blank filter stays
                // allowed.
                if (txtCodConcepto.Text != "")
                {
                    string sSql;

                    using (ClasesGeneralesBD ClasesBD = new ClasesGeneralesBD(Motor))
                    {
                        // Both lookups use the upper-case code, and the box is rewritten in upper
                        // case at the end so the filter sends the same form.
                        sSql = ClasesBD.ValidaConcepto(txtCodConcepto.Text.ToUpper());
                    }
                    if (sSql == "")
                        throw new ApplicationException("El Concepto no existe");


                    using (CompensatorioPrioridadPrc cClases = new CompensatorioPrioridadPrc(Motor))
                    {
                        // sSql is reused: this second result is the description shown to the user,
                        // and an empty one means the concept is not configured there.
                        sSql = cClases.ValidaColeccionConcepto(txtCodConcepto.Text.ToUpper());
                    }
                    if (sSql == "")
                        throw new ApplicationException("El Concepto no se encuentra en Parametrizado en la ColeccionConcepto");

                    txtConcepto.Text = sSql;
                    txtCodConcepto.Text = txtCodConcepto.Text.ToUpper();
                }
            }
            catch (ApplicationException ep)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ep, "CL", "CompensatorioPrioridadFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex,"CL", "CompensatorioPrioridadFltUC");
            }
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                CargarDataGrid();
            }
            catch (ApplicationException ep)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ep, "CL", "CompensatorioPrioridadFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "CompensatorioPrioridadFltUC");
            }
        }

        /// <summary>
        /// Blank boxes become DBNull.Value. A priority that fails Validar.EsNumero also becomes
        /// DBNull, so "abc" filters as if the box were blank instead of raising an error. The code
        /// and description are sent in upper case.
        /// </summary>
        public void CargarDataGrid()
        {
            lblMensajes.Text = "";
            object oCodConcepto;
            object oConcepto;
            object oPrioridad;

            if (txtCodConcepto.Text == "")
                oCodConcepto = DBNull.Value;
            else
                oCodConcepto = txtCodConcepto.Text.ToUpper();

            if (txtConcepto.Text == "")
                oConcepto = DBNull.Value;
            else
                oConcepto = txtConcepto.Text.ToUpper();

            if (txtPrioridad.Text == "")
                oPrioridad = DBNull.Value;
            else
            {
                if (Validar.EsNumero(txtPrioridad.Text))
                    oPrioridad = txtPrioridad.Text;
                else
                    oPrioridad = DBNull.Value;
            }

            using (CompensatorioPrioridadPrc cMotivoLibPrc = new CompensatorioPrioridadPrc(Motor))
            {
                // The command is handed to FiltroEstandarUC1 while cMotivoLibPrc is still inside
                // its using block.
                IDbCommand selectCommand = cMotivoLibPrc.CargarFlitro(oCodConcepto, oConcepto, oPrioridad);
                FiltroEstandarUC1.CargarDatosCommand(selectCommand);
            }
        }

        /// <summary>
        /// Navega a la página definida para crear un nuevo registro
        /// </summary>
        private void lkbNuevo_Click(object sender, EventArgs e)
        {
            try
            {
                Session["Navegar"] = new Navegar(enumModoNavegar.Nuevo); //clase que almacena los datos a navegar
                Response.Redirect("Default.aspx?IdMenu=CLCOPR&IdControl=CL/CompensatorioPrioridadUC&Modo=I");

            }
            catch (ApplicationException ep)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ep, "CL", "CompensatorioPrioridadFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "CompensatorioPrioridadFltUC");
            }
        }

        /// <summary>
        /// Determina los botones que se habilitaran para este filtro
        /// </summary>
        public override void Configuracion()
        {
            base.ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// Elimina un registro del modelo
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // The dictionary must contain CODCONCEPTO; if it does not, the indexer throws
                // KeyNotFoundException and the general catch shows it.
                string sCodConcepto = ParametrosReservados["CODCONCEPTO"];

                using (CompensatorioPrioridadPrc cCompensatorioPrioridadPrc = new CompensatorioPrioridadPrc(Motor))
                {
                    cCompensatorioPrioridadPrc.Eliminar(sCodConcepto);
                }
            }
            catch (ApplicationException ep)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ep, "CL", "CompensatorioPrioridadFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "CL", "CompensatorioPrioridadFltUC");
            }
        }

        public override void Exportar()
        {
            // Export is handled entirely by the standard filter grid.
            FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
            // Callers get NotSupportedException; this filter offers no download.
            throw new NotSupportedException();
        }

    }
}
