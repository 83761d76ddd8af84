using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.Web
{
    /// <summary>
    /// Filter control for the employee list. Every text filter is optional: an empty code is
    /// accepted and only non-empty codes are checked.
    /// </summary>
    public class EmpleadoFltUC : IUserControlFiltro
    {
        protected global::System.Web.UI.WebControls.Button btnCodCiudadResidencia;
        protected global::System.Web.UI.WebControls.TextBox txtCiudadResidencia;
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected global::System.Web.UI.WebControls.TextBox txtNombre1;
        protected global::System.Web.UI.WebControls.TextBox txtApellido1;
        protected global::System.Web.UI.WebControls.TextBox txtCodProfesion;
        protected global::System.Web.UI.WebControls.Button btnCodProfesion;
        protected global::System.Web.UI.WebControls.TextBox txtProfesion;
        protected global::System.Web.UI.WebControls.DropDownList ddlSexo;
        protected global::System.Web.UI.WebControls.TextBox txtNumDocumento;
        protected global::System.Web.UI.WebControls.DropDownList ddlCodTipoDocumento;
        protected global::System.Web.UI.WebControls.DropDownList ddlCodEstadoEmpleado;
        protected global::System.Web.UI.WebControls.Button btnBuscar;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
        protected global::System.Web.UI.WebControls.TextBox txtCodCiudadResidencia;
        protected global::System.Web.UI.WebControls.DropDownList ddlCodEstadoCivil;

        /// <summary>
        /// propiedad para guardar el identificador del menu de la url
        /// </summary>
        private string sIdMenu;

        /// <summary>
        /// DropDownList para los generos del empleado
        /// </summary>
        DropDownList ddlCodGeneroEmpleado = new DropDownList();

        /// <summary>
        /// Motor para la conexion y consultas
        /// </summary>
        private Motor Motor;

        /// <summary>
        /// Filtro estandar que muestra los datos consultados
        /// </summary>
        protected FiltroEstandarUC FiltroEstandarUC1;

        /// <summary>
        /// Evento que se produce al cargar el control <see cref="Page_Load"/> class.
        /// </summary>
        /// <param name="sender">Parametro:El Objeto que realiza el evento</param>
        /// <param name="e">Parametro:Argumento del Evento</param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // obtener el id enviado por la url
            sIdMenu = Page.Request.Params["IdMenu"];

            // Uses the same "Buscar" key as DotacionUC, so the script is emitted once when both
            // controls are on one page.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // Ejecutar el evento Click del boton btnCodProfesion (Buscar codigo de la profesión)
            if (txtCodProfesion.ClientID != "") btnCodProfesion.Attributes.Add("onclick", BuscarPPJs.BuscarProfesion_TPPIl("", txtCodProfesion.ClientID, txtProfesion.ClientID));

            // Ejecutar el evento Click del boton btnCodCiudadResidencia (Buscar código de la ciudad de residencia)
            btnCodCiudadResidencia.Attributes.Add("onclick", BuscarJs.BuscarCiudadIl("", txtCodCiudadResidencia.ClientID, txtCiudadResidencia.ClientID));

            // Validar la pagina este inicializada o no se esta llamando automaticamente
            if (Page.IsPostBack == false)
            {
                // Llenar el drowpDownList ddlCodEstadoCivil con los diferentes estados civiles registrados
                EstadoCivilLsSel EstadoCivil = new EstadoCivilLsSel(Motor, true);
                // The lists are bound only on the first load, and view state keeps the items and
                // selections on later postbacks.
                EstadoCivil.CargarDatos();
                ddlCodEstadoCivil.DataSource = EstadoCivil.DataSource;
                ddlCodEstadoCivil.DataTextField = EstadoCivil.DataTextField;
                ddlCodEstadoCivil.DataValueField = EstadoCivil.DataValueField;
                ddlCodEstadoCivil.DataBind();

                // Llenar el drowpDownList ddlCodEstadoEmpleado con los diferentes estados del usuario registrados
                EstadoEmpleadoLsSel LsSel = new EstadoEmpleadoLsSel(Motor, true);
                LsSel.CargarDatos();
                ddlCodEstadoEmpleado.DataSource = LsSel.DataSource;
                ddlCodEstadoEmpleado.DataTextField = LsSel.DataTextField;
                ddlCodEstadoEmpleado.DataValueField = LsSel.DataValueField;
                ddlCodEstadoEmpleado.DataBind();

                // Llenar el drowpDownList ddlCodGeneroEmpleado con los diferentes generos registrados
                GeneroEmpleadoLsSel GeneroEmpleado = new GeneroEmpleadoLsSel(Motor, true);
                GeneroEmpleado.CargarDatos();
                ddlCodGeneroEmpleado.DataSource = GeneroEmpleado.DataSource;
                ddlCodGeneroEmpleado.DataTextField = GeneroEmpleado.DataTextField;
                ddlCodGeneroEmpleado.DataValueField = GeneroEmpleado.DataValueField;
                ddlCodGeneroEmpleado.DataBind();

                // Llenar el drowpDownList ddlCodTipoDocumento con los diferentes tipos de documento registrados
                TipoDocumentoLsSel TipoDocumento = new TipoDocumentoLsSel(Motor, false, true, false);
                TipoDocumento.CargarDatos();
                ddlCodTipoDocumento.DataSource = TipoDocumento.DataSource;
                ddlCodTipoDocumento.DataTextField = TipoDocumento.DataTextField;
                ddlCodTipoDocumento.DataValueField = TipoDocumento.DataValueField;
                ddlCodTipoDocumento.DataBind();

            }
            // Asignar vacio el mensaje de error 
            lblMensajes.Text = "";
        }

        /// <summary>
        /// Evento Inicializar el usercontrol EmpleadoFltUC <see cref="EmpleadoFltUC_Init"/> class.
        /// </summary>
        /// <param name="sender">Parametro:El Objeto que realiza el evento</param>
        /// <param name="e">Parametro:Argumento del Evento</param>
        private void EmpleadoFltUC_Init(object sender, System.EventArgs e)
        {
            // Runs on Init, so Motor exists before Page_Load and before every handler.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Evento que se produce al cargar el control  <see cref="OnInit"/> class.
        /// </summary>
        /// <param name="e">Parametro:Argumento del Evento</param>
        protected override void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: Esta llamada es requerida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            // InitializeComponent must come before base.OnInit so that EmpleadoFltUC_Init is
            // attached before Init is raised.
            base.OnInit(e);
        }

        /// <summary>
        ///        Método necesario para admitir el Diseñador. No se puede modificar
        ///        el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodCiudadResidencia.TextChanged += new System.EventHandler(this.txtCodCiudadResidencia_TextChanged);
            this.txtCodProfesion.TextChanged += new System.EventHandler(this.txtCodProfesion_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.EmpleadoFltUC_Init);
        }

        /// <summary>
        /// Evento que se produce al realizar un cambio en la caja de texto de la ciudad de residencia <see cref="txtCodCiudadResidencia_TextChanged"/> class.
        /// </summary>
        /// <param name="sender">Parametro:El Objeto que realiza el evento</param>
        /// <param name="e">Parametro:Argumento del Evento</param>
        private void txtCodCiudadResidencia_TextChanged(object sender, EventArgs e)
        {
            // The city is looked up only for a non-empty numeric code. An empty code leaves the
            // name and message blank.
            string Nombre = "";
            // Validar en la base de datos si la ciudad es correcta, si no está en blanco y si el dato ingresado es número
            using (ClasesGeneralesBD DatosTotales = new ClasesGeneralesBD(Motor))
            {
                if (txtCodCiudadResidencia.Text != "" && Validar.EsNumero(txtCodCiudadResidencia.Text))
                    Nombre = DatosTotales.ValidaCiudad(decimal.Parse(txtCodCiudadResidencia.Text));
            }

            // Asignar parametro vacio al mensaje y a las cajas de texto
            lblMensajes.Text = "";
            txtCiudadResidencia.Text = "";

            // Crear mensaje para errores
            string Mensaje = "";
            // Validar que el datos no este en blanco y que sea de tipo numero
            if (txtCodCiudadResidencia.Text != "" && !Validar.EsNumero(txtCodCiudadResidencia.Text)) Mensaje = "El Código del Lugar de Residencia  no es válido";

            // Si no existe algun error en el mensaje y la caja de texto de codigo no esta vacia
            if (Mensaje == "" && txtCodCiudadResidencia.Text != "")
            {
                // Si no existe algun error en el mensaje y la caja de texto de codigo no esta vacia cambiar el mensaje y mostrar el nombre de la ciudad       
                if (Nombre == "") Mensaje = "El Lugar de Residencia no existe";
                else txtCiudadResidencia.Text = Nombre;
            }
            lblMensajes.Text = Mensaje;
        }

        /// <summary>
        /// Evento que se produce al realizar un cambio en la caja de texto de la profesión <see cref="txtCodProfesion_TextChanged"/> class.
        /// </summary>
        /// <param name="sender">Parametro:El Objeto que realiza el evento</param>
        /// <param name="e">Parametro:Argumento del Evento</param>
        private void txtCodProfesion_TextChanged(object sender, EventArgs e)
        {
            // Same rules as the city box: empty is allowed, non-numeric is a format error, and an
            // unknown numeric code gets a not-found message.
            string Nombre = "";
            // Validar en la base de datos si la profesion es correcta, si no está en blanco y si el dato ingresado es número
            using (ClasesGeneralesBD DatosTotales = new ClasesGeneralesBD(Motor))
            {
                if (txtCodProfesion.Text != "" && Validar.EsNumero(txtCodProfesion.Text))
                    Nombre = DatosTotales.ValidaProfesion(decimal.Parse(txtCodProfesion.Text));
            }

            // Asignar parametro vacio al mensaje y a las cajas de texto
            lblMensajes.Text = "";
            txtProfesion.Text = "";

            // Crear mensaje para errores
            string Mensaje = "";
            // Validar que el datos no este en blanco y que sea de tipo numero
            if (txtCodProfesion.Text != "" && !Validar.EsNumero(txtCodProfesion.Text)) Mensaje = "El Código de la Profesión no es válido";

            // Si no existe algun error en el mensaje y la caja de texto de codigo no esta vacia
            if (Mensaje == "" && txtCodProfesion.Text != "")
            {
                // Si no existe algun error en el mensaje y la caja de texto de codigo no esta vacia cambiar el mensaje y mostrar el nombre de la profesion           
                if (Nombre == "") Mensaje = "La Profesión no existe";
                else txtProfesion.Text = Nombre;
            }
            lblMensajes.Text = Mensaje;
        }

        /// <summary>
        /// Lleva a la forma Empleado para ingresar un nuevo registro
        /// </summary>
        /// <param name="sender">Parametro:El Objeto que realiza el evento</param>
        /// <param name="e">Parametro:Argumento del Evento</param>
        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            // Pasa como parametro le id del menu y la ruta del control + el modo que es I (Insertar/Crear un registro nuevo)
            Session["Navegar"] =
                new Navegar(enumModoNavegar.Contenedor, "Default.aspx?IdMenu=" 
                + this.sIdMenu + "&IdControl=PP/EmpleadoUC&Modo=I");
            // Redirige a la forma Empleado
            Response.Redirect("Default.aspx?IdMenu=" + this.sIdMenu + "&IdControl=PP/EmpleadoUC&Modo=I");
        }

        /// <summary>
        /// Llena el dataGrid con los datos filtrados del usuario
        /// </summary>
        /// <param name="sender">Parametro:El Objeto que realiza el evento</param>
        /// <param name="e">Parametro:Argumento del Evento</param>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string Mensaje = "";

            // Validar en la base de datos si la ciudad es correcta, si no está en blanco y si el dato ingresado es número
            using (ClasesGeneralesBD DatosTotales = new ClasesGeneralesBD(Motor))
            {
                // The first failing check wins. The format checks for employee, city and
                // profession must stay ahead of the existence lookups. By the time a lookup runs,
                // its code is known to be empty or numeric, so decimal.Parse does not throw. Names
                // are not checked, and the document number is only checked for format.
                if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text)) Mensaje = "El Código del Empleado no es válido";
                else
                    if (txtCodCiudadResidencia.Text != "" && !Validar.EsNumero(txtCodCiudadResidencia.Text)) Mensaje = "El Código del Lugar de Residencia no es válido";
                        else
                            if (txtCodProfesion.Text != "" && !Validar.EsNumero(txtCodProfesion.Text)) Mensaje = "El Código de la Profesión no es válido";
                                else                     
                                    if (txtCodCiudadResidencia.Text != "" && DatosTotales.ValidaCiudad(decimal.Parse(txtCodCiudadResidencia.Text)) == "")Mensaje = "El Lugar de Residencia no existe";
                                        else
                                            if (txtCodProfesion.Text != "" && DatosTotales.ValidaProfesion(decimal.Parse(txtCodProfesion.Text)) == "")Mensaje = "La Profesión no existe";
                                                else
                                                    if (txtNumDocumento.Text != "" && !Validar.EsNumero(txtNumDocumento.Text)) Mensaje = "El numero de documento no es valido.";
                // Assigned even when empty, so a previous error is cleared before searching.
                lblMensajes.Text = Mensaje;
            }
            // Llenar el dataGrid y validad cualquier error devolviendo un mensaje
            if (Mensaje == "")
            {
                try
                {
                    // CargarDataGrid catches its own exceptions. This catch only sees what escapes
                    // those handlers.
                    CargarDataGrid();
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = ex.Message;
                }
            }
        }

        /// <summary>
        /// Ejecuta los metodos para llenar el DataGrid y el DataSource con la consulta
        /// </summary>
        public void CargarDataGrid()
        {
            try
            {
                using (EmpleadoBD Empleado = new EmpleadoBD(Motor))
                {
                    // Text filters are passed as raw strings, and an empty box passes "". On an
                    // empty list SelectedItem is null, which throws here and lands in the catches
                    // below.
                    IDbCommand dbCommand =
                        Empleado.CargarFiltro(txtCodEmpleado.Text, txtNombre1.Text, txtApellido1.Text,
                        ddlCodTipoDocumento.SelectedItem.Value, txtNumDocumento.Text, ddlCodEstadoEmpleado.SelectedItem.Value,
                        txtCodCiudadResidencia.Text, txtCodProfesion.Text, ddlSexo.SelectedItem.Value, ddlCodEstadoCivil.SelectedItem.Value);
                    // The command is handed over while Empleado is still open, before the using
                    // block disposes it.
                    FiltroEstandarUC1.CargarDatosCommand(dbCommand);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "EmpleadoFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "EmpleadoFltUC");
            }
        }

        /// <summary>
        /// Metodo Configuracion de botones
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// Metodo eliminar registro
        /// </summary>
        /// <param name="ParametrosReservados">Conjuto de variables que se pueden sacar en esta funcion</param>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // The indexer throws if "CODEMPLEADO" is missing, and no catch in this method handles
            // that.
            string CodEmpleado = ParametrosReservados["CODEMPLEADO"];
            if (!CodEmpleado.Equals(String.Empty) && Validar.EsNumero(CodEmpleado))
            {

                // The registry document is removed before the employee. A failure here only sets a
                // message, and the employee is still deleted.
                try
                {
                    using (RegistraduriaServicioPrc RegistraduriaServicioPrc = new RegistraduriaServicioPrc(Motor))
                    {

                        var respuesta = RegistraduriaServicioPrc.BuscarDocumentoRegistraduriaParaDescargar(decimal.Parse(CodEmpleado));
                        // A document is deleted only when the lookup finds one.
                        if (respuesta != null)
                        {
                            RegistraduriaServicioPrc.EliminarDocumento(decimal.Parse(CodEmpleado));
                        }
                    }
                }
                catch (Exception)
                {
                    lblMensajes.Text = "Error al eliminar el documento";
                }

                // Borrar is outside any try, so its exceptions go to the caller and the grid is
                // not reloaded.
                using (EmpleadoPrc Empleado = new EmpleadoPrc(Motor))
                {
                    Empleado.Borrar(decimal.Parse(CodEmpleado));

                    // The grid is reloaded with the current filter values so that the deleted row
                    // disappears. The document error message stays unless loading the grid fails.
                    CargarDataGrid();
                }
            }
            else lblMensajes.Text = "CodEmpleado no valido";
        }

        /// <summary>
        /// Metodo Excel
        /// </summary>
        public override void Exportar()
        {
            // Export is delegated to the standard filter, which uses the data it loaded last.
            FiltroEstandarUC1.Exportar();
        }
    }
}
