/*
 * Options panel for a filter screen. A group list chooses which columns and reserved fields a
 * query returns, an order list chooses sorting, and a page-size list and an export checkbox choose
 * how results are delivered. Init builds Motor from the session Certificado, along with the
 * OpcionesFiltroPrc that the lists and lookups use. Load binds the group list, and with it the
 * order list, on the first request or when bRecargar is set. On every request it then recomputes
 * Columnas and CamposReservados for CodFiltro and the selected group. The host must set CodFiltro
 * before Load and later passes its command to CargarGrid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Web.SessionState;

namespace EVROLIN.HG.Web
{
    public class OpcionesFiltroUC : System.Web.UI.UserControl
    {

        private Motor Motor;
        private OpcionesFiltroPrc prcOpcionesFiltro;
        private string sCodFiltro;

        protected System.Web.UI.WebControls.DropDownList ddlSeleccionCampos;
        protected System.Web.UI.WebControls.DropDownList ddlOrden;
        protected System.Web.UI.WebControls.DropDownList ddlNoResultados;
        protected System.Web.UI.WebControls.CheckBox ckbExportar;
        protected System.Web.UI.WebControls.Label lblMensajes;

        private decimal dCodGrupo;
        private string ColumnasSeleccion;
        /// <summary>
        /// The host sets this to force the lists to be rebound on a postback.
        /// </summary>
        public bool bRecargar;

        /// <summary>
        /// besFiltro goes to Motor.CargarDatos, and bValidarTope decides whether the record-limit
        /// message is shown; both start true and only the three-argument CargarGrid changes them.
        /// </summary>
        private bool besFiltro = true;//PT-AUDIT
        private bool bValidarTope = true;

        /// <summary>
        /// Indica el código filtro seleccionado
        /// </summary>
        public string CodFiltro
        {
            get { return sCodFiltro; }
            set { sCodFiltro = value; }
        }


        /// <summary>
        ///  Obtiene el código del grupo seleccionado.
        /// </summary>
        public decimal CodGrupo
        {
            // Returns zero when the group list is empty; otherwise it returns the value of the
            // last item marked Selected, parsed as decimal. If no item is marked, it returns the
            // stored value from the setter or an earlier read.
            get
            {
                // Si no hay grupos definidos en la configuracion de los Grupos de Opciones.
                if (ddlSeleccionCampos.Items.Count == 0)
                    dCodGrupo = 0;
                else
                {
                    foreach (ListItem ddlItem in ddlSeleccionCampos.Items)
                    {
                        if (ddlItem.Selected)
                        {
                            dCodGrupo = Decimal.Parse(ddlItem.Value.ToString());
                        }
                    }
                }

                return dCodGrupo;
            }
            set
            {
                dCodGrupo = value;
            }
        }


        /// <summary>
        ///  Obtiene la información del campo ordenado.
        /// </summary>
        public string Orden
        {
            get
            {
                // Blank when the order list is empty or its selected value is blank; otherwise the
                // selected value is parsed as a decimal code, and OpcionesFiltroPrc returns the
                // order text for the current filter and group.
                if (ddlOrden.Items.Count == 0)
                    return "";
                else if (ddlOrden.SelectedValue == "")
                    return "";
                else
                {
                    return prcOpcionesFiltro.ObtenerOrden(CodFiltro, CodGrupo, decimal.Parse(ddlOrden.SelectedValue));
                }
            }
        }

        /// <summary>
        ///  Obtiene la N° de registros por página
        /// </summary>
        public int NoResultados
        {
            get
            {
                int iResultado = 0;

                // % stands for all rows and returns 0. Otherwise the last selected item's value is
                // parsed, e.g. 25 gives 25, and a list with nothing selected gives 0.
                if (ddlNoResultados.SelectedValue == "%")
                    iResultado = 0;
                else
                {
                    foreach (ListItem ddlItem in ddlNoResultados.Items)
                    {
                        if (ddlItem.Selected) iResultado = int.Parse(ddlItem.Value.ToString());
                    }
                }

                return iResultado;
            }
        }


        /// <summary>
        /// Obtiene las columnas seleccionadas del Grupo Seleccionado
        /// </summary>
        public string Columnas
        {
            get
            {
                return ColumnasSeleccion;
            }
            set
            {
                ColumnasSeleccion = value;
            }
        }

        /// <summary>
        /// Obtiene los campos reservados que han sido seleccionados en el grupo de opciones
        /// </summary>
        private string _CamposReservados;
        public string CamposReservados
        {
            get
            {
                return _CamposReservados;
            }
            set
            {
                _CamposReservados = value;
            }
        }

        private string _DefectoReservados;
        public string DefectoReservados
        {
            get
            {
                return _DefectoReservados;
            }
            set
            {
                _DefectoReservados = value;
            }
        }

        /// <summary>
        /// Indica si se exporta la consulta a archivo txt
        /// </summary>
        public bool Exportar
        {
            get { return ckbExportar.Checked; }
        }

        private void OpcionesFiltroUC_Init(object sender, EventArgs e)
        {
            // Motor and prcOpcionesFiltro are built here from the session Certificado and used by
            // every later member, so this handler must run before Load and before any CargarGrid
            // call.
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            prcOpcionesFiltro = new OpcionesFiltroPrc(Motor);
        }
        void Page_Load(object sender, EventArgs e)
        {
            // Lists are bound only on the first request or when bRecargar is set, so a postback
            // keeps the user's selections. The Columnas and CamposReservados lookups that follow
            // run on every request and use the current group selection.
            if (IsPostBack == false ||
                bRecargar == true)
            {
                CargarSeleccionar();
            }
            // Obtener las columnas seleccionadas del grupo seleccionado
            Columnas = prcOpcionesFiltro.ObtenerColumnas(CodFiltro, CodGrupo);

            // Obtener los campos Reservados selecccionados del grupo seleccionado
            CamposReservados = prcOpcionesFiltro.ObtenerCampos(CodFiltro, CodGrupo,DefectoReservados);
        }

        public void CargarSeleccionar()
        {
            // The group list is bound from CampoSeleccionLsSel for CodFiltro; the order list is
            // then rebuilt because its options depend on the group now selected.
            CampoSeleccionLsSel LsSeleccionCampos = new CampoSeleccionLsSel(Motor, false, CodFiltro);
            LsSeleccionCampos.CargarDatos();

            ddlSeleccionCampos.DataSource = LsSeleccionCampos.DataSource;
            ddlSeleccionCampos.DataValueField = LsSeleccionCampos.DataValueField;
            ddlSeleccionCampos.DataTextField = LsSeleccionCampos.DataTextField;
            ddlSeleccionCampos.DataBind();

            //-- Cargar ddlOrden.
            CargarOrden();
        }

        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent must run first: base.OnInit raises Init, so the handler that
            // builds Motor has to be attached beforehand.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ddlSeleccionCampos.SelectedIndexChanged += new System.EventHandler(this.ddlSeleccionCampos_SelectedIndexChanged);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.OpcionesFiltroUC_Init);

        }
        #endregion

        public void CargarGrid(IDbCommand Comando, DataGrid dgDatos)
        {
            lblMensajes.Text = "";

            DataTable dtDatos = new DataTable();
            prcOpcionesFiltro.Comando = Comando;
            Motor.CargarDatos(dtDatos, Comando, besFiltro);//PT-AUDIT

            // Export takes priority: when the checkbox is ticked the grid is not bound at all, and
            // ExportarArchivo ends the response.
            if (ckbExportar.Checked == true)
            {
                // Caso de exportar registros del filtro
                ExportarArchivo(dtDatos);
            }
            else
            {
                /// Mostrar datos en el DataGrid
                if (ddlNoResultados.SelectedValue == "%")
                    dgDatos.AllowPaging = false;
                else
                {
                    // Page size comes from the same list as NoResultados; % turns paging off so
                    // all rows show.
                    dgDatos.AllowPaging = true;
                    dgDatos.PageSize = int.Parse(ddlNoResultados.SelectedValue.ToString());
                }

                dgDatos.DataSource = dtDatos.DefaultView;
                dgDatos.DataBind();
            }

            // This check is skipped after a CargarGrid(..., false) call, and stays off for later
            // calls on this instance.
            if (bValidarTope == true)
                lblMensajes.Text = ValidarTopeRegistros(dtDatos);
        }

        public void CargarGrid(IDbCommand Comando, DataGrid dgDatos, Boolean esFiltro)//PT-AUDIT
        {
            // Both flags are fields, so the choice persists for later two-argument CargarGrid
            // calls on the same instance.
            besFiltro = esFiltro;
            bValidarTope = esFiltro;
            CargarGrid(Comando, dgDatos);
        }

        /// <summary>
        /// Order options depend on the group, so changing the group rebuilds the order list.
        /// </summary>
        private void ddlSeleccionCampos_SelectedIndexChanged(object sender, EventArgs e)
        {
            // -- Al cambiare de grupo, cargar ddlOrden.
            CargarOrden();
        }

        public void CargarOrden()
        {
            // The order list is loaded for CodFiltro and the group list's selected value, with
            // AgregarItemNinguno set before loading.
            FiltroOrdenLsSel LsSeleccionFiltro = new FiltroOrdenLsSel(Motor, false, CodFiltro, ddlSeleccionCampos.SelectedValue);
            LsSeleccionFiltro.AgregarItemNinguno = true;
            LsSeleccionFiltro.CargarDatos();

            ddlOrden.DataSource = LsSeleccionFiltro.DataSource;
            ddlOrden.DataTextField = LsSeleccionFiltro.DataTextField;
            ddlOrden.DataValueField = LsSeleccionFiltro.DataValueField;
            ddlOrden.DataBind();

        }

        public string ValidarTopeRegistros(System.Data.DataTable dtFuenteDatos)
        {
            // Returns the warning text when Motor.TopeRegistros reports that the table reached its
            // record limit, otherwise an empty string.
            if (Motor.TopeRegistros(dtFuenteDatos))            
                return "Tope alcanzado. Es posible que no se hayan cargado todos los registros";
            else
                return "";
        }

        public void ExportarArchivo(System.Data.DataTable dtFuenteDatos)
        {
            lblMensajes.Text = "";

            try
            {
                // The file name is CodFiltro, an underscore and today's short date in the current
                // culture, with a .txt extension; OpcionesFiltroPrc writes the rows straight to
                // Response.Output.
                Response.AddHeader("Content-Disposition", "attachment; filename=" + CodFiltro.ToString() + "_" + DateTime.Now.ToShortDateString() + ".txt");
                Response.ContentType = "application/octet-stream";
                prcOpcionesFiltro.ExportarArchivo(dtFuenteDatos, Response.Output);

                Response.Flush();
                // Flush then End sends the file and stops the request, so no page output follows
                // the export.
                Response.End();
            }
            catch (System.ApplicationException err)
            {
                // Errors are turned into display text by UtilHGPrc.EventoCatch under module HG and
                // shown in lblMensajes.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, err, "HG", "OpcionesFiltroUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "OpcionesFiltroUC");
            }
        }
    }
}
