/*
 * Holds the position-assignment ("encargo") parts of the VinculacionDetUC control: checking a
 * referenced employee record, clearing and validating the assignment and company-position code
 * fields, and loading one stored detail record into the form. The two TextChanged handlers share
 * one flow: they look up the code's description against the selected pay scheme, then check the
 * start date, existence and active status in that order, and write only the first error into
 * lblMensajes. CargarDatos reads one detail row through VinculacionDetBD and fills dropdowns, text
 * boxes, panels and hidden fields, calling the control's other loaders so dependent lists are
 * filled before values are selected. Several steps are switched by numeric entries read through
 * Motor.LeerConfiguracion, and the encargo code paths compare against the shared txtFechaInicial
 * text.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EVROLIN.HG.Web;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.GE.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.PP.Web
{
    public partial class VinculacionDetUC : IUserControl
    {
        /// <summary>
        /// Throws an ApplicationException when the referenced record (dVinculacion /
        /// dVinculacionDetRef) cannot be used as the vacancy for this one, and returns normally
        /// otherwise. It gathers several facts from VinculacionDetBD first, then applies the rules:
        /// a bit check on the situation type, an optional block switched by configuration 9090, and
        /// a final check on encargoreface.
        /// </summary>
        private void ValidarReferenciaEncargo(decimal dVinculacion, decimal dVinculacionDetRef, decimal dVinculacionEmpleado)
        {
            // Id of another record already referencing this one; any value above zero at the end
            // makes the method throw.
            decimal encargoreface = 0;
            bool reg_actual = true;
            int iTipoSituacionLaboral;
            int iSituacionLaboralRef = 0;
            string cargoReferencia = string.Empty;
            string esEncargo = string.Empty;
            bool EsPrincipal = false;
            // A default DateTime (DateTime.MinValue) in these two dates means "no date";
            // FechaFinalRef keeps that value when the stored end date is DBNull.
            DateTime fechaInicialRef = new DateTime();
            DateTime FechaFinalRef = new DateTime();

            using (VinculacionDetBD oEncarRefDetBD = new VinculacionDetBD(Motor))
            using (ClasesGeneralesBD oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                // A zero detail id means there is no current record to check, so the method stops
                // here before any lookup.
                if (dVinculacionDetRef == 0 || (dVinculacionDetRef == 0)) { throw new ApplicationException("El empleado referenciado no tiene un registro actual en planta"); }
                // Situation type of the referenced vinculacion on the form's start date, used as a
                // bit set in the check further down.
                iTipoSituacionLaboral = oEncarRefDetBD.TipoSituacionLaboral(oEncarRefDetBD.CodSituacionLaboral(dVinculacion, txtFechaInicial.Text));
                // The stored start date goes through ToString and DateTime.Parse, so it must be
                // present; a DBNull value gives an empty string and Parse throws.
                fechaInicialRef = DateTime.Parse(oEncarRefDetBD.ObtenerFechaIni(dVinculacion, dVinculacionDetRef).ToString());
                // End date is read only when it is not DBNull; otherwise the DateTime default
                // stands in for an open-ended record.
                FechaFinalRef = oEncarRefDetBD.ObtenerFechaFin(dVinculacion, dVinculacionDetRef) != DBNull.Value ? DateTime.Parse(oEncarRefDetBD.ObtenerFechaFin(dVinculacion, dVinculacionDetRef).ToString()) : new DateTime();

                iSituacionLaboralRef = oEncarRefDetBD.TipoSituacionLaboral(decimal.Parse(ddlCodSituacionLaboral.SelectedItem.Value));
                // reg_actual picks which branch of the configuration-9090 block runs below.
                reg_actual = oEncarRefDetBD.ExisteAusenciaVinculacion(dVinculacion, txtFechaInicial.Text);

                // esEncargoRef is compared with the string "0" below; "0" means no other record
                // holds the reference, and any other value is parsed as that record's id.
                esEncargoRef = oEncarRefDetBD.EncargoReferenciaVinculacion(dVinculacion, dVinculacionDetRef, dVinculacionEmpleado, txtFechaInicial.Text, false);
                esEncargo = oEncarRefDetBD.EsEncargoVinculacion(dVinculacion, dVinculacionDetRef, txtFechaInicial.Text);
                EsPrincipal = oEncarRefDetBD.EsEncargoVinculacionPrincipal(dVinculacion, dVinculacionDetRef);
                cargoReferencia = oEncarRefDetBD.cargoReferenciaVinculacion(dVinculacion, dVinculacionDetRef, dVinculacionEmpleado, txtFechaInicial.Text);

                // Starting value for encargoreface; the 9090 block may reset or overwrite it
                // before the final check.
                encargoreface = oEncarRefDetBD.VinculacionDetReferenciado(dVinculacion, dVinculacionDetRef, dVinculacionEmpleado, txtFechaInicial.Text);

                // Bit 8 of the situation type must be set. For example, a type of 12 gives 12 & 8
                // = 8 and passes, while 4 gives 0 and throws.
                if (!((iTipoSituacionLaboral & 8) == 8)) { throw new ApplicationException("El empleado referenciado: " + dVinculacion + " no esta liberando vacante en esta fecha."); }

                // The whole date and reference block runs only when configuration 9090 reads "S",
                // which is also its default. With any other value, only the encargoreface read
                // above decides the last check.
                if (Motor.LeerConfiguracion(9090, "S").Equals("S"))
                {
                    if (!reg_actual)
                    {
                        // With a reference position and esEncargoRef "0", it throws if the
                        // reference record starts after the new start date. It also throws if the
                        // record started earlier and has no end date. Example: a reference
                        // starting ten days before the form date with an open end throws.
                        if (cargoReferencia != "" && esEncargoRef == "0")
                            if (fechaInicialRef > DateTime.Parse(txtFechaInicial.Text) || (fechaInicialRef < DateTime.Parse(txtFechaInicial.Text) && FechaFinalRef == new DateTime()))
                                throw new ApplicationException("El empleado referenciado: " + dVinculacion + " no esta liberando vacante en esta fecha.");
                            else if (fechaInicialRef > DateTime.Parse(txtFechaInicial.Text) && FechaFinalRef != new DateTime() && DateTime.Parse(txtFechaInicial.Text) > FechaFinalRef)
                                throw new ApplicationException("El empleado referenciado: " + dVinculacion + " no esta liberando vacante en esta fecha.");
                    }
                    else
                    {
                        // For a principal record a non-"0" esEncargoRef means it is already taken;
                        // for the rest, the encargoreface read from the database decides.
                        if (EsPrincipal)
                        {
                            if (!esEncargoRef.Equals("0"))
                                throw new ApplicationException("La vinculacion de la referencia:" + dVinculacion + " ya esta siendo referenciado por otra vinculacion:" + esEncargoRef);
                        }
                        else if (encargoreface != 0)
                            throw new ApplicationException("La vinculacion de la referencia:" + dVinculacion + " ya esta siendo referenciado por otra vinculacion:" + encargoreface);

                        // Clears encargoreface when only one of cargoReferencia or esEncargoRef
                        // carries a value, so the earlier database read does not reach the final
                        // check.
                        if ((cargoReferencia != "" && esEncargoRef == "0") || (cargoReferencia == "" && esEncargoRef != "0")) encargoreface = 0;

                        if (EsPrincipal)
                        {
                            // Takes the id from esEncargoRef for principal records and from
                            // cargoReferencia for the rest; a non-numeric string here makes
                            // decimal.Parse throw a FormatException.
                            if (esEncargoRef != "0") encargoreface = decimal.Parse(esEncargoRef.ToString());
                        }
                        else
                            if (cargoReferencia != "") encargoreface = decimal.Parse(cargoReferencia.ToString());
                    }
                }


                // Final guard: any referencing id still above zero means another vinculacion holds
                // this reference.
                if (encargoreface > 0)
                    throw new ApplicationException("La vinculacion de la referencia:" + dVinculacion + " ya esta siendo referenciado por otra vinculacion:" + encargoreface);

            }
        }
        /// <summary>
        /// Resets every encargo field. Setting SelectedIndex to -1 clears the grade selection
        /// instead of picking the first item.
        /// </summary>
        public void LimpiarDatosEncargo()
        {
            txtCodDependenciaEncargo.Text = string.Empty;
            txtDependenciaEncargo.Text = string.Empty;
            txtCodCentroCostoEncargo.Text = string.Empty;
            txtCentroCostoEncargo.Text = string.Empty;
            txtCodEncargo.Text = string.Empty;
            txtEncargo.Text = string.Empty;
            ddlGradoEncargo.SelectedIndex = -1;
            txtBasicoEncargo.Text = string.Empty;
        }

        /// <summary>
        /// Runs when the company position code changes. It resets the dependent fields, may prefill
        /// the basic salary and start dates from the request, looks up the position description for
        /// the selected pay scheme, and reports the first validation error.
        /// </summary>
        private void txtCodCargoEmpresa_TextChanged(object sender, EventArgs e)
        {
            string cargoEmpresa = string.Empty;
            // The occurrence fields are kept only when all of these hold: the occurrence box is
            // checked, auto-fill is on in mode "I", and sTipoInsercion parses to zero. Otherwise
            // they are cleared. Because of short-circuiting, sTipoInsercion is parsed only when
            // the earlier tests pass.
            if (!chkAplicaOcurrencia.Checked ||
                (!(isAutoFillOcurrence && sModo.Equals("I")) ||
                !(decimal.Parse(sTipoInsercion).Equals(Decimal.Zero))))
            {
                txtCodOcurrencia.Text = string.Empty;
                txtOcurrencia.Text = string.Empty;
            }
            // Basic salary is prefilled from the "Basico" request parameter only when
            // configuration 6538 is "S", the insertion type is zero and the parameter is not
            // blank; in every other case it is emptied.
            txtBasico.Text = (Motor.LeerConfiguracion(6538, "N").Equals("S") && decimal.Parse(sTipoInsercion).Equals(Decimal.Zero) &&
                              !string.IsNullOrWhiteSpace(Request.Params["Basico"])) ?
                              Request.Params["Basico"].ToString() : string.Empty;
            // Under the same kind of test with configuration 6544 and "FechaIni", the start date
            // comes from the request; otherwise the field keeps its current text.
            txtFechaInicial.Text = (Motor.LeerConfiguracion(6544, "N").Equals("S") && decimal.Parse(sTipoInsercion).Equals(Decimal.Zero) &&
                                    !string.IsNullOrWhiteSpace(Request.Params["FechaIni"])) ?
                                    Request.Params["FechaIni"].ToString() : (txtFechaInicial.Text.Equals("") ? string.Empty : txtFechaInicial.Text);
            // The liquidation start date follows the same rule and the same request value as the
            // start date above.
            txtFechaInicialLiq.Text = (Motor.LeerConfiguracion(6544, "N").Equals("S") && decimal.Parse(sTipoInsercion).Equals(Decimal.Zero) &&
                                       !string.IsNullOrWhiteSpace(Request.Params["FechaIni"])) ?
                                       Request.Params["FechaIni"].ToString() : (txtFechaInicialLiq.Text.Equals("") ? string.Empty : txtFechaInicialLiq.Text);
            txtCargoEmpresa.Text = string.Empty;
            // Same condition as the occurrence clearing above, so the occurrence buttons are
            // reloaded exactly when those fields were cleared.
            if (!chkAplicaOcurrencia.Checked ||
                (!(isAutoFillOcurrence && sModo.Equals("I")) ||
                !(decimal.Parse(sTipoInsercion).Equals(Decimal.Zero))))
            {
                CargarBotonesOcurrencia();
            }
            using (ClasesGeneralesBD oClases = new ClasesGeneralesBD(Motor))
            {
                if (txtCodCargoEmpresa.Text != "")
                {
                    // An empty result means the code has no position under the selected pay
                    // scheme; that empty value drives the mismatch message below. SelectedValue
                    // must be numeric for Convert.ToDecimal.
                    cargoEmpresa = oClases.ValidaCargoEmpresa(txtCodCargoEmpresa.Text, Convert.ToDecimal(ddlCodEsquema.SelectedValue));
                    txtCargoEmpresa.Text = cargoEmpresa;
                }
                else
                    txtCargoEmpresa.Text = string.Empty;
            }
            lblMensajes.Text = string.Empty;
            string msgError = string.Empty;
            // Errors are checked in order: start date, empty code, scheme mismatch, then inactive
            // position. Each later check runs only while msgError is still empty, so only the
            // first error is shown.
            if (txtFechaInicial.Text == "")
                msgError = "Por favor ingrese Fecha Inicial";
            if (txtCodCargoEmpresa.Text.Equals(string.Empty) && msgError.Equals(string.Empty))
            {
                msgError = "El Código del Cargo no es válido";
                // Returning the grade list to its first item, when it has any, and clearing the
                // salary avoids leaving a grade and salary from the previous position.
                if (ddlGrado.Items.Count > 0) ddlGrado.SelectedIndex = 0;
                txtBasico.Text = string.Empty;
            }
            if (msgError.Equals(string.Empty) && !string.IsNullOrEmpty(txtCodCargoEmpresa.Text))
            {
                if (cargoEmpresa == "")
                {
                    msgError = "El cargo seleccionado no corresponde al esquema de pago diligenciado. Por favor valide la información ingresada.";
                    if (ddlGrado.Items.Count > 0) ddlGrado.SelectedIndex = 0;
                    txtBasico.Text = string.Empty;

                    // With configuration 6226 set to "S", the grade list is rebuilt with no
                    // selected grade after a scheme mismatch.
                    if (Motor.LeerConfiguracion(6226, "N") == "S")
                        validarListadoGrados(string.Empty, string.Empty, false);

                }
                else
                {
                    txtCargoEmpresa.Text = cargoEmpresa;
                    using (ClasesGeneralesBD oClases2 = new ClasesGeneralesBD(Motor))
                    {
                        // Inactive positions are rejected unless the record is marked historical
                        // through chkHistorico.
                        if (!oClases2.ValidarCargoEmpresaActivo(txtCodCargoEmpresa.Text) && !chkHistorico.Checked)
                        {
                            msgError = "El Cargo ingresado se encuentra inactivo.";
                        }
                        else
                        {
                            txtBasico.Text = string.Empty;
                            // Rebuilds the grade list for the new position and keeps the currently
                            // selected grade text when there is one.
                            validarListadoGrados(ddlGrado.Items.Count > 0 ? ddlGrado.SelectedItem.Text : string.Empty, string.Empty, false);
                            // The request prefills are applied again here because the salary was
                            // just cleared before the grade list was rebuilt.
                            if (Motor.LeerConfiguracion(6538, "N").Equals("S") && decimal.Parse(sTipoInsercion).Equals(Decimal.Zero) &&
                                !string.IsNullOrWhiteSpace(Request.Params["Basico"]))
                                txtBasico.Text = Request.Params["Basico"].ToString();
                            if (Motor.LeerConfiguracion(6544, "N").Equals("S") && decimal.Parse(sTipoInsercion).Equals(Decimal.Zero) &&
                                !string.IsNullOrWhiteSpace(Request.Params["FechaIni"]))
                                txtFechaInicial.Text = Request.Params["FechaIni"].ToString();
                            if (Motor.LeerConfiguracion(6544, "N").Equals("S") && decimal.Parse(sTipoInsercion).Equals(Decimal.Zero) &&
                                !string.IsNullOrWhiteSpace(Request.Params["FechaIni"]))
                                txtFechaInicialLiq.Text = Request.Params["FechaIni"].ToString();
                        }
                    }
                }
            }
            // Also clears any earlier message when no error was found, since msgError starts
            // empty.
            lblMensajes.Text = msgError;
        }
        /// <summary>
        /// Runs when the encargo position code changes. It clears the encargo occurrence and
        /// salary, looks up the description under the selected pay scheme, and then applies the
        /// same error order as the company position handler: start date, existence, active status.
        /// </summary>
        private void txtCodEncargo_TextChanged(object sender, EventArgs e)
        {
            string cargoEmpresa = string.Empty;
            txtCodOcurrenciaRef.Text = string.Empty;
            txtOcurrenciaRef.Text = string.Empty;
            txtBasicoEncargo.Text = string.Empty;

            // Same three-part condition as in the company position handler: occurrence buttons are
            // reloaded unless occurrence auto-fill applies in insert mode with insertion type
            // zero.
            if (!chkAplicaOcurrencia.Checked ||
                (!(isAutoFillOcurrence && sModo.Equals("I")) ||
                !(decimal.Parse(sTipoInsercion).Equals(Decimal.Zero))))
            {
                CargarBotonesOcurrencia();
            }

            using (ClasesGeneralesBD oClases = new ClasesGeneralesBD(Motor))
            {
                // The lookup is skipped for an empty code, which leaves cargoEmpresa empty.
                if (!(txtCodEncargo.Text).Equals(string.Empty))
                    cargoEmpresa = oClases.ValidaCargoEmpresa(txtCodEncargo.Text, Convert.ToDecimal(ddlCodEsquema.SelectedValue));
            }
            lblMensajes.Text = string.Empty;
            txtEncargo.Text = string.Empty;
            string msgError = string.Empty;

            if ((txtFechaInicial.Text).Equals(string.Empty))
                msgError = "Por favor ingrese Fecha Inicial";

            if (!(txtCodEncargo.Text).Equals(string.Empty) && msgError.Equals(string.Empty))
            {
                // An empty description with a non-empty code means the encargo position does not
                // exist under the selected pay scheme.
                if (cargoEmpresa.Equals(string.Empty))
                {
                    msgError = "El Encargo no existe";
                    ddlGradoEncargo.SelectedIndex = -1;
                    txtBasicoEncargo.Text = string.Empty;

                    // Under configuration 6226, both grade lists are rebuilt with no selected
                    // grade.
                    if (Motor.LeerConfiguracion(6226, "N") == "S")
                        validarListadoGrados(string.Empty, string.Empty, false);
                }
                else
                {
                    txtEncargo.Text = cargoEmpresa;
                    using (ClasesGeneralesBD oClases2 = new ClasesGeneralesBD(Motor))
                    {
                        if (!oClases2.ValidarCargoEmpresaActivo(txtCodEncargo.Text) && !chkHistorico.Checked)
                        {
                            msgError = "El Cargo Encargo ingresado se encuentra inactivo";
                        }
                        else
                        {
                            txtBasicoEncargo.Text = string.Empty;
                            // Passes the current base grade and encargo grade texts, each empty
                            // when its list has no items, so the grade lists are rebuilt for the
                            // new encargo without dropping either selection.
                            validarListadoGrados(ddlGrado.Items.Count > 0 ? ddlGrado.SelectedItem.Text : string.Empty,
                                ddlGradoEncargo.Items.Count > 0 ? ddlGradoEncargo.SelectedItem.Text : string.Empty, false);
                        }
                    }
                }
            }
            else
                txtBasicoEncargo.Text = string.Empty;

            lblMensajes.Text = msgError;
        }
        /// <summary>
        /// Loads one stored detail record, identified by NumVinculacion and VinculacionDet, into
        /// the form. Nothing is filled unless the query returns exactly one row. Any exception is
        /// caught at the end and its message shown in lblMensajes, so a failure can leave the form
        /// partly filled.
        /// </summary>
        public void CargarDatos(decimal NumVinculacion, decimal VinculacionDet)
        {
            try
            {
                using (ClasesGeneralesBD oClases = new ClasesGeneralesBD(Motor))
                {
                    using (VinculacionDetBD oVinculacionDetBD = new VinculacionDetBD(Motor))
                    {
                        oVinculacionDetBD.Seleccionar(NumVinculacion, VinculacionDet);
                        // The query result is read from DataSource and cast to the typed table.
                        VinculacionDetDs.VinculacionDet_TPPDataTable otbVinculacionDet = (VinculacionDetDs.VinculacionDet_TPPDataTable)oVinculacionDetBD.DataSource;
                        if (otbVinculacionDet.Rows.Count == 1)
                        {
                            VinculacionDetDs.VinculacionDet_TPPRow orwVinculacionDet = (VinculacionDetDs.VinculacionDet_TPPRow)otbVinculacionDet.Rows[0];
                            // Dropdowns are set through IndexOf(FindByValue(...)); a value missing
                            // from the list gives index -1, which clears the selection.
                            ddlNumVinculacion.SelectedIndex = ddlNumVinculacion.Items.IndexOf(ddlNumVinculacion.Items.FindByValue(orwVinculacionDet.NumVinculacion.ToString()));
                            if (!orwVinculacionDet.IsFechaFinNull()) txtFechaFinal.Text = orwVinculacionDet.FechaFin.ToShortDateString();
                            if (!orwVinculacionDet.IsFechaIniNull()) txtFechaInicial.Text = orwVinculacionDet.FechaIni.ToShortDateString();
                            // The liquidation start date is passed through Fecha.ParseFecha before
                            // being shown.
                            if (!orwVinculacionDet.IsFechaIniLiqNull()) txtFechaInicialLiq.Text = Fecha.ParseFecha(orwVinculacionDet.FechaIniLiq.ToShortDateString()).ToShortDateString();
                            if (!orwVinculacionDet.IsFechaFinLiqNull()) txtFechaFinalLiq.Text = orwVinculacionDet.FechaFinLiq.ToShortDateString();
                            if (!orwVinculacionDet.IsFechaLiqRetroActivoNull()) txtFechaLiqRetroActivo.Text = orwVinculacionDet.FechaLiqRetroActivo.ToShortDateString();

                            // Runs after the retroactive liquidation date is filled, so it sees
                            // the loaded value.
                            txtFechaLiqRetroActivoActivar();

                            // The position code is shown only under configuration 6500 with a
                            // stored position. Its description is looked up only when the code is
                            // numeric, because decimal.Parse would throw otherwise.
                            if (Motor.LeerConfiguracion(6500, "N") == "S" && !orwVinculacionDet.IsCodPosicionNull())
                            {
                                txtCodPosicion.Text = orwVinculacionDet.CodPosicion;
                                if (txtCodPosicion.Text != "" && Validar.EsNumero(txtCodPosicion.Text))
                                    txtPosicion.Text = oClases.ValidarPosicion(decimal.Parse(txtCodPosicion.Text), "POSICION", 0, 0, false);
                            }
                            else
                            {
                                txtCodPosicion.Text = "";
                            }


                            ddlCodVinculacionNovedad.SelectedIndex = ddlCodVinculacionNovedad.Items.IndexOf(ddlCodVinculacionNovedad.Items.FindByValue(orwVinculacionDet.CodVinculacionNovedad.ToString()));

                            // The situation list is filtered by the record's novelty before the
                            // situation is selected; selecting first would search the wrong list.
                            cargarDDLSituacionLaboral(new SituacionLaboralLsSel(Motor, false, orwVinculacionDet.CodVinculacionNovedad));
                            ddlCodSituacionLaboral.SelectedIndex = ddlCodSituacionLaboral.Items.IndexOf(ddlCodSituacionLaboral.Items.FindByValue(orwVinculacionDet.CodSituacionLaboral.ToString()));
                            TipoSituacionLaboral();
                            ddlCodEsquema.SelectedIndex = ddlCodEsquema.Items.IndexOf(ddlCodEsquema.Items.FindByValue(orwVinculacionDet.CodEsquema.ToString()));
                            ValidaEducador();
                            ddlCodDedicacionLaboral.SelectedIndex = ddlCodDedicacionLaboral.Items.IndexOf(ddlCodDedicacionLaboral.Items.FindByValue(orwVinculacionDet.CodDedicacionLaboral.ToString()));

                            // The hiring level list is reloaded only for TipoReg 1, before the
                            // level is looked up.
                            if (orwVinculacionDet.TipoReg.Equals(1))
                                cargarDDLNivelContratacion(false);

                            // The index comes back as -1 when the stored level is not in the list,
                            // which the alert below reports as inactive.
                            decimal indexNivelDocencia = ddlCodNivelContratacion.Items.IndexOf(ddlCodNivelContratacion.Items.FindByValue(orwVinculacionDet.CodNivelContratacion.ToString()));
                            if (!indexNivelDocencia.Equals(-1))
                                ddlCodNivelContratacion.SelectedIndex = Convert.ToInt32(indexNivelDocencia.ToString());
                            else
                            {
                                MostrarMensajes("El Nivel de Contratación del registro se encuentra inactivo", ExcepcionTipo.Alerta);
                            }


                            // Keeps the loaded end date for later comparison in the control.
                            sFechaFinOriginal = txtFechaFinal.Text;

                            if (!orwVinculacionDet.IsCodAreaEducativaNull())
                                ddlCodAreaEducativa.SelectedIndex = ddlCodAreaEducativa.Items.IndexOf(ddlCodAreaEducativa.Items.FindByValue(orwVinculacionDet.CodAreaEducativa.ToString()));
                            if (!orwVinculacionDet.IsCodAreaEducativaTecnicaNull())
                                ddlCodAreaEducativaTecnica.SelectedIndex = ddlCodAreaEducativaTecnica.Items.IndexOf(ddlCodAreaEducativaTecnica.Items.FindByValue(orwVinculacionDet.CodAreaEducativaTecnica.ToString()));
                            if (!orwVinculacionDet.IsCodNivelEducacionNull())
                                ddlCodNivelEducacion.SelectedIndex = ddlCodNivelEducacion.Items.IndexOf(ddlCodNivelEducacion.Items.FindByValue(orwVinculacionDet.CodNivelEducacion.ToString()));
                            if (!orwVinculacionDet.IsCodNivelDictaNull())
                                ddlCodNivelDicta.SelectedIndex = ddlCodNivelDicta.Items.IndexOf(ddlCodNivelDicta.Items.FindByValue(orwVinculacionDet.CodNivelDicta.ToString()));

                            ddlCodFrecuencia.SelectedIndex = ddlCodFrecuencia.Items.IndexOf(ddlCodFrecuencia.Items.FindByValue(orwVinculacionDet.CodFrecuencia.ToString())); ;
                            ddlCodTurno.SelectedIndex = ddlCodTurno.Items.IndexOf(ddlCodTurno.Items.FindByValue(orwVinculacionDet.CodTurno.ToString()));
                            ddlCodGrupoRiesgo.SelectedIndex = ddlCodGrupoRiesgo.Items.IndexOf(ddlCodGrupoRiesgo.Items.FindByValue(orwVinculacionDet.CodGrupoRiesgo.ToString()));
                            ddlCodArea.SelectedIndex = ddlCodArea.Items.IndexOf(ddlCodArea.Items.FindByValue(orwVinculacionDet.CodArea.ToString()));

                            ListItem vinculacionEncontrada = ddlCodVinculacionTipo.Items.FindByValue(orwVinculacionDet.CodVinculacionTipo.ToString());

                            String obtenerDatosVinculacionDocente = string.Empty;


                            ddlCodVinculacionTipo.SelectedIndex = ddlCodVinculacionTipo.Items.IndexOf(ddlCodVinculacionTipo.Items.FindByValue(orwVinculacionDet.CodVinculacionTipo.ToString()));
                            // Under configuration 6424, the type found for this vinculacion in the
                            // DOCENTE_TPP lookup replaces the type selected just above, when that
                            // lookup returns a value.
                            if (Motor.LeerConfiguracion(6424, "N") == "S")
                            {
                                obtenerDatosVinculacionDocente = oClases.ObtenerDescripcion("DOCENTE_TPP", "NUMVINCULACION", orwVinculacionDet.NumVinculacion.ToString(), "CODVINCULACIONTIPO", "");
                                if (!String.IsNullOrWhiteSpace(obtenerDatosVinculacionDocente))
                                    ddlCodVinculacionTipo.SelectedIndex = ddlCodVinculacionTipo.Items.IndexOf(ddlCodVinculacionTipo.Items.FindByValue(obtenerDatosVinculacionDocente));
                            }



                            // Under configuration 6500, a record with no stored position gets
                            // empty dependency and position fields. Otherwise both are loaded with
                            // descriptions; the position is looked up with scheme 0.
                            if (Motor.LeerConfiguracion(6500, "N") == "S" && orwVinculacionDet.IsCodPosicionNull())
                            {
                                txtCodDependencia.Text = "";
                                txtDependencia.Text = "";
                                txtCodCargoEmpresa.Text = "";
                                txtCargoEmpresa.Text = "";
                            }
                            else
                            {
                                txtCodDependencia.Text = orwVinculacionDet.CodDependencia;
                                txtDependencia.Text = oClases.ValidaDependencia(txtCodDependencia.Text);
                                txtCodCargoEmpresa.Text = orwVinculacionDet.CodCargoEmpresa;
                                txtCargoEmpresa.Text = oClases.ValidaCargoEmpresa(txtCodCargoEmpresa.Text, 0);
                            }

                            txtCodCentroCosto.Text = orwVinculacionDet.CodCentroCosto;
                            txtCentroCosto.Text = oClases.ValidaCentroCosto(txtCodCentroCosto.Text);
                            txtCodCiudadUbicacionLaboral.Text = orwVinculacionDet.CodCiudadUbicacionLaboral.ToString();
                            // The stored city code is parsed back to decimal for the description
                            // lookup.
                            txtCiudadUbicacionLaboral.Text = oClases.ValidaCiudad(decimal.Parse(txtCodCiudadUbicacionLaboral.Text));
                            ddlCodSucursal.SelectedIndex = ddlCodSucursal.Items.IndexOf(ddlCodSucursal.Items.FindByValue(orwVinculacionDet.CodSucursal.ToString()));
                            txtHorasTrab.Text = orwVinculacionDet.HorasTrab.ToString();
                            // The situation is selected again and TipoSituacionLaboral runs again
                            // after the other fields are set.
                            ddlCodSituacionLaboral.SelectedIndex = ddlCodSituacionLaboral.Items.IndexOf(ddlCodSituacionLaboral.Items.FindByValue(orwVinculacionDet.CodSituacionLaboral.ToString()));
                            TipoSituacionLaboral();

                            // The encargo panel is shown and filled only when the record has an
                            // encargo code; optional encargo parts are each set only when not
                            // null.
                            if (!orwVinculacionDet.IsCodEncargoNull())
                            {
                                pnlSituacionEncargo.Visible = true;
                                txtCodEncargo.Text = orwVinculacionDet.CodEncargo;
                                txtEncargo.Text = oClases.ValidaCargoEmpresa(txtCodEncargo.Text, 0);
                                if (!orwVinculacionDet.IsGradoEncargoNull())
                                    ddlGradoEncargo.SelectedIndex = ddlGradoEncargo.Items.IndexOf(ddlGradoEncargo.Items.FindByValue(orwVinculacionDet.GradoEncargo.ToString()));
                                if (!orwVinculacionDet.IsBasicoEncargoNull())
                                    txtBasicoEncargo.Text = orwVinculacionDet.BasicoEncargo.ToString();
                                if (!orwVinculacionDet.IsCodDependenciaEncargoNull())
                                {
                                    txtCodDependenciaEncargo.Text = orwVinculacionDet.CodDependenciaEncargo;
                                    txtDependenciaEncargo.Text = oClases.ValidaDependencia(txtCodDependenciaEncargo.Text);
                                }
                                if (!orwVinculacionDet.IsCodCentroCostoEncargoNull())
                                {
                                    txtCodCentroCostoEncargo.Text = orwVinculacionDet.CodCentroCostoEncargo;
                                    txtCentroCostoEncargo.Text = oClases.ValidaCentroCosto(txtCodCentroCostoEncargo.Text);
                                }
                            }

                            // For a referenced record, the employee code and description are
                            // shown, and the ids are kept in hidden fields. hdRefVinculaciondet is
                            // set only when the detail id is stored, so otherwise it keeps its
                            // existing value.
                            if (!orwVinculacionDet.IsRefNumVinculacionNull())
                            {
                                pnlReferencia.Visible = true;
                                using (VinculacionBD bdReferenciado = new VinculacionBD(Motor))
                                {
                                    decimal dlCodEmpleado = bdReferenciado.ObtenerCodEmpleado(orwVinculacionDet.RefNumVinculacion);
                                    txtRefCodEmpleado.Text = dlCodEmpleado.ToString();
                                    hdRefCodEmpleado.Value = dlCodEmpleado.ToString();
                                    txtRefEmpleado.Text = oClases.ValidaEmpleado(dlCodEmpleado);
                                    hdRefNumVinculacion.Value = orwVinculacionDet.RefNumVinculacion.ToString();
                                    if (!orwVinculacionDet.IsRefVinculacionDetNull())
                                        hdRefVinculaciondet.Value = orwVinculacionDet.RefVinculacionDet.ToString();
                                }
                            }

                            txtBasico.Text = orwVinculacionDet.Basico.ToString();
                            if (!orwVinculacionDet.IsCodActoAdministrativoNull())
                                ddlCodActoAdministrativo.SelectedIndex = ddlCodActoAdministrativo.Items.IndexOf(ddlCodActoAdministrativo.Items.FindByValue(orwVinculacionDet.CodActoAdministrativo.ToString()));
                            if (!orwVinculacionDet.IsFechaActoAdministrativoNull())
                                txtFechaActoAdministrativo.Text = orwVinculacionDet.FechaActoAdministrativo.ToShortDateString();
                            if (!orwVinculacionDet.IsNumeroActoAdministrativoNull())
                                txtNumeroActoAdministrativo.Text = orwVinculacionDet.NumeroActoAdministrativo;
                            if (!orwVinculacionDet.IsObsNull())
                                txtObs.Text = orwVinculacionDet.Obs;
                            txtFechaCreacion.Text = orwVinculacionDet.FechaCreacion.ToShortDateString();

                            if (orwVinculacionDet.ManejaPuntos == "S")
                                chkManejaPuntos.Checked = true;

                            // REQ.003 - Validación específica para reliquidación
                            if (orwVinculacionDet.TipoReg == 4)
                            {
                                chkNoConfirmado.Checked = true;
                                ActivarMarcarReliquidacion(false);
                            }

                            // Session["Confirmado"] is true only for TipoReg 2 and false for every
                            // other type.
                            if (orwVinculacionDet.TipoReg == 2) // Confirmado
                                Session["Confirmado"] = true;
                            else
                                Session["Confirmado"] = false;

                            //NF-016, NF-017 y NF-018
                            if (orwVinculacionDet.TipoReg == 2 || orwVinculacionDet.TipoReg == 1 || orwVinculacionDet.TipoReg == 3 || orwVinculacionDet.TipoReg == 4)
                            {
                                chkNoConfirmado.Enabled = false;
                                if (orwVinculacionDet.TipoReg != 4)
                                {
                                    chkNoConfirmado.Checked = false;
                                    ActivarMarcarReliquidacion(true);
                                }
                                // Configuration 9125 is a comma-separated list of novelty codes,
                                // trimmed item by item; "3, 7" gives "3" and "7". A record whose
                                // novelty is not listed and that is historic in liquidation gets
                                // its accept button disabled.
                                string codVinculacionNoConfirmarModificar = Motor.LeerConfiguracion(9125, "N");
                                string[] listCodigosModificarVinc = codVinculacionNoConfirmarModificar.Split(',').Select(x=>x.Trim()).ToArray();
                                if (!listCodigosModificarVinc.Contains(ddlCodVinculacionNovedad.SelectedValue.Trim()) && oVinculacionDetBD.VerificarVinculacionDetHistorico(orwVinculacionDet.NumVinculacion, orwVinculacionDet.VinculacionDet))
                                {
                                    btnAceptar.Enabled = false;
                                    lblMensajes.Text = "Este Registro no puede ser modificado, se encuentra como historico en liquidacion";
                                    // The script disables the edit tab on the client 50 ms after
                                    // the page loads, both visually and against clicks and
                                    // navigation.
                                    ScriptManager.RegisterStartupScript(this, GetType(), "DisableEditarTab", @"
                                                setTimeout(function() {
                                                    var tab = $('#form-editar-tab');
                                        
                                                    tab.addClass('disabled');          // Cambio visual
                                                    tab.attr('aria-disabled', 'true'); // Accesibilidad
                                                    tab.css('pointer-events', 'none'); // Bloquea clic
                                                    tab.css('opacity', '0.5');         // Se ve deshabilitado
                                                    tab.removeAttr('href');            // Evita navegación real
                                                }, 50);
                                            ", true);

                                }

                            }

                            // Records of origin 6 or 8 are marked historical and their date fields
                            // are locked.
                            if (!orwVinculacionDet.IsOrigenNull() && (orwVinculacionDet.Origen == 6 || orwVinculacionDet.Origen == 8))
                            {
                                chkHistorico.Checked = true;
                                txtFechaInicial.Enabled = false;
                                txtFechaFinal.Enabled = false;
                                txtFechaFinalLiq.Enabled = false;
                            }
                            txtTipoReg.Text = orwVinculacionDet.TipoReg.ToString();
                            // The limit is one day before the creation date; a record created on
                            // day 10 of a month gives day 9.
                            dFechaIniLimite = orwVinculacionDet.FechaCreacion;
                            dFechaIniLimite = dFechaIniLimite.Add(TimeSpan.FromDays(-1));
                            if (!orwVinculacionDet.IsOtraAreaEducativaTecnicaNull())
                            {
                                pnlOtraAreaEducativaTecnica.Visible = true;
                                lblOtraAreaEducativaTecnica.CssClass = "FormaEtiqueta";
                                txtOtraAreaEducativaTecnica.Text = orwVinculacionDet.OtraAreaEducativaTecnica;
                            }

                            // The raw column is compared with DBNull so that the grade list is
                            // built with only the base grade when no encargo grade is stored.
                            if (orwVinculacionDet["GradoEncargo"] == System.DBNull.Value)
                                validarListadoGrados(orwVinculacionDet.Grado, string.Empty, false);
                            else
                                validarListadoGrados(orwVinculacionDet.Grado, orwVinculacionDet.GradoEncargo, false);

                            CargarDatosOcurrencia(orwVinculacionDet);

                            // Validar si el registro es reliquidacion adicional
                            if (!orwVinculacionDet.IsFechaIniNull() && !orwVinculacionDet.IsFechaIniLiqNull())
                            {
                                using (VinculacionDetPrc oReliqAdicional = new VinculacionDetPrc(Motor))
                                {
                                    if (oReliqAdicional.SeleccionarNovReq(dNumVinculacion, Convert.ToDateTime(orwVinculacionDet.FechaIni.ToString()), Convert.ToDateTime(orwVinculacionDet.FechaIniLiq.ToString())))
                                        chkReliq.Checked = true;
                                }

                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Shows the exception message in lblMensajes; controls filled before the failure
                // keep their values.
                lblMensajes.Text = ex.Message;
            }
        }
    }
}
