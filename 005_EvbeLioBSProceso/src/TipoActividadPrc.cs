/*
 * Lists and deletes activity types through ActividadTipoBD. CargarGrid uses the instance created
 * in the constructor and released in Dispose. Eliminar builds a separate one from Motor.
 */
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.BS.BD;

namespace EvbeLio.BS.Proceso
{
    public class TipoActividadPrc : BasePrc
    {
        private ActividadTipoBD bdActividadTipo;

        public TipoActividadPrc(Motor MotorBD) : base(MotorBD) { bdActividadTipo = new ActividadTipoBD(MotorBD); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdActividadTipo.Dispose();
            }
            bdActividadTipo = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// CodActividadGrupo is typed as object, so any value is passed to
        /// ActividadTipoBD.CargarGrid as is.
        /// </summary>
        public IDbCommand CargarGrid(object CodActividadGrupo, string Nombre)
        {
            return bdActividadTipo.CargarGrid(CodActividadGrupo, Nombre);
        }

        public void Eliminar(decimal CodActividadTipo)
        {
            // A new local instance, not the field, runs the delete.
            ActividadTipoBD bdActividadTipo = new ActividadTipoBD(Motor);
            bdActividadTipo.Borrar(CodActividadTipo);
        }
    }
}
