/*
 * Streams a PDF report for the signed-in employee. Init requires a Certificado in the session, and
 * otherwise signs out and redirects to Ingresar.aspx. Load accepts only a numeric CodReporte and
 * loads that report's template and XML configuration file names through ReporteELBD. From the XML
 * it reads the SQL query and the fields to place on the template. The query runs with the
 * employee's code as the CodEmpleado parameter, and the rows go to PdfPrc.CombinarPlantilla. The
 * PDF bytes are written to the response and an audit entry is recorded before the response ends.
 */
using System;
using System.Web.UI;
using System.Data;
using System.Configuration;
using System.Xml;
using System.IO;
using System.Data.OleDb;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.EL.BD;

namespace EvbeLio.EL
{
    /// <summary>
    ///    Pagina que genera los reportes en pdf
    /// </summary>
    public partial class Reporte : System.Web.UI.Page
    {
        /// <summary>
        /// Built in Reporte_Init from the session certificate. Init runs before Load, so
        /// ProcesarReporte can use it.
        /// </summary>
        Motor Motor;

        /// <summary>
        ///		Carga de la pagina
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, System.EventArgs e)
        {

            string CodReporte = Page.Request.Params["CodReporte"];

            // A missing or non-numeric CodReporte ends the response with a plain message instead
            // of a PDF.
            if (Validar.EsNumero(CodReporte))
                ProcesarReporte(int.Parse(CodReporte));
            else
            {
                Response.Write("No hay datos para generar reporte");
                Response.End();

            }
        }

        /// <summary>
        ///		Cargar los datos para generar el reporte en pdf
        /// </summary>
        private void ProcesarReporte(int CodReporte)
        {
            string sSql, sPlantillaPDF, sArchConfiguracion, sPath;
            // Holds one row per Var in the configuration: the template page, the X and Y position,
            // the result column name and its format.
            DataTable VariablesPdf = new DataTable();
            VariablesPdf.Columns.Add("Pagina", typeof(Int32));
            VariablesPdf.Columns.Add("X", typeof(float));
            VariablesPdf.Columns.Add("Y", typeof(float));
            VariablesPdf.Columns.Add("Columna", typeof(string));
            VariablesPdf.Columns.Add("Formato", typeof(string));
            DataRow drNew;
            ReporteELBD reporteELBD = new ReporteELBD(Motor);
            reporteELBD.CargarReporte(CodReporte);
            AppSettingsReader ConfigurationAppSettings = new AppSettingsReader();
            sPath = ConfigurationAppSettings.GetValue("PathReportes", typeof(string)).ToString();
            if (reporteELBD.DataSource.Rows.Count == 0)
            {
                Response.Write("Codigo de reporte no es valido");
                Response.End();

            }
            else
            {
                // PathReportes is prefixed by plain concatenation, so it must end with a path
                // separator before the file names stored in the report row.
                sPlantillaPDF = sPath + (string)(reporteELBD.DataSource.Rows[0]["ArchivoPlantilla"]);
                sArchConfiguracion = sPath + (string)(reporteELBD.DataSource.Rows[0]["ArchivoConfiguracion"]);
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(sArchConfiguracion);
                // Only the first Reporte element is read. It must contain a Consulta node and a
                // Vars node with Var children.
                XmlNode rootNode = xmlDocument.GetElementsByTagName("Reporte")[0];
                // tomar la sentencia sql del reporte
                sSql = rootNode.SelectSingleNode("Consulta").InnerText;

                //Leer variables del xml
                foreach (XmlNode SubNode in rootNode.SelectSingleNode("Vars").SelectNodes("Var"))
                {
                    drNew = VariablesPdf.NewRow();
                    drNew["Pagina"] = int.Parse(SubNode.SelectSingleNode("Pagina").InnerText);
                    // Coordinates are parsed with invariant culture, so "12.5" reads as 12.5 even
                    // on a server whose culture uses a comma as the decimal separator.
                    drNew["X"] = float.Parse(SubNode.SelectSingleNode("X").InnerText, System.Globalization.NumberFormatInfo.InvariantInfo);
                    drNew["Y"] = float.Parse(SubNode.SelectSingleNode("Y").InnerText, System.Globalization.NumberFormatInfo.InvariantInfo);
                    drNew["Columna"] = SubNode.SelectSingleNode("Columna").InnerText;
                    drNew["Formato"] = SubNode.SelectSingleNode("Formato").InnerText;
                    VariablesPdf.Rows.Add(drNew);
                }
                DataSet ds = new DataSet();
                //se crea siempre con el nombre Datos de la tabla sino nunca funcionara el adapter
                DataTable dt = new DataTable("Datos");
                ds.Tables.Add(dt);

                using (var conexion = Motor.CrearConnection())
                {
                    conexion.Open();
                    using (var comando = Motor.CrearCommand(conexion))
                    {
                        //Encapsular la datatable en el dataset
                        var Adapter = Motor.CrearDataAdapter(comando);
                        comando.CommandText = sSql;
                        // The query text must use the CodEmpleado parameter. Its value is the
                        // certificate's Usuario parsed as a long, so the query runs for the
                        // signed-in employee.
                        Motor.CrearParam(comando, "CodEmpleado");
                        Motor.ValorParam(comando, "CodEmpleado", long.Parse(Motor.Certificado.Usuario));
                        //Cargar datos en dt
                        Motor.CargarDatos(ds, Adapter, "Datos");

                        // An empty result ends the response with a message, and no PDF is
                        // produced.
                        if (dt.Rows.Count == 0)
                        {
                            Response.Write("No hay datos para generar reporte");
                            Response.End();

                        }
                        else
                        {
                            PdfPrc objPdf = new PdfPrc();
                            MemoryStream MemoryStream = new MemoryStream();
                            // The PDF is built in memory first. Only then is the response cleared
                            // and the bytes sent with the PDF content type.
                            objPdf.CombinarPlantilla(sPlantillaPDF, VariablesPdf, dt, MemoryStream);
                            Response.Clear();
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(MemoryStream.ToArray());
                            Response.OutputStream.Flush();
                            MemoryStream.Close();
                            // The audit entry is written after the bytes are flushed. It records
                            // the user with "EL", "Reporte" plus the code (e.g. "Reporte7") and
                            // "E".
                            Motor.Auditoria.Pista(Motor.Certificado.Usuario, "EL", "Reporte" + CodReporte.ToString(), "E");
                            Response.End();
                        }
                    }
                }

            }

        }
        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises Init and
        /// Reporte_Init has to be attached by then.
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.Reporte_Init);

        }

        private void Reporte_Init(object sender, System.EventArgs e)
        {
            // Without a certificate the user is signed out and sent to Ingresar.aspx, and no Motor
            // is built.
            if ((Certificado)Session["Certificado"] == null)
            {
                System.Web.Security.FormsAuthentication.SignOut();
                Response.Redirect("Ingresar.aspx");
            }
            else
                Motor = new Motor((Certificado)Session["Certificado"]);
        }

    }
}
