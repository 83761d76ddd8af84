/*
 * Create and edit form for a single list, in insert mode (Modo=I), reached from ListaFltUC's new
 * link, or in update mode (Modo=U). On first load, insert mode proposes a code from the Lista_TSS
 * sequence and update mode loads the stored description and type. btnAceptar_Click then validates,
 * calls Insertar or Actualizar, and finishes with RedireccionDesdeCRUD. Motor is built from the
 * session Certificado during Init and shared by every handler, and Eliminar reports its failures
 * in lblMensajes.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Web
{
    public abstract class ListaUC : EVROLIN.HG.Web.IUserControl
    {
        /// <summary>
        /// Modo from the query string: "I" inserts, "U" updates, and any other value makes the save
        /// show a missing-parameter message.
        /// </summary>
        private string sModo;

        private string sCodLista;

        protected TextBox txtObs;
        protected Label lblMensajes;
        protected TextBox txtActividadEconomica;
        protected Button btnCodActividadEconomica;
        protected TextBox txtLista;
        protected TextBox txtDescripcion;
        protected TextBox txtCodLista;
        protected Button btnAceptar;
        protected DropDownList ddlTipo;

        private Motor Motor;

        #region EventosControles

        /// <summary>
        /// Modo and CODLISTA are read again on every request, postbacks included, because
        /// btnAceptar_Click needs sModo and plain fields do not survive between requests.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            sModo = Page.Request.Params["Modo"];
           
            sCodLista = Page.Request.Params["CODLISTA"];
           
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());

            lblMensajes.Text = "";
            // Defaults are filled only on the first load, so on postback the user's edits in the
            // text boxes are kept.
            if (!Page.IsPostBack)

                if (sModo == "I")

                    txtCodLista.Text = Motor.ValorSecuencia("Lista_TSS").ToString();

                else if (sModo == "U")
                    CargarDatos();
        }


        /// <summary>
        /// Carga los datos de la Lista para modificaciones
        /// </summary>
        private void CargarDatos()

        {

            // sCodLista is parsed as decimal, so a missing or non-numeric CODLISTA throws and ends
            // up in lblMensajes through EventoCatch.
            try
            {

                using (ListaBD ListaBD = new ListaBD(Motor))
                { 
                    

                    ListaBD.Seleccionar(decimal.Parse(sCodLista));


                    //Siempre será unica la posicion 0
                    EVROLIN.HG.BD.ListaDs.Lista_THDataTable dt = (EVROLIN.HG.BD.ListaDs.Lista_THDataTable)ListaBD.DataSource;

                    // Fields are filled only when exactly one row comes back; zero rows leave the
                    // form blank with no message.
                    if (dt.Rows.Count == 1)
                    {
                        EVROLIN.HG.BD.ListaDs.Lista_THRow dr = (EVROLIN.HG.BD.ListaDs.Lista_THRow)dt.Rows[0];


                        txtCodLista.Text = sCodLista;
                        txtDescripcion.Text = dr.Descripcion.ToString();
                        // Selects the ddlTipo item whose value equals the stored Tipo; when none
                        // matches, FindByValue gives null and IndexOf returns -1.
                        ddlTipo.SelectedIndex = ddlTipo.Items.IndexOf(ddlTipo.Items.FindByValue(dr.Tipo.ToString()));
                    }
                }
            }

            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ListaFltUC");
            }

            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ListaFltUC");
            }
        }


        private void ListaUC_Init(object sender, System.EventArgs e)
        {
            // Runs in Init, so Motor exists before Page_Load calls ValorSecuencia or CargarDatos.
            this.Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        #region Código generado por el Diseñador de Web Forms
        protected override void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: esta llamada es requerida por el Diseñador de Web Forms.
            //
            InitializeComponent();
            // InitializeComponent must come first: base.OnInit raises Init, and ListaUC_Init is
            // only attached inside InitializeComponent.
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador, no se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ListaUC_Init);
        }
        #endregion

        /// <summary>
        /// Checks run in order and the first failure wins: the code must be non-empty and numeric,
        /// e.g. "15" passes and "1A" fails, then the description must be non-empty; a failure only
        /// sets lblMensajes.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            #region Bloque de Validación

            string sValidar = "";

            //Validaciones

            //NumereoID
            if (txtCodLista.Text == "" || !Validar.EsNumero(txtCodLista.Text))
                sValidar = "El Código de la Lista no es válido";

            else if (txtDescripcion.Text == "")
                sValidar = "Debe ingresar la Descripcion de la Lista";

            #endregion

            try
            {

            if (sValidar == "")
            {
                using (ListaBD ListaBD = new ListaBD(Motor))
                { 

                    // Operación de ALTA de nueva Lista
                    if (sModo == "I")
                    {

                        // Insert also stores the certificate's UsuarioBD as text; the update below
                        // does not pass it.
                        ListaBD.Insertar(decimal.Parse(txtCodLista.Text), txtDescripcion.Text, ddlTipo.SelectedValue,
                                Motor.Certificado.UsuarioBD.ToString());

                        // Redirecciona a la url de las transacciones ABM en la página
                        // Default.aspx. No es necesario incluir ItemMenu, Lista, Codigo y Descripcion
                        // El método RedireccionDesdeCRUD se encarga de ello.
                        RedireccionDesdeCRUD();
                    }
                    else if (sModo == "U")
                    {
                        ListaBD.Actualizar(decimal.Parse(txtCodLista.Text), txtDescripcion.Text, ddlTipo.SelectedValue);

                        RedireccionDesdeCRUD();

                    }
                    else
                    {
                        // Reached when Modo is neither "I" nor "U", so nothing is saved.
                        lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa.";


                    }

                }
            }

            else
                lblMensajes.Text = sValidar;
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ListaFltUC");
            }

            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ListaFltUC");
            }

        }
        #endregion


        /// <summary>
        /// Implementacion del metodo Configuracion
        /// que es abstracta heredada de HG.Web.Control
        /// la implementacion es obligatorea para
        /// cada control que hereda de HG.Web.Control
        /// 
        /// </summary>
        /// 
        public override void Configuracion()
        {

            //true para que el botón no sea visible
            ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Same rule as ListaFltUC.Eliminar, but the exception for a list that still holds data is
        /// caught below and shown in lblMensajes instead of reaching the caller;
        /// RedireccionDesdeCRUD runs only after Borrar succeeds.
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)

        {
            try
            {

                string CodLista = ParametrosReservados["CODLISTA"];

               

                using (ListaBD ListaBD = new ListaBD(Motor))
                {


                    if (!ListaBD.TieneDatosLista(decimal.Parse(CodLista)))
                    {
                        ListaBD.Borrar(decimal.Parse(CodLista));

                        RedireccionDesdeCRUD(null, null, "S", "D");
                    }
                    else
                        throw new System.ApplicationException("La Lista Contiene Datos, para eliminar es necesario vaciar Lista");

                }


            }

            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ListaFltUC");
            }

            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ListaFltUC");
            }
        }
    }
}
