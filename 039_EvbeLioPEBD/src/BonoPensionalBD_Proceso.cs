/*
 * Reads pension bond records for the bond workflow through the shared _contexto, mostly with LINQ
 * joins and one raw SQL query built with Motor. Lookups by codPrestacion (general data, solicitud,
 * liquidación, payment item) return null when the bond row is absent, and list methods return
 * empty lists. CargarSolicitudBono and CargarLiquidacionBono share one private loader that builds
 * four models from a single joined row plus two further lookups. The process filter keeps only
 * each bond's highest step code, and the payment list pairs each bond with its calculations in
 * state "A". The tiempos de servicio method hands off to a PrestacionPensionBD built on the same
 * Motor and disposed right after the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using FendaNo.Modelo.PE;
using PrestacionBono_MPE = EvbeLio.PE.Modelo.PrestacionBono_MPE;
using Banco_MPE = EvbeLio.PE.Modelo.Banco_MPE;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Consultas del proceso de bono pensional que llama BonoPensionalPrc (solicitud, filtros, documentos, estados y pago).
    /// </summary>
    public partial class BonoPensionalBD
    {
        /// <summary>
        /// Si el empleado tiene un bono en un estado que no es final.
        /// </summary>
        public bool ExisteSolicitudPrestacionEnCurso(decimal codEmpleado)
        {
            // The state join is inner, so a bond whose state code has no row in the states table
            // is not counted. Any() stops at the first match, so one non-final bond is enough for
            // true.
            return (from pb in _contexto.PrestacionBono_MPE
                    join e in _contexto.EstadoPrestacionBono_MPE on pb.CODESTADOPRESTACIONBONO equals e.CODESTADOPRESTACIONBONO
                    where pb.CODEMPLEADO == codEmpleado && e.ESESTADOFINAL != "S"
                    select pb.CODPRESTACION).Any();
        }

        /// <summary>
        /// Tipo, subtipo, trámite, estado y radicado del bono; null si la prestación no es un bono.
        /// </summary>
        public InformacionGeneralBono CargarInformacionGeneral(decimal codPrestacion)
        {
            // Every lookup join is a left join (into plus DefaultIfEmpty), so a bond whose type,
            // subtype, trámite or state is missing still yields a row with null names. Only a
            // missing PrestacionBono_MPE row makes the result null.
            return (from pb in _contexto.PrestacionBono_MPE
                    join tb in _contexto.TipoPrestacionBono_TPE on pb.CODTIPOBONO equals tb.CODTIPOPRESTACION into tbs
                    from tb in tbs.DefaultIfEmpty()
                    join stb in _contexto.TipoPrestacionBono_TPE on pb.CODSUBTIPOBONO equals stb.CODTIPOPRESTACION into stbs
                    from stb in stbs.DefaultIfEmpty()
                    join tt in _contexto.TipoTramiteBono_TPE on pb.CODTIPOTRAMITEBONO equals tt.CODTIPOTRAMITE into tts
                    from tt in tts.DefaultIfEmpty()
                    join e in _contexto.EstadoPrestacionBono_MPE on pb.CODESTADOPRESTACIONBONO equals e.CODESTADOPRESTACIONBONO into es
                    from e in es.DefaultIfEmpty()
                    where pb.CODPRESTACION == codPrestacion
                    select new InformacionGeneralBono
                    {
                        // Codes come from the bond row itself and names from the joined rows. A
                        // joined row that was not found leaves its name null here instead of
                        // throwing, because the projection is translated to SQL.
                        CodTipoPrestacion = pb.CODTIPOBONO,
                        TipoPrestacion = tb.TIPOPRESTACION,
                        CodSubTipoPrestacion = pb.CODSUBTIPOBONO,
                        SubTipoPrestacion = stb.TIPOPRESTACION,
                        CodTipoTramite = pb.CODTIPOTRAMITEBONO,
                        TipoTramite = tt.TIPOTRAMITE,
                        CodEstadoPrestacion = pb.CODESTADOPRESTACIONBONO,
                        EstadoPrestacion = e.ESTADOPRESTACIONBONO,
                        NumRadicado = pb.NUMERORADICADO
                    }).FirstOrDefault();
        }

        /// <summary>
        /// Bonos del empleado, cada uno con su último paso; el trámite filtra solo cuando viene.
        /// </summary>
        public List<BonoPensional_M> CargarProcesoPrestacionFiltro(BonoPensionalFiltroViewModel filtro, decimal? codTipoTramite, string codEmpleado)
        {
            // decimal.Parse throws before any query runs if codEmpleado is null or not numeric, so
            // callers must pass the code as numeric text.
            decimal codEmpleadoFiltro = decimal.Parse(codEmpleado);
            // The correlated Max subquery keeps, for each bond, only the ProcesoPrestacionBono row
            // with the highest CODPROCESOPRESTACIONBONO, taken as its current step. For example,
            // steps 10, 14 and 12 for one bond leave only 14. All joins are inner, so a bond with
            // no process row or no matching step drops out.
            var consulta = from pb in _contexto.PrestacionBono_VPE
                           join pp in _contexto.ProcesoPrestacionBono_MPE on pb.CODPRESTACION equals pp.CODPRESTACION
                           join ps in _contexto.ProcesoPasoBono_MPE on pp.CODPROCESOPASOBONO equals ps.CODPROCESOPASOBONO
                           where pb.CODEMPLEADO == codEmpleadoFiltro
                                 && pp.CODPROCESOPRESTACIONBONO == _contexto.ProcesoPrestacionBono_MPE.Where(x => x.CODPRESTACION == pb.CODPRESTACION).Max(x => x.CODPROCESOPRESTACIONBONO)
                           select new { pb, pp, ps };

            // Calling Where on the same IQueryable still sends the trámite condition to SQL. A
            // null codTipoTramite returns every trámite.
            if (codTipoTramite != null)
                consulta = consulta.Where(x => x.pb.CODTIPOTRAMITEBONO == codTipoTramite.Value);

            // The newest FECHASOLICITUD comes first, and the sort runs in the database. ToList
            // materialises the rows before the second Select, so the mapping to BonoPensional_M
            // runs in memory.
            return consulta.OrderByDescending(x => x.pb.FECHASOLICITUD).ToList()
                .Select(x => new BonoPensional_M
                {
                    CodPrestacion = x.pb.CODPRESTACION,
                    CodTipoprestacion = x.pb.CODTIPOBONO,
                    TipoPrestacion = x.pb.TIPOBONO,
                    CodTipoTramite = x.pb.CODTIPOTRAMITEBONO,
                    TipoTramite = x.pb.TIPOTRAMITEBONO,
                    ProcesoPaso = x.ps.PROCESOPASOBONO,
                    EstadoPrestacion = x.pb.ESTADOPRESTACIONBONO,
                    CodProcesoPrestacion = x.pp.CODPROCESOPRESTACIONBONO
                }).ToList();
        }

        /// <summary>
        /// Bandeja de reparto: los bonos del filtro (como CargarFiltro, sin limitar al usuario) en el estado pedido o, si no
        /// se pide, en los estados dados; el usuario asignado es el de sustanciación.
        /// </summary>
        public List<ProcesoBonoFiltroItem> CargarFiltroReparto(BonoPensionalFiltroViewModel filtro, List<decimal> codEstadoLista)
        {
            // Filters CargarFiltro's result in memory. When the filter names a state, only that
            // state passes and codEstadoLista is not read. Otherwise a row passes if its state is
            // in the list, and a null state counts as 0, so null-state rows pass only when the
            // list holds 0. With no state in the filter, codEstadoLista must not be null.
            var lista = CargarFiltro(filtro, true)
                .Where(x => filtro.CodEstadoSolicitud != null ? x.CodEstadoPrestacion == filtro.CodEstadoSolicitud : codEstadoLista.Contains(x.CodEstadoPrestacion.GetValueOrDefault()))
                .ToList();
            // The items are changed in place, so UsuarioAsignado on every returned row now holds
            // the sustanciación user.
            lista.ForEach(x => x.UsuarioAsignado = x.UsuarioSustanciacion);
            return lista;
        }

        /// <summary>
        /// Bonos en el estado dado cuyo término en ese estado ya venció (FECHATIEMPOXESTADO hasta hoy), con su entidad.
        /// </summary>
        public List<ValidarSolicitudBono_M> SeleccionarBonoXEstado(decimal codEstadoPrestacionBono)
        {
            // DateTime.Today is midnight, so a FECHATIEMPOXESTADO of today at 00:00 passes, while
            // one later the same day with a time part does not.
            var hoy = DateTime.Today;
            // The term join matches both the prestación and its current state, so only terms for
            // the state the bond is in now count. One bond can match several term rows, because
            // the term set is keyed with CODESTADOTIEMPOBONO as well. After ToList, GroupBy keeps
            // one entry per CODPRESTACION with the first row's bond and entity: two expired terms
            // for one bond give one ValidarSolicitudBono_M.
            return (from pb in _contexto.PrestacionBono_MPE
                    join p in _contexto.Prestacion_MPE on pb.CODPRESTACION equals p.CODPRESTACION
                    join ti in _contexto.PrestacionTiempoBono_VPE on new { pb.CODPRESTACION, pb.CODESTADOPRESTACIONBONO } equals new { ti.CODPRESTACION, ti.CODESTADOPRESTACIONBONO }
                    where pb.CODESTADOPRESTACIONBONO == codEstadoPrestacionBono && ti.FECHATIEMPOXESTADO <= hoy
                    select new { pb, p.CODENTIDAD }).ToList()
                    .GroupBy(x => x.pb.CODPRESTACION)
                    .Select(x => new ValidarSolicitudBono_M
                    {
                        PrestacionBono = x.First().pb,
                        CodEntidad = x.First().CODENTIDAD
                    }).ToList();
        }

        /// <summary>
        /// Documentos configurados para los bonos (TDOCUMENTOXBONO_TPE) con el archivo que la prestación tenga de cada uno.
        /// </summary>
        public List<BonoDocumento> CargarDocumentos(decimal codPrestacion, decimal fase = 0, decimal humanoAppId = 0)
        {
            // Motor.CrearParamEF adds each parameter to parametros while the string is
            // interpolated, and the same list goes to SqlQuery. Existe is 1 when the left join
            // found a BONODOCUMENTO_TPE row for that document type and 0 otherwise. A prestación
            // without a PRESTACIONBONO_TPE row makes the inner join drop every row, so the result
            // is empty.
            var parametros = new List<object>();
            string consulta = $@"
SELECT
PB.CODPRESTACION CodPrestacion
, TD.CODTIPODOCUMENTOPRE CodTipoDocumento
, TD.TIPODOCUMENTOPRE TipoDocumento
, TT.CODTDOCXBONO CodTDocumentoBono
, TT.ESOBLIGATORIO EsObligatorio
, BD.NOMBREORIGINAL NombreOriginal
, BD.RUTA Ruta
, BD.ESVALIDO EsValido
, CASE WHEN BD.CODPRESTACION IS NOT NULL THEN {Motor.Sql.ConvNumber("1")} ELSE {Motor.Sql.ConvNumber("0")} END Existe
, TD.OBSERVACIONES Observaciones
FROM TDOCUMENTOXBONO_TPE TT
INNER JOIN TIPODOCUMENTOPRE_TPE TD ON TD.CODTIPODOCUMENTOPRE = TT.CODTIPODOCUMENTOPRE
INNER JOIN PRESTACIONBONO_TPE PB ON PB.CODPRESTACION = {Motor.CrearParamEF(parametros, codPrestacion)}
LEFT JOIN BONODOCUMENTO_TPE BD ON BD.CODTIPODOCUMENTOPRE = TT.CODTIPODOCUMENTOPRE AND BD.CODPRESTACION = PB.CODPRESTACION";
            // SqlQuery fills BonoDocumento by matching column aliases to property names, so
            // renaming an alias or a property breaks that match. The query runs when ToList
            // enumerates, and the EF model mappings play no part in it.
            return _contexto.Database.SqlQuery<BonoDocumento>(consulta, parametros.ToArray()).ToList();
        }

        /// <summary>
        /// Solicitud de bono: la prestación con su paso actual, el bono con sus nombres, la información del empleado y el
        /// cálculo activo; null si la prestación no es un bono.
        /// </summary>
        public SolicitudBono_M CargarSolicitudBono(decimal codPrestacion)
        {
            // A null from the loader means the bond or its Prestacion_MPE row is missing.
            var datos = CargarDatosSolicitudBono(codPrestacion);
            if (datos == null) return null;
            return new SolicitudBono_M
            {
                Prestacion = datos.Item1,
                Bono = datos.Item2,
                PrestacionInfo = datos.Item3,
                CalculoBono = datos.Item4
            };
        }

        /// <summary>
        /// Las mismas partes de la solicitud para la liquidación del bono; null si la prestación no es un bono.
        /// </summary>
        public LiquidacionBono_M CargarLiquidacionBono(decimal codPrestacion)
        {
            // Uses the same loader and tuple order as CargarSolicitudBono, so a change to the
            // loader affects both results.
            var datos = CargarDatosSolicitudBono(codPrestacion);
            if (datos == null) return null;
            return new LiquidacionBono_M
            {
                Prestacion = datos.Item1,
                Bono = datos.Item2,
                PrestacionInfo = datos.Item3,
                CalculoBono = datos.Item4
            };
        }

        /// <summary>
        /// Builds the parts from one joined row. The base prestación join is inner, so a bond
        /// without its Prestacion_MPE row also gives null. The employee info join is left, so
        /// missing info gives a null third item rather than no result.
        /// </summary>
        private Tuple<PrestacionBono_M, Bono_M, PrestacionInfoBono_M, CalculoPrestacionBono_M> CargarDatosSolicitudBono(decimal codPrestacion)
        {
            var datos = (from pb in _contexto.PrestacionBono_MPE
                         join p in _contexto.Prestacion_MPE on pb.CODPRESTACION equals p.CODPRESTACION
                         join pi in _contexto.PrestacionInfo_MPE on pb.CODPRESTACION equals pi.CODPRESTACION into pis
                         from pi in pis.DefaultIfEmpty()
                         join tb in _contexto.TipoPrestacionBono_TPE on pb.CODTIPOBONO equals tb.CODTIPOPRESTACION into tbs
                         from tb in tbs.DefaultIfEmpty()
                         join stb in _contexto.TipoPrestacionBono_TPE on pb.CODSUBTIPOBONO equals stb.CODTIPOPRESTACION into stbs
                         from stb in stbs.DefaultIfEmpty()
                         join tt in _contexto.TipoTramiteBono_TPE on pb.CODTIPOTRAMITEBONO equals tt.CODTIPOTRAMITE into tts
                         from tt in tts.DefaultIfEmpty()
                         join e in _contexto.EstadoPrestacionBono_MPE on pb.CODESTADOPRESTACIONBONO equals e.CODESTADOPRESTACIONBONO into es
                         from e in es.DefaultIfEmpty()
                         where pb.CODPRESTACION == codPrestacion
                         select new
                         {
                             pb,
                             p.CODENTIDAD,
                             pi,
                             TipoBono = tb.TIPOPRESTACION,
                             SubTipoBono = stb.TIPOPRESTACION,
                             TipoTramite = tt.TIPOTRAMITE,
                             Estado = e.ESTADOPRESTACIONBONO
                         }).FirstOrDefault();
            // Returning here skips the two further lookups below when there is no bond.
            if (datos == null) return null;

            var pbo = datos.pb;
            // CodProcesoPrestacion comes from a separate call to
            // ObtenerActualCodProcesoPrestacion, not from the joined row.
            var prestacion = new PrestacionBono_M
            {
                CodPrestacion = pbo.CODPRESTACION,
                CodProcesoPrestacion = ObtenerActualCodProcesoPrestacion(pbo.CODPRESTACION),
                CodEmpleado = pbo.CODEMPLEADO
            };
            // A null FECHASTATUS becomes DateTime.MinValue through GetValueOrDefault, while the
            // other dates are copied as they are. CodEntidad comes from Prestacion_MPE, not the
            // bond row. Bank and account fields here are the bond's own, separate from those in
            // the employee info below.
            var bono = new Bono_M
            {
                CodEmpleado = pbo.CODEMPLEADO,
                CodTipoPrestacion = pbo.CODTIPOBONO,
                TipoPrestacion = datos.TipoBono,
                CodSubTipoPrestacion = pbo.CODSUBTIPOBONO,
                SubTipoPrestacion = datos.SubTipoBono,
                CodTipoTramite = pbo.CODTIPOTRAMITEBONO,
                TipoTramite = datos.TipoTramite,
                CodPrestacion = pbo.CODPRESTACION,
                CodEstadoPrestacionBono = pbo.CODESTADOPRESTACIONBONO,
                EstadoPrestacionBono = datos.Estado,
                CodSolicitante = pbo.CODSOLICITANTE,
                Solicitante = pbo.SOLICITANTE,
                FechaStatus = pbo.FECHASTATUS.GetValueOrDefault(),
                FechaSolicitud = pbo.FECHASOLICITUD,
                FechaEstado = pbo.FECHAESTADO,
                Fecharadicado = pbo.FECHARADICADO,
                NumeroRadicado = pbo.NUMERORADICADO,
                UsuarioAsignado = pbo.USUARIOASIGNADO,
                FondoPension = pbo.FONDOPENSION,
                CodFondoPension = pbo.CODFONDOPENSION,
                Empleado = pbo.EMPLEADO,
                NumeroCuenta = pbo.NUMEROCUENTA,
                codBanco = pbo.CODBANCO,
                CodCuentaTipo = pbo.CODCUENTATIPO,
                CodCertificado = pbo.CODCERTIFICADO,
                FechaEntradaVigenciaEntidad = pbo.FECHAENTRADAVIGENCIAENTIDAD,
                SemanasBono = pbo.SEMANASBONO,
                FechaInicioEmpleado = pbo.FECHAINICIOEMPLEADO,
                CodEntidad = datos.CODENTIDAD
            };
            var info = datos.pi;
            // PrestacionInfo stays null when the prestación has no PrestacionInfo_MPE row, so
            // readers must check it before using names or documents.
            var prestacionInfo = info == null ? null : new PrestacionInfoBono_M
            {
                Nombre1 = info.NOMBRE1,
                Nombre2 = info.NOMBRE2,
                Apellido1 = info.APELLIDO1,
                Apellido2 = info.APELLIDO2,
                CodTipoDocumento = info.CODTIPODOCUMENTO,
                NumDocumento = info.NUMDOCUMENTO,
                FechaNacimiento = info.FECHANACIMIENTO,
                Edad = info.EDAD,
                Direccion = info.DIRECCION,
                CodCiudadResidencia = info.CODCIUDADRESIDENCIA,
                Email = info.EMAIL,
                Telefono = info.TELEFONO,
                CodCargoEmpresa = info.CODCARGOEMPRESA,
                CargoEmpresa = info.CARGOEMPRESA,
                CodCargoNivel = info.CODCARGONIVEL,
                CargoNivel = info.CARGONIVEL,
                CodDependencia = info.CODDEPENDENCIA,
                Dependencia = info.DEPENDENCIA,
                CodCiudadUbicacionLaboral = info.CODCIUDADUBICACIONLABORAL,
                CodBanco = info.CODBANCO,
                CodCuentaTipo = info.CODCUENTATIPO,
                NumeroCuenta = info.NUMEROCUENTA,
                NumVinculacion = info.NUMVINCULACION
            };
            // SeleccionarCalculoBono's result is copied field by field, and a null result leaves
            // CalculoBono null. ValorCuotaIxdedor is filled from the VALORCUOTAFNPSM column.
            var c = SeleccionarCalculoBono(codPrestacion);
            var calculo = c == null ? null : new CalculoPrestacionBono_M
            {
                CodCalculoPrestacionBono = c.CODCALCULOPRESTACIONBONO,
                CodPrestacion = c.CODPRESTACION,
                PorcentajePR = c.PORCENTAJEPR,
                ValorPR = c.VALORPR,
                ValorFac1 = c.VALORFAC1,
                ValorAR = c.VALORAR,
                ValorFac2 = c.VALORFAC2,
                ValorFac3 = c.VALORFAC3,
                ValorCuotaParte = c.VALORCUOTAPARTE,
                Estado = c.ESTADO,
                FechaCorte = c.FECHACORTE,
                ValorBonoFechaCorte = c.VALORBONOFECHACORTE,
                ValorCuotaIxdedor = c.VALORCUOTAFNPSM,
                FechaRedencion = c.FECHAREDENCION,
                TasaInteres = c.TASAINTERES,
                ValorFechaRedencion = c.VALORFECHAREDENCION,
                FechaPago = c.FECHAPAGO,
                IpcpUtilizado = c.IPCPUTILIZADO,
                ValorAFechaPago = c.VALORAFECHAPAGO,
                SalarioBase = c.SALARIOBASE,
                FechaSalarioBase = c.FECHASALARIOBASE,
                FechaCorteSalario = c.FECHACORTESALARIO,
                FechaReferencia = c.FECHAREFERENCIA
            };
            // Item1 to Item4 are the prestación, the bond, the info and the calculation, in the
            // order both wrappers read them.
            return Tuple.Create(prestacion, bono, prestacionInfo, calculo);
        }

        /// <summary>
        /// Bonos del cronograma pendientes de pago, con su entidad y el valor a la fecha de pago de su cálculo activo.
        /// </summary>
        public List<BonoPago> CargarParaPagoListaBono(string codCronograma)
        {
            // ESTADOPAGO is compared with the enum member's name as text, here "Pendiente", so the
            // column must hold exactly that text.
            string pendiente = EnumEstadoEnCronogramaBono.Pendiente.ToString();
            // The calculation join is left and pre-filtered to ESTADO "A". A bond with no active
            // calculation stays in the list with a null ValorPago, and a bond with two "A"
            // calculations appears twice.
            return (from pb in _contexto.PrestacionBono_MPE
                    join p in _contexto.Prestacion_MPE on pb.CODPRESTACION equals p.CODPRESTACION
                    join c in _contexto.CalculoPrestacionBono_MPE.Where(x => x.ESTADO == "A") on pb.CODPRESTACION equals c.CODPRESTACION into cs
                    from c in cs.DefaultIfEmpty()
                    where pb.CODCRONOGRAMAPAGO == codCronograma && pb.ESTADOPAGO == pendiente
                    select new BonoPago
                    {
                        // The cast to decimal? lets the projection carry null when the left join
                        // found no calculation.
                        CodPrestacion = pb.CODPRESTACION,
                        CodEntidad = p.CODENTIDAD,
                        CodEstadoPrestacionBono = pb.CODESTADOPRESTACIONBONO,
                        CodCronogramaPago = pb.CODCRONOGRAMAPAGO,
                        ValorPago = (decimal?)c.VALORAFECHAPAGO
                    }).ToList();
        }

        /// <summary>
        /// Un bono para su pago (como FalloBD.SeleccionarPagoFallo), con los bancos si se piden; null si no existe.
        /// </summary>
        public PagoBonoItem SeleccionarPagoBono(decimal codPrestacion, bool cargarBancoLista)
        {
            // All three joins are inner, so unlike the solicitud loader, a missing Prestacion_MPE
            // or PrestacionInfo_MPE row makes this return null just like a missing bond.
            var item = (from pb in _contexto.PrestacionBono_MPE
                        join p in _contexto.Prestacion_MPE on pb.CODPRESTACION equals p.CODPRESTACION
                        join pi in _contexto.PrestacionInfo_MPE on pb.CODPRESTACION equals pi.CODPRESTACION
                        where pb.CODPRESTACION == codPrestacion
                        select new { pb, p, pi }).FirstOrDefault();
            if (item == null) return null;
            // The entity objects read above are handed over as they are, not copied. BancoLista
            // reads the whole Banco_MPE table only when asked; otherwise it is null, not empty.
            return new PagoBonoItem
            {
                Bono = item.pb,
                Prestacion = item.p,
                PrestacionInfo = item.pi,
                BancoLista = cargarBancoLista ? _contexto.Banco_MPE.ToList() : null
            };
        }
    

        /// <summary>
        /// Datos del empleado de la vinculación para la vista de tiempos de servicio (los mismos que lee PrestacionPensionBD).
        /// </summary>
        public DatosEmpleadoInfo CargarDatosEmpleadoInfoTiemposServicio(decimal numVinculacion)
        {
            // The using block disposes the helper when the call returns or throws, so it lives
            // only for this one call.
            using (PrestacionPensionBD prestacionPensionBD = new PrestacionPensionBD(Motor))
            {
                return prestacionPensionBD.CargarDatosEmpleadoInfoTiemposServicio(numVinculacion);
            }
        }
    }
}
