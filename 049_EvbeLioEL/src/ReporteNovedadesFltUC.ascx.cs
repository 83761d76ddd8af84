/*
 * Serves as the filter screen for employee payroll entries and the way into the entry forms. On
 * first load it fetches the departments headed by the current user and keeps them in
 * Session["dtEmpleadoDependencias"], which both this screen's and the overtime form's employee
 * search use. It then fills the type list. Changing the type reloads the subtype list, and the
 * new-entry link redirects to the form for the chosen type with the subtype in the query string.
 * Searching validates the form, looks up the employee and, for type "2" only, lists overtime
 * entries, caching them in session so grid paging can rebind without querying again.
 */
using System;
using System.Data;
using System.Text;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace EvbeLio.EL
{
    public class ReporteNovedadesFltUC : UserControl
    {
        /// <summary>
        /// Created in OnInit and used for the list queries. Employee lookups use short-lived
        /// instances on the same motor.
        /// </summary>
        ELProceso.ReporteNovedadesPrc objReporteNovedadesPrc;
        EVROLIN.HG.BD.Motor motor = null;

        protected DropDownList ddlTipoNovedad;
        protected DropDownList ddlSubTipo;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected Button btnBuscar;
        protected LinkButton lkbNuevo;
        protected Label lblMensaje;
        protected DataGrid dgvNovedades;

        #region Eventos Web

        protected void Page_Load(object sender, EventArgs e)
        {
            lblMensaje.Text = string.Empty;
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());

            if (!IsPostBack)
            {
                try
                {
                    //Preguntamos la dependencia del usuario Jefe para construir el llamado de busqueda de empleados. Para que solo traiga empleados que tiene a cargo.
                    DataTable dtEmpleado = new DataTable();
                    using (ELProceso.ReporteNovedadesPrc objelBD = new ELProceso.ReporteNovedadesPrc(motor))
                    {
                        // Only the first row's department code is used below. A user with no
                        // department rows makes the Rows[0] access throw, and the catch then shows
                        // the generic load error.
                        dtEmpleado = objelBD.ConsultaLstDependeciasEmpleado(motor.Certificado.Usuario);

                        Page.Session["dtEmpleadoDependencias"] = dtEmpleado;
                    }
                    btnCodEmpleado.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarIl("EMPLEADOVINDULACIONDEPENDENCIA", "CODEMPLEADO", "EMPLEADO", string.Format("CODDEPENDENCIA LIKE '{0}%'", dtEmpleado.Rows[0]["CODDEPENDENCIA"].ToString()), txtCodEmpleado.ClientID, txtEmpleado.ClientID));

                    //Llenar Grupo tipo de novedad
                    DataTable dt = new DataTable();
                    // Binding expects columns named Text and Value.
                    dt = objReporteNovedadesPrc.ConsultaTiposNovedad();
                    ddlTipoNovedad.DataSource = dt;
                    ddlTipoNovedad.DataTextField = "Text";
                    ddlTipoNovedad.DataValueField = "Value";
                    ddlTipoNovedad.DataBind();
                    // Inserted after DataBind, since binding replaces the item list. Its value "0"
                    // is what the checks below treat as no selection.
                    ddlTipoNovedad.Items.Insert(0, new ListItem("Seleccione", "0"));
                    // "0" matches neither switch case in CargarddlSubTipo, so the subtype list
                    // starts with only the base query's rows for "0".
                    CargarddlSubTipo("0");

                }
                catch (Exception ex)
                {
                    EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                    lblMensaje.Text = "Error intentando cargar el formulario.";
                }

            }

        }

        protected override void OnInit(EventArgs e)
        {
            //Motor de consulta
            motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);

            objReporteNovedadesPrc = new ELProceso.ReporteNovedadesPrc(motor);
            base.OnInit(e);
        }

        /// <summary>
        /// Reloads subtypes for the new type. The previous subtype selection is lost because the
        /// list is rebound.
        /// </summary>
        protected void ddlTipoNovedad_SelectedIndexChanged(object sender, EventArgs e)
        {
            CargarddlSubTipo(ddlTipoNovedad.SelectedValue);
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Same lookup as in the overtime form, except the name box shows "..." on failure. It
        /// still stores Session["EmpleadoNovedad"] before the subordinate check.
        /// </summary>
        public void ConsultaDatosEmpleado(string sCodEmpleado)
        {
            bool EsSubempleado = false;
            DataTable dtEmpleado = new DataTable();

            using (ELProceso.ReporteNovedadesPrc objelBD = new ELProceso.ReporteNovedadesPrc(motor))
            {
                dtEmpleado = objelBD.ConsultaEmpleado(sCodEmpleado);

                if (dtEmpleado?.Rows?.Count > 0)
                {
                    StringBuilder sbNombreEmpleado = new StringBuilder();
                    sbNombreEmpleado.Append(dtEmpleado.Rows[0]["Apellido1"].ToString() + " ");
                    sbNombreEmpleado.Append(dtEmpleado.Rows[0]["Apellido2"].ToString() + " ");
                    sbNombreEmpleado.Append(dtEmpleado.Rows[0]["Nombre1"].ToString() + " ");
                    sbNombreEmpleado.Append(dtEmpleado.Rows[0]["Nombre2"].ToString() + " ");

                    txtEmpleado.Text = sbNombreEmpleado.ToString();
                    Page.Session["EmpleadoNovedad"] = dtEmpleado;
                    //Validamos que el empleado es subordinado del usuario.
                    EsSubempleado = objelBD.EsSubEmpleado(sCodEmpleado, motor.Certificado.Usuario);

                    if (!EsSubempleado)
                    {
                        txtEmpleado.Text = "...";
                        throw new Exception("El empleado con código: " + sCodEmpleado + " no es un subalterno.");
                    }

                }
                else
                {

                    txtEmpleado.Text = "...";
                    throw new Exception("El empleado con código: " + sCodEmpleado + " no se encuentra como activo, no es dependiente o no existe. ");

                }
            }
        }

        /// <summary>
        /// Este metodo muestrar los subtipo de novedades segun si la novedad es de ausencia o tiene extra
        /// </summary>
        /// <param name="TipoNovedad"></param>
        private void CargarddlSubTipo(string TipoNovedad)
        {

            DataTable dt = new DataTable();

            // The base list for the type is always loaded. For "1" and "2" it is then passed by
            // reference to a second call, which may change or replace it.
            dt = objReporteNovedadesPrc.ConsultaTiposNovedadLst(TipoNovedad);
            switch (TipoNovedad)
            {
                case "1":
                    objReporteNovedadesPrc.ConsultaTipoAusencias(ref dt);
                    break;
                case "2":
                    objReporteNovedadesPrc.ConsultaTipoHorasExtra(ref dt);
                    break;
            }
            // Both a null and an empty table end up binding an empty source, leaving only the
            // placeholder item.
            if (dt?.Rows?.Count > 0)
            {
                ddlSubTipo.DataSource = dt;
                ddlSubTipo.DataTextField = "Text";
                ddlSubTipo.DataValueField = "Value";
            }
            else
            {

                ddlSubTipo.DataSource = new DataTable();
            }

            ddlSubTipo.DataBind();
            // The placeholder "0" lets lkbNuevo_Click detect that no subtype was picked.
            ddlSubTipo.Items.Insert(0, new ListItem("Seleccione", "0"));
        }

        #endregion

        #region Eventos

        /// <summary>
        /// Este metodo es para navegar a la siguiente pantalla donde se reporta la novedad.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lkbNuevo_Click(object sender, EventArgs e)
        {
            try
            {
                // Both lists need a real selection here. ValidarFormulario, used by search, is
                // looser and accepts subtype "0".
                if (ddlTipoNovedad.SelectedValue == "0" || ddlSubTipo.SelectedValue == "0")
                {
                    throw new Exception("Para crear un reporte debe seleccionar el Tipo y Sub Tipo de Novedad.");
                }
                string NombreControl = string.Empty;
                // Type "1" opens the absence form and "2" the overtime form. Any other value
                // leaves NombreControl empty, so the click ends with no redirect and no message.
                switch (ddlTipoNovedad.SelectedValue)
                {
                    case "1":
                        NombreControl = "ReporteNovedadAusenciaUC";
                        break;
                    case "2":
                        NombreControl = "ReporteNovedadHoraExtra";
                        break;
                    default:
                        break;
                }
                if (!string.IsNullOrEmpty(NombreControl))
                {
                    // Saved before the redirect, because Response.Redirect ends the current
                    // request.
                    Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Cancelar, Request.Url.PathAndQuery);
                    // The subtype value and text travel in the query string.
                    // ReporteNovedadHoraExtra reads them back as CodConcepto and ConceptoText.
                    Response.Redirect("Default.aspx?IdControl=" + NombreControl + "&CodConcepto=" + ddlSubTipo.SelectedValue
                        + "&ConceptoText=" + ddlSubTipo.SelectedItem.Text);
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensaje.Text = ex.Message;
            }
        }

        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                ConsultaDatosEmpleado(txtCodEmpleado.Text);

            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensaje.Text = ex.Message;
            }
        }


        /// <summary>
        /// Este evento muestra los reportes que ha hecho el empleado de la novedad de ausencia seleccionada.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnBuscar_Click(object sender, EventArgs e)
        {
            try
            {
                // Validation throws before any query, so a non-numeric code never reaches the
                // lookup.
                ValidarFormulario();
                DataTable dt = new DataTable();
                DataTable dtEmp = new DataTable();
                switch (ddlTipoNovedad.SelectedValue)
                {
                    // Only overtime (type "2") is searched. For any other type dt stays the new
                    // empty table and the grid is cleared.
                    case "2":
                        // Looks up and authorizes the employee, then reads the row it stored in
                        // session to get NUMVINCULACION.
                        ConsultaDatosEmpleado(txtCodEmpleado.Text);
                        dtEmp = (DataTable)Page.Session["EmpleadoNovedad"];
                        dt = objReporteNovedadesPrc.ConsultaNovedadesHoraExtra(dtEmp.Rows[0]["NUMVINCULACION"].ToString(), dtEmp,
                            ddlSubTipo.SelectedValue == "0" ? string.Empty : ddlSubTipo.SelectedValue);
                        // Cached so PageIndexChanged can rebind the same rows.
                        Page.Session["dtNovedadesEmpleado"] = dt;
                        break;
                    default:
                        break;
                }
                dgvNovedades.DataSource = dt;
                dgvNovedades.DataBind();

            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensaje.Text = ex.Message;
                // Reset so that paging after a failed search does not show rows from an earlier
                // employee.
                Page.Session["dtNovedadesEmpleado"] = new DataTable();
            }

        }

        /// <summary>
        /// Checks only that the code is an integer and a type is chosen. A subtype of "0" passes.
        /// </summary>
        private void ValidarFormulario()
        {
            int val = 0;

            //codEmpleado
            if (string.IsNullOrEmpty(txtCodEmpleado.Text) || !int.TryParse(txtCodEmpleado.Text, out val))
                throw new ApplicationException("El campo CodEmpleado no es válido.");

            //Tipo de Novedad
            if (string.IsNullOrEmpty(ddlTipoNovedad.SelectedValue) || ddlTipoNovedad.SelectedValue.Equals("0"))
                throw new ApplicationException("Seleccione un Tipo de Novedad.");
            //Subtipo de novedades
            if (string.IsNullOrEmpty(ddlSubTipo.SelectedValue))
                throw new ApplicationException("seleccion un sub Tipo de Novedad.");

        }

        /// <summary>
        /// Evento para navegar por las paginaciones del grid.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected void dgvNovedades_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            try
            {
                // Rebinds from Session["dtNovedadesEmpleado"] instead of querying again, so the
                // pages reflect the last search, not the current form fields.
                dgvNovedades.CurrentPageIndex = e.NewPageIndex;
                DataTable dt = new DataTable();
                dt = (DataTable)Page.Session["dtNovedadesEmpleado"];

                dgvNovedades.DataSource = dt;
                dgvNovedades.DataBind();
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensaje.Text = ex.Message;
            }

        }

        #endregion



    }

}
