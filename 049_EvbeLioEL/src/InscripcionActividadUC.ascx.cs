/*
 * Grid of activities for the logged-in employee in which each row's link button toggles
 * enrollment. OnInit builds the Motor, the InscripcionActividadPrc process and the employee code
 * from session, and CargarDatos asks the process for that employee's rows and binds them. During
 * binding each row queries EstaInscrito to label its button, and the grid's delete command enrolls
 * or cancels before rebinding at page 0.
 */
namespace EvbeLio.EL
{
    using System;
    using System.Web.UI.WebControls;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Web;
    using EvbeLio.EL.Proceso;

    public class InscripcionActividadUC : System.Web.UI.UserControl
    {
        private ELProceso.InscripcionActividadPrc prcInscripcionActividad;
        private Motor motor;
        private decimal codEmpleado;

        protected DataGrid dgInscripcionActividad;
        protected Label lblMensajes;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registered on every request, since startup scripts are not kept across postbacks.
            this.Page.RegisterStartupScript("ConfirmarMensaje", Scripts.ConfirmarMensaje());

            // Cleared on every request so an error from an earlier postback is not shown again.
            lblMensajes.Text = string.Empty;

            if (!Page.IsPostBack)
            {
                CargarDatos();
            }
        }

        #region Nuevos Métodos

        protected override void OnInit(EventArgs e)
        {
            motor = new Motor((Certificado)Page.Session["Certificado"]);
            prcInscripcionActividad = new ELProceso.InscripcionActividadPrc(motor);
            // Convert.ToDecimal returns 0 when the session has no "Usuario", so the queries then
            // run for employee code 0.
            codEmpleado = Convert.ToDecimal(Session["Usuario"]);

            base.OnInit(e);
        }

        protected void dgInscripcionActividad_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // Column 1 holds the activity code, and the button is looked up in the same cell.
                decimal codActividad = Convert.ToDecimal(e.Item.Cells[1].Text);
                LinkButton cmdEliminar;

                cmdEliminar = (LinkButton)e.Item.Cells[1].FindControl("cmdInscribir");

                // One EstaInscrito query per data row: enrolled rows show "Cancelar" and the
                // others "Inscribir"; the item-type check above skips header, footer and pager
                // rows.
                if (prcInscripcionActividad.EstaInscrito(codActividad, codEmpleado, string.Empty))
                    cmdEliminar.Text = "Cancelar";
                else
                    cmdEliminar.Text = "Inscribir";

                cmdEliminar.Attributes.Add("onclick", Scripts.ConfimarMensajeIl("¿Esta seguro?"));
            }
        }

        protected void dgInscripcionActividad_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            try
            {
                // The enrollment state is read again on the server instead of from the button
                // text, so the action matches the database at click time.
                decimal codActividad = decimal.Parse((e.Item.Cells[1].Text));

                if (prcInscripcionActividad.EstaInscrito(codActividad, codEmpleado, string.Empty))
                    prcInscripcionActividad.Borrar(codActividad, codEmpleado, string.Empty, string.Empty);
                else
                    prcInscripcionActividad.Insertar(codActividad, codEmpleado);

                // After a toggle the grid goes back to the first page.
                CargarDatos(0);
            }
            catch (Exception x)
            {
                UtilHG.EventoCatch(x);
                lblMensajes.Text = x.Message;
            }
        }

        protected void dgInscripcionActividad_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            if (Page.IsPostBack)
                CargarDatos(e.NewPageIndex);
        }


        /// <summary>
        /// Cargar resgistros en el grid
        /// </summary>
        private void CargarDatos(int page = 0)
        {
            dgInscripcionActividad.CurrentPageIndex = page;

            prcInscripcionActividad.CargarDatos(codEmpleado);

            dgInscripcionActividad.DataSource = prcInscripcionActividad.Datos;
            dgInscripcionActividad.DataBind();
        }

        #endregion
    }
}
