using EVROLIN.HG.Comun;
using Xunit;

namespace EvbeLio.Tests.HG
{
    public class FechaTests
    {
        [Theory]
        [InlineData("2024-02-01", "2024-02-29", 30)]   // a month that ends the range counts as 30, even February
        [InlineData("2024-01-15", "2024-03-31", 76)]
        [InlineData("2024-03-31", "2024-01-15", -76)]  // reversed arguments give the negative count
        [InlineData("2024-01-31", "2024-01-31", 0)]    // a single day on the 31st counts as 0
        public void DiferenciaDias_cuenta_meses_de_30_dias(string inicio, string fin, int esperado)
        {
            Assert.Equal(esperado, Fecha.DiferenciaDias(DateTime.Parse(inicio), DateTime.Parse(fin)));
        }

        [Theory]
        [InlineData("2000-05-15", "2020-03-10", "19/9/24")]   // end month and day before the birth month and day
        [InlineData("2000-03-15", "2020-03-20", "20/0/5")]    // same month, later day: the days count
        [InlineData("1969-03-20", "2025-03-10", "55/11/18")]  // same month, earlier day: the year is not yet complete
        public void Age_da_anos_meses_y_dias_cumplidos(string nacimiento, string fecha, string esperado)
        {
            Assert.Equal(esperado, Fecha.Age(DateTime.Parse(nacimiento), DateTime.Parse(fecha)));
        }
    }
}
