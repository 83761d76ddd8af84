/*
 * Create and edit form for a single frequency, chosen by the Modo query value: "I" fills the code
 * from the Frecuencia_TCL sequence, and "U" reads CodFrecuencia from the query and loads the
 * stored row through CargarDatos. The Init handler builds Motor from the session Certificado.
 * Page_Load checks the anti-forgery token on postbacks and re-reads Modo on every request.
 * btnAceptar_Click validates every box before calling FrecuenciaBD.Insertar or Actualizar, and
 * when the proyectados box is ticked, FrecuenciaPrc then refreshes projected records up to the end
 * date. Eliminar deletes by the code kept in hdCodFrecuencia.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EvbeLio.CL.BD;
using System.Web.Helpers;
using System.Web.Mvc;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Proceso;
#endregion
#region FrecuenciaUC
namespace EvbeLio.CL.Web
{
    public class FrecuenciaUC : EVROLIN.HG.Web.IUserControl
	{
        #region Controles
        protected Label lblMensajes;
        protected Button btnAceptar;
        protected CheckBox chkEsCalendario;
        protected TextBox txtNumPeriodosMes;
        protected TextBox txtDias;
        protected TextBox txtFechaCorte;
        protected TextBox txtFechaFin;
        protected TextBox txtFechaIni;
        protected TextBox txtFrecuencia;
        protected TextBox txtCodFrecuencia;
        /// <summary>
        /// Holds the query value Modo. It is re-read on each Load so btnAceptar_Click, which runs
        /// after Load, knows whether to insert or update.
        /// </summary>
        private string sModo;
        protected CheckBox chkActaulizarProyectados;
        /// <summary>
        /// Holds the code in update mode across postbacks. Eliminar deletes only when it is
        /// non-empty, so in insert mode Eliminar does nothing.
        /// </summary>
        protected HiddenField hdCodFrecuencia;
        private Motor Motor;
        private SeguridadBD oSeguridad;
        #endregion
        #region Constantes
        /// <summary>
        /// Security configuration key read in the update path; only a value of "S" turns on the
        /// in-process payroll check.
        /// </summary>
        public const int C_ACTUALIZAR_FRECUENCIA = 10;
        #endregion
        #region Page_Load
        private void Page_Load(object sender, System.EventArgs e)
		{
            try
            {
                // Valida el token antifalsificación
                if (IsPostBack)
                {
                    // On a failed token the message is set and the exception rethrown, so the
                    // request still fails and the rest of Page_Load does not run.
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            sModo = Page.Request.Params["Modo"];
			// Loading only on the first request keeps the user's edits in the boxes on postback
			// instead of overwriting them with stored values.
			if (!Page.IsPostBack)
			{
				if (sModo == "I")
                    txtCodFrecuencia.Text = Motor.ValorSecuencia("Frecuencia_TCL").ToString();
                if (sModo == "U")
				{
                    hdCodFrecuencia.Value = Page.Request.Params["CodFrecuencia"];
                    // decimal.Parse runs outside CargarDatos's try, so a missing or non-numeric
                    // CodFrecuencia in the query throws out of Page_Load.
                    CargarDatos(decimal.Parse(hdCodFrecuencia.Value));
                }
            }
            lblMensajes.Text = "";
        }
        #endregion
        #region FrecuenciaUC_Init
        private void FrecuenciaUC_Init(object sender, System.EventArgs e)
		{
            // Built in Init so that the sequence read and data load in Page_Load already have a
            // Motor.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        #endregion

        #region OnInit
        /// <summary>
		/// Inicializar el control
		/// </summary>
		/// <param name="e"></param>
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		#endregion

		#region Web Form Designer generated code
		/// <summary>
		///		Método necesario para admitir el Diseñador, no se puede modificar
		///		el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{    
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.FrecuenciaUC_Init);

        }
        #endregion

        #region btnAceptar_Click
        private void btnAceptar_Click(object sender, System.EventArgs e)
		{
            string sMensaje = "";

            // The checks run as one else-if chain and only the first failure is shown. All three
            // dates must be present and valid, and the cut date must lie from FechaIni to FechaIni
            // plus Dias minus one. FechaIni must not pass FechaFin, and Dias must be above 0 and
            // at most 30. NumPeriodosMes must be above 0 and no more than Dias: with Dias 15, 20
            // periods are rejected and 2 pass.
            if (txtFrecuencia.Text == "")
                sMensaje = "La Frecuencia no es válida";
            else if (txtFechaIni.Text == "" || !Validar.EsFecha(txtFechaIni.Text))
                sMensaje = "La Fecha Inicial no es válida";
            else if (txtFechaFin.Text == "" || !Validar.EsFecha(txtFechaFin.Text))
                sMensaje = "La Fecha Final no es válida";
            else if (txtFechaCorte.Text == "" || !Validar.EsFecha(txtFechaCorte.Text))
                sMensaje = "La Fecha Corte no es válida";
            else if (txtFechaCorte.Text != "" && txtFechaIni.Text != "" && Validar.EsFecha(txtFechaCorte.Text) &&
                Validar.EsFecha(txtFechaIni.Text) && Fecha.ParseFecha(txtFechaCorte.Text) < Fecha.ParseFecha(txtFechaIni.Text))
                sMensaje = "La Fecha de Corte de la Frecuencia debe ser mayor a la Fecha Inicial";
            // La fecha de corte no puede pasar de la fecha inicial más los días de la frecuencia menos uno
            else if (txtFechaIni.Text != "" && txtFechaCorte.Text != "" && txtDias.Text != "" &&
                Validar.EsFecha(txtFechaIni.Text) && Validar.EsFecha(txtFechaCorte.Text) && Validar.EsNumero(txtDias.Text)
                && Fecha.ParseFecha(txtFechaCorte.Text) > Fecha.ParseFecha(txtFechaIni.Text).AddDays(double.Parse(txtDias.Text) - 1))
            {
                // The limit in the message is FechaIni plus Dias minus one. With Dias 15 and a
                // start on day 1 of a month, the last allowed cut date is day 15. This branch's
                // own EsNumero guard skips it when Dias is not a number, so the later Dias check
                // reports that case instead.
                sMensaje = "La Fecha de Corte de la Frecuencia no puede ser mayor de " + Fecha.ParseFecha(txtFechaIni.Text).AddDays(double.Parse(txtDias.Text) - 1).ToString();
            }
            else if (txtFechaIni.Text != "" && txtFechaFin.Text != "" && Validar.EsFecha(txtFechaIni.Text) &&
                Validar.EsFecha(txtFechaFin.Text) && Fecha.ParseFecha(txtFechaIni.Text) > Fecha.ParseFecha(txtFechaFin.Text))
                sMensaje = "La Fecha Inicial no puede ser mayor a la Fecha Final";
            else if (txtDias.Text == "" || !Validar.EsNumero(txtDias.Text))
                sMensaje = "Los Días no son válidos";
            else if (txtDias.Text != "" && Validar.EsNumero(txtDias.Text) && double.Parse(txtDias.Text) <= 0)
                sMensaje = "Los Días de duración de la Frecuencia debe ser mayor a Cero(0)";
            else if (txtDias.Text != "" && Validar.EsNumero(txtDias.Text) && double.Parse(txtDias.Text) > 30)
                sMensaje = "Los Días de duración de la Frecuencia no debe ser mayor de 30 días";
            else if (txtNumPeriodosMes.Text == "" || !Validar.EsNumero(txtNumPeriodosMes.Text))
                sMensaje = "El Número de Periodos no es válido";
            else if (
                txtNumPeriodosMes.Text != "" && Validar.EsNumero(txtNumPeriodosMes.Text) &&
                decimal.Parse(txtNumPeriodosMes.Text) <= decimal.Zero)
                sMensaje = "El Número de Periodos de la Frecuencia debe ser mayor a Cero(0)";
            else if (
                txtNumPeriodosMes.Text != "" && txtDias.Text != "" && Validar.EsNumero(txtNumPeriodosMes.Text) && Validar.EsNumero(txtDias.Text) &&
                decimal.Parse(txtNumPeriodosMes.Text) > decimal.Parse(txtDias.Text))
                sMensaje = "El Número de Periodos de la Frecuencia no pueder ser mayor al Número de Días";

            if (sMensaje == "")
            {
				try
				{
                    // One FrecuenciaBD serves the insert or update and, in update mode, the
                    // in-process payroll check. It is disposed whether or not an exception is
                    // thrown.
                    using (FrecuenciaBD oFrecuenciaBD = new FrecuenciaBD(Motor))
                    {
                        if (sModo == "I")
                        {
                            // The code comes from txtCodFrecuencia, and EsCalendario is stored as
                            // S or N from the checkbox.
                            oFrecuenciaBD.Insertar(
                                    decimal.Parse(txtCodFrecuencia.Text)
                                    , txtFrecuencia.Text
                                    , decimal.Parse(txtDias.Text)
                                    , Fecha.ParseFecha(txtFechaIni.Text)
                                    , Fecha.ParseFecha(txtFechaFin.Text)
                                    , Fecha.ParseFecha(txtFechaCorte.Text)
                                    // Periodos de la frecuencia
                                    , decimal.Parse(txtNumPeriodosMes.Text)
                                    , chkEsCalendario.Checked ? "S" : "N"
                                );
                            // Actualizar libro de jornada
                            if (chkActaulizarProyectados.Checked)
                            {
                                // Runs only after the insert returned, passing the code and
                                // FechaFin so projected records are refreshed.
                                using (FrecuenciaPrc oFrecuenciaPrc = new FrecuenciaPrc(this.Motor))
                                {
                                    /// 1- Actualizar el libro de jornada de los registros proyectados
                                    oFrecuenciaPrc.ActualizarRegProyectados(decimal.Parse(txtCodFrecuencia.Text),DateTime.Parse( txtFechaFin.Text));
                                } 
                            }
                            // Reached only when the save and any refresh finished without an
                            // exception; otherwise the catch below shows the error and the form
                            // stays on screen.
                            RedireccionDesdeCRUD();
                        }
                        else if (sModo == "U")
                        {
                            // Si la configuración de seguridad lo exige, no se permite actualizar
                            // cuando existen liquidaciones en proceso para el año mes
                            // de la fecha inicial de la frecuencia
                            using (SeguridadBD oSeguridad = new SeguridadBD(Motor))
                            { 
                                // With the default "N", updates are never blocked when this
                                // setting is absent.
                                if (oSeguridad.LeerConfiguracionSeguridad(C_ACTUALIZAR_FRECUENCIA, "N") == "S")
                                {
                                    // Configuration 1055 falls back to "1" when not set.
                                    string sCodModalidadContrato = Motor.LeerConfiguracion(1055, "1"); // Saca la primera modalidad de contrato
                                    // The start date as yyyyMM, so the check covers liquidations
                                    // of that whole month.
                                    string sAnoMes = Fecha.ParseFecha(txtFechaIni.Text).ToString("yyyyMM");
                                    // The thrown ApplicationException is caught below and shown
                                    // through EventoCatch, so Actualizar never runs while a
                                    // liquidation is in process.
                                    if (oFrecuenciaBD.EsNominaEnProceso(sAnoMes, sCodModalidadContrato, decimal.Parse(txtCodFrecuencia.Text)))
                                        throw new ApplicationException("No se puede Actualizar, existen liquidaciones en proceso para esta Frecuencia");
                                }
                            }
                            // Takes the same arguments as Insertar, so every editable field is
                            // written back, with the code acting as the key.
                            oFrecuenciaBD.Actualizar(
                                    decimal.Parse(txtCodFrecuencia.Text)
                                    , txtFrecuencia.Text
                                    , decimal.Parse(txtDias.Text)
                                    , Fecha.ParseFecha(txtFechaIni.Text)
                                    , Fecha.ParseFecha(txtFechaFin.Text)
                                    , Fecha.ParseFecha(txtFechaCorte.Text)
                                    // Periodos de la frecuencia
                                    , decimal.Parse(txtNumPeriodosMes.Text)
                                    , chkEsCalendario.Checked ? "S" : "N"
                                    );
                            // Actualizar libro de jornada
                            if (chkActaulizarProyectados.Checked)
                            {
                                using (FrecuenciaPrc oFrecuenciaPrc = new FrecuenciaPrc(this.Motor))
                                {
                                    /// 1- Actualizar el libro de jornada de los registros proyectados
                                    oFrecuenciaPrc.ActualizarRegProyectados(decimal.Parse(txtCodFrecuencia.Text), DateTime.Parse(txtFechaFin.Text));
                                }
                            }
                            RedireccionDesdeCRUD();
                        }
                        else
                            lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                }
				catch(ApplicationException Ex)
				{
                    // Both catch blocks route the error through UtilHGPrc.EventoCatch with module
                    // CL and this control's name and show the returned text, so no exception
                    // leaves the click.
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "CL", "FrecuenciaUC");
                }
                catch (Exception Ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "CL", "FrecuenciaUC");
                }
            }
            else
                lblMensajes.Text = sMensaje;
		}
		#endregion

		#region CargarDatos
        /// <summary>
        /// Fills the boxes from the stored row and needs exactly one row back from Seleccionar. Any
        /// other count, zero included, leaves the boxes as they were and reports the count.
        /// </summary>
        public void CargarDatos(decimal CodFrecuencia)
		{
            try
            {
                FrecuenciaDs.Frecuencia_TCLDataTable dt;
                FrecuenciaDs.Frecuencia_TCLRow row;
                using (FrecuenciaBD oFrecuenciaBD = new FrecuenciaBD(Motor))
                {
                    oFrecuenciaBD.Seleccionar(CodFrecuencia);
                    // DataSource is cast to the typed Frecuencia_TCL table, so Seleccionar must
                    // leave that table type there.
                    dt = (FrecuenciaDs.Frecuencia_TCLDataTable)oFrecuenciaBD.DataSource;
                    if (dt.Rows.Count == 1)
                    {
                        row = (FrecuenciaDs.Frecuencia_TCLRow)dt.Rows[0];
                        txtCodFrecuencia.Text = row.CodFrecuencia.ToString();
                        txtFrecuencia.Text = row.Frecuencia;
                        // Dates are written as short date strings, which btnAceptar_Click later
                        // reads back through Fecha.ParseFecha.
                        txtFechaIni.Text = row.FechaIni.ToShortDateString();
                        txtFechaFin.Text = row.FechaFin.ToShortDateString();
                        txtFechaCorte.Text = row.FechaCorte.ToShortDateString();
                        txtDias.Text = row.Dias.ToString();
                        // Periodos de la frecuencia
                        txtNumPeriodosMes.Text = row.NumPeriodosMes.ToString();
                        // Only "S" ticks the box; any other value leaves it in its default state.
                        if (row.EsCalendario == "S")
                            chkEsCalendario.Checked = true;
                    }
                    else
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + dt.Rows.Count.ToString();
                }
            }
            catch (ApplicationException Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "CL", "FrecuenciaUC");
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "CL", "FrecuenciaUC");
            }
        }
		#endregion

		#region Configuracion
		public override void Configuracion()
		{
			ConfigurarBotones(true, true, true, true);
		}
		#endregion

		#region Eliminar
        /// <summary>
        /// Ignores ParametrosReservados and deletes by hdCodFrecuencia, which is filled only in
        /// update mode. The redirect with Modo "D" happens only after Borrar returns.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                if (!hdCodFrecuencia.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (FrecuenciaBD oFrecuenciaBD = new FrecuenciaBD(Motor))
                    {
                        oFrecuenciaBD.Borrar(decimal.Parse(hdCodFrecuencia.Value));
                        RedireccionDesdeCRUD(Modo: "D");
                    }
                }
            }
            catch (ApplicationException Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "CL", "FrecuenciaUC");
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "CL", "FrecuenciaUC");
            }
        }
		#endregion
	}
}
#endregion
