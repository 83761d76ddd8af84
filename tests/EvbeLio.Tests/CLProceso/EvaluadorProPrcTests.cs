using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using Xunit;

namespace EvbeLio.Tests.CLProceso
{
    // EvaluadorProPrc is the payroll formula evaluator behind the LQ (LiquidadorPrc) and CL jobs of EvbeLio.EP. Which process
    // runs the retroactive and reliquidation paths is decided by the process code; the constructor opens LiquidacionBD on the
    // Motor, so the rule is reached on an instance made without it.
    public class EvaluadorProPrcTests
    {
        private static bool Regla(string nombre, enumProcesoL proceso)
        {
            var prc = RuntimeHelpers.GetUninitializedObject(typeof(EvaluadorProPrc));
            return (bool)typeof(EvaluadorProPrc).GetMethod(nombre, BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(prc, new object[] { proceso })!;
        }

        [Theory]
        [InlineData(enumProcesoL.RetroactivoNominaCesantias, true, false)]
        [InlineData(enumProcesoL.FondoCorte, true, false)]
        [InlineData(enumProcesoL.ReliquidacionNominaNormal, true, true)]
        [InlineData(enumProcesoL.ReliquidacionNominaLiquidacionDefinitiva, true, true)]
        [InlineData(enumProcesoL.Nomina, false, false)]
        [InlineData(enumProcesoL.RetroActivo, false, false)]  // the older retroactive code takes the normal path
        public void El_codigo_de_proceso_elige_el_camino_retroactivo_y_de_reliquidacion(enumProcesoL proceso, bool retroactivo, bool reliquidacion)
        {
            Assert.Equal(retroactivo, Regla("EsProcesoRetroactivos", proceso));
            Assert.Equal(reliquidacion, Regla("EsProcesoReliquidaciones", proceso));
        }

        // The evaluator reads through LiquidacionBD, whose constructor reads a setting from the database; it is made here with only
        // its Motor and connection. No SQL Server listens on 127.0.0.1, so a query stops at the connection, and what it was about
        // to send is read from the command left in the field.
        private static LiquidacionBD LiquidacionSinAbrir()
        {
            var bd = (LiquidacionBD)RuntimeHelpers.GetUninitializedObject(typeof(LiquidacionBD));
            GC.SuppressFinalize(bd);
            bd.Motor = SinServidor.NuevoMotor();
            typeof(LiquidacionBD).GetField("cnBD", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(bd, bd.Motor.CrearConnection());
            return bd;
        }

        private static IDbCommand Comando(LiquidacionBD bd, string campo) =>
            (IDbCommand)typeof(LiquidacionBD).GetField(campo, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(bd)!;

        [Fact]
        public void El_historico_de_vacaciones_de_un_proceso_que_no_es_I_es_falso_sin_consultar()
        {
            Assert.False(LiquidacionSinAbrir().EsHistoricoVacacionesInicialInterrOAplaz("VACINT", "D", new DateTime(2024, 1, 1), new DateTime(2024, 1, 31)));
        }

        [Fact]
        public void El_promedio_anual_de_un_concepto_arma_su_consulta_y_llega_al_servidor()
        {
            var bd = LiquidacionSinAbrir();
            var error = Record.Exception(() => bd.PromedioAnualConcepto("SLRIO", 2024));
            Assert.NotNull(error);
            Assert.DoesNotContain("DatePart", error!.Message);

            var dc = Comando(bd, "dcPromedioAnualConcepto");
            Assert.Contains("CodConcepto=@CodConcepto", dc.CommandText);
            Assert.Equal("SLRIO", ((IDataParameter)dc.Parameters["@CodConcepto"]!).Value);
            Assert.Equal(new DateTime(2024, 1, 1), ((IDataParameter)dc.Parameters["@FechaIni"]!).Value);
        }

        [Fact]
        public void El_detalle_de_vinculacion_filtrado_por_fechas_de_liquidacion_declara_FechaFin_una_vez()
        {
            var bd = LiquidacionSinAbrir();
            bd.EsFiltroFechaLiq = true;
            Assert.ThrowsAny<Exception>(() => bd.CargarVinculacionDet(new DateTime(2024, 1, 1), new DateTime(2024, 1, 31), enumProcesoL.Nomina));

            var nombres = Comando(bd, "dcCargarVinculacionDet").Parameters.Cast<IDataParameter>().Select(p => p.ParameterName).ToList();
            Assert.Single(nombres, "@FechaFin");
            Assert.Single(nombres, "@FechaIni");
        }

        // The formulas are evaluated by DoEvaluate on an instance made without its constructor: no log entries, 2 decimals and
        // the default rounding method 5, as LiquidadorPrc configures them.
        private static EvaluadorProPrc EvaluadorSinBD()
        {
            var prc = (EvaluadorProPrc)RuntimeHelpers.GetUninitializedObject(typeof(EvaluadorProPrc));
            GC.SuppressFinalize(prc);
            prc.ConceptosLog = new List<ConceptoLog>();
            Campo("Configuracion").SetValue(prc, new LiquidacionConfigE { dDecRedondeo = 2, dDecRedondeoVac = 2, dValorMaximo = 1000000000 });
            Campo("dMetodoRedondeo").SetValue(prc, 5m);
            return prc;
        }

        private static FieldInfo Campo(string nombre) =>
            typeof(EvaluadorProPrc).GetField(nombre, BindingFlags.Instance | BindingFlags.NonPublic)!;

        private static decimal Evaluar(EvaluadorProPrc prc, string formula)
        {
            try
            {
                return (decimal)typeof(EvaluadorProPrc).GetMethod("DoEvaluate", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(prc, new object[] { formula, DBNull.Value })!;
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException!;
            }
        }

        [Fact]
        public void La_diferencia_de_fechas_en_dias_de_una_formula_da_los_dias()
        {
            Assert.Equal(30m, Evaluar(EvaluadorSinBD(), "^d 2024 1 1 @fecha 2024 1 31 @fecha @difffecha "));
        }

        [Fact]
        public void Una_columna_de_pensionado_sin_pensionado_suma_cero()
        {
            Assert.Equal(1m, Evaluar(EvaluadorSinBD(), "^VALORMESADA @pensionado 1 + "));
        }

        [Fact]
        public void Un_redondeo_propio_de_una_formula_que_falla_no_queda_para_la_siguiente()
        {
            var prc = EvaluadorSinBD();
            Assert.Throws<ApplicationException>(() => Evaluar(prc, "1 0 @sfmetodoredondeo 1 0 / + "));
            Assert.Equal(2.56m, Evaluar(prc, "2.555 "));
        }

        // A function built by FuncionUC: a "1" parameter gives "@CDEMP@" and a "0" parameter the bare condition after it.
        [Fact]
        public void La_consulta_de_una_funcion_guarda_el_texto_que_sigue_al_ultimo_parametro()
        {
            var prc = EvaluadorSinBD();
            prc.dCodEmpleado = 7;
            Campo("_tablaLiquidacion").SetValue(prc, "LIQUIDACION_TCL");
            Campo("Funciones").SetValue(prc, new Hashtable { { "F1", new Funcion("F1", "0", "Select Sum(Valor) From NovOcasional_TCL Where CodEmpleado=@CDEMP@ And Estado='R'", "N") } });
            typeof(EvaluadorProPrc).GetMethod("PreParsingFuncion", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(prc, new object[] { "F1" });

            var funciones = (Hashtable)Campo("Funciones").GetValue(prc)!;
            Assert.Equal("Select Sum(Valor) From NovOcasional_TCL Where CodEmpleado=7 And Estado='R'", ((Funcion)funciones["F1"]!).ComandoSql);
        }
    }
}
