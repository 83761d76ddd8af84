/*
 * Collects employees' employment links ("vinculaciones") from several entities and uses them to
 * look up prescriptions. It reads each non-API entity through its own database engine and reads
 * one API-flagged entity over HTTP, then merges and deduplicates the results. It also manages the
 * assigned-candidate records: it numbers them, checks each for death, inserts them in batches, and
 * later reverts or confirms them, reporting progress on a process record. It also writes a
 * severance payment from liquidation values and passes several lookups straight to the data layer
 * held in `_interesesCesantiasBD`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;

namespace EvbeLio.CL.Proceso
{
    public partial class InteresesCesantiasPrc : BasePrc
    {
        /// <summary>
        /// Returns one entry per employee whose most recent link belongs to `codEntidad`. It starts
        /// from the database-reachable entities gathered by `ListaVinculacionesXEntidad` and adds
        /// the API entity's results when such an entity and its connection exist.
        /// </summary>
        public List<EmpleadoVinculaciones> ListaVinculacionesXEntidadAPI(List<decimal> listaCodEmpleados, decimal codEntidad)
        {
            var datosApi = ListaVinculacionesXEntidad(listaCodEmpleados, codEntidad);

            List<EvbeLio.PP.Modelo.Entidad_MH> listaEntidad;
            using (ValidarMultientidadPrc validarMultientidadPrc = new ValidarMultientidadPrc(Motor))
            {
                listaEntidad = validarMultientidadPrc.CargarEntidades();
            }

            // Only the first entity with USARAPI "S" that is not marked IGNORARALCONSOLIDAR "S" is
            // queried over HTTP. Any other API-flagged entities are not consulted here.
            var entidadApi = listaEntidad.FirstOrDefault(x => x.USARAPI == "S" && x.IGNORARALCONSOLIDAR != "S");

            // buscar resultados en la entidad api
            if (entidadApi != null)
            {
                EvbeLio.HG.Modelo.Conexion_MH conexion = SeleccionarConexion(entidadApi.CODCONEXION);
                if (conexion != null)
                {
                    // The FMCES_ULTVINCULACIONHW setting takes precedence. FMCES_ULTVINCULACION is
                    // read only when that setting is empty.
                    string url = Motor.LeerConfiguracion2EF("FMCES_ULTVINCULACIONHW", "");
                    if (string.IsNullOrEmpty(url))
                        url = Motor.LeerConfiguracion2EF("FMCES_ULTVINCULACION", "");

                    RequestListaVinculaciones requestListaVinculaciones = new RequestListaVinculaciones
                    {
                        CodEntidad = entidadApi.CODENTIDAD,
                        Entidad = entidadApi.ENTIDAD,
                        ListaCodEmpleado = listaCodEmpleados
                    };

                    var apiResultados = ClienteHttpCesantias<List<EmpleadoEntidadActiva>, RequestListaVinculaciones>(url, requestListaVinculaciones, conexion);
                    if (apiResultados.Any())
                        datosApi.AddRange(apiResultados);
                }
            }

            // The same link can arrive both from a database entity and from the API. Grouping on
            // number, hire date, start date, retirement date and entity keeps the first copy of
            // each, so the database copy wins over an API copy with the same key.
            datosApi = datosApi
                .GroupBy(x => new { x.NUMVINCULACION, x.FECHAINGRESOEMPRESA, x.FECHAINI, x.RETIROFECHA, x.CODENTIDAD })
                .Select(g => g.First())
                .ToList();

            // Each employee's links are ordered with open links (no RETIROFECHA) first, then by
            // retirement date from latest to earliest. For example, with one open link and two
            // retired ones, the open link becomes UltimaVinculacion; with only retired links, the
            // most recently retired one does.
            var listaEmpleadoVinculacion = datosApi.GroupBy(x => x.CODEMPLEADO)
                .Select(x => new EmpleadoVinculaciones
                {
                    CodEmpleado = x.Key.Value,
                    Vinculaciones = x.OrderByDescending(y => y.RETIROFECHA.HasValue == false)
                                                         .ThenByDescending(y => y.RETIROFECHA)
                                                         .ToList(),
                    UltimaVinculacion = x.OrderByDescending(y => y.RETIROFECHA.HasValue == false)
                                                         .ThenByDescending(y => y.RETIROFECHA)
                                                         .FirstOrDefault()
                })
                .Where(x => x.UltimaVinculacion.CODENTIDAD == codEntidad)
                .ToList();

            return listaEmpleadoVinculacion;
        }

        /// <summary>
        /// Queries every entity not flagged for API use, each through its own engine, and gathers
        /// their last-link results for the given employees.
        /// </summary>
        public List<EmpleadoEntidadActiva> ListaVinculacionesXEntidad(List<decimal> listaCodEmpleados, decimal codEntidad)
        {
            List<EmpleadoEntidadActiva> lista = new List<EmpleadoEntidadActiva>();
            List<EvbeLio.PP.Modelo.Entidad_MH> listaEntidad;
            List<EvbeLio.HG.Modelo.Conexion_MH> listaConexiones;
            using (ValidarMultientidadPrc validarMultientidadPrc = new ValidarMultientidadPrc(Motor))
            {
                listaEntidad = validarMultientidadPrc.CargarEntidades();
                listaConexiones = validarMultientidadPrc.CargarConexiones();
            }


            // API entities are excluded here because `ListaVinculacionesXEntidadAPI` reaches them
            // over HTTP instead.
            foreach (EvbeLio.PP.Modelo.Entidad_MH entidad in listaEntidad.Where(x => x.USARAPI != "S").ToList())
            {
                // An entity without a matching connection whose ACTIVA is "S" is skipped silently,
                // so its links are missing from the result.
                var conexion = listaConexiones.FirstOrDefault(x => x.CODCONEXION == entidad.CODCONEXION && x.ACTIVA == "S");

                if (conexion == null)
                    continue;

                var motorEntidad = ObtenerMotorEntidad(conexion);

                RequestListaVinculaciones requestListaVinculaciones = new RequestListaVinculaciones
                {
                    CodEntidad = entidad.CODENTIDAD,
                    Entidad = entidad.ENTIDAD,
                    ListaCodEmpleado = listaCodEmpleados
                };
                using (ValidarMultientidadPrc validarMultientidadPrc = new ValidarMultientidadPrc(motorEntidad))
                {
                    // The second argument is passed as null.
                    lista.AddRange(validarMultientidadPrc.ListaUltimaVinculacion(requestListaVinculaciones, null));
                }
            }

            // Removes duplicates across entities using the same key as in
            // `ListaVinculacionesXEntidadAPI`, so a link counted twice by different connections is
            // kept once.
            lista = lista
                .GroupBy(x => new { x.NUMVINCULACION, x.FECHAINGRESOEMPRESA, x.FECHAINI, x.RETIROFECHA, x.CODENTIDAD })
                .Select(g => g.First())
                .ToList();

            return lista;
        }

        /// <summary>
        /// Builds prescription rows for the employees that the data layer returns for this entity,
        /// employee and date, using their cross-entity link history.
        /// </summary>
        public List<EmpleadoPrescripcion_MPE> ObtenerPrescripcionesEntidades(decimal codEmpleado, decimal codEntidad, DateTime fecha)
        {
            List<InfoEmpleadosMultiEntidad> listaEmpleadosVerificados = _interesesCesantiasBD.ObtenerEmpleadoPrescripcion(codEntidad, codEmpleado, fecha);
            List<EmpleadoPrescripcion_MPE> lista = new List<EmpleadoPrescripcion_MPE>();

            // Only employees whose latest link is in `codEntidad` come back, so others returned by
            // ObtenerEmpleadoPrescripcion yield no prescriptions.
            List<EmpleadoVinculaciones> lsitaVinculaciones = ListaVinculacionesXEntidadAPI(listaEmpleadosVerificados.Select(x => x.Empleado.CODEMPLEADO).ToList(), codEntidad);

            foreach (EmpleadoVinculaciones item in lsitaVinculaciones)
            {
                // This key omits start date and entity, so links with the same number, hire date
                // and retirement date collapse to one even when they come from different entities.
                item.Vinculaciones = item.Vinculaciones.GroupBy(x => new { x.NUMVINCULACION, x.FECHAINGRESOEMPRESA, x.RETIROFECHA })
                                    .Select(g => g.First())
                                    .ToList();

                var listaResultado = _interesesCesantiasBD.ObtenerPrescripcionesXEntidad(item.CodEmpleado, item.Vinculaciones);

                lista.AddRange(listaResultado);
            }

            // Keeps a single row per cut-off date and link number, in case two employees' lookups
            // return the same row.
            lista = lista.GroupBy(x => new { x.FECHACORTE, x.NUMVINCULACION })
                     .Select(g => g.First())
                     .ToList();

            return lista;
        }

        /// <summary>
        /// Builds a database engine for another entity from its stored connection data. The stored
        /// password is decrypted first, and the numeric type and provider codes are cast to their
        /// enums.
        /// </summary>
        private Motor ObtenerMotorEntidad(EvbeLio.HG.Modelo.Conexion_MH conexion)
        {
            string cadenaPassword = "<CLAVE_DESENCRIPTACION>";
            string usuario = conexion.USUARIOBD;
            string clave = SeguridadBD.Desencriptar(conexion.CLAVEBD, cadenaPassword);
            string cadenaConexion = conexion.CADENACONEXION;
            var tipoBD = Convert.ToInt32(conexion.TIPOBD);
            var proveedorBD = Convert.ToInt32(conexion.PROVEEDORBD);
            Certificado certificado = new Certificado(usuario, clave, cadenaConexion, (EnumProveedorBD)proveedorBD,
                            (EnumTipoBD)tipoBD, conexion.CODCONEXION,
                            string.Empty, string.Empty, string.Empty, 1);

            Motor Motor = new Motor(certificado);
            // The new engine is labelled with the current engine's user rather than the
            // connection's database user.
            Motor.Certificado.Usuario = this.Motor.Certificado.Usuario;

            return Motor;
        }

        public void ActualizarSaldoAsignado(AsignadoIntCesantias_MFM asignado)
        {
            _interesesCesantiasBD.ActualizarSaldoAsignado(asignado);
        }

        public AsignadoIntCesantias_MFM ObtenerRegistroAsignado(decimal codEmpleado, DateTime periodo)
        {
            return _interesesCesantiasBD.ObtenerRegistroAsignado(codEmpleado, periodo);
        }

        /// <summary>
        /// Prepares and inserts the candidate records in two passes. The first pass fills the death
        /// status, creation time and code of every item; the second inserts the items in batches,
        /// updating progress after each batch.
        /// </summary>
        public void AgregarCandidato(List<AsignadoIntCesantias_MFM> lista, DateTime fecha, decimal codEntidad, long codProceso)
        {
            decimal consecutivoAsignado = _interesesCesantiasBD.ObtenerConsecutivoAsignado(codEntidad);
            int total = 0;
            int contador = 0;

            if (lista != null && lista.Any())
                total = lista.Count;

            // Small runs use the external check. For example, with the default threshold of 10, a
            // list of 8 candidates passes true to EsAsignadoFallecido, while a list of 250 passes
            // false.
            bool externalApi = total <= Convert.ToDecimal(Motor.LeerConfiguracion2EF("INTCES_MINREGEL", "10"));

            foreach (AsignadoIntCesantias_MFM item in lista)
            {
                contador++;
                // Progress is reported on the first item, every hundredth item and the last item.
                // With 250 items, updates occur at 1, 100, 200 and 250, and the percentage is
                // computed in integer arithmetic, so item 100 gives 100*100/250 = 40.
                if (contador == 1 || (contador % 100) == 0 || contador == total)
                    ActualizarEstadoProceso(codProceso, "P",
                        $"Validando fallecido {item.CODEMPLEADO} ({contador} de {total}). ",
                        contador * 100 / total);

                var fallecido = EsAsignadoFallecido(Motor, item.NUMERODOCUMENTO, item.NUMVINCULACION, externalApi);
                item.FALLECIDO = fallecido.Item1 ? "S" : "N";
                item.FECHADEFUNCION = fallecido.Item2;
                item.FECHACREACION = DateTime.Now;
                // Codes are consecutive, starting at the value read before the loop. They are
                // assigned in list order, so the batches inserted later carry increasing codes.
                item.CODASIGNADO = consecutivoAsignado;
                consecutivoAsignado++;
            }

            // insert
            int loteInsert = 1000;
            // Inserts in slices of `loteInsert` items. For example, 2500 candidates go in three
            // calls of 1000, 1000 and 500 items, with progress at 40, 80 and 100 percent.
            int contadorL = 0;
            int contadorView = 0;
            while (contadorL < lista.Count)
            {
                contadorView++;
                List<AsignadoIntCesantias_MFM> lotes = lista.Skip(contadorL).Take(loteInsert).ToList();
                _interesesCesantiasBD.InsertarAsignado(lotes);
                contadorL += lotes.Count;
                ActualizarEstadoProceso(codProceso, "P",
                        $"Insertando candidatos ({contadorL} de {total}). ",
                        contadorL * 100 / total);
            }
        }

        /// <summary>
        /// A `codProceso` of zero or less means no process record is tracked, and the status update
        /// is skipped.
        /// </summary>
        private void ActualizarEstadoProceso(long codProceso, string estado, string estadoDescripcion, decimal porcentaje)
        {
            if (codProceso > 0)
                _procesoEstadoPrc.EstadoSet(codProceso, estado, estadoDescripcion, porcentaje, false);
        }

        /// <summary>
        /// Deletes one at a time every assigned record selected for reversal under the entity and
        /// date in `_intCesAsignarParam`, reporting progress the same way as `AgregarCandidato`.
        /// </summary>
        public void Revertir(long codProceso)
        {
            List<AsignadoIntCesantias_MFM> lista = _interesesCesantiasBD.SeleccionarParaRevertirLista(_intCesAsignarParam.CodEntidad, _intCesAsignarParam.Fecha);
            int total = 0;
            int contador = 0;

            if (lista != null && lista.Any())
                total = lista.Count;

            foreach (AsignadoIntCesantias_MFM item in lista)
            {
                contador++;
                if (contador == 1 || (contador % 100) == 0 || contador == total)
                    ActualizarEstadoProceso(codProceso, "P",
                        $"Revirtiendo candidato {item.CODEMPLEADO} ({contador} de {total}). ",
                        contador * 100 / total);

                _interesesCesantiasBD.EliminarAsignado(item.CODENTIDAD, item.CODASIGNADO);
            }
        }

        /// <summary>
        /// Confirms one at a time every assigned record selected for confirmation under the
        /// parameters in `_intCesAsignarParam`, with the same progress cadence as `Revertir`.
        /// </summary>
        public void Confirmar(long codProceso)
        {
            List<AsignadoIntCesantias_MFM> lista = _interesesCesantiasBD.SeleccionarParaConfirmarLista(_intCesAsignarParam.CodEntidad, _intCesAsignarParam.Fecha);
            int total = 0;
            int contador = 0;

            if (lista != null && lista.Any())
                total = lista.Count;

            foreach (AsignadoIntCesantias_MFM item in lista)
            {
                contador++;
                if (contador == 1 || (contador % 100) == 0 || contador == total)
                    ActualizarEstadoProceso(codProceso, "P",
                        $"Confirmando candidato {item.CODEMPLEADO} ({contador} de {total}). ",
                        contador * 100 / total);

                _interesesCesantiasBD.ConfirmarAsignado(item.CODENTIDAD, item.CODASIGNADO);
            }
        }

        public List<Esquema_MCL> CargarEsquemaLista()
        {
            return _interesesCesantiasBD.CargarEsquemaLista();
        }

        public List<EstadoAsignado_MFM> SeleccionarEstadoAsignadoLista()
        {
            return _interesesCesantiasBD.SeleccionarEstadoAsignadoLista();
        }

        public List<PagoCesantia_MCL> SeleccionarPagoCesantiaLista(decimal codEmpleado)
        {
            return _interesesCesantiasBD.SeleccionarPagoCesantiaLista(codEmpleado);
        }

        /// <summary>
        /// Records the severance payment for one link and payroll. It does nothing when the
        /// INTCES_CONCES concept is not configured or when no liquidation values are found.
        /// </summary>
        public void ConfirmarCesantia(decimal numVinculacion, string codNomina, decimal codEmpleado, DateTime fecha)
        {
            string conceptoCesantias = Motor.LeerConfiguracion2("INTCES_CONCES", "");

            if (string.IsNullOrWhiteSpace(conceptoCesantias))
                return;

            List<LiquidacionValor_M> listaValores = _interesesCesantiasBD.ObtenerLiquidacionLista(numVinculacion, codNomina, conceptoCesantias);

            if (listaValores != null && listaValores.Any())
            {
                List<EvbeLio.PP.Modelo.Entidad_MH> listaEntidad = _interesesCesantiasBD.SeleccionarEntidadLista();
                // The current entity is the one whose CODCONEXION equals the engine certificate's
                // Entidad. An exception is thrown if none matches.
                EvbeLio.PP.Modelo.Entidad_MH entidadMH = listaEntidad.FirstOrDefault(x => x.CODCONEXION == Motor.Certificado.Entidad);

                if (entidadMH == null)
                    throw new ApplicationException("Error identificando la entidad");

                PagoCesantia_MCL pagoCesantiaExistente = _interesesCesantiasBD.SeleccionarPagoCesantia(numVinculacion, entidadMH.CODENTIDAD, codNomina, 1);
                LiquidacionValor_M datos = listaValores.FirstOrDefault();
                // Values of class "RI" are subtracted and all others are added. For example, 500
                // plus an RI of 100 gives 400.
                decimal suma = listaValores.Sum(x => x.CLASECONCEPTO == "RI" ? x.VALOR * -1 : x.VALOR);

                // Bank and account details come from the first liquidation value. CODPAGOCESANTIA
                // reuses an existing payment's code for this link, entity and payroll with value
                // type 1, or is 0 when there is none.
                PagoCesantia_MCL pagoCesantia = new PagoCesantia_MCL
                {
                    CODPAGOCESANTIA = (pagoCesantiaExistente?.CODPAGOCESANTIA) ?? 0,
                    PERIODO = fecha.Year,
                    NUMVINCULACION = numVinculacion,
                    CODENTIDAD = entidadMH.CODENTIDAD,
                    CODTIPOVALORCESANTIA = 1,
                    VALOR = suma,
                    CODEMPLEADO = codEmpleado,
                    CODESTADOPAGOCESANTIA = 2,
                    TIPOCUENTA = datos.TIPOCUENTA,
                    CODBANCO = datos.CODBANCO,
                    NUMCUENTA = datos.NUMCUENTA,
                    CODCRONOGRAMA = codNomina
                };
                _interesesCesantiasBD.EditarPagoCesantia(pagoCesantia);
            }
        }

        public List<AsignadoIntCesantias_MFM> SeleccionarParaLiquidarLista(string codCronogramaTexto)
        {
            return _interesesCesantiasBD.SeleccionarParaLiquidarLista(codCronogramaTexto);
        }

        public List<AsignadoIntCesantias_MFM> SeleccionarParaReportarLista(string codCronogramaTexto)
        {
            return _interesesCesantiasBD.SeleccionarParaReportarLista(codCronogramaTexto);
        }

        public List<AsignadoIntCesantias_MFM> SeleccionarParaConsultarLista(string codCronogramaTexto)
        {
            return _interesesCesantiasBD.SeleccionarParaConsultarLista(codCronogramaTexto);
        }

        /// <summary>
        /// Returns the variable's value for the date. A missing variable gives null, unless
        /// `validarExistencia` is set, in which case it throws instead.
        /// </summary>
        public decimal? CargarValorVariable(string codVariable, DateTime fecha, bool validarExistencia = false)
        {
            var variable = _interesesCesantiasBD.SeleccionarVariableDet(codVariable, fecha);

            if (variable == null && validarExistencia)
                throw new ApplicationException("No fue posible cargar la variable " + codVariable + " para la fecha " + fecha.ToShortDateString());

            return variable?.VALOR;
        }
    }
}
