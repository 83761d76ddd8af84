/*
 * Captures deferred vacations for one employee's vinculación, in insert mode only. Changing the
 * employee code loads the vinculaciones and, if the selected one is active, fills dgVacaciones
 * with its vacations taken. Each grid row has a checkbox, a days box and a start-date box. On
 * Accept, the form is validated and the optional administrative-act fields become DBNull when
 * blank. Each checked row is passed to VacacionesAplazadasPrc.CargarDatosGrid, then
 * EjecutarInsercion runs inside a transaction and the page is redirected. Motor is created from
 * the session in Init and sModo is read from the query string on every Load. AccionesGrid keeps
 * the grid and its two labels in step.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.Web;

namespace EvbeLio.CL.Web
{
    public class VacacionesAplazadasUC : IUserControl
    {
        protected TextBox txtProceso;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected DropDownList ddlVinculacion;
        protected Label lblTituloGrid;
        protected Label lblMensajeGrid;
        protected GridView dgVacaciones;
        protected TextBox txtFechaFin;
        protected DropDownList ddlCodActoAdministrativo;
        protected TextBox txtActoAdministrativoFecha;
        protected TextBox txtActoAdministrativoNumero;
        protected Button btnAceptar;
        protected TextBox txtFechaIni;
        protected Label lblMensajes;
        Motor Motor;
        protected TextBox txtEmpleado;
        string sModo;

        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                if (IsPostBack)
                {
                    // Postbacks must pass anti-forgery validation. On failure, the message is set
                    // and the exception is rethrown, so the rest of Load and the postback's event
                    // handlers do not run.
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            
            // Read again on every request because fields are not kept between postbacks.
            // btnAceptar_Click depends on it, and Load runs before postback events.
            sModo = Page.Request.Params["Modo"];
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));

            // Carga de Combos
            if (!Page.IsPostBack)
            {
                // The act list is bound only on the first request, so rebinding on a postback does
                // not reset the user's choice.
                ActoAdministrativoLsSel ActoAdministrativoLsSel = new ActoAdministrativoLsSel(Motor, false);
                ActoAdministrativoLsSel.CargarDatos();
                ddlCodActoAdministrativo.DataSource = ActoAdministrativoLsSel.DataSource;
                ddlCodActoAdministrativo.DataTextField = ActoAdministrativoLsSel.DataTextField;
                ddlCodActoAdministrativo.DataValueField = ActoAdministrativoLsSel.DataValueField;
                ddlCodActoAdministrativo.DataBind();
            }
        }

        #region Web Forms Designer generated code

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.VacacionesAplazadasUC_Init);
        }

        #endregion

        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                CheckBox ChkTomar;
                TextBox TxtDiaAplazamiento, TxtFechaAplazamiento;

                // Blank optional fields stay DBNull, so they are passed to the insert as database
                // nulls rather than as empty strings or default dates.
                object pCodActoAdm = DBNull.Value;
                object pFechaActoAdm = DBNull.Value;
                object pNumActoAdm = DBNull.Value;

                // Runs before any parsing, so an invalid code, a missing vinculación or a bad act
                // date stops the save before anything is written.
                ValidarFormulario();

                if (ddlCodActoAdministrativo.SelectedItem.Value != "")
                    pCodActoAdm = Decimal.Parse(ddlCodActoAdministrativo.SelectedItem.Value);

                if (txtActoAdministrativoFecha.Text != "")
                    pFechaActoAdm = DateTime.Parse(txtActoAdministrativoFecha.Text);

                if (txtActoAdministrativoNumero.Text != "")
                    pNumActoAdm = txtActoAdministrativoNumero.Text;

                // The same instance first collects the checked rows through CargarDatosGrid and
                // then inserts them through EjecutarInsercion, so both steps must use this object.
                VacacionesAplazadasPrc VacacionesAplazadasPrc = new VacacionesAplazadasPrc(Motor);
                using (VacacionesAplazadasPrc)
                {
                    if (sModo == "I")
                    {
                        //Carga de los parametros de las vacaciones seleccionadas
                        foreach (GridViewRow Fila in dgVacaciones.Rows)
                        {
                            // Only rows with the box checked are collected. Unchecked rows are
                            // skipped with no validation of their inputs.
                            ChkTomar = (CheckBox)Fila.FindControl("chkTomar");
                            if (ChkTomar.Checked)
                            {
                                TxtDiaAplazamiento = (TextBox)Fila.FindControl("txtDias");
                                TxtFechaAplazamiento = (TextBox)Fila.FindControl("txtFechaIniDet");

                                // Each check names the period from cell 1, so the user can find
                                // the bad row. A throw here happens before BeginTransaction, so
                                // nothing is saved.
                                if (!Validar.EsNumero(TxtDiaAplazamiento.Text))
                                    throw new ApplicationException ("Los días de aplazamiento NO son validos. Periodo " + Fila.Cells[1].Text);
                                if (Decimal.Parse(TxtDiaAplazamiento.Text) < 0)
                                    throw new ApplicationException("Los dias de aplazamiento NO pueden ser negativos. Periodo " + Fila.Cells[1].Text);
                                if (!Validar.EsFecha(TxtFechaAplazamiento.Text))
                                    throw new ApplicationException("La fecha inicial de aplazamiento NO es válida. Periodo " + Fila.Cells[1].Text);

                                // Cells 1 to 5 hold the bound period values: cell 1 as a decimal,
                                // cells 2 and 3 as dates, cell 4 as a decimal and cell 5 as text.
                                // The user's start date goes through Fecha.ParseFecha rather than
                                // DateTime.Parse.
                                VacacionesAplazadasPrc.CargarDatosGrid(Decimal.Parse(Fila.Cells[1].Text), DateTime.Parse(Fila.Cells[2].Text),
                                    DateTime.Parse(Fila.Cells[3].Text), Decimal.Parse(Fila.Cells[4].Text), Fila.Cells[5].Text, Fecha.ParseFecha(TxtFechaAplazamiento.Text), Decimal.Parse(TxtDiaAplazamiento.Text));
                            }
                        }
                        //Inicio la transaccion
                        Motor.BeginTransaction();

                        //Ejecuto El Proceso
                        VacacionesAplazadasPrc.EjecutarInsercion(Decimal.Parse(ddlVinculacion.SelectedValue), pCodActoAdm, pFechaActoAdm, pNumActoAdm);

                        //Confirmo la transaccion
                        Motor.CommitTransaction();

                        // Reseteo de pantalla
                        RedireccionDesdeCRUD(null, null, "S", null, null);
                    }
                    else
                        throw new ApplicationException("Modo no válido");
                }
            }
            catch (ApplicationException ex)
            {
                // Rollback only when a transaction is open, since most failures, such as
                // validation or row parsing, happen before BeginTransaction.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesAplazadasUC");
            }
            catch (Exception ex)
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesAplazadasUC");
            }
        }

        private void ValidarFormulario()
        {
            // Rules for saving: the employee code must be numeric and a vinculación must be
            // selected. The act date is optional, but if it is filled it must be a valid date.
            if (!Validar.EsNumero(txtCodEmpleado.Text))
                throw new ApplicationException("El número de Empleado no es válido");
            if (ddlVinculacion.SelectedValue == "")
                throw new ApplicationException("El Empleado no existe o no tiene Vinculaciones ingresadas");
            if (!string.IsNullOrWhiteSpace(txtActoAdministrativoFecha.Text) && !Validar.EsFecha(txtActoAdministrativoFecha.Text))
                throw new ApplicationException("La Fecha Acto Administrativo no es Válida");
        }

        private void VacacionesAplazadasUC_Init(object sender, EventArgs e)
        {
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                ddlVinculacion.Items.Clear();

                // The grid is cleared before the new lookup, and again in both catch blocks, so
                // rows from a previous employee are never left on screen next to a new code.
                AccionesGrid(1);

                // Validaciones Generales
                if (!Validar.EsNumero(txtCodEmpleado.Text))
                    throw new ApplicationException("El número de Empleado no es válido");
                
                VinculacionesLsSel2 Vinculaciones = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                Vinculaciones.CargarDatos();
                ddlVinculacion.DataSource = Vinculaciones.DataSource;
                ddlVinculacion.DataTextField = Vinculaciones.DataTextField;
                ddlVinculacion.DataValueField = Vinculaciones.DataValueField;
                ddlVinculacion.DataBind();

                // An empty value after DataBind means no vinculaciones were bound for the code.
                if (ddlVinculacion.SelectedValue == "")
                    throw new ApplicationException("El Empleado no existe o no tiene Vinculaciones ingresadas");

                //Carga de las Vacacions Tomadas
                CargarVacacionesTomadas();
            }
            catch (ApplicationException ex)
            {
                AccionesGrid(1);
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesAplazadasUC");
            }
            catch (Exception ex)
            {
                AccionesGrid(1);
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "VacacionesAplazadasUC");
            }
        }

        /// <summary>
        /// Case 1 clears and hides the grid and empties both labels. Case 2 hides the grid and
        /// shows the "no period" message. Case 3 only sets the title, because
        /// CargarVacacionesTomadas has already made the grid visible. Any other value changes
        /// nothing.
        /// </summary>
        private void AccionesGrid(int Caso)
        {
            switch (Caso)
            {
                case 1:
                    if (dgVacaciones.Visible)
                    {
                        //Reseteo la grilla
                        dgVacaciones.DataSource = "";
                        // An empty string as the data source enumerates no items, so binding it
                        // removes the old rows.
                        dgVacaciones.DataBind();
                        dgVacaciones.Visible = false;
                    }
                    lblTituloGrid.Text = "";
                    lblMensajeGrid.Text = "";
                    break;
                case 2:
                    lblTituloGrid.Text = "";
                    lblMensajeGrid.Text = "La vinculacion no tiene ningun periodo historico del que se puedan gestionar vacaciones";

                    if (dgVacaciones.Visible)
                    {
                        //Reseteo la grilla
                        dgVacaciones.DataSource = "";
                        dgVacaciones.DataBind();
                        dgVacaciones.Visible = false;
                    }
                    break;
                case 3:
                    lblMensajeGrid.Text = "";
                    lblTituloGrid.Text = "Vacaciones Tomadas";
                    break;
            }
        }

        private void CargarVacacionesTomadas()
        {
            //Carga de la grilla con las vacaciones tomadas de la vinculacion
            using (VacacionesTomadas2BD VacacionesTomadasBD = new VacacionesTomadas2BD(Motor))
            using (VacacionesAplazadasBD VacacionesAplazadasBD = new VacacionesAplazadasBD(Motor))
            {
                // An inactive vinculación throws here. The caller's catch then resets the grid
                // with AccionesGrid(1).
                if (!VacacionesTomadasBD.EsVinculacionActiva(decimal.Parse(ddlVinculacion.SelectedValue)))
                    throw new ApplicationException("La Vinculación debe estar Activa");

                // Made visible before binding. If the bind yields no rows, AccionesGrid(2) hides
                // it again.
                dgVacaciones.Visible = true;
                //Reseteo la grilla
                dgVacaciones.DataSource = "";
                dgVacaciones.DataBind();

                VacacionesAplazadasBD.CargarVacacionesTomadas(Decimal.Parse(ddlVinculacion.SelectedValue));
                // TablaVacacionesTomadas is filled by the CargarVacacionesTomadas call just above
                // on this same object, so that call must come first.
                dgVacaciones.DataSource = VacacionesAplazadasBD.TablaVacacionesTomadas.DefaultView;
                dgVacaciones.DataBind();

                // An empty result shows the message that there is no period, and any rows show the
                // "Vacaciones Tomadas" title.
                if (dgVacaciones.Rows.Count == 0)
                    AccionesGrid(2);
                else
                    AccionesGrid(3);
            }
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true, true);
        }

        protected void dgVacaciones_RowDataBound(object sender, GridViewRowEventArgs e)
        {

        }

    }
}
