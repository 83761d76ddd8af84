/*
 * Shows and edits the expense settlement for one travel allowance request whose code comes from
 * the query string, and manages the supporting documents attached to it. OnInit builds the shared
 * Motor from the session certificate and the process objects. Page_Load reads the request code on
 * every request and fills the form only on the first load. Each handler stores the accordion pane
 * to reopen in txtAcIndex, and Page_Load applies it. Errors from validation, from the process
 * objects and informational reintegro notices are all raised as exceptions, logged by
 * UtilHG.EventoCatch and shown in lblMensajes.
 */
using System;
using System.Web.UI.WebControls;
using System.IO;
using EvbeLio.VT.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.VT.Web;

namespace EvbeLio.EL
{

    public partial class LegalizacionViaticoELUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Process objects and engine are recreated on every request in OnInit, so no state is
        /// carried between postbacks through these fields.
        /// </summary>
        LegalizacionViaticoPrc prcLegalizacionViatico;
        ClasesGeneralesPrc prcClasesGenerales;
        Motor motor;

        /// <summary>
        /// Stays 0 when the query string has no CodSolicitudViatico, because AsignarParametros only
        /// assigns it when the parameter is present.
        /// </summary>
        decimal codSolicitudViatico;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Clears the previous message so each request shows only its own errors.
            lblMensajes.Text = string.Empty;
            prcLegalizacionViatico.EsHumanoEL = true;
            
            // Must run on postbacks as well, because the field is not kept between requests and
            // every handler uses it.
            AsignarParametros();

            if (!this.Page.IsPostBack)
            {
                ucSolicitudViatico.CodSolicitudViatico = codSolicitudViatico;

                CargueInicial();
            }

            // Page_Load runs before the postback event handlers, so a pane index written by a
            // handler takes effect on the following request or the redirected load.
            Accordion1.SelectedIndex = Convert.ToInt32(txtAcIndex.Text);
        }

        protected override void OnInit(EventArgs e)
        {
            Accordion1.FindControl("nothing");

            // Runs before Page_Load, which already uses prcLegalizacionViatico, so the engine and
            // process objects must exist at this point.
            motor = new Motor((Certificado)this.Page.Session["Certificado"]);
            prcLegalizacionViatico = new LegalizacionViaticoPrc(motor);
            prcClasesGenerales = new ClasesGeneralesPrc(motor);

            base.OnInit(e);
        }

        /// <summary>
        /// Asigna los parámetros necesarios mediante la url
        /// </summary>
        private void AsignarParametros()
        {
            try
            {
                if (!string.IsNullOrEmpty(this.Page.Request.Params["CodSolicitudViatico"]))
                    codSolicitudViatico = Convert.ToDecimal(this.Page.Request.Params["CodSolicitudViatico"]);
            }
            catch (Exception e)
            {
                UtilHG.EventoCatch(e);
                this.lblMensajes.Text = e.Message;
            }
        }

        /// <summary>
        /// Realiza el cargue inicial de listas y datos por defecto
        /// </summary>
        private void CargueInicial()
        {
            try
            {

                CargarListas();

                SolicitudViaticoPrc prcSolicitud = new SolicitudViaticoPrc(motor);
                prcSolicitud.EsHumanoEL = true;
                prcSolicitud.Seleccionar(codSolicitudViatico);

                // The request's allowance value becomes the base from which txtValor_TextChanged
                // computes the reintegro.
                txtVlrTerrestre.Text = prcSolicitud.ObtenerValorViatico(codSolicitudViatico).ToString();

                // Default reintegro, overwritten by CargarDatos when a settlement is already
                // stored.
                txtValorReintegro.Text = "0";

                this.prcLegalizacionViatico.Seleccionar(codSolicitudViatico);

                // A stored settlement unlocks the document controls and opens pane 2. Without one,
                // documents stay disabled and pane 1 opens so the settlement is saved first.
                if (this.prcLegalizacionViatico.Existe)
                {
                    CargarDatos();

                    ddlDocumento.Enabled = true;
                    this.btnAgregar.Enabled = true;
                    this.dgDocumentos.Enabled = true;

                    txtAcIndex.Text = "2";
                }
                else
                {
                    ddlDocumento.Enabled = false;
                    this.btnAgregar.Enabled = false;
                    this.dgDocumentos.Enabled = false;

                    txtAcIndex.Text = "1";
                }

                // Passing false shows the reintegro only when the value now in the box is
                // positive, e.g. a stored 50 shows it and a stored 0 or -20 hides it.
                HabilitarReintegro(false);

            }
            catch (Exception e)
            {
                UtilHG.EventoCatch(e);
                this.lblMensajes.Text = e.Message;
            }
        }

        /// <summary>
        /// Carga los datos existentes de la solicitud
        /// </summary>
        private void CargarDatos()
        {
            this.txtFecha.Text = prcLegalizacionViatico.Fecha.ToShortDateString();
            this.txtValor.Text = prcLegalizacionViatico.Valor.ToString();
            this.txtValorReintegro.Text = prcLegalizacionViatico.ValorReintegro.ToString();

            CargarDocumentos();
        }

        /// <summary>
        /// Realiza el cargue de las listas que se utilizan
        /// </summary>
        private void CargarListas()
        {
            LsSel lsDocumento = prcClasesGenerales.CargarListaDocumento(false, false, false);
            UtilVTWeb.CargarLista(this.ddlDocumento, lsDocumento);
        }

        /// <summary>
        /// Valida la información digitada en el formulario
        /// </summary>
        private void ValidarFormulario()
        {
            // Each failed check throws an ApplicationException whose message the calling handler
            // shows in lblMensajes.
            if (!Validar.EsFecha(this.txtFecha.Text))
                throw new ApplicationException("La fecha de legalización no es válida");

            if (!Validar.EsNumero(this.txtValor.Text))
                throw new ApplicationException("El valor de legalización no es válido");

            if (!Validar.EsNumero(this.txtValorReintegro.Text))
                throw new ApplicationException("El valor de reintegro no es válido");
        }

        /// <summary>
        /// Realiza la validacion para mostrar el campo valor de reintegro
        /// </summary>
        private void HabilitarReintegro(bool reintegroEmp = false)
        {
            // With reintegroEmp true the field shows for any nonzero value, so -50 and 50 are both
            // visible. With false it shows only for positive values such as 50, and only if
            // txtValor is also numeric.
            if (Equals(reintegroEmp, true)
                ? Convert.ToDecimal(this.txtValorReintegro.Text) != 0
                : Convert.ToDecimal(this.txtValorReintegro.Text) > 0 && Validar.EsNumero(this.txtValor.Text))
            {
                lblValorReintegro.Visible = true;
                txtValorReintegro.Visible = true;
            }
            else
            {
                lblValorReintegro.Visible = false;
                txtValorReintegro.Visible = false;
            }
        }

        /// <summary>
        /// Carga todos los documentos asociados a la solicitud
        /// </summary>
        private void CargarDocumentos(int page = 0)
        {
            // The page index is set before binding so the grid renders the requested page. Callers
            // that omit it go back to page 0.
            this.dgDocumentos.CurrentPageIndex = page;

            // The full list is reloaded from the process object on each call instead of being kept
            // in view state.
            this.prcLegalizacionViatico.CargarDocumentos(codSolicitudViatico);
            this.dgDocumentos.DataSource = this.prcLegalizacionViatico.Documentos;
            this.dgDocumentos.DataBind();
        }

        /// <summary>
        /// Descarga un documento en el cliente
        /// </summary>
        /// <param name="ruta">Ruta del documento a descargar</param>
        private void DescargarDocumento(string ruta)
        {
            FileInfo file = new FileInfo(ruta);
            // When the file does not exist nothing is written and no message is shown.
            if (file.Exists)
            {
                Response.Clear();
                Response.AddHeader("Content-Disposition", "attachment; filename=" + file.Name);
                Response.AddHeader("Content-Length", file.Length.ToString());
                Response.ContentType = "application/octet-stream";
                Response.WriteFile(ruta);
                // Ending the response sends only the file bytes, without the control's markup.
                Response.End();
            }
        }

        /// <summary>
        /// Inserta o actualiza la legalizacion de viatico
        /// </summary>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                this.txtAcIndex.Text = "1";

                // Invalid input throws here, before anything is selected or saved.
                this.ValidarFormulario();

                // Selecting again on the postback decides between Actualizar and Insertar for this
                // request code.
                this.prcLegalizacionViatico.Seleccionar(codSolicitudViatico);

                if (this.prcLegalizacionViatico.Existe)
                    this.prcLegalizacionViatico.Actualizar(
                        codSolicitudViatico,
                        Fecha.ParseFecha(this.txtFecha.Text),
                        Convert.ToDecimal(this.txtValor.Text),
                        Convert.ToDecimal(this.txtValorReintegro.Text)
                        );
                else
                    this.prcLegalizacionViatico.Insertar(
                        codSolicitudViatico,
                        Fecha.ParseFecha(this.txtFecha.Text),
                        Convert.ToDecimal(this.txtValor.Text),
                        Convert.ToDecimal(this.txtValorReintegro.Text)
                        );

                // The current address is stored in session, and the redirect reloads this control
                // as a first load so CargueInicial shows the saved data.
                this.Page.Session["Navegar"] = new Navegar(enumModoNavegar.EnSesion, this.Page.Request.Url.PathAndQuery);
                this.Page.Response.Redirect("Default.aspx?IdControl=LegalizacionViaticoELUC&CodSolicitudViatico=" + codSolicitudViatico);

            }
            catch (Exception exception)
            {
                UtilHG.EventoCatch(exception);
                this.lblMensajes.Text = exception.Message;
            }
        }

        /// <summary>
        /// Permite la descarga de documentos
        /// </summary>
        protected void dgDocumentos_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            if (e.CommandName == "Descargar")
            {
                try
                {
                    this.txtAcIndex.Text = "2";
                    // Cell 1 holds the document code and cell 3 supplies the extension. For
                    // request 15, document 3 and "PDF" the local name is "15-3.pdf".
                    decimal codigoDocumento = decimal.Parse(e.Item.Cells[1].Text);
                    string nombre = e.Item.Cells[3].Text;
                    string nombreLocal = string.Format("{0}-{1}.{2}", this.codSolicitudViatico, codigoDocumento, nombre.ToLowerInvariant());
                    string pathServidor = UtilHGWeb.LeerConfiguracion("PathDatosDigitales");
                    pathServidor = Path.Combine(pathServidor, nombreLocal);
                    // A previous copy with the same name is removed so the file sent is the one
                    // just fetched.
                    if (File.Exists(pathServidor))
                        File.Delete(pathServidor);
                    this.prcLegalizacionViatico.DecargarDocumento(this.codSolicitudViatico, codigoDocumento, pathServidor);
                    DescargarDocumento(pathServidor);
                }
                catch (Exception exception)
                {
                    UtilHG.EventoCatch(exception);
                    this.lblMensajes.Text = exception.Message;
                }
            }
        }

        /// <summary>
        /// Recarga los datos del grilla en la página seleccionada
        /// </summary>
        protected void dgDocumentos_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            this.txtAcIndex.Text = "2";

            // Reloads the list and rebinds at the new page, since the grid does not change page by
            // itself.
            if (this.Page.IsPostBack)
                this.CargarDocumentos(e.NewPageIndex);
        }

        /// <summary>
        /// Elimina un documento de la lsita
        /// </summary>
        protected void dgDocumentos_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                this.txtAcIndex.Text = "2";
                decimal codigoDocumento = decimal.Parse(e.Item.Cells[1].Text);

                prcLegalizacionViatico.EliminarDocumento(this.codSolicitudViatico, codigoDocumento);
                // Called without a page, so the grid returns to its first page after the deletion.
                this.CargarDocumentos();
            }
            catch (Exception exception)
            {
                UtilHG.EventoCatch(exception);
                lblMensajes.Text = exception.Message;
            }
        }

        /// <summary>
        /// Agrega un nuevo documento a la lista de documentos a legalizar
        /// </summary>
        protected void btnAgregar_Click(object sender, EventArgs e)
        {
            try
            {
                this.txtAcIndex.Text = "2";

                // Both the document type and the uploaded file are required before anything is
                // written to disk.
                if (string.IsNullOrEmpty(this.ddlDocumento.SelectedValue))
                    throw new ApplicationException("El tipo de documento no es valido");

                if (string.IsNullOrEmpty(this.flArchivo.Value))
                    throw new ApplicationException("Debe ingresar un archivo fuente para cargar");

                string path = UtilHGWeb.LeerConfiguracion("PathArchivos");
                // Path.GetFileName drops any client directory, so the upload is saved directly
                // under the configured PathArchivos folder.
                path = Path.Combine(path, Path.GetFileName(this.flArchivo.PostedFile.FileName));
                this.flArchivo.PostedFile.SaveAs(path);
                FileInfo file = new FileInfo(path);

                // The saved file is handed to the process object with the selected document type,
                // and the grid is then refreshed from page 0.
                prcLegalizacionViatico.InsertarDocumento(this.codSolicitudViatico, Convert.ToDecimal(ddlDocumento.SelectedValue), file);

                this.CargarDocumentos();
            }
            catch (Exception exception)
            {
                UtilHG.EventoCatch(exception);
                lblMensajes.Text = exception.Message;
            }
        }

        /// <summary>
        /// Metodo que contiene la logica del cambio del textbox del calculo del valor de legalización
        /// </summary>
        protected void txtValor_TextChanged(object sender, EventArgs e)
        {
            try
            {
                
                this.txtAcIndex.Text = "1";

                // For a non-numeric value the reintegro is hidden before the error is raised.
                if (!Validar.EsNumero(this.txtValor.Text))
                {
                    HabilitarReintegro(false);
                    throw new ApplicationException("El valor de legalización no es válido");
                }


                // Both settings default to "S" when not configured, so both options are on unless
                // set otherwise.
                bool verRetorno = prcClasesGenerales.Configuracion(Config.VerReintegroLegalizacion, "S") == "S";
                //OPCION PARA MOSTRAR EL REINTEGRO EN LA EMPRESA
                bool verRetornoEmpresa = prcClasesGenerales.Configuracion(Config.VerReintegroEmpresa, "S") == "S";

                if (verRetorno)
                {
                    // Reintegro equals allowance minus settled value: 300 - 250 = 50 favours the
                    // company and 300 - 350 = -50 favours the employee.
                    decimal ValorReintegro = decimal.Subtract(Convert.ToDecimal(txtVlrTerrestre.Text), Convert.ToDecimal(txtValor.Text));
                    this.txtValorReintegro.Text = ValorReintegro.ToString();
                    HabilitarReintegro(verRetornoEmpresa);

                    // The notices are raised as exceptions only to reach lblMensajes. The computed
                    // value and its visibility are already set, so they stay on screen.
                    if (verRetornoEmpresa && ValorReintegro != 0)
                    {
                        if (ValorReintegro < 0)
                        {
                            throw new ApplicationException("El valor de reintegro es a favor del empleado");
                        }
                            
                        else
                        {
                            throw new ApplicationException("El valor de reintegro es a favor de la empresa");
                        }
                            
                    }
                }

            }
            catch (Exception exception)
            {
                UtilHG.EventoCatch(exception);
                this.lblMensajes.Text = exception.Message;
            }
        }
    }
}
