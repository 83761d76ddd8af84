/*
 * Builds a payroll payment receipt for the signed-in user. The Init handler creates a Motor from
 * the session certificate. Page_Load then reads the payroll code and link number left in session,
 * loads the employee header and settlement lines through ConsultaLiquidacionBD, fills the labels
 * and binds the settlement grid. Binding runs dtgLiquidacion_ItemDataBound once per row: it
 * formats each line and adds its income and deduction amounts into page fields, and the footer row
 * turns those sums into the net. Numbered configuration keys read through Motor.LeerConfiguracion
 * show or hide most panels, with S meaning on.
 */
#region

using System;
using System.Linq;
using System.Web.UI.WebControls;
using EvbeLio.EL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Web;
using System.Data;

#endregion

namespace EvbeLio.EL
{
    public class ComprobantePago : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label lblEmpresa;
        protected System.Web.UI.WebControls.Label lblCentroCosto;
        protected System.Web.UI.WebControls.Label lblhCentroCosto;
        protected System.Web.UI.WebControls.Label lblCargo;
        protected System.Web.UI.WebControls.Label lblMarcaAgua;
        protected System.Web.UI.WebControls.Label lblhCargo;
        protected System.Web.UI.WebControls.Label lblPeriodoPago;
        protected System.Web.UI.WebControls.Label lblEsquema;
        protected System.Web.UI.WebControls.Label lblhEsquema;
        protected System.Web.UI.WebControls.Label lblhBasico;
        protected System.Web.UI.WebControls.Label lblBasico;
        protected System.Web.UI.WebControls.Label lblFecha;
        protected System.Web.UI.WebControls.DataGrid dtgLiquidacion;
        protected System.Web.UI.WebControls.Label lblNitEmpresa;
        protected System.Web.UI.WebControls.Label lblEmpleado;
        protected System.Web.UI.WebControls.Label lblDocumento;
        protected System.Web.UI.WebControls.Label lblNeto;
        protected System.Web.UI.WebControls.Label lblMensaje;
        protected System.Web.UI.WebControls.Label lblFechaGeneracion;
        protected System.Web.UI.WebControls.Image ImgLogoEmpresa;
        protected System.Web.UI.WebControls.Panel pnlCentroCosto;
        protected System.Web.UI.WebControls.Panel pnlDependencia;
        protected System.Web.UI.WebControls.Panel pnlBanco;
        protected System.Web.UI.WebControls.Panel pnlEncargo;
        protected System.Web.UI.WebControls.Panel pnlCuentaBancaria;
        protected System.Web.UI.WebControls.Panel pnlBasicoEncargo;
        protected System.Web.UI.WebControls.Panel pnlContinuidad;
        protected System.Web.UI.WebControls.Panel pnlUbicacionEncargo;
        protected System.Web.UI.WebControls.Panel pnlFechaContinuidad;
        protected System.Web.UI.WebControls.Panel pnlGradoEncargo;
        protected System.Web.UI.WebControls.Panel pnlFondos;
        protected System.Web.UI.WebControls.Panel pnlNovedades;
        protected System.Web.UI.WebControls.Panel pnlPuntos;
        protected System.Web.UI.WebControls.Panel pnlMensaje;
        protected System.Web.UI.WebControls.Panel pnlCupoDisponible;
        protected System.Web.UI.WebControls.Label lblCupoDisponible;
        protected System.Web.UI.WebControls.Label lblCupoDisponible1;
        protected System.Web.UI.WebControls.Panel pnlVinculacion;
        protected System.Web.UI.WebControls.Panel pnlCentroCostoEncargo;

        /// <summary>
        /// Entity number taken from the certificate in ComprobantePago_Init; Page_Load builds the
        /// logo path from it, so entity 12 gives img/12.jpg.
        /// </summary>
        private String sEnt;
        private String sDiasLaborados;
        private String sEncargo;
        private String sGradoEncargo;
        private String sContinuidadEmpresa;
        /// <summary>
        /// Payroll code from session; its first six characters are read as year and month, so
        /// 202403 means March 2024.
        /// </summary>
        private String sCodNomina;
        /// <summary>
        /// Link number parsed from session. It is passed to the settlement query and the
        /// labour-situation lookup, and shown when the security pair checked near the end of
        /// Page_Load allows it.
        /// </summary>
        private decimal dNumVinculacion;
        private decimal dCodEmpleado;
        /// <summary>
        /// Running totals of column 7 (income) and column 8 (deductions) over the bound rows.
        /// Page_Load zeroes them before binding, and the footer row reads them.
        /// </summary>
        private decimal dSumIng;
        private decimal dSumEgr;
        /// <summary>
        /// Income minus deductions, computed in the footer row and shown in lblNeto.
        /// </summary>
        private decimal dNeto;
        private decimal dPuntos;
        private DateTime dtFechaIniNomina;
        private DateTime dtFechaFinNomina;
        private String sFechaFinNomina;

        protected System.Web.UI.WebControls.Label lblCuentaBancaria;
        protected System.Web.UI.WebControls.Label lblBanco;
        protected System.Web.UI.WebControls.Label lblGrado;
        protected System.Web.UI.WebControls.Label lblhGrado;
        protected System.Web.UI.WebControls.Label lblCuenta;
        protected System.Web.UI.WebControls.Label lblBanco1;
        protected System.Web.UI.WebControls.Label lblNivContratacion2;
        protected System.Web.UI.WebControls.Label lblNivContratacion;
        protected System.Web.UI.WebControls.Label lblEncargo;
        protected System.Web.UI.WebControls.Label lblEncargo1;
        protected System.Web.UI.WebControls.Label lblGradoEncargo;
        protected System.Web.UI.WebControls.Label lblGradoEncargo1;
        protected System.Web.UI.WebControls.Label lblBasicoEncargo;
        protected System.Web.UI.WebControls.Label lblBasicoEncargo1;
        protected System.Web.UI.WebControls.Label lblCentroCosto1;
        protected System.Web.UI.WebControls.Label lblDependencia;
        protected System.Web.UI.WebControls.Label lblFondos;
        protected System.Web.UI.WebControls.Label lblNovedades;
        protected System.Web.UI.WebControls.Label lblDependencia1;
        protected System.Web.UI.WebControls.Label lblFondo;
        protected System.Web.UI.WebControls.Label lblNovedad;
        protected System.Web.UI.WebControls.Label lblUbicacionEncargo;
        protected System.Web.UI.WebControls.Label lblUbicacionEncargo1;
        protected System.Web.UI.WebControls.Label lblContinuidad1;
        protected System.Web.UI.WebControls.Label lblContinuidad;
        protected System.Web.UI.WebControls.Label lblFechaContinuidad1;
        protected System.Web.UI.WebControls.Label lblFechaContinuidad;
        protected System.Web.UI.WebControls.Label lblPunto;
        protected System.Web.UI.WebControls.Label lblPuntos;
        protected System.Web.UI.WebControls.Label lblVinculacion1;
        protected System.Web.UI.WebControls.Label lblVinculacion;
        protected System.Web.UI.WebControls.Label lblCentroCostoEncargo1;
        protected System.Web.UI.WebControls.Label lblCentroCostoEncargo;

        /// <summary>
        /// Created in the Init handler from the session certificate; every configuration read,
        /// query object and audit call in this page goes through it, so it must exist before
        /// Page_Load runs.
        /// </summary>
        private Motor Motor;
        /// <summary>
        /// Set from configuration 5029 before the grid is bound, because the row handler uses it to
        /// hide column 5 and blank column 6; a missing key defaults to N, which makes it false.
        /// </summary>
        private Boolean bMostrarUnidadesValorBase;
        
        #region Métodos

        #region Eventos
        
        private void Page_Load(object sender, System.EventArgs e)
        {
            this.ImgLogoEmpresa.ImageUrl = "img/" + sEnt + ".jpg";
            this.bMostrarUnidadesValorBase = this.Motor.LeerConfiguracion(5029, "N") == "S" ? true : false;
            #region Declaración de variables

            DataTable dtDatosEmpleado;

            decimal dBasico;
            decimal dBasicoEncargo;
            String sCopiaRetencion = "";

            DateTime dtFechaInicio;
            DateTime dtFechaFin;

            // Totals restart at zero on every request, since the row handler only adds to them.
            this.dSumIng = 0;
            this.dSumEgr = 0;
            #endregion

            ConsultaLiquidacionBD oConsultaLiquidacionBD = new ConsultaLiquidacionBD(this.Motor);
            
            // Set by ConsultaLiquidacionFltUC when a row is chosen; a missing session value throws
            // here.
            sCodNomina = Session["CodNomina"].ToString();

            // Year and month come from the first six characters: 202403 gives 2024 and 3; a
            // shorter code or one with non-digits throws.
            Int32 iAnio = Int32.Parse(sCodNomina.Substring(0, 4));
            Int32 iMes = Int32.Parse(sCodNomina.Substring(4, 2));            

            dtFechaIniNomina = new DateTime(iAnio, iMes, 1);
            // The period runs from the first to the last day of that month, e.g. 1 to 31 March
            // 2024; the end date later drives the points lookup.
            dtFechaFinNomina = Fecha.UltimoDiaMes(dtFechaIniNomina);
            sFechaFinNomina = dtFechaFinNomina.ToShortDateString();
            dNumVinculacion = decimal.Parse(Session["NumVinculacion"].ToString());

            // Configuration 6044 lists dependency codes for the query; its default is a single
            // code that is already quoted.
            string sConserDispoNominaDependencia = Motor.LeerConfiguracion(6044, "'DISPO'");
            // A comma-separated value is rebuilt as quoted codes, so A, B becomes 'A', 'B'.
            if (sConserDispoNominaDependencia.Contains(","))
            {
                string[] codigos = sConserDispoNominaDependencia.Split(',');
                sConserDispoNominaDependencia = string.Empty;
                for (int i = 0; i < codigos.Length; i++)
                {
                    sConserDispoNominaDependencia += "'" + codigos[i].Trim() + "'";
                    if (i < codigos.Length - 1)
                        sConserDispoNominaDependencia += ", ";
                }
            }
            else if (!sConserDispoNominaDependencia.Contains("'"))
            {
                sConserDispoNominaDependencia = "'" + sConserDispoNominaDependencia + "'";
            }

            // Fills dsDatosEmpleado and dsLiquidacion on the query object; the user number in the
            // certificate must parse as a decimal.
            oConsultaLiquidacionBD.CargarLiquidacion(
                sCodNomina,
                decimal.Parse(this.Motor.Certificado.Usuario),
                dNumVinculacion,
               sConserDispoNominaDependencia);

            #region Carga Datos Empleado

            // All header data comes from the first row; an empty table throws on Rows[0].
            dtDatosEmpleado = oConsultaLiquidacionBD.dsDatosEmpleado.Tables["DatosEmpleado"];

            dCodEmpleado = Convert.ToDecimal(dtDatosEmpleado.Rows[0]["CodEmpleado"]);

            this.lblEmpresa.Text = dtDatosEmpleado.Rows[0]["Empresa"].ToString();
            this.lblNitEmpresa.Text = dtDatosEmpleado.Rows[0]["NitEmpresa"].ToString();
            this.lblEmpleado.Text = dtDatosEmpleado.Rows[0]["Empleado"].ToString();
            this.lblEsquema.Text = dtDatosEmpleado.Rows[0]["Esquema"].ToString();
            this.lblCentroCosto.Text = dtDatosEmpleado.Rows[0]["CentroCosto"].ToString();
            this.lblDependencia1.Text = dtDatosEmpleado.Rows[0]["Dependencia"].ToString();
            this.lblDocumento.Text = dtDatosEmpleado.Rows[0]["Documento"].ToString();
            this.lblCargo.Text = dtDatosEmpleado.Rows[0]["Cargo"].ToString();
            // A null or DBNull quota shows 0, and so does any value of zero or less. A positive
            // quota gets grouping and two decimals, e.g. 1234.5 as 1,234.50 where the culture
            // groups with commas.
            if (dtDatosEmpleado.Rows[0]["CupoDisponible"] != null && !dtDatosEmpleado.Rows[0]["CupoDisponible"].Equals(DBNull.Value))
            {
                decimal dCupoDisponible = Convert.ToDecimal(dtDatosEmpleado.Rows[0]["CupoDisponible"]);
                if (dCupoDisponible > 0)
                    this.lblCupoDisponible.Text = dCupoDisponible.ToString("##,##0.00");
                else
                    this.lblCupoDisponible.Text = "0";
            }
            else
                this.lblCupoDisponible.Text = "0";

            dBasico = Convert.ToDecimal(dtDatosEmpleado.Rows[0]["Basico"]);
            this.lblBasico.Text = dBasico.ToString("##,##0.00");

            // Direct casts, so both dates must be non-null DateTime values.
            dtFechaInicio = (DateTime)dtDatosEmpleado.Rows[0]["FechaIni"];
            dtFechaFin = (DateTime)dtDatosEmpleado.Rows[0]["FechaFin"];
            // Gives e.g. 1 Mar 2024 a 31 Mar 2024; month abbreviations follow the current culture.
            this.lblPeriodoPago.Text = dtFechaInicio.ToString("d MMM yyyy") + " a " + dtFechaFin.ToString("d MMM yyyy");

            this.lblCuentaBancaria.Text = dtDatosEmpleado.Rows[0]["NumCuenta"].ToString();
            this.lblBanco.Text = dtDatosEmpleado.Rows[0]["Banco"].ToString();
            // Configuration 6265 switches to the alternate grade code; the encargo grade below
            // uses the same switch.
            this.lblGrado.Text = Motor.LeerConfiguracion(6265, "N") == "S" ? dtDatosEmpleado.Rows[0]["CODALTERNOGRADO"].ToString() : dtDatosEmpleado.Rows[0]["Grado"].ToString();

            this.lblNovedades.Text = dtDatosEmpleado.Rows[0]["Novedades"].ToString();
            this.lblFondos.Text = dtDatosEmpleado.Rows[0]["Fondos"].ToString();
            this.lblNivContratacion2.Text = dtDatosEmpleado.Rows[0]["NivelContratacion"].ToString();
            // The generation time uses a 12-hour clock (hh) with no AM/PM marker.
            this.lblFecha.Text = DateTime.Now.ToString("dd MMM yyyy hh:mm");
            this.lblUbicacionEncargo1.Text = dtDatosEmpleado.Rows[0]["DependenciaEncargo"].ToString();
            this.lblCentroCostoEncargo.Text = dtDatosEmpleado.Rows[0]["CentroCostoEncargo"].ToString();
            
            #region leer marca de agua insolvente
            // Compared with X in ConfigurarEtiquetasInsolvente to decide the watermark.
            String EsInsolvente = dtDatosEmpleado.Rows[0]["ESINSOLVENTE"].ToString();
            #endregion


            // The two messages are joined with a BR tag so they render on separate lines.
            lblMensaje.Text = dtDatosEmpleado.Rows[0]["MensajePrLiq"] + "<BR>" +
                              dtDatosEmpleado.Rows[0]["MensajeBsLiq"];

            this.lblPuntos.Text = dPuntos.ToString();

            #endregion

            // DataBind raises ItemDataBound for every data row and then the footer, so the totals
            // and lblNeto are complete when the call returns.
            this.dtgLiquidacion.DataSource = oConsultaLiquidacionBD.dsLiquidacion;
            this.dtgLiquidacion.DataMember = "Liquidacion";
            this.dtgLiquidacion.DataBind();

            // Records an audit entry for this user with the payroll code viewed.
            this.Motor.Auditoria.Pista(Decimal.Parse(this.Motor.Certificado.Usuario), "EL", "CompPago", "C", "CodNomina=" + sCodNomina);




            #region Configurar Panel Continuidad

            this.sContinuidadEmpresa = dtDatosEmpleado.Rows[0]["codempresacontinuidad"].ToString();
            this.lblContinuidad.Text = this.sContinuidadEmpresa;

            // Configuration 1123 shows the continuity block; the date block below needs the same
            // key plus a non-empty date.
            if (Motor.LeerConfiguracion(1123, "N") == "S")
            {
                this.pnlContinuidad.Visible = true;
                this.lblContinuidad.Visible = true;
                this.lblContinuidad1.Visible = true;
                this.lblFechaContinuidad1.Visible = true;
            }
            else
            {
                this.pnlContinuidad.Visible = false;
                this.lblContinuidad.Visible = false;
                this.lblContinuidad1.Visible = false;
                this.lblFechaContinuidad1.Visible = false;
            }

            #endregion

            #region Configurar Panel Fecha Desde Continuidad
            // DBNull prints as an empty string, so a missing date never reaches the cast on the
            // next line.
            if (Motor.LeerConfiguracion(1123, "N") == "S" && dtDatosEmpleado.Rows[0]["continuidadfecha"].ToString() != "")
            {
                DateTime dtContDesde = (DateTime)dtDatosEmpleado.Rows[0]["continuidadfecha"];
                this.pnlFechaContinuidad.Visible = true;
                this.lblFechaContinuidad.Text = dtContDesde.ToString("d MMM yyyy");
                this.lblFechaContinuidad.Visible = true;
            }
            else
            {
                this.pnlFechaContinuidad.Visible = false;
                this.lblFechaContinuidad.Visible = false;
            }
            #endregion

            #region Configurar Panel Banco

            // Si se desea visualizar el nombre del banco en la consulta de liquidación

            if (Motor.LeerConfiguracion(1023, "N") == "S")
            {
                this.pnlBanco.Visible = true;
                this.lblBanco.Visible = true;
                this.lblBanco1.Visible = true;
                this.pnlCuentaBancaria.Visible = true;
                this.lblCuenta.Visible = true;
                this.lblCuentaBancaria.Visible = true;
            }
            else
            {
                this.pnlBanco.Visible = false;
                this.lblBanco.Visible = false;
                this.lblBanco1.Visible = false;
                this.pnlCuentaBancaria.Visible = false;
                this.lblCuenta.Visible = false;
                this.lblCuentaBancaria.Visible = false;
            }

            #endregion

            #region Configurar Panel Encargo

            // Configuration 1036 enables the encargo block, which also needs a non-empty
            // DependenciaEncargo from the employee row, already copied into lblUbicacionEncargo1.
            if (Motor.LeerConfiguracion(1036, "N") == "S" &&
                sEncargo != "" && sGradoEncargo != "0" && lblUbicacionEncargo1.Text != "")
            {
                // A null or non-numeric BasicoEncargo becomes an empty or invalid string that
                // fails to convert; the catch shows 0 instead.
                try
                {
                    dBasicoEncargo = Convert.ToDecimal(dtDatosEmpleado.Rows[0]["BasicoEncargo"].ToString());
                }
                catch (Exception)
                {
                    dBasicoEncargo = 0;
                }
                sEncargo = dtDatosEmpleado.Rows[0]["CargoEmpresa"].ToString();
                sGradoEncargo = Motor.LeerConfiguracion(6265, "N") == "S" ? dtDatosEmpleado.Rows[0]["CODALTERNOGRADOENCARGO"].ToString() : dtDatosEmpleado.Rows[0]["GradoEncargo"].ToString();

                this.lblEncargo1.Text = sEncargo;
                this.lblGradoEncargo1.Text = sGradoEncargo;

                this.pnlEncargo.Visible = true;
                this.lblEncargo.Visible = true;
                this.lblEncargo1.Visible = true;
                this.pnlGradoEncargo.Visible = true;
                this.lblGradoEncargo.Visible = true;
                this.lblGradoEncargo1.Visible = true;
                this.pnlBasicoEncargo.Visible = true;
                this.lblBasicoEncargo.Visible = true;
                this.lblBasicoEncargo1.Visible = true;
                this.pnlUbicacionEncargo.Visible = true;
                this.lblUbicacionEncargo.Visible = true;
                this.lblUbicacionEncargo1.Visible = true;
                this.pnlCentroCostoEncargo.Visible = true;
                this.lblCentroCostoEncargo1.Visible = true;
                this.lblCentroCostoEncargo.Visible = true;

                this.lblBasicoEncargo1.Text = dBasicoEncargo.ToString("##,##0.00");
            }
            else
            {
                this.pnlEncargo.Visible = false;
                this.lblEncargo.Visible = false;
                this.lblEncargo1.Visible = false;
                this.pnlGradoEncargo.Visible = false;
                this.lblGradoEncargo.Visible = false;
                this.lblGradoEncargo1.Visible = false;
                this.pnlBasicoEncargo.Visible = false;
                this.lblBasicoEncargo.Visible = false;
                this.lblBasicoEncargo1.Visible = false;
                this.pnlUbicacionEncargo.Visible = false;
                this.lblUbicacionEncargo.Visible = false;
                this.lblUbicacionEncargo1.Visible = false;
                this.pnlCentroCostoEncargo.Visible = false;
                this.lblCentroCostoEncargo1.Visible = false;
                this.lblCentroCostoEncargo.Visible = false;
            }
            
            #endregion

            #region Configurar Panel Centro de Costo y Dependencia

            // Unlike the blocks above, these two only switch controls on; when the key is not S,
            // their visibility is left as it was.
            if (Motor.LeerConfiguracion(1059, "N") == "S")            
            {
                this.pnlCentroCosto.Visible = true;
                this.lblCentroCosto.Visible = true;
                this.lblCentroCosto1.Visible = true;
            }

            if (Motor.LeerConfiguracion(1060, "N") == "S")
            {
                this.pnlDependencia.Visible = true;
                this.lblDependencia.Visible = true;
                this.lblDependencia1.Visible = true;
            }
            #endregion

            #region Configurar Panel Cupo Disponible
            if (Motor.LeerConfiguracion(6043, "N") == "S")
            {
                this.pnlCupoDisponible.Visible = true;
                this.lblCupoDisponible1.Visible = true;
                this.lblCupoDisponible.Visible = true;
                // The caption comes from configuration 6045, defaulting to Capacidad de
                // Endeudamiento.
                this.lblCupoDisponible1.Text = Motor.LeerConfiguracion(6045, "Capacidad de Endeudamiento");
            }

            #endregion

            #region Configurar Panel Novedades y Fondos

            // Shown only when the employee row has text for them; otherwise their visibility is
            // left unchanged.
            if (dtDatosEmpleado.Rows[0]["Novedades"].ToString() != "")
            {
                this.pnlNovedades.Visible = true;
                this.lblNovedades.Visible = true;
                this.lblNovedad.Visible = true;
            }

            if (dtDatosEmpleado.Rows[0]["Fondos"].ToString() != "")
            {
                this.pnlFondos.Visible = true;
                this.lblFondo.Visible = true;
                this.lblFondos.Visible = true;
            }

            #endregion

            #region Puntos Bonificación por gasolina por Incapacidad

            // Looked up with the last day of the payroll month; the panel appears only when the
            // value prints as something other than 0.
            dPuntos = oConsultaLiquidacionBD.ManejaPuntos(dCodEmpleado, dtFechaFinNomina);
            if (dPuntos.ToString() != "0")
            {
                pnlPuntos.Visible = true;
                lblPuntos.Text = dPuntos.ToString();
                lblPuntos.Visible = true;
                lblPunto.Visible = true;
            }
            else
            {
                pnlPuntos.Visible = false;
                lblPuntos.Visible = false;
                lblPunto.Visible = false;
            }

            // The link number appears only when security setting 14 is D and configuration 6478 is
            // S; ConsultaLiquidacionFltUC uses the same pair to show its link column. The using
            // block disposes the security object afterwards.
            using (SeguridadBD sb = new SeguridadBD(this.Motor))
            {
                if (sb.LeerConfiguracionSeguridad(14, "C") == "D" && Motor.LeerConfiguracion(6478, "N") == "S")
                {
                    this.pnlVinculacion.Visible = true;
                    this.lblVinculacion1.Visible = true;
                    this.lblVinculacion.Visible = true;
                    this.lblVinculacion.Text = dNumVinculacion.ToString();
                }
                else
                {
                    this.pnlVinculacion.Visible = false;
                    this.lblVinculacion1.Visible = false;
                    this.lblVinculacion.Visible = false;
                }
            }
            #endregion

            // These run after the panel setup, so their relabelling and hiding override the text
            // and visibility set above.
            ConfigurarEtiquetasPensionado();
            ConfigurarEtiquetasInsolvente(EsInsolvente);

            // The labour-situation code for this payroll and link decides whether the encargo
            // captions switch to Periodo de Prueba wording.
            string codSituacionLaboral = oConsultaLiquidacionBD.SituacionLaboral(sCodNomina, dNumVinculacion);
            CamposDinamicos(codSituacionLaboral);
        }

        /// <summary>
        /// With configuration 6425 set to S, renames several header captions for pensioner receipts
        /// and hides the grade pair.
        /// </summary>
        private void ConfigurarEtiquetasPensionado()
        {
            if (Motor.LeerConfiguracion(6425, "N") == "S")
            {
                lblhBasico.Text = "Mesada Actual";
                lblhCargo.Text = "Clase Pensionado";
                lblCentroCosto1.Text = "Entidad Territorial";
                lblNivContratacion.Text = "Tipo Prestación";
                lblhEsquema.Text = "Tipo Pensionado";
                lblDependencia.Text = "Fer";

                this.lblhGrado.Visible = false;
                this.lblGrado.Visible = false;
            }
        }

        /// <summary>
        /// Only the exact value X shows the watermark; any other text, including empty, hides it.
        /// </summary>
        private void ConfigurarEtiquetasInsolvente(String EsInsolvente)
        {
            if (EsInsolvente == "X")
            {
                this.lblMarcaAgua.Visible = true;
            }
            else
            {
                this.lblMarcaAgua.Visible = false;
            }
        }
        #endregion
        
        #region Web Form Designer generated code

        /// <summary>
        /// InitializeComponent must run before base.OnInit, because base.OnInit raises Init and the
        /// handler that creates Motor is attached in InitializeComponent.
        /// </summary>
        protected override void OnInit(EventArgs e)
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
            this.dtgLiquidacion.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dtgLiquidacion_ItemDataBound);
            this.Load += new System.EventHandler(this.Page_Load);
            this.Init += new System.EventHandler(this.ComprobantePago_Init);

        }
        #endregion

        /// <summary>
        /// Runs for the header, each item and the footer during DataBind. Data rows add their raw
        /// amounts to the page totals and are then reformatted; the footer writes the totals and
        /// the net. Items bind before the footer, so the footer sees every row's amount.
        /// </summary>
        private void dtgLiquidacion_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            // Applied to every row type, including header and footer, so the whole of column 5
            // disappears.
            if (!this.bMostrarUnidadesValorBase)
                e.Item.Cells[5].Visible = false;

            switch (e.Item.ItemType)
            {
                case ListItemType.Item:
                case ListItemType.AlternatingItem:

                    // When configuration 1028 is N, column 2 is cleared, and the check below then
                    // clears column 3 as well.
                    if (Motor.LeerConfiguracion(1028, "N") == "N")
                    {
                        e.Item.Cells[2].Text = "";
                    }
                    // The raw cell text is summed before it is reformatted. Cells 7 and 8 must
                    // hold numbers that parse in the current culture; an empty cell, which renders
                    // as "&nbsp;", throws.
                    dSumIng =dSumIng + decimal.Parse(e.Item.Cells[7].Text);
                    dSumEgr =dSumEgr + decimal.Parse(e.Item.Cells[8].Text);
                    e.Item.Cells[2].Attributes.Add("align", "center");
                    // The same text is parsed again after summing and shown with grouping and two
                    // decimals, e.g. 1500000 as 1,500,000.00.
                    e.Item.Cells[7].Text = decimal.Parse(e.Item.Cells[7].Text).ToString("##,##0.00");
                    e.Item.Cells[7].Attributes.Add("align", "right");
                    e.Item.Cells[8].Text = decimal.Parse(e.Item.Cells[8].Text).ToString("##,##0.00");
                    e.Item.Cells[8].Attributes.Add("align", "right");

                    // Column 3 keeps its text only when column 2 reads exactly S.
                    if (e.Item.Cells[2].Text != "S")
                    {
                        e.Item.Cells[3].Text = "";
                    }

                    // An empty cell arrives as &nbsp;; when units are shown, it is replaced with a
                    // plain space.
                    if (!this.bMostrarUnidadesValorBase)
                        e.Item.Cells[6].Text = "";
                    else
                        e.Item.Cells[6].Text = e.Item.Cells[6].Text.Equals("&nbsp;") ? " " : e.Item.Cells[6].Text ;

                    break;

                case System.Web.UI.WebControls.ListItemType.Footer:
                    e.Item.Cells[1].Attributes.Add("align", "right");
                    e.Item.Cells[7].Attributes.Add("align", "right");
                    e.Item.Cells[8].Attributes.Add("align", "right");
                    // Net is income minus deductions: 1,500,000.00 in and 200,000.00 out gives
                    // 1,300,000.00.
                    dNeto = dSumIng - dSumEgr; 
                    e.Item.Cells[1].Text = "Totales:";
                    e.Item.Cells[7].Text = dSumIng.ToString("##,##0.00");
                    e.Item.Cells[8].Text = dSumEgr.ToString("##,##0.00");
                    this.lblNeto.Text = dNeto.ToString("##,##0.00");
                break;
            }
        }

        /// <summary>
        /// Without a certificate in session, the user is signed out and sent to Ingresar.aspx;
        /// Response.Redirect ends the response, so Page_Load does not run without a Motor.
        /// </summary>
        private void ComprobantePago_Init(object sender, System.EventArgs e)
        {
            if (Session["Certificado"] == null)
                {
                    System.Web.Security.FormsAuthentication.SignOut();
                    Response.Redirect("Ingresar.aspx");
                }
                else
                {
                    this.Motor = new Motor((Certificado)Session["Certificado"]);
                    this.sEnt = this.Motor.Certificado.Entidad.ToString();
                }
        }

        /// <summary>
        /// Configuration 1302 holds a comma-separated list of situation codes, default 0, and
        /// entries are compared exactly, without trimming. With 3,7 and code 7, the encargo
        /// captions are replaced with Periodo de Prueba captions.
        /// </summary>
        private void CamposDinamicos(string codSituacionLaboral)
        {
            var campos = Motor.LeerConfiguracion(1302, "0");
            var arrCampos = campos.Split(',');

            if (arrCampos.Contains(codSituacionLaboral))
            {
                this.lblEncargo.Text = "Cargo Periodo de Prueba";
                this.lblBasicoEncargo.Text = "Básico Periodo de Prueba";
                this.lblUbicacionEncargo.Text = "Dependencia Periodo de Prueba";
                this.lblGradoEncargo.Text = "Grado Periodo de Prueba";
                this.lblCentroCostoEncargo1.Text = "Centro Costo Periodo de Prueba";
            }
        }

        #endregion
    }
}
