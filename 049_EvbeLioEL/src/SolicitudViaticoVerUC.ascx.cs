/*
 * Shows one existing travel-allowance request, picked by CodSolicitudViatico, as a read-only form.
 * OnInit builds the shared Motor and the two process objects from the session certificate.
 * Page_Load then runs CargueInicial only on the first request. CargueInicial fills the request and
 * employee sections, sets every text box to read-only, and then shows or hides optional sections
 * from configuration values. The order matters: the visibility checks read txtFechaIni and the
 * bound gvTipoViatico rows, and CargarSolicitudViatico fills both first. Any exception is caught
 * in CargueInicial and its message is shown in lblMensajes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

using EvbeLio.VT.Proceso;

namespace EvbeLio.EL
{
    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/awk45z6h(v=vs.140).aspx
    /// </summary>
    public partial class SolicitudViaticoVerUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Created in OnInit and reused by every loader. It also holds the last record or employee
        /// loaded, which later steps read back.
        /// </summary>
        private SolicitudViaticoPrc prcSolicitudViatico;
        private ClasesGeneralesPrc prcClasesGenerales;

        /// <summary>
        /// Built from the session "Certificado". The process objects and the calendar helper in
        /// ValidarNumeroMemorando share it.
        /// </summary>
        private Motor motor;

        // Identificador
        public decimal CodSolicitudViatico { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Cleared on every request, so an error message from an earlier request does not stay
            // on screen.
            lblMensajes.Text = string.Empty;

            // Set on every load, before any process call, including postbacks.
            prcSolicitudViatico.EsHumanoEL = true;

            // On postback nothing is reloaded, and the controls keep whatever the first load wrote
            // into them.
            if (!Page.IsPostBack)
                CargueInicial();
        }

        protected override void OnInit(EventArgs e)
        {
            // OnInit runs before Page_Load, so the process objects exist by the time the fields
            // are used.
            this.motor = new Motor(
                (Certificado)Page.Session["Certificado"]
            );
            this.prcSolicitudViatico = new SolicitudViaticoPrc(this.motor);
            this.prcClasesGenerales = new ClasesGeneralesPrc(this.motor);
            base.OnInit(e);
        }

        public void CargueInicial()
        {
            try
            {
                // When no identifier was assigned (zero), the control stays empty and no error is
                // shown.
                if (CodSolicitudViatico == 0) return;

                // Must come before the steps below: it fills txtFechaIni and binds gvTipoViatico,
                // and those are what ValidarNumeroMemorando and HabilitarRutaTerrestre read.
                CargarSolicitudViatico();
                CargarDatosEmpleado(codEmpleado: prcSolicitudViatico.CodEmpleado);

                // Walks the control tree after the data is loaded, so the values stay visible but
                // cannot be edited.
                DeshabilitarControles(Controls);

                ValidarNumeroCDP(codTipoRubro: prcSolicitudViatico.CodTipoRubro.ToString());
                ValidarNumeroMemorando(codEmpleado: prcSolicitudViatico.CodEmpleado);
                HabilitarRutaTerrestre();

                // Se muestra u oculta la seccion de informacion del empleado.
                pnlInfoEmpleado.Visible = prcClasesGenerales.Configuracion(Config.GestionarDatosTrabajador, "S").Equals("S");

                // Se muestra u oculta la seccion para consultar el tipo de rubro.
                pnlTipoRubro.Visible = prcClasesGenerales.Configuracion(Config.ConsultarTipoRubroNavegadorViaticos, "S").Equals("S");

                // Se muestra u oculta la seccion de datos se gastos asignados.
                pnlGastosReconocidos.Visible = prcClasesGenerales.Configuracion(Config.ViaticosMostrarDatosGastoAsignado, "S").Equals("S");

                // Se muestra u oculta la seccion del valor viatico.
                if (!prcClasesGenerales.Configuracion(Config.ValorViatico, "1").Equals("1"))
                {
                    // This hide-and-zero step runs after CargarSolicitudViatico, so it overwrites
                    // the stored daily value with "0".
                    lblValorDia.Visible = false;
                    txtValorDia.Visible = false;
                    txtValorDia.Text = "0";
                }

                // Rellenar la descripción en las etiquetas pertintentes desde la tabla de nombrado de etiquetas por base de datos.
                lblObjetoGasto.Text = prcClasesGenerales.ObtenerEtiqueta("VTSolicitudObjetoGasto", "Objeto Gasto");
            }
            catch (Exception exception)
            {
                // The error is passed to the shared handler and then shown to the user instead of
                // being rethrown. Sections that loaded before the failure keep their values.
                UtilHG.EventoCatch(exception);
                lblMensajes.Text = exception.Message;
            }
        }

        /// <summary>
        /// Reads the request into prcSolicitudViatico and copies its fields into the form. A
        /// missing record raises an ApplicationException, which CargueInicial turns into a screen
        /// message.
        /// </summary>
        private void CargarSolicitudViatico()
        {
            // Modelos.
            prcSolicitudViatico.Seleccionar(CodSolicitudViatico);

            if (prcSolicitudViatico.Existe)
            {
                // Subtitulo.
                txtTipoSolicitud.Text = prcSolicitudViatico.TipoSolicitud == "N" ? "Normal" : prcSolicitudViatico.TipoSolicitud == "E" ? "Extraordinaria" : prcSolicitudViatico.TipoSolicitud;
                txtModoSolicitud.Text = prcClasesGenerales.ValidarModoSolicitud(modoSolicitud: prcSolicitudViatico.ModoSolicitud);

                // Seccion datos generales.
                txtObjetoGasto.Text = prcClasesGenerales.ValidarObjetoGasto(codObjetoGasto: prcSolicitudViatico.CodObjetoGasto.ToString());
                // This must run before the next line, because the "Otro" text is filled only when
                // that box was made visible.
                HabilitarObjetoGastoOtro(codObjetoGasto: prcSolicitudViatico.CodObjetoGasto); // Habilitar "Otro" objeto del gasto.
                if (txtObjetoGastoOtro.Visible && !prcSolicitudViatico.IsObjetoGastoOtroNull) txtObjetoGastoOtro.Text = prcSolicitudViatico.ObjetoGastoOtro;
                txtFechaIni.Text = prcSolicitudViatico.FechaIni.ToShortDateString();
                // Hour and minute are padded to two digits. For example, a start at 7:05 gives
                // "07" and "05".
                txtHoraIni.Text = prcSolicitudViatico.FechaIni.Hour.ToString().PadLeft(2, '0');
                txtMinutosIni.Text = prcSolicitudViatico.FechaIni.Minute.ToString().PadLeft(2, '0');
                txtFechaFin.Text = prcSolicitudViatico.FechaFin.ToShortDateString();
                txtHoraFin.Text = prcSolicitudViatico.FechaFin.Hour.ToString().PadLeft(2, '0');
                txtMinutosFin.Text = prcSolicitudViatico.FechaFin.Minute.ToString().PadLeft(2, '0');
                txtNumeroDias.Text = prcSolicitudViatico.NumeroDias.ToString();
                // The rubro type is filled only when the same configuration flag that shows
                // pnlTipoRubro is "S".
                if (prcClasesGenerales.Configuracion(Config.ConsultarTipoRubroNavegadorViaticos, "S").Equals("S")) txtTipoRubro.Text = prcClasesGenerales.ValidarTipoRubro(codigo: prcSolicitudViatico.CodTipoRubro.ToString());
                txtRutaTerrestre.Text = prcSolicitudViatico.RutaTerrestre;
                txtValorDia.Text = prcSolicitudViatico.ValorDia.ToString();
                txtTotalViatico.Text = prcSolicitudViatico.TotalViatico.ToString();

                // Seccion de datos de gastos reconocidos.
                CargarGastosAsignados();

                // Seccion adicional.
                if (!prcSolicitudViatico.IsNumeroCDPNull)
                {
                    // Nullable columns are checked through their Is...Null flags before they are
                    // read, so a missing value leaves the box empty.
                    txtNumeroCDP.Text = prcSolicitudViatico.NumeroCDP;
                }
                if (!prcSolicitudViatico.IsNumeroMemorandoNull) txtNumeroMemorando.Text = prcSolicitudViatico.NumeroMemorando;
                if (!prcSolicitudViatico.IsObservacionesNull) txtObservaciones.Text = prcSolicitudViatico.Observaciones;

                // Seccion de origen destino.
                CargarOrigenDestino();

                // Seccion de tipos viatico.
                CargarTipoViatico();
            }
            else
            {
                throw new ApplicationException(message: $"No se puede visualizar. No se encontro el registro con identificador {CodSolicitudViatico}");
            }
        }

        /// <summary>
        /// Loads the employee and fills the personal and job fields. It throws when the employee
        /// has no current valid record.
        /// </summary>
        private void CargarDatosEmpleado(decimal codEmpleado)
        {
            // Modelos.
            prcSolicitudViatico.CargarDatosEmpleado(codEmpleado: codEmpleado);
            if (!prcSolicitudViatico.ExisteEmpleado)
                throw new ApplicationException("El empleado seleccionado no tiene un registro actual válido");

            // Seccion informacion del empleado.
            txtCodEmpleado.Text = codEmpleado.ToString(); txtCodEmpleado.Enabled = false;
            txtEmpleado.Text = prcSolicitudViatico.Empleado; txtEmpleado.Enabled = false;

            // Informacion personal.
            txtFechaNacimiento.Text = prcSolicitudViatico.FechaNacimiento.ToShortDateString(); txtFechaNacimiento.Enabled = false;
            // The if guards only the text assignment. The box is disabled in every case.
            if (!prcSolicitudViatico.IsMovilNull) txtNumeroCelular.Text = prcSolicitudViatico.Movil; txtNumeroCelular.Enabled = false;

            // Informacion laboral.
            txtCargo.Text = prcSolicitudViatico.Cargo; txtCargo.Enabled = false;
            txtGrado.Text = prcSolicitudViatico.Grado; txtGrado.Enabled = false;
            txtDependencia.Text = prcSolicitudViatico.Dependencia; txtDependencia.Enabled = false;
            txtBasico.Text = prcSolicitudViatico.Basico.ToString(); txtBasico.Enabled = false;
            // A null contract number marks a staff employee: the base amount is labelled "Salario"
            // and the contract fields are hidden. Otherwise the person is a contractor, the label
            // reads "Honorarios", and the contract dates and number are shown.
            if (prcSolicitudViatico.IsNumeroContratoNull) // Funcionario de planta.
            {
                lblBasico.Text = "Salario";

                lblFechaIniContrato.Visible = false; txtFechaIniContrato.Visible = false;
                lblFechaFinContrato.Visible = false; txtFechaFinContrato.Visible = false;
                lblNumeroContrato.Visible = false; txtNumeroContrato.Visible = false;
            }
            else // Contratista OPS.
            {
                lblBasico.Text = "Honorarios";
                lblFechaIniContrato.Visible = true; txtFechaIniContrato.Visible = true; txtFechaIniContrato.Text = prcSolicitudViatico.FechaIniContrato.ToShortDateString();
                lblFechaFinContrato.Visible = true; txtFechaFinContrato.Visible = true; txtFechaFinContrato.Text = prcSolicitudViatico.FechaFinContrato.ToShortDateString();
                lblNumeroContrato.Visible = true; txtNumeroContrato.Visible = true; txtNumeroContrato.Text = prcSolicitudViatico.NumeroContrato;
            }
            // Disabled in both branches, whether or not the contract fields are visible.
            txtFechaIniContrato.Enabled = false; txtFechaFinContrato.Enabled = false; txtNumeroContrato.Enabled = false;
            txtCentroCosto.Text = prcSolicitudViatico.CentroCosto; txtCentroCosto.Enabled = false;
        }

        private void CargarGastosAsignados()
        {
            // The list is cleared first, so loading it again does not duplicate items.
            lstGastoAsignado.Items.Clear();
            LsSel gastosAsignados = prcClasesGenerales.CargarListaViaticoGasto(
                CodSolicitudViatico,
                false,
                false,
                false
            );
            EvbeLio.VT.Web.UtilVTWeb.CargarLista(lista: lstGastoAsignado, l: gastosAsignados);
        }

        private void CargarOrigenDestino()
        {
            // Binding here makes the grid's DataKeys available, and GridViewTipoViaticoToList
            // reads those keys later.
            gvOrigenDestino.DataSource = prcSolicitudViatico.CargarOrigenDestino(codSolicitudViatico: CodSolicitudViatico);
            gvOrigenDestino.DataBind();
        }

        private void CargarTipoViatico()
        {
            gvTipoViatico.DataSource = prcSolicitudViatico.CargarTipoViatico(codSolicitudViatico: CodSolicitudViatico);
            gvTipoViatico.DataBind();
        }

        private void HabilitarObjetoGastoOtro(decimal codObjetoGasto)
        {
            // Compares the code, as text, with the configured "other" code, which defaults to
            // "99". A request with code 99 shows the free-text "Otro" field; any other code hides
            // it.
            if (codObjetoGasto.ToString().Equals(prcClasesGenerales.Configuracion(Config.ViaticosObjetoGasto2, "99")))
            {
                lblObjetoGastoOtro.Visible = true;
                txtObjetoGastoOtro.Visible = true;
            }
            else
            { 
                lblObjetoGastoOtro.Visible = false;
                txtObjetoGastoOtro.Visible = false;
            }
        }

        /// <summary>
        /// Recursive. Only text boxes that sit directly in the collection, or inside Panels at any
        /// depth, become read-only. The type test is exact, so subclasses of TextBox or Panel are
        /// not matched.
        /// </summary>
        public void DeshabilitarControles(ControlCollection controls)
        {
            foreach (var control in controls)
            {
                if (control.GetType() == typeof(System.Web.UI.WebControls.TextBox))
                { ((System.Web.UI.WebControls.TextBox)control).ReadOnly = true; }
                else if (control.GetType() == typeof(System.Web.UI.WebControls.Panel))
                { DeshabilitarControles(((System.Web.UI.WebControls.Panel)control).Controls); }
            }
        }

        private void ValidarNumeroCDP(string codTipoRubro)
        {
            // The CDP number is shown only when rubro lookup is enabled and the request's rubro
            // type equals the configured CDP rubro code.
            if (prcClasesGenerales.Configuracion(Config.ConsultarTipoRubroNavegadorViaticos, "S").Equals("S"))
            {
                string codRubroCDP = prcClasesGenerales.Configuracion(Config.ClaseRubroCertificadoPresupuestal, "0");
                // A non-numeric CDP rubro setting stops the whole load with an error.
                if (!Validar.EsNumero(codRubroCDP))
                    throw new ApplicationException($"La configuración que define el tipo de rubro correspondiente a CDP no es válida");

                // Plain string comparison. For example, rubro type 3 matches a setting of "3".
                if (codTipoRubro.Equals(codRubroCDP))
                {
                    lblNumeroCDP.Visible = true;
                    txtNumeroCDP.Visible = true;
                }
                else
                {
                    lblNumeroCDP.Visible = false;
                    txtNumeroCDP.Visible = false;
                }
            }
            else
            {
                lblNumeroCDP.Visible = false;
                txtNumeroCDP.Visible = false;
            }
        }

        private void ValidarNumeroMemorando(decimal codEmpleado)
        {
            // Hidden by default, and shown only when every condition below holds.
            lblNumeroMemorando.Visible = false;
            txtNumeroMemorando.Visible = false;

            bool esRequerido = prcClasesGenerales.Configuracion(Config.GestionarNumeroMemorandoSolViajNavegadorEmpleado, "S").Equals("S");
            // Requires the start date that CargarSolicitudViatico wrote to parse as a date, and
            // the memorandum setting to be "S".
            if (Validar.EsFecha(txtFechaIni.Text) && esRequerido)
            {
                UtilHGBD utilHGPrc = new UtilHGBD(motor);

                // Reloads the employee so that NumVinculacion is current before the calendar
                // lookup.
                prcSolicitudViatico.CargarDatosEmpleado(codEmpleado: codEmpleado);
                int codCalendario = utilHGPrc.CodCalendario(prcSolicitudViatico.NumVinculacion);

                // Uses the employee's work calendar. When the start date falls on a non-working
                // day of that calendar, the memorandum number is shown.
                bool validacionSabadoDomingo = utilHGPrc.EsNoHabil(codCalendario, Fecha.ParseFecha(txtFechaIni.Text));

                if (validacionSabadoDomingo)
                {
                    lblNumeroMemorando.Visible = true;
                    txtNumeroMemorando.Visible = true;
                }
            }
        }

        /// <summary>
        /// Shows the land-route field when at least one travel type in the grid carries the
        /// Terrestre option. When none does, the field is hidden and its text is cleared.
        /// </summary>
        private void HabilitarRutaTerrestre()
        {
            List<SolicitudTipoViatico> gridViewTipoViaticoToList = GridViewTipoViaticoToList();
            // The options are a bit mask. ANDing with the Terrestre flag gives back exactly that
            // flag when the bit is set, whatever other bits are also present.
            bool terrestre =
                gridViewTipoViaticoToList
                    .Where(x =>
                        (prcClasesGenerales.ObtenerOpcionesTipoViatico(codigovia: x.CodTipoViatico) & 
                        (int)TiposViatico.Terrestre) == (int)TiposViatico.Terrestre)
                        .Any();

            lblRutaTerrestre.Visible = terrestre;
            txtRutaTerrestre.Visible = terrestre;
            if (!terrestre)
                txtRutaTerrestre.Text = string.Empty;
        }

        /// <summary>
        /// Rebuilds the travel-type rows from the grid's DataKeys instead of the data source. This
        /// works only after CargarTipoViatico has bound gvTipoViatico on the same request.
        /// </summary>
        private List<SolicitudTipoViatico> GridViewTipoViaticoToList()
        {
            List<SolicitudTipoViatico> solicitudTipoViaticos = new List<SolicitudTipoViatico>();
            if (gvTipoViatico.Rows.Count > 0)
            {
                // Lectura de la grilla de los viaticos seleccionados.
                SolicitudTipoViatico solicitudTipoViatico;
                for (int i = 0; i < gvTipoViatico.Rows.Count; i++)
                {
                    // Obtener la informacion de cada registro del tipo viatico usando las llaves de la grilla.
                    solicitudTipoViatico = new SolicitudTipoViatico();
                    solicitudTipoViatico.CodTipoViatico = Convert.ToDecimal(gvTipoViatico.DataKeys[i]["codtipoviatico"]);
                    solicitudTipoViatico.TipoViatico = gvTipoViatico.DataKeys[i]["tipoviatico"].ToString();
                    // IntentarDecimal is called with minus one as its fallback. Whenever it
                    // returns minus one, the field is stored as null instead of being converted.
                    if (prcSolicitudViatico.IntentarDecimal(gvTipoViatico.DataKeys[i]["cantidad"], decimal.MinusOne) != decimal.MinusOne) solicitudTipoViatico.Cantidad = Convert.ToDecimal(gvTipoViatico.DataKeys[i]["cantidad"]); else solicitudTipoViatico.Cantidad = null;
                    if (prcSolicitudViatico.IntentarDecimal(gvTipoViatico.DataKeys[i]["valor"], decimal.MinusOne) != decimal.MinusOne) solicitudTipoViatico.Valor = Convert.ToDecimal(gvTipoViatico.DataKeys[i]["valor"]); else solicitudTipoViatico.Valor = null;
                    // The flag goes through an integer: 0 becomes false and any other whole number
                    // becomes true.
                    if (prcSolicitudViatico.IntentarDecimal(gvTipoViatico.DataKeys[i]["soloida"], decimal.MinusOne) != decimal.MinusOne) solicitudTipoViatico.SoloIda = Convert.ToBoolean(Convert.ToInt32(gvTipoViatico.DataKeys[i]["soloida"])); else solicitudTipoViatico.SoloIda = null;
                    if (prcSolicitudViatico.IntentarDecimal(gvTipoViatico.DataKeys[i]["valoradicional"], decimal.MinusOne) != decimal.MinusOne) solicitudTipoViatico.ValorAdicional = Convert.ToDecimal(gvTipoViatico.DataKeys[i]["valoradicional"]); else solicitudTipoViatico.ValorAdicional = null;
                    if (prcSolicitudViatico.IntentarDecimal(gvTipoViatico.DataKeys[i]["total"], decimal.MinusOne) != decimal.MinusOne) solicitudTipoViatico.Total = Convert.ToDecimal(gvTipoViatico.DataKeys[i]["total"]); else solicitudTipoViatico.Total = null;

                    // Agregarlo a la lista.
                    solicitudTipoViaticos.Add(solicitudTipoViatico);
                }
            }
            // Returns an empty list when the grid has no rows, so HabilitarRutaTerrestre then
            // hides the land route.
            return solicitudTipoViaticos;
        }
    }
}
