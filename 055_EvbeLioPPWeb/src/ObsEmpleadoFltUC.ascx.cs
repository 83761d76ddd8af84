/*
 * Filter screen for employee observations: it takes an employee code, a date, an observation type
 * and a responsible employee, checks them and passes a filtered command to FiltroEstandarUC1 for
 * display and export. Init creates Motor from the session certificate before Page_Load, which
 * binds the type list on the first request and clears the message on every request. Each code box
 * shows the employee's name when it changes, btnBuscar validates all inputs before querying, and
 * Eliminar deletes a row by the keys in the reserved parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;

using EvbeLio.PP.BD;

namespace EvbeLio.PP.Web
{
	public partial class ObsEmpleadoFltUC : EVROLIN.HG.Web.IUserControlFiltro
	{
		string sIdMenu;
		Motor Motor;

		private void Page_Load(object sender, System.EventArgs e)
		{
			//Leer parámetros de llegada
			sIdMenu = Page.Request.Params["IdMenu"];
			Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
			// Registers the search and delete-confirmation scripts under fixed keys on each load.
			Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
			//Asigna al botón Seleccionar el Js para traer la ventana de búsqueda
			btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
			// Both lookup buttons use the same search script, each writing the chosen code and
			// name into its own pair of boxes.
			btnCodEmpleadoResponsable.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", txtCodEmpleadoResponsable.ClientID, txtEmpleadoResponsable.ClientID));
			//Si es el primer ingreso y no es autoPostBack
			if (!Page.IsPostBack)
			{
				// The type list is bound only on the first request; on postbacks it and its
				// selection come back from view state.
				EvbeLio.PP.BD.ObsEmpleadoTipoLsSel clsObsEmpleadoTipoLsSel = new EvbeLio.PP.BD.ObsEmpleadoTipoLsSel(Motor, true);
				clsObsEmpleadoTipoLsSel.CargarDatos();
				ddlCodObsEmpleadoTipo.DataSource = clsObsEmpleadoTipoLsSel.DataSource;
				ddlCodObsEmpleadoTipo.DataTextField = clsObsEmpleadoTipoLsSel.DataTextField;
				ddlCodObsEmpleadoTipo.DataValueField = clsObsEmpleadoTipoLsSel.DataValueField;
				ddlCodObsEmpleadoTipo.DataBind();

			}
			// Load runs before the postback event handlers, so clearing here does not hide
			// messages they set later in the same request.
			lblMensajes.Text = "";
		}

		private void ObsEmpleadoFltUC_Init(object sender, System.EventArgs e)
		{
			Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
		}

		#region Código generado por el Diseñador de Web Forms
		/// <summary>
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			// CODEGEN: el Diseñador de Web Forms necesita esta llamada.
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so the Init handler is attached when
			// Init is raised and Motor is ready for Page_Load.
			base.OnInit(e);
		}

		/// <summary>
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
			this.txtCodEmpleadoResponsable.TextChanged += new System.EventHandler(this.txtCodEmpleadoResponsable_TextChanged);
			this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.ObsEmpleadoFltUC_Init);

		}

		#endregion

		/// <summary>
		/// Shows the employee's name for a numeric code, or an error: "abc" gives the invalid-code
		/// message, a numeric code with no name found gives "El Empleado no existe", and an empty
		/// box clears both name and message.
		/// </summary>
		private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
		{

			string sMensajeEmpleado = "";
			using (EvbeLio.PP.BD.ClasesGeneralesBD clsClasesGenerales = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
			{
				if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
					sMensajeEmpleado = clsClasesGenerales.ValidaEmpleado(System.Decimal.Parse(txtCodEmpleado.Text));
			}
			lblMensajes.Text = "";
			txtEmpleado.Text = "";
			string sError = "";
			if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
				sError = "El Código del Empleado no es válido";
			if (sError == "" && txtCodEmpleado.Text != "")
			{
				if (sMensajeEmpleado == "")
					sError = "El Empleado no existe";
				else
					txtEmpleado.Text = sMensajeEmpleado;
			}

			lblMensajes.Text = sError;
		}

		/// <summary>
		/// Same logic as txtCodEmpleado_TextChanged, applied to the responsible employee's boxes
		/// and messages.
		/// </summary>
		private void txtCodEmpleadoResponsable_TextChanged(object sender, System.EventArgs e)
		{

			string sMensajeEmpleado = "";
			using (EvbeLio.PP.BD.ClasesGeneralesBD clsClasesGenerales = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
			{
				if (txtCodEmpleadoResponsable.Text != "" && Validar.EsNumero(txtCodEmpleadoResponsable.Text))
					sMensajeEmpleado = clsClasesGenerales.ValidaEmpleado(System.Decimal.Parse(txtCodEmpleadoResponsable.Text));
			}
			lblMensajes.Text = "";
			txtEmpleadoResponsable.Text = "";
			string sError = "";
			if (txtCodEmpleadoResponsable.Text != "" && !Validar.EsNumero(txtCodEmpleadoResponsable.Text))
				sError = "El Código del Empleado Responsable no es válido";
			if (sError == "" && txtCodEmpleadoResponsable.Text != "")
			{
				if (sMensajeEmpleado == "")
					sError = "El Empleado Responsable no existe";
				else
					txtEmpleadoResponsable.Text = sMensajeEmpleado;
			}

			lblMensajes.Text = sError;
		}
		/// <summary>
		/// The else-if chain reports only the first problem; format checks come before the
		/// existence lookups, so Decimal.Parse only sees codes already checked as numeric.
		/// </summary>
		private void btnBuscar_Click(object sender, System.EventArgs e)
		{
			string sMensajeEmpleado = "";
			using (BD.ClasesGeneralesBD clsClasesGenerales = new BD.ClasesGeneralesBD(Motor))
			{
				if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
					sMensajeEmpleado = "El Código del Empleado no es válido";
				else if (txtObsEmpleadoFecha.Text != "" && !Validar.EsFecha(txtObsEmpleadoFecha.Text))
					sMensajeEmpleado = "La Fecha y Hora no es válida";
				else if (txtCodEmpleadoResponsable.Text != "" && !Validar.EsNumero(txtCodEmpleadoResponsable.Text))
					sMensajeEmpleado = "El Código del Empleado Responsable no es válido";
				else if (txtCodEmpleado.Text != "" && clsClasesGenerales.ValidaEmpleado(System.Decimal.Parse(txtCodEmpleado.Text)) == "")
					sMensajeEmpleado = "El Empleado no existe";
				else if (txtCodEmpleadoResponsable.Text != "" && clsClasesGenerales.ValidaEmpleado(System.Decimal.Parse(txtCodEmpleadoResponsable.Text)) == "")
					sMensajeEmpleado = "El Empleado Responsable no existe";
			}

			if (sMensajeEmpleado == "")
			{
				//Ejecutar la consulta
				try
				{
					using (BD.ObsEmpleadoBD clsObsEmpleadoBD = new BD.ObsEmpleadoBD(Motor))
					{
						CargarDataGrid();
					}
				}
				catch (System.ApplicationException ex)
				{
					lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ObsEmpleadoFltUC.");
				}
				catch (System.Exception ex)
				{
					lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ObsEmpleadoFltUC.");
				}
			}
			else
				lblMensajes.Text = sMensajeEmpleado;
		}
		/// <summary>
		/// Builds the filter command from the four inputs, empty boxes included, and lets
		/// FiltroEstandarUC1 run and show it.
		/// </summary>
		public void CargarDataGrid()
		{
			using (BD.ObsEmpleadoBD clsObsEmpleadoBD = new BD.ObsEmpleadoBD(Motor))
			{
				IDbCommand cmdTmp = clsObsEmpleadoBD.CargarFiltro(txtCodEmpleado.Text, txtObsEmpleadoFecha.Text, ddlCodObsEmpleadoTipo.SelectedItem.Value, txtCodEmpleadoResponsable.Text);
				FiltroEstandarUC1.CargarDatosCommand(cmdTmp);
			}
		}
		public override void Configuracion()
		{
            base.ConfigurarBotones(false, true, true);
        }
		/// <summary>
		/// The keys come from the reserved parameters "CODEMPLEADO" and "CONSECUTIVO"; a missing
		/// key or a non-numeric value raises an exception that the generic catch turns into a
		/// message.
		/// </summary>
		public override void Eliminar(Dictionary<string, string> ParametrosReservados)
		{
			string sCodEmpleado;
			string sConsecutivo;

			try
			{
				using (BD.ObsEmpleadoBD clsObsEmpleado = new BD.ObsEmpleadoBD(Motor))
				{
					sCodEmpleado = ParametrosReservados["CODEMPLEADO"];
					sConsecutivo = ParametrosReservados["CONSECUTIVO"];
					clsObsEmpleado.Borrar(System.Decimal.Parse(sCodEmpleado), System.Decimal.Parse(sConsecutivo));
				}

			}
			catch (ApplicationException ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ObsEmpleadoFltUC.");
			}
			catch (System.Exception ex)
			{
				lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "ObsEmpleadoFltUC.");
			}
		}
		/// <summary>
		/// Export is delegated to the grid control that holds the current results.
		/// </summary>
		public override void Exportar()
		{
			FiltroEstandarUC1.Exportar();
		}
	}
}
