/*
 * Lets a user pick a master table by module and description, build a filter text from column,
 * operator and value choices, and then open the filtered data on another screen. Motor is created
 * in Init from the session certificate, and a single TablaMaestraBD is created on each Load and
 * shared by Reiniciar and btnAceptar_Click. Selecting a table loads its schema into matching
 * column and type drop-downs; AgregarCondicion appends clauses to txtCondicion; accepting loads
 * the data, puts the dataset in session and redirects to the TablaMaestraUC page.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.Web
{
    public class TablasMaestrasUC : System.Web.UI.UserControl
    {
        protected DropDownList ddlModulo;
        protected TextBox txtDescripcion;
        protected Button btnBuscar;
        protected Button btnAceptar;
        protected Label lblMensaje;
        
        Motor Motor;
        protected DropDownList ddlTipoDato;
        protected ListBox lstTablas;
        protected DropDownList ddlColumnas;
        protected DropDownList ddlOperador;
        protected TextBox txtValor;
        protected Button btnAgregar;
        protected TextBox txtCondicion;
        /// <summary>
        /// Recreated at each Page_Load, so event handlers, which run after Load, always have one
        /// bound to the current Motor.
        /// </summary>
        TablaMaestraBD bdTablaMaestra;
        
        private void Page_Load(object sender, EventArgs e)
        {
            bdTablaMaestra = new TablaMaestraBD(Motor);
            
            if (!Page.IsPostBack)
            {
                ModuloLsSel Modulos = new ModuloLsSel(Motor,true);
                ddlModulo.DataSource = Modulos.DataSource;
                ddlModulo.DataValueField = "Codigo";
                ddlModulo.DataTextField = "Descripcion";
                ddlModulo.DataBind();
            }
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        
        private void InitializeComponent()
        {    
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lstTablas.SelectedIndexChanged += new System.EventHandler(this.lstTablas_SelectedIndexChanged);
            this.btnAgregar.Click += new System.EventHandler(this.btnAgregar_Click);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.TablasMaestrasUC_Init);
        }

        private void TablasMaestrasUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Session["Certificado"]);
        }

        /// <summary>
        /// Fills the table list from the module and description after clearing the filter; nothing
        /// is selected afterwards, so accept stays disabled until a table is picked.
        /// </summary>
        private void btnBuscar_Click(object sender, EventArgs e)
        {
            btnAceptar.Enabled = false;
            Reiniciar();
            lstTablas.Items.Clear();
            TablaMaestraLS Tablas = new TablaMaestraLS(Motor, ddlModulo.SelectedValue, txtDescripcion.Text,false);
            lstTablas.DataSource = Tablas.DataSource;
            lstTablas.DataValueField = "Codigo";
            lstTablas.DataTextField = "Descripcion";
            lstTablas.DataBind();
        }

        private void lstTablas_SelectedIndexChanged(object sender, EventArgs e)
        {
            Reiniciar();
            btnAceptar.Enabled = true;
        }
        
        /// <summary>
        /// Clears the filter and message and, if a table is selected, binds column names and types
        /// from the same schema in the same order, so both lists line up by index.
        /// </summary>
        private void Reiniciar()
        {
            txtCondicion.Text = "";
            lblMensaje.Text = "";
            ddlColumnas.Items.Clear();
            if (lstTablas.SelectedItem != null) {
                bdTablaMaestra.CargarEsquema(lstTablas.SelectedValue);
                ddlColumnas.DataSource = bdTablaMaestra.dsMaestra.Tables[0].Columns;
                ddlColumnas.DataValueField = "ColumnName";
                ddlColumnas.DataTextField = "ColumnName";
                ddlColumnas.DataBind();
                ddlTipoDato.DataSource = bdTablaMaestra.dsMaestra.Tables[0].Columns;
                ddlTipoDato.DataValueField = "DataType";
                ddlTipoDato.DataTextField = "DataType";
                ddlTipoDato.DataBind();
            }
        }

        private void btnAgregar_Click(object sender, EventArgs e)
        {
            AgregarCondicion();
        }
        
        private void AgregarCondicion()
        {
            string Tipo, Condicion;
            bool bValor = true;
            
            // Operators at position 8 or later take no value; for them only column and operator
            // are added.
            bValor = (ddlOperador.SelectedIndex < 8);
            
            if (txtValor.Text == "" & bValor)
            {
                lblMensaje.Text = "Valor para filtro no valido";
            }
            else
            {
                if (ddlColumnas.SelectedItem == null)
                {
                    lblMensaje.Text = "Seleccione una tabla";
                    return ;
                }
                Condicion = ddlColumnas.SelectedItem.Text + " " + ddlOperador.SelectedValue;

                if (bValor)
                {
                    // The .NET type name is split at the dot, so "System.Decimal" gives "DECIMAL";
                    // the index from ddlColumnas selects the matching type item.
                    Tipo = ddlTipoDato.Items[ddlColumnas.SelectedIndex].Value.Split('.')[1].ToUpper();
                    switch (Tipo)
                    {
                        case "DATE" :
                        case "DATETIME" :
                            if (!Validar.EsFecha(txtValor.Text))
                            {
                                lblMensaje.Text = "Valor debe ser fecha";
                                return ;
                            }
                            Condicion +=  Motor.Sql.Fecha(txtValor.Text);
                            break;
                        case "DECIMAL" :
                        case "INTEGER" :
                        case "INT32" :
                        case "INT64" :
                        case "LONG" :
                        case "DOUBLE" :
                            if (!Validar.EsNumero(txtValor.Text))
                            {
                                lblMensaje.Text = "Valor debe ser numero";
                                return ;
                            }
                            Condicion +=  Motor.Sql.Numero(txtValor.Text);
                            break;
                        case "STRING" :
                            Condicion +=  Motor.Sql.Cadena(txtValor.Text);
                            break;
                        default:
                            lblMensaje.Text = Tipo + " - Tipo de columna no reconocido, agregue condicion manualmente";
                            return ;
                    }
                }
                
                // Each new clause is joined to earlier ones with AND and a line break.
                if (txtCondicion.Text != "")
                    txtCondicion.Text += " AND \r\n" + Condicion;
                else
                    txtCondicion.Text = Condicion;
                
                // Clearing the value keeps btnAceptar_Click from adding it again.
                txtValor.Text = "";
                lblMensaje.Text = "";
            }
        }

        /// <summary>
        /// Adds any pending value as a clause, stops if that failed, then checks select permission
        /// on the selected code and loads the filtered data.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            lblMensaje.Text = "";
            
            if (txtValor.Text.Trim() != string.Empty) {
                AgregarCondicion();
            }
            
            if (lblMensaje.Text != string.Empty) {
                return;
            }
            
            try
            {
                Motor.Seguridad.Permiso(lstTablas.SelectedValue, "S");
                bdTablaMaestra.CargarDatos(lstTablas.SelectedValue, txtCondicion.Text);
                // The loaded dataset goes through session so the TablaMaestraUC screen can show it
                // after the redirect.
                Session["TablaMaestra"] = bdTablaMaestra.dsMaestra;
                // The current path and query are reused with every "TablasMaestrasUC" replaced by
                // "TablaMaestraUC", so any other query values are kept.
                Response.Redirect(Page.Request.Url.PathAndQuery.Replace("TablasMaestrasUC","TablaMaestraUC"));
            }
            catch(Exception ex)
            {
                // The exception is logged and its raw message shown to the user.
                UtilHG.EventoCatch(ex);
                lblMensaje.Text = ex.Message;
            }
        }

        private void ddlColumnas_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
    }
}
