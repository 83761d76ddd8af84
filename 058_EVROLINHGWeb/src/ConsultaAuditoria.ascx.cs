/*
 * Lets a user search the audit log by application user, date range, action code, module and
 * employee, and shows the results in a paged grid. Each armar_where_* method turns one filter into
 * a SQL condition fragment and stores it in its own aux field. set_where puts " and " in front of
 * each non-empty fragment, and the click handler joins the fragments into consulta_where for the
 * audit query. The date builder and the text-changed handlers set the shared error flag, and the
 * click handler checks that flag before it queries. The result table is kept in Session under
 * "dtt", so the paging handler can rebind the grid without querying again.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;


namespace EVROLIN.HG.Web
{
    /// <summary>
    ///		Consulta de Auditoria.
    /// </summary>
    public class ConsultaAuditoria : System.Web.UI.UserControl
    {
        //declaracion de variables
        BD.ConsultaAuditoria class_consulauditoria = new BD.ConsultaAuditoria();
        /// <summary>
        /// Holds the joined filter fragments that btn_consulta_Click passes to consulta_auditoria.
        /// </summary>
        private string consulta_where;
        /// <summary>
        /// Holds the audit result table between the query and the grid binding.
        /// </summary>
        DataTable dtt = new DataTable();
        /// <summary>
        /// Holds the user list that fills drp_usuarios on the first request.
        /// </summary>
        DataTable dtt1 = new DataTable();
        /// <summary>
        /// aux holds the user fragment, aux1 the date fragment, aux2 the action fragment, aux3 the
        /// module fragment and aux4 the employee fragment. A builder that leaves its field
        /// unassigned returns null, because the control instance, and so these fields, are new on
        /// each request.
        /// </summary>
        private string aux;
        private string aux1;
        private string aux2;
        private string aux3;
        private string aux4;
        /// <summary>
        /// Set to true by a failed date check or by an invalid code typed into a text box. A true
        /// value stops btn_consulta_Click from running the query.
        /// </summary>
        bool error = false;
        /// <summary>
        /// Receives the action description found by tbx_accion_TextChanged.
        /// </summary>
        string sConcepto = "";
        /// <summary>
        /// Motor de la aplicacion. Conexion y funciones primordiales para el funcionamiento del Codebehind. 
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Looks up employee names for txt_CodEmpleado_TextChanged. It is created in Page_Load once
        /// Motor exists.
        /// </summary>
        private BuscarDescripcionEmpleado ClassBuscaEmpleado;
        #region declaracion de elementos formulario
        protected System.Web.UI.WebControls.TextBox tbx_fini;
        protected System.Web.UI.WebControls.TextBox tbx_ffin;
        protected System.Web.UI.WebControls.DropDownList drp_modulos;
        protected System.Web.UI.WebControls.Button btn_consulta;
        protected System.Web.UI.WebControls.DataGrid DataGrid1;
        protected System.Web.UI.WebControls.DropDownList drp_usuarios;
        protected System.Web.UI.WebControls.Button btn_CodEmpleado;
        protected System.Web.UI.WebControls.TextBox txt_CodEmpleado;
        protected System.Web.UI.WebControls.TextBox txt_Empleado;
        protected System.Web.UI.WebControls.Button btn_accionesaud;
        protected System.Web.UI.WebControls.TextBox tbx_descipcion;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.TextBox tbx_accion;
        protected System.Web.UI.WebControls.DropDownList cbx_accion;
        #endregion

        #region eventos preload y load de la página
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Postbacks must carry a valid anti-forgery token before any handler runs.
            if (IsPostBack == true)
                AntiForgery.Validate();

            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btn_accionesaud.Attributes.Add("onclick", BuscarJs.BuscarAccionAuditoriaConPostBackIl("", this.tbx_accion.ClientID, this.tbx_accion.ClientID));
            btn_CodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", this.txt_CodEmpleado.ClientID, this.txt_Empleado.ClientID));


            // Motor and the employee lookup are rebuilt on every request in Load, which runs
            // before the change and click handlers that use them.
            this.Motor = new Motor((Certificado)(this.Page.Session["Certificado"]));
            ClassBuscaEmpleado = new BuscarDescripcionEmpleado(this.Motor);
            // The user list is loaded only on the first request. On postbacks the dropdown items
            // come back from view state, and the user's selection is kept.
            if (!IsPostBack)
            {

                dtt1 = class_consulauditoria.consulta_accionauditoria(Motor, class_consulauditoria.get_sqlusuarios());
                drp_usuarios = fill_combos(dtt1, drp_usuarios);
            }
        }

        #endregion

        #region Web Form Designer generated code
        /// <summary>
        /// Método necesario para admitir el Diseñador de Windows Forms. No se puede modificar
        /// el contenido del método con el editor de código.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: esta llamada es requerida por el Diseñador de ASP.NET Web Forms.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        ///  el contenido del método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txt_CodEmpleado.TextChanged += new System.EventHandler(this.txt_CodEmpleado_TextChanged);
            this.tbx_accion.TextChanged += new System.EventHandler(this.tbx_accion_TextChanged);
            this.btn_consulta.Click += new System.EventHandler(this.btn_consulta_Click);
            this.DataGrid1.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.DataGrid1_PageIndexChanged);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        #region funciones que arman los where para las consultas
        /// <summary>
        /// Armar where para empleado
        /// </summary>
        /// <returns></returns>
        public string armar_where_empleado()
        {
            // Example: the code "12" gives " aud.codempleado=12". Writing the number with the
            // invariant culture keeps a "." as the decimal separator whatever the server culture
            // is. A non-numeric code here makes decimal.Parse throw, and the click handler's catch
            // shows the error.
            if (txt_CodEmpleado.Text != "")
            {
                aux4 = " aud.codempleado=" + decimal.Parse(txt_CodEmpleado.Text).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                aux4 = "";
            }


            return aux4;
        }
        /// <summary>
        /// funcion que arma el where para el campo usuario
        /// </summary>
        /// <returns></returns>
        public string armar_where_usuario()
        {
            try
            {
                if (drp_usuarios.SelectedItem.Text != "Todos")
                {
                    aux = " USUARIOAPLICACION= " + Motor.Sql.Cadena(drp_usuarios.SelectedItem.Value);
                }
                else
                {
                    aux = "";

                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "ConsultaAuditoria");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "ConsultaAuditoria");
            }
            return aux;
        }

        /// <summary>
        /// funcion que arma el where para el campo fecha
        /// </summary>
        /// <returns></returns>
        public string armar_where_fecha()
        {
            // There are four cases. If both dates are blank, there is no condition and no error.
            // If both dates have ten characters, both are checked and must be in order, giving a
            // BETWEEN condition. If only the start date has ten characters, it gives a ">="
            // condition and the end box is ignored. Anything else is an error. In every error
            // branch aux1 is not assigned, so the method returns whatever aux1 already held.
            try
            {
                bool chk = false;
                if (string.Compare(this.tbx_fini.Text, "") == 0 & string.Compare(this.tbx_ffin.Text, "") == 0)
                {
                    aux1 = "";
                    error = false;
                }
                else if (this.tbx_fini.Text.Length == 10 & this.tbx_ffin.Text.Length == 10)
                {
                    // Validar.EsFecha is checked before Convert.ToDateTime, so the conversion
                    // below only sees text that passed the validator.
                    chk = Validar.EsFecha(tbx_fini.Text);
                    if (chk == false)
                    {
                        this.lblMensajes.Text = " La fecha inicial no tiene el formato correcto";
                        error = true;
                    }
                    else
                    {
                        chk = Validar.EsFecha(tbx_ffin.Text);
                        if (chk == false)
                        {
                            this.lblMensajes.Text = " La fecha final no tiene el formato correcto";
                            error = true;
                        }
                        else
                        {
                            DateTime dt1 = Convert.ToDateTime(tbx_fini.Text);
                            DateTime dt2 = Convert.ToDateTime(tbx_ffin.Text);
                            // Equal start and end dates are accepted.
                            if (dt1 <= dt2)
                            {
                                // +1 is appended to the end date expression, so the
                                // BETWEEN reaches past the entered end date.
                                aux1 = " (aud.FECHA between " + Motor.Sql.Fecha(tbx_fini.Text) + " and " + Motor.Sql.Fecha(tbx_ffin.Text) + "+1)";
                                error = false;
                            }
                            else
                            {
                                this.lblMensajes.Text = " La fecha Inicial debe ser menor a la fecha final";
                                error = true;
                            }
                        }
                    }
                }
                else
                {
                    if (this.tbx_fini.Text.Length == 10)
                    {
                        chk = Validar.EsFecha(tbx_fini.Text);
                        if (chk == false)
                        {
                            this.lblMensajes.Text = " La fecha inicial no tiene el formato correcto";
                            error = true;
                        }
                        else
                        {
                            DateTime dt1 = Convert.ToDateTime(tbx_fini.Text);
                            aux1 = " aud.FECHA >= " + Motor.Sql.Fecha(tbx_fini.Text);
                            error = false;
                        }
                    }
                    else
                    {
                        // This is reached when the start date is not ten characters long,
                        // including the case where only the end date was entered.
                        this.lblMensajes.Text = " Es necesario completar las fechas";
                        error = true;
                    }
                }

            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "ConsultaAuditoria");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "ConsultaAuditoria");
            }

            return aux1;
        }
        /// <summary>
        /// funcion que arma el where para el parametro acción
        /// </summary>
        /// <returns></returns>
        public string armar_where_acciondrp()
        {
            try
            {
                // An empty SelectedValue means no action was chosen, so no action condition is
                // added.
                if (cbx_accion.SelectedValue != "")
                {
                    aux2 = "  aud.ACCION= " + Motor.Sql.Cadena(cbx_accion.SelectedValue.ToString());
                }
                else
                {
                    aux2 = "";
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "ConsultaAuditoria");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "ConsultaAuditoria");
            }
            return aux2;

        }
        /// <summary>
        /// funcion que arma where para el parámetro modulo
        /// </summary>
        /// <returns></returns>
        public string armar_where_modulo()
        {
            if (drp_modulos.SelectedItem.Text != "Todos")
            {
                aux3 = " aud.objeto = " + Motor.Sql.Cadena(drp_modulos.SelectedItem.Value.ToString());
            }
            else
            {
                aux3 = "";
            }

            return aux3;
        }
        /// <summary>
        /// funcion que arma el where para la consulta
        /// </summary>
        /// <param name="consulta"></param>
        /// <returns></returns>
        public string set_where(string consulta)
        {
            // Example: " aud.FECHA >= x" becomes " and  aud.FECHA >= x", while "" stays "". Every
            // non-empty fragment therefore starts with "and", so the fragments can be joined one
            // after another.
            if (consulta == "" || consulta.Length == 0 || consulta == null)
            {
                consulta = "";
            }
            else
            {
                consulta = " and " + consulta;
            }
            return consulta;
        }
        #endregion'
        #region funcion que llena los combos
        /// <summary>
        /// función que llena los drp recibe como parametro datatable
        /// </summary>
        /// <param name="dtt"></param>
        /// <param name="drp"></param>
        /// <returns></returns>
        public DropDownList fill_combos(DataTable dtt, DropDownList drp)
        {

            try
            {
                if (((drp.Items).Count) >= 1)
                {
                    int contador_item = drp.Items.Count;
                    while (contador_item > 0)
                    {
                        drp.Items.RemoveAt(contador_item - 1);
                        contador_item = contador_item - 1;
                    }
                    drp.Items.Add("Todos");
                }
                else if (drp.Items.Count == 0)
                {
                    drp.Items.Add("Todos");
                }
                int cant_reg = dtt.Rows.Count;
                for (int cont1 = 0; cont1 < cant_reg; cont1++)
                {
                    drp.Items.Add(dtt.Rows[cont1][1].ToString().ToUpper());
                    drp.Items[cont1 + 1].Value = dtt.Rows[cont1][0].ToString();
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "ConsultaAuditoria");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "ConsultaAuditoria");
            }
            return drp;
        }
        #endregion
        #region eventos de botones buscar y limpiar
        /// <summary>
        /// Botón búsqueda formulario
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_consulta_Click(object sender, EventArgs e)
        {
            try
            {
                // The grid is reset to page 0 and emptied before the query. This keeps an earlier
                // result from staying visible when the new search fails or finds nothing.
                this.DataGrid1.CurrentPageIndex = 0;
                this.DataGrid1.DataSource = null;
                this.DataGrid1.DataBind();

                if (string.Compare(this.txt_CodEmpleado.Text, "") == 0 & string.Compare(this.drp_usuarios.SelectedItem.Text, "Todos") == 0 & string.Compare(this.tbx_fini.Text, "") == 0 & string.Compare(this.tbx_ffin.Text, "") == 0 & string.Compare(this.cbx_accion.SelectedValue, "") == 0 & string.Compare(this.drp_modulos.SelectedItem.Text, "Todos") == 0)
                {
                    this.lblMensajes.Text = "Debe establecer por lo menos un parametro de busqueda";

                }
                else
                {
                    aux = armar_where_usuario();
                    // A builder can return null, for example when it stopped in an error branch.
                    // The null check keeps set_where from being called with null.
                    if (aux != null)
                    {
                        aux = set_where(aux);
                    }
                    aux1 = armar_where_fecha();
                    if (aux1 != null)
                    {
                        aux1 = set_where(aux1);
                    }
                    aux2 = armar_where_acciondrp();
                    if (aux2 != null)
                    {
                        aux2 = set_where(aux2);
                    }
                    aux3 = armar_where_modulo();
                    if (aux3 != null)
                    {
                        aux3 = set_where(aux3);
                    }
                    aux4 = armar_where_empleado();
                    if (aux4 != null)
                    {
                        aux4 = set_where(aux4);
                    }
                    // Blank fragments only add spaces, so the string holds only the " and ..."
                    // clauses of the filters that are set.
                    consulta_where = aux + " " + aux1 + "  " + aux2 + "  " + aux3+"  "+aux4;


                    // error is the value left by the last writer in this request. That can be a
                    // text-changed handler, which runs before this click, or the date builder
                    // called above.
                    if (error == false)
                    {
                        dtt = new DataTable();
                        // The table goes into Session before the grid is bound, so that
                        // DataGrid1_PageIndexChanged can bind later pages from the same rows. An
                        // empty result clears the session entry, which keeps stale rows from being
                        // paged.
                        dtt = class_consulauditoria.consulta_auditoria(Motor, consulta_where);
                        if (dtt != null && dtt.Rows.Count >= 1)
                        {
                            this.Session["dtt"] = dtt;
                            this.CargarDataGrid();
                        }
                        else
                        {
                            this.Session["dtt"] = null;
                            lblMensajes.Text = "No se han encontrado resultados";
                        }
                    }
                    else
                    {
                        // The message already written by the failing builder or handler is left in
                        // place.
                        this.lblMensajes.Text = this.lblMensajes.Text ?? "";
                    }
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "ConsultaAuditoria");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "ConsultaAuditoria");
            }

        }


        #endregion

        #region cargar datagraid
        /// <summary>
        /// Evento cambiar Pagina del DG
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void DataGrid1_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // Binds the requested page from the table stored in Session. If a new search cleared
            // that entry, CargarDataGrid does nothing.
            if (this.Page.IsPostBack)
            {
                this.DataGrid1.CurrentPageIndex = 0;
                this.DataGrid1.CurrentPageIndex = e.NewPageIndex;
                this.CargarDataGrid();
            }
        }
        /// <summary>
        /// funcion que carga la grilla con los datos de la consulta
        /// </summary>
        public void CargarDataGrid()
        {
            try
            {
                // The grid binds to the table's DefaultView, and the label shows the total row
                // count, not the number of rows on the current page.
                if (this.Session["dtt"] != null)
                {
                    dtt = (DataTable)Session["dtt"];
                    lblMensajes.Text = "Se han encontrado " + dtt.Rows.Count.ToString() + " registros.";
                    this.DataGrid1.DataSource = dtt.DefaultView;
                    this.DataGrid1.DataBind();
                    dtt.Dispose();
                    dtt = null;
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "ConsultaAuditoria");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "ConsultaAuditoria");
            }

        }
        #endregion
        #region eventos de las cajas de textos de los parametros de consulta
        /// <summary>
        /// evento ocurre una vez que se ingresa el texto en la caja de texto
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbx_accion_TextChanged(object sender, EventArgs e)
        {
            // An empty action code clears its description and the error flag.
            if (string.Compare(tbx_accion.Text, "") == 0)
            {
                this.tbx_accion.Text = "";
                this.tbx_descipcion.Text = "";
                error = false;
            }
            else
            {
                // The box is shown in upper case, but the lookup uses the text as it was typed.
                string numero_ingresado = this.tbx_accion.Text;
                this.tbx_accion.Text = numero_ingresado.ToUpper();
                if (Validar.EsNumero(numero_ingresado))
                {
                    using (BuscarDescripcionAuditoria ClassDescrpcion = new BuscarDescripcionAuditoria(Motor))
                    {

                        if (tbx_accion.Text != "")
                        {
                            // When no description is found, both boxes are cleared and a message
                            // is shown. The error flag is not changed in that case.
                            this.sConcepto = ClassDescrpcion.AccionAuditoria(numero_ingresado);
                            if (this.sConcepto != "")
                            {
                                this.tbx_descipcion.Text = this.sConcepto;
                                this.lblMensajes.Text = "";
                                error = false;

                            }
                            else
                            {
                                this.lblMensajes.Text = "No se encontro descripcion para el codigo";

                                this.tbx_accion.Text = "";
                                this.tbx_descipcion.Text = "";
                            }
                        }

                    }
                }
                else
                {
                    // A non-numeric action code sets the error flag, which blocks the next query
                    // that runs in the same request.
                    this.lblMensajes.Text = "No es un codigo valido";
                    error = true;
                }
            }
        }
        /// <summary>
        /// When the employee code is numeric, the employee name is filled in. When it is not
        /// numeric, both boxes are cleared and the error flag is set. When it is empty, both boxes
        /// and the message are cleared and the flag is reset.
        /// </summary>
        private void txt_CodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {

                if (string.Compare(this.txt_CodEmpleado.Text, "") != 0)
                {
                    if (Validar.EsNumero(this.txt_CodEmpleado.Text))
                    {
                        this.txt_Empleado.Text = ClassBuscaEmpleado.Empleado(decimal.Parse(this.txt_CodEmpleado.Text));
                        this.lblMensajes.Text = "";
                        error = false;
                    }
                    else
                    {
                        this.lblMensajes.Text = "No es un código valido de empleado";
                        this.txt_CodEmpleado.Text = "";
                        this.txt_Empleado.Text = "";
                        error = true;

                    }
                }
                else
                {
                    this.lblMensajes.Text = "";
                    this.txt_CodEmpleado.Text = "";
                    this.txt_Empleado.Text = "";
                    error = false;
                }
            }
            catch (ApplicationException ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "ConsultaAuditoria");
            }
            catch (Exception ex)
            {
                this.lblMensajes.Text = UtilHGPrc.EventoCatch(this.Motor, ex, "HG", "ConsultaAuditoria");
            }
        }

        #endregion

    }
}
