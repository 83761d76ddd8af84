/*
 * Code-behind for a form that inserts or updates one validation rule record, with a code, name,
 * formula and error message, and can delete it. InitializeComponent wires ReglaValidacionUC_Init
 * before base.OnInit, so the Motor built from the session certificate exists by the time Load
 * runs. Page_Load checks the anti-forgery token on postbacks and reads Modo on every round trip.
 * On the first load in mode U it copies CodReglaValidacion into a hidden field and fills the boxes
 * through ReglaValidacionBD. btnAceptar_Click and Eliminar act through ReglaValidacionPrc and
 * redirect on success, while failures are written to lblMensajes.
 */
using System;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Clase para el manejo de la tablaReglaValidacionUC
    /// </summary>
    /// <remarks>
    /// Nombre del Archivo ReglaValidacionUC.ascx.cs
    /// Nombre del Programa CL.Modelo.Web/ReglaValidacionUC.ascx
    /// Entidad relacionada TCL.ReglaValidacion_TCL
    /// Descripcion Especificacion de los Campos
    /// </remarks>
    public class ReglaValidacionUC : IUserControl
    {
        #region "Controles"
        protected TextBox txtCodReglaValidacion;
        protected TextBox txtReglaValidacion;
        protected TextBox txtFormula;
        protected TextBox txtMensajeError;
        protected Button btnAceptar;
        protected Label lblMensajes;
        /// <summary>
        /// Keeps the record key across postbacks. It is set only on the first load in mode U, and
        /// it is the key Eliminar deletes by.
        /// </summary>
        protected HiddenField hdCodReglaValidacion;
        #endregion "Controles"
        #region "Variables Globales"
        /// <summary>
        /// Read from the request on every load, postbacks included. "I" selects insert, "U" selects
        /// update, and any other value makes btnAceptar_Click refuse to save.
        /// </summary>
        string sModo;

        /// <summary>
        /// Created in ReglaValidacionUC_Init and used by every data call, so no database access may
        /// happen before Init has run.
        /// </summary>
        Motor Motor;
        #endregion "Variables Globales" 
        #region "Metodos de la Pagina"
       

        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    // Throws HttpAntiForgeryException when the posted token does not match, before
                    // any field value is used.
                    AntiForgery.Validate();
                }
            }
            catch (HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                
                
                // The message is set, but the exception is rethrown, so the rest of Page_Load does
                // not run and the request fails.
                throw;
            }
           
            // Clears any message kept in view state from the previous round trip.
            lblMensajes.Text = "";
            sModo = this.Page.Request.Params["Modo"];
            if (!this.Page.IsPostBack)
            {
                if (sModo == "U")
                {
                    hdCodReglaValidacion.Value = this.Page.Request.Params["CodReglaValidacion"];
                    CargarDatos(hdCodReglaValidacion.Value);
                    // Locks the key box so an update cannot change which record is written.
                    txtCodReglaValidacion.ReadOnly = true;

                }
            }
        }

        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises Init and
        /// ReglaValidacionUC_Init has to be attached by then to create Motor.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: llamada requerida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        ///		Método necesario para admitir el Diseñador; no se puede modificar
        ///		el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ReglaValidacionUC_Init);
        }
        /// <summary>
        /// Procedimiento para Cargar de Datos en los Controles 
        /// </summary>
        void CargarDatos(string CodReglaValidacion)
        {
            try
            {
                using (ReglaValidacionBD oReglaValidacionBD = new ReglaValidacionBD(Motor))
                {
                    oReglaValidacionBD.Seleccionar(CodReglaValidacion);

                    // Loading requires exactly one row. Zero or several rows leave the boxes
                    // untouched and report the count, for example "Registros leidos=0" for an
                    // unknown key.
                    if (oReglaValidacionBD.DataSource.Rows.Count == 1)
                    {

                        ReglaValidacionDs.ReglaValidacion_TCLRow myRow;
                        myRow = (ReglaValidacionDs.ReglaValidacion_TCLRow)oReglaValidacionBD.DataSource.Rows[0];
                        txtCodReglaValidacion.Text = myRow.CodReglaValidacion;
                        txtReglaValidacion.Text = myRow.ReglaValidacion;
                        txtFormula.Text = myRow.Formula;
                        txtMensajeError.Text = myRow.MensajeError;
                    }
                    else
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + oReglaValidacionBD.DataSource.Rows.Count;
                }
            }
            catch (ApplicationException ex)
            {
                // The text returned by EventoCatch, given Motor, the exception, the module and the
                // control name, is what the user sees; both catch blocks here do the same.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ReglaValidacionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ReglaValidacionUC");
            }
        }
        /// <summary>
        /// procedimiento para manejar el evento click del boton btnAceptar en la tabla ReglaValidacion_TCL
        /// </summary>
        void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string sMensaje = "";
            try
            {
            
                 // Fields are checked in screen order, and only the first empty one is reported.
                 // Only exactly empty text is rejected, so a value of spaces passes.
                 if (txtCodReglaValidacion.Text == "")
                        sMensaje = "Codigo no es valido";
                else  if (txtReglaValidacion.Text == "")
                        sMensaje = "Regla de validacion no es valida";
                else  if (txtFormula.Text == "")
                        sMensaje = "Formula no es valida";
                else  if (txtMensajeError.Text == "")
                        sMensaje = "Mensaje de error no es valido";
                if (sMensaje != "")
                {
                    lblMensajes.Text = sMensaje;
                    return;
                }

                // The process object is disposed when saving ends, including when Insertar or
                // Actualizar throws.
                using (ReglaValidacionPrc oReglaValidacionPrc = new ReglaValidacionPrc(Motor))
                {

                


                if (sModo =="I")
                {

                    oReglaValidacionPrc.Insertar(txtCodReglaValidacion.Text,txtReglaValidacion.Text,txtFormula.Text,txtMensajeError.Text);

                    // The redirect runs only after the save call returns without throwing, so a
                    // failed save stays on the form with its message.
                    RedireccionDesdeCRUD(null, null, "S", null, null);
                }


                else if (sModo == "U")
                {

                    oReglaValidacionPrc.Actualizar(txtCodReglaValidacion.Text,txtReglaValidacion.Text,txtFormula.Text,txtMensajeError.Text);

                    RedireccionDesdeCRUD(null, null, "S", null, null);
                }
                else
                    lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                }

            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ReglaValidacionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ReglaValidacionUC");
            }
        }

        void ReglaValidacionUC_Init(object sender, EventArgs e)
        {
            // The session certificate is cast directly, and the Motor built from it serves every
            // data call for the rest of the request.
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        #endregion "Metodos de la Pagina"
        #region "Metodos de IUserControl"
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        
    /// <summary>
    /// Proceso que elimina un registro en la tabla ReglaValidacion_TCL
    /// </summary>
    /// <param> "ParametroReservado" tipo Dictionary con las llaves de la tabla 
    /// e indica cuales son las que debe eliminar </param>
    public override void Eliminar(Dictionary<string, string>  ParametrosReservados)
        {
            try
            {
                if (!hdCodReglaValidacion.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (ReglaValidacionPrc oReglaValidacionPrc = new ReglaValidacionPrc(Motor))
                {
                        oReglaValidacionPrc.Borrar(hdCodReglaValidacion.Value);

                        // Passes "D" in the slot where the save paths pass null, and only after
                        // Borrar has returned.
                        RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ReglaValidacionUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ReglaValidacionUC");
            }
        }
        #endregion "Metodos de IUserControl"
    }
}
