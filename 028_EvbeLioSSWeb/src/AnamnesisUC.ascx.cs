/*
 * Shows a form for creating or editing one anamnesis record, where the request parameter "Modo"
 * chooses between "I" for insert and "U" for update. The Init handler builds the Motor from the
 * session's "Certificado", and every data call goes through that Motor. On each postback Page_Load
 * first checks the anti-forgery token. On the first load it fills the three dropdowns and, in
 * update mode, loads the record named by CODANAMNESIS into the controls. btnAceptar_Click
 * validates the input, then inserts or updates and redirects. Eliminar deletes the record named in
 * the request. Caught errors go to UtilHG.EventoCatch and their message is shown in lblMensajes.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.SS.BD;

#endregion

namespace EvbeLio.SS.Web
{
  public class AnamnesisUC : IUserControl
  {
    #region Locales

    protected DropDownList ddlCodAnamnesisTipo;
    protected DropDownList ddlCodUnidad;
    protected DropDownList ddlCodMaestroEscala;
    protected Button btnAceptar;
    protected Label lblMensajes;
    protected TextBox txtAnamnesis;
    protected TextBox txtCodAnamnesis;
    protected HiddenField hdCodAnamnesis;

    /// <summary>
    /// Fields are not kept between requests, so Page_Load sets this again on every request,
    /// postbacks included, before btnAceptar_Click reads it.
    /// </summary>
    private string sModo;

    /// <summary>
    /// Set in AnamnesisUC_Init, before Load runs, and used by every data access in this control.
    /// </summary>
    private Motor Motor;

    /// <summary>
    /// Filled only on the first load in mode "U"; on postbacks it stays null.
    /// </summary>
    public string sCodAnammesis;

    private void Page_Load(object sender, System.EventArgs e)
    {
      try
      {
        // The anti-forgery check runs on every postback. A failure sets the message and is
        // rethrown, so the request still fails.
        if (this.IsPostBack)
        {
          System.Web.Helpers.AntiForgery.Validate();
        }
      }
      catch (System.Web.Mvc.HttpAntiForgeryException)
      {
        this.lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
        throw;
      }

      sModo = Page.Request.Params["Modo"];
      Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
      if (Page.IsPostBack == false) //es la primera vez que carga la página
      {

        // Generar DropDownList       
        var lsAnamnesisTipo = new AnamnesisTipoLsSel(Motor, false);
        lsAnamnesisTipo.CargarDatos();
        this.ddlCodAnamnesisTipo.DataSource = lsAnamnesisTipo.DataSource;
        this.ddlCodAnamnesisTipo.DataTextField = lsAnamnesisTipo.DataTextField;
        this.ddlCodAnamnesisTipo.DataValueField = lsAnamnesisTipo.DataValueField;
        this.ddlCodAnamnesisTipo.DataBind();
        var lsUnidad = new UnidadLsSel(Motor, false);
        lsUnidad.CargarDatos();
        this.ddlCodUnidad.DataSource = lsUnidad.DataSource;
        this.ddlCodUnidad.DataTextField = lsUnidad.DataTextField;
        this.ddlCodUnidad.DataValueField = lsUnidad.DataValueField;
        this.ddlCodUnidad.DataBind();
        var lsMaestroEscala = new MaestroEscalaLsSel(Motor, false);
        lsMaestroEscala.CargarDatos();
        this.ddlCodMaestroEscala.DataSource = lsMaestroEscala.DataSource;
        this.ddlCodMaestroEscala.DataTextField = lsMaestroEscala.DataTextField;
        this.ddlCodMaestroEscala.DataValueField = lsMaestroEscala.DataValueField;
        this.ddlCodMaestroEscala.DataBind();
        // The dropdowns are bound before CargarDatos runs so that their items exist when it
        // selects values. The key is parsed outside any try, so a missing or non-numeric
        // CODANAMNESIS throws out of Page_Load.
        if (sModo == "U")
        {
          sCodAnammesis = Page.Request.Params["CODANAMNESIS"];
          CargarDatos(Decimal.Parse(sCodAnammesis));
        }

      }

    }

    protected override void OnInit(EventArgs e)
    {
      //
      // CODEGEN: Esta llamada es requerida por el diseñador de Web Forms ASP.NET.
      //
      InitializeComponent();
      // InitializeComponent runs before base.OnInit raises Init, so AnamnesisUC_Init is already
      // attached when Init fires.
      base.OnInit(e);
    }

    #region Código generado por el Diseñador de Web Forms

    /// <summary>
    /// Método necesario para admitir el Diseñador. No se puede modificar
    /// el contenido del método con el editor de código.
    /// </summary>
    private void InitializeComponent()
    {
      this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
      this.Load += new System.EventHandler(this.Page_Load);
      this.Init += new System.EventHandler(this.AnamnesisUC_Init);


    }

    #endregion

    #endregion Locales

    #region Métodos
    /// <summary>
    /// Fills the form only if exactly one row matches the key; otherwise it shows the count, for
    /// example "Registros leidos=0" when the key does not exist.
    /// </summary>
    private void CargarDatos(decimal dConsecutivo)
    {

      try
      {

        using (var Anamnesis = new AnamnesisBD(Motor))
        {
          Anamnesis.Seleccionar(dConsecutivo);
          var dt = (AnamnesisDs.Anamnesis_TSSDataTable)Anamnesis.DataSource;
          if (dt.Rows.Count == 1)
          {
            var registro = (AnamnesisDs.Anamnesis_TSSRow)dt.Rows[0];
            txtCodAnamnesis.Text = dConsecutivo.ToString() ?? "";
            txtAnamnesis.Text = registro.Anamnesis.ToString() ?? "";
            // If a stored code is not among the items, FindByValue returns null and IndexOf gives
            // -1, which is then assigned as SelectedIndex.
            ddlCodAnamnesisTipo.SelectedIndex = ddlCodAnamnesisTipo.Items.IndexOf(ddlCodAnamnesisTipo.Items.FindByValue(registro.CodAnamnesisTipo.ToString()));
            ddlCodUnidad.SelectedIndex = ddlCodUnidad.Items.IndexOf(ddlCodUnidad.Items.FindByValue(registro.CodUnidad.ToString()));
            ddlCodMaestroEscala.SelectedIndex = ddlCodMaestroEscala.Items.IndexOf(ddlCodMaestroEscala.Items.FindByValue(registro.CodMaestroEscala.ToString()));

          }

          else
          {
            lblMensajes.Text = "No se puede editar. Registros leidos=" + dt.Rows.Count.ToString();
          }
        }
      }
      catch (Exception ex)
      {
        UtilHG.EventoCatch(ex);
        lblMensajes.Text = ex.Message;
      }

    }

    private void AnamnesisUC_Init(object sender, System.EventArgs e)
    {
      Motor = new Motor((Certificado)Page.Session["Certificado"]);
    }

    //Numeral 5.1 Evento Actualización de un registro
    private void btnAceptar_Click(object sender, System.EventArgs e)
    {
      //Se realizan las validaciones sobre los datos suministrados
      string sValido = "";
      // Only the first failing check sets the message. The dropdown checks test only whether a
      // list has items, not which item is chosen.
      if (txtAnamnesis.Text == "") sValido = "Debe especificar una descripcion";
      else if (ddlCodAnamnesisTipo.Items.Count == 0) sValido = "Debe escoger un Tipo de Anamnesis";
      else if (ddlCodUnidad.Items.Count == 0) sValido = "Debe indicar una Unidad";
      else if (ddlCodMaestroEscala.Items.Count == 0) sValido = "Debe indicar una Escala";





      if (sValido == "") //Se verificó que los datos estén correctos. 
      {

        decimal dConsecutivo;
        dConsecutivo = default;

        try
        {

          using (var Del = new AnamnesisBD(Motor))
          {

            //En el caso de Inserción ejecutar instrucciones para condiciones de Inserción
            if (sModo == "I")
            {


              // The new key comes from the "Anamnesis_TSS" sequence and is converted to decimal
              // through its string form.
              dConsecutivo = Decimal.Parse(Motor.ValorSecuencia("Anamnesis_TSS").ToString());

              Del.Insertar(dConsecutivo, Decimal.Parse(ddlCodAnamnesisTipo.SelectedItem.Value), Decimal.Parse(ddlCodUnidad.SelectedItem.Value), Decimal.Parse(ddlCodMaestroEscala.SelectedItem.Value), txtAnamnesis.Text);

              // Redirects only after Insertar returns; if it throws, the catch shows the message
              // and the user stays on the form.
              RedireccionDesdeCRUD(null, null, "S", null, null);

            }
            //En el caso de Actualización ejecutar instrucciones para condiciones de Actualización
            else if (sModo == "U")
            {

              // The key is read back from txtCodAnamnesis, which CargarDatos filled on the first
              // load and which the TextBox keeps across the postback.
              Del.Actualizar(Decimal.Parse(txtCodAnamnesis.Text), Decimal.Parse(ddlCodAnamnesisTipo.SelectedItem.Value), Decimal.Parse(ddlCodUnidad.SelectedItem.Value), Decimal.Parse(ddlCodMaestroEscala.SelectedItem.Value), txtAnamnesis.Text);

              RedireccionDesdeCRUD(null, null, "S", null, null);

            }
            else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";


          }

        }

        catch (System.Exception ex)
        {
          UtilHG.EventoCatch(ex);
          lblMensajes.Text = ex.Message;
        }


      }
      else // Hubo un error en las validaciones. Volver a la misma página y mostrar el mensaje de error.
      {
        lblMensajes.Text = sValido;
      }
    }

    #endregion Métodos
    public override void Configuracion()
    {
      ConfigurarBotones(true, true, true, true);
    }
    /// <summary>
    /// Ignores ParametrosReservados and takes the key from the request parameters instead. It does
    /// nothing when the key is blank and redirects, passing "D", only after Borrar succeeds.
    /// </summary>
    public override void Eliminar(Dictionary<string, string> ParametrosReservados)
    {
      try
      {
        if (!string.IsNullOrWhiteSpace(Page.Request.Params["CODANAMNESIS"]))
        {


          using (var oBD = new AnamnesisBD(Motor))
          {
            oBD.Borrar(Decimal.Parse(Page.Request.Params["CODANAMNESIS"]));

            RedireccionDesdeCRUD(null, null, "S", "D", null);
          }
        }
      }
      catch (Exception ex)
      {
        UtilHG.EventoCatch(ex);
        lblMensajes.Text = ex.Message;
      }
    }
  }
}
