/*
 * Lets a user record or edit one employee's measured value for an objective within an evaluation.
 * During Init, the control builds a `Motor` from the session certificate, plus an employee-name
 * lookup that every handler in the request shares. Typing or searching an employee code fills the
 * name and that employee's evaluations. That in turn fills the calificaciones and objetivos for
 * the selected evaluation. On a first request in mode `U`, the stored record is loaded and its key
 * fields are locked. The accept button validates the form, then inserts (`I`) or updates (`U`) and
 * redirects.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EvbeLio.ED.BD;
using EvbeLio.ED.Proceso;

namespace EvbeLio.ED.Web
{
    public class MedicionObjetivoUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Read from the `Modo` request parameter on every load; `I` and `U` choose insert or
        /// update in `btnAceptar_Click`, and any other value is rejected there with a message.
        /// </summary>
        string sModo;
        Motor Motor;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected DropDownList ddlCodEvaluacion;
        protected DropDownList ddlCodCalificacion;
        protected DropDownList ddlCodObjetivo;
        protected TextBox txtMedicionObjetivo;
        protected TextBox txtObs;
        protected Button btnAceptar;
        protected Label lblMensajes;
        BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        private void Page_Load(object sender, EventArgs e)
        {
            sModo = this.Page.Request.Params["Modo"];
            
            this.Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarEmpleadoConPostBackIl("", this.txtCodEmpleado.ClientID, this.txtEmpleado.ClientID));

            if (!Page.IsPostBack)
            {
                // Edit mode needs all four key parameters in the request; `decimal.Parse` throws
                // on a missing or non-numeric one, and nothing here catches it.
                if (sModo == "U")
                    CargarDatos(decimal.Parse(this.Page.Request.Params["CodEmpleado"]), decimal.Parse(this.Page.Request.Params["CodEvaluacion"]), decimal.Parse(this.Page.Request.Params["CodObjetivo"]), decimal.Parse(this.Page.Request.Params["CodCalificacion"]));
                   

                   
            }
        }
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: Esta llamada es requerida por el Diseñador de formularios Web.
            InitializeComponent();
            // `InitializeComponent` must run before `base.OnInit`, because the base call raises
            // `Init` and `MedicionObjetivoUC_Init` only runs if it is already attached; without
            // that, `Motor` would still be null when `Load` and the postback events use it.
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar 
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnCodEmpleado.Click += new System.EventHandler(this.btnCodEmpleado_Click);
            this.ddlCodEvaluacion.SelectedIndexChanged += new System.EventHandler(this.ddlCodEvaluacion_SelectedIndexChanged);
            this.txtMedicionObjetivo.TextChanged += new System.EventHandler(this.txtMedicionObjetivo_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.MedicionObjetivoUC_Init);
        }

        private void btnAceptar_Click(object sender, EventArgs e)
        {
            string sMensaje = "";
            object oObservacion;
            // The else-if chain keeps only the first failing check among the employee and list
            // checks, so at most one of those messages is reported.
            EvaluarPrc evaluarPrc = new EvaluarPrc(Motor);

            //Validar que los campos esten llenos correctamente
            if (txtCodEmpleado.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                sMensaje = "El Codigo del Empleado no es válido";
            else if (txtCodEmpleado.Text != "" && txtEmpleado.Text == "")
                sMensaje = "El Empleado no esta registrado";
            else if (ddlCodEvaluacion.Items.Count == 0 )
                sMensaje = "Debe escoger una Evaluacion";
            else if (ddlCodCalificacion.Items.Count == 0 )
                sMensaje = "Debe escoger una Calificacion";
            else if (ddlCodObjetivo.Items.Count == 0 )
                sMensaje = "Debe escoger un Objetivo";

            // This check sits outside the chain, so an empty or non-numeric value replaces any
            // message set above it.
            if (txtMedicionObjetivo.Text == "" || !EVROLIN.HG.Comun.Validar.EsNumero(txtMedicionObjetivo.Text))
                sMensaje = "El valor del Objetivo es requerido";

            // An empty observation is passed as `DBNull.Value`, so the column is stored as null
            // rather than as an empty string.
            if (txtObs.Text != "")
                oObservacion = txtObs.Text;
            else
                oObservacion = DBNull.Value;

            if (sMensaje == "")
            {
                try
                {
                    MedicionObjetivoBD medicionObjetivoBD = new MedicionObjetivoBD(Motor);
                    // Both branches send the same six values in the same order; only the
                    // data-layer call differs.
                    if (sModo == "I")
                    {
                        medicionObjetivoBD.Insertar(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(ddlCodObjetivo.SelectedItem.Value), decimal.Parse(ddlCodCalificacion.SelectedItem.Value), decimal.Parse(txtMedicionObjetivo.Text), oObservacion);
                        this.Page.Response.Redirect(EVROLIN.HG.Web.NavegarControl.Ejecutar(this, "Medición Objetivos", sModo));
                    }
                    else if (sModo == "U")
                    {
                        medicionObjetivoBD.Actualizar(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodEvaluacion.SelectedItem.Value), decimal.Parse(ddlCodObjetivo.SelectedItem.Value), decimal.Parse(ddlCodCalificacion.SelectedItem.Value), decimal.Parse(txtMedicionObjetivo.Text), oObservacion);
                        this.Page.Response.Redirect(EVROLIN.HG.Web.NavegarControl.Ejecutar(this, "Medición Objetivos", sModo));
                    }
                    else
                        lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                   

                }
                catch (Exception ex)
                {
                    // Any data-layer failure stays on the page and shows its message instead of
                    // redirecting.
                    lblMensajes.Text = ex.Message;
                }
            }
            else
                lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Fills the form from the one stored row that matches the four keys, then locks the key
        /// fields so that the update writes back to the same record.
        /// </summary>
        private void CargarDatos(decimal dCodEmpleado, decimal dCodEvaluacion, decimal dCodObjetivo, decimal dCodCalificacion)
        {
            MedicionObjetivoBD medicionObjetivoBD = new MedicionObjetivoBD(Motor);
            try
            {
                medicionObjetivoBD.Seleccionar(dCodEmpleado, dCodEvaluacion, dCodObjetivo, dCodCalificacion);
                EvbeLio.ED.BD.MedicionObjetivoDs.MedicionObjetivo_TEDDataTable tMedicionObjetivo = (EvbeLio.ED.BD.MedicionObjetivoDs.MedicionObjetivo_TEDDataTable)(medicionObjetivoBD.DataSource);
                // Exactly one row is required; for example, zero matches shows "Registros
                // leidos=0" and leaves the form unfilled.
                if (tMedicionObjetivo.Rows.Count == 1)
                {
                    EvbeLio.ED.BD.MedicionObjetivoDs.MedicionObjetivo_TEDRow rMedicionObjetivo = (EvbeLio.ED.BD.MedicionObjetivoDs.MedicionObjetivo_TEDRow)tMedicionObjetivo.Rows[0];
                    txtCodEmpleado.Text = dCodEmpleado.ToString();
                    // Needs `txtCodEmpleado` set just before, because it reads that text to look
                    // up the name and load the evaluation list that the next lines select from.
                    CargaEvaluaciones();
                    txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                    // `FindByValue` returns null for a value missing from the list, so `IndexOf`
                    // gives -1 and the selection is cleared instead of throwing.
                    ddlCodEvaluacion.SelectedIndex = ddlCodEvaluacion.Items.IndexOf(ddlCodEvaluacion.Items.FindByValue(dCodEvaluacion.ToString()));
                    ddlCodCalificacion.SelectedIndex = ddlCodCalificacion.Items.IndexOf(ddlCodCalificacion.Items.FindByValue(dCodCalificacion.ToString()));
                    ddlCodObjetivo.SelectedIndex = ddlCodObjetivo.Items.IndexOf(ddlCodObjetivo.Items.FindByValue(dCodObjetivo.ToString()));
                    txtMedicionObjetivo.Text = rMedicionObjetivo.MedicionObjetivo.ToString();
                    // `Obs` is only read after `IsObsNull` is checked, since a typed row's
                    // property throws on a DB null.
                    if (!rMedicionObjetivo.IsObsNull()) txtObs.Text = rMedicionObjetivo.Obs ?? "";

                    // These keys are also the identity passed to `Actualizar`, so they are locked
                    // to stop an edit from aiming at a different record.
                    txtCodEmpleado.ReadOnly = true;
                    ddlCodEvaluacion.Enabled = false;
                    ddlCodCalificacion.Enabled = false;
                    ddlCodObjetivo.Enabled = false;
                

                }
                else
                {
                    lblMensajes.Text = "No se puede editar. Registros leidos=" + tMedicionObjetivo.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            CargaEvaluaciones();
        }

        private void MedicionObjetivoUC_Init(object sender, EventArgs e)
        {
            // Casts whatever is stored under `Certificado` in the session; the lookup built next
            // shares this same `Motor`.
            Motor = new Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }

        /// <summary>
        /// Rebuilds the evaluation list for the typed code without the name lookup or message that
        /// `CargaEvaluaciones` does.
        /// </summary>
        private void btnCodEmpleado_Click(object sender, EventArgs e)
        {
            CalificacionEvaluacionLsSel calificacionEvaluacionLsSel = new CalificacionEvaluacionLsSel(Motor, false);
            calificacionEvaluacionLsSel.Condicion = "CodEmpleado=" + Motor.Sql.Cadena(txtCodEmpleado.Text);
            calificacionEvaluacionLsSel.CargarDatos();
            ddlCodEvaluacion.DataSource = calificacionEvaluacionLsSel.DataSource;
            ddlCodEvaluacion.DataTextField = calificacionEvaluacionLsSel.DataTextField;
            ddlCodEvaluacion.DataValueField = calificacionEvaluacionLsSel.DataValueField;
            ddlCodEvaluacion.DataBind();
            ddlCodCalificacion.Items.Clear();
            CargaCalificaciones();
        }
        /// <summary>
        /// Runs the cascade from employee code to name, then to evaluations, then to calificaciones
        /// and objetivos; a bad code stops at the first step and reports why.
        /// </summary>
        private void CargaEvaluaciones()
        {
            string sMensaje = "";
            if (!EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                sMensaje = "El Codigo del Empleado no es válido";
            else
            {
                //buscar el nombre del empleado
                string sNombreEmpleado = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleado.Text);
                // A null name means the code matched no employee; the old name is cleared so the
                // accept check on `txtEmpleado` catches it.
                if (sNombreEmpleado == null)
                {
                    sMensaje = "El Empleado no esta registrado";
                    txtEmpleado.Text = "";
                }
                else
                {
                    txtEmpleado.Text = sNombreEmpleado;

                    //Cargar el listado de las calificaciones de evaluaciones que se les han hecho a este empleado
                    CalificacionEvaluacionLsSel calificacionEvaluacionLsSel = new CalificacionEvaluacionLsSel(Motor, false);
                    calificacionEvaluacionLsSel.Condicion = "CodEmpleado=" + Motor.Sql.Cadena(txtCodEmpleado.Text);
                    calificacionEvaluacionLsSel.CargarDatos();
                    ddlCodEvaluacion.DataSource = calificacionEvaluacionLsSel.DataSource;
                    ddlCodEvaluacion.DataTextField = calificacionEvaluacionLsSel.DataTextField;
                    ddlCodEvaluacion.DataValueField = calificacionEvaluacionLsSel.DataValueField;
                    ddlCodEvaluacion.DataBind();
                    // The calificacion list is cleared first, so it stays empty when the employee
                    // has no evaluations and `CargaCalificaciones` loads nothing.
                    ddlCodCalificacion.Items.Clear();
                    CargaCalificaciones();

                }
            }
            // Always written, so a successful lookup clears an earlier error message.
            lblMensajes.Text = sMensaje;
        }
        private void CargaCalificaciones()
        {
            // Guards `SelectedItem`, which is null when the evaluation list is empty; both lists
            // are filtered by employee and selected evaluation.
            if (ddlCodEvaluacion.Items.Count > 0)
            {
                CalificacionEvaluacionEmpleadoLsSel calificacionEvaluacionEmpleadoLsSel = new CalificacionEvaluacionEmpleadoLsSel(Motor, false);
                calificacionEvaluacionEmpleadoLsSel.Condicion = "CodEmpleado=" + Motor.Sql.Cadena(this.txtCodEmpleado.Text) + " and CodEvaluacion=" + this.ddlCodEvaluacion.SelectedItem.Value.ToString();
                calificacionEvaluacionEmpleadoLsSel.CargarDatos();
                ddlCodCalificacion.DataSource = calificacionEvaluacionEmpleadoLsSel.DataSource;
                ddlCodCalificacion.DataTextField = calificacionEvaluacionEmpleadoLsSel.DataTextField;
                ddlCodCalificacion.DataValueField = calificacionEvaluacionEmpleadoLsSel.DataValueField;
                ddlCodCalificacion.DataBind();

                ObjetivoEvaluacionEmpleadoLsSel objetivoEvaluacionEmpleadoLsSel = new ObjetivoEvaluacionEmpleadoLsSel(Motor, false);
                objetivoEvaluacionEmpleadoLsSel.Condicion = "CodEmpleado=" + Motor.Sql.Cadena(this.txtCodEmpleado.Text) + " and CodEvaluacion=" + this.ddlCodEvaluacion.SelectedItem.Value.ToString();
                objetivoEvaluacionEmpleadoLsSel.CargarDatos();
                ddlCodObjetivo.DataSource = objetivoEvaluacionEmpleadoLsSel.DataSource;
                ddlCodObjetivo.DataTextField = objetivoEvaluacionEmpleadoLsSel.DataTextField;
                ddlCodObjetivo.DataValueField = objetivoEvaluacionEmpleadoLsSel.DataValueField;
                ddlCodObjetivo.DataBind();
            }
        }

        private void ddlCodEvaluacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            CargaCalificaciones();
        }

        /// <summary>
        /// Only a parseable value outside 0–100 inclusive is rejected; for example, 150 or -1 is
        /// cleared with a message, 100 is kept, and non-numeric text is left for the accept check.
        /// </summary>
        private void txtMedicionObjetivo_TextChanged(object sender, EventArgs e)
        {
            string sMensaje = "";
            decimal dMedicionObjetivo;
            if (decimal.TryParse(this.txtMedicionObjetivo.Text, out dMedicionObjetivo) && ((dMedicionObjetivo < 0) || (dMedicionObjetivo > 100)))
            {
                sMensaje = "El valor ingresado debe estar en el rango [0 - 100].";
                this.txtMedicionObjetivo.Text = "";
            }
            lblMensajes.Text = sMensaje;
        }
    }
}
