/*
 * Reads and writes pension benefit (prestación) data through the `_contexto` Entity Framework Core
 * context, always keyed by a prestación code. The read methods filter one table, or a join of two,
 * by that code and project each row into a model object inside the query, so the database returns
 * only the mapped columns. The two write methods each insert one new row. They take its key as the
 * table-wide maximum plus one, stamp it with the current local time and `Motor.Usuario`, and save
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Dapper;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using static Dapper.SqlMapper;

namespace FendaNo.BD.PE
{
    public partial class PrestacionPensionBD : BaseBD
    {
        /// <summary>
        /// Returns every beneficiary row of the prestación, whatever its Activo, Estado or
        /// CodEstado value, in no set order; an unknown code gives an empty list, not null.
        /// </summary>
        public async Task<List<PensionBeneficiario_L>> ObtenerBeneficiariosPorPrestacion(decimal codPrestacion)
        {                       
            // Several model properties differ from their column names (CodDocumentoRespaldo from
            // CODDOCUMENTORESPALDOESTADO, MesesPag from MESESPAGADOS, MesesPagar from MESESAPAGAR,
            // NumeroDocumentoGer from NUMERODOCGER), so renaming either side needs this mapping
            // kept in step.
            var result = await _contexto.BeneficiarioPE_MPE
                .Where(x => x.CODPRESTACION == codPrestacion)
                .Select(x => new PensionBeneficiario_L()
                {
                    CodBeneficiarioPE = x.CODBENEFICIARIOPE,
                    CodPrestacion = x.CODPRESTACION,
                    Nombre = x.PRIMERNOMBRE,
                    Nombre2 = x.SEGUNDONOMBRE,
                    Paterno = x.PRIMERAPELLIDO,
                    Materno = x.SEGUNDOAPELLIDO,
                    NumeroDocumento = x.NUMERODOCUMENTO,
                    Extension = x.EXTENSION,
                    FechaNacimiento = x.FECHANACIMIENTO,
                    CurpCorto = x.CURPCORTO,
                    CurpLargo = x.CURPLARGO,
                    Genero = x.GENERO,
                    CodProfesion = x.CODPROFESION,
                    CodRelacionCausante = x.CODRELACIONCAUSANTE,
                    PagoFallecimiento = x.PAGOFALLECIMIENTO,
                    CodEstado = x.CODESTADO,
                    CodDocumentoRespaldo = x.CODDOCUMENTORESPALDOESTADO,
                    CodPersona = x.CODPERSONA,
                    Activo = x.ACTIVO,
                    DerechoHabiente = x.DERECHOHABIENTE,
                    CodDocFallecimiento = x.CODDOCUMENTOFALLECIMIENTO,
                    Monto = x.MONTO,
                    MesesPag = x.MESESPAGADOS,
                    UltimoAnioPagado = x.ULTIMOANIOPAGADO,
                    CodEstadoOperacion = x.CODESTADOOPERACION,
                    CodTipoModalidad = x.CODTIPOMODALIDAD,
                    TipoReconocimiento = x.TIPORECONOCIMIENTO,
                    CodEntidadGEstora = x.CODENTIDADGESTORA,
                    NumeroPension = x.NUMEROPENSION,
                    CateNombre = x.CATENOMBRE,
                    CateCodigo = x.CATECODIGO,
                    TipoDocumento = x.TIPODOCUMENTOIDENTIDAD,
                    FechaFingreso = x.FECHAFINGRESO,
                    FechaFegreso = x.FECHAFEGRESO,
                    ExisteSentencia = x.EXISTESENTENCIA,
                    ExisteFondoPrivado = x.EXISTEFONDOPRIVADO,
                    AnioBase = x.ANIOBASE,
                    CodTipoPlanilla = x.CODTIPOPLANILLA,
                    CodEntidadColocadora = x.CODENTIDADCOLOCADORA,
                    CuentaColocadora = x.CUENTACOLOCADORA,
                    CuentaReceptora = x.CUENTARECEPTORA,
                    CodBeneficiarioEstado = x.CODBENEFICIARIOESTADO,
                    CodTipoPago = x.CODTIPOPAGO,
                    NumeroAuto = x.NUMEROAUTO,
                    FechaAuto = x.FECHAAUTO,
                    FechaNotificacion = x.FECHANOTIFICACION,
                    CodEntidadSegura = x.CODENTIDADSEGURA,
                    TipoNegacion = x.TIPONEGACION,
                    ReferenciaNegacion = x.REFERENCIANEGACION,
                    CodAuxiliar = x.CODAUXILIAR,
                    NumeroCertificado = x.NUMEROCERTIFICADO,
                    CodPlantilla = x.CODPLANTILLA,
                    Estado = x.ESTADO,
                    UsuarioRegistro = x.USUARIO_REGISTRO,
                    FechaRegistro = x.FECHA_REGISTRO,
                    Sentencias = x.SENTENCIAS,
                    NombreCementerio = x.NOMBRECEMENTERIO,
                    NumeroDocumentoGer = x.NUMERODOCGER,
                    ExtensionGer = x.EXTENSIONGER,
                    PrimerNombreGer = x.PRIMERNOMBREGER,
                    ParentescoGer = x.PARENTESCOGER,
                    SegundoNombreGer = x.SEGUNDONOMBREGER,
                    PrimerApellidoGer = x.PRIMERAPELLIDOGER,
                    SegundoApellidoGer = x.SEGUNDOAPELLIDOGER,
                    FechaNacGer = x.FECHANACGER,
                    GeneroGer = x.GENEROGER,
                    CodEntidadGEstoraCP = x.CODENTIDADGESTORACP,
                    NumCorrelativoCP = x.NUMCORRELATIVOCP,
                    CategoriaCP = x.CATEGORIACP,
                    EstadoCP = x.ESTADOCP,
                    MontoPensionTotalCP = x.MONTOPENSIONTOTALCP,
                    MontoPensionMinimaGarantizadoCP = x.MONTOPENSIONMINIMAGARCP,
                    FechaIniPensionCP = x.FECHAINIPENSIONCP,
                    FechaEstadoCP = x.FECHAESTADOCP,
                    FechaFinPensionCP = x.FECHAFINPENSIONCP,
                    CodTipoPensionCP = x.CODTIPOPENSIONCP,
                    CodAuxiliarCP = x.CODAUXILIARCP,
                    CodMotivoSaldoCeroCP = x.CODMOTIVOSALDOCEROCP,
                    Motivo = x.MOTIVO,
                    MontoReembolso = x.MONTOREEMBOLSO,
                    UsuarioEditor = x.USUARIO_EDITOR,
                    FechaEdicion = x.FECHA_EDICION,
                    TipoBeneficiario = x.TIPOBENEFICIARIO,
                    TipoAplicacion = x.TIPOAPLICACION,
                    MontoDHPE = x.MONTODHPE,
                    CorreoElectronico = x.CORREOELECTRONICO,
                    NumeroTelefono = x.NUMEROTELEFONO,
                    CodBeneficiarioPEPadre = x.CODBENEFICIARIOPEPADRE,
                    Conyugue = x.CONYUGUE,
                    NumeroCuenta = x.NUMEROCUENTA,
                    CodentidadTutor = x.CODENTIDADTUTOR,
                    TipoPagoExcep = x.TIPOPAGOEXCEP,
                    MesesPagar = x.MESESAPAGAR,
                    CodCateCalifica = x.CODCATECALIFICA,
                    MontoRenta = x.MONTORENTA,
                    AporteMasCC = x.APORTEMASCC,
                    PagoLiquidoTotal = x.PAGOLIQUIDOTOTAL,
                    SaldoFavor = x.SALDOFAVOR,
                    RetroactivoSolicitado = x.RETROACTIVOSOLICITADO,
                    RetroactivoConsolidado = x.RETROACTIVOCONSOLIDADO
                })
                .ToListAsync();
            return result;
        }

        /// <summary>
        /// Appends one free-text observation to the prestación; a null, empty or whitespace-only
        /// text is ignored and nothing is written.
        /// </summary>
        public async Task AdicionarObservacionPrestacion(decimal codPrestacion, string obs)
        {
            if (String.IsNullOrWhiteSpace(obs))
                return;

            // The key is derived from the whole PrestacionObs_MPE table, not from this
            // prestación's rows. For example, if the highest existing CODPRESTACIONOBS is 41, the
            // new row gets 42 whatever prestación it belongs to.
            decimal consecutivo = 0;
            // Checked first because MaxAsync over a non-nullable column throws
            // InvalidOperationException on an empty table; with no rows consecutivo stays 0 and
            // the first observation gets key 1.
            var anyObs = await _contexto.PrestacionObs_MPE.AnyAsync();
            if (anyObs)
            {
                consecutivo = await _contexto.PrestacionObs_MPE.MaxAsync(x => x.CODPRESTACIONOBS);
            }

            // The pre-increment raises consecutivo to max plus one before it is assigned, so the
            // new key is never equal to an existing maximum.
            PrestacionObs_MPE objObs = new PrestacionObs_MPE
            {
                CODPRESTACIONOBS = ++consecutivo,
                CODPRESTACION = codPrestacion,
                OBSERVACION = obs,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };
            // AddAsync only starts tracking the entity; the insert reaches the database in
            // SaveChangesAsync, which also flushes any other pending changes tracked by the same
            // context.
            await _contexto.PrestacionObs_MPE.AddAsync(objObs);
            await _contexto.SaveChangesAsync();
        }

        /// <summary>
        /// Lists the private-fund periods of the prestación with the fund name taken from
        /// FondoPrivado_MPE; the inner join drops any period whose CODFONDOPRIVADO has no matching
        /// fund row.
        /// </summary>
        public async Task<List<HistoriaFondoPrivado_M>> ObtenerHistoriaFondoPrivado(decimal codPrestacion, DateTime? fechaDesde)
        {
            // When fechaDesde is null every period is returned. Otherwise only periods whose
            // FECHAFIN is strictly later than fechaDesde are kept, so a period ending exactly on
            // fechaDesde is left out.
            var historial = await (
                    from pf in _contexto.PensionFondoPrivado_MPE
                    join f in _contexto.FondoPrivado_MPE on pf.CODFONDOPRIVADO equals f.CODFONDOPRIVADO
                    where pf.CODPRESTACION == codPrestacion && (fechaDesde.HasValue == false || fechaDesde < pf.FECHAFIN)
                    select new HistoriaFondoPrivado_M()
                    {
                        CodPensionFondoPrivado = pf.CODPENSIONFONDOPRIVADO,
                        CodPrestacion = pf.CODPRESTACION,
                        CodFondoPrivado = pf.CODFONDOPRIVADO,
                        FechaIni = pf.FECHAINI,
                        FechaFin = pf.FECHAFIN,
                        Dias = pf.DIAS,
                        FondoPrivado = f.FONDOPRIVADO,
                        Salario = pf.SALARIO,
                        DiasDivididos = pf.DIASDIVIDIDOS,
                    }
                 ).ToListAsync();
            return historial;
        }

        /// <summary>
        /// Returns the payroll-reversal records of the prestación with their observation text,
        /// state and type codes, and an empty list when there are none.
        /// </summary>
        public async Task<List<ObservacionReversarNomina>> ObtenerObservacionesReversarNomina(decimal codPrestacion)
        {
            var obsNomina = await _contexto.ReversarNomina_MPE.Where(x => x.CODPRESTACION == codPrestacion)
                    .OrderByDescending(x => x.CODPRESTACION)
                    .Select(o => new ObservacionReversarNomina()
                    {
                        CodReversarNomina = o.CODREVERSARNOMINA,
                        CodPrestacion = o.CODPRESTACION,
                        CodEstadoOperacion = o.CODESTADOOPERACION,
                        TipoReversarNomina = o.TIPOREVERSARNOMINA,
                        Observacion = o.OBSERVACION,
                        Fecha = o.FECHA,
                        Usuario = o.USUARIO
                    })
            .ToListAsync();
            return obsNomina;
        }

        /// <summary>
        /// The prestación row is read only to copy its CODENTIDAD into the result. codPrestacion
        /// must exist in Prestacion_MPE: FirstOrDefaultAsync then returns null, and reading
        /// CODENTIDAD from it throws NullReferenceException.
        /// </summary>
        public async Task< PensionDocumentoObservacion> ObtenerDocumentoObservacionPorPrestacion(decimal codPrestacion, decimal codTipoDocumento)
        {
            Prestacion_MPE prestacion = await _contexto.Prestacion_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);

            var obsDocumentoResult = new PensionDocumentoObservacion()
            {
                CodPrestacion = codPrestacion,
                CodTipoDocumento = codTipoDocumento,
                CodEntidad = prestacion.CODENTIDAD
            };

            // Only observations matching both the prestación and the document type are fetched,
            // ordered with the highest CODPRESTACIONDOCOBS key first.
            var observaciones = await (
                from o in _contexto.PrestacionDocObs_MPE
                where o.CODPRESTACION == codPrestacion && o.CODTIPODOCUMENTOPRE == codTipoDocumento
                orderby o.CODPRESTACIONDOCOBS descending
                select new ObservacionDocumento()
                {
                    CodPrestacionDocObs = o.CODPRESTACIONDOCOBS,
                    CodPrestacion = o.CODPRESTACION,
                    CodTipoDocumento = o.CODTIPODOCUMENTOPRE,
                    Observacion = o.OBSERVACIONES,
                    Fecha = o.FECHA,
                    Usuario = o.USUARIO,
                }).ToListAsync();
            // Observaciones is always set to the list returned by the query, which is empty rather
            // than null when no observation matches.
            obsDocumentoResult.Observaciones = observaciones;

            return obsDocumentoResult;
        }

        /// <summary>
        /// Records a status change by inserting a new process-step row with ESTADO 1 and leaving
        /// earlier rows untouched, so the table keeps the history of steps and states of each
        /// prestación. Casting the key to decimal? makes MaxAsync return null on an empty table
        /// instead of throwing, which avoids the separate AnyAsync query that
        /// AdicionarObservacionPrestacion needs.
        /// </summary>
        public async Task ActualizarCodEstado(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // Uses the highest key in the whole table plus one, as AdicionarObservacionPrestacion
            // does. If the table is empty it starts at 0, so the first step gets 1.
            decimal codProcesoPrestacionPension = await _contexto.ProcesoPrestacionPension_MPE.MaxAsync(x => (decimal?)x.CODPROCESOPRESTACIONPENSION) ?? 0;

            // The pre-increment gives the new row the previous maximum plus one; for example, a
            // maximum of 7 yields key 8.
            ProcesoPrestacionPension_MPE objProcesoPension = new ProcesoPrestacionPension_MPE
            {
                CODPROCESOPRESTACIONPENSION = ++codProcesoPrestacionPension,
                CODPRESTACION = codPrestacion,
                CODPROCESOPASO = codProcesoPaso,
                CODESTADOPRESTACION = codEstadoPrestacion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario,
                ESTADO = 1
            };
            // The insert is committed immediately by the SaveChangesAsync that follows, so each
            // call writes its own row and callers need no separate save.
            await _contexto.ProcesoPrestacionPension_MPE.AddAsync(objProcesoPension);
            await _contexto.SaveChangesAsync();
        }

    }
}
