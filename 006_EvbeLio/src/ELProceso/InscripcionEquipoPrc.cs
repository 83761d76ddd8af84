using System;
using System.Data;
using EVROLIN.HG.BD;
using ELBD = EvbeLio.EL.BD;

namespace ELProceso
{
    /// <summary>
    /// Proceso para Inscripcion cursos de capacitacion por equipos
    /// </summary>
    public class InscripcionEquipoPrc
    {
        /// <summary>
        /// Variable privada externa del motor
        /// </summary>
        private Motor motor;

        /// <summary>
        /// Propiedad publica para el DataView 
        /// </summary>
        public DataView Datos { get; set; }

        /// <summary>
        ///  Constructor de la clase
        /// </summary>
        /// <param name="motor">Motor de base de datos</param>
        public InscripcionEquipoPrc(Motor motor)
        {
            // All queries and inserts in this class go through this motor. Each method creates and
            // disposes of its own InscripcionEquipoBD with it.
            this.motor = motor;
        }

        /// <summary>
        /// Carga los datos de los participantes
        /// </summary>
        /// <param name="codEquipo">Código del equipo</param>
        public void CargarDatosParticipantes(decimal codEquipo)
        {
            // The database object lives only for this call. Datos is the one result that survives
            // after it is disposed of.
            using (ELBD.InscripcionEquipoBD inscripcionEquipoBD = new ELBD.InscripcionEquipoBD(motor))
            {
                inscripcionEquipoBD.CargarParticipantes(codEquipo);
                // The view is taken from DataSourceParticipantes before disposal. Callers read the
                // loaded participants from Datos after this method returns, and each call replaces
                // the previous view.
                Datos = inscripcionEquipoBD.DataSourceParticipantes.DefaultView;
            }
        }

        /// <summary>
        /// Método Insertar una persona dentro de un equipo en el curso
        /// </summary>
        /// <param name="CodActividad">Código del curso</param>
        /// <param name="NumDocParticipante">Número de documento del participante</param>
        /// <param name="CodEquipo">Código del equipo</param>
        /// <param name="TipoDoc">Tipo de documento del participante</param>
        /// <param name="Participante">Número de documento del participante</param>
        /// <param name="CodEmpleado">Código del participante</param>
        /// <param name="Relacion">Campo que indica si es empleado o no</param>
        /// <param name="FechaInscripcion">Fecha de la inscripción del participante</param>
        /// <param name="Puesto">Cargo del participante</param>
        /// <param name="CodTipoActividad">Tipo de actividad</param>
        /// <param name="Rol">Columna para indicar que rol tendrán los participantes dentro del equipo</param>
        /// <param name="CodEps">EPS del participante</param>
        /// <param name="CodArl">ARL del participante</param>
        /// <param name="ContactoEmergencia">Contacto de emergencia del empresario</param>
        /// <param name="TelefonoEmergencia">Teléfono de emergencia del empresario</param>
        /// <param name="Contratista">Para indicar si es de la cuenta contratista</param>
        /// <param name="Estado">Estado ("Inscrito") de la persona</param>
        /// <param name="Origen">Campo que indica la procedencia del registro</param>
        /// <param name="Genero">Género del participante</param>
        /// <param name="CodPlanBienestar">Cod del plan de bienestar</param>
        public void Insertar(decimal CodActividad, string NumDocParticipante, object CodEquipo, decimal TipoDoc, string Participante, decimal CodEmpleado, string Relacion, DateTime FechaInscripcion, object Puesto, object CodTipoActividad, string Rol, string CodEps, object CodArl, string ContactoEmergencia, string TelefonoEmergencia, object Contratista, string Estado, string Origen, object Genero, object CodPlanBienestar)
        {
            // All twenty arguments are forwarded in the declared order. The object-typed ones are
            // passed through untyped, so the database layer decides how null or DBNull is written.
            using (ELBD.InscripcionEquipoBD inscripcionEquipoBD = new ELBD.InscripcionEquipoBD(motor))
            {
                inscripcionEquipoBD.Insertar(CodActividad, NumDocParticipante, CodEquipo, TipoDoc, Participante, CodEmpleado, Relacion, FechaInscripcion, Puesto, CodTipoActividad, Rol, CodEps, CodArl, ContactoEmergencia, TelefonoEmergencia, Contratista, Estado, Origen, Genero, CodPlanBienestar);
            }
        }

        /// <summary>
        /// Método para guardar cada equipo
        /// </summary>
        /// <param name="codActividad">Código de la actividad</param>
        /// <param name="codEquipo">Código propio del equipo</param>
        /// <param name="Equipo">Nombre del equipo</param>
        /// <param name="Estado">Estado del equipo (En preparación-Preparado)</param>
        /// <param name="FechaInscripcion">Fecha de la inscripción del equipo</param>
        /// <param name="codActividadTipo">Tipo de actividad</param>
        /// <param name="CodResponsable">Código del empleado que asumirá todo el equipo</param>
        public void InsertarEquipo(decimal codActividad, decimal codEquipo, string Equipo, string Estado, DateTime FechaInscripcion, decimal codActividadTipo, decimal CodResponsable)
        {
            using (ELBD.InscripcionEquipoBD inscripcionEquipoBD = new ELBD.InscripcionEquipoBD(motor))
            {
                // codEquipo is supplied by the caller. This method does not generate a team code,
                // so the caller must already have one that does not clash.
                inscripcionEquipoBD.InsertarEquipo(codActividad, codEquipo, Equipo, Estado, FechaInscripcion, codActividadTipo, CodResponsable);
            }
        }

        /// <summary>
        /// Método para borrar un participante
        /// </summary>
        /// <param name="codActividad">Código de la actividad</param>
        /// <param name="NumDocParticipante">Número de documento del participante</param>
        public void BorrarParticipante(decimal codActividad, string NumDocParticipante)
        {
            using (ELBD.InscripcionEquipoBD inscripcionEquipoBD = new ELBD.InscripcionEquipoBD(motor))
            {
                // The participant is identified by activity and document number, not by team. The
                // same document number in another activity is not touched.
                inscripcionEquipoBD.BorrarParticipante(codActividad, NumDocParticipante);
            }
        }

        /// <summary>
        /// Método para borrar un equipo
        /// </summary>
        /// <param name="codEquipo">Código del equipo</param>
        public void BorrarEquipo(decimal codEquipo)
        {
            // Only the team code is given. Whether the team's participants are removed as well is
            // decided by the database layer.
            using (ELBD.InscripcionEquipoBD inscripcionEquipoBD = new ELBD.InscripcionEquipoBD(motor))
            {
                inscripcionEquipoBD.BorrarEquipo(codEquipo);
            }
        }

        /// <summary>
        /// Método para obtener la informacion basica de un Participante
        /// </summary>
        /// <param name="codEmpleado">Código del Participante</param>
        /// <returns>Listado con la informacion</returns>
        public DataTable ObtenerInfoBasicaEmpleado(decimal codEmpleado)
        {
            DataTable info;
            using (ELBD.InscripcionEquipoBD inscripcionEquipoBD = new ELBD.InscripcionEquipoBD(motor))
            {
                // The result is left in the Datos property of the database object, not returned,
                // so it is captured before the using block ends.
                inscripcionEquipoBD.ObtenerInfoBasicaEmpleado(codEmpleado);
                info = inscripcionEquipoBD.Datos;
            }
            return info;
        }

        /// <summary>
        /// Método para obtener la información básica de participante por número de documento
        /// </summary>
        /// <param name="numDocumento">Número de documento</param>
        /// <param name="relacion">Relación</param>
        /// <returns>Lista con la información</returns>
        public DataTable ObtenerInfoBasicaParticipanteNum(string numDocumento, string relacion)
        {
            DataTable info;
            using (ELBD.InscripcionEquipoBD inscripcionEquipoBD = new ELBD.InscripcionEquipoBD(motor))
            {
                // This lookup is by document number and relación, for people who may have no
                // employee code. The result comes from DatosNumDocumento, not Datos.
                inscripcionEquipoBD.ObtenerInfoBasicaParticipanteNum(numDocumento, relacion);
                info = inscripcionEquipoBD.DatosNumDocumento;
            }
            return info;
        }

        /// <summary>
        /// Método para validar si la persona ya esta enlistada en el equipo
        /// </summary>
        /// <param name="codActividad">Código de la actividade</param>
        /// <param name="codEmpleado">Código del participante</param>
        /// <returns>Información de la consulta</returns>
        public DataTable ObtenerInformacionEquipo(decimal codActividad, decimal codEmpleado)
        {
            DataTable info;
            using (ELBD.InscripcionEquipoBD inscripcionEquipoBD = new ELBD.InscripcionEquipoBD(motor))
            {
                // The result is read from DatosEquipo. An empty table means no team row matched
                // this activity and employee.
                inscripcionEquipoBD.ObtenerInformacionEquipo(codActividad, codEmpleado);
                info = inscripcionEquipoBD.DatosEquipo;
            }
            return info;
        }

        /// <summary>
        /// Método para verificar que exista cupos disponibles
        /// </summary>
        /// <param name="codActividad">Código de la actividad</param>
        /// <returns>True o False</returns>
        public bool ExisteCupo(decimal codActividad)
        {
            using (ELBD.InscripcionEquipoBD inscripcionEquipoBD = new ELBD.InscripcionEquipoBD(motor))
            {
                // This checks places for participants through ControlCupoParticipantes.
                // ControlCupoEquipos below checks places for teams, so the two checks are separate
                // and both may be needed.
                return inscripcionEquipoBD.ControlCupoParticipantes(codActividad);
            }
        }

        /// <summary>
        /// Método para Obtener la categoria
        /// </summary>
        /// <param name="codActividad">Código de la actividad</param>
        /// <returns>La categoria de una actividad</returns>
        public string ObtenerCategoria(decimal codActividad)
        {
            using (ELBD.InscripcionEquipoBD cargarCategoria = new ELBD.InscripcionEquipoBD(motor))
            {
                // The category string is returned exactly as the database layer gives it. No
                // validation is applied here.
                return cargarCategoria.ObtenerCategoria(codActividad);
            }
        }

        /// <summary>
        /// Método para obtener la plantilla de documentos soportes de una actividad
        /// </summary>
        /// <param name="codActividad">Código de la actividad</param>
        /// <returns>Documentos soportes</returns>
        public string ObtenerDocumentosSoporteActividad(decimal codActividad)
        {
            using (ELBD.InscripcionEquipoBD cargarCategoria = new ELBD.InscripcionEquipoBD(motor))
            {
                // The support-document template is returned as a single string from
                // DocumentosSoporteActividad.
                return cargarCategoria.DocumentosSoporteActividad(codActividad);
            }
        }

        /// <summary>
        /// Método para obtener datos de una actividad la población objeto
        /// </summary>
        /// <param name="codActividad">Código de la actividad</param>
        /// <param name="ValorVerificar">Para validar si es cargo, dependencia o nivel de contratación</param>
        /// <returns>Cargo, dependencia o nivel de contratación dependiendo de lo enviado en el parámetro ValorVerificar</returns>
        public string VerificarPoblacionObjeto(decimal codActividad, string ValorVerificar)
        {
            using (ELBD.InscripcionEquipoBD consultarDatos = new ELBD.InscripcionEquipoBD(motor))
            {
                // ValorVerificar is forwarded unchanged. The meaning of the returned string
                // (position, department or hiring level) depends entirely on which value is sent.
                return consultarDatos.VerificarPoblacionObjeto(codActividad, ValorVerificar);
            }
        }

        /// <summary>
        /// Método para obtener el tipo de la actividad actividad
        /// </summary>
        /// <param name="codActividad">Código de la actividad</param>
        /// <returns>El Tipo de la actividad</returns>
        public decimal ObtenerActividadTipo(decimal codActividad)
        {
            using (ELBD.InscripcionEquipoBD consultarTipoActividad = new ELBD.InscripcionEquipoBD(motor))
            {
                // The activity type comes back as a decimal code and is used as CodTipoActividad
                // or codActividadTipo when inserting.
                return consultarTipoActividad.ObtenerActividadTipo(codActividad);
            }
        }

        /// <summary>
        /// Método para Obtener el plan de bienestar de la actividad
        /// </summary>
        /// <param name="codActividad">Código de la actividad</param>
        /// <returns>El plan de bienestar de la actividad</returns>
        public decimal ObtenerPlanBienestarActividad(decimal codActividad)
        {
            using (ELBD.InscripcionEquipoBD consultarPlanBienestar = new ELBD.InscripcionEquipoBD(motor))
            {
                // The wellness-plan code returned here matches the CodPlanBienestar parameter of
                // Insertar.
                return consultarPlanBienestar.ObtenerPlanBienestarActividad(codActividad);
            }
        }

        /// <summary>
        /// Método para obtener si es posible definir equipos
        /// </summary>
        /// <param name="codActividad">Código de la actividad</param>
        /// <returns>Datos encontrados</returns>
        public DataTable ObtenerDefinirEquipo(decimal codActividad)
        {
            DataTable info;
            using (ELBD.InscripcionEquipoBD inscripcionEquipoBD = new ELBD.InscripcionEquipoBD(motor))
            {
                // The result is read from DatosDefinirEquipo. Callers inspect the returned rows to
                // decide whether teams can be defined for the activity.
                inscripcionEquipoBD.ObtenerDefinirEquipo(codActividad);
                info = inscripcionEquipoBD.DatosDefinirEquipo;
            }
            return info;
        }

        /// <summary>
        /// Método para obtener la cantidad de participantes agregados en equipos
        /// </summary>
        /// <param name="codEmpleado">Código del Participante</param>
        /// <returns>Cantidad encontrada</returns>
        public int CantidadParticipantesEquipo(decimal codEmpleado)
        {
            using (ELBD.InscripcionEquipoBD inscripcionEquipoBD = new ELBD.InscripcionEquipoBD(motor))
            {
                // The count is keyed only by codEmpleado, with no activity code. It therefore
                // covers every team this employee is linked to.
                return inscripcionEquipoBD.CantidadParticipantesEquipo(codEmpleado);
            }
        }

        /// <summary>
        /// Método para validar que el participante no se pueda volver a inscribir en el equipo
        /// </summary>
        /// <param name="CodActividad">Código de la Actividad</param>
        /// <param name="NumDocParticipante">Número de documento del participante</param>
        /// <returns>True o en caso contrario False dependiendo de la busqueda</returns>
        public bool ExisteParticipanteEquipo(decimal CodActividad, string NumDocParticipante)
        {
            using (ELBD.InscripcionEquipoBD inscripcionEquipoBD = new ELBD.InscripcionEquipoBD(motor))
            {
                // This is checked by activity and document number, the same pair
                // BorrarParticipante uses. Call it before Insertar so the same person is not
                // enrolled twice in a team.
                return inscripcionEquipoBD.ExisteParticipanteEquipo(CodActividad, NumDocParticipante);
            }
        }

        /// <summary>
        /// Método para validar que no exista el mismo equipo
        /// </summary>
        /// <param name="CodActividad">Código de la Actividad</param>
        /// <param name="NombreEquipo">Nombre del equipo a evaluar</param>
        /// <returns>El código del equipo encontrado dependiendo de la busqueda</returns>
        public string ExisteEquipo(decimal CodActividad, string NombreEquipo)
        {
            using (ELBD.InscripcionEquipoBD inscripcionEquipoBD = new ELBD.InscripcionEquipoBD(motor))
            {
                // The matching team's code is returned as a string rather than a bool. Callers
                // must test the returned value to learn whether a team with that name already
                // exists in the activity.
                return inscripcionEquipoBD.ExisteEquipo(CodActividad, NombreEquipo);
            }
        }

        /// <summary>
        /// Método para verificar que exista cupos disponibles en la creación de equipos para la actividad
        /// </summary>
        /// <param name="CodActividad">Código de la Actividad</param>
        /// <returns>True si se cumple o en caso contrario False</returns>
        public bool ControlCupoEquipos(decimal CodActividad)
        {
            using (ELBD.InscripcionEquipoBD inscripcionEquipoBD = new ELBD.InscripcionEquipoBD(motor))
            {
                // This checks free places for creating teams in the activity, separately from
                // ExisteCupo, which checks participant places.
                return inscripcionEquipoBD.ControlCupoEquipos(CodActividad);
            }
        }

        /// <summary>
        /// Método que obtiene el código del equipo
        /// </summary>
        /// <param name="CodActividad">Código de la Actividad</param>
        /// <param name="CodEmpleado">Código del Participante</param>
        /// <returns>El código del equipo</returns>
        public decimal ObtenerCodigoEquipo(decimal CodActividad, decimal CodEmpleado)
        {
            using (ELBD.InscripcionEquipoBD inscripcionEquipoBD = new ELBD.InscripcionEquipoBD(motor))
            {
                // The team code is looked up by activity and employee. Only one decimal is
                // returned, so one team per employee per activity is expected.
                return inscripcionEquipoBD.ObtenerCodigoEquipo(CodActividad, CodEmpleado);
            }
        }

        /// <summary>
        /// Método para validar que la actividad este vigente
        /// </summary>
        /// <param name="CodActividad">Código de la Actividad</param>
        /// <returns>True o en caso contrario False dependiendo de la busqueda</returns>
        public bool VigenciaActividad(decimal CodActividad)
        {
            using (ELBD.InscripcionEquipoBD inscripcionEquipoBD = new ELBD.InscripcionEquipoBD(motor))
            {
                // Validity is decided by the database layer. This class does not compare dates
                // itself.
                return inscripcionEquipoBD.VigenciaActividad(CodActividad);
            }
        }

        /// <summary>
        /// Método para validar la categoría
        /// </summary>
        /// <param name="NumDocumento">Número de documento del participante</param>
        /// <param name="CodActividad">Código de la actividad</param>
        public bool ValidarCategoriaEmpleado(string NumDocumento, decimal CodActividad)
        {
            using (ELBD.InscripcionEquipoBD inscripcionEquipoBD = new ELBD.InscripcionEquipoBD(motor))
            {
                // Eligibility is checked by document number against the activity's category. A
                // false result means the person does not fit the category.
                return inscripcionEquipoBD.ValidarCategoriaEmpleado(NumDocumento, CodActividad);
            }
        }

        /// <summary>
        /// Método para validar la categoria del género
        /// </summary>
        /// <param name="Genero">Género del participante</param>
        /// <param name="CodActividad">Código de la actividad</param>
        public bool ValidarCategoriaGenero(string Genero, decimal CodActividad)
        {
            using (ELBD.InscripcionEquipoBD inscripcionEquipoBD = new ELBD.InscripcionEquipoBD(motor))
            {
                // This is the gender counterpart of ValidarCategoriaEmpleado. Genero is forwarded
                // unchanged, so its format must match what the database layer compares.
                return inscripcionEquipoBD.ValidarCategoriaGenero(Genero, CodActividad);
            }
        }

        /// <summary>
        /// Método para obtener la fecha fin de la actividad
        /// </summary>
        /// <param name="CodActividad">Código de la actividad</param>
        public DateTime ObtenerFechaFinActividad(decimal CodActividad)
        {
            using (ELBD.InscripcionEquipoBD obtenerFechaFin = new ELBD.InscripcionEquipoBD(motor))
            {
                return obtenerFechaFin.ObtenerFechaFinActividad(CodActividad);
            }
        }

        /// <summary>
        /// Método para obtener la fecha de inscripcion inicial
        /// </summary>
        /// <param name="CodActividad">Código de la actividad</param>
        public DateTime ObtenerFechaInscripcionActividadActividad(decimal CodActividad, string Fecha)
        {
            using (ELBD.InscripcionEquipoBD obtenerFechaIncripcion = new ELBD.InscripcionEquipoBD(motor))
            {
                // Fecha is forwarded unchanged and chooses which enrolment date of the activity is
                // returned.
                return obtenerFechaIncripcion.ObtenerFechaInscripcionActividadActividad(CodActividad, Fecha);
            }
        }
    }
}
