/*
 * Handles the server-side events of an editing form: changes to dates, grade lists, the dedication
 * list and the dependency and cost-center codes. Most handlers first check that txtFechaInicial
 * holds a valid date, because that date feeds the salary lookups. They look up grades and salaries
 * through VinculacionDetBD and VinculacionDetPrc and write the results into textboxes. Settings
 * read through Motor.LeerConfiguracion, plus the shared fields sModo, sTipoInsercion and
 * isAutoFillOcurrence, decide which steps run. Validation failures are raised as
 * ApplicationException and usually sent through UtilHGPrc.EventoCatch into lblMensajes, so the
 * user sees a message instead of an error page.
 */
#region
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Linq;
using System.Web.UI;
#endregion
namespace EvbeLio.PP.Web
{
    public partial class VinculacionDetUC : IUserControl
    {
        /// <summary>
        /// Finds the grade stored for the code in txtCodEncargo, selects it in ddlGradoEncargo and
        /// fills txtBasicoEncargo with the salary for that code, grade, start date and scheme.
        /// Nothing changes unless the start date is present and valid.
        /// </summary>
        private void btnCodEncargo_Click(object sender, EventArgs e)
        {
            string vDescGrado = "";
            if (txtFechaInicial.Text != "" && EVROLIN.HG.Comun.Validar.EsFecha(txtFechaInicial.Text))
            {
                using (VinculacionDetBD vinculacionBD = new VinculacionDetBD(Motor))
                {
                    vDescGrado = vinculacionBD.BuscarGrado(txtCodEncargo.Text);
                    // An empty result from BuscarGrado means no grade is stored for the code. The
                    // else branch then unlocks the grade list for a manual choice and clears both
                    // the grade and the basic salary.
                    if (vDescGrado != "")
                    {
                        // Matches the found grade against the item values, not the display text,
                        // so the SelectedItem.Value used next is that grade.
                        ddlGradoEncargo.SelectedIndex = ddlGradoEncargo.Items.IndexOf(ddlGradoEncargo.Items.FindByValue(vDescGrado));
                        // An empty salary result clears the field, so an amount left from a
                        // previous code does not stay on screen.
                        if (vinculacionBD.CalculaSalario(txtCodEncargo.Text, ddlGradoEncargo.SelectedItem.Value, txtFechaInicial.Text, ddlCodEsquema.SelectedValue) != "")
                            txtBasicoEncargo.Text = vinculacionBD.CalculaSalario(txtCodEncargo.Text, ddlGradoEncargo.SelectedItem.Value, txtFechaInicial.Text, ddlCodEsquema.SelectedValue);
                        else
                            txtBasicoEncargo.Text = "";
                    }
                    else
                    {
                        ddlGradoEncargo.Enabled = true;
                        txtBasicoEncargo.Text = "";
                        // Index -1 clears the selection entirely.
                        ddlGradoEncargo.SelectedIndex = -1;
                    }

                }
            }
        }
        /// <summary>
        /// Reruns the work that depends on the start date whenever it changes. An empty or invalid
        /// date is turned into an ApplicationException so that its message reaches lblMensajes
        /// through the same EventoCatch path as any other failure.
        /// </summary>
        private void txtFechaInicial_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!txtFechaInicial.Text.Equals(String.Empty) && EVROLIN.HG.Comun.Validar.EsFecha(txtFechaInicial.Text))
                {
                    txtFechaLiqRetroActivoActivar();

                    // Recomputes the basic salary for the new date. The false argument keeps the
                    // occurrence fields. This runs only while setting 1017 reads "N"
                    // (case-insensitive), which is also the default when the setting is unset.
                    if (Motor.LeerConfiguracion(1017, "N").Equals("N", StringComparison.OrdinalIgnoreCase))
                        SeleccionarGrado(false);

                    //Si indicador-9107 esta seleccionado en siis.
                    if (Motor.LeerConfiguracion(9107, "N").Equals("S"))
                    {
                        using (VinculacionDetPrc objVinculPrc = new VinculacionDetPrc(Motor))
                        {
                            // With a linkage number selected, the extension checkbox is enabled
                            // only if EncargadoPorFecha allows it for that number and date. With
                            // no number selected, its enabled state is left as it was, but it is
                            // unchecked in both cases. A non-numeric value or date makes Convert
                            // throw, and the general catch below handles it.
                            if (!string.IsNullOrWhiteSpace(ddlNumVinculacion.SelectedValue))
                                chkProrroga.Enabled = objVinculPrc.EncargadoPorFecha(
                                    Convert.ToDecimal(ddlNumVinculacion.SelectedValue),
                                    Convert.ToDateTime(txtFechaInicial.Text));
                            chkProrroga.Checked = false;
                        }
                    }
                }
                else
                    throw new ApplicationException("Fecha Inicial no válida.");
            }
            catch (ApplicationException Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionDetUC");
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionDetUC");
            }
        }

        /// <summary>
        /// Does nothing unless the field named by sCodObligatorioDedicacionLaboral is mandatory.
        /// HorasMes runs before the salary step, and the salary step parses txtHorasTrab.
        /// </summary>
        private void ddlCodDedicacionLaboral_SelectedIndexChanged(object sender, EventArgs e)
        {
            UtilHGBD utilitario = new UtilHGBD(Motor);
            if (!utilitario.EsObligatorio(sCodObligatorioDedicacionLaboral))
                return;
            HorasMes();
            if (Motor.LeerConfiguracion(1100, "N") == "S")
            {
                try
                {
                    // The recalculation runs only while setting 1100 is "S" and a basic salary is
                    // already shown. The scheme salary is scaled by BasicoMesCalculado using the
                    // hours, then rounded to whole units with banker's rounding. For example,
                    // 1234567.5 becomes 1234568 and 1234566.5 becomes 1234566.
                    if (txtBasico.Text != "")
                    {
                        using (VinculacionDetBD vinculacionBD = new VinculacionDetBD(Motor))
                        using (VinculacionDetPrc objVinPrc = new VinculacionDetPrc(Motor))
                        {
                            string vSalario = vinculacionBD.CalculaSalario(txtCodCargoEmpresa.Text, ddlGrado.SelectedItem.Value, txtFechaInicial.Text, ddlCodEsquema.SelectedValue);
                            if (vSalario != "")
                                txtBasico.Text = Convert.ToString(
                                    Decimal.Round(
                                        objVinPrc.BasicoMesCalculado(Decimal.Parse(txtHorasTrab.Text),
                                            Decimal.Parse(vSalario)),
                                        0));
                            else
                                txtBasico.Text = "";
                        }
                    }
                    else
                        txtBasico.Text = "";
                }
                catch (Exception Ex)
                {
                    // This handler shows the full exception text, including type and stack trace,
                    // instead of going through EventoCatch.
                    lblMensajes.Text = "El error es " + Ex;
                }
            }
        }

        /// <summary>
        /// Recomputes the basic salary while keeping the occurrence fields. It then rebuilds the
        /// occurrence only when occurrence-by-level is checked and the grade list has items.
        /// </summary>
        private void ddlGrado_SelectedIndexChanged(object sender, EventArgs e)
        {
            SeleccionarGrado(false);
            //Si se calcula la ocurrencia a través del nivel de estudio, se prepara la ocurrencia.
            if (chkAplicaOcurrencia.Checked && ddlGrado.Items.Count > 0)
                PrepararOcurrencia();
        }

        /// <summary>
        /// When afectaOcurrencia is true, the occurrence code and text are cleared and the
        /// occurrence buttons are reloaded before the salary work. The handlers above pass false,
        /// so they skip that reset.
        /// </summary>
        private void SeleccionarGrado(bool afectaOcurrencia = true)
        {
            if (afectaOcurrencia)
            {
                // Limpiar ocurrencia si cambia la categoria
                txtCodOcurrencia.Text = string.Empty;
                txtOcurrencia.Text = string.Empty;

                // Buttons are reloaded except in the auto-fill case: occurrence applies, auto-fill
                // is on, sModo is "I" and sTipoInsercion parses to 0. Short-circuiting means
                // decimal.Parse runs only when the first three conditions hold, and it throws if
                // sTipoInsercion is not numeric.
                if (!(chkAplicaOcurrencia.Checked && isAutoFillOcurrence && sModo.Equals("I") && decimal.Parse(sTipoInsercion) == 0))
                    CargarBotonesOcurrencia();
            }

            // The salary needs both a cargo code and a valid start date. Without either, txtBasico
            // keeps its current value.
            if (txtCodCargoEmpresa.Text != "")
            {
                if (txtFechaInicial.Text != "" && EVROLIN.HG.Comun.Validar.EsFecha(txtFechaInicial.Text))
                {
                    using (VinculacionDetBD vinculacionBD = new VinculacionDetBD(Motor))
                    using (EvbeLio.PP.Proceso.VinculacionDetPrc VinculacionDetPrc = new EvbeLio.PP.Proceso.VinculacionDetPrc(Motor))
                    {
                        // Uses the same formula as the dedication handler: the scheme salary for
                        // cargo, grade, date and scheme, scaled by hours and rounded to zero
                        // decimals. An empty salary result clears txtBasico.
                        if (vinculacionBD.CalculaSalario(txtCodCargoEmpresa.Text, ddlGrado.SelectedItem.Value, txtFechaInicial.Text, ddlCodEsquema.SelectedValue) != "")
                            txtBasico.Text = Convert.ToString(Decimal.Round(VinculacionDetPrc.BasicoMesCalculado(Decimal.Parse(txtHorasTrab.Text), Decimal.Parse(vinculacionBD.CalculaSalario(txtCodCargoEmpresa.Text, ddlGrado.SelectedItem.Value, txtFechaInicial.Text, ddlCodEsquema.SelectedValue))), 0));
                        else
                            txtBasico.Text = "";
                    }
                    // These overrides come after the calculation, so they replace it. With setting
                    // 6538 at "S", insertion type 0 and a non-blank Basico parameter in the
                    // request (query string, form, cookies or server variables), that value wins
                    // over the computed salary.
                    if (Motor.LeerConfiguracion(6538, "N").Equals("S") && decimal.Parse(sTipoInsercion).Equals(0m) && !String.IsNullOrWhiteSpace(Request.Params["Basico"]))
                        txtBasico.Text = Request.Params["Basico"].ToString();

                    // With setting 6544 at "S" and insertion type 0, a FechaIni request parameter
                    // overwrites the start date and the liquidation start date. This happens after
                    // the salary above was computed with the earlier date.
                    if (Motor.LeerConfiguracion(6544, "N").Equals("S") && decimal.Parse(sTipoInsercion).Equals(0m) && !String.IsNullOrWhiteSpace(Request.Params["FechaIni"]))
                        txtFechaInicial.Text = Request.Params["FechaIni"].ToString();

                    if (Motor.LeerConfiguracion(6544, "N").Equals("S") && decimal.Parse(sTipoInsercion).Equals(0m) && !String.IsNullOrWhiteSpace(Request.Params["FechaIni"]))
                        txtFechaInicialLiq.Text = Request.Params["FechaIni"].ToString();
                }
            }
        }

        /// <summary>
        /// Clears the reference occurrence unless occurrence applies, and reloads the occurrence
        /// buttons except in the auto-fill case. It then sets txtBasicoEncargo to the raw
        /// CalculaSalario result. Unlike txtBasico, this amount is not scaled by hours and not
        /// rounded.
        /// </summary>
        private void ddlGradoEncargo_SelectedIndexChanged(object sender, EventArgs e)
        {
            string vMensaje = "";
            
            if (!chkAplicaOcurrencia.Checked)
            {
                txtCodOcurrenciaRef.Text = string.Empty;
                txtOcurrenciaRef.Text = string.Empty;
            }
            
            if (!(chkAplicaOcurrencia.Checked && isAutoFillOcurrence && sModo.Equals("I") && decimal.Parse(sTipoInsercion) == 0))
                CargarBotonesOcurrencia();

            if (txtCodEncargo.Text != "")
            {
                if (txtFechaInicial.Text != "" && EVROLIN.HG.Comun.Validar.EsFecha(txtFechaInicial.Text))
                {
                    using (VinculacionDetBD vinculacionBD = new VinculacionDetBD(Motor))
                    {
                        if (vinculacionBD.CalculaSalario(txtCodEncargo.Text, ddlGradoEncargo.SelectedItem.Value, txtFechaInicial.Text, ddlCodEsquema.SelectedValue) != "")
                            txtBasicoEncargo.Text = vinculacionBD.CalculaSalario(txtCodEncargo.Text, ddlGradoEncargo.SelectedItem.Value, txtFechaInicial.Text, ddlCodEsquema.SelectedValue);
                        else
                            txtBasicoEncargo.Text = "";
                    }
                }

            }
            else
            {
                vMensaje = "Inserte un Cargo en CodEncargoCargo ";
            }
            // vMensaje stays empty on every path except a missing cargo code, so this line also
            // erases any earlier message.
            lblMensajes.Text = vMensaje;
        }

        /// <summary>
        /// The liquidation end date follows the end date. When sOrigenEncargo is "S" and both dates
        /// are valid, the liquidation end may not fall before the liquidation start. For example,
        /// if the liquidation start is the 10th and the new end is the 1st of the same month, the
        /// liquidation end becomes the 10th.
        /// </summary>
        private void txtFechaFinal_TextChanged(object sender, EventArgs e)
        {
            txtFechaFinalLiq.Text = txtFechaFinal.Text;
            if (sOrigenEncargo == "S" && !String.IsNullOrEmpty(txtFechaFinal.Text) && EVROLIN.HG.Comun.Validar.EsFecha(txtFechaFinal.Text)
                && !String.IsNullOrEmpty(txtFechaInicialLiq.Text) && EVROLIN.HG.Comun.Validar.EsFecha(txtFechaInicialLiq.Text))
            {
                if (Convert.ToDateTime(txtFechaInicialLiq.Text) > Convert.ToDateTime(txtFechaFinal.Text))
                    txtFechaFinalLiq.Text = txtFechaInicialLiq.Text;
            }

        }

        /// <summary>
        /// Follows the same pattern as the start-date handler. A valid date refreshes the
        /// retroactive-liquidation state, and an invalid one becomes a message in lblMensajes.
        /// </summary>
        private void txtFechaInicialLiq_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (!txtFechaInicialLiq.Text.Equals(String.Empty) && EVROLIN.HG.Comun.Validar.EsFecha(txtFechaInicialLiq.Text))
                {
                    txtFechaLiqRetroActivoActivar();
                }
                else
                    throw new ApplicationException("Fecha Inicial Liq no válida.");
            }
            catch (ApplicationException Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionDetUC");
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionDetUC");
            }
        }

        /// <summary>
        /// Returns true only when every guard passes: not historical, setting 913 not "S", mode
        /// "I", Educador not 0, and the selected novelty equal to "5" or to setting 805. Setting
        /// 913 defaults to "S", so it returns false while that setting is unset.
        /// </summary>
        private bool ValidarIngresoTipoNovedad(decimal Educador)
        {
            if (chkHistorico.Checked)
                return false;
            if (Motor.LeerConfiguracion(913, "S") == "S")
                return false;
            if (sModo != "I")
                return false;
            if (Educador == 0) //Validar que sea educador 
                return false;
            if (!(ddlCodVinculacionNovedad.SelectedItem.Value == "5")
                && !(ddlCodVinculacionNovedad.SelectedItem.Value == Motor.LeerConfiguracion(805, "25")))
                return false;
            return true;
        }

        /// <summary>
        /// Reloads the labor-situation list filtered by the selected novelty code, which must parse
        /// as a decimal. The threat check is keyed on the item's display text, so it runs only for
        /// the exact text "Reubicacion por Amenaza".
        /// </summary>
        private void ddlCodVinculacionNovedad_SelectedIndexChanged(object sender, EventArgs e)
        {
            cargarDDLSituacionLaboral(new SituacionLaboralLsSel(Motor, false, decimal.Parse(ddlCodVinculacionNovedad.SelectedItem.Value)));
            if (ddlCodVinculacionNovedad.SelectedItem.Text == "Reubicacion por Amenaza")
            {
                using (VinculacionDetBD vinculacionBD = new VinculacionDetBD(Motor))
                {
                    // A result of 0 means the employee has no threat status. Otherwise the warning
                    // still appears when the recorded threat date is later than a valid start
                    // date. Both cases only set the message; nothing is blocked.
                    if (vinculacionBD.BuscarEstadodeAmenaza(Convert.ToDecimal(txtCodEmpleado.Text)) == 0)
                        lblMensajes.Text = "El usuario no tiene status de amenaza vigente. Verifique";
                    else
                    {
                        if (txtFechaInicial.Text != "" && EVROLIN.HG.Comun.Validar.EsFecha(txtFechaInicial.Text)
                            && vinculacionBD.ObtenerFechaAmenaza(Convert.ToDecimal(txtCodEmpleado.Text)) > Convert.ToDateTime(txtFechaInicial.Text))
                            lblMensajes.Text = "El usuario no tiene status de amenaza vigente. Verifique";
                     }
                }
            }
        }

        /// <summary>
        /// Returns normally when every rule passes and throws ApplicationException at the first
        /// rule that fails. The labor situation must be filled in before anything else is checked.
        /// </summary>
        private void ValidarIngresoNuevoDocentes(decimal CodEsquema, DateTime FechaIngresoEmpresa, string Grado, decimal VinculacionNovedad, decimal CodEmpleado)
        {
            short j;
            string[] vGrado = { "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", "11", "12", "13", "14" };
            short iLong = (short)vGrado.Length;

            decimal vEducador;
            string vBuscarContinuidad;
            string vBuscarRecuperacionLaboral;

            using (VinculacionDetBD vinculacionBD = new VinculacionDetBD(Motor))
            {
                vEducador = vinculacionBD.ValidaEducador(CodEsquema);
                vBuscarContinuidad = vinculacionBD.ValidaContinuidadMotivo(CodEmpleado);
                if (ddlCodSituacionLaboral.Text != "")
                    vBuscarRecuperacionLaboral = vinculacionBD.ValidasRecuperacionLaboral(Decimal.Parse(ddlCodSituacionLaboral.Text));
                else
                    throw new ApplicationException("Situacion laboral no valida");

                // Under setting 911 (any value but "N"), these grades are rejected when all of the
                // following hold: the novelty is 1, the scheme counts as educator, and both the
                // continuity and recovery results are "N". The rejected grades are "01" through
                // "14", compared as exact strings, so "07" throws while "7" passes.
                if (Motor.LeerConfiguracion(911, "N") != "N" && VinculacionNovedad == 1 && vEducador != 0
                    && vBuscarContinuidad == "N" && vBuscarRecuperacionLaboral == "N")
                {
                    //Parámetros:911 ingreso Nuevo Educador 2014 
                    for (j = 0; j < iLong; j++)
                        if (vGrado[j] == Grado)
                            throw new ApplicationException("El Grado es Invalido para esta Vinculacion");

                }
                // Validación de que el grado actual corresponda a un rango de grados
                string vDescGradoEmpCargo = vinculacionBD.BuscarGrado(txtCodCargoEmpresa.Text); // Grado que tiene actualmente el cargo elegido.
                // The encargo grade is read from the display text, not the item value.
                string vDescGradoEncargo = ddlGradoEncargo.SelectedItem.Text;
                // A grade equal to ITEM_NINGUNO is rejected. Otherwise validarListadoGrados checks
                // it, together with the encargo grade when the encargo panel is visible. If that
                // panel is visible, an encargo grade of ITEM_NINGUNO throws instead.
                if (!Grado.Equals(String.Concat(ITEM_NINGUNO)))
                {
                    if (!pnlSituacionEncargo.Visible)
                        validarListadoGrados(Grado, string.Empty, true);
                    else if (!vDescGradoEncargo.Equals(ITEM_NINGUNO))
                        validarListadoGrados(Grado, vDescGradoEncargo, true);
                    else
                        throw new ApplicationException("El grado encargo actual '" + vDescGradoEncargo + "' no coincide con el nivel de estudio");
                }
                else
                    throw new ApplicationException("El grado actual '" + Grado + "' no coincide con el nivel de estudio");

            }
        }

        /// <summary>
        /// Selecting "Otras" shows the free-text area and styles its label as a normal field. Any
        /// other choice hides the area, marks the label optional and clears the text so that a
        /// hidden value is not kept.
        /// </summary>
        private void ddlCodAreaEducativaTecnica_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlCodAreaEducativaTecnica.SelectedItem.Text == "Otras")
            {
                pnlOtraAreaEducativaTecnica.Visible = true;
                lblOtraAreaEducativaTecnica.CssClass = "FormaEtiqueta";
            }
            else
            {
                pnlOtraAreaEducativaTecnica.Visible = false;
                lblOtraAreaEducativaTecnica.CssClass = "FormaEtiquetaOpcional";
                txtOtraAreaEducativaTecnica.Text = "";
            }
        }

        /// <summary>
        /// Unchecks the box before setting its enabled state, so toggling never leaves the
        /// reliquidation mark set.
        /// </summary>
        private void ActivarMarcarReliquidacion(bool Activar)
        {
            chkMarcarLiq.Checked = false;
            chkMarcarLiq.Enabled = Activar;
        }

        /// <summary>
        /// Checking "not confirmed" disables the reliquidation mark. Unchecking it re-enables the
        /// mark and validates the possession data for dNumVinculacion, and any failure appears in
        /// lblMensajes.
        /// </summary>
        private void chkNoConfirmado_CheckedChanged(object sender, EventArgs e)
        {
            chkMarcarLiq.Checked = false;
            try
            {
                if (chkNoConfirmado.Checked)
                {
                    ActivarMarcarReliquidacion(false);
                }
                else
                {
                    ActivarMarcarReliquidacion(true);
                    ValidarDatosPosesion(dNumVinculacion);
                }
            }
            catch (ApplicationException Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionDetUC");
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionDetUC");
            }
        }

        /// <summary>
        /// Every change first clears the message, the dependency name and the reference occurrence,
        /// so no stale value survives a new code. An empty code stops there.
        /// </summary>
        private void txtCodDependenciaEncargo_TextChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                txtDependenciaEncargo.Text = "";
                txtCodOcurrenciaRef.Text = string.Empty;
                txtOcurrenciaRef.Text = string.Empty;
                if (!(chkAplicaOcurrencia.Checked && isAutoFillOcurrence && sModo.Equals("I") && decimal.Parse(sTipoInsercion) == 0))
                    CargarBotonesOcurrencia();
                if (txtCodDependenciaEncargo.Text == "")
                    return;
                using (ClasesGeneralesBD objClasesGenerales = new ClasesGeneralesBD(Motor))
                {
                    txtDependenciaEncargo.Text = objClasesGenerales.ValidaDependencia(txtCodDependenciaEncargo.Text);
                }
                // ValidaDependencia returns the dependency name, and an empty name means the code
                // does not exist.
                if (txtDependenciaEncargo.Text == "")
                    throw new ApplicationException("La dependencia encargo NO existe");
                // Validity on the start date is checked only when that date is valid; otherwise
                // the check is skipped without a message.
                if (EVROLIN.HG.Comun.Validar.EsFecha(txtFechaInicial.Text))
                {
                    using (VinculacionDetPrc vincDetPrc = new VinculacionDetPrc(Motor))
                    {
                        bool vDependenciaVigente = vincDetPrc.EsDependenciaVigente(
                            txtCodDependenciaEncargo.Text, EVROLIN.HG.Comun.Fecha.ParseFecha(txtFechaInicial.Text));
                        if (!vDependenciaVigente)
                            throw new ApplicationException(
                                "La dependencia no es vigente para la fecha inicial seleccionada");
                    }
                }
                
            }
            catch (ApplicationException Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionDetUC");
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionDetUC");
            }
        }

        /// <summary>
        /// Clears the name and message, then looks up the cost center. An unknown code fails the
        /// lookup. An inactive one is rejected unless the record is marked historical, and in that
        /// case the looked-up name stays in the field beside the message.
        /// </summary>
        private void txtCodCentroCostoEncargo_TextChanged(object sender, EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                txtCentroCostoEncargo.Text = "";
                if (txtCodCentroCostoEncargo.Text == "")
                    return;
                using (ClasesGeneralesBD objClasesGenerales = new ClasesGeneralesBD(Motor))
                {
                    txtCentroCostoEncargo.Text = objClasesGenerales.ValidaCentroCosto(txtCodCentroCostoEncargo.Text);
                }
                if (txtCentroCostoEncargo.Text == "")
                    throw new ApplicationException("El centro de costo encargo NO existe");

                using (ClasesGeneralesBD objClasesGenerales = new ClasesGeneralesBD(Motor)) {
                    Boolean vActivo = objClasesGenerales.ValidarCentroCostoActivo(txtCodCentroCostoEncargo.Text);
                    if (!vActivo && !chkHistorico.Checked)
                        throw new ApplicationException("El Centro Costo Encargo ingresado se encuentra inactivo.");
                }
            }
            catch (ApplicationException Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionDetUC");
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionDetUC");
            }
        }
    }
}
