using EvbeLio.Tests.HGWeb;
using Xunit;

namespace EvbeLio.Tests.PPWeb
{
    [Collection("SitioHG")]
    public class ControlesPPTests
    {
        readonly SitioHG sitio;
        public ControlesPPTests(SitioHG sitio) { this.sitio = sitio; }

        [Theory]
        // employee file: family, work history, languages, remarks, profile, additional data, checks, points, digital documents (IdControl=PP/…)
        [InlineData("~/PP/FamiliarFltUC.ascx", "EvbeLio.PP.Web.FamiliarFltUC:")]
        [InlineData("~/PP/HistoriaLaboralFltUC.ascx", "EvbeLio.PP.Web.HistoriaLaboralFltUC:")]
        [InlineData("~/PP/IdiomaEmpleadoFltUC.ascx", "EvbeLio.PP.Web.IdiomaEmpleadoFltUC:")]
        [InlineData("~/PP/ObsEmpleadoFltUC.ascx", "EvbeLio.PP.Web.ObsEmpleadoFltUC:")]
        [InlineData("~/PP/PerfilUC.ascx", "EvbeLio.PP.Web.PerfilUC:")]
        [InlineData("~/PP/InfoAdicionalFltUC.ascx", "EvbeLio.PP.Web.InfoAdicionalFltUC:")]
        [InlineData("~/PP/InfoAdicionalUC.ascx", "EvbeLio.PP.Web.InfoAdicionalUC:")]
        [InlineData("~/PP/VerificacionEmpleadoFltUC.ascx", "EvbeLio.PP.Web.VerificacionEmpleadoFltUC:")]
        [InlineData("~/PP/PuntoEmpleadoFltUC.ascx", "EvbeLio.PP.Web.PuntoEmpleadoFltUC:")]
        [InlineData("~/PP/ArchivoUC.ascx", "EvbeLio.PP.Web.ArchivoUC:")]
        [InlineData("~/PP/DatoDigitalFltUC.ascx", "EvbeLio.PP.Web.DatoDigitalFltUC:")]
        [InlineData("~/PP/DatoDigitalUC.ascx", "EvbeLio.PP.Web.DatoDigitalUC:")]
        [InlineData("~/PP/DatoDigitalEmpleadoFltUC.ascx", "EvbeLio.PP.Web.DatoDigitalEmpleadoFltUC:")]
        // uniforms delivered; mass transfers and their vacancies
        [InlineData("~/PP/DotacionEntregaFltUC.ascx", "EvbeLio.PP.Web.DotacionEntregaFltUC:")]
        [InlineData("~/PP/VacanteTrasladoMasivoFltUC.ascx", "EvbeLio.PP.Web.VacanteTrasladoMasivoFltUC:")]
        [InlineData("~/PP/VacanteTrasladoMasivoUC.ascx", "EvbeLio.CL.Web.VacanteTrasladoMasivoUC:")]
        // these two take their filter grid by FindControl("FiltroEstandarUC1") when they start, not at load
        [InlineData("~/PP/PerfilFltUC.ascx", "EvbeLio.PP.Web.PerfilFltUC:_filtroEstandarUC")]
        [InlineData("~/PP/TrasladoMasivoFltUC.ascx", "EvbeLio.PP.Web.TrasladoMasivoFltUC:_filtroEstandarUC")]
        // entry screens of the employee file and digital documents (Flt→UC, Modo=I|U), personal data filter
        // studies filter, linked as GE/AcademicaUC (its pair loads from ~/GE/)
        [InlineData("~/GE/AcademicaFltUC.ascx", "EvbeLio.PP.Web.AcademicaFltUC:")]
        [InlineData("~/PP/HistoriaLaboralUC.ascx", "EvbeLio.PP.Web.HistoriaLaboralUC:")]
        [InlineData("~/PP/IdiomaEmpleadoUC.ascx", "EvbeLio.PP.Web.IdiomaEmpleadoUC:")]
        [InlineData("~/PP/ObsEmpleadoUC.ascx", "EvbeLio.PP.Web.ObsEmpleadoUC:")]
        [InlineData("~/PP/VerificacionEmpleadoUC.ascx", "EvbeLio.PP.Web.VerificacionEmpleadoUC:")]
        [InlineData("~/PP/PuntoEmpleadoUC.ascx", "EvbeLio.PP.Web.PuntoEmpleadoUC:")]
        [InlineData("~/PP/DatosPersonalesFltUC.ascx", "EvbeLio.PP.Web.DatosPersonalesFltUC:")]
        [InlineData("~/PP/DatosDigitalesUC.ascx", "EvbeLio.PP.Web.DatosDigitalesUC:")]
        [InlineData("~/PP/DatoDigitalEmpleadoUC.ascx", "EvbeLio.PP.Web.DatoDigitalEmpleadoUC:")]
        [InlineData("~/PP/CambiarCodigoUC.ascx", "EvbeLio.PP.Web.CambiarCodigoUC:")]
        [InlineData("~/PP/ContratoUC.ascx", "EvbeLio.PP.Web.ContratoUC:")]
        // personal data: the grids the code refreshes through updVinculacion sit in its template, filled when the panel starts
        [InlineData("~/PP/DatosPersonalesUC.ascx", "EvbeLio.PP.Web.DatosPersonalesUC:litMensajes gvNovedades gvUbicaciones")]
        // uniforms to deliver: filter and entry
        [InlineData("~/PP/EntregarDotacionFltUC.ascx", "EvbeLio.PP.Web.EntregarDotacionFltUC:")]
        [InlineData("~/PP/EntregarDotacionUC.ascx", "EvbeLio.PP.Web.EntregarDotacionUC:")]
        // staff-plant purge: new process, schedule filter and entry
        [InlineData("~/PP/DepuracionPlantaCrearProcesoUC.ascx", "EvbeLio.PP.Web.DepuracionPlantaCrearProcesoUC:")]
        [InlineData("~/PP/DepuracionPlantaGestionarCronogramaFlUC.ascx", "EvbeLio.PP.Web.DepuracionPlantaGestionarCronogramaFlUC:ucOpcionesFiltro")]
        [InlineData("~/PP/DepuracionPlantaInconsistenciasPorEmpleadoUC.ascx", "EvbeLio.PP.Web.DepuracionPlantaInconsistenciasPorEmpleadoUC:")]
        [InlineData("~/PP/DepuracionPlantaGestionarCronogramaUC.ascx", "EvbeLio.PP.Web.DepuracionPlantaGestionarCronogramaUC:")]
        // (the filter screens below take their filter grid/options by FindControl when they start, not at load)
        // uniforms filter; post reservation; mass-transfer requests and their form
        [InlineData("~/PP/VinculacionDetFltUC.ascx", "EvbeLio.PP.Web.VinculacionDetFltUC:_filtroEstandarUC")]
        [InlineData("~/PP/DotacionFltUC.ascx", "EvbeLio.PP.Web.DotacionFltUC:_filtroEstandarUC")]
        [InlineData("~/PP/ReservarOcurrenciaFltUC.ascx", "EvbeLio.PP.Web.ReservarOcurrenciaFltUC:_filtroEstandarUC")]
        [InlineData("~/PP/ReservarOcurrenciaUC.ascx", "EvbeLio.PP.Web.ReservarOcurrenciaUC:")]
        [InlineData("~/PP/SolicitudTrasladoMasivoFltUC.ascx", "EvbeLio.PP.Web.SolicitudTrasladoMasivoFltUC:_filtroEstandarUC")]
        [InlineData("~/PP/SolicitudTrasladoMasivoUC.ascx", "EvbeLio.PP.Web.SolicitudTrasladoMasivoUC:")]
        [InlineData("~/PP/SolicitudFormularioUC.ascx", "EvbeLio.PP.Web.SolicitudFormularioUC:")]
        // field widgets of the staff-plant purge, loaded from ~/PP/DepuracionControles/
        [InlineData("~/PP/DepuracionControles/BotonUC.ascx", "EvbeLio.PP.DepuracionControles.BotonUC:")]
        [InlineData("~/PP/DepuracionControles/CheckUC.ascx", "EvbeLio.PP.DepuracionControles.CheckUC:")]
        [InlineData("~/PP/DepuracionControles/FechaUC.ascx", "EvbeLio.PP.DepuracionControles.FechaUC:")]
        [InlineData("~/PP/DepuracionControles/ListaUC.ascx", "EvbeLio.PP.DepuracionControles.ListaUC:")]
        [InlineData("~/PP/DepuracionControles/TextoUC.ascx", "EvbeLio.PP.DepuracionControles.TextoUC:")]
        // employee, hiring, funds, pensioners, cost centres, contract novelties: filters (they take FiltroEstandarUC1 by field or FindControl)
        [InlineData("~/PP/EmpleadoFltUC.ascx", "EvbeLio.PP.Web.EmpleadoFltUC:")]
        [InlineData("~/PP/VinculacionFltUC.ascx", "EvbeLio.PP.Web.VinculacionFltUC:")]
        [InlineData("~/PP/FondoXEmpleadoFltUC.ascx", "EvbeLio.PP.Web.FondoXEmpleadoFltUC:")]
        [InlineData("~/PP/PensionadoFltUC.ascx", "EvbeLio.PP.Web.PensionadoFltUC:_filtroEstandarUC")]
        [InlineData("~/PP/CentroCostoFltUC.ascx", "EvbeLio.PP.Web.CentroCostoFltUC:")]
        [InlineData("~/PP/NovContratoFltUC.ascx", "EvbeLio.PP.Web.NovContratoFltUC:_filtroEstandarUC")]
        [InlineData("~/PP/ConfirmarFltUC.ascx", "EvbeLio.PP.Web.ConfirmarFltUC:")]
        // their entry screens, the cost-centre import and the increment launchers (→ ProcesoEstado)
        [InlineData("~/PP/FondoXEmpleadoUC.ascx", "EvbeLio.PP.Web.FondoXEmpleadoUC:")]
        // (NovContratoUC makes its working list chkRequisitosPagoTemp in code when it starts)
        [InlineData("~/PP/NovContratoUC.ascx", "EvbeLio.PP.Web.NovContratoUC:chkRequisitosPagoTemp")]
        [InlineData("~/PP/ImportarCentrosDeCostoUC.ascx", "EvbeLio.PP.Web.ImportarCentrosDeCostoUC:")]
        [InlineData("~/PP/IncrementoRetroActivoUC.ascx", "EvbeLio.PP.Web.IncrementoRetroActivoUC:")]
        [InlineData("~/PP/IncrementosConceptoUC.ascx", "EvbeLio.PP.Web.IncrementosConceptoUC:")]
        // labour-history inconsistencies of a staff-plant purge: filter (PP/InconsistenciaHistLabFltUC) and its entry (PP/InconsistenciaHistLabUC)
        [InlineData("~/PP/InconsistenciaHistLabFltUC.ascx", "EvbeLio.PP.Web.InconsistenciaHistLabFltUC:")]
        [InlineData("~/PP/InconsistenciaHistLabUC.ascx", "EvbeLio.PP.Web.InconsistenciaHistLabUC:")]
        // pay points and mass-transfer launchers (→ ProcesoEstado), bank accounts (filter, entry, tutor), pensioners, teachers' filter
        [InlineData("~/PP/AdministracionPuntosUC.ascx", "EvbeLio.PP.Web.AdministracionPuntosUC:")]
        [InlineData("~/PP/AsignacionTrasladosUC.ascx", "EvbeLio.PP.Web.AsignacionTrasladosUC:")]
        [InlineData("~/PP/TrasladoMasivoUC.ascx", "EvbeLio.PP.Web.TrasladoMasivoUC:")]
        [InlineData("~/PP/InformacionBancariaFltUC.ascx", "EvbeLio.PP.Web.InformacionBancariaFltUC:")]
        [InlineData("~/PP/InformacionBancariaUC.ascx", "EvbeLio.PP.Web.InformacionBancariaUC:")]
        [InlineData("~/PP/InformacionBancariaTutorUC.ascx", "EvbeLio.PP.Web.InformacionBancariaTutorUC:")]
        [InlineData("~/PP/PensionadoUC.ascx", "EvbeLio.PP.Web.PensionadoUC:")]
        [InlineData("~/PP/DocenteFltUC.ascx", "EvbeLio.PP.Web.DocenteFltUC:_filtroEstandarUC")]
        // staff-plant purge: process filter, units per process, inconsistencies review, an employee's inconsistencies and validation
        [InlineData("~/PP/DepuracionPlantaFltUC.ascx", "EvbeLio.PP.Web.DepuracionPlantaFltUC:")]
        // the same filter under the name DepuracionPlantaCrearProcesoUC opens once the purge starts
        [InlineData("~/PP/DepuracionPlantaFlUC.ascx", "EvbeLio.PP.Web.DepuracionPlantaFltUC:")]
        [InlineData("~/PP/DepuracionPlantaDependenciasPorProcesoFltUC.ascx", "EvbeLio.PP.Web.DepuracionPlantaDependenciasPorProcesoFltUC:")]
        [InlineData("~/PP/DepuracionPlantaRevisarInconsistenciasFltUC.ascx", "EvbeLio.PP.Web.DepuracionPlantaRevisarInconsistenciasFltUC:")]
        [InlineData("~/PP/DepuracionPlantaInconsistenciasPorEmpleado2UC.ascx", "EvbeLio.PP.Web.DepuracionPlantaInconsistenciasPorEmpleado2UC:")]
        [InlineData("~/PP/DepuracionPlantaValidacionEmpleadoUC.ascx", "EvbeLio.PP.Web.DepuracionPlantaValidacionEmpleadoUC:")]
        // salary increments (by post, pensioners, percentage; confirmation) and uniforms (allocation, delivery)
        [InlineData("~/PP/IncrementosCargoUC.ascx", "EvbeLio.PP.Web.IncrementosCargoUC:")]
        [InlineData("~/PP/IncrementosPensionadosUC.ascx", "EvbeLio.PP.Web.IncrementosPensionadosUC:")]
        [InlineData("~/PP/IncrementosPorcentualUC.ascx", "EvbeLio.PP.Web.IncrementosPorcentualUC:")]
        [InlineData("~/PP/ConfirmarIncrementoUC.ascx", "EvbeLio.PP.Web.ConfirmarIncrementoUC:")]
        [InlineData("~/PP/DotacionUC.ascx", "EvbeLio.PP.Web.DotacionUC:")]
        [InlineData("~/PP/DotacionEntregaUC.ascx", "EvbeLio.PP.Web.DotacionEntregaUC:")]
        // increments per employee; a new employee found in a staff-plant purge
        [InlineData("~/PP/IncrementosEmpleadoUC.ascx", "EvbeLio.PP.Web.IncrementosEmpleadoUC:")]
        [InlineData("~/PP/DepuracionPlantaNuevoEmpleado2UC.ascx", "EvbeLio.PP.Web.DepuracionPlantaNuevoEmpleado2UC:")]
        // staff-plant purge: process definition and the change of a unit's responsible
        [InlineData("~/PP/DepuracionPlantaUC.ascx", "EvbeLio.PP.Web.DepuracionPlantaUC:")]
        [InlineData("~/PP/DepuracionActualizarResponsableUC.ascx", "EvbeLio.PP.Web.DepuracionActualizarResponsableUC:")]
        // a cost centre (opened from PP/CentroCostoFltUC)
        [InlineData("~/PP/CentroCostoUC.ascx", "EvbeLio.PP.Web.CentroCostoUC:")]
        // a family member of the employee file (opened from PP/FamiliarFltUC; shows a portability import from the session)
        [InlineData("~/PP/FamiliarUC.ascx", "EvbeLio.PP.Web.FamiliarUC:")]
        // a teacher's data (opened from PP/DocenteFltUC; shows a portability import from the session)
        [InlineData("~/PP/DocenteUC.ascx", "EvbeLio.PP.Web.DocenteUC:")]
        // an employment (opened from PP/VinculacionFltUC)
        [InlineData("~/PP/VinculacionUC.ascx", "EvbeLio.PP.Web.VinculacionUC:")]
        // the employee record, an employment's detail (IdControl=PP/VinculacionDetUC) and a study (linked as GE/AcademicaUC)
        [InlineData("~/PP/EmpleadoUC.ascx", "EvbeLio.PP.Web.EmpleadoUC:")]
        [InlineData("~/PP/VinculacionDetUC.ascx", "EvbeLio.PP.Web.VinculacionDetUC:")]
        [InlineData("~/GE/AcademicaUC.ascx", "EvbeLio.PP.Web.AcademicaUC:")]
        public async Task El_marcado_de_cada_control_PP_compila_y_trae_los_controles_de_su_codigo(string uc, string esperado)
        {
            var texto = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?uc=" + Uri.EscapeDataString(uc));
            Assert.Equal(esperado, texto);
        }

        [Theory]
        // working days, statutory schedules, overtime-bank distributions: their views compile as MVC builds them
        [InlineData("~/PP/Views/JornadaLaboral/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/JornadaLaboral/Crear.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/JornadaLaboral/Editar.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/HorarioNormativo/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/HorarioNormativo/Crear.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/HorarioNormativo/Editar.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/DistribucionBolsaHoraExtra/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/DistribucionBolsaHoraExtra/Crear.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/DistribucionBolsaHoraExtra/Editar.cshtml", "WebViewPage`1")]
        // cost-centre distribution of an employment, pensioners' representatives
        [InlineData("~/PP/Views/DistribucionCentrosCostos/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/DistribucionCentrosCostos/Crear.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/DistribucionCentrosCostos/Index.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/PensionadoRepresentante/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/PensionadoRepresentante/Editar.cshtml", "WebViewPage`1")]
        // pensioners' bank accounts
        [InlineData("~/PP/Views/CuentaBancaria/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/CuentaBancaria/Editar.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/CuentaBancaria/_DatosPrestacion.cshtml", "WebViewPage`1")]
        // appointments, acting posts, bulk updates; pensioners' increases, suspension/activation and consultation
        [InlineData("~/PP/Views/Nombramientos/Index.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Nombramientos/_GestionarProceso.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Encargo/Index.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Encargo/_GestionarProcesoEncargo.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/GestionNovedades/Index.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/GestionNovedades/ActualizarActo.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/GestionNovedades/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/GestionNovedades/GeneracionDocumento.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/PensionadoAcrecimiento/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/PensionadoAcrecimiento/FiltroGestion.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/PensionadoActivacionSuspension/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/PensionadoActivacionSuspension/Editar.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/PensionadoConsulta/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/PensionadoConsulta/Reparto.cshtml", "WebViewPage`1")]
        // area distribution of an employment; employments and the reversal of a retirement
        [InlineData("~/PP/Views/DistribucionAreas/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/DistribucionAreas/Index.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/DistribucionAreas/Crear.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Vinculacion/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Vinculacion/ReversoRetiroVinculacion.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Vinculacion/Crear.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Vinculacion/Editar.cshtml", "WebViewPage`1")]
        // uniforms (Dotacion area, reached through the PP route): assignment per employee, delivery periods
        [InlineData("~/PP/Views/Asignacion/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Asignacion/Editar.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Periodo/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Periodo/Crear.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Periodo/EmpleadosIncluidos.cshtml", "WebViewPage`1")]
        // overtime schedule authorization
        [InlineData("~/PP/Views/AutorizacionProgramacion/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/AutorizacionProgramacion/VerProgramacion.cshtml", "WebViewPage`1")]
        // certification review, portability requests, escalations, re-entry, registry, pensioners' documents, employment origin, uniform items and budgets
        [InlineData("~/PP/Views/Certificacion/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Certificacion/FiltroRespuesta.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Certificacion/FiltroReparto.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Certificacion/Editar.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Solicitud/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Escalamiento/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Reingreso/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Registraduria/ConsultaIndividual.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/PensionadoDocumentosValidacion/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/OrigenVinculacion/Index.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Elemento/Crear.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Presupuesto/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PP/Views/Presupuesto/Crear.cshtml", "WebViewPage`1")]
        // 054's screens of the certification review that 017 ValidacionInformacionCertificacionPrc serves
        [InlineData("~/PE/Views/ValidacionInformacionCer/ValidarDatos.cshtml", "WebViewPage`1")]
        [InlineData("~/PE/Views/ValidacionInformacionPension/ValidarDatos.cshtml", "WebViewPage`1")]
        public async Task Las_vistas_MVC_de_PP_compilan(string vista, string baseEsperada)
        {
            var texto = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?vista=" + Uri.EscapeDataString(vista));
            Assert.Equal(baseEsperada, texto);
        }

        // loads a control, gives its Motor fields a connection to the missing server, fills the named fields (c.<field>=<value>;
        // a list gets the value as its selected item), runs one handler and answers with one field's text, or the type of what
        // the handler threw
        const string SondaEventos = @"<%@ Page Language=""C#"" %>
<%@ Import Namespace=""System.Reflection"" %>
<script runat=""server"">
static FieldInfo Campo(Type t, string nombre) {
  for (; t != null; t = t.BaseType) { var f = t.GetField(nombre, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly); if (f != null) return f; }
  return null;
}
protected void Page_Load(object s, EventArgs e) {
  Response.ContentType = ""text/plain"";
  var c = LoadControl(Request[""uc""]);
  for (var t = c.GetType(); t != null; t = t.BaseType)
    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
      if (f.FieldType == typeof(EVROLIN.HG.BD.Motor))
        f.SetValue(c, new EVROLIN.HG.BD.Motor(new EVROLIN.HG.BD.Certificado(""humano"", """", ""Data Source=127.0.0.1,1433;Connect Timeout=3"",
          EVROLIN.HG.BD.EnumProveedorBD.SqlClient, EVROLIN.HG.BD.EnumTipoBD.SqlServer, ""humano"")));
  foreach (string k in Request.QueryString.AllKeys)
    if (k.StartsWith(""c."")) {
      var o = Campo(c.GetType(), k.Substring(2)).GetValue(c);
      if (o is ListControl) { ((ListControl)o).Items.Add(Request[k]); ((ListControl)o).SelectedValue = Request[k]; }
      else ((ITextControl)o).Text = Request[k];
    }
  MethodInfo m = null;
  for (var t = c.GetType(); m == null && t != null; t = t.BaseType)
    m = t.GetMethod(Request[""evento""], BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
  try { m.Invoke(c, new object[] { null, EventArgs.Empty }); }
  catch (TargetInvocationException x) { Response.Write(x.InnerException.GetType().Name); return; }
  Response.Write(((ITextControl)Campo(c.GetType(), Request[""leer""]).GetValue(c)).Text);
}
</script>";

        [Theory]
        // a concept code typed over a valid one and not found: the old name goes, so Aceptar refuses the code instead of running the increment
        [InlineData("~/PP/IncrementosConceptoUC.ascx", "txtCodConcepto_TextChanged", "c.txtConcepto=SUELDO&c.txtCodConcepto=XX1", "txtConcepto", "")]
        // a city code that is no number: the form's message, not an error page
        [InlineData("~/PP/ImportarCentrosDeCostoUC.ascx", "btnCargar_Click", "c.txtCodigoInicial=CC&c.txtCodCiudad=ABC", "lblMensajes", "El Codigo de la Ciudad ingresado No es Valido")]
        // a disability type chosen for parentesco 9 before the birth date is typed: the form asks for the date
        [InlineData("~/PP/FamiliarUC.ascx", "ddlTipoDiscapacidad_SelectedIndexChanged", "c.ddlCodParentesco=9&c.txtFechaNacimiento=", "lblMensajes", "Recuerde Ingresar Fecha de Nacimiento Antes de seleccionar Beneficio Pregada")]
        public async Task Los_controles_PP_responden_a_lo_escrito_sin_error(string uc, string evento, string campos, string leer, string esperado)
        {
            var texto = await Web012.PeticionFltUCTests.ConSonda(sitio, "SondaPP055.aspx",
                cliente => cliente.GetStringAsync("SondaPP055.aspx?uc=" + Uri.EscapeDataString(uc) + "&evento=" + evento + "&leer=" + leer + "&" + campos), SondaEventos);
            Assert.Equal(esperado, texto);
        }

        [Fact]
        // the mass-transfer request form opened with no request in the session (CodTrasladoMasivo, NumVinculacion): the page
        // loads with its own message rather than failing on the missing entries
        public async Task Formulario_de_solicitud_sin_solicitud_en_sesion_carga()
        {
            // Web012's PeticionFltUCTests probe page (Default.aspx's panel, the signed-in certificate in the session), under its own name
            var texto = await Web012.PeticionFltUCTests.ConSonda(sitio, "SondaFormulario055.aspx",
                cliente => cliente.GetStringAsync("SondaFormulario055.aspx?IdControl=PP/SolicitudFormularioUC"));
            Assert.DoesNotContain("Mensaje: ", texto);
            Assert.Contains("name=\"uc$btnGuardarCalificacion\"", texto);
        }

        [Theory]
        // TrasladosController through 012's PP area route (PP/{controller}/{action}), its views found by MotorVistasPersonalizado
        [InlineData("PP/Traslados/Index", "divTraslados\"")]
        [InlineData("PP/Traslados/Filtro", "divTrasladosFiltro")]
        public async Task Las_pantallas_MVC_de_PP_abren_su_vista(string url, string marca)
        {
            var texto = await sitio.Cliente.GetStringAsync(url);
            Assert.Contains(marca, texto);
        }

        [Theory]
        // deleting a working day, a bank account, an escalation's or employment origin's document or a schooling period,
        // confirming a schooling period, reassigning pensions or pensioners' documents and reporting a death change data: a followed
        // link (GET) does not reach them, a POST does (and meets the sign-in, as no user is signed in here)
        [InlineData("PP/JornadaLaboral/Eliminar/1")]
        [InlineData("PP/PensionadoConsulta/AsignarUsuarios?pensiones=1&usuarioAsig=ana")]
        [InlineData("PP/CuentaBancaria/Eliminar?codCuentaBancaria=1")]
        [InlineData("PP/Certificacion/AsignarUsuarios?certificaciones=1&certLaboral=ana&certSalarial=ana")]
        [InlineData("PP/Registraduria/ReportarFallecidoIndividual?numVinculacion=1&numeroDocumento=123&tipoPersona=1")]
        [InlineData("PP/Escalamiento/EliminarDocumentoSP?codEscalamiento=1&codTipoDocumento=1")]
        [InlineData("PP/PensionadoDocumentosValidacion/EliminarPeriodoEscolaridad?codPeriodoEscolaridad=1")]
        [InlineData("PP/PensionadoDocumentosValidacion/ConfirmarPeriodoEscolaridad?codPeriodoEscolaridad=1")]
        [InlineData("PP/PensionadoDocumentosValidacion/AsignarUsuarios?documentos=1&usuarioAsig=ana")]
        [InlineData("PP/OrigenVinculacion/EliminarDocumentoSP?numVinculacion=1&codTipoDocumento=1")]
        public async Task Borrar_o_reasignar_no_se_alcanza_con_un_GET(string url)
        {
            var get = await sitio.Cliente.GetAsync(url);
            Assert.Null(get.Headers.Location);
            var post = await sitio.Cliente.PostAsync(url, new StringContent(""));
            Assert.Contains("Ingresar.aspx", post.Headers.Location?.ToString());
        }
    }
}
