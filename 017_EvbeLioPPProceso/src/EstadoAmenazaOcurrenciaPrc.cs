/*
 * Lists ocurrencias in their states for an employee and an ocurrencia code, and updates an
 * ocurrencia state, both through EstadoAmenazaOcurrenciaBD. Each call opens and disposes its own
 * database object, and the stored _motor is not read by either method.
 */
using System.Collections.Generic;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.Proceso
{
    public class EstadoAmenazaOcurrenciaPrc : BasePrc
    {

        private readonly Motor _motor;
        public EstadoAmenazaOcurrenciaPrc(Motor MotorPrc)
                          : base(MotorPrc)
        {
            _motor = MotorPrc;
        }

        /// <summary>
        /// Se obtiene el listado de ocurrencias en diferentes estados  
        /// </summary>
        public List<EstadoOcurrencia_M> ObtenerListaOcurrencia(decimal codEmpleado, decimal codOcurrencia)
        {
            using (var outEstadoBD = new EstadoAmenazaOcurrenciaBD(Motor))
            {
                return outEstadoBD.ObtenerListaOcurrencia(codEmpleado, codOcurrencia);
            }
        }

        /// <summary>
        /// Returns the database layer's boolean result unchanged, so the caller decides what a
        /// false update means.
        /// </summary>
        public bool ActualizarOcurrencia(decimal estadoOcurrencia)
        {
            using (var outEstadoBD = new EstadoAmenazaOcurrenciaBD(Motor))
            {
                return outEstadoBD.ActualizarOcurrencia(estadoOcurrencia);
            }
        }

    }
}
