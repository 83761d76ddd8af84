namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Change types read by NovedadBD. Retiro keeps the 2 of EnumFMTipoNovedad; the other
    /// codes are in no file and take the free numbers from 25 on.
    /// </summary>
    public enum TipoNovedad
    {
        Retiro = 2,
        CambioDeCodigo = 25,
        CambioDeCodigoReferenciaBen = 26,
        RetiroDocente = 27,
        AfiliacionAFutura = 28,
        Eliminacion = 29,
        RetiroPor65Años = 30,
        RetiroPorFechaMaximaAfiliacion = 31,
        RetiroPorJubilacion = 32,
        RetiroPorJuezNiñezAdolesencia = 33,
        RetiroPorTraslado = 34,
        RetiroVinculacionOtraEntidad = 35,
        RetiroPreservandoAntiguedadPorVinculacion = 36,
        RetiroPreservandoAntigüedadPorDesvinculacion = 37
    }
}
