/*
 * A web user control that picks employees and applies a salary increment to them as a background
 * process. Init builds the Motor from the session certificate. Load checks the anti-forgery token
 * on postbacks and wires the lookup buttons, and on the first load it fills the scheme and branch
 * lists. The search button fills either the candidate list (normal mode) or the assigned list
 * directly (bulk mode). The add and remove buttons move items between the two lists, and Aceptar
 * validates the input, builds the increment data set, starts a worker thread and redirects to the
 * process monitor. Bulk mode is carried between postbacks only by hdModoMasivo, because the
 * esModoMasivo field is reset on every request.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PP.BD;
using System.Threading;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.Proceso;


namespace EvbeLio.PP.Web
{
	using HG = EVROLIN.HG;

	public class IncrementosEmpleadoUC : EVROLIN.HG.Web.IUserControl
	{
        protected Label lblMensajes;
        protected DropDownList ddlMetodoRedondeo;
        protected TextBox txtFechaIncremento;
        protected Button btnEliminarTodo;
        protected Button btnEliminar;
        protected Button btnAdicionar;
        protected Button btnAdicionarTodo;
        protected Button btnCodEmpleado;
        protected TextBox txtCodCentroCosto;
        protected Button btnCodCentroCosto;
        protected TextBox txtCodEmpleado;
        protected TextBox txtEmpleado;
        protected TextBox txtCentroCosto;
        protected TextBox txtCodCargoEmpresa;
        protected Button btnCodCargoEmpresa;
        protected TextBox txtCargoEmpresa;
        protected DropDownList ddlCodSucursal;
        protected DropDownList ddlTipoIncremento;
        protected ListBox lstEmpleados;
        protected ListBox lstEmpleadosAsignados;
        protected DropDownList ddlCodEsquema;
        protected Button btnBuscarEmpleados;
        protected TextBox txtValor;
        protected Button btnAceptar;
        protected HiddenField hdEsEsquemaPensionados;
        protected HiddenField hdModoMasivo;
        protected HiddenField hdConfiguracionIncrementosMasivos;
        /// <summary>
        /// Built in the Init handler, which runs before Load, so every handler after it can use it
        /// for permissions, settings and database access.
        /// </summary>
        private Motor Motor;

		/// <summary>
		/// Filled only in btnAceptar_Click: first initialized, then given one increment per
		/// assigned employee, then handed to IniciarValoresEmpleado.
		/// </summary>
		ProcesosDs dsProcesos = new ProcesosDs();
        /// <summary>
        /// A field of the control instance, so it is false again on each request. The value that
        /// survives a postback is hdModoMasivo, and that is what btnAceptar_Click reads.
        /// </summary>
        private bool esModoMasivo = false;

        private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
            try
            {

                // Validation runs on every postback. On failure the message is set and the
                // exception is still rethrown.
                if (Page.IsPostBack)
                {
                    // Runs before any other work on a postback, so a request with a bad token
                    // never reaches the search or apply handlers.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
              
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Runs on every load, postbacks included, so the search script and the onclick lookups
            // are present after each round trip.
            Page.RegisterStartupScript("Buscar", HG.Web.BuscarJs.Buscar());
            // Each lookup script gets the client IDs of a code box and its name box, so a chosen
            // entry can fill both and post back. That postback triggers the matching TextChanged
            // handler below.
            btnCodEmpleado.Attributes.Add("onclick", HG.Web.BuscarJs.BuscarEmpleadoConPostBackIl(
                "", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            
            btnCodCargoEmpresa.Attributes.Add("onclick", HG.Web.BuscarPPJs.BuscarCargoEmpresaConPostBackIl(
                "", txtCodCargoEmpresa.ClientID, txtCargoEmpresa.ClientID));
            
            btnCodCentroCosto.Attributes.Add("onclick", BuscarPPJs.BuscarCentroCosto_TPPIl(
                "", txtCodCentroCosto.ClientID, txtCentroCosto.ClientID));
            
            //Carga la información inicial cuando no se realiza un PostBack
            if (! Page.IsPostBack)
			{
                // Runs only on the first load. On later postbacks these lists keep the selection
                // the user made and are not rebound.
                EsquemaLsSel esquemalssel = new EsquemaLsSel(Motor, true);
                esquemalssel.CargarDatos();
				ddlCodEsquema.DataSource = esquemalssel.DataSource;
                ddlCodEsquema.DataTextField = esquemalssel.DataTextField;
                ddlCodEsquema.DataValueField = esquemalssel.DataValueField;
				ddlCodEsquema.DataBind();

                SucursalLsSel sucursallssel = new SucursalLsSel(Motor, true);
                sucursallssel.CargarDatos();
                ddlCodSucursal.DataSource = sucursallssel.DataSource;
                ddlCodSucursal.DataTextField = sucursallssel.DataTextField;
                ddlCodSucursal.DataValueField = sucursallssel.DataValueField;
                ddlCodSucursal.DataBind();

                // Set to "1" only for a pension scheme. Otherwise the field keeps whatever value
                // the markup gives it.
                if (PensionadoPrc.EsEsquemaPensionado(Motor))
                    hdEsEsquemaPensionados.Value = "1";

                //Configuración de Incrementos Masivos
                string configuracionIncrementosMasivos = Motor.LeerConfiguracion(5210, "N");
                // Gives the client script the bulk-mode setting, which defaults to "N". The server
                // does not rely on this field: EsModoMasivo reads the setting again.
                hdConfiguracionIncrementosMasivos.Value = configuracionIncrementosMasivos;
            }


            
		}

        #region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
			this.txtCodCentroCosto.TextChanged += new System.EventHandler(this.txtCodCentroCosto_TextChanged);
			this.txtCodCargoEmpresa.TextChanged += new System.EventHandler(this.txtCodCargoEmpresa_TextChanged);
            this.btnBuscarEmpleados.Click += new System.EventHandler(this.btnBuscarEmpleados_Click);
            this.btnAdicionarTodo.Click += new System.EventHandler(this.btnAdicionarTodo_Click);
            this.btnAdicionar.Click += new System.EventHandler(this.btnAdicionar_Click);
            this.btnEliminar.Click += new System.EventHandler(this.btnEliminar_Click);
            this.btnEliminarTodo.Click += new System.EventHandler(this.btnEliminarTodo_Click);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.IncrementosEmpleadoUC_Init);
            
		}
        #endregion

		/// <summary>
		/// Looks up the name only when the code is numeric, and clears the name and the message
		/// before deciding. For example, "12a" gives "El Código del Empleado no es válido" and an
		/// empty name. An empty box clears the name without a message. Any non-empty code turns
		/// bulk mode off, which matches EsModoMasivo returning false whenever an employee code is
		/// present.
		/// </summary>
		private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
		{
			string sDescripcion="";
            string sError;
            using (ClasesGeneralesBD clsCamposBD = new ClasesGeneralesBD(Motor))
            {
                // Carga nombre del Empleado
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    sDescripcion = clsCamposBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
            }

            lblMensajes.Text = "";
            txtEmpleado.Text = "";


            // Emptying the box does not switch bulk mode back on; only the next search recomputes
            // it.
            if (txtCodEmpleado.Text != "")
            {
                hdModoMasivo.Value = "0";
                esModoMasivo = false;
            }
            // Validación de Datos leidos.
            sError = "";

            if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                sError = "El Código del Empleado no es válido";
            if (sError == "" && txtCodEmpleado.Text != "")
                if (sDescripcion == "")
                    sError = "El Empleado no existe";
                else txtEmpleado.Text = sDescripcion;

            lblMensajes.Text = sError;
        }
        /// <summary>
        /// Has no format check: any non-empty code is looked up. An empty code clears the name and
        /// sets no error.
        /// </summary>
        private void txtCodCentroCosto_TextChanged(object sender, System.EventArgs e)
        {
            string sDescripcion = "";
            string sError;
            using (ClasesGeneralesBD clsCamposBD = new ClasesGeneralesBD(Motor))
            {
                // Carga nombre del Centro de Costo
                if (txtCodCentroCosto.Text != "")
                    sDescripcion = clsCamposBD.ValidaCentroCosto(txtCodCentroCosto.Text);
            }

            lblMensajes.Text = "";
            txtCentroCosto.Text = "";

            // Validación de Datos leidos.
            sError = "";

            if (txtCodCentroCosto.Text != "")
                if (sDescripcion == "")
                    sError = "El Centro de Costo no existe";
                else txtCentroCosto.Text = sDescripcion;

            lblMensajes.Text = sError;
        }
        /// <summary>
        /// Same pattern as the cost centre handler, with the 0 argument passed through as it
        /// stands.
        /// </summary>
        private void txtCodCargoEmpresa_TextChanged(object sender, System.EventArgs e)
        {
            string sDescripcion = "";
            string sError;
            using (ClasesGeneralesBD clsCamposBD = new ClasesGeneralesBD(Motor))
            {
                if (txtCodCargoEmpresa.Text != "")
                    sDescripcion = clsCamposBD.ValidaCargoEmpresa(txtCodCargoEmpresa.Text, 0);
            }

            lblMensajes.Text = "";
            txtCargoEmpresa.Text = "";

            // Validación de Datos leidos.
            sError = "";

            // Unlike the employee and cost centre handlers, clearing this box sets an error
            // message.
            if (txtCodCargoEmpresa.Text == "")
                sError = "El Código del Cargo no es válido";
            if (sError == "" && txtCodCargoEmpresa.Text != "")
                if (sDescripcion == "")
                    sError = "El Cargo no existe";
                else txtCargoEmpresa.Text = sDescripcion;

            lblMensajes.Text = sError;
        }

        private void IncrementosEmpleadoUC_Init(object sender, System.EventArgs e)
        {
            // The certificate is taken from the session on each request, so every Motor call on
            // this page runs under that session's certificate.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Binds the candidate list to the data set's first table. The "Empleado" column is shown
        /// and "CodEmpleado" is kept as each item's value.
        /// </summary>
        public void Mostrar_ListView(DataSet Datos)
        {
            lstEmpleados.DataSource = Datos;
            lstEmpleados.DataTextField = "Empleado";
            lstEmpleados.DataValueField = "CodEmpleado";
            lstEmpleados.DataBind();
        }
        /// <summary>
        /// Compares values only, not text, by a linear scan of the assigned list. The cost
        /// therefore grows with the size of that list on each call.
        /// </summary>
        public bool Consultar_ListView(ListItem item)
        {
            int Cantidad = lstEmpleadosAsignados.Items.Count;
            string Valor = item.Value;
            for (int i = 0; i < Cantidad; i++)
            {
                if (Valor == lstEmpleadosAsignados.Items[i].Value)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Empty criteria are sent as DBNull so the query can ignore them. At least one criterion
        /// and a valid date are required before any database access.
        /// </summary>
        private void btnBuscarEmpleados_Click(object sender, System.EventArgs e)
        {
            
            object oCodEmpleado = DBNull.Value;
            object oCodCentroCosto = DBNull.Value;
            object oCodCargoEmpresa = DBNull.Value;
            object oCodSucursal = DBNull.Value;
            object oCodEsquema = DBNull.Value;


            if (txtCodEmpleado.Text == "" &&
                txtCodCentroCosto.Text == "" &&
                txtCodCargoEmpresa.Text == "" &&
                ddlCodSucursal.SelectedItem.Value == "" &&
                ddlCodEsquema.SelectedItem.Value == "")
                lblMensajes.Text = "Debe especificar un criterio para optimizar la busqueda.";
            else
            if (txtFechaIncremento.Text == "" || !Validar.EsFecha(txtFechaIncremento.Text))
                lblMensajes.Text = "La Fecha de Incremento no es válida";
            else
            {
                try
                {
                    using (ProcesosBD clsProcesosBD = new ProcesosBD(Motor))
                    {
                        // Checked before any read. A denial lands in the catch blocks below and
                        // shows up as the message.
                        Motor.Seguridad.Permiso("IncrementosSalariales", "E");
                        if (txtCodEmpleado.Text != "")
                            oCodEmpleado = txtCodEmpleado.Text;
                        if (txtCodCentroCosto.Text != "")
                            oCodCentroCosto = txtCodCentroCosto.Text;
                        if (txtCodCargoEmpresa.Text != "")
                            oCodCargoEmpresa = txtCodCargoEmpresa.Text;
                        if (ddlCodSucursal.SelectedItem.Value != "")
                            oCodSucursal = ddlCodSucursal.SelectedItem.Value;
                        if (ddlCodEsquema.SelectedItem.Value != "")
                            oCodEsquema = ddlCodEsquema.SelectedItem.Value;
                        DateTime dtFechaIncremento = Fecha.ParseFecha(txtFechaIncremento.Text);

                        // Stored in the hidden field so that btnAceptar_Click on a later postback
                        // knows the list came from bulk mode.
                        esModoMasivo = EsModoMasivo();

                        hdModoMasivo.Value = esModoMasivo ? "1" : "0";

                        if (esModoMasivo)
                        {
                            // A part of the setting that isn't a number throws, and the catch
                            // below turns that into the message.
                            clsProcesosBD.LeerEmpleadosLista(oCodEmpleado, oCodCentroCosto,
                                    oCodCargoEmpresa, oCodSucursal, oCodEsquema,
                                    dtFechaIncremento, LeerCodigosVinculacionMasiva());
                            // In bulk mode the results go straight to the assigned list and the
                            // candidate list is emptied, so the add and remove buttons have
                            // nothing to move.
                            AsignarVinculacionesMasivas(clsProcesosBD.dsDatos);
                            lblMensajes.Text = string.Format("Se encontraron {0} vinculaciones que cumplen con los criterios. Puede proceder a aplicar el incremento.", 
                                lstEmpleadosAsignados.Items.Count);
                            // The two startup scripts use different keys but call the same client
                            // function. The 100 ms delay lets it run after the page has rendered.
                            Page.ClientScript.RegisterStartupScript(GetType(), "OcultarContenedorMasivo",
                                "setTimeout(function() { actualizarVisibilidadCampos(); }, 100);", true);
                        }
                        else
                        {
                            // A null linkage list marks the normal search, as opposed to the
                            // parsed list used in bulk mode.
                            clsProcesosBD.LeerEmpleadosLista(oCodEmpleado, oCodCentroCosto,
                                    oCodCargoEmpresa, oCodSucursal, oCodEsquema,
                                    dtFechaIncremento, null);
                            Mostrar_ListView(clsProcesosBD.dsDatos);
                            Page.ClientScript.RegisterStartupScript(GetType(), "MostrarContenedorNormal",
                                "setTimeout(function() { actualizarVisibilidadCampos(); }, 100);", true);
                        }
                            
                    }
                }
                catch (System.ApplicationException ex)
                {
                    // Both catch branches produce the message in the same way; they differ only in
                    // the exception type they match.
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IncrementosEmpleadoUC");
                }
                catch (System.Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IncrementosEmpleadoUC");
                }
            }
        }



        /// <summary>
        /// Moves one selected candidate unless its code is already assigned. The moved item keeps
        /// its selected state, so the target list's selection is cleared first. Without that, a
        /// single-selection ListBox would end up with two selected items.
        /// </summary>
        private void btnAdicionar_Click(object sender, System.EventArgs e)
        {
            if (lstEmpleados.SelectedItem != null)
                if (!Consultar_ListView(lstEmpleados.SelectedItem))
                {
                    lstEmpleadosAsignados.ClearSelection();
                    lstEmpleadosAsignados.Items.Add(lstEmpleados.SelectedItem);
                    lstEmpleados.Items.Remove(lstEmpleados.SelectedItem);
                }
        }

        /// <summary>
        /// Adds only the codes not yet assigned, yet empties the whole candidate list. For example,
        /// candidates {10, 11} with assigned {10} leave assigned {10, 11} and no candidates.
        /// </summary>
        private void btnAdicionarTodo_Click(object sender, System.EventArgs e)
        {
            lstEmpleadosAsignados.ClearSelection();
            foreach (ListItem item in lstEmpleados.Items)
            {
                if (!Consultar_ListView(item))
                {
                    lstEmpleadosAsignados.Items.Add(item);
                }
            }
            lstEmpleados.Items.Clear();
        }

        /// <summary>
        /// The removed item is not returned to the candidate list; a new search brings it back.
        /// </summary>
        private void btnEliminar_Click(object sender, System.EventArgs e)
        {
            if (lstEmpleadosAsignados.SelectedItem != null)
                lstEmpleadosAsignados.Items.Remove(lstEmpleadosAsignados.SelectedItem);
        }

        private void btnEliminarTodo_Click(object sender, System.EventArgs e)
        {
            lstEmpleadosAsignados.Items.Clear();
        }

        /// <summary>
        /// Checks the permission, refills the assigned list in bulk mode when it is empty, and
        /// validates in order. When everything passes it builds the data set, opens the process,
        /// starts saving on a separate thread and redirects.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Se inicializan los parámetros principales
                Motor.Seguridad.Permiso("IncrementosSalariales", "E");
                IncrementosCargoPrc Incrementos = new IncrementosCargoPrc(Motor);
                long llCodProceso;
                // Verifica los datos
    
    string sError = "";

    if (hdModoMasivo.Value == "1" && lstEmpleadosAsignados.Items.Count == 0)
    {
        ObtenerVinculacionesMasivas();
    }


                // The first rule that fails sets the message. The 0 to 100 range applies only to
                // type "P". For example, a value of 150 fails as a percentage but is not
                // range-checked under any other type.
                if (lstEmpleadosAsignados.Items.Count == 0)
                    sError = "No ha seleccionado ningun Empleado";
                else
                if (txtFechaIncremento.Text == "" || !Validar.EsFecha(txtFechaIncremento.Text))
                    sError = "La Fecha de Incremento no es válida";
                else
                if (txtValor.Text == "" || !Validar.EsNumero(txtValor.Text))
                    sError = "El Valor a aplicar no es válido";
                else
                if (ddlTipoIncremento.SelectedItem.Value == "P")
                    if (decimal.Parse(txtValor.Text) < 0 || decimal.Parse(txtValor.Text) > 100)
                        sError = "El Porcentaje a aplicar no es válido";

                // Aplica los incrementos
                if (sError == "")
                {
                    // Inicializa el DataSet
                    bool EsEsquemaPensionado = PensionadoPrc.EsEsquemaPensionado(Motor);
                    // Read again from the Motor at apply time instead of from
                    // hdEsEsquemaPensionados. This choice decides which set of columns the data
                    // set is initialized with.
                    if (EsEsquemaPensionado)
                        Incrementos.InicializaIncrementosPensionados(dsProcesos);
                    else
                        Incrementos.InicializaIncrementosEmpleado(dsProcesos);
                    // Aplica los incrementos a cada empleado
                    foreach (ListItem item in lstEmpleadosAsignados.Items)
                    {
                        // Each item's value is parsed as the employee code. The date, value,
                        // rounding method and type come from the same controls, so every employee
                        // gets identical parameters.
                        Incrementos.IncrementoEmpleado(dsProcesos, decimal.Parse(item.Value),
                            Fecha.ParseFecha(txtFechaIncremento.Text), decimal.Parse(txtValor.Text),
                            int.Parse(ddlMetodoRedondeo.SelectedItem.Value.ToString()), ddlTipoIncremento.SelectedItem.Value.ToString());
                    }


                    // Abre el contexto del proceso
                    llCodProceso = Incrementos.IniciarValoresEmpleado(dsProcesos, Fecha.ParseFecha(txtFechaIncremento.Text));
                    // Graba la información en un Proceso del Sistema
                    Thread thrProceso = new Thread(new ThreadStart(Incrementos.GuardarIncrementoEmpleado));
                    // IniciarValoresEmpleado runs first because it returns the process code that
                    // the redirect passes on. The thread saves through the same Incrementos
                    // instance, and this request does not wait for it. Exceptions raised on that
                    // thread fall outside this method's catch blocks.
                    thrProceso.Start();
                    // Redirecciona a Monitor mostrando el estado de ejecución
                    RedireccionDesdeCRUD("Default.aspx?IdMenu=PR&IDMM=PR&IdControl=HG/ProcesoEstadoUC&CodProceso=" + llCodProceso,
                        null, "S", "E", null);
                }
                else
                    lblMensajes.Text = sError;
            }
            catch (System.ApplicationException ex)
            {
                // Failures from validation, setup or the thread start are shown in the message
                // label instead of leaving the page.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IncrementosEmpleadoUC");
            }
            catch (System.Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IncrementosEmpleadoUC");
            }
        }

        /// <summary>
        /// Sets up the shared toolbar buttons with the given flags and states that this control has
        /// no record navigation.
        /// </summary>
        public override void Configuracion()
        {
            // Configuración Inicial para todos los IUserControl
            ConfigurarBotones(false, true, true, true);
            NoImplementaNavegacion();
        }
        /// <summary>
        /// Empty: a delete request coming through the shared control interface does nothing here.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }


        /// <summary>
        /// True only when setting 5210 is "S", no employee code is given, and at least one other
        /// filter is set. For example, "S" with cost centre "CC01" and no employee gives true. "S"
        /// with only an employee code gives false.
        /// </summary>
        private bool EsModoMasivo()
        {
            string configMasivos = Motor.LeerConfiguracion(5210, "N");
            if (configMasivos != "S")
                return false;

            if (txtCodEmpleado.Text != "")
                return false;

            bool hayFiltroParametrico = txtCodCentroCosto.Text != "" ||
                                       txtCodCargoEmpresa.Text != "" ||
                                       (ddlCodSucursal.SelectedItem != null && ddlCodSucursal.SelectedItem.Value != "") ||
                                       (ddlCodEsquema.SelectedItem != null && ddlCodEsquema.SelectedItem.Value != "");

            return hayFiltroParametrico;
        }

        /// <summary>
        /// Clears both lists, then adds one assigned item per row of the first table, without the
        /// duplicate check used by Consultar_ListView. A null or empty data set leaves both lists
        /// empty.
        /// </summary>
        private void AsignarVinculacionesMasivas(DataSet datos)
        {
            lstEmpleadosAsignados.Items.Clear();
            lstEmpleados.Items.Clear();

            if (datos != null && datos.Tables.Count > 0 && datos.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow fila in datos.Tables[0].Rows)
                {
                    string codEmpleado = fila["CodEmpleado"].ToString();
                    string empleado = fila["Empleado"].ToString();
                    ListItem item = new ListItem(empleado, codEmpleado);
                    lstEmpleadosAsignados.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Repeats the bulk search using the current filters. The employee code is always left as
        /// DBNull, in line with EsModoMasivo excluding it, and the date is parsed here before
        /// btnAceptar_Click validates it.
        /// </summary>
        private void ObtenerVinculacionesMasivas()
        {
            object oCodEmpleado = DBNull.Value;
            object oCodCentroCosto = DBNull.Value;
            object oCodCargoEmpresa = DBNull.Value;
            object oCodSucursal = DBNull.Value;
            object oCodEsquema = DBNull.Value;
            if (txtCodCentroCosto.Text != "")
                oCodCentroCosto = txtCodCentroCosto.Text;
            if (txtCodCargoEmpresa.Text != "")
                oCodCargoEmpresa = txtCodCargoEmpresa.Text;

            if (ddlCodSucursal.SelectedItem != null && ddlCodSucursal.SelectedItem.Value != "")
                oCodSucursal = ddlCodSucursal.SelectedItem.Value;
            if (ddlCodEsquema.SelectedItem != null && ddlCodEsquema.SelectedItem.Value != "")
                oCodEsquema = ddlCodEsquema.SelectedItem.Value;
            DateTime dtFechaIncremento = Fecha.ParseFecha(txtFechaIncremento.Text);
            List<decimal> listaCodigosVinculacion = LeerCodigosVinculacionMasiva();

            using (ProcesosBD clsProcesosBD = new ProcesosBD(Motor))
            {
                clsProcesosBD.LeerEmpleadosLista(oCodEmpleado, oCodCentroCosto,
                    oCodCargoEmpresa, oCodSucursal, oCodEsquema,
                    dtFechaIncremento, listaCodigosVinculacion);
                AsignarVinculacionesMasivas(clsProcesosBD.dsDatos);
            }
        }

        /// <summary>
        /// The linkage types of bulk mode: the PPINC_EMPTREG setting is split on commas and each
        /// part is parsed as a decimal. The default "1" gives the list [1]. A part that isn't a
        /// number throws.
        /// </summary>
        private List<decimal> LeerCodigosVinculacionMasiva()
        {
            string configEmpleados = Motor.LeerConfiguracion2("PPINC_EMPTREG", "1");
            return System.Linq.Enumerable.ToList(
                System.Linq.Enumerable.Select<string, decimal>(configEmpleados.Split(','), decimal.Parse)
            );
        }

    }
}
