#region Using

using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.SS.BD;
using EvbeLio.SS.Proceso;
using EvbeLio.CL.Modelo;

#endregion

namespace EvbeLio.SS.Web
{
  /// <summary>
  /// Filter control for absences. It searches by employee, contract, type, subtype, state,
  /// extension flag and dates. The row button, relabelled "Anular", opens an absence for annulment.
  /// Deletion is refused when a payroll settled the absence.
  /// </summary>
  public class AusenciaFltUC : IUserControlFiltro
  {
    #region Locales

    protected DropDownList ddlVinculacion;
    protected Button btnCodEmpleado;
    protected TextBox txtCodEmpleado;
    protected DropDownList ddlCodAusenciaTipo;
    protected Label lblMensajes;
    protected DropDownList ddlEsProrroga;
    protected DropDownList ddlCodAusenciaEstado;
    protected LinkButton lkbNuevo;
    protected Button btnBuscar;
    protected TextBox txtEmpleado;
    protected DropDownList ddlCodAusenciaSubTipo;
    protected LinkButton cmdAnular;
    protected TextBox txtFechaIni;
    protected TextBox txtFechaFin;
    protected FiltroEstandarUC FiltroEstandarUC1;

    private Motor Motor;

    private AusenciaSubTipoLsSel lsAusenciaSubTipo;
    private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
    /// <summary>
    /// Holds the result of the settlement checks in Eliminar. Any nonzero value blocks the delete.
    /// </summary>
    int validar = 0;
    #endregion Locales

    private void Page_Load(object sender, EventArgs e)
    {
      // agregar al evento del botón los scripts
      Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
      Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
      // The employee search writes the code and the name into txtCodEmpleado and txtEmpleado,
      // which it finds by their client IDs.
      btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
      if (IsPostBack == false) //es la primera vez que carga la página
      {
        var lsAusenciaTipo = new AusenciaTipoLsSel(Motor, true, "S");
        lsAusenciaTipo.AgregarSeleccionar = false;
        lsAusenciaTipo.CargarDatos();
        this.ddlCodAusenciaTipo.DataSource = lsAusenciaTipo.DataSource;
        this.ddlCodAusenciaTipo.DataTextField = lsAusenciaTipo.DataTextField;
        this.ddlCodAusenciaTipo.DataValueField = lsAusenciaTipo.DataValueField;
        this.ddlCodAusenciaTipo.DataBind();

        // Must come after ddlCodAusenciaTipo.DataBind, since the subtypes depend on the type
        // selected then (the first item on the first load).
        lsAusenciaSubTipo = new AusenciaSubTipoLsSel(Motor, true, "S", ddlCodAusenciaTipo.SelectedItem.Value);
        lsAusenciaSubTipo.AgregarSeleccionar = false;
        lsAusenciaSubTipo.CargarDatos();
        this.ddlCodAusenciaSubTipo.DataSource = lsAusenciaSubTipo.DataSource;
        this.ddlCodAusenciaSubTipo.DataTextField = lsAusenciaSubTipo.DataTextField;
        this.ddlCodAusenciaSubTipo.DataValueField = lsAusenciaSubTipo.DataValueField;
        this.ddlCodAusenciaSubTipo.DataBind();

      }

      // Load runs before postback event handlers, so clearing the message here still lets the
      // handlers below set a message for this request.
      lblMensajes.Text = "";
    }

    private void AusenciaFltUC_Init(object sender, System.EventArgs e)
    {
      // Built in Init so both objects exist before Page_Load, TextChanged and the click handlers
      // run.
      Motor = new Motor((Certificado)Page.Session["Certificado"]);
      //Metodo que me trae el nombre del empleado 
      bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
    }

    protected override void OnInit(EventArgs e)
    {
      //
      // CODEGEN: Esta llamada es requerida por el diseñador de Web Forms ASP.NET.
      //
      InitializeComponent();
      base.OnInit(e);
    }

    #region Código generado por el Diseñador de Web Forms

    /// <summary>
    /// Método necesario para admitir el Diseñador. No se puede modificar
    /// el contenido del método con el editor de código.
    /// </summary>
    private void InitializeComponent()
    {
      txtCodEmpleado.TextChanged += new EventHandler(txtCodEmpleado_TextChanged);

      ddlCodAusenciaTipo.SelectedIndexChanged += new EventHandler(ddlCodAusenciaTipo_SelectedIndexChanged);
      this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
      this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
      this.Load += new System.EventHandler(this.Page_Load);
      this.Init += new System.EventHandler(this.AusenciaFltUC_Init);
      FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += Filtro_BtnConsultarPersonalizado_Click;
      FiltroEstandarUC1.Filtro_RowDataBound += FiltroEstandarUC1_Filtro_RowDataBound;



    }

    #endregion

    #region Eventos
    private void btnBuscar_Click(object sender, System.EventArgs e)
    {
      //Se realizan las validaciones sobre los datos suministrados
      try
      {
        // validar si el código del empleado existe
        if (txtCodEmpleado.Text != "")
        {
          // These are the same checks as in txtCodEmpleado_TextChanged. An ApplicationException
          // sends control to the catch, which shows the message and empties the results.
          if (Validar.EsNumero(txtCodEmpleado.Text) == false)
          {
            throw new ApplicationException("El Código del Empleado no es válido");
          }
          string sDescr = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
          if (sDescr == "")
          {
            throw new ApplicationException("El Empleado no existe");
          }
        }
        using (var Prc = new AusenciaBD(Motor))
        {
          CargarDataGrid();
        }
      }
      catch (Exception ex)
      {
        UtilHG.EventoCatch(ex);
        lblMensajes.Text = ex.Message;
        // On any error the grid is emptied and the contract list cleared, so no stale results stay
        // on screen. With an empty contract list, the next search sends no contract filter.
        var dg = (GridView)FiltroEstandarUC1.FiltroRegilla;
        dg.DataSource = null;
        dg.DataBind();
        ddlVinculacion.Items.Clear();
      }
    }


    #endregion Eventos

    #region Métodos

    // Método para cargar los Datos aplicando los filtros
    private void CargarDataGrid()
    {
      // objeto para los filtros. Si no son requeridos enviar DbNull.Value
      object objEmpleado = System.DBNull.Value;
      // DBNull.Value means the filter is not applied. Each value is replaced only when its control
      // holds a real choice.
      object objVinculacion = System.DBNull.Value;
      object objEstado = System.DBNull.Value;
      object objAusenciaTipo = System.DBNull.Value;
      object objSubAusenciaTipo = System.DBNull.Value;
      object objIndReemplato = System.DBNull.Value;
      object objFechaIni = System.DBNull.Value;
      object objFechaFin = System.DBNull.Value;
      if (ddlCodAusenciaTipo.SelectedItem.Text != "(todo)") objAusenciaTipo = ddlCodAusenciaTipo.SelectedItem.Value;
      if (ddlCodAusenciaSubTipo.SelectedItem.Text != "(seleccionar)") objSubAusenciaTipo = ddlCodAusenciaSubTipo.SelectedItem.Value;
      if (ddlCodAusenciaEstado.SelectedItem.Text != "(todo)") objEstado = ddlCodAusenciaEstado.SelectedItem.Value;
      if (ddlEsProrroga.SelectedItem.Text != "(todo)") objIndReemplato = ddlEsProrroga.SelectedItem.Value;
      // The contract list fills only after a valid employee code is entered. While it is empty, no
      // contract filter is sent.
      if (ddlVinculacion.Items.Count > 0)
        objVinculacion = ddlVinculacion.SelectedItem.Value;
      // The dates are passed as typed text. They are not parsed or range-checked here.
      if (!string.IsNullOrWhiteSpace(txtFechaIni.Text))
        objFechaIni = txtFechaIni.Text;
      if (!string.IsNullOrWhiteSpace(txtFechaFin.Text))
        objFechaFin = txtFechaFin.Text;
      // A non-numeric code is dropped silently here. btnBuscar_Click has already rejected it with
      // a message.
      if (!txtCodEmpleado.Text.Equals(string.Empty) && Validar.EsNumero(txtCodEmpleado.Text))
        objEmpleado = txtCodEmpleado.Text;

      // Cargar datos en el DataGrid de acuerdo con los filtros //
      using (AusenciaPrc AusenciaPrc = new AusenciaPrc(Motor))
      {

        IDbCommand cmd;
        cmd = AusenciaPrc.CargarFiltro(
          objEmpleado,
          objEstado,
          objAusenciaTipo,
          objSubAusenciaTipo,
          objIndReemplato,
          objVinculacion,
          objFechaIni,
          objFechaFin);

        //Cargar los datos del filtrado al componente el cual se encarga de desplegar la lista de registros
        FiltroEstandarUC1.CargarDatosCommand(cmd);
        GridView dg;
        dg = (GridView)this.FiltroEstandarUC1.FiltroRegilla;
        // Fixed column index. It depends on the grid keeping the state column in third place.
        dg.Columns[2].Visible = true; //Damos acceso a ver la columna de estado según la tabla
      }

    }
    /// <summary>
    /// Fires on the postback after the code changes. It reloads the contracts for that employee, or
    /// clears the list and the grid when the code is invalid.
    /// </summary>
    private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
    {
      string sEmpleado = "";
      lblMensajes.Text = "";
     
      txtEmpleado.Text = "";
      // ejecutar instrucciones para llenar controles cuando se cambia el 
      // el contenido del control de texto
      try
      {
        // validar si el código del empleado existe
        if (txtCodEmpleado.Text != "")
        {


          if (Validar.EsNumero(txtCodEmpleado.Text) == false)
          {
            throw new ApplicationException("El Código del Empleado no es válido");
          }
          sEmpleado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
          if (sEmpleado != "")
          {
            //Cargar información de las vinculaciones
            VinculacionesLsSel2 lsVinculacion = new VinculacionesLsSel2(Motor, false, Int64.Parse(txtCodEmpleado.Text));
            lsVinculacion.CargarDatos();
            ddlVinculacion.DataSource = lsVinculacion.DataSource;
            ddlVinculacion.DataTextField = lsVinculacion.DataTextField;
            ddlVinculacion.DataValueField = lsVinculacion.DataValueField;
            ddlVinculacion.DataBind();
          }
          else
          {
            throw new ApplicationException("El Empleado no existe");
          }
        }            
      }
      catch (Exception ex)
      {
        lblMensajes.Text = ex.Message;
        // The list is cleared after binding so that it ends empty, which CargarDataGrid reads as
        // no contract filter.
        ddlVinculacion.DataBind();
        ddlVinculacion.Items.Clear();
        ddlVinculacion.DataSource = null;
        var dg = (GridView)FiltroEstandarUC1.FiltroRegilla;
        dg.DataSource = null;
        dg.DataBind();
      }
    }

    private void ddlCodAusenciaTipo_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (ddlCodAusenciaTipo.SelectedItem.Text != "(todo)")
      {
        lsAusenciaSubTipo = new AusenciaSubTipoLsSel(Motor, false, "S", ddlCodAusenciaTipo.SelectedItem.Value);
        lsAusenciaSubTipo.AgregarSeleccionar = true;
        lsAusenciaSubTipo.CargarDatos();
        this.ddlCodAusenciaSubTipo.DataSource = lsAusenciaSubTipo.DataSource;
        this.ddlCodAusenciaSubTipo.DataTextField = lsAusenciaSubTipo.DataTextField;
        this.ddlCodAusenciaSubTipo.DataValueField = lsAusenciaSubTipo.DataValueField;
        this.ddlCodAusenciaSubTipo.DataBind();
      }
      else
      {
        lsAusenciaSubTipo = new AusenciaSubTipoLsSel(Motor, true, "S", ddlCodAusenciaTipo.SelectedItem.Value);
        lsAusenciaSubTipo.AgregarSeleccionar = false;
        lsAusenciaSubTipo.CargarDatos();
        this.ddlCodAusenciaSubTipo.DataSource = lsAusenciaSubTipo.DataSource;
        this.ddlCodAusenciaSubTipo.DataTextField = lsAusenciaSubTipo.DataTextField;
        this.ddlCodAusenciaSubTipo.DataValueField = lsAusenciaSubTipo.DataValueField;
        this.ddlCodAusenciaSubTipo.DataBind();
      }
    }
    private void lkbNuevo_Click(object sender, EventArgs e)
    {
      this.Session["Navegar"] = new Navegar(enumModoNavegar.Filtro, "Default.aspx?IdMenu=SSAU&IdControl=SS/AusenciaFltUC");
      Response.Redirect("Default.aspx?IdMenu=SSAU&IdControl=SS/AusenciaUC&Modo=I");
    }
    #endregion Métodos

    private void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
    {
      string sEstado = "";
      string sAnula = "";
      try
      {
        // Key cells are found by reserved field name rather than a fixed index, so a change in
        // column order does not shift them.
        int iLlaveVinculacion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("NUMVINCULACION");
        int iLlaveSecuencia = FiltroEstandarUC1.ObtenerPosicionCamposReservados("SECUENCIAAUSENCIA");
        int iEstado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("ESTADO");
        int iCodAusenciaRef = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODAUSENCIAREF");
        decimal dNumVinculacion;
        decimal dSecuenciaAusencia;
        dNumVinculacion = Decimal.Parse(gridViewRow.Cells[iLlaveVinculacion].Text);
        dSecuenciaAusencia = Decimal.Parse(gridViewRow.Cells[iLlaveSecuencia].Text);
        sEstado = gridViewRow.Cells[iEstado].Text;
        sAnula = gridViewRow.Cells[iCodAusenciaRef].Text;
        // A GridView renders an empty cell as "&nbsp;", so any other text means a reference
        // exists. State "A" or an existing reference stops the annulment.
        if (sEstado == "A" || sAnula != "&nbsp;") lblMensajes.Text = "Este registro tiene referenciada una anulación.";
        else
        {
          //Permisos
          Motor.Seguridad.PermisoEmpleado(dNumVinculacion);
          using (var Prc = new AusenciaPrc(Motor))
          {
            this.Session["Navegar"] = new Navegar(enumModoNavegar.Filtro, "Default.aspx?IdMenu=SSAU&IdControl=SS/AusenciaFltUC");
            // Modo=A opens AusenciaUC on this absence. NumVinculacion and SecuenciaAusencia
            // together identify the row.
            Response.Redirect("Default.aspx?IdMenu=SSAU&IdControl=SS/AusenciaUC&Modo=A&NumVinculacion=" + dNumVinculacion.ToString() + "&SecuenciaAusencia=" + dSecuenciaAusencia.ToString() + "&HGA=A");

          }
        }
      }
      catch (Exception ex)
      {
        UtilHG.EventoCatch(ex);
        lblMensajes.Text = ex.Message;
      }
    }
    private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
    {
      // Only data rows carry the custom button. Header and footer rows are skipped.
      if (e.Row.RowType == DataControlRowType.DataRow)
      {
        //Obtener botón del Grid y cambiar el texto
        LinkButton btn;
        btn = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
        btn.Text = "Anular";
      }
    }
    /// <summary>
    /// Hace la configuración de los botones que deben aparecer en el WebUserControl
    /// </summary>
    /// <remarks>Todos los uc tendrán este método para definir sus botones.</remarks>
    public override void Configuracion()
    {
      ConfigurarBotones(false, true, true);
    }
    /// <summary>
    /// Hace la eliminación del registro actual
    /// </summary>
    /// <param name="ParametrosReservados">Arreglo de parámetros enviados por el control POPUP</param>
    /// <remarks>Todos los uc tendrán este método para hacer borrado.</remarks>
    public override void Eliminar(Dictionary<string, string> ParametrosReservados)
    {
      try
      {
        // A single transaction covers the checks and both deletes, so the absence and its
        // reliquidation entry are removed together or not at all.
        Motor.BeginTransaction();
        using (var Del = new AusenciaPrc(Motor))
        {

          validar = Del.validarLiquidacion(decimal.Parse(ParametrosReservados["NUMVINCULACION"]),
             decimal.Parse(ParametrosReservados["SECUENCIAAUSENCIA"]));

          validar = Del.ValidarReLiquidacion(decimal.Parse(ParametrosReservados["NUMVINCULACION"]));
          // Setting 1305 defaults to "0". "0" skips the payroll lookup, and any other value is
          // passed to LiquidacionAusencia.
          string confi = Motor.LeerConfiguracion(1305,"0");
          string extraMens = "";
          if (confi != "0" && validar == 0) {
            var (nomina, estado) = Del.LiquidacionAusencia(decimal.Parse(ParametrosReservados["NUMVINCULACION"]),
               decimal.Parse(ParametrosReservados["SECUENCIAAUSENCIA"]), confi);
            // nomina must be a numeric string. For example, "0" gives validar 0 and the delete
            // goes ahead, while "57" blocks it and names payroll 57 with its state.
            validar = Int32.Parse(nomina);
            if (validar > 0) {
              extraMens = $". \r\nPara eliminar el registro, primero debe borrar la nómina, siempre que no esté confirmada: " +
              $"\r\nCódigo Nómina = {nomina} Estado = {estado}";
            }
          }
      
          if (validar != 0) {
            // Set to false whenever the delete is refused, both here and in the catch.
            FiltroEstandarUC1.ValidarEliminar = false;
            lblMensajes.Text = "La ausencia se encuentra liquidada y no es posible borrar el registro" + extraMens;
          } else {
            //Primero borramos los complementos multivalor de la ausencia
            Del.Borrar(decimal.Parse(ParametrosReservados["NUMVINCULACION"]),
              decimal.Parse(ParametrosReservados["SECUENCIAAUSENCIA"]),
              decimal.Parse(ParametrosReservados["CODAUSENCIATIPO"]),
              decimal.Parse(ParametrosReservados["CODAUSENCIASUBTIPO"]),
              ParametrosReservados["FECHAOCURRENCIA"].ToString());
            // This entry is keyed by the contract number and by FECHAOCURRENCIA as the start date.
            // Convert.ToDateTime parses that date with the current culture.
            Del.BorrarNovReliquidacion(new NovReliquidacion_MCL {
              NUMVINCULACION = decimal.Parse(ParametrosReservados["NUMVINCULACION"]),
              FECHAINI = Convert.ToDateTime(ParametrosReservados["FECHAOCURRENCIA"])
            });
          }
        }
        // Also reached when the delete was refused. Nothing was written in that case.
        Motor.CommitTransaction();
      }
      catch (ApplicationException ex)
      {
        // Rolls back only if a transaction is still open when the error arrives.
        if (Motor.TransaccionActiva)
          Motor.RollbackTransaction();
        FiltroEstandarUC1.ValidarEliminar = false;
        lblMensajes.Text = ex.Message;
      }
    }
    /// <summary>
    /// Debe permitir exportar a otro formato la vista actual.
    /// </summary>
    /// <remarks>Si un WebUserControl no soporta este método, por defecto se permite la exportación HTML</remarks>
    public override void Exportar()
    {
      FiltroEstandarUC1.Exportar();
    }
  }
}
