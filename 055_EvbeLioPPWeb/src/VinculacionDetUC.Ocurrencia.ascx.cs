/*
 * Drives the occurrence fields of a linked-employment detail form, along with its deletion and its
 * grid of extra dependency assignments. Typing an occurrence code validates it and, when auto-fill
 * applies (chkAplicaOcurrencia checked, isAutoFillOcurrence set, sModo "I" and sTipoInsercion 0),
 * fills dependency, company position, area, educational area and then grade or shift from database
 * lookups. A reference occurrence is validated the same way against either the encargo fields or
 * the main ones. CargarBotonesOcurrencia wires the client-side search buttons from the values
 * present when it runs, and GestionarOcurrencia writes occurrence history, linking each detail to
 * the previous detail's occurrence. Eliminar works only from the NumVinculacion, VinculacionDet
 * and CodEmpleado session keys, and the extra dependencies live in a DataTable kept in ViewState
 * between postbacks.
 */
#region using

using System;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EOProceso;
using System.Security.Cryptography;
using System.Data;
using System.Web.UI.WebControls;
using System.Web;
using EVROLIN.HG.BD;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.EO.Web;
using System.Text.RegularExpressions;
#endregion

namespace EvbeLio.PP.Web
{
    public partial class VinculacionDetUC : IUserControl
    {
        // Evento del complemento encargo
        protected void txtCodOcurrencia_TextChanged(object sender, EventArgs e)
        {
            // Any exception in the chain below is logged and its message shown in lblMensajes,
            // which is how the reserved-employee ApplicationException from ValidarOcurrencia, or a
            // parse failure of sTipoInsercion, reaches the user.
            try
            {
                // Message and description are cleared first so that text from an earlier code
                // never stays on screen; the description is only refilled when validation returns.
                lblMensajes.Text = string.Empty;
                txtOcurrencia.Text = string.Empty;

                //Si limpia la ocurrencia, se deben activar nuevamente los campos de Dependencia, Cargo Empresa, Area Educativa y Area Técnica Temática para poderlos editar.
                if (string.IsNullOrEmpty(txtCodOcurrencia.Text))
                {
                    // Clearing the code blanks the auto-filled dependency and position codes and
                    // names, and unlocks the technical-area controls that the level-8 "no match"
                    // branch below disables.
                    txtCodDependencia.Text = string.Empty;
                    txtCodCargoEmpresa.Text = string.Empty;
                    txtDependencia.Text = string.Empty;
                    txtCargoEmpresa.Text = string.Empty;
                    txtOtraAreaEducativaTecnica.Text = string.Empty;
                    ddlCodAreaEducativaTecnica.Enabled = true;
                    pnlOtraAreaEducativaTecnica.Visible = true;
                    txtOtraAreaEducativaTecnica.Enabled = true;
                    return;
                }

                if (!string.IsNullOrEmpty(txtCodOcurrencia.Text))
                {
                    // The returned dependency string is shown as the occurrence description; the
                    // call throws when the occurrence is reserved for a different employee.
                    txtOcurrencia.Text = ValidarOcurrencia();

                    //VALIDAR QUE SEA CARGUE AUTOMÁTICO
                    if (chkAplicaOcurrencia.Checked && isAutoFillOcurrence && sModo.Equals("I") && decimal.Parse(sTipoInsercion) == 0)
                    {
                        // Reached only in auto-fill insert mode. Both lookups return an empty
                        // string when chkHistorico is checked, which then stops at the
                        // invalid-dependency message below.
                        txtCodDependencia.Text = ValidarCodDependenciaOcurrencia(txtCodOcurrencia.Text);
                        txtCodCargoEmpresa.Text = ValidarCodCargoEmpresaOcurrencia(txtCodOcurrencia.Text);

                        // Declared outside the using block so it is still in scope after the
                        // ClasesGeneralesBD instance is disposed.
                        string CodTipoPlantaViabilizada;

                        // One ClasesGeneralesBD instance serves both name lookups and is disposed
                        // when the block ends, even on the early returns.
                        using (ClasesGeneralesBD ClasesGenerales = new ClasesGeneralesBD(Motor))
                        {
                            //Extraer el Aliasnumero del código del CodDependencia
                            if (!string.IsNullOrEmpty(txtCodDependencia.Text))
                            {
                                // Shows the dependency name for the auto-filled code.
                                txtDependencia.Text = ClasesGenerales.ValidaDependencia(txtCodDependencia.Text);
                            }
                            else
                            {
                                // Returning here leaves the area, educational area, grade and
                                // shift controls as they were.
                                lblMensajes.Text = "Código de dependencia no válido.";
                                return;
                            }

                            if (!string.IsNullOrEmpty(txtCodCargoEmpresa.Text))
                            {
                                // The second argument, 0, is passed as given to the position
                                // lookup.
                                txtCargoEmpresa.Text = ClasesGenerales.ValidaCargoEmpresa(txtCodCargoEmpresa.Text, 0);
                                // Calls the position change handler directly, after the name is
                                // set, so whatever it does for a typed position also happens for
                                // the auto-filled one.
                                txtCodCargoEmpresa_TextChanged(txtCodCargoEmpresa, EventArgs.Empty);
                            }
                            else
                            {
                                lblMensajes.Text = "Código de cargo empresa no válido.";
                                return;
                            }
                        }

                        //area
                        CodTipoPlantaViabilizada = ValidarCodTipoPlantaOcurrencia(txtCodOcurrencia.Text);

                        if (!string.IsNullOrEmpty(CodTipoPlantaViabilizada))
                        {
                            // Translates the plant type through the OCPLANVLAREA table of
                            // ALIASNUMERODET_TH; a missing row yields null through the ?.
                            // operator, and no area is then selected.
                            string codArea = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("OCPLANVLAREA") + " AND CODENTRADA=" + Motor.Sql.Cadena(CodTipoPlantaViabilizada))?.ToString();

                            // FindByValue returns null when no item has that value, IndexOf(null)
                            // is -1, and setting SelectedIndex to -1 clears the selection.
                            if (!string.IsNullOrEmpty(codArea)) ddlCodArea.SelectedIndex = ddlCodArea.Items.IndexOf(ddlCodArea.Items.FindByValue(codArea.ToString()));
                        }
                        else
                        {
                            // Stops before the dependency level is read, so DependenceLevel and
                            // DependenceName keep their earlier values.
                            lblMensajes.Text = "Código Tipo Planta Viabilizada no válido.";
                            return;
                        }

                        // Level and name go into the DependenceLevel and DependenceName members,
                        // which the level-8 branch below reads back.
                        using (VinculacionDetPrc objVinculacionDet = new VinculacionDetPrc(Motor))
                        {
                            DependenceLevel = objVinculacionDet.GetDependenceLevel(txtCodDependencia.Text);
                            DependenceName = objVinculacionDet.GetDependenceName(txtCodDependencia.Text);
                        }

                        // Level-8 dependencies get their educational area from the tail of the
                        // dependency code; every other level goes through the dependency type.
                        if (DependenceLevel.Equals(8m))
                        {
                            // The pattern takes the last three characters before any trailing
                            // whitespace, and the match text includes that whitespace: "0104125"
                            // gives "125", and a code shorter than three characters gives no match
                            // and an empty string.
                            string aliasNumeroEntrada = Regex.Match(this.txtCodDependencia.Text, @"(.{3})\s*$").ToString();
                            // Convert.ToString returns an empty string for both null and DBNull,
                            // so a missing translation falls into the else branch.
                            string codAreaEducativa = Convert.ToString(Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("OCAREAEDUCATIVA") + " AND CODENTRADA=" + Motor.Sql.Cadena(aliasNumeroEntrada)));

                            if (!string.IsNullOrEmpty(codAreaEducativa))
                            {
                                // A mapped area is selected and the other-area controls are
                                // cleared and unlocked.
                                ddlCodAreaEducativa.SelectedIndex = ddlCodAreaEducativa.Items.IndexOf(ddlCodAreaEducativa.Items.FindByValue(codAreaEducativa.ToString()));
                                this.txtOtraAreaEducativaTecnica.Text = string.Empty;
                                this.pnlOtraAreaEducativaTecnica.Visible = true;
                                this.ddlCodAreaEducativaTecnica.Enabled = true;
                                this.txtOtraAreaEducativaTecnica.Enabled = true;
                            }
                            else
                            {
                                // With no mapping, educational area is set to the item whose text
                                // is "no aplica" and technical area to "otras", both matched
                                // case-insensitively. The other-area text takes the dependency
                                // name and both controls are locked; a missing item leaves index
                                // -1.
                                this.ddlCodAreaEducativa.SelectedIndex = ddlCodAreaEducativa.Items.IndexOf(ddlCodAreaEducativa.Items.Cast<ListItem>().FirstOrDefault(item => item.Text.ToLower() == "no aplica"));
                                this.ddlCodAreaEducativaTecnica.SelectedIndex = ddlCodAreaEducativaTecnica.Items.IndexOf(ddlCodAreaEducativaTecnica.Items.Cast<ListItem>().FirstOrDefault(item => item.Text.ToLower() == "otras"));
                                this.txtOtraAreaEducativaTecnica.Text = DependenceName;
                                this.pnlOtraAreaEducativaTecnica.Visible = true;
                                this.ddlCodAreaEducativaTecnica.Enabled = false;
                                this.txtOtraAreaEducativaTecnica.Enabled = false;
                            }
                        }
                        else
                        {
                            // Non-level-8 dependencies look up their type code in DEPENDENCIA_TEO.
                            string codDependenciaTipo = Convert.ToString(Motor.LeerEscalar("SELECT CODDEPENDENCIATIPO FROM DEPENDENCIA_TEO WHERE CODDEPENDENCIA=" + Motor.Sql.Cadena(txtCodDependencia.Text)));

                            if (!string.IsNullOrEmpty(codDependenciaTipo))
                            {
                                // The type code goes through the same OCAREAEDUCATIVA translation
                                // used for level 8.
                                string codAreaEducativa = Convert.ToString(Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("OCAREAEDUCATIVA") + " AND CODENTRADA=" + Motor.Sql.Cadena(codDependenciaTipo)));

                                if (!string.IsNullOrEmpty(codAreaEducativa))
                                {
                                    ddlCodAreaEducativa.SelectedIndex = ddlCodAreaEducativa.Items.IndexOf(ddlCodAreaEducativa.Items.FindByValue(codAreaEducativa.ToString()));
                                }
                                else
                                {
                                    // A type with no mapping selects "no aplica" but, unlike a
                                    // missing type, shows no message and does not stop.
                                    ddlCodAreaEducativa.SelectedIndex = ddlCodAreaEducativa.Items.IndexOf(ddlCodAreaEducativa.Items.Cast<ListItem>().FirstOrDefault(item => item.Text.ToLower() == "no aplica"));
                                }
                            }
                            else
                            {
                                // A dependency with no type selects "no aplica" and ends
                                // processing, so grade and shift are not filled.
                                ddlCodAreaEducativa.SelectedIndex = ddlCodAreaEducativa.Items.IndexOf(ddlCodAreaEducativa.Items.Cast<ListItem>().FirstOrDefault(item => item.Text.ToLower() == "no aplica"));
                                lblMensajes.Text = "Código de Area Educativa no válido.";
                                return;
                            }
                        }


                        // With an appointment origin set, whether the occurrence has a grade picks
                        // grade or shift; without one, the scheme value "1" picks grade and any
                        // other scheme picks shift.
                        if (!string.IsNullOrEmpty(sOrigenNombramiento))
                        {

                            using (VinculacionDetPrc objVinculacion = new VinculacionDetPrc(Motor))
                            {
                                // Asks whether the occurrence carries a grade.
                                bool tieneGrado = objVinculacion.ExisteGradoOcurrencia(this.txtCodOcurrencia.Text);

                                if (tieneGrado)
                                {
                                    //grado
                                    string CodGradoOcurrencia = ValidarCodGradoOcurrencia(txtCodOcurrencia.Text);
                                    // Selects the grade and then runs the grade handler so that
                                    // its dependent fields update as if the user had chosen it.
                                    ddlGrado.SelectedIndex = ddlGrado.Items.IndexOf(ddlGrado.Items.FindByValue(CodGradoOcurrencia.ToString()));
                                    ddlGrado_SelectedIndexChanged(ddlGrado, EventArgs.Empty);

                                }
                                else
                                {
                                    // An empty shift here selects nothing and gives no message,
                                    // unlike the scheme-based branch below, which reports it.
                                    string CodCargoTurnoOcurrencia = ValidarCodCargoTurnoOcurrencia(txtCodOcurrencia.Text);
                                    if (!string.IsNullOrEmpty(CodCargoTurnoOcurrencia))
                                    {
                                        ddlCodTurno.SelectedIndex = ddlCodTurno.Items.IndexOf(ddlCodTurno.Items.FindByValue(CodCargoTurnoOcurrencia.ToString()));

                                    }
                                }
                            }
                        }
                        else
                        {
                            //EL CODIGO DE grado SOLO SE DEBE VALIDAR SI EL ESQUEMA ES DOCENTE
                            if (ddlCodEsquema.SelectedValue.Equals("1"))
                            {
                                //grado
                                string CodGradoOcurrencia = ValidarCodGradoOcurrencia(txtCodOcurrencia.Text);
                                // Under scheme "1" an empty grade is reported as invalid and ends
                                // processing.
                                if (!string.IsNullOrEmpty(CodGradoOcurrencia))
                                {
                                    ddlGrado.SelectedIndex = ddlGrado.Items.IndexOf(ddlGrado.Items.FindByValue(CodGradoOcurrencia.ToString()));
                                    // Same cascade through the grade handler as in the origin
                                    // branch.
                                    ddlGrado_SelectedIndexChanged(ddlGrado, EventArgs.Empty);
                                }
                                else
                                {
                                    lblMensajes.Text = "Código de Grado no válido.";
                                    return;
                                }

                            }
                            else //se carga el turno
                            {
                                //turno
                                string CodCargoTurnoOcurrencia = ValidarCodCargoTurnoOcurrencia(txtCodOcurrencia.Text);
                                // Schemes other than "1" require a shift from the occurrence.
                                if (!string.IsNullOrEmpty(CodCargoTurnoOcurrencia))
                                {
                                    ddlCodTurno.SelectedIndex = ddlCodTurno.Items.IndexOf(ddlCodTurno.Items.FindByValue(CodCargoTurnoOcurrencia.ToString()));
                                }

                                else
                                {
                                    // Message and early return.
                                    lblMensajes.Text = "Código de Turno no válido.";
                                    return;
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Logs the exception before its text replaces any message set earlier.
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        // Evento del complemento encargo
        protected void txtCodOcurrenciaRef_TextChanged(object sender, EventArgs e)
        {
            // Same error handling as the main occurrence handler.
            try
            {
                // Clears the old message and reference description first.
                lblMensajes.Text = string.Empty;
                txtOcurrenciaRef.Text = string.Empty;

                // ValidarOcurrenciaRef returns an empty string unless the reference panel is
                // visible and the record is not historical, so the description may stay blank.
                if (!string.IsNullOrEmpty(txtCodOcurrenciaRef.Text)) txtOcurrenciaRef.Text = ValidarOcurrenciaRef();
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        //fun cargar los datos de las ocurrencias en caso contrario que estén vacíos!
        private void CargarDatosOcurrencia(VinculacionDetDs.VinculacionDet_TPPRow dr)
        {
            // Fills nothing when the occurrence checkbox is unchecked; the row's codes are copied
            // into the editable boxes and into the *Actual boxes, so the form also holds the codes
            // that came from the row.
            if (chkAplicaOcurrencia.Checked)
            {
                // Null-checked through the typed row's Is...Null method, because reading a null
                // column from a typed row throws.
                if (!dr.IsCodOcurrenciaNull())
                {
                    EvbeLio.EO.Proceso.ClasesGeneralesPrc objClasesGenerales = new EvbeLio.EO.Proceso.ClasesGeneralesPrc(Motor);
                    txtCodOcurrencia.Text = dr.CodOcurrencia.ToString();
                    // The description is looked up with the label "ocurrencia".
                    txtOcurrencia.Text = objClasesGenerales.ValidarOcurrencia(txtCodOcurrencia.Text, "ocurrencia");
                    txtCodOcurrenciaActual.Text = txtCodOcurrencia.Text;
                }

                // The reference code is loaded only while its panel is visible; otherwise its
                // boxes stay untouched.
                if (!dr.IsCodOcurrenciaRefNull() && pnlOcurrenciaRef.Visible)
                {
                    EvbeLio.EO.Proceso.ClasesGeneralesPrc objClasesGenerales = new EvbeLio.EO.Proceso.ClasesGeneralesPrc(Motor);
                    txtCodOcurrenciaRef.Text = dr.CodOcurrenciaRef.ToString();
                    // The reference description uses the same "ocurrencia" label as the main one.
                    txtOcurrenciaRef.Text = objClasesGenerales.ValidarOcurrencia(txtCodOcurrenciaRef.Text, "ocurrencia");
                    txtCodOcurrenciaRefActual.Text = txtCodOcurrenciaRef.Text;
                }
            }
        }

        //fun para preparar el elemento ocurrencia
        private void PrepararOcurrencia()
        {
            //Cargar botones para las ocurrencias
            CargarBotonesOcurrencia();
        }

        //fun Cargar botones de las ocurrencias
        private void CargarBotonesOcurrencia()
        {
            // No onclick is added when the checkbox is unchecked.
            if (chkAplicaOcurrencia.Checked)
            {
                // In auto-fill insert mode the search gets only the target control IDs, since the
                // chosen occurrence will fill dependency and position afterwards.
                if (isAutoFillOcurrence && sModo.Equals("I") && decimal.Parse(sTipoInsercion) == 0)
                {
                    btnOcurrencia.Attributes.Add("onclick", BuscarEOJs.BuscarOcurrencia_TEOIl(string.Empty, txtCodOcurrencia.ClientID, txtOcurrencia.ClientID));
                }
                else
                {
                    // Historical records use the unfiltered search for both buttons and show the
                    // occurrence label in the optional style.
                    if (chkHistorico.Checked)
                    {
                        btnOcurrencia.Attributes.Add("onclick", BuscarEOJs.BuscarOcurrencia_TEOIl(string.Empty, txtCodOcurrencia.ClientID, txtOcurrencia.ClientID));
                        btnOcurrenciaRef.Attributes.Add("onclick", BuscarEOJs.BuscarOcurrencia_TEOIl(string.Empty, txtCodOcurrenciaRef.ClientID, txtOcurrenciaRef.ClientID));
                        lblOcurrencia.CssClass = "FormaEtiquetaOpcional";
                    }
                    else
                    {
                        // The filter values are read on the server when this runs, so a
                        // client-side change to position, dependency or grade is not reflected
                        // until the next call.
                        btnOcurrencia.Attributes.Add("onclick", BuscarEOJs.BuscarCargoDependenciaOcurrencia_TEOIl(string.Empty, txtCodCargoEmpresa.Text, txtCodDependencia.Text, ddlGrado.SelectedValue, txtCodOcurrencia.ClientID, txtOcurrencia.ClientID));
                        // When the encargo section is visible, the reference search filters by the
                        // encargo position, dependency and grade; otherwise it uses the main ones.
                        if(pnlSituacionEncargo.Visible) btnOcurrenciaRef.Attributes.Add("onclick", BuscarEOJs.BuscarCargoDependenciaOcurrencia_TEOIl(string.Empty, txtCodEncargo.Text, txtCodDependenciaEncargo.Text, ddlGradoEncargo.SelectedValue, txtCodOcurrenciaRef.ClientID, txtOcurrenciaRef.ClientID));
                        else btnOcurrenciaRef.Attributes.Add("onclick", BuscarEOJs.BuscarCargoDependenciaOcurrencia_TEOIl(string.Empty, txtCodCargoEmpresa.Text, txtCodDependencia.Text, ddlGrado.SelectedValue, txtCodOcurrenciaRef.ClientID, txtOcurrenciaRef.ClientID));
                        // Outside historical mode the label takes the mandatory style.
                        lblOcurrencia.CssClass = "FormaEtiqueta";
                    }
                }
            }
        }
        //fun validar ocurrencia
        private string ValidarOcurrencia()
        {
            // Stays empty, and is returned as-is, when the checkbox is unchecked, the record is
            // historical, or the reference panel is shown.
            string CodDependencia = string.Empty;

            if (chkAplicaOcurrencia.Checked && !chkHistorico.Checked && !pnlOcurrenciaRef.Visible)
            {
                EvbeLio.EO.Proceso.ClasesGeneralesPrc clases = new EvbeLio.EO.Proceso.ClasesGeneralesPrc(Motor);

                using (EvbeLio.EO.Proceso.CargoDepOcurrenciaPrc objCargoDepOcurrencia = new EvbeLio.EO.Proceso.CargoDepOcurrenciaPrc(Motor))
                {
                    // The auto-fill test repeats the caller's: the auto path validates by
                    // occurrence code alone, and the other path validates the code against the
                    // current position, dependency and grade.
                    if (chkAplicaOcurrencia.Checked && isAutoFillOcurrence && sModo.Equals("I") && decimal.Parse(sTipoInsercion) == 0)
                    {
                        CodDependencia = clases.ValidarCargoDependenciaAutoOcurrencia(txtCodOcurrencia.Text);
                    }
                    else
                    {
                        CodDependencia = clases.ValidarCargoDependenciaOcurrencia(txtCodOcurrencia.Text, txtCodCargoEmpresa.Text, txtCodDependencia.Text, ddlGrado.SelectedValue);
                    }
                    // Setting 6029 is a comma-separated list of contracting levels, defaulting to
                    // "0"; commas around both sides force whole-item matches. With "3,5", level
                    // "3" gives ",3," inside ",3,5," (not basic), while level "35" is not found
                    // (basic).
                    bool esNivelBasico = !("," + Motor.LeerConfiguracion(6029, "0") + ",").Contains("," + ddlCodNivelContratacion.SelectedValue + ",");

                    if (esNivelBasico)
                    {
                        // Convert.ToDecimal throws on a non-numeric code; the caller's catch shows
                        // that message.
                        objCargoDepOcurrencia.SeleccionarSimple(Convert.ToDecimal(txtCodOcurrencia.Text));


                        // A reservation only blocks when it exists: the trimmed employee code must
                        // equal the reserving employee's code as text.
                        if (!objCargoDepOcurrencia.IsCodEmpleadoReservaNull)
                        {
                            if (!txtCodEmpleado.Text.Trim().Equals(objCargoDepOcurrencia.CodEmpleadoReserva.ToString()))
                                throw new ApplicationException("El empleado no corresponde al que reservo la ocurrencia seleccionada");

                        }
                    }
                }
            }

            // Returns the dependency string from whichever validation ran.
            return CodDependencia;
        }
        //fun validar CodDependencia
        private string ValidarCodDependenciaOcurrencia(string CodOcurrencia)
        {
            string CodDependencia = string.Empty;

            // Returns an empty string for unchecked or historical records; the auto-fill caller
            // treats that as an invalid dependency.
            if (chkAplicaOcurrencia.Checked && !chkHistorico.Checked)
            {
                EvbeLio.EO.Proceso.ClasesGeneralesPrc clases = new EvbeLio.EO.Proceso.ClasesGeneralesPrc(Motor);

                using (EvbeLio.EO.Proceso.CargoDepOcurrenciaPrc objCargoDepOcurrencia = new EvbeLio.EO.Proceso.CargoDepOcurrenciaPrc(Motor))
                {

                    // The dependency code comes from the occurrence alone.
                    CodDependencia = clases.ValidarCargoDependenciaAutoDependencia(CodOcurrencia);


                }
            }

            return CodDependencia;
        }
        //fun validar CodCargoEmpresa
        private string ValidarCodCargoEmpresaOcurrencia(string CodOcurrencia)
        {
            string CodCargoEmpresa = string.Empty;

            // Same gating as the dependency lookup, so a historical record always yields an empty
            // position.
            if (chkAplicaOcurrencia.Checked && !chkHistorico.Checked)
            {
                EvbeLio.EO.Proceso.ClasesGeneralesPrc clases = new EvbeLio.EO.Proceso.ClasesGeneralesPrc(Motor);

                using (EvbeLio.EO.Proceso.CargoDepOcurrenciaPrc objCargoDepOcurrencia = new EvbeLio.EO.Proceso.CargoDepOcurrenciaPrc(Motor))
                {
                    // The company position code is read from the occurrence.
                    CodCargoEmpresa = clases.ValidarCargoDependenciaAutoCargoEmpresa(CodOcurrencia);
                }
            }

            return CodCargoEmpresa;
        }
        //fun validar CodCargoTurno
        private string ValidarCodCargoTurnoOcurrencia(string CodOcurrencia)
        {
            string CodCargoTurno = string.Empty;

            // An empty result here is reported or ignored depending on which branch of the caller
            // asked.
            if (chkAplicaOcurrencia.Checked && !chkHistorico.Checked)
            {
                EvbeLio.EO.Proceso.ClasesGeneralesPrc clases = new EvbeLio.EO.Proceso.ClasesGeneralesPrc(Motor);

                using (EvbeLio.EO.Proceso.CargoDepOcurrenciaPrc objCargoDepOcurrencia = new EvbeLio.EO.Proceso.CargoDepOcurrenciaPrc(Motor))
                {
                    // The shift code is read from the occurrence.
                    CodCargoTurno = clases.ValidarCargoDependenciaAutoTurno(CodOcurrencia);
                }
            }

            return CodCargoTurno;
        }
        //fun validar codigo Tipo Planta Viabilizada
        private string ValidarCodTipoPlantaOcurrencia(string CodOcurrencia)
        {
            string CodTipoPlanta = string.Empty;

            // An empty plant type makes the caller stop with its invalid-plant-type message.
            if (chkAplicaOcurrencia.Checked && !chkHistorico.Checked)
            {
                EvbeLio.EO.Proceso.ClasesGeneralesPrc clases = new EvbeLio.EO.Proceso.ClasesGeneralesPrc(Motor);

                using (EvbeLio.EO.Proceso.CargoDepOcurrenciaPrc objCargoDepOcurrencia = new EvbeLio.EO.Proceso.CargoDepOcurrenciaPrc(Motor))
                {
                    // The plant type code is read from the occurrence.
                    CodTipoPlanta = clases.ValidarCargoDependenciaAutoTipoPlanta(CodOcurrencia);
                }
            }

            return CodTipoPlanta;
        }
        //fun validar CodGrado
        private string ValidarCodGradoOcurrencia(string CodOcurrencia)
        {
            string codGrado = string.Empty;

            // The same gating again; the caller turns an empty grade into a message only under
            // scheme "1".
            if (chkAplicaOcurrencia.Checked && !chkHistorico.Checked)
            {
                EvbeLio.EO.Proceso.ClasesGeneralesPrc clases = new EvbeLio.EO.Proceso.ClasesGeneralesPrc(Motor);

                using (EvbeLio.EO.Proceso.CargoDepOcurrenciaPrc objCargoDepOcurrencia = new EvbeLio.EO.Proceso.CargoDepOcurrenciaPrc(Motor))
                {
                    // The grade code is read from the occurrence.
                    codGrado = clases.ValidarCargoDependenciaAutoGrado(CodOcurrencia);
                }
            }

            return codGrado;
        }
        /// <summary>
        /// Reference counterpart of ValidarOcurrencia; it does anything only while the reference
        /// panel is visible, and its result becomes the reference description.
        /// </summary>
        private string ValidarOcurrenciaRef()
        {
            string CodDependencia = string.Empty;

            if (chkAplicaOcurrencia.Checked && !chkHistorico.Checked && pnlOcurrenciaRef.Visible)
            {
                EvbeLio.EO.Proceso.ClasesGeneralesPrc clases = new EvbeLio.EO.Proceso.ClasesGeneralesPrc(Motor);

                using (EvbeLio.EO.Proceso.CargoDepOcurrenciaPrc objCargoDepOcurrencia = new EvbeLio.EO.Proceso.CargoDepOcurrenciaPrc(Motor))
                {
                    // With the encargo section visible, the reference is checked against the
                    // encargo position, dependency and grade; otherwise it is only checked as an
                    // existing occurrence labelled "ocurrencia referenciada".
                    if (pnlSituacionEncargo.Visible) CodDependencia = clases.ValidarCargoDependenciaOcurrencia(txtCodOcurrenciaRef.Text, txtCodEncargo.Text, txtCodDependenciaEncargo.Text, ddlGradoEncargo.SelectedValue);
                    else CodDependencia = clases.ValidarOcurrencia(txtCodOcurrenciaRef.Text, "ocurrencia referenciada");
                    // Same level test against setting 6029 as in ValidarOcurrencia.
                    bool esNivelBasico = !("," + Motor.LeerConfiguracion(6029, "0") + ",").Contains("," + ddlCodNivelContratacion.SelectedValue + ",");
                    if (esNivelBasico)
                    {
                        
                        // Throws on a non-numeric reference code, which the caller displays.
                        objCargoDepOcurrencia.SeleccionarSimple(Convert.ToDecimal(txtCodOcurrenciaRef.Text));
                        if (!objCargoDepOcurrencia.IsCodEmpleadoReservaNull)
                        {
                            // With the reference panel visible, the reservation must belong to the
                            // referenced employee; otherwise it must belong to the form's
                            // employee.
                            if (pnlReferencia.Visible)
                            {
                                if (!txtRefCodEmpleado.Text.Trim().Equals(objCargoDepOcurrencia.CodEmpleadoReserva.ToString()))
                                    throw new ApplicationException("El empleado referenciado no corresponde al que reservo la ocurrencia seleccionada");
                            }
                            else
                            {
                                if (!txtCodEmpleado.Text.Trim().Equals(objCargoDepOcurrencia.CodEmpleadoReserva.ToString()))
                                    throw new ApplicationException("El empleado no corresponde al que reservo la ocurrencia seleccionada");
                            }
                        }
                    }
                }
            }

            // Returns the dependency string, or empty when nothing ran.
            return CodDependencia;
        }

        /// <summary>
        /// Prepara y Gestiona la información de la ocurrencia, en la historia de la ocurrencia y la ocurrencia actual.
        /// </summary>
        /// <param name="codOcurrencia">Código de la ocurrencia actual</param>
        /// <param name="codOcurrenciaRef">Código de la ocurrencia referenciada de la actual</param>
        /// <param name="numVinculacion">Número de vinculación</param>
        /// <param name="vinculacionDet">Secuencia de la vinculacion</param>
        /// <param name="codSituacionLaboral">Código de la Situación Laboral</param>
        /// <param name="codNivelContratacion">Código del Nivel de Contratación</param>
        /// <param name="codVinculacionNovedad">Código novedad</param>
        /// <param name="fechaIni">Fecha de inicio de la novedad</param>
        /// <param name="fechaFin">Fecha de terminación de la novedad</param>
        /// <param name="bdVinculacionDet">Conexión de base de datos de la vinculacion Det</param>
        
        private void GestionarOcurrencia(string codOcurrencia, string codOcurrenciaRef, decimal numVinculacion, decimal vinculacionDet, decimal codSituacionLaboral, decimal codNivelContratacion, decimal codVinculacionNovedad, DateTime fechaIni, object fechaFin, VinculacionDetBD bdVinculacionDet)
        {
            // Writes no history for unchecked or historical records.
            if (chkAplicaOcurrencia.Checked && !chkHistorico.Checked)
            {

                // Codes that are not numeric are stored as DBNull rather than failing the
                // conversion.
                object CodOcurrencia = DBNull.Value;
                if (Validar.EsNumero(codOcurrencia)) CodOcurrencia = Convert.ToDecimal(codOcurrencia);
                object codOcurrenciaRefer = DBNull.Value;
                if (Validar.EsNumero(codOcurrenciaRef)) codOcurrenciaRefer = Convert.ToDecimal(codOcurrenciaRef);

                //Buscar ocurrencia si existe
                object CodOcurrenciaAnterior = DBNull.Value;
                // Finds the detail that precedes this one in the same linkage; an empty result
                // means there is none and the previous occurrence stays DBNull.
                string vinculacionDetAnterior = bdVinculacionDet.BuscarVinculacionDetActualAnterior(numVinculacion, vinculacionDet);
                if (!string.IsNullOrEmpty(vinculacionDetAnterior))
                {
                    decimal codOcurrenciaAnterior = bdVinculacionDet.ObtenerCodOcurrencia(numVinculacion, Convert.ToDecimal(vinculacionDetAnterior));
                    // An occurrence code of 0 on the previous detail is treated as none, so DBNull
                    // is passed instead of 0.
                    if (!codOcurrenciaAnterior.Equals(0m)) CodOcurrenciaAnterior = codOcurrenciaAnterior;
                }

                using (EvbeLio.EO.Proceso.OcurrenciaHistoriaPrc prcOcurrenciaHistoria = new EvbeLio.EO.Proceso.OcurrenciaHistoriaPrc(Motor))
                {
                    // Current, previous and reference occurrences are passed together with the
                    // linkage keys, labour situation, contracting level, change code and date
                    // range; fechaFin is an object and may carry DBNull.
                    prcOcurrenciaHistoria.Gestionar(CodOcurrencia, CodOcurrenciaAnterior, codOcurrenciaRefer, numVinculacion, vinculacionDet, codSituacionLaboral, codNivelContratacion, codVinculacionNovedad, fechaIni, fechaFin, false);
                }
            }

        }

        /// <summary>
        /// Reruns the start-date handler with null sender and arguments, so that handler must not
        /// use either.
        /// </summary>
        private void ddlCodFrecuencia_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtFechaInicial_TextChanged(null, null);
        }

        //fun Configurar toolbar
        public override void Configuracion()
        {
            //Determinar si tiene permisos para leer formularios adicionales
            ConfigurarBotones(true, true, false, true);
            // Navigation is on unless the request's HGA parameter is exactly "C"; a missing
            // parameter leaves it on.
            ConfigurarNavegacion(Page.Request["HGA"] != "C", bFormularioDisponible, null, true);
        }

        //Confirmación de borrado
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            try
            {
                // All three session keys must hold non-empty text; otherwise nothing is deleted
                // and no message is shown.
                if (!Session["CodEmpleado"].ToString().Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && !Session["NumVinculacion"].ToString().Equals(string.Empty, StringComparison.OrdinalIgnoreCase) && !Session["VinculacionDet"].ToString().Equals(string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    using (VinculacionDetBD bdVinculacionDet = new VinculacionDetBD(Motor))
                    {
                        // The employee permission check comes before any record is read or
                        // deleted.
                        Motor.Seguridad.PermisoEmpleado(decimal.Parse(Session["CodEmpleado"].ToString()));

                        // The origin and record type decide between plain deletion and historical
                        // deletion.
                        sOrigen = bdVinculacionDet.ObtenerOrigen(decimal.Parse(Session["NumVinculacion"].ToString()), decimal.Parse(Session["VinculacionDet"].ToString()));
                        decimal codTipoReg = bdVinculacionDet.ObtenerTipoReg(decimal.Parse(Session["NumVinculacion"].ToString()), decimal.Parse(Session["VinculacionDet"].ToString()));

                        //6=Revocatoria de Nombramiento
                        //8=Revocatoria de Nombramiento en Provisionalidad
                        if (sOrigen != "6" && sOrigen != "8" || codTipoReg == 4)
                        {
                            //Borrar el registro en OCURRENCIA_HST
                            if (Motor.LeerConfiguracion(6020, "N").Equals("S") && !codTipoReg.Equals(4m))
                            {
                                // The branch is taken when the origin is neither "6" nor "8", or
                                // when the type is 4, since && binds tighter than ||. History rows
                                // go only when setting 6020 is "S" and the type is not 4, keyed by
                                // this detail's start date.
                                object fechaini = bdVinculacionDet.ObtenerFechaIni(decimal.Parse(Session["NumVinculacion"].ToString()), decimal.Parse(Session["VinculacionDet"].ToString()));
                                using (EvbeLio.EO.Proceso.OcurrenciaHistoriaPrc objOcurrenciaHistoria = new EvbeLio.EO.Proceso.OcurrenciaHistoriaPrc(Motor))
                                {
                                    // The history rows are removed before the detail row is
                                    // deleted.
                                    objOcurrenciaHistoria.GestionarEliminar(decimal.Parse(Session["NumVinculacion"].ToString()), decimal.Parse(Session["VinculacionDet"].ToString()), fechaini);
                                }

                                // Setting 9107 also removes occurrence characteristic rows
                                // matching the same start date.
                                if (Motor.LeerConfiguracion(9107, "N").Equals("S"))
                                {
                                    using (CaracteristicaOcurrenciaPrc objCaracteristicaOcurrencia = new CaracteristicaOcurrenciaPrc(Motor))
                                    {
                                        objCaracteristicaOcurrencia.Eliminar(new EvbeLio.EO.Modelo.CaracteristicaOcurrencia_MEO() { FECHAINICIAL = Convert.ToDateTime(fechaini) }, 0, 0);
                                    }
                                }
                            }


                            //Eliminar el registro en VINCULACIONDET_TPP
                            bdVinculacionDet.Borrar(decimal.Parse(Session["NumVinculacion"].ToString()), decimal.Parse(Session["VinculacionDet"].ToString()));

                            //Eliminar la distribución de horas extras por Dependencia
                            using (DistribucionBolsaHoraExtraPrc distribucionBolsaHoraExtraPrc = new DistribucionBolsaHoraExtraPrc(Motor))
                            {
                                // Overtime distribution rows for this detail are removed after the
                                // detail row is deleted.
                                distribucionBolsaHoraExtraPrc.EliminarHorasExtraPorVinculacionDet(decimal.Parse(Session["NumVinculacion"].ToString()), decimal.Parse(Session["VinculacionDet"].ToString()));
                            }
                        }
                        else
                        {
                            //Se validan que los registros no tengan registros "hijos" o retro-activos
                            if (bdVinculacionDet.ValidarBorrarHistorico(decimal.Parse(Session["NumVinculacion"].ToString()), decimal.Parse(Session["VinculacionDet"].ToString())))
                            {
                                //Eliminar el registro en VINCULACIONDET_TPP
                                object fechaIni = bdVinculacionDet.ObtenerFechaIni(decimal.Parse(Session["NumVinculacion"].ToString()), decimal.Parse(Session["VinculacionDet"].ToString()));
                                // Both dates are read before BorrarHistorico deletes the record,
                                // then passed through ToString and Fecha.ParseFecha.
                                object fechaFin = bdVinculacionDet.ObtenerFechaFin(decimal.Parse(Session["NumVinculacion"].ToString()), decimal.Parse(Session["VinculacionDet"].ToString()));
                                bdVinculacionDet.BorrarHistorico(decimal.Parse(Session["NumVinculacion"].ToString()), decimal.Parse(Session["VinculacionDet"].ToString()), Fecha.ParseFecha(fechaIni.ToString()), Fecha.ParseFecha(fechaFin.ToString()));
                            }
                            else
                            {
                                // Returning here skips clearing the session and the redirect, so
                                // the user stays on the form with the message.
                                lblMensajes.Text = "No se puede eleminar este registro. posee registros historicos dependientes";
                                return;
                            }
                        }
                        // After any deletion the employee key is cleared and the user is sent back
                        // to the filter page.
                        Session["CodEmpleado"] = null;
                        RedireccionDesdeCRUD("Default.aspx?IdControl=PP/VinculacionDetFltUC&IDMM=PPVIDT&Modo=I", null, "S", "D", null);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                // Both catch branches log through UtilHGPrc and show the message it returns.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VinculacionDetUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "PP", "VinculacionDetUC");
            }
        }

        /// <summary>
        /// Valida si existe un esquema activo con fecha superior a la enviada
        /// </summary>
        /// <param name="Numvinculacion"></param>
        /// <param name="CodEsquema"></param>
        public void ValidarEsquema(decimal Numvinculacion, decimal CodEsquema)
        {
            // ValidarFecha returns a message text; blank or null means a valid scheme date, and
            // anything else is raised as an ApplicationException carrying that text.
            using (VinculacionDetPrc prc = new VinculacionDetPrc(Motor))
            {
                string VinDet = prc.ValidarFecha(Numvinculacion, CodEsquema);

                if (!string.IsNullOrWhiteSpace(VinDet))
                    throw new ApplicationException(VinDet);
            }
        }

        /// <summary>
        /// Hides an element on the client once the DOM has loaded. The key includes the element ID,
        /// so several sections can be hidden in one response, while a second call for the same ID
        /// on one page is not registered again.
        /// </summary>
        private void OcultarSeccion(string elementoId)
        {
            // Construye el script JavaScript para manipular el DOM
            string script = $@"
            <script>
                document.addEventListener('DOMContentLoaded', function() {{
                    document.getElementById('{elementoId}').style.display = 'none';
                }});
            </script>";

            // Registra y agrega el script de inicio al DOM después de la carga
            Page.ClientScript.RegisterStartupScript(GetType(), "HideSectionScript_" + elementoId, script);
        }

        /// <summary>
        /// Custom ViewState property to be used to store and retrieve the data table.
        /// </summary>
        private DataTable TablaAsignacionDependencias
        {
            get
            {
                // Created lazily the first time it is read, with eight columns that are all
                // string-typed because no type is given, and stored in ViewState so it survives
                // postbacks.
                if (ViewState["TablaAsignacionDependencias"] == null)
                {
                    DataTable table = new DataTable();
                    table.Columns.Add("NUMVINCULACION");
                    table.Columns.Add("SECUENCIA");
                    table.Columns.Add("FECHAINI");
                    table.Columns.Add("FECHAFIN");
                    table.Columns.Add("CODDEPENDENCIA");
                    table.Columns.Add("CODCARGOEMPRESA");
                    table.Columns.Add("DEPENDENCIA");
                    table.Columns.Add("CARGOEMPRESA");
                    ViewState["TablaAsignacionDependencias"] = table;
                }
                // Returns the stored instance itself, so edits made to it are the ones saved in
                // ViewState.
                return (DataTable)ViewState["TablaAsignacionDependencias"];
            }
            set
            {
                // Replaces the stored table outright; the column layout is not checked.
                ViewState["TablaAsignacionDependencias"] = value;
            }
        }

        protected void gvDatos_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // CommandArgument is used directly as a table row index, so the grid's row order must
            // match the table's.
            if (e.CommandName == "Eliminar")
            {
                int rowIndex = Convert.ToInt32(e.CommandArgument);
                DataTable table = TablaAsignacionDependencias;
                // The row is removed from the table, the table is stored again, and the grid is
                // rebound to show the change.
                table.Rows.RemoveAt(rowIndex);
                ViewState["TablaAsignacionDependencias"] = table;
                gvDatos.DataSource = table;
                gvDatos.DataBind();

                // The confirmation is shown once the grid has been rebound.
                MostrarMensajes("Dependencia adicional eliminada correctamente.", ExcepcionTipo.Informacion);
            }

            if (e.CommandName == "Editar")
            {
                // Uses the same row-index mapping as the delete command.
                int rowIndex = Convert.ToInt32(e.CommandArgument);
                hfRowIndex.Value = rowIndex.ToString(); // Guarda el índice de la fila editada
                DataTable table = TablaAsignacionDependencias;
                DataRow row = table.Rows[rowIndex];

                // The modal fields are filled from the row; after the message is shown, the modal
                // is opened through ScriptManager after a 100 ms delay, which also works during
                // partial postbacks.
                txtCodDependenciaModal.Text = row["CODDEPENDENCIA"].ToString();
                txtDependenciaModal.Text = row["DEPENDENCIA"].ToString();
                txtCodCargoEmpresaModal.Text = row["CODCARGOEMPRESA"].ToString();
                txtCargoEmpresaModal.Text = row["CARGOEMPRESA"].ToString();
                // FECHAINI is held as text and parsed with the current culture, then shown as a
                // short date.
                txtFechaInicialModal.Text = Convert.ToDateTime(row["FECHAINI"]).ToShortDateString();
                // A DBNull end date shows as an empty box instead of being converted.
                txtFechaFinalModal.Text = row["FECHAFIN"] != DBNull.Value ? Convert.ToDateTime(row["FECHAFIN"]).ToShortDateString() : string.Empty;

                // Mostrar mensaje de confirmación
                MostrarMensajes("Dependencia adicional editada correctamente.", ExcepcionTipo.Informacion);

                // Abrir el modal después de un breve retraso
                System.Web.UI.ScriptManager.RegisterStartupScript(this, GetType(), "Popup", "setTimeout(function(){ $('#modalAgregarDependenciaFunciones').modal('show'); }, 100);", true);
            }
        }
    }
}
