/*
 * Lets the logged-in user, fixed as evaluator, filter the employee evaluations of the evaluations
 * they take part in by evaluation, employee and motive, and act on each row. Page_Load rebuilds
 * the Motor from the session certificate on each request. On first load it fills the motive list,
 * sets the evaluator from the session user, lists the eligible evaluations and builds the employee
 * lookup script from those values, in that order. Search, paging and deletion reload the grid
 * through CargarDataGrid from the current controls. ItemDataBound enables the delete and convert
 * links from status cells and a commitment count, and the Cancel command checks commitment counts
 * and scores before opening the conversion screen.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EvbeLio.CL.Proceso;
using EvbeLio.ED.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Web;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.EL
{
    /// <summary>
    ///		Summary description for EvaluacionPorCompromiso.
    /// </summary>
    public class EvaluacionPorCompromisosFltUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Per-request context built from the session certificate and passed to every data object
        /// in this control.
        /// </summary>
        private Motor Motor;
        private BuscarDescripcionEmpleado bsBuscarDescripcionEmpleado;
        private BuscarDescripcionEvaluacion bsBuscarDescripcionEvaluacion;
        protected System.Web.UI.WebControls.DropDownList ddlCodEvaluacion;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleadoEvaluador;
        protected System.Web.UI.WebControls.Button btnCodEmpleadoEvaluador;
        protected System.Web.UI.WebControls.TextBox txtEmpleadoEvaluador;
        protected System.Web.UI.WebControls.TextBox txtCodEmpleado;
        protected System.Web.UI.WebControls.Button btnCodEmpleado;
        protected System.Web.UI.WebControls.TextBox txtEmpleado;
        protected System.Web.UI.WebControls.DropDownList ddlCodEvaluacionMotivo;
        protected System.Web.UI.WebControls.Button btnBuscar;
        protected System.Web.UI.WebControls.LinkButton lkbNuevo;
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.DataGrid dgEvaluacionEmpleado2Flt;
        #region
        protected void Page_Load(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            bsBuscarDescripcionEmpleado = new BuscarDescripcionEmpleado(Motor);
            bsBuscarDescripcionEvaluacion = new BuscarDescripcionEvaluacion(Motor);
            this.Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            this.Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
            this.Page.RegisterStartupScript("ConfimarMensaje", Scripts.ConfirmarMensaje());

            // Set on every load so that the evaluator can neither be typed nor searched.
            // CargarEvaluador fills it from the session user.
            txtEmpleadoEvaluador.ReadOnly = true;
            txtCodEmpleadoEvaluador.ReadOnly = true;
            btnCodEmpleadoEvaluador.Visible = false;

            // The lists and text boxes are filled only on first load, and view state keeps them on
            // postbacks.
            if (!this.Page.IsPostBack)
            {
                //Cargar ddlCodigoMotivo
                EvaluacionMotivoLsSel bsMotivo = new EvaluacionMotivoLsSel(Motor, true);
                bsMotivo.CargarDatos();
                ddlCodEvaluacionMotivo.DataSource = bsMotivo.DataSource;
                ddlCodEvaluacionMotivo.DataTextField = bsMotivo.DataTextField;
                ddlCodEvaluacionMotivo.DataValueField = bsMotivo.DataValueField;
                ddlCodEvaluacionMotivo.DataBind();

                //Condigurar ddlEvaluacion                
                CargarEvaluador();
                CargarEvalacuaciones();
                fltBotonEmpleado();
            }
        }

        protected void btnBuscar_Click(object sender, System.EventArgs e)
        {
            // The grid returns to the first page before reloading, so a narrower filter never
            // points past the last page.
            dgEvaluacionEmpleado2Flt.CurrentPageIndex = 0;
            CargarDataGrid();
        }

        private void fltBotonEmpleado()
        {
            // The lookup condition captures the selected evaluation and the evaluator code when
            // this runs, so it must be rebuilt whenever either changes. Example: evaluation 15 and
            // evaluator 1234 give "CODEVALUACION = 15 AND CodEmpleadoJefeInmediato = 1234".
            // WebControl attributes are kept in view state, so the script stays on postbacks until
            // it is rebuilt.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEvaluacionEmpleadosModeloconPostBackJefeInmediato("CODEVALUACION = " + ddlCodEvaluacion.SelectedValue + " AND CodEmpleadoJefeInmediato = " + txtCodEmpleadoEvaluador.Text, txtCodEmpleado.ClientID, txtEmpleado.ClientID));
        }


        /// <summary>
        /// Checks the typed employee code and fills in the name. A blank code clears the name and
        /// returns true. Text that is not an integer under the invariant culture, such as "12.5",
        /// sets the message and returns false. A parsed code is sent back as invariant text, so
        /// "0042" is looked up as "42". An empty lookup result or any exception also returns false.
        /// </summary>
        private bool validadEmpleado()
        {
            string sEmpleado;
            bool r = true;

            decimal lnCodEmpleado;

            if (txtCodEmpleado.Text == "")
                txtEmpleado.Text = "";
            else if (!decimal.TryParse(txtCodEmpleado.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out lnCodEmpleado))
            {
                lblMensajes.Text = "Código Empleado no Válido";
                r = false;
            }
            else
            {
                try
                {
                    using (EvbeLio.EL.BD.EvaluacionEmpleadosBD bdEvaluacion = new EvbeLio.EL.BD.EvaluacionEmpleadosBD(Motor))
                    {
                        sEmpleado = bdEvaluacion.ValidaEmpleado(lnCodEmpleado.ToString(CultureInfo.InvariantCulture));
                        if (sEmpleado == "")
                        {
                            lblMensajes.Text = "Código Empleado no Válido";
                            r = false;
                        }

                        else
                        {
                            txtEmpleado.Text = sEmpleado;
                            r = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The invalid-number error text is matched exactly, including the trailing
                    // newline, and mapped to the same invalid-code message. Every other error
                    // shows a generic data message.
                    if (ex.Message == "ORA-01722: número no válido\n")
                        lblMensajes.Text = "Código Empleado no Válido";
                    else
                        lblMensajes.Text = "Error en Datos";
                    r = false;
                }
            }

            return r;
        }


        /// <summary>
        /// Lists active evaluations of class 1 whose ESVERSIONANTERIOR is 'N' and where the user is
        /// the immediate boss or the evaluator on at least one employee row. A user value that is
        /// not numeric is replaced by "0" before it goes into the condition text.
        /// </summary>
        private void CargarEvalacuaciones()
        {
            string lsUsuario = Convert.ToString(Motor.Certificado.Usuario) ?? "";
            if (!Validar.EsNumero(lsUsuario))
                lsUsuario = "0";

            LsSel bsTipoEvaluacion = new LsSel(Motor, "Evaluacion_TED EV", "CodEvaluacion", "Evaluacion", false);
            bsTipoEvaluacion.Condicion = " EV.Estado = 'A' And (Exists (Select 'X' From EvaluacionEmpleado2_TED EE Where EE.CodEvaluacion = EV.CodEvaluacion And EE.CodEmpleadoJefeInmediato = " + lsUsuario + ") OR Exists (Select 'X' From EvaluacionEmpleado2_TED EE Where EE.CodEvaluacion = EV.CodEvaluacion And EE.CODEMPLEADOEVALUADOR = " + lsUsuario + ") ) And EV.CodEvaluacionClase=1 AND EV.ESVERSIONANTERIOR = 'N'";
            bsTipoEvaluacion.ColsOrden = "1";
            bsTipoEvaluacion.CargarDatos();
            
            // The list is bound through the column names "Descripcion" and "Codigo" set here, not
            // through field properties taken from the LsSel object.
            ddlCodEvaluacion.DataTextField = "Descripcion";
            ddlCodEvaluacion.DataValueField = "Codigo";
            ddlCodEvaluacion.DataSource = bsTipoEvaluacion.DataSource;
            ddlCodEvaluacion.DataBind();
        }

        private void CargarDataGrid()
        {
            try
            {
                using (EvaluacionEmpleado2BD bdEvaluacion = new EvaluacionEmpleado2BD(Motor))
                {
                    decimal lnEvaluacion;
                    if (ddlCodEvaluacion.SelectedValue != "" & Validar.EsNumero(ddlCodEvaluacion.SelectedValue))
                    {
                        lnEvaluacion = decimal.Parse(ddlCodEvaluacion.SelectedValue);
                    }
                    else
                    {
                        lnEvaluacion = 0;
                    }

                    decimal lEmpleado;
                    if (txtCodEmpleado.Text != "" & Validar.EsNumero(txtCodEmpleado.Text))
                    {
                        lEmpleado = decimal.Parse(txtCodEmpleado.Text);
                    }
                    else
                    {
                        lEmpleado = 0;
                    }

                    decimal lEvaluador;
                    if (txtCodEmpleadoEvaluador.Text != "" & Validar.EsNumero(txtCodEmpleadoEvaluador.Text))
                    {
                        lEvaluador = decimal.Parse(txtCodEmpleadoEvaluador.Text);
                    }
                    else
                    {
                        lEvaluador = 0;
                    }

                    decimal lCodEvaluacionMotivo;
                    if (ddlCodEvaluacionMotivo.Items.Count >= 1 & ddlCodEvaluacionMotivo.SelectedItem.Text != "(todo)")
                    {
                        lCodEvaluacionMotivo = decimal.Parse(ddlCodEvaluacionMotivo.SelectedValue);
                    }
                    else
                    {
                        lCodEvaluacionMotivo = 0;
                    }

                    bdEvaluacion.SeleccionarEvaluacionAdmin(lnEvaluacion, lEvaluador, lEmpleado, lCodEvaluacionMotivo);
                    dgEvaluacionEmpleado2Flt.DataSource = bdEvaluacion.DataSourceFiltro.DefaultView;
                    dgEvaluacionEmpleado2Flt.DataBind();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.ToString());
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch((EVROLIN.HG.BD.Motor)Motor, ex, "ED", "FiltroAdministrativo");
            }
        }
        /// <summary>
        /// Returns the session "Usuario" value cast to string, or an empty string when no such
        /// value is set.
        /// </summary>
        private string sCodEmpledoResponsable
        {
            get
            {
                object result;
                result = Session["Usuario"];
                return (result == null ? String.Empty : (string)result);
            }
        }

        /// <summary>
        /// Este metodo carga el empleado logueado al txtCodEmpleadoEvaluador
        /// </summary>
        private void CargarEvaluador()
        {
            // The session user becomes both the evaluator code and, through
            // BuscarDescripcionEmpleado after a decimal conversion, the evaluator name shown
            // beside it.
            string lConsecutivo = sCodEmpledoResponsable; //Evaluador

            txtCodEmpleadoEvaluador.Text = lConsecutivo;

            string lbEmpleado;
            BuscarDescripcionEmpleado valorEmpleado = new BuscarDescripcionEmpleado(Motor); //Evaluador
            lbEmpleado = valorEmpleado.Empleado(Convert.ToDecimal(lConsecutivo));
            txtEmpleadoEvaluador.Text = lbEmpleado;
        }

        //al hacer nuevo
        protected void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            // The insert mode must be stored in session before Redirect ends the response, because
            // the control loaded by Default.aspx reads it from there.
            Session["Navegar"] = new Navegar(enumModoNavegar.INSERTAR);
            Response.Redirect("Default.aspx?IdControl=EvaluacionPorEmpleadoUC&Modo=I");
        }

        protected void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            // Only the side effects matter here, namely the name box and the message that
            // validadEmpleado sets.
            validadEmpleado();
        }

        //al hacer la edición
        protected void dgEvaluacionEmpleado2Flt_CancelCommand(object source, DataGridCommandEventArgs e)
        {
            // Cells 3, 4 and 5 are the evaluation, employee and sequence. For evaluations dated in
            // or after the year tested below, the count of kind-1 commitments must lie within the
            // configured minimum and maximum, the count of kind-2 commitments must equal its
            // configured number, and the kind-1 scores must sum to 100. Example: with minimum 3,
            // maximum 5 and number 2, a count of 6 is rejected, while counts 4 and 2 with a sum of
            // 90 are also rejected. A sum of 100 opens the conversion screen. Older evaluations
            // skip every check.
            string lsCodigo1 = e.Item.Cells[3].Text;
            string lsCodigo2 = e.Item.Cells[4].Text;
            string lsCodigo3 = e.Item.Cells[5].Text;
            
            using (EvbeLio.ED.BD.EvaluacionEmpleado2BD Obj2 = new EvbeLio.ED.BD.EvaluacionEmpleado2BD(Motor))
            {
                // The stored evaluation date is converted with Convert.ToDateTime, and only its
                // year decides whether the checks apply.
                DateTime FEVALUACION = Convert.ToDateTime(Obj2.ObtenerFechaEvaluacion(decimal.Parse(lsCodigo1)));
                decimal year = (decimal)(FEVALUACION.Year);
                if (year >= 2017)
                {
                    // A missing configuration entry falls back to "0", which makes that bound 0.
                    decimal minlaborales = decimal.Parse(Motor.LeerConfiguracion(6083, "0"));
                    decimal maxlaborales = decimal.Parse(Motor.LeerConfiguracion(6084, "0"));
                    decimal numComportamentales = decimal.Parse(Motor.LeerConfiguracion(6085, "0"));
                    decimal numerocompremisolab = Obj2.NumeroComprimisos(decimal.Parse(lsCodigo1), decimal.Parse(lsCodigo2), (decimal)1, decimal.Parse(lsCodigo3));
                    decimal numerocompromisosComp = Obj2.NumeroComprimisos(decimal.Parse(lsCodigo1), decimal.Parse(lsCodigo2), (decimal)2, decimal.Parse(lsCodigo3));
                    if (numerocompremisolab < minlaborales || numerocompremisolab > maxlaborales)
                    {
                        lblMensajes.Text = "Los compromisos laborales de la evaluación deben ser mínimo " + minlaborales.ToString() + " y máximo " + maxlaborales.ToString();
                        return;
                    }
                    if (numerocompromisosComp != numComportamentales)
                    {
                        lblMensajes.Text = "Los compromisos comportamentales de la evaluación deben ser " + numComportamentales.ToString();
                        return;
                    }
                    if (numerocompromisosComp == numComportamentales)
                    {
                        decimal SumaPuntajes;
                        using (EvbeLio.ED.BD.EvalEmpleadoCompromisoBD Obj3 = new EvbeLio.ED.BD.EvalEmpleadoCompromisoBD(Motor))
                        {
                            SumaPuntajes = Obj3.SumaPuntajeCompromisos(decimal.Parse(lsCodigo1), decimal.Parse(lsCodigo2), decimal.Parse(lsCodigo3), 1);
                        }
                        if (SumaPuntajes != 100)
                        {
                            lblMensajes.Text = "La sumatoria de los puntajes de los compromisos laborales debe ser igual a 100";
                            return;
                        }
                        else
                        {
                            // Both redirect branches store the modify mode and the current path
                            // before Response.Redirect, which ends the response, so nothing after
                            // it runs.
                            Session["Navegar"] = new Navegar(enumModoNavegar.MODIFICAR, Request.Url.PathAndQuery);
                            Response.Redirect("Default.aspx?IdControl=ConvertirEvaluacionUC&Modo=U&CodEvaluacion=" + lsCodigo1 + "&CodEmpleado=" + lsCodigo2 + "&Secuencia=" + lsCodigo3);
                        }
                    }
                }
                else
                {
                    Session["Navegar"] = new Navegar(enumModoNavegar.MODIFICAR, Request.Url.PathAndQuery);
                    Response.Redirect("Default.aspx?IdControl=ConvertirEvaluacionUC&Modo=U&CodEvaluacion=" + lsCodigo1 + "&CodEmpleado=" + lsCodigo2 + "&Secuencia=" + lsCodigo3);
                }
            }
        }

        /*parte de filtro filtro Administrativo*/
        protected void dgEvaluacionEmpleado2Flt_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // The delete link is enabled only when cell 12 is "A", cell 13 is "V" and cell 11
            // parses to 0. The convert link needs cell 11 equal to 0, at least one commitment, one
            // of the five listed type names in cell 10 after trimming, cell 12 equal to "A" and
            // cell 13 equal to "V" or "P". Example: an "Anual" row with "A", "P", 0 and three
            // commitments enables convert but not delete.
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                LinkButton cmdEliminar;

                cmdEliminar = (LinkButton)e.Item.Cells[2].FindControl("cmdEliminar");
                cmdEliminar.Enabled = false;
                if ((e.Item.Cells[12].Text == "A" && e.Item.Cells[13].Text == "V" && decimal.Parse(e.Item.Cells[11].Text) == 0))
                {
                    cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarEliminarIl());
                    cmdEliminar.Enabled = true;
                }
            }

            //convertir en com parciales inidividual, siempre y cuando ya hayan comp
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                LinkButton cmdEliminar;
                int numeroCompromisos = 0;

                using (EvalEmpleadoCompromisoBD Obj2 = new EvalEmpleadoCompromisoBD(Motor))
                {
                    // One count query runs per bound data row, keyed by cells 3, 4 and 5, and the
                    // using block disposes the data object right away.
                    numeroCompromisos = Obj2.GetNumerodeCompromisos(decimal.Parse(e.Item.Cells[3].Text), decimal.Parse(e.Item.Cells[4].Text), decimal.Parse(e.Item.Cells[5].Text));

                }


                // FindControl resolves the link within the row's naming container, so the cell it
                // is called on does not limit the search.
                cmdEliminar = (LinkButton)e.Item.Cells[3].FindControl("cmdConvertir");
                cmdEliminar.Enabled = false;
                if (decimal.Parse(e.Item.Cells[11].Text) == 0 && numeroCompromisos != 0)
                {
                    if (((e.Item.Cells[10].Text.Trim() == "Anual" || e.Item.Cells[10].Text.Trim() == "Semestral") || (e.Item.Cells[10].Text.Trim() == "Periodo de Prueba" || e.Item.Cells[10].Text.Trim() == "Extraordinaria" || e.Item.Cells[10].Text.Trim() == "Periodo inferior a un año")) && (e.Item.Cells[12].Text == "A" && (e.Item.Cells[13].Text == "V" || e.Item.Cells[13].Text == "P")))
                    {
                        cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("Desea Convertir en Parcial la Evaluación seleccionada?"));
                        cmdEliminar.Enabled = true;
                    }
                }
            }
        }

        protected void dgEvaluacionEmpleado2Flt_EditCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                string lCodEvaluacion, lCodEmpleado, lSecuencia, lTipo;

                lCodEvaluacion = e.Item.Cells[3].Text;
                lCodEmpleado = e.Item.Cells[4].Text;
                lSecuencia = e.Item.Cells[5].Text;
                lTipo = e.Item.Cells[10].Text;

                // The permission check runs before the navigation state and redirect, so any
                // exception it raises goes to the catch blocks and no navigation happens. The type
                // text from cell 10 is carried in the query string.
                Motor.Seguridad.PermisoEmpleado(decimal.Parse(lCodEmpleado));
                Session["Navegar"] = new Navegar(enumModoNavegar.MODIFICAR, Request.Url.PathAndQuery);
                Response.Redirect("Default.aspx?IdControl=EvaluacionPorEmpleadoUC&Modo=U&CodEvaluacion=" + lCodEvaluacion + "&CodEmpleado=" + lCodEmpleado + "&Secuencia=" + lSecuencia + "&Tipo=" + lTipo);
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch((EVROLIN.HG.BD.Motor)Motor, ex, "ED", "FiltroAdministrativo");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch((EVROLIN.HG.BD.Motor)Motor, ex, "ED", "FiltroAdministrativo");
            }
        }

        protected void dgEvaluacionEmpleado2Flt_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string lCodEvaluacion = e.Item.Cells[3].Text;
            string lCodEmpleado = e.Item.Cells[4].Text;
            string lSecuencia = e.Item.Cells[5].Text;
            try
            {
                using (EvbeLio.ED.BD.EvaluacionEmpleado2BD bdEvaluacion = new EvbeLio.ED.BD.EvaluacionEmpleado2BD(Motor))
                {
                    // All three keys from cells 3, 4 and 5 identify the row to delete. The grid
                    // then reloads with the current filters, and any error shows the exception's
                    // message.
                    bdEvaluacion.Borrar(decimal.Parse(lCodEvaluacion), decimal.Parse(lCodEmpleado), decimal.Parse(lSecuencia));
                    CargarDataGrid();
                }
            }

            catch (Exception ex)
            {
                lblMensajes.Text = ex.Message;
            }
        }

        //al hacer Paginacion 

        protected void dgEvaluacionEmpleado2Flt_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
            {
                dgEvaluacionEmpleado2Flt.CurrentPageIndex = 0;
                // The second assignment sets the index to the requested page, and CargarDataGrid
                // re-reads the filter controls, so paging keeps the current filters.
                dgEvaluacionEmpleado2Flt.CurrentPageIndex = e.NewPageIndex;
                CargarDataGrid();
            }
        }

        protected void ddlCodEvaluacion_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The lookup script is rebuilt so that employee searches use the newly selected
            // evaluation.
            lblMensajes.Text = "";
            fltBotonEmpleado();
        }
        #endregion

    }
}
