/*
 * Page that tests the text in txtValor: when it validates as a date and time, txtResultado shows
 * its short date and short time, and otherwise a failure message. A database engine is built
 * during Init from the session certificate for InsertarBD, which creates the insert's parameter
 * placeholders through Motor before binding values by name.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;

namespace EvbeLio.Web
{
    public partial class Probador : System.Web.UI.Page
    {
        private EVROLIN.HG.BD.Motor Motor;

        private void Page_Load(object sender, EventArgs e)
        {
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            if (EVROLIN.HG.Comun.Validar.EsFechaHora(txtValor.Text))
                txtResultado.Text = EVROLIN.HG.Comun.Fecha.ParseFechaHora(txtValor.Text).ToShortDateString() + " " + EVROLIN.HG.Comun.Fecha.ParseFechaHora(txtValor.Text).ToShortTimeString();
            else
                txtResultado.Text = "no pasa validacion";
        }

        private void InsertarBD(int i, string s)
        {
            IDbCommand cmd = Motor.CrearCommand();
            cmd.CommandText = "Insert into borre values(" + Motor.CrearParam(cmd, "I") + "," + Motor.CrearParam(cmd, "S") + ")";
            Motor.ValorParam(cmd, "I", i);
            Motor.ValorParam(cmd, "S", i.ToString());
            Motor.EjecutarNoQuery(cmd);
        }

        /// <summary>
        /// Handlers are attached before base.OnInit raises Init, so Probador_Init runs and Motor
        /// exists before Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            Button1.Click += new EventHandler(Button1_Click);
            this.Load += new EventHandler(Page_Load);
            this.Init += new EventHandler(Probador_Init);
        }

        private void Probador_Init(object sender, EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado)Session["Certificado"]);
        }
    }
}
