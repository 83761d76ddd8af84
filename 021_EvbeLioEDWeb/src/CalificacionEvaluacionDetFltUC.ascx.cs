/*
 * A search-and-list screen for an employee's detail grades: the user picks an employee, then an
 * evaluation, grade and indicator from combos that are filled in that order, and the grid shows
 * the matching saved rows. Typing an employee code reloads the evaluation combo and then the grade
 * combo, and changing the evaluation reloads only the grades. Each grid row can be deleted in
 * place, which reloads the grid with the same filter, or opened for editing by redirecting to the
 * edit control with its keys in the query string. The database helper and the employee lookup are
 * built in the Init handler and shared by every later handler.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EvbeLio.ED.Proceso;
using EvbeLio.ED.BD;
using EVROLIN.HG.BD;
using EvbeLio.ED.Web;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;

namespace EvbeLio.ED.Web
{
public partial class CalificacionEvaluacionDetFltUC : System.Web.UI.UserControl
{
    /// <summary>
    /// Built in the Init handler from the session certificate and passed to every list and database
    /// helper, so any handler that runs after Init can rely on it.
    /// </summary>
    private Motor Motor;
    private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
    
    private void Page_Load(object sender, System.EventArgs e)
    {
        // Startup scripts are registered on every request, postbacks included, and the search
        // button opens a client-side lookup that writes into the code and name boxes.
        Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
        btnCodEmpleado.Attributes.Add("onclick", BuscarEDJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
        Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
        
        // The indicator combo is filled only on the first request, and view state keeps its items
        // after that; the combo is not tied to the chosen employee.
        if (!Page.IsPostBack)
        {
            //Carga Combo Codigo Indicador
            IndicadorLsSel Ls = new IndicadorLsSel(Motor, true);
            Ls.CargarDatos();
            ddlCodIndicador.DataSource = Ls.DataSource;
            ddlCodIndicador.DataTextField = Ls.DataTextField;
            ddlCodIndicador.DataValueField = Ls.DataValueField;
            ddlCodIndicador.DataBind();
        }            
    }

    #region Web Form Designer generated code
    override protected void OnInit(EventArgs e)
    {
        //
        // CODEGEN: This call is required by the ASP.NET Web Form Designer.
        //
        InitializeComponent();
        // InitializeComponent has to run first, because base.OnInit raises the Init event and the
        // Init handler that builds Motor is only attached inside InitializeComponent.
        base.OnInit(e);
    }
		
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
    {    
        this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
        this.ddlCodEvaluacion.SelectedIndexChanged += new System.EventHandler(this.ddlCodEvaluacion_SelectedIndexChanged);
        this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
        this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
        this.dgCalificacionEvaluacionDetFlt.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCalificacionEvaluacionDetFlt_EditCommand);
        this.dgCalificacionEvaluacionDetFlt.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCalificacionEvaluacionDetFlt_DeleteCommand);
        this.dgCalificacionEvaluacionDetFlt.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgCalificacionEvaluacionDetFlt_ItemDataBound);
        this.Load += new System.EventHandler(this.Page_Load);
        this.Init += new System.EventHandler(this.CalificacionEvaluacionDetFltUC_Init);
    }
    #endregion

    private void btnBuscar_Click(object sender, System.EventArgs e)
    {
        string Resultado = "";
        
        // The checks run in order and keep only the first failure, so an empty code reports an
        // invalid code even when the name box is also empty.
        if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
            Resultado = "El Codigo del Empleado no es válido";
        else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "")
            Resultado = "El Empleado no esta registrado";
        else if(ddlCodCalificacion.Items.Count==0)  
            Resultado = "Debe escoger una Calificacion";
        
        if (Resultado == "")
        {
            // Going back to the first page keeps a smaller result set from leaving the grid on a
            // page index that no longer exists.
            dgCalificacionEvaluacionDetFlt.CurrentPageIndex = 0;
            CargarDataGrid();
        }
        else
            lblMensajes.Text = Resultado;
    
    }

    private void CargarDataGrid()
    {
        CalificacionEvaluacionDetBD CalificacionEvaluacionDetBD = new CalificacionEvaluacionDetBD(Motor);


        CalificacionEvaluacionDetBD.CargarFiltro(decimal.Parse(txtCodEmpleado.Text), 
                                                (ddlCodEvaluacion.SelectedItem.Text=="(todo)"? 0 : decimal.Parse( ddlCodEvaluacion.SelectedItem.Value)), 
                                                (ddlCodCalificacion.SelectedItem.Text=="(todo)"? 0 : decimal.Parse( ddlCodCalificacion.SelectedItem.Value)), 
                                                ddlCodIndicador.SelectedItem.Value);
        
        dgCalificacionEvaluacionDetFlt.DataSource = CalificacionEvaluacionDetBD.DataSourceFiltro;
        dgCalificacionEvaluacionDetFlt.DataBind();
            
    }

    private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
    {
        string Resultado="";
        // The code is checked for being numeric before the lookup, so decimal.Parse below only
        // sees text that Validar.EsNumero accepted.
        if (!Validar.EsNumero(txtCodEmpleado.Text))
            Resultado="El Codigo del Empleado no es válido";
        else
        {
            // A null result means no employee has this code; the name box is then cleared so the
            // search button's "not registered" check fails.
            string buscar = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
            if (buscar == null)
            {
                Resultado = "El Empleado no esta registrado";
                txtEmpleado.Text = "";
            }                
            else
            {
                txtEmpleado.Text = buscar;

                //Carga combo Evaluacion
                CalificacionEvaluacionLsSel LsEvaluacion;
                LsEvaluacion = new CalificacionEvaluacionLsSel(Motor, true);
                // The code is parsed and printed again, so "00123" becomes the condition
                // "CodEmpleado=123".
                LsEvaluacion.Condicion = "CodEmpleado=" + decimal.Parse(txtCodEmpleado.Text).ToString();
                LsEvaluacion.CargarDatos();
                ddlCodEvaluacion.DataSource = LsEvaluacion.DataSource;
                ddlCodEvaluacion.DataTextField = LsEvaluacion.DataTextField;
                ddlCodEvaluacion.DataValueField = LsEvaluacion.DataValueField;
                ddlCodEvaluacion.DataBind();
                CargaCalificaciones();
            }
        }
        lblMensajes.Text = Resultado;
    }

    private void CargaCalificaciones()
    {
        if (ddlCodEvaluacion.Items.Count > 0 && Validar.EsNumero(txtCodEmpleado.Text))
        {
            decimal dCodEvaluacion=0;
            // An evaluation item with an empty value is sent as 0; for employee 123 the condition
            // then reads "CodEmpleado=123 and CodEvaluacion=0".
            if (ddlCodEvaluacion.SelectedItem.Value!="")
                dCodEvaluacion = decimal.Parse(ddlCodEvaluacion.SelectedItem.Value);
            
            CalificacionEvaluacionEmpleadoLsSel LsCalificacion;                      
            LsCalificacion = new CalificacionEvaluacionEmpleadoLsSel(Motor, true);
            LsCalificacion.Condicion = "CodEmpleado=" + decimal.Parse(txtCodEmpleado.Text).ToString() + " and CodEvaluacion=" + dCodEvaluacion.ToString() ;
            LsCalificacion.CargarDatos();
            ddlCodCalificacion.DataSource = LsCalificacion.DataSource;
            ddlCodCalificacion.DataTextField = LsCalificacion.DataTextField;
            ddlCodCalificacion.DataValueField = LsCalificacion.DataValueField;
            ddlCodCalificacion.DataBind();
        
        }                
    }
    
    private void ddlCodEvaluacion_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        CargaCalificaciones();
    }

    private void lkbNuevo_Click(object sender, System.EventArgs e)
    {
        Response.Redirect("Default.aspx?IdMenu=EDEECECI&IdControl=ED/CalificacionEvaluacionDetUC&Modo=I");
    }

    private void dgCalificacionEvaluacionDetFlt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
        string sCodEmpleado, sCodEvaluacion, sCodIndicador, sCodCalificacion;
        EvaluarPrc BCalificacionEvaluacionDet;
        BCalificacionEvaluacionDet = new EvaluarPrc(Motor);
        // The grid columns are read by position: cells 2 to 5 hold employee, evaluation, grade and
        // indicator, and reordering the grid columns would change which values reach Borrar.
        sCodEmpleado = e.Item.Cells[2].Text;
        sCodEvaluacion = e.Item.Cells[3].Text;
        sCodCalificacion = e.Item.Cells[4].Text;
        sCodIndicador = e.Item.Cells[5].Text;
        
        try
        {
            CalificacionEvaluacionDetBD CalificacionEvaluacionDetBD = new CalificacionEvaluacionDetBD(Motor);
            // A failure while parsing or deleting is shown in the message label and the grid is
            // left as it was.
            CalificacionEvaluacionDetBD.Borrar(decimal.Parse(sCodEmpleado), decimal.Parse(sCodEvaluacion), decimal.Parse(sCodCalificacion), sCodIndicador);
            CargarDataGrid();
        }
        catch (Exception x)
        {
            lblMensajes.Text = x.Message;
        }
    }

    private void dgCalificacionEvaluacionDetFlt_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
        String sCodEmpleado = e.Item.Cells[2].Text;
        String sCodEvaluacion = e.Item.Cells[3].Text;
        String sCodIndicador;
        String sCodCalificacion = e.Item.Cells[4].Text;
        sCodIndicador = e.Item.Cells[5].Text;
         
        // Modo=U makes the edit control load this row's employee, evaluation and grade from the
        // query string; it reads cells in the same positions as the delete handler.
        Response.Redirect( "Default.aspx?IdMenu=EDEECECI&IdControl=ED/CalificacionEvaluacionDetUC&Modo=U&" + "CodEmpleado=" + sCodEmpleado + " &CodEvaluacion=" + sCodEvaluacion + " &CodCalificacion=" + sCodCalificacion + " &CodIndicador=" + sCodIndicador);

    
    }
#region LOG
    private void CalificacionEvaluacionDetFltUC_Init(object sender, EventArgs e)
    {
        // Runs before Load and before the postback event handlers, so each of them finds Motor and
        // the employee lookup already built.
        Motor = new Motor((Certificado)Page.Session["Certificado"]);
        bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        
    }

    private void dgCalificacionEvaluacionDetFlt_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
    {
        // Header, footer and pager rows have no delete button, so the confirmation script is
        // attached only to data and alternating rows.
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem) 
        {
            LinkButton btnEliminar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
            btnEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());            
        }
    }
#endregion

}
}
