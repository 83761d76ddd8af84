/*
 * Searches uploaded files by file code, file type and date range. btnBuscar_Click queries the BD
 * class that matches the selected type, stores the resulting DataTable in the "dttConsultaAr"
 * session entry and binds it through CargarDataGrid. Grid paging rebinds from that session copy
 * instead of querying again. Entering a code fills its description through
 * BuscarDescripcionArchivo, and lkbNuevo navigates to the upload control.
 */
using System;
using System.Data;
using System.Web;
using EVROLIN.HG.BD;
using EvbeLio.BS.BD;

using EVROLIN.HG.Web;

using EVROLIN.HG.Comun;

namespace EvbeLio.BS.Web
{
    /// <summary>
    ///		Descripción breve de CargueArchivosFUC.
    ///</summary>
    public class CargueArchivosFUC : System.Web.UI.UserControl
    {
        #region Controles del formulario
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected System.Web.UI.WebControls.TextBox txtCodArchivo;
        protected System.Web.UI.WebControls.Button btnCodArchivo;
        protected System.Web.UI.WebControls.TextBox txtArchivo;
        protected System.Web.UI.WebControls.TextBox txtfIni;
        protected System.Web.UI.WebControls.TextBox txtffin;
        protected System.Web.UI.WebControls.DataGrid dgArchivosProcesados;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.DropDownList ddlTipoArchivo;
        #endregion

        #region Variables Privadas
        /// <summary>
        /// Only a working reference during binding; CargarDataGrid releases it after each bind, and
        /// the session entry is what survives between requests.
        /// </summary>
        private DataTable dtt = new DataTable();
        private BuscarDescripcionArchivo BuscarDescripcionA;
        private TipoArchivo TArchivo;
        private EVROLIN.HG.BD.Motor Motor;
        #endregion

        #region Eventos de la Page
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Registers the search script and wires btnCodArchivo's client click to the file
            // search, which fills txtCodArchivo and txtArchivo by their client ids.
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodArchivo.Attributes.Add("onclick", BuscarJs.BuscarArchivoCargadosConPostBackIl("", txtCodArchivo.ClientID, txtArchivo.ClientID));
            // Motor is rebuilt on every request from the session certificate, because the search
            // and lookup handlers need it.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            if (!Page.IsPostBack)
            {
                // TArchivo is created only on the first load; on postbacks it stays null and the
                // dropdown keeps its items from view state.
                TArchivo = new TipoArchivo(Motor, false);
                TArchivo.CargarDatos();
                ddlTipoArchivo.DataSource = TArchivo.DataSource;
                ddlTipoArchivo.DataTextField = TArchivo.DataTextField;
                ddlTipoArchivo.DataValueField = TArchivo.DataValueField;
                ddlTipoArchivo.DataBind();
            }
        }
        #endregion

        #region Codigo generado por el Diseñador de Web Forms
        ///		Método necesario para admitir el Diseñador. No se puede modificar 
        ///		el contenido del método con el editor de código.
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {   
            this.dgArchivosProcesados.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgArchivosProcesados_PageIndexChanged);
            this.txtCodArchivo.TextChanged +=new EventHandler(txtCodArchivo_TextChanged);
            this.btnBuscar.Click += new EventHandler(btnBuscar_Click);
            this.lkbNuevo.Click += new EventHandler(lkbNuevo_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        #region Funciones Generales
        public void CargarDataGrid()
        {
            try
            {
                // With no stored search nothing is bound and the message is left as it was.
                if (Session["dttConsultaAr"] != null)
                {
                    dtt = (DataTable)Session["dttConsultaAr"];
                    // The count is the total number of rows in the stored table, not the number on
                    // the current grid page.
                    lblMensajes.Text = "Se han encontrado " + dtt.Rows.Count.ToString() + " registros.";
                    dgArchivosProcesados.DataSource = dtt;
                    dgArchivosProcesados.DataBind();
                    dtt.Dispose();
                    dtt = null;
                }
            }
            catch (Exception oError)
            {
                // Errors are written only to debug output, so the user sees no message.
                System.Diagnostics.Debug.WriteLine(oError.ToString());
            }
        }
        private void dgArchivosProcesados_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // Grid paging events come from postbacks, so this check gates the rebinding to that
            // case.
            if (this.Page.IsPostBack)
            {
                this.dgArchivosProcesados.CurrentPageIndex = 0;
                // The new page index is applied before rebinding so the grid renders that page of
                // the session table.
                this.dgArchivosProcesados.CurrentPageIndex = e.NewPageIndex;
                this.CargarDataGrid();
            }
        }
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            // band marks a validation failure; once set, no query runs and the message already
            // written stays.
            bool band = false;
            try
            {
                // Clears the grid first so that a failed or empty search shows no rows from an
                // earlier search.
                dgArchivosProcesados.DataSource = null;
                dgArchivosProcesados.DataBind();
                string codigo = "";
                string tipo = "";
                string fechaini = "";
                string fechafin = "";
                // An empty code means no code filter; a non-numeric code sets the message and
                // band.
                if (txtCodArchivo.Text != "")
                {
                    if (Validar.EsNumero(txtCodArchivo.Text))
                    {
                        codigo = txtCodArchivo.Text;
                    }
                    else
                    {
                        lblMensajes.Text = "Codigo de archivo no es valido";
                        band = true;
                    }
                }
                tipo = ddlTipoArchivo.SelectedValue.ToString();
                // If either date box has text, both must be valid dates, so filling only one box
                // fails validation.
                if (txtfIni.Text != "" || txtffin.Text != "")
                {
                    if (Validar.EsFecha(txtfIni.Text) && Validar.EsFecha(txtffin.Text))
                    {
                        // When start and end are the same day D, the end becomes D plus one day,
                        // so a single-day search spans that whole day.
                        if (DateTime.Parse(txtfIni.Text) == DateTime.Parse(txtffin.Text))
                        {
                            DateTime fd = DateTime.Parse(txtffin.Text);
                            fd = fd.AddDays(1);
                            // ToShortDateString formats the date with the current culture's short
                            // date pattern.
                            fechafin = fd.ToShortDateString();
                        }
                        else
                        {
                            fechafin = txtffin.Text;
                        }
                        // Start dates, and end dates that differ from the start, are passed on
                        // exactly as typed.
                        fechaini = txtfIni.Text;

                    }
                    else
                    {
                        lblMensajes.Text = "La fecha inicial o Final no tienen el formato correcto";
                        band = true;
                    }
                }
                if (!band)
                {
                    // tipo comes from the dropdown's value; a non-numeric value makes int.Parse
                    // throw, which reaches only the debug output.
                    switch (int.Parse(tipo))
                    {
                        // Cases 1, 2 and 3 follow the same steps with different BD classes, each
                        // disposed by its using block. The table goes into the session only when
                        // it has rows; otherwise the session entry is cleared and "no records" is
                        // shown.
                        case 1:
                            using (NecesidadesDocentesBD Arch = new NecesidadesDocentesBD(Motor))
                            {
                                this.dtt = new DataTable();
                                this.dtt = Arch.ConsultarFiltro(codigo, tipo, fechaini, fechafin);
                                if (this.dtt != null)
                                {
                                    if (dtt.Rows.Count > 0)
                                    {
                                        // Stored before CargarDataGrid because that method binds
                                        // from the session entry, not from the field.
                                        Session["dttConsultaAr"] = this.dtt;
                                        CargarDataGrid();
                                    }
                                    else
                                    {
                                        // Clearing the session entry keeps later page changes from
                                        // showing results of an earlier search.
                                        Session["dttConsultaAr"] = null;
                                        lblMensajes.Text = "No se han encontrado registros";
                                    }
                                }
                                else
                                {
                                    Session["dttConsultaAr"] = null;
                                    lblMensajes.Text = "No se han encontrado registros";
                                }
                            }
                            break;
                        case 2:
                            using (ArchivoMatriculaBD Arch = new ArchivoMatriculaBD(Motor))
                            {
                                this.dtt = new DataTable();
                                this.dtt = Arch.ConsultarFiltro(codigo, tipo, fechaini, fechafin);
                                if (this.dtt != null)
                                {
                                    if (dtt.Rows.Count > 0)
                                    {
                                        Session["dttConsultaAr"] = this.dtt;
                                        CargarDataGrid();
                                    }
                                    else
                                    {
                                        Session["dttConsultaAr"] = null;
                                        lblMensajes.Text = "No se han encontrado registros";
                                    }
                                }
                                else
                                {
                                    Session["dttConsultaAr"] = null;
                                    lblMensajes.Text = "No se han encontrado registros";
                                }
                            }
                            break;
                        case 3:
                            using (ArchivoInstitucionesBD Arch = new ArchivoInstitucionesBD(Motor))
                            {
                                this.dtt = new DataTable();
                                this.dtt = Arch.ConsultarFiltro(codigo, tipo, fechaini, fechafin);
                                if (this.dtt != null)
                                {
                                    if (dtt.Rows.Count > 0)
                                    {
                                        Session["dttConsultaAr"] = this.dtt;
                                        CargarDataGrid();
                                    }
                                    else
                                    {
                                        Session["dttConsultaAr"] = null;
                                        lblMensajes.Text = "No se han encontrado registros";
                                    }
                                }
                                else
                                {
                                    Session["dttConsultaAr"] = null;
                                    lblMensajes.Text = "No se han encontrado registros";
                                }
                            }
                            break;
                        // Any other type value clears the stored search and reports no records.
                        default:
                            Session["dttConsultaAr"] = null;
                            lblMensajes.Text = "No se han encontrado registros";
                            break;
                    }
                }
            }
            catch (Exception oError)
            {
                // Query or parse failures are only written to debug output; the grid stays empty
                // and lblMensajes keeps whatever it held.
                System.Diagnostics.Debug.WriteLine(oError.ToString());
            }
        }

        private void txtCodArchivo_TextChanged(object sender, EventArgs e)
        {
            // Runs on a postback when the code box text has changed; an empty box just clears the
            // description.
            if (txtCodArchivo.Text != "")
            {
                if (Validar.EsNumero(txtCodArchivo.Text))
                {
                    this.BuscarDescripcionA = new BuscarDescripcionArchivo(Motor);
                    string sDescripcion = this.BuscarDescripcionA.Valor(txtCodArchivo.Text);
                    // An empty description is treated as "not found".
                    if (sDescripcion != "")
                    {
                        this.txtArchivo.Text = sDescripcion;
                    }
                    else
                    {
                        this.txtArchivo.Text = "";
                        this.lblMensajes.Text = "No se encontro nombre de archivo";
                    }
                }
                else
                {
                    txtArchivo.Text = "";
                    this.lblMensajes.Text = "Codigo de archivo invalido";
                }
                
            }
            else
            {
                txtArchivo.Text = "";
            }
            
        }
        #endregion

        private void lkbNuevo_Click(object sender, EventArgs e)
        {
            // Navigates to the host page with the IdControl value that selects the upload control.
            Response.Redirect("Default.aspx?IdControl=BS/CargueArchivoInstitucion");
        }

    }
}
