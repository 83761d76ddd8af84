/*
 * Manages embargo increment rows and applies increments to periodic novelties that carry embargo
 * deductions. The single-row methods each open an EmbargoIncrementoBD on the shared Motor and hand
 * the model to it. AplicarIncrementos works inside one transaction. For each selected embargo it
 * finds the matching periodic novelties and records an applied-increment header per increment
 * code. It then ends the old novelty, computes the new value by ValorTipoIncremento, and inserts a
 * replacement novelty plus a detail row linking old and new. ValidarValorNovedad and
 * ValidarTiposIncremento supply amounts for that calculation.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using System;
using System.Collections;

namespace EvbeLio.CL.Proceso
{
    public class EmbargoIncrementoPrc : BasePrc
    {
        public EmbargoIncrementoPrc(Motor MotorBD) : base(MotorBD) { }

        //Se crea el modelo para que la vista tenga a quien leer las propiedades
        public IncrementoDs.EMBARGOINCREMENTO_TCLRow CrearModelo()
        {
            // Both rows go into new, separate DataTables, with -1 for numeric fields and
            // DateTime.MinValue for dates; the increment type row is handed to the embargo
            // increment row as its type.
            IncrementoDs.INCREMENTOTIPO_TCLRow drIncrementoTipo = new IncrementoDs.INCREMENTOTIPO_TCLDataTable().AddINCREMENTOTIPO_TCLRow(-1, string.Empty, string.Empty, string.Empty);
            IncrementoDs.EMBARGOINCREMENTO_TCLRow Modelo = new IncrementoDs.EMBARGOINCREMENTO_TCLDataTable().AddEMBARGOINCREMENTO_TCLRow(-1, -1, drIncrementoTipo, DateTime.MinValue, -1, DateTime.MinValue, DateTime.MinValue);
            return Modelo;
        }

        public IncrementoDs.EMBARGOINCREMENTO_TCLRow Insertar(IncrementoDs.EMBARGOINCREMENTO_TCLRow Modelo)
        {
            using (EmbargoIncrementoBD bd = new EmbargoIncrementoBD(this.Motor))
                //Ejecuta la operación insertar.
                return bd.Insertar(Modelo);
        }

        public IncrementoDs.EMBARGOINCREMENTO_TCLRow Actualizar(IncrementoDs.EMBARGOINCREMENTO_TCLRow Modelo)
        {
            using (EmbargoIncrementoBD bd = new EmbargoIncrementoBD(this.Motor))
                //Ejecuta la operación actualizar.
                return bd.Actualizar(Modelo);
        }

        /// <summary>
        /// Chooses the operation by whether Seleccionar finds a stored row for the model: null
        /// inserts, anything else updates, both through the same EmbargoIncrementoBD instance.
        /// </summary>
        public IncrementoDs.EMBARGOINCREMENTO_TCLRow InsertarOActualizar(IncrementoDs.EMBARGOINCREMENTO_TCLRow Modelo)
        {
            using (EmbargoIncrementoBD bd = new EmbargoIncrementoBD(this.Motor))
            {
                IncrementoDs.EMBARGOINCREMENTO_TCLRow drRow = CrearModelo();

                //Verifica la existencia de un modelo
                drRow = bd.Seleccionar(Modelo);
                if (drRow == null)
                    //Ejecuta la operación insertar.
                    return bd.Insertar(Modelo);
                else
                    //Ejecuta la operación actualizar.
                    return bd.Actualizar(Modelo);
            }
        }

        public bool Eliminar(IncrementoDs.EMBARGOINCREMENTO_TCLRow Modelo)
        {
            using (EmbargoIncrementoBD bd = new EmbargoIncrementoBD(this.Motor))
                //Ejecuta la operación eliminar.
                return bd.Eliminar(Modelo);
        }

        public IncrementoDs.EMBARGOINCREMENTO_TCLRow Seleccionar(IncrementoDs.EMBARGOINCREMENTO_TCLRow Modelo)
        {
            using (EmbargoIncrementoBD bd = new EmbargoIncrementoBD(this.Motor))
                //Ejecuta la operación seleccionar.
                return bd.Seleccionar(Modelo);
        }

        /// <summary>
        /// Applies increments to every periodic novelty whose vinculación and DetOrigen match a
        /// Modelo row's NUMVINCULACION and NUMEMBARGO. Returns true when at least one detail row
        /// was written. All writes share one transaction committed at the end. FechaIni and
        /// FechaFin are only stored in each detail row.
        /// </summary>
        public bool AplicarIncrementos(IncrementoDs.EMBARGOINCREMENTO_TCLDataTable Modelo, DateTime FechaIni, DateTime FechaFin)
        {
            try
            {
                
                Motor.BeginTransaction();
                bool AplicarIncrementos = true;

                //Variables para insertar el ingreso de vinculaciones
                ArrayList alVinc = new ArrayList();

                using (NovPeriodicaBD bdNovPeriodica = new NovPeriodicaBD(Motor))
                {
                    using (IncrementoPrc prcIncremento = new IncrementoPrc(Motor))
                    {
                        NovPeriodicaPrc prcNovPeriodica = new NovPeriodicaPrc(Motor);
                        // The novelties with an increment are loaded once and scanned again for
                        // every Modelo row.
                        NovPeriodicaDs.EmbargoNovPeriodicaDataTable dtNovEmbargos = bdNovPeriodica.CargarNovEmbargosConIncremento();
                        IncrementoDs.INCREMENTOAPLICADO_TCLRow drIncrementoApl = null;
                        IncrementoDs.INCREMENTOAPLICADODET_TCLRow drIncremenApldet = null;

                        DateTime dtFechaLiqIni = DateTime.MinValue;
                        DateTime dtFechaLiqFin = DateTime.MinValue;
                        decimal dValor = 0, dValorTipoIncremento = 0;

                        for (int i = 0; i < Modelo.Count; i++)
                        {
                            for (int x = 0; x < dtNovEmbargos.Count; x++)
                            {
                                if ((dtNovEmbargos[x].NumVinculacion == Modelo[i].NUMVINCULACION) && (dtNovEmbargos[x].DetOrigen == Modelo[i].NUMEMBARGO))
                                {
                                    //Inserta los datos de Incremento Aplicado (1 sola vez por incremento, se pregunta por el código de incremento para evitar repetirlo.
                                    if ((drIncrementoApl == null) || (drIncrementoApl.CODINCREMENTO != dtNovEmbargos[x].CodIncremento))
                                    {
                                        // A header is built when none exists yet or the increment
                                        // code changes. Following novelties with the same code
                                        // reuse it, together with the period dates from that
                                        // check.
                                        using (IncrementoAplicadoBD bdIncApl = new IncrementoAplicadoBD(Motor))
                                        {
                                            IncrementoDs.INCREMENTOTIPO_TCLRow drIncrementoTipo = new IncrementoDs.INCREMENTOTIPO_TCLDataTable().AddINCREMENTOTIPO_TCLRow(dtNovEmbargos[x].CodIncrementoTipo, string.Empty, string.Empty, string.Empty);
                                            drIncrementoApl = new IncrementoDs.INCREMENTOAPLICADO_TCLDataTable().AddINCREMENTOAPLICADO_TCLRow(-1, dtNovEmbargos[x].CodIncremento, drIncrementoTipo, dtNovEmbargos[x].Incremento, dtNovEmbargos[x].Valor, dtNovEmbargos[x].IsValorBaseIncrementoNull() ? -1 : dtNovEmbargos[x].ValorBaseIncremento, dtNovEmbargos[x].Estado, dtNovEmbargos[x].TipoValorIncremento, dtNovEmbargos[x].FechaInicialIncremento, dtNovEmbargos[x].FechaFinalIncremento, dtNovEmbargos[x].IsObsNull() ? string.Empty : dtNovEmbargos[x].Obs, DateTime.MinValue, DateTime.MinValue);
                                            using (EmbargoIncrementoBD bdEmbargoIncremento = new EmbargoIncrementoBD(Motor))
                                            {
                                                dtFechaLiqIni = bdEmbargoIncremento.FechaIniFrecuenciaXVinculacion(dtNovEmbargos[x].NumVinculacion);
                                                prcNovPeriodica.ValidarCronograma("R", dtNovEmbargos[x].NumVinculacion, dtFechaLiqIni, out dtFechaLiqFin);
                                            }
                                            // The header is inserted only when ValidarCronograma
                                            // returns the same date as the frequency start.
                                            // Otherwise the header is cleared and continue skips
                                            // this novelty, so nothing is ended or inserted for
                                            // it; the next matching novelty repeats the check.
                                            if (dtFechaLiqIni != dtFechaLiqFin)
                                            {
                                                drIncrementoApl = null;
                                                continue;
                                            }
                                            else
                                            {
                                                drIncrementoApl = bdIncApl.Insertar(drIncrementoApl);

                                            }
                                        }
                                    }
                                    //Actualiza los datos de la Novedad Periódica.
                                    DateTime dtFechaNovedad = dtFechaLiqFin;
                                    // The old novelty ends one day before the new start date, with
                                    // state "H", so old and new do not overlap; dtFechaNovedad is
                                    // the date from the most recent cronograma check.
                                    bdNovPeriodica.ActualizarEstado(dtNovEmbargos[x].NumVinculacion, dtNovEmbargos[x].CodConcepto, dtNovEmbargos[x].FechaIni, dtFechaNovedad.AddDays(-1), dtNovEmbargos[x].SecuenciaNovPeriodica, "H");
                                    //Calcula y actualiza los datos del Incremento.
                                    dValor = dtNovEmbargos[x].Valor;
                                    decimal ValorDefinido = 0;
                                    decimal dValorIncremento = 0;
                                    bool bAplicarIncremento = false;
                                    // For every type except "N" the amount is ValorIncremento as
                                    // stored; case "I" and the block after the switch apply it
                                    // unchanged.
                                    if (!dtNovEmbargos[x].ValorTipoIncremento.Equals("N")) dValorIncremento = dtNovEmbargos[x].ValorIncremento;
                                    switch (dtNovEmbargos[x].ValorTipoIncremento)
                                    {
                                        case "N":
                                            // dValorTipoIncremento is declared outside the loop.
                                            // It is reset to 0 before ValidarValorNovedad assigns it.
                                            dValorTipoIncremento = 0;
                                            ValidarValorNovedad(dtNovEmbargos[x], ref dValorTipoIncremento);
                                            if (dtNovEmbargos[x].TipoValorIncremento.Equals("Porcentual", StringComparison.OrdinalIgnoreCase))
                                            {
                                                // Values below 1 count as fractions and others as
                                                // whole percentages, so both 0.05 and 5 raise 1,000
                                                // to 1,050; decimal.Round then removes decimals.
                                                // Every percentage branch below uses this rule.
                                                dValor = decimal.Round(dValor + ((dValor) * ((dValorTipoIncremento < 1) ? dValorTipoIncremento : dValorTipoIncremento / 100)));
                                            }
                                            else
                                            {
                                                dValor += dValorTipoIncremento;
                                            }
                                            break;
                                        case "A":
                                            if (dtNovEmbargos[x].ValorTipoIncremento == "N") dValor += dtNovEmbargos[x].ValorNovedadIncremento;
                                            else dValor += dtNovEmbargos[x].ValorIncremento;
                                            break;
                                        case "D":
                                            // Case "D" applies the absolute difference between
                                            // ValorIncremento and ValorBaseIncremento, with a null
                                            // base counted as 0. For example, 8 and 5 give 3,
                                            // which as a percentage turns 1,000 into 1,030.
                                            ValorDefinido = Math.Abs(dtNovEmbargos[x].ValorIncremento - (dtNovEmbargos[x].IsValorBaseIncrementoNull() ? 0 : dtNovEmbargos[x].ValorBaseIncremento));
                                            if (dtNovEmbargos[x].TipoValorIncremento.Equals("Porcentual", StringComparison.OrdinalIgnoreCase))
                                            {
                                                dValor = decimal.Round(dValor + ((dValor) * ((ValorDefinido < 1) ? ValorDefinido : ValorDefinido / 100)));
                                            }
                                            else
                                            {
                                                dValor += ValorDefinido;
                                            }
                                            break;
                                        case "M":
                                            // Case "M" applies the larger of ValorIncremento and
                                            // ValorBaseIncremento, again with a null base counted
                                            // as 0; equal values take the first branch.
                                            if (dtNovEmbargos[x].ValorIncremento >= (dtNovEmbargos[x].IsValorBaseIncrementoNull() ? 0 : dtNovEmbargos[x].ValorBaseIncremento))
                                                ValorDefinido = dtNovEmbargos[x].ValorIncremento;
                                            else if ((dtNovEmbargos[x].IsValorBaseIncrementoNull() ? 0 : dtNovEmbargos[x].ValorBaseIncremento) >= dtNovEmbargos[x].ValorIncremento)
                                                ValorDefinido = dtNovEmbargos[x].IsValorBaseIncrementoNull() ? 0 : dtNovEmbargos[x].ValorBaseIncremento;

                                            if (dtNovEmbargos[x].TipoValorIncremento.Equals("Porcentual", StringComparison.OrdinalIgnoreCase))
                                            {
                                                dValor = decimal.Round(dValor + ((dValor) * ((ValorDefinido < 1) ? ValorDefinido : ValorDefinido / 100)));
                                            }
                                            else
                                            {
                                                dValor += ValorDefinido;
                                            }
                                            break;
                                        case "S":
                                            // Case "S" takes the percentage of the vinculación's
                                            // basic salary and adds it to the novelty value; a
                                            // basic of 2,000,000 at 10 adds 200,000. With a
                                            // non-percentage type, dValor keeps the novelty value.
                                            ValidarValorNovedad(dtNovEmbargos[x], ref dValorTipoIncremento);
                                            decimal BasicoTmp = 0;
                                            using (EmbargoIncrementoBD bdEmbargoIncremento = new EmbargoIncrementoBD(Motor))
                                            {
                                                BasicoTmp = bdEmbargoIncremento.ObtenerBasicoVinculacion(dtNovEmbargos[x].NumVinculacion);
                                            }
                                            if (dtNovEmbargos[x].TipoValorIncremento.Equals("Porcentual", StringComparison.OrdinalIgnoreCase))
                                            {
                                                dValor = decimal.Round(dValor + ((BasicoTmp) * ((dValorTipoIncremento < 1) ? dValorTipoIncremento : dValorTipoIncremento / 100)));
                                            }

                                            break;
                                        case "T":
                                            using (IncrementoBD bdIncremento = new IncrementoBD(Motor))
                                            {
                                                // Case "T" reads ValorIncremento and
                                                // ValorBaseIncremento as codes of two other
                                                // increments and loads both. It throws when either
                                                // first row has Estado "H", which rolls back the
                                                // whole run through the catch below.
                                                IncrementoDs.IncrementoXTipoDataTable dtIncrementoRef = bdIncremento.CargarIncremento(dtNovEmbargos[x].ValorIncremento);
                                                IncrementoDs.IncrementoXTipoDataTable dtIncrementoBase = bdIncremento.CargarIncremento(dtNovEmbargos[x].ValorBaseIncremento);
                                                if (dtIncrementoRef[0].Estado.Equals("H") || dtIncrementoBase[0].Estado.Equals("H"))
                                                    throw new ApplicationException("El incremento a aplicar presenta incrementos relacionados inactivos.");
                                                // ValidarTiposIncremento gives 0 unless exactly one
                                                // row came back, and that 0 then takes part in the
                                                // comparison.
                                                decimal IncrementoRef = ValidarTiposIncremento(dtIncrementoRef, dtNovEmbargos[x].NumVinculacion);
                                                decimal IncrementoBase = ValidarTiposIncremento(dtIncrementoBase, dtNovEmbargos[x].NumVinculacion);

                                                IncrementoDs.IncrementoXTipoRow drIncrementoRef = (IncrementoDs.IncrementoXTipoRow)dtIncrementoRef.Rows[0];
                                                IncrementoDs.IncrementoXTipoRow drIncrementoBase = (IncrementoDs.IncrementoXTipoRow)dtIncrementoBase.Rows[0];

                                                // The larger value is applied after the switch only
                                                // when both increments share the same TipoValor;
                                                // differing types leave dValor as it was.
                                                if (drIncrementoRef.TipoValor == drIncrementoBase.TipoValor)
                                                {
                                                    ValorDefinido = (IncrementoRef > IncrementoBase) ? IncrementoRef : IncrementoBase;
                                                    dValorIncremento = ValorDefinido;
                                                    bAplicarIncremento = true;
                                                }
                                            }
                                            break;
                                        case "I":
                                            // Case "I" applies ValorIncremento directly in the
                                            // block after the switch.
                                            bAplicarIncremento = true;
                                            break;
                                    }

                                    // Only cases "T" and "I" set this flag; the other cases have
                                    // already changed dValor themselves.
                                    if (bAplicarIncremento)
                                    {
                                        if (dtNovEmbargos[x].TipoValorIncremento.Equals("Porcentual", StringComparison.OrdinalIgnoreCase))
                                            dValor = decimal.Round(dValor + ((dValor) * ((dValorIncremento < 1) ? dValorIncremento : dValorIncremento / 100)));
                                        else
                                            dValor += dValorIncremento;
                                    }

                                    //Generador para Novedad Periódica                                   
                                    decimal dSecuenciaNovPeriodica = prcNovPeriodica.Insertar(dtNovEmbargos[x].NumVinculacion, dtNovEmbargos[x].CodConcepto, dtFechaNovedad, DBNull.Value, dValor, dtNovEmbargos[x].Origen, dtNovEmbargos[x].DetOrigen, dtNovEmbargos[x].IsValorTotalNull() ? DBNull.Value : (object)dtNovEmbargos[x].ValorTotal, dtNovEmbargos[x].IsValorAcumuladoNull() ? DBNull.Value : (object)dtNovEmbargos[x].ValorAcumulado, dtNovEmbargos[x].Estado, dtNovEmbargos[x].IsCodActoAdministrativoNull() ? DBNull.Value : (object)dtNovEmbargos[x].CodActoAdministrativo, dtNovEmbargos[x].IsActoAdministrativoFechaNull() ? DBNull.Value : (object)dtNovEmbargos[x].ActoAdministrativoFecha, dtNovEmbargos[x].IsActoAdministrativoNumeroNull() ? DBNull.Value : (object)dtNovEmbargos[x].ActoAdministrativoNumero, dtNovEmbargos[x].IsObsNull() ? DBNull.Value : (object)dtNovEmbargos[x].Obs, DBNull.Value, DBNull.Value, DBNull.Value);
                                    // The detail ties the header to the old novelty's sequence and
                                    // value and to the new sequence and value. Null totals are
                                    // stored as -1. Every detail adds its vinculación to alVinc,
                                    // so one vinculación can appear several times.
                                    using (IncrementoAplicadoBD bdIncApl = new IncrementoAplicadoBD(Motor))
                                    {
                                        drIncremenApldet = new IncrementoDs.INCREMENTOAPLICADODET_TCLDataTable().AddINCREMENTOAPLICADODET_TCLRow(drIncrementoApl, dtNovEmbargos[x].NumVinculacion, dtNovEmbargos[x].DetOrigen, dtNovEmbargos[x].CodConcepto, dtNovEmbargos[x].SecuenciaNovPeriodica, dtNovEmbargos[x].Valor, dtNovEmbargos[x].IsValorTotalNull() ? -1 : dtNovEmbargos[x].ValorTotal, dtNovEmbargos[x].IsValorAcumuladoNull() ? -1 : dtNovEmbargos[x].ValorAcumulado, dSecuenciaNovPeriodica, dValor, FechaIni, FechaFin, DateTime.MinValue);
                                        bdIncApl.InsertarDet(drIncremenApldet);
                                        alVinc.Add(Modelo[i].NUMVINCULACION);
                                    }
                                }
                            }
                        }//fin for que itera la tabla Modelo
                    }
                }
                Motor.CommitTransaction();
                // A run where every novelty was skipped still commits and returns false.
                if (alVinc.Count > 0) return AplicarIncrementos = true;
                else return AplicarIncrementos = false;

            }
            catch (ApplicationException ex)
            {
                // Both handlers roll back only while a transaction is still active, then rethrow
                // the same exception object to the caller.
                if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                throw ex;
            }
            catch (Exception ex)
            {
                //Si la conexion esta abierta cierra la transaccion
                if (Motor.TransaccionActiva) Motor.RollbackTransaction();
                throw ex;
            }
        }

        /// <summary>
        /// Returns the Valor of the only row in dtIncremento, or 0 when the table is empty or holds
        /// more than one row.
        /// </summary>
        public decimal ValidarTiposIncremento(IncrementoDs.IncrementoXTipoDataTable dtIncremento, object Numvinculacion)
        {
            decimal ValorTmp = 0;
            //Si encuentra un registro, quiere decir que el rango de las fechas de la vigencia del incremento están correctas.
            if (dtIncremento.Rows.Count == 1)
            {
                IncrementoDs.IncrementoXTipoRow drIncrementoTipo = (IncrementoDs.IncrementoXTipoRow)dtIncremento.Rows[0];
                ValorTmp = drIncrementoTipo.Valor;
            }
            return ValorTmp;
        }

        /// <summary>
        /// Sets ValorSalida to the increment amount. For type "N" it uses ValorNovedadIncremento,
        /// but only when that is not null and its text passes Validar.EsNumero; otherwise
        /// ValorSalida keeps the caller's value. For every other type it uses ValorIncremento.
        /// </summary>
        public void ValidarValorNovedad(NovPeriodicaDs.EmbargoNovPeriodicaRow drEmbargo, ref decimal ValorSalida)
        {
            if (drEmbargo.ValorTipoIncremento == "N")
            {
                if (!drEmbargo.IsValorNovedadIncrementoNull())
                    if (Validar.EsNumero(drEmbargo.ValorNovedadIncremento.ToString()))
                        ValorSalida = drEmbargo.ValorNovedadIncremento;
            }
            else
                ValorSalida = drEmbargo.ValorIncremento;
            
        }
    }
}
