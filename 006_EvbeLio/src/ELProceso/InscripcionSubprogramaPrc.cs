using System;
using System.Data;
using EVROLIN.HG.BD;
using ELBD = EvbeLio.EL.BD;

namespace ELProceso
{
    /// <summary>
    /// Proceso para la inscripción en subprogramas
    /// </summary>
    public class InscripcionSubprogramaPrc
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
        public InscripcionSubprogramaPrc(Motor motor)
        {
            // Every method in this class creates and disposes of an InscripcionSubprogramaBD with
            // this motor.
            this.motor = motor;
        }

        /// <summary>
        /// Método para insertar una persona inscrita en el subprograma
        /// </summary>
        /// <param name="CodPrograma">Código del Programa</param>
        /// <param name="CodSubPrograma">Código del Subprograma</param>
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
        public void Insertar(decimal CodPrograma, decimal CodSubPrograma, string NumDocInscrito, object CodConvenio, decimal TipoDocumento, decimal CodEmpleado, string Relacion, DateTime FechaInscripcion, string NombreInscrito, object CodResultado, object Obs, string Estado)
        {
            using (ELBD.InscripcionSubprogramaBD prcInscripcionSubprograma = new ELBD.InscripcionSubprogramaBD(motor))
            {
                // Both the program code and the subprogram code are stored with the enrolment. The
                // subprogram is not enough to identify it alone.
                prcInscripcionSubprograma.Insertar(CodPrograma, CodSubPrograma, NumDocInscrito, CodConvenio, TipoDocumento, CodEmpleado, Relacion, FechaInscripcion, NombreInscrito, CodResultado, Obs, Estado);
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
            using (ELBD.InscripcionSubprogramaBD prcInscripcionSubprograma = new ELBD.InscripcionSubprogramaBD(motor))
            {
                prcInscripcionSubprograma.ObtenerInfoBasicaEmpleado(codEmpleado);
                // The result is left in the Datos property of the database object, so it is read
                // before the using block disposes of that object.
                info = prcInscripcionSubprograma.Datos;
            }
            return info;
        }

        /// <summary>
        /// Metodo para obtener la fecha fin Subprograma
        /// </summary>
        /// <param name="CodCursoCapacitacion">Código del Subprograma</param>
        public DateTime ObtenerFechaFinCurso(decimal CodCursoCapacitacion)
        {
            using (ELBD.InscripcionSubprogramaBD prcObtenerFechaFin = new ELBD.InscripcionSubprogramaBD(motor))
            {
                // Despite the method and parameter names, the value passed in is a subprogram
                // code, and the end date is read with ObtenerFechaFinSubPrograma.
                return prcObtenerFechaFin.ObtenerFechaFinSubPrograma(CodCursoCapacitacion);
            }
        }

        /// <summary>
        /// Metodo para obtener la fecha de inscripcion del Subprograma
        /// </summary>
        /// <param name="CodRegistro">Código del Subprograma</param>
        /// <param name="Campo">Campo</param>
        public DateTime ObtenerFechaInscripcion(decimal CodRegistro, string Campo)
        {
            using (ELBD.InscripcionSubprogramaBD prcObtenerFechaFin = new ELBD.InscripcionSubprogramaBD(motor))
            {
                // Campo is forwarded unchanged and selects which enrolment date of the subprogram
                // is returned.
                return prcObtenerFechaFin.ObtenerFechaInscripcion(CodRegistro, Campo);
            }
        }

        public string ObtenerCodPrograma(decimal codSubprograma)
        {
            using (ELBD.InscripcionSubprogramaBD prcObtenerCod = new ELBD.InscripcionSubprogramaBD(motor))
            {
                // The parent program code comes back as a string, not a decimal. Callers convert
                // it before passing it to Insertar or ControlCupo.
                return prcObtenerCod.ObtenerCodPrograma(codSubprograma);
            }
        }

        public bool ControlCupo(decimal CodPrograma, decimal CodSubPrograma)
        {
            using (ELBD.InscripcionSubprogramaBD prcInscripcionCursoCapacitacion = new ELBD.InscripcionSubprogramaBD(motor))
            {
                // Free places are checked for the program and subprogram pair. Passing a
                // subprogram with the wrong program code checks a different pair.
                return prcInscripcionCursoCapacitacion.ControlCupo(CodPrograma, CodSubPrograma);
            }
        }

    }
}
