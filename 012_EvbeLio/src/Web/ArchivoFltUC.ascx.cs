/*
 * Filter screen for stored files. On first load it fills the format dropdown from the database. A
 * search builds a filter command from the code, name and format fields and passes it to the shared
 * FiltroEstandarUC1 grid, which pages and shows the rows. Each data row gets a "Ver" link that
 * reads the row's CODARCHIVO cell and opens the ArchivoVer control in a new window. Every database
 * call shares the Motor built in Init from the session certificate, so Init must run before Load
 * and the event handlers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.Proceso;

namespace EvbeLio.Web
    {
    public class ArchivoFltUC : EVROLIN.HG.Web.IUserControlFiltro
        {
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected System.Web.UI.WebControls.TextBox txtNombreArchivo;
        protected System.Web.UI.WebControls.DropDownList ddlFormato;
        protected System.Web.UI.WebControls.TextBox txtCodArchivo;
        protected System.Web.UI.WebControls.Button btnCodArchivo;
        protected System.Web.UI.WebControls.Button btnBuscar;
        /// <summary>
        /// Built in ArchivoFltUC_Init from the session "Certificado" and used by every ArchivoBD
        /// instance and error logger here; it stays null until Init has run.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;
        protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1;

        private void Page_Load(object sender, System.EventArgs e)
            {
            // Startup scripts are emitted only for the response in which they are registered, so
            // they are registered on every request, postbacks included.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            //Buscar Archivo
            btnCodArchivo.Attributes.Add("OnClick", EVROLIN.HG.Web.BuscarJs.BuscarArchivoConPostBackIl("", txtCodArchivo.ClientID, txtNombreArchivo.ClientID));
            // The dropdown is filled only on the first request; on postbacks its items and
            // selection come back from view state, and refilling would duplicate every entry.
            if (!Page.IsPostBack)
                {
                try
                    {
                    using (ArchivoBD archivoBD = new ArchivoBD(Motor))
                        {
                        archivoBD.FormatosExistentes();

                        // Only the first column of each "Formato" row is used, as both display
                        // text and value.
                        foreach (DataRow dr in archivoBD.dsFormato.Tables["Formato"].Rows)
                            {
                            ddlFormato.Items.Add(new ListItem(dr.ItemArray[0].ToString(), dr.ItemArray[0].ToString()));
                            }
                        ddlFormato.Items.Insert(0, new ListItem("(todo)", ""));
                        }
                    }
                catch (System.Exception ex)
                    {
                    lblMensajes.Text = ex.Message;
                    }
                }
            }

        private void ArchivoFltUC_Init(object sender, System.EventArgs e)
            {
            // Init fires before Load and before postback events, so Motor is ready for Page_Load
            // and every handler.
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);
            }

        #region "Código generado por el Diseñador de Web Forms"
        protected override void OnInit(EventArgs e)
            {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
            }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
            {
            this.txtCodArchivo.TextChanged += new System.EventHandler(this.txtCodArchivo_TextChanged);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ArchivoFltUC_Init);
            this.FiltroEstandarUC1.Filtro_BtnConsultarPersonalizado_Click += new System.Action<object, EventArgs, GridViewRow>(this.Filtro_BtnConsultarPersonalizado_Click);
            this.FiltroEstandarUC1.Filtro_RowDataBound += new System.Action<object, GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);

            }
        #endregion

        /// <summary>
        /// Handler for the grid's custom row button. ObtenerPosicionCamposReservados gives the cell
        /// index of the reserved CODARCHIVO column. That cell's text becomes the Archivo query
        /// parameter that ArchivoVer parses as a decimal to load and stream the record.
        /// </summary>
        protected void Filtro_BtnConsultarPersonalizado_Click(object sender, EventArgs e, GridViewRow gridViewRow)
            {
            //Busca de la poscición del parametro reservado.
            int posicion = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODARCHIVO");
            //Leo el valor del parametro reservado
            String valorParemetroReservado = gridViewRow.Cells[posicion].Text;
            lblMensajes.Text = "";
            try
                {
                // The script is written straight into the response, so the browser opens the
                // viewer in a new tab while this page stays on the filter.
                Response.Write("<script>window.open('Default.aspx?IdControl=ArchivoVer&Archivo=" + valorParemetroReservado + "','_blank')</script>");
                }
            catch (System.ApplicationException ex)
                {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "LP", "LibranzaProcesoFltUC");
                }
            catch (System.Exception ex)
                {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "LP", "LibranzaProcesoFltUC");
                }
            }

        /// <summary>
        /// Runs for every row the shared grid binds. Header and footer rows are skipped because
        /// only data rows hold the custom button, which is enabled, shown and labelled "Ver" here.
        /// </summary>
        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
            {
            if (e.Row.RowType == DataControlRowType.DataRow)
                {
                var boton = (LinkButton)e.Row.FindControl(this.FiltroEstandarUC1.FiltroBotonConsultarPersonalizado);
                boton.Enabled = true;
                boton.Visible = true;
                boton.Text = "Ver";
                }
            }

        private void btnBuscar_Click(object sender, System.EventArgs e)
            {
            try
                {
                // An empty format list, as after a failed first load, makes the search do nothing
                // without any message.
                if (ddlFormato.Items.Count > 0) this.CargarDataGrid();
                }
            catch (System.Exception ex)
                {
                lblMensajes.Text = ex.Message;
                }

            }

        /// <summary>
        /// Reads the three filter fields as they are at call time, so paging and deletion reuse
        /// whatever the user last typed. After loading, the grid's standard consult column is
        /// hidden and the custom column is shown, so rows offer only the "Ver" link set up in
        /// RowDataBound.
        /// </summary>
        private void CargarDataGrid()
            {
            try
                {
                using (ArchivoBD archivobd = new ArchivoBD(Motor))
                    {
                    IDbCommand cmdTransaccionFactory = archivobd.CargarFiltro(txtCodArchivo.Text, txtNombreArchivo.Text, ddlFormato.SelectedValue);

                    //Envía los paramatros de paginación, orden y demás.
                    this.FiltroEstandarUC1.CargarDatosCommand(cmdTransaccionFactory);


                    //(Opcional) para ocultar columnas del Grid, recomiendo asignar sus valores desde el evento
                    //pero aqui les envio un ejemplo
                    ((GridView)this.FiltroEstandarUC1.FiltroRegilla).Columns[this.FiltroEstandarUC1.FiltroBtnConsultarIndex].Visible = false;
                    ((GridView)this.FiltroEstandarUC1.FiltroRegilla).Columns[this.FiltroEstandarUC1.FiltroBtnConsultarPersonalizadoIndex].Visible = true;
                    }
                }
            catch (System.ApplicationException ex)
                {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ArchivoFltUC");
                }
            catch (System.Exception ex)
                {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ArchivoFltUC");
                }

            }

        /// <summary>
        /// Puts a Navegar in EnEjecucion mode in the session before redirecting to the upload
        /// control ArchivoUC; Response.Redirect ends this request.
        /// </summary>
        private void lkbNuevo_Click(object sender, System.EventArgs e)
            {
            //Datos de navegacion
            Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.EnEjecucion);
            Response.Redirect("Default.aspx?IdControl=ArchivoUC");
            }

        /// <summary>
        /// Runs on the postback after the code box changes. EsNumeroBlanco must accept the text,
        /// and ValidaArchivo then fills txtNombreArchivo from the code.
        /// </summary>
        private void txtCodArchivo_TextChanged(object sender, System.EventArgs e)
            {
            using (ArchivoBD ArchivoBD = new ArchivoBD(Motor))
                {
                try
                    {
                    if (!Validar.EsNumeroBlanco(txtCodArchivo.Text)) throw new System.ApplicationException("El Codigo de Archivo no Valido");
                    txtNombreArchivo.Text = ArchivoBD.ValidaArchivo(txtCodArchivo.Text);
                    // A non-empty code that comes back with an empty name has no record, for
                    // example code 57 with no file; because of the first test, a blank code never
                    // raises this.
                    if (txtCodArchivo.Text != "" && txtNombreArchivo.Text == "") throw new System.ApplicationException("El Codigo de Archivo no existe");
                    }
                catch (System.ApplicationException ex)
                    {
                    // Both exception types go to the same logger, so the two messages thrown above
                    // reach lblMensajes through it.
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ArchivoFltUC");
                    }
                catch (System.Exception ex)
                    {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ArchivoFltUC");
                    }
                }
            }

        public override void Configuracion()
            {
            this.ConfigurarBotones(false, false, true);
            }

        /// <summary>
        /// Removes the file whose code comes in the reserved parameters. Only a non-empty code that
        /// EsNumero accepts is deleted. The grid is then reloaded so the row disappears before
        /// RedireccionDesdeCRUD is told "S" and "D".
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
            {
            // The Dictionary indexer throws KeyNotFoundException if CODARCHIVO is absent.
            string codigo = ParametrosReservados["CODARCHIVO"];
            //Validamos el codigo
            if (!codigo.Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && Validar.EsNumero(codigo))
                {
                using (ArchivoBD archivobd = new ArchivoBD(Motor))
                    {
                    archivobd.Borrar(decimal.Parse(codigo));
                    this.CargarDataGrid();
                    this.RedireccionDesdeCRUD(null, null, "S", "D");
                    }
                }
            else
                lblMensajes.Text = "CodEmpleado no valido";
            }

        /// <summary>
        /// Export is handed entirely to the shared filter control.
        /// </summary>
        public override void Exportar()
            {

            this.FiltroEstandarUC1.Exportar();
            }

        }
    }
