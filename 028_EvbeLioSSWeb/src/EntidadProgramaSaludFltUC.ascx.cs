/*
 * Search screen for health-program entities. Init builds the Motor from the session certificate.
 * Buscar builds a filter command from the typed text and a company-scoped entity-type filter, and
 * hands it to the embedded FiltroEstandarUC1 to run and display. Nuevo redirects to the entity
 * editor in insert mode. Eliminar deletes by the key found in the reserved parameters, and
 * Exportar passes the export on to FiltroEstandarUC1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;
using EvbeLio.SS.Proceso;
using EvbeLio.SS.BD;

namespace EvbeLio.SS.Web
{
	public partial class EntidadProgramaSaludFltUC : IUserControlFiltro
    {
		#region Variables

        /// <summary>
        /// Built in the Init handler from Session["Certificado"] and used by both search and
        /// delete.
        /// </summary>
        private Motor Motor;

        #endregion

        #region Eventos

        private void Page_Load(object sender, System.EventArgs e)
		{
			Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
			Page.RegisterStartupScript("ConfirmarEliminar", Scripts.ConfirmarEliminar());
		}

		#region Código generado por el Diseñador de Web Forms
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Método necesario para admitir el Diseñador. No se puede modificar
		///		el contenido del método con el editor de código.
		/// </summary>
		private void InitializeComponent()
		{    
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.lkbNuevo.Click += new System.EventHandler(this.lkbNuevo_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.EntidadProgramaSaludFltUC_Init);
        }

        #endregion

        /// <summary>
        /// The search runs only when the text is not numeric; numeric text shows "La Descripción no
        /// es Valida" instead.
        /// </summary>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string scn = "";
            lblMensajes.Text = "";
            if (scn == "")
                if (!Validar.EsNumero(txtEntidadProgramaSalud.Text))
                    CargarDataGrid();
                else
                    lblMensajes.Text = "La Descripción no es Valida";
        }

        private void CargarDataGrid()
        {
            try
            {
                using (EntidadProgramaSaludPrc EntidadProgramaSalud = new EntidadProgramaSaludPrc(Motor))
                {
                    // TipoEntidad is overwritten twice: first with the company code, then with the
                    // filter that FiltroConEmpresaSaludYSeguridad builds from it. Only that last
                    // value reaches CargarFiltro.
                    object TipoEntidad = DBNull.Value;

                    TipoEntidad = Motor.Certificado.CodEmpresa;


                    TipoEntidad = Motor.Sql.FiltroConEmpresaSaludYSeguridad(EnumTablasMaestras.TIPO_ENTIDAD_PROG_SALUD, TipoEntidad.ToString());

                    IDbCommand Cmd;
                    Cmd = EntidadProgramaSalud.CargarFiltro(txtEntidadProgramaSalud.Text, TipoEntidad);
                    // The command is not run here; FiltroEstandarUC1 runs it and shows the
                    // results.
                    FiltroEstandarUC1.CargarDatosCommand(Cmd);
                }
            }
            catch (Exception exc)
            {
                UtilHG.EventoCatch(exc);
                lblMensajes.Text = exc.Message;
            }
        }

        private void lkbNuevo_Click(object sender, System.EventArgs e)
        {
            Session["Navegar"] = new Navegar(enumModoNavegar.Insertar);
            Response.Redirect("Default.aspx?IdMenu=SSEN&IdControl=SS/EntidadProgramaSaludUC&Modo=I");
        }

        private void EntidadProgramaSaludFltUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        #endregion

        #region Funciones

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // The dictionary indexer is outside the try block, so a missing key throws instead of
            // showing a message.
            string CodEntidadProgramaSalud = ParametrosReservados["CODENTIDADPROGRAMASALUD"];

            try
            {
                using (EntidadProgramaSaludBD EntidadProgramaSalud = new EntidadProgramaSaludBD(Motor))
                {
                    EntidadProgramaSalud.Borrar(decimal.Parse(CodEntidadProgramaSalud));
                }
            }
            catch (Exception exc)
            {
                UtilHG.EventoCatch(exc);
                lblMensajes.Text = exc.Message;
            }
        }

        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }

		#endregion
	}
}
