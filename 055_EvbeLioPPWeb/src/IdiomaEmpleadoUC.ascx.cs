/*
 * Add and edit form for one employee language record, keyed by employee, language and skill, that
 * holds a percentage and an observation. Modo selects the behavior. In 'I' the user enters the
 * keys and a duplicate check runs before inserting. In 'U' the keys come from the request and are
 * kept in hidden fields, and the record is loaded with its key controls locked. Two change
 * handlers keep the percentage box and the level dropdown in step by asking IdiomaEmpleadoBD to
 * convert one into the other. Saving and deleting both finish with RedireccionDesdeCRUD.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.Proceso;

namespace EvbeLio.PP.Web
{
    public abstract class IdiomaEmpleadoUC : IUserControl
    {
        private String sModo;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected DropDownList ddlCodIdioma;
        protected DropDownList ddlCodIdiomaDestreza;
        protected DropDownList ddlCodIdiomaNivel;
        protected TextBox txtPorcentaje;
        protected TextBox txtObs;
        protected Button btnAceptar;
        protected Label lblMensajes;
        protected HiddenField hdCodEmpleado;
        protected HiddenField hdCodIdioma;
        protected HiddenField hdCodIdiomaDestreza;
        private Motor Motor;

        #region "Eventos"
        
        private void Page_Load(object sender, EventArgs e)
        {
            // Every postback must carry a valid anti-forgery token. On failure the message is set
            // and the exception rethrown, so the rest of the request does not run.
            try { if (this.IsPostBack) AntiForgery.Validate(); }
            catch (HttpAntiForgeryException) { lblMensajes.Text = "La sesión expiró o la solicitud no es válida."; throw; }


            sModo = Modo;

            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // Lists are bound and the record loaded only on the first request, so the user's edits
            // and the hidden keys are not overwritten on later postbacks.
            if (!Page.IsPostBack)
            {
                IdiomaLsSel Idioma = new IdiomaLsSel(Motor, false);
                Idioma.CargarDatos();
                ddlCodIdioma.DataSource = Idioma.DataSource;
                ddlCodIdioma.DataTextField = Idioma.DataTextField;
                ddlCodIdioma.DataValueField = Idioma.DataValueField;
                ddlCodIdioma.DataBind();

                IdiomaDestrezaLsSel IdiomaDestreza = new IdiomaDestrezaLsSel(Motor, false);
                IdiomaDestreza.CargarDatos();
                ddlCodIdiomaDestreza.DataSource = IdiomaDestreza.DataSource;
                ddlCodIdiomaDestreza.DataTextField = IdiomaDestreza.DataTextField;
                ddlCodIdiomaDestreza.DataValueField = IdiomaDestreza.DataValueField;
                ddlCodIdiomaDestreza.DataBind();
                
                IdiomaNivelLsSel IdiomaNivel = new IdiomaNivelLsSel(Motor, false);
                IdiomaNivel.CargarDatos();
                ddlCodIdiomaNivel.DataSource = IdiomaNivel.DataSource;
                ddlCodIdiomaNivel.DataTextField = IdiomaNivel.DataTextField;
                ddlCodIdiomaNivel.DataValueField = IdiomaNivel.DataValueField;
                ddlCodIdiomaNivel.DataBind();

                // In update mode, CodEmpleado, CodIdioma and CodIdiomaDestreza must all be present
                // and numeric in the request. Otherwise Decimal.Parse throws, and nothing in this
                // method catches it. The hidden fields keep these keys so that Eliminar can use
                // them on later postbacks.
                if (sModo == "U")
                {
                    //
                    //  Campos deshabilitados en Uso:
                    //  txtCodEmpleado;
                    //  btnCodEmpleado;
                    //  ddlCodIdioma;
                    //  ddlCodIdiomaDestreza;
                    //

                    hdCodEmpleado.Value = Page.Request.Params["CodEmpleado"];
                    hdCodIdioma.Value = Page.Request.Params["CodIdioma"];
                    hdCodIdiomaDestreza.Value = Page.Request.Params["CodIdiomaDestreza"];
                    CargarDatos(Decimal.Parse(hdCodEmpleado.Value), Decimal.Parse(hdCodIdioma.Value), Decimal.Parse(hdCodIdiomaDestreza.Value));
                }
            }
        }
        
        #region "Web Form Designer generated code"
        /// <summary>
        /// InitializeComponent attaches the Init handler before base.OnInit raises Init, so Motor
        /// is ready before Page_Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        ///        Required method for Designer support - do not modify
        ///        the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtPorcentaje.TextChanged += new EventHandler(this.txtPorcentaje_TextChanged);
            this.ddlCodIdiomaNivel.SelectedIndexChanged += new EventHandler(this.ddlCodIdiomaNivel_SelectedIndexChanged);
            this.btnAceptar.Click += new EventHandler(this.btnAceptar_Click);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.IdiomaEmpleadoUC_Init);
        }
        #endregion
        #endregion
        #region "Controles"
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            // The checks run in order and the first failure wins; for example, an empty percentage
            // is reported even when the code is also empty. The percentage must lie between 0 and
            // 100 inclusive, so 100 passes while 100.5 and -1 fail. Only insert mode rejects an
            // employee, language and skill combination that already exists.
            String vMsgError = "";
            Object vObs;
            // This instance is shared by validation and saving. The finally below disposes it on
            // every path, including exceptions thrown by the checks, which the inner catches do
            // not cover.
            IdiomaEmpleadoBD IdiomaEmpleado = new IdiomaEmpleadoBD(Motor); 
            //
            //  Validar Campos
            //
            try
            {
                if (txtPorcentaje.Text == "")
                    vMsgError = "El porcentaje no es válido";
                else if (Validar.EsNumero(txtPorcentaje.Text) == false)
                    vMsgError = "El porcentaje no es válido";
                else if (txtCodEmpleado.Text == "")
                    vMsgError = "El Código Empleado no es válido";
                else if (Validar.EsNumero(txtCodEmpleado.Text) == false)
                    vMsgError = "El Código Empleado no es válido";
                else if (Decimal.Parse(txtPorcentaje.Text) < 0 || Decimal.Parse(txtPorcentaje.Text) > 100)
                    vMsgError = "El Porcentaje debe ir en el rango de 0 - 100";
                else if (IdiomaEmpleado.ValidarEmpleado(Decimal.Parse(txtCodEmpleado.Text)) == "")
                    vMsgError = "El Empleado no esta registado";
                else if (sModo == "I" && IdiomaEmpleado.validaIdiomaExiste(Decimal.Parse(txtCodEmpleado.Text), Decimal.Parse(ddlCodIdioma.SelectedItem.Value), Decimal.Parse(ddlCodIdiomaDestreza.SelectedItem.Value)))
                    vMsgError = "Ya existe asignado el Idioma con esa Destreza para el Empleado: " + txtEmpleado.Text;

                lblMensajes.Text = vMsgError;
                // An empty observation is passed as DBNull.Value rather than as an empty string.
                if (txtObs.Text != "")
                    vObs = txtObs.Text;
                else
                    vObs = DBNull.Value;

                if (vMsgError == "")
                {
                    try
                    {
                        // Both modes send the same five values; in update mode the keys are the
                        // ones that CargarDatos loaded and locked. A mode other than 'I' or 'U'
                        // saves nothing and shows a message.
                        if (sModo == "I")
                        {
                            IdiomaEmpleado.Insertar(
                                Decimal.Parse(txtCodEmpleado.Text),
                                Decimal.Parse(ddlCodIdioma.SelectedItem.Value),
                                Decimal.Parse(ddlCodIdiomaDestreza.SelectedItem.Value),
                                Decimal.Parse(txtPorcentaje.Text),
                                vObs
                            );
                            // The redirect runs only if the save returned without throwing. A
                            // failure keeps the form open and shows the message from EventoCatch.
                            RedireccionDesdeCRUD(null, null, "S", null, null);
                        }
                        else if (sModo == "U")
                        {
                            IdiomaEmpleado.Actualizar(
                                Decimal.Parse(txtCodEmpleado.Text),
                                Decimal.Parse(ddlCodIdioma.SelectedItem.Value),
                                Decimal.Parse(ddlCodIdiomaDestreza.SelectedItem.Value),
                                Decimal.Parse(txtPorcentaje.Text),
                                vObs
                            );
                            RedireccionDesdeCRUD(null, null, "S", null,null);
                        }
                        else
                            lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                    catch (ApplicationException ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IdiomaEmpleadoUC");
                    }
                    catch (Exception ex)
                    {
                        lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IdiomaEmpleadoUC");
                    }
                }
                else
                    lblMensajes.Text = vMsgError;
            }
            finally { if (IdiomaEmpleado != null) IdiomaEmpleado.Dispose(); }
            
        }
        #endregion
        #region "Eventos del Formulario"
        private void CargarDatos(Decimal CodEmpleado, Decimal CodIdioma, Decimal CodIdiomaDestreza)
        {
            try
            {
                using (IdiomaEmpleadoBD b = new IdiomaEmpleadoBD(Motor))
                {
                    b.Seleccionar(CodEmpleado, CodIdioma, CodIdiomaDestreza);
                    IdiomaEmpleadoDs.IdiomaEmpleado_TPPDataTable Tabla = (IdiomaEmpleadoDs.IdiomaEmpleado_TPPDataTable)b.DataSource;

                    // Exactly one row must come back. Otherwise nothing is filled in and the row
                    // count is shown, for example 'Registros leidos=0' for a missing record.
                    if (Tabla.Rows.Count == 1)
                    {
                        // The level is not read from the row; it is derived from the stored
                        // percentage through IdiomaNivel, the same way txtPorcentaje_TextChanged
                        // selects it.
                        IdiomaEmpleadoDs.IdiomaEmpleado_TPPRow rowIdiomaEmpleado = (IdiomaEmpleadoDs.IdiomaEmpleado_TPPRow)Tabla.Rows[0];
                        txtCodEmpleado.Text = CodEmpleado.ToString();
                        txtCodEmpleado.ReadOnly = true;
                        btnCodEmpleado.Enabled = false;
                        txtEmpleado.Text = b.ValidarEmpleado(Decimal.Parse(CodEmpleado.ToString()));
                        // For a code that is not in the list, FindByValue returns null and IndexOf
                        // gives -1, which clears the selection rather than failing.
                        ddlCodIdioma.SelectedIndex = ddlCodIdioma.Items.IndexOf(ddlCodIdioma.Items.FindByValue(rowIdiomaEmpleado.CodIdioma.ToString()));
                        ddlCodIdiomaDestreza.SelectedIndex = ddlCodIdiomaDestreza.Items.IndexOf(ddlCodIdiomaDestreza.Items.FindByValue(rowIdiomaEmpleado.CodIdiomaDestreza.ToString()));
                        ddlCodIdioma.Enabled = false;
                        ddlCodIdiomaDestreza.Enabled = false;

                        // Asigna el porcentaje en la caja de texto
                        txtPorcentaje.Text = rowIdiomaEmpleado.Porcentaje.ToString();
                        // calcula y asigna el nivel
                        ddlCodIdiomaNivel.SelectedIndex = ddlCodIdiomaNivel.Items.IndexOf(ddlCodIdiomaNivel.Items.FindByValue(b.IdiomaNivel(Decimal.Parse(txtPorcentaje.Text)).ToString()));
                        //Asigna la observación
                        if (!rowIdiomaEmpleado.IsObsNull()) txtObs.Text = rowIdiomaEmpleado.Obs.ToString();
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + Tabla.Rows.Count.ToString();
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IdiomaEmpleadoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "IdiomaEmpleadoUC");
            }
        }

        private void IdiomaEmpleadoUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Välida que el Código del Empleado Ingresado Exista 
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            // Unlike the search filter, an empty code is an error here: both '' and '12a' give 'El
            // Código del Empleado no es válido'. A numeric code with an empty ValidaEmpleado
            // result gives 'El Empleado no existe'.
            String vEmpleado = "";

            using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    vEmpleado = ClasesGeneralesBD.ValidaEmpleado(Decimal.Parse(txtCodEmpleado.Text));
            }

            lblMensajes.Text = "";
            txtEmpleado.Text = "";
            String vMsgError = "";
            if (txtCodEmpleado.Text == "" || Validar.EsNumero(txtCodEmpleado.Text) == false)
                vMsgError = "El Código del Empleado no es válido";
            if (vMsgError == "" && txtCodEmpleado.Text != "")
            {
                if (vEmpleado == "") 
                    vMsgError = "El Empleado no existe";
                else
                    txtEmpleado.Text = vEmpleado;
            }

            lblMensajes.Text = vMsgError;
        }

        /// <summary>
        /// Válida el porcentaje Ingresado 
        /// </summary>
        private void txtPorcentaje_TextChanged(object sender, EventArgs e)
        {
            // Converts the percentage into a level, and the value must match exactly one level row
            // from SeleccionarIdiomaNivel. With no match, or with two or more, the box is cleared,
            // so saving will then reject the empty percentage. With one match, IdiomaNivel gives
            // the level code to select. Empty or non-numeric text only shows 'Porcentaje invalido'
            // and leaves the text as it is.
            if (txtPorcentaje.Text != "" && Validar.EsNumero(txtPorcentaje.Text))
            {
                String mensaje;
                using (IdiomaEmpleadoBD ie = new IdiomaEmpleadoBD(Motor))
                {
                    ie.SeleccionarIdiomaNivel(Decimal.Parse(txtPorcentaje.Text));
                    IdiomaNivelDs.IdiomaNivel_TPPDataTable Tabla = (IdiomaNivelDs.IdiomaNivel_TPPDataTable)ie.DataSourceIdiomaNivel;
                    if (Tabla.Rows.Count == 0)
                    {
                        mensaje = "No hay niveles definidos para ese porcentaje.";
                        txtPorcentaje.Text = "";
                    }
                    else if (Tabla.Rows.Count >= 2)
                    {
                        // This message is shown for any count of two or more.
                        mensaje = "Hay dos niveles para ese porcentaje.";
                        txtPorcentaje.Text = "";
                    }
                    else
                    {
                        ddlCodIdiomaNivel.SelectedIndex = ddlCodIdiomaNivel.Items.IndexOf(ddlCodIdiomaNivel.Items.FindByValue(ie.IdiomaNivel(Decimal.Parse(txtPorcentaje.Text)).ToString()));
                        mensaje = "";
                    }
                    lblMensajes.Text = mensaje;
                }
            }
            else
                lblMensajes.Text =  "Porcentaje invalido";
        }
        /// <summary>
        /// Actualiza el valor del Porcentaje cuando cambia el nivel de idioma
        /// </summary>
        private void ddlCodIdiomaNivel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Converts the level into a percentage by overwriting the box with CalcularPorcentaje
            // for the chosen level, which replaces what the user typed. An empty list is skipped
            // because its SelectedValue would not parse.
            if (ddlCodIdiomaNivel.Items.Count != 0)
            {
                using (IdiomaEmpleadoBD ie = new IdiomaEmpleadoBD(Motor))
                {
                    txtPorcentaje.Text = ie.CalcularPorcentaje(Decimal.Parse(ddlCodIdiomaNivel.SelectedValue)).ToString();
                }
            }
        }
        #endregion
        #region "Abstract"

        /// <summary>
        /// Configuración necesaria en el formulario.
        /// A esta hora solo se configura los botones Nuevo, Guardar, Retornar y Eliminar
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        public override void Eliminar(Dictionary<String, String> ParametrosReservados)
        {
            try
            {
                // Runs only when all three hidden keys are non-empty. This code sets them only
                // during an update-mode load, so in insert mode the call does nothing.
                if (!hdCodEmpleado.Value.Equals(String.Empty, StringComparison.OrdinalIgnoreCase) && !hdCodIdioma.Value.Equals(String.Empty, StringComparison.OrdinalIgnoreCase) && !hdCodIdiomaDestreza.Value.Equals(String.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (IdiomaEmpleadoPrc bd = new IdiomaEmpleadoPrc(Motor))
                    {
                        bd.Eliminar(Decimal.Parse(hdCodEmpleado.Value), Decimal.Parse(hdCodIdioma.Value), Decimal.Parse(hdCodIdiomaDestreza.Value));
                    }
                    // The redirect adds 'D' to 'S' and runs only if the delete returned without
                    // throwing; otherwise the error stays on the form.
                    RedireccionDesdeCRUD(null, null, "S", "D", null);
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VinculacionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VinculacionUC");
            }
        }
        #endregion
    }
}
