/*
 * Wraps incentive-registration operations over InscripcionIncentivoBD. Most methods open a fresh
 * BD object on the shared motor inside a using block, forward the call, and return its result or a
 * table read from one of its properties. Seleccionar and CargarPostulados instead store their
 * results on the instance (Existe, the selected fields, Postulados), so callers read those
 * properties after calling them. Insertar draws the new key from a database sequence and returns
 * it. ObtenerIncentivo adds input checks and turns a missing incentive into an exception.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using ELBD = EvbeLio.EL.BD;

namespace ELProceso
{
    public class InscripcionIncentivoPrc
    {
        /// <summary>
        /// Database engine from the constructor. Each method creates its own BD object on it, so
        /// apart from the properties this is the only state the methods share.
        /// </summary>
        private Motor motor;
        public DataView Filtro { get; set; }

        /// <summary>
        /// Set by CargarPostulados to the default view of the loaded applicants table; stays null
        /// until that method runs.
        /// </summary>
        public DataView Postulados { get; set; }
        /// <summary>
        /// Outcome of the last Seleccionar call: true only when exactly one row was found.
        /// </summary>
        public bool Existe { get; set; }
        public decimal CodIncentivo { get; set; }
        public decimal CodPrograma { get; set; }
        public decimal CodDefIncentivo { get; set; }
        public DateTime FechaPostulacion { get; set; }
        public string Categoria { get; set; }
        public decimal CodServPostulado { get; set; }
        public string CargoPostulado { get; set; }
        public string DepPostulado { get; set; }
        /// <summary>
        /// This property and those after it are not written by any method in this class; they hold
        /// only what a caller assigns.
        /// </summary>
        public decimal CodServPostulante { get; set; }
        public string CargoPostulante { get; set; }
        public string DepPostulante { get; set; }
        public string CumpRequisitos { get; set; }
        public string Estado { get; set; }
        public string Obs { get; set; }

        public InscripcionIncentivoPrc(Motor motor)
        {
            this.motor = motor;
        }

        /// <summary>
        /// Loads one incentive registration and copies its row into the properties, so callers
        /// check Existe before reading them.
        /// </summary>
        public void Seleccionar(decimal codIncentivo)
        {
            using (ELBD.InscripcionIncentivoBD bdSeleccionar = new ELBD.InscripcionIncentivoBD(motor))
            {
                bdSeleccionar.Seleccionar(codIncentivo);
                // Cast to the typed table; a DataSource of any other type makes this throw
                // InvalidCastException.
                ELBD.InscripcionIncentivoDs.InscribirIncentivo_TBSDataTable tabla = (ELBD.InscripcionIncentivoDs.InscribirIncentivo_TBSDataTable)bdSeleccionar.DataSource;
                // Zero rows and more than one row both leave Existe false, and the properties keep
                // whatever values an earlier call left. For example, a code with no match after a
                // successful load still exposes the old CodIncentivo.
                if (tabla.Rows.Count == 1)
                {
                    ELBD.InscripcionIncentivoDs.InscribirIncentivo_TBSRow datosSeleccionar = (ELBD.InscripcionIncentivoDs.InscribirIncentivo_TBSRow)tabla.Rows[0];
                    this.CodIncentivo = datosSeleccionar.CodIncentivo;
                    this.CodPrograma = datosSeleccionar.CodPrograma;
                    this.CodDefIncentivo = datosSeleccionar.CodDefIncentivo;
                    this.FechaPostulacion = datosSeleccionar.FechaPostulacion;
                    this.Categoria = datosSeleccionar.Categoria;
                    this.CodServPostulado = datosSeleccionar.CodServPostulado;
                    this.CargoPostulado = datosSeleccionar.CargoPostulado;
                    this.DepPostulado = datosSeleccionar.DepPostulado;
                    this.Existe = true;
                }
                else
                    this.Existe = false;
            }
        }

        /// <summary>
        /// Creates a registration and returns its new key, which the caller needs for later updates
        /// or deletes.
        /// </summary>
        public decimal Insertar(decimal codPrograma, decimal codDefIncentivo, DateTime fechaPostulacion, string Categoria, decimal CodPostulado, string CargoPostulado, string DepPostulado, decimal CodPostulante, string CargoPostulante, string DepPostulante, object CumpRequisitos, object Estado, object Obs, object CodCargoEmpresaProv, object CodDependenciaProv, 
            object CodNivelContratacionProv, object CodNivelContratacion, object AntiguedadCargo)
        {
            using (ELBD.InscripcionIncentivoBD bdInsertarIn = new ELBD.InscripcionIncentivoBD(motor))
            {
                // The key is drawn from the INSCRIBIRINCENTIVO_TBS sequence before the insert, so
                // the same value goes into the row and back to the caller. The sequence value is
                // turned into text and then parsed, so a non-numeric result throws
                // FormatException.
                decimal codIncentivo = decimal.Parse(motor.ValorSecuencia("INSCRIBIRINCENTIVO_TBS").ToString());

                bdInsertarIn.Insertar(codIncentivo, codPrograma, codDefIncentivo, fechaPostulacion, Categoria, CodPostulado, CargoPostulado, DepPostulado, CodPostulante, CargoPostulante, DepPostulante, CumpRequisitos, Estado, Obs, CodCargoEmpresaProv, CodDependenciaProv, CodNivelContratacionProv, CodNivelContratacion, AntiguedadCargo);
                return codIncentivo;
            }
        }

        /// <summary>
        /// Rewrites an existing registration identified by the caller's key. It takes fewer
        /// optional columns than Insertar, so the contracting level and seniority values are not
        /// sent.
        /// </summary>
        public void Actualizar(decimal codIncentivo, decimal codPrograma,
            decimal codDefIncentivo, DateTime fechaPostulacion, string Categoria,
            decimal CodPostulado, string CargoPostulado, string DepPostulado,
            decimal CodPostulante, string CargoPostulante, string DepPostulante,
            string CumpRequisitos, string Estado, string Obs,
            object CodCargoEmpresaProv, object CodDependenciaProv)
        {
            using (ELBD.InscripcionIncentivoBD bdActualizarIn = new ELBD.InscripcionIncentivoBD(motor))
            {
                bdActualizarIn.Actualizar(codIncentivo, codPrograma, codDefIncentivo, fechaPostulacion, Categoria, CodPostulado, CargoPostulado, DepPostulado, CodPostulante, CargoPostulante, DepPostulante, CumpRequisitos, Estado, Obs, CodCargoEmpresaProv, CodDependenciaProv);
            }
        }

        /// <summary>
        /// Deletes through the BD Borrar method; BorrarPostulado below calls a separate BD method
        /// with the same kind of key.
        /// </summary>
        public void Eliminar(decimal codIncentivo)
        {
            using (ELBD.InscripcionIncentivoBD bdBorrarIncentivo = new ELBD.InscripcionIncentivoBD(motor))
            {
                bdBorrarIncentivo.Borrar(codIncentivo);
            }
        }

        public void CargarPostulados(decimal codPostulante, decimal codDefIncentivo)
        {
            using (ELBD.InscripcionIncentivoBD bdCargarPostulados = new ELBD.InscripcionIncentivoBD(motor))
            {
                bdCargarPostulados.CargarPostulados(codPostulante, codDefIncentivo);
                // The view is taken before the using block ends, and callers read it from
                // Postulados.
                this.Postulados = bdCargarPostulados.DataSourcePostulados.DefaultView;
            }
        }

        public void BorrarPostulado(decimal codIncentivo)
        {
            using (ELBD.InscripcionIncentivoBD bdBorrarPostulado = new ELBD.InscripcionIncentivoBD(motor))
            {
                bdBorrarPostulado.BorrarPostulado(codIncentivo);
            }
        }

        /// <summary>
        /// Returns the command built by the BD layer for the given code string, which is passed on
        /// exactly as received. The caller gets a command object rather than loaded data.
        /// </summary>
        public IDbCommand CargarFiltro(string codIncentivo)
        {
            ELBD.InscripcionIncentivoBD bdCargarFiltro = new ELBD.InscripcionIncentivoBD(motor);
            object codIncen = DBNull.Value;
            if (!string.IsNullOrEmpty(codIncentivo))
                codIncen = decimal.Parse(codIncentivo);
            return bdCargarFiltro.CargarFiltro(codIncentivo);
        }

        /// <summary>
        /// Checks a definition code given as text and returns the matching incentive code. For
        /// example, "" gives an empty string, "abc" throws "El código del Incentivo no es válido",
        /// and "7" with no match throws "El Incentivo no existe".
        /// </summary>
        public string ObtenerIncentivo(string codDefIncentivo)
        {
            using (ELBD.InscripcionIncentivoBD bdObtenerIncentivo = new ELBD.InscripcionIncentivoBD(motor))
            {
                if (string.IsNullOrEmpty(codDefIncentivo))
                    return string.Empty;
                if (!Validar.EsNumero(codDefIncentivo))
                    throw new ApplicationException("El código del Incentivo no es válido");
                // Parsing happens only after Validar.EsNumero has accepted the text.
                string codigoIncentivo = bdObtenerIncentivo.ObtenerIncentivo(decimal.Parse(codDefIncentivo));
                // A null or empty result from the lookup counts as not found.
                if (string.IsNullOrEmpty(codigoIncentivo))
                    throw new ApplicationException("El Incentivo no existe");
                return codigoIncentivo;
            }
        }

        /// <summary>
        /// Uses the same read pattern as the other table methods: the BD call fills a property,
        /// which is captured inside the using block and returned after it.
        /// </summary>
        public DataTable ObtenerRequisitoDocumental(decimal codDefIncentivo)
        {
            DataTable info;
            using (ELBD.InscripcionIncentivoBD bdValidarRequisito = new ELBD.InscripcionIncentivoBD(motor))
            {
                bdValidarRequisito.ObtenerRequisitoDocumental(codDefIncentivo);
                info = bdValidarRequisito.DataSourceRequisitos;
            }
            return info;
        }

        /// <summary>
        /// Returns the BD DataValidarRequisitos table for this registration and employee pair.
        /// </summary>
        public DataTable ObtenerValidarRequisito(decimal codIncentivo, decimal codEmpleado)
        {
            DataTable info;
            using (ELBD.InscripcionIncentivoBD bdObtenerValidar = new ELBD.InscripcionIncentivoBD(motor))
            {
                bdObtenerValidar.ObtenerValidarRequisito(codIncentivo, codEmpleado);
                info = bdObtenerValidar.DataValidarRequisitos;
            }
            return info;
        }
        /// <summary>
        /// The applicant-details method below has the same shape but reads DataDetallePostulante
        /// instead of DataDetallePostulado.
        /// </summary>
        public DataTable ObtenerDetallesPostulado(decimal codEmpleado)
        {
            DataTable info;
            using (ELBD.InscripcionIncentivoBD bdObtenerInfoBdObtener = new ELBD.InscripcionIncentivoBD(motor))
            {
                bdObtenerInfoBdObtener.ObtenerDetallesPostulado(codEmpleado);
                info = bdObtenerInfoBdObtener.DataDetallePostulado;
            }
            return info;
        }

        public DataTable ObtenerDetallesPostulante(decimal codEmpleado)
        {
            DataTable info;
            using (ELBD.InscripcionIncentivoBD bdObtenerInfoBdObtener = new ELBD.InscripcionIncentivoBD(motor))
            {
                bdObtenerInfoBdObtener.ObtenerDetallesPostulante(codEmpleado);
                info = bdObtenerInfoBdObtener.DataDetallePostulante;
            }
            return info;
        }

        /// <summary>
        /// Returns the BD layer's validity answer as is.
        /// </summary>
        public bool VigenciaIncentivo(decimal CodIncentivo)
        {
            using (ELBD.InscripcionIncentivoBD bdVigenciaIncentivo = new ELBD.InscripcionIncentivoBD(motor))
            {
                return bdVigenciaIncentivo.VigenciaIncentivo(CodIncentivo);
            }
        }

        public decimal ObtenerCodigoPrograma(decimal codDefIncentivo)
        {
            using (ELBD.InscripcionIncentivoBD bdObtenerPrograma = new ELBD.InscripcionIncentivoBD(motor))
            {
                return bdObtenerPrograma.ObtenerCodigoPrograma(codDefIncentivo);
            }
        }

        /// <summary>
        /// Forwards a position code and returns the decimal the BD layer finds for it.
        /// </summary>
        public decimal ObtenerCargoIncentivo(decimal codCargo)
        {
            using (ELBD.InscripcionIncentivoBD bdObtenerCargoIn = new ELBD.InscripcionIncentivoBD(motor))
            {
                return bdObtenerCargoIn.ObtenerCargoIncentivo(codCargo);
            }
        }

        public decimal ObtenerCodigoIncentivo(decimal codDefIncentivo, decimal codServPostulado) //Para obtener el código de la inscripción del postulado
        {
            using (ELBD.InscripcionIncentivoBD bdObtenerCargoIn = new ELBD.InscripcionIncentivoBD(motor))
            {
                return bdObtenerCargoIn.ObtenerCodigoIncentivo(codDefIncentivo, codServPostulado);
            }
        }

        /// <summary>
        /// Pairs with ObtenerCodigoIncentivo above: both look up by definition code and the
        /// nominee's service code.
        /// </summary>
        public bool ExistePostuladoIncentivo(decimal codDefIncentivo, decimal codServPostulado)
        {
            using (ELBD.InscripcionIncentivoBD bdValidarPostulado = new ELBD.InscripcionIncentivoBD(motor))
            {
                return bdValidarPostulado.ExistePostuladoIncentivo(codDefIncentivo, codServPostulado);
            }
        }

        /// <summary>
        /// The parameter is named CodActividad, but it is forwarded as the key for the incentive
        /// end date.
        /// </summary>
        public DateTime ObtenerFechaFinIncentivo(decimal CodActividad)
        {
            using (ELBD.InscripcionIncentivoBD obtenerFechaFin = new ELBD.InscripcionIncentivoBD(motor))
            {
                return obtenerFechaFin.ObtenerFechaFinIncentivo(CodActividad);
            }
        }

        /// <summary>
        /// Campo is passed through unchanged, and the BD layer decides which date it selects.
        /// </summary>
        public DateTime ObtenerFechaIncentivoInscripcion(decimal CodActividad, string Campo)
        {
            using (ELBD.InscripcionIncentivoBD obtenerFechaIncripcion = new ELBD.InscripcionIncentivoBD(motor))
            {
                return obtenerFechaIncripcion.ObtenerFechaIncentivoInscripcion(CodActividad, Campo);
            }
        }
    }
}
