/*
 * Edits a single budget record, inserting or updating it depending on the Modo request parameter
 * ("I" or "U"), and deletes it through Eliminar. Motor, created at Init from the session
 * certificate, backs every database call. On first load the state list is bound. In update mode
 * the record is also loaded, and the bit mask of operations allowed for its stored state is kept
 * in hdOpciones; without the EDITAR bit the form is locked. btnAceptar_Click validates the input
 * again and rereads that mask before saving, and Eliminar checks the BORRAR bit for the code held
 * in hdCodPresupuesto.
 */
using EvbeLio.CL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvbeLio.CL.Web
{

    /**
    * @class PresupuestoUC
    * @brief Control de usuario para la gestión de presupuestos.
    * 
    * Implementa la interfaz IUserControl y permite insertar o actualizar presupuestos, validando las 
    * reglas de negocio asociadas al estado y la existencia previa coincidente de registros.
    */
    public class PresupuestoUC : IUserControl
    {

        #region Atributos

        #region Controles
        protected Label lblMensajes;
        protected Button btnAceptar;
        protected TextBox txtCodPresupuesto;
        protected DropDownList ddlCodPresupuestoEstado;
        protected TextBox txtPresupuesto;
        /// <summary>
        /// Keeps the record code across postbacks; Eliminar reads it from here rather than from the
        /// request.
        /// </summary>
        protected HiddenField hdCodPresupuesto;
        /// <summary>
        /// Holds the state's options mask as a decimal string, parsed with int.Parse whenever a bit
        /// is tested.
        /// </summary>
        protected HiddenField hdOpciones;
        #endregion

        #region Constantes
        /// <summary> Constante que indica si es Borrar el registro </summary>
        private const int BORRAR = 1;
        /// <summary> Constante que indica que es Editar el registro </summary>
        private const int EDITAR = 2;
        /// <summary> Constante que indica si es Movimientos el registro </summary>
        private const int MOVIMIENTOS = 4;
        #endregion

        #region Atributos generales
        /// <summary> manejo del motor de base de datos</summary>
        private Motor Motor;
        /// <summary> Manejador del modo de la pagina</summary>
        private string sModo = "";
        #endregion

        #endregion

        #region Eventos

        /**
        * @brief Evento de carga. Verifica el token, inicializa listas y carga datos en modo edición.
        */
        // -------------------------------------------------------
        // Eventos de página
        // -------------------------------------------------------
        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // A failed token check sets the message and rethrows, so neither the mode nor the
                // data is processed.
                if (IsPostBack)
                {
                    // Esto fallará si el token no coincide con el enviado en la página
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Modo is read on every request, postbacks included, because btnAceptar_Click branches
            // on it.
            sModo = this.Page.Request.Params["Modo"];
            if (!this.Page.IsPostBack)
            {

                // The state list is bound only on the first request, ordered by
                // CodPresupuestoEstado; in update mode CargarDatos then trims it.
                PresupuestoEstadoLsSel oPresupuestoEstadoLsSel = new PresupuestoEstadoLsSel(Motor, false);
                oPresupuestoEstadoLsSel.ColsOrden = "CodPresupuestoEstado";
                oPresupuestoEstadoLsSel.CargarDatos();

                this.ddlCodPresupuestoEstado.DataSource = oPresupuestoEstadoLsSel.DataSource;
                this.ddlCodPresupuestoEstado.DataTextField = oPresupuestoEstadoLsSel.DataTextField;
                this.ddlCodPresupuestoEstado.DataValueField = oPresupuestoEstadoLsSel.DataValueField;
                this.ddlCodPresupuestoEstado.DataBind();
               

                if (sModo == "U")
                {
                    // In update mode CodPresupuesto must be present and numeric; otherwise the
                    // decimal.Parse calls below throw out of Page_Load, which has no catch for
                    // them.
                    this.hdCodPresupuesto.Value = this.Request.Params["CodPresupuesto"];
                    // The options come from the stored state of the budget, not from the request.
                    this.hdOpciones.Value = this.OpcionesEstado(decimal.Parse(this.Request.Params["CodPresupuesto"])).ToString();

                    // The code cannot be changed in update mode; saving uses the request code in
                    // any case.
                    this.txtCodPresupuesto.Enabled = false;
                    this.CargarDatos(decimal.Parse(this.Page.Request.Params["CodPresupuesto"]));

                    // Options are bit flags: a mask of 3 holds BORRAR (1) and EDITAR (2), so 3 & 2
                    // = 2 allows editing, while 4 & 2 = 0 locks the form.
                    if ((int.Parse(this.hdOpciones.Value) & EDITAR) != EDITAR)
                    {
                        string oVentana = "<script> alert('Este Registro no se puede Editar, El Estado no lo permite'); </script>";
                        this.Page.RegisterStartupScript("Ventana", oVentana);
                        // Only the direct children of this control are visited; text boxes become
                        // read-only and lists and buttons are disabled, which also blocks
                        // btnAceptar.
                        foreach (Control ctrl in this.Controls)
                        {
                            if (ctrl is TextBox)
                            {
                                System.Web.UI.WebControls.TextBox txtBox = (System.Web.UI.WebControls.TextBox)ctrl;
                                txtBox.ReadOnly = true;
                            }
                            else if (ctrl is DropDownList)
                            {
                                System.Web.UI.WebControls.DropDownList ddli = (System.Web.UI.WebControls.DropDownList)ctrl;
                                ddli.Enabled = false;
                            }
                            else if (ctrl is Button)
                            {
                                System.Web.UI.WebControls.Button btn = (System.Web.UI.WebControls.Button)ctrl;
                                btn.Enabled = false;
                            }
                        }
                    }
                }
            }
        }

        /**
        * @brief Configura eventos y parámetros de inicialización del control.
        */
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            // 
            // PresupuestoUC
            // 
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);

            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.PresupuestoUC_Init);
        }

        /**
        * @brief Inicializa la instancia del motor de base de datos.
        */
        private void PresupuestoUC_Init(object sender, EventArgs e)
        {

            // The session's Certificado is cast and handed to Motor, which every database call in
            // this control uses.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);

        }

        #endregion

        #region Nativos

        /**
         * @brief Guarda el presupuesto, validando permisos, duplicados y existencia de presupuestos activos.
         */
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            string sMensaje = "";
            this.lblMensajes.Text = "";
            try
            {
                // The checks run in order, and only the first failing one sets sMensaje; nothing
                // is saved while sMensaje is non-empty.
                using (PresupuestoBD oPresupuestoBD = new PresupuestoBD(Motor))
                {
                    //Se validan datos ingresados
                    if (this.txtCodPresupuesto.Text.Trim() == "" || !Validar.EsNumero(this.txtCodPresupuesto.Text))
                    {
                        sMensaje = "El Codigo del Presupuesto no es valido";
                    }
                    else if (this.ddlCodPresupuestoEstado.Items.Count < 1)
                    {
                        sMensaje = "Seleccione un Estado del Presupuesto";
                    }
                    else if (this.txtPresupuesto.Text.Trim() == "")
                    {
                        sMensaje = "Se requiere un Nombre del Presupuesto";
                    }
                    else if (!oPresupuestoBD.ValidaCodPresupuesto(decimal.Parse(this.txtCodPresupuesto.Text)) && sModo == "I")
                    {
                        // ValidaCodPresupuesto is called before the mode test, so it also runs in
                        // update mode, but its result only blocks inserts; a false result is
                        // reported as the code being taken.
                        sMensaje = "El Codigo del Presupuesto ya esta asignado";
                    }
                    else if (oPresupuestoBD.ValidaExistePresupuestoEjecucion() && ddlCodPresupuestoEstado.SelectedValue == "3")
                    {
                        // This applies only when the selected state value is "3" and the database
                        // reports that such a budget already exists; the message shows that
                        // state's text.
                        sMensaje = "Ya Existe un Presupuesto en Estado: "+ ddlCodPresupuestoEstado.SelectedItem.Text;
                    }
                    else if (sModo == "U" && (this.OpcionesEstado(decimal.Parse(this.Page.Request.Params["CodPresupuesto"])) & EDITAR) != EDITAR)
                    {
                        // The stored state is read again here from the request code, so a state
                        // change since the page loaded still blocks the update.
                        sMensaje = "Este Registro no se puede Editar, El Estado no lo permite";
                    }

                    if (sMensaje == "") //Si no hay mensaje , se guarda presupuesto
                    {
                        decimal iCodPresupuesto;
                        if (sModo == "I")
                        {
                            // Insert takes the code from the textbox, while update below takes it
                            // from the request, because the textbox is disabled in that mode.
                            iCodPresupuesto = decimal.Parse(this.txtCodPresupuesto.Text);
                            oPresupuestoBD.Insertar(iCodPresupuesto, this.txtPresupuesto.Text, decimal.Parse(this.ddlCodPresupuestoEstado.SelectedValue.ToString()));
                            this.RedireccionDesdeCRUD(null, null, "S", null, null); 
                        }
                        else if (sModo == "U")
                        {
                            iCodPresupuesto = decimal.Parse(this.Page.Request.Params["CodPresupuesto"]);
                            oPresupuestoBD.Actualizar(iCodPresupuesto, this.txtPresupuesto.Text, decimal.Parse(this.ddlCodPresupuestoEstado.SelectedValue.ToString()));
                            this.RedireccionDesdeCRUD(null, null, "S", null, null); 
                        }
                        else
                        {
                            // Reached when Modo is neither "I" nor "U", including when it is
                            // missing.
                            this.lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                        }
                        
                    }
                    else
                    {
                        this.lblMensajes.Text = sMensaje;
                    }
                }
            }
            catch (ApplicationException error)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, error, "CL", "PresupuestoUC");
            }
            catch (Exception error)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, error, "CL", "PresupuestoUC");
            }
        }
        

        /// <summary>
        /// Opciones (CRUDM) del estado guardado del presupuesto
        /// </summary>
        private int OpcionesEstado(decimal CodPresupuesto)
        {
            using (PresupuestoDetBD oPresupuestoDetBD = new PresupuestoDetBD(Motor))
            {
                // Returns the options mask for the state stored with the budget; the detail object
                // is disposed on return.
                return oPresupuestoDetBD.OpcionEstadoPresupuesto(CodPresupuesto);
            }
        }

        /// <summary>
        /// Metodo que carga los datos de un presupuesto
        /// </summary>
        private void CargarDatos(decimal CodPresupuesto)
        {
            try
            {
                int Num1;
                using (PresupuestoBD oPresupuestoBD = new PresupuestoBD(Motor))
                {
                    oPresupuestoBD.Seleccionar(CodPresupuesto);
                    EvbeLio.CL.BD.PresupuestoDs.Presupuesto_TCLDataTable dt = (EvbeLio.CL.BD.PresupuestoDs.Presupuesto_TCLDataTable)oPresupuestoBD.DataSource;
                    // Exactly one row is required; zero or several rows leave the fields empty and
                    // report how many rows were read.
                    if (dt.Rows.Count == 1)
                    {
                        EvbeLio.CL.BD.PresupuestoDs.Presupuesto_TCLRow dr = (EvbeLio.CL.BD.PresupuestoDs.Presupuesto_TCLRow)dt.Rows[0];

                        // When the stored state is not in the list, FindByValue returns null and
                        // IndexOf gives -1, so no item ends up selected.
                        this.ddlCodPresupuestoEstado.SelectedIndex = this.ddlCodPresupuestoEstado.Items.IndexOf(this.ddlCodPresupuestoEstado.Items.FindByValue(dr.CodPresupuestoEstado.ToString()));
                        this.txtCodPresupuesto.Text = CodPresupuesto.ToString();
                        this.txtPresupuesto.Text = dr.Presupuesto.ToString();

                        // Removes each state whose code is below the current one: for state 3,
                        // Num1 starts at 2, removes "2" and then "1", and stops at 0.
                        Num1 = int.Parse(dr.CodPresupuestoEstado.ToString()) - 1;
                        while (Num1 > 0)
                        {
                            this.ddlCodPresupuestoEstado.Items.Remove(this.ddlCodPresupuestoEstado.Items.FindByValue(Num1.ToString()));
                            Num1 = Num1 - 1;
                        }
                    }
                    else
                    {
                        this.lblMensajes.Text = "No se puede editar. Registros leidos=" + dt.Rows.Count.ToString();
                    }
                }
            }
            catch (ApplicationException error)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, error, "CL", "PresupuestoUC");
            }
            catch (Exception error)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, error, "CL", "PresupuestoUC");
            }
        }


        #region Implementacion Interfaz "IUserControl"

        /**
        * @brief Define la visibilidad de los botones de búsqueda y navegación.
        */
        public override void Configuracion()
        {
            // All four button flags are turned on, whatever the mode.
            this.ConfigurarBotones(true, true, true, true);
        }

        /**
         * @brief Elimina el presupuesto validando si su estado permite la operación.
         */
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // Deletion is refused when the stored state's mask lacks BORRAR (1); for example, a
            // mask of 2 gives 2 & 1 = 0, so only an alert is shown.
            string oVentana;

            // Opciones (CRUDM) del estado guardado del presupuesto
            if ((this.OpcionesEstado(decimal.Parse(this.hdCodPresupuesto.Value)) & BORRAR) != BORRAR)
            {
                oVentana = "<script> alert('Este Registro no se puede Eliminar, El Estado no lo permite'); </script>";
                this.Page.RegisterStartupScript("Ventana", oVentana);
            }
            else
            {
                // Código
                string sCodigo = this.hdCodPresupuesto.Value;

                try
                {
                    using (PresupuestoBD oPresupuestoBD = new PresupuestoBD(Motor))
                    {
                        // A failure in Borrar is caught below and shown in the label, and the
                        // redirect that follows is skipped.
                        oPresupuestoBD.Borrar(decimal.Parse(sCodigo));
                    }

                    this.RedireccionDesdeCRUD(null, null, "S", "D", null);
                }
                catch (ApplicationException error)
                {
                    this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, error, "CL", "PresupuestoFltUC");
                }
                catch (Exception error)
                {
                    this.lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, error, "CL", "PresupuestoFltUC");
                }
            }
        }
        #endregion

        #endregion
    }
}
