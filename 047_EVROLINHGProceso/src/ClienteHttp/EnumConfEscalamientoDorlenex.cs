/*
 * Defines ten named integer constants, numbered 0 through 9, for selection by code in this
 * namespace.
 */
namespace EVROLIN.HG.Proceso.ClienteHttp
{
    public enum EnumConfEscalamientoDorlenex
    {
        /// <summary>
        /// Values are explicit, so reordering members keeps existing numbers unchanged.
        /// </summary>
        ESC_API_DOCUMENTOS = 0,
        ESC_API_FILTRO = 1,
        ESC_API_EDITARPOST = 2,
        ESC_API_EDITARGET = 3,
        ESC_API_DOCGET = 4,
        ESC_API_DOCDEL = 5,
        ESC_API_DOCPOST = 6,
        ESC_API_ASIGUSUARIO = 7,
        ESC_API_VALIDARUSURIO = 8,
        ESCAPICREAR = 9

    }
}
