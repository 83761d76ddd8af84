/*
 * States 1, 4 and 5 of EnumEstadoPrestacionTraslado, under the same numbers.
 */
namespace FendaNo.Modelo.PE
{
    public enum EnumEstadosPuedeAdjuntarTraslado
    {
        SolicitudTrasladoIniciada = 1,

        ValidaciónDocumentosDevuelta = 4,

        SolicitudSustanciacionDevuelta = 5,
    }
}
