/*
 * Keeps a history of vacancy characteristics for an occurrence. Each change to the
 * temporary-extension flag, the definitive-continuity flag, the motive or the end date is stored
 * as a new numbered row instead of updating the old one. Almost every public method opens its own
 * CaracteristicaOcurrenciaDB on the shared Motor, makes one or two calls and disposes it.
 * GestionarCaracterisricaOcurrencia is the main path: it resolves a titular/encargado pair of
 * reference occurrences, builds or loads a model, sets its flags through the three private
 * Insertar* helpers and hands it to Insertar, which decides whether a row is really written. Flags
 * travel as the boolean CHECK properties, and Insertar turns them into "S"/"N" before comparing
 * with the stored row.
 */
using EvbeLio.EO.BD;
using EvbeLio.EO.Modelo;
using EvbeLio.EO.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EOProceso
{
    /// <summary>
    /// Processing class over CaracteristicaOcurrenciaDB. The Motor given to the base constructor is
    /// the one every method passes to the DB objects and nested Prc objects it creates.
    /// </summary>
    public class CaracteristicaOcurrenciaPrc : BasePrc
    {
        public CaracteristicaOcurrenciaPrc(Motor MotorBD) : base(MotorBD)
        {
        }

        /// <summary>
        /// Returns whatever CaracteristicaOcurrenciaDB.Filtro returns for the model, without
        /// changes.
        /// </summary>
        public List<CaracteristicaOcurrencia_E> Filtrar(CaracteristicaOcurrencia_MEO Modelo)
        {
            List<CaracteristicaOcurrencia_E> lstCaracteristicaOcurrencia = null;
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                lstCaracteristicaOcurrencia = bdCaracteristicaOcurrencia.Filtro(Modelo);
            }
            return lstCaracteristicaOcurrencia;
        }

        /// <summary>
        /// Loads one characteristic row for the model, then uses the loaded row as a filter to find
        /// the matching entity and take its assigned employee.
        /// </summary>
        public CaracteristicaOcurrencia_MEO Seleccionar(CaracteristicaOcurrencia_MEO Modelo)
        {
            CaracteristicaOcurrencia_MEO modelo = null;
            CaracteristicaOcurrencia_E entidad = null;
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                // DateTime.MinValue and false fill the date and vinculación arguments that
                // GestionarCaracterisricaOcurrencia supplies as RetiroFecha and Vinculacion.
                modelo = bdCaracteristicaOcurrencia.Seleccionar(Modelo, DateTime.MinValue, false);

                entidad = Filtrar(modelo).FirstOrDefault();

                if (entidad != null)
                {
                    // Only a positive encargado from the filtered entity replaces the value loaded
                    // by Seleccionar; zero keeps what was loaded.
                    if (entidad.CODEMPLEADOENCARGADO > 0) modelo.CODEMPLEADOENCARGADO = entidad.CODEMPLEADOENCARGADO;
                }
            }
            // When the lookup gives null, the caller gets back its own model, so this method never
            // returns null.
            if (modelo == null) return Modelo;
            return modelo;
        }

        /// <summary>
        /// Writes the model through the DB object and returns the same instance that was passed in.
        /// </summary>
        public CaracteristicaOcurrencia_MEO Actualizar(CaracteristicaOcurrencia_MEO Modelo)
        {
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                bdCaracteristicaOcurrencia.Actualizar(Modelo);
            }
            return Modelo;
        }

        /// <summary>
        /// Adds a new characteristic row only when something relevant changed since the latest
        /// stored row for the occurrence, or when none exists yet. Formulario is passed through to
        /// the DB insert.
        /// </summary>
        public void Insertar(CaracteristicaOcurrencia_MEO Modelo, bool bMotivoConfig = false, bool Formulario = false)
        {
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                bool bInsertar = false;
                CargoDepOcurrencia_MEO modeloDep = new CargoDepOcurrencia_MEO();
                CaracteristicaOcurrencia_MEO modeloAux = new CaracteristicaOcurrencia_MEO();
                // Models with no positive occurrence code are ignored without error.
                if (Modelo.CODOCURRENCIA > 0)
                {
                    // The stored row keeps the flags as "S"/"N" strings, so the booleans are
                    // converted first; the comparison below depends on this.
                    Modelo.VACANTEDEFINITIVACONTINUIDAD = Modelo.VACANTEDEFINITIVACONTINUIDADCHECK ? "S" : "N";
                    Modelo.VACANTETEMPORALPRORROGA = Modelo.VACANTETEMPORALPRORROGACHECK ? "S" : "N";
                    modeloAux = bdCaracteristicaOcurrencia.UltimaCaracteristicaxOcurrencia(Modelo.CODOCURRENCIA);
                    // With bMotivoConfig the motive comes from configuration entry 8116, read with
                    // default "1", before the comparison. A configured motive that differs from
                    // the stored one therefore forces a new row.
                    if (bMotivoConfig)
                        Modelo.CODMOTIVOOCURRENCIA = Convert.ToDecimal(Motor.LeerConfiguracion(8116, "1"));
                    // A new row is needed when either flag or the motive differs. For example,
                    // stored "S","N", motive 1 and new "S","N", motive 1 give no insert here; the
                    // end-date test on the next line can still trigger one.
                    if (modeloAux != null && (modeloAux.VACANTEDEFINITIVACONTINUIDAD != Modelo.VACANTEDEFINITIVACONTINUIDAD || modeloAux.VACANTETEMPORALPRORROGA != Modelo.VACANTETEMPORALPRORROGA || modeloAux.CODMOTIVOOCURRENCIA != Modelo.CODMOTIVOOCURRENCIA)) bInsertar = true;
                    // A changed end date also produces a new row even if flags and motive are
                    // equal; when nothing differs, no row is written.
                    if (modeloAux != null && (bInsertar || modeloAux.CODMOTIVOOCURRENCIA != Modelo.CODMOTIVOOCURRENCIA || modeloAux.FECHAFINAL != Modelo.FECHAFINAL))
                    {
                        // The dependency is always copied from the occurrence's cargo-dependency
                        // record, overwriting any value the caller set.
                        modeloDep = bdCaracteristicaOcurrencia.Seleccionar(new CargoDepOcurrencia_MEO { CODOCURRENCIA = Modelo.CODOCURRENCIA });
                        Modelo.CODDEPENDENCIA = modeloDep.CODDEPENDENCIA;
                        // The characteristic code is the next number for this occurrence, so each
                        // change adds a row rather than replacing one.
                        Modelo.CODCARACTERISTICAOCURRENCIA = SecuenciaCodigoCaracteristica(Modelo.CODOCURRENCIA);
                        Modelo.FECHAACTUALIZACION = DateTime.Now;
                        bdCaracteristicaOcurrencia.Insertar(Modelo, Formulario);
                    }
                    else if (modeloAux == null)
                    {
                        // First characteristic for the occurrence: inserted without comparison,
                        // with the same dependency, sequence and timestamp steps as above.
                        modeloDep = bdCaracteristicaOcurrencia.Seleccionar(new CargoDepOcurrencia_MEO { CODOCURRENCIA = Modelo.CODOCURRENCIA });
                        Modelo.CODDEPENDENCIA = modeloDep.CODDEPENDENCIA;                     
                        Modelo.CODCARACTERISTICAOCURRENCIA = SecuenciaCodigoCaracteristica(Modelo.CODOCURRENCIA);
                        Modelo.FECHAACTUALIZACION = DateTime.Now;
                        bdCaracteristicaOcurrencia.Insertar(Modelo, Formulario);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes characteristics for the model's occurrence. If no occurrence code is given, it
        /// can be recovered from the two vinculación numbers.
        /// </summary>
        public void Eliminar(CaracteristicaOcurrencia_MEO Modelo, decimal Numvinculacion = 0, decimal VincuLaciondet = 0)
        {
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                // The lookup runs only when the code is zero and both vinculación numbers are
                // positive. The found code is written back into the caller's model.
                if (Modelo != null && Modelo.CODOCURRENCIA == 0 && Numvinculacion > 0 && VincuLaciondet > 0)
                {
                    using (OcurrenciaHistoriaBD bdOcurrenciaHistoria = new OcurrenciaHistoriaBD(Motor))
                    {
                        decimal coOcurrencia = bdOcurrenciaHistoria.ObtenerCodOcurrencia(Numvinculacion, VincuLaciondet);
                        Modelo.CODOCURRENCIA = coOcurrencia;                        
                    }
                }

                // A lookup that yields zero, or a null model, skips the delete silently.
                if (Modelo != null && Modelo.CODOCURRENCIA > 0)                
                    bdCaracteristicaOcurrencia.Eliminar(Modelo);                
                   
            }
        }

        /// <summary>
        /// Removes the continuity entry only when occurrence, start date and characteristic code
        /// are all set; otherwise nothing happens.
        /// </summary>
        public void EliminarContinuidad(CaracteristicaOcurrencia_MEO Modelo)
        {
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                if (Modelo != null && Modelo.CODOCURRENCIA > 0 && Modelo.FECHAINICIAL != null && Modelo.CODCARACTERISTICAOCURRENCIA > 0)                
                    bdCaracteristicaOcurrencia.EliminarContinuidad(Modelo);
                
            }
        }

        /// <summary>
        /// FechaFinal is parsed with Convert.ToDateTime under the current culture. A null string
        /// becomes DateTime.MinValue, and an unparseable one throws FormatException.
        /// </summary>
        public bool ContieneProrroga(decimal CodOcurrenciaRef, string FechaFinal)
        {
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                decimal decOcurrencia = bdCaracteristicaOcurrencia.ContieneProrroga(CodOcurrenciaRef,Convert.ToDateTime( FechaFinal));
                // Any positive value returned by the DB counts as having an extension.
                return decOcurrencia > 0;
            }
        }

        /// <summary>
        /// Returns the list of occurrence motives; the empty list created first is replaced by the
        /// DB result.
        /// </summary>
        public List<MotivoOcurrencia_MEO> Seleccionar()
        {
            List<MotivoOcurrencia_MEO> lstMotivoOcurrencias = new List<MotivoOcurrencia_MEO>();
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                lstMotivoOcurrencias = bdCaracteristicaOcurrencia.Seleccionar();
            }
            return lstMotivoOcurrencias;
        }

        /// <summary>
        /// Confirma si una vinculación ha sido utilizada en referencia de una ausencia /encargo
        /// </summary>
        public decimal OcurrenciaEnReferencia(decimal Numvinculacion, DateTime FechaIni = new DateTime(), DateTime FechaFin= new DateTime())
        {
            // Omitted dates default to new DateTime(), which is DateTime.MinValue, and are
            // forwarded to the DB query unchanged.
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                return bdCaracteristicaOcurrencia.OcurrenciaEnReferencia(Numvinculacion, FechaIni, FechaFin);
            }
        }
        /// <summary>
        /// si existe ausencia en la misma fecha que el proceso exterior
        /// </summary>
        public decimal OcurrenciaEnReferenciaFechaRetiro(decimal Numvinculacion, DateTime RetiroFecha)
        {
            // Pass-through to the DB query for a reference occurrence on the retirement date;
            // GestionarCaracterisricaOcurrencia uses it when Vinculacion is true.
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                return bdCaracteristicaOcurrencia.OcurrenciaEnReferenciaFechaRetiro(Numvinculacion, RetiroFecha);
            }
        }

        public decimal OcurrenciaXFechasDetalle(decimal Numvinculacion,DateTime Fecha)
        {
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                // Returns the DB value for the vinculación at a date. In InsertarTemporales it is
                // treated as an occurrence code whose titular is then compared with the employee.
                return bdCaracteristicaOcurrencia.OcurrenciaXFechasDetalle(Numvinculacion, Fecha);
            }
        }

        public decimal OcurrenciaEnReferenciaAusencia(decimal Numvinculacion)
        {
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                // Pass-through; a positive result is read by InsertarTemporales as an absence
                // referencing this vinculación.
                return bdCaracteristicaOcurrencia.OcurrenciaEnReferenciaAusencia(Numvinculacion);
            }
        }
        public decimal EncargadoPrimeraVinculacion(decimal Numvinculacion)
        {
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                // Pass-through to the DB query of the same name.
                return bdCaracteristicaOcurrencia.EncargadoPrimeraVinculacion(Numvinculacion);
            }
        }

        /// <summary>
        /// Definir si una ausencia es titular o encargado
        /// </summary>
        public void GestionarCaracterisricaOcurrencia(DateTime RetiroFecha, decimal CodEmpleado, decimal NumVinculacion, string FechaInicial = null, bool MotivoConfig = false, string CodOcurrenciaRef = null, bool EsProrroga = false, string FechaFinal = null,bool Vinculacion = false)
        {
            // One DB object is shared by the whole method and by the local InsertarTemporales,
            // which also shares modelo and resultado. Each branch may replace modelo before it
            // reaches Insertar.
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                (decimal? resultadoTitular, decimal? resultadoEncargado) resultado;
                // resultado holds the titular and encargado occurrence codes; null and 0 are both
                // treated as "not found" below.
                CaracteristicaOcurrencia_MEO modelo = new CaracteristicaOcurrencia_MEO();                    
                //Encontrar la ocurrencia de referencia mediante los históricos de las ocurrencias y vinculaciones encargadas actuales                    
                resultado = bdCaracteristicaOcurrencia.OcurrenciaReferencia(CodEmpleado,NumVinculacion);
                // Explicit reference branch: the caller named a reference occurrence and no
                // encargado occurrence was found in the stored history.
                if (!string.IsNullOrWhiteSpace(CodOcurrenciaRef) && (resultado.resultadoEncargado == null || resultado.resultadoEncargado == 0))
                {
                    modelo = new CaracteristicaOcurrencia_MEO();                        
                    using (CargoDepOcurrenciaPrc prcCargoDepOcurrencia = new CargoDepOcurrenciaPrc(Motor))
                    {
                        // The titular is the employee holding the reference occurrence, not
                        // CodEmpleado.
                        modelo.CODEMPLEADOTITULAR = prcCargoDepOcurrencia.ObtenerCodEmpleadoTitular(Convert.ToDecimal(CodOcurrenciaRef));
                    }                        
                    modelo.CODOCURRENCIA = Convert.ToDecimal(CodOcurrenciaRef);
                    modelo.FECHAINICIAL = RetiroFecha;
                    modelo.NUMVINCULACIONENCARGADA = NumVinculacion;
                    // Starts as a temporary extension. When FechaFinal is given and the DB already
                    // reports an extension for that end date, both flags are cleared instead.
                    InsertarTemporal(ref modelo);
                    if (!string.IsNullOrWhiteSpace(FechaFinal))
                    {
                        modelo.FECHAFINAL = Convert.ToDateTime(FechaFinal);
                        if (ContieneProrroga(modelo.CODOCURRENCIA, modelo.FECHAFINAL.ToString()))
                            InsertarImplicita(ref modelo);
                    }
                    // Extension dates from the titular and the encargado vinculación take
                    // priority, then the titular-only detail lookup. Each pair is used only when
                    // both strings are non-blank; otherwise RetiroFecha and the given end date
                    // stay.
                    var (fechaInicial, fechaFinal) = bdCaracteristicaOcurrencia.FechasProrroga(modelo.CODEMPLEADOTITULAR, modelo.NUMVINCULACIONENCARGADA);
                    if(!string.IsNullOrWhiteSpace(fechaInicial) && !string.IsNullOrWhiteSpace(fechaFinal))
                    {
                        //Actualizar las fechas de prorroga :
                        modelo.FECHAINICIAL = Convert.ToDateTime(fechaInicial);
                        modelo.FECHAFINAL = Convert.ToDateTime(fechaFinal);
                    }
                    else
                    {
                        (fechaInicial, fechaFinal) = bdCaracteristicaOcurrencia.FechasProrrogaDetalle(modelo.CODEMPLEADOTITULAR);
                        if (!string.IsNullOrWhiteSpace(fechaInicial) && !string.IsNullOrWhiteSpace(fechaFinal))
                        {
                            modelo.FECHAINICIAL = Convert.ToDateTime(fechaInicial);
                            modelo.FECHAFINAL = Convert.ToDateTime(fechaFinal);
                        }
                    }
                    // Insertar still compares with the latest stored row, so an unchanged model
                    // writes nothing.
                    Insertar(modelo, MotivoConfig, false);
                    // When a titular occurrence also exists, InsertarTemporales then handles it,
                    // reloading and reusing modelo.
                    if ((resultado.resultadoTitular ?? 0) > 0) InsertarTemporales();

                }
                else
                {
                    // When history gave no encargado occurrence, a second lookup by retirement
                    // date and vinculación is tried.
                    if (resultado.resultadoEncargado == null || resultado.resultadoEncargado == 0)
                        resultado.resultadoEncargado = bdCaracteristicaOcurrencia.OcurrenciaReferenciaCaracteristica(RetiroFecha, NumVinculacion);
                    if ((resultado.resultadoEncargado ?? 0) > 0)
                    {
                        // Titular resolution tries three lookups in order: by occurrence, then by
                        // absence frequency, then by absence frequency without occurrence. The
                        // first nonzero result wins.
                        decimal codTitularEncaPror = bdCaracteristicaOcurrencia.CodEmpleadoTitular(CodEmpleado, NumVinculacion, resultado.resultadoEncargado ?? 0);
                        if (codTitularEncaPror == 0)
                            codTitularEncaPror = EncargadoxFrecuenciAusencia(CodEmpleado);
                        if (codTitularEncaPror == 0)
                            codTitularEncaPror = EncargadoxFrecuenciAusenciaSinOcurrencia(CodEmpleado);

                        // With no titular found, only the titular side is processed and the
                        // encargado side is skipped.
                        if (codTitularEncaPror == 0)
                        {
                            InsertarTemporales();
                            return;
                        }
                        // Loads the encargado occurrence's characteristic as of the retirement
                        // date, honouring the Vinculacion flag.
                        modelo = bdCaracteristicaOcurrencia.Seleccionar(new CaracteristicaOcurrencia_MEO { CODOCURRENCIA = resultado.resultadoEncargado ?? 0 },RetiroFecha,Vinculacion);
                        if (modelo != null)
                        {
                            // Status 1 of the last occurrence clears both flags. Otherwise only
                            // the extension flag is cleared, and the continuity flag keeps the
                            // value from the loaded model.
                            if(resultado.resultadoEncargado.HasValue && (bdCaracteristicaOcurrencia.EstadoUltimaOcurrencia(resultado.resultadoEncargado ?? 0)== 1))
                                InsertarImplicita(ref modelo);
                            else
                                modelo.VACANTETEMPORALPRORROGACHECK = false;
                            if (modelo != null)
                                Insertar(modelo, MotivoConfig, false);
                        }
                        // The titular occurrence is processed after the encargado one, so both may
                        // produce rows in the same call.
                        if ((resultado.resultadoTitular ?? 0) > 0) InsertarTemporales();
                    }
                    else
                    {                            
                        // No encargado occurrence at all: only the titular occurrence, when
                        // positive, is handled.
                        if ((resultado.resultadoTitular ?? 0) > 0) InsertarTemporales();
                    }
                }

                // Una ocurrencia proyectada toma el código de la ocurrencia actual encargada
                // Se inserta una nueva ausencia con una vacancia
                // RetiroFecha PROCESO EXTERIOR
                void InsertarTemporales()
                {
                    // Reloads the titular occurrence's characteristic at RetiroFecha into the
                    // shared modelo, replacing whatever the caller built.
                    modelo = bdCaracteristicaOcurrencia.Seleccionar(new CaracteristicaOcurrencia_MEO { CODOCURRENCIA = resultado.resultadoTitular??0 }, RetiroFecha, false);
                    if (modelo != null)
                    {
                        // Converts the stored "S"/"N" strings back into booleans, so that
                        // Insertar's reconversion reproduces the stored values unless a branch
                        // below changes them.
                        modelo.VACANTETEMPORALPRORROGACHECK = modelo.VACANTETEMPORALPRORROGA == "S";
                        modelo.VACANTEDEFINITIVACONTINUIDADCHECK = modelo.VACANTEDEFINITIVACONTINUIDAD == "S";
                    }
                    decimal decOcurrencia = 0, decOcurrenciaAusencia = 0;
                    // A nested Prc on the same Motor is used for the lookups; each of its calls
                    // opens its own DB object.
                    using (CaracteristicaOcurrenciaPrc prcCaraOcurrencia = new CaracteristicaOcurrenciaPrc(Motor))
                    {
                        // With Vinculacion the reference is searched at the retirement date;
                        // otherwise over the model's date range, using MinValue for missing dates
                        // or a null model.
                        if (Vinculacion)
                            decOcurrencia = prcCaraOcurrencia.OcurrenciaEnReferenciaFechaRetiro(NumVinculacion, RetiroFecha);
                        else
                            decOcurrencia = prcCaraOcurrencia.OcurrenciaEnReferencia(NumVinculacion, modelo?.FECHAINICIAL ?? new DateTime(), modelo?.FECHAFINAL == null ? new DateTime() : Convert.ToDateTime(modelo?.FECHAFINAL.ToString()));
                        decOcurrenciaAusencia = prcCaraOcurrencia.OcurrenciaEnReferenciaAusencia(NumVinculacion);
                        // Continuity case: the loaded titular is this employee, a reference or an
                        // absence exists at RetiroFecha, and the call is for a vinculación. The
                        // start date moves to RetiroFecha, and the end date is cleared unless
                        // FechaFinal is given.
                        if (modelo != null && modelo.CODEMPLEADOTITULAR == CodEmpleado && (decOcurrencia > 0 || bdCaracteristicaOcurrencia.EmpleadoAusenciaRetiroFecha(CodEmpleado, RetiroFecha) > 0) && Vinculacion)
                        {
                            modelo.FECHAINICIAL = RetiroFecha;
                            modelo.FECHAFINAL = null;
                            if (!string.IsNullOrWhiteSpace(FechaFinal)) modelo.FECHAFINAL = Convert.ToDateTime(FechaFinal);
                            InsertarDefinitiva(ref modelo);
                        }
                        else if (modelo != null && decOcurrencia == 0)
                        {
                            // A stored model with no reference occurrence keeps no vacancy flags.
                            InsertarImplicita(ref modelo);
                        }
                        else if (modelo == null && resultado.resultadoTitular > 0)
                        {
                            // No stored characteristic but a titular occurrence exists: an
                            // extension request with a found reference builds a new temporary
                            // model. The returned reference value is stored as the encargado
                            // vinculación.
                            if (decOcurrencia > 0 && EsProrroga)
                            {
                                modelo = new CaracteristicaOcurrencia_MEO();
                                using (CargoDepOcurrenciaPrc prcCargoDepOcurrencia = new CargoDepOcurrenciaPrc(Motor))
                                {
                                    modelo.CODEMPLEADOREFERENCIA = prcCargoDepOcurrencia.ObtenerCodEmpleadoTitular(resultado.resultadoEncargado ?? 0);
                                }
                                modelo.CODEMPLEADOTITULAR = CodEmpleado;                        
                                modelo.CODOCURRENCIA = resultado.resultadoTitular ?? 0;
                                modelo.FECHAINICIAL = RetiroFecha;                        
                                modelo.NUMVINCULACIONENCARGADA = decOcurrencia;
                                InsertarTemporal(ref modelo);
                                if (!string.IsNullOrWhiteSpace(FechaFinal)) modelo.FECHAFINAL = Convert.ToDateTime(FechaFinal);
                            }                    
                            else if (decOcurrenciaAusencia > 0 && Vinculacion)
                            {
                                if (modelo == null)
                                {
                                    using (CargoDepOcurrenciaPrc prcCargoDepOcurrencia = new CargoDepOcurrenciaPrc(Motor))
                                    {
                                        // Continues only when CodEmpleado is the titular of the
                                        // absence found for the vinculación at RetiroFecha;
                                        // otherwise it returns without inserting anything.
                                        var decCodEmpleadoAusencia = prcCaraOcurrencia.OcurrenciaXFechasDetalle(NumVinculacion, RetiroFecha);
                                        if (CodEmpleado != prcCargoDepOcurrencia.ObtenerCodEmpleadoTitular(decCodEmpleadoAusencia))
                                            return;
                                    }
                                }
                                else if (modelo.CODEMPLEADOTITULAR != CodEmpleado)
                                    return;

                                decimal decTitularFrecAusencia = 0;
                                // An absence on the retirement date is looked for first, then any
                                // absence referencing the vinculación. With Vinculacion set,
                                // finding neither stops the process.
                                decTitularFrecAusencia = bdCaracteristicaOcurrencia.EmpleadoAusenciaRetiroFecha(CodEmpleado, RetiroFecha);
                                if (decTitularFrecAusencia == 0)
                                    decTitularFrecAusencia = bdCaracteristicaOcurrencia.OcurrenciaEnReferenciaAusencia(NumVinculacion);
                                if (Vinculacion && decTitularFrecAusencia == 0)
                                    return;

                                // Builds a continuity model for the titular occurrence; the
                                // absence value found earlier is stored as the encargado
                                // vinculación.
                                modelo = new CaracteristicaOcurrencia_MEO();
                                using (CargoDepOcurrenciaPrc prcCargoDepOcurrencia = new CargoDepOcurrenciaPrc(Motor))
                                {
                                    modelo.CODEMPLEADOREFERENCIA = prcCargoDepOcurrencia.ObtenerCodEmpleadoTitular(resultado.resultadoEncargado ?? 0);
                                }
                                modelo.CODEMPLEADOTITULAR = CodEmpleado;
                                modelo.CODOCURRENCIA = resultado.resultadoTitular ?? 0;
                                modelo.FECHAINICIAL = RetiroFecha;
                                modelo.NUMVINCULACIONENCARGADA = decOcurrenciaAusencia;                        
                                InsertarDefinitiva(ref modelo);
                            }
                        }
                    }
                    if (modelo != null)
                    {
                        // FechaFinal fills the end date only when no branch has set one, so dates
                        // loaded or taken from extensions are kept.
                        if (!string.IsNullOrWhiteSpace(FechaFinal) && modelo.FECHAFINAL == null)
                            modelo.FECHAFINAL = Convert.ToDateTime(FechaFinal);
                        Insertar(modelo, MotivoConfig, false);
                    }
                }
            }
        }
        /// <summary>
        /// Encontrar la ocurrencia de referencia por fechas
        /// </summary>
        public decimal? OcurrenciaReferenciaCaracteristica(DateTime FechaFin, decimal Numvinculacion)
        {
            // Pass-through; GestionarCaracterisricaOcurrencia calls the DB version directly as its
            // fallback lookup.
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                return bdCaracteristicaOcurrencia.OcurrenciaReferenciaCaracteristica(FechaFin, Numvinculacion);
            }
        }

        public bool EsProyectado(DateTime RetiroFecha, decimal Numvinculacion)
        {
            bool bProyectado = false;
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {   
                // Returns the DB answer on whether the retirement at that date is projected for
                // the vinculación.
                bProyectado = bdCaracteristicaOcurrencia.RetiroProyectado(RetiroFecha, Numvinculacion);
                return bProyectado;
            }
            
        }

        public decimal SecuenciaCodigoCaracteristica(decimal CodOcurrencia)
        {
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                // The new characteristic code is the DB value plus one; if the DB call returns 3,
                // the next row gets 4.
                return bdCaracteristicaOcurrencia.SecuenciaCodigoCaracteristica(CodOcurrencia) + 1;
            }
        }

        /// <summary>
        /// Resolves the motive code as a string. Both inputs are upper-cased before the lookup.
        /// </summary>
        public string MotivoOcurrencia(string CodAliasNumero, string CodNovedad,bool esDetalle = false)
        {            
            decimal decMotivoOcurrencia = 1;
            string strMotivo=string.Empty;
            if (!string.IsNullOrWhiteSpace(CodAliasNumero))
                CodAliasNumero = CodAliasNumero.ToUpper();
            if (!string.IsNullOrWhiteSpace(CodNovedad))
                CodNovedad = CodNovedad.ToUpper();
            // The DB is consulted only with a non-blank alias or in detail mode; otherwise the
            // default motive "1" is returned.
            if (!string.IsNullOrWhiteSpace(CodAliasNumero) || esDetalle)
            {
                using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
                {
                    strMotivo = bdCaracteristicaOcurrencia.MotivoOcurrrencia(CodAliasNumero, CodNovedad);
                    // Detail mode returns the raw lookup even when empty. Normal mode turns an
                    // empty result into "1"; for example, an unknown alias yields "1".
                    if (esDetalle)
                        return strMotivo;
                    return strMotivo == string.Empty ? decMotivoOcurrencia.ToString() : strMotivo;
                }
            }
            return decMotivoOcurrencia.ToString();
        }

        public bool TitularConProrroga(decimal CodEmpleado, decimal NumVinculacion,DateTime Fecha,decimal CodOcurrenciaRef, string FechaFinal = null)
        {
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                // A titular extension is looked up first; only when none is found and an end date
                // is given does the extension check by reference occurrence and date decide.
                decimal CodCaracOcurrencia = bdCaracteristicaOcurrencia.TitularConProrroga(CodEmpleado, NumVinculacion, Fecha,CodOcurrenciaRef);
                if (CodCaracOcurrencia == 0 && !string.IsNullOrWhiteSpace(FechaFinal))
                {
                    decimal n = 0;
                    CodCaracOcurrencia = n = bdCaracteristicaOcurrencia.ContieneProrroga(CodOcurrenciaRef, Convert.ToDateTime(FechaFinal));
                }
                return CodCaracOcurrencia > 0;
            }
        }

        public bool EstadoVacante(decimal NumVinculacion, decimal Ocurrencia, bool TemporalProrroga,bool DefinitivaContinuidad, decimal CodEmpleado)
        {
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                // Reads the occurrence's encargado employee and whether its stored vacancy is an
                // extension and/or a continuity.
                var (codigoEmpleado, determinaProrroga, determinaContinuidad) = 
                    bdCaracteristicaOcurrencia.NumvinculacionEncargado(Ocurrencia);
                // No encargado employee means the vacancy is never reported as taken.
                if (codigoEmpleado == 0)
                    return false;

                // True when a requested flag matches the stored one and the encargado is someone
                // other than CodEmpleado. For example, TemporalProrroga true, stored extension
                // true, encargado 12 and CodEmpleado 7 give true; with CodEmpleado 12 the result
                // is false.
                return (TemporalProrroga && determinaProrroga && codigoEmpleado != CodEmpleado) || (DefinitivaContinuidad && determinaContinuidad && codigoEmpleado != CodEmpleado);
            }
        }

        /// <summary>
        /// [FUNCIÓN CARACTERISTICA OCURRENCIA]
        /// </summary>
        public decimal EncargadoPorFechas(decimal NumVinculacion, DateTime Fecha)
        {
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                // Pass-through to the DB query for the encargado of the vinculación at a date.
                return bdCaracteristicaOcurrencia.EncargadoPorFechas(NumVinculacion, Fecha);
            }
        }
        /// <summary>
        /// [FUNCIÓN CARACTERISTICA OCURRENCIA]
        /// </summary>
        public decimal EncargadoPorTipoSituacionLaboral(decimal NumVinculacion, DateTime Fecha)
        {
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                // Pass-through to the DB query by labour-situation type at a date.
                return bdCaracteristicaOcurrencia.EncargadoPorTipoSituacionLaboral(NumVinculacion, Fecha);
            }
        }

        public decimal  EncargadoxFrecuenciAusencia(decimal CodEmpleado)
        {
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                // Second step of the titular resolution chain in
                // GestionarCaracterisricaOcurrencia; zero means not found.
                return bdCaracteristicaOcurrencia.EmpleadoAusenciaFrecRef(CodEmpleado);
            }
        }
        public decimal EncargadoxFrecuenciAusenciaSinOcurrencia(decimal CodEmpleado)
        {
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                // Last step of that chain; zero here makes GestionarCaracterisricaOcurrencia skip
                // the encargado side.
                return bdCaracteristicaOcurrencia.EmpleadoAusenciaFrecSinOcurrencia(CodEmpleado);
            }
        }

        /// <summary>
        /// Método que permita encontrar la ocurrencia de referencia de un proceso exterior
        /// </summary>
        public (decimal? resultadoTitular,decimal? resultadoEncargado) OcurrenciaReferencia(decimal CodEmpleado, decimal Numvinculacion)
        {
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                (decimal? resultadoTitular,decimal? resultadoEncargado) resultado = bdCaracteristicaOcurrencia.OcurrenciaReferencia(CodEmpleado,Numvinculacion);
                return (resultado.resultadoTitular, resultado.resultadoEncargado);
            }
        }

        /// <summary>
        /// Retorna el codigo de empleado titular, el codigo de la ocurrencia empleada como referencia y el motivo de esta
        /// </summary>
        public (decimal empleadoTitular, decimal ocurrenciaRef, string motivoradio) DefinitcaContinuidad(decimal Codempleado)
        {
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                (decimal empleadoTitular, decimal ocurrenciaRef, string motivoradio) resultado = bdCaracteristicaOcurrencia.DefinitcaContinuidad(Codempleado);
                return (resultado.empleadoTitular, resultado.ocurrenciaRef, resultado.motivoradio);
            }
        }

        public bool RetiroConfirmado(decimal CodEmpleado)
        {
            using (CaracteristicaOcurrenciaDB bdCaracteristicaOcurrencia = new CaracteristicaOcurrenciaDB(Motor))
            {
                // Pass-through; returns the DB answer for the employee.
                return bdCaracteristicaOcurrencia.RetiroConfirmado(CodEmpleado);
            }
        }

        /// <summary>
        /// Una modificación se inserta en características de acuerdo a a la ocurrencia seleccionada
        /// Prorroga 
        /// </summary>
        private static void InsertarTemporal(ref CaracteristicaOcurrencia_MEO modelo)
        {
            // Temporary extension on and continuity off; Insertar later stores them as "S" and
            // "N".
            modelo.VACANTETEMPORALPRORROGACHECK = true;
            modelo.VACANTEDEFINITIVACONTINUIDADCHECK = false;
        }

        /// <summary>
        /// Se inserta un registro con las definiciones de continuidad
        /// </summary>
        private static void InsertarDefinitiva(ref CaracteristicaOcurrencia_MEO modelo)
        {
            // Continuity on and extension off; Insertar later stores them as "N" and "S".
            modelo.VACANTETEMPORALPRORROGACHECK = false;
            modelo.VACANTEDEFINITIVACONTINUIDADCHECK = true;
        }

        /// <summary>
        /// Se inserta un registro con las definiciones por defecto
        /// </summary>
        private static void InsertarImplicita(ref CaracteristicaOcurrencia_MEO modelo)
        {
            // Both flags off; Insertar stores "N" for each, and compared with a stored row that
            // had either flag on, this forces a new row.
            modelo.VACANTETEMPORALPRORROGACHECK = false;
            modelo.VACANTEDEFINITIVACONTINUIDADCHECK = false;
        }
    }
}
