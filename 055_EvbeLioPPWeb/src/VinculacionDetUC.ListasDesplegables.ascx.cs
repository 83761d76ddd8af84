/*
 * Fills and keeps in step the dropdown lists and dependent fields of an employment-link detail
 * form, as one part of a partial user control. The history and extension checkbox handlers switch
 * controls on or off and reload the lists that depend on them. Grade lists come from one of two
 * sources. When configuration enables it, initGrado caches rows in the shared fields validaGrado,
 * lstCodEsqDet and lstSubConjDetItems, and validarListadoGrados filters that cache. Otherwise
 * cargarDDLGrados queries by job and scheme. Most cargarDDL helpers load a list-source object,
 * bind it to one control, and some then run a follow-up check that reads the new list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EVROLIN.HG.Comun;
using Newtonsoft.Json;

namespace EvbeLio.PP.Web
{
    /// <summary>
    /// PP-16 VinculacionDetUC
    /// </summary>
	public partial class VinculacionDetUC : IUserControl
	{
        protected void chkHistorico_CheckedChanged(object sender, EventArgs e)
        {
            // Clears any earlier message first, so only messages from this postback are shown.
            lblMensajes.Text = "";
            // History mode unticks and locks the unconfirmed flag and opens the end date and the
            // initial settlement date for editing. The other branch undoes this.
            if (chkHistorico.Checked)
            {
                chkNoConfirmado.Enabled = false;
                chkNoConfirmado.Checked = false;
                btnAceptar.Enabled = true;
                txtFechaFinal.Enabled = true;
                using (ClasesGeneralesPrc instance = new ClasesGeneralesPrc(Motor))
                {
                    // Looks the dependency up again with a query that ignores its current state. A
                    // code with no name clears both fields and reports that it does not exist. An
                    // empty code skips the lookup.
                    if (!txtCodDependencia.Text.Equals(""))
                    {
                        string NombreDependencia = instance.DarNombreDependenciaSinImportarEstadoActual(txtCodDependencia.Text);
                        if (NombreDependencia == "")
                        {
                            lblMensajes.Text = "La Dependencia no existe";
                            txtDependencia.Text = "";
                            txtCodDependencia.Text = "";
                        }
                        else
                        {
                            txtDependencia.Text = NombreDependencia;
                        }
                    }
                }

                // Empty grade values match no item, so both grade lists are left with nothing
                // selected after the reload.
                validarListadoGrados(string.Empty, string.Empty,  true);
                txtBasico.Text = string.Empty;
                    txtFechaInicialLiq.Enabled = true;
            }
            else
            {
                // ddlNumVinculacion must hold a selected numeric value, because decimal.Parse
                // throws otherwise.
                chkNoConfirmado.Enabled = true;
                chkNoConfirmado.Checked = true;
                using (VinculacionDetBD instance = new VinculacionDetBD(Motor)) 
                {
                    if (!instance.VinculacionActiva(decimal.Parse(ddlNumVinculacion.SelectedItem.Value)))
                    {
                        // A link that is neither active nor confirmed keeps the unconfirmed flag
                        // ticked but locks it, and it re-enables the accept button.
                        if (instance.EsVinculacionNoConfirmada(decimal.Parse(ddlNumVinculacion.SelectedItem.Value)))
                        {
                            btnAceptar.Enabled = true;
                            chkNoConfirmado.Checked = true;
                            chkNoConfirmado.Enabled = false;
                        }
                    }
                }
                txtFechaFinal.Enabled = false;

                validarListadoGrados(string.Empty, string.Empty, false);

                txtFechaInicialLiq.Enabled = false;
            }
            ActivarMarcarReliquidacion(false);
            // By De Morgan the buttons are skipped only when all four hold: the occurrence box is
            // ticked, isAutoFillOcurrence is true, sModo is "I", and sTipoInsercion parses to 0.
            // For example, sTipoInsercion "1" always reloads them. A non-numeric sTipoInsercion
            // throws here.
            if (!(chkAplicaOcurrencia.Checked && isAutoFillOcurrence && sModo.Equals("I")) || !(decimal.Parse(sTipoInsercion) == 0))
            {
                CargarBotonesOcurrencia();
            }
            // Loads the contracting-level list with the flag set to true outside history mode and
            // false inside it, so history mode gets the wider list.
            cargarDDLNivelContratacion(!chkHistorico.Checked);            
        }

        protected void chkProrroga_CheckedChanged(object sender, EventArgs e)
        {
            lblMensajes.Text = "";
            // Runs only when the box has just been ticked and a start date exists, because the
            // previous detail is looked up by that date.
            if (!chkProrroga.Checked || string.IsNullOrEmpty(txtFechaInicial.Text)) return;
            using (var instance = new VinculacionDetPrc(Motor))
            {
                // Item1 of the returned pair is the novelty code and Item2 is the
                // employment-situation code. Each is applied only if it is not empty and is
                // present in its list.
                var situacionNovedad = instance.BuscarVinculacionDetAnterior(decimal.Parse(ddlNumVinculacion.SelectedValue), txtFechaInicial.Text);
                string novedad = situacionNovedad.Item1;
                string codsituacionlaboral = situacionNovedad.Item2;
                if (!string.IsNullOrEmpty(novedad) && ddlCodVinculacionNovedad.Items.FindByValue(novedad) != null)
                {
                    ddlCodVinculacionNovedad.SelectedValue = novedad;
                    // The situation list is reloaded for the chosen novelty before the situation
                    // is selected. The previous situation code may only exist in the list filtered
                    // by that novelty.
                    cargarDDLSituacionLaboral(new SituacionLaboralLsSel(Motor, false, decimal.Parse(ddlCodVinculacionNovedad.SelectedItem.Value)));
                }
                if (!string.IsNullOrEmpty(codsituacionlaboral) && ddlCodSituacionLaboral.Items.FindByValue(codsituacionlaboral) != null)
                {
                    ddlCodSituacionLaboral.SelectedValue = codsituacionlaboral;
                }
                // Keeps the current act number in session under "numActoAdministrativoAnt" and
                // then blanks the act fields, so the extension must record its own administrative
                // act.
                Session["numActoAdministrativoAnt"] = txtNumeroActoAdministrativo.Text;
                txtNumeroActoAdministrativo.Text = "";
                ddlCodActoAdministrativo.SelectedIndex = 0;
                txtFechaActoAdministrativo.Text = "";
            }
        }

        public void ValidarDatosPosesion(decimal NumVinculacion)
        {
            // The posession fields are checked only when the setting named by sObligatorioPosesion
            // is marked mandatory. The validation itself is done by VinculacionPrc for the given
            // link number.
            UtilHGBD instance = new UtilHGBD(Motor);
            bool Obligatorio = instance.EsObligatorio(sObligatorioPosesion);
            if (Obligatorio)
            {
                using (var instanceProc = new VinculacionPrc(Motor))
                {
                    instanceProc.ValidarCamposObligatoriosPosesion(NumVinculacion);
                }
            }
        }	

        /// <summary>
        /// Carga el listado de grados ya sea para el funcionario o su encargo
        /// </summary>
        private void validarListadoGrados(string grado, string gradoEncargo, bool isHistory = false)
        {
            // Refreshes the cache and the validaGrado flag first, because the branch below depends
            // on both.
            initGrado();
            string dataTextField = "Descripcion";
            string esquemaSelected = ddlCodEsquema.SelectedItem.Value;
            string codNivelEducacion = ddlCodNivelEducacion.SelectedItem.Value;
            List<DataRow> grados = null;            

            // Filtering by education level applies only when grade validation is on and the
            // selected scheme is one of the cached scheme codes. Otherwise the whole cache is
            // used, deduplicated.
            if (validaGrado && lstCodEsqDet.Contains(esquemaSelected))
            {
                // Keeps one row per distinct value in the second column, ordered by that value.
                // For example, (1,"A"), (2,"A"), (2,"B") becomes (1,"A"), (2,"B").
                if(isHistory)
                    grados = lstSubConjDetItems.GroupBy(x => x.ItemArray[1])
                                          .Select(x => x.FirstOrDefault())
                                          .OrderBy(x => x.ItemArray[1]).ToList();
                else
                    grados = lstSubConjDetItems.Where(x => x.ItemArray[0].ToString().Equals(codNivelEducacion)).ToList();
            }
            else
            {
                // Without a cache, grados stays null and the else branch below runs.
                if(lstSubConjDetItems != null)
                    grados = lstSubConjDetItems.GroupBy(x => x.ItemArray[1])
                                      .Select(x => x.FirstOrDefault())
                                      .OrderBy(x => x.ItemArray[1]).ToList();
            }

            if(grados != null && grados.Count > 0){
                // Puts the first row of the full cache back at the top, so the leading entry of
                // the source list stays first even when the filter removed it.
                grados.Insert(0, lstSubConjDetItems[0]);
                // Each control gets its own table copy, and both text and value are the
                // description column. Saved grades are therefore matched by description, not by
                // code.
                ddlGrado.DataSource = grados.CopyToDataTable();
                ddlGrado.DataTextField = dataTextField;
                ddlGrado.DataValueField = dataTextField;
                ddlGrado.DataBind();

                ddlGradoEncargo.DataSource = grados.CopyToDataTable(); ;
                ddlGradoEncargo.DataTextField = dataTextField;
                ddlGradoEncargo.DataValueField = dataTextField;
                ddlGradoEncargo.DataBind();                
            }
            else
            {
                // DataBind after Clear rebinds from whatever DataSource was last assigned, such as
                // the one cargarDDLGrados set through initGrado. It does not necessarily leave the
                // list empty.
                ddlGrado.Items.Clear();
                ddlGrado.DataBind();

                ddlGradoEncargo.Items.Clear();
                ddlGradoEncargo.DataBind();                
            }

            // FindByValue returns null when nothing matches, IndexOf then gives -1, and a
            // SelectedIndex of -1 clears the selection.
            ddlGrado.SelectedIndex = ddlGrado.Items.IndexOf(ddlGrado.Items.FindByValue(grado));
            ddlGradoEncargo.SelectedIndex = ddlGradoEncargo.Items.IndexOf(ddlGradoEncargo.Items.FindByValue(gradoEncargo));
        }

        private void ValidarEsquemaFrecuenciaSecuencia(string CodFrecuencia)
        {
            DataTable sucursalDT = null;
            using (var instance = new VinculacionDetBD(Motor))
            {
                // Only the first returned row is used, and its three columns drive three separate
                // controls.
                sucursalDT = instance.ObtenerValoresEsqFrecSuc(CodFrecuencia);
            }

            if (sucursalDT != null && sucursalDT.Rows.Count > 0)
            {
                DataRow sucursalRow = sucursalDT.Rows[0];
                // A database null turns into an empty string through ToString, so a null column
                // takes the unfiltered path below.
                string esquema = sucursalRow["ESQUEMA"]?.ToString();
                string sucursal = sucursalRow["SUCURSAL"]?.ToString();
                string grupoRiesgo = sucursalRow["GRUPORIESGO"]?.ToString();
                if (!string.IsNullOrEmpty(esquema))
                {
                    // The ESQUEMA value selects an item in the frequency list. The change handler
                    // is then called directly, so its dependent updates run as if the user had
                    // changed the list.
                    ddlCodFrecuencia.SelectedIndex = ddlCodFrecuencia.Items.IndexOf(ddlCodFrecuencia.Items.FindByValue(esquema.ToString()));
                    ddlCodFrecuencia_SelectedIndexChanged(ddlCodFrecuencia, EventArgs.Empty);
                }
                if (!string.IsNullOrEmpty(sucursal))
                {
                    // A value for SUCURSAL narrows the branch list to that value. Without one, the
                    // full branch list is loaded, the same as when no row is found.
                    SucursalLsSelEsqFrecSuc instance = new SucursalLsSelEsqFrecSuc(Motor, false, sucursal);
                    instance.CargarDatos();
                    ddlCodSucursal.DataSource = instance.DataSource;
                    ddlCodSucursal.DataTextField = instance.DataTextField;
                    ddlCodSucursal.DataValueField = instance.DataValueField;
                    ddlCodSucursal.DataBind();
                }
                else
                {
                    SucursalLsSel instance = new SucursalLsSel(Motor, false);
                    instance.CargarDatos();
                    ddlCodSucursal.DataSource = instance.DataSource;
                    ddlCodSucursal.DataTextField = instance.DataTextField;
                    ddlCodSucursal.DataValueField = instance.DataValueField;
                    ddlCodSucursal.DataBind();
                }

                if(!string.IsNullOrEmpty(grupoRiesgo))
                {
                    // Risk groups follow the same rule: a filtered list when GRUPORIESGO has a
                    // value, the full list otherwise.
                    GrupoRiesgoLsSelEsqFrecSuc instance = new GrupoRiesgoLsSelEsqFrecSuc(Motor, false, grupoRiesgo);
                    instance.CargarDatos();
                    ddlCodGrupoRiesgo.DataSource = instance.DataSource;
                    ddlCodGrupoRiesgo.DataTextField = instance.DataTextField;
                    ddlCodGrupoRiesgo.DataValueField = instance.DataValueField;
                    ddlCodGrupoRiesgo.DataBind();
                }
                else
                {
                    GrupoRiesgoLsSel instance = new GrupoRiesgoLsSel(Motor, false);
                    instance.CargarDatos();
                    ddlCodGrupoRiesgo.DataSource = instance.DataSource;
                    ddlCodGrupoRiesgo.DataTextField = instance.DataTextField;
                    ddlCodGrupoRiesgo.DataValueField = instance.DataValueField;
                    ddlCodGrupoRiesgo.DataBind();
                }
            }
            else
            {
                // When no row is found, both lists are reset to their full contents. This replaces
                // any filtered list left by an earlier frequency.
                SucursalLsSel instance1 = new SucursalLsSel(Motor, false);
                instance1.CargarDatos();
                ddlCodSucursal.DataSource = instance1.DataSource;
                ddlCodSucursal.DataTextField = instance1.DataTextField;
                ddlCodSucursal.DataValueField = instance1.DataValueField;
                ddlCodSucursal.DataBind();

                GrupoRiesgoLsSel instance2 = new GrupoRiesgoLsSel(Motor, false);
                instance2.CargarDatos();
                ddlCodGrupoRiesgo.DataSource = instance2.DataSource;
                ddlCodGrupoRiesgo.DataTextField = instance2.DataTextField;
                ddlCodGrupoRiesgo.DataValueField = instance2.DataValueField;
                ddlCodGrupoRiesgo.DataBind();
            }
        }

		#region DropDownLists

		/// <summary>
		/// 12/06/2016 Cargar los datos de los DropDownList
		/// </summary>
		private void initDDL()
		{
			// The scheme list is bound first. Later grade loads read ddlCodEsquema.SelectedValue.
			EsquemaLsSel esquema = new EsquemaLsSel(Motor, false);
			esquema.CargarDatos();
			ddlCodEsquema.DataSource = esquema.DataSource;
			ddlCodEsquema.DataTextField = esquema.DataTextField;
			ddlCodEsquema.DataValueField = esquema.DataValueField;
			ddlCodEsquema.DataBind();
            
			ManejoContratistas();
			// Loads contracting levels with the true flag, the same state as when the history box
			// is unticked.
			cargarDDLNivelContratacion(true);

			FrecuenciaLsSel frecuencia = new FrecuenciaLsSel(Motor, false);
			frecuencia.CargarDatos();
			ddlCodFrecuencia.DataSource = frecuencia.DataSource;
			ddlCodFrecuencia.DataTextField = frecuencia.DataTextField;
			ddlCodFrecuencia.DataValueField = frecuencia.DataValueField;
			ddlCodFrecuencia.DataBind();

			// The dedication list comes from the BD class itself, and that object is disposed once
			// it is bound.
			using (VinculacionDetBD instance = new VinculacionDetBD(Motor))
			{
				instance.CargarDatosDedicacion();
				ddlCodDedicacionLaboral.DataSource = instance.DataSourceDedicacion;
				ddlCodDedicacionLaboral.DataTextField = instance.DataTextField;
				ddlCodDedicacionLaboral.DataValueField = instance.DataValueField;
				ddlCodDedicacionLaboral.DataBind();
			}

			HorasMes();
			TurnoLsSel turno = new TurnoLsSel(Motor, false);
			turno.CargarDatos();
			ddlCodTurno.DataSource = turno.DataSource;
			ddlCodTurno.DataTextField = turno.DataTextField;
			ddlCodTurno.DataValueField = turno.DataValueField;
			ddlCodTurno.DataBind();

			GrupoRiesgoLsSel grupoRiesgo = new GrupoRiesgoLsSel(Motor, false);
			grupoRiesgo.CargarDatos();
			ddlCodGrupoRiesgo.DataSource = grupoRiesgo.DataSource;
			ddlCodGrupoRiesgo.DataTextField = grupoRiesgo.DataTextField;
			ddlCodGrupoRiesgo.DataValueField = grupoRiesgo.DataValueField;
			ddlCodGrupoRiesgo.DataBind();

			SucursalLsSel sucursal = new SucursalLsSel(Motor, false);
			sucursal.CargarDatos();
			ddlCodSucursal.DataSource = sucursal.DataSource;
			ddlCodSucursal.DataTextField = sucursal.DataTextField;
			ddlCodSucursal.DataValueField = sucursal.DataValueField;
			ddlCodSucursal.DataBind();

			AreaLsSel areas = new AreaLsSel(Motor, false);
			areas.CargarDatos();
			ddlCodArea.DataSource = areas.DataSource;
			ddlCodArea.DataTextField = areas.DataTextField;
			ddlCodArea.DataValueField = areas.DataValueField;
			ddlCodArea.DataBind();

			VinculacionTipoLsSel vinculacionTipo = new VinculacionTipoLsSel(Motor, false);
			vinculacionTipo.CargarDatos();
			ddlCodVinculacionTipo.DataSource = vinculacionTipo.DataSource;
			ddlCodVinculacionTipo.DataTextField = vinculacionTipo.DataTextField;
			ddlCodVinculacionTipo.DataValueField = vinculacionTipo.DataValueField;
			ddlCodVinculacionTipo.DataBind();

			ActoAdministrativoLsSel actoAdmin = new ActoAdministrativoLsSel(Motor, true);
			actoAdmin.CargarDatos();
			ddlCodActoAdministrativo.DataSource = actoAdmin.DataSource;
			ddlCodActoAdministrativo.DataTextField = actoAdmin.DataTextField;
			ddlCodActoAdministrativo.DataValueField = actoAdmin.DataValueField;
			ddlCodActoAdministrativo.DataBind();
		}

		private void initGrado()
		{		
			// Grade caching is used only when configuration 5080 reads "S", and 5080 defaults to
			// "S" when unset. Any other value loads the grades straight from the database instead.
			if(Motor.LeerConfiguracion(5080, "S") == "S")
			{
				validaGrado = true;				
				// The cache is rebuilt only when configuration 117 reads "5", and 117 defaults to
				// "5".
				if(Motor.LeerConfiguracion(117, "5") == "5")
				{
					EsquemaGrupoDetLsSel esqGrupoDet = new EsquemaGrupoDetLsSel(Motor);
					esqGrupoDet.CargarDatos();
					// Keeps the second column of group-detail rows whose first column is "5".
					// These are the scheme codes that turn on education-level filtering.
					lstCodEsqDet = esqGrupoDet.DataSource.AsEnumerable().Where(x => x.ItemArray[0].ToString().Equals("5")).Select(x => x.ItemArray[1].ToString()).ToList();

					SubConjuntoDetLsSel subConjDet = new SubConjuntoDetLsSel(Motor);
					// The cached rows include the "none" item, so a list built from the cache can
					// offer it.
					subConjDet.AgregarItemNinguno = true;
					subConjDet.CargarDatos();
					lstSubConjDetItems = subConjDet.DataSource.AsEnumerable().ToList();
				}                            
			}
			else
			{
				cargarDDLGrados(txtCodCargoEmpresa.Text, txtCodEncargo.Text);
			}
		}

		private void cargarDDLGrados(string codCargoEmpresa = null, string codCargoEncargo = null)
		{
			// With no job code, the grades are filtered by scheme only. Otherwise both job and
			// scheme filter them. The assigned-job list below follows the same rule with its own
			// code.
			GradoVinculacionLsSel grado = string.IsNullOrEmpty(codCargoEmpresa) ? new GradoVinculacionLsSel(Motor, true, ddlCodEsquema.SelectedValue) : new GradoVinculacionLsSel(Motor, true, codCargoEmpresa, ddlCodEsquema.SelectedValue);
			grado.AgregarItemTodo = false;
			grado.AgregarItemNinguno = true;
			grado.CargarDatos();
			ddlGrado.DataSource = grado.DataSource;
			ddlGrado.DataTextField = grado.DataTextField;
			ddlGrado.DataValueField = grado.DataValueField;
			ddlGrado.DataBind();

			GradoVinculacionLsSel gradoEncargo = string.IsNullOrEmpty(codCargoEncargo) ? new GradoVinculacionLsSel(Motor, true, ddlCodEsquema.SelectedValue) : new GradoVinculacionLsSel(Motor, true, codCargoEncargo, ddlCodEsquema.SelectedValue);
			gradoEncargo.AgregarItemTodo = false;
			gradoEncargo.AgregarItemNinguno = true;
			gradoEncargo.CargarDatos();
			ddlGradoEncargo.DataSource = gradoEncargo.DataSource;
			ddlGradoEncargo.DataTextField = gradoEncargo.DataTextField;
			ddlGradoEncargo.DataValueField = gradoEncargo.DataValueField;
			ddlGradoEncargo.DataBind();
		}

		private void cargarDDLNivelEducacion(NivelEducacionLsSel instance, string condicion = null)
		{
            // A condition is set only when one is given. An empty argument leaves any Condicion
            // already on the passed instance in place.
            if(!string.IsNullOrEmpty(condicion)) instance.Condicion = condicion;
            instance.CargarDatos();
			ddlCodNivelEducacion.DataSource = instance.DataSource;
			ddlCodNivelEducacion.DataTextField = instance.DataTextField;
			ddlCodNivelEducacion.DataValueField = instance.DataValueField;
			ddlCodNivelEducacion.DataBind();
		}

        private void cargarDDLNivelContratacion(bool SoloActivos)
        {
            // The SoloActivos argument is passed through to the list source unchanged.
            NivelContratacionLsSel instance = new NivelContratacionLsSel(Motor, false, SoloActivos);
			instance.CargarDatos();
			ddlCodNivelContratacion.DataSource = instance.DataSource;
			ddlCodNivelContratacion.DataTextField = instance.DataTextField;
			ddlCodNivelContratacion.DataValueField = instance.DataValueField;
            ddlCodNivelContratacion.DataBind();

            // Runs after binding, so the end-date rule sees the freshly loaded list.
            RequiereFechaFin();     
        }

		private void cargarDDLAreaEducativa(AreaEducativaLsSel instance)
		{
			instance.CargarDatos();
			ddlCodAreaEducativa.DataSource = instance.DataSource;
			ddlCodAreaEducativa.DataTextField = instance.DataTextField;
			ddlCodAreaEducativa.DataValueField = instance.DataValueField;
			ddlCodAreaEducativa.DataBind();
		}

		private void cargarDDLAreaEducativaTecnica(AreaEducativaTecnicaLsSel instance)
		{
			instance.CargarDatos();
			ddlCodAreaEducativaTecnica.DataSource = instance.DataSource;
			ddlCodAreaEducativaTecnica.DataTextField = instance.DataTextField;
			ddlCodAreaEducativaTecnica.DataValueField = instance.DataValueField;
			ddlCodAreaEducativaTecnica.DataBind();
		}

		private void cargarDDLNivelDicta(NivelDictaLsSel instance)
		{
			instance.CargarDatos();
			ddlCodNivelDicta.DataSource = instance.DataSource;
			ddlCodNivelDicta.DataTextField = instance.DataTextField;
			ddlCodNivelDicta.DataValueField = instance.DataValueField;
			ddlCodNivelDicta.DataBind();
		}

		private void cargarDDLSituacionLaboral(SituacionLaboralLsSel instance)
		{
            // Always forces the "select" entry into the situation list, whatever the caller set.
            instance.AgregarSeleccionar = true;
            instance.CargarDatos();
			ddlCodSituacionLaboral.DataSource = instance.DataSource;
			ddlCodSituacionLaboral.DataTextField = instance.DataTextField;
			ddlCodSituacionLaboral.DataValueField = instance.DataValueField;
			ddlCodSituacionLaboral.DataBind();

            // Runs after binding, so the situation-type logic reads the new list.
            TipoSituacionLaboral();
		}

		private void cargarDDLVinculacionNovedad(VinculacionNovedadLsSel instance)
		{
			instance.CargarDatos();
			ddlCodVinculacionNovedad.DataSource = instance.DataSource;
			ddlCodVinculacionNovedad.DataTextField = instance.DataTextField;
			ddlCodVinculacionNovedad.DataValueField = instance.DataValueField;
			ddlCodVinculacionNovedad.DataBind();
		}

		private void cargarDDLVinculacion(VinculacionLsSel instance, string condicion = null)
		{
			// As in cargarDDLNivelEducacion, an empty condition keeps whatever condition the
			// instance already has.
			if(!string.IsNullOrEmpty(condicion)) instance.Condicion = condicion;
			instance.CargarDatos();
			ddlNumVinculacion.DataSource = instance.DataSource;
			ddlNumVinculacion.DataTextField = instance.DataTextField;
			ddlNumVinculacion.DataValueField = instance.DataValueField;
			ddlNumVinculacion.DataBind();
		}

		#endregion DropDownLists
	}
}
