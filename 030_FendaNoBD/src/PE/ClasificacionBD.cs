/*
 * Loads every Clasificacion_MPE row through the PE context taken from the Motor and returns them
 * as a list.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;

using System.Collections.Generic;
using System.Linq;

namespace FendaNo.BD.PE
{
    public class ClasificacionBD : BaseBD
    {
        private readonly PEContexto _contexto;
        public ClasificacionBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }
        public List<Clasificacion_MPE> CargaClasificacion()
        {
            // ToList runs the query immediately, so callers get loaded rows rather than a deferred
            // query.
            var clasificaciones = _contexto.Clasificacion_MPE.ToList();
            return clasificaciones;
        }
    }
}
