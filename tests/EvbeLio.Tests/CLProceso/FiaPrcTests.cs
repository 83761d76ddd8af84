using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using Xunit;

namespace EvbeLio.Tests.CLProceso
{
    // FiaPrc is the FIA job of EvbeLio.EP (integrated contributions form). Its constructor opens the FiaBD
    // commands on the Motor, so the rules are reached on an instance made without it.
    public class FiaPrcTests
    {
        private static FiaPrc SinMotor()
        {
            var prc = (FiaPrc)RuntimeHelpers.GetUninitializedObject(typeof(FiaPrc));
            prc.clResumen = new Hashtable();
            return prc;
        }

        private static void Campo(FiaPrc prc, string nombre, object valor) =>
            typeof(FiaPrc).GetField(nombre, BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(prc, valor);

        [Fact]
        public void Dispose_sin_Generar_no_falla()
        {
            // The EP job disposes the instance also when Generar stopped before loading the tables.
            new FiaPrc(SinServidor.NuevoMotor()).Dispose();
        }

        [Theory]
        [InlineData("202403", "202404")]
        [InlineData("202412", "202501")]  // December rolls to January of the next year
        [InlineData("099909", "099910")]  // the year stays four digits
        public void SiguientePeriodo_pasa_al_mes_siguiente(string periodo, string esperado)
        {
            Assert.Equal(esperado, SinMotor().SiguientePeriodo(periodo));
        }

        [Theory]
        [InlineData("Eps", 0, 2)]  // every call counts, whatever V1 is
        [InlineData("Arp", 0, 1)]  // Arp counts only calls with a positive V1
        [InlineData("arp", 0, 1)]  // ... compared ignoring case
        public void AgregarResumen_suma_por_tipo_y_tercero(string tipo, decimal segundoV1, int contador)
        {
            var prc = SinMotor();
            prc.AgregarResumen(tipo, "T1", 100m, 1m, 0m, 0m, 0m);
            prc.AgregarResumen(tipo, "T1", segundoV1, 2m, 0m, 0m, 0m);
            prc.AgregarResumen(tipo, "T2", 5m, 0m, 0m, 0m, 0m);

            var resumen = (FiaResumen)prc.clResumen[tipo + ":T1"]!;
            Assert.Equal(contador, resumen.Contador);
            Assert.Equal(100m + segundoV1, resumen.V1);
            Assert.Equal(103m + segundoV1, resumen.Total);
            Assert.Equal(2, prc.clResumen.Count);
        }

        [Theory]
        [InlineData(2, 1, "S")]
        [InlineData(1, 12, "X")]  // "M1,12" is not "M11,2"
        [InlineData(11, 2, "Y")]
        [InlineData(3, 1, "N")]   // no row: mode N
        public void AfiliacionModo_busca_por_tipo_de_fondo_y_cotizante(int tipoFondo, decimal tipoCotizante, string esperado)
        {
            var tabla = new FiaDs().FiaAfiliacionModo_TCL;
            foreach (var (codigo, valor) in new[] { ("M2,1", "S"), ("M1,12", "X"), ("M11,2", "Y") })
            {
                var fila = tabla.NewFiaAfiliacionModo_TCLRow();
                fila.Codigo = codigo;
                fila.Valor = valor;
                tabla.AddFiaAfiliacionModo_TCLRow(fila);
            }
            var prc = SinMotor();
            Campo(prc, "dtAfiliacionModo", tabla);
            Campo(prc, "dTipoCotizante", tipoCotizante);

            var modo = typeof(FiaPrc).GetMethod("AfiliacionModo", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(prc, new object[] { tipoFondo });
            Assert.Equal(esperado, modo);
        }
    }
}
