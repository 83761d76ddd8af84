/*
 * Forwards training-course registration work to the database layer. Each method builds a new
 * InscripcionCursoCapacitacionBD on the shared motor, makes one call, and disposes it when the
 * using block ends. No state passes between calls apart from the motor, so the methods can be
 * called in any order. Reads return the BD result directly, except the employee lookup, which
 * returns a table taken from a BD property.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace ELProceso
{
    public class InscripcionCursoCapacitacionPrc
    {
        private InscripcionEquipoPrc prcInscripcionEquipo;
        private EvbeLio.EL.Proceso.DatoDigitalXParticipantePrc prcDatoDigital;

        /// <summary>
        /// Database engine given to the constructor and passed to every BD object created below.
        /// </summary>
        private Motor motor;

        public DataView Datos { get; set; }

        public InscripcionCursoCapacitacionPrc(Motor motor)
        {
            this.motor = motor;
        }

        public void Insertar(decimal CodCursoCapacitacion, decimal Fila, decimal CodEmpleado, decimal TipoDocumento, string NumDocumento, string Participante, string Relacion, DateTime FechaInscripcion, string CodResultado, object Obs, string Estado)
        {
            using (EvbeLio.EL.BD.InscripcionCursoCapacitacionBD prcInscripcionCursoCapacitacion = new EvbeLio.EL.BD.InscripcionCursoCapacitacionBD(motor))
            {
                prcInscripcionCursoCapacitacion.Insertar(CodCursoCapacitacion, Fila, CodEmpleado, TipoDocumento, NumDocumento, Participante, Relacion, FechaInscripcion, CodResultado, Obs, Estado);
            }
        }

        public bool VigenciaCursoCapacitacion(decimal CodActividad)
        {
            using (EvbeLio.EL.BD.InscripcionCursoCapacitacionBD prcInscripcionCursoCapacitacion = new EvbeLio.EL.BD.InscripcionCursoCapacitacionBD(motor))
            {
                return prcInscripcionCursoCapacitacion.VigenciaCursoCapacitacion(CodActividad);
            }
        }

        /// <summary>
        /// Works in two steps: the BD call fills its Datos table, which is captured before the
        /// using block disposes the BD object and is returned afterwards.
        /// </summary>
        public DataTable ObtenerInfoBasicaEmpleado(decimal codEmpleado)
        {
            DataTable info;
            using (EvbeLio.EL.BD.InscripcionCursoCapacitacionBD prcInscripcionCursoCapacitacion = new EvbeLio.EL.BD.InscripcionCursoCapacitacionBD(motor))
            {
                prcInscripcionCursoCapacitacion.ObtenerInfoBasicaEmpleado(codEmpleado);
                info = prcInscripcionCursoCapacitacion.Datos;
            }
            return info;
        }

        /// <summary>
        /// Returns the BD layer's end date for the course code as it comes, with no check here.
        /// </summary>
        public DateTime ObtenerFechaFinCurso(decimal CodCursoCapacitacion)
        {
            using (EvbeLio.EL.BD.InscripcionCursoCapacitacionBD prcObtenerFechaFin = new EvbeLio.EL.BD.InscripcionCursoCapacitacionBD(motor))
            {
                return prcObtenerFechaFin.ObtenerFechaFinCurso(CodCursoCapacitacion);
            }
        }

        /// <summary>
        /// Campo is forwarded unchanged, and the BD layer decides how it picks the date.
        /// </summary>
        public DateTime ObtenerFechaCursoInscripcion(decimal CodCursoCapacitacion, string Campo)
        {
            using (EvbeLio.EL.BD.InscripcionCursoCapacitacionBD prcObtenerFechaFin = new EvbeLio.EL.BD.InscripcionCursoCapacitacionBD(motor))
            {
                return prcObtenerFechaFin.ObtenerFechaCursoInscripcion(CodCursoCapacitacion, Campo);
            }
        }


        /// <summary>
        /// Passes the BD layer's capacity answer straight to the caller; this class adds no rule of
        /// its own.
        /// </summary>
        public bool ControlCupo(decimal CodCursoCapacitacion)
        {
            using (EvbeLio.EL.BD.InscripcionCursoCapacitacionBD prcInscripcionCursoCapacitacion = new EvbeLio.EL.BD.InscripcionCursoCapacitacionBD(motor))
            {
                return prcInscripcionCursoCapacitacion.ControlCupo(CodCursoCapacitacion);
            }
        }
    }
}
