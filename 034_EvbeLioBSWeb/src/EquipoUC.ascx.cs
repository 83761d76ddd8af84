using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.BS.BD;
using EvbeLio.BS.Proceso;
using EvbeLio.BS.Web;

namespace EvbeLio.BS.Web
{
        public class EquipoUC : IUserControl
    {
        protected System.Web.UI.WebControls.TextBox txtEquipo;
        protected System.Web.UI.WebControls.TextBox txtPuesto;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox txtCodEquipo;

        /// <summary>
        /// Created in EquipoUC_Init from the session certificate and used by every data object
        /// below, so Init must run before Load.
        /// </summary>
        private Motor Motor;
        private String sModo;
        protected System.Web.UI.WebControls.TextBox TxtActividad;
        protected System.Web.UI.WebControls.Button BtnActividad;
        protected System.Web.UI.WebControls.TextBox TxtCodActividad1;
        /// <summary>
        /// Bit masks tested with &amp;. INSCRIBE checks the lowest bit, and FINALIZA needs both low
        /// bits set, so 3 matches it but 1 or 2 do not.
        /// </summary>
        private const Int32 INSCRIBE = 1;

        private const Int32 FINALIZA = 3;
        /// <summary>
        /// Holds the raw OPCIONES text or an empty string. Configuracion and Eliminar parse it with
        /// Int32.Parse, which throws on non-integer text.
        /// </summary>
        String sOpciones;
        #region Declaracion de Variables
        protected FiltroEstandarUC FiltroEstandarUC1;

        /// <summary>
        /// These hidden copies of the loaded activity code, team code and team name are written
        /// only in CargarDatos and kept in the page across postbacks.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hdCodActividad;
        protected System.Web.UI.WebControls.HiddenField hdCodEquipo;
        protected System.Web.UI.WebControls.HiddenField hdEquipo;
        #endregion

        #region Eventos del Control

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Captura datos del control para hacer la consulta
            sModo = Page.Request.Params["Modo"];
            sOpciones = !String.IsNullOrWhiteSpace(Page.Request.Params["OPCIONES"]) ? (String)Page.Request.Params["OPCIONES"] : String.Empty;
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            // The lookup is filtered by Modalidad='E' and writes the chosen code and name into
            // TxtCodActividad1 and TxtActividad.
            BtnActividad.Attributes.Add("onclick", BuscarJs.BuscarActividadConPostBackIl("Modalidad='E'", TxtCodActividad1.ClientID, TxtActividad.ClientID));
            if (!IsPostBack)
            {
                // Only update mode loads an existing row; insert mode starts with empty fields.
                if (sModo == "U")
                {
                    // Decimal.Parse throws if CodActividad or CodEquipo is missing or not numeric,
                    // and nothing here catches it.
                    CargarDatos(Decimal.Parse(Page.Request.Params["CodActividad"]), Decimal.Parse(Page.Request.Params["CodEquipo"]));
                    // The fields still load and the warning is only shown; whether editing is
                    // offered is decided separately in Configuracion.
                    if (!String.IsNullOrWhiteSpace(sOpciones) && (Int32.Parse(sOpciones) & FINALIZA) == FINALIZA)
                    {
                        base.MostrarMensajes("Este Registro no se puede Editar, El Estado del Programa no lo permite", ExcepcionTipo.Error);
                    }
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent must come first so the Init subscription to EquipoUC_Init is in
            // place when base.OnInit raises Init.
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.btnAceptar.Click += new EventHandler(this.btnAceptar_Click);
            this.TxtCodActividad1.TextChanged += new EventHandler(this.TxtCodActividad1_TextChanged);
            this.Load += new EventHandler(this.Page_Load);
            this.Init += new EventHandler(this.EquipoUC_Init);
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Exactly one row is required. Any other count leaves the fields empty and reports the
        /// count; for example, no match shows "No se puede editar. Registros leidos=0". Errors are
        /// caught and shown in lblMensajes.
        /// </summary>
        private void CargarDatos(Decimal dActividad, Decimal dEquipo)
        {
            try
            {
                using (EquipoBD bsEquipo = new EquipoBD(this.Motor))
                {
                    //Cargar datos del equipo inscrito
                    bsEquipo.Seleccionar(dActividad, dEquipo);
                    EquipoDs.Equipo_TBSDataTable dtEquipo = (EquipoDs.Equipo_TBSDataTable)bsEquipo.DataSource;
                    if (dtEquipo.Rows.Count == 1)
                    {
                        EquipoDs.Equipo_TBSRow drEquipo = (EquipoDs.Equipo_TBSRow)dtEquipo.Rows[0];
                        //Codigo de la Actividad y descripcion de la Actividad
                        TxtCodActividad1.Text = dActividad.ToString();
                        using (ActividadBD bsActividad = new ActividadBD(this.Motor))
                        {
                            if (TxtCodActividad1.Text != "" && Validar.EsNumero(TxtCodActividad1.Text))
                                TxtActividad.Text = bsActividad.ObtenerActividad(Convert.ToDecimal(TxtCodActividad1.Text));
                        }
                        //Codigo del Equipo
                        txtCodEquipo.Text = dEquipo.ToString();
                        // A null team name shows as empty text, while hdEquipo below receives the
                        // raw value.
                        txtEquipo.Text = drEquipo.Equipo ?? "";
                        this.hdCodActividad.Value = dActividad.ToString();
                        this.hdCodEquipo.Value = dEquipo.ToString();
                        this.hdEquipo.Value = drEquipo.Equipo;
                        // Puesto is nullable in the row, and a null leaves txtPuesto unchanged.
                        if (!drEquipo.IsPuestoNull())
                            txtPuesto.Text = drEquipo.Puesto.ToString();
                    }
                    else
                    {
                        this.lblMensajes.Text = "No se puede editar. Registros leidos=" + dtEquipo.Rows.Count.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                this.lblMensajes.Text = ex.Message;
            }
        }
        private void EquipoUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }
        #endregion

        #region Eventos
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            String sMensajeValidacion = "";
            // DBNull.Value means no position. It is replaced by a Decimal only when txtPuesto has
            // text.
            object oPuesto = DBNull.Value;

            // Each failing check overwrites the message, so the last one wins. With no activity
            // and no team name, the user sees "Debe ingresar el nombre del Equipo".
            if (TxtCodActividad1.Text == "")
                sMensajeValidacion = "Debe escoger una Actividad";
            if (TxtActividad.Text == "")
                sMensajeValidacion = "Debe escoger una Actividad";
            // The position is checked only when a team name is present, and a blank or
            // whitespace-only position passes the check.
            if (txtEquipo.Text == "")
                sMensajeValidacion = "Debe ingresar el nombre del Equipo";
            else if (!String.IsNullOrWhiteSpace(txtPuesto.Text) && !Validar.EsNumero(txtPuesto.Text))
                sMensajeValidacion = "Puesto ingresado no válido.";

            if (sMensajeValidacion == "")
            {
                Decimal dCodigoEquipo = 0;
                string sCodigoActividad = TxtCodActividad1.Text;

                try
                {
                    using (EquipoBD bsEquipoInscripcion = new EquipoBD(this.Motor))
                    {
                        if (txtPuesto.Text != "")
                            oPuesto = Decimal.Parse(txtPuesto.Text);

                        if (sModo == "I")
                        {
                            // The new team code comes from the Equipo_TBS sequence and is
                            // converted to Decimal through its string form.
                            dCodigoEquipo = Decimal.Parse(Motor.ValorSecuencia("Equipo_TBS").ToString());

                            // When ControlCupo returns false, nothing is inserted. Instead, the
                            // session navigation is set back to insertion from the filter and
                            // "Cupo no disponible" is shown.
                            if (bsEquipoInscripcion.ControlCupo(Decimal.Parse(TxtCodActividad1.Text)))
                            {
                                bsEquipoInscripcion.Insertar(Decimal.Parse(TxtCodActividad1.Text), dCodigoEquipo, txtEquipo.Text.ToString(), oPuesto);
                                RedireccionDesdeCRUD(null, null, "S", null, null);
                            }
                            else
                            {
                                Session["Navegar"] = new Navegar(enumModoNavegar.ModoInsercionFiltro);
                                base.MostrarMensajes("Cupo no disponible", ExcepcionTipo.Error);
                            }
                        }
                        else if (sModo == "U")
                        {
                            // The team code is read from txtCodEquipo, which CargarDatos filled on
                            // the first U-mode load and view state has kept since.
                            bsEquipoInscripcion.Actualizar(Decimal.Parse(TxtCodActividad1.Text), Decimal.Parse(txtCodEquipo.Text), txtEquipo.Text, oPuesto);
                            RedireccionDesdeCRUD(null, null, "S", "U", null);
                        }
                        else
                            lblMensajes.Text = "Falta parametro Modo. Consulte con su proveedor del programa";
                    }
                }
                catch (Exception ex)
                {
                    EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                    this.lblMensajes.Text = ex.Message;
                }
            }
            else
                lblMensajes.Text = sMensajeValidacion;
        }
        /// <summary>
        /// Unlike the filter screen's version, a bad or unknown code sets a message here instead of
        /// throwing. A found activity also runs the team quota check.
        /// </summary>
        private void TxtCodActividad1_TextChanged(object sender, System.EventArgs e)
        {
                String sNombreActividad = "";
                using (ActividadBD bsActividad = new ActividadBD(this.Motor))
                {
                    // The name is looked up only for numeric codes, so blank or non-numeric input
                    // leaves sNombreActividad empty.
                    if (TxtCodActividad1.Text != "" && Validar.EsNumero(TxtCodActividad1.Text))
                        sNombreActividad = bsActividad.ObtenerActividad(Convert.ToDecimal(TxtCodActividad1.Text));
                }

                this.lblMensajes.Text = "";
                // The old name is cleared so an unknown code never keeps the previous activity's
                // description.
                TxtActividad.Text = "";
                string sMensajeValidacion = "";
                if (TxtCodActividad1.Text != "" && !Validar.EsNumero(TxtCodActividad1.Text))
                    sMensajeValidacion = "El Código de la actividad no es válido";
                if (sMensajeValidacion == "" && TxtCodActividad1.Text != "")
                {
                    if (sNombreActividad == "")
                        sMensajeValidacion = "La actividad no existe";
                    else
                    {
                        TxtActividad.Text = sNombreActividad;
                        using (EquipoBD bsEquipo = new EquipoBD(this.Motor))
                        {
                            // When ControlCupoEquipos returns false, Aceptar is disabled so no
                            // team can be saved for this activity. A later code whose activity
                            // still has room enables it again.
                            if (!bsEquipo.ControlCupoEquipos(Decimal.Parse(TxtCodActividad1.Text)))
                            {
                                sMensajeValidacion = "El cupo de Equipos inscritos en esta Actividad ya ha sido superado";
                                btnAceptar.Enabled = false;
                                btnAceptar.CssClass = "btn hg-btn-guardar";
                            }
                            else
                            {
                                btnAceptar.Enabled = true;
                                btnAceptar.CssClass = "btn hg-btn-guardar";
                            }
                        }
                    }
                }
                lblMensajes.Text = sMensajeValidacion;
        }
        #endregion

        #region Miembros de IUserControl

        public override void Configuracion()
        {
            // With no OPCIONES, all four buttons are offered. Example: OPCIONES 3 gives 3 & 1 = 1,
            // so the first button stays on, and 3 & 3 = 3, so editing is off. OPCIONES 2 gives 2 &
            // 1 = 0, turning the first button off, and 2 & 3 = 2, keeping editing on.
            if (!String.IsNullOrWhiteSpace(sOpciones))
            {
                Boolean bImplementaEditar = (Int32.Parse(sOpciones) & FINALIZA) == FINALIZA ? false : true;
                this.ConfigurarBotones((Int32.Parse(sOpciones) & INSCRIBE) != INSCRIBE ? false : true, bImplementaEditar, true, true);
            }
            else
            {
                this.ConfigurarBotones(true, true, true, true);
            }
        }
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // A blocked delete redirects back with a warning and touches no data.
            if (!String.IsNullOrWhiteSpace(sOpciones) && (Int32.Parse(sOpciones) & FINALIZA) == FINALIZA)
            {
                base.RedireccionDesdeCRUD(null, "Este Registro no se puede Editar, El Estado del Programa no lo permite", "W", null, "U");
            }
            else
            {
                // The keys are read from the request URL, not from ParametrosReservados, and
                // Decimal.Parse throws when either is missing.
                Decimal dActividad = Decimal.Parse(Page.Request.Params["CodActividad"]);
                Decimal dEquipo = Decimal.Parse(Page.Request.Params["CodEquipo"]);
                if (Validar.EsNumero(dActividad.ToString()))
                {
                    try
                    {
                        using (EquipoPrc bsEquipo = new EquipoPrc(this.Motor))
                        {
                            bsEquipo.Eliminar(dActividad, dEquipo);
                        }

                    }
                    catch (ApplicationException ex)
                    {
                        base.RedireccionDesdeCRUD(null, ex.Message, "D", null, "U");
                    }
                    catch (Exception ex)
                    {
                        this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "BS", "EquipoUC");
                    }
                }
            }
        }

        #endregion
    }
}
