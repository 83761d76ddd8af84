/*
 * Runs each prestaciones job against a Motor that cannot reach a database, and checks where and
 * how the job fails. Ejecutar resolves a job name in one of two ways: as a screen call listed in
 * Procesos, or as a class name in EvbeLio.PE.Proceso built with the Motor and run through
 * IProcesoContinuo.Ejecutar. Three theories then sort the jobs by the failure they expect: a
 * SqlException somewhere in the inner chain, an ApplicationException with a set message prefix, or
 * an InvalidOperationException naming the 'NUMBER' store type. A final fact checks the data
 * annotations on the manual factor model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.Proceso;
using Xunit;

namespace EvbeLio.Tests.PE
{
    // 037 jobs joined when the PrestacionPrc cycle closed: the screens' process calls and the automatic processes that
    // EvbeLio.EP loads by class name (IProcesoContinuo). No SQL Server listens on 127.0.0.1, so each runs to its first
    // database call.
    public class CicloPrestacionesTests
    {
        /// <summary>
        /// Keys are "Class.Method". Each delegate builds that process with the Motor it is given
        /// and calls one method with fixed sample arguments such as 5m. The using block still
        /// disposes the process when the call throws, which is the expected outcome here.
        /// </summary>
        private static readonly Dictionary<string, Action<Motor>> Procesos = new Dictionary<string, Action<Motor>>
        {
            ["ProcesoPrestacionPrc.Seleccionar"] = m => { using (var p = new ProcesoPrestacionPrc(m)) p.Seleccionar(5m); },
            ["PrestacionEconomicaPrc.Seleccionar"] = m => { using (var p = new PrestacionEconomicaPrc(m)) p.Seleccionar(5m); },
            ["SolicitudPrestacionCesantiasPrc.ObtenerInformacionFinanciera"] = m => { using (var p = new SolicitudPrestacionCesantiasPrc(m)) p.ObtenerInformacionFinanciera(5m); },
            ["GestionarFalloPrc.CargarFallo"] = m => { using (var p = new GestionarFalloPrc(m)) p.CargarFallo(5m); },
            ["PrestacionFalloPrc.ExisteFalloNumeroProcesoEnCurso"] = m => { using (var p = new PrestacionFalloPrc(m)) p.ExisteFalloNumeroProcesoEnCurso("P-1", 5m, 1m); },
            ["PrestacionTutelaPrc.BuscarTutelaXCodPrestacionSoliciud"] = m => { using (var p = new PrestacionTutelaPrc(m)) p.BuscarTutelaXCodPrestacionSoliciud(5m, "Auxilio"); },
            ["PensionActoPrc.CargarPensionActo"] = m => { using (var p = new PensionActoPrc(m)) p.CargarPensionActo(5m); },
            ["PensionRespuestaPrc.SeleccionarParaEditar"] = m => { using (var p = new PensionRespuestaPrc(m)) p.SeleccionarParaEditar(5m); },
            ["ValidacionPensionDocumentalPrc.CargarFiltro"] = m => { using (var p = new ValidacionPensionDocumentalPrc(m)) p.CargarFiltro(new FendaNo.Modelo.PE.FiltroPensionViewModel()); },
            ["SolicitudPrestacionPensionPrc.CargarSolicitudPension"] = m => { using (var p = new SolicitudPrestacionPensionPrc(m)) p.CargarSolicitudPension(5m); },
            ["AuxiliosPrc.CargarFiltro"] = m => { using (var p = new AuxiliosPrc(m)) p.CargarFiltro(new EvbeLio.PE.Modelo.AuxilioFiltroViewModel()); },
            ["PrestacionPrc.Seleccionar"] = m => { using (var p = new PrestacionPrc(m)) p.Seleccionar(5m); },
            ["PrestacionOTPrc.SeleccionarProcesoPasos"] = m => { using (var p = new PrestacionOTPrc(m)) p.SeleccionarProcesoPasos(); },
            ["PrestacionInfoPrc.RecargarPrestacionInfo"] = m => { using (var p = new PrestacionInfoPrc(m)) p.RecargarPrestacionInfo(5m); },
            ["PasoANominaPensionadoPrc.PasoANominaPension"] = m => { using (var p = new PasoANominaPensionadoPrc(m)) p.PasoANominaPension(5m); },
            ["LiquidacionPrestacionProcesoPrc.CargarFactorManual"] = m => { using (var p = new LiquidacionPrestacionProcesoPrc(m)) p.CargarFactorManual(5m); },
            ["PrestacionPensionPrc.SeleccionarPrestacionPension"] = m => { using (var p = new PrestacionPensionPrc(m)) p.SeleccionarPrestacionPension(5m); },
        };

        /// <summary>
        /// Returns the exception the job threw. Assert.ThrowsAny accepts Exception or any derived
        /// type, and it fails the test if nothing is thrown, so each caller always receives a
        /// non-null exception to inspect.
        /// </summary>
        private static Exception Ejecutar(string trabajo)
        {
            // Names in the dictionary win. For example, "GestionarFalloPrc.CargarFallo" runs its
            // delegate, while "DesistimientoTacitoPrc" is not a key and falls through to the
            // class-name path below.
            if (Procesos.TryGetValue(trabajo, out var proceso))
                return Assert.ThrowsAny<Exception>(() => proceso(SinServidor.NuevoMotor()));
            // An automatic process, built the way ProcesoContinuoPrc builds it: by class name, with the Motor.
            var tipo = typeof(PrestacionPrc).Assembly.GetType("EvbeLio.PE.Proceso." + trabajo, true);
            // A misspelled name has already thrown at GetType, because throwOnError is true.
            // CreateInstance picks a constructor that accepts the Motor, and the cast throws if
            // the class does not implement IProcesoContinuo.
            var job = (IProcesoContinuo)Activator.CreateInstance(tipo, SinServidor.NuevoMotor());
            // Only the throw from Ejecutar is captured. Lookup, construction and casting run
            // before ThrowsAny, so a failure there fails the test directly instead of counting as
            // the job's failure.
            return Assert.ThrowsAny<Exception>(() => job.Ejecutar());
        }

        /// <summary>
        /// xUnit runs this once per InlineData. Dictionary keys and bare class names are mixed, and
        /// Ejecutar tells them apart.
        /// </summary>
        [Theory]
        [InlineData("ProcesoPrestacionPrc.Seleccionar")]
        [InlineData("PrestacionEconomicaPrc.Seleccionar")]
        [InlineData("SolicitudPrestacionCesantiasPrc.ObtenerInformacionFinanciera")]
        [InlineData("GestionarFalloPrc.CargarFallo")]
        [InlineData("PrestacionFalloPrc.ExisteFalloNumeroProcesoEnCurso")]
        [InlineData("PrestacionTutelaPrc.BuscarTutelaXCodPrestacionSoliciud")]
        [InlineData("CerrarPorInactividadPrc")]
        [InlineData("CesantiaCerrarPorInactividadPrc")]
        [InlineData("DesistimientoTacitoPrc")]
        [InlineData("ValidarCierreSolicitudPrc")]
        [InlineData("ValidarCierreSolicitudOTPrc")]
        [InlineData("ValidarCierreSolicitudPensionPrc")]
        [InlineData("ValidarCierreSolicitudSXMPrc")]
        [InlineData("ValidarCierreSolicitudBonoPrc")]
        [InlineData("ValidarCierreSolicitudTrasladoPrc")]
        [InlineData("ValidarDesistimientoTacitoBonoPrc")]
        [InlineData("ValidarDesistimientoTacitoTrasladoPrc")]
        public void El_trabajo_llega_a_la_BD(string trabajo)
        {
            // Every job here is expected to get past model building and the program's own error
            // handling, reaching an actual connection attempt.
            Exception ex = Ejecutar(trabajo);
            // Starts false, so a chain with no SqlException at any depth fails the assertion.
            bool sinServidor = false;
            // The SqlException may be wrapped by the program's layers, so the whole InnerException
            // chain is walked. The |= keeps the flag true once any link matches. For example, an
            // outer exception wrapping a SqlException two levels down still passes.
            for (Exception e = ex; e != null; e = e.InnerException)
                sinServidor |= e is System.Data.SqlClient.SqlException;
            // On failure, ex.ToString() puts the full chain and its stack traces in the test
            // output, showing what was thrown instead.
            Assert.True(sinServidor, ex.ToString());
        }

        // These read the security settings or open the general schema (the act processes, for every entity) first; the program's own error handling reports the
        // missing server in its words.
        [Theory]
        [InlineData("ValidacionPensionDocumentalPrc.CargarFiltro", "Error en leerConfiguracionSeguridad")]
        [InlineData("SolicitudPrestacionPensionPrc.CargarSolicitudPension", "Error en leerConfiguracionSeguridad")]
        [InlineData("AuxiliosPrc.CargarFiltro", "Error en leerConfiguracionSeguridad")]
        [InlineData("PensionActoPrc.CargarPensionActo", "Error conectando al esquema general")]
        [InlineData("PensionRespuestaPrc.SeleccionarParaEditar", "Error conectando al esquema general")]
        [InlineData("ValidarOTActoActivarEdictoPrc", "Error conectando al esquema general")]
        [InlineData("ValidarOTActoAprobadoPorAvisoPrc", "Error conectando al esquema general")]
        [InlineData("ValidarOTActoPorAvisoPrc", "Error conectando al esquema general")]
        [InlineData("ValidarBonoActoActivarEdictoPrc", "Error conectando al esquema general")]
        [InlineData("ValidarBonoActoAprobadoPorAvisoPrc", "Error conectando al esquema general")]
        [InlineData("ValidarBonoActoPorAvisoPrc", "Error conectando al esquema general")]
        [InlineData("ValidarTrasladoActoActivarEdictoPrc", "Error conectando al esquema general")]
        [InlineData("ValidarTrasladoActoPorAvisoPrc", "Error conectando al esquema general")]
        [InlineData("ValidaTrasladoActoAprobadoPorAvisoPrc", "Error conectando al esquema general")]
        public void El_trabajo_informa_la_falta_del_servidor(string trabajo, string mensaje)
        {
            // Assert.IsType demands exactly ApplicationException, so a subclass would fail. It
            // returns the exception typed, so its Message can be read.
            var ex = Assert.IsType<ApplicationException>(Ejecutar(trabajo));
            // A prefix match, so any detail the program appends after its own words does not
            // affect the result.
            Assert.StartsWith(mensaje, ex.Message);
        }

        // These build the PEPrestacionContexto model first. Under the SQL Server settings the build stops there, before any
        // database call: PrestacionOTBase maps its columns with Oracle store types (NUMBER), which SQL Server lacks.
        [Theory]
        [InlineData("PrestacionPrc.Seleccionar")]
        [InlineData("PrestacionOTPrc.SeleccionarProcesoPasos")]
        [InlineData("PrestacionInfoPrc.RecargarPrestacionInfo")]
        [InlineData("PasoANominaPensionadoPrc.PasoANominaPension")]
        [InlineData("LiquidacionPrestacionProcesoPrc.CargarFactorManual")]
        [InlineData("PrestacionPensionPrc.SeleccionarPrestacionPension")]
        [InlineData("CuotaParteSilencioAdministrativoPrc")]
        [InlineData("ValidarDesistimientoTacitoAuxilioPrc")]
        [InlineData("ValidarDesistimientoTacitoOTPrc")]
        [InlineData("ValidarDesistimientoTacitoPensionPrc")]
        [InlineData("ValidarAuxilioActoActivarEdictoPrc")]
        [InlineData("ValidarAuxilioActoAprobadoPorAvisoPrc")]
        [InlineData("ValidarAuxilioActoPorAvisoPrc")]
        [InlineData("ValidarPensionActoActivarEdictoPrc")]
        [InlineData("ValidarPensionActoAprobadoPorAvisoPrc")]
        [InlineData("ValidarPensionActoPorAvisoPrc")]
        public void El_trabajo_llega_al_modelo_de_datos_PE(string trabajo)
        {
            // Exactly InvalidOperationException is required. Any later SqlException would mean the
            // model build had passed.
            var ex = Assert.IsType<InvalidOperationException>(Ejecutar(trabajo));
            // The quotes make this match the store type as the message quotes it, rather than any
            // occurrence of the word.
            Assert.Contains("'NUMBER'", ex.Message);
        }

        // The context validates the manual factor before saving it (InsertarFactorManual): a value and a percentage
        // with decimals are valid.
        [Fact]
        public void El_factor_manual_con_decimales_es_valido()
        {
            // VALOR carries two decimals and PORCENTAJE one. These are the cases that must stay
            // valid under the model's attributes.
            var factor = new EvbeLio.PE.Modelo.PrestacionFactorManual_MPE { CODPRESTACION = 5m, CODFACTOR = "F1", VALOR = 1250.75m, PORCENTAJE = 12.5m };
            // Receives each failed rule, so the assertion message can name it.
            var errores = new List<ValidationResult>();
            // validateAllProperties set to true checks every validation attribute, such as ranges
            // and lengths, not only Required. With false, a decimal rule could go untested and
            // this fact would pass regardless.
            Assert.True(Validator.TryValidateObject(factor, new ValidationContext(factor), errores, true),
                string.Join(", ", errores.Select(e => e.ErrorMessage)));
        }
    }
}
