/*
 * Backs a Web Forms user control that records and edits points assigned to an employee under a
 * category and subcategory. On each request, Init builds a Motor from the session certificate.
 * Page_Load then checks the anti-forgery token on postbacks and wires the search buttons. On first
 * load it also fills the category, subcategory and decree lists, decides whether the points panel
 * is shown, and in update mode loads the stored record. Change handlers keep derived fields such
 * as maximum, accumulated, money points and concept name in step. btnAceptar_Click validates the
 * form and inserts or updates depending on the mode, and Eliminar deletes the record keyed by
 * hidden fields filled in update mode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
    /// <summary>
    /// Abstract, so it is only instantiated through a derived type; the protected control fields
    /// below are expected to be bound to the markup controls of the same names before OnInit runs.
    /// </summary>
    public abstract class PuntoEmpleadoUC : IUserControl
    {
        #region Atributos

        /// <summary>
        /// Working values for the insert-mode maximum check in btnAceptar_Click. They are instance
        /// fields, so they live only for the current request.
        /// </summary>
        decimal dTotal = 0;
        decimal dDinero = 0;
        decimal dMaximoPuntos = 0;
        decimal dAcumulado = 0;
        /// <summary>
        /// Accumulated points plus the money points being added; compared against the subcategory
        /// maximum before inserting.
        /// </summary>
        decimal dSumaAplicar = 0;

        /// <summary>
        /// Copy of the base Modo taken at every Page_Load. "I" inserts and "U" updates; any other
        /// value makes btnAceptar_Click report the missing mode.
        /// </summary>
        string sModo;
        /// <summary>
        /// Data access context built in the Init handler from the session certificate. It is shared
        /// by every lookup, process and BD object created in this control during the request.
        /// </summary>
        Motor Motor;

        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected DropDownList ddlCodCategoriaPunto;
        protected DropDownList ddlCodSubCategoriaPunto;
        protected TextBox txtFechaAsignacion;
        protected TextBox txtDescripcion;
        protected Panel pnlPuntos;
        protected DropDownList ddlTipoPunto;
        protected TextBox txtCodConcepto;
        protected Button btnCodConcepto;
        protected DropDownList ddlDecreto;
        protected TextBox txtFechaResolucion;
        protected TextBox txtNumeroResolucion;
        protected TextBox txtPuntoAcumulado;
        protected TextBox txtConcepto;
        protected TextBox txtFechaAplicacion;
        protected TextBox txtPuntoTotal;
        protected TextBox txtPuntoDinero;
        protected TextBox txtMaximoPunto;
        protected Button btnAceptar;
        protected Label lblMensajes;
        /// <summary>
        /// These three hidden fields carry the key of the record being edited across postbacks.
        /// They are filled only on the first load in update mode, and Eliminar requires all three
        /// to be non-empty.
        /// </summary>
        protected HiddenField hdCodEmpleado;
        protected HiddenField hdCodSubCategoriaPunto;
        protected HiddenField hdFechaAsignacion;
		#endregion

		#region Eventos

		#region Page

		/// <summary>
		/// Runs on every request, after Init has created Motor and before postback change and click
		/// handlers, so those handlers see the data bound here.
		/// </summary>
		private void Page_Load(object sender, EventArgs e)
		{
			try
			{
				// On a postback the anti-forgery token is validated before any other work.
				if (IsPostBack)
				{
					System.Web.Helpers.AntiForgery.Validate();
				}

			}
			catch (HttpAntiForgeryException)
			{
				// The message is set and the exception rethrown, so the rest of the load does not
				// run for an invalid or expired request.
				lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
				throw;
			}

			bool bManejaPuntos = false;
			sModo = Modo;

			//Buscador
			Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
			// The onclick handlers are re-added on every request so the client-side employee and
			// concept search popups fill the code and name boxes by their client ids.
			btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
			btnCodConcepto.Attributes.Add("onclick", BuscarPPJs.BuscarConceptoIl("", txtCodConcepto.ClientID, txtConcepto.ClientID));

			// List binding and record loading happen only on the first request. On postbacks the
			// lists and text boxes keep their values through view state.
			if (!Page.IsPostBack)
			{
				//para mostrar suma de puntos aprobado

				txtPuntoAcumulado.Text = SumaPuntos().ToString();

				//Datos de mostrar al primer entrada
				CategoriaPuntoLsSel BdlsCategoriaPunto = new CategoriaPuntoLsSel(Motor, false);
				// Loads the category list without the "none" item, so a non-empty list always has
				// a selected value after DataBind.
				BdlsCategoriaPunto.CargarDatos();

				ddlCodCategoriaPunto.DataSource = BdlsCategoriaPunto.DataSource;
				ddlCodCategoriaPunto.DataTextField = BdlsCategoriaPunto.DataTextField;
				ddlCodCategoriaPunto.DataValueField = BdlsCategoriaPunto.DataValueField;
				ddlCodCategoriaPunto.DataBind();

				//decretos
				ActoAdministrativoLsSel BdlsActoAdminsitrativo = new ActoAdministrativoLsSel(Motor, false);
				// The decree list gets a "none" item; btnAceptar_Click relies on an empty selected
				// value to detect that no administrative act was chosen.
				BdlsActoAdminsitrativo.AgregarItemNinguno = true;
				BdlsActoAdminsitrativo.CargarDatos();

				ddlDecreto.DataSource = BdlsActoAdminsitrativo.DataSource;
				ddlDecreto.DataTextField = BdlsActoAdminsitrativo.DataTextField;
				ddlDecreto.DataValueField = BdlsActoAdminsitrativo.DataValueField;
				ddlDecreto.DataBind();


				// When at least one category exists, the first one is selected after binding, and
				// its active subcategories are loaded. The decimal parse and InvariantCulture
				// formatting put the value into the filter text as a plain number.
				if (ddlCodCategoriaPunto.SelectedValue.ToString() != "")
				{
					SubCategoriaPuntoLsSel BdlsSubCategoriaPunto = new SubCategoriaPuntoLsSel(Motor, false);
					BdlsSubCategoriaPunto.Condicion = " Activo ='S' and CodCategoriaPunto=" + decimal.Parse(ddlCodCategoriaPunto.SelectedItem.Value).ToString(CultureInfo.InvariantCulture);
					BdlsSubCategoriaPunto.CargarDatos();

					ddlCodSubCategoriaPunto.DataSource = BdlsSubCategoriaPunto.DataSource;
					ddlCodSubCategoriaPunto.DataTextField = BdlsSubCategoriaPunto.DataTextField;
					ddlCodSubCategoriaPunto.DataValueField = BdlsSubCategoriaPunto.DataValueField;
					ddlCodSubCategoriaPunto.DataBind();

					// Fills maximum, accumulated, concept and type from the first subcategory.
					// Accumulated stays 0 here because the employee code is still empty on a first
					// load.
					ddlCodSubCategoriaPuntoClick();
				}
				else
				{
					// With no categories the subcategory list is empty, so the refresh sets
					// maximum and accumulated to "0".
					ddlCodSubCategoriaPuntoClick();
					txtPuntoAcumulado.Text = SumaPuntos().ToString();
				}

				//Validar si la categoria maneja puntos
				if (ddlCodCategoriaPunto.SelectedItem != null)
				{
					using (PuntoEmpleadoPrc prcPuntoEmpleado = new PuntoEmpleadoPrc(Motor))
					{
						// Whether the selected category handles points decides if the points
						// panel, and with it all point validations and stored point values, is
						// used.
						bManejaPuntos = prcPuntoEmpleado.ManejaPuntos(decimal.Parse(ddlCodCategoriaPunto.SelectedItem.Value));
					}
				}

				if (bManejaPuntos == true)
					pnlPuntos.Visible = true;
				else
					pnlPuntos.Visible = false;

				//Cargar el registro en modo modificación
				if (sModo == "U")
				{
					// In update mode the record key comes from the query string. It is kept in
					// hidden fields so later postbacks and Eliminar can use it.
					hdCodEmpleado.Value = Page.Request.Params["CodEmpleado"];
					hdCodSubCategoriaPunto.Value = Page.Request.Params["CodSubCategoriaPunto"];
					hdFechaAsignacion.Value = Page.Request.Params["FechaAsignacion"];
					// Only the first ten characters of FechaAsignacion are parsed, so the
					// parameter must be at least ten characters long or Substring throws.
					CargarDatos(decimal.Parse(hdCodEmpleado.Value), decimal.Parse(hdCodSubCategoriaPunto.Value), Fecha.ParseFecha((hdFechaAsignacion.Value).Substring(0, 10)));
				}
			}

			// Clears any message written earlier in this load, such as the "Ingrese el Empleado"
			// text SumaPuntos sets when no employee is entered yet. Because it runs before
			// postback handlers, each handler starts with an empty label.
			lblMensajes.Text = "";
		}

		/// <summary>
		/// Runs in the Init phase, before Page_Load. Motor must exist here because every later step
		/// uses it, and it is rebuilt from Session["Certificado"] on each request.
		/// </summary>
		private void PuntoEmpleadoUC_Init(object sender, EventArgs e)
		{
			Motor = new Motor((Certificado)Page.Session["Certificado"]);
		}

		#endregion

		#region OnInit

		/// <summary>
		/// InitializeComponent must run before base.OnInit. base.OnInit raises the Init event, and
		/// the Init handler is only attached inside InitializeComponent, so reversing the order
		/// would leave Motor null.
		/// </summary>
		protected override void OnInit(System.EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            //
            // txtCodEmpleado
            //
            txtCodEmpleado.TextChanged += txtCodEmpleado_TextChanged;
            //
            // ddlCodCategoriaPunto
            //
            ddlCodCategoriaPunto.SelectedIndexChanged += ddlCodCategoriaPunto_SelectedIndexChanged;
            //
            // ddlCodSubCategoriaPunto
            //
            ddlCodSubCategoriaPunto.SelectedIndexChanged += ddlCodSubCategoriaPunto_SelectedIndexChanged;
            //
            // Control txtPuntoTotal
            //
            this.txtPuntoTotal.TextChanged += this.txtPuntoTotal_TextChanged;
            // ddlTipoPunto
            //
            ddlTipoPunto.SelectedIndexChanged += ddlTipoPunto_SelectedIndexChanged;
            //
            // txtCodConcepto
            //
            txtCodConcepto.TextChanged += txtCodConcepto_TextChanged;

            //
            // btnAceptar
            //
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);

            this.Load += new System.EventHandler(this.Page_Load);

            //
            // PuntoEmpleado_Init
            //
            Init += new EventHandler(PuntoEmpleadoUC_Init);
        }

        #endregion

        #region SumaPuntos

        /// <summary>
        /// Returns the points the employee already has in the selected subcategory, or 0. Callers
        /// write the result into txtPuntoAcumulado, which feeds the remaining-points limits in
        /// txtPuntoTotal_TextChanged and the insert check in btnAceptar_Click.
        /// </summary>
        private decimal SumaPuntos()
        {
            // This local hides the dTotal field, so computing the sum never changes the value used
            // by the insert check.
            decimal dTotal = 0;
            try
            {
                using (PuntoEmpleadoPrc prcPuntoEmpleado = new PuntoEmpleadoPrc(Motor))
                {
                    // A sum is only requested for a non-empty numeric employee code. It also needs
                    // a selected subcategory; if that list is empty, SelectedItem is null and the
                    // resulting exception is caught below, giving 0.
                    if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                        return dTotal = prcPuntoEmpleado.SumaPuntos(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodSubCategoriaPunto.SelectedItem.Value));
                    else
                        lblMensajes.Text = "Ingrese el Empleado";
                    // Reached only when the employee code is missing or not numeric; the else
                    // covers only the message line, and this returns 0.
                    dTotal = 0;
                    return dTotal;
                }
            }
            catch (ApplicationException x)
            {
                // Errors are passed to UtilHGPrc.EventoCatch, whose returned text is shown, and
                // the method still returns 0.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, x, "PP", "PuntoEmpleadoUC");
            }
            catch (Exception x)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, x, "PP", "PuntoEmpleadoUC");
            }
            return dTotal;
        }

        #endregion

        #region ddlCodCategoriaPunto

        /// <summary>
        /// Runs on a category change postback. It reloads the active subcategories of the new
        /// category, refreshes the subcategory-dependent fields, and recomputes whether the points
        /// panel is shown.
        /// </summary>
        private void ddlCodCategoriaPunto_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool bManejaPuntos;
            SubCategoriaPuntoLsSel BdlsSubCategoriaPunto = new SubCategoriaPuntoLsSel(Motor, false);
            BdlsSubCategoriaPunto.Condicion = " Activo ='S' and CodCategoriaPunto=" + decimal.Parse(ddlCodCategoriaPunto.SelectedItem.Value).ToString(CultureInfo.InvariantCulture);
            BdlsSubCategoriaPunto.CargarDatos();

            ddlCodSubCategoriaPunto.DataSource = BdlsSubCategoriaPunto.DataSource;
            ddlCodSubCategoriaPunto.DataTextField = BdlsSubCategoriaPunto.DataTextField;
            ddlCodSubCategoriaPunto.DataValueField = BdlsSubCategoriaPunto.DataValueField;
            ddlCodSubCategoriaPunto.DataBind();
            // Must follow DataBind so the refresh reads the first subcategory of the new list
            // rather than one from the previous category.
            ddlCodSubCategoriaPuntoClick();
            using (PuntoEmpleadoPrc prcPuntoEmpleado = new PuntoEmpleadoPrc(Motor))
            {
                bManejaPuntos = prcPuntoEmpleado.ManejaPuntos(decimal.Parse(ddlCodCategoriaPunto.SelectedItem.Value));
            }
            if (bManejaPuntos == true)
                pnlPuntos.Visible = true;
            else
                pnlPuntos.Visible = false;

            // Already cleared by ddlCodSubCategoriaPuntoClick. They are cleared again after the
            // panel visibility changes so no old points carry over to the new category.
            txtPuntoTotal.Text = "";
            txtPuntoDinero.Text = "";
        }

        #endregion

        #region ddlCodSubCategoriaPuntoClick

        /// <summary>
        /// Shared refresh for the selected subcategory, used by Page_Load, both list change
        /// handlers and CargarDatos. It always clears total and money points, then loads maximum,
        /// accumulated, default concept code and default type for the subcategory.
        /// </summary>
        private void ddlCodSubCategoriaPuntoClick()
        {
            string sTipoPunto = "";
            txtPuntoTotal.Text = "";
            txtPuntoDinero.Text = "";

            using (PuntoEmpleadoPrc prcPuntoEmpleado = new PuntoEmpleadoPrc(Motor))
            {
                // With an empty subcategory list there is nothing to look up, so maximum and
                // accumulated fall back to "0".
                if (ddlCodSubCategoriaPunto.Items.Count != 0)
                {
                    //Llenar campo MaximoPunto
                    txtMaximoPunto.Text = prcPuntoEmpleado.MaximoPuntos(decimal.Parse(ddlCodSubCategoriaPunto.SelectedItem.Value));
                    // SumaPuntos reads the subcategory selected now, so the accumulated value
                    // matches the maximum just loaded.
                    txtPuntoAcumulado.Text = SumaPuntos().ToString();

                    //Concepto de Pago si existiera
                    txtCodConcepto.Text = prcPuntoEmpleado.Concepto(decimal.Parse(ddlCodSubCategoriaPunto.SelectedItem.Value));

                    //Obtiene tipo de concepto - si tiene o no
                    sTipoPunto = prcPuntoEmpleado.ObtenerTipoPunto(decimal.Parse(ddlCodSubCategoriaPunto.SelectedItem.Value));

                    // Only "S" and "B" select an item. FindByValue gives null for a missing item,
                    // IndexOf then gives -1, and -1 clears the selection, the same as for any
                    // other type value.
                    if (sTipoPunto == "S")
                        ddlTipoPunto.SelectedIndex = ddlTipoPunto.Items.IndexOf(ddlTipoPunto.Items.FindByValue("S"));
                    else if (sTipoPunto == "B")
                        ddlTipoPunto.SelectedIndex = ddlTipoPunto.Items.IndexOf(ddlTipoPunto.Items.FindByValue("B"));
                    else
                        ddlTipoPunto.SelectedIndex = -1;
                }
                else
                {
                    txtMaximoPunto.Text = "0";
                    txtPuntoAcumulado.Text = "0";
                }
            }
        }

        #endregion

        #region ddlCodSubCategoriaPunto

        /// <summary>
        /// A subcategory change only needs the shared refresh; category and panel visibility stay
        /// as they are.
        /// </summary>
        private void ddlCodSubCategoriaPunto_SelectedIndexChanged(object sender, EventArgs e)
        {
            ddlCodSubCategoriaPuntoClick();
        }

        #endregion

        #region CargarDatos

        /// <summary>
        /// Loads one stored assignment into the form for editing. The key fields are locked, and
        /// the subcategory list is narrowed to the stored subcategory, so the edited record keeps
        /// its identity.
        /// </summary>
        private void CargarDatos(decimal CodEmpleado, decimal CodSubCategoriaPunto, DateTime FechaAsignacion)
        {
            try
            {
                bool bManejaPuntos;
                using (ClasesGeneralesBD cl = new ClasesGeneralesBD(Motor))
                {
                    using (PuntoEmpleadoBD bdPuntoEmpleado = new PuntoEmpleadoBD(Motor))
                    {
                        bdPuntoEmpleado.Seleccionar(CodEmpleado, CodSubCategoriaPunto, FechaAsignacion);
                        PuntoEmpleadoDs.PuntoEmpleado_TPPDataTable dt = (PuntoEmpleadoDs.PuntoEmpleado_TPPDataTable)bdPuntoEmpleado.DataSource;

                        // Editing proceeds only when exactly one row matches the key; for 0 or
                        // several rows the count is reported instead.
                        if (dt.Rows.Count == 1)
                        {
                            PuntoEmpleadoDs.PuntoEmpleado_TPPRow dr = (PuntoEmpleadoDs.PuntoEmpleado_TPPRow)dt.Rows[0];

                            txtCodEmpleado.Text = CodEmpleado.ToString();
                            txtCodEmpleado.ReadOnly = true;
                            // The employee code and date are made read-only and the search button
                            // is disabled because they are part of the record key.
                            txtEmpleado.Text = cl.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                            btnCodEmpleado.Enabled = false;

                            //-------------------------------------------------
                            ddlCodCategoriaPunto.SelectedIndex = ddlCodCategoriaPunto.Items.IndexOf(ddlCodCategoriaPunto.Items.FindByValue(bdPuntoEmpleado.ObtenerCategoria(decimal.Parse(dr.CodSubCategoriaPunto.ToString()))));

                            // The subcategory list is rebound to just the stored subcategory and
                            // is not filtered on Activo. A record whose subcategory is now
                            // inactive can still be shown and saved.
                            SubCategoriaPuntoLsSel BdlsSubCategoriaPunto = new SubCategoriaPuntoLsSel(Motor, false);

                            BdlsSubCategoriaPunto.Condicion = "CodCategoriaPunto=" + decimal.Parse(ddlCodCategoriaPunto.SelectedItem.Value).ToString(CultureInfo.InvariantCulture)
                                                            + " and CodSubCategoriaPunto=" + decimal.Parse(dr.CodSubCategoriaPunto.ToString()).ToString(CultureInfo.InvariantCulture);

                            BdlsSubCategoriaPunto.CargarDatos();

                            ddlCodSubCategoriaPunto.DataSource = BdlsSubCategoriaPunto.DataSource;
                            ddlCodSubCategoriaPunto.DataTextField = BdlsSubCategoriaPunto.DataTextField;
                            ddlCodSubCategoriaPunto.DataValueField = BdlsSubCategoriaPunto.DataValueField;
                            ddlCodSubCategoriaPunto.DataBind();

                            //-- Agregar chequeo de la categoria del puento manejando puntos 
                            bManejaPuntos = bdPuntoEmpleado.ManejaPuntos(decimal.Parse(ddlCodCategoriaPunto.SelectedItem.Value));
                            if (bManejaPuntos == true) pnlPuntos.Visible = true; else pnlPuntos.Visible = false;

                            //------------------------------------------------------------------------
                            txtFechaAsignacion.Text = dr.FechaAsignacion.ToShortDateString();
                            txtFechaAsignacion.ReadOnly = true;

                            // Each optional column is copied only when not null; reading a null
                            // column of a typed row would throw.
                            if (!dr.IsDescripcionNull()) txtDescripcion.Text = dr.Descripcion;
                            if (!dr.IsFechaAplicacionNull()) txtFechaAplicacion.Text = dr.FechaAplicacion.ToShortDateString();
                            if (!dr.IsPuntosTotalesNull()) txtPuntoTotal.Text = dr.PuntosTotales.ToString();
                            if (!dr.IsPuntosNull()) txtPuntoDinero.Text = dr.Puntos.ToString();
                            if (!dr.IsCodActoAdministrativoNull())
                            {
                                ddlDecreto.SelectedIndex = ddlDecreto.Items.IndexOf(ddlDecreto.Items.FindByValue(dr.CodActoAdministrativo));
                            }
                            if (!dr.IsFechaActoAdministrativoNull()) txtFechaResolucion.Text = dr.FechaActoAdministrativo.ToShortDateString();
                            if (!dr.IsNumActoAdministrativoNull()) txtNumeroResolucion.Text = dr.NumActoAdministrativo;

                            // The refresh clears total and money points and overwrites concept and
                            // type with the subcategory defaults. The stored concept, type and
                            // totals are therefore written again below, after this call.
                            ddlCodSubCategoriaPuntoClick();

                            if (!dr.IsCodConceptoNull())
                            {
                                txtCodConcepto.Text = dr.CodConcepto;
                                // Fills the concept name for the stored code, which the refresh
                                // does not do.
                                txtConcepto.Text = bdPuntoEmpleado.ValidarConcepto(txtCodConcepto.Text);
                            }

                            if (!dr.IsTipoPuntoNull())
                            {
                                if (dr.TipoPunto == "S")
                                    ddlTipoPunto.SelectedIndex = ddlTipoPunto.Items.IndexOf(ddlTipoPunto.Items.FindByValue("S"));
                                else if (dr.TipoPunto == "B")
                                    ddlTipoPunto.SelectedIndex = ddlTipoPunto.Items.IndexOf(ddlTipoPunto.Items.FindByValue("B"));
                                else
                                    ddlTipoPunto.SelectedIndex = -1;
                            }

                            // Restores the stored totals after the refresh cleared them.
                            txtPuntoTotal.Text = dr.PuntosTotales.ToString();
                            txtPuntoDinero.Text = dr.Puntos.ToString();

                        }
                        else
                            lblMensajes.Text = "No se puede editar. Registros leidos=" + dt.Rows.Count.ToString();
                    }
                }
            }
            catch (Exception x)
            {
                // Any failure while loading ends up as its message in the label.
                lblMensajes.Text = x.Message;
            }

        }

        #endregion

        #region txtCodConcepto_TextChanged

        /// <summary>
        /// Looks up the concept typed or picked through the search button. An empty code skips the
        /// lookup, so it is reported as "El Concepto no existe" like an unknown code.
        /// </summary>
        private void txtCodConcepto_TextChanged(object sender, EventArgs e)
        {
            string sMensajes = "";
            string sConcepto = "";

            using (PuntoEmpleadoBD bd = new PuntoEmpleadoBD(Motor))
            {
                if (txtCodConcepto.Text != "")
                    sConcepto = bd.ValidarConcepto(txtCodConcepto.Text.ToUpper());
            }

            lblMensajes.Text = "";
            txtConcepto.Text = "";

            if (sConcepto == "") sMensajes = "El Concepto no existe";
            else
            {
                txtConcepto.Text = sConcepto;
                // The lookup uses the upper-case code, and on success the box is normalised to
                // upper case to match what is validated on save.
                txtCodConcepto.Text = txtCodConcepto.Text.ToUpper();
            }

            lblMensajes.Text = sMensajes;
        }
        #endregion

        #region ddlTipoPunto_SelectedIndexChanged

        /// <summary>
        /// Type "S" clears and disables the concept inputs, since btnAceptar_Click rejects a
        /// concept name for "S". Any other type re-enables them.
        /// </summary>
        private void ddlTipoPunto_SelectedIndexChanged(object sender, EventArgs e)
        {
            string sTipoPunto = "";
            sTipoPunto = ddlTipoPunto.SelectedItem.Value;

            //Bloquear o no concepto y boton de concepto:
            if (sTipoPunto == "S")
            {
                txtCodConcepto.Text = "";
                txtConcepto.Text = "";
                txtCodConcepto.Enabled = false;
                btnCodConcepto.Enabled = false;
            }
            else
            {
                txtCodConcepto.Enabled = true;
                btnCodConcepto.Enabled = true;
            }

        }
        #endregion

        #region btnAceptar_Click

        /// <summary>
        /// Saves the form. Checks run in order, and the first that fails throws an
        /// ApplicationException whose message is shown by the catch, so nothing is written unless
        /// all checks pass.
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            string sMensajes = "";
            try
            {
                Object oDescripcion, oFechaAplicacion, oPuntoDecreto, oFechaResolucion;
                Object oNumeroResolucion, oConcepto, oPuntosTotales;
                using (PuntoEmpleadoPrc prcPuntoEmpleado = new PuntoEmpleadoPrc(Motor))
                {
                    using (ClasesGeneralesBD BDClasesGenerales = new ClasesGeneralesBD(Motor))
                    {
                        // The employee code must be numeric and must resolve to an existing
                        // employee.
                        if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                            throw new ApplicationException("El Código del Empleado no es válido");
                        if (txtCodEmpleado.Text != "" && BDClasesGenerales.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "")
                            throw new ApplicationException("El Empleado no existe");

                        if (ddlCodCategoriaPunto.Items.Count == 0)
                            throw new ApplicationException("Debe Ingresar una Categoria");
                        if (ddlCodSubCategoriaPunto.Items.Count == 0)
                            throw new ApplicationException("Debe Ingresar una SubCategoria");
                        if (txtFechaAsignacion.Text == "" || !Validar.EsFecha(txtFechaAsignacion.Text))
                            throw new ApplicationException("La Fecha de Asignación no es válida");

                        #region Validacion Panel Puntos
                        //definimos si el panel del puntaje debe estar visible para realizar validaciones iniciales
                        if (pnlPuntos.Visible)//si el panel de registro de puntos empleado esta visible o no
                        {
                            // These checks apply only when the category handles points. When the
                            // panel is hidden, the point fields are ignored and stored as nulls.
                            if (txtFechaAplicacion.Text == "" || !Validar.EsFecha(txtFechaAplicacion.Text))
                                throw new ApplicationException("La Fecha de Aplicación no es válida");
                            if (txtPuntoTotal.Text == "" || !Validar.EsNumero(txtPuntoTotal.Text))
                                throw new ApplicationException("El valor de Puntos Totales no es válido");
                            if (txtPuntoDinero.Text == "" || !Validar.EsNumero(txtPuntoDinero.Text))
                                throw new ApplicationException("El valor de Puntos Dinero no es válido");

                            // Money points must be strictly positive, so 0 is rejected even though
                            // it is numeric.
                            if (txtPuntoDinero.Text != "" && decimal.Parse(txtPuntoDinero.Text) <= 0)
                                throw new ApplicationException("El valor de Puntos Dinero debe ser mayor a Cero");
                            if (txtFechaResolucion.Text != "" && !Validar.EsFecha(txtFechaResolucion.Text))
                                throw new ApplicationException("La Fecha Resolución no es válida");
                            if (ddlDecreto.Items.Count == 0)
                                throw new ApplicationException("El Decreto no es válido");
                            if (ddlTipoPunto.Items.Count == 0)
                                throw new ApplicationException("El Tipo no es válido");
                            // Type "S" must have no concept name. Type "B" needs a concept code
                            // and a chosen administrative act, since the "none" decree item has an
                            // empty value.
                            if (ddlTipoPunto.SelectedItem.Value == "S")
                            {
                                if (txtConcepto.Text != "")
                                    throw new ApplicationException("El valor en Concepto no es válido");
                            }
                            else if (ddlTipoPunto.SelectedItem.Value == "B")
                            {
                                if (txtCodConcepto.Text == "" || txtCodConcepto.Text == " ")
                                    throw new ApplicationException("El valor en Concepto no es válido");
                                if (ddlDecreto.SelectedItem.Value == "")
                                    throw new ApplicationException("El Acto Administrativo no es válido");
                            }
                            else//si no esta nada seleccionado - revisar si existe concepto y este sea valido
                            {
                                // With no type selected, a concept is optional, but a code that is
                                // entered must exist.
                                using (PuntoEmpleadoBD bdConcepto = new PuntoEmpleadoBD(Motor))
                                    if ((txtCodConcepto.Text != "" && txtCodConcepto.Text != " ") && bdConcepto.ValidarConcepto(txtCodConcepto.Text) == "")
                                        throw new ApplicationException("El Concepto no existe");
                            }
                        }
                        #endregion

                        //validaciones en puntaje NO OBLIGATORIOS a completar  (al completarse si deben ser validados)
                        //Validacion de valor de maximo puntaje aceptado en esa sub categoria se realiza despues para identificar si es nuevo o no
                        if (txtMaximoPunto.Text != "" && txtPuntoTotal.Text != "")
                        {
                            // The total may not exceed the subcategory maximum. Example: maximum
                            // 10 and total 12 is rejected; total 10 passes.
                            if (decimal.Parse(txtPuntoTotal.Text) > decimal.Parse(txtMaximoPunto.Text))
                            {
                                throw new ApplicationException("El total de puntos supera el valor maximo de esta categoria");
                            }
                        }

                        //validacion entre campos de fecha - fecha de asignacion no puede ser menor que fecha de aplicacion
                        if (txtFechaAsignacion.Text != "" && txtFechaAplicacion.Text != "")
                        {
                            // The assignment date may be equal to, but not later than, the
                            // application date.
                            if (Fecha.ParseFecha(txtFechaAsignacion.Text) > Fecha.ParseFecha(txtFechaAplicacion.Text))
                            {
                                throw new ApplicationException("La fecha de Asignacion NO puede ser mayor a la Fecha de Aplicacion");
                            }
                        }
                    }

                    //--PUNTAJE SEA NUMERICO--------------
                    if (txtPuntoDinero.Text != "" && !Validar.EsNumero(txtPuntoDinero.Text))
                        throw new ApplicationException("Valor de Puntos Dinero NO Valido");
                    if (txtPuntoTotal.Text != "" && !Validar.EsNumero(txtPuntoTotal.Text))
                        throw new ApplicationException("Valor de Puntos Totales NO Valido");

                    // Each optional field becomes either its parsed value or DBNull.Value, so
                    // empty inputs are stored as database nulls.
                    if (txtFechaAplicacion.Text != "" && Validar.EsFecha(txtFechaAplicacion.Text)) oFechaAplicacion = Fecha.ParseFecha(txtFechaAplicacion.Text);
                    else oFechaAplicacion = DBNull.Value;

                    if (txtPuntoDinero.Text != "") oPuntoDecreto = decimal.Parse(txtPuntoDinero.Text);
                    else oPuntoDecreto = DBNull.Value;

                    if (txtFechaResolucion.Text != "" && Validar.EsFecha(txtFechaResolucion.Text)) oFechaResolucion = Fecha.ParseFecha(txtFechaResolucion.Text);
                    else oFechaResolucion = DBNull.Value;

                    if (txtPuntoTotal.Text != "") oPuntosTotales = decimal.Parse(txtPuntoTotal.Text);
                    else oPuntosTotales = DBNull.Value;

                    if (txtDescripcion.Text != "") oDescripcion = txtDescripcion.Text;
                    else oDescripcion = DBNull.Value;

                    if (txtNumeroResolucion.Text != "") oNumeroResolucion = txtNumeroResolucion.Text;
                    else oNumeroResolucion = DBNull.Value;

                    if (txtCodConcepto.Text != "") oConcepto = txtCodConcepto.Text;
                    else oConcepto = DBNull.Value;

                    //Realizar validacion solo si el tipo de concepto puntaje es OBLIGATORIO - puntajeS no pide el acto admin
                    if (ddlTipoPunto.SelectedItem.Value == "B")
                    {
                        // Checked again outside the panel block, so type "B" needs an
                        // administrative act even when the panel is hidden.
                        if (ddlDecreto.SelectedValue == "")
                        {
                            throw new ApplicationException("Se requiere el Codigo de Acto Administrativo");
                        }
                    }

                    //Validar que el puntaje ingresado en PuntaosDinero no sea mayor al PuntajeTotal
                    if (txtPuntoTotal.Text != "" && Validar.EsNumero(txtPuntoTotal.Text))
                    {
                        if (txtPuntoDinero.Text != "" && Validar.EsNumero(txtPuntoDinero.Text))
                        {
                            // Money points may not exceed total points. Example: total 5 and money
                            // 6 is rejected; money 5 passes.
                            if (decimal.Parse(txtPuntoDinero.Text) > decimal.Parse(txtPuntoTotal.Text))
                            {
                                throw new ApplicationException("El Valor de puntos Dinero supera los puntos totales");
                            }
                        }
                    }

                    //verificacion parametro por insercion o modificacion
                    if (sModo == "I")
                    {
                        //validacion de puntaje de dinero debe ser menor o igual que restante
                        //(Validacion en puntaje no completado o valor de maximo solo acepta 0)
                        if (pnlPuntos.Visible && txtMaximoPunto.Text != "" && txtPuntoAcumulado.Text != "")
                        {
                            // These parses run only when the panel is visible, where the panel
                            // checks above have already required numeric total and money values.
                            dTotal = decimal.Parse(txtPuntoTotal.Text);
                            dDinero = decimal.Parse(txtPuntoDinero.Text);
                            dMaximoPuntos = decimal.Parse(txtMaximoPunto.Text);
                            dAcumulado = decimal.Parse(txtPuntoAcumulado.Text);
                            dSumaAplicar = dAcumulado + dDinero;

                            // An exhausted subcategory blocks any new insert. Example: maximum 10
                            // and accumulated 10 is rejected whatever money value is given.
                            if (dMaximoPuntos == dAcumulado)
                            {
                                throw new ApplicationException("El máximo puntaje acumulable por esta Sub Categoria se ha completado");
                            }
                            // Accumulated plus the new money points must stay within the maximum.
                            // Example: maximum 10, accumulated 7, money 4 gives 11 and is
                            // rejected; money 3 gives 10 and is accepted.
                            if (dSumaAplicar > dMaximoPuntos)
                            {
                                throw new ApplicationException("El total de puntos supera el valor maximo de esta categoria, Acumulado : " + dAcumulado.ToString());
                            }
                        }

                        //precaucion para insertar con filtro de puntos si el puntaje esta visible o no
                        if (pnlPuntos.Visible == true)
                        {
                            // With the panel visible, all point fields, the selected type and the
                            // decree value are stored. Otherwise only employee, subcategory,
                            // assignment date and description are given, with DBNull for the rest.
                            prcPuntoEmpleado.Insertar(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodSubCategoriaPunto.SelectedItem.Value),
                            Fecha.ParseFecha(txtFechaAsignacion.Text), oFechaAplicacion, oPuntoDecreto, oDescripcion, "S", oFechaResolucion, oNumeroResolucion,
                            oConcepto, ddlTipoPunto.SelectedItem.Value, oPuntosTotales, ddlDecreto.SelectedItem.Value);
                        }
                        else prcPuntoEmpleado.Insertar(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodSubCategoriaPunto.SelectedItem.Value), Fecha.ParseFecha(txtFechaAsignacion.Text),
                           DBNull.Value, DBNull.Value, oDescripcion, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);

                        // After a successful insert, control leaves the form through the base
                        // redirection; a thrown exception skips it.
                        RedireccionDesdeCRUD(null, null, "S", null, null);
                    }
                    else if (sModo == "U")
                    {
                        // Updates use the original key from the query string rather than the form
                        // fields, so the key of the edited record cannot change.
                        if (pnlPuntos.Visible == true)
                            prcPuntoEmpleado.Actualizar(decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["CodSubCategoriaPunto"]),
                            Fecha.ParseFecha(Page.Request.Params["FechaAsignacion"]), oFechaAplicacion, oPuntoDecreto, oDescripcion, "S", oFechaResolucion, oNumeroResolucion,
                            oConcepto, ddlTipoPunto.SelectedItem.Value, oPuntosTotales, ddlDecreto.SelectedItem.Value);
                        else prcPuntoEmpleado.Actualizar(decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["CodSubCategoriaPunto"]),
                           Fecha.ParseFecha(Page.Request.Params["FechaAsignacion"]), DBNull.Value, DBNull.Value, oDescripcion, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value,
                           DBNull.Value, DBNull.Value, DBNull.Value);
                        RedireccionDesdeCRUD(null, null, "S", null, null);
                    }
                    else
                        lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                }
            }
            catch (Exception x)
            {
                // The exception is passed to UtilHG.EventoCatch, and its message is shown to the
                // user.
                UtilHG.EventoCatch(x);
                lblMensajes.Text = x.Message;
            }
        }

        #endregion

        #region txtPuntoTotal_TextChanged

        /// <summary>
        /// Derives money points from the total typed by the user, capped by what remains in the
        /// subcategory (maximum minus accumulated) and never below 0. Example: maximum 10 and
        /// accumulated 7 leave 3, so total 5 gives money 3 and total 2 gives money 2. Accumulated
        /// 12 leaves -2, which is raised to 0.
        /// </summary>
        protected void txtPuntoTotal_TextChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                decimal dPuntoMaximo = 0;
                decimal dPuntoAcumulado = 0;
                decimal dPuntoTotal = 0;

                //Valores de Máximo Punto y Punto Acumulado
                if (txtMaximoPunto.Text != "" && Validar.EsNumero(txtMaximoPunto.Text)) dPuntoMaximo = decimal.Parse(txtMaximoPunto.Text);
                // Non-numeric or empty maximum and accumulated values count as 0. With both at 0
                // the remaining amount is 0, so money points become 0.
                if (txtPuntoAcumulado.Text != "" && Validar.EsNumero(txtPuntoAcumulado.Text)) dPuntoAcumulado = decimal.Parse(txtPuntoAcumulado.Text);

                //Validar Punto Total 
                if (txtPuntoTotal.Text != "")
                {
                    if (Validar.EsNumero(txtPuntoTotal.Text))
                    {
                        dPuntoTotal = decimal.Parse(txtPuntoTotal.Text);

                        // Only txtPuntoDinero receives the capped value; the total the user typed
                        // is left as entered.
                        if (dPuntoTotal > (dPuntoMaximo - dPuntoAcumulado)) dPuntoTotal = (dPuntoMaximo - dPuntoAcumulado);
                        //Establecer limite para que el total restante no sea menor a cero
                        if (dPuntoTotal < 0) dPuntoTotal = 0;
                        txtPuntoDinero.Text = dPuntoTotal.ToString();
                    }
                    else throw new ApplicationException("Valor de Punto Total NO valido");
                }
                else
                {
                    // An emptied total is reset to "0", and money points are left unchanged.
                    txtPuntoTotal.Text = "0";
                }
            }
            catch (ApplicationException x)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, x, "PP", "PuntoEmpleadoUC");
            }
            catch (Exception x)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, x, "PP", "PuntoEmpleadoUC");
            }
        }
        #endregion

        #region txtFechaAsignacion_TextChanged

        /// <summary>
        /// Clears the message label so a stale error does not stay after the date is edited.
        /// </summary>
        protected void txtFechaAsignacion_TextChanged(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
        }
        #endregion

        #region txtFechaAplicacion_TextChanged

        protected void txtFechaAplicacion_TextChanged(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
        }
        #endregion

        #region txtEmpleado_TextChanged

        /// <summary>
        /// Recomputes accumulated points for the current employee code and selected subcategory.
        /// </summary>
        protected void txtEmpleado_TextChanged(object sender, EventArgs e)
        {
            txtPuntoAcumulado.Text = SumaPuntos().ToString();
        }
        #endregion

        #region txtCodEmpleado_TextChanged

        /// <summary>
        /// Looks up the employee name for the entered code and reports an invalid code or unknown
        /// employee. It then recomputes accumulated points so the remaining-points limits match the
        /// new employee.
        /// </summary>
        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                string sMensajes = "";
                string sEmpleado = "";

                using (ClasesGeneralesBD cl = new ClasesGeneralesBD(Motor))
                {
                    if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    {

                        // The lookup runs only for a numeric code; otherwise sEmpleado stays empty
                        // and the code check below supplies the message.
                        sEmpleado = cl.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                    }
                }

                lblMensajes.Text = "";
                txtEmpleado.Text = "";
                sMensajes = "";

                if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text)) sMensajes = "El Código del Empleado no es válido";
                if (sMensajes == "" && txtCodEmpleado.Text != "")
                {
                    if (sEmpleado == "") sMensajes = "El Empleado no existe";
                    else
                    {
                        txtEmpleado.Text = sEmpleado;
                    }
                }

                //para mostrar suma de puntos aprobado
                txtPuntoAcumulado.Text = SumaPuntos().ToString();

                // Set last because SumaPuntos may write its own message to the label; this
                // replaces it with the employee check result.
                lblMensajes.Text = sMensajes;
            }
            catch (ApplicationException x)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, x, "PP", "PuntoEmpleadoUC");
            }
            catch (Exception x)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, x, "PP", "PuntoEmpleadoUC");
            }
        }
        #endregion

        #region txtPuntoDinero_TextChanged

        /// <summary>
        /// Reports a non-numeric money value without changing it. The stricter checks happen on
        /// save.
        /// </summary>
        protected void txtPuntoDinero_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (txtPuntoDinero.Text != "" && !Validar.EsNumero(txtPuntoDinero.Text))
                {
                    throw new ApplicationException("El valor de Punto Dinero NO es valido");
                }
            }
            catch (ApplicationException x)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, x, "PP", "PuntoEmpleadoUC");
            }
            catch (Exception x)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, x, "PP", "PuntoEmpleadoUC");
            }
        }

        #endregion

        #endregion

        #region Métodos Generados

        ///<summary>
        /// mOperaciones
        /// </summary>
        public override void Configuracion()
        {
            // Passes true for all four options of the base button configuration.
            ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Deletes the record whose key was stored in the hidden fields. If any of them is empty,
        /// as on an insert form, nothing is deleted and no redirect happens.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // Comparing string.Empty ignoring case is the same as an ordinary empty check, so
                // any non-empty value passes.
                if (!hdCodEmpleado.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && !hdCodSubCategoriaPunto.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && !hdFechaAsignacion.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (PuntoEmpleadoPrc prcPuntoEmpleado = new PuntoEmpleadoPrc(Motor))
                    {
                        // Unlike Page_Load, the whole stored date value is parsed here, not just
                        // its first ten characters.
                        prcPuntoEmpleado.Eliminar(decimal.Parse(hdCodEmpleado.Value), decimal.Parse(hdCodSubCategoriaPunto.Value), Fecha.ParseFecha(hdFechaAsignacion.Value));
                    }
                    // Redirects with "D" after a successful delete; any failure is shown in the
                    // label instead.
                    RedireccionDesdeCRUD(null, null, "S", "D", null);
                }
            }
            catch (Exception x)
            {
                UtilHG.EventoCatch(x);
                lblMensajes.Text = x.Message;
            }
        }

        #endregion

        /// <summary>
        /// Protected, so only derived classes can construct the control.
        /// </summary>
        protected PuntoEmpleadoUC()
        {
        }
    }
}
