using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using EVROLIN.HG.BD;
using Microsoft.EntityFrameworkCore;

namespace EvbeLio.PP.Datos
{
    /// <summary>
    /// Contexto que Startup registra por petición: da a los servicios el Motor y el PPContext de la
    /// conexión que Startup (o ConexionDB) dejó en Conexion a partir del token.
    /// </summary>
    public class HumanoDbContext : DbContext
    {
        /// <summary>
        /// Conexión vigente; compartida por todo el proceso.
        /// </summary>
        public static Conexion Conexion { get; set; }

        public HumanoDbContext(DbContextOptions<HumanoDbContext> options) : base(options)
        {
        }

        public Motor Motor => Conexion.Motor;

        /// <summary>
        /// Un PPContext nuevo sobre el Motor; quien lo pide lo libera.
        /// </summary>
        public PPContext PPContext => new PPContext(Motor);

        private PPContext hgContext;

        /// <summary>
        /// El PPContext de esta petición para las tablas generales (fondos, cuentas, frecuencias):
        /// el mismo en cada uso, para que lo agregado se guarde con su SaveChangesAsync.
        /// </summary>
        public PPContext HGContext => hgContext ??= new PPContext(Motor);

        private Cargos.CargoEmpresaContexto cargoEmpresaContexto;

        /// <summary>
        /// El contexto de esta petición para los cargos que lee CargoEmpresaSe (CARGO_TPP con sus
        /// columnas en mayúscula y sus tablas de nombres).
        /// </summary>
        public Cargos.CargoEmpresaContexto CargoEmpresaContexto => cargoEmpresaContexto ??= new Cargos.CargoEmpresaContexto(Motor);

        /// <summary>
        /// Ejecuta un procedimiento almacenado con sus parámetros por la conexión del Motor y
        /// devuelve sus filas como T (cada columna en la propiedad del mismo nombre, sin distinguir
        /// mayúsculas; las columnas sin propiedad se omiten).
        /// </summary>
        public Task<IEnumerable<T>> EjecutarSPAsync<T>(string procedimiento, params IDataParameter[] parametros) where T : new()
        {
            return Task.Run<IEnumerable<T>>(() =>
            {
                using (IDbConnection conexion = Motor.CrearConnection())
                using (IDbCommand comando = Motor.CrearCommand(conexion))
                {
                    comando.CommandText = procedimiento;
                    comando.CommandType = CommandType.StoredProcedure;
                    foreach (IDataParameter parametro in parametros)
                        comando.Parameters.Add(parametro);
                    DataTable tabla = Motor.CargarDatos(comando);
                    var propiedades = typeof(T).GetProperties().Where(p => p.CanWrite && tabla.Columns.Contains(p.Name)).ToList();
                    List<T> filas = new List<T>();
                    foreach (DataRow fila in tabla.Rows)
                    {
                        T registro = new T();
                        foreach (var propiedad in propiedades)
                            if (fila[propiedad.Name] != DBNull.Value)
                                propiedad.SetValue(registro, Convert.ChangeType(fila[propiedad.Name], Nullable.GetUnderlyingType(propiedad.PropertyType) ?? propiedad.PropertyType));
                        filas.Add(registro);
                    }
                    return filas;
                }
            });
        }

        public override void Dispose()
        {
            hgContext?.Dispose();
            cargoEmpresaContexto?.Dispose();
            base.Dispose();
        }
    }
}
