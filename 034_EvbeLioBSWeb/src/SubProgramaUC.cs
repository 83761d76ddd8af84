/*
 * Edits one subprogram record, both creating it when the request's Modo is "I" and changing it
 * when Modo is "U". On first load it binds the program and state lists and, in update mode, fills
 * the form from the stored row and locks the key fields. btnAceptar_Click validates the form,
 * turns blank optional fields into DBNull and then inserts or updates through SubProgramaBD before
 * redirecting. Motor is built from the session certificate during Init, and sModo and sOpciones
 * are read in Page_Load; every later handler depends on them. The state rules combine OPCIONES
 * from the request with the stored state code, tested against the FINALIZA bits.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;
using EvbeLio.BS.BD;
using EvbeLio.BS.Proceso;

namespace EvbeLio.BS.Web
{
    public class SubProgramaUC : IUserControl
    {

        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.TextBox txtObs;
        protected System.Web.UI.WebControls.TextBox txtCiudad;
        protected System.Web.UI.WebControls.Button btnCodCiudad;
        protected System.Web.UI.WebControls.TextBox txtCodCiudad;
        protected System.Web.UI.WebControls.DropDownList ddlCodPrograma;
        protected System.Web.UI.WebControls.TextBox txtSubPrograma;
        protected System.Web.UI.WebControls.TextBox txtLugar;
        protected System.Web.UI.WebControls.TextBox txtCodSubPrograma;
        protected System.Web.UI.WebControls.CheckBox chkPublicar;
        protected System.Web.UI.WebControls.TextBox txtCalificacionInstitucion;
        protected System.Web.UI.WebControls.TextBox txtCodIcfes;
        protected System.Web.UI.WebControls.TextBox txtCostoEmpleado;
        protected System.Web.UI.WebControls.TextBox txtCosto;
        protected System.Web.UI.WebControls.TextBox txtCupo;
        protected System.Web.UI.WebControls.TextBox txtFechaFin;
        protected System.Web.UI.WebControls.TextBox txtFechaIni;
        protected System.Web.UI.WebControls.DropDownList ddlEstado;
        protected System.Web.UI.WebControls.TextBox txtNivel;
        protected System.Web.UI.WebControls.CheckBox chkConfirmacion;

        protected System.Web.UI.WebControls.HiddenField hdCodPrograma;

        /// <summary>
        /// Created in SubProgramaUC_Init from the session's "Certificado", so it is only available
        /// after Init has fired; every database class here is built on it.
        /// </summary>
        private Motor Motor;

        /// <summary>
        /// Holds the request's Modo value: "I" selects insert and "U" selects update in
        /// btnAceptar_Click, and any other value, including null, reaches the default branch there.
        /// </summary>
        private string sModo;
        /// <summary>
        /// Holds the request's OPCIONES text, or an empty string when it is missing or blank, so
        /// the later IsNullOrWhiteSpace checks skip int.Parse for absent options.
        /// </summary>
        private string sOpciones;

        private const int INSCRIBE = 1;
        /// <summary>
        /// Used as a two-bit mask: (x &amp; 3) == 3 holds only when bits 1 and 2 are both set, so 3
        /// or 7 pass while 1, 2 or 4 do not.
        /// </summary>
        private const int FINALIZA = 3;
        private const int EDITA = 2;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Modo and OPCIONES are read again on every request, postbacks included, because these
            // fields are not kept between requests and the click and delete handlers rely on them.
            sModo = Page.Request.Params["Modo"];
            sOpciones = !String.IsNullOrWhiteSpace(Page.Request.Params["OPCIONES"]) ? Page.Request.Params["OPCIONES"] : String.Empty;
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // Wires the city button to a client-side lookup that is given the code and name box
            // client IDs, so the search runs without a postback.
            btnCodCiudad.Attributes.Add("onclick", BuscarJs.BuscarCiudadIl("", txtCodCiudad.ClientID, txtCiudad.ClientID));
            Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            // The lists are bound only on the first request; on postbacks view state restores
            // their items and selection, and rebinding would reset what the user picked.
            if (!Page.IsPostBack)
            {
                ProgramaLsSel Programas = new ProgramaLsSel(Motor, false);
                Programas.CargarDatos();
                ddlCodPrograma.DataSource = Programas.DataSource;
                ddlCodPrograma.DataTextField = Programas.DataTextField;
                ddlCodPrograma.DataValueField = Programas.DataValueField;
                ddlCodPrograma.DataBind();

                ActividadEstadoLsSel Estados = new ActividadEstadoLsSel(Motor, false);
                Estados.CargarDatos();
                ddlEstado.DataSource = Estados.DataSource;
                ddlEstado.DataTextField = Estados.DataTextField;
                ddlEstado.DataValueField = Estados.DataValueField;
                ddlEstado.DataBind();

                if (sModo == "U")
                {
                    // In update mode both CodPrograma and CodSubPrograma must be numeric request
                    // values, because Decimal.Parse throws otherwise and this method has no catch.
                    CargarDatos(Decimal.Parse(Page.Request.Params["CodPrograma"]), Decimal.Parse(Page.Request.Params["CodSubPrograma"]));
                    // An OPCIONES value such as "3" passes the mask and only shows a warning here;
                    // the actual blocking happens in Configuracion and in the state checks in
                    // btnAceptar_Click.
                    if (!String.IsNullOrWhiteSpace(sOpciones) && (int.Parse(sOpciones) & FINALIZA) == FINALIZA)
                    {
                        MostrarMensajes("Este Registro no se puede Editar, El Estado del SubPrograma no lo permite", ExcepcionTipo.Atencion);
                    }
                }

            }
        }

        override protected void OnInit(EventArgs e)
        {
            // InitializeComponent runs before base.OnInit because the base call raises Init, and
            // SubProgramaUC_Init must already be attached so that Motor exists before Page_Load.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodCiudad.TextChanged += new System.EventHandler(this.txtCodCiudad_TextChanged);
            this.ddlEstado.SelectedIndexChanged += new System.EventHandler(this.ddlEstado_SelectedIndexChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.SubProgramaUC_Init);
        }

        /// <summary>
        /// Loads one subprogram into the form. Anything other than exactly one matching row becomes
        /// an exception that is caught below and shown in lblMensajes, so a bad key leaves an empty
        /// form rather than an error page.
        /// </summary>
        private void CargarDatos(Decimal dPrograma, Decimal dSubPrograma)
        {
            try
            {
                using (SubProgramaBD Metodo = new SubProgramaBD(Motor))
                {
                    Metodo.Seleccionar(dPrograma, dSubPrograma);
                    SubProgramaDs.SubPrograma_TBSDataTable dt = (SubProgramaDs.SubPrograma_TBSDataTable)Metodo.DataSource;

                    if (dt.Rows.Count == 1)
                    {
                        // The program code is kept in a hidden field because ddlCodPrograma gets
                        // the HTML disabled attribute below, and browsers do not post disabled
                        // fields; the update branch reads this value instead of the list.
                        hdCodPrograma.Value = dPrograma.ToString();
                        SubProgramaDs.SubPrograma_TBSRow subPrograma = (SubProgramaDs.SubPrograma_TBSRow)dt.Rows[0];
                        // FindByValue returns null when the code is not among the bound items, and
                        // IndexOf then gives -1.
                        ddlCodPrograma.SelectedIndex = ddlCodPrograma.Items.IndexOf(ddlCodPrograma.Items.FindByValue(dPrograma.ToString()));
                        txtCodSubPrograma.Text = dSubPrograma.ToString();
                        txtCodCiudad.Text = subPrograma.CodCiudad.ToString();
                        using (ActividadBD ciudadMetodo = new ActividadBD(Motor))
                        {
                            // The city name is looked up from the stored code; the lookup returns
                            // an empty string for an unknown code, which leaves the name box
                            // blank.
                            txtCiudad.Text = ciudadMetodo.ValidaCiudad(decimal.Parse(txtCodCiudad.Text));
                        }
                        txtSubPrograma.Text = subPrograma.SubPrograma ?? "";
                        ddlEstado.SelectedIndex = ddlEstado.Items.IndexOf(ddlEstado.Items.FindByValue(subPrograma.CodEstado.ToString()));
                        // For stored state "F" or "C" the list is disabled on the server. That
                        // setting survives postback, and btnAceptar_Click refuses to save while
                        // ddlEstado.Enabled is false.
                        if (ddlEstado.SelectedValue == "F" || ddlEstado.SelectedValue == "C")
                        {
                            ddlEstado.Enabled = false;
                            ddlEstado.CssClass = "form-control";
                        }
                        txtNivel.Text = subPrograma.Nivel.ToString();
                        txtFechaIni.Text = subPrograma.FechaIni.ToShortDateString();
                        txtFechaFin.Text = subPrograma.FechaFin.ToShortDateString();
                        // Each optional typed column is tested with its Is...Null method first,
                        // because reading a null column of a typed DataRow throws instead of
                        // returning null; unset boxes simply stay empty.
                        if (!subPrograma.IsLugarNull()) txtLugar.Text = subPrograma.Lugar ?? "";
                        if (!subPrograma.IsCupoNull()) txtCupo.Text = subPrograma.Cupo.ToString();
                        if (!subPrograma.IsCostoNull()) txtCosto.Text = subPrograma.Costo.ToString();
                        if (!subPrograma.IsCostoEmpleadoNull()) txtCostoEmpleado.Text = subPrograma.CostoEmpleado.ToString();
                        if (!subPrograma.IsObsNull()) txtObs.Text = subPrograma.Obs ?? "";
                        if (!subPrograma.IsCalificacionInstitucionNull()) txtCalificacionInstitucion.Text = subPrograma.CalificacionInstitucion.ToString();
                        if (!subPrograma.IsCodIcfesNull()) txtCodIcfes.Text = subPrograma.CodIcfes.ToString();
                        // Publicar is stored as "S" or another flag value, and only "S" checks the
                        // box, mirroring the "S"/"N" written back on save.
                        if (subPrograma.Publicar == "S") chkPublicar.Checked = true; else chkPublicar.Checked = false;

                        // The key fields are locked with HTML attributes only, after the values
                        // are filled, so that the program and subprogram key cannot be changed in
                        // the browser during an update.
                        ddlCodPrograma.Attributes.Add("disabled", "disabled");
                        ddlCodPrograma.Attributes.Add("class", "form-control");
                        txtCodSubPrograma.Attributes.Add("readonly", "readonly");
                        txtCodSubPrograma.Attributes.Add("class", "form-control");
                    }
                    else
                    {
                        // For example, a missing row gives "Registros leidos=0" and a duplicate
                        // key gives 2; both are reported through the catch below.
                        throw new ApplicationException("No se puede editar. Registros leidos=" + dt.Rows.Count.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        private void SubProgramaUC_Init(object sender, System.EventArgs e)
        {
            // Assumes the session holds a Certificado; the cast passes a null through unchanged
            // when it is absent.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// Saves the form. Each validation failure throws an ApplicationException, which the catch
        /// at the end reports in lblMensajes, so the first failing rule stops the save and the
        /// rules are checked in the order written.
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            string sMsgError = "";

            try
            {
                // Valida Requeridos
                if (ddlCodPrograma.Items.Count == 0)
                    throw new ApplicationException("Debe escoger un Programa");
                // The city code is required and must be numeric, unlike the optional numeric
                // fields below, which are accepted when empty.
                if (txtCodCiudad.Text == "" || !Validar.EsNumero(txtCodCiudad.Text))
                    throw new ApplicationException("El Código de la Ciudad no es válido");
                if (txtSubPrograma.Text == "")
                    throw new ApplicationException("Debe especificar un nombre para el SubPrograma");
                // "Z" is the list value that is rejected as a chosen state.
                if (ddlEstado.Items.Count == 0 || ddlEstado.SelectedValue.Equals("Z"))
                    throw new ApplicationException("Debe indicar un Estado");
                if (!Validar.EsNumero(txtNivel.Text))
                    throw new ApplicationException("El Nivel es Requerido");
                if (!Validar.EsFecha(txtFechaIni.Text))
                    throw new ApplicationException("La Fecha Inicial no es válida");
                if (!Validar.EsFecha(txtFechaFin.Text))
                    throw new ApplicationException("La Fecha Final no es válida");
                if (txtCodIcfes.Text != "" && !Validar.EsNumero(txtCodIcfes.Text))
                    throw new ApplicationException("El Codigo Icfes debe ser numerico");
                if (txtCosto.Text != "" && !Validar.EsNumero(txtCosto.Text))
                    throw new ApplicationException("El Costo debe ser numerico");
                if (txtCostoEmpleado.Text != "" && !Validar.EsNumero(txtCostoEmpleado.Text))
                    throw new ApplicationException("El Costo para Empleado debe ser numerico");
                if (txtCalificacionInstitucion.Text != "" && !Validar.EsNumero(txtCalificacionInstitucion.Text))
                    throw new ApplicationException("La Calificacion Institucion debe ser numerica");
                // chkConfirmacion becomes visible only when ddlEstado_SelectedIndexChanged finds
                // the chosen state passes the FINALIZA mask, so saving such a state requires the
                // box to be ticked.
                if (chkConfirmacion.Visible && !chkConfirmacion.Checked)
                    throw new ApplicationException("Es necesario la Confirmacion de la Seleccion de Estado");
                // Equal start and end dates are accepted; only an end date earlier than the start
                // date is rejected.
                if ((Fecha.ParseFecha(txtFechaFin.Text) < Fecha.ParseFecha(txtFechaIni.Text)))
                    throw new ApplicationException("La fecha final no puede ser menor a la fehca inicial.");

                using (ActividadBD Actividad = new ActividadBD(Motor))
                {
                    // A numeric code that is not found gives an empty name, and that stops the
                    // save with "La Ciudad no existe".
                    if (txtCodCiudad.Text != "" && Actividad.ValidaCiudad(decimal.Parse(txtCodCiudad.Text)) == "") throw new ApplicationException("La Ciudad no existe");

                }
                // This check comes after all field checks, so a record loaded in state "F" or "C"
                // still reports field errors before it reports the locked state.
                if (!ddlEstado.Enabled)
                    throw new ApplicationException("No es posible hacer cambios en el SubPrograma por que su estado es " + ddlEstado.SelectedItem.Text);

                if (sMsgError == "")
                {
                    Decimal dCodSubPrograma = 0;
                    // Optional values start as DBNull so that blank boxes are stored as database
                    // NULLs rather than as empty strings or zeros.
                    Object oLugar = System.DBNull.Value;
                    Object oCupo = System.DBNull.Value;
                    Object oCosto = System.DBNull.Value;
                    Object oCostoEmpleado = System.DBNull.Value;
                    Object oObs = System.DBNull.Value;
                    Object oCalificacionInstitucion = System.DBNull.Value;
                    Object oCodIcfes = System.DBNull.Value;
                    if (txtLugar.Text != "")
                        oLugar = txtLugar.Text;
                    // txtCupo has no earlier check, so non-numeric text there is stored as DBNull
                    // instead of being rejected; the other numeric fields were already validated
                    // above.
                    if (Validar.EsNumero(txtCupo.Text))
                        oCupo = Decimal.Parse(txtCupo.Text);
                    if (Validar.EsNumero(txtCosto.Text))
                        oCosto = Decimal.Parse(txtCosto.Text);
                    if (Validar.EsNumero(txtCostoEmpleado.Text))
                        oCostoEmpleado = Decimal.Parse(txtCostoEmpleado.Text);
                    if (txtObs.Text != "")
                        oObs = txtObs.Text;
                    if (Validar.EsNumero(txtCalificacionInstitucion.Text))
                        oCalificacionInstitucion = Decimal.Parse(txtCalificacionInstitucion.Text);
                    if (txtCodIcfes.Text != "")
                        oCodIcfes = Decimal.Parse(txtCodIcfes.Text);

                    using (SubProgramaBD Registro = new SubProgramaBD(Motor))
                    {
                        switch (sModo)
                        {
                            //  -------------
                            //  Inserta
                            //  -------------
                            case "I":
                                // The new subprogram key comes from the "SubPrograma_TBS" sequence
                                // and is converted through its text form to a decimal before the
                                // insert.
                                dCodSubPrograma = Decimal.Parse(Motor.ValorSecuencia("SubPrograma_TBS").ToString());
                                // The program code is taken from the list here, because the list
                                // is only locked in update mode.
                                Registro.Insertar(
                                    decimal.Parse(ddlCodPrograma.SelectedItem.Value),
                                    dCodSubPrograma,
                                    txtCodCiudad.Text,
                                    txtSubPrograma.Text,
                                    ddlEstado.SelectedItem.Value,
                                    decimal.Parse(txtNivel.Text),
                                    Fecha.ParseFecha(txtFechaIni.Text),
                                    Fecha.ParseFecha(txtFechaFin.Text),
                                    oLugar,
                                    oCupo,
                                    oCosto,
                                    oCostoEmpleado,
                                    oObs,
                                    oCalificacionInstitucion,
                                    oCodIcfes,
                                    chkPublicar.Checked ? "S" : "N");
                                // Redirects only after the insert call returns; an exception from
                                // Insertar skips it and ends in the catch below.
                                RedireccionDesdeCRUD(null, null, "S", sModo, null);
                                break;
                            //  -------------
                            //  UPDATE
                            //  -------------
                            case "U":
                                // The stored state is checked again in the database at save time,
                                // so a record that reached a finalizing state after the form was
                                // loaded still cannot be updated.
                                if (EstadoFinalizado(decimal.Parse(hdCodPrograma.Value), decimal.Parse(txtCodSubPrograma.Text)))
                                    throw new ApplicationException("Este Registro no se puede Editar, El Estado del SubPrograma no lo permite");
                                // The key comes from the hidden program field and the read-only
                                // subprogram box that CargarDatos filled.
                                Registro.Actualizar(
                                    decimal.Parse(hdCodPrograma.Value),
                                    decimal.Parse(txtCodSubPrograma.Text),
                                    txtCodCiudad.Text,
                                    txtSubPrograma.Text,
                                    ddlEstado.SelectedItem.Value,
                                    decimal.Parse(txtNivel.Text),
                                    Fecha.ParseFecha(txtFechaIni.Text),
                                    Fecha.ParseFecha(txtFechaFin.Text),
                                    oLugar,
                                    oCupo,
                                    oCosto,
                                    oCostoEmpleado,
                                    oObs,
                                    oCalificacionInstitucion,
                                    oCodIcfes,
                                    chkPublicar.Checked ? "S" : "N");

                                RedireccionDesdeCRUD(null, null, "S", sModo, null);
                                break;

                            //  --------------
                            //  Sin parametro
                            //  -------------
                            default:
                                throw new ApplicationException("Falta parametro Modo. Consulte con su proveedor del programa");
                        }
                    }
                }
                else
                {
                    lblMensajes.Text = sMsgError;
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Runs on postback when the city code text changed. The name is looked up first, then the
        /// message and name box are cleared and the code is validated. For example, "abc" skips the
        /// lookup and reports "no válido", while a numeric code with no match reports "La Ciudad no
        /// existe".
        /// </summary>
        private void txtCodCiudad_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                String tmpNombreCiudad = "";
                using (ActividadBD Actividad = new ActividadBD(Motor))
                {
                    if (txtCodCiudad.Text != "" && Validar.EsNumero(txtCodCiudad.Text))
                        tmpNombreCiudad = Actividad.ValidaCiudad(Decimal.Parse(txtCodCiudad.Text));
                }
                lblMensajes.Text = "";
                txtCiudad.Text = "";
                string sMsgError = "";
                if (txtCodCiudad.Text == "" || !Validar.EsNumero(txtCodCiudad.Text))
                    throw new ApplicationException("El Código de la Ciudad no es válido");

                if (sMsgError == "" && txtCodCiudad.Text != "")
                {
                    if (tmpNombreCiudad == "")
                        throw new ApplicationException("La Ciudad no existe");
                    else
                        txtCiudad.Text = tmpNombreCiudad;

                }
                lblMensajes.Text = sMsgError;
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Shows the confirmation box when the newly chosen state's option value passes the
        /// FINALIZA mask. Otherwise it hides the box and also unchecks it, so a tick left from an
        /// earlier choice cannot satisfy the check in btnAceptar_Click.
        /// </summary>
        private void ddlEstado_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            lblMensajes.Text = "";
            try
            {
                using (CursoCapacitacionBD Metodo = new CursoCapacitacionBD(Motor))
                {
                    if ((Metodo.OpcionEstado(ddlEstado.SelectedValue.ToString()) & FINALIZA) == FINALIZA)
                        chkConfirmacion.Visible = true;
                    else
                    {
                        chkConfirmacion.Visible = false;
                        chkConfirmacion.Checked = false;
                    }
                }
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// With OPCIONES "3", the first two buttons are turned off, giving (false, false, true,
        /// true); with "1" or no OPCIONES, all four are on. A non-numeric OPCIONES makes int.Parse
        /// throw.
        /// </summary>
        public override void Configuracion()
        {
            if (!String.IsNullOrWhiteSpace(sOpciones))
            {
                Boolean valor = ((int.Parse(sOpciones) & FINALIZA) == FINALIZA) ? false : true;
                ConfigurarBotones
                (
                    ((int.Parse(sOpciones) & FINALIZA) == FINALIZA) ? false : true,
                    valor,
                    true,
                    true
                );
            }

            else
                ConfigurarBotones(true, true, true, true);
        }

        /// <summary>
        /// Deleting is blocked twice: first by the OPCIONES mask, then by the stored state through
        /// EstadoFinalizado. The keys come from the request's CODPROGRAMA and CODSUBPROGRAMA
        /// parameters, not from ParametrosReservados.
        /// </summary>
        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            if (!String.IsNullOrWhiteSpace(sOpciones) && (int.Parse(sOpciones) & FINALIZA) == FINALIZA)
            {
                MostrarMensajes("Este Registro no se puede Eliminar, El Estado no lo permite", ExcepcionTipo.Atencion);
            }
            else
            {
                try
                {
                    string tmpCodSubProgramaEliminar = Page.Request.Params["CODSUBPROGRAMA"];
                    decimal dCodPrograma = decimal.Parse(Page.Request.Params["CODPROGRAMA"]);
                    decimal dCodSubPrograma = decimal.Parse(Page.Request.Params["CODSUBPROGRAMA"]);
                    if (EstadoFinalizado(dCodPrograma, dCodSubPrograma))
                    {
                        MostrarMensajes("Este Registro no se puede Eliminar, El Estado no lo permite", ExcepcionTipo.Atencion);
                        return;
                    }
                    using (SubProgramaPrc Metodo = new SubProgramaPrc(Motor))
                    {
                        Metodo.Eliminar(dCodPrograma, dCodSubPrograma);
                        // The redirect passes "D" as the mode so the target knows a delete took
                        // place, while saves pass sModo.
                        RedireccionDesdeCRUD(null, null, "S", "D", null);
                    }
                }
                catch (ApplicationException er)
                {
                    // ApplicationException messages are shown as they are; any other exception is
                    // passed through UtilHGPrc.EventoCatch, and the text it returns is shown.
                    lblMensajes.Text = er.Message;
                }
                catch (Exception ex)
                {
                    lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "BS", "SubProgramaFltUC");
                }
            }
        }

        /// <summary>
        /// Returns false when the key does not match exactly one row, so a missing record is not
        /// treated as finalized. Otherwise it maps the stored state code to its option value and
        /// applies the FINALIZA mask.
        /// </summary>
        private bool EstadoFinalizado(decimal dPrograma, decimal dSubPrograma)
        {
            using (SubProgramaBD Metodo = new SubProgramaBD(Motor))
            {
                Metodo.Seleccionar(dPrograma, dSubPrograma);
                SubProgramaDs.SubPrograma_TBSDataTable dt = (SubProgramaDs.SubPrograma_TBSDataTable)Metodo.DataSource;
                if (dt.Rows.Count != 1)
                    return false;
                SubProgramaDs.SubPrograma_TBSRow subPrograma = (SubProgramaDs.SubPrograma_TBSRow)dt.Rows[0];
                using (CursoCapacitacionBD Estado = new CursoCapacitacionBD(Motor))
                {
                    return (Estado.OpcionEstado(subPrograma.CodEstado.ToString()) & FINALIZA) == FINALIZA;
                }
            }
        }

    }
}
