/*
 * Edits a single convenio. The "Modo" request parameter selects the action: "I" inserts and "U"
 * updates, and on the first load in "U" mode CargarDatos fills the boxes from ConvenioBD for the
 * CODCONVENIO parameter. btnAceptar_Click validates the fields in order, converts dates with
 * Fecha.ParseFecha, and then calls ConvenioBD.Insertar or Actualizar and returns through
 * RedireccionDesdeCRUD. Motor is created in the Init handler, and sModo is reread on every Load so
 * that the postback handlers see it. Errors are shown in lblMensajes.
 */
using System;
using EVROLIN.HG.BD;
using EvbeLio.BS.BD;

using EVROLIN.HG.Web;

using EVROLIN.HG.Comun;

namespace EvbeLio.BS.Web
{
    /// <summary>
    ///		Descripción breve de ConvenioUC.
    ///</summary>
    public class ConvenioUC : IUserControl
    {
        #region Controles del formulario


        protected System.Web.UI.WebControls.TextBox txtFechaFin;
        protected System.Web.UI.WebControls.TextBox txtFechaIni;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtConvenio;
        protected System.Web.UI.WebControls.TextBox txtCodConvenio;
        protected System.Web.UI.WebControls.TextBox txtFechaConvenio;
        protected System.Web.UI.WebControls.TextBox txtCodInstitucion;
        protected System.Web.UI.WebControls.Button btnCodInstitucion;
        protected System.Web.UI.WebControls.TextBox txtInstitucion;
        

        #endregion

        #region Otros

        /// <summary>
        /// Reread from the "Modo" request parameter on every Load; btnAceptar_Click accepts only
        /// "I" or "U".
        /// </summary>
        private string sModo;
        private EVROLIN.HG.BD.Motor Motor;

        #endregion


        private void Page_Load(object sender, System.EventArgs e)
        {
            sModo = Page.Request.Params["Modo"];
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodInstitucion.Attributes.Add("onclick", BuscarJs.BuscarInstitucionIl("", txtCodInstitucion.ClientID, txtInstitucion.ClientID));
            if (!Page.IsPostBack)
            {
                // Loads only on the first request so that a postback does not overwrite the user's
                // edits. If CODCONVENIO is absent, Params returns null and ToString throws before
                // CargarDatos runs.
                if (sModo == "U") CargarDatos(Page.Request.Params["CODCONVENIO"].ToString());
            }


        }

        #region Codigo generado por el Diseñador de Web Forms
        ///		Método necesario para admitir el Diseñador. No se puede modificar 
        ///		el contenido del método con el editor de código.
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodInstitucion.TextChanged += new System.EventHandler(this.txtCodInstitucion_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(ConvenioUC_Init);
        }
        #endregion

        #region Funciones Generales

        private void CargarDatos(string sConsecutivo)
        {
            try
            {
                using (ConvenioBD Conv = new ConvenioBD(Motor))
                {
                    Conv.Seleccionar(sConsecutivo);
                    // Anything other than exactly one row throws, and the row count goes into the
                    // message.
                    ConvenioDs.Convenio_TBSDataTable Temporal = (ConvenioDs.Convenio_TBSDataTable)Conv.DataSource;

                    if (Temporal.Rows.Count == 1)
                    {
                        ConvenioDs.Convenio_TBSRow fRow = (ConvenioDs.Convenio_TBSRow)Temporal.Rows[0];
                        txtCodConvenio.Text = sConsecutivo.ToString() ?? "";
                        txtConvenio.Text = fRow.Convenio ?? "";
                        txtCodInstitucion.Text = fRow.CodInstitucion.ToString();
                        txtFechaConvenio.Text = fRow.FechaConvenio.ToShortDateString();
                        txtFechaIni.Text = fRow.FechaIni.ToShortDateString();
                        // The institution name is read from the seventh column by position, so it
                        // depends on the column order of the loaded table.
                        txtInstitucion.Text = fRow.ItemArray[6].ToString();
                        // FechaFin is optional; the null check is needed because a typed row's
                        // accessor throws for a DBNull column, and when it is null the box is left
                        // as it is.
                        if (!fRow.IsFechaFinNull()) txtFechaFin.Text = fRow.FechaFin.ToShortDateString();
                        // The code box is locked so the key cannot be changed during an update.
                        txtCodConvenio.Enabled = false;
                    }
                    else
                    {
                        throw new ApplicationException("No se puede editar. Registros leidos=" + Temporal.Rows.Count.ToString());
                    }
                }
            }
            catch (Exception oError)
            {
                UtilHG.EventoCatch(oError);
                lblMensajes.Text = oError.Message;
            }

        }

        #endregion


        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            try
            {

                string sMensaje = "";
                // Stays DBNull.Value unless the end date is a valid date, so a blank end date is
                // stored as null.
                object oFechaFin = DBNull.Value;

                // Each check throws on failure, so only the first problem is reported.
                if (txtCodConvenio.Text == "") throw new ApplicationException("Debe especificar un Código para el Convenio");
                if (txtConvenio.Text == "") throw new ApplicationException("Debe especificar una descripción para el Convenio");
                if (!Validar.EsNumero(txtCodInstitucion.Text)) throw new ApplicationException("La Institucion no es Valida");
                
                if (!Validar.EsFecha(txtFechaConvenio.Text)) throw new ApplicationException("La Fecha del Convenio no es válida");
                if (!Validar.EsFecha(txtFechaIni.Text)) throw new ApplicationException("La Fecha Inicial no es válida");
                if (!Validar.EsFechaBlanco(txtFechaFin.Text)) throw new ApplicationException("La Fecha Final no es válida");
                // Rejects a start date later than the end date, using the values as parsed by
                // Fecha.ParseFecha.
                if (Fecha.ParseFecha(txtFechaIni.Text) > Fecha.ParseFecha(txtFechaFin.Text)) throw new ApplicationException("La Fecha inicial no puede ser mayor a la fecha final.");

                if (sMensaje == "")
                {
                    using (ConvenioBD Conv = new ConvenioBD(Motor))
                    {
                        if (Validar.EsFecha(txtFechaFin.Text)) oFechaFin = Fecha.ParseFecha(txtFechaFin.Text);
                        // "I" inserts, "U" updates, and any other mode throws with a message
                        // naming the missing parameter.
                        if (sModo == "I")
                        {
                            Conv.Insertar(txtCodConvenio.Text, txtConvenio.Text, decimal.Parse(txtCodInstitucion.Text), Fecha.ParseFecha(txtFechaConvenio.Text), Fecha.ParseFecha(txtFechaIni.Text), oFechaFin);
                            // After success, control leaves through RedireccionDesdeCRUD with "S"
                            // and the current mode.
                            this.RedireccionDesdeCRUD(null, null, "S", sModo, null);
                        }
                        else if (sModo == "U")
                        {
                            Conv.Actualizar(txtCodConvenio.Text, txtConvenio.Text, decimal.Parse(txtCodInstitucion.Text), 
                                Fecha.ParseFecha(txtFechaConvenio.Text), Fecha.ParseFecha(txtFechaIni.Text), oFechaFin);
                            this.RedireccionDesdeCRUD(null, null, "S", sModo, null);
                        }
                        else throw new ApplicationException("Falta parametro Modo. Consulte con su proveedor del programa");
                    }
                }
                else
                {
                    lblMensajes.Text = sMensaje;
                }
            }
            catch (Exception oError)
            {
                UtilHG.EventoCatch(oError);
                lblMensajes.Text = oError.Message;
            }
        }

        private void ConvenioUC_Init(object sender, EventArgs e)
        {
            // Runs before Load, so Motor is ready for CargarDatos and for the postback handlers.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
        }

        private void txtCodInstitucion_TextChanged(object sender, EventArgs e)
        {
            try
            {
                string sInstitucion = "";
                using (ActividadBD apd = new ActividadBD(this.Motor))
                {
                    // The lookup runs only for a non-empty numeric code; the name box is cleared
                    // afterwards, before validation.
                    if (txtCodInstitucion.Text != "" && Validar.EsNumero(txtCodInstitucion.Text))
                        sInstitucion = apd.ValidaInstitucion(decimal.Parse(txtCodInstitucion.Text));
                }
                lblMensajes.Text = "";
                txtInstitucion.Text = "";
                string sMensaje = "";
                if (txtCodInstitucion.Text == "" || !Validar.EsNumero(txtCodInstitucion.Text))
                    throw new ApplicationException("El Código de la Institucion no es válido");
                if (sMensaje == "" && txtCodInstitucion.Text != "")
                {
                    // An empty lookup result means the institution does not exist.
                    if (sInstitucion == "") throw new ApplicationException("La Institucion no existe");
                    txtInstitucion.Text = sInstitucion;
                }
                lblMensajes.Text = sMensaje;
            }
            catch (Exception oError)
            {
                UtilHG.EventoCatch(oError);
                lblMensajes.Text = oError.Message;
            }
        }

        #region Implementacion Interface de Configuracion

        /// <summary>
        /// Aqui se configura el usercontrol
        /// </summary>
        public override void Configuracion()
        {
            base.ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Aqui se elimina
        /// </summary>
        public override void Eliminar(System.Collections.Generic.Dictionary<string, string> ParametrosReservados)
        {
            // The key is taken from the request parameters, not from the ParametrosReservados
            // dictionary.
            string sCodConvenio = this.Page.Request.Params["CODCONVENIO"];
            try
            {
                using (EvbeLio.BS.Proceso.ConvenioPrc bs = new EvbeLio.BS.Proceso.ConvenioPrc(Motor))
                {
                    bs.Borrar(sCodConvenio);
                    // After a successful delete, control leaves through RedireccionDesdeCRUD with
                    // mode "D".
                    this.RedireccionDesdeCRUD(null, null, "S", "D", null);
                }
            }
            catch (ApplicationException oAppException)
            {
                // Messages from an ApplicationException are shown as they are; other errors show
                // the text returned by UtilHGPrc.EventoCatch.
                lblMensajes.Text = oAppException.Message;
            }
            catch (Exception oError)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, oError, "BS", "ConvenioUC");
            }
        }
        #endregion
    }
}
