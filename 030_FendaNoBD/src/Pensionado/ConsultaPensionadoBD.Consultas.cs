using FendaNo.Modelo.PE;
using FendaNo.Modelo.Pensionado;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.Pensionado;

/// <summary>
/// Lo que ConsultaPensionadoPrc llama de ConsultaPensionadoBD, sobre el modelo de consulta que se construye
/// (ConsultaPensionadoBD.cs es de otra versión: su Prestacion_View tiene unos 30 miembros que este modelo no tiene y lee
/// PrestacionEstado_MPE, AuxilioSepelio_MPE y las vistas ConsultarPensionadoItem_M/ConsultarBeneficiariosV_M que ningún
/// contexto mapea). Liquidación, historias, actos y mesadas siguen sus consultas tal cual; la búsqueda lee las mismas
/// vistas V_CONSULTA_PENSIONADO(_BENEF) con SqlQuery (sin mapeo); prestación, datos personales y beneficiarios se leen
/// de las tablas que PEContexto ya mapea.
/// </summary>
public partial class ConsultaPensionadoBD
{
    private Contexto.PEContexto _PEcontexto => Motor.PEContexto;

    /// <summary>
    /// Consulta pensionados asociados a el contratista
    /// cuyos mieembros del grupo familiar tengan (pension o auxilio) en el estado seleccionado
    /// </summary>
    public async Task<List<ConsultarPensionadoItem_M>> CargarFiltroAsync(decimal codTipoDocumento, string numDocumento
        , List<decimal> pensionEstados, List<decimal> auxilioEstados)
    {
        var resultados = new List<List<ConsultarPensionadoItem_M>>
        {
            // Pensionados titulares
            await _pensionadoContexto.Database.SqlQuery<ConsultarPensionadoItem_M>($@"
                SELECT *  FROM V_CONSULTA_PENSIONADO p
                WHERE 
                   p.PrestacionClase IN ('PP')
                   AND p.CODTIPODOCUMENTO = {codTipoDocumento} AND p.NUMDOCUMENTO = {numDocumento}")
            .ToListAsync(),
              // Pensionados titulares
            await _pensionadoContexto.Database.SqlQueryRaw<ConsultarPensionadoItem_M>($@"
                SELECT *  FROM V_CONSULTA_PENSIONADO p
                WHERE 
                       p.PensionEstado IN ({ListaSql(pensionEstados)})
                   AND p.PrestacionClase IN ('PP')
                   AND p.CODTIPODOCUMENTO = {{0}} AND p.NUMDOCUMENTO = {{1}}", codTipoDocumento, numDocumento)
            .ToListAsync(),

            // Pensionados titulares beneficiario = 1
            await _pensionadoContexto.Database.SqlQuery<ConsultarPensionadoItem_M>($@"
                SELECT *  FROM V_CONSULTA_PENSIONADO_BENEF p
                WHERE 
                   p.PrestacionClase IN ('PP')
                   AND p.BENEFICIARIO = '1'
                   AND p.BENEFCODTIPODOCUMENTO = {codTipoDocumento} AND p.BENEFNUMDOCUMENTO = {numDocumento}")
            .ToListAsync(),
              // Pensionados titulares beneficiario = 1
            await _pensionadoContexto.Database.SqlQueryRaw<ConsultarPensionadoItem_M>($@"
                SELECT *  FROM V_CONSULTA_PENSIONADO_BENEF p
                WHERE 
                       p.PensionEstado IN ({ListaSql(pensionEstados)})
                   AND p.PrestacionClase IN ('PP')
                   AND p.BENEFICIARIO = '1'
                   AND p.BENEFCODTIPODOCUMENTO = {{0}} AND p.BENEFNUMDOCUMENTO = {{1}}", codTipoDocumento, numDocumento)
            .ToListAsync(),

            // Que tegan (pension o auxilio) en el estado seleccionado
            await _pensionadoContexto.Database.SqlQueryRaw<ConsultarPensionadoItem_M>($@"
                SELECT * 
                FROM V_CONSULTA_PENSIONADO p
                WHERE 
                      (p.AuxilioClase IN ('FO') AND p.AuxilioEstado  IN ({ListaSql(auxilioEstados)}))
                   OR (p.PrestacionClase IN ('PP') AND p.PensionEstado IN ({ListaSql(pensionEstados)}))")
                   .ToListAsync(),

            // Que tegan (pension o auxilio) en el estado seleccionado
            await _pensionadoContexto.Database.SqlQueryRaw<ConsultarPensionadoItem_M>($@"
                SELECT * 
                FROM V_CONSULTA_PENSIONADO_BENEF p
                WHERE 
                      (p.AuxilioClase IN ('AU','FO') AND p.AuxilioEstado  IN ({ListaSql(auxilioEstados)}))
                   OR (p.PrestacionClase IN ('PP','PS') AND p.PensionEstado IN ({ListaSql(pensionEstados)}))")
                   .ToListAsync()
        };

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
        return valores.Count == 0
            ? "NULL"
            : string.Join(",", valores.Select(v => v.ToString(System.Globalization.CultureInfo.InvariantCulture)));
    }

    /// <summary>
    /// Consulta para la informacion para liquidar la prestacion
    /// </summary>
    public async Task<List<Liquidacion_View>> ConsultarLiquidacion(decimal codPrestacion)
    {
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
    public async Task<List<HistoriaLaboral_View>> ConsultarHistoriaLaboral(decimal codEmpleado)
    {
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
    public async Task<List<HistoriaSalarial_View>> ConsultarHistoriaSalarial(decimal codEmpleado)
    {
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
    public async Task<ActoAdministrativo_View> ConsultarActoAdministrativoPension(decimal codPrestacion)
    {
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
    public async Task<ActoAdministrativo_View> ConsultarActoAdministrativoAuxilio(decimal codPrestacion)
    {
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
    /// Consulta los datos personales del pensionado/titular: el empleado de la prestación (PRESTACION_TPE) en la vista
    /// de empleados de PE. Esa vista no tiene dirección ni ciudad, que quedan sin valor.
    /// </summary>
    public async Task<DatosPersonales_View> ConsultarDatosPersonales(decimal codPrestacion)
    {
        return await _PEcontexto.Prestacion_MPE
            .Where(x => x.CODPRESTACION == codPrestacion)
            .Join(_PEcontexto.Empleado_MPE, p => p.CODEMPLEADO, e => e.CODEMPLEADO, (p, e) => e)
            .Select(e => new DatosPersonales_View
            {
                Nombres = e.NOMBRES,
                Apellidos = e.APELLIDOS,
                TipoDocumento = e.TIPODOCUMENTO,
                NumDocumento = e.NUMDOCUMENTO,
                Telefono = e.MOVIL,
                Email = e.EMAIL
            })
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// ConsultarPrestacionPension: la pensión de PRESTACIONPENSION_TPE con sus tipos, subtipo y trámite por nombre.
    /// Devuelve null si no existe.
    /// </summary>
    public async Task<Prestacion_View> ConsultarPrestacionPension(decimal codPrestacion, List<decimal> estadosNotificado)
    {
        var prestaciones = await _PEcontexto.PrestacionPension_MPE
            .Where(x => x.CODPRESTACION == codPrestacion)
            .Select(x => new
            {
                CodEstado = x.CODESTADOPRESTACIONPENSION,
                Prestacion = new Prestacion_View
                {
                    CodPrestacion = x.CODPRESTACION,
                    TipoPrestacion = _PEcontexto.TipoPension_MPE.Where(t => t.CODTIPOPENSION == x.CODTIPOPENSION).Select(t => t.TIPOPENSION).FirstOrDefault(),
                    SubTipoPrestacion = _PEcontexto.SubTipoPension_MPE.Where(t => t.CODSUBTIPOPENSION == x.CODSUBTIPOPENSION).Select(t => t.SUBTIPOPENSION).FirstOrDefault(),
                    TipoTramite = _PEcontexto.TipoTramitePension_MPE.Where(t => t.CODTIPOTRAMITEPENSION == x.CODTIPOTRAMITEPENSION).Select(t => t.TIPOTRAMITEPENSION).FirstOrDefault(),
                    FechaSolicitud = x.FECHASOLICITUD,
                    NumRadicado = x.NUMERORADICADO,
                    FechaRadicado = x.FECHARADICADO,
                    FechaEfectividad = x.FECHAEFECTIVIDAD,
                    FechaStatus = x.FECHASTATUS
                }
            })
            .OrderBy(x => x.Prestacion.CodPrestacion)
            .ToListAsync();

        // Estados de notificados; luego Prestacion Definitiva (200029), Autorizada en Firme (200028); si no, la primera
        return (prestaciones.FirstOrDefault(x => estadosNotificado.Contains(x.CodEstado))
            ?? prestaciones.FirstOrDefault(x => x.CodEstado == 200029)
            ?? prestaciones.FirstOrDefault(x => x.CodEstado == 200028)
            ?? prestaciones.FirstOrDefault())?.Prestacion;
    }

    /// <summary>
    ///  Prestacion por codigo de prestacion: el auxilio de AUXILIO_TPE con tipo y trámite por nombre, solo si su estado es
    ///  notificado, 200029, 200028 o 200041; si no, null.
    /// </summary>
    public async Task<Prestacion_View> ConsultarPrestacionAuxilio(decimal codPrestacion, List<decimal> estadosNotificado)
    {
        var prestaciones = await _PEcontexto.Auxilio_MPE
            .Where(x => x.CODPRESTACION == codPrestacion)
            .Select(x => new
            {
                CodEstado = x.CODESTADOPRESTACION,
                Prestacion = new Prestacion_View
                {
                    CodPrestacion = x.CODPRESTACION,
                    TipoPrestacion = _PEcontexto.TipoPrestacionAuxilio_MPE.Where(t => t.CODTIPOPRESTACION == x.CODTIPOPRESTACION).Select(t => t.TIPOPRESTACION).FirstOrDefault(),
                    SubTipoPrestacion = _PEcontexto.TipoPrestacionAuxilio_MPE.Where(t => t.CODTIPOPRESTACION == x.CODSUBTIPOPRESTACION).Select(t => t.TIPOPRESTACION).FirstOrDefault(),
                    TipoTramite = _PEcontexto.TipoTramiteAuxilio_MPE.Where(t => t.CODTIPOTRAMITE == x.CODTIPOTRAMITE).Select(t => t.TIPOTRAMITE).FirstOrDefault(),
                    FechaSolicitud = x.FECHAINICIOSOLICITUD,
                    NumRadicado = x.NUMRADICADO,
                    FechaRadicado = x.FECHARADICADO
                }
            })
            .OrderBy(x => x.Prestacion.CodPrestacion)
            .ToListAsync();

        return (prestaciones.FirstOrDefault(x => estadosNotificado.Contains(x.CodEstado))
            ?? prestaciones.FirstOrDefault(x => x.CodEstado == 200029)
            ?? prestaciones.FirstOrDefault(x => x.CodEstado == 200028)
            ?? prestaciones.FirstOrDefault(x => x.CodEstado == 200041))?.Prestacion;
    }

    /// <summary>
    /// Consulta los beneficiarios asociados a la prestacion/pension (PENSIONBENEFICIARIO_TPE)
    /// </summary>
    public async Task<List<BeneficiarioItem_M>> ConsultarBeneficiariosPension(decimal codPrestacion)
    {
        return await _PEcontexto.PensionBeneficiario_MPE
            .Where(b => b.CODPRESTACION == codPrestacion)
            .Select(b => new BeneficiarioItem_M
            {
                NombreCompleto = b.NOMBRECOMPLETO,
                TipoDocumento = _PEcontexto.TipoDocumento_MPP.Where(t => t.CODTIPODOCUMENTO == b.CODTIPODOCUMENTO).Select(t => t.TIPODOCUMENTO).FirstOrDefault(),
                NumDocumento = b.NUMDOCUMENTO,
                Parentesco = _PEcontexto.Parentesco_MPP.Where(t => t.CODPARENTESCO == b.CODPARENTESCO).Select(t => t.PARENTESCO).FirstOrDefault(),
                FechaNacimiento = b.FECHANACIMIENTO
            })
            .ToListAsync();
    }

    /// <summary>
    /// Consulta los beneficiarios asociados a la prestacion/auxilio (AUXILIOBENEFICIARIO_TPE)
    /// </summary>
    public async Task<List<BeneficiarioItem_M>> ConsultarBeneficiariosAuxilio(decimal codPrestacion)
    {
        return await _PEcontexto.AuxilioBeneficiario_MPE
            .Where(b => b.CODPRESTACION == codPrestacion)
            .Select(b => new BeneficiarioItem_M
            {
                NombreCompleto = b.NOMBRECOMPLETO,
                TipoDocumento = _PEcontexto.TipoDocumento_MPP.Where(t => t.CODTIPODOCUMENTO == b.CODTIPODOCUMENTO).Select(t => t.TIPODOCUMENTO).FirstOrDefault(),
                NumDocumento = b.NUMDOCUMENTO,
                Parentesco = _PEcontexto.Parentesco_MPP.Where(t => t.CODPARENTESCO == b.CODPARENTESCO).Select(t => t.PARENTESCO).FirstOrDefault(),
                FechaNacimiento = b.FECHANACIMIENTO
            })
            .ToListAsync();
    }

    /// <summary>
    /// Consulta la mesada reconocida 
    /// </summary>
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
    public async Task<List<Mesada_Item>> ConsultarPrestacionMesadas(decimal codPrestacion, List<string> conceptos)
    {
        var prestacion = await _PEcontexto.PrestacionPension_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);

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
}
