/*
 * User control that captures and saves the Docente data (cesantías, pension and cesantía regimes,
 * situado fiscal, vinculación type and norm, pasivo flags) for one employee vinculación, in insert
 * ("I") or update ("U") mode. OnInit reads the mode, the NumVinculacion query value and the
 * session certificate into fields. Page_Load then fills the dropdowns through CargueInicial and
 * prefills them from the stored record (CargarDatos), from a portability model kept in session, or
 * from a continuity lookup against another entity (cargarDatosOtraEntidad). Typing an employee
 * code or choosing a vinculación rebinds the list and repeats that lookup; btnAceptar_Click
 * validates and inserts or updates through DocentePrc, and Eliminar deletes by the vinculación
 * kept in a hidden field. Much of the flow switches on configuration 6424 reading "S".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
    public partial class DocenteUC : IUserControl
    {
        /// <summary>
        /// Data-access engine built in OnInit from the session certificate. Every Prc/BD helper in
        /// this control is created over it, so it must exist before Page_Load runs.
        /// </summary>
        Motor _motor;
        /// <summary>
        /// Holds "I" for insert or "U" for update, copied from the Modo property; CargueInicial and
        /// btnAceptar_Click branch on it.
        /// </summary>
        string _modo;
        /// <summary>
        /// Vinculación key parsed from the NumVinculacion query value. It stays 0 when that value
        /// is absent, and CargueInicial then runs its existence check with 0.
        /// </summary>
        decimal _numVinculacion;
        string _idMenu;

        /// <summary>
        /// On postbacks the anti-forgery check runs before anything else; on failure a message is
        /// set and the exception is rethrown, so no reload or event handler runs. A first load
        /// fills the lists and may prefill from the portability session model, while a postback
        /// reloads the lists only when the form looks empty.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            try
            {
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                    
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {

                  lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                  throw;
            }

            // Clears the previous request's message so that only errors from this request remain;
            // handlers later in the lifecycle may set it again.
            lblMensajes.Text = string.Empty;
            // The search script is registered on every request, postbacks included, because
            // startup scripts are emitted once per response.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            if (!Page.IsPostBack)
            {

                // Wires the employee search button to the client script BuscarJs builds for the
                // code and name text boxes.
                btnEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl(string.Empty, txtCodEmpleado.ClientID, txtEmpleado.ClientID));
                CargueInicial();

                // The portability prefill applies only to inserts reached from a page whose URL
                // contains "solicitud", and only when the session holds a model under
                // PPPortabilidadInfo.
                if (string.Compare(_modo, "I", true) == 0)
                {
                    if (Request.UrlReferrer != null && !string.IsNullOrWhiteSpace(Request.UrlReferrer.AbsoluteUri) && Request.UrlReferrer.AbsoluteUri.ToLower().Contains("solicitud")
                        && Session["PPPortabilidadInfo"] != null)
                    {
                        // The "as" cast yields null for any other stored type, and the next check
                        // skips that case.
                        PortabilidadE modelo = Session["PPPortabilidadInfo"] as PortabilidadE;

                        if (modelo != null && modelo.Empleado != null)
                        {
                            // This flag is posted back with the form, so btnAceptar_Click can show
                            // pnlMensajePie instead of redirecting after the insert.
                            hdEsPortabilidad.Value = "1";

                            pnlMensajeEncabezado.Visible = true;

                            // Picks the session Docente entry whose NUMVINCULACION matches the
                            // query value. If none matches, the form keeps CargueInicial's
                            // defaults.
                            var docente = modelo.Docente.FirstOrDefault(x => x.NUMVINCULACION == Convert.ToDecimal(Request.Params["NumVinculacion"]));
                            if (docente != null)
                                CargarDatos(docente);

                        }
                    }
                }
            }
            else
            {
                // A postback where every regime and vinculación list has no selection, and
                // ConPasivoFMG is still "N", is treated as lists never loaded. CargueInicial then
                // binds them and sets its defaults again.
                if (ddlTipovinculacion.SelectedValue == "" && ddlRegimenPension.SelectedValue == "" && ddlRegimenCesantia.SelectedValue == "" 
                    && ddlSituadoFiscal.SelectedValue == "" && ddlNormaVinculacion.SelectedValue == "" 
                    && ddlRegimenCesantiasFMG.SelectedValue == "" && ddlConPasivoFMG.SelectedValue == "N" 
                    && ddlRegimenPensiones.SelectedValue == "")
                    CargueInicial();
            }
        }

        /// <summary>
        /// Runs before Page_Load, so the fields set here are ready for both the first-load path and
        /// the postback path.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {

            // The same Motor serves every query made during this request.
            _motor = new Motor((Certificado)Page.Session["Certificado"]);

            // When Modo is empty, _modo keeps its null default.
            if (!string.IsNullOrEmpty(Modo))
                _modo = Modo;

            if (!string.IsNullOrEmpty(Page.Request.Params["NumVinculacion"]))
            {
                // The hidden field gives Eliminar a key posted back with the form. A non-numeric
                // query value makes the following conversion throw here in OnInit.
                hdNumVinculacion.Value = Page.Request.Params["NumVinculacion"];

                _numVinculacion = Convert.ToDecimal(hdNumVinculacion.Value);
            }

            if (!string.IsNullOrEmpty(Page.Request.Params["IdMenu"]))

                _idMenu = Page.Request.Params["IdMenu"];



            base.OnInit(e);

        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal;
        /// Convert.ToString turns null into an empty string. Example: O'Hara becomes O''Hara.
        /// </summary>
        static string EscaparSql(object valor)
        {
            return Convert.ToString(valor).Replace("'", "''");
        }

        /// <summary>
        /// Fills seven option lists and hides the extra panel when configuration 6424 is off. It
        /// presets defaults when no Docente record exists for _numVinculacion, and in update mode
        /// loads the stored values. Errors are logged and shown rather than propagated.
        /// </summary>
        void CargueInicial()
        {
            try
            {
                using (ClasesGeneralesPrc modCG = new ClasesGeneralesPrc(_motor))
                {
                    var lsRegimenPensiones = modCG.CargarListaRegimenPensiones(false, true, false);
                    UtilUC.CargarLista(ddlRegimenPensiones, lsRegimenPensiones);

                    var lsRegimenPension = modCG.CargarListaRegimenPension(false, true, false);
                    UtilUC.CargarLista(ddlRegimenPension, lsRegimenPension);

                    var lsRegimenCesantia = modCG.CargarListaRegimenCesantia(false, true, false);
                    UtilUC.CargarLista(ddlRegimenCesantia, lsRegimenCesantia);

                    var lsSituadoFiscal = modCG.CargarListaSituadoFiscal(false, true, false);
                    UtilUC.CargarLista(ddlSituadoFiscal, lsSituadoFiscal);

                    var lsTipoVinculacion = modCG.CargarListaTipoVinculacion(false, true, false);
                    UtilUC.CargarLista(ddlTipovinculacion, lsTipoVinculacion);

                    var lsNormaVinculacion = modCG.CargarListaNormaVinculacion(false, true, false);
                    UtilUC.CargarLista(ddlNormaVinculacion, lsNormaVinculacion);

                    var lsRegimenCesantiasFMG = modCG.CargarListaRegimenCesantiasFMG(false, true, false);
                    UtilUC.CargarLista(ddlRegimenCesantiasFMG, lsRegimenCesantiasFMG);

                    // With configuration 6424 not "S", pnlNuevosCampos is hidden and
                    // ddlTipovinculacion is rebound with the regimen-pensiones options.
                    // CargarDatos likewise sets that dropdown from RegimenPensiones in that case.
                    if (_motor.LeerConfiguracion(6424, "N") != "S")
                    {
                        pnlNuevosCampos.Visible = false;

                        lsRegimenPensiones = modCG.CargarListaRegimenPensiones(false, true, false);
                        UtilUC.CargarLista(ddlTipovinculacion, lsRegimenPensiones);
                    }

                    using (DocentePrc modDocente = new DocentePrc(_motor))
                    {
                        modDocente.Seleccionar(_numVinculacion);
                        if (!modDocente.Existe)
                        {
                            // These preset codes are set only after every list is bound, because
                            // once a DropDownList has items it throws for a SelectedValue not
                            // among them. Each code must therefore exist in its bound list.
                            ddlTipovinculacion.SelectedValue = "3";                            
                            ddlRegimenCesantia.SelectedValue = "1";
                            ddlSituadoFiscal.SelectedValue = "6";
                            ddlNormaVinculacion.SelectedValue = "4";
                            ddlRegimenCesantiasFMG.SelectedValue = "1";
                            ddlConPasivoFMG.SelectedValue = "N";
                            ddlRegimenPensiones.SelectedValue = "204";
                        }
                    }

                }

                // Update mode overwrites the defaults with stored data; in insert mode the
                // defaults remain.
                if (_modo.Equals("U"))
                    CargarDatos();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }            
        }

        /// <summary>
        /// Loads the stored Docente record into the form. If no record exists and configuration
        /// 6424 is on, it loads the data the continuity service returns for the employee at another
        /// entity. Otherwise it throws, and CargueInicial shows the message.
        /// </summary>
        void CargarDatos()
        {
            using (DocentePrc modDocente = new DocentePrc(_motor))
            {
                using (ClasesGeneralesPrc modCG = new ClasesGeneralesPrc(_motor))
                {
                    using (VinculacionPrc modV = new VinculacionPrc(_motor))
                    {
                        Vinculacion_MPP vinculacion = modV.SeleccionarModelo(Convert.ToDecimal(_numVinculacion));
                        modDocente.Seleccionar(_numVinculacion);

                        FM.Modelo.EmpleadoEntidadActiva modelo = null;
                        // The continuity lookup needs the posesión date. A missing date is an
                        // error only when there is also no local record to fall back on.
                        if (_motor.LeerConfiguracion(6424, "N") == "S")
                        {
                            using (var modValidarContinuidad = new ValidarContinuidadPrc(_motor))
                            {
                                if (!vinculacion.POSESIONFECHA.HasValue && !modDocente.Existe)
                                    throw new ApplicationException("El Docente no tiene Fecha de posesión registrada en el sistema.");

                                // With no date but an existing record, modelo stays null and only
                                // the record is used.
                                if (vinculacion.POSESIONFECHA.HasValue)
                                    modelo = modValidarContinuidad.ContinuidadConCesantiasApi(vinculacion.CODEMPLEADO, (DateTime)vinculacion.POSESIONFECHA, true);
                            }
                        }

                        // Resolves the current entity code from ENTIDAD_TH through the
                        // certificate's connection entity, with 0 as the scalar default, so that a
                        // continuity result can be compared with it.
                        var codEntidad = Convert.ToDecimal(_motor.LeerEscalar("SELECT CODENTIDAD FROM ENTIDAD_TH WHERE CODCONEXION = '" + EscaparSql(_motor.Certificado.Entidad) + "'", 0));

                        if (modDocente.Existe)
                        {

                            // The employee code is looked up from the vinculación, and
                            // CargarVinculaciones binds ddlVinculacion before the stored
                            // vinculación is selected in it. Both controls are then locked so the
                            // save targets this same vinculación.
                            txtCodEmpleado.Text = modCG.ObtenerCodEmpleado(_numVinculacion).ToString();
                            CargarVinculaciones();
                            txtCodEmpleado.ReadOnly = true;
                            ddlVinculacion.Enabled = false;
                            ddlVinculacion.SelectedValue = _numVinculacion.ToString();
                            // Each field is assigned only when its column is not null, so unset
                            // columns keep the defaults or blanks already in the form.
                            if (!modDocente.IsCesantiasPagadasNull)
                                txtCesantiasPagadas.Text = modDocente.CesantiasPagadas.ToString();

                            if (!modDocente.IsConPasivoNull)
                                ddlConPasivo.SelectedValue = modDocente.ConPasivo;

                            if (!modDocente.IsRegimenPensionesNull)
                                ddlRegimenPensiones.SelectedValue = modDocente.RegimenPensiones.ToString();

                            if (!modDocente.IsCodRegimenPensionNull)
                                ddlRegimenPension.SelectedValue = modDocente.CodRegimenPension.ToString();

                            if (!modDocente.IsCodRegimenCesantiaNull)
                                ddlRegimenCesantia.SelectedValue = modDocente.CodRegimenCesantia.ToString();

                            if (!modDocente.IsCodSituadoFiscalNull)
                                ddlSituadoFiscal.SelectedValue = modDocente.CodSituadoFiscal.ToString();

                            if (!modDocente.IsCodRegimenCesantiasFMGNull)
                                ddlRegimenCesantiasFMG.SelectedValue = modDocente.CodRegimenCesantiasFMG.ToString();

                            if (!modDocente.IsCodTipoVinculacionNull)
                                ddlTipovinculacion.SelectedValue = modDocente.CodTipoVinculacion.ToString();
                            //recargar la vinculación si la configuración está desactivada
                            if (_motor.LeerConfiguracion(6424, "N") != "S" && !modDocente.IsRegimenPensionesNull)
                                ddlTipovinculacion.SelectedValue = modDocente.RegimenPensiones.ToString();

                            if (!modDocente.IsCodNormaVinculacionNull)
                                ddlNormaVinculacion.SelectedValue = modDocente.CodNormaVinculacion.ToString();

                            if (!modDocente.IsConPasivoFMGNull)
                                ddlConPasivoFMG.SelectedValue = modDocente.ConPasivoFMG.ToString();

                            List<OrigenVinculacionDocumento> documentos = modDocente.CargarDocumentos(_numVinculacion);
                        }
                        else if (modelo != null && modelo.CODENTIDAD != codEntidad)
                        {
                            // Reached only when the continuity data belongs to an entity code
                            // other than this one.
                            cargarDatosOtraEntidad(modelo);
                        }
                        else
                            throw new ApplicationException(string.Format("No se puede editar. No se encontro el registro con identificador {0}", _numVinculacion));
                    }
                }
            }
        }

        /// <summary>
        /// Prefills from a portability Docente entry. It binds and locks the employee's
        /// vinculaciones as CargarDatos does, then copies only those of five fields that have
        /// values. NUMVINCULACION must have a value, or .Value throws.
        /// </summary>
        void CargarDatos(FendaNo.Modelo.PE.PEParticular.Docente_MPP Modelo)
        {
            using (DocentePrc modDoc = new DocentePrc(_motor))
            {
                using (ClasesGeneralesPrc modCG = new ClasesGeneralesPrc(_motor))
                {
                    txtCodEmpleado.Text = modCG.ObtenerCodEmpleado(Modelo.NUMVINCULACION.Value).ToString();
                    CargarVinculaciones();
                    txtCodEmpleado.ReadOnly = true;
                    ddlVinculacion.Enabled = false;


                    if (Modelo.CESANTIASPAGADAS.HasValue)
                        txtCesantiasPagadas.Text = Modelo.CESANTIASPAGADAS.Value.ToString();

                    if (!string.IsNullOrWhiteSpace(Modelo.CONPASIVO))
                        ddlConPasivo.SelectedValue = Modelo.CONPASIVO;

                    if (Modelo.REGIMENPENSIONES.HasValue)
                        ddlRegimenPensiones.SelectedValue = Modelo.REGIMENPENSIONES.Value.ToString();


                    if (Modelo.CODREGIMENPENSION.HasValue)
                        ddlRegimenPension.SelectedValue = Modelo.CODREGIMENPENSION.Value.ToString();

                    if (Modelo.CODREGIMENCESANTIA.HasValue)
                        ddlRegimenCesantia.SelectedValue = Modelo.CODREGIMENCESANTIA.Value.ToString();

                    if (Modelo.CODSITUADOFISCAL.HasValue)
                        ddlSituadoFiscal.SelectedValue = Modelo.CODSITUADOFISCAL.Value.ToString();
                }
            }
        }

        /// <summary>
        /// Validates, optionally checks documents, then inserts or updates with the same twelve
        /// values. With configuration 6424 on, it then pushes the chosen vinculación type into the
        /// latest VinculacionDet. Any exception stops the remaining steps and is logged and shown.
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarFormulario();

                // Read before saving; the hidden field still holds the value set on the first load
                // of a portability insert.
                bool esPortabilidad = hdEsPortabilidad.Value.Equals("1");

                using (DocentePrc modDocente = new DocentePrc(_motor))
                {
                    if (_motor.LeerConfiguracion(6424, "N") == "S")
                    {
                        // With configuration 6424 on, the documents of the selected vinculación
                        // are checked before anything is written, and a throw here prevents the
                        // save.
                        modDocente.ValidarDocumentos(Convert.ToDecimal(ddlVinculacion.SelectedValue));
                    }

                    // Both calls take the same arguments in the same order. Dropdown values are
                    // passed as raw strings, and txtCesantiasPagadas may be empty because
                    // ValidarFormulario allows that.
                    if (_modo.Equals("U"))
                        modDocente.Actualizar(     Convert.ToDecimal(ddlVinculacion.SelectedValue),
                                                    txtCesantiasPagadas.Text,
                                                    ddlConPasivo.SelectedValue,
                                                    ddlRegimenPensiones.SelectedValue,
                                                    ddlRegimenPension.SelectedValue,
                                                    ddlRegimenCesantia.SelectedValue,
                                                    ddlSituadoFiscal.SelectedValue,
                                                    ddlRegimenCesantiasFMG.SelectedValue,
                                                    ddlNormaVinculacion.SelectedValue,
                                                    ddlTipovinculacion.SelectedValue,
                                                    ddlConPasivoFMG.SelectedValue,
                                                    ddlEsFallo.SelectedValue);
                    else
                        modDocente.Insertar(Convert.ToDecimal(ddlVinculacion.SelectedValue),
                                                    txtCesantiasPagadas.Text,
                                                    ddlConPasivo.SelectedValue,
                                                    ddlRegimenPensiones.SelectedValue,
                                                    ddlRegimenPension.SelectedValue,
                                                    ddlRegimenCesantia.SelectedValue,
                                                    ddlSituadoFiscal.SelectedValue,
                                                    ddlRegimenCesantiasFMG.SelectedValue,
                                                    ddlNormaVinculacion.SelectedValue,
                                                    ddlTipovinculacion.SelectedValue,
                                                    ddlConPasivoFMG.SelectedValue,
                                                    ddlEsFallo.SelectedValue);

                    //actualizar el tipo de vinculación si la config esta activa y el empleado ya cuenta con una vinculacionDet
                    if (_motor.LeerConfiguracion(6424, "N") == "S")
                    {
                        
                        // Only the most recent existing VinculacionDet is updated, and nothing is
                        // updated when the vinculación has none. txtCodEmpleado must hold a number
                        // here for the conversion.
                        using (VinculacionDetPrc modVDet = new VinculacionDetPrc(_motor))
                        {
                            VinculacionDet_MPP detExistente = modVDet.SeleccionarUltimaVincDetExistente(Convert.ToDecimal(ddlVinculacion.SelectedValue));
                            if(detExistente != null)
                                modVDet.ActualizarTipoVinculacion(Convert.ToDecimal(ddlVinculacion.SelectedValue), detExistente.VINCULACIONDET, Convert.ToDecimal(ddlTipovinculacion.SelectedValue), Convert.ToDecimal(txtCodEmpleado.Text));
                        }
                    }

                }

                // A portability insert stays on the page and shows pnlMensajePie; every other save
                // calls RedireccionDesdeCRUD with "S".
                if (_modo.Equals("I") & esPortabilidad)

                    pnlMensajePie.Visible = true;
                
                else
                
                    RedireccionDesdeCRUD(null, null, "S");

            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Runs when the employee code changes on postback and rebinds the vinculaciones for the
        /// new code.
        /// </summary>
        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // CargarVinculaciones handles its own errors, so this catch only sees failures
                // from DocentePrc.
                CargarVinculaciones();

                using (DocentePrc modDocente = new DocentePrc(_motor))
                {
                    List<OrigenVinculacionDocumento> documentos = modDocente.CargarDocumentos(_numVinculacion);
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Validates the typed code and binds that employee's vinculaciones into ddlVinculacion.
        /// With configuration 6424 on, it also prefills from the continuity service for the
        /// selected vinculación. Every failure writes its message to lblMensajes and leaves the
        /// list empty.
        /// </summary>
        void CargarVinculaciones()
        {
            // Holds ValidaEmpleado's result; an empty string means the employee was not found.
            string x = "";
            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string EstadoContinuidad = "";
            try
            {
                using (ClasesGeneralesBD modPRO = new ClasesGeneralesBD(_motor))
                {
                    // Example: "123" passes, is checked with ValidaEmpleado(123), and its
                    // vinculaciones are listed. An empty or non-numeric code goes to the "no es
                    // válido" error.
                    if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    {
                        x = modPRO.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                        if (x != "")
                        {

                            VinculacionesLsSel2 modVinLS = new VinculacionesLsSel2(_motor, false, (Int64.Parse(txtCodEmpleado.Text)));

                            modVinLS.CargarDatos();

                            ddlVinculacion.DataSource = modVinLS.DataSource;

                            ddlVinculacion.DataTextField = modVinLS.DataTextField;

                            ddlVinculacion.DataValueField = modVinLS.DataValueField;

                            // After DataBind the first item becomes the selected one, and the
                            // continuity lookup below uses that vinculación.
                            ddlVinculacion.DataBind();

                            if (_motor.LeerConfiguracion(6424, "N") == "S")
                            {
                                using (VinculacionPrc modV = new VinculacionPrc(_motor))
                                {
                                    Vinculacion_MPP vinculacion = modV.SeleccionarModelo(Convert.ToDecimal(ddlVinculacion.SelectedValue));
                                    using (var modValidarContinuidad = new ValidarContinuidadPrc(_motor))
                                    {
                                        // Unlike CargarDatos, a missing posesión date is always an
                                        // error here, since there is no stored record to fall back
                                        // on.
                                        if (!vinculacion.POSESIONFECHA.HasValue)
                                            throw new ApplicationException("El Docente no tiene Fecha de posesión registrada en el sistema.");

                                        FM.Modelo.EmpleadoEntidadActiva modelo = null;
                                        modelo = modValidarContinuidad.ContinuidadConCesantiasApi(vinculacion.CODEMPLEADO, (DateTime)vinculacion.POSESIONFECHA, true);

                                        var codEntidad = Convert.ToDecimal(_motor.LeerEscalar("SELECT CODENTIDAD FROM ENTIDAD_TH WHERE CODCONEXION = '" + EscaparSql(_motor.Certificado.Entidad) + "'", 0));


                                        // Any non-null continuity result prefills the form,
                                        // without comparing its entity with this one.
                                        if (modelo != null)
                                            cargarDatosOtraEntidad(modelo);
                                    }
                                }
                            }
                        }
                        else
                        {
                            throw new ApplicationException("El Empleado no existe");
                        }
                    }
                    else
                    {
                        throw new ApplicationException("El Código del Empleado no es válido");
                    }
                }

                // This check sits after the using block, so an employee with no vinculaciones is
                // reported through the same catch.
                if (ddlVinculacion.Items.Count == 0)
                {
                    throw new ApplicationException("No existe vinculacion para este empleado");
                }
            }
            catch (Exception ex)
            {
                // On any failure the list is emptied and its data source dropped, so no stale
                // vinculación stays selected and ValidarFormulario rejects a save.
                lblMensajes.Text = ex.Message;
                ddlVinculacion.DataBind();
                ddlVinculacion.Items.Clear();
                ddlVinculacion.DataSource = null;
            }
        }

        /// <summary>
        /// Throws on the first broken rule, and btnAceptar_Click shows that message. Cesantías
        /// pagadas is optional but, when given, must be a number above zero: "0" fails the second
        /// check, while "250" passes.
        /// </summary>
        private void ValidarFormulario()
        {
            if (string.IsNullOrEmpty(txtCodEmpleado.Text))

                throw new ApplicationException("El empleado no es válido");

            if (string.IsNullOrEmpty(ddlVinculacion.SelectedValue))

                throw new ApplicationException("La vinculación no es válida");

            if(!string.IsNullOrEmpty(txtCesantiasPagadas.Text))
            {
                if (!Validar.EsNumero(txtCesantiasPagadas.Text))
                    throw new ApplicationException("El valor de cesantias pagadas no es válido");

                if (Convert.ToDecimal(txtCesantiasPagadas.Text) <= 0)
                    throw new ApplicationException("El valor de cesantias pagadas debe ser mayor a cero (0)");
            }
        }

        #region  Eventos Heredados IUserControl

        /// <summary>
        /// Passes true for all four flags of ConfigurarBotones.
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);

        }

        /// <summary>
        /// Deletes the Docente record for the vinculación held in hdNumVinculacion, then redirects
        /// with the "D" flag. With an empty hidden field nothing happens.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                if (!hdNumVinculacion.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (DocentePrc modDocente = new DocentePrc(_motor))
                        modDocente.Eliminar(decimal.Parse(hdNumVinculacion.Value));

                    RedireccionDesdeCRUD(null, null, "S", "D");
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        
        #endregion
        /// <summary>
        /// Copies continuity data from another entity into the form. Every numeric field passes
        /// through Int64, which rounds decimals to the nearest integer (halves to even) and turns
        /// null into 0. That is why the later checks require values above 0, and why cesantías are
        /// captured beforehand.
        /// </summary>
        public void cargarDatosOtraEntidad(FM.Modelo.EmpleadoEntidadActiva modelo)
        {
            // Captured before the conversions so the text box shows the original amount. Otherwise
            // 1500.75 would become 1501 and null would become 0.
            var cesantiasPagadas = modelo.InformacionDocente.CESANTIASPAGADAS;
            modelo.CODEMPLEADO =  Convert.ToDecimal(Convert.ToInt64(modelo.CODEMPLEADO));
            modelo.NUMVINCULACION = Convert.ToDecimal(Convert.ToInt64(modelo.NUMVINCULACION));
            modelo.CODNIVELCONTRATACION = Convert.ToDecimal(Convert.ToInt64(modelo.CODNIVELCONTRATACION));
            modelo.CODSITUACIONLABORAL = Convert.ToDecimal(Convert.ToInt64(modelo.CODSITUACIONLABORAL));
            modelo.CODCALENDARIO = Convert.ToDecimal(Convert.ToInt64(modelo.CODCALENDARIO));
            modelo.CODCONTINUIDADMOTIVO = Convert.ToDecimal(Convert.ToInt64(modelo.CODCONTINUIDADMOTIVO));
            modelo.CODEMPRESACONTINUIDAD = Convert.ToDecimal(Convert.ToInt64(modelo.CODEMPRESACONTINUIDAD));
            modelo.CODENTIDAD = Convert.ToDecimal(Convert.ToInt64(modelo.CODENTIDAD));

            modelo.InformacionDocente.CODVINCULACIONTIPO = Convert.ToDecimal(Convert.ToInt64(modelo.InformacionDocente.CODVINCULACIONTIPO));
            modelo.InformacionDocente.CODNORMAVINCULACION  = Convert.ToDecimal(Convert.ToInt64(modelo.InformacionDocente.CODNORMAVINCULACION));
            modelo.InformacionDocente.NUMVINCULACION = Convert.ToDecimal(Convert.ToInt64(modelo.InformacionDocente.NUMVINCULACION));
            modelo.InformacionDocente.CESANTIASPAGADAS = Convert.ToDecimal(Convert.ToInt64(modelo.InformacionDocente.CESANTIASPAGADAS));
            modelo.InformacionDocente.CODREGIMENCESANTIA = Convert.ToDecimal(Convert.ToInt64(modelo.InformacionDocente.CODREGIMENCESANTIA));
            modelo.InformacionDocente.CODREGIMENCESANTIASFG= Convert.ToDecimal(Convert.ToInt64(modelo.InformacionDocente.CODREGIMENCESANTIASFG));
            modelo.InformacionDocente.CODSITUADOFISCAL = Convert.ToDecimal(Convert.ToInt64(modelo.InformacionDocente.CODSITUADOFISCAL));
            modelo.InformacionDocente.REGIMENPENSIONES = Convert.ToDecimal(Convert.ToInt64(modelo.InformacionDocente.REGIMENPENSIONES));
            modelo.InformacionDocente.CODREGIMENPENSION = Convert.ToDecimal(Convert.ToInt64(modelo.InformacionDocente.CODREGIMENPENSION));
            

            //Llenar campos de DocenteUC
            txtCodEmpleado.Text = modelo.CODEMPLEADO.ToString();
            // The employee code is locked, while ddlVinculacion is left as it was bound.
            txtCodEmpleado.ReadOnly = true;
            if (cesantiasPagadas != null)
                txtCesantiasPagadas.Text = cesantiasPagadas.ToString();

            // String flags are assigned only when non-empty and numeric codes only when above 0,
            // so missing data keeps the current selections.
            if (!string.IsNullOrEmpty(modelo.InformacionDocente.CONPASIVO))
                ddlConPasivo.SelectedValue = modelo.InformacionDocente.CONPASIVO;

            if (modelo.InformacionDocente.REGIMENPENSIONES != null && modelo.InformacionDocente.REGIMENPENSIONES > 0)
                ddlRegimenPensiones.SelectedValue = modelo.InformacionDocente.REGIMENPENSIONES.ToString();

            if (modelo.InformacionDocente.CODREGIMENPENSION != null && modelo.InformacionDocente.CODREGIMENPENSION > 0 )
                ddlRegimenPension.SelectedValue = modelo.InformacionDocente.CODREGIMENPENSION.ToString();

            if (modelo.InformacionDocente.CODREGIMENCESANTIA != null && modelo.InformacionDocente.CODREGIMENCESANTIA > 0)
                ddlRegimenCesantia.SelectedValue = modelo.InformacionDocente.CODREGIMENCESANTIA.ToString();

            if (modelo.InformacionDocente.CODSITUADOFISCAL != null && modelo.InformacionDocente.CODSITUADOFISCAL > 0)
                ddlSituadoFiscal.SelectedValue = modelo.InformacionDocente.CODSITUADOFISCAL.ToString();

            if (modelo.InformacionDocente.CODREGIMENCESANTIASFG != null && modelo.InformacionDocente.CODREGIMENCESANTIASFG > 0)
                ddlRegimenCesantiasFMG.SelectedValue = modelo.InformacionDocente.CODREGIMENCESANTIASFG.ToString();

            if (modelo.InformacionDocente.CODVINCULACIONTIPO != null && modelo.InformacionDocente.CODVINCULACIONTIPO > 0)
                ddlTipovinculacion.SelectedValue = modelo.InformacionDocente.CODVINCULACIONTIPO.ToString();

            if (modelo.InformacionDocente.CODNORMAVINCULACION != null && modelo.InformacionDocente.CODNORMAVINCULACION > 0)
                ddlNormaVinculacion.SelectedValue = modelo.InformacionDocente.CODNORMAVINCULACION.ToString();

            if (!string.IsNullOrEmpty(modelo.InformacionDocente.CONPASIVOFMG))
                ddlConPasivoFMG.SelectedValue = modelo.InformacionDocente.CONPASIVOFMG;
        }

        /// <summary>
        /// With configuration 6424 on, looks up continuity for the newly chosen vinculación. A
        /// result prefills the form; no result resets the lists and defaults through CargueInicial.
        /// With the configuration off, nothing happens.
        /// </summary>
        protected void ddlVinculacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (_motor.LeerConfiguracion(6424, "N") == "S")
                {
                    using (VinculacionPrc modV = new VinculacionPrc(_motor))
                    {
                        Vinculacion_MPP vinculacion = modV.SeleccionarModelo(Convert.ToDecimal(ddlVinculacion.SelectedValue));
                        // As in CargarVinculaciones, a missing posesión date is an error, shown
                        // without changing the form.
                        if (!vinculacion.POSESIONFECHA.HasValue)
                            throw new ApplicationException("El Docente no tiene Fecha de posesión registrada en el sistema.");
                        using (var modValidarContinuidad = new ValidarContinuidadPrc(_motor))
                        {
                            FM.Modelo.EmpleadoEntidadActiva modelo = null;
                            modelo = modValidarContinuidad.ContinuidadConCesantiasApi(vinculacion.CODEMPLEADO, (DateTime)vinculacion.POSESIONFECHA, true);

                            var codEntidad = Convert.ToDecimal(_motor.LeerEscalar("SELECT CODENTIDAD FROM ENTIDAD_TH WHERE CODCONEXION = '" + EscaparSql(_motor.Certificado.Entidad) + "'", 0));

                            if (modelo != null)
                                cargarDatosOtraEntidad(modelo);
                            else
                                CargueInicial();

                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
    }
}
