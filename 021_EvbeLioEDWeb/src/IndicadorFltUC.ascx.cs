/*
 * Shows the indicator tree as an indented list with each indicator's percentage and launches
 * insert, edit and delete for the selected entry. Each item's value is a one-character prefix
 * followed by the indicator code. ConsultarIndicador strips that prefix for data calls, and
 * btnNuevoHijo_Click reads it to decide whether children are allowed. The buttons store a Navegar
 * object in session and redirect to IndicadorUC with Modo, Codigo and Hijos parameters.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using EvbeLio.ED;
using EvbeLio.ED.BD;
using static EvbeLio.ED.BD.IndicadorDs;
using EvbeLio.ED.Modelo;

namespace EvbeLio.ED.Web
{
    public class IndicadorFltUC : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.Label lblMensajes;
        protected System.Web.UI.WebControls.Button btnEliminar;
        protected System.Web.UI.WebControls.Button btnEditar;
        protected System.Web.UI.WebControls.Button btnNuevoHijo;
        protected System.Web.UI.WebControls.Button btnNuevoGrupo;
        protected System.Web.UI.WebControls.ListBox lstIndicadores;
        /// <summary>
        /// Built in IndicadorFltUC_Init from the session certificate; every IndicadorBD created
        /// here uses it.
        /// </summary>
        private EVROLIN.HG.BD.Motor Motor;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Only the first load reads the list; on postbacks the items and selection come back
            // through the list's view state for the button handlers.
            if (!this.Page.IsPostBack)
            {
                CargarIndicadores();
            }
        }

        #region Inicializacion

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnNuevoGrupo.Click += new System.EventHandler(this.btnNuevoGrupo_Click);
            this.btnNuevoHijo.Click += new System.EventHandler(this.btnNuevoHijo_Click);
            this.btnEditar.Click += new System.EventHandler(this.btnEditar_Click);
            this.btnEliminar.Click += new System.EventHandler(this.btnEliminar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.IndicadorFltUC_Init);
        }

        #endregion

        /// <summary>
        /// Rebuilds the list from LeerIndicadores' rows, read by column position: 1 text, 3 level,
        /// 6 fraction, 0 code, 4 the prefix. A level-3 row with fraction 0.25 shows as six
        /// underscores, its text and "(25%)". decimal.ToInt32 truncates, so 0.333 shows 33%. Prefix
        /// "N" and code "0102" give the value "N0102".
        /// </summary>
        public void CargarIndicadores()
        {
            string sPorcentaje;
            decimal dPorcentaje;
            int dPorcentajeEntero;

            IndicadorBD objIndicadorBD = new IndicadorBD(Motor);
            objIndicadorBD.LeerIndicadores();

            lstIndicadores.Items.Clear();

            foreach (System.Data.DataRow drwDataRow in objIndicadorBD.DataSourceFiltro.Rows)
            {
                string stmp = "";
                int i1 = int.Parse(drwDataRow.ItemArray[3].ToString()); // Nivel
                if (i1 > 1)
                {
                    // Adds level minus one "___" blocks; levels 1 and below get no indent.
                    for (int i = 1; i <= i1 - 1; i++) stmp += "___";
                }
                dPorcentaje = (decimal.Parse(drwDataRow.ItemArray[6].ToString()) * 100);
                dPorcentajeEntero = decimal.ToInt32(dPorcentaje);
                sPorcentaje = dPorcentajeEntero.ToString();
                
                System.Web.UI.WebControls.ListItem oListItemIndicador = new System.Web.UI.WebControls.ListItem();
                oListItemIndicador.Text = (stmp + drwDataRow.ItemArray[1] + " (" + sPorcentaje + "%)");
                oListItemIndicador.Value = drwDataRow.ItemArray[4].ToString() + drwDataRow.ItemArray[0].ToString();
                lstIndicadores.Items.Add(oListItemIndicador);
            }
        }

        /// <summary>
        /// Throws if nothing is selected, since SelectedItem is then null; each caller checks
        /// SelectedIndex first.
        /// </summary>
        public string ConsultarIndicador()
        {
            return (lstIndicadores.SelectedItem.Value.Substring(1)); // Le quito el tipo de indicador
        }

        #region Funciones para el tratamiento de los eventos

        private void IndicadorFltUC_Init(object sender, EventArgs e)
        {
            Motor = new EVROLIN.HG.BD.Motor((EVROLIN.HG.BD.Certificado) Page.Session["Certificado"]);
        }

        /// <summary>
        /// Empty Codigo and Hijos=0 make IndicadorUC create a top-level indicator with no parent.
        /// </summary>
        private void btnNuevoGrupo_Click(object sender, System.EventArgs e)
        {
            Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.TRANSFERENCIA_CONTENIDO, "Default.aspx?IdMenu=EDIN&IdControl=ED/IndicadorUC&Modo=I&Codigo=&Hijos=0");
            Response.Redirect("Default.aspx?IdMenu=EDIN&IdControl=ED/IndicadorUC&Modo=I&Codigo=&Hijos=0");

        }

        /// <summary>
        /// Passes the child count as Hijos so IndicadorUC can lock the grouping checkbox for
        /// indicators that have children; the session Navegar points back to this list.
        /// </summary>
        private void btnEditar_Click(object sender, System.EventArgs e)
        {
            int i;
            if (lstIndicadores.SelectedIndex > -1)
            {
                IndicadorBD objIndicadorBD = new IndicadorBD(Motor);

                i = objIndicadorBD.NumeroHijos(ConsultarIndicador());
                Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.TRANSFERENCIA_CONTENIDO, "Default.aspx?IdMenu=EDIN&IdControl=ED/IndicadorFltUC");
                Response.Redirect("Default.aspx?IdMenu=EDIN&IdControl=ED/IndicadorUC&Modo=U&Codigo=" + ConsultarIndicador() + "&Hijos=" + i.ToString());
            }
        }

        /// <summary>
        /// Only items whose value starts with "N" may get a child; the selected code goes to
        /// IndicadorUC as the parent in insert mode.
        /// </summary>
        private void btnNuevoHijo_Click(object sender, System.EventArgs e)
        {
            if (lstIndicadores.SelectedIndex > -1)
            {
                string sTipo = lstIndicadores.SelectedItem.Value.Substring(0, 1);
                if (sTipo == "N")
                {
                    Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.TRANSFERENCIA_CONTENIDO, "Default.aspx?IdMenu=EDIN&IdControl=ED/IndicadorUC&Modo=I&Codigo=" + ConsultarIndicador() + "&Hijos=0");
                    Response.Redirect("Default.aspx?IdMenu=EDIN&IdControl=ED/IndicadorUC&Modo=I&Codigo=" + ConsultarIndicador() + "&Hijos=0");
                }
                else lblMensajes.Text = "Este Indicador ya es Cuantificable, no puede tener hijos.";
            }
        }

        /// <summary>
        /// Deletes only an indicator with no children, then reloads this list through a redirect;
        /// errors from the data layer are shown in lblMensajes.
        /// </summary>
        private void btnEliminar_Click(object sender, System.EventArgs e)
        {
            if (lstIndicadores.SelectedIndex > -1)
            {
                int iNumHijos;
                IndicadorBD objIndicadorBD = new IndicadorBD(Motor);
                try
                {
                    iNumHijos = objIndicadorBD.NumeroHijos(ConsultarIndicador());
                    if (iNumHijos == 0)
                    {
                        objIndicadorBD.Borrar(ConsultarIndicador());
                        Session["Navegar"] = new EVROLIN.HG.Web.Navegar(EVROLIN.HG.Web.enumModoNavegar.TRANSFERENCIA_CONTENIDO, "Default.aspx?IdMenu=EDIN&IdControl=ED/IndicadorFltUC");
                        Response.Redirect("Default.aspx?IdMenu=EDIN&IdControl=ED/IndicadorFltUC");
                    }
                    else lblMensajes.Text = "No se puede borrar un Indicador Padre, borre primero los hijos.";
                }
                catch (Exception oException)
                {
                    lblMensajes.Text = oException.Message;
                }
            }
        }
        #endregion

    }
}
