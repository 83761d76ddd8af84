/*
 * Process wrapper around ActividadGrupoBD: the constructor creates one data object over the motor,
 * CargarGrid returns its grid command, and Dispose releases it before the base class.
 */
using EvbeLio.BS.BD;
using EVROLIN.HG.BD;
using System;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;


namespace EvbeLio.BS.Proceso
{
    public class TipoProgramaPrc : BasePrc
    {
        private ActividadGrupoBD bdActividadGrupo;

        public TipoProgramaPrc(Motor MotorBD) : base(MotorBD)
        {
            bdActividadGrupo = new ActividadGrupoBD(MotorBD);
        }

        /// <summary>
        /// The data object is disposed only when disposing is true, but the field is cleared either
        /// way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdActividadGrupo.Dispose();
            }
            bdActividadGrupo = null;
            base.Dispose(disposing);
        }

        public IDbCommand CargarGrid(string CodActividadGrupo, string Nombre)
        {
            return bdActividadGrupo.CargarGrid(CodActividadGrupo, Nombre);
        }

        /// <summary>
        /// Deletes through a separate ActividadGrupoBD built on this.Motor, not the field.
        /// </summary>
        public void Eliminar(Decimal CodActividadGrupo)
        {
            ActividadGrupoBD bdActividadGrupo = new ActividadGrupoBD(this.Motor);
            bdActividadGrupo.Borrar(CodActividadGrupo);
        }



    }
}
