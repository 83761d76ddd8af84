/*
 * Shows a value chosen from a drop-down list: an actual one plus a reported one on one of two
 * panels picked by Configurar. On load the lists are filled either from a database table through
 * LsSel or from pipe-separated values in ColumnaID and ColumnaDescripcion, and the reported and
 * actual lists get the same items. Failures while filling or selecting never leave the control as
 * exceptions; their message goes to txtResultado. Configurar and the Tabla or column settings must
 * be in place before load.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;

namespace EvbeLio.EL.DepuracionControles
{
    public partial class ListaUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Engine from the session certificate, built in OnInit and used only when Tabla is set.
        /// </summary>
        private Motor _motor;

        public string Label
        {
            set
            {
                this.lblActual.Text = value + " Actual";
                // Only the label of the panel now in use is set, so Configurar must come first.
                if (chkMostrarActual.Checked)
                    this.lblReportadoAR.Text = value + " Reportado";
                else
                    this.lblReportadoR.Text = value + " Reportado";
            }
        }

        public string LabelCssClass
        {
            set
            {
                this.lblActual.CssClass = value;
                if (chkMostrarActual.Checked)
                    this.lblReportadoAR.CssClass = value;
                else
                    this.lblReportadoR.CssClass = value;
            }
        }

        public string ValueReportado
        {
            get
            {
                if (chkMostrarActual.Checked)
                    return ddlReportadoAR.SelectedValue;
                else
                    return ddlReportadoR.SelectedValue;
            }
            set
            {
                if (chkMostrarActual.Checked)
                    AsignarValor(ddlReportadoAR, value);
                else
                    AsignarValor(ddlReportadoR, value);
            }
        }

        public string ValueActual
        {
            get
            {
                return ddlActual.SelectedValue;
            }
            set
            {
                AsignarValor(ddlActual, value);
            }
        }

        public string Tabla { get; set; }
        public string ColumnaID { get; set; }
        public string ColumnaDescripcion { get; set; }

        // PAGE LOAD
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every load, postbacks included; the item-count check in CargarListas keeps
            // an already filled list from being rebound.
            CargarListas();
        }

        // ON INIT
        protected override void OnInit(EventArgs e)
        {
            this._motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            base.OnInit(e);
        }


        // CONFIGURAR
        public void Configurar(bool mostrarActual)
        {
            chkMostrarActual.Checked = mostrarActual;
            pnlActualReportado.Visible = mostrarActual;
            pnlReportado.Visible = !mostrarActual;
        }

        // EVENTOS
        private void CargarListas()
        {
            // Picks the reported list and label of the panel chosen by Configurar.
            DropDownList ddlReportado = chkMostrarActual.Checked ? ddlReportadoAR : ddlReportadoR;
            Label lblReportado = chkMostrarActual.Checked ? lblReportadoAR : lblReportadoR;

            try
            {
                // Once the reported list has items, from an earlier pass or kept state, nothing
                // reloads; the actual list is not checked separately because it is filled in the
                // same pass.
                if (ddlReportado.Items.Count > 0) return;

                if (!string.IsNullOrEmpty(Tabla))
                {
                    LsSel ls = new LsSel(_motor, Tabla, ColumnaID, ColumnaDescripcion, false);
                    // Asks LsSel for a leading selection item before the table rows.
                    ls.AgregarSeleccionar = true;
                    ls.CargarDatos();
                    ddlReportado.DataSource = ls.DataSource;
                    ddlReportado.DataTextField = ls.DataTextField;
                    ddlReportado.DataValueField = ls.DataValueField;
                    ddlReportado.DataBind();

                    ddlActual.DataSource = ls.DataSource;
                    ddlActual.DataTextField = ls.DataTextField;
                    ddlActual.DataValueField = ls.DataValueField;
                    ddlActual.DataBind();
                }
                else
                {
                    // Without Tabla, both column settings are required and hold literal values,
                    // not column names.
                    if (string.IsNullOrEmpty(ColumnaID) || string.IsNullOrEmpty(ColumnaDescripcion))
                        throw new ApplicationException(string.Format("Error en la configuración de la columna {0}", lblReportado.Text));

                    string[] columnaId = ColumnaID.Split('|');
                    string[] columnaDescripcion = ColumnaDescripcion.Split('|');

                    // The two lists pair by position: ColumnaID "1|2" with ColumnaDescripcion
                    // "Uno|Dos" gives "(seleccionar)" with an empty value, then "Uno" with "1" and
                    // "Dos" with "2"; differing counts count as a configuration error.
                    if (columnaId.Length != columnaDescripcion.Length)
                        throw new ApplicationException(string.Format("Error en la configuración de la columna {0}", lblReportado.Text));

                    System.Collections.Generic.List<ListItem> items = new System.Collections.Generic.List<ListItem>();
                    items.Add(new ListItem("(seleccionar)", string.Empty));
                    for (int i = 0; i < columnaId.Length; i++)
                    {
                        items.Add(new ListItem(columnaDescripcion[i], columnaId[i]));
                    }

                    ddlReportado.DataTextField = "Text";
                    ddlReportado.DataValueField = "Value";
                    ddlReportado.DataSource = items;
                    ddlReportado.DataBind();

                    ddlActual.DataTextField = "Text";
                    ddlActual.DataValueField = "Value";
                    ddlActual.DataSource = items;
                    ddlActual.DataBind();
                }

            }
            catch (Exception ex)
            {
                // The message uses the reported label's text, so Label should be set before load
                // to make it readable.
                txtResultado.Text = ex.Message;
            }

        }

        // METODOS AUXILIARES
        private void AsignarValor(DropDownList lista, string valor)
        {
            try
            {
                // Clears the previous message so it reflects only this assignment.
                txtResultado.Text = string.Empty;
                // An empty or null value leaves the current selection as it is.
                if (!string.IsNullOrEmpty(valor))
                {
                    lista.SelectedValue = valor;
                }


            }
            catch (Exception ex)
            {
                // If the list rejects the value, for example one not among its items, the message
                // is kept here instead of being thrown.
                txtResultado.Text = ex.Message;
            }
        }

    }
}
