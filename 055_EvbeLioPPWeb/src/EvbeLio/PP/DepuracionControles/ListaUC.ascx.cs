/*
 * Shows a value as an "Actual" drop-down list next to a "Reportado" one, taking its items either
 * from a database table or from pipe-separated lists set in properties. There are two copies of
 * the reported list and label: the AR pair sits in the panel shown with the current value, and the
 * R pair is shown alone. chkMostrarActual records which layout Configurar chose, and every
 * property and CargarListas use it to pick the active pair, so Configurar should run before Label,
 * LabelCssClass or ValueReportado are set. Load and assignment errors are written to txtResultado
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.PP.DepuracionControles
{
    public partial class ListaUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Created in OnInit from the session certificate; used only when the list is loaded from a
        /// table.
        /// </summary>
        private Motor _motor;

        /// <summary>
        /// Writes "Actual" and "Reportado" captions, but only to the reported label of the layout
        /// that is active now.
        /// </summary>
        public string Label
        {
            set
            {
                lblActual.Text = value + " Actual";
                if (chkMostrarActual.Checked)
                    lblReportadoAR.Text = value + " Reportado";
                else 
                    lblReportadoR.Text = value + " Reportado";
            }
        }

        public string LabelCssClass
        {
            set
            {
                lblActual.CssClass = value;
                if (chkMostrarActual.Checked)
                    lblReportadoAR.CssClass = value;
                else
                    lblReportadoR.CssClass = value;
            }
        }

        /// <summary>
        /// Reads and writes only the active reported list, so a value set before Configurar changes
        /// the layout lands in the other list.
        /// </summary>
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

        //Configuración del origen de los datos
        public string Tabla { get; set; }
        /// <summary>
        /// When Tabla is set this names the key column; otherwise it holds the option values
        /// separated by '|'.
        /// </summary>
        public string ColumnaID { get; set; }
        /// <summary>
        /// When Tabla is set this names the text column; otherwise it holds the option texts
        /// separated by '|', matched by position to ColumnaID.
        /// </summary>
        public string ColumnaDescripcion { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every load; CargarListas returns early once the active list already has
            // items.
            CargarListas();
        }

        protected override void OnInit(EventArgs e)
        {
            //Cargar parámetros
            _motor = new Motor((Certificado)Page.Session["Certificado"]);

            base.OnInit(e);
        }

        /// <summary>
        /// Saves the layout choice in the checkbox and shows exactly one of the two panels.
        /// </summary>
        public void Configurar(bool mostrarActual)
        {
            chkMostrarActual.Checked = mostrarActual;
            pnlActualReportado.Visible = mostrarActual;
            pnlReportado.Visible = !mostrarActual;
        }

        private void CargarListas()
        {
            try
            {
                DropDownList ddl;
                if (chkMostrarActual.Checked)
                    ddl = ddlReportadoAR;
                else
                    ddl = ddlReportadoR;
                Label lbl;
                if (chkMostrarActual.Checked)
                    lbl = lblReportadoAR;
                else
                    lbl = lblReportadoR;

                // Only the active reported list is checked, because ddlActual is always bound
                // together with it.
                if (ddl.Items.Count > 0) return;

                //Cargar desde una tabla
                if (!string.IsNullOrEmpty(Tabla))
                {
                    // The same data source is bound to the active reported list and to ddlActual,
                    // so both offer identical items.
                    var ls = new LsSel(_motor, Tabla, ColumnaID, ColumnaDescripcion, false);
                    ls.AgregarSeleccionar = true;
                    ls.CargarDatos();

                    ddl.DataSource = ls.DataSource;
                    ddl.DataTextField = ls.DataTextField;
                    ddl.DataValueField = ls.DataValueField;
                    ddl.DataBind();

                    ddlActual.DataSource = ls.DataSource;
                    ddlActual.DataTextField = ls.DataTextField;
                    ddlActual.DataValueField = ls.DataValueField;
                    ddlActual.DataBind();
                }
                else //Cargar desde las columnas
                {
                    // Without a table both lists are required; the message uses the caption the
                    // Label property wrote.
                    if (string.IsNullOrEmpty(ColumnaID) || string.IsNullOrEmpty(ColumnaDescripcion))
                        throw new ApplicationException("Error en la configuración de la columna " + lbl.Text);
                    string[] listaID = ColumnaID.Split('|');
                    string[] listaDescripcion = ColumnaDescripcion.Split('|');
                    // Example: ColumnaID "S|N" with ColumnaDescripcion "Sí|No" gives
                    // "(seleccionar)" with an empty value, then "Sí" with "S" and "No" with "N"; a
                    // count mismatch such as "S|N" against "Sí" throws instead.
                    if (listaID.Length != listaDescripcion.Length)
                        throw new ApplicationException("Error en la configuración de la columna " + lbl.Text);

                    var ls = new List<ListItem>();
                    ls.Add(new ListItem("(seleccionar)", string.Empty));
                    for (int j = 0; j < listaID.Length; j++)
                        ls.Add(new ListItem(listaDescripcion[j], listaID[j]));

                    ddl.DataTextField = "Text";
                    ddl.DataValueField = "Value";
                    ddl.DataSource = ls;
                    ddl.DataBind();

                    ddlActual.DataTextField = "Text";
                    ddlActual.DataValueField = "Value";
                    ddlActual.DataSource = ls;
                    ddlActual.DataBind();
                }
            }
            catch (Exception ex)
            {
                // Configuration or database errors leave the lists empty and show the message in
                // txtResultado.
                txtResultado.Text = ex.Message;
            }
        }

        private void AsignarValor(DropDownList lista, string valor)
        {
            try
            {
                // Each assignment clears any earlier error text, so only the latest failure stays
                // visible.
                txtResultado.Text = string.Empty;

                // An empty or null value leaves the current selection unchanged.
                if (!string.IsNullOrEmpty(valor))
                {
                    // A value that is not among the list's items throws and is reported in
                    // txtResultado instead of failing the page.
                    lista.SelectedValue = valor;
                }
            }
            catch (Exception ex)
            {
                txtResultado.Text = ex.Message;
            }
        }
    }
}
