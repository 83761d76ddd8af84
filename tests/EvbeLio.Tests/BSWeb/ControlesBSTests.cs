using System.Net;
using System.Text.RegularExpressions;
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

        // Web012's PeticionFltUCTests probe page (Default.aspx's panel; its "nomina" parameter fills in the payroll lookup that
        // needs the database), written under its own name
        Task<T> ConSonda<T>(Func<HttpClient, Task<T>> prueba) => Web012.PeticionFltUCTests.ConSonda(sitio, "SondaBS034.aspx", prueba);

        [Fact]
        // a team opened for editing with no OPCIONES in its link (empty OPCIONES means no restriction): the page loads, its
        // record read stopping at the database with its own message, rather than failing on int.Parse("")
        public async Task Equipo_en_edicion_sin_OPCIONES_carga()
        {
            var texto = await ConSonda(c => c.GetStringAsync("SondaBS034.aspx?IdControl=BS/EquipoUC&Modo=U&CodActividad=1&CodEquipo=1"));
            Assert.DoesNotContain("Mensaje: ", texto);
            Assert.Contains("name=\"uc$btnAceptar\"", texto);
        }

        [Fact]
        // bulk pre-retirement: a payroll looked up, then its code cleared, verify ticked and Aceptar pressed: the old name must
        // not pass for a found payroll, so the form refuses instead of running the bulk process with no payroll code
        public async Task Prepension_masiva_con_codigo_borrado_no_corre()
        {
            var texto = await ConSonda(async cliente =>
            {
                string html = await cliente.GetStringAsync("SondaBS034.aspx?IdControl=BS/PrepensionMasivoUC&nomina=7");
                string Campo(string nombre) => WebUtility.HtmlDecode(Regex.Match(html, "id=\"" + nombre + "\" value=\"([^\"]*)\"").Groups[1].Value);
                var respuesta = await cliente.PostAsync("SondaBS034.aspx?IdControl=BS/PrepensionMasivoUC", new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["__VIEWSTATE"] = Campo("__VIEWSTATE"),
                    ["__EVENTVALIDATION"] = Campo("__EVENTVALIDATION"),
                    ["uc$txtCodNomina"] = "",
                    ["uc$txtNomina"] = "Nomina 7",
                    ["uc$chkVerificar"] = "on",
                    ["uc$btnAceptar"] = "Aceptar"
                }));
                return await respuesta.Content.ReadAsStringAsync();
            });
            Assert.Contains("El Código de la nomina no es valido", texto);
        }
    }
}
