/*
 * Changes a key value from an old code to a new one in a base table and in the tables that refer
 * to it, all inside one database transaction. IniciarCambioCodigo has to run first on the same
 * instance. It checks permission, stores the old and new codes, the table and the column in
 * fields, and creates the process-state record whose id it returns. AplicarCambioCodigo reads all
 * of these fields. It reports progress and failures through that record instead of throwing, and
 * rolls back an open transaction on error. ExisteLiqHistorica is a separate check that only
 * forwards to the BD layer.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.BD;


namespace EvbeLio.PP.Proceso
{
    /// <summary>
    ///Actualizar Codigo en Cascada.
    /// </summary>
    public class ActualizarCascadaPrc : BasePrc
    {
        /// <summary>
        /// The old and new code values, set by IniciarCambioCodigo and read by AplicarCambioCodigo,
        /// so the two calls must be made in that order on one instance.
        /// </summary>
        decimal dCodAnterior;
        decimal dCodNuevo;
        string sTablaBase;
        string sColumnaTablaBase;
        long lCodProcesoEstado;
        /// <summary>
        /// Created in IniciarCambioCodigo; AplicarCambioCodigo and both of its catch blocks write
        /// their status through it.
        /// </summary>
        ProcesoEstadoPrc prcProcesoEstado;

        public ActualizarCascadaPrc(Motor MotorPrc)
            : base(MotorPrc)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // procedimientos adicionales al destructor.
            }
            base.Dispose(disposing);
        }

        //Iniciar proceso cambio de Código
        public long IniciarCambioCodigo(decimal CodAnterior, decimal CodNuevo, string TablaBase, string ColumnaTablaBase)
        {
            // Permission is checked here and again in AplicarCambioCodigo, so each entry point
            // enforces it by itself.
            Motor.Seguridad.Permiso("CambioCodigo", "E");
            dCodAnterior = CodAnterior;
            dCodNuevo = CodNuevo;
            sTablaBase = TablaBase;
            sColumnaTablaBase = ColumnaTablaBase;
            prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            // The returned id is what callers use to follow the states that AplicarCambioCodigo
            // writes.
            lCodProcesoEstado = prcProcesoEstado.Nuevo("Actualización de Código para Empleado ", "AC");
            return lCodProcesoEstado;
        }

        //Proceso Cambio Código
        public void AplicarCambioCodigo()
        {
            int iPos;
            int iTotReg;
            int iMaxNivel = 0;
            int iMinNivel;
            string strMensajeEstado = "";

            try
            {
                Motor.Seguridad.Permiso("CambioCodigo", "E");
                using (ActualizarCascadaBD bdActualizarCascada = new ActualizarCascadaBD(Motor))
                {
                    // The start entry of the audit trail is keyed by the old code, while the
                    // closing entry is keyed by the new one.
                    Motor.Auditoria.Pista(dCodAnterior, "PP", "CambioCodigo", "E", "Inicio aplicar Cambio de Codigo. CodigoAnterior=" + dCodAnterior + " NuevoCodigo=" + dCodNuevo + " Tabla=" + sTablaBase + " Columna=" + sColumnaTablaBase + " ");
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Leyendo registros de Referencia para Actualizacion en Cascada", decimal.Zero, false);

                    // Loads the reference rows for the base table and column; each row names a
                    // referring table, its column and a Nivel.
                    bdActualizarCascada.Seleccionar(sTablaBase, sColumnaTablaBase);
                    ActualizarCascadaDs.ActualizarCascada_THDataTable dtActualizarCascada = (ActualizarCascadaDs.ActualizarCascada_THDataTable)bdActualizarCascada.DataSource;
                    iPos = 0;
                    iTotReg = dtActualizarCascada.Rows.Count;

                    // The transaction starts only after the reference rows are read; with zero
                    // rows it is committed without any change.
                    Motor.BeginTransaction();

                    if (iTotReg > 0)
                    {
                        foreach (ActualizarCascadaDs.ActualizarCascada_THRow dr in dtActualizarCascada)
                        {
                            // Keeps the highest Nivel seen, which sets where the deletion loop
                            // below starts.
                            if (dr.Nivel > iMaxNivel)
                                iMaxNivel = int.Parse(dr.Nivel.ToString());

                            iPos++;
                            strMensajeEstado = "Procesando información en la tabla " + dr.TablaBase + " - " + iPos + " de " + iTotReg;
                            // The percent uses integer division, e.g. row 3 of 7 gives 300 / 7 =
                            // 42; iTotReg is above zero inside this block.
                            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", strMensajeEstado, iPos * 100 / iTotReg, false);

                            // Only rows with Nivel above 2 are loaded and rewritten in memory
                            // here; Nivel 2 rows are updated in place later.
                            if (dr.Nivel > 2)
                            {
                                bdActualizarCascada.CargarTablaReferida(dr.TablaReferida.ToString(), dr.ColumnaTablaReferida.ToString(), dCodAnterior.ToString());
                                bdActualizarCascada.NombreTablaReferida = dr.TablaReferida.ToString();
                                // Sets the referring column to the new code on every loaded row,
                                // in memory only.
                                ActualizaDataTable(bdActualizarCascada.DataSourceTablaReferida, dr.ColumnaTablaReferida.ToString(), dCodNuevo.ToString());
                            }
                        }

                        // The base rows with the old code are loaded, given the new code and
                        // inserted as new rows before any deletion or level-2 update runs.
                        bdActualizarCascada.CargarTablaReferida(sTablaBase, sColumnaTablaBase, dCodAnterior);
                        bdActualizarCascada.NombreTablaReferida = sTablaBase;
                        ActualizaDataTable(bdActualizarCascada.DataSourceTablaReferida, sColumnaTablaBase, dCodNuevo.ToString());
                        bdActualizarCascada.NombreTablaReferida = sTablaBase;
                        bdActualizarCascada.InsertarDatosTablaReferida(bdActualizarCascada.DataSourceTablaReferida, sTablaBase);

                        string strPistaBorrado = "";
                        // Deletes referring rows deepest level first, stopping after level 3; e.g.
                        // a maximum Nivel of 5 gives passes for levels 5, 4 and 3, and each pass
                        // scans every reference row.
                        for (iMinNivel = iMaxNivel; iMinNivel > 2; iMinNivel--)
                        {
                            foreach (ActualizarCascadaDs.ActualizarCascada_THRow dr in dtActualizarCascada)
                            {
                                if (dr.Nivel == iMinNivel)
                                {
                                    bdActualizarCascada.BorraDatosTabla(dr.TablaReferida.ToString(), dr.ColumnaTablaReferida.ToString(), dCodAnterior.ToString());
                                    // For each deleted row the whole reference table is serialized
                                    // and appended, so the audit text grows with every deletion.
                                    strPistaBorrado = strPistaBorrado + Motor.Auditoria.SerializarJson(dtActualizarCascada);
                                }
                            }
                        }

                        // All the deletions go into one audit entry after the loop.
                        Motor.Auditoria.Pista("PP", "ActualizarCascada", "D", "", strPistaBorrado);

                        foreach (ActualizarCascadaDs.ActualizarCascada_THRow dr in dtActualizarCascada)
                        {
                            // Level-2 rows are changed from the old code to the new one in place
                            // instead of being deleted and reinserted.
                            if (dr.Nivel == 2)
                                bdActualizarCascada.ActualizarDatosTablaReferida(dr.TablaReferida.ToString(), dr.ColumnaTablaReferida.ToString(), dCodAnterior.ToString(), dCodNuevo.ToString());
                        }

                        foreach (ActualizarCascadaDs.ActualizarCascada_THRow dr in dtActualizarCascada)
                        {
                            if (dr.Nivel > 2)
                            {
                                // For each row above level 2, inserts whatever
                                // DataSourceTablaReferida the BD object holds at this point, under
                                // that row's table name.
                                bdActualizarCascada.NombreTablaReferida = dr.TablaReferida.ToString();
                                bdActualizarCascada.InsertarDatosTablaReferida(bdActualizarCascada.DataSourceTablaReferida, dr.TablaReferida.ToString());
                            }
                        }

                        // The old base rows are deleted last, after every reference has been moved
                        // to the new code.
                        bdActualizarCascada.BorraDatosTabla(sTablaBase, sColumnaTablaBase, dCodAnterior);
                    }

                    Motor.CommitTransaction();

                    Motor.Auditoria.Pista(dCodNuevo, "PP", "CambioCodigo", "E", "Termina aplicar Cambio de Codigo. CodigoAnterior=" + dCodAnterior + " NuevoCodigo=" + dCodNuevo + " Tabla=" + sTablaBase + " Columna=" + sColumnaTablaBase + " ");
                    // State "T" at 100 marks the end of the process.
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Proceso terminado", 100, false);
                }
            }
            catch (ApplicationException ex)
            {
                UtilHG.EventoCatch(ex);
                // Rolls back only when a transaction is open, because a failure before
                // BeginTransaction leaves none.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                // Keeps the last progress text so the failing table and position stay visible;
                // this branch adds ex.Message, while the general branch below adds ex.ToString().
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", strMensajeEstado + ". Error:" + ex.Message, decimal.Zero, false);
            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();

                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", strMensajeEstado + ". Error:" + ex.ToString(), decimal.Zero, false);
            }
        }

        /// <summary>
        /// Actualiza Datos en Tabla
        /// </summary>
        private void ActualizaDataTable(System.Data.DataTable dt, string sCampo, string sNuevoDato)
        {
            // Writes the same value to the column on every row, in memory only; an empty table is
            // left unchanged.
            foreach (DataRow dr in dt.Rows)
            {
                dr[sCampo] = sNuevoDato;                
            }
        }

        #region Validaciones
        /// <summary>
        /// Verificar si existen Liquidaciones Historicas
        /// Caso = E -> Empleado
        /// Caso = V -> Vinculacion Laboral
        /// </summary>
        public bool ExisteLiqHistorica(string Caso, decimal Codigo)
        {            
            using (ActualizarCascadaBD bdActualizarCascada = new ActualizarCascadaBD(Motor))
            {
                // Only "E" picks the employee query; any other value, null included, picks the
                // vinculación query.
                if (Caso == "E")
                    return bdActualizarCascada.ExisteLiqHistoricaEmpleado(Codigo);
                else
                    return bdActualizarCascada.ExisteLiqHistoricaVinculacion(Codigo);
            }
        }  

        #endregion

    }
}
