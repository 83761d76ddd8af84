/*
 * Vehicle inspection form. Entering a plate fills brand, model and registration code from PESVBD,
 * hides the six pnlMoto panels when the class is "MOTOCICLETA", and puts the logged-in employee's
 * code into the driver field. The driver handler then checks that this driver is authorised for
 * the vehicle and that no inspection exists for today, and only then reveals pnlCompleto. The
 * Accept button re-checks the required fields and the duplicate rule, gathers every value into
 * object locals that default to DBNull, and inserts one row through PESVPrc keyed by a sequence
 * value.
 */
namespace EvbeLio.EL
{
    using System;
    using System.Web.UI.WebControls;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using ELBD = EvbeLio.EL.BD;
    using EVROLIN.HG.Web;
    using EvbeLio.EL.Proceso;

    public class InspeccionPESVUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Created in OnInit from the session certificate; every lookup, check and the insert go
        /// through it.
        /// </summary>
        private Motor motor;

        /// <summary>
        /// Read from Session["Usuario"] on each load; it is the default driver identification and
        /// the employee used in the duplicate checks and the insert.
        /// </summary>
        private decimal codEmpleado;
        private decimal CodEmpresaGuardar = 1;

        protected TextBox txtFecha;
        protected TextBox txtPlaca;
        protected Label lblIdPlaca;
        protected TextBox txtMarca;
        protected TextBox txtModelo;
        protected TextBox txtIdentificacionConductor;
        protected TextBox txtConductor;

        /// <summary>
        /// Hidden by the driver handler until an authorised driver with no inspection today is
        /// found.
        /// </summary>
        protected Panel pnlCompleto;
        protected TextBox txtLicencia;
        protected TextBox txtCategoria;
        protected TextBox txtDependencia;
        protected TextBox txtKilometraje;
        protected DropDownList ddlAplicaSeguroTerceros;
        protected Panel pnlSeguroTerceros;
        protected TextBox txtVencimientoSeguroTerceros;
        protected TextBox txtVencimientoSOAT;
        protected DropDownList ddlAplicaTecnicomecanica;
        protected Panel pnlTecnicomecanica;
        protected TextBox txtVencimientoTecnicomecanica;
        protected TextBox txtTarjetaOperacion;

        protected DropDownList ddlEncendidoMotor;
        protected DropDownList ddlLlantasRines;
        protected DropDownList ddlLucesParqueo;
        protected DropDownList ddlLucesDireccionales;
        protected DropDownList ddlLucesDelanteras;

        protected DropDownList ddlLucesTraseras;
        /// <summary>
        /// The six pnlMoto panels hold checklist items that are hidden for motorcycles;
        /// btnAceptar_Click validates their controls only while the panel is visible.
        /// </summary>
        protected Panel pnlMoto1;
        protected DropDownList ddlLimpiabrisas;
        protected DropDownList ddlPitoPrincipal;
        protected DropDownList ddlCojineria;
        protected DropDownList ddlEspejoRetrovisor;

        protected DropDownList ddlTableroInstrumentos;
        protected DropDownList ddlPlacas;
        protected Panel pnlMoto2;
        protected DropDownList ddlSenalCarretera;
        protected DropDownList ddlBloquesTacos;
        protected DropDownList ddlChalecosReflectivos;

        protected Panel pnlMoto3;
        protected DropDownList ddlExtintor;
        protected TextBox txtExtintorCapacidad;
        protected TextBox txtExtintorVencimiento;
        protected DropDownList ddlBotiquin;
        protected Panel pnlMoto4;
        protected DropDownList ddlLinterna;
        protected Panel pnlMoto5;
        protected DropDownList ddlGato;
        protected DropDownList ddlPalanca;
        protected DropDownList ddlCruceta;
        protected DropDownList ddlJuegoLlaves;
        protected Panel pnlMoto6;
        protected DropDownList ddlLlantaRepuesto;
        protected DropDownList ddlAlicates;

        protected DropDownList ddlFrenoPrincipal;
        protected DropDownList ddlFrenoLiquido;

        protected DropDownList ddlAceiteMotor;
        protected DropDownList ddlNivelRefrigerante;
        protected DropDownList ddlMangueras;
        protected DropDownList ddlVentiladorCorreas;
        protected DropDownList ddlCablesElectricos;
        protected DropDownList ddlLubricacion;

        protected DropDownList ddlBateria;
        protected DropDownList ddlFugas;
        protected TextBox txtObservaciones;
        protected Button btnAceptar;
        protected Label lblMensajes;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Startup scripts are registered on every load, since they are not kept across
            // postbacks.
            this.Page.RegisterStartupScript("MaxLength", Scripts.ControlMaxLength());
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            codEmpleado = Convert.ToDecimal(Session["Usuario"]);
            this.CodEmpresaGuardar = 1;
            // Overwritten on every request, postbacks included, so the box always shows today in
            // MM/dd/yyyy; the saved date is DateTime.Now taken in btnAceptar_Click, not this text.
            txtFecha.Text = DateTime.Now.ToString("MM/dd/yyyy");
        }

        protected override void OnInit(System.EventArgs e)
        {
            this.motor = new Motor((Certificado)this.Page.Session["Certificado"]);
            base.OnInit(e);
        }

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            lblMensajes.Text = "";

            // This local codEmpleado hides the field of the same name and is filled from the field
            // just before the duplicate check.
            object codEmpleado = DBNull.Value;
            // Every value starts as DBNull so that optional fields not set below reach
            // InsertarInspeccion as database nulls.
            object Fecha = DBNull.Value;
            object Placa = DBNull.Value;

            object Marca = DBNull.Value;
            object Modelo = DBNull.Value;
            object IdentificacionConductor = DBNull.Value;
            object Conductor = DBNull.Value;
            object Licencia = DBNull.Value;
            object LicenciaCategoria = DBNull.Value;
            object Dependencia = DBNull.Value;
            object Kilometraje = DBNull.Value;
            object AplicaSeguroTerceros = DBNull.Value;
            object VencimientoSeguroTerceros = DBNull.Value;
            object VencimientoSOAT = DBNull.Value;
            object AplicaTecnicomecanica = DBNull.Value;
            object VencimientoTecnicomecanica = DBNull.Value;
            object TarjetaOperacion = DBNull.Value;
            object EstadoEncendidoMotor = DBNull.Value;
            object EstadoLlantaRines = DBNull.Value;
            object EstadoLucesParqueo = DBNull.Value;
            object EstadoLucesDireccionales = DBNull.Value;
            object EstadoLucesDelanteras = DBNull.Value;
            object EstadoLucesTraseras = DBNull.Value;
            object EstadoLimpiabrisas = DBNull.Value;
            object EstadoPitoPrincipal = DBNull.Value;
            object EstadoCojineria = DBNull.Value;
            object EstadoEspejoRetrovisor = DBNull.Value;
            object EstadoTableroInstrumentos = DBNull.Value;
            object EstadoPlacas = DBNull.Value;
            object EstadoSenalCarretera = DBNull.Value;
            object EstadoBloquesTacos = DBNull.Value;
            object EstadoChalecoReflectivo = DBNull.Value;
            object EstadoExtintor = DBNull.Value;
            object EstadoExtintorCapacidad = DBNull.Value;
            object FechaVencimientoExtintor = DBNull.Value;
            object EstadoBotiquin = DBNull.Value;
            object EstadoLinterna = DBNull.Value;
            object EstadoGato = DBNull.Value;
            object EstadoPalanca = DBNull.Value;
            object EstadoCruceta = DBNull.Value;
            object EstadoJuegoLlaves = DBNull.Value;
            object EstadoLlantaRepuesto = DBNull.Value;
            object EstadoAlicate = DBNull.Value;
            object EstadoFrenoPrincipal = DBNull.Value;
            object EstadoFrenoLiquido = DBNull.Value;
            object EstadoAceiteMotor = DBNull.Value;
            object EstadoNivelRefrigerante = DBNull.Value;
            object EstadoMangueras = DBNull.Value;
            object EstadoVentiladorCorreas = DBNull.Value;
            object EstadoCablesElectricos = DBNull.Value;
            object EstadoLubricacion = DBNull.Value;
            object EstadoBateria = DBNull.Value;
            object EstadoFuga = DBNull.Value;
            object Observaciones = DBNull.Value;

            // Each failed check overwrites lblMensajes, so the user sees the message of the last
            // failing check in this order: with plate and mileage both empty, the mileage message
            // appears. Any non-empty message stops the save.
            if (txtFecha.Text == "") lblMensajes.Text = "Debe registrar una fecha";
            if (txtPlaca.Text == "") lblMensajes.Text = "Debe registrar una placa";
            // Brand, model and driver name are filled by the lookups in the text-changed handlers,
            // so these checks also report a plate or driver that those lookups did not resolve.
            if (txtMarca.Text == "") lblMensajes.Text = "Debe registrar una placa válida";
            if (txtModelo.Text == "") lblMensajes.Text = "Debe registrar una placa válida";
            if (txtIdentificacionConductor.Text == "") lblMensajes.Text = "Debe registrar una identificación de conductor";
            if (txtConductor.Text == "") lblMensajes.Text = "Debe registrar una identificación de conductor válida";
            if (txtLicencia.Text == "") lblMensajes.Text = "Debe registrar una Licencia de Conducción";
            if (txtCategoria.Text == "") lblMensajes.Text = "Debe registrar una categoría para la licencia de conducción";
            if (txtDependencia.Text == "") lblMensajes.Text = "Debe registrar una dependencia";
            if (txtKilometraje.Text == "") lblMensajes.Text = "Debe registrar el kilometraje";
            if (ddlAplicaSeguroTerceros.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor para Aplica Seguro de Terceros";
            // The expiry date is required only when "Si" is chosen, matching the panel shown by
            // the dropdown's handler.
            if (ddlAplicaSeguroTerceros.SelectedValue == "Si") { if (txtVencimientoSeguroTerceros.Text == "") lblMensajes.Text = "Debe registrar la fecha de vencimiento del seguro de terceros"; }
            if (txtVencimientoSOAT.Text == "") lblMensajes.Text = "Debe registrar la fecha de vencimiento del SOAT";
            if (ddlAplicaTecnicomecanica.SelectedValue == "") lblMensajes.Text = "Debe seleccionar un Valor para Aplica Tecnicomecánica";
            if (ddlAplicaTecnicomecanica.SelectedValue == "Si") { if (txtVencimientoTecnicomecanica.Text == "") lblMensajes.Text = "Debe registrar la fecha de vencimiento de la Revisión Tecnicomecánica y de gases"; }

            // Every checklist dropdown needs a non-empty selection; the empty value counts as not
            // answered.
            if (ddlEncendidoMotor.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Estado General";
            if (ddlLlantasRines.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Estado General";
            if (ddlLucesParqueo.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Estado General";
            if (ddlLucesDireccionales.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Estado General";
            if (ddlLucesDelanteras.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Estado General";
            if (ddlLucesTraseras.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Estado General";
            // Items inside a pnlMoto panel are checked only while the panel is visible, that is,
            // not after a plate whose class was "MOTOCICLETA".
            if (pnlMoto1.Visible) { if (ddlLimpiabrisas.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Estado General"; }
            if (ddlPitoPrincipal.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Estado General";
            if (ddlCojineria.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Estado General";
            if (ddlEspejoRetrovisor.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Estado General";
            if (ddlTableroInstrumentos.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Estado General";
            if (ddlPlacas.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Estado General";
            if (pnlMoto2.Visible)
            {
                if (ddlSenalCarretera.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Dispositivos de Seguridad";
                if (ddlBloquesTacos.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Dispositivos de Seguridad";
            }
            if (ddlChalecosReflectivos.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Dispositivos de Seguridad";
            if (pnlMoto3.Visible)
            {
                if (ddlExtintor.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Dispositivos de Seguridad";
                if (txtExtintorCapacidad.Text == "") lblMensajes.Text = "Información incompleta para la sección Dispositivos de Seguridad";
                if (txtExtintorVencimiento.Text == "") lblMensajes.Text = "Información incompleta para la sección Dispositivos de Seguridad";
            }
            if (ddlBotiquin.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Dispositivos de Seguridad";
            if (pnlMoto4.Visible) { if (ddlLinterna.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Dispositivos de Seguridad"; }
            if (pnlMoto5.Visible)
            {
                if (ddlGato.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Herramientas Básicas";
                if (ddlPalanca.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Herramientas Básicas";
                if (ddlCruceta.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Herramientas Básicas";
            }
            if (ddlJuegoLlaves.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Herramientas Básicas";
            if (pnlMoto6.Visible) { if (ddlLlantaRepuesto.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Herramientas Básicas"; }
            if (ddlAlicates.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Herramientas Básicas";
            if (ddlFrenoPrincipal.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Sistema de Frenos";
            if (ddlFrenoLiquido.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Sistema de Frenos";

            if (ddlAceiteMotor.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Inspección Interna";
            if (ddlNivelRefrigerante.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Inspección Interna";
            if (ddlMangueras.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Inspección Interna";
            if (ddlVentiladorCorreas.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Inspección Interna";
            if (ddlCablesElectricos.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Inspección Interna";
            if (ddlLubricacion.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Inspección Interna";
            if (ddlBateria.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Inspección Interna";
            if (ddlFugas.SelectedValue == "") lblMensajes.Text = "Información incompleta para la sección Inspección Interna";

            // Saving happens only when no check above set a message.
            if (lblMensajes.Text == "")
            {
                try
                {
                    ELProceso.PESVPrc prcPESV = new ELProceso.PESVPrc(this.motor);
                    codEmpleado = this.codEmpleado;
                    // The inspection date is the server's current time, not the value in txtFecha.
                    Fecha = DateTime.Now;
                    Placa = txtPlaca.Text;

                    // Repeating the check here catches an inspection saved after the form was
                    // revealed. A result of 1 means a matching inspection exists (see the else
                    // message), and any other value lets the insert go ahead.
                    if (prcPESV.ValidarRepeticionInspeccion(codEmpleado, Fecha, Placa) != 1)
                    {
                        Marca = txtMarca.Text;
                        Modelo = txtModelo.Text;
                        IdentificacionConductor = txtIdentificacionConductor.Text;
                        Conductor = txtConductor.Text;
                        Licencia = txtLicencia.Text;
                        LicenciaCategoria = txtCategoria.Text;
                        Dependencia = txtDependencia.Text;
                        Kilometraje = txtKilometraje.Text;
                        AplicaSeguroTerceros = ddlAplicaSeguroTerceros.SelectedValue;
                        // The third-party insurance and technical-review dates stay DBNull unless
                        // "Si" is selected. Convert.ToDateTime throws on text it cannot parse, and
                        // the catch below turns that into the shown message.
                        if (ddlAplicaSeguroTerceros.SelectedValue == "Si") VencimientoSeguroTerceros = Convert.ToDateTime(txtVencimientoSeguroTerceros.Text);
                        VencimientoSOAT = Convert.ToDateTime(txtVencimientoSOAT.Text);
                        AplicaTecnicomecanica = ddlAplicaTecnicomecanica.SelectedValue;
                        if (ddlAplicaTecnicomecanica.SelectedValue == "Si") VencimientoTecnicomecanica = Convert.ToDateTime(txtVencimientoTecnicomecanica.Text);
                        TarjetaOperacion = txtTarjetaOperacion.Text;
                        EstadoEncendidoMotor = ddlEncendidoMotor.SelectedValue;
                        EstadoLlantaRines = ddlLlantasRines.SelectedValue;
                        EstadoLucesParqueo = ddlLucesParqueo.SelectedValue;
                        EstadoLucesDireccionales = ddlLucesDireccionales.SelectedValue;
                        EstadoLucesDelanteras = ddlLucesDelanteras.SelectedValue;
                        EstadoLucesTraseras = ddlLucesTraseras.SelectedValue;
                        // Controls in hidden pnlMoto panels are still read, so their current
                        // selection, possibly empty, is stored too.
                        EstadoLimpiabrisas = ddlLimpiabrisas.SelectedValue;
                        EstadoPitoPrincipal = ddlPitoPrincipal.SelectedValue;
                        EstadoCojineria = ddlCojineria.SelectedValue;
                        EstadoEspejoRetrovisor = ddlEspejoRetrovisor.SelectedValue;
                        EstadoTableroInstrumentos = ddlTableroInstrumentos.SelectedValue;
                        EstadoPlacas = ddlPlacas.SelectedValue;
                        EstadoSenalCarretera = ddlSenalCarretera.SelectedValue;
                        EstadoBloquesTacos = ddlBloquesTacos.SelectedValue;
                        EstadoChalecoReflectivo = ddlChalecosReflectivos.SelectedValue;
                        EstadoExtintor = ddlExtintor.SelectedValue;
                        EstadoExtintorCapacidad = txtExtintorCapacidad.Text;
                        // The extinguisher expiry stays DBNull when the box is empty, which
                        // validation allows only while pnlMoto3 is hidden.
                        if (txtExtintorVencimiento.Text.Length > 0) FechaVencimientoExtintor = Convert.ToDateTime(txtExtintorVencimiento.Text);
                        EstadoBotiquin = ddlBotiquin.SelectedValue;
                        EstadoLinterna = ddlLinterna.SelectedValue;
                        EstadoGato = ddlGato.SelectedValue;
                        EstadoPalanca = ddlPalanca.SelectedValue;
                        EstadoCruceta = ddlCruceta.SelectedValue;
                        EstadoJuegoLlaves = ddlJuegoLlaves.SelectedValue;
                        EstadoLlantaRepuesto = ddlLlantaRepuesto.SelectedValue;
                        EstadoAlicate = ddlAlicates.SelectedValue;
                        EstadoFrenoPrincipal = ddlFrenoPrincipal.SelectedValue;
                        EstadoFrenoLiquido = ddlFrenoLiquido.SelectedValue;
                        EstadoAceiteMotor = ddlAceiteMotor.SelectedValue;
                        EstadoNivelRefrigerante = ddlNivelRefrigerante.SelectedValue;
                        EstadoMangueras = ddlMangueras.SelectedValue;
                        EstadoVentiladorCorreas = ddlVentiladorCorreas.SelectedValue;
                        EstadoCablesElectricos = ddlCablesElectricos.SelectedValue;
                        EstadoLubricacion = ddlLubricacion.SelectedValue;
                        EstadoBateria = ddlBateria.SelectedValue;
                        EstadoFuga = ddlFugas.SelectedValue;
                        Observaciones = txtObservaciones.Text;
                        // The first argument is the value ValorSecuencia returns for
                        // "PESVINSPECCION_TSS", as a string; the rest follow the order of the
                        // locals declared above.
                        prcPESV.InsertarInspeccion(this.motor.ValorSecuencia("PESVINSPECCION_TSS").ToString(), codEmpleado, Fecha, Placa, Marca, Modelo, IdentificacionConductor, Conductor, Licencia, LicenciaCategoria, Dependencia, Kilometraje,
                            AplicaSeguroTerceros, VencimientoSeguroTerceros, VencimientoSOAT, AplicaTecnicomecanica, VencimientoTecnicomecanica, TarjetaOperacion, EstadoEncendidoMotor, EstadoLlantaRines, EstadoLucesParqueo,
                            EstadoLucesDireccionales, EstadoLucesDelanteras, EstadoLucesTraseras, EstadoLimpiabrisas, EstadoPitoPrincipal, EstadoCojineria, EstadoEspejoRetrovisor, EstadoTableroInstrumentos,
                            EstadoPlacas, EstadoSenalCarretera, EstadoBloquesTacos, EstadoChalecoReflectivo, EstadoExtintor, EstadoExtintorCapacidad, FechaVencimientoExtintor, EstadoBotiquin, EstadoLinterna, EstadoGato,
                            EstadoPalanca, EstadoCruceta, EstadoJuegoLlaves, EstadoLlantaRepuesto, EstadoAlicate, EstadoFrenoPrincipal, EstadoFrenoLiquido, EstadoAceiteMotor, EstadoNivelRefrigerante, EstadoMangueras,
                            EstadoVentiladorCorreas, EstadoCablesElectricos, EstadoLubricacion, EstadoBateria, EstadoFuga, Observaciones);
                        lblMensajes.Text = "La inspección fue registrada de manera exitosa";
                        // Disabling the button blocks a second submit of the same form from this
                        // page state.
                        btnAceptar.Enabled = false;
                    }
                    else
                    {
                        lblMensajes.Text = "Ya se registró una inspección para la misma fecha, placa y conductor";
                    }
                }
                catch (Exception t)
                {
                    // A failure in the duplicate check, a date conversion or the insert is passed
                    // to UtilHG.EventoCatch, and its message is shown to the user.
                    UtilHG.EventoCatch(t);
                    lblMensajes.Text = t.Message;
                }
            }

        }

        protected void ddlAplicaSeguroTerceros_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The panel is hidden first and shown only for "Si", so any other choice, the empty
            // one included, hides the expiry date fields.
            pnlSeguroTerceros.Visible = false;
            if (ddlAplicaSeguroTerceros.SelectedValue == "Si")
            {
                pnlSeguroTerceros.Visible = true;
            }
        }

        protected void ddlAplicaTecnicomecanica_SelectedIndexChanged(object sender, EventArgs e)
        {
            pnlTecnicomecanica.Visible = false;
            if (ddlAplicaTecnicomecanica.SelectedValue == "Si")
            {
                pnlTecnicomecanica.Visible = true;
            }
        }

        protected void txtPlaca_TextChanged(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
            // All six panels are shown first so that an earlier motorcycle plate does not leave
            // them hidden for a new vehicle.
            pnlMoto1.Visible = true;
            pnlMoto2.Visible = true;
            pnlMoto3.Visible = true;
            pnlMoto4.Visible = true;
            pnlMoto5.Visible = true;
            pnlMoto6.Visible = true;
            // With an empty plate nothing is looked up, so brand, model, lblIdPlaca and the driver
            // fields keep their earlier values.
            if (txtPlaca.Text != "")
            {
                using (ELBD.PESVBD bdPESV = new ELBD.PESVBD(this.motor))
                {
                    // There are four separate ObtenerInfoVehiculo calls, each naming the column to
                    // fetch; lblIdPlaca keeps the registration code that the driver lookup needs.
                    txtMarca.Text = bdPESV.ObtenerInfoVehiculo(txtPlaca.Text, "Marca");
                    txtModelo.Text = bdPESV.ObtenerInfoVehiculo(txtPlaca.Text, "Modelo");
                    lblIdPlaca.Text = bdPESV.ObtenerInfoVehiculo(txtPlaca.Text, "CodRegistro");
                    // Only the exact uppercase class "MOTOCICLETA" hides the panels.
                    if (bdPESV.ObtenerInfoVehiculo(txtPlaca.Text, "Clase") == "MOTOCICLETA")
                    {
                        pnlMoto1.Visible = false;
                        pnlMoto2.Visible = false;
                        pnlMoto3.Visible = false;
                        pnlMoto4.Visible = false;
                        pnlMoto5.Visible = false;
                        pnlMoto6.Visible = false;
                    }
                    // The logged-in employee is proposed as driver. The driver handler is then
                    // called directly with null arguments, which it does not use, so authorisation
                    // and the duplicate check run in the same postback.
                    txtIdentificacionConductor.Text = codEmpleado.ToString();
                    txtIdentificacionConductor_TextChanged(null, null);
                }
            }
        }

        protected void txtIdentificacionConductor_TextChanged(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
            // The full form is hidden first and revealed only if both checks below pass.
            pnlCompleto.Visible = false;
            // Both the driver identification and lblIdPlaca, which only the plate handler fills,
            // must be present; otherwise the form stays hidden and no message is shown.
            if (txtIdentificacionConductor.Text.Length > 0 && lblIdPlaca.Text.Length > 0)
            {
                using (ELBD.PESVBD bdPESV = new ELBD.PESVBD(this.motor))
                {
                    txtConductor.Text = bdPESV.ObtenerInfoVehiculoConductor(lblIdPlaca.Text, txtIdentificacionConductor.Text);
                    // An empty name means the driver is not authorised for this vehicle, so the
                    // identification is cleared and another must be entered.
                    if (txtConductor.Text == "")
                    {
                        txtIdentificacionConductor.Text = "";
                        lblMensajes.Text = "La identificación del conductor no se encuentra registrada como autorizado para el vehículo";
                    }
                    else
                    {
                        ELProceso.PESVPrc prcPESV = new ELProceso.PESVPrc(this.motor);
                        // The duplicate check uses the logged-in employee code, the current time
                        // and the plate text, not the identification typed in the box; the same
                        // check runs again before saving.
                        if (prcPESV.ValidarRepeticionInspeccion(this.codEmpleado, DateTime.Now, txtPlaca.Text) != 1)
                        {
                            pnlCompleto.Visible = true;
                        }
                        else
                        {
                            lblMensajes.Text = "Ya se registró una inspección para la misma fecha, placa y conductor";
                        }
                    }
                }
            }
        }

    }
}
