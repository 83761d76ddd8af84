/*
 * Code-behind for a filter control over vacations taken: it reads an employee, a vinculación, a
 * state, a type and two dates, and hands the resulting command to the shared grid control
 * FiltroEstandarUC1. OnInit runs InitializeComponent, which builds Motor from the session
 * certificate and wires the events, so every later handler relies on it running first. Searching
 * goes through btnBuscar_Click into CargarDataGrid. The employee code box refills the vinculación
 * list, which CargarDataGrid requires. Grid rows are reformatted as they bind, and Eliminar
 * removes a record and its related data inside one Motor transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EvbeLio.CL.Modelo;

namespace EvbeLio.CL.Web
{
    using HG = EVROLIN.HG; // HG.BD/HG.Web mean EVROLIN.HG: EvbeLio.HG (020, 045) would hide it here
  public class VacacionesTomadas2FltUC : IUserControlFiltro
  {
    protected DropDownList ddlEstado;
    protected TextBox txtFechaLiquidacion;
    protected TextBox txtFechaIni;
    protected LinkButton lkbNuevo;
    protected Label lblMensajes;
    protected Button btnBuscar;
    protected DropDownList ddlTipo;
    protected TextBox txtEmpleado;
    protected DropDownList ddlVinculacion;
    protected Button btnCodEmpleado;
    protected TextBox txtCodEmpleado;
    /// <summary>
    /// Created once per request in InitializeComponent and shared by every handler, so all reads
    /// and the delete transaction use the same connection context.
    /// </summary>
    private EVROLIN.HG.BD.Motor Motor;
    protected FiltroEstandarUC FiltroEstandarUC1;

    private void Page_Load(object sender, EventArgs e)
    {
      // Startup scripts are registered by key, so repeating this on every load still emits each
      // script once per page; the confirm function must be on the page for the inline handler from
      // ConfimarEliminarVacacionesIl to work.
      Page.RegisterStartupScript("ConfirmarEliminarVacaciones", ConfirmarEliminarVacaciones());
      Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
      btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

      EVROLIN.HG.BD.UtilHGBD utilHGBD = new EVROLIN.HG.BD.UtilHGBD(Motor);
      // Replaces only the caption of the second item, leaving its value untouched, so the value
      // compared in CargarDataGrid is unaffected; the list needs at least two items or this
      // indexer throws.
      ddlTipo.Items[1].Text = utilHGBD.ObtenerEtiqueta("CLDropdownlistTipo");
    }

    public static string ConfirmarEliminarVacaciones()
    {
      // The function body is wrapped between the shared script header and footer, so the caller
      // gets a complete block ready to register.
      string Resultado = HG.Web.Scripts.Encabezado();
      Resultado += @"function ConfirmarEliminarVacaciones()
{
  if (confirm('¿Desea eliminar el registro? tenga presente que esta acción también elimina la liquidación de la vinculación dada')==true)
    return (true);
  else
    return (false);
}
";
      Resultado += HG.Web.Scripts.Pie();
      return Resultado;
    }

    public static string ConfimarEliminarVacacionesIl()
    {
      // Returning the confirm result from the click handler cancels the postback when the user
      // declines, because the handler then returns false.
      return "javascript:return ConfirmarEliminarVacaciones();";
    }

    protected override void OnInit(EventArgs e)
    {
      // Must run before base.OnInit so Motor exists and the handlers, including Page_Load, are
      // attached before the control's load phase.
      InitializeComponent();
      base.OnInit(e);
    }

    private void InitializeComponent()
    {
      this.Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);

      this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
      this.lkbNuevo.Click += new EventHandler(lkbNuevo_Click);
      this.btnBuscar.Click += new EventHandler(btnBuscar_Click);
      this.Load += new EventHandler(Page_Load);

      this.FiltroEstandarUC1.Filtro_RowDataBound += new Action<object, GridViewRowEventArgs>(FiltroEstandarUC_Filtro_RowDataBound);
    }

    public void CargarDataGrid()
    {
      using (VacacionesTomadas2Prc vacacionesTomadas2Prc = new VacacionesTomadas2Prc(Motor))
      {
        // A typed employee code with an empty vinculación list means the lookup in
        // txtCodEmpleado_TextChanged found nothing or failed. The search is refused rather than
        // run without a vinculación.
        if ((!String.IsNullOrWhiteSpace(txtCodEmpleado.Text)) && (String.IsNullOrWhiteSpace(ddlVinculacion.SelectedValue)))
          throw new ApplicationException("El Empleado no existe o no tiene Vinculaciones ingresadas");

        IDbCommand dbCommand;
        dbCommand = vacacionesTomadas2Prc.CargarFiltro(ddlVinculacion.SelectedValue, ddlEstado.SelectedValue == "(todos)" ? "" : ddlEstado.SelectedValue, txtFechaLiquidacion.Text, txtFechaIni.Text, ddlTipo.SelectedValue == "(todos)" ? "" : ddlTipo.SelectedValue);
        // The grid control executes and binds the command; this processing object is disposed as
        // soon as the using block ends.
        FiltroEstandarUC1.CargarDatosCommand(dbCommand);
      }
    }

    private void btnBuscar_Click(object sender, EventArgs e)
    {
      lblMensajes.Text = "";
      try
      {
        // Blank dates are allowed and skip validation; only non-blank text must parse as a date,
        // and both fields report the same message.
        if (!String.IsNullOrWhiteSpace(txtFechaIni.Text))
          if (!Validar.EsFecha(txtFechaIni.Text))
            throw new ApplicationException("La Fecha no es válida");

        if (!String.IsNullOrWhiteSpace(txtFechaLiquidacion.Text))
          if (!Validar.EsFecha(txtFechaLiquidacion.Text))
            throw new ApplicationException("La Fecha no es válida");

        CargarDataGrid();

      }
      catch (ApplicationException AEx)
      {
        // Both catch branches turn the exception into a message in lblMensajes instead of letting
        // it reach the page.
        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, AEx, "CL", "VacacionesTomadas2FltUC");
      }
      catch (Exception ex)
      {
        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesTomadas2FltUC");
      }
    }

    private void lkbNuevo_Click(object sender, EventArgs e)
    {
      // The insert-mode Navegar object is stored in session before the redirect, because the
      // redirect ends this request.
      Session["Navegar"] = new Navegar(enumModoNavegar.Insertar);
      Response.Redirect(@"Default.aspx?IdMenu=CLNVVC2&IdControl=CL/VacacionesTomadas2UC&Modo=I");
    }

    private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
    {
      try
      {
        // Clearing first means a blank or rejected code leaves no vinculación selected. For
        // example, code "abc" fails EsNumero, the list stays empty, and a later search with "abc"
        // is stopped by the check in CargarDataGrid.
        ddlVinculacion.Items.Clear();

        if (txtCodEmpleado.Text != "")
        {
          if (!Validar.EsNumero(txtCodEmpleado.Text))
            throw new ApplicationException("El número de Empleado no es válido");

          // Int64.Parse is reached only after EsNumero accepted the text.
          EvbeLio.CL.BD.VinculacionesLsSel2 vinculaciones = new EvbeLio.CL.BD.VinculacionesLsSel2(Motor, false, Int64.Parse(txtCodEmpleado.Text));
          vinculaciones.CargarDatos();
          ddlVinculacion.DataSource = vinculaciones.DataSource;
          ddlVinculacion.DataTextField = vinculaciones.DataTextField;
          ddlVinculacion.DataValueField = vinculaciones.DataValueField;
          ddlVinculacion.DataBind();

          // A bound DropDownList selects its first item, so an empty SelectedValue here means no
          // rows came back for this employee.
          if (ddlVinculacion.SelectedValue == "")
            throw new ApplicationException("El Empleado no existe o no tiene Vinculaciones ingresadas");
        }
      }
      catch (ApplicationException AEx)
      {
        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, AEx, "CL", "VacacionesTomadas2FltUC");
      }
      catch (Exception ex)
      {
        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesTomadas2FltUC");
      }
    }

    private void FiltroEstandarUC_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
    {
      // Header, footer and pager rows are skipped; only data rows carry the date cells.
      if (e.Row.RowType == DataControlRowType.DataRow)
      {
        // The four date columns come from the reserved-field lookup, while the two period columns
        // come from the ordinary field lookup; the period cells are overwritten in place.
        int indexCampoFechaIniDerecho = FiltroEstandarUC1.ObtenerPosicionCamposReservados("FECHAINIDERECHO");
        int indexCampoFechaFinDerecho = FiltroEstandarUC1.ObtenerPosicionCamposReservados("FECHAFINDERECHO");
        int indexCampoFechaIniDisfrute = FiltroEstandarUC1.ObtenerPosicionCamposReservados("FECHAINIDISFRUTE");
        int indexCampoFechaFinDisfrute = FiltroEstandarUC1.ObtenerPosicionCamposReservados("FECHAFINDISFRUTE");
        int indexCampoPeriodoCausado = FiltroEstandarUC1.ObtenerPosicionCampo("PERIODOCAUSADO");
        int indexCampoPeriodoDisfrute = FiltroEstandarUC1.ObtenerPosicionCampo("PERIODODISFRUTE");

        // An empty cell may come as empty text or as "&nbsp;", so both are excluded before
        // parsing. Both dates must be present, and the result reads "<start> Hasta <end>" in the
        // Session["Formato"] pattern.
        if ((e.Row.Cells[indexCampoFechaIniDisfrute].Text != null) && (!e.Row.Cells[indexCampoFechaIniDisfrute].Text.Equals(String.Empty, StringComparison.OrdinalIgnoreCase)) && (!e.Row.Cells[indexCampoFechaIniDisfrute].Text.Equals(@"&nbsp;")) && (e.Row.Cells[indexCampoFechaFinDisfrute].Text != null) && (!e.Row.Cells[indexCampoFechaFinDisfrute].Text.Equals(String.Empty, StringComparison.OrdinalIgnoreCase)) && (!e.Row.Cells[indexCampoFechaFinDisfrute].Text.Equals(@"&nbsp;")))
          e.Row.Cells[indexCampoPeriodoDisfrute].Text = DateTime.Parse(e.Row.Cells[indexCampoFechaIniDisfrute].Text).ToString(Session["Formato"].ToString()) + " Hasta " + DateTime.Parse(e.Row.Cells[indexCampoFechaFinDisfrute].Text).ToString(Session["Formato"].ToString());

        // The same presence check as above, for the FECHAINIDERECHO/FECHAFINDERECHO pair, which
        // fills PERIODOCAUSADO.
        if ((e.Row.Cells[indexCampoFechaIniDerecho].Text != null) && (!e.Row.Cells[indexCampoFechaIniDerecho].Text.Equals(String.Empty, StringComparison.OrdinalIgnoreCase)) && (!e.Row.Cells[indexCampoFechaIniDerecho].Text.Equals(@"&nbsp;")) && (e.Row.Cells[indexCampoFechaFinDerecho].Text != null) && (!e.Row.Cells[indexCampoFechaFinDerecho].Text.Equals(String.Empty, StringComparison.OrdinalIgnoreCase)) && (!e.Row.Cells[indexCampoFechaFinDerecho].Text.Equals(@"&nbsp;")))
          e.Row.Cells[indexCampoPeriodoCausado].Text = (DateTime.Parse(e.Row.Cells[indexCampoFechaIniDerecho].Text).ToString(Session["Formato"].ToString()) + " Hasta " + (DateTime.Parse(e.Row.Cells[indexCampoFechaFinDerecho].Text)).ToString(Session["Formato"].ToString()));
      }
    }

    public override void Configuracion()
    {
      ConfigurarBotones(false, true, true);
    }

    public override void Eliminar(Dictionary<string, string> ParametrosReservados)
    {
      lblMensajes.Text = "";

      // These lookups sit outside the try, so a missing key throws KeyNotFoundException to the
      // caller without a message, rollback or ValidarEliminar change.
      String numVinculacion = ParametrosReservados["NUMVINCULACION"];
      String proceso = ParametrosReservados["PROCESO"];
      String fechaIni = ParametrosReservados["FECHAINI"];
      String fechaLiquidacion = ParametrosReservados["FECHALIQUIDACION"];     

      try
      {
        // Every delete below runs in this transaction, so either all of them commit at the end or,
        // on any exception, the catch blocks roll them all back.
        Motor.BeginTransaction();

        // Configuration 6020 enables the history step only when its value is exactly "S"; the
        // default "N" skips it.
        bool novedadHistoria = Motor.LeerConfiguracion(6020, "N").Equals("S");
        if (novedadHistoria)
        {
          using (EvbeLio.EO.Proceso.OcurrenciaHistoriaPrc ocurrenciaHistoriaPrc = new EvbeLio.EO.Proceso.OcurrenciaHistoriaPrc(Motor))
          {
            ocurrenciaHistoriaPrc.GestionarEliminar(decimal.Parse(numVinculacion), decimal.Parse(proceso));
          }
        }

        //Se verifica si se utiliza la facultad de gestionar varias vacaciones
        bool facultadGestionarVariasVacaciones = (Motor.LeerConfiguracion(6420, "N").Equals("S"));
        // With configuration 6420 off, a pending liquidation blocks the delete before anything is
        // removed from the vacations data.
        if (!facultadGestionarVariasVacaciones)
        {
          //funcionalidad actual
          using (VacacionesTomadas2Prc vacacionesTomadas2Prc = new VacacionesTomadas2Prc(Motor))
          {
            if (vacacionesTomadas2Prc.ExisteLiquidacion(decimal.Parse(numVinculacion)))
              throw new ApplicationException("Las vacaciones se encuentran en proceso de  reliquidacion no es posible borrar el registro.");

            vacacionesTomadas2Prc.BorrarVacacionesTomadas(decimal.Parse(numVinculacion), Decimal.Parse(proceso), false);
          }
        }
        else
        {
          //funcionalidad vacaciones colectivas
          using (VacacionesColectivasPrc vacacionesColectivasPrc=new VacacionesColectivasPrc(Motor))
          {
            // A false result from the collective delete falls back to the standard path, including
            // the liquidation check, so a record is still removed the usual way.
            bool borrarColectivas=vacacionesColectivasPrc.Borrar(decimal.Parse(numVinculacion), decimal.Parse(proceso));
            if (!borrarColectivas)
            {
              using (VacacionesTomadas2Prc vacacionesTomadas2Prc = new VacacionesTomadas2Prc(Motor))
              {
                if (vacacionesTomadas2Prc.ExisteLiquidacion(decimal.Parse(numVinculacion)))
                  throw new ApplicationException("Las vacaciones se encuentran en proceso de  reliquidacion no es posible borrar el registro.");

                vacacionesTomadas2Prc.BorrarVacacionesTomadas(decimal.Parse(numVinculacion), Decimal.Parse(proceso), false);
              }
            }

          }
        }


        using (NovOcasionalBD novOcasionalBD = new NovOcasionalBD(Motor))
        {
          // Cleanup of the novedad runs only when both dates came with the row; otherwise it is
          // skipped silently.
          if (!String.IsNullOrWhiteSpace(fechaLiquidacion) && !String.IsNullOrWhiteSpace(fechaIni))
          {
            decimal existNovOcasional = novOcasionalBD.Seleccionar(decimal.Parse(numVinculacion), Convert.ToDateTime(fechaIni), Convert.ToDateTime(fechaLiquidacion), 3);
            // Seleccionar returns a decimal, and only a positive result leads to deleting the
            // matching novedad keyed by vinculación and both dates.
            if (existNovOcasional > 0)
            {
              NovReliquidacion_MCL novOcasionalModelo = new NovReliquidacion_MCL();

              novOcasionalModelo.NUMVINCULACION = decimal.Parse(numVinculacion);
              novOcasionalModelo.FECHAINI = Convert.ToDateTime(fechaIni);
              novOcasionalModelo.FECHALIQUIDACION = Convert.ToDateTime(fechaLiquidacion);
              novOcasionalBD.borarrNovReliquidacion(novOcasionalModelo);
            }
          }
        }

        Motor.CommitTransaction();
      }
      catch (ApplicationException AEx)
      {
        // The rollback is guarded because the exception may come before BeginTransaction or after
        // the transaction has already ended.
        if (Motor.TransaccionActiva)
          Motor.RollbackTransaction();

        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, AEx, "CL", "VacacionesTomadas2FltUC");
        // Setting ValidarEliminar to false tells the grid control the delete failed, and the
        // message stays in lblMensajes.
        FiltroEstandarUC1.ValidarEliminar = false;
      }
      catch (Exception ex)
      {
        if (Motor.TransaccionActiva)
          Motor.RollbackTransaction();

        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesTomadas2FltUC");
        FiltroEstandarUC1.ValidarEliminar = false;
      }
    }

    public override void Exportar()
    {
      // Export is left entirely to the grid control, which holds the last loaded data.
      FiltroEstandarUC1.Exportar();
    }
  }
}
