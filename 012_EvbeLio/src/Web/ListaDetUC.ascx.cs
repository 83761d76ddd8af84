using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Web
{
    /// <summary>
    /// Uploads a text file of employee codes into the list named by the CodLista query parameter
    /// and reports the outcome of each line.
    /// </summary>
    public class ListaDetUC : EVROLIN.HG.Web.IUserControl
    {
        string sCodLista;
        protected TextBox txtObs;
        protected Label lblMensajes;
        protected TextBox txtActividadEconomica;
        protected Button btnCodActividadEconomica;
        protected TextBox txtLista;
        protected TextBox txtResultados;
        protected TextBox txtCodLista;
        protected TextBox txtTipo;
        protected HtmlInputFile inFile;
        protected TextBox txtDescripcion;
        protected TextBox txtEtiqueta;
        protected Button btnAceptar;
        protected TextBox txtserver;
        protected EVROLIN.HG.Web.FiltroEstandarUC FiltroEstandarUC1 = new EVROLIN.HG.Web.FiltroEstandarUC();

        private Motor Motor;

        #region EventosControles

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Read again on every request, postbacks included, because fields are not kept between
            // requests. Inserts and duplicate checks use this query value, not txtCodLista.
            sCodLista = Page.Request.Params["CodLista"];
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());

            lblMensajes.Text = "";

            AppSettingsReader MiLectorAppSettings = new AppSettingsReader();
            String _server;

            // AppSettingsReader throws if the PathArchivos key is missing, so the page fails to
            // load without it.
            _server = MiLectorAppSettings.GetValue("PathArchivos", typeof(String)).ToString();

            txtserver.Text = _server.ToString();
            // The list data is loaded only on first display; later, view state keeps the text
            // boxes. Without CodLista the form stays empty and shows the message.
            if (!Page.IsPostBack)

                if (!string.IsNullOrEmpty(sCodLista))
                    CargarDatos();

                else
                    lblMensajes.Text = "Faltan Parametros de Seleccion. Consulte con el Proveedor del Programa";

        }

        private void ListaDetUC_Init(object sender, System.EventArgs e)
        {
            // Created at Init so Motor exists before Load and the click handlers run.
            this.Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        #region Código generado por el Diseñador de Web Forms
        protected override void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: esta llamada es requerida por el Diseñador de Web Forms.
            //
            InitializeComponent();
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
            this.Init += new System.EventHandler(this.ListaDetUC_Init);
        }

        #endregion

        /// <summary>
        /// Carga los datos de la Lista para modificaciones
        /// </summary>
        private void CargarDatos()

        {
            try
            {
                using (ListaBD ListaBD = new ListaBD(Motor))
                {
                    // decimal.Parse throws FormatException on a non-numeric CodLista; the catches
                    // below turn it into a message.
                    ListaBD.Seleccionar(decimal.Parse(sCodLista));
                    EVROLIN.HG.BD.ListaDs.Lista_THDataTable dt = (EVROLIN.HG.BD.ListaDs.Lista_THDataTable)ListaBD.DataSource;
                    // When no single row comes back, the fields stay blank and no message is
                    // shown.
                    if (dt.Rows.Count == 1)
                    {
                        EVROLIN.HG.BD.ListaDs.Lista_THRow dr = (EVROLIN.HG.BD.ListaDs.Lista_THRow)dt.Rows[0];

                        txtCodLista.Text = sCodLista;
                        txtDescripcion.Text = dr.Descripcion.ToString();
                        txtTipo.Text = dr.Tipo.ToString();
                    }
                }
            }
            catch (System.ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ListaDetUC");
            }

            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ListaDetUC");
            }

        }


        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            txtResultados.Text = "";
            String sValidar = "";

            try
            {

                // The first failing rule wins, so only one message is shown. The size limit of
                // 2000000 bytes is a little under 2 MiB (2097152 bytes).
                if (txtCodLista.Text == "" || !Validar.EsNumero(txtCodLista.Text))
                    sValidar = "El Código de la Lista no es válido";

                else
                    if (txtDescripcion.Text == "")
                    sValidar = "Debe ingresar la Descripcion de la Lista";

                else if (inFile.Value == "")
                    sValidar = "Error: debe ingresar un Archivo fuente para cargar.";

                else if (inFile.PostedFile.ContentLength == 0)
                    sValidar = "El Archivo Seleccionado no contiene Datos";

                else if (inFile.PostedFile.ContentLength > 2000000) // limita el tamaño del archivo a 2Mb
                    sValidar = "El tamaño del archivo debe ser menor a 2Mb";


                if (sValidar == "")
                {
                    txtResultados.Visible = true;

                    // Cogemos el último índice de \ en el nombre del archivo
                    int i1 = inFile.PostedFile.FileName.LastIndexOf('\\') + 1;
                    // Some browsers send the full client path, so only the part after the last \
                    // or / is kept. For example, "C:\datos\codigos.txt" gives "codigos.txt".
                    int i = inFile.PostedFile.FileName.LastIndexOf('/') + 1;
                    // Si el número de índice de / Es superior se coge
                    if (i > i1) i1 = i;

                    // Every line lands in exactly one of the four counters, so their sum always
                    // equals dIteraciones.
                    decimal dIteraciones = 0;
                    decimal dCorrecto = 0; // Variables donde guardaremos la cantidad de Códigos Correctos
                    decimal dDuplicado = 0; // Variables donde guardaremos la cantidad de Códigos Duplicados
                    decimal dError = 0; // Variables donde guardaremos la cantidad de Códigos Incorrectos
                    decimal dNoVinculado = 0; // Variables donde guardaremos la cantidad de Códigos No Vinculados

                    //Obtenemos la ruta externa del archivo
                    string sFile = Server.MapPath("Archivos") + System.IO.Path.DirectorySeparatorChar + System.DateTime.Now.ToString("yyyyMMhhmmss") + Motor.Certificado.Entidad + "_" + inFile.PostedFile.FileName.Substring(i1) + ".txt";


                    // An empty label is stored as a database null rather than an empty string.
                    object dEtiqueta = DBNull.Value;
                    if (txtEtiqueta.Text != "")
                        dEtiqueta = txtEtiqueta.Text;


                    // The upload is written under Archivos as time stamp, entity, "_", the
                    // client file name and ".txt", then read back line by line.
                    using (ListaDetBD ListaDetBD = new ListaDetBD(Motor))
                    {

                        //Se carga el fichero al servidor
                        inFile.PostedFile.SaveAs(sFile);
                        //Aquí ya tenemos el archivo en nuestra carpeta de Proyecto

                        //Abrimos el archivo para comenzar a leerlo
                        using (System.IO.StreamReader sr = System.IO.File.OpenText(sFile))
                        {
                            //Definimos una cadena vacía que será el contenido de cada línea
                            String input = "";
                            // Every line advances the counter, rejected ones too, so the report
                            // numbers match the file's line numbers.
                            while ((input = sr.ReadLine()) != null)
                            //Mientras que la línea sea diferente a null seguiremos leyendo
                            {
                                //Cada vuelta de bucle incrementaremos las iteraciones
                                dIteraciones++;
                                //Definimos sMensaje como vacío, aquí es donde guardaremos el
                                //mensaje de error o de éxito
                                string sMensaje = "";


                                // The checks run in order: numeric, known employee, already in the
                                // list, and only then insert. decimal.Parse is reached only after
                                // EsNumero has passed.
                                if (!Validar.EsNumero(input))
                                //Representa que la línea está vacía o no es un código numérico
                                {
                                    sMensaje = "Valor Incorrecto: " + input;
                                    dError++;
                                }

                                else if (!ListaDetBD.ExisteEmpleado(decimal.Parse(input)))
                                {
                                    // The code is numeric but ExisteEmpleado did not find it, so
                                    // nothing is inserted.
                                    sMensaje = "Codigo No Vinculado: " + input;
                                    dNoVinculado++;
                                }


                                //Definimos el if para la comprobación de datos duplicados
                                else if (ListaDetBD.ExisteListaDet(decimal.Parse(sCodLista), input))
                                {
                                    //Guardamos el error de duplicación
                                    sMensaje = "Codigo Existente: " + input;

                                    //Y la agregamos al contador total
                                    dDuplicado++;
                                }
                                else
                                {
                                    //De lo contrario entrará al else en donde comenzará el proceso de comprobaciones

                                    //Primero insertamos el código dentro de la lista
                                    ListaDetBD.Insertar(decimal.Parse(sCodLista), input, dEtiqueta, "1", DBNull.Value);


                                    //Guardamos el mensaje de insertado
                                    sMensaje = "Valor Insertado: " + input;

                                    //Y agregamos la insercion al contador total
                                    dCorrecto++;
                                        
                                }
                                //Si todo ha salido correctamente o no ha salido tan bien.
                                //Guardaremos el mensaje correspondiente a  txtResultados.text,
                                //mostrando al usuario la linea VS el mensaje obtenido de las
                                //comprobaciones.
                                txtResultados.Text = txtResultados.Text +
                                    "Linea " + dIteraciones.ToString() + " - " + sMensaje + "\r\n";


                            }
                        }


                        // Deleted only after the reader's using block has closed the file, since
                        // an open file cannot be deleted.
                        if (System.IO.File.Exists(sFile))
                        {
                            System.IO.File.Delete(sFile);
                        }

                        //Generamos el mensaje final de la carga que se le mostrará al usuario
                        //una vez finalize el bucle.
                        txtResultados.Text = txtResultados.Text + "\r\n\n" + dCorrecto.ToString() + " Correctos, " +
                            dDuplicado.ToString() + " Duplicados, " +
                            dNoVinculado.ToString() + " No Vinculados, " +
                            dError.ToString() + " Erroneos";

                    }

                }

                else
                    lblMensajes.Text = sValidar;

            }
            catch (System.ApplicationException ex)
            {
                // An exception part-way through leaves the earlier inserts in place and shows the
                // report lines written so far.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ListaDetUC");
            }

            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ListaDetUC");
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
            ConfigurarBotones(false, true, true, true);

            //---Esta es la contraparte de la OPCION BACK


            //agregar el true, ejecuta el filtro del control destino

            ConfigurarNavegacion(true, true, Page.ResolveUrl("~/Default.aspx?IdControl=ListaFltUC&IDMM=LT&Modo=I"), true);

        }
    }
}
