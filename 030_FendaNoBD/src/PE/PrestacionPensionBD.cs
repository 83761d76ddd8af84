/*
 * Reads pension benefit data and moves a benefit's process to a new state. It covers process
 * history and steps, documents, observations, beneficiaries, salary history and act-detail lists.
 * Most queries use the PE context taken from the Motor, beneficiaries use the pensioner context,
 * and act lists use a PEParticularContexto built from a connection string. MoverProcesoPension
 * saves in stages so the key produced by one insert can feed the next row, then marks the current
 * process row with a raw UPDATE. Single-record reads return null when nothing matches, and the
 * caller must handle that.
 */
using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class PrestacionPensionBD : BaseBD
    {

        /// <summary>
        /// Both contexts are taken from the Motor, not created here, so these methods never dispose
        /// them.
        /// </summary>
        private readonly PEContexto _contexto;
        private readonly PensionadoContexto _pensionadoContexto;

        /// <summary>
        /// The contexts are read from the Motor once, so every call on this instance shares them
        /// and their change tracking.
        /// </summary>
        public PrestacionPensionBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
            _pensionadoContexto = motor.PensionadoContexto;
        }

        /// <summary>
        /// Loads the benefit with all its process rows, each with its pension process rows,
        /// employee in charge and step. SingleOrDefaultAsync throws if two benefits share the code.
        /// </summary>
        public async Task<List<ProcesoPrestacionPension_MPE>> SeleccionarProcesoPaso(decimal codPrestacion)
        {
            var pp = await _contexto.PrestacionPension_PE
                .Include(x => x.ProcesoPrestacion)
                    .ThenInclude(x => x.ProcesoPrestacionPension_MPE)
                        .ThenInclude(x => x.EmpleadoEncargado)
                .Include(x => x.ProcesoPrestacion)
                    .ThenInclude(x => x.ProcesoPrestacionPension_MPE)
                        .ThenInclude(x => x.ProcesoPasoPrestacion_MPE)
                .SingleOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);

            // A missing benefit gives an empty list, not null, so callers can iterate without a
            // check.
            if (pp == null)
                return new List<ProcesoPrestacionPension_MPE>();

            // Only processes with ESTADO "I" or "D" are kept, and their pension process rows are
            // flattened into one list. For example, processes in states I, X and D yield the rows
            // of the first and third.
            return pp.ProcesoPrestacion
                .Where(x => x.ESTADO == "I" || x.ESTADO == "D")
                .SelectMany(x => x.ProcesoPrestacionPension_MPE)
                .ToList();
        }

        public async Task<Prestacion_MPE> SeleccionarPrestacion(decimal codPrestacion)
        {
            return await _contexto.Prestacion_MPE
                .SingleOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Unlike SeleccionarProcesoPaso, this skips the employee include and keeps processes in
        /// every state. It returns null when the code has no benefit.
        /// </summary>
        public async Task<PrestacionPension_MPE> SeleccionarPrestacionPension(decimal codPrestacion)
        {
            return await _contexto.PrestacionPension_PE
                .Include(x => x.ProcesoPrestacion)
                    .ThenInclude(x => x.ProcesoPrestacionPension_MPE)
                        .ThenInclude(x => x.ProcesoPasoPrestacion_MPE)
                .SingleOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Creates a new process and its step row for the benefit, then closes the current pension
        /// process row with a state and an observation.
        /// </summary>
        public async Task MoverProcesoPension(
            decimal codPrestacion,
            decimal codProcesoPrestacionActual,
            decimal codEstadoPasoActual,
            decimal codProcesoPasoNuevo,
            decimal codPrestacionEstadoNuevo,
            string obs)
        {
       
            // Defaults to "T". It becomes "D" only when the current step state equals
            // PersonaDevuelto. The value is written to the current row, not to the new one.
            var estadoActual = "T";

            if (codEstadoPasoActual == (decimal)EstadoActualPensionEnum.PersonaDevuelto)
                estadoActual = "D";

            var codProcesoPrestacionNuevo = new decimal();

            // The new process starts with ESTADO "X". Its start date and audit date are both now,
            // and the user comes from the Motor.
            var proceso = new ProcesoPrestacion_MPE
            {
                CODESTADOPRESTACION = codPrestacionEstadoNuevo,
                FECHAINICIOESTPREST = DateTime.Now,
                CODPRESTACION = codPrestacion,
                ESTADO = "X",
                USUARIO = base.Motor.Usuario,
                FECHA = DateTime.Now
            };

            await _contexto.AddAsync(proceso);
            // The process must be saved before its CODPROCESOPRESTACION is read below, so that the
            // step row can point at the key assigned on insert.
            await _contexto.SaveChangesAsync();

            codProcesoPrestacionNuevo = proceso.CODPROCESOPRESTACION;


            // Links the new process to the requested step, and copies the new benefit state into
            // ESTADOPRESTACION.
            var procesoPasoPrestacion = new ProcesoPasoPrestacion_MPE
            {
                ESTADOPRESTACION = proceso.CODESTADOPRESTACION,
                CODPROCESOPRESTACION = codProcesoPrestacionNuevo,
                CODPROCESOPASOPRESTACION = codProcesoPasoNuevo
            };

            await _contexto.AddAsync(procesoPasoPrestacion);
            await _contexto.SaveChangesAsync();


            // The interpolated values become SQL parameters, so obs is sent as data. The WHERE
            // clause uses both the benefit and the current process code, so other process rows of
            // the benefit keep their state.
            await _contexto.Database.ExecuteSqlInterpolatedAsync($@"UPDATE ProcesoPrestacionPension_MPE SET ESTADO = {estadoActual}, OBSERVACION = {obs} WHERE CODPRESTACION = {codPrestacion} AND CODPROCESOPRESTACION = {codProcesoPrestacionActual}");

        }

        /// <summary>
        /// Synchronous. It returns the first document of that type for the benefit, or null.
        /// </summary>
        public PrestacionDocPension_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {

            return _contexto.PrestacionDocPension_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento);

        }

        public async Task<PensionDocumentoObservacion> CargarObservaciones(decimal codPrestacion, decimal codTipoDocumento)
        {

            // The LEFT JOIN keeps a document with no archive rows, leaving ObsArchDocPrestaci
            // null. Several archive rows can still give several rows. Only the first is returned,
            // and with no ORDER BY, which one is returned is not fixed.
            var sqlObjetos = await _contexto.PensionDocumentoObservacion.FromSqlInterpolated($@"SELECT DISTINCT doc.CODPRESTDOCUMENTO, ObsDocPrestacion= doc.OBSERVACION, 
		                                                            ObsArchDocPrestaci=arch.OBSERVACION,
		                                                            CODTIPODOCUMENTOPRE=doc.CODTIPODOCUMENTOPRE,
		                                                            fecha = doc.FECHA,
                                                                    ENDEVOLUCION = doc.ENDEVOLUCION,
		                                                            CODPRESTACION=doc.CODPRESTACION
                                                            FROM  PrestacionDocPension_MPE doc
                                                            LEFT JOIN PrestArchivoDocPension_MPE arch 
		                                                            ON doc.CODPRESTDOCUMENTO=arch.CODPRESTDOCUMENTO
                                                            WHERE doc.CODPRESTACION= {codPrestacion} 
		                                                            AND doc.CODTIPODOCUMENTOPRE={codTipoDocumento}")
                .AsNoTracking()
                .FirstOrDefaultAsync();


            return sqlObjetos;
        }

        public async Task<List<PensionBeneficiario_L>> CargarBeneficiarios(decimal codPrestacion)
        {

            // Runs a stored procedure with the benefit code as a parameter. The results are
            // untracked, so changing them persists nothing.
            var sqlObjetos = await _pensionadoContexto.PensionBeneficiario_L.FromSqlInterpolated($@"EXEC dbo.spOrfeo_GalbedexPension_ConsultaBeneficiario  
 @codPrestacion={codPrestacion}")
                .AsNoTracking()
                .ToListAsync();

            return sqlObjetos;
        }

        public async Task<List<HistoriaSalConsolidada_MPP>> SeleccionarListaXEmpleado(decimal codEmpleado)
        {
            // Returns the employee's consolidated salary history, leaving out rows flagged "S" as
            // the initial history.
            return await _contexto.HistoriaSalConsolidada_MPP
                .Where(x => x.CODEMPLEADO == codEmpleado && x.ESHISTORIAINICIAL != "S")
                .ToListAsync();
        }

        public async Task<List<EstadoHistoriaSal_MPP>> SeleccionarEstadoHistoriaSal()
        {
            return await _contexto.EstadoHistoriaSal_MPP.ToListAsync();
        }

        public async Task<List<HistoriaFondoPrivado_M>> CargarHistoriaFondosPrivados(decimal codPrestacion, DateTime? fechaDesde = null)
        {
            var sqlObjetos = new List<HistoriaFondoPrivado_M>();
            return sqlObjetos;
        }

        /// <summary>
        /// Builds a context from the given connection string for this call only. The overload
        /// materializes the list before the using block disposes it.
        /// </summary>
        public List<PensionActoDet_M> SeleccionarPensionActoDetLista(decimal codActo, string cadenaConexion)
        {
            using (var contexto = new PEParticularContexto(cadenaConexion,Motor.Settings)) {
                return SeleccionarPensionActoDetLista(codActo, contexto);
            }
        }
        /// <summary>
        /// An inner join pairs each act detail with its flow step, so a detail without a matching
        /// flow row is dropped. Results follow the step order ORDENPASO.
        /// </summary>
        public List<PensionActoDet_M> SeleccionarPensionActoDetLista(decimal codActo, PEParticularContexto contexto)
        {
            var consulta = new
            {
                codActo
           };

            var pad = contexto.PensionActoDet_MPE;
            var paf = contexto.PensionActoFlujo_MPE;
            var objeto = (from pad_ in pad
                          join paf_ in paf on pad_.CODPENSIONACTOFLUJO equals paf_.CODPENSIONACTOFLUJO
            where pad_.CODPENSIONACTO == consulta.codActo
                          orderby paf_.ORDENPASO
                          select new PensionActoDet_M
                          {
                              PensionActoDet = pad_,
                              PensionActoFlujo = paf_,
                          }
                         );

            // Materialized first, so the Estado text below is set on objects in memory and never
            // sent to the database.
            var resultado = objeto.ToList();
            foreach (var item in resultado)
            {
                // The checks run in order. For example, ESTADO "A" with PASOFOMAG "S" and
                // PASOFIRMA "S" gives "Aceptado por GALBEDEX", not "En proceso de firmas".
                // Unmatched combinations give an empty string.
                item.Estado = item.PensionActoDet.ESTADO == "I" && item.PensionActoFlujo.PASOFOMAG == "N" ? "Iniciado" :
                            item.PensionActoDet.ESTADO == "I" && item.PensionActoFlujo.PASOFOMAG == "S" ? "Esperando respuesta del GALBEDEX" :
                            item.PensionActoDet.ESTADO == "D" ? "Devuelto" :
                        item.PensionActoDet.ESTADO == "A" && item.PensionActoFlujo.PASOFOMAG == "S" ? "Aceptado por GALBEDEX" :
                        item.PensionActoDet.ESTADO == "A" && item.PensionActoFlujo.PASOFIRMA == "S" ? "En proceso de firmas" :
                        item.PensionActoDet.ESTADO == "A" ? "Aceptado" : "";
            }
            return resultado;
        }
        /// <summary>
        /// ToList runs before the short-lived context is disposed, so the caller receives loaded
        /// entities.
        /// </summary>
        public List<PensionActoFlujo_MPE> SeleccionarPensionActoFlujoLista(string cadenaConexion)
        {
            using (var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings))
            {
                return contexto.PensionActoFlujo_MPE.ToList();
            }
        }
        /// <summary>
        /// Returns the first assignment detail for that benefit and assignment, or null.
        /// </summary>
        public PensionAsignacionDet_MPE SeleccionarPensionAsignacionDet(decimal codPrestacion, decimal codPensionAsignacion)
        {
            return _contexto.PensionAsignacionDet_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODPENSIONASIGNACION == codPensionAsignacion);
        }
        /// <summary>
        /// Looks up an act by its code, and returns null if none exists.
        /// </summary>
        public PensionActo_MPE SeleccionarPensionActo(decimal codPensionActo)
        {
            return _contexto.PensionActo_MPE.FirstOrDefault(x => x.CODPENSIONACTO == codPensionActo);
        }

        /// <summary>
        /// Queries from the pension process side, including each row's parent process and step. No
        /// state filter is applied, unlike SeleccionarProcesoPaso.
        /// </summary>
        public async Task<List<ProcesoPrestacionPension_MPE>> SeleccionarProcesoPrestacion(decimal codPrestacion)
        {
            return await _contexto.ProcesoPrestacionPension_MPE
                .Include(x => x.ProcesoPrestacion)
                .Include(x => x.ProcesoPasoPrestacion_MPE)
                .Where(x => x.CODPRESTACION == codPrestacion)
                .ToListAsync();
        }
    }
}
