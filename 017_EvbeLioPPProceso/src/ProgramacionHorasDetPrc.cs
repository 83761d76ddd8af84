/*
 * Turns requests for scheduled work hours into detail rows and answers queries about them, mostly
 * by opening a ProgramacionHorasDetBD on the inherited Motor for a single call. Docente inserts
 * check normative schedules, weekly and monthly limits and the hour budget. They split the time
 * into day and night with CalcularHoras and pass each share to InsertarHorasXDistribucion, which
 * drains distribution balances smallest first. Administrative inserts walk the span in one-hour
 * steps around a simulated shift end, fill buckets stored as subtypes 34 to 39, and check monthly
 * limits through ValidarInsertAdministrativo. Insert methods overwrite fields of the filter object
 * they receive.
 */
using Newtonsoft.Json;
using Polly;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.EO.Modelo;
using EvbeLio.EO.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.NTF.MD;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Web;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Holds no fields of its own. Every method builds the BD or Prc helpers it needs on the Motor
    /// passed to the constructor and disposes them before returning, so two calls on the same
    /// instance share only that Motor.
    /// </summary>
    public class ProgramacionHorasDetPrc : BasePrc
    {
        /// <summary>
        /// The Motor given here is handed to BasePrc and reused by every helper this class creates,
        /// including nested Prc objects such as NovOcasionalPrc, HorarioNormativoPrc and
        /// JornadaLaboralPrc.
        /// </summary>
        public ProgramacionHorasDetPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD) { }
        /// <summary>
        /// Obtiene una entidad ProgramacionHorasDet segun los filtros que se ingresan como paramentro
        /// </summary>
        /// <param name="Modelo"></param>
        /// <returns></returns>
        public List<ProgramacionHorasDet_MPP> Filtrar(ProgramacionHorasDet_MPP Modelo)
        {
            List<ProgramacionHorasDet_MPP> Lista;
            // The BD helper lives only for this call. Filtro's list is kept in Lista so it can be
            // returned after the using block has disposed the helper, and Filtrar adds no
            // condition of its own, so the meaning of each field in Modelo is decided by
            // ProgramacionHorasDetBD.Filtro.
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                Lista = bdProceso.Filtro(Modelo);
            }
            return Lista;
        }

        /// <summary>
        /// Both flags default to false and are passed unchanged to FiltroVista, so a caller that
        /// omits them gets the result FiltroVista gives for false, false; no extra condition is
        /// applied to the view rows here.
        /// </summary>
        public List<ProgramacionHorasDet_VPP> FiltrarVista(ProgramacionHorasDet_VPP Modelo, bool incluirAceptadas = false, bool incluirEjecutadas = false)
        {
            List<ProgramacionHorasDet_VPP> Lista;
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                Lista = bdProceso.FiltroVista(Modelo, incluirAceptadas, incluirEjecutadas);
            }
            return Lista;
        }

        /// <summary>
        /// Takes the _MPP model as filter but returns ProgramacionHorasDetFiltro rows from
        /// FiltroAgrupadoHoras; the grouping itself happens in the BD layer, not in this method.
        /// </summary>
        public List<ProgramacionHorasDetFiltro> FiltroAgrupadoHoras(ProgramacionHorasDet_MPP Modelo)
        {
            List<ProgramacionHorasDetFiltro> Lista;
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                Lista = bdProceso.FiltroAgrupadoHoras(Modelo);
            }
            return Lista;
        }

        /// <summary>
        /// Obtiene el registro en la entidad ProgramacionHorasDet segun el filtro indicado en la entidad 
        /// </summary>
        /// <param name="Modelo">Modelo filtro a aplicar</param>
        /// <returns></returns>
        public ProgramacionHorasDetFiltro Seleccionar(ProgramacionHorasDetFiltro Modelo)
        {

            ProgramacionHorasDetFiltro Entidad;
            // Returns the single filter-typed record that Seleccionar yields for Modelo; whatever
            // the BD layer returns when nothing matches is passed straight back to the caller.
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                Entidad = bdProceso.Seleccionar(Modelo);
            }
            return Entidad;
        }
        /// <summary>
        /// Uses the same filter type as Seleccionar, but the result is read in the view form
        /// ProgramacionHorasDet_VPP through SeleccionarVista.
        /// </summary>
        public ProgramacionHorasDet_VPP SeleccionarVista(ProgramacionHorasDetFiltro Modelo)
        {
            ProgramacionHorasDet_VPP Entidad;
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                Entidad = bdProceso.SeleccionarVista(Modelo);
            }
            return Entidad;
        }

        //granular segun columnas
        public List<ProgramacionHorasDet_VPP> SeleccionarListaResumen(ProgramacionHorasDetFiltro Modelo)
        {
            // The flat rows returned here are the only input of ListaResumen, which regroups them
            // in memory. Each row needs CODPROGRAMACION, NUMVINCULACION, VINCULACIONDET,
            // CODCONCEPTO, FECHAHORAINI and HORAS filled for that grouping to give meaningful
            // totals.
            List<ProgramacionHorasDet_VPP> Entidad;
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                Entidad = bdProceso.SeleccionarListaResumen(Modelo);
            }
            return Entidad;
        }

        public string SeleccionarObservacionEjecucion(ProgramacionHorasDetFiltro Modelo, decimal CodEmpleadoResponsable)
        {
            // Returning from inside the using block still disposes the BD helper after the string
            // has been produced, so the caller receives the value without holding any database
            // object.
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                return bdProceso.SeleccionarObservacionEjecucion(Modelo, CodEmpleadoResponsable);
            }
        }

        /// <summary>
        /// The three key lists go unchanged to SeleccionarRegistrosFinalizar; how they are matched
        /// against each other is decided there, and an empty list is passed through as it is.
        /// </summary>
        public List<ProgramacionHorasDet_VPP> SeleccionarObtejosFinalizar(List<decimal> NumVinculaciones, List<decimal> CodProgramaciones, List<decimal> CodProgramacionesDet)
        {
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                return bdProceso.SeleccionarRegistrosFinalizar(NumVinculaciones, CodProgramaciones, CodProgramacionesDet);
            }
        }

        /// <summary>
        /// Reads the novelty values for one detail row and inserts one occasional novelty built
        /// from them through NovOcasionalPrc. Only the first row of ObtenerValoresNovedad is used.
        /// When the query returns none, datos stays null and the initializer below throws
        /// NullReferenceException before any insert.
        /// </summary>
        public void EjecutarProcesoInsercionNovedad(ProgramacionHorasDet_MPP Modelo)
        {

            ProgEjecHoras datos = null;
            // The concept class is the same fixed value for every novelty this method creates;
            // CODCONCEPTO itself comes from the stored values.
            string conceptoClase = "VN";
            NovOcasional_MCL novedad = null;

            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdPrg = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                // Only CODPROGRAMACION and CODPROGRAMACIONDET are copied into a fresh model, so no
                // other field of the caller's Modelo narrows the lookup.
                datos = bdPrg.ObtenerValoresNovedad(new ProgramacionHorasDet_MPP()
                {
                    CODPROGRAMACION = Modelo.CODPROGRAMACION,
                    CODPROGRAMACIONDET = Modelo.CODPROGRAMACIONDET
                }).FirstOrDefault();


                // FECHALIQUIDACION takes the stored cut-off date and FECHAOCURRENCIA the date part
                // of the row's end, so an end of day D at 02:00 is recorded as day D. VALOR
                // carries the stored HORAS unchanged, FECHACREACION is the server's local time,
                // and ESTADO, DETORIGEN and TMPCODNOMINA are fixed values.
                novedad = new NovOcasional_MCL()
                {
                    NUMVINCULACION = datos.NUMVINCULACION,
                    CODCONCEPTO = datos.CODCONCEPTO,
                    CLASECONCEPTO = conceptoClase,

                    FECHALIQUIDACION = datos.FECHACORTE,
                    FECHAOCURRENCIA = datos.FECHAHORAFIN.Date,

                    ESTADO = "R",
                    VALOR = datos.HORAS,
                    DETORIGEN = 0,
                    FECHACREACION = DateTime.Now,
                    TMPCODNOMINA = "ND"
                };

                // NovOcasionalPrc is opened on the same Motor while bdPrg is still open, so both
                // helpers exist together until the insert returns.
                using (NovOcasionalPrc ocPrc = new NovOcasionalPrc(Motor))
                {
                    ocPrc.InsertarNovedad(novedad);
                }
            }
        }

        /// <summary>
        /// Makes the same Actualizar call as the public Actualizar method, with AuditarConRegistro
        /// false, but returns nothing; which fields are written is decided by
        /// ProgramacionHorasDetBD.Actualizar.
        /// </summary>
        public void EjecutarFinalizacionMasiva(ProgramacionHorasDet_MPP Modelo)
        {
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                bdProceso.Actualizar(Modelo, AuditarConRegistro: false);
            }
        }

        /// <summary>
        /// Unlike EjecutarFinalizacionMasiva, this goes through ActualizarEjecucion, so the update
        /// applied is the BD layer's execution update rather than the plain record update.
        /// </summary>
        public void FinalizacionMasivaEjecucion(ProgramacionHorasDet_MPP Modelo)
        {
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                bdProceso.ActualizarEjecucion(Modelo);
            }
        }

        /// <summary>
        /// This and the two methods below each return one decimal total computed by the BD layer
        /// for the same kind of model: all hours, finalised hours and executed hours respectively.
        /// </summary>
        public decimal ObtenerTotalidadHoras(ProgramacionHorasDet_MPP Modelo)
        {
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                return bdProceso.ObtenerTotalidadHoras(Modelo);
            }
        }

        public decimal ObtenerTotalidadHorasFinalizadas(ProgramacionHorasDet_MPP Modelo)
        {
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                return bdProceso.ObtenerTotalidadHorasFinalizadas(Modelo);
            }
        }

        public decimal ObtenerTotalidadHorasEjecutadas(ProgramacionHorasDet_MPP Modelo)
        {
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                return bdProceso.ObtenerTotalidadHorasEjecutadas(Modelo);
            }
        }

        /// <summary>
        /// Saves the digital documents of one detail row by attaching the list to a reference
        /// string that keys them by functionality, programacion, detail and employee.
        /// </summary>
        public async Task GuardarDocumentos(decimal codFuncionalidad, List<DatoDigitalItem> datoDigitalLista, decimal CodEmpleado, decimal CodProgramacion, decimal CodProgramacionDet)
        {
            // Any exception from creating the helper or from the upload reaches the catch and is
            // rethrown as DatoDigitalException, with the original kept as inner exception, so
            // callers only need to catch that one type.
            try
            {
                using (var datoDigitalPrc = new EVROLIN.HG.Proceso.DatoDigitalPrc(Motor))
                {
                    // Referencia is a JSON object built by concatenation with all four values
                    // quoted as strings: codFuncionalidad 10, CodProgramacion 5,
                    // CodProgramacionDet 7 and CodEmpleado 99 give
                    // {"Func":"10","Param1":"5","Param2":"7","Param3":"99"}. decimal.ToString
                    // follows the current culture, so a fractional value is written with that
                    // culture's separator.
                    var datoDigital = new DatoDigitalViewModel
                    {
                        CodFuncionalidad = codFuncionalidad,
                        Referencia = "{\"Func\":\"" + codFuncionalidad.ToString() + "\",\"Param1\":\"" + CodProgramacion.ToString() + "\",\"Param2\":\"" + CodProgramacionDet.ToString() + "\",\"Param3\":\"" + CodEmpleado.ToString() + "\"}",
                    };
                    // Awaiting inside the using block keeps DatoDigitalPrc alive until
                    // EditarListaAsync finishes; disposal happens only after the task completes.
                    await datoDigitalPrc.EditarListaAsync(datoDigital, datoDigitalLista);
                }
            }
            catch (Exception ex)
            {
                // Envolver la excepción interna con información adicional
                throw new DatoDigitalException("Se inicio el proceso de trámite pero la carga de documentos presento un error: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Builds a three-level summary: one EmpleadoDetalle per distinct employee row, each
        /// holding its concepts, each concept holding hour totals per month. All grouping runs in
        /// memory over one call to SeleccionarListaResumen, and an empty list gives an empty
        /// result.
        /// </summary>
        public List<EmpleadoDetalle> ListaResumen(ProgramacionHorasDetFiltro Modelo)
        {
            var detalles = new List<EmpleadoDetalle>();

            var lista = SeleccionarListaResumen(Modelo);

            // The employee key includes NOMBRE, DEPENDENCIA, CARGOEMPRESA and OBSERVACION besides
            // the three ids, so rows with the same programacion, vinculación and detail but a
            // different observation produce two EmpleadoDetalle entries. Both then receive the
            // same concept list, because the inner queries filter only on the three ids.
            var groupedEmpleados = lista
                                    .GroupBy(x => new { x.CODPROGRAMACION, x.NUMVINCULACION, x.VINCULACIONDET, x.CODEMPLEADO, x.NOMBRE, x.DEPENDENCIA, x.CARGOEMPRESA, x.OBSERVACION })
                                    .Select(y => new
                                    {
                                        y.Key.CODPROGRAMACION,
                                        y.Key.NUMVINCULACION,
                                        y.Key.VINCULACIONDET,
                                        y.Key.CODEMPLEADO,
                                        y.Key.NOMBRE,
                                        y.Key.DEPENDENCIA,
                                        y.Key.CARGOEMPRESA,
                                        y.Key.OBSERVACION
                                    });

            // groupedEmpleados is a deferred query evaluated here once, and each inner query below
            // scans the whole list again for every employee and concept, so the work grows with
            // employees times rows.
            foreach (var item in groupedEmpleados)
            {
                // Concepts are the distinct CODCONCEPTO values among this employee's rows, in
                // first-seen order, since GroupBy yields groups in the order their keys first
                // appear.
                var groupedConceptos = lista
                                        .Where(x => x.CODPROGRAMACION == item.CODPROGRAMACION && x.NUMVINCULACION == item.NUMVINCULACION && x.VINCULACIONDET == item.VINCULACIONDET)
                                        .GroupBy(x => new { x.CODPROGRAMACION, x.NUMVINCULACION, x.VINCULACIONDET, x.CODCONCEPTO })
                                        .Select(y => new
                                        {
                                            y.Key.CODCONCEPTO
                                        });

                var listaConceptos = new List<ConceptoDetalle>();

                foreach (var itemConcepto in groupedConceptos)
                {
                    // Hours are summed by the month of FECHAHORAINI only, without the year.
                    // Example: rows for January with 3 and 2 hours and February with 4 give Mes 1
                    // with 5 and Mes 2 with 4; a January of another year would fall into the same
                    // Mes 1 total.
                    var groupedHoras = lista
                                        .Where(x => x.CODPROGRAMACION == item.CODPROGRAMACION && x.NUMVINCULACION == item.NUMVINCULACION && x.VINCULACIONDET == item.VINCULACIONDET && x.CODCONCEPTO == itemConcepto.CODCONCEPTO)
                                        .GroupBy(x => new { x.CODPROGRAMACION, x.NUMVINCULACION, x.VINCULACIONDET, x.CODCONCEPTO, x.FECHAHORAINI.Month })
                                        .Select(y => new
                                        {
                                            y.Key.Month,
                                            Cantidad = y.Sum(z => z.HORAS)
                                        });

                    var ListaHoras = new List<HorasDetalle>();
                    foreach (var item1 in groupedHoras)
                    {
                        // Each HorasDetalle takes the month number 1 to 12 and the summed HORAS
                        // exactly as the grouping produced them, with no rounding.
                        ListaHoras.Add(new HorasDetalle { Mes = item1.Month, Cantidad = item1.Cantidad });
                    }
                    listaConceptos.Add(new ConceptoDetalle { CodConcepto = itemConcepto.CODCONCEPTO, ListaHoras = ListaHoras });
                }

                // The detail copies the key fields of the employee group, so its display fields
                // are the ones shared by every row that formed that group.
                var detalle = new EmpleadoDetalle
                {
                    CodProgramacion = item.CODPROGRAMACION,
                    NumVinculacion = item.NUMVINCULACION,
                    VinculacionDet = item.VINCULACIONDET,
                    CodEmpleado = item.CODEMPLEADO,
                    Nombre = item.NOMBRE,
                    Dependencia = item.DEPENDENCIA,
                    CargoEmpresa = item.CARGOEMPRESA,
                    Observacion = item.OBSERVACION,
                    ListaConceptos = listaConceptos
                };

                detalles.Add(detalle);
            }

            return detalles;
        }

        /// <summary>
        /// Writes an observation keyed by programacion and vinculación only, with no detail code;
        /// ObtenerObservacion reads it back with the same pair.
        /// </summary>
        public void InsertarObservacion(decimal CodProgramacion, decimal NumVinculacion, string Observacion)
        {
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bd = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                bd.InsertarObservacion(CodProgramacion, NumVinculacion, Observacion);
            }
        }

        /// <summary>
        /// Reads through ObtenerObservacionProgramacion using the same two keys that
        /// InsertarObservacion writes with.
        /// </summary>
        public string ObtenerObservacion(decimal CodProgramacion, decimal NumVinculacion)
        {
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bd = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                return bd.ObtenerObservacionProgramacion(CodProgramacion, NumVinculacion);
            }
        }

        /// <summary>
        /// Finds the detail code created for a vinculación from an origin programacion and origin
        /// detail, the pair that the reprogramming inserts store in CODPROGRAMACIONORIGEN and
        /// CODPROGRAMACIONDETORIGEN.
        /// </summary>
        public decimal ObtenerCodProgramacionDet(decimal CodProgramacionOrigen, decimal CodProgramacionDetOrigen, decimal NumVinculacion)
        {
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bd = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                return bd.ObtenerProgramacionDet(CodProgramacionOrigen, CodProgramacionDetOrigen, NumVinculacion);
            }
        }

        /// <summary>
        /// Inserta un registro en la entidad ProgramacionHorasDet
        /// </summary>
        /// <param name="Model"></param>
        /// <returns></returns>
        public void Insertar(ProgramacionHorasDet_MPP Model)
        {

            // Called once per stored row by InsertarHorasXDistribucion and by the administrative
            // inserts, each time with a fresh BD helper. No check happens here, so callers must
            // validate limits and balances first.
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                bdProceso.Insertar(Model);
            }
        }

        /// <summary>
        /// Used instead of Insertar when a row comes from an accepted reprogramming; the reprogram
        /// paths fill the origin keys before calling it and do not draw on distribution balances.
        /// </summary>
        public void InsertarReprogramacionAceptada(ProgramacionHorasDet_MPP Model)
        {

            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                bdProceso.InsertarReprogramacionAceptada(Model);
            }
        }

        /// <summary>
        /// Valida el rango de fecha y hora y que no existan cruces con horas ya programadas
        /// </summary>
        /// <param name="Modelo"></param>
        public void ValidacionHoras(ProgramacionHorasDetFiltro Modelo)
        {
            // Joins each calendar date with its time of day. Example: FECHAINICAL day D with
            // HORAINICAL 22:00 and FECHAFINCAL day D+1 with HORAFINCAL 06:00 give a span of 8
            // hours across midnight, which passes the order check below.
            DateTime fechaHoraIni = Modelo.FECHAINICAL.Date + Modelo.HORAINICAL;
            DateTime fechaHoraFin = Modelo.FECHAFINCAL.Date + Modelo.HORAFINCAL;

            // These checks look at the date fields, not the joined values, so a date left at
            // DateTime.MinValue is rejected whatever time came with it.
            if (Modelo.FECHAINICAL.Equals(DateTime.MinValue))
            {
                throw new ApplicationException("Fecha y hora de inicio no validos.");
            }
            if (Modelo.FECHAFINCAL.Equals(DateTime.MinValue))
            {
                throw new ApplicationException("Fecha y hora de fin no validos.");
            }

            // Equal start and end are rejected as well as reversed ones, so a span that ends after
            // midnight must come with the next day's date in FECHAFINCAL.
            if (fechaHoraFin <= fechaHoraIni)
            {
                throw new ApplicationException("La fecha y hora final deben ser mayores a la fecha y hora inicial.");
            }

            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProg = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                // The database overlap query runs only after the local checks pass; a true result
                // means ValidarCruceHorasProgramadas found a stored row crossing the requested
                // span.
                if (bdProg.ValidarCruceHorasProgramadas(Modelo))
                {
                    throw new ApplicationException("Ya existen registros que cruzan con las fechas ingresadas.");
                }
            }
        }

        /// <summary>
        /// Insertar varios registros en la entidad ProgramacionHorasDet para el tipo de cargo Docente, se carga varios registros de horas con un mismo rango de fechas
        /// </summary>
        /// <param name="detalleprogramacion"></param>
        /// <param name="CodDependenciaResponsable"></param>
        /// <param name="CodCargoTipo"></param>
        /// <param name="EsReprogramacionOrigen"></param>
        /// <returns></returns>
        public void InsertarHorasDocente(ProgramacionHorasDetFiltro detalleprogramacion, string CodDependenciaResponsable, string CodCargoTipo, bool EsReprogramacionOrigen = false)
        {

            // An HORAFIN of 0 is written back as 24 on the caller's object before dispatch. The
            // docente branches themselves compute with HORAINICAL and HORAFINCAL.
            if (detalleprogramacion.HORAFIN == 0) { detalleprogramacion.HORAFIN = 24; }
            // Both calendar dates set selects the continuous-range path; otherwise a non-null
            // FECHASSELECCIONADAS selects the per-date path. When neither holds, the method
            // returns without inserting or raising anything.
            if (!detalleprogramacion.FECHAINICAL.Equals(DateTime.MinValue) && !detalleprogramacion.FECHAFINCAL.Equals(DateTime.MinValue))
            {
                InsertarHorasDocenteRangoFechas(detalleprogramacion, CodDependenciaResponsable, CodCargoTipo, EsReprogramacionOrigen);

            }
            else if (detalleprogramacion.FECHASSELECCIONADAS != null)
            {
                InsertarHorasDocenteCalendario(detalleprogramacion, CodDependenciaResponsable, CodCargoTipo, EsReprogramacionOrigen);
            }

        }

        /// <summary>
        /// Inserts docente hours for a list of separate dates sharing one start and end time. Every
        /// check runs for the whole list before the first row is written: overlap per date, weekly
        /// limits, the special dependency rule, monthly limits, concept lookup and the total
        /// budget. The caller's object is then reused as the carrier for every insert, with its
        /// dates, HORAS and codes overwritten.
        /// </summary>
        public void InsertarHorasDocenteCalendario(ProgramacionHorasDetFiltro detalleProgramacionHora, string CodDependenciaResponsable, string CodCargoTipo, bool EsReprogramado = false)
        {
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProg = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                List<HorarioNormativo_MPP> HorarioNormativo = new List<HorarioNormativo_MPP>();
                List<JornadaLaboral_MPP> JornadaLaboral = new List<JornadaLaboral_MPP>();
                List<ProgramacionHorasDet_MPP> resultados = new List<ProgramacionHorasDet_MPP>();

                //SEMANA

                CultureInfo ci = CultureInfo.CurrentCulture;
                Calendar cal = ci.Calendar;
                CalendarWeekRule cwr = ci.DateTimeFormat.CalendarWeekRule;
                DayOfWeek fdow = ci.DateTimeFormat.FirstDayOfWeek;

                //HORAS SEGUN NUMERO VINCULACION Y VINCULACION DET
                VinculacionDetFiltroH detalleVinculacion = this.ObtenerVinculacionDet(new ProgramacionHorasDetFiltro() { NUMVINCULACION = detalleProgramacionHora.NUMVINCULACION, VINCULACIONDET = detalleProgramacionHora.VINCULACIONDET });

                // Only the times are compared because each selected date is a single day; a slot
                // crossing midnight, such as 22:00 to 02:00, is rejected here.
                if (detalleProgramacionHora.HORAFINCAL <= detalleProgramacionHora.HORAINICAL)
                {
                    throw new ApplicationException("La hora final deben ser mayor a la hora inicial.");
                }

                //CONSULTA TODOS LOS HORARIOS NORMATIVOS PARA VALIDAR CUAL ES DIURNO Y NOCTURNO
                using (HorarioNormativoPrc horarioPrc = new HorarioNormativoPrc(Motor))
                {
                    // Only active rows, ESTADO "A", for the given cargo type count; an empty
                    // result stops the process before any date is examined.
                    HorarioNormativo = horarioPrc.Filtrar(new HorarioNormativoFiltro() { ESTADO = "A", CODCARGOTIPO = CodCargoTipo });
                    if (HorarioNormativo.Count() == 0)
                    {
                        throw new ApplicationException("No existen registros parametrizados para horario normativo.");
                    }
                }
                //CONSULTA TODOS LOS JORNADA LABORAL PARA VALIDAR CUAL ES DIURNO Y NOCTURNO
                using (JornadaLaboralPrc jornadaPrc = new JornadaLaboralPrc(Motor))
                {
                    // Labor-day rows are filtered by the vinculación's cargo type with
                    // OcultarCarceles "S"; the special dependency row, when found, is loaded
                    // separately further down and replaces the weekly night limit.
                    JornadaLaboral = jornadaPrc.Filtrar(new JornadaLaboralFiltro() { ESTADO = "A", CODCARGOTIPO = detalleVinculacion.CODCARGOTIPO,OcultarCarceles="S" }); //DOCENTES
                    if (JornadaLaboral.Count() == 0)
                    {
                        throw new ApplicationException("No existen registros parametrizados para jornada laboral.");
                    }
                }

                // CODTIPOJORNADA 1 is taken as the day schedule and 2 as the night one, matching
                // the exception messages; when several rows share a type, the first returned wins.
                var horarioNormativoDiurno = HorarioNormativo.FirstOrDefault(x => x.CODTIPOJORNADA == 1);
                var horarioNormativoNocturno = HorarioNormativo.FirstOrDefault(x => x.CODTIPOJORNADA == 2);

                if (horarioNormativoDiurno == null)
                {
                    throw new ApplicationException("No existen registros parametrizados para horario normativo diurno.");
                }
                if (horarioNormativoNocturno == null)
                {
                    throw new ApplicationException("No existen registros parametrizados para horario normativo nocturno.");
                }

                //JORNDA LABORAL SEMANAL YA PARAMETRIZADA
                var jornadaLaboralSemanalDiurna = JornadaLaboral.Where(x => x.CODMEDIDATIEMPOPH == 1 && x.CODTIPOJORNADA == 1).FirstOrDefault();
                // CODMEDIDATIEMPOPH 1 marks weekly limits and 2 monthly ones; each pair holds one
                // day and one night row, and either pair may be absent.
                var jornadaLaboralSemanalNocturna = JornadaLaboral.Where(x => x.CODMEDIDATIEMPOPH == 1 && x.CODTIPOJORNADA == 2).FirstOrDefault();

                //JORNDA LABORAL MENSUAL YA PARAMETRIZADA
                var jornadaLaboralMensualDiurna = JornadaLaboral.Where(x => x.CODMEDIDATIEMPOPH == 2 && x.CODTIPOJORNADA == 1).FirstOrDefault();
                var jornadaLaboralMensualNocturna = JornadaLaboral.Where(x => x.CODMEDIDATIEMPOPH == 2 && x.CODTIPOJORNADA == 2).FirstOrDefault();

                // After this block each pair is either complete or absent: a weekly pair with one
                // side missing throws, and only when the weekly pair is consistent is the monthly
                // pair checked the same way. With both pairs absent, no weekly or monthly limit is
                // enforced later.
                if ((jornadaLaboralSemanalDiurna != null && jornadaLaboralSemanalNocturna == null) || (jornadaLaboralSemanalDiurna == null && jornadaLaboralSemanalNocturna != null))
                {
                    if (jornadaLaboralSemanalDiurna == null)
                    {
                        throw new ApplicationException("No existen registros parametrizados para jornada laboral semanal diurna.");
                    }
                    if (jornadaLaboralSemanalNocturna == null)
                    {
                        throw new ApplicationException("No existen registros parametrizados para jornda laboral semanal nocturna.");

                    }
                }
                else if ((jornadaLaboralMensualDiurna != null && jornadaLaboralMensualNocturna == null) || (jornadaLaboralMensualDiurna == null && jornadaLaboralMensualNocturna != null))
                {
                    if (jornadaLaboralMensualDiurna == null)
                    {
                        throw new ApplicationException("No existen registros parametrizados para jornada laboral mensual diurna.");
                    }
                    if (jornadaLaboralMensualNocturna == null)
                    {
                        throw new ApplicationException("No existen registros parametrizados para jornda laboral mensual nocturna.");
                    }
                }

                // Only the configuration value "S" enables the special dependency lookup; any
                // other value, including the default "N", skips it.
                var cargoAdministrativoCarceles = Motor.LeerConfiguracion(6491, "N");
                // Starts as an empty non-null object, so it stays non-null when the lookup is
                // skipped; the later rule forbidding day hours also requires the configuration to
                // be "S", which keeps this empty object from triggering it.
                var jornadaLabNocturnaCarceles = new ValorGrupo_MCL();

                var empleadoVincularDetFiltro = new EmpleadoVinculacionDetFiltro();

                if (cargoAdministrativoCarceles.Equals("S"))
                {
                    using (EvbeLio.PP.BD.ProgramacionHorasBD bdProgramacionHoras = new EvbeLio.PP.BD.ProgramacionHorasBD(Motor))
                    {
                        empleadoVincularDetFiltro = bdProgramacionHoras.SeleccionarEmpleadoNumVinculacion(new EmpleadoVinculacionDetFiltro() { NUMVINCULACION = detalleProgramacionHora.NUMVINCULACION });
                        using (JornadaLaboralBD bdJornadaLaboral = new JornadaLaboralBD(Motor))
                        {
                            // The group is searched by the employee's dependency and assignment; a
                            // null result leaves the normal limits in force and disables the
                            // day-hour rule further down.
                            jornadaLabNocturnaCarceles = bdJornadaLaboral.ObtenerValorGrupoCarceles(empleadoVincularDetFiltro.CODDEPENDENCIA, empleadoVincularDetFiltro.CODENCARGO);

                            if (jornadaLabNocturnaCarceles != null)
                            {
                                // The group's VALOR is used as a CODJORNADALABORAL; when no
                                // labor-day row has that code the process stops, naming the code
                                // in the message.
                                var jornadaLaboralModel = bdJornadaLaboral.Filtro(new JornadaLaboralFiltro() { CODJORNADALABORAL = jornadaLabNocturnaCarceles.VALOR }).FirstOrDefault();

                                if (jornadaLaboralModel == null)
                                {
                                    throw new ApplicationException("La jornda laboral nocturna cárceles CODJORNADALABORAL: " + jornadaLabNocturnaCarceles.VALOR.ToString() + " no existe");
                                }

                                // The special row replaces the weekly night limit after the pair
                                // consistency check, so the weekly checks below still need a
                                // weekly day row to run.
                                jornadaLaboralSemanalNocturna = jornadaLaboralModel;
                            }
                        }
                    }
                }

                // Schedule bounds become times of day from whole hours and minutes, and the int
                // casts drop any fraction. Only the day start and night start are passed on to the
                // hour split.
                TimeSpan horaInicioDiurna = new TimeSpan((int)horarioNormativoDiurno.HORAINI, (int)horarioNormativoDiurno.MININI, 0);
                TimeSpan horaFinDiurna = new TimeSpan((int)horarioNormativoDiurno.HORAFIN, (int)horarioNormativoDiurno.MINFIN, 0);
                TimeSpan horaInicioNocturna = new TimeSpan((int)horarioNormativoNocturno.HORAINI, (int)horarioNormativoNocturno.MININI, 0);
                TimeSpan horaFinNocturna = new TimeSpan((int)horarioNormativoNocturno.HORAFIN, (int)horarioNormativoNocturno.MINFIN, 0);


                ProgramacionHorasDetFiltro programacionHorasN = new ProgramacionHorasDetFiltro();
                // FECHASSELECCIONADAS holds a JSON array of date strings in its first element
                // only; other elements are ignored. Each string is later read with
                // Convert.ToDateTime under the current culture.
                var fechasSeleccionadas = JsonConvert.DeserializeObject<List<string>>(detalleProgramacionHora.FECHASSELECCIONADAS[0]);

                var fechasHorasValidacionGenerada = fechasSeleccionadas;

                foreach (var item in fechasHorasValidacionGenerada)
                {
                    // programacionHorasN refers to the caller's object, not a copy, so setting its
                    // dates here changes detalleProgramacionHora; after the loop both date fields
                    // hold the last selected date.
                    programacionHorasN = detalleProgramacionHora;
                    programacionHorasN.FECHAINICAL = Convert.ToDateTime(item);
                    programacionHorasN.FECHAFINCAL = Convert.ToDateTime(item);
                    // Every date is checked for overlap before any later step, so a single clash
                    // stops the whole request with nothing inserted.
                    if (bdProg.ValidarCruceHorasProgramadas(programacionHorasN))
                    {
                        throw new ApplicationException("Ya existen registros que cruzan con las fechas y horas ingresadas.");
                    }
                }

                //Calcular las horas semanales con la nueva lógica
                List<ResultadoHoras> resultadosSemanales = CalcularHorasPorSemana(fechasHorasValidacionGenerada, detalleProgramacionHora.HORAINICAL, detalleProgramacionHora.HORAFINCAL, horaInicioDiurna, horaInicioNocturna);

                // An empty date array yields no groups and stops here. Groups are per year, month
                // and week, so dates in one week but two months give two groups.
                if (resultadosSemanales.Count() == 0)
                {
                    throw new ApplicationException("No se encontraron horas para programar");
                }

                //VALIDA LIMITES SEMANALES SOLO SI EXISTE VALORES PARA SEMANA EN JORNADA LABORAL, SUMA LAS HORAS POR SEMANA DE LA PERSONA SELECCIONADA
                if (jornadaLaboralSemanalDiurna != null && jornadaLaboralSemanalNocturna != null)
                {
                    // For each week group the stored day and night hours of that week are read and
                    // compared separately. Example: weekly day limit 40, 35 stored and 6 requested
                    // give 41, which throws. The second condition rejects a request above the
                    // limit on its own even when the stored total is negative.
                    foreach (var item in resultadosSemanales)
                    {
                        // The week number is the one CalcularHorasPorSemana produced with the
                        // invariant first-four-day, Monday-based rule; the month is passed along
                        // with it, so a week split by a month end is queried once per month.
                        decimal horasRegistradasSemanalesDiurnas = bdProg.SeleccionarHorasSemana(item.Anio, detalleProgramacionHora.NUMVINCULACION,
                                                                             item.Mes, item.NumeroSemana, 1);

                        decimal horasRegistradasSemanalesNocturnas = bdProg.SeleccionarHorasSemana(item.Anio, detalleProgramacionHora.NUMVINCULACION,
                                                                             item.Mes, item.NumeroSemana, 2);

                        if (((decimal)item.HorasDiurnas + horasRegistradasSemanalesDiurnas) > jornadaLaboralSemanalDiurna.HORAS
                            || (decimal)item.HorasDiurnas > jornadaLaboralSemanalDiurna.HORAS)
                        {
                            throw new ApplicationException("Número de horas diurnas a registrar excede el límite permitido para la semana.");
                        }

                        if (((decimal)item.HorasNocturnas + horasRegistradasSemanalesNocturnas) > jornadaLaboralSemanalNocturna.HORAS
                            || (decimal)item.HorasNocturnas > jornadaLaboralSemanalNocturna.HORAS)
                        {
                            throw new ApplicationException("Número de horas nocturnas a registrar excede el límite permitido para la semana.");
                        }
                    }
                }


                // Day hours are refused for an employee whose dependency or assignment equals the
                // special group's ELEMENTO. All parts are needed: configuration "S", a group
                // found, and at least one day hour in the requested weeks; night-only requests
                // pass.
                if (jornadaLabNocturnaCarceles != null && empleadoVincularDetFiltro != null && cargoAdministrativoCarceles.Equals("S") && resultadosSemanales.Sum(x => x.HorasDiurnas) > 0 && (empleadoVincularDetFiltro.CODDEPENDENCIA == jornadaLabNocturnaCarceles.ELEMENTO || empleadoVincularDetFiltro.CODENCARGO == jornadaLabNocturnaCarceles.ELEMENTO))
                {
                    throw new ApplicationException("Empleado con dependencia jornada especial, no es posible registrar horas diurnas.");
                }


                //VALIDA LIMITES MENSUALES EN SI NO EXISTE DATOS EN LA PARAMETRIZACION DE JORNADA LABORAL SEMANAL
                if (jornadaLaboralMensualDiurna != null && jornadaLaboralMensualNocturna != null)
                {
                    // Week groups are folded into month groups. Example: two weeks of one month
                    // with 8 and 6 day hours give one month with 14 day hours.
                    List<ResultadoHoras> res = resultadosSemanales.GroupBy(r => new { r.Anio, r.Mes })
                                           .Select(g => new ResultadoHoras
                                           {
                                               Anio = g.Key.Anio,
                                               Mes = g.Key.Mes,
                                               HorasDiurnas = g.Sum(r => r.HorasDiurnas),
                                               HorasNocturnas = g.Sum(r => r.HorasNocturnas)
                                           }).ToList();
                    foreach (var item in res)
                    {
                        // SeleccionarHorasMes returns one stored total for the month with no day
                        // or night split, and that same value is added to both the day and the
                        // night request before each comparison.
                        decimal horasRegistradasMes = bdProg.SeleccionarHorasMes(detalleProgramacionHora.NUMVINCULACION, item.Anio, item.Mes);

                        // Each month's day and night hours are added to the hours already stored
                        // in that month, and each sum is compared with its monthly limit.
                        if ((horasRegistradasMes + (decimal)item.HorasDiurnas) > jornadaLaboralMensualDiurna.HORAS
                            || (decimal)item.HorasDiurnas > jornadaLaboralMensualDiurna.HORAS
                            || (horasRegistradasMes + (decimal)item.HorasNocturnas) > jornadaLaboralMensualNocturna.HORAS
                            || (decimal)item.HorasNocturnas > jornadaLaboralMensualNocturna.HORAS)
                        {
                            throw new ApplicationException("Número de horas a registrar excede el límite permitido para el mes.");
                        }
                    }

                }
                // The subtype chosen in the request determines the concept stored on every row; an
                // empty code, or one that ValidaConcepto does not recognise, stops the insert.
                detalleProgramacionHora.CODCONCEPTO = bdProg.ObtenerConceptoSubTipoHora(detalleProgramacionHora.CODSUBTIPOHORA);


                if (string.IsNullOrWhiteSpace(detalleProgramacionHora.CODCONCEPTO))
                {
                    throw new ApplicationException("Concepto para el subtipo de hora seleccionado no se enceuntra parametrizado.");
                }

                if (string.IsNullOrWhiteSpace(bdProg.ValidaConcepto(detalleProgramacionHora.CODCONCEPTO)))
                {
                    throw new ApplicationException("Concepto para el subtipo de hora seleccionado no válido o no existe");
                }

                List<ResultadoHoras> resultados2 = new List<ResultadoHoras>();

                // The budget total uses CalcularHoras, which counts by minute and applies the
                // recognised-minutes configuration, whereas the weekly checks used whole-hour
                // steps. Example: 08:30 to 10:00 counts 2 hours in CalcularHorasPorSemana, steps
                // at 08:30 and 09:30, but 1.5 here with the default configuration.
                foreach (var item in fechasSeleccionadas)
                {
                    List<ResultadoHoras> resultadosTemp = new List<ResultadoHoras>();

                    resultadosTemp = CalcularHoras(Convert.ToDateTime(item), Convert.ToDateTime(item), detalleProgramacionHora.HORAINICAL, detalleProgramacionHora.HORAFINCAL, horaInicioDiurna, horaInicioNocturna);

                    if (resultadosTemp.Count() > 0)
                        resultados2.AddRange(resultadosTemp);
                }

                using (EvbeLio.PP.BD.ProgramacionHorasBD bdPRG = new EvbeLio.PP.BD.ProgramacionHorasBD(Motor))
                {
                    // The sum of day and night hours over all dates is compared with the remaining
                    // balance for the dependency, the year of the program's FECHAINI and the
                    // subtype; FECHAINI is a string parsed with DateTime.Parse under the current
                    // culture.
                    double totalSaldoDistribucion = resultados2.Sum(x => x.HorasDiurnas) + resultados2.Sum(x => x.HorasNocturnas);

                    ProgramacionHorasFiltro program = bdPRG.Seleccionar(new ProgramacionHorasFiltro() { CODPROGRAMACION = detalleProgramacionHora.CODPROGRAMACION });

                    decimal totalesBolsaHoras = bdPRG.ObtenerSaldoDistribicion(CodDependenciaResponsable, (decimal)DateTime.Parse(program.FECHAINI).Year, detalleProgramacionHora.CODSUBTIPOHORA);

                    if ((decimal)totalSaldoDistribucion > totalesBolsaHoras)
                    {
                        throw new ApplicationException("Número de horas a registrar excede el saldo disponible para el tipo de hora seleccionado.");
                    }
                }


                // Second pass over the dates, now writing: each date is split again into day and
                // night hours, and each non-zero share goes to InsertarHorasXDistribucion, which
                // checks the balance again for that share.
                foreach (var item in fechasHorasValidacionGenerada)
                {
                    detalleProgramacionHora.FECHAINICAL = Convert.ToDateTime(item);
                    detalleProgramacionHora.FECHAFINCAL = Convert.ToDateTime(item);


                    //JORNADAS LABORALES
                    var resultadosFecha = new List<ResultadoHoras>();

                    // For a single date the day loop in CalcularHoras runs once, giving one group
                    // with that date's day and night hours.
                    resultadosFecha = CalcularHoras(detalleProgramacionHora.FECHAINICAL, detalleProgramacionHora.FECHAFINCAL, detalleProgramacionHora.HORAINICAL, detalleProgramacionHora.HORAFINCAL, horaInicioDiurna, horaInicioNocturna);

                    if (resultadosFecha.Count() == 0)
                    {
                        throw new ApplicationException("Error en el calculo de horas.");
                    }

                    foreach (var item2 in resultadosFecha)
                    {
                        if (item2.HorasDiurnas > 0)
                        {
                            // HORAS is reassigned, rounded to two decimals, before each call
                            // because InsertarHorasXDistribucion lowers it while drawing on
                            // balances. Day shares take the weekly day labor-day code and night
                            // shares the weekly night one.
                            detalleProgramacionHora.CODJORNADALABORAL = jornadaLaboralSemanalDiurna.CODJORNADALABORAL;
                            detalleProgramacionHora.CODHORARIONORMATIVO = horarioNormativoDiurno.CODHORARIONORMATIVO;
                            detalleProgramacionHora.HORAS = Math.Round((decimal)item2.HorasDiurnas, 2);
                            InsertarHorasXDistribucion(detalleProgramacionHora, CodDependenciaResponsable, EsReprogramado);
                        }
                        //NOCTURNA
                        if (item2.HorasNocturnas > 0)
                        {
                            detalleProgramacionHora.CODJORNADALABORAL = jornadaLaboralSemanalNocturna.CODJORNADALABORAL;
                            detalleProgramacionHora.CODHORARIONORMATIVO = horarioNormativoNocturno.CODHORARIONORMATIVO;
                            detalleProgramacionHora.HORAS = Math.Round((decimal)item2.HorasNocturnas, 2);
                            InsertarHorasXDistribucion(detalleProgramacionHora, CodDependenciaResponsable, EsReprogramado);
                        }
                    }
                }
            }
        }

        public void InsertarHorasDocenteRangoFechas(ProgramacionHorasDetFiltro detalleProgramacionHora, string CodDependenciaResponsable, string CodCargoTipo, bool EsReprogramado = false)
        {
            // Runs the date and order checks and the overlap query first, so an invalid range
            // fails before any configuration is read.
            ValidacionHoras(detalleProgramacionHora);
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProg = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                List<HorarioNormativo_MPP> HorarioNormativo = new List<HorarioNormativo_MPP>();
                List<JornadaLaboral_MPP> JornadaLaboral = new List<JornadaLaboral_MPP>();
                List<ProgramacionHorasDet_MPP> resultados = new List<ProgramacionHorasDet_MPP>();

                //SEMANA

                CultureInfo ci = CultureInfo.CurrentCulture;
                Calendar cal = ci.Calendar;
                decimal horasRegistradasSemanalesDiurnas = 0;
                decimal horasRegistradasSemanalesNocturnas = 0;
                CalendarWeekRule cwr = ci.DateTimeFormat.CalendarWeekRule;
                DayOfWeek fdow = ci.DateTimeFormat.FirstDayOfWeek;
                // These week numbers follow the current culture's week rule and first day. The
                // prior weekly hours are read again below for each week group's year, month and
                // week.
                int semanaInicio = cal.GetWeekOfYear(Convert.ToDateTime(detalleProgramacionHora.FECHAINICAL), cwr, fdow);
                int semanaFin = cal.GetWeekOfYear(Convert.ToDateTime(detalleProgramacionHora.FECHAFINCAL), cwr, fdow);

                //HORAS SEGUN NUMERO VINCULACION Y VINCULACION DET
                VinculacionDetFiltroH detalleVinculacion = this.ObtenerVinculacionDet(new ProgramacionHorasDetFiltro() { NUMVINCULACION = detalleProgramacionHora.NUMVINCULACION, VINCULACIONDET = detalleProgramacionHora.VINCULACIONDET });

                //CONSULTA TODOS LOS HORARIOS NORMATIVOS PARA VALIDAR CUAL ES DIURNO Y NOCTURNO
                using (HorarioNormativoPrc horarioPrc = new HorarioNormativoPrc(Motor))
                {
                    HorarioNormativo = horarioPrc.Filtrar(new HorarioNormativoFiltro() { ESTADO = "A", CODCARGOTIPO = CodCargoTipo });
                    if (HorarioNormativo.Count() == 0)
                    {
                        throw new ApplicationException("No existen registros parametrizados para horario normativo.");
                    }
                }
                //CONSULTA TODOS LOS JORNADA LABORAL PARA VALIDAR CUAL ES DIURNO Y NOCTURNO
                using (JornadaLaboralPrc jornadaPrc = new JornadaLaboralPrc(Motor))
                {
                    // Same lookups and pair rules as the calendar variant; the difference is that
                    // below each week group of the range is checked and inserted in one pass.
                    JornadaLaboral = jornadaPrc.Filtrar(new JornadaLaboralFiltro() { ESTADO = "A", CODCARGOTIPO = detalleVinculacion.CODCARGOTIPO,OcultarCarceles="S" }); //DOCENTES
                    if (JornadaLaboral.Count() == 0)
                    {
                        throw new ApplicationException("No existen registros parametrizados para jornada laboral.");
                    }
                }

                var horarioNormativoDiurno = HorarioNormativo.FirstOrDefault(x => x.CODTIPOJORNADA == 1);
                var horarioNormativoNocturno = HorarioNormativo.FirstOrDefault(x => x.CODTIPOJORNADA == 2);

                if (horarioNormativoDiurno == null)
                {
                    throw new ApplicationException("No existen registros parametrizados para horario normativo diurno.");
                }
                if (horarioNormativoNocturno == null)
                {
                    throw new ApplicationException("No existen registros parametrizados para horario normativo nocturno.");
                }

                //JORNDA LABORAL SEMANAL YA PARAMETRIZADA
                var jornadaLaboralSemanalDiurna = JornadaLaboral.Where(x => x.CODMEDIDATIEMPOPH == 1 && x.CODTIPOJORNADA == 1).FirstOrDefault();
                var jornadaLaboralSemanalNocturna = JornadaLaboral.Where(x => x.CODMEDIDATIEMPOPH == 1 && x.CODTIPOJORNADA == 2).FirstOrDefault();

                //JORNDA LABORAL MENSUAL YA PARAMETRIZADA
                var jornadaLaboralMensualDiurna = JornadaLaboral.Where(x => x.CODMEDIDATIEMPOPH == 2 && x.CODTIPOJORNADA == 1).FirstOrDefault();
                var jornadaLaboralMensualNocturna = JornadaLaboral.Where(x => x.CODMEDIDATIEMPOPH == 2 && x.CODTIPOJORNADA == 2).FirstOrDefault();

                if ((jornadaLaboralSemanalDiurna != null && jornadaLaboralSemanalNocturna == null) || (jornadaLaboralSemanalDiurna == null && jornadaLaboralSemanalNocturna != null))
                {
                    if (jornadaLaboralSemanalDiurna == null)
                    {
                        throw new ApplicationException("No existen registros parametrizados para jornada laboral semanal diurna.");
                    }
                    if (jornadaLaboralSemanalNocturna == null)
                    {
                        throw new ApplicationException("No existen registros parametrizados para jornda laboral semanal nocturna.");

                    }
                }
                else if ((jornadaLaboralMensualDiurna != null && jornadaLaboralMensualNocturna == null) || (jornadaLaboralMensualDiurna == null && jornadaLaboralMensualNocturna != null))
                {
                    if (jornadaLaboralMensualDiurna == null)
                    {
                        throw new ApplicationException("No existen registros parametrizados para jornada laboral mensual diurna.");
                    }
                    if (jornadaLaboralMensualNocturna == null)
                    {
                        throw new ApplicationException("No existen registros parametrizados para jornda laboral mensual nocturna.");
                    }
                }

                var cargoAdministrativoCarceles = Motor.LeerConfiguracion(6491, "N");
                var jornadaLabNocturnaCarceles = new ValorGrupo_MCL();

                var empleadoVincularDetFiltro = new EmpleadoVinculacionDetFiltro();

                if (cargoAdministrativoCarceles.Equals("S"))
                {
                    using (EvbeLio.PP.BD.ProgramacionHorasBD bdProgramacionHoras = new EvbeLio.PP.BD.ProgramacionHorasBD(Motor))
                    {
                        empleadoVincularDetFiltro = bdProgramacionHoras.SeleccionarEmpleadoNumVinculacion(new EmpleadoVinculacionDetFiltro() { NUMVINCULACION = detalleProgramacionHora.NUMVINCULACION });
                        using (JornadaLaboralBD bdJornadaLaboral = new JornadaLaboralBD(Motor))
                        {
                            jornadaLabNocturnaCarceles = bdJornadaLaboral.ObtenerValorGrupoCarceles(empleadoVincularDetFiltro.CODDEPENDENCIA, empleadoVincularDetFiltro.CODENCARGO);

                            if (jornadaLabNocturnaCarceles != null)
                            {
                                var jornadaLaboralModel = bdJornadaLaboral.Filtro(new JornadaLaboralFiltro() { CODJORNADALABORAL = jornadaLabNocturnaCarceles.VALOR }).FirstOrDefault();

                                if (jornadaLaboralModel == null)
                                {
                                    throw new ApplicationException("La jornda laboral nocturna cárceles CODJORNADALABORAL: " + jornadaLabNocturnaCarceles.VALOR.ToString() + " no existe");
                                }

                                jornadaLaboralSemanalNocturna = jornadaLaboralModel;
                            }
                        }
                    }
                }


                // The overlap query runs again here with the full range, after the configuration
                // lookups.
                if (bdProg.ValidarCruceHorasProgramadas(detalleProgramacionHora))
                {
                    throw new ApplicationException("Ya existen registros que cruzan con las fechas y horas ingresadas.");
                }

                TimeSpan horaInicioDiurna = new TimeSpan((int)horarioNormativoDiurno.HORAINI, (int)horarioNormativoDiurno.MININI, 0);
                TimeSpan horaFinDiurna = new TimeSpan((int)horarioNormativoDiurno.HORAFIN, (int)horarioNormativoDiurno.MINFIN, 0);
                TimeSpan horaInicioNocturna = new TimeSpan((int)horarioNormativoNocturno.HORAINI, (int)horarioNormativoNocturno.MININI, 0);
                TimeSpan horaFinNocturna = new TimeSpan((int)horarioNormativoNocturno.HORAFIN, (int)horarioNormativoNocturno.MINFIN, 0);

                // Calcular total de horas semanales, anteriores al registro del presente evento.
                // Si los parámetros llegan vacíos el método retornará cero.
                horasRegistradasSemanalesDiurnas = bdProg.SeleccionarHorasSemana(detalleProgramacionHora.FECHAINICAL.Year, detalleProgramacionHora.NUMVINCULACION,
                                                                             detalleProgramacionHora.FECHAINICAL.Month, semanaInicio, 1);
                horasRegistradasSemanalesNocturnas = bdProg.SeleccionarHorasSemana(detalleProgramacionHora.FECHAINICAL.Year, detalleProgramacionHora.NUMVINCULACION,
                                                                             detalleProgramacionHora.FECHAINICAL.Month, semanaInicio, 2);

                detalleProgramacionHora.CODCONCEPTO = bdProg.ObtenerConceptoSubTipoHora(detalleProgramacionHora.CODSUBTIPOHORA);
                if (string.IsNullOrWhiteSpace(detalleProgramacionHora.CODCONCEPTO))
                {
                    throw new ApplicationException("Concepto para el subtipo de hora seleccionado no se encuentra parametrizado.");
                }

                if (string.IsNullOrWhiteSpace(bdProg.ValidaConcepto(detalleProgramacionHora.CODCONCEPTO)))
                {
                    throw new ApplicationException("Concepto para el subtipo de hora seleccionado no válido o no existe");
                }

                List<ResultadoHoras> resultados2 = new List<ResultadoHoras>();

                // CalcularHoras splits the whole range into year, month and week groups, counting
                // every minute from the start time on the first day to the end time on the last,
                // with full days in between.
                resultados2 = CalcularHoras(detalleProgramacionHora.FECHAINICAL, detalleProgramacionHora.FECHAFINCAL, detalleProgramacionHora.HORAINICAL, detalleProgramacionHora.HORAFINCAL, horaInicioDiurna, horaInicioNocturna);
                // A reprogramming skips every limit and the day and night split: the requested
                // HORAS are copied into HORASACEPTADAS and one row is stored through
                // InsertarHorasXDistribucion, which writes it as an accepted reprogramming without
                // touching balances.
                if (EsReprogramado)
                {
                    detalleProgramacionHora.HORASACEPTADAS = detalleProgramacionHora.HORAS;
                    InsertarHorasXDistribucion(detalleProgramacionHora, CodDependenciaResponsable, EsReprogramado);
                }
                else
                {
                    // Same special dependency rule as the calendar path, applied to the day hours
                    // of the whole range.
                    if (jornadaLabNocturnaCarceles != null && empleadoVincularDetFiltro != null && cargoAdministrativoCarceles.Equals("S") && resultados2.Sum(x => x.HorasDiurnas) > 0 && (empleadoVincularDetFiltro.CODDEPENDENCIA == jornadaLabNocturnaCarceles.ELEMENTO || empleadoVincularDetFiltro.CODENCARGO == jornadaLabNocturnaCarceles.ELEMENTO))
                    {
                        throw new ApplicationException("Empleado con dependencia jornada especial, no es posible registrar horas diurnas.");
                    }

                    // Checks and inserts are interleaved per group, so when a later week fails a
                    // limit, the inserts of earlier weeks have already been issued through
                    // InsertarHorasXDistribucion.
                    foreach (var item in resultados2)
                    {
                        // The stored weekly totals are reread per group with the group's own year,
                        // month and week number, replacing the values read before the loop.
                        horasRegistradasSemanalesDiurnas = bdProg.SeleccionarHorasSemana(item.Anio, detalleProgramacionHora.NUMVINCULACION,
                                                                             item.Mes, item.NumeroSemana, 1);
                        horasRegistradasSemanalesNocturnas = bdProg.SeleccionarHorasSemana(item.Anio, detalleProgramacionHora.NUMVINCULACION,
                                                                             item.Mes, item.NumeroSemana, 2);
                        if (item.HorasDiurnas > 0)
                        {
                            //VALIDA LIMITES MENSUALES EN SI NO EXISTE DATOS EN LA PARAMETRIZACION DE JORNADA LABORAL SEMANAL
                            if (jornadaLaboralMensualDiurna != null && jornadaLaboralMensualNocturna != null)
                            {
                                decimal horasRegistradasMes = bdProg.SeleccionarHorasMes(detalleProgramacionHora.NUMVINCULACION, detalleProgramacionHora.FECHAINICAL.Year, detalleProgramacionHora.FECHAINICAL.Month);

                                if ((horasRegistradasMes + (decimal)item.HorasDiurnas) > jornadaLaboralMensualDiurna.HORAS
                                    || (decimal)item.HorasDiurnas > jornadaLaboralMensualDiurna.HORAS)
                                {
                                    throw new ApplicationException("Número de horas a registrar excede el límite permitido para el mes.");
                                }

                                // When both the monthly and weekly pairs exist, the monthly code
                                // set here is overwritten by the weekly one below, so the weekly
                                // code wins; with only monthly limits the monthly code stays.
                                detalleProgramacionHora.CODJORNADALABORAL = jornadaLaboralMensualDiurna.CODJORNADALABORAL;
                            }

                            //VALIDA LIMITES SEMANALES SOLO SI EXISTE VALORES PARA SEMANA EN JORNADA LABORAL
                            if (jornadaLaboralSemanalDiurna != null && jornadaLaboralSemanalNocturna != null)
                            {
                                // The group's day hours are checked alone and together with the
                                // stored hours of its week.
                                if (((decimal)item.HorasDiurnas + horasRegistradasSemanalesDiurnas) > jornadaLaboralSemanalDiurna.HORAS
                                    || (decimal)item.HorasDiurnas > jornadaLaboralSemanalDiurna.HORAS)
                                {
                                    throw new ApplicationException("Número de horas diurnas a registrar excede el límite permitido para la semana.");
                                }

                                detalleProgramacionHora.CODJORNADALABORAL = jornadaLaboralSemanalDiurna.CODJORNADALABORAL;
                            }

                            // Each inserted row keeps the full requested range in its dates while
                            // HORAS holds only this group's share, rounded to two decimals.
                            detalleProgramacionHora.CODHORARIONORMATIVO = horarioNormativoDiurno.CODHORARIONORMATIVO;
                            detalleProgramacionHora.HORAS = Math.Round((decimal)item.HorasDiurnas, 2);
                            InsertarHorasXDistribucion(detalleProgramacionHora, CodDependenciaResponsable, EsReprogramado);
                        }

                        if (item.HorasNocturnas > 0)
                        {
                            //VALIDA LIMITES MENSUALES EN SI NO EXISTE DATOS EN LA PARAMETRIZACION DE JORNADA LABORAL SEMANAL
                            if (jornadaLaboralMensualDiurna != null && jornadaLaboralMensualNocturna != null)
                            {
                                decimal horasRegistradasMes = bdProg.SeleccionarHorasMes(detalleProgramacionHora.NUMVINCULACION, detalleProgramacionHora.FECHAINICAL.Year, detalleProgramacionHora.FECHAINICAL.Month);

                                if ((horasRegistradasMes + (decimal)item.HorasNocturnas) > jornadaLaboralMensualNocturna.HORAS
                                    || (decimal)item.HorasNocturnas > jornadaLaboralMensualNocturna.HORAS)
                                {
                                    throw new ApplicationException("Número de horas a registrar excede el límite permitido para el mes.");
                                }

                                detalleProgramacionHora.CODJORNADALABORAL = jornadaLaboralMensualNocturna.CODJORNADALABORAL;
                            }

                            if (jornadaLaboralSemanalDiurna != null && jornadaLaboralSemanalNocturna != null)
                            {
                                if (((decimal)item.HorasNocturnas + horasRegistradasSemanalesNocturnas) > jornadaLaboralSemanalNocturna.HORAS
                                    || (decimal)item.HorasNocturnas > jornadaLaboralSemanalNocturna.HORAS)
                                {
                                    throw new ApplicationException("Número de horas nocturnas a registrar excede el límite permitido para la semana.");
                                }

                                detalleProgramacionHora.CODJORNADALABORAL = jornadaLaboralSemanalNocturna.CODJORNADALABORAL;
                            }

                            detalleProgramacionHora.CODHORARIONORMATIVO = horarioNormativoNocturno.CODHORARIONORMATIVO;
                            detalleProgramacionHora.HORAS = Math.Round((decimal)item.HorasNocturnas, 2);
                            InsertarHorasXDistribucion(detalleProgramacionHora, CodDependenciaResponsable, EsReprogramado);
                        }

                        // A group with neither day nor night hours stops the process. Example: a
                        // 30-minute range with the recognised-minutes setting 1 floors to 0 hours
                        // and throws.
                        if (item.HorasNocturnas == 0 && item.HorasDiurnas == 0)
                        {
                            throw new ApplicationException("Rango de fecha y hora no válido.");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes one requested share of hours as detail rows. A normal insert is spread over the
        /// distribution balances of the responsible dependency for the program's year and subtype,
        /// emptying the smallest balances first and lowering each as it goes. A reprogramming
        /// stores one accepted row without touching balances. The caller's HORAS is reduced as
        /// balances are used.
        /// </summary>
        public void InsertarHorasXDistribucion(ProgramacionHorasDetFiltro detalleProgramacionHora, string CodDependenciaResponsable, bool EsReprogramacionOrigen = false)
        {
            using (EvbeLio.PP.BD.ProgramacionHorasBD bdPRG = new EvbeLio.PP.BD.ProgramacionHorasBD(Motor))
            {
                ProgramacionHorasFiltro programacionHora = new ProgramacionHorasFiltro();
                List<DistribucionBolsaHoras_VPP> lsitaDistribucion = new List<DistribucionBolsaHoras_VPP>();

                programacionHora = bdPRG.Seleccionar(new ProgramacionHorasFiltro() { CODPROGRAMACION = detalleProgramacionHora.CODPROGRAMACION });

                // Balances are read for the year of the program's FECHAINI, parsed from a string
                // with DateTime.Parse, and for the request's subtype; the last argument is passed
                // as an empty string.
                lsitaDistribucion = bdPRG.SeleccionarListaDistribucion(CodDependenciaResponsable, (decimal)DateTime.Parse(programacionHora.FECHAINI).Year, detalleProgramacionHora.CODSUBTIPOHORA, "");

                // The sum includes every returned SALDO, zero or negative ones too, and is the
                // ceiling for a normal insert.
                decimal totalesBolsaHoras = lsitaDistribucion.Sum(x => x.SALDO);
                decimal horasTemporales = 0;

                if (!EsReprogramacionOrigen)
                {
                    if (detalleProgramacionHora.HORAS > totalesBolsaHoras)
                    {
                        throw new ApplicationException("Número de horas a registrar excede el saldo disponible para el tipo de hora seleccionado.");
                    }
                }


                // The accepted row takes CODDISTRIBUCIOBOLSAHORA and the origin keys from the
                // caller, so the caller must have set them; no balance is changed.
                if (EsReprogramacionOrigen)
                {
                    InsertarReprogramacionAceptada(new ProgramacionHorasDet_MPP()
                    {
                        CODPROGRAMACION = detalleProgramacionHora.CODPROGRAMACION,
                        CODDISTRIBUCIOBOLSAHORA = detalleProgramacionHora.CODDISTRIBUCIOBOLSAHORA,
                        NUMVINCULACION = detalleProgramacionHora.NUMVINCULACION,
                        VINCULACIONDET = detalleProgramacionHora.VINCULACIONDET,
                        CODSUBTIPOHORA = detalleProgramacionHora.CODSUBTIPOHORA,
                        HORAS = detalleProgramacionHora.HORAS,
                        FECHAHORAINI = (DateTime)detalleProgramacionHora.FECHAINICAL + detalleProgramacionHora.HORAINICAL,
                        FECHAHORAFIN = (DateTime)detalleProgramacionHora.FECHAFINCAL + detalleProgramacionHora.HORAFINCAL,
                        CODCONCEPTO = detalleProgramacionHora.CODCONCEPTO,
                        CODJORNADALABORAL = detalleProgramacionHora.CODJORNADALABORAL,
                        CODHORARIONORMATIVO = detalleProgramacionHora.CODHORARIONORMATIVO,
                        CODPROGRAMACIONORIGEN = detalleProgramacionHora.CODPROGRAMACIONORIGEN,
                        CODPROGRAMACIONDETORIGEN = detalleProgramacionHora.CODPROGRAMACIONDETORIGEN
                    });
                }
                else
                {
                    // Balances are consumed in ascending order. Example: balances 2, 5 and 10 and
                    // a request of 6 give a row of 2 hours on the first, whose balance becomes 0,
                    // and a row of 4 on the second, whose balance becomes 1; the third is
                    // untouched because HORAS has reached 0.
                    foreach (var item in lsitaDistribucion.OrderBy(x => x.SALDO))
                    {
                        if (detalleProgramacionHora.HORAS > 0)
                        {
                            // Balances of zero or less are skipped in both branches; a balance
                            // smaller than what remains is emptied in full and the rest carries to
                            // the next one.
                            if (item.SALDO > 0 && item.SALDO < detalleProgramacionHora.HORAS)
                            {
                                horasTemporales = detalleProgramacionHora.HORAS - item.SALDO;

                                // The balance is captured before HORAS is lowered, because the row
                                // must store the amount taken from this balance while HORAS keeps
                                // the remainder.
                                decimal horasSaldo = item.SALDO;

                                detalleProgramacionHora.HORAS = Math.Round(horasTemporales, 2);
                                this.Insertar(new ProgramacionHorasDet_MPP()
                                {
                                    CODPROGRAMACION = detalleProgramacionHora.CODPROGRAMACION,
                                    CODDISTRIBUCIOBOLSAHORA = item.CODDISTRIBUCIOBOLSAHORA,
                                    NUMVINCULACION = detalleProgramacionHora.NUMVINCULACION,
                                    VINCULACIONDET = detalleProgramacionHora.VINCULACIONDET,
                                    CODSUBTIPOHORA = detalleProgramacionHora.CODSUBTIPOHORA,
                                    HORAS = horasSaldo,
                                    FECHAHORAINI = (DateTime)detalleProgramacionHora.FECHAINICAL + detalleProgramacionHora.HORAINICAL,
                                    FECHAHORAFIN = (DateTime)detalleProgramacionHora.FECHAFINCAL + detalleProgramacionHora.HORAFINCAL,
                                    CODCONCEPTO = detalleProgramacionHora.CODCONCEPTO,
                                    CODJORNADALABORAL = detalleProgramacionHora.CODJORNADALABORAL,
                                    CODHORARIONORMATIVO = detalleProgramacionHora.CODHORARIONORMATIVO
                                });

                                using (DistribucionBolsaHoraExtraBD bdDistribucion = new DistribucionBolsaHoraExtraBD(Motor))
                                {
                                    bdDistribucion.ActualizarSaldo(item.CODDISTRIBUCIOBOLSAHORA, 0);
                                }
                            }
                            else if (item.SALDO > 0 && item.SALDO >= detalleProgramacionHora.HORAS)
                            {
                                // A balance that covers the remainder takes all of it; its new
                                // balance is the difference rounded to two decimals, and HORAS is
                                // set to 0 so later balances are skipped.
                                decimal horasRestantesBolsa = item.SALDO - detalleProgramacionHora.HORAS;
                                this.Insertar(new ProgramacionHorasDet_MPP()
                                {
                                    CODPROGRAMACION = detalleProgramacionHora.CODPROGRAMACION,
                                    CODDISTRIBUCIOBOLSAHORA = item.CODDISTRIBUCIOBOLSAHORA,
                                    NUMVINCULACION = detalleProgramacionHora.NUMVINCULACION,
                                    VINCULACIONDET = detalleProgramacionHora.VINCULACIONDET,
                                    CODSUBTIPOHORA = detalleProgramacionHora.CODSUBTIPOHORA,
                                    HORAS = detalleProgramacionHora.HORAS,
                                    FECHAHORAINI = (DateTime)detalleProgramacionHora.FECHAINICAL + detalleProgramacionHora.HORAINICAL,
                                    FECHAHORAFIN = (DateTime)detalleProgramacionHora.FECHAFINCAL + detalleProgramacionHora.HORAFINCAL,
                                    CODCONCEPTO = detalleProgramacionHora.CODCONCEPTO,
                                    CODJORNADALABORAL = detalleProgramacionHora.CODJORNADALABORAL,
                                    CODHORARIONORMATIVO = detalleProgramacionHora.CODHORARIONORMATIVO
                                });

                                using (DistribucionBolsaHoraExtraBD bdDistribucion = new DistribucionBolsaHoraExtraBD(Motor))
                                {
                                    bdDistribucion.ActualizarSaldo(item.CODDISTRIBUCIOBOLSAHORA, Math.Round(horasRestantesBolsa, 2));
                                }
                                detalleProgramacionHora.HORAS = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same dispatch as InsertarHorasDocente without dependency or cargo parameters: HORAFIN 0
        /// becomes 24, both dates select the range path, selected dates the calendar path, and with
        /// neither nothing happens.
        /// </summary>
        public void InsertarHorasAdministrativo(ProgramacionHorasDetFiltro detalleprogramacion, bool EsReprogramacionOrigen = false)
        {
            if (detalleprogramacion.HORAFIN == 0) { detalleprogramacion.HORAFIN = 24; }
            if (!detalleprogramacion.FECHAINICAL.Equals(DateTime.MinValue) && !detalleprogramacion.FECHAFINCAL.Equals(DateTime.MinValue))
            {
                InsertarHorasAdministrativoRangoFechas(detalleprogramacion, EsReprogramacionOrigen);

            }
            else if (detalleprogramacion.FECHASSELECCIONADAS != null)
            {
                InsertarHorasAdministrativoCalendario(detalleprogramacion, EsReprogramacionOrigen);
            }
        }

        /// <summary>
        /// Inserts administrative hours for separate dates. Each date is walked in one-hour steps
        /// against a shift that starts at the requested time and lasts the daily labor-day hours;
        /// steps are sorted into buckets by night or day, inside or after the shift, and Sunday or
        /// non-working day. Totals of all dates are checked against monthly limits before any row
        /// is written.
        /// </summary>
        public void InsertarHorasAdministrativoCalendario(ProgramacionHorasDetFiltro detalleprogramacion, bool EsReprogramacionOrigen = false)
        {
            // CODTIPOJORNADA 1 with CODMEDIDATIEMPOPH 3 selects the daily labor-day row whose
            // HORAS is the shift length.
            int CodTipoJornadaDiurna = 1;
            int CodRegimenAnual = 3;

            //concepto horas
            int CodSubtipoHoraExtraDiurna = 34;
            // Each of the six subtype ids maps to a concept through ObtenerConceptoSubTipoHora;
            // every stored row carries a subtype id together with its concept.
            int CodSubtipoHoraExtraNocturna = 35;
            int CodSubtipoRecargoNocturna = 36;
            int CodSubtipoRecargoHorarioD = 37;
            int CodSubtipoRecargoHorarioN = 38;
            int CodSubtipoHorasDiuNocFestivo = 39;
            List<ProgramacionHorasDet_MPP> resultados = new List<ProgramacionHorasDet_MPP>();
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bd = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                using (JornadaLaboralPrc jornada = new JornadaLaboralPrc(Motor))
                {

                    using (HorarioNormativoPrc horarioPrc = new HorarioNormativoPrc(Motor))
                    {
                        //CONCEPTO
                        string ConceptoHoraExtraDiurna = bd.ObtenerConceptoSubTipoHora(CodSubtipoHoraExtraDiurna);
                        string ConceptoHoraExtraNocturna = bd.ObtenerConceptoSubTipoHora(CodSubtipoHoraExtraNocturna);
                        string ConceptoRecargoNocturna = bd.ObtenerConceptoSubTipoHora(CodSubtipoRecargoNocturna);
                        string ConceptoRecargoDominicalFestiva = bd.ObtenerConceptoSubTipoHora(CodSubtipoRecargoHorarioD);
                        string ConceptoRecargoNocturnaDominicalFestiva = bd.ObtenerConceptoSubTipoHora(CodSubtipoRecargoHorarioN);
                        string ConceptoRecargoDominicalNocturanaFestiva = bd.ObtenerConceptoSubTipoHora(CodSubtipoHorasDiuNocFestivo);
                        // The else-if chain reports only the first missing concept; all six must
                        // be present, and then each must pass ValidaConcepto, before any date is
                        // processed.
                        if (string.IsNullOrWhiteSpace(ConceptoHoraExtraDiurna))
                        {
                            throw new ApplicationException("Concepto de hora extra diurna no parametrizado.");
                        }
                        else if (string.IsNullOrWhiteSpace(ConceptoHoraExtraNocturna))
                        {
                            throw new ApplicationException("Concepto de hora extra nocturna no parametrizado.");
                        }
                        else if (string.IsNullOrWhiteSpace(ConceptoRecargoNocturna))
                        {
                            throw new ApplicationException("Concepto de recargo nocturno no parametrizado.");
                        }
                        else if (string.IsNullOrWhiteSpace(ConceptoRecargoDominicalFestiva))
                        {
                            throw new ApplicationException("Concepto de hora diurna dominical o festiva no parametrizado.");
                        }
                        else if (string.IsNullOrWhiteSpace(ConceptoRecargoNocturnaDominicalFestiva))
                        {
                            throw new ApplicationException("Concepto de hora nocturna dominical o festiva no parametrizado.");
                        }
                        else if (string.IsNullOrWhiteSpace(ConceptoRecargoDominicalNocturanaFestiva))
                        {
                            throw new ApplicationException("Concepto de recargo dominical o festivo no parametrizado.");
                        }
                        //PARA VALIDAR SI EL CONCEPTO EXISTE
                        if (string.IsNullOrWhiteSpace(bd.ValidaConcepto(ConceptoHoraExtraDiurna)))
                        {
                            throw new ApplicationException("Concepto de hora extra diurna parametrizado no válido.");
                        }
                        else if (string.IsNullOrWhiteSpace(bd.ValidaConcepto(ConceptoHoraExtraNocturna)))
                        {
                            throw new ApplicationException("Concepto de hora extra nocturna parametrizado no válido");
                        }
                        else if (string.IsNullOrWhiteSpace(bd.ValidaConcepto(ConceptoRecargoNocturna)))
                        {
                            throw new ApplicationException("Concepto de recargo nocturno parametrizado no válido");
                        }
                        else if (string.IsNullOrWhiteSpace(bd.ValidaConcepto(ConceptoRecargoDominicalFestiva)))
                        {
                            throw new ApplicationException("Concepto de hora diurna dominical o festiva parametrizado no válido");
                        }
                        else if (string.IsNullOrWhiteSpace(bd.ValidaConcepto(ConceptoRecargoNocturnaDominicalFestiva)))
                        {
                            throw new ApplicationException("Concepto de hora nocturna dominical o festiva parametrizado no válido");
                        }
                        else if (string.IsNullOrWhiteSpace(bd.ValidaConcepto(ConceptoRecargoDominicalNocturanaFestiva)))
                        {
                            throw new ApplicationException("Concepto de recargo dominical o festivo parametrizado no válido");
                        }

                        //HORAS SEGUN NUMERO VINCULACION Y VINCULACION DET
                        VinculacionDetFiltroH detalleVinculacion = this.ObtenerVinculacionDet(new ProgramacionHorasDetFiltro() { NUMVINCULACION = detalleprogramacion.NUMVINCULACION, VINCULACIONDET = detalleprogramacion.VINCULACIONDET });
                        // All active normative schedules are read with no cargo type filter,
                        // unlike the docente paths.
                        var HorarioNormativoTodos = horarioPrc.Filtrar(new HorarioNormativoFiltro() { ESTADO = "A" });
                        // The first matching daily row for the vinculación's cargo type gives the
                        // shift length; without one the process stops a few steps further down.
                        var JornadaLaboralN = jornada.Filtrar(new JornadaLaboralFiltro() { ESTADO = "A", CODCARGOTIPO = detalleVinculacion.CODCARGOTIPO, CODTIPOJORNADA = CodTipoJornadaDiurna, CODMEDIDATIEMPOPH = CodRegimenAnual })
                            .FirstOrDefault();//ADMINISTRATIVOS

                        //JORNDA TODAS LAS FILA
                        var JornadaLaboralTodos = jornada.Filtrar(new JornadaLaboralFiltro() { ESTADO = "A", CODCARGOTIPO = detalleVinculacion.CODCARGOTIPO });

                        if (JornadaLaboralTodos.Count() == 0)
                        {
                            throw new ApplicationException("No existen registros parametrizados para jornada laboral.");
                        }
                        // jornadaLNoturna holds the monthly row of CODTIPOJORNADA 1 and
                        // jornadaLDiurna that of type 2; each one present caps an accumulated
                        // total below.
                        var jornadaLNoturna = JornadaLaboralTodos.Where(x => x.CODMEDIDATIEMPOPH == 2 && x.CODTIPOJORNADA == 1).FirstOrDefault();
                        var jornadaLDiurna = JornadaLaboralTodos.Where(x => x.CODMEDIDATIEMPOPH == 2 && x.CODTIPOJORNADA == 2).FirstOrDefault();
                        var jornadaLSemNoturna = JornadaLaboralTodos.Where(x => x.CODMEDIDATIEMPOPH == 1 && x.CODTIPOJORNADA == 1).FirstOrDefault();
                        var jornadaLSemDiurna = JornadaLaboralTodos.Where(x => x.CODMEDIDATIEMPOPH == 1 && x.CODTIPOJORNADA == 2).FirstOrDefault();


                        if (HorarioNormativoTodos == null)
                        {
                            throw new ApplicationException("No se encontró parametrización activa de horario normativo.");
                        }
                        if (JornadaLaboralN == null)
                        {
                            throw new ApplicationException("No se encontró parametrización activa de jornada laboral diaria de la persona seleccionada.");
                        }
                        if (detalleVinculacion == null)
                        {
                            throw new ApplicationException("No se encontró información del detalle de vinculación.");
                        }
                        var horarioNormativoDiurno = HorarioNormativoTodos.FirstOrDefault(x => x.CODTIPOJORNADA == 1);
                        var horarioNormativoNocturno = HorarioNormativoTodos.FirstOrDefault(x => x.CODTIPOJORNADA == 2);
                        if (horarioNormativoDiurno == null)
                        {
                            throw new ApplicationException("No se encontró parametrización activa de horario normativo diurno.");
                        }
                        if (horarioNormativoNocturno == null)
                        {
                            throw new ApplicationException("No se encontró parametrización activa de horario normativo nocturno.");
                        }

                        TimeSpan horaInicioDiurna = new TimeSpan((int)horarioNormativoDiurno.HORAINI, (int)horarioNormativoDiurno.MININI, 0);
                        TimeSpan horaFinDiurna = new TimeSpan((int)horarioNormativoDiurno.HORAFIN, (int)horarioNormativoDiurno.MINFIN, 0);
                        TimeSpan horaInicioNocturna = new TimeSpan((int)horarioNormativoNocturno.HORAINI, (int)horarioNormativoNocturno.MININI, 0);
                        TimeSpan horaFinNocturna = new TimeSpan((int)horarioNormativoNocturno.HORAFIN, (int)horarioNormativoNocturno.MINFIN, 0);
                        ProgramacionHorasDetFiltro programacionHorasN = new ProgramacionHorasDetFiltro();

                        var fechasSeleccionadas = JsonConvert.DeserializeObject<List<string>>(detalleprogramacion.FECHASSELECCIONADAS[0]);

                        bool esFechaNoHabil = false;
                        // programacionHorasN is the caller's object, so each iteration overwrites
                        // the caller's dates; all dates are checked for overlap before any hours
                        // are counted.
                        foreach (var item in fechasSeleccionadas)
                        {
                            programacionHorasN = detalleprogramacion;
                            programacionHorasN.FECHAINICAL = Convert.ToDateTime(item);
                            programacionHorasN.FECHAFINCAL = Convert.ToDateTime(item);
                            if (bd.ValidarCruceHorasProgramadas(programacionHorasN))
                            {
                                throw new ApplicationException("Ya existen registros que cruzan con las fechas y horas ingresadas.");
                            }
                        }
                        // These totals run across all dates and feed the monthly checks, while the
                        // buckets declared inside the loop are reset for every date.
                        double horasAcumuladasDiurnaHabil = 0, horasAcumuladasNocturnaHabil = 0;
                        foreach (var item in fechasSeleccionadas)
                        {
                            detalleprogramacion.FECHAINICAL = Convert.ToDateTime(item);
                            detalleprogramacion.FECHAFINCAL = Convert.ToDateTime(item);
                            DateTime fechaHoraIni1 = detalleprogramacion.FECHAINICAL.Date + detalleprogramacion.HORAINICAL;
                            DateTime fechaHoraFin1 = detalleprogramacion.FECHAFINCAL.Date + detalleprogramacion.HORAFINCAL;

                            // Start and end fall on the same date here, so the end time must be
                            // later than the start time and a slot crossing midnight is refused.
                            if (fechaHoraFin1 <= fechaHoraIni1)
                            {
                                throw new ApplicationException("La fecha y hora final deben ser mayores a la fecha y hora inicial.");
                            }

                            TimeSpan horaInicioNocturaN = new TimeSpan((int)horarioNormativoNocturno.HORAINI, (int)horarioNormativoNocturno.MININI, 0);
                            TimeSpan horaFinNocturaN = new TimeSpan((int)horarioNormativoNocturno.HORAFIN, (int)horarioNormativoNocturno.MINFIN, 0);

                            TimeSpan horaTrabajadaNocturna = new TimeSpan();
                            TimeSpan horaTrabajadaDiurnaHabil = new TimeSpan();
                            TimeSpan horaTrabajadaNocturnaHabil = new TimeSpan();
                            TimeSpan horaTrabajadaDiurnaInhabil = new TimeSpan();
                            TimeSpan horaTrabajadaNocturnaInhabil = new TimeSpan();
                            TimeSpan horaTrabajadaRecargoInhabil = new TimeSpan();

                            // The simulated exit is start plus the daily shift hours. Example:
                            // start 14:00 with an 8-hour shift gives 22:00; steps beginning at or
                            // after 22:00 count as after the shift.
                            double horaLaboral = (double)JornadaLaboralN.HORAS;
                            DateTime horaSalidaSimulada = fechaHoraIni1.AddHours(horaLaboral);

                            DateTime currentDateTime = fechaHoraIni1;
                            DateTime lastDate = DateTime.MinValue;

                            // Each step is one hour, except a last shorter one, and is classified
                            // by its start time only. Example: with night starting at 21:00, a
                            // step from 20:30 to 21:30 counts entirely as day.
                            while (currentDateTime < fechaHoraFin1)
                            {
                                // The non-working-day lookup runs once per calendar date, when the
                                // step's date differs from the last one looked up.
                                if (lastDate.Date != currentDateTime.Date)
                                {
                                    esFechaNoHabil = bd.ValidarFechaNoHabil(new ProgramacionHorasDetFiltro()
                                    {
                                        NUMVINCULACION = detalleprogramacion.NUMVINCULACION,
                                        FECHAHORAINI = currentDateTime.Date
                                    });

                                    // lastDate starts at DateTime.MinValue, so the first step of
                                    // every date triggers a lookup.
                                    lastDate = currentDateTime.Date;
                                }

                                // The step end is capped at the span end, so the last step may be
                                // shorter than an hour and adds only that part.
                                DateTime nextHour = currentDateTime.AddHours(1);
                                if (nextHour > fechaHoraFin1)
                                {
                                    nextHour = fechaHoraFin1;
                                }

                                TimeSpan currentTime = currentDateTime.TimeOfDay;
                                // The OR test handles a night window that wraps midnight. Example:
                                // night 21:00 to 06:00 makes 23:00 and 05:00 night and 12:00 day.
                                bool esNocturna = (currentTime >= horaInicioNocturna || currentTime < horaFinNocturna);

                                if (currentDateTime >= horaSalidaSimulada)
                                {
                                    // Night steps after the shift are added to two buckets at
                                    // once: on Sunday or a non-working day to those stored as
                                    // subtypes 38 and 39, otherwise to those stored as 35 and 36,
                                    // so the same hour appears in two rows.
                                    if (esNocturna)
                                    {
                                        if (currentDateTime.DayOfWeek == DayOfWeek.Sunday || esFechaNoHabil)
                                        {
                                            horaTrabajadaNocturnaInhabil += (nextHour - currentDateTime);
                                            horaTrabajadaRecargoInhabil += (nextHour - currentDateTime);
                                        }
                                        else
                                        {
                                            horaTrabajadaDiurnaHabil += (nextHour - currentDateTime);
                                            horaTrabajadaNocturnaHabil += (nextHour - currentDateTime);
                                        }
                                    }
                                    else
                                    {
                                        if (currentDateTime.DayOfWeek == DayOfWeek.Sunday || esFechaNoHabil)
                                        {
                                            // A Sunday or holiday day step after the exit goes to the bucket
                                            // stored under subtype 37.
                                            horaTrabajadaDiurnaInhabil += (nextHour - currentDateTime);
                                        }
                                        else
                                        {
                                            // Day steps after the shift on a working day go to
                                            // horaTrabajadaNocturna, which is stored as subtype 34
                                            // with the extra-day concept.
                                            horaTrabajadaNocturna += (nextHour - currentDateTime);
                                        }
                                    }
                                }
                                else
                                {
                                    // Day steps inside the shift are not counted at all, so a date
                                    // lying entirely within the shift and the day window produces
                                    // no row.
                                    if (esNocturna)
                                    {
                                        // Inside the normal shift, Sunday or holiday night steps go to
                                        // subtype 39 only and other night steps to subtype 36
                                        // only.
                                        if (currentDateTime.DayOfWeek == DayOfWeek.Sunday || esFechaNoHabil)
                                        {
                                            horaTrabajadaRecargoInhabil += (nextHour - currentDateTime);
                                        }
                                        else
                                        {
                                            horaTrabajadaNocturnaHabil += (nextHour - currentDateTime);
                                        }
                                    }
                                }
                                currentDateTime = nextHour;
                            }

                            // Example on a working day with night 21:00 to 06:00: 14:00 to 23:00
                            // with an 8-hour shift exits at 22:00. Steps 14:00 to 20:00 are inside
                            // the shift by day and count nothing, 21:00 adds 1 hour to the subtype
                            // 36 bucket, and 22:00 adds 1 hour to both 35 and 36, giving rows of 1
                            // hour for 35 and 2 for 36.
                            if (horaTrabajadaNocturna.TotalHours > 0)
                            {
                                // Each row carries the date's full start and end and the bucket's
                                // unrounded TotalHours; the daily labor-day code is stored on
                                // every row.
                                resultados.Add(new ProgramacionHorasDet_MPP
                                {
                                    CODPROGRAMACION = detalleprogramacion.CODPROGRAMACION,
                                    NUMVINCULACION = detalleprogramacion.NUMVINCULACION,
                                    CODCONCEPTO = ConceptoHoraExtraDiurna,
                                    VINCULACIONDET = detalleprogramacion.VINCULACIONDET,
                                    FECHAHORAINI = fechaHoraIni1,
                                    FECHAHORAFIN = fechaHoraFin1,
                                    CODJORNADALABORAL = JornadaLaboralN.CODJORNADALABORAL,
                                    CODHORARIONORMATIVO = horarioNormativoDiurno.CODHORARIONORMATIVO,
                                    HORAS = (decimal)horaTrabajadaNocturna.TotalHours,
                                    CODSUBTIPOHORA = CodSubtipoHoraExtraDiurna
                                });

                                // Subtype 34 and 37 hours add to horasAcumuladasDiurnaHabil and
                                // subtype 35 and 38 hours to horasAcumuladasNocturnaHabil; hours
                                // of subtypes 36 and 39 count toward neither limit.
                                horasAcumuladasDiurnaHabil += horaTrabajadaNocturna.TotalHours;
                            }
                            if (horaTrabajadaDiurnaHabil.TotalHours > 0)
                            {

                                resultados.Add(new ProgramacionHorasDet_MPP
                                {
                                    CODPROGRAMACION = detalleprogramacion.CODPROGRAMACION,
                                    NUMVINCULACION = detalleprogramacion.NUMVINCULACION,
                                    CODCONCEPTO = ConceptoHoraExtraNocturna,
                                    VINCULACIONDET = detalleprogramacion.VINCULACIONDET,
                                    FECHAHORAINI = fechaHoraIni1,
                                    FECHAHORAFIN = fechaHoraFin1,
                                    CODJORNADALABORAL = JornadaLaboralN.CODJORNADALABORAL,
                                    CODHORARIONORMATIVO = horarioNormativoNocturno.CODHORARIONORMATIVO,
                                    HORAS = (decimal)horaTrabajadaDiurnaHabil.TotalHours,
                                    CODSUBTIPOHORA = CodSubtipoHoraExtraNocturna
                                });

                                horasAcumuladasNocturnaHabil += horaTrabajadaDiurnaHabil.TotalHours;
                            }
                            if (horaTrabajadaNocturnaHabil.TotalHours > 0)
                            {

                                resultados.Add(new ProgramacionHorasDet_MPP
                                {
                                    CODPROGRAMACION = detalleprogramacion.CODPROGRAMACION,
                                    NUMVINCULACION = detalleprogramacion.NUMVINCULACION,
                                    CODCONCEPTO = ConceptoRecargoNocturna,
                                    VINCULACIONDET = detalleprogramacion.VINCULACIONDET,
                                    FECHAHORAINI = fechaHoraIni1,
                                    FECHAHORAFIN = fechaHoraFin1,
                                    CODJORNADALABORAL = JornadaLaboralN.CODJORNADALABORAL,
                                    CODHORARIONORMATIVO = horarioNormativoNocturno.CODHORARIONORMATIVO,
                                    HORAS = (decimal)horaTrabajadaNocturnaHabil.TotalHours,
                                    CODSUBTIPOHORA = CodSubtipoRecargoNocturna
                                });
                            }
                            if (horaTrabajadaDiurnaInhabil.TotalHours > 0)
                            {

                                resultados.Add(new ProgramacionHorasDet_MPP
                                {
                                    CODPROGRAMACION = detalleprogramacion.CODPROGRAMACION,
                                    NUMVINCULACION = detalleprogramacion.NUMVINCULACION,
                                    CODCONCEPTO = ConceptoRecargoDominicalFestiva,
                                    VINCULACIONDET = detalleprogramacion.VINCULACIONDET,
                                    FECHAHORAINI = fechaHoraIni1,
                                    FECHAHORAFIN = fechaHoraFin1,
                                    CODJORNADALABORAL = JornadaLaboralN.CODJORNADALABORAL,
                                    CODHORARIONORMATIVO = horarioNormativoDiurno.CODHORARIONORMATIVO,
                                    HORAS = (decimal)horaTrabajadaDiurnaInhabil.TotalHours,
                                    CODSUBTIPOHORA = CodSubtipoRecargoHorarioD
                                });

                                horasAcumuladasDiurnaHabil += horaTrabajadaDiurnaInhabil.TotalHours;
                            }
                            if (horaTrabajadaNocturnaInhabil.TotalHours > 0)
                            {

                                resultados.Add(new ProgramacionHorasDet_MPP
                                {
                                    CODPROGRAMACION = detalleprogramacion.CODPROGRAMACION,
                                    NUMVINCULACION = detalleprogramacion.NUMVINCULACION,
                                    CODCONCEPTO = ConceptoRecargoNocturnaDominicalFestiva,
                                    VINCULACIONDET = detalleprogramacion.VINCULACIONDET,
                                    FECHAHORAINI = fechaHoraIni1,
                                    FECHAHORAFIN = fechaHoraFin1,
                                    CODJORNADALABORAL = JornadaLaboralN.CODJORNADALABORAL,
                                    CODHORARIONORMATIVO = horarioNormativoNocturno.CODHORARIONORMATIVO,
                                    HORAS = (decimal)horaTrabajadaNocturnaInhabil.TotalHours,
                                    CODSUBTIPOHORA = CodSubtipoRecargoHorarioN
                                });

                                horasAcumuladasNocturnaHabil += horaTrabajadaNocturnaInhabil.TotalHours;
                            }
                            if (horaTrabajadaRecargoInhabil.TotalHours > 0)
                            {

                                resultados.Add(new ProgramacionHorasDet_MPP
                                {
                                    CODPROGRAMACION = detalleprogramacion.CODPROGRAMACION,
                                    NUMVINCULACION = detalleprogramacion.NUMVINCULACION,
                                    CODCONCEPTO = ConceptoRecargoDominicalNocturanaFestiva,
                                    VINCULACIONDET = detalleprogramacion.VINCULACIONDET,
                                    FECHAHORAINI = fechaHoraIni1,
                                    FECHAHORAFIN = fechaHoraFin1,
                                    CODJORNADALABORAL = JornadaLaboralN.CODJORNADALABORAL,
                                    CODHORARIONORMATIVO = horarioNormativoNocturno.CODHORARIONORMATIVO,
                                    HORAS = (decimal)horaTrabajadaRecargoInhabil.TotalHours,
                                    CODSUBTIPOHORA = CodSubtipoHorasDiuNocFestivo
                                });
                            }
                            // resultados keeps the rows of all earlier dates, so this throws only
                            // while no date so far has produced a row; a later date with nothing
                            // to count passes.
                            if (resultados.Count() == 0)
                            {
                                throw new ApplicationException("No es posible registrar horas. Se cruza con la jornada laboral normal.");
                            }
                        }
                        // After the loop FECHAINICAL holds the last selected date, so the stored
                        // monthly total is read for that date's month, and the accumulated 34 plus
                        // 37 hours are checked against jornadaLNoturna.
                        if (jornadaLNoturna != null)
                        {
                            //Validacion de maximo de horas diurnas mensuales en jornada laboral
                            ValidarInsertAdministrativo(detalleprogramacion, (decimal)horasAcumuladasDiurnaHabil, jornadaLNoturna.HORAS);
                        }
                        if (jornadaLDiurna != null)
                        {
                            ValidarInsertAdministrativo(detalleprogramacion, (decimal)horasAcumuladasNocturnaHabil, jornadaLDiurna.HORAS);
                        }

                        // Accepted reprogrammings take the caller's CODPROGRAMACION and
                        // CODPROGRAMACIONDET as origin keys; either way rows are inserted one by
                        // one in bucket order, without drawing on distribution balances.
                        if (EsReprogramacionOrigen)
                        {
                            foreach (ProgramacionHorasDet_MPP procDet in resultados)
                            {
                                procDet.CODPROGRAMACIONORIGEN = detalleprogramacion.CODPROGRAMACION;
                                procDet.CODPROGRAMACIONDETORIGEN = detalleprogramacion.CODPROGRAMACIONDET;
                                InsertarReprogramacionAceptada(procDet);
                            }
                        }
                        else
                        {
                            foreach (ProgramacionHorasDet_MPP procDet in resultados)
                            {
                                this.Insertar(procDet);
                            }
                        }


                    }
                }
            }
        }

        //PARA ADMINISTRATIVO (X) HORAS POR RANGO DE FECHAS (HORA INICIO Y HORA FIN)
        public void InsertarHorasAdministrativoRangoFechas(ProgramacionHorasDetFiltro Modelo, bool EsReprogramacionOrigen = false)
        {
            // Constantes para los tipos de jornada
            int CodTipoJornadaDiurna = 1;
            // Same regime and subtype constants and the same bucket rules as the calendar variant,
            // but here one continuous span, which may cross midnight and run over several days, is
            // walked once.
            int CodRegimenAnual = 3;

            //concepto horas
            int CodSubtipoHoraExtraDiurna = 34;
            int CodSubtipoHoraExtraNocturna = 35;
            int CodSubtipoRecargoNocturna = 36;
            int CodSubtipoRecargoHorarioD = 37;
            int CodSubtipoRecargoHorarioN = 38;
            int CodSubtipoHorasDiuNocFestivo = 39;
            List<ProgramacionHorasDet_MPP> resultados = new List<ProgramacionHorasDet_MPP>();
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bd = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                using (JornadaLaboralPrc jornada = new JornadaLaboralPrc(Motor))
                {

                    using (HorarioNormativoPrc horarioPrc = new HorarioNormativoPrc(Motor))
                    {
                        // Convertir FECHAINICAL y FECHAFINCAL en DateTime completo
                        DateTime fechaHoraIni = Modelo.FECHAINICAL.Date + Modelo.HORAINICAL;
                        DateTime fechaHoraFin = Modelo.FECHAFINCAL.Date + Modelo.HORAFINCAL;

                        // Same date and order checks as ValidacionHoras, done before any concept
                        // is resolved.
                        if (Modelo.FECHAINICAL.Equals(DateTime.MinValue) || Modelo.FECHAINICAL == null)
                        {
                            throw new ApplicationException("Fecha y hora de inicio no validos.");
                        }
                        if (Modelo.FECHAFINCAL.Equals(DateTime.MinValue) || Modelo.FECHAFINCAL == null)
                        {
                            throw new ApplicationException("Fecha y hora de fin no validos.");
                        }

                        if (fechaHoraFin <= fechaHoraIni)
                        {
                            throw new ApplicationException("La fecha y hora final deben ser mayores a la fecha y hora inicial.");
                        }
                        //CONCEPTO
                        string ConceptoHoraExtraDiurna = bd.ObtenerConceptoSubTipoHora(CodSubtipoHoraExtraDiurna);
                        string ConceptoHoraExtraNocturna = bd.ObtenerConceptoSubTipoHora(CodSubtipoHoraExtraNocturna);
                        string ConceptoRecargoNocturna = bd.ObtenerConceptoSubTipoHora(CodSubtipoRecargoNocturna);
                        string ConceptoRecargoDominicalFestiva = bd.ObtenerConceptoSubTipoHora(CodSubtipoRecargoHorarioD);
                        string ConceptoRecargoNocturnaDominicalFestiva = bd.ObtenerConceptoSubTipoHora(CodSubtipoRecargoHorarioN);
                        string ConceptoRecargoDominicalNocturanaFestiva = bd.ObtenerConceptoSubTipoHora(CodSubtipoHorasDiuNocFestivo);
                        if (string.IsNullOrWhiteSpace(ConceptoHoraExtraDiurna))
                        {
                            throw new ApplicationException("Concepto de hora extra diurna no parametrizado.");
                        }
                        else if (string.IsNullOrWhiteSpace(ConceptoHoraExtraNocturna))
                        {
                            throw new ApplicationException("Concepto de hora extra nocturna no parametrizado.");
                        }
                        else if (string.IsNullOrWhiteSpace(ConceptoRecargoNocturna))
                        {
                            throw new ApplicationException("Concepto de recargo nocturno no parametrizado.");
                        }
                        else if (string.IsNullOrWhiteSpace(ConceptoRecargoDominicalFestiva))
                        {
                            throw new ApplicationException("Concepto de hora diurna dominical o festiva no parametrizado.");
                        }
                        else if (string.IsNullOrWhiteSpace(ConceptoRecargoNocturnaDominicalFestiva))
                        {
                            throw new ApplicationException("Concepto de hora nocturna dominical o festiva no parametrizado.");
                        }
                        else if (string.IsNullOrWhiteSpace(ConceptoRecargoDominicalNocturanaFestiva))
                        {
                            throw new ApplicationException("Concepto de recargo dominical o festivo no parametrizado.");
                        }
                        //PARA VALIDAR SI EL CONCEPTO EXISTE
                        if (string.IsNullOrWhiteSpace(bd.ValidaConcepto(ConceptoHoraExtraDiurna)))
                        {
                            throw new ApplicationException("Concepto de hora extra diurna parametrizado no válido.");
                        }
                        else if (string.IsNullOrWhiteSpace(bd.ValidaConcepto(ConceptoHoraExtraNocturna)))
                        {
                            throw new ApplicationException("Concepto de hora extra nocturna parametrizado no válido");
                        }
                        else if (string.IsNullOrWhiteSpace(bd.ValidaConcepto(ConceptoRecargoNocturna)))
                        {
                            throw new ApplicationException("Concepto de recargo nocturno parametrizado no válido");
                        }
                        else if (string.IsNullOrWhiteSpace(bd.ValidaConcepto(ConceptoRecargoDominicalFestiva)))
                        {
                            throw new ApplicationException("Concepto de hora diurna dominical o festiva parametrizado no válido");
                        }
                        else if (string.IsNullOrWhiteSpace(bd.ValidaConcepto(ConceptoRecargoNocturnaDominicalFestiva)))
                        {
                            throw new ApplicationException("Concepto de hora nocturna dominical o festiva parametrizado no válido");
                        }
                        else if (string.IsNullOrWhiteSpace(bd.ValidaConcepto(ConceptoRecargoDominicalNocturanaFestiva)))
                        {
                            throw new ApplicationException("Concepto de recargo dominical o festivo parametrizado no válido");
                        }

                        //HORAS SEGUN NUMERO VINCULACION Y VINCULACION DET
                        VinculacionDetFiltroH detalleVinculacion = this.ObtenerVinculacionDet(new ProgramacionHorasDetFiltro() { NUMVINCULACION = Modelo.NUMVINCULACION, VINCULACIONDET = Modelo.VINCULACIONDET });
                        var HorarioNormativoTodos = horarioPrc.Filtrar(new HorarioNormativoFiltro() { ESTADO = "A" });
                        // As in the calendar variant, the first active daily row for the
                        // vinculación's cargo type supplies the shift length used for the
                        // simulated exit.
                        var JornadaLaboralN = jornada.Filtrar(new JornadaLaboralFiltro() { ESTADO = "A", CODCARGOTIPO = detalleVinculacion.CODCARGOTIPO, CODTIPOJORNADA = CodTipoJornadaDiurna, CODMEDIDATIEMPOPH = CodRegimenAnual })
                            .FirstOrDefault();//ADMINISTRATIVOS

                        //JORNDA TODAS LAS FILA
                        var JornadaLaboralTodos = jornada.Filtrar(new JornadaLaboralFiltro() { ESTADO = "A", CODCARGOTIPO = detalleVinculacion.CODCARGOTIPO });

                        if (JornadaLaboralTodos.Count() == 0)
                        {
                            throw new ApplicationException("No existen registros parametrizados para jornada laboral.");
                        }
                        var jornadaLNoturna = JornadaLaboralTodos.Where(x => x.CODMEDIDATIEMPOPH == 2 && x.CODTIPOJORNADA == 1).FirstOrDefault();
                        var jornadaLDiurna = JornadaLaboralTodos.Where(x => x.CODMEDIDATIEMPOPH == 2 && x.CODTIPOJORNADA == 2).FirstOrDefault();
                        var jornadaLSemNoturna = JornadaLaboralTodos.Where(x => x.CODMEDIDATIEMPOPH == 1 && x.CODTIPOJORNADA == 1).FirstOrDefault();
                        var jornadaLSemDiurna = JornadaLaboralTodos.Where(x => x.CODMEDIDATIEMPOPH == 1 && x.CODTIPOJORNADA == 2).FirstOrDefault();


                        if (HorarioNormativoTodos == null)
                        {
                            throw new ApplicationException("No se encontró parametrización activa de horario normativo.");
                        }
                        if (JornadaLaboralN == null)
                        {
                            throw new ApplicationException("No se encontró parametrización activa de jornada laboral diaria de la persona seleccionada.");
                        }
                        if (detalleVinculacion == null)
                        {
                            throw new ApplicationException("No se encontró información del detalle de vinculación.");
                        }
                        var horarioNormativoDiurno = HorarioNormativoTodos.FirstOrDefault(x => x.CODTIPOJORNADA == 1);
                        var horarioNormativoNocturno = HorarioNormativoTodos.FirstOrDefault(x => x.CODTIPOJORNADA == 2);
                        if (horarioNormativoDiurno == null)
                        {
                            throw new ApplicationException("No se encontró parametrización activa de horario normativo diurno.");
                        }
                        if (horarioNormativoNocturno == null)
                        {
                            throw new ApplicationException("No se encontró parametrización activa de horario normativo nocturno.");
                        }

                        // The flag is refreshed by the lookup at each new date inside the loop, so
                        // it describes the date of the current step.
                        bool esFechaNoHabil = false;

                        //Vaida cruce de horas ya parametrizadas o registradas
                        if (bd.ValidarCruceHorasProgramadas(Modelo))
                        {
                            throw new ApplicationException("Ya existen registros que cruzan con las fechas y horas ingresadas.");
                        }

                        //HORA DE INICIO Y FIN NOCTURNA
                        TimeSpan horaInicioNocturna = new TimeSpan((int)horarioNormativoNocturno.HORAINI, (int)horarioNormativoNocturno.MININI, 0);
                        TimeSpan horaFinNocturna = new TimeSpan((int)horarioNormativoNocturno.HORAFIN, (int)horarioNormativoNocturno.MINFIN, 0);

                        // Variables para almacenar las horas acumuladas
                        TimeSpan horaTrabajadaNocturna = new TimeSpan();
                        TimeSpan horaTrabajadaDiurnaHabil = new TimeSpan();
                        TimeSpan horaTrabajadaNocturnaHabil = new TimeSpan();
                        TimeSpan horaTrabajadaDiurnaInhabil = new TimeSpan();
                        TimeSpan horaTrabajadaNocturnaInhabil = new TimeSpan();
                        TimeSpan horaTrabajadaRecargoInhabil = new TimeSpan();

                        // calcular hora de salida de la jornada priorizando siempre la diurna sobre la nocturna
                        double horaLaboral = (double)JornadaLaboralN.HORAS;
                        // The shift is counted once from the start of the span, not per day.
                        // Example: from day D 08:00 to D+1 10:00 with an 8-hour shift, the exit is
                        // D 16:00 and every step from then until D+1 10:00 counts as after the
                        // shift.
                        DateTime horaSalidaSimulada = fechaHoraIni.AddHours(horaLaboral);


                        DateTime currentDateTime = fechaHoraIni;
                        DateTime lastDate = DateTime.MinValue;
                        while (currentDateTime < fechaHoraFin)
                        {
                            //validacion para saber que dia es festivo o no
                            if (lastDate.Date != currentDateTime.Date)
                            {
                                // The lookup is keyed by the vinculación and the step's date only,
                                // with the time dropped.
                                esFechaNoHabil = bd.ValidarFechaNoHabil(new ProgramacionHorasDetFiltro()
                                {
                                    NUMVINCULACION = Modelo.NUMVINCULACION,
                                    FECHAHORAINI = currentDateTime.Date
                                });
                                lastDate = currentDateTime.Date;
                            }

                            DateTime nextHour = currentDateTime.AddHours(1);
                            if (nextHour > fechaHoraFin)
                            {
                                nextHour = fechaHoraFin; // Ajustar para que no exceda la fecha final
                            }

                            TimeSpan currentTime = currentDateTime.TimeOfDay;
                            bool esNocturna = (currentTime >= horaInicioNocturna || currentTime < horaFinNocturna);

                            if (currentDateTime >= horaSalidaSimulada)
                            {
                                if (esNocturna)
                                {
                                    // Si el día es domingo, es una hora inhábil
                                    if (currentDateTime.DayOfWeek == DayOfWeek.Sunday || esFechaNoHabil)
                                    {
                                        horaTrabajadaNocturnaInhabil += (nextHour - currentDateTime);
                                        horaTrabajadaRecargoInhabil += (nextHour - currentDateTime);

                                    }
                                    else // Si no, es una hora nocturna hábil
                                    {
                                        horaTrabajadaDiurnaHabil += (nextHour - currentDateTime);
                                        horaTrabajadaNocturnaHabil += (nextHour - currentDateTime);
                                    }
                                }
                                else
                                {

                                    // Si el día es domingo, es una hora diurna inhábil
                                    if (currentDateTime.DayOfWeek == DayOfWeek.Sunday || esFechaNoHabil)
                                    {
                                        horaTrabajadaDiurnaInhabil += (nextHour - currentDateTime);
                                    }
                                    else // Si no, es una hora diurna hábil
                                    {
                                        horaTrabajadaNocturna += (nextHour - currentDateTime);
                                    }
                                }
                            }
                            else
                            {
                                if (esNocturna)
                                {
                                    // Si el día es domingo, es una hora inhábil
                                    if (currentDateTime.DayOfWeek == DayOfWeek.Sunday || esFechaNoHabil)
                                    {
                                        // Inside the shift only night steps count, as surcharge:
                                        // subtype 39 on Sunday or a holiday and 36 otherwise.
                                        horaTrabajadaRecargoInhabil += (nextHour - currentDateTime);
                                    }
                                    else // Si no, es una hora nocturna hábil
                                    {
                                        horaTrabajadaNocturnaHabil += (nextHour - currentDateTime);
                                    }
                                }
                            }

                            currentDateTime = nextHour;
                        }

                        // Rows here round HORAS to two decimals and carry the span's full start
                        // and end, with the daily labor-day code on each.
                        if (horaTrabajadaNocturna.TotalHours > 0)
                        {
                            resultados.Add(new ProgramacionHorasDet_MPP
                            {
                                CODPROGRAMACION = Modelo.CODPROGRAMACION,
                                NUMVINCULACION = Modelo.NUMVINCULACION,
                                CODCONCEPTO = ConceptoHoraExtraDiurna,
                                VINCULACIONDET = Modelo.VINCULACIONDET,
                                FECHAHORAINI = fechaHoraIni,
                                FECHAHORAFIN = fechaHoraFin,
                                CODJORNADALABORAL = JornadaLaboralN.CODJORNADALABORAL,
                                CODHORARIONORMATIVO = horarioNormativoDiurno.CODHORARIONORMATIVO,
                                HORAS = Math.Round((decimal)horaTrabajadaNocturna.TotalHours, 2),
                                CODSUBTIPOHORA = CodSubtipoHoraExtraDiurna
                            });

                        }
                        if (horaTrabajadaDiurnaHabil.TotalHours > 0)
                        {

                            resultados.Add(new ProgramacionHorasDet_MPP
                            {
                                CODPROGRAMACION = Modelo.CODPROGRAMACION,
                                NUMVINCULACION = Modelo.NUMVINCULACION,
                                CODCONCEPTO = ConceptoHoraExtraNocturna,
                                VINCULACIONDET = Modelo.VINCULACIONDET,
                                FECHAHORAINI = fechaHoraIni,
                                FECHAHORAFIN = fechaHoraFin,
                                CODJORNADALABORAL = JornadaLaboralN.CODJORNADALABORAL,
                                CODHORARIONORMATIVO = horarioNormativoNocturno.CODHORARIONORMATIVO,
                                HORAS = Math.Round((decimal)horaTrabajadaDiurnaHabil.TotalHours, 2),
                                CODSUBTIPOHORA = CodSubtipoHoraExtraNocturna
                            });

                        }
                        if (horaTrabajadaNocturnaHabil.TotalHours > 0)
                        {

                            resultados.Add(new ProgramacionHorasDet_MPP
                            {
                                CODPROGRAMACION = Modelo.CODPROGRAMACION,
                                NUMVINCULACION = Modelo.NUMVINCULACION,
                                CODCONCEPTO = ConceptoRecargoNocturna,
                                VINCULACIONDET = Modelo.VINCULACIONDET,
                                FECHAHORAINI = fechaHoraIni,
                                FECHAHORAFIN = fechaHoraFin,
                                CODJORNADALABORAL = JornadaLaboralN.CODJORNADALABORAL,
                                CODHORARIONORMATIVO = horarioNormativoNocturno.CODHORARIONORMATIVO,
                                HORAS = Math.Round((decimal)horaTrabajadaNocturnaHabil.TotalHours, 2),
                                CODSUBTIPOHORA = CodSubtipoRecargoNocturna
                            });

                        }
                        if (horaTrabajadaDiurnaInhabil.TotalHours > 0)
                        {

                            resultados.Add(new ProgramacionHorasDet_MPP
                            {
                                CODPROGRAMACION = Modelo.CODPROGRAMACION,
                                NUMVINCULACION = Modelo.NUMVINCULACION,
                                CODCONCEPTO = ConceptoRecargoDominicalFestiva,
                                VINCULACIONDET = Modelo.VINCULACIONDET,
                                FECHAHORAINI = fechaHoraIni,
                                FECHAHORAFIN = fechaHoraFin,
                                CODJORNADALABORAL = JornadaLaboralN.CODJORNADALABORAL,
                                CODHORARIONORMATIVO = horarioNormativoDiurno.CODHORARIONORMATIVO,
                                HORAS = Math.Round((decimal)horaTrabajadaDiurnaInhabil.TotalHours, 2),
                                CODSUBTIPOHORA = CodSubtipoRecargoHorarioD
                            });


                        }
                        if (horaTrabajadaNocturnaInhabil.TotalHours > 0)
                        {


                            resultados.Add(new ProgramacionHorasDet_MPP
                            {
                                CODPROGRAMACION = Modelo.CODPROGRAMACION,
                                NUMVINCULACION = Modelo.NUMVINCULACION,
                                CODCONCEPTO = ConceptoRecargoNocturnaDominicalFestiva,
                                VINCULACIONDET = Modelo.VINCULACIONDET,
                                FECHAHORAINI = fechaHoraIni,
                                FECHAHORAFIN = fechaHoraFin,
                                CODJORNADALABORAL = JornadaLaboralN.CODJORNADALABORAL,
                                CODHORARIONORMATIVO = horarioNormativoNocturno.CODHORARIONORMATIVO,
                                HORAS = Math.Round((decimal)horaTrabajadaNocturnaInhabil.TotalHours, 2),

                                CODSUBTIPOHORA = CodSubtipoRecargoHorarioN
                            });
                        }
                        if (horaTrabajadaRecargoInhabil.TotalHours > 0)
                        {
                            resultados.Add(new ProgramacionHorasDet_MPP
                            {
                                CODPROGRAMACION = Modelo.CODPROGRAMACION,
                                NUMVINCULACION = Modelo.NUMVINCULACION,
                                CODCONCEPTO = ConceptoRecargoDominicalNocturanaFestiva,
                                VINCULACIONDET = Modelo.VINCULACIONDET,
                                FECHAHORAINI = fechaHoraIni,
                                FECHAHORAFIN = fechaHoraFin,
                                CODJORNADALABORAL = JornadaLaboralN.CODJORNADALABORAL,
                                CODHORARIONORMATIVO = horarioNormativoNocturno.CODHORARIONORMATIVO,
                                HORAS = Math.Round((decimal)horaTrabajadaRecargoInhabil.TotalHours, 2),
                                CODSUBTIPOHORA = CodSubtipoHorasDiuNocFestivo
                            });
                        }
                        // With a single span, no row means every step fell inside the shift in
                        // daytime.
                        if (resultados.Count() == 0)
                        {
                            throw new ApplicationException("No es posible registrar horas. Se cruza con la jornada laboral normal.");
                        }

                        if (jornadaLNoturna != null)
                        {
                            //Validacion de maximo de horas diurnas mensuales en jornada laboral
                            ValidarInsertAdministrativo(Modelo, (decimal)(horaTrabajadaNocturna + horaTrabajadaDiurnaInhabil).TotalHours, jornadaLNoturna.HORAS);
                        }
                        // Both monthly checks read the stored total for the month of the span's
                        // start date: 34 plus 37 hours against jornadaLNoturna above, 35 plus 38
                        // hours against jornadaLDiurna here.
                        if (jornadaLDiurna != null)
                        {
                            ValidarInsertAdministrativo(Modelo, (decimal)(horaTrabajadaDiurnaHabil + horaTrabajadaNocturnaInhabil).TotalHours, jornadaLDiurna.HORAS);
                        }

                        // Origin keys come from the span's own CODPROGRAMACION and
                        // CODPROGRAMACIONDET; rows are inserted in bucket order either way.
                        if (EsReprogramacionOrigen)
                        {
                            foreach (ProgramacionHorasDet_MPP procDet in resultados)
                            {
                                procDet.CODPROGRAMACIONORIGEN = Modelo.CODPROGRAMACION;
                                procDet.CODPROGRAMACIONDETORIGEN = Modelo.CODPROGRAMACIONDET;
                                InsertarReprogramacionAceptada(procDet);
                            }
                        }
                        else
                        {
                            foreach (ProgramacionHorasDet_MPP procDet in resultados)
                            {
                                this.Insertar(procDet);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Valida que las horas a insertar no excedan a la parametrizada en la jornda laboral
        /// </summary>
        /// <param name="detalleProgramacionHora"></param>
        /// <param name="Horas"></param>
        /// <param name="HorasLimite"></param>
        public void ValidarInsertAdministrativo(ProgramacionHorasDetFiltro detalleProgramacionHora, decimal Horas, decimal HorasLimite)
        {
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProg = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                // Calcular total de horas mensuales, anteriores al registro del presente evento.
                // Si los parámetros llegan vacíos el método retornará cero.
                decimal horasMensuales = bdProg.SeleccionarHorasMes(detalleProgramacionHora.NUMVINCULACION, detalleProgramacionHora.FECHAINICAL.Year,
                                                                       detalleProgramacionHora.FECHAINICAL.Month);
                // Example: 50 hours stored, 12 requested and a limit of 60 give 62, which throws.
                // The second test matters only when the stored total is negative, since otherwise
                // the first already covers it.
                if ((horasMensuales + Horas) > HorasLimite
                        || Horas > HorasLimite)
                {
                    throw new ApplicationException("Número de horas a registrar excede el límite permitido para el mes.");
                }
            }
        }

        /// <summary>
        /// Actualiza un registro en la entidad ProgramacionHorasDet
        /// </summary>
        /// <param name="Modelo"></param>
        /// <returns></returns>
        public ProgramacionHorasDet_MPP Actualizar(ProgramacionHorasDet_MPP Modelo)
        {
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                // Audit with record is turned off; the same instance is returned, so the caller
                // gets back its own object.
                bdProceso.Actualizar(Modelo, AuditarConRegistro: false);
            }
            return Modelo;
        }

        /// <summary>
        /// Elimina un registro en la entidad ProgramacionHorasDet segura
        /// </summary>
        /// <param name="Modelo"></param>
        /// <returns></returns>
        public bool Eliminar(ProgramacionHorasDet_MPP Modelo)
        {
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                bdProceso.EliminarProgramacionDet(Modelo);
                // Returns true whenever EliminarProgramacionDet returns; a failure surfaces only
                // as an exception, never as false.
                return true;
            }
        }

        public bool EliminarEmpleadoProgramacionDet(ProgramacionHorasDet_MPP Modelo)
        {
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                // Same contract as Eliminar, through EliminarEmpleadoProgramacionDet instead.
                bdProceso.EliminarEmpleadoProgramacionDet(Modelo);
                return true;
            }
        }

        public List<SubTipoHoraProgramacion_MVPP> SubtiposHoraAdministrativo()
        {
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                // Returns the hour subtypes produced by SubTipoHoraAdministrativo with no further
                // filtering.
                return bdProceso.SubTipoHoraAdministrativo();
            }
        }

        /// <summary>
        /// Checks whether CargoTipo is one of the comma-separated values in ListCargoTipo by exact
        /// string match with no trimming. Examples: "3,5,7" with "5" gives true; "3, 5" with "5"
        /// gives false because the piece is " 5"; "35" with "3" gives false. A null ListCargoTipo
        /// throws NullReferenceException at Contains.
        /// </summary>
        public bool ValidarCargoTipo(string ListCargoTipo, string CargoTipo)
        {
            bool valida = false;
            if (ListCargoTipo.Contains(","))
            {
                string[] cargoTipoArray = ListCargoTipo.Split(',');
                //arrays
                if (cargoTipoArray.Contains(CargoTipo))
                {
                    valida = true;
                }
            }
            else
            {
                // Without a comma the whole list must equal CargoTipo exactly.
                if (CargoTipo.ToString().Equals(ListCargoTipo)) valida = true;
            }
            return valida;
        }

        public VinculacionDetFiltroH ObtenerVinculacionDet(ProgramacionHorasDetFiltro Modelo)
        {
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                // Every insert path calls this to get the vinculación detail whose CODCARGOTIPO
                // selects the labor-day rows.
                VinculacionDetFiltroH vinculacion = bdProceso.ObtenerVinculacionDet(Modelo);
                return vinculacion;
            }
        }

        public int CountProgramacionesEmpleado(decimal CodEmpleado)
        {
            int count = 0;
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                // The count is taken by CodEmpleado alone, as computed by
                // CountProgramacionesEmpleado.
                count = bdProceso.CountProgramacionesEmpleado(CodEmpleado);
            }
            return count;
        }

        /// <summary>
        /// Adds hours back to one distribution balance by reading its SALDO and writing SALDO plus
        /// Horas. Example: balance 3 and Horas 2 give 5; no rounding is applied.
        /// </summary>
        public void RetornarHorasBolsa(decimal CodDistribucionBolsaHoras, decimal Horas)
        {
            using (DistribucionBolsaHoraExtraBD bdDistribucion = new DistribucionBolsaHoraExtraBD(Motor))
            {
                DistribucionBolsaHoraExtra_MPP distribucion = bdDistribucion.Seleccionar(CodDistribucionBolsaHoras);
                bdDistribucion.ActualizarSaldo(CodDistribucionBolsaHoras, distribucion.SALDO + Horas);
            }
        }

        /// <summary>
        /// Groups selected dates by year, month and week, counting whole-hour steps from the form
        /// start, each classed day or night by its start time. Example: day from 06:00, night from
        /// 18:00, 16:00 to 20:00 gives 2 day and 2 night hours; 16:30 to 19:00 gives steps at
        /// 16:30, 17:30 and 18:30, so 2 day and 1 night. A repeated date is counted twice.
        /// </summary>
        public List<ResultadoHoras> CalcularHorasPorSemana(
                                List<string> fechasString,
                                TimeSpan horaInicioFormulario,
                                TimeSpan horaFinFormulario,
                                TimeSpan horaInicioDiurna,
                                TimeSpan horaInicioNocturna)
        {
            List<ResultadoHoras> resultados = new List<ResultadoHoras>();

            // Se recorre cada fecha proporcionada
            foreach (var fechaStr in fechasString)
            {
                // Se convierte el string a un objeto DateTime
                DateTime fecha = Convert.ToDateTime(fechaStr);

                // Obtener año, mes y número de semana de la fecha usando la cultura invariante
                int anio = fecha.Year;
                int mes = fecha.Month;
                // Week numbers use the invariant calendar with first-four-day weeks starting
                // Monday, the same rule as CalcularHoras, so both methods produce the same week
                // keys.
                int semana = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(fecha, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);

                double horasDiurnas = 0;
                double horasNocturnas = 0;

                // Iterar hora por hora desde la hora de inicio hasta la hora de fin
                for (TimeSpan hora = horaInicioFormulario; hora < horaFinFormulario; hora = hora.Add(TimeSpan.FromHours(1)))
                {
                    // Clasificar cada hora como diurna o nocturna según los rangos dados
                    if (hora >= horaInicioDiurna && hora < horaInicioNocturna)
                        horasDiurnas++;
                    else
                        horasNocturnas++;
                }

                // Buscar si ya existe un resultado para la misma semana (mismo año y mes)
                var resultadoExistente = resultados.FirstOrDefault(r => r.Anio == anio && r.Mes == mes && r.NumeroSemana == semana);
                // Dates in the same year, month and week add into one result; a week that crosses
                // a month end yields two results.
                if (resultadoExistente != null)
                {
                    // Sumar las horas a los totales existentes
                    resultadoExistente.HorasDiurnas += horasDiurnas;
                    resultadoExistente.HorasNocturnas += horasNocturnas;
                }
                else
                {
                    // Crear un nuevo resultado si no existe acumulado para esta semana
                    resultados.Add(new ResultadoHoras
                    {
                        Anio = anio,
                        Mes = mes,
                        NumeroSemana = semana,
                        HorasDiurnas = horasDiurnas,
                        HorasNocturnas = horasNocturnas
                    });
                }
            }
            return resultados;
        }

        /// <summary>
        /// Splits a span into minutes, classes each as day when it lies from horaInicioDiurna up to
        /// horaInicioNocturna and night otherwise, and sums them per year, month and week. The
        /// totals are then adjusted by the recognised-minutes configuration before being returned.
        /// </summary>
        public List<ResultadoHoras> CalcularHoras(DateTime fechaInicioFormulario, DateTime fechaFinFormulario, TimeSpan horaInicioFormulario, TimeSpan horaFinFormulario, TimeSpan horaInicioDiurna, TimeSpan horaInicioNocturna)
        {
            List<ResultadoHoras> resultados = new List<ResultadoHoras>();
            List<ResultadoHoras> resultadoFinal = new List<ResultadoHoras>();
            // The configuration defaults to "2", which matches neither branch below, so the minute
            // sums are kept as they are; 1 floors to whole hours and 3 maps the leftover minutes
            // through ObtenerMinutosReconocidos.
            decimal minutosReconocidosConfig = decimal.Parse(Motor.LeerConfiguracion(6471, "2").ToString());

            for (DateTime fecha = fechaInicioFormulario; fecha <= fechaFinFormulario; fecha = fecha.AddDays(1))
            {
                int anio = fecha.Year;
                int mes = fecha.Month;
                int semana = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(fecha, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);

                double horasDiurnas = 0;
                double horasNocturnas = 0;

                // Only the first day starts at the form start and only the last ends at the form
                // end; days in between cover 00:00 to 24:00. Example: day D 22:00 to D+1 06:00
                // with day from 06:00 and night from 18:00 gives 2 night hours on D and 6 on D+1,
                // one group of 8 when both days share year, month and week.
                TimeSpan horaInicioDelDia = fecha == fechaInicioFormulario ? horaInicioFormulario : TimeSpan.Zero;
                TimeSpan horaFinDelDia = fecha == fechaFinFormulario ? horaFinFormulario : TimeSpan.FromHours(24);

                for (TimeSpan hora = horaInicioDelDia; hora < horaFinDelDia; hora = hora.Add(TimeSpan.FromMinutes(1)))
                {
                    // Each minute adds 1/60 of an hour as a double, so totals are sums of many
                    // small fractions rather than exact counts.
                    if (hora >= horaInicioDiurna && hora < horaInicioNocturna)
                        horasDiurnas += 0.016666666666666666;
                    else
                        horasNocturnas += 0.016666666666666666;
                }

                var resultadoExistente = resultados.FirstOrDefault(r => r.Anio == anio && r.Mes == mes && r.NumeroSemana == semana);
                if (resultadoExistente != null)
                {
                    resultadoExistente.HorasDiurnas += horasDiurnas;
                    resultadoExistente.HorasNocturnas += horasNocturnas;
                }
                else
                {
                    resultados.Add(new ResultadoHoras
                    {
                        Anio = anio,
                        Mes = mes,
                        NumeroSemana = semana,
                        HorasDiurnas = horasDiurnas,
                        HorasNocturnas = horasNocturnas
                    });
                }
            }

            foreach (var resultado in resultados)
            {
                // res is the same object held in resultados, so the adjustment changes it in place
                // and resultadoFinal holds the same instances.
                ResultadoHoras res = resultado;
                // The totals become TimeSpans so that whole hours and the minute component can be
                // taken apart.
                TimeSpan tsDiurnas = TimeSpan.FromHours(res.HorasDiurnas);
                TimeSpan tsNocturnas = TimeSpan.FromHours(res.HorasNocturnas);

                if (minutosReconocidosConfig == 1)
                {
                    // Only whole hours of the span are kept. Example: 7 h 40 min becomes 7,
                    // and a group of 25.5 h keeps 25.
                    res.HorasDiurnas = Math.Floor(tsDiurnas.TotalHours);
                    res.HorasNocturnas = Math.Floor(tsNocturnas.TotalHours);
                }
                else if (minutosReconocidosConfig == 3)
                {
                    decimal minutosDiurnosReconocidos = 0;
                    decimal minutosNocturnosReconocidos = 0;

                    // A new BD helper is opened for every group when the setting is 3.
                    using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdPrg = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
                    {
                        // Minutes is the minute component 0 to 59, so 7 h 40 min passes 40 and the
                        // group becomes 7 hours plus the minutes returned; the int cast on
                        // TotalHours drops the fraction.
                        minutosDiurnosReconocidos = bdPrg.ObtenerMinutosReconocidos(tsDiurnas.Minutes);
                        minutosNocturnosReconocidos = bdPrg.ObtenerMinutosReconocidos(tsNocturnas.Minutes);
                    }

                    res.HorasDiurnas = new TimeSpan((int)tsDiurnas.TotalHours, (int)minutosDiurnosReconocidos, 0).TotalHours;
                    res.HorasNocturnas = new TimeSpan((int)tsNocturnas.TotalHours, (int)minutosNocturnosReconocidos, 0).TotalHours;
                }

                resultadoFinal.Add(res);
            }

            return resultadoFinal;
        }

        public List<ProgramacionHorasDet_VPP> ObtenerHorasParaReprogramar(decimal CodProgramacion, decimal CodEmpleadoResponsable)
        {
            using (EvbeLio.PP.BD.ProgramacionHorasDetBD bdProceso = new EvbeLio.PP.BD.ProgramacionHorasDetBD(Motor))
            {
                // Returns the rows ObtenerHorasParaReprogramar selects for the programacion and
                // responsible employee, without changes.
                return bdProceso.ObtenerHorasParaReprogramar(CodProgramacion, CodEmpleadoResponsable);
            }
        }
    }
}
