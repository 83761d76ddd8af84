/*
 * Edits one evaluation record in a web form. It either creates the record (Modo "I") or updates an
 * existing one (Modo "U", keyed by the Consecutivo request parameter). Page_Load binds the
 * interpretation and class lists, and in update mode CargarDatos fills the form and locks fields
 * according to the stored state. Changing the class refills the type list through
 * FillTipoEvaluacion, and changing the type or the start date recalculates end and closing dates
 * and the previous-version checkbox through AsigaFechaFinSemestral, TieneNuevaVersion and
 * ValidaVersion. On accept, validarFormulario and ValidaEvaluacionAdministrativoSemestral must
 * both pass before EvaluacionBD inserts or updates the row and the page redirects, and user
 * messages are written to lblMensajes.
 */
#region Using
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.ED.BD;
using EvbeLio.EO.Modelo;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Web;
#endregion
namespace EvbeLio.EL
{
    public class EvaluacionUC : System.Web.UI.UserControl
    {
        #region Metodos de eventos

        #region Eventos del control
        /// <summary>
        /// Request parameter Modo, read on every load: "I" inserts, "U" updates, and any other
        /// value makes btnAceptar_Click show a missing-parameter message instead of saving.
        /// </summary>
        private string sModo;
        /// <summary>
        /// Rebuilt on each request in Page_Load from the session's Certificado; every data class in
        /// this control is created with it.
        /// </summary>
        private Motor Motor;
        private BuscarDescripcionEvaluacion bsBuscarDescripcionEvaluacion;
        protected AjaxControlToolkit.CalendarExtender CaltxtFechaIni;
        protected AjaxControlToolkit.CalendarExtender CaltxtFechaFin;
        protected AjaxControlToolkit.CalendarExtender CaltxtFechaCierre;
        protected TextBox txtCodEvaluacion;
        protected TextBox txtEvaluacion;
        protected DropDownList ddlEvaluacionClase;
        protected DropDownList ddlCodEvaluacionTipo;
        protected DropDownList ddlCodEvaluacionInterpretacion;
        protected DropDownList ddlEstado;
        protected TextBox txtFechaIni;
        protected TextBox txtFechaFin;
        protected TextBox txtFechaCierre;
        protected CheckBox chkVersionAnterior;
        protected TextBox txtObs;
        protected Button btnAceptar;
        protected Label lblMensajes;
        /// <summary>
        /// One class/type pair parsed from the configuration string in TieneNuevaVersion; both
        /// parts are kept as strings so they compare directly with the dropdowns' SelectedValue.
        /// </summary>
        public class EntidadClaseTipoEvaluacion
        {
            public string Clase { get; set; }
            public string Tipo { get; set; }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Must run here because on postback the control's event handlers fire after Page_Load,
            // and all of them use Motor.
            this.Motor = new Motor((Certificado)Page.Session["Certificado"]);
            this.sModo = this.Page.Request.Params["Modo"];
            // The search script is registered on every request, postbacks included.
            this.Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            if (!Page.IsPostBack)
            {
                //Carga los valores de los combobox correspondientes
                EvaluacionInterpretacionLsSel evInterpretacionLsSel = new EvaluacionInterpretacionLsSel(this.Motor, false);
                // The interpretation and class lists are bound only on the first request, not on
                // postbacks.
                evInterpretacionLsSel.CargarDatos();
                this.ddlCodEvaluacionInterpretacion.DataSource = evInterpretacionLsSel.DataSource;
                this.ddlCodEvaluacionInterpretacion.DataTextField = evInterpretacionLsSel.DataTextField;
                this.ddlCodEvaluacionInterpretacion.DataValueField = evInterpretacionLsSel.DataValueField;
                this.ddlCodEvaluacionInterpretacion.DataBind();

                // The class list is bound before FillTipoEvaluacion below, which reads its
                // selected value to choose the types.
                EvaluacionClase evaluacionclase = new EvaluacionClase(this.Motor, false);
                evaluacionclase.CargarDatos();
                this.ddlEvaluacionClase.DataSource = evaluacionclase.DataSource;
                this.ddlEvaluacionClase.DataTextField = evaluacionclase.DataTextField;
                this.ddlEvaluacionClase.DataValueField = evaluacionclase.DataValueField;
                this.ddlEvaluacionClase.DataBind();

                // New records start in state "Registrado".
                this.ddlEstado.SelectedValue = "Registrado";

                // The third state option stays unavailable until CargarDatos enables it for a
                // loaded record whose state is "H" or "A".
                this.ddlEstado.Items[2].Enabled = false;
                try
                {
                    // With no class items or a non-integer value this parse throws, and the empty
                    // catch leaves the type list unbound.
                    int CodEvaluacionClase = int.Parse(this.ddlEvaluacionClase.SelectedItem.Value.ToString());
                    FillTipoEvaluacion(CodEvaluacionClase);
                }
                catch { }

                // The record is loaded after both lists are bound so CargarDatos can select stored
                // values inside them; Consecutivo must parse as a decimal.
                if (sModo == "U"){
                    //Cargamos lo registros de la tabla Evaluacion
                    this.CargarDatos(decimal.Parse(this.Page.Request.Params["Consecutivo"]));

                }
            }
        }

        //Trae los datos que estan en Evaluacion_TED, para contruir el ddl correspondiente
        public void FillTipoEvaluacion(int CodigoClase) {
            try {
                // Both branches ask EvaluacionDesempeno for the type string of the given class and
                // pass it to EvaluacionTipoLsSel. They differ only in the extra value 6 passed
                // when configuration 1031 (default "S") reads anything other than "N".
                if (Motor.LeerConfiguracion(1031, "S") == "N")
                {
                    EvaluacionDesempeno EvDes = new EvaluacionDesempeno(this.Motor);
                    String TipoEvaluacion = EvDes.Get_TiposEvaluacion(CodigoClase);
                    EvaluacionTipoLsSel EvTipo = new EvaluacionTipoLsSel(this.Motor, true, TipoEvaluacion);
                    EvTipo.CargarDatos();
                    this.ddlCodEvaluacionTipo.DataSource = EvTipo.DataSource;
                    this.ddlCodEvaluacionTipo.DataTextField = EvTipo.DataTextField;
                    this.ddlCodEvaluacionTipo.DataValueField = EvTipo.DataValueField;
                    this.ddlCodEvaluacionTipo.DataBind();
                }
                else {
                    decimal PreAprobado=6;
                    EvaluacionDesempeno EvDes = new EvaluacionDesempeno(this.Motor);
                    String TipoEvaluacion = EvDes.Get_TiposEvaluacion(CodigoClase);
                    EvaluacionTipoLsSel EvTipo = new EvaluacionTipoLsSel(this.Motor, true, TipoEvaluacion, PreAprobado);
                    EvTipo.CargarDatos();
                    this.ddlCodEvaluacionTipo.DataSource = EvTipo.DataSource;
                    this.ddlCodEvaluacionTipo.DataTextField = EvTipo.DataTextField;
                    this.ddlCodEvaluacionTipo.DataValueField = EvTipo.DataValueField;
                    this.ddlCodEvaluacionTipo.DataBind();
                }
            }
            catch (Exception e){
                // Errors are written to the console only, so a failure leaves the type list as it
                // was and puts nothing in lblMensajes.
                Console.WriteLine(e.ToString());
            }
        }        
        //Método que obtiene los valores registrados de la tabla Evaluacion
        private void CargarDatos(decimal dConsecutivo)
        {
            try
            {
                // Reads by consecutive number; the form is filled only when exactly one row comes
                // back, otherwise the row count is shown, e.g. "Registros leidos=0".
                using (EvaluacionBD Evalua = new EvaluacionBD(this.Motor))
                {
                    Evalua.Seleccionar(dConsecutivo);
                    EvaluacionDs.Evaluacion_TEDDataTable Datos = (EvaluacionDs.Evaluacion_TEDDataTable)Evalua.DataSource;
                    //si el número de registro es igual a 1 continua
                    if (Datos.Rows.Count == 1)
                    {
                        //El registro a leer
                        EvaluacionDs.Evaluacion_TEDRow Dr = (EvaluacionDs.Evaluacion_TEDRow)Datos.Rows[0];

                        // The key shown is the requested number, which btnAceptar_Click later
                        // parses back as the key for Actualizar.
                        txtCodEvaluacion.Text = dConsecutivo.ToString();
                        txtEvaluacion.Text = Dr.Evaluacion == null ? "" : Dr.Evaluacion;

                        // Stored as "S" or "N"; any value other than "S" leaves the box unchecked.
                        if (Dr.EsVersionAnterior == "S" )
                        {                            
                            chkVersionAnterior.Checked = true;
                        }
                        else
                        {
                            chkVersionAnterior.Checked = false;
                        }
                        //Se busca el item de la lista desplegable que contenga el mismo valor a buscar
                        ddlEvaluacionClase.SelectedIndex = ddlEvaluacionClase.Items.IndexOf(ddlEvaluacionClase.Items.FindByValue(Dr.CodEvaluacionClase.ToString()));

                        // The type list depends on the class, so it is refilled for the stored
                        // class before the stored type is looked up. Without this, FindByValue
                        // would search the list built for the default class in Page_Load.
                        if (ddlEvaluacionClase.SelectedItem.Text != "(todo)")
                        {
                            int CodEvaluacionClase = int.Parse(this.ddlEvaluacionClase.SelectedItem.Value.ToString());
                            FillTipoEvaluacion(CodEvaluacionClase);
                            // When FindByValue finds nothing, IndexOf(null) gives -1, and setting
                            // SelectedIndex to -1 clears the selection.
                            ddlCodEvaluacionTipo.SelectedIndex = ddlCodEvaluacionTipo.Items.IndexOf(ddlCodEvaluacionTipo.Items.FindByValue(Dr.CodEvaluacionTipo.ToString()));

                        }
                        //Se busca el item de la lista desplegable que contenga el mismo valor a buscar
                        ddlCodEvaluacionInterpretacion.SelectedIndex = ddlCodEvaluacionInterpretacion.Items.IndexOf(ddlCodEvaluacionInterpretacion.Items.FindByValue(Dr.CodEvaluacionInterpretacion.ToString()));
                        //Se rellena con casilla con la fecha 
                        txtFechaIni.Text = Dr.FechaIni.ToShortDateString();
                        txtFechaFin.Text = Dr.FechaFin.ToShortDateString();
                        txtFechaCierre.Text = Dr.FechaCierre.ToShortDateString();
                        //El campo observacion puede ser nulo
                        if (!Dr.IsObsNull())
                            txtObs.Text = Dr.Obs == null ? "" : Dr.Obs;
                        // The stored state selects the matching option, and the two checks below
                        // read this selection to decide what stays editable.
                        ddlEstado.SelectedIndex = ddlEstado.Items.IndexOf(ddlEstado.Items.FindByValue(Dr.Estado.ToString()));

                        //Deshabilitando los campos para sólo permitir editar los campos estado y observación
                        txtFechaIni.Enabled = false;
                        // In update mode the dates, version flag, type and class are always
                        // locked. Description, interpretation, state and observations stay
                        // editable unless one of the state rules below locks them.
                        txtFechaFin.Enabled = false;
                        txtFechaCierre.Enabled = false;
                        chkVersionAnterior.Enabled = false;
                        ddlCodEvaluacionTipo.Enabled = false;
                        ddlEvaluacionClase.Enabled = false;

                        //Si el estado es Habilitar
                        if (ddlEstado.SelectedItem.Value.ToString() == "H")
                        {
                            // State "H" locks every field, including the state list itself. The
                            // third state option is enabled even though the list cannot be
                            // changed.
                            txtEvaluacion.Enabled = false;
                            ddlCodEvaluacionTipo.Enabled = false;
                            ddlCodEvaluacionInterpretacion.Enabled = false;
                            txtFechaIni.Enabled = false;
                            txtFechaFin.Enabled = false;
                            txtFechaCierre.Enabled = false;

                            this.ddlEstado.Items[2].Enabled = true;
                            this.ddlEstado.Enabled = false;
                            txtObs.Enabled = false;
                            ddlEvaluacionClase.Enabled = false;
                            chkVersionAnterior.Enabled = false;
                        }
                        //Si el estado es Aprobar
                        if (ddlEstado.SelectedItem.Value.ToString() == "A")
                        {
                            // State "A" leaves only the description and the state list editable,
                            // and the third state option becomes selectable.
                            ddlCodEvaluacionTipo.Enabled = false;
                            ddlCodEvaluacionInterpretacion.Enabled = false;
                            txtFechaIni.Enabled = false;
                            txtFechaFin.Enabled = false;
                            txtFechaCierre.Enabled = false;
                            //Habilitando la opción Habilitar
                            this.ddlEstado.Items[2].Enabled = true;
                            this.ddlEstado.Enabled = true;
                            txtObs.Enabled = false;
                            ddlEvaluacionClase.Enabled = false;
                            chkVersionAnterior.Enabled = false;
                        }
                    }
                    else
                    {
                        //Mostrando un mensaje si no se puede editar, el registro
                        this.lblMensajes.Text = "No se puede editar. Registros leidos=" + Datos.Rows.Count.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any database or conversion error shows only its message; fields filled before
                // the error keep their values.
                this.lblMensajes.Text = ex.Message;
            }
        }
        //Método que valida el campo a ingresar
        private string validarFormulario()
        {
            // Checks run in a fixed order and only the first failure is returned; an empty string
            // means the form passed. Description must be 1 to 50 characters and observations at
            // most 254. Example: an empty description together with a bad start date returns only
            // the description message.
            string resultado = "";
            if (txtEvaluacion.Text == "")
                resultado = "Debe ingresar la Descripcion para la evaluación";
            else if (txtEvaluacion.Text.Length > 50)
                resultado = "El nombre de la evaluación es demasiado largo";
            else if (ddlCodEvaluacionTipo.Items.Count == 0)
                resultado = "Debe escoger un Tipo de evaluación";
            else if (ddlEvaluacionClase.SelectedItem.Text == "(todo)")
                resultado = "Debe escoger un Tipo de clase evaluación";
            else if (ddlCodEvaluacionTipo.SelectedItem.Text == "(todo)")
                resultado = "Debe escoger un Tipo de tipo evaluación";
            else if (ddlCodEvaluacionInterpretacion.Items.Count == 0)
                resultado = "Debe escoger un Tipo de Interpretacion";
            else if (txtFechaIni.Text == "" || !Validar.EsFecha(txtFechaIni.Text))
                resultado = "La Fecha Inicial no es válida";
            else if (txtFechaFin.Text == "" || !Validar.EsFecha(txtFechaFin.Text))
                resultado = "La Fecha Final no es válida";
            else if (txtFechaCierre.Text == "" || !Validar.EsFecha(txtFechaCierre.Text))
                resultado = "La Fecha de Cierre no es válida";
            else if (txtObs.Text.Length > 254)
                resultado = "La longitud de la observacion excede los 255 caracteres";

            return resultado;
        }

        //Evento que se ejecuta al dar click en botón aceptar(insertar-Actualizar)
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            string resultado = "";
            string Observacion = string.Empty;

            resultado = this.validarFormulario();
            if (resultado == "")
            {

                #region Bloque validar cuando los de evaluaciones son 1 y Semestral
                // Runs only after validarFormulario passes, so its date parsing sees fields that
                // already passed Validar.EsFecha; when it returns false it has already written its
                // reason to lblMensajes.
                if (this.ValidaEvaluacionAdministrativoSemestral())
                {
                    #region Bloque insertar nueva evaluacion
                    decimal Consecutivo;
                    Consecutivo = 0;
                    try
                    {
                        using (EvaluacionBD Evalua = new EvaluacionBD(this.Motor))
                        {
                            // An empty observation is stored as a single space rather than an
                            // empty string.
                            if (txtObs.Text != "")
                            {
                                Observacion = txtObs.Text;
                            }
                            else
                            {
                                Observacion = " ";
                            }
                            if (this.sModo == "I")
                            {
                                // The new key is taken from the sequence "Evaluacion_TED" before
                                // the insert. The version flag is sent as "S" or "N" from the
                                // checkbox.
                                Consecutivo = decimal.Parse(this.Motor.ValorSecuencia("Evaluacion_TED").ToString());
                                Evalua.Insertar(Consecutivo, this.txtEvaluacion.Text, decimal.Parse(this.ddlCodEvaluacionTipo.SelectedItem.Value),
                                                         decimal.Parse(this.ddlCodEvaluacionInterpretacion.SelectedItem.Value),
                                                         Fecha.ParseFecha(this.txtFechaIni.Text), Fecha.ParseFecha(this.txtFechaFin.Text),
                                                         Fecha.ParseFecha(this.txtFechaCierre.Text), Observacion,
                                                         ddlEstado.SelectedItem.Value.ToString(), decimal.Parse(ddlEvaluacionClase.SelectedItem.Value.ToString()), Convert.ToString(chkVersionAnterior.Checked ? 'S' : 'N'));
                                this.lblMensajes.Text = "Se guardo con Exito la evaluación";
                                this.LimpiarControles();
                                // The form is cleared and the message set before the redirect
                                // leaves the page.
                                Response.Redirect(NavegarControl.Ejecutar(this, "Evaluación", this.sModo));
                            }
                            else if (this.sModo == "U")
                            {
                                // The update uses the key in txtCodEvaluacion, filled by
                                // CargarDatos, and sends the same fields as the insert, including
                                // those locked in the form.
                                Evalua.Actualizar(decimal.Parse(this.txtCodEvaluacion.Text), this.txtEvaluacion.Text, decimal.Parse(this.ddlCodEvaluacionTipo.SelectedItem.Value),
                                                         decimal.Parse(this.ddlCodEvaluacionInterpretacion.SelectedItem.Value),
                                                         Fecha.ParseFecha(this.txtFechaIni.Text), Fecha.ParseFecha(this.txtFechaFin.Text),
                                                         Fecha.ParseFecha(this.txtFechaCierre.Text),
                                                         Observacion,
                                                         ddlEstado.SelectedItem.Value.ToString(), decimal.Parse(ddlEvaluacionClase.SelectedItem.Value.ToString()), Convert.ToString(chkVersionAnterior.Checked ? 'S' : 'N'));
                                // Only the update path sets the navigation target to the
                                // evaluation filter control before redirecting.
                                Session["Navegar"] = new Navegar(enumModoNavegar.Buscar, "Default.aspx?IdControl=EvaluacionFltUC");
                                Response.Redirect(NavegarControl.Ejecutar(this, "Evaluación", this.sModo));
                            }
                            else
                                this.lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors from the sequence, number or date parsing, or the database all
                        // end here and show only their message.
                        lblMensajes.Text = ex.Message;
                    }
                    #endregion
                }
                #endregion
            }
            else
                lblMensajes.Text = resultado;
        }

        /// <summary>
        /// Applies fixed calendar windows to class "1" evaluations of type "Semestral" or "Anual".
        /// On failure it writes the reason to lblMensajes and returns false.
        /// </summary>
        public bool ValidaEvaluacionAdministrativoSemestral() {
            
            // The type is matched on its trimmed display text, not its value, and the single &
            // evaluates both comparisons.
            if (ddlEvaluacionClase.SelectedItem.Value.ToString() == "1" & ddlCodEvaluacionTipo.SelectedItem.Text.ToString().Trim() == "Semestral") {
               
                try
                {
                    DateTime FechaCierre, FechaInicio, FechaFin, FechaInicioMin1, FechaInicioMin2, FechaFinMin1, FechaFinMin2, FechaLimite, FechaLimite2;
                    int AnyoSumar = 0;

                    FechaCierre = DateTime.Parse(txtFechaCierre.Text);
                    FechaInicio = DateTime.Parse(txtFechaIni.Text);
                    FechaFin = DateTime.Parse(txtFechaFin.Text);

                    // First semester: starts 1 Feb of the start year, ends 31 Jul, and must close
                    // by 15 Aug.
                    FechaInicioMin1 = new System.DateTime(int.Parse((FechaInicio.Year).ToString()), 2, 1);
                    FechaFinMin1 = new System.DateTime(int.Parse((FechaInicio.Year).ToString()), 7, 31);
                    FechaLimite = new System.DateTime(int.Parse((FechaInicio.Year).ToString()), 8, 15);
                    
                    AnyoSumar = FechaInicio.Year + 1;
                    // Second semester: starts 1 Aug and ends 31 Jan of the next year, closing by
                    // 15 Feb. Example: a start of 1 Aug 2020 needs an end of 31 Jan 2021 and a
                    // closing after 1 Aug 2020 and no later than 15 Feb 2021.
                    FechaInicioMin2 = new System.DateTime(int.Parse((FechaInicio.Year).ToString()), 8, 1);
                    FechaFinMin2 = new System.DateTime(AnyoSumar, 1, 31);
                    FechaLimite2 = new System.DateTime(AnyoSumar, 2, 15);

                    // Checks run in the order start, end, closing after start, closing limit, and
                    // the first failure sets the message.
                    if (FechaInicio == FechaInicioMin1)
                    {
                        if (FechaFin == FechaFinMin1)
                        {
                            if (FechaCierre > FechaInicio)
                            {
                                if (FechaCierre <= FechaLimite)
                                {
                                    using (EvaluacionBD Evalua = new EvaluacionBD(this.Motor)){
                                       // A result of 0 for the same start and end dates means no
                                       // such evaluation is stored yet, the one case in this
                                       // semester block that lets the save go on.
                                       int CodEvaluacionAdmin = Evalua.ValidaEvaluacionSemestralAdministrativos(FechaInicio, FechaFin);
                                       if(CodEvaluacionAdmin == 0){
                                           //si la evaluación no existe a esa fecha para administrativos, se proceda hacer la inserción.
                                           lblMensajes.Text = "";
                                           return true;
                                       }
                                       else{
                                           lblMensajes.Text = "Ya existe primera evaluación semestral para administrativos, para el año: "+FechaInicio.Year.ToString();

                                           return false;
                                       }
                                    }
                                }
                                else{
                                    
                                    // Substring(0,10) keeps the first ten characters of
                                    // DateTime.ToString() for the message.
                                    lblMensajes.Text = "La fecha de cierre excede, la fecha limite establecida :"+ FechaLimite.ToString().Substring(0,10) +" para la primera evaluación semestral";
                                    return false;
                                }
                            }
                            else{
                                lblMensajes.Text = "La fecha Cierre no puede ser menor o igual a la fecha inicial";
                                return false;
                            }
                        }
                        else{
                            lblMensajes.Text = "La fecha final no corresponde como fecha valida final. Fecha final valida es: "+FechaFinMin1.ToString().Substring(0,10);
                            return false;
                        }
                    }else if (FechaInicio == FechaInicioMin2){
                        if (FechaFin == FechaFinMin2){
                            if (FechaCierre > FechaInicio){
                                if (FechaCierre <= FechaLimite2){

                                    using (EvaluacionBD Evalua = new EvaluacionBD(this.Motor)){
                                       int CodEvaluacionAdmin = Evalua.ValidaEvaluacionSemestralAdministrativos(FechaInicio, FechaFin);
                                       if(CodEvaluacionAdmin == 0){
                                           //si la evaluación no existe a esa fecha para administrativos, se proceda hacer la inserción.
                                           lblMensajes.Text = "";
                                           return true;
                                       }
                                       else{
                                           lblMensajes.Text = "Ya existe segunda evaluación semestral para administrativos, para el año: " + FechaInicio.Year.ToString();

                                           return false;
                                       }
                                    }
                                }
                                else{
                                    lblMensajes.Text = "La fecha de cierre excede, la fecha limite establecida :"+ FechaLimite2.ToString().Substring(0,10) +" para la segunda evaluación semestral";
                                    return false;
                                }
                            }
                            else{
                                lblMensajes.Text = "La fecha cierre no puede ser menor o igual a la fecha inicial"; 
                                return false;
                            }
                        }
                        else{
                             lblMensajes.Text = "La fecha final no corresponde como fecha valida final. Fecha final valida es:"+FechaFinMin2.ToString().Substring(0,10);
                            return false;
                        }
                    }else{
                        // A start other than 1 Feb or 1 Aug of its own year matches neither
                        // semester.
                        lblMensajes.Text = "La fecha inicial no corresponde, como fecha valida inicial para la ninguna de las dos evaluaciones semestrales: "+FechaInicioMin1.ToString().Substring(0,10) + " o " + FechaInicioMin2.ToString().Substring(0,10);
                        return false; 
                    }
                }
                catch (Exception e)
                {
                    // Any parse or database error is written to the console and counts as a failed
                    // check, with lblMensajes left unchanged.
                    Console.WriteLine(e.ToString());
                    return false;
                }
            }
            #region bloque else if
            else if (ddlEvaluacionClase.SelectedItem.Value.ToString() == "1" & ddlCodEvaluacionTipo.SelectedItem.Text.ToString().Trim() == "Anual") {
                
                DateTime FechaCierre, FechaInicio, FechaFin  , FechaInicioMin1,  FechaFinMin1, FechaLimite;
                int AnyoSumar = 0;

                FechaCierre = DateTime.Parse(txtFechaCierre.Text);
                FechaInicio = DateTime.Parse(txtFechaIni.Text);
                FechaFin = DateTime.Parse(txtFechaFin.Text);

                AnyoSumar = FechaInicio.Year + 1;
                // Annual window: starts 1 Feb and ends 31 Jan of the next year. Example: a start
                // of 1 Feb 2021 needs an end of 31 Jan 2022 and a closing from 1 to 15 Feb 2022.
                FechaInicioMin1 = new System.DateTime(int.Parse((FechaInicio.Year).ToString()), 2, 1);
                FechaFinMin1 = new System.DateTime(AnyoSumar, 1, 31);
                FechaLimite = new System.DateTime(AnyoSumar, 2, 15);

                if (FechaInicio == FechaInicioMin1){
                    if (FechaFin == FechaFinMin1){
                        // The closing must come after the end date, not only after the start as in
                        // the semestral rule.
                        if (FechaCierre <= FechaLimite && FechaCierre > FechaFinMin1){
                                   return true;
                        }else{   
                            lblMensajes.Text = "La fecha de cierre  no es valida. Fecha valida para cierre de la evaluación anual administrativos es :" + FechaLimite.ToString().Substring(0,10); 
                            return false;
                        }
                    }
                    else{
                            lblMensajes.Text = "La fecha de fin no es valida. Fecha valida para fin de evaluación anual administrativos :"+ FechaFinMin1.ToString().Substring(0,10); 
                            return false;

                    }
                }else{
                        lblMensajes.Text = "La fecha de inicio  no es valida. Fecha valida para inicio de evaluación anual administrativos :"+ FechaInicioMin1.ToString().Substring(0,10);  
                        return false;
                    }
            }
            #endregion
            else
            {
                // Any other class/type combination has no calendar rule and passes.
                return true;
            }
        }
        //Limpiar los campos
        public void LimpiarControles()
        {
            // Clears only the text boxes; dropdowns, the checkbox and the state keep their
            // selections.
            txtEvaluacion.Text = "";
            txtFechaIni.Text = "";
            txtFechaFin.Text = "";
            txtFechaCierre.Text = "";
            txtObs.Text = "";
        }
        #endregion

        #region Chage selected combobox clase evaluacion
        protected void ddlEvaluacionClase_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlEvaluacionClase.SelectedItem.Text != "(Todos)")
            {
                int CodEvaluacionClase = int.Parse(this.ddlEvaluacionClase.SelectedItem.Value.ToString());
                FillTipoEvaluacion(CodEvaluacionClase);
            }
        }
        #endregion

        #region Change selected combobox tipo evaluacion
        protected void ddlCodEvaluacionTipo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // For a class "1" semestral evaluation the end date is cleared and made read-only, so
            // only the start-date handler sets it.
            if (ddlCodEvaluacionTipo.SelectedItem.Text.Trim() == "Semestral" && ddlEvaluacionClase.SelectedValue.ToString() == "1")
            {
                this.txtFechaFin.ReadOnly = true;
                this.txtFechaFin.Text = "";
            }
            else
            {
                this.txtFechaFin.ReadOnly = false;
            }
            // ValidaVersion runs last and sets chkVersionAnterior in each of its branches, so its
            // values are the ones left after this handler.
            TieneNuevaVersion();
            ValidaVersion();
        }
        //@52, validar que si la evaluacion es nueva version o version anterior
        private void TieneNuevaVersion()
        {
            string Result = "";
            string ParametroNuevaVersionEV = "";
            string[] ParametroVersionVieja;
            string[] NPversionvieja;
            List<EntidadClaseTipoEvaluacion> ListaNPersionVieja = new List<EntidadClaseTipoEvaluacion>();
            List<string> ltsNVersionVejaTipo = new List<string>();

            //retorna pares 'clase':'tipo' separados por coma
            ParametroNuevaVersionEV = Motor.LeerConfiguracion(1112, "2:5");
            ParametroVersionVieja = ParametroNuevaVersionEV.Split(',');
            EntidadClaseTipoEvaluacion ClaseTipo = null;

            foreach (var item in ParametroVersionVieja)
            {
                NPversionvieja = item.Split(':');
                ClaseTipo = new EntidadClaseTipoEvaluacion();
                ClaseTipo.Clase = NPversionvieja[0].ToString();
                ClaseTipo.Tipo = NPversionvieja[1].ToString();
                ListaNPersionVieja.Add(ClaseTipo);

            }
            foreach (var item in ListaNPersionVieja)
            {
                // A matching pair checks and locks the box; with no match it is unchecked and left
                // editable.
                if (ddlEvaluacionClase.SelectedValue == item.Clase && ddlCodEvaluacionTipo.SelectedValue == item.Tipo)
                {
                    chkVersionAnterior.Checked = true;
                    chkVersionAnterior.Enabled = false;
                    return;
                }
            }
            chkVersionAnterior.Checked = false;
            chkVersionAnterior.Enabled = true;
        }
        //@53, valida que si la evaluaciones excedan el 2017, entonces se toma como que su valor de 'nueva version' debe ser false.
        public void ValidaVersion()
        {
            // The date keeps DateTime's default (year 1) when the start field is empty or invalid,
            // so the year checks below fail. Example: an empty start with class "1" falls to the
            // last branch and checks the box.
            DateTime FechaValidacionEv = new DateTime();
            FechaValidacionEv = new DateTime();
            if (!string.IsNullOrEmpty(txtFechaIni.Text) && Validar.EsFecha(txtFechaIni.Text))
            {
                FechaValidacionEv = DateTime.Parse(txtFechaIni.Text);
            }
            // For class "1" from 2017 on, unless no type is chosen, the end and closing dates are
            // recalculated from the start with Fecha.SumaDias30 (360 and 375). This replaces what
            // AsigaFechaFinSemestral set, including its 180 Semestral end.
            if (ddlEvaluacionClase.SelectedValue.ToString() == "1" && FechaValidacionEv.Year >= 2017)
            {
                                if (ddlCodEvaluacionTipo.SelectedItem.Text != "(todo)")
                                {
                                    DateTime daFin = EVROLIN.HG.Comun.Fecha.SumaDias30(FechaValidacionEv, 360);
                                    DateTime daCierre = EVROLIN.HG.Comun.Fecha.SumaDias30(FechaValidacionEv, 375);;

                                    this.txtFechaFin.Text = daFin.ToShortDateString();
                                    this.txtFechaCierre.Text = daCierre.ToShortDateString();
                                    lblMensajes.Text = "";

                                }
                                chkVersionAnterior.Checked = false;
                                chkVersionAnterior.Enabled = false;
            
            }
            else if (ddlEvaluacionClase.SelectedValue.ToString() == "2" && ddlCodEvaluacionTipo.SelectedItem.Text == "Periodo de Prueba"
                && FechaValidacionEv.Year >= 2012)
            {
                // Class "2" "Periodo de Prueba" from 2012 on: the box is unchecked and locked.
                chkVersionAnterior.Checked = false;
                chkVersionAnterior.Enabled = false;
            }
            else
            {
                // Every other case marks the record as previous version and locks the box.
                chkVersionAnterior.Checked = true;
                chkVersionAnterior.Enabled = false;
            }
        }
        #endregion
        #region Change valur fecha incio
        protected void txtFechaIni_TextChanged(object sender, EventArgs e)
        {
            // Runs on every change of the start date.
            AsigaFechaFinSemestral();
        }
        public void AsigaFechaFinSemestral(){
            try
            {
                string FechaMensaje = string.Empty;
                // Each non-empty date field must pass Validar.EsFecha first, and an invalid start
                // also clears the end and closing dates. The first message found is thrown so the
                // catch shows it.
                if (!string.IsNullOrEmpty(txtFechaIni.Text) && !Validar.EsFecha(txtFechaIni.Text))
                    {
                        FechaMensaje = "La Fecha Inicial no es válida";
                        this.txtFechaFin.Text = string.Empty;
                        this.txtFechaCierre.Text = string.Empty;
                    }
                    else if (!string.IsNullOrEmpty(txtFechaFin.Text) && !Validar.EsFecha(txtFechaFin.Text))
                        FechaMensaje = "La Fecha Final no es válida";
                    else if (!string.IsNullOrEmpty(txtFechaCierre.Text) && !Validar.EsFecha(txtFechaCierre.Text))
                        FechaMensaje = "La Fecha de Cierre no es válida";
                    if (!string.IsNullOrEmpty(FechaMensaje))
                    {
                        throw new Exception(FechaMensaje);
                    }
                // An empty start date makes DateTime.Parse throw here, and the catch shows that
                // exception's message.
                DateTime FechaInicio = DateTime.Parse(txtFechaIni.Text);
                DateTime FechaFinal;
                // Semestral is compared on trimmed text; the other two types are compared
                // untrimmed. All three apply only to class "1".
                if (ddlCodEvaluacionTipo.SelectedItem.Text.Trim() == "Semestral" && ddlEvaluacionClase.SelectedValue.ToString() == "1")
                {
                    if (Validar.EsFecha(txtFechaIni.Text))
                    {
                        FechaInicio = DateTime.Parse(txtFechaIni.Text);

                        // The semestral end is 180 by Fecha.SumaDias30; the closing date is left
                        // to the user.
                        FechaFinal = EVROLIN.HG.Comun.Fecha.SumaDias30(FechaInicio, 180);

                        txtFechaFin.Text = FechaFinal.ToShortDateString();
                        lblMensajes.Text = "";
                    }
                    else
                    {
                        lblMensajes.Text = "El Formato de la fecha de inicio no es valida";
                    }
                }
                else if (ddlCodEvaluacionTipo.SelectedItem.Text == "Periodo de Prueba" && ddlEvaluacionClase.SelectedValue.ToString() == "1")
                {
                    if (Validar.EsFecha(txtFechaIni.Text))
                    {
                        FechaInicio = DateTime.Parse(txtFechaIni.Text);

                        // Periodo de Prueba gets the same 180 end as Semestral and no closing
                        // date.
                        FechaFinal = EVROLIN.HG.Comun.Fecha.SumaDias30(FechaInicio, 180);

                        txtFechaFin.Text = FechaFinal.ToShortDateString();
                        lblMensajes.Text = "";
                    }
                    else
                    {
                        lblMensajes.Text = "El Formato de la fecha de inicio no es valida";
                    }
                }
                else if (ddlCodEvaluacionTipo.SelectedItem.Text == "Anual" && ddlEvaluacionClase.SelectedValue.ToString() == "1")
                {
                    if (Validar.EsFecha(txtFechaIni.Text))
                    {
                        // Anual sets both dates, the end at 360 and the closing at 375, the same
                        // figures ValidaVersion uses.
                        FechaFinal = EVROLIN.HG.Comun.Fecha.SumaDias30(FechaInicio, 360);
                        DateTime FechaCierre = EVROLIN.HG.Comun.Fecha.SumaDias30(FechaInicio, 375);
                        txtFechaFin.Text = FechaFinal.ToShortDateString();
                        txtFechaCierre.Text = FechaCierre.ToShortDateString();
                        lblMensajes.Text = "";
                    }
                    else
                    {
                        lblMensajes.Text = "El Formato de la fecha de inicio no es valida";
                    }
                  
                }
                // Runs after the dates are set and may overwrite them for class "1" from 2017 on.
                ValidaVersion();
            }
            catch (Exception exc)
            {
                lblMensajes.Text = exc.Message;
            }
        }

        #endregion

        #endregion
    }
}
