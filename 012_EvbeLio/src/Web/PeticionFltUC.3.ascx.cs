/*
 * Handles the buttons of a filter user control that start integration work: FinanciaNet payroll
 * queries, discount calculations and cartera application, Dynamics reports and automatic
 * withdrawals, a holiday calculation, bulk receipt generation, a process-dashboard check and a
 * salary-matrix XML. Each handler reads its inputs from page controls (txtNominaLidr, the hidden
 * field hdfLidr, combos and radio lists) and awaits a matching met-prefixed method of the same
 * partial class. A few handlers write a result back to a text box. On error paths,
 * mValidarSeguimientoNovOcasional always runs before mLanzarException, and the exception message
 * names the failed call.
 */
using System;
using System.Web;
using System.Web.UI;
using EVROLIN.HG.BD;
using log4net;
using System.Xml.Serialization;
using System.Web.UI;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Comun.Entidades;
using EVROLIN.HG.Web;
using EvbeLio.HG.Modelo;
using CL = EvbeLio.CL.Modelo;
using RPT = EvbeLio.Rpt.Modelo;
using System.Web.UI.WebControls;
using EvbeLio.LP.Prc;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Net.Http;
using EvbeLio.AH.Proceso;
using EVROLIN.HG.Common.Entities;

namespace EvbeLio.Web
{
    public partial class PeticionFltUC : IUserControlFiltro
    {
        #region FINANCIANET 
        /// <summary>
        /// Runs the liquidation query for the payroll id typed in txtNominaLidr and checks the
        /// first element of resultados in turn: no fault, then codigoMensaje equal to "LQP001",
        /// then a non-empty datos list.
        /// </summary>
        protected async void btnConsultarLiquidacionPXC_Click(object sender, EventArgs e)
        {
            var idNomina = txtNominaLidr.Text;

                    IntegracionFinanciaNet_MHG respuestaConsultarLiquidacionPXC = await metConsultarLiquidacionPXC(idNomina);

                    // Only resultados[0] is inspected. Any other entries in the response are not
                    // checked here.
                    if (respuestaConsultarLiquidacionPXC.liquidacion.resultados[0].fault == null)
                    {
                        if (respuestaConsultarLiquidacionPXC.liquidacion.resultados[0].body.consultarLiquidacionPXC.codigoMensaje == "LQP001")
                        {
                            if (respuestaConsultarLiquidacionPXC.liquidacion.resultados[0].body.consultarLiquidacionPXC.datos.Count > 0)
                            {
                    }
                else
                {
                    // Each failed check ends with the same two calls: the follow-up validation,
                    // then an exception whose message includes idNomina so the failing payroll can
                    // be identified.
                    mValidarSeguimientoNovOcasional();
                    mLanzarException(new Exception("ERROR CONSULTA: M-Al momento de consultar la liquidación PXC, se encontró datos en 0 con la respectiva idLiquidacionNomina: " + idNomina + " por favor verifique"));
                }
            }
            else
            {
                mValidarSeguimientoNovOcasional();
                mLanzarException(new Exception("ERROR CONSULTA: M-Al momento de consultar la liquidación PXC, se encontró error con la respectiva idLiquidacionNomina: " + idNomina + " por favor verifique"));
            }

        }
        else
        {
            mValidarSeguimientoNovOcasional();
            mLanzarException(new Exception("ERROR CONSULTA: Error en la consulta consultarLiquidacionPXC " + "con la idLiquidacionNomina: " + idNomina + ", Validar el servicio"
                ));
        }

    }
    /// <summary>
    /// Requests the total discount with 0 as the argument. Any value other than -1 is shown in
    /// txtValorDescuentoTotal.
    /// </summary>
    protected async void btnCalcularValorDescuentoTotal_Click(object sender, EventArgs e)
    {
        decimal? valor = await metCalcularValorDescuentoTotal(0);

        if (valor != -1)
            {
                txtValorDescuentoTotal.Text = valor.Value.ToString();
            }
            else
            {
                // -1 is the failure value. It is written back to the text box before the error is
                // raised, so the page shows "-1" instead of an older total.
                txtValorDescuentoTotal.Text = "-1";
                mValidarSeguimientoNovOcasional();
                mLanzarException(new Exception("ERROR CONSULTA: Valor negativo."));
            }
    }
    protected async void btnCalcularValorDescuentoTotalPorcentual_Click(object sender, EventArgs e)
    {
        var idNomina = txtNominaLidr.Text;
        // txtIdNom is filled from txtNominaLidr before the await, so it already holds the payroll
        // id while the percentage calculation runs.
        txtIdNom.Text = idNomina;
        // Passes 0, three nulls and the number of days selected in cmbDiasDescuento.
        decimal? valor = await metcalcularValorDescuentoTotalPorcentual(0, null, null, null,cmbDiasDescuento.SelectedValue);

        if (valor != -1)
            {
                txtValorDescuentoTotal.Text = valor.Value.ToString();
            }
            else
            {
                txtValorDescuentoTotal.Text = "-1";
                mValidarSeguimientoNovOcasional();
                mLanzarException(new Exception("ERROR CONSULTA: Valor negativo."));
            }
    }

    protected async void btnEjecutarAplicacionCarteraWS_Click(object sender, EventArgs e)
    {

        // The three selected values are passed as strings, exactly as the controls return them.
        var valI = await metEjecutarAplicacionCartera(rblVerificarDua.SelectedValue, rblUsarSuggestion.SelectedValue, cboMetodoAplicacion.SelectedValue);
    }
    protected async void btnConsultarArchivosNomina_Click(object sender, EventArgs e)
    {
        var idNomina = txtNominaLidr.Text;
        // An empty hdfLidr becomes 0. A non-numeric value, or a non-numeric stage in
        // cmbEtapaIntegracionFN, makes Convert.ToInt32 throw a FormatException.
        IntegracionFinanciaNet_MHG respuestaConsultarArchivosNomina = await metConsultarArchivosNomina(string.IsNullOrEmpty(hdfLidr.Value) ? 0 : Convert.ToInt32(hdfLidr.Value), idNomina, Convert.ToInt32(cmbEtapaIntegracionFN.SelectedValue));
    }
    protected async void btnCalcularValorLiquidacionCartera_Click(object sender, EventArgs e)
    {
        IntegracionFinanciaNet_MHG respuesta = await metCalcularValorLiquidacionCartera(string.IsNullOrEmpty(hdfLidr.Value) ? 0 : Convert.ToInt32(hdfLidr.Value));
    }
    protected async void btnRetirarNomina_Click(object sender, EventArgs e)
    {
        // Unlike the neighbouring handlers, this one passes a literal 0 and does not read hdfLidr.
        IntegracionFinanciaNet_MHG respuestaRetirarNomina = await metRetirarNomina(0);
    }
    protected async void btnConsultarRetiroNomina_Click(object sender, EventArgs e)
    {
        IntegracionFinanciaNet_MHG respuestaConsultarRetiroNomina = await metConsultarRetiroNomina(string.IsNullOrEmpty(hdfLidr.Value) ? 0 : Convert.ToInt32(hdfLidr.Value));
    }
    protected async void btnDescargarArchivosIntegracionFN_Click(object sender, EventArgs e)
    {
        var idNomina = txtNominaLidr.Text;
        // Takes the same inputs as the archive query above, plus the file selected in
        // cmbArchivoNominaLidr.
        IntegracionFinanciaNet_MHG respuestaDescargarArchivo = await metDescargarArchivosNomina(string.IsNullOrEmpty(hdfLidr.Value) ? 0 : Convert.ToInt32(hdfLidr.Value), idNomina, Convert.ToInt32(cmbEtapaIntegracionFN.SelectedValue), cmbArchivoNominaLidr.SelectedValue);
    }
    #endregion


    #region INTEGRACION DYNAMICS
    //Automatização Reporte de Consumo ANA (Novedad inicio Vacaciones, Incapacidad, Licencia maternidad (semana 2) y paternidad)
    protected async void btnEjecutarMetComsultarReporteConsumosANA_Click(object sender, EventArgs e)
    {
        // A blank or whitespace-only date becomes null. Any other text goes through DateTime.Parse
        // with the current culture, which throws if the text is not a date.
        var fecha = string.IsNullOrWhiteSpace(txtFechaDesdeRCA.Text) ? (DateTime?)null : DateTime.Parse(txtFechaDesdeRCA.Text);
        // The "?? null" operator returns the same value either way, so the selected novelty type
        // is passed unchanged.
        var reporteConsumosANA = await MetEjecutarReporteConsumosANA(cboTipoNovedad.SelectedValue ?? null, cboTipoValidacion.SelectedValue, fecha);
    }
    protected async void btnEjecutarMetAutRetirosDesde_Click(object sender, EventArgs e)
    {
        IntegracionDynamics_MHG retirosAutomaticosDesdeV = await metAutRetirosDesde();
    }
    protected async void btnEjecutarMetAutNovQuincenaDesde_Click(object sender, EventArgs e)
    {
        // The validation type for the fortnightly follow-up comes from
        // cboTipoValidacionSeguimientoQuincena.
        aplicacionAutomaticaCarteraProcDTO resultado = await MetEjecutarMetAutomaticoRetiroNovedad(cboTipoValidacionSeguimientoQuincena.SelectedValue);
    }

    #endregion
    #region NominaElectronica

    protected void btnNominaElectronica_Click(object sender, EventArgs e)
    {
        // Builds a holiday set that adds only January 1 of the current year. It then asks for the
        // business day one step after the current time.
        var prueba = new HolidaysProcessV2(new HolidayBuilder()
            .WithNuevoFestivo(new DateTime(DateTime.Now.Year,1,1))
            .Build())
            .GetFechaHabilSiguiente(DateTime.Now, 1);
    }

    #endregion

    #region BtnMasivos
    protected async void btnVerificacionReciboMasivo_Click(object sender, EventArgs e)
    {
        // These bulk handlers take no input and only await their process method.
        await metIniciarGeneracionReciboMasivo();
    }
    protected async void btniniciargeneracionreciboe_Click(object sender, EventArgs e)
    {
        await metIniciarGeneracionReciboElectronico();
    }
    #endregion
    #region btnTableroEjecuciones
    protected async void btnVerificarEliminarAdicionProceso_Click(object sender, EventArgs e)
    {
        // Awaits the dashboard check, which takes no input.
        await metVerificarEliminarAdicionProceso();
    }

    #endregion

    #region Matriz de Salarios
    protected async void btnIntegradorSapMatrizSalarios_Click(object sender, EventArgs e)
    {
        // Awaits the salary-matrix XML generation, which takes no input.
        await metGenerarXmlMatrizSalarios();
    }
    #endregion
}
}
