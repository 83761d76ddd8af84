/*
 * Lets the user edit one health program entity record (health entity code, its name and an access
 * link) and keep a grid of monthly balance history rows for that record. OnInit subscribes the
 * handlers, and the Init handler then builds the Motor from the session certificate, which every
 * data call later in the request uses. On first load in mode "U" the record id comes from the
 * request; CargarDatos fills the fields and binds the history grid, and the month list is bound.
 * btnAceptar inserts or updates the header and redirects. btnGuardar adds a history row, a grid
 * Delete command removes one, and both rebind the grid sorted by month.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using System.Web.UI.WebControls;
using EvbeLio.SS.BD;
using EvbeLio.SS.Modelo;
using EvbeLio.SS.Proceso;
using EvbeLio.PP.BD;


namespace EvbeLio.SS.Web
{
    public class EntidadProgramaSaludUC : IUserControl
    {
        protected Button btnAceptar;
        protected Button btnGuardar;
        protected Label lblMensajes;
        protected TextBox txtLinkAcceso;
        protected HiddenField hdCodEntidadProgramaSalud;
        protected DataGrid dgHistorico;
        protected TextBox txtAnio;
        protected TextBox txtSaldoIncapacidad;
        protected TextBox txtSaldoLicencias;
        protected TextBox txtSaldoAcumulado;
        protected DropDownList ddlCodMes;
        protected TextBox txtCodEntidadDeSalud;
        protected Button btnCodEntidadDeSalud;
        protected TextBox txtEntidadDeSalud;
        protected TextBox txtCodEntidadProgramaSalud;
        /// <summary>
        /// Copy of the request "Modo" value, read again on every load: "I" inserts, "U" updates,
        /// and btnAceptar_Click may switch "I" to "U" when the entity already exists.
        /// </summary>
        private string sModo;
        /// <summary>
        /// Built for each request in EntidadProgramaSaludUC_Init from the session "Certificado";
        /// every data and process class in this control receives it.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;

		#region "Init"

		private void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				// The anti-forgery token is checked only on postbacks; on failure the message is
				// set and the exception is rethrown, so the rest of the load does not run.
				if (IsPostBack)
				{
					System.Web.Helpers.AntiForgery.Validate();
				}
			}
			catch (System.Web.Mvc.HttpAntiForgeryException Ex)
			{
				lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
				throw;
			}

			// Read on postbacks too, so the button handlers see the same mode as the first
			// request.
			sModo = Page.Request.Params["Modo"];
			Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
			// The client-side search is given the client ids of the code and name boxes, so the
			// script knows which boxes to work with.
			btnCodEntidadDeSalud.Attributes.Add("onclick", BuscarJs.BuscarEntidadSalud(txtCodEntidadDeSalud.ClientID, txtEntidadDeSalud.ClientID));


			if (!Page.IsPostBack)
			{
				if (sModo == "U")
				{
					// The hidden field keeps the record id across postbacks for Eliminar;
					// decimal.Parse throws when the request has no numeric id.
					hdCodEntidadProgramaSalud.Value = Page.Request.Params["CodEntidadProgramaSalud"];
					CargarDatos(decimal.Parse(hdCodEntidadProgramaSalud.Value));					
				}
				// Bound only on the first request; later postbacks keep the items the list already
				// holds.
				ObtenerComboBoxMes();
			}
		}


		protected override void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: El Diseñador de Web Forms necesita esta llamada.
			//
			InitializeComponent();
			// InitializeComponent runs first so the Init handler is subscribed before base.OnInit
			// raises Init, which creates Motor before Page_Load.
			base.OnInit(e);
		}

		/// <summary>
		///  Método necesario para el Diseñador. No se puede modificar
		///  el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
            this.txtCodEntidadDeSalud.TextChanged += new System.EventHandler(this.txtCodEntidadDeSalud_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.btnGuardar.Click += new System.EventHandler(this.btnGuardar_Click);
            this.txtSaldoIncapacidad.TextChanged += new System.EventHandler(this.TxtSaldoIncapacidad_TextChanged);
            this.txtSaldoLicencias.TextChanged += new System.EventHandler(this.TxtSaldoLicencias_TextChanged);
            this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.EntidadProgramaSaludUC_Init);
			lblMensajes.Text = "";
            dgHistorico.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(ItemsGrid_Command);
            txtEntidadDeSalud.Text = "";
		}
		#endregion

		/// <summary>
		/// Clears the message and the old name before the lookup, so a failed lookup does not leave
		/// a stale name next to a new code.
		/// </summary>
		private void txtCodEntidadDeSalud_TextChanged(object sender, System.EventArgs e)
		{
			lblMensajes.Text = "";
			txtEntidadDeSalud.Text = "";
			BuscarEntidad(txtCodEntidadDeSalud.Text);
		}

		/// <summary>
		/// The database lookup runs only for a non-empty numeric code. An empty or non-numeric code
		/// sets the "not valid" message. A numeric code with an empty result gives "does not
		/// exist", and any other result is written to the name box.
		/// </summary>
		private void BuscarEntidad(string codEntidadSalud)
		{
			string strEntidad = "";
			using (ClasesGeneralesBD servEntidad = new ClasesGeneralesBD(Motor))
            {
				if ((codEntidadSalud != "") && Validar.EsNumero(codEntidadSalud))
					strEntidad = servEntidad.ValidaEntidadSalud(decimal.Parse(codEntidadSalud));
			}
            string sMensaje;
            sMensaje = "";
			if (codEntidadSalud == "" || !Validar.EsNumero(codEntidadSalud))
				sMensaje = "El Código de la Entidad de Salud  no es válido";

			if (sMensaje == "" & codEntidadSalud != "")
			{
				if (strEntidad == "")
					sMensaje = "La Entidad de Salud no existe";
				else
					txtEntidadDeSalud.Text = strEntidad;
			}
			// The label is always overwritten, so a successful lookup clears any earlier message.
			lblMensajes.Text = sMensaje;
		}


        private void ItemsGrid_Command(Object sender, DataGridCommandEventArgs e)
        {
            // Only the "Delete" command is handled, and the command source is cast to LinkButton.
            switch (((LinkButton)e.CommandSource).CommandName)
            {
                case "Delete":
                    // The record id comes from the code text box and the history sequence from the
                    // row's first cell; nothing is deleted unless both parse as decimal.
                    bool isCodEntidadAcceso = decimal.TryParse(txtCodEntidadProgramaSalud.Text, out decimal codEntidadProgramaSalud);
                    bool isSecuenciaHist = decimal.TryParse(e.Item.Cells[0].Text, out decimal secuHistorico);
                    if (isCodEntidadAcceso && isSecuenciaHist)
                    {
                        EliminarHistorico(secuHistorico, codEntidadProgramaSalud);
                    }
                    break;
            }
        }

        /// <summary>
        /// Deletes the history row through the process class, sets the success text only when
        /// Eliminar returns true, and then reloads the grid from the store. Any exception is logged
        /// and its message shown.
        /// </summary>
        private async void EliminarHistorico(decimal secuenciaHistorico, decimal codEntidadProgramaSalud)
        {
            string sMensaje = "";
            try
            {
                using (EntidadProgramaSaludHistoricoPrc servicio = new EntidadProgramaSaludHistoricoPrc(Motor))
                {
                    bool result = await servicio.Eliminar(secuenciaHistorico, codEntidadProgramaSalud);
                    if (result)
                    {
                        sMensaje = "Historico eliminado correctamente";
                        lblMensajes.Text = sMensaje;
                    }
                }

                bool codEntidadValido = decimal.TryParse(txtCodEntidadProgramaSalud.Text, out decimal _codEntidad);
                if (codEntidadValido)
                {
                    using (EntidadProgramaSaludHistoricoPrc servicio = new EntidadProgramaSaludHistoricoPrc(Motor))
                    {
                        List<EntidadProgramaSaludHistoricoModelView> listaDatos = await servicio.ObtenerTodosPorEntidadSalud(_codEntidad);
                        // Rows are sorted by CodMes only, so rows for the same month in different
                        // years sit together.
                        List<EntidadProgramaSaludHistoricoModelView> listaOrdenada = listaDatos.OrderBy(t => t.CodMes).ToList();
                        dgHistorico.DataSource = listaOrdenada;
                        dgHistorico.DataBind();
                    }
                }
            }
            catch (Exception Ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(Ex);
                lblMensajes.Text = Ex.Message;
            }
        }

        /// <summary>
        /// Expects exactly one row for the id. It fills the code box and the access link, and calls
        /// BuscarEntidad to fill the name. It then binds the history grid for the id in
        /// txtCodEntidadProgramaSalud and ends by clearing the label when no exception occurs.
        /// </summary>
        private async void CargarDatos(decimal dConsecutivo)
        {
            try
            {
                using (EntidadProgramaSaludBD bdEntidadProgramaSalud = new EntidadProgramaSaludBD(Motor))
                {
                    bdEntidadProgramaSalud.Seleccionar(dConsecutivo);
                    EntidadProgramaSaludDs.EntidadProgramaSalud_TSSDataTable dtDatos = (EntidadProgramaSaludDs.EntidadProgramaSalud_TSSDataTable)bdEntidadProgramaSalud.DataSource;

                    if (dtDatos.Rows.Count == 1)
                    {
                        EntidadProgramaSaludDs.EntidadProgramaSalud_TSSRow drDato = (EntidadProgramaSaludDs.EntidadProgramaSalud_TSSRow)dtDatos.Rows[0];

						// Later history calls in this control parse the record id from this text
						// box, so it must be filled before the grid is loaded or saved to.
						txtCodEntidadProgramaSalud.Text = dConsecutivo.ToString() ?? "";

						if (!drDato.IsCodEntidadSaludNull())
						{
							txtCodEntidadDeSalud.Text = drDato.CodEntidadSalud;
						}
						// Runs even when the code column is null, so the code box keeps its
						// current text and the lookup message logic runs on it.
						BuscarEntidad(txtCodEntidadDeSalud.Text);
						txtLinkAcceso.Text = drDato.LinkAcceso ?? "";
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + dtDatos.Rows.Count.ToString();
                    }
                }

                bool codEntidadValido = decimal.TryParse(txtCodEntidadProgramaSalud.Text, out decimal _codEntidad);
                if (codEntidadValido)
                {
                    using (EntidadProgramaSaludHistoricoPrc servicio = new EntidadProgramaSaludHistoricoPrc(Motor))
                    {
                        List<EntidadProgramaSaludHistoricoModelView> listaDatos = await servicio.ObtenerTodosPorEntidadSalud(_codEntidad);
                        List<EntidadProgramaSaludHistoricoModelView> listaOrdenada = listaDatos.OrderBy(t => t.CodMes).ToList();
                        dgHistorico.DataSource = listaOrdenada;
                        dgHistorico.DataBind();
                    }
                }
                lblMensajes.Text = string.Empty;
            }
            catch (Exception Ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(Ex);
                lblMensajes.Text = Ex.Message;
            }
        }

        /// <summary>
        /// Binds the months with a placeholder at index 0 whose CodMes is 0, so a list with no
        /// chosen month still has a value.
        /// </summary>
        public async void ObtenerComboBoxMes()
        {
            try
            {
                using (MesPrc servicio = new MesPrc(Motor))
                {
                    List<MesModelView> modelMes = await servicio.ObtenerMeses();

					modelMes.Insert(0, new MesModelView { CodMes = 0, Mes = "-Seleccione un mes-" });

                    ddlCodMes.DataSource = modelMes;
                    ddlCodMes.DataTextField = "Mes";
                    ddlCodMes.DataValueField = "CodMes";
                    ddlCodMes.DataBind();
                }
            }
            catch (Exception Ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(Ex);
                lblMensajes.Text = Ex.Message;
            }
        }

        private async void btnGuardar_Click(object sender, EventArgs e)
        {
            // Only validators in the "Historico" group are checked, so the header fields do not
            // block saving a history row.
            Page.Validate("Historico");
			string sMensaje = "";
			if (!Page.IsValid)
            {
                sMensaje = "Debe especificar todos los campos requeridos.";
            }
			else
            {
                // Detects a duplicate by comparing the selected month text and the year text with
                // cells 1 and 2 of the rows now in the grid, using exact string equality.
                bool existeMes = ExisteMes();
                if (existeMes)
                {
                    sMensaje = "Solo puede agregar un registro para el mes " + ddlCodMes.SelectedItem.Text + " y el año " + txtAnio.Text + ".";
                }
                else
                {
					try
					{
						object oCodEmpresa;
						oCodEmpresa = DBNull.Value;

						bool codEntidadValido = decimal.TryParse(txtCodEntidadProgramaSalud.Text, out decimal _codEntidad);
						if (codEntidadValido)
						{
							using (EntidadProgramaSaludHistoricoPrc servicio = new EntidadProgramaSaludHistoricoPrc(Motor))
							{
								// The company code is read here but not passed on; the history row
								// carries only the user from the certificate.
								oCodEmpresa = Motor.Certificado.CodEmpresa;

								// The new row is sent with sequence 0, the certificate user and
								// the current time. The decimal.Parse calls throw on empty or
								// non-numeric input, and the catch shows that message in the
								// label.
								EntidadProgramaSaludHistoricoModelView entidadProgramaSaludHist = new EntidadProgramaSaludHistoricoModelView
								{
                                    CodEntidadProgramaSalud = _codEntidad,
                                    SecuenciaHistorico = 0,
									Usuario = Motor.Certificado.Usuario,
									FechaInsercion = DateTime.Now,
									Anio = decimal.Parse(txtAnio.Text),
									CodMes = decimal.Parse(ddlCodMes.SelectedValue),
									SaldoRecobroLicencia = decimal.Parse(txtSaldoLicencias.Text),
									SaldoRecobroIncapacidad = decimal.Parse(txtSaldoIncapacidad.Text),
									SaldoAcumulado = decimal.Parse(txtSaldoAcumulado.Text)
								};
								await servicio.Guardar(entidadProgramaSaludHist);
							}

							// The grid is reloaded from the store after the save, so the next
							// ExisteMes check sees the new row.
							using (EntidadProgramaSaludHistoricoPrc servicio = new EntidadProgramaSaludHistoricoPrc(Motor))
							{
								List<EntidadProgramaSaludHistoricoModelView> listaDatos = await servicio.ObtenerTodosPorEntidadSalud(_codEntidad);
								List<EntidadProgramaSaludHistoricoModelView> listaOrdenada = listaDatos.OrderBy(t => t.CodMes).ToList();
								dgHistorico.DataSource = listaOrdenada;
								dgHistorico.DataBind();
							}
						}						

						sMensaje = "Datos guardados correctamente";
						// Inputs are reset after a save; SelectedIndex -1 clears the choice, so
						// the list shows its first item, the placeholder.
						txtAnio.Text = string.Empty;
						txtSaldoIncapacidad.Text = string.Empty;
						txtSaldoLicencias.Text = string.Empty;
						txtSaldoAcumulado.Text = string.Empty;
						ddlCodMes.SelectedIndex = -1;
					}
					catch (Exception Ex)
					{
						EVROLIN.HG.Comun.UtilHG.EventoCatch(Ex);
						sMensaje = Ex.Message;
					}
				}

            }

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Scans only the rows bound in the grid, returning true on the first row whose month text
        /// and year text both match.
        /// </summary>
        private bool ExisteMes()
        {
            foreach (DataGridItem item in dgHistorico.Items)
            {
                if (item.Cells[1].Text.Equals(ddlCodMes.SelectedItem.Text) && item.Cells[2].Text.Equals(txtAnio.Text))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The link check runs after the description check and overwrites its message. When both
        /// boxes are empty, only the link message is shown.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
		{
			string sMensaje;
			sMensaje = "";
			if (txtEntidadDeSalud.Text == "")
				sMensaje = "Debe especificar una descripcion";
            if(txtLinkAcceso.Text == "")
				sMensaje = "Debe especificar un link de acceso";

            if (sMensaje == "")
			{
				decimal Secuencia;
				Secuencia = 0;
				try
				{
					object oCodEmpresa;
					oCodEmpresa = DBNull.Value;
					// The entity code is parsed before any mode check; non-numeric text throws and
					// lands in the catch.
					decimal codEntidad = decimal.Parse(txtCodEntidadDeSalud.Text);
					decimal CodEntidadProgramaSalud;
					CodEntidadProgramaSalud = 0;
					decimal ValidaId;
					ValidaId = 0;
					using (EntidadProgramaSaludBD EntidadProgramaSalud = new EntidadProgramaSaludBD(Motor))
					{
						oCodEmpresa = Motor.Certificado.CodEmpresa;
						decimal CodEmpresa = decimal.Parse(oCodEmpresa.ToString());
						//Valido que no ingrese un registro que exista							
						if (sModo == "I")
						{
							// In insert mode an existing record for the same entity and company is
							// looked up; a positive id turns the insert into an update of that
							// record.
							ValidaId = EntidadProgramaSalud.ValidaEntidadProgramaSalud(codEntidad, CodEmpresa);
							if (ValidaId > 0)
							{
								sModo = "U";
								CodEntidadProgramaSalud = ValidaId;
							}
						}
						else
						{
							// In update mode the id comes from the code box filled by CargarDatos.
							CodEntidadProgramaSalud = decimal.Parse(txtCodEntidadProgramaSalud.Text);
						}

						if (sModo == "I")
						{
							// A new insert takes its id from the "EntidadProgramaSalud_TSS"
							// sequence.
							Secuencia = decimal.Parse((Motor.ValorSecuencia("EntidadProgramaSalud_TSS")).ToString());							
							EntidadProgramaSalud.Insertar(Secuencia, txtEntidadDeSalud.Text, txtLinkAcceso.Text,
                                                            codEntidad, oCodEmpresa);
							RedireccionDesdeCRUD();
						}
						else if (sModo == "U")
						{
                            EntidadProgramaSalud.Actualizar(CodEntidadProgramaSalud, txtEntidadDeSalud.Text, txtLinkAcceso.Text, 
															decimal.Parse(txtCodEntidadDeSalud.Text), oCodEmpresa);
							RedireccionDesdeCRUD();
						}
						else
							lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
					}
				}
				catch (Exception Ex)
				{
					EVROLIN.HG.Comun.UtilHG.EventoCatch(Ex);
					lblMensajes.Text = Ex.Message;
				}
			}
			else
				lblMensajes.Text = sMensaje;
		}

		private void EntidadProgramaSaludUC_Init(object sender, System.EventArgs e)
		{
			// Runs during Init, before Page_Load and the event handlers, so they can use Motor.
			Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
		}

		#region "IUserControl"

		public override void Configuracion()
		{
			ConfigurarBotones();
		}

		#endregion
		/// <summary>
		/// Deletes the record named by the hidden field and redirects; when the field is empty,
		/// nothing happens.
		/// </summary>
		public override void Eliminar(Dictionary<string, string> ParametrosReservados)
		{
			try
			{
				if (!hdCodEntidadProgramaSalud.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
				{
					using (EntidadProgramaSaludBD eB = new EntidadProgramaSaludBD(Motor))
					{
						eB.Borrar(decimal.Parse(hdCodEntidadProgramaSalud.Value));
						RedireccionDesdeCRUD();
					}
				}
			}
			catch (Exception Ex)
			{
				EVROLIN.HG.Comun.UtilHG.EventoCatch(Ex);
				lblMensajes.Text = Ex.Message;
			}
		}

		protected void TxtSaldoIncapacidad_TextChanged(object sender, EventArgs e)
		{
			CacularAcumulado();
			lblMensajes.Text = string.Empty;
		}

        protected void TxtSaldoLicencias_TextChanged(object sender, EventArgs e)
        {
			CacularAcumulado();
			lblMensajes.Text = string.Empty;
		}

        /// <summary>
        /// Adds the two balances that parse as decimal and treats empty or unparseable text as 0;
        /// for example, incapacity "100" with licence text "x" gives 100. The sum is written to the
        /// accumulated box.
        /// </summary>
        private void CacularAcumulado()
        {
            decimal sumaValoresSaldo = 0;

            if (!string.IsNullOrEmpty(txtSaldoIncapacidad.Text))
            {
                bool isValueIncap = decimal.TryParse(txtSaldoIncapacidad.Text, out decimal valueIncapacidad);
                if (isValueIncap)
                {
					sumaValoresSaldo += valueIncapacidad;
				}
            }

			if (!string.IsNullOrEmpty(txtSaldoLicencias.Text))
			{
				bool isValueLicen = decimal.TryParse(txtSaldoLicencias.Text, out decimal valueLicencia);
				if (isValueLicen)
				{
					sumaValoresSaldo += valueLicencia;
				}
			}

            txtSaldoAcumulado.Text = sumaValoresSaldo.ToString();
		}
	}
}
