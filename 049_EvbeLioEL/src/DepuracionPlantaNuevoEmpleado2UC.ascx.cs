/*
 * Records a new employee, or updates one with origin state Nuevo, in a depuración process, using
 * data columns whose editors are built at run time. On the first request CargueInicial chooses
 * between a new entry (no CodEmpleado in the query string) and an update. It then creates one
 * editor user control per column and stores the column list in view state. Every postback rebuilds
 * those editors from that list in Page_Load. This lets btnAceptar_Click find each editor by its
 * column code, copy the entered values back into the list and save it through ActualizarNuevo.
 * Configuration entry 6553 switches the dependency between a fixed query parameter and an editable
 * search, and picks the page reached after saving.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EvbeLio.EL.DepuracionControles;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.Web;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using UtilUC = EvbeLio.PE.Web.UtilUC;
namespace EvbeLio.EL
{
    public class DepuracionPlantaNuevoEmpleado2UC : System.Web.UI.UserControl
    {
        private Motor _motor;
        private decimal _usuario;
        /// <summary>
        /// _temp is a working reference to the stored column list, used while adding or reading
        /// columns; CodDependencia is set in Page_Load only when entry 6553 is "S".
        /// </summary>
        private List<DepuracionColumna> _temp = new List<DepuracionColumna>();
        private string CodDependencia;

        protected TextBox txtCodProceso;
        protected TextBox txtProceso;
        protected HtmlGenericControl Dependence;
        protected TextBox txtCodDependencia;
        protected Button btnDependencia;
        protected TextBox txtDependencia;
        protected TextBox txtCodEmpleado;
        protected Button btnEmpleado;
        protected TextBox txtEmpleado;
        protected Panel pnlColumnas;
        protected TextBox txtObservacionRector;
        protected Panel pnlObservacionesEntidad;
        protected TextBox txtObservacionEntidad;
        protected Button btnAceptar;
        protected CheckBox chkEsActualizacion;
        protected Label lblMensajes;

        /// <summary>
        /// Column list kept in view state between requests. When nothing is stored, the getter
        /// returns a new list that is not saved, so additions persist only after the list is
        /// assigned back through the setter, as CargarColumnas and CargarColumnasExistente do.
        /// Because it lives in view state, DepuracionColumna must be serializable.
        /// </summary>
        public List<DepuracionColumna> DepuracionColumnas
        {
            get { return ViewState["DepuracionColumnas"] != null ? (List<DepuracionColumna>)ViewState["DepuracionColumnas"] : new List<DepuracionColumna>(); }
            set { ViewState["DepuracionColumnas"] = value; }
        }
        #region Métodos de página

        protected void Page_Load(object sender, EventArgs e)
        {
            // Clears the message and registers the search script and the employee search button's
            // client click on every request.
            lblMensajes.Text = string.Empty;
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado_VIPPIl(string.Empty, txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // With entry 6553 set to "S", the dependency becomes user-selectable: its search
            // button and code box are enabled, and the search is limited to dependencies under the
            // user's own code within this process.
            if (_motor.LeerConfiguracion(6553, "N").Equals("S"))
            {
                btnDependencia.Visible = true;
                txtCodDependencia.Enabled = true;
                Dependence.Attributes.Add("class", "col-sm-3 col-xs-10");

                using (DepuracionPlantaBD depuracionPlantaDB = new DepuracionPlantaBD(_motor))
                {
                    CodDependencia = depuracionPlantaDB.ObtenerCodDependenciaUsuario(decimal.Parse(_motor.Certificado.Usuario));
                }

                // The filter is built as SQL text, with single quotes doubled in both values so
                // each stays inside its literal. For example, a code 01'2 becomes 01''2 and the
                // filter reads CODDEPENDENCIA LIKE '01''2%', which matches codes that start with
                // it.
                btnDependencia.Attributes.Add("onclick", BuscarJs.BuscarDependenciaxPadre(" CODDEPENDENCIA LIKE '" + CodDependencia.ToString().Replace("'", "''") + "%' AND CODDEPURACIONPROCESO = '" + Page.Request.Params["CodProceso"].ToString().Replace("'", "''") + "'", txtCodDependencia.ClientID, txtDependencia.ClientID));
            }

            // ASP.NET does not recreate dynamically added editors on postback, so each postback
            // rebuilds them here from DepuracionColumnas. This happens during Load, before the
            // click handlers run, and uses the same IDs so the posted values reach them.
            if (!Page.IsPostBack)
                CargueInicial();
            else
                InicializarColumnas();
        }

        protected override void OnInit(EventArgs e)
        {
            _motor = new Motor((Certificado)Page.Session["Certificado"]);
            _usuario = Convert.ToDecimal(_motor.Certificado.Usuario);
            // The dependency box's TextChanged handler is attached in code; it runs on a postback
            // in which the box's text changed.
            txtCodDependencia.TextChanged += new EventHandler(txtCodDependencia_TextChanged);
            base.OnInit(e);
        }

        #endregion

        /// <summary>
        /// Runs on the first request only. It reads the codes from the query string, decides the
        /// mode and validates the process, and also the dependency when entry 6553 is "N". It then
        /// loads the columns either blank or from the saved employee. Any exception, including the
        /// ones thrown on purpose, ends loading and shows its message.
        /// </summary>
        private void CargueInicial()
        {
            try
            {
                using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(_motor))
                {
                    txtCodProceso.Text = Page.Request.Params["CodProceso"];
                    txtCodDependencia.Text = Page.Request.Params["CodDependencia"];

                    //Si tiene el parámetro CodEmpleado
                    if (!string.IsNullOrEmpty(Page.Request.Params["CodEmpleado"]))
                    {
                        txtCodEmpleado.Text = Page.Request.Params["CodEmpleado"];
                        txtEmpleado.Text = clasesGeneralesPrc.ValidarEmpleado(txtCodEmpleado.Text, false);
                        //Se bloquear los campos de empleado. 
                        txtCodEmpleado.Enabled = false;
                        btnEmpleado.Enabled = false;
                        txtEmpleado.Enabled = false;
                        // chkEsActualizacion keeps the chosen mode for later requests: checked
                        // means an existing employee is being updated, and its value is passed to
                        // ActualizarNuevo on save.
                        chkEsActualizacion.Checked = true;
                    }
                    else
                        chkEsActualizacion.Checked = false;

                    //Consulta si la depuración y la dependencia estan habilitados o existen.
                    txtProceso.Text = clasesGeneralesPrc.ValidarDepuracionProceso(txtCodProceso.Text);

                    // Under "N" the dependency comes fixed from the query string and is validated
                    // now; under "S" its name is filled in when the user picks one, through
                    // txtCodDependencia_TextChanged.
                    if (_motor.LeerConfiguracion(6553, "N").Equals("N"))
                        txtDependencia.Text = clasesGeneralesPrc.ValidarDependencia(txtCodDependencia.Text);

                    pnlObservacionesEntidad.Visible = false;
                }

                using (DepuracionDependenciaPrc depuracionDependenciaPrc = new DepuracionDependenciaPrc(_motor, true, _usuario))
                {
                    depuracionDependenciaPrc.SeleccionarSimple(txtCodProceso.Text, txtCodDependencia.Text, _usuario);

                    using (DepuracionEmpleadoPrc depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                    {

                        // A new employee gets blank editors for the default columns. An existing
                        // one must have origin state Nuevo; otherwise the save button is hidden
                        // and the thrown message is shown. If it passes, its editors are filled
                        // from the saved values.
                        if (!chkEsActualizacion.Checked)
                            CargarColumnas(); //carga el componente respectivo al nuevo empleado
                        else
                        {
                            depuracionEmpleadoPrc.SeleccionarSimple(txtCodProceso.Text, txtCodDependencia.Text, Convert.ToDecimal(txtCodEmpleado.Text));
                            if (depuracionEmpleadoPrc.CodDepuracionEstadoOri != (decimal)enumDepuracionEmpleadoEstado.Nuevo)
                            {
                                btnAceptar.Visible = false;
                                throw new ApplicationException("Por esta ventana solo se validan los NUEVOS");
                            }
                            CargaDatos(depuracionEmpleadoPrc);
                        }

                        // A dependency in Finalizado, Verificado or ActualizadoPorCoordinador
                        // locks the form. The hidden save button is what InicializarColumnas
                        // checks on later postbacks to lock the rebuilt editors again.
                        if (depuracionDependenciaPrc.CodDepuracionEstado == (decimal)enumDepuracionProcesoEstado.Finalizado ||
                            depuracionDependenciaPrc.CodDepuracionEstado == (decimal)enumDepuracionProcesoEstado.Verificado ||
                            depuracionDependenciaPrc.CodDepuracionEstado == (decimal)enumDepuracionProcesoEstado.ActualizadoPorCoordinador)
                        {
                            EvbeLio.EO.Web.UtilUC.HabilitarDeshabilitarControles(Controls, false);
                            btnAceptar.Visible = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Builds the editors with the saved reported values and shows the rector observation; the
        /// entity observation panel opens only when the final state is Retirado.
        /// </summary>
        private void CargaDatos(DepuracionEmpleadoPrc depuracionEmpleadoPrc)
        {
            CargarColumnasExistente(depuracionEmpleadoPrc);
            txtObservacionRector.Text = UtilUC.StringAText(depuracionEmpleadoPrc.ObservacionRector);
            if (depuracionEmpleadoPrc.CodEstadoEmpFinal == (decimal)enumDepuracionEmpleadoEstado.Retirado)
            {
                pnlObservacionesEntidad.Visible = true;
                txtObservacionEntidad.Text = UtilUC.StringAText(depuracionEmpleadoPrc.ObservacionInconsistencias);
            }
        }
        /// <summary>
        /// Creates an editor at the end of pnlColumnas for each new-employee column and appends
        /// that column to the stored list, then saves the list back to view state. Reported values
        /// are not loaded (false).
        /// </summary>
        private void CargarColumnas()
        {
            using (DepuracionEmpleadoPrc depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
            {
                List<DepuracionColumna> depuracionColumnas = depuracionEmpleadoPrc.ObtenerColumnasNuevo();
                _temp = DepuracionColumnas;
                foreach (DepuracionColumna depuracionColumna in depuracionColumnas)
                {
                    CargarControl(depuracionColumna, false); //carga los controles
                    _temp.Add(depuracionColumna);
                }
                DepuracionColumnas = _temp;
            }
        }

        /// <summary>
        /// Same as CargarColumnas, but for the employee in txtCodEmpleado, passing true so each
        /// editor shows the saved reported value.
        /// </summary>
        private void CargarColumnasExistente(DepuracionEmpleadoPrc depuracionEmpleadoPrc)
        {
            List<DepuracionColumna> depuracionColumnas = depuracionEmpleadoPrc.ObtenerColumnasNuevoExistente(txtCodProceso.Text, Convert.ToDecimal(txtCodEmpleado.Text));
            _temp = DepuracionColumnas;
            foreach (DepuracionColumna depuracionColumna in depuracionColumnas)
            {
                CargarControl(depuracionColumna, true);  //carga los controles
                _temp.Add(depuracionColumna);
            }
            DepuracionColumnas = _temp;
        }

        /// <summary>
        /// Rebuilds the editors on postback in stored order. Each is inserted at its list position
        /// (0, 1, 2, …), so they keep that order ahead of any other children of pnlColumnas.
        /// Reported values are not written from the list here.
        /// </summary>
        private void InicializarColumnas()
        {
            try
            {
                int i = 0;
                foreach (DepuracionColumna depuracionColumna in DepuracionColumnas)
                {
                    CargarControl(depuracionColumna, false, i);
                    i++;
                }

                // btnAceptar.Visible is kept in view state, so a form locked on the first load is
                // locked again, including the editors just recreated.
                if (!btnAceptar.Visible)
                    EvbeLio.EO.Web.UtilUC.HabilitarDeshabilitarControles(Controls, false);
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Creates one editor user control for a column and adds it to pnlColumnas. The control's
        /// ID is the column code, which btnAceptar_Click uses to find it, and the label style marks
        /// a column as mandatory or optional. An index of -1 appends; any other value inserts at
        /// that position. A control kind outside the five cases adds nothing.
        /// </summary>
        private void CargarControl(DepuracionColumna depuracionColumna, bool cargarValorReportado, int index = -1)
        {
            switch (depuracionColumna.ColumnaControl.Control)
            {
                case EnumDepuracionColumnaControl.Texto:
                    TextoUC textoUC = (TextoUC)LoadControl("~/DepuracionControles/TextoUC.ascx");
                    textoUC.Configurar(depuracionColumna.MostrarActual);
                    textoUC.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    textoUC.Label = depuracionColumna.Etiqueta;
                    textoUC.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    if (cargarValorReportado)
                        textoUC.TextReportado = depuracionColumna.ValorReportado;
                    if (index == -1)
                        pnlColumnas.Controls.Add(textoUC);
                    else
                        pnlColumnas.Controls.AddAt(index, textoUC);
                    break;
                case EnumDepuracionColumnaControl.Fecha:
                    FechaUC fechaUC = (FechaUC)LoadControl("~/DepuracionControles/FechaUC.ascx");
                    fechaUC.Configurar(depuracionColumna.MostrarActual);
                    fechaUC.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    fechaUC.Label = depuracionColumna.Etiqueta;
                    fechaUC.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    if (cargarValorReportado)
                        fechaUC.TextReportado = depuracionColumna.ValorReportado;
                    if (index == -1)
                        pnlColumnas.Controls.Add(fechaUC);
                    else
                        pnlColumnas.Controls.AddAt(index, fechaUC);
                    break;
                // List and button editors also receive the table name and the ID and description
                // column names from the column's control definition.
                case EnumDepuracionColumnaControl.Lista:
                    ListaUC listaUC = (ListaUC)LoadControl("~/DepuracionControles/ListaUC.ascx");
                    listaUC.Configurar(depuracionColumna.MostrarActual);
                    listaUC.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    listaUC.Label = depuracionColumna.Etiqueta;
                    listaUC.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    listaUC.Tabla = depuracionColumna.ColumnaControl.Tabla;
                    listaUC.ColumnaID = depuracionColumna.ColumnaControl.ColumnaID;
                    listaUC.ColumnaDescripcion = depuracionColumna.ColumnaControl.ColumnaDescripcion;
                    if (cargarValorReportado)
                        listaUC.ValueReportado = depuracionColumna.ValorReportado;
                    if (index == -1)
                        pnlColumnas.Controls.Add(listaUC);
                    else
                        pnlColumnas.Controls.AddAt(index, listaUC);
                    break;
                case EnumDepuracionColumnaControl.Boton:
                    BotonUC botonUC = (BotonUC)LoadControl("~/DepuracionControles/BotonUC.ascx");
                    botonUC.Tabla = depuracionColumna.ColumnaControl.Tabla;
                    botonUC.ColumnaID = depuracionColumna.ColumnaControl.ColumnaID;
                    botonUC.ColumnaDescripcion = depuracionColumna.ColumnaControl.ColumnaDescripcion;
                    botonUC.Configurar(depuracionColumna.MostrarActual);
                    botonUC.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    botonUC.Label = depuracionColumna.Etiqueta;
                    botonUC.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    if (cargarValorReportado)
                        botonUC.TextReportado = depuracionColumna.ValorReportado;
                    if (index == -1)
                        pnlColumnas.Controls.Add(botonUC);
                    else
                        pnlColumnas.Controls.AddAt(index, botonUC);
                    break;
                // The check editor is the only one given ValorActual directly.
                case EnumDepuracionColumnaControl.Check:
                    CheckUC checkUC = (CheckUC)LoadControl("~/DepuracionControles/CheckUC.ascx");
                    checkUC.Configurar(depuracionColumna.MostrarActual);
                    checkUC.ID = depuracionColumna.CodDepuracionColumna.ToString();
                    checkUC.Label = depuracionColumna.Etiqueta;
                    checkUC.LabelCssClass = depuracionColumna.EsObligatoria ? "FormaEtiqueta" : "FormaEtiquetaOpcional";
                    checkUC.CheckActual = depuracionColumna.ValorActual;
                    if (cargarValorReportado)
                        checkUC.CheckReportado = depuracionColumna.ValorReportado;
                    if (index == -1)
                        pnlColumnas.Controls.Add(checkUC);
                    else
                        pnlColumnas.Controls.AddAt(index, checkUC);
                    break;
            }
        }

        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                //Extrae los valores ingresados de la forma
                _temp = DepuracionColumnas;
                foreach (DepuracionColumna depuracionColumna in _temp)
                {
                    Control control = pnlColumnas.FindControl(depuracionColumna.CodDepuracionColumna.ToString());
                    if (control != null)
                    {
                        // Editors are told apart by the class name ASP.NET generates from each
                        // .ascx path (~/DepuracionControles/TextoUC.ascx becomes
                        // depuracioncontroles_textouc_ascx), so moving or renaming a control file
                        // breaks this match. Date and button editors also return a Resultado. A
                        // column whose control is missing or of another type keeps its previous
                        // ValorReportado.
                        switch (control.GetType().Name)
                        {
                            case "depuracioncontroles_textouc_ascx":
                                depuracionColumna.ValorReportado = ((TextoUC)control).TextReportado.Trim();
                                break;
                            case "depuracioncontroles_fechauc_ascx":
                                depuracionColumna.ValorReportado = ((FechaUC)control).TextReportado.Trim();
                                depuracionColumna.Resultado = ((FechaUC)control).Resultado;
                                break;
                            case "depuracioncontroles_listauc_ascx":
                                depuracionColumna.ValorReportado = ((ListaUC)control).ValueReportado;
                                break;
                            case "depuracioncontroles_botonuc_ascx":
                                depuracionColumna.ValorReportado = ((BotonUC)control).TextReportado.Trim();
                                depuracionColumna.Resultado = ((BotonUC)control).Resultado;
                                break;
                            case "depuracioncontroles_checkuc_ascx":
                                depuracionColumna.ValorReportado = ((CheckUC)control).CheckReportado;
                                break;
                        }
                    }
                }

                //Graba el empleado nuevo
                using (DepuracionEmpleadoPrc depuracionEmpleadoPrc = new DepuracionEmpleadoPrc(_motor, true, _usuario))
                {
                    // Passes the filled column list and the mode chosen in CargueInicial.
                    depuracionEmpleadoPrc.ActualizarNuevo(txtCodProceso.Text, txtCodDependencia.Text, txtCodEmpleado.Text, _temp, txtObservacionRector.Text, chkEsActualizacion.Checked);
                }

                // Entry 6553 "S" returns to the employee filter page for the process; any other
                // value goes to the inconsistencies page for the process and dependency. The
                // session entry is set first because Response.Redirect(string) ends the response.
                if (_motor.LeerConfiguracion(6553, "N").Equals("S"))
                {
                    //Regresa a la primera ventana
                    Session["Navegar"] = new Navegar(enumModoNavegar.RemplazarUrl, "Default.aspx?IdControl=DepuracionPlantaEmpleados2FltUC&Proceso=D&CodProceso=" + txtCodProceso.Text);
                    Response.Redirect("Default.aspx?IdControl=DepuracionPlantaEmpleados2FltUC&Proceso=D&CodProceso=" + txtCodProceso.Text);
                }
                else
                {
                    Session["Navegar"] = new Navegar(enumModoNavegar.RemplazarUrl, string.Format("Default.aspx?IdControl=DepuracionPlantaRegistrarInconsistenciasFlUC&Proceso=D&CodProceso={0}&CodDependencia={1}",
                    txtCodProceso.Text, txtCodDependencia.Text));

                    Response.Redirect(string.Format("Default.aspx?IdControl=DepuracionPlantaRegistrarInconsistenciasFlUC&Proceso=D&CodProceso={0}&CodDependencia={1}",
                    txtCodProceso.Text, txtCodDependencia.Text));
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Clears the name first, so a blank code or a failed lookup leaves no stale name, then
        /// looks the employee up; any error appears in lblMensajes.
        /// </summary>
        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                txtEmpleado.Text = string.Empty;
                if (!string.IsNullOrEmpty(txtCodEmpleado.Text))
                {
                    using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(_motor))
                    {
                        txtEmpleado.Text = clasesGeneralesPrc.ValidarEmpleado(txtCodEmpleado.Text, false);
                    }
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }

        /// <summary>
        /// Under entry 6553 "S" the dependency is validated by its code alone; otherwise it is
        /// validated together with the process code.
        /// </summary>
        private void txtCodDependencia_TextChanged(object sender, EventArgs e)
        {
            try
            {
                using (ClasesGeneralesBD clasesGeneralesBD = new ClasesGeneralesBD(_motor))
                {
                    if (_motor.LeerConfiguracion(6553, "N").Equals("S"))
                        txtDependencia.Text = clasesGeneralesBD.ValidaDependencia(txtCodDependencia.Text);
                    else
                        txtDependencia.Text = clasesGeneralesBD.ValidaDependencia(txtCodDependencia.Text, txtCodProceso.Text);
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensajes.Text = ex.Message;
            }
        }
    }
}
