/*
 * Runs the two batch phases of a mass transfer and reports their progress to a process-state
 * record. An Iniciar or IniciarTraslados call checks the AsignarTraslado permission and stores the
 * transfer code and the state record in the instance fields. Generar or AplicarTraslados must then
 * run on the same instance, because they read those fields. Generar matches request options to
 * vacancies and marks each option. AplicarTraslados writes a new employment detail for each
 * transfer row, in one transaction per row. Both end with state T on success, or with state E and
 * the error text.
 */
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;

namespace EvbeLio.PP.Proceso
{
    public class TrasladoMasivoPrc : BasePrc
    {
        /// <summary>
        /// Created in the constructor and kept for the instance's life. Its dataset holds the rows
        /// that Generar and AplicarTraslados load and then iterate.
        /// </summary>
        TrasladoMasivoProcesoBD bdTrasladoMasivoProceso;
        /// <summary>
        /// Transfer code set by the start methods and read by both batch methods.
        /// </summary>
        decimal dCodTrasladoMasivo;
        /// <summary>
        /// Created only by the start methods, and Generar and AplicarTraslados never create one. A
        /// start method must therefore run first on the same instance.
        /// </summary>
        ProcesoEstadoPrc prcProcesoEstado;
        /// <summary>
        /// Key of the process-state record, either returned by Nuevo or passed in by the caller.
        /// </summary>
        long lCodProcesoEstado;

        public TrasladoMasivoPrc(Motor MotorBD) : base(MotorBD)
        {
            bdTrasladoMasivoProceso = new TrasladoMasivoProcesoBD(MotorBD);
        }

        /// <summary>
        /// Releases the data object only on the disposing path, but clears the reference on both
        /// paths before the base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdTrasladoMasivoProceso.Dispose();
            }
            bdTrasladoMasivoProceso = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The permission check comes before any field changes. This creates a state record of type
        /// ATM for the vacancy-definition run, marks it P and returns its key so the caller can
        /// follow progress.
        /// </summary>
        public long Iniciar(decimal CodTrasladoMasivo)
        {
            Motor.Seguridad.Permiso("AsignarTraslado", "E");
            this.dCodTrasladoMasivo = CodTrasladoMasivo;
            this.prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            this.lCodProcesoEstado = prcProcesoEstado.Nuevo("Definir Vacantes Codigo Proceso= " + this.dCodTrasladoMasivo.ToString(), "ATM");
            prcProcesoEstado.EstadoSet(this.lCodProcesoEstado, "P", "Proceso configurado");
            return lCodProcesoEstado;
        }

        /// <summary>
        /// Same set-up as the other overload, but it reuses a caller-supplied state record key
        /// instead of creating one, and it returns nothing.
        /// </summary>
        public void Iniciar(long CodProceso, decimal CodTrasladoMasivo)
        {
            Motor.Seguridad.Permiso("AsignarTraslado", "E");
            this.dCodTrasladoMasivo = CodTrasladoMasivo;
            this.prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            this.lCodProcesoEstado = CodProceso;
            prcProcesoEstado.EstadoSet(this.lCodProcesoEstado, "P", "Proceso configurado");
        }

        /// <summary>
        /// Ignores its argument and runs Generar, so it fits wherever a callback taking one object
        /// is expected.
        /// </summary>
        public void Generar(Object o)
        {
            Generar();
        }

        /// <summary>
        /// Assigns vacancies to request options in the order the options table was loaded. Every
        /// option of the transfer is first marked I. In the loop, an option is marked A and given
        /// an occupancy when a vacancy matches its dependency, area and level, and marked N
        /// otherwise.
        /// </summary>
        public void Generar()
        {
            string Texto;
            int iDato = 0;
            decimal dPorcentaje = 0;
            decimal dTotalRegistros = 0;
            try
            {
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " CodTrasladoMasivo=" + dCodTrasladoMasivo.ToString() + " Cargando datos", dPorcentaje);
                // Both loads must come before the options table is read on the next line, because
                // that table is filled by these calls.
                bdTrasladoMasivoProceso.CargarVacantesTrasladoMasivo(dCodTrasladoMasivo);
                bdTrasladoMasivoProceso.SolicitudTrasladoOpcion(dCodTrasladoMasivo);
                TrasladoMasivoProcesoDs.SolicitudTrasladoOpcionDataTable tblSolicitudTrasladoOpcion = bdTrasladoMasivoProceso.dsTrasladoMasivoProceso.SolicitudTrasladoOpcion;
                Texto = string.Format("Inicio CodProceso={0} CodTrasladoMasivo={1}", lCodProcesoEstado, dCodTrasladoMasivo);
                Motor.Auditoria.Pista("PP", "AsignarTraslado", "E", Texto);
                dTotalRegistros = (decimal)tblSolicitudTrasladoOpcion.Rows.Count;
                bdTrasladoMasivoProceso.ActualizarEstadoTrasladoOpcion(dCodTrasladoMasivo, "I");
                foreach (TrasladoMasivoProcesoDs.SolicitudTrasladoOpcionRow row in tblSolicitudTrasladoOpcion)
                {
                    iDato++;
                    // An integer product is divided by the decimal total: the 3rd of 8 rows gives
                    // 300 / 8 = 37.5. With zero rows the loop body never runs, so no division
                    // happens.
                    dPorcentaje = (iDato * 100) / dTotalRegistros;
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " CodTrasladoMasivo=" + dCodTrasladoMasivo.ToString() + " Procesando Informacion", dPorcentaje);
                    //Si no hay vacante dejar de procesar
                    if (!bdTrasladoMasivoProceso.ExisteVacanteTotales()) break;
                    if (!bdTrasladoMasivoProceso.ExisteEstadoAplicado(row.CodTrasladoMasivo, row.NumVinculacion))
                    {
                        if (bdTrasladoMasivoProceso.ExisteVacante(row.CodTrasladoMasivo, row.CodDependencia, row.CodAreaEducativa, row.CodNivelDicta))
                        {
                            // Marks the option A, then records an occupancy for the same transfer,
                            // dependency, area and level.
                            bdTrasladoMasivoProceso.ActualizarEstadoTrasladoOpcion(row.CodTrasladoMasivo, row.NumVinculacion, row.Opcion, "A");
                            bdTrasladoMasivoProceso.GenerarOcupacion(row.CodTrasladoMasivo, row.CodDependencia, row.CodAreaEducativa, row.CodNivelDicta);
                        }
                        else
                        {
                            bdTrasladoMasivoProceso.ActualizarEstadoTrasladoOpcion(row.CodTrasladoMasivo, row.NumVinculacion, row.Opcion, "N");
                        }
                    }
                }
                Texto = string.Format("Fin CodProceso={0} CodTrasladoMasivo={1}", lCodProcesoEstado, dCodTrasladoMasivo);
                Motor.Auditoria.Pista("PP", "AsignarTraslado", "E", Texto);
                // State T keeps the last percentage. It is below 100 when the loop stopped early
                // because no vacancies were left, e.g. 37.5 after the 3rd of 8 rows.
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", " CodTrasladoMasivo=" + dCodTrasladoMasivo.ToString() + " Proceso Terminado", dPorcentaje);
            }
            catch (ApplicationException e)
            {
                // Application errors store only their message in the state record, while other
                // exceptions store their full ToString text. Both reset the percentage to 0.
                UtilHG.EventoCatch(e);
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", e.Message, 0);
            }
            catch (Exception e)
            {
                UtilHG.EventoCatch(e);
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", e.ToString(), 0);
            }
        }

        /// <summary>
        /// Like Iniciar, but creates a state record of type TTM for the apply-transfers run.
        /// </summary>
        public long IniciarTraslados(decimal CodTrasladoMasivo)
        {
            Motor.Seguridad.Permiso("AsignarTraslado", "E");
            this.dCodTrasladoMasivo = CodTrasladoMasivo;
            this.prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            this.lCodProcesoEstado = prcProcesoEstado.Nuevo("Aplicar Traslados Codigo Proceso= " + this.dCodTrasladoMasivo.ToString(), "TTM");
            prcProcesoEstado.EstadoSet(this.lCodProcesoEstado, "P", "Proceso configurado");
            return lCodProcesoEstado;
        }

        /// <summary>
        /// Reuses a caller-supplied state record key for the apply-transfers run.
        /// </summary>
        public void IniciarTraslados(long CodProceso, decimal CodTrasladoMasivo)
        {
            Motor.Seguridad.Permiso("AsignarTraslado", "E");
            this.dCodTrasladoMasivo = CodTrasladoMasivo;
            this.prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            this.lCodProcesoEstado = CodProceso;
            prcProcesoEstado.EstadoSet(this.lCodProcesoEstado, "P", "Proceso configurado");
        }

        /// <summary>
        /// Ignores its argument and runs AplicarTraslados.
        /// </summary>
        public void AplicarTraslados(Object o)
        {
            AplicarTraslados();
        }

        /// <summary>
        /// For every loaded transfer row, writes a new employment detail that copies the employee's
        /// current detail but takes dependency, city, area, level, dates and administrative act
        /// from the transfer row. Each row runs in its own transaction, so a failure rolls back
        /// only the row in progress. Rows committed earlier remain.
        /// </summary>
        public void AplicarTraslados()
        {
            string Texto;
            int iDato = 0;
            decimal dPorcentaje = 0;
            decimal dTotalRegistros = 0;
            // Fixed values passed to every inserted detail, whatever the current detail holds.
            decimal dBasicoVinculacion = 4;
            decimal dGradoBasivoSAO = 4;
            decimal dPuntosBasicoSAO = 7;
            decimal dVinculacionDet;

            try
            {
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " CodTrasladoMasivo=" + dCodTrasladoMasivo.ToString() + " Cargando datos", dPorcentaje);
                bdTrasladoMasivoProceso.CargarTrasladoMasivo(dCodTrasladoMasivo);
                TrasladoMasivoProcesoDs.TrasladoMasivoDataTable tblTrasladoMasivo = bdTrasladoMasivoProceso.dsTrasladoMasivoProceso.TrasladoMasivo;
                dTotalRegistros = (decimal)tblTrasladoMasivo.Rows.Count;

                // An empty load is raised as an application error, so the state record ends as E
                // with this message instead of T.
                if (dTotalRegistros == 0) throw new ApplicationException("No carga ningun Registro a aplicar.");

                foreach (TrasladoMasivoProcesoDs.TrasladoMasivoRow row in tblTrasladoMasivo)
                {
                    iDato++;
                    dPorcentaje = (iDato * 100) / dTotalRegistros;
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", " CodTrasladoMasivo=" + dCodTrasladoMasivo.ToString() + " Aplicando traslado NumVinculacion=" + row.NumVinculacion.ToString(), dPorcentaje);
                    // The transaction spans this row's start audit entry, its insert and its end
                    // audit entry.
                    Motor.BeginTransaction();
                    Texto = string.Format("Inicio CodProceso={0} CodTrasladoMasivo={1} NumVinculacion={2}", lCodProcesoEstado, dCodTrasladoMasivo, row.NumVinculacion);
                    Motor.Auditoria.Pista("PP", "AplicarTraslados", "E", Texto);
                    using (var bdVinculacionDet = new VinculacionDetBD(Motor))
                    {
                        // Loads the detail that the transfer row points to, by vinculación and
                        // detail number.
                        bdVinculacionDet.Seleccionar(row.NumVinculacion, row.VinculacionDet);
                        VinculacionDetDs.VinculacionDet_TPPDataTable tbl = (VinculacionDetDs.VinculacionDet_TPPDataTable)bdVinculacionDet.DataSource;
                        // Inserts only when exactly one detail matches. With none or several, the
                        // row still gets its audit entries and its commit, but no new detail.
                        if (tbl.Rows.Count == 1)
                        {
                            VinculacionDetDs.VinculacionDet_TPPRow rowDet = (VinculacionDetDs.VinculacionDet_TPPRow)tbl.Rows[0];
                            // Nullable typed columns are copied as DBNull.Value when null, because
                            // reading a null typed-DataSet column directly throws.
                            object aBasicoEncargo; if (rowDet.IsBasicoEncargoNull()) { aBasicoEncargo = DBNull.Value; } else { aBasicoEncargo = rowDet.BasicoEncargo; }
                            object aCodAreaEducativaTecnica; if (rowDet.IsCodAreaEducativaTecnicaNull()) { aCodAreaEducativaTecnica = DBNull.Value; } else { aCodAreaEducativaTecnica = rowDet.CodAreaEducativaTecnica; }
                            object aCodNivelEducacion; if (rowDet.IsCodNivelEducacionNull()) { aCodNivelEducacion = DBNull.Value; } else { aCodNivelEducacion = rowDet.CodNivelEducacion; }
                            object aCodEncargo; if (rowDet.IsCodEncargoNull()) { aCodEncargo = DBNull.Value; } else { aCodEncargo = rowDet.CodEncargo; }
                            object aRefNumVinculacion; if (rowDet.IsRefNumVinculacionNull()) { aRefNumVinculacion = DBNull.Value; } else { aRefNumVinculacion = rowDet.RefNumVinculacion; }
                            object aRefVinculacionDet; if (rowDet.IsRefVinculacionDetNull()) { aRefVinculacionDet = DBNull.Value; } else { aRefVinculacionDet = rowDet.RefVinculacionDet; }
                            object aGradoEncargo; if (rowDet.IsGradoEncargoNull()) { aGradoEncargo = DBNull.Value; } else { aGradoEncargo = rowDet.GradoEncargo; }

                            // Computes the number for the new detail from the vinculación before
                            // the insert uses it.
                            dVinculacionDet = bdVinculacionDet.CalculaVinculacionDet(rowDet.NumVinculacion);

                            // FechaAplicacion is passed twice. The current detail's own
                            // VinculacionDet number goes in alongside the new one, and the current
                            // time and Motor.Certificado.Usuario are stamped on the new record.
                            bdVinculacionDet.Insertar(rowDet.CodEmpleado, dVinculacionDet, rowDet.NumVinculacion, row.FechaAplicacion,
                                                DBNull.Value, DBNull.Value, row.FechaAplicacion,
                                                DBNull.Value, rowDet.CodEsquema, rowDet.CodCargoEmpresa, rowDet.CodNivelContratacion, rowDet.CodFrecuencia, rowDet.CodDedicacionLaboral, rowDet.CodCentroCosto,
                                                rowDet.Basico, rowDet.CodTurno, rowDet.CodSituacionLaboral, aCodEncargo, aBasicoEncargo, rowDet.CodGrupoRiesgo, rowDet.CodSucursal
                                                , row.CodDependencia
                                                , rowDet.ManejaPuntos, dGradoBasivoSAO, rowDet.CodArea
                                                , row.CodCiudadUbicacionLaboral,
                                                dBasicoVinculacion, aRefNumVinculacion, rowDet.RealVinculacionDet, aRefVinculacionDet, row.CodAreaEducativa
                                                , aCodAreaEducativaTecnica, aCodNivelEducacion, row.CodNivelDicta,
                                                rowDet.CodVinculacionTipo, "Traslados masivos", row.CodActoAdministrativo, row.FechaActoAdministrativo, row.NumeroActoAdministrativo
                                                , DateTime.Now, Motor.Certificado.Usuario
                                                , rowDet.HorasTrab,
                                                dPuntosBasicoSAO, rowDet.VinculacionDet, DBNull.Value
                                                ,rowDet.Grado,aGradoEncargo,DBNull.Value,"");
                        }
                    }
                    Texto = string.Format("Fin CodProceso={0} CodTrasladoMasivo={1} NumVinculacion={2}", lCodProcesoEstado, dCodTrasladoMasivo, row.NumVinculacion);
                    Motor.Auditoria.Pista("PP", "AplicarTraslados", "E", Texto);
                    // Committing inside the loop makes each row durable before the next one
                    // starts.
                    Motor.CommitTransaction();
                }
                // The transfer is marked H only after the loop completes without an exception.
                bdTrasladoMasivoProceso.ActualizarEstadoTrasladoMasivo(dCodTrasladoMasivo, "H");
                Texto = string.Format("Fin CodProceso={0} CodTrasladoMasivo={1}", lCodProcesoEstado, dCodTrasladoMasivo);
                Motor.Auditoria.Pista("PP", "AplicarTraslados", "E", Texto);
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", " CodTrasladoMasivo=" + dCodTrasladoMasivo.ToString() + " Proceso Terminado", dPorcentaje);
            }
            catch (ApplicationException e)
            {
                // Rolls back only the transaction still open for the current row. Earlier
                // committed rows stay, and the process state becomes E.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                UtilHG.EventoCatch(e);
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", e.Message, 0);
            }
            catch (Exception e)
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                UtilHG.EventoCatch(e);
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", e.ToString(), 0);
            }
        }

        /// <summary>
        /// Deletes the transfer through a short-lived data object that is disposed when the using
        /// block ends.
        /// </summary>
        public void Eliminar(decimal CodTrasladoMasivo)
        {
            using (var bd = new TrasladoMasivoBD(Motor))
            {
                bd.Borrar(CodTrasladoMasivo);
            }
        }

    }
}
