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

        public override void Dispose()
        {
            hgContext?.Dispose();
            cargoEmpresaContexto?.Dispose();
            base.Dispose();
        }
    }
}
