using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.AH.BD
{
    /// <summary>
    /// BD de PeriodoHorasExtras_TH: periodos de horas extras por tipo de jornada (D diurna, N nocturna) con su limite de horas.
    /// NovOcasionalPrc lo usa para topar las horas extras registradas en el periodo de la fecha de ocurrencia.
    /// </summary>
    public class PeriodoHorasExtrasBD : BaseBD
    {
        private PeriodoHorasExtrasDs dsPeriodoHorasExtras;

        public PeriodoHorasExtrasBD(Motor MotorBD) : base(MotorBD)
        {
            dsPeriodoHorasExtras = new PeriodoHorasExtrasDs();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                dsPeriodoHorasExtras.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Periodo de horas extras de la jornada dada que contiene la fecha; null si no hay ninguno.
        /// </summary>
        public PeriodoHorasExtrasDs.PERIODOHORASEXTRAS_THRow ObtenerPeriodoLimite(DateTime Fecha, string TipoJornada)
        {
            IDbCommand dc = Motor.CrearCommand(Motor.CrearConnection());
            dc.CommandText = "Select FECHAINICIAL, FECHAFINAL, TIPOJORNADA, LIMITEDEHORAS From PERIODOHORASEXTRAS_TH Where "
                + Motor.CrearParam(dc, "Fecha", Fecha.Date) + " Between FECHAINICIAL And FECHAFINAL And TIPOJORNADA = " + Motor.CrearParam(dc, "TipoJornada", TipoJornada);
            Motor.CargarDatos(dsPeriodoHorasExtras.PERIODOHORASEXTRAS_TH, dc);
            return dsPeriodoHorasExtras.PERIODOHORASEXTRAS_TH.Rows.Count == 0 ? null : dsPeriodoHorasExtras.PERIODOHORASEXTRAS_TH[0];
        }
    }
}
