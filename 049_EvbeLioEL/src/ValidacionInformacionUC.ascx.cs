/*
 * Shows the signed-in employee's progress through a sequence of steps and sends the final report.
 * Page_Load reads the session flags ValidaInfo, ValidaReporte and ValidaHistoria to tick check
 * boxes, enable the next link and move the arrow images. ValidaInfo is also set to 1 from the
 * database when the employee's state code is 4 or 5. Only when all three boxes are ticked does the
 * confirmation check box appear. Ticking it reveals lnReportar, which updates states, looks up the
 * employee and sends an email before redirecting home.
 */
namespace EvbeLio.EL
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using EVROLIN.HG.BD;
    using EvbeLio.PP.BD;
    using EvbeLio.PP.Proceso;
    using EVROLIN.HG.Web;

	public class ValidacionInformacionUC : System.Web.UI.UserControl
	{
        protected System.Web.UI.WebControls.CheckBox ckbHistoria;
        protected System.Web.UI.WebControls.HyperLink hlValidarHistoria;
        protected System.Web.UI.WebControls.CheckBox ckbInformacion;
        protected System.Web.UI.WebControls.CheckBox ckbReporte;
        protected System.Web.UI.WebControls.LinkButton lbnInformacion;
        protected System.Web.UI.WebControls.LinkButton lnReportar;
        protected System.Web.UI.WebControls.Label lblMensaje;
        protected System.Web.UI.WebControls.HyperLink hlReporte;
        protected System.Web.UI.WebControls.Image imFlecha1;
        protected System.Web.UI.WebControls.Image imFlecha2;
        protected System.Web.UI.WebControls.Image imFlecha3;
        protected System.Web.UI.WebControls.Image imFlecha4;
        protected System.Web.UI.WebControls.HyperLink hlDescargarAyuda;
        protected System.Web.UI.WebControls.CheckBox ckbConfirmacion;
        protected System.Web.UI.WebControls.Panel Panel1;
        protected System.Web.UI.WebControls.Label lbMensajeIni;
        protected System.Web.UI.WebControls.Label lbMensajeRestriccion;
        protected System.Web.UI.WebControls.Panel Panel2;

        /// <summary>
        /// Created in OnInit from the session certificate. Every database helper in this control
        /// uses it.
        /// </summary>
        private Motor obMotor;
        private DataRow drDatos;

        private void Page_Load(object sender, System.EventArgs e)
        {
            this.Page.RegisterStartupScript("ConfirmarMensaje", EVROLIN.HG.Web.Scripts.ConfirmarMensaje());
            // Attaches a browser confirmation that runs before lnReportar posts back.
            lnReportar.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarMensajeIl("Proceso terminado," + "¿Desea enviar el Reporte a su Secretaría?. Una vez enviado no podrá modificar información."));

            // Errors in this block are caught and ignored, so the page renders with whatever was
            // set before the failure.
            try
            {
                // The database is queried only while ValidaInfo is unset; once it is 1, the flag
                // is reused for the rest of the session. Any state other than 4 or 5 leaves it
                // unset, so the query repeats on the next load.
                if (Session["ValidaInfo"] == null)
                {
                    decimal usuario = Convert.ToDecimal(Session["Usuario"]);
                    using (DepuracionPlantaProcesoPrc prcDepuracion = new DepuracionPlantaProcesoPrc(obMotor, true, usuario))
                    using (DepuracionEmpleadoPrc prcEmpleadoDepuracion = new DepuracionEmpleadoPrc(obMotor, true, usuario))
                    {
                        Dictionary<string, string> procesoValidacion = prcDepuracion.ObtenerProcesoValidacionIniciado(usuario);
                        // The dictionary indexer throws KeyNotFoundException if either key is
                        // missing, and the surrounding catch absorbs it.
                        string codProceso = procesoValidacion["CodDepuracionProceso"];
                        string codDependencia = procesoValidacion["CodDependencia"];

                        prcEmpleadoDepuracion.SeleccionarSimple(codProceso, codDependencia, usuario);
                        if (prcEmpleadoDepuracion.CodDepuracionEstadoEmp == 4 ||
                            prcEmpleadoDepuracion.CodDepuracionEstadoEmp == 5)
                            Session["ValidaInfo"] = 1;
                    }
                }

                if (Session["ValidaInfo"] != null)
                {
                    // A flag counts only when its text is "1". A stored int 1 also passes, because
                    // ToString gives "1".
                    if (Session["ValidaInfo"].ToString() == "1")
                    {
                        ckbInformacion.Checked = true;
                        hlReporte.Enabled = true;//se habilita la segunda opcion
                        imFlecha2.Visible = true;
                        imFlecha1.Visible = false;
                    }
                }
                if (Session["ValidaReporte"] != null)
                {
                if (Session["ValidaReporte"].ToString() == "1")
                {
                    this.ckbReporte.Checked = true;
                    this.hlValidarHistoria.Enabled = true;  // se habilita la tercera opcion
                    this.imFlecha3.Visible = true;
                    this.imFlecha2.Visible = false;
                }
                }
                if (Session["ValidaHistoria"] != null)
                {
                if (Session["ValidaHistoria"].ToString() == "1")
                {
                    this.ckbHistoria.Checked = true;
                    // The confirmation box appears only when all three boxes were ticked earlier
                    // in this same request. ValidaHistoria alone is not enough.
                    if (this.ckbInformacion.Checked && this.ckbReporte.Checked && this.ckbHistoria.Checked)
                    {
                        this.ckbConfirmacion.Visible = true;
                        this.ckbConfirmacion.Enabled = true;
                        this.imFlecha3.Visible = false;
                    }
                }
                }

                using (DepuracionPlantaBD prc = new DepuracionPlantaBD(obMotor))
                {
                // The two message labels are filled from the first process row only when
                // Session["Proceso"] is set. Items 30 and 31 are read by position, so the query's
                // column order matters.
                if (Session["Proceso"] != null)
                {
                    DataSet ds = prc.ConsultarProceso(Session["Proceso"].ToString());
                    if (ds.Tables.Count > 0)
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            lbMensajeIni.Text = ds.Tables[0].Rows[0].ItemArray[30].ToString();
                            lbMensajeRestriccion.Text = ds.Tables[0].Rows[0].ItemArray[31].ToString();
                        }
                }
                }

            }
            catch
            { }

        }

		protected override void OnInit(EventArgs e)
		{
			// Handlers are wired before base.OnInit. obMotor is created after it but still before
			// Load, so Page_Load can use it.
			InitializeComponent();
			base.OnInit(e);
				obMotor = new Motor((Certificado)base.Page.Session["Certificado"]);
		}

		private void InitializeComponent()
		{
			this.lbnInformacion.Click += new System.EventHandler(this.lbnInformacion_Click);
			this.ckbConfirmacion.CheckedChanged += new System.EventHandler(this.ckbConfirmacion_CheckedChanged);
			this.lnReportar.Click += new System.EventHandler(this.lnReportar_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}

        /// <summary>
        /// REGISTRO DE INFORMACION ACTUAL, POR PARTE DEL FUNCIONARIO
        /// </summary>
        private void lbnInformacion_Click(object sender, System.EventArgs e)
        {
            string codDepuracionProceso = string.Empty;
            string codDependencia = string.Empty;

            // Requires Session["Usuario"]. This handler has no try/catch, so a failure here
            // propagates.
            string codEmpleado = Session["Usuario"].ToString();
            decimal usuario = Convert.ToDecimal(Session["Usuario"]);

            using (DepuracionPlantaProcesoPrc prc = new DepuracionPlantaProcesoPrc(obMotor, true, usuario))
            {
                Dictionary<string, string> procesoValidacion = prc.ObtenerProcesoValidacionIniciado(usuario);
                codDepuracionProceso = procesoValidacion["CodDepuracionProceso"];
                codDependencia = procesoValidacion["CodDependencia"];
            }

            ///RESDIRECCION A ADICIONAR INFORMACION DE VINCULACIONES
            Response.Redirect(string.Format("Default.aspx?IdControl=DepuracionPlantaInconsistenciasPorEmpleado2UC&CodProceso={0}&CodDependencia={1}&CodEmpleado={2}&TipoProceso=V",
                                codDepuracionProceso, codDependencia, codEmpleado));
        }

        /// <summary>
        /// NOTIFICACION A RECURSOS HUMANOS
        /// </summary>
        private void lnReportar_Click(object sender, System.EventArgs e)
        {
            try
            {
                string estado = "1";
                // Server-side counterpart of the confirmation box. An unchecked box raises an
                // ApplicationException whose message is shown as is.
                if (!ckbConfirmacion.Checked)
                    throw new ApplicationException("Debe confirmar la información en el cuadro de verificación");

                using (ValidacionHistoriaLaboralPrc prc = new ValidacionHistoriaLaboralPrc(obMotor))
                {
                    prc.ActualizarEstado(Session["Usuario"].ToString(), Session["Proceso"].ToString(), estado);
                }

                DataSet ds;
                using (DepuracionPlantaBD prcProceso = new DepuracionPlantaBD(obMotor))
                {
                    // Uses the first row of the employee's process record to set the employee
                    // state to 2. An empty result throws, and the full exception text is shown.
                    ds = prcProceso.ConsultarEmpleadoEnProceso(Session["Usuario"].ToString());
                    prcProceso.ActualizarEmpleadoEstado(ds.Tables[0].Rows[0]["CODDEPURACIONPROCESO"].ToString(),
                        ds.Tables[0].Rows[0]["CODDEPENDENCIA"].ToString(),
                        ds.Tables[0].Rows[0]["CODEMPLEADO"].ToString(),
                        2);
                }

                using (ValidacionHistoriaLaboralBD prcHistoria = new ValidacionHistoriaLaboralBD(obMotor))
                {
                // Employee details are read by position. Items 1 to 4 are joined with spaces for
                // the name, items 6, 8 and 10 fill the other fields, and item 7 goes to the email
                // lookup.
                ds = prcHistoria.ConsultarEmpleado(Session["Usuario"].ToString());

                string NombresApellidos = ds.Tables[0].Rows[0].ItemArray[1] + " " + ds.Tables[0].Rows[0].ItemArray[2]
                    + " " + ds.Tables[0].Rows[0].ItemArray[3] + " " + ds.Tables[0].Rows[0].ItemArray[4];
                string Nivel = ds.Tables[0].Rows[0].ItemArray[6].ToString();
                string Establecimiento = ds.Tables[0].Rows[0].ItemArray[8].ToString();
                string Cargo = ds.Tables[0].Rows[0].ItemArray[10].ToString();


                using (ValidacionHistoriaLaboralPrc prcEnviarCorreo = new ValidacionHistoriaLaboralPrc(obMotor))
                {
                    string Mensaje = "Se han reportado inconsistencia o datos en la información de: " + Environment.NewLine + "Nombres y Apellidos: " + NombresApellidos +
                    Environment.NewLine + "Identificación: " + Session["Usuario"].ToString() +
                     Environment.NewLine + "Establecimiento: " + Establecimiento +
                     Environment.NewLine + "Nivel: " + Nivel +
                     Environment.NewLine + "Cargo: " + Cargo +
                     Environment.NewLine + "Nota: recuerde que es necesario validar y registrar la información a la mayor brevedad posible.";
                    // The recipient address comes from ConsultarEmailEmpleado on prcHistoria,
                    // which is still open, so the mail is sent inside that using block.
                    prcEnviarCorreo.EnviarCorreo(Session["Proceso"].ToString(), Mensaje,
                        prcHistoria.ConsultarEmailEmpleado(Session["Proceso"].ToString(), Session["Usuario"].ToString(), ds.Tables[0].Rows[0].ItemArray[7].ToString())
                        );
                }

                // Redirects only after every update and the email succeed. Any earlier exception
                // keeps the user on this page with a message.
                Response.Redirect("Default.aspx");
                }
            }
            catch (ApplicationException h)
            {
                // An ApplicationException shows only its message. Any other exception shows its
                // full ToString text.
                lblMensaje.Text = h.Message;
            }
            catch (Exception h)
            {
                lblMensaje.Text = h.ToString();
            }
        }



        private void ckbConfirmacion_CheckedChanged(object sender, EventArgs e)
        {
            // The report link is visible and enabled only while the box is ticked, and arrow 4
            // replaces arrow 3 to point at it.
            if (ckbConfirmacion.Checked)
            {
                this.lnReportar.Visible = true;
                this.imFlecha3.Visible = false;
                this.imFlecha4.Visible = true;
                this.lnReportar.Enabled = true;
            }
            else
            {
                this.lnReportar.Visible = false;
                this.imFlecha4.Visible = false;
                this.imFlecha3.Visible = true;
                this.lnReportar.Enabled = false;
            }
        }
	}
}
