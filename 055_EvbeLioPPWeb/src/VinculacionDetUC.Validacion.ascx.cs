/*
 * Validates the employment-detail form of this user control before it is saved and returns the
 * error text, or an empty string when every check passes. It first reads the vinculación numbers
 * from session, then runs checks in a fixed order: configuration-driven rules, the individual
 * tab's required fields and date ranges, historic-record rules or dependency and encargo checks,
 * required dropdowns, the reference employee, cargo and encargo data, date overlaps, and finally
 * employee state, possession and occurrence checks. Most failures throw ApplicationException,
 * which the closing catch turns into the returned message through UtilHGPrc.EventoCatch. A few
 * checks only set msgError, which skips the two required-field blocks but not the final checks.
 * Along the way it writes the fields dNumVinculacion, dVinculacionDet and sOrigen and fills
 * txtDependencia and txtDependenciaEncargo, and these changes remain after it returns.
 */
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvbeLio.GE.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Web;
using System.Data.SqlClient;
using EvbeLio.EO.Modelo;
using EvbeLio.EO.Proceso;
using EvbeLio.TL.Modelo;
using EvbeLio.TL.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EvbeLio.CL.Modelo;
using Newtonsoft.Json;
using ClasesGeneralesBD = EvbeLio.PP.BD.ClasesGeneralesBD;
using ClasesGeneralesPrc = EvbeLio.PP.Proceso.ClasesGeneralesPrc;

namespace EvbeLio.PP.Web
{
    public partial class VinculacionDetUC : IUserControl
    {
        #region Metodo que valida formulario
        /// <summary>
        /// Método que valida el formulario.
        /// </summary>
        /// <returns>Error</returns>
        public string ValidaFormulario()
        {
            // Accumulates soft errors that do not throw; an empty value at the end means the form
            // is valid. Any exception caught at the end replaces whatever was stored here.
            string msgError = "";
            string sFechaError;
            // Filled from TipoSituacionLaboral further down. Its low bit decides whether the
            // encargo fields are used for the planta check and whether they become required.
            int iSituLaboral = 0;
            UtilHGBD objUtilHG = new UtilHGBD(Motor);
            // These three flags are read once, up front. They make the acto administrativo, turno
            // and grupo de riesgo checks mandatory or optional for the rest of the method.
            bool bEsObligatorioActoAdm = objUtilHG.EsObligatorio(sCodObligatorioActoAdm);
            bool bEsObligatorioTurno = objUtilHG.EsObligatorio(sCodObligatorioTurno);
            bool bEsObligatorioGrupoRiesgo = objUtilHG.EsObligatorio(sCodObligatorioGrupoRiesgo);
            // By default the planta check uses the employee's own cargo and dependency. For a
            // situation whose low bit is set, these are replaced by the encargo values before that
            // check.
            string sCodEncargo = txtCodCargoEmpresa.Text;
            string sCodDepenEncargo = txtCodDependencia.Text;
            // Starts as DBNull and later holds the parsed final date. It is the open-ended
            // retirement value passed to SeEncuentraNovedadesCruzadas.
            object objConfVaciaFechaRetiro = System.DBNull.Value;
            // This parse runs before the try block. A missing or non-numeric session value
            // therefore raises an exception to the caller instead of becoming a returned message.
            dNumVinculacion = decimal.Parse(Session["NumVinculacion"].ToString());

            // The detail id is taken from session only when the insertion type parses to 1 or the
            // mode is "U". In every other case dVinculacionDet keeps whatever value the field
            // already had. sTipoInsercion must parse as a decimal, and this also happens outside
            // the try.
            if ((decimal.Parse(this.sTipoInsercion) == decimal.One) || this.sModo == "U")
            {
                dVinculacionDet = decimal.Parse(Session["VinculacionDet"].ToString());
            }

            // Everything from here on is inside one try. The first ApplicationException thrown
            // ends validation and its text becomes the result.
            try
            {
                #region Valida Ingreso de empleados de Docentes

                // The teaching-staff admission check runs only for non-historic records. It needs
                // a selected grado, because the grado value is one of the inputs.
                if (!chkHistorico.Checked)
                {
                    // The vinculación dropdown keeps its id in Value and a date in Text. Text is
                    // parsed as a DateTime here and at the fecha inicial comparison, while Value
                    // is parsed as a decimal elsewhere.
                    if (ddlGrado.SelectedItem != null)
                        ValidarIngresoNuevoDocentes(
                            decimal.Parse(ddlCodEsquema.SelectedItem.Value),
                            DateTime.Parse(ddlNumVinculacion.SelectedItem.Text),
                            ddlGrado.SelectedItem.Value,
                            decimal.Parse(ddlCodVinculacionNovedad.SelectedItem.Value),
                            decimal.Parse(this.txtCodEmpleado.Text)
                            );
                    else
                        throw new ApplicationException("Se debe seleccionar un grado valido, revisar configuración niveles estudio y grados");
                }

                // Rejects an acto administrativo number equal to the previous one stored in
                // session. The check is skipped when session holds no such value or it is empty.
                if (!string.IsNullOrEmpty(Session["numActoAdministrativoAnt"] as string) && Session["numActoAdministrativoAnt"] as string == txtNumeroActoAdministrativo.Text)
                {
                    throw new ApplicationException("El número del Acto Administrativo ingresado debe ser distinto al número anterior");
                }
                #endregion

                // objVinculacionDetBD lives until the retirement-date checks after the big nested
                // block. The later reference-employee and overlap checks open their own instances.
                using (VinculacionDetBD objVinculacionDetBD = new VinculacionDetBD(this.Motor))
                {
                    // A missing situación laboral selection throws here, before any configuration
                    // rule that reads ddlCodSituacionLaboral.SelectedItem.
                    if (ddlCodSituacionLaboral.SelectedItem != null)
                        iSituLaboral = objVinculacionDetBD.TipoSituacionLaboral(decimal.Parse(ddlCodSituacionLaboral.SelectedItem.Value));
                    else
                        throw new ApplicationException("La novedad del empleado no presenta situacion laboral");

                    #region Posicion
                    // When configuration 6500 is "S", a position code is mandatory.
                    // ValidarPosicion must also return a non-empty string for this vinculación and
                    // detail, otherwise the code counts as unavailable.
                    if (this.Motor.LeerConfiguracion(6500, "N") == "S")
                    {
                        if (string.IsNullOrEmpty(txtCodPosicion.Text))
                        {
                            throw new ApplicationException("Debe ingresar el campo Posicion");
                        }

                        using (ClasesGeneralesBD objClasesBD = new ClasesGeneralesBD(this.Motor))
                        {
                            string sPosicion = objClasesBD.ValidarPosicion(decimal.Parse(txtCodPosicion.Text), "CODPOSICION", dNumVinculacion, dVinculacionDet, true);
                            if (string.IsNullOrEmpty(sPosicion))
                            {
                                throw new ApplicationException("El código de Posicion no esta disponible");
                            }
                        }
                    }
                    #endregion


                    // Three disposables are nested here and stay open through the historic and
                    // dependency checks. objClasesBD is disposed when its using block ends, which
                    // is before the separate ClasesGeneralesBD created for the required-field
                    // block.
                    using (ProcesosBD objProcesosBD = new EvbeLio.PP.BD.ProcesosBD(Motor))
                    {
                        #region Tecnico Laboral

                        using (VinculacionDetPrc objVincPrc = new VinculacionDetPrc(this.Motor))
                        {
                            using (ClasesGeneralesBD objClasesBD = new EvbeLio.PP.BD.ClasesGeneralesBD(Motor))
                            {
                                // With configuration 809 set to "N", contract level "99" is
                                // refused. Any other value of 809 allows it.
                                if (Motor.LeerConfiguracion(809, "S") == "N")
                                    if (ddlCodNivelContratacion.SelectedItem.Value == "99")
                                        throw new ApplicationException("El tipo de Contrato no es permitido por favor seleccione otro tipo");

                                // Configuration 1081 lists contract types and 1080 lists the
                                // situaciones laborales allowed for them. If the selected contract
                                // is in 1081, the selected situation must appear in 1080.
                                if (Motor.LeerConfiguracion(1079, "N") == "S")
                                {
                                    string sSitLaboral = this.Motor.LeerConfiguracion(1080, "N");
                                    string sTipContrato = this.Motor.LeerConfiguracion(1081, "8");
                                    // Example: 1081 = "8" and 1080 = "3,4". With contract "8" and
                                    // situation "4", the loop breaks with true and the check
                                    // passes. With situation "5", every pass sets false, so the
                                    // exception at the end fires. Both lists are compared as exact
                                    // strings with no trimming.
                                    string[] sCodSitLaboral = sSitLaboral.Split(',');
                                    string[] sCodTipoContrato = sTipContrato.Split(',');
                                    foreach (string sTipCon in sCodTipoContrato)
                                    {
                                        if (ddlCodNivelContratacion.SelectedItem.Value == sTipCon)
                                        {
                                            bool sSitLabo = true;
                                            foreach (string sSit in sCodSitLaboral)
                                            {
                                                if (ddlCodSituacionLaboral.SelectedItem.Value == sSit)
                                                {
                                                    // A listed situation that shows the reference panel
                                                    // also needs a reference employee code at this
                                                    // point. Otherwise the same reference message used
                                                    // later is thrown early.
                                                    if (pnlReferencia.Visible & txtRefCodEmpleado.Text == "")
                                                    {
                                                        throw new ApplicationException("La Referencia para esta Situación Laboral NO es válida");
                                                    }
                                                    sSitLabo = true;
                                                    break;
                                                }
                                                else
                                                {
                                                    sSitLabo = false;
                                                }
                                            }

                                            if (!sSitLabo)
                                                throw new ApplicationException("Situación laboral no es permitido para este tipo de contrato, por favor seleccione otro tipo");
                                        }
                                    }
                                }

                                // With configuration 1088 on, the area check applies only to
                                // cargos that ValidarCargosParaAreaEducativa does not accept under
                                // list 1097. For those cargos, having both area dropdowns equal to
                                // the values of 1086 and 1087 at the same time is rejected.
                                if (this.Motor.LeerConfiguracion(1088, "N") == "S")
                                {
                                    if (!objVincPrc.ValidarCargosParaAreaEducativa(this.txtCodCargoEmpresa.Text, Motor.LeerConfiguracion(1097, "")))
                                        if (ddlCodAreaEducativa.SelectedItem.Value == Motor.LeerConfiguracion(1086, "1") && ddlCodAreaEducativaTecnica.SelectedItem.Value == Motor.LeerConfiguracion(1087, "1"))
                                            throw new ApplicationException("Area educativa ó area educativa tecnica no válida, por favor verifique");
                                }
                                // Validación de Novedades de Retiro
                                if (sModo == "I")
                                    if (Motor.LeerConfiguracion(1085, "N") == "N")
                                    {
                                        // In insert mode, with configuration 1085 at "N" and
                                        // origin other than "2", this restriction applies. When
                                        // the selected novedad equals configuration 803, the
                                        // contract class must be one of the comma-separated codes
                                        // in 1090.
                                        if (sOrigen != "2")
                                        {
                                            // Si es Novedad retiro solo se permiten las clases de contrato configuradas
                                            if (ddlCodVinculacionNovedad.SelectedItem.Value == Motor.LeerConfiguracion(803, "1"))
                                            {
                                                string sContratosAplicables = this.Motor.LeerConfiguracion(1090, "N");
                                                // Same pattern as the situation list above. Example:
                                                // 1090 = "2,5" accepts contract "5" by breaking on a
                                                // match, while contract "3" leaves sContrato false
                                                // and throws.
                                                string[] sCodClaseContrato = sContratosAplicables.Split(',');
                                                bool sContrato = true;
                                                foreach (string sTipContrato in sCodClaseContrato)
                                                {
                                                    if (ddlCodNivelContratacion.SelectedValue == sTipContrato)
                                                    {
                                                        sContrato = true;
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        sContrato = false;
                                                    }
                                                }

                                                if (!sContrato)
                                                    throw new ApplicationException("No es permitido ingresar este tipo de novedad por este módulo");
                                            }
                                        }
                                    }

                                decimal iValidaEducador = 0;

                                // ValidaEducador derives a value from the payment scheme.
                                // ValidarIngresoTipoNovedad returns true for a novedad type that
                                // this module must not register.
                                iValidaEducador = objVinculacionDetBD.ValidaEducador(decimal.Parse(ddlCodEsquema.SelectedItem.Value));

                                if (ValidarIngresoTipoNovedad(iValidaEducador))
                                    throw new ApplicationException("No es permitido ingresar este tipo de Novedad de Vinculación por este módulo");
                                #endregion

                                #region Validaciones datos requeridos Tab Individual
                                // Validar.EsNumero guards the later decimal.Parse calls on the
                                // employee code, such as the overlap and employee-state checks.
                                if (txtCodEmpleado.Text == "" || Validar.EsNumero(txtCodEmpleado.Text) == false)
                                    throw new System.ApplicationException("El Código del Empleado no es válido");

                                if (ddlNumVinculacion.Items.Count == 0)
                                    throw new System.ApplicationException("Debe tener una Vinculación asociada");


                                if (bEsObligatorioActoAdm && ddlCodActoAdministrativo.SelectedItem.Value == "")
                                    throw new System.ApplicationException("El acto administrativo no es valido");

                                if (bEsObligatorioActoAdm && txtFechaActoAdministrativo.Text == "")
                                    throw new System.ApplicationException("La Fecha de Acto Administrativo NO es valida");

                                // Any failure from PatronValidar, whatever its cause, is replaced
                                // by one fixed message about allowed characters. A blank number
                                // skips the pattern check.
                                if (txtNumeroActoAdministrativo.Text != "")
                                {
                                    //Se revisa la Validación del Patron (Mascarilla del texto):
                                    using (UtilHGPrc objUtilHGPrc = new UtilHGPrc(Motor))
                                    {

                                        try
                                        {
                                            objUtilHGPrc.PatronValidar(UtilHGPrc.CrearCodClavePatron("PP", "VIN", "NUMACTOADMVO", ""), this.txtNumeroActoAdministrativo.Text);
                                        }
                                        catch
                                        {
                                            throw new ApplicationException("Numero de Acto Administrativo NO valido, caracteres permitidos alfanumericos y los siguientes simbolos( -  _ )");
                                        }

                                    }
                                }
                                // When chkNoConfirmado is checked, a blank number is accepted even
                                // if the acto administrativo is mandatory.
                                if (bEsObligatorioActoAdm && txtNumeroActoAdministrativo.Text == "" && !chkNoConfirmado.Checked)
                                    throw new System.ApplicationException("Numero de Acto Administrativo NO valido");

                                // The initial liquidation date is always required. The retroactive
                                // and final liquidation dates are optional but must be valid dates
                                // when they are filled in.
                                if (txtFechaInicialLiq.Text.ToString() == "" || Validar.EsFecha(txtFechaInicialLiq.Text.ToString()) == false)
                                    throw new ApplicationException("La Fecha Inicial de Liquidacion no es válida");

                                if (txtFechaLiqRetroActivo.Text != "" && Validar.EsFecha(txtFechaLiqRetroActivo.Text) == false)
                                    throw new ApplicationException("La Fecha  Liquidacion RetroActivo  no es válida");

                                if (txtFechaFinalLiq.Text != "" && Validar.EsFecha(txtFechaFinalLiq.Text) == false)
                                    throw new ApplicationException("La Fecha Final de Liquidacion no es válida");

                                // Because invalid dates already threw above, the else branch runs
                                // only when the final liquidation date is blank. Only in that case
                                // are the fecha inicial and fecha final checks below applied. Here
                                // equal dates pass, because only Inicial greater than Final is
                                // rejected.
                                if (txtFechaFinalLiq.Text != "" && Validar.EsFecha(txtFechaFinalLiq.Text) && txtFechaInicialLiq.Text.ToString() != "" && Validar.EsFecha(txtFechaInicialLiq.Text.ToString()))
                                {
                                    if (Fecha.ParseFecha(txtFechaInicialLiq.Text) > Fecha.ParseFecha(txtFechaFinalLiq.Text))
                                        throw new ApplicationException("La Fecha Final de Liquidacion  debe ser mayor a la Fecha Inicial de Liquidacion");
                                }
                                else
                                {
                                    if (txtFechaLiqRetroActivo.Text != "" && Validar.EsFecha(txtFechaLiqRetroActivo.Text) == false)
                                    {
                                        throw new ApplicationException("La Fecha de Liquidacion RetroActivo  no es válida");
                                    }

                                    // Fecha inicial must be a valid date and must not be earlier
                                    // than the hire date shown as the vinculación dropdown text.
                                    if (txtFechaInicial.Text == "" || Validar.EsFecha(txtFechaInicial.Text) == false)
                                        throw new System.ApplicationException("La Fecha Inicial no es válida");

                                    if (DateTime.Parse(txtFechaInicial.Text) < DateTime.Parse(ddlNumVinculacion.SelectedItem.Text))
                                        throw new ApplicationException("La Fecha Inicial no puede ser menor a la fecha de Ingreso Empresa");

                                    if (txtFechaFinal.Text != "" && Validar.EsFecha(txtFechaFinal.Text) == false)
                                        throw new System.ApplicationException("La Fecha Final no es válida");

                                    // bRequiereFechaFin makes fecha final mandatory. When fecha
                                    // final is present, it must be strictly later than fecha
                                    // inicial: equal dates fail, unlike the liquidation pair.
                                    if (txtFechaFinal.Text == "" && bRequiereFechaFin)
                                        throw new System.ApplicationException("La Fecha Final es requerida");

                                    // Validación Fecha Inicial menor que Fecha Final:
                                    if (txtFechaFinal.Text != "" && Validar.EsFecha(txtFechaFinal.Text) && txtFechaInicial.Text != "" && Validar.EsFecha(txtFechaInicial.Text))
                                    {
                                        if (Fecha.ParseFecha(txtFechaInicial.Text) >= Fecha.ParseFecha(txtFechaFinal.Text))
                                            throw new System.ApplicationException("La Fecha Final debe ser mayor a la Fecha Inicial");
                                    }
                                    // Valida que la fecha inicial sea menor o igual a la fecha inicial de liquidacion si la novedad no es una PRORROGA.
                                    else
                                    {
                                        // This path is reached when fecha final is blank. Unless
                                        // the novedad is a prórroga, fecha inicial may not be
                                        // after the initial liquidation date. Example: inicial 15,
                                        // liq 10 throws, and inicial 10, liq 15 passes.
                                        if (!chkProrroga.Checked && Fecha.ParseFecha(txtFechaInicial.Text) > Fecha.ParseFecha(txtFechaInicialLiq.Text))
                                            throw new ApplicationException("La Fecha Inicial no puede ser mayor  a la Fecha Inicial de liquidacion");

                                    }
                                }

                                //Valida que no existan conflictos de fechas iniciales de liquidacion del mismo tipo (final o inicial)
                                if (Motor.LeerConfiguracion(6137, "N").Equals("N", StringComparison.OrdinalIgnoreCase))
                                {
                                    decimal iCodVinculacionDet = dVinculacionDet;
                                    if (sModo.Equals("I"))
                                        iCodVinculacionDet = (decimal)0;

                                    if (objVinculacionDetBD.ExisteFechaIniliq(decimal.Parse(this.ddlNumVinculacion.SelectedItem.Value), iCodVinculacionDet, this.txtFechaInicialLiq.Text.ToString()) && sModo == "I")
                                        msgError = "La fecha Inicial de Liquidacion ya se encuentra Registrada";
                                }

                                // The dropdown's Text is its selected value, so dedication "6" is
                                // refused as a placeholder.
                                if (ddlCodDedicacionLaboral.Text == "6")
                                    throw new ApplicationException("Debe seleccionar una Dedicacion.");

                                if (ddlCodAreaEducativaTecnica.SelectedItem.Text == "Otras" && txtOtraAreaEducativaTecnica.Text == "")
                                    throw new ApplicationException("Si selecciono area educativa OTRAS, el campo area educativa tecnica no puede ser nulo");

                                // If the vinculación has a maximum payment date and fecha inicial
                                // is on or before it, the origin becomes "5". A historic record
                                // then forces "6". These values feed ValidarPlantaAutorizada here
                                // and ValidarCronograma later, and they stay in the sOrigen field
                                // after this method returns.
                                if (!(objProcesosBD.ObtenerMaxFechaPago(decimal.Parse(ddlNumVinculacion.SelectedValue), decimal.One) == System.DBNull.Value))
                                {
                                    if (DateTime.Parse(txtFechaInicial.Text) <= (DateTime)objProcesosBD.ObtenerMaxFechaPago(decimal.Parse(ddlNumVinculacion.SelectedValue), decimal.One))
                                        sOrigen = "5";
                                }

                                if (chkHistorico.Checked)
                                    sOrigen = "6";

                                // The planta limit applies when the origin requires it and the
                                // record does not apply an occurrence. For situations whose low
                                // bit is set, for example iSituLaboral = 3 where 3 & 1 = 1, the
                                // encargo cargo and dependency are checked instead of the own
                                // ones.
                                if (objVincPrc.ValidarPlantaAutorizada(sOrigen) && !chkAplicaOcurrencia.Checked)
                                {
                                    if ((iSituLaboral & 1) == 1)
                                    {
                                        sCodEncargo = txtCodEncargo.Text;
                                        sCodDepenEncargo = txtCodDependenciaEncargo.Text;
                                    }

                                    if (!objVincPrc.ValidarPlantaAutorizadaII(dNumVinculacion, sCodDepenEncargo, txtCodDependencia.Text, sCodEncargo, DateTime.Parse(txtFechaInicial.Text), iSituLaboral))
                                        throw new ApplicationException(string.Format("NO se puede {0} el registro. Limite de planta aprobada", (this.sModo == "I" ? "Insertar" : "Actualizar")));
                                }
                                #endregion

                                #region Validaciones Datos Históricos
                                // Historic records report problems through msgError instead of
                                // throwing. They need a fecha final earlier than the start of the
                                // payment frequency's period. When details already exist,
                                // BuscarVinculacionDetxHistoricos must find a cut-off record in
                                // insert mode.
                                if (chkHistorico.Checked)
                                {
                                    // Cuando el registro es Histórico se debe ingresar una Fecha Final:
                                    if (this.txtFechaFinal.Text == "")
                                        msgError = "Para registros Historicos en necesario Ingresar una Fecha Final";
                                    else
                                    {
                                        if (DateTime.Parse(this.txtFechaFinal.Text) >= objVinculacionDetBD.FechaIniFrecuencia_TCL(decimal.Parse(this.ddlCodFrecuencia.SelectedItem.Value.ToString())))
                                            msgError = "La fecha final debe ser Inferior a la Frecuencia de Pago";
                                    }



                                    if (objVinculacionDetBD.ExistenRegVinculacionDet(decimal.Parse(this.ddlNumVinculacion.SelectedItem.Value)))
                                    {
                                        if (objVinculacionDetBD.BuscarVinculacionDetxHistoricos(decimal.Parse(this.ddlNumVinculacion.SelectedItem.Value), this.txtFechaInicial.Text, this.txtFechaFinal.Text) == "" && base.Modo == "I")
                                            msgError = "No se puede encontrar un registro de corte para ingresar el  registro Historico";
                                    }
                                }
                                #endregion
                                else
                                {
                                    //Se revisa que la dependencia este vigente
                                    string sEstadoEstDepe = objClasesBD.ValidaEstructuraActiva(txtCodDependencia.Text);
                                    if (sEstadoEstDepe == "" && txtCodDependencia.Text != "")
                                        throw new ApplicationException("No existe Estructura de la dependencia Seleccionada, Verifique la Información");
                                    if (sEstadoEstDepe == "I" && txtCodDependencia.Text != "")
                                        throw new ApplicationException("El Estado de la Estructura de la dependencia Seleccionada es Inactiva, Verifique la Información");
                                    if (sEstadoEstDepe == "P" && txtCodDependencia.Text != "")
                                        throw new ApplicationException("El Estado de la Estructura de la dependencia Seleccionada es Proyectada, Verifique la Información");

                                    // This call fills the dependency name box as a side effect. An
                                    // empty name for a typed code means the dependency itself is
                                    // inactive.
                                    txtDependencia.Text = objClasesBD.ValidaDependenciaActiva(txtCodDependencia.Text);
                                    if (txtDependencia.Text == "" && txtCodDependencia.Text != "")
                                        throw new ApplicationException("El Estado de la dependencia Seleccionada es Inactiva, Verifique la Información");

                                    using (VinculacionDetPrc objVinDetPrc = new VinculacionDetPrc(Motor))
                                    {
                                        // The dependency must also be vigente on the parsed fecha
                                        // inicial.
                                        bool dependenciaVigente = objVinDetPrc.EsDependenciaVigente(txtCodDependencia.Text, Fecha.ParseFecha(txtFechaInicial.Text)) ;
                                        if (dependenciaVigente == false)
                                            throw new ApplicationException("La dependencia no es vigente para la fecha inicial seleccionada");
                                    }

                                    //Se revisa que la dependencia de encargo esta vigente
                                    string sEstadoEstDepeEnc = objClasesBD.ValidaEstructuraActiva(txtCodDependenciaEncargo.Text);
                                    if (sEstadoEstDepeEnc == "I" && !string.IsNullOrWhiteSpace(txtCodDependenciaEncargo.Text))
                                        throw new ApplicationException("El Estado de la Estructura de la dependencia encargo Seleccionada es Inactiva, Verifique la Información");


                                    txtDependenciaEncargo.Text = objClasesBD.ValidaDependenciaActiva(txtCodDependenciaEncargo.Text);
                                    if (string.IsNullOrWhiteSpace(txtDependenciaEncargo.Text) && !string.IsNullOrWhiteSpace(txtCodDependenciaEncargo.Text))
                                        throw new ApplicationException("El Estado de la Dependencia Encargo Seleccionada es Inactiva, Verifique la Información");

                                    if (sEstadoEstDepeEnc == "P" && !string.IsNullOrWhiteSpace(txtCodDependenciaEncargo.Text))
                                        throw new ApplicationException("El Estado de la Estructura de la dependencia encargo Seleccionada es Proyectada, Verifique la Información");

                                    // Valida si el Cargo de Encargo es Valido:
                                    if (!string.IsNullOrWhiteSpace(txtCodEncargo.Text))
                                    {
                                        if (objClasesBD.ValidarCargoEmpresa(txtCodEncargo.Text) == false)
                                            throw new ApplicationException("El Cargo Encargo no existe.");
                                        if (objClasesBD.ValidarCargoEmpresaActivo(txtCodEncargo.Text) == false)
                                            throw new ApplicationException("El Cargo Encargo ingresado se encuentra inactivo");
                                    }
                                    // Valida si el Centro Costo de Encargo es Valido:                
                                    if (!string.IsNullOrWhiteSpace(txtCodCentroCostoEncargo.Text))
                                    {
                                        if (objClasesBD.ValidarCentroCosto(txtCodCentroCostoEncargo.Text) == false)
                                            throw new ApplicationException("El Centro Costo encargo no existe.");
                                        if (objClasesBD.ValidarCentroCostoActivo(txtCodCentroCostoEncargo.Text) == false)
                                            throw new ApplicationException("El Centro Costo encargo ingresado se encuentra inactivo");
                                    }
                                }
                            }
                        }
                    }

                    // Se obtiene la maxima Fecha de una de Verificación de Fechas
                    DateTime dtMaxFecha = objVinculacionDetBD.FechaIniFrecuencia_TCL(decimal.Parse(this.ddlCodFrecuencia.SelectedItem.Value));
                    DateTime vFecha = objVinculacionDetBD.ObtenerFechaRetiroLiqConfirmado(decimal.Parse(this.ddlNumVinculacion.SelectedItem.Value));

                    // 1900-01-01 stands for no retirement date and is skipped. Day and month are
                    // both 1, so the parse yields the same date whatever the day and month order.
                    if (!vFecha.Equals(DateTime.Parse("01/01/1900")) && vFecha < dtMaxFecha && !chkHistorico.Checked)
                        throw new ApplicationException("La Fecha Retiro Liquidacion en la Vinculacion  no puede ser menor a la Frecuencia de Pago");


                    // Si la Fecha de Terminación no se encuentra :
                    if (!vFecha.Equals(DateTime.Parse("01/01/1900")) && vFecha < dtMaxFecha && !chkHistorico.Checked)
                    {
                        using (VinculacionDetPrc objVinc = new VinculacionDetPrc(Motor))
                        {
                            //Se ajusta la fecha de terminacion dependiendo de la fecha inicial  y final de crongrama configurada
                            DateTime dtFechaCronog = new DateTime();
                            objVinc.ValidarCronograma(sOrigen, chkNoConfirmado.Checked, false, vFecha, decimal.Parse(ddlCodFrecuencia.SelectedValue), out dtFechaCronog);

                            if (dtFechaCronog != vFecha)
                                vFecha = dtFechaCronog;

                            using (VinculacionBD objVinBD = new VinculacionBD(Motor))
                            {
                                bool bContinuarBucle = false;
                                // Se incrementa la fecha de terminación, mientras se encuentra una fecha que No exista en Retiro Vinculacion
                                while (bContinuarBucle == false)
                                {
                                    // Si no existe la fecha en Retiro Vinculación termina con el bucle
                                    if (objVinBD.VerificarFechaRetiroExistente(decimal.Parse(txtCodEmpleado.Text), vFecha) == "")
                                    {
                                        if (chkMarcarLiq.Checked)
                                            objVinBD.ActualizarFechaRetiroLiq(decimal.Parse(ddlNumVinculacion.SelectedItem.Value), vFecha);

                                        bContinuarBucle = true;
                                    }
                                    else
                                        // Si ya existe la fecha en Retiro Vinculación, incrementa un día en la fecha de terminación
                                        vFecha = vFecha.AddDays(1);
                                }
                            }
                        }
                    }
                }
                // Only reached when no soft error was stored. Each required dropdown is checked by
                // item count, so an empty list, not a blank selection, is what fails.
                if (msgError == "")
                {
                    if (ddlCodVinculacionNovedad.Items.Count == 0)
                        throw new ApplicationException("Debe ingresar una Novedad");

                    if (ddlCodEsquema.Items.Count == 0)
                        throw new ApplicationException("Debe ingresar un Esquema de Pago");

                    if (ddlCodDedicacionLaboral.Items.Count == 0)
                        throw new ApplicationException("Debe ingresar la Dedicación");

                    if (ddlCodNivelContratacion.Items.Count == 0)
                        throw new ApplicationException("Debe ingresar el Tipo de Contrato");

                    // The four education dropdowns are required only while the payment-scheme
                    // panel is visible.
                    if (pnlEsquemaPago.Visible)
                    {
                        // Área Educativa:
                        if (ddlCodAreaEducativa.Items.Count == 0)
                            throw new ApplicationException("Debe ingresar el Area Educativa");

                        // Área Educativa Técnica:
                        if (ddlCodAreaEducativaTecnica.Items.Count == 0)
                            throw new ApplicationException("Debe ingresar el Area Educativa Técnica");

                        // Nivel Educación:
                        if (ddlCodNivelEducacion.Items.Count == 0)
                            throw new ApplicationException("Debe ingresar el Nivel de Educacion");

                        // Nivel que Dicta:
                        if (ddlCodNivelDicta.Items.Count == 0)
                            throw new ApplicationException("Debe ingresar el Nivel que Dicta");
                    }
                }

                if (msgError == "")
                {
                    // This ClasesGeneralesBD is created by hand rather than in a using block. The
                    // finally below disposes it whether the checks pass or throw.
                    ClasesGeneralesBD objClasesBD = new ClasesGeneralesBD(Motor);
                    try
                    {
                        if (ddlCodFrecuencia.Items.Count == 0)
                            throw new System.ApplicationException("Debe ingresar la Frecuencia de Pago");

                        // Validación Turno
                        if (ddlCodTurno.Items.Count == 0 & bEsObligatorioTurno)
                            throw new System.ApplicationException("Debe ingresar el Turno");

                        if (ddlCodGrupoRiesgo.Items.Count == 0 & bEsObligatorioGrupoRiesgo)
                            throw new System.ApplicationException("Debe ingresar el Grupo Riesgo");

                        if (ddlCodArea.Items.Count == 0)
                            throw new System.ApplicationException("Debe ingresar el Area");

                        if (ddlCodVinculacionTipo.Items.Count == 0)
                            throw new System.ApplicationException("Debe ingresar un Tipo de Vinculación");

                        if (txtCodDependencia.Text == "")
                            throw new System.ApplicationException("Debe ingresar una Dependencia");

                        if (txtCodCentroCosto.Text == "")
                            throw new System.ApplicationException("Debe ingresar un Centro de Costo");

                        // The city code must be numeric, because it is parsed as a decimal in the
                        // later ValidaCiudad check. Horas trabajadas only needs to be numeric.
                        if (txtCodCiudadUbicacionLaboral.Text == "" || Validar.EsNumero(txtCodCiudadUbicacionLaboral.Text) == false)
                            throw new System.ApplicationException("Debe ingresar la Ciudad de Ubicación Laboral");

                        if (ddlCodSucursal.Items.Count == 0)
                            throw new System.ApplicationException("Debe ingresar la Sucursal");

                        if (txtHorasTrab.Text == "" || Validar.EsNumero(txtHorasTrab.Text) == false)
                            throw new System.ApplicationException("El Valor en Horas Trabajadas no es válido");

                        if (ddlCodSituacionLaboral.Items.Count == 0)
                            throw new System.ApplicationException("Debe ingresar la Situación Laboral");

                        // Validación cuando se ingresa una Referencia:
                        if (pnlReferencia.Visible)
                        {
                            if (Validar.EsNumero(txtRefCodEmpleado.Text) == false || txtRefEmpleado.Text == "")
                                throw new System.ApplicationException("La Referencia para esta Situación Laboral NO es válida");
                            // Valida que no se Ingrese un Empleado Igual
                            if (txtRefCodEmpleado.Text == txtCodEmpleado.Text)
                                throw new System.ApplicationException("La Referencia debe ser de un Empleado distinto al actual");

                            // Valida Referencia con los Caso de  Libre Nombramiento y Remosion de la Novedad de Retiro
                            if (chkAplicaOcurrencia.Checked)
                            {
                                // When an occurrence applies, the reference check runs only for a
                                // numeric occurrence code that exists and has no reserved
                                // employee. Otherwise nothing is validated for the reference here.
                                if (Validar.EsNumero(txtCodOcurrenciaRef.Text))
                                {
                                    using (CargoDepOcurrenciaPrc objCargoDepOcurrencia = new CargoDepOcurrenciaPrc(Motor))
                                    {
                                        objCargoDepOcurrencia.SeleccionarSimple(Convert.ToDecimal(txtCodOcurrenciaRef.Text));
                                        if (objCargoDepOcurrencia.Existe && objCargoDepOcurrencia.IsCodEmpleadoReservaNull)
                                        {
                                            using (VinculacionDetBD objVinculacionDetBD = new VinculacionDetBD(Motor))
                                            {
                                                decimal iVinculacionAcual, iVinculacionDetAcual;
                                                decimal iVinculacion = objVinculacionDetBD.VinculacionFecha(decimal.Parse(txtRefCodEmpleado.Text), txtFechaInicial.Text);
                                                decimal iVinculacionDet = objVinculacionDetBD.VinculacionDetFecha(decimal.Parse(txtRefCodEmpleado.Text), txtFechaInicial.Text);
                                                decimal iVinculacionInactiva = objVinculacionDetBD.VinculacionFechaInactiva(decimal.Parse(txtRefCodEmpleado.Text), txtFechaInicial.Text);
                                                decimal iVinculacionDetInactivo = objVinculacionDetBD.VinculacionDetFechaInactivo(decimal.Parse(txtRefCodEmpleado.Text), txtFechaInicial.Text);

                                                // The reference employee's vinculación ids start
                                                // from the current ones. They are replaced by the
                                                // ids active on fecha inicial when those are
                                                // non-zero, and, on the condition below, by inactive
                                                // ones when non-zero. The chosen pair goes to
                                                // ValidarReferenciaEncargo together with this
                                                // record's vinculación number.
                                                iVinculacionAcual = objVinculacionDetBD.VinculacionActual(decimal.Parse(txtRefCodEmpleado.Text), txtFechaInicial.Text);
                                                iVinculacionDetAcual = objVinculacionDetBD.VinculacionDetActual(decimal.Parse(txtRefCodEmpleado.Text), txtFechaInicial.Text);

                                                if ((iVinculacion) != 0)
                                                    iVinculacionAcual = iVinculacion;

                                                if (iVinculacionDet != 0)
                                                    iVinculacionDetAcual = iVinculacionDet;

                                                if ((iVinculacion.Equals(0) || (iVinculacionDet.Equals(0)) && chkHistorico.Checked))
                                                {
                                                    if (iVinculacionInactiva != 0)
                                                        iVinculacionAcual = iVinculacionInactiva;

                                                    if (iVinculacionDetInactivo != 0)
                                                        iVinculacionDetAcual = iVinculacionDetInactivo;
                                                }

                                                ValidarReferenciaEncargo(iVinculacionAcual, iVinculacionDetAcual, dNumVinculacion);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Without an occurrence, the same id selection as above runs for
                                // every visible reference.
                                using (VinculacionDetBD objVinculacionDetBD = new VinculacionDetBD(Motor))
                                {
                                    decimal iVinculacionAcual, iVinculacionDetAcual;
                                    decimal iVinculacion = objVinculacionDetBD.VinculacionFecha(decimal.Parse(txtRefCodEmpleado.Text), txtFechaInicial.Text);
                                    decimal iVinculacionDet = objVinculacionDetBD.VinculacionDetFecha(decimal.Parse(txtRefCodEmpleado.Text), txtFechaInicial.Text);
                                    decimal iVinculacionInactiva = objVinculacionDetBD.VinculacionFechaInactiva(decimal.Parse(txtRefCodEmpleado.Text), txtFechaInicial.Text);
                                    decimal iVinculacionDetInactivo = objVinculacionDetBD.VinculacionDetFechaInactivo(decimal.Parse(txtRefCodEmpleado.Text), txtFechaInicial.Text);

                                    iVinculacionAcual = objVinculacionDetBD.VinculacionActual(decimal.Parse(txtRefCodEmpleado.Text), txtFechaInicial.Text);
                                    iVinculacionDetAcual = objVinculacionDetBD.VinculacionDetActual(decimal.Parse(txtRefCodEmpleado.Text), txtFechaInicial.Text);

                                    if ((iVinculacion) != 0)
                                        iVinculacionAcual = iVinculacion;

                                    if (iVinculacionDet != 0)
                                        iVinculacionDetAcual = iVinculacionDet;

                                    if ((iVinculacion.Equals(0) || (iVinculacionDet.Equals(0)) && chkHistorico.Checked))
                                    {
                                        if (iVinculacionInactiva != 0)
                                            iVinculacionAcual = iVinculacionInactiva;

                                        if (iVinculacionDetInactivo != 0)
                                            iVinculacionDetAcual = iVinculacionDetInactivo;
                                    }

                                    ValidarReferenciaEncargo(iVinculacionAcual, iVinculacionDetAcual, dNumVinculacion);
                                }
                            }
                        }

                        // Validación Cargo:
                        if (txtCodCargoEmpresa.Text == "")
                            throw new System.ApplicationException("Debe ingresar el Cargo");
                        // The main cargo must exist. It must also be active unless the record is
                        // historic.
                        if (objClasesBD.ValidarCargoEmpresa(this.txtCodCargoEmpresa.Text) == false)
                            throw new System.ApplicationException("El Cargo no existe.");
                        if (objClasesBD.ValidarCargoEmpresaActivo(this.txtCodCargoEmpresa.Text) == false && !chkHistorico.Checked)
                            throw new System.ApplicationException("El Cargo ingresado se encuentra inactivo.");
                        // Validación Asociado al Cargo Grado y Básico
                        if (ddlGrado.Items.Count == 0)
                            throw new System.ApplicationException("Debe ingresar un Grado");

                        // A grado list with items but a blank selected value is rejected the same
                        // way as an empty list.
                        if (ddlGrado.SelectedItem.Value == "")
                            throw new System.ApplicationException("Debe ingresar un Grado");

                        if (txtBasico.Text == "" || Validar.EsNumero(txtBasico.Text) == false)
                            throw new System.ApplicationException("El Básico Mes no es válido");

                        // Se valida los datos Básicos del Encargo según el tipo de Situación Laboral:
                        if ((iSituLaboral & 1) == 1)
                        {

                            if (txtCodEncargo.Text == "")
                                throw new System.ApplicationException("Debe ingresar un Encargo para esta Situación Laboral");

                            if (txtEncargo.Text == "")
                                throw new System.ApplicationException("El codigo de Encargo NO es valido");

                            if (Validar.EsNumero(txtBasicoEncargo.Text) == false)
                                throw new System.ApplicationException("El Básico Encargo NO es válido");

                            if (ddlGradoEncargo.Items.Count == 0)
                                throw new System.ApplicationException("Debe ingresar un Grado para Encargo");

                            if (txtCodDependenciaEncargo.Text == "")
                                throw new System.ApplicationException("Debe ingresar una dependencia encargo para esta Situación Laboral");

                            if (txtDependenciaEncargo.Text == "")
                                throw new System.ApplicationException("La dependencia encargo NO existe");

                            if (txtCodCentroCostoEncargo.Text == "")
                                throw new System.ApplicationException("Debe ingresar una centro de costo encargo para esta Situación Laboral");

                            if (txtCentroCostoEncargo.Text == "")
                                throw new System.ApplicationException("El centro de costo encargo NO existe");
                        }

                        // Validación Fechas Acto Administrativo
                        if ((txtFechaActoAdministrativo.Text != "" || bEsObligatorioActoAdm) && Validar.EsFecha(txtFechaActoAdministrativo.Text) == false)
                            throw new System.ApplicationException("La Fecha Acto Admvo no es válida");

                        if (txtCodEmpleado.Text != "" && objClasesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text)) == "")
                            throw new System.ApplicationException("El Empleado no existe");

                        if (txtCodDependencia.Text != "")
                        {
                            using (ClasesGeneralesPrc objClasesPrc = new ClasesGeneralesPrc(Motor))
                            {
                                if (objClasesPrc.ExisteDependencia(txtCodDependencia.Text) == false)
                                    throw new System.ApplicationException("La Dependencia no existe");
                            }
                        }

                        if (txtCodCentroCosto.Text != "" && objClasesBD.ValidaCentroCosto(txtCodCentroCosto.Text) == "")
                            throw new System.ApplicationException("El Centro de Costo no existe");

                        // Valida si el Centro Costo está activo:
                        if (objClasesBD.ValidarCentroCostoActivo(this.txtCodCentroCosto.Text) == false && !chkHistorico.Checked)
                            throw new System.ApplicationException("El Centro de Costo ingresado se encuentra inactivo.");

                        //Validación de Ciudad de Ubicación
                        if (txtCodCiudadUbicacionLaboral.Text != "" && objClasesBD.ValidaCiudad(decimal.Parse(txtCodCiudadUbicacionLaboral.Text)) == "")
                            throw new System.ApplicationException("La Ciudad de Ubicación Laboral no existe");

                        if (txtCodCargoEmpresa.Text != "" && objClasesBD.ValidaCargoEmpresa(txtCodCargoEmpresa.Text, 0) == "")
                            throw new System.ApplicationException("El Cargo no existe");

                        if (txtCodEncargo.Text != "" && objClasesBD.ValidaCargoEmpresa(txtCodEncargo.Text, 0) == "")
                            throw new System.ApplicationException("El Encargo no existe");

                        // When the mark-liquidations option is offered, that is enabled, it must
                        // be checked before saving.
                        if (chkMarcarLiq.Enabled && !chkMarcarLiq.Checked)
                            throw new System.ApplicationException("No se ha chequeado la opción de marcar las liquidaciones en proceso");

                        // Validaciones de Chequeos Automaticos de Operaciones:
                        int iIdNovedadTipo = 0;
                        iIdNovedadTipo = objClasesBD.ObtenerNovedadTipo(decimal.Parse(ddlCodVinculacionNovedad.SelectedItem.Value));

                        // Valor de Conformación de Liquidación :

                        if (txtFechaFinal.Text != "")
                            objConfVaciaFechaRetiro = Fecha.ParseFecha(txtFechaFinal.Text);
                        else
                            objConfVaciaFechaRetiro = System.DBNull.Value;


                        // Active si ya reincorporo en otra novedad
                        if (!chkHistorico.Checked)
                        {
                            // The configured text is a comma-separated list of situation codes.
                            // Only a situation listed there skips the crossed-novelty check.
                            string existeReincorporacion = this.Motor.LeerConfiguracion(2012, "0").ToString();
                            // Example: configuration 2012 = "3, 7" splits and trims to "3" and
                            // "7", so situation "7" skips SeEncuentraNovedadesCruzadas. With the
                            // "0" default, only situation "0" would skip it.
                            if (!existeReincorporacion.Split(',').Select(s => s.Trim()).Contains(ddlCodSituacionLaboral.SelectedItem.Value))
                                SeEncuentraNovedadesCruzadas(decimal.Parse(this.ddlNumVinculacion.SelectedItem.Value),
                                    Fecha.ParseFecha(txtFechaInicial.Text), objConfVaciaFechaRetiro);
                        }


                        // Valida las Fechas no se crucen con otro rango de fechas en otra novedad
                        if (!chkNoConfirmado.Checked && txtFechaInicial.Text != "" && Validar.EsFecha(txtFechaInicial.Text))
                        {
                            using (EvbeLio.PP.BD.VinculacionDetBD objVinculacionDetBD = new VinculacionDetBD(Motor))
                            {
                                sFechaError = objVinculacionDetBD.CalculaFechaIni(decimal.Parse(txtCodEmpleado.Text), txtFechaInicial.Text, txtFechaFinal.Text, sModo, txtFechaCreacion.Text);

                                if (chkAplicaOcurrencia.Checked && !chkHistorico.Checked)
                                {
                                    if (chkAplicaOcurrencia.Checked)
                                    {
                                        if (txtCodOcurrenciaRef.Text != "")
                                        {
                                            decimal iVinculacionDetCodigo = objVinculacionDetBD.ObtenerVinculacionDetalle(decimal.Parse(ddlNumVinculacion.SelectedItem.Value));
                                            string sFecha;
                                            // The kind of novedad in the referenced occurrence
                                            // picks the date check. "Vinculación" uses the
                                            // retirement variant. "Ausencias" and "Vacaciones"
                                            // test the day before fecha inicial. Anything else
                                            // tests fecha inicial itself. A result of "0" means no
                                            // conflict.
                                            string sNovedad = objVinculacionDetBD.ObtenerNovedadFechaxOcurrenciaHistoria(decimal.Parse(txtCodOcurrenciaRef.Text));
                                            switch (sNovedad)
                                            {
                                                case "Vinculación":
                                                    sFecha = objVinculacionDetBD.VerificaFechaIniOcurrenciaRetiro(decimal.Parse(txtCodOcurrenciaRef.Text), Fecha.ParseFecha(txtFechaInicial.Text));
                                                    break;
                                                case "Ausencias":
                                                case "Vacaciones":
                                                    sFecha = objVinculacionDetBD.VerificaFechaIniOcurrencia(decimal.Parse(txtCodOcurrenciaRef.Text), Fecha.ParseFecha(txtFechaInicial.Text).AddDays(-1));
                                                    break;

                                                default:
                                                    sFecha = objVinculacionDetBD.VerificaFechaIniOcurrencia(decimal.Parse(txtCodOcurrenciaRef.Text), Fecha.ParseFecha(txtFechaInicial.Text));
                                                    break;
                                            }

                                            if (sFecha != "0")
                                            {
                                                string sCodEmpleadoEstadoHistoria = objVinculacionDetBD.ObtenerEstadoxOcurrenciaHistoria(decimal.Parse(txtCodOcurrenciaRef.Text));
                                                if (sCodEmpleadoEstadoHistoria != "")
                                                {
                                                    // For the temporary-vacancy novedad, the reference's
                                                    // state history must be "1", "2", "4" or "5", or the
                                                    // vacancy counts as occupied. For other novedades
                                                    // whose reference is a vinculación, the vacancy must
                                                    // be covered by vacaciones or ausencias on fecha
                                                    // inicial.
                                                    if (decimal.Parse(ddlCodVinculacionNovedad.SelectedItem.Value) == T_REF_OCUVACANTETEMP)
                                                    {
                                                        if (!sCodEmpleadoEstadoHistoria.Equals("2") && !sCodEmpleadoEstadoHistoria.Equals("5") && !sCodEmpleadoEstadoHistoria.Equals("4") && !sCodEmpleadoEstadoHistoria.Equals("1"))
                                                        {
                                                            throw new System.ApplicationException("No se puede registrar la novedad en esta fecha. La vacante de referencia ya se encuentra ocupada");
                                                        }
                                                    }
                                                    else if (sNovedad.Equals("Vinculación"))
                                                    {
                                                        string sNovedadVacacionesAusencias = objVinculacionDetBD.ObtenerNovedadFechaxOcurrenciaHistoriaVacacionesAusencias(decimal.Parse(txtCodOcurrenciaRef.Text), Fecha.ParseFecha(txtFechaInicial.Text));
                                                        if (!sNovedadVacacionesAusencias.Equals("Vacaciones") && !sNovedadVacacionesAusencias.Equals("Ausencias"))
                                                        {
                                                            throw new System.ApplicationException("No se puede registrar la novedad en esta fecha. La vacante de referencia se encuentra ocupada");
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else if (decimal.Parse(ddlCodVinculacionNovedad.SelectedItem.Value) == decimal.One)
                                        {
                                            if (txtCodOcurrencia.Text != "")
                                            {
                                                string sFecha;
                                                string sNovedad = objVinculacionDetBD.ObtenerNovedadFechaxOcurrenciaHistoria(decimal.Parse(txtCodOcurrencia.Text));
                                                switch (sNovedad)
                                                {
                                                    case "Vinculación":
                                                        sFecha = objVinculacionDetBD.VerificaFechaIniOcurrenciaRetiro(decimal.Parse(txtCodOcurrencia.Text), Fecha.ParseFecha(txtFechaInicial.Text));
                                                        break;

                                                    default:
                                                        sFecha = "0";
                                                        break;
                                                }

                                                if (sFecha != "0")
                                                {
                                                    sFecha = objVinculacionDetBD.VerificaFechaIniOcurrenciaRetiroConVacacionesAusencias(decimal.Parse(txtCodOcurrencia.Text), Fecha.ParseFecha(txtFechaInicial.Text));
                                                    if (sFecha != "0")
                                                        throw new System.ApplicationException("No se puede registrar la novedad en esta fecha. La vacante a reemplazar se encuentra ocupada");
                                                }
                                            }
                                        }
                                    }
                                }

                                // Any clashing date found by CalculaFechaIni ends validation here,
                                // after the occurrence-specific checks have had their turn.
                                if (sFechaError != "" && Validar.EsFecha(sFechaError))
                                    throw new System.ApplicationException("Las Fechas se cruzan con el Registro existente en " + sFechaError);
                            }
                        }
                    }
                    finally
                    {
                        if (objClasesBD != null)
                        {
                            objClasesBD.Dispose();
                            objClasesBD = null;
                        }
                    }
                }

                // These last checks run even when msgError already holds a soft error. Any
                // exception they throw replaces that message.
                using (UtilGEBD objUtil = new UtilGEBD(this.Motor))
                {
                    // An employee whose basic-data state is 2 is rejected, since no active basic
                    // data exist for them.
                    if (objUtil.ObtenerEstadoEmpleado(decimal.Parse(this.txtCodEmpleado.Text)) == 2)
                        throw new System.ApplicationException("No existen datos basicos activos para el empleado");
                }

                // Possession data are validated only for confirmed records. Both occurrence checks
                // always run, own first and then reference.
                if (!chkNoConfirmado.Checked)
                    ValidarDatosPosesion(dNumVinculacion);

                ValidarOcurrencia();
                ValidarOcurrenciaRef();
            }

            catch (ApplicationException ex)
            {
                // Both catch blocks handle the exception the same way. EventoCatch receives the
                // engine, the exception, the module and the control name, and its return value
                // becomes the message. Non-application exceptions, such as a parse failure inside
                // the try, are returned as messages too.
                msgError = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "VinculacionDetUC");
            }
            catch (Exception ex)
            {
                msgError = UtilHGPrc.EventoCatch(this.Motor, ex, "PP", "VinculacionDetUC");
            }


            // An empty string means the form passed. Any other value is the text to show, whether
            // a stored soft error or the result of EventoCatch.
            return msgError;
        }
        #endregion
    }
}
