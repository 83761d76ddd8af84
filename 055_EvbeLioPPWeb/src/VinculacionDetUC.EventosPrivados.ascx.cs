/*
 * Handlers for the text-change events of the employment-link detail control. Each one checks a
 * typed code, looks up its description through the database helper classes, fills the matching
 * description box, and ends by writing one message to lblMensajes, which replaces whatever an
 * earlier handler left there. The reference-employee handler does the most work: it checks the
 * reference, loads assignment data through CargarDatosEncargo when the situation type asks for it,
 * and can fill the dependency, cargo, area, grade or turno from the reference's occurrence,
 * calling other handlers directly as it goes. The employee and dependency handlers both clear the
 * occurrence boxes, so an occurrence must be picked again after either of those codes changes.
 */
using EOProceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;

namespace EvbeLio.PP.Web
{
    /// <summary>
    /// Clase del form VinculacionDetUC para el manejo de controles
    /// </summary>
    public partial class VinculacionDetUC : IUserControl
    {
        #region ----  Eventos Privados  -----


        /// <summary>
        /// Evento que se desencadena al cambiar el Empleado
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            // sEmpleado stays empty when the code is blank or not numeric, so an empty value after
            // the lookup only means "not found" once the format checks have passed.
            String sEmpleado = "";

            // Changing the employee clears any occurrence shown so far, so an occurrence picked
            // for a previous employee is not kept.
            this.txtCodOcurrencia.Text= string.Empty;
            this.txtOcurrencia.Text= string.Empty;

            using (ClasesGeneralesBD bdVinculacion = new ClasesGeneralesBD(this.Motor))
            {
                // The lookup runs only for non-empty numeric text, so decimal.Parse here never
                // receives text that fails Validar.EsNumero.
                if (this.txtCodEmpleado.Text != "" && Validar.EsNumero(this.txtCodEmpleado.Text))
                    sEmpleado = bdVinculacion.ValidaEmpleado(decimal.Parse(this.txtCodEmpleado.Text));
                else
                    sEmpleado = "";
            }
            // The label and the description box are cleared before the checks, so a valid code
            // leaves no earlier error on screen.
            this.lblMensajes.Text = "";
            this.txtEmpleado.Text = "";
            String sMensaje = "";
            // A blank or non-numeric code gives the format message. Only a well-formed code moves
            // on to the existence check below.
            if (this.txtCodEmpleado.Text == "" || !Validar.EsNumero(this.txtCodEmpleado.Text))
                sMensaje = "El Código del Empleado no es válido";
            if (sMensaje == "" && this.txtCodEmpleado.Text != "")
            {
                // An empty lookup result with a well-formed code means no such employee. Otherwise
                // the name is shown and the dependent loads run.
                if (sEmpleado == "")
                    sMensaje = "El Empleado no existe";
                else
                {
                    this.txtEmpleado.Text = sEmpleado;
                    // When sOrigen is "N", the link dropdown is reloaded with a filter that keeps
                    // only this employee's links that have no row yet in VinculacionDet_TPP. For
                    // employee 123 the filter ends in "V.CodEmpleado = 123".
                    if (sOrigen == "N")
                        cargarDDLVinculacion(new VinculacionLsSel(Motor, false), " not exists (Select * From VinculacionDet_TPP VD Where VD.CodEmpleado = V.CodEmpleado  and V.NumVinculacion = VD.NumVinculacion) and V.CodEmpleado    = " + decimal.Parse(txtCodEmpleado.Text.ToString()));
                    // A value of "2" is resolved once the employee is known: "0" when
                    // CalculaTipoInsercion returns zero, otherwise "1". Because the result is no
                    // longer "2", this handler does not recompute it on later employee changes.
                    if (sTipoInsercion == "2")
                    {
                        using (VinculacionDetBD bdVinculacionDet = new VinculacionDetBD(Motor))
                        {
                            if (bdVinculacionDet.CalculaTipoInsercion(decimal.Parse(this.txtCodEmpleado.Text)) == decimal.Zero)
                                this.sTipoInsercion = "0";
                            else
                                this.sTipoInsercion = "1";
                        }
                    }
                }
            }
            // Setting the message last means an empty message clears the label, and a real one is
            // the only text shown.
            this.lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Evento que se desencadena al cambiar la Dependencia
        /// </summary>
        protected void txtCodDependencia_TextChanged(object sender, System.EventArgs e)
        {
            // sDependencia collects the name from whichever lookup runs. It stays empty if the
            // code box is blank.
            String sDependencia = "";

            // As with the employee, any previously chosen occurrence is dropped when the
            // dependency changes.
            this.txtCodOcurrencia.Text= string.Empty;
            this.txtOcurrencia.Text= string.Empty;

            // Occurrence buttons are reloaded unless all of these hold: chkAplicaOcurrencia is
            // checked, isAutoFillOcurrence is set, sModo is "I" and sTipoInsercion parses to zero.
            // For example, in mode "I" with autofill on and sTipoInsercion "1", the buttons are
            // reloaded. With "0" they are not. sTipoInsercion must be numeric text for
            // decimal.Parse to succeed.
            if (!(chkAplicaOcurrencia.Checked && isAutoFillOcurrence && sModo.Equals("I")) || decimal.Parse(sTipoInsercion) != decimal.Zero)
            {
                CargarBotonesOcurrencia();
            }
            try
            {
                // In historical mode the name comes only from ClasesGeneralesPrc, and there is no
                // vigencia check. A blank code leaves the label and both boxes untouched.
                if (this.chkHistorico.Checked)
                {
                    using (ClasesGeneralesPrc bdDependencia = new ClasesGeneralesPrc(this.Motor))
                    {
                        if (this.txtCodDependencia.Text != "")
                        {
                            // Configuration 6256, which defaults to "N" and is compared
                            // case-insensitively, picks the lookup. "N" uses the name regardless
                            // of current state. Any other value uses DescripcionDependencia.
                            if (Motor.LeerConfiguracion(6256, "N").Equals("N", StringComparison.OrdinalIgnoreCase))
                                sDependencia = bdDependencia.DarNombreDependenciaSinImportarEstadoActual(this.txtCodDependencia.Text);
                            else
                                sDependencia = bdDependencia.DescripcionDependencia(this.txtCodDependencia.Text);
                            // When the dependency is not found, both the code and the name are
                            // cleared, so the bad code does not stay in the box.
                            if (sDependencia == "")
                            {
                                this.lblMensajes.Text = "La Dependencia no existe";
                                this.txtDependencia.Text = "";
                                this.txtCodDependencia.Text = "";
                            }
                            else
                                this.txtDependencia.Text = sDependencia;
                        }
                    }
                }
                else
                {
                    // In normal mode ValidaDependencia is tried first. Only when it returns
                    // nothing does the code fall back to the same configuration-driven lookups
                    // used in historical mode.
                    using (ClasesGeneralesBD bdVinculacion = new ClasesGeneralesBD(this.Motor))
                    {
                        if (this.txtCodDependencia.Text != "")
                            sDependencia = bdVinculacion.ValidaDependencia(this.txtCodDependencia.Text);
                    }
                    this.lblMensajes.Text = "";
                    this.txtDependencia.Text = "";
                    String sMensajes = "";
                    // A blank code is reported as invalid here, unlike historical mode, where a
                    // blank code is ignored.
                    if (this.txtCodDependencia.Text == "")
                        sMensajes = "El Código de la Dependencia no es válido";
                    if (sMensajes == "" && this.txtCodDependencia.Text != "")
                    {
                        if (sDependencia == "")
                        {
                            // A name found only by this fallback prevents the "no existe" message,
                            // but it is not copied into txtDependencia.
                            using (ClasesGeneralesPrc bdDependencia = new ClasesGeneralesPrc(this.Motor))
                            {
                                if (Motor.LeerConfiguracion(6256, "N").Equals("N", StringComparison.OrdinalIgnoreCase))
                                    sDependencia = bdDependencia.DarNombreDependenciaSinImportarEstadoActual(this.txtCodDependencia.Text);
                                else
                                    sDependencia = bdDependencia.DescripcionDependencia(this.txtCodDependencia.Text);
                            }
                            if (sDependencia == "")
                                sMensajes = "La Dependencia no existe";
                        }
                        else
                            this.txtDependencia.Text = sDependencia;
                    }
                    this.lblMensajes.Text = sMensajes;
                    // The vigencia check runs only when no message was set and the start date
                    // parses as a date. A dependency that is not in force on that date raises
                    // ApplicationException, which the catch turns into the label text.
                    if(string.IsNullOrEmpty(sMensajes) && Validar.EsFecha(txtFechaInicial.Text))
                    {
                        using (VinculacionDetPrc vinculacionDetBD = new VinculacionDetPrc(Motor))
                        {
                            bool respuestaFacadaVigente = vinculacionDetBD.EsDependenciaVigente(this.txtCodDependencia.Text, Fecha.ParseFecha(txtFechaInicial.Text));
                            if (!respuestaFacadaVigente)
                                throw new System.ApplicationException("La dependencia no es vigente para la fecha inicial seleccionada");
                        }
                    }
                }
            }
            catch (System.ApplicationException ex)
            {
                // Both catch blocks pass the exception to UtilHGPrc.EventoCatch with module "PP"
                // and this control's name, and show the text it returns in lblMensajes.
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "VinculacionDetUC");
            }
            catch (System.Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "VinculacionDetUC");
            }
        }

        /// <summary>
        /// Evento que se desencadena al cambiar el CentroCosto
        /// </summary>
        private void txtCodCentroCosto_TextChanged(object sender, System.EventArgs e)
        {
            // Unlike the employee handler, the lookup below runs even when the code box is blank.
            String sCentroCosto = "";
            using (ClasesGeneralesBD bdVinculacion = new ClasesGeneralesBD(this.Motor))
            {
                // Configuration 6545 is compared exactly to "S", case-sensitively. Any other
                // value, including the default "N", uses plain ValidaCentroCosto. With "S", the
                // selected scheme's frequency values can restrict validation to a branch.
                if (!Motor.LeerConfiguracion(6545, "N").Equals("S"))
                {
                    sCentroCosto = bdVinculacion.ValidaCentroCosto(this.txtCodCentroCosto.Text);
                }
                else
                {
                    DataTable dtaEsquemaFrecuencia;
                    using (VinculacionDetBD  bdVincDet = new VinculacionDetBD (this.Motor))
                    {
                        // Frequency values are read for the value currently selected in
                        // ddlCodEsquema, so the scheme should be chosen before the cost center is
                        // typed.
                        dtaEsquemaFrecuencia = bdVincDet.ObtenerValoresEsqFrecSuc(this.ddlCodEsquema.SelectedValue);
                    }
                    // The null-conditional makes a null table compare as false, so a null table
                    // and an empty table both fall back to plain validation.
                    if (dtaEsquemaFrecuencia?.Rows.Count > 0)
                    {
                        // Only the first row's SUCURSAL is used. A database null gives an empty
                        // string through ToString, which also falls back to plain validation.
                        string Sucursal = dtaEsquemaFrecuencia.Rows[0]["SUCURSAL"]?.ToString();

                        sCentroCosto = string.IsNullOrEmpty(Sucursal) ? bdVinculacion.ValidaCentroCosto(this.txtCodCentroCosto.Text)
                                                                      : bdVinculacion.ValidaCentroCostoEsqFrecSuc(this.txtCodCentroCosto.Text, Sucursal);
                    }
                    else
                    {
                        sCentroCosto = bdVinculacion.ValidaCentroCosto(this.txtCodCentroCosto.Text);
                    }
                } 
            }
            this.lblMensajes.Text = "";
            this.txtCentroCosto.Text = "";
            String sMensaje = "";
            if (this.txtCodCentroCosto.Text == "")
                sMensaje = "El Código del Centro Costo no es válido";
            // An existing code fills the description. A missing code gives "no existe".
            if (sMensaje == "" && this.txtCodCentroCosto.Text != "")
            {
                if (sCentroCosto == "")
                    sMensaje = "El Centro de Costo no existe";
                else
                    this.txtCentroCosto.Text = sCentroCosto;
                // The active check runs even when the cost center was not found, and its message
                // then replaces "no existe". When chkHistorico is checked the inactive message is
                // never set. For example, an existing but inactive code with chkHistorico
                // unchecked shows its name together with the inactive message.
                using (ClasesGeneralesBD bdClGenBD  = new ClasesGeneralesBD (this.Motor))
                {
                    if (!bdClGenBD.ValidarCentroCostoActivo(this.txtCodCentroCosto.Text) && !chkHistorico.Checked)
                        sMensaje = "El Centro Costo ingresado se encuentra inactivo.";
                }
            }
            // Only the last message set survives. An empty message clears the label.
            this.lblMensajes.Text = sMensaje;

        }

        /// <summary>
        /// Evento que se desencadena al cambiar la Ciudad de Ubicación Laboral
        /// </summary>
        private void txtCodCiudadUbicacionLaboral_TextChanged(object sender, System.EventArgs e)
        {
            // The city lookup runs only for non-empty numeric codes, as in the employee handler.
            String sCiudadUbicacionLaboral = "";
            using (ClasesGeneralesBD bdVinculacion = new ClasesGeneralesBD(this.Motor))
            {
                if (this.txtCodCiudadUbicacionLaboral.Text != "" && Validar.EsNumero(this.txtCodCiudadUbicacionLaboral.Text))
                    sCiudadUbicacionLaboral = bdVinculacion.ValidaCiudad(decimal.Parse(this.txtCodCiudadUbicacionLaboral.Text));
            }
            this.lblMensajes.Text = "";
            this.txtCiudadUbicacionLaboral.Text = "";
            String sMensaje = "";
            // Blank or non-numeric text gives the format message. A well-formed code that is not
            // found gives "no existe". Otherwise the city name fills the description.
            if (this.txtCodCiudadUbicacionLaboral.Text == "" || !Validar.EsNumero(this.txtCodCiudadUbicacionLaboral.Text))
                sMensaje = "El Código de la Ciudad de Ubicación Laboral no es válido";
            if (sMensaje == "" && this.txtCodCiudadUbicacionLaboral.Text != "")
            {
                if (sCiudadUbicacionLaboral == "")
                    sMensaje = "La Ciudad de Ubicación Laboral no existe";
                else
                    this.txtCiudadUbicacionLaboral.Text = sCiudadUbicacionLaboral;
            }
            // The message written last replaces the one cleared above.
            this.lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// Evento que se desencadena al cambiar la posición
        /// </summary>
        private void txtCodPosicion_TextChanged(object sender, System.EventArgs e)
        {
            // Despite its name, sMensaje receives the position description from ValidarPosicion
            // with column "POSICION". An empty result means the position is not available.
            String sMensaje = "";
            // txtCargoEmpresa is cleared first because the cargo name is later appended with +=.
            this.txtCargoEmpresa.Text = "";
            using (ClasesGeneralesBD bdGenerales = new ClasesGeneralesBD(this.Motor))
            {   
                //Posicion
                if (this.txtCodPosicion.Text != "" && Validar.EsNumero(this.txtCodPosicion.Text))
                    sMensaje = bdGenerales.ValidarPosicion(decimal.Parse(this.txtCodPosicion.Text), "POSICION", 0, 0, true);
                else
                    sMensaje = "";

                this.lblMensajes.Text = "";
                this.txtPosicion.Text = "";
                String sMensajeErr = "";
                // sMensajeErr holds the real error text. The format check is separate from the
                // lookup result held in sMensaje.
                if (this.txtCodPosicion.Text == "" || !Validar.EsNumero(this.txtCodPosicion.Text))
                    sMensajeErr = "El Código de la posición no es válido";
                if (sMensajeErr == "" && this.txtCodPosicion.Text != "")
                {
                    // ToUpper does not change whether the string is empty. A non-empty description
                    // means the position was found.
                    if (sMensaje.ToUpper() != "")
                    {
                        this.txtPosicion.Text = sMensaje;

                        //Dependencia
                        String sCodDependencia = bdGenerales.ValidarPosicion(decimal.Parse(this.txtCodPosicion.Text), "CODDEPENDENCIA", 0, 0, true);
                        // The same position is queried again with the "CODDEPENDENCIA" and
                        // "CODCARGO" columns to get its dependency and cargo codes. Their names
                        // are then read as scalars from dependencia_teo and cargoempresa_tpp.
                        object objDep = this.Motor.LeerEscalar("DEPENDENCIA", "dependencia_teo", "CODDEPENDENCIA = " + Motor.Sql.Cadena(sCodDependencia), "");
                        //Cargo
                        String sCodCargoEmpresa = bdGenerales.ValidarPosicion(decimal.Parse(this.txtCodPosicion.Text), "CODCARGO", 0, 0, true);
                        object objCargo = this.Motor.LeerEscalar("CARGOEMPRESA", "cargoempresa_tpp", "CODCARGOEMPRESA = " + Motor.Sql.Cadena(sCodCargoEmpresa), "");

                        // Setting Text from code does not raise TextChanged in Web Forms, so the
                        // dependency and cargo handlers' checks are not run for these values.
                        this.txtCodDependencia.Text = sCodDependencia;
                        this.txtCodCargoEmpresa.Text = sCodCargoEmpresa;

                        // A missing dependency row leaves the name empty instead of failing.
                        this.txtDependencia.Text = (objDep != null) ? objDep.ToString() : "";
                        // Because txtCargoEmpresa was cleared at the start, the += leaves only the
                        // cargo name. A null result appends nothing.
                        this.txtCargoEmpresa.Text += (objCargo != null) ? objCargo.ToString() : null;

                        //Grado
                        this.initGrado();
                    }
                    else
                        sMensajeErr = "El CodPosicion seleccionado no está disponible";
                }
                // The label ends with the format or availability error, or empty when the position
                // was loaded.
                this.lblMensajes.Text = sMensajeErr;
            }
        }

        /// <summary>
        /// Evento que se desencadena al cambiar el empleado con el cual se ejecuta la ReferenciaSituacionLaboral
        /// </summary>
        private void txtReferenciaCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            // Every failure below is raised as ApplicationException or caught as a general
            // exception, so the user sees the message built by EventoCatch rather than an error
            // page.
            try
            {
                // The reference name and reference occurrence are cleared first, so a rejected
                // reference leaves nothing stale behind.
                this.lblMensajes.Text = "";
                this.txtRefEmpleado.Text = "";

                this.txtCodOcurrenciaRef.Text = string.Empty;
                this.txtOcurrenciaRef.Text = string.Empty;

                // A blank reference code returns early with the fields cleared and no message.
                if (this.txtRefCodEmpleado.Text == "")
                    return;
                if (!Validar.EsNumero(this.txtRefCodEmpleado.Text))
                    throw new System.ApplicationException("El Código de la Referencia de la Situación Laboral no es válido");
                // This is a text comparison, so "007" and "7" count as different employees even if
                // they are numerically the same.
                if (this.txtRefCodEmpleado.Text == this.txtCodEmpleado.Text)
                    throw new System.ApplicationException("La Referencia debe ser de un Empleado distinto al actual");
                using (ClasesGeneralesBD bdVinculacion = new ClasesGeneralesBD(this.Motor))
                {
                    this.txtRefEmpleado.Text = bdVinculacion.ValidaEmpleado(decimal.Parse(this.txtRefCodEmpleado.Text));
                }
                if (this.txtRefEmpleado.Text == "")
                    throw new System.ApplicationException("La Referencia de la Situación Laboral no existe");
                var Tipo = 0;
                using (VinculacionDetBD bdVinculacionDet = new VinculacionDetBD(this.Motor))
                {
                    // The selected situation's type is read as a bit mask. When bit 1 is set the
                    // assignment data is loaded; otherwise it is cleared. For example, Tipo 3
                    // loads and Tipo 2 clears.
                    Tipo = bdVinculacionDet.TipoSituacionLaboral(decimal.Parse(this.ddlCodSituacionLaboral.SelectedItem.Value));
                }
                if ((Tipo & 1) == 1)
                    CargarDatosEncargo(decimal.Parse(this.txtRefCodEmpleado.Text));
                else
                    LimpiarDatosEncargo();

                // Occurrence handling runs only when occurrences apply and the reference
                // occurrence panel is visible.
                if (chkAplicaOcurrencia.Checked && pnlOcurrenciaRef.Visible)
                {
                    using (VinculacionDetPrc preVincDet = new VinculacionDetPrc(Motor))
                    {
                        // -1 means the reference employee has no reserved occurrence. In that case
                        // the occurrence of the reference's link is used, and the flag passed to
                        // ObtenerCodOcurrenciaVinculacion comes from EncargoReferenciaVinculacion
                        // for that link, dNumVinculacion and the start date.
                        decimal codigoocurrenciareserva = preVincDet.ObtenerCodOcurrenciaReservada(Convert.ToDecimal(txtRefCodEmpleado.Text));

                        var referecia = preVincDet.vinculacionRef(Convert.ToDecimal(txtRefCodEmpleado.Text), txtFechaInicial.Text);

                        decimal NumVinculacionRef = referecia.NumVinculacionRef;
                        decimal NumVinculacionDetRef = referecia.NumVinculacionDetRef;

                        if (codigoocurrenciareserva.Equals(-1))
                        {
                            if (preVincDet.EncargoReferenciaVinculacion(NumVinculacionRef, NumVinculacionDetRef, dNumVinculacion, txtFechaInicial.Text))
                                codigoocurrenciareserva = preVincDet.ObtenerCodOcurrenciaVinculacion(Convert.ToDecimal(txtRefCodEmpleado.Text), true);
                            else
                                codigoocurrenciareserva = preVincDet.ObtenerCodOcurrenciaVinculacion(Convert.ToDecimal(txtRefCodEmpleado.Text), false);
                        }
                        // A value that is still -1 leaves the reference occurrence empty and skips
                        // all autofill.
                        if (!codigoocurrenciareserva.Equals(-1))
                        {
                            txtCodOcurrenciaRef.Text = codigoocurrenciareserva.ToString();
                            // An occurrence with no description clears the dependency and cargo
                            // boxes and returns. That return also skips the vacancy and prórroga
                            // checks further down.
                            txtOcurrenciaRef.Text = ValidarOcurrenciaRef();

                            if (string.IsNullOrEmpty(txtOcurrenciaRef.Text))
                            {
                                txtCodDependencia.Text = string.Empty;
                                txtCodCargoEmpresa.Text = string.Empty;
                                txtDependencia.Text = string.Empty;
                                txtCargoEmpresa.Text = string.Empty;
                                return;
                            }

                            if (!string.IsNullOrEmpty(txtCodOcurrenciaRef.Text))
                            {

                                // Autofill needs exactly the conditions under which the dependency
                                // handler skips reloading the occurrence buttons: the checkbox,
                                // isAutoFillOcurrence, insert mode "I" and sTipoInsercion zero.
                                if (chkAplicaOcurrencia.Checked && isAutoFillOcurrence && sModo.Equals("I") && decimal.Parse(sTipoInsercion) == decimal.Zero)
                                {
                                    // The dependency and cargo codes come from the occurrence.
                                    // Each missing code sets a message and returns, which stops
                                    // the rest of the fill.
                                    txtCodDependencia.Text = ValidarCodDependenciaOcurrencia(txtCodOcurrenciaRef.Text);
                                    txtCodCargoEmpresa.Text = ValidarCodCargoEmpresaOcurrencia(txtCodOcurrenciaRef.Text);

                                    //Validar Codigos ingresasos
                                    using (ClasesGeneralesBD bdVinculacion = new ClasesGeneralesBD(this.Motor))
                                    {
                                        if (!string.IsNullOrEmpty(txtCodDependencia.Text))
                                        {
                                            this.txtDependencia.Text = bdVinculacion.ValidaDependencia(this.txtCodDependencia.Text);
                                        }
                                        else
                                        {
                                            this.lblMensajes.Text = "Código de dependencia no válido.";
                                            return;
                                        }
                                        if (!string.IsNullOrEmpty(txtCodCargoEmpresa.Text))
                                        {
                                            this.txtCargoEmpresa.Text = bdVinculacion.ValidaCargoEmpresa(txtCodCargoEmpresa.Text, decimal.Zero);
                                            // The cargo handler is called directly, because
                                            // setting Text from code does not raise its event.
                                            txtCodCargoEmpresa_TextChanged(txtCodCargoEmpresa, EventArgs.Empty);
                                        }
                                        else
                                        {
                                            this.lblMensajes.Text = "Código de cargo empresa no válido.";
                                            return;
                                        }
                                    }

                                    // The occurrence's tipo planta is mapped to an area through
                                    // the OCPLANVLAREA alias: CODSALIDA is read for CODENTRADA
                                    // equal to the tipo planta code.
                                    string CodTipoPlantaViab = ValidarCodTipoPlantaOcurrencia(txtCodOcurrenciaRef.Text);

                                    if (!string.IsNullOrEmpty(CodTipoPlantaViab))
                                    {
                                        object codArea = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " +
                                                         Motor.Sql.Cadena("OCPLANVLAREA") + " AND " + "CODENTRADA=" + Motor.Sql.Cadena(CodTipoPlantaViab));
                                        // FindByValue returns null for an unknown value, IndexOf
                                        // then gives -1, and that index clears the dropdown
                                        // selection.
                                        ddlCodArea.SelectedIndex = ddlCodArea.Items.IndexOf(ddlCodArea.Items.FindByValue(codArea.ToString()));
                                    }
                                    else
                                    {
                                        this.lblMensajes.Text = "Código de Tipo Planta Viabilizada no válido.";
                                        return;
                                    }

                                    using (VinculacionDetPrc  bdVincDet = new VinculacionDetPrc(Motor))
                                    {
                                        // The dependency level and name are kept in properties.
                                        // Level 8 takes a separate path to the educational area.
                                        this.DependenceLevel = bdVincDet.GetDependenceLevel(this.txtCodDependencia.Text);
                                        this.DependenceName = bdVincDet.GetDependenceName(this.txtCodDependencia.Text);
                                    }


                                    if (DependenceLevel.Equals(8))
                                    {
                                        // The regex captures the last three characters before any
                                        // trailing whitespace. For example, "ABC123  " gives
                                        // "123", which is then looked up in the OCAREAEDUCATIVA
                                        // alias.
                                        Match match = Regex.Match(this.txtCodDependencia.Text, @"(.{3})\s*$");

                                        string CodArea = Convert.ToString(Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " +
                                                                                            Motor.Sql.Cadena("OCAREAEDUCATIVA") + " AND " + "CODENTRADA=" + Motor.Sql.Cadena(match.ToString())));
                                        if (!string.IsNullOrEmpty(CodArea))
                                        {
                                            ddlCodAreaEducativa.SelectedIndex = ddlCodAreaEducativa.Items.IndexOf(ddlCodAreaEducativa.Items.FindByValue(CodArea.ToString()));
                                        }
                                        else
                                        {
                                            // With no alias mapping, the educational area is set
                                            // to the item whose text is "no aplica" in any case.
                                            // The technical area is set to "otras", DependenceName
                                            // is written as the free-text area, the panel is
                                            // shown, and both controls are locked.
                                            ddlCodAreaEducativa.SelectedIndex = ddlCodAreaEducativa.Items.IndexOf(ddlCodAreaEducativa.Items.Cast<ListItem>().FirstOrDefault(item => item.Text.ToLower() == "no aplica"));
                                            ddlCodAreaEducativaTecnica.SelectedIndex = ddlCodAreaEducativaTecnica.Items.IndexOf(ddlCodAreaEducativaTecnica.Items.Cast<ListItem>().FirstOrDefault(item => item.Text.ToLower() == "otras"));

                                            txtOtraAreaEducativaTecnica.Text = DependenceName;
                                            pnlOtraAreaEducativaTecnica.Visible = true;
                                            ddlCodAreaEducativaTecnica.Enabled = false;
                                            txtOtraAreaEducativaTecnica.Enabled = false;
                                            
                                        }
                                    }
                                    else
                                    {
                                        // For levels other than 8, the dependency's type code is
                                        // read from DEPENDENCIA_TEO and mapped through the same
                                        // OCAREAEDUCATIVA alias.
                                        string CodTipoDep = Convert.ToString(Motor.LeerEscalar("SELECT CODDEPENDENCIATIPO FROM DEPENDENCIA_TEO WHERE CODDEPENDENCIA=" +
                                                                                                  Motor.Sql.Cadena(txtCodDependencia.Text)));
                                        if (!string.IsNullOrEmpty(CodTipoDep))
                                        {
                                            string CodArea = Convert.ToString(Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " +
                                                                                                Motor.Sql.Cadena("OCAREAEDUCATIVA") + " AND " + "CODENTRADA=" + Motor.Sql.Cadena(CodTipoDep)));
                                            
                                            if (!string.IsNullOrEmpty(CodArea))
                                            {
                                                this.ddlCodAreaEducativa.SelectedIndex = this.ddlCodAreaEducativa.Items.IndexOf(ddlCodAreaEducativa.Items.FindByValue(CodArea.ToString()));
                                            }
                                            else
                                            {
                                                // A type with no mapping falls back to "no aplica"
                                                // without an error.
                                                ddlCodAreaEducativa.SelectedIndex = ddlCodAreaEducativa.Items.IndexOf(ddlCodAreaEducativa.Items.Cast<ListItem>()
                                                                                                                                                .FirstOrDefault(item => item.Text.ToLower() == "no aplica"));
                                            }
                                        }
                                        else
                                        {
                                            // A dependency with no type also selects "no aplica",
                                            // but it is reported as an error and stops the fill.
                                            ddlCodAreaEducativa.SelectedIndex = ddlCodAreaEducativa.Items.IndexOf(ddlCodAreaEducativa.Items.Cast<ListItem>()
                                                                                                                                            .FirstOrDefault(item => item.Text.ToLower() == "no aplica"));

                                            this.lblMensajes.Text = "Código de Area Educativa no válido.";
                                            return;
                                        }
                                    }

                                    // Scheme "1" fills the grade from the occurrence and runs the
                                    // grade-change handler, so any values that depend on the grade
                                    // are refreshed. Any other scheme fills the turno instead.
                                    if (ddlCodEsquema.SelectedValue.Equals("1"))
                                    {
                                        string CodGrado = ValidarCodGradoOcurrencia(txtCodOcurrenciaRef.Text);

                                        if (!string.IsNullOrEmpty(CodGrado))
                                        {
                                            ddlGrado.SelectedIndex = ddlGrado.Items.IndexOf(ddlGrado.Items.FindByValue(CodGrado.ToString()));
                                            ddlGrado_SelectedIndexChanged(ddlGrado, EventArgs.Empty);
                                        }
                                        else
                                        {
                                            this.lblMensajes.Text = "Código de Grado no válido.";
                                            return;
                                        }
                                    }
                                    else
                                    {

                                        // For schemes other than "1", a missing turno is reported
                                        // and stops the fill.
                                        string CodTurno = ValidarCodCargoTurnoOcurrencia(txtCodOcurrenciaRef.Text);

                                        if (!string.IsNullOrEmpty(CodTurno))
                                            ddlCodTurno.SelectedIndex = ddlCodTurno.Items.IndexOf(ddlCodTurno.Items.FindByValue(CodTurno.ToString()));
                                        else
                                        {
                                            this.lblMensajes.Text = "Código de Turno no válido.";
                                            return;
                                        }
                                    }
                                }
                            }

                        }

                        // Validacion de la ocurrencia en Vacante temporal pórroga
                        if (Motor.LeerConfiguracion(9107, "N").Equals("S") && !string.IsNullOrEmpty(txtCodOcurrenciaRef.Text))
                        {
                            // These checks run only when configuration 9107 is "S" and a reference
                            // occurrence is set. EstadoVacante is called twice with the two flags
                            // swapped, and either true result rejects the occurrence.
                            using (CaracteristicaOcurrenciaPrc preCarOcur = new CaracteristicaOcurrenciaPrc(Motor))
                            {                              
                                if (preCarOcur.EstadoVacante(dNumVinculacion, Convert.ToDecimal(txtCodOcurrenciaRef.Text), true, false, Convert.ToDecimal(txtCodEmpleado.Text)))
                                    throw new System.ApplicationException("la ocurrencia se encuentra en Vacante temporal prórroga");
                                // Validacion de la ocurrencia en vacante definitiva continuidad
                                if (preCarOcur.EstadoVacante(dNumVinculacion, Convert.ToDecimal(txtCodOcurrenciaRef.Text), false, true, Convert.ToDecimal(txtCodEmpleado.Text)))
                                    throw new System.ApplicationException("la ocurrencia se encuentra en vacante definitiva continuidad");


                            }
                        }

                        // Validacion de la situación laboral de tipo encargo
                        string valoresConfigurados_strs = Motor.LeerConfiguracion(9126, "0");
                        // Configuration 9126 is a comma-separated list of situation codes,
                        // defaulting to "0". Entries are trimmed, so "3, 5" matches a selected
                        // value of "5".
                        string[] valoresConfigurados = valoresConfigurados_strs.Split(new char[] { ',' })
                            .Select(x => x.Trim()).ToArray();
                        
                        if (!string.IsNullOrWhiteSpace(ddlCodSituacionLaboral.SelectedValue))
                        {
                            if (valoresConfigurados.Contains(ddlCodSituacionLaboral.SelectedValue.Trim()))
                            {
                                // Validación de fecha inicial diligenciada
                                if (!string.IsNullOrWhiteSpace(txtFechaInicial.Text))
                                {
                                    // Validación de la vinculacion modalidad planta
                                    if (Motor.LeerConfiguracion(9107, "N").Equals("S"))
                                    {
                                        using (VinculacionDetPrc prcVinUC = new VinculacionDetPrc(Motor))
                                        {
                                            // chkProrroga is enabled only when
                                            // EncargadoPorTipoSituacionLaboral allows it for the
                                            // selected link and start date. With no link selected,
                                            // Enabled is left as it was.
                                            if (!string.IsNullOrWhiteSpace(ddlNumVinculacion.SelectedValue))
                                                chkProrroga.Enabled = prcVinUC.EncargadoPorTipoSituacionLaboral(Convert.ToDecimal(ddlNumVinculacion.SelectedValue), Convert.ToDateTime(txtFechaInicial.Text));
                                            // The prórroga box is always unchecked on this path,
                                            // so the user must confirm it again after the
                                            // reference changes.
                                            chkProrroga.Checked = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.ApplicationException ex)
            {
                // Validation errors raised above are shown through the same EventoCatch formatting
                // as unexpected errors.
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "VinculacionDetUC");
            }
            catch (System.Exception ex)
            {
                // Unexpected errors, such as parse failures on the codes or dates, end here.
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "VinculacionDetUC");
            }
        }

        /// <summary>
        /// Método para cargar los Datos de la Situación Laboral Actual
        /// </summary>
        public void CargarDatosEncargo(decimal CodEmpleado)
        {
            // Earlier assignment data is cleared first, so values from a previous reference do not
            // survive a failed load.
            LimpiarDatosEncargo();

            // Six candidate link and link-detail numbers are gathered: by date, inactive as of the
            // date, and current. The numbers used are chosen from them below.
            decimal iNVinculacion, iNVinculacionDet, iNVincFecha, iNVincDetFecha, iNVincInactivo, iNVincDetInactivo;
            // Both database objects are disposed in nested finally blocks, so they are released
            // even when a lookup or validation throws.
            VinculacionDetBD bdVinculacionDet  = new VinculacionDetBD(this.Motor);
            try
            {
                ClasesGeneralesBD bdClasesGenerales = new ClasesGeneralesBD(this.Motor);
                try
                {
                    string Grado;
                    // All six lookups use the reference code parsed from txtRefCodEmpleado and the
                    // start date text.
                    iNVincFecha = bdVinculacionDet.VinculacionFecha(decimal.Parse(this.txtRefCodEmpleado.Text), this.txtFechaInicial.Text);
                    iNVincDetFecha = bdVinculacionDet.VinculacionDetFecha(decimal.Parse(this.txtRefCodEmpleado.Text), this.txtFechaInicial.Text);
                    iNVincInactivo = bdVinculacionDet.VinculacionFechaInactiva(decimal.Parse(this.txtRefCodEmpleado.Text), this.txtFechaInicial.Text);
                    iNVincDetInactivo = bdVinculacionDet.VinculacionDetFechaInactivo(decimal.Parse(this.txtRefCodEmpleado.Text), this.txtFechaInicial.Text);
                    iNVinculacion = bdVinculacionDet.VinculacionActual(decimal.Parse(this.txtRefCodEmpleado.Text), this.txtFechaInicial.Text);
                    iNVinculacionDet = bdVinculacionDet.VinculacionDetActual(decimal.Parse(this.txtRefCodEmpleado.Text), this.txtFechaInicial.Text);


                    // Date-specific numbers take priority over the current ones when they are
                    // non-zero.
                    if (iNVincFecha != decimal.Zero)
                        iNVinculacion = iNVincFecha;
                    if (iNVincDetFecha != decimal.Zero)
                        iNVinculacionDet = iNVincDetFecha;
                    // Inactive numbers replace the choice when no date-specific link was found, or
                    // when the detail is missing and chkHistorico is checked. For example, with
                    // VinculacionFecha 0, VinculacionFechaInactiva 15 and current 9, the link
                    // number becomes 15.
                    if (iNVincFecha.Equals(decimal.Zero) || (iNVincDetFecha.Equals(decimal.Zero) && this.chkHistorico.Checked))
                    {
                        if (iNVincInactivo != decimal.Zero)
                            iNVinculacion = iNVincInactivo;
                        if (iNVincDetInactivo != decimal.Zero)
                            iNVinculacionDet = iNVincDetInactivo;
                    }

                    // The chosen link numbers are checked against this control's dNumVinculacion
                    // before the start date is checked.
                    ValidarReferenciaEncargo(iNVinculacion, iNVinculacionDet, dNumVinculacion);


                    // An empty start date is rejected here, before DateTime.Parse is used on it
                    // below.
                    if(this.txtFechaInicial.Text.Equals(string.Empty))
                        throw new System.ApplicationException("La fecha inicial no es válida.");

                    using (VinculacionDetPrc preVincDet = new VinculacionDetPrc(Motor))
                    {
                        decimal codigoocurrenciareserva = preVincDet.ObtenerCodOcurrenciaReservada(Convert.ToDecimal(txtRefCodEmpleado.Text));

                        var referecia = preVincDet.vinculacionRef(Convert.ToDecimal(txtRefCodEmpleado.Text), txtFechaInicial.Text);

                        // The reference link numbers decide which source the assignment fields are
                        // read from.
                        decimal NumVinculacionRef = referecia.NumVinculacionRef;
                        decimal NumVinculacionDetRef = referecia.NumVinculacionDetRef;

                        //Ingreso data en las caracteristicas
                        if (!preVincDet.cargoReferenciaVinculacionPropiedad(NumVinculacionRef, NumVinculacionDetRef, dNumVinculacion, txtFechaInicial.Text))
                        {
                            // When cargoReferenciaVinculacionPropiedad returns false, the four
                            // assignment lookups are called with true as their last argument.
                            // Otherwise they are called with false, below.
                            this.txtCodDependenciaEncargo.Text = bdVinculacionDet.CodDependenciaEncargo(iNVinculacion, iNVinculacionDet, DateTime.Parse(this.txtFechaInicial.Text), true);
                            this.txtCodCentroCostoEncargo.Text = bdVinculacionDet.CodCentroCostoEncargo(iNVinculacion, iNVinculacionDet, true);
                            this.txtCodEncargo.Text = bdVinculacionDet.CodCargoEmpresaEncargo(iNVinculacion, iNVinculacionDet, true);
                            Grado = bdVinculacionDet.GradoEncargo(iNVinculacion, iNVinculacionDet, true);
                        }
                        //Ingreso datos en los valores
                        else
                        {
                            this.txtCodDependenciaEncargo.Text = bdVinculacionDet.CodDependenciaEncargo(iNVinculacion, iNVinculacionDet, DateTime.Parse(this.txtFechaInicial.Text), false);
                            this.txtCodCentroCostoEncargo.Text = bdVinculacionDet.CodCentroCostoEncargo(iNVinculacion, iNVinculacionDet, false);
                            this.txtCodEncargo.Text = bdVinculacionDet.CodCargoEmpresaEncargo(iNVinculacion, iNVinculacionDet, false);
                            Grado = bdVinculacionDet.GradoEncargo(iNVinculacion, iNVinculacionDet, false);
                        }

                        // The descriptions are resolved from the codes just loaded. A grade
                        // missing from ddlGradoEncargo gives index -1, which clears its selection.
                        this.txtDependenciaEncargo.Text = bdClasesGenerales.ValidaDependencia(this.txtCodDependenciaEncargo.Text);
                        this.txtCentroCostoEncargo.Text = bdClasesGenerales.ValidaCentroCosto(this.txtCodCentroCostoEncargo.Text);
                        this.txtEncargo.Text = bdClasesGenerales.ValidaCargoEmpresa(this.txtCodEncargo.Text, 0);
                        this.ddlGradoEncargo.SelectedIndex = this.ddlGradoEncargo.Items.IndexOf(this.ddlGradoEncargo.Items.FindByValue(Grado));
                    }

                    // The base salary is computed only when an assignment cargo exists and the
                    // start date is valid. It uses the cargo, the selected grade, the date and the
                    // selected scheme, and an empty result clears the field.
                    if (this.txtCodEncargo.Text != string.Empty)
                    {
                        if (this.txtFechaInicial.Text != string.Empty && Validar.EsFecha(this.txtFechaInicial.Text))
                        {
                            if (bdVinculacionDet.CalculaSalario(this.txtCodEncargo.Text, this.ddlGradoEncargo.SelectedItem.Value, this.txtFechaInicial.Text,
                                this.ddlCodEsquema.SelectedValue) != "")
                                this.txtBasicoEncargo.Text = bdVinculacionDet.CalculaSalario(this.txtCodEncargo.Text, this.ddlGradoEncargo.SelectedItem.Value,
                                    this.txtFechaInicial.Text, this.ddlCodEsquema.SelectedValue);
                            else
                                this.txtBasicoEncargo.Text = "";
                        }
                    }
                }
                finally
                {
                    // The inner finally disposes the general-classes helper even when a lookup or
                    // validation above throws.
                    if (bdClasesGenerales != null)
                        ((System.IDisposable)bdClasesGenerales).Dispose();
                }
            }
            finally
            {
                // The outer finally disposes the link-detail helper last, after the inner block
                // has run.
                if (bdVinculacionDet != null)
                    ((System.IDisposable)bdVinculacionDet).Dispose();
            }
        }
        #endregion
    }
}
