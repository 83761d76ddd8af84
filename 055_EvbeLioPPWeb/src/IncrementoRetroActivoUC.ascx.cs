/*
 * An ASP.NET user control that records a retroactive salary increment for one employee's
 * employment record. On the first request it reads the employee code and record number from the
 * session. It then fills the record, grade and administrative-act lists, styles the act labels by
 * whether those fields are mandatory, and prefills the position from the record's latest detail
 * row. Change handlers look up the employee and the position, then derive the grade and the
 * monthly base pay through VinculacionDetBD. The accept button runs ValidaFormulario and passes
 * the parsed fields to IncrementoRetroActivoPrc.IniciarValores, then Aplicar, whose returned text
 * is shown. Motor is built in Init from the session certificate, and every later step uses it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
    public class IncrementoRetroActivoUC : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtCodCargoEmpresa;
        protected System.Web.UI.WebControls.TextBox txtCargoEmpresa;
        protected System.Web.UI.WebControls.DropDownList ddlGrado;
        protected System.Web.UI.WebControls.TextBox txtBasico;
        protected System.Web.UI.WebControls.TextBox txtFechaActoAdministrativo;
        protected System.Web.UI.WebControls.Button btnCodCargoEmpresa;
        protected System.Web.UI.WebControls.TextBox txtFechaInicial;
        protected System.Web.UI.WebControls.DropDownList ddlNumVinculacion;
        protected System.Web.UI.WebControls.DropDownList ddlCodActoAdministrativo;
        protected System.Web.UI.WebControls.TextBox txtNumeroActoAdministrativo;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.TextBox txtObs;
        /// <summary>
        /// Built once per request in IncrementoRetroActivoUC_Init. Every database and process
        /// helper in this control is constructed with it.
        /// </summary>
        private Motor Motor;
        protected System.Web.UI.WebControls.DropDownList ddlCodVinculacionNovedad;
        protected System.Web.UI.WebControls.Label lblActoAdministrativo;
        protected System.Web.UI.WebControls.Label lblFechaActoAdministrativo;
        protected System.Web.UI.WebControls.Label lblNumeroActoAdministrativo;
        /// <summary>
        /// Set from the session only on the first request and passed to CargarDatos there. Later
        /// handlers read the selected value of ddlNumVinculacion instead.
        /// </summary>
        private decimal dNumVinculacion;
        /// <summary>
        /// Key passed to UtilHGBD.EsObligatorio. The result decides both the label styling in
        /// ObligaActosAdministratrivosEtiqueta and whether ValidaFormulario requires the act type,
        /// date and number.
        /// </summary>
        private const string sCodObligatorioActoAdm = "PPInRNovedad";

        private void Page_Load(object sender, System.EventArgs e)
        {

            // All list binding and prefilling runs only on the first request. Postbacks work with
            // whatever the controls already hold.
            if (!this.Page.IsPostBack)
            {
                // Both session entries must be present, because calling ToString on a missing
                // entry throws a NullReferenceException before any list is bound.
                txtCodEmpleado.Text = Session["CodEmpleado"].ToString();
                dNumVinculacion = Decimal.Parse(Session["NumVinculacion"].ToString());
                //Inicio Llenar Vinculaciones
                VinculacionesLsSel2 VLs = new VinculacionesLsSel2(Motor, false, Int64.Parse(txtCodEmpleado.Text));
                // Loads the employee's records into ddlNumVinculacion. The same binding is
                // repeated in txtCodEmpleado_TextChanged when the code is edited.
                VLs.CargarDatos();
                ddlNumVinculacion.DataSource = VLs.DataSource;
                ddlNumVinculacion.DataTextField = VLs.DataTextField;
                ddlNumVinculacion.DataValueField = VLs.DataValueField;
                ddlNumVinculacion.DataBind();
                // Fin Vinculaciones

                ObligaActosAdministratrivosEtiqueta();

                //Inicio llenar Grados En Vinculacion
                GradoVinculacionLsSel GrVin = new GradoVinculacionLsSel(Motor, true, "0");
                // The grade list gets a "none" entry but no "all" entry.
                GrVin.AgregarItemTodo = false;
                GrVin.AgregarItemNinguno = true;
                GrVin.CargarDatos();
                ddlGrado.DataSource = GrVin.DataSource;
                ddlGrado.DataTextField = GrVin.DataTextField;
                ddlGrado.DataValueField = GrVin.DataValueField;
                ddlGrado.DataBind();
                // FIN grados en vinculacion

                // Inicio llenar ddlActos administrativos
                ActoAdministrativoLsSel LsActoAdmi = new ActoAdministrativoLsSel(Motor, true);
                LsActoAdmi.CargarDatos();
                ddlCodActoAdministrativo.DataSource = LsActoAdmi.DataSource;
                ddlCodActoAdministrativo.DataValueField = LsActoAdmi.DataValueField;
                ddlCodActoAdministrativo.DataTextField = LsActoAdmi.DataTextField;
                ddlCodActoAdministrativo.DataBind();
                // Fin llenar ddlActos administrativos

                CargarDatos(dNumVinculacion);


            }
        }
        private void IncrementoRetroActivoUC_Init(object sender, System.EventArgs e)
        {
            // Casts the session certificate. If the entry is missing, the cast yields null and
            // that null is what Motor receives.
            Motor = new Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);

        }
        #region Web Form Designer generated code
        override protected void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // base.OnInit raises the Init event, so it must run after InitializeComponent has
            // attached IncrementoRetroActivoUC_Init. Otherwise Motor would never be created.
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtFechaInicial.TextChanged += new System.EventHandler(this.txtFechaInicial_TextChanged);
            this.txtCodCargoEmpresa.TextChanged += new System.EventHandler(this.txtCodCargoEmpresa_TextChanged);
            this.ddlGrado.SelectedIndexChanged += new System.EventHandler(this.ddlGrado_SelectedIndexChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.IncrementoRetroActivoUC_Init);

        }
        #endregion
        /// <summary>
        /// Rebinds the record list for a newly typed employee code. Each failure leaves a message
        /// in lblMensajes instead of throwing.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sCodigo = "";
            lblMensajes.Text = "";
            string sMensaje = "";
            using (ClasesGeneralesBD Cls = new ClasesGeneralesBD(Motor))
            {
                // An empty or non-numeric code skips the lookup, and the record list keeps
                // whatever it held before.
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                {
                    // ValidaEmpleado returns an empty string for an unknown employee. The records
                    // are rebound only when it returns text.
                    sCodigo = Cls.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                    if (sCodigo != "")
                    {
                        VinculacionesLsSel2 VLs = new VinculacionesLsSel2(Motor, false, Int64.Parse(txtCodEmpleado.Text));
                        VLs.CargarDatos();
                        ddlNumVinculacion.DataSource = VLs.DataSource;
                        ddlNumVinculacion.DataTextField = VLs.DataTextField;
                        ddlNumVinculacion.DataValueField = VLs.DataValueField;
                        ddlNumVinculacion.DataBind();


                    }
                    else
                        sMensaje = "El Empleado no existe";

                }
                else
                {
                    sMensaje = "El Código del Empleado no es válido";
                }
            }
            // Checked after all other branches, so this message replaces any earlier one whenever
            // the list ends up empty. For example, an invalid code with an already empty list
            // reports the missing record, not the bad code.
            if (ddlNumVinculacion.Items.Count == 0)
                sMensaje = "No existe vinculacion para este empleado";

            lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Affects only the CSS class of the three act labels. The matching rule is enforced
        /// separately in ValidaFormulario, which queries EsObligatorio again.
        /// </summary>
        private void ObligaActosAdministratrivosEtiqueta()
        {
            UtilHGBD Obl = new UtilHGBD(Motor);
            bool CampoObligatorio = Obl.EsObligatorio(sCodObligatorioActoAdm);
            if (CampoObligatorio)
            {
                lblActoAdministrativo.CssClass = "FormaEtiqueta";
                lblFechaActoAdministrativo.CssClass = "FormaEtiqueta";
                lblNumeroActoAdministrativo.CssClass = "FormaEtiqueta";
            }
            else
            {
                lblActoAdministrativo.CssClass = "FormaEtiquetaOpcional";
                lblFechaActoAdministrativo.CssClass = "FormaEtiquetaOpcional";
                lblNumeroActoAdministrativo.CssClass = "FormaEtiquetaOpcional";
            }
        }


        /// <summary>
        /// Runs in three stages: look up the position description, require a start date, then
        /// derive the grade and base pay for that position as of the start date.
        /// </summary>
        private void txtCodCargoEmpresa_TextChanged(object sender, System.EventArgs e)
        {
            string CodigoCargoEmpresa = "";



            string sGrado = "";
            string sMensaje = "";



            using (ClasesGeneralesBD Cls = new ClasesGeneralesBD(Motor))
            {

                if (txtCodCargoEmpresa.Text != "")
                {
                    // ValidaCargoEmpresa returns the position description, or an empty string when
                    // the code is not found. That empty result is what later selects the "El Cargo
                    // no existe" branch.
                    CodigoCargoEmpresa = Cls.ValidaCargoEmpresa(txtCodCargoEmpresa.Text, decimal.Zero);
                    txtCargoEmpresa.Text = CodigoCargoEmpresa;
                }
                else
                    txtCargoEmpresa.Text = "";
            }


            lblMensajes.Text = "";
            sMensaje = "";
            // The start date is needed because CalculaSalario takes it as an argument. Only
            // emptiness is checked here, whereas ddlGrado_SelectedIndexChanged also checks
            // Validar.EsFecha.
            if (txtFechaInicial.Text == "")
            {
                sMensaje = "Por favor ingrese Fecha Inicial";
            }

            if (txtCodCargoEmpresa.Text == "" && sMensaje == "")
            {
                sMensaje = "El Código del Cargo no es válido";
                // Resets the grade to the first item and clears the base pay, so values from an
                // earlier position do not stay on the form.
                ddlGrado.SelectedIndex = 0;
                txtBasico.Text = "";
            }

            if (sMensaje == "" && (txtCodCargoEmpresa.Text != ""))
            {

                if (CodigoCargoEmpresa == "")
                {
                    sMensaje = "El Cargo no existe";
                    ddlGrado.SelectedIndex = 0;
                    txtBasico.Text = "";
                }
                else
                {
                    txtCargoEmpresa.Text = CodigoCargoEmpresa;
                    using (VinculacionDetBD VincDet = new VinculacionDetBD(Motor))
                    {
                        // BuscarGrado returns the grade code linked to the position, or an empty
                        // string when there is none.
                        sGrado = VincDet.BuscarGrado(txtCodCargoEmpresa.Text);
                        if (sGrado != "")
                        {
                            // Selects the list item whose value equals the looked-up grade, so the
                            // salary call below reads that grade from SelectedItem.
                            ddlGrado.SelectedIndex = ddlGrado.Items.IndexOf(ddlGrado.Items.FindByValue(sGrado));


                            // CalculaSalario is called once to test for an empty result and again
                            // to take the value. An empty result clears the base pay.
                            if (VincDet.CalculaSalario(txtCodCargoEmpresa.Text, ddlGrado.SelectedItem.Value, txtFechaInicial.Text) != "")
                                txtBasico.Text = VincDet.CalculaSalario(txtCodCargoEmpresa.Text, ddlGrado.SelectedItem.Value, txtFechaInicial.Text);
                            else
                                txtBasico.Text = "";
                        }
                        else
                        {
                            // With no grade for the position, the pay is cleared and the grade
                            // list reset and enabled. Choosing a grade then fires
                            // ddlGrado_SelectedIndexChanged, which recalculates the pay.
                            txtBasico.Text = "";
                            ddlGrado.SelectedIndex = 0;
                            ddlGrado.Enabled = true;
                        }
                    }
                }
            }
            lblMensajes.Text = sMensaje;
        }

        private void txtFechaInicial_TextChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Recalculates the base pay for the newly chosen grade. Without a position it only sets a
        /// message. With an empty or invalid start date it leaves the pay unchanged and clears the
        /// message.
        /// </summary>
        private void ddlGrado_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string Mensaje = "";

            if (txtCodCargoEmpresa.Text != "")
            {
                if (txtFechaInicial.Text != "" && Validar.EsFecha(txtFechaInicial.Text))
                {
                    using (VinculacionDetBD VincDet = new VinculacionDetBD(Motor))
                    {
                        if (VincDet.CalculaSalario(txtCodCargoEmpresa.Text, ddlGrado.SelectedItem.Value, txtFechaInicial.Text) != "")
                            txtBasico.Text = VincDet.CalculaSalario(txtCodCargoEmpresa.Text, ddlGrado.SelectedItem.Value, txtFechaInicial.Text);
                        else txtBasico.Text = "";
                    }
                }
            }
            else
            {
                Mensaje = "Inserte un Cargo Empresa ";
            }

            lblMensajes.Text = Mensaje;

        }
        /// <summary>
        /// Validates first, then converts the form into typed arguments for
        /// IncrementoRetroActivoPrc. Any exception, including one from a Parse call, is turned into
        /// a message by the catch blocks.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            DateTime dFechaInicial;
            object oFechaActoAdministrativo;
            string sMensaje = "";
            try
            {

                using (IncrementoRetroActivoPrc IncRet = new IncrementoRetroActivoPrc(Motor))
                {
                    // An empty string means every check passed. Otherwise the first failing rule's
                    // text is shown and nothing is applied.
                    sMensaje = ValidaFormulario();
                    if (sMensaje == "")
                    {
                        dFechaInicial = DateTime.Parse(txtFechaInicial.Text);
                        // An empty act date is sent as DBNull.Value. Otherwise the date is parsed,
                        // which ValidaFormulario has already checked whenever the box is not
                        // empty.
                        oFechaActoAdministrativo = txtFechaActoAdministrativo.Text == "" ? (object)DBNull.Value : DateTime.Parse(txtFechaActoAdministrativo.Text);

                        // Argument order: start date, record number, position code, grade, base
                        // pay, act code (DBNull when none is chosen), act date, act number, the
                        // selected novelty value as Int32, and observations.
                        IncRet.IniciarValores(dFechaInicial, decimal.Parse(ddlNumVinculacion.SelectedValue), txtCodCargoEmpresa.Text, ddlGrado.SelectedValue, decimal.Parse(txtBasico.Text),
                         ddlCodActoAdministrativo.SelectedValue == "" ? (object)DBNull.Value : decimal.Parse(ddlCodActoAdministrativo.SelectedValue), oFechaActoAdministrativo, txtNumeroActoAdministrativo.Text, Int32.Parse(ddlCodVinculacionNovedad.SelectedItem.Value),txtObs.Text);

                        // Aplicar's returned string is shown as the outcome of the operation.
                        lblMensajes.Text = IncRet.Aplicar();
                    }
                    else
                    {
                        lblMensajes.Text = sMensaje;
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // Both catch blocks send the exception through UtilHGPrc.EventoCatch with module
                // "PP" and this control's name, and display the text it returns.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IncrementoRetroActivoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IncrementoRetroActivoUC");
            }
        }

        /// <summary>
        /// Returns the first failing rule's message, or an empty string when all pass.
        /// </summary>
        public string ValidaFormulario()
        {
            string sMensaje = "";


            UtilHGBD Obl = new UtilHGBD(Motor);
            // Same mandatory-field key as the label styling, so the labels and these rules agree.
            bool CampoObligatorio = Obl.EsObligatorio(sCodObligatorioActoAdm);

            // ProcesosBD supplies the latest payment date for the selected record through
            // ObtenerMaxFechaPago.
            using (ProcesosBD PrcBD = new ProcesosBD(Motor))
            {

                // The checks run as an else-if chain in a fixed order, and later checks depend on
                // earlier ones. The record list is parsed only after it is known to be non-empty,
                // and the start date only after EsFecha accepts it. The act date is checked when
                // it is filled in or mandatory. The act type and number are checked only when
                // mandatory. Finally, a DBNull latest payment date is rejected, as is a latest
                // payment date earlier than the start date.
                if (txtCodEmpleado.Text == "" || !Validar.EsNumero(txtCodEmpleado.Text))
                    sMensaje = "El Código del Empleado no es válido";
                else if (ddlNumVinculacion.Items.Count == 0)
                    sMensaje = ("Debe tener una Vinculación asociada");
                else if (txtFechaInicial.Text == "" || !Validar.EsFecha(txtFechaInicial.Text))
                    sMensaje = "La Fecha Inicial no es válida";
                else if (((txtFechaActoAdministrativo.Text != "") | (CampoObligatorio)) && (!Validar.EsFecha(txtFechaActoAdministrativo.Text)))
                    sMensaje = "La Fecha del Acto Administrativo no es válida";
                 else if ((CampoObligatorio) && (ddlCodActoAdministrativo.SelectedItem.Value == ""))
                    sMensaje = "El acto administrativo no es valido";
                else if ((CampoObligatorio) && (txtNumeroActoAdministrativo.Text == ""))
                    sMensaje = "El numero de acto administrativo no es valido";
                else if (txtCodCargoEmpresa.Text == "")
                    sMensaje = "Debe ingresar el Cargo";
                else if (ddlGrado.Items.Count == 0)
                    sMensaje = "Debe ingresar un Grado";
                else if (txtBasico.Text == "" || !Validar.EsNumero(txtBasico.Text))
                    sMensaje = "El Básico Mes no es válido";
                 else if (PrcBD.ObtenerMaxFechaPago(Decimal.Parse(ddlNumVinculacion.SelectedValue),Decimal.One) == DBNull.Value) 
                      sMensaje = "Retroactivo invalido, Vinculacion sin pagos confirmados";
                 else if ((DateTime)PrcBD.ObtenerMaxFechaPago(Decimal.Parse(ddlNumVinculacion.SelectedValue),Decimal.One) < DateTime.Parse(txtFechaInicial.Text))
                    sMensaje = ("Retroactivo invalido,Maxima fecha de pago menor a la fecha del Retroactivo");
            }

            return sMensaje;
        }
        /// <summary>
        /// Prefills the position code and description from the record's most recent detail row.
        /// Grade and base pay are not filled here.
        /// </summary>
        public void CargarDatos(decimal NumVinculacion)
        {
            
            decimal  NumVinculacionDet;
            using (ProcesosBD PrcBD = new ProcesosBD(Motor))
            {
                // Returns the number of the latest detail row for the record, which is then
                // selected together with the record number.
                NumVinculacionDet = PrcBD.BuscarUltimaVinculacionDet(NumVinculacion);
                // Trae la ultima vinculacion Det

                using (ClasesGeneralesBD ClsBD = new ClasesGeneralesBD(Motor))
                {

                    using (VinculacionDetBD VinDTBD = new VinculacionDetBD(Motor))
                    {
                        VinDTBD.Seleccionar(NumVinculacion,NumVinculacionDet);
                        VinculacionDetDs.VinculacionDet_TPPDataTable Ds = (VinculacionDetDs.VinculacionDet_TPPDataTable)VinDTBD.DataSource;
                        // The fields are filled only when exactly one row comes back. Zero or
                        // several rows leave them unchanged.
                        if (Ds.Rows.Count == 1)
                        {
                            VinculacionDetDs.VinculacionDet_TPPRow R = (VinculacionDetDs.VinculacionDet_TPPRow)Ds.Rows[0];
                            txtCodCargoEmpresa.Text = R.CodCargoEmpresa;
                            // The description is looked up the same way as in
                            // txtCodCargoEmpresa_TextChanged.
                            txtCargoEmpresa.Text = ClsBD.ValidaCargoEmpresa(txtCodCargoEmpresa.Text, decimal.Zero);
                        }
              

                    }
                }
            }
        }
    }
}
