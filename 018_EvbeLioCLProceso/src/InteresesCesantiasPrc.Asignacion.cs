/*
 * Builds a year-by-year interest schedule for the FNA severance records of one document, writes it
 * as detail rows, and drives the interest assignment, reversal and confirmation batch process.
 * ObtenerInteresesFNA and CargarInteresesFNADet share the same balance loop: a starting balance
 * from the earliest record, 12% interest added each year up to a cut-off year, anticipos
 * subtracted and SALDO amounts added along the way. The batch side keeps its state in
 * _intCesAsignarParam. One of the IniciarAsignacion overloads must fill that field before Asignar
 * runs, and Asignar then reports progress through ActualizarEstadoProceso.
 */
namespace EvbeLio.CL.Proceso
{
    using EvbeLio.CL.BD;
    using EvbeLio.CL.Modelo;
    using EvbeLio.FM.Modelo;
    using EvbeLio.HG.Modelo;
    using EvbeLio.PE.Modelo;
    using EVROLIN.HG.BD;
    using EVROLIN.HG.Comun;
    using EVROLIN.HG.Proceso;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class InteresesCesantiasPrc : BasePrc
    {
        /// <summary>
        /// Returns the schedule plus totals and also inserts the schedule rows through
        /// InsertarFNADet. Unlike CargarInteresesFNADet, it does not delete existing detail rows
        /// first.
        /// </summary>
        public ValoresInteresesFNAVM ObtenerInteresesFNA(decimal codTipoDocumento, decimal numeroDocumento, int? periodoCorte = null, bool validarPeriodo = false)
        {
            ValoresInteresesFNAVM model = new ValoresInteresesFNAVM();
            model.ListaValoresIntereses = new List<ValoresInteresesFNA_M>();
            List<FNADet_MCL> registrosFNADet;
            List<FNA_MCL> pagosCesantiasFNA;
            FNA_MCL ultimo;

            // With no periodoCorte, the schedule runs through last year. For example, a call made
            // during 2024 stops at period 2023.
            int anioActual = periodoCorte.HasValue ? periodoCorte.Value : DateTime.Now.AddYears(-1).Year;
            registrosFNADet = this.SeleccionarRegistrosFNADet(numeroDocumento);
            pagosCesantiasFNA = this.SeleccionarPagosCesantiasFNA(codTipoDocumento, numeroDocumento);
            // OrderBy ascending picks the earliest period. The default comparer for decimal? puts
            // null before any value, so a record without PERIODO is chosen whenever one exists.
            ultimo = pagosCesantiasFNA != null ? pagosCesantiasFNA.OrderBy(x => x.PERIODO).FirstOrDefault() : null;

            // With validarPeriodo the null-period case becomes an error. Without it, no schedule
            // is built and only the totals are filled.
            if(validarPeriodo && ultimo != null && !ultimo.PERIODO.HasValue)
            {
                throw new ApplicationException("El registro de FNA no tiene el dato del PERIODO diligenciado.");
            }

            decimal saldoAcumulado = default;

            // Reaching this block means the earliest record has a period. Because nulls sort
            // first, every record then has a PERIODO, which keeps the .Value lookups in the loop
            // from throwing.
            if (ultimo != null && ultimo.PERIODO.HasValue)
            {
                decimal periodo = ultimo.PERIODO.Value;
                saldoAcumulado = ultimo.VALORTRANSFERIDO ?? 0;
                decimal intereses = 0;
                // Opening balance is the transferred value minus that record's own anticipo. For
                // example, 1,000,000 transferred and 200,000 anticipo gives 800,000.
                saldoAcumulado = saldoAcumulado - (ultimo.ANTICIPOSFNA ?? 0);

                // The first row carries no interest and uses 0 as its prestación code.
                ValoresInteresesFNA_M temp = new ValoresInteresesFNA_M { ValorFNA = saldoAcumulado, ValorInteres = 0, Periodo = periodo, AnticipoPeriodo = ultimo.ANTICIPOSFNA ?? 0, PrestacionAnticipo = 0 };
                model.ListaValoresIntereses.Add(temp);
                // Adds one row per year after the starting period, up to anioActual inclusive. If
                // the start period is already at or past anioActual, only the opening row exists.
                while (periodo < anioActual)
                {
                    decimal saldo = 0, prestacionEconomica = 0;
                    decimal? prestacion = 0;
                    periodo++;

                    // With a single record, that record is the starting one, so there are no later
                    // yearly records to look up.
                    if (pagosCesantiasFNA.Count > 1)
                    {
                        FNA_MCL prestamoDos = pagosCesantiasFNA.Where(x => x.PERIODO.Value == periodo).FirstOrDefault();

                        // Only an anticipo on a record with CODESTADOFNA 2 lowers the balance and
                        // is reported with its prestación code. Anticipos in any other state leave
                        // the balance unchanged.
                        if (prestamoDos != null && prestamoDos.ANTICIPOSFNA.HasValue && prestamoDos.CODESTADOFNA == 2)
                        {
                            saldoAcumulado = saldoAcumulado - prestamoDos.ANTICIPOSFNA.Value;
                            prestacionEconomica = prestamoDos.ANTICIPOSFNA.Value;
                            prestacion = prestamoDos.CODPRESTACIONECONOMICA == null? null: prestamoDos.CODPRESTACIONECONOMICA;
                        }

                        // SALDO is read regardless of the anticipo state and is added after the
                        // year's interest is computed.
                        if (prestamoDos != null && prestamoDos.SALDO.HasValue)
                        {
                            saldo = prestamoDos.SALDO.Value;
                        }
                    }

                    // A negative balance ends the schedule with a row that has no interest.
                    // SaldoTotalFNA then reports that negative value.
                    if (saldoAcumulado < 0)
                    {
                        temp = new ValoresInteresesFNA_M { ValorFNA = saldoAcumulado, ValorInteres = 0, Periodo = periodo, AnticipoPeriodo = prestacionEconomica, PrestacionAnticipo = prestacion };
                        model.ListaValoresIntereses.Add(temp);
                        break;
                    }
                    if (saldoAcumulado != 0)
                    {
                        // Interest is 12% of the balance before SALDO is added. For example, a
                        // balance of 1,000,000 with SALDO 500,000 gives interest 120,000, a row
                        // ValorFNA of 1,620,000, and 1,620,000 carried into the next year.
                        intereses = saldoAcumulado * (decimal)0.12;
                        saldoAcumulado += saldo;
                        temp = new ValoresInteresesFNA_M { ValorFNA = saldoAcumulado + intereses, ValorInteres = intereses, Periodo = periodo, AnticipoPeriodo = prestacionEconomica, PrestacionAnticipo = prestacion };
                        model.ListaValoresIntereses.Add(temp);
                        // Interest compounds: the next year's 12% applies to this year's balance
                        // plus interest. For example, 1,000,000 becomes 1,120,000 and then
                        // 1,254,400 after two years with no other movements.
                        saldoAcumulado += intereses;
                    }
                    else
                    {
                        // A balance of exactly zero stops the schedule without adding a row for
                        // this year.
                        break;
                    }
                }
            }
            // Sums transfers over every record. If the record list is null, the result is null.
            model.ValoresReportadosFNA = pagosCesantiasFNA?.Sum(x => x.VALORTRANSFERIDO ?? 0);
            // Counts anticipos in any state, including records with no period, but skips periods
            // after the cut-off year.
            model.AnticiposFNA = pagosCesantiasFNA?.Where(x => !x.PERIODO.HasValue || x.PERIODO.Value <= anioActual).Sum(x => x.ANTICIPOSFNA ?? 0);
            // Stays 0 when no schedule was built.
            model.SaldoTotalFNA = saldoAcumulado;

            if (model.ListaValoresIntereses.Any())
            {
                List<FNADet_MCL> valoresIntereses = model.ListaValoresIntereses.Select(l => new FNADet_MCL()
                {
                    NUMERODOCUMENTO = numeroDocumento,
                    PERIODO = l.Periodo,
                    VALOR = l.ValorFNA,
                    VALORINTERES = l.ValorInteres,
                    ANTICIPOS = l.AnticipoPeriodo,
                    CODPRESTACIONECONOMICA = l.PrestacionAnticipo
                }).ToList();

                this.InsertarFNADet(valoresIntereses, numeroDocumento);
            }
            return model;
        }

        /// <summary>
        /// Recomputes the same schedule as ObtenerInteresesFNA, replacing the document's stored
        /// detail rows and returning nothing. It never throws for a missing PERIODO; that case just
        /// produces no rows.
        /// </summary>
        public void CargarInteresesFNADet(decimal codTipoDocumento, decimal numeroDocumento, int? anio = null)
        {
            ValoresInteresesFNAVM model = new ValoresInteresesFNAVM();
            model.ListaValoresIntereses = new List<ValoresInteresesFNA_M>();
            int anioActual = anio.HasValue ? anio.Value : DateTime.Now.AddYears(-1).Year;
            List<FNADet_MCL> registrosFNADet = this.SeleccionarRegistrosFNADet(numeroDocumento);
            List<FNA_MCL> pagosCesantiasFNA = this.SeleccionarPagosCesantiasFNA(codTipoDocumento, numeroDocumento);

            // Stored rows are deleted and the loaded list is emptied, so the branch below always
            // runs and the schedule is always rebuilt from the payment records.
            EliminarRegistrosFNADet(numeroDocumento);
            registrosFNADet.Clear();

            if (!registrosFNADet.Any())
            {
                // Same earliest-period selection as in ObtenerInteresesFNA, with null periods
                // sorting first.
                FNA_MCL ultimo = pagosCesantiasFNA != null ? pagosCesantiasFNA.OrderBy(x => x.PERIODO).FirstOrDefault() : null;
                decimal saldoAcumulado = 0;

                if (ultimo != null && ultimo.PERIODO.HasValue)
                {
                    decimal periodo = ultimo.PERIODO.Value;
                    // A starting record without VALORTRANSFERIDO is treated as 0, as in
                    // ObtenerInteresesFNA.
                    saldoAcumulado = ultimo.VALORTRANSFERIDO ?? 0;
                    decimal intereses = 0;

                    // Subtracts the opening anticipo only when present, which matches the ?? 0
                    // form used in ObtenerInteresesFNA.
                    if (ultimo.ANTICIPOSFNA != null)
                    {
                        saldoAcumulado = saldoAcumulado - ultimo.ANTICIPOSFNA.Value;
                    }

                    ValoresInteresesFNA_M temp = new ValoresInteresesFNA_M { ValorFNA = saldoAcumulado, ValorInteres = 0, Periodo = periodo, AnticipoPeriodo = ultimo.ANTICIPOSFNA ?? 0, PrestacionAnticipo = 0 };
                    model.ListaValoresIntereses.Add(temp);

                    while (periodo < anioActual)
                    {
                        decimal saldo = 0, prestacionEconomica = 0;
                        decimal? prestacion = 0;
                        periodo++;

                        // Per-year lookups only matter when records beyond the starting one exist.
                        // The .Value access holds because every record has a period once this loop
                        // is reached.
                        if (pagosCesantiasFNA.Count > 1)
                        {
                            FNA_MCL prestamoDos = pagosCesantiasFNA.Where(x => x.PERIODO.Value == periodo).FirstOrDefault();

                            // Only anticipos in state 2 reduce the balance and set the prestación
                            // code, which may be null here.
                            if (prestamoDos != null && prestamoDos.ANTICIPOSFNA != null && prestamoDos.CODESTADOFNA == 2)
                            {
                                saldoAcumulado = saldoAcumulado - prestamoDos.ANTICIPOSFNA.Value;
                                prestacionEconomica = prestamoDos.ANTICIPOSFNA.Value;
                                prestacion = prestamoDos.CODPRESTACIONECONOMICA;
                            }

                            if (prestamoDos != null && prestamoDos.SALDO != null)
                            {
                                saldo = prestamoDos.SALDO.Value;
                            }
                        }

                        // A negative balance ends the schedule with a zero-interest row.
                        if (saldoAcumulado < 0)
                        {
                            temp = new ValoresInteresesFNA_M { ValorFNA = saldoAcumulado, ValorInteres = 0, Periodo = periodo, AnticipoPeriodo = prestacionEconomica, PrestacionAnticipo = prestacion };
                            model.ListaValoresIntereses.Add(temp);
                            break;
                        }
                        if (saldoAcumulado != 0)
                        {
                            // 12% interest on the balance before SALDO is added, then compounded
                            // into the next year. This is the same arithmetic as
                            // ObtenerInteresesFNA.
                            intereses = saldoAcumulado * (decimal)0.12;
                            saldoAcumulado += saldo;
                            temp = new ValoresInteresesFNA_M { ValorFNA = saldoAcumulado + intereses, ValorInteres = intereses, Periodo = periodo, AnticipoPeriodo = prestacionEconomica, PrestacionAnticipo = prestacion };
                            model.ListaValoresIntereses.Add(temp);
                            saldoAcumulado += intereses;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                    
                // Nothing is inserted when the earliest record has no period or no record exists.
                // In that case the deletion above still leaves the document with no detail rows.
                if (model.ListaValoresIntereses.Any())
                {
                    List<FNADet_MCL> valoresIntereses = model.ListaValoresIntereses.Select(l => new FNADet_MCL()
                    {
                        NUMERODOCUMENTO = numeroDocumento,
                        PERIODO = l.Periodo,
                        VALOR = l.ValorFNA,
                        VALORINTERES = l.ValorInteres,
                        ANTICIPOS = l.AnticipoPeriodo,
                        CODPRESTACIONECONOMICA = l.PrestacionAnticipo
                    }).ToList();

                    this.InsertarFNADet(valoresIntereses, numeroDocumento);
                }
            }
        }

        /// <summary>
        /// Enumerable.Sum over decimal? skips null SALDO values and gives 0 when none has a value.
        /// Null is returned only when the record list itself is null.
        /// </summary>
        public decimal? SaldoFNA(decimal codTipoDocumento, decimal numeroDocumento)
        {
            List<FNA_MCL> pagos = SeleccionarPagosCesantiasFNA(codTipoDocumento, numeroDocumento);
            decimal? saldo = pagos?.Sum(x => x.SALDO);
            return saldo;
        }

        /// <summary>
        /// Passes straight through to the data layer. The next three methods do the same for
        /// reading, deleting and inserting detail rows.
        /// </summary>
        public List<FNA_MCL> SeleccionarPagosCesantiasFNA(decimal codTipoDocumento, decimal numeroDocumento)
        {
            return this._interesesCesantiasBD.SeleccionarPagosCesantiasFNA(codTipoDocumento, numeroDocumento);
        }
        
        public List<FNADet_MCL> SeleccionarRegistrosFNADet(decimal numeroDocumento)
        {
            return this._interesesCesantiasBD.SeleccionarRegistrosFNADet(numeroDocumento);
        }

        public void EliminarRegistrosFNADet(decimal numeroDocumento)
        {
            this._interesesCesantiasBD.EliminarRegistrosFNADet(numeroDocumento);
        }

        public void InsertarFNADet(List<FNADet_MCL> registros, decimal numDocumento)
        {
            this._interesesCesantiasBD.InsertarFNADet(registros, numDocumento);
        }

        /// <summary>
        /// A date is required before anything else. The caller then needs the "S" permission on
        /// SustaciarIntCesan.
        /// </summary>
        public List<ConsultarItem> CargarFiltro(ConsultarViewModel modelo)
        {
            if (modelo.Fecha == null)
            {
                throw new ApplicationException("Debe seleccionar una fecha para proceder con la busqueda");
            }

            ValidarPermiso(this.Motor, "SustaciarIntCesan", "S");
            var entidadLista = this._interesesCesantiasBD.SeleccionarEntidadLista();

            // The connection's entity code must appear in the entity list. If several entries
            // match, the first one supplies CODENTIDAD.
            if (entidadLista == null || !entidadLista.Any(x => x.CODCONEXION == this.Motor.Certificado.Entidad))
            {
                throw new ApplicationException("No se encontro la entidad asociada a la conexión " + this.Motor.Certificado.Entidad);
            }

            decimal entidad = entidadLista.FirstOrDefault(x => x.CODCONEXION == this.Motor.Certificado.Entidad).CODENTIDAD;
            return this._interesesCesantiasBD.CargarFiltro(entidad, modelo);
        }

        /// <summary>
        /// Stores the run parameters in _intCesAsignarParam for a later Asignar call on this same
        /// instance. It requires the "U" permission and returns the process code.
        /// </summary>
        public long IniciarAsignacion(AsignarViewModel modelo, string accion, long codProceso = 0)
        {
            ValidarPermiso(this.Motor, "SustaciarIntCesan", "U");
            var entidadLista = this._interesesCesantiasBD.SeleccionarEntidadLista();

            if(entidadLista == null || !entidadLista.Any(x => x.CODCONEXION == this.Motor.Certificado.Entidad))
            {
                throw new ApplicationException("No se encontro la entidad asociada a la conexión " + this.Motor.Certificado.Entidad);
            }

            decimal entidad = entidadLista.FirstOrDefault(x => x.CODCONEXION == this.Motor.Certificado.Entidad).CODENTIDAD;
            // The process label maps A to Asignación, R to Reversión and any other action to
            // Confirmación, followed by the date in short format.
            this._intCesAsignarParam = new IntCesAsignarParam
            {
                CodEntidad = entidad,
                Accion = accion,
                Fecha = modelo.Fecha,
                Proceso = "Intereses Cesantías " + (accion == "A" ? "Asignación" : accion == "R" ? "Reversión" : "Confirmación") + ". Fecha: " + modelo.Fecha.ToShortDateString(),
                ProcesoTipo = "ICAC",
                CodEmpleado = modelo.CodEmpleado
            };

            this._intCesAsignarParam.CodProceso = codProceso;

            // A codProceso of 0 creates a new process record. Any other value reuses the given
            // process.
            if (codProceso == 0)
            {
                this._intCesAsignarParam.CodProceso = this._procesoEstadoPrc.Nuevo(
                this._intCesAsignarParam.Proceso,
                this._intCesAsignarParam.ProcesoTipo);
            }

            return this._intCesAsignarParam.CodProceso;
        }

        /// <summary>
        /// Builds the same parameters as IniciarAsignacion but registers the process through
        /// ProcesoEstadoBD together with the parameters serialized as XML. Only the returned
        /// process code is kept; the stored parameters still carry CodProceso 0.
        /// </summary>
        public long IniciarAsignacionExterna(AsignarViewModel modelo, string accion)
        {
            ValidarPermiso(this.Motor, "SustaciarIntCesan", "U");
            var entidadLista = this._interesesCesantiasBD.SeleccionarEntidadLista();

            if (entidadLista == null || !entidadLista.Any(x => x.CODCONEXION == this.Motor.Certificado.Entidad))
            {
                throw new ApplicationException("No se encontro la entidad asociada a la conexión " + this.Motor.Certificado.Entidad);
            }

            decimal entidad = entidadLista.FirstOrDefault(x => x.CODCONEXION == this.Motor.Certificado.Entidad).CODENTIDAD;
            this._intCesAsignarParam = new IntCesAsignarParam
            {
                CodEntidad = entidad,
                Accion = accion,
                Fecha = modelo.Fecha,
                Proceso = "Intereses Cesantías " + (accion == "A" ? "Asignación" : accion == "R" ? "Reversión" : "Confirmación") + ". Fecha: " + modelo.Fecha.ToShortDateString(),
                ProcesoTipo = "ICAC",
                CodEmpleado = modelo.CodEmpleado
            };

            // The using block disposes the ProcesoEstadoBD after the insert, even though the
            // return happens inside it.
            using (ProcesoEstadoBD _procesoEstado = new ProcesoEstadoBD(this.Motor))
            {
                return _procesoEstado.Insertar(
                this._intCesAsignarParam.Proceso,
                this._intCesAsignarParam.ProcesoTipo,
                Xml.Serializar(this._intCesAsignarParam));
            }
        }

        /// <summary>
        /// Installs a parameter object built elsewhere and sets its process code. This skips the
        /// entity lookup and permission check that the other overloads perform.
        /// </summary>
        public void IniciarAsignacion(long codProceso, IntCesAsignarParam param)
        {
            this._intCesAsignarParam = param;
            this._intCesAsignarParam.CodProceso = codProceso;
        }

        /// <summary>
        /// Accepts an object argument that is ignored, so it can be handed to code expecting a
        /// one-argument callback.
        /// </summary>
        public void Asignar(object obj)
        {
            this.Asignar();
        }

        /// <summary>
        /// Runs the action stored in _intCesAsignarParam, so one of the IniciarAsignacion overloads
        /// must have run first. Errors are not rethrown; they end up as an "E" process state.
        /// </summary>
        public void Asignar()
        {
            try
            {
                // Reversal and confirmation each check their own "E" permission and finish at
                // progress 100 with state "T" once their work returns.
                if (this._intCesAsignarParam.Accion == "R")
                {
                    this.Motor.Seguridad.Permiso("IntCesRevertir", "E");
                    this.ActualizarEstadoProceso(this._intCesAsignarParam.CodProceso, "P", "Inicia ejecución del proceso de reversión. Reversando registros. ", 0);
                    this.Revertir(this._intCesAsignarParam.CodProceso);
                    this.ActualizarEstadoProceso(this._intCesAsignarParam.CodProceso, "T", "Terminado", 100);
                    return;
                }

                if (this._intCesAsignarParam.Accion == "C")
                {
                    this.Motor.Seguridad.Permiso("IntCesConfirmar", "E");
                    this.ActualizarEstadoProceso(this._intCesAsignarParam.CodProceso, "P", "Inicia ejecución del proceso de confirmación. Confirmando registros. ", 0);
                    this.Confirmar(this._intCesAsignarParam.CodProceso);
                    this.ActualizarEstadoProceso(this._intCesAsignarParam.CodProceso, "T", "Terminado", 100);
                    return;
                }

                // Any action other than R or C runs assignment, including values whose label reads
                // Confirmación.
                this.Motor.Seguridad.Permiso("IntCesAsignar", "E");
                this.ActualizarEstadoProceso(this._intCesAsignarParam.CodProceso, "P", "Inicia ejecución del proceso de asignación. Cargando candidatos. ", 1);
                // .Result blocks until the candidates load. A failure there surfaces as an
                // exception caught below.
                List<AsignadoIntCesantias_MFM> candidatos = this.ObtenerCandidatosAsync(this._intCesAsignarParam.CodEntidad, this._intCesAsignarParam.CodEmpleado, this._intCesAsignarParam.Fecha, true, false).Result;

                // The count in the final message is the number of candidates passed to
                // AgregarCandidato.
                if (candidatos != null && candidatos.Any())
                {
                    this.AgregarCandidato(candidatos, this._intCesAsignarParam.Fecha, this._intCesAsignarParam.CodEntidad, this._intCesAsignarParam.CodProceso);
                    this.ActualizarEstadoProceso(this._intCesAsignarParam.CodProceso, "T", string.Format("Terminado. Se procesaron {0} candidatos", candidatos.Count), 100);
                }
                else
                {
                    // When the run targets one employee, an empty result is reported as that
                    // employee not meeting the requirements.
                    if (this._intCesAsignarParam.CodEmpleado.HasValue)
                    {
                        this.ActualizarEstadoProceso(this._intCesAsignarParam.CodProceso, "T", string.Format("El docente {0} no cumple con los requisitos para ser asignado.", this._intCesAsignarParam.CodEmpleado.Value), 100);
                    }
                    else
                    {
                        this.ActualizarEstadoProceso(this._intCesAsignarParam.CodProceso, "T", "Terminado. No se proceso ningún candidato", 100);
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text is stored as the process message, with progress reset to
                // 0.
                UtilHG.EventoCatch(ex);
                this.ActualizarEstadoProceso(this._intCesAsignarParam.CodProceso, "E", ex.ToString(), 0);
            }
        }

        /// <summary>
        /// Updates the process state only when liquidarSaldo is false. When it is true, the call
        /// does nothing.
        /// </summary>
        private void ActualizarEstadoProcesoSeguro(bool liquidarSaldo, string estado, string mensaje, decimal progreso)
        {
            if (!liquidarSaldo)
            {
                this.ActualizarEstadoProceso(this._intCesAsignarParam.CodProceso, estado, mensaje, progreso);
            }
        }
    }
}
