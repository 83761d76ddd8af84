/*
 * Lets a supervisor record an overtime entry for one subordinate employee. On first load it reads
 * the department list that the filter screen left in session to restrict the employee search
 * popup. It also copies the concept from the query string and locks the liquidation date to the
 * value read from the data layer. Typing an employee code looks the person up, keeps the employee
 * row in Session["EmpleadoNovedad"] and checks that the current user supervises them. On accept
 * the form is validated, the employee is looked up again, the hour limit and absence checks run,
 * and a row is inserted with a fresh sequence number before returning to the filter screen.
 */
using System;
using System.Data;
using System.Text;
using System.Web.UI.WebControls;

namespace EvbeLio.EL
{
    public class ReporteNovedadHoraExtra : System.Web.UI.UserControl
    {

        /// <summary>
        /// Created in OnInit on the shared motor, so it is ready from Page_Load onward.
        /// </summary>
        ELProceso.ReporteNovedadesPrc objReporteNovedadesPrc;
        /// <summary>
        /// Query engine bound to the session certificate. Every data object in this control is
        /// built on it, and it supplies the current user for the subordinate check.
        /// </summary>
        EVROLIN.HG.BD.Motor motor = null;

        protected AjaxControlToolkit.CalendarExtender CaltxtFechaLiquidacion;
        protected AjaxControlToolkit.CalendarExtender CaltxtFechaOcurrencia;
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected TextBox txtConcepto;
        protected TextBox txtDescConcepto;
        protected TextBox txtFechaOcurrencia;
        protected TextBox txtFechaLiquidacion;
        protected TextBox txtValor;
        protected TextBox txtObs;
        protected Button btnAceptar;
        protected Label lblMensaje;

        #region Eventos WEB

        /// <summary>
        /// Evento Page_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            Page.RegisterStartupScript("Buscar", EVROLIN.HG.Web.BuscarJs.Buscar());
            Page.RegisterStartupScript("ConfirmarEliminar", EVROLIN.HG.Web.Scripts.ConfirmarEliminar());
            // Cleared on every request, so a message lasts only one postback.
            lblMensaje.Text = string.Empty;
            if (!IsPostBack)
            {
                System.Data.DataTable dtEmpleado = new DataTable();
                // Filled by ReporteNovedadesFltUC on its first load, so that screen must have run
                // earlier in the session. The table needs at least one row, because only the first
                // row's department code is used.
                dtEmpleado = (DataTable)Page.Session["dtEmpleadoDependencias"];

                // The popup filters by department prefix, so a code such as 0102 also matches
                // longer codes that start with it, such as 010205.
                btnCodEmpleado.Attributes.Add("onclick", EVROLIN.HG.Web.BuscarJs.BuscarIl("EMPLEADOVINDULACIONDEPENDENCIA", 
                    "CODEMPLEADO", "EMPLEADO", string.Format("CODDEPENDENCIA LIKE '{0}%'", dtEmpleado.Rows[0]["CODDEPENDENCIA"].ToString()), 
                    txtCodEmpleado.ClientID, txtEmpleado.ClientID));
                // Concept code and text come from the query string built by lkbNuevo_Click on the
                // filter screen.
                txtConcepto.Text = Page.Request.Params["CodConcepto"];
                txtDescConcepto.Text = Page.Request.Params["ConceptoText"];
                //Las novedades se deben cargar a la fecha de liquidación actual de la nomina online para este caso.
                txtConcepto.Enabled = false;
                
                try
                {
                    // The date is read from the data layer, not typed. validarFormulario later
                    // parses this same text, which round-trips because both sides use the server
                    // culture's short date format.
                    DateTime FechaLiquidacion = objReporteNovedadesPrc.ConsultaFechaLiquidacion();
                    txtFechaLiquidacion.Text = FechaLiquidacion.ToShortDateString();
                    txtFechaLiquidacion.Enabled = false;
                }
                catch (Exception ex)
                {
                    // If this fails the date box stays empty, so validarFormulario throws when it
                    // parses the date on accept.
                    EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                    lblMensaje.Text = ex.Message;
                }                 
            }
        }
        /// <summary>
        /// Evento Pinit
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            //Motor de consulta
            motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)this.Page.Session["Certificado"]);
            
            // Must follow the motor assignment, since it receives that instance.
            objReporteNovedadesPrc = new ELProceso.ReporteNovedadesPrc(motor);
            base.OnInit(e);
        }

        /// <summary>
        /// Despues de realizar la validaciones este metodo realiza la insercion del dato.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnAceptar_Click(object sender, EventArgs e)
        {
            try
            {
                // Validation runs first, so the int.Parse and Convert calls below only see text
                // that has already parsed.
                validarFormulario();
                // Repeats the lookup so the session row matches the code now in the box. It throws
                // for a non-subordinate, which stops the insert.
                ConsultaDatosEmpleado(txtCodEmpleado.Text);
                DataTable dtEmpleado = new DataTable();
                if (Page.Session["EmpleadoNovedad"] != null)
                {
                    dtEmpleado = (DataTable)Page.Session["EmpleadoNovedad"];
                    if (dtEmpleado?.Rows?.Count > 0)
                    {
                        // An empty LIMITEHORAS, including DBNull whose ToString is empty, means
                        // the position has no hour cap, and the entry is refused.
                        if (!string.IsNullOrEmpty(dtEmpleado.Rows[0]["LIMITEHORAS"].ToString()))
                        {
                            // Any exception from this check or the absence check below skips the
                            // insert and is handled by the outer catch, which shows its message.
                            objReporteNovedadesPrc.ValidarValorPermitido(int.Parse(txtValor.Text),
                                int.Parse(dtEmpleado.Rows[0]["LIMITEHORAS"].ToString()),
                                dtEmpleado.Rows[0]["NUMVINCULACION"].ToString(), txtConcepto.Text, txtFechaOcurrencia.Text);

                            //Validamos que no existan ausencias intermedias.
                            objReporteNovedadesPrc.ValidarAusenciaNumVinculacion(dtEmpleado.Rows[0]["NUMVINCULACION"].ToString(), txtFechaOcurrencia.Text);

                            decimal numero = 0;

                            try
                            {
                                using (EvbeLio.CL.BD.NovOcasionalBD objNovOcasionalDat = new EvbeLio.CL.BD.NovOcasionalBD(motor))
                                {
                                    //Se devuelve a un consecutivo para el NroTransaccion
                                    numero = motor.SecuenciaCodigo("NovOcasional_TCL", "NumVinculacion", "SecuenciaNovOcasional", Decimal.Parse(dtEmpleado.Rows[0]["NUMVINCULACION"].ToString()));
                                    objNovOcasionalDat.EsHumanoEL = true;
                                    // The value is saved as a decimal from the text already
                                    // validated as an integer, so "8" becomes 8m. The remaining
                                    // literal codes and nulls are passed unchanged.
                                    objNovOcasionalDat.Insertar(Convert.ToDecimal(dtEmpleado.Rows[0]["NUMVINCULACION"].ToString()),
                                        txtConcepto.Text, "VN", Convert.ToDateTime(txtFechaLiquidacion.Text),
                                        Convert.ToDateTime(txtFechaOcurrencia.Text), "N", Convert.ToDecimal(txtValor.Text),
                                        30m, decimal.Zero, DBNull.Value, DBNull.Value,
                                        DBNull.Value, DBNull.Value, "ND", numero, txtObs.Text, "N",
                                        null, null);
                                    // Navigation back to the filter list happens only after the
                                    // insert returns without error.
                                    Response.Redirect("Default.aspx?IdControl=ReporteNovedadesFltUC");
                                }
                            }
                            catch (Exception ex)
                            {
                                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                                lblMensaje.Text = ex.Message;
                            }
                        }
                        else
                        {
                            throw new Exception("El Cargo no tiene configurado el número máximo de horas por periodo.");
                        }

                    }
                }
                else
                {
                    // Raised only when no employee table is in session at all.
                    throw new Exception("El Empleado no es valido.");
                }
            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensaje.Text = ex.Message;
            }
        }
        #endregion

        #region Metodos

        /// <summary>
        /// Builds the display name, stores the employee row for btnAceptar_Click and requires the
        /// current user to supervise the employee. It throws for an unknown employee or a
        /// non-subordinate and leaves the exception to the caller.
        /// </summary>
        public void ConsultaDatosEmpleado(string sCodEmpleado)
        {
            bool EsSubempleado = false;
            DataTable dtEmpleado = new DataTable();

            using (ELProceso.ReporteNovedadesPrc objelBD = new ELProceso.ReporteNovedadesPrc(motor))
            {
                // Cleared first, so a failed lookup leaves the name box blank instead of showing
                // the previous employee.
                txtEmpleado.Text = string.Empty;
                dtEmpleado = objelBD.ConsultaEmpleado(sCodEmpleado);

                if (dtEmpleado?.Rows?.Count > 0)
                {
                    StringBuilder sbNombreEmpleado = new StringBuilder();
                    // Each part is followed by a space, so a missing part leaves a double space
                    // and the text ends with a space. For example, "A", "", "C", "D" gives "A  C D
                    // ".
                    sbNombreEmpleado.Append(dtEmpleado.Rows[0]["Apellido1"].ToString() + " ");
                    sbNombreEmpleado.Append(dtEmpleado.Rows[0]["Apellido2"].ToString() + " ");
                    sbNombreEmpleado.Append(dtEmpleado.Rows[0]["Nombre1"].ToString() + " ");
                    sbNombreEmpleado.Append(dtEmpleado.Rows[0]["Nombre2"].ToString() + " ");

                    txtEmpleado.Text = sbNombreEmpleado.ToString();
                    // Stored before the subordinate check, so the session keeps this row even when
                    // the check then throws.
                    Page.Session["EmpleadoNovedad"] = dtEmpleado;
                    //Validamos que el empleado es subordinado del usuario.
                    EsSubempleado = objelBD.EsSubEmpleado(sCodEmpleado, motor.Certificado.Usuario);

                    if (!EsSubempleado)
                    {
                        throw new Exception("El empleado con código: " + sCodEmpleado + " no es un subalterno.");
                    }

                }
                else
                {
                    throw new Exception("El empleado con código: " + sCodEmpleado + " no se encuentra como activo, no es dependiente o no existe. ");
                }
            }
        }

        /// <summary>
        /// Runs on a postback of the code box. Errors surface only in lblMensaje.
        /// </summary>
        protected void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            try
            {
                ConsultaDatosEmpleado(txtCodEmpleado.Text);

            }
            catch (Exception ex)
            {
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                lblMensaje.Text = ex.Message;
            }
        }

        /// <summary>
        /// Este metodo valida las reglas de negocio de la funcionalidad, se realizan validaciones anexadas a la base de datos para asegurar la integridad de los datos.
        /// </summary>
        public void validarFormulario()
        {

            // val is only the parse target for the employee code and value checks. Both must be
            // whole integers, so a value of "2.5" is rejected.
            int val = 0;
            DateTime fecha = new DateTime();
            DateTime fechaLiqNov = new DateTime();

            //codEmpleado
            if (string.IsNullOrEmpty(txtCodEmpleado.Text) || !int.TryParse(txtCodEmpleado.Text, out val))
                throw new ApplicationException("El campo CodEmpleado no es válido.");

            //Formato de Fecha
            if (!DateTime.TryParse(txtFechaOcurrencia.Text, out fecha))
                throw new ApplicationException("La fecha Ocurrencia no tiene un formato correcto.");

            //Valor
            if (string.IsNullOrEmpty(txtValor.Text) || !int.TryParse(txtValor.Text, out val))
                throw new ApplicationException("El campo Valor no es válido. Debe ser numérico.");
            //Validar que la fecha de ocurrencia no sea mayor a la fecha de liquidación.
            fechaLiqNov = DateTime.Parse(txtFechaLiquidacion.Text);
            // Equal dates are rejected too. An occurrence of 15/03 with a liquidation date of
            // 15/03 throws, so the occurrence must fall strictly before the liquidation date.
            if (fecha >= fechaLiqNov)
            {
                throw new ApplicationException("La fecha Ocurrencia no puede ser mayor a la fecha de liquidación.");
            }
            
        }

        #endregion

    }
}
