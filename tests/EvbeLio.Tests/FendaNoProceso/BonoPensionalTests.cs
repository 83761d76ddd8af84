using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.PE;
using Xunit;

namespace EvbeLio.Tests.FendaNoProceso
{
    public class BonoPensionalTests
    {
        private static DateTime F(string fecha) => DateTime.Parse(fecha, System.Globalization.CultureInfo.InvariantCulture);

        // Tiempos de servicio del bono: los periodos que se cruzan con uno anterior empiezan el día siguiente a su fin; el que
        // queda dentro de otro no suma; un periodo abierto termina en la fecha fin de la prestación.
        [Theory]
        [InlineData("2020-02-01", "2020-05-31", "2020-04-01", "2020-05-31")]
        [InlineData("2020-02-01", "2020-03-15", null, null)]
        [InlineData("2020-05-01", null, "2020-05-01", "2020-06-30")]
        public void Normaliza_los_periodos_que_se_cruzan(string ini, string fin, string iniEsperado, string finEsperado)
        {
            var prc = new BonoPensionalPrc(new Motor());
            var lista = new List<HistoriaLabConsolidada_MPP>
            {
                new HistoriaLabConsolidada_MPP { CODHISTORIALABCONSOLIDADA = 1, FECHAINI = F("2020-01-01"), FECHAFIN = F("2020-03-31") },
                new HistoriaLabConsolidada_MPP { CODHISTORIALABCONSOLIDADA = 2, FECHAINI = F(ini), FECHAFIN = fin == null ? null : F(fin) }
            };

            var normalizada = prc.CargarHistoriaLabNormalizada(lista, F("2020-06-30"));

            var segundo = normalizada.Where(x => x.CODHISTORIALABCONSOLIDADA == 2).ToList();
            if (iniEsperado == null)
                Assert.Empty(segundo);
            else
            {
                Assert.Equal(F(iniEsperado), Assert.Single(segundo).FECHAINI);
                Assert.Equal(F(finEsperado), segundo[0].FECHAFIN);
            }
        }

        // Un periodo que se cruza con dos ya tomados queda en un solo tramo, después del último.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Un_periodo_que_cruza_dos_anteriores_queda_en_un_solo_tramo(bool historiaConsolidada)
        {
            var prc = new BonoPensionalPrc(new Motor());
            var lista = new List<HistoriaLabConsolidada_MPP>
            {
                new HistoriaLabConsolidada_MPP { CODHISTORIALABCONSOLIDADA = 1, FECHAINI = F("2020-01-01"), FECHAFIN = F("2020-03-31") },
                new HistoriaLabConsolidada_MPP { CODHISTORIALABCONSOLIDADA = 2, FECHAINI = F("2020-02-01"), FECHAFIN = F("2020-04-30") },
                new HistoriaLabConsolidada_MPP { CODHISTORIALABCONSOLIDADA = 3, FECHAINI = F("2020-03-01"), FECHAFIN = F("2020-06-30") }
            };

            var normalizada = historiaConsolidada ? new FendaNo.Proceso.PE.TO.HistoriaLabConsolidadaPrc(new Motor()).CargarHistoriaLabNormalizada(lista, F("2020-06-30")) : prc.CargarHistoriaLabNormalizada(lista, F("2020-06-30"));
            var tercero = Assert.Single(normalizada, x => x.CODHISTORIALABCONSOLIDADA == 3);
            Assert.Equal((F("2020-05-01"), F("2020-06-30")), (tercero.FECHAINI, tercero.FECHAFIN!.Value));
        }

        // Cronograma de bonos: asignar toma sólo los items "prestacion-estado-empleado" SinConfigurar o ConCronograma y
        // remover sólo ConCronograma; los demás se saltan antes de ir a la base.
        [Theory]
        [InlineData(true, "10-Confirmado-20")]
        [InlineData(false, "10-SinConfigurar-20")]
        public async Task Cronograma_omite_los_items_de_otro_estado_sin_ir_a_la_base(bool asignar, string item)
        {
            var prc = new CronogramaBonoPrc(new Motor());
            if (asignar)
                await prc.AsignarCronogramaEmpleado("CR-1", new[] { item });
            else
                await prc.RemoverCronogramaEmpleado(new[] { item });
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task Cronograma_item_mal_formado_falla(bool asignar)
        {
            var prc = new CronogramaBonoPrc(new Motor());
            var ex = await Assert.ThrowsAsync<ApplicationException>(() => asignar
                ? prc.AsignarCronogramaEmpleado("CR-1", new[] { "10-20" })
                : prc.RemoverCronogramaEmpleado(new[] { "10-ConCronograma-20-30" }));
            Assert.Contains("no contiene la información necesaria", ex.Message);
        }

        // Los filtros de las pantallas de bonos (bandeja, reparto, cronograma) se traducen y llegan a la base, donde no hay
        // servidor: la consulta falla al conectar, no al traducirse.
        [Theory]
        [InlineData("Filtro")]
        [InlineData("Reparto")]
        [InlineData("Cronograma")]
        public async Task Los_filtros_de_bonos_llegan_a_la_base(string filtro)
        {
            var certificado = new Certificado("usuario", "clave", "127.0.0.1", EnumProveedorBD.SQLServer, EnumTipoBD.SqlServer, "1", "maquina", "127.0.0.1", "127.0.0.1");
            var motor = new Motor(certificado) { Settings = new Settings_M { ProveedorBD = 1 }, Usuario = "usuario" };
            motor.PEContexto = new PEContexto(motor, "Data Source=127.0.0.1,1;Connect Timeout=1;User Id=u;Password=p");

            Func<Task> consulta = filtro switch
            {
                "Filtro" => () => new BonoPensionalPrc(motor).CargarFiltroAsync(new BonoPensionalFiltroViewModel { CodEntidad = 1 }),
                "Reparto" => () => new BonoPensionalPrc(motor).CargarFiltroRepartoBonoAsync(new BonoRepartoFiltroViewModel { CodEmpleado = 2 }),
                _ => () => new CronogramaBonoPrc(motor).CargarFiltro(new CronogramaFiltroBono_M { CodCronogramaFiltro = "CR-1" })
            };

            var ex = await Assert.ThrowsAnyAsync<Exception>(consulta);
            Assert.IsAssignableFrom<System.Data.Common.DbException>(ex);
        }
    }
}
