using EVROLIN.HG.BD;

namespace EvbeLio.Tests
{
    /// <summary>
    /// The Motor the jobs' tests run with: SQL Server at 127.0.0.1, where none listens, so every job stops at its first
    /// database call.
    /// </summary>
    internal static class SinServidor
    {
        internal static Motor NuevoMotor() =>
            new Motor(new Certificado("humano", "", "Data Source=127.0.0.1,1433;Connect Timeout=3", EnumProveedorBD.SqlClient,
                EnumTipoBD.SqlServer, "humano", "localhost", "N", "127.0.0.1", "127.0.0.1"));
    }
}
