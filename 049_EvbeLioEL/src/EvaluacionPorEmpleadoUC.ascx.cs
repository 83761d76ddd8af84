namespace EvbeLio.EL
{
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using EvbeLio.ED.BD;
	using EvbeLio.HG.Modelo;
	using EVROLIN.HG.BD;
	using EVROLIN.HG.Comun;
	using EVROLIN.HG.Web;

	/// <summary>
	/// Formulario web del control de usuario EvaluacionPorEmpleadoUC
	/// </summary>
    public class EvaluacionPorEmpleadoUC : UserControl
	{
		/// <summary>
		/// Read from the Modo query parameter on every request. "I" inserts a new record, "U" edits
		/// the one named by the query string, and any other value makes btnAceptar_Click report the
		/// missing parameter. The control object is rebuilt for each request, so this field and the
		/// other private fields only hold values for the current request.
		/// </summary>
		private String sModo;
		private string sTipoE;
		private BuscarDescripcion bsBuscarDescripcion;
		private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
		private BuscarDescripcionEvaluacion bsBuscarDescripcionEvaluacion;
		private BuscarFechaIniEvaluacion bsBuscarFechaIniEvaluacion;
		private BuscarFechaFinEvaluacion bsBuscarFechaFinEvaluacion;
        /// <summary>
        /// Built in Page_Load from the Certificado kept in session, then handed to every lookup
        /// helper and data-access object the control creates.
        /// </summary>
        private Motor Motor;
		/// <summary>
		/// These three fields identify the record being edited. Page_Load parses them from the
		/// query string in mode U before CargarDatos reads them, and
		/// ValidarCalificacionControlInterno parses them again. btnAceptar_Click sets dCodigo to a
		/// new or existing sequence just before it saves.
		/// </summary>
		private decimal dCodEvaluacion;
		private decimal dCodEmpleado;
		private decimal dCodigo;
		/// <summary>
		/// Holds the evaluation date, set by CargarDatos and by txtCodEvaluacion_TextChanged. The
		/// 2017-or-later branch of CambiarEtiquetasPorAnoEvaluacion tests its year, so one of those
		/// methods must run first.
		/// </summary>
		private DateTime sFecha;
		/// <summary>
		/// Filled by EvaluacionExtraordinaria from the employee's latest evaluation, and only when
		/// the evaluation type is 6.
		/// </summary>
		private DateTime sFechaUltimaEval;
		/// <summary>
		/// Year of the evaluation date. CargarDatos, CargarDataGridUnidades,
		/// txtFechaIni_TextChanged and txtCodEvaluacion_TextChanged each reload it from the
		/// database just before testing it.
		/// </summary>
		private int iAnoFecha;
		private int iAnoFechaUltEval;
		private int iMesFechaUltEval;

		protected TextBox txtCodEvaluacion;
		protected Button btnCodEvaluacion;
		protected TextBox txtEvaluacion;
		protected TextBox txtCodEmpleado;
		protected Button btnCodEmpleado;
		protected TextBox txtEmpleado;
		protected TextBox txtCargoEmpresa;
		protected DropDownList ddlCodEvaluacionMotivo;
		protected TextBox txtCodCiudad;
		protected Button btnCodCiudad;
		protected TextBox txtCiudad;
		protected DropDownList ddlTipo;
		protected TextBox txtFechaCorte;
		protected TextBox txtCodJefeInmediato;
		protected Button btnCodJefeInmediato;
		protected TextBox txtJefeInmediato;
		protected TextBox txtEmpleoJefeInmediato;
		protected TextBox txtAreaJefeInmediato;
		protected TextBox txtCodEvaluador;
		protected Button btnCodEvaluador;
		protected TextBox txtEvaluador;
		protected TextBox txtEmpleoEvaluador;
		protected TextBox txtAreaEvaluador;
		protected TextBox txtDias;
		protected TextBox txtFechaIni;
		protected TextBox txtFechaFin;
		protected Panel pnlFechaFirma;
		protected Label lblFechaFirma;
		protected TextBox txtFechaFirma;
		protected Panel pnlFechaCompromisos;
		protected Label lblFechaCompromisos;
		protected TextBox txtFechaCompromisos;
		protected Panel pnlFechaNotificacion;
		protected Label lblFechaNotificacion;
		protected TextBox txtFechaNotificacion;
		protected Panel pnlObservacionesMejoramiento;
		protected TextBox txtObs;
		protected TextBox txtPlanMejoramiento;
		protected DropDownList ddlEstado;
		protected Panel pnlCalcular;
		protected Button btnCalcular;
		protected Panel pnlEvaluacionCalificacion;
		protected Label lblCalificacionEvaluacion;
		protected TextBox txtCalificacionEvaluacion;
		protected Panel pnlCalificacionControlInterno;
		protected Label lblCalificacion;
		protected TextBox txtCalificacionControlInterno;
		protected Panel pnlValoracionEvaluacion;
		protected TextBox txtValoracion;
		protected Panel pnlCalificacionPonderada;
		protected Label lblCalificacionPonderada;
		protected TextBox txtCalificacionFinal;
		protected Panel pnlCamposPequenos;
		/// <summary>
		/// These text boxes carry values between postbacks. BuscarVinculacion or CargarDatos fill
		/// txtVinculacionDet, txtNumVinculacion and txtCodCargoEmpresa, and btnAceptar_Click saves
		/// them. txtSecuencia keys the grid and rating calls once a record is loaded. txtEstadoEval
		/// holds the evaluation state from validaEstado, which HabilitarEliminar and the redirect
		/// URLs read.
		/// </summary>
		protected TextBox txtVinculacionDet;
		protected TextBox txtNumVinculacion;
		protected TextBox txtSecuencia;
		protected TextBox txtEstadoEval;
		protected TextBox txtCodCargoEmpresa;
		protected Button btnAceptar;
		protected Button btnCalificar;
		protected Button btnVolver;
		protected Label lblMensajes;
		protected Panel pnlDatosEvaluacion;
		protected Label lblUnidades;
		protected Button btnNuevaUnidad;
		/// <summary>
		/// The three grids' edit and delete handlers read the record keys by cell position: cells 2
		/// to 5, plus cell 6 for seguimiento. CargarDataGridUnidades also reads a percentage from
		/// cell 11, so the markup columns must keep these positions.
		/// </summary>
		protected DataGrid dgEvaluacionEmpleadoElementoFlt;
		protected Label lblSeguimiento;
		protected Button btnNuevoSeguimiento;
		protected DataGrid dgEvalEmpleadoSeguimientoFlt;
		protected Panel pnlRecursos;
		protected Label lblRecurso;
		protected Button btnNuevoRecurso;
		protected DataGrid dgEvalEmpleadoRecursoFlt;

		#region EVENTOS DE LA PAGINA

		/// <summary>
		/// Evento para cargar las configuraciones
		/// </summary>

		protected void Page_Load( object sender, EventArgs e )
		{
			// Everything up to the IsPostBack test runs on every request, because the helpers and
			// the client onclick attributes are not kept between requests.
			Motor = new Motor( (Certificado) Page.Session["Certificado"] );
			bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado( Motor );
			bsBuscarDescripcionEvaluacion = new BuscarDescripcionEvaluacion( Motor );
			bsBuscarDescripcion = new BuscarDescripcion( Motor );
			bsBuscarFechaIniEvaluacion = new BuscarFechaIniEvaluacion( Motor );
			bsBuscarFechaFinEvaluacion = new BuscarFechaFinEvaluacion( Motor );
			sModo = Page.Request.Params["Modo"];
			sTipoE = Page.Request.Params["Tipo"];
			Page.RegisterStartupScript( "Buscar", BuscarJs.Buscar() );
			Page.RegisterStartupScript( "ConfirmarEliminar", Scripts.ConfirmarEliminar() );
			// Each search button gets a client-side script that fills the paired code and
			// description boxes. The ConPostBack variants are used for the codes whose TextChanged
			// handlers refresh other fields.
			btnCodEmpleado.Attributes.Add( "onclick", BuscarJs.BuscarEmpleadoConPostBackIl( "", txtCodEmpleado.ClientID, txtEmpleado.ClientID ) );
			btnCodCiudad.Attributes.Add( "onclick", BuscarJs.BuscarCiudadIl( "", txtCodCiudad.ClientID, txtCiudad.ClientID ) );
			btnCodJefeInmediato.Attributes.Add( "onclick", BuscarJs.BuscarEmpleadoConPostBackIl( "", txtCodJefeInmediato.ClientID, txtJefeInmediato.ClientID ) );
			btnCodEvaluador.Attributes.Add( "onclick", BuscarJs.BuscarEmpleadoConPostBackIl( "", txtCodEvaluador.ClientID, txtEvaluador.ClientID ) );
			// The evaluation search uses the filter codevaluacionclase = 1, the same filter
			// txtCodEvaluacion_TextChanged applies when it resolves a typed code.
			btnCodEvaluacion.Attributes.Add( "onclick", BuscarJs.BuscarEvaluacionConPostBackIl( " codevaluacionclase = 1 ", txtCodEvaluacion.ClientID, txtEvaluacion.ClientID ) );

			if (!Page.IsPostBack)
			{
				// validaEstado re-enables the buttons and loads the evaluation state if
				// txtCodEvaluacion already holds a number. In mode U, CargarDatos calls it again
				// after filling the code.
				validaEstado();
				if (sModo == "U")
				{
					// decimal.Parse throws if any of these query parameters is missing or not
					// numeric, and nothing in Page_Load catches that exception.
					dCodEvaluacion = decimal.Parse( Page.Request.Params["CodEvaluacion"] );
					dCodEmpleado = decimal.Parse( Page.Request.Params["CodEmpleado"] );
					dCodigo = decimal.Parse( Page.Request.Params["Secuencia"] );
					// CargarDatos must run before CambiarEtiquetasPorAnoEvaluacion, because it
					// sets sFecha and the text boxes that the caption switch and the checks below
					// read.
					CargarDatos();
					CambiarEtiquetasPorAnoEvaluacion( dCodEvaluacion );

					using (EvaluacionEmpleado2BD objEvalEmpleado = new EvaluacionEmpleado2BD( Motor ))
					{
						DateTime Fecha = DateTime.MinValue;
						Fecha = Convert.ToDateTime( objEvalEmpleado.ObtenerFechaEvaluacion( dCodEvaluacion ) );

						// The btnCalificar rules apply only to evaluations dated 2017 or later.
						// Earlier evaluations keep the markup visibility of btnCalificar, and
						// CargarDatos shows btnCalcular for them instead.
						if (Fecha.Year >= 2017)
						{
							using (EvalEmpleadoCompromisoBD objEvalEmpleadoCompromiso = new EvalEmpleadoCompromisoBD( Motor ))
							{
								decimal dCodCompromiso = 0;
								dCodCompromiso = objEvalEmpleadoCompromiso.ValidaCalificacionCompromiso( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), decimal.Parse( txtSecuencia.Text ) );
								// A zero from ValidaCalificacionCompromiso shows the button, and
								// three checks can then hide it again: state C inside an
								// extraordinary evaluation, an empty start date, or no type-1
								// compromisos. For example, state A with a start date and two
								// type-1 compromisos leaves it visible. A non-zero code leaves the
								// markup visibility unchanged.
								if (dCodCompromiso == 0)
								{
									this.btnCalificar.Visible = true;
									decimal iNumCompromisos = 0;
									iNumCompromisos = objEvalEmpleado.NumeroComprimisos( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), 1, decimal.Parse( txtSecuencia.Text ) );
									var EstadoEvaluacion = objEvalEmpleado.ValidarEstadoEvaluacion( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), decimal.Parse( txtSecuencia.Text ) );
									var Extraordinaria = objEvalEmpleado.EstaDentroDeExtraordinaria( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), decimal.Parse( txtSecuencia.Text ) );
									if (EstadoEvaluacion == "C" && Extraordinaria == true)
										this.btnCalificar.Visible = false;

									if (txtFechaIni.Text == "")
										this.btnCalificar.Visible = false;

									if (iNumCompromisos == 0)
										this.btnCalificar.Visible = false;

								}
							}
						}

					}

					using (EvaluacionEmpleado2BD objEvalEmpleado = new EvaluacionEmpleado2BD( Motor ))
					{
						// The CodOtraUnidad and CodOtroComportamental motive codes come from
						// settings 6088 and 6115, each defaulting to "0". When the record's motive
						// matches either code and the record is already rated (state C), the user
						// is reminded that changing the area score means rating again.
						decimal CodOtraUnidad = decimal.Parse( Motor.LeerConfiguracion( 6088, "0" ) );
						decimal CodOtroComportamental = decimal.Parse( Motor.LeerConfiguracion( 6115, "0" ) );

						decimal iCodEvaluacionMotivo = objEvalEmpleado.ObtenerCodEvaluacionMotivo( decimal.Parse( Request.Params["CodEvaluacion"] ), decimal.Parse( Request.Params["CodEmpleado"] ), decimal.Parse( Request.Params["Secuencia"] ) );
						if (iCodEvaluacionMotivo == CodOtraUnidad || iCodEvaluacionMotivo == CodOtroComportamental)
						{
							string EstadoEvaluacion = objEvalEmpleado.ValidarEstadoEvaluacion( decimal.Parse( Request.Params["CodEvaluacion"] ), decimal.Parse( Request.Params["CodEmpleado"] ), decimal.Parse( Request.Params["Secuencia"] ) );
							if (EstadoEvaluacion == "C")
							{
								lblMensajes.Text = "Recuerde que si cambia el valor de Gestión por Áreas o Dependencias debe volver a calificar esta evaluación.";
							}
						}
					}
				}
			}

            // Runs on every request, first load and postback alike, before any control event
            // handler. In mode U it clears lblMensajes before its own checks, so any message a
            // handler sets afterwards is the one the user sees.
            ValidarCalificacionControlInterno();

		}

		/// <summary>
		/// Evento para volver a la página anterior o la principal
		/// </summary>
		protected void btnVolver_Click( object sender, EventArgs e )
		{
            // Session["Navegar"] is reset to the list page before the redirect. Any failure goes
            // to UtilHG.EventoCatch and is shown in lblMensajes instead of escaping the handler.
            try
			{
				Session["Navegar"] = new Navegar( enumModoNavegar.INICIO, "Default.aspx?IdControl=EvaluacionPorEmpleadoFltUC" );
				Response.Redirect( "Default.aspx?IdControl=EvaluacionPorEmpleadoFltUC" );
			}
			catch (Exception ex)
			{
				UtilHG.EventoCatch( ex );
				lblMensajes.Text = ex.Message;
			}
		}
		#endregion


		/// <summary>
		/// Consulta el año de la evaluación y cambia las etiquetas
		///  de acuerdo a los siguientes valores 
		///  Fecha de Comunicación
		///  Fecha de Concertación
		///  Gestión de áreas o Dependencias
		/// </summary>
		private void CambiarEtiquetasPorAnoEvaluacion( decimal dCodigoEvaluacion )
		{
			// The first test uses the evaluation date just read from the database. Dates before
			// 2017 show the data, firma and compromisos panels with their original captions and
			// hide the notificación panel. The other branch relabels these fields for later
			// evaluations.
			using (EvaluacionEmpleado2BD objEvalEmpleado = new EvaluacionEmpleado2BD( Motor ))
			{
				DateTime Fecha = DateTime.MinValue;

				Fecha = Convert.ToDateTime( objEvalEmpleado.ObtenerFechaEvaluacion( dCodigoEvaluacion ) );
				if (Fecha.Year < 2017)
				{
					this.pnlDatosEvaluacion.Visible = true;
					this.pnlCalificacionPonderada.Visible = true;
					this.lblCalificacionPonderada.Text = "Calificación Ponderada";
					this.pnlValoracionEvaluacion.Visible = false;
					this.lblCalificacion.Text = "Calificación de Control Interno";
					lblFechaFirma.Text = "Fecha de Firma";
					pnlFechaFirma.Visible = true;
					this.lblFechaCompromisos.Text = "Fecha de Compromisos";
					this.pnlFechaCompromisos.Visible = true;
					this.lblCalificacionEvaluacion.Text = "Calificación Evaluación";
					this.txtCalificacionEvaluacion.Visible = true;
					this.pnlFechaNotificacion.Visible = false;
				}
				else if (sFecha.Year >= 2017)
				{
					this.pnlObservacionesMejoramiento.Visible = false;
					this.pnlCalificacionPonderada.Visible = false;
					this.lblCalificacionPonderada.Text = "Calificación";
					this.pnlValoracionEvaluacion.Visible = false;
					this.lblCalificacion.Text = "Evaluación de Gestión por Áreas o Dependencias";
					this.lblFechaFirma.Text = "Fecha de Comunicación";
					this.pnlFechaFirma.Visible = true;
					this.lblFechaCompromisos.Text = "Fecha de Concertación";
					this.pnlFechaCompromisos.Visible = true;
					this.pnlEvaluacionCalificacion.Visible = false;
					this.lblCalificacionEvaluacion.Text = "Calificación";
					this.txtCalificacionEvaluacion.Visible = true;
					this.pnlFechaNotificacion.Visible = true;
					// The recurso section starts hidden for these evaluations. It is shown again
					// below only when EsEvaluacionDefinitiva reports the record as final.
					pnlRecursos.Visible = false;
					lblRecurso.Visible = false;
					btnNuevoRecurso.Visible = false;
					dgEvalEmpleadoRecursoFlt.Visible = false;

					using (EvalEmpleadoMejoramientoBD objMeje = new EvalEmpleadoMejoramientoBD( Motor ))
					{
						// The motive and the final-record flag are keyed by the CodEvaluacion,
						// CodEmpleado and Secuencia query parameters, not by the text boxes.
						// Settings 6088, 6115 and 6114 supply the motive codes compared below.
						decimal Codmotivo = objMeje.Get_CodEvaluacionMotivo( decimal.Parse( Page.Request.Params["CodEvaluacion"] ), decimal.Parse( Page.Request.Params["CodEmpleado"] ), decimal.Parse( Page.Request.Params["Secuencia"] ) );

						bool EsDefinitiva = objEvalEmpleado.EsEvaluacionDefinitiva( decimal.Parse( Page.Request.Params["CodEvaluacion"] ), decimal.Parse( Page.Request.Params["CodEmpleado"] ), decimal.Parse( Page.Request.Params["Secuencia"] ) );
						var CodOtraUnidad = decimal.Parse( Motor.LeerConfiguracion( 6088, "0" ).ToString() );
						var CodOtroComportamental = decimal.Parse( Motor.LeerConfiguracion( 6115, "0" ).ToString() );
						var CodRenComportamental = decimal.Parse( Motor.LeerConfiguracion( 6114, "0" ).ToString() );

						if (EsDefinitiva == true)
						{
							this.lblFechaNotificacion.Visible = true;
							this.txtFechaNotificacion.Visible = true;
							this.txtFechaNotificacion.Enabled = true;
							pnlRecursos.Visible = true;
							lblRecurso.Visible = true;
							btnNuevoRecurso.Visible = true;
							dgEvalEmpleadoRecursoFlt.Visible = true;
						}

						// Only the CodOtraUnidad and CodOtroComportamental motives let the user
						// enter the area score. Every other motive hides the box and forces its
						// text to "0". That is the value btnAceptar_Click, btnCalcular_Click and
						// btnCalificar_Click then read.
						if (Codmotivo == CodOtraUnidad || Codmotivo == CodOtroComportamental)
						{
							this.pnlCalificacionControlInterno.Visible = true;
							this.txtCalificacionControlInterno.Visible = true;
							this.txtCalificacionControlInterno.Enabled = true;
						}
						else
						{
							this.pnlCalificacionControlInterno.Visible = false;
							this.txtCalificacionControlInterno.Text = "0";
							this.txtCalificacionControlInterno.Visible = false;
							this.txtCalificacionControlInterno.Enabled = false;
						}

						// For the CodRenComportamental motive the start date becomes editable, so
						// txtFechaIni_TextChanged can derive the other dates from it.
						if (Codmotivo == CodRenComportamental)
						{
							//Se pasa de disable a enable para que pueda tomar la fecha Incial y Final 
							//cuando es Rendimiento Comportamental

							this.txtFechaIni.ReadOnly = false;
							this.txtFechaIni.Enabled = true;
						}


					}



				}

			}



		}

		/// <summary>
		/// Returns true when EvaluacionModificada reports the record unchanged, and false
		/// otherwise. The data object is disposed before the result is returned.
		/// </summary>
		private bool NoEstaModificada( decimal dCodEvaluacion, decimal sCodEmpleado, decimal dSecuencia )
		{
			bool Retorno = false;
			using (EvaluacionEmpleado2BD objEvalEmp = new EvaluacionEmpleado2BD( Motor ))
			{
				if (!objEvalEmp.EvaluacionModificada( dCodEvaluacion, sCodEmpleado, dSecuencia ))
					Retorno = true;
			}

			return Retorno;
		}




		#region EVENTOS DE LOS CONTROLES

		/// <summary>
		/// Evento que valida el código del jefe inmediato y busca su vinculación
		/// </summary>

		protected void txtCodJefeInmediato_TextChanged( object sender, EventArgs e )
		{
			// The description lookup runs only for a non-empty numeric code. An empty or
			// non-numeric code gives the "no es válido" message, and a numeric code with no match
			// gives "no existe". BuscarVinculacion(2) runs in every case, and with a numeric code
			// and a valid cut-off date it clears and re-suggests the jefe's empleo and área.
			string sMensaje = "";
			string sEmpleado = "";
			if (txtCodJefeInmediato.Text != "" && Validar.EsNumero( txtCodJefeInmediato.Text ))
			{
				sEmpleado = bsBuscarDescripcionEmpleado.Valor( txtCodJefeInmediato.Text );
			}
			lblMensajes.Text = "";
			txtJefeInmediato.Text = "";
			if (txtCodJefeInmediato.Text == "" || !Validar.EsNumero( txtCodJefeInmediato.Text ))
			{
				sMensaje = "El Código del Jefe Inmediato no es válido";
				txtJefeInmediato.Text = "";
			}
			if (sMensaje == "" && txtCodJefeInmediato.Text != "")
			{
				if (sEmpleado == "")
					sMensaje = "El Jefe Inmediato no existe";
				else
					txtJefeInmediato.Text = sEmpleado;
			}
			lblMensajes.Text = sMensaje;
			BuscarVinculacion( 2 );

		}

		/// <summary>
		/// Enveto que cambia informacion cuando se actualiza el campo de texto del codigo del evalador
		/// </summary>

		protected void txtCodEvaluador_TextChanged( object sender, EventArgs e )
		{
			// Follows the same flow as the jefe handler. BuscarVinculacion(3) fills the
			// evaluador's empleo and área only when those boxes are empty, so text already there
			// is kept.
			String sMensaje = "";
			string sEmpleado = "";
			if (txtCodEvaluador.Text != "" && Validar.EsNumero( txtCodEvaluador.Text ))
				sEmpleado = ( (BuscarDescripcion) bsBuscarDescripcionEmpleado ).Valor( txtCodEvaluador.Text );
			lblMensajes.Text = "";
			txtEvaluador.Text = "";
			if (txtCodEvaluador.Text == "" || !Validar.EsNumero( txtCodEvaluador.Text ))
			{
				txtEvaluador.Text = "";
				sMensaje = "El Código del Evaluador no es válido";
			}
			if (sMensaje == "" && txtCodEvaluador.Text != "")
			{
				if (sEmpleado == "")
					sMensaje = "El Evaluador no existe";
				else
					txtEvaluador.Text = sEmpleado;
			}
			lblMensajes.Text = sMensaje;
			BuscarVinculacion( 3 );

		}

		/// <summary>
		/// 	Evento que cambia informacion del campo de texto de la fecha del corte
		/// </summary>

		protected void txtFechaCorte_TextChanged( object sender, EventArgs e )
		{
			// A zero from VerificaFechaEvaluacion means the cut-off date lies outside the
			// evaluation's range. That message is only a warning: all three vinculaciones are
			// looked up again for the new date, and those lookups may overwrite it.
			if (Validar.EsFecha( txtFechaCorte.Text ))
			{
				if (txtCodEvaluacion.Text != "" & Validar.EsNumero( txtCodEvaluacion.Text ))
				{
					decimal iFecha = 0;
					using (EvaluacionBD objEvaluacion = new EvaluacionBD( Motor ))
					{
						iFecha = objEvaluacion.VerificaFechaEvaluacion( decimal.Parse( txtCodEvaluacion.Text ), txtFechaCorte.Text );
					}
					if (iFecha == 0)
						lblMensajes.Text = "La fecha de Corte esta fuera del Rango de la Evaluación.";
				}
			}
			BuscarVinculacion( 1 );
			BuscarVinculacion( 2 );
			BuscarVinculacion( 3 );
		}

		/// <summary>
		/// Evento que busca la vinculación del empleado cuando se da clic en el botón del código de empleado
		/// </summary>

		protected void btnCodEmpleado_Click( object sender, EventArgs e )
		{
			// Re-reads the employee's vinculación and cargo for the current cut-off date. It skips
			// the existence and duplicate checks that txtCodEmpleado_TextChanged performs.
			BuscarVinculacion( 1 );
		}

		/// <summary>
		/// Evento que redirige a la página de compromisos cuando da clic en el boton de nueva unidad
		/// </summary>

		protected void btnNuevaUnidad_Click( object sender, EventArgs e )
		{
			// Opens the compromiso form in insert mode, passing the current keys and the
			// evaluation state. Navegar is built with FIN and no return URL, unlike the grid edit
			// handlers.
			Session["Navegar"] = new Navegar( enumModoNavegar.FIN );
			Response.Redirect( "Default.aspx?IdControl=EvaluacionEmpleadoCompromisoAdministrativoUC&Modo=I&CodEmpleado=" + txtCodEmpleado.Text + "&CodEvaluacion=" + txtCodEvaluacion.Text + "&Secuencia=" + txtSecuencia.Text + "&Estado=" + txtEstadoEval.Text );
		}

		/// <summary>
		/// Enveto que cambia informacion cuando se borra un registro delk data grid
		/// </summary>

		protected void dgEvaluacionEmpleadoElementoFlt_DeleteCommand( object source, DataGridCommandEventArgs e )
		{
			// Cells 2 to 5 hold the evaluation, employee, sequence and compromiso codes.
			// Non-numeric cell text makes decimal.Parse throw, and the catch shows that as a
			// message.
			string sCodEvaluacion = e.Item.Cells[2].Text;
			string sCodEmpleado = e.Item.Cells[3].Text;
			string sSecuencia = e.Item.Cells[4].Text;
			string sCodCompromiso = e.Item.Cells[5].Text;

			try
			{
				using (EvalEmpleadoCompromisoBD objEvalEmpleadoCompromiso = new EvalEmpleadoCompromisoBD( Motor ))
				{
					var nRow = objEvalEmpleadoCompromiso.Borrar( decimal.Parse( sCodEvaluacion ), decimal.Parse( sCodEmpleado ),
					decimal.Parse( sSecuencia ), decimal.Parse( sCodCompromiso ) );
					// Borrar returns the number of affected rows. Anything other than exactly 1,
					// including 0 for a row already gone, is reported as a failure. The grid is
					// reloaded either way so it matches the database.
					if (nRow == 1)
					{
						lblMensajes.Text = "Borrado exitoso del compromiso " + sCodCompromiso;
					}
					else
					{
						lblMensajes.Text = "No se ha podido borrar el compromiso " + sCodCompromiso;
					}
					CargarDataGridUnidades();
				}

			}
			catch (Exception ex)
			{
				lblMensajes.Text = ex.Message;
			}
		}

		/// <summary>
		/// Evento que redirige a la edición del compromiso seleccionado en el data grid
		/// </summary>

		protected void dgEvaluacionEmpleadoElementoFlt_EditCommand( object source, DataGridCommandEventArgs e )
		{
			string sCodEvaluacion = e.Item.Cells[2].Text;
			string sCodEmpleado = e.Item.Cells[3].Text;
			string sSecuencia = e.Item.Cells[4].Text;
			string sCodCompromiso = e.Item.Cells[5].Text;
			// The current path and query are stored in Session["Navegar"] before the redirect. The
			// keys come from the clicked row, not from the text boxes.
			Session["Navegar"] = new Navegar( enumModoNavegar.INICIO, Request.Url.PathAndQuery.ToString() );
			Response.Redirect( "Default.aspx?IdControl=EvaluacionEmpleadoCompromisoAdministrativoUC&Modo=U&CodEvaluacion=" + sCodEvaluacion + "&CodEmpleado=" + sCodEmpleado + "&Secuencia=" + sSecuencia + "&dCodCompromiso=" + sCodCompromiso );
		}

		/// <summary>
		/// Evento que cambia informacion cunando se hace un enlace de datos del data grid
		/// </summary>

		protected void dgEvaluacionEmpleadoElementoFlt_ItemDataBound( object sender, DataGridItemEventArgs e )
		{
			// Only data rows contain cmdEliminar. Header, footer and pager items would make
			// FindControl return null.
			if (e.Item.ItemType == ListItemType.Item ||
					e.Item.ItemType == ListItemType.AlternatingItem)
			{

				HabilitarEliminar( (LinkButton) e.Item.Cells[2].FindControl( "cmdEliminar" ) );
			}

		}

		/// <summary>
		/// Deja habilitado el enlace de eliminar, con su confirmación, solo si la evaluación está en estado A y sin calificación
		/// </summary>
		private void HabilitarEliminar( LinkButton lnkEliminar )
		{
			// The link starts disabled and is enabled only when txtEstadoEval is "A" and the
			// evaluation rating is empty or zero. For example, state A with rating "0" enables it
			// and adds the confirm script, while state A with "85.5", or state H, leaves it
			// disabled. Non-numeric rating text makes decimal.Parse throw.
			lnkEliminar.Enabled = false;
			decimal dCalificacionEvaluacion = ( txtCalificacionEvaluacion.Text == "" ? 0 : decimal.Parse( txtCalificacionEvaluacion.Text ) );
			if (txtEstadoEval.Text == "A" && dCalificacionEvaluacion == 0)
			{
				lnkEliminar.Attributes.Add( "onclick", Scripts.ConfimarEliminarIl() );
				lnkEliminar.Enabled = true;
			}
		}

		/// <summary>
		/// Evento que carga la informacion del data grid con la informacion desde la base de datos
		/// </summary>

		private void CargarDataGridUnidades()
		{
			// btnNuevaUnidad starts disabled and only the rules below enable it. If any step
			// throws, the exception is written to the console and the button stays disabled.
			int sumaPorcentaje = 0;
			decimal Max = 0;
			decimal MaxPunt = 0;
			btnNuevaUnidad.Enabled = false;
			try
			{
				using (EvaluacionEmpleado2BD objEvalEmpleado = new EvaluacionEmpleado2BD( Motor ))
				{
					DateTime Fecha = DateTime.MinValue;

					Fecha = Convert.ToDateTime( objEvalEmpleado.ObtenerFechaEvaluacion( decimal.Parse( Page.Request.Params["CodEvaluacion"] ) ) );
					iAnoFecha = Fecha.Year;
				}
				using (EvalEmpleadoCompromisoBD objEvalEmpleadoElemento = new EvalEmpleadoCompromisoBD( Motor ))
				{
					dgEvaluacionEmpleadoElementoFlt.DataSource = objEvalEmpleadoElemento.SeleccionarFiltro3( decimal.Parse( txtCodEvaluacion.Text ),
					decimal.Parse( txtCodEmpleado.Text.ToString() ), decimal.Parse( txtSecuencia.Text.ToString() ) );
					dgEvaluacionEmpleadoElementoFlt.DataBind();
					// Before 2017, the percentages in cell 11 are summed, and the button is
					// enabled when the sum is under 100 and is either under Max or Max is 0. For
					// example, rows of 40 and 30 give 70: with Max 80 the button is enabled, with
					// Max 60 it stays disabled, and with Max 0 it is enabled. A sum of 100 or more
					// leaves it disabled. From 2017 on it is always enabled here.
					if (iAnoFecha < 2017)
					{
						foreach (DataGridItem Row in dgEvaluacionEmpleadoElementoFlt.Items)
						{
							// Convert.ToInt32 throws on a blank or fractional cell. That ends the
							// loop and sends control to the catch.
							int Porcentaje = Convert.ToInt32( Row.Cells[11].Text );
							sumaPorcentaje = sumaPorcentaje + Porcentaje;
						}

						if (sumaPorcentaje < 100)
						{
							using (EvalEmpleadoCompromisoBD objEvalEmpleadoCompromiso = new EvalEmpleadoCompromisoBD( Motor ))
							{
								Max = objEvalEmpleadoCompromiso.Get_MaximaCalificacionSecuencia( decimal.Parse( Page.Request.Params["CodEvaluacion"] ), decimal.Parse( Page.Request.Params["CodEmpleado"] ) );
								MaxPunt = objEvalEmpleadoCompromiso.Get_MaximaPuntajeSecuencia( decimal.Parse( Page.Request.Params["CodEvaluacion"] ), decimal.Parse( Page.Request.Params["CodEmpleado"] ), decimal.Parse( Page.Request.Params["Secuencia"] ) );
							}
							if (sumaPorcentaje < Max)
							{
								btnNuevaUnidad.Enabled = true;
							}
							if (Max == 0)
							{
								btnNuevaUnidad.Enabled = true;
							}
						}

					}
					else
						btnNuevaUnidad.Enabled = true;
				}

			}
			catch (Exception ex)
			{
				Console.WriteLine( ex.ToString() );
			}

		}


		/// <summary>
		/// Evento que redirige a la página de seguimiento cuando da clic en nuevo seguimiento
		/// </summary>

		protected void btnNuevoSeguimiento_Click( object sender, EventArgs e )
		{
			// Opens the seguimiento form in insert mode with the current keys and evaluation
			// state, and records no return URL.
			Session["Navegar"] = new Navegar( enumModoNavegar.FIN );
			Response.Redirect( "Default.aspx?IdControl=EvaluacionEmpleadoSeguimientoUC&Modo=I&CodEmpleado=" + txtCodEmpleado.Text + "&CodEvaluacion=" + txtCodEvaluacion.Text + "&Secuencia=" + txtSecuencia.Text + "&Estado=" + txtEstadoEval.Text );
		}

		/// <summary>
		/// Evento que borro informacion de un data grid 
		/// </summary>

		protected void dgEvalEmpleadoSeguimientoFlt_DeleteCommand( object source, DataGridCommandEventArgs e )
		{
			// Seguimiento rows are keyed by evaluation, employee, sequence, the date in cell 5
			// (parsed by Fecha.ParseFecha) and the tipo in cell 6. The grid is reloaded only when
			// the delete does not throw.
			string sCodEvaluacion = e.Item.Cells[2].Text;
			string sCodEmpleado = e.Item.Cells[3].Text;
			string sSecuencia = e.Item.Cells[4].Text;
			string sFecha = e.Item.Cells[5].Text;
			string sTipo = e.Item.Cells[6].Text;

			try
			{
				using (EvalEmpleadoSeguimientoBD objEvalEmpleadoSeguimiento = new EvalEmpleadoSeguimientoBD( Motor ))
				{
					objEvalEmpleadoSeguimiento.Borrar( decimal.Parse( sCodEvaluacion ), decimal.Parse( sCodEmpleado),
					decimal.Parse( sSecuencia ), Fecha.ParseFecha( sFecha ), sTipo );
				}
				CargarDataGridSeguimiento();
			}
			catch (Exception ex)
			{
				lblMensajes.Text = ex.Message;
			}
		}

		/// <summary>
		/// Evento que redirige a la edición del seguimiento seleccionado en el data grid
		/// </summary>

		protected void dgEvalEmpleadoSeguimientoFlt_EditCommand( object source, DataGridCommandEventArgs e )
		{
			string sCodEvaluacion = e.Item.Cells[2].Text;
			string sCodEmpleado = e.Item.Cells[3].Text;
			string sSecuencia = e.Item.Cells[4].Text;
			string sFecha = e.Item.Cells[5].Text;
			string sTipo = e.Item.Cells[6].Text;
			Session["Navegar"] = new Navegar( enumModoNavegar.INICIO, Request.Url.PathAndQuery.ToString() );
			// The edit URL carries all five row keys plus the evaluation state as Estado.
			Response.Redirect( "Default.aspx?IdControl=EvaluacionEmpleadoSeguimientoUC&Modo=U&CodEvaluacion=" + sCodEvaluacion
			+ "&CodEmpleado=" + sCodEmpleado + "&Secuencia=" + sSecuencia + "&Fecha=" + sFecha + "&Tipo=" + sTipo + "&Estado=" + txtEstadoEval.Text );
		}

		protected void dgEvalEmpleadoSeguimientoFlt_ItemDataBound( object sender, DataGridItemEventArgs e )
		{
			if (e.Item.ItemType == ListItemType.Item ||
					e.Item.ItemType == ListItemType.AlternatingItem)
			{

				// Uses the same rule as the compromiso grid: the link is live only for state A
				// with no rating.
				HabilitarEliminar( (LinkButton) e.Item.Cells[2].FindControl( "cmdEliminarSeguimiento" ) );
			}
		}

		private void CargarDataGridSeguimiento()
		{
			// CargarFiltro must run before DataSourceFiltro is read. There is no catch here, so a
			// parse or data error reaches the caller.
			using (EvalEmpleadoSeguimientoBD objEvalEmpleadoSeguimiento = new EvalEmpleadoSeguimientoBD( Motor ))
			{
				objEvalEmpleadoSeguimiento.CargarFiltro( decimal.Parse( txtCodEvaluacion.Text), decimal.Parse( txtCodEmpleado.Text ),	decimal.Parse( txtSecuencia.Text ));
				dgEvalEmpleadoSeguimientoFlt.DataSource = objEvalEmpleadoSeguimiento.DataSourceFiltro;
				dgEvalEmpleadoSeguimientoFlt.DataBind();
			}
		}

		private void validaEstado()
		{
			// Re-enables Aceptar, Calcular, Nueva Unidad and Nuevo Seguimiento and clears
			// lblMensajes before deciding. A failed state lookup is shown as a message and leaves
			// txtEstadoEval as it was.
			btnAceptar.Enabled = true;
			btnCalcular.Enabled = true;
			lblMensajes.Text = "";
			btnNuevaUnidad.Enabled = true;
			btnNuevoSeguimiento.Enabled = true;
			try
			{
				using (EvaluacionBD objEvaluacion = new EvaluacionBD( Motor ))
				{
					if (txtCodEvaluacion.Text != "" & Validar.EsNumero( txtCodEvaluacion.Text ))
					{
						txtEstadoEval.Text = objEvaluacion.ObtieneEstadoEvaluacion( decimal.Parse( txtCodEvaluacion.Text ) );
					}
				}
			}
			catch (Exception ex)
			{
				lblMensajes.Text = ex.Message;
			}
			// State H is treated as closed: saving and calculating are disabled in both modes. In
			// mode U, adding units and seguimientos is disabled too, and the message is worded for
			// editing rather than for adding employees.
			if (txtEstadoEval.Text == "H")
			{
				lblMensajes.Text = "La Evaluación seleccionada ya esta cerrada y no se le puede adicionar Empleados.";
				btnAceptar.Enabled = false;
				btnCalcular.Enabled = false;
				if (sModo == "U")
				{
					lblMensajes.Text = "La Evaluación seleccionada ya esta cerrada y no puede ser modificada.";
					btnNuevaUnidad.Enabled = false;
					btnNuevoSeguimiento.Enabled = false;
				}
			}
		}


		/// <summary>
		/// Mètodo para cargar los combobox con los motivos de las evaluaciones
		/// </summary>
		/// <param name="CodEvaluacion"></param>
		public void FillMotivosEvaluacion( int CodEvaluacion )
		{
			try
			{
				string Estado = "";
				string Motivos = "";

				if (Page.Request.Params["Modo"].ToString().ToUpper() == "I")
				{
					Estado = "N";
				}
				else if (Page.Request.Params["Modo"].ToString().ToUpper() == "U")
				{
					Estado = ddlTipo.SelectedItem.Value.ToString();
				}

				EvaluacionDesempeno objEvalDesemp = new EvaluacionDesempeno( Motor );
				// int.Parse requires Get_TipoEvaluacionTED to return an integer string. The motive
				// string built from it filters the rows that EvaluacionMotivoTipoLsSel loads into
				// ddlCodEvaluacionMotivo.
				string Tipo = objEvalDesemp.Get_TipoEvaluacionTED( CodEvaluacion );
				Motivos = objEvalDesemp.Get_MotivosEvaluacion( int.Parse( Tipo ), Estado, "" );

				EvaluacionMotivoTipoLsSel lsMotivo = new EvaluacionMotivoTipoLsSel( Motor, false, Motivos, "" );
				lsMotivo.CargarDatos();

				ddlCodEvaluacionMotivo.DataSource = lsMotivo.DataSource;
				ddlCodEvaluacionMotivo.DataTextField = lsMotivo.DataTextField;
				ddlCodEvaluacionMotivo.DataValueField = lsMotivo.DataValueField;
				ddlCodEvaluacionMotivo.DataBind();

			}
			catch (Exception ex)
			{
				Console.WriteLine( ex.ToString() );
			}
		}

		private void CargarDataGridRecurso()
		{
			// Reloads the recurso grid for the current keys. Unlike the seguimiento loader, a
			// failure here is shown in lblMensajes instead of propagating.
			using (EvalEmpleadoRecursoBD objEvaluacionRecurso = new EvalEmpleadoRecursoBD( Motor ))
			{
				try
				{
					objEvaluacionRecurso.CargarFiltro( decimal.Parse( txtCodEvaluacion.Text), decimal.Parse( txtCodEmpleado.Text ), decimal.Parse( txtSecuencia.Text ));
					dgEvalEmpleadoRecursoFlt.DataSource = objEvaluacionRecurso.DataSourceFiltro;
					dgEvalEmpleadoRecursoFlt.DataBind();
				}
				catch (Exception ex)
				{
					lblMensajes.Text = ex.Message;
				}

			}
		}

		protected void dgEvalEmpleadoRecursoFlt_DeleteCommand( object source, DataGridCommandEventArgs e )
		{
			// Recurso rows are keyed by evaluation, employee, sequence and the cell-5 text. That
			// text is passed to Borrar as a string, not parsed as a date.
			string sCodEvaluacion = e.Item.Cells[2].Text;
			string sCodEmpleado = e.Item.Cells[3].Text;
			string sSecuencia = e.Item.Cells[4].Text;
			string sFecha = e.Item.Cells[5].Text;

			try
			{
				using (EvalEmpleadoRecursoBD objEvalEmpleadoRecurso = new EvalEmpleadoRecursoBD( Motor ))
				{
					objEvalEmpleadoRecurso.Borrar( decimal.Parse( sCodEvaluacion ), decimal.Parse( sCodEmpleado ),
					decimal.Parse( sSecuencia ), sFecha.ToString() );
				}
				CargarDataGridRecurso();
			}
			catch (Exception ex)
			{
				lblMensajes.Text = ex.Message;
			}
		}

		protected void dgEvalEmpleadoRecursoFlt_EditCommand( object source, DataGridCommandEventArgs e )
		{
			string sCodEvaluacion = e.Item.Cells[2].Text;
			string sCodEmpleado = e.Item.Cells[3].Text;
			string sSecuencia = e.Item.Cells[4].Text;
			string sFecha = e.Item.Cells[5].Text;
			Session["Navegar"] = new Navegar( enumModoNavegar.INICIO, Request.Url.PathAndQuery.ToString() );
			// The cell-5 value is sent to the recurso form in the Tipo parameter, together with
			// the keys and the evaluation state.
			Response.Redirect( "Default.aspx?IdControl=EvaluacionEmpleadoRecursoUC&Modo=U&CodEvaluacion=" + sCodEvaluacion
			+ "&CodEmpleado=" + sCodEmpleado + "&Secuencia=" + sSecuencia + "&Tipo=" + sFecha + "&Estado=" + txtEstadoEval.Text );
		}

		protected void dgEvalEmpleadoRecursoFlt_ItemDataBound( object sender, DataGridItemEventArgs e )
		{
			if (e.Item.ItemType == ListItemType.Item ||
					e.Item.ItemType == ListItemType.AlternatingItem)
			{

				HabilitarEliminar( (LinkButton) e.Item.Cells[2].FindControl( "cmdEliminarRecurso" ) );
			}
		}

		protected void btnNuevoRecurso_Click( object sender, EventArgs e )
		{
			// Unlike the other "new" buttons, this stores the current URL with INICIO before
			// opening the recurso form in insert mode.
			Session["Navegar"] = new Navegar( enumModoNavegar.INICIO, Request.Url.PathAndQuery.ToString() );
			Response.Redirect( "Default.aspx?IdControl=EvaluacionEmpleadoRecursoUC&Modo=I&CodEmpleado=" + txtCodEmpleado.Text + "&CodEvaluacion=" + txtCodEvaluacion.Text + "&Secuencia=" + txtSecuencia.Text + "&Estado=" + txtEstadoEval.Text );
		}

		protected void btnCalcular_Click( object sender, EventArgs e )
		{
			try
			{
				// Requires all three keys. It then refuses to rate while
				// ValCalificaEvaluaAnteriores reports earlier unrated evaluations relative to
				// txtFechaIni, or while the evidence count is below the compromiso count.
				decimal dCalificacionEvaluacion = 0;
				if (txtCodEvaluacion.Text != "")
				{
					if (txtCodEmpleado.Text != "")
					{
						if (txtSecuencia.Text != "")
						{
							int numEvaluacion = 0;

							using (EvalEmpleadoCompromisoBD objEvalEmpComp = new EvalEmpleadoCompromisoBD( Motor ))
							{
								numEvaluacion = objEvalEmpComp.ValCalificaEvaluaAnteriores( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), txtFechaIni.Text );
							}
							if (numEvaluacion == 0)
							{
								int numCompromisos;
								int numEvidencia;
								using (EvalEmpleadoCompromisoBD objEvalEmpleadoCompromiso = new EvalEmpleadoCompromisoBD( Motor ))
								{
									numCompromisos = objEvalEmpleadoCompromiso.GetNumerodeCompromisos( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), decimal.Parse( txtSecuencia.Text ) );
								}

								using (EvalEmpleadoCompromisoBD objEvalEmpleadoCompromiso = new EvalEmpleadoCompromisoBD( Motor ))
								{
									numEvidencia = objEvalEmpleadoCompromiso.GetNumeroEvidenciasXCompromiso( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), decimal.Parse( txtSecuencia.Text ) );
								}

								if (numEvidencia >= numCompromisos)
								{
									using (EvalEmpleadoCompromisoBD objEvalEmpleadoCompromiso = new EvalEmpleadoCompromisoBD( Motor ))
									{
										// Get_PromedioCalificacion also takes the days and the
										// area score, so txtDias and txtCalificacionControlInterno
										// must hold numbers. Blank text makes decimal.Parse throw,
										// and the general catch shows the message.
										dCalificacionEvaluacion = objEvalEmpleadoCompromiso.Get_PromedioCalificacion(
										Decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), decimal.Parse( txtSecuencia.Text ),
										decimal.Parse( txtDias.Text ), decimal.Parse( txtCalificacionControlInterno.Text ) );
									}

									txtCalificacionEvaluacion.Enabled = true;
									txtCalificacionEvaluacion.Text = dCalificacionEvaluacion.ToString();
									txtCalificacionEvaluacion.Enabled = false;
									// The result is truncated as text to five characters, not
									// rounded. For example, 87.6549 shows as "87.65" and 100.25 as
									// "100.2".
									if (txtCalificacionEvaluacion.Text.Length > 5)
									{
										txtCalificacionEvaluacion.Text = txtCalificacionEvaluacion.Text.Substring( 0, 5 );
									}
								}
								else
								{
									lblMensajes.Text = "Existen compromisos que no tienen asignado evidencias";
								}
							}
							else
							{
								lblMensajes.Text = "No es posible calificar la evaluación, por que existen evaluaciones anteriores del empleado sin calificación";
							}
						}
						else
						{
							lblMensajes.Text = "La secuencia es requerida";
						}
					}
					else
					{
						lblMensajes.Text = "El código del empleado es requerido";
					}
				}
				else
				{
					lblMensajes.Text = "El código de la evaluación es requerida";
				}
			}
			catch (ApplicationException ex)
			{
				lblMensajes.Text = ex.Message;
			}
			catch (Exception ex)
			{

				System.Diagnostics.Debug.WriteLine( ex.ToString() );
				lblMensajes.Text = ex.Message;
			}
		}

		/// <summary>
		/// Checks the start date first, then the end date only if more than one character was
		/// typed, and lets ValidacionFechas fill txtDias. With an empty end date, txtDias is left
		/// untouched and no message is shown.
		/// </summary>
		public void DiasEvaluacion()
		{
			try
			{
				if (Validar.EsFecha( txtFechaIni.Text ))
				{
					lblMensajes.Text = "";
					if (txtFechaFin.Text.Length > 1)
					{
						if (Validar.EsFecha( txtFechaFin.Text ))
						{
							ValidacionFechas( Convert.ToDateTime( txtFechaIni.Text ), Convert.ToDateTime( txtFechaFin.Text ) );
						}
						else
						{
							lblMensajes.Text = "Fecha final inválida";
						}
					}
				}
				else
				{
					lblMensajes.Text = "Fecha Inicial inválida";
				}

			}
			catch (Exception ex)
			{
				Console.WriteLine( ex.ToString() );
			}
		}


		protected void txtFechaIni_TextChanged( object sender, EventArgs e )
		{
			if (Validar.EsFecha( txtFechaIni.Text ))
			{
				lblMensajes.Text = "";
				using (EvaluacionEmpleado2BD objEvalEmpleado = new EvaluacionEmpleado2BD( Motor ))
				{
					DateTime Fecha = DateTime.MinValue;

					Fecha = Convert.ToDateTime( objEvalEmpleado.ObtenerFechaEvaluacion( decimal.Parse( Page.Request.Params["CodEvaluacion"] ) ) );
					iAnoFecha = Fecha.Year;
				}
				if (iAnoFecha >= 2017)
				{
					using (EvalEmpleadoMejoramientoBD objMeje = new EvalEmpleadoMejoramientoBD( Motor ))
					{
						decimal Codmotivo = objMeje.Get_CodEvaluacionMotivo( decimal.Parse( Page.Request.Params["CodEvaluacion"] ), decimal.Parse( Page.Request.Params["CodEmpleado"] ), decimal.Parse( Page.Request.Params["Secuencia"] ) );
						if (Codmotivo == 1)
						{
							// For 2017-on evaluations with motive 1, a new start date sets the end
							// date to Fecha.SumaDias30 of the start with 180, and the cut-off date
							// to Fecha.SumaDias30 with 195.
							DateTime _fecha = Convert.ToDateTime( txtFechaIni.Text );
							DateTime _fechaFin = Fecha.SumaDias30( _fecha, 180 );
							DateTime _fechaCorte = Fecha.SumaDias30( _fecha, 195 );
							txtFechaFin.Text = _fechaFin.ToShortDateString();
							txtFechaCorte.Text = _fechaCorte.ToShortDateString();
							lblMensajes.Text = "";
						}
					}
				}
				if (txtFechaFin.Text.Length > 1)
				{
					if (Validar.EsFecha( txtFechaFin.Text ))
					{
						using (EvalEmpleadoMejoramientoBD objMeje = new EvalEmpleadoMejoramientoBD( Motor ))
						{
							decimal Codmotivo = objMeje.Get_CodEvaluacionMotivo( decimal.Parse( Page.Request.Params["CodEvaluacion"] ), decimal.Parse( Page.Request.Params["CodEmpleado"] ), decimal.Parse( Page.Request.Params["Secuencia"] ) );
							// With motive 1, ValidacionFechas is skipped in any evaluation year,
							// so txtDias is not recalculated here. Other motives check the 30-day
							// minimum and refresh txtDias.
							if (Codmotivo != 1)
								ValidacionFechas( Convert.ToDateTime( txtFechaIni.Text ), Convert.ToDateTime( txtFechaFin.Text ) );
						}
					}
					else
					{
						lblMensajes.Text = "Fecha final inválida";
					}
				}
			}
			else
			{
				lblMensajes.Text = "Fecha Inicial inválida";
			}
		}




		public bool ValidacionFechas( DateTime FechaIni, DateTime FechaFin )
		{
			// Counts the days with Fecha.DiferenciaDias. Fewer than 30 shows the warning, leaves
			// txtDias unchanged and returns false; otherwise lblMensajes is cleared, the count is
			// written to txtDias and the method returns true. For example, 29 is rejected and 30
			// accepted. btnAceptar_Click saves only on true.
			bool bRetorno = false;
			EvaluacionDesempeno objValidacion = new EvaluacionDesempeno( Motor );

			int NumeroDias = Fecha.DiferenciaDias( FechaIni, FechaFin);

			if (NumeroDias < 30)
			{
				lblMensajes.Text = "Verifique las fecha Incial y Final. Recuerde que el período de evaluación no puede ser inferior a 30 días";
				bRetorno = false;
			}
			else
			{
				lblMensajes.Text = "";
				txtDias.Text = NumeroDias.ToString();
				bRetorno = true;
			}
			return bRetorno;
		}

		protected void txtFechaFin_TextChanged( object sender, EventArgs e )
		{
			// Mirrors the start-date handler without the motive-1 rule: any valid date pair goes
			// through ValidacionFechas.
			if (Validar.EsFecha( txtFechaFin.Text ))
			{
				lblMensajes.Text = "";
				if (txtFechaIni.Text.Length > 1)
				{
					if (Validar.EsFecha( txtFechaIni.Text ))
					{
						ValidacionFechas( Convert.ToDateTime( txtFechaIni.Text ), Convert.ToDateTime( txtFechaFin.Text ) );
					}
					else
					{
						lblMensajes.Text = "Fecha Inicial inválida";
					}
				}
			}
			else
			{
				lblMensajes.Text = "Fecha Final Inválida";
			}

		}


		/// <summary>
		/// Loads the single row for dCodEvaluacion, dCodEmpleado and dCodigo. Zero or several rows
		/// show the count and leave the form unfilled. An exception from any lookup stops the load
		/// at that point and is shown in lblMensajes.
		/// </summary>
		private void CargarDatos()
		{
			decimal Max = 0;

			try
			{
				using (EvaluacionEmpleado2BD objEvalEmpleado = new EvaluacionEmpleado2BD( Motor ))
				{
					objEvalEmpleado.Seleccionar( dCodEvaluacion, dCodEmpleado, dCodigo );
					EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDDataTable dt = (EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDDataTable) objEvalEmpleado.DataSource;
					if (dt.Rows.Count == 1)
					{
						EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDRow Row = (EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDRow) dt.Rows[0];

						// ddlTipo is selected before FillMotivosEvaluacion because, in mode U, the
						// motive list is built from its value. An unmatched value gives IndexOf
						// -1, which clears the selection.
						ddlTipo.SelectedIndex = ddlTipo.Items.IndexOf( ddlTipo.Items.FindByValue( Row.Tipo.ToString() ) );

						txtCodEvaluacion.Text = dCodEvaluacion.ToString();

						FillMotivosEvaluacion( int.Parse( txtCodEvaluacion.Text ) );

						txtEvaluacion.Text = bsBuscarDescripcionEvaluacion.Valor( txtCodEvaluacion.Text );
						// validaEstado runs again now that txtCodEvaluacion holds the code, so
						// txtEstadoEval gets the evaluation state that the grids and buttons read.
						validaEstado();

						txtFechaCorte.Text = Row.FechaCorte.ToShortDateString();
						txtVinculacionDet.Text = Row.VinculacionDet.ToString();
						txtNumVinculacion.Text = Row.NumVinculacion.ToString();
						txtCodEmpleado.Text = dCodEmpleado.ToString();
						txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor( txtCodEmpleado.Text );
						txtCodEmpleado.Enabled = false;
						txtSecuencia.Text = dCodigo.ToString();
						txtCodCargoEmpresa.Text = Row.CodCargoEmpresaEval.ToString();
						txtCargoEmpresa.Text = objEvalEmpleado.ObtieneCargoEmpresa( txtCodCargoEmpresa.Text );
						// The motive can be selected only after FillMotivosEvaluacion has bound
						// the list. A stored motive missing from the list leaves nothing selected.
						ddlCodEvaluacionMotivo.SelectedIndex = ddlCodEvaluacionMotivo.Items.IndexOf( ddlCodEvaluacionMotivo.Items.FindByValue( Row.CodEvaluacionMotivo.ToString() ) );
						txtCodCiudad.Text = Row.CodCiudad.ToString();
						// Configurar points the shared BuscarDescripcion helper at the city table
						// before Valor is called. txtCodCiudad_TextChanged does the same on every
						// change.
						bsBuscarDescripcion.Configurar( "Ciudad_TH", "CodCiudad", "Ciudad", "" );
						txtCiudad.Text = bsBuscarDescripcion.Valor( txtCodCiudad.Text );
						txtCodJefeInmediato.Text = Row.CodEmpleadoJefeInmediato.ToString();
						txtJefeInmediato.Text = bsBuscarDescripcionEmpleado.Valor( txtCodJefeInmediato.Text );
						txtEmpleoJefeInmediato.Text = Row.EmpleoJefeInmediato.ToString();
						txtAreaJefeInmediato.Text = Row.AreaJefeInmediato.ToString();
						sFecha = Convert.ToDateTime( objEvalEmpleado.ObtenerFechaEvaluacion( decimal.Parse( txtCodEvaluacion.Text ) ) );
						iAnoFecha = sFecha.Year;
						// Evaluations dated 2011 through 2016 hide the area score and set it to
						// "0". Other years show it only for the CodOtraUnidad and
						// CodOtroComportamental motives. In both cases the stored
						// CalificacionControlInterno written further down replaces the text.
						if (iAnoFecha >= 2011 && iAnoFecha < 2017)
						{
							pnlCalificacionControlInterno.Visible = false;
							txtCalificacionControlInterno.Text = "0";
							txtCalificacionControlInterno.Visible = false;
							lblCalificacion.Visible = false;
						}
						else
						{
							decimal CodMotivo = objEvalEmpleado.ObtenerCodEvaluacionMotivo( decimal.Parse( Page.Request.Params["CodEvaluacion"] ), decimal.Parse( Page.Request.Params["CodEmpleado"] ), decimal.Parse( Page.Request.Params["Secuencia"] ) );
							decimal CodigoOtraUnidad = decimal.Parse( Motor.LeerConfiguracion( 6088, "0" ) );
							decimal CodigoOtroComportamental = decimal.Parse( Motor.LeerConfiguracion( 6115, "0" ) );

							if (CodMotivo == CodigoOtraUnidad || CodMotivo == CodigoOtroComportamental)
							{
								pnlCalificacionControlInterno.Visible = true;
								txtCalificacionControlInterno.Text = "";
								txtCalificacionControlInterno.Visible = true;
								lblCalificacion.Visible = true;
							}

						}
						// The evaluador data is optional. Null columns are skipped, and their
						// boxes keep their previous text.
						if (!Row.IsCodEmpleadoEvaluadorNull())
						{
							txtCodEvaluador.Text = Row.CodEmpleadoEvaluador.ToString();
							txtEvaluador.Text = bsBuscarDescripcionEmpleado.Valor( txtCodEvaluador.Text );
							if (!Row.IsEmpleoEvaluadorNull())
								txtEmpleoEvaluador.Text = Row.EmpleoEvaluador.ToString();
							if (!Row.IsAreaEvaluadorNull())
								txtAreaEvaluador.Text = Row.AreaEvaluador.ToString();
						}
						txtDias.Text = Row.Dias.ToString();
						txtFechaIni.Text = Row.FechaIni.ToShortDateString();
						txtFechaFin.Text = Row.FechaFin.ToShortDateString();

						if (!Row.IsFechaFirmaNull())
							txtFechaFirma.Text = Row.FechaFirma.ToShortDateString();
						if (!Row.IsFechaCompromisosNull())
							txtFechaCompromisos.Text = Row.FechaCompromisos.ToShortDateString();
						if (!Row.IsFechaNotificacionNull())
							txtFechaNotificacion.Text = Row.FechaNotificacion.ToShortDateString();

						txtCalificacionControlInterno.Text = Row.CalificacionControlInterno.ToString();
						txtCalificacionEvaluacion.Text = Row.CalificacionEvaluacion.ToString();
						txtCalificacionFinal.Text = Row.CalificacionFinal.ToString();

						using (EvalEmpleadoCompromisoBD objFinal = new EvalEmpleadoCompromisoBD( Motor ))
						{
							Max = objFinal.Get_MaximaCalificacionEvaluacion( decimal.Parse( Page.Request.Params["CodEvaluacion"] ), decimal.Parse( Page.Request.Params["CodEmpleado"] ) );
						}

						ddlEstado.SelectedIndex = ddlEstado.Items.IndexOf( ddlEstado.Items.FindByValue( Row.Estado.ToString() ) );

						CargarDataGridUnidades();

						// Because && binds tighter than ||, the button is disabled when the record
						// state is neither V nor P, or when the evaluation state is H. For
						// example, record P with evaluation A keeps whatever
						// CargarDataGridUnidades decided, while record C disables it.
						if (Row.Estado.ToString() != "V" && Row.Estado.ToString() != "P" || txtEstadoEval.Text == "H")
						{
							btnNuevaUnidad.Enabled = false;
						}
						CargarDataGridSeguimiento();
						CargarDataGridRecurso();
						// Only pre-2017 evaluations show the Calcular panel. Later ones are rated
						// through btnCalificar.
						if (iAnoFecha < 2017)
						{
							btnCalcular.Visible = true;
							pnlCalcular.Visible = true;
						}

						dgEvaluacionEmpleadoElementoFlt.Visible = true;
						lblUnidades.Visible = true;
						btnNuevaUnidad.Visible = true;

						dgEvalEmpleadoSeguimientoFlt.Visible = true;
						lblSeguimiento.Visible = true;
						btnNuevoSeguimiento.Visible = true;

						dgEvalEmpleadoRecursoFlt.Visible = true;
						lblRecurso.Visible = true;
						btnNuevoRecurso.Visible = true;

						// Once a record is loaded, the evaluation and employee fields are locked,
						// while the motive stays selectable.
						ddlCodEvaluacionMotivo.Enabled = true;
						txtCodEvaluacion.Enabled = false;
						txtEvaluacion.Enabled = false;
						btnCodEvaluacion.Enabled = false;
						txtEmpleado.Enabled = false;

					}
					else
					{
						// Zero rows or several rows for the keys both end here with the row count,
						// and the form stays empty.
						lblMensajes.Text = "No se puede editar. Registros leídos=" + dt.Rows.Count.ToString();
					}
				}
			}
			catch (Exception ex)
			{
				lblMensajes.Text = ex.Message;
			}
		}

		/// <summary>
		/// Evento que valida los campos del formulario y guarda la evaluación
		/// </summary>

		protected void btnAceptar_Click( object sender, EventArgs e )
		{
			string sMensaje = "";
			string sFechaNotificacion = " ";
			string sCalificacionControlInterno = " ";

			// The field checks run in this order, and only the first failing message is kept, so
			// the user sees one problem at a time. The final check accepts an area score from 0 to
			// 10 inclusive; earlier checks have already ensured it is numeric.
			if (txtCodEvaluacion.Text == "")
				sMensaje = "Debe escoger una Evaluación";
			else if (txtCodEmpleado.Text == "" || !( Validar.EsNumero( txtCodEmpleado.Text ) ))
				sMensaje = "El Código del Empleado no es válido";
			else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "")
				sMensaje = "El Empleado no esta registrado";
			else if (!Validar.EsFecha( txtFechaCorte.Text ))
				sMensaje = "La Fecha de Corte no es válida";
			else if (ddlCodEvaluacionMotivo.Items.Count == 0)
				sMensaje = "Debe escoger un Motivo de Evaluacion";
			else if (txtCodCiudad.Text == "" || !( Validar.EsNumero( txtCodCiudad.Text ) ))
				sMensaje = "El Código de la Ciudad no es válido";
			else if (txtCodCiudad.Text != "" && txtCiudad.Text == "")
				sMensaje = "La Ciudad no esta registrada";
			else if (txtCodJefeInmediato.Text == "" || !( Validar.EsNumero( txtCodJefeInmediato.Text ) ))
				sMensaje = "El Código del Jefe Inmediato no es válido";
			else if (txtCodJefeInmediato.Text != "" && txtJefeInmediato.Text == "")
				sMensaje = "El Jefe Inmediato no esta registrado";
			else if (txtEmpleoJefeInmediato.Text == "")
				sMensaje = "El Empleo del Jefe Inmediato es requerido";
			else if (txtAreaJefeInmediato.Text == "")
				sMensaje = "El Área del Jefe Inmediato es requerido";
			else if (txtCodEvaluador.Text != "" && txtEvaluador.Text == "")
				sMensaje = "El Miembro de Comisión Evaluadora no esta registrado";
			else if (!Validar.EsNumero( txtDias.Text ))
				sMensaje = "El Número de Días evaluados es Requerido";
			else if (txtFechaIni.Text == "" || !Validar.EsFecha( txtFechaIni.Text ))
				sMensaje = "La Fecha Inicial no es válida";
			else if (txtFechaFin.Text == "" || !Validar.EsFecha( txtFechaFin.Text ))
				sMensaje = "La Fecha Final no es válida";
			else if (!( Validar.EsNumero( txtCalificacionControlInterno.Text ) ))
				sMensaje = "El valor de Calificación de Control Interno es Requerido";
			else if (txtCodCargoEmpresa.Text == "")
				sMensaje = "El Empleado no tiene un Cargo asociado con la Vinculación";
			else if (!Validar.EsFecha( txtFechaIni.Text ) | !Validar.EsFecha( txtFechaFin.Text ))
				sMensaje = "Verifique las fechas de inicio y fin";
			else if (decimal.Parse( txtCalificacionControlInterno.Text ) < 0 || decimal.Parse( txtCalificacionControlInterno.Text ) > 10)
				sMensaje = "Calificación permitida de 1 a 10 ";

			if (sMensaje == "")
			{
				// Nothing is saved unless the period is at least 30 days. ValidacionFechas also
				// refreshes txtDias, so the days saved below match the dates.
				if (ValidacionFechas( DateTime.Parse( txtFechaIni.Text ), DateTime.Parse( txtFechaFin.Text ) ))
				{
					decimal nCalificacionEvaluacion = 0;
					decimal nCalificacionFinal = 0;
					// Optional dates, evaluator data and text fields default to DBNull.Value, so
					// the data layer receives nulls when they are not supplied. The two ratings
					// default to 0 when their boxes are not numeric.
					object dFechaFirma = DBNull.Value;
					object dFechaCompromisos = DBNull.Value;
					object dFechaNotificacion = DBNull.Value;
					object nCodEmpleadoEvaluador = DBNull.Value;
					object sEmpleoEvaluador = DBNull.Value;
					object sAreaEvaluador = DBNull.Value;
					object sPlanMejoramiento = DBNull.Value;
					object sObservaciones = DBNull.Value;
					object sValoracion = DBNull.Value;
					try
					{
						using (EvaluacionEmpleado2BD objEvalEmpleado = new EvaluacionEmpleado2BD( Motor ))
						{
							if (Validar.EsNumero( txtCalificacionEvaluacion.Text ))
								nCalificacionEvaluacion = decimal.Parse( txtCalificacionEvaluacion.Text );
							if (Validar.EsNumero( txtCalificacionFinal.Text ))
								nCalificacionFinal = decimal.Parse( txtCalificacionFinal.Text );
							if (Validar.EsFecha( txtFechaFirma.Text ))
								dFechaFirma = Fecha.ParseFecha( txtFechaFirma.Text );
							if (txtCodEvaluador.Text != "")
							{
								nCodEmpleadoEvaluador = decimal.Parse( txtCodEvaluador.Text );
								sEmpleoEvaluador = txtEmpleoEvaluador.Text;
								sAreaEvaluador = txtAreaEvaluador.Text;
							}
							if (Validar.EsFecha( txtFechaCompromisos.Text ))
								dFechaCompromisos = Fecha.ParseFecha( txtFechaCompromisos.Text );
							if (Validar.EsFecha( txtFechaNotificacion.Text ))
								dFechaNotificacion = Fecha.ParseFecha( txtFechaNotificacion.Text );
							// For motive 1, the start date must not be earlier than the
							// evaluation's start date from bsBuscarFechaIniEvaluacion. The
							// ApplicationException is caught below and its message is shown.
							if (decimal.Parse( ddlCodEvaluacionMotivo.SelectedValue.ToString() ) == 1)
							{
								// hacer esta validación únicamente cuando la evaluación es Ordinaria
								var FechaFinEval1 = Convert.ToDateTime( bsBuscarFechaIniEvaluacion.Valor( txtCodEvaluacion.Text ) ).ToShortDateString();
								if (Fecha.ParseFecha( txtFechaIni.Text ) < Fecha.ParseFecha( FechaFinEval1 ))
									throw new ApplicationException( "La Fecha de Inicio debe ser mayor o igual a " + FechaFinEval1 );

							}

							// In mode I, a record is inserted only when
							// GetNumeroEvaluacionesInsertadas finds none for this evaluation and
							// employee and EvaluacionExtraordinaria allows it. The new sequence
							// comes from SiguienteSecuencia immediately before Insertar.
							if (sModo == "I")
							{
								int Numero;
								Numero = objEvalEmpleado.GetNumeroEvaluacionesInsertadas( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ) );

								if (Numero == 0)
								{
									if (EvaluacionExtraordinaria())
									{
										dCodigo = objEvalEmpleado.SiguienteSecuencia( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ) );
										objEvalEmpleado.Insertar( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), dCodigo, ddlTipo.SelectedItem.Value.ToString(), decimal.Parse( txtVinculacionDet.Text ),
										decimal.Parse( txtNumVinculacion.Text ), Fecha.ParseFecha( txtFechaCorte.Text ), decimal.Parse( txtCodCiudad.Text ), decimal.Parse( ddlCodEvaluacionMotivo.SelectedItem.Value ),
										decimal.Parse( txtCodJefeInmediato.Text ), txtEmpleoJefeInmediato.Text, txtAreaJefeInmediato.Text, nCodEmpleadoEvaluador, sEmpleoEvaluador,
										sAreaEvaluador, Fecha.ParseFecha( txtFechaIni.Text ), Fecha.ParseFecha( txtFechaFin.Text ), decimal.Parse( txtDias.Text ), dFechaFirma,
										decimal.Parse( txtCalificacionControlInterno.Text ), sFechaNotificacion, nCalificacionEvaluacion, nCalificacionFinal, sCalificacionControlInterno, ddlEstado.SelectedItem.Value.ToString(),
										txtCodCargoEmpresa.Text, dFechaCompromisos, sObservaciones, sValoracion, sPlanMejoramiento, dFechaNotificacion );
										// After a successful save, the navigation target is reset
										// to the list and NavegarControl.Ejecutar supplies the
										// redirect URL.
										Session["Navegar"] = new Navegar( enumModoNavegar.INICIO, "Default.aspx?IdControl=EvaluacionPorEmpleadoFltUC" );
										Response.Redirect( NavegarControl.Ejecutar( this, "Evaluación", sModo ) );
									}
									else
									{
										lblMensajes.Text = "No han transcurrido 3 Meses desde la última evaluación";

									}
								}
								else
								{
									lblMensajes.Text = "No es posible crear la evalaución, porque el empleado ya se encuentra dentro de esta evaluación";

								}
							}
							else if (sModo == "U")
							{
								// The evaluator count and the state are read by the query-string
								// keys, so they describe the stored record, not the form's current
								// values.
								decimal NumeroEvaluadores = objEvalEmpleado.NumeroEvaluadoresEvaluacion( decimal.Parse( Page.Request.Params["CodEvaluacion"] ), decimal.Parse( Page.Request.Params["CodEmpleado"] ) );
								string EstadoEvaluacion = objEvalEmpleado.ValidarEstadoEvaluacion( decimal.Parse( Page.Request.Params["CodEvaluacion"] ), decimal.Parse( Page.Request.Params["CodEmpleado"] ), decimal.Parse( Page.Request.Params["Secuencia"] ) );

								decimal CodOtraUnidad = decimal.Parse( Motor.LeerConfiguracion( 6088, "0" ) );
								decimal CodOtroComportamental = decimal.Parse( Motor.LeerConfiguracion( 6115, "0" ) );
								decimal iCodEvaluacionMotivo = objEvalEmpleado.ObtenerCodEvaluacionMotivo( decimal.Parse( Request.Params["CodEvaluacion"] ), decimal.Parse( Request.Params["CodEmpleado"] ), decimal.Parse( Request.Params["Secuencia"] ) );

								// For the CodOtraUnidad and CodOtroComportamental motives on a
								// rated record (state C), changing the area score undoes the
								// rating. With more than one evaluator the change is refused.
								// Otherwise the stored rating data is cleared, along with later
								// rated evaluations when TieneEvalCalificadasPosteriores is true.
								// The state becomes P and the final rating 0, and Actualizar2 then
								// saves both.
								if (iCodEvaluacionMotivo == CodOtraUnidad || iCodEvaluacionMotivo == CodOtroComportamental)
								{

									if (EstadoEvaluacion == "C")
									{
										using (EvalEmpleadoCompromisoBD objEvalEmpleadoCompromiso = new EvalEmpleadoCompromisoBD( Motor ))
										{
											decimal iValorCalificacionControlInterno = objEvalEmpleado.ObtenerCalificacionControlInterno( decimal.Parse( Page.Request.Params["CodEvaluacion"] ), decimal.Parse( Page.Request.Params["CodEmpleado"] ), decimal.Parse( Page.Request.Params["Secuencia"] ) );
											// The score counts as changed when the text differs
											// from the stored decimal's string form, so the text
											// must match that form exactly to count as unchanged.
											if (txtCalificacionControlInterno.Text != iValorCalificacionControlInterno.ToString())
											{
												if (NumeroEvaluadores > 1)
												{
													throw new ApplicationException( "El valor de Áreas o Dependencias no se puede editar ya que existen varios evaluadores para la evaluación" );
												}
												bool Posteriores = objEvalEmpleado.TieneEvalCalificadasPosteriores( decimal.Parse( Page.Request.Params["CodEvaluacion"] ), decimal.Parse( Page.Request.Params["CodEmpleado"] ), decimal.Parse( Page.Request.Params["Secuencia"] ) );

												if (Posteriores)
												{
													objEvalEmpleado.LimpiarDatosCalificacionPosteriores( decimal.Parse( Page.Request.Params["CodEvaluacion"] ), decimal.Parse( Page.Request.Params["CodEmpleado"] ), decimal.Parse( Page.Request.Params["Secuencia"] ) );
													ddlEstado.SelectedValue = "P";
													nCalificacionFinal = 0;
												}
												else
												{
													objEvalEmpleado.LimpiarDatosDeCalificacion( decimal.Parse( Page.Request.Params["CodEvaluacion"] ), decimal.Parse( Page.Request.Params["CodEmpleado"] ), decimal.Parse( Page.Request.Params["Secuencia"] ) );
													ddlEstado.SelectedValue = "P";
													nCalificacionFinal = 0;
												}
											}
										}
									}

								}




								// In mode U the existing sequence from txtSecuencia is kept.
								// Actualizar2 writes the record, then ActualizarFechas writes the
								// three dates by evaluation and employee.
								if (EvaluacionExtraordinaria())
								{
									dCodigo = decimal.Parse( txtSecuencia.Text );

									objEvalEmpleado.Actualizar2( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), dCodigo, ddlTipo.SelectedItem.Value.ToString(), decimal.Parse( txtVinculacionDet.Text ),
									decimal.Parse( txtNumVinculacion.Text ), Fecha.ParseFecha( txtFechaCorte.Text ), decimal.Parse( txtCodCiudad.Text ), decimal.Parse( ddlCodEvaluacionMotivo.SelectedItem.Value ),
									decimal.Parse( txtCodJefeInmediato.Text ), txtEmpleoJefeInmediato.Text, txtAreaJefeInmediato.Text, nCodEmpleadoEvaluador, sEmpleoEvaluador,
									sAreaEvaluador, Fecha.ParseFecha( txtFechaIni.Text ), Fecha.ParseFecha( txtFechaFin.Text ), decimal.Parse( txtDias.Text ), dFechaFirma,
									decimal.Parse( txtCalificacionControlInterno.Text ), sFechaNotificacion, nCalificacionEvaluacion, nCalificacionFinal, sCalificacionControlInterno, ddlEstado.SelectedItem.Value.ToString(),
									txtCodCargoEmpresa.Text, dFechaCompromisos, sObservaciones, sValoracion, sPlanMejoramiento, dFechaNotificacion );


									objEvalEmpleado.ActualizarFechas( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), dFechaFirma, dFechaCompromisos, dFechaNotificacion );

									Session["Navegar"] = new Navegar( enumModoNavegar.INICIO, "Default.aspx?IdControl=EvaluacionPorEmpleadoFltUC" );
									Response.Redirect( NavegarControl.Ejecutar( this, "Evaluación", sModo ) );
								}
								else
								{
									lblMensajes.Text = "No han transcurrido 3 Meses desde la última evaluación";
								}

							}
							else
								lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
						}
					}
					catch (Exception ex)
					{
						// Data errors and the ApplicationExceptions above are written to the
						// console and usually shown in lblMensajes.
						Console.WriteLine( ex.ToString() );
						if (ex.ToString() != "La cadena de entrada no tiene el formato correcto.")
						{
							lblMensajes.Text = ex.Message;
						}
					}
				}
			}
			else
				lblMensajes.Text = sMensaje;
		}

		protected void txtFechaFirma_TextChanged( object sender, EventArgs e )
		{
			// The three date handlers accept an empty box and report only text that is not a date.
			// The message quotes the field's current caption, which
			// CambiarEtiquetasPorAnoEvaluacion may have changed.
			lblMensajes.Text = "";
			if (txtFechaFirma.Text != "")
			{
				if (!Validar.EsFecha( txtFechaFirma.Text ))
					lblMensajes.Text = "La " + lblFechaFirma.Text + " no es válida";
			}
		}

		protected void txtFechaCompromisos_TextChanged( object sender, EventArgs e )
		{
			lblMensajes.Text = "";
			if (txtFechaCompromisos.Text != "")
			{
				if (!Validar.EsFecha( txtFechaCompromisos.Text ))
					lblMensajes.Text = "La " + lblFechaCompromisos.Text + " no es válida";
			}
		}

		protected void txtFechaNotificacion_TextChanged( object sender, EventArgs e )
		{
			lblMensajes.Text = "";
			if (txtFechaNotificacion.Text != "")
			{
				if (!Validar.EsFecha( txtFechaNotificacion.Text ))
					lblMensajes.Text = "La " + lblFechaNotificacion.Text + " no es válida";
			}
		}

		protected void btnCalificar_Click( object sender, EventArgs e )
		{
			// Runs the full rating. The area score is range-checked from 0 to 10 first, before any
			// data call, and an out-of-range value returns with the message.
			lblMensajes.Text = "";

			var msgValidacion = String.Empty;
			if (decimal.Parse( txtCalificacionControlInterno.Text ) < 0 || decimal.Parse( txtCalificacionControlInterno.Text ) > 10)
				msgValidacion = "Calificación permitida de 1 a 10 ";

			if (!String.IsNullOrWhiteSpace( msgValidacion ))
			{
				lblMensajes.Text = msgValidacion;
				return;
			}


			try
			{
				if (txtCodEvaluacion.Text != "")
				{
					if (txtCodEmpleado.Text != "")
					{
						if (txtSecuencia.Text != "")
						{
							decimal PuntajeComparacion;
							using (EvalEmpleadoCompromisoBD objEvalEmpleadoCompromiso = new EvalEmpleadoCompromisoBD( Motor ))
							{
								using (EvaluacionEmpleado2BD objEvalEmpleado = new EvaluacionEmpleado2BD( Motor ))
								{
									PuntajeComparacion = objEvalEmpleadoCompromiso.Get_MaximaPuntajeSecuencia( decimal.Parse( Page.Request.Params["CodEvaluacion"] ), decimal.Parse( Page.Request.Params["CodEmpleado"] ), decimal.Parse( Page.Request.Params["Secuencia"] ) );

									#region CodigoOtraUnidad
									decimal CodMotivo = objEvalEmpleado.ObtenerCodEvaluacionMotivo( decimal.Parse( Page.Request.Params["CodEvaluacion"] ), decimal.Parse( Page.Request.Params["CodEmpleado"] ), decimal.Parse( Page.Request.Params["Secuencia"] ) );
									decimal CodOtraUnidad = decimal.Parse( Motor.LeerConfiguracion( 6088, "0" ).ToString() );
									// Unless the motive is CodOtraUnidad, the compromiso points
									// for this sequence must add up to exactly 100. For example,
									// 60 and 30 give 90, which stops the rating.
									if (CodMotivo != CodOtraUnidad)
									{
										if (PuntajeComparacion != 100)
											throw new ApplicationException( "La Suma de todos los Puntajes debe ser igual a 100. Verifique" );
									}
									#endregion

									// Settings 6083 and 6084 bound the number of type-1
									// compromisos, and 6085 fixes the number of type-2 ones; each
									// defaults to 0. For example, with bounds 3 and 5 and a
									// required 2, four type-1 and two type-2 compromisos pass,
									// while six type-1 or a single type-2 raise an
									// ApplicationException.
									decimal MinCompromisosLaboral = decimal.Parse( Motor.LeerConfiguracion( 6083, "0" ) );
									decimal MaxComproLaboral = decimal.Parse( Motor.LeerConfiguracion( 6084, "0" ) );
									decimal NumeroCompromisosComportamental = decimal.Parse( Motor.LeerConfiguracion( 6085, "0" ) );

									decimal NumeroCompromisosLab = objEvalEmpleado.NumeroComprimisos( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), 1, decimal.Parse( txtSecuencia.Text ) );
									decimal NumeroCompromisosCom = objEvalEmpleado.NumeroComprimisos( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), 2, decimal.Parse( txtSecuencia.Text ) );
									if (NumeroCompromisosLab < MinCompromisosLaboral || NumeroCompromisosLab > MaxComproLaboral)
										throw new ApplicationException( "Los compromisos laborales de la evaluación deben ser mínimo " + MinCompromisosLaboral.ToString() + " y máximo " + MaxComproLaboral.ToString() );
									if (NumeroCompromisosCom != NumeroCompromisosComportamental)
										throw new ApplicationException( "Los compromisos comportamentales de la evaluación deben ser " + NumeroCompromisosComportamental.ToString() );

									// Every earlier evaluation of the employee relative to the
									// start date must already be rated; any unrated one blocks
									// this rating.
									decimal EvaluacionEmpleCal = objEvalEmpleado.EvaluacionesSinCalificar( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), Fecha.ParseFecha( txtFechaIni.Text ) );
									if (EvaluacionEmpleCal != 0)
										throw new ApplicationException( "No es posible calificar la evaluación, porque existen evaluaciones anteriores del empleado sin calificación" );

									int numCompromisos = objEvalEmpleadoCompromiso.GetNumerodeCompromisos( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), decimal.Parse( txtSecuencia.Text ) );
									int numEvidencia = objEvalEmpleadoCompromiso.GetNumeroEvidenciasXCompromiso( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), decimal.Parse( txtSecuencia.Text ) );

									// A rating needs at least as many evidence rows as
									// compromisos; otherwise only the message is shown and nothing
									// is written.
									if (numEvidencia >= numCompromisos)
									{
										// The area score is stored first (blank counts as 0), and
										// the previous rating data is cleared before the
										// calculation steps run.
										objEvalEmpleadoCompromiso.ActualizarCalControlInterno( Decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), decimal.Parse( txtSecuencia.Text ),
										 Decimal.Parse( String.IsNullOrWhiteSpace( txtCalificacionControlInterno.Text ) ? "0" : txtCalificacionControlInterno.Text ) );

										objEvalEmpleado.LimpiarDatosDeCalificacion( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), decimal.Parse( txtSecuencia.Text ) );

										#region Calcular Calificación

										// These calculation steps run in this fixed order on the
										// same three keys, before UpdateEvaluacionEmpleado and the
										// change of state to C.
										objEvalEmpleadoCompromiso.InsertarPuntajeXCalificacion( Decimal.Parse( txtCodEvaluacion.Text ), Decimal.Parse( txtCodEmpleado.Text ),
										Decimal.Parse( txtSecuencia.Text ) );
										objEvalEmpleadoCompromiso.InsertarPromedioCalificacion( Decimal.Parse( txtCodEvaluacion.Text ), Decimal.Parse( txtCodEmpleado.Text ),
										Decimal.Parse( txtSecuencia.Text ) );
										objEvalEmpleadoCompromiso.InsertarSumaPuntajeXCalificacion( Decimal.Parse( txtCodEvaluacion.Text ), Decimal.Parse( txtCodEmpleado.Text ),
										Decimal.Parse( txtSecuencia.Text ) );
										objEvalEmpleadoCompromiso.InsertarPorcentDiasEvaluados( Decimal.Parse( txtCodEvaluacion.Text ), Decimal.Parse( txtCodEmpleado.Text ),
										Decimal.Parse( txtSecuencia.Text ) );
										objEvalEmpleadoCompromiso.InsertarTotalCompromisoXDias( Decimal.Parse( txtCodEvaluacion.Text ), Decimal.Parse( txtCodEmpleado.Text ),
										Decimal.Parse( txtSecuencia.Text ) );
										objEvalEmpleadoCompromiso.InsertarEvalTotalCompromisoXSemestre( Decimal.Parse( txtCodEvaluacion.Text ), Decimal.Parse( txtCodEmpleado.Text ),
										Decimal.Parse( txtSecuencia.Text ) );
										objEvalEmpleadoCompromiso.InsertarTotalPorTipoCompromiso( Decimal.Parse( txtCodEvaluacion.Text ), Decimal.Parse( txtCodEmpleado.Text ),
										Decimal.Parse( txtSecuencia.Text ) );
										objEvalEmpleadoCompromiso.InsertarEvalTotalCalificaXTipoComp( Decimal.Parse( txtCodEvaluacion.Text ), Decimal.Parse( txtCodEmpleado.Text ),
										Decimal.Parse( txtSecuencia.Text ) );
										objEvalEmpleadoCompromiso.InsertarPorcentajePorTipoCompromiso( Decimal.Parse( txtCodEvaluacion.Text ), Decimal.Parse( txtCodEmpleado.Text ),
										Decimal.Parse( txtSecuencia.Text ) );
										objEvalEmpleadoCompromiso.InsertarCalificacionEmpleado( Decimal.Parse( txtCodEvaluacion.Text ), Decimal.Parse( txtCodEmpleado.Text ),
										Decimal.Parse( txtSecuencia.Text ) );

										objEvalEmpleadoCompromiso.UpdateEvaluacionEmpleado( Decimal.Parse( txtCodEvaluacion.Text ), Decimal.Parse( txtCodEmpleado.Text ), decimal.Parse( txtSecuencia.Text ) );
										objEvalEmpleado.ActualizarEstado( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ),
											decimal.Parse( txtSecuencia.Text ), "C" );

										// The final rating is read back from the database, not
										// computed here. The button is hidden when
										// EstaDentroDeExtraordinaria is true, the same check
										// Page_Load applies.
										txtCalificacionFinal.Text = objEvalEmpleado.ObtenerCalificacionFinal( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), decimal.Parse( txtSecuencia.Text ) ).ToString();
										ddlEstado.SelectedValue = "C";

										var resultado = objEvalEmpleado.EstaDentroDeExtraordinaria( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ), decimal.Parse( txtSecuencia.Text ) );
										if (resultado)
											btnCalificar.Visible = false;
										#endregion
									}
									else
									{
										lblMensajes.Text = "Existen compromisos que no tienen asignado evidencias";
									}
								}
							}
						}
						else
						{
							lblMensajes.Text = "La secuencia es requerida";
						}
					}
					else
					{
						lblMensajes.Text = "El código del empleado es requerido";
					}
				}
				else
				{
					lblMensajes.Text = "El código de la evaluación es requerida";
				}
			}
			catch (ApplicationException ex)
			{
				// ApplicationException carries the rule messages raised above. Other exceptions
				// are also written to the debug output before being shown.
				lblMensajes.Text = ex.Message;
			}
			catch (Exception ex)
			{

				System.Diagnostics.Debug.WriteLine( ex.ToString() );
				lblMensajes.Text = ex.Message;
			}
		}

		protected void txtCalificacionControlInterno_TextChanged( object sender, EventArgs e )
		{
			// Page_Load already runs this check on every request; this handler ties it to edits of
			// the score box.
			ValidarCalificacionControlInterno();
		}


        private void ValidarCalificacionControlInterno()
        {
            // Applies only in mode U. It clears lblMensajes, then reports a non-number or a value
            // outside 0 to 10 and stops. For a valid value under the CodOtraUnidad or
            // CodOtroComportamental motives, 0 draws a warning that it will not add to the final
            // rating. For example, 0 warns and 7.5 leaves the message empty.
            if (sModo == "U")
            {
                decimal getTestCampo = 0;
                lblMensajes.Text = string.Empty;

                if (!decimal.TryParse(txtCalificacionControlInterno.Text, out getTestCampo))
                    lblMensajes.Text = "La calificación ingresada no es un número válido";
                else if (getTestCampo < 0 || getTestCampo > 10)
                    lblMensajes.Text = "Calificación permitida de 1 a 10 ";

                if (!String.IsNullOrWhiteSpace(lblMensajes.Text)) return;

                using (EvalEmpleadoMejoramientoBD objMeje = new EvalEmpleadoMejoramientoBD(Motor))
                {
                    decimal CodigoOtraUnidad = decimal.Parse(Motor.LeerConfiguracion(6088, "0"));
                    decimal CodigoOtroComportamental = decimal.Parse(Motor.LeerConfiguracion(6115, "0"));
                    // The key fields are refilled from the query string on every call, replacing
                    // whatever this request had set before.
                    dCodEvaluacion = decimal.Parse(Page.Request.Params["CodEvaluacion"]);
                    dCodEmpleado = decimal.Parse(Page.Request.Params["CodEmpleado"]);
                    dCodigo = decimal.Parse(Page.Request.Params["Secuencia"]);
                    decimal Codmotivo = objMeje.Get_CodEvaluacionMotivo(dCodEvaluacion, dCodEmpleado, dCodigo);

                    if (Codmotivo == CodigoOtraUnidad || Codmotivo == CodigoOtroComportamental)
                    {
                        using (EvaluacionEmpleado2BD obj = new EvaluacionEmpleado2BD(Motor))
                        {
                            decimal newValue = decimal.Parse(txtCalificacionControlInterno.Text);
                            if (newValue == 0)
                            {
                                this.lblMensajes.Text = "El valor de áreas o dependencias tiene valor 0, no sumará a la calificación definitiva";
                            }
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Evento que cambia informacion del txtCodEvaluacion
		/// </summary>

		protected void txtCodEvaluacion_TextChanged( object sender, EventArgs e )
		{
			// The dates, days and cut-off are cleared first, so an invalid or unknown code leaves
			// them empty. For a known code, the area-score visibility is set by year, then
			// CambiarEtiquetasPorAnoEvaluacion and FillMotivosEvaluacion run, the dates are filled
			// and DiasEvaluacion recomputes txtDias. Exceptions reach only the console.
			lblMensajes.Text = "";
			try
			{
				string sEmpleado = "";
				string sMensaje = "";
				lblMensajes.Text = "";
				txtEvaluacion.Text = "";
				txtFechaIni.Text = "";
				txtFechaFin.Text = "";
				txtDias.Text = "";
				txtFechaCorte.Text = "";
				if (txtCodEvaluacion.Text != "" && Validar.EsNumero( txtCodEvaluacion.Text ))
				{
					// The description lookup is filtered to codevaluacionclase = 1, matching the
					// search button set up in Page_Load.
					bsBuscarDescripcionEvaluacion.Configurar( "Evaluacion_TED","CodEvaluacion","Evaluacion", " codevaluacionclase =1");
					sEmpleado = bsBuscarDescripcionEvaluacion.Valor( txtCodEvaluacion.Text );
					if (sEmpleado != "" && txtCodEvaluacion.Text != "")
					{
						if (sEmpleado == "")
						{
							sMensaje = "La Evaluación no existe";
							txtEvaluacion.Text = "";

						}
						else
						{
							txtEvaluacion.Text = sEmpleado;
							int Cod = int.Parse( txtCodEvaluacion.Text );

							using (EvaluacionEmpleado2BD objEvalEmpleado = new EvaluacionEmpleado2BD( Motor ))
							{
								// sFecha must be set here, before CambiarEtiquetasPorAnoEvaluacion
								// reads it.
								sFecha = Convert.ToDateTime( objEvalEmpleado.ObtenerFechaEvaluacion( decimal.Parse( txtCodEvaluacion.Text ) ) );
							}
							iAnoFecha = sFecha.Year;
							if (iAnoFecha >= 2011 && iAnoFecha < 2017)
							{
								pnlCalificacionControlInterno.Visible = false;
								txtCalificacionControlInterno.Text = "0";
								txtCalificacionControlInterno.Visible = false;
								lblCalificacion.Visible = false;
							}
							else
							{
								pnlCalificacionControlInterno.Visible = true;
								txtCalificacionControlInterno.Text = "";
								txtCalificacionControlInterno.Visible = true;
								lblCalificacion.Visible = true;
							}
							CambiarEtiquetasPorAnoEvaluacion( decimal.Parse( txtCodEvaluacion.Text ) );
							FillMotivosEvaluacion( Cod );
							txtFechaIni.Text = bsBuscarFechaIniEvaluacion.Valor( Cod.ToString() );
							// A value longer than ten characters keeps only its first ten, which
							// drops a trailing time part from a ten-character date.
							if (txtFechaIni.Text.Length > 10)
							{
								txtFechaIni.Text = txtFechaIni.Text.ToString().Substring( 0, 10 );
							}
							txtFechaFin.Text = bsBuscarFechaFinEvaluacion.Valor( Cod.ToString() );
							if (txtFechaFin.Text.Length > 10)
							{
								txtFechaFin.Text = txtFechaFin.Text.ToString().Substring( 0, 10 );
							}
							using (EvaluacionEmpleado2BD objEvalEmpleado = new EvaluacionEmpleado2BD( Motor ))
							{
								txtFechaCorte.Text = Convert.ToDateTime( objEvalEmpleado.ObtenerFechaCorteEvaluacion( Cod ) ).ToShortDateString();
							}
							// DiasEvaluacion validates the filled dates and, when the period is at
							// least 30 days, writes txtDias.
							DiasEvaluacion();
						}
					}
				}
				else
				{
					sMensaje = "El Código de la Evaluación no es válido";
					txtEvaluacion.Text = "";
				}
				lblMensajes.Text = sMensaje;

			}
			catch (Exception ex)
			{
				Console.WriteLine( ex.ToString() );
			}
		}

		/// <summary>
		/// Shows mensaje in a browser alert by writing a script block straight into the response.
		/// </summary>
		public void SendMensajePantalla( string mensaje )
		{
			Response.Write( "<script language=javascript>alert('" + mensaje + "');</script>" );
		}

		public bool EvaluacionExtraordinaria()
		{
			// Only evaluation type 6 is restricted; every other type returns true. For type 6, the
			// gap is years times 12 plus the month difference between the last evaluation and
			// txtFechaIni, and it must exceed 3. For example, last evaluation in month 3 and a
			// start in month 7 of the same year gives 4, which is allowed; a start in month 6
			// gives 3, which is refused. Days of the month are ignored.
			decimal iTipoEvaluacion;
			int AnoFecha, MesFecha;
			// DateTime.Parse throws on an empty or invalid start date. btnAceptar_Click calls this
			// only after its own date checks.
			DateTime Fecha = DateTime.Parse( txtFechaIni.Text );

			EvaluacionEmpleado2BD objEvalEmpleado = new EvaluacionEmpleado2BD( Motor );

			iTipoEvaluacion = objEvalEmpleado.ObtenerTipoEvaluacion( decimal.Parse( txtCodEvaluacion.Text ) );

			if (iTipoEvaluacion == 6)
			{
				sFechaUltimaEval = Convert.ToDateTime( objEvalEmpleado.ObtenerFechaUltimaEvaluacion( decimal.Parse( txtCodEmpleado.Text ) ) );
				iAnoFechaUltEval = sFechaUltimaEval.Year;
				iMesFechaUltEval = sFechaUltimaEval.Month;
				AnoFecha = Fecha.Year - sFechaUltimaEval.Year;

				if (AnoFecha * 12 + Fecha.Month - sFechaUltimaEval.Month > 3)
				{
					return true;
				}
				else
				{
					// When the year-aware gap is 3 or less, the month numbers are compared again
					// without the year difference.
					MesFecha = Fecha.Month - sFechaUltimaEval.Month;

					if (MesFecha > 3)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			else
			{
				return true;
			}
		}

		protected void txtCodEmpleado_TextChanged( object sender, EventArgs e )
		{
			// Each validation failure is raised as an ApplicationException, so the first one stops
			// the handler and its text becomes the message. Other exceptions show their full text.
			// An employee already in the evaluation is rejected before BuscarVinculacion(1) fills
			// the vinculación and cargo.
			lblMensajes.Text = "";
			string sEmpleado = "";
			try
			{
				if (txtCodEmpleado.Text != "" && Validar.EsNumero( txtCodEmpleado.Text ))
					sEmpleado = bsBuscarDescripcionEmpleado.Valor( txtCodEmpleado.Text );
				txtEmpleado.Text = "";
				txtCargoEmpresa.Text = "";
				if (txtCodEmpleado.Text == "" || !Validar.EsNumero( txtCodEmpleado.Text ))
					throw new ApplicationException( "El Código del Empleado no es válido" );
				if (sEmpleado == "")
					throw new ApplicationException( "El Empleado no existe" );
				txtEmpleado.Text = sEmpleado;
				if (!Validar.EsNumero( txtCodEvaluacion.Text ))
					throw new ApplicationException( "El Código de la Evaluación no es válido" );

				using (EvaluacionEmpleado2BD objVer = new EvaluacionEmpleado2BD( Motor ))
				{
					if (objVer.ExisteEmpleadoEvaluacion( decimal.Parse( txtCodEvaluacion.Text ), decimal.Parse( txtCodEmpleado.Text ) ))
						throw new ApplicationException( "El empleado ya existe para esta evaluación" );
				}

				BuscarVinculacion( 1 );
			}
			catch (ApplicationException ex)
			{
				lblMensajes.Text = ex.Message;
			}
			catch (Exception ex)
			{
				lblMensajes.Text = ex.ToString();
			}
		}

		/// <summary>
		/// Evento que cambia informacion del ciudad txtCodCiudad
		/// </summary>

		protected void txtCodCiudad_TextChanged( object sender, EventArgs e )
		{
			String sMensaje = "";
			string sCiudad = "";
			// The city description is looked up only for a numeric code. The message distinguishes
			// an invalid code from one with no matching city.
			if (txtCodCiudad.Text != "" && Validar.EsNumero( txtCodCiudad.Text ))
			{
				bsBuscarDescripcion.Configurar( "Ciudad_TH", "CodCiudad", "Ciudad", "" );
				sCiudad = bsBuscarDescripcion.Valor( txtCodCiudad.Text );
			}
			lblMensajes.Text = "";
			txtCiudad.Text = "";
			if (txtCodCiudad.Text == "" || !Validar.EsNumero( txtCodCiudad.Text ))
				sMensaje = "El Código de la Ciudad no es válido";
			txtCiudad.Text = "";
			if (sMensaje == "" && txtCodCiudad.Text != "")
			{
				if (sCiudad == "")
					sMensaje = "La Ciudad no existe";
				else
					txtCiudad.Text = sCiudad;
			}
			lblMensajes.Text = sMensaje;
		}
		#endregion
		#region METODOS DE LA PAGINA

		/// <summary>
		/// Evento que permite la carga de informacion de cargo, dependencia de acuerdo a la fecha del corte, al empleado, evaluador
		/// </summary>
		private void BuscarVinculacion( byte bInd )
		{
			// bInd chooses whose vinculación is read for the cut-off date: 1 the evaluated
			// employee, 2 the jefe inmediato, 3 the evaluador. Nothing is read unless
			// txtFechaCorte is a valid date and the chosen code is numeric. Otherwise both keys
			// stay 0 and the branches below change nothing.
			decimal dVinculacionDet = 0;
			decimal dNumVinculacion = 0;
			decimal nTipoEvaluacion;
			decimal nClaseEvaluacion;
			decimal nCodigoCargoEmpresa = 0;
			decimal nCodigoNivelContratacion = 0;

			if (Validar.EsFecha( txtFechaCorte.Text ))
			{
				using (EvaluacionEmpleado2BD objEvalEmpleado = new EvaluacionEmpleado2BD( Motor ))
				{
					if (bInd == 1 && Validar.EsNumero( txtCodEmpleado.Text ))
					{
						dVinculacionDet = objEvalEmpleado.ObtieneVinculacionDet( decimal.Parse( txtCodEmpleado.Text ), Fecha.ParseFecha( txtFechaCorte.Text ) );
						dNumVinculacion = objEvalEmpleado.ObtieneNumVinculacion( decimal.Parse( txtCodEmpleado.Text ), Fecha.ParseFecha( txtFechaCorte.Text ) );
						nCodigoCargoEmpresa = objEvalEmpleado.ObtieneCodEsquema( dNumVinculacion, dVinculacionDet );
						nCodigoNivelContratacion = objEvalEmpleado.ObtieneCodNivelContratacion( dNumVinculacion, dVinculacionDet );
					}
					else if (bInd == 2 && Validar.EsNumero( txtCodJefeInmediato.Text ))
					{
						dVinculacionDet = objEvalEmpleado.ObtieneVinculacionDet( decimal.Parse( txtCodJefeInmediato.Text ), Fecha.ParseFecha( txtFechaCorte.Text ) );
						dNumVinculacion = objEvalEmpleado.ObtieneNumVinculacion( decimal.Parse( txtCodJefeInmediato.Text ), Fecha.ParseFecha( txtFechaCorte.Text ) );
						txtEmpleoJefeInmediato.Text = "";
						txtAreaJefeInmediato.Text = "";
					}
					else if (bInd == 3 && Validar.EsNumero( txtCodEvaluador.Text ))
					{
						dVinculacionDet = objEvalEmpleado.ObtieneVinculacionDet( decimal.Parse( txtCodEvaluador.Text ), Fecha.ParseFecha( txtFechaCorte.Text ) );
						dNumVinculacion = objEvalEmpleado.ObtieneNumVinculacion( decimal.Parse( txtCodEvaluador.Text ), Fecha.ParseFecha( txtFechaCorte.Text ) );
					}

					if (bInd == 1)
					{
						#region 1. Verificar si es administrativo en carrera
						// Setting 1078 holds a comma-separated list of cargo codes. An empty
						// setting gives one empty entry, which decimal.Parse rejects once the loop
						// runs.
						string CodigoAdminCarrera = Motor.LeerConfiguracion( 1078, "" );
						string[] ArrayAdminCarrera = CodigoAdminCarrera.Split( ',' );
						using (EvaluacionBD objEvaluacion = new EvaluacionBD( Motor ))
						{
							nTipoEvaluacion = objEvaluacion.ObtieneTipoEvaluacion( decimal.Parse( txtCodEvaluacion.Text ) );
							nClaseEvaluacion = objEvaluacion.ObtieneClaseEvaluacion( decimal.Parse( txtCodEvaluacion.Text ) );
						}

						// The loop runs only when a vinculación was found, and it stops at the
						// first listed code equal to the employee's cargo. For class 1 and a type
						// other than 3, the nivel must not be 4; for type 3 it must be 4. For
						// example, with list 5,7, cargo 7 and nivel 2, the first entry sets "no es
						// administrativo en carrera" and the second fills the fields and clears
						// the message. Other classes only set the no-vinculación message.
						if (dNumVinculacion != 0)
						{

							foreach (string Arrayval in ArrayAdminCarrera)
							{
								if (nClaseEvaluacion == 1)
								{
									if (nTipoEvaluacion != 3)
									{
										if (nCodigoCargoEmpresa == decimal.Parse( Arrayval ) && nCodigoNivelContratacion != 4)
										{
											txtVinculacionDet.Text = dVinculacionDet.ToString();
											txtNumVinculacion.Text = dNumVinculacion.ToString();
											// Setting 1092, defaulting to "S", chooses
											// BuscarCodEncargo over BuscaCodCargoEmpresa to fill
											// txtCodCargoEmpresa. Its description is then shown in
											// txtCargoEmpresa.
											if (Motor.LeerConfiguracion( 1092, "S" ) == "S")
												txtCodCargoEmpresa.Text = objEvalEmpleado.BuscarCodEncargo( decimal.Parse( txtVinculacionDet.Text ), decimal.Parse( txtNumVinculacion.Text ) );
											else
												txtCodCargoEmpresa.Text = objEvalEmpleado.BuscaCodCargoEmpresa( decimal.Parse( txtVinculacionDet.Text ), decimal.Parse( txtNumVinculacion.Text ) );
											txtCargoEmpresa.Text = objEvalEmpleado.ObtieneCargoEmpresa( txtCodCargoEmpresa.Text );
											lblMensajes.Text = "";
											break;
										}
										else
										{
											lblMensajes.Text = "El Empleado no es administrativo en carrera";
										}
									}
									else
									{
										decimal Codigo = decimal.Parse( Arrayval );
										if (nCodigoCargoEmpresa == decimal.Parse( Arrayval ) && nCodigoNivelContratacion == 4)
										{
											txtVinculacionDet.Text = dVinculacionDet.ToString();
											txtNumVinculacion.Text = dNumVinculacion.ToString();
											if (Motor.LeerConfiguracion( 1092, "S" ) == "S")
												txtCodCargoEmpresa.Text = objEvalEmpleado.BuscarCodEncargo( decimal.Parse( txtVinculacionDet.Text ), decimal.Parse( txtNumVinculacion.Text ) );
											else
												txtCodCargoEmpresa.Text = objEvalEmpleado.BuscaCodCargoEmpresa( decimal.Parse( txtVinculacionDet.Text ), decimal.Parse( txtNumVinculacion.Text ) );
											txtCargoEmpresa.Text = objEvalEmpleado.ObtieneCargoEmpresa( txtCodCargoEmpresa.Text );
											lblMensajes.Text = "";
											break;
										}
										else
										{
											lblMensajes.Text = "El Empleado no es administrativo en período de prueba";
										}
									}
								}
								else
								{
									lblMensajes.Text = "No se encontró vinculación alguna, que iniciara antes de la fecha de corte de la evaluación.";
								}

							}
						}



						#endregion

					}
					else if (bInd == 2)
					{
						// The jefe's empleo and área were cleared above, so both are always
						// re-suggested. For the evaluador, existing text is kept and only empty
						// boxes are filled.
						if (dVinculacionDet != 0 && dNumVinculacion != 0)
						{
							if (txtEmpleoJefeInmediato.Text == "")
							{
								txtEmpleoJefeInmediato.Text = objEvalEmpleado.SugiereCargoEmpleado( dVinculacionDet, dNumVinculacion );
							}
							if (txtAreaJefeInmediato.Text == "")
							{
								txtAreaJefeInmediato.Text = objEvalEmpleado.SugiereDependenciaEmpleado( dVinculacionDet, dNumVinculacion );
							}
						}
					}
					else if (bInd == 3)
					{
						if (dVinculacionDet != 0 && dNumVinculacion != 0)
						{
							if (txtEmpleoEvaluador.Text == "")
							{
								txtEmpleoEvaluador.Text = objEvalEmpleado.SugiereCargoEmpleado( dVinculacionDet, dNumVinculacion );
							}
							if (txtAreaEvaluador.Text == "")
							{
								txtAreaEvaluador.Text = objEvalEmpleado.SugiereDependenciaEmpleado( dVinculacionDet, dNumVinculacion );
							}
						}
					}
				}
			}
			else
				lblMensajes.Text = "La fecha de Corte no es válida.";
		}

		#endregion
	}
}
