/*
 * Lists uploaded files in a filterable grid and lets the user import one of them into a chosen
 * target with a chosen field separator. On every request OnInit wires the handlers, and the Init
 * handler builds the Motor field from the session certificate; every database and process object
 * here receives that Motor. The first load fills the format filter. The search button binds the
 * grid, and its RowDataBound handler fills each row's target and separator lists. A row's Importar
 * link records a petition through PeticionBD and either runs the matching import processor in the
 * same request or, for targets without a case in queued mode, only stores serialized parameters.
 * It then redirects with the petition number.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Car;
using EvbeLio.Rpt.Proceso;
using EvbeLio.LP.Prc;
using EvbeLio.SO.Proceso;
using EvbeLio.EO.Proceso;
using EvbeLio.SP.Proceso;
using EVROLIN.HG.BD.SP;
using EvbeLio.PP.Proceso;
using EvbeLio.CL.Proceso;
using EvbeLio.VT.Proceso;
using EvbeLio.SS.Proceso;

namespace EvbeLio.Web
{
    /// <summary>
    /// Page, Session, RedireccionDesdeCRUD and NoImplementaNavegacion are used here without
    /// qualification, so they come from the IUserControlFiltro base; Configuracion is an override
    /// of a base member.
    /// </summary>
    public class ImportarDatosFltUC : IUserControlFiltro
    {
        /// <summary>
        /// Control fields are filled by ASP.NET from the markup by matching IDs. lblMensajes is the
        /// single place where errors surface: every catch block writes the text returned by
        /// EventoCatch into it, and a new search clears it.
        /// </summary>
        protected Label lblMensajes;
        protected Button btnBuscar;
        /// <summary>
        /// Each data row of this grid carries a file code in cell 0, a delete link in cell 2, a
        /// date in cell 3, and the ddlTabla and ddlSeparador lists. btnImportar_Click reads all of
        /// these back by position or ID, so column order in the markup must match.
        /// </summary>
        protected GridView dgArchivoFlt;
        protected TextBox txtNombreArchivo;
        protected DropDownList ddlFormato;
        /// <summary>
        /// Stays hidden until a search succeeds; after that, the view-state flag keeps it visible
        /// on later postbacks.
        /// </summary>
        protected Panel pnlFiltro;
        /// <summary>
        /// Rebuilt on every request by the Init handler from the certificate stored in session. It
        /// must exist before Page_Load and the click handlers run, because all of them pass it to
        /// database, process and error-logging objects.
        /// </summary>
        private Motor Motor;

        /// <summary>
        /// Postback-persistent flag stored in view state; only the value "S" has meaning here. It
        /// is set after a search binds the grid without error, so the filter panel stays open
        /// across the postbacks caused by row buttons.
        /// </summary>
        protected string SeRealizoBusqueda
        {
            // Returns null on the first request or when view state has no entry, because the
            // as-cast turns a missing value into null.
            get { return ViewState["HG_SeRealizoBusqueda"] as string; }
            set { ViewState["HG_SeRealizoBusqueda"] = value; }
        }

        /// <summary>
        /// Runs after Init (so Motor exists) and before the click events of the same postback. On
        /// the very first search the panel is therefore still hidden here and is shown by
        /// btnBuscar_Click itself.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            // The comparison ignores case. A null flag compares unequal to "S", so the panel keeps
            // its markup visibility until a search has run.
            if (String.Compare(SeRealizoBusqueda, "S", true) == 0)
                pnlFiltro.Visible = true;
            // The format list is loaded only on the initial GET. On postbacks the control relies
            // on the list's own persisted items rather than querying again.
            if (!Page.IsPostBack)
            {
                try
                {
                    // The using block disposes ArchivoBD after the rows are copied into list
                    // items. Nothing below keeps a reference to its data set.
                    using (ArchivoBD odatos = new ArchivoBD(Motor))
                    {
                        // Fills odatos.dsFormato; the loop that follows expects a table named
                        // "Formato" inside it.
                        odatos.FormatosExistentes();
                        // Only column 0 of each row is read, and it is used both as display text
                        // and as value. For example, a row whose first column is CSV becomes an
                        // item with text CSV and value CSV.
                        foreach (DataRow oFila in odatos.dsFormato.Tables["Formato"].Rows)
                        {
                            ddlFormato.Items.Add(new ListItem(oFila.ItemArray[0].ToString(), oFila.ItemArray[0].ToString()));
                        }
                        // Inserted after the loop, so it ends up first in the list regardless of
                        // how many formats were added. Its empty value is what
                        // ddlFormato.SelectedValue yields when the user picks it.
                        ddlFormato.Items.Insert(0, new ListItem("(todo)", ""));
                    }
                }
                catch (ApplicationException ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ImportarDatosUC");
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ImportarDatosUC");
                }
            }
        }

        /// <summary>
        /// Attached to Init inside InitializeComponent, and raised by base.OnInit, so it always
        /// runs after the handlers are wired and before Load.
        /// </summary>
        private void ImportarDatosUC_Init(object sender, System.EventArgs e)
        {
            // The cast means a session entry of another type throws InvalidCastException here; a
            // missing entry passes null to the Motor constructor, whose handling of it is up to
            // Motor.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// The order matters: InitializeComponent must attach the Init handler before base.OnInit
        /// raises the Init event, otherwise ImportarDatosUC_Init would never run and Motor would
        /// stay null.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Central place where every event handler is attached in code. btnImportar_Click is not
        /// wired here; it is public so a handler reference in the grid's template markup can reach
        /// it.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.dgArchivoFlt.RowDataBound += new GridViewRowEventHandler(this.dgArchivoFlt_RowDataBound);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new EventHandler(ImportarDatosUC_Init);
        }

        /// <summary>
        /// Handles the search button. It clears old messages, binds the grid, and only then records
        /// that a search happened. An exception in CargarDataGrid skips the flag and panel lines,
        /// so a failed search leaves the panel state unchanged.
        /// </summary>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            lblMensajes.Text = "";
            try
            {
                if (ddlFormato.Items.Count > 0)
                {
                    CargarDataGrid();
                    // Setting the flag after CargarDataGrid means it only records searches that
                    // bound without throwing; Page_Load reads it on later postbacks.
                    SeRealizoBusqueda = "S";
                    pnlFiltro.Visible = true;
                }
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ImportarDatosUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ImportarDatosUC");
            }
        }

        /// <summary>
        /// Binds the grid with the files that match the typed name and the selected format.
        /// DataBind runs inside the using block, so RowDataBound, which reads the grid's
        /// DataSource, runs while ArchivoBD is still undisposed.
        /// </summary>
        private void CargarDataGrid()
        {
            using (ArchivoBD odatos = new ArchivoBD(Motor))
            {
                odatos.CargarFiltro(txtNombreArchivo.Text, ddlFormato.SelectedValue);
                // The date formatting in RowDataBound only applies when this property yields a
                // DataTable; any other source type binds without that step.
                dgArchivoFlt.DataSource = odatos.DataSourceFiltro;
                dgArchivoFlt.DataBind();
            }
        }

        /// <summary>
        /// Called once per grid row during DataBind. Header rows get a table-section marker; data
        /// rows get their per-row controls filled and their date cell reformatted.
        /// </summary>
        private void dgArchivoFlt_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Setting TableSection to TableHeader makes the header render inside a thead element
            // rather than as an ordinary body row.
            if (e.Row.RowType == DataControlRowType.Header)
                e.Row.TableSection = TableRowSection.TableHeader;

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //Asigna el mensaje al link
                LinkButton btnEliminar = (LinkButton)e.Row.Cells[2].FindControl("cmdEliminar");
                // Adds a client-side onclick script taken from Scripts.ConfimarEliminarIl to the
                // delete link found in cell 2. The cast assumes the control exists there; a
                // missing control leads to a NullReferenceException on this line.
                btnEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
                //Asigna la lista de tablas
                DropDownList ddl, ddlSep;
                // Built and loaded once for each data row, so a grid with 20 files runs
                // CargarDatos 20 times. The "IMPARCHIVO" argument is the same group code later
                // placed in the import XML as Codigo.
                GrupoEnsambladoDetLsSel oLista = new GrupoEnsambladoDetLsSel(Motor, false, "IMPARCHIVO");
                oLista.CargarDatos();
                // The item Text bound here is what btnImportar_Click compares against its case
                // labels, so entries returned by GrupoEnsambladoDetLsSel must match those labels
                // exactly, accents and spacing included.
                ddl = (DropDownList)e.Row.FindControl("ddlTabla");
                ddl.DataSource = oLista.DataSource;
                ddl.DataTextField = oLista.DataTextField;
                ddl.DataValueField = oLista.DataValueField;
                ddl.DataBind();
                //Asigna la lista de Separadores
                ddlSep = (DropDownList)e.Row.FindControl("ddlSeparador");
                // These three values are passed verbatim as the separator to every import
                // processor and into the Separador XML element. Tabulador sends an actual tab
                // character, not the letters t or \t.
                ddlSep.Items.Add(new ListItem("Coma", ","));
                ddlSep.Items.Add(new ListItem("Punto y Coma", ";"));
                ddlSep.Items.Add(new ListItem("Tabulador", "\t"));

                //Asigna formato al datetime
                if (dgArchivoFlt.DataSource is DataTable)
                {
                    DataTable odt = dgArchivoFlt.DataSource as DataTable;
                    // Uses the grid row index as a row position in the DataTable, so grid row 0
                    // reads table row 0. The table must contain a column named FECHA or this
                    // indexer throws.
                    object DtFecha = odt.Rows[e.Row.RowIndex]["FECHA"];
                    // A DBNull or any non-DateTime value makes the as-cast yield null, HasValue is
                    // false, and the cell is left untouched.
                    if ((DtFecha as DateTime?).HasValue)
                        e.Row.Cells[3].Text = (DtFecha as DateTime?).Value.ToShortDateString() + " " + (DtFecha as DateTime?).Value.ToShortTimeString();
                }
            }
        }

        /// <summary>
        /// Handles the link buttons inside each grid row. The sender's CommandArgument supplies the
        /// row index and CommandName must be "Importar"; any other command name does nothing.
        /// </summary>
        public void btnImportar_Click(object sender, EventArgs e)
        {
            // The two lines here run before the try block, so an exception from them (such as a
            // non-numeric CommandArgument or an index outside dgArchivoFlt.Rows) is not turned
            // into a lblMensajes text by EventoCatch.
            LinkButton btnExe = sender as LinkButton;
            GridViewRow orow = dgArchivoFlt.Rows[int.Parse(btnExe.CommandArgument)];
            if (btnExe.CommandName == "Importar")
            {
                // EsPeticion selects between the two switch blocks below; Estado stays "P" for
                // every petition inserted by a named case; Codigo is the group code; Consecutivo
                // receives the id returned by PeticionBD.Insertar and ends up in the final
                // message.
                bool EsPeticion = false;
                string Estado = "P";
                string Codigo = "IMPARCHIVO";
                long Consecutivo = 0;
                try
                {
                    // Only the exact string "S" from configuration entry 130 turns on the queued
                    // path; "N" is passed as the second argument, and any other result keeps the
                    // immediate path.
                    EsPeticion = Motor.LeerConfiguracion(130, "N") == "S";

                    // Both lists are located by ID inside the clicked row, so the separator and
                    // target used are those of that row, not of another row.
                    DropDownList ddlTabla = (DropDownList)orow.FindControl("ddlTabla");
                    DropDownList ddlSeparador = (DropDownList)orow.FindControl("ddlSeparador");
                    // Processors created up front are shared by several cases below, each of which
                    // calls Inicializar before its specific Ejecutar method. They are constructed
                    // on every click even when the selected target never uses them.
                    var importarCentrosTrabajo = new ImportarCentrosTrabajoSSTPrc(Motor);
                    var importarMatrizRiesgo = new ImportarMatrizRiesgoSSTPrc(Motor);

                    // Builds the petition argument by plain string concatenation. CodArchivo is
                    // parsed from cell 0 first, so a non-numeric file code throws a
                    // FormatException here, before any petition row is inserted, and the generic
                    // catch shows the error. Accion is always "I", CodProcesoGrupo is "IMPARCHIVO"
                    // and Item is the selected target text.
                    string xmlArgumento = @"<?xml version='1.0' encoding='ISO-8859-1' ?>
                    <PeticionImportar>" +
                        string.Format("<CodArchivo>{0}</CodArchivo>", long.Parse(orow.Cells[0].Text)) +
                        string.Format("<Separador>{0}</Separador>", ddlSeparador.SelectedItem.Value) +
                        string.Format("<Esamblado>{0}</Esamblado>", "ddlTabla.SelectedItem.Value") +
                        string.Format("<Accion>{0}</Accion>", "I") +
                        string.Format("<CodProcesoGrupo>{0}</CodProcesoGrupo>", Codigo) +
                        string.Format("<Item>{0}</Item>", ddlTabla.SelectedItem.Text) +
                        "</PeticionImportar>";
                        

                    // Forces the immediate path for these four targets even when configuration
                    // asks for queuing. Three of them have explicit cases in both switches;
                    // "Dependencia" has no case label, so without this line it would reach the
                    // queued default and only store ParamImportar, whereas here it runs through
                    // ImportarDatosPrc.
                    if (ddlTabla.SelectedItem.ToString() == "Lista Elegibles" ||ddlTabla.SelectedItem.ToString() == "Dependencia" ||  ddlTabla.SelectedItem.ToString() == "Cargo Dependencia" || ddlTabla.SelectedItem.ToString() == "Reubicar Emp por Dependencia - Centro Costo")
                        EsPeticion = false;

                    // Single instances for the condition-of-health, objectives, legal and roles
                    // imports; each is reused across its cases, but only one case runs per click,
                    // so each instance is initialized at most once.
                    var importarCondicionesSalud = new ImportarCondicionesSaludSSTPrc(Motor);
                    var importarObjetivoRiesgo = new ImportarMatrizObjetivosSSTPrc(Motor);
                    var importarMatrizLegalRiesgo = new ImportarMatrizLegalSSTPrc(Motor);
                    var importarMatrizRolRiesgo = new ImportarMatrizRolesSSTPrc(Motor);

                    // The emergency, vulnerability, drill and inspection processors each serve
                    // several sub-targets; the case label decides which Ejecutar variant runs
                    // after the common Inicializar call.
                    var importarGruEmer = new ImportarGruposApoyoEmergenciaSSTPrc(Motor);
                    var importarInvEmer = new ImportarInventarioEquipoEmergenciaSSTPrc(Motor);
                    var importarRedEmer = new ImportarRedEmergenciaSSTPrc(Motor);
                    var importarVulnerabilidad = new ImportarAnVulnerabilidadSSTPrc(Motor);
                    var importarSimulacro = new ImportarSimulacroSSTPrc(Motor);
                    var importarInspeccion = new ImportarInspeccionSSTPrc(Motor);

                    
                    // Immediate path: one petition row is inserted first, and its id is handed to
                    // whichever processor runs synchronously in this request. If the processor
                    // throws, the petition row already exists, the catch shows the error, and no
                    // redirect happens.
                    if (!EsPeticion)
                    {
                        Estado = "P";
                        using (PeticionBD odts = new PeticionBD(Motor))
                        {
                            // Inserted once, before the switch, with the target text as name,
                            // "IMP", the XML built above, "ND", state "P" and 5m. The returned id
                            // must be known before Inicializar, because every case passes it as
                            // the third argument.
                            Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                        }

                        // ListItem.ToString returns the item Text, so this switch compares display
                        // text. A target whose text matches no label falls to the generic
                        // ImportarDatosPrc in default.
                        switch (ddlTabla.SelectedItem.ToString())
                        {
                            // Every case below follows the same two-step contract: Inicializar
                            // with file code, separator, petition id and action "I", then one
                            // Ejecutar method. Skipping Inicializar would run the processor
                            // without the file, separator or petition it needs.
                            case "Cargo Salario":
                                var importarCargoSalario = new CargoSalarioPrc(Motor);
                                // The file code is parsed again from cell 0 in each case; the same
                                // text already parsed successfully while building xmlArgumento, so
                                // this parse yields the same number.
                                importarCargoSalario.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarCargoSalario.Ejecutar();
                                break;
                            case "Factores Panorama":
                                var importarPanoramaDet = new PanoramaDetMasivoPrc(Motor);
                                importarPanoramaDet.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarPanoramaDet.Ejecutar();
                                break;
                            
                            // Gestionar and Retirar use two distinct processor classes,
                            // ImportarLibranzaPrc and ImportarLibranzaRetiroPrc, with the same
                            // initialization arguments.
                            case "Gestionar Libranzas":
                                var importarLibranzaPrc = new ImportarLibranzaPrc(Motor);
                                importarLibranzaPrc.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarLibranzaPrc.Ejecutar();
                                break;
                            case "Retirar Libranzas":
                                var importarLibranzaRetiroPrc = new ImportarLibranzaRetiroPrc(Motor);
                                importarLibranzaRetiroPrc.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarLibranzaRetiroPrc.Ejecutar();
                                break;
                            // Reached on both configuration settings, because the check before the
                            // branch always forces this target onto the immediate path.
                            case "Lista Elegibles":
                                var importarSelExt = new ImportarSeleccionExternaPrc(Motor);
                                importarSelExt.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSelExt.Ejecutar();
                                break;
                            // Actualizar and Insertar Dependencia both use ImportarDependenciaPrc;
                            // only the final call differs, Ejecutar here versus EjecutarInsertar
                            // in the next case.
                            case "Actualizar Dependencia":
                                var importarDependencia = new ImportarDependenciaPrc(Motor);
                                importarDependencia.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarDependencia.Ejecutar();
                                break;
                            // A new ImportarDependenciaPrc instance is used here, separate from
                            // the one in the previous case; EjecutarInsertar is the only call that
                            // distinguishes this target.
                            case "Insertar Dependencia":
                                var importarDependencia1 = new ImportarDependenciaPrc(Motor);
                                importarDependencia1.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarDependencia1.EjecutarInsertar();
                                break;
                            // Like "Lista Elegibles", this target is always routed through this
                            // switch by the forced check above.
                            case "Cargo Dependencia":
                                var importarCargoDependencia = new ImportarCargoDependenciaPrc(Motor);
                                importarCargoDependencia.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarCargoDependencia.Ejecutar();
                                break;
                            // The label text must match exactly, including the spaces around the
                            // hyphen, for this case to be chosen instead of the generic default.
                            case "Reubicar Emp por Dependencia - Centro Costo":
                                var importarDependenciaCtrCosto = new ImportarDependenciaCentroCostoPrc(Motor);
                                importarDependenciaCtrCosto.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarDependenciaCtrCosto.Ejecutar();
                                break;
                            // Ausencias and the following annulment target use different
                            // processors, ImportarAusenciaPrc and ImportarAnularAusenciaPrc, with
                            // identical arguments.
                            case "Ausencias":
                                var importarAusencias = new ImportarAusenciaPrc(Motor);
                                importarAusencias.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarAusencias.Ejecutar();
                                break;
                            case "Anular Ausencias - No Salariales":
                                var importarAusenciaAnu = new ImportarAnularAusenciaPrc(Motor);
                                importarAusenciaAnu.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarAusenciaAnu.Ejecutar();
                                break;
                            // The plain and "- Eventos" cronograma targets use separate processor
                            // classes; the label suffix alone decides which one runs.
                            case "Actividad Cronograma":
                                var importarActividad = new ImportarActividadCronogramaPrc(Motor);
                                importarActividad.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarActividad.Ejecutar();
                                break;
                            case "Actividad Cronograma - Eventos":
                                var importarActividadEventos = new ImportarActividadCronogramaEventoPrc(Motor);
                                importarActividadEventos.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarActividadEventos.Ejecutar();
                                break;
                            // Unlike most single-processor cases, this one calls EjecutarBase
                            // rather than Ejecutar on ImportarActividadSSTPrc.
                            case "Importar Actividad SST":
                                var importarActividadSST = new ImportarActividadSSTPrc(Motor);
                                importarActividadSST.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarActividadSST.EjecutarBase();
                                break;
                            // Zone and task imports are independent classes; both finish with the
                            // plain Ejecutar call.
                            case "Actividades por Zona":
                                var importarZona = new ImportarActividadXZonaPrc(Motor);
                                importarZona.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarZona.Ejecutar();
                                break;
                            case "Tareas por Actividad":
                                var importarTarea = new ImportarTareaXActividadPrc(Motor);
                                importarTarea.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarTarea.Ejecutar();
                                break;
                            // Same pattern with ImportarValoracionRiesgoPrc; the processor
                            // receives the petition id created before the switch.
                            case "Valoracion del Riesgo":
                                var importarValoracion = new ImportarValoracionRiesgoPrc(Motor);
                                importarValoracion.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarValoracion.Ejecutar();
                                break;
                            // Employee programming, educational establishment, appointment and
                            // payroll-history targets each have their own processor and follow the
                            // Inicializar-then-Ejecutar pattern.
                            case "Programacion Empleado":
                                var importarProEmpleado = new ImportarProgramacionEmpleadoPrc(Motor);
                                importarProEmpleado.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarProEmpleado.Ejecutar();
                                break;
                            case "Establecimiento Educativo":
                                var importarProestablecimiento = new ImportarEstablecimientoEducativoPrc(Motor);
                                importarProestablecimiento.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarProestablecimiento.Ejecutar();
                                break;
                            case "Vinculacion Nombramiento":
                                var vinculacionNombramiento = new ImportarNombramientoVinculacionPrc(Motor);
                                vinculacionNombramiento.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                vinculacionNombramiento.Ejecutar();
                                break;
                            case "Historicos Liquidacion":
                                var vinculacionHistorico = new ImportarHistoricoLiquidacionPrc(Motor);
                                vinculacionHistorico.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                vinculacionHistorico.Ejecutar();
                                break;
                            // The three risk-matrix cases share the instance created before the
                            // switch and differ only in the method called: EjecutarBase,
                            // EjecutarPersona or EjecutarDetalle.
                            case "Matriz Peligros Riesgos SST - Base":
                                importarMatrizRiesgo.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarMatrizRiesgo.EjecutarBase();
                                break;
                            case "Matriz Peligros Riesgos SST - Persona":
                                importarMatrizRiesgo.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarMatrizRiesgo.EjecutarPersona();
                                break;
                            case "Matriz Peligros Riesgos SST - Detalle":
                                importarMatrizRiesgo.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarMatrizRiesgo.EjecutarDetalle();
                                break;
                            // Uses the centers-of-work processor built at the start; it calls
                            // plain Ejecutar rather than a Base or Detail variant.
                            case "Carga / Actualización Centros de Trabajo SST":
                                importarCentrosTrabajo.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarCentrosTrabajo.Ejecutar();
                                break;
                            // Four emergency-support-group sub-targets reuse importarGruEmer:
                            // Base, Agrupaciones, Dotacion and Responsabilidad, each selected by
                            // the label suffix.
                            case "Importar Grupo Apoyo Emergencia - Base":
                                importarGruEmer.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarGruEmer.EjecutarBase();
                                break;
                            case "Importar Grupo Apoyo Emergencia - Agrupación":
                                importarGruEmer.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarGruEmer.EjecutarAgrupaciones();
                                break;
                            case "Importar Grupo Apoyo Emergencia - Dotación":
                                importarGruEmer.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarGruEmer.EjecutarDotacion();
                                break;
                            case "Importar Grupo Apoyo Emergencia - Responsabilidad":
                                importarGruEmer.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarGruEmer.EjecutarResponsabilidad();
                                break;
                            // The emergency-network import has two parts on one instance:
                            // EjecutarBase for the base data and EjecutarEntidad for the entities.
                            case "Importar Red Emergencia - Base":
                                importarRedEmer.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarRedEmer.EjecutarBase();
                                break;
                            case "Importar Red Emergencia - Entidades":
                                importarRedEmer.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarRedEmer.EjecutarEntidad();
                                break;
                            // Inventory import splits into EjecutarBase and EjecutarEquipos on the
                            // same processor, chosen by the label suffix.
                            case "Importar Inventario Equipo Emergencia - Base":
                                importarInvEmer.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInvEmer.EjecutarBase();
                                break;
                            case "Importar Inventario Equipo Emergencia - Equipo":
                                importarInvEmer.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInvEmer.EjecutarEquipos();
                                break;
                            // The vulnerability processor takes a fifth Inicializar argument. Base
                            // and Amenazas pass the empty string; the three detail cases pass
                            // "PERSONAS", "RECURSOS" or "SISTEMAS" and all call
                            // EjecutarAmenazaDetalle, so that argument alone distinguishes them.
                            case "Análisis Vulnerabilidad SST - Base":
                                importarVulnerabilidad.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I", "");
                                importarVulnerabilidad.EjecutarBase();
                                break;
                            case "Análisis Vulnerabilidad SST - Amenazas":
                                importarVulnerabilidad.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I", "");
                                importarVulnerabilidad.EjecutarAmenaza();
                                break;
                            // Same method as the next two cases; only the "PERSONAS" argument
                            // differs.
                            case "Análisis Vulnerabilidad SST - Amenazas Personas":
                                importarVulnerabilidad.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I", "PERSONAS");
                                importarVulnerabilidad.EjecutarAmenazaDetalle();
                                break;
                            // Same method as the previous case; only the "RECURSOS" argument
                            // differs.
                            case "Análisis Vulnerabilidad SST - Amenazas Recursos":
                                importarVulnerabilidad.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I", "RECURSOS");
                                importarVulnerabilidad.EjecutarAmenazaDetalle();
                                break;
                            // Same method as the two previous cases; only the "SISTEMAS" argument
                            // differs.
                            case "Análisis Vulnerabilidad SST - Amenazas Sistemas":
                                importarVulnerabilidad.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I", "SISTEMAS");
                                importarVulnerabilidad.EjecutarAmenazaDetalle();
                                break;
                            // Nine drill sub-targets share importarSimulacro: planning (Base,
                            // Actividades, Roles), script (Base, Actividades), evaluation (Base,
                            // Actividades, Calificación) and report (Base). Each maps to its own
                            // Ejecutar method.
                            case "Simulacro Planeación SST - Base":
                                importarSimulacro.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSimulacro.EjecutarPlaneacionBase();
                                break;
                            case "Simulacro Planeación SST - Actividades":
                                importarSimulacro.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSimulacro.EjecutarPlaneacionActividad();
                                break;
                            case "Simulacro Planeación SST - Roles":
                                importarSimulacro.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSimulacro.EjecutarPlaneacionRoles();
                                break;
                            case "Simulacro Guión SST - Base":
                                importarSimulacro.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSimulacro.EjecutarGuionBase();
                                break;
                            case "Simulacro Guión SST - Actividades":
                                importarSimulacro.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSimulacro.EjecutarGuionActividad();
                                break;
                            case "Simulacro Evaluación SST - Base":
                                importarSimulacro.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSimulacro.EjecutarEvaluacionBase();
                                break;
                            case "Simulacro Evaluación SST - Actividades":
                                importarSimulacro.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSimulacro.EjecutarEvaluacionActividad();
                                break;
                            case "Simulacro Evaluación SST - Calificación":
                                importarSimulacro.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSimulacro.EjecutarEvaluacionCalificacion();
                                break;
                            case "Simulacro Informe SST - Base":
                                importarSimulacro.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSimulacro.EjecutarInformeBase();
                                break;
                            // Inspection sub-targets share importarInspeccion. Labels are
                            // abbreviated where the methods are not: "Personas Real" calls
                            // EjecutarPersonasRealiza, "Personas COPA" calls
                            // EjecutarPersonasCopasst and "Personas Brig" calls
                            // EjecutarPersonasBrigada.
                            case "Inspección SST - Base":
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarBase();
                                break;
                            case "Inspección SST - Condición":
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarCondicion();
                                break;
                            case "Inspección SST - EPP":
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarEPP();
                                break;
                            case "Inspección SST - Extintor":
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarExtintor();
                                break;
                            case "Inspección SST - Gabinete":
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarGabinete();
                                break;
                            case "Inspección SST - Botiquín":
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarBotiquin();
                                break;
                            case "Inspección SST - Camilla":
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarCamilla();
                                break;
                            // Label and method name differ here; the case text must stay
                            // "Inspección SST - Personas Real" to reach EjecutarPersonasRealiza.
                            case "Inspección SST - Personas Real":
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarPersonasRealiza();
                                break;
                            case "Inspección SST - Personas COPA":
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarPersonasCopasst();
                                break;
                            case "Inspección SST - Personas Brig":
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarPersonasBrigada();
                                break;
                            // The three plan cases each create a fresh ImportarPlanSSTPrc instead
                            // of sharing one, then call EjecutarBase, EjecutarEmpleado or
                            // EjecutarMeta.
                            case "SST - Base":
                                var importarPlanBase = new ImportarPlanSSTPrc(Motor);
                                importarPlanBase.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarPlanBase.EjecutarBase();
                                break;
                            case "SST - Empleado":
                                var importarPlanEmp = new ImportarPlanSSTPrc(Motor);
                                importarPlanEmp.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarPlanEmp.EjecutarEmpleado();
                                break;
                            case "SST - Meta":
                                var importarPlanMta = new ImportarPlanSSTPrc(Motor);
                                importarPlanMta.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarPlanMta.EjecutarMeta();
                                break;
                            // Objectives, legal and roles matrices each call EjecutarBase on the
                            // instance created before the switch.
                            case "Importar Matriz Objetivos SST":
                                importarObjetivoRiesgo.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarObjetivoRiesgo.EjecutarBase();
                                break;
                            case "Importar Matriz Legal SST":
                                importarMatrizLegalRiesgo.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarMatrizLegalRiesgo.EjecutarBase();
                                break;
                            case "Importar Matriz Roles y Responsabilidades SST":
                                importarMatrizRolRiesgo.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarMatrizRolRiesgo.EjecutarBase();
                                break;
                            // Condition-of-health import has four sub-targets on one instance:
                            // Base, Antecedentes, Diagnostico and Recomendaciones.
                            case "Importar Condición Salud SST - Base":
                                importarCondicionesSalud.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarCondicionesSalud.EjecutarBase();
                                break;
                            case "Importar Condición Salud SST - Antecedentes":
                                importarCondicionesSalud.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarCondicionesSalud.EjecutarAntecedentes();
                                break;
                            case "Importar Condición Salud SST - Diagnóstico":
                                importarCondicionesSalud.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarCondicionesSalud.EjecutarDiagnostico();
                                break;
                            case "Importar Condición Salud SST - Recomendaciones":
                                importarCondicionesSalud.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarCondicionesSalud.EjecutarRecomendaciones();
                                break;
                            // Generic path for any target without its own case, including
                            // "Dependencia". It receives the file code, separator, petition id,
                            // action "I", the group code and the target text, plus an empty last
                            // argument, and runs synchronously. ImportarDatosPrc is disposed by
                            // the using block after Ejecutar returns.
                            default:
                                using (ImportarDatosPrc odatos = new ImportarDatosPrc(Motor))
                                {
                                    odatos.Inicializar(long.Parse(orow.Cells[0].Text),
                                                ddlSeparador.SelectedItem.Value, Consecutivo, "I",
                                                Codigo,ddlTabla.SelectedItem.Text, "");
                                    odatos.Ejecutar();
                                }

                                break;
                        }
                    }
                    else
                    {
                        // Queued path: unlike the immediate branch, the petition row is inserted
                        // inside each case. Every named case still inserts with state "P" and runs
                        // its processor in this request, exactly like its counterpart above; only
                        // default differs.
                        Estado = "P";
                        // Used only by the default case, which stores serialized parameters
                        // instead of running an import.
                        ParamImportar oParamImportar;
                        string xmlParametros;
                                                
                        // Same comparison on item text as the immediate switch. The labels here
                        // must be kept in step with that switch, since a target missing from this
                        // one falls to the queued default.
                        switch (ddlTabla.SelectedItem.ToString())
                        {
                            case "Cargo Salario":
                                // Each named case opens its own PeticionBD, inserts the petition
                                // with the shared XML argument, and closes it before the processor
                                // starts, so the id is available for Inicializar.
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var importarCargoSalario = new CargoSalarioPrc(Motor);
                                importarCargoSalario.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarCargoSalario.Ejecutar();
                                break;
                            case "Factores Panorama":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var importarPanoramaDet = new PanoramaDetMasivoPrc(Motor);
                                importarPanoramaDet.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarPanoramaDet.Ejecutar();
                                break;
                            case "Gestionar Libranzas":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var importarLibranzaPrc = new ImportarLibranzaPrc(Motor);
                                importarLibranzaPrc.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarLibranzaPrc.Ejecutar();
                                break;
                            case "Retirar Libranzas":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var importarLibranzaRetiroPrc = new ImportarLibranzaRetiroPrc(Motor);
                                importarLibranzaRetiroPrc.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarLibranzaRetiroPrc.Ejecutar();
                                break;
                            // Unreachable while queued mode is on, because the check before the
                            // branch sets EsPeticion to false for "Lista Elegibles"; the same
                            // holds for the "Cargo Dependencia" and "Reubicar" cases below.
                            case "Lista Elegibles":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var importarSelExt = new ImportarSeleccionExternaPrc(Motor);
                                importarSelExt.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSelExt.Ejecutar();
                                break;
                            case "Actualizar Dependencia":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var importarDependencia = new ImportarDependenciaPrc(Motor);
                                importarDependencia.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarDependencia.Ejecutar();
                                break;
                            // The insert variant for dependencies, with the same EjecutarInsertar
                            // call as in the immediate branch.
                            case "Insertar Dependencia":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var importarDependencia1 = new ImportarDependenciaPrc(Motor);
                                importarDependencia1.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarDependencia1.EjecutarInsertar();
                                break;
                            case "Cargo Dependencia":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var importarCargoDependencia = new ImportarCargoDependenciaPrc(Motor);
                                importarCargoDependencia.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarCargoDependencia.Ejecutar();
                                break;
                            case "Reubicar Emp por Dependencia - Centro Costo":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var importarDependenciaCtrCosto = new ImportarDependenciaCentroCostoPrc(Motor);
                                importarDependenciaCtrCosto.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarDependenciaCtrCosto.Ejecutar();
                                break;
                            case "Ausencias":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var importarAusencias = new ImportarAusenciaPrc(Motor);
                                importarAusencias.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarAusencias.Ejecutar();
                                break;
                            case "Anular Ausencias - No Salariales":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var importarAusenciaAnu = new ImportarAnularAusenciaPrc(Motor);
                                importarAusenciaAnu.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarAusenciaAnu.Ejecutar();
                                break;
                            case "Actividad Cronograma":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var importarActividad = new ImportarActividadCronogramaPrc(Motor);
                                importarActividad.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarActividad.Ejecutar();
                                break;
                            case "Actividad Cronograma - Eventos":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var importarActividadEventos = new ImportarActividadCronogramaEventoPrc(Motor);
                                importarActividadEventos.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarActividadEventos.Ejecutar();
                                break;
                            // Mirrors the immediate branch: EjecutarBase on
                            // ImportarActividadSSTPrc after the per-case petition insert.
                            case "Importar Actividad SST":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var importarActividadSST = new ImportarActividadSSTPrc(Motor);
                                importarActividadSST.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarActividadSST.EjecutarBase();
                                break;
                            case "Actividades por Zona":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var importarZona = new ImportarActividadXZonaPrc(Motor);
                                importarZona.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarZona.Ejecutar();
                                break;
                            case "Tareas por Actividad":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var importarTarea = new ImportarTareaXActividadPrc(Motor);
                                importarTarea.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarTarea.Ejecutar();
                                break;
                            case "Valoracion del Riesgo":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var importarValoracion = new ImportarValoracionRiesgoPrc(Motor);
                                importarValoracion.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarValoracion.Ejecutar();
                                break;
                            case "Programacion Empleado":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var importarProEmpleado = new ImportarProgramacionEmpleadoPrc(Motor);
                                importarProEmpleado.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarProEmpleado.Ejecutar();
                                break;
                            case "Establecimiento Educativo":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var importarProestablecimiento = new ImportarEstablecimientoEducativoPrc(Motor);
                                importarProestablecimiento.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarProestablecimiento.Ejecutar();
                                break;
                            case "Vinculacion Nombramiento":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var vinculacionNombramiento = new ImportarNombramientoVinculacionPrc(Motor);
                                vinculacionNombramiento.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                vinculacionNombramiento.Ejecutar();
                                break;
                            case "Historicos Liquidacion":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var vinculacionHistorico = new ImportarHistoricoLiquidacionPrc(Motor);
                                vinculacionHistorico.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                vinculacionHistorico.Ejecutar();
                                break;
                            // The risk-matrix trio again reuses the single importarMatrizRiesgo
                            // instance, with the petition inserted first in each case.
                            case "Matriz Peligros Riesgos SST - Base":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarMatrizRiesgo.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarMatrizRiesgo.EjecutarBase();
                                break;
                            case "Matriz Peligros Riesgos SST - Persona":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarMatrizRiesgo.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarMatrizRiesgo.EjecutarPersona();
                                break;
                            case "Matriz Peligros Riesgos SST - Detalle":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarMatrizRiesgo.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarMatrizRiesgo.EjecutarDetalle();
                                break;
                            // Emergency-group cases mirror the immediate branch one for one,
                            // differing only in where the petition row is inserted.
                            case "Importar Grupo Apoyo Emergencia - Base":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarGruEmer.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarGruEmer.EjecutarBase();
                                break;
                            case "Importar Grupo Apoyo Emergencia - Agrupación":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarGruEmer.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarGruEmer.EjecutarAgrupaciones();
                                break;
                            case "Importar Grupo Apoyo Emergencia - Dotación":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarGruEmer.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarGruEmer.EjecutarDotacion();
                                break;
                            case "Importar Grupo Apoyo Emergencia - Responsabilidad":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarGruEmer.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarGruEmer.EjecutarResponsabilidad();
                                break;
                            case "Importar Red Emergencia - Base":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarRedEmer.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarRedEmer.EjecutarBase();
                                break;
                            case "Importar Red Emergencia - Entidades":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarRedEmer.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarRedEmer.EjecutarEntidad();
                                break;
                            case "Importar Inventario Equipo Emergencia - Base":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarInvEmer.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInvEmer.EjecutarBase();
                                break;
                            case "Importar Inventario Equipo Emergencia - Equipo":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarInvEmer.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInvEmer.EjecutarEquipos();
                                break;
                            // The vulnerability fifth argument follows the same mapping as the
                            // immediate branch: "" for Base and Amenazas, and "PERSONAS",
                            // "RECURSOS" or "SISTEMAS" for the three detail targets.
                            case "Análisis Vulnerabilidad SST - Base":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarVulnerabilidad.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I", "");
                                importarVulnerabilidad.EjecutarBase();
                                break;
                            case "Análisis Vulnerabilidad SST - Amenazas":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarVulnerabilidad.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I", "");
                                importarVulnerabilidad.EjecutarAmenaza();
                                break;
                            case "Análisis Vulnerabilidad SST - Amenazas Personas":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarVulnerabilidad.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I", "PERSONAS");
                                importarVulnerabilidad.EjecutarAmenazaDetalle();
                                break;
                            case "Análisis Vulnerabilidad SST - Amenazas Recursos":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarVulnerabilidad.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I", "RECURSOS");
                                importarVulnerabilidad.EjecutarAmenazaDetalle();
                                break;
                            case "Análisis Vulnerabilidad SST - Amenazas Sistemas":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarVulnerabilidad.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I", "SISTEMAS");
                                importarVulnerabilidad.EjecutarAmenazaDetalle();
                                break;
                            // Drill sub-targets mirror the immediate branch, each with its own
                            // petition insert first.
                            case "Simulacro Planeación SST - Base":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarSimulacro.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSimulacro.EjecutarPlaneacionBase();
                                break;
                            case "Simulacro Planeación SST - Actividades":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarSimulacro.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSimulacro.EjecutarPlaneacionActividad();
                                break;
                            case "Simulacro Planeación SST - Roles":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarSimulacro.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSimulacro.EjecutarPlaneacionRoles();
                                break;
                            case "Simulacro Guión SST - Base":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarSimulacro.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSimulacro.EjecutarGuionBase();
                                break;
                            case "Simulacro Guión SST - Actividades":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarSimulacro.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSimulacro.EjecutarGuionActividad();
                                break;
                            case "Simulacro Evaluación SST - Base":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarSimulacro.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSimulacro.EjecutarEvaluacionBase();
                                break;
                            case "Simulacro Evaluación SST - Actividades":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarSimulacro.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSimulacro.EjecutarEvaluacionActividad();
                                break;
                            case "Simulacro Evaluación SST - Calificación":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarSimulacro.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSimulacro.EjecutarEvaluacionCalificacion();
                                break;
                            case "Simulacro Informe SST - Base":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarSimulacro.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarSimulacro.EjecutarInformeBase();
                                break;
                            // This case appears later here than in the immediate switch; switch
                            // label order does not affect which case matches.
                            case "Carga / Actualización Centros de Trabajo SST":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarCentrosTrabajo.Inicializar(long.Parse(orow.Cells[0].Text),
                                        ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarCentrosTrabajo.Ejecutar();
                                break;
                            // Inspection cases mirror the immediate branch, including the
                            // abbreviated labels for the three personas targets.
                            case "Inspección SST - Base":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarBase();
                                break;
                            case "Inspección SST - Condición":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarCondicion();
                                break;
                            case "Inspección SST - EPP":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarEPP();
                                break;
                            case "Inspección SST - Extintor":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarExtintor();
                                break;
                            case "Inspección SST - Gabinete":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarGabinete();
                                break;
                            case "Inspección SST - Botiquín":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarBotiquin();
                                break;
                            case "Inspección SST - Camilla":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarCamilla();
                                break;
                            case "Inspección SST - Personas Real":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarPersonasRealiza();
                                break;
                            case "Inspección SST - Personas COPA":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarPersonasCopasst();
                                break;
                            case "Inspección SST - Personas Brig":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarInspeccion.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarInspeccion.EjecutarPersonasBrigada();
                                break;
                            // Each plan case builds its own ImportarPlanSSTPrc, as in the
                            // immediate branch.
                            case "SST - Base":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var insImportarPlanBase = new ImportarPlanSSTPrc(Motor);
                                insImportarPlanBase.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                insImportarPlanBase.EjecutarBase();
                                break;
                            case "SST - Empleado":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var insImportarPlanEmp = new ImportarPlanSSTPrc(Motor);
                                insImportarPlanEmp.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                insImportarPlanEmp.EjecutarEmpleado();
                                break;
                            case "SST - Meta":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                var insImportarPlanMta = new ImportarPlanSSTPrc(Motor);
                                insImportarPlanMta.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                insImportarPlanMta.EjecutarMeta();
                                break;
                            // Objectives, legal, roles and condition-of-health cases mirror the
                            // immediate branch after their own petition insert.
                            case "Importar Matriz Objetivos SST":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarObjetivoRiesgo.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarObjetivoRiesgo.EjecutarBase();
                                break;
                            case "Importar Matriz Legal SST":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarMatrizLegalRiesgo.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarMatrizLegalRiesgo.EjecutarBase();
                                break;
                            case "Importar Matriz Roles y Responsabilidades SST":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarMatrizRolRiesgo.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarMatrizRolRiesgo.EjecutarBase();
                                break;
                            case "Importar Condición Salud SST - Base":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarCondicionesSalud.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarCondicionesSalud.EjecutarBase();
                                break;
                            case "Importar Condición Salud SST - Antecedentes":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarCondicionesSalud.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarCondicionesSalud.EjecutarAntecedentes();
                                break;
                            case "Importar Condición Salud SST - Diagnóstico":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarCondicionesSalud.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarCondicionesSalud.EjecutarDiagnostico();
                                break;
                            case "Importar Condición Salud SST - Recomendaciones":
                                using (PeticionBD odts = new PeticionBD(Motor))
                                {
                                    Consecutivo = odts.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlArgumento, "ND", Estado, 5m);
                                }
                                importarCondicionesSalud.Inicializar(long.Parse(orow.Cells[0].Text),
                                       ddlSeparador.SelectedItem.Value, Consecutivo, "I");
                                importarCondicionesSalud.EjecutarRecomendaciones();
                                break;
                            // Queued default: no processor runs in this request. ParamImportar is
                            // built from the file code, separator, action "I", group code, target
                            // text and an empty string, then serialized with
                            // EVROLIN.HG.Comun.Xml.Serializar.
                            default:
                                oParamImportar = new ParamImportar(long.Parse(orow.Cells[0].Text),
                                            ddlSeparador.SelectedItem.Value,
                                            "I", Codigo,
                                            ddlTabla.SelectedItem.Text, "");


                                // The serialized ParamImportar, not the hand-built xmlArgumento,
                                // becomes the petition payload in this case.
                                xmlParametros = EVROLIN.HG.Comun.Xml.Serializar(oParamImportar);
                                using (PeticionBD odatos = new PeticionBD(Motor))
                                {
                                    // Inserted with the literal state "I" rather than the Estado
                                    // variable, so these rows are recorded with a different state
                                    // from the "P" rows inserted by the named cases.
                                    Consecutivo = odatos.Insertar(ddlTabla.SelectedItem.Text, "IMP", xmlParametros,
                                        "ND", "I", 5m);
                                }
                                break;
                        }
                    }
                    // Reached only when no exception occurred. The text carries the petition id,
                    // for example " Petición=42" when Insertar returned 42.
                    Mensaje msgt = new Mensaje("Importar", "E", " Petición=" + Consecutivo);
                    // Stores the message in session as well as passing its InfoMensaje text to the
                    // redirect, so the target page can read either.
                    Session["Mensaje"] = msgt;
                    // Passes null for the first and last arguments and "S" for the third, along
                    // with the message text; the redirect target and handling belong to the base
                    // class.
                    RedireccionDesdeCRUD(null, msgt.InfoMensaje, "S", null);
                }
                catch (ApplicationException ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ImportarDatosUC");
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "HG", "ImportarDatosUC");
                }
            }
        }

        /// <summary>
        /// Delegates to the base helper NoImplementaNavegacion; no other configuration is done for
        /// this control.
        /// </summary>
        public override void Configuracion() { NoImplementaNavegacion(); }

    }
}
