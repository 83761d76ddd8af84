/*
 * Fills and reacts to the form for one employment-link detail record. CargarDatos copies a
 * VinculacionDet_MPP into dropdowns and text boxes, turns codes into descriptions through
 * ClasesGeneralesBD, and calls helpers such as TipoSituacionLaboral, ValidaEducador and
 * validarListadoGrados that show or hide panels, relabel fields and reload lists. The event
 * handlers call the same helpers again when the user changes a list, so both paths share control
 * state and fields such as bRequiereFechaFin, bManejoContratistas, sTipoInsercion and
 * dFechaIniLimite, as well as several Session entries. Order matters throughout: a list must be
 * reloaded before its stored value is selected, because a reload replaces the earlier selection.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using System.Linq;

namespace EvbeLio.PP.Web
{
    public partial class VinculacionDetUC : IUserControl
    {
        #region Métodos

        /// <summary>
        /// Does nothing when Modelo is null. Any exception from a lookup or a parse is caught at
        /// the end and only its message is shown, so the form can be left partly filled. Dropdowns
        /// are set by value: FindByValue returns null for a value that is not listed, IndexOf(null)
        /// gives -1, and a SelectedIndex of -1 clears the selection instead of throwing.
        /// </summary>
        public void CargarDatos(VinculacionDet_MPP Modelo)
        {
            try
            {
                // Both data-access objects live for the whole load and are disposed when the using
                // blocks end, including when an exception leaves them.
                using (ClasesGeneralesBD NClasesGenerales = new ClasesGeneralesBD(Motor))
                {
                    using (VinculacionDetBD NVinculacionDet = new VinculacionDetBD(Motor))
                    {
                        if (Modelo != null)
                        {
                            ddlNumVinculacion.SelectedIndex = ddlNumVinculacion.Items.IndexOf(ddlNumVinculacion.Items.FindByValue(Modelo.NUMVINCULACION.ToString()));

                            // Nullable dates are written only when they have a value. A null date
                            // leaves the text box with whatever text it already held, so that text
                            // is not cleared.
                            if (Modelo.FECHAFIN != null)
                                txtFechaFinal.Text = Modelo.FECHAFIN.Value.ToShortDateString();

                            if (Modelo.FECHAINI != null)
                                txtFechaInicial.Text = Modelo.FECHAINI.Value.ToShortDateString();

                            if (Modelo.FECHAINILIQ != null)
                                txtFechaInicialLiq.Text = Modelo.FECHAINILIQ.Value.ToShortDateString();

                            if (Modelo.FECHAFINLIQ != null)
                                txtFechaFinalLiq.Text = Modelo.FECHAFINLIQ.Value.ToShortDateString();

                            if (Modelo.FECHALIQRETROACTIVO != null)
                                txtFechaLiqRetroActivo.Text = Modelo.FECHALIQRETROACTIVO.Value.ToShortDateString();

                            txtFechaLiqRetroActivoActivar();

                            // The novedad must be selected first, because the situation list on
                            // the next call is built filtered by Modelo.CODVINCULACIONNOVEDAD. The
                            // situation value can only be found after that reload.
                            ddlCodVinculacionNovedad.SelectedIndex = ddlCodVinculacionNovedad.Items.IndexOf(ddlCodVinculacionNovedad.Items.FindByValue(Modelo.CODVINCULACIONNOVEDAD.ToString()));

                            cargarDDLSituacionLaboral(new SituacionLaboralLsSel(Motor, false, Modelo.CODVINCULACIONNOVEDAD));


                            ddlCodSituacionLaboral.SelectedIndex = ddlCodSituacionLaboral.Items.IndexOf(ddlCodSituacionLaboral.Items.FindByValue(Modelo.CODSITUACIONLABORAL.ToString()));

                            // TipoSituacionLaboral shows or hides the reference and encargo panels
                            // for the selected situation. It also clears those fields when its
                            // flags are off, which is why the encargo and reference values are
                            // written only further down.
                            TipoSituacionLaboral();

                            // The esquema is selected before ValidaEducador runs. For educator
                            // esquemas that method reloads the area, technical area and level
                            // lists, so their stored values are selected only after it returns.
                            ddlCodEsquema.SelectedIndex = ddlCodEsquema.Items.IndexOf(ddlCodEsquema.Items.FindByValue(Modelo.CODESQUEMA.ToString()));
                            ValidaEducador();

                            ddlCodDedicacionLaboral.SelectedIndex = ddlCodDedicacionLaboral.Items.IndexOf(ddlCodDedicacionLaboral.Items.FindByValue(Modelo.CODDEDICACIONLABORAL.ToString()));
                            ddlCodNivelContratacion.SelectedIndex = ddlCodNivelContratacion.Items.IndexOf(ddlCodNivelContratacion.Items.FindByValue(Modelo.CODNIVELCONTRATACION.ToString()));
                            // Keeps the end date as loaded. When FECHAFIN is null this is whatever
                            // txtFechaFinal held before.
                            this.sFechaFinOriginal = txtFechaFinal.Text;

                            if (Modelo.CODAREAEDUCATIVA != null)
                                ddlCodAreaEducativa.SelectedIndex = ddlCodAreaEducativa.Items.IndexOf(ddlCodAreaEducativa.Items.FindByValue(Modelo.CODAREAEDUCATIVA.Value.ToString()));

                            if (Modelo.CODAREAEDUCATIVATECNICA != null)
                                ddlCodAreaEducativaTecnica.SelectedIndex = ddlCodAreaEducativaTecnica.Items.IndexOf(ddlCodAreaEducativaTecnica.Items.FindByValue(Modelo.CODAREAEDUCATIVATECNICA.Value.ToString()));

                            if (Modelo.CODNIVELEDUCACION != null)
                                ddlCodNivelEducacion.SelectedIndex = ddlCodNivelEducacion.Items.IndexOf(ddlCodNivelEducacion.Items.FindByValue(Modelo.CODNIVELEDUCACION.Value.ToString()));

                            if (Modelo.CODNIVELDICTA != null)
                                ddlCodNivelDicta.SelectedIndex = ddlCodNivelDicta.Items.IndexOf(ddlCodNivelDicta.Items.FindByValue(Modelo.CODNIVELDICTA.Value.ToString()));

                            ddlCodFrecuencia.SelectedIndex = ddlCodFrecuencia.Items.IndexOf(ddlCodFrecuencia.Items.FindByValue(Modelo.CODFRECUENCIA.ToString()));
                            ddlCodTurno.SelectedIndex = ddlCodTurno.Items.IndexOf(ddlCodTurno.Items.FindByValue(Modelo.CODTURNO.ToString()));
                            ddlCodGrupoRiesgo.SelectedIndex = ddlCodGrupoRiesgo.Items.IndexOf(ddlCodGrupoRiesgo.Items.FindByValue(Modelo.CODGRUPORIESGO.ToString()));
                            ddlCodArea.SelectedIndex = ddlCodArea.Items.IndexOf(ddlCodArea.Items.FindByValue(Modelo.CODAREA.ToString()));

                            ddlCodVinculacionTipo.SelectedIndex = ddlCodVinculacionTipo.Items.IndexOf(ddlCodVinculacionTipo.Items.FindByValue(Modelo.CODVINCULACIONTIPO.ToString()));

                            txtCodDependencia.Text = Modelo.CODDEPENDENCIA;
                            // Each code is written to its box and then resolved to a description.
                            // The lookups are called with the text just set, so the description
                            // always matches the code on screen.
                            txtDependencia.Text = NClasesGenerales.ValidaDependencia(txtCodDependencia.Text);
                            txtCodCentroCosto.Text = Modelo.CODCENTROCOSTO;
                            txtCentroCosto.Text = NClasesGenerales.ValidaCentroCosto(txtCodCentroCosto.Text);
                            txtCodCiudadUbicacionLaboral.Text = Modelo.CODCIUDADUBICACIONLABORAL.ToString();
                            // The city code goes through text and back to Decimal. Text that does
                            // not parse throws, and the catch below turns that into the message.
                            txtCiudadUbicacionLaboral.Text = NClasesGenerales.ValidaCiudad(Decimal.Parse(txtCodCiudadUbicacionLaboral.Text));
                            ddlCodSucursal.SelectedIndex = ddlCodSucursal.Items.IndexOf(ddlCodSucursal.Items.FindByValue(Modelo.CODSUCURSAL.ToString()));
                            txtHorasTrab.Text = Modelo.HORASTRAB.ToString();

                            // The situation is selected and TipoSituacionLaboral is run a second
                            // time, now after ValidaEducador and the other lists are in place.
                            // Note that TipoSituacionLaboral first prefers txtRefSitLabAnt when
                            // that text names a listed situation, which can replace the value
                            // taken from the record.
                            ddlCodSituacionLaboral.SelectedIndex = ddlCodSituacionLaboral.Items.IndexOf(ddlCodSituacionLaboral.Items.FindByValue(Modelo.CODSITUACIONLABORAL.ToString()));
                            TipoSituacionLaboral();

                            // Shows the encargo panel whenever the record has a non-blank encargo
                            // code, whatever flags the situation has. Whitespace-only codes count
                            // as absent.
                            if (Modelo.CODENCARGO != null && !string.IsNullOrWhiteSpace(Modelo.CODENCARGO))
                            {
                                pnlSituacionEncargo.Visible = true;
                                txtCodEncargo.Text = Modelo.CODENCARGO;
                                // Zero is passed as the second argument here, while the esquema
                                // handler passes the selected esquema code.
                                txtEncargo.Text = NClasesGenerales.ValidaCargoEmpresa(txtCodEncargo.Text, Decimal.Zero);
                                if (Modelo.GRADOENCARGO != null && !string.IsNullOrWhiteSpace(Modelo.GRADOENCARGO))
                                    ddlGradoEncargo.SelectedIndex = ddlGradoEncargo.Items.IndexOf(ddlGradoEncargo.Items.FindByValue(Modelo.GRADOENCARGO.ToString()));
                                if (Modelo.BASICOENCARGO != null)
                                    txtBasicoEncargo.Text = Modelo.BASICOENCARGO.Value.ToString();
                                if (Modelo.CODDEPENDENCIAENCARGO != null && !string.IsNullOrWhiteSpace(Modelo.CODDEPENDENCIAENCARGO))
                                {
                                    txtCodDependenciaEncargo.Text = Modelo.CODDEPENDENCIAENCARGO;
                                    txtDependenciaEncargo.Text = NClasesGenerales.ValidaDependencia(txtCodDependenciaEncargo.Text);
                                }
                                if (Modelo.CODCENTROCOSTOENCARGO != null && !string.IsNullOrWhiteSpace(Modelo.CODCENTROCOSTOENCARGO))
                                {
                                    txtCodCentroCostoEncargo.Text = Modelo.CODCENTROCOSTOENCARGO;
                                    txtCentroCostoEncargo.Text = NClasesGenerales.ValidaCentroCosto(txtCodCentroCostoEncargo.Text);
                                }
                            }
                            // For a record that points to another vinculación, the employee of
                            // that vinculación is looked up and shown. The hidden fields carry the
                            // referenced vinculación and detail numbers across postbacks.
                            if (Modelo.REFNUMVINCULACION != null)
                            {
                                pnlReferencia.Visible = true;
                                using (VinculacionBD NVinculacion = new VinculacionBD(Motor))
                                {
                                    decimal Cod = NVinculacion.ObtenerCodEmpleado(Modelo.REFNUMVINCULACION.Value);

                                    txtRefCodEmpleado.Text = Cod.ToString();
                                    hdRefCodEmpleado.Value = Cod.ToString();
                                    txtRefEmpleado.Text = NClasesGenerales.ValidaEmpleado(Cod);
                                    hdRefNumVinculacion.Value = Modelo.REFNUMVINCULACION.Value.ToString();
                                    if (Modelo.REFVINCULACIONDET != null)
                                    {
                                        hdRefVinculaciondet.Value = Modelo.REFVINCULACIONDET.Value.ToString();
                                    }
                                }
                            }

                            txtCodCargoEmpresa.Text = Modelo.CODCARGOEMPRESA;
                            txtCargoEmpresa.Text = NClasesGenerales.ValidaCargoEmpresa(txtCodCargoEmpresa.Text, Decimal.Zero);
                            txtBasico.Text = Modelo.BASICO.ToString();

                            if (Modelo.CODACTOADMINISTRATIVO != null)
                                ddlCodActoAdministrativo.SelectedIndex = ddlCodActoAdministrativo.Items.IndexOf(ddlCodActoAdministrativo.Items.FindByValue(Modelo.CODACTOADMINISTRATIVO.Value.ToString()));

                            if (Modelo.FECHAACTOADMINISTRATIVO != null)
                                txtFechaActoAdministrativo.Text = Modelo.FECHAACTOADMINISTRATIVO.Value.ToShortDateString();

                            if (Modelo.NUMEROACTOADMINISTRATIVO != null && !string.IsNullOrWhiteSpace(Modelo.NUMEROACTOADMINISTRATIVO))
                                txtNumeroActoAdministrativo.Text = Modelo.NUMEROACTOADMINISTRATIVO;

                            if (Modelo.OBS != null && !string.IsNullOrWhiteSpace(Modelo.OBS))
                                txtObs.Text = Modelo.OBS;

                            txtFechaCreacion.Text = Modelo.FECHACREACION.ToShortDateString();

                            // Only the exact value "S" checks the box. Any other value leaves the
                            // box as it was and does not uncheck it.
                            if (Modelo.MANEJAPUNTOS == "S")
                                chkManejaPuntos.Checked = true;

                            // Type 4 marks the record as not confirmed and turns off the
                            // reliquidation mark.
                            if (Modelo.TIPOREG == 4)
                            {

                                chkNoConfirmado.Checked = true;
                                ActivarMarcarReliquidacion(false);
                            }

                            // The flag is stored in Session, not in the control, so it is true
                            // only after loading a type 2 record and stays set for later requests
                            // in the same session.
                            if (Modelo.TIPOREG == 2)
                                Session["Confirmado"] = true;
                            else
                                Session["Confirmado"] = false;
                            #region marcar reliquidación dependiendo del tipo reg (Tipo de Registro: 2 Dias Efectivos, 3 Liquidados totales, 4 No Confirmados, 5 No Afecta Tiempo)
                            // For types 1 to 4 the not-confirmed box is locked. For 1, 2 and 3 it
                            // is also unchecked and reliquidation is switched on. The historical
                            // check is then made through VerificarVinculacionDetHistorico, and
                            // only when the novedad is neither of the two codes; short-circuiting
                            // skips the database call otherwise. Example: type 2, novedad "10",
                            // historical record → Aceptar is disabled and the message is shown.
                            if (Modelo.TIPOREG == 2 || Modelo.TIPOREG == 1 || Modelo.TIPOREG == 3 || Modelo.TIPOREG == 4)
                            {
                                chkNoConfirmado.Enabled = false;
                                if (Modelo.TIPOREG != 4)
                                {
                                    chkNoConfirmado.Checked = false;
                                    ActivarMarcarReliquidacion(true);
                                }

                                if (this.ddlCodVinculacionNovedad.SelectedValue != "16" && this.ddlCodVinculacionNovedad.SelectedValue != "32" && //Novedad 16 = Desvinculación; 32 = Retiro
                                    NVinculacionDet.VerificarVinculacionDetHistorico(Modelo.NUMVINCULACION, Modelo.VINCULACIONDET))//Si es Historico para el registro no se puede actualizar
                                {
                                    this.btnAceptar.Enabled = false;
                                    this.lblMensajes.Text = "Este Registro no puede ser modificado, se encuentra como historico en liquidacion";
                                }

                            }
                            // Records with origin 6 or 8 are flagged as historical and three date
                            // boxes are locked. The liquidation start date stays editable.
                            if (Modelo.ORIGEN.HasValue && (Modelo.ORIGEN.Value == 6 || Modelo.ORIGEN.Value == 8))// 6 = Historico_Adm, 8 = Vinculacion_Desvinculacion_Procesada_Historico
                            {
                                chkHistorico.Checked = true;
                                txtFechaInicial.Enabled = false;
                                txtFechaFinal.Enabled = false;
                                txtFechaFinalLiq.Enabled = false;
                            }
                            // Runs after the branches above, so the last call in this method
                            // always passes false, whatever the type.
                            ActivarMarcarReliquidacion(false);
                            #endregion

                            // The start-date limit is the creation date minus one day, keeping the
                            // time of day. Example: a record created on the 10th gives a limit on
                            // the 9th.
                            txtTipoReg.Text = Modelo.TIPOREG.ToString();
                            this.dFechaIniLimite = Modelo.FECHACREACION;
                            this.dFechaIniLimite = this.dFechaIniLimite.Add(TimeSpan.FromDays(-1));

                            // ValidaEducador may already have hidden and emptied this panel when
                            // "Otras" was not the selected technical area. Stored free text brings
                            // it back and marks its label as required.
                            if (!String.IsNullOrWhiteSpace(Modelo.OTRAAREAEDUCATIVATECNICA))
                            {
                                pnlOtraAreaEducativaTecnica.Visible = true;
                                lblOtraAreaEducativaTecnica.CssClass = "FormaEtiqueta";
                                txtOtraAreaEducativaTecnica.Text = Modelo.OTRAAREAEDUCATIVATECNICA;
                            }


                            // Grades are checked with the record's grade and its encargo grade. An
                            // empty encargo grade is passed as string.Empty, not null.
                            if (!string.IsNullOrWhiteSpace(Modelo.GRADOENCARGO))
                                validarListadoGrados(Modelo.GRADO, Modelo.GRADOENCARGO, false);
                            else
                                validarListadoGrados(Modelo.GRADO, string.Empty, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is shown and nothing is rethrown.
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Busca el la base de datos si la modalidad de trabajo(ddlCodNivelContratacion) requiere fecha fin
        /// </summary>
        public void RequiereFechaFin()
        {
            // Does nothing when the contract-level list is empty, so bRequiereFechaFin keeps its
            // previous value. Only a database answer of "0" sets it to false. An empty answer or
            // any other value sets it to true. Example: "" → true, "1" → true, "0" → false. The
            // same query is sent twice for the same code.
            if (ddlCodNivelContratacion.Items.Count > 0)
            {
                using (VinculacionDetBD NVinculacionDet = new VinculacionDetBD(Motor))
                {
                    if (NVinculacionDet.RequiereFechaFin(Decimal.Parse(ddlCodNivelContratacion.SelectedItem.Value)) == "")
                        bRequiereFechaFin = true;
                    else
                    {
                        if (NVinculacionDet.RequiereFechaFin(Decimal.Parse(ddlCodNivelContratacion.SelectedItem.Value)) == "0")
                            bRequiereFechaFin = false;
                        else
                            bRequiereFechaFin = true;
                    }
                }
            }
        }

    	/// <summary>
    	/// Returns normally when nothing clashes and throws ApplicationException with a user-facing
    	/// text at the first clash found. FechaFin is untyped: when its text reads as a date or
    	/// date-time, retirement is checked at the end date. Otherwise, for example with an empty
    	/// string, it is checked at FechaIni.
    	/// </summary>
    	private void SeEncuentraNovedadesCruzadas(decimal NumVinculacion, DateTime FechaIni, Object FechaFin)
    	{
    		// Setting 2011 holds a comma-separated list of situation codes, with "0" when it is
    		// not set. Example: "3, 7" is split and trimmed to "3" and "7", so a selected
    		// situation "7" triggers the absence check.
    		string ValoresNovedadIncapacidad = Motor.LeerConfiguracion(2011, "0").ToString();

    		using (ClasesGeneralesBD NClasesGenerales = new ClasesGeneralesBD(Motor))
    		{
    			if (Validar.EsFecha(FechaFin.ToString()) || Validar.EsFechaHora(FechaFin.ToString()))
    			{
    				if (NClasesGenerales.ExisteCausaRetiro2(NumVinculacion, DateTime.Parse(FechaFin.ToString())))
    					throw new ApplicationException("No se puede ingresar este tipo de  Novedad de Planta. El Funcionario cuenta con una novedad de Retiro");
    			}
    			else
    			{
    				if (NClasesGenerales.ExisteCausaRetiro2(NumVinculacion, FechaIni))
    					throw new ApplicationException("No se puede ingresar este tipo de  Novedad de Planta. El Funcionario cuenta con una novedad de Retiro");
    			}

    			if(ValoresNovedadIncapacidad.Split(',').Select(s => s.Trim()).Contains(ddlCodSituacionLaboral.SelectedItem.Value))
    			{
    				if (NClasesGenerales.ExisteNovedadIncapacidad2(NumVinculacion, FechaIni))
    					throw new ApplicationException("No se puede ingresar este tipo de  Novedad de Planta. El Funcionario se encuentra en una novedad de Ausencias");

    			}

    			// The vacation check gets both dates and receives FechaFin exactly as it came in.
    			if (NClasesGenerales.EsFechaEnVacaciones(NumVinculacion, FechaIni, FechaFin))
    				throw new ApplicationException("No se puede ingresar este tipo de  Novedad de Planta. El Funcionario se encuentra en vacaciones");

    			if (FechaFin != (object)"")
    			{
    				if (NClasesGenerales.EsFechaEnVacaciones(NumVinculacion, FechaIni, FechaFin))
    					throw new ApplicationException("No se puede ingresar este tipo de  Novedad de Planta. El Funcionario se encuentra en vacaciones");
    			}
    		}
    	}
        #endregion

        #region Eventos

        /// <summary>
        /// Manejo del evento SelectedIndexChanged del control  ddlCodNivelContratacion
        /// Habilita o deshabilita fecha fin.
        /// </summary>            
        private void ddlCodNivelContratacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Recomputes the end-date flag from the newly selected contract level.
            RequiereFechaFin();
        }

        /// <summary>
        /// Writes the monthly hours the database gives for the selected dedication straight into
        /// txtHorasTrab. The dedication value must parse as a decimal.
        /// </summary>
        private void HorasMes()
        {
            using (VinculacionDetBD NVinculacionDet = new VinculacionDetBD(Motor))
            {
                txtHorasTrab.Text = NVinculacionDet.HorasMes(Decimal.Parse(ddlCodDedicacionLaboral.SelectedItem.Value));
            }
        }

        /// <summary>
        /// Metodo que habilita los controles de FechaLiqRetroActivo cuando el esquema de pago 
        /// es de contratistas y deshabilita cuado es planta
        /// </summary>
        private void ManejoContratistas()
        {
            // An empty list or an empty database answer leaves bManejoContratistas unchanged.
            // Otherwise "C" sets it to false and any other type sets it to true.
            if (ddlCodEsquema.Items.Count > 0)
            {
                string TipoEsquema = "";
                using (VinculacionDetBD NVinculacionDet = new VinculacionDetBD(Motor))
                {
                    TipoEsquema = NVinculacionDet.ManejoContratistas
                        (Decimal.Parse(ddlCodEsquema.SelectedItem.Value));
                }
                if (TipoEsquema != "")
                {
                    if (TipoEsquema == "C")
                        bManejoContratistas = false;
                    else
                        bManejoContratistas = true;
                }
            }
        }

        /// <summary>
        /// Handles a change of esquema in order: the contractor flag, the educator panel, optional
        /// occurrence-driven toggles, the configured cargo check, the esquema-frequency validation,
        /// and then the nombramiento and encargo origins.
        /// </summary>
        private void ddlCodEsquema_SelectedIndexChanged(object sender, EventArgs e)
        {
            ManejoContratistas();
            ValidaEducador();

            // Applies only to automatic occurrence filling while inserting with sTipoInsercion at
            // 0. Esquema "1" locks the grade and opens the shift, and any other esquema does the
            // opposite. Short-circuiting means sTipoInsercion is parsed only when the earlier
            // conditions hold.
            if (chkAplicaOcurrencia.Checked && isAutoFillOcurrence && sModo.Equals("I") && decimal.Parse(sTipoInsercion) == 0)
            {
                if (ddlCodEsquema.SelectedValue.Equals("1"))
                {

                    ddlGrado.Enabled = false;
                    ddlCodTurno.Enabled = true;
                }
                else
                {
                    ddlGrado.Enabled = true;
                    ddlCodTurno.Enabled = false;
                }
            }
            // This yields "1" only when the esquema is listed under alias IXDEDOR_DESQU, otherwise
            // the default "0". Setting 6424 must also be "S".
            string parametriacion = Motor.LeerEscalar($"SELECT {Motor.Sql.ConvNumber("1")} FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'IXDEDOR_DESQU' AND CODENTRADA = {Motor.Sql.Numero(this.ddlCodEsquema.SelectedValue)}", "0").ToString();
            // When both conditions hold, the risk group is forced to the code stored under
            // VINCDETCONF / CONFGRUPORIESGO, with "0" when none is stored. Setting SelectedValue
            // to a code that is not in the loaded list raises ArgumentOutOfRangeException, so that
            // code must exist among the risk groups.
            if (parametriacion == "1" && Motor.LeerConfiguracion(6424, "N") == "S")
            {
                var grupoRiesgo = Motor.LeerEscalar($"SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = 'VINCDETCONF' AND CODENTRADA = {Motor.Sql.Cadena("CONFGRUPORIESGO")}", "0").ToString();
                ddlCodGrupoRiesgo.SelectedValue = grupoRiesgo;

                using (var nClasesGenerales = new ClasesGeneralesBD(Motor))
                {

                    // The cargo is validated against the selected esquema. An empty result means
                    // the cargo does not belong to it.
                    string cod = nClasesGenerales.ValidaCargoEmpresa(txtCodCargoEmpresa.Text, Convert.ToDecimal(this.ddlCodEsquema.SelectedValue));
                    string sErrorCargoenNomina = String.Empty;

                    // Only runs when a cargo code has been typed. With no cargo, the message set
                    // below is empty and clears any earlier message.
                    if (String.IsNullOrEmpty(sErrorCargoenNomina) && !string.IsNullOrEmpty(txtCodCargoEmpresa.Text))
                    {
                        // A mismatch clears the cargo description and the salary, moves the grade
                        // back to the first item, and under setting 6226 reloads the grades with
                        // no filter.
                        if (cod == "")
                        {
                            sErrorCargoenNomina = "El cargo seleccionado no corresponde al esquema de pago diligenciado. Por favor valide la información ingresada.";
                            txtCargoEmpresa.Text = "";
                            if (this.ddlGrado.Items.Count > 0)
                                this.ddlGrado.SelectedIndex = 0;
                            txtBasico.Text = string.Empty;
                            if (Motor.LeerConfiguracion(6226, "N") == "S") 
                            { 
                              validarListadoGrados(string.Empty, string.Empty, false); 
                            }
                        }
                        else
                        {
                            // A match shows the description, clears the salary and revalidates
                            // grades using the grade text currently selected, or empty when the
                            // grade list has no items.
                            txtCargoEmpresa.Text = cod;
                            txtBasico.Text = string.Empty;
                            validarListadoGrados(ddlGrado.Items.Count > 0 ? ddlGrado.SelectedItem.Text : string.Empty, string.Empty, false);
                        }
                    }
                    this.lblMensajes.Text = sErrorCargoenNomina;
                }
            }
            // Setting 6545 switches on the esquema-frequency-sucursal validation for the new
            // esquema.
            if (Motor.LeerConfiguracion(6545, "N").Equals("S")) { ValidarEsquemaFrecuenciaSecuencia(ddlCodEsquema.SelectedValue); }

            // When the form was opened from a nombramiento, the occurrence handler is run again
            // with null arguments. For esquemas other than "1", the level is reselected from the
            // CodNivelDicta request parameter, and an unlisted value clears it.
            if (!string.IsNullOrEmpty(this.sOrigenNombramiento))
            {
                txtCodOcurrencia_TextChanged(null, null);

                if (!this.ddlCodEsquema.SelectedItem.Value.Equals("1"))
                    this.ddlCodNivelDicta.SelectedIndex = this.ddlCodNivelDicta.Items.IndexOf(ddlCodNivelDicta.Items.FindByValue(this.Request.Params["CodNivelDicta"]));
            }

            // For encargo origins this reruns TipoSituacionLaboral, which refills the encargo
            // fields from Session.
            if (this.sOrigenEncargo == "S")
            {
                this.TipoSituacionLaboral();
            }
        }

        /// <summary>
        /// Acciones cuando se cambia el valor de ddlCodNivelEducacion.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void handleIndexChangedCodNivelEducacion(object sender, EventArgs e)
        {
            // A new education level revalidates grades with empty grade values.
            validarListadoGrados(string.Empty, string.Empty, false);
        }

        /// <summary>
        /// Metodo que habilita los controles de Area Educativa y Nivel de Educación cuando 
        /// el esquema de pago es de EDUCADORES y deshabilita cuado no lo es 
        /// </summary>
        private void ValidaEducador()
        {
            // The database type for the selected esquema decides the branch. Non-zero shows the
            // education panel and reloads three lists every time, which replaces any earlier
            // selection in them. The "Otras" test compares the visible text literally.
            decimal TipoEsquema;
            TipoEsquema = 0;
            using (VinculacionDetBD NVinculacionDet = new VinculacionDetBD(Motor))
            {
                TipoEsquema = NVinculacionDet.ValidaEducador(Decimal.Parse(ddlCodEsquema.SelectedItem.Value));
            }
            if (TipoEsquema != 0)
            {
                pnlEsquemaPago.Visible = true;
                cargarDDLAreaEducativa(new AreaEducativaLsSel(Motor, false));
                cargarDDLAreaEducativaTecnica(new AreaEducativaTecnicaLsSel(Motor, false));
                cargarDDLNivelDicta(new NivelDictaLsSel(Motor, false));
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
            else
            {
                // Non-educator esquemas hide the panel and, under setting 6226, reset the grade
                // list.
                pnlEsquemaPago.Visible = false;
                if (Motor.LeerConfiguracion(6226, "N") == "S") { validarListadoGrados(string.Empty, string.Empty, false); };
            }
        }

        /// <summary>
        /// Only changes label styles, marking the three act fields as required or optional
        /// according to the configured rule code. Nothing here checks the values.
        /// </summary>
        private void ObligaActosAdministratrivosEtiqueta()
        {
            UtilHGBD NUtilHG = new UtilHGBD(Motor);
            bool bObligatorio = NUtilHG.EsObligatorio(sCodObligatorioActoAdm);
            if (bObligatorio)
            {
                lblActoAdministrativo.CssClass = "FormaEtiqueta hg-etiqueta";
                lblFechaActoAdministrativo.CssClass = "FormaEtiqueta hg-etiqueta";
                lblNumeroActoAdministrativo.CssClass = "FormaEtiqueta hg-etiqueta";
            }
            else
            {
                lblActoAdministrativo.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
                lblFechaActoAdministrativo.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
                lblNumeroActoAdministrativo.CssClass = "FormaEtiquetaOpcional hg-etiqueta";
            }
        }

        /// <summary>
        /// Método para el manejo de la visualizacion de controles dependiendo del Tipo de la
        /// Situacion Laboral.
        /// </summary>
        private void TipoSituacionLaboral()
        {
            // A previous situation kept in txtRefSitLabAnt takes priority, but only when it names
            // an item in the list.
            if (!string.IsNullOrWhiteSpace(txtRefSitLabAnt.Text) &&
                ddlCodSituacionLaboral.Items.FindByValue(txtRefSitLabAnt.Text) != null)
                ddlCodSituacionLaboral.SelectedValue = txtRefSitLabAnt.Text;

            // The default captions are restored first, so a provisional or trial-period caption
            // from an earlier call does not stay.
            lblCodDependenciaEncargo.Text = "Dependencia Encargo";
            lblCodCentroCostoEncargo.Text = "Centro Costo Encargo";
            lblCodEncargo.Text = "Encargo";
            lblGradoEncargo.Text = "Grado";
            lblBasicoEncargo.Text = "Básico";

            int iTipoSituacionLaboral;

            using (VinculacionDetBD NVinculacion = new VinculacionDetBD(Motor))
            {
                // A blank selected value counts as type 0, which hides both panels below and
                // clears their fields.
                if (!string.IsNullOrWhiteSpace(ddlCodSituacionLaboral.SelectedItem.Value))
                    iTipoSituacionLaboral = NVinculacion.TipoSituacionLaboral(Decimal.Parse(ddlCodSituacionLaboral.SelectedItem.Value));
                else
                    iTipoSituacionLaboral = 0;
            }

            // The type is a bit set. Bit 4 shows the reference panel and bit 1 the encargo panel.
            // Example: type 5 shows both, and type 1 shows only the encargo panel and clears the
            // reference employee.
            if ((iTipoSituacionLaboral & 4) == 4)
            {
                pnlReferencia.Visible = true;
            }
            else
            {
                txtRefCodEmpleado.Text = string.Empty;
                txtRefEmpleado.Text = string.Empty;
                pnlReferencia.Visible = false;
            }

            if ((iTipoSituacionLaboral & 1) == 1)
            {
                pnlSituacionEncargo.Visible = true;
                // Situation "24" uses provisional-appointment captions.
                if (ddlCodSituacionLaboral.SelectedValue.Equals("24"))
                {
                    lblCodDependenciaEncargo.Text = "Dependencia Provisionalidad";
                    lblCodCentroCostoEncargo.Text = "Centro Costo Provisionalidad";
                    lblCodEncargo.Text = "Cargo Provisionalidad";
                    lblGradoEncargo.Text = "Grado Provisionalidad";
                    lblBasicoEncargo.Text = "Básico Provisionalidad";
                }
            }
            else
            {
                txtCodEncargo.Text = string.Empty;
                txtBasicoEncargo.Text = string.Empty;
                ddlGradoEncargo.SelectedIndex = -1;
                txtCodDependenciaEncargo.Text = string.Empty;
                txtDependenciaEncargo.Text = string.Empty;
                txtCodCentroCostoEncargo.Text = string.Empty;
                txtCentroCostoEncargo.Text = string.Empty;
                pnlSituacionEncargo.Visible = false;
            }

            // With occurrences on, the reference occurrence is offered only while either panel is
            // visible and is emptied otherwise.
            if (chkAplicaOcurrencia.Checked)
            {
                EvbeLio.EO.Proceso.ClasesGeneralesPrc nClasesGenerales = new EvbeLio.EO.Proceso.ClasesGeneralesPrc(Motor);
                if (pnlReferencia.Visible || pnlSituacionEncargo.Visible)
                    pnlOcurrenciaRef.Visible = true;
                else
                {
                    pnlOcurrenciaRef.Visible = false;
                    txtCodOcurrenciaRef.Text = string.Empty;
                    txtOcurrenciaRef.Text = string.Empty;
                    if (!string.IsNullOrEmpty(txtCodOcurrenciaRef.Text))
                        txtOcurrenciaRef.Text = nClasesGenerales.ValidarOcurrencia(txtCodOcurrenciaRef.Text, "ocurrencia");
                }
                // With a reference, the reference occurrence is locked, the main occurrence panel
                // is hidden and its code is taken from txtCodOcurrenciaActual. Its description is
                // looked up again only in auto-fill insert mode. Without a reference, the
                // occurrence fields are unlocked and txtOcurrencia receives the text of
                // txtCodOcurrenciaActual.
                if (pnlReferencia.Visible)
                {
                    this.txtCodOcurrenciaRef.ReadOnly = true;
                    this.btnOcurrenciaRef.Enabled = false;
                    this.pnlOcurrencia.Visible = false;
                    this.txtCodOcurrencia.Text = txtCodOcurrenciaActual.Text; ;
                    this.txtOcurrencia.Text = string.Empty;

                    if (chkAplicaOcurrencia.Checked && isAutoFillOcurrence && sModo.Equals("I") && decimal.Parse(sTipoInsercion) == 0)
                        if (!string.IsNullOrEmpty(txtCodOcurrencia.Text))
                            txtOcurrencia.Text = nClasesGenerales.ValidarOcurrencia(txtCodOcurrencia.Text, "ocurrencia");
                }
                else
                {
                    this.txtCodOcurrenciaRef.ReadOnly = false;
                    this.btnOcurrenciaRef.Enabled = true;
                    this.pnlOcurrencia.Visible = true;
                    this.txtOcurrencia.Text = txtCodOcurrenciaActual.Text;
                }
            }

    #region situacion laboral.

            // Setting 1302 lists trial-period situation codes. Unlike setting 2011 they are not
            // trimmed, so "3, 7" matches "3" but not "7". These captions come after the
            // provisional ones and override them for a code that is in both.
            string codigosENAEP = Motor.LeerConfiguracion(1302, "0");
            var lstCodigosENAEP = codigosENAEP.Split(',');
            if (lstCodigosENAEP.Contains(this.ddlCodSituacionLaboral.SelectedItem.Value))
            {
                this.lblCodDependenciaEncargo.Text = "Dependencia Periodo de Prueba";
                this.lblCodCentroCostoEncargo.Text = "Centro Costo Periodo de Prueba";
                this.lblCodEncargo.Text = "Cargo Periodo de Prueba";
                this.lblGradoEncargo.Text = "Grado Periodo de Prueba";
                this.lblBasicoEncargo.Text = "Básico Periodo de Prueba";
            }

    #endregion

            // Encargo origins refill the encargo, dependency and reference occurrence codes from
            // Session and fire their change handlers to resolve descriptions. Those Session
            // entries must exist, because calling ToString on a missing entry throws. The
            // reference employee is read only when the reference panel is visible.
            if (sOrigenEncargo == "S")
            {
                this.txtCodEncargo.Text = Session["CodEncargo"].ToString();
                this.txtCodEncargo_TextChanged(this.txtCodEncargo, EventArgs.Empty);
                this.txtCodDependenciaEncargo.Text = Session["CodDependenciaEncargo"].ToString();
                this.txtCodDependenciaEncargo_TextChanged(this.txtCodDependenciaEncargo, EventArgs.Empty);
                this.txtCodOcurrenciaRef.Text = Session["CodOcurrenciaEncargo"].ToString();
                this.txtCodOcurrenciaRef_TextChanged(this.txtCodOcurrenciaRef, EventArgs.Empty);
                if (pnlReferencia.Visible)
                {
                    this.txtRefCodEmpleado.Text = Session["CodEmpleadoRef"].ToString();
                    this.txtReferenciaCodEmpleado_TextChanged(this.txtRefEmpleado, EventArgs.Empty);
                }
            }
        }
        private void ddlCodSituacionLaboral_SelectedIndexChanged(object sender, EventArgs e)
        {
            TipoSituacionLaboral();
        }

        private void ddlCodSucursal_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Needs setting 6545 and a selected esquema. When the esquema has no
            // frequency-sucursal rows, the centro costo button keeps its current onclick script.
            if (Motor.LeerConfiguracion(6545, "N").Equals("S") && !string.IsNullOrEmpty(this.ddlCodEsquema.SelectedValue))
            {
                DataTable ValoresEsqFrecSuc = null;

                using (var NVinculacionDet = new VinculacionDetBD(Motor))
                    ValoresEsqFrecSuc = NVinculacionDet.ObtenerValoresEsqFrecSuc(this.ddlCodEsquema.SelectedValue);

                if (ValoresEsqFrecSuc?.Rows.Count > 0) // puede que no haya aplicado validacion de esquema-frecuencia
                {
                    var selectedSucursal = this.ddlCodSucursal.SelectedValue;
                    var esqSuc = ValoresEsqFrecSuc.Rows[0]["SUCURSAL"]?.ToString();


                    // The first row decides. An empty or DBNull SUCURSAL gives the plain search.
                    // Otherwise the search is limited to the sucursal selected now.
                    if (string.IsNullOrEmpty(esqSuc))
                    {
                        this.btnCodCentroCosto.Attributes["onclick"] = BuscarPPJs.BuscarCentroCosto_TPPIl(
                            "", this.txtCodCentroCosto.ClientID, this.txtCentroCosto.ClientID
                            );
                    }
                    else
                    {
                        this.btnCodCentroCosto.Attributes["onclick"] =
                            BuscarPPJs.BuscarCentroCostoEsqFrecSuc_TPPIl("",
                            this.txtCodCentroCosto.ClientID,
                            this.txtCentroCosto.ClientID,
                            selectedSucursal);
                    }
                }
            }
            else
            {
                // Without the setting or an esquema, the plain centro costo search is used.
                this.btnCodCentroCosto.Attributes["onclick"] = BuscarPPJs.BuscarCentroCosto_TPPIl("", this.txtCodCentroCosto.ClientID, this.txtCentroCosto.ClientID);
            }
        }

        private void btnCodEmpleado_Click(object sender, EventArgs e)
        {
            using (VinculacionDetBD NVinculacionDet = new VinculacionDetBD(Motor))
            {
                // For origin "N", only the employee's vinculaciones that have no detail rows yet
                // are listed. The code goes through Decimal.Parse before being joined into the
                // filter, so only numeric text reaches it, and other text throws FormatException.
                if (sOrigen == "N")
                    cargarDDLVinculacion(new VinculacionLsSel(Motor, false), " not exists (Select * From VinculacionDet_TPP VD Where VD.CodEmpleado = V.CodEmpleado "
                    + " and V.NumVinculacion = VD.NumVinculacion) and V.CodEmpleado = " + Decimal.Parse(txtCodEmpleado.Text).ToString());

                // The pending insert type "2" is resolved once to "0" or "1" from the employee's
                // data. "0" is the value that the auto-fill checks elsewhere in this control
                // require.
                if (sTipoInsercion == "2")
                {
                    if (NVinculacionDet.CalculaTipoInsercion(Decimal.Parse(txtCodEmpleado.Text)) == 0)
                        sTipoInsercion = "0";
                    else
                        sTipoInsercion = "1";
                }
            }
        }

        /// <summary>
        /// Nothing happens unless the start date is a valid date, because the salary depends on it.
        /// The grade tied to the cargo is selected, and the salary for that cargo, grade, start
        /// date and esquema is then scaled by the worked hours and rounded to a whole number.
        /// Decimal.Round rounds halves to even, so 2500.5 becomes 2500 and 2501.5 becomes 2502.
        /// </summary>
        private void btnCodCargoEmpresa_Click(object sender, EventArgs e)
        {
            string cod = "";
            if (txtFechaInicial.Text != "" && Validar.EsFecha(txtFechaInicial.Text))
            {
                using (VinculacionDetBD NVinculacionDet = new VinculacionDetBD(Motor))
                {
                    cod = NVinculacionDet.BuscarGrado(txtCodCargoEmpresa.Text);
                    if (cod != "")
                    {
                        ddlGrado.SelectedIndex = ddlGrado.Items.IndexOf(ddlGrado.Items.FindByValue(cod));

                        if (NVinculacionDet.CalculaSalario(txtCodCargoEmpresa.Text, ddlGrado.SelectedItem.Value, txtFechaInicial.Text, ddlCodEsquema.SelectedValue) != "")
                        {
                            using (VinculacionDetPrc NVincDet = new VinculacionDetPrc(Motor))
                            {
                                txtBasico.Text = Convert.ToString(
                                    Decimal.Round(
                                    NVincDet.BasicoMesCalculado(Decimal.Parse(txtHorasTrab.Text),
                                    Decimal.Parse(
                                    NVinculacionDet.CalculaSalario(
                                    txtCodCargoEmpresa.Text, ddlGrado.SelectedItem.Value, txtFechaInicial.Text, this.ddlCodEsquema.SelectedValue))), 0));
                            }
                        }
                        else
                            txtBasico.Text = "";
                    }
                    else
                    {
                        // A cargo with no linked grade unlocks the grade list, selects its first
                        // item and clears the salary.
                        ddlGrado.Enabled = true;
                        txtBasico.Text = "";
                        ddlGrado.SelectedIndex = 0;
                    }
                }
            }
        }
        #endregion

    }
}
