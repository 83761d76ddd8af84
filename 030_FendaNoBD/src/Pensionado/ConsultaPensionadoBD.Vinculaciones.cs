using FendaNo.Modelo.FM;
using FendaNo.Modelo.Pensionado;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.BD.Pensionado;

/// <summary>
/// What NovPeriodicaPrc calls on ConsultaPensionadoBD (the pensioner's entitlements), written over the kept pensioner
/// context (ConsultaPensionadoBD.cs is of another version and stays out of the build).
/// </summary>
public partial class ConsultaPensionadoBD : BaseBD
{
    private readonly Contexto.PensionadoContexto _pensionadoContexto;

    public ConsultaPensionadoBD(Motor motor) : base(motor)
    {
        _pensionadoContexto = motor.PensionadoContexto;
    }

    /// <summary>
    /// Obtiene, desde el contexto de pensionado (EF), la lista de PensionadoInfo_M
    /// filtrando por tipo y número de documento (Metodo sincronizado)
    /// </summary>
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
        foreach (var vin in vinculaciones)
        {
            var info = CargarPensionadoInfo(vin.NUMVINCULACION);
            if (info != null)
                resultado.Add(info);
        }

        return resultado;
    }

    /// <summary>
    /// The entitlement (vinculación) of the pensioner with its state. The kept pensioner model links no benefit type to a
    /// vinculación, so CodTipoPrestacion and TipoPrestacion stay unset. Returns null when the number is not found.
    /// </summary>
    public PensionadoInfo_M CargarPensionadoInfo(decimal numVinculacion)
    {
        return (from v in _pensionadoContexto.Vinculacion_MPP
                join es in _pensionadoContexto.VinculacionEstado_MPP on v.CODVINCULACIONESTADO equals es.CODVINCULACIONESTADO into ess
                from es in ess.DefaultIfEmpty()
                where v.NUMVINCULACION == numVinculacion
                select new PensionadoInfo_M
                {
                    NumVinculacion = v.NUMVINCULACION,
                    CodEmpleado = v.CODEMPLEADO,
                    FechaIngresoEmpresa = v.FECHAINGRESOEMPRESA,
                    CodVinculacionEstado = v.CODVINCULACIONESTADO,
                    VinculacionEstado = es.VINCULACIONESTADO
                }).FirstOrDefault();
    }
}
