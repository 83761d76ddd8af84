/*
 * Provides the search filter for pensioners: employee code, pension type code, pensioner type and
 * a shared-pension check. Buscar validates the codes and asks PensionadoBD for a command built
 * from the criteria. It then hands that command to the embedded FiltroEstandarUC, which loads the
 * results and also does the export. The TextChanged handlers fill in the employee and pension type
 * names, and their messages can block the search run in the same postback.
 */
#region

using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web;

using System.Data;
using EvbeLio.PP.BD;
using System.Collections.Generic;
using EvbeLio.PP.Proceso;
#endregion

namespace EvbeLio.PP.Web
{
    public abstract class PensionadoFltUC : IUserControlFiltro
    {
        #region Controles

        protected TextBox txtCodEmpleado;
        protected Button btnCodEmpleado;
        protected TextBox txtEmpleado;
        protected TextBox txtCodTipoPension;
        protected TextBox txtTipoPension;
        protected DropDownList ddlTipoPensionado;
        protected CheckBox chkEsCompartida;
        protected Label lblMensajes;
        protected Button btnCodTipoPension;
        protected Button btnBuscar;

        #endregion
        #region Campos propios

        Motor Motor;
        /// <summary>
        /// "S" when the shared-pension box is checked, DBNull when it is not, so unchecked sends no
        /// value and not a "no" value.
        /// </summary>
        object oEsCompartida;
        /// <summary>
        /// Error text for the pension-type lookup; the handler also has a local sMensaje that holds
        /// the type name.
        /// </summary>
        string sMensaje;
        /// <summary>
        /// Found by its ID during Init; it runs the filter command and does the export.
        /// </summary>
        FiltroEstandarUC _filtroEstandarUC;

        #endregion
        #region Eventos

        private void Page_Load(object sender, System.EventArgs e)
        {
            lblMensajes.Text = "";
            Page.RegisterStartupScript("Buscar", BuscarJs.Buscar());
            btnCodEmpleado.Attributes.Add("onclick", BuscarJs.BuscarEmpleado01Il("", txtCodEmpleado.ClientID, txtEmpleado.ClientID));
            // This lookup uses the postback variant, so picking a pension type posts back and can
            // raise txtCodTipoPension_TextChanged.
            btnCodTipoPension.Attributes.Add("onclick", BuscarJs.BuscarTipoPensionConPostBackIl("", txtCodTipoPension.ClientID, txtTipoPension.ClientID));
            if (!Page.IsPostBack)
            {
                TipoPensionadoLsSel TipoPensionadoLsSel = new TipoPensionadoLsSel(Motor,true);
                TipoPensionadoLsSel.CargarDatos();
                ddlTipoPensionado.DataSource = TipoPensionadoLsSel.DataSource;
                ddlTipoPensionado.DataTextField = TipoPensionadoLsSel.DataTextField;
                ddlTipoPensionado.DataValueField = TipoPensionadoLsSel.DataValueField;
                ddlTipoPensionado.DataBind();
            }
        }

        private void PensionadoUC_Init(object sender, System.EventArgs e)
        {
            Motor = new Motor((Certificado)Page.Session["Certificado"]);
            _filtroEstandarUC = (FiltroEstandarUC)this.FindControl("FiltroEstandarUC1");
        }
        #endregion
        #region Codigo generado por el Diseñador de Web Forms

        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: esta llamada es exigida por el Diseñador de Web Forms ASP.NET.
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCodEmpleado.TextChanged += new System.EventHandler(this.txtCodEmpleado_TextChanged);
            this.txtCodTipoPension.TextChanged += new System.EventHandler(this.txtCodTipoPension_TextChanged);
            this.btnBuscar.Click += new System.EventHandler(this.btnBuscar_Click);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.PensionadoUC_Init);

        }

        #endregion
        private void CargarDataGrid()
        {
            // Computed on each search from the current checkbox state.
            if (chkEsCompartida.Checked)
                oEsCompartida = "S";
            else
                oEsCompartida = System.DBNull.Value;
            using (PensionadoBD PensionadoBD = new PensionadoBD(Motor))
            {
                // The codes are passed as raw text, which btnBuscar_Click has already checked as
                // blank or numeric.
                System.Data.IDbCommand oComando = PensionadoBD.CargarFiltro(txtCodEmpleado.Text, txtCodTipoPension.Text, ddlTipoPensionado.SelectedItem.Value, oEsCompartida);
                _filtroEstandarUC.CargarDatosCommand(oComando);
            }
        }

        /// <summary>
        /// Blank codes are allowed and mean no criterion. The second check overwrites the first, so
        /// when both codes are invalid the pension-type message is shown.
        /// </summary>
        private void btnBuscar_Click(object sender, System.EventArgs e)
        {
            string sMensaje = "";
            using (var ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
            {
                if (txtCodEmpleado.Text != "" && !Validar.EsNumero(txtCodEmpleado.Text))
                    sMensaje = "El Codigo del Empleado no es valido";

                if ((txtCodTipoPension.Text != "") && (!Validar.EsNumero(txtCodTipoPension.Text)))
                    sMensaje = "El Codigo del Tipo de pension no es valido";
            }
            if (sMensaje == "")
            {
                try
                {
                    // Page_Load clears the label, and ASP.NET raises TextChanged before Click, so
                    // a failed name lookup in this same postback stops the search.
                    if (lblMensajes.Text == "")
                    {
                        CargarDataGrid();
                    }
                }
                catch (ApplicationException eAp)
                {
                    lblMensajes.Text = eAp.Message;
                }
                catch (Exception eGen)
                {
                    lblMensajes.Text = eGen.Message;
                }
            } else lblMensajes.Text = sMensaje;
        }

        /// <summary>
        /// sMensaje holds the looked-up name and sMensaje1 the error. A blank code clears the name
        /// with no message, and a numeric code that is not found shows the invalid-code message.
        /// </summary>
        private void txtCodEmpleado_TextChanged(object sender, System.EventArgs e)
        {
            string sMensaje = "";
            string sMensaje1 = "";
            using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                if (txtCodEmpleado.Text != "" && Validar.EsNumero(txtCodEmpleado.Text))
                    sMensaje = ClasesGeneralesBD.ValidaEmpleado(decimal.Parse(txtCodEmpleado.Text));

            txtEmpleado.Text = "";
            if ((txtCodEmpleado.Text != "") && (!Validar.EsNumero(txtCodEmpleado.Text)))
                sMensaje1 = "El Codigo del Empleado no es valido";
            if ((sMensaje1 == "") && (txtCodEmpleado.Text != ""))
            {
                if (sMensaje != "")
                {
                    txtEmpleado.Text = sMensaje;
                }
                else
                {
                    sMensaje1 = "El Codigo del Empleado no es valido";
                }
            }
            lblMensajes.Text = sMensaje1;
        }

        private void txtCodTipoPension_TextChanged(object sender, System.EventArgs e)
        {
            string sMensaje = "";
            // The local sMensaje receives the type name from ValidaTipoPension, while
            // this.sMensaje carries the error text that ends up in the label.
            using (ClasesGeneralesBD ClasesGeneralesBD = new ClasesGeneralesBD(Motor))
                if (txtCodTipoPension.Text != "" && Validar.EsNumero(txtCodTipoPension.Text))
                    sMensaje = ClasesGeneralesBD.ValidaTipoPension(decimal.Parse(txtCodTipoPension.Text));
                else
                    this.sMensaje = "El Codigo del tipo de pension no es valido";
            lblMensajes.Text = "";
            txtTipoPension.Text = "";
            // Resets the error so only the checks below decide the message. Example: a code that
            // is not found gives the invalid message, and a blank code gives none.
            this.sMensaje = "";
            if ((txtCodTipoPension.Text != "") && (!Validar.EsNumero(txtCodTipoPension.Text)))
                this.sMensaje = "El Codigo del tipo de pension no es valido";
            if ((this.sMensaje == "") && (txtCodTipoPension.Text != ""))
            {
                if (sMensaje != "")
                    txtTipoPension.Text = sMensaje;
                else
                    this.sMensaje = "El Codigo del tipo de pension no es valido";
            }
            lblMensajes.Text = this.sMensaje;
        }

        public override void Configuracion()
        {
            ConfigurarBotones(false, true, true);
        }

        public override void Eliminar(Dictionary<string, string> ParametrosReservados)
        {
            // The record is chosen by the NUMVINCULACION entry of the reserved parameters; a
            // missing key makes the dictionary lookup throw.
            decimal dNumVinculacion = Convert.ToDecimal(ParametrosReservados["NUMVINCULACION"]);
            using (PensionadoPrc PensionadoPrc = new PensionadoPrc(Motor))
            {
                PensionadoPrc.Borrar(dNumVinculacion);
            }
            // Set only after Borrar returns; an exception from the delete reaches the caller
            // without this message.
            lblMensajes.Text = "Registro Eliminado";
        }
        public override void Exportar()
        {
            _filtroEstandarUC.Exportar();
        }

        public override void Descargar(Dictionary<string, string> ParametrosReservados)
        {
            // This filter has no download; every call throws NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
