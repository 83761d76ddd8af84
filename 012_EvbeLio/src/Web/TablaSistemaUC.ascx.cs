/*
 * Builds a two-column table of session and environment details: the current culture's date and
 * time patterns, optionally the decimal separator, the user's description, optionally entity,
 * client and server, and then the current time and date. Init stores a start time, Load creates
 * Motor from the session certificate and fills the rows, and PreRender adds a last row with the
 * seconds elapsed since Init. The rows therefore follow that lifecycle order. Filling the table
 * also stores the date pattern and a combined date and time pattern in the session.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Globalization;

namespace EvbeLio.Web
{
    public class TablaSistemaUC : System.Web.UI.UserControl
    {
        Motor Motor;

        /// <summary>
        /// Set in Humano_Init and read in OnPreRender to measure the time between those two events.
        /// </summary>
        private DateTime dtTiempoInicio;

        protected Table tbSistema;


        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Init += new System.EventHandler(this.Humano_Init);

        }

        #endregion

        /// <summary>
        /// There is no IsPostBack check here, so Motor and the rows are built on every request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {            
            Motor = new Motor((Certificado)Session["Certificado"]);

            CargarTablaSistema();
            
        }

        /// <summary>
        /// The elapsed time is computed here, after Load has filled the table, so its row comes
        /// last; the seconds are formatted with the current culture, e.g. "0.25" or "0,25".
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            TableRow tr = new TableRow();
            TableCell tc1 = new TableCell();
            TableCell tc2 = new TableCell();
            
            TimeSpan TiempoEjecucion;

            tc1.Text = "Tiempo";
            TiempoEjecucion = DateTime.Now - dtTiempoInicio;
            tc2.Text = TiempoEjecucion.TotalSeconds.ToString();

            tr.Cells.Add(tc1);
            tr.Cells.Add(tc2);
            tbSistema.Rows.Add(tr);
            
            base.OnPreRender(e);
        }

        private void Humano_Init(object sender, EventArgs e)
        {
            dtTiempoInicio = DateTime.Now;
        }



        /// <summary>
        /// Each row pairs a label with a value, except the last row, which holds the current time
        /// and date.
        /// </summary>
        public void CargarTablaSistema()
        {
            TableRow tr = new TableRow();
            TableCell tc1 = new TableCell();
            TableCell tc2 = new TableCell();

            //Formato de Fecha
            tc1.Text = "FmtFecha";
            // ShortDatePattern follows the request's current culture, e.g. "dd/MM/yyyy"; the same
            // text is stored in Session["Formato"].
            tc2.Text = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            Session["Formato"] = tc2.Text.ToString();
            tr.Cells.Add(tc1);
            tr.Cells.Add(tc2);
            tbSistema.Rows.Add(tr);

            //Formato de Hora
            tr = new TableRow();
            tc1 = new TableCell();
            tc2 = new TableCell();

            tc1.Text = "FmtHora";
            tc2.Text = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            // Joins the stored date pattern and the time pattern with a space, e.g. "dd/MM/yyyy
            // HH:mm".
            Session["FormatoFechaHora"] = Session["Formato"]?.ToString() + " " + tc2.Text.ToString();
            tr.Cells.Add(tc1);
            tr.Cells.Add(tc2);
            tbSistema.Rows.Add(tr);

            //Separador Decimal
            if(Motor.LeerConfiguracion(1064, "N") == "S")
            {
                tr = new TableRow();
                tc1 = new TableCell();
                tc2 = new TableCell();

                tc1.Text = "Decimal";
                tc2.Text = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
                tr.Cells.Add(tc1);
                tr.Cells.Add(tc2);
                tbSistema.Rows.Add(tr);
            }
            
            
            //Usuario
            tr = new TableRow();
            tc1 = new TableCell();
            tc2 = new TableCell();

            tc1.Text = "Usuario";
            // The user name is placed in the filter with each single quote doubled, so a'b becomes
            // 'a''b' and stays one SQL string literal.
            tc2.Text = Motor.LeerEscalar("DESCRIPCIONUSUARIO", "USUARIO_TH", "Usuario= '" + Motor.Certificado.Usuario?.Replace("'", "''") + "'", Motor.Certificado.Usuario).ToString();
            tr.Cells.Add(tc1);
            tr.Cells.Add(tc2);
            tbSistema.Rows.Add(tr);

            // The entity, client and server rows appear only when security setting 9 returns "S";
            // the entity row is also skipped when Certificado.Entidad is empty.
            if (Motor.Seguridad.LeerConfiguracionSeguridad(9, "N") == "S")
            {
                //Entidad
                if (Motor.Certificado.Entidad != "")
                {
                    tr = new TableRow();
                    tc1 = new TableCell();
                    tc2 = new TableCell();

                    tc1.Text = "Entidad";
                    tc2.Text = Motor.Certificado.Entidad;
                    tr.Cells.Add(tc1);
                    tr.Cells.Add(tc2);
                    tbSistema.Rows.Add(tr);
                }

                //Cliente
                tr = new TableRow();
                tc1 = new TableCell();
                tc2 = new TableCell();

                tc1.Text = "Cliente";
                tc2.Text = Motor.Certificado.Maquina;
                tr.Cells.Add(tc1);
                tr.Cells.Add(tc2);
                tbSistema.Rows.Add(tr);

                //Servidor
                tr = new TableRow();
                tc1 = new TableCell();
                tc2 = new TableCell();

                tc1.Text = "Servidor";

                // LOCAL_ADDR is the server address that received this request.
                tc2.Text = HttpContext.Current.Request.ServerVariables["LOCAL_ADDR"].ToString();
                tr.Cells.Add(tc1);
                tr.Cells.Add(tc2);
                tbSistema.Rows.Add(tr);
            }
            
            //Hora y fecha actual
            tr = new TableRow();
            tc1 = new TableCell();
            tc2 = new TableCell();

            // Both cells hold values here: the time goes in the label column and the date in the
            // value column.
            tc1.Text = DateTime.Now.ToShortTimeString();
            tc2.Text = DateTime.Now.ToShortDateString();
            tr.Cells.Add(tc1);
            tr.Cells.Add(tc2);
            tbSistema.Rows.Add(tr);
        }
    }
}
