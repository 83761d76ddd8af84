/*
 * Reads one employee record through the BDContextoRecobro Entity Framework context and copies its
 * columns into an EmpleadoModelView. Each instance gets its own connection from Motor and its own
 * context in the constructor. Dispose releases both together. A caller should dispose the object
 * once its queries are done. After Dispose both fields are null, so a later call to
 * ObtenerEmpleadoPorId throws a NullReferenceException.
 */
namespace EvbeLio.SS.BD
{
    using System.Data;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;
    using EvbeLio.SS.BD.Contexto;
    using EvbeLio.SS.Modelo;
    using EVROLIN.HG.BD;

    public class EmpleadoBD : BaseBD
    {
        /// <summary>
        /// Created through Motor in both constructors and released only in Dispose.
        /// </summary>
        private IDbConnection _connection;
        private BDContextoRecobro _contexto;
        /// <summary>
        /// Takes the second constructor's argument, or false when the one-argument constructor is
        /// used.
        /// </summary>
        private bool _esHumanoEl;

        /// <summary>
        /// Same setup as the two-argument constructor, except that _esHumanoEl stays false.
        /// </summary>
        public EmpleadoBD(Motor motorBd)
            : base(motorBd)
        {
            _connection = Motor.CrearConnection();
            _contexto = new BDContextoRecobro(Motor);
            _esHumanoEl = false;
        }
        public EmpleadoBD(Motor motorBd, bool esHumanoEl)
            : base(motorBd)
        {
            _connection = Motor.CrearConnection();
            _contexto = new BDContextoRecobro(Motor);
            _esHumanoEl = esHumanoEl;
        }

        /// <summary>
        /// When disposing is true, the connection and the context are disposed. In either case both
        /// references are cleared before the base class runs its own cleanup, so the instance
        /// cannot be used afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _connection.Dispose();
                _contexto.Dispose();
            }

            _connection = null;
            _contexto = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Filters Empleado_MSS on CODEMPLEADO and projects inside the query, so only the listed
        /// columns are read and no entity is tracked by the context. FirstOrDefaultAsync returns
        /// null when no row matches. For example, a code with no employee yields null rather than
        /// an exception. Every column in the projection is copied one to one, so a new column in
        /// the view model must be added here to be filled.
        /// </summary>
        public async Task<EmpleadoModelView> ObtenerEmpleadoPorId(decimal codEmpleado)
        {
            EmpleadoModelView empleado = await _contexto.Empleado_MSS
                                                   .Where(x => x.CODEMPLEADO == codEmpleado)
                                                   .Select(x => new EmpleadoModelView
                                                   {
                                                       CODEMPLEADO = x.CODEMPLEADO,
                                                       NOMBRE1 = x.NOMBRE1,
                                                       NOMBRE2 = x.NOMBRE2,
                                                       APELLIDO1 = x.APELLIDO1,
                                                       APELLIDO2 = x.APELLIDO2,
                                                       CODPROFESION = x.CODPROFESION,
                                                       DIRECCION = x.DIRECCION,
                                                       TELEFONO = x.TELEFONO,
                                                       SEXO = x.SEXO,
                                                       LIBRETA = x.LIBRETA,
                                                       DISTRITO = x.DISTRITO,
                                                       CODESTADOCIVIL = x.CODESTADOCIVIL,
                                                       NUMDOCUMENTO = x.NUMDOCUMENTO,
                                                       CODESTADOEMPLEADO = x.CODESTADOEMPLEADO,
                                                       FECHANACIMIENTO = x.FECHANACIMIENTO,
                                                       CODCIUDADNACIMIENTO = x.CODCIUDADNACIMIENTO,
                                                       CODTIPODOCUMENTO = x.CODTIPODOCUMENTO,
                                                       LIBRETACLASE = x.LIBRETACLASE,
                                                       CODCIUDADRESIDENCIA = x.CODCIUDADRESIDENCIA,
                                                       GRUPOSANGUINEO = x.GRUPOSANGUINEO,
                                                       CODCIUDADEXPEDICION = x.CODCIUDADEXPEDICION,
                                                       CODACCESOGRUPO = x.CODACCESOGRUPO,
                                                       FECHACAMBIO = x.FECHACAMBIO,
                                                       FECHAINSERCION = x.FECHAINSERCION,
                                                       CODPAISNACIONALIDAD = x.CODPAISNACIONALIDAD,
                                                       EMAIL = x.EMAIL,
                                                       CODNIVELEDUCACION = x.CODNIVELEDUCACION,
                                                       CODETNIA = x.CODETNIA,
                                                       CLAVE = x.CLAVE,
                                                       ACTIVO = x.ACTIVO,
                                                       CAMBIAR = x.CAMBIAR,
                                                       USUARIOLDAP = x.USUARIOLDAP,
                                                       CODALTERNO = x.CODALTERNO,
                                                       MOVIL = x.MOVIL,
                                                       HABILITADOPARALIBRANZA = x.HABILITADOPARALIBRANZA,
                                                       FECHAAUTORIZACIONLIBRANZA = x.FECHAAUTORIZACIONLIBRANZA,
                                                       FECHAEXPDOCUMENTO = x.FECHAEXPDOCUMENTO,
                                                       CODDIRECCION = x.CODDIRECCION,
                                                       CABEZADEHOGAR = x.CABEZADEHOGAR,
                                                       CODGENEROEMPLEADO = x.CODGENEROEMPLEADO,
                                                       EMAILPERSONAL = x.EMAILPERSONAL,
                                                   })
                                                   .FirstOrDefaultAsync();

            // Null when no employee has the given code, so callers must check before using the
            // result.
            return empleado;
        }
    }
}
