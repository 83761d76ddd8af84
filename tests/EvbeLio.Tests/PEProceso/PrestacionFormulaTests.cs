using EvbeLio.PE.Proceso;
using Xunit;

namespace EvbeLio.Tests.PEProceso
{
    // The formula screen (PE PrestacionFormula) validates a liquidation formula before saving it: the
    // liquidation process turns it into the postfix form that is stored and later evaluated.
    public class PrestacionFormulaTests
    {
        [Fact]
        public void Una_formula_valida_se_guarda_en_notacion_postfija()
        {
            using (var prc = new PrestacionFormulaPrc(SinServidor.NuevoMotor()))
                Assert.Equal("~SALARIO 2 + 30 * ", prc.ValidarFormula("(SALARIO + 2) * 30"));
        }

        [Theory]
        [InlineData("SALARIO)", "Paréntesis derecho sin correspondiente izquierdo")]
        [InlineData("SALARIO 30", "Se espera operador")]
        [InlineData("SALARIO * )", "Se espera operando")]
        [InlineData("1.2.3", "Operando contiene múltiples puntos decimales")]
        [InlineData("SALARIO * 1,5", "Caracter no valido")]
        public void Una_formula_mal_escrita_se_rechaza_con_su_motivo(string formula, string motivo)
        {
            using (var prc = new PrestacionFormulaPrc(SinServidor.NuevoMotor()))
                Assert.Equal(motivo, Assert.Throws<ApplicationException>(() => prc.ValidarFormula(formula)).Message);
        }
    }
}
