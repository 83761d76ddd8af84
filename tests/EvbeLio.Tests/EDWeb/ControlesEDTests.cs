using EvbeLio.Tests.HGWeb;
using Xunit;

namespace EvbeLio.Tests.EDWeb
{
    [Collection("SitioHG")]
    public class ControlesEDTests
    {
        readonly SitioHG sitio;
        public ControlesEDTests(SitioHG sitio) { this.sitio = sitio; }

        [Theory]
        // employee evaluations: filter, entry, elements, attributes, commitments, evidence, resources, follow-up (menu ED/…FltUC)
        [InlineData("EvaluacionEmpleadoFltUC")] [InlineData("EvaluacionEmpleadoUC")] [InlineData("EvaluacionEmpleadoElementoUC")]
        [InlineData("EvaluacionEmpleadoElementoCargueMasivoUC")] [InlineData("EvaluacionEmpleadoAtributoUC")]
        [InlineData("EvaluacionEmpleadoCompromisoAdministrativoUC")] [InlineData("EvaluacionEmpleadoEvidenciaUC")] [InlineData("EvidenciaEvaluacionUC")]
        [InlineData("EvalEmpleadoRecursoUC")] [InlineData("EvalEmpleadoSeguimientoUC")]
        // grading, conversion, interpretation, objectives, administrative staff evaluations
        [InlineData("CalificacionEvaluacionFltUC")] [InlineData("CalificacionEvaluacionUC")] [InlineData("CalificacionEvaluacionDetFltUC")]
        [InlineData("CalificacionEvaluacion2UC")] [InlineData("ConvertirEvaluacionUC")] [InlineData("ConvertirEvaluacion2UC")]
        [InlineData("EvaluacionInterpretacionUC")] [InlineData("EvaluacionInterpretacionDet")]
        [InlineData("EvaluacionMetaFltUC")] [InlineData("EvaluacionMetaUC")] [InlineData("CalificacionEvaluacion2FltUC")] [InlineData("ContribucionExtraordinariaUC")] [InlineData("MedicionObjetivoFltUC")] [InlineData("MedicionObjetivoUC")] [InlineData("IndicadorFltUC")] [InlineData("IndicadorUC")] [InlineData("ObjetivoEvaluacionEmpleadoFltUC")] [InlineData("ObjetivoEvaluacionEmpleadoUC")]
        [InlineData("EvaluacionAdministrativos")] [InlineData("EvaluacionAdministrativosUC")]
        // evaluation periods and scales, evaluation models (ModeloEvaluacionUC is linked as ED/EvaluacionModeloUC), v2 and
        // administrative staff evaluations, value-added indicators, indicator grading, bulk evaluator change and yearly update
        [InlineData("EvaluacionFltUC")] [InlineData("EvaluacionUC")] [InlineData("EvaluacionAdministrativosFltUC")]
        [InlineData("EvaluacionModeloFltUC")] [InlineData("EvaluacionModeloUC", "ModeloEvaluacionUC")] [InlineData("EvaluacionModeloAtributoUC")]
        [InlineData("EvaluacionEmpleado2FltUC")] [InlineData("EvaluacionEmpleado2UC")]
        [InlineData("EvaluacionEmpleadoAdministrativoFltUC")] [InlineData("EvaluacionEmpleadoAdministrativoUC")] [InlineData("IndicadorValorAgregadoUC")]
        [InlineData("CalificacionEvaluacionDetUC")] [InlineData("EvaluacionCambioMasivoEvaluadorUC")] [InlineData("EvaluacionEmpleadoActualizacionUC")]
        public async Task Cada_pantalla_ED_carga_con_los_controles_de_su_codigo(string control, string? clase = null)
        {
            var texto = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?uc=" + Uri.EscapeDataString("~/ED/" + control + ".ascx"));
            Assert.Equal("EvbeLio.ED.Web." + (clase ?? control) + ":", texto);
        }
    }
}
