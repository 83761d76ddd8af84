using System.Net.Sockets;
using EvbeLio.PP.Proceso;
using Xunit;
using static EvbeLio.Tests.SinServidor;

namespace EvbeLio.Tests.PPProceso
{
    /// <summary>
    /// The Colsanitas prepaid-health import of 017 (an IArchivoImportacion fed line by line): it reads its
    /// last-line and VAT settings first, so with no SQL Server on 127.0.0.1 a line stops there.
    /// </summary>
    public class ImportarColsanitasTests
    {
        [Fact]
        public void Linea_importada_lee_primero_su_configuracion_en_la_BD()
        {
            using (var prc = new ImportarColsanitasPrepagadaPrc(NuevoMotor()))
            {
                Exception ex = Assert.ThrowsAny<Exception>(() => prc.Procesar("<ParamProcesar/>", false));
                for (Exception e = ex; e != null; e = e.InnerException)
                    if ((e is SocketException s && s.SocketErrorCode == SocketError.ConnectionRefused) || e is System.Data.SqlClient.SqlException || e.Message.Contains("connection to SQL Server"))
                        return;
                Assert.Fail(ex.ToString());
            }
        }
    }
}
