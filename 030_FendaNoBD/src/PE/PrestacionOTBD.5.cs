/*
 * Data-access methods over the Entity Framework context `_contexto` for prestation workflows:
 * storing payroll-reversal documents and prestation observations, updating step and prestation
 * states, checking whether a prestation type and procedure need certification, and loading and
 * editing administrative-act responses. Writes take new keys for the document and observation
 * tables as the current maximum plus one, starting at 1 when the table is empty. Every change is
 * written with its own `SaveChanges` call, except the result and act-detail pair added by the
 * second `EditarRespuestaAsync` overload, which share a transaction. Audit fields take the user
 * from `Motor`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using Dapper;
using System.Runtime.Intrinsics.X86;
using System.Runtime.CompilerServices;
using FendaNo.Modelo.PP;

namespace FendaNo.BD.PE
{
    public partial class PrestacionOTBD : BaseBD
    {
        public void GuardarDocReversoNom(decimal codReversoNomina, string nombre, string nombreOriginal, string ruta)
        {
            // The new key is 1 on an empty table, otherwise the highest existing key plus one; for
            // example, a maximum of 7 gives 8.
            decimal codDoc = decimal.One;
            if (_contexto.ReversarNominaDoc_MPP.Any()) codDoc = _contexto.ReversarNominaDoc_MPP.Max(x => x.CODREVERSONOMINADOC) + 1;

            ReversarNominaDoc_MPP doc = new ReversarNominaDoc_MPP
            {
                CODREVERSONOMINADOC = codDoc,
                CODREVERSONOMINA = codReversoNomina,
                NOMBRE = nombre,
                NOMBREORIGINAL = nombreOriginal,
                RUTA = ruta,
            };
            _contexto.ReversarNominaDoc_MPP.Add(doc);
            // The save here is synchronous, unlike the async methods below.
            _contexto.SaveChanges();
        }

        public async Task ActualizarEstadoPasoxCodProcesoPrestacionAsync(decimal codProcesoPrestacion, decimal codEstadoPaso)
        {
            // When no process matches, nothing is changed or saved.
            ProcesoPrestacionOT_MPE? procesoPrestacion = await _contexto.ProcesoPrestacionOT_MPE.FirstOrDefaultAsync(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);

            if (procesoPrestacion is not null)
            {
                procesoPrestacion.CODESTADOPASO = codEstadoPaso;
                // Each state change also stamps the modification date and the user from `Motor`,
                // so callers do not set them.
                procesoPrestacion.FECHAMODIFICACION = DateTime.Now;
                procesoPrestacion.USUARIOMODIFICACION = this.Motor.Usuario;
                await _contexto.SaveChangesAsync();
            }

        }

        public async Task GuardarTerminarActuacioAdministrativa(decimal codPrestacion, string obs = "")
        {
            // Null, empty or whitespace-only observations add nothing.
            if (!string.IsNullOrWhiteSpace(obs))
            {

                decimal codPrestacionObs = decimal.Zero;
                bool existe = await _contexto.PrestacionObs_MPE.AnyAsync();
                if (existe)
                {
                    // Starting from zero on an empty table, the prefix increment below gives key 1
                    // there and the maximum plus one otherwise.
                    codPrestacionObs = await _contexto.PrestacionObs_MPE.MaxAsync(x => x.CODPRESTACIONOBS);
                }
                PrestacionObs_MPE modelo = new PrestacionObs_MPE()
                {
                    CODPRESTACIONOBS = ++codPrestacionObs,
                    CODPRESTACION = codPrestacion,
                    OBSERVACION = obs,
                    FECHA = DateTime.Now,
                    USUARIO = this.Motor.Usuario
                };
                await _contexto.PrestacionObs_MPE.AddAsync(modelo);
                await _contexto.SaveChangesAsync();
            }
        }

        public async Task<bool> ValidarCertificacionReq(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            //Seccion Documetos            
            List<decimal> documentosRequeridos = new List<decimal>() { 24, 228, 238 };
            // `FirstOrDefault` yields the default value when no criterion row matches, and then
            // the extra factor exclusions below are not added.
            var est = (from modelo in _contexto.ConfPrestacionOTCriterio_MPE
                       where modelo.CODTIPOPRESTACION == codTipoPrestacion
                       && modelo.CODTIPOTRAMITE == codTipoTramite
                       select modelo.ESTADO).FirstOrDefault();

            // Document settings are filtered only by prestation type and active state, not by
            // procedure type.
            List<ConfPrestacionOTDoc_MPE> configuraciones = _contexto.ConfPrestacionOTDoc_MPE.Where(x => x.CODTIPOPRESTACIONOT == codTipoPrestacion && x.ESTADO == decimal.One).ToList();

            // Certification is not required (false) as soon as one of the listed document types is
            // configured as optional.
            if (configuraciones.Where(x => documentosRequeridos.Contains(x.CODTIPODOCUMENTO) && x.OPCIONAL == decimal.One).Any()) return false;


            //Seccion Factores
            List<decimal> factoresNoRequeridos = new List<decimal>() { -1, 24, 51, -2, 275 };
            // For this criterion state, factor types 52 and 5 are also ignored. For example,
            // validated factors {24, 52} give true here but false for any other state.
            if (est == 505m)
            {
                factoresNoRequeridos.Add(52);
                factoresNoRequeridos.Add(5);
            }
            // Only factors flagged `VALIDAR == 1` count, and type -1 is dropped at the query level
            // as well as through the list.
            List<ConfPrestacionOTFactor_MPE> confFactor = _contexto.ConfPrestacionOTFactor_MPE.Where(x => x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite && x.CODTIPOFACTOR != -1 && x.VALIDAR == 1).ToList();
            // Returns true only when every validated factor is in the not-required list, so an
            // empty `confFactor` also gives true.
            return !confFactor.Where(x => !factoresNoRequeridos.Contains(x.CODTIPOFACTOR)).Any();
        }

        public async Task<List<RespuestaOTFiltroItem>> CargarFiltroRespuestaOTAsync(RespuestaOTFiltroViewModel filtro)
        {
            // Three left joins keep every prestation row even without an act detail (total/partial
            // code 2), a result or a matching observation. A prestation with several matches
            // appears once per combination until `Distinct` at the end removes rows whose
            // projected values are identical.
            var consultaJoin = from p in _contexto.PrestacionOT_VPE

                               join act in _contexto.PresOTActoDet_MPE
                                   .Where(x => x.CODINCORTOTALPARCIAL == 2)
                               on p.CODPRESTACION equals act.CODPRESTACION into acts
                               from act in acts.DefaultIfEmpty()

                               join pr in _contexto.PresOTResultado_MPE
                               on p.CODPRESTACION equals pr.CODPRESTACION into prs
                               from pr in prs.DefaultIfEmpty()

                                   // Subquery: AUTORIZADO
                               join aut in _contexto.PrestacionObs_MPE
                               on p.CODPRESTACION equals aut.CODPRESTACION into autGroup
                               from aut in autGroup.Where(x => x.OBSERVACION == " AUTORIZADO")
                                                   .DefaultIfEmpty()

                               select new { p, act, pr, aut };

            // Aplicando filtrado final (switch en tu SQL)
            if (filtro.Estado == 1)
            {
                // PENDIENTE DE APROBACIÓN
                consultaJoin = consultaJoin.Where(x =>
                    x.p.ESTADOPRESTACION != 258
                    && x.p.ESTADOPRESTACION != 183
                    && (
                        string.IsNullOrEmpty(x.p.DOCACTOADMINISTRATIVO) ||
                        (x.aut != null && new[] { 269m, 271m, 242m, 178m, 82m, 181m, 85m }.Contains(x.p.ESTADOPRESTACION))
                    )
                );
            }
            else if (filtro.Estado == 6)
            {
                // DEVUELTAS / TRÁMITE
                consultaJoin = consultaJoin.Where(x =>
                    x.aut == null &&
                    !new[] { 3m, 21m }.Contains((decimal)x.p.CODTIPOTRAMITE) &&
                    (x.p.ESTADOPRESTACION == 178 ||
                     x.p.ESTADOPRESTACION == 181 ||
                     x.p.ESTADOPRESTACION == 85)
                );
            }
            else if (filtro.Estado == 2 || filtro.Estado == 3)
            {
                // FILTRO POR FECHA
                var fechaDesde = filtro.FechaDesde ?? DateTime.MinValue;
                // A missing bound leaves that side open, so giving only `FechaDesde` keeps
                // everything from that date on. Estado values other than 1, 2, 3 and 6 apply no
                // state filter here.
                var fechaHasta = filtro.FechaHasta ?? DateTime.MaxValue;
                consultaJoin = consultaJoin.Where(x => x.p.FECHARESULTADO >= fechaDesde && x.p.FECHARESULTADO <= fechaHasta);
            }

            // Sección de permisos de usuario
            if (Motor.ConPermisos == 0 && filtro.Estado == 5)
            {
                // This narrowing applies only to Estado 5 and only when `Motor.ConPermisos` is 0.
                // With other permission values, Estado 5 is not filtered by state at all.
                consultaJoin = consultaJoin.Where(x =>
                    x.p.ESTADOPRESTACION == 82 ||
                    x.p.ESTADOPRESTACION == 85);
            }

            // `filtro.Tipo` is compared with the requesting employee code, not with a prestation
            // type.
            if (filtro.Tipo != null)
            {
                consultaJoin = consultaJoin.Where(x =>
                    x.p.CODEMPLEADOSOLICITUD == filtro.Tipo);
            }

            // Each optional filter is added only when set, and all of them are combined with AND.
            if (filtro.CodEntidad != null)
            {
                consultaJoin = consultaJoin.Where(x =>
                    x.p.CODBENEFICIARIO == filtro.CodEntidad);
            }

            // Traer resultados
            return consultaJoin.Select(x => new RespuestaOTFiltroItem
            {
                CODESTADOPRESTACION = x.p.ESTADOPRESTACION,
                CODPRESTACION = x.p.CODPRESTACION,
                CODTIPOTRAMITE = x.p.CODTIPOTRAMITE,
                TIPOPRESTACION = x.p.TIPOPRESTACION,
                CODEMPLEADOSOLICITUD = x.p.CODEMPLEADOSOLICITUD,
                CODBENEFICIARIO = x.p.CODBENEFICIARIO,
                USUARIO = x.p.USUARIO,
                FECHAREGISTRO = x.p.FECHAREGISTRO,
                AMPARADA = x.p.AMPARADA,
                NUMEROREINTEGROS = x.p.NUMEROREINTEGROS,
                NOMBRESOLICITANTE = x.p.NOMBRESOLICITANTE,
                NOMBREBENEFICIARIO = x.p.NOMBREBENEFICIARIO,
                NUMEROSOLICITUD = x.p.NUMEROSOLICITUD,
                SUBTIPOPRESTACION = x.p.SUBTIPOPRESTACION,
                SITUACION = x.p.SITUACION,
                IDENTIFICACIONSOLICITANTE = x.p.IDENTIFICACIONSOLICITANTE,
                IDENTIFICACIONBENEFICIARIO = x.p.IDENTIFICACIONBENEFICIARIO,
                MATRICULAEMPLEADORA = x.p.MATRICULAEMPLEADORA,
                FECHARESULTADO = x.p.FECHARESULTADO,
                DOCACTOADMINISTRATIVO = x.p.DOCACTOADMINISTRATIVO,
                RUTADOCACTOADMINISTRATIVO = x.p.RUTADOCACTOADMINISTRATIVO,
                OBSERVACIONESRESULTADO = x.p.OBSERVACIONESRESULTADO,
                CODFACTORBASELIQUIDACION = x.p.CODFACTORBASELIQUIDACION,
                CODTIPOPRESTACION = x.p.CODTIPOPRESTACION,
                PERIODO = x.p.PERIODO,
                FECHARADICADO = x.p.FECHARADICADO,
                CODCRITSOLIC = x.p.CODCRITSOLIC,
                NOMCRITSOLIC = x.p.NOMCRITSOLIC,
                FECHASOLIC = x.p.FECHASOLIC,
                DEMANDA = x.p.DEMANDA,
                PLAZO = x.p.PLAZO,
                ESTADOPLAZO = x.p.ESTADOPLAZO,
                ESTADO = x.p.ESTADO,
                VALORAPROXIMADO = x.p.VALORAPROXIMADO,
                CALIFICACION = x.p.CALIFICACION,
                DESCRIPCIONTIPOTRAMITE = x.p.DESCRIPCIONTIPOTRAMITE,
                //act
                CODINCORTOTALPARCIAL = x.act != null ? x.act.CODINCORTOTALPARCIAL : 0,
                FECHAINICIAL = x.act != null ? x.act.FECHAINICIAL : (DateTime?)null,
                FECHAFINAL = x.act != null ? x.act.FECHAFINAL : (DateTime?)null,
                //pr
                CODPRESTACIONRESULTADO = x.pr != null ? x.pr.CODPRESTACIONRESULTADO : 0,
                CODRESULTADOPRESTACION = x.pr != null ? x.pr.CODRESULTADO : 0,
            }).Distinct().ToList();
        }


        public async Task<RespuestaOTEncabezado> CargarEncabezadoOTAsync(decimal codPrestacion)
        {
            // Returns null when no header row exists for the prestation.
            var modelo = await _contexto.RespuestaOTEncabezado_VPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();
            return modelo;
        }
        public async Task<RespuestaOT> SeleccionarOTRespuestaAsync(decimal codPrestacion)
        {
            // Unlike the header lookup above, a missing row yields an empty `RespuestaOT` rather
            // than null.
            RespuestaOT modelo = await _contexto.RespuestaOT_VPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefaultAsync() ?? new RespuestaOT();
            return modelo;
        }
        public async Task EditarRespuestaAsync(RespuestaOT respuesta)
        {
            // The three updates are saved one at a time, so earlier ones stay stored if a later
            // one fails. Each update is skipped when its row is not found.
            var modelo = await _contexto.PrestacionOT_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == respuesta.CODPRESTACION);
            if (modelo is not null)
            {
                modelo.OBSERVACIONESRESULTADO = respuesta.OBSERVACIONESRESULTADO;
                await _contexto.SaveChangesAsync();
            }
            var res = await _contexto.PresOTResultado_MPE.Where(x => x.CODPRESTACION == respuesta.CODPRESTACION).FirstOrDefaultAsync();
            if (res is not null)
            {
                res.CODRESULTADO = respuesta.CODRESULTADOPRESTACION;
                await _contexto.SaveChangesAsync();
            }
            // The act detail is found by the result key carried in `respuesta`, not by the
            // prestation key used in the two lookups above.
            var act = await _contexto.PresOTActoDet_MPE.Where(x => x.CODPRESTACIONRESULTADO == respuesta.CODPRESTACIONRESULTADO).FirstOrDefaultAsync();
            if (act is not null)
            {
                act.FECHAINICIAL = respuesta.FECHAINICIAL;
                act.FECHAFINAL = respuesta.FECHAFINAL;
                await _contexto.SaveChangesAsync();
            }
        }
        public async Task<PresOTResultado_MPE?> SeleccionarOTResultadoAsync(decimal codSubtipoPrestacion, decimal codTipoTramite, decimal codPrestacionResultado)
        {
            // Both the configuration row and the existing result must exist, or the method returns
            // null.
            var respuesta = await _contexto.ConfPresOTResultadoDoc_MPE.Where(x => x.CODSUBTIPOPRESTACION == codSubtipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite && x.CODPRESTACIONRESULTADO == codPrestacionResultado).FirstOrDefaultAsync();
            PresOTResultado_MPE? modelo = await _contexto.PresOTResultado_MPE.Where(x => x.CODPRESTACIONRESULTADO == codPrestacionResultado).FirstOrDefaultAsync();
            if (respuesta is not null && modelo is not null)
            {
                // The copy is not added to the context, so nothing is stored. Its document fields
                // hold the text form of the configured result-type and template codes.
                PresOTResultado_MPE nuevo = new PresOTResultado_MPE()
                {
                    CODPRESTACION = modelo.CODPRESTACION,
                    CODFACTORBASELIQUIDACION = modelo.CODFACTORBASELIQUIDACION,
                    CODRESULTADO = modelo.CODRESULTADO,
                    OBSERVACIONES = modelo.OBSERVACIONES,
                    DOCACTOADMINISTRATIVO = respuesta.CODTIPOPRESTACIONRESULTADO.ToString(),
                    RUTADOCACTOADMINISTRATIVO = respuesta.CODPLANTILLA.ToString(),
                };
                return nuevo;
            }
            return null;
        }

        public async Task RegresarActoAdministrativoAprobado(decimal codPrestacion)
        {
            var modelo = await _contexto.PrestacionOT_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();
            if (modelo is not null)
            {
                // Sets the prestation state code to 182 and does nothing when the prestation does
                // not exist.
                modelo.ESTADOPRESTACION = 182;
                await _contexto.SaveChangesAsync();
            }
        }

        public async Task EditarRespuestaAsync(decimal codprestacion, string observa = "", decimal? resultado = null)
        {
            // The response view row is loaded first, because the result insert further down runs
            // only when this row exists.
            var modelo = await _contexto.RespuestaOT_VPE.Where(x => x.CODPRESTACION == codprestacion).FirstOrDefaultAsync();
            if (!string.IsNullOrWhiteSpace(observa))
            {
                // Adding the same observation text twice for a prestation is skipped, so repeated
                // calls add one row.
                bool existe = _contexto.PrestacionObs_MPE.Where(x => x.CODPRESTACION == codprestacion && x.OBSERVACION == observa).Any();
                if (!existe)
                {
                    // The key is taken as in `GuardarTerminarActuacioAdministrativa`: 1 on an
                    // empty table, otherwise maximum plus one. This insert is saved before and
                    // outside the transaction below.
                    decimal codPrestacionObs = decimal.Zero;
                    bool existeP = await _contexto.PrestacionObs_MPE.AnyAsync();
                    if (existeP)
                    {
                        codPrestacionObs = await _contexto.PrestacionObs_MPE.MaxAsync(x => x.CODPRESTACIONOBS);
                    }
                    PrestacionObs_MPE modelo2 = new PrestacionObs_MPE()
                    {
                        CODPRESTACIONOBS = ++codPrestacionObs,
                        CODPRESTACION = codprestacion,
                        OBSERVACION = observa,
                        FECHA = DateTime.Now,
                        USUARIO = this.Motor.Usuario
                    };
                    await _contexto.PrestacionObs_MPE.AddAsync(modelo2);
                    await _contexto.SaveChangesAsync();
                }
            }
            // A result is recorded only when a value is passed and the prestation has a response
            // row, so an observation alone never creates a result.
            if (resultado != null && modelo is not null)
            {
                // The transaction is disposed by `await using`, so leaving the block early without
                // `CommitAsync` discards both inserts.
                await using var transaccion = await _contexto.Database.BeginTransactionAsync();
                PresOTResultado_MPE resultado1 = new PresOTResultado_MPE
                {
                    CODPRESTACION = modelo.CODPRESTACION,
                    CODRESULTADO = resultado ?? decimal.Zero,
                    FECHARESULTADO = DateTime.Now,
                    OBSERVACIONES = observa ?? string.Empty,
                    USUARIOMODIFICACION = Motor.Usuario,
                    FECHAMODIFICACION = DateTime.Now,
                    CODEMPLEADO = decimal.Zero,
                    ESADMINISTRATIVO = 1,
                    USUARIO = Motor.Usuario,
                    FECHAREGISTRO = DateTime.Now,
                };
                await _contexto.PresOTResultado_MPE.AddAsync(resultado1);
                // This save has to come before `resultado2` is built, because
                // `resultado1.CODPRESTACIONRESULTADO` is never set in code. When the key is
                // store-generated, Entity Framework fills it in during this save, and the act
                // detail links to it.
                await _contexto.SaveChangesAsync();
                PresOTActoDet_MPE resultado2 = new PresOTActoDet_MPE
                {
                    CODPRESTACIONRESULTADO = resultado1.CODPRESTACIONRESULTADO,
                    CODUSUARIOREGISTRO = Motor.ConsecutivoUsuario,
                    CODOPERACION = decimal.Zero,
                    CODOPERACIONANULACION = decimal.Zero,
                    USUARIO = Motor.Usuario,
                    FECHAREGISTRO = DateTime.Now,
                    FECHAMODIFICACION = DateTime.Now,
                    CODINCORTOTALPARCIAL = 1
                };
                await _contexto.PresOTActoDet_MPE.AddAsync(resultado2);
                // Both saves run in one transaction, so the two new rows are stored together or
                // not at all.
                await _contexto.SaveChangesAsync();
                // Only after this commit are the result and its act detail stored.
                await transaccion.CommitAsync();
            }
        }

    }
}
