/*
 * Uploads a file for one employee and stores it as a digital record of the type chosen in
 * ddlTipoDatoDigital. On first load it resets the session values and fills the type list. Each
 * type change reads that type's options bitmask and records in session whether the type accepts
 * several folios. The insert button validates the upload, checks permission on the employee and
 * asks DatoDigitalPrc whether a record of that type exists. It then calls Guardar to insert either
 * a first record or a new folio. Every postback must pass the anti-forgery check first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web; 
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using System.IO;
using EVROLIN.HG.Comun;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using DatoDigitalPrc = EvbeLio.PP.Proceso.DatoDigitalPrc;
using DatoDigitalLsSel = EvbeLio.PP.BD.DatoDigitalLsSel;


namespace EvbeLio.PP.Web
{
    public class DatoDigitalEmpleadoUC : IUserControl
    {
        #region Constantes

        /// <summary>
        /// Bit of the options value returned for a data type; when it is set, the type accepts more
        /// than one folio.
        /// </summary>
        protected const int T_REF_OPCIONES = 1;


        #endregion
        protected DropDownList ddlTipoDatoDigital;
        protected Button btnCodEmpleado;
        protected TextBox txtNombreEmpleado;
        protected HtmlInputFile Archivo;
        protected Button btnInsertarDatoDigital;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected TextBox txtCodEmpleado;

        /// <summary>
        /// Configured PathArchivos folder with a trailing backslash, rebuilt on every load.
        /// </summary>
        protected string _sRuta;
        private string sNombreArchivo;
        private string sFormato;
        private string sRutaFinal;
        private int iIndiceTipoArchivo;
        private int iKbyte;
        /// <summary>
        /// Per-request copies of Session["iContador"] and Session["iNumFolios"]. A new control
        /// object is built for each request, so session holds the values that carry over between
        /// inserts.
        /// </summary>
        private int iContador = 0;
        private int iNumFolios = 0;

        private Motor Motor;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Each postback must carry a valid anti-forgery token. On failure the message is
                // set and the exception rethrown, so the rest of Page_Load does not run.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
           
            
            _sRuta = UtilHGWeb.LeerConfiguracion("PathArchivos") + "\\";



            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtNombreEmpleado.ClientID));

            // Only the first request resets the session values and fills the type list; postbacks
            // keep the type the user selected.
            if (!Page.IsPostBack)
            {

                Session["iCodDatoDigital"] = 0;
                Session["iContador"] = 0;
                Session["INumFolios"] = 0;
              
                Session["CodEmpleado"] = 0;
                Session["CodDatoDigital"] = 0;

                DatoDigitalLsSel LSDatoDigital = new DatoDigitalLsSel(Motor, false);
                LSDatoDigital.CargarDatos();
                ddlTipoDatoDigital.DataSource = LSDatoDigital.DataSource;
                ddlTipoDatoDigital.DataTextField = LSDatoDigital.DataTextField;
                ddlTipoDatoDigital.DataValueField = LSDatoDigital.DataValueField;
                ddlTipoDatoDigital.DataBind();
                // Reads the options of the type selected by default, so the folio mode in session
                // matches it before any change event fires.
                OpcionesDatoDigital();
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: El Diseñador de Web Forms necesita esta llamada.
            //
            InitializeComponent();
            Load += new System.EventHandler(Page_Load);
            // Motor is created during init, before Load, so Page_Load and the event handlers can
            // use it.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);

        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged_1);
            this.ddlTipoDatoDigital.SelectedIndexChanged += new System.EventHandler(this.ddlTipoDatoDigital_SelectedIndexChanged);
            this.btnInsertarDatoDigital.Click += new System.EventHandler(this.btnInsertarDatoDigital_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        
        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {

            CargarEmpleado();
        }



        /// <summary>
        /// Looks up the employee name for a numeric code. It shows "no es válido" for non-numeric
        /// text and "no existe" when the lookup returns an empty name. An empty box clears the name
        /// and the message.
        /// </summary>
        private void CargarEmpleado()
        {
            String Nombre = "";
            using (EvbeLio.PP.BD.ClasesGeneralesBD ClasesGenerales = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && EVROLIN.HG.Comun.Validar.EsNumero(txtCodEmpleado.Text))
                    Nombre = ClasesGenerales.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                
           }
            lblMensajes.Text = "";
            txtNombreEmpleado.Text = ""; String Mensaje="";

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

        private void Validar()
        {
            // Configuration 1053 holds the accepted extensions, defaulting to ".jpg". The format
            // check below is a substring search, so ".pdf" passes when the stored text is
            // ".jpg,.pdf".
            string sCasETexto = Motor.LeerConfiguracion(1053, ".jpg"); 
          
            if (Archivo.Value == "")
            {
                throw new System.ApplicationException("Debe ingresar un Archivo fuente para cargar.");
            }

            if (Archivo.PostedFile.ContentLength == 0)
            {
                throw new System.ApplicationException("El Archivo Seleccionado no contiene Datos.");
            }

            // The extension starts at the last dot: for "scan.pdf", iIndiceTipoArchivo is 4 and
            // sFormato is ".pdf". A name with no dot gives -1, Substring then throws
            // ArgumentOutOfRangeException, and the click handler reports it.
            sNombreArchivo = Path.GetFileName(Archivo.PostedFile.FileName);
            iIndiceTipoArchivo = sNombreArchivo.LastIndexOf(".");
            iKbyte = Convert.ToInt32(Archivo.PostedFile.ContentLength/1024);
            
            sFormato = sNombreArchivo.Substring(iIndiceTipoArchivo, sNombreArchivo.Length - iIndiceTipoArchivo);
            // Integer division truncates before the value becomes a double, so 3,500,000 bytes
            // give 3417 KB. That figure is compared with the limit in configuration 1054.
            double FsizeImage = Archivo.PostedFile.ContentLength / 1024;
            
                if (FsizeImage > Convert.ToInt32(Motor.LeerConfiguracion(1054, "2")))
                {
                    throw new System.ApplicationException("El tamaño del archivo debe ser menor a " + Motor.LeerConfiguracion(1054, "1024") + " KB");
                }
           
           
              // The code is only checked for being empty here. The click handler then parses it
              // with Decimal.Parse, so non-numeric text throws a FormatException there.
              if(txtCodEmpleado.Text=="")
              {
                  throw new System.ApplicationException("Se requiere el codigo del empleado.");
              }

            // IndexOf is case-sensitive, so an upload ending in ".PDF" fails when the configured
            // text only has ".pdf".
            if (sCasETexto.IndexOf(sFormato) == -1)
            {
                throw new System.ApplicationException("El tipo de Archivo no es Valido.");
            }

        }

        protected void ddlTipoDatoDigital_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpcionesDatoDigital();
        }

    

        private void OpcionesDatoDigital()
        {
            lblMensajes.Text = "";
            try
            {
                int iOpciones;

                using (EmpleadoBD DatoDigital = new EmpleadoBD(Motor))
                {
                    // Example: iOpciones 3 has bit 1 set and gives iContador 1, meaning several
                    // folios. A value of 2 gives 0 and also resets the folio count.
                    iOpciones = DatoDigital.OpcionDatoDigital(decimal.Parse(ddlTipoDatoDigital.SelectedItem.Value));
                    // The selected code and text are kept in session because the insert handler
                    // and its success message read them on later requests.
                    Session["iCodDatoDigital"] = ddlTipoDatoDigital.SelectedValue;
                    Session["sTextoDatoDigital"] = ddlTipoDatoDigital.SelectedItem.Text;
                    if ((iOpciones & T_REF_OPCIONES) == T_REF_OPCIONES)          // AND a nivel de bit
                    {
                        Session["iContador"] = 1;
                    }
                    else
                    {
                        Session["iContador"] = 0;
                        Session["INumFolios"] = 0;
                    }
                }

            }
            catch (ApplicationException APE)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, APE, "PP",
                                                          "DatoDigitalEmpleadoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP",
                                                        "DatoDigitalEmpleadoUC");
            }
        }
        

          
        private void Guardar(bool EsNuevoFolio)
        {
            try
            {


                // Only the first posted file is used, and only when it has content. Otherwise
                // Guardar returns without inserting and without raising an error.
                if (Request.Files.Count > 0)
                {
                    if (Request.Files[0].ContentLength > 0)
                    {
                        HttpFileCollection uploads = Request.Files;
                        if (!(uploads.Count < 1))
                        {
                            if (!(uploads[0].ContentLength > 0))
                                throw new ApplicationException("Debe seleccionar un archivo");
                            // Files over 10,000,000 bytes are refused here, apart from the KB
                            // limit already applied by Validar.
                            if (uploads[0].ContentLength > 10000000)
                                throw new ApplicationException("El tamaño del archivo debe ser menor a 10Mb");
                            String nombre = System.IO.Path.GetFileNameWithoutExtension(uploads[0].FileName);

                            sRutaFinal = _sRuta + nombre;

                            // The whole upload is read into one buffer sized from ContentLength,
                            // and the size is passed on in whole KB.
                            byte[] contents = new byte[uploads[0].ContentLength];
                            int Tamano = Convert.ToInt32(uploads[0].ContentLength / 1024);
                            string Extension =  Path.GetExtension(uploads[0].FileName);
                            uploads[0].InputStream.Read(contents, 0, contents.Length);

                            using (DatoDigitalPrc DatoDigital = new DatoDigitalPrc(Motor))
                            {
                                // Sends the employee code, the file bytes, the type code from
                                // session, the new-folio flag, the size in KB and the extension
                                // with its dot. The returned value is kept in
                                // Session["CodDatoDigital"].
                                Session["CodDatoDigital"] = DatoDigital.InsertarDatoDigital(Convert.ToDecimal(txtCodEmpleado.Text), contents,
                                                              Convert.ToDecimal(Session["iCodDatoDigital"]), EsNuevoFolio, Tamano,Extension);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        protected void btnInsertarDatoDigital_Click(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
            try
            {
                // The folio mode comes from OpcionesDatoDigital; the folio count comes from
                // earlier inserts in this session.
                iContador = Convert.ToInt32(Session["iContador"].ToString());
                iNumFolios = Convert.ToInt32(Session["iNumFolios"].ToString());
                // Validar throws ApplicationException on a missing, empty, oversized or disallowed
                // file. That stops the insert and its message ends up in lblMensajes.
                Validar();
                Motor.Seguridad.PermisoEmpleado(Decimal.Parse(txtCodEmpleado.Text));
                int CodigoFolio, iVerificarDatoDigital;

                using (EvbeLio.PP.Proceso.DatoDigitalPrc DatoDigital = new EvbeLio.PP.Proceso.DatoDigitalPrc(Motor))
                {
                    // A non-zero result means a record of this type already exists for the
                    // employee, and the branches below use it to choose between a first record and
                    // a new folio.
                    iVerificarDatoDigital = DatoDigital.VerificaDatoDigital(Convert.ToDecimal(txtCodEmpleado.Text),
                                                                Convert.ToDecimal(Session["iCodDatoDigital"]));
                }
                //Si es 1 entonces se pueden agregar N Folios.
                if (iContador == 1)
                {
                    lblMensajes.Text = "";
                    // For multi-folio types, the first insert is saved as a plain record only when
                    // this session has inserted nothing yet and no record exists. Any other insert
                    // is saved as a new folio.
                    if (iNumFolios == 0 && iVerificarDatoDigital == 0)
                    {
                        Guardar(false);
                        Session["Mensaje"] = new Mensaje(
                      "Dato Digital Empleado", "I");
                        lblMensajes.Text = "Se Inserto " + Session["sTextoDatoDigital"]?.ToString();
                        iNumFolios = 1;
                        Session["iNumFolios"] = iNumFolios;
                    }
                    else
                    {
                        lblMensajes.Text = "";
                        Guardar(true);
                        Session["Mensaje"] = new Mensaje(
                      "Dato Digital Empleado", "I");
                        using (EvbeLio.PP.Proceso.DatoDigitalPrc DatoDigita = new EvbeLio.PP.Proceso.DatoDigitalPrc(Motor))
                        {
                            // The displayed folio is one less than ObtenerCodFolio's result after
                            // the insert: a return of 4 shows "Folio 3".
                            CodigoFolio = DatoDigita.ObtenerCodFolio(Convert.ToDecimal(txtCodEmpleado.Text), Convert.ToDecimal(Session["iCodDatoDigital"])) - 1;
                        }
                        lblMensajes.Text = "Se Inserto " + Session["sTextoDatoDigital"]?.ToString() + " Folio " + Convert.ToString(CodigoFolio);
                        iNumFolios = 1;
                        // With the count at 1, later inserts of this type in the session take the
                        // new-folio branch.
                        Session["iNumFolios"] = iNumFolios;
                    }

                }

                // For single-folio types, a record is inserted only when none of this type exists
                // yet. Otherwise an ApplicationException says no more folios are allowed.
                if (iContador == 0)
                {
                    if (iVerificarDatoDigital == 0)
                    {
                        Guardar(false);
                        Session["Mensaje"] = new Mensaje(
                     "Dato Digital Empleado", "I");
                        lblMensajes.Text = "Se Inserto " + Session["sTextoDatoDigital"]?.ToString();
                    }
                    else
                    {
                        if (iVerificarDatoDigital > 0)
                        {
                            throw new System.ApplicationException("El Tipo de Dato Digital no permite Agregar más Folios");
                        }
                    }
                }




                // Reached only when nothing above threw; on any exception the catch blocks show
                // the message and no redirect happens.
                RedireccionDesdeCRUD(null, null, "S", null, null);

            }
            catch (ApplicationException APE)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, APE, "PP",
                                                          "DatoDigitalEmpleadoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP",
                                                        "DatoDigitalEmpleadoUC");
            }
        }

        /// <summary>
        /// This is the handler that InitializeComponent attaches to TextChanged. It uses the same
        /// CargarEmpleado lookup as txtCodEmpleado_TextChanged.
        /// </summary>
        protected void txtCodEmpleado_TextChanged_1(object sender, EventArgs e)
        {
            CargarEmpleado();

        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
        }

    }
}
