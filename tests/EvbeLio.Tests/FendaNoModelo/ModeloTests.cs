/*
 * Tests three model pieces on their own, with no database or settings. The first is a link
 * reference that stores two values and prints them joined. The second is a mapper that turns
 * external severance payments into new payment objects. The third is the phase list, looked up by
 * id and by name.
 */
using FendaNo.Modelo.HG.TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;
using Xunit;

namespace EvbeLio.Tests.FendaNoModelo
{
    public class ModeloTests
    {
        [Fact]
        public void ReferenciaVinculacionDet_ida_y_vuelta_y_pide_dos_valores()
        {
            var referencia = new ReferenciaVinculacionDet_TO();
            // Only the first two values are kept, and the third, "sobra", is dropped without an
            // error.
            referencia.AsignarReferencias(new[] { "120", "3", "sobra" });
            Assert.Equal(new[] { "120", "3" }, referencia.ObtenerReferencia());
            // The text form joins the two stored values with a comma and a space.
            Assert.Equal("120, 3", referencia.ObtenerReferenciaPrincipalTexto());
            // A single value on its own is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => new ReferenciaVinculacionDet_TO().AsignarReferencias(new[] { "120" }));
        }

        [Fact]
        public void PagoCesantiaMap_copia_cada_pago_externo_en_un_objeto_nuevo()
        {
            var externos = new List<PagoCesantiaExt_MCL>
            {
                new PagoCesantiaExt_MCL { CODPAGOCESANTIA = 1, PERIODO = 2023, VALOR = 100m, NUMCUENTA = "007" },
                new PagoCesantiaExt_MCL { CODPAGOCESANTIA = 2, PERIODO = 2024, VALOR = 200m, RESPUESTAPAGO = "OK" },
            };
            var pagos = MapearPE_TO.PagoCesantiaMap(externos);
            Assert.Equal(2, pagos.Count);
            // Distinct references show that each external item gets its own object.
            Assert.NotSame(pagos[0], pagos[1]);
            // CODPAGOCESANTIA and PERIODO compare as decimals, so the expected 1 and 2023 are
            // written 1m and 2023m.
            Assert.Equal((1m, 2023m, 100m, "007"), (pagos[0].CODPAGOCESANTIA, pagos[0].PERIODO, pagos[0].VALOR, pagos[0].NUMCUENTA));
            Assert.Equal("OK", pagos[1].RESPUESTAPAGO);
        }

        // The documents tab names each criterion's phase by id: the Galbedex liquidation phase (3) is found, by id and by name.
        [Fact]
        public void FasesEnum_encuentra_la_fase_de_validacion_de_liquidacion_Galbedex()
        {
            Assert.Same(FendaNo.Modelo.PE.FasesEnum.ValidacionLiquidacionGalbedex, FendaNo.Modelo.PE.FasesEnum.FilterById(3));
            Assert.Same(FendaNo.Modelo.PE.FasesEnum.ValidacionLiquidacionGalbedex, FendaNo.Modelo.PE.FasesEnum.FilterByName("Validacion Liquidación Galbedex"));
        }
    }
}
