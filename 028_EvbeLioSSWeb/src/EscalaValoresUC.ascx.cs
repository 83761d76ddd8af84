/*
 * Edit form for a single scale value record. Page_Load reads the mode, fills the master scale list
 * on first load and, in mode "U", loads the record named by the request into the fields.
 * btnAceptar checks the inputs, then inserts with a new sequence id or updates, and redirects.
 * Eliminar deletes the record whose id is kept in the hidden field.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EvbeLio.SS.BD;



namespace EvbeLio.SS.Web
{
	public class EscalaValoresUC : IUserControl
	{
		protected TextBox txtCodEscalaValores;
		protected Button btnAceptar;
		protected Label lblMensajes;
		/// <summary>
		/// Request "Modo" value read on every load: "I" inserts, "U" updates, and any other value
		/// only shows a message.
		/// </summary>
		private string sModo;
		protected TextBox txtEscalaValores;
		protected DropDownList ddlCodMaestroEscala;
		protected HiddenField hdCodEscalaValores;
		/// <summary>
		/// Created in EscalaValoresUC_Init from the session "Certificado" and passed to every data
		/// class here.
		/// </summary>
		private  Motor Motor;
        #region "Init"

        private void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
				// Postbacks must carry a valid anti-forgery token; on failure the message is set
				// and the exception rethrown, which stops the load.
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

            sModo = Page.Request.Params["Modo"];
			Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

			if (!Page.IsPostBack)
			{
				// The master scale list must be bound before CargarDatos, because CargarDatos
				// selects the record's scale among these items.
				MaestroEscalaLsSel lsCodMaestroEscala = new MaestroEscalaLsSel(Motor, false);
				lsCodMaestroEscala.CargarDatos();
				ddlCodMaestroEscala.DataSource = lsCodMaestroEscala.DataSource;
				ddlCodMaestroEscala.DataTextField = lsCodMaestroEscala.DataTextField;
				ddlCodMaestroEscala.DataValueField = lsCodMaestroEscala.DataValueField;
				ddlCodMaestroEscala.DataBind();
				if (sModo == "U")
				{
					// The hidden field keeps the id across postbacks for Eliminar; decimal.Parse
					// throws when the request lacks a numeric id.
					hdCodEscalaValores.Value = Page.Request.Params["CodEscalaValores"];

					CargarDatos(decimal.Parse(hdCodEscalaValores.Value));					
				}
			}
		}

		protected override void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: El Diseñador de Web Forms necesita esta llamada.
			//
			InitializeComponent();
			// InitializeComponent subscribes the Init handler before base.OnInit raises Init, so
			// Motor exists before Page_Load runs.
			base.OnInit(e);
		}

		/// <summary>
		///  Método necesario para el Diseñador. No se puede modificar
		///  el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
			btnAceptar.Click += btnAceptar_Click;
			Load += Page_Load;
			Init += EscalaValoresUC_Init;
		}

		#endregion

		/// <summary>
		/// Fills the fields only when exactly one row comes back; any other count is reported with
		/// the number of rows read.
		/// </summary>
		private void CargarDatos(decimal dConsecutivo)
		{
			try
			{
				using (EscalaValoresBD bdTipoDocumentoEPS = new EscalaValoresBD(Motor))
				{
					bdTipoDocumentoEPS.Seleccionar(dConsecutivo);

					EscalaValoresDs.EscalaValores_TSSDataTable dtDatos = (EscalaValoresDs.EscalaValores_TSSDataTable)bdTipoDocumentoEPS.DataSource;

					if (dtDatos.Rows.Count == 1)
					{

						EscalaValoresDs.EscalaValores_TSSRow drDato = (EscalaValoresDs.EscalaValores_TSSRow)dtDatos.Rows[0];

						txtCodEscalaValores.Text = dConsecutivo.ToString() ?? "";
						txtEscalaValores.Text = drDato.EscalaValores.ToString() ?? "";
						// FindByValue returns null when the stored scale code is not in the list;
						// IndexOf then yields -1 and no item stays selected.
						ddlCodMaestroEscala.SelectedIndex = ddlCodMaestroEscala.Items.IndexOf(ddlCodMaestroEscala.Items.FindByValue(drDato.CodMaestroEscala.ToString()));
					}
					else
					{
						lblMensajes.Text = "No se puede editar. Registros leidos=" + dtDatos.Rows.Count.ToString();
					}
				}
			}
			catch (Exception Ex)
			{
				EVROLIN.HG.Comun.UtilHG.EventoCatch(Ex);
				lblMensajes.Text = Ex.Message;
			}
		}

		private void EscalaValoresUC_Init(object sender, System.EventArgs e)
		{
			Motor = new Motor((Certificado)Page.Session["Certificado"]);
		}

		private void btnAceptar_Click(object sender, EventArgs e)
		{
			string sMensaje;
			sMensaje = "";

			// Checks stop at the first failure: the description is checked first, then whether the
			// scale list has any items.
			if (txtEscalaValores.Text == "")
				sMensaje = $"Debe especificar una descripcion";
			else if (ddlCodMaestroEscala.Items.Count == 0)
				sMensaje = $"Debe indicar una Escala Maestra";

			if (sMensaje == "")
			{
				decimal Secuencia;
				Secuencia = 0;

				try
				{
					using (EscalaValoresBD TDocumentoEPS = new EscalaValoresBD(Motor))
					{
						if (sModo == "I")
						{
							// A new record takes its id from the "EscalaValores_TSS" sequence.
							Secuencia = decimal.Parse((Motor.ValorSecuencia("EscalaValores_TSS")).ToString());
							TDocumentoEPS.Insertar(Secuencia, txtEscalaValores.Text, 
													decimal.Parse(ddlCodMaestroEscala.SelectedItem.Value));
							RedireccionDesdeCRUD();
						}
						else if (sModo == "U")
						{
							// The update uses the id shown in the code box, which CargarDatos
							// filled on the first load.
							TDocumentoEPS.Actualizar(decimal.Parse(txtCodEscalaValores.Text), txtEscalaValores.Text,
													 decimal.Parse(ddlCodMaestroEscala.SelectedItem.Value));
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
			{
				lblMensajes.Text = sMensaje;
			}
		}
		#region "IUserControl"

		public override void Configuracion()
		{
			ConfigurarBotones();
		}

		#endregion
		public override void Eliminar(Dictionary<string, string> ParametrosReservados)
		{
			
			try
			{
				// Nothing is deleted when the hidden id is empty; otherwise the record is deleted
				// and the page redirects.
				if (!hdCodEscalaValores.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
				{
					using (EscalaValoresBD CB = new EscalaValoresBD(Motor))
					{
						CB.Borrar(decimal.Parse(hdCodEscalaValores.Value));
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
	}
}
