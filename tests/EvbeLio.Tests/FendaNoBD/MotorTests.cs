using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using System.Data;
using System.Data.Common;
using Xunit;

namespace EvbeLio.Tests.FendaNoBD
{
    public class MotorTests
    {
        private static Motor CrearMotor(EnumProveedorBD proveedor)
        {
            var certificado = new Certificado("usuario", "clave", "127.0.0.1", proveedor, EnumTipoBD.SqlServer, "1", "maquina", "127.0.0.1", "127.0.0.1");
            return new Motor(certificado) { Settings = new Settings_M { ProveedorBD = (int)proveedor }, Usuario = "usuario" };
        }

        // El contexto toma el proveedor de Settings.ProveedorBD (1 SQL Server, 3 Oracle) sin abrir la conexion.
        [Theory]
        [InlineData(1, "Microsoft.EntityFrameworkCore.SqlServer")]
        [InlineData(3, "Oracle.EntityFrameworkCore")]
        public void Contexto_elige_el_proveedor_segun_settings(int proveedor, string esperado)
        {
            using var contexto = new PEContexto(CrearMotor((EnumProveedorBD)proveedor), "Data Source=127.0.0.1;User Id=u;Password=p");
            Assert.Equal(esperado, contexto.Database.ProviderName);
        }

        [Fact]
        public void Contexto_con_proveedor_desconocido_falla()
        {
            var motor = CrearMotor(EnumProveedorBD.SQLServer);
            motor.Settings.ProveedorBD = 2;
            using var contexto = new PEContexto(motor, "Data Source=127.0.0.1");
            Assert.Throws<ApplicationException>(() => contexto.Database.ProviderName);
        }

        // ESTADOTIEMPO_MPE se lee de su tabla ESTADOTIEMPO_TPE, no de una columna.
        [Fact]
        public void EstadoTiempo_se_mapea_a_su_tabla()
        {
            var opciones = new DbContextOptionsBuilder<CertificacionContexto>().UseSqlServer("Data Source=127.0.0.1").Options;
            using var contexto = new CertificacionContexto(opciones, new FendaNo.Modelo.AH.AuditoriaInfo_M());
            Assert.Equal("ESTADOTIEMPO_TPE", contexto.Model.FindEntityType(typeof(FendaNo.Modelo.PE.EstadoTiempo_MPE))!.GetTableName());
        }

        // Los terceros de FM se leen de TERCEROS_TFM y los de CL (Terceros_MCL) de TERCEROS_TCL, cada set en su tabla.
        [Fact]
        public void Terceros_FM_y_CL_se_mapean_a_su_tabla()
        {
            using var contexto = new PEParticularContexto("Data Source=127.0.0.1", new Settings_M { ProveedorBD = (int)EnumProveedorBD.SQLServer });
            Assert.Equal("TERCEROS_TFM", contexto.Terceros_MFM.EntityType.GetTableName());
            Assert.Equal("TERCEROS_TCL", contexto.Terceros_MCL.EntityType.GetTableName());
        }

        // El buscador construido con su propia cadena consulta esa base y no la del contexto del motor.
        [Fact]
        public void Buscar_con_cadena_propia_usa_esa_cadena()
        {
            var motor = CrearMotor(EnumProveedorBD.SQLServer);
            motor.AHContexto = new AHContexto(motor, "Data Source=127.0.0.1;Initial Catalog=FM");
            var bd = new FendaNo.BD.AH.BuscarBD(motor, "Data Source=127.0.0.1;Initial Catalog=PENSIONADOS");
            var contexto = (AHContexto)typeof(FendaNo.BD.AH.BuscarBD).GetField("_AHcontexto", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(bd)!;
            Assert.StartsWith("Data Source=127.0.0.1;Initial Catalog=PENSIONADOS", contexto.Database.GetConnectionString());
        }

        // Los parametros de las consultas llevan el prefijo del proveedor del certificado.
        [Theory]
        [InlineData(EnumProveedorBD.SQLServer, "@p0", typeof(System.Data.SqlClient.SqlParameter))]
        [InlineData(EnumProveedorBD.Oracle, ":p0", typeof(Oracle.ManagedDataAccess.Client.OracleParameter))]
        public void CrearParamEF_usa_el_prefijo_y_el_parametro_del_proveedor(EnumProveedorBD proveedor, string nombre, Type tipo)
        {
            var lista = new List<object>();
            Assert.Equal(nombre, CrearMotor(proveedor).CrearParamEF(lista, 5m));
            Assert.IsType(tipo, Assert.Single(lista));
        }

        // Las funciones de Sql escriben el SQL del motor del certificado.
        [Theory]
        [InlineData(EnumTipoBD.Oracle, "TO_CHAR(CAMPO)")]
        [InlineData(EnumTipoBD.SqlServer, "Convert(varchar,CAMPO)")]
        public void Sql_convierte_a_texto_segun_el_motor(EnumTipoBD tipoBD, string esperado)
        {
            var certificado = new Certificado("usuario", "clave", "127.0.0.1", EnumProveedorBD.SQLServer, tipoBD, "1", "maquina", "127.0.0.1", "127.0.0.1");
            Assert.Equal(esperado, new Motor(certificado).Sql.ConvChar("CAMPO"));
        }

        // Una conexion sin fila en ENTIDAD_TH lee 0, como sus pares de EvbeLio (LeerEscalar(..., 0)).
        [Fact]
        public void LeerEscalar_TO_sin_entidad_devuelve_cero()
        {
            var motor = CrearMotor(EnumProveedorBD.SQLServer);
            motor.FMContexto = ServidorVacio.NuevoFMContexto(new ServidorVacio());
            Assert.Equal(0m, motor.LeerEscalar_TO("SINFILA"));
        }

        [Fact]
        public void Sql_escapa_cadenas_y_deja_NULL_para_numeros_invalidos()
        {
            var sql = CrearMotor(EnumProveedorBD.SQLServer).Sql;
            Assert.Equal("'it''s'", sql.Cadena("it's"));
            Assert.Equal("NULL", sql.Numero("abc"));
        }

        // Sin formato, FORMAT de SQL Server recibe el patron de fecha de la cultura entre comillas; Oracle lee la hora de 0 a 23.
        [Fact]
        public void Sql_escribe_formatos_de_fecha_que_el_motor_acepta()
        {
            var sql = CrearMotor(EnumProveedorBD.SQLServer).Sql;
            Assert.Equal("FORMAT(CAMPO, " + sql.Cadena(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern) + ")", sql.ConvCharConFormato1("CAMPO"));
            var oracle = new Certificado("usuario", "clave", "127.0.0.1", EnumProveedorBD.Oracle, EnumTipoBD.Oracle, "1", "maquina", "127.0.0.1", "127.0.0.1");
            Assert.Equal("to_date('2024/05/10 15:30','yyyy/MM/dd HH24:MI')", new Motor(oracle).Sql.FechaHora("2024/05/10 15:30"));
        }
    }

    /// <summary>
    /// A server that answers every query with no rows: the connection is taken as open, and the SQL of each query is kept.
    /// </summary>
    internal sealed class ServidorVacio : IDbConnectionInterceptor, IDbCommandInterceptor
    {
        internal readonly List<string> Consultas = new();

        internal static FMContexto NuevoFMContexto(ServidorVacio servidor) =>
            new FMContexto(new DbContextOptionsBuilder<FMContexto>().UseSqlServer("Data Source=127.0.0.1").AddInterceptors(servidor).Options, new FendaNo.Modelo.AH.AuditoriaInfo_M());

        public InterceptionResult ConnectionOpening(DbConnection connection, ConnectionEventData eventData, InterceptionResult result) => InterceptionResult.Suppress();

        public ValueTask<InterceptionResult> ConnectionOpeningAsync(DbConnection connection, ConnectionEventData eventData, InterceptionResult result, CancellationToken cancellationToken = default) =>
            new(InterceptionResult.Suppress());

        public InterceptionResult<DbDataReader> ReaderExecuting(DbCommand command, CommandEventData eventData, InterceptionResult<DbDataReader> result)
        {
            Consultas.Add(command.CommandText);
            return InterceptionResult<DbDataReader>.SuppressWithResult(new DataTable().CreateDataReader());
        }

        public ValueTask<InterceptionResult<DbDataReader>> ReaderExecutingAsync(DbCommand command, CommandEventData eventData, InterceptionResult<DbDataReader> result, CancellationToken cancellationToken = default) =>
            new(ReaderExecuting(command, eventData, result));
    }
}
