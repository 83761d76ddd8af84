/*
 * Builds the audit-log filter command by passing user, employee, date range, action and module
 * criteria to an AuditoriaBD; the date bounds are objects and go through untouched.
 */
using EVROLIN.HG.BD;
using System.Data;

namespace EVROLIN.HG.Proceso
{
    public class GestorAuditoriaPrc : BasePrc
    {
        public GestorAuditoriaPrc(Motor MotorBD) : base(MotorBD)
        {
        }

        public IDbCommand CargarFiltro(string Usuario, string CodEmpleado, object FechaIni, object FechaFin, string Accion, string CodModulo, string CodModuloAuditoria)
        {
            AuditoriaBD Datos = new AuditoriaBD(Motor);
            return Datos.CargarFiltro(Usuario, CodEmpleado, FechaIni, FechaFin, Accion, CodModulo, CodModuloAuditoria);
        }
    }
}
