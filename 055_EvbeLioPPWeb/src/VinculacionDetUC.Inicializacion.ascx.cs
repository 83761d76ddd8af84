/*
 * Loads one employment-detail row into the edit form, wires the control's events, and computes the
 * initial liquidation date. VinculacionDetUC_Init builds Motor from the session certificate, and
 * every later database or configuration call goes through it. CargarDatosInsertar reads the row
 * through VinculacionDetBD and copies its values into the controls, looking up descriptions
 * through ClasesGeneralesBD. txtFechaLiqRetroActivoActivar decides whether to call
 * ValidarFechasOcurrencia and whether the retroactive date can be edited. The methods share the
 * fields sModo, dNumVinculacion, dVinculacionDet, bFechas, sOrigen and dFechaIniLimite.
 */
using System;
using System.Web.UI.WebControls;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.GE.BD;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Linq;
using System.Web.UI;
using EVROLIN.HG.Proceso;

namespace EvbeLio.PP.Web
{
    public partial class VinculacionDetUC : EVROLIN.HG.Web.IUserControl
    {
        /// <summary>
        /// Cargar el motor de la página
        /// </summary>
        private void VinculacionDetUC_Init(object sender, EventArgs e)
        {

            // The certificate stored in session under "Certificado" becomes the connection context
            // for the whole control. This handler must run before Page_Load and the data methods,
            // because each of them uses Motor.
            Motor = new Motor((EVROLIN.HG.BD.Certificado)((Page)this.Page).Session["Certificado"]);
        }

        #region Código generado por el Diseñador de Web Forms
        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: esta llamada es exigida por el Diseñador de Web Forms.
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit so that the Init handler it attaches is
            // already in place when base.OnInit raises the Init event.
            base.OnInit(e);
        }
		
		/// <summary>
		/// Método necesario para admitir el Diseñador. No se puede modificar
		/// el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
        {
            this.ddlCodFrecuencia.SelectedIndexChanged += new System.EventHandler(this.ddlCodFrecuencia_SelectedIndexChanged);
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtFechaInicial.TextChanged += new System.EventHandler(this.txtFechaInicial_TextChanged);
            this.txtFechaFinal.TextChanged += new System.EventHandler(this.txtFechaFinal_TextChanged);
            this.txtFechaInicialLiq.TextChanged += new System.EventHandler(this.txtFechaInicialLiq_TextChanged);
            this.ddlCodEsquema.SelectedIndexChanged += new System.EventHandler(this.ddlCodEsquema_SelectedIndexChanged);
            this.ddlCodSucursal.SelectedIndexChanged += new System.EventHandler(this.ddlCodSucursal_SelectedIndexChanged);
            this.ddlCodNivelEducacion.SelectedIndexChanged += new System.EventHandler(this.handleIndexChangedCodNivelEducacion);
            this.ddlCodDedicacionLaboral.SelectedIndexChanged += new System.EventHandler(this.ddlCodDedicacionLaboral_SelectedIndexChanged);
            this.ddlCodNivelContratacion.SelectedIndexChanged += new System.EventHandler(this.ddlCodNivelContratacion_SelectedIndexChanged);
            this.ddlCodAreaEducativaTecnica.SelectedIndexChanged += new System.EventHandler(this.ddlCodAreaEducativaTecnica_SelectedIndexChanged);
            this.txtCodDependencia.TextChanged += new System.EventHandler(this.txtCodDependencia_TextChanged);
            this.txtCodCentroCosto.TextChanged += new System.EventHandler(this.txtCodCentroCosto_TextChanged);
            this.txtCodCiudadUbicacionLaboral.TextChanged += new System.EventHandler(this.txtCodCiudadUbicacionLaboral_TextChanged);
            this.txtCodPosicion.TextChanged += new System.EventHandler(this.txtCodPosicion_TextChanged);
            this.ddlCodVinculacionNovedad.SelectedIndexChanged += new System.EventHandler(this.ddlCodVinculacionNovedad_SelectedIndexChanged);
            this.ddlCodSituacionLaboral.SelectedIndexChanged += new System.EventHandler(this.ddlCodSituacionLaboral_SelectedIndexChanged);
            this.txtCodCargoEmpresa.TextChanged += new System.EventHandler(this.txtCodCargoEmpresa_TextChanged);
            this.ddlGrado.SelectedIndexChanged += new System.EventHandler(this.ddlGrado_SelectedIndexChanged);
            this.txtRefCodEmpleado.TextChanged += new System.EventHandler(this.txtReferenciaCodEmpleado_TextChanged);
            this.txtCodDependenciaEncargo.TextChanged += new System.EventHandler(this.txtCodDependenciaEncargo_TextChanged);
            this.txtCodCentroCostoEncargo.TextChanged += new System.EventHandler(this.txtCodCentroCostoEncargo_TextChanged);
            this.txtCodEncargo.TextChanged += new System.EventHandler(this.txtCodEncargo_TextChanged);
            this.ddlGradoEncargo.SelectedIndexChanged += new System.EventHandler(this.ddlGradoEncargo_SelectedIndexChanged);
            this.chkHistorico.CheckedChanged += new System.EventHandler(this.chkHistorico_CheckedChanged);
            this.chkProrroga.CheckedChanged += new System.EventHandler(this.chkProrroga_CheckedChanged);
            this.chkNoConfirmado.CheckedChanged += new System.EventHandler(this.chkNoConfirmado_CheckedChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.txtCodDependenciaModal.TextChanged += new System.EventHandler(this.txtCodDependenciaModal_TextChanged);
            this.txtCodCargoEmpresaModal.TextChanged += new System.EventHandler(this.txtCodCargoEmpresaModal_TextChanged);
            this.Init += new System.EventHandler(this.VinculacionDetUC_Init);
        }
        #endregion
        /// <summary>
        /// Scans the session keys one by one and compares each with == on strings, so the match is
        /// exact and case-sensitive. It stops at the first match and returns false when the session
        /// holds no keys.
        /// </summary>
        private bool ExisteVariableSesion(string Variable)
        {
            bool bExiste = false;
            for (int i = 0; i < ((UserControl)this).Session.Keys.Count; i++)
            {
                if (((UserControl)this).Session.Keys[i] == Variable)
                {
                    bExiste = true;
                    break;
                }
            }
            return bExiste;
        }
        /// <summary>
        /// Clears only the initial date box. Every other field keeps its value.
        /// </summary>
        public void LimpiarForma()
        {
            txtFechaInicial.Text = "";
        }


        /// <summary>
        /// The alert is registered under the key "Ventana", the same key that
        /// ValidarFechasOcurrencia uses. RegisterStartupScript ignores a second script with a key
        /// already registered in the same request, so only the first alert with that key appears.
        /// </summary>
        private void LlamarMensaje()
        {
            string script = @"<script> alert('Borrados registros de liquidacion actual. Si es necesario vuelva a liquidar al funcionario'); </Script>";
            Page.RegisterStartupScript("Ventana", script);
        }
        

        /// <summary>
        /// Fills the form from the detail row identified by NumVinculacion and VinculacionDet.
        /// Order matters: the scheme is selected before the educator check, and the novedad is
        /// selected before the situación laboral list is rebound for it. Any exception ends the
        /// load and is reported in lblMensajes, leaving the controls filled so far as they are.
        /// </summary>
        public void CargarDatosInsertar(decimal VinculacionDet, decimal NumVinculacion)
        {
            try
            {
                using (ClasesGeneralesBD ClasesMD = new ClasesGeneralesBD(this.Motor))
                {
                    using (VinculacionDetBD SegMD = new VinculacionDetBD(Motor))
                    {
                        // Seleccionar takes the vinculación number first and the detail number
                        // second, the reverse of this method's parameter order.
                        SegMD.Seleccionar(NumVinculacion, VinculacionDet);
                        VinculacionDetDs.VinculacionDet_TPPDataTable LocalTbl = (VinculacionDetDs.VinculacionDet_TPPDataTable)SegMD.DataSource;


                        // The form is filled only when exactly one row comes back. Zero or several
                        // rows produce the message with the count.
                        if (LocalTbl.Rows.Count == 1)
                        {
                            VinculacionDetDs.VinculacionDet_TPPRow LocalRow = (VinculacionDetDs.VinculacionDet_TPPRow)LocalTbl.Rows[0];
                          
                            // When the stored value is not in the list, FindByValue returns null,
                            // IndexOf gives -1, and SelectedIndex -1 clears the selection. Every
                            // dropdown assignment below behaves the same way.
                            ddlNumVinculacion.SelectedIndex = ddlNumVinculacion.Items.IndexOf(ddlNumVinculacion.Items.FindByValue(LocalRow.NumVinculacion.ToString()));
                            if (!LocalRow.IsFechaLiqRetroActivoNull())
                                txtFechaLiqRetroActivo.Text = LocalRow.FechaLiqRetroActivo.ToShortDateString();
                            // Runs only when txtFechaInicial already holds a valid date. The
                            // initial date is cleared further down, after this call.
                            txtFechaLiqRetroActivoActivar();
                            ddlCodEsquema.SelectedIndex = ddlCodEsquema.Items.IndexOf(ddlCodEsquema.Items.FindByValue(LocalRow.CodEsquema.ToString()));
                            ValidaEducador();
                            // A nonzero result for the selected scheme marks an educator scheme.
                            // Only then are the four education dropdowns restored from the row.
                            if (SegMD.ValidaEducador(decimal.Parse(ddlCodEsquema.SelectedItem.Value)) != 0)
                            {
                                ddlCodAreaEducativa.SelectedIndex = ddlCodAreaEducativa.Items.IndexOf(ddlCodAreaEducativa.Items.FindByValue(LocalRow.CodAreaEducativa.ToString()));
                                ddlCodNivelEducacion.SelectedIndex = ddlCodNivelEducacion.Items.IndexOf(ddlCodNivelEducacion.Items.FindByValue(LocalRow.CodNivelEducacion.ToString()));
                                ddlCodNivelDicta.SelectedIndex = ddlCodNivelDicta.Items.IndexOf(ddlCodNivelDicta.Items.FindByValue(LocalRow.CodNivelDicta.ToString()));
                                ddlCodAreaEducativaTecnica.SelectedIndex = ddlCodAreaEducativaTecnica.Items.IndexOf(ddlCodAreaEducativaTecnica.Items.FindByValue(LocalRow.CodAreaEducativaTecnica.ToString()));
                            }
                            if(LocalRow.TipoReg.Equals(1))
                                cargarDDLNivelContratacion(false);
                            // The index is held as a decimal. A value of -1 means the row's
                            // contratación level is absent from the list: the selection is left
                            // alone and an informational message is shown instead.
                            decimal iIndexCodNivelContratacion = ddlCodNivelContratacion.Items.IndexOf(ddlCodNivelContratacion.Items.FindByValue(LocalRow.CodNivelContratacion.ToString()));
                            if (!iIndexCodNivelContratacion.Equals(-1))
                                ddlCodNivelContratacion.SelectedIndex = Convert.ToInt32(iIndexCodNivelContratacion.ToString());
                            else
                            {
                                MostrarMensajes("El Nivel de Contratación del registro se encuentra inactivo", ExcepcionTipo.Informacion);
                            }
                            ddlCodFrecuencia.SelectedIndex = ddlCodFrecuencia.Items.IndexOf(ddlCodFrecuencia.Items.FindByValue(LocalRow.CodFrecuencia.ToString()));
                            ddlCodDedicacionLaboral.SelectedIndex = ddlCodDedicacionLaboral.Items.IndexOf(ddlCodDedicacionLaboral.Items.FindByValue(LocalRow.CodDedicacionLaboral.ToString()));
                            txtHorasTrab.Text = LocalRow.HorasTrab.ToString();
                            ddlCodTurno.SelectedIndex = ddlCodTurno.Items.IndexOf(ddlCodTurno.Items.FindByValue(LocalRow.CodTurno.ToString()));                            
                            ddlCodGrupoRiesgo.SelectedIndex = ddlCodGrupoRiesgo.Items.IndexOf(ddlCodGrupoRiesgo.Items.FindByValue(LocalRow.CodGrupoRiesgo.ToString()));
                            //Configuración que permite crear registros de Vinculación sin asociar con una posición 
                            string sVincNoPosicion = Motor.LeerConfiguracion(6500, "N");
                            // With configuration 6500 set to "S" and no position on the row, the
                            // dependency and cargo fields are blanked. In every other case the
                            // position, dependency and cargo codes are copied, and their
                            // descriptions are looked up.
                            if (sVincNoPosicion == "S" && LocalRow.IsCodPosicionNull())
                            {
                                txtCodDependencia.Text = "";
                                txtDependencia.Text = "";
                                txtCodCargoEmpresa.Text = "";
                                txtCargoEmpresa.Text = "";
                            }
                            else
                            {
                                if (!LocalRow.IsCodPosicionNull())
                                {
                                    txtCodPosicion.Text = LocalRow.CodPosicion;
                                    // The position description is looked up only for a non-empty
                                    // numeric code, so decimal.Parse cannot fail here.
                                    if (txtCodPosicion.Text != "" && Validar.EsNumero(txtCodPosicion.Text))
                                        txtPosicion.Text = ClasesMD.ValidarPosicion(decimal.Parse(txtCodPosicion.Text), "POSICION", 0, 0, false);
                                }
                                txtCodDependencia.Text = LocalRow.CodDependencia;
                                txtDependencia.Text = ClasesMD.ValidaDependencia(txtCodDependencia.Text);
                                txtCodCargoEmpresa.Text = LocalRow.CodCargoEmpresa;
                                txtCargoEmpresa.Text = ClasesMD.ValidaCargoEmpresa(txtCodCargoEmpresa.Text, 0);
                            }
                            txtBasico.Text = LocalRow.Basico.ToString();
                            //situacion laboral                            
                            ddlCodVinculacionNovedad.SelectedIndex = ddlCodVinculacionNovedad.Items.IndexOf(ddlCodVinculacionNovedad.Items.FindByValue(LocalRow.CodVinculacionNovedad.ToString()));
                           // The situación laboral options depend on the novedad, so the list is
                           // rebuilt for the row's CodVinculacionNovedad before the row's
                           // situación is selected. TipoSituacionLaboral then runs against the
                           // fresh list.
                           SituacionLaboralLsSel SituacionLaboralLsSel2 = new SituacionLaboralLsSel(Motor, false, LocalRow.CodVinculacionNovedad);
                            SituacionLaboralLsSel2.CargarDatos();
                            this.ddlCodSituacionLaboral.DataSource = SituacionLaboralLsSel2.DataSource;
                            this.ddlCodSituacionLaboral.DataTextField = SituacionLaboralLsSel2.DataTextField;
                            this.ddlCodSituacionLaboral.DataValueField = SituacionLaboralLsSel2.DataValueField;
                            this.ddlCodSituacionLaboral.DataBind();
                            TipoSituacionLaboral();

                            ddlCodSituacionLaboral.SelectedIndex = ddlCodSituacionLaboral.Items.IndexOf(ddlCodSituacionLaboral.Items.FindByValue(LocalRow.CodSituacionLaboral.ToString()));
                            txtCodCentroCosto.Text = LocalRow.CodCentroCosto;
                            txtCentroCosto.Text = ClasesMD.ValidaCentroCosto(txtCodCentroCosto.Text);
                            txtCodCiudadUbicacionLaboral.Text = LocalRow.CodCiudadUbicacionLaboral.ToString();
                            // The city code is stored as a number and round-trips through text, so
                            // decimal.Parse receives the row's own value.
                            txtCiudadUbicacionLaboral.Text = ClasesMD.ValidaCiudad(decimal.Parse(txtCodCiudadUbicacionLaboral.Text));
                            ddlCodSituacionLaboral.SelectedIndex = ddlCodSituacionLaboral.Items.IndexOf(ddlCodSituacionLaboral.Items.FindByValue(LocalRow.CodSituacionLaboral.ToString()));
                            TipoSituacionLaboral();
                            ddlCodArea.SelectedIndex = ddlCodArea.Items.IndexOf(ddlCodArea.Items.FindByValue(LocalRow.CodArea.ToString()));
                            // With configuration 6424 set to "S", a vinculación tipo that is
                            // missing from the dropdown is appended, using its description from
                            // VINCULACIONTIPO_TPP, so the stored value can still be selected.
                            // Without that setting, a missing value leaves the dropdown
                            // unselected.
                            if (Motor.LeerConfiguracion(6424, "N") == "S")
                            {
                                ListItem existe = ddlCodVinculacionTipo.Items.FindByValue(LocalRow.CodVinculacionTipo.ToString());
                                string sDescripcion = "";
                                if (existe == null)
                                {
                                    sDescripcion = ClasesMD.ObtenerDescripcion("VINCULACIONTIPO_TPP", "CODVINCULACIONTIPO", LocalRow.CodVinculacionTipo.ToString(),
                                    "VINCULACIONTIPO", "");
                                    ddlCodVinculacionTipo.Items.Add(new ListItem(sDescripcion, LocalRow.CodVinculacionTipo.ToString()));
                                }
                            }
                            ddlCodVinculacionTipo.SelectedIndex = ddlCodVinculacionTipo.Items.IndexOf(ddlCodVinculacionTipo.Items.FindByValue(LocalRow.CodVinculacionTipo.ToString()));
                            ddlCodSucursal.SelectedIndex = ddlCodSucursal.Items.IndexOf(ddlCodSucursal.Items.FindByValue(LocalRow.CodSucursal.ToString()));
                            if (!LocalRow.IsFechaFinLiqNull())
                                txtFechaFinalLiq.Text = LocalRow.FechaFinLiq.ToShortDateString();
                            if (!LocalRow.IsFechaFinNull())
                                txtFechaFinal.Text = LocalRow.FechaFin.ToShortDateString();
                            
                            // Acto Administrativo
                            if (!LocalRow.IsFechaActoAdministrativoNull())
                                txtFechaActoAdministrativo.Text = LocalRow.FechaActoAdministrativo.ToShortDateString();
                            if (!LocalRow.IsNumeroActoAdministrativoNull())
                                txtNumeroActoAdministrativo.Text = LocalRow.NumeroActoAdministrativo;
                            if (!LocalRow.IsCodActoAdministrativoNull())
                                ddlCodActoAdministrativo.SelectedIndex = ddlCodActoAdministrativo.Items.IndexOf(ddlCodActoAdministrativo.Items.FindByValue(LocalRow.CodActoAdministrativo.ToString()));                            
                            if (!LocalRow.IsObsNull())
                                txtObs.Text = LocalRow.Obs;
                            // A row that references another vinculación shows the reference panel.
                            // That vinculación's employee code is resolved through VinculacionBD,
                            // and the referenced numbers are kept in hidden fields.
                            if (!LocalRow.IsRefNumVinculacionNull())
                            {
                                pnlReferencia.Visible = true;
                                using (VinculacionBD Vinc = new VinculacionBD(Motor))
                                {
                                    decimal ref_codEmpleado = Vinc.ObtenerCodEmpleado(LocalRow.RefNumVinculacion);
                                    hdRefCodEmpleado.Value = ref_codEmpleado.ToString();
                                    txtRefCodEmpleado.Text = ref_codEmpleado.ToString();
                                    txtRefEmpleado.Text = ClasesMD.ValidaEmpleado(ref_codEmpleado);
                                    hdRefNumVinculacion.Value = LocalRow.RefNumVinculacion.ToString();                                    
                                    if (!LocalRow.IsRefVinculacionDetNull())
                                        hdRefVinculaciondet.Value = LocalRow.RefVinculacionDet.ToString();
                                }
                            }
                            // The encargo panel and its fields are filled only when the row has an
                            // encargo code. Basic pay, dependency and cost centre for the encargo
                            // are each copied only when present.
                            if (!LocalRow.IsCodEncargoNull())
                            {
                                pnlSituacionEncargo.Visible = true;
                                txtCodEncargo.Text = LocalRow.CodEncargo;
                                txtEncargo.Text = ClasesMD.ValidaCargoEmpresa(txtCodEncargo.Text, 0);
                                if (!LocalRow.IsBasicoEncargoNull())
                                    txtBasicoEncargo.Text = LocalRow.BasicoEncargo.ToString();
                                if (!LocalRow.IsCodDependenciaEncargoNull())
                                {
                                    txtCodDependenciaEncargo.Text = LocalRow.CodDependenciaEncargo;
                                    txtDependenciaEncargo.Text = ClasesMD.ValidaDependencia(txtCodDependenciaEncargo.Text);
                                }
                                if (!LocalRow.IsCodCentroCostoEncargoNull())
                                {
                                    txtCodCentroCostoEncargo.Text = LocalRow.CodCentroCostoEncargo;
                                    txtCentroCostoEncargo.Text = ClasesMD.ValidaCentroCosto(txtCodCentroCostoEncargo.Text);
                                }
                            }
                            // Obligar a la nueva liquidacion de Retroactivo
                            dFechaIniLimite = LocalRow.FechaCreacion;
                            // The limit is one day before the row's creation, keeping the time of
                            // day. For example, a row created on 10 March gives 9 March.
                            dFechaIniLimite = dFechaIniLimite.Add(TimeSpan.FromDays(-1));
                            // Blanking the initial date forces the user to enter a new one before
                            // the row is saved again.
                            txtFechaInicial.Text = "";
                            if (!LocalRow.IsOtraAreaEducativaTecnicaNull())
                            {
                                pnlOtraAreaEducativaTecnica.Visible = true;
                                lblOtraAreaEducativaTecnica.CssClass = "FormaEtiqueta";
                                txtOtraAreaEducativaTecnica.Text = LocalRow.OtraAreaEducativaTecnica;
                            }
                            // The raw indexer is used for the DBNull test because reading a null
                            // column through a typed DataRow property throws.
                            if (LocalRow["GradoEncargo"] == System.DBNull.Value)
                                validarListadoGrados(LocalRow.Grado, string.Empty, false);
                            else
                                validarListadoGrados(LocalRow.Grado, LocalRow.GradoEncargo, false);

                            // Occurrence data loads last, after all the other controls are set.
                            CargarDatosOcurrencia(LocalRow);
                        }
                        else
                            lblMensajes.Text = "No se puede editar. Registros leidos=" + LocalTbl.Rows.Count.ToString();
                    }
                }
            }
            catch (ApplicationException Ex)
            {
                // Both catch branches pass the exception to UtilHGPrc.EventoCatch and show the
                // returned text, so failures appear in the form rather than propagating.
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionDetUC");
            }
            catch (Exception Ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, Ex, "PP", "VinculacionDetUC");
            }
        }

        /// <summary>
        /// Does nothing unless txtFechaInicial holds a valid date. In insert mode without histórico
        /// it recomputes the liquidation date directly. Otherwise it recomputes only under the
        /// conditions below, and always clears the administrative act fields. Finally it enables
        /// the retroactive date only when the initial date is earlier than the initial liquidation
        /// date.
        /// </summary>
        public void txtFechaLiqRetroActivoActivar()
        {
            try
            {
                if ((txtFechaInicial.Text != "") && (Validar.EsFecha(txtFechaInicial.Text)))
                {
                    using (EvbeLio.PP.Proceso.VinculacionDetPrc VinculacionDetPrc2 = new EvbeLio.PP.Proceso.VinculacionDetPrc(Motor))
                    {
                        if (sModo == "I" && !chkHistorico.Checked)
                            ValidarFechasOcurrencia();
                        else
                        {
                            string sVincNovModContrato = Motor.LeerConfiguracion(9125, "0");
                            // Configuration 9125 is a comma-separated list of novedad codes,
                            // defaulting to "0". For example, "3, 7" becomes ["3","7"] after
                            // trimming.
                            var arrVincNovModContrato = sVincNovModContrato.Split(',').Select(x => x.Trim()).ToArray();
                            // Within this branch, the second alternative can hold only in mode
                            // "U", because mode "I" without histórico already took the first
                            // branch.
                            if (arrVincNovModContrato.Contains(ddlCodVinculacionNovedad.SelectedValue.Trim()) ||
                                (!VinculacionDetPrc2.VerificarVinculacionDetLiq(dNumVinculacion, dVinculacionDet) && (sModo == "I" || sModo == "U") && !chkHistorico.Checked))
                            {
                                ValidarFechasOcurrencia();
                            }

                            // The previous act number is kept in session under
                            // "numActoAdministrativoAnt" before the act fields are cleared.
                            Session["numActoAdministrativoAnt"] = txtNumeroActoAdministrativo.Text;

                            this.txtNumeroActoAdministrativo.Text = "";
                            this.ddlCodActoAdministrativo.SelectedIndex = 0;
                            this.txtFechaActoAdministrativo.Text = "";
                        }
                    }
                    if (txtFechaInicial.Text != "")
                    {
                        if (txtFechaInicialLiq.Text != "")
                        {
                            // For example, an initial date of 1 Feb and an initial liquidation
                            // date of 15 Feb enable the retroactive field. Equal or later dates
                            // disable it and clear it. An empty liquidation date leaves the field
                            // unchanged.
                            if (Fecha.ParseFecha(txtFechaInicial.Text) < Fecha.ParseFecha(txtFechaInicialLiq.Text))
                                this.txtFechaLiqRetroActivo.Enabled = true;
                            else
                            {
                                this.txtFechaLiqRetroActivo.Enabled = false;
                                this.txtFechaLiqRetroActivo.Text = "";
                            }
                        }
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
        /// Returns immediately when configuration 6137 is "N", compared case-insensitively.
        /// Otherwise it finds a start date that the payment schedule accepts and that no other
        /// detail of this vinculación already uses, then announces that date. In modes "I" and "U"
        /// it writes the date into txtFechaInicialLiq and locks that field.
        /// </summary>
        public void ValidarFechasOcurrencia()
        {
            string sFechaIniLiqCalendario = Motor.LeerConfiguracion(6137, "N");
            if (sFechaIniLiqCalendario.Equals("N", StringComparison.OrdinalIgnoreCase))
                return;

            using (VinculacionDetPrc VinculacionDetPrc2 = new VinculacionDetPrc(Motor))
            {
                string sScript = string.Empty;
                bool bFlujoNormal = false;

                // bFechas is a field filled by reference. When true, the search starts at the
                // frequency's own start date; when false, it starts at the typed initial date.
                VinculacionDetPrc2.ValidarFechasOcurrencia(Fecha.ParseFecha(txtFechaInicial.Text), decimal.Parse(ddlCodFrecuencia.SelectedItem.Value), ref bFechas);
                DateTime dFechaIni;
                if (bFechas)
                    dFechaIni = VinculacionDetPrc2.ObtenerFechaIniFrecuenciaXFrecuencia(decimal.Parse(ddlCodFrecuencia.SelectedItem.Value));
                else
                    dFechaIni = Fecha.ParseFecha(txtFechaInicial.Text);
                DateTime dFechaIniValida = DateTime.MinValue;

                using (EvbeLio.PP.BD.VinculacionDetBD VinculacionDetBD2 = new VinculacionDetBD(Motor))
                {
                    // Each pass validates the date against the schedule, then checks whether the
                    // date is already used. For example, if 1 Mar is valid but taken and 2 Mar is
                    // valid and free, the loop ends after two passes with 2 Mar. A day added by
                    // one pass can be moved again by the schedule on the next.
                    while (!bFlujoNormal)
                    {
                        VinculacionDetPrc2.ValidarCronograma(
                            sOrigen,
                            chkNoConfirmado.Checked,
                            false,
                            dFechaIni,
                            decimal.Parse(ddlCodFrecuencia.SelectedValue),
                            out dFechaIniValida);

                        // sScript is set only when the schedule moves the date. That suppresses
                        // the final announcement, so the user sees one message or the other.
                        if (dFechaIniValida != dFechaIni)
                        {
                            dFechaIni = dFechaIniValida;
                            sScript = @"<script> alert('La fecha inicial de liquidacion sera mayor o igual al primer dia de la siguiente frecuencia de pago.'); </Script>";
                            Page.RegisterStartupScript("Ventana", sScript);
                        }

                        // Insert mode passes 0 because the new row has no detail number yet. Other
                        // modes pass the current dVinculacionDet.
                        decimal dVlrNumVinculacionDet = (sModo.Equals("I", StringComparison.OrdinalIgnoreCase) ? 0 : dVinculacionDet);
                        if (!VinculacionDetBD2.ExisteFechaIniliq(
                            decimal.Parse(ddlNumVinculacion.SelectedItem.Value),
                            dVlrNumVinculacionDet,
                            dFechaIni.ToShortDateString()))
                        {
                            bFlujoNormal = true;
                        }
                        else
                        {
                            dFechaIni = dFechaIni.AddDays(1);
                        }
                    }
                }

                if (string.IsNullOrWhiteSpace(sScript))
                {
                    sScript = $@"<script> alert('La fecha inicial de liquidacion sera {dFechaIni.ToShortDateString()}.'); </Script>";
                    Page.RegisterStartupScript("Ventana", sScript);
                }

                // In other modes the text box is left as it was. An empty value then triggers the
                // exception below, which callers such as txtFechaLiqRetroActivoActivar catch and
                // display.
                if (sModo == "I" || sModo.Equals("U"))
                {
                    txtFechaInicialLiq.Text = dFechaIni.ToShortDateString();
                    txtFechaInicialLiq.Enabled = false;
                }
                if (txtFechaInicialLiq.Text == "") throw new ApplicationException("Error al calcular FechaIniLiq");
            }
        }
    }
}
