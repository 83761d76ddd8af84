/*
 * Web user control where a signed-in employee records the operating state of a dependency for the
 * currently active bulletin, alongside grids of bulletins and their details. OnInit builds one
 * Motor from the session certificate, and every process, data and list object created in the
 * handlers receives it. On the first request Page_Load checks the employee type, then fills the
 * dependency list, side panel, detail grid and bulletin grid; non-"R" users also get a leading
 * "SECRETARIA DE EDUCACION" entry and a reported-count percentage. btnAceptar_Click validates the
 * form, derives the cessation percentage from the chosen state, saves it and redirects, while the
 * remaining handlers repage, highlight or toggle parts of the view.
 */
using System;
using System.Web.UI;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.EL.BD;
using EvbeLio.EL.Proceso;

namespace EvbeLio.EL
{
	/// <summary>
	/// Formulario web para administrar estado de operacion de dependencia.
	/// </summary>
	public class EstadoOperacionDependenciaUC : System.Web.UI.UserControl
	{
		// Objetos

		private Motor Motor;

		// Nivel Clase
		private decimal dCodBoletinActual;
		/// <summary>
		/// These two counts and dPorcentaje are only filled in the non-"R" branch of Page_Load,
		/// where they build the "reported of total" label.
		/// </summary>
		private decimal dConteoDependenciasReportadas;
		private decimal dConteoTotalDependencias;
		private decimal dPorcentaje = 0;
		/// <summary>
		/// Set by btnAceptar_Click from the selected state and passed to InsertarEditar; it stays 0
		/// for any state value other than 2 or 3.
		/// </summary>
		private decimal dPorcentajeCeseActividades = 0;

		#region Controles

		protected System.Web.UI.WebControls.Panel pnlInfo;
		protected System.Web.UI.WebControls.Label lblUsuario;
		protected System.Web.UI.WebControls.Label lblCargo;
		protected System.Web.UI.WebControls.Label lblCodBoletinActivo;
		protected System.Web.UI.WebControls.DropDownList ddlCodDependencia;
		protected System.Web.UI.WebControls.Label lblTotalReportado;
		protected System.Web.UI.WebControls.RadioButtonList rblEstado;
		protected System.Web.UI.WebControls.TextBox txtPorcentajeCeseActividades;
		protected System.Web.UI.WebControls.Label lblPorcentaje;
		protected System.Web.UI.WebControls.DataGrid dgBoletin;
		protected System.Web.UI.WebControls.TextBox txtObs;
		protected System.Web.UI.WebControls.Button btnAceptar;
		protected System.Web.UI.WebControls.TextBox txtTextoReferencia;
		protected System.Web.UI.WebControls.DataGrid dgBoletinDet;
		protected System.Web.UI.WebControls.Label lblMensajes;

		#endregion

		#region NO Manejo de ViewState


		/// <summary>
		/// All loading happens only on the first request; on postbacks the handlers below work with
		/// the values the controls already hold.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				if (!Page.IsPostBack)
				{				
					using (EstadoOperacionDependenciaPrc oEstadoOperacionDependenciaPrc = new EstadoOperacionDependenciaPrc(Motor))
					using (EstadoOperacionDependenciaBD EstOpeDepBD = new EstadoOperacionDependenciaBD(Motor))
					{
						// An empty employee type means the user is not authorized. Returning here
						// disposes both objects, disables saving and leaves the state list
						// unbound.
						if(oEstadoOperacionDependenciaPrc.EmpleadoTipo =="")
						{
							lblMensajes.Text = "Usuario no autorizado";
							btnAceptar.Enabled = false;
							return;
						}

						// Leer Texto de Referencia.
						txtTextoReferencia.Text = EstOpeDepBD.ObtenerTextoReferencia(1);					
						// Cargar Boletin
						oEstadoOperacionDependenciaPrc.VerificarCargarDependenciasBoletinActivo();
						// The active bulletin code goes into a label so btnAceptar_Click can read
						// it back on postback, which rejects a value of -1.
						dCodBoletinActual = oEstadoOperacionDependenciaPrc.CodBoletinActivo();
						lblCodBoletinActivo.Text = dCodBoletinActual.ToString();
					
						// "R" users get the dependency list, panel and detail filtered by their
						// own employee number, parsed from the certificate's Usuario. Other users
						// pass -1 instead.
						if(oEstadoOperacionDependenciaPrc.EmpleadoTipo == "R")
						{
							// Cargar Combo de Dependencias
							EstOpeDepBD.CargarBoletinDependencia(dCodBoletinActual, Motor.Certificado.Entidad, Decimal.Parse(Motor.Certificado.Usuario));
							ddlCodDependencia.DataSource = EstOpeDepBD.BoletinDependencia;
							ddlCodDependencia.DataTextField = "BoletinDependencia";
							ddlCodDependencia.DataValueField = "CodBoletinDependencia";										
							ddlCodDependencia.DataBind();
							// panel
							CargarPanel(Decimal.Parse(Motor.Certificado.Usuario), oEstadoOperacionDependenciaPrc.EmpleadoTipo);
							// Carga Detalle del Rector
							CargarDetalle(dCodBoletinActual, Motor.Certificado.Entidad, Decimal.Parse(Motor.Certificado.Usuario));
							// Boletin
							CargarBoletin();
						}
						else
						{
							// Cargar Combo de Dependencias
							EstOpeDepBD.CargarBoletinDependencia(dCodBoletinActual, Motor.Certificado.Entidad, -1);
							ddlCodDependencia.DataSource = EstOpeDepBD.BoletinDependencia;
							ddlCodDependencia.DataTextField = "BoletinDependencia";
							ddlCodDependencia.DataValueField = "CodBoletinDependencia";
		
							// insertar fila en el primer registro laa cual sea vacia.
							EstadoOperacionDependenciaDs.BoletinDependenciaRow oFilaDependencia;				

							// Inserting an extra row at index 0 before DataBind makes it the first
							// entry. Its empty code is turned into DBNull when the record is
							// saved, and its non-empty text passes the selection check in
							// btnAceptar_Click.
							oFilaDependencia = (EstadoOperacionDependenciaDs.BoletinDependenciaRow)EstOpeDepBD.BoletinDependencia.NewRow();						
							oFilaDependencia["CodBoletinDependencia"] = "";
							oFilaDependencia["BoletinDependencia"] = "SECRETARIA DE EDUCACION";						
		
							// insertando . . .						
							EstOpeDepBD.BoletinDependencia.Rows.InsertAt(oFilaDependencia, 0);
							ddlCodDependencia.DataBind();

							// panel
							CargarPanel(Decimal.Parse(Motor.Certificado.Usuario), oEstadoOperacionDependenciaPrc.EmpleadoTipo);

							// Carga Detalle del secretario
							CargarDetalle(dCodBoletinActual, Motor.Certificado.Entidad, -1);
						
							// Boletin
							CargarBoletin();

							// Mostrar pormedio entre las Dependencias reportadas
							lblTotalReportado.Visible = true;
							// The percentage is computed only when something has been reported, so
							// zero reported shows 0.00%. Example: 3 reported of 12 gives 3 * 100 /
							// 12 = 25, shown as "3 de 12  25.00%".
							dConteoDependenciasReportadas = EstOpeDepBD.ConteoDependenciasDet(Motor.Certificado.Entidad, dCodBoletinActual);
							dConteoTotalDependencias = EstOpeDepBD.ConteoDependencias(Motor.Certificado.Entidad, dCodBoletinActual);

							if (dConteoDependenciasReportadas != 0)
							{
								dPorcentaje = dConteoDependenciasReportadas * 100 / dConteoTotalDependencias;
							}

							// Mostrar en pantalla
							lblTotalReportado.Text = string.Format("{0} de {1}  {2:0.00}%",dConteoDependenciasReportadas, dConteoTotalDependencias, dPorcentaje);
						}
					}

					// combo Estados
					BoletinEstadoLsSel oBoletinEstadoLsSel = new BoletinEstadoLsSel(Motor);
					// The state list is bound for both employee types, after the data objects
					// above have been disposed.
					oBoletinEstadoLsSel.CargarDatos();
					rblEstado.DataSource = oBoletinEstadoLsSel.DataSource;
					rblEstado.DataTextField =  oBoletinEstadoLsSel.DataTextField;
					rblEstado.DataValueField =  oBoletinEstadoLsSel.DataValueField;
					rblEstado.DataBind();					
				}
			}
			catch(Exception ex)
			{
				// Desplegar el error.
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "BoletinDet");
				// Any failure while loading is turned into a user message by UtilHGPrc.EventoCatch
				// and shown instead of the page data.
				return;
			}			
		}
		#endregion
		#region Web Forms Designer generated code

		/// <summary>
		/// Método requerido para soportar el Designer. No se puede modificar.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
            //
            // CODEGEN: Llamada requerida por el Diseñador de Soporte Técnico Web Forms
            //
            InitializeComponent();
            // Motor is created during Init, so it is ready before the Load handler and any later
            // postback event uses it.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);            
		}

		/// <summary>
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);						
		}
		#endregion

		#region Metodos generacion BoletinDet
				
		/// <summary>
		/// Cargar Detalles.
		/// </summary>
		public void CargarDetalle(decimal CodBoletin, string CodConexion, decimal CodEmpleado)
		{
			// Efecto: cargar detalle en data grid.
			using(EstadoOperacionDependenciaBD EstOpeDepBD = new EstadoOperacionDependenciaBD(Motor))
			{
				// Callers pass the user's employee number for "R" users and -1 for everyone else,
				// matching the rule used for the dependency list.
				EstOpeDepBD.CargarDetalle(CodBoletin, CodConexion, CodEmpleado);
				dgBoletinDet.DataSource = EstOpeDepBD.BoletinDet;
				dgBoletinDet.DataBind();
			}
		}

		/// <summary>
		/// Cargar Panel Lateral.
		/// </summary>
		public void CargarPanel(decimal Usuario, string EmpleadoTipo)
		{
			// Efecto: cargar usuario y cargo en el panel.
			try
			{
				// Both branches fill the same two labels and differ only in the query used to look
				// up the name and position.
				string sUsuario		= "";
				string sCargo		= "";

				using(EstadoOperacionDependenciaBD EstOpeDepBD = new EstadoOperacionDependenciaBD(Motor))
				{
					if(EmpleadoTipo == "R")
					{
						// Cargar Usuario y Cargo						
						EstOpeDepBD.CargarDatosUsuarioRector(Usuario, ref sUsuario, ref sCargo);
						lblUsuario.Text = sUsuario;
						lblCargo.Text= sCargo;
					}
					else
					{
						// Cargar Usuario y Cargo
						EstOpeDepBD.CargarDatosUsuarioSecretario(Usuario, ref sUsuario, ref sCargo);
						lblUsuario.Text = sUsuario;
						lblCargo.Text= sCargo;
					}
				}
			}
			catch(Exception Sc)
			{
				// Desplegar el error.
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Sc, "EO", "BoletinDet");
				// Errors are caught here, so Page_Load continues loading the detail and bulletin
				// grids even when the panel fails.
				return;
			}
		}

		/// <summary>
		/// Cargar Boletin.
		/// </summary>
		public void CargarBoletin()
		{
			// Binds the full bulletin list. The active bulletin is highlighted separately, row by
			// row, in dgBoletin_ItemDataBound.
			using(EstadoOperacionDependenciaBD EstOpeDepBD = new EstadoOperacionDependenciaBD(Motor))
			{
				EstOpeDepBD.CargarBoletin();
				dgBoletin.DataSource =  EstOpeDepBD.Boletin;
				dgBoletin.DataBind();
			}
		}

		#endregion
		#region Eventos grillas

		/// <summary>
		/// Checks run in order and stop at the first failure, whose message is shown in
		/// lblMensajes; nothing is saved unless all of them pass.
		/// </summary>
		protected void btnAceptar_Click(object sender, System.EventArgs e)
		{
			Object oCodDependencia = DBNull.Value;
			try		
			{
				// verificar que no haya campos vacios			
                if (ddlCodDependencia.SelectedItem.Text == "") throw (new ApplicationException("Debe seleccionar una Dependencia"));
                if (rblEstado.SelectedValue == "") throw (new ApplicationException("Debe seleccionar un Estado"));
                if (Decimal.Parse(lblCodBoletinActivo.Text) == -1) throw (new ApplicationException("No existe un Boletin Activo o el boletin ya se cerro"));
                // Observations longer than 255 characters are rejected before the save is
                // attempted.
                if (txtObs.Text != "" && txtObs.Text.Length > 255) throw (new ApplicationException("Observaciones supera el maximo de 255 caracteres"));
                // The percentage text is checked for being numeric only when it is not empty;
                // whether it is required depends on the state check below.
                if (txtPorcentajeCeseActividades.Text != "") if (!Validar.EsNumero(txtPorcentajeCeseActividades.Text)) throw (new ApplicationException("Porcentaje Cese Actividades NO Valido"));

				// Habilitar o no porcentaje del cese de actividades
				if(rblEstado.SelectedItem.Value =="1")
				{
					dPorcentajeCeseActividades = 0;
				}					
				else
					if(rblEstado.SelectedItem.Value =="3")
					{
						dPorcentajeCeseActividades = 100;
					}
				if(rblEstado.SelectedItem.Value =="2")
				{
					// Validar Porcentaje del Cese de Actividades.						
					if(txtPorcentajeCeseActividades.Text =="")
					{
						throw(new ApplicationException("Porcentaje Cese Actividades NO Valido"));
					}					
					else
					{
						dPorcentajeCeseActividades = Decimal.Parse(txtPorcentajeCeseActividades.Text);
						if(dPorcentajeCeseActividades <=0 || dPorcentajeCeseActividades >=100 )
						{
							throw(new ApplicationException("Porcentaje Cese Actividades NO Valido"));
						}
					}
				}
				
				// Guardar datos.
				using(EstadoOperacionDependenciaPrc oEstOpeDepPrc = new EstadoOperacionDependenciaPrc(Motor))
				{
					// An empty dependency code, such as the inserted first row, is left as DBNull.
					if (ddlCodDependencia.SelectedItem.Value !="") 	oCodDependencia =  ddlCodDependencia.SelectedItem.Value; 
                    // The record is stamped with the server's current time and the user's entity
                    // and employee number from the certificate.
                    oEstOpeDepPrc.InsertarEditar(Decimal.Parse(lblCodBoletinActivo.Text), Motor.Certificado.Entidad, Decimal.Parse(Motor.Certificado.Usuario), DateTime.Now , oCodDependencia, Decimal.Parse(rblEstado.SelectedItem.Value), txtObs.Text, dPorcentajeCeseActividades);
                }
                // Redireccionar a Default
                Response.Redirect("Default.aspx?IdControl=EstadoOperacionDependenciaUC");
			}			
			catch(ApplicationException ex)
			{
				// Desplegar el error.
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "BoletinDet");
				// Validation errors and unexpected errors are handled the same way: the message is
				// shown and the page stays as it is.
				return;
			}
			catch (Exception Sc)
			{
				// Desplegar el error.
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Sc, "EO", "BoletinDet");
				return;
			}						
		}

		/// <summary>
		/// After a page change, the detail grid is re-queried for the active bulletin using the
		/// same "R"/-1 filtering rule as Page_Load.
		/// </summary>
		protected void dgBoletinDet_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{			
			try
			{
				if (Page.IsPostBack)
				{
					dgBoletinDet.CurrentPageIndex = e.NewPageIndex;

					using(EstadoOperacionDependenciaPrc oEstadoOperacionDependenciaPrc = new EstadoOperacionDependenciaPrc(Motor))
					{
						dCodBoletinActual = oEstadoOperacionDependenciaPrc.CodBoletinActivo();
						CargarDetalle(dCodBoletinActual, Motor.Certificado.Entidad, oEstadoOperacionDependenciaPrc.EmpleadoTipo == "R" ? Decimal.Parse(Motor.Certificado.Usuario) : -1);
					}
				}
			}
			catch(Exception ex)
			{
				// Desplegar el error.
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "EO", "BoletinDet");
				return; 
			}
		}

		/// <summary>
		/// Header and footer rows are skipped because their first cell holds no bulletin number.
		/// Each data row opens its own data object and looks up the active bulletin again.
		/// </summary>
		protected void dgBoletin_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			if (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item || e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem)
			{
				// Traer el número del boletín Activo.
				decimal dBoletinActivo;
				using(EstadoOperacionDependenciaBD EstopeBD = new EstadoOperacionDependenciaBD(this.Motor))
				{
					dBoletinActivo = EstopeBD.CargarBoletinActivo();
					// The first cell must hold a parsable number; a row whose number equals the
					// active bulletin is shaded light blue.
					if(Decimal.Parse(e.Item.Cells[0].Text)== dBoletinActivo)
					{
						e.Item.BackColor = System.Drawing.Color.LightBlue;
					}
				}
			}
		}

		protected void rblEstado_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Only state 2 shows the percentage input, matching the rule in btnAceptar_Click that
			// only state 2 reads a typed percentage.
			if(Decimal.Parse(rblEstado.SelectedItem.Value) == 2)
			{
				// Mostrar ya que esta seleccionado cese de actividades.
				txtPorcentajeCeseActividades.Visible = true;
				lblPorcentaje.Visible = true;
			}
			else
			{
				txtPorcentajeCeseActividades.Visible = false;
				lblPorcentaje.Visible = false;
			}
		}
		#endregion
	}
}
