/*
 * Builds a PDF from a stored report definition, chosen by the CodReporte query parameter. The
 * report row gives a PDF template file and an XML configuration file, both under the PathReportes
 * app setting. The XML gives a query and a list of text placements. Test_Init runs first and sets
 * Motor from the session certificate, or signs the user out and redirects. Page_Load then runs the
 * query for the current user, stamps the values of the single result row onto every template page,
 * and writes the PDF to the response.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Mail;
using System.Xml;

using EvbeLio.EL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

using iTextSharp.text.pdf;
using iTextSharp.text;

namespace EvbeLio.EL
{
	/// <summary>
    /// https://msdn.microsoft.com/en-us/library/awk45z6h(v=vs.140).aspx
    /// </summary>
	public partial class Test : System.Web.UI.Page
    {
        /// <summary>
        /// Assigned in Test_Init. Init is raised before Load, so ProcesarReporte can use it.
        /// </summary>
        private Motor Motor;

		private void Page_Load(object sender, System.EventArgs e)
		{
            string CodReporte = Page.Request.Params["CodReporte"];
            ProcesarReporte(int.Parse(CodReporte));
        }

        private void ProcesarReporte(int CodReporte)
        {
            string Consulta, ArchivoPlantilla, ArchivoConfiguracion, Pathweb;
            // Holds one row per placement: the 1-based page, the X/Y position in PDF units, the
            // result column to print, and an optional alignment prefix followed by a format
            // string.
            DataTable dtComandos = new DataTable();

            dtComandos.Columns.Add("Pagina", typeof(int));
            dtComandos.Columns.Add("X", typeof(float));
            dtComandos.Columns.Add("Y", typeof(float));
            dtComandos.Columns.Add("Columna", typeof(string));
            dtComandos.Columns.Add("Formato", typeof(string));

            DataRow drComandos;

            ReporteELBD reporteELBD = new ReporteELBD(Motor);
            reporteELBD.CargarReporte(CodReporte);
            System.Configuration.AppSettingsReader AppRead = new AppSettingsReader();
            Pathweb = AppRead.GetValue("PathReportes",typeof(String)).ToString();
            // Only the first row of the loaded report is used. Its file names are appended
            // directly to PathReportes.
            ArchivoPlantilla = Pathweb + (string)reporteELBD.DataSource.Rows[0]["ArchivoPlantilla"];
            ArchivoConfiguracion = Pathweb + (string)reporteELBD.DataSource.Rows[0]["ArchivoConfiguracion"];

            XmlDocument doc = new XmlDocument();
            // With no resolver, the XML loader does not fetch external resources that the
            // configuration file refers to.
            doc.XmlResolver = null;
            doc.Load(ArchivoConfiguracion);
            XmlNode Reporte = doc.GetElementsByTagName("Reporte")[0];
            Consulta = Reporte.SelectSingleNode("Consulta").InnerText;
            foreach (XmlNode nodo in Reporte.SelectSingleNode("Vars").SelectNodes("Var"))
            {
                drComandos = dtComandos.NewRow();

                drComandos["Pagina"] = int.Parse(nodo.SelectSingleNode("Pagina").InnerText);
                drComandos["X"] = float.Parse(nodo.SelectSingleNode("X").InnerText);
                drComandos["Y"] = float.Parse(nodo.SelectSingleNode("Y").InnerText);
                drComandos["Columna"] = nodo.SelectSingleNode("Columna").InnerText;
                drComandos["Formato"] = nodo.SelectSingleNode("Formato").InnerText;

                dtComandos.Rows.Add(drComandos);
            }
            DataSet ds = new DataSet();
            DataTable dt = new DataTable("Datos");
            ds.Tables.Add(dt);
            System.Data.IDbConnection Conexion = Motor.CrearConnection();

            System.Data.IDbCommand Comando = Motor.CrearCommand(Conexion);
            System.Data.IDbDataAdapter Adaptador = Motor.CrearDataAdapter(Comando);

            Comando.CommandText = Consulta;
            Motor.CrearParam(Comando, "CodEmpleado");
            // The query's CodEmpleado parameter is bound to the logged-in certificate user, so the
            // data always belongs to the caller.
            Motor.ValorParam(Comando, "CodEmpleado",Motor.Certificado.Usuario);

            Motor.CargarDatos(ds, Adaptador, "Datos");

            // Exactly one result row is required. Zero rows, or more than one, gives a plain-text
            // message instead of a PDF.
            if (dt.Rows.Count != 1)
            {
                Response.Write("No hay datos para generar reporte");
                Response.End();
            }
            else
            {

                PdfPrc odPdfPrc = new PdfPrc();

                MemoryStream ms = new MemoryStream();
                string ArchivoFuente = ArchivoPlantilla;
                DataTable dtDatosReporte = dtComandos;
                DataRow drFila = dt.Rows[0];
                Stream Destino = ms;

                PdfReader reader = new PdfReader(ArchivoFuente);
                int n = reader.NumberOfPages;

                // Document.Compress is read-only in the served iTextSharp (iTextSharp.LGPLv2.Core), where it is already true
                Document documento = new Document();
                PdfWriter writer = PdfWriter.GetInstance(documento, Destino);
                documento.Open();

                PdfContentByte cb = writer.DirectContent;

                // select the font properties
                BaseFont bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);

                string Formato;
                string TipoAlineacion;

                // The counter is incremented at the top of the loop, so i runs from 1 to n,
                // matching the 1-based page numbers of the reader and of the Pagina column.
                for (int i = 0; i < n;)
                {
                    ++i;
                    documento.SetPageSize(reader.GetPageSizeWithRotation(i));
                    documento.NewPage();

                    cb.SetFontAndSize(bf, 8);
                    cb.BeginText();

                    for (int j = 0; j < dtDatosReporte.Rows.Count; j++)
                    {
                        DataRow DataRowReporte = dtDatosReporte.Rows[j];
                        // Each placement is drawn only on the page it names. A placement whose
                        // page number is outside 1..n is never drawn.
                        if ((int)DataRowReporte["Pagina"] == i)
                        {
                            if (DataRowReporte["Formato"].ToString().StartsWith("Aln"))
                            {
                                // The first six characters give the alignment. For example,
                                // "AlnDer#,##0.00" splits into "AlnDer" and "#,##0.00", while
                                // "dd/MM/yyyy" has no prefix and is drawn left-aligned.
                                TipoAlineacion = DataRowReporte["Formato"].ToString().Substring(0, 6);
                                Formato = DataRowReporte["Formato"].ToString().Substring(6);
                            }
                            else
                            {
                                TipoAlineacion = "AlnIzq";
                                Formato = DataRowReporte["Formato"].ToString();
                            }
                            switch (TipoAlineacion)
                            {
                                case "AlnDer":
                                    // The format is embedded in a composite format string. For
                                    // example, "{0:#,##0.00}" applied to 1500 gives "1,500.00"
                                    // under the current culture.
                                    cb.ShowTextAligned(PdfContentByte.ALIGN_RIGHT, string.Format("{0:" + Formato + "}", drFila[DataRowReporte["Columna"].ToString()]), (float)DataRowReporte["X"], (float)DataRowReporte["Y"], 0);
                                    break;

                                case "AlnCen":
                                    cb.ShowTextAligned(PdfContentByte.ALIGN_CENTER, string.Format("{0:" + Formato + "}", drFila[DataRowReporte["Columna"].ToString()]), (float)DataRowReporte["X"], (float)DataRowReporte["Y"], 0);
                                    break;

                                // Covers "AlnIzq" and any other prefix that starts with "Aln": the
                                // text starts at the X/Y point.
                                default:
                                    cb.SetTextMatrix((float)DataRowReporte["X"], (float)DataRowReporte["Y"]);
                                    cb.ShowText(string.Format("{0:" + Formato + "}", drFila[DataRowReporte["Columna"].ToString()]));
                                    break;
                            }
                        }

                    }
                    cb.EndText();

                    // The template page is added after this page's text block, so it is painted
                    // after the text in the page content.
                    PdfImportedPage page = writer.GetImportedPage(reader, i);
                    int rotation = reader.GetPageRotation(i);
                    if (rotation == 90 || rotation == 270)
                    {
                        // For pages rotated 90 or 270 degrees, this matrix turns the imported page
                        // and shifts it up by the rotated height, so it fills the rotated page
                        // size set above.
                        cb.AddTemplate(page, 0, -1f, 1f, 0, 0, reader.GetPageSizeWithRotation(i).Height);
                    }
                    else
                    {
                        cb.AddTemplate(page, 1f, 0, 0, 1f, 0, 0);
                    }
                }



                documento.Close();
                Response.Clear();
                Response.ContentType = "application/pdf";
                // Closing the document finishes writing the PDF. MemoryStream.ToArray still
                // returns the bytes even if the stream has been closed.
                byte[] contenido = ms.ToArray();
                Response.OutputStream.Write(contenido, 0, contenido.Length);
                Response.OutputStream.Flush();
                Response.End();
            }
        }

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent attaches the Load and Init handlers before base.OnInit raises Init,
        /// and that is what makes Test_Init run.
        /// </summary>
        override protected void OnInit(EventArgs e)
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
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.Test_Init);

        }
		#endregion

        private void Test_Init(Object sender, EventArgs e)
        {
            // With no certificate in session, the user is signed out of forms authentication and
            // sent to the login page, and no Motor is created.
            if (Session["Certificado"] == null)
            {
                System.Web.Security.FormsAuthentication.SignOut();
                Response.Redirect("Ingresar.aspx");
            }
            else
                Motor = new Motor((Certificado)Session["Certificado"]);
        }        
	}
}
