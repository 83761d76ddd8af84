using System;
using System.Data;
using EVROLIN.HG.BD;
using ELBD = EvbeLio.EL.BD;

namespace ELProceso
{
    /// <summary>
    /// Proceso para la inscripción en programas
    /// </summary>
    public class InscripcionProgramaPrc
    {
        private InscripcionEquipoPrc prcInscripcionEquipo;
        private EvbeLio.EL.Proceso.DatoDigitalXParticipantePrc prcDatoDigital;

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
        public InscripcionProgramaPrc(Motor motor)
        {
            // Every method in this class creates and disposes of an InscripcionProgramaBD with
            // this motor.
            this.motor = motor;
        }

        /// <summary>
        /// Método para insertar una persona inscrita en el programa
        /// </summary>
        /// <param name="CodPrograma">Código del Programa</param>
        /// <param name="NumDocInscrito">Número de documento del participante</param>
        /// <param name="CodConvenio">Código de Convenio del participante</param>
        /// <param name="TipoDocumento">Tipo de documento del participante</param>
        /// <param name="CodEmpleado">Código del participante</param>
        /// <param name="Relacion">Campo que indica si es empleado o no</param>
        /// <param name="FechaInscripcion">Fecha de la inscripción del participante</param>
        /// <param name="NombreInscrito">Nombre del participante</param>
        /// <param name="CodResultado">Resultado del participante</param>
        /// <param name="Obs">Observación</param>
        /// <param name="Estado">Estado ("Inscrito") de la persona</param>
        public void Insertar(decimal CodPrograma, string NumDocInscrito, object CodConvenio, decimal TipoDocumento, decimal CodEmpleado, string Relacion, DateTime FechaInscripcion, string NombreInscrito, object CodResultado, object Obs, string Estado)
        {
            using (ELBD.InscripcionProgramaBD prcInscripcionPrograma = new ELBD.InscripcionProgramaBD(motor))
            {
                // The eleven arguments are forwarded in the declared order. CodConvenio,
                // CodResultado and Obs are objects, so the database layer decides how null or
                // DBNull is stored.
                prcInscripcionPrograma.Insertar(CodPrograma, NumDocInscrito, CodConvenio, TipoDocumento, CodEmpleado, Relacion, FechaInscripcion, NombreInscrito, CodResultado, Obs, Estado);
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
            using (ELBD.InscripcionProgramaBD prcInscripcionPrograma = new ELBD.InscripcionProgramaBD(motor))
            {
                prcInscripcionPrograma.ObtenerInfoBasicaEmpleado(codEmpleado);
                // The result is left in the Datos property of the database object, so it is read
                // before the using block disposes of that object.
                info = prcInscripcionPrograma.Datos;
            }
            return info;
        }

        /// <summary>
        /// Metodo para obtener la fecha fin Programa
        /// </summary>
        /// <param name="CodCursoCapacitacion">Código del Programa</param>
        public DateTime ObtenerFechaFinCurso(decimal CodCursoCapacitacion)
        {
            using (ELBD.InscripcionProgramaBD prcObtenerFechaFin = new ELBD.InscripcionProgramaBD(motor))
            {
                // Despite the method and parameter names, the value passed in is a program code,
                // and the end date is read with ObtenerFechaFinPrograma.
                return prcObtenerFechaFin.ObtenerFechaFinPrograma(CodCursoCapacitacion);
            }
        }

        /// <summary>
        /// Metodo para obtener la fecha de inscripcion del Programa
        /// </summary>
        /// <param name="CodRegistro">Código del Programa</param>
        /// <param name="Campo">Campo</param>
        public DateTime ObtenerFechaInscripcion(decimal CodRegistro, string Campo)
        {
            using (ELBD.InscripcionProgramaBD prcObtenerFechaFin = new ELBD.InscripcionProgramaBD(motor))
            {
                // Campo is forwarded unchanged and selects which enrolment date of the program is
                // returned.
                return prcObtenerFechaFin.ObtenerFechaInscripcion(CodRegistro, Campo);
            }
        }

        public bool ControlCupo(decimal CodPrograma)
        {
            using (ELBD.InscripcionProgramaBD prcInscripcionCursoCapacitacion = new ELBD.InscripcionProgramaBD(motor))
            {
                // Free places are checked per program only. Subprogram places are checked by
                // InscripcionSubprogramaPrc.ControlCupo, which also needs the subprogram code.
                return prcInscripcionCursoCapacitacion.ControlCupo(CodPrograma);
            }
        }

    }
}
