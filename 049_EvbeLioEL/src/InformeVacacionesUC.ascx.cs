using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.EL.BD;
using EvbeLio.PP.BD;

namespace EvbeLio.EL
{
    /// <summary>
    /// Vacation report for the logged-in user. There is one grid and panel per vacation state: 1
    /// taken, 2 pending, 3 deferred and 4 on termination. They are filled for the record picked in
    /// ddlVinculacion.
    /// </summary>
    public class InformeVacacionesUC : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.Label lblEmpleado;
        protected System.Web.UI.WebControls.Label lblNumDoc;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.DataGrid dgVacacionesDisfrutadas;
        protected System.Web.UI.WebControls.DataGrid dgVacacionesPendientes;
        protected System.Web.UI.WebControls.DataGrid dgVacacionesAplazadas;
        protected System.Web.UI.WebControls.DataGrid dgVacacionesRetiro;
        protected System.Web.UI.WebControls.Label lblEntidad;
        protected System.Web.UI.WebControls.DropDownList ddlVinculacion;
        protected System.Web.UI.WebControls.Panel pnlDisfrutadas;
        protected System.Web.UI.WebControls.Panel pnlAplazadas;
        protected System.Web.UI.WebControls.Panel pnlPendientes;
        protected System.Web.UI.WebControls.Panel pnlRetiro;

        private Motor Motor;

        /// <summary>
        /// This runs only on the first load. On postbacks the combo keeps its items from view
        /// state, so its selection event fires without reloading the list.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            //Primero identifica a qué vinculación(es) pertenece el usuario que hizo el login.
            String sReturnCodigo = "";
            String sReturnNumDoc = "";
            if (!this.Page.IsPostBack)
            {
                try
                {
                    using (InformeVacacionesBD oData = new InformeVacacionesBD(Motor))
                    {
                        // Session["Usuario"] must hold a numeric id because it is parsed as Int64
                        // below. Any other value raises FormatException, which the catch shows in
                        // lblMensajes.
                        oData.ValidarDatosEmpleado((String)Session["Usuario"], ref sReturnCodigo, ref sReturnNumDoc);
                        if (sReturnNumDoc != "")
                            lblNumDoc.Text = sReturnNumDoc;
                        //Carga el combo con las vinculaciones (originalmente solo debe retornar una)
                        VinculacionesLsSel2 vVinc = new VinculacionesLsSel2(Motor, false, Int64.Parse(Session["Usuario"].ToString()));
                        // The selection handler rejects the value "0" as no employment record.
                        vVinc.AgregarSeleccionar = true;
                        vVinc.CargarDatos();
                        ddlVinculacion.DataSource = vVinc.DataSource;
                        ddlVinculacion.DataTextField = vVinc.DataTextField;
                        ddlVinculacion.DataValueField = vVinc.DataValueField;
                        ddlVinculacion.DataBind();
                    }
                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(ex);
                    lblMensajes.Text = ex.Message;
                }
            }
        }

        /// <summary>
        /// InitializeComponent runs before base.OnInit so that the Init handler building Motor is
        /// attached when Init is raised.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: llamada requerida por el Diseñador de Web Forms de ASP.NET.
            //
            InitializeComponent();
            base.OnInit(e);
        }

		private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new EventHandler(InformeVacacionesUC_Init);

            //Se agregan los siguientes eventos de manera manual.
            this.ddlVinculacion.SelectedIndexChanged += new System.EventHandler(this.ddlVinculacion_SelectedIndexChanged);

            this.dgVacacionesDisfrutadas.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgVacacionesDisfrutadas_ItemDataBound);
            this.dgVacacionesDisfrutadas.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgVacacionesDisfrutadas_PageIndexChanged);

            this.dgVacacionesPendientes.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgVacacionesPendientes_PageIndexChanged);

            this.dgVacacionesAplazadas.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgVacacionesAplazadas_PageIndexChanged);

            this.dgVacacionesRetiro.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgVacacionesRetiro_PageIndexChanged);
		}

        private void InformeVacacionesUC_Init(object sender, EventArgs e)
        {
            this.Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Carga las vacaciones con estado de vacaciones 1, es decir, que ya fueron disfrutadas.
        /// </summary>
        /// <param name="NumVinculacion">Id de empleado vinculado a la entidad</param>
        private void CargarDatosVacacionesDisfrutadas(decimal NumVinculacion)
        {
            using (ELProceso.InformeVacacionesPrc oInformeVacacionesPrc = new ELProceso.InformeVacacionesPrc(this.Motor))
            {
                // The second argument is the vacation state code.
                DataTable dtVacaciones = oInformeVacacionesPrc.CargarDatos(NumVinculacion, 1);
                // A null table and an empty table are treated alike: the panel is hidden instead
                // of binding an empty grid.
                if (dtVacaciones != null)
                {
                    if (dtVacaciones.Rows.Count > 0)
                    {
                        this.dgVacacionesDisfrutadas.DataSource = dtVacaciones.DefaultView;
                        this.dgVacacionesDisfrutadas.DataBind();
                    }
                    else
                    {
                        this.pnlDisfrutadas.Visible = false;
                    }
                }
                else
                {
                    this.pnlDisfrutadas.Visible = false;
                }
            }
        }

        /// <summary>
        /// Carga las vacaciones con estado de vacaciones 2, es decir, que están pendientes.
        /// </summary>
        /// <param name="NumVinculacion">Id de empleado vinculado a la entidad</param>
        private void CargarDatosVacacionesPendientes(decimal NumVinculacion)
        {
            using (ELProceso.InformeVacacionesPrc oInformeVacacionesPrc = new ELProceso.InformeVacacionesPrc(this.Motor))
            {
                DataTable dtVacaciones = oInformeVacacionesPrc.CargarDatos(NumVinculacion, 2);
                if (dtVacaciones != null)
                {
                    if (dtVacaciones.Rows.Count > 0)
                    {
                        this.dgVacacionesPendientes.DataSource = dtVacaciones.DefaultView;
                        this.dgVacacionesPendientes.DataBind();
                    }
                    else
                    {
                        this.pnlPendientes.Visible = false;
                    }
                }
                else
                {
                    this.pnlPendientes.Visible = false;
                }
            }
        }

        /// <summary>
        /// Carga las vacaciones con estado de vacaciones 3, es decir, que han sido aplazadas.
        /// </summary>
        /// <param name="NumVinculacion">Id de empleado vinculado a la entidad</param>
        private void CargarDatosVacacionesAplazadas(decimal NumVinculacion)
        {
            using (ELProceso.InformeVacacionesPrc oInformeVacacionesPrc = new ELProceso.InformeVacacionesPrc(this.Motor))
            {
                DataTable dtVacaciones = oInformeVacacionesPrc.CargarDatos(NumVinculacion, 3);
                if (dtVacaciones != null)
                {
                    if (dtVacaciones.Rows.Count > 0)
                    {
                        this.dgVacacionesAplazadas.DataSource = dtVacaciones.DefaultView;
                        this.dgVacacionesAplazadas.DataBind();
                    }
                    else
                    {
                        this.pnlAplazadas.Visible = false;
                    }
                }
                else
                {
                    this.pnlAplazadas.Visible = false;
                }
            }
        }

        /// <summary>
        /// Carga las vacaciones con estado de vacaciones 4, es decir, las de retiro.
        /// </summary>
        /// <param name="NumVinculacion">Id de empleado vinculado a la entidad</param>
        private void CargarDatosVacacionesRetiro(decimal NumVinculacion)
        {
            using (ELProceso.InformeVacacionesPrc oInformeVacacionesPrc = new ELProceso.InformeVacacionesPrc(this.Motor))
            {
                DataTable dtVacaciones = oInformeVacacionesPrc.CargarDatos(NumVinculacion, 4);
                if (dtVacaciones != null)
                {
                    if (dtVacaciones.Rows.Count > 0)
                    {
                        this.dgVacacionesRetiro.DataSource = dtVacaciones.DefaultView;
                        this.dgVacacionesRetiro.DataBind();
                    }
                    else
                    {
                        this.pnlRetiro.Visible = false;
                    }
                }
                else
                {
                    this.pnlRetiro.Visible = false;
                }
            }
        }

        /// <summary>
        /// The grids are emptied first, so a record that fails to load or returns no rows doesn't
        /// keep the previous record's data. The value "0" is turned into an ApplicationException,
        /// whose message the catch shows.
        /// </summary>
        private void ddlVinculacion_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                this.LimpiarRegillas();
                if (!ddlVinculacion.SelectedValue.Equals("0"))
                    this.CargarDatos(decimal.Parse(ddlVinculacion.SelectedValue));
                else
                    throw new ApplicationException("Vinculacion no valida.");
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }

        public void CargarDatos(decimal NumVinculacion)
        {
            this.CargarDatosVacacionesDisfrutadas(NumVinculacion);
            this.CargarDatosVacacionesPendientes(NumVinculacion);
            this.CargarDatosVacacionesAplazadas(NumVinculacion);
            this.CargarDatosVacacionesRetiro(NumVinculacion);
            this.MostrarPaneles();
        }

        /// <summary>
        /// The DataTable isn't kept between requests, so each page change queries the state again.
        /// CurrentPageIndex is set before the rebind so the bind shows the new page. Unlike the
        /// selection handler, these paging handlers have no try/catch, so a parse or load error
        /// propagates out of the control.
        /// </summary>
        private void dgVacacionesDisfrutadas_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            //Le pasa la página seleccionada en el dgPager
            this.dgVacacionesDisfrutadas.CurrentPageIndex = e.NewPageIndex;

            //Carga los datos según la página seleccionada en el dgPager
            this.CargarDatosVacacionesDisfrutadas(decimal.Parse(ddlVinculacion.SelectedValue));
        }

        private void dgVacacionesPendientes_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            //Le pasa la página seleccionada en el dgPager
            this.dgVacacionesPendientes.CurrentPageIndex = e.NewPageIndex;

            //Carga los datos según la página seleccionada en el dgPager
            this.CargarDatosVacacionesPendientes(decimal.Parse(ddlVinculacion.SelectedValue));
        }

        private void dgVacacionesAplazadas_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            //Le pasa la página seleccionada en el dgPager
            this.dgVacacionesAplazadas.CurrentPageIndex = e.NewPageIndex;

            //Carga los datos según la página seleccionada en el dgPager
            this.CargarDatosVacacionesAplazadas(decimal.Parse(ddlVinculacion.SelectedValue));
        }

        private void dgVacacionesRetiro_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            //Le pasa la página seleccionada en el dgPager
            this.dgVacacionesRetiro.CurrentPageIndex = e.NewPageIndex;

            //Carga los datos según la página seleccionada en el dgPager
            this.CargarDatosVacacionesRetiro(decimal.Parse(ddlVinculacion.SelectedValue));
        }

        /// <summary>
        /// Binding a null source leaves these grids with no rows.
        /// </summary>
        private void LimpiarRegillas()
        {
            this.dgVacacionesDisfrutadas.DataSource = null;
            this.dgVacacionesDisfrutadas.DataBind();
            this.dgVacacionesPendientes.DataSource = null;
            this.dgVacacionesPendientes.DataBind();
            this.dgVacacionesAplazadas.DataSource = null;
            this.dgVacacionesAplazadas.DataBind();
            this.dgVacacionesRetiro.DataSource = null;
            this.dgVacacionesRetiro.DataBind();
        }

        private void MostrarPaneles()
        {
            this.pnlDisfrutadas.Visible = true;
            this.pnlPendientes.Visible = true;
            this.pnlAplazadas.Visible = true;
            this.pnlRetiro.Visible = true;
        }

        /// <summary>
        /// Darle formato a las fechas según el modelo que se tenga acá en la sesión.
        /// </summary>
        private void dgVacacionesDisfrutadas_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Cells 2, 3, 5 and 6 must hold text that DateTime.Parse accepts under the current
            // culture. A bound column with a null value renders "&nbsp;", which throws
            // FormatException. Session["Formato"] must be a non-null .NET format string. For
            // example, "dd/MM/yyyy" writes a two-digit day, a two-digit month and a four-digit
            // year separated by slashes.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                e.Item.Cells[2].Text = DateTime.Parse(e.Item.Cells[2].Text).ToString(this.Session["Formato"].ToString());
                e.Item.Cells[3].Text = DateTime.Parse(e.Item.Cells[3].Text).ToString(this.Session["Formato"].ToString());
                e.Item.Cells[5].Text = DateTime.Parse(e.Item.Cells[5].Text).ToString(this.Session["Formato"].ToString());
                e.Item.Cells[6].Text = DateTime.Parse(e.Item.Cells[6].Text).ToString(this.Session["Formato"].ToString());
            }
        }
    }
}
