/*
 * Shows a survey form about how an employee drives and travels, and stores one set of answers per
 * employee per day. OnInit builds the shared Motor from the session certificate before anything
 * else runs. Page_Load then reads the signed-in employee from session and hides the form when the
 * survey is switched off for the seccional or an answer already exists for today. On the first
 * request it also fills the seccional list and, for internal users, the profile fields. Dropdown
 * change handlers show or hide follow-up panels and resolve city and building codes to names.
 * btnAceptar_Click checks every answer, repeats the same-day check and inserts the record with a
 * sequence-generated key.
 */
using ELProceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.EL.BD;
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;

namespace EvbeLio.EL
{
    public partial class EncuestaPESVUC : UserControl
    {
        #region Variables

        /// <summary>
        /// Created in OnInit on every request from the certificate held in session, then passed to
        /// every PESVBD, PESVPrc and list loader in this control.
        /// </summary>
        private Motor motor;
        /// <summary>
        /// Set at the start of Page_Load, which ASP.NET runs before the click and change handlers
        /// that read it; a missing Session["Usuario"] becomes 0 through Convert.ToDecimal.
        /// </summary>
        private decimal codEmpleado;

        #endregion

        /// <summary>
        /// Runs on every request, postbacks included, so the enabled and already-answered checks
        /// are recomputed each time before any event handler fires.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterStartupScript("MaxLength", Scripts.ControlMaxLength());
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // The same session value is parsed here as the employee code and shown as text in
            // txtCodServidor on the next line.
            codEmpleado = Convert.ToDecimal(Session["Usuario"]);

            txtCodServidor.Text = Convert.ToString(Session["Usuario"]);
            // Convert.ToString turns a missing name into an empty string, which Mayusculas returns
            // unchanged instead of throwing.
            txtNombreServidor.Text = EncuestaPESVUC.Mayusculas(Convert.ToString(Session["UsuarioNombreCompleto"]));

        // pEstado stays empty when an external user has no seccional selected, so the "N" check
        // below does not hide the form in that case.
        string pEstado = "";
        int pConteo = 0;
            using (var oPESVBD = new PESVBD(motor))
            {
                // A missing session flag counts as an internal user; internal users always get
                // seccional "1", and external users get whatever ddlSeccional currently holds.
                if (Session["EsUsuarioExternoSentencia"] == null || !(bool)Session["EsUsuarioExternoSentencia"])
                {
                    lblCodSeccional.Text = "1";
                    // Parsing to decimal and back normalises the code, so "01" is sent as "1";
                    // non-numeric label text would throw here.
                    pEstado = oPESVBD.ObtenerEstadoEncuesta(Convert.ToDecimal(lblCodSeccional.Text).ToString());
                }
                else
                {
                    if (ddlSeccional.SelectedValue != "")
                    {
                        // Copies the selection into lblCodSeccional, which btnAceptar_Click later
                        // saves as the seccional of the answer.
                        lblCodSeccional.Text = ddlSeccional.SelectedValue;
                        pEstado = oPESVBD.ObtenerEstadoEncuesta(Convert.ToDecimal(lblCodSeccional.Text).ToString());
                    }
                }
                // Counts answers for this employee and today's date; only a result of exactly 1
                // hides the form below.
                pConteo = oPESVBD.ValidaRepeticionEncuestaPESV(codEmpleado, DateTime.Now);

            }
            // The disabled-survey message takes priority over the already-answered one, because
            // the repeat count is only looked at when pEstado is not "N".
            if (pEstado == "N")
            {
                lblTitulo.Text = "La encuesta no se encuentra activada para diligenciamiento";
                pnlHabilitado.Visible = false;
            }
            else if (pConteo == 1)
            {
                lblTitulo.Text = "Ya se registró una encuesta para la misma fecha";
                pnlHabilitado.Visible = false;
            }
            else
            {

                // In this custom format the '/' is replaced by the current culture's date
                // separator.
                txtFecha.Text = DateTime.Now.ToString("MM/dd/yyyy");

                // Both search buttons are wired again on every load; a change to txtCodCiudad
                // later in the same request replaces the building search with a city-filtered one,
                // because change handlers run after Page_Load.
                btnCodCiudad.Attributes.Add("onclick", BuscarJs.BuscarCiudadConPostBackIl("", txtCodCiudad.ClientID, txtCiudad.ClientID));
                btnCodEdificio.Attributes.Add("onclick", BuscarJs.BuscarEdificio_TSSIl("", txtCodEdificio.ClientID, txtEdificio.ClientID, false));

                // Binding and prefilling only on the first request keeps the user's edits when the
                // follow-up panels post back.
                if (!IsPostBack)
                {

                    EmpresaTPPLsSel oLstSeccional = new EmpresaTPPLsSel(motor, false);
                    oLstSeccional.CargarDatos();
                    ddlSeccional.DataSource = oLstSeccional.DataSource;
                    ddlSeccional.DataTextField = oLstSeccional.DataTextField;
                    ddlSeccional.DataValueField = oLstSeccional.DataValueField;
                    ddlSeccional.DataBind();

                    if (Session["EsUsuarioExternoSentencia"] == null || !(bool)Session["EsUsuarioExternoSentencia"])
                    {
                        using (var oPESVBD = new PESVBD(motor))
                        {
                            // The value "1" has to be present in the list that was just bound, or
                            // the DropDownList rejects it.
                            ddlSeccional.SelectedValue = lblCodSeccional.Text;
                            ddlSeccional.Enabled = false;

                            DateTime tFecNac = oPESVBD.ObtenerFechaNacimientoEmpleado(codEmpleado);
                            // TimeSpan.Days is an int, so the division truncates: a birth date
                            // 9,000 days ago gives 9000 / 365 = 24, which selects "18 y 24 años".
                            int ano = Convert.ToInt32((DateTime.Now - tFecNac).Days / 365);
                            ddlSexo.Text = oPESVBD.ObtenerSexoEmpleado(codEmpleado);
                            // The bands cover whole years from 18 up, with 24, 30, 39, 50 and 60
                            // as upper ends and 61 or more as the last band; under 18 leaves the
                            // list's default selection in place.
                            if (ano >= 18 && ano < 25) ddlRangoEdad.Text = "18 y 24 años";
                            else if (ano >= 25 && ano < 31) ddlRangoEdad.Text = "25 y 30 años";
                            else if (ano >= 31 && ano < 40) ddlRangoEdad.Text = "31 y 39 años";
                            else if (ano >= 40 && ano < 51) ddlRangoEdad.Text = "40 y 50 años";
                            else if (ano >= 51 && ano < 61) ddlRangoEdad.Text = "51 y 60 años";
                            else if (ano >= 61) ddlRangoEdad.Text = "Más de 61 años";

                            // Internal users get cargo and contract type from the database;
                            // external users fill them in themselves because the else branch
                            // unlocks those fields.
                            txtCargo.Text = oPESVBD.ValidaEmpleadoCargo(codEmpleado);
                            txtTipoContrato.Text = oPESVBD.ValidaEmpleadoTipoContrato(codEmpleado);
                        }
                    }
                    else
                    {
                        // External users have no employee profile lookup here, so the fields that
                        // would be prefilled are opened for input.
                        ddlRangoEdad.Enabled = true;
                        ddlSexo.Enabled = true;
                        txtCargo.ReadOnly = false;
                        txtTipoContrato.ReadOnly = false;
                    }
                }

            }
        }

        /// <summary>
        /// Runs before Page_Load, so motor already exists when Page_Load and the event handlers use
        /// it.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            motor = new Motor((Certificado)Page.Session["Certificado"]);
            base.OnInit(e);
        }

        #region Eventos

        /// <summary>
        /// Checks the answers in form order, and each failed check overwrites lblMensajes, so only
        /// the message of the last failing question is shown. The record is written only when no
        /// check has failed.
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            lblMensajes.Text = "";

            // Every one of these parameters is assigned inside the success branch before
            // InsertarEncuesta is called, so the DBNull defaults are only initial values.
            object pCodEmpleado = DBNull.Value;

            object pNombreEmpleado = DBNull.Value;

            object pFecha = DBNull.Value;

            object pSeccional = DBNull.Value;

            object pCodCiudad = DBNull.Value;

            object pCodEdificio = DBNull.Value;

            object pDescSeccional = DBNull.Value;

            object pRangoEdad = DBNull.Value;

            object pTipoContrato = DBNull.Value;

            object pArea = DBNull.Value;

            object pCargoEmpleado = DBNull.Value;

            object pCargoConductor = DBNull.Value;

            object pLicenciaConduccion = DBNull.Value;

            object pCategoriaLicencia = DBNull.Value;

            object pVigenciaLicencia = DBNull.Value;

            object pExperienciaConduccion = DBNull.Value;

            object pTenidoAccidente = DBNull.Value;

            object pCircunstanciaAccidente = DBNull.Value;

            object pLugarAccidente = DBNull.Value;

            object pIncidenteTransito = DBNull.Value;

            object pInfraccionesTransito = DBNull.Value;

            object pQuienPlanifica = DBNull.Value;

            object pConduceVehiculo = DBNull.Value;

            object pKilometrosMes = DBNull.Value;

            object pConduceMasSeis = DBNull.Value;

            object pHorasDiaConduce = DBNull.Value;

            object pMediosDesplazamiento = DBNull.Value;

            object pKilometrosDiarios = DBNull.Value;

            object pTiempoDesplazamiento = DBNull.Value;

            object pRevisionVehiculo = DBNull.Value;

            object pFactoresInspeccion = DBNull.Value;

            object pMantenimientoPreventivo = DBNull.Value;

            object pConsideracionSeguridad = DBNull.Value;

            object pPausasActivas = DBNull.Value;

            object pMantenimientoDescanso = DBNull.Value;

            object pHorasDormir = DBNull.Value;

            object pTiempoDescansar = DBNull.Value;

            object pChequeosMedicos = DBNull.Value;

            object pChequeoMedicoDescripcion = DBNull.Value;

            object pCapacitacionesSeguridad = DBNull.Value;

            object pCapacitacionesSeguridadCual = DBNull.Value;

            object pUsodispositivos = DBNull.Value;

            object pManosLibres = DBNull.Value;

            object pLimitesVelocidad = DBNull.Value;

            object pConduceTomado = DBNull.Value;

            object pCinturonObligatorio = DBNull.Value;

            object pSobrecupoVehiculo = DBNull.Value;

            object pFactoresRiesgo = DBNull.Value;

            object pCausasRiesgo = DBNull.Value;

            object pPreocupaRama = DBNull.Value;

            object pFrecuenciaDesplazar = DBNull.Value;

            // An empty SelectedValue means no answer was chosen; a later failing check replaces
            // this message.
            if (ddlSeccional.SelectedValue == "") lblMensajes.Text = "Debe seleccionar una seccional";
            if (txtCiudad.Text == "") lblMensajes.Text = "Debe seleccionar una ciudad";
            if (txtEdificio.Text == "") lblMensajes.Text = "Debe seleccionar un edificio";
            if (ddlSexo.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un género";
            if (ddlRangoEdad.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un rango de edad";
            if (txtCargo.Text == "") lblMensajes.Text = "Debe registrar el cargo";
            if (txtTipoContrato.Text == "") lblMensajes.Text = "Debe registrar el tipo de contrato";
            if (ddlAreaTrabajo.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un área de trabajo";
            if (ddlCargoConductor.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 9.1";
            if (ddlLicenciaConduccion.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 10";
            // Licence category and validity are required only when question 10 is answered "Si";
            // otherwise whatever those boxes hold is still saved.
            if (ddlLicenciaConduccion.SelectedValue == "Si")
            {
                if (txtCategoriaLicencia.Text == "") lblMensajes.Text = "Debe registrar un Valor en la pregunta 10.1";
                if (txtVigenciaLicencia.Text == "") lblMensajes.Text = "Debe registrar un Valor en la pregunta 10.2";
            }
            if (txtExperienciaConduccion.Text == "") lblMensajes.Text = "Debe registrar un Valor en la pregunta 11";
            if (ddlTenidoAccidente.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 12";
            // Questions 12.1 and 12.2 are required only after an accident answer of "Si".
            if (ddlTenidoAccidente.SelectedValue == "Si")
            {
                if (ddlCircunstanciaAccidente.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 12.1";
                if (ddlLugarAccidente.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 12.2";
            }
            if (ddlIncidenteTransito.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 13";
            if (ddlInfraccionesTransito.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 14";
            if (ddlFrecuenciaDesplazar.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 15";
            if (ddlQuienPlanifica.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 16";
            if (ddlConduceVehiculo.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 17";
            if (ddlKilometrosMes.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 18";
            if (ddlConduceMasSeis.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 19";
            if (ddlHorasDiaConduce.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 20";
            if (ddlMediosDesplazamiento.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 21";
            if (ddlKilometrosDiarios.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 22";
            if (ddlTiempoDesplazamiento.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 23";
            if (ddlInspeccionVehiculo.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 24";
            // ddlFactoresInspeccion is a CheckBoxList; selected values are joined with ';' and the
            // trailing separator is cut, so picking A and B builds "A;B;" and stores "A;B".
            string vFactoresInspeccion = "";
            foreach (ListItem item in ddlFactoresInspeccion.Items)
            {
                if (item.Selected)
                    vFactoresInspeccion = vFactoresInspeccion + item.Value + ";";
            }
            if (vFactoresInspeccion.Length > 0) vFactoresInspeccion = vFactoresInspeccion.Substring(0, vFactoresInspeccion.Length - 1);
            if (vFactoresInspeccion == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 25";
            if (ddlRealizaMantenimiento.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 26";
            if (ddlConsideracionSeguridad.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 27";
            if (ddlPausasActivas.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 28";
            if (ddlMantenimientoDescanso.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 29";
            if (ddlHorasDormir.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 30";
            if (ddlTiempoDescansar.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 31";
            if (ddlChequeosMedicos.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 32";
            // The description in 32.1 is required only when medical check-ups are answered "Si".
            if (ddlChequeosMedicos.SelectedValue == "Si")
            {
                if (txtChequeoMedicoDescripcion.Text == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 32.1";
            }
            if (ddlCapacitacionesSeguridad.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 33";
            string vCapacitacionesSeguridad = "";
            // Any answer other than "Nunca" requires at least one training choice, including an
            // empty answer, whose question 34 message then overwrites the one for question 33;
            // with "Nunca" an empty list is stored.
            if (ddlCapacitacionesSeguridad.SelectedValue != "Nunca")
            {
                foreach (ListItem item in chkCapacitacionesSeguridadCual.Items)
                {
                    if (item.Selected)
                        vCapacitacionesSeguridad = vCapacitacionesSeguridad + item.Value + ";";
                }
                if (vCapacitacionesSeguridad.Length > 0) vCapacitacionesSeguridad = vCapacitacionesSeguridad.Substring(0, vCapacitacionesSeguridad.Length - 1);
                if (vCapacitacionesSeguridad == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 34";
            }
            if (ddlHabladoCelular.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 35";
            if (ddlManosLibres.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 36";
            if (ddlVelocidadSuperior.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 37";
            if (ddlEfectosAlcohol.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 38";
            if (ddlCinturonSeguridad.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 39";
            if (ddlSobrecupo.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 40";
            // Risk factors and causes are joined into ';'-separated strings the same way as the
            // inspection factors, and each needs at least one selection.
            string vFactoresRiesgo = "";
            foreach (ListItem item in chkFactoresRiesgo.Items)
            {
                if (item.Selected)
                    vFactoresRiesgo = vFactoresRiesgo + item.Value + ";";
            }
            if (vFactoresRiesgo.Length > 0) vFactoresRiesgo = vFactoresRiesgo.Substring(0, vFactoresRiesgo.Length - 1);
            if (vFactoresRiesgo == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 41";
            string vCausasRiesgo = "";
            foreach (ListItem item in chkCausasRiesgo.Items)
            {
                if (item.Selected)
                    vCausasRiesgo = vCausasRiesgo + item.Value + ";";
            }
            if (vCausasRiesgo.Length > 0) vCausasRiesgo = vCausasRiesgo.Substring(0, vCausasRiesgo.Length - 1);
            if (vCausasRiesgo == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 42";
            if (ddlPreocupaRama.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor en la pregunta 43";

            // An empty message label is the only signal that every check above passed.
            if (lblMensajes.Text == "")
            {
                try
                {
                    PESVPrc oPESVPrc = new PESVPrc(motor);

                    pCodEmpleado = codEmpleado;

                    pNombreEmpleado = txtNombreServidor.Text;

                    // One timestamp serves both the repeat check and the stored date, so both
                    // refer to the same day.
                    pFecha = DateTime.Now;
                    // The same-day check is repeated at submit time, so an answer saved after this
                    // page was loaded, for example from a second tab, blocks this insert.
                    if (oPESVPrc.ValidarRepeticionEncuesta(pCodEmpleado, pFecha) != 1)
                    {
                        // pSeccional comes from the label set by Page_Load or
                        // ddlSeccional_SelectedIndexChanged, while pDescSeccional is the list's
                        // own selected value.
                        pSeccional = lblCodSeccional.Text;

                        pCodCiudad = txtCodCiudad.Text;

                        pCodEdificio = txtCodEdificio.Text;

                        pDescSeccional = ddlSeccional.SelectedValue;

                        pRangoEdad = ddlRangoEdad.SelectedValue;

                        pTipoContrato = txtTipoContrato.Text;

                        pArea = ddlAreaTrabajo.SelectedValue;

                        pCargoEmpleado = txtCargo.Text;

                        pCargoConductor = ddlCargoConductor.SelectedValue;

                        pLicenciaConduccion = ddlLicenciaConduccion.SelectedValue;

                        pCategoriaLicencia = txtCategoriaLicencia.Text;

                        pVigenciaLicencia = txtVigenciaLicencia.Text;

                        pExperienciaConduccion = txtExperienciaConduccion.Text;

                        pTenidoAccidente = ddlTenidoAccidente.SelectedValue;

                        pCircunstanciaAccidente = ddlCircunstanciaAccidente.SelectedValue;

                        pLugarAccidente = ddlLugarAccidente.SelectedValue;

                        pIncidenteTransito = ddlIncidenteTransito.SelectedValue;

                        pInfraccionesTransito = ddlInfraccionesTransito.SelectedValue;

                        pQuienPlanifica = ddlQuienPlanifica.SelectedValue;

                        pConduceVehiculo = ddlConduceVehiculo.SelectedValue;

                        pKilometrosMes = ddlKilometrosMes.SelectedValue;

                        pConduceMasSeis = ddlConduceMasSeis.SelectedValue;

                        pHorasDiaConduce = ddlHorasDiaConduce.SelectedValue;

                        pMediosDesplazamiento = ddlMediosDesplazamiento.SelectedValue;

                        pKilometrosDiarios = ddlKilometrosDiarios.SelectedValue;

                        pTiempoDesplazamiento = ddlTiempoDesplazamiento.SelectedValue;

                        pRevisionVehiculo = ddlInspeccionVehiculo.SelectedValue;

                        // These four values are the ';'-joined strings built during validation,
                        // not control values.
                        pFactoresInspeccion = vFactoresInspeccion;

                        pMantenimientoPreventivo = ddlRealizaMantenimiento.SelectedValue;

                        pConsideracionSeguridad = ddlConsideracionSeguridad.SelectedValue;

                        pPausasActivas = ddlPausasActivas.SelectedValue;

                        pMantenimientoDescanso = ddlMantenimientoDescanso.SelectedValue;

                        pHorasDormir = ddlHorasDormir.SelectedValue;

                        pTiempoDescansar = ddlTiempoDescansar.SelectedValue;

                        pChequeosMedicos = ddlChequeosMedicos.SelectedValue;

                        pChequeoMedicoDescripcion = txtChequeoMedicoDescripcion.Text;

                        pCapacitacionesSeguridad = ddlCapacitacionesSeguridad.SelectedValue;

                        pCapacitacionesSeguridadCual = vCapacitacionesSeguridad;

                        pUsodispositivos = ddlHabladoCelular.SelectedValue;

                        pManosLibres = ddlManosLibres.SelectedValue;

                        pLimitesVelocidad = ddlVelocidadSuperior.SelectedValue;

                        pConduceTomado = ddlEfectosAlcohol.SelectedValue;

                        pCinturonObligatorio = ddlCinturonSeguridad.SelectedValue;

                        pSobrecupoVehiculo = ddlSobrecupo.SelectedValue;

                        pFactoresRiesgo = vFactoresRiesgo;

                        pCausasRiesgo = vCausasRiesgo;

                        pPreocupaRama = ddlPreocupaRama.SelectedValue;

                        pFrecuenciaDesplazar = ddlFrecuenciaDesplazar.SelectedValue;

                        // The key is the next value of the PESVENCUESTA_TSS sequence as a string;
                        // the arguments are positional, so their order must match InsertarEncuesta
                        // exactly, with pFrecuenciaDesplazar last although it is question 15.
                        oPESVPrc.InsertarEncuesta(motor.ValorSecuencia("PESVENCUESTA_TSS").ToString(), pCodEmpleado, pNombreEmpleado, pFecha, pSeccional, pCodCiudad, pCodEdificio, pDescSeccional, pRangoEdad, pTipoContrato, pArea, pCargoEmpleado, pCargoConductor,
                                                pLicenciaConduccion, pCategoriaLicencia, pVigenciaLicencia, pExperienciaConduccion, pTenidoAccidente, pCircunstanciaAccidente, pLugarAccidente, pIncidenteTransito, pInfraccionesTransito,
                                                pQuienPlanifica, pConduceVehiculo, pKilometrosMes, pConduceMasSeis, pHorasDiaConduce, pMediosDesplazamiento, pKilometrosDiarios, pTiempoDesplazamiento, pRevisionVehiculo, pFactoresInspeccion, pMantenimientoPreventivo,
                                                pConsideracionSeguridad, pPausasActivas, pMantenimientoDescanso, pHorasDormir, pTiempoDescansar, pChequeosMedicos, pChequeoMedicoDescripcion, pCapacitacionesSeguridad, pCapacitacionesSeguridadCual, pUsodispositivos,
                                                pManosLibres, pLimitesVelocidad, pConduceTomado, pCinturonObligatorio, pSobrecupoVehiculo, pFactoresRiesgo, pCausasRiesgo, pPreocupaRama, pFrecuenciaDesplazar);

                        lblMensajes.Text = "La encuesta fue registrada de manera exitosa";
                        // Disabling the button stops a second insert from this same rendered page.
                        btnAceptar.Enabled = false;
                    }
                    else
                    {
                        lblMensajes.Text = "Ya se registró una encuesta para la misma fecha y servidor";
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in the process layer is passed to UtilHG.EventoCatch and its
                    // message is shown in place of the success text.
                    UtilHG.EventoCatch(ex);
                    lblMensajes.Text = ex.Message;
                }
            }

        }
        /// <summary>
        /// Hides both licence panels first and shows them only for "Si", so moving away from "Si"
        /// hides them again.
        /// </summary>
        protected void ddlLicenciaConduccion_SelectedIndexChanged(object sender, EventArgs e)
        {
            pnlLicencia1.Visible = false;
            pnlLicencia2.Visible = false;
            if (ddlLicenciaConduccion.SelectedValue == "Si")
            {
                pnlLicencia1.Visible = true;
                pnlLicencia2.Visible = true;
            }
        }
        /// <summary>
        /// Shows the accident follow-up questions only while the answer is "Si".
        /// </summary>
        protected void ddlTenidoAccidente_SelectedIndexChanged(object sender, EventArgs e)
        {
            pnlAccidente.Visible = false;
            if (ddlTenidoAccidente.SelectedValue == "Si")
            {
                pnlAccidente.Visible = true;
            }
        }
        /// <summary>
        /// Shows the medical check-up description only while the answer is "Si".
        /// </summary>
        protected void ddlChequeosMedicos_SelectedIndexChanged(object sender, EventArgs e)
        {
            pnlChequeoMedico.Visible = false;
            if (ddlChequeosMedicos.SelectedValue == "Si")
            {
                pnlChequeoMedico.Visible = true;
            }
        }
        /// <summary>
        /// The panel is shown for every answer except "Nunca", including an empty one, matching the
        /// rule btnAceptar_Click uses for question 34.
        /// </summary>
        protected void ddlCapacitacionesSeguridad_SelectedIndexChanged(object sender, EventArgs e)
        {
            pnlCapacitacionesSeguridad.Visible = false;
            if (ddlCapacitacionesSeguridad.SelectedValue != "Nunca")
            {
                pnlCapacitacionesSeguridad.Visible = true;
            }
        }

        /// <summary>
        /// Resolves a typed city code to its name and limits the building search to that city.
        /// </summary>
        protected void txtCodCiudad_TextChanged(object sender, EventArgs e)
        {
            string vCiudad = "";
            using (var oPESVBD = new PESVBD(motor))
            {
                // The database is queried only for a non-empty numeric code; otherwise vCiudad
                // stays empty.
                if (txtCodCiudad.Text != "" && Validar.EsNumero(txtCodCiudad.Text)) vCiudad = oPESVBD.Ciudad(decimal.Parse(txtCodCiudad.Text));
            }
            // Clearing the message and the name first means an invalid or unknown code never
            // leaves an earlier city name on screen.
            lblMensajes.Text = "";
            txtCiudad.Text = "";
            string vMen = "";
            if (txtCodCiudad.Text != "" && !Validar.EsNumero(txtCodCiudad.Text)) vMen = "El Codigo de la Ciudad NO es valido";
            if (vMen == "" && txtCodCiudad.Text != "")
            {
                if (vCiudad == "") vMen = "La Ciudad no Existe";
                else txtCiudad.Text = vCiudad;
            }
            lblMensajes.Text = vMen;
            // The code is formatted with the invariant culture so the filter has no
            // culture-specific characters: "0012" becomes " CODCIUDAD = 12". An empty or invalid
            // code leaves nothing after the '='.
            string vCodCiudad = (txtCodCiudad.Text != "" && Validar.EsNumero(txtCodCiudad.Text)) ? decimal.Parse(txtCodCiudad.Text).ToString(System.Globalization.CultureInfo.InvariantCulture) : "";
            btnCodEdificio.Attributes.Add("onclick", BuscarJs.BuscarEdificio_TSSIl(" CODCIUDAD = " + vCodCiudad, txtCodEdificio.ClientID, txtEdificio.ClientID, false));
        }

        /// <summary>
        /// Same lookup as for the city, using oPESVBD.Edificio, and the search button is not
        /// rewired.
        /// </summary>
        protected void txtCodEdificio_TextChanged(object sender, EventArgs e)
        {
            string vEdificio = "";
            using (var oPESVBD = new PESVBD(motor))
            {
                if (txtCodEdificio.Text != "" && Validar.EsNumero(txtCodEdificio.Text)) vEdificio = oPESVBD.Edificio(decimal.Parse(txtCodEdificio.Text));
            }
            lblMensajes.Text = "";
            txtEdificio.Text = "";
            string vMen = "";
            if (txtCodEdificio.Text != "" && !Validar.EsNumero(txtCodEdificio.Text)) vMen = "El Codigo del Edificio NO es valido";
            if (vMen == "" && txtCodEdificio.Text != "")
            {
                if (vEdificio == "") vMen = "El Edificio no Existe";
                else txtEdificio.Text = vEdificio;
            }
            lblMensajes.Text = vMen;
        }

        #endregion

        /// <summary>
        /// Upper-cases the first character and every character that follows whitespace, leaving the
        /// rest as it is: "ana  maria PEREZ" becomes "Ana  Maria PEREZ". Null throws
        /// ArgumentNullException, and an empty string is returned unchanged.
        /// </summary>
        public static string Mayusculas(String value)
        {

            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (value.Length == 0)
            {
                return value;
            }

            //Primer caracter en mayúscula
            StringBuilder result = new StringBuilder(value);
            result[0] = Char.ToUpper(result[0]);

            //Siguiente caracter a un espacio en mayúscula
            for (int i = 1; i < result.Length; ++i)
            {
                // The test looks at the previous character in the builder; runs of spaces are
                // harmless because upper-casing whitespace changes nothing.
                if (Char.IsWhiteSpace(result[i - 1]))
                    result[i] = Char.ToUpper(result[i]);
            }
            return result.ToString();
        }

        /// <summary>
        /// Keeps lblCodSeccional, the value btnAceptar_Click saves as pSeccional, in step with the
        /// selected seccional.
        /// </summary>
        protected void ddlSeccional_SelectedIndexChanged(object sender, EventArgs e)
        {
            lblCodSeccional.Text = ddlSeccional.SelectedValue;
        }
    }
}
