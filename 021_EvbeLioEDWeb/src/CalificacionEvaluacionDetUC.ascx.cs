/*
 * An entry and edit screen for one employee's grade details: choosing an employee fills the
 * evaluation combo, the evaluation fills the grade combo, and the pair decides which indicators
 * appear as grid rows, each with its own level combo and text boxes. In update mode the keys come
 * from the query string, the combos are set to them, the saved values are copied into the matching
 * grid rows, and the key fields are locked. On accept each grid row is range-checked and then
 * inserted or updated one at a time, and the user is sent back to the list only when every row
 * went through. Motor and the employee lookup are built during Init and shared by all the loaders.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EvbeLio.ED.BD;
using EvbeLio.ED.Proceso;
using EVROLIN.HG.BD;
using EvbeLio.ED.Web;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;



namespace EvbeLio.ED.Web
{
public partial class CalificacionEvaluacionDetUC : System.Web.UI.UserControl
{
    /// <summary>
    /// Read again from the query string on each Load, because fields do not survive postbacks; "U"
    /// selects Actualizar on save and anything else selects Insertar.
    /// </summary>
    private string sModo;     
    private Motor Motor;
    private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;

    private void Page_Load(object sender, System.EventArgs e)
    {
        sModo = Page.Request.Params["Modo"];
        
        Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
        btnCodEmpleado.Attributes.Add("onclick", BuscarEDJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

        if (!Page.IsPostBack)
        {
            // Only the first request in update mode loads saved data, and it expects numeric
            // CodEmpleado, CodEvaluacion and CodCalificacion parameters.
            if (sModo == "U")
                CargarDatos(decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["CodEvaluacion"]), decimal.Parse(Page.Request.Params["CodCalificacion"]));
          
        }
            
    }

    #region Web Form Designer generated code
	override protected void OnInit(EventArgs e)
	{
		//
		// CODEGEN: This call is required by the ASP.NET Web Form Designer.
		//
		InitializeComponent();
		// InitializeComponent must come before base.OnInit, since that call raises Init and the
		// Init handler is attached inside InitializeComponent.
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
        this.ddlCodCalificacion.SelectedIndexChanged += new System.EventHandler(this.ddlCodCalificacion_SelectedIndexChanged);
        this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
        this.Load += new System.EventHandler(this.Page_Load);
        this.Init += new System.EventHandler(this.CalificacionEvaluacionDetUC_Init);
    }
    #endregion

    private void btnAceptar_Click(object sender, System.EventArgs e)
    {
        string sCodEmpleado, sCodEvaluacion, sCodIndicador, sCodCalificacion;
        decimal dNumeroNota;
        decimal dValorCalificacion, Valor1, Valor2;
        int iCodNota;
        CalificacionEvaluacionDetBD CalificacionEvaluacionDetBD = new CalificacionEvaluacionDetBD(Motor);

        string Resultado = "";

        DropDownList ddlNotas;
        TextBox txtSustentoCalificacion;
        EvaluarPrc BCalificacionEvaluacionDet;
        BCalificacionEvaluacionDet = new EvaluarPrc(Motor);

        // Only the first failing check is reported, and the grid rows are not read unless all four
        // pass.
        if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
            Resultado = "El Codigo del Empleado no es válido";
        else
            if (txtCodEmpleado.Text!="" && txtEmpleado.Text == "")
                Resultado="El Empleado no esta registrado";
        else if (ddlCodEvaluacion.Items.Count == 0)
            Resultado = "Debe escoger una Evaluacion";
        else if (ddlCodCalificacion.Items.Count == 0)
            Resultado = "Debe escoger una Calificacion";
        
        
        if (Resultado == "")
        {
            try
            {
                // Rows are saved while the loop runs, so when a later row fails the range check,
                // the rows before it have already been written.
                foreach (DataGridItem dgInterno in dgCalificacion.Items)
                {
                    sCodEmpleado = dgInterno.Cells[0].Text;
                    
                    ddlNotas = (DropDownList)dgInterno.Cells[2].FindControl("ddlCodNivelCalificacion");
                    dNumeroNota = decimal.Parse(ddlNotas.SelectedItem.Value);
                    // The level value is cut to a whole number for the range lookup, while the
                    // original decimal is what gets saved.
                    iCodNota = decimal.ToInt16(dNumeroNota);
                    txtSustentoCalificacion = (TextBox)dgInterno.Cells[3].FindControl("txtValorCalificacion");
                    
                    // An empty value is stored as 0 and is not checked against the range.
                    if (txtSustentoCalificacion.Text == "")
                        dValorCalificacion = 0;
                    else
                    {
                        dValorCalificacion = decimal.Parse(txtSustentoCalificacion.Text);
                        //Valida si el valor esta en el rango
                        
                        Valor1 = CalificacionEvaluacionDetBD.RangoMetodoCalificacion(decimal.Parse(dgInterno.Cells[8].Text), decimal.Parse(iCodNota.ToString()), "I");
                        // Cell 8 and the level code pick the bounds, "I" giving the lower and "S"
                        // the upper; both ends are allowed, so with bounds 0 and 20 a value of 20
                        // passes and 25 stops the loop.
                        Valor2 = CalificacionEvaluacionDetBD.RangoMetodoCalificacion(decimal.Parse(dgInterno.Cells[8].Text), decimal.Parse(iCodNota.ToString()), "S");

                        if (dValorCalificacion < Valor1 || dValorCalificacion > Valor2)
                        {
                            Resultado = "El valor ingresado para el Indicador '" + dgInterno.Cells[1].Text + "' se encuentra fuera del Rango Permitido.";
                            break;
                        }
                        
                    }

                    // The same TextBox variable is reused to read the three remark boxes in cells
                    // 4, 5 and 6.
                    txtSustentoCalificacion = (TextBox)dgInterno.Cells[4].FindControl("txtObsDestacar");
                    sCodEvaluacion = txtSustentoCalificacion.Text;
                    
                    txtSustentoCalificacion = (TextBox)dgInterno.Cells[5].FindControl("txtObsMejorar");
                    sCodIndicador = txtSustentoCalificacion.Text;

                    txtSustentoCalificacion = (TextBox)dgInterno.Cells[6].FindControl("txtLimitaciones");
                    sCodCalificacion = txtSustentoCalificacion.Text;
                    
                    // Each row is saved as it is read: cell 0 (sCodEmpleado) is the indicator, and
                    // the three remarks were read into sCodEvaluacion, sCodIndicador and sCodCalificacion.
                    if (sModo == "U")
                        CalificacionEvaluacionDetBD.Actualizar(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(ddlCodCalificacion.SelectedItem.Value), sCodEmpleado, dNumeroNota, dValorCalificacion, sCodEvaluacion, sCodIndicador, sCodCalificacion);
                    else
                        CalificacionEvaluacionDetBD.Insertar(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(ddlCodCalificacion.SelectedItem.Value), sCodEmpleado, dNumeroNota, dValorCalificacion, sCodEvaluacion, sCodIndicador, sCodCalificacion);
                }
                // The redirect back to the list happens only if no row failed its range check;
                // otherwise the message is shown and the user stays on this screen.
                if (Resultado == "")
                    Response.Redirect("Default.aspx?IdMenu=EDEECECI&IdControl=ED/CalificacionEvaluacionDetFltUC");
            }
            
            catch (Exception x)
            {
                // Parse or database errors from any row end the loop, and the exception message is
                // shown.
                Resultado = x.Message;
            }
        }
        lblMensajes.Text = Resultado;
    }

    private void CargarDatos(decimal dCodEmpleado, decimal dCodEvaluacion, decimal dCodCalificacion)
    {
        CalificacionEvaluacionDetBD BCalificacionEvaluacionDet = new CalificacionEvaluacionDetBD(Motor);
        try
        {
            // The saved rows are read here only to confirm that the key exists; the values
            // themselves reach the grid later through CargaIndicadores and CargarCalificados.
            BCalificacionEvaluacionDet.Seleccionar(dCodEmpleado, dCodEvaluacion, dCodCalificacion);
            CalificacionEvaluacionDetDs.CalificacionEvaluacionDet_TEDDataTable TCalificacionEvaluacionDet = (CalificacionEvaluacionDetDs.CalificacionEvaluacionDet_TEDDataTable)BCalificacionEvaluacionDet.DataSource;
            
            if (TCalificacionEvaluacionDet.Rows.Count != 0)
            {
                txtCodEmpleado.Text = dCodEmpleado.ToString();
                // The order matters: each combo is filled before a value is picked from it, and
                // each pick is made before the next combo or the grid is loaded from it, so the
                // grid ends up built for the keys from the query string.
                CargaEvaluaciones();
                txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                // If the value is not in the list, FindByValue yields no item and the combo does
                // not land on the requested key.
                ddlCodEvaluacion.SelectedIndex = ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(dCodEvaluacion.ToString()));
                CargaCalificaciones();
                ddlCodCalificacion.SelectedIndex = ddlCodCalificacion.Items.IndexOf(ddlCodCalificacion.Items.FindByValue(dCodCalificacion.ToString()));
                CargaIndicadores();

                // The keys are locked so an update cannot move the details to another employee,
                // evaluation or grade.
                txtCodEmpleado.ReadOnly = true;
                ddlCodEvaluacion.Enabled = false;
                ddlCodCalificacion.Enabled = false;

            }
            else
            {
                lblMensajes.Text = "No se puede editar. Registros leidos=" + TCalificacionEvaluacionDet.Rows.Count.ToString();
            }

        }
        catch (Exception x)
        {
            lblMensajes.Text = x.Message;
        }
    }

    private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
    {
        CargaEvaluaciones();
    }

    private void CargaEvaluaciones()
    {
        string Resultado="";
        // A non-numeric code stops here, and the evaluation and grade combos and the grid keep
        // whatever they held before.
        if (!Validar.EsNumero(txtCodEmpleado.Text))
            Resultado="El Codigo del Empleado no es válido";
        else
        {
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
                LsEvaluacion = new CalificacionEvaluacionLsSel(Motor, false);
                LsEvaluacion.Condicion = "CodEmpleado=" + decimal.Parse(txtCodEmpleado.Text).ToString();
                LsEvaluacion.CargarDatos();
                ddlCodEvaluacion.DataSource = LsEvaluacion.DataSource;
                ddlCodEvaluacion.DataTextField = LsEvaluacion.DataTextField;
                ddlCodEvaluacion.DataValueField = LsEvaluacion.DataValueField;
                ddlCodEvaluacion.DataBind();

                // Cleared first because CargaCalificaciones does nothing when the employee has no
                // evaluations, and old grades would otherwise remain.
                ddlCodCalificacion.Items.Clear();                
                CargaCalificaciones();
                CargaIndicadores();
            }
        }
        lblMensajes.Text = Resultado;
    }

    private void txtValorCalificacion_TextChanged(object sender, System.EventArgs e)
    {
    }
#region LOG     
    private void CalificacionEvaluacionDetUC_Init(object sender, EventArgs e)
    {        
        // Runs before Load and the change and click handlers, so all of them can use Motor and the
        // lookup.
        Motor = new Motor((Certificado)Page.Session["Certificado"]);
        bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
    }
#endregion

    private void CargaCalificaciones()
    {
        if (ddlCodEvaluacion.Items.Count > 0 && Validar.EsNumero(txtCodEmpleado.Text))
        {
            CalificacionEvaluacionEmpleadoLsSel LsCalificacion;                      
            LsCalificacion = new CalificacionEvaluacionEmpleadoLsSel(Motor, false);
            // The selected evaluation value is parsed without checking for empty text, unlike the
            // list control, so every evaluation item here needs a numeric value.
            LsCalificacion.Condicion = "CodEmpleado=" + decimal.Parse(txtCodEmpleado.Text).ToString() + " and CodEvaluacion=" + decimal.Parse(ddlCodEvaluacion.SelectedItem.Value).ToString() ;
            LsCalificacion.CargarDatos();
            ddlCodCalificacion.DataSource = LsCalificacion.DataSource;
            ddlCodCalificacion.DataTextField = LsCalificacion.DataTextField;
            ddlCodCalificacion.DataValueField = LsCalificacion.DataValueField;
            ddlCodCalificacion.DataBind();
        
        }                
    }
    
    /// <summary>
    /// Changing the evaluation reloads both the calificacion list and the indicator grid.
    /// </summary>
    private void ddlCodEvaluacion_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        CargaCalificaciones();
        CargaIndicadores();
    }

    private void ddlCodCalificacion_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        CargaIndicadores();
    }
    
     private void CargaIndicadores()
     {
         string sCodIndicador;
        EvaluacionEmpleadoBD BEvaluacionEmpleado = new EvaluacionEmpleadoBD(Motor);
        IndicadorBD BIndicador = new IndicadorBD(Motor);

        // Binding to an empty string gives zero rows, so the grid is empty when the employee has
        // no evaluations.
        dgCalificacion.DataSource = "";
        dgCalificacion.DataBind();
        if (ddlCodEvaluacion.Items.Count != 0)
        {
            // The indicators shown are the ones CalificarIndicadores returns for the parent
            // indicator linked to this employee and evaluation.
            sCodIndicador = BEvaluacionEmpleado.ObtenerIndicadorPadre(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodEvaluacion.SelectedItem.Value));
            BIndicador.CalificarIndicadores(sCodIndicador);
            dgCalificacion.DataSource = BIndicador.DataSourceFiltro;
            dgCalificacion.DataBind();
            
            foreach (DataGridItem item in dgCalificacion.Items)
            {
                sCodIndicador = item.Cells[0].Text;
            //Carga combo Nivel Calificacion
                NivelCalificacionLsSel LsNivelCalificacion;
                LsNivelCalificacion = new NivelCalificacionLsSel(Motor, false);
                // Single quotes are doubled inside the literal, so code A'1 becomes
                // CodIndicador='A''1'.
                LsNivelCalificacion.Condicion = "CodIndicador='" + sCodIndicador.ToString().Replace("'", "''") + "'";
                LsNivelCalificacion.CargarDatos();
                DropDownList ddlNivelCalificacion = (DropDownList)item.Cells[2].FindControl("ddlCodNivelCalificacion");
                ddlNivelCalificacion.DataSource = "";
                ddlNivelCalificacion.DataSource = LsNivelCalificacion.DataSource;
                ddlNivelCalificacion.DataTextField = LsNivelCalificacion.DataTextField;
                ddlNivelCalificacion.DataValueField = LsNivelCalificacion.DataValueField;
                ddlNivelCalificacion.DataBind();
            }
            // Saved values are copied in only after every row's level combo is bound, because
            // ActualizaGrid picks items from those combos.
            if (ddlCodCalificacion.Items.Count != 0)
                CargarCalificados(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(ddlCodCalificacion.SelectedItem.Value));
        }
     }

    private void CargarCalificados(decimal dCodEmpleado, decimal dCodEvaluacion, decimal dCodCalificacion)
    {
        CalificacionEvaluacionDetBD BCalificacionEvaluacionDet = new CalificacionEvaluacionDetBD(Motor);
        BCalificacionEvaluacionDet.Seleccionar(dCodEmpleado, dCodEvaluacion, dCodCalificacion);
        CalificacionEvaluacionDetDs.CalificacionEvaluacionDet_TEDDataTable TCalificacionEvaluacionDet = (CalificacionEvaluacionDetDs.CalificacionEvaluacionDet_TEDDataTable)BCalificacionEvaluacionDet.DataSource;
        
        // With no saved rows the grid keeps its blank defaults and the message reports zero rows
        // read.
        if (TCalificacionEvaluacionDet.Rows.Count != 0)
        {
            foreach (DataRow Registro in TCalificacionEvaluacionDet)
            {
                ActualizaGrid(Registro);
                
            }
        }
        else
        {
            lblMensajes.Text= "No se puede editar. Registros leidos="+TCalificacionEvaluacionDet.Rows.Count.ToString();
        }
    }
    
    private void ActualizaGrid(DataRow Registro)
    {
        string sCodIndicador;
        decimal dNumeroNota;
        int iNumeroNota;
        string sValorCalificacion;
        DropDownList ddlNotas;

        TextBox txtSustentoCalificacion;

        foreach (DataGridItem Indicador in dgCalificacion.Items)
        {
            // Record column 3 is the indicator code; it is compared with cell 0 of each grid row,
            // and rows whose indicator is not in the grid are skipped.
            sCodIndicador=(string)Registro.ItemArray[3];

            if (sCodIndicador==Indicador.Cells[0].Text)
            {
                // Column 4 is the level code, cut to a whole number so that it matches the combo's
                // item values.
                dNumeroNota= decimal.Parse(Registro.ItemArray[4].ToString());
                iNumeroNota = decimal.ToInt16(dNumeroNota);
                // The same variable is reused for column 5, the numeric value placed in the value
                // box.
                dNumeroNota= decimal.Parse(Registro.ItemArray[5].ToString());
                sValorCalificacion = Registro.ItemArray[6].ToString();

                

                //valor en ddl
                
                ddlNotas = (DropDownList)Indicador.Cells[2].FindControl("ddlCodNivelCalificacion");
                // If no combo item has this value, the level is not selected.
                ddlNotas.SelectedIndex = ddlNotas.Items.IndexOf(ddlNotas.Items.FindByValue(iNumeroNota.ToString()));
                
                //valor en text
                txtSustentoCalificacion = (TextBox)Indicador.Cells[3].FindControl("txtValorCalificacion");
                txtSustentoCalificacion.Text = dNumeroNota.ToString();

                txtSustentoCalificacion = (TextBox)Indicador.Cells[4].FindControl("txtObsDestacar");
                txtSustentoCalificacion.Text = Registro.ItemArray[6].ToString();


                txtSustentoCalificacion = (TextBox)Indicador.Cells[5].FindControl("txtObsMejorar");
                txtSustentoCalificacion.Text = Registro.ItemArray[7].ToString();

                txtSustentoCalificacion = (TextBox)Indicador.Cells[6].FindControl("txtLimitaciones");
                txtSustentoCalificacion.Text = Registro.ItemArray[8].ToString();

                // Only the first grid row with this indicator is filled.
                break;
            }
        }


    }
    }
}
