/*
 * Maps a NuevoAcrecimientoViewModel onto a new Acrecimientos_MPP, filling empty optional inputs
 * with defaults and stamping the creation time.
 */
using EvbeLio.PP.Modelo;
using System;

namespace EvbeLio.PP.Modelo
{
    public static class AcrecimientoExtensions
    {
        public static Acrecimientos_MPP ConvertirAModelo(this NuevoAcrecimientoViewModel modelo)
        {
            // A missing FechaInicial becomes DateTime.MinValue and missing percentages become 0,
            // so the result never carries nulls in those fields. For example, PorcentajeActual
            // null and PorcentajeAcrecentar 25 give PORCENTAJEANTERIOR 0 and PORCENTAJEAPLICADO
            // 25. FECHACREACION takes local DateTime.Now, CONFIRMADO starts as "N", and the
            // confirmation fields and CODPENSIONDOCUMENTO start null.
            var resultado = new Acrecimientos_MPP
            {
                NUMVINCULACION = modelo.NumVinculacion,
                CODEMPLEADO = modelo.CodEmpleado,
                CODMOTIVOACRECIMIENTO = modelo.CodMotivoAcrecimiento,
                CODNOVEDAD = modelo.CodNovedad,
                FECHAINI = modelo.FechaInicial ?? DateTime.MinValue,
                FECHAFIN = modelo.FechaFinal,
                PORCENTAJEANTERIOR = modelo.PorcentajeActual ?? 0,
                PORCENTAJEAPLICADO = modelo.PorcentajeAcrecentar ?? 0,
                OBSERVACIONES = modelo.Observaciones,
                FECHACREACION = DateTime.Now,
                FECHACONFIRMADO = null,
                USUARIOASIGNADO = modelo.UsuarioAsignado,
                USUARIOCONFIRMADO = null,
                CONFIRMADO = "N",
                CODPENSIONDOCUMENTO = null
            };

            return resultado;
        }
    }
}
