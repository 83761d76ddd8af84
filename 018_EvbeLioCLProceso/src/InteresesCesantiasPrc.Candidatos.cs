/*
 * Finds the employees who are due interest on their severance balance ("cesantías") for a period,
 * gathering rows from several entities. One entity, marked with USARAPI "S", is reached through an
 * HTTP API, and the others through their own database connections. ObtenerCandidatoSaldo handles
 * one employee: it collects the candidate rows from each entity and merges them into a single
 * record whose balances are summed. ObtenerCandidatosAsync handles a whole entity in batches of
 * 1000 employees. A producer task loads each batch's data and passes it through a one-slot channel
 * to a consumer task, which calls ProcesarLoteEmpleadosAsync.
 */
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace EvbeLio.CL.Proceso
{
    public partial class InteresesCesantiasPrc : BasePrc
    {
        /// <summary>
        /// Returns the merged candidate for one employee in codEntidad, or null when no linkage
        /// yields a candidate with a nonzero SALDO. The employee's personal data comes only from
        /// the API entity. Without an entity marked USARAPI "S" and a connection for it, or when
        /// that call returns nothing, the method throws before reading any candidate.
        /// </summary>
        public AsignadoIntCesantias_MFM ObtenerCandidatoSaldo(decimal codEntidad, decimal codEmpleado, DateTime periodo, bool validar = true)
        {
            List<AsignadoIntCesantias_MFM> candidatos = new List<AsignadoIntCesantias_MFM>();

            // The entity and connection lists are loaded once here and reused for every linkage in
            // the loop below.
            ValidarMultientidadPrc multientidadPrc = new ValidarMultientidadPrc(Motor);
            List<Entidad_MH> entidades = multientidadPrc.CargarEntidades();
            List<EvbeLio.HG.Modelo.Conexion_MH> conexiones = multientidadPrc.CargarConexiones();

            //Buscar info en API
            Entidad_MH entidadEsAPI = entidades.Where(x => x.USARAPI == "S").FirstOrDefault();
            // Filled only from the API call; it supplies the document type, document number and
            // names that are copied into the merged record.
            List<InfoEmpleadosMultiEntidad> empleadosEntidad = new List<InfoEmpleadosMultiEntidad>();
            if (entidadEsAPI != null)
            {
                var _interesesCesantiasBD = new InteresesCesantiasBD(Motor);

                // The connection is chosen by the API entity's CODCONEXION; when it is null, the
                // list stays empty and the check below throws.
                EvbeLio.HG.Modelo.Conexion_MH conexion = SeleccionarConexion(entidadEsAPI.CODCONEXION);
                if (conexion != null)
                {

                    // Hacer el post llamando la api
                    string nameMetodo = Motor.LeerConfiguracion2EF("FMCES_OBTENEREMPLEADOINTCES", "");
                    // This request carries only the date, the entity and the employee. The API
                    // method name is read from the configuration key FMCES_OBTENEREMPLEADOINTCES,
                    // which defaults to an empty string.
                    var request = new RequestCandidatosAsigIntereses
                    {
                        Fecha = periodo,
                        CodEntidad = entidadEsAPI.CODENTIDAD,
                        CodEmpleado = codEmpleado
                    };
                    List<InfoEmpleadosMultiEntidad> empleados = ClienteHttpCesantias<List<InfoEmpleadosMultiEntidad>, RequestCandidatosAsigIntereses>(nameMetodo, request, conexion);
                    if (empleados.Any())
                        empleadosEntidad.AddRange(empleados);

                }
            }
            if (empleadosEntidad.Any() == false)
                throw new ApplicationException("Por favor validar la vinculación vigente que tiene el empleado.");

            // Payments and severance values are read once for this single employee and are sent
            // unchanged in every per-entity request below.
            var empleados1 = ObtenerPagoCesantiaEmpleadosSaldo(new List<decimal> { codEmpleado }, codEntidad);
            var pagoCesantiaAP = empleados1
                .GroupBy(x => new { x.CODENTIDAD, x.NUMVINCULACION, x.PERIODO, x.CODTIPOVALORCESANTIA })
                .Select(g => g.First())
                .ToList();

            var valoresCesantiasCandidatos = ObtenerValoresCesantiasEmpleadosAPI(new List<decimal> { codEmpleado }, codEntidad);

            var listaVinculacionesActivas = ListaVinculacionesXEntidadAPI(new List<decimal> { codEmpleado }, codEntidad);

            // The loop runs once for each element returned for this employee, and each element
            // carries that employee's linkages across entities.
            foreach (var empleado in listaVinculacionesActivas)
            {
                // The API employee data is matched by CODEMPLEADO, and its fields fill the
                // identity part of the merged record.
                var empleadoEntidad = empleadosEntidad
                    .Where(x => x.Empleado.CODEMPLEADO == empleado.CodEmpleado)
                    .FirstOrDefault();

                List<AsignadoIntCesantias_MFM> candidatosEmpleado = new List<AsignadoIntCesantias_MFM>();
                List<EmpleadoPrescripcion_MPE> listaEmpleadoPrescripcion_MPE = new List<EmpleadoPrescripcion_MPE> { };
                var entidadesEmpleado = new List<decimal?>();
                // Takes the distinct entity codes of the employee's linkages; for example,
                // linkages in entities 1, 1 and 3 give [1, 3]. The list keeps only the loaded
                // entities where the employee is actually linked.
                entidadesEmpleado = empleado.Vinculaciones
                    .Select(x => x.CODENTIDAD)
                    .Distinct()
                    .ToList();
                var entidadesBD = entidades
                    .Where(x => entidadesEmpleado.Contains(x.CODENTIDAD))
                    .ToList();

                // The prescriptions are reduced to the first row per NUMVINCULACION, so each
                // linkage sends at most one prescription in the requests.
                listaEmpleadoPrescripcion_MPE = _interesesCesantiasBD.ObtenerPrescripcionesXEntidad(empleado.CodEmpleado, empleado.Vinculaciones);
                var listaEmpleadoPrescripcion = listaEmpleadoPrescripcion_MPE
                    .GroupBy(x => x.NUMVINCULACION)
                    .Select(g => g.First())
                    .ToList();



                //Que no sea de la API la entidad, porque el de la API esta por aca arriba, esto es por si son 2
                foreach (var item in entidadesBD.Where(x => x.USARAPI != "S" && x.IGNORARALCONSOLIDAR != "S").ToList())
                {
                    // A database entity is queried only when an active connection (ACTIVA "S")
                    // matches its CODCONEXION; otherwise it is skipped without any error.
                    var conexionBD = conexiones.FirstOrDefault(x => x.CODCONEXION == item.CODCONEXION && x.ACTIVA == "S");
                    if (conexionBD == null)
                        continue;

                    // Uses the same payload as the API request further down, so database and API
                    // entities evaluate the employee with the same prescriptions, payments and
                    // values.
                    var request = new RequestCandidatosAsigIntereses
                    {
                        Fecha = periodo,
                        CodEntidad = item.CODENTIDAD,
                        listaPrescripciones = listaEmpleadoPrescripcion,
                        CodEmpleado = empleado.CodEmpleado,
                        Validar = validar,
                        ListaPagoCesantia = empleados1,
                        ValoresCesantias = valoresCesantiasCandidatos
                    };

                    // An engine is built for this entity's connection. The BD object that uses it
                    // is created in a using block, so it is disposed once the candidates are
                    // loaded.
                    var motorEntidad = ObtenerMotorEntidad(conexionBD);
                    using (var _interesesCesantiasBD = new InteresesCesantiasBD(motorEntidad))
                    {
                        var candidatosBD = _interesesCesantiasBD.CargarCandidatos(request);
                        if (candidatosBD.Any()) candidatosEmpleado.AddRange(candidatosBD);
                    }
                }
                // The API entity is queried last, through the method named by FMCES_CARCANDIDATOS,
                // and its rows join those from the databases.
                if (entidadEsAPI != null)
                {
                    var _interesesCesantiasBD = new InteresesCesantiasBD(Motor);
                    EvbeLio.HG.Modelo.Conexion_MH conexion = SeleccionarConexion(entidadEsAPI.CODCONEXION);
                    if (conexion != null)
                    {

                        // Hacer el post llamando la api
                        string nameMetodo = Motor.LeerConfiguracion2EF("FMCES_CARCANDIDATOS", "");
                        var request = new RequestCandidatosAsigIntereses
                        {
                            Fecha = periodo,
                            CodEntidad = entidadEsAPI.CODENTIDAD,
                            listaPrescripciones = listaEmpleadoPrescripcion,
                            CodEmpleado = empleado.CodEmpleado,
                            Validar = validar,
                            ListaPagoCesantia = empleados1,
                            ValoresCesantias = valoresCesantiasCandidatos
                        };
                        List<AsignadoIntCesantias_MFM> candidatosBD = ClienteHttpCesantias<List<AsignadoIntCesantias_MFM>, RequestCandidatosAsigIntereses>(nameMetodo, request, conexion);
                        if (candidatosBD.Any())
                            candidatosEmpleado.AddRange(candidatosBD);

                    }
                }

                if (candidatosEmpleado.Any())
                {
                    // The first row belonging to codEntidad provides the linkage, dates and bank
                    // account. If codEntidad contributed no row, no candidate is built for this
                    // employee, even when other entities report a balance.
                    var candidatosBD = candidatosEmpleado
                        .Where(x => x.CODENTIDAD == codEntidad)
                            .FirstOrDefault();

                    if (candidatosBD != null)
                    {
                        // SALDO and SALDOFNA are summed over the rows from all entities. For
                        // example, rows of 300 from codEntidad and 200 from another entity give
                        // SALDO 500, with the account data taken from the codEntidad row.
                        var candidato = new AsignadoIntCesantias_MFM
                        {
                            FECHA = periodo,
                            CODESTADOASIGNADO = 1,
                            CODEMPLEADO = empleado.CodEmpleado,
                            CODTIPODOCUMENTO = empleadoEntidad.Empleado.CODTIPODOCUMENTO,
                            CODENTIDAD = codEntidad,
                            NUMERODOCUMENTO = empleadoEntidad.Empleado.NUMDOCUMENTO,
                            NOMBRE1 = empleadoEntidad.Empleado.NOMBRE1,
                            NOMBRE2 = empleadoEntidad.Empleado.NOMBRE2,
                            APELLIDO1 = empleadoEntidad.Empleado.APELLIDO1,
                            APELLIDO2 = empleadoEntidad.Empleado.APELLIDO2,
                            SALDO = candidatosEmpleado.Sum(x => x.SALDO),
                            NUMVINCULACION = candidatosBD.NUMVINCULACION,
                            VINCULACIONDET = candidatosBD.VINCULACIONDET,
                            FECHAINGRESOEMPRESA = candidatosBD.FECHAINGRESOEMPRESA,
                            FECHARETIRO = candidatosBD.FECHARETIRO,
                            FECHAINI = candidatosBD.FECHAINI,
                            CODSUPERBANCARIA = candidatosBD.CODSUPERBANCARIA,
                            CODCUENTATIPO = candidatosBD.CODCUENTATIPO,
                            NUMCUENTA = candidatosBD.NUMCUENTA,
                            VALIDARSALDO = candidatosBD.VALIDARSALDO,
                            SALDOFNA = candidatosEmpleado.Sum(x => x.SALDOFNA),
                            RESPUESTAASIGNACION = candidatosBD.RESPUESTAASIGNACION
                        };
                        // The balance is checked after summing, so rows of 300 and -300 give 0 and
                        // the employee is dropped.
                        if (candidato.SALDO != 0) candidatos.Add(candidato);
                    }
                }
            }

            // Only the first merged candidate is returned; an empty list gives null.
            var candidatoActual = candidatos.FirstOrDefault();


            return candidatoActual;
        }

        /// <summary>
        /// Consulta todos los empleados que les corresponde intereses a las cesantias
        /// </summary>
        /// <param name="codEntidad">Código de la entidad donde se calcularan los intereses.</param>
        /// <param name="codEmpleado">Código del empleado, aplica cuando se consulta un empleado especifico.</param>
        /// <param name="periodo">Periodo (Año) del cual se calcularan los intereses.</param>
        /// <param name="validar">Valida que el candidato aun no tenga los intereses calculados al momento de cargar el proceso.</param>
        /// <returns>Retorna los colaborados candidatos, es decir los que aun no les han calculado los intereses a las cesantias del periodo seleccionado.</returns>
        public async Task<List<AsignadoIntCesantias_MFM>> ObtenerCandidatosAsync(decimal codEntidad, decimal? codEmpleado, DateTime periodo, bool validar = true, bool liquidarSaldo = false)
        {
            List<Entidad_MH> entidades;
            List<EvbeLio.HG.Modelo.Conexion_MH> conexiones;
            var candidatos = new List<AsignadoIntCesantias_MFM>();

            // Ejecutar consulta de empleados
            ActualizarEstadoProcesoSeguro(liquidarSaldo, "P", "Inicia búsqueda de empleados.", 1);

            // Reads the entity's employees for the period, limited to codEmployee when one is
            // given. The empty check means no batch work starts without employees.
            var empleados = _interesesCesantiasBD.ObtenerEmpleados(codEntidad, periodo, codEmpleado);
            if (empleados.Any() == false)
                throw new ApplicationException("Por favor validar la vinculación vigente que tiene el empleado.");

            ActualizarEstadoProcesoSeguro(liquidarSaldo, "P", "Finaliza búsqueda de empleados.", 100);


            // INTCES_CANTEMPPRO caps how many employees are processed. Its default of "0" means no
            // cap, while a value such as "50" keeps the first 50. A value that is not numeric
            // makes the conversion throw.
            string cantidadEmpleadoPro = Motor.LeerConfiguracion2EF("INTCES_CANTEMPPRO", "0");

            if (Convert.ToDecimal(cantidadEmpleadoPro) != 0)
                empleados = empleados.Take(Convert.ToInt32(cantidadEmpleadoPro)).ToList();


            int totalEmpleados = empleados.Count;
            int tamañoLote = 1000;
            // The batch count is rounded up; for example, 2500 employees give 3 batches of 1000,
            // 1000 and 500.
            int totalLotes = (int)Math.Ceiling((double)totalEmpleados / tamañoLote);

            // Entities and connections are loaded once and handed to the consumer for every batch.
            using (var multientidadPrc = new ValidarMultientidadPrc(Motor))
            {
                entidades = multientidadPrc.CargarEntidades();
                conexiones = multientidadPrc.CargarConexiones();
            }

            // Channel para productor/consumidor
            var channel = Channel.CreateBounded<Tuple<List<EmpleadoVinculaciones>, List<InfoEmpleadosMultiEntidad>, List<PagoCesantia_MCL>, List<ValoresCesantias_MPE>, int>>(
                new BoundedChannelOptions(1) { FullMode = BoundedChannelFullMode.Wait });

            // Works together with the one-slot channel. The producer waits on this semaphore after
            // each write, and the consumer releases it after each batch, whether the batch
            // succeeds or fails. This lets the producer load the next batch while the current one
            // is processed, but it never gets further ahead.
            var semaforo = new SemaphoreSlim(1, 1);

            // Productor
            var productor = Task.Run(async () =>
            {
                try
                {
                for (int lote = 0; lote < totalLotes; lote++)
                {
                    var empleadosLote = empleados.Skip(lote * tamañoLote).Take(tamañoLote).ToList();

                    var codEmpleados = empleadosLote.Select(x => x.Empleado.CODEMPLEADO).ToList();
                    var pagoCesantia = ObtenerPagoCesantiaEmpleados(codEmpleados, codEntidad);
                    var valoresCesantias = ObtenerValoresCesantiasEmpleadosAPI(codEmpleados, codEntidad);

                    var listaVinculacionesActivas = ListaVinculacionesXEntidadAPI(codEmpleados, codEntidad);

                    // The tuple also carries the batch index for progress reporting. WriteAsync
                    // waits while the single slot is still occupied.
                    await channel.Writer.WriteAsync(Tuple.Create(listaVinculacionesActivas, empleadosLote, pagoCesantia, valoresCesantias, lote));

                    await semaforo.WaitAsync();
                    // The percentage uses integer division before the cast, so 3 batches report
                    // 33, 66 and 100.
                    ActualizarEstadoProcesoSeguro(liquidarSaldo, "P", $"Lote {lote + 1}/{totalLotes} cargado ({empleadosLote.Count} empleados).", (decimal)((lote + 1) * 100 / totalLotes));
                }

                // Completing the writer without an error lets the consumer's read loop end once
                // the channel is drained.
                channel.Writer.TryComplete();
                }
                catch (Exception ex)
                {
                    // A writer the consumer already completed carries the consumer's error,
                    // which is the one reported.
                    if (channel.Writer.TryComplete(ex)) throw;
                }
            });

            // Consumidor
            var consumidor = Task.Run(async () =>
            {
                var reader = channel.Reader;

                // The outer wait returns false once the writer is completed and the channel is
                // empty. If the writer was completed with an error, the wait throws that error, so
                // a failure in the producer also ends the consumer.
                while (await reader.WaitToReadAsync())
                    while (reader.TryRead(out var item))
                    {
                        var listaVinculacionesActivas = item.Item1;
                        var empleadosLote = item.Item2;
                        var pagoCesantia = item.Item3;
                        var valoresCesantias = item.Item4;
                        int lote = item.Item5;

                        try
                        {
                            // Batches are processed one at a time in arrival order, so the result
                            // list follows batch order.
                            var candidatosLote = await ProcesarLoteEmpleadosAsync(listaVinculacionesActivas, empleadosLote, entidades, conexiones, codEntidad, periodo, validar, liquidarSaldo, pagoCesantia, valoresCesantias, lote, totalLotes);
                            // The lock serializes additions to the shared result list.
                            lock (candidatos)
                            {
                                candidatos.AddRange(candidatosLote);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Completing the writer with this error makes the producer's next
                            // write fail, which stops further loading.
                            channel.Writer.TryComplete(ex);
                            throw;
                        }
                        finally
                        {
                            // The release is in a finally block so a failed batch does not leave
                            // the producer blocked on the semaphore.
                            semaforo.Release();
                        }
                    }
            });

            // Waits for both tasks; if either fails, awaiting rethrows the first faulted task's
            // exception instead of returning the list.
            await Task.WhenAll(productor, consumidor);
            return candidatos;
        }




    }
}
