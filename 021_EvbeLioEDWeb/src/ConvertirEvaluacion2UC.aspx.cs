/*
 * Implements an ASP.NET user control that converts an existing employee evaluation record,
 * checking dates and requiring the motive to be "Semestral" before doing so. Init builds the
 * database Motor from the session certificate, and Page_Load and every handler depend on it. On
 * the first request, Page_Load reads the evaluation, employee and sequence keys from the query
 * string, fills the evaluation and motive lists, then loads the single matching record and locks
 * the key fields. A closed evaluation (state "H") disables the accept button. On accept, the day
 * count is recomputed and the form is checked in a fixed order, then ValidaFechas is applied, then
 * EvaluarPrc.ConvertirEvaluacion is called and the user is redirected. Most validation and
 * database errors end up as text in lblMensajes.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EvbeLio.ED.BD;
using EvbeLio.ED.Proceso;

namespace EvbeLio.ED.Web
{
    public partial class ConvertirEvaluacion2UC : IUserControl
    {
        /// <summary>
        /// Created in ConvertirEvaluacion2UC_Init and used to turn an employee code into the
        /// employee's name, both when loading and when the code box changes.
        /// </summary>
        BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        EvaluacionDesempeno EvalucionDs;
        EvaluacionBD EvaClase;
        Motor Motor;

        /// <summary>
        /// Read from the query string on every request and passed on unchanged to
        /// RedireccionDesdeCRUD after a successful conversion.
        /// </summary>
        string sModo; 
        /// <summary>
        /// These three keys are set only on the first request and are read only by CargarDatos,
        /// which also runs only then; on postbacks they keep their default of zero.
        /// </summary>
        decimal dCodEvaluacion;
        decimal dCodEmpleado;
        decimal dCodigo;

        private void Page_Load(object sender, EventArgs e)
        {
            sModo = Page.Request.Params["Modo"];
            
            // Rebuilt on every request, postbacks included, because instance fields do not survive
            // between requests; both need the Motor created during Init.
            EvalucionDs = new EvaluacionDesempeno(Motor);
            EvaClase = new EvaluacionBD(Motor);
                        
            // Buscar
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // The client click script is given the rendered ClientIDs of the code and name boxes
            // so it can target those exact elements.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // Lists are bound only once; on postbacks they keep their items and selection through
            // view state.
            if (!Page.IsPostBack)
            {
                #region Aca empieza la carga de datos y grilla buscar

                #region Cargar Lista Seleccionar

                EvaluacionesLsSel ls = new EvaluacionesLsSel(Motor, false);

                ls.CargarDatos();

                ddlCodEvaluacion.DataSource = ls.DataSource;
                ddlCodEvaluacion.DataTextField = ls.DataTextField;
                ddlCodEvaluacion.DataValueField = ls.DataValueField;
                ddlCodEvaluacion.DataBind();

                // At this point the selected evaluation is whatever is selected by default after
                // binding; CargarDatos selects the requested evaluation and checks the state
                // again.
                validaEstado();

                // Lista de los Motivos de Avaluacion
                int CodEvaluacion = int.Parse(this.Page.Request.Params["CodEvaluacion"]);
                // The evaluation's class and type feed Get_MotivosEvaluacion, whose result filters
                // the motive list below; the type comes back as a string and is parsed back to
                // int.
                decimal EvaluacionClase = EvaClase.ObtieneClaseEvaluacion(CodEvaluacion);
                string TipoEvaluacion = EvalucionDs.Get_TipoEvaluacionTED(CodEvaluacion);
                string Motivo = EvalucionDs.Get_MotivosEvaluacion(int.Parse(TipoEvaluacion), "P", EvaluacionClase.ToString());
                EvaluacionMotivoTipoLsSel lst = new EvaluacionMotivoTipoLsSel(Motor, false, Motivo, "");

                lst.CargarDatos();
                ddlCodEvaluacionMotivo.DataSource = lst.DataSource;
                ddlCodEvaluacionMotivo.DataTextField = lst.DataTextField;
                ddlCodEvaluacionMotivo.DataValueField = lst.DataValueField;
                ddlCodEvaluacionMotivo.DataBind();

                // The same query value was parsed as int just above; a missing or non-numeric
                // CodEvaluacion, CodEmpleado or Secuencia makes the parse throw out of Page_Load.
                dCodEvaluacion = decimal.Parse(this.Page.Request.Params["CodEvaluacion"]);
                dCodEmpleado = decimal.Parse(this.Page.Request.Params["CodEmpleado"]);
                dCodigo = decimal.Parse(this.Page.Request.Params["Secuencia"]);

                CargarDatos();

                #endregion
                
                #endregion
            }
        }

         
        
        #region Metodos Generados

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // base.OnInit raises the Init event, so InitializeComponent must run first for
            // ConvertirEvaluacion2UC_Init to be attached and create the Motor.
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            //Conversion del Nobre del Codigo y Empleado
           txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            //Calcula la Fecha del Corte
           txtFechaCorte.TextChanged += new EventHandler(this.txtFechaCorte_TextChanged);
            //Calcula Fecha Final
            txtFechaFin.TextChanged += new System.EventHandler(this.txtFechaFin_TextChanged);
            //Evento de Aceptar
            btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ConvertirEvaluacion2UC_Init);
        }

        #endregion

        #region Metodos Personalizados

        /// <summary>
        /// Loads the record selected by evaluation, employee and sequence and copies it into the
        /// form, and the later checks read it back from there: lblDias caps the day count,
        /// lblFechaFin is the evaluation end used by ValidaFechas, and txtFechaIni is the start
        /// used by CalculaDias.
        /// </summary>
        private void CargarDatos()
        {
            try
            {
                using (EvaluacionEmpleado2BD dbEvaluacionEmpleado = new EvaluacionEmpleado2BD(Motor))
                {
                    dbEvaluacionEmpleado.Seleccionar(dCodEvaluacion, dCodEmpleado, dCodigo);

                    EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDDataTable dt = (EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDDataTable)dbEvaluacionEmpleado.DataSource;
                    // Exactly one row is required; zero or several rows leave the form unfilled
                    // and report the count read.
                    if (dt.Rows.Count == 1)
                    {
                        EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDRow dr = (EvaluacionEmpleado2Ds.EvaluacionEmpleado2_TEDRow)dt.Rows[0];

                        // Selects the requested evaluation and disables the list, so accept always
                        // works on the evaluation the page was opened with.
                        ddlCodEvaluacion.SelectedIndex = ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(dCodEvaluacion.ToString()));
                        ddlCodEvaluacion.Enabled = false;
                        validaEstado();

                        lblFechaCorte.Text = dr.FechaCorte.ToShortDateString();
                        txtCodEmpleado.Text = dCodEmpleado.ToString();
                        txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                        txtCodEmpleado.Enabled = false;
                        txtSecuencia.Text = dCodigo.ToString();

                        ddlCodEvaluacionMotivo.SelectedIndex = ddlCodEvaluacionMotivo.Items.IndexOf(ddlCodEvaluacionMotivo.Items.FindByValue(dr.CodEvaluacionMotivo.ToString()));
                        lblMotivo.Text = EvalucionDs.Get_MotivoEvaluacion(int.Parse(dr.CodEvaluacionMotivo.ToString()));
                        lblDias.Text = dr.Dias.ToString();
                        lblFechaIni.Text = dr.FechaIni.ToShortDateString();
                        txtFechaIni.Text = dr.FechaIni.ToShortDateString();
                        lblFechaFin.Text = dr.FechaFin.ToShortDateString();
                        // The cut date starts out equal to the evaluation end date and cannot be
                        // edited, which sits on the inclusive upper bound checked in ValidaFechas.
                        txtFechaCorte.Text = lblFechaFin.Text;
                        txtFechaCorte.ReadOnly = true;
                        
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + dt.Rows.Count.ToString();
                    }
                    
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }         
        } 
  
    
     
        
        /// <summary>
        /// Re-enables accept and clears messages before checking, so a previous "H" result does not
        /// stick when the check runs again.
        /// </summary>
        private void validaEstado()
        {
            btnAceptar.Enabled = true;
            lblMensajes.Text = "";

            //Si la evaluacion tiene estado H no se puede realizar la Convercion
            using (EvaluacionBD ObjEvaluacionBD = new EvaluacionBD(Motor))
            {
                txtEstadoEval.Text = ObjEvaluacionBD.ObtieneEstadoEvaluacion(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value));
            }

            // Only the exact state "H" blocks the conversion; every other state leaves accept
            // enabled.
            if (txtEstadoEval.Text == "H")
            {
                lblMensajes.Text = "La Evaluacion seleccionada ya esta cerrada y no puede ser modificada.";
                btnAceptar.Enabled = false;
            }
        }
        
        #endregion
        
        #region Eventos Generados

        /// <summary>
        /// Runs during Init, before Page_Load, so Motor and the employee lookup exist before any
        /// other code uses them.
        /// </summary>
        private void ConvertirEvaluacion2UC_Init(object sender, System.EventArgs e)
        {
            //Conecta a la BD
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
            
            //Para trar los datos del CODEMPLEADO Y EMPLEADO
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor); 
        }
        
        private void txtFechaCorte_TextChanged(object sender, EventArgs e)
        {
            // An invalid date or an empty evaluation list skips the check silently and leaves any
            // previous message in place.
            if (Validar.EsFecha(txtFechaCorte.Text))
            {
                if (ddlCodEvaluacion.Items.Count != 0)
                {
                    decimal dIndica;
                    dIndica = 0;
                    using (EvaluacionBD EvaluacionBd = new EvaluacionBD(Motor))
                    {
                        dIndica = EvaluacionBd.VerificaFechaEvaluacion(decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), txtFechaCorte.Text);
                    }
                    // VerificaFechaEvaluacion returns 0 when the date is out of range; any other
                    // value leaves the message unchanged.
                    if (dIndica == 0)
                        lblMensajes.Text = "La fecha de Corte esta fuera del Rango de la Evaluacion.";
                }
            }
        }
        
        /// <summary>
        /// Example: "abc" or an empty box gives "El Codigo del Empleado no es válido"; "123" with
        /// no match gives "El Empleado no existe"; a match writes the name and clears the message.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sEmpleado = "";
            // The lookup runs only for a non-empty numeric code, so sEmpleado stays empty for
            // invalid input.
            if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                sEmpleado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);

            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            string sError = "";

            if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
            {sError = "El Codigo del Empleado no es válido";}
            
            if(sError ==""&& txtCodEmpleado.Text !="")
            {
                if (sEmpleado == "")
                {
                    sError = "El Empleado no existe";
                }
                else
                {
                    txtEmpleado.Text = sEmpleado; 
                }
            }

            lblMensajes.Text = sError;
        }

        
        /// <summary>
        /// The first failed check wins and later checks are skipped; ValidaFechas runs only once
        /// all of them pass.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string sError = "";

            // Recomputes txtDias from the current start and final dates before validating, so the
            // day count checked and saved matches those dates.
            CalculaDias();

            if (ddlCodEvaluacion.Items.Count == 0)
            { sError = "Debe escoger una Evaluacion"; }
            else if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
            {
                sError = "El Codigo del Empleado no es válido";
            }
            else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "")
            {
                sError = "El Empleado no esta registrado";
            }
            else if (!Validar.EsFecha(txtFechaCorte.Text))
            { sError = "La Fecha de Corte no es válida"; }
            else if (ddlCodEvaluacionMotivo.Items.Count == 0)
            { sError = "Debe escoger un Motivo de Evaluacion"; }
            else if (!Validar.EsNumero(txtDias.Text))
            { sError = "El Número de Días evaluados es Requerido"; }
            else if (decimal.Parse(txtDias.Text) > decimal.Parse(lblDias.Text))
            { sError = "El Número de Días no puede ser superior a " + lblDias.Text; }
            else if (txtFechaIni.Text == "" || !Validar.EsFecha(txtFechaIni.Text))
            {
                sError = "La Fecha Inicial no es válida";
            }
            else if (txtFechaFin.Text == "" || !Validar.EsFecha(txtFechaFin.Text))
            { sError = "La Fecha Final no es válida"; }
            else if (Fecha.ParseFecha(txtFechaFin.Text) <= Fecha.ParseFecha(txtFechaIni.Text))
            { sError = "La Fecha Final no es válida"; }

            if (sError == "")
            {
                if (ValidaFechas())
                {
                    try
                    {
                        using (EvaluarPrc
                                oEvaluarPrc = new EvaluarPrc(Motor))
                        {
                            // Arguments go in order: evaluation, employee, sequence, cut date,
                            // motive, final date and day count. The redirect runs only if this
                            // call does not throw.
                            oEvaluarPrc.ConvertirEvaluacion(
                                decimal.Parse(ddlCodEvaluacion.SelectedItem.Value),                                
                                decimal.Parse(txtCodEmpleado.Text),
                                decimal.Parse(txtSecuencia.Text),
                                Fecha.ParseFecha(txtFechaCorte.Text),
                                decimal.Parse(ddlCodEvaluacionMotivo.SelectedItem.Value),                                
                                Fecha.ParseFecha(txtFechaFin.Text),
                                decimal.Parse(txtDias.Text));                            

                    //Redirige a la  misma aplicacio para insertar
                    RedireccionDesdeCRUD("Default.aspx?IdMenu=EDV1&IdControl=ED/EvaluacionEmpleadoAdministrativoFltUC&IDMM=EDV1&Modo=I", null, "S", sModo, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed conversion keeps the user on the page with the exception text
                        // and skips the redirect.
                        lblMensajes.Text = ex.Message;
                    }
                }
            }
            else
                lblMensajes.Text = sError;
            
        }

        private void txtFechaFin_TextChanged(object sender, EventArgs e)
        {
            CalculaDias();
        }

        /// <summary>
        /// Needs a valid final date; the start date is parsed with DateTime.Parse, and a bad start
        /// value throws into the catch, which shows the exception text instead of a day count.
        /// </summary>
        public void CalculaDias()
        {
            try
            {
                if (Validar.EsFecha(txtFechaFin.Text))
                {
                    DateTime dFechaInicio = DateTime.Parse(txtFechaIni.Text);
                    DateTime dFechaFin = DateTime.Parse(txtFechaFin.Text);
                    
                    // Counts days only when start is strictly before end; otherwise txtDias keeps
                    // its previous value.
                    if (dFechaInicio < dFechaFin)
                    {
                        int iNroDias = Fecha.DiferenciaDias(dFechaInicio, dFechaFin);
                        txtDias.Text = iNroDias.ToString(); 
                        lblMensajes.Text = "";
                    }
                    else
                    {
                        lblMensajes.Text = "La fecha fin no puede ser menor o igual a la inicial";
                    }
                }
                else
                {
                    lblMensajes.Text = "La fecha fin no tiene el formato correcto";
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }

        }

        /// <summary>
        /// Applies the conversion's date rules in a fixed order and writes the first failure to
        /// lblMensajes; true means every rule passed and the message was cleared.
        /// </summary>
        public bool ValidaFechas()
        {
            try
            {
                // Uses the non-short-circuit & so all three date checks always run; the result is
                // the same as with &&.
                if (Validar.EsFecha(txtFechaFin.Text) & Validar.EsFecha(txtFechaIni.Text) & Validar.EsFecha(txtFechaCorte.Text))
                {
                    DateTime sFechaIni = DateTime.Parse(txtFechaIni.Text);
                    DateTime sFechaFin = DateTime.Parse(txtFechaFin.Text);
                    DateTime sFechaFinalEva = DateTime.Parse(lblFechaFin.Text);
                    DateTime sFechaCorte = DateTime.Parse(txtFechaCorte.Text);

                    // The final date must be strictly before the evaluation end minus 30 days: for
                    // an evaluation ending on day E, a final date of E-30 is rejected and E-31
                    // passes.
                    if (sFechaFin < sFechaFinalEva.AddDays(-30))
                    {
                        // Both bounds are inclusive, so a cut date equal to the evaluation end,
                        // the default set in CargarDatos, passes.
                        if (sFechaCorte >= sFechaIni && sFechaCorte <= sFechaFinalEva)
                        {
                            // Compares the visible text of the chosen motive after trimming, not
                            // its value, so only an item shown as "Semestral" is accepted.
                            if (ddlCodEvaluacionMotivo.SelectedItem.Text.Trim() == "Semestral")
                            {
                                lblMensajes.Text = "";
                                return true;
                            }
                            else
                            {
                                lblMensajes.Text = "ERROR de parametrizacion, La Evaluacion solo se puede convertir a Semestral";
                                return false;
                            }   
                        }
                        else
                        {
                            lblMensajes.Text = "La fecha de corte debe estar entre la fecha de inicio y la fecha fin de la evaluacion";
                            return false;
                        }
                    }
                    else
                    {
                        lblMensajes.Text = "La fecha fin debe ser menor a la fecha fin de la evaluacion normal menos 30 dias";
                        return false;
                    }
                    
                }
                else
                {
                    lblMensajes.Text = "Revise las fechas ingresadas que correspondan con el formato valido";
                    return false;
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
                return false;
            }
        }
               
        #endregion
        
        public override void Configuracion()
        {
            //Configura la navegacion
            base.ConfigurarNavegacion(true, true, null, true, null);
            base.ConfigurarBotones(false, true, false, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // Deleting is not offered here; any call to Eliminar on this control throws.
            throw new NotSupportedException("Eliminar no esta disponible en esta pantalla.");
        }
    }

}
