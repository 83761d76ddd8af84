/*
 * Lets a user upload a delimited file of novedades, saves it to the application's Archivos folder,
 * records a process row and runs the import on a background task while a timer polls that row for
 * progress. btnCargar_Click checks the permission, the file and the separator, then stores the
 * file, inserts the process through ProcesoEstadoBD and keeps its code in hdCodProceso. The
 * background task builds its own Motor from the captured certificate and sets the process to state
 * "E" if the import throws. tmrProceso_Tick reads Estado and EstadoDescripcion from Proceso_TH,
 * fills the counters and, once the state is no longer "P", stops the timer; on "T" it enables the
 * return-file link. Other handlers list and download files from the folder configured as
 * PathArchivos.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Threading.Tasks;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;

namespace EvbeLio.CL.Web
{
    public class ImportarNovedadesUC : IUserControl
    {
        protected System.Web.UI.WebControls.Button btnCargar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.HtmlControls.HtmlInputFile inFile;
        protected System.Web.UI.WebControls.DropDownList ddlTipoNovedad;
        protected System.Web.UI.WebControls.DropDownList ddlSeparador;
        protected System.Web.UI.WebControls.TextBox txtSeparador;
        protected System.Web.UI.WebControls.ListBox lstFiles;
        protected System.Web.UI.WebControls.Button btnLeer;
        protected System.Web.UI.WebControls.Button btnDescargar;
        protected System.Web.UI.WebControls.TextBox txtRetorno;
        protected System.Web.UI.WebControls.LinkButton lkbRetorno;
        protected System.Web.UI.WebControls.TextBox txtErroneos;
        protected System.Web.UI.WebControls.TextBox txtAceptados;
        protected System.Web.UI.WebControls.TextBox txtProcesados;
        protected System.Web.UI.WebControls.Panel pnlResultados;
        protected System.Web.UI.WebControls.Panel pnlProgreso;
        protected System.Web.UI.WebControls.TextBox txtserver;
        protected System.Web.UI.WebControls.HiddenField hdCodProceso;
        protected System.Web.UI.WebControls.HiddenField hdMostrarSpinner;
        protected System.Web.UI.WebControls.HiddenField hdRutaArchivo;
        protected System.Web.UI.Timer tmrProceso;

        /// <summary>
        /// Built from the session certificate in ImportarNovedadesUC_Init, which runs before
        /// Page_Load and the click handlers that use it for permission checks, auditing and error
        /// logging.
        /// </summary>
        Motor Motor;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    // On postback the anti-forgery token is checked first; a failed check sets a
                    // message and rethrows, so the rest of the load does not run.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }

            // Registered as a full postback control, so its click can write a file straight into
            // the response in lkbRetorno_Click.
            ScriptManager.GetCurrent(this.Page).RegisterPostBackControl(lkbRetorno);

            String cadena = null;
            System.Configuration.AppSettingsReader lectura = new System.Configuration.AppSettingsReader();
            //se lee la clave de dir. de la machina
            cadena = (String)lectura.GetValue("PathArchivos", typeof(System.String));
            // Refreshed on every load; btnLeer_Click and btnDescargar_Click build their folder
            // path from this textbox.
            txtserver.Text = cadena.ToString();
        }

        protected override void OnInit(EventArgs e)
        {
            // 
            // CODEGEN: Esta llamada es requerida por el Diseñador de Web Forms ASP.NET.
            //
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        ///        Método necesario para admitir el Diseñador. No se puede modificar
        ///        el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {    
            this.ddlTipoNovedad.SelectedIndexChanged += new System.EventHandler(this.ddlTipoNovedad_SelectedIndexChanged);
            this.ddlSeparador.SelectedIndexChanged += new System.EventHandler(this.ddlSeparador_SelectedIndexChanged);
            this.btnDescargar.Click += new System.EventHandler(this.btnDescargar_Click);
            this.btnLeer.Click += new System.EventHandler(this.btnLeer_Click);
            this.btnCargar.Click += new System.EventHandler(this.btnCargar_Click);
            this.lkbRetorno.Click += new System.EventHandler(this.lkbRetorno_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ImportarNovedadesUC_Init);
        }

        #region eventos
        /// <summary>
        /// Checks run in order: permission, file present, separator. Each failed check writes
        /// lblMensajes and returns before anything is saved or registered.
        /// </summary>
        private void btnCargar_Click(object sender, System.EventArgs e)
        {
            string sDestino;
            string sSeparador = ",";
            string fileName;

            try { Motor.Seguridad.Permiso("NovedadImportar", "E"); }
            catch (ApplicationException ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
                return;
            }

            if (inFile.Value == "")
            {
                lblMensajes.Text = "Error: debe ingresar un Archivo fuente para cargar.";
                return;
            }

            // Value 5 means a custom separator typed in txtSeparador, so it must not be empty;
            // int.Parse throws if the selected value is not numeric.
            if (int.Parse(ddlSeparador.SelectedValue.ToString()) == 5 && txtSeparador.Text == "")
            {
                lblMensajes.Text = "Debe especificar un Separador para el archivo a importar.";
                return;
            }

            // Maps "1" to comma, "2" to semicolon, "3" to space, "4" to tab and "5" to the typed
            // text. Any other value keeps the comma set when sSeparador was declared.
            switch (ddlSeparador.SelectedValue.ToString())
            {
                case "1":
                    sSeparador = ",";
                    break;
                case "2":
                    sSeparador = ";";
                    break;
                case "3":
                    sSeparador = " ";
                    break;
                case "4":
                    sSeparador = "\t";
                    break;
                case "5":
                    sSeparador = txtSeparador.Text;
                    break;
            }

            // Allows this request up to 600 seconds.
            Server.ScriptTimeout = 600;
            if (inFile.PostedFile != null)
            {
                try
                {
                    // The client may send a full path using either separator; the later of the two
                    // positions plus one is where the name starts. For "C:\dir/a.txt" the values
                    // are 3 and 7, so the name is "a.txt". With no separator both are 0 and the
                    // whole string is kept.
                    int FinArchivo = inFile.PostedFile.FileName.LastIndexOf('\\') + 1;
                    int FinArchivo2 = inFile.PostedFile.FileName.LastIndexOf('/') + 1;
                    if (FinArchivo2 > FinArchivo)
                        FinArchivo = FinArchivo2;
                    fileName = inFile.PostedFile.FileName.Substring(FinArchivo);

                    Motor.Auditoria.Pista("CL", "ImpNovedad", "E", "Inicio importacion");
                    // Saved name is a timestamp, the certificate's Entidad, an underscore, the
                    // uploaded name and ".txt"; for example "datos.csv" becomes
                    // "<timestamp><Entidad>_datos.csv.txt" inside the mapped Archivos folder.
                    sDestino = Server.MapPath("Archivos") + Path.DirectorySeparatorChar + DateTime.Now.ToString("yyyyMMhhmmssffff") + Motor.Certificado.Entidad + "_" + fileName + ".txt";
                    inFile.PostedFile.SaveAs(sDestino);

                    // Registrar o obtención del CodProceso
                    ProcesoEstadoBD pBD = new ProcesoEstadoBD(Motor);
                    // Registers the process with the saved path wrapped in an Archivo element. The
                    // returned code is the key that the background import updates and the timer
                    // polls.
                    long codProceso = pBD.Insertar("IMPORTAR_NOVEDADES", "NOV", "<Archivo>" + sDestino + "</Archivo>");

                    // Kept in a hidden field so later timer postbacks know which process to read;
                    // tmrProceso_Tick does nothing while it is empty.
                    hdCodProceso.Value = codProceso.ToString();

                    // ============================================================
                    // ➜ EJECUTAR PROCESO EN SEGUNDO PLANO (ASYNC + FIRE & FORGET)
                    // ============================================================

                    pnlResultados.Visible = true;
                    tmrProceso.Enabled = true;        // ✔ activa el Timer → arranca hdMostrarSpinner = 1
                    hdMostrarSpinner.Value = "1";


                    // Copied into locals on the request thread so the lambda works only with plain
                    // values, not page controls or the page's Motor.
                    string tipoNovedad = ddlTipoNovedad.SelectedValue;
                    Certificado certificado = Motor.Certificado;


                    // The task is not awaited. The handler returns at once, and the result is only
                    // learned through the Proceso_TH row that the timer reads.
                    var task = Task.Run(() =>
                    {
                        try
                        {
                            Motor motorBg = new Motor(certificado);
                            ImportarArchivosPrc oPrc = new ImportarArchivosPrc(motorBg);

                            // Type "P" runs the periodic import and any other value runs the
                            // occasional import. Both get codProceso so they can report into the
                            // same process row.
                            if (tipoNovedad == "P")
                                oPrc.ImportarNovPeriodica(sDestino, sSeparador, codProceso);
                            else
                                oPrc.ImportarNovOcasional(sDestino, sSeparador, codProceso);
                        }
                        catch (Exception exBg)
                        {
                            // marcar el proceso como error
                            Motor motorErr = new Motor(certificado);
                            var pBDerr = new ProcesoEstadoBD(motorErr);

                            // State "E" with the exception text and a zero percentage; the timer
                            // then shows this text as "Error en el proceso".
                            pBDerr.CambiarEstado(
                                codProceso,
                                "E",
                                "Error: " + exBg.Message,
                                decimal.Zero
                            );
                        }
                    });


                    // Shown as soon as the task is started, before the import has finished; the
                    // real outcome arrives later through the timer.
                    MostrarMensajes("El archivo fue procesado, por favor revise resultados en el archivo de retorno.  " +
                                    "Número de proceso: " + codProceso.ToString(), ExcepcionTipo.Informacion);
                }
                catch (System.ApplicationException ex)
                {
                    // Covers failures while saving the file or registering the process. The
                    // message text comes back from UtilHGPrc.EventoCatch. Exceptions inside the
                    // background task never reach these handlers.
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ImportarNovedadesUC");
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ImportarNovedadesUC");
                }
            }

        }


        private void ImportarNovedadesUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Streams the file in 10000-byte chunks after setting a Content-Length header, flushing
        /// after each chunk. For example, a 25000-byte file is sent as 10000, 10000 and 5000 bytes.
        /// If the client disconnects, the count is set to -1 to leave the loop.
        /// </summary>
        private void Descargar(string sArchivo)
        {
            Response.Clear();
            Stream CurrentStream = null;
            string file = sArchivo;
            string fileName = Path.GetFileName(file);
            byte[] responseData = new byte[10000];
            int bytesRead;
            Int64 bytesToRead;

            try
            {
                CurrentStream = new FileStream(file, System.IO.FileMode.Open,
                System.IO.FileAccess.Read, System.IO.FileShare.Read);
                bytesToRead = CurrentStream.Length;

                Response.ContentType = "text/plain";
                Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
                Response.AppendHeader("Content-Length", bytesToRead.ToString());
                while (bytesToRead > 0)
                {
                    // Verify that the client is connected.
                    if (Response.IsClientConnected)
                    {
                        // Read the data in buffer
                        bytesRead = CurrentStream.Read(responseData, 0, 10000);

                        // Write the data to the current output stream.
                        Response.OutputStream.Write(responseData, 0, bytesRead);

                        // Flush the data to the HTML output.
                        Response.Flush();

                        responseData = new byte[10000]; //clear the buffer
                        bytesToRead -= bytesRead;
                    }
                    else
                    {
                        // prevent infinite loop if user disconnects
                        bytesToRead = -1;
                    }
                }
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ImportarNovedadesUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "ImportarNovedadesUC");
            }
            finally
            {
                if (CurrentStream != null)
                {
                    //Close the input stream
                    CurrentStream.Close();
                }
            }
            Response.OutputStream.Flush();
            // The stream is already closed by now. Ending the response sends only the file bytes,
            // with no page markup appended.
            Response.End();
        }

        private void ddlSeparador_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The textbox is shown only when the custom separator value 5 is selected.
            txtSeparador.Visible = false;
            if (int.Parse(ddlSeparador.SelectedValue.ToString()) == 5)
                txtSeparador.Visible = true;
        }

        private void btnLeer_Click(object sender, EventArgs e)
        {
            lstFiles.Items.Clear();
            // Lists only the names of files directly inside the Archivos folder under the
            // configured path, not its subfolders.
            DirectoryInfo dir = new DirectoryInfo(txtserver.Text + "\\Archivos\\");
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                lstFiles.Items.Add(file.Name);
            }
        }

        private void btnDescargar_Click(object sender, EventArgs e)
        {
            if (lstFiles.SelectedItem == null)
            {
                lblMensajes.Text = "Debe seleccionar un archivo para descargar.";
                return;
            }
            // The full path is rebuilt from txtserver and the selected name, then streamed by
            // Descargar.
            Descargar(txtserver.Text + "\\Archivos\\" + lstFiles.SelectedItem.ToString());
        }

        /// <summary>
        /// Serves the return file only if its resolved path stays inside PathArchivos. Path.Combine
        /// yields the path itself when it is rooted, so the absolute path set by the timer is
        /// accepted only under that folder. With base "D:\Arch" and ruta "..\x.txt", the full path
        /// is "D:\x.txt" and is rejected.
        /// </summary>
        private void lkbRetorno_Click(object sender, EventArgs e)
        {
            string ruta = txtRetorno.Text;

            if (string.IsNullOrEmpty(ruta))
            {
                lblMensajes.Text = "No hay archivo de retorno.";
                return;
            }

            string basePath = UtilHGWeb.LeerConfiguracion("PathArchivos");
            string fullPath = Path.GetFullPath(Path.Combine(basePath, ruta));
            // A trailing separator is appended so that base "D:\Arch" does not also match
            // "D:\Archivos2\file". An empty base falls back to the current directory.
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
                                  .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                              + Path.DirectorySeparatorChar;

            if (!fullPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                lblMensajes.Text = "El archivo de retorno no es válido.";
                return;
            }

            if (!File.Exists(fullPath))
            {
                lblMensajes.Text = "El archivo de retorno no existe: " + fullPath;
                return;
            }

            Response.Clear();
            Response.ContentType = "text/plain";
            Response.AppendHeader("Content-Disposition", "attachment; filename=" +
                                  Path.GetFileName(fullPath));
            // The file is written as a plain-text attachment, and Response.End stops any further
            // page output.
            Response.WriteFile(fullPath);
            Response.End();
        }

        /// <summary>
        /// Resets the result fields and link without disabling tmrProceso or clearing hdCodProceso,
        /// so a poll still running can fill them again.
        /// </summary>
        private void ddlTipoNovedad_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Limpiar todos los campos de resultado SIEMPRE
            txtProcesados.Text = "";
            txtAceptados.Text = "";
            txtErroneos.Text = "";
            txtRetorno.Text = "";

            // El link debe estar deshabilitado hasta terminar el nuevo proceso
            lkbRetorno.Enabled = false;

            // Ocultar el panel de resultados hasta que haya un nuevo proceso
            pnlResultados.Visible = false;

            // Limpiar mensaje
            lblMensajes.Text = "";
        }

        #endregion
        public override void Configuracion()
        {
            // This control has no navigation; Eliminar below does nothing.
            NoImplementaNavegacion();

        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }

        /// <summary>
        /// Each tick builds a Motor from the session certificate, opens a new connection and reads
        /// one Proceso_TH row by CodProceso.
        /// </summary>
        protected void tmrProceso_Tick(object sender, EventArgs e)
        {
            // NO ejecutar si no existe el CodProceso
            if (string.IsNullOrEmpty(hdCodProceso.Value))
                return;

            long codProceso = Convert.ToInt64(hdCodProceso.Value);

            // Conexion
            Certificado certificado = (Certificado)Page.Session["Certificado"];
            Motor motor = new Motor(certificado);

            using (IDbConnection conexion = motor.CrearConnection())
            {
                conexion.Open();

                using (IDbCommand comando = motor.CrearCommand(conexion))
                {
                    // The placeholder text comes from motor.CrearParam, and its value is bound by
                    // ValorParam on the next line.
                    comando.CommandText = "SELECT Estado, EstadoDescripcion, Porc FROM Proceso_TH WHERE CodProceso=" +
                                          motor.CrearParam(comando, "CodProceso");

                    motor.ValorParam(comando, "CodProceso", codProceso);

                    using (IDataReader reader = motor.CrearDataReader(comando))
                    {
                        if (reader.Read())
                        {
                            string estado = reader["Estado"].ToString();
                            string estadoDesc = reader["EstadoDescripcion"].ToString();

                            // Parseo del formato:
                            //    PROC=2|OK=2|ERR=0|FILE=ruta

                            int procesados = 0, aceptados = 0, erroneos = 0;

                            // Key format: "PROC=10|OK=8|ERR=2|FILE=c:\r.txt" gives 10, 8 and 2,
                            // and stores the path in hdRutaArchivo. A count that does not parse
                            // stays 0.
                            if (!string.IsNullOrEmpty(estadoDesc) && estadoDesc.Contains("|"))
                            {
                                var partes = estadoDesc.Split('|');

                                foreach (var p in partes)
                                {
                                    int valor;
                                    if (p.StartsWith("PROC=") && int.TryParse(p.Replace("PROC=", ""), out valor)) procesados = valor;
                                    if (p.StartsWith("OK=") && int.TryParse(p.Replace("OK=", ""), out valor)) aceptados = valor;
                                    if (p.StartsWith("ERR=") && int.TryParse(p.Replace("ERR=", ""), out valor)) erroneos = valor;

                                    // Guardar la ruta reconstruida
                                    if (p.StartsWith("FILE="))
                                        hdRutaArchivo.Value = p.Replace("FILE=", "").Trim();
                                }
                            }
                            // FORMATO NUEVO CON &
                            if (!string.IsNullOrEmpty(estadoDesc) && estadoDesc.Contains("&"))
                            {
                                // Positional format: the first three fields are counts, the fourth
                                // is ignored and the fifth is the file path. For example,
                                // "10&8&2&X&ruta" gives 10, 8, 2 and "ruta". If a description
                                // holds both "|" and "&", this block runs last and its values win.
                                var partes = estadoDesc.Split('&');

                                // Fewer than five fields leaves the counts from the previous
                                // block, or 0.
                                if (partes.Length >= 5)
                                {
                                    int tmp;

                                    if (int.TryParse(partes[0], out tmp))
                                        procesados = tmp;

                                    if (int.TryParse(partes[1], out tmp))
                                        aceptados = tmp;

                                    if (int.TryParse(partes[2], out tmp))
                                        erroneos = tmp;

                                    // la quinta parte es la URL completa del archivo
                                    string url = partes[4].Trim();

                                    hdRutaArchivo.Value = url;
                                }
                            }

                            // Asignar valores a los textbox
                            txtProcesados.Text = "" + procesados;
                            txtAceptados.Text = "" + aceptados;
                            txtErroneos.Text = "" + erroneos;

                            // =======================
                            //   PROCESO EN CURSO = MOSTRAR SPINNER
                            // =======================
                            if (estado == "P")
                            {
                                // State "P" keeps the timer running and the spinner on; every
                                // other state falls to the else branch and stops polling.
                                hdMostrarSpinner.Value = "1";
                            }
                            else
                            {
                                // TERMINADO → OCULTAR SPINNER
                                tmrProceso.Enabled = false;
                                hdMostrarSpinner.Value = "0";

                                // PROCESO TERMINADO
                                if (estado == "T")
                                {
                                    // OBTENER RUTA REAL DEL ARCHIVO ENVIADA POR EL PROCESO
                                    var bdBD = new ProcesoEstadoBD(Motor);
                                    // The downloadable path comes from ObtenerArchivoResultado,
                                    // not from hdRutaArchivo. It must exist on disk before the
                                    // link is enabled, and lkbRetorno_Click checks it again
                                    // against PathArchivos.
                                    string rutaFinal = bdBD.ObtenerArchivoResultado(codProceso);

                                    if (!string.IsNullOrEmpty(rutaFinal) && File.Exists(rutaFinal))
                                    {
                                        txtRetorno.Text = rutaFinal;     // << SE PASA EL ARCHIVO AL BOTÓN
                                        txtRetorno.Visible = true;
                                        lkbRetorno.Enabled = true;

                                        lblMensajes.Text = "Proceso terminado correctamente.";
                                    }
                                    else
                                    {
                                        lkbRetorno.Enabled = false;
                                        lblMensajes.Text = "Proceso terminado. No se encontró archivo de retorno.";
                                    }
                                }

                                // ERROR
                                else if (estado == "E")
                                {
                                    // Shows the full description text. States other than "P", "T"
                                    // and "E" only stop the timer and leave the counts on screen.
                                    lblMensajes.Text = "Error en el proceso: " + estadoDesc;
                                    lkbRetorno.Enabled = false;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
