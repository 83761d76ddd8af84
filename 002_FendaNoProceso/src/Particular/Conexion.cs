/*
 * Resolves database connection strings and connection records for an entity, reached directly by
 * entity code or through a novedad, prestación, certificación, pension view or connection code.
 * Every string-returning path ends the same way: load a Conexion_MH, decrypt its CLAVEBD with
 * SeguridadPrc, and append User Id and Password to a base string chosen by
 * motor.Settings.ModoConexion. The async lookups are blocked on with GetAwaiter().GetResult(), so
 * every method here is synchronous and can be called from constructors.
 */
using FendaNo.BD;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.AH;
using FendaNo.Proceso.FM;
using FendaNo.Proceso.PE;
using System;

namespace FendaNo.Proceso.Particular
{
    /// <summary>
    /// Holds no state: each call creates its own process objects from the given Motor, so nothing
    /// is cached and every call repeats its database lookups.
    /// </summary>
    public static class Conexion
    {
        /// <summary>
        /// Two lookups run in sequence. The entity supplies CODCONEXION, which selects the
        /// connection row. A missing entity or connection throws ApplicationException naming the
        /// entity code or entity name.
        /// </summary>
        public static string ObtenerCadenaConexionXEntidad(Motor motor, decimal codEntidad)
        {
            EntidadPrc entidadPrc = new EntidadPrc(motor);
            Modelo.PE.Entidad_MH entidad = entidadPrc.SeleccionarEntidadAsync(codEntidad).GetAwaiter().GetResult();
            if (entidad == null)
                throw new ApplicationException("Error obteniendo la entidad con CodEntidad: " + codEntidad);
            Conexion_MH conexion = entidadPrc.SeleccionarConexionAsync(entidad.CODCONEXION).GetAwaiter().GetResult();
            if (conexion == null)
                throw new ApplicationException("Error obteniendo la cadena de conexión de la entidad " + entidad.ENTIDAD);
            string clave = SeguridadPrc.Desencriptar(conexion.CLAVEBD);
            // Mode 1 uses CADENACONEXION as stored. Any other mode value uses the report string
            // CADENACONEXIONRPT after its jdbc thin-driver prefix becomes a Data Source key, so
            // "jdbc:oracle:thin:@host:port/svc" turns into "Data Source=host:port/svc". Both
            // branches append the same credentials.
            if (motor.Settings.ModoConexion == 1)
                return $"{conexion.CADENACONEXION};User Id={conexion.USUARIOBD};Password={clave}";
            else
                return $"{conexion.CADENACONEXIONRPT.Replace("jdbc:oracle:thin:@", "Data Source=")};User Id={conexion.USUARIOBD};Password={clave}";
        }

        /// <summary>
        /// Builds the same string as the entity path but starts from a connection code and skips
        /// the entity lookup, so the error message cannot name an entity.
        /// </summary>
        public static string ObtenerCadenaConexionXPension(Motor motor, string codConexion)
        {
            EntidadPrc entidadPrc = new EntidadPrc(motor);
            Conexion_MH conexion = entidadPrc.SeleccionarConexionAsync(codConexion).GetAwaiter().GetResult();
            if (conexion == null)
                throw new ApplicationException("Error obteniendo la cadena de conexión de la entidad");
            string clave = SeguridadPrc.Desencriptar(conexion.CLAVEBD);
            if (motor.Settings.ModoConexion == 1)
                return $"{conexion.CADENACONEXION};User Id={conexion.USUARIOBD};Password={clave}";
            else
                return $"{conexion.CADENACONEXIONRPT.Replace("jdbc:oracle:thin:@", "Data Source=")};User Id={conexion.USUARIOBD};Password={clave}";
        }
        /// <summary>
        /// Reads the novedad only for its CODENTIDAD and hands over to
        /// ObtenerCadenaConexionXEntidad, which applies the mode choice and error checks.
        /// </summary>
        public static string ObtenerCadenaConexionXNovedad(Motor motor, decimal codNovedad)
        {
            NovedadPrc novedadPrc = new NovedadPrc(motor);
            Modelo.FM.Novedad_MFM novedad = novedadPrc.SeleccionarAsync(codNovedad, null).GetAwaiter().GetResult();
            return ObtenerCadenaConexionXEntidad(motor, novedad.CODENTIDAD);
        }

        /// <summary>
        /// Same delegation as the novedad path, starting from a prestación económica's CODENTIDAD.
        /// </summary>
        public static string ObtenerCadenaConexionXPrestacion(Motor motor, decimal codPrestacionEconomica)
        {
            PrestacionEconomicaPrc prestacionPrc = new PrestacionEconomicaPrc(motor);
            PrestacionEconomica_MPE prestacion = prestacionPrc.SeleccionarAsync(codPrestacionEconomica).GetAwaiter().GetResult();
            return ObtenerCadenaConexionXEntidad(motor, prestacion.CODENTIDAD);
        }

        /// <summary>
        /// No lookup is needed because the pension view already carries CODCONEXION.
        /// </summary>
        public static string ObtenerCadenaConexionXPrestacionPension(Motor motor, PrestacionPensionGalbedex_VPE prestacionPension)
        {
            return ObtenerCadenaConexionXPension(motor, prestacionPension.CODCONEXION);
        }

        /// <summary>
        /// Uses Prestacion_MPE through SeleccionarPrestacion, not the PrestacionEconomica_MPE
        /// record read by the previous path, and then delegates by entity.
        /// </summary>
        public static string ObtenerCadenaConexionXNuevaPrestacion(Motor motor, decimal codPrestacion)
        {
            PrestacionEconomicaPrc prestacionPrc = new PrestacionEconomicaPrc(motor);
            Modelo.PE.Prestacion_MPE objPrestacion = prestacionPrc.SeleccionarPrestacion(codPrestacion).GetAwaiter().GetResult();
            return ObtenerCadenaConexionXEntidad(motor, objPrestacion.CODENTIDAD);
        }

        /// <summary>
        /// Gives the same result as ObtenerCadenaConexionXPension for the same code. Only the
        /// exception text differs.
        /// </summary>
        public static string ObtenerCadenaConexionXConexion(Motor motor, string codConexion)
        {
            EntidadPrc entidadPrc = new EntidadPrc(motor);
            Conexion_MH conexion = entidadPrc.SeleccionarConexionAsync(codConexion).GetAwaiter().GetResult();
            if (conexion == null)
                throw new ApplicationException("Error obteniendo la cadena de conexión");
            string clave = SeguridadPrc.Desencriptar(conexion.CLAVEBD);
            if (motor.Settings.ModoConexion == 1)
                return $"{conexion.CADENACONEXION};User Id={conexion.USUARIOBD};Password={clave}";
            else
                return $"{conexion.CADENACONEXIONRPT.Replace("jdbc:oracle:thin:@", "Data Source=")};User Id={conexion.USUARIOBD};Password={clave}";
        }

        /// <summary>
        /// Returns the connection record itself instead of a string. CLAVEBD therefore stays
        /// encrypted as stored, ModoConexion is not consulted, and a caller building its own string
        /// must decrypt the password.
        /// </summary>
        public static Conexion_MH ObtenerConexionXEntidad(Motor motor, decimal codEntidad)
        {
            EntidadPrc entidadPrc = new EntidadPrc(motor);
            Modelo.PE.Entidad_MH entidad = entidadPrc.SeleccionarEntidadAsync(codEntidad).GetAwaiter().GetResult();
            Conexion_MH conexion = entidadPrc.SeleccionarConexionAsync(entidad.CODCONEXION).GetAwaiter().GetResult();
            if (conexion == null)
                throw new ApplicationException("Error obteniendo la cadena de conexión de la entidad");
            return conexion;
        }

        /// <summary>
        /// The three record-returning helpers below resolve CODENTIDAD from their source row and
        /// reuse ObtenerConexionXEntidad.
        /// </summary>
        public static Conexion_MH ObtenerConexionXNovedad(Motor motor, decimal codNovedad)
        {
            NovedadPrc novedadPrc = new NovedadPrc(motor);
            Modelo.FM.Novedad_MFM novedad = novedadPrc.SeleccionarAsync(codNovedad, null).GetAwaiter().GetResult();
            return ObtenerConexionXEntidad(motor, novedad.CODENTIDAD);
        }

        public static Conexion_MH ObtenerConexionXPrestacion(Motor motor, decimal codPrestacionEconomica)
        {
            PrestacionEconomicaPrc prestacionPrc = new PrestacionEconomicaPrc(motor);
            PrestacionEconomica_MPE prestacion = prestacionPrc.SeleccionarAsync(codPrestacionEconomica).GetAwaiter().GetResult();
            return ObtenerConexionXEntidad(motor, prestacion.CODENTIDAD);
        }

        public static Conexion_MH ObtenerConexionXNuevaPrestacion(Motor motor, decimal codPrestacion)
        {
            PrestacionEconomicaPrc prestacionPrc = new PrestacionEconomicaPrc(motor);
            Modelo.PE.Prestacion_MPE objPrestacion = prestacionPrc.SeleccionarPrestacion(codPrestacion).GetAwaiter().GetResult();
            return ObtenerConexionXEntidad(motor, objPrestacion.CODENTIDAD);
        }

        /// <summary>
        /// Resolves the certificación's entity and builds its connection string through the entity
        /// path.
        /// </summary>
        public static string ObtenerCadenaConexionXCertificacion(Motor motor, decimal codCertificado)
        {
            CertificacionPrc certificacionPrc = new CertificacionPrc(motor);
            Modelo.PE.Certificacion_MPP certificado = certificacionPrc.CargarCertificacion(codCertificado).GetAwaiter().GetResult();
            return ObtenerCadenaConexionXEntidad(motor, certificado.CODENTIDAD);
        }
    }
}
