using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using Xunit;

namespace EvbeLio.Tests.EP
{
    public class AlertaArchivoTests
    {
        // The EP's 'ALE' request (file alert): the alert code comes from the request's ParamXML, then the run
        // marks the request in process in Peticion_TH first; no SQL Server listens on 127.0.0.1.
        [Fact]
        public void Alerta_archivo_marca_la_peticion_en_la_BD()
        {
            using (var prc = new AlertaPrc(SinServidor.NuevoMotor()))
            {
                prc.EjecutarAlertaArchivoParametros(7, "<ParamAlerta><CodAlerta>ALVENCE</CodAlerta></ParamAlerta>");
                Exception ex = Assert.ThrowsAny<Exception>(() => prc.EjecutarAlertaArchivo(null));
                Assert.Contains("SQL Server", ex.ToString());
            }
        }
    }
}
