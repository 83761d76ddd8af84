/*
 * Checks two PP model conversions: MapearPP.PagoCesantiaMap copying a payment record's fields into
 * its list item, null DTF included, and NuevoAcrecimientoViewModel.ConvertirAModelo filling an
 * unset start date and percentages with defaults and marking the result unconfirmed.
 */
using EvbeLio.PP.Modelo;
using Xunit;

namespace EvbeLio.Tests.PP
{
    public class ModeloPPTests
    {
        [Fact]
        public void PagoCesantiaMap_copia_por_nombre()
        {
            var fuente = new List<PagoCesantiaExt_MCL>
            {
                new PagoCesantiaExt_MCL { CODPAGOCESANTIA = 7, PERIODO = 2024, VALOR = 1500.5m, DTF = null, NUMCUENTA = "123", CONSECUTIVO = 9 }
            };

            var lista = MapearPP.PagoCesantiaMap(fuente);

            var pago = Assert.Single(lista);
            Assert.Equal(7, pago.CODPAGOCESANTIA);
            Assert.Equal(2024, pago.PERIODO);
            Assert.Equal(1500.5m, pago.VALOR);
            Assert.Null(pago.DTF);
            Assert.Equal("123", pago.NUMCUENTA);
        }

        [Fact]
        public void ConvertirAModelo_sin_fecha_ni_porcentajes_queda_sin_confirmar_con_valores_por_defecto()
        {
            // Only NumVinculacion, CodEmpleado and UsuarioAsignado are set, so the assertions show
            // what the conversion puts in place of missing values.
            var acrecimiento = new NuevoAcrecimientoViewModel { NumVinculacion = 3, CodEmpleado = 5, UsuarioAsignado = "U" }.ConvertirAModelo();

            Assert.Equal(DateTime.MinValue, acrecimiento.FECHAINI);
            Assert.Equal(0, acrecimiento.PORCENTAJEANTERIOR);
            Assert.Equal(0, acrecimiento.PORCENTAJEAPLICADO);
            Assert.Equal("N", acrecimiento.CONFIRMADO);
            Assert.Null(acrecimiento.USUARIOCONFIRMADO);
            Assert.Equal(3, acrecimiento.NUMVINCULACION);
        }
    }
}
