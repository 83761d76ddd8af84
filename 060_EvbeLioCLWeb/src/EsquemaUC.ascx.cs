using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;


namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Clase para manejar el UserControl Esquema
    /// </summary> 
    public partial class EsquemaUC : EVROLIN.HG.Web.IUserControl
    {
        private string sModo;
        Motor Motor;
        /// <summary>
        /// Evento Page_Load del control EsquemaUC
        /// </summary> 
        protected void Page_Load(object sender, EventArgs e)
        {
            // Protección CSRF: validar token en POST
            try
            {
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                // The exception is rethrown after the message is set. The rest of Load and the
                // click handlers do not run for this request.
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // This is read on every request, postbacks included, because btnAceptar_Click branches
            // on it and the field is not kept between requests.
            sModo = Page.Request.Params["Modo"];

            if (!Page.IsPostBack)
            {
                // Only the first request in update mode loads data. CodEsquema is required here:
                // if it is missing or not numeric, this throws with no catch around it.
                if (sModo == "U")
                {
                    // The code is kept in the hidden field so later postbacks (update, delete)
                    // know which record they act on.
                    hdCodEsquema.Value = Page.Request.Params["CodEsquema"].ToString();
                    CargarDatos(decimal.Parse(hdCodEsquema.Value));
                }
            }
            // Inicializar área de mensajes
            lblMensajes.Text = "";
        }

        protected override void OnInit(EventArgs e)
        {
            // This must precede base.OnInit, which raises Init, so EsquemaUC_Init is attached in
            // time to build Motor.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Metodo que asocia el evento Load del control EsquemaUC
        /// </summary> 
        private void InitializeComponent()
        {
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);

            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.EsquemaUC_Init);
        }

        private void EsquemaUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Evento click del boton Grabar
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {

            string sMensaje = "";

            // Only the description is checked here. The type comes from the drop-down as selected.
            if (txtEsquema.Text == "")
                sMensaje = "La Descripción no es válida";


            if (sMensaje == "")
            {
                try
                {

                    using (EvbeLio.CL.BD.EsquemaBD loEsquemaBD = new EvbeLio.CL.BD.EsquemaBD(Motor))
                    {
                        if (sModo == "I")
                        {
                            // The new code is taken from the Esquema_TCL sequence and stored in
                            // the hidden field before the insert. The success message can then
                            // report it.
                            hdCodEsquema.Value = Motor.ValorSecuencia("Esquema_TCL").ToString();
                            loEsquemaBD.Insertar(decimal.Parse(hdCodEsquema.Value), (txtEsquema.Text), (ddlTipoEsquema.SelectedItem.Value));
                            RedireccionDesdeCRUD(null, "El registro se creó correctamente. El código del Esquema es: " + hdCodEsquema.Value, "S", "I");
                        }

                        else if (sModo == "U")
                        {
                            loEsquemaBD.Actualizar(decimal.Parse(hdCodEsquema.Value), (txtEsquema.Text), (ddlTipoEsquema.SelectedItem.Value) );
                            RedireccionDesdeCRUD(null, null, "S");
                        }
                         else lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                }


                catch (ApplicationException ex)
                {
                    lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "EsquemaUC");
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "EsquemaUC");
                }
            }
            else
            {
                lblMensajes.Text = sMensaje;
            }

        }

        /// <summary>
        /// Metodo utilizado para cargar la unica fila del Esquema
        /// </summary>
        public void CargarDatos(decimal CodEsquema)
        {
            try
            {
                EvbeLio.CL.BD.EsquemaDs.Esquema_TCLDataTable ldtbEsquema;
                EvbeLio.CL.BD.EsquemaDs.Esquema_TCLRow LisEsquema;

                using (EvbeLio.CL.BD.EsquemaBD loEsquemaBD = new EvbeLio.CL.BD.EsquemaBD(Motor))
                {
                    loEsquemaBD.Seleccionar(CodEsquema);
                    ldtbEsquema = (EvbeLio.CL.BD.EsquemaDs.Esquema_TCLDataTable)loEsquemaBD.DataSource;

                    // Exactly one row is required. Zero rows, or more than one, leaves the form
                    // unfilled and reports the count.
                    if (ldtbEsquema.Rows.Count == 1)
                    {
                        LisEsquema = (EvbeLio.CL.BD.EsquemaDs.Esquema_TCLRow)ldtbEsquema.Rows[0];
                        hdCodEsquema.Value = LisEsquema.CodEsquema.ToString();
                        txtEsquema.Text = LisEsquema.Esquema;
                        // If the stored type is not in the list, FindByValue returns null and
                        // IndexOf returns -1, which clears the selection.
                        ddlTipoEsquema.SelectedIndex = ddlTipoEsquema.Items.IndexOf(ddlTipoEsquema.Items.FindByValue(LisEsquema.TipoEsquema));
                    }
                    else
                    {
                        lblMensajes.Text = "No se puede editar. Registros leidos=" + ldtbEsquema.Rows.Count.ToString();
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "EsquemaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "EsquemaUC");
            }
        }

        #region Miembros de IUserControl

        /// <summary>
        /// Implementación del metodo abstracto Configuracion de la clase EstructuraBase
        /// </summary>
        public override void Configuracion()
        {
            ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Implementación del metodo abstracto Eliminar de la clase EstructuraBase
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            // Eliminar el registro
            try
            {
                // Nothing is deleted until a code has been loaded or created. With an empty hidden
                // field the method does nothing and shows no message.
                if (!hdCodEsquema.Value.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (EvbeLio.CL.BD.EsquemaBD loEsquemaBD = new EvbeLio.CL.BD.EsquemaBD(Motor))
                    {
                        loEsquemaBD.Borrar(decimal.Parse(hdCodEsquema.Value));
                        RedireccionDesdeCRUD(null, null, "S", "D");
                    }
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "EsquemaUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "EsquemaUC");
            }
        }
        #endregion


    }
}
