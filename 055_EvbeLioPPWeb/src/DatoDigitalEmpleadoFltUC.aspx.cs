/*
 * Searches the digital files stored for one employee and lets the user open each one from the
 * result grid. A search checks the employee code, keeps it in session as CodEmpleado and loads
 * FiltroEstandarUC1 from the command built by DatoDigitalPrc.CargarFiltro. Clicking a row's "Ver"
 * button writes that file into a server folder. The file is then shown in the preview panel when
 * its extension is in lstExtensiones, or streamed to the browser as a download otherwise. Session
 * keeps the previewed path for btnDescargar and the last written path so the next click deletes it
 * first.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.Proceso;
using DatoDigitalPrc = EvbeLio.PP.Proceso.DatoDigitalPrc;
using EvbeLio.PP.Modelo;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using System.IO;
using EVROLIN.HG.Comun;
using System.Collections.Generic;
using EvbeLio.PP.BD;

namespace EvbeLio.PP.Web
{
    public class DatoDigitalEmpleadoFltUC : IUserControlFiltro
    {
        /// <summary>
        /// Extensions shown in imgVistaPrevia instead of being downloaded. LeerLista matches them
        /// exactly and case-sensitively, so only ".JPG" and ".JPEG" are accepted in upper case, and
        /// an extension such as ".PNG" takes the download path.
        /// </summary>
        string[] lstExtensiones = new string[] {".ais", ".bmp", ".bw", ".cdr", ".cdt", ".cgm", ".cmx", ".cpt",".dcx", 
                                                ".dib", ".emf", ".gbr", ".gif", ".gih", ".ico", ".iff", ".ilbm", ".jfif", 
                                                ".jif", ".jpe", ".jpeg", ".jpg", ".kdc", ".lmb", ".mac", ".pat", ".pcd", 
                                                ".pct", ".pcx", ".pic", ".pict", ".png", ".pntg", ".pix", ".psd", ".psp", 
                                                ".qti", ".qtif", ".rgb", ".rgba", ".rif", ".rle", ".sgi", ".tga", ".tif", 
                                                ".tiff", ".wmf", ".xcf",  ".JPG", ".JPEG"
                                              };

        protected Label lblMensajes;
        protected Button btnBuscar;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtNombreEmpleado;
        protected Panel pnlImagenPrevia;
        protected System.Web.UI.WebControls.Image imgVistaPrevia;
        protected Label lblNombre;
        protected Button btnDescargar;
        protected FiltroEstandarUC FiltroEstandarUC1;
       
        /// <summary>
        /// Created in ArchivoFltUC_Init from the Certificado held in session and used by every
        /// handler below for its database calls.
        /// </summary>
        private Motor Motor;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the client scripts for delete confirmation and for searching. The employee
            // button runs the search, which fills txtCodEmpleado and txtNombreEmpleado through
            // their client IDs.
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtNombreEmpleado.ClientID));



        }
        /// <summary>
        /// Método de inicialización del Archivo de usuario ArchivoComunFltUC.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ArchivoFltUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }


        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: El Diseñador de Web Forms necesita esta llamada.
            //
            InitializeComponent();

            // InitializeComponent runs before base.OnInit, so the Init handler that creates Motor
            // is already attached when the Init event is raised.
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ArchivoFltUC_Init);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.btnDescargar.Click += new System.EventHandler(this.btnDescargar_Click);
            this.FiltroEstandarUC1.Filtro_BtnOpcional_Click += new System.Action<object, System.EventArgs, System.Web.UI.WebControls.GridViewRow>(this.FiltroEstandarUC1_Filtro_BtnOpcional_Click);
            this.FiltroEstandarUC1.Filtro_RowDataBound += new System.Action<object, System.Web.UI.WebControls.GridViewRowEventArgs>(this.FiltroEstandarUC1_Filtro_RowDataBound);

        }


        protected void btnBuscar_Click(object sender, EventArgs e)
        {

            // Nothing is loaded when the code box is empty; Validar has already written the
            // message to lblMensajes.
            if (Validar())
            {
                // Load errors are turned into a message in lblMensajes by UtilHGPrc.EventoCatch
                // instead of propagating; both catch blocks do the same thing.
                try
                {
                    CargarDataGrid();

                }
                catch (ApplicationException APE)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, APE, "PP",
                                                          "DatoDigitalEmpleadoFltUC");
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP",
                                                            "DatoDigitalEmpleadoFltUC");
                }
            }

        }


        private void CargarDataGrid()
        {
            using (DatoDigitalPrc DatoDigital = new DatoDigitalPrc(Motor))
            {
                // The code is stored only when it is not blank. The row click handler later reads
                // Session["CodEmpleado"] to build the file name and request the file, so it
                // depends on a search having stored it first.
                if (txtCodEmpleado.Text.Trim() != "")
                    Session["CodEmpleado"] = txtCodEmpleado.Text;
                // The command is passed to FiltroEstandarUC1.CargarDatosCommand, and the
                // DatoDigitalPrc is disposed once that call returns.
                IDbCommand dt = DatoDigital.CargarFiltro(txtCodEmpleado.Text);
                FiltroEstandarUC1.CargarDatosCommand(dt);
            }
            ((GridView)FiltroEstandarUC1.FiltroRegilla).Columns[0].Visible = false;
            ((GridView)FiltroEstandarUC1.FiltroRegilla).Columns[2].Visible = false;
            ((GridView)FiltroEstandarUC1.FiltroRegilla).Columns[3].Visible = true;
            ((GridView)FiltroEstandarUC1.FiltroRegilla).DataBind();

        }

        private void FiltroEstandarUC1_Filtro_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows get the optional LinkButton. It is made visible with the caption
            // "Ver", and clicking it raises FiltroEstandarUC1_Filtro_BtnOpcional_Click.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton btn = (LinkButton)e.Row.FindControl(FiltroEstandarUC1.FiltroBotonOpcionalID);
                btn.Visible = true;
                btn.Text = "Ver";

            }

        }

        private void FiltroEstandarUC1_Filtro_BtnOpcional_Click(object sender, EventArgs e, GridViewRow gridViewRow)
        {
            string sRutaArchivoTotal,Extension;
            // Cell positions are looked up by reserved field name. The variable DatoDigital holds
            // the position of FOLIO, and DatoDig holds that of DATODIGITAL.
            int CodEmpleado = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODEMPLEADO");
            int CodDatoDig = FiltroEstandarUC1.ObtenerPosicionCamposReservados("CODDATODIGITAL");
            int DatoDig = FiltroEstandarUC1.ObtenerPosicionCamposReservados("DATODIGITAL");
            int DatoDigital = FiltroEstandarUC1.ObtenerPosicionCamposReservados("FOLIO");
            int Formato = FiltroEstandarUC1.ObtenerPosicionCamposReservados("FORMATO");
          
           
            // The FORMATO cell text is appended directly to the file name and compared with
            // lstExtensiones, so it is expected to include the dot, e.g. ".jpg".
            Extension = gridViewRow.Cells[Formato].Text;
            
            LeerLista(Extension, lstExtensiones);
            // The file written by the previous click in this session is deleted before a new one
            // is written.
            if(Session["DatoDigitalBorrarTemp"]!=null)
            {
                System.IO.File.Delete(Session["DatoDigitalBorrarTemp"].ToString());
            }
           
                // Example: CodEmpleado 15, a DATODIGITAL cell "3", a FOLIO cell "1" and a FORMATO
                // ".png" give the mapped PathDatosDigitales folder followed by 15_3_1.png. Nothing
                // is inserted between folder and name, so the configured path has to end with a
                // separator.
                sRutaArchivoTotal = Server.MapPath(UtilHGWeb.LeerConfiguracion("PathDatosDigitales")) + Session["CodEmpleado"].ToString() + "_" + gridViewRow.Cells[DatoDig].Text + "_" + gridViewRow.Cells[DatoDigital].Text + gridViewRow.Cells[Formato].Text;

                Session["DatoDigitalBorrarTemp"] = sRutaArchivoTotal;
                using (DatoDigitalEmpleadoBD Archivo = new DatoDigitalEmpleadoBD(Motor))
                {
                    // Passes the employee code, CODDATODIGITAL and FOLIO as decimals, plus the
                    // target path. Convert.ToDecimal throws on non-numeric cell text, and nothing
                    // in this handler catches it.
                    Archivo.DescargarArchivoEmpleado(Convert.ToDecimal(Session["CodEmpleado"].ToString()), Convert.ToDecimal(gridViewRow.Cells[CodDatoDig].Text), Convert.ToDecimal(gridViewRow.Cells[DatoDigital].Text), sRutaArchivoTotal);
                }
           
          
           
            // The preview URL uses the same file name under ~/DatosDigitales/, so the image
            // appears only when PathDatosDigitales maps to that folder. The path is stored for
            // btnDescargar.
            if (LeerLista(Extension, lstExtensiones))
            {
                pnlImagenPrevia.Visible = true;
                imgVistaPrevia.ImageUrl = "~/DatosDigitales/" + Session["CodEmpleado"].ToString() + "_" + gridViewRow.Cells[DatoDig].Text + "_" + gridViewRow.Cells[DatoDigital].Text + gridViewRow.Cells[Formato].Text;
                Session["sRutaArchivoTotal"] = sRutaArchivoTotal;
            }
            else{
                // Files that are not previewable images go straight to the browser as an
                // attachment.
                DescargarDatoDigital(sRutaArchivoTotal);
                       
            }

         
        }

        private void DescargarDatoDigital(string sRutaArchivoTotal)
        {
            // Nothing is sent when the file is not on disk; in either case the preview panel is
            // hidden afterwards.
            FileInfo ArchivoYaCopiado = new FileInfo(@sRutaArchivoTotal);
            if (ArchivoYaCopiado.Exists)
            {
                Response.Clear();
                // The response is cleared and replaced by the raw file, named after the file on
                // disk and typed as a generic binary stream so the browser saves it instead of
                // displaying it.
                Response.AddHeader("Content-Disposition", "attachment; filename=" + ArchivoYaCopiado.Name);
                Response.AddHeader("Content-Length", ArchivoYaCopiado.Length.ToString());
                Response.ContentType = "application/octet-stream";
                Response.WriteFile(@sRutaArchivoTotal);
                Response.End();
                System.IO.File.Delete(sRutaArchivoTotal);
            }
            pnlImagenPrevia.Visible = false;
        }

        


        /// <summary>
        /// Linear search with ordinal, case-sensitive string equality. It returns true at the first
        /// equal element and false otherwise, including when dato is null.
        /// </summary>
        private static bool LeerLista(string dato, string[] lstExtensiones)
        {
            for (int i = 0; i < lstExtensiones.Length; i++)
            {
               
                if (lstExtensiones[i] == dato)
                {
                
                    return true;
                }
            }
            return false;
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        /// <summary>
        /// Removes the record identified by CODEMPLEADO, CODDATODIGITAL and FOLIO from the reserved
        /// parameters; a missing key throws KeyNotFoundException. After the delete it stores a "D"
        /// message in session and hides the preview.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            using (EvbeLio.PP.Proceso.Archivo Archivo = new EvbeLio.PP.Proceso.Archivo(Motor))
            {
                Archivo.Eliminar(Convert.ToDecimal(ParametrosReservados["CODEMPLEADO"]), Convert.ToDecimal(ParametrosReservados["CODDATODIGITAL"]), Convert.ToDecimal(ParametrosReservados["FOLIO"]));
                Session["Mensaje"] = new Mensaje("Dato Digital Empleado", "D");
                pnlImagenPrevia.Visible = false;
            }

        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

        /// <summary>
        /// A numeric code is looked up with ValidaEmpleado. A non-numeric code shows "no es
        /// válido", a numeric code that returns an empty name shows "no existe", and an empty box
        /// clears the name and the message.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            String Nombre = "";
            using (EvbeLio.PP.BD.ClasesGeneralesBD ClasesGenerales = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                    Nombre = ClasesGenerales.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                
           }
            lblMensajes.Text = "";
            txtNombreEmpleado.Text = ""; String Mensaje = "";

            if (txtCodEmpleado.Text != "" && !EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                Mensaje = "El Código del Empleado no es válido";
            if (Mensaje == "" && txtCodEmpleado.Text != "")
            {
                if (Nombre == "")
                    Mensaje = "El Empleado no existe";
                else
                    txtNombreEmpleado.Text =  Nombre;
            }

            lblMensajes.Text = Mensaje;
        }

        protected void btnDescargar_Click(object sender, EventArgs e)
        {
            // Downloads the file last shown in the preview. Session["sRutaArchivoTotal"] is set
            // only after an image row has been opened.
            DescargarDatoDigital(Session["sRutaArchivoTotal"].ToString());
        }
        private bool Validar()
        {
            this.lblMensajes.Text = "";
            // Only an exactly empty box fails. A code made of spaces passes here, but
            // CargarDataGrid does not store it in session.
            if (this.txtCodEmpleado.Text == "")
                this.lblMensajes.Text += " Es obligatorio el codigo del empleado.";
            return this.lblMensajes.Text == "";
        }
        #region Metodos Substituidos
        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
        }

        

        #endregion
    }
}
