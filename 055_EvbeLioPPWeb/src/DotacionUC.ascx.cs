using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using System.Web.Helpers;
using System.Web.Mvc;

namespace EvbeLio.PP.Web
{
    /// <summary>
    /// Usercontrol para crear Ver Exx DotacionUC
    /// </summary>
    public abstract class DotacionUC : IUserControl
    {
        /// <summary>
        /// DataGrid para Dotacion
        /// </summary>
        protected DataGrid dgDotacion;
        /// <summary>
        /// propiedad para guardar Modo
        /// </summary>
        private string sModo;
        protected global::System.Web.UI.WebControls.TextBox txtEmpleado;
        protected global::System.Web.UI.WebControls.Button btnCodEmpleado;
        protected global::System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected global::System.Web.UI.WebControls.DropDownList ddlCodElemento;
        protected global::System.Web.UI.WebControls.TextBox txtTalla;
        protected global::System.Web.UI.WebControls.Button btnAceptar;
        protected global::System.Web.UI.WebControls.Label lblMensajes;
        protected global::System.Web.UI.WebControls.TextBox txtCantidad;
        protected global::System.Web.UI.WebControls.HiddenField hdCodEmpleado;
        protected global::System.Web.UI.WebControls.HiddenField hdCodElemento;

        /// <summary>
        /// Motor para la conexion y consultas
        /// </summary>
        private Motor Motor;

        /// <summary>
        /// Evento que se produce al cargar el control <see cref="Page_Load"/> class.
        /// </summary>
        /// <param name="sender">Parametro:El Objeto que realiza el evento</param>
        /// <param name="e">Parametro:Argumento del Evento</param>
        private void Page_Load(object sender, EventArgs e)
        {
            // Every postback is validated for the anti-forgery token first. A failed check sets the
            // message and then rethrows, so nothing else in Page_Load runs for that request.
            try
            {
                if (IsPostBack)
                {
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                
                throw;
            }

            // Recuperamos que Modo de pantalla NULL;XXXX(Modo por defecto;Parametro en la URL de la pagina)
            sModo = Modo;
            // The script is registered under the key "Buscar", which the filter control also uses.
            // A startup script registered twice with the same key is emitted only once.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // The client-side lookup writes the chosen code and name into the two text boxes found
            // by their ClientID.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // Validamos si la pagina se esta llamando automaticamente
            if (Page.IsPostBack == false)
            {
                // Llenamos el DropDownList ddlCodElemento para que el usuario elija uno
                ElementoDotacionLsSel LsSel = new ElementoDotacionLsSel(Motor, false);
                // The list is bound only on the first load. On postbacks its items and selection
                // come back from view state, so binding again here would reset the user's choice.
                LsSel.CargarDatos();
                ddlCodElemento.DataSource = LsSel.DataSource;
                ddlCodElemento.DataTextField = LsSel.DataTextField;
                ddlCodElemento.DataValueField = LsSel.DataValueField;
                ddlCodElemento.DataBind();

                // In edit mode the record keys are copied into hidden fields so they survive
                // postbacks and are there when Eliminar runs. A missing or non-numeric parameter
                // makes decimal.Parse throw here, and no catch in this method handles it.
                if (sModo == "U")
                {
                    hdCodEmpleado.Value = Page.Request.Params["CodEmpleado"];
                    hdCodElemento.Value = Page.Request.Params["CodElementoDotacion"];

                    CargarDatos(decimal.Parse(hdCodEmpleado.Value), decimal.Parse(hdCodElemento.Value));
                }
            }
        }

        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises Init. If the
        /// order is swapped, DotacionUC_Init is never called and Motor stays null.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Esta llamada es requerida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///        Método necesario para admitir el Diseñador. No se puede modificar
        ///        el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.DotacionUC_Init);
        }

        /// <summary>
        /// Cargar los datos del Empleado y CodigoElemento seleccionados
        /// </summary>
        /// <param name="CodEmpleado">Parametro: Codigo del Empleado que se Cargará</param>
        /// <param name="CodElemento">Parametro: Codigo de la Elemento de dotacion que se Cargará</param>
        private void CargarDatos(decimal CodEmpleado, decimal CodElemento)
        {
            try
            {
                // Instanciar la clase Dotacion, para ejecutar los metodos correspondientes
                using (DotacionBD Dotacion = new DotacionBD(Motor))
                {
                    // Ejecutar metodo para llenar un datatable DotacionDataTable() con lo que retorne el metodo Seleccionar(CodEmpleado, CodElemento)
                    Dotacion.Seleccionar(CodEmpleado, CodElemento);
                    DotacionDs.Dotacion_TPPDataTable Dotacion_TPPDataTable = (DotacionDs.Dotacion_TPPDataTable)Dotacion.DataSource;

                    // Validar que el datatable solo tenga un unico registro
                    if (Dotacion_TPPDataTable.Rows.Count == 1)
                    {
                        // Crear la fila para recibir los datos del datatable y asignar a las cajas de texto los datos seleccionados 
                        DotacionDs.Dotacion_TPPRow Fila = (DotacionDs.Dotacion_TPPRow)Dotacion_TPPDataTable.Rows[0];

                        // Ejecutar metodo ValidarEmpleado para obtener el nombre del Empleado
                        txtCodEmpleado.Text = CodEmpleado.ToString();
                        // Employee and item are the keys passed to Actualizar, so they are locked
                        // in edit mode.
                        txtCodEmpleado.ReadOnly = true;
                        txtEmpleado.Text = Dotacion.ValidarEmpleado(decimal.Parse(CodEmpleado.ToString()));
                        txtEmpleado.ReadOnly = true;
                        // If the stored item is not in the list, FindByValue returns null, IndexOf
                        // returns -1 and the selection is cleared.
                        ddlCodElemento.SelectedIndex = ddlCodElemento.Items.IndexOf(ddlCodElemento.Items.FindByValue(Fila.CodElementoDotacion.ToString()));
                        // Desabilitar los Botones luego de asignar los datos 
                        ddlCodElemento.Enabled = false;
                        // A disabled DropDownList does not post its value, so on save the selected
                        // item comes from view state, that is, the one loaded here.
                        btnCodEmpleado.Enabled = false;
                        // Entregar datos a las cajas de texto
                        txtTalla.Text = Fila.Talla.ToString();
                        // Cantidad may be null in the row. In that case the box is left empty, and
                        // saving will then fail with the quantity message.
                        if (!Fila.IsCantidadNull()) txtCantidad.Text = Fila.Cantidad.ToString();
                    }
                    else
                    {
                        // El datatable no obtuvo un unico registro
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + Dotacion_TPPDataTable.Rows.Count.ToString();
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "DotacionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "DotacionUC");
            }
        }

        /// <summary>
        /// Evento que se produce al hacer click en el boton <see cref="btnAceptar_Click"/> class.
        /// </summary>
        /// <param name="sender">Parametro:El Objeto que realiza el evento</param>
        /// <param name="e">Parametro:Argumento del Evento</param>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            // Asignar mensaje de error para los controles vacios o datos mal ingresados
            string Mensaje = "";
            // Each check overwrites Mensaje, so only the last failing one is shown. Priority is
            // employee (checked below), then item, then size, then quantity. For example, an empty
            // size and an empty quantity show only the size message.
            if (txtCantidad.Text == "" || !Validar.EsNumero(txtCantidad.Text)) Mensaje = "La Cantidad no es válida.";
            if (txtTalla.Text == "") Mensaje = "La Talla no es válida.";
            // SelectedIndex is -1 only when the list has no items.
            if (ddlCodElemento.SelectedIndex == -1) Mensaje = "El Elemento no es válido.";

            // Instanciar la clase Dotacion, para ejecutar los metodos correspondientes
            DotacionBD Dotacion = new DotacionBD(Motor);
            // Dotacion is not inside a using block. This finally disposes it on every path,
            // including the redirects.
            try
            {
                // Validar que el Código Empleado no esten vacios, estos datos son requeridos para efectuar la validación con la clase 
                if (txtCodEmpleado.Text == "") Mensaje = "El Código Empleado no es válido";
                else
                {
                    // Validar la información digitada en el codigo del empleado y que exista en la base de datos
                    if (!Validar.EsNumero(txtCodEmpleado.Text)) Mensaje = "El Código Empleado no es válido";
                    else if (Dotacion.ValidarEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "") Mensaje = "El Empleado no esta registado";
                }

                // Validar que el mensaje este vacio, para que continue con el evento 
                if (Mensaje == "")
                {
                    // Asignar a las variables los datos de los controles, para no repetir codigo, por temas de simplicidad y agilidad
                    decimal Cantidad = decimal.Parse(txtCantidad.Text);
                    try
                    {
                        // The permission check runs before any insert or update. If it throws, the
                        // catches below show the message and nothing is written.
                        Motor.Seguridad.PermisoEmpleado(decimal.Parse(txtCodEmpleado.Text));

                        // El modo al cual redireccionar es Crear y se ejecuta el metodo insertar y luego redireccionar al grid
                        if (sModo == "I")
                        {
                            // No estar vacios en DropDownList(ddlCodElemento) y en las cajas de texto 
                            if (txtCodEmpleado.Text != "" && ddlCodElemento.SelectedItem.Text != "" && txtTalla.Text != "")
                            {
                                // Llamar la clase Dotacion y ejecutar el metodo Insertar para guardar los datos Insertados y luego con el metodo RedireccionDesdeCRUD redireccionar al grid
                                Dotacion.Insertar(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodElemento.SelectedItem.Value), txtTalla.Text, Cantidad);
                                RedireccionDesdeCRUD(null, null, "S", null, null);
                            }
                        }
                        // El modo al cual redireccionar es Editar y se ejecuta el metodo actualizar y luego redireccionar al grid
                        else if (sModo == "U")
                        {
                            // Llamar la clase Dotacion y ejecutar el metodo Actualizar para guardar los datos modificados y luego con el metodo RedireccionDesdeCRUD redireccionar al grid
                            Dotacion.Actualizar(decimal.Parse(txtCodEmpleado.Text), decimal.Parse(ddlCodElemento.SelectedItem.Value), txtTalla.Text, Cantidad);
                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        // No se le pasa parametro de modo
                        else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                    catch (ApplicationException ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "DotacionUC");
                    }
                    catch (Exception ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "DotacionUC");
                    }
                }
                else lblMensajes.Text = Mensaje;
            }
            finally
            {
                if (Dotacion != null) Dotacion.Dispose();
            }
        }

        /// <summary>
        /// Evento que se produce al realizar un cambio en la caja de texto <see cref="txtCodEmpleado_TextChanged"/> class.
        /// </summary>
        /// <param name="sender">Parametro:El Objeto que realiza el evento</param>
        /// <param name="e">Parametro:Argumento del Evento</param>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            // The name is looked up only for a non-empty numeric code. Unlike the filter screen,
            // an empty code here is reported as invalid.
            string Nombre = "";
            txtEmpleado.Text = "";
            // Validar en la base de datos si el codigo del empleado es correcto, si no está en blanco y si el dato ingresado es número
            using (ClasesGeneralesBD DatosTotales = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    Nombre = DatosTotales.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                else
                    Nombre = "";
                lblMensajes.Text = "";
            }

            // Asignar parametro vacio a las cajas de texto
            txtEmpleado.Text = "";

            // Crear mensaje para errores
            string Mensaje = "";
            // Validar que el datos no este en blanco y que sea de tipo numero
            if ((txtCodEmpleado.Text == "") || (!Validar.EsNumero(txtCodEmpleado.Text))) Mensaje = "El Código del Empleado no es válido";
            // Si no existe algun error en el mensaje y la caja de texto de id no esta vacia
            if (Mensaje == "" && txtCodEmpleado.Text != "")
            {
                // Si no existe algun error en el mensaje y la caja de texto de codigo no esta vacia cambiar el mensaje y mostrar el nombre Empleado
                if (Nombre == "") Mensaje = "El Empleado no existe";
                else txtEmpleado.Text = Nombre;
            }
            // The message is always assigned, so an empty string clears a previous error.
            lblMensajes.Text = Mensaje;
        }

        /// <summary>
        /// Evento Inicializar el usercontrol DotacionUC <see cref="DotacionUC_Init"/> class.
        /// </summary>
        /// <param name="sender">Parametro:El Objeto que realiza el evento</param>
        /// <param name="e">Parametro:Argumento del Evento</param>
        private void DotacionUC_Init(object sender, EventArgs e)
        {
            // Init runs before Load and before postback events, so every handler sees Motor. If
            // the session has no "Certificado" entry, null is passed to Motor.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Metodo Configuracion de botones
        /// </summary>
        public override void Configuracion()
        {
            // aqui solo la clase base del MenuUC i llama a Configuracion
            ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Metodo eliminar registro
        /// </summary>
        /// <param name="ParametrosReservados">Conjuto de variables que se pueden sacar en esta funcion</param>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // The keys come from the hidden fields filled in edit mode. In insert mode they are
            // empty and nothing is deleted or reported.
            try
            {
                using (DotacionPrc Dotacion = new DotacionPrc(Motor))
                {
                    if ((!hdCodEmpleado.Value.Equals(String.Empty)) && (!hdCodElemento.Value.Equals(String.Empty)))
                    {
                        Dotacion.Eliminar(decimal.Parse(hdCodEmpleado.Value), decimal.Parse(hdCodElemento.Value));
                        RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, the raw exception text is shown here without
                // UtilHGPrc.EventoCatch.
                lblMensajes.Text = ex.Message;
            }
        }

    }
}
