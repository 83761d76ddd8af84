/*
 * Runs a search screen for requests. Page_Load rebuilds the engine from the session certificate on
 * each request. The search and paging handlers load a DataGrid through PeticionBD.CargarFiltro,
 * filtered by date range, the certificate's entity and the request code. As each row binds, its
 * integration code and state decide which buttons (publish, send, update) and which links (view,
 * more) appear, and the integration name is written into the row. Three async methods each read a
 * semicolon-separated file, build a model for one posting (availability, registration,
 * definitive), post it through IntegracionServiciosPrc.PostTNS and return the ED-prefixed number
 * found in the reply. Each number is the input of the next posting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.HG.Modelo;
using EvbeLio.AH.BD;
using System.Data;
using System.Threading.Tasks;
using System.IO;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using EvbeLio.TL.BD;
using System.Text.RegularExpressions;

namespace EvbeLio.Web
{
    public partial class PeticionFltUC : IUserControlFiltro

    {
        /// <summary>
        /// Server controls for the filter, the results grid and the message label. The search and
        /// paging handlers read the three text boxes on every call.
        /// </summary>
        protected System.Web.UI.WebControls.DataGrid dtgDatos;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtFechaIni;
        protected System.Web.UI.WebControls.TextBox txtFechaFin;
        protected System.Web.UI.WebControls.TextBox txtPeticion;

        /// <summary>
        /// Rebuilt in each Page_Load from the certificate in session. Every handler and posting
        /// method below uses it, so it depends on Page_Load having run earlier in the same request.
        /// </summary>
        Motor Motor;
        Validar Herramientas;
        /// <summary>
        /// Request code of the row being bound, parsed from cell 2. It is overwritten for every row
        /// that has an integration code.
        /// </summary>
        long lCodPeticion;
        /// <summary>
        /// These integration fields are set row by row during data binding. IntegracionServicios is
        /// reset to Ninguna for each row that has a code. After binding, the sub-type fields keep
        /// the value of the last row that matched their branch.
        /// </summary>
        IntegracionServiciosPrc.EnumIntegracionServicios IntegracionServicios;
        IntegracionServiciosPrc.EnumFinanciaNet IntegracionFinanciaNet;
        IntegracionServiciosPrc.EnumDynamics IntegracionDynamics;
        IntegracionServiciosPrc.EnumNominaElectronica IntegracionNominaElectronica;
        IntegracionServiciosPrc.EnumCERPS IntegracionCERPS;
        IntegracionServiciosPrc.EnumInterfazTNS InterfazTNS;

        /// <summary>
        /// Runs on every request, postbacks included. It recreates the validator and the engine,
        /// then adjusts the date boxes before any click or paging handler reads them.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            Herramientas = new EVROLIN.HG.Comun.Validar();
            Motor = new Motor((Certificado)Session["Certificado"]);

            // With no request code, the start date defaults to today only when it is blank, so a
            // date the user typed is kept. With a code, both dates are cleared, so CargarFiltro
            // receives empty dates together with the code.
            if ((txtPeticion.Text.Trim() == ""))
            {
                if ((txtFechaIni.Text.Trim() == ""))
                    txtFechaIni.Text = DateTime.Now.ToShortDateString();
            }
            else
            {
                txtFechaIni.Text = "";
                txtFechaFin.Text = "";
            }
        }

        override protected void OnInit(EventArgs e)
        {
            // Handlers are attached here, before the Load and postback events fire, so Page_Load
            // and the grid and button handlers are in place when those events run.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.dtgDatos.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dtgDatos_PageIndexChanged);
            this.dtgDatos.ItemDataBound += new DataGridItemEventHandler(this.dtgDatos_ItemDataBound);            
            this.Load += new System.EventHandler(this.Page_Load);
        }

        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            // Each date box is checked with Validar.EsFechaBlanco. On failure a message is shown
            // and the search stops before any database call.
            if (!EVROLIN.HG.Comun.Validar.EsFechaBlanco(txtFechaIni.Text))
            {
                lblMensajes.Text = "Fecha Hora inicial no es valida";
                return;
            }

            if (!EVROLIN.HG.Comun.Validar.EsFechaBlanco(txtFechaFin.Text))
            {
                lblMensajes.Text = "Fecha Hora final no es valida";
                return;
            }

            PeticionBD Peticion = new PeticionBD(Motor);
            // The grid goes back to the first page before rebinding. A page index kept from an
            // earlier, larger result could be past the last page of the new one.
            dtgDatos.CurrentPageIndex = 0;

            // The filter is built from the date boxes as Page_Load left them, the certificate's
            // entity and the request code.
            Peticion.CargarFiltro(txtFechaIni.Text, txtFechaFin.Text, Motor.Certificado.Entidad, txtPeticion.Text);

            dtgDatos.DataSource = Peticion.DataSourceFiltro.DefaultView;
            dtgDatos.DataBind();
        }

        /// <summary>
        /// Decides each data row's buttons and links from its cells. The cells used are 1
        /// (buttons), 2 (request code), 5 (state "T" or "F"), 6 (description), 7 (integration code)
        /// and 8 (integration name). The three flags gather the decisions, and the buttons are
        /// shown only after the branch chain has run.
        /// </summary>
        private void dtgDatos_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // The flags are reset on every row, so a decision made for one row never carries over
            // to the next.
            bHabilitaBotonActualizar = bHabilitaBotonEnviar = bHabilitaBotonPublicar = false;

            if (e.Item.ItemType != System.Web.UI.WebControls.ListItemType.Header &&
            e.Item.ItemType != System.Web.UI.WebControls.ListItemType.Footer)
            {
                // Cell 7 holds the integration code, and the DataGrid renders an empty cell as
                // "&nbsp;". Rows without a code skip all the button logic below but still get the
                // link handling.
                if (e.Item.Cells[7].Text != "&nbsp;" && !string.IsNullOrWhiteSpace(e.Item.Cells[7].Text))
                {
                    // Rows with an integration code get the full branch chain. Only one branch
                    // runs per row.
                    lCodPeticion = long.Parse(e.Item.Cells[2].Text);
                    // The code is used as an int to test enum membership and as text to look up
                    // report rows.
                    var obj = Convert.ToInt32(e.Item.Cells[7].Text);
                    IntegracionServicios = IntegracionServiciosPrc.EnumIntegracionServicios.Ninguna;
                    var PeticionP = new PeticionPrc(Motor);

                    var dtServicio = PeticionP.SeleccionarReporte(obj.ToString());
                    // The first branch is taken when report rows exist for the code and
                    // configuration 1226 is not empty. A row taking it can only gain the publish
                    // button.
                    if (dtServicio.Rows.Count > 0 && !string.IsNullOrEmpty(Motor.LeerConfiguracion(1226, "")))
                    {
                        string strData = PeticionP.XmlPeticionValue(long.Parse(e.Item.Cells[2].Text));
                        if (!string.IsNullOrEmpty(strData))
                        {
                            // Values are read from the request's XML using the column-2 names of
                            // the first and last report rows. With one report row both names are
                            // the same, so the comparison below always passes.
                            var actual = PeticionP.XmlValue(strData, dtServicio.AsEnumerable().Select(r => r[2]).FirstOrDefault().ToString()); // Actualmente creada
                            var nueva = actual;
                            if (dtServicio.Rows.Count > 1)
                                nueva = PeticionP.XmlValue(strData, dtServicio.AsEnumerable().Select(r => r[2]).LastOrDefault().ToString());

                            //Solo si el servicio actualmente vigente es el creado para la peticion se permite enviar
                            if (actual.ToString() == nueva.ToString())
                            {
                                // Publish is offered only for state "T" when SelecPeticionEL
                                // returns nothing for the request. When it returns a value, the
                                // description gets " (Publicado)" instead.
                                if (e.Item.Cells[5].Text == "T" && string.IsNullOrEmpty(PeticionP.SelecPeticionEL(lCodPeticion)))
                                    bHabilitaBotonPublicar = true;

                                if (!string.IsNullOrEmpty(PeticionP.SelecPeticionEL(lCodPeticion)))
                                    e.Item.Cells[6].Text = e.Item.Cells[6].Text + " (Publicado)";
                            }
                        }
                    }
                    else if (Enum.IsDefined(typeof(IntegracionServiciosPrc.EnumCERPS), obj) && e.Item.Cells[1].HasControls())
                    {
                        // Branches are tested top to bottom, so a code defined in several enums
                        // takes the first one that matches. Every branch after the first also
                        // requires cell 1 to hold controls, meaning the row has its buttons.
                        bHabilitaBotonEnviar = true;
                        IntegracionServicios = IntegracionServiciosPrc.EnumIntegracionServicios.IntegracionCERPS;
                        // Enum.Parse turns the numeric text back into the named member of the
                        // matched enum.
                        IntegracionCERPS = (IntegracionServiciosPrc.EnumCERPS)Enum.Parse(typeof(IntegracionServiciosPrc.EnumCERPS), obj.ToString());
                    }
                    else if (Enum.IsDefined(typeof(IntegracionServiciosPrc.EnumFinanciaNet), obj) && e.Item.Cells[1].HasControls())
                    {
                        bHabilitaBotonEnviar = true;
                        IntegracionServicios = IntegracionServiciosPrc.EnumIntegracionServicios.IntegracionFinanciaNet;
                        IntegracionFinanciaNet = (IntegracionServiciosPrc.EnumFinanciaNet)Enum.Parse(typeof(IntegracionServiciosPrc.EnumFinanciaNet), obj.ToString());
                    }
                    else if (Enum.IsDefined(typeof(IntegracionServiciosPrc.EnumDynamics), obj) && e.Item.Cells[1].HasControls())
                    {
                        bHabilitaBotonEnviar = true;
                        IntegracionServicios = IntegracionServiciosPrc.EnumIntegracionServicios.IntegracionDynamics;
                        IntegracionDynamics = (IntegracionServiciosPrc.EnumDynamics)Enum.Parse(typeof(IntegracionServiciosPrc.EnumDynamics), obj.ToString());
                    }
                    else if (Enum.IsDefined(typeof(IntegracionServiciosPrc.EnumNominaElectronica), obj) && e.Item.Cells[1].HasControls())
                    {
                        // Payroll rows in state "T" get send and rows in "F" get update. Any other
                        // state gets neither, but the integration kind is still recorded.
                        if(e.Item.Cells[5].Text == "T")
                        {
                            bHabilitaBotonEnviar = true;
                        }
                        else if(e.Item.Cells[5].Text == "F")
                        {
                            bHabilitaBotonActualizar = true;
                        }
                           
                        IntegracionServicios = IntegracionServiciosPrc.EnumIntegracionServicios.IntegracionNominaElectronica;
                        IntegracionNominaElectronica = (IntegracionServiciosPrc.EnumNominaElectronica)Enum.Parse(typeof(IntegracionServiciosPrc.EnumNominaElectronica), obj.ToString());
                    }
                    else if (Enum.IsDefined(typeof(IntegracionServiciosPrc.EnumBancoIxmetix), obj) && e.Item.Cells[1].HasControls())
                    {
                        // This branch, the "10144" one and the first one leave
                        // IntegracionServicios at Ninguna, so cell 8 shows "Ninguna".
                        bHabilitaBotonEnviar = true;
                    }
                    else if (Enum.IsDefined(typeof(IntegracionServiciosPrc.EnumSapB1), obj) && e.Item.Cells[1].HasControls())
                    {
                        IntegracionServicios = IntegracionServiciosPrc.EnumIntegracionServicios.IntegracionSapB1;
                        bHabilitaBotonEnviar = true;
                    }
                    else if(obj.ToString() == "10144" && e.Item.Cells[1].HasControls())
                    {
                        var bdLnq = new PeticionBD(Motor);
                        long codPeticion = long.Parse(e.Item.Cells[2].Text);

                        // Looks for a process whose PARAMXML embeds this request. For request 57
                        // the pattern is '%<CodPeticion>57</CodPeticion>%'. Send is offered only
                        // when no such process exists.
                        string sSQl = string.Format(@"SELECT * FROM Proceso_TH WHERE PARAMXML LIKE '%<CodPeticion>{0}</CodPeticion>%'",codPeticion);
                        Proceso_MH ObjProc = bdLnq._contexto.Proceso_MH.SqlQuery(sSQl).FirstOrDefault();
                        if(ObjProc == null)
                        {
                            bHabilitaBotonEnviar = true;
                        }
                    }
                    else if (Enum.IsDefined(typeof(IntegracionServiciosPrc.EnumIntegradoAportes), obj) && e.Item.Cells[1].HasControls()
                        && Motor.LeerConfiguracion(1255, "N").Equals("S"))
                    {
                        // Same process lookup as above, but this branch also needs configuration
                        // 1255 to be "S" and the user to hold the GESTIONARFIAAPI permission.
                        var bdLnq = new PeticionBD(Motor);
                        long codPeticion = long.Parse(e.Item.Cells[2].Text);
                        string sSQl = string.Format(@"SELECT * FROM Proceso_TH WHERE PARAMXML LIKE '%<CodPeticion>{0}</CodPeticion>%'", codPeticion);
                        Proceso_MH ObjProc = bdLnq._contexto.Proceso_MH.SqlQuery(sSQl).FirstOrDefault();
                        if (ObjProc == null)
                        {
                            try
                            {
                                // If Permiso throws, the empty catch leaves the send button hidden
                                // and binding continues for the next rows.
                                Motor.Seguridad.Permiso("GESTIONARFIAAPI", "U");
                                bHabilitaBotonEnviar = true;
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    else if (Enum.IsDefined(typeof(IntegracionServiciosPrc.EnumInterfazTNS), obj) && e.Item.Cells[1].HasControls())
                    {
                        bHabilitaBotonEnviar = true;
                        IntegracionServicios = IntegracionServiciosPrc.EnumIntegracionServicios.IntegracionTNS;
                        InterfazTNS = (IntegracionServiciosPrc.EnumInterfazTNS)Enum.Parse(typeof(IntegracionServiciosPrc.EnumInterfazTNS), obj.ToString());
                    }
                    
                    // Writes the name of the integration kind chosen above into cell 8.
                    e.Item.Cells[8].Text = Enum.GetName(typeof(IntegracionServiciosPrc.EnumIntegracionServicios), IntegracionServicios);
                }

                if (bHabilitaBotonPublicar)
                {
                    // The casts expect btnPublicar, btnEnviar and btnActualizar to exist in cell
                    // 1's template. The flags are only set when cell 1 has controls, except in the
                    // first branch.
                    Button btn = (Button)e.Item.Cells[1].FindControl("btnPublicar");
                    btn.Visible = true;
                }
                if (bHabilitaBotonEnviar)
                {
                    Button btn = (Button)e.Item.Cells[1].FindControl("btnEnviar");
                    btn.Visible = true;
                }
                if (bHabilitaBotonActualizar)
                {
                    Button btn = (Button)e.Item.Cells[1].FindControl("btnActualizar");
                    btn.Visible = true;
                    btn.Visible = false; //Deshabilitado hasta establecer validaciones
                }
                // A row in state "F" has its send button disabled even when no branch made it
                // visible.
                if (e.Item.Cells[5].Text == "F" && e.Item.Cells[1].HasControls())
                {
                    Button btn = (Button)e.Item.Cells[1].FindControl("btnEnviar");
                    btn.Enabled = false;
                }

                // Both links are hidden unless the state is "T" or "F". Otherwise the number of
                // file lines decides which link stays usable.
                HyperLink hpv = (HyperLink)e.Item.FindControl("hlVer");
                HyperLink hpm = (HyperLink)e.Item.FindControl("hlMas");
                if (e.Item.Cells[5].Text != "T" && e.Item.Cells[5].Text != "F")
                {
                    hpv.Visible = false;
                    hpm.Visible = false;
                }
                else
                {
                    long lLinea;
                    var bd = new PeticionBD(Motor);

                    // With fewer than 2 lines (say 1), "more" is hidden and "view" stays enabled
                    // only if GeneraDatosPeticion succeeds. With 2 or more, "view" is disabled and
                    // "more" stays only if data generation succeeds.
                    lLinea = bd.CargarPeticionArchivo(long.Parse(e.Item.Cells[2].Text));
                    if (lLinea < 2)
                    {
                        hpm.Visible = false;
                        if (!bd.GeneraDatosPeticion(long.Parse(e.Item.Cells[2].Text)))
                        {
                            hpv.Enabled = false;
                        }
                    }
                    else
                    {
                        hpv.Enabled = false;
                        if (!bd.GeneraDatosPeticion(long.Parse(e.Item.Cells[2].Text)))
                        {
                            hpm.Visible = false;
                        }
                    }
                }
                bHabilitaBotonEnviar = false;
            }
        }

        /// <summary>
        /// The grid keeps no data between requests, so each page change runs the same filter again
        /// and rebinds it at the new index.
        /// </summary>
        private void dtgDatos_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            if (this.Page.IsPostBack)
            {
                dtgDatos.CurrentPageIndex = e.NewPageIndex;

                PeticionBD Peticion = new PeticionBD(Motor);
                Peticion.CargarFiltro(txtFechaIni.Text, txtFechaFin.Text, Motor.Certificado.Entidad, txtPeticion.Text);
                dtgDatos.DataSource = Peticion.DataSourceFiltro.DefaultView;
                dtgDatos.DataBind();
            }
        }

        /// <summary>
        /// Builds and posts the availability document. The second non-blank line is both the header
        /// and the first item; every later line is another item. It returns the ED number from the
        /// reply, or an empty string on a short file, no items or any exception.
        /// </summary>
        private async Task<string> ProcesarDisponibilidad(StreamReader Contenido, string sPeticion, PeticionBD bdPeticion)
        {
            try
            {
                Motor.Auditoria.Pista("HG", "IntegracionTNS-Disponibilidad", "I", "Peticion=" + sPeticion + ", Inicia procesamiento");

                // Enviar Disponibilidad
                DisponibilidadTNS_MHG modelDisponibilidad = new DisponibilidadTNS_MHG();
                List<string> lineas = new List<string>();

                // Reads the reader to its end and drops blank lines. Each of the three methods
                // consumes the stream this way, so each call needs a reader positioned at the
                // data.
                while (!Contenido.EndOfStream)
                {
                    string linea = Contenido.ReadLine();
                    if (!string.IsNullOrWhiteSpace(linea))
                        lineas.Add(linea);
                }

                // At least two non-blank lines are needed, because the first line is never used as
                // data.
                if (lineas.Count < 2)
                {
                    Motor.Auditoria.Pista("HG", "IntegracionTNS-Disponibilidad", "E", "Peticion=" + sPeticion + ", Archivo sin información suficiente");
                    return string.Empty;
                }

                // Procesar segunda línea
                string segundaLinea = lineas[1];
                string[] camposCabecera = segundaLinea.Split(';');

                // Header fields are filled only when the header has more than 6 fields, since
                // index 6 is read. With fewer, items are still built and the model is posted
                // without them.
                if (camposCabecera.Length > 6)
                {
                    modelDisponibilidad.codprefijo = Motor.LeerConfiguracion(9427, "ED");
                    modelDisponibilidad.numero = "000001";

                    string codNomina    = camposCabecera[0];
                    
                    if(!string.IsNullOrWhiteSpace(codNomina) && codNomina.Length >= 6)
                    {
                        string periodoCompleto  = codNomina.Substring(0, 6);
                        modelDisponibilidad.periodo = periodoCompleto.Substring(4, 2);                       
                        // The first six characters are read as year and month, and day 28 is
                        // added. For "202403…" the period is "03" and the date is "28/03/2024". An
                        // invalid month throws into the catch below.
                        string fechaFormateada  = DateTime.ParseExact(periodoCompleto + "28","yyyyMMdd", null).ToString("dd/MM/yyyy");
                        modelDisponibilidad.fecha = fechaFormateada;
                    }

                    modelDisponibilidad.documento = camposCabecera[4];
                    modelDisponibilidad.numresol = "";

                    modelDisponibilidad.codsolicito = Motor.LeerConfiguracion(9428, "00");
                    modelDisponibilidad.coddependencia = Motor.LeerConfiguracion(9429, "10.1");

                    modelDisponibilidad.retendoc = "";
                    modelDisponibilidad.codproyecto = "";

                    modelDisponibilidad.concepto = camposCabecera[6];
                    modelDisponibilidad.objeto = camposCabecera[6];

                    modelDisponibilidad.asentar = Motor.LeerConfiguracion(9442, "1");
                }

                // Procesar desde línea 2 en adelante
                for (int i = 1; i < lineas.Count; i++)
                {
                    // The loop starts at index 1, so the header line is also the first item. A
                    // line with fewer than 2 or 4 fields gets an empty rubro code or a zero total.
                    string[] campos = lineas[i].Split(';');

                    // decimal.Parse uses the current culture. A total that does not parse throws,
                    // and the catch then aborts the whole posting.
                    ItemDisponibilidad item = new ItemDisponibilidad
                    {
                        codrubro = campos.Length > 1 ? campos[1] : "",
                        total = campos.Length > 3 ? decimal.Parse(campos[3]) : 0,  
                        codmeta = "",

                        uniejec = Motor.LeerConfiguracion(9430, "1"),
                        producto = Motor.LeerConfiguracion(9431, "2201071"),
                        bpin = Motor.LeerConfiguracion(9432, "2024540010193"),
                        prodane = "00",
                        fuentrecurso = Motor.LeerConfiguracion(9433, "1.2.4.1.01")
                    };
                    modelDisponibilidad.itemsdisp.Add(item);
                }

                // Validar que tengamos datos para enviar
                if (modelDisponibilidad.itemsdisp.Count == 0)
                {
                    // Logged as an error and returns empty, so nothing is posted.
                    Motor.Auditoria.Pista("HG", "IntegracionTNS-Disponibilidad", "E", "Peticion=" + sPeticion + ", No hay items de disponibilidad");
                    return string.Empty;
                }

                Motor.Auditoria.Pista("HG", "IntegracionTNS-Disponibilidad", "P", $"Peticion={sPeticion}, Items procesados: {modelDisponibilidad.itemsdisp.Count}");

                using (var prcIntegracionTNS = new IntegracionServiciosPrc(Motor))
                {
                    string respuestaDisponibilidad  = await prcIntegracionTNS.PostTNS(modelDisponibilidad, EnumTNS.Disponibilidad, "v2/Disponibilidad/Crear");
                    // The reply is deserialized twice: first into a JSON string, then into the
                    // reply model. This expects a JSON-encoded string that wraps the object.
                    var jsonObject                  = JsonConvert.DeserializeObject<RespuestaTNSDisponibilidad>(JsonConvert.DeserializeObject<string>(respuestaDisponibilidad));
                     
                    string texto                    = jsonObject.asentadoDocumento?.FirstOrDefault()?.response;
                    // Takes the first "ED" followed by digits in the first entry's text. For
                    // "Documento ED4521 asentado" the result is "ED4521". A missing entry or no
                    // match gives an empty string.
                    string numeroDisponibilidad     = Regex.Match(texto ?? "", @"ED\d+").Value;

                    Motor.Auditoria.Pista("HG", "IntegracionTNS-Disponibilidad", "P", "Peticion=" + sPeticion + ", Disponibilidad creada: " + numeroDisponibilidad);

                    return numeroDisponibilidad;
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged, shown in the message label and turned into an empty
                // string, so callers test for empty rather than catch.
                Motor.Auditoria.Pista("HG", "IntegracionTNS-Disponibilidad", "E", "Peticion=" + sPeticion + ", Error: " + ex.Message);
                lblMensajes.Text = "Error en Disponibilidad: " + ex.Message;
                return string.Empty;
            }
        }
        /// <summary>
        /// Posts the budget registration for the availability number it is given. It reads the same
        /// file layout as the availability method but uses only the header line, and returns the ED
        /// number from the reply or an empty string on failure.
        /// </summary>
        private async Task<string> ProcesarRegistroPresupuestal(StreamReader Contenido, string sPeticion, PeticionBD bdPeticion, string numeroDisponibilidad)
        {
            try
            {
                Motor.Auditoria.Pista("HG", "IntegracionTNS-Registro", "I", "Peticion=" + sPeticion + ", Inicia procesamiento con Disponibilidad=" + numeroDisponibilidad);

                RegistroPresupuestalTNS_MHG modelRegistro = new RegistroPresupuestalTNS_MHG();
                List<string> lineas = new List<string>();

                while (!Contenido.EndOfStream)
                {
                    string linea = Contenido.ReadLine();
                    if (!string.IsNullOrWhiteSpace(linea))
                        lineas.Add(linea);
                }

                if (lineas.Count < 2)
                {
                    Motor.Auditoria.Pista("HG", "IntegracionTNS-Disponibilidad", "E", "Peticion=" + sPeticion + ", Archivo sin información suficiente");
                    return string.Empty;
                }

                // Procesar segunda línea
                string segundaLinea = lineas[1];
                string[] camposCabecera = segundaLinea.Split(';');

                if (camposCabecera.Length > 6)
                {
                    modelRegistro.codprefijo = Motor.LeerConfiguracion(9427, "ED");
                    modelRegistro.numero = "000001";
                    // The availability number is sent unchanged, so an empty number from the
                    // previous step is posted as empty.
                    modelRegistro.numdisponib = numeroDisponibilidad;
                    // The beneficiary comes from header field 4, the same field used as the
                    // document in the availability posting.
                    modelRegistro.codbenefic = camposCabecera[4];
                    modelRegistro.tipocontrato = Motor.LeerConfiguracion(9435, "NOMD");
                    modelRegistro.asentar = Motor.LeerConfiguracion(9442, "1");                    

                    string codNomina = camposCabecera[0];
                    if (!string.IsNullOrWhiteSpace(codNomina) && codNomina.Length >= 6)
                    {
                        string periodoCompleto = codNomina.Substring(0, 6);
                        // Same date rule as in the availability method: the first six characters
                        // plus day 28, formatted dd/MM/yyyy.
                        string fechaFormateada = DateTime.ParseExact(periodoCompleto + "28","yyyyMMdd", null).ToString("dd/MM/yyyy");
                        modelRegistro.fecha = fechaFormateada;
                    }
                }

                Motor.Auditoria.Pista("HG", "IntegracionTNS-Registro", "P", "Peticion=" + sPeticion + ", Datos configurados correctamente");

                using (var prcIntegracionTNS = new IntegracionServiciosPrc(Motor))
                {
                    string strRespuesta = await prcIntegracionTNS.PostTNS(modelRegistro, EnumTNS.Registro, "v2/Presupuesto/CrearRegistro");
                    // This reply is parsed with the availability reply model and the same double
                    // deserialization and ED-number extraction.
                    var respuestaDeserializada  = JsonConvert.DeserializeObject<RespuestaTNSDisponibilidad>(JsonConvert.DeserializeObject<string>(strRespuesta));

                    string texto = respuestaDeserializada.asentadoDocumento?.FirstOrDefault()?.response;
                    string numeroRegistro = Regex.Match(texto ?? "", @"ED\d+").Value;

                    Motor.Auditoria.Pista("HG", "IntegracionTNS-Registro", "P", "Peticion=" + sPeticion + ", Registro creado: " + numeroRegistro);

                    return numeroRegistro;
                }
            }
            catch (Exception ex)
            {
                Motor.Auditoria.Pista("HG", "IntegracionTNS-Registro", "E", "Peticion=" + sPeticion + ", Error: " + ex.Message);
                lblMensajes.Text = "Error en Registro: " + ex.Message;
                return string.Empty;
            }
        }
        /// <summary>
        /// Posts the definitive document for the registration number it is given. It reads the
        /// header line only, adds the configured voucher, and returns the ED number from the reply
        /// or an empty string on failure.
        /// </summary>
        private async Task<string> ProcesarDefinitiva(StreamReader Contenido, string sPeticion, PeticionBD bdPeticion, string numeroRegistro)
        {
            try
            {
                Motor.Auditoria.Pista("HG", "IntegracionTNS-Definitiva", "I", "Peticion=" + sPeticion + ", Inicia procesamiento con Registro=" + numeroRegistro);

                DefinitivaTNS_MHG modelDefinitiva = new DefinitivaTNS_MHG();
                List<string> lineas = new List<string>();

                while (!Contenido.EndOfStream)
                {
                    string linea = Contenido.ReadLine();
                    if (!string.IsNullOrWhiteSpace(linea))
                        lineas.Add(linea);
                }

                if (lineas.Count < 2)
                {
                    Motor.Auditoria.Pista("HG", "IntegracionTNS-Disponibilidad", "E", "Peticion=" + sPeticion + ", Archivo sin información suficiente");
                    return string.Empty;
                }

                // Procesar segunda línea
                string segundaLinea = lineas[1];
                string[] camposCabecera = segundaLinea.Split(';');

                if (camposCabecera.Length > 6)
                {
                    modelDefinitiva.codprefijo = Motor.LeerConfiguracion(9427, "ED");
                    modelDefinitiva.numero = "000001";
                    // Sent as received from the registration step, so its empty result passes
                    // straight through.
                    modelDefinitiva.numregistro = numeroRegistro;
                    modelDefinitiva.comprobante = Motor.LeerConfiguracion(9443, "CCEDNOMINA");
                    modelDefinitiva.asentar = Motor.LeerConfiguracion(9442, "1");                    

                    string codNomina = camposCabecera[0];
                    if (!string.IsNullOrWhiteSpace(codNomina) && codNomina.Length >= 6)
                    {
                        string periodoCompleto = codNomina.Substring(0, 6);
                        string fechaFormateada = DateTime.ParseExact(periodoCompleto + "28","yyyyMMdd", null).ToString("dd/MM/yyyy");
                        modelDefinitiva.fecha = fechaFormateada;
                    }
                }

                Motor.Auditoria.Pista("HG", "IntegracionTNS-Definitiva", "P", "Peticion=" + sPeticion + ", Datos configurados correctamente");

                using (var prcIntegracionTNS = new IntegracionServiciosPrc(Motor))
                {
                    string strRespuesta = await prcIntegracionTNS.PostTNS(modelDefinitiva, EnumTNS.Definitiva, "v2/Presupuesto/CrearDefinitiva");
                    var respuestaDeserializada = JsonConvert.DeserializeObject<RespuestaTNSDisponibilidad>(JsonConvert.DeserializeObject<string>(strRespuesta));

                    string texto = respuestaDeserializada.asentadoDocumento?.FirstOrDefault()?.response;
                    // The same "ED" followed by digits extraction decides the returned number. For
                    // example, "ED907" from "Asentado ED907".
                    string numeroDefinitiva = Regex.Match(texto ?? "", @"ED\d+").Value;

                    Motor.Auditoria.Pista("HG", "IntegracionTNS-Definitiva", "P", "Peticion=" + sPeticion + ", Definitiva creada: " + numeroDefinitiva);

                    return numeroDefinitiva;
                }
            }
            catch (Exception ex)
            {
                // Logs under the definitive label, sets the message label and returns empty, like
                // the other two steps.
                Motor.Auditoria.Pista("HG", "IntegracionTNS-Definitiva", "E", "Peticion=" + sPeticion + ", Error: " + ex.Message);
                lblMensajes.Text = "Error en Definitiva: " + ex.Message;
                return string.Empty;
            }
        }
    }
}
