using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.FD.Proceso
{
    /// <summary>
    /// PINs that let an employee request a paid report (certificate) in the employee portal: each PIN (PIN_TFD) serves one
    /// report once; using it records when, by whom and for which report.
    /// </summary>
    public class PinPrc : IDisposable
    {
        private Motor _motor;

        public PinPrc(Motor motor)
        {
            _motor = motor;
        }

        /// <summary>True when the PIN exists for the report and has not been used; otherwise ApplicationException.</summary>
        public bool ValidarPin(string pin, decimal codReporte)
        {
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = _motor.CrearCommand(cn))
            {
                dc.CommandText = "SELECT COUNT(*) FROM PIN_TFD WHERE PIN = " + _motor.CrearParam(dc, "pin", pin)
                    + " AND CODREPORTE = " + _motor.CrearParam(dc, "codReporte", codReporte) + " AND FECHAUSO IS NULL";
                if (Convert.ToDecimal(_motor.LeerEscalar(dc, 0m)) == 0)
                    throw new ApplicationException("El Pin no es válido o ya fue usado para este reporte");
                return true;
            }
        }

        /// <summary>Marks the PIN as used for the report by the employee at fechaUso.</summary>
        public void UsarPin(string pin, DateTime fechaUso, decimal codEmpleado, decimal codReporte)
        {
            using (IDbConnection cn = _motor.CrearConnection())
            using (IDbCommand dc = _motor.CrearCommand(cn))
            {
                dc.CommandText = "UPDATE PIN_TFD SET FECHAUSO = " + _motor.CrearParam(dc, "fechaUso", fechaUso)
                    + ", CODEMPLEADO = " + _motor.CrearParam(dc, "codEmpleado", codEmpleado)
                    + " WHERE PIN = " + _motor.CrearParam(dc, "pin", pin) + " AND CODREPORTE = " + _motor.CrearParam(dc, "codReporte", codReporte)
                    + " AND FECHAUSO IS NULL";
                _motor.EjecutarNoQuery(dc);
            }
        }

        public void Dispose()
        {
        }
    }
}
