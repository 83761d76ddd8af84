/*
 * Edits one incapacity novelty for an employee's vinculación. Page_Load builds the form and binds
 * the administrative-act list on the first request; in update mode it also fills the fields from
 * the stored row. btnAceptar_Click validates the fields, then inserts or updates through
 * NovIncapacidadPrc inside a transaction and redirects. All database work goes through the Motor
 * that the Init handler creates from the session certificate, so Init must run before any other
 * handler. The mode comes from the Modo request parameter on every load, 'I' for insert and 'U'
 * for update, and when configuration 1052 is not 'S' every input is disabled.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;

namespace EvbeLio.CL.Web
{
/// <summary>
/// Overrides Configuracion and Eliminar from IUserControl and uses the base members
/// ConfigurarBotones and RedireccionDesdeCRUD.
/// </summary>
public class NovIncapacidadUC : EVROLIN.HG.Web.IUserControl
{
#region atributos y propiedades

protected TextBox txtSecuencia;
protected TextBox txtFechaIni;
protected TextBox txtNumeroDias;
protected TextBox txtFechaLiquidacion;
protected TextBox txtFechaInsercion;
protected Button btnAceptar;
protected TextBox txtConcepto;
protected Button btnCodConcepto;
protected TextBox txtCodConcepto;
protected TextBox txtActoAdministrativoNumero;
protected TextBox txtActoAdministrativoFecha;
protected DropDownList ddlCodActoAdministrativo;
protected Label lblMensajes;
/// <summary>
/// An instance field, so it is not kept between requests. Page_Load rereads it on every load, which
/// runs before the click handler that tests it.
/// </summary>
string sModo;
protected CheckBox chkNoConfirmado;
protected TextBox txtEstado;
protected Button BtnTipoDiagnostico;
protected TextBox txtTipoDiagnostico;
protected TextBox txtCodTipoDiagnostico;
protected TextBox txtCodEmpleado;
protected Button btnCodEmpleado;
protected DropDownList ddlVinculacion;
/// <summary>
/// These hidden fields keep the loaded row's keys across postbacks so Eliminar can read them; they
/// are filled only in update mode on the first request.
/// </summary>
protected HiddenField hdNumVinculacion;
protected HiddenField hdSecuencia;
protected HiddenField hdCodConcepto;
protected HiddenField hdEstado;

#endregion

#region eventos

/// <summary>Inicializacion</summary>
/// <remarks>Revisado</remarks>
protected override void OnInit(EventArgs e)
{
InitializeComponent();
base.OnInit(e);
}

/// <summary>Iniciliazacion</summary>
/// <remarks>Revisado</remarks>
private void InitializeComponent()
{
this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
this.txtCodConcepto.TextChanged += new System.EventHandler(this.txtCodConcepto_TextChanged);
this.txtCodTipoDiagnostico.TextChanged += new System.EventHandler(this.txtCodTipoDiagnostico_TextChanged);
this.btnAceptar.Click +=new System.EventHandler(btnAceptar_Click);
this.Load += new System.EventHandler(this.Page_Load);
this.Init += new System.EventHandler(this.NovIncapacidadUC_Init);

}

/// <summary>Eventos Clic de los botones:Aceptar</summary>
/// <param name="sender">Contenido de la Secuencia</param>
/// <param name="e"> evento Clic del boton Aceptar</param>
private void btnAceptar_Click(object sender, EventArgs e)
{
// Empty means every check passed; a failing check stores its message here instead of throwing.
string sError = "";
// The optional administrative-act values default to DBNull.Value, so a blank field reaches the
// insert or update as a database null.
object objActoAdministrativo = DBNull.Value;
object objActoAdministrativoFecha = DBNull.Value;
object objActoAdministrativoNumero = DBNull.Value;

try
{
// Within this else-if chain only the first failure is kept; for example, a non-numeric employee
// code skips the start-date and days checks.
if (!Validar.EsNumero(txtCodEmpleado.Text)
|| ddlVinculacion.SelectedItem == null)                                             sError = "El codigo del empleado o vinculacion no es válido";
else if (txtCodConcepto.Text == "")                                                 sError = "El Código del Concepto no es válido";
else if (!Validar.EsFecha(txtFechaIni.Text))                                        sError = "La Fecha de Inicio no es válida";
else if (!Validar.EsNumero(txtNumeroDias.Text))                                     sError = "El Número de Días no es válido";
// This plain if starts a second chain, so a failure found here replaces any message set above.
// With both an empty concept code and an empty diagnosis description, the diagnosis message is
// shown. txtTipoDiagnostico holds the description filled by ValidaTipoDiagnostico, so it is empty
// when the code was not found.
if (txtTipoDiagnostico.Text == "")                                                  sError = "El Tipo de Diagnóstico no es válido";
else if (!Validar.EsFechaBlanco(txtActoAdministrativoFecha.Text))                   sError = "La Fecha del Acto Administrativo no es válida";
else if (!Validar.EsFecha(txtFechaLiquidacion.Text))                                sError = "La Fecha de Liquidacion no es valida";
 else if (Validar.EsFecha(txtFechaIni.Text) && Validar.EsFecha(txtFechaLiquidacion.Text))
            {
                // This is reached only when both dates parse. A start on the 10th and a settlement
                // on the 1st of the same month gives the error; equal dates pass.
                if (DateTime.Parse(txtFechaIni.Text) >DateTime.Parse(txtFechaLiquidacion.Text))
                    sError = "La Fecha de Inicio no puede ser mayor a la Fecha Liquidacion";
            }

if (sError == "")
{
// An empty value means no act was chosen and leaves DBNull; any other value must parse as decimal.
if (ddlCodActoAdministrativo.SelectedItem.Value != "")
objActoAdministrativo = decimal.Parse(ddlCodActoAdministrativo.SelectedItem.Value);
if (txtActoAdministrativoFecha.Text !="" )
objActoAdministrativoFecha = Fecha.ParseFecha(txtActoAdministrativoFecha.Text);
if(txtActoAdministrativoNumero.Text!="" )
objActoAdministrativoNumero = txtActoAdministrativoNumero.Text;
// Each branch opens a transaction right before its write and commits before redirecting; if the
// write throws, the catch blocks roll back.
using (NovIncapacidadPrc oNovIncapacidad = new NovIncapacidadPrc(Motor))
{
if (sModo =="I")
{
Motor.BeginTransaction();
        // The insert passes no secuencia, unlike the update below. Status is sent as 'N' when the
        // not-confirmed box is ticked and as 'R' otherwise.
        oNovIncapacidad.Insertar(decimal.Parse(ddlVinculacion.SelectedValue),
                                 txtCodConcepto.Text,
                                 Fecha.ParseFecha(txtFechaIni.Text),
                                 txtCodTipoDiagnostico.Text,
                                 decimal.Parse(txtNumeroDias.Text),
                                 (chkNoConfirmado.Checked ? "N" : "R"),
                                 objActoAdministrativo,
                                 objActoAdministrativoFecha,
                                 objActoAdministrativoNumero,
                                 Fecha.ParseFecha(txtFechaLiquidacion.Text));
Motor.CommitTransaction();
RedireccionDesdeCRUD(null, null, "S", null, null);
 
}
 
else if (sModo =="U")
{
Motor.BeginTransaction();
                // The update identifies the row by vinculación plus the secuencia in txtSecuencia,
                // which CargarDatos filled from the stored row.
                oNovIncapacidad.Actualizar(decimal.Parse(ddlVinculacion.SelectedValue),
                                       decimal.Parse(txtSecuencia.Text), 
                                       txtCodConcepto.Text,
                                       Fecha.ParseFecha(txtFechaIni.Text),
                                       txtCodTipoDiagnostico.Text,
                                       decimal.Parse(txtNumeroDias.Text),
                                       (chkNoConfirmado.Checked ? "N" : "R"),
                                       objActoAdministrativo,
                                       objActoAdministrativoFecha,
                                       objActoAdministrativoNumero,
                                       Fecha.ParseFecha(txtFechaLiquidacion.Text));
Motor.CommitTransaction();

RedireccionDesdeCRUD(null, null, "S", null, null);
}
 
else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
}
}
else lblMensajes.Text = sError;

}
catch (ApplicationException ex)
{
// Rolls back the open transaction and shows the text EventoCatch builds from the exception, module
// 'CL' and this control's name.
Motor.RollbackTransaction();
lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovIncapacidadUC");
}
catch (Exception ex)
{
Motor.RollbackTransaction();
lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovIncapacidadUC");
}
}

/// <summary>Eventos Cambios en el texto: Codigo Concepto</summary>
/// <param name="sender">Contenido del codigo del concepto</param>
/// <param name="e"> evento al cambiar en el texto: Codigo Concepto</param>
private void txtCodConcepto_TextChanged(object sender, EventArgs e)
{
ValidaConcepto();
}

/// <summary>Valida Concepto </summary>
/// <remarks>Revisado</remarks>
private void ValidaConcepto()
{
string sRetorno =                  "";
string sError =                    "";
string sConceptoDet =              "";
// The description is cleared first so a failed lookup leaves no stale text.
txtConcepto.Text =                 "";
using (NovIncapacidadBD oNovIncapacidad = new NovIncapacidadBD(Motor))
{
if (txtCodConcepto.Text != "")
{
sRetorno =                         txtCodConcepto.Text;
// The code box is rewritten in upper case (for example 'abc' becomes 'ABC'), and that same
// upper-case value is looked up.
txtCodConcepto.Text =              sRetorno.ToUpper();
sConceptoDet =                     oNovIncapacidad.ValidaConceptoNovIncapacidad(sRetorno.ToUpper());
txtConcepto.Text =                 sConceptoDet;
}
}
// The label is always cleared and then rewritten, so any message shown before this validator runs
// is lost.
lblMensajes.Text =                 "";
if (txtCodConcepto.Text =="") sError = "El Código del Concepto no es válido";
if (sError == "" && txtCodConcepto.Text != "")
{
// An empty description from the lookup is read as not found or not active.
if (sConceptoDet =="")
sError = "El Concepto no existe o no es un Concepto Activo";

}
lblMensajes.Text =                 sError;
}

/// <summary>Eventos Cambios en el texto: Codigo de Tipo de Diagnostico</summary>
/// <param name="sender">Contenido del codigo de tipo de difnostico.</param>
/// <param name="e"> evento al cambiar en el texto: Codigo de Tipo de Diagnostico</param>
private void txtCodTipoDiagnostico_TextChanged(object sender, EventArgs e)
{
ValidaTipoDiagnostico();
}

/// <summary>Valida Tipo de Diagnostico </summary>
/// <remarks>Revisado</remarks>
private void ValidaTipoDiagnostico()
{
string sError =                 "";
string sTipoDiagnostico =       "";
txtTipoDiagnostico.Text =       "";
using (NovIncapacidadBD oNovIncapacidad = new NovIncapacidadBD(Motor))
{
if (txtCodTipoDiagnostico.Text != "")
{
// Unlike the concept check, the diagnosis code is passed as typed, without upper-casing.
sTipoDiagnostico =             oNovIncapacidad.ValidaTipoDiagnostico(txtCodTipoDiagnostico.Text);
txtTipoDiagnostico.Text =      sTipoDiagnostico;
}
}
// As in ValidaConcepto, the label is cleared and rewritten with this check's result only.
lblMensajes.Text =             "";
if (txtCodTipoDiagnostico.Text == "") sError = "El Código tipo de diagnostico no es válido";
if (sError == "" && txtCodTipoDiagnostico.Text != "")
{
if (sTipoDiagnostico ==        "")
sError = "El codigo de tipo de diagnostico no es valido";
}
lblMensajes.Text =             sError;
}

/// <summary>Eventos Cambios en el texto: Codigo del Empleado </summary>
/// <param name="sender">Codigo del empleado</param>
/// <param name="e"> evento al cambiar en el txto: Codigo del Empleado</param>
private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
{

CargarVinculaciones();
}

/// <summary>Carga los datos del codigo del empleado en la vinculacion. </summary>
private void CargarVinculaciones()
{
// Only a numeric code reloads the list; a non-numeric one leaves the previous items in place.
if (Validar.EsNumero(txtCodEmpleado.Text))
{
VinculacionesLsSel2 loVinculaciones = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text ) );
loVinculaciones.CargarDatos();
ddlVinculacion.DataSource = loVinculaciones.DataSource;
ddlVinculacion.DataTextField = loVinculaciones.DataTextField;
ddlVinculacion.DataValueField = loVinculaciones.DataValueField;
// Rebinding replaces all items, so an earlier selection is not kept.
ddlVinculacion.DataBind();
}
}

/// <summary>Subrutina publica que "Cargar datos en Combo"</summary>
/// <remarks>Revisado - 01.</remarks>
/// <param name="NumVinculacion">Capturar el numeo de vinculacion</param>
/// <param name="Secuencia">Se captura la secuencia</param>
public void CargarDatos(Decimal NumVinculacion, Decimal Secuencia)
{
try
{
using (NovIncapacidadBD oNovIncapacidad = new NovIncapacidadBD(Motor))
{
oNovIncapacidad.Seleccionar(NumVinculacion, Secuencia);

NovIncapacidadDs.NovIncapacidad_TCLDataTable ldtbNovIncapacidad = (NovIncapacidadDs.NovIncapacidad_TCLDataTable)oNovIncapacidad.DataSource;

// Exactly one row is expected; zero rows or several leave the form empty and report the count
// read.
if (ldtbNovIncapacidad.Rows.Count == 1)
{
NovIncapacidadDs.NovIncapacidad_TCLRow oNovIncapacidadRow = (NovIncapacidadDs.NovIncapacidad_TCLRow)ldtbNovIncapacidad.Rows[0];
using (UtilHGBD oUtilHGBD = new UtilHGBD(Motor))
{
// The employee code is derived from the vinculación first because CargarVinculaciones needs it to
// rebuild the list before the stored vinculación can be selected.
txtCodEmpleado.Text = oUtilHGBD.CodEmpleado(NumVinculacion);
}
CargarVinculaciones();
ddlVinculacion.SelectedValue = NumVinculacion.ToString();
// Employee and vinculación are locked, since the update identifies the row by them.
txtCodEmpleado.ReadOnly = true;
ddlVinculacion.Enabled = false;
btnCodEmpleado.Enabled = false;
txtSecuencia.Text = oNovIncapacidadRow.Secuencia.ToString();
txtCodConcepto.Text = oNovIncapacidadRow.CodConcepto;
// ValidaConcepto then recomputes the description and clears lblMensajes, so any message must be
// set after this call, as the historic notice below is.
txtConcepto.Text = oNovIncapacidad.ValidaConceptoNovIncapacidad(txtCodConcepto.Text);
ValidaConcepto();
txtFechaIni.Text = oNovIncapacidadRow.FechaIni.ToShortDateString();
txtNumeroDias.Text = oNovIncapacidadRow.NumeroDias.ToString();
txtEstado.Text = oNovIncapacidadRow.Estado;
// Status 'N' ticks the not-confirmed box. Any other status locks the box, so a saved novelty
// cannot be set back to 'N' from this form.
if (oNovIncapacidadRow.Estado == "N")
chkNoConfirmado.Checked = true;
else
chkNoConfirmado.Enabled = false;
// Status 'H' disables Aceptar, so the row can be viewed but not saved.
if (oNovIncapacidadRow.Estado == "H")
{
btnAceptar.Enabled = false;
lblMensajes.Text = "Esta Incapcacidad ya es Historica, no se puede editar";
}
txtCodTipoDiagnostico.Text = oNovIncapacidadRow.CodDiagnosticoTipo.ToString();
txtTipoDiagnostico.Text = oNovIncapacidad.ValidaTipoDiagnostico(oNovIncapacidadRow.CodDiagnosticoTipo.ToString());
// Selects the stored act by value in the list that Page_Load binds before calling this method.
if (!oNovIncapacidadRow.IsCodActoAdministrativoNull())
       ddlCodActoAdministrativo.SelectedIndex = ddlCodActoAdministrativo.Items.IndexOf(ddlCodActoAdministrativo.Items.FindByValue(oNovIncapacidadRow.CodActoAdministrativo.ToString()));
// Optional columns are checked for null first, since reading a null column of a typed row throws.
if (!oNovIncapacidadRow.IsActoAdministrativoFechaNull())
txtActoAdministrativoFecha.Text = oNovIncapacidadRow.ActoAdministrativoFecha.ToShortDateString();

if (!oNovIncapacidadRow.IsActoAdministrativoNumeroNull())
txtActoAdministrativoNumero.Text = oNovIncapacidadRow.ActoAdministrativoNumero;
if (!oNovIncapacidadRow.IsFechaLiquidacionNull())
txtFechaLiquidacion.Text = oNovIncapacidadRow.FechaLiquidacion.ToShortDateString();
txtFechaInsercion.Text = oNovIncapacidadRow.FechaInsercion.ToShortDateString();
}
else
lblMensajes.Text = "No se puede editar. Registros leidos=" + ldtbNovIncapacidad.Rows.Count.ToString();
}
}
catch (ApplicationException ex)
{
// Load errors are only shown on the label; no transaction is open here.
lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovIncapacidadUC");
}
catch (Exception ex)
{
lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovIncapacidadUC");
}
}

/// <summary>Abre la conexion con la BD e inicializa el servidor</summary>
/// <remarks>Revisado</remarks>
private void NovIncapacidadUC_Init(object sender, System.EventArgs e)
{
// Init runs before Load and before the change and click events, so every handler finds this Motor
// ready.
Motor = new Motor((Certificado)Page.Session["Certificado"]);
}

private Motor Motor { get; set; }

/// <summary>Se ejecuta al cargar la pagina . Revisado.</summary>
private void Page_Load(object sender, EventArgs e)
{
      
// Excepcion a la regla de seguridad que se ocurre dentro de los 20 minutos del tiempo
// de vida de la validacion de Token. Como lo que valida es el Request.Form, es necesario
// instanciar cada validacion en el evento Page_Load.
  try
    {
// The anti-forgery token is checked on each postback. A failed check sets the message and
// rethrows, so the rest of the load does not run.
if (IsPostBack)       
      {
          System.Web.Helpers.AntiForgery.Validate();       
       }
        }       
        catch (System.Web.Mvc.HttpAntiForgeryException ex)       
        {               
            this.lblMensajes.Text = this.lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
            throw;       
        }

// Only the value 'S' for configuration 1052 enables the form; any other value goes to the branch
// that disables every input.
if (Motor.LeerConfiguracion(1052, "N") == "S")
{
lblMensajes.Text = "";
sModo = Page.Request.Params["Modo"];

Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
// Client click handlers for the employee, concept and diagnosis search buttons are rebuilt on
// every load with the client IDs of the boxes passed to them.
btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtCodEmpleado.ClientID)); btnCodConcepto.Attributes.Add("onclick", BuscarCLJs.BuscarConceptoNovedadActivaTipoNIl("", txtCodConcepto.ClientID, txtConcepto.ClientID));
BtnTipoDiagnostico.Attributes.Add("onclick", BuscarCLJs.BuscarDiagnosticoTipoIl("", txtCodTipoDiagnostico.ClientID, txtTipoDiagnostico.ClientID));
if (!Page.IsPostBack )
{

// The act list is bound only on the first request, and it must be bound before CargarDatos selects
// the stored act.
ActoAdministrativoLsSel loActoAdministrativo = new ActoAdministrativoLsSel(Motor, false);
loActoAdministrativo.CargarDatos();
ddlCodActoAdministrativo.DataSource = loActoAdministrativo.DataSource;
ddlCodActoAdministrativo.DataTextField = loActoAdministrativo.DataTextField;
ddlCodActoAdministrativo.DataValueField = loActoAdministrativo.DataValueField;
ddlCodActoAdministrativo.DataBind();

if (sModo =="U")
{
// The keys go into hidden fields so that Eliminar, which runs on a later postback, can read them.
hdNumVinculacion.Value = Page.Request.Params["NumVinculacion"];
hdSecuencia.Value = Page.Request.Params["Secuencia"];
hdCodConcepto.Value = Page.Request.Params["CodConcepto"];
hdEstado.Value = Page.Request.Params["Estado"];
                    //Cargar Datos desde el filtro 
                    CargarDatos(Decimal.Parse(Page.Request.Params["NumVinculacion"].ToString()),
                                              decimal.Parse(Page.Request.Params["Secuencia"]));
                        // After loading, a vinculación that is no longer active disables Aceptar,
                        // so the novelty can be viewed but not changed.
                        using (UtilCLBD oUtilHGBD = new UtilCLBD(Motor))
                        {
                            if (Validar.EsNumero(ddlVinculacion.SelectedValue)
                                && !oUtilHGBD.VinculacionActiva(Decimal.Parse(ddlVinculacion.SelectedValue)))
                                btnAceptar.Enabled = false;
                        }

                }
 
}
}
else
{
// With the form disabled, this message is the only thing that explains why nothing can be entered.
lblMensajes.Text = "No es permitido ingresar este tipo de Novedad de Incapacidad por este modulo";
 
                txtCodEmpleado.Enabled =  false;
                btnCodEmpleado.Enabled = false;
                ddlVinculacion.Enabled = false;
                txtConcepto.Enabled = false;
                btnCodConcepto.Enabled = false;
                txtCodConcepto.Enabled = false;
                txtFechaIni.Enabled = false;
                txtNumeroDias.Enabled = false;
                txtCodTipoDiagnostico.Enabled = false;
                BtnTipoDiagnostico.Enabled = false;
                txtTipoDiagnostico.Enabled = false;
                txtActoAdministrativoFecha.Enabled = false;
                txtActoAdministrativoNumero.Enabled = false;
                txtFechaLiquidacion.Enabled = false;
                chkNoConfirmado.Enabled = false;
                btnAceptar.Enabled = false;
                txtFechaInsercion.Enabled = false;
                ddlCodActoAdministrativo.Enabled = false;
}
}
#endregion

#region metodos públicos

/// <summary>Configuracion de los botones del formulario. Revisado. </summary>
public override void Configuracion()
{
ConfigurarBotones(true, true, true, true);
}

/// <summary>Metodo de eliminar cuando se dispara el command.</summary>
public override void Eliminar(Dictionary<string, string> ParametrosReservados)
{
// Keys come from the hidden fields filled in update mode, not from ParametrosReservados. If they
// are empty, Decimal.Parse throws and the catch turns that into a message.
string NumVinculacion = hdNumVinculacion.Value;
string Secuencia = hdSecuencia.Value;
string CodConcepto = hdCodConcepto.Value;
string Estado = hdEstado.Value;

try
{
// A historic ('H') novelty cannot be deleted; any other state is removed and the page redirects
// with the 'D' flag.
if (Estado != "H")
{
using (NovOcasionalBD oNovOcasionalBD = new NovOcasionalBD(Motor))
{

using (NovIncapacidadPrc oNovIncapacidadPrc = new NovIncapacidadPrc(Motor))
{
oNovIncapacidadPrc.Borrar(Decimal.Parse(NumVinculacion), Decimal.Parse(Secuencia));
}
RedireccionDesdeCRUD(null, null, "S", "D", null);
}
}
else
lblMensajes.Text = "No se puede eliminar Incapacidad. Esta se encuentra en estado Historico";
}
catch (ApplicationException ex)
{
lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovIncapacidadFltUC");
}

catch (Exception ex)
{
lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "NovIncapacidadFltUC");
}
}
#endregion
}
}
