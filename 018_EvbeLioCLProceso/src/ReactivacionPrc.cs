/*
 * Wraps ReactivacionBD for one NumVinculacion. NovedadesPeriodicas loads rows into the database
 * object held in a field and returns that object's table. ActualizarNovedadCancelada forwards an
 * update only when a date is given. ObtenerFechaIniFrecuencia uses its own short-lived
 * ReactivacionBD.
 */
using System;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;

namespace EvbeLio.CL.Proceso
{
    public class ReactivacionPrc: BasePrc
    {
        /// <summary>
        /// Shared by NovedadesPeriodicas and ActualizarNovedadCancelada, so each
        /// NovedadesPeriodicas call refreshes what this object holds before its table is returned.
        /// </summary>
        private ReactivacionBD bdReactivacionNov;


        public ReactivacionPrc(Motor MotorBD)
            : base(MotorBD)
        {
            this.bdReactivacionNov = new ReactivacionBD(MotorBD);
        }

        public ReactivacionNovDs.ReactivacionNovDataTable NovedadesPeriodicas(decimal dNumVinculacion)
        {
            this.bdReactivacionNov.Seleccionar(dNumVinculacion);
            return this.bdReactivacionNov.NovedadesPeriodicas;
        }

        public void ActualizarNovedadCancelada(decimal NumVinculacion, string CodConcepto, decimal SecNovPeriodica, object Fecha, string Obs)
        {
            // A null Fecha makes the call a silent no-op. DBNull.Value is not null, so it is
            // forwarded.
            if (Fecha != null)
            {
                this.bdReactivacionNov.ActualizarNovedadCancelada(NumVinculacion, CodConcepto, SecNovPeriodica, Fecha, Obs);
            }
        }

        public DateTime ObtenerFechaIniFrecuencia(decimal NumVinculacion)
        {
            // This object is separate from the field's and is disposed as soon as the date is
            // returned.
            using (ReactivacionBD bdReactivacion = new ReactivacionBD(this.Motor))
                return bdReactivacion.ObtenerFechaIniFrecuencia(NumVinculacion);
        }

    }
}
