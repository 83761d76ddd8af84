/*
 * Filter control that lists records for one employee and one of that employee's vinculaciones,
 * shown through FiltroEstandarUC1. Page_Load registers the lookup script and sets the employee
 * button's onclick to a postback lookup aimed at txtCodEmpleado. When the code changes,
 * txtCodEmpleado_TextChanged checks the employee and fills or clears ddlVinculacion.
 * btnBuscar_Click requires a numeric code and a selected vinculación before CargarDataGrid gets a
 * command from SentenciaBD and passes it to the grid. Eliminar deletes by the CODSENTENCIA key and
 * reloads the grid, and Exportar hands off to the same grid control.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web;  
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;

namespace EvbeLio.CL.Web
{
    /// <summary>
    /// Clase para el manejo de la tabla SentenciaUC
    /// </summary>
    /// <remarks>
    /// Nombre del Archivo SentenciaFltUC.ascx.cs
    /// Nombre del Programa CL.Modelo.Web/SentenciaFltUC.ascx
    /// Entidad relacionada TCL.Sentencia_TCL
    /// Descripcion Especificacion de los Campos
    /// </remarks>
    public class SentenciaFltUC : IUserControlFiltro
    {
        #region "Controles"
        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected Button btnBuscar;
        protected Label lblMensajes;
        protected DropDownList ddlVinculacion;
        protected FiltroEstandarUC FiltroEstandarUC1;
        #endregion "Controles"
        #region "Variables Globales"
        Motor Motor;

        #endregion "Variables Globales" 
        #region "Metodos de la Pagina"
        
        private void Page_Load(object sender, EventArgs e)
        {
            // Runs on every load, so the script is still present after postbacks. A key already
            // registered on the page is not added a second time.
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            // ClientID is used so the script addresses the rendered element. The same id is given
            // as both the code and the description target.
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleadoConPostBackIl("", txtCodEmpleado.ClientID, txtCodEmpleado.ClientID));
        }
        void SentenciaFltUC_Init(object sender, EventArgs e)
        {
            
            // Runs from Init, before Page_Load and the event handlers that use Motor.
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
        }

        /// <summary>
        /// InitializeComponent must attach SentenciaFltUC_Init before base.OnInit raises Init, or
        /// Motor would never be created.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: llamada requerida por el Diseñador de Web Forms ASP.NET.
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        ///		Método necesario para admitir el Diseñador; no se puede modificar
        ///		el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.SentenciaFltUC_Init);
        }
        /// <summary>
        /// Procedimiento que Carga los datos en el Control DataGrid
        /// </summary>
        void CargarDataGrid()
        {
            try
            {
                using (SentenciaBD oSentenciaBD = new SentenciaBD(Motor))
                {
                    
                    // The command is built from the current box text and selected value, so every
                    // reload, including the one after a delete, reflects what is on screen.
                    IDbCommand cmb = oSentenciaBD.CargarFiltroII(txtCodEmpleado.Text, ddlVinculacion.SelectedValue);
                    // The BD object is disposed only after the grid has taken the command.
                    FiltroEstandarUC1.CargarDatosCommand(cmb);
                }

            }
            catch (ApplicationException ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "SentenciaFltUC");
            }
            catch (Exception ex)
            {
                lblMensajes.Text = UtilHGPrc.EventoCatch(Motor, ex, "CL", "SentenciaFltUC");
            }
        }

        private void txtCodEmpleado_TextChanged(object sender, EventArgs e)
        {
            
            string sError = "";
            lblMensajes.Text = "";
            string sNoArticulo = "";
           
            using(ClasesGeneralesBD oClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                // An empty or non-numeric code clears the list and skips the database check.
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                {
                    sError = oClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));
                    // A non-empty result from ValidaEmpleado is the branch that loads that
                    // employee's vinculaciones into ddlVinculacion; an empty result clears the
                    // list instead.
                    if (sError != "")
                    {
                        // VinculacionesLsSel2 supplies the data source and the text and value
                        // field names, so the list binds without naming columns here.
                        VinculacionesLsSel2 ls = new VinculacionesLsSel2(Motor, false, long.Parse(txtCodEmpleado.Text));
                        ls.CargarDatos();
                        ddlVinculacion.DataSource = ls.DataSource;
                        ddlVinculacion.DataTextField = ls.DataTextField;
                        ddlVinculacion.DataValueField = ls.DataValueField;
                        ddlVinculacion.DataBind();
                    }
                    else
                    {
                        ddlVinculacion.Items.Clear();
                        sNoArticulo = "El Empleado no existe";
                    }
                }
                else
                {
                    ddlVinculacion.Items.Clear();
                    sNoArticulo = "El Código del Empleado no es válido";
                }

            }
        }

        private void btnBuscar_Click(object sender, EventArgs e)
        {
            // Checks run in order: missing code, then non-numeric code, then an empty selection.
            // An empty selection is how a failed employee check shows up here, since
            // txtCodEmpleado_TextChanged leaves the list empty in that case.
            if (string.IsNullOrEmpty(txtCodEmpleado.Text))
            {
                lblMensajes.Text = "Se Requiere El Codigo del Empleado";
                return;
            }
            else if(!Validar.EsNumero(txtCodEmpleado.Text))
            {
                lblMensajes.Text = "El codigo del empleado debe ser numerico.";
                return;
            }
            else if (Validar.EsNumero(txtCodEmpleado.Text) && string.IsNullOrEmpty(ddlVinculacion.SelectedValue))
            {
                lblMensajes.Text = "El empleado no existe.";
                return;
            }

                
            CargarDataGrid();	
			
        }

        #endregion "Metodos de la Pagina"

        #region "Metodos de IUserControlFiltro"
        public override void Configuracion()
        {
            //Muestra u Oculta los botones que hacen falta
            ConfigurarBotones(false, true, true);

        }

        /// <summary>
        /// Proceso que manda a eliminar un registro en la tabla Sentencia_TCL
        /// </summary>
        /// <param name="ParametrosReservados">Llaves del registro que se desea eliminar</param>
        public override void Eliminar(Dictionary<string, string>  ParametrosReservados)
        {
            // Reading a missing CODSENTENCIA key from the dictionary throws KeyNotFoundException,
            // and nothing here catches it.
            string sCodSentencia = ParametrosReservados["CODSENTENCIA"];
            using (SentenciaBD oSentenciaBD = new SentenciaBD(Motor))
            {
                // The text returned by Eliminar is shown as is, and the grid is then reloaded with
                // the current filter.
                lblMensajes.Text = oSentenciaBD.Eliminar(sCodSentencia);
                CargarDataGrid();
            }
        }
        public override void Exportar()
        {
            FiltroEstandarUC1.Exportar();
        }
        #endregion "Metodos de IUserControlFiltro"
    }
}
