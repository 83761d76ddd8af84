using System;
using EVROLIN.HG.Web;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.Proceso;
using EvbeLio.CL.BD;
using System.Threading;
using EVROLIN.HG.Proceso;
using System.Web.UI.WebControls;

namespace EvbeLio.CL.Web
{
    public class CompensatorioDisfruteMasivoUC : EVROLIN.HG.Web.IUserControl
    {
        private Motor Motor; //Clases que realizan transacciones contra la BD

        protected TextBox txtFechaLiquidacion;
        protected DropDownList ddlTipoDisfrute;
        protected TextBox txtPorcentaje;
        protected DropDownList ddlCodActoAdministrativo;
        protected TextBox txtActoAdministrativoFecha;
        protected TextBox txtActoAdministrativoNumero;
        protected Button btnAceptar;
        protected Label lblMensajes;

        /// <summary>
        /// Load de la pagina actual
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            //Valida la validacion antiforgery para evitar CSRF. Se realiza en try catch para manejar la excepcion en caso que se presente
            try
            {
                // Validation runs on every postback. A failed check sets the message and is
                // rethrown, so the request still fails.
                if (IsPostBack)
                {
                    System.Web.Helpers.AntiForgery.Validate();
                }
            }
            catch (System.Web.Mvc.HttpAntiForgeryException)
            {
                lblMensajes.Text = "La sesión expiró o la solicitud no es válida.";
                throw;
            }
            // The list is filled only on the first load, and postbacks restore it from view state.
            if (!IsPostBack)
            {
                //Carga el combo con los actos administrativos
                ActoAdministrativoLsSel oActoAdministrativoLsSel = new ActoAdministrativoLsSel(Motor, false);
                // This is set before CargarDatos so the "none" entry is part of the loaded list.
                oActoAdministrativoLsSel.AgregarItemNinguno = true;
                oActoAdministrativoLsSel.CargarDatos();
                ddlCodActoAdministrativo.DataSource = oActoAdministrativoLsSel.DataSource;
                ddlCodActoAdministrativo.DataTextField = oActoAdministrativoLsSel.DataTextField;
                ddlCodActoAdministrativo.DataValueField = oActoAdministrativoLsSel.DataValueField;
                ddlCodActoAdministrativo.DataBind();
            }
            
        }

        protected override void OnInit(System.EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
			//Eventos a los que reacciona la página actual
			this.btnAceptar.Click += new System.EventHandler(this.btnAceptar_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			this.Init += new System.EventHandler(this.CompensatorioDisfruteMasivoUC_Init);
		}

        /// <summary>
        /// Aceptar crea el proceso masivo de disfrute de compensatorios de acuerdo a los datos especificados
        /// </summary>
        private void btnAceptar_Click(object sender, System.EventArgs e)
        {
            try
            {
                lblMensajes.Text = "";
                string Xml;
                string Mensaje;
                string TipoDisfrute;
                long NumLiquidacion;
                bool EnLinea;
                DateTime Fecha;
                decimal Porcentaje;
                object CodActoAdm = DBNull.Value;
                object ActoAdmFecha = DBNull.Value;
                object ActoAdmNumero = DBNull.Value;
                //Validando Formulario
                ValidarFormulario();

                //Creando parametros de entrada
                TipoDisfrute = ddlTipoDisfrute.SelectedValue;
                Fecha = DateTime.Parse(txtFechaLiquidacion.Text);
                Porcentaje = decimal.Parse(txtPorcentaje.Text);
                // An empty selection, date or number is sent as DBNull.
                if (ddlCodActoAdministrativo.SelectedValue != "")
                    CodActoAdm = ddlCodActoAdministrativo.SelectedValue;
                if (txtActoAdministrativoFecha.Text != "")
                    ActoAdmFecha = txtActoAdministrativoFecha.Text;
                if (txtActoAdministrativoNumero.Text != "")
                    ActoAdmNumero = txtActoAdministrativoNumero.Text;

                // Setting 151, read with "N" as its default, picks the path. "S" queues the job
                // for background processing, and any other value, including the default, runs it
                // now.
                EnLinea = Motor.LeerConfiguracion(151, "N") != "S";
                if (EnLinea)
                {
                    CompensatorioDisfrutePrc oProceso = new CompensatorioDisfrutePrc(Motor);
                    // Inicializar runs on this request, before the thread starts, so its failures
                    // are shown in lblMensajes. Errors inside Ejecutar are not caught here.
                    NumLiquidacion = oProceso.Inicializar(TipoDisfrute, Fecha, Porcentaje, CodActoAdm, ActoAdmFecha, ActoAdmNumero);
                    // Ejecutar runs on a separate thread, and the request goes on to redirect
                    // without waiting for it.
                    Thread Prueba = new System.Threading.Thread(new System.Threading.ThreadStart(oProceso.Ejecutar));
                    Prueba.Start();
                }
                else
                {
                    // The queued job carries the same parameters as the direct path, serialized to
                    // XML.
                    ParamCompensatorioDisfrute Param = new ParamCompensatorioDisfrute(TipoDisfrute, Fecha, Porcentaje, CodActoAdm, ActoAdmFecha, ActoAdmNumero);
                    Xml = EVROLIN.HG.Comun.Xml.Serializar(Param);

                    ProcesoEstadoBD clsBD = new ProcesoEstadoBD(Motor);
                    // The try/finally disposes clsBD even when Insertar throws.
                    try
                    {
                        //Creando Descripcion manualmente para evitar caracteres especiales"\" y "{" que hace salir al xml
                        Mensaje = String.Format("Disfrute de Compensatorios. Tipo Disfrute={0}, Fecha Liquidacion={1}, Porcentaje Disfrute={2}", TipoDisfrute, Fecha.ToShortDateString(), Porcentaje);
                        clsBD.Insertar(Mensaje, "DCO", Xml);
                    }
                    finally
                    {
                        //Dispose a la clase de conexion de la base de datos
                        if (clsBD != null)
                            clsBD.Dispose();
                    }
                }
                // Both paths end on the process status screen.
                RedireccionDesdeCRUD("Default.aspx?IdControl=HG/ProcesoEstadoUC&IDMM=PR&Modo=I");
            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioDisfruteMasivoUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = EVROLIN.HG.Proceso.UtilHGPrc.EventoCatch(Motor, ex, "CL", "CompensatorioDisfruteMasivoUC");
            }
        }

        /// <summary>
        /// Valida todo el formulario para que cumpla con los requisitos antes de aceptar
        /// </summary>
        private void ValidarFormulario()
        {
            // The checks run in this order so the percentage is confirmed numeric before it is
            // parsed.
            if (!Validar.EsFecha(txtFechaLiquidacion.Text))
                throw new ApplicationException("La fecha de liquidacion NO es valida");
            if (!Validar.EsNumero(txtPorcentaje.Text))
                throw new ApplicationException("El porcentaje de disfrute NO es valido");
            // The range 1 to 100 is inclusive: 0 and 101 fail, and 100 passes.
            if (decimal.Parse(txtPorcentaje.Text) < 1 || decimal.Parse(txtPorcentaje.Text) > 100)
                throw new ApplicationException("El porcentaje de disfrute debe estar entre 1 y 100");
            if (!EsEntero(decimal.Parse(txtPorcentaje.Text)))
                throw new ApplicationException("El porcentaje de disfrute debe ser un valor entero");
            if (txtActoAdministrativoFecha.Text != "")
                if (!Validar.EsFecha(txtActoAdministrativoFecha.Text))
                    throw new ApplicationException("La fecha de acto administrativo NO es valida");
        }

        /// <summary>
        /// Permite revisar que el valor decimal que recibe corresponde a un dato entero o no
        /// </summary>
        /// <param name="Valor">Objeto decimal que se va a evaluar</param>
        /// <returns></returns>
        private bool EsEntero(decimal Valor)
        {
            try
            {
                // The value counts as whole only if its text parses as an int. 50 passes and 50.5
                // fails. A value parsed from "50.0" keeps its scale, prints as "50.0" and also
                // fails.
                int Aux = int.Parse(Valor.ToString());
                return true;
            }
            catch (Exception)
            {

                return false;
            }        
        }

        /// <summary>
        /// Evento Init de la página actual
        /// </summary>
        private void CompensatorioDisfruteMasivoUC_Init(object sender, System.EventArgs e)
        {
            //Se inician las variables requeridas para esta página
            Motor = new Motor((Certificado)this.Page.Session["Certificado"]);
        }

        #region IUserControl Miembros

        public override void Configuracion()
        {
            base.ConfigurarBotones(false, true, true, true);
        }
        #endregion

    }
}
