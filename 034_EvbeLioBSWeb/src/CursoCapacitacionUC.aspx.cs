/*
 * Drives a web form for creating, editing and deleting a training course record, and for linking
 * stored files to it. Init builds the shared Motor from the session certificate, along with the
 * employee lookup helper. Load then reads the Modo and OPCIONES request values, fills the five
 * dropdowns on the first request and, in mode "U", loads the stored course. On the accept button
 * the fields are validated one by one, each failure thrown as an ApplicationException and shown in
 * lblMensajes, before CursoCapacitacionPrc inserts (mode "I") or updates (mode "U") the record. A
 * FINALIZA bit test, applied to OPCIONES and to the state options from
 * CursoCapacitacionBD.OpcionEstado, decides when editing, deleting and button use are blocked and
 * when the confirmation checkbox appears.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.BS.BD;
using EvbeLio.BS.Proceso;

namespace EvbeLio.BS.Web
{
    
    #region CursoCapacitacionUC
    /// <summary>
    /// Clase cursoCapacitacionUC.
    /// </summary>
    /// <remarks>
    /// Clase cursoCapacitacionUC heredada de EVROLIN.HG.Web.IUserControl.
    /// </remarks>
    public partial class CursoCapacitacionUC : IUserControl
    {

        #region campos
        /// <summary>
        /// Request value "Modo", read on every Load; "I" inserts and "U" loads and updates, while
        /// any other value makes the accept button report a missing mode.
        /// </summary>
        private string sModo;
        /// <summary>
        /// Request value "OPCIONES", or empty when absent or blank; when present it must parse as
        /// an int, since Load, Configuracion and Eliminar call int.Parse on it.
        /// </summary>
        private string sOpciones;
        /// <summary>
        /// Data engine built in the Init handler from the session certificate; every database and
        /// process class here receives it, so it must exist before Load or any event handler runs.
        /// </summary>
        Motor Motor;
        /// <summary>
        /// Employee-name lookup built in Init with the same Motor; used by CargarDatos and by the
        /// responsible-code change handler.
        /// </summary>
        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        private const int INSCRIBE = 1;
        /// <summary>
        /// Tested as a bit mask: (value &amp; 3) == 3 holds only when both low bits are set, so 3
        /// or 7 count as finalized while 1, 2 or 5 do not.
        /// </summary>
        private const int FINALIZA = 3;
        private const int EDITA = 2;
        #endregion

        #region page_load
        /// <summary>
        /// Runs after Init on every request, postbacks included, so the script registrations and
        /// client click handlers below are attached each time.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            sModo = Page.Request.Params["Modo"];
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // Each lookup button's client click fills a code box and its description box,
            // addressed by ClientID so the ids match what the user control renders.
            btnCodEmpleadoResponsable.Attributes.Add("onclick", BuscarBSJs.BuscarEmpleado_VIPPIl("", this.txtCodEmpleadoResponsable.ClientID, this.txtEmpleado.ClientID));
            btnCodCiudad.Attributes.Add("onclick", BuscarJs.BuscarCiudadIl("", txtCodCiudad.ClientID, txtCiudad.ClientID));
            btnCodInstitucion.Attributes.Add("onclick", BuscarJs.BuscarInstitucionIl("", txtCodInstitucion.ClientID, txtInstitucion.ClientID));
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            // A blank or missing OPCIONES collapses to an empty string, so later checks can test
            // IsNullOrWhiteSpace before calling int.Parse.
            sOpciones = !string.IsNullOrWhiteSpace(Page.Request.Params["OPCIONES"]) ? Page.Request.Params["OPCIONES"] : string.Empty;
            
            // Dropdowns are bound only on the first request; on postbacks their items come back
            // from view state.
            if (!Page.IsPostBack)
            {
                // Any failure while loading the lists or the record is logged through
                // UtilHG.EventoCatch, and its message is shown in lblMensajes instead of breaking
                // the page.
                try
                {
                    /* Cargar la lista de los Area de Conocimiento */
                    AreaConocimientoLsSel bsAreaConocimientoLsSel = new AreaConocimientoLsSel(Motor, false);
                    // Each list class loads its rows first; its DataSource, DataTextField and
                    // DataValueField then configure the dropdown before DataBind, and the same
                    // pattern repeats for all five lists.
                    bsAreaConocimientoLsSel.CargarDatos();
                    ddlCodAreaConocimiento.DataSource = bsAreaConocimientoLsSel.DataSource;
                    ddlCodAreaConocimiento.DataTextField = bsAreaConocimientoLsSel.DataTextField;
                    ddlCodAreaConocimiento.DataValueField = bsAreaConocimientoLsSel.DataValueField;
                    ddlCodAreaConocimiento.DataBind();

                    /* Cargar la lista de Modalidad Academica */
                    ModalidadAcademicaLsSel bsModalidadAcademicaLsSel = new ModalidadAcademicaLsSel(Motor, false);
                    bsModalidadAcademicaLsSel.CargarDatos();
                    ddlCodModalidadAcademica.DataSource = bsModalidadAcademicaLsSel.DataSource;
                    ddlCodModalidadAcademica.DataTextField = bsModalidadAcademicaLsSel.DataTextField;
                    ddlCodModalidadAcademica.DataValueField = bsModalidadAcademicaLsSel.DataValueField;
                    ddlCodModalidadAcademica.DataBind();

                    /* Cargar la lista de la informacion del Medidad de Tiempo */
                    MedidaTiempoLsSel bsMedidaTiempoLsSel = new MedidaTiempoLsSel(Motor, false);
                    bsMedidaTiempoLsSel.CargarDatos();
                    ddlCodMedidaTiempo.DataSource = bsMedidaTiempoLsSel.DataSource;
                    ddlCodMedidaTiempo.DataTextField = bsMedidaTiempoLsSel.DataTextField;
                    ddlCodMedidaTiempo.DataValueField = bsMedidaTiempoLsSel.DataValueField;
                    ddlCodMedidaTiempo.DataBind();

                    ActividadEstadoLsSel bsActividadEstadoLsSel = new ActividadEstadoLsSel(Motor, false);
                    bsActividadEstadoLsSel.CargarDatos();
                    ddlEstado.DataSource = bsActividadEstadoLsSel.DataSource;
                    ddlEstado.DataTextField = bsActividadEstadoLsSel.DataTextField;
                    ddlEstado.DataValueField = bsActividadEstadoLsSel.DataValueField;
                    ddlEstado.DataBind();

                    TipoCursoLsSel bsTipoCursoLsSel = new TipoCursoLsSel(Motor, false);
                    bsTipoCursoLsSel.CargarDatos();
                    ddlTipoCurso.DataSource = bsTipoCursoLsSel.DataSource;
                    ddlTipoCurso.DataTextField = bsTipoCursoLsSel.DataTextField;
                    ddlTipoCurso.DataValueField = bsTipoCursoLsSel.DataValueField;
                    ddlTipoCurso.DataBind();

                    // The lists must be bound before CargarDatos, since that method selects stored
                    // values by FindByValue against these items.
                    if (sModo == "U")
                    {
                        // CODCURSOCAPACITACION must be present and numeric in mode "U"; otherwise
                        // decimal.Parse throws and the catch below shows the message.
                        CargarDatos(decimal.Parse(Page.Request.Params["CODCURSOCAPACITACION"]));
                        // The file-linking panel is switched on here for an existing course,
                        // because linking needs the course code that CargarDatos puts in
                        // txtCodCursoCapacitacion.
                        pnlArchivos.Visible = true;

                        // A finalized course still loads for viewing; only a warning is shown
                        // here, and btnAceptar_Click and Eliminar refuse the change later.
                        if (!string.IsNullOrWhiteSpace(sOpciones) && (int.Parse(sOpciones) & FINALIZA) == FINALIZA)
                        {
                            MostrarMensajes("Este Registro no se puede Editar, El Estado del Curso no lo permite", ExcepcionTipo.Valida);
                        }
                    }
                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(ex);
                    lblMensajes.Text = ex.Message;
                }
            }
        }
        #endregion

        #region cargar_datos
        /// <summary>
        /// Fills every form field from the course row with code dConsecutivo; the select must
        /// return exactly one row, or the method reports "No se puede editar" together with the row
        /// count.
        /// </summary>
        private void CargarDatos(decimal dConsecutivo)
        {
            try
            {
                CursoCapacitacionDs.CursoCapacitacion_TBSDataTable dtDatos;
                CursoCapacitacionDs.CursoCapacitacion_TBSRow drDatos;

                // The BD object is disposed right after the select; the typed table it produced is
                // used afterwards.
                using (CursoCapacitacionBD cBD = new CursoCapacitacionBD(Motor))
                {
                    cBD.Seleccionar(dConsecutivo);
                    dtDatos = (CursoCapacitacionDs.CursoCapacitacion_TBSDataTable)cBD.DataSource;
                }

                // Zero rows and several rows are both rejected; for example, a stale code that
                // yields 0 rows throws with "Registros leidos=0", which is caught below.
                if (dtDatos.Rows.Count == 1)
                {
                    drDatos = (CursoCapacitacionDs.CursoCapacitacion_TBSRow)dtDatos.Rows[0];
                    // The code box is filled first because CargarArchivosAsignados, called at the
                    // end, builds its filter from it.
                    txtCodCursoCapacitacion.Text = dConsecutivo.ToString();
                    this.txtCursoCapacitacion.Text = drDatos.CursoCapacitacion ?? "";
                    this.txtCodInstitucion.Text = drDatos.CodInstitucion.ToString();
                    // Hidden fields keep the loaded code, name and institution alongside the
                    // editable boxes.
                    this.hdCodCursoCapacitacion.Value = dConsecutivo.ToString();
                    this.hdCursoCapacitacion.Value = drDatos.CursoCapacitacion.ToString();
                    this.hdCodInstitucion.Value = drDatos.CodInstitucion.ToString();
                    using (ActividadBD aBD = new ActividadBD(Motor))
                    {
                        // ValidaInstitucion returns the institution's description, and an empty
                        // string is what btnAceptar_Click treats as "not registered".
                        this.txtInstitucion.Text = aBD.ValidaInstitucion(decimal.Parse(this.txtCodInstitucion.Text));
                    }
                    // FindByValue gives null when the stored code is not among the items, and
                    // IndexOf then yields -1, leaving no item selected.
                    this.ddlCodAreaConocimiento.SelectedIndex = this.ddlCodAreaConocimiento.Items.IndexOf(this.ddlCodAreaConocimiento.Items.FindByValue(drDatos.CodAreaConocimiento.ToString()));
                    this.ddlCodMedidaTiempo.SelectedIndex = ddlCodMedidaTiempo.Items.IndexOf(ddlCodMedidaTiempo.Items.FindByValue(drDatos.CodMedidaTiempo.ToString()));
                    this.ddlCodModalidadAcademica.SelectedIndex = ddlCodModalidadAcademica.Items.IndexOf(ddlCodModalidadAcademica.Items.FindByValue(drDatos.CodModalidadAcademica.ToString()));
                    this.txtCodCiudad.Text = drDatos.CodCiudad.ToString();
                    using (ActividadBD aBD = new ActividadBD(Motor))
                    {
                        this.txtCiudad.Text = aBD.ValidaCiudad(decimal.Parse(this.txtCodCiudad.Text));
                    }
                    this.txtCodEmpleadoResponsable.Text = drDatos.CodEmpleadoResponsable.ToString();
                    // The name comes from the shared employee lookup; an empty result leaves
                    // txtEmpleado blank, which the accept validation later rejects.
                    txtEmpleado.Text = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleadoResponsable.Text);
                    this.txtLugar.Text = drDatos.Lugar ?? "";
                    this.txtCupo.Text = drDatos.Cupo.ToString();
                    this.txtNivel.Text = drDatos.Nivel.ToString();
                    this.txtCostoTotal.Text = drDatos.CostoTotal.ToString();
                    this.txtCostoIndividual.Text = drDatos.CostoIndividual.ToString();
                    this.ddlEstado.SelectedIndex = ddlEstado.Items.IndexOf(ddlEstado.Items.FindByValue(drDatos.CodEstado.ToString()));
                    this.ddlTipoCurso.SelectedIndex = ddlTipoCurso.Items.IndexOf(ddlTipoCurso.Items.FindByValue(drDatos.CodCursoTipo.ToString()));
                    // Date and time are joined with a space in the server culture's short formats;
                    // Validar.EsFechaHora and Fecha.ParseFechaHora later read this text back.
                    this.txtFechaHoraIni.Text = drDatos.FechaHoraIni.ToShortDateString() + " " + drDatos.FechaHoraIni.ToShortTimeString();
                    this.txtFechaHoraFin.Text = drDatos.FechaHoraFin.ToShortDateString() + " " + drDatos.FechaHoraFin.ToShortTimeString();
                    this.txtIntensidad.Text = drDatos.Intensidad.ToString();
                    // Nullable columns are copied only when present, so for null values the boxes
                    // keep whatever text they already had.
                    if(!drDatos.IsCalificacionCursoNull()) this.txtCalificacionCurso.Text = drDatos.CalificacionCurso.ToString();
                    if (!drDatos.IsObsNull()) this.txtObs.Text = drDatos.Obs.ToString();
                    // Flags are stored as codes: Acredita "1" checks its box, while
                    // ActualizaHojaVida and Publicar use "S", and any other value unchecks;
                    // btnAceptar_Click writes the same codes back, with "0" and "N" for unchecked.
                    if (drDatos.Acredita == "1") this.chkAcreditado.Checked = true; else this.chkAcreditado.Checked = false;
                    if (drDatos.ActualizaHojaVida == "S") this.chkActualizaHojaVida.Checked = true; else this.chkActualizaHojaVida.Checked = false;
                    if (drDatos.Publicar == "S") this.chkPublicar.Checked = true; else this.chkPublicar.Checked = false;
                    CargarArchivosAsignados();
                }
                else
                {
                    throw new ApplicationException("No se puede editar. Registros leidos=" + dtDatos.Rows.Count.ToString());
                }
            }
            catch (Exception ex)
            {
                // Errors here, including the row-count exception, are shown in lblMensajes, and
                // Page_Load still continues after the call.
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        #endregion

        #region cargar_archivos_asignados
        /// <summary>
        /// Rebinds lstArchivosAsignados with the files linked to the current course through
        /// CursoCapacitacionArchivo_TBS, optionally narrowed by the name typed in txtNombreArchivo.
        /// </summary>
        private void CargarArchivosAsignados()
        {
            using (ArchivoBD aBD = new ArchivoBD(Motor))
            {
                ArchivoLsSel bsArchivoLsSel = new ArchivoLsSel(Motor, false);
                // The condition keeps each file A whose code appears in the link table for this
                // course; Motor.Sql.Numero formats the course code, and when a name is typed the
                // DividirParaLike condition on ArchivoNombre is added inside the same subquery.
                if (txtNombreArchivo.Text != "") bsArchivoLsSel.Condicion = "A.CodArchivo = (select CC.CodArchivo from CursoCapacitacionArchivo_TBS CC where CC.CodArchivo=A.CodArchivo And CC.CodCursoCapacitacion=" + Motor.Sql.Numero(txtCodCursoCapacitacion.Text) + " AND " + Motor.Sql.DividirParaLike(txtNombreArchivo.Text, "ArchivoNombre") + ")";
                else bsArchivoLsSel.Condicion = "A.CodArchivo = (select CC.CodArchivo from CursoCapacitacionArchivo_TBS CC where CC.CodArchivo=A.CodArchivo And CC.CodCursoCapacitacion=" + Motor.Sql.Numero(txtCodCursoCapacitacion.Text) + ")";
                bsArchivoLsSel.CargarDatos();
                lstArchivosAsignados.DataSource = bsArchivoLsSel.DataSource;
                lstArchivosAsignados.DataTextField = bsArchivoLsSel.DataTextField;
                lstArchivosAsignados.DataValueField = bsArchivoLsSel.DataValueField;
                lstArchivosAsignados.DataBind();
            }
        }
        #endregion

        #region btn_aceptar_click
        /// <summary>
        /// Validates the fields in a fixed order, stopping at the first failure, then inserts or
        /// updates the course and redirects.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string sFechaHoraIni = string.Empty;
            string sFechaHoraFin = string.Empty;
            string sMensaje = "";

            try
            {
                // The dates are trimmed once, so validation and parsing both see the same text.
                sFechaHoraIni = txtFechaHoraIni.Text.Trim();
                sFechaHoraFin = txtFechaHoraFin.Text.Trim();

                using (ActividadBD aBD = new ActividadBD(Motor))
                {
                    // The state is re-read from the database rather than taken from OPCIONES, so a
                    // course finalized after the page was opened cannot be saved.
                    if (sModo == "U" && CursoFinalizado(decimal.Parse(txtCodCursoCapacitacion.Text)))
                        throw new ApplicationException("Este Registro no se puede Editar, El Estado del Curso no lo permite");

                    if (this.txtCursoCapacitacion.Text == "")
                        throw new ApplicationException("Debe especificar una descripción para el Curso");

                    // Each numeric box is checked with Validar.EsNumero before decimal.Parse, so a
                    // bad entry yields a readable message instead of a FormatException.
                    if (!Validar.EsNumero(this.txtCodInstitucion.Text))
                        throw new ApplicationException("Codigo de Institucion no valido");
                    // An empty description from ValidaInstitucion means the code is not
                    // registered.
                    if (aBD.ValidaInstitucion(decimal.Parse(this.txtCodInstitucion.Text)) == "")
                        throw new ApplicationException("La Institucion no esta registrada");

                    // Only empty lists are rejected; a dropdown with items always has a selected
                    // item, which the save reads through SelectedItem.
                    if (ddlCodAreaConocimiento.Items.Count == 0)
                        throw new ApplicationException("Debe escoger un Area de Conocimiento");

                    if (ddlCodMedidaTiempo.Items.Count == 0)
                        throw new ApplicationException("Debe escoger una Medida de Tiempo");

                    if (ddlCodModalidadAcademica.Items.Count == 0)
                        throw new ApplicationException("Debe escoger una Modalidad Académica");

                    if (ddlTipoCurso.Items.Count == 0)
                        throw new ApplicationException("Debe escoger un Tipo de Curso");

                    if (txtCodCiudad.Text == "" || !Validar.EsNumero(this.txtCodCiudad.Text))
                        throw new ApplicationException("El Código de la Ciudad no es válido");
                    if (txtCodCiudad.Text != "" && aBD.ValidaCiudad(decimal.Parse(this.txtCodCiudad.Text)) == "")
                        throw new ApplicationException("La Ciudad no existe");

                    // An empty state list, or the value "Z" being selected, counts as no state
                    // chosen.
                    if (ddlEstado.Items.Count == 0 || ddlEstado.SelectedValue.Equals("Z"))
                        throw new ApplicationException("Debe indicar un Estado");

                    if (txtCodEmpleadoResponsable.Text == "")
                        throw new ApplicationException("El Código del Responsable no es válido");
                    if (!Validar.EsNumero(this.txtCodEmpleadoResponsable.Text))
                        throw new ApplicationException("El Código del Responsable no es válido");
                    // txtEmpleado is filled by CargarDatos or by the code's change handler; if it
                    // is empty while a code is present, that lookup found no employee.
                    if (this.txtCodEmpleadoResponsable.Text != "" && txtEmpleado.Text == "")
                        throw new ApplicationException("El Responsable no esta registrado como Empleado");

                    if (txtLugar.Text == "")
                        throw new ApplicationException("Debe describir un Lugar para el Curso");

                    if (!Validar.EsNumero(this.txtCupo.Text))
                        throw new ApplicationException("El Cupo no es Valido");
                    // Cupo must be at least 1: "0" passes EsNumero but fails here.
                    if (decimal.Parse(this.txtCupo.Text) < 1)
                        throw new ApplicationException("El Cupo es Requerido");

                    if (!Validar.EsNumero(this.txtNivel.Text))
                        throw new ApplicationException("El Nivel no es Valido");
                    if (!Validar.EsNumero(this.txtCostoTotal.Text))
                        throw new ApplicationException("El Costo Total no es Valido");
                    if (!Validar.EsNumero(this.txtCostoIndividual.Text))
                        throw new ApplicationException("El Costo Individual no es Valido");
                    // The costs are compared as doubles: a total of 100 with an individual cost of
                    // 150 is rejected, while equal costs pass.
                    if (double.Parse(this.txtCostoTotal.Text) < double.Parse(this.txtCostoIndividual.Text))
                        throw new ApplicationException("El Costo Total no puede ser inferior al Costo Individual");

                    if (ddlEstado.Items.Count == 0)
                        throw new ApplicationException("Debe indicar un Estado");

                    if (!Validar.EsFechaHora(sFechaHoraIni))
                        throw new ApplicationException("La Fecha Hora Inicial no es válida");
                    if (!Validar.EsFechaHora(sFechaHoraFin))
                        throw new ApplicationException("La Fecha Hora Final no es válida");
                    // Equal start and end times pass; only an end strictly before the start is
                    // rejected.
                    if (Fecha.ParseFechaHora(sFechaHoraFin) < Fecha.ParseFechaHora(sFechaHoraIni))
                        throw new ApplicationException("La Fecha Final no puede ser menor que la Fecha Inicial");

                    if (!Validar.EsNumero(this.txtIntensidad.Text))
                        throw new ApplicationException("La Intensidad es un dato Requerido");

                    // The confirmation box is shown by ddlEstado_SelectedIndexChanged when the
                    // chosen state's options carry the FINALIZA bits, and while visible it must be
                    // checked.
                    if (chkConfirmacion.Visible && !chkConfirmacion.Checked)
                        throw new ApplicationException("Es necesario la Confirmacion de la Seleccion de Estado");
                }

                if (sMensaje == "")
                {
                    decimal dConsecutivo = 0;
                    // Optional columns default to DBNull, so the process class receives nulls when
                    // the boxes are blank or not numeric.
                    object objCalificacionCurso = DBNull.Value;
                    object objObs = DBNull.Value;

                    try
                    {
                        // A non-numeric grade such as "abc" is stored as null rather than
                        // rejected.
                        if (Validar.EsNumero(txtCalificacionCurso.Text)) objCalificacionCurso = decimal.Parse(txtCalificacionCurso.Text);
                        if (txtObs.Text != "") objObs = txtObs.Text;

                        using (CursoCapacitacionPrc cPrc = new CursoCapacitacionPrc(Motor))
                        {
                            if (sModo == "I")
                            {
                                // In insert mode the code is taken from the CursoCapacitacion_TBS
                                // sequence and written to the code box before the insert.
                                dConsecutivo = decimal.Parse(Motor.ValorSecuencia("CursoCapacitacion_TBS").ToString());
                                this.txtCodCursoCapacitacion.Text = dConsecutivo.ToString();
                                // Flags become "1"/"0" for Acredita and "S"/"N" for the other two,
                                // matching what CargarDatos reads.
                                cPrc.Insertar(dConsecutivo, txtCursoCapacitacion.Text, decimal.Parse(txtCodInstitucion.Text), decimal.Parse(this.ddlCodAreaConocimiento.SelectedItem.Value), this.ddlCodModalidadAcademica.SelectedItem.Value.ToString(), decimal.Parse(this.txtCodCiudad.Text), decimal.Parse(this.txtCodEmpleadoResponsable.Text), this.txtLugar.Text, decimal.Parse(this.txtCupo.Text), decimal.Parse(this.txtNivel.Text), decimal.Parse(this.txtCostoTotal.Text), decimal.Parse(this.txtCostoIndividual.Text), this.ddlEstado.SelectedItem.Value.ToString(), Fecha.ParseFechaHora(sFechaHoraIni), Fecha.ParseFechaHora(sFechaHoraFin), decimal.Parse(this.txtIntensidad.Text), decimal.Parse(ddlCodMedidaTiempo.SelectedItem.Value), objCalificacionCurso, objObs, this.chkAcreditado.Checked ? "1" : "0", this.chkActualizaHojaVida.Checked ? "S" : "N", decimal.Parse((this.ddlTipoCurso.SelectedValue)), this.chkPublicar.Checked ? "S" : "N");
                                // After a successful insert, control leaves the page through
                                // RedireccionDesdeCRUD, which receives the current mode.
                                RedireccionDesdeCRUD("Default.aspx?IdMenu=BSFOCC&IdControl=BS/CursoCapacitacionFltUC&IDMM=BSDC&Modo=I", null, "S", sModo, null);
                            }
                            else if (sModo == "U")
                            {
                                // The academic-record copy runs before Actualizar and returns how
                                // many rows it inserted; a count of 4, for example, gives the
                                // message "Curso Capacitacion y 4 Actualizaciones en Hoja de
                                // Vida".
                                decimal dHojaVida = ActualizaHojaDeVida();
                                cPrc.Actualizar(decimal.Parse(txtCodCursoCapacitacion.Text), txtCursoCapacitacion.Text, decimal.Parse(txtCodInstitucion.Text), decimal.Parse(this.ddlCodAreaConocimiento.SelectedItem.Value), this.ddlCodModalidadAcademica.SelectedItem.Value.ToString(), decimal.Parse(this.txtCodCiudad.Text), decimal.Parse(this.txtCodEmpleadoResponsable.Text), this.txtLugar.Text, decimal.Parse(this.txtCupo.Text), decimal.Parse(this.txtNivel.Text), decimal.Parse(this.txtCostoTotal.Text), decimal.Parse(this.txtCostoIndividual.Text), this.ddlEstado.SelectedItem.Value.ToString(), Fecha.ParseFechaHora(sFechaHoraIni), Fecha.ParseFechaHora(sFechaHoraFin), decimal.Parse(this.txtIntensidad.Text), decimal.Parse(this.ddlCodMedidaTiempo.SelectedItem.Value), objCalificacionCurso, objObs, this.chkAcreditado.Checked ? "1" : "0", this.chkActualizaHojaVida.Checked ? "S" : "N", decimal.Parse((this.ddlTipoCurso.SelectedValue)), this.chkPublicar.Checked ? "S" : "N");
                                if (dHojaVida > 0) RedireccionDesdeCRUD("Default.aspx?IdMenu=BSFOCC&IdControl=BS/CursoCapacitacionFltUC&IDMM=BSDC&Modo=I", "Curso Capacitacion y " + dHojaVida.ToString()+" Actualizaciones en Hoja de Vida", "S", null, null);
                                else RedireccionDesdeCRUD("Default.aspx?IdMenu=BSFOCC&IdControl=BS/CursoCapacitacionFltUC&IDMM=BSDC&Modo=I", null, "S", null, null);
                            }
                            else
                                throw new ApplicationException("Falta parametro Modo. Consulte con su proveedor del programa");
                        }
                    }
                    catch (ApplicationException ex)
                    {
                        // Only ApplicationException is caught here; any other exception from the
                        // save reaches the outer catch, which formats it the same way through
                        // UtilHGPrc.EventoCatch.
                        lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "BS", "CursoCapacitacionUC");
                    }
                }
                else
                {
                    lblMensajes.Text = sMensaje;
                }
            }
            catch (Exception ex)
            {
                // Validation failures thrown above land here, and their formatted message is shown
                // in lblMensajes.
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "BS", "CursoCapacitacionUC");
            }
        }
        #endregion

        #region curso_finalizado
        /// <summary>
        /// Re-reads the course and tests the options of its stored state for the FINALIZA bits; a
        /// missing or duplicated row returns false, so such a course counts as not finalized.
        /// </summary>
        private bool CursoFinalizado(decimal dConsecutivo)
        {
            using (CursoCapacitacionBD cBD = new CursoCapacitacionBD(Motor))
            {
                cBD.Seleccionar(dConsecutivo);
                CursoCapacitacionDs.CursoCapacitacion_TBSDataTable dtDatos = (CursoCapacitacionDs.CursoCapacitacion_TBSDataTable)cBD.DataSource;
                if (dtDatos.Rows.Count != 1) return false;
                CursoCapacitacionDs.CursoCapacitacion_TBSRow drDatos = (CursoCapacitacionDs.CursoCapacitacion_TBSRow)dtDatos.Rows[0];
                // OpcionEstado maps the state code to its option bits; options of 3 give (3 & 3)
                // == 3, which is true, while 2 gives false.
                return (cBD.OpcionEstado(drDatos.CodEstado.ToString()) & FINALIZA) == FINALIZA;
            }
        }
        #endregion

        #region actualiza_hoja_de_vida
        /// <summary>
        /// Copies the rows returned by CargarAcademica into academic records and returns how many
        /// were inserted; it acts only when the update flag and the visible confirmation box are
        /// both checked.
        /// </summary>
        private decimal ActualizaHojaDeVida()
        {
            Decimal dConsecutivo;
            decimal dReg = 0;
            DataTable dtDatos;

            try
            {
                // The confirmation box is made visible by the state dropdown for a finalizing
                // state, so this copy happens when saving a course into such a state.
                if (chkActualizaHojaVida.Checked && chkConfirmacion.Visible && chkConfirmacion.Checked)
                {
                    using (CursoCapacitacionBD cBD = new CursoCapacitacionBD(Motor))
                    {
                        // Loads, with first argument 1 and the course code, into the dataset's
                        // "Academica" table.
                        cBD.CargarAcademica(1, decimal.Parse(txtCodCursoCapacitacion.Text));
                        dtDatos = cBD.dsAcademica.Tables["Academica"];
                        foreach (DataRow drTMP in dtDatos.Rows)
                        {
                            // Each insert gets a fresh consecutive computed from the row's first
                            // column, which is also passed as the first insert argument.
                            dConsecutivo = cBD.ConsecutivoAcademica(decimal.Parse(drTMP.ItemArray[0].ToString()));
                            // Columns 0 to 10 are passed by position, each parsed to its type, so
                            // the loaded table's column order must stay in step with this call;
                            // "0" and 0 fill the last two arguments.
                            cBD.InsertarAcademica(decimal.Parse(drTMP.ItemArray[0].ToString()), dConsecutivo,
                                DateTime.Parse(drTMP.ItemArray[1].ToString()), decimal.Parse(drTMP.ItemArray[2].ToString()), drTMP.ItemArray[3].ToString(),
                                decimal.Parse(drTMP.ItemArray[4].ToString()), drTMP.ItemArray[5].ToString(), DateTime.Parse(drTMP.ItemArray[6].ToString()),
                                decimal.Parse(drTMP.ItemArray[7].ToString()), drTMP.ItemArray[8].ToString(), decimal.Parse(drTMP.ItemArray[9].ToString()), decimal.Parse(drTMP.ItemArray[10].ToString()), "0",
                                0);
                            dReg = dReg + 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure stops the loop and shows its message; the returned count covers only
                // rows already inserted, for example 2 if the third row fails, and the update in
                // btnAceptar_Click still runs.
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
            return dReg;
        }
        #endregion

        #region cursocapacitacion_init
        /// <summary>
        /// Wired to Init, which fires before Load and before every event handler, so Motor and the
        /// employee lookup are ready whenever they are used.
        /// </summary>
        private void CursoCapacitacionUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
        }
        #endregion

        #region txtCodEmpleadoResponsable_TextChanged
        /// <summary>
        /// Runs on a postback caused by a change to the responsible code: it looks up the name
        /// first, clears the message and the name, then shows either the name or an error.
        /// </summary>
        private void txtCodEmpleadoResponsable_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                string sValor = "";
                // The lookup runs only for a non-empty numeric code; otherwise sValor stays empty.
                if ((txtCodEmpleadoResponsable.Text != "") && (Validar.EsNumero(txtCodEmpleadoResponsable.Text))) sValor = bsBuscarDescripcionEmpleado.Valor(txtCodEmpleadoResponsable.Text);
                lblMensajes.Text = "";
                txtEmpleado.Text = "";
                string sMensaje = "";
                // Errors are thrown and caught below, so the message reaches lblMensajes with
                // txtEmpleado left empty, which btnAceptar_Click later rejects.
                if (txtCodEmpleadoResponsable.Text == "" || !Validar.EsNumero(txtCodEmpleadoResponsable.Text))
                    throw new ApplicationException("El Código del Responsable no es válido");

                if ((sMensaje == "") && (txtCodEmpleadoResponsable.Text != ""))
                {
                    if (sValor == "")
                        throw new ApplicationException("El Responsable no existe");
                    else
                        txtEmpleado.Text = sValor;
                }
                lblMensajes.Text = sMensaje;
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        #endregion

        #region txtCodCiudad_TextChanged
        /// <summary>
        /// Same flow as the responsible-code handler, but messages are assigned instead of thrown,
        /// so nothing passes through UtilHG.EventoCatch.
        /// </summary>
        private void txtCodCiudad_TextChanged(object sender, System.EventArgs e)
        {
            string sValor = "";
            using (ActividadBD aBD = new ActividadBD(Motor))
            {
                if ((txtCodCiudad.Text != "") && (Validar.EsNumero(txtCodCiudad.Text))) sValor = aBD.ValidaCiudad(decimal.Parse(txtCodCiudad.Text));
            }
            lblMensajes.Text = "";
            // The description is cleared before validation, so a bad code does not keep the
            // previous city's name.
            txtCiudad.Text = "";
            string sMensaje = "";
            if (txtCodCiudad.Text == "" || !Validar.EsNumero(this.txtCodCiudad.Text))
                sMensaje = "El Código de la Ciudad no es válido";

            if (sMensaje == "" && txtCodCiudad.Text != "")
            {
                if (sValor == "")
                    sMensaje = "La Ciudad no existe";
                else
                    txtCiudad.Text = sValor;
            }
            lblMensajes.Text = sMensaje;
        }
        #endregion

        #region txtCodInstitucion_TextChanged
        /// <summary>
        /// Mirrors the city handler for the institution code and its description box.
        /// </summary>
        private void txtCodInstitucion_TextChanged(object sender, System.EventArgs e)
        {
            string sValor = "";
            using (ActividadBD aBD = new ActividadBD(Motor))
            {
                if ((txtCodInstitucion.Text != "") && (Validar.EsNumero(txtCodInstitucion.Text))) sValor = aBD.ValidaInstitucion(decimal.Parse(txtCodInstitucion.Text));
            }
            lblMensajes.Text = "";
            txtInstitucion.Text = "";
            string sMensaje = "";
            if (txtCodInstitucion.Text == "" || !Validar.EsNumero(this.txtCodInstitucion.Text))
                sMensaje = "El Código de la Institucion no es válido";

            if (sMensaje == "" && txtCodInstitucion.Text != "")
            {
                if (sValor == "")
                    sMensaje = "La Institucion no existe";
                else
                    txtInstitucion.Text = sValor;
            }
            lblMensajes.Text = sMensaje;
        }
        #endregion

        #region ddlEstado_SelectedIndexChanged
        /// <summary>
        /// Shows the confirmation checkbox when the chosen state's options carry the FINALIZA bits.
        /// </summary>
        private void ddlEstado_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            lblMensajes.Text = "";
            try
            {
                using (CursoCapacitacionBD cBD = new CursoCapacitacionBD(Motor))
                {
                    if ((cBD.OpcionEstado(ddlEstado.SelectedValue.ToString()) & FINALIZA) == FINALIZA) chkConfirmacion.Visible = true;
                    else
                    {
                        // Hiding the box also unchecks it, so a later switch back to a finalizing
                        // state needs a fresh tick before the accept check passes.
                        chkConfirmacion.Visible = false;
                        chkConfirmacion.Checked = false;
                    }

                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        #endregion

        #region btnBuscar_Click
        /// <summary>
        /// Fills lstArchivos with candidate files; with an empty name box no condition is set, so
        /// the list class's default query applies.
        /// </summary>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            try
            {
                using (ArchivoBD aBD = new ArchivoBD(Motor))
                {
                    ArchivoLsSel bsArchivoLsSel = new ArchivoLsSel(Motor, false);
                    // Here the name filter applies to A.ArchivoNombre directly, without the course
                    // link used in CargarArchivosAsignados.
                    if (txtNombreArchivo.Text != "") bsArchivoLsSel.Condicion = Motor.Sql.DividirParaLike(txtNombreArchivo.Text, "A.ArchivoNombre");
                    bsArchivoLsSel.CargarDatos();
                    lstArchivos.DataSource = bsArchivoLsSel.DataSource;
                    lstArchivos.DataTextField = bsArchivoLsSel.DataTextField;
                    lstArchivos.DataValueField = bsArchivoLsSel.DataValueField;
                    lstArchivos.DataBind();
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        #endregion

        #region btn_adicionar_click
        /// <summary>
        /// Links each selected candidate file to the current course; txtCodCursoCapacitacion must
        /// hold a numeric code, which CargarDatos provides in mode "U".
        /// </summary>
        private void btnAdicionarOrder_Click(object sender, System.EventArgs e)
        {
            try
            {
                // SelectedIndex -1 means nothing is selected, so no insert is attempted.
                if (lstArchivos.SelectedIndex != -1)
                {
                    foreach (ListItem liTMP in lstArchivos.Items)
                    {
                        if (liTMP.Selected == true)
                        {
                            using (CursoCapacitacionBD cBD = new CursoCapacitacionBD(Motor))
                            {
                                lblMensajes.Text = string.Empty;
                                // A failing insert stops the loop at that file; links made before
                                // it stay in the database.
                                cBD.InsertarArchivo(decimal.Parse(txtCodCursoCapacitacion.Text), decimal.Parse(liTMP.Value));
                                this.lstArchivosAsignados.Items.Add(liTMP);
                                // The assigned list is reloaded from the database after each
                                // inserted file, so it shows the stored links rather than only the
                                // item just added.
                                CargarArchivosAsignados();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        #endregion

        #region btn_eliminar_click
        /// <summary>
        /// Removes the link between the course and each selected assigned file, then reloads the
        /// assigned list.
        /// </summary>
        private void btnEliminarOder_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (this.lstArchivosAsignados.SelectedIndex != -1)
                {
                    foreach (ListItem liTMP in this.lstArchivosAsignados.Items)
                    {
                        if (liTMP.Selected == true)
                        {
                            using (CursoCapacitacionBD cBD = new CursoCapacitacionBD(Motor))
                            {
                                lblMensajes.Text = string.Empty;
                                cBD.BorrarArchivo(decimal.Parse(this.txtCodCursoCapacitacion.Text), decimal.Parse(liTMP.Value));
                            }
                        }
                    }
                    // A single reload after all the deletions shows every removed link at once.
                    CargarArchivosAsignados();
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
        #endregion

        #region configurar
        /// <summary>
        /// Sets the form's CRUD buttons through ConfigurarBotones: when OPCIONES carries the
        /// FINALIZA bits the first two flags are false, and otherwise all four are true.
        /// </summary>
        public override void Configuracion()
        {
            if (!string.IsNullOrWhiteSpace(sOpciones))
            {
                // For example, OPCIONES "3" gives false and "1" gives true; a non-numeric value
                // makes int.Parse throw here.
                bool bHabilitar = (((int.Parse(sOpciones) & FINALIZA) == FINALIZA) ? false : true);                
                ConfigurarBotones(bHabilitar, bHabilitar, true, true);
            }
            else
            {
                ConfigurarBotones(true, true, true, true);
            }
        }
        #endregion

        #region eliminar
        /// <summary>
        /// Deletes the course named by CODCURSOCAPACITACION unless it is finalized, which is
        /// checked first from OPCIONES and then from its stored state.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            CursoCapacitacionPrc cPrc;
            // The OPCIONES check avoids a database read when the request already marks the course
            // as finalized.
            if (!string.IsNullOrWhiteSpace(sOpciones) && (int.Parse(sOpciones) & FINALIZA) == FINALIZA)
            {                
                RedireccionDesdeCRUD(null, "Este Registro no se puede Eliminar, El Estado del Curso no lo permite", "S", null, null);                
            }
            else
            {
                try
                {
                    string Consecutivo = Page.Request.Params["CODCURSOCAPACITACION"];
                    // The code passes through Convert.ToInt32, so it must be a whole number within
                    // int range; a value such as "12.5" throws and is handled by the general
                    // catch.
                    decimal dCodigo = Convert.ToDecimal(Convert.ToInt32(Consecutivo));
                    // The stored state is checked again because OPCIONES comes from the request
                    // and may not match the database.
                    if (CursoFinalizado(dCodigo))
                    {
                        RedireccionDesdeCRUD(null, "Este Registro no se puede Eliminar, El Estado del Curso no lo permite", "S", null, null);
                    }
                    else
                    {
                        cPrc = new CursoCapacitacionPrc(Motor);
                        cPrc.Borrar(dCodigo);

                        RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }

                }
                catch (ApplicationException ex)
                {
                    // ApplicationException messages are shown as they are, while other exceptions
                    // are formatted through UtilHGPrc.EventoCatch.
                    lblMensajes.Text = ex.Message;
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "BS", "CursoCapacitacionUC");
                }
            }
        }
        #endregion
    }
    #endregion
}
