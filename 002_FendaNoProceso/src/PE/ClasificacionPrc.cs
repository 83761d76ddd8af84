/*
 * Provides the classification list: CargaClasificacion creates a new ClasificacionBD on this Motor
 * for each call and returns its result unchanged.
 */
using FendaNo.BD;
using FendaNo.BD.PE;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Proceso;
using System.Collections.Generic;

namespace FendaNo.Proceso.PE
{
    public class ClasificacionPrc : BasePrc
    {
        public ClasificacionPrc(Motor motor) : base(motor){}

        public List<Clasificacion_MPE> CargaClasificacion()
        {
            ClasificacionBD clasificacionBD = new ClasificacionBD(this.Motor);
            return clasificacionBD.CargaClasificacion();
        }
    }
}
