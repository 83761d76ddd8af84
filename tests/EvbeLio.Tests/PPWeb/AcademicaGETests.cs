using System.Net.Sockets;
using EvbeLio.GE.BD;
using EVROLIN.HG.BD;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.PPWeb
{
    /// <summary>
    /// The studies filter of the employee file (055 AcademicaFltUC, IdControl=GE/AcademicaFltUC) over EvbeLio.GE.BD's
    /// AcademicaBD: the condition fragment it hands to FiltroEstandarUC, and the deletion of a study, which stops at the
    /// first database call (no SQL Server listens on 127.0.0.1).
    /// </summary>
    public class AcademicaGETests
    {
        [Theory]
        // an empty value does not filter; the programme matches any part of its name, in capitals
        [InlineData("", "", "", "", "", "", "", "")]
        [InlineData("10412", "", "", "", "", "", " AND CODEMPLEADO= @CODEMPLEADO", "10412")]
        [InlineData("", "F", "", "", "3", "", " AND CODTIPOESTUDIO= @CODTIPOESTUDIO AND CODNIVELEDUCACION= @CODNIVELEDUCACION", "F")]
        [InlineData("", "", "", "", "", "derecho", " AND UPPER(PROGRAMA) LIKE @PROGRAMA", "%DERECHO%")]
        public void El_filtro_de_estudios_lleva_solo_los_valores_dados(string empleado, string tipo, string modalidad, string area, string nivel, string programa, string condicion, string primerValor)
        {
            using (var bd = new AcademicaBD(NuevoMotor()))
            {
                var cmd = bd.CargarFiltro(empleado, tipo, modalidad, area, nivel, programa);
                Assert.Equal(condicion, cmd.CommandText);
                if (primerValor != "")
                    Assert.Equal(primerValor, ((System.Data.IDataParameter)cmd.Parameters[0]).Value.ToString());
            }
        }

        [Fact]
        public void Borrar_un_estudio_llega_a_la_BD()
        {
            using (var bd = new AcademicaBD(NuevoMotor()))
            {
                Exception ex = Assert.ThrowsAny<Exception>(() => bd.Borrar(10412m, 1m));
                bool rechazada = false;
                for (Exception e = ex; e != null; e = e.InnerException)
                    if (e is SocketException || e is System.Data.SqlClient.SqlException || e.Message.Contains("connection to SQL Server")) rechazada = true;
                Assert.True(rechazada, ex.ToString());
            }
        }
    }
}
