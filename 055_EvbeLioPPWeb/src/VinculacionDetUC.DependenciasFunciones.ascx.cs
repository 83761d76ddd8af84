/*
 * Handles the modal in this user control that edits a list of extra dependency and cargo
 * assignments for a vinculación, and also creates a continuing encargo detail record. The two
 * TextChanged handlers look up a typed code, fill in its description and queue a script that shows
 * the modal again after the postback. btnAgregarDependenciaFuncion_Click validates the modal, then
 * edits or appends a row in the table read from TablaAsignacionDependencias, stores the table back
 * and rebinds gvDatos; new rows are marked with SECUENCIA 0. AsignacionDependenciasFunciones later
 * writes that table to the database by deleting, inserting and updating rows, and
 * CargarDatosAsignacionDependencias reloads it and keeps it in ViewState. ContinuidadEncargo
 * gathers form values, registers the ocurrencia, inserts a detail record and then runs one of two
 * confirmation routines.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Linq;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.PP.Web
{
    public partial class VinculacionDetUC : EVROLIN.HG.Web.IUserControl
    {
        private bool bFormularioDisponible = true;
        private string sFechaFinOriginal = "";
        /// <summary>
        /// ContinuidadEncargo uses this as the prior vinculación number when ObtieneVinculacionReal
        /// returns 0.
        /// </summary>
        private decimal dVinculacionDet = 0;
        private decimal dNumVinculacion = 0;
        public int ContaGrado = 0;
        private string sCodCargoEmpresa = "";
        private string sCodDependencia = "";
        private string sCodLugarTrabajo = "";
        private string esEncargoRef = string.Empty;
        private int iopc = 1;
        private bool validaGrado = false;

        private string sOrigenNombramiento = string.Empty;
        private string sOrigenEncargo = string.Empty;

        /// <summary>
        /// Looks up the name of the dependency whose code was typed in the modal and shows it in
        /// txtDependenciaModal. With chkHistorico checked, the lookup goes straight through
        /// ClasesGeneralesPrc and an empty code is ignored. Otherwise ValidaDependencia is tried
        /// first, and the ClasesGeneralesPrc lookup is only a second attempt when it returns
        /// nothing.
        /// </summary>
        protected void txtCodDependenciaModal_TextChanged(object sender, EventArgs e)
        {
            string sDescripcion = "";

            try
            {
                if (chkHistorico.Checked)
                {
                    using (ClasesGeneralesPrc _clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
                        if (txtCodDependenciaModal.Text != "")
                        {
                            // The configuration value read with key 6256 (default "N") selects the
                            // lookup: "N" in any letter case calls
                            // DarNombreDependenciaSinImportarEstadoActual, and any other value
                            // calls DescripcionDependencia.
                            if (Motor.LeerConfiguracion(6256, "N").Equals("N", StringComparison.OrdinalIgnoreCase))
                            {
                                sDescripcion = _clasesGeneralesPrc.DarNombreDependenciaSinImportarEstadoActual(txtCodDependenciaModal.Text);
                            }
                            else
                            {
                                sDescripcion = _clasesGeneralesPrc.DescripcionDependencia(txtCodDependenciaModal.Text);
                            }

                            // An unknown code clears both the code and the description, so no
                            // stale name is left beside an invalid code.
                            if (sDescripcion == "")
                            {
                                this.lblMensajes.Text = "La Dependencia no existe";
                                this.txtDependenciaModal.Text = "";
                                this.txtCodDependenciaModal.Text = "";
                            }
                            else
                                this.txtDependenciaModal.Text = sDescripcion;
                        }
                }
                else
                {
                    // The using statement covers only the next assignment. An empty code skips the
                    // database call and leaves sDescripcion empty.
                    using (ClasesGeneralesBD _clasesGeneralesBD = new ClasesGeneralesBD(Motor))
                        sDescripcion = txtCodDependenciaModal.Text != "" ? _clasesGeneralesBD.ValidaDependencia(this.txtCodDependenciaModal.Text) : string.Empty;

                    // Label and description are cleared before validation, so a result from an
                    // earlier code does not remain when the new one fails.
                    this.lblMensajes.Text = "";
                    txtDependenciaModal.Text = "";
                    string sMensaje = "";
                    if (txtCodDependenciaModal.Text == "")
                        sMensaje = "El Código de la Dependencia no es válido";
                    if (sMensaje == "" && this.txtCodDependenciaModal.Text != "")
                    {
                        if (sDescripcion == "")
                        {

                            using (ClasesGeneralesPrc _clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
                            {
                                // This uses the same configuration switch as the historic branch,
                                // applied only when ValidaDependencia found nothing.
                                if (Motor.LeerConfiguracion(6256, "N").Equals("N", StringComparison.OrdinalIgnoreCase))
                                {
                                    sDescripcion = _clasesGeneralesPrc.DarNombreDependenciaSinImportarEstadoActual(txtCodDependenciaModal.Text);
                                }
                                else
                                {
                                    sDescripcion = _clasesGeneralesPrc.DescripcionDependencia(txtCodDependenciaModal.Text);
                                }
                            }

                            if (sDescripcion == "")
                                sMensaje = "La Dependencia no existe";
                        }
                        else
                            txtDependenciaModal.Text = sDescripcion;
                    }
                    // An empty message clears any earlier error. For an empty code, the label
                    // reports that the code is not valid.
                    this.lblMensajes.Text = sMensaje;

                }
                // Queues client script that shows the modal again after 100 ms, so the user stays
                // in the modal after this postback.
                ScriptManager.RegisterStartupScript(this, GetType(), "Popup", "setTimeout(function(){ $('#modalAgregarDependenciaFunciones').modal('show'); }, 100);", true);
            }
            catch (ApplicationException ex)
            {
                // Both catch blocks pass the exception to UtilHGPrc.EventoCatch with module "PP"
                // and this control's name, and show the returned text in lblMensajes.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VinculacionDetUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VinculacionDetUC");
            }
        }

        /// <summary>
        /// Fills txtCargoEmpresaModal with the description that ValidaCargoEmpresa returns for the
        /// typed code, passing 0 as its second argument. This handler has no try/catch, so a lookup
        /// failure propagates out of the event.
        /// </summary>
        protected void txtCodCargoEmpresaModal_TextChanged(object sender, EventArgs e)
        {
            string sDescripcion = string.Empty;
            // Description and message are cleared first, so an empty or unknown code leaves
            // nothing behind from a previous lookup.
            this.txtCargoEmpresaModal.Text = string.Empty;
            this.lblMensajes.Text = string.Empty;
            string sMensaje = string.Empty;
            using (ClasesGeneralesBD _clasesGeneralesBD = new ClasesGeneralesBD(Motor))
                if (this.txtCodCargoEmpresaModal.Text != "")
                {
                    sDescripcion = _clasesGeneralesBD.ValidaCargoEmpresa(txtCodCargoEmpresaModal.Text, 0);
                    this.txtCargoEmpresaModal.Text = sDescripcion;
                }
                else
                    this.txtCargoEmpresaModal.Text = string.Empty;

            // Only an empty code sets an error message. An unknown code just shows an empty
            // description, with no message.
            if (this.txtCodCargoEmpresaModal.Text.Equals(string.Empty))
            {
                sMensaje = "El Código del Cargo no es válido";
            }

            ScriptManager.RegisterStartupScript(this, GetType(), "Popup", "setTimeout(function(){ $('#modalAgregarDependenciaFunciones').modal('show'); }, 100);", true);
            this.lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Validates the modal fields, then either overwrites the row being edited or appends a new
        /// row to the in-memory assignment table. No assignment is saved to the database here;
        /// AsignacionDependenciasFunciones does that from the same table.
        /// </summary>
        protected void btnAgregarDependenciaFuncion_Click(object sender, EventArgs e)
        {
            try
            {
                // Fecha Inicial is required and must pass Validar.EsFecha. Fecha Final may be
                // blank, but if given it must also be a date. Each failure is thrown as
                // ApplicationException and is shown in lblMensajes by the catch block.
                if (string.IsNullOrWhiteSpace(txtFechaInicialModal.Text) || !Validar.EsFecha(txtFechaInicialModal.Text))
                    throw new ApplicationException("La Fecha Inicial no es válida");

                if (!string.IsNullOrWhiteSpace(txtFechaFinalModal.Text) && !Validar.EsFecha(txtFechaFinalModal.Text))
                    throw new ApplicationException("La Fecha Final no es válida");

                DataTable tAsignacion = TablaAsignacionDependencias;

                // Blank text becomes null, so FECHAINI and FECHAFIN are later stored as
                // DBNull.Value instead of a date.
                DateTime? dFechaInicial = !string.IsNullOrWhiteSpace(txtFechaInicialModal.Text) ? (DateTime?)DateTime.Parse(txtFechaInicialModal.Text) : null;
                DateTime? dFechaFinal = !string.IsNullOrWhiteSpace(txtFechaFinalModal.Text) ? (DateTime?)DateTime.Parse(txtFechaFinalModal.Text) : null;

                // Validación de fechas
                if (dFechaInicial != null && dFechaFinal != null && dFechaFinal < dFechaInicial)
                    throw new ApplicationException("La Fecha Final no puede ser menor a la Fecha Inicial");

                using (ClasesGeneralesBD _clasesGeneralesBD = new ClasesGeneralesBD(Motor))
                {
                    // Both codes are checked again on the server, because the TextChanged handlers
                    // only show messages and clear fields. For example, a dependency that only the
                    // historic lookup could name is still rejected here when ValidaDependencia
                    // returns nothing.
                    if (string.IsNullOrWhiteSpace(_clasesGeneralesBD.ValidaDependencia(txtCodDependenciaModal.Text)))
                        throw new ApplicationException("La dependencia no es válida");

                    if (string.IsNullOrWhiteSpace(_clasesGeneralesBD.ValidaCargoEmpresa(txtCodCargoEmpresaModal.Text, 0)))
                        throw new ApplicationException("El cargo no es válido");
                }

                // hfRowIndex holds a row index of tAsignacion while an existing row is being
                // edited. When it is blank, a row is appended with Rows.Add, which is positional:
                // the values are NUMVINCULACION from Session["NumVinculacion"], SECUENCIA 0, the
                // two dates, the two codes and the two descriptions, and they must follow the
                // table's column order. AsignacionDependenciasFunciones treats SECUENCIA 0 as a
                // record still to insert.
                if (!string.IsNullOrWhiteSpace(hfRowIndex.Value))
                {
                    // Modo edición: Actualizar fila
                    int editIndex = Convert.ToInt32(hfRowIndex.Value);
                    // The edited row keeps its NUMVINCULACION and SECUENCIA. A row loaded from the
                    // database therefore stays an update, and a row still at SECUENCIA 0 stays an
                    // insert. Codes are stored untrimmed here, while the add branch trims them.
                    tAsignacion.Rows[editIndex]["CODDEPENDENCIA"] = txtCodDependenciaModal.Text;
                    tAsignacion.Rows[editIndex]["DEPENDENCIA"] = txtDependenciaModal.Text;
                    tAsignacion.Rows[editIndex]["CODCARGOEMPRESA"] = txtCodCargoEmpresaModal.Text;
                    tAsignacion.Rows[editIndex]["CARGOEMPRESA"] = txtCargoEmpresaModal.Text;
                    tAsignacion.Rows[editIndex]["FECHAINI"] = dFechaInicial.HasValue ? (object)dFechaInicial.Value : DBNull.Value;
                    tAsignacion.Rows[editIndex]["FECHAFIN"] = dFechaFinal.HasValue ? (object)dFechaFinal.Value : DBNull.Value;

                    // Limpiar índice de edición
                    hfRowIndex.Value = "";
                }
                else
                {
                    // Modo agregar: Insertar nueva fila
                    tAsignacion.Rows.Add(
                        decimal.Parse(Session["NumVinculacion"].ToString()),
                        0, // SECUENCIA temporal
                        dFechaInicial.HasValue ? (object)dFechaInicial.Value : DBNull.Value,
                        dFechaFinal.HasValue ? (object)dFechaFinal.Value : DBNull.Value,
                        txtCodDependenciaModal.Text.Trim(),
                        txtCodCargoEmpresaModal.Text.Trim(),
                        txtDependenciaModal.Text.Trim(),
                        txtCargoEmpresaModal.Text.Trim()
                    );
                }

                // Actualizar el estado y el GridView
                TablaAsignacionDependencias = tAsignacion;
                // gvDatos is rebound to the table just stored back through
                // TablaAsignacionDependencias, so the new or edited row appears at once.
                gvDatos.DataSource = tAsignacion;
                gvDatos.DataBind();

                // Cerrar el modal y limpiar campos
                ScriptManager.RegisterStartupScript(this, GetType(), "cerrarModal", "$('#modalAgregarDependenciaFunciones').modal('hide');", true);
                // The fields are cleared only after success, which leaves the modal empty for the
                // next entry. On any error they keep their values, because the exception skips
                // these lines.
                txtCodCargoEmpresaModal.Text = "";
                txtCargoEmpresaModal.Text = "";
                txtCodDependenciaModal.Text = "";
                txtDependenciaModal.Text = "";
                txtFechaInicialModal.Text = "";
                txtFechaFinalModal.Text = "";

                // Mostrar mensaje de éxito
                MostrarMensajes("Dependencia adicional agregada correctamente.", ExcepcionTipo.Informacion);
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VinculacionDetUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VinculacionDetUC");
            }
        }

        /// <summary>
        /// Writes the in-memory assignment table for NumVinculacion to the database in three
        /// passes, then reloads it. Database rows whose SECUENCIA is no longer in the table are
        /// deleted. Rows with SECUENCIA 0 are inserted with a newly calculated sequence, and rows
        /// with SECUENCIA above 0 are updated in place.
        /// </summary>
        protected void AsignacionDependenciasFunciones(decimal NumVinculacion)
        {
            DataTable tAsignacion = TablaAsignacionDependencias;

            using (AsignacionDependenciasBD _asignacionbd = new AsignacionDependenciasBD(Motor))
            {
                _asignacionbd.SeleccionarAsignacionDependencias(NumVinculacion);
                // tDatos holds the stored state, read before any change, so the delete pass
                // compares the table against what the database held.
                DataTable tDatos = _asignacionbd.DatosAsignacionDependencias;

                // Borrar registros que no están en la tabla actual (eliminados)
                foreach (DataRow r in tDatos.Rows)
                {
                    decimal _Secuencia = decimal.Parse(r["SECUENCIA"].ToString());

                    // A match needs both NUMVINCULACION equal to the argument and the same
                    // SECUENCIA. Field<decimal> requires both columns to hold decimals, and a
                    // DBNull in them throws. For example, with stored sequences 1, 2 and 3 and
                    // table rows 1 and 3, only sequence 2 is deleted.
                    bool existe = tAsignacion.AsEnumerable().Any(r2 =>
                        r2.Field<decimal>("NUMVINCULACION") == NumVinculacion &&
                        r2.Field<decimal>("SECUENCIA") == _Secuencia);

                    // The delete uses the NUMVINCULACION and SECUENCIA read from the stored row
                    // itself.
                    if (!existe)
                        _asignacionbd.BorrarAsignacionDependencias(decimal.Parse(r["NUMVINCULACION"].ToString()), _Secuencia);
                }

                // Insertar registros nuevos (SECUENCIA = 0)
                var nuevos = tAsignacion.AsEnumerable().Where(r => r.Field<decimal>("SECUENCIA") == 0);
                // CopyToDataTable throws on an empty sequence. When there are no new rows, an
                // empty clone of the table is used instead, and the loop does nothing.
                DataTable tNuevos = nuevos.Any() ? nuevos.CopyToDataTable() : tAsignacion.Clone();

                foreach (DataRow item in tNuevos.Rows)
                {
                    // Dates go through ToString and DateTime.Parse, so a DBNull becomes an empty
                    // string and is passed on as DBNull.Value.
                    DateTime? dFechaInicial = !string.IsNullOrWhiteSpace(item["FECHAINI"].ToString()) ? (DateTime?)DateTime.Parse(item["FECHAINI"].ToString()) : null;
                    DateTime? dFechaFinal = !string.IsNullOrWhiteSpace(item["FECHAFIN"].ToString()) ? (DateTime?)DateTime.Parse(item["FECHAFIN"].ToString()) : null;
                    string sCodDependencia = item["CODDEPENDENCIA"].ToString();
                    string sCodCargoEmpresa = item["CODCARGOEMPRESA"].ToString();
                    // The sequence is calculated for each row just before its insert, so every
                    // call comes after the previous new row has been inserted.
                    decimal nuevaSecuencia = _asignacionbd.CalculaSecuencia(NumVinculacion);

                    _asignacionbd.InsertarAsignacionDependencias(
                        NumVinculacion,
                        nuevaSecuencia,
                        dFechaInicial.HasValue ? (object)dFechaInicial.Value : DBNull.Value,
                        dFechaFinal.HasValue ? (object)dFechaFinal.Value : DBNull.Value,
                        sCodDependencia,
                        sCodCargoEmpresa
                    );
                }

                // Actualizar registros con SECUENCIA > 0
                var actualizar = tAsignacion.AsEnumerable().Where(r => r.Field<decimal>("SECUENCIA") > 0);
                // This is the same empty-clone guard used for new rows.
                DataTable tActualizar = actualizar.Any() ? actualizar.CopyToDataTable() : tAsignacion.Clone();

                foreach (DataRow item in tActualizar.Rows)
                {
                    // Every row with a positive sequence is updated, whether or not any of its
                    // values changed.
                    decimal secuencia = decimal.Parse(item["SECUENCIA"].ToString());
                    DateTime? dFechaInicial = !string.IsNullOrWhiteSpace(item["FECHAINI"].ToString()) ? (DateTime?)DateTime.Parse(item["FECHAINI"].ToString()) : null;
                    DateTime? dFechaFinal = !string.IsNullOrWhiteSpace(item["FECHAFIN"].ToString()) ? (DateTime?)DateTime.Parse(item["FECHAFIN"].ToString()) : null;
                    string sCodDependencia = item["CODDEPENDENCIA"].ToString();
                    string sCodCargoEmpresa = item["CODCARGOEMPRESA"].ToString();

                    _asignacionbd.ActualizarAsignacionDependencias(
                        NumVinculacion,
                        secuencia,
                        dFechaInicial.HasValue ? (object)dFechaInicial.Value : DBNull.Value,
                        dFechaFinal.HasValue ? (object)dFechaFinal.Value : DBNull.Value,
                        sCodDependencia,
                        sCodCargoEmpresa
                    );
                }

                // Vuelve a cargar datos en pantalla desde BD
                CargarDatosAsignacionDependencias(NumVinculacion);
            }
        }

        /// <summary>
        /// Reads every assignment row for NumVinculacion, keeps the table in ViewState under
        /// "TablaAsignacionDependencias" and binds it to gvDatos. AsignacionDependenciasFunciones
        /// calls this last, so after a save the grid and the stored table hold database sequences
        /// instead of the temporary 0.
        /// </summary>
        protected void CargarDatosAsignacionDependencias(decimal NumVinculacion)
        {
            using (AsignacionDependenciasBD _asignacionbd = new AsignacionDependenciasBD(Motor))
            {
                // Carga todos los registros desde la BD
                _asignacionbd.SeleccionarAsignacionDependencias(NumVinculacion);
                DataTable tabla = _asignacionbd.DatosAsignacionDependencias;

                // Guarda la tabla en el ViewState para persistir los cambios
                this.ViewState["TablaAsignacionDependencias"] = tabla;
                gvDatos.DataSource = tabla;
                gvDatos.DataBind();
            }
        }

        /// <summary>
        /// Creates a new detail record for the vinculación selected in ddlNumVinculacion, with exit
        /// dates set to the day after txtFechaFinal and txtFechaFinalLiq. It resolves the reference
        /// employee's previous vinculación, turns empty optional fields into DBNull, calls
        /// GestionarOcurrencia, inserts through Insertar and then runs a confirmation. Parsing
        /// throws on non-numeric selections or texts, and nothing here catches it.
        /// </summary>
        public void ContinuidadEncargo()
        {
            object objCodEncargo;
            object objBasicoenc = DBNull.Value;
            object objCodVinculacionAnt = DBNull.Value;
            object objNumVinculacionAnt;
            object objVinculacionDetAnt;
            decimal aux2 = 0;
            decimal TipoContrato = new decimal();
            bool aux_ConfirmarEncargo = false;

            object objCodOcurrencia = DBNull.Value;

            using (VinculacionDetBD _vinculacionDetBD = new VinculacionDetBD(Motor))
            {
                if (txtCodEncargo.Text != "") objCodEncargo = txtCodEncargo.Text; else objCodEncargo = DBNull.Value;
                // A basic amount that is not a number is treated the same as an empty one and
                // becomes DBNull.
                if (txtBasicoEncargo.Text != "" && Validar.EsNumero(txtBasicoEncargo.Text)) objBasicoenc = decimal.Parse(txtBasicoEncargo.Text); else objBasicoenc = DBNull.Value;

                // The previous vinculación is resolved only when the reference panel is visible
                // and a reference employee code is given. Otherwise all three reference values are
                // DBNull.
                if (pnlReferencia.Visible && txtRefCodEmpleado.Text != "")
                {
                    objCodVinculacionAnt = decimal.Parse(txtRefCodEmpleado.Text);
                    // When the typed employee code matches hdRefCodEmpleado, ignoring letter case,
                    // the vinculación and detail ids kept in the hidden fields are reused without
                    // a database lookup.
                    if (hdRefCodEmpleado.Value.Equals(txtRefCodEmpleado.Text, StringComparison.OrdinalIgnoreCase))
                    {
                        objNumVinculacionAnt = hdRefNumVinculacion.Value;
                        objVinculacionDetAnt = hdRefVinculaciondet.Value;
                    }
                    else
                    {
                        // Four date-based lookups by employee and txtFechaInicial fetch the active
                        // and inactive vinculación and detail ids.
                        var iNumVinculacion = _vinculacionDetBD.VinculacionFecha(decimal.Parse(this.txtRefCodEmpleado.Text), this.txtFechaInicial.Text);
                        var iVinculacionDet = _vinculacionDetBD.VinculacionDetFecha(decimal.Parse(this.txtRefCodEmpleado.Text), this.txtFechaInicial.Text);
                        var iNumVinculacionIna = _vinculacionDetBD.VinculacionFechaInactiva(decimal.Parse(this.txtRefCodEmpleado.Text), this.txtFechaInicial.Text);
                        var iVinculacionDetInact = _vinculacionDetBD.VinculacionDetFechaInactivo(decimal.Parse(this.txtRefCodEmpleado.Text), this.txtFechaInicial.Text);


                        // Defaults come from VinculacionActual and VinculacionDetActual. Each is
                        // replaced by the matching active id when that id is non-zero.
                        objNumVinculacionAnt = _vinculacionDetBD.VinculacionActual(decimal.Parse(this.txtRefCodEmpleado.Text), this.txtFechaInicial.Text);
                        objVinculacionDetAnt = _vinculacionDetBD.VinculacionDetActual(decimal.Parse(this.txtRefCodEmpleado.Text), this.txtFechaInicial.Text);
                        if (iNumVinculacion != 0) objNumVinculacionAnt = iNumVinculacion;

                        if (iVinculacionDet != 0) objVinculacionDetAnt = iVinculacionDet;

                        // Because && binds tighter than ||, this reads as
                        // iNumVinculacion.Equals(0) || (iVinculacionDet.Equals(0) &&
                        // chkHistorico.Checked). A zero inactive id leaves the value chosen above.
                        if (iNumVinculacion.Equals(0 )|| iVinculacionDet.Equals(0) && chkHistorico.Checked)
                        {

                            // busco por estados inactivos si existiera
                            if (iNumVinculacionIna != 0) objNumVinculacionAnt = iNumVinculacionIna;

                            if (iVinculacionDetInact != 0) objVinculacionDetAnt = iVinculacionDetInact;

                        }

                    }

                }
                else
                    objCodVinculacionAnt = objNumVinculacionAnt = objVinculacionDetAnt = DBNull.Value;

                // This local hides the field of the same name. When ObtieneVinculacionReal returns
                // 0 for the selected vinculación, the field dVinculacionDet is used instead.
                decimal dNumVinculacion = _vinculacionDetBD.ObtieneVinculacionReal(decimal.Parse(ddlNumVinculacion.SelectedItem.Value));
                if (dNumVinculacion == 0)
                    dNumVinculacion = this.dVinculacionDet;

                object objCodAreaEducativa = DBNull.Value;
                object objCodAreaEducativaTec = DBNull.Value;

                object objCodNivelEducacion = DBNull.Value;
                object objCodNivelDicta = DBNull.Value;
                object objFechaActoAdministrativo;
                object objCodActoAdministrativo;
                object objNumeroActoAdministrativo;
                object objGradoEncargo;
                object objOtraAreaEducativaTecnica;
                // The four education codes are parsed only when pnlEsquemaPago is visible, and
                // stay DBNull otherwise.
                if (pnlEsquemaPago.Visible)
                {
                    objCodAreaEducativa = decimal.Parse(ddlCodAreaEducativa.SelectedItem.Value);
                    objCodAreaEducativaTec = decimal.Parse(this.ddlCodAreaEducativaTecnica.SelectedItem.Value);

                    objCodNivelEducacion = decimal.Parse(this.ddlCodNivelEducacion.SelectedItem.Value);
                    objCodNivelDicta = decimal.Parse(this.ddlCodNivelDicta.SelectedItem.Value);
                }

                object objObs;
                if (txtObs.Text != "") objObs = txtObs.Text; else objObs = DBNull.Value;

                if (ddlCodActoAdministrativo.SelectedItem.Value != "") objCodActoAdministrativo = decimal.Parse(ddlCodActoAdministrativo.SelectedItem.Value);
                else objCodActoAdministrativo = DBNull.Value;

                // An empty or invalid act date becomes DBNull rather than an error. A valid one is
                // passed as a short date string formatted in the current culture.
                if (txtFechaActoAdministrativo.Text != "" && Validar.EsFecha(txtFechaActoAdministrativo.Text))
                    objFechaActoAdministrativo = Fecha.ParseFecha(txtFechaActoAdministrativo.Text).ToShortDateString();
                else objFechaActoAdministrativo = DBNull.Value;

                if (txtNumeroActoAdministrativo.Text != "") objNumeroActoAdministrativo = txtNumeroActoAdministrativo.Text; else objNumeroActoAdministrativo = DBNull.Value;
                // The grado becomes DBNull when the selected text is ITEM_NINGUNO; otherwise its
                // value is passed as a string.
                if (ddlGradoEncargo.SelectedItem.Text != ITEM_NINGUNO) objGradoEncargo = ddlGradoEncargo.SelectedItem.Value.ToString(); else objGradoEncargo = DBNull.Value;
                if (txtOtraAreaEducativaTecnica.Text != "") objOtraAreaEducativaTecnica = txtOtraAreaEducativaTecnica.Text; else objOtraAreaEducativaTecnica = DBNull.Value;




                // The new detail id is calculated once from the selected vinculación and passed to
                // GestionarOcurrencia, to Insertar and to the confirmation call.
                decimal obj_CodVinculacionDet = _vinculacionDetBD.CalculaVinculacionDet(decimal.Parse(ddlNumVinculacion.SelectedItem.Value));
                // TipoContrato is fixed at 4 for every record created here.
                TipoContrato = 4;
                // Configuration keys 6914 and 6915 (default "0") are read into montopago and
                // montodescuento. Convert.ToDecimal throws if the stored text is not a number.
                // Each amount goes to both GestionarOcurrencia and Insertar.
                decimal montopago = Convert.ToDecimal(Motor.LeerConfiguracion(6914, "0"));
                decimal montodescuento = Convert.ToDecimal(Motor.LeerConfiguracion(6915, "0"));
                // objCodOcurrencia is still DBNull and is passed by value, without ref, so this
                // method gets nothing back through it.
                this.GestionarOcurrencia(this.txtCodOcurrencia.Text
                                            , this.txtCodOcurrenciaRef.Text
                                            , Convert.ToDecimal(this.ddlNumVinculacion.SelectedValue)
                                            , obj_CodVinculacionDet
                                            , montodescuento
                                            , Convert.ToDecimal(ddlCodNivelContratacion.SelectedValue)
                                            , montopago
                                            , Fecha.ParseFecha(txtFechaFinal.Text).AddDays(1)
                                            , objCodOcurrencia
                                            , _vinculacionDetBD
                                            );

                // Insertar takes its arguments by position, so their order must follow its
                // parameter list; the inline notes name some of the columns. The record carries
                // DateTime.Now and Motor.Certificado.Usuario, and an empty txtCodPosicion is sent
                // as 0.
                _vinculacionDetBD.Insertar(
                    decimal.Parse(txtCodEmpleado.Text),
                    obj_CodVinculacionDet,
                    decimal.Parse(this.ddlNumVinculacion.SelectedItem.Value),
                    Fecha.ParseFecha(this.txtFechaFinalLiq.Text).AddDays(1),//FECHASALIDALIQ
                    DBNull.Value,//FECHAREAL
                    DBNull.Value,//FECHAREALIQ
                    Fecha.ParseFecha(this.txtFechaFinal.Text).AddDays(1),//FECHASALIDA
                    DBNull.Value,//OBSERVACIONRETIRO
                    decimal.Parse(this.ddlCodEsquema.SelectedItem.Value),
                    txtCodCargoEmpresa.Text,
                    decimal.Parse(this.ddlCodNivelContratacion.SelectedItem.Value),
                    decimal.Parse(this.ddlCodFrecuencia.SelectedItem.Value),
                    decimal.Parse(this.ddlCodDedicacionLaboral.SelectedItem.Value),
                    txtCodCentroCosto.Text,
                    decimal.Parse(txtBasico.Text),
                    decimal.Parse(this.ddlCodTurno.SelectedItem.Value),
                    montodescuento,
                    DBNull.Value,
                    DBNull.Value,
                    decimal.Parse(this.ddlCodGrupoRiesgo.SelectedItem.Value),
                    decimal.Parse(this.ddlCodSucursal.SelectedItem.Value),
                    txtCodDependencia.Text,
                    chkManejaPuntos.Checked ? "S" : "N", // MANEJAPUNTOS
                    montopago,
                    decimal.Parse(ddlCodArea.SelectedItem.Value),
                    decimal.Parse(txtCodCiudadUbicacionLaboral.Text),
                    TipoContrato,
                    objNumVinculacionAnt,
                    dNumVinculacion,
                    objVinculacionDetAnt,
                    objCodAreaEducativa,
                    objCodAreaEducativaTec,
                    objCodNivelEducacion,
                    objCodNivelDicta,
                    decimal.Parse(ddlCodVinculacionTipo.SelectedItem.Value),
                    objObs,
                    objCodActoAdministrativo,
                    objFechaActoAdministrativo,
                    objNumeroActoAdministrativo,
                    DateTime.Now,
                    Motor.Certificado.Usuario,
                    decimal.Parse(txtHorasTrab.Text),
                    decimal.Parse(sOrigen), //codorigennombramiento
                    oDetOrigen, //codorigendetnombramiento
                    oDetOrigen2,//codorigendetnombramiento2
                    ddlGrado.SelectedItem.Value,
                    DBNull.Value,
                    objOtraAreaEducativaTecnica,
                    DBNull.Value,
                    DBNull.Value,
                    this.txtCodOcurrencia.Text
                    , string.Empty
                    , this.txtCodPosicion.Text.ToString().Trim() != "" ?  decimal.Parse(this.txtCodPosicion.Text ): 0
                    );

                // When sOrigen is "6", only EjecutarHistoricos runs on the new detail. Otherwise
                // Ejecutar runs unless chkNoConfirmado is checked, and only in that case can the
                // ocurrencia retiro step follow.
                if (sOrigen == "6")
                {
                    using (Confirmar _confirmar = new Confirmar(Motor))
                    {
                        _confirmar.EjecutarHistoricos(decimal.Parse(this.ddlNumVinculacion.SelectedItem.Value), obj_CodVinculacionDet);
                    }
                }
                else if (!chkNoConfirmado.Checked)
                {
                    aux_ConfirmarEncargo = true;

                    using (Confirmar _confirmar = new Confirmar(Motor))
                    {
                        _confirmar.Ejecutar(decimal.Parse(this.ddlNumVinculacion.SelectedItem.Value), obj_CodVinculacionDet);
                    }




                    if (chkAplicaOcurrencia.Checked)
                    {
                        // A returned value equal to new DateTime(1900, 01, 01) skips the retiro
                        // step; any other date is passed to it.
                        DateTime datefechaOcurrenciaControl = _vinculacionDetBD.ObtenerFechaRetiroLiqConfirmado(decimal.Parse(this.ddlNumVinculacion.SelectedItem.Value));
                        if (datefechaOcurrenciaControl != new DateTime(1900, 01, 01))
                        {
                            if (aux2 == 0)
                            {
                                decimal Ocurrencia = 0;
                                // txtCodOcurrencia takes precedence over txtCodOcurrenciaRef. For
                                // example, codes 12 and 7 give 12, and empty and 7 give 7. With
                                // both empty, Ocurrencia stays 0 and nothing is registered.
                                if (txtCodOcurrencia.Text.ToString() != "")
                                    Ocurrencia = decimal.Parse(txtCodOcurrencia.Text);
                                else if (txtCodOcurrenciaRef.Text.ToString() != "")
                                    Ocurrencia = decimal.Parse(txtCodOcurrenciaRef.Text);

                                if (Ocurrencia != 0)
                                {
                                    // GestionarOcurrenciaRetiro receives the selected vinculación,
                                    // the confirmed date read above and the chosen ocurrencia
                                    // code.
                                    using (EO.Proceso.OcurrenciaHistoriaPrc _OcurrenciaHistoria = new EO.Proceso.OcurrenciaHistoriaPrc(Motor))
                                    {
                                        _OcurrenciaHistoria.GestionarOcurrenciaRetiro(decimal.Parse(this.ddlNumVinculacion.SelectedItem.Value),
                                                                                datefechaOcurrenciaControl,
                                                                                Ocurrencia);

                                    }
                                }
                            }
                        }
                    }

                }
            }

        }

    }
}
