using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Proceso Compensatorio por Empleado
    /// </summary>
    public class CompensatorioEmpleadoPrc : BasePrc
    {
        CompensatorioEmpleadoBD bdCompensatorioEmpleado;
        /// <summary>
        /// Novelties generated from accruals are tracked under origin dOrigen (10). Time-off use
        /// creates its novelties under origin 11.
        /// </summary>
        NovOcasionalBD bdNovOcasional;

        /// <summary>
        /// Origen de acumulacion de compensatorios
        /// </summary>
        decimal dOrigen = 10;

        /// <summary>
        /// Instancia el proceso
        /// </summary>
        /// <param name="MotorBD"></param>
        public CompensatorioEmpleadoPrc(Motor MotorBD) : base(MotorBD)
        {
            bdCompensatorioEmpleado = new CompensatorioEmpleadoBD(MotorBD);
            bdNovOcasional = new NovOcasionalBD(MotorBD);
        }

        /// <summary>
        /// Libera los recursos de los objetos instanciados
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdCompensatorioEmpleado.Dispose();
                bdNovOcasional.Dispose();
            }
            bdCompensatorioEmpleado = null;
            bdNovOcasional = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Carga una variacion de compensatorios por Empleado
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="CodCompensatorioProceso"></param>
        /// <returns></returns>
        public DataTable Seleccionar(decimal NumVinculacion, decimal CodCompensatorioProceso)
        {
            bdCompensatorioEmpleado.Seleccionar(NumVinculacion, CodCompensatorioProceso);
            return bdCompensatorioEmpleado.TablaCompensatorioEmpleado;
        }

        /// <summary>
        /// Inserta una variacion de compensatorios por Empleado
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="CodCompensatorioProceso"></param>
        /// <param name="Horas"></param>
        public void Insertar(decimal NumVinculacion, decimal CodCompensatorioProceso, decimal Horas)
        {
            // Requires an active vinculacion and hours of zero or more; zero is accepted.
            using (VinculacionBD dbVinc = new VinculacionBD(Motor))
            {
                if (!dbVinc.EsVinculacionActiva(NumVinculacion))
                    throw new ApplicationException("La vinculacion " + NumVinculacion.ToString() + " NO esta activa");
            }
            if (Horas < decimal.Zero)
                throw new ApplicationException("El numero de horas debe ser positivo");
            bdCompensatorioEmpleado.Insertar(NumVinculacion, CodCompensatorioProceso, Horas);
        }

        /// <summary>
        /// Actualiza las horas de un registro de compensatorio por empleado
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="CodCompensatorioProceso"></param>
        /// <param name="Horas"></param>
        public void Actualizar(decimal NumVinculacion, decimal CodCompensatorioProceso, decimal Horas)
        {
            using (VinculacionBD dbVinc = new VinculacionBD(Motor))
            {
                if (!dbVinc.EsVinculacionActiva(NumVinculacion))
                    throw new ApplicationException("La vinculacion NO esta activa");
            }
            // Same rules as Insertar: an active vinculacion and hours of zero or more.
            if (Horas < decimal.Zero)
                throw new ApplicationException("El numero de horas debe ser positivo");
            bdCompensatorioEmpleado.Actualizar(NumVinculacion, CodCompensatorioProceso, Horas);
        }

        /// <summary>
        /// Elimina un registro de compensatorio por vinculacion
        /// Valida que exista derecho a borrar el compensatorio de proceso
        /// Para poder borrar el compensatorio, debe existir suficiente horas de saldo de compensatorios
        /// sin el compensatorio que quiere borrar
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="CodCompensatorioProceso"></param>
        public void Eliminar(decimal NumVinculacion, decimal CodCompensatorioProceso)
        {
            decimal dCompensatorioTotal;
            decimal dCompensatorioProceso;
            decimal dDisfrute;
            // Deletion is allowed only if the remaining accrual still covers the hours used. For
            // example, total 40, this process 16 and used 30 give 24 < 30, so it is rejected; with
            // 20 used it proceeds.
            dCompensatorioTotal = bdCompensatorioEmpleado.HorasCompensatorio(NumVinculacion);
            dCompensatorioProceso = bdCompensatorioEmpleado.HorasCompensatorioProceso(NumVinculacion, CodCompensatorioProceso);
            dDisfrute = bdCompensatorioEmpleado.HorasCompensatorioDisfrute(NumVinculacion);
            if (dCompensatorioTotal - dCompensatorioProceso < dDisfrute)
                throw new ApplicationException("El registro del proceso " + CodCompensatorioProceso.ToString() + " de la vinculacion " + NumVinculacion.ToString() + " NO se puede eliminar. El disfrute seria superior al derecho.");
            // Also refused when this process has historical origin-10 novelties; in that case
            // nothing is deleted.
            if (bdNovOcasional.EsNovOcasionalHistorica(NumVinculacion, dOrigen, CodCompensatorioProceso) == true)
                throw new ApplicationException("El registro del proceso " + CodCompensatorioProceso.ToString() + " de la vinculacion " + NumVinculacion.ToString() + " NO se puede eliminar. Presenta novedades ocasionales historicas.");
            try
            {
                // Novelties are removed before the accrual row, both in one transaction, so a
                // failure leaves both in place.
                Motor.BeginTransaction();
                bdNovOcasional.BorrarNovedadesOrigen(NumVinculacion, "", dOrigen, CodCompensatorioProceso);
                bdCompensatorioEmpleado.Eliminar(NumVinculacion, CodCompensatorioProceso);
                Motor.CommitTransaction();
            }
            catch (Exception e)
            {
                if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                throw new Exception(e.ToString());
            }
        }

        /// <summary>
        /// Carga el filtro de la varible para mostrarla en el DataGrid
        /// </summary>
        /// <param name="CodCompensatorioProceso"></param>
        /// <param name="CompensatorioProceso"></param>
        /// <param name="CodEmpleado"></param>
        /// <param name="Empleado"></param>
        /// <returns></returns>
        public IDbCommand CargarFiltro(object CodCompensatorioProceso, object CompensatorioProceso, object CodEmpleado, object Empleado)
        {
            return bdCompensatorioEmpleado.CargarFiltro(CodCompensatorioProceso, CompensatorioProceso, CodEmpleado, Empleado);
        }
    }
}
