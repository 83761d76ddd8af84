#region Using

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.SS.BD;
using EvbeLio.SS.Proceso;
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;

#endregion

namespace EvbeLio.SS.Web
{
  /// <summary>
  /// Filter control for anamnesis items. It lists items by type and unit through FiltroEstandarUC1,
  /// deletes one by its CODANAMNESIS key, and opens AnamnesisUC to create a new item.
  /// </summary>
  public class AnamnesisFltUC : IUserControlFiltro
  {
    #region Locales

    protected DropDownList ddlCodAnamnesisTipo;
    protected DropDownList ddlCodUnidad;
    protected Button btnBuscar;
    protected LinkButton lkbNuevo;
    protected Label lblMensajes;
    protected FiltroEstandarUC FiltroEstandarUC1;

    private Motor Motor;
    #endregion Locales

    private void Page_Load(object sender, System.EventArgs e)
    {
      // agregar al evento del botón los scripts
      Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
      Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
      // The lists are bound only on the first load. On later postbacks view state keeps their
      // items and the user's choice, and binding again would reset the choice.
      if (Page.IsPostBack == false) //es la primera vez que carga la página
      {
        // Generar DropDownList       
        var lsAnamnesisTipo = new AnamnesisTipoLsSel(Motor, true);
        lsAnamnesisTipo.CargarDatos();
        this.ddlCodAnamnesisTipo.DataSource = lsAnamnesisTipo.DataSource;
        this.ddlCodAnamnesisTipo.DataTextField = lsAnamnesisTipo.DataTextField;
        this.ddlCodAnamnesisTipo.DataValueField = lsAnamnesisTipo.DataValueField;
        this.ddlCodAnamnesisTipo.DataBind();
        var lsUnidad = new UnidadLsSel(Motor, true);
        lsUnidad.CargarDatos();
        this.ddlCodUnidad.DataSource = lsUnidad.DataSource;
        this.ddlCodUnidad.DataTextField = lsUnidad.DataTextField;
        this.ddlCodUnidad.DataValueField = lsUnidad.DataValueField;
        this.ddlCodUnidad.DataBind();
      }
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
      this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
      this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
      this.Load += new System.EventHandler(this.Page_Load);
      this.Init += new System.EventHandler(this.AnamnesisFltUC_Init);


    }
    /// <summary>
    /// Runs in Init, before Page_Load and before any postback event handler that uses Motor.
    /// </summary>
    private void AnamnesisFltUC_Init(object sender, System.EventArgs e)
    {
      Motor = new Motor((Certificado)Page.Session["Certificado"]);
    }

    #endregion

    #region Eventos
    private void btnBuscar_Click(object sender, System.EventArgs e)
    {
      string sValido = "";
      lblMensajes.Text = "";
      if (sValido == "") CargarDataGrid();
      else lblMensajes.Text = sValido;
    }
    #endregion Eventos

    #region Métodos

    // Método para cargar los Datos aplicando los filtros
    private void CargarDataGrid()
    {
      try
      {

        // Cargar datos en el DataGrid de acuerdo con los filtros //
        using (AnamnesisPrc Prc = new AnamnesisPrc(Motor))
        {
          var cmd = Prc.CargarFiltro(
          ddlCodAnamnesisTipo.SelectedItem.Text == "(todo)" ? "" : ddlCodAnamnesisTipo.SelectedItem.Value.ToString(),
          ddlCodUnidad.SelectedItem.Text == "(todo)" ? "" : ddlCodUnidad.SelectedItem.Value.ToString()
          );
          //Asignar Datos del commando al origen de registros del objeto FiltroEstandar
          this.FiltroEstandarUC1.CargarDatosCommand(cmd);
        }
      }
      catch (Exception ex)
      {
        // The error is logged and shown in lblMensajes instead of being rethrown, so the page
        // still renders.
        UtilHG.EventoCatch(ex);
        lblMensajes.Text = ex.Message;
      }
    }
    private void lkbNuevo_Click(object sender, EventArgs e)
    {
      // The Navegar object in session tells the edit page how it was reached. Here it is set to
      // Actualizacion mode.
      this.Session["Navegar"] = new Navegar(enumModoNavegar.Actualizacion);//Estoy forzando a la página que me llama a ser de solo Actualización
      Response.Redirect("Default.aspx?IdMenu=SSAN&IdControl=SS/AnamnesisUC&Modo=I");
    }

    public override void Configuracion()
    {
      ConfigurarBotones(false, true, true);
    }

    public override void Eliminar(Dictionary<string, string> ParametrosReservados)
    {
      // The dictionary indexer throws KeyNotFoundException when CODANAMNESIS is absent. That read
      // is outside the try below.
      string sCodAnammesis = ParametrosReservados["CODANAMNESIS"];
      try
      {

        using (var Del = new AnamnesisBD(Motor))
        {
          Del.Borrar(Decimal.Parse(sCodAnammesis));
        }
      }
      catch (Exception ex)
      {
        UtilHG.EventoCatch(ex);
        lblMensajes.Text = ex.Message;
      }
    }

    public override void Exportar()
    {
      FiltroEstandarUC1.Exportar();
    }

    #endregion Métodos
  }
}
