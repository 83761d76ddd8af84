/*
 * Forwards periodicity records, each with a string Llave, a frequency, a time unit and an
 * execution date, to a PeriodicidadBD that is created in the constructor and released in Dispose.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EVROLIN.HG.Proceso
{
    public class PeriodicidadPrc : BasePrc
    {
        #region Propiedades
        PeriodicidadBD bdPeriodicidad;
        #endregion

        #region Constructor
        public PeriodicidadPrc(Motor MotorBD)
            : base(MotorBD)
        {
            bdPeriodicidad = new PeriodicidadBD(MotorBD);
        }
        #endregion

        #region Destructor
        /// <summary>
        /// The BD object is disposed only when disposing is true, but the field is cleared in both
        /// cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdPeriodicidad.Dispose();
            }

            bdPeriodicidad = null;

            base.Dispose(disposing);
        }
        #endregion

        #region Métodos

        public void Insertar(string Llave, decimal Frecuencia, string UnidadTiempo, DateTime FechaEjecucion)
        {
            bdPeriodicidad.Insertar(Llave, Frecuencia, UnidadTiempo, FechaEjecucion);
        }

        public void Modificar(string Llave, decimal Frecuencia, string UnidadTiempo, DateTime FechaEjecucion)
        {
            bdPeriodicidad.Modificar(Llave, Frecuencia, UnidadTiempo, FechaEjecucion);
        }

        public IDbCommand CargarFiltro(object Llave)
        {
            // Uses its own PeriodicidadBD rather than the shared field. Llave is converted with
            // ToString, so a null Llave throws NullReferenceException.
            PeriodicidadBD prG = new PeriodicidadBD(Motor);
            return prG.CargarFiltro(Llave.ToString());
        }
        #endregion
    }
}
