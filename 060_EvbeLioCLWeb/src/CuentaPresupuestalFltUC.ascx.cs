/*
 * Provides a search screen for CuentaPresupuestal records. The user enters a code, a parent code
 * and an active state, and Buscar asks CuentaPresupuestalBD for a command that FiltroEstandarUC1
 * runs and displays. Each code box has a lookup button, wired in Page_Load to client script, and a
 * TextChanged handler that fills the matching description or reports that the account is missing.
 * Page_Init builds the Motor from the session certificate before any of these handlers use it.
 * Deleting a row first checks ValidaSiExisteCuentaPresupuestalPadre, then removes the row, reloads
 * the grid and resets the filter boxes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.Proceso;
using System.Web.UI.WebControls;

namespace EvbeLio.CL.Web
{
    public class CuentaPresupuestalFltUC : IUserControlFiltro
    {
        protected TextBox txtCodCuentaPresupuestal;
        protected Button btnCodCuenta;
        protected TextBox txtCuentaPresupuestal;
        protected TextBox txtCodCuentaPresupuestalPadre;
        protected Button btnCodCuentaPadre;
        protected TextBox txtCuentaPresupuestalPadre;
        protected DropDownList ddlActivo;
        protected Button btnBuscar;
        protected Label lblMensajes;
        /// <summary>
        /// Runs the filter command to fill the grid and also performs the export.
        /// </summary>
        protected FiltroEstandarUC FiltroEstandarUC1;

        private Motor Motor;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the client scripts that the grid's delete confirmation and the lookup
            // buttons depend on.
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // Both lookup buttons call the same client search but write into their own code and
            // description boxes, identified by client id.
            btnCodCuenta.Attributes.Add("onclick", BuscarCLJs.BuscarCuentaPresupuestalIl("", txtCodCuentaPresupuestal.ClientID, txtCuentaPresupuestal.ClientID, ""));
            btnCodCuentaPadre.Attributes.Add("onclick", BuscarCLJs.BuscarCuentaPresupuestalIl("", txtCodCuentaPresupuestalPadre.ClientID, txtCuentaPresupuestalPadre.ClientID, ""));
        }

        private void Page_Init(object sender, EventArgs e) { Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]); }
        private void CargarDataGrid()
        {
            try
            {
                using (CuentaPresupuestalBD myCuentaPresupuestalBD = new CuentaPresupuestalBD(Motor))
                {
                    string sEsActiva;

                    if (ddlActivo.SelectedItem.Value.ToString() == "Activo")
                        sEsActiva = "S";
                    else
                        if (ddlActivo.SelectedItem.Value.ToString() == "Inactivo")
                        sEsActiva = "N";
                    else
                        sEsActiva = "";

                    // Only the two codes and the flag form the filter; the description boxes are
                    // not sent.
                    IDbCommand myCommand = myCuentaPresupuestalBD.CargarFiltroCuentaPresupuestal(
                        txtCodCuentaPresupuestal.Text,
                        sEsActiva,
                        txtCodCuentaPresupuestalPadre.Text);

                    // The grid control receives the command and executes it.
                    FiltroEstandarUC1.CargarDatosCommand(myCommand);

                }
            }
            catch (ApplicationException exAPP)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exAPP, "CL", "CuentaPresupuestalFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CuentaPresupuestalFltUC");
            }
        }

        protected void txtCodCuentaPresupuestal_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Cleared first so that a stale description never stays next to a new or emptied
                // code.
                txtCuentaPresupuestal.Text = "";
                lblMensajes.Text = "";

                using (CuentaPresupuestalPrc myCuentaPresupuestalPrc = new CuentaPresupuestalPrc(Motor))
                {
                    // An emptied code is accepted and simply leaves the description blank.
                    if (txtCodCuentaPresupuestal.Text != "")
                    {
                        // ValidaCuentaPresupuestal returns a description, and an empty string
                        // means no such account; when the account exists it is called twice, once
                        // to test and once to fill.
                        if (myCuentaPresupuestalPrc.ValidaCuentaPresupuestal(txtCodCuentaPresupuestal.Text) != "")
                            txtCuentaPresupuestal.Text = myCuentaPresupuestalPrc.ValidaCuentaPresupuestal(txtCodCuentaPresupuestal.Text);
                        else
                            throw new ApplicationException("La Cuenta Presupuestal Ingresada No Existe");
                    }
                }
            }
            catch (ApplicationException exAPP)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exAPP, "CL", "CuentaPresupuestalFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CuentaPresupuestalFltUC");
            }
        }

        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                CargarDataGrid();
            }
            catch (ApplicationException exAPP)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exAPP, "CL", "CuentaPresupuestalFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CuentaPresupuestalFltUC");
            }
        }

        protected void txtCodCuentaPresupuestalPadre_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Same sequence as for the main code, applied to the parent code and its
                // description box.
                txtCuentaPresupuestalPadre.Text = "";
                lblMensajes.Text = "";

                using (CuentaPresupuestalPrc myCuentaPresupuestalPrc = new CuentaPresupuestalPrc(Motor))
                {
                    if (txtCodCuentaPresupuestalPadre.Text != "")
                    {
                        if (myCuentaPresupuestalPrc.ValidaCuentaPresupuestal(txtCodCuentaPresupuestalPadre.Text) != "")
                            txtCuentaPresupuestalPadre.Text = myCuentaPresupuestalPrc.ValidaCuentaPresupuestal(txtCodCuentaPresupuestalPadre.Text);
                        else
                            throw new ApplicationException("La Cuenta Presupuestal Ingresada No Existe");
                    }
                }
            }
            catch (ApplicationException exAPP)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, exAPP, "CL", "CuentaPresupuestalFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "CuentaPresupuestalFltUC");
            }
        }

        public override void Configuracion()
        {
            // Shows export but hides the New action for this screen.
            ConfigurarBotones(bImplementaNuevo: false, bImplementaExportar: true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // The key comes from the row parameters supplied with the delete request; if the key
            // is missing, the dictionary throws KeyNotFoundException.
            string sCodCuentaPresupuestal = ParametrosReservados["CODCUENTAPRESUPUESTAL"];

            using (CuentaPresupuestalPrc myCuentaPresupuestalPrc = new CuentaPresupuestalPrc(Motor))
            {

                // An empty result counts as having no dependent records; any other text blocks the
                // delete with the exception below.
                string sResultado = myCuentaPresupuestalPrc.ValidaSiExisteCuentaPresupuestalPadre(sCodCuentaPresupuestal);

                if (sResultado == "")
                {
                    myCuentaPresupuestalPrc.BorrarCuentaPresupuestal(sCodCuentaPresupuestal);

                    // The grid is reloaded with the current filter before the boxes are cleared,
                    // so it shows the old filter results without the deleted row.
                    CargarDataGrid();

                    this.txtCuentaPresupuestal.Text = "";
                    this.txtCodCuentaPresupuestal.Text = "";
                    this.txtCuentaPresupuestalPadre.Text = "";
                    this.txtCodCuentaPresupuestalPadre.Text = "";
                    // Puts the state filter back on the all-states option.
                    this.ddlActivo.Text = "(Todos)";
                }
                else
                    throw new ApplicationException("La Cuenta Presupuestal no se puede Eliminar, tiene registros asociados");
            }
        }

        public override void Exportar()
        {
            // Export is handed entirely to the grid control, which holds the loaded data.
            this.FiltroEstandarUC1.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
