/*
 * Pensioner action kinds with explicit codes from 1 to 12.
 */
namespace EvbeLio.PP.Modelo
{
    public enum EnumPensionadoAccionTipo
    {
        VenceDocumentoPorCambioDeEdad = 1,
        ActualizaDocumentoAlCumplirEdad = 2,
        DocumentoVencido = 3,
        DocumentoActualizado = 4,
        DisminuyePorcentajeCapacidad = 5,
        CumpleEdadMaxima = 6,
        CumpleFechaLimite = 7,
        FallecimientoRegistraduria = 8,
        FallecimientoRepresentante = 9,
        /// <summary>
        /// No member carries 10, so the codes jump from 9 to 11, and casting 10 yields an unnamed
        /// value.
        /// </summary>
        CargueEscolaridadPendiente = 11,
        RetiroVoluntarioConAcrecimiento = 12
    }
}
