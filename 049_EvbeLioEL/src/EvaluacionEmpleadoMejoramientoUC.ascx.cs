/*
 * Inserts or edits a single improvement-plan row tied to an evaluation, employee, commitment and
 * sequence, all read from the query string on every request together with the mode ("I" to insert,
 * "U" to update). On the first load it shows the codes and their descriptions, and in "U" mode it
 * also loads the stored row. btnAceptar validates the inclusion date against the evaluation,
 * saves, and then either clears the form to add another row or returns to the commitment screen
 * through the "Navegar" session entry and NavegarControl.
 */
using EVROLIN.HG.BD;
using EvbeLio.ED.BD;
using System;
using System.Data;
using EVROLIN.HG.Comun;
using System.Diagnostics;
using EVROLIN.HG.Web;
using System.Web.UI.WebControls;
using AjaxControlToolkit;

namespace EvbeLio.EL
{
	public class EvaluacionEmpleadoMejoramientoUC : System.Web.UI.UserControl
	{
		private BuscarDescripcion bsBuscarDescripcion;
		private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
		private BuscarDescripcionEvaluacion bsBuscarDescripcionEvaluacion;

		/// <summary>
		/// These fields are filled from the query string in every Page_Load, so the event handlers
		/// rely on that load having run first.
		/// </summary>
		string sModo;
		Motor Motor;
		decimal dCodEvaluacion;
		decimal dCodEmpleado;
		decimal dCodCompromiso;
		decimal dSecuencia;
		decimal dCodPlanMejoramiento;
		string sAspectos;
		string sFecha;
		protected CalendarExtender CaltxtFechaInclusion;
		protected Button btnVolver;
		protected TextBox txtCodEvaluacion;
		protected Button btnCodEvaluacion;
		protected TextBox txtEvaluacion;
		protected TextBox txtCodEmpleado;
		protected Button btnCodEmpleado;
		protected TextBox txtEmpleado;
		protected TextBox txtAspectos;
		protected TextBox txtAccion;
		protected TextBox txtObs;
		protected TextBox txtFechaInclusion;
		protected CheckBox chkContinuarInsertando;
		protected Button btnAceptar;
		protected Label lblMensajes;
		protected void Page_Load(object sender, EventArgs e)
		{

			// The Motor is built here in Page_Load from the session certificate, and every data
			// object in this control uses it.
			Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);

			//Istanciar objetos
			bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
			bsBuscarDescripcion = new BuscarDescripcion(Motor);
			bsBuscarDescripcionEvaluacion = new BuscarDescripcionEvaluacion(Motor);
			Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // These parses sit outside the try block, so a missing or non-numeric parameter throws
            // out of Page_Load.
            dCodEvaluacion = decimal.Parse(Page.Request.QueryString["CodEvaluacion"].ToString());
            dCodEmpleado = decimal.Parse(Page.Request.QueryString["CodEmpleado"].ToString());
            dCodCompromiso = decimal.Parse(Page.Request.QueryString["dCodCompromiso"].ToString());
            dSecuencia = decimal.Parse(Page.Request.QueryString["Secuencia"].ToString());
            // btnAceptar_Click acts only on "I" (insert) or "U" (update).
            sModo = Page.Request.QueryString["Modo"].ToString();

            EvalEmpleadoMejoramientoBD vObjeto = new EvalEmpleadoMejoramientoBD(Motor);

			if (!Page.IsPostBack)
			{

				try
				{
                    //Codigo evaluación
					txtCodEvaluacion.Text = dCodEvaluacion.ToString();
					//Codigo Empleado
					txtCodEmpleado.Text = dCodEmpleado.ToString();
                    //Nombre Empleado
					txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
					//nombre Evaluación 
					txtEvaluacion.Text = bsBuscarDescripcionEvaluacion.Valor(txtCodEvaluacion.Text);

					// The "continue inserting" option is only offered in insert mode; update mode
					// hides it again below.
					chkContinuarInsertando.Visible = true;
					if (sModo == "U")
					{
						// CodPlanMejoramiento is required only in update mode, where it selects
						// the row to load.
						dCodPlanMejoramiento = decimal.Parse(Page.Request.QueryString["CodPlanMejoramiento"].ToString());
						CargarDatos(dCodEvaluacion, dCodEmpleado, dCodCompromiso, dSecuencia, dCodPlanMejoramiento);
						chkContinuarInsertando.Visible = false;
					}
				}
				catch (Exception exc)
				{
					// Errors are written to the debug output and passed to UtilHG.EventoCatch,
					// while the user sees a generic message about the input parameters.
					Debug.WriteLine(exc.ToString());
					UtilHG.EventoCatch(exc);
					lblMensajes.Text = "Error con los parámetros de Entrada";
				}
			}

		}

		protected void btnVolver_Click(object sender, EventArgs e)
		{
			// The handler reads the values again from the query string, and the return URL carries
			// them unencrypted.
			decimal dCodEvaluacion = decimal.Parse(Page.Request.QueryString["CodEvaluacion"].ToString());
			decimal dCodEmpleado = decimal.Parse(Page.Request.QueryString["CodEmpleado"].ToString());
			decimal dSecuencia = decimal.Parse(Page.Request.QueryString["Secuencia"].ToString());
			decimal dCodCompromiso = decimal.Parse(Page.Request.QueryString["dCodCompromiso"].ToString());

			Response.Redirect("Default.aspx?IdControl=EvaluacionEmpleadoCompromisoAdministrativoUC&Modo=U&CodEvaluacion=" + dCodEvaluacion + "&CodEmpleado= " + dCodEmpleado + " &Secuencia=" + dSecuencia + "&dCodCompromiso=" + dCodCompromiso);




		}
		protected void btnAceptar_Click(object sender, EventArgs e)
		{
			try
			{
				// ValidarDatos reports problems by throwing; the catch below shows the message,
				// and nothing is saved.
				ValidarDatos();
				if (sModo == "I")
				{
					using (EvalEmpleadoMejoramientoBD vObjeto = new EvalEmpleadoMejoramientoBD(Motor))
					{
						// The motive code is looked up from the evaluation, employee and sequence,
						// without the commitment.
						decimal vCodEvaluacionMotivoCompromiso = vObjeto.Get_CodEvaluacionMotivo(dCodEvaluacion, dCodEmpleado, dSecuencia);
						//traer el codigo del plan de mejoramiento
						decimal dCodPlanMejoramiento = decimal.Parse(vObjeto.Get_CodigoPlanMejoramiento(dCodEvaluacion, dCodEmpleado, dSecuencia, dCodCompromiso).ToString());

						// DateTime.Parse uses the current culture, the same one the
						// calendar-filled text is validated under.
						vObjeto.Insertar(dCodEvaluacion, dCodEmpleado, dCodCompromiso, dSecuencia, txtAspectos.Text,
							txtAccion.Text, vCodEvaluacionMotivoCompromiso, txtObs.Text, DateTime.Parse(txtFechaInclusion.Text), dCodPlanMejoramiento);
					}

					// When checked, the form is cleared for another entry and the page stays put.
					// Otherwise the user is sent back to the commitment screen.
					if (chkContinuarInsertando.Checked)
					{
						txtAspectos.Text = "";
						txtAccion.Text = "";
						txtObs.Text = "";
						txtFechaInclusion.Text = "";

						chkContinuarInsertando.Checked = false;
						lblMensajes.Text = "Se ha insertado Correctamente el Plan de Mejoramiento";
					}
					else if (chkContinuarInsertando.Checked == false)
					{
						// Saves the commitment screen URL in update mode as the "Navegar" return
						// target, then redirects to the URL NavegarControl.Ejecutar builds for
						// "PlanMejoramiento" and the current mode.
						Session["Navegar"] = new Navegar(enumModoNavegar.Post, "Default.aspx?IdControl=EvaluacionEmpleadoCompromisoAdministrativoUC&Modo=U&CodEvaluacion="
                            + dCodEvaluacion.ToString() + "&CodEmpleado=" + dCodEmpleado.ToString()
							+ "&Secuencia=" + dSecuencia.ToString() + "&dCodCompromiso=" +
							dCodCompromiso.ToString());
						Page.Response.Redirect(NavegarControl.Ejecutar(this, "PlanMejoramiento", sModo));
					}

				}
				else if (sModo == "U")
				{
					// Read again from the query string because the field only holds a value during
					// the first load.
					dCodPlanMejoramiento = decimal.Parse(Page.Request.QueryString["CodPlanMejoramiento"].ToString());
					using (EvalEmpleadoMejoramientoBD vObjeto = new EvalEmpleadoMejoramientoBD(Motor))
					{
						vObjeto.Actualizar(dCodEvaluacion, dCodEmpleado, dCodCompromiso, dSecuencia, txtAspectos.Text, txtAccion.Text, txtObs.Text, 
							DateTime.Parse(txtFechaInclusion.Text), dCodPlanMejoramiento);
					}

					Session["Navegar"] = new Navegar(enumModoNavegar.Post, "Default.aspx?IdControl=EvaluacionEmpleadoCompromisoAdministrativoUC&Modo=U&CodEvaluacion="
                        + dCodEvaluacion.ToString() + "&CodEmpleado=" + dCodEmpleado.ToString() +
						"&Secuencia=" + dSecuencia.ToString() + "&dCodCompromiso=" +
						dCodCompromiso.ToString());
					Page.Response.Redirect(NavegarControl.Ejecutar(this, "PlanMejoramiento", sModo));
				}
			}
			catch (Exception exc)
			{
				UtilHG.EventoCatch(exc);
				lblMensajes.Text = exc.Message;
			}

		}
		/// <summary>
		/// Loads the plan row for all five keys and fills the form only when exactly one row comes
		/// back; zero or several rows show a not-found message.
		/// </summary>
		public void CargarDatos(decimal dCodEvaluacion, decimal dCodEmpleado, decimal dCodCompromiso, decimal dSecuencia, decimal dCodPlanMejoramiento)
		{
			DataTable vDatos = new DataTable();
			try
			{
                using (EvalEmpleadoMejoramientoBD vObjeto = new EvalEmpleadoMejoramientoBD(Motor))
				{
                    vDatos = vObjeto.SeleccionarFiltro(dCodEvaluacion, dCodEmpleado,  dCodCompromiso, dSecuencia, dCodPlanMejoramiento);

					if (vDatos.Rows.Count == 1)
					{
						DataRow vDrFila = vDatos.Rows[0];
						//Codigo evaluación
						txtCodEvaluacion.Text = vDrFila["CODEVALUACION"].ToString();
						//Codigo Empleado
						txtCodEmpleado.Text = vDrFila["CODEMPLEADO"].ToString();
						//Descripcion Aspectos a corregir
						txtAspectos.Text = vDrFila["ASPECTOSACORREGIR"].ToString();
						//Descripción Accion de Mejoramiento
						txtAccion.Text = vDrFila["ACCIONMEJORAMIENTO"].ToString();
						//Descripcion Observaciones
						txtObs.Text = vDrFila["OBSERVACIONES"].ToString();
						//Fecha de la inclusión del plan de mejoramiento
                        DateTime fecInclusion = DateTime.Parse(vDrFila["FECHAINCLUSION"].ToString());
                        txtFechaInclusion.Text = fecInclusion.ToShortDateString();
					}
					else
					{
						lblMensajes.Text = "No se encontraron datos del Plan de Mejoramiento";
					}
				}
			}
			catch (ApplicationException vEx)
			{
				Debug.WriteLine(vEx.ToString());
				UtilHG.EventoCatch(vEx);
				lblMensajes.Text = vEx.Message;
			}
			catch (Exception vEx)
			{
				Debug.WriteLine(vEx.ToString());
				UtilHG.EventoCatch(vEx);
				lblMensajes.Text = vEx.Message;
			}
		}
		/// <summary>
		/// A non-empty inclusion date must be a valid date and must fall within the evaluation's
		/// date range as ValidaFechaBetweenEvaluacion reports it; each failure throws with its own
		/// message.
		/// </summary>
		private void ValidarDatos()
		{
			if (txtFechaInclusion.Text != "")
			{
				if (!Validar.EsFecha(txtFechaInclusion.Text))
					throw new Exception("La fecha inclusión no es válida");
				else
				{
					if (ValidaFechaInclusion())
					{
						bool val = false;
						using (EvaluacionBD vObjeto = new EvaluacionBD(Motor))
						{
							// Verifica si la fecha inicial del Seguimiento de la evaluación se encuentra en el rango de la evaluación.
							val = vObjeto.ValidaFechaBetweenEvaluacion(decimal.Parse(txtCodEvaluacion.Text), txtFechaInclusion.Text);
						}
						if (!val)
						{
							throw new Exception("La fecha de inclusión del plan de mejoramiento no se encuentra dentro de la fecha inicial y final de la evaluación.");
						}
					}
					else
					{
						throw new Exception("Verifique la fecha de inclusión");
					}
				}
			}
			else
			{
				new Exception("Debe ingresar una fecha inclusión");
			}
		}
		public bool ValidaFechaInclusion()
		{
			// The non-short-circuit & means Validar.EsFecha is called even when the text is empty.
			if ((txtFechaInclusion.Text != "") & (Validar.EsFecha(txtFechaInclusion.Text)))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

	}

}
