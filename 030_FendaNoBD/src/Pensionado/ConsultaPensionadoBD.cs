/*
 * Reads pension and funeral-aid data through two Entity Framework contexts that come from the same
 * Motor. The PE context holds the benefit, employee, state, factor and consolidated-history sets.
 * The pensioner context holds linkage, payroll, concept and the V_CONSULTA views. The search
 * method runs six SQL view queries in turn and merges them by benefit code. The detail methods
 * look up one benefit code and project joined rows into view models. When data spans both
 * contexts, the code loads rows from the PE context, collects their linkage numbers, queries the
 * pensioner context with them and joins the two result sets in memory.
 */
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Pensionado;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.Pensionado;

public partial class ConsultaPensionadoBD : BaseBD
{
    /// <summary>
    /// Source for every query against the _MPE sets and the consolidated job and salary histories.
    /// </summary>
    private readonly Contexto.PEContexto _PEcontexto;
    /// <summary>
    /// Source for the V_CONSULTA views, beneficiary views, linkage rows and payroll liquidation
    /// rows.
    /// </summary>
    private readonly Contexto.PensionadoContexto _pensionadoContexto;

    /// <summary>
    /// Both contexts are taken from the Motor passed in, so they share its lifetime; nothing in
    /// this class disposes them.
    /// </summary>
    public ConsultaPensionadoBD(Motor motor) : base(motor)
    {
        // Kept in fields so every query method reuses the same context instances instead of
        // reaching back into the Motor.
        _PEcontexto = motor.PEContexto;
        _pensionadoContexto = motor.PensionadoContexto;
    }

    /// <summary>
    /// Consulta pensionados asociados a el contratista
    /// cuyos mieembros del grupo familiar tengan (pension o auxilio) en el estado seleccionado
    /// </summary>
    /// <param name="codTipoDocumento"></param>
    /// <param name="numDocumento"></param>
    /// <param name="pensionEstados"></param>
    /// <param name="auxilioEstados"></param>
    /// <returns></returns>
    public async Task<List<ConsultarPensionadoItem_M>> CargarFiltroAsync(decimal codTipoDocumento, string numDocumento
        , List<decimal> pensionEstados, List<decimal> auxilioEstados)
    {
        // The six queries run one after another, because each await completes before the next
        // starts; EF Core does not allow overlapping operations on one context. The first four are
        // filtered by the document given, either as titular (V_CONSULTA_PENSIONADO) or as
        // beneficiary flagged '1' (V_CONSULTA_PENSIONADO_BENEF). The last two have no document
        // filter and return every row whose pension or aid state is in the lists. In the
        // FromSqlRaw strings, the interpolated string turns {{0}} and {{1}} into literal {0} and
        // {1}, which EF binds to codTipoDocumento and numDocumento as parameters. The state lists
        // are pasted into the text through ListaSql.
        var resultados = new List<List<ConsultarPensionadoItem_M>>
        {
            // Pensionados titulares
            await _pensionadoContexto.ConsultarPensionadoItem_M
            .FromSqlInterpolated($@"
                SELECT *  FROM V_CONSULTA_PENSIONADO p
                WHERE 
                   p.PrestacionClase IN ('PP')
                   AND p.CODTIPODOCUMENTO = {codTipoDocumento} AND p.NUMDOCUMENTO = {numDocumento}")
            .ToListAsync(),
              // Pensionados titulares
            await _pensionadoContexto.ConsultarPensionadoItem_M
            .FromSqlRaw($@"
                SELECT *  FROM V_CONSULTA_PENSIONADO p
                WHERE 
                       p.PensionEstado IN ({ListaSql(pensionEstados)})
                   AND p.PrestacionClase IN ('PP')
                   AND p.CODTIPODOCUMENTO = {{0}} AND p.NUMDOCUMENTO = {{1}}", codTipoDocumento, numDocumento)
            .ToListAsync(),

            // Pensionados titulares beneficiario = 1
            await _pensionadoContexto.ConsultarPensionadoItem_M
            .FromSqlInterpolated($@"
                SELECT *  FROM V_CONSULTA_PENSIONADO_BENEF p
                WHERE 
                   p.PrestacionClase IN ('PP')
                   AND p.BENEFICIARIO = '1'
                   AND p.BENEFCODTIPODOCUMENTO = {codTipoDocumento} AND p.BENEFNUMDOCUMENTO = {numDocumento}")
            .ToListAsync(),
              // Pensionados titulares beneficiario = 1
            await _pensionadoContexto.ConsultarPensionadoItem_M
            .FromSqlRaw($@"
                SELECT *  FROM V_CONSULTA_PENSIONADO_BENEF p
                WHERE 
                       p.PensionEstado IN ({ListaSql(pensionEstados)})
                   AND p.PrestacionClase IN ('PP')
                   AND p.BENEFICIARIO = '1'
                   AND p.BENEFCODTIPODOCUMENTO = {{0}} AND p.BENEFNUMDOCUMENTO = {{1}}", codTipoDocumento, numDocumento)
            .ToListAsync(),

            // Que tegan (pension o auxilio) en el estado seleccionado
            await _pensionadoContexto.ConsultarPensionadoItem_M
            .FromSqlRaw($@"
                SELECT * 
                FROM V_CONSULTA_PENSIONADO p
                WHERE 
                      (p.AuxilioClase IN ('FO') AND p.AuxilioEstado  IN ({ListaSql(auxilioEstados)}))
                   OR (p.PrestacionClase IN ('PP') AND p.PensionEstado IN ({ListaSql(pensionEstados)}))")
                   .ToListAsync(),

            // Que tegan (pension o auxilio) en el estado seleccionado
            await _pensionadoContexto.ConsultarPensionadoItem_M
            .FromSqlRaw($@"
                SELECT * 
                FROM V_CONSULTA_PENSIONADO_BENEF p
                WHERE 
                      (p.AuxilioClase IN ('AU','FO') AND p.AuxilioEstado  IN ({ListaSql(auxilioEstados)}))
                   OR (p.PrestacionClase IN ('PP','PS') AND p.PensionEstado IN ({ListaSql(pensionEstados)}))")
                   .ToListAsync()
        };

        // The six lists are flattened in the order they were built, and the first row per
        // CodPrestacion is kept. For example, if benefit 10 comes back from the first query and
        // again from the fifth, the row from the first query is returned. Rows from later queries
        // only appear for benefit codes that earlier queries did not return.
        return resultados
            .SelectMany(x => x)
            .GroupBy(x => x.CodPrestacion)
            .Select(g => g.First())
            .ToList();
    }

    /// <summary>
    /// Lista de estados como literales numericos para una clausula IN
    /// </summary>
    private static string ListaSql(List<decimal> valores)
    {
        // An empty list becomes NULL, so the clause reads IN (NULL), which matches no row in SQL.
        // A condition built on an empty list therefore filters everything out instead of producing
        // invalid SQL. The invariant culture keeps the decimal point a dot. For example, {1, 2.5}
        // gives "1,2.5", whereas a culture that writes 2,5 would split that value into two list
        // items.
        return valores.Count == 0
            ? "NULL"
            : string.Join(",", valores.Select(v => v.ToString(CultureInfo.InvariantCulture)));
    }

    /// <summary>
    /// Consulta para la informacion para liquidar la prestacion
    /// </summary>
    /// <param name="codPrestacion"></param>
    /// <returns></returns>
    public async Task<List<Liquidacion_View>> ConsultarLiquidacion(decimal codPrestacion)
    {
        // This is an inner join, so liquidation detail rows whose CODFACTOR has no factor row are
        // left out. No ordering is applied. The method gives an empty list when the benefit has no
        // detail rows.
        return await _PEcontexto.PrestacionLiquidacionDet_MPE
                .Join(_PEcontexto.PrestacionFactor_MPE
                    , pl => pl.CODFACTOR, pf => pf.CODFACTOR, (pl, pf) => new { pl, pf })
                .Where(x => x.pl.CODPRESTACION == codPrestacion)
                .Select(x => new Liquidacion_View
                {
                    CodFactor = x.pl.CODFACTOR,
                    Valor = x.pl.VALOR,
                    Factor = x.pf.FACTOR,
                })
                .ToListAsync();
    }

    /// <summary>
    /// Consulta la historia laboral
    /// </summary>
    /// <param name="codEmpleado"></param>
    /// <returns></returns>
    public async Task<List<HistoriaLaboral_View>> ConsultarHistoriaLaboral(decimal codEmpleado)
    {
        // Each consolidated job-history row for the employee is paired with its entity name by
        // CODENTIDAD. Rows whose entity is missing are dropped by the inner join. Order is
        // whatever the database returns.
        return await _PEcontexto.HistoriaLabConsolidada_MPP
            .Join(_PEcontexto.Entidad_MH, h => h.CODENTIDAD, e => e.CODENTIDAD, (h, e) => new { h, e })
            .Where(x => x.h.CODEMPLEADO == codEmpleado)
            .Select(h => new HistoriaLaboral_View
            {
                Entidad = h.e.ENTIDAD,
                FechaIni = h.h.FECHAINI,
                FechaFin = h.h.FECHAFIN,
                Novedad = h.h.NOVEDAD,
                Basico = h.h.BASICO
            })
            .ToListAsync();
    }

    /// <summary>
    /// Consulta la historia salarial
    /// </summary>
    /// <param name="codEmpleado"></param>
    /// <returns></returns>
    public async Task<List<HistoriaSalarial_View>> ConsultarHistoriaSalarial(decimal codEmpleado)
    {
        // This works like the job history, but with one row per salary concept line. Concept code,
        // name, type, value and base are copied as stored, and nothing is summed.
        return await _PEcontexto.HistoriaSalConsolidada_MPP
            .Join(_PEcontexto.Entidad_MH, h => h.CODENTIDAD, e => e.CODENTIDAD, (h, e) => new { h, e })
            .Where(x => x.h.CODEMPLEADO == codEmpleado)
            .Select(h => new HistoriaSalarial_View
            {
                Entidad = h.e.ENTIDAD,
                FechaIni = h.h.FECHAINI,
                FechaFin = h.h.FECHAFIN,
                Codconcepto = h.h.CODCONCEPTO,
                Concepto = h.h.CONCEPTO,
                Valor = h.h.VALOR,
                Basico = h.h.BASICO,
                TipoConcepto = h.h.TIPOCONCEPTO
            })
            .ToListAsync();
    }

    /// <summary>
    /// Consulta si la prestacion tiene algun acto administrativo
    /// </summary>
    /// <param name="codPrestacion"></param>
    /// <returns></returns>
    public async Task<ActoAdministrativo_View> ConsultarActoAdministrativoPension(decimal codPrestacion)
    {
        // Ordering by CodActo and taking the last row returns the act with the highest code for
        // the benefit, or null when the benefit has no pension act.
        return await _PEcontexto.PensionActo_MPE
            .Where(a => a.CODPRESTACION == codPrestacion)
            .Select(a => new ActoAdministrativo_View
            {
                CodActo = a.CODPENSIONACTO,
                CodPeticion = a.CODPETICION,
                ArchivoOriginal = a.NOMBREARCHIVOORIGINAL,
                ArchivoNombre = a.NOMBREARCHIVO,
                Ruta = a.RUTA
            })
            .OrderBy(x => x.CodActo)
            .LastOrDefaultAsync();
    }

    /// <summary>
    /// Consulta si la prestacion tiene algun acto administrativo
    /// </summary>
    /// <param name="codPrestacion"></param>
    /// <returns></returns>
    public async Task<ActoAdministrativo_View> ConsultarActoAdministrativoAuxilio(decimal codPrestacion)
    {
        // This mirrors the pension act lookup but reads the aid act set: it returns the aid act
        // with the highest CODAUXILIOACTO, or null.
        return await _PEcontexto.AuxilioActo_MPE
            .Where(a => a.CODPRESTACION == codPrestacion)
            .Select(a => new ActoAdministrativo_View
            {
                CodActo = a.CODAUXILIOACTO,
                CodPeticion = a.CODPETICION,
                ArchivoOriginal = a.NOMBREARCHIVOORIGINAL,
                ArchivoNombre = a.NOMBREARCHIVO,
                Ruta = a.RUTA
            })
            .OrderBy(x => x.CodActo)
            .LastOrDefaultAsync();
    }

    /// <summary>
    /// Consulta los datos personales del pensionado/titular
    /// </summary>
    /// <param name="codPrestacion"></param>
    /// <returns></returns>
    public async Task<DatosPersonales_View> ConsultarDatosPersonales(decimal codPrestacion)
    {
        // Only CodPrestacion is filled; the cast takes CODPRESTACION as decimal. The method
        // returns null when no pension row has that code, so callers can use it as an existence
        // check.
        return await _PEcontexto.PrestacionPension_MPE
            .Where(x => x.CODPRESTACION == codPrestacion)
            .Select(x => new DatosPersonales_View
            {
                CodPrestacion = (decimal)x.CODPRESTACION,
            })
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// ConsultarPrestacionPension
    /// </summary>
    /// <param name="codPrestacion"></param>
    /// <param name="estadosNotificado"></param>
    /// <returns></returns>
    public async Task<Prestacion_View> ConsultarPrestacionPension(decimal codPrestacion, List<decimal> estadosNotificado)
    {
        // The pension row is inner-joined to its employee, to its current state and again to the
        // state table through CODESTADO_ANT. A row drops out if any of the three matches is
        // missing, including the previous state.
        var prestacionesPE = await _PEcontexto.PrestacionPension_MPE
            .Where(x => x.CODPRESTACION == codPrestacion)
                .Join(_PEcontexto.Empleado_MPE, p => p.CODEMPLEADO, c => c.CODEMPLEADO, (p, c) => new { p, c })
                .Join(_PEcontexto.PrestacionEstado_MPE, x => x.p.CODESTADO, ee => ee.CODESTADO, (x, ee) => new { x.p, x.c, ee })
                .Join(_PEcontexto.PrestacionEstado_MPE, x => x.p.CODESTADO_ANT, ea => ea.CODESTADO, (x, ea) => new { x.p, x.c, x.ee, ea })
                .ToListAsync();

        // Linkage rows live in the other context and cannot be joined in the same query. Their
        // distinct numbers are collected so that Contains can become a single IN filter.
        var numVinculaciones = prestacionesPE.Select(x => x.p.NUMVINCULACIONREF).Distinct().ToList();
        // This query has a single round trip. If no pension rows were found, the number list is
        // empty and nothing matches.
        var vinculaciones = await _pensionadoContexto.Vinculacion_MPP
            .Where(v => numVinculaciones.Contains(v.NUMVINCULACION))
            .ToListAsync();

        // The in-memory join keeps only rows whose linkage was found, and it repeats a row once
        // for each matching linkage. All rows share the requested benefit code, so the stable
        // OrderBy keeps them in join order.
        var prestaciones = prestacionesPE
                .Join(vinculaciones, x => x.p.NUMVINCULACIONREF, v => v.NUMVINCULACION, (x, v) => new { x.p, v, x.c, x.ee, x.ea })
                .Select(x => new Prestacion_View
                {
                    CodPrestacion = x.p.CODPRESTACION,
                    CodPeticion = x.p.CODPETICION,
                    CodTipoPresentacion = x.p.CODTIPOPRESENTACION,
                    TipoPresentacion = x.p.TIPOPRESENTACION,
                    CodTipoRadicado = x.p.CODTIPORADICADO,
                    TipoRadicado = x.p.TIPORADICADO,
                    ClasePersona = x.p.CLASEPERSONA,

                    NumVinculacion = x.v.NUMVINCULACION,
                    CedulaPensionado = x.v.CEDULA,
                    NombrePensionado = x.v.NOMBREPLANO,
                    NombreCorto = x.v.NOMBRECORTO,
                    CodProvincia = x.v.CODPROVINCIAPAGO,
                
                    CodEmpleado = x.c.CODEMPLEADO,
                    CodTipoDocumento = x.c.CODTIPODOCUMENTO,
                    Sexo = x.c.SEXO,
                    TipoDocumento = x.c.TIPODOCUMENTO,
                    FormaPago = x.c.FORMAPAGO,
                    NumDocumento = x.c.NUMDOCUMENTO,
                    FechaNacimiento = x.c.FECHANAC,
                    Email = x.c.EMAIL,

                    
                    CodEstado = x.p.CODESTADO,
                    NombreEstado = x.ee.ESTADO,
                    DescripcionEstado = x.ee.DESCRIPCION,

                    CodEstadoAnt = x.p.CODESTADO_ANT,
                    NombreEstadoAnt = x.ea.ESTADO,


                    FechaRadicado = x.p.FECHARADICADO,
                    NumRadicado = x.p.NUMRADICADO,
                    ObservacionTipoRadicado = x.p.OBSERVACIONTIPORADICADO,

                    NumDocumentoGrupoFamI = x.c.NUMDOCUMENTO,

                    ConceptoLiquidaMesada = x.p.DEVENGOS,
                    ConceptoLiquidaAuxilio = x.p.AUXILIO,
                    EsCompartida = x.p.ESCOMPARTIDA,
                    MesadaDevengo = x.p.MESADADEVENGO,

                    AuditoriaProgramaMod = x.p.AUDITORIAPROGRAMAMOD
                })
                .OrderBy(x => x.CodPrestacion)                
                .ToList();

        // Estados de notificados
        var prestacionNotificado = prestaciones.Where(x => estadosNotificado.Contains(x.CodEstado)).FirstOrDefault();
        // The selection runs in priority order: a row in any caller-supplied notified state wins
        // first, then state 200029, then state 200028, then the first row.
        if (prestacionNotificado != null)
        {            
            return prestacionNotificado;
        } 

        // Prestacion Definitiva
        var prestacionDefinitiva = prestaciones.Where(x => x.CodEstado == 200029).FirstOrDefault();
        // This check is reached only when no row is in a notified state.
        if (prestacionDefinitiva != null)
        {
            return prestacionDefinitiva;
        }

        // Prestacion Autorizada en Firme
        var prestacionFirme = prestaciones.Where(x => x.CodEstado == 200028).FirstOrDefault();
        // This is the last specific state checked before falling back to the first row, which is
        // null when the list is empty.
        if (prestacionFirme != null)
        {
            return prestacionFirme;
        }


        // Obtener la prestacion mas reciente
        return prestaciones.FirstOrDefault();
    }

    /// <summary>
    ///  Prestacion por codigo de prestacion
    /// </summary>
    /// <param name="codPrestacion"></param>
    /// <param name="estadosNotificado"></param>
    /// <returns></returns>
    public async Task<Prestacion_View> ConsultarPrestacionAuxilio(decimal codPrestacion, List<decimal> estadosNotificado)
    {
        // Only aid rows with CODTIPORADICADO 3 are read. The state is joined only once, so
        // CodEstadoAnt and NombreEstadoAnt keep their defaults in the resulting views.
        var prestacionesPE = await _PEcontexto.AuxilioSepelio_MPE
            .Where(x => x.CODPRESTACION == codPrestacion && x.CODTIPORADICADO == 3)  // Funerario
                .Join(_PEcontexto.Empleado_MPE, p => p.CODEMPLEADO, c => c.CODEMPLEADO, (p, c) => new { p, c })
                .Join(_PEcontexto.PrestacionEstado_MPE, x => x.p.CODESTADO, ee => ee.CODESTADO, (x, ee) => new { x.p, x.c, ee })
                .ToListAsync();

        // This uses the same two-context pattern as the pension lookup: collect the distinct
        // linkage numbers, then load those linkage rows separately.
        var numVinculaciones = prestacionesPE.Select(x => x.p.NUMVINCULACIONREF).Distinct().ToList();
        var vinculaciones = await _pensionadoContexto.Vinculacion_MPP
            .Where(v => numVinculaciones.Contains(v.NUMVINCULACION))
            .ToListAsync();

        // Aid rows fill the mesada and sharing fields with fixed values: empty strings and
        // MesadaDevengo 2. They do not read these from the row.
        var prestaciones = prestacionesPE
                .Join(vinculaciones, x => x.p.NUMVINCULACIONREF, v => v.NUMVINCULACION, (x, v) => new { x.p, v, x.c, x.ee })
                .Select(x => new Prestacion_View
                {
                    CodPrestacion = x.p.CODPRESTACION,
                    CodPeticion = x.p.CODPETICION,
                    CodTipoPresentacion = x.p.CODTIPOPRESENTACION,
                    TipoPresentacion = x.p.TIPOPRESENTACION,
                    CodTipoRadicado = x.p.CODTIPORADICADO,
                    TipoRadicado = x.p.TIPORADICADO,
                    ClasePersona = x.p.CLASEPERSONA,

                    NumVinculacion = x.v.NUMVINCULACION,
                    CedulaPensionado = x.v.CEDULA,
                    NombrePensionado = x.v.NOMBREPLANO,
                    NombreCorto = x.v.NOMBRECORTO,
                    CodProvincia = x.v.CODPROVINCIAPAGO,
                   

                    CodEmpleado = x.c.CODEMPLEADO,
                    CodTipoDocumento = x.c.CODTIPODOCUMENTO,
                    Sexo = x.c.SEXO,
                    TipoDocumento = x.c.TIPODOCUMENTO,
                    FormaPago = x.c.FORMAPAGO,
                    NumDocumento = x.c.NUMDOCUMENTO,
                    FechaNacimiento = x.c.FECHANAC,
                    Email = x.c.EMAIL,

                    CodEstado = x.p.CODESTADO,
                    NombreEstado = x.ee.ESTADO,
                    DescripcionEstado = x.ee.DESCRIPCION,

                    FechaRadicado = x.p.FECHARADICADO,
                    NumRadicado = x.p.NUMRADICADO,
                    ObservacionTipoRadicado = x.p.OBSERVACIONTIPORADICADO,

                    NumDocumentoGrupoFamI = x.c.NUMDOCUMENTO,

                    ConceptoLiquidaMesada = "",
                    ConceptoLiquidaAuxilio = "",
                    EsCompartida = "",
                    MesadaDevengo = 2,

                    AuditoriaProgramaMod = x.p.AUDITORIAPROGRAMAMOD
                })
                .OrderBy(x => x.CodPrestacion)
                .ToList();

        // Estados de notificados
        var prestacionNotificado = prestaciones.Where(x => estadosNotificado.Contains(x.CodEstado)).FirstOrDefault();
        // The priority is the same as for pensions: notified states first, then 200029, then
        // 200028.
        if (prestacionNotificado != null)
        {
            return prestacionNotificado;
        }

        // Prestacion Definitiva
        var prestacionDefinitiva = prestaciones.Where(x => x.CodEstado == 200029).FirstOrDefault();
        if (prestacionDefinitiva != null)
        {
            return prestacionDefinitiva;
        }

        // Prestacion Autorizada en Firme
        var prestacionFirme = prestaciones.Where(x => x.CodEstado == 200028).FirstOrDefault();
        if (prestacionFirme != null)
        {
            return prestacionFirme;
        }

        // Unlike the pension lookup, the fallback accepts only state 200041. An aid whose rows are
        // all in other states returns null.
        return prestaciones.Where(x => x.CodEstado == 200041).FirstOrDefault();
    }

    /// <summary>
    /// Consulta los beneficiarios asociados a la prestacion/pension
    /// </summary>
    /// <param name="codPrestacion"></param>
    /// <returns></returns>
    public async Task<List<BeneficiarioItem_M>> ConsultarBeneficiariosPension(decimal codPrestacion)
    {
        // FromSqlInterpolated sends codPrestacion as a parameter. The view rows are returned
        // unfiltered and unsorted.
        return await _pensionadoContexto.ConsultarBeneficiariosV_M
            .FromSqlInterpolated($@"
                SELECT * 
                FROM V_CONSULTAR_BENEFICIARIOS_PEN g
                WHERE g.CODPRESTACION = {codPrestacion}")
            .ToListAsync();
    }

    /// <summary>
    /// Consulta los beneficiarios asociados a la prestacion/auxilio
    /// </summary>
    /// <param name="codPrestacion"></param>
    /// <returns></returns>
    public async Task<List<BeneficiarioItem_M>> ConsultarBeneficiariosAuxilio(decimal codPrestacion)
    {
        // This matches the pension beneficiary query but reads the aid beneficiary view.
        return await _pensionadoContexto.ConsultarBeneficiariosV_M
            .FromSqlInterpolated($@"
                SELECT * 
                FROM V_CONSULTAR_BENEFICIARIOS_AUX g
                WHERE g.CODPRESTACION = {codPrestacion}")
            .ToListAsync();
    }

    /// <summary>
    /// Consulta la mesada reconocida 
    /// </summary>
    /// <param name="codPrestacion"></param>
    /// <returns></returns>
    public async Task<decimal?> ConsultarPrestacionMesadaReconocida(decimal codPrestacion)
    {
        // Seleccionar la prestacion
        var prestacion = await _PEcontexto.PrestacionPension_MPE
            .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);

        // Tipo de regstro de la mesada
        var tipoReg = new List<decimal> { 1, 2 };

        // Detalles de la vinculacion con la fecha inicial mas reciente
        var detalles = await _pensionadoContexto.Vinculacion_MPP
            .Join(_pensionadoContexto.VinculacionDet_MPP, v => v.NUMVINCULACION, vd => vd.NUMVINCULACION, (v, vd) => new { v, vd })
            .Where(x => x.v.NUMVINCULACION == prestacion.NUMVINCULACIONREF
                && tipoReg.Contains(x.vd.TIPOREG)
                && x.vd.FECHAINI != null
                && x.vd.FECHAINI == _pensionadoContexto.VinculacionDet_MPP
                    .Where(d => d.NUMVINCULACION == x.vd.NUMVINCULACION && tipoReg.Contains(d.TIPOREG) && d.FECHAINI != null)
                    .Max(d => d.FECHAINI))
            .Select(x => x.vd)
            .OrderByDescending(x => x.FECHAINI)
            .ToListAsync();

        // Retornar mesada
        return detalles.FirstOrDefault()?.BASICO;
    }

    /// <summary>
    /// Consulta las mesadas de la prestacion por concepto y periodo
    /// </summary>
    /// <returns></returns>
    public async Task<List<Mesada_Item>> ConsultarPrestacionMesadas(decimal codPrestacion, List<string> conceptos)
    {
        // The benefit is loaded only for NUMVINCULACIONREF, which limits the payroll rows to its
        // linkage.
        var prestacion = await _PEcontexto.PrestacionPension_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);

        // Only liquidation rows in state H whose concept is in the list are kept, and each is
        // paired with its concept name. Rows of class RI are negated before summing. The rows are
        // then grouped by concept, employee, linkage and month, and their values are added. For
        // example, two rows in the same month, one worth 100 and one worth 20 of class RI, sum to
        // 100 + (−20) = 80.
        var resultado = await _pensionadoContexto.Liquidacion_MCL.Join(_pensionadoContexto.Concepto_MCL, l => l.CODCONCEPTO, c => c.CODCONCEPTO, (l, c) => new { l, c })
                .Where(x => x.l.NUMVINCULACION == prestacion.NUMVINCULACIONREF
                    && conceptos.Contains(x.l.CODCONCEPTO)
                    && x.l.ESTADO == "H")
                .Select(x => new Mesada_Item
                {
                    CodConcepto = x.l.CODCONCEPTO,
                    Concepto = x.c.CONCEPTO,
                    CodEmpleado = x.l.CODEMPLEADO,
                    NumVinculacion = x.l.NUMVINCULACION,
                    Periodo = x.l.FECHA.ToString("yyyy-MM"),
                    Valor = x.l.CLASECONCEPTO == "RI" ? x.l.VALOR * -1 : x.l.VALOR
                }).ToListAsync();

        // Sumar por concepto y por periodo 
        return [.. resultado.GroupBy(x => new { x.CodConcepto, x.Concepto, x.CodEmpleado, x.NumVinculacion, x.Periodo })
            .Select(y => new Mesada_Item
            {
                CodConcepto = y.Key.CodConcepto,
                Concepto = y.Key.Concepto,
                CodEmpleado = y.Key.CodEmpleado,
                NumVinculacion = y.Key.NumVinculacion,
                Periodo = y.Key.Periodo,
                Valor = y.Sum(z => z.Valor),
            })];
    }

    /// <summary>
    /// Obtiene, desde el contexto de pensionado (EF), la lista de PensionadoInfo_M
    /// filtrando por tipo y número de documento (Metodo sincronizado)
    /// </summary>
    /// <param name="codTipoDocumento">
    /// Código del tipo de documento del contratista
    /// </param>
    /// <param name="numeroDocumento">
    /// Número de documento del contratista
    /// </param>
    /// <returns>
    /// Lista de PensionadoInfo_M que cumplen la condición
    /// </returns>
    public List<PensionadoInfo_M> CargarPensionadoInfoLista(
        decimal codTipoDocumento,
        string numeroDocumento)
    {
        // Combina las entidades Empleado y Vinculación,
        // filtra por los datos del documento y obtiene la lista de vinculaciones
        var vinculaciones = _pensionadoContexto.Empleado_MPP
            .Join(
                _pensionadoContexto.Vinculacion_MPP,
                e => e.CODEMPLEADO,
                v => v.CODEMPLEADO,
                (e, v) => new { e, v }
            )
            .Where(x =>
                x.e.CODTIPODOCUMENTO == codTipoDocumento &&
                x.e.NUMDOCUMENTO == numeroDocumento
            )
            .Select(x => x.v)
            .ToList() ?? new List<Vinculacion_MPP>();

        // Para cada vinculación, genera un PensionadoInfo_M usando CargarPensionadoInfo()
        var resultado = new List<PensionadoInfo_M>();
        // CargarPensionadoInfo is called once for each linkage of the employee, so the work grows
        // with the number of linkages found.
        foreach (var vin in vinculaciones)
        {
            var info = CargarPensionadoInfo(vin.NUMVINCULACION);
            // Null results are skipped, so the returned list can be shorter than the number of
            // linkages.
            if (info != null)
                resultado.Add(info);
        }

        // The results keep the order of the linkage query and are empty when the document matches
        // no employee.
        return resultado;
    }


}
