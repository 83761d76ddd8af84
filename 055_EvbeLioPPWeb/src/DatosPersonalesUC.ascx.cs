/*
 * Shows a read-only profile of one employee in a user control. On the first load it reads the
 * employee code, vinculación and vinculación detail from the request, then fills the text boxes,
 * the funds and tax grids, the photo and the retention values, and binds the administrative
 * novedades grid. Two optional sections, the novedades history and the locations, are shown and
 * loaded only when configuration keys 9119 and 9120 read "S". Later postbacks come from the
 * vinculación list, the filter button and the export button. Those handlers rebind the novedades
 * grid or stream an Excel file built from every novedad of the employee. All database access goes
 * through the Motor that Page_Init builds from the session certificate.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EvbeLio.PP.BD;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Data;
using System.Linq;
using EvbeLio.PP.BD;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using ClosedXML.Excel;
using System.IO;
using System.Web;
using EVROLIN.HG.Comun;
using UtilHGPrc = EVROLIN.HG.Proceso.UtilHGPrc;

namespace EvbeLio.PP.Web
{
    public partial class DatosPersonalesUC : EVROLIN.HG.Web.IUserControl
    {
        #region Propiedades

        /// <summary>
        /// Built in Page_Init from the "Certificado" session object, before Page_Load reads
        /// configuration. Every data class in this control receives it.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;
        /// <summary>
        /// Filled only in Page_Load on the first request. A new control instance is created on each
        /// postback, so during postbacks these three fields hold 0. The postback handlers therefore
        /// read ddlVinculacion.SelectedValue or Request.Params instead.
        /// </summary>
        private decimal sNumVinculacion = 0;
        private decimal sVinculacionDet = 0;
        private decimal sCodEmpleado = 0;

        #endregion Propiedades

        #region Métodos Base

        /// <summary>
        /// Evento load donde se cargan los datos de la consulta
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            // Lógica de AntiForgeryToken
            try
            {
                // The anti-forgery token is checked on every postback, before any handler runs. A
                // first GET is not checked.
                if (IsPostBack)
                {
                    // A failed check throws HttpAntiForgeryException. The catch rethrows it, so
                    // the request stops with that exception and nothing below runs.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // Rethrowing with a bare throw keeps the original stack trace.
                throw;
            }
            
            // Verificar si es la primera vez que se carga la página y obtener el codigo del empleado
            if (!Page.IsPostBack)
            {
                // The same two configuration keys are read again in CargarDatosGenerales. That way
                // a hidden section is never loaded. "N" is the default when a key has no value.
                liNovedadesAdmin.Visible = Motor.LeerConfiguracion(9119, "N") == "S";
                liUbicaciones.Visible = Motor.LeerConfiguracion(9120, "N") == "S";
                // All three query values must be present, or nothing is loaded and the fields stay
                // empty. Each one must be numeric, because decimal.Parse throws on text such as
                // "abc" and there is no catch here.
                if (Page.Request.Params["CodEmpleado"] != null && Page.Request.Params["NumVinculacion"] != null && Page.Request.Params["VinculacionDet"] != null)
                {
                    sCodEmpleado = decimal.Parse(Page.Request.Params["CodEmpleado"]);
                    sNumVinculacion = decimal.Parse(Page.Request.Params["NumVinculacion"]);
                    sVinculacionDet = decimal.Parse(Page.Request.Params["VinculacionDet"]);
                    // The fields must be set before this call, because CargarDatosGenerales and
                    // the methods it calls read the fields, not their argument.
                    CargarDatosGenerales(sCodEmpleado);
                    // Binds the novedades of the requested vinculación without any date filter.
                    CargarNovedades(sNumVinculacion.ToString());
                }
            }


        }
        /// <summary>
        /// Evento inicial donde se crea el motor de datos
        /// </summary>
        private void Page_Init(object sender, EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        #endregion Métodos Base

        #region Métodos Generales

        /// <summary>
        /// Metodo donde se cargan los datos del empleado
        /// </summary>
        /// <param name="CodEmpleado">decimal: Código del Empleado</param>
        private void CargarDatosGenerales(decimal CodEmpleado)
        {
            // The data object is disposed at the end of this block. CargarFondos and
            // CargarInformacionTributaria open their own instances.
            using (EmpleadoBD oEmpleado = new EmpleadoBD(Motor))
            {
                // All three keys come from the fields, not from the CodEmpleado parameter.
                oEmpleado.SeleccionarDatosEmpleado(sCodEmpleado.ToString(), sNumVinculacion.ToString() , sVinculacionDet.ToString());
                // Every read below uses Rows[0], so the query must return at least one row; an
                // empty table throws IndexOutOfRangeException.
                DataTable datos = oEmpleado.Datos;

                // The four name parts are joined with single spaces, with no null check. A missing
                // second name leaves a double space, for example "ANA", "", "PEREZ", "GOMEZ"
                // becomes "ANA  PEREZ GOMEZ".
                txtNombre.Text = datos.Rows[0]["NOMBRE1"].ToString() + " " + datos.Rows[0]["NOMBRE2"].ToString() + " " + datos.Rows[0]["APELLIDO1"].ToString() + " " + datos.Rows[0]["APELLIDO2"].ToString();
                txtDocumento.Text = datos.Rows[0]["TIPODOCUMENTO"].ToString() + " " + datos.Rows[0]["NUMDOCUMENTO"].ToString();
                // The birth date is parsed without a DBNull check. This requires a value that
                // DateTime.Parse accepts in the server culture, and it is shown in that culture's
                // short date format.
                txtFechaNacimiento.Text = (DateTime.Parse(datos.Rows[0]["FECHANACIMIENTO"].ToString())).ToShortDateString();
                txtMovil.Text = datos.Rows[0]["MOVIL"].ToString();
                // From here on, each column is copied only when it is not DBNull. When it is
                // DBNull, the text box keeps its markup default.
                if (!DBNull.Value.Equals(datos.Rows[0]["TELEFONOCONTACTO"])) txtTelefonoContacto.Text = datos.Rows[0]["TELEFONOCONTACTO"].ToString();
                if (!DBNull.Value.Equals(datos.Rows[0]["CONTACTO"])) txtContacto.Text = datos.Rows[0]["CONTACTO"].ToString();
                if (!DBNull.Value.Equals(datos.Rows[0]["GRUPOSANGUINEO"])) txtGrupoSanguineo.Text = datos.Rows[0]["GRUPOSANGUINEO"].ToString();
                if (!DBNull.Value.Equals(datos.Rows[0]["CIUDAD"])) txtCiudadR.Text = datos.Rows[0]["CIUDAD"].ToString() ;
                if (!DBNull.Value.Equals(datos.Rows[0]["TELEFONO"])) txtTelefono.Text = datos.Rows[0]["TELEFONO"].ToString();
                if (!DBNull.Value.Equals(datos.Rows[0]["DIRECCION"])) txtDireccion.Text = datos.Rows[0]["DIRECCION"].ToString();
                if (!DBNull.Value.Equals(datos.Rows[0]["CENTROCOSTO"])) txtCentroCosto.Text = datos.Rows[0]["CENTROCOSTO"].ToString();
                if (!DBNull.Value.Equals(datos.Rows[0]["DEPENDENCIA"])) txtDependencia.Text = datos.Rows[0]["DEPENDENCIA"].ToString();
                if (!DBNull.Value.Equals(datos.Rows[0]["DEPENDENCIAENCARGO"])) txtDependenciaEncargo.Text = datos.Rows[0]["DEPENDENCIAENCARGO"].ToString();
                // The hire date is parsed and reformatted like the birth date, but only when it
                // has a value.
                if (!DBNull.Value.Equals(datos.Rows[0]["FECHAINGRESOEMPRESA"])) txtFechaIngreso.Text = (DateTime.Parse(datos.Rows[0]["FECHAINGRESOEMPRESA"].ToString())).ToShortDateString();
                if (!DBNull.Value.Equals(datos.Rows[0]["NIVELCONTRATACION"])) txtNivelContratacion.Text = datos.Rows[0]["NIVELCONTRATACION"].ToString();
                // The retirement date is shown only when the vinculación state has a value. A
                // retirement date with a null state is not displayed.
                if (!DBNull.Value.Equals(datos.Rows[0]["VINCULACIONESTADO"]))
                {
                    // The state text is copied as returned by the query.
                    txtEstado.Text = datos.Rows[0]["VINCULACIONESTADO"].ToString();
                    // The retirement date is reformatted to the server culture's short date
                    // format.
                    if (!DBNull.Value.Equals(datos.Rows[0]["RETIROFECHA"])) txtFechaRetiro.Text = (DateTime.Parse(datos.Rows[0]["RETIROFECHA"].ToString())).ToShortDateString();
                }
                if (!DBNull.Value.Equals(datos.Rows[0]["CARGOEMPRESA"])) txtCargo.Text = datos.Rows[0]["CARGOEMPRESA"].ToString();
                if (!DBNull.Value.Equals(datos.Rows[0]["GRADO"])) txtGrado.Text = datos.Rows[0]["GRADO"].ToString();
                if (!DBNull.Value.Equals(datos.Rows[0]["BASICO"])) txtBasico.Text = datos.Rows[0]["BASICO"].ToString();
                if (!DBNull.Value.Equals(datos.Rows[0]["CARGOENCARGO"])) txtCargoencargo.Text = datos.Rows[0]["CARGOENCARGO"].ToString();
                if (!DBNull.Value.Equals(datos.Rows[0]["BASICOENCARGO"])) txtBasicoEncargo.Text = datos.Rows[0]["BASICOENCARGO"].ToString();
                if (!DBNull.Value.Equals(datos.Rows[0]["GRADOENCARGO"])) txtGradoencargo.Text = datos.Rows[0]["GRADOENCARGO"].ToString();
                if (!DBNull.Value.Equals(datos.Rows[0]["ESQUEMA"])) txtEsquema.Text = datos.Rows[0]["ESQUEMA"].ToString();
                if (!DBNull.Value.Equals(datos.Rows[0]["VINCULACIONTIPO"])) txtTipoContrato.Text = datos.Rows[0]["VINCULACIONTIPO"].ToString();
                if (!DBNull.Value.Equals(datos.Rows[0]["AREA"])) txtArea.Text = datos.Rows[0]["AREA"].ToString(); ;
                if (!DBNull.Value.Equals(datos.Rows[0]["CENTROCOSTO"])) txtCentroCosto.Text = datos.Rows[0]["CENTROCOSTO"].ToString();
                if (!DBNull.Value.Equals(datos.Rows[0]["CENTROCOSTOENCARGO"])) txtCentroCostoEncargo.Text = datos.Rows[0]["CENTROCOSTOENCARGO"].ToString();
                // VALOR and VALORSUB fill the cotizante type and subtype boxes.
                if (!DBNull.Value.Equals(datos.Rows[0]["VALOR"])) txtTipoCotizante.Text = datos.Rows[0]["VALOR"].ToString();
                if (!DBNull.Value.Equals(datos.Rows[0]["VALORSUB"])) txtSubTipoCotizante.Text = datos.Rows[0]["VALORSUB"].ToString();
                //Ocultar encargos
                if (!DBNull.Value.Equals(datos.Rows[0]["TIPOREG"].ToString()) && datos.Rows[0]["TIPOREG"].ToString() != "2")
                {
                    // These fields are hidden whenever TIPOREG is anything other than "2",
                    // including an empty value. Note that the general cost center label and box
                    // are hidden too, not only the encargo ones.
                    lblGradoEncargo.Visible = false;
                    txtGradoencargo.Visible = false;
                    lblBasicoencargo.Visible = false;
                    txtBasicoEncargo.Visible = false;
                    lblCargoEncargo.Visible = false;
                    txtCargoencargo.Visible = false;
                    lblCentroCosto.Visible = false;
                    txtCentroCosto.Visible = false;
                    lblCentroCostoEncargo.Visible = false;
                    txtCentroCostoEncargo.Visible = false;
                }

                // Both grids are bound from the field values that Page_Load set.
                CargarFondos();
                CargarInformacionTributaria();

                // With a stored format, the photo is downloaded to disk. Otherwise the default
                // picture is shown and no file is written.
                if (datos.Rows[0]["FORMATO"] != null && !(datos.Rows[0]["FORMATO"] == DBNull.Value))
                {
                    // FORMATO is passed as the file extension, so it is expected to include the
                    // leading dot, as the ".jpg" default in CargarImagenes does.
                    CargarImagenes(sCodEmpleado, datos.Rows[0]["FORMATO"].ToString());
                }
                else
                {
                    imgPerfil.ImageUrl = "~/DatosDigitales/UsuarioDefault.png";
                }

                // When the query returns no rows, the box shows "0" rather than staying empty.
                // Otherwise it shows the first row's PORCENTAJE.
                oEmpleado.PorcentajeRetencion(sNumVinculacion.ToString(), sVinculacionDet.ToString());
                System.Data.DataTable dataPorc = oEmpleado.Porcentaje;
                if (dataPorc.Rows.Count > 0)
                    txtPorcentaje.Text = dataPorc.Rows[0]["PORCENTAJE"].ToString();
                else
                    txtPorcentaje.Text = "0"; ;

                // The procedure value follows the same rule: the first row's PROCEDIMIENTO, or "0"
                // when there are no rows.
                oEmpleado.ProcedimientoRetencion(sNumVinculacion.ToString(), sVinculacionDet.ToString());
                System.Data.DataTable dataProc = oEmpleado.Procedimiento;
                if (dataProc.Rows.Count > 0)
                    txtProcedimiento.Text = dataProc.Rows[0]["PROCEDIMIENTO"].ToString();
                else
                    txtProcedimiento.Text = "0"; ;

                // These are the same keys that set the visibility of liNovedadesAdmin and
                // liUbicaciones in Page_Load, so only visible sections are loaded.
                if (Motor.LeerConfiguracion(9119, "N") == "S") CargarHitoricoNovedadesAdministrativas();
                if (Motor.LeerConfiguracion(9120, "N") == "S") CargarUbicaciones(sCodEmpleado.ToString());
            }
        }


        /// <summary>
        /// CargarFondos
        /// </summary>
        private void CargarFondos()
        {
            // Binds the affiliation grid with the funds of the employee, vinculación and detail
            // held in the fields.
            using (EmpleadoBD oEmpleado = new EmpleadoBD(Motor))
            {
                // The three keys are sent as decimal strings, for example "1234".
                oEmpleado.CargarFondos(sCodEmpleado.ToString(), sNumVinculacion.ToString(), sVinculacionDet.ToString());
                dgAfiliaciones.DataSource = oEmpleado.DatosFondos;
                dgAfiliaciones.DataBind();
            }
        }
        /// <summary>
        /// CargarInformacionTributaria
        /// </summary>
        private void CargarInformacionTributaria()
        {
            // Binds the tax data grid from the vinculación and detail fields.
            using (EmpleadoBD oEmpleado = new EmpleadoBD(Motor))
            {
                // Unlike the other queries, this one takes the decimal values directly rather than
                // strings.
                oEmpleado.DatosTributarios(sNumVinculacion , sVinculacionDet);
                dgDatosTributarios.DataSource = oEmpleado.DatosTribu;
                dgDatosTributarios.DataBind();
            }
        }


        /// <summary>
        /// Metodo donde se cargan Las imagenes
        /// </summary>
        /// <param name="CodEmpleado">decimal: Código del Empleado</param>
        /// <param name="Formato">string: Extensión de la imagen</param>
        private void CargarImagenes(decimal CodEmpleado, string Formato)
        {
            // An empty or whitespace format falls back to ".jpg".
            string sExtension = Formato;
            if (String.IsNullOrWhiteSpace(sExtension))
                sExtension = ".jpg";

            // The session keeps the path of the last photo written for this user. That file is
            // deleted before a new one is written, so repeated visits reuse the folder instead of
            // accumulating copies.
            if (Session["DatoDigitalBorrarTemp"] != null)
            {
                // File.Delete does not throw when the file is already gone, but it does throw when
                // the path is invalid or the file is locked.
                System.IO.File.Delete(Session["DatoDigitalBorrarTemp"].ToString());
            }

            // The disk path is built from the mapped PathDatosDigitales setting. For example,
            // employee 1234 with ".png" gives "<mapped folder>1234_Fotografia_1.png".
            string Archivo1 = (Server.MapPath(EVROLIN.HG.Web.UtilHGWeb.LeerConfiguracion("PathDatosDigitales")) + sCodEmpleado.ToString()) + "_Fotografia_" + 1.ToString() + sExtension;
            // The path is saved before the download, so the next call deletes this file even if
            // the download fails.
            Session["DatoDigitalBorrarTemp"] = Archivo1;
            // The database object writes the stored file to Archivo1. The arguments 3 and 1 are
            // passed as given.
            using (DatoDigitalEmpleadoBD oDatoDigital = new DatoDigitalEmpleadoBD(Motor))
                oDatoDigital.DescargarArchivoEmpleado(Convert.ToDecimal(sCodEmpleado), Convert.ToDecimal(3), Convert.ToDecimal(1), Archivo1);

            // The URL is hard-coded to ~/DatosDigitales/. The image only shows when
            // PathDatosDigitales maps to that same folder.
            imgPerfil.ImageUrl = "~/DatosDigitales/" + sCodEmpleado.ToString() + "_Fotografia_" + 1.ToString() + sExtension;
        }

        #endregion Métodos Generales

        #region Métodos Implementados

        /// <summary>
        /// Funcion Utilizada por el motor para configurar los controles que no son utilizados
        /// </summary>
        public override void Configuracion()
        {
            // The base control applies the button flags; their meaning is defined by the base
            // class.
            ConfigurarBotones(false, false, true, true);
            string sTitulo = "<i class=\"fas fa-info\"></i> Información";
            // The first navigation call is always made. It is then followed by one of the two
            // calls below, which differ only in their first two flags.
            ConfigurarNavegacion(false, true, null, true, sTitulo);
            if (Request.Params["CodEmpleado"] != null)
            {
                // A request that carries CodEmpleado gets both leading flags set to true.
                ConfigurarNavegacion(true, true, null, true, sTitulo);
            }
            else
            {
                // Without CodEmpleado, both leading flags are false.
                ConfigurarNavegacion(false, false, null, true, sTitulo);
            }
        }

        /// <summary>
        /// Funcion Utilizada por el motor para eliminar datos
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }

        #endregion

        #region Historicos Novedades Administrativas

        /// <summary>
        /// Carga las vinculaciones del empleado y selecciona la vinculación actual
        /// </summary>
        private void CargarHitoricoNovedadesAdministrativas()
        {
            // The employee code field is converted through its string form. A whole number such as
            // 1234 parses, but a decimal with a fraction would make long.Parse throw.
            VinculacionesLsSel2 oVinculaciones = new VinculacionesLsSel2(Motor, false, long.Parse(sCodEmpleado.ToString()));
            // CargarDatos fills the list source. Its text and value field names are then copied to
            // the drop-down before binding.
            oVinculaciones.CargarDatos();
            ddlVinculacion.DataSource = oVinculaciones.DataSource;
            ddlVinculacion.DataTextField = oVinculaciones.DataTextField;
            ddlVinculacion.DataValueField = oVinculaciones.DataValueField;
            ddlVinculacion.DataBind();

            // The decimal's ToString is never empty, so selection depends only on the list having
            // items.
            if (!string.IsNullOrEmpty(sNumVinculacion.ToString()) && ddlVinculacion.Items.Count > 0)
            {
                // FindByValue needs an exact text match, for example vinculación 15 must appear as
                // "15". With no match, the list keeps its default first item.
                ListItem item = ddlVinculacion.Items.FindByValue(sNumVinculacion.ToString());
                if (item != null)
                {
                    // The selection is cleared first, because a DropDownList allows only one
                    // selected item.
                    ddlVinculacion.ClearSelection();
                    item.Selected = true;
                }
            }
        }

        /// <summary>
        /// Runs on a postback when the user picks another vinculación. It shows that vinculación's
        /// full novedades list and resets the date filter.
        /// </summary>
        protected void ddlVinculacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Nothing happens when no value is selected.
                if (string.IsNullOrEmpty(ddlVinculacion.SelectedValue)) return;

                // Limpieza segura ANTES de cargar
                litMensajes.Text = "";
                // Update refreshes the panel during a partial postback, so the cleared message is
                // shown.
                updVinculacion.Update();

                //Limpieza de Fechas
                txtFechaInicio.Text = string.Empty;
                // The date boxes are cleared so they don't suggest a filter on the newly loaded,
                // unfiltered grid.
                txtFechaFin.Text = string.Empty;

                // The selected value string is passed straight to the query.
                CargarNovedades(ddlVinculacion.SelectedValue);
            }
            catch (Exception ex)
            {
                // Errors are handed to the shared handler rather than written to litMensajes.
                UtilHG.EventoCatch(ex);
            }
        }



        /// <summary>
        /// Cargar informacion filtrada
        /// </summary>
        protected void btnFiltrar_Click(object sender, EventArgs e)
        {
            // Applies the date range typed in the two text boxes to the selected vinculación's
            // novedades.
            CargarNovedadesFiltradas();
        }


        /// <summary>
        /// Cargar informacion del historico
        /// </summary>
        private void CargarNovedadesFiltradas()
        {
            // Every error, whether a validation message, a data-layer failure or the empty-result
            // exception below, ends in the catch, which shows it in litMensajes.
            try
            {
                // Limpiar mensajes previos
                litMensajes.Text = "";
                updVinculacion.Update();

                // Each later check overwrites sMensaje, so only the last failing rule is shown.
                // For example, a bad start date combined with no vinculación shows only the
                // vinculación message.
                string sMensaje = "";
                // A date left empty stays null, and its side of the filter is omitted.
                DateTime? FechaInicio = null;
                DateTime? FechaFin = null;

                // Validar y parsear fecha inicio
                if (!string.IsNullOrEmpty(txtFechaInicio.Text))
                {
                    // Validar.EsFecha screens the text before DateTime.Parse, so a malformed date
                    // produces a message instead of an exception.
                    if (!Validar.EsFecha(txtFechaInicio.Text))
                        sMensaje = "Formato de Fecha Inicial NO válido";
                    else
                        FechaInicio = DateTime.Parse(txtFechaInicio.Text);
                }

                // Validar y parsear fecha final
                if (!string.IsNullOrEmpty(txtFechaFin.Text))
                {
                    // The end date is screened the same way.
                    if (!Validar.EsFecha(txtFechaFin.Text))
                        sMensaje = "Formato de Fecha Final NO válido";
                    else
                        FechaFin = DateTime.Parse(txtFechaFin.Text);
                }

                // Validar que fecha fin no sea menor a fecha inicio
                if (FechaInicio.HasValue && FechaFin.HasValue && FechaFin < FechaInicio)
                    sMensaje = "La Fecha Final NO puede ser menor a la Fecha Inicial";

                // Validar vinculación
                if (ddlVinculacion.SelectedValue == "")
                    sMensaje = "Debe seleccionar una Vinculación";

                // Mostrar mensaje de validación
                if (!string.IsNullOrEmpty(sMensaje))
                {
                    // The message is written into an HTML alert and the method returns before any
                    // query runs.
                    litMensajes.Text = "<div class='alert alert-warning fw-bold'>" + sMensaje + "</div>";
                    updVinculacion.Update();
                    return;
                }

                // Todo bien, procedemos a filtrar
                litMensajes.Text = "";
                updVinculacion.Update();

                // Both dates are parsed again from the text boxes. They passed validation above,
                // so they yield the same values.
                if (!string.IsNullOrEmpty(txtFechaInicio.Text)) FechaInicio = DateTime.Parse(txtFechaInicio.Text);
                if (!string.IsNullOrEmpty(txtFechaFin.Text)) FechaFin = DateTime.Parse(txtFechaFin.Text);

                using (VinculacionDetBD objVinculacionDet = new VinculacionDetBD(Motor))
                {
                    // The query returns all novedades of the vinculación; the date filter is
                    // applied in memory on the DataView.
                    DataTable VinculacionDetDT = objVinculacionDet.CargarNovedadesPorVinculacion(ddlVinculacion.SelectedValue);

                    // Ahora ya no validamos aquí porque ya lo hicimos arriba
                    // Solo procesamos el filtrado
                    DataView dv = VinculacionDetDT.DefaultView;
                    // Starting from an empty filter keeps every row when neither date is given.
                    string filter = "";

                    // The date is written in DataColumn expression syntax between # signs, as
                    // FechaInicioNovedad >= #yyyy-MM-dd#.
                    if (FechaInicio.HasValue)
                        filter += string.Format("FechaInicioNovedad >= #{0:yyyy-MM-dd}#", FechaInicio.Value);

                    // With both dates set, the filter becomes "FechaInicioNovedad >= #start# AND
                    // FechaFinNovedad <= #end#". A novedad is kept only when it lies entirely
                    // inside the range.
                    if (FechaFin.HasValue)
                    {
                        if (!string.IsNullOrEmpty(filter)) filter += " AND ";
                        filter += string.Format("FechaFinNovedad <= #{0:yyyy-MM-dd}#", FechaFin.Value);
                    }

                    // Both column names must exist in the returned table; otherwise setting
                    // RowFilter throws and the catch shows the error.
                    dv.RowFilter = filter;

                    // With no match, the unfiltered list is reloaded and bound so the grid is not
                    // left empty. The thrown exception then shows the "no results" message through
                    // the catch.
                    if (dv.Count == 0)
                    {
                        DataTable VinculacionDetDT2 = objVinculacionDet.CargarNovedadesPorVinculacion(ddlVinculacion.SelectedValue);
                        gvNovedades.DataSource = VinculacionDetDT2;
                        gvNovedades.DataBind();
                        throw new ApplicationException("No se encontraron novedades con los filtros seleccionados.");
                    }

                    // The grid binds to the filtered view, not to the full table.
                    gvNovedades.DataSource = dv;
                    gvNovedades.DataBind();
                }
            }
            catch (Exception ex)
            {
                // Aquí si debemos mostrar el error porque puede venir de la capa de datos
                litMensajes.Text = "<div class='alert alert-warning fw-bold'>" + ex.Message + "</div>";
                // The panel is refreshed so the error text shows during a partial postback.
                updVinculacion.Update();
            }
        }


        /// <summary>
        /// Funcion Utilizada para gargar los datos de un Empleado
        /// Historico de novedades administrativas
        /// </summary>
        private void CargarNovedades(string numVinculacion)
        {
            // Binds every novedad of the given vinculación with no date filter. This runs on the
            // first load and when the drop-down selection changes.
            using (VinculacionDetBD objVinculacionDet = new VinculacionDetBD(Motor))
            {
                DataTable VinculacionDetDT = objVinculacionDet.CargarNovedadesPorVinculacion(numVinculacion);
                gvNovedades.DataSource = VinculacionDetDT;
                gvNovedades.DataBind();
            }
        }
        #endregion Fin Historicos Novedades Administrativas

        #region Ubicación

        /// <summary>
        /// Carga la ubicación en la grilla
        /// </summary>
        private void CargarUbicaciones(string CodEmpleado)
        {
            // Any message from an earlier load is cleared first.
            lblUbicacionesError.Text = "";
            using (VinculacionDetBD objVinculacionDet = new VinculacionDetBD(Motor))
            {
                // The query signals a problem by returning a table with a MENSAJE column instead
                // of location rows.
                DataTable VinculacionDetDT = objVinculacionDet.CargarUbicacionesCargo(CodEmpleado);
                // In that case the first row's MENSAJE is shown as an alert and the grid is bound
                // to null, which empties it. The method returns before binding the table.
                if (VinculacionDetDT.Columns.Contains("MENSAJE")){
                    lblUbicacionesError.Text = $"<div class='alert alert-warning fw-bold'>{VinculacionDetDT.Rows[0]["MENSAJE"]}</div>";
                    gvUbicaciones.DataSource = null;
                    gvUbicaciones.DataBind();
                    return;
                }
                // When there is no MENSAJE column, the returned rows are bound as they are.
                gvUbicaciones.DataSource = VinculacionDetDT;
                gvUbicaciones.DataBind();
            }
        }

        #endregion Fin Ubicación

        #region Función Exportar los registros
        /// <summary>
        /// Evento para Exportar los registros del gv
        /// </summary>
        protected void btnExportar_Click(object sender, EventArgs e)
        {
            // Starts the download of the employee's full novedades history.
            ExportarNovedades();



        }
        /// <summary>
        /// Funcion para cargar todas las novedades del empleado y convertirlas a Excel
        /// </summary>
        private void ExportarNovedades()
        {
            // Exports every novedad of the employee, not only the rows shown in the grid and not
            // limited to one vinculación. Any failure, including a missing or non-numeric
            // CodEmpleado, ends in the catch.
            try
            {
                using (VinculacionDetBD objVinculacionDet = new VinculacionDetBD(Motor))
                {
                    // The employee code is read from the request because the field is 0 on a
                    // postback.
                    System.Data.DataTable VinculacionDetDT = objVinculacionDet
                        .CargarNovedadesPorEmpleado(decimal.Parse(Page.Request.Params["CodEmpleado"]));

                    // An empty result shows a warning and no file is sent.
                    if (VinculacionDetDT.Rows.Count == 0)
                    {
                        litMensajes.Text = "<div class='alert alert alert-warning fw-bold'>No se encontraron registros para exportar.</div>";
                        updVinculacion.Update();
                        return;
                    }

                    // Writing the file ends the HTTP response, so nothing in the page is updated
                    // after this call.
                    ExportarArchivoExcel(VinculacionDetDT);
                }
            }
            catch (Exception ex)
            {
                // The exception text is placed in the alert as is.
                litMensajes.Text = "<div class='alert alert-warning fw-bold'>" + ex.Message + "</div>";
                updVinculacion.Update();
            }
        }

        /// <summary>
        /// Exportar una Datatable a Excel
        /// </summary>
        /// <param name="dtFuenteDatos">Datatable</param>
        public void ExportarArchivoExcel(DataTable dtFuenteDatos)
        {
            // An empty or null table raises ApplicationException here. It is shown the same way as
            // any other error.
            try
            {
                if (dtFuenteDatos == null || dtFuenteDatos.Rows.Count == 0)
                    throw new ApplicationException("No hay datos para exportar.");

                // The workbook is built in memory and disposed after it has been written to the
                // response.
                using (ClosedXML.Excel.XLWorkbook wb = new ClosedXML.Excel.XLWorkbook())
                {
                    // Crear hoja
                    ClosedXML.Excel.IXLWorksheet ws = wb.Worksheets.Add("Historial Novedades");
                    
                    // Volcar DataTable como tabla real
                    ws.Cell(1, 1).InsertTable(dtFuenteDatos, "Novedades", false);

                    // Auto ajustar columnas
                    ws.Columns().AdjustToContents();

                    // Congelar encabezado
                    ws.SheetView.FreezeRows(1);

                    // Formatear encabezado
                    ClosedXML.Excel.IXLRangeRow header = ws.RangeUsed().FirstRowUsed();
                    // The header row is styled bold, with a light gray fill and centered text.
                    header.Style.Font.Bold = true;
                    header.Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.LightGray;
                    header.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;

                    // For example, employee 1234 gives
                    // "1234_HistorialNovedades_yyyyMMddHHmm.xlsx", stamped with the server's local
                    // time to the minute.
                    string sNombreArchivo = $"{decimal.Parse(Page.Request.Params["CodEmpleado"])}_HistorialNovedades_{DateTime.Now:yyyyMMddHHmm}.xlsx";

                    // Preparar respuesta HTTP
                    Response.Clear();
                    // Response.Clear discards buffered page output before the spreadsheet content
                    // type and the attachment header are set.
                    Response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                    Response.AddHeader("content-disposition", "attachment;filename=" + sNombreArchivo);

                    using (MemoryStream ms = new MemoryStream())
                    {
                        // The workbook is saved to a MemoryStream and then copied to the output
                        // stream.
                        wb.SaveAs(ms);
                        ms.WriteTo(Response.OutputStream);
                        // Flush sends the file. SuppressContent keeps the page markup from being
                        // appended to it, and CompleteRequest skips the rest of the pipeline.
                        Response.Flush();
                        Response.SuppressContent = true;
                        HttpContext.Current.ApplicationInstance.CompleteRequest();
                    }
                }
            }
            catch (ApplicationException ae)
            {
                // ApplicationException and other exceptions are handled identically. The shared
                // handler returns the text shown in litMensajes, called with the literal arguments
                // "HG" and "OpcionesFiltroUC".
                litMensajes.Text = UtilHGPrc.EventoCatch(Motor, ae, "HG", "OpcionesFiltroUC");
                updVinculacion.Update();
            }
            catch (Exception ex)
            {
                litMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "OpcionesFiltroUC");
                // The panel refresh shows the error text during a partial postback.
                updVinculacion.Update();
            }
        }

        #endregion

    }
}
