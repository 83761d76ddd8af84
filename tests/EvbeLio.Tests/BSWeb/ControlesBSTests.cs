using EvbeLio.Tests.HGWeb;
using Xunit;

namespace EvbeLio.Tests.BSWeb
{
    [Collection("SitioHG")]
    public class ControlesBSTests
    {
        readonly SitioHG sitio;
        public ControlesBSTests(SitioHG sitio) { this.sitio = sitio; }

        [Theory]
        // welfare activities, types, teams, enrolment, agreements (IdControl=BS/ActividadFltUC, Flt -> UC)
        [InlineData("ActividadFltUC")] [InlineData("ActividadUC")] [InlineData("ActividadTipoUC")] [InlineData("TipoActividadFltUC")]
        [InlineData("EquipoFltUC")] [InlineData("EquipoUC")] [InlineData("ParticipanteFltUC")] [InlineData("ParticipanteUC")]
        [InlineData("ConvenioFltUC")] [InlineData("ConvenioUC")]
        // programmes, sub-programmes, enrolment
        [InlineData("ProgramaFltUC")] [InlineData("ProgramaUC")] [InlineData("SubProgramaFltUC")] [InlineData("SubProgramaUC")]
        [InlineData("InscripcionSubProgramaFltUC")] [InlineData("InscripcionUC")]
        // training courses, pre-retirement, institution uploads
        [InlineData("CursoCapacitacionFltUC")] [InlineData("CursoCapacitacionUC")] [InlineData("InscripcionCursoCapacitacionFltUC")]
        [InlineData("PrepensionFltUC")] [InlineData("PrepensionUC")] [InlineData("PrepensionMasivoUC")]
        [InlineData("CargueArchivoInstitucion")] [InlineData("CargueArchivosFUC")]
        public async Task Cada_pantalla_BS_carga_con_los_controles_de_su_codigo(string control)
        {
            var texto = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?uc=" + Uri.EscapeDataString("~/BS/" + control + ".ascx"));
            Assert.Equal("EvbeLio.BS.Web." + control + ":", texto);
        }
    }
}
