/*
 * Builds an input form at run time from the XML field definitions of the form whose code is in
 * Session["CodFormulario"], then reads the user's entries back, validates them and evaluates the
 * form's formulas. Init creates the Motor from the session certificate. Page_Load then loads the
 * form row: CargarDatos sets sDocXML and the formula texts. CargarControles then rebuilds one row
 * per field in tbCampos on every request, so the dynamic controls exist again when postback data
 * and TextChanged events are processed. GenerarResultadoXML validates through
 * ValidaDatosIngresados, reads each value through ObtieneValorCampo, and returns the values as XML
 * together with the formula results.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Helpers;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EVROLIN.HG.Web
{
    /// <summary>
    /// Dynamic controls are named by prefix plus field id: txtParam_, ddlParam_, btnParam_ and
    /// txtDesc_. ValidaDatosIngresados, ObtieneValorCampo and txtParam_TextChanged rely on these
    /// prefixes and on the custom Id, TipoDato and Parametro attributes set on the controls.
    /// </summary>
    public class EntradaDatosUC : System.Web.UI.UserControl
    {

        /// <summary>
        /// Created in EntradaDatosUC_Init from the session certificate, and every database helper
        /// in this control is built from it, so it must exist before Page_Load runs.
        /// </summary>
        private Motor Motor;

        private void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack)
            {
                // Every postback must carry a valid anti-forgery token; Validate throws otherwise,
                // so the load stops before any data is read.
                AntiForgery.Validate();
            }

            // Registered under the key "Buscar" on every request, postbacks included; registering
            // the same key again on a page has no further effect.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());

            // With no form in the session (the host screen found no request), there is nothing
            // to build.
            if (Session["CodFormulario"] == null)
                return;

            // CargarDatos must run first because it sets sDocXML, which CargarControles parses.
            // Rebuilding on postbacks too, with the same control IDs each time, lets ASP.NET
            // restore the posted values into the recreated controls.
            CargarDatos(Session["CodFormulario"].ToString());
            CargarControles();

        }

        /// <summary>
        /// Returns the Valor attribute of the Campo whose Id equals sNombreCampo under
        /// Formulario/Campos in sResXML. It returns "" when sResXML is null or blank or when no
        /// Campo matches. The XML is parsed again on each call, which happens once per field from
        /// CargarControles.
        /// </summary>
        private string ObtieneResultadoActual(string sNombreCampo)
        {
            string sValor = "";
            XmlDocument Doc = new XmlDocument();
            if (sResXML != null)
            {
                if (sResXML.ToString().Trim() != "")
                {
                    Doc.LoadXml(sResXML);
                    XmlNode Datos, Campos;
                    Datos = Doc.GetElementsByTagName("Formulario")[0];
                    Campos = Datos.SelectSingleNode("Campos");
                    foreach (XmlNode NodoCampo in Campos.SelectNodes("Campo"))
                    {
                        if (sNombreCampo == NodoCampo.Attributes["Id"].Value)
                        {
                            sValor = NodoCampo.Attributes["Valor"].Value.ToString();
                            break;
                        }
                    }
                }
            }
            return sValor;
        }

        /// <summary>
        /// Makes two passes over the Campo nodes of sDocXML. The first collects each distinct
        /// ParametroTipo, formatted by Motor.Sql.Cadena and joined with commas, so all types load
        /// in one CargarParametrosTipo call. The second pass adds one row per field whose type was
        /// found, and the type row's ControlVisual picks the control. txt gives a text box, ddl a
        /// drop-down list, and btn a code box with a search button and a read-only description box.
        /// Any other value leaves the row with only the label and an empty cell.
        /// </summary>
        private void CargarControles()
        {
            TableRow tr;
            TableCell td;
            TextBox txt = null;
            TextBox txtDesc = null;
            DropDownList ddl;
            Button btn = null;
            LsSel LsCarga = new LsSel(Motor);
            ReporteDs.ParametroTipo_THDataTable tbParametroTipo;
            string sCondicion = "";
            string sValorActual = "";

            BuscarDescripcion oDesc = new BuscarDescripcion(Motor);

            //Obtengo de XML los ids y valores de los campos
            //Busco la información de los campos en BD
            string sIdParamX;
            string sParamTipoX, sParamTipoLista = "";
            XmlDocument Doc = new XmlDocument();
            Doc.LoadXml(sDocXML);
            XmlNode Datos, Campos;
            Datos = Doc.GetElementsByTagName("Formulario")[0];
            Campos = Datos.SelectSingleNode("Campos");

            foreach (XmlNode NodoCampo in Campos.SelectNodes("Campo"))
            {
                sIdParamX = NodoCampo.Attributes["Id"].Value;
                sParamTipoX = NodoCampo.Attributes["ParametroTipo"].Value;
                // The IndexOf test skips a type already in the list, so three fields of types A, B
                // and A add only two entries.
                if (sParamTipoLista.IndexOf(Motor.Sql.Cadena(sParamTipoX))==-1) sParamTipoLista += (sParamTipoLista != "" ? "," : "") + Motor.Sql.Cadena(sParamTipoX);
            }
            using (ReporteBD oReporte = new ReporteBD(Motor))
            {
                oReporte.CargarParametrosTipo(sParamTipoLista);
                tbParametroTipo = oReporte.DataSourceParametroTipo;
            }

            // Cleared first so each call starts from an empty table and rows are not duplicated.
            tbCampos.Rows.Clear();

            foreach (XmlNode NodoCampo in Campos.SelectNodes("Campo"))
            {
                sIdParamX = NodoCampo.Attributes["Id"].Value;
                sParamTipoX = NodoCampo.Attributes["ParametroTipo"].Value;

                ReporteDs.ParametroTipo_THRow drTipo = tbParametroTipo.FindByCodParametroTipo(sParamTipoX);
                // A field whose type has no row gets no control.
                if (drTipo == null) continue;

                // Reset per field so a condition from the previous field never carries over; it
                // stays empty when the type row's Condicion is null.
                sCondicion = "";
                if (!drTipo.IsCondicionNull()) sCondicion = drTipo.Condicion;
                
                tr = new TableRow();
                td = new TableCell();
                td.CssClass = "col-sm-6";
                td.Text = sIdParamX;
                tr.Cells.Add(td);
                td = new TableCell();
                tr.Cells.Add(td);

                // Earlier value for this field, or "" when there is none. It seeds the text, the
                // Valor attribute and the list selection below.
                sValorActual = ObtieneResultadoActual(sIdParamX);

                switch (drTipo["ControlVisual"].ToString())
                {
                    case "txt":
                        txt = new TextBox();
                        txt.CssClass = "form-control";
                        txt.ID = "txtParam_" + sIdParamX;
                        td.Controls.Add(txt);
                        txt.Text = sValorActual;
                        // Id here is the field name, not the server ID; ValidaDatosIngresados and
                        // ObtieneValorCampo read it, together with TipoDato, to identify and
                        // convert each entry.
                        txt.Attributes.Add("Id", sIdParamX);                        
                        txt.Attributes.Add("TipoDato", drTipo.TipoDato);
                        txt.Attributes.Add("Parametro", sIdParamX);
                        txt.Attributes.Add("Valor", sValorActual);
                        break;
                    case "ddl":
                        ddl = new DropDownList();
                        ddl.ID = "ddlParam_" + sIdParamX;
                        td.Controls.Add(ddl);
                        ddl.Attributes.Add("Id", sIdParamX);
                        ddl.Attributes.Add("Valor", sValorActual);
                        ddl.CssClass = "form-control";
                        // With no Tabla, CodigoCampo and DescripcionCampo hold pipe-separated
                        // literal lists (see CargarCombo); otherwise LsSel loads the options from
                        // that table, filtered by sCondicion. In both cases the item whose value
                        // is sValorActual is then selected. When none matches, FindByValue gives
                        // null, IndexOf gives -1, and the selection is cleared.
                        if (drTipo.IsTablaNull() || drTipo.Tabla.Trim() == "")
                        {
                            CargarCombo(ddl, drTipo.CodigoCampo, drTipo.DescripcionCampo);
                        }
                        else
                        {
                            LsCarga.Configurar(drTipo.Tabla, drTipo.CodigoCampo, drTipo.DescripcionCampo, sCondicion, drTipo.DescripcionCampo);
                            LsCarga.CargarDatos();
                            ddl.DataSource = LsCarga.DataSource;
                            ddl.DataTextField = LsCarga.DataTextField;
                            ddl.DataValueField = LsCarga.DataValueField;
                            ddl.DataBind();
                        }
                        //Pone valor actual
                        ddl.SelectedIndex = ddl.Items.IndexOf(ddl.Items.FindByValue(sValorActual));
                        break;
                    case "btn":
                        txt = new TextBox();
                        txt.ID = "txtParam_" + sIdParamX;
                        td.Controls.Add(txt);
                        // AutoPostBack posts as soon as the code changes, so txtParam_TextChanged
                        // can refresh the description. The Tabla, CodigoCampo, DescripcionCampo
                        // and Condicion attributes carry the lookup settings to that handler.
                        txt.AutoPostBack = true;
                        txt.Attributes.Add("Id", sIdParamX);
                        txt.Attributes.Add("Tabla", drTipo.Tabla);
                        txt.Attributes.Add("CodigoCampo", drTipo.CodigoCampo);
                        txt.Attributes.Add("DescripcionCampo", drTipo.DescripcionCampo);
                        txt.Attributes.Add("Condicion", sCondicion);
                        txt.Attributes.Add("TipoDato", drTipo.TipoDato);
                        txt.Attributes.Add("Parametro", sIdParamX);
                        txt.Attributes.Add("Valor", sValorActual);
                        txt.Text = sValorActual;
                        txt.TextChanged += new EventHandler(txtParam_TextChanged);
                        btn = new Button();
                        btn.ID = "btnParam_" + sIdParamX;
                        td.Controls.Add(btn);
                        btn.Text = "...";
                        btn.Width = (Unit) 25;
                        //Crear sgte celda para descripcion
                        td = new TableCell();
                        tr.Cells.Add(td);
                        // The description box sits in a third cell and is named txtDesc_ plus the
                        // field id, so txtParam_TextChanged can find it.
                        txtDesc = new TextBox();
                        txtDesc.ID = "txtDesc_" + sIdParamX;
                        td.Controls.Add(txtDesc);
                        txtDesc.ReadOnly = true;
                        txtDesc.Width = (Unit)250;
                        // On first display the description is looked up only when the type has a
                        // table and the field already has a non-blank value.
                        if (!drTipo.IsTablaNull() && drTipo.Tabla.Trim() != "")
                        {
                            oDesc.Configurar(drTipo.Tabla, drTipo.CodigoCampo, drTipo.DescripcionCampo, sCondicion);
                            if (sValorActual.Trim() != "") txtDesc.Text = oDesc.Valor(sValorActual);
                        }

                        break;
                }
                //Establezco el estilo del campo
                tbCampos.CssClass = "table table-striped table-condensed font-size-sm table-bordered table-hover hg-filtro-estandar dataTable no-footer";
                // The search button's onclick is attached only after the row is in tbCampos, so
                // txt.ClientID and txtDesc.ClientID reflect the controls' place in the page. Only
                // the btn case reaches that step, and at that point txt, btn and txtDesc hold the
                // controls created for this field.
                tbCampos.Rows.Add(tr);
                //Creo javascript
                if (drTipo["ControlVisual"].ToString() == "btn")
                    btn.Attributes.Add("onclick", BuscarJs.BuscarIl(drTipo.Tabla, drTipo.CodigoCampo, drTipo.DescripcionCampo, sCondicion, txt.ClientID, txtDesc.ClientID));
            }
        }

        /// <summary>
        /// Pairs pipe-separated codes and descriptions by position. It skips entries with a blank
        /// description and stops at the end of the shorter list. For example, codes "1|2|3" with
        /// descriptions "Uno||Tres" add Uno with value 1 and Tres with value 3.
        /// </summary>
        private void CargarCombo(DropDownList ddl, string CodigoLista, string DescripcionLista)
        {
            int n;
            string[] sCodigoLista = CodigoLista.Split('|');
            string[] sDescripcionLista = DescripcionLista.Split('|');
            ListItem item;
            for (n = 0; n <= sCodigoLista.GetUpperBound(0) && n < sDescripcionLista.Length; n++)
            {
                if (sDescripcionLista[n].Trim() != "")
                {
                    item = new ListItem(sDescripcionLista[n],sCodigoLista[n]);
                    ddl.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Runs on postback after a btn field's code changes. It reads the lookup settings stored
        /// on the code box and formats the typed code as a number when TipoDato is N, or as a
        /// string otherwise. It then writes the looked-up description into the matching txtDesc_
        /// box.
        /// </summary>
        private void txtParam_TextChanged(object sender, EventArgs e)
        {
            string sValor;
            string sParametro;
            TextBox txt = (TextBox)sender;
            // The name is everything after the first '_', so it matches the txtDesc_ ID.
            sParametro = txt.ID.Substring(txt.ID.IndexOf('_') + 1);

            TextBox txtDesc;
            
            BuscarDescripcion oDesc = new BuscarDescripcion(Motor);
            oDesc.Configurar(txt.Attributes["Tabla"], txt.Attributes["CodigoCampo"], txt.Attributes["DescripcionCampo"], txt.Attributes["Condicion"]);
            
            //Ajusto Operando datos tipo numero y cadena
            if (txt.Attributes["TipoDato"] == "N") sValor = Motor.Sql.Numero(txt.Text); else sValor = Motor.Sql.Cadena(txt.Text);
            //Set Valor
            txtDesc = (TextBox)tbCampos.FindControl("txtDesc_" + sParametro);
            txtDesc.Text = oDesc.Valor(sValor);
        }

        /// <summary>
        /// Loads the Formulario row for the code and throws, reporting the row count, unless
        /// exactly one row comes back. It keeps Param as sDocXML and keeps Formula and Formula2 for
        /// GenerarResultadoXML, reading null as "". The code itself becomes the header text.
        /// </summary>
        private void CargarDatos(string CodFormulario)
        {
            using (FormularioBD oFormularioBD = new FormularioBD(Motor))
            {
                oFormularioBD.Seleccionar(CodFormulario);
                FormularioDs.Formulario_THDataTable tb = (FormularioDs.Formulario_THDataTable)oFormularioBD.DataSource;
                if (tb.Rows.Count != 1) throw new ApplicationException("Error al cargar datos formulario. Cont=" + tb.Rows.Count);
                FormularioDs.Formulario_THRow dr = (FormularioDs.Formulario_THRow)tb.Rows[0];
                sDocXML = dr.Param;
                sFormula = "";
                sFormula2 = "";
                if (!dr.IsFormulaNull()) sFormula = dr.Formula;
                if (!dr.IsFormula2Null()) sFormula2 = dr.Formula2;
                lblEncabezado.Text = CodFormulario;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // base.OnInit raises Init, so the handlers wired just above, including
            // EntradaDatosUC_Init, run from here and Motor exists before Load.
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.EntradaDatosUC_Init);

        }

        private void EntradaDatosUC_Init(object sender, EventArgs e)
        {
            // The Motor built here from the session's "Certificado" entry is used by every query
            // in this control.
            Motor = new Motor((Certificado)Session["Certificado"]);
        }

        /// <summary>
        /// Infix formula texts from the form row. A value of "" means there is no formula, and
        /// GenerarResultadoXML then skips that evaluation.
        /// </summary>
        private string sFormula = "";
        private string sFormula2 = "";

        /// <summary>
        /// Validates the entries, then builds XML with one Campo element per field holding its Id
        /// and its neutral-form value. It evaluates the formulas with each field's value bound as a
        /// symbol named after its Id. A validation message, a formula syntax error or an
        /// unsupported field type throws ApplicationException. ValorFormula is set to 0 when there
        /// is no first formula, and ValorFormula2 keeps the caller's value when there is no second
        /// formula.
        /// </summary>
        public string GenerarResultadoXML(ref decimal ValorFormula, ref decimal ValorFormula2)
        {
            string sXML, sFila, sIdParam, sValor, sParamTipo;
            string sPosFormula = "", sPosFormula2 = "";
            sXML = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<Formulario>\r\n<Campos>";
            string sMensaje;

            //Leo el XML con la información de las variables de entrada
            XmlDocument Doc = new XmlDocument();
            Doc.LoadXml(sDocXML);
            XmlNode Datos, Campos;
            Datos = Doc.GetElementsByTagName("Formulario")[0];
            Campos = Datos.SelectSingleNode("Campos");

            //Chequeo las variables de acuerdo a los tipos de datos
            sMensaje = ValidaDatosIngresados();
            if (sMensaje == "")
            {
                MiniEvalPrc m_miniEval = null;
                //Genero expresion postfija
                if (sFormula != "")
                {
                    m_miniEval = new MiniEvalPrc();
                    if (m_miniEval.InfixToPostfix(sFormula, ref sPosFormula) > 0)
                        throw new ApplicationException("Error en formula. " + m_miniEval.m_sErrMsg);
                }
                //Genero expresion postfija
                if (sFormula2 != "")
                {
                    // When both formulas exist, this second evaluator replaces the first, so the
                    // symbols added below and both evaluations use it. A positive return from
                    // InfixToPostfix is treated as an error, with m_sErrMsg holding the text.
                    m_miniEval = new MiniEvalPrc();
                    if (m_miniEval.InfixToPostfix(sFormula2, ref sPosFormula2) > 0)
                        throw new ApplicationException("Error en formula2. " + m_miniEval.m_sErrMsg);
                }

                //Recorro campos
                foreach (XmlNode NodoCampo in Campos.SelectNodes("Campo"))
                {
                    sIdParam = NodoCampo.Attributes["Id"].Value;
                    sParamTipo = NodoCampo.Attributes["ParametroTipo"].Value;
                    //Obtengo valor del campo por su id
                    sValor = ObtieneValorCampo(sIdParam);
                    // SecurityElement.Escape replaces XML special characters such as quotes and
                    // ampersands, so a value like 5'6 cannot break the single-quoted attribute.
                    sFila = string.Format("<Campo Id='{0}' Valor='{1}' />", System.Security.SecurityElement.Escape(sIdParam), System.Security.SecurityElement.Escape(sValor));
                    sXML += sFila + "\r\n";
                    //Asigna el valor a la sentencia postfija
                    if (sFormula != "" || sFormula2 != "")
                    {
                        // The data type is read from ParametroTipo_TH once per field. Dates go
                        // through Fecha.ParseFecha and numbers through
                        // Convertir.NumeroNeutralALocal, because ObtieneValorCampo returns them in
                        // neutral form.
                        string sTipoDato = (string)Motor.LeerEscalar("TipoDato","ParametroTipo_TH","CodParametroTipo=" + Motor.Sql.Cadena(sParamTipo), "C");
                        switch (sTipoDato)
                        {
                            case "F":
                                m_miniEval.AgregarSimbolo(sIdParam, Fecha.ParseFecha(sValor));
                                break;
                            case "C":
                                m_miniEval.AgregarSimbolo(sIdParam, sValor);
                                break;
                            case "N":
                                m_miniEval.AgregarSimbolo(sIdParam, Convertir.NumeroNeutralALocal(sValor));
                                break;
                            default:
                                throw new ApplicationException("Tipo no soportado");
                        }
                    }
                }

                //Realiza la operacion
                ValorFormula = 0;
                // Both postfix expressions are evaluated on m_miniEval, which holds the symbols of
                // every field.
                if (sFormula != "") ValorFormula = m_miniEval.DoEvaluate(sPosFormula);
                if (sFormula2 != "") ValorFormula2 = m_miniEval.DoEvaluate(sPosFormula2);
                sXML = sXML + "</Campos>\r\n</Formulario>";
                return sXML;
            }
            else
            {
                throw new ApplicationException(sMensaje);
            }
        }

        /// <summary>
        /// Walks every control in tbCampos and returns the message for the first invalid entry, or
        /// "" when all pass. A txtParam_ box with TipoDato N must pass Validar.EsNumero, and one
        /// with F must pass Validar.EsFecha. Drop-down lists, description boxes and search buttons
        /// are not checked.
        /// </summary>
        private string ValidaDatosIngresados()
        {
            string sCtrl, sTipoCtrl, sParam;
            string sRetorno = "";
            foreach (TableRow fila in tbCampos.Rows)
            {
                foreach (TableCell celda in fila.Cells)
                {
                    foreach (Control ctrl in celda.Controls)
                    {
                        if (ctrl.ID.IndexOf('_') >= 0)
                        {
                            sTipoCtrl = ctrl.ID.Split('_')[0];
                            sCtrl = ctrl.ID.Split('_')[1];
                            sParam = "";
                            if (sTipoCtrl == "txtParam")
                            {
                                TextBox txt = (TextBox)ctrl;
                                sParam = txt.Text;
                                if (txt.Attributes["TipoDato"] == "N")
                                {
                                    if (!Validar.EsNumero(txt.Text))
                                    {
                                        sRetorno = "El valor ingresado en el campo '" + txt.Attributes["Id"] + "' no es valido";
                                        return sRetorno;
                                    }
                                    sParam = Convertir.NumeroLocalANeutral(txt.Text);
                                }
                                if (txt.Attributes["TipoDato"] == "F")
                                {
                                    if (!Validar.EsFecha(txt.Text))
                                    {
                                        sRetorno = "La fecha ingresada en el campo '" + txt.Attributes["Parametro"] + "' no es valida";
                                        return sRetorno;
                                    }
                                    sParam = Convertir.FechaLocalANeutral(txt.Text);
                                }
                            }
                            else if (sTipoCtrl == "ddlParam")
                            {
                                DropDownList ddl = (DropDownList)ctrl;
                                sParam = ddl.SelectedValue;
                            }
                        }
                    }
                }
            }
            return sRetorno;
        }

        /// <summary>
        /// Returns the value of the field whose Id attribute equals IdCampo, or "" when none
        /// matches. For a txtParam_ box this is its text, converted to neutral form for TipoDato N
        /// or F; for a ddlParam_ list it is the selected value. The btn type's code box is also a
        /// txtParam_ box, so it is read here, but its description box is not.
        /// </summary>
        public string ObtieneValorCampo(string IdCampo)
        {
            string sCtrl, sTipoCtrl, sParam;
            foreach (TableRow fila in tbCampos.Rows)
            {
                foreach (TableCell celda in fila.Cells)
                {
                    foreach (Control ctrl in celda.Controls)
                    {
                        if (ctrl.ID.IndexOf('_') >= 0)
                        {
                            sTipoCtrl = ctrl.ID.Split('_')[0];
                            sCtrl = ctrl.ID.Split('_')[1];
                            sParam = "";
                            if (sTipoCtrl == "txtParam")
                            {
                                TextBox txt = (TextBox)ctrl;
                                sParam = txt.Text;
                                if (txt.Attributes["TipoDato"] == "N")
                                {
                                    sParam = Convertir.NumeroLocalANeutral(txt.Text);
                                }
                                if (txt.Attributes["TipoDato"] == "F")
                                {
                                    sParam = Convertir.FechaLocalANeutral(txt.Text);
                                }
                                if (txt.Attributes["Id"] == IdCampo) return sParam.ToString();
                            }
                            else if (sTipoCtrl == "ddlParam")
                            {
                                DropDownList ddl = (DropDownList)ctrl;
                                sParam = ddl.SelectedValue;
                                if (ddl.Attributes["Id"] == IdCampo) return sParam.ToString();
                            }
                        }
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// tbCampos receives the generated rows, and the scans in ValidaDatosIngresados and
        /// ObtieneValorCampo read the controls from its cells.
        /// </summary>
        protected System.Web.UI.WebControls.Table tbCampos;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.Button btnAceptar;
        protected System.Web.UI.WebControls.Label lblEncabezado;

        /// <summary>
        /// sDocXML holds the form's field definitions set by CargarDatos; sResXML is where
        /// ObtieneResultadoActual reads earlier values from.
        /// </summary>
        private string sDocXML;
        private string sResXML;

    }
}
