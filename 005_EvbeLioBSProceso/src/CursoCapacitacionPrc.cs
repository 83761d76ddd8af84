/*
 * Forwards training-course filtering, insertion, update and deletion to CursoCapacitacionBD. The
 * class keeps no field. Each method builds its own CursoCapacitacionBD from the base class's
 * Motor, makes one call and passes the arguments through without checks or conversion, so all
 * rules on the values live in the BD layer. CargarFiltro returns an unexecuted command for the
 * caller to run.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.BS.BD;


namespace EvbeLio.BS.Proceso
{
    
    public class CursoCapacitacionPrc : BasePrc
    {

        /// <summary>
        /// No state beyond the base class; every operation gets its data access object at call
        /// time.
        /// </summary>
        public CursoCapacitacionPrc(Motor MotorBD) : base(MotorBD) { }

        /// <summary>
        /// FechaHoraIni and FechaHoraFin are typed as object, unlike the DateTime dates of
        /// Insertar, so a caller can pass a non-date value for an open bound; how it is read is up
        /// to CursoCapacitacionBD. CodCursoTipo is a string here but a decimal in Insertar and
        /// Actualizar.
        /// </summary>
        public IDbCommand CargarFiltro(string CursoCapacitacion, 
                                        decimal CodAreaConocimiento, 
                                        string CodModalidadAcademica, 
                                        decimal CodCiudad, 
                                        decimal CodEmpleadoResponsable, 
                                        string CodEstado, 
                                        object FechaHoraIni, 
                                        object FechaHoraFin, 
                                        decimal CodMedidaTiempo, 
                                        string CodCursoTipo)
        {
            // A new instance per call, so no state is carried between calls.
            CursoCapacitacionBD bdCursoCapacitacion = new CursoCapacitacionBD(Motor);
            IDbCommand Cmd = bdCursoCapacitacion.CargarFiltro(CursoCapacitacion, CodAreaConocimiento, CodModalidadAcademica, CodCiudad, CodEmpleadoResponsable, CodEstado, FechaHoraIni, FechaHoraFin, CodMedidaTiempo, CodCursoTipo);
            return Cmd;
        }

        public void Borrar(decimal CodCursoCapacitacion)
        {
            CursoCapacitacionBD bdCursoCapacitacion = new CursoCapacitacionBD(Motor);
            bdCursoCapacitacion.Borrar(CodCursoCapacitacion);
        }

        /// <summary>
        /// All 23 arguments are passed by position in the same order as the parameter list. Many
        /// neighbours share a type, such as CostoTotal and CostoIndividual, or FechaHoraIni and
        /// FechaHoraFin, so swapping two of them still compiles but stores the values in the wrong
        /// columns.
        /// </summary>
        public void Insertar(decimal CodCursoCapacitacion,
                                        string CursoCapacitacion,
                                        decimal CodInstitucion,
                                        decimal CodAreaConocimiento, 
                                        string CodModalidadAcademica, 
                                        decimal CodCiudad, 
                                        decimal CodEmpleadoResponsable, 
                                        string Lugar,
                                        decimal Cupo,
                                        decimal Nivel,
                                        decimal CostoTotal,
                                        decimal CostoIndividual,
                                        string CodEstado, 
                                        DateTime FechaHoraIni, 
                                        DateTime FechaHoraFin, 
                                        decimal Intensidad, 
                                        decimal CodMedidaTiempo, 
                                        object CalificacionCurso, 
                                        object Obs, 
                                        string Acredita,
                                        string ActualizaHojaVida,
                                        decimal CodCursoTipo,
                                        string Publicar
)
        {
            CursoCapacitacionBD bdCursoCapacitacion = new CursoCapacitacionBD(Motor);
            bdCursoCapacitacion.Insertar(CodCursoCapacitacion, CursoCapacitacion, CodInstitucion, CodAreaConocimiento, CodModalidadAcademica, CodCiudad, CodEmpleadoResponsable, Lugar, Cupo, Nivel, CostoTotal, CostoIndividual, CodEstado, FechaHoraIni, FechaHoraFin, Intensidad, CodMedidaTiempo, CalificacionCurso, Obs, Acredita, ActualizaHojaVida, CodCursoTipo, Publicar);
        }

        /// <summary>
        /// Takes the same parameter list, in the same order, as Insertar, and CodCursoCapacitacion
        /// is the first argument. When a parameter is added, both methods and both BD calls have to
        /// change together to keep the positions in line.
        /// </summary>
        public void Actualizar(decimal CodCursoCapacitacion,
                                        string CursoCapacitacion,
                                        decimal CodInstitucion,
                                        decimal CodAreaConocimiento, 
                                        string CodModalidadAcademica, 
                                        decimal CodCiudad, 
                                        decimal CodEmpleadoResponsable, 
                                        string Lugar,
                                        decimal Cupo,
                                        decimal Nivel,
                                        decimal CostoTotal,
                                        decimal CostoIndividual,
                                        string CodEstado, 
                                        DateTime FechaHoraIni, 
                                        DateTime FechaHoraFin, 
                                        decimal Intensidad, 
                                        decimal CodMedidaTiempo, 
                                        object CalificacionCurso, 
                                        object Obs, 
                                        string Acredita,
                                        string ActualizaHojaVida,
                                        decimal CodCursoTipo,
                                        string Publicar)
        {
            CursoCapacitacionBD bdCursoCapacitacion = new CursoCapacitacionBD(Motor);
            bdCursoCapacitacion.Actualizar(CodCursoCapacitacion, CursoCapacitacion, CodInstitucion, CodAreaConocimiento, CodModalidadAcademica, CodCiudad, CodEmpleadoResponsable, Lugar, Cupo, Nivel, CostoTotal, CostoIndividual, CodEstado, FechaHoraIni, FechaHoraFin, Intensidad, CodMedidaTiempo, CalificacionCurso, Obs, Acredita, ActualizaHojaVida, CodCursoTipo, Publicar);
        }
    }
}
