using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using EvbeLio.ED.BD;
using EvbeLio.ED.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;

namespace EvbeLio.ED.Web
{
	public class EvaluacionEmpleadoActualizacionUC : IUserControl
	{
		private Motor _motor;
		private ClasesGeneralesPrc _clasesGeneralesPrc;
		private List<EmpleadoActualizacion> _empleadoActualizacionLista;

		protected System.Web.UI.WebControls.TextBox txtCodEvaluacion;
		protected System.Web.UI.WebControls.Button btnCodEvaluacion;
		protected System.Web.UI.WebControls.TextBox txtEvaluacion;
		protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
		protected System.Web.UI.WebControls.Button btnCodEmpleado;
		protected System.Web.UI.WebControls.TextBox txtEmpleado;
		protected System.Web.UI.WebControls.Button btnEjecutar;
		protected System.Web.UI.WebControls.Label lblMensajes;
		protected System.Web.UI.WebControls.GridView gvEmpleados;

		public List<EmpleadoActualizacion> EmpleadoActualizacionLista
		{
			get { return ViewState["EmpleadoActualizacionLista"] != null ? (List<EmpleadoActualizacion>)ViewState["EmpleadoActualizacionLista"] : new List<EmpleadoActualizacion>(); }
			set { ViewState["EmpleadoActualizacionLista"] = value; }
		}

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Validación AntiForgery en PostBack, si expiró la sesión y forgery cookie sigue, programa explota
			try
			{
				if (IsPostBack && Request.Form["__RequestVerificationToken"] != null)
				{
					System.Web.Helpers.AntiForgery.Validate();
				}
			}
			catch (System.Web.Mvc.HttpAntiForgeryException)
			{
				lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
				throw;
			}

			Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfimarMensaje", Scripts.ConfirmarMensaje());

			lblMensajes.Text = string.Empty;

			if (!Page.IsPostBack) CargueInicial();
		}

		protected override void OnInit(EventArgs e)
		{
			_motor = new Motor((Certificado)Page.Session["Certificado"]);
			_clasesGeneralesPrc = new ClasesGeneralesPrc(_motor);

			base.OnInit(e);
		}

		private void CargueInicial()
		{
			try
			{
				btnCodEvaluacion.Attributes.Add("onclick", BuscarEDJs.BuscarEvaluacionConPostBackIl(" codevaluacionclase = 2 AND codevaluaciontipo = 5", txtCodEvaluacion.ClientID, txtEvaluacion.ClientID));
				btnCodEmpleado.Attributes.Add("onclick", BuscarEDJs.BuscarEmpleadoXCodEvaluacionConPostBackIl(txtCodEvaluacion.Text, txtCodEmpleado.ClientID, txtEmpleado.ClientID));
				btnEjecutar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("¿Desea continuar con el proceso de actualización para los empleados seleccionados?, recuerde que el proceso no es reversible"));
			}
			catch (Exception ex)
			{
				lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(_motor, ex, "ED", "EvaluacionEmpleadoActualizacionUC");
			}
		}

		protected void txtCodEvaluacion_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				txtEvaluacion.Text = string.Empty;
				btnCodEmpleado.Attributes.Add("onclick", BuscarEDJs.BuscarEmpleadoXCodEvaluacionConPostBackIl(txtCodEvaluacion.Text, txtCodEmpleado.ClientID, txtEmpleado.ClientID));

				gvEmpleados.DataSource = null;

				if (!string.IsNullOrWhiteSpace(txtCodEvaluacion.Text))
					txtEvaluacion.Text = _clasesGeneralesPrc.ValidarEvaluacionDocenteAnual(txtCodEvaluacion.Text, true);
			}
			catch (Exception ex)
			{
				lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(_motor, ex, "ED", "EvaluacionEmpleadoActualizacionUC");
			}
		}

		protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
		{
			try
			{
				if (!string.IsNullOrWhiteSpace(txtCodEmpleado.Text))
				{
					txtEmpleado.Text = _clasesGeneralesPrc.ValidarEmpleadoXEvaluacion(txtCodEmpleado.Text, txtCodEvaluacion.Text, true);

					_empleadoActualizacionLista = EmpleadoActualizacionLista;
					if (!_empleadoActualizacionLista.Exists(x => x.CodEmpleado == Convert.ToDecimal(txtCodEmpleado.Text)))
					{
						_empleadoActualizacionLista.Add(new EmpleadoActualizacion()
						{
							CodEmpleado = Convert.ToDecimal(txtCodEmpleado.Text),
							Empleado = txtEmpleado.Text
						});
						EmpleadoActualizacionLista = _empleadoActualizacionLista;

						CargarEmpleados();
					}
				}
			}
			catch (Exception ex)
			{
				lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(_motor, ex, "ED", "EvaluacionEmpleadoActualizacionUC");
			}

			txtCodEmpleado.Text = string.Empty;
			txtEmpleado.Text = string.Empty;
		}

		protected void btnEjecutar_Click(object sender, EventArgs e)
		{
			try
			{
				ValidarFormulario();

				var codEvaluacion = Convert.ToDecimal(txtCodEvaluacion.Text);
				var codEmpleados = string.Join(",", EmpleadoActualizacionLista.Select(x => x.CodEmpleado).ToList());

				var nuevo = _motor.LeerConfiguracion(6184, "N") != "S";

				if (nuevo)
				{
				var evaluacionEmpleadoPrc = new EvaluacionEmpleado2Prc(_motor);
				evaluacionEmpleadoPrc.InicializarActualizacion(codEvaluacion, codEmpleados);

				var threadEvaluacionEmpleadoPrc = new System.Threading.Thread((System.Threading.ThreadStart)evaluacionEmpleadoPrc.ActualizarDocentesAnual);
				threadEvaluacionEmpleadoPrc.Start(); 
				}
				else{

					var descripcion = string.Format("Procesando actualización de empleados de la evaluación {0}", codEvaluacion);

					var paramActualizacion = new ParamActualizacion(codEvaluacion, codEmpleados);
				
					var param = EVROLIN.HG.Comun.Xml.Serializar(paramActualizacion);

					using (var procesoEstado = new ProcesoEstadoBD(_motor))
					{
						procesoEstado.Insertar(descripcion, "EDAC", param);
					}
				
				}

				Response.Redirect("Default.aspx?IdMenu=PR&IdControl=HG/ProcesoEstadoUC");
			}
			catch (Exception ex)
			{
				lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(_motor, ex, "ED", "EvaluacionEmpleadoActualizacionUC");
			}
		}

		protected void gvEmpleados_RowCommand(object sender, GridViewCommandEventArgs e)
		{
			try
			{
				if (e.CommandName == "Eliminar")
				{
					var index = Convert.ToInt32(e.CommandArgument);
					var codEmpleado = Convert.ToDecimal(gvEmpleados.DataKeys[index]["codempleado"]);

					_empleadoActualizacionLista = EmpleadoActualizacionLista;
					if (_empleadoActualizacionLista.Exists(x => x.CodEmpleado == codEmpleado))
					{
						var eliminar = _empleadoActualizacionLista.FirstOrDefault(x => x.CodEmpleado == codEmpleado);
						_empleadoActualizacionLista.Remove(eliminar);
						EmpleadoActualizacionLista = _empleadoActualizacionLista;

						CargarEmpleados();
					}
				}
			}
			catch (Exception ex)
			{
				lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(_motor, ex, "ED", "EvaluacionEmpleadoActualizacionUC");
			}
		}

		private void ValidarFormulario()
		{
			 _clasesGeneralesPrc.ValidarEvaluacionDocenteAnual(txtCodEvaluacion.Text, true);
			
			// Lista empleados
			if (EmpleadoActualizacionLista.Count == 0)
				throw new ApplicationException("Debe seleccionar por lo menos a un empleado");
		}

		private void CargarEmpleados()
		{
			gvEmpleados.DataSource = null;
			gvEmpleados.DataSource = EmpleadoActualizacionLista;
			gvEmpleados.DataBind();
		}

		public override void Configuracion()
		{
			NoImplementaNavegacion();
		}
	}
}
