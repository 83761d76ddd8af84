using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;

namespace EvbeLio.CL.Proceso
{
    /// <summary>
    /// Proceso para Aplicar el Descuento del Compensatorio Remunerado
    /// </summary>
    public class CompensatorioDisfrutePrc : BasePrc
    {
        /// <summary>
        /// Progress record for this run. Either Inicializar overload sets it, and Ejecutar writes
        /// to it.
        /// </summary>
        private long lCodProcesoEstado;
        private string sTipoDisfrute;
        private DateTime dtFechaLiquidacion;
        private decimal dPorcentaje;
        private object oCodActoAdministrativo;
        private object oActoAdministrativoFecha;
        private object oActoAdministrativoNumero;
        private CompensatorioDisfruteBD bdCompensatorioDisfrute;
        private ProcesoEstadoPrc prcProcesoEstado;

        /// <summary>
        /// Insticia el proceso
        /// </summary>
        /// <param name="MotorPrc"></param>
        public CompensatorioDisfrutePrc(Motor MotorPrc) : base(MotorPrc)
        {
            bdCompensatorioDisfrute = new CompensatorioDisfruteBD(Motor);
            prcProcesoEstado = new ProcesoEstadoPrc(Motor);
        }

        /// <summary>
        /// Libera memoria de los objetos instanciados
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Nested objects are disposed only on explicit disposal; their references are dropped
            // in both cases.
            if (disposing)
            {
                bdCompensatorioDisfrute.Dispose();
                prcProcesoEstado.Dispose();
            }
            bdCompensatorioDisfrute = null;
            prcProcesoEstado = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inicializa los parametros generales del disfrute
        /// </summary>
        /// <param name="TipoDisfrute"></param>
        /// <param name="FechaLiquidacion"></param>
        /// <param name="Porcentaje"></param>
        /// <param name="CodActoAdministrativo"></param>
        /// <param name="ActoAdministrativoFecha"></param>
        /// <param name="ActoAdministrativoNumero"></param>
        /// <returns></returns>
        public long Inicializar(string TipoDisfrute, DateTime FechaLiquidacion, decimal Porcentaje, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
        {
            // One Inicializar overload must run before Ejecutar, because DisfruteVinculacion reads
            // the stored type, date, percentage and act data. The permission check comes first, so
            // a denied user leaves nothing configured.
            Motor.Seguridad.Permiso("CompensatorioDisfrute", "E");
            sTipoDisfrute = TipoDisfrute;
            dtFechaLiquidacion = FechaLiquidacion;
            dPorcentaje = Porcentaje;
            oCodActoAdministrativo = CodActoAdministrativo;
            oActoAdministrativoFecha = ActoAdministrativoFecha;
            oActoAdministrativoNumero = ActoAdministrativoNumero;
            // Creates a new progress record of type "DCO" whose description records the
            // parameters. The returned code lets the caller follow the run.
            lCodProcesoEstado = prcProcesoEstado.Nuevo(String.Format("Disfrute de Compensatorios. Tipo Disfrute={0}, Fecha Liquidacion={1}, Porcentaje Disfrute={2}", sTipoDisfrute, dtFechaLiquidacion.ToShortDateString(), dPorcentaje), "DCO");
            return lCodProcesoEstado;
        }

        /// <summary>
        /// Inicializa los parametros generales del disfrute
        /// </summary>
        /// <param name="CodProceso"></param>
        /// <param name="TipoDisfrute"></param>
        /// <param name="FechaLiquidacion"></param>
        /// <param name="Porcentaje"></param>
        /// <param name="CodActoAdministrativo"></param>
        /// <param name="ActoAdministrativoFecha"></param>
        /// <param name="ActoAdministrativoNumero"></param>
        public void Inicializar(long CodProceso, string TipoDisfrute, DateTime FechaLiquidacion, decimal Porcentaje, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
        {
            Motor.Seguridad.Permiso("CompensatorioDisfrute", "E");
            sTipoDisfrute = TipoDisfrute;
            dtFechaLiquidacion = FechaLiquidacion;
            dPorcentaje = Porcentaje;
            oCodActoAdministrativo = CodActoAdministrativo;
            oActoAdministrativoFecha = ActoAdministrativoFecha;
            oActoAdministrativoNumero = ActoAdministrativoNumero;
            // Reuses an existing progress record instead of creating one, and marks it "P" as
            // configured.
            lCodProcesoEstado = CodProceso;
            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Proceso configurado", decimal.Zero, false);
        }

        /// <summary>
        /// Ejecuta en el evento del Boton Aplicar
        /// </summary>
        /// <param name="Objeto"></param>
        public void Ejecutar(object Objeto)
        {
            // The argument is ignored; this only runs Ejecutar.
            Ejecutar();
        }

        /// <summary>
        /// Ejecuta un proceso de aplicacion de disfrute de comensatorios
        /// </summary>
        public void Ejecutar()
        {
            // Errors never propagate; they are logged and the progress record is set to "E". An
            // ApplicationException records only its message, while other exceptions record their
            // full text. Each vinculacion commits its own transaction, so those processed before a
            // failure stay applied.
            try
            {
                int iContador = 0;
                bdCompensatorioDisfrute.CargarVinculacionDerecho();
                CompensatorioDisfruteDs.VinculacionDerechoDataTable TablaVinculacionDerecho;
                TablaVinculacionDerecho = bdCompensatorioDisfrute.TablaVinculacionDerecho;
                if (TablaVinculacionDerecho.Rows.Count > 0)
                {
                    foreach (CompensatorioDisfruteDs.VinculacionDerechoRow rLeer in TablaVinculacionDerecho)
                    {
                        iContador++;
                        // The progress value here is the count of rows handled so far, not a
                        // percentage; only the final state uses 100.
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Gestionando Vinculacion " + iContador.ToString() + " de " + TablaVinculacionDerecho.Rows.Count.ToString(), iContador, false);
                        DisfruteVinculacion(rLeer.NumVinculacion);
                    }
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Termina Disfrute de Compensatorios", 100, false);
                }
                else
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "No encontro registros para aplicar. Termina Disfrute de Compensatorios", 100, false);
            }
            catch (ApplicationException e)
            {
                UtilHG.EventoCatch(e);
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", " " + e.Message, decimal.Zero, false);
            }
            catch (Exception e)
            {
                UtilHG.EventoCatch(e);
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", " " + e.ToString(), decimal.Zero, false);
            }
        }

        /// <summary>
        /// Realiza un disfrute de compesatorios segun el porcentaje configurado para una vinculacion
        /// </summary>
        /// <param name="NumVinculacion"></param>
        public void DisfruteVinculacion(decimal NumVinculacion)
        {
            decimal dHoras;
            decimal dDias;
            decimal dDiasDisfrute;
            decimal dHorasDisfrute;
            dHoras = HorasDerecho(NumVinculacion);
            // Hours convert to whole days at 8 hours per day, truncated. For example, 30 hours
            // gives 3 days.
            dDias = decimal.Truncate(dHoras / 8);
            //No alcanza a llegar a los 8 horas completos para poder disfrutar un dia
            if (dDias < decimal.One)
                return;
            // The percentage is applied to days and truncated again. For example, 3 days at 50%
            // gives 1 day, while 1 day at 50% gives 0 and nothing is inserted.
            dDiasDisfrute = decimal.Truncate(dDias * dPorcentaje / 100);
            //No alcanza a llegar a disfrutar por el porcentaje ingresado
            if (dDiasDisfrute < decimal.One)
                return;
            // The inserted hours are therefore always a multiple of 8. For example, 1 day gives 8
            // hours, leaving 22 of the 30 hours available.
            dHorasDisfrute = dDiasDisfrute * 8;
            InsertarTransaccion(NumVinculacion, dHorasDisfrute, sTipoDisfrute, dtFechaLiquidacion, oCodActoAdministrativo, oActoAdministrativoFecha, oActoAdministrativoNumero);
        }

        /// <summary>
        /// Inserta el disfrute de compensatorios
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="TipoDisfrute"></param>
        /// <param name="FechaLiquidacion"></param>
        /// <param name="Horas"></param>
        /// <param name="CodActoAdministrativo"></param>
        /// <param name="ActoAdministrativoFecha"></param>
        /// <param name="ActoAdministrativoNumero"></param>
        public void Insertar(decimal NumVinculacion, string TipoDisfrute, DateTime FechaLiquidacion, decimal Horas, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
        {
            // Manual entry requires an active vinculacion, a positive balance, a multiple of 8 and
            // no more than the balance. For example, with 20 hours available, 16 passes, 12 fails
            // as not a multiple of 8, and 24 fails as above the balance. A balance of 4 passes the
            // first check, and then any multiple of 8 fails on the balance.
            decimal dHoras;
            using (UtilCLBD dbUtil = new UtilCLBD(Motor))
            {
                if (!dbUtil.VinculacionActiva(NumVinculacion))
                    throw new ApplicationException("La vinculacion NO esta activa");
            }
            dHoras = HorasDerecho(NumVinculacion);
            if (dHoras <= decimal.Zero)
                throw new ApplicationException("Debe tener minimo un dia (8 horas) de derecho para poder disfrutar compensatorios");
            if (decimal.Remainder(Horas, 8) != decimal.Zero)
                throw new ApplicationException("Las horas a ingresar deben ser en multiplos de 8 (dias laborales completos)");
            if (Horas > dHoras)
                throw new ApplicationException("No puede disfrutar mas de " + dHoras.ToString() + " horas que es a lo que tiene derecho");
            InsertarTransaccion(NumVinculacion, Horas, TipoDisfrute, FechaLiquidacion, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero);
        }

        /// <summary>
        /// Carga un disfrute de compensatorios
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="Secuencia"></param>
        /// <returns></returns>
        public DataTable Seleccionar(decimal NumVinculacion, decimal Secuencia)
        {
            bdCompensatorioDisfrute.Seleccionar(NumVinculacion, Secuencia);
            return bdCompensatorioDisfrute.TablaCompensatorioDisfrute;
        }

        /// <summary>
        /// Actualiza un disfrute de compensatorios
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="Secuencia"></param>
        /// <param name="TipoDisfrute"></param>
        /// <param name="CodActoAdministrativo"></param>
        /// <param name="ActoAdministrativoFecha"></param>
        /// <param name="ActoAdministrativoNumero"></param>
        public void Actualizar(decimal NumVinculacion, decimal Secuencia, string TipoDisfrute, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
        {
            // Only the act data changes, never the hours. For type "D", the linked payroll novelty
            // (concept "COMPE", origin 11, keyed by the sequence) gets the same act data in the
            // same transaction.
            using (UtilCLBD dbUtil = new UtilCLBD(Motor))
            {
                if (!dbUtil.VinculacionActiva(NumVinculacion))
                    throw new ApplicationException("La vinculacion NO esta activa");
            }
            try
            {
                Motor.BeginTransaction();
                bdCompensatorioDisfrute.Actualizar(NumVinculacion, Secuencia, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero);
                if (TipoDisfrute == "D")
                {
                    using (NovOcasionalPrc prcNovOcasional = new NovOcasionalPrc(Motor))
                        prcNovOcasional.ActualizarActoAdministrativo(NumVinculacion, "COMPE", 11, Secuencia, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero);
                }
                Motor.CommitTransaction();
            }
            catch (Exception e)
            {
                if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                // Callers receive a plain Exception whose message is the full text of the original
                // exception.
                throw new Exception(e.ToString());
            }
        }

        /// <summary>
        /// Elimina un disfrute de compensatorios
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="Secuencia"></param>
        /// <param name="TipoDisfrute"></param>
        public void Eliminar(decimal NumVinculacion, decimal Secuencia, string TipoDisfrute)
        {
            // The deletion, and for type "D" the removal of the origin-11 novelties, run in
            // whatever transaction the caller has open. A rollback happens on error only if one is
            // active.
            using (UtilCLBD dbUtil = new UtilCLBD(Motor))
            {
                if (!dbUtil.VinculacionActiva(NumVinculacion))
                    throw new ApplicationException("La vinculacion NO esta activa");
            }
            try
            {
                bdCompensatorioDisfrute.Eliminar(NumVinculacion, Secuencia);
                if (TipoDisfrute == "D")
                {
                    using (NovOcasionalPrc prcNovOcasional = new NovOcasionalPrc(Motor))
                        prcNovOcasional.BorrarNovedadesOrigen(NumVinculacion, "COMPE", 11, Secuencia);
                }
            }
            catch (Exception e)
            {
                if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                throw new Exception(e.ToString());
            }
        }

        /// <summary>
        /// Horas de derecho disponibles de compensatorio
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <returns></returns>
        public decimal HorasDerecho(decimal NumVinculacion)
        {
            // Available balance is accrued hours minus hours already used, for example 40 - 16 =
            // 24. It can be zero or negative.
            decimal dHorasCompensatorio;
            decimal dHorasDisfrute;
            decimal dDerechoDisponible;
            dHorasCompensatorio = bdCompensatorioDisfrute.HorasCompensatorio(NumVinculacion);
            dHorasDisfrute = bdCompensatorioDisfrute.HorasDisfrute(NumVinculacion);
            dDerechoDisponible = dHorasCompensatorio - dHorasDisfrute;
            return dDerechoDisponible;
        }

        /// <summary>
        /// Inserta compensatorios disfrutados con novedad ocasional
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="Horas"></param>
        /// <param name="TipoDisfrute"></param>
        /// <param name="FechaLiquidacion"></param>
        /// <param name="CodActoAdministrativo"></param>
        /// <param name="ActoAdministrativoFecha"></param>
        /// <param name="ActoAdministrativoNumero"></param>
        public void InsertarTransaccion(decimal NumVinculacion, decimal Horas, string TipoDisfrute, DateTime FechaLiquidacion, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
        {
            try
            {
                Motor.BeginTransaction();
                // The new sequence is one above the value returned for this vinculacion. The same
                // number links the row to its payroll novelty.
                decimal Secuencia = bdCompensatorioDisfrute.Secuencia(NumVinculacion) + 1;
                bdCompensatorioDisfrute.Insertar(NumVinculacion, Secuencia, Horas, TipoDisfrute, FechaLiquidacion, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero);
                // Only type "D" creates a payroll novelty ("COMPE", hours as quantity, origin 11
                // keyed by the sequence); other types record the time-off use alone. The single
                // commit covers both inserts.
                if (TipoDisfrute == "D")
                {
                    using (NovOcasionalPrc prcNovOcasional = new NovOcasionalPrc(Motor))
                        prcNovOcasional.Insertar(NumVinculacion, "COMPE", "VN", FechaLiquidacion, FechaLiquidacion, "R", Horas, 11, Secuencia, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, System.DBNull.Value, "ND", System.DBNull.Value, System.DBNull.Value, "", "", "", null, null);
                }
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
        /// <param name="CodEmpleado"></param>
        /// <param name="Empleado"></param>
        /// <param name="TipoDisfrute"></param>
        /// <param name="FechaLiquidacion"></param>
        /// <returns></returns>
        public IDbCommand CargarFiltro(object CodEmpleado, object Empleado, object TipoDisfrute, object FechaLiquidacion)
        {
            return bdCompensatorioDisfrute.CargarFiltro(CodEmpleado, Empleado, TipoDisfrute, FechaLiquidacion);
        }
    }
    /// <summary>
    /// Parametros del proceso del Compensatorios Disfrute
    /// </summary>
    public class ParamCompensatorioDisfrute
    {
        /// <summary>
        /// Tipo de Disfrute
        /// </summary>
        public string TipoDisfrute;
        /// <summary>
        /// Fecha de Liquidacion
        /// </summary>
        public DateTime FechaLiquidacion;
        /// <summary>
        /// Porcentaje del Pago
        /// </summary>
        public decimal Porcentaje;
        /// <summary>
        /// Codigo del Acto Administrativo
        /// </summary>
        public object CodActoAdministrativo;
        /// <summary>
        /// Fecha del Acto Administrativo
        /// </summary>
        public object ActoAdministrativoFecha;
        /// <summary>
        /// Numero del Acto Administrativo
        /// </summary>
        public object ActoAdministrativoNumero;


        /// <summary>
        /// Instancia el Parametro de Compensatorio Disfrute
        /// </summary>
        public ParamCompensatorioDisfrute()
        {
        }

        /// <summary>
        /// Instancia el Parametro de Compensatorio Disfrute
        /// </summary>
        /// <param name="TipoDisfrute"></param>
        /// <param name="FechaLiquidacion"></param>
        /// <param name="Porcentaje"></param>
        /// <param name="CodActoAdministrativo"></param>
        /// <param name="ActoAdministrativoFecha"></param>
        /// <param name="ActoAdministrativoNumero"></param>
        public ParamCompensatorioDisfrute(string TipoDisfrute, DateTime FechaLiquidacion, decimal Porcentaje, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
        {
            // Carries the same values that Inicializar takes.
            this.TipoDisfrute = TipoDisfrute;
            this.FechaLiquidacion = FechaLiquidacion;
            this.Porcentaje = Porcentaje;
            this.CodActoAdministrativo = CodActoAdministrativo;
            this.ActoAdministrativoFecha = ActoAdministrativoFecha;
            this.ActoAdministrativoNumero = ActoAdministrativoNumero;
        }
    }
}
