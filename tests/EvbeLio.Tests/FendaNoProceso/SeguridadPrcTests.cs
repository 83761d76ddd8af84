/*
 * Tests SeguridadPrc.Encriptar against its inverse Desencriptar: the output length, the uppercase
 * hex alphabet, the round trip, and that trailing spaces are absorbed by the padding.
 */
using FendaNo.Proceso.AH;
using Xunit;

namespace EvbeLio.Tests.FendaNoProceso
{
    /// <summary>
    /// El inicio de sesión compara SeguridadPrc.Encriptar(clave) con la CLAVE guardada del usuario.
    /// </summary>
    public class SeguridadPrcTests
    {
        [Theory]
        [InlineData("abc")]
        [InlineData("Clave.Larga.2024")]
        public void Encriptar_da_dos_hexadecimales_por_caracter_relleno_a_diez_y_se_desencripta(string clave)
        {
            var cifrada = SeguridadPrc.Encriptar(clave);
            // Worked numbers: "abc" has 3 characters and is padded to 10, giving 20 hex digits;
            // "Clave.Larga.2024" has 16, giving 32.
            Assert.Equal(2 * Math.Max(10, clave.Length), cifrada.Length);
            Assert.Matches("^[0-9A-F]+$", cifrada);
            // The padding comes back as trailing spaces, so they are trimmed before comparing.
            Assert.Equal(clave, SeguridadPrc.Desencriptar(cifrada).TrimEnd(' '));
        }

        [Fact]
        public void Encriptar_no_distingue_los_espacios_finales_del_relleno_pero_si_otra_clave()
        {
            Assert.Equal(SeguridadPrc.Encriptar("abc"), SeguridadPrc.Encriptar("abc   "));
            Assert.NotEqual(SeguridadPrc.Encriptar("abc"), SeguridadPrc.Encriptar("abd"));
        }
    }
}
