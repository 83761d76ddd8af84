using FendaNo.BD;
using FendaNo.Proceso.FM;
using Xunit;

namespace EvbeLio.Tests.FendaNoBD
{
    public class CronogramaTrasladoTests
    {
        // Asignar only takes items "prestacion-estado-empleado" in state Contratado or Contratado_unidad;
        // Remover only Contratado_unidad. Other items are skipped before any database call.
        [Theory]
        [InlineData(true, "10-Reportado-20")]
        [InlineData(false, "10-Contratado-20")]
        public async Task Omite_los_items_de_otro_estado_sin_ir_a_la_base(bool asignar, string item)
        {
            var prc = new CronogramaTrasladoPrc(new Motor());
            if (asignar)
                await prc.AsignarCronogramaEmpleado("CR-1", new[] { item });
            else
                await prc.RemoverCronogramaEmpleado(new[] { item });
        }

        // La lista de OT lleva los filtros pedidos; sin estados validos no inserta nada.
        [Fact]
        public async Task CargarFiltroOT_aplica_el_filtro()
        {
            var servidor = new ServidorVacio();
            var motor = new Motor { FMContexto = ServidorVacio.NuevoFMContexto(servidor) };
            await new FendaNo.BD.FM.CronogramaBD(motor).CargarFiltroOTAsync(new FendaNo.Modelo.FM.AplicarCronogramaOTFiltro { CodEmpleado = 7 }, new List<decimal>());
            Assert.Contains("WHERE", Assert.Single(servidor.Consultas));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task Item_mal_formado_falla(bool asignar)
        {
            var prc = new CronogramaTrasladoPrc(new Motor());
            var ex = await Assert.ThrowsAsync<ApplicationException>(() => asignar
                ? prc.AsignarCronogramaEmpleado("CR-1", new[] { "10-20" })
                : prc.RemoverCronogramaEmpleado(new[] { "10-Contratado_unidad-20-30" }));
            Assert.Contains("no contiene la información necesaria", ex.Message);
        }
    }
}
