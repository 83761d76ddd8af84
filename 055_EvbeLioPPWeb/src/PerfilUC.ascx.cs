/*
 * Provides the form for inserting, updating or deleting one employee profile record, keyed by
 * employee code and attribute code. Load checks the anti-forgery token on postbacks, wires the
 * lookup buttons, fills the two lists on the first request and, in update mode, loads the record
 * named in the query string. Change events on the two codes validate them and show the matching
 * names, and Aceptar checks everything again before calling PerfilBD to insert or update. The mode
 * string read in Load ("I" or "U") decides both what Load loads and what Aceptar does, and the
 * hidden fields carry the record key to Eliminar.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
	public class PerfilUC : IUserControl
	{
		protected Button btnCodEmpleado;
		protected TextBox txtEmpleado;
		protected TextBox txtCodAtributo;
		protected Button btnCodAtributo;
		protected TextBox txtAtributo;
		protected DropDownList ddlCodPerfilNivelCalificacion;
		protected DropDownList ddlCodPerfilVerificacion;
		protected Button btnAceptar;
		protected Label lblMensajes;
		protected TextBox txtCodEmpleado;
		private String sModo;
		private String sIdMenu;
		protected TextBox txtObs;
		protected TextBox txtFecha;
		/// <summary>
		/// Record key for update mode, written once on the first load and kept in view state, so
		/// Eliminar can still read it on a later postback.
		/// </summary>
		protected HiddenField hdCodEmpleado;
		protected HiddenField hdCodAtributo;
		
		private Motor Motor;

		private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The token is checked only on postbacks; on failure a message is set and the
                // exception is rethrown, so the rest of Load and every event handler are skipped.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // Token inválido o ausente
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            // Mode copied from the base class; "U" loads an existing record and "I" inserts a new
            // one in btnAceptar_Click.
            sModo = Modo;
			sIdMenu = Page.Request.Params["IdMenu"];

			Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
			btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
			btnCodAtributo.Attributes.Add("onclick", BuscarPPJs.BuscarPerfilAtributo_TEOIl("", txtCodAtributo.ClientID, txtAtributo.ClientID));

			if (!Page.IsPostBack)
			{
			    PerfilNivelCalificacionLsSel PerfilNivelCalificacionLsSel = new PerfilNivelCalificacionLsSel(Motor, false);
                PerfilNivelCalificacionLsSel.CargarDatos();

                ddlCodPerfilNivelCalificacion.DataSource = PerfilNivelCalificacionLsSel.DataSource;
                ddlCodPerfilNivelCalificacion.DataTextField = PerfilNivelCalificacionLsSel.DataTextField;
                ddlCodPerfilNivelCalificacion.DataValueField = PerfilNivelCalificacionLsSel.DataValueField;
                ddlCodPerfilNivelCalificacion.DataBind();

			    PerfilVerificacionLsSel PerfilVerificacionLsSel = new PerfilVerificacionLsSel(Motor, false);
                PerfilVerificacionLsSel.CargarDatos();

                ddlCodPerfilVerificacion.DataSource = PerfilVerificacionLsSel.DataSource;
                ddlCodPerfilVerificacion.DataTextField = PerfilVerificacionLsSel.DataTextField;
                ddlCodPerfilVerificacion.DataValueField = PerfilVerificacionLsSel.DataValueField;
                ddlCodPerfilVerificacion.DataBind();

				// In update mode the key comes from the query string; a missing or non-numeric
				// CodEmpleado or CodAtributo makes decimal.Parse throw here, before CargarDatos
				// and its catch blocks.
				if (sModo == "U")
				{
					hdCodEmpleado.Value = Page.Request.Params["CodEmpleado"];
					hdCodAtributo.Value = Page.Request.Params["CodAtributo"];
					CargarDatos(decimal.Parse(hdCodEmpleado.Value), decimal.Parse(hdCodAtributo.Value));
				}
			}
            lblMensajes.Text = "";
		}

		void PerfilUC_Init(object sender, EventArgs e)
		{
			Motor = new Motor((Certificado)Page.Session["Certificado"]);
		}

        #region Web Form Designer generated code
        
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
        
		private void InitializeComponent()
		{    
			this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
			this.txtCodAtributo.TextChanged += new System.EventHandler(this.txtCodAtributo_TextChanged);
			this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
			this.Load += new EventHandler(Page_Load);
			this.Init += new EventHandler(PerfilUC_Init);

		}
		#endregion
		
		/// <summary>
		/// Unlike the filter, both codes are required here: each must be numeric and must exist,
		/// and the date must pass Validar.EsFecha, checked in that order with only the first
		/// failure shown.
		/// </summary>
		private void btnAceptar_Click(object sender, EventArgs e)
		{
			String sRet = "";
			Object ObservacionesNulo, Fecha;
            using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
			{
				if (!Validar.EsNumero(txtCodEmpleado.Text))
					sRet = "El Código del Empleado no es válido";
				else if (ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "")
					sRet = "El Empleado no existe";
				else if (!Validar.EsNumero(txtCodAtributo.Text))
					sRet = "El Código del Atributo no es válido";
				else if (ClasesGeneralesBD.ValidaPerfilAtributo(decimal.Parse(txtCodAtributo.Text)) == "")
					sRet = "El Atributo no existe";
				else 
                    if (!Validar.EsFecha(txtFecha.Text))
                        sRet = "La Fecha del Perfil no es válida";
			}

			if (sRet == "")
			{
				// An empty observation or date is sent as DBNull.Value so the column is stored as
				// null, not as an empty string.
				if (txtObs.Text != "")
					ObservacionesNulo = txtObs.Text;
				else
					ObservacionesNulo = System.DBNull.Value;

                if (txtFecha.Text != "")
                    Fecha = txtFecha.Text;
                else
                    Fecha = System.DBNull.Value;
				try
				{
					using (PerfilBD PerfilBD = new PerfilBD(Motor))
                    {
                        // Insert takes the key from the text boxes, while update takes it from the
                        // request parameters, so a locked key field cannot change which record is
                        // updated.
                        if (sModo == "I")
						{
							PerfilBD.Insertar(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtCodAtributo.Text),
								decimal.Parse(ddlCodPerfilNivelCalificacion.SelectedItem.Value), decimal.Parse(ddlCodPerfilVerificacion.SelectedItem.Value),
								Fecha, ObservacionesNulo);

                            // Once the save succeeds the control leaves through
                            // RedireccionDesdeCRUD; if the call throws, the catch blocks below
                            // show the error on the form.
                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
						else if (sModo == "U")
                        {

                            PerfilBD.Actualizar(decimal.Parse(Page.Request.Params["CodEmpleado"]), decimal.Parse(Page.Request.Params["CodAtributo"]),
								decimal.Parse(ddlCodPerfilNivelCalificacion.SelectedItem.Value), decimal.Parse(ddlCodPerfilVerificacion.SelectedItem.Value),
								Fecha, ObservacionesNulo);
								
								RedireccionDesdeCRUD(null, null, "S", null, null);
						}
						else
							lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
					}
				}
				catch (System.ApplicationException ex)
				{
					lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "PerfilUC");
				}
				catch (Exception ex)
				{
					lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "PerfilUC");
				}
			}
			else
				lblMensajes.Text = sRet;
		}
		
		protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
		{
			String lsNombreEmpleado = "";
            using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
				if ((txtCodEmpleado.Text != "") && Validar.EsNumero(txtCodEmpleado.Text))
					lsNombreEmpleado = ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
			}
			lblMensajes.Text = "";
			txtEmpleado.Text = "";

			String sRet = "";
			// Here an empty code counts as invalid, because a profile record always needs an
			// employee.
			if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
				sRet = "El Código del Empleado no es válido";
			if (sRet == "" && txtCodEmpleado.Text != "")
				if (lsNombreEmpleado == "")
					sRet = "El Empleado no existe";
				else
				{
					txtEmpleado.Text = lsNombreEmpleado;
					// Once the employee is known, the attribute lookup is rewired with a condition
					// that leaves out attributes this employee already has in PerfilEmpleado_TPP.
					// The code goes through decimal.Parse first, so "0042" goes in as "42". Load
					// runs before change events, so this replaces the default set there; a later
					// postback puts the default back unless this handler runs again.
					btnCodAtributo.Attributes.Add("onclick", BuscarPPJs.BuscarPerfilAtributo_TEOIl(" not exists (Select * From PerfilEmpleado_TPP P Where Atributo_TEO.CodAtributo = P.CodAtributo and CodEmpleado=" + decimal.Parse(txtCodEmpleado.Text).ToString() + ")", txtCodAtributo.ClientID, txtAtributo.ClientID));
				}
			lblMensajes.Text = sRet;
		}

		protected void txtCodAtributo_TextChanged(object sender, EventArgs e)
		{
			String lsNombreAtributo = "";
            using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
			{
				if ((txtCodAtributo.Text != "") && Validar.EsNumero(txtCodAtributo.Text))
					lsNombreAtributo = ClasesGeneralesBD.ValidaPerfilAtributo(decimal.Parse(txtCodAtributo.Text));
			}
			lblMensajes.Text = "";
			txtAtributo.Text = "";

			String sRet = "";
			// An empty attribute code is reported as invalid, the same as a non-numeric one.
			if (txtCodAtributo.Text == "" || !Validar.EsNumero(txtCodAtributo.Text))
				sRet = "El Código del Atributo no es válido";
			if (sRet == "" && txtCodAtributo.Text != "")
				if (lsNombreAtributo == "")
					sRet = "El Atributo no existe, o ya esta asignada";
				else
					txtAtributo.Text = lsNombreAtributo;
			lblMensajes.Text = sRet;
		}
		
		/// <summary>
		/// Fills the form from the stored record and locks both key fields and their lookup
		/// buttons, so update mode can only change the grade, verification, date and observations.
		/// </summary>
		public void CargarDatos(decimal CodEmpleado, decimal CodAtributo)
		{
			try
			{
				using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
				using (PerfilBD PerfilBD = new PerfilBD(Motor))
				{
					PerfilBD.Seleccionar(CodEmpleado, CodAtributo);
                    PerfilDs.PerfilEmpleado_TPPDataTable PerfilEmpleado_TPPDataTable = (PerfilDs.PerfilEmpleado_TPPDataTable)PerfilBD.DataSource;

					// Exactly one row must come back; zero or several rows leave the form empty
					// and report the count, for example "Registros leidos=0" when the key does not
					// exist.
					if (PerfilEmpleado_TPPDataTable.Rows.Count == 1)
					{
                        PerfilDs.PerfilEmpleado_TPPRow PerfilRow = (PerfilDs.PerfilEmpleado_TPPRow)PerfilEmpleado_TPPDataTable.Rows[0];

						txtCodEmpleado.Text = CodEmpleado.ToString();
						txtCodEmpleado.ReadOnly = true;
						btnCodEmpleado.Enabled = false;
						txtEmpleado.Text = ClasesGeneralesBD.ValidaEmpleado(CodEmpleado);

						txtCodAtributo.Text = CodAtributo.ToString();
						txtAtributo.Text = ClasesGeneralesBD.ValidaPerfilAtributo(CodAtributo);
						txtCodAtributo.ReadOnly = true;
						txtAtributo.ReadOnly = true;
						btnCodAtributo.Enabled = false;
						
						// The date is written in the current culture's short format, so EsFecha
						// must be able to read it back when the user saves.
						txtFecha.Text =  PerfilRow.Fecha.ToShortDateString();
						txtObs.Text = PerfilRow.IsObsNull() ? "" : PerfilRow.Obs.ToString();

						// Finds each stored value in its list; if the value is missing,
						// FindByValue returns null, IndexOf gives -1, and the selection is
						// cleared.
						ddlCodPerfilNivelCalificacion.SelectedIndex = ddlCodPerfilNivelCalificacion.Items.IndexOf(ddlCodPerfilNivelCalificacion.Items.FindByValue(PerfilRow.CodPerfilNivelCalificacion.ToString()));
						ddlCodPerfilVerificacion.SelectedIndex = ddlCodPerfilVerificacion.Items.IndexOf(ddlCodPerfilVerificacion.Items.FindByValue(PerfilRow.CodPerfilVerificacion.ToString()));
					}
					else
						lblMensajes.Text = "No se puede editar. Registros leidos=" + PerfilEmpleado_TPPDataTable.Rows.Count.ToString();
				}
			}
			catch (System.ApplicationException ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "PerfilUC");
			}
			catch (Exception ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "PerfilUC");
			}
		}
		public override void Configuracion()
		{
			base.ConfigurarBotones(true, true, true, true);
		}
		/// <summary>
		/// Deletes using the key in the hidden fields, not the reserved parameters, so it works
		/// only after an update-mode load has filled them; with empty fields decimal.Parse throws
		/// and the catch blocks show the error.
		/// </summary>
		public override void Eliminar(Dictionary<String, String> ParametrosReservados)
        {
			try
			{
				using (PerfilPrc PerfilPrc = new PerfilPrc(Motor))
				{
					PerfilPrc.Eliminar(decimal.Parse(hdCodEmpleado.Value), decimal.Parse(hdCodAtributo.Value));				
					// After the delete the control leaves with the extra "D" argument.
					RedireccionDesdeCRUD(null, null, "S", "D", null);
				}
			}
			catch (System.ApplicationException ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "PerfilUC");
			}
			catch (Exception ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "PerfilUC");
			}
		}
	}
}
