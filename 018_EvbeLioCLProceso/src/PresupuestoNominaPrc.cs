/*
 * Runs a payroll budget load as a tracked process in two calls on the same instance.
 * InicializarConfirmacionNomina checks the permission, stores the payroll code, budget and budget
 * movement in fields, and creates a process-status record whose id it returns. EjecutarProceso
 * then reads those fields and, inside one transaction, deletes the movement's payroll detail,
 * inserts fresh rows and updates the payroll code. Progress goes to the status record: "P" while
 * running, "T" when finished, "E" on failure. The object overload matches thread-start and
 * thread-pool callback signatures.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using System;

namespace EvbeLio.CL.Proceso
{
    public class PresupuestoNominaPrc : BasePrc
    {
        public PresupuestoNominaPrc(Motor MotorPrc) : base(MotorPrc)
        {

        }

        private string sCodNomina;
        private decimal dCodPresupuesto;
        private decimal dCodMovimientoPresupuesto;
        private long lCodProcesoEstado;
        private ProcesoEstadoPrc prcProcesoEstado;
        /// <summary>
        /// Porcen is the percentage sent with every status update. It stays 0 while the run is in
        /// progress and becomes 100 only after commit, so a failure before commit is reported with
        /// 0.
        /// </summary>
        private long Porcen = 0;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The argument is ignored; this overload only forwards to the parameterless run.
        /// </summary>
        public void EjecutarProceso(object o)
        {
            EjecutarProceso();
        }
        /// <summary>
        /// InicializarConfirmacionNomina must have run on this instance first, otherwise
        /// prcProcesoEstado is null and the stored codes are unset.
        /// </summary>
        public void EjecutarProceso()
        {

            string sDescripcion;
            int iRowsAfetc = 0;
            Porcen = 0;
            try
            {
                // Example: budget 5, movement 2 and payroll "N01" give " CodPresupuesto 5,
                // CodMovimientoPresupuesto 2, CodNomina N01". The text starts with a space and is
                // reused as the prefix of each later status message.
                sDescripcion = string.Format(" CodPresupuesto {0}, CodMovimientoPresupuesto {1}, CodNomina {2}",
                              dCodPresupuesto,
                              dCodMovimientoPresupuesto,
                              sCodNomina);
                //3  Ejecutando
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", sDescripcion, (decimal)Porcen);

                Motor.BeginTransaction();
                Motor.Auditoria.Pista("CL", "PresupuestoNomina", "E", "Inicio " + sDescripcion);

                using (MovimientoPresupuestoDetBD prcMovimientoPresupuestoDet = new MovimientoPresupuestoDetBD(Motor))
                {
                    //4  Insertando Tabla
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", sDescripcion + " Borrando Datos", (decimal)Porcen);

                    // Deleting before inserting means a rerun for the same budget and movement
                    // replaces the detail rows instead of adding to them.
                    prcMovimientoPresupuestoDet.BorrarDatosPresupuestoNomina(dCodPresupuesto, dCodMovimientoPresupuesto);

                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", sDescripcion + " Cargandos Datos", (decimal)Porcen);
                    // The returned row count only selects the final status text below; "H" is
                    // passed as a literal.
                    iRowsAfetc = prcMovimientoPresupuestoDet.InsertarDatosPresupuestoNomina(dCodPresupuesto, dCodMovimientoPresupuesto, sCodNomina, "H");

                    prcMovimientoPresupuestoDet.ActualizarCodNomina(dCodPresupuesto, dCodMovimientoPresupuesto, sCodNomina);
                }

                Motor.Auditoria.Pista("CL", "PresupuestoNomina", "E", "Fin " + sDescripcion);

                Motor.CommitTransaction();

                //5  Terminado OK
                Porcen = 100;
                // Zero inserted rows still commit and end with status "T", with "-No genera Datos"
                // appended to the description.
                if (iRowsAfetc == 0)
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", sDescripcion + "-No genera Datos", (decimal)Porcen);
                else
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", sDescripcion, (decimal)Porcen);
            }
            catch (Exception e2)
            {
                // 6  Terminado Error
                UtilHG.EventoCatch(e2);
                // Rolling back discards the delete, insert and update of this run. The error
                // status then carries only the exception message, without the description prefix.
                Motor.RollbackTransaction();
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", e2.Message.ToString(), (decimal)Porcen);
            }
        }

        public long InicializarConfirmacionNomina(string CodNomina, decimal CodPresupuesto, decimal CodMovimientoPresupuesto)
        {
            // The execute ("E") permission on PresupuestoNomina is checked before any field is set
            // or any status record is created.
            Motor.Seguridad.Permiso("PresupuestoNomina", "E");

            sCodNomina = CodNomina;
            dCodPresupuesto = CodPresupuesto;
            dCodMovimientoPresupuesto = CodMovimientoPresupuesto;
            prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            // Nuevo creates the status record with type "PN". Callers use the returned id to
            // follow progress, and EjecutarProceso updates this same record.
            lCodProcesoEstado = prcProcesoEstado.Nuevo("Aplicando Presupuesto de Nomina " + CodNomina, "PN");


            return lCodProcesoEstado;
        }
    }
}
