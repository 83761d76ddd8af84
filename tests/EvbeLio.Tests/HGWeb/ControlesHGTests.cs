using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace EvbeLio.Tests.HGWeb
{
    /// <summary>
    /// Serves build/EvbeLio.Web/bin/sitio with the stand-in host under Mono (as the README's start command), with one probe
    /// page written beside the site's pages for the run: the HG user controls need the host page and a signed-in session,
    /// which need the database, so the probe loads them by LoadControl inside a real ASP.NET request instead.
    /// </summary>
    public sealed class SitioHG : IDisposable
    {
        public const int Puerto = 18058;
        readonly Process proceso;
        readonly string sonda;
        public readonly HttpClient Cliente = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false })
        {
            BaseAddress = new Uri("http://127.0.0.1:" + Puerto + "/"),
            Timeout = TimeSpan.FromSeconds(180)
        };

        public SitioHG()
        {
            string raiz = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "build", "EvbeLio.sln")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd(Path.DirectorySeparatorChar))!;
            sonda = Path.Combine(raiz, "build/EvbeLio.Web/bin/sitio/SondaHG058.aspx");
            File.WriteAllText(sonda, Sonda);
            var inicio = new ProcessStartInfo("mono") { WorkingDirectory = raiz, RedirectStandardOutput = true, RedirectStandardError = true };
            inicio.ArgumentList.Add("stubs/HostWeb/bin/Debug/net48/HostWeb.exe");
            inicio.ArgumentList.Add("build/EvbeLio.Web/bin/sitio");
            inicio.ArgumentList.Add(Puerto.ToString());
            proceso = Process.Start(inicio)!;
            proceso.BeginOutputReadLine();
            proceso.BeginErrorReadLine();
            var limite = DateTime.Now.AddSeconds(60);
            while (true)
            {
                try { using (new TcpClient("127.0.0.1", Puerto)) break; }
                catch (SocketException) when (DateTime.Now < limite && !proceso.HasExited) { Thread.Sleep(250); }
            }
        }

        public void Dispose()
        {
            if (!proceso.HasExited) proceso.Kill();
            proceso.Dispose();
            File.Delete(sonda);
        }

        // ?uc=path: loads the control and names each control field its code-behind declares that the markup leaves null.
        // ?token=1&tabla=..&condicion=..: the lookup token BuscarJs.BuscarIl puts in the page, read back as 012's Buscar.aspx does.
        // ?vista=path: compiles a Razor view as MVC would and gives its base page type.
        // ?tipo=Name&filtro=0|1: IUserControl / IUserControlFiltro.MostrarMensajes(text, kind) and the session keys it sets.
        const string Sonda = @"<%@ Page Language=""C#"" %>
<script runat=""server"">
protected void Page_Load(object s, EventArgs e) {
  Response.ContentType = ""text/plain"";
  if (Request[""token""] != null) {
    string js = EVROLIN.HG.Web.BuscarJs.BuscarIl(Request[""tabla""], ""Codigo"", ""Descripcion"", Request[""condicion""], ""txtCod"", ""txtDesc"");
    string token = js.Split('\'')[1];
    Response.Write(EVROLIN.HG.Proceso.Encriptar.Desencripta(token).Replace(@""\'"", ""'""));
  } else if (Request[""vista""] != null) {
    Response.Write(System.Web.Compilation.BuildManager.GetCompiledType(Request[""vista""]).BaseType.Name);
  } else if (Request[""uc""] != null) {
    var c = LoadControl(Request[""uc""]);
    string faltan = """";
    for (var t = c.GetType().BaseType; t != null && t.Namespace != ""System.Web.UI""; t = t.BaseType)
      foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
        if (typeof(Control).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null) faltan += f.Name + "" "";
    Response.Write(c.GetType().BaseType.FullName + "":"" + faltan.Trim());
  } else {
    Session.Clear();
    var tipo = (EVROLIN.HG.Comun.ExcepcionTipo)Enum.Parse(typeof(EVROLIN.HG.Comun.ExcepcionTipo), Request[""tipo""]);
    if (Request[""filtro""] == ""1"") ((EVROLIN.HG.Web.IUserControlFiltro)LoadControl(""~/PanelSuperiorUC.ascx"")).MostrarMensajes(""texto"", tipo);
    else ((EVROLIN.HG.Web.IUserControl)LoadControl(""~/HG/ProcesoEstadoUC.ascx"")).MostrarMensajes(""texto"", tipo);
    Response.Write(Session[""MENSAJE_RESULTADO_TIPO""] + "":"" + Session[""MENSAJE_RESULTADO_TEXTO""]);
  }
}
</script>";
    }

    /// <summary>One host for every class that tests screens through the site (its port is fixed).</summary>
    [CollectionDefinition("SitioHG")]
    public class SitioHGColeccion : ICollectionFixture<SitioHG> { }

    [Collection("SitioHG")]
    public class ControlesHGTests
    {
        readonly SitioHG sitio;
        public ControlesHGTests(SitioHG sitio) { this.sitio = sitio; }

        [Theory]
        // batch process status, the redirect target of the launchers (IdControl=HG/ProcesoEstadoUC)
        [InlineData("~/HG/ProcesoEstadoUC.ascx", "EVROLIN.HG.Web.ProcesoEstadoUC")]
        // notes widget of the home screen (012's Inicio.ascx registers ~/HG/NotaCrear.ascx)
        [InlineData("~/Inicio.ascx", "EvbeLio.Web.Inicio")]
        [InlineData("~/HG/FavoritosAdminUC.ascx", "EVROLIN.HG.Web.FavoritosAdminUC")]
        [InlineData("~/HG/NotaBuscarFlt.ascx", "EVROLIN.HG.Web.NotaBuscarFltUC")]
        // standard filter grid of every module's filter screens (~/HG/FiltroEstandarUC.ascx) and filter options
        [InlineData("~/HG/FiltroEstandarUC.ascx", "EVROLIN.HG.Web.FiltroEstandarUC")]
        [InlineData("~/HG/OpcionesFiltro.ascx", "EVROLIN.HG.Web.OpcionesFiltroUC")]
        // alerts and subscriptions, schedules, saved queries, audit trail, data entry
        [InlineData("~/HG/AlertaSuscripcionFltUC.ascx", "EVROLIN.HG.Web.AlertaSuscripcionFltUC")]
        [InlineData("~/HG/AlertaSuscripcionUC.ascx", "EVROLIN.HG.Web.AlertaSuscripcionUC")]
        [InlineData("~/HG/AlertaOcurrenciaFltUC.ascx", "EVROLIN.HG.Web.AlertaOcurrenciaFltUC")]
        [InlineData("~/HG/PeriodicidadFlt.ascx", "EVROLIN.HG.Web.PeriodicidadFltUC")]
        [InlineData("~/HG/PeriodicidadUC.ascx", "EVROLIN.HG.Web.PeriodicidadUC")]
        [InlineData("~/HG/GestorConsultaFltUC.ascx", "EvbeLio.GE.Web.GestorConsultaFltUC")]
        // saved query, opened from its filter (IdControl=HG/GestorConsultaUC); its run hands the query to Rpt.Proceso.ReportePrc
        [InlineData("~/HG/GestorConsultaUC.ascx", "EVROLIN.HG.Web.GestorConsultaUC")]
        [InlineData("~/HG/ConsultaAuditoria.ascx", "EVROLIN.HG.Web.ConsultaAuditoria")]
        [InlineData("~/HG/EntradaDatosUC.ascx", "EVROLIN.HG.Web.EntradaDatosUC")]
        [InlineData("~/HG/FormularioFltUC.ascx", "EVROLIN.HG.Web.FormularioFltUC")]
        // dynamic forms (IdControl=HG/FormularioUC)
        [InlineData("~/HG/FormularioUC.ascx", "EVROLIN.HG.Web.FormularioUC")]
        // requests assigned to the user, moved along their state flow (IdControl=HG/GestionarSolicitudUC)
        [InlineData("~/HG/GestionarSolicitudUC.ascx", "EVROLIN.HG.Web.GestionarSolicitudUC")]
        // 028 (SS, occupational health): IdControl=SS/<class>; filters and their entry screens
        [InlineData("~/SS/AnamnesisFltUC.ascx", "EvbeLio.SS.Web.AnamnesisFltUC")]
        [InlineData("~/SS/AnamnesisUC.ascx", "EvbeLio.SS.Web.AnamnesisUC")]
        [InlineData("~/SS/ConsultaMedicaFltUC.ascx", "EvbeLio.SS.Web.ConsultaMedicaFltUC")]
        [InlineData("~/SS/ConsultaMedicaUC.ascx", "EvbeLio.SS.Web.ConsultaMedicaUC")]
        [InlineData("~/SS/EstadoSaludFltUC.ascx", "EvbeLio.SS.Web.EstadoSaludFltUC")]
        [InlineData("~/SS/EstadoSaludUC.ascx", "EvbeLio.SS.Web.EstadoSaludUC")]
        [InlineData("~/SS/EscalaValoresFltUC.ascx", "EvbeLio.SS.Web.EscalaValoresFltUC")]
        [InlineData("~/SS/EscalaValoresUC.ascx", "EvbeLio.SS.Web.EscalaValoresUC")]
        [InlineData("~/SS/ProgramaSaludFltUC.ascx", "EvbeLio.SS.Web.ProgramaSaludFltUC")]
        [InlineData("~/SS/ProgramaSaludUC.ascx", "EvbeLio.SS.Web.ProgramaSaludUC")]
        [InlineData("~/SS/EjecucionProgramaSaludFltUC.ascx", "EvbeLio.SS.Web.EjecucionProgramaSaludFltUC")]
        [InlineData("~/SS/EjecucionProgramaSaludUC.ascx", "EvbeLio.SS.Web.EjecucionProgramaSaludUC")]
        [InlineData("~/SS/ParticipanteProgramaSaludUC.ascx", "EvbeLio.SS.Web.ParticipanteProgramaSaludUC")]
        [InlineData("~/SS/EntidadProgramaSaludFltUC.ascx", "EvbeLio.SS.Web.EntidadProgramaSaludFltUC")]
        [InlineData("~/SS/EntidadProgramaSaludUC.ascx", "EvbeLio.SS.Web.EntidadProgramaSaludUC")]
        // 060 (CL, payroll): IdControl=CL/<class>; formulas, variables, accounts, budget, compensatory time, liquidation runs
        [InlineData("~/CL/BorrarSeleccionUC.ascx", "EvbeLio.CL.Web.BorrarSeleccionUC")]
        [InlineData("~/CL/CompensatorioEmpleadoHorasFltUC.ascx", "EvbeLio.CL.Web.CompensatorioEmpleadoHorasFltUC")]
        [InlineData("~/CL/CompensatorioPrioridadFltUC.ascx", "EvbeLio.CL.Web.CompensatorioPrioridadFltUC")]
        [InlineData("~/CL/CompensatorioPrioridadUC.ascx", "EvbeLio.CL.Web.CompensatorioPrioridadUC")]
        [InlineData("~/CL/ConceptoGrupoDetUC.ascx", "EvbeLio.CL.Web.ConceptoGrupoDetUC")]
        [InlineData("~/CL/CuentaConceptoUC.ascx", "EvbeLio.CL.Web.CuentaConceptoUC")]
        [InlineData("~/CL/FormulaFltUC.ascx", "EvbeLio.CL.Web.FormulaFltUC")]
        [InlineData("~/CL/FormulaGrupoFltUC.ascx", "EvbeLio.CL.Web.FormulaGrupoFltUC")]
        [InlineData("~/CL/FormulaGrupoUC.ascx", "EvbeLio.CL.Web.FormulaGrupoUC")]
        [InlineData("~/CL/MovimientoPresupuestoUC.ascx", "EvbeLio.CL.Web.MovimientoPresupuestoUC")]
        [InlineData("~/CL/MovimientoPresupuestoDetUC.ascx", "EvbeLio.CL.Web.MovimientoPresupuestoDetUC")]
        [InlineData("~/CL/PresupuestoUC.ascx", "EvbeLio.CL.Web.PresupuestoUC")]
        [InlineData("~/CL/ProcesoLiquidacionDetUC.ascx", "EvbeLio.CL.Web.ProcesoLiquidacionDetUC")]
        [InlineData("~/CL/SentenciaFltUC.ascx", "EvbeLio.CL.Web.SentenciaFltUC")]
        [InlineData("~/CL/VariableUC.ascx", "EvbeLio.CL.Web.VariableUC")]
        [InlineData("~/CL/CompensatorioHorasFltUC.ascx", "EvbeLio.CL.Web.CompensatorioHorasFltUC")]
        [InlineData("~/CL/CompensatorioHorasUC.ascx", "EvbeLio.CL.Web.CompensatorioHorasUC")]
        [InlineData("~/CL/CuentaContableUC.ascx", "EvbeLio.CL.Web.CuentaContableUC")]
        [InlineData("~/CL/CuentaPresupuestalFltUC.ascx", "EvbeLio.CL.Web.CuentaPresupuestalFltUC")]
        [InlineData("~/CL/CuentaPresupuestalUC.ascx", "EvbeLio.CL.Web.CuentaPresupuestalUC")]
        [InlineData("~/CL/FrecuenciaFltUC.ascx", "EvbeLio.CL.Web.FrecuenciaFltUC")]
        [InlineData("~/CL/FuncionFltUC.ascx", "EvbeLio.CL.Web.FuncionFltUC")]
        [InlineData("~/CL/PresupuestoNominaUC.ascx", "EvbeLio.CL.Web.PresupuestoNominaUC")]
        [InlineData("~/CL/ProcesoLiquidacionFltUC.ascx", "EvbeLio.CL.Web.ProcesoLiquidacionFltUC")]
        [InlineData("~/CL/SentenciaUC.ascx", "EvbeLio.CL.Web.SentenciaUC")]
        [InlineData("~/CL/TercerosUC.ascx", "EvbeLio.CL.Web.TercerosUC")]
        [InlineData("~/CL/CuentaConceptoFltUC.ascx", "EvbeLio.CL.Web.CuentaConceptoFltUC")]
        [InlineData("~/CL/EsquemaFltUC.ascx", "EvbeLio.CL.Web.EsquemaFltUC")]
        [InlineData("~/CL/EsquemaUC.ascx", "EvbeLio.CL.Web.EsquemaUC")]
        [InlineData("~/CL/PresupuestoDetUC.ascx", "EvbeLio.CL.Web.PresupuestoDetUC")]
        [InlineData("~/CL/FiaFltUC.ascx", "EvbeLio.CL.Web.FiaFltUC")]
        [InlineData("~/CL/PresupuestoFltUC.ascx", "EvbeLio.CL.Web.PresupuestoFltUC")]
        [InlineData("~/CL/PresupuestoDetFltUC.ascx", "EvbeLio.CL.Web.PresupuestoDetFltUC")]
        // its private OpcionesFiltroUC field is set by no line of its code
        [InlineData("~/CL/MovimientoPresupuestoFltUC.ascx", "EvbeLio.CL.Web.MovimientoPresupuestoFltUC:ucOpcionesFiltro")]
        // these two find their FiltroEstandarUC1 by FindControl in Page_Load, after LoadControl
        [InlineData("~/CL/CuentasContableFltUC.ascx", "EvbeLio.CL.Web.CuentasContableFltUC:_filtroEstandarUC")]
        [InlineData("~/CL/TercerosFltUC.ascx", "EvbeLio.CL.Web.TercerosFltUC:_filtroEstandarUC")]
        // these find their filter and selection controls by FindControl in Init, which LoadControl alone does not raise
        [InlineData("~/CL/IncrementoFltUC.ascx", "EvbeLio.CL.Web.IncrementoFltUC:_filtroEstandarUC")]
        [InlineData("~/CL/RetiroVinculacionSimulacionFltUC.ascx", "EvbeLio.CL.Web.RetiroVinculacionSimulacionFltUC:ucRetiroVinculacionSimulacionSeleccionUC ucOpcionesFiltro")]
        [InlineData("~/CL/VacacionesColectivasDetFltUC.ascx", "EvbeLio.CL.Web.VacacionesColectivasDetFltUC:ucVacacionesColectivasSeleccion ucOpcionesFiltro")]
        [InlineData("~/CL/NovedadesSimulacionFltUC.ascx", "EvbeLio.CL.Web.NovedadesSimulacionFltUC:ucRetiroVinculacionSimulacionSeleccionUC ucOpcionesFiltro")]
        // its selection control is found by FindControl in the delete click
        [InlineData("~/CL/BorrarLiquidacionUC.ascx", "EvbeLio.CL.Web.BorrarLiquidacionUC:ucBorrarSeleccion")]
        // 060: concepts, functions, frequencies, increments, garnishments, costing, vacations (taken, postponed, collective),
        // retirement simulation, compensatory time per employee
        [InlineData("~/CL/CompensatorioEmpleadoFltUC.ascx", "EvbeLio.CL.Web.CompensatorioEmpleadoFltUC")]
        [InlineData("~/CL/CompensatorioEmpleadoHorasUC.ascx", "EvbeLio.CL.Web.CompensatorioEmpleadoHorasUC")]
        [InlineData("~/CL/CompensatorioEmpleadoUC.ascx", "EvbeLio.CL.Web.CompensatorioEmpleadoUC")]
        [InlineData("~/CL/ConceptoFltUC.ascx", "EvbeLio.CL.Web.ConceptoFltUC")]
        [InlineData("~/CL/ConceptoUC.ascx", "EvbeLio.CL.Web.ConceptoUC")]
        [InlineData("~/CL/CosteoProcesoFltUC.ascx", "EvbeLio.CL.Web.CosteoProcesoFltUC")]
        [InlineData("~/CL/CosteoProcesoUC.ascx", "EvbeLio.CL.Web.CosteoProcesoUC")]
        [InlineData("~/CL/DatoDigitalXEmbargoUC.ascx", "EvbeLio.CL.Web.DatoDigitalXEmbargoUC")]
        [InlineData("~/CL/FrecuenciaUC.ascx", "EvbeLio.CL.Web.FrecuenciaUC")]
        [InlineData("~/CL/FuncionUC.ascx", "EvbeLio.CL.Web.FuncionUC")]
        [InlineData("~/CL/IncrementoUC.ascx", "EvbeLio.CL.Web.IncrementoUC")]
        [InlineData("~/CL/NovedadesActivarUC.ascx", "EvbeLio.CL.Web.NovedadesActivarUC")]
        [InlineData("~/CL/RetiroVinculacionSimulacionSeleccionUC.ascx", "EvbeLio.CL.Web.RetiroVinculacionSimulacionSeleccionUC")]
        [InlineData("~/CL/VacacionesAplazadasFltUC.ascx", "EvbeLio.CL.Web.VacacionesAplazadasFltUC")]
        [InlineData("~/CL/VacacionesAplazadasUC.ascx", "EvbeLio.CL.Web.VacacionesAplazadasUC")]
        [InlineData("~/CL/VacacionesColectivasFltUC.ascx", "EvbeLio.CL.Web.VacacionesColectivasFltUC")]
        [InlineData("~/CL/VacacionesColectivasSeleccionUC.ascx", "EvbeLio.CL.Web.VacacionesColectivasSeleccionUC")]
        [InlineData("~/CL/VacacionesColectivasUC.ascx", "EvbeLio.CL.Web.VacacionesColectivasUC")]
        [InlineData("~/CL/VacacionesTomadas2FltUC.ascx", "EvbeLio.CL.Web.VacacionesTomadas2FltUC")]
        [InlineData("~/CL/VacacionesTomadas2UC.ascx", "EvbeLio.CL.Web.VacacionesTomadas2UC")]
        [InlineData("~/CL/VacacionesTomadasFltUC.ascx", "EvbeLio.CL.Web.VacacionesTomadasFltUC")]
        [InlineData("~/CL/VacacionesTomadasUC.ascx", "EvbeLio.CL.Web.VacacionesTomadasUC")]
        [InlineData("~/CL/VariableEsquemaUC.ascx", "EvbeLio.CL.Web.VariableEsquemaUC")]
        [InlineData("~/CL/VariableFltUC.ascx", "EvbeLio.CL.Web.VariableFltUC")]
        [InlineData("~/CL/EmbargoFltUC.ascx", "EvbeLio.CL.Web.EmbargoFltUC")]
        // 060: payroll process definition, payroll query, payroll run and its employee selection
        [InlineData("~/CL/ProcesoLiquidacionUC.ascx", "EvbeLio.CL.Web.ProcesoLiquidacionUC")]
        [InlineData("~/CL/ConsultaNominaUC.ascx", "EvbeLio.CL.Web.ConsultaNominaUC")]
        [InlineData("~/CL/LiquidarProcesoUC.ascx", "EvbeLio.CL.Web.LiquidarProcesoUC")]
        [InlineData("~/CL/LiquidarSeleccionUC.ascx", "EvbeLio.CL.Web.LiquidarSeleccionUC")]
        // 060: novelties (one-off, recurring, sick leave, import, delete, simulate, reactivate, move), validation rules, payroll deletion,
        // garnishment increments, compensatory time taken, formulas, costing
        [InlineData("~/CL/AplicarEmbargoFltUC.ascx", "EvbeLio.CL.Web.AplicarEmbargoFltUC")]
        [InlineData("~/CL/CompensatorioDisfruteFltUC.ascx", "EvbeLio.CL.Web.CompensatorioDisfruteFltUC")]
        [InlineData("~/CL/CompensatorioDisfruteMasivoUC.ascx", "EvbeLio.CL.Web.CompensatorioDisfruteMasivoUC")]
        [InlineData("~/CL/CompensatorioDisfruteUC.ascx", "EvbeLio.CL.Web.CompensatorioDisfruteUC")]
        [InlineData("~/CL/CosteoLiquidacionUC.ascx", "EvbeLio.CL.Web.CosteoLiquidacionUC")]
        [InlineData("~/CL/FormulaUC.ascx", "EvbeLio.CL.Web.FormulaUC")]
        [InlineData("~/CL/ImportarNovedadesUC.ascx", "EvbeLio.CL.Web.ImportarNovedadesUC")]
        [InlineData("~/CL/NovIncapacidadFltUC.ascx", "EvbeLio.CL.Web.NovIncapacidadFltUC")]
        [InlineData("~/CL/NovIncapacidadUC.ascx", "EvbeLio.CL.Web.NovIncapacidadUC")]
        [InlineData("~/CL/NovOcasionalFltUC.ascx", "EvbeLio.CL.Web.NovOcasionalFltUC")]
        [InlineData("~/CL/NovOcasionalUC.ascx", "EvbeLio.CL.Web.NovOcasionalUC")]
        [InlineData("~/CL/NovPeriodicaFltUC.ascx", "EvbeLio.CL.Web.NovPeriodicaFltUC")]
        [InlineData("~/CL/NovPeriodicaUC.ascx", "EvbeLio.CL.Web.NovPeriodicaUC")]
        [InlineData("~/CL/NovedadesEliminarUC.ascx", "EvbeLio.CL.Web.NovedadesEliminarUC")]
        [InlineData("~/CL/ReactivacionNovFltUC.ascx", "EvbeLio.CL.Web.ReactivacionNovFltUC")]
        [InlineData("~/CL/ReglaValidacionFltUC.ascx", "EvbeLio.CL.Web.ReglaValidacionFltUC")]
        [InlineData("~/CL/ReglaValidacionUC.ascx", "EvbeLio.CL.Web.ReglaValidacionUC")]
        [InlineData("~/CL/TrasladoNovUC.ascx", "EvbeLio.CL.Web.TrasladoNovUC")]
        // 060: manual historical settlements (CL/HistoricoLiquidacionFltUC, its entry screen)
        [InlineData("~/CL/HistoricoLiquidacionFltUC.ascx", "EvbeLio.CL.Web.HistoricoLiquidacionFltUC")]
        [InlineData("~/CL/HistoricoLiquidacionUC.ascx", "EvbeLio.CL.Web.HistoricoLiquidacionUC")]
        // 060: the monthly compensatory-time run (CL/CompensatorioProcesoUC, direct or queued as GCO)
        [InlineData("~/CL/CompensatorioProcesoUC.ascx", "EvbeLio.CL.Web.CompensatorioProcesoUC")]
        // payroll confirmation (IdControl=CL/ConfirmacionUC): runs ConfirmarNominaPrc or queues the EP's CF job
        [InlineData("~/CL/ConfirmacionUC.ascx", "EvbeLio.CL.Web.ConfirmacionUC")]
        // 054 (PE, benefits): IdControl=PE/<class>; factors, novelties and service-time history, filters and entry screens
        [InlineData("~/PE/FactorFltUC.ascx", "EvbeLio.PE.Web.FactorFltUC")]
        [InlineData("~/PE/FactorUC.ascx", "EvbeLio.PE.Web.FactorUC")]
        [InlineData("~/PE/NovedadFltUC.ascx", "EvbeLio.PE.Web.NovedadFltUC")]
        [InlineData("~/PE/NovedadUC.ascx", "EvbeLio.PE.Web.NovedadUC")]
        [InlineData("~/PE/HistoricoPrestacionFltUC.ascx", "EvbeLio.PE.Web.HistoricoPrestacionFltUC")]
        [InlineData("~/PE/HistoricoPrestacionUC.ascx", "EvbeLio.PE.Web.HistoricoPrestacionUC")]
        public async Task El_marcado_de_cada_control_HG_compila_y_trae_los_controles_de_su_codigo(string uc, string clase)
        {
            var texto = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?uc=" + Uri.EscapeDataString(uc));
            Assert.Equal(clase.Contains(':') ? clase : clase + ":", texto);
        }

        [Theory]
        // message kind -> the bootstrap class the host page shows; the entry forms (IUserControl) keep only
        // error/information/warning, the filters (IUserControlFiltro) every kind
        [InlineData("0", "Informacion", "success:texto")]
        [InlineData("0", "Advertencia", "warning:texto")]
        [InlineData("0", "Error", "danger:texto")]
        [InlineData("0", "Interrogacion", ":")]
        [InlineData("1", "Interrogacion", "info:texto")]
        [InlineData("1", "Cuerpo", "success:texto")]
        public async Task MostrarMensajes_deja_en_sesion_la_clase_del_mensaje(string filtro, string tipo, string esperado)
        {
            var texto = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?filtro=" + filtro + "&tipo=" + tipo);
            Assert.Equal(esperado, texto);
        }

        [Theory]
        // HGBaseController's partials for every module's screens, and the HG controllers' entry views
        [InlineData("~/Views/Shared/Buscar.cshtml", "WebViewPage`1")]
        [InlineData("~/Views/Shared/MensajeValidacion.cshtml", "WebViewPage`1")]
        // HGBaseController.OpcionesFiltro asks every controller's partial "OpcionesFIltro" (name as written: Mono is case-sensitive)
        [InlineData("~/Views/Shared/OpcionesFIltro.cshtml", "WebViewPage`1")]
        [InlineData("~/HG/Views/Procesos/Index.cshtml", "WebViewPage`1")]
        [InlineData("~/HG/Views/ProcesoContinuo/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/HG/Views/Notas/Index.cshtml", "WebViewPage`1")]
        [InlineData("~/HG/Views/Notificacion/_Notificaciones.cshtml", "WebViewPage`1")]
        [InlineData("~/HG/Views/Notificacion/_NotificacionesEL.cshtml", "WebViewPage`1")]
        // the digital-documents widget of the MVC screens (HG/DatoDigital/Lista, Lista3, Editar, EditarReferencia)
        [InlineData("~/HG/Views/DatoDigital/DocumentoLista.cshtml", "WebViewPage`1")]
        [InlineData("~/HG/Views/DatoDigital/Editar.cshtml", "WebViewPage`1")]
        // 012's query editor (HG area)
        [InlineData("~/Areas/HG/Views/EditorConsultas/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/Areas/HG/Views/EditorConsultas/Crear.cshtml", "WebViewPage`1")]
        [InlineData("~/Areas/HG/Views/EditorConsultas/Consulta.cshtml", "WebViewPage`1")]
        [InlineData("~/Areas/HG/Views/EditorConsultas/DropDownList.cshtml", "WebViewPage`1")]
        [InlineData("~/Areas/HG/Views/EditorConsultas/TablaCampos.cshtml", "WebViewPage`1")]
        [InlineData("~/Areas/HG/Views/EditorConsultas/TablaRegistro.cshtml", "WebViewPage`1")]
        [InlineData("~/Areas/HG/Views/EditorConsultas/TablaRelacion.cshtml", "WebViewPage`1")]
        // 060's CargoMatrizController.Crear (CL/CargoMatriz/Crear)
        [InlineData("~/CL/Views/CargoMatriz/Crear.cshtml", "WebViewPage`1")]
        [InlineData("~/CL/Views/CargoMatriz/Edit.cshtml", "WebViewPage`1")]
        // 060's payroll projection screens (CL/ProyeccionNomina/Index, CL/ProyeccionDefinir/Filtro, ...)
        [InlineData("~/CL/Views/ProyeccionConsulta/Index.cshtml", "WebViewPage`1")]
        [InlineData("~/CL/Views/ProyeccionConsulta/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/CL/Views/ProyeccionDefinir/Index.cshtml", "WebViewPage`1")]
        [InlineData("~/CL/Views/ProyeccionDefinir/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/CL/Views/ProyeccionDefinir/Crear.cshtml", "WebViewPage`1")]
        [InlineData("~/CL/Views/ProyeccionEliminar/Index.cshtml", "WebViewPage`1")]
        [InlineData("~/CL/Views/ProyeccionEliminar/Eliminar.cshtml", "WebViewPage`1")]
        [InlineData("~/CL/Views/ProyeccionNomina/Index.cshtml", "WebViewPage`1")]
        [InlineData("~/CL/Views/ProyeccionNomina/Proyectar.cshtml", "WebViewPage`1")]
        [InlineData("~/CL/Views/ProyeccionNomina/_CargosGrado.cshtml", "WebViewPage`1")]
        [InlineData("~/CL/Views/ProyeccionNomina/_Esquemas.cshtml", "WebViewPage`1")]
        [InlineData("~/CL/Views/ProyeccionNomina/_MensajesError.cshtml", "WebViewPage`1")]
        // 060's severance-interest candidates (CL/CandidatoIntCesantias/Consultar, Asignar, ...)
        [InlineData("~/CL/Views/CandidatoIntCesantias/Consultar.cshtml", "WebViewPage`1")]
        [InlineData("~/CL/Views/CandidatoIntCesantias/Asignar.cshtml", "WebViewPage`1")]
        [InlineData("~/CL/Views/CandidatoIntCesantias/ProcesoInteresesCes.cshtml", "WebViewPage`1")]
        [InlineData("~/CL/Views/CandidatoIntCesantias/ConsultarCesantias.cshtml", "WebViewPage`1")]
        // 054: the benefit factors screen (PE/PrestacionFactor/Filtro)
        [InlineData("~/PE/Views/PrestacionFactor/Filtro.cshtml", "WebViewPage`1")]
        // 054: labour certification process (PE/ProcesoCertificacion/FiltroEmpleado -> Filtro -> CrearCertificacion, ProcesoCertificacion)
        [InlineData("~/PE/Views/ProcesoCertificacion/FiltroEmpleado.cshtml", "WebViewPage`1")]
        [InlineData("~/PE/Views/ProcesoCertificacion/Filtro.cshtml", "WebViewPage`1")]
        [InlineData("~/PE/Views/ProcesoCertificacion/CrearCertificacion.cshtml", "WebViewPage`1")]
        [InlineData("~/PE/Views/ProcesoCertificacion/ProcesoCertificacion.cshtml", "WebViewPage`1")]
        [InlineData("~/PE/Views/Shared/_CertificacionDocumentos.cshtml", "WebViewPage`1")]
        // 025: FM data synchronization (FM/SincronizarDatos/Ejecutar)
        [InlineData("~/FM/Views/SincronizarDatos/Ejecutar.cshtml", "WebViewPage`1")]
        // 028: sick-leave reimbursement claims (SS/Recobro/Filtro)
        [InlineData("~/SS/Views/Recobro/Filtro.cshtml", "WebViewPage`1")]
        public async Task Las_vistas_HG_compilan_como_vistas_MVC(string vista, string basePagina)
        {
            var texto = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?vista=" + Uri.EscapeDataString(vista));
            Assert.Equal(basePagina, texto);
        }

        [Theory]
        // the lookup pop-up gets table, code, description, condition and the two target boxes; quotes travel escaped
        [InlineData("PPCiudad", "", "PPCiudad;Codigo;Descripcion;;txtCod;txtDesc")]
        [InlineData("Auditoria_TH", "MODULO='HG'", "Auditoria_TH;Codigo;Descripcion;MODULO='HG';txtCod;txtDesc")]
        public async Task El_token_de_BuscarJs_lleva_la_busqueda_a_la_pagina_Buscar(string tabla, string condicion, string esperado)
        {
            var texto = await sitio.Cliente.GetStringAsync("SondaHG058.aspx?token=1&tabla=" + Uri.EscapeDataString(tabla) + "&condicion=" + Uri.EscapeDataString(condicion));
            Assert.Equal(esperado, texto);
        }

        [Theory]
        // HGBaseController ([Authorize]) sends its screens to the sign-in page before anything else; an unknown controller does not
        [InlineData("HG/ProcesoContinuo/Filtro", true)]
        [InlineData("HG/Procesos/Index", true)]
        [InlineData("HG/Notificacion/ListaNotificaciones", true)]
        [InlineData("HG/DatoDigital/Lista", true)]
        [InlineData("HG/EditorConsultas/Filtro", true)]
        [InlineData("HG/NoExiste/Index", false)]
        [InlineData("CL/CargoMatriz/Crear", true)]
        [InlineData("CL/ProyeccionNomina/Index", true)]
        [InlineData("CL/ProyeccionDefinir/Filtro", true)]
        [InlineData("CL/ProyeccionConsulta/Filtro", true)]
        [InlineData("CL/ProyeccionEliminar/Eliminar", true)]
        [InlineData("CL/CandidatoIntCesantias/Consultar", true)]
        // 028's contracts lookup (JSON, on HGBaseController)
        [InlineData("SS/VinculacionSS/BuscarVinculacionPorCodEmpleado", true)]
        // 028: sick-leave reimbursement claims and their JSON lookups (status types, employees)
        [InlineData("SS/Recobro/Filtro", true)]
        [InlineData("SS/EstadoRecobroTipo/ObtenerComboBoxPorEstadoRecobro", true)]
        [InlineData("SS/Empleado/ObtenerComboBoxPorCodigoNombre", true)]
        // 054: benefit factors (on HGBaseController)
        [InlineData("PE/PrestacionFactor/Filtro", true)]
        // 054: labour certification process (on CertificacionBaseController)
        [InlineData("PE/ProcesoCertificacion/FiltroEmpleado", true)]
        // 025: FM data synchronization (on HGBaseController)
        [InlineData("FM/SincronizarDatos/Ejecutar", true)]
        public async Task Las_pantallas_MVC_de_HG_piden_el_ingreso(string url, bool pideIngreso)
        {
            var respuesta = await sitio.Cliente.GetAsync(url);
            Assert.Equal(pideIngreso, respuesta.StatusCode == HttpStatusCode.Found
                && respuesta.Headers.Location!.ToString().EndsWith("/Ingresar.aspx?ReturnUrl=%2f" + url.Replace("/", "%2f")));
        }

        [Fact]
        public async Task Borrar_un_documento_digital_no_se_alcanza_con_un_GET()
        {
            // DocumentoLista's Eliminar is a form POST with the token: a followed link finds no action, a POST meets the sign-in
            var get = await sitio.Cliente.GetAsync("HG/DatoDigital/Eliminar?codDatoDigital=1");
            Assert.Null(get.Headers.Location);
            var post = await sitio.Cliente.PostAsync("HG/DatoDigital/Eliminar?codDatoDigital=1", new StringContent(""));
            Assert.Contains("Ingresar.aspx", post.Headers.Location?.ToString());
        }

        [Fact]
        public async Task Borrar_un_favorito_no_se_alcanza_con_un_GET_ni_sin_el_token()
        {
            // FavoritosAPI (HGServiciosController: the session's user, no sign-in filter) answers JSON; a followed link finds no
            // action and a POST without the token stops at its check, where Global's Application_Error answers an empty page
            var url = "Servicios/FavoritosAPI/Eliminar?CODMENUWEB=1";
            Assert.Equal("", await (await sitio.Cliente.GetAsync(url)).Content.ReadAsStringAsync());
            Assert.Equal("", await (await sitio.Cliente.PostAsync(url, new StringContent(""))).Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task RecursosController_es_servido_por_la_ruta_del_modulo()
        {
            // HG/Recursos/Obtener reads the labels service (localhost:54197, absent here): MVC serves the route.
            var respuesta = await sitio.Cliente.GetAsync("HG/Recursos/Obtener?Codmodulo=HG&Cultura=es&CodigoEtiqueta=X&texto=Y");
            Assert.True(respuesta.Headers.Contains("X-AspNetMvc-Version"));
        }
    }
}
