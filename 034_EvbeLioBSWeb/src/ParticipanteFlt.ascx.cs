/*
 * Implements a filter control for searching participants. Init builds a Motor from the session
 * certificate, and every lookup, query and error handler uses it. Load registers client scripts
 * for the lookup buttons and, on the first request only, fills the state and document-type
 * dropdowns. Each code box has a TextChanged handler that resolves the code and writes its
 * description into the box beside it, or shows an error in lblMensajes. The search button
 * validates the form, builds a command through ParticipantePrc.CargarFiltro and hands it to
 * FiltroEstandarUC1 to display, and Eliminar deletes one row and reloads the grid the same way.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Proceso;
using EvbeLio.BS.Proceso;
using EvbeLio.BS.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.BS.Web
{
    /// <summary>
    /// Overrides the IUserControlFiltro hooks Configuracion, Eliminar, Exportar and Descargar, so
    /// the hosting page drives delete and export through this control.
    /// </summary>
    public class ParticipanteFltUC : IUserControlFiltro
    {
        /// <summary>
        /// Embedded control that runs the filter command built in CargarDataGridFiltro, shows its
        /// rows and performs the export.
        /// </summary>
        protected FiltroEstandarUC FiltroEstandarUC1;
        /// <summary>
        /// Created in ParticipanteFltUC_Init, so it is null before Init, and every handler below
        /// depends on Init having run first.
        /// </summary>
        private Motor Motor;
        protected Button btnCodEquipo;
        protected TextBox txtCodEquipo;
        protected DropDownList ddlTipoDoc;
        protected TextBox txtNumDocParticipante;
        protected DropDownList ddlEstado;
        protected TextBox txtEquipo;
        protected TextBox txtParticipante;
        protected Label lblMensajes;
        protected DropDownList ddlActividad;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected DropDownList ddlRelacion;
        protected Button btnBuscar;
        /// <summary>
        /// Resolves an employee code to its name in txtCodEmpleado_TextChanged, and shares the
        /// Motor created in Init.
        /// </summary>
        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        /// <summary>
        /// There are two activity pairs: TxtCodActividad1/TxtActividad is checked with
        /// ValidaActividadTipo and txtCodActividad/txtActividad2 with ObtenerActividad, and both
        /// codes are passed to CargarFiltro.
        /// </summary>
        protected TextBox TxtCodActividad1;
        protected Button BtnActividad;
        protected TextBox TxtActividad;
        protected TextBox txtCodActividad;
        protected Button btnCodActividad;
        protected TextBox txtActividad2;
        #region constantes
        const int INSCRIBE = 1;
        #endregion
        #region Eventos
        private void Page_Load(object sender, EventArgs e)
        {
            // These scripts are registered on every request, postbacks included, so the lookup
            // functions exist whenever the buttons are clicked.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());

            // Each lookup script gets the ClientIDs of a code box and its description box, so it
            // writes into the rendered elements of this control instance.
            BtnActividad.Attributes.Add("onclick", BuscarJs.BuscarActividadTipoConPostBackIl("",TxtCodActividad1.ClientID, TxtActividad.ClientID));
            btnCodActividad.Attributes.Add("onclick", BuscarJs.BuscarActividadConPostBackIl("", txtCodActividad.ClientID, txtActividad2.ClientID));
            btnCodEmpleado.Attributes.Add("onclick", Web.BuscarBSJs.BuscarEmpleado_VIPPIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID)); 
            btnCodEquipo.Attributes.Add("onclick", Web.BuscarBSJs.BuscarEquipo_TBSIl("", txtCodEquipo.ClientID, txtEquipo.ClientID));
           
            // The dropdowns are bound only on the first request and rely on view state to keep
            // their items and selection across postbacks, so rebinding here would reset the user's
            // choice.
            if (!Page.IsPostBack)
            {
                //load dropdrowlist
                EvbeLio.BS.BD.ActividadEstadoLsSel actividadestadosel = new EvbeLio.BS.BD.ActividadEstadoLsSel(Motor, true);
                actividadestadosel.CargarDatos();
                // The text and value field names come from the loader, so the dropdown follows
                // whatever columns it exposes.
                ddlEstado.DataSource = actividadestadosel.DataSource;
                ddlEstado.DataTextField = actividadestadosel.DataTextField;
                ddlEstado.DataValueField = actividadestadosel.DataValueField;
                ddlEstado.DataBind();

                EvbeLio.BS.BD.TipoDocumentoLsSel tipodocumentosel = new EvbeLio.BS.BD.TipoDocumentoLsSel(Motor, true);
                tipodocumentosel.CargarDatos();
                ddlTipoDoc.DataSource = tipodocumentosel.DataSource;
                ddlTipoDoc.DataTextField = tipodocumentosel.DataTextField;
                ddlTipoDoc.DataValueField = tipodocumentosel.DataValueField;
                ddlTipoDoc.DataBind();
            }

        }
        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent runs before base.OnInit so that ParticipanteFltUC_Init is already
        /// attached when the base raises Init. That is what guarantees Motor exists before
        /// Page_Load and the change handlers.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para la compatibilidad con el Diseñador.
        /// No se puede modificar el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.TxtCodActividad1.TextChanged += new System.EventHandler(this.TxtCodActividad1_TextChanged);
            this.txtCodActividad.TextChanged += new System.EventHandler(this.txtCodActividad_TextChanged);
            this.txtCodEquipo.TextChanged += new System.EventHandler(this.txtCodEquipo_TextChanged);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ParticipanteFltUC_Init);
        }
        #endregion

        /// <summary>
        /// Looks up the code first and only then clears the message and description, then
        /// validates. For example, a numeric code that exists shows its description, "abc" is never
        /// queried and reports an invalid code, and an empty box just clears both fields.
        /// </summary>
        private void TxtCodActividad1_TextChanged(object sender, EventArgs e)
        {
            try
            {
                String codigo = "";
                using (ActividadBD prc = new ActividadBD(this.Motor))
                {
                    // The EsNumero guard keeps Decimal.Parse from throwing on non-numeric text;
                    // such text is reported by the check below instead.
                    if (TxtCodActividad1.Text != "" && Validar.EsNumero(TxtCodActividad1.Text))
                       codigo = prc.ValidaActividadTipo(Decimal.Parse(TxtCodActividad1.Text));
                }
                this.lblMensajes.Text = "";
                TxtActividad.Text = "";
                string mensaje = "";

                if (TxtCodActividad1.Text != "" && !Validar.EsNumero(TxtCodActividad1.Text))
                    throw (new ApplicationException("El Código de la actividad no es válido"));

                if (mensaje == "" && TxtCodActividad1.Text != "")
                {
                    // An empty result from the lookup is treated as "not found".
                    if (codigo == "")
                    {
                        throw (new ApplicationException("La actividad no existe"));
                    }
                    else
                    {
                        TxtActividad.Text = codigo;
                    }
                }
                this.lblMensajes.Text = mensaje;
            }
            catch (ApplicationException ex)
            {
                // The error text from UtilHGPrc.EventoCatch, which is given the module and class
                // names, is what the user sees in lblMensajes.
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "BS", "ParticipanteFltUC");
                return;
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "BS", "ParticipanteFltUC"); ;
                return;
            }
           
        }
        /// <summary>
        /// The session must already hold a Certificado under "Certificado"; the cast fails if it
        /// holds another type.
        /// </summary>
        private void ParticipanteFltUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }

        /// <summary>
        /// Throws an ApplicationException at the first check that fails. Empty fields pass every
        /// check, so each filter is optional and a blank form searches with no criteria.
        /// </summary>
        public void ValidarFormulario()
        {
            // When a document number is entered, this checks that the selected document-type value
            // is numeric.
            if (this.txtNumDocParticipante.Text != "" && !Validar.EsNumero(this.ddlTipoDoc.SelectedValue))
                throw (new ApplicationException("El Número de Documento del Participante no es Valido"));

            if (this.TxtCodActividad1.Text != "" && !Validar.EsNumero(this.TxtCodActividad1.Text))
                throw (new ApplicationException("El Código de la actividad no es válido"));

            if (this.txtCodActividad.Text != "" && !Validar.EsNumero(this.txtCodActividad.Text))
                throw (new ApplicationException("El Código de la actividad no es válido"));

            if (this.txtCodEquipo.Text != "" && !Validar.EsNumero(this.txtCodEquipo.Text))
                throw (new ApplicationException("El Código de la Equipo no es válido"));


            // A numeric employee code is accepted only when txtEmpleado holds a name. This means
            // the lookup in txtCodEmpleado_TextChanged must have succeeded. A non-numeric employee
            // code is rejected as well.
            if (this.txtCodEmpleado.Text != "" && (!Validar.EsNumero(this.txtCodEmpleado.Text) ||
                String.IsNullOrWhiteSpace(txtEmpleado.Text)))
                throw (new ApplicationException("El Código del empleado no es válido"));
        }
        /// <summary>
        /// Wired to btnBuscar.Click in InitializeComponent.
        /// </summary>
        private void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                ValidarFormulario();
                CargarDataGridFiltro();
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "BS", "ParticipanteFltUC");
                return;
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "BS", "ParticipanteFltUC");
                return;
            }
        }




        /// <summary>
        /// Validates again on its own because Eliminar also calls it directly, without going
        /// through btnAceptar_Click.
        /// </summary>
        private void CargarDataGridFiltro()
        {
            try
            {
                ValidarFormulario();
                string Relacion = ddlRelacion.SelectedValue;
                if (Relacion == "(todo)") Relacion = "";
                using (ParticipantePrc participantePrc = new ParticipantePrc(this.Motor))
                {
                    // The arguments, in order, are activity code, activity-type code, state,
                    // document type, document number, employee code, relation and team code. All
                    // are passed as raw text without parsing here.
                    IDbCommand cmd = participantePrc.CargarFiltro(txtCodActividad.Text, TxtCodActividad1.Text,
                    ddlEstado.SelectedValue.ToString(), ddlTipoDoc.SelectedValue.ToString(), txtNumDocParticipante.Text, txtCodEmpleado.Text,
                        Relacion, txtCodEquipo.Text);

                    // The command must be used inside this block, because participantePrc is
                    // disposed as soon as the using ends.
                    this.FiltroEstandarUC1.CargarDatosCommand(cmd);

                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "BS", "ParticipanteFltUC");
                return;
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "BS", "ParticipanteFltUC");
                return;
            }
        }
        #endregion
        //verificar que el id envidado en el códgio de empleado pertenese a la tabla con su respectiva "descripcioncompleta" en caso de ser correcto escribir la "descripcioncompleta" en 
        //el cuadro de texto:  txtEmpleado si el id es erroneo mostrar un mesaje el cuadrno de texto:lblMensajes
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                string nomEmpleado = "";
                // The lookup runs only for a non-empty numeric code; otherwise nomEmpleado stays
                // empty.
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(this.txtCodEmpleado.Text))
                    nomEmpleado = bsBuscarDescripcionEmpleado.Valor(this.txtCodEmpleado.Text);
                                
                lblMensajes.Text = "";
                txtEmpleado.Text = "";
                string mensaje = "";

                // txtEmpleado was cleared just above, so this fires for any non-empty non-numeric
                // code.
                if (this.txtCodEmpleado.Text != "" && !Validar.EsNumero(this.txtCodEmpleado.Text)
                    && String.IsNullOrWhiteSpace(txtEmpleado.Text))
                    throw (new ApplicationException("El Código del empleado no es válido"));

                if (mensaje == "" && this.txtCodEmpleado.Text != "")
                {
                    // A numeric code with no matching employee reports "El Empleado no existe" and
                    // leaves txtEmpleado empty, which later makes ValidarFormulario reject the
                    // code.
                    if (nomEmpleado == "")
                        throw (new ApplicationException("El Empleado no existe"));
                    else
                        txtEmpleado.Text = nomEmpleado;
                }

                lblMensajes.Text = mensaje;
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "BS", "ParticipanteFltUC");
                return;
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "BS", "ParticipanteFltUC");
                return;
            }
        }

        /// <summary>
        /// Follows the same look-up, clear, validate order as the activity handlers. The catch
        /// differs: it logs through UtilHG.EventoCatch and shows the raw exception message.
        /// </summary>
        private void txtCodEquipo_TextChanged(object sender, EventArgs e)
        {
            string codigo = "";
            try
            {
                using (ParticipanteBD prc = new ParticipanteBD(this.Motor))
                {
                    if (this.txtCodEquipo.Text != "" && Validar.EsNumero(this.txtCodEquipo.Text))
                        codigo = prc.ValidaEquipo(Decimal.Parse(this.txtCodEquipo.Text));
                }
                lblMensajes.Text = "";
                txtEquipo.Text = "";
                string mensaje = "";

                if (this.txtCodEquipo.Text != "" && !Validar.EsNumero(this.txtCodEquipo.Text))
                    throw (new ApplicationException("El Código de la Equipo no es válido"));

                if (mensaje == "" && this.txtCodEquipo.Text != "")
                {
                    if (codigo == "")
                        throw (new ApplicationException("La Equipo no existe"));
                    else
                        txtEquipo.Text = codigo;
                }
                this.lblMensajes.Text = mensaje;
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Uses the employee code as the participant key to get a document-type code, where 0 means
        /// none, then gets that type's name and selects the dropdown item whose text matches it.
        /// </summary>
        public void BuscaTipoDocumento()
        {
            try
            {
                decimal CodTipo;
                String TipoDocumento = "";

                using (ParticipanteBD oParticipanteBD = new ParticipanteBD(this.Motor))
                {
                    // An empty or non-numeric employee code makes Decimal.Parse throw. The catch
                    // only logs it, so the dropdown is left unchanged.
                    CodTipo = oParticipanteBD.GetCodTipoDocumentoParticipante(Decimal.Parse(this.txtCodEmpleado.Text));
                    if (CodTipo != 0)
                    {
                        TipoDocumento = oParticipanteBD.GetTipoDocumento(CodTipo);
                    }
                }
                if (TipoDocumento != "")
                {
                    // If no item has that text, FindByText returns null and IndexOf gives -1,
                    // which clears the selection.
                    ddlTipoDoc.SelectedIndex = ddlTipoDoc.Items.IndexOf(ddlTipoDoc.Items.FindByText(TipoDocumento));
                }

            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
            }
        }

        /// <summary>
        /// Acts only when the relation text is "Empleado"; any other selection leaves the
        /// participant fields as they are.
        /// </summary>
        private void ddlRelacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.ddlRelacion.SelectedItem.Text == "Empleado")
                {
                    // Both the code and the resolved name must be present, meaning the employee
                    // lookup succeeded. Otherwise the participant fields are cleared.
                    if (txtCodEmpleado.Text != "" && txtEmpleado.Text != "")
                    {
                        txtNumDocParticipante.Text = this.txtCodEmpleado.Text;
                        txtParticipante.Text = this.txtEmpleado.Text;
                        BuscaTipoDocumento();
                    }
                    else
                    {
                        txtNumDocParticipante.Text = "";
                        txtParticipante.Text = "";
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
            }
        }

        private void txtCodActividad_TextChanged(object sender, EventArgs e)
        {
            try
            {
                String codigo ="";
                using (ActividadBD prc = new ActividadBD(this.Motor))
                {
                    if (txtCodActividad.Text != "" && Validar.EsNumero(txtCodActividad.Text))
                        codigo = prc.ObtenerActividad(Decimal.Parse(this.txtCodActividad.Text));
                }
                this.lblMensajes.Text = "";
                txtActividad2.Text = "";
                string mensaje = "";
                if (txtCodActividad.Text != "" && !Validar.EsNumero(txtCodActividad.Text))
                    throw (new ApplicationException("El Código de la actividad no es válido"));

                if (mensaje == "" && txtCodActividad.Text != "")
                {
                    if (codigo == "")
                        throw (new ApplicationException("La actividad no existe"));
                    else
                        txtActividad2.Text = codigo;
                }
                this.lblMensajes.Text = mensaje;
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }
          
        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, true);

        }
        /// <summary>
        /// Both reserved keys must be present. The dictionary reads happen before the try, so a
        /// missing key throws KeyNotFoundException to the caller instead of showing a message.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {

            string CodAct = string.Empty;
            string Usuario = string.Empty;
            CodAct = ParametrosReservados["CODACTIVIDAD"];
            Usuario = ParametrosReservados["NUMDOCPARTICIPANTE"];
            
            try
            {
                using (ParticipantePrc oParticipantePrc = new ParticipantePrc(this.Motor))
                {
                    // The activity code text must convert to decimal; a conversion failure falls
                    // to the general catch below.
                    oParticipantePrc.Borrar(Convert.ToDecimal(CodAct), Usuario);
                    MostrarMensajes("Se elimino el registro", ExcepcionTipo.INFO);
                    // Reloads the grid with the filters still on the form, so the deleted row
                    // disappears from the current results.
                    CargarDataGridFiltro();
                }
            }
            catch (ApplicationException eBS)
            {
                // An ApplicationException here shows its own message directly, without going
                // through UtilHGPrc.EventoCatch.
                this.lblMensajes.Text = eBS.Message;
                return;
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "BS", "ParticipanteFltUC");
                return;
            }
        }
        /// <summary>
        /// Export is handled entirely by the embedded FiltroEstandarUC1 and covers the data it last
        /// loaded.
        /// </summary>
        public override void Exportar()
        {
            this.FiltroEstandarUC1.Exportar();
        }

        /// <summary>
        /// This control performs no action when a download is requested.
        /// </summary>
        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }
    }
}
