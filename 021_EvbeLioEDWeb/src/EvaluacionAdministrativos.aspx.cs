using System;
using System.Web.UI.WebControls;

namespace EvbeLio.ED.Web {
	
	
	/// <summary>
	///EvaluacionAdministrativos  clase .
	///</summary>
	public class EvaluacionAdministrativos : System.Web.UI.UserControl {
		
		/// <summary>
		/// dgEvaluacionEmpleadoAtributoFlt control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.DataGrid dgEvaluacionEmpleadoAtributoFlt;
		
		/// <summary>
		/// btnNuevaUnidad control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.Button btnNuevaUnidad;
		
		/// <summary>
		/// btnNuevoSeguimiento control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.Button btnNuevoSeguimiento;
		
		/// <summary>
		/// lblUnidades control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.Label lblUnidades;
		
		
		/// <summary>
		/// lblSeguimiento control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.Label lblSeguimiento;

		/// <summary>
		/// dgEvalEmpleadoSeguimientoFlt control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.DataGrid dgEvalEmpleadoSeguimientoFlt;

		/// <summary>
		/// Objeto bsBuscarDescripcion.
		/// </summary>
		private EVROLIN.HG.BD.BuscarDescripcion bsBuscarDescripcion;

		/// <summary>
		/// Objeto bsBuscarDescripcionEmpleado.
		/// </summary>
		private EVROLIN.HG.BD.BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;

		/// <summary>
		/// Motor de acceso.
		/// </summary>
		private EVROLIN.HG.BD.Motor Motor;	// Motor
		
		/// <summary>
		/// Codigo de Evaluacion.
		/// </summary>
		private decimal dCodEvaluacion;

		/// <summary>
		/// Codigo de Empleado
		/// </summary>
		private decimal dCodEmpleado;

		/// <summary>
		/// Codigo
		/// </summary>
		private decimal dCodigo;
		
		/// <summary>
		/// dgEvalEmpleadoRecursoFlt control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.DataGrid dgEvalEmpleadoRecursoFlt;
		
		/// <summary>
		/// btnNuevoRecurso control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.Button btnNuevoRecurso;
		
		/// <summary>
		/// lblRecurso control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.Label lblRecurso;
		
		/// <summary>
		/// ddlCodEvaluacion control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.DropDownList ddlCodEvaluacion;
		
		/// <summary>
		/// ddlTipo control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.DropDownList ddlTipo;
		
		/// <summary>
		/// txtFechaCorte control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtFechaCorte;
		
		/// <summary>
		/// txtCodEmpleado control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
		
		/// <summary>
		/// btnCodEmpleado control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.Button btnCodEmpleado;
		
		/// <summary>
		/// txtEmpleado control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtEmpleado;
		
		/// <summary>
		/// txtCodCiudad control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtCodCiudad;
		
		/// <summary>
		/// btnCodCiudad control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.Button btnCodCiudad;
		
		/// <summary>
		/// txtCiudad control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtCiudad;
		
		/// <summary>
		/// txtCargoEmpresa control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtCargoEmpresa;
		
		/// <summary>
		/// ddlCodEvaluacionMotivo control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.DropDownList ddlCodEvaluacionMotivo;
		
		/// <summary>
		/// txtCodJefeInmediato control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtCodJefeInmediato;
		
		/// <summary>
		/// btnCodJefeInmediato control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.Button btnCodJefeInmediato;
		
		/// <summary>
		/// txtJefeInmediato control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtJefeInmediato;
		
		/// <summary>
		/// txtCodEvaluador control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtCodEvaluador;
		
		/// <summary>
		/// btnCodEvaluador control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.Button btnCodEvaluador;
		
		/// <summary>
		/// txtEvaluador control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtEvaluador;
		
		/// <summary>
		/// txtEmpleoJefeInmediato control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtEmpleoJefeInmediato;
		
		/// <summary>
		/// txtEmpleoEvaluador control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtEmpleoEvaluador;
		
		/// <summary>
		/// txtAreaJefeInmediato control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtAreaJefeInmediato;
		
		/// <summary>
		/// txtAreaEvaluador control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtAreaEvaluador;
		
		/// <summary>
		/// txtDias control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtDias;
		
		/// <summary>
		/// txtCalificacionControlInterno control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtCalificacionControlInterno;
		
		/// <summary>
		/// txtVinculacionDet control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtVinculacionDet;
		
		/// <summary>
		/// txtNumVinculacion control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtNumVinculacion;
		
		/// <summary>
		/// txtSecuencia control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtSecuencia;
		
		/// <summary>
		/// txtEstadoEval control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtEstadoEval;
		
		/// <summary>
		/// txtCodCargoEmpresa control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtCodCargoEmpresa;
		
		/// <summary>
		/// txtFechaIni control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtFechaIni;
		
		/// <summary>
		/// txtFechaFin control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtFechaFin;
		
		/// <summary>
		/// txtFechaFirma control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtFechaFirma;
		
		/// <summary>
		/// txtFechaCompromisos control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtFechaCompromisos;
		
		/// <summary>
		/// txtObs control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtObs;
		
		/// <summary>
		/// txtPlanMejoramiento control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtPlanMejoramiento;
		
		/// <summary>
		/// ddlEstado control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.DropDownList ddlEstado;
		
		/// <summary>
		/// btnCalcular control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.Button btnCalcular;
		
		/// <summary>
		/// txtCalificacionEvaluacion control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtCalificacionEvaluacion;
		
		/// <summary>
		/// txtCalificacionFinal control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.TextBox txtCalificacionFinal;
		
		/// <summary>
		/// btnAceptar control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.Button btnAceptar;
		
		/// <summary>
		/// lblMensajes control.
		/// </summary>
		/// <remarks>
		/// Campo generado automáticamente.
		/// Para modificarlo, mueva la declaración del campo del archivo del diseñador a la clase del archivo de código subyacente.
		/// </remarks>
		protected global::System.Web.UI.WebControls.Label lblMensajes;
		
		/// <summary>
		/// Modo de la página.
		/// </summary>
		private string sModo;

		/// <summary>
		///  Evento Load.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e) {
			// This is read on every request, postbacks included, because sModo is a plain field
			// and is not kept between requests. validaEstado and btnAceptar_Click depend on it:
			// "U" edits an existing record and "I" inserts a new one.
			sModo = Page.Request.Params["Modo"];

			// Startup scripts are not kept between requests, so they are registered on every load,
			// postbacks included.
			Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
			Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());

			btnCodEmpleado.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
			btnCodCiudad.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarCiudadIl("", txtCodCiudad.ClientID, txtCiudad.ClientID));
			// The supervisor and the evaluator use BuscarEDJs's employee search, not the BuscarJs
			// search used for the employee.
			btnCodJefeInmediato.Attributes.Add("onclick", EvbeLio.ED.Web.BuscarEDJs.BuscarEmpleado_VIPPIl("", txtCodJefeInmediato.ClientID, txtJefeInmediato.ClientID));  // Busca VIPP
			btnCodEvaluador.Attributes.Add("onclick", EvbeLio.ED.Web.BuscarEDJs.BuscarEmpleado_VIPPIl("", txtCodEvaluador.ClientID, txtEvaluador.ClientID));  // Busca VIPP
			
			// The lists are bound only on the first request. ViewState keeps their items and
			// selection across postbacks, and binding again would reset the user's choice.
			if (!Page.IsPostBack) {
				// Buscar Evaluaciones
				EvbeLio.ED.BD.EvaluacionesLsSel Eve = new EvbeLio.ED.BD.EvaluacionesLsSel(Motor, false);
				Eve.CargarDatos();
				ddlCodEvaluacion.DataSource = Eve.DataSource;
				ddlCodEvaluacion.DataTextField = Eve.DataTextField;
				ddlCodEvaluacion.DataValueField = Eve.DataValueField;
				// validaEstado reads ddlCodEvaluacion.SelectedItem, so it must come after this
				// bind. With an empty list the exception is caught inside validaEstado and its
				// message is shown.
				ddlCodEvaluacion.DataBind();
				// Valida
				validaEstado();

				// Buscar Motivo de Evaluacion
				EvbeLio.ED.BD.EvaluacionMotivoLsSel Mot = new EvbeLio.ED.BD.EvaluacionMotivoLsSel(Motor, false);
				Mot.CargarDatos();
				ddlCodEvaluacionMotivo.DataSource = Mot.DataSource;
				ddlCodEvaluacionMotivo.DataTextField = Mot.DataTextField;
				ddlCodEvaluacionMotivo.DataValueField = Mot.DataValueField;
				ddlCodEvaluacionMotivo.DataBind();

				if (sModo == "U") {  // Acceso por Update
					// In update mode CodEvaluacion, CodEmpleado and Secuencia must be present and
					// numeric. decimal.Parse is not guarded here, so a missing or non-numeric
					// value fails the request instead of showing a message.
					dCodEvaluacion = decimal.Parse(Page.Request.Params["CodEvaluacion"]);
					dCodEmpleado = decimal.Parse(Page.Request.Params["CodEmpleado"]);
					dCodigo = decimal.Parse(Page.Request.Params["Secuencia"]);
					// CargarDatos must run before the three grid loaders. They parse
					// ddlCodEvaluacion, txtCodEmpleado and txtSecuencia, which it fills, and the
					// grids' ItemDataBound handlers read txtEstadoEval and ddlEstado, which it
					// also sets.
					CargarDatos();
					CargarDataGridUnidades();
					CargarDataGridSeguimiento();
					CargarDataGridRecurso();

					// The detail grids and the Calcular button are shown only in update mode,
					// because they are keyed by a sequence that exists only after the record was
					// inserted. In insert mode the sequence is assigned later by
					// SiguienteSecuencia.
					btnCalcular.Visible = true;
					dgEvaluacionEmpleadoAtributoFlt.Visible = true;
					lblUnidades.Visible = true;
					btnNuevaUnidad.Visible = true;
					dgEvalEmpleadoSeguimientoFlt.Visible = true;
					lblSeguimiento.Visible = true;
					btnNuevoSeguimiento.Visible = true;
					dgEvalEmpleadoRecursoFlt.Visible = true;
					lblRecurso.Visible = true;
					btnNuevoRecurso.Visible = true;
				}
			}
		}

		/// <summary>
		/// Asociar las funciones a los eventos.
		/// </summary>
		/// <param name="e"></param>
		override protected void OnInit(EventArgs e) {
			//
			// REQUERIDO: llamada necesaria para el Diseñador de Web Forms de ASP.NET.
			//
			InitializeComponent();
			// The handlers attached in InitializeComponent, Load included, are in place before the
			// base initialization runs.
			base.OnInit(e);
		}
		
		/// <summary>
		///Método necesario para admitir el Diseñador, no se puede modificar
		///el contenido del método con el editor de código.
		///</summary>
		private void InitializeComponent() {    
			this.ddlCodEvaluacion.SelectedIndexChanged += new System.EventHandler(this.ddlCodEvaluacion_SelectedIndexChanged);
			this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
			this.Init += new System.EventHandler(this.EvaluacionEmpleado2UC_Init);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		/// <summary>
		/// Evento OnInt. Crea las variables para las páginas.
		/// </summary>
		private void EvaluacionEmpleado2UC_Init(object sender, System.EventArgs e) {
			// Every data object on this control shares this Motor, which is built from the
			// certificate kept in session.
			Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
			bsBuscarDescripcionEmpleado = new EVROLIN.HG.BD.BuscarDescripcionEmpleado(Motor);
			bsBuscarDescripcion = new EVROLIN.HG.BD.BuscarDescripcion(Motor);
		}

		/// <summary>
		/// Método para cargar los datos del control desde la fuente de datos.
		/// </summary>
		private void CargarDatos() {
			// Any exception from the read is shown in lblMensajes instead of failing the page.
			try {
				using (EvbeLio.ED.BD.EvaluacionEmpleado2BD EvaluacionEmpleado2Brw = new EvbeLio.ED.BD.EvaluacionEmpleado2BD(Motor)) {
					EvaluacionEmpleado2Brw.Seleccionar(dCodEvaluacion, dCodEmpleado, dCodigo);
					EvbeLio.ED.BD.EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDDataTable dtbDatos = (EvbeLio.ED.BD.EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDDataTable)EvaluacionEmpleado2Brw.DataSource;
					
					// Exactly one row is expected for the key (evaluation, employee, sequence).
					// Zero or several rows leave the form empty and show how many rows were read.
					if (dtbDatos.Rows.Count == 1) {  // Si trae información
						EvbeLio.ED.BD.EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDRow drwDatos = (EvbeLio.ED.BD.EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDRow)dtbDatos.Rows[0];

						// If the value is not in the list, IndexOf returns -1 and the DropDownList
						// falls back to its first item. The list is then locked so the record's
						// key can't change while it is being edited.
						ddlCodEvaluacion.SelectedIndex = ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue((dCodEvaluacion).ToString()));
						ddlCodEvaluacion.Enabled = false;

						// Page_Load already ran validaEstado against the first item of the list.
						// It runs again now that this record's own evaluation is selected, so
						// txtEstadoEval and the button states match the record being edited.
						validaEstado();

						txtFechaCorte.Text = drwDatos.FechaCorte.ToShortDateString();
						txtVinculacionDet.Text = drwDatos.VinculacionDet.ToString();
						txtNumVinculacion.Text = drwDatos.NumVinculacion.ToString();
						txtCodEmpleado.Text = dCodEmpleado.ToString();
						txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
						txtCodEmpleado.Enabled = false;
						txtSecuencia.Text = dCodigo.ToString();
						ddlTipo.SelectedIndex = ddlTipo.Items.IndexOf(ddlTipo.Items.FindByValue((drwDatos.Tipo).ToString()));
						txtCodCargoEmpresa.Text = drwDatos.CodCargoEmpresaEval.ToString();
						txtCargoEmpresa.Text = EvaluacionEmpleado2Brw.ObtieneCargoEmpresa(txtCodCargoEmpresa.Text); // Cargo Empresa
						ddlCodEvaluacionMotivo.SelectedIndex = ddlCodEvaluacionMotivo.Items.IndexOf(ddlCodEvaluacionMotivo.Items.FindByValue((drwDatos.CodEvaluacionMotivo).ToString()));
						txtCodCiudad.Text = drwDatos.CodCiudad.ToString();
						// Configurar sets the table and columns that Valor searches, so it must
						// come before the call.
						bsBuscarDescripcion.Configurar("Ciudad_TH", "CodCiudad", "Ciudad", "");
						txtCiudad.Text = bsBuscarDescripcion.Valor(txtCodCiudad.Text);
                        txtCodJefeInmediato.Text = drwDatos.CodEmpleadoJefeInmediato.ToString();
						txtJefeInmediato.Text = bsBuscarDescripcionEmpleado.Valor(txtCodJefeInmediato.Text);
						txtEmpleoJefeInmediato.Text = drwDatos.EmpleoJefeInmediato.ToString();
						txtAreaJefeInmediato.Text = drwDatos.AreaJefeInmediato.ToString();
						// The evaluator is optional. Its job and area are read only when an
						// evaluator is stored, and each of them is null-checked separately.
						if (!drwDatos.IsCodEmpleadoEvaluadorNull()) {
							txtCodEvaluador.Text = drwDatos.CodEmpleadoEvaluador.ToString();
							txtEvaluador.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEvaluador.Text);
							if (!drwDatos.IsEmpleoEvaluadorNull()) txtEmpleoEvaluador.Text = drwDatos.EmpleoEvaluador.ToString();
							if (!drwDatos.IsAreaEvaluadorNull()) txtAreaEvaluador.Text = drwDatos.AreaEvaluador.ToString();
						}
						txtDias.Text = drwDatos.Dias.ToString();
						txtFechaIni.Text = drwDatos.FechaIni.ToShortDateString();
						txtFechaFin.Text = drwDatos.FechaFin.ToShortDateString();
						// Nullable columns are tested first because reading a null column through
						// a typed DataSet row throws StrongTypingException.
						if (!drwDatos.IsFechaFirmaNull()) txtFechaFirma.Text = drwDatos.FechaFirma.ToShortDateString();
						if (!drwDatos.IsFechaCompromisosNull()) txtFechaCompromisos.Text = drwDatos.FechaCompromisos.ToShortDateString();
						txtCalificacionControlInterno.Text = drwDatos.CalificacionControlInterno.ToString();
						txtObs.Text = drwDatos.Obs.ToString();
						txtCalificacionEvaluacion.Text = drwDatos.CalificacionEvaluacion.ToString();
						txtCalificacionFinal.Text = drwDatos.CalificacionFinal.ToString();
						if (!drwDatos.IsPlanMejoramientoNull()) txtPlanMejoramiento.Text = drwDatos.PlanMejoramiento.ToString();

						ddlEstado.SelectedIndex = ddlEstado.Items.IndexOf(ddlEstado.Items.FindByValue((drwDatos.Estado).ToString()));

						// New attributes, follow-ups and resources are allowed only while the
						// record's estado is "V". This runs after validaEstado, so it can turn off
						// buttons that validaEstado just enabled. btnNuevoRecurso is set only
						// here.
						if (drwDatos.Estado.ToString() != "V") {
							btnNuevaUnidad.Enabled = false;
							btnNuevoSeguimiento.Enabled = false;
							btnNuevoRecurso.Enabled = false;
						}
					}
					else {
						lblMensajes.Text = "No se puede editar. Registros leidos=" + dtbDatos.Rows.Count.ToString();
					}  // Fin de If si trae información
				}
			} catch (Exception fg) {
				lblMensajes.Text = fg.Message;
			}
		}  // Fin de Método CargarDatos

		/// <summary>
		/// Verifica si la fecha del formulario esta entre las fechas de la Evaluacion en el combo
		/// </summary>
		private void txtFechaCorte_TextChanged(object sender, System.EventArgs e) {
			// A date outside the selected evaluation's range, where VerificaFechaEvaluacion
			// returns zero, only raises a warning. It does not block saving.
			if (EVROLIN.HG.Comun.Validar.EsFecha(txtFechaCorte.Text)) {
				// This guard is needed because with no evaluations SelectedItem is null.
				if (ddlCodEvaluacion.Items.Count != 0) {
					decimal dValEval = decimal.Zero;
					using (EvbeLio.ED.BD.EvaluacionBD EvaBD = new EvbeLio.ED.BD.EvaluacionBD(Motor)) {
						dValEval = EvaBD.VerificaFechaEvaluacion(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), txtFechaCorte.Text);
					}
					if (dValEval == decimal.Zero)
						lblMensajes.Text = "La fecha de Corte esta fuera del Rango de la Evaluacion.";
				}
			}

			// All three vinculaciones depend on the cut-off date, so each one is looked up again
			// when the date changes.
			BuscarVinculacion(1);
			BuscarVinculacion(2);
			BuscarVinculacion(3);
		}

		/// <summary>
		/// Busca al empleado cuando se digita el Código
		/// </summary>
		private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e) {
			string sValidacion = "";
			string sVal = "";

			// The lookup runs only for a non-empty numeric code. txtEmpleado is cleared before
			// anything else, so it holds a name only when the current code resolves.
			// btnAceptar_Click relies on that to reject unregistered employees.
			if (txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
				sVal = (bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text));

			lblMensajes.Text = "";
			txtEmpleado.Text = "";
			if (txtCodEmpleado.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
				sValidacion = "El Codigo del Empleado no es válido";
			if (sValidacion == "" && txtCodEmpleado.Text != "") {
				if (sVal == "")
					sValidacion = "El Empleado no existe";
				else
					txtEmpleado.Text = sVal;
			}
			lblMensajes.Text = sValidacion;

			// This runs even for an invalid code, in which case the vinculación is written as 0. A
			// bad cut-off date replaces the message set above with the date message.
			BuscarVinculacion(1);
		}
		/// <summary>
		/// Busca al empleado cuando se digita el Código
		/// </summary>
		private void txtCodJefeInmediato_TextChanged(object sender, System.EventArgs e) {
			string sValidacion = "";
			string sVal = "";

			// This follows the same rules as the employee handler: txtJefeInmediato is non-empty
			// only for a code that resolves, and btnAceptar_Click checks it.
			if (txtCodJefeInmediato.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodJefeInmediato.Text))
				sVal = (bsBuscarDescripcionEmpleado.Valor(txtCodJefeInmediato.Text));

			lblMensajes.Text = "";
			txtJefeInmediato.Text = "";
			if (txtCodJefeInmediato.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(txtCodJefeInmediato.Text))
				sValidacion = "El Codigo del Jefe Inmediato no es válido";
			if (sValidacion == "" && txtCodJefeInmediato.Text != "") {
				if (sVal == "")
					sValidacion = "El Jefe Inmediato no existe";
				else
					txtJefeInmediato.Text = sVal;
			}
			lblMensajes.Text = sValidacion;

			// Only the supervisor's job and area are suggested here. Text already in those boxes
			// is kept.
			BuscarVinculacion(2);
		}
		private void txtCodEvaluador_TextChanged(object sender, System.EventArgs e) {
			string sValidacion = "";
			string sVal = "";

			// This follows the same rules as the supervisor handler: txtEvaluador is non-empty
			// only for a code that resolves.
			if (txtCodEvaluador.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEvaluador.Text))
				sVal = (bsBuscarDescripcionEmpleado.Valor(txtCodEvaluador.Text));

			lblMensajes.Text = "";
			txtEvaluador.Text = "";
			if (txtCodEvaluador.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(txtCodEvaluador.Text))
				sValidacion = "El Codigo del Evaluador no es válido";
			if (sValidacion == "" && txtCodEvaluador.Text != "") {
				if (sVal == "")
					sValidacion = "El Evaluador no existe";
				else
					txtEvaluador.Text = sVal;
			}
			lblMensajes.Text = sValidacion;

			BuscarVinculacion(3);
		}
		/// <summary>
		/// Busca la Ciudad cuando se digita el Código
		/// </summary>
		private void txtCodCiudad_TextChanged(object sender, System.EventArgs e) {
			string sValidacion = "";
			string sVal = "";

			// The city lookup runs only for a non-empty numeric code. txtCiudad is cleared first,
			// so btnAceptar_Click can treat an empty name as an unregistered city.
			if (txtCodCiudad.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodCiudad.Text)) {
				bsBuscarDescripcion.Configurar("Ciudad_TH", "CodCiudad", "Ciudad", "");
				sVal = (bsBuscarDescripcion.Valor(txtCodCiudad.Text));
			}

			lblMensajes.Text = "";
			txtCiudad.Text = "";
			if (txtCodCiudad.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(txtCodCiudad.Text))
				sValidacion = "El Codigo de la Ciudad no es válido";
			if (sValidacion == "" && txtCodCiudad.Text != "") {
				if (sVal == "")
					sValidacion = "La Ciudad no existe";
				else
					txtCiudad.Text = sVal;
			}
			lblMensajes.Text = sValidacion;
		}

		/// <summary>
		///  Buscar Vinculacion y Cargo de los Empleados
		/// </summary>
		private void BuscarVinculacion(byte bInd) {
			// bInd picks whose vinculación is looked up as of the cut-off date: 1 is the employee,
			// 2 the immediate supervisor, 3 the evaluator. Any other value writes nothing. Both
			// numbers stay zero when the code is not numeric or nothing is found.
			decimal iVinDet = decimal.Zero;
			decimal iNumVin = decimal.Zero;

			if (EVROLIN.HG.Comun.Validar.EsFecha(txtFechaCorte.Text)) {
				using (EvbeLio.ED.BD.EvaluacionEmpleado2BD EvalBD = new EvbeLio.ED.BD.EvaluacionEmpleado2BD(Motor)) {
					if (bInd == 1 && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text)) {
						iVinDet = EvalBD.ObtieneVinculacionDet(decimal.Parse(txtCodEmpleado.Text), EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaCorte.Text));
						iNumVin = EvalBD.ObtieneNumVinculacion(decimal.Parse(txtCodEmpleado.Text), EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaCorte.Text));
					}
					else if (bInd == 2 && EVROLIN.HG.Comun.Validar.EsNumero(txtCodJefeInmediato.Text)) {
						iVinDet = EvalBD.ObtieneVinculacionDet(decimal.Parse(txtCodJefeInmediato.Text), EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaCorte.Text));
						iNumVin = EvalBD.ObtieneNumVinculacion(decimal.Parse(txtCodJefeInmediato.Text), EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaCorte.Text));
					}
					else if (bInd == 3 && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEvaluador.Text)) {
						iVinDet = EvalBD.ObtieneVinculacionDet(decimal.Parse(txtCodEvaluador.Text), EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaCorte.Text));
						iNumVin = EvalBD.ObtieneNumVinculacion(decimal.Parse(txtCodEvaluador.Text), EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaCorte.Text));
					}

					// For the employee, the vinculación fields and the cargo are always
					// overwritten, even with zeros. Example: lookups returning 12 and 3 write "12"
					// and "3" and then call BuscaCodCargoEmpresa(12, 3). With no vinculación
					// found, it is called with 0 and 0.
					if (bInd == 1) {
						txtVinculacionDet.Text = iVinDet.ToString();
						txtNumVinculacion.Text = iNumVin.ToString();
						txtCodCargoEmpresa.Text = EvalBD.BuscaCodCargoEmpresa(decimal.Parse(txtVinculacionDet.Text), decimal.Parse(txtNumVinculacion.Text));
						txtCargoEmpresa.Text = EvalBD.ObtieneCargoEmpresa(txtCodCargoEmpresa.Text); // Cargo Empresa
					}
					else if (bInd == 2) {
						// For the supervisor and the evaluator, the job and area are only
						// suggested. They are filled only when both numbers are non-zero and the
						// box is still empty, so text the user typed is kept.
						if (iVinDet != decimal.Zero && iNumVin != decimal.Zero) {
							if (txtEmpleoJefeInmediato.Text == "") {
								txtEmpleoJefeInmediato.Text = EvalBD.SugiereCargoEmpleado(iVinDet, iNumVin);
							}
							if (txtAreaJefeInmediato.Text == "") {
								txtAreaJefeInmediato.Text = EvalBD.SugiereDependenciaEmpleado(iVinDet, iNumVin);
							}
						}						
					}
					else if (bInd == 3) {
						if (iVinDet != decimal.Zero && iNumVin != decimal.Zero) {
							if (txtEmpleoEvaluador.Text == "") {
								txtEmpleoEvaluador.Text = EvalBD.SugiereCargoEmpleado(iVinDet, iNumVin);
							}
							if (txtAreaEvaluador.Text == "") {
								txtAreaEvaluador.Text = EvalBD.SugiereDependenciaEmpleado(iVinDet, iNumVin);
							}
						}
					}
				}
			}  // Fin de Sí la fecha es válida
			else
				lblMensajes.Text = "La fecha de Corte no es válida.";
		}  // Fin método BuscarVinculacion
		private void btnCodEmpleado_Click(object sender, System.EventArgs e) {
			// Refreshes the employee's vinculación and cargo for the code now in txtCodEmpleado.
			BuscarVinculacion(1);
		}

		private void btnNuevaUnidad_Click(object sender, System.EventArgs e) {
			Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Evento_Insertar);
			// The keys and the evaluation's state travel in the query string. txtSecuencia must
			// already be set, which happens only in update mode.
			Response.Redirect("Default.aspx?IdMenu=EDEEAT&IdControl=ED/EvaluacionEmpleadoAtributoUC&Modo=I&CodEmpleado=" + txtCodEmpleado.Text + "&CodEvaluacion=" + ddlCodEvaluacion.SelectedItem.Value.ToString()
				+ "&Secuencia=" + txtSecuencia.Text + "&Estado=" + txtEstadoEval.Text);
		}
		private void dgEvaluacionEmpleadoAtributoFlt_DeleteCommand(object source, DataGridCommandEventArgs e) {
			// Cells 2 to 5 must hold CodEvaluacion, CodEmpleado, Secuencia and CodAtributo, in
			// that order. Reordering the grid's columns breaks both delete and edit.
			string sCodEvaluacion = e.Item.Cells[2].Text;
			string sCodEmpleado = e.Item.Cells[3].Text;
			string sSecuencia = e.Item.Cells[4].Text;
			string sCodAtributo = e.Item.Cells[5].Text;

			try {
				using (EvbeLio.ED.BD.EvaluacionEmpleadoAtributoBD EvaluacionEmpleadoAtributoBD = new EvbeLio.ED.BD.EvaluacionEmpleadoAtributoBD(Motor)) {
					EvaluacionEmpleadoAtributoBD.Borrar(decimal.Parse(sCodEvaluacion), decimal.Parse(sCodEmpleado), decimal.Parse(sSecuencia), decimal.Parse(sCodAtributo));
				}
				// The grid is rebound only after a successful delete. A failed delete leaves the
				// grid unchanged and shows the error.
				CargarDataGridUnidades();
			} catch (Exception ex) {
				lblMensajes.Text = ex.Message;
			}
		}
		private void dgEvaluacionEmpleadoAtributoFlt_EditCommand(object source, DataGridCommandEventArgs e) {
			string sCodEvaluacion = e.Item.Cells[2].Text;
			string sCodEmpleado = e.Item.Cells[3].Text;
			string sSecuencia = e.Item.Cells[4].Text;
			string sCodAtributo = e.Item.Cells[5].Text;
			// Unlike the insert buttons, edit passes the current path and query to Navegar.
			Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Evento_Modificar, Request.Url.PathAndQuery);
			Response.Redirect("Default.aspx?IdMenu=EDEVAT&IdControl=ED/EvaluacionEmpleadoAtributoUC&Modo=U&CodEvaluacion=" + sCodEvaluacion + "&CodEmpleado=" + sCodEmpleado + 
				"&Secuencia=" + sSecuencia + "&CodAtributo=" + sCodAtributo + "&Estado=" + txtEstadoEval.Text);
		}
		private void dgEvaluacionEmpleadoAtributoFltFlt_ItemDataBound(object sender, DataGridItemEventArgs e) {
			if ((e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item) || (e.Item.ItemType 
				== System.Web.UI.WebControls.ListItemType.AlternatingItem)) {
				// Only data rows carry the delete link; header and footer rows are skipped.
				// Deleting is enabled only when the evaluation is "A" and the record's estado is
				// "V", and only then does the link get the confirmation script.
				LinkButton btnEliminarUnidad = (LinkButton) e.Item.Cells[2].FindControl("cmdEliminarUnidad");
				btnEliminarUnidad.Enabled = false;

				if (txtEstadoEval.Text == "A" && ddlEstado.SelectedItem.Value.ToString() == "V") {
					btnEliminarUnidad.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarEliminarIl());
					btnEliminarUnidad.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Carga los datos del Grid dgEvaluacionEmpleadoAtributoFlt
		/// </summary>
		private void CargarDataGridUnidades() {
			using (EvbeLio.ED.BD.EvaluacionEmpleadoAtributoBD EvalEmpAtrBD = new EvbeLio.ED.BD.EvaluacionEmpleadoAtributoBD(Motor)) {
				EvalEmpAtrBD.CargarFiltro(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text));				
				dgEvaluacionEmpleadoAtributoFlt.DataSource = EvalEmpAtrBD.DataSourceFiltro;
				dgEvaluacionEmpleadoAtributoFlt.DataBind();
			}
		}

		private void btnNuevoSeguimiento_Click(object sender, System.EventArgs e) {
			Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Evento_Insertar);
			Response.Redirect("Default.aspx?IdMenu=EDEESE&IdControl=ED/EvalEmpleadoSeguimientoUC&Modo=I&CodEmpleado=" + txtCodEmpleado.Text + "&CodEvaluacion=" + ddlCodEvaluacion.SelectedItem.Value.ToString()
				+ "&Secuencia=" + txtSecuencia.Text + "&Estado=" + txtEstadoEval.Text);
		}
		private void dgEvalEmpleadoSeguimientoFlt_DeleteCommand(object source, DataGridCommandEventArgs e) {
			// Cells 2 to 6 must hold CodEvaluacion, CodEmpleado, Secuencia, Fecha and Tipo. The
			// follow-up key includes the date, which is parsed back from the cell text.
			string sCodEvaluacion = e.Item.Cells[2].Text;
			string sCodEmpleado = e.Item.Cells[3].Text;
			string sSecuencia = e.Item.Cells[4].Text;
			string sFecha = e.Item.Cells[5].Text;
			string sTipo = e.Item.Cells[6].Text;

			try {
				using (EvbeLio.ED.BD.EvalEmpleadoSeguimientoBD EvalEmpSegBD = new EvbeLio.ED.BD.EvalEmpleadoSeguimientoBD(Motor)) {
					EvalEmpSegBD.Borrar(decimal.Parse(sCodEvaluacion), decimal.Parse(sCodEmpleado), decimal.Parse(sSecuencia), EVROLIN.HG.Comun.Fecha.ParseFecha(sFecha.ToString()),  sTipo.ToString());
				}
				CargarDataGridSeguimiento();
			} catch (Exception ex) {
				lblMensajes.Text = ex.Message;
			}
		}
		private void dgEvalEmpleadoSeguimientoFlt_EditCommand(object source, DataGridCommandEventArgs e) {
			string sCodEvaluacion = e.Item.Cells[2].Text;
			string sCodEmpleado = e.Item.Cells[3].Text;
			string sSecuencia = e.Item.Cells[4].Text;
			string sFecha = e.Item.Cells[5].Text;
			string sTipo = e.Item.Cells[6].Text;
			Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Evento_Modificar, Request.Url.PathAndQuery);
			Response.Redirect("Default.aspx?IdMenu=EDEVSE&IdControl=ED/EvalEmpleadoSeguimientoUC&Modo=U&CodEvaluacion=" + sCodEvaluacion + "&CodEmpleado=" + sCodEmpleado +
				"&Secuencia=" + sSecuencia + "&Fecha=" + sFecha + "&Tipo=" + sTipo + "&Estado=" + txtEstadoEval.Text);
		}

		/// <summary>
		/// Habilita la eliminación de seguimientos según el estado de la evaluación
		/// </summary>
		private void dgEvalEmpleadoSeguimientoFlt_ItemDataBound(object sender, DataGridItemEventArgs e) {
			if ((e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item) || (e.Item.ItemType
				== System.Web.UI.WebControls.ListItemType.AlternatingItem)) {
				// This uses the same rule as the attribute grid: deleting requires evaluation
				// state "A" and record estado "V".
				LinkButton btnEliminarEEAccion = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminarSeguimiento");
				btnEliminarEEAccion.Enabled = false;

				if (txtEstadoEval.Text == "A" && ddlEstado.SelectedItem.Value.ToString() == "V") {
					btnEliminarEEAccion.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarEliminarIl());
					btnEliminarEEAccion.Enabled = true;
				}
			}
		}
		private void CargarDataGridSeguimiento() {
			using (EvbeLio.ED.BD.EvalEmpleadoSeguimientoBD EvalEmpSegBD = new EvbeLio.ED.BD.EvalEmpleadoSeguimientoBD(Motor)) {	
				EvalEmpSegBD.CargarFiltro(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text));
				dgEvalEmpleadoSeguimientoFlt.DataSource = EvalEmpSegBD.DataSourceFiltro;
				dgEvalEmpleadoSeguimientoFlt.DataBind();
			}
		}  // Fin del metodo CargarDataGridSeguimiento

		private void ddlCodEvaluacion_SelectedIndexChanged(object sender, System.EventArgs e) {
			validaEstado();
		}

		private void validaEstado() {
			// Everything is re-enabled first, so switching from a closed evaluation to an open one
			// restores the buttons. The message is cleared too, which drops any earlier message.
			btnAceptar.Enabled = true;
			btnCalcular.Enabled = true;
			lblMensajes.Text = "";

			btnNuevaUnidad.Enabled = true;
			btnNuevoSeguimiento.Enabled = true;

			try {
				using (EvbeLio.ED.BD.EvaluacionBD EvaBD = new EvbeLio.ED.BD.EvaluacionBD(Motor)) {
					// If this lookup fails, txtEstadoEval keeps its previous value and the checks
					// below use it.
					txtEstadoEval.Text = EvaBD.ObtieneEstadoEvaluacion(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value));
				}

			} catch (Exception ex) {
				lblMensajes.Text = ex.Message;
			}

			// "H" marks a closed evaluation: no saving and no calculation. In update mode, adding
			// attributes or follow-ups is also blocked, and a more specific message is shown.
			if (txtEstadoEval.Text == "H") {				
				lblMensajes.Text = "La Evaluacion seleccionada ya esta cerrada y no se le pueden adicionar Empleados.";
				btnAceptar.Enabled = false;
                btnCalcular.Enabled = false;
				if (sModo == "U") {
					lblMensajes.Text = "La Evaluacion seleccionada ya esta cerrada y no puede ser modificada.";
					btnNuevaUnidad.Enabled = false;
					btnNuevoSeguimiento.Enabled = false;
				}
			}
		}
		private void CargarDataGridRecurso() {
			using (EvbeLio.ED.BD.EvalEmpleadoRecursoBD EvalEmpRecBD = new EvbeLio.ED.BD.EvalEmpleadoRecursoBD(Motor)) {
				EvalEmpRecBD.CargarFiltro(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text));
				dgEvalEmpleadoRecursoFlt.DataSource = EvalEmpRecBD.DataSourceFiltro;
				dgEvalEmpleadoRecursoFlt.DataBind();
			}
		}
		private void dgEvalEmpleadoRecursoFlt_DeleteCommand(object source, DataGridCommandEventArgs e) {
			// Cells 2 to 5 must hold CodEvaluacion, CodEmpleado, Secuencia and Tipo, in that
			// order.
			string sCodEvaluacion = e.Item.Cells[2].Text;
			string sCodEmpleado = e.Item.Cells[3].Text;
			string sSecuencia = e.Item.Cells[4].Text;
			string sTipo = e.Item.Cells[5].Text;

			try {
				using (EvbeLio.ED.BD.EvalEmpleadoRecursoBD EvalEmpRecBD = new EvbeLio.ED.BD.EvalEmpleadoRecursoBD(Motor)) {
					EvalEmpRecBD.Borrar(decimal.Parse(sCodEvaluacion), decimal.Parse(sCodEmpleado), decimal.Parse(sSecuencia), sTipo.ToString());
				}
				CargarDataGridRecurso();
			} catch (Exception ex) {
				lblMensajes.Text = ex.Message;
			}
		}
		private void dgEvalEmpleadoRecursoFlt_EditCommand(object source, DataGridCommandEventArgs e) {
			string sCodEvaluacion = e.Item.Cells[2].Text;
			string sCodEmpleado = e.Item.Cells[3].Text;
			string sSecuencia = e.Item.Cells[4].Text;
			string sTipo = e.Item.Cells[5].Text;
			Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Evento_Modificar, Request.Url.PathAndQuery);
			Response.Redirect("Default.aspx?IdMenu=EDEERE&IdControl=ED/EvalEmpleadoRecursoUC&Modo=U&CodEvaluacion=" + sCodEvaluacion + "&CodEmpleado=" + sCodEmpleado +
				"&Secuencia=" + sSecuencia + "&Tipo=" + sTipo +  "&Estado=" + txtEstadoEval.Text);
		}
		private void dgEvalEmpleadoRecursoFlt_ItemDataBound(object sender, DataGridItemEventArgs e) {
			if ((e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item) || (e.Item.ItemType
				== System.Web.UI.WebControls.ListItemType.AlternatingItem)) {
				// This uses the same rule as the attribute grid: deleting requires evaluation
				// state "A" and record estado "V".
				LinkButton btnEliminarRec = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminarRecurso");
				btnEliminarRec.Enabled = false;

				if (txtEstadoEval.Text == "A" && ddlEstado.SelectedItem.Value.ToString() == "V") {
					btnEliminarRec.Attributes.Add("onclick", EVROLIN.HG.Web.Scripts.ConfimarEliminarIl());
					btnEliminarRec.Enabled = true;
				}
			}
		}
		private void btnNuevoRecurso_Click(object sender, System.EventArgs e) {
			Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.Evento_Insertar);
			Response.Redirect("Default.aspx?IdMenu=EDEERE&IdControl=ED/EvalEmpleadoRecursoUC&Modo=I&CodEmpleado=" + txtCodEmpleado.Text + "&CodEvaluacion=" + ddlCodEvaluacion.SelectedItem.Value.ToString()
				+ "&Secuencia=" + txtSecuencia.Text + "&Estado=" + txtEstadoEval.Text);
		}
		
		/// <summary>
		/// Evento para actualizar o agregar la evaluacion del empleado
		/// </summary>
		private void btnAceptar_Click(object sender, System.EventArgs e) {
			string sValidacion = "";
			// Observations and the plan are sent as a single space when left empty, never as an
			// empty string or null.
			string sDO = " ";
			string sPM = " ";
			// The checks run in this order and only the first failure is reported. The evaluator
			// is optional and is checked only when a code is given. The cargo code comes from
			// CargarDatos or BuscarVinculacion(1), so it needs a valid employee and cut-off date.
			if (ddlCodEvaluacion.Items.Count == 0)
				sValidacion = "Debe escoger una Evaluacion";
			else if (txtCodEmpleado.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
				sValidacion = "El Codigo del Empleado no es válido";
			else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "")
				sValidacion = "El Empleado no esta registrado";
			else if (!EVROLIN.HG.Comun.Validar.EsFecha(txtFechaCorte.Text))
				sValidacion = "La Fecha de Corte no es válida";
			else if (ddlCodEvaluacionMotivo.Items.Count == 0)
				sValidacion = "Debe escoger un Motivo de Evaluacion";
			else if (txtCodCiudad.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(txtCodCiudad.Text))
				sValidacion = "El Codigo de la Ciudad no es válido";
			else if (txtCodCiudad.Text != "" && txtCiudad.Text == "")
				sValidacion = "La Ciudad no esta registrada";
			else if (txtCodJefeInmediato.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(txtCodJefeInmediato.Text))
				sValidacion = "El Codigo del Jefe Inmediato no es válido";
			else if (txtCodJefeInmediato.Text != "" && txtJefeInmediato.Text == "")
				sValidacion = "El Jefe Inmediato no esta registrado";
			else if (txtEmpleoJefeInmediato.Text == "")
				sValidacion = "El Empleo del Jefe Inmediato es requerido";
			else if (txtAreaJefeInmediato.Text == "")
				sValidacion = "El Area del Jefe Inmediato es requerido";
			else if (txtCodEvaluador.Text != "" && txtEvaluador.Text == "")
				sValidacion = "El Miembro de Comision Evaluadora no esta registrado";
			else if (!EVROLIN.HG.Comun.Validar.EsNumero(txtDias.Text))
				sValidacion = "El Número de Días evaluados es Requerido";
			else if (txtFechaIni.Text == "" || !EVROLIN.HG.Comun.Validar.EsFecha(txtFechaIni.Text))
				sValidacion = "La Fecha Inicial no es válida";
			else if (txtFechaFin.Text == "" || !EVROLIN.HG.Comun.Validar.EsFecha(txtFechaFin.Text))
				sValidacion = "La Fecha Final no es válida";
			else if (!EVROLIN.HG.Comun.Validar.EsNumero(txtCalificacionControlInterno.Text))
				sValidacion = "El valor de Calificacion de Control Interno es Requerido";
			else if (txtCodCargoEmpresa.Text == "")
				sValidacion = "El Empleado no tiene un Cargo asociado con la Vinculacion";

			if (sValidacion == "") {
				// Optional values default to zero or DBNull. Non-numeric scores are saved as 0,
				// and a signature or commitments date that is not a valid date is saved as null
				// without any message.
				decimal dValCalEvaluacion = decimal.Zero;
				decimal dValCalFinal = decimal.Zero;
				object dValFechaFirma = DBNull.Value;
				object dValEmpEva = DBNull.Value;
				object dValEmpleoEva = DBNull.Value;
				object dValAreaEva = DBNull.Value;
				object dValFechaComp = DBNull.Value;
				object dValObs = DBNull.Value;
				object dValPlanMejoramiento = DBNull.Value;

				try {
                    using (EvbeLio.ED.BD.EvaluacionEmpleado2BD EvalEmpAnter = new EvbeLio.ED.BD.EvaluacionEmpleado2BD(Motor)) {
						if (EVROLIN.HG.Comun.Validar.EsNumero(txtCalificacionEvaluacion.Text))
							dValCalEvaluacion = decimal.Parse(txtCalificacionEvaluacion.Text);

						if (EVROLIN.HG.Comun.Validar.EsNumero(txtCalificacionFinal.Text))
							 dValCalFinal = decimal.Parse(txtCalificacionFinal.Text);

						if(EVROLIN.HG.Comun.Validar.EsFecha(txtFechaFirma.Text))
							dValFechaFirma = EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaFirma.Text);
						if(txtObs.Text != "")
							sDO = txtObs.Text.ToString();
						if(txtPlanMejoramiento.Text != "")
							sPM = txtPlanMejoramiento.Text.ToString();
						// With no evaluator code, the code, job and area are all saved as null.
						// With a code, the job and area are sent as typed, possibly empty.
						if (txtCodEvaluador.Text != "") {
							dValEmpEva = decimal.Parse(txtCodEvaluador.Text);
							dValEmpleoEva = txtEmpleoEvaluador.Text;
							dValAreaEva = txtAreaEvaluador.Text;
						}
						if (EVROLIN.HG.Comun.Validar.EsFecha(txtFechaCompromisos.Text))
							dValFechaComp = EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaCompromisos.Text);

						if (sModo == "I") {
							// The sequence is computed per evaluation and employee just before the
							// insert.
							dCodigo = EvalEmpAnter.SiguienteSecuencia(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value.ToString()), decimal.Parse(txtCodEmpleado.Text));
							EvalEmpAnter.Insertar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), dCodigo, ddlTipo.SelectedItem.Value.ToString(), 
								decimal.Parse(txtVinculacionDet.Text), decimal.Parse(txtNumVinculacion.Text), EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaCorte.Text), 
								decimal.Parse(txtCodCiudad.Text), decimal.Parse(ddlCodEvaluacionMotivo.SelectedItem.Value), decimal.Parse(txtCodJefeInmediato.Text), txtEmpleoJefeInmediato.Text, 
								txtAreaJefeInmediato.Text, dValEmpEva, dValEmpleoEva, dValAreaEva, EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaIni.Text), EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaFin.Text), decimal.Parse(txtDias.Text),
								dValFechaFirma, decimal.Parse(txtCalificacionControlInterno.Text), sDO, dValCalEvaluacion, dValCalFinal, sPM, ddlEstado.SelectedItem.Value.ToString(), txtCodCargoEmpresa.Text,
								dValFechaComp, DBNull.Value, DBNull.Value, DBNull.Value);
							// Response.Redirect ends the response by throwing
							// ThreadAbortException. The catch below sees it and writes its
							// message, but the runtime rethrows it at the end of the catch, so the
							// redirect still happens.
							Response.Redirect(EVROLIN.HG.Web.NavegarControl.Ejecutar(this, "EvaluacionEmpleado", sModo));
						} 
						else if (sModo == "U") {
							// dCodigo is a plain field and starts at zero on every postback, so
							// the sequence is read back from txtSecuencia, which CargarDatos
							// filled on the first load.
							dCodigo = decimal.Parse(txtSecuencia.Text);
							EvalEmpAnter.Actualizar(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), dCodigo, ddlTipo.SelectedItem.Value.ToString(), 
								decimal.Parse(txtVinculacionDet.Text), decimal.Parse(txtNumVinculacion.Text), EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaCorte.Text), 
								decimal.Parse(txtCodCiudad.Text), decimal.Parse(ddlCodEvaluacionMotivo.SelectedItem.Value), decimal.Parse(txtCodJefeInmediato.Text), txtEmpleoJefeInmediato.Text,
								txtAreaJefeInmediato.Text, dValEmpEva, dValEmpleoEva, dValAreaEva, EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaIni.Text), EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaFin.Text), decimal.Parse(txtDias.Text),
								dValFechaFirma, decimal.Parse(txtCalificacionControlInterno.Text), sDO, dValCalEvaluacion, dValCalFinal, sPM, ddlEstado.SelectedItem.Value.ToString(), txtCodCargoEmpresa.Text,
								dValFechaComp, DBNull.Value, DBNull.Value, DBNull.Value);
							// The redirect behaves as in the insert branch: the catch sees
							// ThreadAbortException, but the redirect still happens.
							Response.Redirect(EVROLIN.HG.Web.NavegarControl.Ejecutar(this, "EvaluacionEmpleado", sModo));
						} 
						else
							lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
					}
				} catch (Exception gi) {
					lblMensajes.Text = gi.Message;
				}
			} 
			else
				lblMensajes.Text = sValidacion;
		}
		private void btnCalcular_Click(object sender, System.EventArgs e) {
			using (EvbeLio.ED.Proceso.EvaluarPrc EvaPrce = new EvbeLio.ED.Proceso.EvaluarPrc(Motor)) {
				// This uses the keys and values in the form with no validation and no catch. The
				// button is shown only in update mode, where txtSecuencia is set.
				EvaPrce.CalcularResultadosEvaluacion(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(txtCodEmpleado.Text), decimal.Parse(txtSecuencia.Text),
					ddlTipo.SelectedItem.Value.ToString(), EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaCorte.Text), decimal.Parse(txtCalificacionControlInterno.Text), decimal.Parse(txtDias.Text));
			}
		}

		private void txtCargoEmpresa_TextChanged(object sender, EventArgs e) {

		}
	}
}
